/*
 * Lists the formations that can be placed in the slot chosen earlier
 * (CombatReady.m_SelectFormation), five rows per page, on the window the formation menu also uses.
 * Initialize builds m_FormationList once; m_select (row 0 to 4) and m_Page index into it as
 * m_select + m_Page × 5. Paging runs through CursorInput for both key input and the L and R
 * buttons. Confirming a row writes its formation into the slot with SetCombatFormation and goes
 * back one menu, and an empty row only plays a buzzer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class MenuCombatReadyFormationSelect : MenuBase
{
	public MenuCombatReadyFormationSelect(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "combatmenu010201";
		// The length of this list, five, is the page size; SetCursorFromSelectFormation, the
		// texture lookups and the page count use a literal 5 that has to stay equal to it.
		this.m_currentTouchList = new string[]
		{
			"mtxt_comfo_001",
			"mtxt_comfo_002",
			"mtxt_comta_003",
			"mtxt_comta_004",
			"mtxt_comta_005"
		};
		this.m_tex = null;
	}

	protected override void Initialize()
	{
		this.GetMenuObjectFont("sttxt_page_R").SetColor(7);
		this.GetMenuObjectFont("sttxt_pagex_R").SetColor(7);
		string text = MenuListText.GetText(13, 1145, -1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comfo_006").SetText(text);
		// The list has to be built before the page count is taken from it. For example, 7 entries
		// give (7 − 1) / 5 = 1, so two pages; 0 entries give −1 / 5, which truncates to 0 in C#,
		// so one page.
		this.UpdateEnableSelectFormationList();
		this.m_select = 0;
		this.m_Page = 0;
		this.m_MaxPage = (this.m_FormationList.Count - 1) / 5;
		// Starts the cursor on the slot's current formation; if that formation is not in the list,
		// the row and page stay at 0.
		this.SetCursorFromSelectFormation();
		MenuObject menuObject = this.GetMenuObject("mtxt_comfoe");
		float width = -299.11f;
		float height = 150.48f;
		float width2 = 329.85f;
		float height2 = 24.23f;
		menuObject.RecreMeshWidthHeight(width, height, width2, height2);
		menuObject.position = new Vector3(-134.1783f, 162.598f);
		this.GetMenuObject("mtxt_cmd_1140").SetVisible(false);
		this.SetTitle(1, 6);
		// This writes the same "mtxt_comfo_006" object as above, replacing the heading with the
		// slot's current formation name.
		this.SetCurrentFormation(MenuManager.Instance.GetCombatFormation(CombatReady.m_SelectFormation));
		this.UpdatePage(this.m_Page);
		MenuObjectCharacter menuObjectCharacter = this.GetMenuObjectCharacter("chpic_n");
		menuObjectCharacter.SetCharacterId(MenuManager.GetPartyPictureId(0), true);
		menuObjectCharacter.MasconPose();
		// The texture is created only for a non-empty list; with an empty list m_tex stays null
		// and SetFormationTex does nothing.
		if (this.m_FormationList.Count > 0)
		{
			this.m_tex = new MenuObjectTexture(MenuManager.GetCombatFormationTexName(this.m_FormationList[this.m_select + this.m_Page * 5]), "formationTex", null);
			this.m_tex.SetPosition(145f, -33f);
			this.m_tex.SetPriority(6000);
			this.m_menuWindow.AddMenuObject(this.m_tex);
		}
		else
		{
			this.m_tex = null;
		}
		this.SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
	}

	protected override void Update()
	{
		string text = InputManager.get_button_name_touch_up(0);
		if (text.Length > 0)
		{
			if (text == "btn_left")
			{
				this.ProcessClose();
			}
			else if (text == "btn_center")
			{
				this.ProceesOK();
			}
			else if (text == "btn_right")
			{
				this.ProcessCancel();
			}
			else if (text == "btn_L_btn")
			{
				this.ProcessLBtn();
			}
			else if (text == "btn_R_btn")
			{
				this.ProcessRBtn();
			}
			else if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, text))
			{
				this.ProceesOK();
			}
			else
			{
				// When the tap did not confirm, the description and preview follow the new row.
				this.SetFormationText(this.m_select, this.m_Page);
				this.SetFormationTex();
				this.SEselect();
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				switch (menuInput)
				{
				case 16:
					this.ProceesOK();
					break;
				case 32:
					this.ProcessCancel();
					break;
				case 64:
					this.ProcessClose();
					break;
				// Inputs 256 and 512 take the same paths as the R and L buttons, which both end in
				// CursorInput.
				case 256:
					this.ProcessRBtn();
					break;
				case 512:
					this.ProcessLBtn();
					break;
				default:
					this.CursorInput(menuInput);
					break;
				}
			}
		}
	}

	public void SetTitle(int Title, int PlayerID)
	{
		string titleString = MenuCombatReadyFormation.GetTitleString(Title, PlayerID);
		MenuObjectFont menuObjectFont = this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n");
		menuObjectFont.SetText(titleString);
		menuObjectFont.SetBasePoint(BasePointType.CENTER);
	}

	public void SetCurrentFormation(int FormationID)
	{
		string text = MenuListText.GetText(25, FormationID + 1, -1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comfo_006").SetText(text);
	}

	public void SetFormation(int Index, int FormationID)
	{
		MenuObjectFont menuObjectFont = this.GetMenuObjectFont(this.m_currentTouchList[Index]);
		// Empty rows show dashes and stop taking touches, so a blank row cannot be tapped.
		if (FormationID < 0)
		{
			menuObjectFont.SetText("－－－－－");
			menuObjectFont.SetEnableTouch(false);
		}
		else
		{
			string text = MenuListText.GetText(25, FormationID + 1, -1);
			menuObjectFont.SetText(text);
			menuObjectFont.SetEnableTouch(true);
		}
	}

	/// <summary>
	/// Cursor and Page are not read; the formation is worked out again from m_select and m_Page,
	/// and an empty row clears the description.
	/// </summary>
	public void SetFormationText(int Cursor, int Page)
	{
		int formationIDFromCursorPage = this.GetFormationIDFromCursorPage();
		if (formationIDFromCursorPage < 0)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comfoe").SetText(string.Empty);
			return;
		}
		string text = MenuListText.GetText(26, formationIDFromCursorPage + 1, -1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comfoe").SetText(text);
	}

	public void SetFormationTex()
	{
		if (this.m_tex == null)
		{
			return;
		}
		// Reads the same position as GetFormationIDFromCursorPage, but straight from the list.
		int idx = this.m_FormationList[this.m_select + this.m_Page * 5];
		if (idx < 0)
		{
			this.m_tex.SetVisible(false);
		}
		else
		{
			this.m_tex.SetVisible(true);
			this.m_tex.ChangeTexture(MenuManager.GetCombatFormationTexName(idx), false);
		}
	}

	public void CursorInput(int input)
	{
		// The old page is kept so the rows are redrawn only when CursorInputPage moved to another
		// page, not on every row change.
		int page = this.m_Page;
		if (this.CursorInputPage(ref this.m_select, ref this.m_Page, input, this.m_currentTouchList.Length, this.m_FormationList.Count, 1, 0))
		{
			this.SEselect();
			this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
			this.SetFormationTex();
			this.SetFormationText(this.m_select, this.m_Page);
			if (page != this.m_Page)
			{
				this.UpdatePage(this.m_Page);
			}
		}
	}

	public void ProceesOK()
	{
		// An empty row gives −1, which plays the buzzer and leaves the slot unchanged.
		int num = this.GetFormationIDFromCursorPage();
		if (0 <= num)
		{
			this.SEkettei1();
			MenuManager.Instance.SetCombatFormation(CombatReady.m_SelectFormation, num);
			this.m_menuManager.PrevMenu(MENU_ID.NONE);
		}
		else
		{
			this.SEbuzzer();
		}
	}

	private void ProcessCancel()
	{
		this.SEcancel();
		this.m_menuManager.PrevMenu(MENU_ID.NONE);
	}

	private void ProcessClose()
	{
		this.SEclose();
		this.m_menuManager.MenuExit(true);
	}

	private void ProcessLBtn()
	{
		this.CursorInput(512);
	}

	private void ProcessRBtn()
	{
		this.CursorInput(256);
	}

	/// <summary>
	/// For example, row 2 on page 1 gives 2 + 1 × 5 = 7; with only 7 entries that is past the end,
	/// so the result is −1.
	/// </summary>
	private int GetFormationIDFromCursorPage()
	{
		int num = this.m_select + this.m_Page * this.m_currentTouchList.Length;
		if (this.m_FormationList.Count <= num)
		{
			return -1;
		}
		return this.m_FormationList[num];
	}

	private void UpdateEnableSelectFormationList()
	{
		this.m_FormationList.Clear();
		// Formation IDs 0 to 10 are checked, and the list keeps them in ascending order.
		for (int i = 0; i < 11; i++)
		{
			if (this.IsEnableFormationList(i))
			{
				this.m_FormationList.Add(i);
			}
		}
	}

	/// <summary>
	/// The slot's current formation is always allowed. A formation already in either slot is
	/// excluded, and any other formation depends on its unlock flag. For example, with slot 0
	/// holding 3 and slot 1 holding 5, editing slot 0 allows 3, excludes 5, and lets the flags
	/// decide for the rest, so both slots can never share one formation.
	/// </summary>
	private bool IsEnableFormationList(int FormationID)
	{
		if (MenuManager.Instance.GetCombatFormation(CombatReady.m_SelectFormation) == FormationID)
		{
			return true;
		}
		for (int i = 0; i < 2; i++)
		{
			if (MenuManager.Instance.GetCombatFormation(i) == FormationID)
			{
				return false;
			}
		}
		return GameCore.m_partyWork._combat_formflag[FormationID];
	}

	private void SetCursorFromSelectFormation()
	{
		int statusFormation = MenuManager.Instance.GetCombatFormation(CombatReady.m_SelectFormation);
		for (int i = 0; i < this.m_FormationList.Count; i++)
		{
			if (this.m_FormationList[i] == statusFormation)
			{
				// The list position is split into a row and a page; for example, position 6 gives
				// row 1 on page 1.
				this.m_select = i % 5;
				this.m_Page = i / 5;
				return;
			}
		}
	}

	public void UpdatePage(int Page = 0)
	{
		// Every row is first set to the empty state, so rows past the end of the list on the last
		// page keep their dashes.
		for (int i = 0; i < this.m_currentTouchList.Length; i++)
		{
			this.SetFormation(i, -1);
		}
		for (int j = 0; j < this.m_currentTouchList.Length; j++)
		{
			int num = j + Page * this.m_currentTouchList.Length;
			if (this.m_FormationList.Count > num)
			{
				this.SetFormation(j, this.m_FormationList[num]);
			}
		}
		this.SetSelectObject(this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_currentTouchList[this.m_select]), true, true);
		this.SetFormationText(this.m_select, this.m_Page);
		// Page numbers are shown starting at 1, so page 0 of MaxPage 1 reads as 1 of 2.
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_page_R").SetText(string.Format("{0}", Page + 1));
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_pagex_R").SetText(string.Format("{0}", this.m_MaxPage + 1));
	}

	private int m_select;

	private MenuObjectTexture m_tex;

	private int m_Page;

	private int m_MaxPage;

	private List<int> m_FormationList = new List<int>();
}
