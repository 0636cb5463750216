/*
 * Runs the per-frame side of an event script interpreter: it reads input, steps the loaded script
 * and dispatches its commands. Process1Step walks rows of r3script from currentIndex +
 * programCounter. It skips blank and ';' rows, turns '<label>' rows into calls or gotos, and sends
 * every other row to DispatchScript, which splits it into currentParameter for a handler. A
 * handler that clears the shared proceed flag stops the walk on that row until a later frame.
 * Calls and interrupts push the label, index, address and wait stacks as one set. SetEvent and
 * InitAfterMapJump resolve labels through m_script_label and start events through SetScriptIndex;
 * EndEvent releases the triggering NPC's actor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Rewired;

public partial class ScriptDrive {
    /// <summary>
    /// Adds shakeValue to the background offset every shakeInterval ticks and flips its sign each
    /// time, so the offset swings between its start and one step away. Example: value 3, interval
    /// 2, counter 4 gives offsets 3, 3, 0, 0, 3, and then a reset to 0 with shaking off when the
    /// counter hits 0. A counter of -1 applies on every call and never counts down. In C#, -1 %
    /// interval is -1, so the second test is what admits that case.
    /// </summary>
    private void UpdateShake() {
            if (shakeSwitch) {
                if (shakeCounter % shakeInterval == 0 || shakeCounter == -1) {
                    switch (shakeDir) {
                        case 0: // _y direction
                            GameCore.m_field.m_bg_shake_y += shakeValue; 
                            break;
                        case 1: // _x direction
							GameCore.m_field.m_bg_shake_x += shakeValue;
							break;
                        case 2: // _x and _y
							GameCore.m_field.m_bg_shake_x += shakeValue;
							GameCore.m_field.m_bg_shake_y += shakeValue;
							break;
                        default:
                            break;
                    }
                    // The flipped sign makes the next application undo this one, so the offset
                    // oscillates rather than drifting.
                    shakeValue *= -1;
                    if (shakeCounter == -1) {
                         shakeSwitch = true;
                        return;
                    } else if(shakeCounter == 0) {
                        GameCore.m_field.m_bg_shake_x = 0;
						GameCore.m_field.m_bg_shake_y = 0;
						shakeSwitch = false;
                       return;
                    }
                }
                shakeCounter--;
            } else {
				// While shaking is off, both offsets are forced back to 0 on every call.
				GameCore.m_field.m_bg_shake_x = 0;
				GameCore.m_field.m_bg_shake_y = 0;
			}
	}
    /// <summary>
    /// True when InputManager reports Up for player 0 or the pad value is 1. IsKeyDown below is the
    /// same with Down and pad value 2.
    /// </summary>
    private bool IsKeyUp() {
        if(InputManager.IsInput(InputManager.ButtonID.Up, 0))
		{
			return true;
		}
        if(currentPadInput == 1)
		{
			return true;
		}
        return false;
    }
    private bool IsKeyDown() {
		if (InputManager.IsInput(InputManager.ButtonID.Down, 0))
		{
			return true;
		}
		if(currentPadInput == 2)
		{
			return true;
		}	
		return false;
    }
    /// <summary>
    /// In status 3 the Action button counts as a tap; in other states the Cancel button counts.
    /// Failing that, pad value 16 counts only on the frame it differs from lastPadInput, so holding
    /// it yields a single tap.
    /// </summary>
    private bool IsKeyTap() {
		if (status == 3)
        {
			if (InputManager.IsInputOne(InputManager.ButtonID.Action))
			{
				return true;
			}
        }
        else
        {
			if (InputManager.IsInputOne(InputManager.ButtonID.Cancel))
			{
				return true;
			}
		}
		if(lastPadInput == currentPadInput)
		{
			return false;
		}
		if(currentPadInput == 16)
		{
			return true;
		}
		return false;
    }
    /// <summary>
    /// Returns true when m_input is Cancel or when Unity's legacy Input reports Escape held.
    /// </summary>
    private bool IsKeyCancel() {
        // r3inputが0でないときはそっちからのキーのとり方が正しいので使用。
        if (m_input == InputManager.ButtonID.Cancel)
        {
            Debug.Log("ScriptDrive の キャンセル処理");
            return true;
        }
        if(Input.GetKey(KeyCode.Escape)) // ←など入力デバイスチェックはHardウェアの依存するのでとらないようにしています。
        {
			Debug.Log("ScriptDrive の キャンセル処理");
			return true;
		}
		return false;
    }
	/// <summary>
	/// True on positive menu input. It is also true on any frame where the pad value changed from
	/// the last frame, including a change to released.
	/// </summary>
	private bool IsAnyKeyTap () {
		if (InputManager.GetMenuInput(false ,0 , InputManager.KeyInputType.Normal) > 0)
		{
			return true;
		}
		if (lastPadInput == currentPadInput) {
			return false;
		}
		return true;
	}
    /// <summary>
    /// A status 3 pause is ended before stepping. Then the script advances as far as it can this
    /// frame, every actor steps once, the virtual frame counter increments, and the sound monitor
    /// fades.
    /// </summary>
    private void Process1Frame()
	{
		if (status == 3) {
			EndMessageWindowPause (currentWinIndex);
		}
		// Process1Step returns true only after a label call or goto has loaded. That is what
		// clears the flag set by ProcessUntilNextCommand.
		if (Process1Step()) {
			autoUntilNextCommand = false;
		}
		Process1Action();
		virtualFrameCount++;

		soundMonitor.Fade();
	}

	/// <summary>
	/// The flag stays set across frames until some frame's Process1Step loads a new label.
	/// </summary>
	private void ProcessUntilNextCommand () {
		autoUntilNextCommand = true;
		Process1Frame();
	}

	/// <summary>
	/// In SELECT with a non-negative pad value, confirming needs two taps within 10 frames.
	/// Example: a tap at frame 100 and another at frame 106 give 6, so the choice ends. A second
	/// tap at 115 gives 15 and becomes the new first tap. A negative pad value confirms on one tap.
	/// </summary>
	private void ProcessTap () {
		//以下はpauseしてなくてもキャンセルできる。
		if (status == (int)R3MsgState.PAUSE) 
        {
            EndMessageWindowPause(currentWinIndex);
		}
        else if( status == (int)R3MsgState.SELECT )
        {
            if (currentPadInput >= 0)
            {
                if (m_isDoubleTapStart)
                {
                    // m_doubleTapCount holds the first tap's frame before this line and the
                    // elapsed frame count after it. Both branches then reset it to the current
                    // frame.
                    m_doubleTapCount = Time.frameCount - m_doubleTapCount;
                    if (m_doubleTapCount < 10)
                    {
                        m_isDoubleTapStart = false;
                        m_doubleTapCount = Time.frameCount;
                        EndMessageWindowSelect(currentWinIndex);
                        SoundManager.PlaySE(Sound.getSeName(1, 17));
                    }
                    else
                    {
                        m_doubleTapCount = Time.frameCount;
                    }
                }
                else
                {
                    m_isDoubleTapStart = true;
                    m_doubleTapCount = Time.frameCount;
                }
            }
            else
            {
				EndMessageWindowSelect(currentWinIndex);
                SoundManager.PlaySE(Sound.getSeName(1, 17));
			}
		}
        else if( status == (int)R3MsgState.KEYWAIT )
        {
            // Pad経由と直接テンキー経由では少しフレームタイミングがずれる。
			if (keyDelay <= 0)
			{
				// KEYWAIT ends only once keyDelay is 0 or less. The event state and status are
				// reset to 0, the pause is ended and the current window is closed. Until then taps
				// are ignored.
				GameCore.m_field.m_event_state = 0;
				status = 0;
				EndMessageWindowPause(currentWinIndex);
				messageWindow[currentWinIndex].Close();
			}
		}
    }
    private void SelectUp() {
        if (status == (int)R3MsgState.PAUSE)
        {
            EndMessageWindowPause(currentWinIndex);
        }
        if( status == (int)R3MsgState.SELECT )
        {
            messageWindow[currentWinIndex].selectLine--;
            int lastIndex = messageWindow[currentWinIndex].selectEnd - messageWindow[currentWinIndex].selectBegin;
            if( messageWindow[currentWinIndex].selectLine < 0 )
            {
                messageWindow[currentWinIndex].selectLine = lastIndex;
            }
            messageWindow[currentWinIndex].SetFocus( messageWindow[currentWinIndex].selectBegin + messageWindow[currentWinIndex].selectLine );
            SoundManager.PlaySE(Sound.getSeName(1, 17));
        }
    }
    private void SelectDown() {
        if (status == (int)R3MsgState.PAUSE)
        {
            EndMessageWindowPause(currentWinIndex);
        }
        if( status == (int)R3MsgState.SELECT )
        {
            messageWindow[currentWinIndex].selectLine++;
            int lastIndex = messageWindow[currentWinIndex].selectEnd - messageWindow[currentWinIndex].selectBegin;
            if( messageWindow[currentWinIndex].selectLine > lastIndex )
            {
                messageWindow[currentWinIndex].selectLine = 0;
            }
            messageWindow[currentWinIndex].SetFocus( messageWindow[currentWinIndex].selectBegin + messageWindow[currentWinIndex].selectLine );
            SoundManager.PlaySE(Sound.getSeName(1, 17));
        }
    }
    /// <summary>
    /// Unlike SelectUp and SelectDown, this focuses the last choice and confirms it in the same
    /// call.
    /// </summary>
    private void SelectBottom() {
        if (status == (int)R3MsgState.PAUSE)
        {
            EndMessageWindowPause(currentWinIndex);
        }
        if( status == (int)R3MsgState.SELECT )
        {
            int lastIndex = messageWindow[currentWinIndex].selectEnd - messageWindow[currentWinIndex].selectBegin;
            messageWindow[currentWinIndex].selectLine = lastIndex;
            messageWindow[currentWinIndex].SetFocus( messageWindow[currentWinIndex].selectBegin + messageWindow[currentWinIndex].selectLine );
            EndMessageWindowSelect(currentWinIndex);
            SoundManager.PlaySE(Sound.getSeName(1, 17));
        }
    }
    // 最後から２番目
    private void SelectLast2() {
        // Same as SelectBottom, but it picks and confirms the choice one above the last.
        if (status == (int)R3MsgState.PAUSE)
        {
            EndMessageWindowPause(currentWinIndex);
        }
        if( status == (int)R3MsgState.SELECT )
        {
            int lastIndex = messageWindow[currentWinIndex].selectEnd - messageWindow[currentWinIndex].selectBegin;
            messageWindow[currentWinIndex].selectLine = lastIndex-1;
            messageWindow[currentWinIndex].SetFocus( messageWindow[currentWinIndex].selectBegin + messageWindow[currentWinIndex].selectLine );
            EndMessageWindowSelect(currentWinIndex);
            SoundManager.PlaySE(Sound.getSeName(1, 17));
        }
    }

	private void CopyScriptToMonitor (int startIndex) {
	}

	/// <summary>
	/// The four stacks are pushed together by CallLabel and InterruptCall, so they are emptied
	/// together to keep their depths equal.
	/// </summary>
	private void ClearEvent() {
		labelStack.Clear();
		indexStack.Clear();
		addressStack.Clear();
		waitStack.Clear();
	}

	/// <summary>
	/// Calls Clear on each of the MaxR3Actor slots in order.
	/// </summary>
	private void ClearActor() {
		for (int i = 0; i < MaxR3Actor; i++) {
			r3Actor[i].Clear();
		}
	}

	/// <summary>
	/// After a map change, this resets all actors and gives each active NPC with a move pattern
	/// from 1 to PTN_UNDEF-1 its move label. It records the hero's map number and localized name.
	/// It then starts the floor's event label if that label exists.
	/// </summary>
	public void InitAfterMapJump()
	{
		ClearActor();
		int num = GameCore.m_field.m_npc.Count;
		for (int i = 0; i < num; i++) {
			if (GameCore.m_field.m_npc[i].m_flag_ok)
			{
				int ptn = GameCore.m_field.m_npc[i].m_move_ptn;
				if(ptn > 0 && ptn < R3Actor.PTN_UNDEF) {
					string label = "move_data";
					// The pattern is written as three lowercase hex digits; for example, pattern
					// 26 gives "move_data01a".
					label += string.Format("{0:x3}", ptn);

					// Masking with MaxR3Actor - 1 folds the NPC index into the actor array only
					// when MaxR3Actor is a power of two. With 32 slots, for instance, NPC 33 would
					// share slot 1 with NPC 1.
					int index = i & (MaxR3Actor - 1);
					if (r3Actor[index] == null) {
						Debug.Log("行動データ用メモリがとれてない:npcIndex="+index);
						continue;
					}
					r3Actor[index].SetActionLabel(label);
				}
			}
		}

		ScriptSettings.mode = ScriptSettings.RunMode.RunEvent;
		autoProceed = true;
		int map_num = GameCore.m_field.m_map_info.m_map_name;
		GameCore.m_partyWork._hero_map = map_num;
		// Column 0 of data.mapName is used for Japanese and column 1 for every other language. Map
		// numbers outside the table get a placeholder name.
		if (GameCore.m_userProfile.language == (int)(GameDesignConst.lang_type.LANG_jp))
		{
			if ( map_num < 0 || map_num >= data.mapName.GetLength(0) )
				GameCore.m_partyWork._hero_map_name = "不明";
			else
				GameCore.m_partyWork._hero_map_name = data.mapName[map_num, 0];
		}
		else
		{
			if ( map_num < 0 || map_num >= data.mapName.GetLength(0) )
				GameCore.m_partyWork._hero_map_name = "unknown";
			else
				GameCore.m_partyWork._hero_map_name = data.mapName[map_num, 1];
		}

		BgMap bg = GameCore.GetBg();
		BgMap.FloorInfo floor = GameCore.GetFloorInfo();
		if(bg != null && floor != null ) {
			string event_name = floor.data_name;
			int index = SearchScriptLabelIndex(event_name);
			if( index >= 0 )
            {
                // eventCall means an event is already loaded. InterruptCall saves its position on
                // the stacks instead of clearing them, and m_inc_pc decides whether the saved
                // counter skips the current row.
                if (eventCall)
                {
                    InterruptCall(event_name, index, m_inc_pc);
                }
                else
                {
                    SetScriptIndex(event_name, index);
                }
            }
		}
		// Reset here so that m_inc_pc affects only this one jump.
		m_inc_pc = false;

	}
	/// <summary>
	/// Same move-label setup as InitAfterMapJump, for one NPC and without clearing other actors.
	/// npc_no must be a valid index into m_npc.
	/// </summary>
	public void StaertUpActionVM(int npc_no)
	{
		if (GameCore.m_field.m_npc[npc_no].m_flag_ok)
		{
			int ptn = GameCore.m_field.m_npc[npc_no].m_move_ptn;
			if(ptn > 0 && ptn < R3Actor.PTN_UNDEF) {
				string label = "move_data";
				label += string.Format("{0:x3}", ptn);

				int index = npc_no & (MaxR3Actor - 1);
				if (r3Actor[index] == null) {
					Debug.Log("行動データ用メモリがとれてない:npcIndex="+index);
					return;
				}
				r3Actor[index].SetActionLabel(label);
			}
		}
	}
	/// <summary>
	/// Finds the NPC by reference; one not in the list gives -1 and is ignored. The list index is
	/// used on r3Actor directly, with no masking.
	/// </summary>
	public void SetDistanceInterrupt(Character npc){
		int npcIndex = GameCore.m_field.m_npc.IndexOf(npc);
		if(npcIndex >= 0 && npcIndex < GameCore.m_field.m_npc.Count ){
			memoryMonitor.Write("distance interrupt:"+npcIndex, Color.black, Color.green);
			r3Actor[npcIndex].SetInterrupt();
		} 
	}
	/// <summary>
	/// Saves the caller's label, start index, return counter and wait counter, then loads the new
	/// label at counter 0. With addpc set, the saved counter points one row past the current one,
	/// so the caller resumes after it.
	/// </summary>
	private void InterruptCall(string scriptLabel,int index, bool addpc = true) {
		labelStack.Push(currentLabel);
		currentLabel = scriptLabel;

		indexStack.Push(currentIndex);

        if(addpc)
        {
            programCounter++;     //呼び出しは現在の次から始めるように
        }
		// Pushed after the increment, because LoadEvent resets programCounter to 0 right after.
		addressStack.Push(programCounter);
		waitStack.Push(waitCounter);
		LoadEvent(currentLabel, index);
	}

	/// <summary>
	/// Starts the label as if NPC 0 triggered it, which sets triggerNpc to 1.
	/// </summary>
	public void SetEvent(string scriptLabel) {
		SetEvent(scriptLabel,0);
	}
	/// <summary>
	/// Starting the label that is already running while an event is active is dropped. A negative
	/// npcNo clears the speaker and opponent and sets triggerNpc to -1. Otherwise all three store
	/// npcNo + 1. An unknown label ends the event at once.
	/// </summary>
	public void SetEvent(string scriptLabel, int npcNo) {
		if( eventCall && scriptLabel == currentLabel )
		{
			Debug.Log("ignore event re-entry:"+scriptLabel);
			return;
		}
        lastCommandIsMessage = false;
		if( npcNo < 0 ) {
			memoryMonitor.Write("相手番号不明:"+npcNo, Color.white, Color.red);
			opponentNo = 0;
			currentSpeaker = 0;
			triggerNpc = -1;
		} else {
			triggerNpc = npcNo + 1; 
			currentSpeaker = npcNo + 1;
			opponentNo = npcNo + 1;
		
			nextFukidashiDir = 5;
		}
		int index = SearchScriptLabelIndex(scriptLabel);
		if (index >= 0) {
            SetScriptIndex(scriptLabel, index);
		} else {
			Debug.Log("undefined script label:"+scriptLabel);
			EndEvent();
        }
	}
    /// <summary>
    /// Starts a fresh event. It clears the call stacks, loads the label at counter 0, sets event
    /// run mode and calls GameCore.EventStart, then pauses the triggering NPC's actor and stops its
    /// movement.
    /// </summary>
    private void SetScriptIndex( string scriptLabel,int index )
    {
		
        ClearEvent();

        LoadEvent(scriptLabel, index);
        ScriptSettings.mode = ScriptSettings.RunMode.RunEvent;
        autoProceed = true;
		GameCore.EventStart();

        currentScriptLabel = scriptLabel;
        memoryMonitor.Write("イベント開始:"+currentScriptLabel+"@npc:"+triggerNpc, Color.black, Color.yellow);
        // triggerNpc holds npcNo+1, the m_npc list index (an NPC's m_npc_id is one less than its
        // index), and r3Actor is indexed the same way as the npc list used just below.
        int triggernpc = triggerNpc;
		if( triggernpc >= 0 ) {
			
			r3Actor[triggernpc].actionPause = true;
				// The count check keeps the stop-movement step off NPC list slots that do not
				// exist.
				if(GameCore.m_field.m_npc.Count > triggerNpc) {
					GameCore.m_field.m_npc[triggerNpc].m_moving = false;
					GameCore.m_field.m_npc[triggerNpc].m_cmd_nmove = 0;
				}
		}
        // With the PAD trigger setting, autoProceed is cleared and the menu switches to
        // SCRIPT_SELECT.
        if (GameCore.m_userProfile.eventTrigger == (int)UserProfile.TRIGGER.PAD)
        {
            autoProceed = false;
            GameMain.m_menu_mode = GameMain.MenuMode.SCRIPT_SELECT;

        }

    }
	/// <summary>
	/// Undoes the trigger pause from SetScriptIndex and sets triggerNpc to -1. Clearing eventCall
	/// means SetEvent's re-entry check and InitAfterMapJump's interrupt path stop applying. It also
	/// calls EventEnd, turns the field fader on and zeroes endWaitCounter.
	/// </summary>
	private void EndEvent()
	{
		int triggernpc = triggerNpc;
		if( triggernpc >= 0 ) {
			r3Actor[triggernpc].actionPause = false;
		}
		triggerNpc = -1;

		eventCall = false;


		// とりあえず一発目のイベントを登録しなおす
		GameCore.EventEnd();
		GameCore.m_field.m_fader_on = true;
		
        s_normalWinTail();

        endWaitCounter = 0;
		memoryMonitor.Write("イベント終了:"+currentScriptLabel, Color.black, Color.cyan);
	}
	/// <summary>
	/// Delays EndEvent by counting a positive endWaitCounter down once per call. Example: a value
	/// of 3 ends the event on the third call. A value of 0 or less does nothing.
	/// </summary>
	private void WaitAndEventEnd()
	{
		if( endWaitCounter > 0 ) {
			endWaitCounter--;
			if(endWaitCounter == 0 ) {
				EndEvent();
			}
			return;
		}
	}
	/// <summary>
	/// Points the interpreter at absolute row index with counter 0 and marks an event as running.
	/// It leaves the stacks alone, so the caller decides whether this is a call, a goto or a fresh
	/// start.
	/// </summary>
	public void LoadEvent(string label, int index) {
		sourceMonitor.Close();
		
		currentIndex = index;
		programCounter = 0;
		CopyScriptToMonitor(currentIndex);

		sourceMonitor.SetFocus(programCounter);
		currentLabel = label;
		currentCommand = "<" + label + ">";
		currentMessage = string.Empty;
		waitCounter = -1;
		eventCall = true;
	}
	/// <summary>
	/// r3scriptBreakPoint uses the same absolute row index as r3script. It stops only while
	/// autoProceed is on, and clears autoProceed when it does.
	/// </summary>
	private bool CheckBreakPoint () {
		if (r3scriptBreakPoint[currentIndex + programCounter] && autoProceed) {
			memoryMonitor.Write("BreakPoint detected!");
            DebugMenu.m_disp_debug_menu = true;
            GameMain.m_menu_mode = GameMain.MenuMode.SCRIPT_SELECT;
			autoProceed = false;
            return true;
		}
        return false;
	}
	/// <summary>
	/// Reads the name between '&lt;' and the first '&gt;'; cIndex &gt;= 2 requires at least one
	/// character in between. Example: "&lt;shop01&gt;" has '&gt;' at 7, so Substring(1, 6) gives
	/// "shop01". On success the four stacks are pushed, with the return counter one past this row.
	/// </summary>
	private bool CallLabel () {
		int cIndex = currentCommand.IndexOf(">");
		if (cIndex >= 2) {
			labelStack.Push(currentLabel);
			currentLabel = currentCommand.Substring(1, cIndex - 1);
			int index = SearchScriptLabelIndex(currentLabel);
			if(index < 0) {
				Debug.Log("ラベルがみつかりません。:"+currentLabel);
				// Popping undoes the push above, so the four stacks stay at equal depth when the
				// label is missing.
				currentLabel = labelStack.Pop();
				programCounter++;
				sourceMonitor.SetFocus(programCounter);
				sourceMonitor.ScrollUp(1);
				return false;
			}
			indexStack.Push(currentIndex);
			programCounter++;
            addressStack.Push(programCounter);
			waitStack.Push(waitCounter);
            
            LoadEvent(currentLabel, index);
			return true;
		} else {
			Debug.Log("ラベルの形式が想定外:" + currentCommand);
			programCounter++;
			sourceMonitor.SetFocus(programCounter);
			sourceMonitor.ScrollUp(1);
			return false;
		}
	}

	/// <summary>
	/// Same parsing as CallLabel, but nothing is pushed, so control never returns to this row's
	/// label.
	/// </summary>
	private bool GotoLabel () {
		int cIndex = currentCommand.IndexOf(">");
		if (cIndex >= 2) {
			currentLabel = currentCommand.Substring(1, cIndex - 1);
			int index = SearchScriptLabelIndex(currentLabel);
			if (index < 0) {
				Debug.Log("ラベルがみつかりません。:" +currentLabel);
                programCounter++;
				sourceMonitor.SetFocus(programCounter);
				sourceMonitor.ScrollUp(1);
				return false;
			}
			LoadEvent(currentLabel, index);
			return true;
		} else {
			Debug.Log("ラベルの形式が想定外:" + currentCommand);
            programCounter++;
			sourceMonitor.SetFocus(programCounter);
			sourceMonitor.ScrollUp(1);
			return false;
		}
	}
	/// <summary>
	/// Loops over rows until something must wait. Column 1 holds the command; the message comes
	/// from column 3 for Japanese and column 2 otherwise. It returns true only after a label loads.
	/// It returns false on a breakpoint or when a handler leaves proceed cleared.
	/// </summary>
	private bool Process1Step() {
		while (true) {
			if (CheckBreakPoint()) {
				return false;
			}
			currentCommand = r3script[currentIndex + programCounter, 1];
			if(GameCore.m_userProfile.language == (int)(GameDesignConst.lang_type.LANG_jp))
			{
				currentMessage = r3script[currentIndex + programCounter, 3];
			}else{
				currentMessage = r3script[currentIndex + programCounter, 2];
			}
			// A row counts as empty when the command and the chosen language's message are both
			// empty, even if the other language column has text.
			if (currentCommand.Length <= 0 && currentMessage.Length <= 0) {
				Proceed1line();
				continue;
			}
			string firstToken;
			if (currentCommand.Length > 0) {
				firstToken = currentCommand.Substring(0, 1);
				if (firstToken == ";") {
					Proceed1line();
					continue;
				} else if (firstToken == "<") {
					if (nextLabelisGoto) {
						if (GotoLabel()) {
							nextLabelisGoto = false;
							return true;
						}
					} else {
						if (CallLabel()) {
							return true;
						}
					}
				}
				nextLabelisGoto = false;
				// A handler that must wait clears proceed. programCounter is then not advanced, so
				// the next Process1Step reads this same row again.
				proceed = true;
				DispatchScript(currentCommand, currentMessage);
				if (proceed) {
					Proceed1line();
					continue;
				}
			} else if (currentMessage.Length > 0) {
				// Message rows starting with ';' are skipped as comments, like command rows.
				firstToken = currentMessage.Substring(0, 1);
				if (firstToken == ";") {
					Proceed1line();
					continue;
				}
				nextLabelisGoto = false;
				proceed = true;
				DispatchScript(currentCommand, currentMessage);
				if (proceed) {
					Proceed1line();
					continue;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Advances one row and keeps the source monitor focused on the new counter.
	/// </summary>
	private void Proceed1line()
	{
		programCounter++;
		sourceMonitor.SetFocus(programCounter);
		sourceMonitor.ScrollUp(1);
	}
	/// <summary>
	/// Command rows drop everything after the first ';' and split on spaces. Empty tokens from
	/// repeated spaces are skipped, so parameters pack to the front. Example: "battleBG  forest01 "
	/// gives parameter 0 "forest01". Any command except "end" clears lastCommandIsMessage.
	/// </summary>
	private void DispatchScript(string commandLine, string message) {
		string[] tmp;
		string cmd;
		if (commandLine != string.Empty) { // 演算式
			tmp = commandLine.Split(';');
			tmp = tmp[0].Split(' '); // command + parameters
			for (int i = 0; i < currentParameter.Length; i++) {
				currentParameter[i] = string.Empty;
			}
			int idx = 0;
			for( int i = 1; i < tmp.Length; i++) {
				if (tmp[i] == string.Empty) {
					continue;
				}
				currentParameter[idx] = tmp[i];
				idx++;
			}
			DispatchCommand(tmp[0]);
			if(tmp[0] != "end") {
				lastCommandIsMessage = false;
			}
		} else if (message != string.Empty) {
			string firstToken = message.Substring(0, 1);
			// '*' rows in the message column keep empty tokens in place instead of packing them.
			// The command is the first token without its '*'; for example, "*pause 30" dispatches
			// "pause" with parameter 0 "30".
			if (firstToken == "*") {  // * コマンド
				tmp = message.Split(';');
				tmp = tmp[0].Split(' '); // command + parameters
				for (int i = 0; i < currentParameter.Length; i++) {
					currentParameter[i] = string.Empty;
				}
				for( int i = 1; i < tmp.Length; i++) {
					currentParameter[i - 1] = tmp[i];
				}
				cmd = tmp[0].Substring(1, tmp[0].Length - 1);
				DispatchCommand(cmd);
				if(cmd == "pause"){
					lastCommandIsMessage = false;
				} else {
                    lastCommandIsMessage = true;
				}
			} else {
				// show complex message
				do {
					// While MES_WAIT is nonzero and PutMessage returns false, the window is
					// flushed and PutMessage is called again. With MES_WAIT 0, a false result
					// stays in proceed, so Process1Step stops on this row.
					proceed = PutMessage(message);
					if (data.workMem[(int)SysWorkNum.MES_WAIT] != 0 && !proceed) { // Flush
						FlushWindow();
					}
				} while (data.workMem[(int)SysWorkNum.MES_WAIT] != 0 && !proceed);
				lastCommandIsMessage = true;
			}
		}
	}

	/// <summary>
	/// Steps every actor slot once per frame, whether or not an event is running.
	/// </summary>
	private void Process1Action () {
		for (int i = 0; i < MaxR3Actor; i++) {
			r3Actor[i].Process1Action();	
		}
	}
	/// <summary>
	/// Each tick, once faderTimeElapsed passes faderTimeFrame, alpha moves by 0.01, so a full fade
	/// takes about 100 ticks. Fade-out-in goes up to 1, then runs the fade-in branch back down
	/// to 0.
	/// </summary>
	private void FadeControlPerFrame()
	{
		faderTimeElapsed += Time.deltaTime;
		// faderTimeElapsed is in seconds, from Time.deltaTime. It is reset to 0 rather than
		// reduced, so at most one 0.01 step happens per call.
		if (faderTimeElapsed > faderTimeFrame) {
			if (fadeOutIn) {
				if (fadeOut) {
					faderAlpha += 0.01f;
					if (faderAlpha > 1) {
						faderAlpha = 1;
						fadeOut = false;
						fadeIn = true;
					}
				}
				// This branch runs in the same tick that the fade-out finishes, so alpha goes from
				// 1 to 0.99 straight away.
				if (fadeIn) {
					faderAlpha -= 0.01f;
					if (faderAlpha < 0) {
						faderAlpha = 0;
						fadeIn = false;
						fadeOutIn = false;
						faderOn = false;
					}
				}
			} else {
				if (fadeIn) {
					faderAlpha -= 0.01f;
					if (faderAlpha < 0) {
						faderAlpha = 0;
						fadeIn = false;
						faderOn = false;
					}
				}
				if (fadeOut) {
					faderAlpha += 0.01f;
					if (faderAlpha > 1) {
						faderAlpha = 0;
						fadeOut = false;
						faderOn = false;
					}
				}
			}
			faderTimeElapsed = 0;
		}
	}
	/// <summary>
	/// autoProceed is set after SetEvent, so it is on even when SetScriptIndex's PAD check cleared
	/// it. PartyShop below does the same.
	/// </summary>
	public void FlagShop()
	{
		SetEvent("fsmain00");
		autoProceed = true;
	}
	public void PartyShop()
	{
		SetEvent("pcDebug");
		autoProceed = true;
	}
	/// <summary>
	/// Sets flag fmonika to 12 only when the player's object number is 0, then selects the label
	/// and turns autoProceed on.
	/// </summary>
	public void TestEvent() {
		if(GameCore.m_field.m_player.m_obj_no == 0)
		{
			SetNamedFlag("fmonika", 12); // 太公望に会ってない
		}
		DebugSelectEventLabel("pvevent");
		autoProceed = true;
	}
	public void TestMap() {
		if(GameCore.m_field.m_player.m_obj_no == 0)
		{
			SetNamedFlag("fmonika", 12); // 太公望に会ってない
		}
		DebugSelectEventLabel("pvmap");
		autoProceed = true;
	}
	public void TestBattle() {
		DebugSelectEventLabel("pvbattle");
		autoProceed = true;
	}
	
	public void DebugSelectEventLabel(string inputLabel) {
	}
    //カーソルが選んだ文字列targetを、マップに書かれたラベル群から先頭一致で探し出し、
    // 候補の数を返す
    private int SearchScriptLabel( string target )
    {
        // Lowercases the target and counts the keys that begin with it. Only the first
        // ScriptLabelListMax matches are stored, but the count keeps rising. Dictionary order
        // decides which matches are stored. Example: "Shop" against keys shop01, shop02 and town
        // returns 2. An empty target matches every key.
        int ret=0;
        int count = target.Length;
        target = target.ToLower();
        foreach( string key in m_script_label.Keys )
        {
            if( count>key.Length)// パラメタ中のラベルとしてありえない。
                continue;
            string str = key.Substring(0, count);
            if (str == target)
            {
                if( ret < ScriptLabelListMax )
                {
                   scriptLabelString[ret] = key;
                   scriptLabelIndex[ret] = m_script_label[key];
                }
                ret++;
            }
        }
        return ret;
    }
	/// <summary>
	/// The lookup uses the lowercased target, so only lowercase keys can ever match. A missing or
	/// null label returns -1, which every caller here treats as not found.
	/// </summary>
	public int SearchScriptLabelIndex( string target )
	{
		if( target == null )
			return -1;
		string tmp = target.ToLower();
		int ret = -1;
		if( m_script_label.ContainsKey(tmp) == true ){
			ret = m_script_label[target.ToLower()];
		}else{
			Debug.Log("ScriptLabel not found:"+tmp);
		}
		return ret;
	}
	/// <summary>
	/// Returns true for the names listed and false for any other name. Each battle_* name passes a
	/// fixed number to s_eventBattle, and several names share a number.
	/// </summary>
	private bool DispatchBattle(string cmd) {
		bool found = true;
		switch (cmd) {
		case "eventBattle": s_eventBattle(); break;
		case "battle": s_battle(); break;
		case "battleSpecial": s_battleSpecial(); break;
		case "enemy": s_enemy();break;
		case "formation": s_formation();break;
		case "dungeonLevel": s_dungeonLevel();break;
		case "battleBG": s_battleBG();break;
		case "battlePlace": s_battlePlace();break;
		case "battleMode": s_battleMode();break;
		case "battlePos": s_battlePos();break;
		case "boss": s_boss();break;
        case "battle_2ThiefesB": s_eventBattle(44);break;
        case "battle_2ThievesA": s_eventBattle(43);break;
        case "battle_3Thieves": s_eventBattle(42);break;
        case "battle_AbyssNaga": s_eventBattle(72);break;
        case "battle_Araces": s_eventBattle(95);break;
        case "battle_Araques": s_eventBattle(WinsizeMaxRow);break;
        case "battle_Aunas": s_eventBattle(22);break;
        case "battle_AunasYukidaruma": s_eventBattle(23);break;
        case "battle_Baga": s_eventBattle(116);break;
        case "battle_BlackCaveBoss": s_eventBattle(19);break;
        case "battle_BlackDragonRuler": s_eventBattle(137);break;
        case "battle_bossOfHyoko": s_eventBattle(15);break;
        case "battle_BossThieves": s_eventBattle(45);break;
        case "battle_Bunei": s_eventBattle(ScriptLabelButtonMax);break;
        case "battle_BuneiTrio": s_eventBattle(88);break;
        case "battle_DeadPeople": s_eventBattle(53);break;
        case "battle_DeathMaster":s_eventBattle(18);break;
        case "battle_demo1":s_eventBattle(241);break;
        case "battle_demo2":s_eventBattle(242);break;
        case "battle_demo3":s_eventBattle(243);break;
        case "battle_demo4":s_eventBattle(244);break;
        case "battle_DevilArmor": s_eventBattle(82);break;
        case "battle_devils": s_eventBattle(29);break;
        case "battle_DisciplesOfUndineA": s_eventBattle(34);break;
        case "battle_DisciplesOfUndineB": s_eventBattle(35);break;
        case "battle_DisciplesOfUndineC": s_eventBattle(36);break;
        case "battle_DisciplesOfVolcanoA": s_eventBattle(38);break;
        case "battle_DisciplesOfVolcanoB": s_eventBattle(39);break;
        case "battle_DisciplesOfVolcanoC": s_eventBattle(40);break;
        case "battle_Dragonruler": s_eventBattle(65);break;
        case "battle_DragonZombie": s_eventBattle(54);break;
        case "battle_Fehn": s_eventBattle(117);break;
        case "battle_FireGuardian": s_eventBattle(6);break;
        case "battle_Forneus": s_eventBattle(96);break;
        case "battle_Foruneus": s_eventBattle(CURSOR_OFFSET_X);break;
        case "battle_Galatea": s_eventBattle(30);break;
        case "battle_GarudaWing": s_eventBattle(6);break;
        case "battle_Gelatinousmatter": s_eventBattle(55);break;
        case "battle_Ghoul": s_eventBattle(8);break;
        case "battle_GoldMagi": s_eventBattle(33);break;
        case "battle_GreenDragonruler": s_eventBattle(126);break;
        case "battle_Griffon": s_eventBattle(118);break;
        case "battle_guardianOfIceLake": s_eventBattle(47);break;
        case "battle_Gwein": s_eventBattle(27);break;
        case "battle_ChinkoDaimajin": s_eventBattle(6);break;
        case "battle_Heptopus": s_eventBattle(4);break;
        case "battle_Hiyarei": s_eventBattle(17);break;
        case "battle_Jungle": s_eventBattle(6);break;
        case "battle_LastBoss": s_eventBattle(255);break;
        case "battle_Lifetrap": s_eventBattle(48);break;
        case "battle_MaihimesDoukes": s_eventBattle(142);break;
        case "battle_Maximus": s_eventBattle(120);break;
        case "battle_MiceWithoutPoison": s_eventBattle(9);break;
        case "battle_MiceWithPoison": s_eventBattle(10);break;
        case "battle_Niou": s_eventBattle(121);break;
        case "battle_ProfPets01": s_eventBattle(11);break;
        case "battle_ProfPets02": s_eventBattle(12);break;
        case "battle_ProfPets03": s_eventBattle(13);break;
        case "battle_ProfPets04": s_eventBattle(14);break;
        case "battle_RedDragon": s_eventBattle(119);break;
        case "battle_RoaringKnight": s_eventBattle(141);break;
        case "battle_SatFish": s_eventBattle(136);break;
        case "battle_Shadow0": s_eventBattle(113);break;
        case "battle_Shadow1": s_eventBattle(114);break;
        case "battle_Shadow2": s_eventBattle(115);break;
        case "battle_snakeWoman": s_eventBattle(79);break;
        case "battle_SoulSucker": s_eventBattle(46);break;
        case "battle_Succubus": s_eventBattle(31);break;
        case "battle_tank": s_eventBattle(28);break;
        case "battle_UndineVolcano": s_eventBattle(41);break;
        case "battle_VangardInn": s_eventBattle(16);break;
        case "battle_Volcano": s_eventBattle(37);break;
        case "battle_Vyunei": s_eventBattle(21);break;
        case "battle_WarBats": s_eventBattle(49);break;
        case "battle_WarBats01": s_eventBattle(135);break;
        case "battle_WaterDragon": s_eventBattle(83);break;
        case "battle_Yami": s_eventBattle(57);break;
        case "battle_Zelnam": s_eventBattle(81);break;
        case "battleBuneiSpirit": s_eventBattle(90);break;
        case "battleThreeBuneiSpirits": s_eventBattle(91);break;
        case "battleFiveBuneiSpirits": s_eventBattle(92);break;
        case "tournamentBattle": s_tournamentBattle();break;
        case "setBtlEndBGM": s_setBtlEndBGM();break;

			default:
				found = false;
				break;
		}
		return found;
	}
	/// <summary>
	/// Joins all parameters with no separator and then splits on commas, so spaces around commas
	/// vanish. It fills six _narabi slots in order. Example: "npc3,-,hero" gives 3, ALL_NONE,
	/// NpcNameToNpcNumber("hero"), then ALL_NONE three times. Entries past six are ignored.
	/// </summary>
	private void s_battlePos() {
		string[] param;
		string f_parameter = string.Empty;
		for(int i = 0; i < currentParameter.Length; i++) {
			f_parameter += currentParameter[i];
		}
		param = f_parameter.Split(',');
		int npcNo = 0;
		for(int i = 0; i < 6; i++) {
			if (i < param.Length && param[i] != string.Empty && param[i] != "-") {
				// Text after "npc" must be an integer; the looked-up name is only logged.
				if ( param[i].Length >= 3 && param[i].Substring(0, 3) == "npc") {
					memoryMonitor.Write("battlePos :"+param[i]);
					string f_param = param[i].Substring(3);
					npcNo = int.Parse(f_param);
					string name = data.npcName[npcNo, 0];
					memoryMonitor.Write(" as "+name);
				} else {
					string name = param[i];
					npcNo = NpcNameToNpcNumber(name);
					memoryMonitor.Write("battlePos :"+param[i]);
				}
			} else {
				npcNo = (int)AROW.npcNO.ALL_NONE;
			}
			GameCore.m_partyWork._narabi[i] = npcNo;
		}
		proceed = true;
	}
	/// <summary>
	/// Only the first comma field is used, prefixed with "map/".
	/// </summary>
	private void s_battleBG() {
		string[] param = currentParameter[0].Split(',');
		string bgname = param[0];
		BattleWork.bg_filename = "map/"+bgname;
		memoryMonitor.Write("battleBG:"+ BattleWork.bg_filename, new Color(0.5f,0.5f,1), Color.blue);
		proceed = true;
	}
	/// <summary>
	/// "on" and "off" toggle formationOn but still write 0 to _formation. Named formations map to
	/// fixed numbers. Any other text is parsed as an integer, with negatives clamped to 0; for
	/// example, "-3" gives 0 and "12" gives 12.
	/// </summary>
	private void s_formation() {
		string[] param = currentParameter[0].Split(',');
		string formationName = param[0];
		int formationNo = 0;
		switch(formationName) {
			case "on":
				formationOn = true;
				break;
			case "off":
				formationOn = false;
				break;
			case "フリーファイト":
				formationNo = 0;
				break;
			case "スペキュレイション":
				formationNo = 1;
				break;
			case "ワールウィンド":
				formationNo = 2;
				break;
			case "鳳天舞の陣":
				formationNo = 3;
				break;
			case "玄武陣":
				formationNo = 4;
				break;
			case "パワーレイズ":
				formationNo = 5;
				break;
			case "龍陣":
				formationNo = 6;
				break;
			case "トライアンカー":
				formationNo = 7;
				break;
			case "虎穴陣":
				formationNo = 8;
				break;
			case "ハンターシフト":
				formationNo = 9;
				break;
			case "デザートランス":
				formationNo = 10;
				break;
			case "オープンデルタ":
				formationNo = 26;
				break;
			case "クローズデルタ":
				formationNo = CURSOR_OFFSET_X;
				break;
			case "スペルピラミッド":
				formationNo = 18;
				break;
			case "バトルシールド":
				formationNo = 17;
				break;
			case "ライフシールド":
				formationNo = 30;
				break;
			// The not-found log is written even when the text parses as a valid number.
			default : 
				memoryMonitor.Write("formation not found:" + formationName, Color.black, Color.yellow);
				formationNo = int.Parse(formationName);
				if ( formationNo < 0 ) formationNo = 0;
				break;
		}
		GameCore.m_partyWork._formation = formationNo;
		proceed = true;
	}
	/// <summary>
	/// The first comma field must be an integer; it becomes the dungeon level.
	/// </summary>
	private void s_dungeonLevel() {
		string[] param = currentParameter[0].Split(',');
		int dungeonLevel = 0;
		dungeonLevel = int.Parse(param[0]);
		BattleWork.dungeon_level = dungeonLevel;
		proceed = true;
	}
	/// <summary>
	/// Japanese place names map to place_type_id values, and any unknown name falls back to FOREST.
	/// </summary>
	private void s_battlePlace() {
		string[] param = currentParameter[0].Split(',');
		string battlePlace = param[0];
		switch (battlePlace) {
			case "人工建造物":
				BattleWork.place_id = (int)BattleWork.place_type_id.ARTIFICIAL_STRUCTURE;
				break;
			case "寒冷地":
				BattleWork.place_id = (int)BattleWork.place_type_id.COLD_AREA;
				break;
			case "屋外":
				BattleWork.place_id = (int)BattleWork.place_type_id.OUTDOOR;
				break;
			case "廃墟":
				BattleWork.place_id = (int)BattleWork.place_type_id.RUINES;
				break;
			case "森":
				BattleWork.place_id = (int)BattleWork.place_type_id.FOREST;
				break;
			case "水ありダンジョン":
				BattleWork.place_id = (int)BattleWork.place_type_id.DUNGEON_WATER;
				break;
			case "水なしダンジョン":
				BattleWork.place_id = (int)BattleWork.place_type_id.DUNGEON_NO_WATER;
				break;
			case "水中":
				BattleWork.place_id = (int)BattleWork.place_type_id.UNDER_WATER;
				break;
			case "砂漠":
				BattleWork.place_id = (int)BattleWork.place_type_id.DESERT;
				break;
			case "空":
				BattleWork.place_id = (int)BattleWork.place_type_id.SKY;
				break;
			default: 
				memoryMonitor.Write("battle place "+ battlePlace + "not found. use FOREST.");
				BattleWork.place_id = (int)BattleWork.place_type_id.FOREST;
				break;
		}
		proceed = true;
	}
	
	/// <summary>
	/// Japanese or English names choose mode 1 or 0, and anything else falls back to 0.
	/// </summary>
	private void s_battleMode() {
		string[] param = currentParameter[0].Split(',');
		switch(param[0]) {
		case "コマンダー": case "commander":
			GameCore.m_partyWork._battle_mode = 1;
			break;
		case "ノーマル" : case "normal":
			GameCore.m_partyWork._battle_mode = 0;
			break;
		default:
			GameCore.m_partyWork._battle_mode = 0;
			break;
		}
		proceed = true;
	}

}
