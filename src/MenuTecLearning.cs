/*
 * Shows one technique, chosen on an earlier menu, beside a party member's eight technique slots
 * and lets the player teach it. The constructor reads the party index and technique id from
 * previous menus. ChangeChara recomputes mastery, then SetChara, SetSelectTec and SetTec redraw
 * the panels; SetSelectTec also decides m_isLearning, which controls the learn and back commands.
 * Update sends touch and key input to LBtn/RBtn (switch member), Decision and Cancel. Cancel
 * writes the current member back to MenuSub before returning.
 */
using UnityEngine;

internal class MenuTecLearning : MenuBase
{
	/// <summary>
	/// Previous menu. Its selection gives the starting party index and receives the index back on
	/// close, so member switches made here carry over.
	/// </summary>
	private MenuSub m_menuSub;

	private int m_partyId;

	/// <summary>
	/// Technique offered for learning, taken from MenuTecSelect. It also selects the name text (id
	/// + 1), the icon and the cost shown.
	/// </summary>
	private int m_learningTecId;

	private bool m_isMaster;

	/// <summary>
	/// True only when SetSelectTec finds the member has neither mastered the technique nor filled
	/// all slots. It gates the cursor, both commands and Decision.
	/// </summary>
	private bool m_isLearning;

	/// <summary>
	/// When 1, the offer panel is hidden and Update returns to the previous menu after more than 45
	/// frames.
	/// </summary>
	private int m_proc;

	private int m_select;

	private int m_count;

	/// <summary>
	/// Set after a successful learn so the mastered message uses text 598 instead of 595. LBtn and
	/// RBtn clear it.
	/// </summary>
	private bool m_isLean;

	public MenuTecLearning(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "mainmenu0608";
		// Index 0 learns and index 1 backs out, matching the m_select test in Decision.
		this.m_currentTouchList = new string[]
		{
			"mtxt_cmd_749",
			"mtxt_cmd_750"
		};
		this.m_menuSub = this.m_menuManager.GetFindPrevMenu<MenuSub>(1);
		this.m_partyId = this.m_menuSub.GetSelect();
		this.m_proc = 0;
		this.m_count = 0;
		this.m_isLean = false;
		// Both previous-menu lookups are dereferenced at once, so each must find its menu.
		this.m_learningTecId = this.GetFindPrevMenu<MenuTecSelect>(1).GetSelectTecId();
	}

	protected override void Initialize()
	{
		this.m_menuManager.ChangeWall(1);
		this.m_menuManager.SetSign("pic_n_010", MenuSign.SIGN_ID.TEC, MenuSign.Point.NO_CANGE);
		string[] array = new string[]
		{
			"mtxt_mgcp_011",
			"mtxt_mgcp_012",
			"mtxt_mgcp_013",
			"mtxt_mgcp_014",
			"mtxt_mgcp_015",
			"mtxt_mgcp_017",
			"mtxt_mgcp_016",
			"mtxt_mgcp_018"
		};
		string[] array2 = new string[]
		{
			"pic_n_002",
			"pic_n_001",
			"pic_n_004",
			"pic_n_003",
			"pic_n_006",
			"pic_n_005",
			"pic_n_008",
			"pic_n_007"
		};
		// Renames the eight slot fonts in layout order so SetTec can address slot i as
		// mtxt_mgcp_(i+1). For example, array[5] (mtxt_mgcp_017) becomes mtxt_mgcp_006. Each font
		// also moves 27 units right.
		for (int i = 0; i < array.Length; i++)
		{
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont(array[i]);
			menuObjectFont.SetName("mtxt_mgcp_" + (i + 1).ToString("000"));
			Vector3 position = menuObjectFont.position;
			position.x += 27f;
			menuObjectFont.position = position;
		}
		// Same renaming for the icons: pic_n_002 becomes pic_n_001, pic_n_001 becomes pic_n_002,
		// and so on in pairs.
		for (int i = 0; i < array2.Length; i++)
		{
			MenuObjectTexture menuObjectTexture = base.GetMenuObjectTexture(array2[i]);
			menuObjectTexture.SetName("pic_n_" + (i + 1).ToString("000"));
		}
		// Hides mtxt_n_002 to mtxt_n_004. SetSelectTec shows mtxt_n_002 again for its status
		// messages, at the x of 175 set below.
		for (int i = 1; i < 4; i++)
		{
			base.GetMenuObject("mtxt_n_" + (i + 1).ToString("000")).SetVisible(false);
		}
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("mtxt_cmd_034");
		menuObjectFont2.SetMenuListMsgId(35);
		base.GetMenuObjectFont("mtxt_cmd_748").SetMenuListMsgId(593);
		base.GetMenuObjectFont("mtxt_cmd_749").SetMenuListMsgId(596);
		base.GetMenuObjectFont("mtxt_cmd_750").SetMenuListMsgId(597);
		MenuObject menuObject = base.GetMenuObject("mtxt_n_002");
		Vector3 position2 = menuObject.position;
		position2.x = 175f;
		menuObject.position = position2;
		this.ChangeChara();
		this.m_count = 0;
		base.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Update()
	{
		// Counts frames only while m_proc is 1; on the 46th such frame it hands the party index
		// back and returns.
		if (this.m_proc == 1 && ++this.m_count > 45)
		{
			this.m_menuSub.SetSelect(this.m_partyId);
			this.m_menuManager.PrevMenu(MENU_ID.NONE);
		}
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_up.Length > 0)
		{
			// Touched shoulder and return buttons are handled first and end the frame.
			switch (button_name_touch_up)
			{
			case "btn_L_btn":
				this.LBtn();
				return;
			case "btn_R_btn":
				this.RBtn();
				return;
			case "btn_right":
				this.Cancel();
				return;
			}
			// A touch that CursorTouch reports true confirms the command; otherwise only the
			// select sound plays.
			if (!this.CursorTouch(ref this.m_select, this.m_currentTouchList, button_name_touch_up))
			{
				this.SEselect();
			}
			else
			{
				this.Decision();
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				// Codes 16 and 32 confirm and cancel, and 256 and 512 switch to the next and
				// previous member. Any other code moves the two-item cursor, but only while
				// learning is allowed.
				switch (menuInput)
				{
				case 16:
					this.Decision();
					break;
				case 32:
					this.Cancel();
					break;
				case 256:
					this.RBtn();
					break;
				case 512:
					this.LBtn();
					break;
				default:
					if (this.m_isLearning && this.CursorInput(ref this.m_select, menuInput, 2, 2, null))
					{
						this.SEselect();
						this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
					}
					break;
				}
			}
		}
	}

	private void SetChara()
	{
		// The character id drives the two technique status fields, while the icon and name use the
		// party index.
		int partyCharaId = MenuManager.GetPartyCharaId(this.m_partyId);
		base.SetCharaIconAndName(this.m_partyId, 1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_waza_R").SetStatusOptionId(partyCharaId);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_wazax_R").SetStatusOptionId(partyCharaId);
	}

	private void SetSelectTec()
	{
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_mgcp_009");
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("sttxt_cost_R");
		MenuObjectTexture menuObjectTexture = base.GetMenuObjectTexture("pic_n_009");
		MenuObjectFont menuObjectFont3 = base.GetMenuObjectFont("mtxt_n_001");
		MenuObjectFont menuObjectFont4 = base.GetMenuObjectFont("mtxt_n_002");
		MenuObject menuObject = base.GetMenuObject("mtxt_cmd_532_R");
		MenuObject menuObject2 = base.GetMenuObject("mtxt_cmd_493_R");
		MenuObjectFont menuObjectFont5 = base.GetMenuObjectFont("mtxt_cmd_748");
		MenuObjectFont menuObjectFont6 = base.GetMenuObjectFont("mtxt_cmd_749");
		MenuObjectFont menuObjectFont7 = base.GetMenuObjectFont("mtxt_cmd_750");
		// Reset first so a member who cannot learn ends with the commands hidden and untouchable.
		this.m_isLearning = false;
		menuObjectFont.SetMenuListMsgId(this.m_learningTecId + 1);
		menuObjectTexture.ChangeTexture(MenuManager.GetTecArtsIconPath(this.m_learningTecId), false);
		menuObjectFont2.SetText(MenuManager.GetTecCostText(this.m_learningTecId));
		// When m_proc is 1 the whole offer panel and both status lines are hidden, and
		// m_isLearning stays false.
		if (this.m_proc == 1)
		{
			menuObjectFont.SetVisible(false);
			menuObjectTexture.SetVisible(false);
			menuObjectFont2.SetVisible(false);
			menuObject.SetVisible(false);
			menuObject2.SetVisible(false);
			menuObjectFont3.SetVisible(false);
			menuObjectFont4.SetVisible(false);
		}
		else
		{
			menuObjectFont.SetVisible(true);
			menuObjectTexture.SetVisible(true);
			menuObjectFont2.SetVisible(true);
			menuObject.SetVisible(true);
			menuObject2.SetVisible(true);
			// Check order: mastered wins over a full list of eight, and only otherwise is learning
			// allowed and the explanation shown.
			if (this.m_isMaster)
			{
				menuObjectFont4.SetColor(3);
				menuObjectFont4.SetVisible(true);
				if (this.m_isLean)
				{
					menuObjectFont4.SetMenuListText(MenuSheetType.CMD, 598);
				}
				else
				{
					menuObjectFont4.SetMenuListText(MenuSheetType.CMD, 595);
				}
				menuObjectFont3.SetVisible(false);
			}
			else if (MenuManager.GetPartyCharaTecNum(this.m_partyId) == 8)
			{
				menuObjectFont4.SetColor(3);
				menuObjectFont4.SetVisible(true);
				menuObjectFont4.SetMenuListText(MenuSheetType.CMD, 594);
				menuObjectFont3.SetVisible(false);
			}
			else
			{
				this.m_isLearning = true;
				menuObjectFont4.SetVisible(false);
				menuObjectFont3.SetVisible(true);
				menuObjectFont3.SetText(MenuManager.GetTecArtsExplain(this.m_learningTecId));
			}
		}
		// All three command fonts follow m_isLearning for visibility, but only the two touch
		// commands also toggle touch.
		menuObjectFont5.SetVisible(this.m_isLearning);
		menuObjectFont6.SetVisible(this.m_isLearning);
		menuObjectFont7.SetVisible(this.m_isLearning);
		menuObjectFont6.SetEnableTouch(this.m_isLearning);
		menuObjectFont7.SetEnableTouch(this.m_isLearning);
	}

	private void SetTec()
	{
		PartyWork partyWork = GameCore.m_partyWork;
		// Eight slots. A technique id of 0 or less marks an empty slot and hides both its name and
		// icon.
		for (int i = 0; i < 8; i++)
		{
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_mgcp_" + (i + 1).ToString("000"));
			MenuObjectTexture menuObjectTexture = base.GetMenuObjectTexture("pic_n_" + (i + 1).ToString("000"));
			int partyCharaTecId = MenuManager.GetPartyCharaTecId(this.m_partyId, i);
			if (partyCharaTecId > 0)
			{
				DataStruct.Skill.skill_player skill_player = DataTable.skill_player_table[partyCharaTecId];
				menuObjectFont.SetVisible(true);
				menuObjectTexture.SetVisible(true);
				menuObjectFont.SetMenuListMsgId(partyCharaTecId + 1);
				menuObjectTexture.ChangeTexture(MenuManager.GetTecArtsIconPath(partyCharaTecId), false);
				// The color depends on _waza_flag for that technique id: 0 when set, 3 when not.
				if (partyWork._waza_flag[partyCharaTecId])
				{
					menuObjectFont.SetColor(0);
				}
				else
				{
					menuObjectFont.SetColor(3);
				}
			}
			else
			{
				menuObjectFont.SetVisible(false);
				menuObjectTexture.SetVisible(false);
			}
		}
	}

	private void ChangeChara()
	{
		// Mastery is recomputed for each member before SetSelectTec reads it.
		this.m_isMaster = MenuManager.IsPartyCharaMasterTec(this.m_partyId, this.m_learningTecId);
		this.SetChara();
		this.SetSelectTec();
		this.SetTec();
		// The cursor resets to the learn command and is drawn only when the commands are visible.
		this.m_select = 0;
		if (this.m_isLearning)
		{
			this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
		}
	}

	private void LBtn()
	{
		this.SEselect();
		// Moves to the previous member and clears m_isLean so the just-learned message does not
		// carry over to another member.
		this.m_partyId = this.m_menuManager.PrevPartyNum(this.m_partyId);
		this.m_isLean = false;
		this.ChangeChara();
	}

	private void RBtn()
	{
		this.SEselect();
		// Same as LBtn but moves to the next member.
		this.m_partyId = this.m_menuManager.NextPartyNum(this.m_partyId);
		this.m_isLean = false;
		this.ChangeChara();
	}

	private void Decision()
	{
		if (!this.m_isLearning || this.m_proc == 1)
		{
			return;
		}
		// Select 0 teaches the technique, flashes a fade and redraws through ChangeChara, which
		// shows message 598 once the member counts as mastered. Select 1 backs out like Cancel.
		if (this.m_select == 0)
		{
			this.SEkettei1();
			MenuManager.PartyCharaLearningTec(this.m_partyId, this.m_learningTecId);
			this.m_isLean = true;
			Sys.drawFade(255, 255, 255, 150);
			this.ChangeChara();
		}
		else
		{
			this.SEcancel();
			this.m_menuSub.SetSelect(this.m_partyId);
			this.m_menuManager.PrevMenu(MENU_ID.NONE);
		}
	}

	private void Cancel()
	{
		this.SEcancel();
		// Writes the current party index back so MenuSub's cursor lands on the member last shown.
		this.m_menuSub.SetSelect(this.m_partyId);
		this.m_menuManager.PrevMenu(MENU_ID.NONE);
	}
}
