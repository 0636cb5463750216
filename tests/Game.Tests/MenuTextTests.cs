using System.Collections.Generic;
using System.Reflection;
using MMenu;
using UnityEngine;
using Xunit;
using static GameBoot;

/// <summary>
/// The menu text index gives each (sheet, id) its own text, and the screens on the jobs' paths show theirs:
/// the title's quit dialog, hand-over question, new game+ page and licence pages; the field menu's place,
/// formation, techniques, save slots and synopsis; the shop that the shopkeeper's line opens, with each number's
/// and the price's word, and the synopsis record his script opens (the mass combat's preparation menu is checked
/// on its battle's path, in MassCombatJobsTests).
/// </summary>
public class MenuTextTests
{
	static MenuObjectTexture[] Pictures()
	{
		return Field<MenuWindow>(MenuManager.Instance.GetCurrentMenu(), "m_menuWindow").GetMenuObjects<MenuObjectTexture>();
	}

	// The synopsis's record list: its first row's record and place; decided, the record's page under its title.
	static void ReadRecord(string title, string place)
	{
		Assert.Equal(MENU_ID.SCENARIO_SELECT, Open());
		Assert.Equal(title, Shown("mtxt_rcdti_n_001"));
		Assert.Equal(place, Shown("mtxt_placem_n"));
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SCENARIO, Open());
		Assert.Equal(title, Shown("mtxt_rcdti_n"));
	}

	[Fact]
	public void EachIdOfEverySheetReadsItsOwnTextInBothLanguages()
	{
		GameBoot.Ensure();
		// The first sheet, and the first id of a later sheet: its own text, not the sheets before it run together.
		Assert.Equal("Julian", MenuListText.GetText((int)MenuSheetType.PLAYER, 1, 1));
		Assert.Equal("Medicine", MenuListText.GetText((int)MenuSheetType.ITEM, 1, 1));
		Assert.Equal("きずぐすり", MenuListText.GetText((int)MenuSheetType.ITEM, 1, 0));
		Assert.Equal("Short Sword", MenuListText.GetText((int)MenuSheetType.ITEM, 9, 1));
		Assert.Equal("No", MenuListText.GetText((int)MenuSheetType.CMD, 21, 1));
		Assert.Equal("いいえ", MenuListText.GetText((int)MenuSheetType.CMD, 21, 0));
		Assert.Equal("Open Ranks 5", MenuListText.GetText((int)MenuSheetType.FRM, 1, 1));
		// An id left out between two texts, id 0 and an id past the sheet's last are empty.
		Assert.Equal(string.Empty, MenuListText.GetText((int)MenuSheetType.ITEM, 2, 1));
		Assert.Equal(string.Empty, MenuListText.GetText((int)MenuSheetType.ITEM, 0, 1));
		Assert.Equal(string.Empty, MenuListText.GetText((int)MenuSheetType.ITEM, 10000, 1));
	}

	[Fact]
	public void TheTitleShowsTheQuitDialogTheHandoverQuestionTheNewGamePlusPageAndTheLicencePages()
	{
		try
		{
			GameBoot.Ensure();
			BackToTitle();
			Run(30);

			// KeyBack asks whether to quit, under it the choice that quits and the one that stays; back stays.
			Press("KeyBack", 10);
			FieldInfo dialogField = typeof(GameCore).GetField("m_resetDialog", BindingFlags.NonPublic | BindingFlags.Static);
			object dialog = dialogField.GetValue(null);
			Assert.NotNull(dialog);
			Assert.Equal("Quit the game?", Field<MenuObjectFont>(dialog, "m_mtxt_cmd_n_001").GetText());
			Assert.Equal("Yes", Field<MenuObjectFont>(dialog, "m_mtxt_cmd_n_002").GetText());
			Assert.Equal("No", Field<MenuObjectFont>(dialog, "m_mtxt_cmd_n_003").GetText());
			Press("KeyButton1");
			Assert.Null(dialogField.GetValue(null));
			Assert.False(Application.quitRequested);

			// New game asks whether to carry over a finished game.
			MenuBase title = MenuManager.Instance.GetCurrentMenu();
			for (int i = 0; i < 5 && Field<int>(title, "m_select") != 0; i++) Press("KeyUp", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.TITLE_HANDOVER_TOP, Open());
			Assert.Equal("Carry over a finished game?", Shown("mtxt_cmd_n_001"));
			Assert.Equal("Yes", Shown("mtxt_cmd_n_002"));
			Assert.Equal("No", Shown("mtxt_cmd_n_003"));
			Press("KeyButton1");
			Assert.Equal(MENU_ID.TITLE, Open());

			// The fourth entry is the new game+ page: its heading and its text.
			for (int i = 0; i < 3; i++) Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.TITLE_NEW_GAME_PLUS, Open());
			Assert.Equal("New Game+", Shown("mtxt_rcdti_n"));
			Assert.StartsWith("Start a new game with what a finished game left you:\n", Shown("sttxt_n_n"));
			Press("KeyButton1");
			Assert.Equal(MENU_ID.TITLE, Open());

			// The fifth shows the four licence pages, one under the other, and scrolls them.
			Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.LICENCE, Open());
			MenuObjectTexture[] pages = Pictures();
			Assert.Equal(4, pages.Length);
			foreach (MenuObjectTexture page in pages) Assert.Equal((960f, 540f), (page.width, page.height));
			Assert.Equal(pages[0].position.y - 540f, pages[1].position.y);
			float top = pages[0].position.y;
			Run(30, "KeyDown");
			Assert.True(pages[0].position.y > top);
			Press("KeyButton1");
			Assert.Equal(MENU_ID.TITLE, Open());
		}
		finally
		{
			if (Open() != MENU_ID.TITLE) BackToTitle();
		}
	}

	[Fact]
	public void TheFieldMenuShowsThePlaceTheFormationTheTechniquesTheSavedPlaceAndTheSynopsis()
	{
		SaveData.SaveDataOne[] summaries = (SaveData.SaveDataOne[])SaveData.m_SaveData.Clone();
		int slot = SaveData.m_CurrentSaveLoadSlot;
		uint count = SaveData.m_saveCount;
		try
		{
			NewGame();
			GameCore.m_partyWork._party_money = 4321;
			// The menu key on the start map opens MAIN with the party's formation and the place.
			Press("KeyButton2", 60);
			Assert.Equal(MENU_ID.MAIN, Open());
			Assert.Equal("Open Ranks 5", Shown("mtxt_frm_n"));
			Assert.Equal("Ashford", Shown("mtxt_placem_n"));

			// Techniques, learn, sword: the learnt sword technique with its cost caption and explanation.
			Press("KeyDown", 2);
			Press("KeyButton0");
			Press("KeyButton0");
			Assert.Equal(MENU_ID.TEC, Open());
			Press("KeyButton3");
			Assert.Equal(MENU_ID.TEC_SELECT_TYPE, Open());
			Press("KeyButton0");
			Assert.Equal(MENU_ID.TEC_SELECT, Open());
			Assert.Equal("Slash", Shown("mtxt_mgcp_001"));
			Assert.Equal(("Cost", "WP"), (Shown("mtxt_cmd_532_R"), Shown("mtxt_cmd_493_R")));
			Assert.Equal("Cuts with a sword.", Shown("mtxt_n_001"));
			for (int i = 0; i < 4 && Open() != MENU_ID.MAIN; i++) Press("KeyButton1");
			Assert.Equal(MENU_ID.MAIN, Open());

			// Saving in the first slot (the cursor on yes); the slot then holds the party and shows the place the hero
			// saved in.
			for (int i = 0; i < 7 && Cursor() != 6; i++) Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SAVE_SELECT, Open());
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SAVE_CHECK, Open());
			Press("KeyUp", 2);
			Press("KeyButton0", 120);
			Assert.Equal(MENU_ID.MAIN, Open());
			Assert.Equal(1, SaveData.m_CurrentSaveLoadSlot);
			Assert.Equal(4321, SaveData.m_SaveData[1].m_partyWork._party_money);
			Assert.Equal("Ashford", SaveData.m_SaveData[1].m_partyWork._hero_map_name);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SAVE_SELECT, Open());
			Assert.Equal("Ashford", Shown("mtxt_placem_n"));
			Press("KeyButton1");
			Assert.Equal(MENU_ID.MAIN, Open());

			// The synopsis key, the first list: the record open since the new game, then its two pages.
			Press("KeyButton3");
			Assert.Equal(MENU_ID.SCENARIO_TOP, Open());
			Press("KeyButton0");
			ReadRecord("A Journey Begins", "Ashford");
			string name = GameCore.m_partyWork._hero_name;
			Assert.Equal(name + " set out from a quiet house in Ashford\nwith little more than a weapon and a few coins.", Shown("sttxt_n_n"));
			Assert.Equal("2", Shown("sttxt_pagex_R"));
			Press("KeyRight", 2);
			Assert.StartsWith("Rumours of monsters", Shown("sttxt_n_n"));
		}
		finally
		{
			BackToTitle();
			SaveData.m_SaveData = summaries;
			SaveData.m_CurrentSaveLoadSlot = slot;
			SaveData.m_saveCount = count;
		}
	}

	[Fact]
	public void TheShopkeepersShopShowsItsCaptionsAndOneTextForEachItemAndChoiceAndHeOpensTheSecondRecord()
	{
		const int ShortSword = 8, Buckler = 80;
		var thrown = new List<System.Exception>();
		System.Action<System.Exception> old = PlayerLoop.exceptionHandler;
		try
		{
			NewGame();
			// What the game throws in a frame lands here.
			PlayerLoop.exceptionHandler = thrown.Add;
			// Out by the start map's exit to the area map's second place, m03out; one step down faces the shopkeeper,
			// who says his line and, at a key, opens the item shop his script names. Record 2 is closed until then.
			ToTheSecondMap();
			Assert.False(GameCore.m_partyWork._record_flag[2]);
			WalkTo(10, 9);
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
			Assert.Equal(("What will it be?", "Buy", "Sell"), (Shown("mtxt_cmd_n_001"), Shown("mtxt_cmd_n_002"), Shown("mtxt_cmd_n_003")));

			// The stock: each row is its item's own name, the chosen one explained below; the short sword's attack
			// under its word.
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SHOP_ITEM_BUY_LIST, Open());
			int item = ((MenuShopItemList)MenuManager.Instance.GetCurrentMenu()).GetSelectItemId();
			string name = MenuListText.GetText((int)MenuSheetType.ITEM, item + 1, 1);
			Assert.NotEmpty(name);
			Assert.Equal(name, Shown("mtxt_itm_n_001"));
			Assert.NotEmpty(Shown("mtxt_n_001"));
			Assert.Equal(MenuListText.GetText((int)MenuSheetType.ITEM_EX, item + 1, 1).Split('\n')[0], Shown("mtxt_n_001"));
			Assert.Equal(ShortSword, item);
			Assert.Equal(("Atk", "8"), (Shown("mtxt_cmd_n_001"), Shown("sttxt_n_001_R")));
			Assert.Equal(ItemLine(ShortSword), Shown("mtxt_n_001"));
			// The buckler's defence and magic defence, each under its word.
			Press("KeyDown", 4);
			item = ((MenuShopItemList)MenuManager.Instance.GetCurrentMenu()).GetSelectItemId();
			Assert.Equal(Buckler, item);
			name = MenuListText.GetText((int)MenuSheetType.ITEM, item + 1, 1);
			MenuManager.GetArmorDEF(Buckler, out int def, out int mdef);
			Assert.Equal(("Def", def.ToString(), "M.Def", mdef.ToString()),
				(Shown("mtxt_cmd_n_001"), Shown("sttxt_n_001_R"), Shown("mtxt_cmd_n_002"), Shown("sttxt_n_002_R")));

			// With money enough, buying asks with yes and no, each its own word, beside the same words, the price under
			// the price's word and the counts owned and worn; yes pays and puts the item in the bag.
			GameCore.m_partyWork._party_money = 10000;
			int held = MenuManager.GetItemNum(item);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SHOP_ITEM_BUY_CHECK, Open());
			Assert.Equal(name, Shown("mtxt_itm_n_001"));
			Assert.Equal(("Def", "M.Def"), (Shown("mtxt_cmd_n_001"), Shown("mtxt_cmd_n_002")));
			Assert.Equal(("Price", "150"), (Shown("mtxt_cmd_051_001").Trim(), Shown("sttxt_crown_002_R")));
			Assert.Equal(("Owned", "Worn"), (Shown("mtxt_cmd_793"), Shown("mtxt_cmd_810")));
			Assert.Equal("Is that all right?", Shown("mtxt_cmd_n_003"));
			Assert.Equal(("Yes", "No"), (Shown("mtxt_cmd_022"), Shown("mtxt_cmd_170")));
			Press("KeyLeft", 2);
			Press("KeyButton0", 5);
			Assert.Equal("Thank you!", Shown("mtxt_cmd_n_003"));
			Assert.Equal(10000 - DataTable.item_basic_data_table[item]._price, GameCore.m_partyWork._party_money);
			Assert.Equal(held + 1, MenuManager.GetItemNum(item));

			// The sell check labels what an item fetches with the same word.
			for (int i = 0; i < 3 && Open() != MENU_ID.SHOP_ITEM_TOP; i++) Press("KeyButton1");
			Press("KeyDown", 4);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SHOP_ITEM_SELL_LIST, Open());
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SHOP_ITEM_SELL_CHECK, Open());
			Assert.Equal("Price", Shown("mtxt_cmd_051_001").Trim());
			for (int i = 0; i < 6 && (Open() != MENU_ID.NONE || GameCore.IsEvent()); i++) Press("KeyButton1");
			Assert.Equal(GameCore.State.FIELD, GameCore.m_state);

			// His script has opened record 2: the field menu's synopsis key, its third row (memories), the
			// progression order: the record, its place and its page.
			Press("KeyButton2", 60);
			Assert.Equal(MENU_ID.MAIN, Open());
			Press("KeyButton3");
			Assert.Equal(MENU_ID.SCENARIO_TOP, Open());
			Press("KeyDown", 2);
			Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SCENARIO_MEMORY, Open());
			Press("KeyButton0");
			Press("KeyButton0");
			ReadRecord("The Market Town", "Ashford Market");
			Assert.Equal("In Ashford Market the shopkeepers were glad of\nany traveller with money to spend.", Shown("sttxt_n_n"));
			Assert.Empty(thrown);
		}
		finally
		{
			PlayerLoop.exceptionHandler = old;
			BackToTitle();
		}
	}
}
