/*
 * Implements the script commands that act on field NPCs and on the party. A target comes from a
 * name, a number, a $hex script ID, "me", or workMem slots; the command then moves, turns, shows,
 * repaints, adds or removes field NPCs, or changes party membership and join flags. Name lookups
 * chain from the npcName table (row = NPC number) to characterNameTable (row = picture number) to
 * the field NPC list, which is matched on m_pic_no. Every s_ command ends with proceed set to
 * true, and s_checkPlayer can also skip a line through programCounter.
 */
using UnityEngine;
using System;

//	ScriptDrive NPC・パーティ操作

public partial class ScriptDrive
{
	#region 名前と番号の変換
	/// <summary>NPC名（日本語・英語どちらでも）から NPC番号（r3npcname の行、PlayerWork の番号）。なければ -1。</summary>
	public int NpcNameToNpcNumber(string name)
	{
		// Column 0 is compared exactly and column 1 ignoring case; the first matching row wins, so
		// a duplicated name resolves to the lowest number.
		for (int i = 0; i < data.npcName.GetLength(0); i++)
		{
			if (name == data.npcName[i, 0] || string.Equals(name, data.npcName[i, 1], StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>名前からキャラの絵の番号（r3charlist の行、Character.m_pic_no）。なければ -1。</summary>
	public int NpcNameToPicNumber(string name)
	{
		// Entries are trimmed before comparison, so padded names in characterNameTable still
		// match.
		int pic = characterNameTable.FindIndex(n => string.Equals(n.Trim(), name, StringComparison.OrdinalIgnoreCase));
		int no = NpcNameToNpcNumber(name);
		// r3charlist がもう一方の言語で書かれていても引けるようにする
		if (pic < 0 && no >= 0)
		{
			// Fallback: if the given name is missing from characterNameTable but is in npcName,
			// search again using both column forms of that NPC's row, compared exactly after
			// trimming.
			pic = characterNameTable.FindIndex(n => n.Trim() == data.npcName[no, 0] || n.Trim() == data.npcName[no, 1]);
		}
		return pic;
	}

	public int NpcNumberToPicNumber(int npcNumber)
	{
		// An out-of-range number returns -1, the same result as an unknown name, rather than
		// indexing npcName.
		if (npcNumber < 0 || npcNumber >= data.npcName.GetLength(0))
		{
			return -1;
		}
		return NpcNameToPicNumber(data.npcName[npcNumber, 0]);
	}

	/// <summary>名前（または数字の NPCインデックス）からフィールドの NPCインデックス。いなければ -1。</summary>
	public int NameToNPCIndex(string name)
	{
		// Numeric or $ parameters skip the name lookup and go straight to GetNPCIndex.
		if (IsNumberParam(name))
		{
			return GetNPCIndex(name);
		}
		int pic = NpcNameToPicNumber(name);
		// The first field NPC with that picture wins, so two NPCs sharing a picture resolve to the
		// lower index.
		int index = (pic < 0) ? -1 : GameCore.m_field.m_npc.FindIndex(c => c.m_pic_no == pic);
		if (index < 0)
		{
			// The failure is only logged; the caller still gets -1 and must check it.
			memoryMonitor.Write("NPC not found:" + name, Color.red);
		}
		return index;
	}

	/// <summary>PlayerWork の名前から番号（仲間以外のキャラ）。なければ -1。</summary>
	private int NameToPartyMemberNo(string name)
	{
		// Exact, case-sensitive comparison with _name; the first match wins.
		return Array.FindIndex(GameCore.m_playerWork, p => p._name == name);
	}

	/// <summary>最初のパラメータ（名前・番号・$16進）から仲間の番号</summary>
	private int ParamToMemberNo()
	{
		string param = Params()[0];
		if (IsNumberParam(param))
		{
			// A numeric parameter is used as the member number as is; range checks are left to the
			// command, as in s_join.
			return Util.IntParse(param);
		}
		int no = NpcNameToNpcNumber(param);
		// The npcName table is tried first; PlayerWork names are consulted only when it has no
		// match.
		return (no >= 0) ? no : NameToPartyMemberNo(param);
	}

	/// <summary>
	/// 対象 NPC を s_move と同じ書式で取る。"npc n,..." / "member n,..." / "名前,..."（me:話しかけた相手、$xx:スクリプトID）。
	/// p には対象の後ろのパラメータも含めて返す。
	/// </summary>
	/// <summary>パラメータ（番号・$16進・名前）から絵の番号</summary>
	private int ParamToPicNumber(string s)
	{
		return IsNumberParam(s) ? Util.IntParse(s) : NpcNameToPicNumber(s);
	}

	private int ParamToNPCIndex(out string[] p)
	{
		// The keywords "npc" and "member" come in currentParameter[0], with their argument list in
		// currentParameter[1].
		switch (currentParameter[0])
		{
		case "npc":
			p = currentParameter[1].Split(',');
			// The index is returned unchecked; callers test it with IsNPCExist.
			return Util.IntParse(p[0]);
		case "member":
			p = currentParameter[1].Split(',');
			// Member slot n maps through _tsuikajun[n] to an NPC number, then to a picture, so
			// "member 0" targets the character that s_checkPlayer treats as the hero.
			int pic = NpcNumberToPicNumber(GameCore.m_partyWork._tsuikajun[Util.IntParse(p[0])]);
			// FindLastIndex prefers the most recently appended NPC with that picture, such as one
			// added by AddNPC, over a map-placed one.
			return GameCore.m_field.m_npc.FindLastIndex(c => c.m_pic_no == pic);
		}
		// Otherwise p[0] is the target and the rest of p are the command's own arguments.
		p = Params();
		if (p[0] == "me")
		{
			return triggerNpc;
		}
		if (p[0].StartsWith("$"))
		{
			// The $ is stripped and the rest is read as a hexadecimal script ID.
			return ScriptIDToNPCIndex(HexStringToInt(p[0].Substring(1)));
		}
		return NameToNPCIndex(p[0]);
	}

	private static int DirOf(string s)
	{
		// Names are case-insensitive; anything else is parsed as a number, so "2" and "left" both
		// give 2.
		switch (s.ToLower())
		{
		case "up":		return 0;
		case "down":	return 1;
		case "left":	return 2;
		case "right":	return 3;
		}
		return Util.IntParse(s);
	}

	/// <summary>主人公の名前の頭3文字か（主人公には初登場がない）</summary>
	private bool IsHeroExclusionName(string pre)
	{
		// Both conditions must hold: the prefix is in headHeroName, and it equals the prefix of
		// the character in party slot 0.
		return Array.IndexOf(headHeroName, pre) >= 0 && pre == NpcFlagPrefix(GameCore.m_partyWork._tsuikajun[0]);
	}

	private bool IsTatianaFakeName(string pre)
	{
		return Array.IndexOf(headTatFakeName, pre) >= 0;
	}

	/// <summary>フラグ名に使う英語名の頭3文字（s_checkOnceParty と同じ読み替え）</summary>
	private string NpcFlagPrefix(int npcNumber)
	{
		// An out-of-range number, or a column-1 name that is null or shorter than three
		// characters, yields an empty prefix.
		if (npcNumber < 0 || npcNumber >= data.npcName.GetLength(0) || data.npcName[npcNumber, 1] == null || data.npcName[npcNumber, 1].Length < 3)
		{
			return string.Empty;
		}
		// The prefix is lower-cased and then remapped in order: "tyr" becomes "lad", any name in
		// headTatFakeName becomes "tat", and "rob" becomes "lim" for number 13 and "tru" for any
		// other number.
		string pre = data.npcName[npcNumber, 1].Substring(0, 3).ToLower();
		if (pre == "tyr") { pre = "lad"; }
		if (IsTatianaFakeName(pre)) { pre = "tat"; }
		if (pre == "rob") { pre = (npcNumber == 13) ? "lim" : "tru"; }
		return pre;
	}
	#endregion

	#region 仲間フラグ
	/// <summary>
	/// 仲間フラグ（fjulian～fsnwman の範囲の "f"+名前）を書く。0:いない 1:加入 12:主人公 15:死亡（戻らない）
	/// </summary>
	public void SetJoinFlag(int npcNumber, int value)
	{
		string pre = NpcFlagPrefix(npcNumber);
		// Only prefixes listed in name_flagName_bitNum_chk are written; anything else returns
		// without changing a flag.
		if (Array.IndexOf(name_flagName_bitNum_chk, pre) < 0 || pre == string.Empty)
		{
			return;
		}
		// The remap happens after the list check, so the check uses "kha" while the search uses
		// "har".
		if (pre == "kha") { pre = "har"; }	// カリードは fharid
		int top = data.IndexOfFlagName("fjulian");
		int end = data.IndexOfFlagName("fsnwman");
		// If "fjulian" is not found, top is negative and the loop never runs. Otherwise only the
		// first flag in the range whose name starts with "f" plus the prefix is written; for
		// example, "ell" writes the first flag starting with "fell".
		for (int i = top; top >= 0 && i <= end; i++)
		{
			if (data.flagName[i].StartsWith("f" + pre))
			{
				GameCore.m_partyWork._flag_tbl[i] = value;
				memoryMonitor.Write("joinFlag " + data.flagName[i] + "=" + value, Color.yellow, Color.black);
				return;
			}
		}
	}

	/// <summary>一度でも仲間になった印（"fonce"+名前）を立てる</summary>
	public void SetOncePartyFlag(int npcNumber)
	{
		// A flag name that does not exist gives a negative index and leaves the table untouched.
		int index = data.IndexOfFlagName("fonce" + NpcFlagPrefix(npcNumber));
		if (index >= 0)
		{
			GameCore.m_partyWork._flag_tbl[index] = 1;
		}
	}
	#endregion

	#region アクター
	private bool CheckActorEnding(int npcIndex)
	{
		// A missing NPC counts as finished, so a wait on it completes at once; the same holds for
		// the two checks below.
		return !IsNPCExist(npcIndex) || r3Actor[npcIndex].Ending();
	}

	private bool CheckActorStaying(int npcIndex)
	{
		return !IsNPCExist(npcIndex) || r3Actor[npcIndex].Staying();
	}

	/// <summary>移動系の行動をしていなければ true</summary>
	private bool CheckActorMoving(int npcIndex)
	{
		return !IsNPCExist(npcIndex) || !r3Actor[npcIndex].Moving();
	}

	private bool CheckAllActorEnding()
	{
		// The check covers every r3Actor entry and is true for an empty array.
		return Array.TrueForAll(r3Actor, a => a.Ending());
	}

	private bool CheckAllActorStaying()
	{
		return Array.TrueForAll(r3Actor, a => a.Staying());
	}

	/// <summary>NPC を1人フィールドに加える（m_npc の最後）</summary>
	public void AddNPC(int pic, int dir, int x, int y, string eventLabel, bool hide)
	{
		Character ch = new Character();
		ch.Init(pic);
		ch.m_npc_id = GameCore.m_field.m_npc.Count - 1;
		ch.SetCellPos(x, y);
		ch.SetDir(dir);
		ch.m_event_label = eventLabel;
		ch.m_hide = hide;
		// The NPC is appended, so its index is the previous Count, and member lookups through
		// FindLastIndex prefer it over an earlier NPC with the same picture.
		GameCore.m_field.m_npc.Add(ch);
	}

	public void DumpMapObjInfo(bool mapInit)
	{
	}
	#endregion

	#region NPC コマンド
	/// <summary>
	/// workMem[0] のスクリプトID の NPC に、workMem[1](下位)/[2](上位) の行動パターンをさせる。
	/// eventMove はイベント中も動けるようにするか。actObjNow は最初の1歩をすぐに実行する。
	/// </summary>
	public void s_actObj(bool eventMove)
	{
		int npcIndex = ScriptIDToNPCIndex(data.workMem[0]);
		if (IsNPCExist(npcIndex))
		{
			// workMem[1] is the low byte and workMem[2] the high byte; for example, 0x34 and 0x01
			// give 0x134 and the label "move_data134".
			int ptn = data.workMem[1] + (data.workMem[2] << 8);
			r3Actor[npcIndex].SetActionLabel("move_data" + ptn.ToString("x3"));
			r3Actor[npcIndex].SetEventMoveFlag(eventMove);
			// m_act_now is one-shot: it is cleared after every call, whether or not the NPC
			// exists.
			if (m_act_now)
			{
				r3Actor[npcIndex].Process1Action();
			}
		}
		m_act_now = false;
		proceed = true;
	}

	/// <summary>action 対象,行動ラベル名（r3actlabel の名前か move_dataXXX）</summary>
	private void s_action()
	{
		string[] p;
		int npcIndex = ParamToNPCIndex(out p);
		if (IsNPCExist(npcIndex) && p.Length > 1)
		{
			// A name found in r3actlabel becomes "move_data" plus its hex address; otherwise p[1]
			// is used as the label itself, so a literal "move_dataXXX" also works.
			int address = data.GetAddressOfActLabel(p[1]);
			r3Actor[npcIndex].SetActionLabel(address >= 0 ? "move_data" + address.ToString("x3") : p[1]);
			r3Actor[npcIndex].SetEventMoveFlag(true);
		}
		proceed = true;
	}

	/// <summary>workMem[0] のスクリプトID の NPC を workMem[1],[2] のセルへ、向き workMem[3]</summary>
	private void s_putObj()
	{
		int npcIndex = ScriptIDToNPCIndex(data.workMem[0]);
		if (IsNPCExist(npcIndex))
		{
			GameCore.m_field.m_npc[npcIndex].SetCellPos(data.workMem[1], data.workMem[2]);
			GameCore.m_field.m_npc[npcIndex].SetDir(data.workMem[3]);
		}
		proceed = true;
	}

	/// <summary>put 対象,x,y[,向き]</summary>
	private void s_put()
	{
		string[] p;
		int npcIndex = ParamToNPCIndex(out p);
		if (IsNPCExist(npcIndex))
		{
			// The coordinates are passed unchecked; a missing x or y would fail at p[1] or p[2].
			GameCore.m_field.m_npc[npcIndex].SetCellPos(Util.IntParse(p[1]), Util.IntParse(p[2]));
			// Without a fourth parameter the NPC keeps its current direction.
			if (p.Length > 3)
			{
				GameCore.m_field.m_npc[npcIndex].SetDir(DirOf(p[3]));
			}
		}
		proceed = true;
	}

	/// <summary>putNPC 絵(番号か名前),x,y[,向き[,話しかけイベントラベル]] 新しい NPC を置く</summary>
	private void s_putNPC()
	{
		string[] p = Params();
		// Arguments are picture, x, y, an optional direction (default 0) and an optional talk
		// label (default empty); the new NPC always starts visible.
		AddNPC(ParamToPicNumber(p[0]), p.Length > 3 ? DirOf(p[3]) : 0, Util.IntParse(p[1]), Util.IntParse(p[2]), p.Length > 4 ? p[4] : string.Empty, false);
		proceed = true;
	}

	/// <summary>workMem[0] のスクリプトID の NPC を workMem[1] の向きに</summary>
	private void s_turnObj()
	{
		int npcIndex = ScriptIDToNPCIndex(data.workMem[0]);
		if (IsNPCExist(npcIndex))
		{
			// Dashing is turned off before the turn.
			GameCore.m_field.m_npc[npcIndex].m_dash = false;
			GameCore.m_field.m_npc[npcIndex].SetDir(data.workMem[1]);
		}
		proceed = true;
	}

	/// <summary>turn 対象,向き(up/down/left/right か 0～3)</summary>
	private void s_turn()
	{
		string[] p;
		int npcIndex = ParamToNPCIndex(out p);
		if (IsNPCExist(npcIndex) && p.Length > 1)
		{
			GameCore.m_field.m_npc[npcIndex].m_dash = false;
			GameCore.m_field.m_npc[npcIndex].SetDir(DirOf(p[1]));
		}
		proceed = true;
	}

	/// <summary>workMem[0] のスクリプトID の NPC の大きさを workMem[1]％に（0 は等倍）</summary>
	private void s_zoomObj()
	{
		int npcIndex = ScriptIDToNPCIndex(data.workMem[0]);
		if (IsNPCExist(npcIndex))
		{
			// The value is a percentage, so 150 gives a scale of 1.5, and 0 gives 1.
			GameCore.m_field.m_npc[npcIndex].m_scale = (data.workMem[1] == 0) ? 1f : data.workMem[1] / 100f;
		}
		proceed = true;
	}

	/// <summary>show / hide 対象[,moveon]</summary>
	private void s_hide(bool hideflag)
	{
		string[] p;
		int npcIndex = ParamToNPCIndex(out p);
		if (IsNPCExist(npcIndex))
		{
			GameCore.m_field.m_npc[npcIndex].m_hide = hideflag;
			// m_hide_move is true only when the second parameter is "moveon" in any case;
			// otherwise it is reset to false, for show as well as hide.
			GameCore.m_field.m_npc[npcIndex].m_hide_move = (p.Length > 1 && p[1].ToLower() == "moveon");
		}
		proceed = true;
	}

	/// <summary>フィールドから NPC を消す</summary>
	private void s_delNPC()
	{
		string[] p;
		int npcIndex = ParamToNPCIndex(out p);
		if (IsNPCExist(npcIndex))
		{
			// The NPC stays in m_npc, so the indices of the other NPCs stay valid; it is hidden
			// and m_flag_ok is cleared.
			GameCore.m_field.m_npc[npcIndex].m_hide = true;
			GameCore.m_field.m_npc[npcIndex].m_flag_ok = false;
		}
		proceed = true;
	}

	/// <summary>主人公を NPC番号（名前）のキャラに変える</summary>
	private void s_change()
	{
		SetMainCharacterNPC(ParamToMemberNo());
		proceed = true;
	}

	/// <summary>主人公の絵を変える（絵の番号か名前）</summary>
	private void s_changeShape()
	{
		SetMainCharacter(ParamToPicNumber(Params()[0]));
		proceed = true;
	}

	/// <summary>workMem[0] のスクリプトID の NPC の絵を workMem[1] に</summary>
	private void s_changeObj()
	{
		int npcIndex = ScriptIDToNPCIndex(data.workMem[0]);
		if (IsNPCExist(npcIndex))
		{
			GameCore.m_field.m_npc[npcIndex].Chage(data.workMem[1]);
		}
		proceed = true;
	}

	/// <summary>workMem[0] のスクリプトID の NPC の絵をマップデータの絵に戻す</summary>
	private void s_changeObjDefault()
	{
		int npcIndex = ScriptIDToNPCIndex(data.workMem[0]);
		MapInfo info = GameCore.m_field.m_map_info;
		// m_npc[0] は主人公なので、マップの配置物 n は m_npc[n + 1]
		if (IsNPCExist(npcIndex) && npcIndex > 0 && info.m_objs != null && npcIndex - 1 < info.m_objs.Count)
		{
			GameCore.m_field.m_npc[npcIndex].Chage(info.m_objs[npcIndex - 1].m_pic);
		}
		proceed = true;
	}

	/// <summary>
	/// changePos=$00$0c;... の隊列設定。書かれた分（最大6人）だけ入れ、残りは空きにする。
	/// </summary>
	private void s_fix_changePos()
	{
		// Text before the first ';' is split on '$', and each piece after the first gives one slot
		// from its first two hex digits. For example, "$00$0c" gives slots 0x00 and 0x0c, and
		// slots 2 to 5 become ALL_NONE.
		string[] t = currentParameter[0].Split(';')[0].Split('$');
		for (int i = 0; i < 6; i++)
		{
			GameCore.m_partyWork._narabi[i] = (i + 1 < t.Length && t[i + 1].Length >= 2) ? HexStringToInt(t[i + 1].Substring(0, 2)) : (int)AROW.npcNO.ALL_NONE;
		}
		proceed = true;
	}

	/// <summary>join 名前 仲間にする</summary>
	private void s_join()
	{
		int no = ParamToMemberNo();
		// An unknown name (-1), a number outside PLAYER_WORK_NUM, or a party of six is silently
		// ignored, but proceed is still set.
		if (no >= 0 && no < GameCore.PLAYER_WORK_NUM && GameCore.m_partyWork._party_number < 6)
		{
			GameCore.m_partyWork.add_player_at_player_id(no);
			SetJoinFlag(no, 1);
			memoryMonitor.Write("join[" + no + "]", Color.black, Color.yellow);
		}
		proceed = true;
	}

	/// <summary>joinNPC 名前 フィールドにいる NPC が仲間になる（フィールドからは消える）</summary>
	private void s_joinNPC()
	{
		string[] p;
		// The target is resolved from the same parameters before s_join runs; s_join sets proceed
		// for this command.
		int npcIndex = ParamToNPCIndex(out p);
		s_join();
		// npcIndex > 0 keeps m_npc[0], the hero, visible. The joined NPC is only hidden, and its
		// m_flag_ok stays unchanged.
		if (IsNPCExist(npcIndex) && npcIndex > 0)
		{
			GameCore.m_field.m_npc[npcIndex].m_hide = true;
		}
	}

	/// <summary>delMember 名前 パーティから外す</summary>
	private void s_delMember()
	{
		GameCore.m_partyWork.player_byebye_at_player_id(ParamToMemberNo());
		proceed = true;
	}

	/// <summary>主人公以外を全員外す</summary>
	private void s_delMemberAll()
	{
		// Slots 5 down to 1 are visited in descending order; slot 0 is never removed.
		for (int i = 5; i > 0; i--)
		{
			if (GameCore.m_partyWork._tsuikajun[i] != (int)AROW.npcNO.ALL_NONE)
			{
				GameCore.m_partyWork.player_byebye_at_player_id(GameCore.m_partyWork._tsuikajun[i]);
			}
		}
		proceed = true;
	}

	/// <summary>delMemberComplete 名前 外して二度と戻らない（死亡と同じ仲間フラグ 15）</summary>
	private void s_delMemberComplete()
	{
		int no = ParamToMemberNo();
		GameCore.m_partyWork.player_byebye_at_player_id(no);
		// Flag 15 is written after removal, while s_bye resets the flag to 0 before removal.
		SetJoinFlag(no, 15);
		proceed = true;
	}

	/// <summary>bye 名前 別れる（仲間フラグを戻すので再加入できる）</summary>
	private void s_bye()
	{
		int no = ParamToMemberNo();
		SetJoinFlag(no, 0);
		GameCore.m_partyWork.player_byebye_at_player_id(no);
		proceed = true;
	}

	/// <summary>主人公が指定のキャラなら次のラベル、違えば1行飛ばす</summary>
	private void s_checkPlayer()
	{
		// If party slot 0 does not hold the given character, one line is skipped; nextLabelisGoto
		// is set either way.
		if (GameCore.m_partyWork._tsuikajun[0] != ParamToMemberNo())
		{
			programCounter++;
		}
		nextLabelisGoto = true;
		proceed = true;
	}

	/// <summary>パーティの人数を workMem[0] に</summary>
	private void s_setNumberOfParty()
	{
		data.workMem[0] = GameCore.m_partyWork._party_number;
		proceed = true;
	}

	/// <summary>setHeroPos x,y[,向き]</summary>
	private void s_setHeroPos()
	{
		string[] p = Params();
		// Without a third parameter the player keeps its current direction.
		GameCore.m_field.SetPlayerPos(Util.IntParse(p[0]), Util.IntParse(p[1]), p.Length > 2 ? DirOf(p[2]) : GameCore.m_field.m_player.m_dir);
		proceed = true;
	}
	#endregion
}
