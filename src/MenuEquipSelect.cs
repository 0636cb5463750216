/*
 * An equipment-selection window lists the items that the selected party member can put into one
 * equipment slot, with the currently equipped item pinned as the first row. The constructor reads
 * the slot and party index from earlier menus and copies the candidates into two parallel arrays
 * of item id and count. Initialize draws the first page and the stat preview. Update sends touch
 * or key input through CursorInput, SetItemInfo and SetListWindow, which share m_cursor, m_page
 * and m_select. Decision swaps the item in the party's inventory arrays, may swap the Charl party
 * member, then returns to the previous menu.
 */
using UnityEngine;
using System.Collections.Generic;
using DataStruct.Item;

/// <summary>
/// 装備画面の装備品選択ウインドウ.
/// </summary>
class MenuEquipSelect : MenuBase
{
	/// <summary>
	/// Rows per page; every index on a page is cursor + page * LIST_SIZE.
	/// </summary>
	private const int LIST_SIZE = 4; //装備一覧の表示数.

	/// <summary>
	/// 現在選択している装備部位.
	/// </summary>
	private int m_equipIdx;
	/// <summary>
	/// 現在装備しているアイテム.
	/// </summary>
	private int m_equipId;
	/// <summary>
	/// 選択しているキャラのインデックス.
	/// </summary>
	private int m_partyIdx;
	/// <summary>
	/// 装備一覧の数.
	/// </summary>
	private int m_equipNum;
	/// <summary>
	/// 所持アイテム数が満状態か.
	/// </summary>
	private bool m_isItemFull;
	/// <summary>
	/// ページ番号.
	/// </summary>
	private int m_page;
	/// <summary>
	/// ページの最大値.
	/// </summary>
	private int m_pageMax;
	/// <summary>
	/// 現在選択しているインデックス.
	/// </summary>
	private int m_select;
	/// <summary>
	/// 表示バー用現在選択しているインデックス.
	/// </summary>
	private int m_cursor;

	/// <summary>
	/// 選択装備, 装備していたものの強さ.
	/// </summary>
	private int m_equipAtk;
	/// <summary>
	/// 選択装備, 装備していたものの防御力.
	/// </summary>
	private int m_equipBou;
	/// <summary>
	/// 選択装備, 装備していたものの魔防力.
	/// </summary>
	private int m_equipMbou;

	/// <summary>
	/// 現在の装備合計防御力.
	/// </summary>
	private int m_totalBou;
	/// <summary>
	/// 現在の装備合計魔法防御力.
	/// </summary>
	private int m_totalMbou;

	/// <summary>
	/// 装備一覧のitem.syurui.
	/// </summary>
	private int[] m_equipTableSyurui;
	/// <summary>
	/// 装備一覧のpartyitem.kazu;
	/// </summary>
	private int[] m_equipTableKazu;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="type">MenuID</param>
	public MenuEquipSelect(MENU_ID type) : base(type)
	{
		m_menuWindowName = "mainmenu0404";
		m_currentTouchList = new string[]
        {
			"mtxt_itm_n_001", "mtxt_itm_n_002",
			"mtxt_itm_n_003", "mtxt_itm_n_004",
			"mtxt_itm_n_005"};

		m_isItemFull = false;

		// 基礎ステータス一覧
		m_equipIdx = ((MenuEquip)GetPrevMenu(1)).GetEquipIdx();
		// The slot index comes from the menu exactly one step back, while the party index comes
		// from the nearest MenuSub found from depth 1.
		m_partyIdx = GetFindPrevMenu<MenuSub>(1).GetSelect();

		//ページ番号
		m_page = 0;
		m_select = 0;
		m_cursor = 0;

		//装備一覧
		int charaId = MenuManager.GetPartyCharaId(m_partyIdx);
		List<PartyItemData> oList;
		// Slot indices below 4 are weapon slots; armor slots are rebased by subtracting 4 before
		// the armor list is fetched.
		if (m_equipIdx < 4)
		{
			oList = GameCore.m_partyWork.get_can_equip_weapons_list(m_equipIdx, charaId);
        }
		else
		{
			oList = GameCore.m_partyWork.get_can_equip_armors_list(m_equipIdx - 4, charaId);
        }

		//装備アイテムの情報
		m_equipId = MenuManager.GetPartyCharaEquipId(m_partyIdx, m_equipIdx);
		// Attack and both defences of the current item are kept so SetItemInfo can show
		// before/after values without asking again.
		MenuManager.GetWeaponATK(m_equipId, out m_equipAtk);

		MenuManager.GetPartyCharaArmorTotal(m_partyIdx, out m_totalBou, out m_totalMbou);
		MenuManager.GetArmorDEF(m_equipId, out m_equipBou, out m_equipMbou);

		//装備アイテムを配列から削除し0番目に追加しなおす
		for (int i = 0; i < oList.Count; ++i) {
            // Only the first entry with the equipped id is removed, so it is not listed twice once
            // it is re-inserted as row 0.
            if (oList[i].syurui == m_equipId) {
				oList.Remove(oList[i]);
                break;
			}
		}
		// The row 0 count is the inventory count plus one for the worn copy when an item is
		// equipped, so an equipped id 5 held twice in the bag shows 3.
		int equipFinal = MenuManager.GetItemNum(m_equipId);
		if (m_equipId + 1 > 0) {
			equipFinal++;
		}
		// Row 0 always holds the current slot content, id -1 when empty, which SetListWindow shows
		// as a text entry and Decision treats as unequip.
		oList.Insert(0, new PartyItemData(m_equipId, equipFinal));

		// With row 0 always inserted, m_equipNum is at least 1; nine entries give m_pageMax = 8 /
		// 4 = 2, so pages 0 to 2.
		m_equipTableSyurui = new int[oList.Count];
		m_equipTableKazu = new int[oList.Count];
		m_equipNum = 0;
		foreach (var item in oList)
		{
			m_equipTableSyurui[m_equipNum] = item.syurui;
			m_equipTableKazu[m_equipNum] = item.kazu;
			++m_equipNum;
		}

		//ページ数
		m_pageMax = (m_equipNum - 1) / LIST_SIZE;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Initialize()
	{
		//アイテム無し時のメッセージを調整
        {
			MenuObjectFont sttxt_n = GetMenuObjectFont("mtxt_cmd_n_001");
			MenuObjectFont sttxt_h = GetMenuObjectFont("sttxt_n_001_R");

			// New font objects copy the rects of the _001 pair with empty text, so the third
			// explanation line passed to SetItemExplain has somewhere to draw.
			MenuObjectFont msg = new MenuObjectFont("mtxt_cmd_n_003", sttxt_n.rect, string.Empty);
			MenuObjectFont val = new MenuObjectFont("sttxt_n_003_R", sttxt_h.rect, string.Empty);
			val.SetBasePoint(BasePointType.RIGHT);

			m_menuWindow.AddMenuObject(msg);
			m_menuWindow.AddMenuObject(val);
		}
		
		//アイテムを持っていないときの壁の抜け状態の設定.
		m_menuManager.ChangeWall(1);
		//壁のアイコンを変更.
		m_menuManager.SetSign("pic_n_006", MenuSign.SIGN_ID.EQUIP);
		//テクスチャ.
		GetMenuObjectTexture("pic_n_006 1").ChangeTexture("menu/menu/item_23.png");
		//-それ以外
		GetMenuObjectFont("sttxt_page_R").SetColor(7);
		MenuObjectFont pagex = GetMenuObjectFont("sttxt_pagex_R");
		pagex.SetColor(7);
		// The page total shown is m_pageMax + 1 because m_pageMax is zero-based.
		pagex.SetStatusOptionId(m_pageMax + 1);

		//ボウグミ
		int charaId = MenuManager.GetPartyCharaId(m_partyIdx);
		GetMenuObjectFont("sttxt_boumax_R").SetStatusOptionId(charaId);
		GetMenuObjectFont("sttxt_mabomax_R").SetStatusOptionId(charaId);

		//顔アイコンと名前.
		SetCharaIconAndName(m_partyIdx, 1);

		//攻撃力
		PlayerWork playerWork = GameCore.m_playerWork[charaId];
		// The value starts from the stored strength and takes out the destiny-star and
		// strong-point bonuses, so only base strength is left.
		int bunshin_reference_value = playerWork._strength;
		// ステータス算出をプレイヤーステータスから流用
		bunshin_reference_value -= PlayerCleate.hosi_param[playerWork._destiny_star - 1][1];
		// _destiny_star and _strong_point are 1-based here; a value of 0 would index -1 and throw.
		bunshin_reference_value -= PlayerCleate.buki_param[playerWork._strong_point - 1][1];
		bunshin_reference_value += PlayerCleate.buki_param[8][1];				//素手が とりあえずおいた値
		// Slots 4 to 7 are the armor slots; empty or unknown ids give no armor record and are
		// skipped.
		for (int part_num = 0; part_num < 4; ++part_num)
		{
			int itemSyurui = MenuManager.GetCharaEquipId(charaId, part_num + 4);
			System.Nullable<item_armor_data> nullable = DataTable.search_armor(itemSyurui);
			if (!nullable.HasValue)
				continue;
			item_armor_data sArmor = nullable.Value;
			bunshin_reference_value += sArmor._bonus_strength;
		}
		// The result is written to a static on BattleWork, so it changes state outside this menu.
		BattleWork.bunshin_reference_value = bunshin_reference_value;

		//所持満状態表示確認.
		ItemFullCheck();

		//一覧文章表示
		SetListWindow();
		//項目の詳細

		SetItemInfo();

		//カーソル
		if (m_equipNum > 0)
		{
			m_menuManager.SetCursorSpace(40f);
			// The cursor is placed on the touch object at m_cursor, which is 0 at this point.
			SetSelectObject(m_currentTouchList[m_cursor], true);
		}

		//ボタン
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void Update()
	{
		//タッチがある?
		string touch = InputManager.get_button_name_touch_up(0);
        if (0 < touch.Length) {
            switch (touch) {
            case "btn_left":	//閉じる
                Close();
                break;
            case "btn_right":	//戻る
                Cancel();
                break;
            case "btn_L_btn":
                BtnL();
                break;
            case "btn_R_btn":
                BtnR();
                break;
            default:
                //ボタン以外-子が順番に入力.
                if (CursorTouch(ref m_cursor, m_currentTouchList, touch)) {
                    // A true result from CursorTouch confirms the touched row; otherwise the touch
                    // only moved the cursor, so the selection and detail view are refreshed.
                    Decision();
                } else {
                    // Touch never changes the page, so the current page is used to map the row to
                    // a list index.
                    m_select = m_cursor + m_page * LIST_SIZE;
                    SetItemInfo();
                    SEselect();
                }
                break;
            }
        } else { //入力があるか.
			// Key values are tested as whole numbers, so only a single matching value reaches its
			// case and anything else counts as a direction.
			int input = InputManager.GetMenuInput(false);
            if (0 < input) {
                switch (input) {
                //決定.
                case 16:
                    Decision();
                    break;
                //キャンセル.
                case 32:
                    Cancel();
                    break;
                //閉じる.
                case 64:
                    Close();
                    break;
                //-ページ送り
                case 512:
                    BtnL();
                    break;
                //+ページ送り
                case 256:
                    BtnR();
                    break;
                //上下左右
                default:
                    CursorInput(input);
                    break;
                }
            }
		}
	}

	/// <summary>
	/// カーソルの入力処理.
	/// </summary>
	/// <param name="input">入力されたボタンのビット値.</param>
	private void CursorInput(int input)
	{
		int oldPage = m_page;
		// CursorInputPage updates cursor and page in place and returns true only when something
		// changed; the refresh below runs only then.
		if ( CursorInputPage(ref m_cursor, ref m_page, input, LIST_SIZE, m_equipNum, 1, 0) )
		{
			// For example, cursor 2 on page 1 selects list index 6.
			m_select = m_cursor + m_page * LIST_SIZE;
			SetItemInfo();
			SEselect();

			// The rows are redrawn only when the page changed.
			ChangeCursor(oldPage != m_page);
		}
	}

	/// <summary>
	/// 一覧の画面表示更新.
	/// </summary>
	private void SetListWindow()
	{
		//ページ
		GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(m_page + 1);
		//"装備はずす"一つ手前のメニュー"キャンセル"と一緒.
		GetMenuObject("pic_n_006 1").SetVisible(m_page == 0);

		for (int i = 0; i < LIST_SIZE; ++i)
		{
			// On page 1 the four rows map to list indices 4 to 7.
			int id = i + m_page * LIST_SIZE;
			// Object names use the 1-based row number padded to three digits, such as
			// mtxt_itm_n_001.
			MenuObjectFont mtxt = GetMenuObjectFont(string.Format("mtxt_itm_n_{0:000}", i + 1));
			MenuObjectFont sttxt = GetMenuObjectFont(string.Format("sttxt_motisu_{0:000}_R", i + 1));
			MenuObjectTexture pic = GetMenuObjectTexture(string.Format("pic_n_{0:000}", i + 1));
            if (id < m_equipNum) {
				int item = m_equipTableSyurui[id];
                // A negative id is only the empty row 0; real item ids are shown with text sheet
                // index id + 1.
                if (0 <= item) {
                    mtxt.SetMenuListText(MenuSheetType.ITEM, item + 1);
                    pic.SetVisible(true);
                    pic.ChangeTexture(MenuManager.GetItemIconPath(item));
				} else {
					mtxt.SetMenuListText(MenuSheetType.CMD, 39);
                    pic.SetVisible(false);
                }
				sttxt.SetText(m_equipTableKazu[id].ToString());
				mtxt.SetVisible(true);
				// The count is hidden when it is 0 but still written.
				sttxt.SetVisible(m_equipTableKazu[id] > 0);
				mtxt.SetEnableTouch(true);
			}
			else {
				// Rows past the list end are hidden and made untouchable, so touch cannot select
				// an index outside the arrays.
				mtxt.SetVisible(false);
				sttxt.SetVisible(false);
				pic.SetVisible(false);
				mtxt.SetEnableTouch(false);
			}
		}
	}

	/// <summary>
	/// 持てる最大数になっているか確認.
	/// </summary>
	private void ItemFullCheck()
	{
		//フルか.
		int num = MenuManager.GetItemListNum();
		// The warning is set only when the inventory count is exactly 32 and row 0 holds 1; with
		// an item equipped, that 1 means no copy of it is in the bag.
		m_isItemFull = (num == 32) && (m_equipTableKazu[0] == 1);

		//フルメッセージ.
		MenuObjectFont mfont = GetMenuObjectFont("mtxt_cmd_510");
		mfont.SetColor(3);
		mfont.SetVisible(m_isItemFull);
	}

	/// <summary>
	/// アイテム情報の表示変更.
	/// </summary>
	private void SetItemInfo()
	{
		// m_select must be a valid list index; every caller sets it from cursor and page first.
		int item_syurui = m_equipTableSyurui[m_select];

		MenuObjectFont checkMessageObj = GetMenuObjectFont("mtxt_cmd_163"); //防御力、攻撃力
		MenuObjectFont checkValueObj = GetMenuObjectFont("mtxt_cmd_164"); //点数値

		MenuObjectFont defenceValueObj = GetMenuObjectFont("sttxt_bougyo_R"); //防御力のキャラの変更後数値
		MenuObjectFont magicdefenceValueObj = GetMenuObjectFont("sttxt_magibo_R"); //魔法防御力のキャラの変更後数値

		MenuObject defenceMsgObj = GetMenuObject("mtxt_cmd_500_001"); //防御力の文字
		MenuObject magicdefenceMsg = GetMenuObject("mtxt_cmd_500_002"); //魔法防御力の文字

		MenuObjectFont defenceMaxObj = GetMenuObjectFont("sttxt_boumax_R"); //防御力のキャラの最大数値
		MenuObjectFont magicdefenceMaxObj = GetMenuObjectFont("sttxt_mabomax_R"); //魔法防御力のキャラの最大数値

		//全部非表示にする
		MenuObject[] invisibleObjs = new MenuObject[]{
			checkMessageObj, checkValueObj, defenceValueObj, magicdefenceValueObj, 
			defenceMsgObj, magicdefenceMsg, defenceMaxObj, magicdefenceMaxObj};
		// Everything is hidden first so a switch between the weapon and armor layouts leaves no
		// stale objects visible.
		for (int i = 0; i < invisibleObjs.Length; i++) {
			invisibleObjs[i].SetVisible(false);
		}

		// Weapon slots reuse the magic-defence row: the candidate's attack goes in the value field
		// and the current weapon's attack in the max field.
		if (m_equipIdx < 4) {

			checkValueObj.SetVisible(true);
			magicdefenceValueObj.SetVisible(true);
			magicdefenceMsg.SetVisible(true);
			magicdefenceMaxObj.SetVisible(true);

			checkValueObj.SetMenuListText(MenuSheetType.CMD, 490);
			int w_atk;
			MenuManager.GetWeaponATK(item_syurui, out w_atk);
			magicdefenceValueObj.SetText(w_atk.ToString());

			//基本表示
			magicdefenceMaxObj.SetText(m_equipAtk.ToString());
        } else {
            //すべて表示にする
            for (int i = 0; i < invisibleObjs.Length; i++) {
                invisibleObjs[i].SetVisible(true);
            }

			// Both labels are set through SetMenuListText even where the trailing comments name
			// them differently; the value fields carry the numbers.
			checkMessageObj.SetMenuListText(MenuSheetType.CMD, 491); //防御力
			checkValueObj.SetMenuListText(MenuSheetType.CMD, 492); //魔法防御力
			int armor_def_w, armor_mdef_w;
			MenuManager.GetArmorDEF(item_syurui, out armor_def_w, out armor_mdef_w);
			// The predicted total replaces the current piece with the candidate: total 30, current
			// armor 8, candidate 12 gives 30 - 8 + 12 = 34.
			int totalDef = m_totalBou - m_equipBou + armor_def_w;
			int totalMdef = m_totalMbou - m_equipMbou + armor_mdef_w;

			//防御力
			defenceValueObj.SetText(totalDef.ToString());
			defenceMaxObj.SetText(m_totalBou.ToString());
			//魔法防御力
			magicdefenceValueObj.SetText(totalMdef.ToString());
			magicdefenceMaxObj.SetText(m_totalMbou.ToString());
		}

		MenuObjectFont amtxt = GetMenuObjectFont("mtxt_cmd_n_001");
		MenuObjectFont stxt = GetMenuObjectFont("sttxt_n_001_R");

		float posX = amtxt.position.x;
		float posY = amtxt.position.y;
		// The gap between the message and its value is measured before moving, so the value keeps
		// its distance from the text.
		float offset = stxt.position.x - posX;

		//文字が短くなったら文章位置を調整
		int item_type = MenuManager.GetItemTypeItemId(item_syurui);

		// The x position depends only on language and item type; y is kept.
		if (GameCore.m_userProfile.language == 0) {
			//全体的に左にオフセット
			if (item_type == 3) {
				posX = -222.46f;
			} else {
				posX = -192.8812f;
			}
		} else if(item_type == 1 || item_type == 3) {
			posX = -249.8600f;
		} else {
			posX = -192.8812f;
		}
		amtxt.SetPosition(posX, posY);
		stxt.SetPosition(posX + offset, posY);

		//説明表示.
		string[] explainMsgIds = new string[]{
			"mtxt_cmd_n_001", "sttxt_n_001_R", 
			"mtxt_cmd_n_002", "sttxt_n_002_R", 
			"mtxt_cmd_n_003", "sttxt_n_003_R",
			"mtxt_n_001", "mtxt_n_002", "mtxt_n_003"};
		// SetItemExplain fills the explanation objects named in this array, including the pair
		// added in Initialize.
		MenuManager.SetItemExplain(m_menuWindow, item_syurui, explainMsgIds);
	}

	/// <summary>
	/// ページ送り.
	/// </summary>
	private void BtnR()
	{
		// Page buttons take the same path as paging keys through CursorInput, so cursor limits and
		// redraws stay the same.
		CursorInput(256);
	}
	/// <summary>
	/// ページ戻し.
	/// </summary>
	private void BtnL()
	{
		CursorInput(512);
	}

	/// <summary>
	/// ページ送りが行われたときのカーソルの変更処理.
	/// </summary>
	private void ChangeCursor(bool isSetList = false)
	{
		// m_select is recomputed here as well, so callers that change cursor or page need only
		// call this.
		m_select = m_cursor + m_page * LIST_SIZE;
		SetSelectObject(m_currentTouchList[m_cursor], true);
		// The list is redrawn only on a page change; a move within a page needs only the cursor.
		if (isSetList)
			SetListWindow();
	}

	/// <summary>
	/// 決定.
	/// </summary>
	private void Decision()
	{
		//装備を外すだけか.
		bool notEquip = false;
		//元々何も装備していなかったか.
		bool notSelect = false;

		//所持数チェック sここから.
		int[] itemSyuruiList = GameCore.m_partyWork._party_item_syurui;	//アイテムの種類一覧
		// The two arrays are the party's own inventory arrays, so every write below changes the
		// inventory directly.
		int[] itemKazuList = GameCore.m_partyWork._party_item_kazu;			//アイテムの数一覧
		// The new and old ids are kept apart from p_item so CharlEquipSilverHand sees them even
		// after p_item is cleared.
		int new_selectItem = -1;					//装備するアイテム
		int new_removeItem = -1;					//外れるアイテム
		//sここまで

		//所持数に余裕がない場合.
		if (m_isItemFull)
		{
			//装備するアイテムの持ち数が1のものなら交換できる.
			bool canExchange = false;
			//装備する場合.
			if (0 < m_select)
			{
				// With the bag full, a swap is allowed only when the chosen item's stack is
				// exactly 1, because equipping it frees the slot the removed item needs.
				new_selectItem = m_equipTableSyurui[m_select];
				int check_idx = MenuManager.GetItemIdx(new_selectItem);
				//1のものが選択された場合.
				if (itemKazuList[check_idx] == 1)
				{
					canExchange = true;
				}
			}

			// Unequipping (row 0) or picking a stack larger than 1 is refused with a buzzer and no
			// change.
			if (!canExchange)
			{
				SEbuzzer();
				return;
			}
		}

		//一旦アイテムを外して.
		int p_item = MenuManager.EquipPartyCharaItem(m_partyIdx, m_equipIdx, -1, false);
		new_removeItem = p_item;
		if (new_removeItem < 0)
		{
			notSelect = true;
		}

		//もしクリアしたアイテムが置き換えたもの.
		int p_item_idx = MenuManager.GetItemIdx(p_item);
		// If the removed item already has a stack, it is added there, up to 99, and p_item is
		// cleared so it is not stored again below.
		if (0 <= p_item_idx)
		{
			if (itemKazuList[p_item_idx] < 99)
			{//上限以上にならないときだけアイテム数を増やす処理
				itemKazuList[p_item_idx]++;
			}
			// After this, p_item is non-negative only when the removed item has no stack of its
			// own.
			p_item = -1;
		}

		//----------------------
		// 装備するもの	
		//----------------------
		int item_idx;
		// Row 0 means unequip, so only rows above 0 equip something.
		if (0 < m_select)
		{//装備アイテムを選ぶ
			//アイテムのID (== 種類)
			new_selectItem = m_equipTableSyurui[m_select];
			//アイテムが保管されている場所
			item_idx = MenuManager.GetItemIdx(new_selectItem);
			//キャラのアイテムに今回装備するアイテムをセット
			MenuManager.EquipPartyCharaItem(m_partyIdx, m_equipIdx, new_selectItem, false);
			//今回装備するアイテムの合計数を減らす.
			--itemKazuList[item_idx];

			//3->0のとき持ち数2->1となり、外したときに1個合計が増えるはずのアイテムが0個になってしまうためその処理.
			if (itemKazuList[item_idx] == 0 && p_item >= 0) {
				// The emptied stack slot is reused for the removed item, so no new slot is needed.
				itemSyuruiList[item_idx] = p_item;
				itemKazuList[item_idx] = 1;
				p_item = -1;
			}
		}
		else //何も装備しない
			notEquip = true;

        // Three sounds: unequip with nothing worn, unequip of a real item, or equip.
        if (notEquip) {
            if (notSelect) {
                SEcancel();
            } else {
                SEcancel2();
            }
        } else {
            SEkettei3();
		}

		//前に得ていたアイテムの格納.
		if (p_item >= 0)
		{
			// A removed item still without a slot is added at the end of the list with count 1.
			int item_length = MenuManager.GetItemListNum();
			// When the arrays have no room, it logs and returns before compaction, the Charl step
			// and the return to the previous menu.
			if (itemSyuruiList.Length <= item_length)
			{
				Debug.LogError("Program error");
				return;
			}
			itemSyuruiList[item_length] = p_item;
			itemKazuList[item_length] = 1;
		}

		// Called after every count change above, including stacks that may now be 0.
		MenuManager.CheckFreeSpaceItemListPack();

		// 銀の手　シャドウバージョン
		CharlEquipSilverHand(MenuManager.GetPartyCharaId(m_partyIdx), new_selectItem, new_removeItem);

		//１つ前の画面に戻る.
		m_menuManager.PrevMenu();
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	private void Close()
	{
		// MenuExit closes the whole menu stack, not just this window.
		SEclose();
		m_menuManager.MenuExit(true);
	}

	/// <summary>
	/// キャンセル.
	/// </summary>
	private void Cancel()
	{
		// Cancel leaves the equipment and the inventory unchanged.
		SEcancel();
		m_menuManager.PrevMenu();
	}

	/// <summary>
	/// シャドウチャールが銀の手をつけている
	/// 装備が変わる可能性があるため
	/// 交代処理を行う
	/// </summary>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="equipId">Equip identifier.</param>
	/// <param name="removeId">Remove identifier.</param>
	private void CharlEquipSilverHand(int charaId, int equipId, int removeId)
	{
		// Re-equipping the same id changes nothing, so no swap is needed.
		if (equipId == removeId)
			return;

		PlayerWork orgWork = GameCore.m_playerWork[(int)eCharaNames.CHARL];
		PlayerWork subWork = GameCore.m_playerWork[(int)eCharaNames.SHADOW_CHARL];

		PlayerWorkDefault orgWorkDefault = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[(int)eCharaNames.CHARL];
		PlayerWorkDefault subWorkDefautl = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[(int)eCharaNames.SHADOW_CHARL];

		// Equipping item 191 on Charl swaps Charl for Shadow Charl in the party order and syncs
		// the two PlayerWork records; removing it from Shadow Charl does the reverse.
		if (charaId == (int)eCharaNames.CHARL && equipId == 191)
		{			
			PlayerReplacement((int)eCharaNames.CHARL, (int)eCharaNames.SHADOW_CHARL);
			// Argument order differs between the two branches, so the sync direction follows the
			// swap direction.
			MenuManager.PlayerPalamSyncWork(subWork, orgWork);
			GameCore.m_partyWork._silver_charl = true;
		}
		if (charaId == (int)eCharaNames.SHADOW_CHARL && removeId == 191)
		{			
			PlayerReplacement((int)eCharaNames.SHADOW_CHARL, (int)eCharaNames.CHARL);
			MenuManager.PlayerPalamSyncWork(orgWork, subWork);
			GameCore.m_partyWork._silver_charl = false;
		}
	}

	/// <summary>
	/// チャールの装備が変わるときに処理を行う。
	/// </summary>
	private void PlayerReplacement(int charaId1, int charaId2)
	{		
		// 入れ替わり処理

		PartyWork _pWork = GameCore.m_partyWork;

		// Only the first match in each array is replaced; if charaId1 is absent, that array is
		// unchanged.
		for (int i = 0; i < _pWork._tsuikajun.Length; i++)
		{
			if (_pWork._tsuikajun[i] == charaId1)
			{
				_pWork._tsuikajun[i] = charaId2;
				break;
			}
		}
		// Both the join-order and formation arrays must be updated, so the replaced member is gone
		// from each.
		for (int i = 0; i < _pWork._narabi.Length; i++)
		{
			if (_pWork._narabi[i] == charaId1)
			{
				_pWork._narabi[i] = charaId2;
				break;
			}
		}
	}
}
