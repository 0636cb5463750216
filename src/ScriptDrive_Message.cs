/*
 * Script-command handlers for the message window: each one reads its arguments from
 * currentParameter, emits text through PutMessage or changes window, tail, selection or text-alpha
 * state, and then sets proceed to tell the caller whether to move on to the next script row.
 * Multi-frame commands (choice selection, pause, text fade) return with proceed false and keep
 * their phase in status or waitCounter, so they are called again on later frames until they
 * finish. The hero and opponent checks set messageCondition, and most text-emitting handlers
 * output nothing while it is false, until s_endCondition sets it back to true. A finished
 * selection stores m_selectLine, which s_selectGoto and s_selectCall later use to jump forward in
 * the script.
 */
using UnityEngine;
using System;

public partial class ScriptDrive
{
	/// <summary>
	/// Reads parameter 0 up to ';' and picks one of four forms by its first character: '$' gives a
	/// hex grid x plus a direction digit, 'n' gives an NPC index taken from parameter 1, a digit
	/// gives a literal x, and anything else is treated as an NPC name. Only the '$' form calls
	/// SetMessageWindowTail. The other forms call SetMessageWindowTailDot with an x relative to the
	/// window.
	/// </summary>
	private void s_addWinTail()
	{
			int xPos = 0;
			// Unless a branch below overrides it, the tail uses the frame type set earlier by
			// s_opponent.
			int winType = nextFukidashiDir;//ウインドウの大枠テクスチャ

			string[] st = currentParameter[0].Split(';');
			if(st[0].Substring(0,1) == "$")
			{
				//$00#（x座標と開始方向を指定可能）
				//0x00～0x1dは2マスごとに上から下まで一つのx座標で統一される
				//$…0x…は上向き、$…4x…は下向き
				st = st[0].Split('$');
				string value = st[1].Substring(0,2);
				// Example: for "$0A$04", the first '$' field gives "0A", so xPos is 10. The next
				// field's second character, '4', is the direction. A negative result from
				// HexStringToInt is treated as invalid and reset to 0.
				xPos = HexStringToInt(value);
				if(xPos < 0)
				{
					Debug.Log("x座標指定エラー:"+value);
					xPos = 0;
				}
				// These defaults (frame 5, no tail) remain when the direction digit is unknown. In
				// that case the default case only logs.
				winType = 5;
				nextShippoDir = 0;//尻尾なし
				value = st[2].Substring(1,1);
				switch(value)
				{
					case "0"://左上+
						winType = 1;
						nextShippoDir = 2;//尻尾下
						break;
					case "1"://右上-
						winType = 2;
						nextShippoDir = 2;//尻尾下
						break;
					case "2":
						winType = 5;
						nextShippoDir = 0;//尻尾なし
						break;
					case "3":
						winType = 5;
						nextShippoDir = 0;//尻尾なし
						break;
					case "4"://左下+
						winType = 1;
						nextShippoDir = 1;
						// Downward directions also shift x right by 4. With the example above,
						// xPos becomes 14.
						xPos = xPos+4;
						break;
					case "5"://右下-
						winType = 2;
						nextShippoDir = 1;
						xPos = xPos+4;
						break;
					default:
						memoryMonitor.Write("未対応ウィンドウタイプ:"+value, Color.red);
						break;
				}
				SetMessageWindowTail(currentWinIndex, xPos, winType);
			}
			else
			{
				switch(st[0].Substring(0,1))
				{
					case "n":
						//NPC発言前に「NPC名」でウインドウを表示
						//AddWinTail$n{id},up/dn
						st = currentParameter[1].Split(',');
						int npcIndex = Int32.Parse(st[0]);
						if( npcIndex < 0 || npcIndex >= GameCore.m_field.m_npc.Count )
						{
							memoryMonitor.Write("NPC not found:"+npcIndex);
							proceed = true;
							// This break only leaves the switch. proceed is still set true at the
							// end, so a bad index skips the tail and logs the problem.
							break;
						}
						xPos = GameCore.m_field.m_npc[npcIndex].GetScreenX();
						// Converts the NPC's screen X into a window-relative offset. Example: an
						// NPC at 300 with the window at x 100 gives 200.
						xPos = xPos - messageWindow[currentWinIndex].x;
						// The direction word is read only when there are at least three comma
						// fields. With two fields, as in "3,up", winType stays 2.
						if(st.Length > 2)
						{
							switch(st[1])
							{
								case "up":
									winType = 1;
									break;
								case "down":
									winType = 2;
									break;
								default:
									winType = 2;
									break;
							}
						}
						else
						{
							winType = 2;
						}
						SetMessageWindowTailDot(currentWinIndex, xPos, winType);
						break;
					case "0":
					case "1":
					case "2":
					case "3":
					case "4":
					case "5":
					case "6":
					case "7":
					case "8":
					case "9":
						// A leading digit means parameter 0 itself holds "x,direction", and x is
						// taken literally.
						st = st[0].Split(',');
						xPos = Int32.Parse(st[0]);
						if(st.Length > 2)
						{
							switch(st[1])
							{
								case "up":
									winType = 1;
									break;
								case "down":
									winType = 2;
									break;
								default:
									winType = 2;
									break;
							}
						}
						else
						{
							winType = 2;
						}
						SetMessageWindowTailDot(currentWinIndex, xPos, winType);
						break;
					default:
						st = st[0].Split(',');
						// Any other leading character is treated as an NPC name and resolved
						// through NameToNPCIndex.
						npcIndex = NameToNPCIndex(st[0]);
						if( npcIndex < 0 || npcIndex >= GameCore.m_field.m_npc.Count )
						{
							memoryMonitor.Write("NPC not found:"+npcIndex);
							proceed = true;
							break;
						}
						xPos = GameCore.m_field.m_npc[npcIndex].GetScreenX();
						xPos = xPos - messageWindow[currentWinIndex].x;
						if(st.Length > 2)
						{
							switch(st[1])
							{
								case "up":
									winType = 1;
									break;
								case "down":
									winType = 2;
									break;
								default:
									winType = 2;
									break;
							}
						}
						else
						{
							winType = 2;
						}
						SetMessageWindowTailDot(currentWinIndex, xPos, winType);
						break;
				}
			}
			// Every branch, including an NPC lookup failure, ends here, so this command never
			// waits.
			proceed = true;
	}
	private void s_changeWinTail()
	{
		// An empty parameter keeps texture number 1. The chosen number is applied to every window
		// in GameCore.m_window.
		string[] st = currentParameter[0].Split(';');
		int no = 1;
		if(st[0] != string.Empty)
		{
			no = Int32.Parse(st[0]);
		}
		for(int i=0; i<GameCore.m_window.Length; ++i)
		{
			//ウィンドウテールを変更
			GameCore.m_window[i].changeWinTailTex(no);
		}
		proceed = true;
	}
	/// <summary>
	/// Parameter 0 is "texture,which". A which of 1 targets the other of windows 0 and 1 relative
	/// to currentWinIndex, and any other value targets the current window. Example: with
	/// currentWinIndex 0, "3,1" gives window 1 texture 3. If the second field is empty, window 0 is
	/// used.
	/// </summary>
	private void s_changeOneWinTail()
	{
		string[] st = currentParameter[0].Split(';');
		st = st[0].Split(',');
		int no = 1;
		int winIndex = 0;
		int winIndex2 = 0;
		if(st[0] != string.Empty)
		{
			no = Int32.Parse(st[0]);
		}
		if(st[1] != string.Empty)
		{
			winIndex = Int32.Parse(st[1]);
			if(winIndex == 1)
			{
				if(currentWinIndex==0)
				{
					winIndex2 = 1;
				}
				else
				{
					winIndex2 = 0;
				}
			}
			else
			{
				winIndex2 = currentWinIndex;
			}
		}
		GameCore.m_window[winIndex2].changeWinTailTex(no);
		proceed = true;
	}
	private void s_normalWinTail()
	{
			for(int i=0; i<GameCore.m_window.Length; ++i)
			{
				//ウィンドウテールを通常に戻す
				GameCore.m_window[i].changeWinTailTex(0);
			}
			proceed = true;
	}
	/// <summary>
	/// Sets opponentNo from "$hex" or from an NPC name. Hex values of 128 or more are script IDs,
	/// which ScriptIDToNPCIndex maps to an NPC index. For example, "$82" is 130 and goes through
	/// that mapping.
	/// </summary>
	private void s_opponent()
	{
			string[] st = currentParameter[0].Split(';');
			if(st[0][0] == '$')
			{
				st = st[0].Split('$');
				string value = st[1].Substring(0,2);
				opponentNo = HexStringToInt(value);
				if(opponentNo >= 128)
				{
					opponentNo = ScriptIDToNPCIndex(opponentNo);
				}
				if(opponentNo < 0)
				{
					memoryMonitor.Write("相手番号指定エラー:"+value, Color.red, Color.black);
					opponentNo = 0;
				}
			}
			else
			{
				opponentNo = NameToNPCIndex(st[0]);
			}
			// Sets the frame type and no-tail state used by the next tail command. s_addWinTail
			// starts from nextFukidashiDir.
			nextFukidashiDir = 5;
			nextShippoDir = 0;//しっぽなし
			proceed = true;
	}
	/// <summary>
	/// Runs one choice row. A '*' row is dispatched as a command, a ';' row is a comment and is
	/// skipped, and anything else is printed as message text.
	/// </summary>
	private void s_option()
	{
		if(currentMessage != string.Empty)
		{
			string[] st;
			string stCommand;
			string commandTmp = currentMessage.Substring(0,1);
			if(commandTmp == "*")
			{
				st = currentMessage.Split(';');
				st = st[0].Split(' ');
				
				//現在の命令のパラメータをクリア
				for(int i=0; i<currentParameter.Length; ++i)
				{
					currentParameter[i] = "";
				}

				//命令部分以降の文字列をパラメータに納める
				for(int i=1; i<st.Length; ++i)
				{
					// Example: "*opponent $82;note" is cut at ';' and split on spaces. That gives
					// parameter 0 "$82" and command "opponent". More tokens than currentParameter
					// slots would overrun the array.
					currentParameter[i-1] = st[i];
				}

				stCommand = st[0].Substring(1,st[0].Length-1);
				DispatchCommand(stCommand);
			}
			else if(commandTmp != ";")
			{
				proceed = PutMessage(currentMessage);
			}
			else
			{
				Debug.Log("メッセージ選択肢がコメント");
				proceed = true;
			}
		}
		else
		{
			Debug.Log("メッセージ選択肢がない");
			proceed = true;
		}
	}
	private void s_select()
	{
		BeginMessageWindowSelect(currentWinIndex);
		proceed = true;
	}
	/// <summary>
	/// Two-phase state machine keyed on status. On status 0 it opens the selection, registers the
	/// touch area and creates the cursor. On status 4 it polls every frame until the window status
	/// reads 1, then records the choice and tears everything down.
	/// </summary>
	private void s_endSelect()
	{
		if(status == 0)
		{
			status = 4;
			DoMessageWindowSelect(currentWinIndex);
			proceed = false;
			MessageWindow win = messageWindow[currentWinIndex];
			// The touch area has one row per choice line, each 35 units tall, starting 30 below
			// the window top. Example: selectBegin 1, selectEnd 3 and win.y 400 give 3 rows
			// starting at y 465.
			int size = win.selectEnd-win.selectBegin+1;
			int offsetX = win.x + 10 + win.leftMargin;
			int offsetY = win.y + 30 + win.selectBegin*35;
			int width = win.width - win.rightMargin;
			AddTouch(size,offsetX,offsetY,width);
			// Any existing cursor is released first, so only one cursor instance is held.
			if(m_massageCursor != null)
			{
				m_massageCursor.Release();
				m_massageCursor = null;
			}
			m_massageCursor = new MassageCursor();
			m_massageCursor.Init();
		}
		else if(status == 4)
		{
			if(GetMessageWindowStatus(currentWinIndex) == 1)
			{
				m_selectLine = messageWindow[currentWinIndex].selectLine;
				string dmp = "選択:"+messageWindow[currentWinIndex].selectLine;
				// selectLine counts from the first choice, so selectBegin is added to index the
				// window's full line array for the log text.
				int selItem = messageWindow[currentWinIndex].selectBegin + messageWindow[currentWinIndex].selectLine;
				dmp = dmp + "→" + messageWindow[currentWinIndex].line[selItem];
				memoryMonitor.Write(dmp, new Color(1.0f, 0.5f, 0.5f), new Color(0.1f, 0.5f, 0.2f, 0.5f));
				memoryMonitor.SetFocusLastWritten();
				status = 0;
				proceed = true;
				RemoveTouch();
				m_massageCursor.Release();
				m_massageCursor = null;
			}
			else
			{
				if(m_massageCursor != null)
				{
					Vector2 vec = GetRectPos(messageWindow[currentWinIndex].selectLine);
					// Each frame the cursor is drawn 25 units left of the selected row's position.
					m_massageCursor.SetPos(vec.x-25.0f, vec.y);
					m_massageCursor.Draw();
				}
				proceed = false;
			}
		}
	}
	/// <summary>
	/// Same flow as s_endSelect. The difference is that isEndSelectNoCancel stays true from the
	/// start of the selection until the choice is made.
	/// </summary>
	private void s_endSelectNoCancel()
	{
		if(status == 0)
		{
			isEndSelectNoCancel=true;
			status = 4;
			DoMessageWindowSelect(currentWinIndex);
			proceed = false;
			MessageWindow win = messageWindow[currentWinIndex];
			int size = win.selectEnd-win.selectBegin+1;
			int offsetX = win.x + 10 + win.leftMargin;
			int offsetY = win.y + 30 + win.selectBegin*35;
			int width = win.width - win.rightMargin;
			AddTouch(size,offsetX,offsetY,width);
			if(m_massageCursor != null)
			{
				m_massageCursor.Release();
				m_massageCursor = null;
			}
			m_massageCursor = new MassageCursor();
			m_massageCursor.Init();
		}
		else if(status == 4)
		{
			if(GetMessageWindowStatus(currentWinIndex) == 1)
			{
				m_selectLine = messageWindow[currentWinIndex].selectLine;
				string dmp = "選択:"+messageWindow[currentWinIndex].selectLine;
				int selItem = messageWindow[currentWinIndex].selectBegin + messageWindow[currentWinIndex].selectLine;
				dmp = dmp + "→" + messageWindow[currentWinIndex].line[selItem];
				memoryMonitor.Write(dmp, new Color(1.0f, 0.5f, 0.5f), new Color(0.1f, 0.5f, 0.2f, 0.5f));
				memoryMonitor.SetFocusLastWritten();
				status = 0;
				isEndSelectNoCancel=false;
				proceed = true;
				RemoveTouch();
				m_massageCursor.Release();
				m_massageCursor = null;
			}
			else
			{
				if(m_massageCursor != null)
				{
					Vector2 vec = GetRectPos(messageWindow[currentWinIndex].selectLine);
					m_massageCursor.SetPos(vec.x-25.0f, vec.y);
					m_massageCursor.Draw();
				}
				proceed = false;
			}
		}
	}
	private void s_selectGoto()
	{
		int selectNo = m_selectLine;
		// Jumps forward selectLine+1 rows. Example: m_selectLine 2 moves programCounter ahead by
		// 3. The row landed on is loaded with its command and its localized text (column 3 for
		// English, column 2 otherwise).
		programCounter += selectNo+1;
		
		CheckBreakPoint();
		
		currentCommand = r3script[currentIndex+programCounter,1];
		if(GameCore.m_userProfile.language==(int)LanguageID.English)
		{
			currentMessage = r3script[currentIndex+programCounter,3];
		}
		else
		{
			currentMessage = r3script[currentIndex+programCounter,2];
		}
		
		if(currentCommand!=string.Empty)
		{
			// A row whose command starts with '<' is a label jump. proceed is false on every path.
			if(currentCommand.Substring(0,1)=="<")
			{
				GotoLabel();
				proceed=false;
			}
			else
			{
				proceed=false;
			}
		}
		else
		{
			proceed=false;
		}
	}
	private void s_selectCall()
	{
		int selectNo = m_selectLine;
		programCounter += selectNo+1;

		CheckBreakPoint();
		
		currentCommand = r3script[currentIndex+programCounter,1];
		if(GameCore.m_userProfile.language==(int)LanguageID.English)
		{
			currentMessage = r3script[currentIndex+programCounter,3];
		}
		else
		{
			currentMessage = r3script[currentIndex+programCounter,2];
		}
		
		// Same jump as s_selectGoto, but a '<' row goes through CallLabel. Unlike s_selectGoto,
		// there is no empty-command check before Substring.
		if(currentCommand.Substring(0,1)=="<")
		{
			CallLabel();
			proceed=false;
		}
		else
		{
			proceed=false;
		}
	}
	private void s_newline()
	{
		if(messageCondition)
		{
			NewlineMessageWindow(currentWinIndex);
		}
		proceed = true;
	}
	/// <summary>
	/// Fading windows (status 2 or 3) make the command wait. On first entry, if a window is moving,
	/// it also waits until the current speaker's NPC finishes moving, then swaps moveWindow for
	/// movePause. It starts the pause and sets status 3. Any later call with a nonzero status ends
	/// the pause and restores moveWindow.
	/// </summary>
	private void s_pause()
	{
		if(messageCondition)
		{
			int winStatus = GetMessageWindowStatus(currentWinIndex);
			if(winStatus==2 || winStatus==3)//fadein or fadeout
			{
				proceed = false;
				return ;
			}
			if(status == 0)
			{
				if(moveWindow==true)
				{
					if(GameCore.GetNpc(currentSpeaker).IsMoveEnd()==false)
					{
						proceed = false;
						return ;
					}
					movePause = true;
					moveWindow = false;
				}
				StartMessageWindowPause(currentWinIndex);
				status = 3;
				proceed = false;
			}
			else
			{
				if(movePause==true)
				{
					moveWindow = true;
					movePause = false;
				}
				status = 0;
				proceed = true;
			}
		}
		else
		{
			proceed = true;
		}
	}
	private void s_randomMes()
	{
		if(messageCondition)
		{
			string current;
			int breakCount=0;
			
			string[] st = currentParameter[0].Split(';');
			st = st[0].Split('$');
			string value = st[1];
			// The parameter is the hex count n. Unity's integer Random.Range excludes its upper
			// bound, so ranNum is in 0..n-1.
			int iValue = HexStringToInt(value);
			int ranNum = UnityEngine.Random.Range(0,iValue);
			memoryMonitor.Write("randomMes:"+ranNum+"番目", Color.cyan);

			// Skips ranNum blocks, each ending at a row whose command is "end". Example: ranNum 2
			// leaves programCounter on the second "end" row. breakCount is shared by all blocks,
			// so the scan stops after about 30000 rows in total.
			while(ranNum>0)
			{
				do
				{
					programCounter++;
					breakCount++;
					current = r3script[currentIndex+programCounter,1];
					if(breakCount>30000)
					{
						break;
					}
				}while(current!="end");
				ranNum--;
			}
			proceed = true;
		}
		else
		{
			proceed = true;
		}
	}
	private void s_NPCname(int opt)
	{
		if(messageCondition)
		{
			int npcNo=-1;
			string text = string.Empty;
			// With opt 0 the NPC number is hex in the parameter. Otherwise it is read from work
			// memory slot 0.
			if(opt==0)
			{
				string[] st = currentParameter[0].Split(';');
				st = st[0].Split('$');
				string value = st[1];
				npcNo = HexStringToInt(value);
			}
			else
			{
				npcNo = data.workMem[0];
			}
			
			// Only the upper bound is checked. An out-of-range number is logged and nothing is
			// printed.
			if(npcNo>=data.npcName.GetLength(0))
			{
				text = "NPC番号エラー:"+npcNo;
				memoryMonitor.Write(text, Color.red);
				proceed = true;
				return ;
			}
			// If the NPC number matches the first party slot, the hero's entered name is printed
			// instead. In English its first letter is capitalized.
			if( npcNo==GameCore.m_partyWork._tsuikajun[0])
			{
				text = GameCore.m_partyWork._hero_name;
				if(GameCore.m_userProfile.language==(int)LanguageID.English)
				{
					text = Char.ToUpper(text[0])+text.Substring(1);
				}
				proceed = PutMessage(text);
			}
			else
			{
				// Japanese uses column 0 and every other language uses column 1.
				if(GameCore.m_userProfile.language==(int)LanguageID.Japanese)
				{
					text = data.npcName[npcNo,0];
				}
				else
				{
					text = data.npcName[npcNo,1];
				}
				proceed = PutMessage(text);
			}
		}
		else
		{
			proceed = true;
		}
	}
	private void s_member()
	{
		if(messageCondition)
		{
			string text = string.Empty;
			string[] st = currentParameter[0].Split(';');
			st = st[0].Split('$');
			string value = st[1];
			int memberIndex = HexStringToInt(value);
			
			// The member index must be below the party size. Index 0 is the hero, and other
			// indices are looked up as NPC numbers in _tsuikajun.
			if(memberIndex>=GameCore.m_partyWork._party_number)
			{
				text = "memberインデックス番号エラー:"+memberIndex;
				memoryMonitor.Write(text, Color.red);
				proceed = true;
				return ;
			}
			if(memberIndex==0)
			{
				text = GameCore.m_partyWork._hero_name;
				if(GameCore.m_userProfile.language==(int)LanguageID.English)
				{
					text = Char.ToUpper(text[0])+text.Substring(1);
				}
				proceed = PutMessage(text);
				return ;
			}
			else
			{
				int npcNo = GameCore.m_partyWork._tsuikajun[memberIndex];
				if(npcNo>=data.npcName.GetLength(0))
				{
					text = "member指定番号エラー:"+memberIndex;
					memoryMonitor.Write(text, Color.red);
					proceed = true;
					return ;
				}
				if(npcNo==41)//カトリーナのID
				{
					npcNo = 16;
				}
					
				if(GameCore.m_userProfile.language==(int)LanguageID.Japanese)
				{
					text = data.npcName[npcNo,0];
				}
				else
				{
					text = data.npcName[npcNo,1];
				}
				if(text.Contains("＿"))
				{
					// Full-width underscores in stored names are shown as full-width spaces.
					text = text.Replace("＿","　");
				}
				proceed = PutMessage(text);
			}
		}
		else
		{
			proceed = true;
		}
	}
	private void s_place()
	{
		if(messageCondition)
		{
			string text = string.Empty;
			string[] st = currentParameter[0].Split(';');
			st = st[0].Split('$');
			string value = st[1];
			int mapNo = HexStringToInt(value);
			// Unlike s_NPCname, an invalid map number prints the error text into the message
			// itself.
			if(mapNo>=data.mapName.GetLength(0))
			{
				text = "マップ名番号エラー:"+mapNo;
				Debug.Log(text);
				proceed = PutMessage(text);
				return ;
			}
			if(GameCore.m_userProfile.language==(int)LanguageID.Japanese)
			{
				text = data.mapName[mapNo,0];
			}
			else
			{
				text = data.mapName[mapNo,1];
			}
			proceed = PutMessage(text);
		}
		else
		{
			proceed = true;
		}
	}
	private void s_mapName()
	{
		if(messageCondition)
		{
			string text = GameCore.m_partyWork._hero_map_name;
			proceed = PutMessage(text);
		}
		else
		{
			proceed = true;
		}
	}
	private void s_monsterName()
	{
		// proceed is set up front, so a false messageCondition leaves it true with no output.
		proceed = true;
		if(messageCondition)
		{
			string text = string.Empty;
			string[] st = currentParameter[0].Split(';');
			string value;
			int mob_no;
			// Accepts "$hex" or plain decimal for the monster number. The name table is chosen by
			// language, and each table is range-checked separately.
			if(st[0].Substring(0,1)=="$")
			{
				st = st[0].Split('$');
				value = st[1];
				mob_no = HexStringToInt(value);
			}
			else
			{
				value = st[0];
				mob_no = Int32.Parse(value);
			}
			if(GameCore.m_userProfile.language==(int)LanguageID.Japanese)
			{
				if(mob_no>=DataTable.enemy_name_table.Count)
				{
					text = "モンスター名番号エラー:"+mob_no;
					memoryMonitor.Write(text, Color.red);
					proceed = PutMessage(text);
					return ;
				}
				else
				{
					text = DataTable.enemy_name_table[mob_no];
				}
			}
			else
			{
				if(mob_no>=DataTable.enemy_name_eng_table.Count)
				{
					text = "モンスター名番号エラー:"+mob_no;
					memoryMonitor.Write(text, Color.red);
					proceed = PutMessage(text);
					return ;
				}
				else
				{
					text = DataTable.enemy_name_eng_table[mob_no];
				}
			}
			proceed = PutMessage(text);
		}
	}
	/// <summary>
	/// This is not gated by messageCondition. The output is one of three Japanese strings whatever
	/// the language.
	/// </summary>
	private void s_battleModeStr()
	{
		string text;
		switch(GameCore.m_partyWork._battle_mode)
		{
			case (int)BattleMode.Commander:
				text = "コマンダー";
				break;
			case (int)BattleMode.Normal:
				text = "ノーマル";
				break;
			default:
				text = "未定義";
				break;
		}
		proceed = PutMessage(text);
	}
	private void s_item()
	{
		if(messageCondition)
		{
			string text = string.Empty;
			string[] st;
			string value;
			int workIndex;
			int itemIndex;
			st = currentParameter[0].Split(';');
			st = st[0].Split('$');
			value = st[1];
			// Two-step lookup: the hex parameter selects a work memory slot, and that slot holds
			// the item index. Example: "$02" with workMem[2] = 15 prints itemName row 15.
			workIndex = HexStringToInt(value);
			if(workIndex>=data.workMem.Length)
			{
				text = "アイテム名参照用ワークメモリ番号エラー:"+workIndex;
				Debug.Log(text);
				proceed = PutMessage(text);
				return ;
			}
			itemIndex = data.workMem[workIndex];
			if(itemIndex>=data.itemName.GetLength(0))
			{
				text = "アイテム名番号エラー:"+itemIndex;
				Debug.Log(text);
				proceed = PutMessage(text);
				return ;
			}
			if(GameCore.m_userProfile.language==(int)LanguageID.Japanese)
			{
				text = data.itemName[itemIndex,0];
			}
			else
			{
				text = data.itemName[itemIndex,1];
			}
			proceed = PutMessage(text);
		}
		else
		{
			proceed = true;
		}
	}

	/// <summary>
	/// Uses the same two-step item lookup as s_item. Text is emitted only when the language is
	/// English. upperFlag capitalizes the article's first letter, and an empty article is left as
	/// is.
	/// </summary>
	private void s_article(bool upperFlag)
	{
		if(messageCondition)
		{
			string text = string.Empty;
			string s = string.Empty;
			string[] st;
			string value;
			int workIndex;
			int itemIndex;
			st = currentParameter[0].Split(';');
			st = st[0].Split('$');
			value = st[1];
			workIndex = HexStringToInt(value);
			if(workIndex>=data.workMem.Length)
			{
				s = "アイテム名参照用ワークメモリ番号エラー:"+workIndex;
				Debug.Log(s);
				proceed = PutMessage(s);
				return ;
			}
			itemIndex = data.workMem[workIndex];
			if(itemIndex>=data.itemName.GetLength(0))
			{
				s = "アイテム名番号エラー:"+itemIndex;
				Debug.Log(s);
				proceed = PutMessage(s);
				return ;
			}
			if(GameCore.m_userProfile.language==(int)LanguageID.English)
			{
				text = getArticle(itemIndex);
				if(upperFlag==true && text!=string.Empty)
				{
					text = Char.ToUpper(text[0])+text.Substring(1);
				}
				proceed = PutMessage(text);
			}
		}
		else
		{
			proceed = true;
		}
	}

	/// <summary>
	/// If defOrIndef marks the item with 1, the result is "the ". Otherwise articlePattern maps the
	/// item to an entry in articleList. The result is printed as its own message piece.
	/// </summary>
	string getArticle(int id)
	{
		string ret = String.Empty;
		
		if(defOrIndef[id]==1)
		{
			ret = "the ";
		}
		else
		{
			int pId = articlePattern[id];
			ret = articleList[pId];
		}
		return ret;
	}
	
	private void s_putNumber()
	{
		if(messageCondition)
		{
			string text = string.Empty;
			string[] st = currentParameter[0].Split(';');
			string option=st[0].Substring(0,1);
			// "$hex" prints the decimal value of that work memory slot. "#id" prints a constant,
			// and only one id is handled here: the hero name's first letter, upper-cased in
			// English.
			if(option=="$")
			{
				st = st[0].Split('$');
				string value = st[1];
				int workIndex = HexStringToInt(value);
				if(workIndex>=data.workMem.Length)
				{
					text = "数値参照ワークメモリエラー:"+value;
					memoryMonitor.Write(text, Color.red);
					proceed = true;
					return ;
				}
				int iValue = data.workMem[workIndex];
				text = iValue.ToString();
				proceed = PutMessage(text);
			}
			else if(option == "#")
			{
				st = st[0].Split('#');
				string constid = st[1];
				if(constid=="00F3")//主人公の名前 ＰＤ主人公用
				{
					text = GameCore.m_partyWork._hero_name.Substring(0,1);
					if(GameCore.m_userProfile.language==(int)LanguageID.English)
					{
						text = text.ToUpper();
					}
					proceed = PutMessage(text);
				}
			}

		}
		else
		{
			proceed = true;
		}
	}

	//主人公が男ならメッセージ出力
	private void s_male()
	{
		// The condition is true when any one of these named flags equals 12. It stays in force for
		// later text commands until s_endCondition resets it.
		if(CheckNamedFlag("fjulian",12)||CheckNamedFlag("fthomas",12)||CheckNamedFlag("fmikael",12)||CheckNamedFlag("fharid",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("male?:"+messageCondition);
		proceed=true;
	}
	
	//メッセージ終了（男、女の判定のみで使用）
	private void s_endCondition()
	{
		messageCondition = true;
		proceed=true;
	}
	
	//主人公が女ならメッセージ出力
	private void s_female()
	{
		if(CheckNamedFlag("fsarah",12)||CheckNamedFlag("fellen",12)||CheckNamedFlag("fmonika",12)||CheckNamedFlag("fkathy",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("female?:"+messageCondition);
		proceed=true;
	}
	
	//主人公がジュリアンならメッセージ出力
	private void s_julian()
	{
		if(CheckNamedFlag("fjulian",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("Julian?:"+messageCondition);
		proceed=true;
	}

	//主人公がトーマスならメッセージ出力
	private void s_thomas()
	{
		if(CheckNamedFlag("fthomas",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("Thomas?:"+messageCondition);
		proceed=true;
	}
	
	//主人公がミハイルならメッセージ出力
	private void s_mikhail()
	{
		if(CheckNamedFlag("fmikael",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("Mikhail?:"+messageCondition);
		proceed=true;
	}

	//主人公がカリードならメッセージ出力
	private void s_khalid()
	{
		if(CheckNamedFlag("fharid",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("Khalid?:"+messageCondition);
		proceed=true;
	}

	//主人公がサラなら
	private void s_sarah()
	{
		if(CheckNamedFlag("fsarah",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("Sarah?:"+messageCondition);
		proceed=true;
	}
	
	//主人公がエレンなら
	private void s_ellen()
	{
		if(CheckNamedFlag("fellen",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("Ellen?:"+messageCondition);
		proceed=true;
	}
	//主人公がモニカなら
	private void s_monica()
	{
		if(CheckNamedFlag("fmonika",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("Monica?:"+messageCondition);
		proceed=true;
	}
	
	//主人公がカトリーナなら
	private void s_catalina()
	{
		if(CheckNamedFlag("fkathy",12))
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("Catalina?:"+messageCondition);
		proceed=true;
	}

	private void s_oppMonica()
	{
		// An opponentNo beyond the field NPC list only logs, and messageCondition keeps its
		// previous value.
		if(GameCore.m_field.m_npc.Count <= opponentNo)
		{
			memoryMonitor.Write("opponent error");
			proceed=true;
			return ;
		}
		
		// The test is whether the opponent NPC's picture number is 0.
		if(GameCore.m_field.m_npc[opponentNo].m_pic_no == 0)
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("opponent はモニカ?:"+messageCondition);
		proceed=true;
	}

	private void s_oppMonicaElse()
	{
		if(GameCore.m_field.m_npc.Count <= opponentNo)
		{
			memoryMonitor.Write("opponent error");
			proceed=true;
			return ;
		}
		
		if(GameCore.m_field.m_npc[opponentNo].m_pic_no != 0)
		{
			messageCondition = true;
		}
		else
		{
			messageCondition = false;
		}
		memoryMonitor.Write("opponent はモニカ以外?:"+messageCondition);
		proceed=true;
	}

	/// <summary>
	/// Looks up the flag's slot by label and compares the stored value for exact equality. An
	/// unknown label logs and returns false, so it counts as no match.
	/// </summary>
	public bool CheckNamedFlag(string label, int checkValue)
	{
		string str;
		int flagNo = data.IndexOfFlagName(label);
		if(flagNo<0)
		{
			str = "checkFlag flag label error ["+label+"]:";
			memoryMonitor.Write(str, new Color(1.0f,0.7f,0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
			return false;
		}
		int iValue = GameCore.m_partyWork._flag_tbl[flagNo];
		if(iValue == checkValue)
		{
			return true;
		}

		return false;
	}
	public void SetNamedFlag(string label, int setValue)
	{
		string str;
		// An unknown label is logged and nothing is written.
		int flagNo = data.IndexOfFlagName(label);
		if(flagNo<0)
		{
			str = "setFlag flag label error ["+label+"]:";
			memoryMonitor.Write(str, new Color(1.0f,0.7f,0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
			return ;
		}
		GameCore.m_partyWork._flag_tbl[flagNo] = setValue;
	}
	private void s_nameTat()
	{
		if(messageCondition)
		{
			string text = string.Empty;
			int mode = GameCore.m_partyWork._tatiana_gimei_id;
			// An id of 0 is treated as unset: the error is logged and nothing is printed. Any
			// other id is used directly as an npcName row.
			if(mode == 0)
			{
				memoryMonitor.Write(text+"Error", Color.red);
				proceed = true;
				return ;
			}
			
			if(GameCore.m_userProfile.language == (int)LanguageID.Japanese)
			{
				text = data.npcName[mode,0];
			}
			else
			{
				text = data.npcName[mode,1];
			}
			proceed = PutMessage(text);
		}
		else
		{
			proceed = true;
		}
	}
	private void s_staffRollBegin()
	{
		string s = string.Empty;
		string[] st = currentParameter[0].Split(',');
		string Label = st[0];
		// Resolves the label to a script row. A result of -1 is logged but still stored.
		staffRollBeginIdx = SearchScriptLabelIndex(Label);
		if(staffRollBeginIdx == -1)
		{
			s = "staffRollBeginIdx エラー -1 が　入りました！";
			memoryMonitor.Write(s, new Color(1.0f,0.7f,0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		}
		proceed = true;
	}
	private void s_staffRollEnd()
	{
		string s = string.Empty;
		string[] st = currentParameter[0].Split(',');
		string Label = st[0];
		staffRollEndIdx = SearchScriptLabelIndex(Label);
		if(staffRollEndIdx == -1)
		{
			s = "staffRollEndIdx エラー -1 が　入りました！";
			memoryMonitor.Write(s, new Color(1.0f,0.7f,0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		}
		proceed = true;
	}
	private void s_textAlpha()
	{
		// The parameter is a percentage: 50 gives alpha 0.5 on every window.
		float alpha = Int32.Parse(currentParameter[0])/100.0f;
		foreach(Window win in GameCore.m_window)
		{
			win.m_text_alpha = alpha;
		}
	}
	/// <summary>
	/// waitCounter -1 is the idle marker. The first call puts every window at the start alpha and
	/// sets the counter to 0. Each later call steps one frame. Example: a 4-frame fade-in (mode 0)
	/// gives alphas 0.25, 0.5, 0.75 and 1.0, then sets proceed and resets the counter to -1. Mode 1
	/// runs from 1 to 0.
	/// </summary>
	private void s_textFade(int mode)
	{
		int frame = ScriptLabelButtonMax;
		float begin = 0.0f;
		float end = 1.0f;
		if(mode==1)
		{
			begin = 1.0f;
			end = 0.0f;
		}
		// The frame count always comes from the parameter, replacing the initial value.
		frame = Int32.Parse(currentParameter[0]);

		if(waitCounter<0)
		{
			waitCounter = 0;
			proceed = false;
			foreach(Window win in GameCore.m_window)
			{
				win.m_text_alpha = begin;
			}
		}
		else
		{
			waitCounter++;
			float ratio = Mathf.Lerp(begin, end, (float)waitCounter/(float)frame);
			foreach(Window win in GameCore.m_window)
			{
				win.m_text_alpha = ratio;
			}
			if(waitCounter==frame)
			{
				proceed = true;
				waitCounter = -1;
			}
			else
			{
				proceed = false;
			}
		}

	}
	
	private void s_shortNumber()
	{
		if(messageCondition)
		{
			string[] st = currentParameter[0].Split(';');
			
			int value;
			string text = string.Empty;
			//数値参照ワークメモリを直接指定する仕様に
			int index = HexStringToInt(st[0].Substring(1,2))*256+HexStringToInt(st[0].Substring(3,2));
			value = GameCore.GetBank7EValue(index, 0);
			text = value.ToString("D");
			
			proceed = PutMessage(text);
		}
		else
		{
			proceed = true;
		}
	}
	private void s_longNumber(int opt)
	{
		if(messageCondition)
		{
			string[] st = currentParameter[0].Split(';');
			
			int value;
			string text = string.Empty;
			if(opt==0)
			{
				//数値参照ワークメモリを直接指定する仕様に
				int index = HexStringToInt(st[0].Substring(1,2))*256+HexStringToInt(st[0].Substring(3,2));
				value = GameCore.GetBank7EValue(index, 1);
				text = value.ToString("D");
			}
			else
			{
				// With a nonzero opt, the bank money is divided by opt and right-aligned to width
				// 6. Example: 12345 with opt 10 gives "  1234".
				value = GameCore.GetBankMoney()/opt;
				text = string.Format("{0, 6}", value);
			}
			proceed = PutMessage(text);
		}
		else
		{
			proceed = true;
		}
	}
	private void s_longNumberAddComma(int opt, int opt2)
	{
		if(messageCondition)
		{
			string[] st = currentParameter[0].Split(';');
			
			int value;
			string text = string.Empty;
			value = GameCore.GetBankMoney()/opt;
			text = value.ToString();
			// Mode 0 inserts group separators using the current culture. Modes 1 and 2 keep the
			// last 2 or 1 digits apart after a comma. Example: 123456 in mode 1 becomes
			// "1,234,56", and 12345 in mode 2 becomes "1,234,5". Shorter values and other modes
			// print plain digits.
			if(opt2==0)
			{
				text = string.Format("{0:#,0}", value);
			}
			else if(opt2==1)
			{
				if(text.Length>=3)
				{
					string first = text.Substring(0,text.Length-2);
					string last = text.Substring(text.Length-2,2);
					int y = Int32.Parse(first);
					//12,34
					text = string.Format("{0:#,0}", y)+","+last;					
				}
			}
			else if(opt2==2)
			{
				if(text.Length>=2)
				{
					string first = text.Substring(0,text.Length-1);
					string last = text.Substring(text.Length-1,1);
					int y = Int32.Parse(first);
					//123,4
					text = string.Format("{0:#,0}", y)+","+last;
				}
			}
			
			
			proceed = PutMessage(text);
		}
		else
		{
			proceed = true;
		}
	}
	private void s_endingStatus(int opt)
	{
		if(messageCondition)
		{
			string[] st = currentParameter[0].Split(';');
			int value;
			string text = string.Empty;
			//数値参照ワークメモリを直接指定する仕様に
			int index = HexStringToInt(st[0].Substring(1,2))*256+HexStringToInt(st[0].Substring(3,2));
			value = GameCore.GetBank7EValue(index, opt);
			text = value.ToString("D");
			int endIndex = text.Length;
			// Pads to three digits with two spaces per missing digit, counted from the original
			// length. Example: 7 gets two pads, giving "    7".
			for(int i=0; i<3-endIndex; ++i)
			{
				text = "  " + text;
			}
			proceed = PutMessage(text);
		}
		else
		{
			proceed = true;
		}
	}
	private void s_setWindowRow()
	{
			//$(row)：次のメッセージウインドウの行数指定（6行を超える値が入った場合は3に指定）
			string[] st = currentParameter[0].Split(';');
			// An empty parameter leaves nextWinRow unchanged. Zero and negative values also fall
			// back to 3.
			if(st[0] != string.Empty)
			{
				int numRow = Int32.Parse(st[0]);
				if(numRow>0 && numRow<=6)
				{
					nextWinRow = numRow;
				}
				else
				{
					nextWinRow = 3;
				}
			}
			proceed = true;
	}
	private void s_setOppPartySecondMem()
	{
		PartyWork oppParty = GameCore.m_partyWork;
		int partyNum = oppParty._party_number;
		// Sets opponentNo only when the party has at least two members. If the second slot holds
		// NPC 9, it maps script ID 130, but only when a third member exists. Otherwise it maps
		// 129.
		if(partyNum == 1)
		{
			return;
		}
		else if(partyNum >= 2)
		{
			if(oppParty._tsuikajun[1]==9)
			{
				if(partyNum==2)
				{
					return;
				}
				else
				{
					opponentNo = ScriptIDToNPCIndex(130);
				}
			}
			else
			{
				opponentNo = ScriptIDToNPCIndex(129);
			}
		}
	}
	
	/// <summary>
	/// Loads the tab-separated staff list once on first use. The file is chosen by the language at
	/// that moment and then stays cached. It scans rows linearly for a first column equal to id. A
	/// leading '$' selects the small size and is stripped, for example "$Name" becomes "Name". If
	/// no row matches, it returns null with the large size.
	/// </summary>
	private static string get_staff_text(int id,out float size)
	{
		size = s_staff_text_size_l;
		if(s_staff_list==null)
		{
			string fname = (GameCore.m_userProfile.language == (int)LanguageID.Japanese) ? "etc/staff_list.csv" : "etc/staff_list_en.csv";
			s_staff_list = new CSVFile();
			s_staff_list.Read(Util.fopen(fname), '\t');
		}
		for(int i=0;i<s_staff_list.m_nrow;i++)
		{
			if(Util.IntParse(s_staff_list.m_cells[i][0])==id)
			{
				string ret = s_staff_list.m_cells[i][1];
				if(!string.IsNullOrEmpty(ret))
				{
					if(ret[0]=='$')
					{
						size = s_staff_text_size_s;
						ret = ret.Substring(1);
					}
				}
				return ret;
			}
		}
		return null;
	}
}
