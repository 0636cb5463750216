/*
 * Shows one party member's techniques in eight slots and lets the player reorder them by picking
 * two slots in turn, or seal one through a two-option confirmation prompt. The member index is
 * read from the command menu and written back before returning to it; L/R cycle members and
 * rebuild the list through SetTecDisplay. The flags m_isChange and m_isSeal steer Update: while
 * m_isSeal is set, touches and keys act on the prompt layer and m_select indexes its options
 * instead of the slots. SetTec must run before SetWindow or SetTecIcon, because it recounts
 * m_tecNum, which both check. The menu type decides whether confirming a slot reorders (TEC) or
 * goes straight to sealing.
 */
using UnityEngine;

/// <summary>
/// メニュー:特技 説明画面
/// </summary>
class MenuTec : MenuBase
{
	/// <summary>
	/// Indices into m_touchLists; SealMode also uses TOUCH_LAYER_NUM as the cursor limit of the
	/// prompt, which matches the two labels of the seal layer.
	/// </summary>
	const int TOUCH_LAYER_TEC_SELECT	= 0;
	const int TOUCH_LAYER_SEAL			= 1;
	const int TOUCH_LAYER_NUM			= 2;

	/// <summary>
	/// Command menu whose selection holds the party index, read on entry and written back before
	/// going to another menu.
	/// </summary>
	MenuSub		m_prevMenu;
	int			m_select;
	/// <summary>
	/// Slot picked first in reorder mode; ChangeFunc swaps it with the slot confirmed second.
	/// </summary>
	int			m_changeSelect;
	/// <summary>
	/// Slot being sealed, kept while m_select is reused for the prompt option.
	/// </summary>
	int			m_sealSelect;
	int			m_partyId;
	/// <summary>
	/// Count of occupied slots from the last SetTec; zero makes SetWindow, SetTecIcon, ChangeFunc
	/// and Seal return at once.
	/// </summary>
	int			m_tecNum;
	/// <summary>
	/// Upper bound passed to CursorInput: m_tecNum in the list, TOUCH_LAYER_NUM in the prompt.
	/// </summary>
	int			m_touchMax;
	bool		m_isChange;
	bool		m_isSeal;
	/// <summary>
	/// Per slot, the _waza_flag entry of its technique; false slots are drawn gray, and sealing one
	/// shows message 591 in gray.
	/// </summary>
	bool[]		m_isMasterTable;

	public MenuTec(MENU_ID type) : base(type)
	{
		m_menuWindowName	= "mainmenu0603";
		m_touchLists		= new string[TOUCH_LAYER_NUM][];
		// Eight slot labels; slot i uses the label numbered i + 1.
		m_touchLists[TOUCH_LAYER_TEC_SELECT]	= new string[] { "mtxt_mgcp_001", "mtxt_mgcp_002", "mtxt_mgcp_003", "mtxt_mgcp_004", "mtxt_mgcp_005", "mtxt_mgcp_006", "mtxt_mgcp_007", "mtxt_mgcp_008" };
		m_touchLists[TOUCH_LAYER_SEAL]		= new string[] { "mtxt_cmd_022", "mtxt_cmd_170" };
		m_isMasterTable						= new bool[m_touchLists[TOUCH_LAYER_TEC_SELECT].Length];
		for(int i = 0; i < m_isMasterTable.Length; ++i)
		{
			m_isMasterTable[i]				= false;
		}

		// Initialize reads the index again, so the value current at initialization is the one
		// used.
		m_prevMenu		= m_menuManager.GetFindPrevMenu<MenuSub>((int)MENU_ID.COMMAND);
		m_partyId		= m_prevMenu.GetSelect();
		m_tecNum		= 0;
		m_touchMax		= 0;
		m_select		= 0;
	}


	protected override void Initialize()
	{
		m_partyId		= m_prevMenu.GetSelect();
		m_select		= 0;
		for(int i = 0; i < 8; ++i)
		{
			// Shifts each slot label 27 units right; this is relative, so each run of Initialize
			// moves the labels again.
			MenuObjectFont obj = GetMenuObjectFont("mtxt_mgcp_" + (i + 1).ToString("000"));
			Vector3 pos = obj.position;
			pos.x		+= 27f;
			obj.position= pos;
		}
		// Hides mtxt_n_002 to mtxt_n_004 (i = 1..3 gives 002..004).
		for(int i = 1; i < 4; ++i)
		{
			GetMenuObject( "mtxt_n_" + (i + 1).ToString("000") ).SetVisible(false);
		}

		if(m_type == MENU_ID.TEC)
		{
			m_menuManager.SetSign("pic_n_002", MenuSign.SIGN_ID.TEC, MenuSign.Point.NO_CANGE);
		}
		else
		{
			m_menuManager.SetSign("pic_n_002", MenuSign.SIGN_ID.SEAL, MenuSign.Point.NO_CANGE);
		}

		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
		SetTecDisplay();
	}

	protected override void	Update()
	{
		// A released touch button takes priority; keys are read only when no touch ended this
		// frame.
		string key = InputManager.get_button_name_touch_up();

		// Set every frame; SealMode and Decision clear it again within the same frame.
		m_isAutoCursor		  = true;
		if(key.Length > 0)
		{
			switch (key)
			{
			case "btn_R_btn":
				Next();
				break;
			case "btn_L_btn":
				Prev();
				break;
			case "btn_left":
				Close();
				break;
			case "btn_center":
				ButtonCenter();
				break;
			case "btn_right":
				Cancel();
				break;
			default:
				// Uses whichever layer is active; a true result is handled as confirming the
				// touched entry, otherwise only the selection moved.
				if(CursorTouch(ref m_select, m_touchLists[m_isSeal ? TOUCH_LAYER_SEAL : TOUCH_LAYER_TEC_SELECT], key))
				{
					Decision();
				}
				else
				{
					SEselect();
					SetWindow();
				}
				break;
			}
		}
		else
		{
			int input	= InputManager.GetMenuInput();

			if(input > 0)
			{
				switch (input)
				{
				case (int)eKeyBit.OK:
					Decision();
					break;
				case (int)eKeyBit.CANCEL:
					Cancel();
					break;
				case (int)eKeyBit.STATUS:
					ButtonCenter();
					break;
				case (int)eKeyBit.EXIT:
					Close();
					break;
				case (int)eKeyBit.PAGE_LEFT:
					Prev();
					break;
				case (int)eKeyBit.PAGE_RIGHT:
					Next();
					break;
				default:
					// m_touchMax limits the cursor to occupied slots, or to the two prompt options
					// while sealing.
					if(CursorInput(ref m_select, input, 2, m_touchMax))
					{
						SEselect();
						SetSelectObject(m_touchLists[m_isSeal ? TOUCH_LAYER_SEAL : TOUCH_LAYER_TEC_SELECT][m_select]);
						// In seal mode SetWindow returns early, so only the highlight moves.
						SetWindow();
					}
					break;
				}
			}
		}
	}
	/// <summary>
	/// 特技封鎖モード切り替え
	/// </summary>
	void SealMode(bool isMode)
	{
		// Each direction returns early when already in that state, so repeated calls do nothing.
		MenuObjectFont	msg_00		= GetMenuObjectFont("mtxt_n_001");
		MenuObjectFont	msg_01		= GetMenuObjectFont("mtxt_n_003");
		MenuObjectFont	title		= GetMenuObjectFont("mtxt_cmd_590");
		MenuObjectFont	left_btn	= GetMenuObjectFont("mtxt_cmd_022");
		MenuObjectFont	right_btn	= GetMenuObjectFont("mtxt_cmd_170");

		if(isMode)
		{
			if(m_isSeal)
			{
				return;
			}
			// For an unmastered technique the description line is replaced by gray message 591.
			if(!m_isMasterTable[m_select])
			{
				msg_01.SetVisible(true);
				msg_00.SetVisible(false);
				msg_01.SetMenuListText(MenuSheetType.CMD, 591);
				msg_01.SetColor(WindowManager.Colors.FontGray);
			}
			// The cursor object stays on the technique being sealed while the highlight moves to
			// the prompt.
			m_cursorObj.SetCursor(GetMenuObjectFont(m_touchLists[TOUCH_LAYER_TEC_SELECT][m_select]));

			// 特技封鎖モード
			m_sealSelect		= m_select;
			m_isSeal			= true;
			SetTouchLayer(TOUCH_LAYER_SEAL);
			// Starts on option 1; Seal treats 0 as confirm and any other value as cancel, so the
			// default is cancel.
			m_select			= 1;
			m_touchMax			= TOUCH_LAYER_NUM;
			SetSelectObject(m_touchLists[TOUCH_LAYER_SEAL][m_select], true, true);
			SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.NONE);
		}
		else
		{
			if(!m_isSeal)
			{
				return;
			}
			msg_00.SetVisible(true);
			msg_01.SetVisible(false);
			m_cursorObj.SetCursor(null);
			m_isSeal			= false;
			SetTouchLayer(TOUCH_LAYER_TEC_SELECT);
			// SetTec recounts the slots, then the remembered slot is clamped to the last one:
			// remembered 5 with 5 techniques left gives 4.
			m_select			= m_sealSelect;
			SetTec();

			if(m_select >= m_tecNum)
			{
				m_select = m_tecNum - 1;
			}

			if(m_type == MENU_ID.TEC)
			{
				SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.LEARN);
			}

			if(m_tecNum > 0)
			{
				SetTecIcon();
				SetSelectObject(m_touchLists[TOUCH_LAYER_TEC_SELECT][m_select], true, true);

				if(m_type == MENU_ID.TEC_SEAL)
				{
					SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.SEAL);
				}
			}
			SetWindow();
			m_touchMax = m_tecNum;
		}
		// The list arrows show only outside the prompt, while the title and both options show only
		// inside it.
		SetArrowState(!isMode);
		title.SetVisible(isMode);
		left_btn.SetVisible(isMode);
		right_btn.SetVisible(isMode);
		m_isAutoCursor = false;
	}

	/// <summary>
	/// 入れ替え処理
	/// </summary>
	void ChangeFunc(bool isCancel = false)
	{
		// First call records the slot and marks it with the cursor; second call ends reorder mode.
		if(m_tecNum == 0)
		{
			return;
		}

		// 入れ替えモード開始
		if(!m_isChange)
		{
			MenuObjectFont obj	= GetMenuObjectFont(m_touchLists[TOUCH_LAYER_TEC_SELECT][m_select]);
			SetArrowState(false);
			m_isChange			= true;
			m_changeSelect		= m_select;
			m_cursorObj.SetCursor(obj);
			SEkettei2();
		}
		// 入れ替えモード終了 => 入れ替え確定
		else
		{
			m_isChange			= false;
			SetArrowState(true);
			// Confirming the same slot twice opens the seal prompt instead, unless cancelling:
			// Cancel sets m_select to m_changeSelect first, so it takes neither branch.
			if(m_changeSelect != m_select)
			{
				SEkettei1();
				MenuManager.GetPartyCharaTecChange(m_partyId, m_changeSelect, m_select);
			}
			else if(!isCancel)
			{
				Seal();
				return;
			}
			// The highlight returns to the first-picked slot: picking 1 then 4 swaps them and
			// leaves the cursor on 1.
			m_select			= m_changeSelect;
			SetTecDisplay();
			SetWindow();
			m_cursorObj.SetCursor(null);
		}
	}
	/// <summary>
	/// 中央ボタン
	/// </summary>
	void ButtonCenter()
	{
		// Ignored while the prompt is open; the TEC type opens the learning path, other types
		// start sealing.
		if(m_isSeal)
		{
			return;
		}

		// 覚得画面へ
		if(m_type == MENU_ID.TEC)
		{
			NextLearnMenu();
		}
		// 特技封鎖
		else if(!m_isSeal)
		{
			Seal();
		}
	}
	/// <summary>
	/// 決定
	/// </summary>
	void Decision()
	{
		// In TEC, confirming a slot starts or completes a reorder, and inside the prompt it
		// answers it; other types always go through Seal.
		if(m_type == MENU_ID.TEC)
		{
			// 特技封鎖チェック中
			if(m_isSeal)
			{
				Seal();
			}
			else
			{
				m_isAutoCursor = false;
				Change();
			}
		}
		else
		{
			Seal();
		}
	}
	/// <summary>
	/// 次のキャラ
	/// </summary>
	void Next()
	{
		if(m_isChange || m_isSeal)
		{
			return;
		}

		SEselect();
		// Wraps forward: with 4 members, index 3 becomes 0. Blocked during reorder or prompt; the
		// slot resets to 0.
		m_partyId = ((m_partyId += 1) >= MenuManager.GetPartyMemberNum()) ? 0 : m_partyId;
		m_select = 0;
		SetTecDisplay();
	}
	/// <summary>
	/// 前のキャラ
	/// </summary>
	void Prev()
	{
		if(m_isChange || m_isSeal)
		{
			return;
		}

		SEselect();
		// Wraps backward: index 0 becomes member count minus 1.
		m_partyId = ((m_partyId -= 1) < 0) ? MenuManager.GetPartyMemberNum() - 1 : m_partyId;
		m_select = 0;
		SetTecDisplay();
	}
	/// <summary>
	/// キャンセル1(通常)
	/// </summary>
	void Close()
	{
		SEclose();
		// Leaves the whole menu, unlike Cancel, which returns one level.
		m_menuManager.MenuExit(true);
	}
	/// <summary>
	/// キャンセル2
	/// </summary>
	void Cancel()
	{
		if(m_type == MENU_ID.TEC)
		{
			if(m_isChange)
			{
				// Restoring the first slot makes ChangeFunc see equal slots with isCancel set, so
				// it only leaves reorder mode.
				m_select = m_changeSelect;
				ChangeFunc(true);
			}
			else if(m_isSeal)
			{
				// Option 1 sends Seal down its cancel branch.
				m_select = 1;
				Seal();
			}
			else
			{
				SEcancel();
				m_prevMenu.SetSelect(m_partyId);
				m_menuManager.PrevMenu(MENU_ID.NONE);
			}
		}
		else
		{
			SEcancel();
			if(m_isSeal)
			{
				SealMode(false);
			}
			else
			{
				m_prevMenu.SetSelect(m_partyId);
				m_menuManager.PrevMenu(MENU_ID.NONE);
			}
		}
	}
	/// <summary>
	/// 入れ替え
	/// </summary>
	void Change()
	{
		ChangeFunc();
	}
	/// <summary>
	/// 特技封鎖
	/// </summary>
	void Seal()
	{
		// Three steps: open the prompt, confirm on option 0, or cancel on any other option.
		if(m_tecNum == 0)
		{
			return;
		}

		// 特技封鎖チェック中
		if(!m_isSeal)
		{
			SEkettei2();
			SealMode(true);
		}
		// 特技封鎖ですか決定
		else if(m_select == 0)
		{
			SEkettei4();
			// Uses m_sealSelect because m_select now holds the prompt option.
			MenuManager.PartyCharaSealTec(m_partyId, m_sealSelect);
			SealMode(false);
		}
		// 特技封鎖です確認キャンセル
		else
		{
			SEcancel();
			SealMode(false);
		}
	}
	/// <summary>
	/// 覚える画面へ遷移
	/// </summary>
	void NextLearnMenu()
	{
		// Writes the party index back so the next menus read the member shown here.
		m_isChange			= false;
		SEkettei2();
		m_prevMenu.SetSelect(m_partyId);
		NextMenu(MENU_ID.TEC_SELECT_TYPE);
	}

	void SetTec()
	{
		m_tecNum					= 0;
		MenuObjectTexture	line	= GetMenuObjectTexture("pic_n_001");
		MenuObjectFont		wp		= GetMenuObjectFont("mtxt_cmd_532_R");
		MenuObjectFont		cost	= GetMenuObjectFont("mtxt_cmd_493_R");
		MenuObjectFont		desc	= GetMenuObjectFont("mtxt_n_001");
		MenuObjectFont		wpNum	= GetMenuObjectFont("sttxt_cost_R");

		for(int i = 0; i < 8; ++i)
		{
			// Slot labels are looked up by index, so the loop relies on the eight entries of the
			// selection layer.
			MenuObjectFont	obj		= GetMenuObjectFont(m_touchLists[TOUCH_LAYER_TEC_SELECT][i]);
			// A negative id marks an empty slot, which is hidden and made untouchable.
			int   			tecId	= MenuManager.GetPartyCharaTecId(m_partyId, i);
			if(tecId >= 0)
			{
				m_isMasterTable[i]	= GameCore.m_partyWork._waza_flag[tecId];
				if(m_isMasterTable[i])
				{
					obj.SetColor(WindowManager.Colors.FontWhite);
				}
				else
				{
					obj.SetColor(WindowManager.Colors.FontGray);
				}
				obj.SetEnableTouch(true);
				obj.SetVisible(true);
				// Message ids are offset by one: technique 0 shows entry 1.
				obj.SetMenuListMsgId(tecId + 1);
				++m_tecNum;
			}
			else
			{
				obj.SetEnableTouch(false);
				obj.SetVisible(false);
			}
		}

		// 覚えている特技があれば表示 なければ非表示
		if(m_tecNum > 0)
		{
			line.SetVisible(true);
			wp.SetVisible(true);
			cost.SetVisible(true);
			desc.SetVisible(true);
			wpNum.SetVisible(true);
		}
		else
		{
			line.SetVisible(false);
			wp.SetVisible(false);
			cost.SetVisible(false);
			desc.SetVisible(false);
			wpNum.SetVisible(false);
		}

		// In seal mode m_touchMax stays at the prompt size.
		if(!m_isSeal)
		{
			m_touchMax = m_tecNum;
		}
	}
	/// <summary>
	/// 特技情報のセット
	/// </summary>
	void SetTecDisplay()
	{
		int  tech = MenuManager.GetPartyCharaId( m_partyId );
		SetCharaIconAndName(m_partyId, MenuObject.COLOR_NAME.LEVEL);
		MenuObjectFont wp		= GetMenuObjectFont("sttxt_waza_R");
		MenuObjectFont wpx		= GetMenuObjectFont("sttxt_wazax_R");
		// The character id is passed as the status option id of both labels.
		wp.SetStatusOptionId( tech );
		wpx.SetStatusOptionId( tech );
		MenuObjectFont msg_00	= GetMenuObjectFont("mtxt_cmd_590");
		MenuObjectFont msg_01	= GetMenuObjectFont("mtxt_cmd_022");
		MenuObjectFont msg_02	= GetMenuObjectFont("mtxt_cmd_170");
		msg_00.SetVisible(false);
		msg_01.SetVisible(false);
		msg_02.SetVisible(false);
		msg_00.SetColor(WindowManager.Colors.FontGray);
		msg_01.SetColor(WindowManager.Colors.FontGray);
		msg_02.SetColor(WindowManager.Colors.FontGray);

		SetTec();

		// Highlights only when m_select is inside the recounted list; with no techniques
		// m_touchMax is 0 and TEC_SEAL hides the center button.
		if(m_touchMax > m_select)
		{
			SetWindow();
			SetSelectObject(m_touchLists[TOUCH_LAYER_TEC_SELECT][m_select], true, true);

			if(m_type == MENU_ID.TEC_SEAL)
			{
				m_menuManager.SetVisibleMenuButton(MenuButton.BUTTON_ID.CENTER, true, MenuButton.BUTTON_TYPE.SEAL);
			}
		}
		else if(m_type == MENU_ID.TEC_SEAL)
		{
			SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.NONE);
		}

		if(m_type == MENU_ID.TEC)
		{
			m_menuManager.SetVisibleMenuButton(MenuButton.BUTTON_ID.CENTER, true, MenuButton.BUTTON_TYPE.LEARN);
		}
	}
	/// <summary>
	/// 説明とアイコンのセット
	/// </summary>
	void SetWindow()
	{
		// 1つも特技を覚えていなければ処理しない
		if(m_tecNum == 0)
		{
			return;
		}

		// While sealing, the description line holds the prompt message and is left untouched.
		if(m_isSeal)
		{
			return;
		}

		// 特技の説明
		int   tecId				= MenuManager.GetPartyCharaTecId(m_partyId, m_select);
		MenuObjectFont wpNum	= GetMenuObjectFont("sttxt_cost_R");
		wpNum.SetText(MenuManager.GetTecCostText(tecId));
		MenuObjectFont msg_00	= GetMenuObjectFont("mtxt_n_001");
		msg_00.SetText(MenuManager.GetTecArtsExplain(tecId));

		SetTecIcon();
	}
	/// <summary>
	/// 説明窓のアイコンの変更
	/// </summary>
	void SetTecIcon()
	{
		// 1つも特技を覚えていなければ処理しない
		if(m_tecNum == 0)
		{
			return;
		}

		if(m_isSeal)
		{
			return;
		}

		int tecId					= MenuManager.GetPartyCharaTecId(m_partyId, m_select);
		MenuObjectTexture texIcon	= GetMenuObjectTexture("pic_n_001");
		// Same pic_n_001 object that SetTec shows or hides with the list; here its texture becomes
		// the selected technique's icon.
		texIcon.ChangeTexture(MenuManager.GetTecArtsIconPath(tecId));
	}
}
