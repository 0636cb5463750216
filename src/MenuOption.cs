/*
 * Runs an options screen of five rows, each offering two choices side by side in the window
 * layout. m_item maps each row to an OptionItem, m_select tracks the current row and m_select2
 * holds each row's current choice, seeded from flags in GameCore.m_partyWork and
 * GameCore.m_commonWork. Left/right input or a touch changes a row's choice, and Cursor writes it
 * straight back into those work objects. Decision acts only on the OTHER and TITLE rows, which
 * open other menus, and each way out of the screen calls CommonWorkSaveLoad.Write first.
 */
using UnityEngine;
using Rewired;

internal class MenuOption : MenuBase
{
	private const int OPTION_MAX = 5;
	/// <summary>
	/// Values double as indexes into m_isXboxNot, so that array's seven entries must follow this
	/// enum order.
	/// </summary>
	private enum OptionItem
	{
		DASH,
		BATTLE_SPEED,
		INDICATOR,
		D_BUTTON,
		MOUSE_BUTTON,
		OTHER,
		TITLE
	}
	private int m_select;
	/// <summary>
	/// Indexed by row, not by OptionItem; row i's two choices are m_currentTouchList[i * 2] and m_currentTouchList[i * 2 + 1].
	/// </summary>
	private int[] m_select2;
	/// <summary>
	/// Rows on screen, top to bottom; INDICATOR and D_BUTTON have handling below but no row here.
	/// Its length, 5, sets how many rows SetPage fills, how far the cursor moves and the size of
	/// m_select2.
	/// </summary>
	private MenuOption.OptionItem[] m_item = new MenuOption.OptionItem[]
	{
		MenuOption.OptionItem.DASH,
		MenuOption.OptionItem.BATTLE_SPEED,
		MenuOption.OptionItem.MOUSE_BUTTON,
		MenuOption.OptionItem.OTHER,
		MenuOption.OptionItem.TITLE
	};
	/// <summary>
	/// Indexed by (int)OptionItem, not by row; true marks INDICATOR and MOUSE_BUTTON, whose choices
	/// on Xbox One are drawn in colour 2, never always-flash and are never written by Cursor.
	/// </summary>
	private bool[] m_isXboxNot;
	public MenuOption(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "config_a2";
		this.m_select = 0;
		// Each row starts on the choice matching its stored setting, as GetItemSelect reads it.
		this.m_select2 = new int[this.m_item.Length];
		PartyWork partyWork = GameCore.m_partyWork;

		for (int i = 0; i < this.m_item.Length; i++)
		{
			this.m_select2[i] = this.GetItemSelect(this.m_item[i]);
		}
		// Two font names per row in m_item order: row i uses mtxt_cmd_n_(3i+2) and (3i+3), the
		// same objects SetPage fills, so row 2 gives 008 and 009.
		this.m_currentTouchList = new string[]
		{
			"mtxt_cmd_n_002",
			"mtxt_cmd_n_003",
			"mtxt_cmd_n_005",
			"mtxt_cmd_n_006",
			"mtxt_cmd_n_008",
			"mtxt_cmd_n_009",
			"mtxt_cmd_n_011",
			"mtxt_cmd_n_012",
			"mtxt_cmd_n_014",
			"mtxt_cmd_n_015",
		};
		this.m_isXboxNot = new bool[]
		{
			false,
			false,
			true,
			false,
			true,
			false,
			false
		};
		this.m_isAutoCursor = false;
	}
	protected override void Initialize()
	{
		MenuObject menuObject = base.GetMenuObject("mtxt_cmd_1422");
		MenuObject menuObject2 = base.GetMenuObject("mtxt_cmd_n_001");
		// The help-text object takes the size of mtxt_cmd_n_001's rect and a fixed position;
		// SetExplain writes into it later.
		menuObject.ReCreateMeshRect(menuObject2.rect);
		menuObject.SetPosition(-202.4f, -109f);
		base.m_menuManager.ChangeWall(1);
		base.m_menuManager.SetSign("pic_n", MenuSign.SIGN_ID.OPTION, MenuSign.Point.NO_CANGE);
		// SetPage fills every row's text and registers the always-flash rows, then the cursor and
		// help text are set for the starting row.
		this.SetPage();
		this.SetSelectObject(this.m_select);
		this.SetExplain();
		// On Xbox One the flash is hidden when the starting row's item is marked in m_isXboxNot.
		if (GameMain.isXboxOne)
		{
			if (this.m_isXboxNot[(int)this.m_item[this.m_select]])
			{
				this.m_flashText.SetVisible(false);
			}
			else
			{
				this.m_flashText.SetVisible(true);
			}
		}

		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
	}
	protected override void Update()
	{
		// Touch release is checked first; when a touch name is present, key input is not read on
		// that frame.
		string touchName = InputManager.get_button_name_touch_up(0);
		if (touchName.Length > 0)
		{
			switch (touchName)
			{
			case "btn_left":
				this.Close();
				return;
			case "btn_right":
				this.Cancel();
				return;
			default:
				this.Touch(touchName);
				return;
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				// 16 confirms, 32 goes back, 64 leaves the whole menu, 4 and 8 flip the current
				// row's choice, and any other positive value goes to vertical cursor movement with
				// step 1 over m_item.Length rows.
				switch (menuInput)
				{
				case 16:
					this.Decision();
					return;
				case 32:
					this.Cancel();
					return;
				case 64:
					this.Close();
					return;
				case 4:
				case 8:
					//左右入力
					this.m_select2[this.m_select] = (this.m_select2[this.m_select] ^ 1) % 2;
					this.Cursor(this.m_select);
					this.FlashObj();
					return;
				default:
					if (this.CursorInput(ref this.m_select, menuInput, 1, this.m_item.Length, null))
					{
						this.Cursor(this.m_select);
						this.FlashObj();
					}
					return;
				}
			}
			return;
		}
	}
	/// <summary>
	/// On Xbox One, clears the flash on the current row when its item is disabled there, so none of
	/// its choices flash.
	/// </summary>
	private void FlashObj()
	{
		if (GameMain.isXboxOne && this.m_isXboxNot[(int)this.m_item[this.m_select]])
		{
			this.m_flashText.Clear(this.m_select);
		}
	}
	private void Touch(string touchName)
	{
		// Touch works on the flat m_currentTouchList index: row 1 with choice 1 gives 3, and 3 / 2 and 3 % 2
		// bring back row 1, choice 1.
		int num = this.m_select * 2 + this.m_select2[this.m_select];
		// A true result from CursorTouch runs Decision on the current row without decoding num;
		// otherwise num is the flat index of the touched choice and is split back into row and
		// choice.
		if (this.CursorTouch(ref num, this.m_currentTouchList, touchName))
		{
			this.Decision();
			return;
		}
		this.m_select = num / 2;
		this.m_select2[this.m_select] = num % 2;
		this.Cursor(this.m_select);
		this.FlashObj();
	}
	/// <summary>
	/// Moves the highlight to row cursor, resyncs every other row with its stored setting, then
	/// stores the current row's choice. The resync is why OTHER and TITLE snap back to their fixed
	/// defaults when the cursor leaves them, while the row being edited keeps its toggled value.
	/// </summary>
	private void Cursor(int cursor)
	{
		this.SEselect();
		this.SetSelectObject(cursor);
		PartyWork partyWork = GameCore.m_partyWork;
		CommonWork commonWork = GameCore.m_commonWork;
		for (int i = 0; i < this.m_item.Length; i++)
		{
			if (i != this.m_select)
			{
				this.m_select2[i] = this.GetItemSelect(this.m_item[i]);
			}
		}
		// Rows that are not always-flash, meaning OTHER, TITLE and Xbox-disabled items, lose their
		// flash once the cursor is on another row.
		for (int j = 0; j < this.m_item.Length; j++)
		{
			if (j != this.m_select)
			{
				if (!this.IsAlwaysFlashText(this.m_item[j]))
				{
					this.m_flashText.Clear(j);
				}
			}
		}
		// Xbox-disabled items return before the switch, so only the help text changes and their
		// setting is left as stored.
		if (GameMain.isXboxOne && this.m_isXboxNot[(int)this.m_item[this.m_select]])
		{
			this.SetExplain();
			return;
		}
		// Choice 1 turns DASH and BATTLE_SPEED on, while INDICATOR and D_BUTTON become true on
		// choice 0; GetItemSelect uses the same mapping in reverse, so reading and writing back
		// leaves a flag unchanged. OTHER and TITLE store nothing.
		switch (this.m_item[cursor])
		{
		case MenuOption.OptionItem.DASH:
			partyWork._dash_flag = (this.m_select2[cursor] == 1);
			break;
		case MenuOption.OptionItem.BATTLE_SPEED:
			partyWork._battle_mess_defa_speed_flag = (this.m_select2[cursor] == 1);
			break;
		case MenuOption.OptionItem.INDICATOR:
			partyWork._indicator_flag = (this.m_select2[cursor] == 0);
			break;
		case MenuOption.OptionItem.D_BUTTON:
			partyWork._D_button_Left_flag = (this.m_select2[cursor] == 0);
			break;
		case MenuOption.OptionItem.MOUSE_BUTTON:
			// Choice 0 stores byte 0 and choice 1 stores 1, and the button bar is rebuilt right
			// after.
			commonWork._touch_button = (byte)((this.m_select2[cursor] == 0) ? 0 : 1);
			this.SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
			break;
		}
		this.SetExplain();
	}
	private void SetPage()
	{
		// Row i uses label mtxt_cmd_n_(3i+1), choices (3i+2) and (3i+3) and highlight
		// pic_active_(i+1), so row 1 uses 004, 005, 006 and pic_active_002; rows at or past
		// m_item.Length are hidden.
		for (int i = 0; i < 5; i++)
		{
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_cmd_n_" + (i * 3 + 1).ToString("000"));
			MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("mtxt_cmd_n_" + (i * 3 + 2).ToString("000"));
			MenuObjectFont menuObjectFont3 = base.GetMenuObjectFont("mtxt_cmd_n_" + (i * 3 + 3).ToString("000"));
			MenuObject menuObject = base.GetMenuObject("pic_active_" + (i + 1).ToString("000"));
			if (i >= this.m_item.Length)
			{
				menuObjectFont.SetVisible(false);
				menuObjectFont2.SetVisible(false);
				menuObjectFont3.SetVisible(false);
				menuObject.SetVisible(false);
			}
			else
			{
				switch (this.m_item[i])
				{
				case MenuOption.OptionItem.DASH:
					menuObjectFont.SetMenuListText(MenuSheetType.CMD, 731);
					menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 740);
					menuObjectFont3.SetMenuListText(MenuSheetType.CMD, 741);
					break;
				case MenuOption.OptionItem.BATTLE_SPEED:
					menuObjectFont.SetMenuListText(MenuSheetType.CMD, 732);
					menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 742);
					menuObjectFont3.SetMenuListText(MenuSheetType.CMD, 743);
					break;
				case MenuOption.OptionItem.INDICATOR:
					menuObjectFont.SetMenuListText(MenuSheetType.CMD, 733);
					menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 744);
					menuObjectFont3.SetMenuListText(MenuSheetType.CMD, 745);
					break;
				case MenuOption.OptionItem.D_BUTTON:
					menuObjectFont.SetMenuListText(MenuSheetType.CMD, 734);
					menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 747);
					menuObjectFont3.SetMenuListText(MenuSheetType.CMD, 746);
					break;
				case MenuOption.OptionItem.MOUSE_BUTTON:
					menuObjectFont.SetMenuListText(MenuSheetType.CMD, 1254);
					menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 1255);
					menuObjectFont3.SetMenuListText(MenuSheetType.CMD, 1256);
					break;
				case MenuOption.OptionItem.OTHER:
					menuObjectFont.SetMenuListText(MenuSheetType.CMD, 1423);
					menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 1420);
					menuObjectFont3.SetMenuListText(MenuSheetType.CMD, 1421);
					// With profile language 1, the first OTHER choice is scaled to 0.8 and
					// re-centred from its old left edge using the width read after SetScale:
					// position 100 and width 60 give a left edge of 70, and a width of 48
					// afterwards gives x = 70 + 24 = 94.
					if (GameCore.m_userProfile.language == 1)
					{
						float x = menuObjectFont2.position.x - menuObjectFont2.width * 0.5f;
						float y = menuObjectFont2.position.y;
						menuObjectFont2.SetScale(0.8f);
						x = (x += menuObjectFont2.width * 0.5f);
						menuObjectFont2.SetPosition(x, y);
					}
					break;
				case MenuOption.OptionItem.TITLE:
					menuObjectFont.SetMenuListText(MenuSheetType.CMD, 735);
					menuObjectFont2.SetMenuListText(MenuSheetType.CMD, 749);
					menuObjectFont3.SetMenuListText(MenuSheetType.CMD, 748);
					break;
				}
				// Xbox-disabled items get colour 2 on both choices.
				if (GameMain.isXboxOne && this.m_isXboxNot[(int)this.m_item[i]])
				{
					menuObjectFont2.SetColor(2);
					menuObjectFont3.SetColor(2);
				}
				// Always-flash rows flash whichever choice is current, using the row number as the
				// flash slot, so each stored setting stays marked while the cursor is elsewhere.
				if (this.IsAlwaysFlashText(this.m_item[i]))
				{
					if (this.m_select2[i] == 0)
					{
						this.m_flashText.SetFlashFont(menuObjectFont2, i);
					}
					else
					{
						this.m_flashText.SetFlashFont(menuObjectFont3, i);
					}
				}
			}
		}
	}
	/// <summary>
	/// Shows help text for the current row's item in the object sized in Initialize.
	/// </summary>
	private void SetExplain()
	{
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_cmd_1422");
		switch (this.m_item[this.m_select])
		{
		case MenuOption.OptionItem.DASH:
			menuObjectFont.SetMenuListText(MenuSheetType.CMD, 1250);
			break;
		case MenuOption.OptionItem.BATTLE_SPEED:
			menuObjectFont.SetMenuListText(MenuSheetType.CMD, 756);
			break;
		case MenuOption.OptionItem.INDICATOR:
			menuObjectFont.SetMenuListText(MenuSheetType.CMD, 757);
			break;
		case MenuOption.OptionItem.D_BUTTON:
			menuObjectFont.SetMenuListText(MenuSheetType.CMD, 758);
			break;
		case MenuOption.OptionItem.MOUSE_BUTTON:
			menuObjectFont.SetMenuListText(MenuSheetType.CMD, 1257);
			break;
		case MenuOption.OptionItem.OTHER:
			menuObjectFont.SetMenuListText(MenuSheetType.CMD, 1422);
			break;
		case MenuOption.OptionItem.TITLE:
			menuObjectFont.SetMenuListText(MenuSheetType.CMD, 759);
			break;
		}
	}
	/// <summary>
	/// True for the five setting items and false for OTHER and TITLE; on Xbox One, any item marked
	/// in m_isXboxNot gives false whatever its kind.
	/// </summary>
	private bool IsAlwaysFlashText(MenuOption.OptionItem item)
	{
		bool result = false;
		if (GameMain.isXboxOne && this.m_isXboxNot[(int)item])
		{
			return false;
		}
		switch (item)
		{
		case MenuOption.OptionItem.DASH:
		case MenuOption.OptionItem.BATTLE_SPEED:
		case MenuOption.OptionItem.INDICATOR:
		case MenuOption.OptionItem.D_BUTTON:
		case MenuOption.OptionItem.MOUSE_BUTTON:
			result = true;
			break;
		}
		return result;
	}
	/// <summary>
	/// Turns a stored setting into choice 0 or 1 for a row. OTHER and TITLE have no setting and
	/// return fixed values 0 and 1, so TITLE starts on its second choice, which Decision treats as
	/// Cancel.
	/// </summary>
	private int GetItemSelect(MenuOption.OptionItem item)
	{
		int result = 0;
		PartyWork partyWork = GameCore.m_partyWork;
		CommonWork commonWork = GameCore.m_commonWork;
		switch (item)
		{
		case MenuOption.OptionItem.DASH:
		result = ((!partyWork._dash_flag) ? 0 : 1);
			break;
		case MenuOption.OptionItem.BATTLE_SPEED:
		result = ((!partyWork._battle_mess_defa_speed_flag) ? 0 : 1);
			break;
		case MenuOption.OptionItem.INDICATOR:
		result = ((!partyWork._indicator_flag) ? 1 : 0);
			break;
		case MenuOption.OptionItem.D_BUTTON:
		result = ((!partyWork._D_button_Left_flag) ? 1 : 0);
			break;
		case MenuOption.OptionItem.MOUSE_BUTTON:
			result = ((commonWork._touch_button == 0) ? 0 : 1);
			break;
		case MenuOption.OptionItem.OTHER:
			result = 0;
			break;
		case MenuOption.OptionItem.TITLE:
			result = 1;
			break;
		}
		return result;
	}
	/// <summary>
	/// Puts the cursor on the current choice font of row select and flashes it in slot select.
	/// </summary>
	private void SetSelectObject(int select)
	{
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont(this.GetSelectObjectName(select));
		this.m_flashText.SetFlashFont(menuObjectFont, select);
		this.m_cursorObj.SetCursor(menuObjectFont, 0, -1);
	}
	/// <summary>
	/// Row 3 with choice 0 gives m_currentTouchList[6], mtxt_cmd_n_011.
	/// </summary>
	private string GetSelectObjectName(int select)
	{
		return this.m_currentTouchList[select * 2 + this.m_select2[select]];
	}
	private void Decision()
	{
		// Setting rows do nothing on confirm because Cursor has already stored them. OTHER opens
		// key config on choice 0 and sound on choice 1; TITLE choice 0 saves and goes to GO_TITLE,
		// and choice 1 acts like Cancel.
		switch (this.m_item[this.m_select])
		{
		case MenuOption.OptionItem.OTHER:
			//次のメニューへ
			this.SEkettei2();
			CommonWorkSaveLoad.Write();
			if (this.m_select2[this.m_select] == 0)
			{
				this.NextMenu(MENU_ID.KEY_CONFIG, false);
				return;
			}
			this.NextMenu(MENU_ID.SOUND, false);
			return;
		case MenuOption.OptionItem.TITLE:
			//次のメニューへ
			if (this.m_select2[this.m_select] == 0)
			{
				this.SEkettei2();
				CommonWorkSaveLoad.Write();
				this.NextMenu(MENU_ID.GO_TITLE, false);
				return;
			}
			this.Cancel();
			return;
		default:
			return;
		}
	}
	/// <summary>
	/// Leaves the menu system through MenuExit, unlike Cancel, which returns to the previous menu;
	/// both save first.
	/// </summary>
	private void Close()
	{
		CommonWorkSaveLoad.Write();
		this.SEclose();
		this.m_menuManager.MenuExit(true);
	}
	private void Cancel()
	{
		CommonWorkSaveLoad.Write();
		this.SEcancel();
		this.m_menuManager.PrevMenu(MENU_ID.NONE);
	}
}
