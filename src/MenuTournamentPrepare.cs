/*
 * Runs the pre-match preparation screen for a tournament round, where the player can start the
 * fight, reorder the party or withdraw. Initialize builds the objects and starts the characters'
 * entry animation; Update waits for it in APPWAR, then hands input to Decision, Cancel, Info and
 * the L/R keys according to m_proc. Reordering works on a working copy, m_charaNarabi, together
 * with the slot-indexed m_charas and m_charaDetails arrays. Only the start-fight choice copies
 * that order back into the party and sets the tournament state before exiting.
 */
using UnityEngine;

internal class MenuTournamentPrepare : MenuBase
{
	/// <summary>
	/// Draw priority for the characters while reordering. Swapping characters use 9005 so they stay
	/// above this during the jump.
	/// </summary>
	private const int PRIORITY_REPLACE = 9000;

	private BgMap m_bgMap;

	private MenuObjectFont[] m_menus;

	private MenuObjectFont[] m_lines;

	private MenuObjectCharacter[] m_charas;

	private CVariableWindow[] m_menuWindows;

	private CVariableWindow[] m_replaceWindows;

	/// <summary>
	/// Working party order. Slot i holds the character id shown in slot i. It is written back to
	/// the party only when the fight is started.
	/// </summary>
	private int[] m_charaNarabi;

	private int m_partyNum;

	private int m_selectIdx;

	/// <summary>
	/// Two remembered cursor positions. Index 0 is the command menu and index 1 is the character
	/// slots. Switching m_selectIdx lets each screen return to its last position.
	/// </summary>
	private int[] m_select;

	/// <summary>
	/// Slot picked first in a swap, valid while m_isChange is true.
	/// </summary>
	private int m_changeSelect;

	private bool m_isChange;

	private PROC m_proc;

	/// <summary>
	/// Screen to restore when the info view is closed.
	/// </summary>
	private PROC m_prevProc;

	private MenuFormation.FormationCharaDetails[] m_charaDetails;

	public MenuTournamentPrepare(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "mainmenu0701_tn";
		m_partyNum = MenuManager.GetPartyMemberNum();
		m_isChange = false;
		m_selectIdx = 0;
		m_select = new int[2];
		m_changeSelect = 0;
	}

	protected override void Initialize()
	{
		m_bgMap = new BgMap();
		m_bgMap.Load("map/btl_d09a");
		// Four text objects are created, but only m_menus[1..3] are selectable (see PrepareMenu).
		// Their texts come from CMD entries 900 to 903.
		m_bgMap.SetPos(m_bgMap.m_width / 2 - 6, m_bgMap.m_height / 2 + 1, 0, 0);
		MenuObject menuObject = GetMenuObject("mtxt_n_001");
		MenuObject menuObject2 = GetMenuObject("mtxt_n_002");
		MenuObject menuObject3 = GetMenuObject("mtxt_n_003");
		MenuObject menuObject4 = GetMenuObject("mtxt_n_004");
		FbxObjPlusX(menuObject, -20f);
		FbxObjPlusX(menuObject2, -20f);
		FbxObjPlusX(menuObject3, -20f);
		FbxObjPlusX(menuObject4, -20f);
		string[] array = new string[4] { "mtxt_n_001", "mtxt_n_002", "mtxt_n_003", "mtxt_n_004" };
		m_menus = new MenuObjectFont[array.Length];
		for (int i = 0; i < m_menus.Length; i++)
		{
			m_menus[i] = GetMenuObjectFont(array[i]);
			m_menus[i].SetColor(1);
			m_menus[i].SetMenuListText(MenuSheetType.CMD, 900 + i);
		}
		string[] array2 = new string[6] { "mtxt_cmd_905", "mtxt_cmd_906", "mtxt_cmd_907", "mtxt_cmd_908", "mtxt_cmd_909", "mtxt_cmd_910" };
		// Only the first m_partyNum of the six line labels are used. Characters and swap windows
		// are laid out against these labels.
		m_lines = new MenuObjectFont[m_partyNum];
		for (int j = 0; j < m_lines.Length; j++)
		{
			m_lines[j] = GetMenuObjectFont(array2[j]);
			m_lines[j].SetColor(1);
			m_lines[j].SetBasePoint(BasePointType.CENTER);
		}
		m_charas = new MenuObjectCharacter[m_partyNum];
		// A copy of all six slots, so the copy back into _narabi in Decision keeps the empty tail
		// slots empty.
		m_charaNarabi = (int[])GameCore.m_partyWork._narabi.Clone();
		for (int k = 0; k < m_charas.Length; k++)
		{
			int num = GameCore.m_partyWork._narabi[k];
			m_charaNarabi[k] = num;
			m_charas[k] = new MenuObjectCharacter(num);
			m_menuWindow.AddMenuObject(m_charas[k]);
			Vector2 position = m_lines[k].position;
			// Each character sits 130 units left of its slot's label.
			position.x -= 130f;
			m_charas[k].position = position;
			m_charas[k].SetPriority(2650);
			m_charas[k].SetFrameAnime(false);
		}
		m_charaDetails = new MenuFormation.FormationCharaDetails[m_partyNum];
		for (int l = 0; l < m_charaDetails.Length; l++)
		{
			int charaIdx = m_charaNarabi[l];
			m_charaDetails[l] = new MenuFormation.FormationCharaDetails();
			m_charaDetails[l].Initialize(charaIdx);
		}
		m_menuWindows = new CVariableWindow[2];
		for (int num2 = 0; num2 < m_menuWindows.Length; num2++)
		{
			m_menuWindows[num2] = new CVariableWindow();
			m_menuWindows[num2].Initialize();
		}
		m_menuWindows[0].SetSize(180, 64);
		m_menuWindows[0].SetPos(195, 50);
		m_menuWindows[1].SetSize(250, 136);
		m_menuWindows[1].SetPos(135, 116);
		m_replaceWindows = new CVariableWindow[m_partyNum];
		for (int m = 0; m < m_replaceWindows.Length; m++)
		{
			m_replaceWindows[m] = new CVariableWindow();
			m_replaceWindows[m].Initialize();
			m_replaceWindows[m].SetSize(180, 56);
			// Swap windows step diagonally. For m = 3 the position is x = 435 + 105 = 540 and y =
			// 76 + (int)187.5 = 263.
			m_replaceWindows[m].SetPos(435 + 35 * m, 76 + (int)(62.5f * m));
		}
		m_flashText.SetFlashColor(0f, 0f, 0f, 0);
		// Everything starts hidden except the characters, which play their entry animation while
		// m_proc is APPWAR.
		ClearScreen();
		for (int n = 0; n < m_charas.Length; n++)
		{
			m_charas[n].AppearMove();
		}
		m_proc = PROC.APPWAR;
		if (TounamentManager.round == 0)
		{
			SoundManager.PlayBGM(38);
		}
		else
		{
			SoundManager.PlayBGM(66);
		}
	}

	protected override void Release()
	{
		if (m_menuWindows != null)
		{
			CVariableWindow[] menuWindows = m_menuWindows;
			foreach (CVariableWindow cVariableWindow in menuWindows)
			{
				cVariableWindow.Release();
			}
		}
		if (m_replaceWindows != null)
		{
			CVariableWindow[] replaceWindows = m_replaceWindows;
			foreach (CVariableWindow cVariableWindow2 in replaceWindows)
			{
				cVariableWindow2.Release();
			}
		}
		m_bgMap.Term();
		m_bgMap = null;
		if (m_charaDetails != null)
		{
			MenuFormation.FormationCharaDetails[] charaDetails = m_charaDetails;
			foreach (MenuFormation.FormationCharaDetails formationCharaDetails in charaDetails)
			{
				formationCharaDetails.Term();
			}
		}
	}

	protected override void Update()
	{
		switch (m_proc)
		{
		case PROC.MENU:
		case PROC.REPLACE:
		case PROC.INFO:
		{
			string buttonName = InputManager.get_button_name_touch_up(0);
			if (buttonName.Length > 0)
			{
				switch (buttonName)
				{
				case "btn_left":
					Info();
					break;
				case "btn_right":
					Cancel();
					break;
				default:
					// A touch that CursorTouch reports as a choice is handled like the decide key;
					// any other touch on a listed button only plays the select sound.
					if (CursorTouch(ref m_select[m_selectIdx], m_currentTouchList, buttonName))
					{
						Decision();
					}
					else
					{
						SEselect();
					}
					break;
				}
			}
			else
			{
				int input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
				if (input > 0)
				{
					switch (input)
					{
					case 4:
						KeyL();
						break;
					case 8:
						KeyR();
						break;
					case 64:
						Info();
						break;
					case 16:
						Decision();
						break;
					case 32:
						Cancel();
						break;
					default:
						// Every other input code is treated as cursor movement with a step of 1,
						// within the current touch list.
						if (CursorInput(ref m_select[m_selectIdx], input, 1, m_currentTouchList.Length))
						{
							SEselect();
							SetSelectObject(m_currentTouchList[m_select[m_selectIdx]], true);
						}
						break;
					}
				}
			}
			break;
		}
		case PROC.APPWAR:
		case PROC.ANIME:
		{
			// Counts characters from the front up to the first one still animating. The state
			// advances only once all m_partyNum have finished.
			int num = 0;
			MenuObjectCharacter[] charas = m_charas;
			foreach (MenuObjectCharacter menuObjectCharacter in charas)
			{
				if (menuObjectCharacter.IsAnime())
				{
					break;
				}
				num++;
			}
			if (num != m_partyNum)
			{
				break;
			}
			if (m_proc == PROC.APPWAR)
			{
				PrepareMenu();
			}
			else
			{
				// After a swap animation, returns to reordering and restores the normal replace
				// priority, which drops the two swapped characters back from 9005.
				m_proc = PROC.REPLACE;
				SetSelectObject(m_currentTouchList[m_select[m_selectIdx]], true);
				MenuObjectCharacter[] charas2 = m_charas;
				foreach (MenuObjectCharacter menuObjectCharacter2 in charas2)
				{
					menuObjectCharacter2.SetPriority(PRIORITY_REPLACE);
				}
			}
			// Re-enables the automatic cursor, which Decision turns off while a swap animates.
			m_isAutoCursor = true;
			break;
		}
		}
	}

	protected override void Draw()
	{
		m_bgMap.Draw(true);
		CVariableWindow[] menuWindows = m_menuWindows;
		for (int i = 0; i < menuWindows.Length; i++)
		{
			menuWindows[i].Draw(false);
		}
		CVariableWindow[] replaceWindows = m_replaceWindows;
		for (int i = 0; i < replaceWindows.Length; i++)
		{
			replaceWindows[i].Draw(false);
		}
		// Character details are drawn only on the info screen.
		if (m_proc != PROC.INFO)
		{
			return;
		}
		for (int k = 0; k < m_charaDetails.Length; k++)
		{
			m_charaDetails[k].Draw();
		}
	}

	private void SetDetailsInfoPos()
	{
		for (int i = 0; i < m_charaDetails.Length; i++)
		{
			// Details follow the slot's current character object, offset by (-190, 15), so after
			// swaps they line up with the slot order.
			m_charaDetails[i].basePoint = m_charas[i].position;
			m_charaDetails[i].position = new Vector2(-190f, 15f);
		}
	}

	private void ClearScreen()
	{
		MenuObject[] menuObjects = GetMenuObjects<MenuObject>();
		SetVisibleMenuObj(menuObjects, false);
		SetVisibleWindow(m_menuWindows, false);
		SetVisibleWindow(m_replaceWindows, false);
		// GetMenuObjects also hides the characters, so they are made visible again here.
		SetVisibleMenuObj(m_charas, true);
		m_cursorObj.Clear();
	}

	private void SetVisibleMenuObj(MenuObjectBase[] m_objs, bool isVisible)
	{
		if (m_objs != null)
		{
			foreach (MenuObjectBase menuObjectBase in m_objs)
			{
				menuObjectBase.SetVisible(isVisible);
			}
		}
	}

	private void SetVisibleWindow(CVariableWindow[] windows, bool isVisible)
	{
		if (windows != null)
		{
			foreach (CVariableWindow cVariableWindow in windows)
			{
				cVariableWindow.SetVisible(isVisible);
			}
		}
	}

	private void PrepareMenu()
	{
		m_proc = PROC.MENU;
		SetVisibleMenuObj(m_menus, true);
		SetVisibleWindow(m_menuWindows, true);
		MenuObjectCharacter[] charas = m_charas;
		foreach (MenuObjectCharacter menuObjectCharacter in charas)
		{
			menuObjectCharacter.SetPriority(2650);
		}
		m_currentTouchList = new string[3];
		// The touch list skips m_menus[0]. The three entries map to Decision cases 0 (fight), 1
		// (reorder) and 2 (withdraw).
		for (int j = 0; j < m_currentTouchList.Length; j++)
		{
			m_currentTouchList[j] = m_menus[j + 1].name;
		}
		RegisterTouch();
		// m_select[0] is kept, so returning from reordering or info puts the cursor back on the
		// last menu item.
		m_selectIdx = 0;
		SetSelectObject(m_currentTouchList[m_select[m_selectIdx]], true);
		SetMenuButton(MenuButton.BUTTON_TYPE.INFO, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, false);
	}

	private void PrepareReplace()
	{
		m_proc = PROC.REPLACE;
		SetVisibleMenuObj(m_lines, true);
		SetVisibleWindow(m_replaceWindows, true);
		m_currentTouchList = new string[m_partyNum];
		for (int i = 0; i < m_charas.Length; i++)
		{
			m_currentTouchList[i] = m_charas[i].name;
			// Raises the characters above the windows while the slots are selectable.
			m_charas[i].SetPriority(PRIORITY_REPLACE);
		}
		RegisterTouch();
		m_selectIdx = 1;
		SetMenuButton(MenuButton.BUTTON_TYPE.INFO, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, false);
		SetSelectObject(m_currentTouchList[m_select[m_selectIdx]], true);
	}

	private void ReplaceChara(int a, int b)
	{
		MenuObjectCharacter first = m_charas[a];
		MenuObjectCharacter second = m_charas[b];
		m_charas[a] = second;
		m_charas[b] = first;
		// Names are swapped along with the objects, so a touch name always identifies a slot, not
		// a character. The touch list therefore keeps the same values in the same order.
		string name = first.name;
		string name2 = second.name;
		first.SetName(name2);
		second.SetName(name);
		int num = m_charaNarabi[a];
		int num2 = m_charaNarabi[b];
		m_charaNarabi[a] = num2;
		m_charaNarabi[b] = num;
		// Detail panels stay per slot and are re-pointed at the new character ids instead of being
		// swapped.
		m_charaDetails[a].SetCharaId(num2);
		m_charaDetails[b].SetCharaId(num);
		if (m_proc == PROC.REPLACE)
		{
			for (int i = 0; i < m_charas.Length; i++)
			{
				m_currentTouchList[i] = m_charas[i].name;
			}
		}
	}

	private void FuncKeyLR(int input)
	{
		if (m_proc == PROC.REPLACE)
		{
			// Converts the L/R key codes into the cursor-step codes that CursorInput takes.
			// Outside reordering these keys do nothing.
			input = ((input == 4) ? 1 : 2);
			if (CursorInput(ref m_select[m_selectIdx], input, 1, m_currentTouchList.Length))
			{
				SEselect();
				SetSelectObject(m_currentTouchList[m_select[m_selectIdx]], true);
			}
		}
	}

	private void KeyL()
	{
		FuncKeyLR(4);
	}

	private void KeyR()
	{
		FuncKeyLR(8);
	}

	private void Decision()
	{
		if (m_proc == PROC.MENU)
		{
			switch (m_select[m_selectIdx])
			{
			case 0:
			{
				SEkettei5();
				PartyWork partyWork = GameCore.m_partyWork;
				// Commits the working order to every _narabi entry, including the empty tail
				// copied at Initialize, and records the opponent in flag 173 before leaving the
				// menu.
				for (int j = 0; j < partyWork._narabi.Length; j++)
				{
					partyWork._narabi[j] = m_charaNarabi[j];
				}
				GameCore.m_scriptDrive.tournamentState = ScriptDrive.T_STATE.FIGHT;
				GameCore.m_partyWork._flag_tbl[173] = TounamentManager.GetPlayerOpponent();
				m_menuManager.MenuExit();
				break;
			}
			case 1:
				SEkettei2();
				ClearScreen();
				PrepareReplace();
				break;
			case 2:
				SEkettei2();
				// Withdrawing exits without writing m_charaNarabi back, so any reordering is
				// discarded.
				GameCore.m_scriptDrive.tournamentState = ScriptDrive.T_STATE.ABSTAINED;
				m_menuManager.MenuExit();
				break;
			}
			return;
		}
		if (m_proc != PROC.REPLACE)
		{
			return;
		}
		if (m_isChange)
		{
			// Picking the same slot twice is handled as cancelling the first pick.
			if (m_select[m_selectIdx] == m_changeSelect)
			{
				Cancel();
				return;
			}
			SEkettei5();
			int changeSelect = m_changeSelect;
			int num = m_select[m_selectIdx];
			// Each character jumps to the other's position before the arrays are swapped. This
			// makes the index swap in ReplaceChara match the new screen positions.
			m_charas[changeSelect].JumpMove((MenuObject)m_charas[num]);
			m_charas[num].JumpMove((MenuObject)m_charas[changeSelect]);
			m_charas[changeSelect].SetPriority(9005);
			m_charas[num].SetPriority(9005);
			// ReplaceChara runs while m_proc is still REPLACE, so it re-reads the touch list
			// before the state becomes ANIME.
			ReplaceChara(changeSelect, num);
			m_proc = PROC.ANIME;
			// The cursor stays on the first-picked slot index, which now holds the other
			// character.
			m_select[m_selectIdx] = m_changeSelect;
			m_menuManager.ResetCursor();
			m_isAutoCursor = false;
			m_isChange = false;
		}
		else
		{
			SEkettei2();
			m_changeSelect = m_select[m_selectIdx];
			// First pick: marks the chosen character with a second cursor and waits for the slot
			// to swap with.
			m_cursorObj.SetCursor((MenuObject)m_charas[m_select[m_selectIdx]], 1, -1);
			m_isChange = true;
		}
	}

	private void Info()
	{
		if (m_proc == PROC.INFO)
		{
			return;
		}
		SEkettei2();
		m_prevProc = m_proc;
		m_proc = PROC.INFO;
		ClearScreen();
		SetDetailsInfoPos();
		// An empty touch list leaves nothing selectable, so only return input (Cancel) leads out
		// of this view.
		m_currentTouchList = new string[0];
		SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, false);
	}

	private void Cancel()
	{
		// The cancel sound plays in every state, including the command menu, where nothing else
		// happens.
		SEcancel();
		if (m_proc == PROC.REPLACE)
		{
			if (m_isChange)
			{
				m_isChange = false;
				// Drops the pending first pick and moves the cursor back onto it.
				m_select[m_selectIdx] = m_changeSelect;
				m_menuManager.ResetCursor();
				SetSelectObject(m_currentTouchList[m_select[m_selectIdx]], true);
			}
			else
			{
				ClearScreen();
				PrepareMenu();
			}
		}
		else if (m_proc == PROC.INFO)
		{
			ClearScreen();
			// Rebuilds whichever screen was open when Info was entered.
			if (m_prevProc == PROC.MENU)
			{
				PrepareMenu();
			}
			else if (m_prevProc == PROC.REPLACE)
			{
				PrepareReplace();
			}
		}
	}

	/// <summary>
	/// APPWAR is the entry animation and ANIME is the swap animation. Update waits in both until
	/// every character stops animating.
	/// </summary>
	private enum PROC
	{
		APPWAR,
		MENU,
		REPLACE,
		ANIME,
		INFO
	}
}
