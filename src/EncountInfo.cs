/*
 * Holds the data for one battle encounter (background file name, monster, place, levels and a dash
 * flag) and can write them to the Unity log.
 */
using UnityEngine;

public class EncountInfo {
	public string m_btl_bg_fname;
	public int    m_monster_id;
	public int    m_place_id;
	public int	  m_monster_lv;
	public int    m_dungeon_lv;
	public bool	  m_dash;

	public EncountInfo() {
	}
	//--------------------------------------------
	public void Dump()
	{
		// Monster and place IDs are printed in hexadecimal, so 255 shows as FF; levels are
		// decimal, and m_dash is left out.
		Debug.Log("EncountInfo:" + m_btl_bg_fname + ":monster:" + m_monster_id.ToString("X")
			+ ",place:"  + m_place_id.ToString("X")
			+ ",monLV:"  + m_monster_lv + ",dunLV:" + m_dungeon_lv);
	}
}
