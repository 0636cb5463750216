/*
 * Reads and writes the party's combat preparation data in GameCore.m_partyWork: the two formation
 * slots, the tactic slots and the learned-tactic flags. A tactic id indexes _combat_opeflag
 * directly, so the flag array's length is the number of tactic ids, and the sort-id methods return
 * their argument unchanged. Per-battle use counts come from MCMain's tables.
 */
using MassCombat;

/// <summary>
/// 合戦の陣形・作戦（準備メニュー）
/// Two formation slots (_combat_form1/2) and six tactics slots (_combat_ope1); a tactics id is its
/// row in the tactics sheets (sort id == tactics id), 0 being no tactics.
/// </summary>
public partial class MenuManager
{
	private const int COMBAT_TACTICS_SLOT = 6;

	public int GetCombatFormation(int idx)
	{
		// Any idx other than 0 selects the second slot.
		return (idx == 0) ? GameCore.m_partyWork._combat_form1 : GameCore.m_partyWork._combat_form2;
	}

	public void SetCombatFormation(int idx, int formationId)
	{
		if (idx == 0)
		{
			GameCore.m_partyWork._combat_form1 = formationId;
		}
		else
		{
			GameCore.m_partyWork._combat_form2 = formationId;
		}
	}

	public static string GetCombatFormationTexName(int formationId)
	{
		// Formation 3 maps to "menu/combat/formation_03.png".
		return "menu/combat/formation_" + formationId.ToString("00") + ".png";
	}

	public int GetCombatTactics(int idx)
	{
		return GameCore.m_partyWork._combat_ope1[idx];
	}

	public void SetCombatTactics(int idx, int tacticsId)
	{
		GameCore.m_partyWork._combat_ope1[idx] = tacticsId;
	}

	// 一回の合戦で使える回数
	public int GetCombatTacticsCount(int tacticsId)
	{
		return MCMain.comcnt_get(tacticsId);
	}

	// 覚えていない作戦（シナリオで入ったもの）は入れ替えられない
	public bool GetIsFixCombatTactics(int tacticsId)
	{
		// Id 0 is never fixed; any other id whose learned flag is off counts as fixed.
		return tacticsId > 0 && !GameCore.m_partyWork._combat_opeflag[tacticsId];
	}

	public bool GetIsEnableCombatTactics(int tacticsId)
	{
		return GameCore.m_partyWork._combat_opeflag[tacticsId];
	}

	public int GetMaxCombatTacticsData()
	{
		return GameCore.m_partyWork._combat_opeflag.Length;
	}

	public int GetTacticsId(int sortId)
	{
		return sortId;
	}

	public int GetTacticsMenuSortId(int tacticsId)
	{
		return tacticsId;
	}

	// まだ枠に入れていない覚えた作戦の数
	public static int GetTacticsSelectNum()
	{
		PartyWork pw = GameCore.m_partyWork;
		int num = 0;
		// The search starts at 1 because 0 means no tactic, and it covers only the first six slot
		// entries; with tactics 1, 2 and 3 learned and 2 in a slot, the result is 2.
		for (int i = 1; i < pw._combat_opeflag.Length; i++)
		{
			if (pw._combat_opeflag[i] && System.Array.IndexOf(pw._combat_ope1, i, 0, COMBAT_TACTICS_SLOT) < 0)
			{
				num++;
			}
		}
		return num;
	}
}
