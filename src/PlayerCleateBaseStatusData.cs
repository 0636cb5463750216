/*
 * A lazily created singleton holds eight PlayerCleateBaseStatus rows, exposed through status and
 * indexed by PlayerCleate's m_heroIdx.
 */
using UnityEngine;

public class PlayerCleateBaseStatusData
{
	private static PlayerCleateBaseStatusData ms_instance;

	/// <summary>
	/// Row order is the index used by m_heroIdx; every row gives lp 10.
	/// </summary>
	private PlayerCleateBaseStatus[] m_status = new PlayerCleateBaseStatus[]
	{
		new PlayerCleateBaseStatus(80, 10, 19, 17, 15, 16, 15, 23, 12, 2, 0, 0, 0, 0),
		new PlayerCleateBaseStatus(75, 10, 15, 14, 16, 17, 22, 16, 19, 1, 1, 2, 2, 1),
		new PlayerCleateBaseStatus(145, 10, 16, 17, 19, 17, 17, 21, 17, 2, 3, 7, 2, 0),
		new PlayerCleateBaseStatus(170, 10, 19, 14, 21, 15, 16, 18, 19, 7, 2, 1, 0, 2),
		new PlayerCleateBaseStatus(70, 10, 18, 16, 19, 15, 21, 11, 19, 0, 0, 0, 1, 0),
		new PlayerCleateBaseStatus(85, 10, 16, 18, 20, 12, 17, 16, 22, 0, 1, 0, 0, 3),
		new PlayerCleateBaseStatus(65, 10, 17, 17, 18, 18, 13, 17, 21, 0, 0, 0, 0, 0),
		new PlayerCleateBaseStatus(140, 10, 16, 20, 24, 15, 12, 17, 17, 6, 0, 4, 0, 1)
	};

	public static PlayerCleateBaseStatusData instace
	{
		get
		{
			if (PlayerCleateBaseStatusData.ms_instance == null)
			{
				PlayerCleateBaseStatusData.ms_instance = new PlayerCleateBaseStatusData();
			}
			return PlayerCleateBaseStatusData.ms_instance;
		}
	}

	/// <summary>
	/// Returns the live array, so changes made to its rows persist until Delete.
	/// </summary>
	public static PlayerCleateBaseStatus[] status
	{
		get
		{
			return PlayerCleateBaseStatusData.instace.m_status;
		}
	}

	private PlayerCleateBaseStatusData()
	{
	}

	/// <summary>
	/// Drops the instance; the next read of status builds a fresh array from the values above,
	/// discarding any changes made to rows.
	/// </summary>
	public static void Delete()
	{
		if (PlayerCleateBaseStatusData.ms_instance != null)
		{
			PlayerCleateBaseStatusData.ms_instance = null;
		}
	}
}
