/*
 * Shows the six combat-tactic slots, colours locked ones red, and describes the tactic in the
 * highlighted slot. Initialize fills every slot label from MenuManager. Update then sends touch
 * names and key codes to the cursor, confirm, cancel or exit handlers. Confirming a slot stores
 * its index in the static CombatReady.m_SelectTactics before the selection menu opens, so that
 * menu knows which slot to rewrite.
 */
using UnityEngine;

internal class MenuCombatReadyTactics : MenuBase
{
	public MenuCombatReadyTactics(MENU_ID type) : base(type)
	{
		m_menuWindowName = "combatmenu010301";
		// These are the same six names as m_TouchList and m_TacticsName, so a touch index, a slot
		// number and a label index are one value.
		m_currentTouchList = new string[]
		{
			"mtxt_comta_001",
			"mtxt_comta_002",
			"mtxt_comta_003",
			"mtxt_comta_004",
			"mtxt_comta_005",
			"mtxt_comta_006"
		};
	}

	protected override void Initialize()
	{
		// The description field's mesh is rebuilt with a fixed rectangle and moved.
		// MenuCombatReadyTacticsSelect uses identical values, so the text sits in the same place
		// on both screens.
		m_menuManager.ChangeWall(1);
		MenuObject menuObject = GetMenuObject("mtxt_comfoe");
		float x = -299.11f;
		float y = 150.48f;
		float width = 329.85f;
		float height = 24.23f;
		menuObject.RecreMeshWidthHeight(x, y, width, height);
		menuObject.position = new Vector3(-134.1783f, 162.598f);
		MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_cmd_1150");
		GetMenuObject("mtxt_cmd_1140").SetVisible(false);
		SetTitle(1, 6);
		// The loop index is used directly as the slot number for GetCombatTactics, so label i
		// always shows the tactic stored in slot i.
		for (int i = 0; i < m_TacticsName.Length; i++)
		{
			int combatTactics = MenuManager.Instance.GetCombatTactics(i);
			int combatTacticsCount = MenuManager.Instance.GetCombatTacticsCount(combatTactics);
			bool isFixCombatTactics = MenuManager.Instance.GetIsFixCombatTactics(combatTactics);
			SetTactics(i, combatTactics, combatTacticsCount, isFixCombatTactics);
		}
		// Initialize does not reset m_Cursor, so the description and highlight start on whatever
		// slot the field already holds, which is slot 0 for a new instance.
		SetTacticsText(MenuManager.Instance.GetCombatTactics(m_Cursor));
		MenuObjectCharacter menuObjectCharacter = GetMenuObjectCharacter("chpic_n");
		menuObjectCharacter.SetCharacterId(MenuManager.GetPartyPictureId(0), true);
		menuObjectCharacter.SetDir(1);
		SetSelectObject(m_menuWindow.GetMenuObject<MenuObjectFont>(m_TouchList[m_Cursor]), true, true);
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
	}

	protected override void Update()
	{
		// Touch input is checked first; key input is read only on frames with no touch release.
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
			else if (CursorTouch(ref m_Cursor, m_TouchList, button_name_touch_up))
			{
				ProceesOK();
			}
			else
			{
				SEselect();
				SetTacticsText(MenuManager.Instance.GetCombatTactics(m_Cursor));
			}
		}
		else
		{
			// Key codes: 16 confirms, 32 goes back and 64 exits. Any other positive code goes to
			// CursorInput, which moves over the six rows one step at a time.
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
						if (CursorInput(ref m_Cursor, menuInput, 1, m_TouchList.Length, null))
						{
							SEselect();
							SetSelectObject(m_TouchList[m_Cursor], true, true);
							SetTacticsText(MenuManager.Instance.GetCombatTactics(m_Cursor));
						}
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

	/// <summary>
	/// Fetches the title from MenuCombatReadyFormation and centres it on the player label.
	/// </summary>
	public void SetTitle(int Title, int PlayerID)
	{
		string titleString = MenuCombatReadyFormation.GetTitleString(Title, PlayerID);
		MenuObjectFont menuObject = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n");
		menuObject.SetText(titleString);
		menuObject.SetBasePoint(BasePointType.CENTER);
	}

	/// <summary>
	/// The label text comes from list 27 at the sort id plus one. The colour is reset to black
	/// first, so a label that was red for a locked slot does not keep that colour. Count is not
	/// read here.
	/// </summary>
	public void SetTactics(int Index, int TacticsID, int Count, bool Fix = false)
	{
		int tacticsMenuSortId = MenuManager.Instance.GetTacticsMenuSortId(TacticsID);
		string text = MenuListText.GetText(27, tacticsMenuSortId + 1);
		MenuObjectFont menuObject = m_menuWindow.GetMenuObject<MenuObjectFont>(m_TacticsName[Index]);
		menuObject.SetText(text);
		menuObject.SetColor(0f, 0f, 0f);
		// An ID below 1 marks an empty slot and overrides the looked-up text with dashes.
		if (TacticsID < 1)
		{
			menuObject.SetText("－－－－－－");
		}
		if (Fix)
		{
			menuObject.SetColor(1f, 0f, 0f);
		}
	}

	/// <summary>
	/// Fills the description from list 28 and shows or hides the count pair. For example, a count
	/// of 3 shows "3" with message 1148, a count of 1 uses message 1147, and 0 hides both objects.
	/// </summary>
	public void SetTacticsText(int TacticsID)
	{
		int tacticsMenuSortId = MenuManager.Instance.GetTacticsMenuSortId(TacticsID);
		int combatTacticsCount = MenuManager.Instance.GetCombatTacticsCount(TacticsID);
		string text = MenuListText.GetText(28, tacticsMenuSortId + 1);
		// ID 0 clears the description rather than showing list text.
		if (TacticsID == 0)
		{
			text = string.Empty;
		}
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
	/// Locked slots are refused with a buzzer. An empty slot is also refused when
	/// GetTacticsSelectNum reports 0.
	/// </summary>
	public void ProceesOK()
	{
		int combatTactics = MenuManager.Instance.GetCombatTactics(m_Cursor);
		if (MenuManager.Instance.GetIsFixCombatTactics(combatTactics))
		{
			SEbuzzer();
		}
		else if (combatTactics == 0 && MenuManager.GetTacticsSelectNum() == 0)
		{
			SEbuzzer();
		}
		else
		{
			SEkettei2();
			// This must be set before NextMenu, because the selection menu reads it during its own
			// Initialize.
			CombatReady.m_SelectTactics = m_Cursor;
			MenuManager.Instance.NextMenu(MENU_ID.COMBAT_READY_TACT_SELECT);
		}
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
	/// Index of the highlighted slot, from 0 to 5.
	/// </summary>
	private int m_Cursor;

	private readonly string[] CountText = new string[]
	{
		"mtxt_cmd_1150_001",
		"mtxt_cmd_1150_002",
		"mtxt_cmd_1150_003",
		"mtxt_cmd_1150_004",
		"mtxt_cmd_1150_005",
		"mtxt_cmd_1150_006"
	};

	private string[] m_TouchList = new string[]
	{
		"mtxt_comta_001",
		"mtxt_comta_002",
		"mtxt_comta_003",
		"mtxt_comta_004",
		"mtxt_comta_005",
		"mtxt_comta_006"
	};

	private string[] m_TacticsName = new string[]
	{
		"mtxt_comta_001",
		"mtxt_comta_002",
		"mtxt_comta_003",
		"mtxt_comta_004",
		"mtxt_comta_005",
		"mtxt_comta_006"
	};
}
