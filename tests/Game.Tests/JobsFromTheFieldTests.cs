using System;
using System.Collections.Generic;
using System.IO;
using MMenu;
using Xunit;
using static GameBoot;

/// <summary>
/// The jobs that event scripts start are reached by walking: on m03out, the map entered from the area map,
/// an NPC for each job (the shop, trade, mass combat, the tournament) says a line and, at a key, starts it.
/// The test leaves the game on the title again by the soft reset that the game itself uses.
/// </summary>
public class JobsFromTheFieldTests : IDisposable
{
	static MENU_ID Open()
	{
		MenuBase menu = MenuManager.Instance.GetCurrentMenu();
		return menu == null ? MENU_ID.NONE : menu.GetMenuType();
	}

	public void Dispose()
	{
		GameCore.m_isSoftWareReset = true;
		Run(150);
	}

	[Fact]
	public void TheShopkeeperOnTheSecondMapSaysALineAndOpensTheShop()
	{
		ScriptJobsTests.NewGameToTheSecondMap();
		Character hero = GameCore.m_field.m_player;

		// One step down faces the shopkeeper, two cells below the arrival.
		Run(8, "KeyDown");
		Run(10);
		Assert.Equal((10, 9), (hero.m_cell_x, hero.m_cell_y));
		Run(2, "KeyButton0");
		Run(60);
		Assert.True(GameCore.IsEvent());
		Assert.Equal("Welcome! Have a look at my wares.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Assert.Equal(MENU_ID.NONE, Open());

		Run(2, "KeyButton0");
		Run(40);
		Assert.Equal(GameCore.State.MENU, GameCore.m_state);
		Assert.Equal(MENU_ID.SHOP_ITEM_TOP, Open());
		Assert.Equal(1, typeof(MenuManager).Assembly.GetType("ShopData").GetProperty("selectShopId").GetValue(null));
	}
}
