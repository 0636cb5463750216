/*
 * Shows a combat information panel on the "combatmenu02" window, reusing that window when the menu
 * manager already holds one. Initialize opens a CVariableWindow backdrop, makes the grouped
 * objects visible, blanks the tactics and count texts, and fills in fixed starting values.
 * SetCommander, SetFormation and SetMilitaryPower can be called afterwards to replace those
 * values. Update draws the backdrop every frame, and Release hides the same groups and releases
 * the backdrop.
 */
using System;

internal class MenuCombatInfo : MenuBase
{
	public MenuCombatInfo(MENU_ID type) : base(type)
	{
	}

	~MenuCombatInfo()
	{
	}

	protected override void Initialize()
	{
		this.m_menuWindow = (MenuWindow)this.m_menuManager.GetMenuObject("combatmenu02", false);
		// When the window already exists it is reused and m_isDeleteWindow is cleared, marking it
		// as a window this menu did not create; otherwise the flag keeps its base value.
		if (this.m_menuWindow == null)
		{
			this.m_menuWindow = this.m_menuManager.CreateMenuWindow("combatmenu02");
		}
		else
		{
			this.m_isDeleteWindow = false;
		}
		this.m_Window = new CVariableWindow();
		this.m_Window.Initialize(0);
		this.m_Window.SetPos(270, 110);
		this.m_Window.SetSize(420, 300);
		this.SetVisibleObject(this.m_Commander, true);
		this.SetVisibleObject(this.m_Formation, true);
		this.SetVisibleObject(this.m_MilitaryPower, true);
		this.SetVisibleObject(this.m_Tactics, true);
		// Tactics and count objects are made visible but given empty text, so they appear blank
		// until something writes to them.
		for (int i = 0; i < this.m_Tactics.Length; i++)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Tactics[i]).SetText(string.Empty);
		}
		this.SetVisibleObject(this.m_CountText, true);
		for (int j = 0; j < this.m_CountText.Length; j++)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_CountText[j]).SetText(string.Empty);
		}
		this.SetVisibleObject(this.m_Other, true);
		this.SetVisibleObject(this.m_slash, true);
		// Fixed starting values: commander texts for PlayerIDs 6 and 1, formation 1 in both slots,
		// and 4000 of 4000 power on both.
		this.SetCommander(0, 6);
		this.SetCommander(1, 1);
		this.SetFormation(0, 1);
		this.SetFormation(1, 1);
		this.SetMilitaryPower(0, 4000, 4000);
		this.SetMilitaryPower(1, 4000, 4000);
		for (int k = 0; k < this.m_Other.Length; k++)
		{
			this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Other[k]).SetColor(1f, 1f, 1f);
		}
	}

	protected override void Release()
	{
		// The window can outlive this menu when it was reused, so every group shown in Initialize
		// is hidden again here.
		this.SetVisibleObject(this.m_Commander, false);
		this.SetVisibleObject(this.m_Formation, false);
		this.SetVisibleObject(this.m_MilitaryPower, false);
		this.SetVisibleObject(this.m_Tactics, false);
		this.SetVisibleObject(this.m_CountText, false);
		this.SetVisibleObject(this.m_Other, false);
		this.SetVisibleObject(this.m_slash, false);
		this.m_Window.Release();
	}

	protected override void Update()
	{
		this.m_Window.Draw(false);
	}

	/// <summary>
	/// Index selects one of the two commander objects, so it must be 0 or 1; the name comes from
	/// text table 0 at PlayerID.
	/// </summary>
	public void SetCommander(int Index, int PlayerID)
	{
		string text = MenuListText.GetText(0, PlayerID, -1);
		string commander = string.Format("{0}", text);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Commander[Index]).SetText(commander);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Commander[Index]).SetColor(1f, 1f, 1f);
	}

	public void SetFormation(int Index, int FormationID)
	{
		// Formation IDs are zero-based but the text table is read at FormationID + 1, so formation
		// 0 reads entry 1.
		string text = MenuListText.GetText(25, FormationID + 1, -1);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Formation[Index]).SetText(text);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Formation[Index]).SetColor(1f, 1f, 1f);
	}

	/// <summary>
	/// Index 0 or 1 picks the side: the current power goes to m_MilitaryPower[Index] and the
	/// maximum to m_MilitaryPower[Index + 2]. For example, Index 1 writes "sttxt_comfe_R" and
	/// "sttxt_comfex_R"; an Index above 1 runs past the four-entry array.
	/// </summary>
	public void SetMilitaryPower(int Index, int Power, int MaxPower)
	{
		string power = string.Format("{0}", Power);
		string maxPower = string.Format("{0}", MaxPower);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_MilitaryPower[Index]).SetText(power);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_MilitaryPower[Index]).SetColor(1f, 1f, 1f);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_MilitaryPower[Index + 2]).SetText(maxPower);
		this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_MilitaryPower[Index + 2]).SetColor(1f, 1f, 1f);
	}

	/// <summary>
	/// A null array is ignored, and names that GetMenuObjectBase cannot resolve are skipped, so
	/// missing objects do not stop the loop.
	/// </summary>
	private void SetVisibleObject(string[] objName, bool isVisible)
	{
		if (objName == null)
		{
			return;
		}
		for (int i = 0; i < objName.Length; i++)
		{
			MenuObjectBase menuObjectBase = this.GetMenuObjectBase(objName[i]);
			if (menuObjectBase != null)
			{
				menuObjectBase.SetVisible(isVisible);
			}
		}
	}

	private CVariableWindow m_Window;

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

	private string[] m_Other = new string[]
	{
		"mtxt_cmd_1160_001",
		"mtxt_cmd_1160_002",
		"mtxt_cmd_1161_001",
		"mtxt_cmd_1161_002",
		"mtxt_cmd_1162"
	};

	private string[] m_slash = new string[]
	{
		"pic_slashwh_001",
		"pic_slashwh_002"
	};
}
