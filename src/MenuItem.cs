/*
 * Runs the item menu as a small state machine held in m_proc: 0 browses a four-row paged item
 * list, 1 picks one party member to use or equip the item on, 2 applies the item to the whole
 * party, and 4 is a confirm prompt for discarding it. Update turns touch buttons and key codes
 * into Decision, Cancel, Cange, Exit and page calls, and each of these switches m_proc through one
 * of the ChangeMode methods. Those methods rebuild the touch layer, cursor slots, portrait
 * positions and visible detail panels. m_selectItemIdx and m_selectChara hold the item and
 * character choices while m_select is reused by each mode.
 */
using UnityEngine;
using Rewired;
using static DataTable;

class MenuItem : MenuBaseItem
{
	/// <summary>
	/// Names of the two discard-prompt choices plus one more label; they are grayed in Initialize
	/// and shown or hidden together.
	/// </summary>
	private readonly string[] ThrowChoice = {
												"mtxt_cmd_460",
												"mtxt_cmd_022",
												"mtxt_cmd_170"
											};

	/// <summary>
	/// Every object of the character status panel, shown or hidden as a group by
	/// SetVisibleCharaDatails.
	/// </summary>
	private readonly string[] m_characterDetails = {
												"mtxt_player_n",
												"mtxt_cmd_032",
												"sttxt_hp_R",
												"mtxt_cmd_034",
												"sttxt_jutsu_R",
												"pic_slashbk_002",
												"sttxt_jutsux_R",
												"pic_tatsujin",
												"mtxt_cmd_033",
												"sttxt_lp_R",
												"pic_slashbk_001",
												"sttxt_lpmax_R",
												"mtxt_cmd_035",
												"sttxt_waza_R",
												"pic_slashbk_003",
												"sttxt_wazax_R",
											};



	/// <summary>タップ時のレイヤー：Item選択</summary>
	private const int TOUCH_LAYER_ITEM_SELECT = 0;
	/// <summary>タップ時のレイヤー：キャラ選択</summary>
	private const int TOUCH_LAYER_CHARA_SELECT = 1;
	/// <summary>タップ時のレイヤー：投げるか確認</summary>
	private const int TOUCH_LAYER_THROW_SELECT = 2;
	/// <summary>タップ時のレイヤー：なし</summary>
	private const int TOUCH_LAYER_NONE = 3;
	/// <summary>タップ時のレイヤー：数</summary>
	private const int TOUCH_LAYER_NUM = 4;

	/// <summary>
	/// True while an item swap is pending; m_cangeSelect holds the absolute list index picked
	/// first.
	/// </summary>
	private bool m_isCange;
	private int m_cangeSelect;
	private int m_selectItemIdx;
	private int m_selectChara;
	/// <summary>
	/// Current mode; values 0, 1 and 2 match the touch layer constants, and 4 marks the discard
	/// prompt, whose previous mode is kept in m_prevProc.
	/// </summary>
	private int m_proc;
	private int m_prevProc;
	/// <summary>
	/// Portrait objects "chpic_1" to "chpic_6", filled in Initialize and slid left or back to mark
	/// the target character.
	/// </summary>
	private MenuObjectCharacter[] m_objCharaTable = new MenuObjectCharacter[6];

	public MenuItem(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "mainmenu0301";
		m_touchLists = new string[TOUCH_LAYER_NUM][];
	m_touchLists[TOUCH_LAYER_ITEM_SELECT] = new string[] {
															"mtxt_itm_n_001",
															"mtxt_itm_n_002",
															"mtxt_itm_n_003",
															"mtxt_itm_n_004",
															};
	// One touch entry per party member, so the character layer never lists empty slots.
	m_touchLists[TOUCH_LAYER_CHARA_SELECT] = new string[MenuManager.GetPartyMemberNum()];
		for (int i = 0; i < m_touchLists[TOUCH_LAYER_CHARA_SELECT].Length; i++)
		{
			m_touchLists[TOUCH_LAYER_CHARA_SELECT][i] = "chpic_" + (i + 1);
		}
	m_touchLists[TOUCH_LAYER_THROW_SELECT] = new string[] {
															"mtxt_cmd_022",
															"mtxt_cmd_170",
														};
	m_touchLists[TOUCH_LAYER_NONE] = new string[] { };

		m_itemSyuruiNum = MenuManager.GetItemListNum();
		m_page = 0;
		// Index of the last page with four items per page, e.g. 9 items gives (9 - 1) / 4 = 2;
		// with 0 items C# integer division gives -1 / 4 = 0.
		m_pageMax = (m_itemSyuruiNum - 1) / 4;

		m_syurui = GameCore.m_partyWork._party_item_syurui;
		m_sub = GameCore.m_partyWork._party_item_kazu;

		m_cursor = 0;
		m_select = 0;

		m_proc = 0;
		m_prevProc = 0;
	}

	protected override void Initialize()
	{
		// Must run before the loops below, because it renames objects that later name lookups
		// depend on.
		RetouchingFBX();

		//シグン表示
		m_menuManager.SetSign("pic_n_005", MenuSign.SIGN_ID.ITEM, MenuSign.Point.NO_CANGE);

		// かまえるタップの色を薄くする
		foreach (var name in ThrowChoice)
		{
			GetMenuObjectFont(name).SetColor(MenuObjectFont.TextColorType.GRAY);
		}

		// テーブル初期化
		for (int i = 0; i < m_objCharaTable.Length; i++)
		{
			// Portraits are bound by name here, so the table is valid only after Initialize.
			m_objCharaTable[i] = GetMenuObjectCharacter("chpic_" + (i + 1));
		}


		m_isCange = false;
		m_cangeSelect = 0;

		for (int i = 0; i < 4; i++)
		{
			// Row names use three-digit numbers, e.g. row 0 binds "mtxt_itm_n_001".
			m_itemNameTable[i] = GetMenuObjectFont("mtxt_itm_n_" + (i + 1).ToString("000"));
			m_itemSubTable[i] = GetMenuObjectFont("sttxt_motisu_" + (i + 1).ToString("000") + "_R");
			m_itemIconTable[i] = GetMenuObjectTexture("pic_n_" + (i + 1).ToString("000"));
		}

		// The discard prompt and detail panels start hidden and are shown only by the mode
		// methods.
		SetVisibleThrowChoice(false);
		ClearExplain();

		base.Initialize();

		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.CHANGE, MenuButton.BUTTON_TYPE.RETURN);

	}

	/// <summary>
	/// FBXの解像度対応向け
	/// </summary>
	private void RetouchingFBX()
	{
		// Does nothing unless m_isExplain is set.
		if (!m_isExplain)
		{
			return;
		}
		// For language 1 the four icons are moved 8 units left and the cursor spacing widened to
		// 48.
		if (GameCore.m_userProfile.language == 1)
		{
			for (int i = 0; i < 4; i++)
			{
				FbxObjPlusX("pic_n_" + (i + 1).ToString("000"), -8.0f);
			}
			m_menuManager.SetCursorSpace(48.0f, 0);
		}

		MenuObjectFont[] m_list = {
									GetMenuObjectFont("sttxt_n_001"),
									GetMenuObjectFont("sttxt_n_002"),
									GetMenuObjectFont("mtxt_itme_n"),
								};
		// Each of the first two fonts keeps its left and top edge and is rebuilt 45 units wide,
		// then right-aligned so numbers grow leftward.
		float rightWidth = 45.0F;
		for (int i = 0; i < 2; i++)
		{
			//Name
			MenuObjectFont mend = m_list[i];
			float fLeft = mend.position.x - mend.orgWidth * 0.5F;
			float fTop = mend.position.y + mend.orgHeight * 0.5F;
			float fRight = fLeft + rightWidth;
			float fBottom = fTop - mend.orgHeight;
			mend.ReCreateMeshRect(fLeft, fTop, fRight, fBottom);
			mend.SetBasePoint(BasePointType.RIGHT);
		}
		// 説明：プレイヤ名
		{
			MenuObject cursor1 = GetMenuObject("mtxt_cmd_n_001");
			MenuObject cursor2 = GetMenuObject("mtxt_cmd_n_002");

			float diffX = rightWidth * 0.5F;
			float fLeft = cursor1.position.x - cursor1.orgWidth * 0.5F + diffX;
			// One row spacing beyond the second font, e.g. y values 100 and 70 give 40; the next
			// new font is placed one more row down, at 10.
			float diffY = m_list[1].position.y + (m_list[1].position.y - m_list[0].position.y);
			float diffWidth = cursor1.height;

			m_list[2].RecreMeshWidthHeight(fLeft, diffY, rightWidth, diffWidth);
			m_list[2].PositionUpdateFunc();

			MenuObjectFont mrxt_item_n_002 = new MenuObjectFont("mrxt_item_n_002", m_list[2].rect, string.Empty);
			mrxt_item_n_002.SetPosition(fLeft, diffY = diffY + (m_list[1].position.y - m_list[0].position.y));

			MenuObjectFont mtxt_cmd_n_003 = new MenuObjectFont("mtxt_cmd_n_003", cursor1.rect, string.Empty);
			MenuObjectFont mtxt_cmd_n_004 = new MenuObjectFont("mtxt_cmd_n_004", cursor1.rect, string.Empty);
			MenuObjectFont sttxt_n_003_R = new MenuObjectFont("sttxt_n_003_R", m_list[0].rect, string.Empty);

			// The new command labels sit 197 units right of the first cursor label, and the count
			// font 33 units further, right-aligned.
			fLeft = cursor1.position.x + 197.0F;
			diffY = cursor1.position.y;
			mtxt_cmd_n_003.SetPosition(fLeft, diffY);
			mtxt_cmd_n_004.SetPosition(fLeft, diffY);

			sttxt_n_003_R.SetPosition(fLeft + 33.0F, diffY);
			sttxt_n_003_R.SetBasePoint(BasePointType.RIGHT);

			fLeft += m_list[0].position.x - cursor1.position.x;

			m_list[1].SetPosition(fLeft, diffY);

			m_list[0].SetBasePoint(BasePointType.RIGHT);
			m_list[1].SetBasePoint(BasePointType.RIGHT);

			m_menuWindow.AddMenuObject(mrxt_item_n_002);
			m_menuWindow.AddMenuObject(mtxt_cmd_n_003);
			m_menuWindow.AddMenuObject(mtxt_cmd_n_004);
			m_menuWindow.AddMenuObject(sttxt_n_003_R);

			// Renaming moves these names onto the rebuilt or new objects, so later lookups such as
			// SetExplain's "sttxt_n_001_R" and "mtxt_cmd_n_001" find them; mtxt_cmd_n_004 takes
			// "mtxt_cmd_n_003" and mtxt_cmd_n_003 takes "mtxt_cmd_n_002", which cursor2 has just
			// given up by becoming "mtxt_n_001".
			m_list[0].SetName("sttxt_n_001_R");
			m_list[1].SetName("sttxt_n_002_R");
			mtxt_cmd_n_004.SetName("mtxt_cmd_n_003");
			mtxt_cmd_n_003.SetName("mtxt_cmd_n_002");

			cursor2.SetName("mtxt_n_001");

			m_list[2].SetName("mtxt_n_002");
			mrxt_item_n_002.SetName("mtxt_n_003");
		}
	}

	protected override void Update()
	{
		// Touch release is checked first; keys are read only when no button was touched this
		// frame.
		string button = InputManager.get_button_name_touch_up(TOUCH_MODE.MENU);
		// Reset each frame; mode switch methods clear it to stop the base class from moving the
		// cursor automatically.
		m_isAutoCursor = true;
		if (button.Length > 0)
		{
			switch (button)
			{
			case "btn_left": Exit(); break;
			case "btn_center": Cange(); break;
			case "btn_right": Cancel(); break;
			case "btn_L_btn": BtnL(); break;
			case "btn_R_btn": BtnR(); break;
			default:
				// Touches on list entries are handled per mode; in modes 2 and 4 with no list
				// entries, nothing else applies.
				if (m_proc == TOUCH_LAYER_ITEM_SELECT)
					FuncTouchCursor(button);
				else if (m_proc == TOUCH_LAYER_CHARA_SELECT || m_proc == 4)
				{
					// 名前から番号の取得
					if (CursorTouch(ref m_select, m_currentTouchList, button))
					{
						//タッチで決定
						Decision();
					}
					else
					{
						//キャラを変更
						SEselect();
						// A touch that was not taken as a decision moves the selection and updates
						// the highlighted portrait and status panel.
						SetCharaCursor();
					}
				}
				break;
			}

		}
		else
		{
			// Key codes map to handlers: 16 decides, 32 cancels, 64 exits, 128 starts or ends a
			// swap, and 512 or 256 page only while browsing items.
			int iKeyType = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);

			if (iKeyType > 0)
			{
				switch (iKeyType)
				{
				case 16: Decision(); break;
				case 32: Cancel(); break;
				case 64: Exit(); break;
				case 512: if (m_proc == TOUCH_LAYER_ITEM_SELECT) BtnL(); break;
				case 256: if (m_proc == TOUCH_LAYER_ITEM_SELECT) BtnR(); break;
				case 128: Cange(); break;
				default:
					// 入力待機中
					if (m_proc == TOUCH_LAYER_ITEM_SELECT)
						FuncInputCursor(iKeyType);
					else if (m_proc == TOUCH_LAYER_CHARA_SELECT || m_proc == 4)
					{
						// The character list is stepped one entry per line, the two-choice discard
						// prompt two.
						int visibleLineNum = m_proc == TOUCH_LAYER_CHARA_SELECT ? 1 : 2;
						if (CursorInput(ref m_select, iKeyType, visibleLineNum, m_currentTouchList.Length))
						{
							//キャラを変更
							SEselect();
							SetSelectObject(m_currentTouchList[m_select]);
							SetCharaCursor();
						}
					}
					break;
				}

			}
		}
	}

	protected override void SetListWindow()
	{
		//index確認
		SetCurrentPage();

		// 切り替え中はカーソルを消す
		if (m_isCange)
			m_cursorObj.SetCursor(null, 1);

		for (int iLine = 0; iLine < 4; iLine++)
		{
			// Absolute item index for the row, e.g. page 1, row 2 gives 6.
			int iArray = iLine + m_page * 4;

			// 切り替え中はカーソルを切り替え後の場所に動かす
			if (m_isCange && m_cangeSelect == iArray)
			{
				// During a swap the second cursor slot marks the item picked first, only while
				// that item's page is shown.
				m_menuManager.SetCursorSpace(40.0f, 1);
				m_cursorObj.SetCursor(m_itemNameTable[iLine], 1);
			}
			SetItem(iLine, iArray);
		}
	}

	/// <summary>
	/// 指定アイテムの説明とアイコンを表示
	/// </summary>
	/// <param name="arrayIdx">指定アイテムの配列番号</param>
	protected override void SetExplain(int arrayIdx)
	{
		MenuObject mtxt_cmd_n_001 = GetMenuObject("mtxt_cmd_n_001");
		MenuObject sttxt_n_001_R = GetMenuObject("sttxt_n_001_R");

		// A negative index hides the description label and its value.
		if (arrayIdx < 0)
		{
			mtxt_cmd_n_001.SetVisible(false);
			sttxt_n_001_R.SetVisible(false);
			return;
		}
		mtxt_cmd_n_001.SetVisible(true);
		sttxt_n_001_R.SetVisible(true);
		int syurui = m_syurui[arrayIdx];
		int item_type = MenuManager.GetItemTypeItemId(syurui);
		// For language 1 both objects move to a fixed x chosen by item type 1 or 3, keeping their
		// original horizontal distance.
		if (GameCore.m_userProfile.language == 1)
		{
			float ndX = mtxt_cmd_n_001.position.x;
			float diff = sttxt_n_001_R.position.x - ndX;

			if (item_type == 1 || item_type == 3)
			{
				ndX = -291.7907F;
			}
			else
			{
				ndX = -234.8119F;
			}

			FbxObjSetX(mtxt_cmd_n_001, ndX);
			FbxObjSetX(sttxt_n_001_R, ndX + diff);
		}
		base.SetExplain(arrayIdx);
	}

	/// <summary>かまえるタップの表示非表示</summary>
	private void SetVisibleThrowChoice(bool isVisible)
	{
		for (int i = 0; i < ThrowChoice.Length; i++)
		{
			MenuObject obj = GetMenuObject(ThrowChoice[i]);
			obj.SetVisible(isVisible);
		}
	}

	private void SetVisibleCharaDatails(bool isVisible)
	{
		foreach (var name in m_characterDetails)
		{
			GetMenuObject(name).SetVisible(isVisible);
		}
	}

	/// <summary>アイテム詳細の表示</summary>
	private void SetVisibleItemExplain(bool isVisible)
	{
		foreach (var name in m_itemExplain)
		{
			MenuObject obj = GetMenuObject(name);
			// Names from the base class list that are not found here are skipped.
			if (obj != null)
			{
				obj.SetVisible(isVisible);
			}
		}
	}

	private void ClearExplain()
	{
		SetVisibleCharaDatails(false);
		SetVisibleItemExplain(false);
	}

	/// <summary>
	/// 指定キャラの詳細を表示
	/// </summary>
	private void SetCharaDatails()
	{
		// Name and all status fonts are taken from the party member at m_select.
		GetMenuObjectFont("mtxt_player_n").SetMenuListMsgId(MenuManager.GetPartyCharaNameId(m_select));
		// option status font
		int playerId = MenuManager.GetPartyCharaId(m_select);

		MenuObjectFont hp = GetMenuObjectFont("sttxt_hp_R");
		MenuObjectFont hpMax = GetMenuObjectFont("sttxt_lp_R");
		MenuObjectFont hpLimitMax = GetMenuObjectFont("sttxt_lpmax_R");
		MenuObjectFont hpJutuMax = GetMenuObjectFont("sttxt_jutsu_R");
		MenuObjectFont hpJutuLimitMax = GetMenuObjectFont("sttxt_jutsux_R");
		MenuObjectFont hpWazaMax = GetMenuObjectFont("sttxt_waza_R");
		MenuObjectFont hpWazaLimitMax = GetMenuObjectFont("sttxt_wazax_R");

		MenuObjectFont[] fontTable = { hp, hpMax, hpLimitMax, hpJutuMax, hpJutuLimitMax, hpWazaMax, hpWazaLimitMax};
		MenuObject objTatsujin = GetMenuObject("pic_tatsujin");

		Debug.Log("charaiD:" + playerId);

		for (int i = 0, iEnd = fontTable.Length; i < iEnd; i++)
			fontTable[i].SetStatusOptionId(playerId);

		// 奥義
		PlayerWork targetPlayer = GameCore.m_playerWork[playerId];
		int wazaMax = targetPlayer._waza_p_max;
		int jutuMax = targetPlayer._jyutu_p_max;
		objTatsujin.SetVisible(true);
		UnityEngine.Vector3 pos = objTatsujin.position;
		// The mastery icon moves to the waza row when waza max is at least 45 + 10 × jutsu max,
		// e.g. jutsu max 2 needs waza max 65; the mirror test puts it on the jutsu row, and
		// otherwise it is hidden.
		if (wazaMax >= (45 + 10 * jutuMax))
		{
			pos.y = GetMenuObject("mtxt_cmd_035").position.y;
		}
		else if (jutuMax >= (45 + 10 * wazaMax))
		{
			pos.y = GetMenuObject("mtxt_cmd_034").position.y;
		}
		else
		{
			objTatsujin.SetVisible(false);
		}
		objTatsujin.position = pos;
	}

	/// <summary>キャラ選択モードへ</summary>
	private void ChangeModeCharaSelect()
	{
		// Only modes 1 and 2 enter here; ItemSelect sets m_proc first.
		if (m_proc != TOUCH_LAYER_CHARA_SELECT && m_proc != TOUCH_LAYER_THROW_SELECT)
			return;
		SetArrowState(false, true);

		// cursor
		m_cursorObj.SetSpace(40.0f, 6);
		m_cursorObj.SetCursor(GetMenuObject(m_currentTouchList[m_cursor]), 6, 1);

		// text
		m_flashText.Clear(0);

		if (m_proc == TOUCH_LAYER_CHARA_SELECT)
		{
			m_select = 0;
			SetTouchLayer(TOUCH_LAYER_CHARA_SELECT);
			m_cursorObj.SetSpace(20.0f, 0);

			SetSelectObject(m_currentTouchList[m_select]);


			ClearExplain();
			SetVisibleCharaDatails(true);
			SetCharaCursor();

		}
		else if (m_proc == TOUCH_LAYER_THROW_SELECT)
		{
			// Whole-party mode has no touch targets; every member's portrait gets its own cursor
			// slot and slides left.
			m_currentTouchList = new string[] { };
			RegisterTouch();
			int num = MenuManager.GetPartyMemberNum();
			for (int i = 0; i < num; i++)
			{
				m_cursorObj.SetCursor(m_objCharaTable[i], i, 0);
				m_cursorObj.SetSpace(20.0f, i);
				m_objCharaTable[i].GoLeft();
			}
		}
		m_isAutoCursor = false;
		SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.THROW);
	}

	/// <summary>アイテム選択モードへ</summary>
	private void ChangeModeItemSelect()
	{
		// Returns unless m_proc was set to 0 first.
		if (m_proc != TOUCH_LAYER_ITEM_SELECT)
			return;

		//キャラ選択で終えた時用の仮処理
		m_select = m_selectItemIdx;
		SetTouchLayer(TOUCH_LAYER_ITEM_SELECT);
		SetArrowState(true, true);
		if (m_itemSyuruiNum > 0)
		{
			SetSelectObject(m_currentTouchList[m_cursor]);
			m_cursorObj.SetSpace(40.0f, 0);
		}
		else
		{
			m_cursorObj.Clear(0);
		}
		// Clears the extra cursor slots 1 to 6 used for character portraits.
		for (int i = 1; i < 7; i++)
		{
			m_cursorObj.Clear(i);
		}

		for (int i = 0; i < m_objCharaTable.Length; i++)
		{
			m_objCharaTable[i].GoReturn();
		}
		ClearExplain();
		SetExplain();
		m_isAutoCursor = false;
		SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.CHANGE);
	}

	/// <summary>アイテムを投げる時のキャラ選択モードへ</summary>
	private void ChangeModeThorw()
	{
		// Entered only with mode 4 set by Cange.
		if (m_proc != 4)
			return;

		// キャラ名の退避
		m_selectChara = m_select;

		// 表示設定：アイテム説明
		SetExplain();
		m_select = 0;
		ClearExplain();
		SetExplain(m_selectItemIdx);

		// 表示設定：かまえるtap
		SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.NONE);
		SetVisibleThrowChoice(true);

		// Cursor，Touch設定：表示アイテム
		SetTouchLayer(TOUCH_LAYER_THROW_SELECT);
		// The prompt starts on choice 0, which Decision treats as discard.
		SetSelectObject(m_currentTouchList[m_select]);
		m_cursorObj.SetSpace(0.0f, 0);
		for (int i = 1; i < 6; i++)
		{
			m_cursorObj.Clear(i);
		}

		for (int i = 0; i < m_objCharaTable.Length; i++)
		{
			m_objCharaTable[i].GoReturn();
		}


		m_isAutoCursor = false;
	}

	/// <summary>
	/// 「ならべかえる」でキャラ選択中だった場合にアイテム選択に戻すための処理
	/// </summary>
	private void ChangeModCharaSelectFromThrow()
	{
		// Restores the mode saved in m_prevProc after the discard prompt is declined or cancelled.
		if (m_proc != TOUCH_LAYER_CHARA_SELECT && m_proc != TOUCH_LAYER_THROW_SELECT)
			return;

		if (m_proc == TOUCH_LAYER_CHARA_SELECT)
		{
			m_select = m_selectChara;
			SetTouchLayer(TOUCH_LAYER_CHARA_SELECT);
			m_cursorObj.SetSpace(20.0f, 0);

			SetSelectObject(m_currentTouchList[m_select]);


			ClearExplain();
			SetVisibleCharaDatails(true);
			SetCharaCursor();

		}
		else if (m_proc == TOUCH_LAYER_THROW_SELECT)
		{
			m_currentTouchList = new string[] { };
			RegisterTouch();
			{
				// Unlike ChangeModeCharaSelect, this loops over all six portraits rather than the
				// party count.
				int i = 0; for (int End = m_objCharaTable.Length; i < End; ++i)
				{
					m_cursorObj.SetCursor(m_objCharaTable[i], i, 0);
					m_cursorObj.SetSpace(20.0f, i);
					m_objCharaTable[i].GoLeft();
				}
			}
		}
		m_isAutoCursor = false;
		SetVisibleThrowChoice(false);
		SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.THROW);
	}

	/// <summary>「ならべかえる」で戻ってきた場合に使う</summary>
	private void ChangeModeItemSelectFromThrow()
	{
		// Same return to browsing as ChangeModeItemSelect, but without sliding portraits back and
		// also hiding the discard prompt.
		if (m_proc != TOUCH_LAYER_ITEM_SELECT)
			return;

		//キャラ選択で終えた時用の仮処理
		m_select = m_selectItemIdx;
		SetTouchLayer(TOUCH_LAYER_ITEM_SELECT);
		SetArrowState(true, true);
		if (m_itemSyuruiNum > 0)
		{
			SetSelectObject(m_currentTouchList[m_cursor]);
			m_cursorObj.SetSpace(40.0f, 0);
		}
		else
		{
			m_cursorObj.Clear(0);
		}
		{
			int i = 1; for (int End = 7; i < End; ++i)
			{
				m_cursorObj.Clear(i);
			}
		}

		ClearExplain();
		SetExplain();
		m_isAutoCursor = false;
		SetVisibleThrowChoice(false);
		SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.CHANGE);
	}

	/// <summary>アイテムの選択</summary>
	private void ItemSelect()
	{
		// m_select is a list index here; it is saved as m_selectItemIdx before the mode changes.
		int Item = MenuManager.GetItemId(m_select);
		int item_type = MenuManager.GetItemType(m_select);

		m_selectItemIdx = m_select;

		// Type 5 cannot be selected; type 4 goes to whole-party mode only when usable and its
		// target is 2, and all other cases pick one character.
		if (item_type == 5)
		{
			SEbuzzer();
			return;
		}
		else if (item_type == 4)
		{
			DataStruct.Item.item_other_data item = DataTable.search_field_item(Item);
			if (item._useable_flag == false)
			{
				m_proc = TOUCH_LAYER_CHARA_SELECT;
			}
			else
			{
				// target = 2, All, target = 1, single
				if (item._target == 2)
				{
					m_proc = TOUCH_LAYER_THROW_SELECT;
				}
				else
				{
					m_proc = TOUCH_LAYER_CHARA_SELECT;
				}
			}

		}
		else
		{
			m_proc = TOUCH_LAYER_CHARA_SELECT;
		}
		ChangeModeCharaSelect();
		SEkettei2();
	}

	/// <summary>キャラ名選択中のキャラ選択を使用時と同じように</summary>
	private void SetCharaCursor()
	{
		// Outside single character mode the portraits and details are left as they are.
		if (m_proc == TOUCH_LAYER_CHARA_SELECT)
		{
			SetCharaDatails();
			for (int i = 0; i < m_objCharaTable.Length; i++)
			{
				if (i == m_select)
				{
					m_objCharaTable[i].GoLeft();
				}
				else
				{
					m_objCharaTable[i].GoReturn();
				}
			}
		}
	}

	/// <summary>アイテム消費、アイテムデータ更新</summary>
	private void CheckItemList()
	{
		m_itemSyuruiNum = MenuManager.GetItemListNum();
		m_pageMax = (m_itemSyuruiNum - 1) / 4;
		// Shows the page count, one more than the last page index.
		GetMenuObjectFont("sttxt_pagex_R").SetStatusOptionId(m_pageMax + 1);


		// After the list shrinks, the selection is clamped to the last item; e.g. 9 items on page
		// 2 dropping to 8 gives index 7, row 3, so the page goes back to 1. With no items left the
		// index is -1 and cursor and page stay.
		if (m_selectItemIdx >= m_itemSyuruiNum)
		{
			m_selectItemIdx = m_itemSyuruiNum - 1;
			if (m_selectItemIdx >= 0)
			{
				m_cursor = m_selectItemIdx % 4;
				if (m_cursor == 3)
				{
					m_page--;
				}
			}
		}
		SetListWindow();
	}

	/// <summary>アイテム消費、キャラ選択モードへ</summary>
	private void UseItem()
	{
		// Type 4 items heal the chosen member; others are equipped if a slot is found, and success
		// is what consumes one unit.
		int ItemSpace = MenuManager.GetItemType(m_selectItemIdx);
		int id = MenuManager.GetItemId(m_selectItemIdx);
		bool isUseable = false;
		// 施す人：回復
		if (ItemSpace == 4)
		{
			int player_syurui = MenuManager.GetPartyCharaId(m_select);
			isUseable = GameCore.m_partyWork.heal_at_field_item(id, player_syurui);
		}
		// 投げる人：
		else
		{
			// -1以上ならば装備可能な装備箇所が見つかる
			int equip_syurui = MenuManager.EquipCheckPartyChara(m_select, id);
			if (equip_syurui >= 0)
			{
				MenuManager.EquipPartyCharaItem(m_select, equip_syurui, id);
				isUseable = true;

			}
		}

		//使用できたら、使用回数を減らして、0なら配列の埋め込みをやる
		if (isUseable)
		{
			if (ItemSpace == 4)
			{
				SEkettei5();
			}
			else
			{
				SEkettei3();
			}
			bool isShift = false;
			// When the stock reaches zero the list is packed and the menu drops back to browsing,
			// since the index now names another item.
			if ((--GameCore.m_partyWork._party_item_kazu[m_selectItemIdx]) == 0)
			{
				MenuManager.ItemListPack(m_selectItemIdx);
				isShift = true;
			}
			CheckItemList();
			// Whole-party mode has no status panel to refresh.
			if (m_proc != TOUCH_LAYER_THROW_SELECT)
			{
				SetCharaDatails();
			}
			if (isShift)
			{
				m_proc = TOUCH_LAYER_ITEM_SELECT;
				ChangeModeItemSelect();
			}
		}
		else
		{
			SEbuzzer();
		}
	}

	/// <summary>アイテムを捨てる処理</summary>
	private void ItemThrow()
	{
		// Discarding goes straight back to browsing after the list is rebuilt.
		MenuManager.ItemThrow(m_selectItemIdx);
		CheckItemList();
		m_proc = TOUCH_LAYER_ITEM_SELECT;
		ChangeModeItemSelectFromThrow();
	}

	/// <summary>選択決定</summary>
	protected override void Decision()
	{
		// With no items every decision only buzzes.
		if (m_itemSyuruiNum == 0)
		{
			SEbuzzer();
			return;
		}

		// A decision while swapping finishes the swap.
		if (m_isCange)
		{
			Cange();
			return;
		}

		if (m_proc == TOUCH_LAYER_ITEM_SELECT)
		{
			//何かが持っている時の決定処理
			ItemSelect();
		}
		else if (m_proc == 4)
		{
			SEkettei1();
			//捨てるで捨てるが選ばれた時
			if (m_select == 0)
			{
				ItemThrow();
			}
			else
			{
				m_proc = m_prevProc;
				ChangeModCharaSelectFromThrow();
			}
		}
		else if (m_proc == TOUCH_LAYER_CHARA_SELECT || m_proc == TOUCH_LAYER_THROW_SELECT)
		{
			UseItem();
		}
	}

	/// <summary>キャンセル処理</summary>
	protected override void Cancel()
	{
		// Cancelling a swap sets the second pick equal to the first, so Cange takes its no-swap
		// branch with the cancel sound.
		if (m_proc == TOUCH_LAYER_ITEM_SELECT)
		{
			if (m_isCange)
			{
				//並び替えキャンセル時の立ち回り
				m_cangeSelect = m_select;
				Cange();
				return;
			}
			SEcancel();
			// Cancelling while browsing closes the item menu.
			m_menuManager.PrevMenu(MENU_ID.NONE);
		}
		else if (m_proc == TOUCH_LAYER_CHARA_SELECT || m_proc == TOUCH_LAYER_THROW_SELECT)
		{
			SEcancel();
			m_proc = TOUCH_LAYER_ITEM_SELECT;
			ChangeModeItemSelect();
		}
		else
		{
			// In the discard prompt, cancel returns to the saved mode.
			SEcancel();
			m_proc = m_prevProc;
			ChangeModCharaSelectFromThrow();
		}
	}

	/// <summary>入れ替え</summary>
	void Cange()
	{
		// While browsing, the first call starts a swap at m_select and the second swaps with the
		// current selection, or plays cancel if it is the same item.
		if (m_proc == TOUCH_LAYER_ITEM_SELECT)
		{
			if (m_itemSyuruiNum == 0)
			{
				SEbuzzer();
				return;
			}

			if (!m_isCange)
			{
				//入れ替えカーソル表示中は隠す(タッチ判定も)
				SEkettei2();
				m_isCange = true;
				m_cangeSelect = m_select;
				SetListWindow();

				SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.OK);
			}
			else
			{
				m_isCange = false;

				if (m_select != m_cangeSelect)
				{
					SEkettei3();
					MenuManager.ChangeItem(m_select, m_cangeSelect);
				}
				else
				{
					SEcancel();
				}
				SetExplain();
				m_cursorObj.SetCursor(null, 1);
				SetListWindow();

				SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.CHANGE);
			}
		}
		else if (m_proc == TOUCH_LAYER_CHARA_SELECT || m_proc == TOUCH_LAYER_THROW_SELECT)
		{
			// In character modes the same button opens the discard prompt instead, remembering
			// which mode to return to.
			m_prevProc = m_proc;
			m_proc = 4;
			ChangeModeThorw();
		}

	}

}
