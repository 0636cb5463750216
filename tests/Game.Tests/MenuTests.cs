using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MMenu;
using Rewired;
using Xunit;

public class MenuTests
{
	static MENU_ID Open()
	{
		MenuBase menu = MenuManager.Instance.GetCurrentMenu();
		return menu == null ? MENU_ID.NONE : menu.GetMenuType();
	}

	static int Select(MenuBase menu)
	{
		return (int)menu.GetType().GetField("m_select", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
	}

	// Holds the action for one frame, then lets the menus settle.
	static void Press(string action, int frames = 40)
	{
		Program.Frames(frames, new Dictionary<int, List<string>> { { 1, new List<string> { action } } }, TextWriter.Null);
	}

	// From the title, as the player does: new game, the mode, a hero, the star, the weapon, and yes.
	internal static void NewGame()
	{
		GameBoot.Ensure();
		// Start from a settled title whatever another test left.
		BackToTitle();
		Program.Frames(30, new Dictionary<int, List<string>>(), TextWriter.Null);
		for (int i = 0; i < 5 && Select(MenuManager.Instance.GetCurrentMenu()) != 0; i++) Press("KeyUp", 2);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_HANDOVER_TOP, Open());
		Press("KeyDown", 2);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_MODE, Open());
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_CHARA, Open());
		Press("KeyButton0");
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_NAME, Open());
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_WEAPON, Open());
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_CHECKSTATUS, Open());
		Press("KeyLeft", 2);
		Press("KeyButton0");
	}

	// The game's own soft reset, back to the title that StartTests expects.
	internal static void BackToTitle()
	{
		GameCore.m_isSoftWareReset = true;
		Program.Frames(120, new Dictionary<int, List<string>>(), TextWriter.Null);
		Assert.Equal(GameCore.State.TITLE, GameCore.m_state);
		Assert.Equal(MENU_ID.TITLE, Open());
	}

	// As the field (menu key) and the shop script open a menu.
	static void OpenFromField(MENU_ID id)
	{
		MenuManager.Instance.NextMenu(id);
		GameCore.m_state = GameCore.State.MENU;
		Program.Frames(40, new Dictionary<int, List<string>>(), TextWriter.Null);
		Assert.Equal(id, Open());
	}

	[Fact]
	public void NewGameFromTheTitleMakesTheHeroAndStartsTheField()
	{
		try
		{
			NewGame();
			Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
			Assert.Equal(MENU_ID.NONE, Open());
			Assert.Equal(1, GameCore.m_partyWork._party_number);
			Assert.NotEqual(255, GameCore.m_partyWork._tsuikajun[0]);
			Assert.True(GameCore.m_playerWork[GameCore.m_partyWork._tsuikajun[0]]._once_join);
			// The hero's start script has put the chosen hero on the start map.
			Assert.Equal(BgMap.GetFloorIndex("m03f1a"), GameCore.m_partyWork._hero_map_id);
			Assert.Equal((32, 51), (GameCore.m_field.m_player.m_cell_x, GameCore.m_field.m_player.m_cell_y));
			Assert.Equal(GameCore.m_scriptDrive.NpcNumberToPicNumber(GameCore.m_partyWork._tsuikajun[0]), GameCore.m_field.m_player.m_pic_no);
			Assert.False(GameCore.IsEvent());
		}
		finally
		{
			BackToTitle();
		}
	}

	[Fact]
	public void TheFieldMenuOpensAnItemListAndClosesBackToTheField()
	{
		try
		{
			NewGame();
			OpenFromField(MENU_ID.MAIN);
			for (int i = 0; i < 3; i++) Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.ITEM, Open());
			Press("KeyButton1");
			Assert.Equal(MENU_ID.MAIN, Open());
			Assert.Equal(3, Select(MenuManager.Instance.GetCurrentMenu()));
			Press("KeyButton1");
			Assert.Equal(MENU_ID.NONE, Open());
			Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		}
		finally
		{
			BackToTitle();
		}
	}

	[Fact]
	public void BuyingInTheItemShopPaysAndPutsTheItemInTheBag()
	{
		try
		{
			NewGame();
			GameCore.m_partyWork._party_money = 10000;
			typeof(MenuManager).Assembly.GetType("ShopData").GetProperty("selectShopId").SetValue(null, 1);
			OpenFromField(MENU_ID.SHOP_ITEM_TOP);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SHOP_ITEM_BUY_LIST, Open());
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SHOP_ITEM_BUY_CHECK, Open());
			int item = MenuManager.Instance.GetFindPrevMenu<MenuShopItemList>().GetSelectItemId();
			int held = MenuManager.GetItemNum(item);
			Press("KeyLeft", 2);
			Press("KeyButton0");
			Assert.Equal(10000 - DataTable.item_basic_data_table[item]._price, GameCore.m_partyWork._party_money);
			Assert.Equal(held + 1, MenuManager.GetItemNum(item));
		}
		finally
		{
			BackToTitle();
		}
	}

	[Fact]
	public void BackingOutPopsTheStackedMenusAndCloseReturnsToTheSameTitle()
	{
		try
		{
			GameBoot.Ensure();
			MenuBase title = MenuManager.Instance.GetCurrentMenu();
			Assert.Equal(MENU_ID.TITLE, title.GetMenuType());
			for (int i = 0; i < 5 && Select(title) != 0; i++) Press("KeyUp", 2);
			Press("KeyButton0");
			Press("KeyDown", 2);
			Press("KeyButton0");
			MenuBase mode = MenuManager.Instance.GetCurrentMenu();
			Press("KeyButton0");
			Assert.Equal(MENU_ID.TITLE_CHARA, Open());
			Assert.Same(mode, MenuManager.Instance.GetPrevMenu());
			Assert.Same(title, MenuManager.Instance.GetPrevMenu(3));
			Press("KeyButton1");
			Assert.Same(mode, MenuManager.Instance.GetCurrentMenu());
			Press("KeyButton2");
			Assert.Same(title, MenuManager.Instance.GetCurrentMenu());
			Assert.Null(MenuManager.Instance.GetPrevMenu());
			Assert.Equal(0, Select(title));
		}
		finally
		{
			if (Open() != MENU_ID.TITLE) BackToTitle();
		}
	}

	[Fact]
	public void EquippingArmourFromTheFieldMenuRaisesDefenceAndTakesItFromTheBag()
	{
		var thrown = new List<System.Exception>();
		System.Action<System.Exception> old = UnityEngine.PlayerLoop.exceptionHandler;
		try
		{
			NewGame();
			// What the menus throw in a frame (the member list's labels, for one) lands here.
			UnityEngine.PlayerLoop.exceptionHandler = thrown.Add;
			int hero = MenuManager.GetPartyCharaId(0);
			// No armour worn and one leather armour in the bag.
			for (int i = 4; i < 8; i++) MenuManager.EquipPartyCharaItem(0, i, -1, false);
			GameCore.m_partyWork.add_item_to_backpack(96);
			int held = MenuManager.GetItemNum(96);
			MenuManager.GetCharaArmorTotal(hero, out int def, out _);
			OpenFromField(MENU_ID.MAIN);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.CHARA_SELECT_EQU, Open());
			Press("KeyButton0");
			Assert.Equal(MENU_ID.EQUIP, Open());
			// The first armour slot, then the first armour in the list (row 0 takes off what is worn).
			Press("KeyRight", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.EQUIP_SELECT, Open());
			Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.EQUIP, Open());
			Assert.Equal(96, MenuManager.GetCharaEquipId(hero, 4));
			MenuManager.GetCharaArmorTotal(hero, out int worn, out _);
			Assert.Equal(def + DataTable.search_armor(96)._physic_defense, worn);
			Assert.Equal(held - 1, MenuManager.GetItemNum(96));
			Assert.Empty(thrown);
		}
		finally
		{
			UnityEngine.PlayerLoop.exceptionHandler = old;
			BackToTitle();
		}
	}

	[Fact]
	public void SavingFromTheFieldMenuWritesTheChosenSlot()
	{
		SaveData.SaveDataOne[] summaries = (SaveData.SaveDataOne[])SaveData.m_SaveData.Clone();
		int slot = SaveData.m_CurrentSaveLoadSlot;
		uint count = SaveData.m_saveCount;
		try
		{
			NewGame();
			GameCore.m_partyWork._party_money = 4321;
			OpenFromField(MENU_ID.MAIN);
			for (int i = 0; i < 6; i++) Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SAVE_SELECT, Open());
			// The second slot, then yes (the cursor starts on no).
			Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.SAVE_CHECK, Open());
			Press("KeyUp", 2);
			Press("KeyButton0", 120);
			Assert.Equal(MENU_ID.MAIN, Open());
			Assert.Equal(4321, SaveData.m_SaveData[2].m_partyWork._party_money);
			Assert.Equal(2, SaveData.m_CurrentSaveLoadSlot);
		}
		finally
		{
			BackToTitle();
			SaveData.m_SaveData = summaries;
			SaveData.m_CurrentSaveLoadSlot = slot;
			SaveData.m_saveCount = count;
		}
	}

	static void Hold(KeyInput input, params string[] actions)
	{
		ReInput.SetPressed(actions);
		input.Update();
	}

	[Fact]
	public void HeldKeysFireOnceForButtonsAndRepeatForTheCursor()
	{
		GameBoot.Ensure();
		var input = new KeyInput();
		int ok = 0, down = 0;
		for (int i = 0; i < 40; i++)
		{
			Hold(input, "KeyButton0", "KeyDown");
			if (input.IsInputOne(InputManager.BUTTONFLAG.OK)) ok++;
			if (input.IsInputRepeat(2)) down++;
		}
		Hold(input);
		Hold(input);
		Assert.Equal(1, ok);
		Assert.InRange(down, 2, 39);
	}

	[Fact]
	public void KeyConfigSwapsKeepEveryBindingUniqueAndPadButtonsFollowTheJoyTable()
	{
		GameBoot.Ensure();
		CommonWork work = GameCore.m_commonWork;
		byte[] joy = (byte[])work._joy.Clone(), key = (byte[])work._key.Clone();
		try
		{
			var input = new KeyInput();
			KeyConfig.ChangeJoyButton(4, 4);
			KeyConfig.ChangeJoyButton(5, 5);
			Hold(input, "JoyButton0");
			Assert.Equal(InputManager.BUTTONFLAG.OK, input.GetInputOne());
			Hold(input);
			Hold(input, "JoyButton1");
			Assert.Equal(InputManager.BUTTONFLAG.CANCEL, input.GetInputOne());
			Hold(input);
			Hold(input);
			KeyConfig.ChangeJoyButton(4, 5);
			Assert.Equal(4, work._joy[5]);
			Assert.Equal(5, work._joy[4]);

			byte a = work._key[0], b = work._key[1];
			KeyConfig.ChangeKeyButton(0, b);
			Assert.Equal(b, work._key[0]);
			Assert.Equal(a, work._key[1]);
		}
		finally
		{
			work._joy = joy;
			work._key = key;
		}
	}
}
