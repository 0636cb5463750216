using System.Collections.Generic;
using MMenu;
using Rewired;
using Xunit;
using static GameBoot;

public class MenuTests
{
	// As the field (menu key) and the shop script open a menu.
	static void OpenFromField(MENU_ID id)
	{
		MenuManager.Instance.NextMenu(id);
		GameCore.m_state = GameCore.State.MENU;
		Run(40);
		Assert.Equal(id, Open());
	}

	[Fact]
	public void ANewGameFromTheTitleMakesTheHeroOnTheStartMapWhereHeldKeysWalkHimUpToAWall()
	{
		try
		{
			NewGame();
			Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
			Assert.Equal(Field.State.NORMAL, GameCore.m_field.m_state);
			Assert.Equal(MENU_ID.NONE, Open());
			Assert.Equal(1, GameCore.m_partyWork._party_number);
			Assert.NotEqual(255, GameCore.m_partyWork._tsuikajun[0]);
			Assert.True(GameCore.m_playerWork[GameCore.m_partyWork._tsuikajun[0]]._once_join);
			// The hero's start script has put the chosen hero on the start map.
			Assert.Equal(BgMap.GetFloorIndex("m03f1a"), GameCore.m_partyWork._hero_map_id);
			Assert.Equal((32, 51), Cell);
			Assert.Equal(GameCore.m_scriptDrive.NpcNumberToPicNumber(GameCore.m_partyWork._tsuikajun[0]), Hero.m_pic_no);
			Assert.False(GameCore.IsEvent());

			Run(8, "KeyRight");
			Run(10);
			Assert.Equal((33, 51), Cell);
			// The room's last row (55) is wall but for the exit at column 31: walking down stops on row 54 however long the key is held.
			Run(60, "KeyDown");
			Run(10);
			Assert.Equal((33, 54), Cell);
			Assert.Equal(54 * 8, Hero.m_y);
		}
		finally
		{
			BackToTitle();
		}
	}

	[Fact]
	public void TheFieldMenuOpensAnItemListAndTheStatusOfAMemberAndClosesBackToTheField()
	{
		var thrown = new List<System.Exception>();
		System.Action<System.Exception> old = UnityEngine.PlayerLoop.exceptionHandler;
		try
		{
			NewGame();
			UnityEngine.PlayerLoop.exceptionHandler = thrown.Add;
			// The recruits at (4,5) of m03out join: from below them, facing up, talk and answer.
			ToTheSecondMap();
			WalkTo(4, 6);
			Run(2, "KeyUp");
			Press("KeyButton0");
			Press("KeyButton0");
			Run(20);
			Assert.Equal(3, MenuManager.GetPartyMemberNum());
			OpenFromField(MENU_ID.MAIN);
			for (int i = 0; i < 3; i++) Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.ITEM, Open());
			Press("KeyButton1");
			Assert.Equal((MENU_ID.MAIN, 3), (Open(), Cursor()));
			// RB opens the member list; the hero's stats, then RB to the next member and LB back past the first to the last.
			Press("KeyRB");
			Assert.Equal(MENU_ID.CHARA_SELECT_STE, Open());
			Press("KeyButton0");
			Assert.Equal(MENU_ID.STATUS, Open());
			foreach ((int member, string name, string key) in new[] { (0, "Julian", "KeyRB"), (1, "Ellen", "KeyLB"), (0, "Julian", "KeyLB"), (2, "Thomas", null) })
			{
				PlayerWork w = GameCore.m_playerWork[MenuManager.GetPartyCharaId(member)];
				Assert.Equal(name, Shown("mtxt_player_n"));
				Assert.Equal(($"{w._lp}", $"{w._waza_p}", $"{w._jyutu_p}", $"{w._strength}"),
					(Shown("sttxt_lp_R"), Shown("sttxt_waza_R"), Shown("sttxt_jutsu_R"), Shown("sttxt_ude_R")));
				if (key != null) Press(key);
			}
			// Cancel hands the member back to the list's cursor, then to the field menu, then to the field.
			Press("KeyButton1");
			Assert.Equal((MENU_ID.CHARA_SELECT_STE, 2), (Open(), Cursor()));
			Press("KeyButton1");
			Assert.Equal(MENU_ID.MAIN, Open());
			Press("KeyButton1");
			Assert.Equal(MENU_ID.NONE, Open());
			Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
			Assert.Empty(thrown);
		}
		finally
		{
			UnityEngine.PlayerLoop.exceptionHandler = old;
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
			for (int i = 0; i < 5 && Field<int>(title, "m_select") != 0; i++) Press("KeyUp", 2);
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
			Assert.Equal(0, Field<int>(title, "m_select"));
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
			// The worn sword's attack under its word.
			Assert.Equal(("Atk", "8"), (Shown("mtxt_cmd_455"), Shown("sttxt_kogeki_R")));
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
			// The worn armour's defence and magic defence, each under its word, and its explanation.
			MenuManager.GetArmorDEF(96, out int adef, out int amdef);
			Assert.Equal(("Def", adef.ToString(), "M.Def", amdef.ToString()),
				(Shown("mtxt_cmd_455"), Shown("sttxt_kogeki_R"), Shown("mtxt_cmd_n_002"), Shown("sttxt_n_002")));
			Assert.Equal(ItemLine(96), Shown("mtxt_n_001"));
			// Change on the armour slot swaps among the armour slots: down and back up, the
			// cursor is on the worn armour again and its figures, not the sword's, are shown.
			Press("KeyButton3");
			Press("KeyDown");
			Press("KeyUp");
			Assert.Equal(("Def", adef.ToString(), "M.Def", amdef.ToString()),
				(Shown("mtxt_cmd_455"), Shown("sttxt_kogeki_R"), Shown("mtxt_cmd_n_002"), Shown("sttxt_n_002")));
			Assert.Equal(ItemLine(96), Shown("mtxt_n_001"));
			Press("KeyButton1");
			Assert.Equal(MENU_ID.EQUIP, Open());
			Assert.Empty(thrown);
		}
		finally
		{
			UnityEngine.PlayerLoop.exceptionHandler = old;
			BackToTitle();
		}
	}

	[Fact]
	public void TheDashOptionsOnDashesWithoutTheKeyAndItsOffWalks()
	{
		try
		{
			NewGame();
			Run(60);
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
						dashes |= Hero.m_dash;
					}
					Run(20);
				}
				Assert.Equal(choice == "On", dashes);
			}
		}
		finally
		{
			BackToTitle();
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
}
