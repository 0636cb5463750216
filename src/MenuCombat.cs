/*
 * Runs the combat overlay as a state machine over Mode, advancing one step per Update.
 * SetWindowMode releases any sub-window that is open and queues an initialize state. Update then
 * creates the MenuCombatInfo or MenuCombatTactics window, runs it and releases it when it closes.
 * After an info window the machine returns to Battle; after tactics it returns to None. Tactics
 * entries are collected with SetTactics before a tactics window opens. The chosen tactic is read
 * with GetSelectTactics once IsEnd turns true.
 */
using UnityEngine;

internal class MenuCombat : MenuBase {
	//================================================================
	// プライベート定数
	//================================================================
	private const int TACTICS_MAX = 6;						// 戦術の最大数

	//================================================================
	// プライベート変数
	//================================================================
	private MenuCombatBase m_MenuBase;
	private MenuCombatInfo m_MenuInfo;
	private MenuCombatTactics m_MenuTactics;
	private Mode m_Mode;

	/// <summary>
	/// The number of filled leading slots in both arrays. SetTactics appends at this index.
	/// </summary>
	private int m_tacticsMax;								// ウィンドウに表示する戦術の数
	private int[] m_tacticsIds = new int[TACTICS_MAX];		// ウィンドウに表示する戦術ＩＤ
	private int[] m_tacticsCounts = new int[TACTICS_MAX];	// ウィンドウに表示する回数
	/// <summary>
	/// Stays -1 until a tactics window has been released.
	/// </summary>
	private int m_selectTactics = -1;						// 選択した戦術のIndex

	/// <summary>ウィンドウの表示モード</summary>
	public enum WindowMode {
		NONE,			/// なし
		INIT_INFO,		/// 情報ウィンドウオープンの初期化
		INFO,			/// 情報ウィンドウを表示する
		BATTLE,
		TACTICS,
	}


	//================================================================
	// メニュー処理
	//================================================================
	public MenuCombat(MENU_ID type) : base(type){
	}

	~MenuCombat(){
	}

	//================================================================
	// ローカルメソッド
	//================================================================

	//----------------------------------------------------------------
	// 初期化
	//----------------------------------------------------------------
	protected override void Initialize(){
		m_menuManager.DeleteWall();					// 壁を削除する

		// Starting in None makes IsEnd return true until SetWindowMode is called.
		m_Mode = Mode.None;							// 内部モードを初期化する
		
		m_MenuBase = new MenuCombatBase(MENU_ID.COMBAT_BASE);
		m_MenuBase.Initialize_();

		// All entries are cleared to -1 so nothing is left over from an earlier run.
		InitializeTacticsInfo();					// 戦術の管理情報を初期化する
	}

	//----------------------------------------------------------------
	// メニューの解放を行う
	//----------------------------------------------------------------
	protected override void Release(){
		m_MenuBase.Release_();
	}

	//----------------------------------------------------------------
	// メニュー制御
	//----------------------------------------------------------------
	protected override void Update(){
		switch(m_Mode){
		case Mode.OpenInfoInitialize:	// 情報ウィンドウオープンの初期化
			m_MenuInfo = new MenuCombatInfo(MENU_ID.COMBAT_INFO);
			m_MenuInfo.Initialize_();

			m_Mode = Mode.OpenInfo;
			break;

		case Mode.OpenInfo:				// 情報ウィンドウオープン
			// A touch release anywhere closes this info window.
			UpdateOpenInfo();
			break;

		case Mode.OpenInfoRelease:		// 情報ウィンドウオープン解放
			m_MenuInfo.Release_();

			// Both info paths go back to the battle buttons rather than ending the menu.
			m_Mode = Mode.BattleInitialize;
			break;

		case Mode.BattleInitialize:		// バトルウィンドウ初期化
			SetMenuButton(MenuButton.BUTTON_TYPE.INFO, MenuButton.BUTTON_TYPE.PAUSE, MenuButton.BUTTON_TYPE.STRATEGY, true);

			m_Mode = Mode.Battle;
			break;

		// Battle has no per-frame work. The mode stays here until SetWindowMode changes it.
		case Mode.Battle:				// バトル
			UpdateBattle();
			break;

		case Mode.BattleRelease:		// バトル解放
			break;

		case Mode.InfoInitialize:		// 情報ウィンドウ初期化
			SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);

			m_MenuInfo = new MenuCombatInfo(MENU_ID.COMBAT_INFO);
			m_MenuInfo.Initialize_();

			m_Mode = Mode.Info;
			break;

		case Mode.Info:					// 情報ウィンドウ
			UpdateInfo();
			break;

		case Mode.InfoRelease:			// 情報ウィンドウ解放
			m_MenuInfo.Release_();

			m_Mode = Mode.BattleInitialize;
			break;

		case Mode.TacticsInitialize:	// 戦法ウィンドウ初期化
			SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, true);

			m_MenuTactics = new MenuCombatTactics(MENU_ID.COMBAT_TACTICS);
			m_MenuTactics.Initialize_();

			m_Mode = Mode.Tactics;

			// All six slots are passed on, including empty ones whose id and count are -1.
			for(int i = 0; i < TACTICS_MAX; i++){
				m_MenuTactics.SetTactics(i, m_tacticsIds[i], m_tacticsCounts[i]);
			}
			break;

		case Mode.Tactics:				// 戦法ウィンドウ
			m_MenuTactics.Update_();
			if(m_MenuTactics.IsEnd()){
				m_Mode = Mode.TacticsRelease;
			}
			break;

		case Mode.TacticsRelease:		// 戦法ウィンドウ
			// This clears the collected entries so the next tactics window starts empty. The
			// selection is read before Release_ is called.
			InitializeTacticsInfo();    // 戦術の管理情報を初期化する
			m_selectTactics = m_MenuTactics.GetSelectTactics();
			m_MenuTactics.Release_();

			m_Mode = Mode.None;
			break;
		}
	}

	//----------------------------------------------------------------
	// 情報ウィンドウを表示する
	//----------------------------------------------------------------
	public void UpdateOpenInfo(){


		// 情報ウィンドウ
		m_MenuInfo.Update_();

		// タッチキャンセル
		if(InputManager.is_touch_up()){
			m_Mode = Mode.OpenInfoRelease;
		}
	}

	//----------------------------------------------------------------
	// バトルウィンドウを表示する
	//----------------------------------------------------------------
	public void UpdateBattle(){
	}

	//----------------------------------------------------------------
	// 情報ウィンドウを表示する
	//----------------------------------------------------------------
	public void UpdateInfo(){

		// 情報ウィンドウ
		m_MenuInfo.Update_();

		switch(InputManager.get_button_name_touch_up(0))
		{
		case "btn_right":
			// The return button goes through OpenInfoRelease, which releases the info window and
			// reaches BattleInitialize just as InfoRelease would.
			m_Mode = Mode.OpenInfoRelease;
			break;
		}
	}

	//----------------------------------------------------------------
	// ウィンドウの表示モードを設定する
	//----------------------------------------------------------------
	public void SetWindowMode(WindowMode mode){
		// Only states with a live window release it; the initialize states haven't created one
		// yet. Leaving Tactics this way neither reads a selection nor clears the entries.
		switch(m_Mode){
		case Mode.OpenInfo:				// 情報ウィンドウオープン
			m_MenuInfo.Release_();
			break;

		case Mode.Battle:				// バトル
			break;

		case Mode.Info:					// 情報ウィンドウ
			m_MenuInfo.Release_();
			break;

		case Mode.Tactics:				// 戦法ウィンドウ
			m_MenuTactics.Release_();
			break;
		}

		switch(mode){
		case WindowMode.NONE:			// なし
			m_Mode = Mode.None;
			break;

		case WindowMode.INIT_INFO:		// 情報ウィンドウオープンの初期化
			m_Mode = Mode.OpenInfoInitialize;
			break;

		case WindowMode.BATTLE:			// バトルウィンドウ初期化
			m_Mode = Mode.BattleInitialize;
			break;

		case WindowMode.INFO:			// 情報ウィンドウ初期化
			m_Mode = Mode.InfoInitialize;
			break;

		case WindowMode.TACTICS:		// 戦法ウィンドウ初期化
			m_Mode = Mode.TacticsInitialize;
			break;
		}
	}

	//----------------------------------------------------------------
	// 終了か？
	//----------------------------------------------------------------
	public bool IsEnd(){
		return (m_Mode == Mode.None);
	}

	//----------------------------------------------------------------
	// 戦術の管理情報を初期化する
	//----------------------------------------------------------------
	private void InitializeTacticsInfo(){
		for(int i = 0; i < TACTICS_MAX; i++){
			m_tacticsIds[i] = -1;
			m_tacticsCounts[i] = -1;
		}
		m_tacticsMax = 0;
	}

	//----------------------------------------------------------------
	// 戦術を追加する
	//----------------------------------------------------------------
	// 引数 : 追加する位置
	// 引数 : 戦術ＩＤ
	// 引数 : 回数
	// 戻値 : なし
	//----------------------------------------------------------------
	public void SetTactics(int idx, int tacticsID, int count = -1){
		// Writes are kept gap-free: an index past the current count is moved to the end, so the
		// index written never exceeds 5. Example: with 2 entries, SetTactics(5, id) writes slot 2
		// and the count becomes 3. Once all six slots are filled, indexes of 6 and up are dropped,
		// and lower indexes overwrite.
		if(m_tacticsMax == TACTICS_MAX && idx >= TACTICS_MAX){ return; }

		if(idx > m_tacticsMax){ idx = m_tacticsMax; }

		m_tacticsIds[idx] = tacticsID;
		m_tacticsCounts[idx] = count;
		// Only an append grows the count. Overwriting an existing slot leaves the count as it is.
		if(idx >= m_tacticsMax){
			m_tacticsMax++;
		}
	}

	//----------------------------------------------------------------
	// 選択した戦術ＩＤを取得する
	//----------------------------------------------------------------
	// 戻値 : 戦術ＩＤ
	//----------------------------------------------------------------
	public int GetSelectTactics(){
		return m_selectTactics;
	}

	/*******************************************************************/
	/// メニューの内部モード
	private enum Mode {
		None,					/// なし
		OpenInfoInitialize,		/// 情報ウィンドウオープンの初期化
		OpenInfo,				/// 情報ウィンドウオープン
		OpenInfoRelease,		/// 情報ウィンドウオープン解放
		BattleInitialize,		/// バトルウィンドウ初期化
		Battle,					/// バトル
		BattleRelease,			/// バトル解放
		InfoInitialize,			/// 情報ウィンドウ初期化
		Info,					/// 情報ウィンドウ
		InfoRelease,			/// 情報ウィンドウ解放
		TacticsInitialize,		/// 戦法ウィンドウ初期化
		Tactics,				/// 戦法ウィンドウ
		TacticsRelease,			/// 戦法ウィンドウ
	}
}
