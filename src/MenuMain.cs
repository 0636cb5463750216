/*
 * Drives the top-level menu window. Initialize lines up the place, coin and crown display items,
 * shows the place name, and highlights the first entry. Update reads a touch release first and
 * returns after handling it, so a touch and a menu input never act in the same frame. m_select is
 * the shared cursor index, and Decision uses it to pick the target menu from m_nextMenu.
 */
using UnityEngine;

/// <summary>
/// Top-level menu; each entry in m_currentTouchList opens the MENU_ID at the same index in m_nextMenu,
/// so the two arrays must stay the same length and order.
/// </summary>
public class MenuMain : MenuBase
{
	private MenuSimpleStatusDisplay m_charaDis;

	private int m_select;

	private MENU_ID[] m_nextMenu;

	public MenuMain(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "mainmenu01";
		m_select = 0;
		m_currentTouchList = new string[7] { "mtxt_cmd_392", "mtxt_cmd_394", "mtxt_cmd_393", "mtxt_cmd_391", "mtxt_cmd_395", "mtxt_cmd_397", "mtxt_cmd_396" };
		m_nextMenu = new MENU_ID[7]
		{
			MENU_ID.CHARA_SELECT_EQU,
			MENU_ID.CHARA_SELECT_TEC,
			MENU_ID.CHARA_SELECT_ART,
			MENU_ID.ITEM,
			MENU_ID.FORMATION,
			MENU_ID.CONFIG,
			MENU_ID.SAVE_SELECT
		};
	}

	protected override void Initialize()
	{
		// The coin picture takes the x of pic_chimei, and the crown text sits just to its right.
		// For example, a coin at x 100 with width 20 and a text of width 40 puts the text at 100 +
		// 10 + 20 = 130, keeping the text's own y.
		MenuObject menuObject = GetMenuObject("pic_chimei");
		MenuObject menuObject2 = GetMenuObject("pic_coin");
		MenuObjectFont menuObjectFont = GetMenuObjectFont("sttxt_crown_R");
		menuObjectFont.SetBasePoint(BasePointType.LEFT);
		Vector3 position = menuObject2.position;
		position.x = menuObject.position.x;
		menuObject2.position = position;
		position.x += menuObject2.width / 2f + menuObjectFont.width / 2f;
		position.y = menuObjectFont.position.y;
		menuObjectFont.position = position;
		m_menuManager.ChangeWall(1);
		m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_frm_n").SetMenuListMsgId(MenuManager.GetCurrentFrm());
		m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_placem_n").SetText(GameCore.GetPlaceName());
		m_charaDis = new MenuSimpleStatusDisplay(m_menuWindow);
		SetSelectObject(m_currentTouchList[m_select]);
		SetMenuButton(MenuButton.BUTTON_TYPE.SYNOPSIS, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
	}

	protected override void Release()
	{
		m_charaDis = null;
	}

	protected override void Update()
	{
		// A non-empty touch-up name takes priority, and the method returns after handling it, so
		// keyboard or pad input is not read in the same frame.
		string text = InputManager.get_button_name_touch_up();
		if (text.Length > 0)
		{
			switch (text)
			{
			case "btn_right":
				Cancel();
				break;
			case "btn_left":
				Scenario();
				break;
			default:
				if (CursorTouch(ref m_select, m_currentTouchList, text))
				{
					Decision();
				}
				else
				{
					SEselect();
				}
				break;
			}
			return;
		}
		int num = InputManager.GetMenuInput();
		// Zero or a negative value means no menu input this frame.
		if (num <= 0)
		{
			return;
		}
		switch (num)
		{
		case 16:
			Decision();
			break;
		case 32:
			Cancel();
			break;
		case 128:
			Scenario();
			break;
		case 256:
			SEkettei2();
			m_menuManager.NextMenu(MENU_ID.CHARA_SELECT_STE);
			break;
		default:
			// Cursor moves over one column of m_currentTouchList.Length rows.
			if (CursorInput(ref m_select, num, 1, m_currentTouchList.Length))
			{
				SEselect();
				SetSelectObject(m_currentTouchList[m_select]);
			}
			break;
		}
	}

	private void Decision()
	{
		// While the named flag is set, FORMATION plays the buzzer and stays on this menu.
		// Otherwise the fade change is set before NextMenu is called.
		if (m_nextMenu[m_select] == MENU_ID.FORMATION)
		{
			if (GameCore.m_scriptDrive.CheckNamedFlag("fmonidress", 1))
			{
				SEbuzzer();
				return;
			}
			m_menuManager.SetIsFadeChange(true, false);
		}
		SEkettei2();
		m_menuManager.NextMenu(m_nextMenu[m_select]);
	}

	private void Cancel()
	{
		SEcancel();
		m_menuManager.MenuExit(true);
	}

	private void Scenario()
	{
		SEkettei2();
		// The scenario text is loaded before switching to SCENARIO_TOP.
		ScenarioManager.LoadText();
		m_menuManager.NextMenu(MENU_ID.SCENARIO_TOP);
	}
}
