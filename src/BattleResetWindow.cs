/*
 * Shows a yes/no confirmation window with three lines of description, a cursor and a pulsing
 * highlight on the chosen answer, in English or Japanese. Init builds the window frame and cursor
 * hidden, and SetVisible shows them. The caller keeps its own selection index and moves it with
 * CursorInput or CursorTouch. It then calls SetCursor to place the cursor and record cursorLine,
 * which Draw uses to pick the highlighted choice. AddTouchResetChoices and RemoveTouchResetChoices
 * register and clear touch rectangles that line up with the drawn choices.
 */
using System;
using UnityEngine;
public class BattleResetWindow {
	private bool isVisible;

	private CVariableWindow window;
	private CursorObject cursor;
	private Texture2D cursorTex;


	//window
	private int xPos 	  = 240;
	private int yPos      = 135;
	private int xSize     = 480;
	private int ySize     = 270;
	private int choiceXOffset = 160;
	private int choiceYOffset = 130;
	private int choiceColLine = 50;
	private float strColor = 1f;
	private float strColorAdd = -0.1f;
	/// <summary>
	/// Starts at 1, so the second choice is highlighted until SetCursor runs. DrawColorString
	/// indexes the two-entry choice arrays with this value, so it must stay 0 or 1.
	/// </summary>
	private int   cursorLine = 1;
	private int xOffset   = 40; // xOffset > 0
	private int yOffset   = 32;   // yOffset > 0
	private int colLine = 36;

	//stringPos
	private int cursorOffsetX = -50;

	//settings
	private float fontSize = 0.9f;

	//string
	string[] descJapanese = {
		"タイトルへ戻ります。",
		"アプリの保存していない",
		"進行中のデータは失われます。",
	};
	string[] choiceJapanese = {"はい","いいえ"};

	string[] descEnglish = {
		"Return to the title screen.",
		"You will lose any unsaved",
		"progress.",
	};
	string[] choiceEnglish = {"Yes","No"};

	public BattleResetWindow () {
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		this.window = new CVariableWindow();
		this.window.Initialize(0);
		this.window.SetPos(xPos,yPos);
		this.window.SetSize(xSize, ySize);
		this.window.SetVisible(false);

		this.cursor = new CursorObject();
		this.cursorTex = Util.LoadTexture("menu/cursor/cursor_00.png");
		this.cursorTex.wrapMode = TextureWrapMode.Clamp;

		this.cursor.Init(this.cursorTex);
		this.cursor.SetPos(this.xPos, this.yPos);
		this.cursor.SetVisible(false);
		this.isVisible = false;
	}

	/// <summary>
	/// 描画
	/// </summary>
	public void Draw() {
		// Checking window first lets Draw return quietly after Release has nulled it.
		if( this.window == null ) {
			return;
		}
		if( ! isVisible ) {
			return;
		}
		this.window.Draw(false);

		this.DrawFixedFormatMessage();
		this.cursor.Draw();
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void Release() {
		Util.Destroy(this.cursorTex);
		this.cursorTex = null;

		this.window.Release();
		this.window = null;

		this.cursor.Release();
		this.cursor = null;
	}

	/// <summary>
	/// 表示状態の変更
	/// </summary>
	/// <param name="visible">表示状態</param>
	public void SetVisible(bool visible) {
		this.isVisible = visible;
		this.window.SetVisible(visible);

		this.cursor.SetVisible(visible);
	}

	/// <summary>
	/// 座標指定
	/// </summary>
	/// <param name="px"></param>
	/// <param name="py"></param>
	public void SetPos(int px, int py) {
		// Only the cursor moves; the window frame and the text keep the fixed xPos/yPos layout.
		this.cursor.SetPos(px, py);
	}


	/// <summary>
	/// カーソル一行取得
	/// </summary> 
	public int GetCursorLine() {
		return cursorLine;
	}

	/// <summary>
	/// カーソルセット
	/// </summary>
	/// <param name="itemArray"></param>
	/// <param name="touchName"></param>
	public void SetCursor(string[] itemArray, string touchName) {
		this.cursor.SetVisible(true);
		int i = System.Array.IndexOf(itemArray, touchName);
		
		// With the defaults the cursor lands at x = 240 + 40 + 160 - 50 = 390. Its y is 135 + 32 +
		// 130 + 50 * i, giving 297 for the first choice and 347 for the second, level with the
		// drawn choices.
		int px = this.xPos + this.xOffset + this.choiceXOffset + cursorOffsetX;
		int py = this.yPos + this.yOffset + this.choiceYOffset + this.choiceColLine * i;
		cursorLine = i;
		this.cursor.SetPos(px, py);
	}


	/// <summary>
	/// 選択肢タッチ
	/// </summary>
	/// <param name="cursor"></param>
	/// <param name="itemArray"></param>
	/// <param name="touchName"></param>
	/// <returns></returns>
	public bool CursorTouch(ref int cursor, string[] itemArray, string touchName) {
		// Returns true whenever itemArray is not empty and writes the found index to cursor, or -1
		// when touchName is absent. cursorLine is left for SetCursor to update.
		if(itemArray.Length == 0) {
			return false;
		}
		int i = System.Array.IndexOf(itemArray, touchName);
		if(i == cursor) {
			cursor = i;
			return true;
		}

		cursor = i;

		return true;
	}


	/// <summary>
	/// 選択肢キー入力
	/// </summary>
	/// <param name="cursor"></param>
	/// <param name="inputKey"></param>
	/// <param name="itemCount"></param>
	/// <returns></returns>
	public bool CursorInput(ref int cursor, int inputKey, int itemCount) {
		if(itemCount == 0) {
			return false;
		}
		int newCursor = cursor;
		bool isMove   = false;
		// UP and DOWN wrap around: with two items, UP from 0 gives 1 and DOWN from 1 gives 0. Any
		// other key leaves cursor untouched and returns false.
		if(inputKey == BattleMenu.BattleMenuCursor.UP) {
			isMove = true;
			newCursor--;
			if(newCursor < 0) {
				newCursor = itemCount - 1;
			}
		}else if(inputKey == BattleMenu.BattleMenuCursor.DOWN) {
			isMove = true;
			newCursor++;
			if(newCursor >= itemCount) {
				newCursor = 0;
			}
		}

		if(isMove) {
			cursor = newCursor;
		}
		return isMove;
	}
	
	/// <summary>
	/// ウィンドウの内容に応じてタッチ情報の追加
	/// </summary>
    public void AddTouchResetChoices(string[] touchArray) {
		string[] touchList = touchArray;
		for(int i = 0; i < touchList.Length; i++) {
			// Rectangles start at (440, 297) and step 50 down per entry, matching the choice text
			// from DrawFixedFormatMessage. The entry names are the keys that
			// RemoveTouchResetChoices later removes.
			InputManager.add_touch_rect(440,297 + 50 * i,80,30,touchList[i],true,true,0);
		}
    }

	/// <summary>
	/// ウィンドウの内容に応じてタッチ情報の削除
	/// </summary>
	public void RemoveTouchResetChoices(string[] touchArray) {
		string[] touchList = touchArray;
		for(int i = 0; i < touchList.Length; i++) {
			InputManager.remove_touch_rect(touchList[i]);
		}
	}

	/// <summary>
	/// 描画情報抽出
	/// </summary>
	private void DrawFixedFormatMessage() {
		// Description lines go at (280, 167), stepping 36 down, and the choices go at (440, 297),
		// stepping 50 down, all in white.
		int offsetX = this.xPos + this.xOffset;
		int offsetY = this.yPos + this.yOffset;
		int choiceOffsetX = offsetX + this.choiceXOffset;
		int choiceOffsetY = offsetY + this.choiceYOffset;
		//英語か日本語で描画を抽出してくれる
		if(GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH) {
			for(int i = 0; i < descEnglish.Length; i++){
				GS.DrawStringMenu(descEnglish[i],offsetX, offsetY + this.colLine * i, 0, new Color(255f / 255f, 255f / 255f, 255f / 255f), 
				                  GS.FontEffect.CURSOR, 0,3,this.fontSize);
			}
			for(int i = 0; i < choiceEnglish.Length; i++){
				GS.DrawStringMenu(choiceEnglish[i],choiceOffsetX, choiceOffsetY + this.choiceColLine * i, 0, new Color(255f / 255f, 255f / 255f, 255f / 255f), 
				                  GS.FontEffect.CURSOR, 0,3,this.fontSize);
			}
		} else {
			for(int i = 0; i < descJapanese.Length; i++){
				GS.DrawStringMenu(descJapanese[i],offsetX, offsetY + this.colLine * i, 0, new Color(255f / 255f, 255f / 255f, 255f / 255f), 
				                  GS.FontEffect.CURSOR, 0,3,this.fontSize);
			}
			for(int i = 0; i < choiceJapanese.Length; i++){
				GS.DrawStringMenu(choiceJapanese[i],choiceOffsetX, choiceOffsetY + this.choiceColLine * i, 0, new Color(255f / 255f, 255f / 255f, 255f / 255f), 
				                  GS.FontEffect.CURSOR, 0,3,this.fontSize);
			}
		}
		// Runs after the white choices so that the selected one is drawn again on top in the
		// pulsing color.
		this.DrawColorString(choiceOffsetX,choiceOffsetY);
	}
	/// <summary>
	/// 色つき描画
	/// </summary>
	/// <param name="px"></param>
	/// <param name="py"></param>
	private void DrawColorString(int px,int py) {
		this.StringColorUpdate();
		int language = GameCore.m_userProfile.language;
		int cordNum = this.cursorLine;
		string str = language == (int)UserProfile.LANGUAGE_ID.ENGLISH        ? 
		             this.choiceEnglish[cordNum] : this.choiceJapanese[cordNum];
		UnityEngine.Color newColor = this.GetNewStrColor();	
		GS.DrawStringMenu(str,px ,py + cordNum * this.choiceColLine, 0, new UnityEngine.Color(newColor.r, newColor.g , newColor.b, newColor.a), 
		                  GS.FontEffect.CURSOR,0,3,this.fontSize);
	}

	/// <summary>
	/// 文字色更新
	/// </summary>
	private void StringColorUpdate() {
		// Each call moves the gray level by 0.1. When it passes below 0 or above 1 it is clamped
		// and the step reverses, so over successive frames the highlight fades from white to black
		// and back.
		this.strColor += this.strColorAdd;
		//加算か減算の色
		if(1.0f < this.strColor && 0.0f < this.strColorAdd) {
			this.strColor = 1.0f;
			this.strColorAdd = -0.1f;
		}
		if(this.strColor < 0.0f && this.strColorAdd < 0.0f) {
			this.strColor = 0.0f;
			this.strColorAdd = 0.1f;
		}
		
	}

	/// <summary>
	/// 更新した文字色をゲット
	/// </summary>
	/// <returns>更新した文字色</returns>
	private UnityEngine.Color GetNewStrColor() {
		// All three channels take the same level, so the result is always a gray with full alpha.
		float rSrc = this.strColor;
		float gSrc = this.strColor;
		float bSrc = this.strColor;
		rSrc *=  1.0f;
		gSrc *=  1.0f;
		bSrc *=  1.0f;
		return new UnityEngine.Color(rSrc, gSrc, bSrc,1.0f);
	}

}
