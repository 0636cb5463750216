using System;
using System.Linq;

/// <summary>
/// パーティ・キャラクター・装備・技と術のデータ参照
/// Party numbers are positions in join order (_tsuikajun); chara ids index GameCore.m_playerWork.
/// Equip slots 0-3 are weapons and 4-7 armour; technique (_waza_equip) and art (_jyutu_equip) lists
/// hold skill ids, -1 for an empty place.
/// </summary>
public partial class MenuManager
{
	private const int EQUIP_NUM = 8;

	public static int GetPartyMemberNum()
	{
		return GameCore.m_partyWork._party_number;
	}

	public static int GetPartyCharaId(int partyNum)
	{
		return GameCore.m_partyWork._tsuikajun[partyNum];
	}

	public static int GetCharaPictureId(int charaId)
	{
		return GameCore.m_playerWork[charaId]._looks;
	}

	/// <summary>
	/// An empty party slot (or one past the party) has no picture: NamingData.VARIABLE_NUMBER.
	/// </summary>
	public static int GetPartyPictureId(int partyNum)
	{
		if (partyNum >= GameCore.m_partyWork._tsuikajun.Length || GetPartyCharaId(partyNum) >= GameCore.m_playerWork.Length)
		{
			return NamingData.VARIABLE_NUMBER;
		}
		return GetCharaPictureId(GetPartyCharaId(partyNum));
	}

	/// <summary>
	/// Row of the player sheet; the hero is row 0, which NamingData reads as the hero's own name.
	/// </summary>
	public static int GetPartyCharaNameId(int partyNum)
	{
		int charaId = GetPartyCharaId(partyNum);
		return (charaId == GameCore.m_partyWork._tsuikajun[0]) ? 0 : charaId + 1;
	}

	public static string GetCharaName(MemberData.NO no)
	{
		return MenuListText.GetText((int)MenuSheetType.PLAYER, (int)no + 1);
	}

	// 職業（JOB シートの行）
	public static int GetPartyJobId(int partyNum)
	{
		return GameCore.m_playerWork[GetPartyCharaId(partyNum)]._class + 1;
	}

	// 主人公の年齢（CMD シート 90 から主人公の順）
	public static int GetCharaAgeCMDID()
	{
		return 90 + GameCore.m_partyWork._tsuikajun[0];
	}

	// 現在の陣形（FRM シートの行）
	public static int GetCurrentFrm()
	{
		return GameCore.m_partyWork._formation + 1;
	}

	//--------------------------
	// 装備
	public static int GetCharaEquipId(int charaId, int equipIdx)
	{
		PlayerWork pw = GameCore.m_playerWork[charaId];
		return (equipIdx < 4) ? pw.get_weapon_id(equipIdx) : pw.get_armor_id(equipIdx - 4);
	}

	public static int GetPartyCharaEquipId(int partyNum, int equipIdx)
	{
		return GetCharaEquipId(GetPartyCharaId(partyNum), equipIdx);
	}

	public static bool IsCharaEquipItem(int charaId, int itemId)
	{
		for (int i = 0; i < EQUIP_NUM; i++)
		{
			if (GetCharaEquipId(charaId, i) == itemId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Puts itemId (-1 for nothing) in the slot and returns what was there; with isCheckTakeOff an
	/// item that cannot be taken off stays and itemId comes back. The bag is left to the caller.
	/// </summary>
	public static int EquipPartyCharaItem(int partyNum, int equipIdx, int itemId, bool isCheckTakeOff = true)
	{
		PlayerWork pw = GameCore.m_playerWork[GetPartyCharaId(partyNum)];
		int prev = GetCharaEquipId(GetPartyCharaId(partyNum), equipIdx);
		if (isCheckTakeOff && !GameCore.m_partyWork.can_take_off(prev))
		{
			return itemId;
		}
		switch (equipIdx)
		{
		case 0: pw._weapon0 = itemId; break;
		case 1: pw._weapon1 = itemId; break;
		case 2: pw._weapon2 = itemId; break;
		case 3: pw._weapon3 = itemId; break;
		case 4: pw._armor0 = itemId; break;
		case 5: pw._armor1 = itemId; break;
		case 6: pw._armor2 = itemId; break;
		case 7: pw._armor3 = itemId; break;
		}
		return prev;
	}

	/// <summary>
	/// The first empty slot the member can put itemId in, or -1.
	/// </summary>
	public static int EquipCheckPartyChara(int partyNum, int itemId)
	{
		int charaId = GetPartyCharaId(partyNum);
		for (int i = 0; i < EQUIP_NUM; i++)
		{
			if (GetCharaEquipId(charaId, i) >= 0)
			{
				continue;
			}
			var list = (i < 4) ? GameCore.m_partyWork.get_can_equip_weapons_list(i, charaId) : GameCore.m_partyWork.get_can_equip_armors_list(i - 4, charaId);
			if (list.Any(x => x.syurui == itemId))
			{
				return i;
			}
		}
		return -1;
	}

	public static void GetWeaponATK(int itemId, out int atk)
	{
		atk = (GetItemTypeItemId(itemId) == (int)EquipSyouhinItem.ESI_WEAPON) ? DataTable.search_weapon(itemId)._power : 0;
	}

	public static void GetArmorDEF(int itemId, out int def, out int mdef)
	{
		def = mdef = 0;
		int type = GetItemTypeItemId(itemId);
		if (type == (int)EquipSyouhinItem.ESI_SHIELD)
		{
			def = DataTable.search_shield(itemId)._defense;
		}
		else if (type == (int)EquipSyouhinItem.ESI_ARMOR)
		{
			DataStruct.Item.item_armor_data armor = DataTable.search_armor(itemId);
			def = armor._physic_defense;
			mdef = armor._magical_defense;
		}
	}

	// 防具合計（盾と防具）
	public static void GetCharaArmorTotal(int charaId, out int def, out int mdef)
	{
		def = mdef = 0;
		for (int i = 0; i < EQUIP_NUM; i++)
		{
			GetArmorDEF(GetCharaEquipId(charaId, i), out int d, out int md);
			def += d;
			mdef += md;
		}
	}

	public static void GetPartyCharaArmorTotal(int partyNum, out int def, out int mdef)
	{
		GetCharaArmorTotal(GetPartyCharaId(partyNum), out def, out mdef);
	}

	/// <summary>
	/// Multiplier the worn armour puts on a parameter (bonuses are percents: 15 gives 1.15); 0 for
	/// statuses armour does not change.
	/// </summary>
	public static float GetCharaStatusEquipBenefit(int charaId, MenuStatusType type)
	{
		int bonus = 0;
		for (int i = 4; i < EQUIP_NUM; i++)
		{
			int itemId = GetCharaEquipId(charaId, i);
			if (GetItemTypeItemId(itemId) != (int)EquipSyouhinItem.ESI_ARMOR)
			{
				continue;
			}
			DataStruct.Item.item_armor_data a = DataTable.search_armor(itemId);
			switch (type)
			{
			case MenuStatusType.UDE:	bonus += a._bonus_strength; break;
			case MenuStatusType.KIYO:	bonus += a._bonus_dexterity; break;
			case MenuStatusType.MARYO:	bonus += a._bonus_force; break;
			case MenuStatusType.SPEED:	bonus += a._bonus_agility; break;
			case MenuStatusType.TAIRYO:	bonus += a._bonus_endure; break;
			case MenuStatusType.WILL:	bonus += a._bonus_will; break;
			case MenuStatusType.CHARM:	bonus += a._bonus_fascination; break;
			default:					return 0f;
			}
		}
		return 1f + bonus * 0.01f;
	}

	/// <summary>
	/// Copies growth, skills and equipment from one form of a character to the other (PlayerWork
	/// 16 and 41); looks, name and ids stay.
	/// </summary>
	public static void PlayerPalamSyncWork(PlayerWork dst, PlayerWork src)
	{
		PlayerWork copy = src.Clone();
		copy._number = dst._number;
		copy._name = dst._name;
		copy._looks = dst._looks;
		copy._id = dst._id;
		foreach (var f in typeof(PlayerWork).GetFields())
		{
			if (!f.IsStatic && !f.IsLiteral)
			{
				f.SetValue(dst, f.GetValue(copy));
			}
		}
	}

	public static void PlayerPalamSyncCharaId(int dstCharaId, int srcCharaId)
	{
		PlayerPalamSyncWork(GameCore.m_playerWork[dstCharaId], GameCore.m_playerWork[srcCharaId]);
	}

	//--------------------------
	// 技・術
	private static int[] GetSkillTable(int[] equip)
	{
		return equip.Where(x => x >= 0).ToArray();
	}

	// 空き（-1）を詰める
	private static void PackSkill(int[] equip)
	{
		int[] t = GetSkillTable(equip);
		for (int i = 0; i < equip.Length; i++)
		{
			equip[i] = (i < t.Length) ? t[i] : -1;
		}
	}

	private static void Swap(int[] a, int i, int j)
	{
		(a[i], a[j]) = (a[j], a[i]);
	}

	private static void AddSkill(int[] equip, int id)
	{
		int idx = Array.IndexOf(equip, -1);
		if (idx >= 0)
		{
			equip[idx] = id;
		}
	}

	private static int[] PartyArts(int partyNum)
	{
		return GameCore.m_playerWork[GetPartyCharaId(partyNum)]._jyutu_equip;
	}

	private static int[] PartyTec(int partyNum)
	{
		return GameCore.m_playerWork[GetPartyCharaId(partyNum)]._waza_equip;
	}

	public static void CharaCheckFreeSpaceArtsEquip(int charaId)
	{
		PackSkill(GameCore.m_playerWork[charaId]._jyutu_equip);
	}

	// 術を持っていれば並びの位置、なければ -1
	public static int GetCharaArtsId(int charaId, int artsId)
	{
		return Array.IndexOf(GameCore.m_playerWork[charaId]._jyutu_equip, artsId);
	}

	public static int[] GetPartyCharaArtsTable(int partyNum)
	{
		return GetSkillTable(PartyArts(partyNum));
	}

	public static int GetPartyArtsNum(int partyNum)
	{
		return GetPartyCharaArtsTable(partyNum).Length;
	}

	/// <summary>
	/// The art's type when the member already has it, otherwise 0.
	/// </summary>
	public static int GetPartyTohurtArtsTypeId(int partyNum, int artsId)
	{
		return (Array.IndexOf(PartyArts(partyNum), artsId) >= 0) ? GetTecArtsType(artsId) : 0;
	}

	public static void PartyArtsChange(int partyNum, int idx0, int idx1)
	{
		Swap(PartyArts(partyNum), idx0, idx1);
	}

	public static void PartyTolearnArts(int partyNum, int artsId)
	{
		AddSkill(PartyArts(partyNum), artsId);
	}

	public static void PartySealArts(int partyNum, int artsId)
	{
		int[] arts = PartyArts(partyNum);
		int idx = Array.IndexOf(arts, artsId);
		if (idx >= 0)
		{
			arts[idx] = -1;
			PackSkill(arts);
		}
	}

	public static int GetPartyCharaTecId(int partyNum, int idx)
	{
		return PartyTec(partyNum)[idx];
	}

	public static int GetPartyCharaTecNum(int partyNum)
	{
		return GetSkillTable(PartyTec(partyNum)).Length;
	}

	public static void GetPartyCharaTecChange(int partyNum, int idx0, int idx1)
	{
		Swap(PartyTec(partyNum), idx0, idx1);
	}

	public static void PartyCharaSealTec(int partyNum, int idx)
	{
		int[] tec = PartyTec(partyNum);
		tec[idx] = -1;
		PackSkill(tec);
	}

	public static void PartyCharaLearningTec(int partyNum, int tecId)
	{
		AddSkill(PartyTec(partyNum), tecId);
	}

	public static bool IsPartyCharaMasterTec(int partyNum, int tecId)
	{
		return Array.IndexOf(PartyTec(partyNum), tecId) >= 0;
	}

	// 技・術の種類（kind_id_skill_kind）
	private static int GetTecArtsType(int id)
	{
		return DataTable.skill_player_table[id]._kind_id;
	}

	/// <summary>
	/// Techniques of a type the party has learnt (_waza_flag).
	/// </summary>
	public static int[] GetTecArtsMasterTable(int type)
	{
		bool[] flag = GameCore.m_partyWork._waza_flag;
		return Enumerable.Range(0, Math.Min(flag.Length, DataTable.skill_player_table.Length)).Where(i => flag[i] && GetTecArtsType(i) == type).ToArray();
	}

	public static string GetTecCostText(int tecId)
	{
		return DataTable.skill_player_table[tecId]._use_wp.ToString();
	}

	public static string GetArtsCostText(int artsId)
	{
		return DataTable.skill_player_table[artsId]._use_jp.ToString();
	}

	public static string GetTecArtsExplain(int id)
	{
		return MenuListText.GetText(MenuSheetType.MAGIC_EX, id + 1);
	}

	// 術の種類の名前（CMD シート：蒼龍 816 から）
	public static int GetArtsTypeMsgId(int type)
	{
		return 816 + type - (int)BattleLogic.kind_id_skill_kind.SOURYU;
	}

	// 種類のアイコン（0-8 は技の種類メニューの並び、9-14 は術）
	private static readonly string[] m_tecArtsTypeIcon = {
		"item_00", "item_01", "item_02", "item_03", "item_04", "item_05", "item_06", "skilltai", "item_22",
		"skill_seiryu", "skill_suzaku", "skill_byakko", "skill_genbu", "skill_sun", "skill_moon",
	};

	public static string GetTecArtsTypeIconPath(int type)
	{
		return "menu/menu/" + m_tecArtsTypeIcon[type] + ".png";
	}

	public static string GetTecArtsIconPath(int id)
	{
		return GetTecArtsTypeIconPath(GetTecArtsType(id));
	}
}
