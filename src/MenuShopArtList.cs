/*
 * Lists the arts a party member can still learn for the art type picked in the preceding
 * MenuShopArtSelect, in either shop mode or STRONG_ART_BUY_LIST mode, and lets the player switch
 * member, read each art's explanation and go on to a purchase check. The constructor takes the
 * starting member from the MenuSub one level back. Initialize lays out the price text, then
 * InitShopArtList builds the product and price tables and fills up to six rows from them. Update
 * routes touch and key input, and switching member rebuilds everything. Decision and Cancel both
 * write the current member back to MenuSub before leaving.
 */
using DataStruct.Skill;
using System.Collections.Generic;
using UnityEngine;

public class MenuShopArtList : MenuBase
{
	/// <summary>
	/// Highlighted row; InitShopArtList clamps it below m_productTable.Length whenever that table
	/// is non-empty.
	/// </summary>
	private int m_select;

	/// <summary>
	/// Party slot whose character is shown; it starts from MenuSub's selection and is changed by
	/// BtnL and BtnR.
	/// </summary>
	private int m_partyIdx;

	private MenuSub m_menuSub;

	/// <summary>
	/// 0-based arts ids offered to the current member, in row order.
	/// </summary>
	private int[] m_productTable;

	/// <summary>
	/// Parallel to m_productTable in shop mode; stays empty in STRONG_ART_BUY_LIST mode.
	/// </summary>
	private int[] m_priceTable;

	public MenuShopArtList(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "shopmenu020203";
		this.m_menuSub = base.GetFindPrevMenu<MenuSub>(1);
		this.m_currentTouchList = new string[]
		{
			"mtxt_mgcp_001",
			"mtxt_mgcp_002",
			"mtxt_mgcp_003",
			"mtxt_mgcp_004",
			"mtxt_mgcp_005",
			"mtxt_mgcp_006"
		};
		for (int i = 0; i < this.m_currentTouchList.Length; i++)
		{
			this.SetTouchRectAdjust(this.m_currentTouchList[i], 0, 0, 0, 48);
		}
		this.m_select = 0;
		this.m_partyIdx = this.m_menuSub.GetSelect();
	}

	protected override void Initialize()
	{
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("sttxt_crown_007_R");
		MenuObject menuObject = base.GetMenuObject("pic_coin");
		menuObjectFont.SetBasePoint(BasePointType.LEFT);
		Vector3 position = menuObject.position;
		// Net effect of these steps: the text's x becomes x - fw/2 + cw/2 + fw/2 + cw/2 = x + cw,
		// so it moves right by exactly the coin width while its y stays the same.
		position.x = menuObjectFont.position.x - menuObjectFont.width / 2f + menuObject.width / 2f;
		menuObject.position = position;
		position.y = menuObjectFont.position.y;
		position.x += menuObjectFont.width / 2f + menuObject.width / 2f;
		menuObjectFont.position = position;
		// (i + 1) formatted to three digits hides mtxt_n_002 to mtxt_n_004, leaving mtxt_n_001 for
		// the explanation.
		for (int i = 1; i < 4; i++)
		{
			base.GetMenuObjectFont("mtxt_n_" + (i + 1).ToString("000")).SetVisible(false);
		}
		this.m_menuManager.SetSign("pic_n_007", MenuSign.SIGN_ID.BUY, MenuSign.Point.NO_CANGE);
		this.m_menuManager.SetCursorSpace(40f, 0);
		this.InitShopArtList();
		this.SetCharacter();
		// OK is offered only when there is something to buy; Decision also buzzes on an empty
		// table.
		if (this.m_productTable.Length > 0)
		{
			this.SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
		}
		else
		{
			this.SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
		}
	}

	protected override void Update()
	{
		string text = InputManager.get_button_name_touch_up(0);
		if (text.Length > 0)
		{
			switch (text)
			{
			case "btn_L_btn":
				this.BtnL();
				return;
			case "btn_R_btn":
				this.BtnR();
				return;
			case "btn_center":
				this.Decision();
				return;
			case "btn_right":
				this.Cancel();
				return;
			case "btn_left":
				this.Exit();
				return;
			default:
				// If CursorTouch returns true the touch confirms; otherwise only the explanation
				// for m_select is refreshed.
				if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, text))
				{
					this.Decision();
					return;
				}
				this.SEselect();
				this.SetExplain();
				break;
			}
			return;
		}
		int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
		if (menuInput > 0)
		{
			switch (menuInput)
			{
			case 16:
				this.Decision();
				return;
			case 32:
				this.Cancel();
				return;
			case 64:
				this.Exit();
				return;
			case 256:
				this.BtnR();
				return;
			case 512:
				this.BtnL();
				return;
			default:
				// The count passed is the product count, so key movement stays within the filled
				// rows.
				if (this.CursorInput(ref this.m_select, menuInput, 1, this.m_productTable.Length, null))
				{
					this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
					this.SEselect();
					this.SetExplain();
				}
				break;
			}
		}
	}

	private void SetProductTable()
	{
		List<int> list = new List<int>();
		List<int> list2 = new List<int>();
		int partyCharaId = MenuManager.GetPartyCharaId(this.m_partyIdx);
		if (this.m_type == MENU_ID.SHOP_ART_BUY_LIST)
		{
			// selectShopId and the stored haveType values are both 1-based, hence the two -1
			// offsets.
			ArtsShopData artsShopData = ShopData.artsShopData[ShopData.selectShopId - 1];
			int select = base.GetFindPrevMenu<MenuShopArtSelect>(1).GetSelect();
			ArtsProductData artsProductData = ShopData.artsProductData[(int)artsShopData.haveType[select] - 1];
			for (int i = 0; i < artsProductData.artsId.Length; i++)
			{
				// A slot holding 0 is empty. Ids are stored 1-based and made 0-based here, and an
				// art is listed only when GetCharaArtsId returns a negative value for this
				// character.
				if (artsProductData.artsId[i] > 0 && MenuManager.GetCharaArtsId(partyCharaId, (artsProductData.artsId[i] - 1)) < 0)
				{
					list.Add((artsProductData.artsId[i] - 1));
					list2.Add((int)artsProductData.price[i]);
				}
			}
		}
		else if (this.m_type == MENU_ID.STRONG_ART_BUY_LIST)
		{
			int selectArtsType = base.GetFindPrevMenu<MenuShopArtSelect>(1).GetSelectArtsType();
			int num = 0;
			// Each type from 9 to 12 maps to one fixed arts id. That id is offered only if the
			// character lacks it, and no price is recorded.
			if (selectArtsType == 9)
			{
				num = 176;
			}
			if (selectArtsType == 10)
			{
				num = 183;
			}
			if (selectArtsType == 11)
			{
				num = 190;
			}
			if (selectArtsType == 12)
			{
				num = 197;
			}
			if (MenuManager.GetCharaArtsId(partyCharaId, num) < 0)
			{
				list.Add(num);
			}
		}
		this.m_productTable = list.ToArray();
		this.m_priceTable = list2.ToArray();
	}

	private void SetShopArtList()
	{
		for (int i = 0; i < this.m_currentTouchList.Length; i++)
		{
			string text = (i + 1).ToString("000");
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_mgcp_" + text);
			MenuObjectTexture menuObjectTexture = base.GetMenuObjectTexture("pic_n_" + text);
			MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("mtxt_cmd_532_" + text);
			MenuObjectFont menuObjectFont3 = base.GetMenuObjectFont("sttxt_cost_" + text + "_R");
			MenuObjectFont menuObjectFont4 = base.GetMenuObjectFont("sttxt_crown_" + text + "_R");
			// Rows past the product count are hidden and made untouchable, so touches cannot land
			// on an empty row.
			bool flag = i < this.m_productTable.Length;
			menuObjectFont.SetVisible(flag);
			menuObjectFont.SetEnableTouch(flag);
			menuObjectTexture.SetVisible(flag);
			menuObjectFont2.SetVisible(flag);
			menuObjectFont3.SetVisible(flag);
			menuObjectFont4.SetVisible(flag);
			if (flag)
			{
				int num = this.m_productTable[i];
				skill_player skill_player = DataTable.skill_player_table[num];
				// Message ids are 1-based, hence num + 1.
				menuObjectFont.SetMenuListMsgId(num + 1);
				// The price label is hidden in this mode because m_priceTable is empty here.
				if (this.m_type == MENU_ID.STRONG_ART_BUY_LIST)
				{
					menuObjectFont4.SetVisible(false);
				}
				else
				{
					menuObjectFont4.SetText(this.m_priceTable[i].ToString());
				}
				menuObjectFont2.SetColor(4);
				menuObjectFont3.SetColor(4);
				menuObjectFont3.SetText(MenuManager.GetArtsCostText(num));
				menuObjectTexture.ChangeTexture(MenuManager.GetTecArtsIconPath(num), false);
			}
		}
	}

	private void SetExplain()
	{
		base.GetMenuObjectFont("mtxt_n_001").SetText(MenuManager.GetTecArtsExplain(this.m_productTable[this.m_select]));
	}

	private void InitShopArtList()
	{
		this.SetProductTable();
		this.SetShopArtList();
		if (this.m_productTable.Length > 0)
		{
			// Keeps the previous selection where possible, but pulls it back when a member switch
			// leaves fewer products.
			if (this.m_select >= this.m_productTable.Length)
			{
				this.m_select = this.m_productTable.Length - 1;
			}
			this.SetExplain();
			this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
		}
	}

	private void SetCharacter()
	{
		this.SetCharaIconAndName(this.m_partyIdx, 1);
		int partyCharaId = MenuManager.GetPartyCharaId(this.m_partyIdx);
		base.GetMenuObjectFont("sttxt_jutsux_R").SetStatusOptionId(partyCharaId);
		base.GetMenuObjectFont("sttxt_jutsu_R").SetStatusOptionId(partyCharaId);
	}

	private void BtnL()
	{
		this.SEselect();
		int selectArtsType = base.GetFindPrevMenu<MenuShopArtSelect>(1).GetSelectArtsType();
		// Steps through party slots until isLeanMagic accepts one; the loop ends only when some
		// member qualifies.
		while (true)
		{
			this.m_partyIdx = this.m_menuManager.PrevPartyNum(this.m_partyIdx);
			if (this.isLeanMagic(selectArtsType, this.m_partyIdx))
			{
				break;
			}
		}
		// Resets to the first row because the new member gets a different product list.
		this.m_select = 0;
		this.InitShopArtList();
		this.SetCharacter();
	}

	private void BtnR()
	{
		this.SEselect();
		int selectArtsType = base.GetFindPrevMenu<MenuShopArtSelect>(1).GetSelectArtsType();
		while (true)
		{
			this.m_partyIdx = this.m_menuManager.NextPartyNum(this.m_partyIdx);
			if (this.isLeanMagic(selectArtsType, this.m_partyIdx))
			{
				break;
			}
		}
		this.m_select = 0;
		this.InitShopArtList();
		this.SetCharacter();
	}

	private bool isLeanMagic(int artsType, int partyIdx)
	{
		// Reads the character at m_partyIdx, which the BtnL or BtnR loop has just set to the slot
		// being tested.
		int partyCharaId = MenuManager.GetPartyCharaId(this.m_partyIdx);
		PlayerWork playerWork = GameCore.m_playerWork[partyCharaId];
		int fixed_spell_id = playerWork._fixed_spell_id;
		// A fixed spell id of 0 accepts every type, and 7 rejects every type.
		if (fixed_spell_id == 0)
		{
			return true;
		}
		if (fixed_spell_id == 7)
		{
			return false;
		}
		// Types 13 and 14 are accepted for any fixed id other than 0 and 7.
		if (artsType == 13 || artsType == 14)
		{
			return true;
		}
		// The type must equal the id plus 8. For example, fixed id 2 accepts only type 10, which
		// is what MenuShopArtSelect's convertTable yields for raw type 2.
		return fixed_spell_id + 8 == artsType;
	}

	private void Decision()
	{
		if (this.m_productTable.Length == 0)
		{
			this.SEbuzzer();
			return;
		}
		this.SEkettei2();
		// Writing the member back makes MenuSub's selection follow a member switched to here.
		this.m_menuSub.SetSelect(this.m_partyIdx);
		if (this.m_type == MENU_ID.STRONG_ART_BUY_LIST)
		{
			this.m_menuManager.NextMenu(MENU_ID.STRONG_ART_BUY_CHECK, false);
		}
		else
		{
			this.m_menuManager.NextMenu(MENU_ID.SHOP_ART_BUY_CHECK, false);
		}
	}

	private void Cancel()
	{
		this.SEcancel();
		this.m_menuSub.SetSelect(this.m_partyIdx);
		this.PrevMenu(MENU_ID.NONE);
	}

	private void Exit()
	{
		this.SEclose();
		this.m_menuManager.MenuExit(true);
	}

	public int GetSelect()
	{
		return this.m_select;
	}

	public int GetSelectArtsId()
	{
		// Indexes without a check, so the result is meaningful only when m_productTable is
		// non-empty.
		return this.m_productTable[this.m_select];
	}

	public int GetSelectPrice()
	{
		// Filled only in SHOP_ART_BUY_LIST mode.
		return this.m_priceTable[this.m_select];
	}
}
