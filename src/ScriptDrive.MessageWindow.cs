/*
 * Loads name tables from a text resource once, when the type is first used, then drives script
 * message windows. OpenMessageWindow and SetMessageWindow size and place a window, using the
 * speaking NPC when there is one. PutMessage appends text and is polled until its reveal finishes.
 * The pause methods handle page advance, and the select methods turn written lines into options.
 * waitCounter (-1 idle, 0 writing), resize, m_selectOpen and m_selectDone are shared between
 * calls. Selection runs Begin, one PutMessage per option, Do, then End, and the next PutMessage
 * clears the options.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//	ScriptDrive メッセージウィンドウ制御・名前テーブル

public partial class ScriptDrive
{
	/// <summary>大会の進行（MenuTournamentPrepare が書き込む）</summary>
	public enum T_STATE
	{
		NONE,
		FIGHT,
		ABSTAINED,
	}

	/// <summary>色フェード系コマンドの状態（Init から始まり Init に戻る）</summary>
	private enum FadeState
	{
		Init,
		FadeOutWait,
		FadeInWait,
	}

	/// <summary>フラッシュ系コマンドの状態</summary>
	private enum FlashState
	{
		Init,
		FlashOutWait,
		FlashInWait,
	}

	/// <summary>characterShine の状態（ShineInit から始まり ShineInit に戻る）</summary>
	private enum ShineState
	{
		ShineInit,
		ShineOut,
		ShineIn,
		ShineEnd,
	}

	/// <summary>endingStaffRoll の状態（FadeOut から始まり FadeOut に戻る）</summary>
	private enum StaffRollState
	{
		FadeOut,
		FadeOutWait,
		TextSet,
		CameraSet,
		FadeIn,
		FadeInWait,
		CameraMove,
		FrameWait,
		FrameWaitEnd,
	}

	/// <summary>選択肢1行分のタッチ範囲</summary>
	private class SelectRect
	{
		public Rect rect;
		public string name;
	}

	/// <summary>スタッフロール1行</summary>
	private class StaffText
	{
		public string text;
		public float size;
		public float y;
	}

	/// <summary>
	/// コマンド名テーブル（r3script/r3cmdname）。行は "種類|コマンド名|値"、先頭2行はヘッダ。
	/// 種類: shop / artshop / strongartshop / masscombat / trade は出現順に番号が付く。
	/// bgm は値が曲番号、se は値が効果音名。
	/// </summary>
	static ScriptDrive()
	{
		List<string> shop = new List<string>(), art = new List<string>(), strong = new List<string>(), mass = new List<string>(), trade = new List<string>();
		s_bgm_name = new Dictionary<string, int>();
		s_se_name = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("r3script/r3cmdname") as TextAsset;
		string[] rows = asset.text.Split('\n');
		// Unloading is done only after the split, so the rows already hold the text.
		Resources.UnloadAsset(asset);
		// Index 2 skips the two header rows. Rows with fewer than two fields or an empty name are
		// dropped.
		for (int i = 2; i < rows.Length; i++)
		{
			// TrimEnd removes the CR left by CRLF line endings before splitting on '|'.
			string[] t = rows[i].TrimEnd('\r').Split('|');
			if (t.Length < 2 || t[1] == string.Empty)
			{
				continue;
			}
			switch (t[0])
			{
			case "shop":			shop.Add(t[1]);		break;
			case "artshop":			art.Add(t[1]);		break;
			case "strongartshop":	strong.Add(t[1]);	break;
			case "masscombat":		mass.Add(t[1]);		break;
			case "trade":			trade.Add(t[1]);	break;
			// A repeated bgm or se name overwrites the earlier entry.
			case "bgm":				s_bgm_name[t[1]] = Util.IntParse(t[2]);	break;
			case "se":				s_se_name[t[1]] = t[2];	break;
			}
		}
		// Array index is the order of appearance among rows of that kind, so the third "shop" row
		// becomes s_shop_name[2].
		s_shop_name = shop.ToArray();
		s_art_shop_name = art.ToArray();
		s_strong_art_shop_name = strong.ToArray();
		s_masscombat_name = mass.ToArray();
		s_trade_name = trade.ToArray();
	}

	//	---------	メッセージウィンドウ	---------

	private void InitMessageWindow(int winIndex)
	{
		MessageWindow w = messageWindow[winIndex];
		w.id = winIndex;
		w.Clear();
		w.status = MessageWindow.Closed;
	}

	/// <summary>
	/// ウィンドウを開く。x,y は左上の画面座標、dotWidth は本文の幅、row は表示行数。
	/// 行数を超えると MessageWindow が1行ずつ送り上げる。
	/// </summary>
	private void SetMessageWindow(int winIndex, int x, int y, int dotWidth, int row)
	{
		MessageWindow w = messageWindow[winIndex];
		// Row 0 or less becomes 1, and anything above WinsizeMaxRow is cut to it.
		row = Mathf.Clamp(row, 1, WinsizeMaxRow);
		w.maxLine = row;
		w.maxDotWidth = dotWidth;
		w.width = dotWidth + w.leftMargin + w.rightMargin;
		// m_text_y is counted twice, once above and once below the text.
		w.height = row * w.Calc1LineHeight() + w.upperMargin + w.lowerMargin + 2 * GameCore.m_window[winIndex].m_text_y;
		w.x = x;
		w.y = y;
		w.Clear();
		// Any old tail is removed here; callers add a new one afterwards if needed.
		GameCore.m_window[winIndex].ClearFukidashi();
		w.SetFrame(messageFrame);
		w.status = MessageWindow.Ready;
	}

	/// <summary>
	/// 次のウィンドウ設定（winSize, winPos, speak）と発言キャラの位置からウィンドウを開く。
	/// </summary>
	private void OpenMessageWindow(int winIndex)
	{
		int dot = nextWinDotWidth;
		int w = dot + messageWindow[winIndex].leftMargin + messageWindow[winIndex].rightMargin;
		int h = nextWinRow * messageWindow[winIndex].Calc1LineHeight() + messageWindow[winIndex].upperMargin + messageWindow[winIndex].lowerMargin + 2 * GameCore.m_window[winIndex].m_text_y;
		// With no valid speaker, placement falls back to the centre of the 960x540 screen
		// (480,270).
		Character speaker = (currentSpeaker >= 0 && currentSpeaker < GameCore.m_field.m_npc.Count) ? GameCore.m_field.m_npc[currentSpeaker] : null;
		int sx = (speaker != null) ? speaker.GetScreenX() : 480;
		int sy = (speaker != null) ? speaker.GetScreenY() : 270;
		int x, y;
		switch (nextWinPosX)
		{
		// The window is centred on the speaker, then kept inside the safe area. With w=400 and
		// sx=100, sx-w/2 = -100, which is clamped up to ScreenSafeLeft.
		case WinposSpeaker:	x = Mathf.Clamp(sx - w / 2, ScreenSafeLeft, ScreenSafeRight - w);	break;
		case WinposCenter:	x = (960 - w) / 2;						break;
		case WinposLeft:	x = ScreenSafeLeft;						break;
		case WinposRight:	x = ScreenSafeRight - w;				break;
		// Any other value is taken as a literal x coordinate.
		default:			x = nextWinPosX;						break;
		}
		int dir = nextFukidashiDir;
		if (nextWinPosY == WinposSpeaker && dir != FukidashiUp && dir != FukidashiDown)
		{
			// 発言キャラが画面下半分ならウィンドウを上に出す
			dir = (sy >= 270) ? FukidashiUp : FukidashiDown;
		}
		switch (nextWinPosY)
		{
		// With h=200 and sy=300, an up window sits at 300-60-200 = 40. With sy=100, a down window
		// sits at 120.
		case WinposSpeaker:	y = (dir == FukidashiUp) ? sy - 60 - h : sy + 20;	break;
		case WinposMiddle:	y = (540 - h) / 2;									break;
		case WinposUpper:	y = UpperMessageOffset;								break;
		case WinposLower:	y = 540 - h - LowerMessageOffset - 20;				break;
		default:			y = nextWinPosY;									break;
		}
		// Keeps the whole window inside the 540-dot screen height.
		y = Mathf.Clamp(y, 0, 540 - h);
		SetMessageWindow(winIndex, x, y, dot, nextWinRow);
		// The original nextFukidashiDir decides whether to draw a tail, while the possibly
		// adjusted dir decides which way it points.
		if (speaker != null && nextFukidashiDir != FukidashiNone)
		{
			if (dir == FukidashiOnCase)
			{
				// OnCase is resolved only now that y is final. The tail points up when the speaker
				// is at or below the window's middle.
				dir = (sy >= y + h / 2) ? FukidashiUp : FukidashiDown;
			}
			GameCore.m_window[winIndex].SetFukidashi(dir, sx);
		}
		// Records the start point, so MoveWindowByNPC can shift the window by deltas from here.
		messageWindow[winIndex].followActor = currentSpeaker;
		messageWindow[winIndex].lastFollowX = sx;
		messageWindow[winIndex].lastFollowY = sy;
		// Clearing resize stops ReadyMessageWindow from reopening the window on the next message.
		resize = false;
	}

	/// <summary>
	/// 本文を現在のウィンドウへ書き足す。書き始めの呼び出しで追加し（waitCounter を 0 にする）、
	/// 以後は表示し終わるまで false を返し続ける。終わったら waitCounter を -1 に戻して true。
	/// </summary>
	private bool PutMessage(string message)
	{
		MessageWindow w = messageWindow[currentWinIndex];
		if (waitCounter < 0)
		{
			// While options are being written, the window moves to a new line only if the current
			// line already has text. That puts the first option on the empty line and each later
			// one below it.
			ReadyMessageWindow(currentWinIndex, m_selectOpen && w.line[w.cursorLine] != string.Empty);
			w.AddMessage(message);
			waitCounter = 0;
		}
		// Later calls only poll, returning true once every written line is fully revealed.
		if (GetMessageWindowStatus(currentWinIndex) == MessageWindow.Writing)
		{
			return false;
		}
		waitCounter = -1;
		return true;
	}

	/// <summary>書き始め：閉じていれば開き、選択が決まった後なら消し、でなければ newLine のとき改行する</summary>
	private void ReadyMessageWindow(int winIndex, bool newLine)
	{
		MessageWindow w = messageWindow[winIndex];
		// Reopening takes priority: SetMessageWindow already clears, so neither the clear nor the
		// newline is needed.
		if (w.IsClosed() || resize)
		{
			OpenMessageWindow(winIndex);
		}
		else if (m_selectDone)
		{
			w.Clear();
		}
		else if (newLine)
		{
			w.NewLine();
		}
		// Reset on every path, so a finished selection clears the window only once.
		m_selectDone = false;
	}

	/// <summary>選択肢の行を書いている間は true（option の1つ1つを別の行に書く）</summary>
	private bool m_selectOpen;

	/// <summary>選択が決まった後は、次の本文を書く前に選択肢を消す</summary>
	private bool m_selectDone;

	/// <summary>
	/// ウィンドウの状態。Ready のうち文字送りが終わっていないものは Writing を返す。
	/// </summary>
	private int GetMessageWindowStatus(int winIndex)
	{
		MessageWindow w = messageWindow[winIndex];
		if (w.status == MessageWindow.Ready)
		{
			// A line still counts as writing while its revealed count (linex) is below its length.
			// With lastWrittenLine at -1 nothing is scanned and Ready is returned.
			for (int i = 0; i <= w.lastWrittenLine; i++)
			{
				if (w.line[i] != null && w.linex[i] < w.line[i].Length)
				{
					return MessageWindow.Writing;
				}
			}
		}
		return w.status;
	}

	private void NewlineMessageWindow(int winIndex)
	{
		// 何も書いていなければ改行しない（ページ送り直後など）
		if (messageWindow[winIndex].lastWrittenLine >= 0)
		{
			messageWindow[winIndex].NewLine();
		}
	}

	private void ClearMessageWindow(int winIndex)
	{
		messageWindow[winIndex].Clear();
	}

	public void CloseAllWindow()
	{
		for (int i = 0; i < messageWindow.Length; i++)
		{
			messageWindow[i].Close();
		}
		// Also stops MoveWindowByNPC following for the closed windows.
		moveWindow = false;
	}

	/// <summary>ページ送り待ち（送りカーソルを出す）</summary>
	private void StartMessageWindowPause(int winIndex)
	{
		messageWindow[winIndex].FlushWindow();
		messageWindow[winIndex].status = MessageWindow.InPause;
		GameCore.m_window[winIndex].DispCursor(true);
	}

	/// <summary>ページ送り。本文を消して次のページを同じウィンドウに書けるようにする。</summary>
	private void EndMessageWindowPause(int winIndex)
	{
		MessageWindow w = messageWindow[winIndex];
		// Calls outside a pause are ignored, so a repeated advance does not clear new text.
		if (w.status != MessageWindow.InPause)
		{
			return;
		}
		GameCore.m_window[winIndex].DispCursor(false);
		w.Clear();
		w.status = MessageWindow.Ready;
	}

	/// <summary>これ以降に書く option を選択肢にする</summary>
	private void BeginMessageWindowSelect(int winIndex)
	{
		MessageWindow w = messageWindow[winIndex];
		// 何も書いていなければ改行しない
		ReadyMessageWindow(winIndex, w.lastWrittenLine >= 0);
		// The first option will be written on this line.
		w.selectBegin = w.cursorLine;
		m_selectOpen = true;
	}

	/// <summary>書いた option の行で選択を始める</summary>
	private void DoMessageWindowSelect(int winIndex)
	{
		MessageWindow w = messageWindow[winIndex];
		m_selectOpen = false;
		w.FlushWindow();
		w.selectEnd = w.lastWrittenLine;
		w.selectLine = 0;
		w.status = MessageWindow.InSelect;
		w.SetFocus(w.selectBegin);
	}

	private void EndMessageWindowSelect(int winIndex)
	{
		// Only a window in selection is released. m_selectDone makes the next PutMessage clear the
		// options.
		if (messageWindow[winIndex].status == MessageWindow.InSelect)
		{
			messageWindow[winIndex].status = MessageWindow.Ready;
			m_selectDone = true;
		}
	}

	/// <summary>しっぽを付ける。xPos は8ドット単位の横位置、winType は Window.SetFukidashi の向き。</summary>
	private void SetMessageWindowTail(int winIndex, int xPos, int winType)
	{
		// xPos 30 gives screen dot 30*8 = 240, made relative to the window.
		// SetMessageWindowTailDot adds x back.
		SetMessageWindowTailDot(winIndex, GS.get_screen_x(xPos * 8) - messageWindow[winIndex].x, winType);
	}

	/// <summary>しっぽを付ける。xPos はウィンドウ左端からのドット位置。</summary>
	private void SetMessageWindowTailDot(int winIndex, int xPos, int winType)
	{
		// Types outside the Up to Right range are ignored and no tail is drawn.
		if (winType >= FukidashiUp && winType <= FukidashiRight)
		{
			GameCore.m_window[winIndex].SetFukidashi(winType, messageWindow[winIndex].x + xPos);
		}
	}

	/// <summary>moveWin 中、発言キャラの移動にウィンドウとしっぽを付いて行かせる</summary>
	private void MoveWindowByNPC(int winIndex, int npcIndex)
	{
		MessageWindow w = messageWindow[winIndex];
		if (w.IsClosed() || !IsNPCExist(npcIndex))
		{
			return;
		}
		Character ch = GameCore.m_field.m_npc[npcIndex];
		int dx = ch.GetScreenX() - w.lastFollowX;
		int dy = ch.GetScreenY() - w.lastFollowY;
		// An unmoved speaker leaves the window and tail untouched.
		if (dx == 0 && dy == 0)
		{
			return;
		}
		w.x += dx;
		w.y += dy;
		w.lastFollowX += dx;
		w.lastFollowY += dy;
		GameCore.m_window[winIndex].SetPos(w.x, w.y);
		GameCore.m_window[winIndex].ClearFukidashi();
		// The tail points up when the window's top is above the speaker's point.
		GameCore.m_window[winIndex].SetFukidashi((w.y < w.lastFollowY) ? FukidashiUp : FukidashiDown, w.lastFollowX);
	}

	//	---------	選択肢のタッチ	---------

	private void AddTouch(int size, int offsetX, int offsetY, int width)
	{
		// Old rectangles are removed first, so repeated calls never stack touch areas.
		RemoveTouch();
		// The count is capped by the number of available touch names.
		for (int i = 0; i < size && i < scriptTouchName.Length; i++)
		{
			SelectRect r = new SelectRect();
			// Rows are 35 dots tall and stacked: with offsetY 100, row 2 starts at 170.
			r.rect = new Rect(offsetX, offsetY + i * 35, width, 35);
			r.name = scriptTouchName[i];
			selectRect.Add(r);
			InputManager.add_touch_rect((int)r.rect.x, (int)r.rect.y, width, 35, r.name, false);
		}
	}

	private void RemoveTouch()
	{
		foreach (SelectRect r in selectRect)
		{
			InputManager.remove_touch_rect(r.name);
		}
		selectRect.Clear();
	}

	private string GetTouchName()
	{
		return InputManager.get_button_name_touch_up();
	}

	/// <summary>選択肢の何行目のタッチ名か（-1:選択肢ではない）</summary>
	private int GetTouchArrayIdx(string name)
	{
		return selectRect.FindIndex(r => r.name == name);
	}

	/// <summary>選択肢の行の左上（カーソル位置の基準）</summary>
	private Vector2 GetRectPos(int line)
	{
		// An out-of-range line gives (0,0) rather than throwing.
		if (line < 0 || line >= selectRect.Count)
		{
			return Vector2.zero;
		}
		return selectRect[line].rect.position;
	}
}
