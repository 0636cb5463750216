/*
 * Keeps the battle menu data tables as static lists shared across the program;
 * CSVReader.AllDataMake fills them and Release empties them. The private isMake flag gates
 * filling: SetUp loads only while it is true, and SetIsMake lets callers skip a load.
 * Release(true) clears every list and sets the flag back to true, so the next SetUp loads again.
 */
using System.Collections.Generic;

public class BattleDataList
{
	public BattleDataList()
	{
	}

	public static void SetUp()
	{
		DataMake();
	}

	public static void SetIsMake(bool _isMake)
	{
		BattleDataList.isMake = _isMake;
	}

	private static void DataMake()
	{
		if (!BattleDataList.isMake)
		{
			return;
		}
		CSVReader.AllDataMake();
	}

	public static void Release(bool _isOK)
	{
		if (_isOK)
		{
			AllDataClear();
			BattleDataList.isMake = true;
		}
	}

	private static void AllDataClear()
	{
		BattleDataList.weaponNameMenuDataList.Clear();
		BattleDataList.commandSkillDataList.Clear();
		BattleDataList.formSkillDataList.Clear();
		BattleDataList.formNameDataList.Clear();
		BattleDataList.tacticsNameDataList.Clear();
		BattleDataList.backPackMenuDataList.Clear();
	}

	public static int StringToInt(string _st)
	{
		// int.Parse throws on null, empty or non-numeric text.
		return int.Parse(_st);
	}

	public static List<WeaponNameMenuData> weaponNameMenuDataList = new List<WeaponNameMenuData>();

	public static List<CommandSkillData> commandSkillDataList = new List<CommandSkillData>();

	public static List<FormationSkillData> formSkillDataList = new List<FormationSkillData>();

	public static List<FormNameMenuData> formNameDataList = new List<FormNameMenuData>();

	public static List<TacticsNameMenuData> tacticsNameDataList = new List<TacticsNameMenuData>();

	public static List<BackPackMenuData> backPackMenuDataList = new List<BackPackMenuData>();

	private static bool isMake = true;
}
