/// <summary>
/// Menu drawn in the "titlemenu0602" window whose only set-up case is GO_TITLE: it shows a sign and
/// command text, then either on-screen buttons when _touch_button is 0 or left and center guides
/// otherwise. Update maps released touch buttons left, center and right, or keys 16, 32 and 64, to
/// Close, Decision and Cancel. For GO_TITLE, Decision plays a sound and sets
/// GameCore.m_isSoftWareReset; for other menu types it does nothing. Cancel returns to the previous
/// menu and Close leaves the menu system.
/// </summary>
internal class MenuGeneric : MenuBase
{
	public MenuGeneric(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "titlemenu0602";
	}

	protected override void Initialize()
	{
		if (this.m_type == MENU_ID.GO_TITLE)
		{
			this.m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.CONFIG, MenuSign.Point.LEFT);
			base.GetMenuObjectFont("mtxt_cmd_n").SetMenuListText(MenuSheetType.CMD, 759);
			if (GameCore.m_commonWork._touch_button == 0)
			{
				this.SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
			}
			else
			{
				this.m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.LEFT, MenuGuide.GUIDE_TYPE.CLOSE);
				this.m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.CENTER, MenuGuide.GUIDE_TYPE.OK);
			}
		}
	}

	protected override void Update()
	{
		string text = InputManager.get_button_name_touch_up(0);
		if (text.Length > 0)
		{
			if (text == "btn_left")
			{
				this.Close();
			}
			else if (text == "btn_center")
			{
				this.Decision();
			}
			else if (text == "btn_right")
			{
				this.Cancel();
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(true, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				if (menuInput == 16)
				{
					this.DecisionKey();
				}
				else if (menuInput == 32)
				{
					this.Cancel();
				}
				else if (menuInput == 64)
				{
					this.Close();
				}
			}
		}
	}

	private void DecisionKey()
	{
		this.Decision();
	}

	private void Decision()
	{
		if (this.m_type == MENU_ID.GO_TITLE)
		{
			this.SEkettei2();
			GameCore.m_isSoftWareReset = true;
		}
	}

	private void Cancel()
	{
		this.SEcancel();
		this.PrevMenu(MENU_ID.NONE);
	}

	private void Close()
	{
		this.SEclose();
		this.m_menuManager.MenuExit(true);
	}
}
