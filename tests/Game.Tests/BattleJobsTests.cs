using System;
using System.Collections.Generic;
using System.Linq;
using BattleLogic;
using MMenu;
using UnityEngine;
using Xunit;
using static GameBoot;

/// <summary>
/// The battle jobs, each reached by play from the title: a new game, then walking and pressing keys. The start
/// map's monster hits the hero and is beaten, with the battle's music and the field's again after it, or is fled;
/// on m03out (the map entered from the area map) NPCs on row 5 start the rest: recruits who join the party (4,5),
/// a champion whose ogre cannot be beaten nor fled (7,5), the last battle (10,5), in which Sarah with her own bow
/// commands, and the tournament at (16,10). Each test leaves the game on the title by the soft reset that the
/// game itself uses.
/// </summary>
public class BattleJobsTests : IDisposable
{
	readonly List<Exception> m_thrown = new List<Exception>();
	readonly Action<Exception> m_handler = PlayerLoop.exceptionHandler;

	public BattleJobsTests()
	{
		// What the game throws in a frame lands here.
		PlayerLoop.exceptionHandler = m_thrown.Add;
	}

	public void Dispose()
	{
		PlayerLoop.exceptionHandler = m_handler;
		BackToTitle();
	}

	// Presses the decide key every eighth frame, as a player who fights on, until done or the limit.
	static void Fight(Func<bool> done, int limit = 600)
	{
		for (int i = 0; i < limit && !done(); i++) Press("KeyButton0", 8);
	}

	// A step is eight frames. Walks to the cell below the NPC at (x,5), faces it, talks, and answers its line.
	static void TalkToRowFive(int x)
	{
		(int cx, int cy) = Cell;
		if (x != cx) Run(8 * Math.Abs(x - cx), x < cx ? "KeyLeft" : "KeyRight");
		Run(8 * (cy - 6) + 2, "KeyUp");
		Assert.Equal((x, 6), Cell);
		Press("KeyButton0");
		Assert.True(GameCore.IsEvent());
		Press("KeyButton0");
	}

	static object Cmd()
	{
		return GameCore.m_state == GameCore.State.BATTLE ? GameCore.m_battle._cmd : null;
	}

	// Waits for the battle's command list, then pages left to the leave page (6) and decides its second row, escape.
	static void Escape()
	{
		for (int i = 0; i < 100 && (Cmd() == null || Field<CommandMode.CommandModeState>(Cmd(), "state") != CommandMode.CommandModeState.COMMAND); i++) Run(8);
		for (int i = 0; i < 7 && Field<int>(Cmd(), "cursorPage") != 6; i++) Press("KeyLeft", 8);
		Press("KeyDown", 8);
		Assert.Equal((6, 1), (Field<int>(Cmd(), "cursorPage"), Field<int>(Cmd(), "cursorLine")));
		// The row and the explanation the leave page shows (MAGIC_PC and MAGIC_EX 259).
		Assert.Equal("Escape", Field<string>(Cmd(), "currentDrawString"));
		Assert.Equal("The party flees the battle.", Field<string>(Field<CommandDescText>(Cmd(), "commandDescWindow"), "descText"));
		Press("KeyButton0", 8);
	}

	[Fact]
	public void TheStartMapsMonsterHitsTheHeroAndIsBeatenForItsMoneyBackOnTheField()
	{
		NewGame();
		// The start map plays its area's music (area 1), the battle its own, and the field its music again after it.
		Run(60);
		Assert.Equal("Sound/BGM/BGM_002.sab", Bgm());
		// The start map's monster (map_info.bin) stands two cells right of the hero: walking right touches it.
		for (int i = 0; i < 30 && GameCore.m_field.m_state == Field.State.NORMAL; i++) Run(1, "KeyRight");
		Assert.Equal(Field.State.ENCOUNT, GameCore.m_field.m_state);
		var cell = Cell;
		int money = GameCore.m_partyWork._party_money;
		bool fought = false, hit = false;
		string name = null, music = null;
		int id = -1;
		Fight(() =>
		{
			bool battle = GameCore.m_state == GameCore.State.BATTLE && GameCore.m_battle._unit_players != null;
			if (battle && !fought) music = Bgm();
			fought |= battle;
			if (battle && name == null) (name, id) = (GameCore.m_battle._unit_all_mng[10].get_own_name(), GameCore.m_battle._unit_all_mng[10]._player_or_enemy_id);
			hit |= battle && GameCore.m_battle._unit_players[0].hp < GameCore.m_battle._unit_players[0].max_hp;
			return fought && GameCore.m_state == GameCore.State.FIELD;
		});
		Assert.True(hit);
		Assert.Equal("Sound/BGM/BGM_078.sab", music);
		// The enemy is named from the menu text, as the data table names it.
		Assert.NotEmpty(name);
		Assert.Equal(DataTable.enemy_name_eng_table[id], name);
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.Equal(BattleWork.kind_id_battle_state.WIN, BattleWork.battle_state_id);
		// Back on the field where the battle started, with the money it won; the monster is gone.
		Assert.True(BattleWork.result_data_oramu > 0);
		Assert.Equal(money + BattleWork.result_data_oramu, GameCore.m_partyWork._party_money);
		Assert.Equal(cell, Cell);
		Assert.True(GameCore.m_field.m_npc[1].m_hide);
		// The battle's end script (btlendall) fades the field in and hands it back to the player.
		Run(60);
		Assert.False(GameCore.IsEvent());
		Assert.Equal("Sound/BGM/BGM_002.sab", Bgm());
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void TheStartMapsMonsterCanBeFled()
	{
		NewGame();
		for (int i = 0; i < 30 && GameCore.m_field.m_state == Field.State.NORMAL; i++) Run(1, "KeyRight");
		Escape();
		for (int i = 0; i < 100 && GameCore.m_state == GameCore.State.BATTLE; i++) Run(8);
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.Equal(BattleWork.kind_id_battle_state.ESCAPE, BattleWork.battle_state_id);
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void TheChampionsOgreDownsTheHeroAndTheLostBattleSendsTheGameBackToTheTitle()
	{
		NewGame();
		ToTheSecondMap();
		TalkToRowFive(7);
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		Assert.Equal(250, BattleWork.event_battle_id);
		// His script sets flag 113 before the battle: escape is refused, the window shows, the command list waits,
		// and a key closes it again.
		Escape();
		object window = Field<BattleEscapeWindow>(Cmd(), "escapeWindow");
		Assert.True(Field<bool>(window, "isVisible"));
		Assert.Equal("Cannot Flee!", Field<string>(window, "message"));
		Assert.Equal(CommandMode.CommandModeState.ESCAPE, Field<CommandMode.CommandModeState>(Cmd(), "state"));
		Press("KeyButton0", 8);
		Assert.False(Field<bool>(window, "isVisible"));
		Assert.Equal(CommandMode.CommandModeState.COMMAND, Field<CommandMode.CommandModeState>(Cmd(), "state"));
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		// Back to the first page's first row, the attack, and on to the loss.
		for (int i = 0; i < 7 && Field<int>(Cmd(), "cursorPage") != 0; i++) Press("KeyRight", 8);
		for (int i = 0; i < 4 && Field<int>(Cmd(), "cursorLine") != 0; i++) Press("KeyUp", 8);
		Assert.Equal((0, 0), (Field<int>(Cmd(), "cursorPage"), Field<int>(Cmd(), "cursorLine")));
		bool lost = false;
		Fight(() =>
		{
			lost |= BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE;
			return GameCore.m_state == GameCore.State.TITLE;
		});
		Assert.True(lost);
		Assert.Equal(GameCore.State.TITLE, GameCore.m_state);
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void TwoRecruitsJoinAndTheHeroAtTheRearCommandsAFormationSkill()
	{
		NewGame();
		int hero = GameCore.m_partyWork._tsuikajun[0];
		ToTheSecondMap();
		TalkToRowFive(4);
		Run(20);
		Assert.Equal(3, GameCore.m_partyWork._party_number);

		// The field menu's formation: the two-member formations, then the hero swapped to the rear.
		Press("KeyButton2");
		Assert.Equal(MENU_ID.MAIN, Open());
		for (int i = 0; i < 4; i++) Press("KeyDown", 6);
		Press("KeyButton0", 80);
		Assert.Equal(MENU_ID.FORMATION, Open());
		Press("KeyRight", 20);
		Press("KeyButton0", 100);
		Press("KeyButton0", 10);
		Press("KeyDown", 6);
		Press("KeyDown", 6);
		Press("KeyButton0", 80);
		for (int i = 0; i < 3; i++) Press("KeyButton1");
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.Equal(hero, GameCore.m_partyWork._narabi[2]);
		Assert.Equal((int)kind_id_formation_name.FREE_FIGHT_2, GameCore.m_partyWork._formation);

		TalkToRowFive(7);
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		Assert.True(BattleWork.commander_flag);
		// The commander's first command is the formation's basic formation skill.
		Fight(() => BattleWork.basic_commander_skill_flag && GameCore.m_battle._unit_all_mng[10].hp < GameCore.m_battle._unit_all_mng[10].max_hp);
		Assert.True(BattleWork.basic_commander_skill_flag);
		Assert.Equal(DataTable.formation_base_data_table[GameCore.m_partyWork._formation]._base_formation_skill_id - 1, BattleWork.selected_commander_skill_id);
		Assert.True(GameCore.m_battle._unit_all_mng[10].hp < GameCore.m_battle._unit_all_mng[10].max_hp);
		Fight(() => GameCore.m_state == GameCore.State.TITLE);
		Assert.Equal(GameCore.State.TITLE, GameCore.m_state);
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void SarahWithRecruitsCommandsTheLastBattleFromTheRearAndLosingItKeepsTheGame()
	{
		// Each favourite starts with its own weapon (PlayerCleate.syoki_buki), which the battle must know: Sarah's bow.
		NewGame(true);
		Assert.Equal((int)kind_id_charactor_name.SARAH, GameCore.m_partyWork._tsuikajun[0]);
		Assert.Equal(68, GameCore.m_playerWork[GameCore.m_partyWork._tsuikajun[0]]._weapon1);
		ToTheSecondMap();
		TalkToRowFive(4);
		Run(20);
		TalkToRowFive(10);
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		Assert.Equal(255, BattleWork.event_battle_id);
		Assert.True(BattleWork.sarah_commander_flag);
		// A turn: the commander's basic formation skill, and the last foe strikes back at the two fighters.
		Fight(() => BattleWork.basic_commander_skill_flag);
		Assert.True(BattleWork.basic_commander_skill_flag);
		BattleUnit[] fighters = GameCore.m_battle._unit_players;
		Assert.True(fighters[0].hp < fighters[0].max_hp || fighters[1].hp < fighters[1].max_hp);
		// The last battle is lost, but with more than one member the game goes on, with Sarah in the lead again.
		Fight(() => GameCore.m_state == GameCore.State.FIELD);
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.Equal(BattleWork.kind_id_battle_state.LOSE, BattleWork.battle_state_id);
		Assert.Equal(new[] { 2, 1, 3 }, GameCore.m_partyWork._narabi.Take(3));
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void EachTournamentRoundFightsTheTeamThatTheBracketNames()
	{
		NewGame();
		ToTheSecondMap();
		// The tournament's NPC stands at (16,10).
		Run(48, "KeyRight");
		Run(10, "KeyDown");
		Assert.Equal((16, 9), Cell);
		Press("KeyButton0");
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TOURNAMENT, Open());
		var rounds = new List<(int battle, int team, bool tournament)>();
		var results = new List<BattleWork.kind_id_battle_state>();
		bool battle = false;
		Fight(() =>
		{
			bool now = GameCore.m_state == GameCore.State.BATTLE;
			if (now && !battle) rounds.Add((BattleWork.event_battle_id, GameCore.m_partyWork._flag_tbl[173], BattleWork.tournament_flag));
			if (!now && battle) results.Add(BattleWork.battle_state_id);
			battle = now;
			return results.Count == 4;
		}, 2000);
		Assert.Equal(4, rounds.Count);
		// The last bracket shows the winner; closing it ends the tournament's script.
		for (int i = 0; i < 100 && (GameCore.IsEvent() || GameCore.m_state != GameCore.State.FIELD); i++)
		{
			if (Open() == MENU_ID.NONE) Run(8);
			else Press("KeyButton0", 8);
		}
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.False(GameCore.IsEvent());
		Assert.All(rounds, r => Assert.Equal(225 + r.team, r.battle));
		// Each a tournament battle against another team than the player's own (15 in the bracket).
		Assert.All(rounds, r => Assert.True(r.tournament && r.team != 15));
		Assert.Equal(4, rounds.Select(r => r.team).Distinct().Count());
		Assert.All(results, r => Assert.Equal(BattleWork.kind_id_battle_state.WIN, r));
		// The tournament's end gives the party back: the hero alone, as before it.
		Assert.Equal(new[] { 0, 255, 255, 255, 255, 255 }, GameCore.m_partyWork._narabi);
		Assert.Empty(m_thrown);
	}
}
