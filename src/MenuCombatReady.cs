/*
 * Runs the top combat-preparation menu on the "combatmenu0101" window. Initialize fills in the two
 * formation slots and the six tactics slots from MenuManager, the title, and the party leader's
 * picture. Update checks touch input first and reads key input only when nothing was touched this
 * frame. Confirming with the cursor at 0 opens COMBAT_READY_FORM and at 1 opens COMBAT_READY_TACT,
 * while cancelling exits the whole menu. SetExplain rewrites the help text whenever the cursor
 * moves.
 */
using System;
using UnityEngine;

internal class MenuCombatReady : MenuBase
{
	public MenuCombatReady(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "combatmenu0101";
		this.m_currentTouchList = new string[]
		{
			"mtxt_cmd_1145",
			"mtxt_cmd_1146"
		};
	}

	protected override void Initialize()
	{
		this.m_menuManager.ChangeWall(1);
		MenuObjectFont menuObjectFont = this.GetMenuObjectFont("mtxt_cmd_1141");
		Rect rect = menuObjectFont.rect;
		// The rect of the help text object is read only to be written to the debug log.
		Debug.Log("###" + rect);
		this.GetMenuObject("mtxt_cmd_1140").SetVisible(false);
		// GetTitleString builds the title from the commander title and the hero name; the two
		// arguments are passed on but not read.
		this.SetTitle(1, 6);
		for (int i = 0; i < this.m_FormationName.Length; i++)
		{
			this.SetFormation(i, MenuManager.Instance.GetCombatFormation(i));
		}
		for (int j = 0; j < this.m_TacticsName.Length; j++)
		{
			// Each tactics slot also shows how many of that tactic there are and whether it is
			// fixed, both looked up by tactic ID.
			int combatTactics = MenuManager.Instance.GetCombatTactics(j);
			int tacticsNum = MenuManager.Instance.GetCombatTacticsCount(combatTactics);
			bool isFix = MenuManager.Instance.GetIsFixCombatTactics(combatTactics);
			this.SetTactics(j, combatTactics, tacticsNum, isFix);
		}
		MenuObjectCharacter menuObjectCharacter = this.GetMenuObjectCharacter("chpic_n");
		menuObjectCharacter.SetCharacterId(MenuManager.GetPartyPictureId(0), true);
		menuObjectCharacter.SetDir(1);
		this.SetExplain();
		this.SetSelectObject(this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_TouchList[this.m_Cursor]), true, true);
		this.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
	}

	protected override void Update()
	{
		// An empty name means no touch was released this frame, and only then are keys read.
		string text = InputManager.get_button_name_touch_up(0);
		if (text.Length > 0)
		{
			if (text == "btn_right")
			{
				this.ProcessCansel();
			}
			else if (this.CursorTouch(ref this.m_Cursor, this.m_TouchList, text))
			{
				this.ProcessOK();
			}
			else
			{
				this.SEselect();
				this.SetExplain();
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				// Input 16 confirms and 32 cancels; any other positive value is passed to
				// CursorInput as a cursor move.
				switch (menuInput)
				{
				case 16:
					this.ProcessOK();
					break;
				case 32:
					this.ProcessCansel();
					break;
				default:
					// The sound, help text and highlight are updated only when CursorInput reports
					// that the cursor actually moved.
					if (this.CursorInput(ref this.m_Cursor, menuInput, 2, this.m_TouchList.Length, null))
					{
						this.SEselect();
						this.SetExplain();
						this.SetSelectObject(this.m_TouchList[this.m_Cursor], true, true);
					}
					break;
				}
			}
		}
	}

	private void ProcessOK()
	{
		this.SEkettei2();
		// The cursor only ever takes the values 0 and 1, because it moves over the two-entry
		// m_TouchList.
		if (this.m_Cursor == 0)
		{
			MenuManager.Instance.NextMenu(MENU_ID.COMBAT_READY_FORM, false);
		}
		if (this.m_Cursor == 1)
		{
			MenuManager.Instance.NextMenu(MENU_ID.COMBAT_READY_TACT, false);
		}
	}

	private void ProcessCansel()
	{
		this.SEcancel();
		// MenuExit leaves the menu entirely, where the formation menus use PrevMenu to go back one
		// step.
		this.m_menuManager.MenuExit(true);
	}

	public void SetTitle(int Title, int PlayerID)
	{
		string title = MenuCombatReadyFormation.GetTitleString(Title, PlayerID);
		MenuObjectFont menuObjectFont = this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n");
		menuObjectFont.SetText(title);
		menuObjectFont.SetBasePoint(BasePointType.CENTER);
	}

	public void SetExplain()
	{
		MenuObjectFont menuObjectFont = this.GetMenuObjectFont("mtxt_cmd_1141");
		string text = MenuListText.GetText(13, 1141, -1);
		if (this.m_Cursor == 0)
		{
			text = text + "\n" + MenuListText.GetText(13, 1142, -1);
		}
		else
		{
			text = text + "\n" + MenuListText.GetText(13, 1143, -1);
		}
		menuObjectFont.SetText(text);
	}

	public void SetFormation(int Index, int FormationID)
	{
		string text = MenuListText.GetText(25, FormationID + 1, -1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_FormationName[Index]).SetText(text);
	}

	/// <summary>
	/// The name is looked up through the tactic's sort ID + 1 in table 27 and drawn in black. A
	/// TacticsID below 1 replaces it with dashes, and a fixed tactic is drawn in red instead. For
	/// example, TacticsID 0 with Count 3 shows dashes and an empty count.
	/// </summary>
	public void SetTactics(int Index, int TacticsID, int Count, bool Fix = false)
	{
		int tacticsMenuSortId = MenuManager.Instance.GetTacticsMenuSortId(TacticsID);
		string text = MenuListText.GetText(27, tacticsMenuSortId + 1, -1);
		MenuObjectFont component = this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_TacticsName[Index]);
		component.SetText(text);
		component.SetColor(0f, 0f, 0f);
		if (TacticsID < 1)
		{
			component.SetText("－－－－－－");
		}
		// The six count objects match m_TacticsName one-to-one, so Index must be 0 to 5.
		string[] array2 = new string[]
		{
			"sttxt_comstn_001",
			"sttxt_comstn_002",
			"sttxt_comstn_003",
			"sttxt_comstn_004",
			"sttxt_comstn_005",
			"sttxt_comstn_006"
		};
		MenuObjectFont menuObjectFont = this.m_menuWindow.GetMenuObject<MenuObjectFont>(array2[Index]);
		menuObjectFont.SetText(string.Format("{0}", Count));
		if (TacticsID < 1 || Count < 1)
		{
			menuObjectFont.SetText(string.Empty);
		}
		if (Fix)
		{
			component.SetColor(1f, 0f, 0f);
		}
	}

	/// <summary>
	/// 0 selects the formation entry and 1 the tactics entry.
	/// </summary>
	private int m_Cursor;

	private string[] m_TouchList = new string[]
	{
		"mtxt_cmd_1145",
		"mtxt_cmd_1146"
	};

	private string[] m_FormationName = new string[]
	{
		"mtxt_comfo_001",
		"mtxt_comfo_002"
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
