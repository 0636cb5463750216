using System;
using System.Collections.Generic;
using System.Linq;
using MMenu;
using Xunit;
using static GameBoot;

/// <summary>
/// The shop jobs, reached by walking from a new game to m03out: the spell shop (buy, seal), the spell master
/// (the strong spell), the warehouse, the inn and a sparring partner stand on row 12, the item shop at (10,10).
/// Each test starts a new game from the title as the player does and leaves by the game's soft reset.
/// </summary>
public class ShopJobsTests : IDisposable
{
	readonly List<Exception> m_thrown = new List<Exception>();
	readonly Action<Exception> m_handler;

	public ShopJobsTests()
	{
		// What the game throws in a frame lands here.
		m_handler = UnityEngine.PlayerLoop.exceptionHandler;
		UnityEngine.PlayerLoop.exceptionHandler = m_thrown.Add;
	}

	public void Dispose()
	{
		UnityEngine.PlayerLoop.exceptionHandler = m_handler;
		BackToTitle();
	}

	// The item shop's rows: the short sword, the buckler, the leather armour, the salve, the herb.
	const int Salve = 0;
	const int Herb = 224;
	// The salve's battle command (its item skill), the spell shop's spell, the master's, the sword's first
	// technique.
	const int SalveCommand = 8;
	const int Spell = 170;
	const int StrongSpell = 176;
	const int Technique = 16;

	static PlayerWork HeroWork => GameCore.m_playerWork[GameCore.m_partyWork._tsuikajun[0]];

	static PartyWork Party => GameCore.m_partyWork;

	// Stands above the NPC at (x, y), row 10 or 12, faces it and talks. Rows 8, 9 and 11 are free; row 10
	// has NPCs at 7, 10, 13 and 16, so the way between the rows is the column left of the NPC's (4 for 4).
	static void TalkTo(int x, int y)
	{
		if (Hero.m_cell_y != y - 1)
		{
			WalkTo(x == 4 ? 4 : x - 1, Hero.m_cell_y);
			WalkTo(Hero.m_cell_x, y - 1);
		}
		WalkTo(x, y - 1);
		Run(3, "KeyDown");
		Run(10);
		Run(2, "KeyButton0");
		Run(60);
	}

	// Buys the first spell of a spell seller's first school for the first member, from what his script
	// opens: the top, the school, the member, the spell, then yes (the check starts on no). The menus are the
	// ones each decide key opens.
	static void Learn(params MENU_ID[] menus)
	{
		foreach (MENU_ID menu in menus)
		{
			Press("KeyButton0");
			Assert.Equal(menu, Open());
		}
		Press("KeyLeft", 4);
		Press("KeyButton0");
	}

	static readonly MENU_ID[] SpellShop = { MENU_ID.SHOP_ART_TOP, MENU_ID.SHOP_ART_SELECT, MENU_ID.SHOP_ART_BUY_CHARA, MENU_ID.SHOP_ART_BUY_LIST, MENU_ID.SHOP_ART_BUY_CHECK };

	// The spell shop's Wind Dart, for 60 of the new game's 100 crowns.
	static void BuySpell()
	{
		TalkTo(4, 12);
		Learn(SpellShop);
		Assert.Equal(Spell, HeroWork._jyutu_equip[0]);
		Leave();
	}

	// Backs out of the menus to the field.
	static void Leave()
	{
		for (int i = 0; i < 6 && Open() != MENU_ID.NONE; i++) Press("KeyButton1");
		Run(60);
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
	}

	// Buys count of the item shop's row (10,10): the list, the row, count, yes.
	static void BuyItem(int row, int count)
	{
		TalkTo(10, 10);
		Press("KeyButton0");
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ITEM_BUY_LIST, Open());
		for (int i = 0; i < row; i++) Press("KeyDown", 4);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ITEM_BUY_CHECK, Open());
		for (int i = 1; i < count; i++) Press("KeyRB", 4);
		Press("KeyLeft", 4);
		Press("KeyButton0", 60);
		Leave();
	}

	// The field menu (its key on the field), then its fourth row, the items.
	static void OpenItems()
	{
		Press("KeyButton2");
		Assert.Equal(MENU_ID.MAIN, Open());
		for (int i = 0; i < 3; i++) Press("KeyDown", 4);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.ITEM, Open());
	}

	// Answers the message window's choice: the cursor down to the row, then the key that takes it.
	static void Choose(int row)
	{
		for (int i = 0; i < row; i++) Press("KeyDown", 10);
		Press("KeyButton1", 60);
	}

	// Talks to the sparring partner at (16,12) and fights his goblin: each turn picks the command
	// turn(n, pages) = (page, line) of the hero's command pages (0-3 the weapons, 5 the spells, 6 defend and
	// escape); the other phases are sped on by the decide key, as the README's example does. Returns the
	// skills the hero's actions used, as the battle logic decided them.
	static List<int> Spar(Func<int, List<List<int>>, (int page, int line)> turn)
	{
		TalkTo(16, 12);
		Press("KeyButton0", 60);
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		var used = new List<int>();
		int n = 0;
		for (int t = 0; t < 600 && GameCore.m_state == GameCore.State.BATTLE; t++)
		{
			Run(4);
			foreach (BattleAction a in BattleWork.decide_actions ?? new List<BattleAction>())
			{
				if (a._me.Count > 0 && a._me[0] == 0 && a._animationType == 0 && !used.Contains(a._skill_id)) used.Add(a._skill_id);
			}
			CommandMode cmd = GameCore.m_battle._cmd;
			var pages = cmd == null ? null : Field<List<List<int>>>(cmd, "commandPageList");
			if (pages == null || pages.Count == 0 || Field<object>(cmd, "state").ToString() != "COMMAND" || Field<object>(cmd, "UIPhase").ToString() != "NORMAL")
			{
				Run(2, "KeyButton0");
				continue;
			}
			var (page, line) = turn(n++, pages);
			for (int k = 0; k < 8 && Field<int>(cmd, "cursorPage") != page; k++) Press("KeyLeft", 4);
			for (int k = 0; k < 8 && Field<int>(cmd, "cursorLine") != line; k++) Press("KeyDown", 4);
			Press("KeyButton0", 10);
			Press("KeyButton0", 10);
		}
		Run(90);
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		return used;
	}

	[Fact]
	public void ASpellIsBoughtFromTheSpellShopAndSealedAndTheMasterTeachesTheStrongSpell()
	{
		NewGame();
		ToTheSecondMap();
		int money = Party._party_money;
		TalkTo(4, 12);
		Assert.Equal("Spells for sale. I also seal the ones you no longer want.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Learn(SpellShop);
		Assert.Equal(money - 60, Party._party_money);
		Assert.Equal(Spell, HeroWork._jyutu_equip[0]);

		// Seal: the top's second choice, the member, the spell, then yes.
		for (int i = 0; i < 4 && Open() != MENU_ID.SHOP_ART_TOP; i++) Press("KeyButton1");
		Press("KeyDown", 4);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ART_SEAL_CHARA, Open());
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ART_SEAL, Open());
		Press("KeyButton0", 10);
		Press("KeyLeft", 4);
		Press("KeyButton0");
		Assert.Equal(-1, HeroWork._jyutu_equip[0]);

		// Sealed, the spell is on sale again, but 40 crowns do not buy it.
		for (int i = 0; i < 4 && Open() != MENU_ID.SHOP_ART_TOP; i++) Press("KeyButton1");
		Press("KeyUp", 4);
		Learn(SpellShop[1..]);
		Assert.Equal(-1, HeroWork._jyutu_equip[0]);
		Assert.Equal(money - 60, Party._party_money);
		Leave();

		// The master, beside: the school his word opens, the member, the spell, yes; he asks no fee.
		TalkTo(7, 12);
		Assert.Equal("I teach the great spell of the azure dragon.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Learn(MENU_ID.STRONG_ART_TOP, MENU_ID.STRONG_ART_SELECT, MENU_ID.STRONG_ART_BUY_CHARA, MENU_ID.STRONG_ART_BUY_LIST, MENU_ID.STRONG_ART_BUY_CHECK);
		Assert.Equal(StrongSpell, HeroWork._jyutu_equip[0]);
		Assert.Equal(money - 60, Party._party_money);
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void AHerbGoesIntoTheWarehouseAndComesBack()
	{
		NewGame();
		ToTheSecondMap();
		BuyItem(4, 1);
		Assert.Equal(1, MenuManager.GetItemNum(Herb));
		TalkTo(10, 12);
		Assert.Equal("I will keep your things safe.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.WAREHOUSE_TOP, Open());

		// Deposit: the bag's list, the herb.
		Press("KeyButton0");
		Assert.Equal(MENU_ID.WAREHOUSE_DEPOSIT, Open());
		Press("KeyButton0");
		Assert.Equal(0, MenuManager.GetItemNum(Herb));
		Assert.Equal(1, Party._stock_item[Herb]);

		// Withdraw: the top's second choice; the first kind (weapons) lists nothing, the third (items) the herb.
		Press("KeyButton1");
		Press("KeyDown", 4);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.WAREHOUSE_WITHDRAW_SELECT, Open());
		// Its three kinds are named for what they list, in place of the layout's texts.
		MenuBase select = MenuManager.Instance.GetCurrentMenu();
		var window = Field<MenuWindow>(select, "m_menuWindow");
		Assert.Equal(new[] { "Weapons & shields", "Armour", "Items" },
			new[] { "mtxt_cmd_455", "mtxt_cmd_163", "mtxt_cmd_164" }.Select(n => window.GetMenuObject<MenuObjectFont>(n).GetText()));
		Press("KeyButton0");
		Assert.Equal(MENU_ID.WAREHOUSE_WITHDRAW, Open());
		Press("KeyButton0");
		Assert.Equal(1, Party._stock_item[Herb]);
		Press("KeyButton1");
		Press("KeyDown", 4);
		Press("KeyDown", 4);
		Press("KeyButton0");
		Press("KeyButton0");
		Assert.Equal(1, MenuManager.GetItemNum(Herb));
		Assert.Equal(0, Party._stock_item[Herb]);
		Leave();
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void TheInnRefusesAnEmptyPurseThenTakesItsFeeAndHealsAndAHerbHealsFromTheFieldMenu()
	{
		// The magic favourite (one up from the first weapon wraps to the last) gives 5 JP; the spell and two herbs
		// take all 100 crowns.
		NewGame(false, 1);
		ToTheSecondMap();
		BuySpell();
		BuyItem(4, 2);
		Assert.Equal(0, Party._party_money);
		Assert.Equal(2, MenuManager.GetItemNum(Herb));

		// A cast spends 2 JP; escaping wins no money.
		Spar((n, pages) => n == 0 ? (5, 0) : (6, 1));
		Assert.Equal(3, HeroWork._jyutu_p);
		Assert.Equal(0, Party._party_money);

		// The inn asks; yes with an empty purse is refused and heals nothing.
		TalkTo(13, 12);
		Assert.Equal("One crown a head for the night. Will you stay?", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Choose(0);
		Assert.Equal("You are short of money. Come back later.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Press("KeyButton0", 60);
		Assert.False(GameCore.IsEvent());
		Assert.Equal(3, HeroWork._jyutu_p);

		// The field menu's items: the herb, explained, the member. It heals 5 up to the maximum; a second one on a
		// member at full health is refused and kept.
		OpenItems();
		Assert.NotEmpty(ItemLine(Herb));
		Assert.Equal(ItemLine(Herb), Shown("mtxt_n_001"));
		Press("KeyButton0");
		object member = Field<object>(MenuManager.Instance.GetCurrentMenu(), "m_proc");
		Press("KeyButton0");
		Assert.Equal(HeroWork._jyutu_p_max, HeroWork._jyutu_p);
		Assert.Equal(1, MenuManager.GetItemNum(Herb));
		Assert.Equal(member, Field<object>(MenuManager.Instance.GetCurrentMenu(), "m_proc"));
		Press("KeyButton0");
		Assert.Equal(1, MenuManager.GetItemNum(Herb));
		Leave();

		// Cast again and win; the inn takes a crown a head and restores the JP.
		Spar((n, pages) => n == 0 ? (5, 0) : (0, 0));
		Assert.Equal(3, HeroWork._jyutu_p);
		int money = Party._party_money;
		Assert.True(money > 0);
		TalkTo(13, 12);
		Choose(0);
		Assert.Equal("Sleep well.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Assert.Equal(money - Party._party_number, Party._party_money);
		Assert.Equal(HeroWork._jyutu_p_max, HeroWork._jyutu_p);
		Press("KeyButton0", 60);
		Assert.False(GameCore.IsEvent());
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void InBattleTheHeroUsesTheCarriedSalveCastsTheBoughtSpellAndLearnsATechniqueHeThenUses()
	{
		NewGame(false, 1);
		ToTheSecondMap();
		BuySpell();
		BuyItem(3, 1);
		Assert.Equal(1, MenuManager.GetItemNum(Salve));

		// From the field menu's items the salve goes to a free weapon slot (the magic favourite's second
		// slot already holds one).
		OpenItems();
		Press("KeyButton0");
		Press("KeyButton0");
		Leave();
		Assert.Equal(Salve, HeroWork._weapon2);
		Assert.Equal(0, MenuManager.GetItemNum(Salve));

		// Its page offers the salve's command; the spells' page the bought spell.
		List<List<int>> first = null;
		List<int> used = Spar((n, pages) =>
		{
			first ??= pages.ConvertAll(p => new List<int>(p));
			return n == 0 ? (2, 0) : n == 1 ? (5, 0) : (0, 0);
		});
		Assert.Equal(SalveCommand, first[2][0]);
		Assert.Equal(new List<int> { Spell }, first[5]);
		Assert.Equal(new List<int> { SalveCommand, Spell }, used.GetRange(0, 2));
		Assert.Equal(-1, HeroWork._weapon2);
		Assert.Equal(3, HeroWork._jyutu_p);

		// The sword's attack sparks Knee Split now and then: it is used at once and kept.
		for (int i = 0; i < 30 && Array.IndexOf(HeroWork._waza_equip, Technique) < 0; i++)
		{
			used = Spar((n, pages) => (0, 0));
		}
		Assert.Contains(Technique, HeroWork._waza_equip);
		Assert.Contains(Technique, used);

		// Then the sword's page offers it; it costs 2 WP.
		int wp = HeroWork._waza_p;
		List<int> sword = null;
		used = Spar((n, pages) =>
		{
			sword ??= new List<int>(pages[0]);
			return (0, n == 0 ? pages[0].IndexOf(Technique) : 0);
		});
		Assert.Contains(Technique, sword);
		Assert.Equal(Technique, used[0]);
		Assert.Equal(wp - 2, HeroWork._waza_p);
		Assert.Empty(m_thrown);
	}
}
