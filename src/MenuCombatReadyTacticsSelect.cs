/*
 * Lets the player pick the tactic for the slot stored in CombatReady.m_SelectTactics, from a paged
 * list of ten rows. Initialize builds m_TacticsMenuSortIDList of eligible sort ids, then derives
 * the page count and the starting cursor from it, so that list must exist first. The cursor and
 * page together index that list: UpdatePage redraws the rows, SetTacticsText shows the
 * description, and ProceesOK writes the chosen tactic ID back to the slot before returning to the
 * previous menu.
 */
using System.Collections.Generic;
using UnityEngine;

internal class MenuCombatReadyTacticsSelect : MenuBase
{
	public MenuCombatReadyTacticsSelect(MENU_ID type) : base(type)
	{
		m_menuWindowName = "combatmenu010302";
		m_currentTouchList = new string[]
		{
			"mtxt_comta_001",
			"mtxt_comta_002",
			"mtxt_comta_003",
			"mtxt_comta_004",
			"mtxt_comta_005",
			"mtxt_comta_006",
			"mtxt_comta_007",
			"mtxt_comta_008",
			"mtxt_comta_009",
			"mtxt_comta_010"
		};
	}

	protected override void Initialize()
	{
		// m_MaxPage and SetCursorFromSelectTactics below both read the list, so it is rebuilt here
		// first.
		UpdateEnableSelectTacticsList();
		m_Cursor = 0;
		m_Page = 0;
		// Example: 25 entries give 24 / 10 = 2, which is three pages. An empty list gives -1 / 10,
		// which is 0 because C# division truncates toward zero, so one page.
		m_MaxPage = (m_TacticsMenuSortIDList.Count - 1) / MenuCombatReadyTacticsSelect.MaxTactics;
		GetMenuObjectFont("sttxt_page_R").SetColor(7);
		GetMenuObjectFont("sttxt_pagex_R").SetColor(7);
		// This may move m_Cursor and m_Page onto the slot's current tactic. If that tactic is not
		// in the list, both stay 0.
		SetCursorFromSelectTactics();
		MenuObject menuObject = GetMenuObject("mtxt_comfoe");
		float x = -299.11f;
		float y = 150.48f;
		float width = 329.85f;
		float height = 24.23f;
		menuObject.RecreMeshWidthHeight(x, y, width, height);
		menuObject.position = new Vector3(-134.1783f, 162.598f);
		GetMenuObject("mtxt_cmd_1140").SetVisible(false);
		SetTitle(1, 6);
		// The fixed label at the top shows what the slot holds now.
		SetCurrentTactics(MenuManager.Instance.GetCombatTactics(CombatReady.m_SelectTactics));
		// m_Page is passed here after SetCursorFromSelectTactics, so the first page drawn is the
		// one containing the current tactic.
		UpdatePage(m_Page);
		MenuObjectCharacter menuObjectCharacter = GetMenuObjectCharacter("chpic_n");
		menuObjectCharacter.SetCharacterId(MenuManager.GetPartyPictureId(0), true);
		menuObjectCharacter.MasconPose();
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
	}

	protected override void Update()
	{
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_up.Length > 0)
		{
			if (button_name_touch_up == "btn_left")
			{
				ProcessExit();
			}
			else if (button_name_touch_up == "btn_center")
			{
				ProceesOK();
			}
			else if (button_name_touch_up == "btn_right")
			{
				ProcessCansel();
			}
			else if (button_name_touch_up == "btn_L_btn")
			{
				CursorInput(512);
			}
			else if (button_name_touch_up == "btn_R_btn")
			{
				CursorInput(256);
			}
			else if (CursorTouch(ref m_Cursor, m_TouchList, button_name_touch_up))
			{
				ProceesOK();
			}
			else
			{
				SEselect();
				SetTacticsText(m_Cursor, m_Page);
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput <= 0)
			{
				return;
			}
			if (menuInput != 16)
			{
				if (menuInput != 32)
				{
					if (menuInput != 64)
					{
						CursorInput(menuInput);
					}
					else
					{
						ProcessExit();
					}
				}
				else
				{
					ProcessCansel();
				}
			}
			else
			{
				ProceesOK();
			}
		}
	}

	public void SetTitle(int Title, int PlayerID)
	{
		string titleString = MenuCombatReadyFormation.GetTitleString(Title, PlayerID);
		MenuObjectFont menuObject = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n");
		menuObject.SetText(titleString);
		menuObject.SetBasePoint(BasePointType.CENTER);
	}

	/// <summary>
	/// The same list 27 lookup is used as in the rows. ID 0 shows dashes.
	/// </summary>
	public void SetCurrentTactics(int TacticsID)
	{
		int tacticsMenuSortId = MenuManager.Instance.GetTacticsMenuSortId(TacticsID);
		string text = MenuListText.GetText(27, tacticsMenuSortId + 1);
		if (TacticsID == 0)
		{
			text = "－－－－－－";
		}
		m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comta_011").SetText(text);
	}

	/// <summary>
	/// This takes a sort id rather than a tactic ID. A value below 1 blanks the row and turns off
	/// its touch, which is how UpdatePage clears rows with no entry.
	/// </summary>
	public void SetTactics(int Index, int SortID, int Count, bool Fix = false)
	{
		string text = MenuListText.GetText(27, SortID + 1);
		MenuObjectFont menuObject = m_menuWindow.GetMenuObject<MenuObjectFont>(m_TacticsName[Index]);
		menuObject.SetText(text);
		menuObject.SetColor(0f, 0f, 0f);
		if (SortID < 1)
		{
			menuObject.SetEnableTouch(false);
			menuObject.SetText(string.Empty);
		}
		else
		{
			menuObject.SetEnableTouch(true);
		}
		string text2 = MenuListText.GetText(13, 1147);
		if (Fix)
		{
			menuObject.SetColor(1f, 0f, 0f);
		}
	}

	/// <summary>
	/// The list index comes from the m_Cursor and m_Page fields. Example: cursor 3 on page 1 gives
	/// 3 + 1 * 10 = 13. An index past the list end yields sort id -1.
	/// </summary>
	public void SetTacticsText(int Cursor, int Page)
	{
		int num = m_Cursor + m_Page * m_TouchList.Length;
		int num2 = -1;
		if (m_TacticsMenuSortIDList.Count > num)
		{
			num2 = m_TacticsMenuSortIDList[num];
		}
		int num3 = MenuManager.Instance.GetTacticsId(num2);
		int combatTacticsCount = MenuManager.Instance.GetCombatTacticsCount(num3);
		// For a sort id below 1, this clears mtxt_comtae and returns, leaving the count objects as
		// they were.
		if (num2 < 1)
		{
			m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comtae").SetText(string.Empty);
			return;
		}
		string text = MenuListText.GetText(28, num2 + 1);
		m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comfoe").SetText(text);
		MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_cmd_1150");
		MenuObjectFont menuObjectFont2 = GetMenuObjectFont("sttxt_comstn");
		if (combatTacticsCount > 0)
		{
			menuObjectFont.SetVisible(true);
			menuObjectFont2.SetVisible(true);
			menuObjectFont2.SetText(combatTacticsCount.ToString());
			if (combatTacticsCount > 1)
			{
				menuObjectFont.SetMenuListMsgId(1148);
			}
			else
			{
				menuObjectFont.SetMenuListMsgId(1147);
			}
		}
		else
		{
			menuObjectFont.SetVisible(false);
			menuObjectFont2.SetVisible(false);
		}
	}

	/// <summary>
	/// CursorInputPage moves over ten rows per page within the list length. The page is redrawn
	/// only when it changed, while the description is refreshed on every accepted move.
	/// </summary>
	public void CursorInput(int input)
	{
		int page = m_Page;
		if (!CursorInputPage(ref m_Cursor, ref m_Page, input, m_TouchList.Length, m_TacticsMenuSortIDList.Count, 2, 0))
		{
			return;
		}
		SEselect();
		SetSelectObject(m_TouchList[m_Cursor], true, true);
		if (m_Page != page)
		{
			UpdatePage(m_Page);
		}
		SetTacticsText(m_Cursor, m_Page);
	}

	/// <summary>
	/// Only a negative ID is refused. A row past the end of the list yields 0 from
	/// GetTacticsIDFromCursorPage, and that 0 is stored like any other ID.
	/// </summary>
	public void ProceesOK()
	{
		int tacticsIDFromCursorPage = GetTacticsIDFromCursorPage();
		if (0 > tacticsIDFromCursorPage)
		{
			return;
		}
		SEkettei1();
		// This writes into the slot picked in MenuCombatReadyTactics, which then shows the new
		// tactic when it initializes again.
		MenuManager.Instance.SetCombatTactics(CombatReady.m_SelectTactics, tacticsIDFromCursorPage);
		m_menuManager.PrevMenu(MENU_ID.NONE);
	}

	public void ProcessCansel()
	{
		SEcancel();
		PrevMenu(MENU_ID.NONE);
	}

	public void ProcessExit()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}

	/// <summary>
	/// Uses the same index as SetTacticsText and returns 0 past the list end instead of -1.
	/// </summary>
	private int GetTacticsIDFromCursorPage()
	{
		int num = m_Cursor + m_Page * m_TouchList.Length;
		if (m_TacticsMenuSortIDList.Count <= num)
		{
			return 0;
		}
		int sortID = m_TacticsMenuSortIDList[num];
		return MenuManager.Instance.GetTacticsId(sortID);
	}

	/// <summary>
	/// The loop visits sort ids from 0 up to GetMaxCombatTacticsData minus one, so the list holds
	/// eligible sort ids in ascending order.
	/// </summary>
	private void UpdateEnableSelectTacticsList()
	{
		m_TacticsMenuSortIDList.Clear();
		for (int i = 0; i < MenuManager.Instance.GetMaxCombatTacticsData(); i++)
		{
			if (IsEnableTacticsList(i))
			{
				m_TacticsMenuSortIDList.Add(i);
			}
		}
	}

	/// <summary>
	/// Tactic ID 0 is never eligible. The slot's own current tactic always is, even if it is not
	/// enabled. A tactic held by any other slot is excluded, and anything else depends on
	/// GetIsEnableCombatTactics.
	/// </summary>
	private bool IsEnableTacticsList(int sortID)
	{
		int tacticsId = MenuManager.Instance.GetTacticsId(sortID);
		if (tacticsId == 0)
		{
			return false;
		}
		int combatTactics = MenuManager.Instance.GetCombatTactics(CombatReady.m_SelectTactics);
		if (combatTactics == tacticsId)
		{
			return true;
		}
		// The six iterations match the six slots in MenuCombatReadyTactics. The current slot was
		// already accepted above, so this only rejects tactics held by other slots.
		for (int i = 0; i < 6; i++)
		{
			if (MenuManager.Instance.GetCombatTactics(i) == tacticsId)
			{
				return false;
			}
		}
		return MenuManager.Instance.GetIsEnableCombatTactics(tacticsId);
	}

	/// <summary>
	/// Example: a match at list position 23 gives cursor 23 % 10 = 3 and page 23 / 10 = 2. Without
	/// a match, the cursor and page are left unchanged.
	/// </summary>
	private void SetCursorFromSelectTactics()
	{
		int combatTactics = MenuManager.Instance.GetCombatTactics(CombatReady.m_SelectTactics);
		int tacticsMenuSortId = MenuManager.Instance.GetTacticsMenuSortId(combatTactics);
		for (int i = 0; i < m_TacticsMenuSortIDList.Count; i++)
		{
			if (m_TacticsMenuSortIDList[i] == tacticsMenuSortId)
			{
				m_Cursor = i % 10;
				m_Page = i / 10;
				break;
			}
		}
	}

	/// <summary>
	/// First all ten rows are blanked with sort id 0, then the rows that have list entries are
	/// filled. This ensures a short last page hides leftovers from a fuller page. Page numbers are
	/// shown one-based: page 0 of m_MaxPage 2 reads "1" and "3".
	/// </summary>
	public void UpdatePage(int Page = 0)
	{
		for (int i = 0; i < m_TouchList.Length; i++)
		{
			SetTactics(i, 0, 0, false);
		}
		for (int j = 0; j < m_TouchList.Length; j++)
		{
			int num = j + Page * m_TouchList.Length;
			if (m_TacticsMenuSortIDList.Count > num)
			{
				int num2 = m_TacticsMenuSortIDList[num];
				int tacticsId = MenuManager.Instance.GetTacticsId(num2);
				int combatTacticsCount = MenuManager.Instance.GetCombatTacticsCount(tacticsId);
				SetTactics(j, num2, 0, false);
			}
		}
		SetSelectObject(m_menuWindow.GetMenuObject<MenuObjectFont>(m_TouchList[m_Cursor]), true, true);
		SetTacticsText(m_Cursor, m_Page);
		m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_page_R").SetText(string.Format("{0}", Page + 1));
		m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_pagex_R").SetText(string.Format("{0}", m_MaxPage + 1));
	}

	private int m_Cursor;

	private int m_Page;

	private int m_MaxPage;

	/// <summary>
	/// Rows per page. It equals m_TouchList.Length and the literal 10 used in
	/// SetCursorFromSelectTactics.
	/// </summary>
	private static int MaxTactics = 10;

	private string[] m_TouchList = new string[]
	{
		"mtxt_comta_001",
		"mtxt_comta_002",
		"mtxt_comta_003",
		"mtxt_comta_004",
		"mtxt_comta_005",
		"mtxt_comta_006",
		"mtxt_comta_007",
		"mtxt_comta_008",
		"mtxt_comta_009",
		"mtxt_comta_010"
	};

	private string[] m_TacticsName = new string[]
	{
		"mtxt_comta_001",
		"mtxt_comta_002",
		"mtxt_comta_003",
		"mtxt_comta_004",
		"mtxt_comta_005",
		"mtxt_comta_006",
		"mtxt_comta_007",
		"mtxt_comta_008",
		"mtxt_comta_009",
		"mtxt_comta_010"
	};

	/// <summary>
	/// Sort ids the slot may take, rebuilt on every Initialize.
	/// </summary>
	private List<int> m_TacticsMenuSortIDList = new List<int>();
}
