/*
 * Implements script commands that read their arguments from currentParameter and change party
 * money, items, flags and field NPCs held in GameCore. Commands report progress through proceed,
 * waitCounter, programCounter and nextLabelisGoto. Commands that span several calls, such as
 * movement, jumps and the tournament table, use waitCounter -1 as "not started" and keep proceed
 * false while they wait. Checks and s_getItem_old advance programCounter to pass over following
 * lines. DispatchNPC routes NPC and party command names to their handlers, and SetMainCharacter
 * and SetMainCharacterNPC set the eight lead flags that checkRichPresence reads back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class ScriptDrive {

	/// <summary>
	/// Gives the party one of the item whose id is held in a work-memory slot, then adds
	/// statusChanged to programCounter so a failure passes over one or two following script lines.
	/// </summary>
	void s_getItem_old() {

		string msg = string.Empty;
		int statusChanged = 0;
		// Only the text before the first ';' and after the first '$' is used; its first two
		// characters name the work-memory slot, and a negative result from HexStringToInt is
		// treated as an invalid slot.
		string [] tokens = currentParameter [0].Split (';');
		tokens = tokens [0].Split('$');
		string number = tokens [1].Substring (0, 2);
		int workIndex = HexStringToInt (number);
		if (workIndex < 0) {
			Debug.Log ("ワークメモリインデックスエラー:" + number);
		}else{
			int targetItem = data.workMem [workIndex];
		int i;
		// The 32 inventory slots are scanned in order, and whichever comes first decides the
		// outcome: an empty slot (count 0) or a slot already holding the item. A free slot ahead
		// of an existing stack therefore starts a second stack.
		for (i = 0; i < 32; i++) {
			if (GameCore.m_partyWork._party_item_kazu [i] == 0) {
				GameCore.m_partyWork._party_item_syurui [i] = targetItem;
				GameCore.m_partyWork._party_item_kazu [i] = 1;
				msg = "get new item[" + targetItem.ToString () + "]";
				memoryMonitor.Write (msg, new UnityEngine.Color (1f, 0.9f, 0.6f), new UnityEngine.Color (0.2f, 0.2f, 0.2f, 0.5f));
				break;
			} else if (GameCore.m_partyWork._party_item_syurui [i] == targetItem) {
				// A stack is capped at 99; at the cap nothing changes and statusChanged becomes 2.
				if (GameCore.m_partyWork._party_item_kazu [i] >= 99) {
					statusChanged = 2;
					msg = "get item [" + targetItem.ToString () + "] But over 99";
					memoryMonitor.Write (msg, new UnityEngine.Color (1f, 0.6f, 0.6f), new UnityEngine.Color (0.2f, 0.2f, 0.2f, 0.5f));
				} else {
					GameCore.m_partyWork._party_item_kazu [i]++;
					msg = "get item[" + targetItem.ToString () + "] count up";
					memoryMonitor.Write (msg, new UnityEngine.Color (1f, 0.9f, 0.6f), new UnityEngine.Color (0.2f, 0.2f, 0.2f, 0.5f));
				}
				break;
			}
		}
		// i reaches 32 only when the loop never broke, meaning no slot was empty or matching.
		if (i >= 32) {
			statusChanged = 1;
			msg = "get item [" + targetItem.ToString () + "] But capa over";
			memoryMonitor.Write (msg, new UnityEngine.Color (1f, 0.6f, 0.6f), new UnityEngine.Color (0.2f, 0.2f, 0.2f, 0.5f));
			}
		}
		memoryMonitor.SetFocusLastWritten ();
		// The skip is 0 on success or a bad slot index, 1 when the inventory is full, and 2 when
		// the stack is already at 99.
		programCounter += statusChanged;
		proceed = true;
	
	}

	void s_healAll() {
		GameCore.m_partyWork.heal_at_yadoya ();
		proceed = true;
	}

	/// <summary>
	/// Adds a three-byte little-endian amount from workMem[1..3] to the party's money; e.g. 16, 39,
	/// 0 gives 16 + 39*256 = 10000.
	/// </summary>
	void s_getMoney() {
		int amount = data.workMem [1];
		amount += data.workMem [2] * 256;
		amount += data.workMem [3] * 256 * 256;
		GameCore.m_partyWork._party_money += amount;
		// Money on hand is capped at 10000 and the excess goes to the bank, so 9500 plus 800
		// leaves 10000 held and banks 300.
		if (GameCore.m_partyWork._party_money > 10000) {
			GameCore.AddBankMoney (GameCore.m_partyWork._party_money - 10000);
			GameCore.m_partyWork._party_money = 10000;
		}
		proceed = true;
	}

	/// <summary>
	/// Splits the held money into workMem[1..3] for scripts to read. With money at or below the
	/// 10000 cap, workMem[3] is 0; e.g. 10000 gives 16, 39, 0.
	/// </summary>
	void s_setMoneyToWork() {
		int holding = GameCore.m_partyWork._party_money;
		data.workMem [1] = holding % 256;
		data.workMem [2] = holding / 256;
		data.workMem [3] = holding / 256 / 256;
		memoryMonitor.Write ("setMoneyToWork : workMem [1]" + data.workMem [1].ToString (), Color.green, Color.black);
		memoryMonitor.Write ("setMoneyToWork : workMem [2]" + data.workMem [2].ToString (), Color.green, Color.black);
		memoryMonitor.Write ("setMoneyToWork : workMem [3]" + data.workMem [3].ToString (), Color.green, Color.black);

		proceed = true;
	}


	/// <summary>
	/// Subtracts a two-byte amount (workMem[0] + workMem[1]*256) from money and clamps at zero;
	/// e.g. 44 and 1 charge 300, so a party holding 200 ends at 0.
	/// </summary>
	void s_pay() {
		int amount = data.workMem [0];
		amount += data.workMem [1] * 256;
		GameCore.m_partyWork._party_money -= amount;
		if (GameCore.m_partyWork._party_money <0) {
			GameCore.m_partyWork._party_money = 0;
		}
	}



	/// <summary>
	/// Charges one unit per party member, taken from _party_number, with the same clamp at zero as
	/// s_pay.
	/// </summary>
	void s_innPay() {
		int cost = GameCore.m_partyWork._party_number;
		GameCore.m_partyWork._party_money -= cost;
		if (GameCore.m_partyWork._party_money <0) {
			GameCore.m_partyWork._party_money = 0;
		}
	}


	/// <summary>
	/// The first parameter is "index" to open a record flag or "index,false" to close it. A second
	/// field other than "false" (in any case) changes nothing, and indices rejected by
	/// check_record_num are only logged.
	/// </summary>
	void s_setRecordFlag() {
		string [] parameter = currentParameter [0].Split (',');
		int i = int.Parse(parameter[0]);
		if (GameCore.m_partyWork.check_record_num (i)) {
			if (parameter.Length >= 2) {
				if (parameter [1].ToLower () == "false") {
					memoryMonitor.Write ("冒険記閉鎖： _record_flag[" + i + "] (" + GameCore.m_partyWork._record_flag [i] + " → False", Color.magenta, Color.clear);
					GameCore.m_partyWork.set_record (i, false);
				}
			} else {
				memoryMonitor.Write ("冒険記解放： _record_flag[" + i + "] (" + GameCore.m_partyWork._record_flag [i] + " → True)", Color.green, Color.clear);
				GameCore.m_partyWork.set_record (i, true);
			}
		} else {
			memoryMonitor.Write ("冒険記番号が正しくありません： _record_flag[" + i + "]", Color.red, Color.clear);

		}
		proceed = true;
	}

	void s_setNonFadeEventBattle() {
		string [] parameter = currentParameter [0].Split (',');
		// Only the exact lowercase text "true" enables the flag; any other text, including "True",
		// disables it.
		if (parameter [0] == "true") {
			GameCore.isNonFadeEventBattle = true;
		} else {
			GameCore.isNonFadeEventBattle = false;
		}
		proceed = true;
	}

	void s_goOutForcibly () {
		proceed = true;
	}

	void s_showDebugMenu(bool show) {
	}

	void s_topDebugMenu() {

	}




	void s_labelSelect() {
		string words = currentParameter [0];
		DebugSelectEventLabel (words);
	}

	/// <summary>
	/// Writes a table of per-character dot widths to fontSizeInfo.txt in Application.dataPath, with
	/// one line for each character of the sample string.
	/// </summary>
	void WriteFontDotSizeInfo() {
		string fontSizeInfoFileName = "fontSizeInfo.txt";
		string filePath = string.Empty;
		filePath = Application.dataPath + "/" + fontSizeInfoFileName;
		FileInfo fi = new FileInfo (filePath);
		try{
			//テキスト書き出し
			//元ファイルがあれば全て削除し新規で書き込み(UTF-8)
			using(StreamWriter writer = fi.CreateText()){
				string chars = " abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ,.:;/*+-=!?@#$%&*()_~01234567890`[]{}'\"";
				chars += "<>©®Ççèéëöüï–‘’“”…";
				string ch = string.Empty;
				float charDot = 0f;
				string writeS = string.Empty;
				writer.WriteLine("Character,dot width");
				// The hiragana sample is measured with StrDot and written with a '|' separator and
				// an unformatted width. The comma-separated rows below use StrDotE and one decimal
				// place.
				writer.WriteLine("あ|" + GS.StrDot("あ").ToString());
				for(int i = 0, li = chars.Length; i < li; i++){
					ch = chars.Substring(i,1);
					charDot = GS.StrDotE(ch);
					// Because ',' is itself in the sample set, its row begins with two commas, so
					// a reader that splits on commas must treat that row specially.
					writeS = ch + "," + charDot.ToString("F1");
					writer.WriteLine(writeS);
				}
			}
			Debug.Log("フォントサイズ書き出し:" + filePath);
		}catch(Exception){
			Debug.Log("ファイル書き込みエラー:" + filePath);
		}


	}

	/// <summary>
	/// Holds the script while there is neither a touch nor positive menu input. It only ever clears
	/// proceed and leaves it unchanged once input arrives.
	/// </summary>
	void s_waitAnyKey() {
		if(!InputManager.is_touch() && InputManager.GetMenuInput (false, 0, InputManager.KeyInputType.Normal) <= 0){
			proceed = false;
		}
	}

	/// <summary>
	/// Resets waitCounter to -1 so the next s_tournamentTable starts at its opening step.
	/// </summary>
	void s_tournamentInitialize() {
		TounamentManager.Initialize ();
		waitCounter = -1;
		proceed = true;
	}


	/// <summary>
	/// Two-step state machine driven by waitCounter. At -1 it opens the tournament menu and
	/// switches GameCore to menu state; at 0 it polls tournamentState on each call until a result
	/// arrives.
	/// </summary>
	void s_tournamentTable() {
		switch (waitCounter) {
		case -1:
			MenuManager.Instance.NextMenu (MENU_ID.TOURNAMENT, false);
			GS.FadeIn (ScriptLabelButtonMax);
			GameCore.m_state = GameCore.State.MENU;
			CloseAllWindow ();
			waitCounter = 0;
			proceed = false;
			break;
		case 0:
			// FIGHT resumes the script at the next line. ABSTAINED abandons the current event and
			// loads the event at the fixed label instead. Any other state keeps waiting with
			// proceed false.
			if (tournamentState == T_STATE.FIGHT) {
				waitCounter = -1;
				proceed = true;
			} else if(tournamentState == T_STATE.ABSTAINED) {
				gotoLabel = "__1182";
				int index = SearchScriptLabelIndex (gotoLabel);
				GameCore.EventStart ();
				memoryMonitor.Write ("gotoLabel < " + gotoLabel + " >", Color.black, Color.yellow);
				// The label's index is looked up before loading, and the source monitor is
				// refocused on the new programCounter so the debug view follows the jump.
				LoadEvent (gotoLabel, index);
				sourceMonitor.SetFocus (programCounter);
				waitCounter = -1;
				proceed = false;
			} else {
				waitCounter = 0;
				proceed = false;
			}
			break;
		default:
			break;
		}
	}


	/// <summary>
	/// Also resets waitCounter so later wait-driven commands start from -1.
	/// </summary>
	void s_tournamentEnd() {
		TounamentManager.End ();
		waitCounter = -1;
		proceed = true;
	}


	void s_combatMenu() {
		MenuManager.Instance.NextMenu (MENU_ID.COMBAT_READY, false);
		GameCore.m_state = GameCore.State.MENU;
		CloseAllWindow ();
	}

	void s_unlockAchievement() {
		// Only the first comma-separated field is used, parsed as the achievement number.
		string [] parameter = currentParameter [0].Split (',');
		int i = int.Parse(parameter[0]);
		AchivementManager.UnlockAchievement (i);
		memoryMonitor.Write ("実績 [" + i + "] 解放", Color.yellow, Color.black);
		proceed = true;
	}

	void s_checkRichPresence() {
		int presenceNum = checkRichPresence ();
		memoryMonitor.Write ("リッチ　プレゼンス [" + presenceNum + "] ", Color.yellow, Color.black);
	}

	/// <summary>
	/// Returns 1 to 8 according to which of eight flags equals 12, or 9 when none does. The checks
	/// run in a fixed order and each later hit overwrites an earlier one, so if several flags are
	/// 12 the last in this list wins. SetMainCharacter and SetMainCharacterNPC leave exactly one of
	/// these flags at 12.
	/// </summary>
	public int checkRichPresence() {
		int presence = 9;
		int flagIndex = 0;
		int flagValue = 0;
		flagIndex = data.IndexOfFlagName ("fjulian");
		flagValue = GameCore.m_partyWork._flag_tbl [flagIndex];
		if (flagValue == 12) {
			presence = 1;
		}
		flagIndex = data.IndexOfFlagName ("fthomas");
		flagValue = GameCore.m_partyWork._flag_tbl [flagIndex];
		if (flagValue == 12) {
			presence = 2;
		}
		flagIndex = data.IndexOfFlagName ("fharid");
		flagValue = GameCore.m_partyWork._flag_tbl [flagIndex];
		if (flagValue == 12) {
			presence = 3;
		}
		flagIndex = data.IndexOfFlagName ("fmikael");
		flagValue = GameCore.m_partyWork._flag_tbl [flagIndex];
		if (flagValue == 12) {
			presence = 4;
		}
		flagIndex = data.IndexOfFlagName ("fsarah");
		flagValue = GameCore.m_partyWork._flag_tbl [flagIndex];
		if (flagValue == 12) {
			presence = 5;
		}
		flagIndex = data.IndexOfFlagName ("fellen");
		flagValue = GameCore.m_partyWork._flag_tbl [flagIndex];
		if (flagValue == 12) {
			presence = 6;
		}
		flagIndex = data.IndexOfFlagName ("fmonika");
		flagValue = GameCore.m_partyWork._flag_tbl [flagIndex];
		if (flagValue == 12) {
			presence = 7;
		}
		flagIndex = data.IndexOfFlagName ("fkathy");
		flagValue = GameCore.m_partyWork._flag_tbl [flagIndex];
		if (flagValue == 12) {
			presence = 8;
		}
		return presence;
	}


	/// <summary>
	/// Maps an NPC or party command name to its handler. The match is case-sensitive, and false
	/// signals that the name is not one of these commands.
	/// </summary>
	bool DispatchNPC(string cmd) {
		bool found = true;
		switch (cmd) {
		// actObjNow sets m_act_now and then does the same as actObj; actObj and actObj2 differ
		// only in the flag passed to s_actObj.
		case "actObjNow":
			m_act_now = true;
			s_actObj (true);
			break;
		case "actObj":
			s_actObj (true);
			break;
		case "actObj2":
			s_actObj (false);
			break;
		case "action":
			s_action ();
			break;
		case "putObj":
			s_putObj ();
			break;
		case "put":
			s_put ();
			break;
		case "putNPC":
			s_putNPC ();
			break;
		case "turnObj":
			s_turnObj ();
			break;
		case "turn":
			s_turn ();
			break;
		case "zoomObj":
			s_zoomObj ();
			break;
		case "join":
			s_join ();
			break;
		case "through":
			s_through ();
			break;
		case "move":
			s_move ();
			break;
		case "speed":
			s_speed ();
			break;
		case "vjump":
			s_vjump ();
			break;
		case "endSpecialMove":
			s_endSpecialMove ();
			break;
		case "joinNPC":
			s_joinNPC ();
			break;
		case "delNPC":
			s_delNPC ();
			break;
		case "change":
			s_change ();
			break;
		case "changeShape":
			s_changeShape ();
			break;
		case "changeObj":
			s_changeObj ();
			break;
		case "changeObjDefault":
			s_changeObjDefault ();
			break;
		case "changePos":
			s_fix_changePos ();
			break;
		case "delMember":
			s_delMember ();
			break;
		case "delMemberAll":
			s_delMemberAll ();
			break;
		case "delMemberComplete":
			s_delMemberComplete ();
			break;
		case "bye":
			s_bye ();
			break;
		case "checkPlayer":
			s_checkPlayer ();
			break;
		case "checkMember":
			s_checkMember ();
			break;
		case "checkAnyInParty":
			s_checkAnyInParty ();
			break;
		case "setNumberOfParty":
			s_setNumberOfParty ();
			break;
		// show and hide share s_hide with the argument inverted.
		case "show":
			s_hide (false);
			break;
		case "hide":
			s_hide (true);
			break;
		case "setHeroPos":
			s_setHeroPos ();
			break;
		case "checkPCNum":
			s_checkPCNum ();
			break;
		case "checkOnceParty":
			s_checkOnceParty ();
			break;
		case "checkSelectBar":
			s_checkSelectBar ();
			break;
		case "priority":
			s_setPriority ();
			break;
		case "setCharaPrio":
			s_setCharaPrio ();
			break;
		case "resetCharaPrio":
			s_resetCharaPrio ();
			break;
		case "setBGPriority":
			s_setBgPriority ();
			break;
		case "resetBGPriority":
			s_resetBgPriorty ();
			break;
		case "checkPCParam":
			s_checkPCParam ();
			break;
		case "changePCParam":
			s_changePCParam ();
			break;
		case "checkMagicLV":
			s_checkMagicLV ();
			break;
		case "getPCParam":
			s_getPCParam ();
			break;
		case "checkPCLVAll":
			s_checPCLV_All ();
			break;
		case "setTatiana":
			s_setTatiana ();
			break;
		case "randomDirection":
			s_randomDirection ();
			break;
		case "financialRevenue":
			s_financialRevenue ();
			break;
		case "financialSpending":
			s_financialSpending ();
			break;
		case "changeFinancial":
			s_changeFinancial ();
			break;
		case "npcFade":
			s_npcFade ();
			break;
		case "NPCflagReset":
			s_npcFlagReset ();
			break;
		case "characterShine":
			s_characterShine ();
			break;
		// searchNPC and searchNPC2 differ only in the mode value passed.
		case "searchNPC":
			s_searchNPC (0);
			break;
		case "searchNPC2":
			s_searchNPC (1);
			break;
		case "checkPartyMult":
			s_checkPartyMult ();
			break;
		case "delBattleTriggerObj":
			s_delBattleTriggerObj ();
			break;
		case "setTriggerObj":
			s_setTriggerObj ();
			break;
		case "npcPos":
			s_npcPos ();
			break;
		case "removeNPC":
			s_removeNPC ();
			break;
		case "setTatTsuikajun":
			s_setTatTsuikajun ();
			break;
		case "setEquipment":
			s_setEquipment ();
			break;
		case "disappearGradually":
			s_disappearGradually ();
			break;
		case "fadeOutLeonid":
			s_fadeOutLeonid ();
			break;
		case "storeReserve":
			s_storeReserve ();
			break;
		case "restoreReserve":
			s_restoreReserve ();
			break;
		case "resetReserve":
			s_resetReserve ();
			break;
		case "changeParty":
			s_changeParty ();
			break;
		case "setCharaID":
			s_setCharaID ();
			break;
		case "changeLooks":
			s_changeLooks ();
			break;
		case "setFormSkill":
			s_setFormSkill ();
			break;
		default:
			found = false;
			break;
		}
		return found;
	}




	/// <summary>
	/// Makes the given character the lead. All eight lead flags are cleared first so only one stays
	/// set, and the player is initialised with characterNo. The matching NPC number then goes into
	/// slot 0 of both _tsuikajun and _narabi.
	/// </summary>
	public void SetMainCharacter(int characterNo) {
		SetNamedFlag ("fharid", 0);
		SetNamedFlag ("fellen", 0);
		SetNamedFlag ("fsarah", 0);
		SetNamedFlag ("fkathy", 0);
		SetNamedFlag ("fmonika", 0);
		SetNamedFlag ("fjulian", 0);
		SetNamedFlag ("fthomas", 0);
		SetNamedFlag ("fmikael", 0);

		GameCore.m_field.m_player.Init (characterNo);
		int npcIndex;
		// Character numbers map to NPC numbers 0→6, 1→0, 2→5, 3→3, 4→1, 5→2, 6→4, 7→7; e.g. 6 sets
		// fharid to 12 and puts 4 in slot 0. Any other value gives the same result as 0.
		switch (characterNo) {
		case 6:
			SetNamedFlag ("fharid", 12);
			npcIndex = 4;
			break;
		case 4:
			SetNamedFlag ("fellen", 12);
			npcIndex = 1;
			break;
		case 5:
			SetNamedFlag ("fsarah", 12);
			npcIndex = 2;
			break;
		case 7:
			SetNamedFlag ("fkathy", 12);
			npcIndex = 7;
			break;
		case 0:
			SetNamedFlag ("fmonika", 12);
			npcIndex = 6;
			break;
		case 1:
			SetNamedFlag ("fjulian", 12);
			npcIndex = 0;
			break;
		case 3:
			SetNamedFlag ("fthomas", 12);
			npcIndex = 3;
			break;
		case 2:
			SetNamedFlag ("fmikael", 12);
			npcIndex = 5;
			break;
		default:
			SetNamedFlag ("fmonika", 12);
			npcIndex = 6;
			break;
		}
		GameCore.m_partyWork._tsuikajun[0] = npcIndex;
		GameCore.m_partyWork._narabi[0] = npcIndex;
	}

	/// <summary>
	/// Applies the inverse of SetMainCharacter's mapping, starting from the NPC number; e.g. npcNo
	/// 4 yields characterNo 6 and sets fharid. It clears field NPCs with NpcTerm before
	/// reinitialising the player and sets m_player_pic_id, but leaves the party order untouched.
	/// </summary>
	public void SetMainCharacterNPC(int npcNo) {
		SetNamedFlag ("fharid", 0);
		SetNamedFlag ("fellen", 0);
		SetNamedFlag ("fsarah", 0);
		SetNamedFlag ("fkathy", 0);
		SetNamedFlag ("fmonika", 0);
		SetNamedFlag ("fjulian", 0);
		SetNamedFlag ("fthomas", 0);
		SetNamedFlag ("fmikael", 0);
		int characterNo;
		switch (npcNo) {
		case 0:
			characterNo = 1;
			SetNamedFlag ("fjulian", 12);
			break;
		case 1:
			characterNo = 4;
			SetNamedFlag ("fellen", 12);
			break;
		case 2:
			characterNo = 5;
			SetNamedFlag ("fsarah", 12);
			break;
		case 3:
			characterNo = 3;
			SetNamedFlag ("fthomas", 12);
			break;
		case 4:
			characterNo = 6;
			SetNamedFlag ("fharid", 12);
			break;
		case 5:
			characterNo = 2;
			SetNamedFlag ("fmikael", 12);
			break;
		case 6:
			characterNo = 0;
			SetNamedFlag ("fmonika", 12);
			break;
		case 7:
			characterNo = 7;
			SetNamedFlag ("fkathy", 12);
			break;
		default:
			characterNo = 0;
			SetNamedFlag ("fmonika", 12);
			break;
		}

		GameCore.m_field.NpcTerm ();
		GameCore.m_field.m_player.Init (characterNo);
		GameCore.m_field.m_player_pic_id = characterNo;
	}





	/// <summary>
	/// Turns pass-through on or off for one NPC. The first parameter is "on" or "off" in any case.
	/// The second is either "npc", with a numeric index in the third, or a name resolved by
	/// NameToNPCIndex. Any other first parameter changes nothing but still continues the script.
	/// </summary>
	void s_through() {
		int which;
		switch (currentParameter [0].ToLower ()) {
		case "on":
			switch (currentParameter [1].ToLower ()) {
			case "npc":
				which = int.Parse (currentParameter [2]);
				if (IsNPCExist (which)) {
					r3Actor [which].throughFlag = true;
					// Turning on also sets m_cmd_force on the field NPC, and turning off clears it
					// through ResetForceFlag, so that flag stays paired with throughFlag.
					GameCore.m_field.m_npc [which].m_cmd_force = true;
				}
				break;
			default:
				which = NameToNPCIndex (currentParameter [1]);
				if (IsNPCExist (which)) {
					r3Actor [which].throughFlag = true;
					GameCore.m_field.m_npc [which].m_cmd_force = true;
				}
				break;
			}
			break;
		case "off":
			switch (currentParameter [1].ToLower ()) {
			case "npc":
				which = int.Parse (currentParameter [2]);
				if (IsNPCExist (which)) {
					r3Actor [which].throughFlag = false;
					GameCore.m_field.m_npc [which].ResetForceFlag ();
				}
				break;
			default:
				which = NameToNPCIndex (currentParameter [1]);
				if (IsNPCExist (which)) {
					r3Actor [which].throughFlag = false;
					GameCore.m_field.m_npc [which].ResetForceFlag ();
				}
				break;
			}
			break;
		}
		proceed = true;
	}


	/// <summary>
	/// Moves an NPC over several calls. The target forms are "npc" plus "index,dir,count", "member"
	/// plus "slot,dir,count", or "name,dir,count" in the first parameter. dir may instead be a
	/// target x, with count then read as the target y. waitCounter -1 starts the move and 1 means
	/// it is running.
	/// </summary>
	void s_move() {
		int npcIndex = 0;
		int memberNumber;
		string [] parameter;
		switch (currentParameter [0]) {
		case "npc":
			parameter = currentParameter [1].Split (',');
			npcIndex = int.Parse (parameter [0]);
			break;
		case "member":
			parameter = currentParameter [1].Split (',');
			int val = int.Parse (parameter [0]);
			memberNumber = GameCore.m_partyWork._tsuikajun [val];
			// 255 marks an empty party slot, and the command is then skipped.
			if (memberNumber == 255) {
				proceed = true;
				return;
			}
			int npcNumber = NpcNumberToPicNumber (memberNumber);
			// The search runs from the end of m_npc, so the highest index with the matching object
			// number is used; if none matches, npcIndex stays 0.
			for (int i = GameCore.m_field.m_npc.Count - 1; i >= 0; i--) {
				if (GameCore.m_field.m_npc [i].m_obj_no == npcNumber) {
					npcIndex = i;
					break;
				}
			}
			break;
		default:
			parameter = currentParameter [0].Split (',');
			npcIndex = NameToNPCIndex (parameter [0]);
			break;
		}
		// A target that cannot move ends the command at once, and waitCounter is reset so the next
		// command starts from -1.
		if (!IsMovable (npcIndex)) {
			waitCounter = -1;
			proceed = true;
			return;
		}

		if (waitCounter < 0) {
			int value = int.Parse (parameter [2]);
			int directionValue;
			// MoveCharacter takes direction codes 0 up, 1 down, 2 left and 3 right, and the
			// coordinate form below uses the same codes.
			switch (parameter [1].ToLower ()) {
			case "up":
				directionValue = 0;
				MoveCharacter (npcIndex, directionValue, value, r3Actor [npcIndex].throughFlag);
				proceed = false;
				waitCounter = 1;
				break;
			case "down":
				directionValue = 1;
				MoveCharacter (npcIndex, directionValue, value, r3Actor [npcIndex].throughFlag);
				proceed = false;
				waitCounter = 1;
				break;
			case "left":
				directionValue = 2;
				MoveCharacter (npcIndex, directionValue, value, r3Actor [npcIndex].throughFlag);
				proceed = false;
				waitCounter = 1;
				break;
			case "right":
				directionValue = 3;
				MoveCharacter (npcIndex, directionValue, value, r3Actor [npcIndex].throughFlag);
				proceed = false;
				waitCounter = 1;
				break;
			default:
				waitCounter = 1;
				proceed = false;
				// The coordinate form issues one leg per command, vertical first. E.g. an NPC at
				// cell (5,3) sent to x 5, y 7 gets diffy 4 and moves down 4. If both axes differ,
				// only the vertical move is made, and a target equal to the current cell finishes
				// immediately.
				int x = int.Parse (parameter [1]);
				int baseY = GameCore.m_field.m_npc [npcIndex].m_cell_y;
				int baseX = GameCore.m_field.m_npc [npcIndex].m_cell_x;
				int diffy = value - baseY;
				int diffx = x - baseX;
				if (diffy > 0) {
					MoveCharacter (npcIndex, 1, diffy, r3Actor [npcIndex].throughFlag);
				} else if (diffy < 0) {
					GameCore.m_scriptDrive.memoryMonitor.Write ("mova:x,y:" + x.ToString () + "," + value.ToString (), Color.cyan, Color.black);
					GameCore.m_scriptDrive.memoryMonitor.Write ("mova:currentX,Y:" + baseX.ToString () + "," + baseY.ToString (), Color.green, Color.black);
					GameCore.m_scriptDrive.memoryMonitor.Write ("mova:diffy:" + diffx.ToString (), Color.cyan, Color.blue);
					MoveCharacter (npcIndex, 0, -diffy, r3Actor [npcIndex].throughFlag);
				} else if (diffx > 0) {
					MoveCharacter (npcIndex, 3, diffx, r3Actor [npcIndex].throughFlag);
				} else if (diffx < 0) {
					MoveCharacter (npcIndex, 2, -diffx, r3Actor [npcIndex].throughFlag);
				} else {
					waitCounter = -1;
					proceed = true;
				}
				break;
			}
		} else if (IsMoveEnd (npcIndex)) {
			waitCounter = -1;
			proceed = true;
		} else {
			proceed = false;
		}
	}



	/// <summary>
	/// Makes an NPC jump along a path driven by r3Actor's VMove, choosing the target as s_move
	/// does. The fields after the target are vx, vy, gravity and frame count, and each keeps its
	/// default (2, -12, 1, 23) when empty. All four fields must be present, even if empty, because
	/// they are indexed directly.
	/// </summary>
	void s_vjump() {
		int npcIndex = 0;
		int memberNumber;
		string [] parameter;
		switch (currentParameter [0]) {
		case "npc":
			parameter = currentParameter [1].Split (',');
			npcIndex = int.Parse (parameter [0]);
			break;
		case "member":
			parameter = currentParameter [1].Split (',');
			int val = int.Parse (parameter [0]);
			memberNumber = GameCore.m_partyWork._tsuikajun [val];
			if (memberNumber == 255) {
				proceed = true;
				return;
			}
			int npcNumber = NpcNumberToPicNumber (memberNumber);
			for (int i = GameCore.m_field.m_npc.Count - 1; i >= 0; i--) {
				if (GameCore.m_field.m_npc [i].m_obj_no == npcNumber) {
					npcIndex = i;
					break;
				}
			}
			break;
		default:
			parameter = currentParameter [0].Split (',');
			npcIndex = NameToNPCIndex (parameter [0]);
			break;
		}
		if (!IsMovable (npcIndex)) {
			waitCounter = -1;
			proceed = true;
			return;
		}


		float vxValue = 2f;
		float vyValue = -12f;
		float gravityValue = 1;
		int totalFrame = 23;
		if (waitCounter < 0) {
			if (parameter [1] != string.Empty) {
				vxValue = float.Parse (parameter [1]);
			}
			if (parameter [2] != string.Empty) {
				vyValue = float.Parse (parameter [2]);
			}
			if (parameter [3] != string.Empty) {
				gravityValue = float.Parse (parameter [3]);
			}
			if (parameter [4] != string.Empty) {
				totalFrame = int.Parse (parameter [4]);
			}
			r3Actor [npcIndex].vx = vxValue;
			r3Actor [npcIndex].vy = vyValue;
			r3Actor [npcIndex].gravity = gravityValue;
			r3Actor [npcIndex].totalMoveFrame = totalFrame;
			r3Actor [npcIndex].moveFrame = 0;

			// The jump starts from the NPC's current field position, copied into the actor's
			// virtual position.
			r3Actor [npcIndex].vposx = GameCore.m_field.m_npc [npcIndex].m_x;
			r3Actor [npcIndex].vposy = GameCore.m_field.m_npc [npcIndex].m_y;

			r3Actor [npcIndex].VMove ();
			waitCounter = 1;
			proceed = false;
		} else if (r3Actor [npcIndex].moveFrame >= r3Actor [npcIndex].totalMoveFrame) {
			waitCounter = -1;
			proceed = true;
		} else {
			r3Actor [npcIndex].VMove ();
			proceed = false;
		}
	}


	/// <summary>
	/// Ends scripted movement. With an empty first parameter or "all", m_script_move is cleared on
	/// every field NPC. Otherwise the single target, chosen as in s_move, has EndVMove called if it
	/// can move.
	/// </summary>
	void s_endSpecialMove() {
		int npcIndex = 0;
		int memberNumber;
		string [] parameter;
		bool found = false;
		if (currentParameter [0] == string.Empty) {
			found = true;
		} else {
			switch (currentParameter [0]) {
			case "npc":
				parameter = currentParameter [1].Split (',');
				npcIndex = int.Parse (parameter [0]);
				break;
			case "member":
				parameter = currentParameter [1].Split (',');
				int val = int.Parse (parameter [0]);
				memberNumber = GameCore.m_partyWork._tsuikajun [val];
				if (memberNumber == 255) {
					proceed = true;
					return;
				}
				int npcNumber = NpcNumberToPicNumber (memberNumber);
				for (int i = GameCore.m_field.m_npc.Count - 1; i >= 0; i--) {
					if (GameCore.m_field.m_npc [i].m_obj_no == npcNumber) {
						npcIndex = i;
						break;
					}
				}
				break;
			case "all":
				found = true;
				break;
			default:
				parameter = currentParameter [0].Split (',');
				npcIndex = NameToNPCIndex (parameter [0]);
				break;
			}
		}
		if (found) {
			foreach (Character ch in GameCore.m_field.m_npc) {
				ch.m_script_move = false;
			}
		} else if (IsMovable (npcIndex)) {
			r3Actor [npcIndex].EndVMove ();
		}
		waitCounter = -1;
		proceed = true;
	}



	/// <summary>
	/// Sets an NPC's speed from either "npc" plus "index,speed" or "name,speed".
	/// </summary>
	void s_speed() {
		int npcIndex;
		string [] parameter;
		int speedValue;

		switch (currentParameter [0]) {
		case "npc":
			parameter = currentParameter [1].Split (',');
			npcIndex = int.Parse (parameter [0]);
			speedValue = int.Parse (parameter [1]);
			break;
		default:
			parameter = currentParameter [0].Split (',');
			npcIndex = NameToNPCIndex (parameter [0]);
			speedValue = int.Parse (parameter [1]);
			break;
		}

		r3Actor [npcIndex].SetSpeed (speedValue);
		proceed = true;
	}

	/// <summary>
	/// Tests whether an NPC is among the first _party_number entries of _tsuikajun, given by name
	/// or by "npc" with a number in the second parameter. On a hit programCounter is unchanged; on
	/// a miss or an empty party it advances by one to pass over the following line. Every path sets
	/// nextLabelisGoto.
	/// </summary>
	void s_checkMember() {
		string [] parameter = currentParameter [0].Split (',');
		int currentNpcNumber = 0;
		string npcName = parameter [0];
		if (npcName == "npc") {
			memoryMonitor.Write ("check npc no:" + currentParameter [1]);
			currentNpcNumber = int.Parse (currentParameter [1]);
			npcName = data.npcName [currentNpcNumber, 0];
		} else {
			currentNpcNumber = NpcNameToNpcNumber (npcName);
		}
		int currentMember = GameCore.m_partyWork._party_number;
		if (currentMember > 0) {
			for (int i = 0; i < currentMember; i++) {
				if (GameCore.m_partyWork._tsuikajun [i] == currentNpcNumber) {
					memoryMonitor.Write ("check member exist " + npcName);
					nextLabelisGoto = true;
					proceed = true;
					return;
				}
			}
			memoryMonitor.Write ("member not exist " + npcName);
			programCounter++;
		} else {
			memoryMonitor.Write ("パーティが0人。" + npcName, Color.red);
			programCounter++;
		}
		nextLabelisGoto = true;
		proceed = true;
	}


	/// <summary>
	/// Succeeds if any listed entry is in the party. All parameters are concatenated and then split
	/// on commas, so the list reads "a,b,c" across however many parameters there are. Unlike
	/// s_checkMember, it always scans the first six _tsuikajun slots.
	/// </summary>
	void s_checkAnyInParty() {
		string[] names;
		string numPosition;
		string paramString = string.Empty;
		for (int i = 0; i < currentParameter.Length; i++) {
			paramString += currentParameter [i];
		}
		names = paramString.Split(',');
		int currentNpcNumber = 0;
		for(int j = 0; j < names.Length; j++) {
			string npcName = names [j];
			// Empty and "-" entries become 255, which the scan below skips.
			if (names [j] == string.Empty || names[j] == "-"){
				currentNpcNumber = 255;
			} else if(names [j] == "male" || names [j] == "男性") {
				for (int i = 0; i < 6 ; i++) {
					switch (GameCore.m_partyWork._tsuikajun [i]) {
					case 0:
					case 3:
					case 4:
					case 5:
					case 9:
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
					case 16:
					case 17:
					case 19:
					case 22:
					case 23:
					case 26:
					case 32:
					case 41:
						memoryMonitor.Write ("found " + npcName);
						nextLabelisGoto = true;
						proceed = true;
						return;
					default:
						currentNpcNumber = 255;
						break;
					}
				}
			} else if(names [j] == "female" || names [j] == "女性") {
				for (int i = 0; i < 6 ; i++) {
					switch (GameCore.m_partyWork._tsuikajun [i]) {
					case 18:
					case 20:
					case 21:
					case 24:
					case 25:
					case 27:
					case 1:
					case 2:
					case 6:
					case 7:
						memoryMonitor.Write ("found " + npcName);
						nextLabelisGoto = true;
						proceed = true;
						return;
					default:
						currentNpcNumber = 255;
						break;
					}
				}
			} else if(names[j].Length >= 3 && names[j].Substring(0,3) == "npc") {
				memoryMonitor.Write ("checkAnybody :" + names [j]);
				numPosition = names [j].Substring (3);
				currentNpcNumber = int.Parse (numPosition);
				npcName = data.npcName [currentNpcNumber, 0];
				memoryMonitor.Write (" as " + npcName);
			}else{
				npcName = names[j];
				currentNpcNumber = NpcNameToNpcNumber (npcName);
				memoryMonitor.Write ("checkAnybody :" + names [j]);
			}
			for (int i = 0; i < 6 ; i++) {
				if (currentNpcNumber != 255) {
					if (GameCore.m_partyWork._tsuikajun [i] == currentNpcNumber) {
						memoryMonitor.Write ("player is " + npcName);
						nextLabelisGoto = true;
						proceed = true;
						return;
					} else {
						memoryMonitor.Write ("player is not " + npcName);
					}
				}
			}
		}
		// When no entry matched, programCounter advances by one, as in s_checkMember.
		memoryMonitor.Write ("Nobody hit in the party. ");
		programCounter++;
		nextLabelisGoto = true;
		proceed = true;
	}


	/// <summary>
	/// Succeeds only if every listed entry is satisfied; the first failure advances programCounter
	/// by one and stops. Parameters are joined and split on commas as in s_checkAnyInParty.
	/// </summary>
	void s_checkAllInParty() {
		string[] names;
		string numPosition;
		string paramString = string.Empty;
		for (int i = 0; i < currentParameter.Length; i++) {
			paramString += currentParameter [i];
		}
		names = paramString.Split(',');
		int currentNpcNumber = 0;
		for(int j = 0; j < names.Length; j++) {
			string npcName = names [j];
			if (names [j] == string.Empty || names[j] == "-"){
				currentNpcNumber = 255;
			} else if(names [j] == "female" || names [j] == "女性") {
				for (int i = 0; i < 6 ; i++) {
					switch (GameCore.m_partyWork._tsuikajun [i]) {
					case 0:
					case 3:
					case 4:
					case 5:
					case 9:
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
					case 16:
					case 17:
					case 19:
					case 22:
					case 23:
					case 26:
					case 32:
					case 41:
						memoryMonitor.Write ("match fail " + npcName);
						programCounter++;
						nextLabelisGoto = true;
						proceed = true;
						return;
					default:
						currentNpcNumber = 255;
						break;
					}
				}
				continue;
			} else if(names [j] == "male" || names [j] == "男性") {
				for (int i = 0; i < 6 ; i++) {
					switch (GameCore.m_partyWork._tsuikajun [i]) {
					case 18:
					case 20:
					case 21:
					case 24:
					case 25:
					case 27:
					case 1:
					case 2:
					case 6:
					case 7:
						memoryMonitor.Write ("match fail " + npcName);
						programCounter++;
						nextLabelisGoto = true;
						proceed = true;
						return;
					default:
						currentNpcNumber = 255;
						break;
					}
				}
				continue;
			} else if(names[j].Length >= 3 && names[j].Substring(0,3) == "npc") {
				memoryMonitor.Write ("checkAll :" + names [j]);
				numPosition = names [j].Substring (3);
				currentNpcNumber = int.Parse (numPosition);
				npcName = data.npcName [currentNpcNumber, 0];
				memoryMonitor.Write (" as " + npcName);
			}else{
				npcName = names[j];
				currentNpcNumber = NpcNameToNpcNumber (npcName);
				memoryMonitor.Write ("checkAll :" + names [j]);
			}
			int k;
			bool isMatch = false;
			// The loop does not stop at a hit; isMatch only records whether any of the six slots
			// matched.
			for (k = 0; k < 6 ; k++) {
				if (GameCore.m_partyWork._tsuikajun [k] == currentNpcNumber) {
					memoryMonitor.Write ("found " + npcName);
					isMatch = true;
				}
			}
			if (!isMatch) {
				memoryMonitor.Write ("match fail " + npcName);
				programCounter++;
				nextLabelisGoto = true;
				proceed = true;
				return;
			}
		}
		memoryMonitor.Write ("All in the party. ");
		nextLabelisGoto = true;
		proceed = true;
	}

}
