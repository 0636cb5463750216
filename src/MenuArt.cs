/*
 * Shows the arts of one party member in up to ten slots. In MENU_ID.ART the player can reorder
 * them; in the other types, picking one moves on to MENU_ID.SHOP_ART_SEAL_CHECK. SetArtsTable
 * builds m_artsTable from the member's PlayerWork, and SetArts writes it into the slots and
 * buttons. SetWindow and SetArtsIcon show the cost, explanation and icon of the entry under
 * m_select. Reordering is a two-step swap in ChangeFunc, with m_changeSelect holding the first
 * pick, or -1 when there is none. The starting party index comes from the previous MenuSub and is
 * written back to it on Decision and Cancel.
 */
using UnityEngine;

//================================================================
// 術メニュー
//================================================================
/// <summary>
/// MENU ART
/// </summary>
internal class MenuArt : MenuBase {
	//================================================================
	// パブリック
	//================================================================

	//----------------------------------------------------------------
	// コンストラクタ/デストラクタ
	//----------------------------------------------------------------
	public MenuArt(MENU_ID type) : base(type) {
		// GetPrevMenu(1) must return a MenuSub here, or the cast throws.
		m_prevMenu = (MenuSub)m_menuManager.GetPrevMenu(1);
		m_select = 0;
		m_artsNum = 0;
		m_menuWindowName = "mainmenu0502";
		m_currentTouchList = new string[]{"mtxt_mgcp_001", "mtxt_mgcp_002", "mtxt_mgcp_003", "mtxt_mgcp_004", "mtxt_mgcp_005", "mtxt_mgcp_006", "mtxt_mgcp_007", "mtxt_mgcp_008", "mtxt_mgcp_009", "mtxt_mgcp_010"};
		m_notSelectTable = null;

		m_changeSelect = -1;
	}

	//----------------------------------------------------------------
	// MenuBase継承
	//----------------------------------------------------------------
	protected override void Initialize(){
		//--------
		m_partyId = m_prevMenu.GetSelect();

		//--------
		for(int i = 1; i < 4; i++){
			// i runs from 1 to 3, which hides mtxt_n_002 to mtxt_n_004. mtxt_n_001 is left alone
			// because SetArts and SetWindow use it.
			GetMenuObject("mtxt_n_" + (i+1).ToString("000")).SetVisible(false);
		}

		//--------
		for(int i = 0; i < 10; i++){
			MenuObjectFont font = GetMenuObjectFont("mtxt_mgcp_" + (i+1).ToString("000"));
			Vector3 pos = font.position;
			// Each slot text moves 27 units to the right each time Initialize runs.
			pos.x += 27.0f;
			font.position = pos;
		}

		//--------
		SetArtsTable();
		SetArts();

		//--------
		m_menuManager.ChangeWall(1);
		if(m_type == MENU_ID.SHOP_ART_SEAL_LIST){
			m_menuManager.SetSign("pic_n_002", MenuSign.SIGN_ID.SEAL, MenuSign.Point.NO_CANGE);
		}else{
			m_menuManager.SetSign("pic_n_002", MenuSign.SIGN_ID.ART, MenuSign.Point.NO_CANGE);
		}

		//-------- 
		SetSelectObject(m_currentTouchList[m_select], true, true);
	}

	protected override void Update(){
		//--------
		string button = InputManager.get_button_name_touch_up(0);
		// This is reset to true every frame. Only the ART branch of Decision clears it, and only
		// for that frame.
		m_isAutoCursor = true;

		//--------
		if(button.Length > 0){
			switch(button){
			case "btn_R_btn":
				RBtn();
				break;
			case "btn_L_btn":
				LBtn();
				break;
			case "btn_left":
				Close();
				break;
			case "btn_center":
				// In ART mode the center button starts or finishes a swap. In other modes it
				// confirms the highlighted art.
				if(m_type == MENU_ID.ART){
					Change();
				}else{
					Decision();
				}
				break;
			case "btn_right":
				Cancel();
				break;
			default:
				//--------
				if(CursorTouch(ref m_select, m_currentTouchList, button)){
					Decision();
				}else{
					SetWindow();
					SEselect();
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
				case 128:
					Change();
					break;
				case 64:
					Close();
					break;
				case 512:
					LBtn();
					break;
				case 256:
					RBtn();
					break;
				default:
					//--------
					if(CursorInput(ref m_select, input, 2, m_artsNum)){
						// Indexes the m_currentTouchList slots with m_artsNum as the limit, so the cursor never
						// lands on a hidden slot.
						SetSelectObject(m_menuWindow.GetMenuObject<MenuObject>(m_currentTouchList[m_select]), true, true);
						SetWindow();
						SEselect();
					}
					break;
				}
			}
		}
	}

	//================================================================
	// プライベート
	//================================================================

	/// <summary>
	/// 術変更処理
	/// </summary>
	private void ChangeFunc(){
		//--------
		if(m_changeSelect < 0){
			//--------
			SetArrowState(false, true);
			//--------
			m_changeSelect = m_select;//選択時のポインタを保存
			// On the first call, the slot being moved is stored in m_changeSelect. This table
			// marks the leading m_basicArtsNum slots, which hold the basic arts, as true.
			m_notSelectTable = new bool[m_artsNum];
			for(int i = 0; i < m_notSelectTable.Length; i++){
				m_notSelectTable[i] = (i < m_basicArtsNum);
			}
			//--------
			SEkettei2();
			//--------

			m_cursorObj.SetCursor(GetMenuObject(m_currentTouchList[m_select]), MenuCursor.CURSOR_ID.MAIN, -1);

			//--------
			SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.OK);
		}else{
			//--------
			SetArrowState(true, true);
			//--------
			if(m_changeSelect != m_select){
				// Basic arts sit ahead of the equipped arts in m_artsTable, so subtracting
				// m_basicArtsNum turns slot numbers into equip indexes. For example, with 2 basic
				// arts, slots 4 and 2 swap equip entries 2 and 0. Choosing the same slot twice
				// plays the cancel sound and swaps nothing.
				SEkettei1();
				//--------
				MenuManager.PartyArtsChange(m_partyId, m_select - m_basicArtsNum, m_changeSelect - m_basicArtsNum);
			}else{
				SEcancel();
			}
			//--------
			m_select = m_changeSelect;
			m_changeSelect = -1;

			SetSelectObject(m_currentTouchList[m_select], true, true);
			//--------
			SetArtsTable();
			SetArts();
			SetArtsIcon();

			m_notSelectTable = null;

			m_cursorObj.SetCursor(null, MenuCursor.CURSOR_ID.MAIN, -1);

			//--------
			SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.CHANGE);
		}
	}

	/// <summary>
	/// L and R are ignored during a swap. Otherwise they move to the previous or next party member
	/// and reset the cursor to slot 0, because the new member's list may be shorter.
	/// </summary>
	private void LBtn(){
		//--------
		if(m_changeSelect >= 0){
			return;
		}
		SEselect();
		m_partyId = m_menuManager.PrevPartyNum(m_partyId);
		m_select = 0;
		SetArtsTable();
		SetArts();
	}

	private void RBtn(){
		//--------
		if(m_changeSelect >= 0){
			return;
		}
		SEselect();
		m_partyId = m_menuManager.NextPartyNum(m_partyId);
		m_select = 0;
		SetArtsTable();
		SetArts();
	}

	private void Decision(){
		if(m_type == MENU_ID.ART){
			m_isAutoCursor = false;
			Change();
		}else{
			// This keeps an empty list from opening the seal check screen.
			if(m_artsNum == 0){//荒し対策
				return;
			}
			//--------
			SEkettei1();
			// The party index is handed back so the previous menu keeps showing the member chosen
			// here.
			m_prevMenu.SetSelect(m_partyId);
			//--------
			NextMenu(MENU_ID.SHOP_ART_SEAL_CHECK);
		}
	}

	private void Change(){
		//--------
		if(m_type == MENU_ID.ART){
			//--------
			if(m_artsTable.Length == 0){
				return;
			}
			//--------
			if(m_select < m_basicArtsNum){
				SEbuzzer();
				return;
			}
			ChangeFunc();
		}
	}

	private void Close(){
		SEclose();
		SetArts();
		m_menuManager.MenuExit(true);
	}

	private void Cancel(){
		//--------
		if(m_type == MENU_ID.ART && m_changeSelect >= 0){
			//--------
			m_select = m_changeSelect;
			ChangeFunc();
			return;
		}
		//--------
		SEcancel();
		
		m_prevMenu.SetSelect(m_partyId);
		
		m_menuManager.PrevMenu();
	}

	/// <summary>
	/// パーティデータから取得した術IDを配列に格納
	/// </summary>
	private void SetArtsTable(){
		System.Collections.Generic.List<int> artsTable = new System.Collections.Generic.List<int>();
		PlayerWork playerWork = GameCore.m_playerWork[MenuManager.GetPartyCharaId(m_partyId)];
		m_basicArtsNum = 0;
		//--------
		if(m_type == MENU_ID.ART){
			//--------
			if(playerWork._souryu > 0){
				m_basicArtsNum++;
				artsTable.Add(170);
			}
			//--------
			if(playerWork._syuchoh > 0){
				m_basicArtsNum++;
				artsTable.Add(177);
			}
			//--------
			if(m_basicArtsNum < 2 && playerWork._byakko > 0){
				m_basicArtsNum++;
				artsTable.Add(184);
			}
			//--------
			if(m_basicArtsNum < 2 && playerWork._genbu > 0){
				m_basicArtsNum++;
				artsTable.Add(191);
			}
			//--------
			if(m_basicArtsNum < 2 && playerWork._sun > 0){
				m_basicArtsNum++;
				artsTable.Add(198);
			}
			//--------
			if(m_basicArtsNum < 2 && playerWork._moon > 0){
				m_basicArtsNum++;
				artsTable.Add(205);
			}
		}
		//--------
		for(int i = 0; i < playerWork._jyutu_equip.Length; i++){
			// Equipped arts are read in order and stop at the first negative entry.
			if(playerWork._jyutu_equip[i] >= 0){
				artsTable.Add(playerWork._jyutu_equip[i]);
			}else{
				break;
			}
		}
		m_artsTable = artsTable.ToArray();
	}

	/// <summary>
	/// 術の情報をセット
	/// </summary>
	private void SetArts(){

		SetCharaIconAndName(m_partyId, 1);

		int charaId = MenuManager.GetPartyCharaId(m_partyId);

		//--------
		m_artsNum = 0;
		MenuObjectTexture iconWindow = GetMenuObjectTexture("pic_n_001");
		MenuObjectFont windowTitleMessage = GetMenuObjectFont("mtxt_n_001");
		MenuObjectFont effectMessage = GetMenuObjectFont("mtxt_cmd_532_R");
		MenuObjectFont effectValue = GetMenuObjectFont("mtxt_cmd_531_R");
		MenuObjectFont costMessage = GetMenuObjectFont("sttxt_cost_R");

		MenuObjectFont artsMessage = GetMenuObjectFont("mtxt_cmd_034");
		MenuObjectFont artsCostMessage = GetMenuObjectFont("sttxt_jutsu_R");
		MenuObjectFont artsCostValue = GetMenuObjectFont("sttxt_jutsux_R");

		if(charaId == 8){
			artsMessage.SetMenuListMsgId(35);//武技に変換
			artsCostMessage.SetStatusText(MenuStatusType.WAZA, charaId);
			artsCostValue.SetStatusText(MenuStatusType.WAZAX, charaId);
		}else{
			artsMessage.SetMenuListMsgId(34);//術に変換
			artsCostMessage.SetStatusText(MenuStatusType.JUTSU, charaId);
			artsCostValue.SetStatusText(MenuStatusType.JUTSUX, charaId);
		}

		//--------
		for(int i = 0; i < 10; i++){
			string idx = (i+1).ToString("000");
			MenuObjectFont artsFont = GetMenuObjectFont("mtxt_mgcp_" + idx);
			// Only the first ten table entries get a slot. m_artsNum counts the filled slots and
			// is the cursor limit in Update.
			if(i < m_artsTable.Length){
				int artsId = m_artsTable[i];
				DataStruct.Skill.skill_player artsData = DataTable.skill_player_table[artsId];
				//------------------------------------------
				if(i < m_basicArtsNum ){
					artsFont.SetColor(5);
				}else if(artsData._kind_id == 16){
					artsFont.SetColor(3);
				}else{
					artsFont.SetColor(0);
				}
				//------------------------------------------
				artsFont.SetVisible(true);
				// The message id is the art id plus one.
				artsFont.SetMenuListMsgId(artsId+1);
				GetMenuObject(m_currentTouchList[i]).SetEnableTouch(true);
				m_artsNum++;
				
			}else{
				artsFont.SetVisible(false);
				GetMenuObject(m_currentTouchList[i]).SetEnableTouch(false);
			}
		}
		//--------
		if(m_artsNum > 0){
			iconWindow.SetVisible(true);
			windowTitleMessage.SetVisible(true);
			effectMessage.SetVisible(true);
			effectValue.SetVisible(true);
			costMessage.SetVisible(true);
			//--------
			SetSelectObject(m_currentTouchList[m_select], true, true);
			SetWindow();
			//--------
			if(m_type == MENU_ID.SHOP_ART_SEAL_LIST){
				SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.SEAL, MenuButton.BUTTON_TYPE.RETURN);
			}else{
				SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.CHANGE, MenuButton.BUTTON_TYPE.RETURN);
			}
		}else{
			iconWindow.SetVisible(false);
			windowTitleMessage.SetVisible(false);
			effectMessage.SetVisible(false);
			effectValue.SetVisible(false);
			costMessage.SetVisible(false);
			if(m_type == MENU_ID.SHOP_ART_SEAL_LIST){
				SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
			}else{
				SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
			}
		}
	}

	/// <summary>
	/// ウィンドウに術情報をセット
	/// </summary>
	private void SetWindow(){
		//--------
		if(m_artsTable.Length == 0){
			return;
		}
		//--------
		int artsId = m_artsTable[m_select];
		DataStruct.Skill.skill_player artsData = DataTable.skill_player_table[artsId];
		//--------
		MenuObjectFont costMessage = GetMenuObjectFont("sttxt_cost_R");
		costMessage.SetText(MenuManager.GetArtsCostText(artsId));

		MenuObjectFont windowTitleMessage = GetMenuObjectFont("mtxt_n_001");
		windowTitleMessage.SetText(MenuManager.GetTecArtsExplain(artsId));

		SetArtsIcon();
	}

	private void SetArtsIcon(){
		//--------
		if(m_artsTable.Length == 0){
			return;
		}
		//--------
		string path = MenuManager.GetTecArtsIconPath(m_artsTable[m_select]);
		GetMenuObjectTexture("pic_n_001").ChangeTexture(path);
	}

	/// <summary>
	/// Callers need a non-empty table, since m_select indexes it directly.
	/// </summary>
	public int GetSelectArtsId(){
		return m_artsTable[m_select];
	}

	//================================================================
	// プライベート変数
	//================================================================
	private MenuSub m_prevMenu;
	/// <summary>
	/// This is an index into the party, not a character id; MenuManager.GetPartyCharaId maps it to
	/// one.
	/// </summary>
	private int m_partyId;

	private int m_select;		// セレクト番号
	private int m_artsNum;		// 術数
	private int[] m_artsTable;	// 術のIDテーブル

	private bool[] m_notSelectTable;
	/// <summary>
	/// The number of leading basic-art entries in m_artsTable. It is always 0 outside ART mode.
	/// </summary>
	private int m_basicArtsNum;
	/// <summary>
	/// The slot chosen as the first half of a swap, or -1 when no swap is in progress.
	/// </summary>
	private int m_changeSelect;

	// 追加ステータス
	private readonly string[] costTable = {
		"sttxt_cost_001_R",
			"sttxt_cost_002_R",
			"sttxt_cost_003_R",
			"sttxt_cost_004_R",
			"sttxt_cost_005_R",
			"sttxt_cost_006_R",
			"sttxt_cost_007_R",
			"sttxt_cost_008_R",
			"sttxt_cost_009_R",
			"sttxt_cmd_535",
	};
}
