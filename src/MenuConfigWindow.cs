/*
 * Lets the player choose full screen, windowed mode or a screen resolution, applying the choice at
 * once. Each page has twelve touch rows: two mode rows that stay the same on every page, then ten
 * rows showing entries of ScreenCtrl.m_resolutions. m_select and m_page together locate a
 * resolution, and SetPage redraws the ten rows whenever the page changes.
 */
using UnityEngine;

internal class MenuConfigWindow : MenuBase
{
	public MenuConfigWindow(MENU_ID type) : base(type)
	{
		m_menuWindowName = "config_a1-4";
		m_currentTouchList = new string[]
		{
			"mtxt_cmd_1414",
			"mtxt_cmd_1415",
			"mtxt_cmd_n_001",
			"mtxt_cmd_n_002",
			"mtxt_cmd_n_003",
			"mtxt_cmd_n_004",
			"mtxt_cmd_n_005",
			"mtxt_cmd_n_006",
			"mtxt_cmd_n_007",
			"mtxt_cmd_n_008",
			"mtxt_cmd_n_009",
			"mtxt_cmd_n_010"
		};
		m_select = 0;
		m_page = 0;
		// Example: 23 resolutions give 22 / 10 = 2, which is three pages.
		m_pageMax = (ScreenCtrl.m_resolutions.Count - 1) / 10;
	}

	protected override void Initialize()
	{
		MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_cmd_1414");
		// A new label is built from the rect of mtxt_cmd_1414, placed at a fixed spot and given
		// text 1418 from the CMD sheet.
		MenuObjectFont menuObjectFont2 = new MenuObjectFont("mtxt_cm_1418", menuObjectFont.rect, string.Empty);
		menuObjectFont2.SetPosition(-148f, -199f);
		menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 1418);
		m_menuWindow.AddMenuObject(menuObjectFont2);
		m_menuManager.SetSign("pic_n", MenuSign.SIGN_ID.SETTING, MenuSign.Point.NO_CANGE);
		SetSelectObject(m_currentTouchList[m_select], true, true);
		SetPage();
		SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, false);
		// With a single page, the L and R buttons are hidden and their touch is turned off.
		// Otherwise a page guide is shown.
		if (m_pageMax == 0)
		{
			MenuObject menuObject = GetMenuObject("btn_L_btn");
			MenuObject menuObject2 = GetMenuObject("btn_R_btn");
			menuObject.SetVisible(false);
			menuObject.SetEnableTouch(false);
			menuObject2.SetVisible(false);
			menuObject2.SetEnableTouch(false);
		}
		else
		{
			m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.PAGE);
		}
	}

	protected override void Update()
	{
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_up.Length > 0)
		{
			if (button_name_touch_up == "btn_right")
			{
				Cancel();
			}
			else if (CursorTouch(ref m_select, m_currentTouchList, button_name_touch_up))
			{
				Decision();
			}
			else
			{
				SEselect();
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
					Decision();
					break;
				case 32:
					Cancel();
					break;
				default:
				{
					int page = m_page;
					// There are 12 rows per page. The total counts the two mode rows once per
					// page: 23 resolutions over 3 pages give 23 + 6 = 29.
					if (CursorInputPage(ref m_select, ref m_page, menuInput, 12, ScreenCtrl.m_resolutions.Count + 2 * (m_pageMax + 1), 2, 32))
					{
						SEselect();
						SetSelectObject(m_currentTouchList[m_select], true, true);
						if (page != m_page)
						{
							// A page change is kept only for the page keys 512 and 256, or when
							// the cursor lands on a resolution row. Otherwise m_page is restored,
							// so moving between mode rows never swaps the resolution list.
							if (menuInput == 512 || menuInput == 256 || m_select >= 2)
							{
								SetPage();
							}
							else
							{
								m_page = page;
							}
						}
					}
					break;
				}
				}
			}
		}
	}

	/// <summary>
	/// Row i shows resolution i + m_page * 10 as "width X height". Rows past the end of the list
	/// are hidden and untouchable.
	/// </summary>
	private void SetPage()
	{
		for (int i = 0; i < 10; i++)
		{
			int num = i + m_page * 10;
			MenuObjectFont menuObjectFont = GetMenuObjectFont(string.Format("mtxt_cmd_n_{0:000}", i + 1));
			if (num < ScreenCtrl.m_resolutions.Count)
			{
				menuObjectFont.SetVisible(true);
				menuObjectFont.SetEnableTouch(true);
				int width = ScreenCtrl.m_resolutions[num].width;
				int height = ScreenCtrl.m_resolutions[num].height;
				menuObjectFont.SetText(string.Format("{0:0} X {1:0}", width, height));
			}
			else
			{
				menuObjectFont.SetVisible(false);
				menuObjectFont.SetEnableTouch(false);
			}
		}
	}

	private void Decision()
	{
		SEselect();
		CommonWork commonWork = GameCore.m_commonWork;
		// The screen is toggled only when its current state differs, and the chosen mode is
		// recorded in _window_state: 0 for full screen, 1 for windowed.
		if (m_select == 0)
		{
			if (!Screen.fullScreen)
			{
				ScreenCtrl.ChangeFullScreen();
			}
			commonWork._window_state = 0;
		}
		else if (m_select == 1)
		{
			if (Screen.fullScreen)
			{
				ScreenCtrl.ChangeFullScreen();
			}
			commonWork._window_state = 1;
		}
		else
		{
			// Resolution rows start at touch index 2. For example, m_select 4 on page 1 picks
			// index 4 - 2 + 10 = 12.
			int index = m_select - 2 + m_page * 10;
			Resolution resolution = ScreenCtrl.m_resolutions[index];
			ScreenCtrl.ChangeScreen(resolution.width, resolution.height);
		}
	}

	private void Cancel()
	{
		SEcancel();
		PrevMenu(MENU_ID.NONE);
	}

	/// <summary>
	/// Same value as the literal 10 used for rows per page in this class.
	/// </summary>
	private const int LIST_SIZE = 10;

	private int m_select;

	private int m_page;

	private int m_pageMax;
}
