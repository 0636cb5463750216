/// <summary>
/// Owns the six footer buttons, three for menus and three for battle, and sets their position,
/// visibility and texture on request. The constructor creates them hidden, at half scale and
/// untouchable, then lays them out for the current screen. ChangeButtonType picks a texture from
/// m_buttonPath by BUTTON_TYPE. SetVisible switches drawing and touch together.
/// </summary>
public class MenuButton : MenuWindow {

	public enum BUTTON_ID {
		LEFT,
			CENTER,
			RIGHT,
			BATTLE_LEFT,
			BATTLE_CENTER,
			BATTLE_RIGHT,
			MAX,
	}

	public enum BUTTON_TYPE {
		NONE,
			CLOSE,
			SYNOPSIS,
			RETURN,
			OK,
			CHANGE,
			INFO,
			PAUSE,
			STRATEGY,
			EXIT,
			SEAL,
			GIVEUP,
			THROW,
			LEARN,
			TACTICS,
			FORMATION,
			JINKEI,
			RESET,
			JISYA,
			ABYSS,
			PARTNERS,
			START,
	}

	public const string LEFT = "btn_left";
	public const string CENTER = "btn_center";
	public const string RIGHT = "btn_right";
	public const string BATTLE_LEFT = "btn_battle_left";
	public const string BATTLE_CENTER = "btn_battle_center";
	public const string BATTLE_RIGHT = "btn_battle_right";

	public const string BUTTON_NONE = "";
	public const string BUTTON_CLOSE = "btn_close";
	public const string BUTTON_OK = "btn_kettei";
	public const string BUTTON_RETURN = "btn_return";
	public const string BUTTON_SYNOPSIS = "btn_arasuji";
	public const string BUTTON_CHANGE = "btn_change";
	public const string BUTTON_START = "btn_start_end";
	public const string BUTTON_INFO = "btn_joho";
	public const string BUTTON_PAUSE = "btn_pose";
	public const string BUTTON_STRATEGY = "btn_strategy";

	public const string BUTTON_EXIT = "btn_exit";
	public const string BUTTON_SEAL = "btn_fuin";
	public const string BUTTON_GIVEUP = "btn_akirameru";
	public const string BUTTON_THROW = "btn_suteru";
	public const string BUTTON_LEARN = "btn_learn";

	public const string BUTTON_TACTICS = "btn_senryaku";
	public const string BUTTON_FORMATION = "btn_combat";
	public const string BUTTON_JINKEI = "btn_jinkei";
	public const string BUTTON_RESET = "btn_reset";
	//--------
	// 自社,他社陣形
	//--------
	public const string BUTTON_JISYA = "btn_jisya";
	public const string BUTTON_ABYSS = "btn_tasya";
	public const string BUTTON_PARTNERS = "btn_partners";

	//--------
	// メニュータイプごとのボタン画像パスのテーブル
	//--------
	private string[] m_buttonPath = {
		BUTTON_NONE, BUTTON_CLOSE, BUTTON_SYNOPSIS, BUTTON_RETURN, BUTTON_OK, BUTTON_CHANGE, BUTTON_INFO, BUTTON_PAUSE, BUTTON_STRATEGY,
			BUTTON_EXIT, BUTTON_SEAL, BUTTON_GIVEUP, BUTTON_THROW, BUTTON_LEARN, BUTTON_TACTICS, BUTTON_FORMATION, BUTTON_JINKEI, BUTTON_RESET,
			BUTTON_JISYA, BUTTON_ABYSS, BUTTON_PARTNERS, BUTTON_START,
	};

	//--------
	// ボタンオプジェクト
	//--------
	private MenuObjectButton[] m_button = new MenuObjectButton[(int)BUTTON_ID.MAX];

	public MenuButton() : base("MenuButton") {
		// The array slots follow BUTTON_ID order. The second argument is the touch name that menus
		// compare input against, such as "btn_center".
		m_button[0] = new MenuObjectButton(BUTTON_SYNOPSIS, LEFT);
		m_button[1] = new MenuObjectButton(BUTTON_RETURN, CENTER);
		m_button[2] = new MenuObjectButton(BUTTON_RETURN, RIGHT);
		m_button[3] = new MenuObjectButton(BUTTON_RETURN, BATTLE_LEFT);
		m_button[4] = new MenuObjectButton(BUTTON_RETURN, BATTLE_CENTER);
		m_button[5] = new MenuObjectButton(BUTTON_RETURN, BATTLE_RIGHT);

		for(int i = 0; i < (int)BUTTON_ID.MAX; i++){
			m_button[i].SetVisible(false);
			m_button[i].SetScale(0.5f);
			m_button[i].RegisterTouchList(false, 0);
			m_button[i].SetEnableTouch(false);

			AddMenuObject(m_button[i]);
		}
		//--------
		InitButtonPosAll();
	}

	/// <summary>
	/// ボタン位置を左右のUI可変対応にセット
	/// </summary>
	public void InitButtonPosAll(){
		int buttonId = 0;
		for(int i = 0; i < (int)BUTTON_ID.MAX; i++){
			// This sets bits 0 to 5, giving the mask 63, so every button gets placed.
			buttonId |= 1 << i;
		}
		InitButtonPos(buttonId);
	}

	/// <summary>
	/// ボタン位置を左右のUI可変対応にセット
	/// </summary>
	public void InitButtonPos(BUTTON_ID buttonId){
		InitButtonPos((int)buttonId);
	}

	/// <summary>
	/// ボタン位置を左右のUI可変対応にセット
	/// </summary>
	public void InitButtonPos(int buttonId){
		//------------------------------
		int drawWidth = ScreenCtrl.m_DrawWidth;
		int drawHeight = ScreenCtrl.m_DrawHeight;

		//------------------------------
		float uiWidthScale = 1.0f;
		float uiHeiScale = 1.0f;

		// The height scale maps the screen onto a layout 540 units tall. The width scale is the
		// layout width in those units divided by 960, capped at 1 so buttons never move past the
		// 960-wide positions. Example: 1920x1080 gives 0.5 and 1.0, and 1440x1080 gives 0.5 and
		// 0.75. A size of 0 leaves the matching scale at 1.
		if(drawHeight > 0){
			uiHeiScale = 540.0f / drawHeight;
		}

		if(drawWidth > 0){
			uiWidthScale = drawWidth * uiHeiScale / 960.0f;
		}
		uiWidthScale = uiWidthScale > 1.0f ? 1.0f : uiWidthScale;

		//------------------------------
		// メニューウィンドウのボタン位置をセット
		float tmpY = -270 + m_button[(int)BUTTON_ID.LEFT].height * 0.5f;
		float tmpX = 0;
		if((buttonId & 2) != 0){//CENTER
			m_button[(int)BUTTON_ID.CENTER].SetPosition(tmpX, tmpY);
		}

		// The right button's outer edge meets the scaled half width. At a width scale of 0.75, x
		// is 360 minus half the button width. The left button uses the same value mirrored.
		tmpX = 960.0f * uiWidthScale * 0.5f - m_button[(int)BUTTON_ID.LEFT].width * 0.5f;
		if((buttonId & 4) != 0){//RIGHT
			m_button[(int)BUTTON_ID.RIGHT].SetPosition(tmpX, tmpY);
		}

		tmpX = -tmpX;
		if((buttonId & 1) != 0){//LEFT
			m_button[(int)BUTTON_ID.LEFT].SetPosition(tmpX, tmpY);
		}

		//------------------------------
		// バトルウィンドウのボタン位置をセット
		tmpY = -178.2f + m_button[(int)BUTTON_ID.LEFT].height * 0.33f;
		tmpX = 0;
		if((buttonId & 16) != 0){//BATTLE_CENTER
			m_button[(int)BUTTON_ID.BATTLE_CENTER].SetPosition(tmpX, tmpY);
		}

		tmpX = 245.1f;
		if((buttonId & 32) != 0){//BATTLE_RIGHT
			m_button[(int)BUTTON_ID.BATTLE_RIGHT].SetPosition(tmpX, tmpY);
		}

		tmpX = -tmpX;
		if((buttonId & 8) != 0){//BATTLE_LEFT
			m_button[(int)BUTTON_ID.BATTLE_LEFT].SetPosition(tmpX, tmpY);
		}
	}

	/// <summary>
	/// ボタン位置を変更
	/// </summary>
	public void SetButtonPos(BUTTON_ID buttonId, float x, float y){
		m_button[(int)buttonId].SetPosition(x, y);
	}

	/// <summary>
	/// 指定したボタンの描画を設定する
	/// </summary>
	public void SetVisible(BUTTON_ID buttonId, bool isVisible){
		//--------
		if(GameCore.m_commonWork._touch_button == 1){
			// When _touch_button is 1, every button is hidden and untouchable, whatever the caller
			// asks for.
			isVisible = false;
		}
		//--------
		switch(buttonId){
			// MAX is not a button and would index past the end of m_button, so it is ignored.
			case MenuButton.BUTTON_ID.MAX:
				return;
			default:
				break;
		}
		//--------
		m_button[(int)buttonId].SetEnableTouch(isVisible);
		m_button[(int)buttonId].SetVisible(isVisible);
	}

	/// <summary>
	/// 指定したボタンの画像を変更する
	/// </summary>
	public void ChangeButtonType(BUTTON_ID buttonId, BUTTON_TYPE buttonType){
		//--------
		if(GameCore.m_commonWork._touch_button == 1){
			// In that same case, texture changes are skipped entirely.
			return;
		}
		//--------
		m_button[(int)buttonId].ChangeTexture(m_buttonPath[(int)buttonType]);
	}

	/// <summary>
	/// Set button layer
	/// </summary>
	public void SetTouchLayer(int layer){
		string[] buttonNames = {
			LEFT, CENTER, RIGHT, BATTLE_LEFT, BATTLE_CENTER, BATTLE_RIGHT
		};
		// One layer is applied to all six touch names.
		InputManager.SetTouchLayer(buttonNames, layer);
	}
}
