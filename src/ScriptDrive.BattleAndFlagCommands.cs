/*
 * Script command handlers for battles, party positions, event flags and work memory, plus the
 * dispatcher that maps a command name to its handler. Most handlers read currentParameter[0], take
 * the text before the first ';', split it on '$' so that t[1], t[2] and so on hold the fields, and
 * end by setting proceed. Flag commands turn a <label> field into an index into
 * GameCore.m_partyWork._flag_tbl. Work commands address data.workMem by hex index and keep 16-bit
 * values low byte first. Check commands add one to programCounter when their test fails, to skip
 * the line paired with them, and battle commands share nextBoss and waitCounter across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rewired;

public partial class ScriptDrive
{
	/// <summary>
	/// Stores the text before the first ',' in nextBoss so that the next s_battle call can look it
	/// up by name; the field after the comma is not read.
	/// </summary>
	private void s_boss() //boss=ささらほらみゃおー,0
	{
		string[] t = currentParameter[0].Split(',');
		nextBoss = t[0];
		proceed = true;
	}

	private void s_changePos() // changePos=$00$0c;$01310e0708,$02282930252a,$031b1c1d181920,$04323334353d,$05393a3b38363940,$061e1f2024,$071e1f202f
	{
		// Only the text before the first ';' is used, so the groups after the ';' in the example
		// have no effect on _narabi.
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		// Reads up to six "$xx" groups. The first two hex digits of each group become that party
		// slot's position, and the rest of the group is ignored.
		for(int i = 0; i < 6 && i + 1 < t.Length; i++) {
			string hex = t[i + 1].Substring(0, 2);
			int narabiIndex = HexStringToInt(hex);
			if(narabiIndex < 0) {
				Debug.Log("パラメータエラー:[" + i + "] " + hex);
			} else {
				GameCore.m_partyWork._narabi[i] = narabiIndex;
			}
		}
		proceed = true;
	}

	/// <summary>
	/// Parses the first field as a decimal number, so "3,0" stores 3 in BattleWork.special_number;
	/// a field that is not a number makes int.Parse throw.
	/// </summary>
	private void s_battleSpecial() // battleSpecial=3,0
	{
		string[] t = currentParameter[0].Split(',');
		string bossName = t[0];
		int eventBattleId = int.Parse(bossName);
		BattleWork.special_number = eventBattleId;
		proceed = true;
	}

	/// <summary>
	/// Starts a battle through GameCore.ScriptBattleStart, passing the position of nextBoss among
	/// the values of DataTable.enemy_name_table, or -1 when nextBoss is empty or is not one of
	/// those values.
	/// </summary>
	private void s_battle() // もしくは、boss指定して呼ぶ
	{
		if(nextBoss != string.Empty) {
			if(DataTable.enemy_name_table.ContainsValue(nextBoss)) {
				int hitIndex = 0;
				// Counts values in the dictionary's enumeration order up to the first equal name;
				// ContainsValue has already confirmed a match, so hitIndex is that name's
				// zero-based position in Values, not its key.
				foreach(string str in DataTable.enemy_name_table.Values) {
					if(str == nextBoss) {
						break;
					}
					hitIndex++;
				}
				GameCore.ScriptBattleStart(hitIndex);
			} else {
				GameCore.ScriptBattleStart(-1);
			}
		} else {
			GameCore.ScriptBattleStart(-1);
		}
		// Clearing nextBoss makes a later battle command with no boss command before it fall back
		// to -1.
		nextBoss = string.Empty;
		proceed = true;
	}

	/// <summary>
	/// Runs over several calls. With waitCounter at -1 it parses the id, starts the boss battle and
	/// leaves proceed false so the command comes round again. Each later call only checks
	/// GameCore.m_state, and once that is no longer BATTLE it clears isNonFadeEventBattle and puts
	/// waitCounter back to -1.
	/// </summary>
	private void s_eventBattle()
	{
		if(waitCounter == -1) {
			int eventBattleId;
			string[] t = currentParameter[0].Split(',');
			// A leading '$' marks a two-digit hex id, so "$1A" gives 26; any other field is read
			// as decimal, so "26" also gives 26.
			if(t[0].Substring(0,1) == "$") {
				eventBattleId = HexStringToInt(t[0].Substring(1,2)); ;
			} else {
				eventBattleId = int.Parse(t[0]);
			}
			GameCore.BossBattleStart(eventBattleId);
			waitCounter = 1;
			nextBoss = string.Empty;
			proceed = false;
			GameCore.isNonFadeEventBattle = true; // マップ効果音控えめに
		} else {
			if(GameCore.m_state != GameCore.State.BATTLE) {
				GameCore.isNonFadeEventBattle = false;
				waitCounter = -1;
			}
		}
	}
	/// <summary>
	/// Follows the same two-phase flow as the parameter form, but takes the battle list number
	/// directly instead of parsing it from the script.
	/// </summary>
	private void s_eventBattle(int listNo)
	{
		if(waitCounter == -1) {
			GameCore.BossBattleStart(listNo);
			waitCounter = 1;
			nextBoss = string.Empty;
			proceed = false;
			GameCore.isNonFadeEventBattle = true; // マップ効果音控えめに
		} else {
			if(GameCore.m_state != GameCore.State.BATTLE) {
				GameCore.isNonFadeEventBattle = false;
				waitCounter = -1;
			}
		}
	}

	/// <summary>
	/// Maps a monster-kind name to BattleWork.monster_kind_id. Only the first field is read, so the
	/// ",7" in the example has no effect; any name not listed falls back to 8, the same id as the
	/// first case.
	/// </summary>
	private void s_enemy() // enemy=ゾンビ,7
	{
		string[] t = currentParameter[0].Split(',');
		switch(t[0]) {
		case "ゾンビ":
			BattleWork.monster_kind_id = 8;
			break;
		case "両棲":
			BattleWork.monster_kind_id = 9;
			break;
		case "妖精":
			BattleWork.monster_kind_id = 0xf;
			break;
		case "昆虫":
			BattleWork.monster_kind_id = 0xc;
			break;
		case "鳥":
			BattleWork.monster_kind_id = 0xd;
			break;
		case "植物":
			BattleWork.monster_kind_id = 5;
			break;
		case "亡霊":
			BattleWork.monster_kind_id = 0xe;
			break;
		case "魚":
			BattleWork.monster_kind_id = 3;
			break;
		case "無機":
			BattleWork.monster_kind_id = 0xb;
			break;
		case "獣":
			BattleWork.monster_kind_id = 2;
			break;
		case "獣人":
			BattleWork.monster_kind_id = 4;
			break;
		case "悪魔":
			BattleWork.monster_kind_id = 1;
			break;
		case "精霊":
			BattleWork.monster_kind_id = 7;
			break;
		case "蛇":
			BattleWork.monster_kind_id = 10;
			break;
		case "骸骨":
			BattleWork.monster_kind_id = 0;
			break;
		default:
			BattleWork.monster_kind_id = 8;
			break;
		}
		nextBoss = string.Empty;
		proceed = true;
	}

	private void s_tournamentBattle() // tournamentBattle=24,8
	{
		// The id is the part before the first ',', so the example "24,8" gives list 24.
		string[] t = currentParameter[0].Split(',');
		int battleListId = int.Parse(t[0]);
		// The event battle id is the list id plus 225, so list 24 becomes event battle 249.
		int eventBattleId = battleListId + 225;
		memoryMonitor.Write("tournamentBattle [ " + t[0] + " ] : eventBattleID ( " + eventBattleId + " )", Color.black, Color.yellow);
		// Unlike s_eventBattle, this sets proceed to true at once and does not use waitCounter to
		// wait for the battle to end.
		GameCore.isNonFadeEventBattle = true;
		GameCore.BossBattleStart(eventBattleId);
		nextBoss = string.Empty;
		proceed = true;
	}

	private void s_setBtlEndBGM() // バトル終了処理でのBGMの終了と復帰を無くす
	{
		// The flag is only set here; nothing in this file clears it.
		BattleWork.end_bgm_flag = true;
		memoryMonitor.Write("バトル終了時にBGMをstop,restoreしない様に設定", Color.black, Color.yellow);
		proceed = true;
	}

	/// <summary>
	/// Routes a command name to its handler. Names not in the switch are offered in turn to the
	/// text, NPC, battle, sound, map, shop and misc dispatchers; the &amp;&amp; chain stops at the
	/// first one that returns true, and if none does, the name is logged as N/A on the memory
	/// monitor.
	/// </summary>
	public void DispatchCommand(string cmd)
	{
		switch(cmd) {
		case "end":
			s_end();
			break;
		case "endMes":
			s_endMes();
			break;
		// endMes2 runs s_end, while quit and quit2 run s_endMes, so the command names do not map
		// to handlers of the same name.
		case "endMes2":
			s_end();
			break;
		case "quit":
		case "quit2":
			s_endMes();
			break;
		case "goto":
			s_goto();
			break;
		case "setFlag":
			s_setFlag();
			break;
		case "setMusic":
			s_setMusic();
			break;
		case "setBit":
			s_setBit();
			break;
		case "set1Byte":
			s_set1Byte();
			break;
		case "set2Byte":
			s_set2Byte();
			break;
		case "fill":
			s_fill();
			break;
		case "indirectStore":
			s_indirectStore();
			break;
		case "indirectLoad":
			s_indirectLoad();
			break;
		case "inc":
			s_inc();
			break;
		case "indirectAdd":
			s_indirectAdd();
			break;
		case "dec":
			s_dec();
			break;
		case "add":
			s_add();
			break;
		case "sub":
			s_sub();
			break;
		case "mul":
			s_mul();
			break;
		case "none":
			s_none();
			break;
		case "checkFlag":
			s_checkFlag();
			break;
		case "checkBit":
			s_checkBit();
			break;
		case "checkMem":
			s_checkMem();
			break;
		case "wait":
			s_wait();
			break;
		case "break":
			s_break();
			break;
		case "checkHealth":
			s_checkHealth();
			break;
		case "debugWorkMem":
			s_debugWorkMem();
			break;
		case "checkFirstContactSnowMan":
			s_checkFirstContactSnowMan();
			break;
		case "checkPCPlace":
			s_checkPCPlace();
			break;
		case "endingStaffRoll":
			s_endingStaffRoll();
			break;
		case "resetGame":
			s_resetGame();
			break;
		case "checkFlagTable":
			s_checkFlagTable();
			break;
		case "financialCheck":
			s_financialCheck();
			break;
		case "copyFromFlag":
			s_copyFromFlag();
			break;
		case "copyToFlag":
			s_copyToFlag();
			break;
		case "setFlagTable":
			s_setFlagTable();
			break;
		case "brunch":
			s_brunch();
			break;
		case "addFlag":
			s_addFlag();
			break;
		case "setTreasure":
			s_setTreasure();
			break;
		case "closeTreasure":
			s_closeTreasure();
			break;
		case "waitCounterInit":
			s_waitCounterInit();
			break;
		case "checkFieldNPC":
			s_checkFieldNPC();
			break;
		default:
			if (
			    !DispatchText(cmd)
			    && !DispatchNPC(cmd)
			    && !DispatchBattle(cmd)
			    && !DispatchSound(cmd)
			    && !DispatchMap(cmd)
			    && !DispatchShop(cmd)
			    && !DispatchMisc(cmd)
			) {
				memoryMonitor.Write("N/A:" + cmd, Color.black, Color.gray);
			}
			break;
		}
	}

	private void s_none()
	{
		proceed = true;
	}

	/// <summary>
	/// Ends the current event or returns from a nested one. It acts only while eventCall is set and
	/// endWaitCounter has run down to zero or below. With the stacks empty, it closes both message
	/// windows and sets endWaitCounter to 5; with entries on the stacks, it resumes the caller that
	/// was saved there.
	/// </summary>
	private void s_end()
	{
		if(eventCall && endWaitCounter <= 0) {
			if(indexStack.Count <= 0) {
				// s_pause is polled on each call, and once it reports proceed,
				// lastCommandIsMessage is cleared so that a later call takes the closing branch;
				// proceed is forced back to false at the end either way.
				if(lastCommandIsMessage) {
					s_pause();
					if(proceed) {
						memoryMonitor.Write("auto pause done", Color.magenta, Color.yellow);
						lastCommandIsMessage = false;
					}
				} else {
					sourceMonitor.SetFocus(programCounter);
					messageWindow[0].Close(); // pause は end の手前になきゃダメだぞ
					messageWindow[1].Close();
					endWaitCounter = 5;
				}
			} else {
				// The label, index, address and wait stacks are popped together, one entry each,
				// so they must always hold the same number of entries.
				LoadEvent(labelStack.Pop(), indexStack.Pop());
				programCounter = addressStack.Pop();
				waitCounter = waitStack.Pop();
				sourceMonitor.SetFocus(programCounter);
			}
		}
		proceed = false;
		autoUntilNextCommand = false;
	}

	/// <summary>
	/// Works like s_end but never returns to a caller: once any pending pause is done, it closes
	/// the windows and pops labelStack and indexStack until indexStack is empty, ending the whole
	/// nested chain at once.
	/// </summary>
	private void s_endMes()
	{
		if(eventCall && endWaitCounter <= 0) {
			if(lastCommandIsMessage) {
				s_pause();
				if(proceed) {
					memoryMonitor.Write("auto pause done", Color.magenta, Color.yellow);
					lastCommandIsMessage = false;
				}
			} else {
				sourceMonitor.SetFocus(programCounter);
				messageWindow[0].Close(); // pause は end の手前になきゃダメだぞ
				messageWindow[1].Close();
				endWaitCounter = 5;
				while(indexStack.Count > 0) {
					labelStack.Pop();
					indexStack.Pop();
				}
			}
		}
		proceed = false;
		autoUntilNextCommand = false;
	}

	private void s_break()
	{
		// autoUntilNextCommand set here is cleared again by s_end and s_endMes.
		autoUntilNextCommand = true;
		autoProceed = false;
		proceed = true;
	}

	/// <summary>
	/// Jumps to a script label in one of three forms. A '&lt;' at index 4 or later marks an act
	/// label, whose event is loaded through LoadEvent. A label starting with "__" is read as six
	/// characters. Any other label is the rest of the command. An unknown label is logged, and
	/// execution steps one line past the goto.
	/// </summary>
	private void s_goto()
	{
		int gotoLabelIndex;
		int sourceIndex;
		int anchorOpenIndex = currentCommand.IndexOf("<");
		if(anchorOpenIndex >= 4) { // x:3 = "goto#"以上の位置に<があればActLabel指定
			int anchorCloseIndex = currentCommand.IndexOf(">");
			anchorOpenIndex++;
			gotoLabel = currentCommand.Substring(anchorOpenIndex, anchorCloseIndex - anchorOpenIndex);
			gotoLabelIndex = SearchScriptLabelIndex(gotoLabel);
			if(gotoLabelIndex < 0) {
				memoryMonitor.Write("No label:" + gotoLabel, Color.black, Color.red);
				programCounter++;
				sourceMonitor.SetFocus(programCounter);
				sourceMonitor.ScrollUp(1);
			} else {
				LoadEvent(gotoLabel, gotoLabelIndex);
				sourceMonitor.SetFocus(programCounter);
			}

		} else {
			// The label starts at index 5, after the five-character "goto" prefix and its
			// separator, so "goto=__ab12" gives "__" here and then "__ab12" below.
			gotoLabel = currentCommand.Substring(5, 2);
			if(gotoLabel == "__") {
				gotoLabel = currentCommand.Substring(5, 6);
				gotoLabelIndex = SearchScriptLabelIndex(gotoLabel);
				if(gotoLabelIndex < 0) {
					memoryMonitor.Write("No label:" + gotoLabel, Color.black, Color.red);
					programCounter++;
					sourceMonitor.SetFocus(programCounter);
					sourceMonitor.ScrollUp(1);
				} else {
					sourceIndex = programCounter;
					// Subtracting currentIndex turns the label index from SearchScriptLabelIndex
					// into a programCounter within the loaded event, and the source monitor then
					// scrolls by the distance jumped.
					programCounter = gotoLabelIndex - currentIndex;
					sourceMonitor.SetFocus(programCounter);
					sourceMonitor.ScrollUp(programCounter - sourceIndex);
				}
			} else {
				gotoLabel = currentCommand.Substring(5);
				gotoLabelIndex = SearchScriptLabelIndex(gotoLabel);
				if(gotoLabelIndex < 0) {
					memoryMonitor.Write("No label:" + gotoLabel, Color.black, Color.red);
					programCounter++;
					sourceMonitor.SetFocus(programCounter);
					sourceMonitor.ScrollUp(1);
				} else {
					sourceIndex = programCounter;
					programCounter = gotoLabelIndex - currentIndex;
					sourceMonitor.SetFocus(programCounter);
					sourceMonitor.ScrollUp(programCounter - sourceIndex);
				}
			}
		}
		proceed = false;
	}

	/// <summary>
	/// Sets a named flag to a hex value. With "$&lt;name&gt;$3", splitting on '$' gives "",
	/// "&lt;name&gt;" and "3"; the first and last characters of the second field are dropped to get
	/// the label, and the flag becomes 3. An unknown label is logged in red and leaves the table
	/// unchanged.
	/// </summary>
	private void s_setFlag() // setFlag=$FA$0
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string flagNameLabel = t[1].Substring(1, t[1].Length - 2);
		int flagIndex = data.IndexOfFlagName(flagNameLabel);
		if (flagIndex < 0) {
			command = "setFlag flag label error [" + flagNameLabel + "]:";
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		} else {
			int prevFlagValue = GameCore.m_partyWork._flag_tbl[flagIndex];
			GameCore.m_partyWork._flag_tbl[flagIndex] = HexStringToInt(t[2]);
			command = data.flagName[flagIndex] + "[" + flagIndex + "]:" + prevFlagValue.ToString() + "→" + GameCore.m_partyWork._flag_tbl[flagIndex];
		}
		memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	private void s_setMusic() // setMusic
	{
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		int music1 = HexStringToInt(t[1]);
		int music2 = HexStringToInt(t[2]);
		proceed = true;
	}

	/// <summary>
	/// NumberStyles.HexNumber takes bare hex digits in either case, without a 0x prefix or a sign,
	/// so "2E" gives 46 and "ff" gives 255; empty or non-hex text throws FormatException.
	/// </summary>
	private int HexStringToInt(string hexstr)
	{
		string tstr = hexstr.ToLower();
		return int.Parse(tstr, System.Globalization.NumberStyles.HexNumber);
	}

	/// <summary>
	/// The value field is two hex digits. If the first is '8', the second is ORed into the flag;
	/// otherwise the flag is ANDed with it. So "$&lt;name&gt;$81" sets bit 0, while
	/// "$&lt;name&gt;$0e" keeps only bits 1 to 3.
	/// </summary>
	private void s_setBit() // setBit=$FA$80
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string flagNameLabel = t[1].Substring(1, t[1].Length - 2);
		int flagIndex = data.IndexOfFlagName(flagNameLabel);
		if(flagIndex < 0) {
			command = "setBit flag label error [" + flagNameLabel + "]:";
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		} else {
			int prevFlagValue = GameCore.m_partyWork._flag_tbl[flagIndex];
			string hex = t[2].Substring(0, 1);
			int intVal = HexStringToInt(t[2].Substring(1, 1));

			if(hex == "8") {
				GameCore.m_partyWork._flag_tbl[flagIndex] |= intVal;
				command = data.flagName[flagIndex] + "[" + flagIndex + "]:" + prevFlagValue.ToString() + "OR" + intVal.ToString() + "→" + GameCore.m_partyWork._flag_tbl[flagIndex];
			} else {
				GameCore.m_partyWork._flag_tbl[flagIndex] &= intVal;
				command = data.flagName[flagIndex] + "[" + flagIndex + "]:" + prevFlagValue.ToString() + "AND" + intVal.ToString() + "→" + GameCore.m_partyWork._flag_tbl[flagIndex];
			}
		}
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
			memoryMonitor.SetFocusLastWritten();
			proceed = true;
	}

	/// <summary>
	/// Uses only the first two hex digits of each field as index and value, so "$2E$FF" stores 255
	/// at work[46].
	/// </summary>
	private void s_set1Byte() // set1Byte=$2E$FF
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string workIndexHexstr = t[1].Substring(0, 2);
		int index = HexStringToInt(workIndexHexstr);
		if (index < 0) {
			command = "set 1byte index error [" + workIndexHexstr + "]:";
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		} else {
			int value = HexStringToInt(t[2].Substring(0, 2));
			data.workMem[index] = value;
			command = "set 1byte into work[" + index + "]" + ":" + data.workMem[index];
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		}
		memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	/// <summary>
	/// Stores a 16-bit value at work[index] and work[index+1]. After the two index digits,
	/// "#&lt;label&gt;" stores the act label's address low byte first, so 0x1234 gives 0x34 and
	/// then 0x12. A '#' followed by four hex digits stores them as written, so "$2C#0d01" puts 0x0d
	/// at work[44] and 0x01 at work[45]. Any other form, or an act label that is not found, writes
	/// nothing.
	/// </summary>
	private void s_set2Byte() // set2Byte=$2C$010d
	{
		string command = string.Empty;
		string label = "??? this format is not supported.";
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string workIndexHexstr = t[1].Substring(0, 2);
		int index = HexStringToInt(workIndexHexstr);
		if(index < 0) {
			command = "set 2byte index error [" + workIndexHexstr + "]:";
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		} else {
			string spec = t[1].Substring(2, 2);
			if(spec == "#<") {
				t = t[1].Substring(4).Split('>');
				string actLabel = t[0];
				label = " label:" + actLabel;
				int actLabelIndex = data.GetAddressOfActLabel(actLabel);
				if(actLabelIndex >= 0) {
					data.workMem[index] = actLabelIndex % 256;
					data.workMem[index + 1] = actLabelIndex / 256;
				}
			} else {
				spec = t[1].Substring(2, 1);
				if(spec == "#") {
					string val = t[1].Substring(3, 4);
					data.workMem[index] = HexStringToInt(val.Substring(0, 2));
					data.workMem[index + 1] = HexStringToInt(val.Substring(2, 2));
					label = " number:" + val;
				}
			}
		}

		command = "set 2bytes into work[" + index + "]";
		memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.Write(label, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	/// <summary>
	/// Fills len bytes of work memory from start. The head has a fixed width: start at characters
	/// 1–2, len at 4–5, and the values from index 6. For "$20$02$2C$FF", start is 0x20 and end is
	/// 0x22, so 0x2C goes to work[32] and 0xFF to work[33].
	/// </summary>
	private void s_fill()
	{
		// fill=$20$02$2C$FF
		// fill=$22$05$2C$FF$2E$00
		// fill=$20$02$2C$#<別離>
		string cmd = currentParameter[0];
		int start = HexStringToInt(cmd.Substring(1, 2));
		int len = HexStringToInt(cmd.Substring(4, 2));
		int end = start + len;
		int p = 6;
		while(start < end) {
			switch(cmd[p++])
			{
			case '$':
				data.workMem[start++] = HexStringToInt(cmd.Substring(p, 2));
				p += 2;
				break;
			case '#':
				// A '#' with '<' writes the act label's address low byte first; a '#' without it
				// takes four hex digits and writes them as two bytes in the order written.
				if(cmd[p] == '<') {
					p++;
					string[] t = cmd.Substring(p).Split('>');
					int actLabelIndex = data.GetAddressOfActLabel(t[0]);
					if(actLabelIndex >= 0) {
						data.workMem[start++] = actLabelIndex % 256;
						data.workMem[start++] = actLabelIndex / 256;
					} else {
						Debug.LogError("fill format");
					}
					// Skips the label and its closing '>' so that p lands on the next marker.
					p += t[0].Length + 1;
				} else {
					data.workMem[start++] = HexStringToInt(cmd.Substring(p, 2));
					p += 2;
					data.workMem[start++] = HexStringToInt(cmd.Substring(p, 2));
					p += 2;
				}
				break;
			default:
				// An unexpected character is logged and skipped, and start does not advance.
				Debug.LogError("fill format");
				break;
			}
		}
	}

	/// <summary>
	/// Treats work[dest] and work[dest+1] as a little-endian address and writes the byte at
	/// work[from] to it through GameCore.SetBank7EValue. With work[0x10]=0x34 and work[0x11]=0x12,
	/// "$05$10" writes work[5] to address 0x1234.
	/// </summary>
	private void s_indirectStore()
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string workIndexHexstr = t[1].Substring(0, 2);
		int from = HexStringToInt(workIndexHexstr);
		string destIndexHexstr = t[2].Substring(0, 2);
		int destIndex = HexStringToInt(destIndexHexstr);
		int address = data.workMem[destIndex + 1] * 256 + data.workMem[destIndex];
		GameCore.SetBank7EValue(address, data.workMem[from], 0);
		proceed = true;
	}

	/// <summary>
	/// Does the reverse: the address comes from work[from] and work[from+1], and the value read
	/// there through GetBank7EValue is stored in work[dest].
	/// </summary>
	private void s_indirectLoad()
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string fromIndexHexstr = t[1].Substring(0, 2);
		int from = HexStringToInt(fromIndexHexstr);
		string destIndexHexstr = t[2].Substring(0, 2);
		int destIndex = HexStringToInt(destIndexHexstr);
		int address = data.workMem[from + 1] * 256 + data.workMem[from];
		data.workMem[destIndex] = GameCore.GetBank7EValue(address, 0);
		proceed = true;
	}

	/// <summary>
	/// Increments a named flag when the field starts with '&lt;', or otherwise a work byte given by
	/// hex index. The flag stops at 15 and the work byte at 255, so each one saturates instead of
	/// wrapping.
	/// </summary>
	private void s_inc() // inc=$0
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		if(t[1][0] == '<') {
			string flagNameLabel = t[1].Substring(1, t[1].Length - 2);
			int flagIndex = data.IndexOfFlagName(flagNameLabel);
			if (flagIndex < 0) {
				command = "inc flag label error [" + flagNameLabel + "]:";
				memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
			} else {
				int prevFlagValue = GameCore.m_partyWork._flag_tbl[flagIndex];
				if(prevFlagValue < 15) {
					GameCore.m_partyWork._flag_tbl[flagIndex]++;
				}
				command = data.flagName[flagIndex] + "[" + flagIndex + "]:" + prevFlagValue.ToString() + "→" + GameCore.m_partyWork._flag_tbl[flagIndex];
				memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
			}
		} else {
			// The whole field is parsed as hex here, whereas set1Byte reads only its first two
			// digits.
			int workIndex = int.Parse(t[1], System.Globalization.NumberStyles.HexNumber);
			if (data.workMem[workIndex] < 255) {
				data.workMem[workIndex]++;
			}
		}
		memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	/// <summary>
	/// Adds the hex value in the second field to the value at the little-endian address held in
	/// work[dest] and work[dest+1]; both the read and the write pass 1 as the last argument, where
	/// the other indirect commands pass 0. The sum is not clamped.
	/// </summary>
	private void s_indirectAdd()
	{
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		int value = HexStringToInt(t[2]);
		int destIndex = HexStringToInt(t[1]);
		int address = data.workMem[destIndex + 1] * 256 + data.workMem[destIndex];
		int prev = GameCore.GetBank7EValue(address, 1) + value;
		GameCore.SetBank7EValue(address, prev, 1);
		proceed = true;
	}

	/// <summary>
	/// Decrements a named flag, stopping at 0; unlike s_inc, only the &lt;label&gt; form is
	/// accepted.
	/// </summary>
	private void s_dec() // dec=$6 ;-)
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string flagNameLabel = t[1].Substring(1, t[1].Length - 2);
		int flagIndex = data.IndexOfFlagName(flagNameLabel);
		if (flagIndex < 0) {
			command = "dec flag label error [" + flagNameLabel + "]:";
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		} else {
			int prevFlagValue = GameCore.m_partyWork._flag_tbl[flagIndex];
			if(prevFlagValue > 0) {
				GameCore.m_partyWork._flag_tbl[flagIndex]--;
			}
			command = data.flagName[flagIndex] + "[" + flagIndex + "]:" + prevFlagValue.ToString() + "→" + GameCore.m_partyWork._flag_tbl[flagIndex];
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		}
		memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	/// <summary>
	/// Adds work[a] and work[b] and stores the 16-bit result at work[dest] and work[dest+1], low
	/// byte first, so 200 + 100 = 300 stores 0x2C and then 0x01. Each field is parsed as a whole
	/// hex string.
	/// </summary>
	private void s_add()
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		int workIndexSrc = HexStringToInt(t[1]);
		int workIndexDest = HexStringToInt(t[2]);
		int destIndex = HexStringToInt(t[3]);
		int workVal = data.workMem[workIndexSrc];
		int destVal = data.workMem[workIndexDest];
		int preval = data.workMem[destIndex];

		int result = workVal + destVal;
		data.workMem[destIndex] = result & 0xff;
		data.workMem[destIndex + 1] = result >> 8;
		command = "work[" + workIndexSrc + "]" + ":" + workVal + " + work[" + workIndexDest + "]:" + destVal + " = ";
		memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		command = "work[" + destIndex + "]" + ":" + preval + "→" + result;
		memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	/// <summary>
	/// Has the same layout as s_add, but the difference is clamped at 0, so 5 - 9 stores 0 in both
	/// bytes.
	/// </summary>
	private void s_sub()
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		int workIndexSrc = HexStringToInt(t[1]);
		int workIndexDest = HexStringToInt(t[2]);
		int destIndex = HexStringToInt(t[3]);
		int workVal = data.workMem[workIndexSrc];
		int destVal = data.workMem[workIndexDest];
		int preval = data.workMem[destIndex];
		int result = workVal - destVal;
		if(result <= 0) {
			result = 0;
		}
		data.workMem[destIndex] = result & 0xff;
		data.workMem[destIndex + 1] = result >> 8;
		command = "work[" + workIndexSrc + "]" + ":" + workVal + " - work[" + workIndexDest + "]:" + destVal + " = ";
		memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		command = "work[" + destIndex + "]" + ":" + preval + "→" + result;
		memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	/// <summary>
	/// Has the same layout as s_add. With byte operands, the product fits in 16 bits: 255 * 255 =
	/// 65025 = 0xFE01, which stores 0x01 and then 0xFE.
	/// </summary>
	private void s_mul()
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		int workIndexSrc = HexStringToInt(t[1]);
		int workIndexDest = HexStringToInt(t[2]);
		int destIndex = HexStringToInt(t[3]);
		int workVal = data.workMem[workIndexSrc];
		int destVal = data.workMem[workIndexDest];
		int preval = data.workMem[destIndex];

		int result = workVal * destVal;
		data.workMem[destIndex] = result & 0xff;
		data.workMem[destIndex + 1] = result >> 8;
		command = "work[" + workIndexSrc + "]" + ":" + workVal + " * work[" + workIndexDest + "]:" + destVal + " = ";
		memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		command = "work[" + destIndex + "]" + ":" + preval + "→" + result;
		memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	/// <summary>
	/// Tests whether a named flag lies in an inclusive range given by two single hex digits, so
	/// "$&lt;name&gt;$38" passes for values 3 to 8. A failed test or an unknown label skips the
	/// paired line, and nextLabelisGoto is set either way.
	/// </summary>
	private void s_checkFlag() // checkFlag=$83$08
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string flagNameLabel = t[1].Substring(1, t[1].Length - 2);
		int flagIndex = data.IndexOfFlagName(flagNameLabel);
		bool isMatch = false;
		if(flagIndex < 0) {
			command = "checkFlag flag label error [" + flagNameLabel + "]:";
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		} else {
			int flagValue = GameCore.m_partyWork._flag_tbl[flagIndex];
			string hexA = t[2].Substring(0, 1);
			string hexB = t[2].Substring(1, 1);
			int valueA = HexStringToInt(hexA);
			int valueB = HexStringToInt(hexB);
			isMatch = (flagValue >= valueA && flagValue <= valueB);
			command = data.flagName[flagIndex] + "[" + flagIndex + "]:" + valueA + "<= [" + flagValue + "] <=" + valueB + " ? " + isMatch;
			memoryMonitor.Write(command, new Color(1, 0.9f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		}
		memoryMonitor.SetFocusLastWritten();
		if(!isMatch) {
			programCounter++; // command, goto pair line
		}
		nextLabelisGoto = true;
		proceed = true;
	}

	/// <summary>
	/// Tests a flag against a one-digit mask, and a leading '8' inverts the result, so
	/// "$&lt;name&gt;$04" passes when bit 2 is set and "$&lt;name&gt;$84" passes when it is clear.
	/// </summary>
	private void s_checkBit()
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string flagNameLabel = t[1].Substring(1, t[1].Length - 2);
		int flagIndex = data.IndexOfFlagName(flagNameLabel);
		bool isMatch = false;
		if(flagIndex < 0) {
			command = "checkBit flag label error [" + flagNameLabel + "]:";
			memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		} else {
			int flagValue = GameCore.m_partyWork._flag_tbl[flagIndex];
			string hex = t[2].Substring(0, 1);
			string hexValue = t[2].Substring(1, 1);
			int valueA = HexStringToInt(hexValue);
			isMatch = ((flagValue & valueA) != 0);
			if(hex[0] == '8') {
				isMatch = !isMatch;
			}
			command = data.flagName[flagIndex] + "[" + flagIndex + "]:" + flagValue + " & " + valueA + " ? " + isMatch;
			memoryMonitor.Write(command, new Color(1, 0.9f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		}
		memoryMonitor.SetFocusLastWritten();
		if(!isMatch) {
			programCounter++; // command, goto pair line
		}
		nextLabelisGoto = true;
		proceed = true;
	}

	/// <summary>
	/// Has two forms. With "&lt;label&gt;", work[index] must equal the number that
	/// data.IndexOfNPCNumberLabel returns for the label. Otherwise, work[index] and work[index+1]
	/// form a little-endian address, and the value GetBank7EValue reads there must equal the two
	/// hex digits given.
	/// </summary>
	private void s_checkMem() // checkMem=$05$FC ;-)
	{
		string command = string.Empty;
		string[] t = currentParameter[0].Split(';');
		t = t[0].Split('$');
		string memIndexHexstr = t[1].Substring(0, 2);
		int memIndex = HexStringToInt(memIndexHexstr);
		bool isPass = false;
		string isNPC = t[2].Substring(0, 1);
		if (isNPC == "<") { // NPC番号指定(ボスは0only)
			string npcLabel = t[2].Substring(1, t[2].Length - 2);
			int npcLabelIndex = data.IndexOfNPCNumberLabel(npcLabel);
			if (npcLabelIndex < 0) {
				command = "checkMem NPC label error [" + npcLabel + "]:";
				memoryMonitor.Write(command, new Color(1, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
			} else {
				isPass = (data.workMem[memIndex] == npcLabelIndex);
				command = "work[" + memIndex + "]" + ":" + data.workMem[memIndex] + " = " + npcLabelIndex + " ? " + isPass;
				memoryMonitor.Write(command, new Color(1, 0.9f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
			}
		} else {
			int memValue = HexStringToInt(t[2].Substring(0, 2));
			int address = (data.workMem[memIndex + 1] << 8) + data.workMem[memIndex];

			isPass = (GameCore.GetBank7EValue(address, 0) == memValue);
			command = "work[" + memIndex + "]" + ":" + data.workMem[memIndex] + " = " + memValue + " ? " + isPass;
			memoryMonitor.Write(command, new Color(1, 0.9f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		}
		memoryMonitor.SetFocusLastWritten();
		if(!isPass) {
			programCounter++; // command, goto pair line
		}
		nextLabelisGoto = true;
		proceed = true;
	}

	/// <summary>
	/// The line after this check is skipped unless no active party member is below the maximum in
	/// _jyutu_p, _waza_p or _lp.
	/// </summary>
	private void s_checkHealth() // checkHealth
	{
		bool isHealed = IsPartyHeal();

		if(! isHealed) {
			programCounter++; // command, goto pair line
		}
		nextLabelisGoto = true;
		proceed = true;
	}

	private bool IsPartyHeal()
	{
		if(IsTargetPointDecreased()) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Collects the entries of _tsuikajun below 0xff, in their original order, as indexes into
	/// GameCore.m_playerWork; for example, {0, 2, 0xff} gives {0, 2}.
	/// </summary>
	private int[] GetIndexForPlayerWork()
	{
		List<int> working = new List<int>();
		int[] indexes = GameCore.m_partyWork._tsuikajun;
		for(int i = 0,max=indexes.Length;i < max;i++) {
			if(indexes[i] >= 0xff) {
				continue;
			}
			working.Add(indexes[i]);
		}
		return working.ToArray();
	}

	/// <summary>
	/// Returns true as soon as any listed member has _jyutu_p, _waza_p or _lp below its matching
	/// _max field; an empty list returns false, which IsPartyHeal turns into true.
	/// </summary>
	private bool IsTargetPointDecreased()
	{
		PlayerWork[] workers = GameCore.m_playerWork;
		int[] indexes = GetIndexForPlayerWork();
		for(int i = 0,max=GetIndexForPlayerWork().Length;i < max;i++) {
			if(workers[indexes[i]]._jyutu_p < workers[indexes[i]]._jyutu_p_max
				|| workers[indexes[i]]._waza_p < workers[indexes[i]]._waza_p_max
				|| workers[indexes[i]]._lp < workers[indexes[i]]._lp_max) {
				return true;
			}
		}
		return false;
	}
}
