/*
 * Confirms buying or selling a quantity of the item highlighted in the preceding MenuShopItemList.
 * The constructor works out the largest allowed quantity. Initialize lays out the window, decides
 * whether the transaction is possible and chooses which price label m_objectMoney points at.
 * Update runs in two phases held in m_proc. In phase 0 it handles input: L and R cycle the
 * quantity, and SetBuySellNum refreshes the count and total. Decision then applies the money and
 * item changes and switches to phase 1, which counts down m_buySellPrevCount before returning to
 * the previous menu.
 */
using UnityEngine;

public class MenuShopItemCheck : MenuBase
{
	private int m_selectItemId;

	/// <summary>
	/// 0-based id of a second item consumed once per purchased unit, or -1 when none is needed.
	/// </summary>
	private int m_buyNeedItemId;

	/// <summary>
	/// Upper bound for m_buySellNum; the quantity cycles within 1 to this value.
	/// </summary>
	private int m_maxBuySellNum;

	private int m_buySellNum;

	private int m_select;

	/// <summary>
	/// 0 handles input; 1 waits out m_buySellPrevCount and then returns.
	/// </summary>
	private int m_proc;

	/// <summary>
	/// True only when the confirm and cancel entries are shown and usable.
	/// </summary>
	private bool m_isBuySell;

	private int m_buySellPrevCount;

	private MenuObjectFont m_objectMoney;

	public MenuShopItemCheck(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "shopmenu010202";
		this.m_currentTouchList = new string[]
		{
			"mtxt_cmd_022",
			"mtxt_cmd_170"
		};
		this.m_selectItemId = base.GetFindPrevMenu<MenuShopItemList>(1).GetSelectItemId();
		this.m_buyNeedItemId = this.GetBuyBeedItem();
		if (this.m_type == MENU_ID.SHOP_ITEM_BUY_CHECK)
		{
			int num = DataTable.item_basic_data_table[this.m_selectItemId]._price;
			int party_money = GameCore.m_partyWork._party_money;
			if (party_money >= num)
			{
				// Example: price 30 with 1000 money gives 33. If 80 are already held, the 99 limit
				// lowers this to 19. If the required item is held 5 times, it drops to 5.
				this.m_maxBuySellNum = party_money / num;
				if (this.m_maxBuySellNum > 99)
				{
					this.m_maxBuySellNum = 99;
				}
				int itemIdx = MenuManager.GetItemIdx(this.m_selectItemId);
				if (itemIdx >= 0 && GameCore.m_partyWork._party_item_kazu[itemIdx] + this.m_maxBuySellNum > 99)
				{
					this.m_maxBuySellNum = 99 - GameCore.m_partyWork._party_item_kazu[itemIdx];
				}
				if (this.m_buyNeedItemId >= 0)
				{
					int itemNum = MenuManager.GetItemNum(this.m_buyNeedItemId);
					if (itemNum > 0)
					{
						this.m_maxBuySellNum = ((this.m_maxBuySellNum <= itemNum) ? this.m_maxBuySellNum : itemNum);
					}
					else
					{
						// With none of the required item held the cap is 1, and Initialize then
						// leaves the purchase disabled.
						this.m_maxBuySellNum = 1;
					}
				}
			}
			else
			{
				// The cap is 1 when even one unit is unaffordable, and Initialize disables the
				// purchase in that case.
				this.m_maxBuySellNum = 1;
			}
		}
		else
		{
			int itemIdx2 = MenuManager.GetItemIdx(this.m_selectItemId);
			// Selling allows up to the whole held stack.
			this.m_maxBuySellNum = GameCore.m_partyWork._party_item_kazu[itemIdx2];
		}
		this.m_buySellNum = 1;
		// Starts the cursor on the second entry, so confirming without moving it does not complete
		// the transaction.
		this.m_select = 1;
		this.m_proc = 0;
		// Phase 1 countdown: starting from 15, the return happens on the 16th Update after the
		// transaction.
		this.m_buySellPrevCount = 15;
		this.m_isBuySell = false;
	}

	protected override void Initialize()
	{
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_cmd_n_001");
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("sttxt_n_001_R");
		MenuObjectFont menuObjectFont3 = base.GetMenuObjectFont("mtxt_cmd_793");
		MenuObjectFont menuObjectFont4 = base.GetMenuObjectFont("sttxt_sobisu_R");
		MenuObjectFont menuObjectFont5 = base.GetMenuObjectFont("sttxt_motisu_R");
		MenuObjectFont menuObjectFont6 = base.GetMenuObjectFont("mtxt_cmd_051_001");
		MenuObjectFont menuObjectFont7 = base.GetMenuObjectFont("mtxt_cmd_051_002");
		// Three extra font objects are built from the rects of existing ones and are added to the
		// window below.
		MenuObjectFont menuObjectFont8 = new MenuObjectFont("mtxt_cmd_n_004", menuObjectFont.rect, string.Empty);
		MenuObjectFont menuObjectFont9 = new MenuObjectFont("sttxt_n_003_R", menuObjectFont2.rect, string.Empty);
		MenuObjectFont menuObjectFont10 = new MenuObjectFont("mtxt_cmd_810", menuObjectFont3.rect, string.Empty);
		base.GetMenuObject("pic_slashbk").SetVisible(false);
		menuObjectFont9.SetBasePoint(BasePointType.RIGHT);
		menuObjectFont10.SetMenuListText(MenuSheetType.CMD, 810);
		menuObjectFont10.position = menuObjectFont3.position;
		base.FbxObjPlusX(menuObjectFont10, -25f);
		// num keeps the horizontal gap between mtxt_cmd_793 and sttxt_sobisu_R, so both label and
		// value pairs are re-placed using that spacing.
		float num = menuObjectFont3.position.x - menuObjectFont4.position.x;
		base.FbxObjSetX(menuObjectFont4, 229.93f);
		base.FbxObjSetX(menuObjectFont10, menuObjectFont4.position.x + num - 30f);
		base.FbxObjSetX(menuObjectFont5, -39.93f);
		base.FbxObjSetX(menuObjectFont3, menuObjectFont5.position.x + num - 5f);
		this.m_menuWindow.AddMenuObject(menuObjectFont8);
		this.m_menuWindow.AddMenuObject(menuObjectFont9);
		this.m_menuWindow.AddMenuObject(menuObjectFont10);
		MenuObjectFont menuObjectFont11 = base.GetMenuObjectFont("sttxt_crown_001_R");
		MenuObject menuObject = base.GetMenuObject("pic_coin");
		menuObjectFont11.SetBasePoint(BasePointType.LEFT);
		Vector3 position = menuObject.position;
		// Same arithmetic as in MenuShopArtList: the price text moves right by exactly the coin
		// width.
		position.x = menuObjectFont11.position.x - menuObjectFont11.width / 2f + menuObject.width / 2f;
		menuObject.position = position;
		position.y = menuObjectFont11.position.y;
		position.x += menuObjectFont11.width / 2f + menuObject.width / 2f;
		menuObjectFont11.position = position;
		base.GetMenuObjectFont("sttxt_buysu").SetBasePoint(BasePointType.RIGHT);
		// With a cap of 1 the L and R buttons are hidden; BtnL and BtnR also do nothing in that
		// case.
		if (this.m_maxBuySellNum == 1)
		{
			base.GetMenuObject("btn_L_btn").SetVisible(false);
			base.GetMenuObject("btn_R_btn").SetVisible(false);
		}
		bool flag = true;
		if (this.m_type == MENU_ID.SHOP_ITEM_BUY_CHECK)
		{
			this.m_menuManager.SetSign("pic_n_003", MenuSign.SIGN_ID.BUY, MenuSign.Point.NO_CANGE);
			if (this.m_buyNeedItemId >= 0)
			{
				base.GetMenuObjectFont("mtxt_itm_n_002").SetMenuListMsgId(this.m_buyNeedItemId + 1);
				// When a material item is needed, the total goes to sttxt_crown_003_R beside that
				// item's name and icon. Otherwise sttxt_crown_002_R is used and the material
				// widgets are hidden.
				this.m_objectMoney = base.GetMenuObjectFont("sttxt_crown_003_R");
				base.GetMenuObject("sttxt_crown_002_R").SetVisible(false);
				menuObjectFont6.SetVisible(false);
				base.GetMenuObjectTexture("pic_n_002").ChangeTexture(MenuManager.GetItemIconPath(this.m_buyNeedItemId), false);
			}
			else
			{
				this.m_objectMoney = base.GetMenuObjectFont("sttxt_crown_002_R");
				base.GetMenuObject("sttxt_crown_003_R").SetVisible(false);
				menuObjectFont7.SetVisible(false);
				base.GetMenuObject("mtxt_itm_n_002").SetVisible(false);
				base.GetMenuObject("mtxt_cmd_807").SetVisible(false);
				base.GetMenuObject("pic_n_002").SetVisible(false);
			}
			// GetItemMoney gives the price of one unit here because m_buySellNum is still 1.
			if (GameCore.m_partyWork._party_money >= this.GetItemMoney())
			{
				if (this.m_buyNeedItemId < 0 || MenuManager.GetItemNum(this.m_buyNeedItemId) > 0)
				{
					this.m_isBuySell = true;
				}
				else
				{
					// The item is affordable but the required item is missing; flag false selects
					// message 842 below instead of 841.
					flag = false;
				}
			}
		}
		else
		{
			this.m_menuManager.SetSign("pic_n_003", MenuSign.SIGN_ID.SELL, MenuSign.Point.NO_CANGE);
			this.m_objectMoney = base.GetMenuObjectFont("sttxt_crown_002_R");
			base.GetMenuObject("sttxt_crown_003_R").SetVisible(false);
			menuObjectFont7.SetVisible(false);
			base.GetMenuObject("mtxt_itm_n_002").SetVisible(false);
			base.GetMenuObject("mtxt_cmd_807").SetVisible(false);
			base.GetMenuObject("pic_n_002").SetVisible(false);
			// Selling is always enabled, since the cap equals the held count.
			this.m_isBuySell = true;
		}
		if (this.m_isBuySell)
		{
			base.GetMenuObjectFont("mtxt_cmd_n_003").SetMenuListMsgId(808);
			this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
		}
		else
		{
			MenuObjectFont menuObjectFont12 = base.GetMenuObjectFont("mtxt_cmd_n_003");
			if (flag)
			{
				menuObjectFont12.SetMenuListMsgId(841);
			}
			else
			{
				menuObjectFont12.SetMenuListMsgId(842);
			}
			menuObjectFont12.SetColor(3);
			// Both choices are hidden when the transaction is not possible, and Decision then
			// returns early.
			base.GetMenuObject("mtxt_cmd_022").SetVisible(false);
			base.GetMenuObject("mtxt_cmd_170").SetVisible(false);
		}
		if (GameCore.m_userProfile.language == 1)
		{
			// When language is 1, a leading space is added to both labels.
			menuObjectFont6.SetText(" " + menuObjectFont6.GetText());
			menuObjectFont7.SetText(" " + menuObjectFont7.GetText());
		}
		this.SetItemDetails();
		this.SetBuySellNum();
		this.SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Update()
	{
		switch (this.m_proc)
		{
		case 0:
		{
			string text = InputManager.get_button_name_touch_up(0);
			if (text.Length > 0)
			{
				switch (text)
				{
				case "btn_R_btn":
					this.BtnR();
					break;
				case "btn_L_btn":
					this.BtnL();
					break;
				case "btn_right":
					this.Cancel();
					break;
				case "btn_center":
					this.Decision();
					break;
				case "btn_left":
					this.Exit();
					break;
				default:
					if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, text))
					{
						this.Decision();
					}
					else
					{
						this.SEselect();
					}
					break;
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
						this.Decision();
						break;
					case 32:
						this.Cancel();
						break;
					case 64:
						this.Exit();
						break;
					case 256:
						this.BtnR();
						break;
					case 512:
						this.BtnL();
						break;
					default:
						// The cursor moves only when the choices are visible.
						if (this.m_isBuySell && this.CursorInput(ref this.m_select, menuInput, 2, 2, null))
						{
							this.SEselect();
							this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
						}
						break;
					}
				}
			}
			break;
		}
		case 1:
			// Pre-decrement, then test: the menu returns once the counter drops below zero.
			if ((this.m_buySellPrevCount -= 1) < 0)
			{
				this.PrevMenu(MENU_ID.NONE);
			}
			break;
		}
	}

	private void SetItemDetails()
	{
		int selectItemId = this.m_selectItemId;
		int itemMotisu = this.GetItemMotisu();
		int soubiNum = this.GetSoubiNum(selectItemId);
		base.GetMenuObjectFont("mtxt_itm_n_001").SetMenuListMsgId(selectItemId + 1);
		base.GetMenuObjectTexture("pic_n_001").ChangeTexture(MenuManager.GetItemIconPath(this.m_selectItemId), false);
		base.GetMenuObjectFont("sttxt_motisu_R").SetText(itemMotisu.ToString());
		base.GetMenuObjectFont("sttxt_sobisu_R").SetText(soubiNum.ToString());
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_cmd_n_001");
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("sttxt_n_001_R");
		float x = menuObjectFont.position.x;
		float y = menuObjectFont.position.y;
		float num = menuObjectFont2.position.x - x;
		// Item type 3 moves the label further left; the value keeps its original distance from the
		// label.
		x = ((MenuManager.GetItemTypeItemId(selectItemId) != 3) ? -189.1541f : -218.7341f);
		menuObjectFont.SetPosition(x, y);
		menuObjectFont2.SetPosition(x + num, y);
		string[] itemTextNames = new string[]
		{
			"mtxt_cmd_n_001",
			"sttxt_n_001_R",
			"mtxt_cmd_n_002",
			"sttxt_n_002_R",
			"mtxt_cmd_n_004",
			"sttxt_n_003_R",
			"mtxt_n_001",
			"mtxt_n_002",
			"mtxt_n_003"
		};
		// SetItemExplain fills the named text objects with this item's details.
		MenuManager.SetItemExplain(this.m_menuWindow, selectItemId, itemTextNames);
	}

	private void SetBuySellNum()
	{
		base.GetMenuObjectFont("sttxt_buysu").SetText(this.m_buySellNum.ToString());
		this.m_objectMoney.SetText(this.GetItemMoney().ToString());
	}

	private int GetItemMotisu()
	{
		int itemIdx = MenuManager.GetItemIdx(this.m_selectItemId);
		if (itemIdx >= 0)
		{
			return GameCore.m_partyWork._party_item_kazu[itemIdx];
		}
		return 0;
	}

	private int GetSoubiNum(int itemId)
	{
		// Counts equipped copies across the 8 equipment slots of each party member.
		int partyMemberNum = MenuManager.GetPartyMemberNum();
		int result = 0;
		for (int i = 0; i < partyMemberNum; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				if (MenuManager.GetPartyCharaEquipId(i, j) == itemId)
				{
					result++;
				}
			}
		}
		return result;
	}

	private int GetBuyBeedItem()
	{
		int itemIdByStudioID = MenuManager.GetItemIdByStudioID(this.m_selectItemId);
		if (itemIdByStudioID < 0)
		{
			return -1;
		}
		// needItemId is 1-based, with 0 meaning none, so subtracting 1 yields -1 when no material
		// is needed.
		return (ShopData.itemStudioData[itemIdByStudioID].needItemId - 1);
	}

	private int GetItemMoney()
	{
		int num = DataTable.item_basic_data_table[this.m_selectItemId]._price;
		if (this.m_type == MENU_ID.SHOP_ITEM_SELL_CHECK)
		{
			// Selling halves the unit price with integer division before multiplying. For example,
			// price 75 sold 3 times gives 37 * 3 = 111.
			num /= 2;
		}
		num *= this.m_buySellNum;
		return num;
	}

	private void BtnR()
	{
		if (this.m_maxBuySellNum > 1)
		{
			this.SEselect();
			this.m_buySellNum++;
			// Wraps around: with a cap of 5, the quantity steps from 5 to 1. BtnL wraps the other
			// way, from 1 to 5.
			if (this.m_buySellNum > this.m_maxBuySellNum)
			{
				this.m_buySellNum = 1;
			}
			this.SetBuySellNum();
		}
	}

	private void BtnL()
	{
		if (this.m_maxBuySellNum > 1)
		{
			this.SEselect();
			this.m_buySellNum--;
			if (this.m_buySellNum <= 0)
			{
				this.m_buySellNum = this.m_maxBuySellNum;
			}
			this.SetBuySellNum();
		}
	}

	private void Decision()
	{
		if (!this.m_isBuySell)
		{
			return;
		}
		// m_select 0 is the confirm entry (m_currentTouchList[0]); any other entry cancels the same way as the
		// back button.
		if (this.m_select == 0)
		{
			this.SEkettei1();
			if (this.m_type == MENU_ID.SHOP_ITEM_BUY_CHECK)
			{
				// Buying charges the total, adds the items and consumes one required item per
				// unit. Selling credits the half-price total and removes the sold items.
				MenuManager.ReduceMoney(this.GetItemMoney());
				MenuManager.ItemGet(this.m_selectItemId, this.m_buySellNum);
				if (this.m_buyNeedItemId >= 0)
				{
					MenuManager.ItemDecrease(this.m_buyNeedItemId, this.m_buySellNum);
				}
			}
			else
			{
				MenuManager.IncreaseMoney(this.GetItemMoney());
				MenuManager.ItemDecrease(this.m_selectItemId, this.m_buySellNum);
			}
			// Switches to phase 1 and clears the cursor, so no input is handled before the
			// automatic return.
			this.m_proc = 1;
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_cmd_n_003");
			menuObjectFont.SetMenuListMsgId(840);
			menuObjectFont.SetColor(3);
			this.ClearSelectObject();
		}
		else
		{
			this.Cancel();
		}
	}

	private void Cancel()
	{
		this.SEcancel();
		this.m_menuManager.PrevMenu(MENU_ID.NONE);
	}

	private void Exit()
	{
		this.SEclose();
		this.m_menuManager.MenuExit(true);
	}
}
