/*
 * Lists the techniques of one type chosen in the type menu, eight per page, with cost and
 * description of the highlighted one; confirming opens the learning menu, which can read the pick
 * through GetSelectTecId. m_cursor is the row on the page and m_select the index into m_tecTable,
 * recomputed as cursor + 8 × page after moves. SetPage fills the rows for m_page and SetWindow the
 * details for m_select. An empty table hides the details and makes Decision do nothing.
 */
using UnityEngine;

/// <summary>
///  メニュー:特技 特技選択画面
/// </summary>
class MenuTecSelect : MenuBase
{
	const int LIST_SIZE		= 8;

	MenuTecSelectType		m_prevMenu;
	int						m_TecType;
	int						m_select;
	int						m_cursor;
	int						m_page;
	int						m_pageMax;
	/// <summary>
	/// Technique ids for the type, in display order; page p shows entries 8p to 8p + 7.
	/// </summary>
	int[]					m_tecTable;

	public MenuTecSelect(MENU_ID type) : base(type)
	{
		m_menuWindowName	= "mainmenu0607";
		m_prevMenu 			= m_menuManager.GetFindPrevMenu<MenuTecSelectType>((int)MENU_ID.COMMAND);
		m_touchLists		= new string[1][];
		m_touchLists[0] 	= new string[] 
			{
				"mtxt_mgcp_001", "mtxt_mgcp_002", "mtxt_mgcp_003", "mtxt_mgcp_004",
				"mtxt_mgcp_005", "mtxt_mgcp_006", "mtxt_mgcp_007", "mtxt_mgcp_008"
			};
		// The type is the value mapped by MenuTecSelectType.GetSelect.
		m_TecType			= m_prevMenu.GetSelect();
		m_tecTable			= MenuManager.GetTecArtsMasterTable(m_TecType);
		m_page				= 0;
		// Zero-based last page: 8 entries give 0, 9 give 1, and an empty table gives 0 because C#
		// division truncates -1/8 to 0.
		m_pageMax			= (m_tecTable.Length - 1) / LIST_SIZE;
		m_select			= 0;
		m_cursor			= 0;
	}


	protected override void Initialize()
	{
		m_menuManager.SetSign("pic_n_002", MenuSign.SIGN_ID.TEC, MenuSign.Point.NO_CANGE);
		MenuObjectFont	page	= GetMenuObjectFont("sttxt_page_R");
		MenuObjectFont	pageMax	= GetMenuObjectFont("sttxt_pagex_R");
		// The page total shown is the zero-based maximum plus one.
		pageMax.SetStatusOptionId(m_pageMax + 1);
		page.SetColor(WindowManager.Colors.FontOrange);
		pageMax.SetColor(WindowManager.Colors.FontOrange);

		for(int i = 1; i < 4; ++i)
		{
			GetMenuObject("mtxt_n_" + (i + 1).ToString("000")).SetVisible(false);
		}

		for(int i = 0; i < LIST_SIZE; ++i)
		{
			MenuObjectFont obj = GetMenuObjectFont("mtxt_mgcp_" + (i + 1).ToString("000"));
			// Moves each row 27 units right relative to its layout position.
			Vector3 pos = obj.position;
			pos.x		+= 27f;
			obj.position= pos;
		}

		SetIcon();
		SetSelectObject(m_touchLists[0][m_cursor], true, true);

		SetPage();
		SetWindow();
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
		// The OK button appears only when there is something to confirm.
		if(m_tecTable.Length > 0)
		{
			m_menuManager.SetVisibleMenuButton(MenuButton.BUTTON_ID.CENTER, true, MenuButton.BUTTON_TYPE.OK);
		}
	}

	protected override void	Update()
	{
		string key = InputManager.get_button_name_touch_up();

		if(key.Length > 0)
		{
			switch (key)
			{
			case "btn_L_btn":
				BtnL();
				break;
			case "btn_R_btn":
				BtnR();
				break;
			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
				break;
			case "btn_center":
				Decision();
				break;
			default:
				if(CursorTouch(ref m_cursor, m_touchLists[0], key))
				{
					Decision();
				}
				else
				{
					SEselect();
					// Touch only moves the row, so the table index is rebuilt: row 3 on page 1
					// gives 11.
					m_select = m_cursor + (LIST_SIZE * m_page);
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
				case (int)eKeyBit.EXIT:
					Close();
					break;
				default:
					CusrsorFunc(input);
					break;
				}
			}
		}
	}

	/// <summary>
	/// カーソル処理
	/// </summary>
	void CusrsorFunc(int input)
	{
		// CursorInputPage can change both row and page; rows are rebuilt only when the page
		// changed.
		int nowPage	= m_page;
		if(CursorInputPage(ref m_cursor, ref m_page, input, m_touchLists[0].Length, m_tecTable.Length))
		{
			SEselect();
			SetSelectObject(m_touchLists[0][m_cursor], true, true);
			m_select = m_cursor + (LIST_SIZE * m_page);
			SetWindow();

			// ページ変更時のみ
			if(nowPage != m_page)
			{
				SetPage();
			}
		}
	}
	/// <summary>
	/// 特技の表示設定
	/// </summary>
	void SetPage()
	{
		MenuObjectFont page	= GetMenuObjectFont("sttxt_page_R");
		page.SetStatusOptionId(m_page + 1);

		for(int i = 0; i < LIST_SIZE; ++i)
		{
			// Rows past the table end, such as rows 2–7 on the last page of a 10-entry table, are
			// hidden and untouchable.
			int tecIndex				= i + (m_page * LIST_SIZE);
			MenuObjectFont moi			= GetMenuObjectFont("mtxt_mgcp_" + (i + 1).ToString("000"));

			bool state					= true;
			// 対象の特技があれば
			if(tecIndex < m_tecTable.Length)
			{
				int tec					= m_tecTable[tecIndex];
				// Message ids are offset by one, as in MenuTec.
				moi.SetMenuListMsgId(tec + 1);
			}
			else
			{
				state					= false;
			}

			moi.SetVisible(state);
			moi.SetEnableTouch(state);
		}
	}
	/// <summary>
	/// 説明文と特技情報のセット
	/// </summary>
	void SetWindow()
	{
		MenuObjectFont	msg_00	= GetMenuObjectFont("mtxt_n_001");
		MenuObjectFont	msg_01	= GetMenuObjectFont("mtxt_cmd_532_R");
		MenuObjectFont	msg_02	= GetMenuObjectFont("sttxt_cost_R");
		MenuObjectFont	msg_03	= GetMenuObjectFont("mtxt_cmd_493_R");
		MenuObject		line	= GetMenuObject("pic_n_001");

		MenuObject[] objs		=
		{
			msg_00, msg_01, msg_02, msg_03, line
		};

		bool state				= true;
		if(m_tecTable.Length > 0)
		{
			// Read only when the table has entries; m_select must then stay inside it.
			int					tec		= m_tecTable[m_select];
			DataStruct.Skill.skill_player data
										= DataTable.skill_player_table[tec];
			// Entries with kind id 15 show fixed text instead of their _use_wp value.
			if(data._kind_id == 15)
			{
				msg_02.SetText("※※");
			}
			else
			{
				msg_02.SetText(data._use_wp.ToString());
			}
			msg_00.SetText(MenuManager.GetTecArtsExplain(tec));
		}
		else
		{
			state							= false;
		}

		// All five detail widgets share one visibility, so an empty table hides them together.
		for(int i = 0; i < objs.Length; ++i)
		{
			objs[i].SetVisible(state);
		}
	}

	// 前のページ
	void BtnL()
	{
		// L and R reuse the key path with the page codes, so touch and keys page the same way.
		CusrsorFunc((int)eKeyBit.PAGE_LEFT);
	}
	// 次のページ
	void BtnR()
	{
		CusrsorFunc((int)eKeyBit.PAGE_RIGHT);
	}
	// 決定
	void Decision()
	{
		if(m_tecTable.Length == 0)
		{
			return;
		}
		SEkettei2();
		m_menuManager.NextMenu(MENU_ID.TEC_LEARNING, false);
	}
	// キャンセル1
	void Close()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}
	// キャンセル2
	void Cancel()
	{
		SEcancel();
		m_menuManager.PrevMenu(MENU_ID.NONE);
	}

	/// <summary>
	/// アイコン表示
	/// </summary>
	void SetIcon()
	{
		MenuObjectTexture icon	= m_menuWindow.GetMenuObject<MenuObjectTexture>("pic_n_001");
		icon.ChangeTexture( MenuManager.GetTecArtsTypeIconPath(m_TecType) );
	}
	
	/// <summary>
	/// 選んでいる特技のＩＤを返す
	/// </summary>
	public int GetSelectTecId()
	{
		// Valid only for a non-empty table, as Decision requires before opening the next menu.
		return m_tecTable[m_select];
	}
}
