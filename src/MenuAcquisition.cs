/// <summary>
/// Four trade menus built on MenuBase share one pattern: a constructor reads a list and the last
/// selection from TradeManager, Initialize lays out the window, Update turns touch names and key
/// codes into cursor moves, Decision or Cancel, and Release writes the selection back.
/// MenuAcquisitionFund funds one property and may instead learn a group, MenuAcquisitionFundGroup
/// picks a group, MenuAcquisitionGroup reads that picker's choice and funds every property of the
/// group, and MenuAcquisitionTactics pays a cost from TradeManager.pMoney. After a successful
/// Decision the funding and tactics menus set m_proc to 1, hide the buttons and let a set number of
/// Update calls pass before IsSelect turns true. The caller polls IsSelect, IsCancel and the
/// getters.
/// </summary>
public class MenuAcquisitionFund : MenuBase
{
	private const int LIST_SIZE = 10;
	/// <summary>
	/// Row on the visible page, 0 to 9. m_select = m_cursor + m_page * 10 indexes both
	/// m_propertyIdTable and TradeManager.pPrSelfRate.
	/// </summary>
	private int m_cursor;
	private int m_select;
	private int m_page;
	private int m_pageMax;
	/// <summary>
	/// 0 while input is accepted. Decision sets it to 1, and from then on Update only counts calls
	/// until IsSelect turns true.
	/// </summary>
	private int m_proc;
	/// <summary>
	/// Amount handed back by GetMoney. It is set only on the plain funding path and the
	/// group-learning path, so after a sale it keeps its starting 0.
	/// </summary>
	private long m_price;
	private int m_count;
	/// <summary>
	/// Number of Update calls waited after Decision: 10, or 30 when the sale message is shown so it
	/// stays up longer.
	/// </summary>
	private int m_countMax;
	private int m_groupId;
	private bool m_isSelect;
	private bool m_isCancel;
	/// <summary>
	/// Tells the caller whether Decision learned a group (m_groupId holds it) rather than funding
	/// the property.
	/// </summary>
	private bool m_isGroup;
	private int[] m_propertyIdTable;
	/// <summary>
	/// One cross texture per row. SetPage shows it on rows whose self rate is exactly 128.
	/// </summary>
	private MenuObjectTexture[] m_batsu;

	public MenuAcquisitionFund(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "trademenu0202";
		this.m_currentTouchList = new string[]{"mtxt_trdar_001", "mtxt_trdar_002", "mtxt_trdar_003", "mtxt_trdar_004", "mtxt_trdar_005", "mtxt_trdar_006", "mtxt_trdar_007", "mtxt_trdar_008", "mtxt_trdar_009", "mtxt_trdar_010"};
		this.m_propertyIdTable = TradeManager.pPrIdTable;
		this.m_select = TradeManager.selectFund;
		// Last page index for pages of 10 rows: 10 entries give 9 / 10 = 0 (one page), 11 give 10
		// / 10 = 1 (two pages).
		this.m_pageMax = (-1 + this.m_propertyIdTable.Length) / 10;
		// The saved flat index is split back into page and row, for example 23 gives page 2 and
		// cursor 3.
		this.m_page = this.m_select / 10;
		this.m_cursor = this.m_select % 10;
		this.m_proc = 0;
		this.m_price = 0L;
	}

	protected override void Initialize()
	{
		this.m_menuManager.GetMenuObject("MenuWall", false).SetVisible(true);
		MenuObject dateObject = base.GetMenuObject("mtxt_n");
		// Extra right-aligned font at a fixed spot over the date text. Decision later fills it
		// with a message when a sale happens.
		MenuObjectFont menuObjectFont = new MenuObjectFont("mtxt_n_002_R", dateObject.rect, string.Empty);
		menuObjectFont.SetPosition(195.6766f, 202.1992f);
		menuObjectFont.SetBasePoint(BasePointType.RIGHT);
		this.m_menuWindow.AddMenuObject(menuObjectFont);
		MenuObject menuObject = base.GetMenuObject("pic_coin");
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("trtxt_reqam_R");
		// Places the coin icon so its left edge meets the amount text's left edge (text centre
		// minus half its width), then moves the text right by the coin's width and anchors it on
		// the left.
		FbxObjSetX(menuObject, menuObjectFont2.position.x - menuObjectFont2.width * 0.5f + menuObject.width * 0.5f);
		FbxObjSetX(menuObjectFont2, menuObjectFont2.position.x + menuObject.width);
		menuObjectFont2.SetBasePoint(BasePointType.LEFT);
		base.GetMenuObjectFont("sttxt_page_R").SetColor(7);
		MenuObjectFont menuObjectFont3 = base.GetMenuObjectFont("sttxt_pagex_R");
		menuObjectFont3.SetColor(7);
		// The page counter is shown 1-based, so a last index of 1 displays as 2 pages.
		menuObjectFont3.SetStatusOptionId(this.m_pageMax + 1);
		base.GetMenuObjectFont("mtxt_cmd_n").SetMenuListMsgId(1090);
		// With a single page the left and right page buttons would do nothing, so they are hidden.
		if (this.m_pageMax == 0)
		{
			base.GetMenuObject("btn_R_btn").SetVisible(false);
			base.GetMenuObject("btn_L_btn").SetVisible(false);
		}
		// Builds the cross marks here because SetPage, called a few lines below, already toggles
		// them and would fail on a null array.
		this.m_batsu = new MenuObjectTexture[10];
		for (int i = 0; i < this.m_batsu.Length; i++)
		{
			this.m_batsu[i] = new MenuObjectTexture("menu/menu/batsu.png", string.Format("batsu_{0:000}", i + 1), null);
			this.m_batsu[i].SetPriority(9999);
			MenuObject menuObject2 = base.GetMenuObject("mtxt_trdar_" + (i + 1).ToString("000"));
			UnityEngine.Vector3 position = menuObject2.position;
			this.m_batsu[i].SetPosition(position.x, position.y);
			this.m_batsu[i].SetScale(0.2f);
			this.m_batsu[i].SetVisible(false);
			this.m_menuWindow.AddMenuObject(this.m_batsu[i]);
		}
		// Default wait. Decision raises it to 30 only on the sale path.
		this.m_countMax = 10;
		base.GetMenuObjectFont("mtxt_n").SetText(MenuManager.GetTradeDateText(TradeManager.date));
		base.GetMenuObjectFont("mtxt_trdar_011_C").SetMenuListText(MenuSheetType.TRD_AR, TradeManager.selectPropertyId + 1);
		this.m_isSelect = false;
		this.m_isCancel = false;
		this.SetPage();
		this.SetWindow();
		base.SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
		// The flashing text is hidden whenever the selected property's self rate is 128 or more,
		// the same test Decision uses to refuse it.
		if (TradeManager.pPrSelfRate[this.m_select] >= 128)
		{
			this.m_flashText.SetVisible(false);
		}
		else
		{
			this.m_flashText.SetVisible(true);
		}
		// For language 1 the command text is right-aligned.
		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont commandFont = base.GetMenuObjectFont("mtxt_cmd_1100");
			commandFont.SetBasePoint(BasePointType.RIGHT);
		}
		// Offers OK and RETURN. Decision later replaces them with NONE so no further choice can be
		// made while waiting.
		base.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
		TradeManager.selectFund = this.m_select;
	}

	protected override void Update()
	{
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		// Waiting phase after Decision. Input is ignored, and once m_count passes m_countMax (the
		// 11th call when it is 10) IsSelect turns true.
		if (this.m_proc == 1)
		{
			this.m_count = this.m_count + 1;
			if (this.m_count <= this.m_countMax)
			{
				return;
			}
			this.m_isSelect = true;
			return;
		}
		else
		{
			// A released touch name takes priority. Key input is read only when no touch ended
			// this frame.
			if (button_name_touch_up.Length > 0)
			{
				if (button_name_touch_up != null)
				{
					if (!(button_name_touch_up == "btn_R_btn"))
					{
						if (!(button_name_touch_up == "btn_L_btn"))
						{
							if (!(button_name_touch_up == "btn_right"))
							{
								if (!(button_name_touch_up == "btn_center"))
								{
									// Tapping a list row: when CursorTouch returns true, the touch
									// confirms the current row; otherwise the cursor moved, so the
									// selection and the amount are refreshed.
									if (base.CursorTouch(ref this.m_cursor, this.m_currentTouchList, button_name_touch_up))
									{
										this.Decision();
									}
									else
									{
										this.SEselect();
										this.m_select = this.m_cursor + this.m_page * 10;
										this.SetWindow();
									}
								}
								else
								{
									this.Decision();
								}
							}
							else
							{
								this.Cancel();
							}
						}
						else
						{
							// The page arrows feed the same codes as keys (512 for left, 256 for
							// right) into CursorInput, so touch and keys share one paging path.
							this.CursorInput(512);
						}
					}
					else
					{
						this.CursorInput(256);
					}
				}
			}
			else
			{
				// Key codes: 16 confirms, 32 cancels, and any other positive code is passed on as
				// a cursor or page move.
				int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
				if (menuInput > 0)
				{
					if (menuInput != 16)
					{
						if (menuInput != 32)
						{
							this.CursorInput(menuInput);
						}
						else
						{
							this.Cancel();
						}
					}
					else
					{
						this.Decision();
					}
				}
			}
			return;
		}
	}

	private void CursorInput(int input)
	{
		int num = this.m_page;
		// CursorInputPage moves the row and page with 10 rows per page over the table's length.
		// When it reports no move, nothing is refreshed and no sound plays.
		if (!base.CursorInputPage(ref this.m_cursor, ref this.m_page, input, 10, this.m_propertyIdTable.Length, 2, 6))
		{
			return;
		}
		this.SEselect();
		// The flat index is rebuilt after every move because the cursor and the page may both have
		// changed.
		this.m_select = this.m_cursor + this.m_page * 10;
		base.SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
		this.SetWindow();
		if (TradeManager.pPrSelfRate[this.m_select] >= 128)
		{
			this.m_flashText.SetVisible(false);
		}
		else
		{
			this.m_flashText.SetVisible(true);
		}
		// Rows are rebuilt only when the page changed. The amount and the flash text are refreshed
		// on every move.
		if (this.m_page != num)
		{
			this.SetPage();
		}
	}

	/// <summary>
	/// Fills the 10 rows of the current page from m_propertyIdTable, colours each row by its self
	/// rate, and hides the rows past the end of the table.
	/// </summary>
	private void SetPage()
	{
		base.GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(this.m_page + 1);
		for (int i = 0; i < 10; i++)
		{
			int num = i + this.m_page * 10;
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_trdar_" + (i + 1).ToString("000"));
			// Every cross is hidden first so a mark from the previous page cannot stay on a row
			// that now shows a different property.
			this.m_batsu[i].SetVisible(false);
			if (num < this.m_propertyIdTable.Length)
			{
				menuObjectFont.SetEnableTouch(true);
				menuObjectFont.SetVisible(true);
				menuObjectFont.SetMenuListMsgId(this.m_propertyIdTable[num] + 1);
				// Colour bands by self rate: exactly 128 gives a cross and colour 2, 64 to 127
				// give 3, 26 to 63 give 6, 1 to 25 give 5, and 0 gives 0.
				int num2 = TradeManager.pPrSelfRate[num];
				if (num2 == 128)
				{
					this.m_batsu[i].SetVisible(true);
					menuObjectFont.SetColor(2);
				}
				else if (num2 > 63)
				{
					menuObjectFont.SetColor(3);
				}
				else if (num2 > 25)
				{
					menuObjectFont.SetColor(6);
				}
				else if (num2 > 0)
				{
					menuObjectFont.SetColor(5);
				}
				else
				{
					menuObjectFont.SetColor(0);
				}
			}
			else
			{
				// Rows beyond the table also lose touch, so CursorTouch cannot land on an empty
				// slot.
				menuObjectFont.SetEnableTouch(false);
				menuObjectFont.SetVisible(false);
			}
		}
	}

	private void SetWindow()
	{
		MenuObjectFont amountFont = base.GetMenuObjectFont("trtxt_reqam_R");
		// Shows the anticipated fund for the selected property, but a self rate of exactly 128 is
		// shown as zero.
		long propertyFundAnticipate = TradeManager.GetPropertyFundAnticipate(this.m_propertyIdTable[this.m_select]);
		if (TradeManager.pPrSelfRate[this.m_select] == 128)
		{
			propertyFundAnticipate = 0L;
		}
		amountFont.SetText(MenuManager.GetTradeMoneyTextZero(propertyFundAnticipate, false));
	}

	private void Decision()
	{
		PartyWork partyWork = GameCore.m_partyWork;
		int num = this.m_propertyIdTable[this.m_select];
		TradeProperty tradeProperty = TradeData.property[num];
		// When TradeManager.selectPropertyId is 106, the group-learning path below is skipped and
		// the property is always funded directly.
		bool flag = TradeManager.selectPropertyId == 106;
		// Self rates of 128 or more cannot be funded: only a buzzer plays and the menu keeps
		// accepting input.
		if (TradeManager.pPrSelfRate[this.m_select] >= 128)
		{
			this.SEbuzzer();
			return;
		}
		int num2 = -1;
		byte[] groupIdCheck = tradeProperty.groupIdCheck;
		// groupIdCheck stores group ids plus one, with 0 as no group. The last entry whose group
		// is not yet set in _tr_group wins: for {0, 3, 5} with neither group learned, the result
		// is group 4.
		for (int i = 0; i < groupIdCheck.Length; i++)
		{
			int num3 = (groupIdCheck[i] - 1);
			if (num3 >= 0 && !partyWork._tr_group[num3])
			{
				num2 = num3;
			}
		}
		// A chance roll: Random.Range(0, 129) gives 0 to 128, so a groupDiscoverPoint of 64
		// succeeds on 64 of 129 values. TradeManager.DEBUG_GROUP_LEARN forces success.
		if (!flag && num2 >= 0 && (TradeManager.DEBUG_GROUP_LEARN || (int)tradeProperty.groupDiscoverPoint > UnityEngine.Random.Range(0, 129)))
		{
			this.SEkettei2();
			this.m_isGroup = true;
			TradeManager.GroupToLearn(num2);
			TradeManager.DebugMonitorSetLearnGroup(true, num2, num);
			// On this path the returned money is the group's fund, not the property's.
			this.m_price = TradeManager.GetGroupFund(true, num2, true);
			this.m_groupId = num2;
		}
		else
		{
			// The rate is read before and after PropertySelfRateAdd so that both values can be
			// reported to the debug monitor.
			int propertySelfRate = TradeManager.GetPropertySelfRate(true, num);
			// When PropertySelfRateAdd returns true, the property's asset value is paid into
			// pMoney and shown as a message in the place of the date and area texts.
			if (TradeManager.PropertySelfRateAdd(true, num))
			{
				SoundManager.PlaySE(Sound.getSeName(2, 131));
				long propertyAsset = TradeManager.GetPropertyAsset(num);
				base.GetMenuObject("mtxt_trdar_011_C").SetVisible(false);
				base.GetMenuObject("mtxt_n").SetVisible(false);
				MenuListText.SetTokusyumoji("ART_SELL", MenuManager.GetTradeMoneyTextZero(propertyAsset, false));
				base.GetMenuObjectFont("mtxt_n_002_R").SetMenuListText(MenuSheetType.CMD, 1335);
				this.m_countMax = 30;
				// pMoney is clamped to 999999999999999 after the addition.
				TradeManager.pMoney += propertyAsset;
				if (TradeManager.pMoney > 999999999999999L)
				{
					TradeManager.pMoney = 999999999999999L;
				}
			}
			else
			{
				// The normal outcome: the property's fund becomes the money returned by GetMoney.
				this.SEkettei2();
				this.m_price = TradeManager.GetPropertyFund(num);
			}
			int propertySelfRate2 = TradeManager.GetPropertySelfRate(true, num);
			TradeManager.DebugMonitorSetFund(true, propertySelfRate, propertySelfRate2, num);
			this.m_isGroup = false;
		}
		// The rows and the amount are redrawn so the new self rate shows. Setting m_proc to 1 then
		// starts the wait in Update.
		this.m_flashText.Clear(0);
		this.SetPage();
		this.SetWindow();
		this.m_proc = 1;
		base.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, true);
	}

	private void Cancel()
	{
		this.SEcancel();
		this.m_isCancel = true;
	}

	public bool IsSelect()
	{
		return this.m_isSelect;
	}

	public bool IsCancel()
	{
		return this.m_isCancel;
	}

	public long GetMoney()
	{
		return this.m_price;
	}

	/// <summary>
	/// The id is looked up by the current selection, so it names the property that Decision used
	/// only while m_select is unchanged.
	/// </summary>
	public int GetPropertyId()
	{
		return this.m_propertyIdTable[this.m_select];
	}

	public bool IsGroup()
	{
		return this.m_isGroup;
	}

	public int GetGroupId()
	{
		return this.m_groupId;
	}
}
/// <summary>
/// Lists the groups from TradeManager.pGrIdTable 10 per page. Each group is coloured by a self rate
/// summed from its properties, and only groups with at least two fundable properties can be
/// confirmed.
/// </summary>
public class MenuAcquisitionFundGroup : MenuBase
{
	private const int LIST_SIZE = 10;
	private int m_cursor;
	private int m_select;
	private int m_page;
	private int m_pageMax;
	private int[] m_groupIdTable;
	/// <summary>
	/// Combined self rate per group, in the same order as m_groupIdTable. 128 means fewer than two
	/// of its properties are below 128.
	/// </summary>
	private int[] m_groupSelfRateTable;
	private bool m_isSelect;
	private bool m_isCancel;

	public MenuAcquisitionFundGroup(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "trademenu0202";
		this.m_currentTouchList = new string[]{"mtxt_trdar_001", "mtxt_trdar_002", "mtxt_trdar_003", "mtxt_trdar_004", "mtxt_trdar_005", "mtxt_trdar_006", "mtxt_trdar_007", "mtxt_trdar_008", "mtxt_trdar_009", "mtxt_trdar_010"};
		this.m_groupIdTable = TradeManager.pGrIdTable;
		// Same paging arithmetic as the property list: a last page index of (length - 1) / 10.
		this.m_pageMax = (-1 + this.m_groupIdTable.Length) / 10;
		this.m_select = TradeManager.selectGroup;
		this.m_page = this.m_select / 10;
		this.m_cursor = this.m_select % 10;
		// The rate table is built in the constructor because Initialize, SetPage, SetWindow and
		// Decision all index it by m_select.
		this.SetGroupSelfRateTable();
	}

	protected override void Initialize()
	{
		MenuObject menuObject = base.GetMenuObject("pic_coin");
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("trtxt_reqam_R");
		FbxObjSetX(menuObject, menuObjectFont.position.x - menuObjectFont.width * 0.5f + menuObject.width * 0.5f);
		FbxObjSetX(menuObjectFont, menuObjectFont.position.x + menuObject.width);
		menuObjectFont.SetBasePoint(BasePointType.LEFT);
		this.m_menuManager.GetMenuObject("MenuWall", false).SetVisible(true);
		base.GetMenuObjectFont("sttxt_page_R").SetColor(7);
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("sttxt_pagex_R");
		menuObjectFont2.SetColor(7);
		menuObjectFont2.SetStatusOptionId(this.m_pageMax + 1);
		base.GetMenuObjectFont("mtxt_cmd_n").SetMenuListMsgId(1091);
		if (this.m_pageMax == 0)
		{
			base.GetMenuObject("btn_R_btn").SetVisible(false);
			base.GetMenuObject("btn_L_btn").SetVisible(false);
		}
		base.GetMenuObjectFont("mtxt_n").SetText(MenuManager.GetTradeDateText(TradeManager.date));
		base.GetMenuObjectFont("mtxt_trdar_011_C").SetMenuListText(MenuSheetType.TRD_AR, TradeManager.selectPropertyId + 1);
		this.m_isSelect = false;
		this.m_isCancel = false;
		this.SetPage();
		this.SetWindow();
		base.SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
		// The flash text shows for any group that can still be chosen, that is, any rate other
		// than 128.
		if (this.m_groupSelfRateTable[this.m_select] != 128)
		{
			this.m_flashText.SetVisible(true);
		}
		else
		{
			this.m_flashText.SetVisible(false);
		}
		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont commandFont = base.GetMenuObjectFont("mtxt_cmd_1100");
			commandFont.SetBasePoint(BasePointType.RIGHT);
		}
		base.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
		TradeManager.selectGroup = this.m_select;
	}

	protected override void Update()
	{
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_up.Length > 0)
		{
			if (button_name_touch_up != null)
			{
				if (!(button_name_touch_up == "btn_R_btn"))
				{
					if (!(button_name_touch_up == "btn_L_btn"))
					{
						if (!(button_name_touch_up == "btn_right"))
						{
							if (!(button_name_touch_up == "btn_center"))
							{
								// A touch that CursorTouch reports as true confirms. Otherwise
								// only the selection and the amount are updated; the rows stay on
								// the same page.
								if (base.CursorTouch(ref this.m_cursor, this.m_currentTouchList, button_name_touch_up))
								{
									this.Decision();
								}
								else
								{
									this.SEselect();
									this.m_select = this.m_cursor + this.m_page * 10;
									this.SetWindow();
								}
							}
							else
							{
								this.Decision();
							}
						}
						else
						{
							this.Cancel();
						}
					}
					else
					{
						this.CursorInput(512);
					}
				}
				else
				{
					this.CursorInput(256);
				}
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				if (menuInput != 16)
				{
					if (menuInput != 32)
					{
						this.CursorInput(menuInput);
					}
					else
					{
						this.Cancel();
					}
				}
				else
				{
					this.Decision();
				}
			}
		}
	}

	private void CursorInput(int input)
	{
		int num = this.m_page;
		// Pages of 10 over the group table. When nothing moved, there is no sound and no redraw.
		if (!base.CursorInputPage(ref this.m_cursor, ref this.m_page, input, 10, this.m_groupIdTable.Length, 2, 6))
		{
			return;
		}
		this.m_select = this.m_cursor + this.m_page * 10;
		this.SEselect();
		this.SetWindow();
		base.SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
		if (this.m_groupSelfRateTable[this.m_select] != 128)
		{
			this.m_flashText.SetVisible(true);
		}
		else
		{
			this.m_flashText.SetVisible(false);
		}
		if (this.m_page != num)
		{
			this.SetPage();
		}
	}

	private void SetPage()
	{
		base.GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(this.m_page + 1);
		for (int i = 0; i < 10; i++)
		{
			int num = i + this.m_page * 10;
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_trdar_" + (i + 1).ToString("000"));
			if (num < this.m_groupIdTable.Length)
			{
				menuObjectFont.SetVisible(true);
				menuObjectFont.SetEnableTouch(true);
				// Group names come from the TRD_GR_SK sheet at group id plus one. The colour bands
				// match the property list, with no cross marks.
				menuObjectFont.SetMenuListText(MenuSheetType.TRD_GR_SK, this.m_groupIdTable[num] + 1);
				int num2 = this.m_groupSelfRateTable[num];
				if (num2 == 128)
				{
					menuObjectFont.SetColor(2);
				}
				else if (num2 > 63)
				{
					menuObjectFont.SetColor(3);
				}
				else if (num2 > 25)
				{
					menuObjectFont.SetColor(6);
				}
				else if (num2 > 0)
				{
					menuObjectFont.SetColor(5);
				}
				else
				{
					menuObjectFont.SetColor(0);
				}
			}
			else
			{
				menuObjectFont.SetVisible(false);
				menuObjectFont.SetEnableTouch(false);
			}
		}
	}

	private void SetWindow()
	{
		MenuObjectFont amountFont = base.GetMenuObjectFont("trtxt_reqam_R");
		// Anticipated group fund. Groups rated 128 show zero.
		long groupFundAnticipate = TradeManager.GetGroupFundAnticipate(true, this.m_groupIdTable[this.m_select], false);
		if (this.m_groupSelfRateTable[this.m_select] == 128)
		{
			groupFundAnticipate = 0L;
		}
		// Dividing and multiplying by 10000 drops the last four digits, so 1,234,567 is shown as
		// 1,230,000.
		groupFundAnticipate /= 10000L;
		groupFundAnticipate *= 10000L;
		amountFont.SetText(MenuManager.GetTradeMoneyText(groupFundAnticipate, false));
	}

	/// <summary>
	/// For each group, adds up the self rates of its properties that are below 128, looked up
	/// through pPrIdxTable. Fewer than two such properties gives 128, and sums above 127 are
	/// capped: rates 30, 50, 128 give 80, and rates 100, 60 give 127.
	/// </summary>
	private void SetGroupSelfRateTable()
	{
		this.m_groupSelfRateTable = new int[this.m_groupIdTable.Length];
		for (int i = 0; i < this.m_groupIdTable.Length; i++)
		{
			int num = 0;
			int num2 = 0;
			int[] groupTecPropertyTable = TradeManager.GetGroupTecPropertyTable(true, this.m_groupIdTable[i], false);
			for (int j = 0; j < groupTecPropertyTable.Length; j++)
			{
				int num3 = TradeManager.pPrSelfRate[TradeManager.pPrIdxTable[groupTecPropertyTable[j]]];
				if (num3 < 128)
				{
					num2++;
					num += num3;
				}
			}
			if (num2 < 2)
			{
				num = 128;
			}
			else if (num > 127)
			{
				num = 127;
			}
			this.m_groupSelfRateTable[i] = num;
		}
	}

	private void Decision()
	{
		// A group rated 128 is refused with a buzzer. Any other group only sets m_isSelect, and
		// the caller acts on GetSelectGroupId.
		if (this.m_groupSelfRateTable[this.m_select] == 128)
		{
			this.SEbuzzer();
			return;
		}
		this.SEkettei2();
		this.m_isSelect = true;
	}

	private void Cancel()
	{
		this.SEcancel();
		this.m_isCancel = true;
	}

	public bool IsSelect()
	{
		return this.m_isSelect;
	}

	public bool IsCancel()
	{
		return this.m_isCancel;
	}

	public int GetSelectGroupId()
	{
		return this.m_groupIdTable[this.m_select];
	}
}
/// <summary>
/// Shows one group's properties with their self rates and funds all of them on confirm. It pays the
/// asset values of properties that sell and returns the summed fund with the group bonus applied.
/// </summary>
public class MenuAcquisitionGroup : MenuBase
{
	private bool m_isSelect;
	private bool m_isCancel;
	private int m_groupId;
	private long m_price;
	private int m_proc;
	private int m_count;
	/// <summary>
	/// 10 by default, raised to 30 when Decision pays out a sale so the message stays visible
	/// longer.
	/// </summary>
	private int m_countMax;
	private MenuObjectTexture[] m_batsu;

	public MenuAcquisitionGroup(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "trademenu020302";
		// The group id is taken from the MenuAcquisitionFundGroup found one step back, so this
		// menu has to be opened from that picker.
		this.m_groupId = this.GetFindPrevMenu<MenuAcquisitionFundGroup>(1).GetSelectGroupId();
	}

	protected override void Initialize()
	{
		MenuObject dateObject = base.GetMenuObject("mtxt_n");
		MenuObjectFont menuObjectFont = new MenuObjectFont("mtxt_n_002_R", dateObject.rect, string.Empty);
		menuObjectFont.SetPosition(195.6766f, 202.1992f);
		menuObjectFont.SetBasePoint(BasePointType.RIGHT);
		this.m_menuWindow.AddMenuObject(menuObjectFont);
		MenuObject menuObject = base.GetMenuObject("pic_coin");
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("trtxt_reqam_R");
		FbxObjSetX(menuObject, menuObjectFont2.position.x - menuObjectFont2.width * 0.5f + menuObject.width * 0.5f);
		FbxObjSetX(menuObjectFont2, menuObjectFont2.position.x + menuObject.width);
		menuObjectFont2.SetBasePoint(BasePointType.LEFT);
		// One cross texture per row, placed on the row's position. SetWindow shows it for
		// properties whose self rate is exactly 128.
		this.m_batsu = new MenuObjectTexture[10];
		for (int i = 0; i < this.m_batsu.Length; i++)
		{
			this.m_batsu[i] = new MenuObjectTexture("menu/menu/batsu.png", string.Format("batsu_{0:000}", i + 1), null);
			this.m_batsu[i].SetPriority(9999);
			MenuObject menuObject2 = base.GetMenuObject("mtxt_trdar_" + (i + 1).ToString("000"));
			UnityEngine.Vector3 position = menuObject2.position;
			this.m_batsu[i].SetPosition(position.x, position.y);
			this.m_batsu[i].SetScale(0.2f);
			this.m_batsu[i].SetVisible(false);
			this.m_menuWindow.AddMenuObject(this.m_batsu[i]);
		}
		this.m_isSelect = false;
		this.m_isCancel = false;
		base.GetMenuObjectFont("mtxt_n").SetText(MenuManager.GetTradeDateText(TradeManager.date));
		base.GetMenuObjectFont("mtxt_trdar_011_C").SetMenuListText(MenuSheetType.TRD_AR, TradeManager.selectPropertyId + 1);
		// Counters start here, and Decision sets m_proc to 1 to begin the timed wait.
		this.m_proc = 0;
		this.m_count = 0;
		this.m_countMax = 10;
		this.SetWindow();
		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont commandFont = base.GetMenuObjectFont("mtxt_cmd_1100");
			commandFont.SetBasePoint(BasePointType.RIGHT);
		}
		base.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	/// <summary>
	/// No list navigation here: apart from the waiting phase, only confirm (touch btn_center or key
	/// 16) and cancel (btn_right or key 32) are handled.
	/// </summary>
	protected override void Update()
	{
		if (this.m_proc == 1)
		{
			this.m_count = this.m_count + 1;
			if (this.m_count <= this.m_countMax)
			{
				return;
			}
			this.m_isSelect = true;
			return;
		}
		else
		{
			string button_name_touch_up = InputManager.get_button_name_touch_up(0);
			if (button_name_touch_up.Length > 0)
			{
				if (button_name_touch_up != null)
				{
					if (!(button_name_touch_up == "btn_right"))
					{
						if (button_name_touch_up == "btn_center")
						{
							this.Decision();
						}
					}
					else
					{
						this.Cancel();
					}
				}
			}
			else
			{
				int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
				if (menuInput > 0)
				{
					if (menuInput != 16)
					{
						if (menuInput == 32)
						{
							this.Cancel();
						}
					}
					else
					{
						this.Decision();
					}
				}
			}
			return;
		}
	}

	/// <summary>
	/// Shows the group name and the anticipated fund rounded down to a multiple of 10000, then
	/// fills up to 10 rows with the group's properties.
	/// </summary>
	private void SetWindow()
	{
		base.GetMenuObjectFont("mtxt_trdgrs_001").SetMenuListText(MenuSheetType.TRD_GR_SK, this.m_groupId + 1);
		long groupFundAnticipate = TradeManager.GetGroupFundAnticipate(true, this.m_groupId, false);
		groupFundAnticipate /= 10000L;
		groupFundAnticipate *= 10000L;
		base.GetMenuObjectFont("trtxt_reqam_R").SetText(MenuManager.GetTradeMoneyText(groupFundAnticipate, false));
		int[] groupTecPropertyTable = TradeManager.GetGroupTecPropertyTable(true, this.m_groupId, false);
		// Properties beyond the 10 rows are not shown, and rows past the table's end are hidden.
		for (int i = 0; i < 10; i++)
		{
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_trdar_" + (i + 1).ToString("000"));
			this.m_batsu[i].SetVisible(false);
			if (i >= groupTecPropertyTable.Length)
			{
				menuObjectFont.SetVisible(false);
			}
			else
			{
				menuObjectFont.SetMenuListMsgId(groupTecPropertyTable[i] + 1);
				// The self rate is found through pPrIdxTable, which maps a property id to its
				// index in pPrSelfRate. Colours follow the same bands as the list menus.
				int num = TradeManager.pPrSelfRate[TradeManager.pPrIdxTable[groupTecPropertyTable[i]]];
				if (num == 128)
				{
					this.m_batsu[i].SetVisible(true);
					menuObjectFont.SetColor(2);
				}
				else if (num > 63)
				{
					menuObjectFont.SetColor(3);
				}
				else if (num > 25)
				{
					menuObjectFont.SetColor(6);
				}
				else if (num > 0)
				{
					menuObjectFont.SetColor(5);
				}
				else
				{
					menuObjectFont.SetColor(0);
				}
				menuObjectFont.SetVisible(true);
			}
		}
	}

	private void Decision()
	{
		// m_proc is set first, so Update stops reading input even before the payout below
		// finishes.
		this.m_proc = 1;
		long num = 0L;
		bool flag = false;
		int num2 = 0;
		int[] groupTecPropertyTable = TradeManager.GetGroupTecPropertyTable(true, this.m_groupId, true);
		int[] array = new int[groupTecPropertyTable.Length];
		int[] array2 = new int[groupTecPropertyTable.Length];
		// Each property of the group gets PropertySelfRateAdd. A true result adds its asset to the
		// sale total num; otherwise its fund is added to m_price and counted in num2. The before
		// and after rates are stored for the debug monitor.
		for (int i = 0; i < groupTecPropertyTable.Length; i++)
		{
			int num3 = groupTecPropertyTable[i];
			array[i] = TradeManager.GetPropertySelfRate(true, num3);
			if (TradeManager.PropertySelfRateAdd(true, num3))
			{
				flag = true;
				num += TradeManager.GetPropertyAsset(num3);
			}
			else
			{
				this.m_price += TradeManager.GetPropertyFund(num3);
				num2++;
			}
			array2[i] = TradeManager.GetPropertySelfRate(true, num3);
		}
		TradeManager.DebugMonitorSetGroup(true, this.m_groupId, groupTecPropertyTable, array, array2);
		// The bonus is applied in tenths: m_price 50000 with a bonus of 3 adds 50000 * 3 / 10 =
		// 15000, giving 65000.
		int groupFundBonus = TradeManager.GetGroupFundBonus(true, this.m_groupId, true);
		long num4 = this.m_price;
		num4 *= (long)groupFundBonus;
		num4 /= 10L;
		this.m_price += num4;
		// With fewer than two properties funded (as opposed to sold), the whole group payment,
		// bonus included, becomes zero.
		if (num2 < 2)
		{
			this.m_price = 0L;
		}
		// When any property sold, the summed assets are shown with the sale message and added to
		// pMoney, which is clamped to 999999999999999.
		if (flag)
		{
			SoundManager.PlaySE(Sound.getSeName(2, 131));
			base.GetMenuObject("mtxt_trdar_011_C").SetVisible(false);
			base.GetMenuObject("mtxt_n").SetVisible(false);
			MenuListText.SetTokusyumoji("ART_SELL", MenuManager.GetTradeMoneyTextZero(num, false));
			base.GetMenuObjectFont("mtxt_n_002_R").SetMenuListText(MenuSheetType.CMD, 1335);
			this.m_countMax = 30;
			TradeManager.pMoney += num;
			if (TradeManager.pMoney > 999999999999999L)
			{
				TradeManager.pMoney = 999999999999999L;
			}
		}
		else
		{
			this.SEkettei2();
		}
		// Redraws the rows so the new self rates and crosses show, then removes every button for
		// the rest of the wait.
		this.SetWindow();
		base.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, true);
	}

	private void Cancel()
	{
		this.SEcancel();
		this.m_isCancel = true;
	}

	public int GetSelectGroupId()
	{
		return this.m_groupId;
	}

	public long GetMoney()
	{
		return this.m_price;
	}

	public bool IsSelect()
	{
		return this.m_isSelect;
	}

	public bool IsCancel()
	{
		return this.m_isCancel;
	}
}
/// <summary>
/// Lists the entries of TradeManager.pTaIdTable 8 per page with their cost from TradeData.beardTec.
/// Confirming pays the cost from TradeManager.pMoney, and after 10 further Update calls IsSelect
/// turns true.
/// </summary>
public class MenuAcquisitionTactics : MenuBase
{
	/// <summary>
	/// Pages hold 8 rows here, matching the eight mtxt_trdtas entries in the touch list.
	/// </summary>
	private const int LIST_SIZE = 8;
	private int m_select;
	private int m_cursor;
	private int m_page;
	private int m_pageMax;
	private int m_proc;
	private int m_count;
	private int[] m_tacticsIdTable;
	private bool m_isSelect;
	private bool m_isCancel;

	public MenuAcquisitionTactics(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "trademenu0204";
		this.m_currentTouchList = new string[]{"mtxt_trdtas_001", "mtxt_trdtas_002", "mtxt_trdtas_003", "mtxt_trdtas_004", "mtxt_trdtas_005", "mtxt_trdtas_006", "mtxt_trdtas_007", "mtxt_trdtas_008"};
		this.m_tacticsIdTable = TradeManager.pTaIdTable;
		// Last page index for pages of 8: 8 entries give 0, and 9 give 1.
		this.m_pageMax = (-1 + this.m_tacticsIdTable.Length) / 8;
		this.m_select = TradeManager.selectTactics;
		this.m_page = this.m_select / 8;
		// The saved flat index is restored, for example 11 gives page 1 and cursor 3.
		this.m_cursor = this.m_select % 8;
		this.m_proc = 0;
		this.m_count = 0;
		this.m_isSelect = false;
		this.m_isCancel = false;
	}

	protected override void Initialize()
	{
		MenuObject menuObject = base.GetMenuObject("pic_coin");
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("trtxt_reqam_R");
		FbxObjSetX(menuObject, menuObjectFont.position.x - menuObjectFont.width * 0.5f + menuObject.width * 0.5f);
		FbxObjSetX(menuObjectFont, menuObjectFont.position.x + menuObject.width);
		menuObjectFont.SetBasePoint(BasePointType.LEFT);
		this.m_menuManager.GetMenuObject("MenuWall", false).SetVisible(true);
		base.GetMenuObjectFont("sttxt_page_R").SetColor(7);
		MenuObjectFont menuObjectFont2 = base.GetMenuObjectFont("sttxt_pagex_R");
		menuObjectFont2.SetColor(7);
		menuObjectFont2.SetStatusOptionId(this.m_pageMax + 1);
		if (this.m_pageMax == 0)
		{
			base.GetMenuObject("btn_R_btn").SetVisible(false);
			base.GetMenuObject("btn_L_btn").SetVisible(false);
		}
		base.GetMenuObjectFont("mtxt_n").SetText(MenuManager.GetTradeDateText(TradeManager.date));
		base.GetMenuObjectFont("mtxt_trdar_C").SetMenuListText(MenuSheetType.TRD_AR, TradeManager.selectPropertyId + 1);
		this.m_isCancel = false;
		this.SetPage();
		this.SetWindow();
		base.SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
		base.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
		TradeManager.selectTactics = this.m_select;
	}

	protected override void Update()
	{
		// The wait here is fixed at 10 counts, so IsSelect turns true on the 11th Update after a
		// purchase.
		if (this.m_proc == 1)
		{
			this.m_count = this.m_count + 1;
			if (this.m_count <= 10)
			{
				return;
			}
			this.m_isSelect = true;
			return;
		}
		else
		{
			string button_name_touch_up = InputManager.get_button_name_touch_up(0);
			if (button_name_touch_up.Length > 0)
			{
				if (button_name_touch_up != null)
				{
					if (!(button_name_touch_up == "btn_R_btn"))
					{
						if (!(button_name_touch_up == "btn_L_btn"))
						{
							if (!(button_name_touch_up == "btn_right"))
							{
								if (!(button_name_touch_up == "btn_center"))
								{
									if (base.CursorTouch(ref this.m_cursor, this.m_currentTouchList, button_name_touch_up))
									{
										this.Decision();
									}
									else
									{
										this.SEselect();
										this.m_select = this.m_cursor + this.m_page * 8;
										this.SetWindow();
									}
								}
								else
								{
									this.Decision();
								}
							}
							else
							{
								this.Cancel();
							}
						}
						else
						{
							this.CursorInput(512);
						}
					}
					else
					{
						this.CursorInput(256);
					}
				}
			}
			else
			{
				int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
				if (menuInput > 0)
				{
					if (menuInput != 16)
					{
						if (menuInput != 32)
						{
							this.CursorInput(menuInput);
						}
						else
						{
							this.Cancel();
						}
					}
					else
					{
						this.Decision();
					}
				}
			}
			return;
		}
	}

	private void CursorInput(int input)
	{
		int num = this.m_page;
		// Pages of 8 over the tactics table. When nothing moved, the rest is skipped.
		if (!base.CursorInputPage(ref this.m_cursor, ref this.m_page, input, 8, this.m_tacticsIdTable.Length, 2, 6))
		{
			return;
		}
		this.SEselect();
		this.m_select = this.m_cursor + this.m_page * 8;
		this.SetWindow();
		base.SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
		if (this.m_page != num)
		{
			this.SetPage();
		}
	}

	private void SetPage()
	{
		base.GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(this.m_page + 1);
		for (int i = 0; i < 8; i++)
		{
			int num = i + this.m_page * 8;
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_trdtas_" + (i + 1).ToString("000"));
			if (num < this.m_tacticsIdTable.Length)
			{
				// Each visible row is coloured 0 when pMoney covers a cost in TradeData.beardTec
				// and colour 2 when it does not, giving an affordability hint before Decision
				// checks it again.
				if (TradeManager.pMoney >= (long)TradeData.beardTec[num].cost)
				{
					menuObjectFont.SetColor(0);
				}
				else
				{
					menuObjectFont.SetColor(2);
				}
				menuObjectFont.SetMenuListMsgId(this.m_tacticsIdTable[num] + 1);
				menuObjectFont.SetVisible(true);
			}
			else
			{
				menuObjectFont.SetVisible(false);
			}
		}
	}

	private void SetWindow()
	{
		MenuObjectFont amountFont = base.GetMenuObjectFont("trtxt_reqam_R");
		// The description line is built from two sheet texts: a fixed prefix (sheet 13, entry
		// 1106) followed by the entry for the selected id plus one from sheet 20.
		MenuObjectFont menuObjectFont = base.GetMenuObjectFont("mtxt_trdar_1106");
		int num = this.m_tacticsIdTable[this.m_select];
		long cost = TradeData.beardTec[num].cost;
		amountFont.SetText(MenuManager.GetTradeMoneyText(cost, false));
		string text = MenuListText.GetText(13, 1106, -1);
		string text2 = MenuListText.GetText(20, num + 1, -1);
		menuObjectFont.SetText(text + text2);
	}

	private void Decision()
	{
		int num = this.m_tacticsIdTable[this.m_select];
		// When pMoney is below the cost, the buzzer plays and nothing changes.
		if (TradeManager.pMoney < (long)TradeData.beardTec[num].cost)
		{
			this.SEbuzzer();
			return;
		}
		TradeManager.DebugMonitorSetBeard(true, num, TradeData.beardTec[num].cost, TradeManager.pMoney);
		this.SEkettei2();
		// The cost is deducted at once, before the wait, so pMoney is already lower when the
		// caller sees IsSelect.
		TradeManager.pMoney -= TradeData.beardTec[num].cost;
		this.m_flashText.Clear(0);
		// m_proc goes from 0 to 1. The button change below then blocks further choices until the
		// wait ends.
		this.m_proc++;
		base.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, true);
	}

	private void Cancel()
	{
		this.SEcancel();
		this.m_isCancel = true;
	}

	public bool IsCancel()
	{
		return this.m_isCancel;
	}

	public bool IsSelect()
	{
		return this.m_isSelect;
	}

	/// <summary>
	/// Returns the tactics id, not the row index, for the current selection.
	/// </summary>
	public int GetSelectIdx()
	{
		return this.m_tacticsIdTable[this.m_select];
	}
}
