/*
 * Lets the player pick which of the two formation slots to change, on the "combatmenu010201"
 * window that the select menu also uses. Initialize hides the paging controls and the extra list
 * rows, lays out the description text, and shows both slot names, the description of the selected
 * slot and a preview texture. Confirming stores the slot index in CombatReady.m_SelectFormation
 * and opens COMBAT_READY_FORM_SELECT. Cancel goes back one menu and close exits. The static
 * GetTitleString is shared with the other preparation menus.
 */
using System;
using UnityEngine;

public class MenuCombatReadyFormation : MenuBase
{
	public MenuCombatReadyFormation(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "combatmenu010201";
		this.m_currentTouchList = new string[]
		{
			"mtxt_comfo_001",
			"mtxt_comfo_002"
		};
		// The preview texture is created in Initialize and only when the selected slot holds a
		// valid formation.
		this.m_tex = null;
	}

	protected override void Initialize()
	{
		string text = MenuListText.GetText(13, 1145, -1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comfo_006").SetText(text);
		// With i from 2 to 4 the format produces "mtxt_comta_003" to "mtxt_comta_005", the extra
		// rows the select menu uses, which are hidden here because only two slots are listed.
		for (int i = 2; i < 5; i++)
		{
			this.GetMenuObjectFont(string.Format("mtxt_comta_{0:000}", i + 1)).SetVisible(false);
		}
		// Page buttons and page numbers are hidden because both slots fit on one screen.
		this.m_menuWindow.GetMenuObject("btn_L_btn").SetVisible(false);
		this.m_menuWindow.GetMenuObject("btn_R_btn").SetVisible(false);
		this.m_menuWindow.GetMenuObject("pic_slashbl").SetVisible(false);
		this.GetMenuObject("sttxt_page_R").SetVisible(false);
		this.GetMenuObject("sttxt_pagex_R").SetVisible(false);
		MenuObject menuObject = this.GetMenuObject("mtxt_comfoe");
		float width = -299.11f;
		float height = 150.48f;
		float width2 = 329.85f;
		float height2 = 24.23f;
		// The select menu resizes and places the same description object with identical values, so
		// both screens lay it out the same way.
		menuObject.RecreMeshWidthHeight(width, height, width2, height2);
		menuObject.position = new Vector3(-134.1783f, 162.598f);
		this.GetMenuObject("mtxt_cmd_1140").SetVisible(false);
		this.SetTitle(1, 6);
		for (int j = 0; j < 2; j++)
		{
			this.SetFormation(j, MenuManager.Instance.GetCombatFormation(j));
		}
		this.SetFormationText(MenuManager.Instance.GetCombatFormation(this.m_select));
		MenuObjectCharacter menuObjectCharacter = this.GetMenuObjectCharacter("chpic_n");
		menuObjectCharacter.SetCharacterId(MenuManager.GetPartyPictureId(0), true);
		menuObjectCharacter.SetDir(1);
		int idx = this.m_menuManager.GetCombatFormation(this.m_select);
		// A negative formation index leaves m_tex null, and SetFormationTex then returns early, so
		// no preview appears later in this menu even after moving to the other slot.
		if (idx >= 0)
		{
			this.m_tex = new MenuObjectTexture(MenuManager.GetCombatFormationTexName(idx), "formationTex", null);
			this.m_tex.SetPosition(145f, -33f);
			this.m_tex.SetPriority(6000);
			this.m_menuWindow.AddMenuObject(this.m_tex);
		}
		else
		{
			this.m_tex = null;
		}
		this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
		this.SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
		this.m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.NONE);
	}

	protected override void Release()
	{
	}

	protected override void Update()
	{
		string text = InputManager.get_button_name_touch_up(0);
		if (text.Length > 0)
		{
			// The on-screen buttons map left to close, center to confirm and right to cancel; any
			// other name is treated as a tap on a slot.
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
			else if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, text))
			{
				this.ProceesOK();
			}
			else
			{
				this.SEselect();
				this.SetFormationText(MenuManager.Instance.GetCombatFormation(this.m_select));
				this.SetFormationTex();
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
				// Input 64 closes, matching the left on-screen button.
				case 64:
					this.ProcessClose();
					break;
				default:
					// CursorInput moves over the two slots only; the text, highlight and preview
					// are refreshed just when it reports a move.
					if (this.CursorInput(ref this.m_select, menuInput, 1, 2, null))
					{
						this.SetFormationText(MenuManager.Instance.GetCombatFormation(this.m_select));
						this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
						this.SetFormationTex();
						this.SEselect();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Title and PlayerID are not read. Language 0 joins the parts with no separators, and any
	/// other language uses "title hero : text"; with parts "A", "B", "C" that gives "ABC" or "A B :
	/// C".
	/// </summary>
	public static string GetTitleString(int Title, int PlayerID)
	{
		string commanderTitle = MassCombat.MCMain.GetCommanderTitle();
		string heroName = GameCore.m_partyWork._hero_name;
		string text = MenuListText.GetText(13, 1140, -1);
		string result = string.Empty;
		if (GameCore.m_userProfile.language == 0)
		{
			result = string.Format("{0}{1}{2}", commanderTitle, heroName, text);
		}
		else
		{
			result = string.Format("{0} {1} : {2}", commanderTitle, heroName, text);
		}
		return result;
	}

	public void SetTitle(int Title, int PlayerID)
	{
		string titleString = MenuCombatReadyFormation.GetTitleString(Title, PlayerID);
		MenuObjectFont menuObjectFont = this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n");
		menuObjectFont.SetText(titleString);
		menuObjectFont.SetBasePoint(BasePointType.CENTER);
	}

	public void SetFormation(int Index, int FormationID)
	{
		string text = MenuListText.GetText(25, FormationID + 1, -1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_currentTouchList[Index]).SetText(text);
	}

	public void SetFormationText(int FormationID)
	{
		// Table 26 holds the description, while SetFormation reads the name from table 25, both at
		// FormationID + 1.
		string text = MenuListText.GetText(26, FormationID + 1, -1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_comfoe").SetText(text);
	}

	/// <summary>
	/// A negative index hides the preview instead of loading a texture; otherwise the texture is
	/// swapped for the slot's formation.
	/// </summary>
	public void SetFormationTex()
	{
		if (this.m_tex == null)
		{
			return;
		}
		int idx = this.m_menuManager.GetCombatFormation(this.m_select);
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

	public void ProceesOK()
	{
		this.SEkettei2();
		// The slot index is stored here, not the formation ID; the select menu reads it to know
		// which slot to change.
		CombatReady.m_SelectFormation = this.m_select;
		MenuManager.Instance.NextMenu(MENU_ID.COMBAT_READY_FORM_SELECT, false);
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

	private int m_select;

	private MenuObjectTexture m_tex;
}
