using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BattleLogic;
using MMenu;
using UnityEngine;
using Xunit;
using static GameBoot;

/// <summary>
/// What shipped scripts set for other parts of the game, each reached by play from the title: the shopkeeper
/// on m03out opens synopsis record 2, which the synopsis's memories list and show; the champion on m03out
/// sets flag 113 before his battle, so that escaping it is refused, while the start map's monster can be fled.
/// Each test leaves the game on the title.
/// </summary>
public class ScriptFlagJobsTests : IDisposable
{
	readonly List<Exception> m_thrown = new List<Exception>();

	static MENU_ID Open()
	{
		MenuBase menu = MenuManager.Instance.GetCurrentMenu();
		return menu == null ? MENU_ID.NONE : menu.GetMenuType();
	}

	// Holds the action for one frame, then lets the game settle; keeps what the frames threw.
	void Press(string action, int frames = 40)
	{
		Action<Exception> old = PlayerLoop.exceptionHandler;
		PlayerLoop.exceptionHandler = m_thrown.Add;
		try
		{
			Program.Frames(frames, new Dictionary<int, List<string>> { { 1, new List<string> { action } } }, TextWriter.Null);
		}
		finally
		{
			PlayerLoop.exceptionHandler = old;
		}
	}

	static T Get<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	// The text an object of the open menu's window shows.
	static string Shown(string name)
	{
		MenuObjectFont font = Get<MenuWindow>(MenuManager.Instance.GetCurrentMenu(), "m_menuWindow").GetMenuObject<MenuObjectFont>(name);
		Assert.True(font.isVisible, name + " is hidden");
		return font.GetText();
	}

	public void Dispose()
	{
		// A battle that failed half way cannot term itself: it is left for a fresh one (as BattleTests does).
		if (GameCore.m_state == GameCore.State.BATTLE)
		{
			GameCore.m_battle = new BattleScene();
			GameCore.m_battle.setup();
			GameCore.m_state = GameCore.State.FIELD;
		}
		GameBoot.BackToTitle();
	}

	static object Cmd()
	{
		return GameCore.m_state == GameCore.State.BATTLE ? GameCore.m_battle._cmd : null;
	}

	// Waits for the battle's command list, then pages left to the leave page (6) and decides its second row, escape.
	void Escape()
	{
		for (int i = 0; i < 100 && (Cmd() == null || Get<CommandMode.CommandModeState>(Cmd(), "state") != CommandMode.CommandModeState.COMMAND); i++) Run(8);
		for (int i = 0; i < 7 && Get<int>(Cmd(), "cursorPage") != 6; i++) Press("KeyLeft", 8);
		Press("KeyDown", 8);
		Assert.Equal((6, 1), (Get<int>(Cmd(), "cursorPage"), Get<int>(Cmd(), "cursorLine")));
		// The row and the explanation the leave page shows (MAGIC_PC and MAGIC_EX 259).
		Assert.Equal("Escape", Get<string>(Cmd(), "currentDrawString"));
		Assert.Equal("The party flees the battle.", Get<string>(Get<CommandDescText>(Cmd(), "commandDescWindow"), "descText"));
		Press("KeyButton0", 8);
	}

	[Fact]
	public void TheShopkeeperOpensTheSecondRecordWhichTheSynopsisMemoriesListAndShow()
	{
		GameBoot.NewGame();
		Run(60);
		ToTheSecondMap();
		// Record 2 is closed until the shopkeeper is talked to.
		Assert.False(GameCore.m_partyWork._record_flag[2]);
		// One step down faces the shopkeeper; his shop is closed again.
		Run(8, "KeyDown");
		Run(10);
		Press("KeyButton0", 60);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SHOP_ITEM_TOP, Open());
		for (int i = 0; i < 5 && (Open() != MENU_ID.NONE || GameCore.IsEvent()); i++) Press("KeyButton1");
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);

		// The field menu's synopsis key, its third row (memories), the progression order: the record, its place and its page.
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
		Assert.Equal(MENU_ID.SCENARIO_SELECT, Open());
		Assert.Equal("The Market Town", Shown("mtxt_rcdti_n_001"));
		Assert.Equal("Ashford Market", Shown("mtxt_placem_n"));
		Press("KeyButton0");
		Assert.Equal(MENU_ID.SCENARIO, Open());
		Assert.Equal("The Market Town", Shown("mtxt_rcdti_n"));
		Assert.Equal("In Ashford Market the shopkeepers were glad of\nany traveller with money to spend.", Shown("sttxt_n_n"));
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void TheStartMapsMonsterCanBeFledButTheChampionsBattleRefusesEscape()
	{
		GameBoot.NewGame();
		Run(60);
		// The start map's monster stands two cells right of the hero: walking right touches it.
		for (int i = 0; i < 30 && GameCore.m_field.m_state == Field.State.NORMAL; i++) Run(1, "KeyRight");
		Escape();
		for (int i = 0; i < 100 && GameCore.m_state == GameCore.State.BATTLE; i++) Run(8);
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.Equal(BattleWork.kind_id_battle_state.ESCAPE, BattleWork.battle_state_id);
		Run(60);

		// Back to the start cell, then to m03out and the champion at (7,5).
		Run(8, "KeyLeft");
		ToTheSecondMap();
		Run(24, "KeyLeft");
		Run(8 * 2 + 2, "KeyUp");
		Assert.Equal((7, 6), (GameCore.m_field.m_player.m_cell_x, GameCore.m_field.m_player.m_cell_y));
		Press("KeyButton0");
		Press("KeyButton0");
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		Assert.Equal(250, BattleWork.event_battle_id);
		Escape();
		// The refusal: the window shows, the command list waits, and a key closes it again.
		object window = Get<BattleEscapeWindow>(Cmd(), "escapeWindow");
		Assert.True(Get<bool>(window, "isVisible"));
		Assert.Equal("Cannot Flee!", Get<string>(window, "message"));
		Assert.Equal(CommandMode.CommandModeState.ESCAPE, Get<CommandMode.CommandModeState>(Cmd(), "state"));
		Press("KeyButton0", 8);
		Assert.False(Get<bool>(window, "isVisible"));
		Assert.Equal(CommandMode.CommandModeState.COMMAND, Get<CommandMode.CommandModeState>(Cmd(), "state"));
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		Assert.Empty(m_thrown);
	}
}
