/*
 * Runs the script commands for screen effects, map jumps, area-map sequences and item, money and
 * storage handling. Each command reads its arguments from currentParameter[0], usually split on
 * commas or on ';' then '$', and acts on GameCore's field, area map and party data. Commands that
 * take several frames use waitCounter or fadeState as a step counter. Such a command starts with
 * the counter at -1, leaves proceed false while it is still running, and puts the counter back to
 * -1 before setting proceed true. DispatchMisc maps command names to the item, money and utility
 * handlers and returns false for a name it does not handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// フィールド/戦闘スクリプト制御クラス
/// </summary>
public partial class ScriptDrive
{
	/// <summary> フィールドマップラスター強制調整 </summary>
	private void s_fieldRaster()
	{
		Vector4 param1 = Vector4.zero;
		Vector4 param2 = Vector4.zero;

		// Expects six comma-separated floats. The first three fill param1.x/y/z and the last three
		// fill param2.x/y/z, and both w components stay 0. For example "1,2,3,4,5,6" gives param1
		// (1,2,3,0) and param2 (4,5,6,0).
		string[] param = currentParameter[0].Split(new char[] { ',' });
		float[] work = new float[param.Length];
		// Each value that fails to parse is logged to the monitor and replaced with 0, so the
		// remaining values are still applied.
		if (float.TryParse(param[0], out work[0]))
		{
			param1.x = work[0];
		}
		else
		{
			mapObjMonitor.Write("param1が不正なので 0に書き換えました！");
			param1.x = 0f;
		}
		if (float.TryParse(param[1], out work[1]))
		{
			param1.y = work[1];
		}
		else
		{
			mapObjMonitor.Write("param2が不正なので 0に書き換えました！");
			param1.y = 0f;
		}
		if (float.TryParse(param[2], out work[2]))
		{
			param1.z = work[2];
		}
		else
		{
			mapObjMonitor.Write("param3が不正なので 0に書き換えました！");
			param1.z = 0f;
		}
		if (float.TryParse(param[3], out work[3]))
		{
			param2.x = work[3];
		}
		else
		{
			mapObjMonitor.Write("param4が不正なので 0に書き換えました！");
			param2.x = 0f;
		}
		if (float.TryParse(param[4], out work[4]))
		{
			param2.y = work[4];
		}
		else
		{
			mapObjMonitor.Write("param5が不正なので 0に書き換えました！");
			param2.y = 0f;
		}
		if (float.TryParse(param[5], out work[5]))
		{
			param2.z = work[5];
		}
		else
		{
			mapObjMonitor.Write("param6が不正なので 0に書き換えました！");
			param2.z = 0f;
		}
		GameCore.m_field.SetFieldRasterParam(param1, param2);

		this.proceed = true;
	}

	/// <summary> フィールドマップラスター強制調整を元に戻す </summary>
	private void s_fieldResetRaster()
	{
		GameCore.m_field.ResetFieldRaster();

		this.proceed = true;
	}

	/// <summary> 画面シェイク </summary>
	public void s_shake(bool stopFlag)
	{
        // The first value is the size, the second the direction, the third the repeat count and
        // the optional fourth the speed.
        string[] param = currentParameter[0].Split(new char[] { ',' });

		if (stopFlag)
		{
			// When stopFlag is set, the first value is overwritten with "stop" so the shake ends
			// whatever the script passed.
			param[0] = "stop";
		}

		// ToLower only affects the English keywords, so the Japanese aliases must match exactly.
		switch(param[0].ToLower())
		{
			case "stop":
				shakeSwitch = false;
				memoryMonitor.Write("shake : stop", Color.red, Color.yellow);
				break;
			default:
                string shakeValueString = String.Empty;
                int shakeValueInt = 0;
                string shakeWay = String.Empty;
                int direction = 0;
                int shakeCounterParam = 0;
                string param4 = String.Empty;
                int shakeIntervalParam = 1;

                if (param.Length >= 1)
                {
                    shakeValueString = param[0];

                    if (param.Length >= 2)
                    {
                        shakeWay = param[1];

                        // 繰り返し回数指定あり
                        if (param.Length >= 3)
                        {
                            // int.Parse throws on a count that is not a number.
                            shakeCounterParam = int.Parse(param[2]);

                            // 速度指定あり
                            if (param.Length == 4)
                            {
                                param4 = param[3];
                            }
                        }
                    }
                }

                //絶対値として扱う変数
                switch (shakeValueString.ToLower())
				{
					case "小":
					case "small":
						shakeValueInt = 5;
						break;
					case "中":
					case "medium":
						shakeValueInt = 10;
						break;
					case "大":
					case "large":
						shakeValueInt = 15;
						break;
					default:
						shakeValueInt = 5;
						break;
				}
                // Direction 0 is vertical, 1 is horizontal and 2 is both, and an unknown direction
                // falls back to vertical.
                switch (shakeWay.ToLower())
                {
                    case "上下":
                    case "updown":
                        direction = 0;
                        break;
                    case "左右":
                    case "leftright":
                        direction = 1;
                        break;
                    case "上下左右":
                    case "斜め":
                    case "all":
                        direction = 2;
                        break;
                    default:
                        direction = 0;
                        break;
                }
                // Maps the speed keyword to an interval of 1, 2 or 4, and an unknown or missing
                // speed gives 2. For example "large,leftright,3,slow" gives amplitude 15,
                // direction 1 and interval 4.
                switch (param4.ToLower())
                {
                    case "速い":
                    case "fast":
                        shakeIntervalParam = 1;
                        break;
                    case "普通":
                    case "normal":
                        shakeIntervalParam = 2;
                        break;
                    case "遅い":
                    case "slow":
                        shakeIntervalParam = 4;
                        break;
                    default:
                        shakeIntervalParam = 2;
                        break;
                }

                shakeSwitch = true;
                // Each repeat is 30 ticks, so a count of 3 gives shakeCounter 90.
                shakeCounter = shakeCounterParam * 30;

				// A missing or zero count stores -1 instead of 0.
				if (shakeCounter == 0)
				{
					shakeCounter = -1;
				}
				shakeDir = direction;
				shakeValue = shakeValueInt;
                shakeInterval = shakeIntervalParam;
				// Saves the camera's current position as the origin the shake works from.
				c_pos_org = Camera.main.transform.position;
				c_pos_cur = c_pos_org;

				memoryMonitor.Write("shake : 大きさ["+shakeValueString+"],方向["+shakeWay+"],回数["+ shakeCounterParam +"],速度["+param4+"]", Color.black, Color.yellow);
                break;
		}

		this.proceed = true;
	}

	/// <summary> フィールドモザイク有効 </summary>
	private void s_mosaic()
	{
		string[] param = currentParameter[0].Split(new char[] { ',' });
		float mosaicSize;

		// An empty or unparseable size falls back to 50.
		if (param[0]!=string.Empty)
		{
			if (float.TryParse(param[0], out mosaicSize))
			{
				// m_mosaic_param is static on Field, so the size is shared rather than stored on
				// the current field instance.
				Field.m_mosaic_param = mosaicSize;
			}
			else
			{
				Field.m_mosaic_param = 50f;
			}
		}
		else
		{
			Field.m_mosaic_param = 50f;
		}

        GameCore.m_field.m_is_field_mosaic = true;

		this.proceed = true;
	}

	/// <summary> フィールドモザイク解除 </summary>
	private void s_resetMosaic()
	{
		// Puts the size back to the same default of 50 that s_mosaic uses, and clears both mosaic
		// flags.
		Field.m_mosaic_param = 50f;
        GameCore.m_field.m_is_field_mosaic = false;
		GameCore.m_field.m_mosaic_flag = false;

		this.proceed = true;
	}

	/// <summary>
	/// エリアマップジャンプスクリプト
	/// </summary>
	public void s_areaJump()
	{
		string[] param = currentParameter[0].Split(new char[] { ',' });
		// Prefixes "16" to the hex argument. For example "0a" becomes "160a", which parses as
		// 0x160A, or 5642.
		param[0] = "16" + param[0];
		int best = int.Parse(param[0], System.Globalization.NumberStyles.HexNumber);

		GameCore.StartAreaMap(best);

		// The area map is started first, and the field state is then set to AREA_MAP_OPEN.
		GameCore.m_field.RestoreMapOut();
        GameCore.m_field.m_state = Field.State.AREA_MAP_OPEN;

        memoryMonitor.Write("areaJump : 0x" + param[0], Color.black, Color.yellow);
		proceed = true;
	}

	/// <summary>
	/// 視点をプレイヤーの足元に下げる
	/// </summary>
	public void s_downTarget()
	{
		int offsetY = 160;
		// Scrolls the view down by 160 pixels. The third argument is half of that, 80.
		GameCore.m_field.SetEventScroll(0, offsetY, offsetY / 2);
		this.proceed = true;
	}

	/// <summary> PPU main screen 変更 </summary>
	public void s_switchPPUmainScreen()
	{
		string[] param = currentParameter[0].Split(new char[] { ',' });
		// Substring(1) skips the first character, so "$13" parses as hex 13, which is 19. This
		// command does not set proceed.
		int powerdown = int.Parse(param[0].Substring(1), System.Globalization.NumberStyles.HexNumber);

		GameCore.m_field.SetEffectParam(powerdown);
	}

	/// <summary> PPU fix color 変更 </summary>
	public void s_switchPPUfixColor()
	{
		string[] param = currentParameter[0].Split(new char[] { ',' });
		int fixcolor = int.Parse(param[0].Substring(1), System.Globalization.NumberStyles.HexNumber);

		// Splits a 15-bit colour into three 5-bit channels. For example "$7C1F" gives r=31, g=0
		// and b=31.
		int r = (fixcolor & 0x001f);
		int g = (fixcolor & 0x03e0) >> 5;
		int b = (fixcolor & 0x7c00) >> 10;

		GameCore.m_field.SetEffectColor(r, g, b);
	}

	/// <summary> 先行入手品切り替え </summary>
	public void s_numChangeVanguard()
	{
		string floor = "d17b1c";
		int mapId = BgMap.GetFloorIndex(floor);

		Character player = GameCore.m_field.m_npc[0];
		// Sets m_inc_pc before the jump. s_resetIncPc clears it again.
		this.m_inc_pc = true;
		// Jumps to a fixed floor, keeps the player's current cell and faces direction 0.
		GameCore.m_field.MapJump(mapId, player.m_cell_x, player.m_cell_y, 0);
		this.memoryMonitor.Write("フロア " + floor + " に変わりました。");
		this.proceed = true;
	}

	/// <summary> 戦車唖然→戦闘まで </summary>
	public void s_tankRunInZweig()
	{
		// 戦闘システム起動
		s_eventBattle(123);
	}

	/// <summary> 戦車唖然→戦闘まで </summary>
	public void s_tankRunInWestForest()
	{
		// 戦闘システム起動
		s_eventBattle(124);
	}

	/// <summary> 戦車事件黒マップ遷移 </summary>
	public void s_blackMap()
	{
		string floor = "e01out";
		int mapId = BgMap.GetFloorIndex(floor);
		// Jumps to a fixed floor at cell (16,16) and faces direction 0.
		GameCore.m_field.MapJump(mapId, 16, 16, 0);
		this.memoryMonitor.Write("フロア " + floor + " に変わりました。");
		this.proceed = true;
	}

	/// <summary> マップ 青赤世界 loopCollision 00 (明暗) </summary>
	private void s_loopCollision00()
	{
		Field f = GameCore.m_field;
		int mapId = GameCore.m_partyWork._hero_map_id;
		Character m_player = f.m_npc[0];

		// Step -1 decides the path. On a black map it jumps and fades in at once. Otherwise it
		// fades out, and step 1 waits for the fade to finish before jumping. Step 2 waits for the
		// fade-in, then resets to -1 and proceeds.
		switch (waitCounter)
		{
			case -1: // init
				if (f.m_black_map)
				{					// 赤世界
					// Moves the player to column 3 in the same row and keeps their facing.
					// m_black_map is cleared after every jump.
					f.MapJump(mapId, 3, m_player.m_cell_y, m_player.m_dir);
					f.m_black_map = false;
					GS.FadeIn(20);
					waitCounter = 2;
					proceed = false;
				}
				else
				{					// キャメロット
					GS.FadeOut(20);
					waitCounter = 1;
					proceed = false;
				}
				break;
			case 1: // FadeOut
				if (GS.FadeIsEnd())
				{
					f.MapJump(mapId, 3, m_player.m_cell_y, m_player.m_dir);
					f.m_black_map = false;
					GS.FadeIn(20);
					waitCounter = 2;
					proceed = false;
				}
				else
				{
					proceed = false;
				}
				break;
			case 2: // FadeIn
				if (GS.FadeIsEnd())
				{
					waitCounter = -1;
					proceed = true;
				}
				else
				{
					proceed = false;
				}
				break;
		}
	}

	/// <summary> マップ 青赤世界 loopCollision 01 (画面白フラッシュ) </summary>
	private void s_loopCollision01()
	{
		Field f = GameCore.m_field;
		int mapId = GameCore.m_partyWork._hero_map_id;
		Character m_player = f.m_npc[0];

		switch (waitCounter)
		{
			case -1: // init
				// Follows the same step pattern as s_loopCollision00, but moves the player to row
				// 60 in the same column and uses white fades.
				if (f.m_black_map)
				{					// 赤世界
					f.MapJump(mapId, m_player.m_cell_x, 60, m_player.m_dir);
					f.m_black_map = false;
					GS.FadeIn(20);
					waitCounter = 2;
					proceed = false;
				}
				else
				{					// キャメロット
					GS.FadeOut_White(20);
					waitCounter = 1;
					proceed = false;
				}
				break;
			case 1: // FadeOut
				if (GS.FadeIsEnd())
				{
					f.MapJump(mapId, m_player.m_cell_x, 60, m_player.m_dir);
					f.m_black_map = false;
					GS.FadeIn_White(20);
					waitCounter = 2;
					proceed = false;
				}
				else
				{
					proceed = false;
				}
				break;
			case 2: // FadeIn
				if (GS.FadeIsEnd())
				{
					waitCounter = -1;
					proceed = true;
				}
				else
				{
					proceed = false;
				}
				break;
		}
	}

	/// <summary> エリアマップジャンプスクリプト </summary>
	private void s_autoAreaMapJump()
	{
		// Step -1 fades out. Step 0 waits for the fade, then opens the area map. Steps 1 to 59
		// only count up through the default branch. Step 60 applies the area entry chosen by
		// workMem[1].
		switch (waitCounter)
		{
			case -1:
				GS.FadeOut(20);
				waitCounter = 0;
                this.proceed = false;
				break;
			case 0:
				if (GS.FadeIsEnd())
				{
					int bestIndex1 = data.workMem[0];
					// workMem[0] is formatted as two hex digits with "16" in front. For example 10
					// becomes "0a", then "160a", which is 0x160A.
					string best = bestIndex1.ToString("x2");
					best = "16" + best;
					int best2 = this.HexStringToInt(best);
					GameCore.m_areamp.OpenAreaMap(best2);
                    GameCore.m_field.m_state = Field.State.AREA_MAP_OPEN;
                    // areaMapControl stays true while the area map is open and is cleared at step
                    // 60.
                    this.areaMapControl = true;

					this.memoryMonitor.Write("autoAreaJump : 0x" + best, Color.black, Color.yellow);
					this.waitCounter = 1;
					this.proceed = false;
				}
				else
				{
					waitCounter = 0;
					proceed = false;
				}
				break;
			case 60:
				int parameter = data.workMem[1];
				AreaMap am = GameCore.m_areamp;
				AreaMap.AreaData a = AreaMap.GetAreaData(am.m_area_no, parameter);
				// The high byte of m_event selects the kind of event. For example 0x1105 gives
				// area 17, and the low byte 5 picks the global jump info. Any other high byte
				// sends the whole value to EventSet.
				int area = a.m_event >> 8;
				if (area == 17)
				{
					am.m_ji = GameCore.m_field.m_map_info.GetGlobalJumpInfo(a.m_event & 0xff);
				}
				else
				{
					// eventCall is cleared on the script drive before EventSet queues the new
					// event.
					GameCore.m_scriptDrive.eventCall = false;
					GameCore.EventSet(a.m_event, 0);
				}
				GameCore.CloseAreaMap();
				this.areaMapControl = false;
				waitCounter = -1;
				this.proceed = true;
				break;
			default:
				waitCounter++;
				proceed = false;
				break;
		}
	}

	/// <summary> マップ色変化 </summary>
	private void s_changeObjColor()
	{
		int r;
		int g;
		int b;

		int rparam = 0;
		int gparam = 0;
		int bparam = 0;
		int count = 0;
        string is_chroma = string.Empty;

        string[] param = currentParameter[0].Split(new char[] { ',' });

		if (param.Length < 1)
		{
			this.proceed = true;
			return;
		}

		Field f = GameCore.m_field;
		switch (this.fadeState)
		{
			case FadeState.Init:
				if (int.TryParse(param[0], out r))
				{
					rparam = r;
				}
				if (int.TryParse(param[1], out g))
				{
					gparam = g;
				}
				if (int.TryParse(param[2], out b))
				{
					bparam = b;
				}

				count = int.Parse(param[3]);

                is_chroma = param[4];

				f.SetChangeObjColor(rparam, gparam, bparam, count, is_chroma);
				this.fadeState = FadeState.FadeOutWait;
				this.proceed = false;
				break;
			case FadeState.FadeOutWait:
				if (f.IsFadeObjEnd())
				{
					this.fadeState = FadeState.Init;
					this.proceed = true;
					return;
				}
				this.proceed = false;
				break;
		}
	}

	/// <summary> マップ色を変更前に戻す </summary>
	private void s_resetObjColor()
	{
		int count = 0;
        string is_chroma = string.Empty;

        string[] param = currentParameter[0].Split(new char[] { ',' });

		if (param.Length < 1)
		{
			this.proceed = true;
			return;
		}

		Field f = GameCore.m_field;
		switch (this.fadeState)
		{
			case FadeState.Init:
				count = int.Parse(param[0]);
                is_chroma = param[1];

                f.ResetChangeObjColor(count, is_chroma);
				this.fadeState = FadeState.FadeInWait;
				this.proceed = false;
				break;
			case FadeState.FadeInWait:
				if (f.IsFadeObjEnd())
				{
					this.fadeState = FadeState.Init;
					this.proceed = true;
					return;
				}
				this.proceed = false;
				break;
		}
	}

	/// <summary> 強制移動中フィールドマップ </summary>
	private void s_forcedMovement()
	{
		// workMem[0] is the area to open and workMem[1] picks the route. The area data is looked
		// up again on every call.
		int bestIndex1 = data.workMem[0];
		int parameter = data.workMem[1];
		AreaMap am = GameCore.m_areamp;
		AreaMap.AreaData a = AreaMap.GetAreaData(am.m_area_no, parameter);

		switch (waitCounter)
		{
			case -1:
				GS.FadeOut(20);
				waitCounter = 0;
                this.proceed = false;
				break;
			case 0:
				if (GS.FadeIsEnd())
				{
					string best = bestIndex1.ToString("x2");
					best = "16" + best;
					int best2 = this.HexStringToInt(best);
					GameCore.m_areamp.OpenAreaMap(best2);
                    GameCore.m_field.m_state = Field.State.AREA_MAP_OPEN;
                    this.areaMapControl = true;

					this.memoryMonitor.Write("forcedMovement : 0x" + best, Color.black, Color.yellow);
					waitCounter = 1;
					proceed = false;
				}
				else
				{
					waitCounter = 0;
					proceed = false;
				}
				break;
			case 1:
				// Route 1 runs from (560,86) to (519,250) and route 2 runs the other way. Any
				// other value puts both ends at (0,0).
				switch (parameter)
				{
					case 1:
						this.s_x = 560f;
						this.s_y = 86f;
						this.e_x = 519f;
						this.e_y = 250f;
						break;
					case 2:
						this.s_x = 519f;
						this.s_y = 250f;
						this.e_x = 560f;
						this.e_y = 86f;
						break;
					default:
						this.s_x = this.s_y = this.e_x = this.e_y = 0;
						break;
				}
				this.c_x = this.s_x;
				this.c_y = this.s_y;
				// Steps 2 to 31 fall through to the default branch, which draws the cursor at the
				// start point, so it waits there for 30 calls.
				waitCounter++;
				proceed = false;
				break;
			case 32:
                // Mathf.Lerp clamps t to the range 0 to 1. Once frameCount reaches 30 the cursor
                // stays on the end point while it waits for UpperMessageOffset.
                float x = Mathf.Lerp(s_x, e_x, frameCount / 30f);
                float y = Mathf.Lerp(s_y, e_y, frameCount / 30f);
                if (am.m_cursor != null)
                {
					am.m_cursor.Draw((float)(int)x, (float)(int)y);
                }

                // frameCount advances once per call. Step 33 is reached when it reaches
                // UpperMessageOffset, and frameCount is then reset.
                if (frameCount >= UpperMessageOffset)
                {
                    waitCounter = 33;
                    frameCount = 0;
                    proceed = false;
                }
                else
                {
                    waitCounter = 32;
                    frameCount++;
                    proceed = false;
                }

                // Once the cursor has arrived, the area name is drawn 40 pixels left of and 30
                // pixels above the end point. It is drawn once in white, plus four black copies
                // offset by one pixel.
                if (frameCount >= 30)
                {
					areaMapNameControl = true;
					// The name id is offset by 1 when it is looked up in text table 2.
					string c = MenuListText.GetText(2, a.m_name_id+1, -1);	// area_mapj.mes
					int ofsX = -40;
					int ofsY = -30;
					GS.DrawString(c, (int)e_x + ofsX, (int)e_y + ofsY, 0, (Color32)Color.white, GS.FontEffect.NONE);
					GS.DrawString(c, (int)e_x - 1 + ofsX, (int)e_y - 1 + ofsY, 0, (Color32)Color.black, GS.FontEffect.NONE);
					GS.DrawString(c, (int)e_x + 1 + ofsX, (int)e_y + 1 + ofsY, 0, (Color32)Color.black, GS.FontEffect.NONE);
					GS.DrawString(c, (int)e_x - 1 + ofsX, (int)e_y + ofsY, 0, (Color32)Color.black, GS.FontEffect.NONE);
					GS.DrawString(c, (int)e_x + ofsX, (int)e_y + 1 + ofsY, 0, (Color32)Color.black, GS.FontEffect.NONE);
                }
                break;
			case 33:
				// Applies the area event in the same way as step 60 of s_autoAreaMapJump, then
				// closes the area map.
				int area = a.m_event >> 8;
				if (area == 17)
				{
					am.m_ji = GameCore.m_field.m_map_info.GetGlobalJumpInfo(a.m_event & 0xff);
				}
				else
				{
					GameCore.m_scriptDrive.eventCall = false;
					GameCore.EventSet(a.m_event, 0);
				}
				GameCore.CloseAreaMap();

				this.waitCounter = 34;
				this.proceed = false;
				break;
            case 34:
                // Waits for any running fade before it clears the area-map flags and returns
                // control to the script.
                if (GS.FadeIsEnd())
                {
                    this.areaMapControl = false;
					areaMapNameControl = false;
					this.waitCounter = -1;
                    this.proceed = true;
                }
                else
                {
                    this.waitCounter = 34;
                    this.proceed = false;
                }
                break; 
            default:
				if (am.m_cursor != null)
				{
					am.m_cursor.Draw((float)(int)c_x, (float)(int)c_y);
				}
				this.waitCounter++;
				this.proceed = false;
				break;
		}
	}

	/// <summary> フィールドマップ出入口を閉じる </summary>
	private void s_closeEntrance()
	{
		// Calls FieldSpecial with all zeros and an empty string.
		GameCore.FieldSpecial(0, 0, 0, 0, string.Empty);
		this.proceed = true;
	}

	/// <summary> 画面を縞状にフェードアウトする </summary>
	private void s_stripeScreenFadeOut()
	{
		this.proceed = false;

		// The first call starts the stripe fade and sets the counter to 30. Each later call counts
		// down by one, and proceed becomes true when the counter reaches -1, which takes 31 more
		// calls.
		if (this.waitCounter == -1)
		{
			Field.StripeFadeEvent.Init();
			this.waitCounter = 30;
		}
		else
		{
			this.waitCounter--;
			if (this.waitCounter == -1)
			{
				this.proceed = true;
			}
		}
	}

	/// <summary> 流れ星 </summary>
	private void s_shootingStar()
	{
		this.proceed = false;

		if (this.waitCounter == -1)
		{
			// The first call opens the world map and hands control to the area map. Later calls
			// are timed by the counter, which increases after every call.
			GameCore.m_areamp.OpenWorldMap();
			GameCore.m_field.m_state = Field.State.AREA_MAP;
			GameCore.m_scriptDrive.areaMapControl = true;
			waitCounter = 0;
		}
		else
		{
			switch (this.waitCounter)
			{
				// At count 0 it plays sky animation 4 and fades in. At 120 it starts a 60-frame
				// rectangle fade-out, and at 180 it closes the map and proceeds.
				case 0:
					GameCore.m_areamp.m_sky_anim_no = 4;
					GameCore.m_areamp.m_sky.Play(4);
					GS.FadeIn(20);
					break;
				case 120:
					GS.TransitionSetRect(60, GS.TransitionMode.RECT_FADE_OUT);
					break;
				case 180:
					GameCore.m_areamp.Term();
					GameCore.m_field.m_state = Field.State.NORMAL;
					GameCore.m_scriptDrive.areaMapControl = false;
					this.proceed = true;
					break;
			}
			this.waitCounter++;
		}
	}

	/// <summary> ラストボス出現（フェードイン） </summary>
	private void s_appearLastBoss()
	{
		this.proceed = false;
		// NPC 1 is made visible but fully transparent, then its alpha rises by 1/30 per call. It
		// becomes opaque on the 30th call, which is when the command finishes.
		Character npc = GameCore.GetNpc(1);

		if (this.waitCounter == -1)
		{
			this.waitCounter = 0;
			npc.m_hide = false;
			npc.SetAlpha(0f);
		}
		else
		{
			this.waitCounter++;
			npc.SetAlpha(this.waitCounter / 30f);

			if (this.waitCounter == 30)
			{
				this.waitCounter = -1;
				this.proceed = true;
			}
		}
	}

	/// <summary> プログラムカウンタを進めるフラグを解除する </summary>
	private void s_resetIncPc()
	{
		this.m_inc_pc = false;
		this.proceed = true;
	}

	/// <summary> フィールドマップアウトの有効無効 </summary>
	private void s_setMOUT()
	{
		string[] param = currentParameter[0].Split(new char[] { ',' });
        int nbit = 0;
        bool mintOutEnable = true;

        // Each direction is one bit: up is 1, down is 2, left is 4 and right is 8. An unknown
        // direction leaves nbit at 0, and the command then ends without changes.
        switch (param[0].ToLower())
		{
			case "up" :
				nbit |= 1;
				break;
            case "down":
				nbit |= 2;
				break;
            case "left":
				nbit |= 4;
				break;
            case "right":
				nbit |= 8;
				break;
			default:
				break;
		}

		if (nbit == 0)
		{
			this.proceed = true;
			return;
		}

        // A second value of "off" sets the bit in m_mout_unavailable, and any other value clears
        // it. For example "left,off" sets bit 4. A second value is required.
        switch (param[1].ToLower())
        {
            case "off":
				mintOutEnable = false;
                break;
            default:
                break;
        }

		if (mintOutEnable)
		{
			GameCore.m_field.m_mout_unavailable = GameCore.m_field.m_mout_unavailable & (~nbit);
		}
		else
		{
			GameCore.m_field.m_mout_unavailable = GameCore.m_field.m_mout_unavailable | (nbit);
		}

		this.proceed = true;
	}

	/// <summary> ストライプスクリーンからフェードへの移行ウェイトを設定する </summary>
	private void s_setFadeDelay()
	{
		this.proceed = true;
	}

	/// <summary>
	/// 汎用系統スクリプトエントリ
	/// </summary>
	private bool DispatchMisc(string cmd)
	{
		// Returns false for a command name not listed here, so the caller can tell the name was
		// not handled.
		bool IsSuccess = true;
		switch (cmd)
		{
			// 全員のHPを最大値まで回復
			case ("healAll"):
				s_healAll();
				break;
			// 指定値以上のお金を持っていたら2パラメータ後にジャンプ
			case ("checkMoney"):
				s_checkMoney();
				break;
			// 指定したアイテムを持っていたら次のラベルにジャンプ
			case ("checkInventory"):
				// The "checkInventory" name goes to s_fix_checkInventory, which checks both the
				// backpack and the party's equipment.
				s_fix_checkInventory();
				break;
			// お金を使う
			case ("pay"):
				s_pay();
				break;
			// 宿代を払う
			case ("innPay"):
				s_innPay();
				break;
			// 倉庫に入れる
			case ("putWareHouse"):
				s_putWareHouse();
				break;
			// 倉庫から出す
			case ("getWareHouse"):
				s_getWareHouse();
				break;
			// 持ち物装備品を倉庫に送る
			case ("sendWareHouse"):
				s_sendWareHouse();
				break;
			// 装備品を消す
			case ("eraseEquipment"):
				s_eraseEquipment();
				break;
			// 指定した品物を一つ消費する。持っていなければすぐ終わる
			case ("delInventory"):
				s_delInventory();
				break;
			// 所持品を消す
			case ("eraseInventory"):
				s_eraseInventory();
				break;
			// 指定したキャラの装備品をすべて外す
			case ("unequip"):
				s_unEquip();
				break;
			// アイテム取得
			case ("getItem"):
				s_getItem();
				break;
			// アイテムをワークにセット
			case ("setItem"):
				s_setItem();
				break;
			// アイテム追加
			case ("addItem"):
				s_addItem();
				break;
			// random #loc work_
			case ("random"):
				s_random();
				break;
			// money2work $xx
			case ("getMoney"):
				s_getMoney();
				break;
			// 所持金をワークメモリに格納する
			case ("setMoneyToWork"):
				s_setMoneyToWork();
				break;
			// ランダムフラグを設定する
			case ("setRandomFlag"):
				s_setRandomFlag();
				break;
            // 記録フラグを設定する
            case ("setRecordFlag"):
                s_setRecordFlag();
                break;
            // 何かキーを押されるのを待つ
			case ("waitAnyKey"):
				s_waitAnyKey();
				break;
			// トーナメントの表を表示する。
			case ("tournamentTable"):
				s_tournamentTable();
				break;
			// トーナメントの初期化。
			case ("tournamentInitialize"):
				s_tournamentInitialize();
				break;
			// トーナメント終了
			case ("tournamentEnd"):
				s_tournamentEnd();
				break;
            // 実績解除
            case ("unlockAchievement"):
                s_unlockAchievement();
                break;
            case ("checkRichPresence"):
                s_checkRichPresence();
                break;
            // デバッグメニュー削除
            case ("hideDebugMenu"):
                s_showDebugMenu(false);
                break;
            // デバッグメニューを削除→先頭から作り直し
            case ("topDebugMenu"):
                s_topDebugMenu();
                break;
            // デバッグメニューを表示
            case ("showDebugMenu"):
                s_showDebugMenu(true);
                break;
            // イベント戦闘対応
            case ("setNonFadeEventBattle"):
                s_setNonFadeEventBattle();
                break;
            //EvMesSelect: 選択肢コマンド
            case ("labelSelect"):
                s_labelSelect();
                break;
            //ConbatMenu: 戦闘メニュー追加
            case ("combatMenu"):
                s_combatMenu();
                break;

			default:
				IsSuccess = false;
				break;
		}

		return IsSuccess;
	}

	/// <summary>
	/// 0～255の範囲のランダムな値を指定したワークメモリに格納する
	/// </summary>
	private void s_random()
	{
		var strMemory = string.Empty;
		var param = currentParameter[0].Split(new char[] { ';' });
		// Takes the two characters after '$' in the text before ';' as a hex work index. For
		// example "$1f" gives index 31.
		param = param[0].Split(new char[] { '$' });
		var workIndex = param[1].Substring(0, 2);
		var workNum = this.HexStringToInt(workIndex);

		// バッファインデックスチェック
		if (workNum < 0)
		{
			strMemory = "random index error [" + workIndex + "]:";
			memoryMonitor.Write(strMemory, new Color(1f, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
		}
		else
		{
			float rand = UnityEngine.Random.value;
			// UnityEngine.Random.value is in the range 0 to 1, so the stored value is 0 to 255,
			// and 255 only when the value is exactly 1.
			data.workMem[workNum] = (int)(rand * 255f);
		}

		// モニタ
		strMemory = "random into work[" + workNum + "]:" + data.workMem[workNum];
		memoryMonitor.Write(strMemory, new Color(1f, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.SetFocusLastWritten();

		proceed = true;
	}

	/// <summary>
	/// 0から15の間でランダムの値を格納する。
	/// 引数として乱数の範囲を指定できる。
	/// </summary>
	private void s_setRandomFlag()
	{
		var strMemory = string.Empty;
		var param = currentParameter[0].Split(new char[] { ',' });
		// The first value is a flag name, which IndexOfFlagName turns into an index into
		// _flag_tbl.
		int flagIndex = data.IndexOfFlagName(param[0]);
			// 引数が2つあった。(0番目は flag_tbl のインデックス.)
			if (1 < param.Length)
			{
				if (flagIndex < 0 || data.workMem.Length < flagIndex)
				{
					// バッファインデックスチェック
					strMemory = "random index error [" + flagIndex + "]:";
					memoryMonitor.Write(strMemory, new Color(1f, 0.7f, 0.8f), new Color(0.9f, 0.2f, 0.2f, 0.5f));
				}
				else
				{
					// With a range, both bounds are hex and the third value is required. The upper
					// bound is raised by one so that it is included. For example "0a,0f" gives
					// Rand(10,16), which yields 10 to 15.
					int min = HexStringToInt(param[1]);
					int max = HexStringToInt(param[2]);
					// 範囲指定があれば、その範囲でランダムに格納する。
					GameCore.m_partyWork._flag_tbl[flagIndex] = Sys.Rand(min, max + 1);	//うしろの数を含まない
				}
			}
			else
			{	// 引数が1つしかなければ、0～15(0x0f)の乱数。上限の数を含まない乱数生成なため、16を指定すれば0～15になる。
				int moji = Sys.Rand(0x00, 0x010);
				GameCore.m_partyWork._flag_tbl[flagIndex] = moji;
			}
			// モニタ
			strMemory = "random into flag[" + flagIndex + "]:" + GameCore.m_partyWork._flag_tbl[flagIndex];
			memoryMonitor.Write(strMemory, new Color(1f, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
			memoryMonitor.SetFocusLastWritten();
		proceed = true;
	}

	private void s_checkMoney()
	{
		var m = string.Empty;
		var ret = false;

		// The amount is two work bytes, low byte first. For example workMem[1]=0x10 and
		// workMem[2]=0x27 give 16 + 39*256 = 10000.
		int money = data.workMem[1];
		money += data.workMem[2] * 256;

		ret = (GameCore.m_partyWork._party_money >= money);
		m = "money[" + GameCore.m_partyWork._party_money + "] - " + money + " =  " + ret;

		memoryMonitor.Write(m, new Color(1f, 0.9f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.SetFocusLastWritten();

		// When there is not enough money, programCounter is advanced once more, which skips the
		// instruction after this one.
		if (!ret)
		{
			programCounter++;
		}

		// ワークメモリ演算で、次のラベルが影響を受ける事がある場合は、変数値を無視してGotoする
		nextLabelisGoto = true;
		proceed = true;
	}

	/// <summary>
	/// 指定した品物を手荷物とパーティの装備から探し、持っていたら次のラベルへジャンプする。
	/// </summary>
	private void s_fix_checkInventory()
	{
		var param = currentParameter[0].Split(new char[] { ';' });
		param = param[0].Split(new char[] { '$' });
		// The item id is the two hex digits after '$'.
		var itm = param[1].Substring(0, 2);
		int itemIndex = this.HexStringToInt(itm);

		PartyWork p = GameCore.m_partyWork;
        // Check Bag
        if (p.has_item_by_back_pack(itemIndex))
        {
            this.proceed = true;
			this.nextLabelisGoto = true;
            return;
        }

		// Check Character Equipment
		if (p.has_item_any_party_member(itemIndex))
		{
			this.proceed = true;
			this.nextLabelisGoto = true;
			return;
		}

		// Only the item-not-found case advances programCounter by one.
		this.programCounter++;
		this.nextLabelisGoto = true;
		this.proceed = true;
	}

	/// <summary>
	/// 冒険中の持ち物全てをストックへ送る。ストックへ送った物による重量超過は起きないので注意。
	/// </summary>
	private void s_putWareHouse()
	{
		// A value of -1 marks an empty equipment slot or the end of the backpack list.
		int empty = -1;

		// Everything is first collected into a list with one entry per item, and stored only after
		// all sources have been emptied.
		System.Collections.Generic.List<int> tempStock = new System.Collections.Generic.List<int>();

		PartyWork p_work = GameCore.m_partyWork;

		// 先頭キャラのIDを取得
		int characterId = p_work._tsuikajun[0];
		// 特定キャラの装備データを取得
		PlayerWork character = GameCore.m_playerWork[characterId];
		if (character._weapon0 != empty)
		{
			tempStock.Add(character._weapon0);
			character._weapon0 = empty;
		}

		if (character._weapon1 != empty)
		{
			tempStock.Add(character._weapon1);
			character._weapon1 = empty;
		}

		if (character._weapon2 != empty)
		{
			tempStock.Add(character._weapon2);
			character._weapon2 = empty;
		}

		if (character._weapon3 != empty)
		{
			tempStock.Add(character._weapon3);
			character._weapon3 = empty;
		}

		if (character._armor0 != empty)
		{
			tempStock.Add(character._armor0);
			character._armor0 = empty;
		}

		if (character._armor1 != empty)
		{
			tempStock.Add(character._armor1);
			character._armor1 = empty;
		}

		if (character._armor2 != empty)
		{
			tempStock.Add(character._armor2);
			character._armor2 = empty;
		}

		if (character._armor3 != empty)
		{
			tempStock.Add(character._armor3);
			character._armor3 = empty;
		}

		for (int i = 0; i < p_work._party_item_syurui.Length; i++)
		{
			if (p_work._party_item_syurui[i] == -1)
			{
				break;
			}
			// A slot with a count of 3 adds three separate entries, so each item is stored on its
			// own.
			for (int j = 0; j < p_work._party_item_kazu[i]; j++)
			{
				tempStock.Add(p_work._party_item_syurui[i]);
			}
			// バックパックが決められた重量を超えた場合があるので、一思いに空にする
			p_work._party_item_syurui[i] = -1;
			p_work._party_item_kazu[i] = 0;
		}

		for (int i = 0; i < tempStock.Count; i++)
		{
			p_work.add_item_to_kat_stock(tempStock[i]);
		}

		proceed = true;
	}

	/// <summary>
	/// 倉庫から冒険中の持ち物へと全てを取り出す。
	/// </summary>
	private void s_getWareHouse()
	{
		// The stock array is indexed by item id and holds a count for each id. Every unit is added
		// to the backpack one at a time, the add result is ignored, and the count is then set to
		// 0.
		int[] strItm = GameCore.m_partyWork._kat_stock_item;
		for (int i = 0; i < strItm.Length; i++)
		{
			if (strItm[i] == 0)
			{
				continue;
			}
			// 倉庫から持ち物に持ち込む重量は計算しない
			for (int j = 0; j < strItm[i]; j++)
			{
				GameCore.m_partyWork.add_item_to_backpack(i);
			}
			strItm[i] = 0;
		}

		proceed = true;
	}

	/// <summary>
	/// ワークメモリで指定したアイテムを指定した個数だけ倉庫に送る。
	/// </summary>
	private void s_sendWareHouse()
	{
		int itemType = 0;
		int itemCount = 0;
		PartyWork p_work = GameCore.m_partyWork;
		// workMem[0] is the item id and workMem[1] is the count. A count of 0 or less adds
		// nothing.
		itemType = data.workMem[0];
		itemCount = data.workMem[1];
		for (int i = 0; i < itemCount; i++)
		{
			p_work.add_item_to_stock(itemType);
		}

		proceed = true;
	}

	/// <summary>
	/// 特定キャラが装備している装備を削除する。（例：固有装備は、イベント終了時には必ず削除されている必要あり。）
	/// </summary>
	private void s_eraseEquipment()
	{
		var param = currentParameter[0].Split(new char[] { ';' });
		param = param[0].Split(new char[] { '$' });
		var itm = param[1].Substring(0, 2);
		int itemIndex = this.HexStringToInt(itm);

		PartyWork p = GameCore.m_partyWork;
		// Erases the item only if some party member has it.
		if (p.has_item_any_party_member(itemIndex))
		{
			p.erase_equipment(itemIndex);
		}

		proceed = true;
	}

	/// <summary>
	/// 所持品から指定した品物を一つ消費させ、なければすぐ次の命令に進む
	/// </summary>
	private void s_delInventory()
	{
		var param = currentParameter[0].Split(new char[] { ';' });
		param = param[0].Split(new char[] { '$' });
		var itm = param[1].Substring(0, 2);
		int itemIndex = this.HexStringToInt(itm);
		PartyWork p = GameCore.m_partyWork;
        // 優先順位1. 手荷物から消す。
        if (p.has_item_by_back_pack(itemIndex))
        {
            p.use_item(itemIndex);
            this.proceed = true;
            return;
        }
		
		// 優先順位2. 各キャラの装備から消す。
		if (p.has_item_any_party_member(itemIndex))
		{
			int characterId = p.get_ID_has_item_any_party_member(itemIndex);

			// A character id of -1 means no holder was found, and the command then ends without
			// changes.
			if (characterId != -1)
			{
				PlayerWork character = GameCore.m_playerWork[characterId];
				character.delEquipment(itemIndex);
				this.proceed = true;
				return;
			}
		}

		this.proceed = true;
	}

	/// <summary>
	/// 指定したアイテムを所持品から削除する。
	/// </summary>
	private void s_eraseInventory()
	{
		var param = currentParameter[0].Split(new char[] { ';' });
		param = param[0].Split(new char[] { '$' });
		var itm = param[1].Substring(0, 2);
		int itemIndex = this.HexStringToInt(itm);
		
		PartyWork p = GameCore.m_partyWork;
			
		// 手荷物から消す。
		if (p.has_item_by_back_pack(itemIndex))
		{
			// Only the backpack is searched, so an equipped copy is kept.
			p.erase_item(itemIndex);
		}

		this.proceed = true;
	}

	/// <summary>
	/// 特定キャラの装備品全てを外す
	/// </summary>
	private void s_unEquip()
	{
		var param = currentParameter[0].Split(new char[] { ';' });
		param = param[0].Split(new char[] { '$' });
		var itm = param[1].Substring(0, 2);
		// The two hex digits after '$' are passed as they are to take_off_all_equipment.
		int itemIndex = this.HexStringToInt(itm);

		PartyWork p = GameCore.m_partyWork;

		p.take_off_all_equipment(itemIndex);

		proceed = true;
	}

	/// <summary>
	/// 指定したアイテムを持っているのかどうか
	/// </summary>
	private void s_checkInventory()
	{
		var strMemory = string.Empty;
		var param = currentParameter[0].Split(new char[] { ';' });
		param = param[0].Split(new char[] { '$' });
		var itm = param[1].Substring(0, 2);
		int itemIndex = this.HexStringToInt(itm);

		bool have = false;
		// Looks at the first 32 backpack slots and counts a match only when its amount is above 0.
		for (int i = 0; i < 32; i++)
		{
			if (GameCore.m_partyWork._party_item_syurui[i] == itemIndex
				&& GameCore.m_partyWork._party_item_kazu[i] > 0)
			{
				have = true;
				break;
			}
		}
        string itemName;
        // Uses column 0 of the name table when language is 0, and column 1 for any other language.
        if (GameCore.m_userProfile.language == 0)
            itemName = data.itemName[itemIndex, 0];
        else
            itemName = data.itemName[itemIndex, 1];
        strMemory = "item[" + itemIndex + "]=" + itemName + (have ? " 持ってる" : "持ってない");

		memoryMonitor.Write(strMemory, new Color(1f, 0.9f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
		memoryMonitor.SetFocusLastWritten();

		// When the item is not held, one instruction is skipped, as in s_checkMoney.
		if (!have)
		{
			programCounter++;
		}

		// ワークメモリ演算で、次のラベルが影響を受ける事がある場合は、変数値を無視してGotoする
		nextLabelisGoto = true;
		proceed = true;
	}

	/// <summary>
	/// ワークメモリで指定したアイテムを手荷物に加える。
	/// 入らなかった場合は結果に応じてプログラムカウンタを進める。
	/// </summary>
	private void s_getItem()
	{
		var strMemory = string.Empty;
		int ret = 0;
		var param = currentParameter[0].Split(new char[] { ';' });
		param = param[0].Split(new char[] { '$' });
		var itm = param[1].Substring(0, 2);
		int workNum = this.HexStringToInt(itm);

		if (workNum < 0)
		{
			Debug.Log("ワークメモリインデックスエラー:" + itm);
		}
		else
		{
			// The digits after '$' select a work slot, and that slot holds the item id. For
			// example "$03" adds the item whose id is in workMem[3].
			var itemIndex = data.workMem[workNum];

			// A result of 1 skips one instruction, and 2 skips two. Success and any other result
			// skip none.
			switch (GameCore.m_partyWork.add_item_to_backpack(itemIndex))
			{
				case 0:
					strMemory = "get new item[" + itemIndex + "]";
					memoryMonitor.Write(strMemory, new Color(1f, 0.9f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
					break;
				case 1:
					ret = 1;
					strMemory = "get item [" + itemIndex + "] But capa over";
					memoryMonitor.Write(strMemory, new Color(1f, 0.6f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
					break;
				case 2:
					ret = 2;
					strMemory = "get item [" + itemIndex + "] But over 99";
					memoryMonitor.Write(strMemory, new Color(1f, 0.6f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
					break;
				default:
					strMemory = "item no error [" + itemIndex + "]";
					memoryMonitor.Write(strMemory, new Color(1f, 0.9f, 0.6f), new Color(0.2f, 0.2f, 0.2f, 0.5f));
					break;
			}
		}

		memoryMonitor.SetFocusLastWritten();
		programCounter += ret;
		nextLabelisGoto = true;
		proceed = true;
	}

	/// <summary>
	/// カンマ区切りの数値をワークメモリの先頭から格納する。
	/// </summary>
	private void s_setItem()
	{
		var param = currentParameter[0].Split(new char[] { ';' });
		// Values are decimal and are written from workMem[0] onward. For example "5,12,3" sets
		// slots 0, 1 and 2. Convert.ToInt32 throws on a value that is not a number.
		param = param[0].Split(new char[] { ',' });
		int workIndex = 0;

		for (int i = 0, total = param.Length; i < total; i++)
		{
			data.workMem[workIndex + i] = Convert.ToInt32(param[i]);
		}

		proceed = true;
	}

	/// <summary>
	/// 指定したアイテムを1個持ち物に加える。
	/// </summary>
	private void s_addItem()
	{
		var param = currentParameter[0].Split(new char[] { ';' });
		param = param[0].Split(new char[] { '$' });
		var itm = param[1].Substring(0, 2);
		// Unlike s_getItem, the hex digits are the item id itself rather than a work index. The
		// backpack result is ignored.
		int itemIndex = this.HexStringToInt(itm);

		GameCore.m_partyWork.add_item_to_backpack(itemIndex);

		proceed = true;
	}
}
