/*
 * Runs the command menu of a trade battle screen as a small state machine held in m_state. Update
 * reads touch and key input each frame and sends it to Decision, GiveUpCheck, Cancel or Pause,
 * depending on the state. The results are exposed through IsSelect, IsGiveUp, IsPause and
 * GetSelectIdx. The screen is driven through CommandMode, the Set*Text methods, SetResult with
 * AddResultInfo, and GiveUp. Speech text is shown in one of three fonts, and tactics messages can
 * be wrapped into a second two-line font. A nested ResultWindow shows a queue of result entries,
 * one entry per confirm.
 */
using System;
using UnityEngine;
using System.Collections.Generic;



public class MenuAcquisitionMain : MenuBase
{
	//----------------------------------------------------------------------
	//	定数定義
	//----------------------------------------------------------------------
	private const int NOT_COMMAND = 0;
	private const int MAIN = 1;
	private const int RESULT = 2;
	private const int GIVE_UP_CHECK = 3;
	private const int GIVE_UP = 4;
	private const int PAUSE = 5;

	/// <summary>
	/// Message kinds taken by SetPlayerText and SetEnemyText as the type argument; SetText picks
	/// the sheet row and tokens from this value, and m_textData supplies the index or amount.
	/// </summary>
	public const int TEXT_MONEY = 0;
	public const int TEXT_GROUP_LEARN = 1;
	public const int TEXT_GROUP = 2;
	public const int TEXT_TACTICS = 3;
	public const int TEXT_ALIANCE = 4;
	public const int TEXT_DATE = 5;
	public const int TEXT_NEXT_DAY = 6;
	public const int TEXT_NOT_EFFECT = 7;
	public const int TEXT_REACTION_TACTICS = 8;
	public const int TEXT_DISABLE_TACTICS = 9;

	private const int TEXT_PLAYER = 0;
	private const int TEXT_ENEMY = 1;
	private const int TEXT_COMMON = 2;
	private const int TEXT_NONE = 3;

	/// <summary>
	/// Values for SetResult; each selects one fixed line for the common text, and any other value
	/// leaves the previous text in place.
	/// </summary>
	public const int RESULT_TEXT_OFFENSE_WIN = 0;
	public const int RESULT_TEXT_OFFENSE_LOSE = 1;
	public const int RESULT_TEXT_DEFFENCE_WIN = 2;
	public const int RESULT_TEXT_DEFFENCE_LOSE = 3;
	public const int RESULT_TEXT_GIVE_UP = 4;

	/// <summary>
	/// Entry kinds for AddResultInfo; ResultWindow.SetDrawType switches on them.
	/// </summary>
	public const int RESULT_INFO_PROPERTY = 0;
	public const int RESULT_INFO_TACTICS = 1;

	//----------------------------------------------------------------------
	//	変数宣言
	//----------------------------------------------------------------------

	MenuTalkWindow m_talkWindow;

	/// <summary>
	/// Current mode, one of the private constants above; Initialize ends by setting NOT_COMMAND, so
	/// the MAIN initializer holds only until then.
	/// </summary>
	int m_state = MAIN;
	/// <summary>
	/// State to go back to when a pause ends; written only when entering PAUSE.
	/// </summary>
	int m_prevState;
	/// <summary>
	/// Counts frames handled in RESULT so the first queued entry is opened only once, on the first
	/// RESULT frame.
	/// </summary>
	int m_resultProc;
	
	private	int		m_select;						// 選択ポインタカウンタ
	private	int		m_prevSelect;					// 選択ポインタ保存用
	private	int		m_selectMax;					// 選択項目の数
	/// <summary>
	/// Maps each visible button position to a command id (0 to 4, or 5 while the give-up prompt is
	/// shown); GetSelectIdx reads it at m_select.
	/// </summary>
	private	int[]	m_selectList = new int[5];		// 選択項目
	private bool	m_isSelect;
	private bool	m_isGiveup;
	private bool	m_isVisibleCommand;
	
	MenuObjectTexture m_window;
	
	MenuObjectFont	m_commonText;
	MenuObjectFont	m_playerText;
	MenuObjectFont	m_enemyText;
	/// <summary>
	/// Extra font objects used when a message needs two lines; SetText shows one of them in place
	/// of the single-line player or enemy font.
	/// </summary>
	MenuObjectFont	m_playerTextNewLine;
	MenuObjectFont	m_enemyTextNewLine;
	/// <summary>
	/// Argument for the current message: an amount, a row index or a date, read according to
	/// m_textType.
	/// </summary>
	long			m_textData;
	int				m_textVisibleType = TEXT_COMMON;
	int				m_textType = TEXT_DATE;

	/// <summary>
	/// FIFO queue of result entries; Update opens the first one and each later Decision opens the
	/// next.
	/// </summary>
	List<ResultInfo> m_resultInfoList = new List<ResultInfo>();
	ResultWindow m_resultWindow;

	/// <summary>
	/// Stays true until SetVisibleCommand(true) first runs; while true, Update ignores all input in
	/// the PAUSE and NOT_COMMAND states, and Initialize hides the left button.
	/// </summary>
	private bool m_isNotPause = true;

	//----------------------------------------------------------------------
	//	初期化
	//----------------------------------------------------------------------

	public MenuAcquisitionMain(MENU_ID type) : base(type)
	{
		// Each touch name is also a button object; SetSelectItem relabels and hides them by
		// position, so the order of this array defines the command slots 0 to 4.
		m_menuWindowName = "trademenu0201a";
		m_currentTouchList =	new string[]{
							"mtxt_cmd_1090",
							"mtxt_cmd_1091",
							"mtxt_cmd_1092",
							"mtxt_cmd_1093",
							"mtxt_cmd_1094"
						};

		// Created here but only laid out in Initialize, which registers its fonts with the
		// MenuManager.
		m_resultWindow = new ResultWindow();
	}

	// Use this for initialization
	protected override void Initialize()
	{
		MenuObjectTexture ttd1, ttd2, ttd3;

		ttd1 = new MenuObjectTexture("menu/menu/trd_obi01.png", "trd_obi01_01");
		ttd2 = new MenuObjectTexture("menu/menu/trd_obi01.png", "trd_obi01_02");
		ttd3 = new MenuObjectTexture("menu/menu/trd_obi02.png");

		// The first and third bands share y = -153 and the second sits at 205.11; all three are
		// added to the window after their positions are set.
		Vector3 tv = new Vector3(0, 0);
		tv.y = -153;
		ttd1.position = tv;
		ttd3.position = tv;
		tv.y = 205.11f;
		ttd2.position = tv;
		m_menuWindow.AddMenuObject(ttd1);
		m_menuWindow.AddMenuObject(ttd2);
		m_menuWindow.AddMenuObject(ttd3);

		string[] coins = {
			"trtxt_bidval_001_R",
			"trtxt_bidval_002_R"
		};
		// Places each coin icon so its left edge lines up with the amount text's original left
		// edge (x = textX - textWidth/2 + iconWidth/2). The text then moves right by the icon
		// width and is anchored on its left, so the amounts grow away from the icon.
		for( int i = 0; i < coins.Length; ++i )
		{
			MenuObject	moIcon = GetMenuObject( "pic_coin_" + ( i + 1 ).ToString( "000" ) );
			MenuObjectFont	moFont = GetMenuObjectFont( coins[i] );
			FbxObjSetX( moIcon, moFont.position.x - moFont.width * 0.5f + moIcon.width * 0.5f );
			FbxObjSetX( moFont, moFont.position.x + moIcon.width );
			moFont.SetBasePoint( BasePointType.LEFT );
		}

		
		//ウィンドウ内メッセージ
		m_commonText	= GetMenuObjectFont( "mtxt_trdar_C" );
		m_playerText	= GetMenuObjectFont( "mtxt_n_002_R" );
		m_enemyText		= GetMenuObjectFont( "mtxt_n_001" );
		

		m_enemyText		= GetMenuObjectFont( "mtxt_n_001" );
		m_playerText	= GetMenuObjectFont( "mtxt_n_002_R" );

		// Second-line fonts copy the rect of the enemy font and start empty; both are moved to y =
		// 218.7 below so they sit at the same height.
		m_enemyTextNewLine = new MenuObjectFont( "mtxt_n_003", m_enemyText.rect, string.Empty );
		m_playerTextNewLine = new MenuObjectFont( "mtxt_n_004", m_enemyText.rect, string.Empty );
		m_enemyTextNewLine.position = m_enemyText.position;

		// In English the player's two-line font keeps the player text x and is anchored with
		// TRADE_RIGIT; other languages use a fixed position.
		if( GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH)
		{
			m_playerTextNewLine.position = m_playerText.position;
			FbxObjSetY( m_playerTextNewLine, 218.7f );
			m_playerTextNewLine.SetBasePoint( BasePointType.TRADE_RIGIT );
		}
		else
		{
			m_playerTextNewLine.position = new Vector3(-38, 218.7f);
		}

		FbxObjSetY( m_enemyTextNewLine, 218.7f );

		m_menuWindow.AddMenuObject( m_enemyTextNewLine );
		m_menuWindow.AddMenuObject( m_playerTextNewLine );

		// Hides the shared MenuWall object for as long as this menu exists; Release shows it
		// again.
		m_menuManager.GetMenuObject("MenuWall", false).SetVisible(false);

		m_resultWindow.Initialize();
		// SetText is called before any data is given, so it shows the TEXT_DATE message with
		// m_textData 0.
		SetText();
		SetSelectObject( m_currentTouchList[m_select], true, true );

		m_isSelect = false;
		m_isGiveup = false;

		//物件名表示
		int	pid = (TradeManager.selectPropertyId);
		int	tcid = (TradeManager.enemyCompanyId);
		string	pName = string.Empty;
		if(tcid < 20){
			pName = MenuManager.GetOtherCompanyName(tcid);
		}else{
			pName = MenuManager.GetPropertyName(pid);
		}

		GetMenuObjectFont( "trtxt_comnam_001" ).SetText(pName);
		GetMenuObjectFont( "trtxt_comnam_002_R" ).SetText(MenuManager.GetMyCompanyName());

		SetSelectItem(false);

		GetMenuObjectBase("pic_active").SetVisible(false);

		m_talkWindow = new MenuTalkWindow();
		// The talk window height grows by 46 per command row: for example, three commands give 128
		// + 3 * 46 = 266. SetSelectWindow resizes it the same way.
		m_talkWindow.Initialize(520, 100, 818, 128 + (m_selectMax * 46));
		m_talkWindow.SetPriority(3000);
		m_talkWindow.SetAlpha(200);
		m_talkWindow.SetVisible(false);
		SetVisibleCommand(false);

		if( m_isNotPause )
		{
			SetMenuButton( MenuButton.BUTTON_ID.LEFT, MenuButton.BUTTON_TYPE.NONE);
		}

		// Starts with commands hidden; CommandMode(true) is needed before the buttons react.
		m_state = NOT_COMMAND;

	}

	//----------------------------------------------------------------------
	//	解放
	//----------------------------------------------------------------------
	protected override void Release()
	{
		// Undoes the changes made in Initialize: the wall is shown again and both talk windows are
		// torn down.
		m_menuManager.GetMenuObject("MenuWall", false).SetVisible(true);
		m_resultWindow.Release();
		m_talkWindow.Term();
	}

	//----------------------------------------------------------------------
	//	更新
	//----------------------------------------------------------------------
	protected override void Update()
	{
		//各項目操作
		
		m_isSelect = false;

		// After GiveUp no input is read at all.
		if( m_state == GIVE_UP )
		{
			return;
		}

		string	button = InputManager.get_button_name_touch_up(0);

		// Pausing works here only once the command window has been shown at least once. Key code
		// 1024 is the pause key, the same code used in the switch below. Pausing from NOT_COMMAND
		// stores NOT_COMMAND as the previous state, so resuming leaves the commands hidden.
		if(m_state == PAUSE || m_state == NOT_COMMAND)
		{
			if( m_isNotPause )
			{
				return;
			}

			if (button == "btn_left")
			{
				Pause();
			}
			else if (InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal) == 1024)
			{
				Pause();
			}
			return;
		}
		else if (m_state == RESULT)
		{
			// On the first RESULT frame the oldest queued entry is opened and removed. Later
			// confirms go through Decision, which opens the next entry. When the queue is empty,
			// Decision sets m_isSelect instead.
			if (m_resultProc == 0)
			{
				if (m_resultInfoList != null && m_resultInfoList.Count > 0)
				{
					SEkettei1();
					m_resultWindow.SetVisible(true);
					m_resultWindow.SetDrawType(m_resultInfoList[0].type, m_resultInfoList[0].id);
					m_resultInfoList.RemoveAt(0);
				}
				m_resultProc++;
			}

			// Only confirm is accepted in RESULT; pause and the other buttons are ignored here.
			if ((InputManager.get_button_name_touch_up(0) == "btn_center") ||
				(InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal) == 16)) {
				Decision();
			}
			return;
		}

		if(button.Length > 0){
			switch(button){
			case "btn_right":
				GiveUpCheck();
				break;
			case "btn_center":
				Decision();
				break;
			case "btn_left":
				Pause();
				break;
			default:
				// Any other touched name is checked against the command buttons; a hit moves
				// m_select to it and confirms at once, with no separate confirm press.
				if(CursorTouch(ref m_select, m_currentTouchList, button)){
					SEselect();
					Decision();
				}
				break;
			}
		}else{
			int		input = 0;
			// The give-up prompt reads keys with the first argument set to true, unlike the main
			// command list.
			if( m_state == GIVE_UP_CHECK )
			{
				input = InputManager.GetMenuInput(true, 0, InputManager.KeyInputType.Normal);
			}
			else
			{
				input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			}

			if(input > 0){
				switch(input){
				case 16:			//決定
					Decision();
					break;
				case 64:			//今日は終わり（今日の予定）
					GiveUpCheck();
					break;
				case 32:			// キャンセル
					Cancel();
					break;
				case 1024:		// ゲーム一時停止
					Pause();
					break;

				default:
					// Arrow input moves m_select within the m_selectMax active rows and moves the
					// highlight; it does not confirm.
					if(CursorInput(ref m_select, input, 1, m_selectMax)){
						SEselect();
						SetSelectObject( m_currentTouchList[m_select], true, true );
					}
					break;
				}
			}
		}
	}

	//----------------------------------------------------------------------
	//	描画
	//----------------------------------------------------------------------
	protected override void Draw()
	{
		m_resultWindow.Draw();
		m_talkWindow.Draw();
	}
	//----------------------------------------------------------------------
	//	選択決定時処理
	//----------------------------------------------------------------------
	void		Decision()
	{
		// Confirming the give-up prompt only raises m_isGiveup and leaves the state as
		// GIVE_UP_CHECK; GiveUp has to be called from outside to end input.
		if(m_state == GIVE_UP_CHECK)
		{
			SEkettei1();
			m_isGiveup = true;
			return;
		}
		else if(m_state == RESULT)
		{
			if (m_resultInfoList != null && m_resultInfoList.Count > 0)
			{
				SEkettei1();
				m_resultWindow.SetDrawType(m_resultInfoList[0].type, m_resultInfoList[0].id);
				m_resultInfoList.RemoveAt(0);
			}
			else
			{
				SEkettei2();
				m_isSelect = true;
			}
			return;
		}

		SEkettei2();
		m_isSelect = true;
	}

	//----------------------------------------------------------------------
	//	ギブアップチェック
	//----------------------------------------------------------------------
	void		GiveUpCheck()
	{
		// Toggles between MAIN and the give-up prompt. Entering it saves the cursor, shows one row
		// labelled from CMD 1095 with command id 5, and shrinks the window to one row. Leaving it
		// calls SetSelectItem(false) before restoring m_prevSelect, so the saved cursor overrides
		// the reset to 0 that SetSelectItem makes when the row count changes.
		if(m_state == MAIN)
		{
			SEselect();
			m_state		= GIVE_UP_CHECK;
			m_prevSelect = m_select;
			m_select = 0;
			SetSelectObject( m_currentTouchList[m_select], true, true );
			SetSelectItem(true);
			SetSelectWindow(1);

			SetMenuButton(	MenuButton.BUTTON_TYPE.PAUSE,
							MenuButton.BUTTON_TYPE.OK,
							MenuButton.BUTTON_TYPE.RETURN, true);
		}
		else if(m_state == GIVE_UP_CHECK)
		{
			SEcancel();
			m_state = MAIN;
			SetSelectItem(false);
			m_select = m_prevSelect;
			SetSelectObject( m_currentTouchList[m_select], true, true );
			SetSelectWindow(m_selectMax);

			SetMenuButton(	MenuButton.BUTTON_TYPE.PAUSE,
							MenuButton.BUTTON_TYPE.OK,
							MenuButton.BUTTON_TYPE.GIVEUP, true);
		}
	}

	//----------------------------------------------------------------------
	//	ポーズ
	//----------------------------------------------------------------------
	void	Pause()
	{
		// Each call toggles the pause and also pauses or resumes the play-time clock through
		// GameCore.PausePlayTime.
		SEkettei3();
		if(m_state != PAUSE){
			GameCore.PausePlayTime(true);
			m_prevState = m_state;
			m_state = PAUSE;
			SetVisibleCommand(false);
		}else{
			GameCore.PausePlayTime(false);
			m_state = m_prevState;
			// When resuming, the right button shows GIVEUP only when the restored state is MAIN;
			// any other command state, such as the give-up prompt, gets RETURN.
			if(m_state != NOT_COMMAND){
				SetVisibleCommand(true);
				if(m_state == MAIN){
					SetMenuButton(	MenuButton.BUTTON_TYPE.PAUSE,
									MenuButton.BUTTON_TYPE.OK,
									MenuButton.BUTTON_TYPE.GIVEUP, true);
				}else{
					SetMenuButton(	MenuButton.BUTTON_TYPE.PAUSE,
									MenuButton.BUTTON_TYPE.OK,
									MenuButton.BUTTON_TYPE.RETURN, true);
				}
			}
		}
	}

	//----------------------------------------------------------------------
	//	キャンセル
	//----------------------------------------------------------------------
	void	Cancel()
	{
		// Cancel has an effect only in the give-up prompt, where it behaves like pressing the
		// give-up button again.
		if(m_state == GIVE_UP_CHECK)
		{
			GiveUpCheck();
			return;
		}
	}

	//----------------------------------------------------------------------
	//	案件で提案する
	//----------------------------------------------------------------------
	public bool IsSelect()
	{
		return m_isSelect;
	}

	public bool IsGiveUp()
	{
		return m_isGiveup;
	}

	public bool IsPause()
	{
		return (m_state == PAUSE);
	}

	//----------------------------------------------------------------------
	//	所持アイテム選択
	//----------------------------------------------------------------------

	private void SetSelectItem(bool isGiveUp)
	{
		// Builds the command list from what the player owns. Slots are appended in the fixed order
		// property, group, tactics, money, alliance. When selectPropertyId is 106, only the first
		// two are offered. Example: property and tactics tables filled, money 0, no alliance →
		// m_selectList = {0, 2}, m_selectMax = 2.
		if(isGiveUp){
			m_selectList[0] = 5;
			( GetMenuObjectFont( m_currentTouchList[0] ) ).SetMenuListText(MenuSheetType.CMD, 1095);
			m_selectMax = 1;
		}
		else
		{
			bool	flag = (TradeManager.selectPropertyId == 106);
			int		itmp = 0;
			if(TradeManager.pPrIdTable.Length > 0){
				m_selectList[itmp++] = 0;
			}
			if(TradeManager.pGrIdTable.Length > 0){
				m_selectList[itmp++] = 1;
			}
			if(TradeManager.pTaIdTable.Length > 0 && flag == false){
				m_selectList[itmp++] = 2;
			}
			if(TradeManager.pMoney > 0 && flag == false){
				m_selectList[itmp++] = 3;
			}
			if(MenuManager.GetTradeAlianceTable(true).Length > 0 && flag == false){
				m_selectList[itmp++] = 4;
			}
			// Resets the cursor whenever the row count changes, so m_select stays below
			// m_selectMax.
			if(m_selectMax != itmp){
				m_select = 0;
			}
			m_selectMax = itmp;
			// Button i is relabelled with the naming data of the button at position
			// m_selectList[i]. In the example above, the second button shows the label of
			// "mtxt_cmd_1092".
			for(int i = 0; i < m_selectMax; i++)
			{
				( GetMenuObjectFont( m_currentTouchList[i] ) ).SetNamingData(
					NamingAnalysis.Analysis( m_currentTouchList[m_selectList[i]] ) );
			}
		}

		// Buttons at positions m_selectMax and above are hidden and stop taking touches.
		for(int i = 0; i < m_currentTouchList.Length; i++)
		{
			MenuObject	moButton = GetMenuObject( m_currentTouchList[i] );
			moButton.SetVisible( i < m_selectMax );
			moButton.SetEnableTouch( i < m_selectMax );
		}
	}

	// タクティクスウィンドウの大きさを設定
	private void SetSelectWindow(int selectNum)
	{
		if( m_talkWindow == null ) return;
		m_talkWindow.SetRect(520, 100, 818, 128 + (selectNum * 46));
	}

	//　選択されたコマンドを取得
	public int GetSelectIdx()
	{
		// Returns the command id (0 to 5) of the highlighted row, not the row position.
		return m_selectList[m_select];
	}

	/// <summary>
	/// The four setters below store the speaker, message kind and data, then call SetText at once,
	/// so each call replaces the message currently shown.
	/// </summary>
	public void SetPlayerText( int type, long data )
	{
		m_textVisibleType	= TEXT_PLAYER;
		m_textType			= type;
		m_textData			= data;
		SetText();
	}

	public void SetEnemyText( int type, long data )
	{
		m_textVisibleType	= TEXT_ENEMY;
		m_textType			= type;
		m_textData			= data;
		SetText();
	}

	public void NextDayText()
	{
		m_textVisibleType	= TEXT_COMMON;
		m_textType			= TEXT_NEXT_DAY;
		m_textData			= 0;
		SetText();
	}

	public void SetDateText( int date )
	{
		m_textVisibleType	= TEXT_COMMON;
		m_textType			= TEXT_DATE;
		m_textData			= date;
		SetText();
	}

	private void SetText()
	{
		// All five fonts are hidden first, so only the one chosen below shows. TEXT_NONE, or any
		// other visible type, leaves mof null and nothing is shown.
		m_enemyText.SetVisible( false );
		m_commonText.SetVisible( false );
		m_playerText.SetVisible( false );
		m_playerTextNewLine.SetVisible( false );
		m_enemyTextNewLine.SetVisible( false );

		MenuObjectFont mof = null;
		MenuObjectFont moNew = null;

		switch( m_textVisibleType )
		{
		case TEXT_PLAYER:	mof = m_playerText;	moNew = m_playerTextNewLine;	break;
		case TEXT_ENEMY:	mof = m_enemyText;	moNew = m_enemyTextNewLine;		break;
		// The common speaker has no second-line font, so the tactics and forced two-line handling
		// below fall through to a plain SetText for it.
		case TEXT_COMMON:	mof = m_commonText;		break;
		}
		if( mof == null ) return;
		mof.SetVisible( true );
		bool	bTactics = false;
		bool	bEnforce = false;
		string	str = string.Empty;
		switch( m_textType )
		{
		case TEXT_MONEY:
			// Amounts above zero fill the E_FUNDS token and use a sheet 21 line; zero or negative
			// amounts use a fixed line instead.
			if( m_textData > 0 )
			{
				MenuListText.SetTokusyumoji( "E_FUNDS", MenuManager.GetTradeMoneyTextZero( m_textData, false ) );
				str = MenuListText.GetText( 21, 79 );
			}
			else
			{
				str = MenuListText.GetText( 13, 1336 );
			}
			break;
		case TEXT_GROUP_LEARN:
			{
				MenuListText.SetTokusyumoji( "GL_NAME", MenuListText.GetText( 17, ( int )m_textData + 1 ) );
				str = MenuListText.GetText( 13, 1331 );
				// Group-learn messages always use the two-line font. Plain group and alliance
				// messages use it only in English.
				bEnforce = true;
			}break;
		case TEXT_GROUP:
			{
				MenuListText.SetTokusyumoji( "GL_NAME", MenuListText.GetText( 17, ( int )m_textData + 1 ) );
				str = MenuListText.GetText( 13, 1332 );
				if(GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH)
				{
					bEnforce = true;
				}
			}break;
		case TEXT_TACTICS:
			{
				// TEXT_TACTICS reads row m_textData + 1, while TEXT_REACTION_TACTICS uses
				// m_textData directly. Convert.ToInt32 throws OverflowException if the long is out
				// of int range.
				TextTacticsPrepare();
				str = MenuListText.GetText( 21, ( int )m_textData + 1 );
				bTactics = true;
			}break;
		case TEXT_ALIANCE:
			{
				MenuListText.SetTokusyumoji( "H_FUNDS", MenuManager.GetTradeMoneyTextZero( m_textData, false ) );
				str = MenuListText.GetText( 13, 1333 );
				if(GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH)
				{
					bEnforce = true;
				}
			}break;
		case TEXT_DATE:
			{
				// The date case shows two fonts: the enemy font carries the date and the common
				// font the property name.
				m_enemyText.SetVisible( true );
				m_enemyText.SetText( MenuManager.GetTradeDateText( ( int )m_textData ) );
				str = MenuManager.GetPropertyName( TradeManager.selectPropertyId );
			}break;
		case TEXT_NEXT_DAY:
			str = MenuListText.GetText( 13, 1087 );
			break;
		case TEXT_NOT_EFFECT:
			str = MenuListText.GetText( 21, 89 );
			break;
		case TEXT_REACTION_TACTICS:
			{
				TextTacticsPrepare();
				str = MenuListText.GetText( 21, System.Convert.ToInt32( m_textData ) );
				bTactics = true;
			}break;
		case TEXT_DISABLE_TACTICS:
			{
				string	strSkillName = MenuListText.GetText( 19, ( int )m_textData + 1 );
				string	strPropertyWork = MenuListText.GetText( 16, TradeManager.selectPropertyId + 1 );
				int		pCompanyId = MenuManager.GetPropertyPossessCompanyId( TradeManager.selectPropertyId );
				string	strcompanyName = MenuManager.GetOtherCompanyName( pCompanyId );
				if( pCompanyId > 19 )
				{
					strcompanyName = MenuListText.GetText( 16, TradeManager.selectPropertyId + 1 );
				}
				MenuListText.SetTokusyumoji( "ART_NAME", strPropertyWork );
				MenuListText.SetTokusyumoji( "T_SKILL", strSkillName );
				str = MenuListText.GetText( 21, 87 );
				bTactics = true;
			}break;
		}

		// Tactics text goes through TextNewLine. A wrapped result moves to the two-line font, and
		// an unwrapped one stays in the single font. In both cases the string passed on is the one
		// TextNewLine returns, which in English always contains a newline.
		if( bTactics && moNew != null )
		{
			string	strbase = string.Empty;
			bool bTemp = TextNewLine( str, out strbase );
			if( bTemp )
			{
				mof.SetVisible( false );
				moNew.SetVisible( true );
				moNew.SetText( strbase );
			}
			else
			{
				mof.SetText( strbase );
			}
		}
		else if( bEnforce && moNew != null )
		{
			mof.SetVisible( false );
			moNew.SetVisible( true );
			moNew.SetText( str );
		}
		else
		{
			mof.SetText( str );
		}
	}

	/// <summary>
	/// 指定された文字列を改行して、改行していたら改行済みの文字列を出して
	/// なかったら、そのままの文字列を分割して返す
	/// 文字列の改行、そしてそのままの表示タグをまとめたメソッド
	/// ローカライズのために存在
	/// </summary>
	private bool TextNewLine(string strbase, out string newstr)
	{
		// Japanese text is split after 20 characters. When character 20 is '。', the split moves to
		// 21 so the period stays on the first line. For example, length 25 splits 21 + 4, while
		// length 21 ending in '。' is not split. The first and second parts are each followed by
		// "\n".
		int		lang = GameCore.m_userProfile.language;

		newstr = string.Empty;
		bool	flag = false;

		if(lang == (int)UserProfile.LANGUAGE_ID.JAPANESE)
		{
			int		splitIndex = 20;

			if( strbase.Length > splitIndex )
			{
				flag = true;
				if(strbase[20] == '。')
				{
					//改行時に「。」で最後が終わりそうな場合は一文字戻す
					if(strbase.Length <= ++splitIndex )
					{
						flag = false;
					}
				}

				if( flag )
				{
					//文字列が分割可能な場合
					newstr = newstr + strbase.Substring(0, splitIndex) + "\n";
					newstr = newstr + strbase.Substring(splitIndex) + "\n";
				}
				else
				{
					newstr = strbase;
				}
			}
			else
			{
				newstr = strbase;
			}
		}
		else //英語
		{
			// Other languages split on spaces and measure each word plus a space with GS.StrDotE
			// at the player font's scale. GS.m_font_scale_x is restored afterwards.
			Font	font = GS.m_font[GS.m_font_id];
			int		windowWidth = 460;
			string[] strings = strbase.Split(new char[]{' '});
			float	currentLineLength = 0;
			float	fonttmp = GS.m_font_scale_x;

			GS.m_font_scale_x = m_playerText.fontScale;

			string	stringLine1;
			string	stringLine2;
			stringLine1 = stringLine2 = string.Empty;
			// currentLineLength adds up every word, including those already sent to the second
			// line, so once the running total passes 460 each later word goes to line two.
			// Example: widths 200, 200, 100 → totals 200, 400, 500 → the third word moves. flag is
			// true when any word moved.
			for (int i = 0; i < strings.Length; ++i)
			{
				float	itmp = GS.StrDotE(strings[i] + " ");
				if (currentLineLength + itmp > windowWidth)
				{
					stringLine2 += strings[i] + " ";
					flag = true;
				}
				else
				{
					stringLine1 += strings[i] + " ";
				}
				currentLineLength += itmp;
			}
			newstr = stringLine1 + "\n" + stringLine2;

			GS.m_font_scale_x = fonttmp;
		}

		return flag;
	}

	private void TextTacticsPrepare()
	{
		int		pId = TradeManager.selectPropertyId;					//物件ＩＤ
		int		pcompanyId = MenuManager.GetPropertyPossessCompanyId( pId );	//元の会社ＩＤ

		string	hname	= GameCore.m_partyWork._hero_name;								//主人公名
		string	hgname	= MenuManager.GetMyCompanyName();											//主人公企業名
		string	pwname	= MenuListText.GetText( 16, TradeManager.selectPropertyId + 1 );					//物件名
		string	cname	= MenuManager.GetOtherCompanyName( pcompanyId );					//元の会社名
		// For owner ids above 19 the enemy company token becomes a fixed president title chosen by
		// language instead of a company name.
		if( pcompanyId > 19 )	//社長案件
		{
			if(GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.JAPANESE)
			{
				cname = "社長";
			}
			else
			{
				cname = "President";
			}
		}

		// These four tokens are set ahead of the tactics message fetch in SetText, which is why
		// SetText calls this before GetText.
		MenuListText.SetTokusyumoji( "HERO", hname );
		MenuListText.SetTokusyumoji( "ART_NAME", pwname );
		MenuListText.SetTokusyumoji( "H_COMP_NAME", hgname );
		MenuListText.SetTokusyumoji( "E_COMP_NAME", cname );
	}

	//----------------------------------------------------------------------
	//	所持金表示
	//----------------------------------------------------------------------
	public void SetMoneyPlayer(long money)
	{
		// Does nothing until the menu window exists, so money updates sent before Initialize are
		// dropped.
		if( m_menuWindow != null )
		{
			GetMenuObjectFont( "trtxt_bidval_002_R" ).SetText( MenuManager.GetTradeMoneyTextZero( money, false ) );
		}
	}

	public void SetMoneyEnemy(long money)
	{
		if( m_menuWindow != null )
		{
			GetMenuObjectFont( "trtxt_bidval_001_R" ).SetText( MenuManager.GetTradeMoneyTextZero( money, false ) );
		}
	}

	//----------------------------------------------------------------------
	//	コマンドウィンドウ表示設定
	//----------------------------------------------------------------------
	public void SetVisibleCommand(bool isVisible)
	{
		m_isVisibleCommand = isVisible;
		m_talkWindow.SetVisible(isVisible);
		// Only the first m_selectMax buttons are touched. After SetResult sets m_selectMax to 0,
		// this loop changes no buttons.
		for( int i = 0; i < m_selectMax; ++i )
		{
			GetMenuObjectBase( m_currentTouchList[i] ).SetVisible( isVisible );
			InputManager.set_enable_touch( m_currentTouchList[i], isVisible );
		}
		if( isVisible )
		{
			// The first time the commands are shown, pausing is enabled for the PAUSE and
			// NOT_COMMAND states in Update.
			m_isNotPause = false;

			SetSelectObject(m_currentTouchList[m_select], true, true );

			SetMenuButton( MenuButton.BUTTON_TYPE.PAUSE,
							MenuButton.BUTTON_TYPE.OK,
							MenuButton.BUTTON_TYPE.GIVEUP);
		}
		else
		{
			SetMenuButton( MenuButton.BUTTON_TYPE.PAUSE,
							MenuButton.BUTTON_TYPE.NONE, 
							MenuButton.BUTTON_TYPE.NONE);
		}
	}

	/// <summary>
	/// Switches between MAIN and NOT_COMMAND and shows or hides the command window to match. It
	/// overwrites any other state, including PAUSE and GIVE_UP_CHECK.
	/// </summary>
	public void CommandMode(bool isCommand)
	{
		if(isCommand){
			m_state		= MAIN;
		}else{
			m_state = NOT_COMMAND;
		}
		SetVisibleCommand( isCommand );
	}

	public bool IsCommandMode()
	{
		// True for every state except NOT_COMMAND, including PAUSE, RESULT and GIVE_UP.
		return !(m_state == NOT_COMMAND);
	}

	public void SetResult(int type)
	{
		// Zero rows so that no command button is affected afterwards. RESULT also makes Update
		// accept only confirm from then on.
		m_selectMax = 0;
		m_state		= RESULT;
		m_playerText.SetVisible( false );
		m_enemyText.SetVisible( false );
		m_playerTextNewLine.SetVisible( false );
		m_enemyTextNewLine.SetVisible( false );
		switch(type)
		{
		case RESULT_TEXT_OFFENSE_WIN:		m_commonText.SetMenuListText(MenuSheetType.CMD, 1338);	break;
		case RESULT_TEXT_OFFENSE_LOSE:		m_commonText.SetMenuListText(MenuSheetType.CMD, 1340);	break;
		case RESULT_TEXT_DEFFENCE_WIN:		m_commonText.SetMenuListText(MenuSheetType.CMD, 1342);	break;
		case RESULT_TEXT_DEFFENCE_LOSE:		m_commonText.SetMenuListText(MenuSheetType.CMD, 1343);	break;
		case RESULT_TEXT_GIVE_UP:			m_commonText.SetMenuListText(MenuSheetType.CMD, 1337);	break;
		}

		m_commonText.SetVisible( true );

		SetMenuButton( MenuButton.BUTTON_TYPE.NONE,
						MenuButton.BUTTON_TYPE.OK, 
						MenuButton.BUTTON_TYPE.NONE);
	}

	/// <summary>
	/// Entries are shown in the order they are added; the first one opens on the first RESULT
	/// frame.
	/// </summary>
	public void AddResultInfo(int type, int id)
	{
		ResultInfo info = new ResultInfo();
		info.type = type;
		info.id = id;
		m_resultInfoList.Add(info);
	}

	public void GiveUp()
	{
		// GIVE_UP makes Update return at once, so this is the last state that input can reach.
		m_state = GIVE_UP;
		SetVisibleCommand( false );
	}

	/// <summary>
	/// Result popup with its own talk window and two text lines. The fonts are registered with the
	/// MenuManager under fixed names, and Release deletes them by those names.
	/// </summary>
	private class ResultWindow
	{
		private MenuTalkWindow m_talkWindow;
		private MenuObjectFont m_font1;
		private MenuObjectFont m_font2;

		public ResultWindow()
		{
		}

		public void Initialize()
		{
			m_talkWindow = new MenuTalkWindow();
			// Initialize fills both lines with default text for the selected property. SetDrawType
			// replaces that text for each entry, and the lines stay hidden until SetVisible(true).
			m_talkWindow.Initialize(272, 148, 688, 264);
			m_talkWindow.SetVisible(false);
			m_font1 = new MenuObjectFont("WinText1");
			m_font2 = new MenuObjectFont("WinText2");
			MenuManager.Instance.AddMenuObject(m_font1);
			MenuManager.Instance.AddMenuObject(m_font2);
			m_font1.SetPosition(-176, 90);
			m_font2.SetPosition(-176, 42);
			string str = MenuListText.GetText(16, TradeManager.selectPropertyId + 1);
			m_font1.SetText("手に入れた物件・・・");
			m_font2.SetText("　　" + str);
			m_font1.SetVisible(false);
			m_font2.SetVisible(false);
		}

		public void Release()
		{
			m_talkWindow.Term();
			MenuManager.Instance.DeleteMenuObject("WinText1");
			MenuManager.Instance.DeleteMenuObject("WinText2");
		}

		public void Draw()
		{
			m_talkWindow.Draw();
		}

		public void SetVisible(bool isVisible)
		{
			m_talkWindow.SetVisible(isVisible);
			m_font1.SetVisible(isVisible);
			m_font2.SetVisible(isVisible);
		}

		public void SetDrawType(int type, int id)
		{
			// A property entry shows the CMD 1339 heading with row id + 1 of the property sheet. A
			// tactics entry fills the T_SKILL token from sheet 19, shows the CMD 1341 heading and
			// clears the second line. Other types leave the text unchanged.
			switch(type)
			{
			case RESULT_INFO_PROPERTY:
				m_font1.SetMenuListText(MenuSheetType.CMD, 1339);
				m_font2.SetMenuListText(MenuSheetType.TRD_AR, id + 1);
				break;
			case RESULT_INFO_TACTICS:
				MenuListText.SetTokusyumoji("T_SKILL", MenuListText.GetText(19, id + 1));
				m_font1.SetMenuListText(MenuSheetType.CMD, 1341);
				m_font2.SetText(string.Empty);
				break;
			}
		}
	}

	/// <summary>
	/// One queued result entry: type is RESULT_INFO_PROPERTY or RESULT_INFO_TACTICS, and id is the
	/// zero-based row used by SetDrawType.
	/// </summary>
	private struct ResultInfo
	{
		public int type;
		public int id;
	}
}
