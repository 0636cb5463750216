/// <summary>
/// Base for menus that list items four rows per page, each row built from a name font, a number
/// font and an icon texture held in the three slot tables. Item ids in m_syurui and numbers in
/// m_sub are parallel arrays indexed by list position, and the highlighted entry is m_select =
/// m_cursor + m_page * 4. Update sends a released touch button, or else a key code, to Cancel,
/// Decision, Exit, the page buttons or cursor moves. ChangeCursor then refreshes highlight and
/// explanation, rebuilding the rows when the page changed. Slot tables, lists and counts must be
/// filled before Initialize, since SetItem calls into every slot.
/// </summary>
public class MenuBaseItem : MenuBase
{
	protected MenuBaseItem(MENU_ID type) : base(type)
	{
		// Starts on; SetExplain turns it off for good the first time it meets an empty list.
		this.m_isExplain = true;
		this.m_itemSyuruiNum = 0;
		this.m_page = 0;
		this.m_pageMax = 0;
		this.m_cursor = 0;
		this.m_select = 0;
		// Four entries each, one per visible row; they start null until assigned.
		this.m_itemNameTable = new MenuObjectFont[4];
		this.m_itemSubTable = new MenuObjectFont[4];
		this.m_itemIconTable = new MenuObjectTexture[4];
	}

	protected override void Initialize()
	{
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("sttxt_page_R");
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("sttxt_pagex_R");
		// Shows m_pageMax + 1, so m_pageMax is the zero-based last page: a value of 2 displays 3.
		menuObjectFont2.SetStatusOptionId(this.m_pageMax + 1);
		menuObjectFont.SetColor(7);
		menuObjectFont2.SetColor(7);
		this.SetListWindow();
		// With no items there is no row to highlight or explain, so this setup is skipped.
		if (this.m_itemSyuruiNum > 0)
		{
			this.m_menuManager.SetCursorSpace(40f, 0);
			this.SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
			this.SetExplain();
		}
	}

	protected override void Update()
	{
		// A touch release wins over key input in the same frame; an empty name means nothing was
		// released.
		string text = InputManager.get_button_name_touch_up(0);
		if (text.Length > 0)
		{
			if (text == "btn_right")
			{
				this.Cancel();
			}
			else if (text == "btn_center")
			{
				this.Decision();
			}
			else if (text == "btn_left")
			{
				this.Exit();
			}
			else if (text == "btn_L_btn")
			{
				this.BtnL();
			}
			else if (text == "btn_R_btn")
			{
				this.BtnR();
			}
			else
			{
				// Any other released name is treated as one of the list rows.
				this.FuncTouchCursor(text);
			}
		}
		else
		{
			// As traced: 32 cancels, 64 exits, 256 is the R page button, 512 the L page button, 16
			// decides, and any other positive code moves the cursor.
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				switch (menuInput)
				{
				case 32:
					this.Cancel();
					break;
				case 64:
					this.Exit();
					break;
				default:
					switch (menuInput)
					{
					case 256:
						this.BtnR();
						break;
					default:
						if (menuInput != 512)
						{
							this.FuncInputCursor(menuInput);
						}
						else
						{
							this.BtnL();
						}
						break;
					case 16:
						this.Decision();
						break;
					}
					break;
				}
			}
		}
	}

	protected void FuncTouchCursor(string touchName)
	{
		// A true result is taken as a confirmation; otherwise m_cursor now holds the touched row
		// and the highlight follows it on the same page.
		if (this.CursorTouch(ref this.m_cursor, this.m_currentTouchList, touchName))
		{
			this.Decision();
		}
		else
		{
			this.m_select = this.m_cursor + this.m_page * 4;
			this.SEselect();
			this.ChangeCursor(false);
		}
	}

	protected void FuncInputCursor(int input)
	{
		// The old page is kept so the rows are rebuilt only when the move crossed a page.
		int page = this.m_page;
		if (this.CursorInputPage(ref this.m_cursor, ref this.m_page, input, 4, this.m_itemSyuruiNum, 1, 0))
		{
			this.SEselect();
			this.ChangeCursor(page != this.m_page);
		}
	}

	protected virtual void SetListWindow()
	{
		this.SetCurrentPage();
		for (int i = 0; i < 4; i++)
		{
			// Absolute index of the row: page 2, row 3 gives 3 + 2 * 4 = 11.
			int select = i + this.m_page * 4;
			this.SetItem(i, select);
		}
	}

	protected void SetCurrentPage()
	{
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("sttxt_page_R");
		menuObjectFont.SetStatusOptionId(this.m_page + 1);
	}

	protected void SetItem(int cursor, int select)
	{
		MenuObjectFont menuObjectFont = this.m_itemNameTable[cursor];
		MenuObjectFont menuObjectFont2 = this.m_itemSubTable[cursor];
		MenuObjectTexture menuObjectTexture = this.m_itemIconTable[cursor];
		// Rows past the end are hidden and untouchable: with 6 items on page 1, rows 0 and 1 show
		// entries 4 and 5 and rows 2 and 3 are hidden.
		if (select < this.m_itemSyuruiNum)
		{
			int num = this.m_syurui[select];
			int num2 = this.m_sub[select];
			// The message id is the item id plus one, while the icon path takes the raw id.
			menuObjectFont.SetMenuListMsgId(num + 1);
			menuObjectFont2.SetText(num2.ToString());
			menuObjectTexture.ChangeTexture(MenuManager.GetItemIconPath(num), false);
			menuObjectFont.SetEnableTouch(true);
			menuObjectFont.SetVisible(true);
			menuObjectFont2.SetVisible(true);
			menuObjectTexture.SetVisible(true);
			menuObjectFont.SetColor(0);
			// Color 0 is the default; color 5 is used only when field item data exists and its
			// _useable_flag is set.
			DataStruct.Item.item_other_data item_other_data = DataTable.search_field_item(num);
			if (item_other_data != null && item_other_data._useable_flag)
			{
				menuObjectFont.SetColor(5);
			}
		}
		else
		{
			menuObjectFont.SetEnableTouch(false);
			menuObjectFont.SetVisible(false);
			menuObjectFont2.SetVisible(false);
			menuObjectTexture.SetVisible(false);
		}
	}

	protected void SetExplain()
	{
		this.SetExplain(this.m_select);
	}

	protected virtual void SetExplain(int arrayIdx)
	{
		if (!this.m_isExplain)
		{
			return;
		}
		if (this.m_itemSyuruiNum == 0)
		{
			this.m_isExplain = false;
			return;
		}
		int itemId = this.m_syurui[arrayIdx];
		MenuManager.SetItemExplain(this.m_menuWindow, itemId, this.m_itemExplain);
	}

	protected void ChangeCursor(bool isSetList)
	{
		// m_select must be updated first because SetExplain reads it.
		this.m_select = this.m_cursor + this.m_page * 4;
		this.SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
		this.SetExplain();
		if (isSetList)
		{
			this.SetListWindow();
		}
	}

	protected virtual void BtnR()
	{
		// Feeds code 8 into the same paging routine FuncInputCursor uses, and always rebuilds the
		// rows on success.
		if (this.CursorInputPage(ref this.m_cursor, ref this.m_page, 8, 4, this.m_itemSyuruiNum, 1, 0))
		{
			this.SEselect();
			this.ChangeCursor(true);
		}
	}

	protected virtual void BtnL()
	{
		if (this.CursorInputPage(ref this.m_cursor, ref this.m_page, 4, 4, this.m_itemSyuruiNum, 1, 0))
		{
			this.SEselect();
			this.ChangeCursor(true);
		}
	}

	/// <summary>
	/// Empty here, so a touch confirmation or key 16 does nothing unless a subclass overrides it.
	/// </summary>
	protected virtual void Decision()
	{
	}

	protected virtual void Cancel()
	{
		this.SEcancel();
		this.m_menuManager.PrevMenu(MENU_ID.NONE);
	}

	protected virtual void Exit()
	{
		this.SEclose();
		this.m_menuManager.MenuExit(true);
	}

	protected const int LIST_SIZE = 4;

	protected const float CURSOR_SPACE_LIST = 40f;

	protected readonly string[] m_itemExplain = new string[]
	{
		"mtxt_cmd_n_001",
		"sttxt_n_001_R",
		"mtxt_cmd_n_002",
		"sttxt_n_002_R",
		"mtxt_cmd_n_003",
		"sttxt_n_003_R",
		"mtxt_n_001",
		"mtxt_n_002",
		"mtxt_n_003"
	};

	protected MenuObjectFont[] m_itemNameTable;

	protected MenuObjectFont[] m_itemSubTable;

	protected MenuObjectTexture[] m_itemIconTable;

	protected int[] m_syurui;

	protected int[] m_sub;

	protected int m_itemSyuruiNum;

	protected int m_page;

	protected int m_pageMax;

	protected int m_cursor;

	protected int m_select;

	protected bool m_isExplain;
}
