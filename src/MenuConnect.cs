/*
 * Runs the cloud save sync screen as a small state machine that mirrors the state of a CloudSync
 * object. Initialize adds two hidden command labels, picks the cloud picture for the language, and
 * starts in state 2, which it passes to CloudSync. Each frame Update advances CloudSync and acts
 * on m_state. Some states follow CloudSync, some wait and then leave, and some wait for the player
 * to choose. SetWindow must run after every state change so that the message and buttons match the
 * new state.
 */
using UnityEngine;

public class MenuConnect : MenuBase
{
	private const float WAIT_TIME = 4.5f;

	private CloudSync m_cloudSync;

	private MenuObjectFont m_mtxt_cmd_n_001;

	private MenuObjectFont m_mtxt_cmd_n_002;

	private MenuObjectFont m_mtxt_cmd_n_003;

	private bool m_isSelect;

	private int m_state;

	private int m_select;

	private bool m_isButton;

	private bool m_isButton2;

	private float m_cloudWaitTime;

	public MenuConnect(MENU_ID type)
		: base(type)
	{
		// Names the window layout that MenuBase loads; Initialize looks up objects such as
		// "mtxt_cmd_n" and "pic_n_001" in it.
		m_menuWindowName = "titlemenu0602";
	}

	protected override void Initialize()
	{
		m_mtxt_cmd_n_001 = GetMenuObjectFont("mtxt_cmd_n");
		// The two extra labels sit 32.6 units above and below the centre. They are registered for
		// touch but hidden, so touching them has no effect unless something shows them.
		m_mtxt_cmd_n_002 = new MenuObjectFont("mtxt_cmd_n_002", new Rect(0f, 0f, 200.7646f, 27.9538f), string.Empty);
		m_mtxt_cmd_n_003 = new MenuObjectFont("mtxt_cmd_n_003", new Rect(0f, 0f, 200.7646f, 27.9538f), string.Empty);
		m_mtxt_cmd_n_002.SetPosition(0f, 32.61277f);
		m_mtxt_cmd_n_003.SetPosition(0f, -32.61277f);
		m_menuWindow.AddMenuObject(m_mtxt_cmd_n_002);
		m_menuWindow.AddMenuObject(m_mtxt_cmd_n_003);
		m_mtxt_cmd_n_002.SetMenuListText(MenuSheetType.CMD, 1278);
		m_mtxt_cmd_n_003.SetMenuListText(MenuSheetType.CMD, 1277);
		m_mtxt_cmd_n_002.SetBasePoint(BasePointType.CENTER);
		m_mtxt_cmd_n_003.SetBasePoint(BasePointType.CENTER);
		m_mtxt_cmd_n_002.RegisterTouchList(true);
		m_mtxt_cmd_n_003.RegisterTouchList(true);
		m_currentTouchList = new string[2] { "mtxt_cmd_n_002", "mtxt_cmd_n_003" };
		m_mtxt_cmd_n_002.SetVisible(false);
		m_mtxt_cmd_n_003.SetVisible(false);
		m_isSelect = false;
		m_cloudWaitTime = 0f;
		MenuObjectTexture menuObjectTexture = GetMenuObjectTexture("pic_n_001");
		// Language 0 uses the mds folder; any other value uses mds_en.
		if (GameCore.m_userProfile.language == 0)
		{
			menuObjectTexture.ChangeTexture("menu/mds/mds_cloud.png", true);
		}
		else
		{
			menuObjectTexture.ChangeTexture("menu/mds_en/mds_cloud.png", true);
		}
		menuObjectTexture.SetScale(0.5f);
		// The first state must be sent to CloudSync before SetWindow so that both start from the
		// same state.
		m_state = 2;
		m_cloudSync = new CloudSync();
		m_cloudSync.NoticeReceive(m_state);
		SetWindow();
	}

	protected override void Update()
	{
		// CloudSync is updated before the switch, so the states in the first group see this
		// frame's result at once.
		m_cloudSync.Update();
		switch (m_state)
		{
		case 2:
		case 21:
		case 28:
		{
			// Adopts any state CloudSync reports and redraws the window; the new state is handled
			// from the next frame on.
			int state = m_cloudSync.GetState();
			if (state != m_state)
			{
				m_state = state;
				SetWindow();
			}
			break;
		}
		case 3:
		case 19:
		case 20:
		case 24:
		case 27:
			// After more than 4.5 seconds in total on the timer, the screen returns to the
			// previous menu. The fade is used only when the menu before it is the title.
			if ((m_cloudWaitTime += Time.deltaTime) > 4.5f)
			{
				if (GetPrevMenu(1).GetMenuType() == MENU_ID.TITLE)
				{
					m_menuManager.SetIsFadeChange(true);
				}
				PrevMenu(MENU_ID.NONE);
			}
			break;
		case 22:
		case 23:
		case 29:
		case 30:
			// After the same wait, these states go straight back to the title with a fade,
			// whatever menu came before.
			if ((m_cloudWaitTime += Time.deltaTime) > 4.5f)
			{
				PrevMenu(MENU_ID.TITLE);
				m_menuManager.SetIsFadeChange(true);
			}
			break;
		case 18:
		case 25:
		case 26:
		{
			// Touch input takes priority; the keys are read only in frames with no touch release.
			string buttonNameTouchUp = InputManager.get_button_name_touch_up(0);
			if (buttonNameTouchUp.Length > 0)
			{
				switch (buttonNameTouchUp)
				{
				case "btn_right":
					Cancel();
					break;
				case "btn_left":
					Close();
					break;
				case "btn_center":
					Decision();
					break;
				}
			}
			else
			{
				// A value of zero or less means no key; code 32 cancels, 64 closes and 16
				// confirms.
				int menuInput = InputManager.GetMenuInput(true, 0, InputManager.KeyInputType.Normal);
				if (menuInput <= 0)
				{
					break;
				}
				switch (menuInput)
				{
				case 32:
					Cancel();
					break;
				case 64:
					Close();
					break;
				case 16:
					Decision();
					break;
				}
			}
			break;
		}
		}
	}

	private void SetWindow()
	{
		int msgId = 0;
		m_isButton = false;
		m_isButton2 = false;
		switch (m_state)
		{
		case 2:
			msgId = 210;
			break;
		case 24:
			msgId = 211;
			break;
		case 3:
			msgId = 212;
			break;
		case 22:
			msgId = 213;
			break;
		case 29:
			msgId = 214;
			break;
		case 20:
			msgId = 215;
			break;
		case 28:
			msgId = 216;
			break;
		case 27:
			msgId = 217;
			break;
		case 23:
		case 30:
			// State 23 shows message 218 and state 30 shows message 1505.
			msgId = ((m_state != 30) ? 218 : 1505);
			break;
		case 21:
			msgId = 219;
			break;
		case 19:
			msgId = 220;
			break;
		case 18:
			msgId = 221;
			m_isButton = true;
			break;
		case 25:
			msgId = 222;
			m_isButton = true;
			break;
		case 26:
			msgId = 223;
			m_isButton = true;
			break;
		}
		// States not listed keep msgId 0, so the text on screen is left unchanged.
		if (msgId > 0)
		{
			m_mtxt_cmd_n_001.SetMenuListMsgId(msgId);
		}
		// Only states 18, 25 and 26 set m_isButton, and these are also the only states in which
		// Update reads input.
		if (m_isButton)
		{
			SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
		}
		else if (m_isButton2)
		{
			SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
		}
		else
		{
			SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE);
		}
	}

	private void Decision()
	{
		SEkettei2();
		switch (m_state)
		{
		case 18:
			// Confirming moves state 18 to 28 and states 25 or 26 to 21. CloudSync then follows
			// the choice, and Update tracks its state from there.
			m_state = 28;
			break;
		case 25:
		case 26:
			m_state = 21;
			break;
		}
		m_cloudSync.NoticeReceive(m_state);
		SetWindow();
	}

	private void Cancel()
	{
		SEcancel();
		PrevMenu(MENU_ID.NONE);
	}

	private void Close()
	{
		// Close works only while the close button is shown, so it does nothing in the other
		// states.
		if (m_isButton)
		{
			SEclose();
			PrevMenu(MENU_ID.TITLE);
			m_menuManager.SetIsFadeChange(true);
		}
	}
}
