using System;
using System.Reflection;
using MMenu;
using Xunit;
using static GameBoot;

/// <summary>
/// What the menus write beside their numbers, reached by play from the title: the item shop's lists and checks
/// and the equip screen caption each stat with its own word and the price with the price's, the field menu's
/// items explain the chosen item, and the dash option's choices read as they act.
/// </summary>
public class MenuLabelJobsTests : IDisposable
{
	public void Dispose()
	{
		GameCore.m_isSoftWareReset = true;
		Run(150);
	}

	static MENU_ID Open()
	{
		MenuBase menu = MenuManager.Instance.GetCurrentMenu();
		return menu == null ? MENU_ID.NONE : menu.GetMenuType();
	}

	// Holds the action for two frames, then lets the menus settle.
	static void Press(string action, int wait = 40)
	{
		Run(2, action);
		Run(wait);
	}

	// The text an object of the open menu's window shows.
	static string Shown(string name)
	{
		MenuBase menu = MenuManager.Instance.GetCurrentMenu();
		var window = (MenuWindow)menu.GetType().GetField("m_menuWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
		MenuObjectFont font = window.GetMenuObject<MenuObjectFont>(name);
		Assert.True(font.isVisible, name + " is hidden");
		return font.GetText();
	}

	static string FirstLine(int item)
	{
		return MenuListText.GetText((int)MenuSheetType.ITEM_EX, item + 1).Split('\n')[0];
	}

	[Fact]
	public void TheShopAndEquipScreensCaptionEachNumberAndThePriceAndTheItemsMenuExplainsTheChosenItem()
	{
		const int ShortSword = 8, Buckler = 80, LeatherArmour = 96, Herb = 224;
		GameBoot.NewGame();
		Run(60);
		// The shopkeeper, one step down from the arrival on m03out.
		ToTheSecondMap();
		Run(8, "KeyDown");
		Run(10);
		Press("KeyButton0", 60);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ITEM_TOP, Open());

		// The list: the short sword's attack, then the buckler's defence and magic defence, each under its word.
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ITEM_BUY_LIST, Open());
		Assert.Equal(("Atk", "8"), (Shown("mtxt_cmd_n_001"), Shown("sttxt_n_001_R")));
		Assert.Equal(FirstLine(ShortSword), Shown("mtxt_n_001"));
		Press("KeyDown", 4);
		MenuManager.GetArmorDEF(Buckler, out int def, out int mdef);
		Assert.Equal(("Def", def.ToString(), "M.Def", mdef.ToString()),
			(Shown("mtxt_cmd_n_001"), Shown("sttxt_n_001_R"), Shown("mtxt_cmd_n_002"), Shown("sttxt_n_002_R")));

		// Its check: the same words, and its price under the price's word beside the count owned.
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ITEM_BUY_CHECK, Open());
		Assert.Equal(("Def", "M.Def"), (Shown("mtxt_cmd_n_001"), Shown("mtxt_cmd_n_002")));
		Assert.Equal(("Price", "150", "Owned"), (Shown("mtxt_cmd_051_001").Trim(), Shown("sttxt_crown_002_R"), Shown("mtxt_cmd_793")));

		// A herb bought, the sell check labels what it fetches with the same word.
		Press("KeyButton1");
		for (int i = 0; i < 3; i++) Press("KeyDown", 4);
		Press("KeyButton0");
		Press("KeyLeft", 4);
		Press("KeyButton0", 60);
		Assert.Equal(1, MenuManager.GetItemNum(Herb));
		for (int i = 0; i < 3 && Open() != MENU_ID.SHOP_ITEM_TOP; i++) Press("KeyButton1");
		Press("KeyDown", 4);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ITEM_SELL_LIST, Open());
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ITEM_SELL_CHECK, Open());
		Assert.Equal("Price", Shown("mtxt_cmd_051_001").Trim());
		for (int i = 0; i < 6 && Open() != MENU_ID.NONE; i++) Press("KeyButton1");
		Run(60);

		// The equip screen: the worn sword's attack, then the worn armour's defence and magic defence.
		Press("KeyButton2");
		Assert.Equal(MENU_ID.MAIN, Open());
		Press("KeyButton0");
		Press("KeyButton0");
		Assert.Equal(MENU_ID.EQUIP, Open());
		Assert.Equal(("Atk", "8"), (Shown("mtxt_cmd_455"), Shown("sttxt_kogeki_R")));
		Press("KeyRight", 4);
		Assert.Equal(LeatherArmour, MenuManager.GetCharaEquipId(MenuManager.GetPartyCharaId(0), 4));
		MenuManager.GetArmorDEF(LeatherArmour, out def, out mdef);
		Assert.Equal(("Def", def.ToString(), "M.Def", mdef.ToString()),
			(Shown("mtxt_cmd_455"), Shown("sttxt_kogeki_R"), Shown("mtxt_cmd_n_002"), Shown("sttxt_n_002")));
		Assert.Equal(FirstLine(LeatherArmour), Shown("mtxt_n_001"));

		// The field menu's items: the herb, explained.
		for (int i = 0; i < 3 && Open() != MENU_ID.MAIN; i++) Press("KeyButton1");
		for (int i = 0; i < 3; i++) Press("KeyDown", 4);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.ITEM, Open());
		Assert.NotEmpty(FirstLine(Herb));
		Assert.Equal(FirstLine(Herb), Shown("mtxt_n_001"));
	}

	[Fact]
	public void TheDashOptionsOnDashesWithoutTheKeyAndItsOffWalks()
	{
		GameBoot.NewGame();
		Run(60);
		Character hero = GameCore.m_field.m_player;
		bool dashes = false;
		foreach (string choice in new[] { "On", "Off" })
		{
			// The field menu's options: the dash row, its two choices; left or right takes the other one.
			Press("KeyButton2");
			for (int i = 0; i < 5; i++) Press("KeyDown", 4);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.CONFIG, Open());
			Assert.Equal(("Dash", "Off", "On"), (Shown("mtxt_cmd_n_001"), Shown("mtxt_cmd_n_002"), Shown("mtxt_cmd_n_003")));
			Press("KeyRight", 4);
			Assert.Equal(choice == "On", GameCore.m_partyWork._dash_flag);
			for (int i = 0; i < 3 && Open() != MENU_ID.NONE; i++) Press("KeyButton1");
			Run(30);

			// Walking left and back, the dash key untouched.
			dashes = false;
			foreach (string key in new[] { "KeyLeft", "KeyRight" })
			{
				for (int f = 0; f < 12; f++)
				{
					Run(1, key);
					dashes |= hero.m_dash;
				}
				Run(20);
			}
			Assert.Equal(choice == "On", dashes);
		}
	}
}
