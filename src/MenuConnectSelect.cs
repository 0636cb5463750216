/*
 * Shows the two-choice connect menu and tracks the highlighted entry in m_select. Touch and key
 * input both end in Decision or Cancel. The first entry moves on to the CONNECT menu, and the
 * second opens an external web page.
 */
using UnityEngine;

public class MenuConnectSelect : MenuBase
{
	private int m_select;

	private int m_proc;

	public MenuConnectSelect(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "titlemenu0601";
		m_currentTouchList = new string[2] { "mtxt_cmd_201_C", "mtxt_cmd_202_C" };
		// Set in the constructor rather than in Initialize, so Initialize places the cursor on
		// whatever entry m_select holds at that time.
		m_select = 0;
	}

	protected override void Initialize()
	{
		Debug.Log((object)"###Initialize");
		m_proc = 0;
		m_menuManager.ChangeWall(1);
		m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.CONNECT);
		SetSelectObject(m_currentTouchList[m_select], true);
		SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
	}

	protected override void Update()
	{
		string buttonNameTouchUp = InputManager.get_button_name_touch_up(0);
		if (buttonNameTouchUp.Length > 0)
		{
			switch (buttonNameTouchUp)
			{
			case "btn_right":
				Cancel();
				break;
			case "btn_center":
				Decision();
				break;
			default:
				// When CursorTouch returns true, the touched entry is acted on right away;
				// otherwise only the select sound plays.
				if (CursorTouch(ref m_select, m_currentTouchList, buttonNameTouchUp))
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
		int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
		if (menuInput <= 0)
		{
			return;
		}
		switch (menuInput)
		{
		case 16:
			Decision();
			break;
		case 32:
			Cancel();
			break;
		default:
			// Any other key can move the cursor. The highlight and sound change only when
			// CursorInput reports a move.
			if (CursorInput(ref m_select, menuInput, 1, m_currentTouchList.Length))
			{
				SEselect();
				SetSelectObject(m_currentTouchList[m_select], true);
			}
			break;
		}
	}

	private void Decision()
	{
		SEkettei2();
		if (m_select == 0)
		{
			NextMenu(MENU_ID.CONNECT, false);
		}
		else
		{
			Application.OpenURL("http://sqex-bridge.jp/");
		}
	}

	private void Cancel()
	{
		SEcancel();
		PrevMenu(MENU_ID.NONE);
		// Cancelling always fades on the way back.
		m_menuManager.SetIsFadeChange(true);
	}
}
