/*
 * Runs an in-battle tactic picker of up to six rows, in a window object that is reused when the
 * manager already has one. The caller appends rows through SetTactics, which tracks the row count
 * in m_tacticsMax. Update handles input, resizes and draws the frame to fit the rows, and scrolls
 * the description. The caller then polls IsEnd and reads GetSelectTactics, which stays -1 after a
 * cancel.
 */
using UnityEngine;

internal class MenuCombatTactics : MenuBase
{
	public MenuCombatTactics(MENU_ID type) : base(type)
	{
		// Both arrays have one entry per row object in m_Tactics, so six.
		m_tacticsIds = new int[m_Tactics.Length];
		m_tacticsCounts = new int[m_Tactics.Length];
	}

	~MenuCombatTactics()
	{
	}

	protected override void Initialize()
	{
		// An existing window is reused and m_isDeleteWindow is cleared for it. A newly created
		// window keeps the base class value.
		m_menuWindow = (MenuWindow)(object)m_menuManager.GetMenuObject("combatmenu02", false);
		if (m_menuWindow == null)
		{
			m_menuWindow = m_menuManager.CreateMenuWindow("combatmenu02");
		}
		else
		{
			m_isDeleteWindow = false;
		}
		m_IsEnd = false;
		m_ScrollMessage = new ScrollMessage();
		m_ScrollMessage.Initialize();
		m_ScrollMessage.SetMessgae(string.Empty);
		SetVisibleObject(m_CountText, false);
		SetVisibleObject(m_Tactics, false);
		SetVisibleObject(CountNum, false);
		// Each count number is pinned to x = 143 and anchored on its right edge, so numbers of
		// different widths line up.
		for (int i = 0; i < CountNum.Length; i++)
		{
			MenuObjectFont menuObjectFont = GetMenuObjectFont(CountNum[i]);
			Vector3 position = menuObjectFont.position;
			position.x = 143f;
			menuObjectFont.position = position;
			menuObjectFont.SetBasePoint(BasePointType.RIGHT);
		}
		// -1 marks a row that SetTactics has not filled. ProcessOK only refuses a count of exactly
		// 0.
		for (int i = 0; i < m_Tactics.Length; i++)
		{
			m_tacticsIds[i] = -1;
			m_tacticsCounts[i] = -1;
		}
		m_Window = new CVariableWindow();
		m_Window.Initialize(1);
		m_Window.SetPos(270, 110);
		// The initial description uses MenuManager.GetCombatTactics(m_Cursor), not m_tacticsIds.
		SetTacticsText(MenuManager.Instance.GetCombatTactics(m_Cursor));
		SetSelectObject(m_Tactics[m_Cursor], true, true);
		m_flashText.SetFlashColor(0f, 0f, 0f, 0);
		SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
		for (int i = 0; i < m_Tactics.Length; i++)
		{
			m_menuWindow.GetMenuObject<MenuObjectFont>(m_Tactics[i]).ReleaseTouchList();
		}
		m_Window.Release();
		m_ScrollMessage.Release();
		MenuManager.Instance.ResetCursor();
		SetVisibleObject(m_CountText, false);
		SetVisibleObject(m_Tactics, false);
		SetVisibleObject(CountNum, false);
		m_menuManager.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);
	}

	protected override void Update()
	{
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_up.Length > 0)
		{
			if (button_name_touch_up == "btn_battle_right")
			{
				ProcessCancel();
			}
			else
			{
				// A touch only moves the cursor and refreshes the description; confirming is done
				// only with key code 16.
				CursorTouch(ref m_Cursor, m_Tactics, button_name_touch_up);
				SetTacticsText(MenuManager.Instance.GetCombatTactics(m_Cursor));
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
					ProcessOK();
					break;
				case 32:
					ProcessCancel();
					break;
				default:
					// Cursor movement is limited to the rows filled so far.
					if (CursorInput(ref m_Cursor, menuInput, 1, m_tacticsMax, null))
					{
						SetSelectObject(m_Tactics[m_Cursor], true, true);
						SetTacticsText(MenuManager.Instance.GetCombatTactics(m_Cursor));
					}
					break;
				}
			}
		}
		// The frame height grows 37 per row. For example, 3 rows give 42 + 111 = 153. It is
		// recomputed and drawn every frame.
		m_Window.SetSize(420, 42 + 37 * m_tacticsMax);
		m_Window.Draw(false);
		m_ScrollMessage.Update();
	}

	/// <summary>
	/// A greyed row with count 0 cannot be chosen. Otherwise the row's tactic ID becomes the result
	/// and the menu reports it has ended.
	/// </summary>
	private void ProcessOK()
	{
		if (m_tacticsCounts[m_Cursor] == 0)
		{
			return;
		}
		m_selectTactics = m_tacticsIds[m_Cursor];
		m_IsEnd = true;
	}

	/// <summary>
	/// Ends without touching m_selectTactics, so the result stays -1 unless a row was confirmed
	/// earlier.
	/// </summary>
	private void ProcessCancel()
	{
		m_IsEnd = true;
	}

	/// <summary>
	/// Rows are appended. An index past the next free row is clamped to it, and IDs below 0 are
	/// ignored. Once all six rows are filled, only existing rows can be overwritten. Example: with
	/// two rows filled, SetTactics(5, ...) writes row 2 and m_tacticsMax becomes 3.
	/// </summary>
	public void SetTactics(int Index, int TacticsID, int Count)
	{
		if (m_tacticsMax == m_Tactics.Length && Index >= m_tacticsMax)
		{
			return;
		}
		if (TacticsID < 0)
		{
			return;
		}
		if (Index > m_tacticsMax)
		{
			Index = m_tacticsMax;
		}
		m_tacticsIds[Index] = TacticsID;
		string text = MenuListText.GetText(27, TacticsID);
		MenuObjectFont menuObjectFont = GetMenuObjectFont(m_Tactics[Index]);
		menuObjectFont.SetMenuListMsgId(TacticsID);
		menuObjectFont.SetColor(1f, 1f, 1f);
		menuObjectFont.RegisterTouchList(true, 0);
		menuObjectFont.SetVisible(true);
		// A negative Count leaves the count objects hidden and m_tacticsCounts at -1. A count of 0
		// greys all three objects, and any other count sets them white.
		if (Count >= 0)
		{
			m_tacticsCounts[Index] = Count;
			MenuObjectFont menuObjectFont2 = GetMenuObjectFont(m_CountText[Index]);
			menuObjectFont2.SetMenuListMsgId(1150);
			menuObjectFont2.SetVisible(true);
			MenuObjectFont menuObjectFont3 = GetMenuObjectFont(CountNum[Index]);
			menuObjectFont3.SetText(Count.ToString());
			menuObjectFont3.SetVisible(true);
			if (Count == 0)
			{
				menuObjectFont.SetColor(0.5f, 0.5f, 0.5f);
				menuObjectFont2.SetColor(0.5f, 0.5f, 0.5f);
				menuObjectFont3.SetColor(0.5f, 0.5f, 0.5f);
			}
			else
			{
				menuObjectFont2.SetColor(1f, 1f, 1f);
				menuObjectFont3.SetColor(1f, 1f, 1f);
			}
		}
		if (Index == m_tacticsMax)
		{
			m_tacticsMax++;
		}
	}

	/// <summary>
	/// The description comes from list 28 indexed directly by TacticsID, and the scroll restarts
	/// from the beginning.
	/// </summary>
	public void SetTacticsText(int TacticsID)
	{
		string text = MenuListText.GetText(28, TacticsID);
		m_ScrollMessage.SetMessgae(text);
		m_ScrollMessage.ScrollReset();
	}

	public bool IsEnd()
	{
		return m_IsEnd;
	}

	/// <summary>
	/// A null array, or a name with no object, is skipped rather than failing.
	/// </summary>
	private void SetVisibleObject(string[] objName, bool isVisible)
	{
		if (objName == null)
		{
			return;
		}
		for (int i = 0; i < objName.Length; i++)
		{
			MenuObjectBase menuObjectBase = GetMenuObjectBase(objName[i]);
			if (menuObjectBase != null)
			{
				menuObjectBase.SetVisible(isVisible);
			}
		}
	}

	public int GetSelectTactics()
	{
		return m_selectTactics;
	}

	private int m_Cursor;

	/// <summary>
	/// Number of filled rows, which is also the index SetTactics fills next.
	/// </summary>
	private int m_tacticsMax;

	private int[] m_tacticsIds;

	private int[] m_tacticsCounts;

	private string[] m_Tactics = new string[]
	{
		"mtxt_comta_001",
		"mtxt_comta_002 1",
		"mtxt_comta_003",
		"mtxt_comta_004",
		"mtxt_comta_005",
		"mtxt_comta_006"
	};

	private string[] m_CountText = new string[]
	{
		"mtxt_cmd_1150_001",
		"mtxt_cmd_1150_002",
		"mtxt_cmd_1150_003",
		"mtxt_cmd_1150_004",
		"mtxt_cmd_1150_005",
		"mtxt_cmd_1150_006"
	};

	private string[] CountNum = new string[]
	{
		"sttxt_comstn_001",
		"sttxt_comstn_002",
		"sttxt_comstn_003",
		"sttxt_comstn_004",
		"sttxt_comstn_005",
		"sttxt_comstn_006"
	};

	private string[] m_Other = new string[]
	{
		"mtxt_cmd_1160_001",
		"mtxt_cmd_1160_002",
		"mtxt_cmd_1161_001",
		"mtxt_cmd_1161_002",
		"mtxt_cmd_1162",
		"pic_slashwh_001",
		"pic_slashwh_002"
	};

	private bool m_IsEnd;

	private int m_selectTactics = -1;

	private CVariableWindow m_Window;

	private ScrollMessage m_ScrollMessage;
}
