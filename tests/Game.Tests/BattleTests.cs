/*
 * Tests the battle code: a scripted event battle run frame by frame from the booted game, the
 * damage_calc weapon formulas, encounter setup through MonsterEncountCalc, and a BattleUnit's HP
 * and LP accounting. NewGameParty writes a one-hero party straight into the party work instead of
 * going through the menus. Tests that change shared static state (GameCore.m_battle,
 * GameCore.m_state, BattleWork fields) save it first and restore it in finally blocks, so that
 * tests run later start from the same game.
 */
using Xunit;
using BattleLogic;

public class BattleTests
{
	// The new game's hero alone, as the character menu leaves the party (MenuTitleChara, MenuTitleCheckStatus).
	static void NewGameParty()
	{
		GameCore.InitWork();
		PlayerCleate.heroIdx = 0;
		GameCore.m_partyWork._tsuikajun[0] = 0;
		GameCore.m_partyWork._narabi[0] = 0;
		GameCore.m_partyWork._party_number = 1;
		PlayerCleate.SetPlayerParam();
	}

	[Fact]
	public void AnEventBattleOfTheNewGamePartyAgainstTwoGoblinsRunsUntilTheFirstTurnDealsDamage()
	{
		GameBoot.Ensure();
		GameCore.State state = GameCore.m_state;
		NewGameParty();
		BattleWork.bg_filename = "map/btl_f01a";
		BattleWork.event_battle_id = 1;
		GameCore.BattleStart(-3);
		try
		{
			bool hit = false;
			// Each pass holds button 0 and then runs 4 frames, so the loop gives up after 1200
			// frames. It stops early once any of the 20 unit slots has lost HP, or once the battle
			// state has left CONTINUE.
			for (int i = 0; i < 300 && !hit; i++)
			{
				GameBoot.Press("KeyButton0", 4);
				BattleUnitManager all = GameCore.m_battle._unit_all_mng;
				// The unit manager can still be null before the battle scene has built it, so that
				// pass only advances frames.
				if (all == null) continue;
				for (int k = 0; k < 20; k++)
				{
					BattleUnit u = all[k];
					if (u != null && !u._empty_flag && u.hp < u.max_hp) hit = true;
				}
				hit |= BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE;
			}
			Assert.True(hit);
			Assert.Equal(2, BattleWork.monster_list.Count);
		}
		finally
		{
			// The battle may have stopped half way, so a fresh, set-up scene replaces it and the
			// saved game state is restored.
			GameCore.m_battle = new BattleScene();
			GameCore.m_battle.setup();
			GameCore.m_state = state;
		}
	}

	[Fact]
	public void WeaponDamageTruncatesTheSkillTermAndDefenseCountsHalfNeverBelowZero()
	{
		var calc = new damage_calc();
		Assert.Equal(10, calc.atk_per_def(30, 40));
		Assert.Equal(0, calc.atk_per_def(10, 40));
		// (10*8 + 40) * 10 / 32 = 37, times grow 2 = 74; the power and weapon terms add on top.
		Assert.Equal(74, calc.calc_weapon_basic(0, 0, 2, 10, 10, 0, 0f));
		// Here 74 + 4*8 + 10*12/2 = 74 + 32 + 60 = 166.
		Assert.Equal(74 + 4 * 8 + 10 * 12 / 2, calc.calc_weapon_basic(4, 2, 2, 10, 10, 0, 10f));
		// The reduction multiplies first, then subtracts, and nothing clamps the result.
		Assert.Equal((int)(79 * 0.5f) - 50, calc.weapon_basic(0, 0, 2, 10, 10, 0, 0f, 0.5f, 50, 5));
	}

	[Fact]
	public void AnEncounterTakesTheMainMonsterOfItsKindAndAStrayKindFallsBackToKindZero()
	{
		GameBoot.Ensure();
		NewGameParty();
		GameCore.m_battle._dm_encount = BattleWork.dm_encount;
		BattleWork.battle_opt = 0;
		BattleWork.place_id = 15;
		BattleWork.monster_level = 0;
		// The stray kind is put back after: a later battle's monster growth reads the kind.
		int before = BattleWork.monster_kind_id;
		try
		{
			foreach (int kind in new[] { 2, 20 })
			{
				BattleWork.monster_kind_id = kind;
				var calc = new MonsterEncountCalc();
				calc.Init();
				calc.Execute();
				// Kind 20 is expected to take row 0 of main_monster_table, as kind 0 does.
				int main = DataTable.main_monster_table[kind == 20 ? 0 : kind, 0]._monster_id;
				Assert.Equal(main, BattleWork.monster_list[0]._id);
				// The first monster's x is compared with place 15's first position only when the
				// encounter drew a single monster.
				if (BattleWork.monster_list.Count == 1) Assert.Equal(DataTable.monster_pos_data_table[15, 0]._x, BattleWork.monster_list[0]._x);
			}
		}
		finally
		{
			BattleWork.monster_kind_id = before;
		}
	}

	[Fact]
	public void AnEncounterInPlaceSixAtMonsterLevelFifteenEnds()
	{
		GameBoot.Ensure();
		NewGameParty();
		GameCore.m_battle._dm_encount = BattleWork.dm_encount;
		BattleWork.battle_opt = 0;
		int place = BattleWork.place_id, level = BattleWork.monster_level, before = BattleWork.monster_kind_id;
		BattleWork.place_id = 6;
		// Level 15 floors X at 240 before the party shift, so every sub pick in place 6 draws 184 or more.
		BattleWork.monster_level = 15;
		BattleWork.monster_kind_id = 2;
		try
		{
			// The encounters run on a background thread joined with a 20-second limit. An endless
			// draw then fails the assertion instead of hanging the run, and the stuck thread
			// cannot keep the process alive.
			var run = new System.Threading.Thread(() =>
			{
				for (int i = 0; i < 20; i++)
				{
					var calc = new MonsterEncountCalc();
					calc.Init();
					calc.Execute();
				}
			}) { IsBackground = true };
			run.Start();
			Assert.True(run.Join(20000));
			Assert.NotEmpty(BattleWork.monster_list);
		}
		finally
		{
			BattleWork.place_id = place;
			BattleWork.monster_level = level;
			BattleWork.monster_kind_id = before;
		}
	}

	[Fact]
	public void AHitThatEmptiesHpDownsTheUnitAndCostsOneLp()
	{
		BattleScene battle = GameCore.m_battle;
		// The test's own scene, with an initialised InternalCalc, stands in GameCore.m_battle
		// until the finally block restores the old one.
		GameCore.m_battle = new BattleScene { _internal_calc = new InternalCalc() };
		GameCore.m_battle._internal_calc.init();
		try
		{
			var u = new BattleUnit();
			u._empty_flag = false;
			// The asserts below rely on this call setting HP to 30 and LP to 3.
			u.point_set(30, 3, 0, 0, 3, 0, 0);
			u.hp_damage(10);
			Assert.True(u.is_live());
			Assert.Equal(20, u.hp);
			// Taking 25 damage from 20 HP stops at 0 HP and costs one LP, so LP goes from 3 to 2.
			u.hp_damage(25);
			Assert.True(u.is_dead());
			Assert.False(u.is_live());
			Assert.Equal(2, u.lp);
			// A unit already down loses one more LP per hit and no HP.
			u.hp_damage(5);
			Assert.Equal(1, u.lp);
			Assert.Equal(0, u.hp);
		}
		finally
		{
			GameCore.m_battle = battle;
		}
	}
}
