/*
 * Implements the screen-effect, map and staff-roll script commands on top of GS, GameCore and
 * EventUtil, plus parameter helpers shared with the other ScriptDrive files. Commands that must
 * finish are re-entered each step with proceed false until done. StartAndWait, s_fadeOutIn and
 * DoFlash keep their phase in waitCounter or flashState and reset it to -1 or Init on completion,
 * so the next command starts fresh. One-shot commands set proceed to true at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//	ScriptDrive 画面効果・マップ操作

public partial class ScriptDrive
{
	/// <summary>
	/// 開始して終わるまで待つコマンドの共通処理。最初の呼び出し（waitCounter &lt; 0）で start、
	/// 以後は isEnd が true になったら waitCounter を -1 に戻して進む。
	/// </summary>
	private void StartAndWait(Action start, Func<bool> isEnd)
	{
		// A negative waitCounter means the effect has not started. The first call always starts
		// the effect and returns with proceed false, so even an instant effect takes at least two
		// calls.
		if (waitCounter < 0)
		{
			start();
			waitCounter = 1;
			proceed = false;
		}
		else if (isEnd())
		{
			waitCounter = -1;
			proceed = true;
		}
		else
		{
			proceed = false;
		}
	}

	/// <summary>最初のパラメータ（; より前）のカンマ区切り</summary>
	private string[] Params()
	{
		// Only the first parameter entry, up to its first ';', is used; for example, "10,20;x"
		// gives ["10","20"].
		return currentParameter[0].Split(';')[0].Split(',');
	}

	/// <summary>数字か $16進 のパラメータか（でなければ名前）</summary>
	private static bool IsNumberParam(string s)
	{
		// An empty string is never numeric; a leading digit or '$' is enough, so the rest is not
		// checked here.
		return s.Length > 0 && (char.IsDigit(s[0]) || s[0] == '$');
	}

	/// <summary>カンマ区切りのパラメータ。n 番目がなければ def。</summary>
	private int ParamInt(int n, int def)
	{
		string[] p = Params();
		// A missing or empty field falls back to def; for example, "0,,5" with n = 1 gives def.
		return (n < p.Length && p[n] != string.Empty) ? Util.IntParse(p[n]) : def;
	}

	/// <summary>r,g,b（0～255）</summary>
	private Color32 ParamColor()
	{
		return new Color32((byte)ParamInt(0, 0), (byte)ParamInt(1, 0), (byte)ParamInt(2, 0), 255);
	}

	#region フェード
	private void s_fadeInSet()
	{
		// Without a parameter the duration is ScriptLabelButtonMax frames; this command does not
		// wait for the fade.
		GS.FadeIn(ParamInt(0, ScriptLabelButtonMax));
		proceed = true;
	}

	private void s_fadeOutSet()
	{
		GS.FadeOut(ParamInt(0, ScriptLabelButtonMax));
		proceed = true;
	}

	/// <summary>フェードアウトしてからフェードイン（waitCounter: 1 アウト待ち、2 イン待ち）</summary>
	private void s_fadeOutIn()
	{
		// Phases: -1 starts the fade-out and sets 1; at 1, once the fade ends, the fade-in starts
		// and sets 2; at 2, once the fade ends, the counter returns to -1 and the script proceeds.
		int count = ParamInt(0, ScriptLabelButtonMax);
		proceed = false;
		if (waitCounter < 0)
		{
			GS.FadeOut(count);
			waitCounter = 1;
		}
		else if (GS.FadeIsEnd() && waitCounter == 1)
		{
			GS.FadeIn(count);
			waitCounter = 2;
		}
		else if (GS.FadeIsEnd())
		{
			waitCounter = -1;
			proceed = true;
		}
	}

	private void s_fadeInWhite()
	{
		int count = ParamInt(0, ScriptLabelButtonMax);
		// count is captured before StartAndWait, and the lambda runs only on the first call.
		StartAndWait(() => GS.FadeIn_White(count), GS.FadeIsEnd);
	}

	private void s_fadeOutWhite()
	{
		int count = ParamInt(0, ScriptLabelButtonMax);
		StartAndWait(() => GS.FadeOut_White(count), GS.FadeIsEnd);
	}

	/// <summary>fadeOutColor r,g,b[,フレーム] 色が残る（delColorFade で消す）</summary>
	private void s_fadeOutColor()
	{
		Color32 col = ParamColor();
		int count = ParamInt(3, ScriptLabelButtonMax);
		// r,g,b come from parameters 0 to 2 and the frame count from parameter 3.
		StartAndWait(() => GS.FadeOut_Color(col, count), GS.FadeIsEnd);
	}

	private void s_fadeInColor()
	{
		Color32 col = ParamColor();
		int count = ParamInt(3, ScriptLabelButtonMax);
		StartAndWait(() => GS.FadeIn_Color(col, count), GS.FadeIsEnd);
	}

	private void s_delColorFade()
	{
		GS.FadeStop();
		proceed = true;
	}

	private void s_whiteOut()
	{
		int count = ParamInt(0, ScriptLabelButtonMax);
		StartAndWait(() => GS.StartWhiteOut(count, GS.WhiteOutMode.WHITE_OUT), GS.WhiteOutIsEnd);
	}

	private void s_whiteOutReset()
	{
		// Mode NONE with 0 frames clears the white-out immediately, without waiting.
		GS.StartWhiteOut(0, GS.WhiteOutMode.NONE);
		proceed = true;
	}

	/// <summary>ホワイトアウトを消して白からフェードイン</summary>
	private void s_whiteIn()
	{
		int count = ParamInt(0, ScriptLabelButtonMax);
		// The start step clears the white-out and begins the white fade-in together; only the fade
		// end is awaited.
		StartAndWait(() => { GS.StartWhiteOut(0, GS.WhiteOutMode.NONE); GS.FadeIn_White(count); }, GS.FadeIsEnd);
	}

	/// <summary>白く光って戻る（flashState: 光る→戻る）</summary>
	private void DoFlash(int count)
	{
		proceed = false;
		// Phases are Init, FlashOutWait and FlashInWait, and proceed stays false until the
		// flash-in ends. For example, s_flash with no parameter flashes out over 8 frames, then
		// back in over 8.
		switch (flashState)
		{
		case FlashState.Init:
			GS.FlashOut(count);
			flashState = FlashState.FlashOutWait;
			break;
		case FlashState.FlashOutWait:
			if (GS.FlashIsEnd())
			{
				GS.FlashIn(count);
				flashState = FlashState.FlashInWait;
			}
			break;
		case FlashState.FlashInWait:
			if (GS.FlashIsEnd())
			{
				flashState = FlashState.Init;
				proceed = true;
			}
			break;
		}
	}

	private void s_flash()
	{
		DoFlash(ParamInt(0, 8));
	}

	/// <summary>雪の照り返しの短いフラッシュ</summary>
	private void s_snowFlash()
	{
		DoFlash(4);
	}

	/// <summary>白く光って消えていくのを待たずに進む</summary>
	private void s_playFlash()
	{
		// Only the flash-in is started, and the script continues at once.
		GS.FlashIn(ParamInt(0, ScriptLabelButtonMax));
		proceed = true;
	}

	/// <summary>画面を波打たせてフェードアウト（フィールド特殊効果6）</summary>
	private void s_waveScreenFadeOut()
	{
		// The wait ends only when the field special effect and the fade have both finished.
		StartAndWait(() => GameCore.FieldSpecial(6, 0, 0, 0), () => GameCore.m_fieldSpecialEnd && GS.FadeIsEnd());
	}

	/// <summary>主人公を中心に円（楕円）を閉じる・開く</summary>
	private void CircleFade(int radiusX, int radiusY, GS.TransitionMode mode)
	{
		int count = ParamInt(0, ScriptLabelButtonMax);
		Character pc = GameCore.m_field.m_player;
		// The player's screen position is read when the start lambda runs on the first call;
		// callers choose the radii, 1100 for circles and 1100 by 620 for ellipses.
		StartAndWait(() => GS.TransitionSetCircle(pc.GetScreenX(), pc.GetScreenY(), radiusX, radiusY, count, mode), GS.TransitionIsEnd);
	}

	private void s_circleFadeOut()		{ CircleFade(1100, 1100, GS.TransitionMode.CIRCLE_FADE_OUT); }
	private void s_circleFadeIn()		{ CircleFade(1100, 1100, GS.TransitionMode.CIRCLE_FADE_IN); }
	private void s_ellipseFadeOut()		{ CircleFade(1100, 620, GS.TransitionMode.CIRCLE_FADE_OUT); }
	private void s_ellipseFadeIn()		{ CircleFade(1100, 620, GS.TransitionMode.CIRCLE_FADE_IN); }

	private void s_resetCircleFadeColor()
	{
		GS.ResetCirclrFadeRectMtlColor();
		proceed = true;
	}

	private void s_splitFadeOut()
	{
		int count = ParamInt(0, ScriptLabelButtonMax);
		StartAndWait(() => GS.TransitionSetSplit(count, GS.TransitionMode.SPLIT_FADE_OUT), GS.TransitionIsEnd);
	}

	private void s_splitFadeIn()
	{
		int count = ParamInt(0, ScriptLabelButtonMax);
		StartAndWait(() => GS.TransitionSetSplit(count, GS.TransitionMode.SPLIT_FADE_IN), GS.TransitionIsEnd);
	}

	private void s_resetSplitFade()
	{
		GS.TransitionReset();
		GS.SaveScreen(-1);
		proceed = true;
	}

	/// <summary>宿屋の背景色 r,g,b</summary>
	private void s_setInnBgFade()
	{
		GameCore.m_field.SetInnBgColor(ParamInt(0, 0), ParamInt(1, 0), ParamInt(2, 0));
		// The colour is applied through the flag set after it; the reset below uses 0,0,0 the same
		// way.
		GameCore.m_field.SetInnBgColorFlag(true);
		proceed = true;
	}

	private void s_resetInnBgFade()
	{
		GameCore.m_field.SetInnBgColor(0, 0, 0);
		GameCore.m_field.SetInnBgColorFlag(true);
		proceed = true;
	}

	/// <summary>背景レイヤー（番号か名前、なければ全体）</summary>
	private int ParamBgLayer(int n)
	{
		string[] p = Params();
		// A missing or empty field means every layer (-1). A leading digit is read as a number,
		// and anything else as a layer name; '$' is not treated as numeric here.
		if (n >= p.Length || p[n] == string.Empty)
		{
			return -1;
		}
		return char.IsDigit(p[n][0]) ? Util.IntParse(p[n]) : GetBgLayerIdx(p[n]);
	}

	/// <summary>fadeOutBG r,g,b[,フレーム[,レイヤー]] 背景だけ色を変える（夜にするなど）</summary>
	private void s_fadeOutBG()
	{
		// The layer is the fifth parameter; all values are read once per call, before
		// StartAndWait.
		int r = ParamInt(0, 0), g = ParamInt(1, 0), b = ParamInt(2, 0), count = ParamInt(3, ScriptLabelButtonMax), layer = ParamBgLayer(4);
		StartAndWait(() => GameCore.m_field.SetFadeOutBgColor(r, g, b, count, layer), GameCore.m_field.IsFadeEnd);
	}

	/// <summary>fadeInBG [フレーム[,レイヤー]] 背景の色を戻す</summary>
	private void s_fadeInBG()
	{
		int count = ParamInt(0, ScriptLabelButtonMax), layer = ParamBgLayer(1);
		StartAndWait(() => GameCore.m_field.SetFadeInBgColor(count, layer), GameCore.m_field.IsFadeEnd);
	}
	#endregion

	#region マップ
	/// <summary>door x,y[,open|close] か door 配置物番号[,open|close]</summary>
	private void s_door()
	{
		string[] p = Params();
		// A trailing "open" or "close" is a keyword, and n counts the remaining fields; any other
		// last field means open. For example, "12,7,close" gives DoorOpen(12,7,false), and "3"
		// gives DoorOpen(3,true).
		string last = p[p.Length - 1].ToLower();
		bool open = last != "close";
		int n = (last == "close" || last == "open") ? p.Length - 1 : p.Length;
		if (n >= 2)
		{
			GameCore.DoorOpen(Util.IntParse(p[0]), Util.IntParse(p[1]), open);
		}
		else
		{
			GameCore.DoorOpen(Util.IntParse(p[0]), open);
		}
		proceed = true;
	}

	/// <summary>bgobj show|hide|move|pos|alpha 名前 [x y | アルファ％]</summary>
	private void s_bgobj()
	{
		// The subcommand is in currentParameter[0], the name in [1] and numbers in [2] and [3].
		// Alpha is a percentage, so 50 gives 0.5, and an unknown subcommand does nothing.
		string name = currentParameter[1];
		switch (currentParameter[0].ToLower())
		{
		case "show":	GameCore.SetBgObjDisp(name, true);	break;
		case "hide":	GameCore.SetBgObjDisp(name, false);	break;
		case "move":	GameCore.SetBgObjMove(name, Util.IntParse(currentParameter[2]), Util.IntParse(currentParameter[3]));	break;
		case "pos":		GameCore.SetBgObjPos(name, Util.IntParse(currentParameter[2]), Util.IntParse(currentParameter[3]));	break;
		case "alpha":	GameCore.SetBgObjAlpha(name, Util.IntParse(currentParameter[2]) / 100f);	break;
		}
		proceed = true;
	}

	/// <summary>bgAttr x,y,アトリビュート</summary>
	private void s_bgAttr()
	{
		GameCore.m_field.m_bg.SetAttr(ParamInt(0, 0), ParamInt(1, 0), ParamInt(2, 0));
		proceed = true;
	}

	/// <summary>bgEvent x,y,イベントアトリビュート</summary>
	private void s_bgEvent()
	{
		GameCore.m_field.m_bg.SetObjAttr(ParamInt(0, 0), ParamInt(1, 0), ParamInt(2, 0));
		proceed = true;
	}

	/// <summary>fieldSpecial 効果番号,p1,p2,p3[,文字列] 終わるまで待つ</summary>
	private void s_fieldSpecial()
	{
		string[] p = Params();
		// The start lambda reads the parameters again when it runs, on the first call only.
		StartAndWait(() => GameCore.FieldSpecial(ParamInt(0, 0), ParamInt(1, 0), ParamInt(2, 0), ParamInt(3, 0), p.Length > 4 ? p[4] : string.Empty), () => GameCore.m_fieldSpecialEnd);
	}

	/// <summary>worldButton on|off</summary>
	private void s_worldButton()
	{
		// Any value other than "off" shows the button.
		GameCore.m_field.m_uifield.SetVisibleWorldButton(currentParameter[0].ToLower() != "off");
		proceed = true;
	}

	/// <summary>
	/// ssMovie 命令 番号,... スプライトアニメ（EventUtil）。
	/// load 番号,パス,チャンネル,x,y,アルファ / unload 番号 / release / fade 番号,モード,フレーム / wait 番号（終わるまで待つ）
	/// pos 番号,x,y / alpha 番号,アルファ / loop 番号,on|off / pause 番号,on|off / zoom 番号,倍率[,フレーム] / priority 番号,値 / frame 番号,フレーム
	/// </summary>
	private void s_ssMovie()
	{
		string[] p = currentParameter[1].Split(';')[0].Split(',');
		int no = Util.IntParse(p[0]);
		// proceed is set before the switch, so only "wait" can hold the script, and only until
		// IsEndSSMovie returns true.
		proceed = true;
		switch (currentParameter[0].ToLower())
		{
		case "load":		EventUtil.LoadSSMovie(no, p[1], Util.IntParse(p[2]), Util.IntParse(p[3]), Util.IntParse(p[4]), p.Length > 5 ? float.Parse(p[5]) : 1f);	break;
		case "unload":		EventUtil.UnloadSSMovie(no);	break;
		case "release":		EventUtil.ReleaseSSMovie();		break;
		case "fade":		EventUtil.FadeSSMovie(no, Util.IntParse(p[1]), Util.IntParse(p[2]));	break;
		case "wait":		proceed = EventUtil.IsEndSSMovie(no);	break;
		case "pos":			EventUtil.SetPosSSMovie(no, Util.IntParse(p[1]), Util.IntParse(p[2]));	break;
		case "alpha":		EventUtil.SetAlphaSSMovie(no, float.Parse(p[1]));	break;
		case "loop":		EventUtil.SetLoopSSMovie(no, p[1].ToLower() == "on");	break;
		case "pause":		EventUtil.PauseSSMovie(no, p[1].ToLower() == "on");	break;
		case "priority":	EventUtil.SetPrioritySSMovie(no, Util.IntParse(p[1]));	break;
		case "frame":		EventUtil.SetCurrentFrameSSMovie(no, Util.IntParse(p[1]));	break;
		case "zoom":
			if (p.Length > 2)
			{
				// With a third parameter, the zoom duration is set before the zoom value is
				// applied.
				EventUtil.SetZoomFrameSSMovie(no, Util.IntParse(p[2]));
			}
			EventUtil.ZoomSSMovie(no, Util.IntParse(p[1]));
			break;
		}
	}
	#endregion

	/// <summary>
	/// staff 番号[,行数] スタッフリスト（get_staff_text）の番号から行数分を下から流して、流れ切ったら進む。
	/// </summary>
	private void s_staff()
	{
		proceed = false;
		// A null list means the roll has not started; it is built on the first call and reused on
		// later calls.
		if (m_staff_list == null)
		{
			m_staff_list = new List<StaffText>();
			int id = ParamInt(0, 0);
			int count = ParamInt(1, s_staff_text_count);
			for (int i = 0; i < count; i++)
			{
				StaffText st = new StaffText();
				st.text = get_staff_text(id + i, out st.size);
				if (st.text != null)
				{
					// Lines whose text is null are skipped, and y is spaced by the count of lines
					// kept, so there are no gaps: the third kept line starts at 540 + 2 * pitch.
					st.y = 540 + m_staff_list.Count * s_staff_scroll_pitch;
					m_staff_list.Add(st);
				}
			}
		}
		bool end = true;
		foreach (StaffText st in m_staff_list)
		{
			// Each call moves every line up by s_staff_scroll_speed / 60. A line is drawn while it
			// is above -pitch, and the roll ends when none is; an empty list ends on the first
			// call.
			st.y -= s_staff_scroll_speed / 60f;
			if (st.y > -s_staff_scroll_pitch)
			{
				end = false;
				// Lines are drawn at x 480, scaled by their size relative to s_staff_text_size_l.
				GS.DrawStringMenu(st.text, 480, (int)st.y, 0, Color.white, GS.FontEffect.SHADOW, 2, 4, st.size / s_staff_text_size_l);
			}
		}
		if (end)
		{
			m_staff_list = null;
			proceed = true;
		}
	}
}
