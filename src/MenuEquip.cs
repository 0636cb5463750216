/*
 * Shows and edits the eight equipment slots of one party member. Slots 0 to 3 are checked for
 * weapons and shields, and slots 4 to 7 for armour. m_proc holds the mode. In mode 0 the player
 * browses, changes member with L/R, or opens EQUIP_SELECT. Modes 1 and 2 are swaps inside the
 * first or second half of the slots. In those modes m_currentTouchList and m_koteiFlagTable hold
 * only four entries and m_select is relative to that half, so every index has to be converted back
 * before slots are read or written. SetEqip and SetItemInfo redraw the slot list and the detail
 * panel after each change.
 */
using System;
using DataStruct;
using DataStruct.Item;
using UnityEngine;

internal class MenuEquip : MenuBase
{
	private const int EQUIP_NUM = 8;

	private MenuSub m_prevMenu;

	private int m_proc;

	private int m_select;

	private int m_cangeSelect;

	private int m_partyNum;

	private bool[] m_koteiFlagTable;

	private int[] m_equipTable = new int[8];

	public MenuEquip(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "mainmenu0402";
		// The previous menu must be a MenuSub; its selection gives the party index to show, and
		// the index is written back to it on leaving.
		m_prevMenu = (MenuSub)m_menuManager.GetPrevMenu(1);
		m_select = 0;
		m_proc = 0;
		m_partyNum = m_prevMenu.GetSelect();
		SetTouchList();
	}

	protected override void Initialize()
	{
		MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_cmd_455");
		MenuObjectFont menuObjectFont2 = GetMenuObjectFont("sttxt_kogeki_R");
		MenuObjectFont menuObjectFont3 = new MenuObjectFont("mtxt_cmd_n_002", menuObjectFont.rect, string.Empty);
		MenuObjectFont menuObjectFont4 = new MenuObjectFont("sttxt_n_002", menuObjectFont2.rect, string.Empty);
		MenuObjectFont menuObjectFont5 = new MenuObjectFont("mtxt_cmd_n_003", menuObjectFont.rect, string.Empty);
		MenuObjectFont menuObjectFont6 = new MenuObjectFont("sttxt_n_003", menuObjectFont2.rect, string.Empty);
		// The cloned label and value pair is placed 197 units to the right of the originals and
		// keeps the same gap between label and value.
		float num = menuObjectFont.position.x + 197f;
		float y = menuObjectFont.position.y;
		menuObjectFont3.SetPosition(num, y);
		num += menuObjectFont2.position.x - menuObjectFont.position.x;
		menuObjectFont4.SetPosition(num, y);
		menuObjectFont4.SetBasePoint(BasePointType.RIGHT);
		menuObjectFont6.SetBasePoint(BasePointType.RIGHT);
		m_menuWindow.AddMenuObject(menuObjectFont3);
		m_menuWindow.AddMenuObject(menuObjectFont4);
		m_menuWindow.AddMenuObject(menuObjectFont5);
		m_menuWindow.AddMenuObject(menuObjectFont6);
		int partyCharaId = MenuManager.GetPartyCharaId(m_partyNum);
		PlayerWork playerWork = GameCore.m_playerWork[partyCharaId];
		// Starts from _strength, takes off the hosi_param and buki_param column-1 values picked by
		// _destiny_star and _strong_point, adds buki_param row 8, then adds each armour's strength
		// bonus. Both indexes are 1-based, so a value of 0 would read index -1. Example: 50 - 5 -
		// 3 + 4 + (2 + 1) = 49.
		int num2 = playerWork._strength;
		num2 -= PlayerCleate.hosi_param[playerWork._destiny_star - 1][1];
		num2 -= PlayerCleate.buki_param[playerWork._strong_point - 1][1];
		num2 += PlayerCleate.buki_param[8][1];
		for (int i = 0; i < 4; i++)
		{
			int charaEquipId = MenuManager.GetCharaEquipId(partyCharaId, i + 4);
			Nullable<item_armor_data> nullable = DataTable.search_armor(charaEquipId);
			if (nullable.HasValue)
			{
				num2 += nullable.Value._bonus_strength;
			}
		}
		BattleWork.bunshin_reference_value = num2;
		m_menuManager.SetSign("pic_n_009", MenuSign.SIGN_ID.EQUIP);
		SetEqip();
		SetItemInfo();
		m_menuManager.SetCursorSpace(40f);
		SetSelectObject(m_currentTouchList[m_select], true);
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.CHANGE, MenuButton.BUTTON_TYPE.RETURN);
	}

	protected override void Update()
	{
		string buttonNameTouchUp = InputManager.get_button_name_touch_up(0);
		if (buttonNameTouchUp.Length > 0)
		{
			Debug.Log((object)buttonNameTouchUp);
			switch (buttonNameTouchUp)
			{
			case "btn_R_btn":
				RBtn();
				break;
			case "btn_L_btn":
				LBtn();
				break;
			case "btn_center":
				Change();
				break;
			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
				break;
			default:
				// A touch that CursorTouch reports as true acts like confirm; otherwise the detail
				// panel is refreshed for the new cursor position.
				if (CursorTouch(ref m_select, m_currentTouchList, buttonNameTouchUp))
				{
					Decision();
					break;
				}
				SetItemInfo();
				SEselect();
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
		case 128:
			Change();
			break;
		case 32:
			Cancel();
			break;
		case 64:
			Close();
			break;
		case 512:
			LBtn();
			break;
		case 256:
			RBtn();
			break;
		default:
			// The lock table is null in mode 0 and holds four entries during a swap.
			if (CursorInputVertical(ref m_select, menuInput, 4, m_currentTouchList.Length, true, m_koteiFlagTable))
			{
				SEselect();
				SetItemInfo();
				MenuObject selectObject = m_menuWindow.GetMenuObject<MenuObject>(m_currentTouchList[m_select]);
				SetSelectObject(selectObject, true);
			}
			break;
		}
	}

	private void SetTouchList()
	{
		m_currentTouchList = new string[8]
		{
			"mtxt_itm_n_001",
			"mtxt_itm_n_002",
			"mtxt_itm_n_003",
			"mtxt_itm_n_004",
			"mtxt_itm_n_005",
			"mtxt_itm_n_006",
			"mtxt_itm_n_007",
			"mtxt_itm_n_008"
		};
	}

	private void SetEqip()
	{
		int partyCharaId = MenuManager.GetPartyCharaId(m_partyNum);
		for (int i = 0; i < 8; i++)
		{
			m_equipTable[i] = -1;
			// Each entry of m_equipTable is reset to -1 first, so an empty slot stays -1 and
			// SetItemInfo shows zero stats for it.
			SetItem(i);
		}
		SetCharaIconAndName(m_partyNum, 1);
		GetMenuObjectFont("sttxt_boumax_R").SetStatusOptionId(partyCharaId);
		GetMenuObjectFont("sttxt_mabomax_R").SetStatusOptionId(partyCharaId);
	}

	private void SetItem(int idx)
	{
		// Slot index 0 becomes "001", which matches the object names "mtxt_itm_n_001" through
		// "008".
		string id = (idx + 1).ToString("000");
		MenuObjectFont menuObject = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_itm_n_" + id);
		MenuObjectTexture menuObject2 = m_menuWindow.GetMenuObject<MenuObjectTexture>("pic_n_" + id);
		MenuObjectTexture menuObject3 = m_menuWindow.GetMenuObject<MenuObjectTexture>("pic_curkotei_" + id);
		int partyCharaEquipId = MenuManager.GetPartyCharaEquipId(m_partyNum, idx);
		if (partyCharaEquipId >= 0)
		{
			m_equipTable[idx] = partyCharaEquipId;
			menuObject2.ChangeTexture(MenuManager.GetItemIconPath(partyCharaEquipId));
			// Item text rows are 1-based while item ids start at 0. An empty slot shows CMD row 39
			// instead and hides its icon.
			menuObject.SetMenuListText(MenuSheetType.ITEM, partyCharaEquipId + 1);
			menuObject2.SetVisible(true);
		}
		else
		{
			menuObject.SetMenuListText(MenuSheetType.CMD, 39);
			menuObject2.SetVisible(false);
		}
		if (IsKotei(idx))
		{
			menuObject.SetColor(3);
		}
		else
		{
			menuObject.SetColor(0);
		}
		int partyCharaId = MenuManager.GetPartyCharaId(m_partyNum);
		// For character id 4, slot 0 always shows the lock marker and a fixed icon, even when the
		// slot is empty.
		if (partyCharaId == 4 && idx == 0)
		{
			menuObject3.SetVisible(true);
			menuObject2.SetVisible(true);
			menuObject2.ChangeTexture("menu/menu/item_26.png");
		}
		else
		{
			menuObject3.SetVisible(false);
		}
	}

	private void SetItemInfo()
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		// In mode 2 the cursor index is relative to the second half, so 4 is added back. Example:
		// m_select 1 in mode 2 reads slot 5.
		int num4 = m_equipTable[(m_proc == 2 && m_select < 4) ? (m_select + 4) : m_select];
		if (num4 >= 0)
		{
			MenuManager.GetWeaponATK(num4, out num);
			MenuManager.GetArmorDEF(num4, out num2, out num3);
			MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_cmd_455");
			MenuObjectFont menuObjectFont2 = GetMenuObjectFont("sttxt_kogeki_R");
			float x = menuObjectFont.position.x;
			float y = menuObjectFont.position.y;
			float num5 = menuObjectFont2.position.x - x;
			int itemTypeItemId = MenuManager.GetItemTypeItemId(num4);
			// The label's x position depends on the language and the item type. Types 3 (language
			// 0) or 1 and 3 (other languages) use a wider offset, and the value label moves with
			// it to keep the same gap.
			x = ((GameCore.m_userProfile.language == 0) ? ((itemTypeItemId != 3) ? (-192.8812f) : (-222.46f)) : ((itemTypeItemId != 1 && itemTypeItemId != 3) ? (-192.8812f) : (-249.86f)));
			menuObjectFont.SetPosition(x, y);
			menuObjectFont2.SetPosition(x + num5, y);
		}
		GetMenuObjectFont("sttxt_kogeki_R").SetText(num.ToString());
		GetMenuObjectFont("sttxt_bougyo_R").SetText(num2.ToString());
		GetMenuObjectFont("sttxt_magibo_R").SetText(num3.ToString());
		string[] aObjectName = new string[9] { "mtxt_cmd_455", "sttxt_kogeki_R", "mtxt_cmd_n_002", "sttxt_n_002", "mtxt_cmd_n_003", "sttxt_n_003", "mtxt_n_001", "mtxt_n_002", "mtxt_n_003" };
		MenuManager.SetItemExplain(m_menuWindow, num4, aObjectName);
	}

	private bool IsKotei(int equipIdx)
	{
		int partyCharaId = MenuManager.GetPartyCharaId(m_partyNum);
		int charaEquipId = MenuManager.GetCharaEquipId(partyCharaId, equipIdx);
		// For slots 0 to 3 the weapon table is checked before the shield table, and the first
		// match decides. Slots 4 to 7 use the armour table only. An id found in neither gives
		// false.
		if (equipIdx < 4)
		{
			item_weapon_data item_weapon_data = DataTable.search_weapon(charaEquipId);
			if (item_weapon_data != null)
			{
				return item_weapon_data._cannot_take_off_flag;
			}
			item_shield_data item_shield_data = DataTable.search_shield(charaEquipId);
			if (item_shield_data != null)
			{
				return item_shield_data._cannot_take_off_flag;
			}
		}
		else
		{
			Nullable<item_armor_data> nullable = DataTable.search_armor(charaEquipId);
			if (nullable.HasValue)
			{
				return nullable.Value._cannot_take_off_flag;
			}
		}
		return false;
	}

	private void LBtn()
	{
		// Switching party member works only in mode 0, so a swap in progress can't cross over to
		// another character.
		if (m_proc == 0)
		{
			SEselect();
			m_partyNum = m_menuManager.PrevPartyNum(m_partyNum);
			SetEqip();
			SetItemInfo();
		}
	}

	private void RBtn()
	{
		if (m_proc == 0)
		{
			SEselect();
			m_partyNum = m_menuManager.NextPartyNum(m_partyNum);
			SetEqip();
			SetItemInfo();
		}
	}

	private void Decision()
	{
		if (m_proc == 0)
		{
			// A locked slot plays the buzzer and stays on this menu.
			if (IsKotei(m_select))
			{
				SEbuzzer();
				return;
			}
			SEkettei2();
			m_prevMenu.SetSelect(m_partyNum);
			m_menuManager.NextMenu(MENU_ID.EQUIP_SELECT);
		}
		else
		{
			// In a swap mode, confirming finishes the swap.
			Change();
		}
	}

	private void Change()
	{
		if (m_proc == 0)
		{
			int partyCharaId = MenuManager.GetPartyCharaId(m_partyNum);
			// The slot must be free to move; slot 0 of character id 4 is also refused.
			if (IsKotei(m_select) || (partyCharaId == 4 && m_select == 0))
			{
				SEbuzzer();
				return;
			}
			SEkettei2();
			m_cursorObj.SetSpace(40f, 1);
			m_cursorObj.SetCursor(GetMenuObject(m_currentTouchList[m_select]), 1);
			string[] array = new string[4];
			bool[] array2 = new bool[4];
			// The new touch list covers only the half that holds the cursor. In mode 2, m_select
			// is shifted into 0 to 3 so that it indexes that four-entry list.
			if (m_select < 4)
			{
				m_proc = 1;
				for (int i = 0; i < 4; i++)
				{
					array[i] = m_currentTouchList[i];
					array2[i] = IsKotei(i);
				}
				if (partyCharaId == 4)
				{
					array2[0] = true;
				}
			}
			else
			{
				m_proc = 2;
				m_select -= 4;
				for (int j = 0; j < 4; j++)
				{
					array[j] = m_currentTouchList[j + 4];
					array2[j] = IsKotei(j + 4);
				}
			}
			for (int k = 0; k < 4; k++)
			{
				if (array2[k])
				{
					// Locked slots get an empty name so that they can't be touched as a swap
					// target.
					array[k] = string.Empty;
				}
			}
			m_currentTouchList = array;
			m_koteiFlagTable = array2;
			RegisterTouch();
			// Remembers the source slot of the swap, relative to its half like m_select.
			m_cangeSelect = m_select;
			SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.OK);
			SetArrowState(false, true);
		}
		else
		{
			if (m_proc == 2)
			{
				// Both indexes are made absolute again before use. Example: source 1 and target 3
				// in mode 2 become slots 5 and 7.
				m_select += 4;
				m_cangeSelect += 4;
			}
			if (m_cangeSelect != m_select)
			{
				SEkettei3();
				int item = MenuManager.GetPartyCharaEquipId(m_partyNum, m_cangeSelect);
				// The source item is equipped in the target slot, and the value
				// EquipPartyCharaItem returns is then equipped in the source slot.
				item = MenuManager.EquipPartyCharaItem(m_partyNum, m_select, item);
				MenuManager.EquipPartyCharaItem(m_partyNum, m_cangeSelect, item);
			}
			else
			{
				SEcancel();
			}
			// Puts back the full eight-slot list and clears the lock table before redrawing, and
			// only then returns to mode 0.
			SetTouchList();
			m_koteiFlagTable = null;
			RegisterTouch();
			SetEqip();
			SetItemInfo();
			m_cursorObj.SetCursor(null, 1);
			SetMenuButton(MenuButton.BUTTON_ID.CENTER, MenuButton.BUTTON_TYPE.CHANGE);
			SetArrowState(true, true);
			m_proc = 0;
		}
	}

	private void Close()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}

	private void Cancel()
	{
		if (m_proc == 0)
		{
			SEcancel();
			m_prevMenu.SetSelect(m_partyNum);
			m_menuManager.PrevMenu();
			return;
		}
		// Setting the target equal to the source makes Change play the cancel sound and leave the
		// slots as they were, which ends the swap.
		m_select = m_cangeSelect;
		SetSelectObject(m_currentTouchList[m_select], true);
		Change();
	}

	/// <summary>
	/// Returns the cursor index. During a swap it is relative to the current half (0 to 3).
	/// </summary>
	public int GetEquipIdx()
	{
		return m_select;
	}
}
