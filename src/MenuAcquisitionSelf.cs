/*
 * Lets the player choose how much of their own money to put toward the property in
 * TradeManager.selectPropertyId. The constructor builds a table of up to ten amounts the player
 * can afford. Initialize writes that table into the ten text slots, and Update sends touch or key
 * input to Decision or Cancel. Decision takes the chosen amount out of TradeManager.pMoney at once
 * and starts a short wait, after which IsSelect turns true. The caller polls IsSelect, IsCancel
 * and GetMoney. The cursor position is read from TradeManager.selectSelfRate and saved back to it,
 * so it carries over between openings.
 */
using UnityEngine;

public class MenuAcquisitionSelf : MenuBase {
	//================================================================
	// パブリック
	//================================================================
	public MenuAcquisitionSelf(MENU_ID type) : base(type){
		m_menuWindowName = "trademenu0205a";

		m_currentTouchList = new string[]{"trtxt_selsto_001", "trtxt_selsto_002", "trtxt_selsto_003", "trtxt_selsto_004", "trtxt_selsto_005", "trtxt_selsto_006", "trtxt_selsto_007", "trtxt_selsto_008", "trtxt_selsto_009", "trtxt_selsto_010"};

		//--------------------------------
		int md = TradeManager.selectPropertyId;
		// Each step is twice a tenth of the market price, truncated to an int. Example: a price of
		// 1000 gives mk 100, so the amounts are 200, 400, 600 and so on.
		int mk = (int)(TradeManager.GetPropertyMarketPrice(md)/10);
		int mkx2 = mk*2;

		System.Collections.Generic.List<long> moneyTable = new System.Collections.Generic.List<long>();
		// Entries are added while pMoney covers them. The first step the player can't afford
		// becomes a single 0 entry and ends the table, so the table holds 1 to 10 entries.
		// Example: pMoney 700 with steps of 200 gives {200, 400, 600, 0}. If mk is 0 and pMoney is
		// 0 or more, every value is 0, so all ten entries are 0.
		for(int i=0;i<10;i++){
			int value = mkx2 * (i + 1);
			if(TradeManager.pMoney >= value){
				moneyTable.Add(value);
			}else{
				moneyTable.Add(0);
				break;
			}
		}
		m_moneyTable = moneyTable.ToArray();
		//--------------------------------

		m_proc = 0;
		m_count = 0;
		//--------------------------------
		m_select = TradeManager.selectSelfRate;//前回の位置を初期選択としてセット
		// The saved index can point past the end of a shorter table built this time, so it falls
		// back to the first entry.
		if(m_select >= m_moneyTable.Length){
			m_select = 0;
		}
		//--------------------------------
	}

	protected override void Initialize(){
		//--------------------------------
		MenuObject pic_coin = GetMenuObject("pic_coin");
		MenuObjectFont font0 = GetMenuObjectFont("trtxt_tofu_R");
		// When positions are centers, this puts the coin's left side on the money text's left
		// edge. The text then moves right by the coin's width and is anchored on its left, so the
		// number starts just after the icon.
		FbxObjSetX(pic_coin, font0.position.x - font0.width * 0.5f + pic_coin.width * 0.5f);
		FbxObjSetX(font0, font0.position.x + pic_coin.width);
		font0.SetBasePoint(BasePointType.LEFT);
		MenuObjectFont font1 = GetMenuObjectFont("mtxt_cmd_1110");
		font1.SetBasePoint(BasePointType.RIGHT);
		//--------------------------------
		m_menuManager.GetMenuObject("MenuWall", false).SetVisible(true);
		m_isSelect = false;
		m_isCancel = false;
		//--------------------------------

		//選択肢数(10種類設定)のフォントの基本点をセット
		for(int i=0;i<m_currentTouchList.Length;i++){
			MenuObjectFont font = GetMenuObjectFont(m_currentTouchList[i]);
			font.SetBasePoint(BasePointType.RIGHT);
		}

		//--------------------------------
		for(int i=0;i<10;i++){
			MenuObjectFont font = GetMenuObjectFont(m_currentTouchList[i]);//10種類フォントでインスタンスを宣言
			string strMoney = string.Empty;
			// Slots past the end of the table stay blank and can't be touched. A 0 entry shows
			// list text 13/1111 and can still be chosen; choosing it spends the whole balance in
			// Decision.
			if(i < m_moneyTable.Length){
				if(m_moneyTable[i] > 0){
					strMoney = MenuManager.GetTradeMoneyTextZero(m_moneyTable[i], false);
				}else{
					strMoney = MenuListText.GetText(13, 1111);
				}
			}else{
				font.SetEnableTouch(false);
			}
			font.SetText(strMoney);
		}

		GetMenuObjectFont("mtxt_n").SetText(MenuManager.GetTradeDateText(TradeManager.date));

		int propertyId = TradeManager.selectPropertyId;
		GetMenuObjectFont("mtxt_trdar_C").SetMenuListText(MenuSheetType.TRD_AR, propertyId + 1);

		GetMenuObjectFont("trtxt_tofu_R").SetText(MenuManager.GetTradeMoneyTextZero(TradeManager.pMoney, false));
		//--------------------------------
		SetSelectObject(m_currentTouchList[m_select], true, true);//デフォ設定

		//--------------------------------
		SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
		//--------------------------------

	}

	protected override void Release(){
		// The index is saved here so that the next instance's constructor can restore the cursor.
		TradeManager.selectSelfRate = m_select;//破棄される要素を前回設定として保存
	}

	protected override void Update(){
		// Once Decision has run, m_proc is 1 and all input is ignored. m_isSelect turns true on
		// the 11th update after that, which gives the selection effect time to play.
		if(m_proc == 1){
			//--------
			//選択後の演出待ち
			//--------
			m_count++;
			if(m_count > 10){
				m_isSelect = true;
			}
			return;
		}
		string button = InputManager.get_button_name_touch_up(0);
		if(button.Length > 0){
			switch(button){
			case "btn_right":
				Cancel();
				break;
			case "btn_center":
				Decision();
				break;
			default:
				if(CursorTouch(ref m_select, m_currentTouchList, button)){
					Decision();
				}
				break;
			}
		}else{
			int input = InputManager.GetMenuInput();
			if(input > 0){
				switch(input){
				case 32:
					Cancel();
					break;
				case 16:
					Decision();
					break;
				default:
					//--------------------------------
					if(CursorInput(ref m_select, input, 2, m_moneyTable.Length)){
						SetSelectObject(m_currentTouchList[m_select], true, true);
					}
					break;
				}
			}
		}
	}

	//================================================================
	// プライベート
	//================================================================

	private void Decision(){
		SEselect();
		//--------------------------------
		m_proc++;
		//--------------------------------
		long money = m_moneyTable[m_select];
		// A 0 entry means the player puts in everything they hold.
		if(money == 0){
			money = TradeManager.pMoney;
		}
		// This is called before the deduction, so it receives the balance as it stood before this
		// choice.
		TradeManager.DebugMonitorSetSelf(true, TradeManager.pMoney, money);
		// The money is deducted here, not by the caller. GetMoney then returns the same amount.
		TradeManager.pMoney -= money;
		m_money = money;
		GetMenuObjectFont("trtxt_tofu_R").SetText(MenuManager.GetTradeMoneyTextZero(TradeManager.pMoney, false));


	}

	private void Cancel(){
		SEcancel();
		m_isCancel = true;
	}

	//================================================================
	// ゲッター
	//================================================================

	public bool IsSelect(){
		return m_isSelect;
	}

	public bool IsCancel(){
		return m_isCancel;
	}

	public long GetMoney(){
		return m_money;
	}

	//================================================================
	// プライベート変数
	//================================================================
	private int m_select;//0~9選択肢
	private long[] m_moneyTable;//10種のテーブル
	private long m_money;

	private bool m_isSelect;
	private bool m_isCancel;
	private int m_proc;//0or1
	private int m_count;
}
