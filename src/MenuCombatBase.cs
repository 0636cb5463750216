/// <summary>
/// Builds the "combatmenu02" window and blanks every commander, formation, military power, tactics
/// and count text object on it, then hides the objects listed in m_Other. Initialize does all the
/// work; Release and Update are empty, so nothing is drawn or freed per frame by this class.
/// </summary>
internal class MenuCombatBase : MenuBase
{
	public MenuCombatBase(MENU_ID type) : base(type)
	{
	}

	~MenuCombatBase()
	{
	}

	protected override void Initialize()
	{
		// A new window is created on every Initialize; MenuCombatInfo looks for an existing
		// "combatmenu02" window first.
		this.m_menuWindow = this.m_menuManager.CreateMenuWindow("combatmenu02");
		for (int i = 0; i < this.m_Commander.Length; i++)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Commander[i]).SetText(string.Empty);
		}
		for (int j = 0; j < this.m_Formation.Length; j++)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Formation[j]).SetText(string.Empty);
		}
		for (int k = 0; k < this.m_MilitaryPower.Length; k++)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_MilitaryPower[k]).SetText(string.Empty);
		}
		for (int l = 0; l < this.m_Tactics.Length; l++)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Tactics[l]).SetText(string.Empty);
		}
		for (int m = 0; m < this.m_CountText.Length; m++)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_CountText[m]).SetText(string.Empty);
		}
		// m_Other is fetched as a plain MenuObject and hidden rather than given empty text, so it
		// can hold non-text objects such as the slash pictures.
		for (int n = 0; n < this.m_Other.Length; n++)
		{
			this.m_menuWindow.GetMenuObject<MenuObject>(this.m_Other[n]).SetVisible(false);
		}
	}

	protected override void Release()
	{
	}

	protected override void Update()
	{
	}

	private string[] m_Moral = new string[]
	{
		"pic_comtext",
		"pic_coma",
		"pic_come"
	};

	private string[] m_Commander = new string[]
	{
		"sttxt_comnaa",
		"sttxt_comnae"
	};

	private string[] m_Formation = new string[]
	{
		"mtxt_comta_001 1",
		"mtxt_comta_002"
	};

	private string[] m_MilitaryPower = new string[]
	{
		"sttxt_comfa_R",
		"sttxt_comfe_R",
		"sttxt_comfax_R",
		"sttxt_comfex_R"
	};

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

	/// <summary>
	/// Unlike MenuCombatInfo, which keeps the two slash pictures in a separate list, this list
	/// hides them together with the other objects.
	/// </summary>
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
}
