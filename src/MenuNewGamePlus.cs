/*
 * Shows a single text page and waits for it to be dismissed. Initialize fills the existing heading
 * font and a newly added body font from CMD sheet entries 11 and 12, hides the page-turning
 * controls and offers only a return button. Update closes the page when the touch released this
 * frame is btn_right, or, with no touch, when menu input equals 32 (Sys.KEY_CANCEL's value); both
 * routes reach Cancel, which plays the cancel sound, returns to the previous menu and requests a
 * fade.
 */
using UnityEngine;

internal class MenuNewGamePlus : MenuBase
{
	public MenuNewGamePlus(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "synopsismenu05";
	}

	protected override void Initialize()
	{
		this.m_menuManager.ChangeWall(1);
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_rcdti_n");
		float x = 0f;
		float y = 96.90651f;
		float w = 605.6657f;
		float h = 27.9538f;
		Rect r = new Rect(0f, 0f, w, h);
		MenuObjectFont menuObjectFont2 = new MenuObjectFont("sttxt_n_n", r, string.Empty);
		menuObjectFont2.SetPosition(x, y);
		this.m_menuWindow.AddMenuObject(menuObjectFont2);
		base.GetMenuObject("btn_L_btn").SetVisible(false);
		base.GetMenuObject("sttxt_page_R").SetVisible(false);
		base.GetMenuObject("pic_slashbl").SetVisible(false);
		base.GetMenuObject("sttxt_pagex_R").SetVisible(false);
		base.GetMenuObject("btn_R_btn").SetVisible(false);
		this.m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.EXPLAIN, MenuSign.Point.NO_CANGE);
		menuObjectFont.SetMenuListText(MenuSheetType.CMD, 11);
		menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 12);
		GS.m_linesSpace = 8;
		this.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
		this.m_menuGuide.SetVisibleGuide(MenuGuide.GUIDE_POSITION.RIGHT, false);
		if (GameCore.m_userProfile.language == 1)
		{
			menuObjectFont.SetBasePoint(BasePointType.CENTER);
		}
	}

	protected override void Update()
	{
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		// A released touch takes precedence: key or pad input is read only in frames where no
		// touch was released.
		if (button_name_touch_up.Length > 0)
		{
			if (button_name_touch_up == "btn_right")
			{
				this.Cancel();
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				if (menuInput == 32)
				{
					this.Cancel();
				}
			}
		}
	}

	private void Cancel()
	{
		this.SEcancel2();
		this.PrevMenu(MENU_ID.NONE);
		this.m_menuManager.SetIsFadeChange(true, false);
	}
}
