using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MMenu;
using Xunit;
using static GameBoot;

/// <summary>
/// The mass combat as a player reaches it: a new game from the title, the NPC at (13,10) on m03out, the
/// preparation menu (its formations and tactics by name), the battle with the hero in command, and the script's
/// result after it; the retreat, and a fall back and forward again, each ends the battle. Each test leaves the
/// game on the title again by the game's own soft reset.
/// </summary>
public class MassCombatJobsTests : IDisposable
{
	const string WON = "MONARCHY_OVER_ANARCHY";

	readonly List<Exception> m_thrown = new List<Exception>();
	readonly Action<Exception> m_oldHandler = UnityEngine.PlayerLoop.exceptionHandler;

	public MassCombatJobsTests()
	{
		UnityEngine.PlayerLoop.exceptionHandler = m_thrown.Add;
	}

	public void Dispose()
	{
		UnityEngine.PlayerLoop.exceptionHandler = m_oldHandler;
		SteamAchievement.Instance.ClearAchievement((int)SteamAchievement.Achievement.MONARCHY_OVER_ANARCHY);
		BackToTitle();
	}

	// The battle's own state, read from the running MCMain.
	static object Mc(string name, object from = null)
	{
		return Field<object>(from ?? GameCore.m_masscombat, name);
	}

	static int McInt(string name)
	{
		return Convert.ToInt32(Mc(name));
	}

	// The text in the battle's two message windows.
	static string Said()
	{
		string text = string.Empty;
		foreach (object window in (Array)Mc("windwk")) text += string.Join(" ", (string[])Mc("str", window)) + " ";
		return text;
	}

	static bool Achieved()
	{
		Steamworks.SteamUserStats.GetAchievement(WON, out bool achieved);
		return achieved;
	}

	// Opens the battle's tactics list (its cursor on the order given), moves its cursor to row and gives that
	// order. Returns what the battle showed while the order's effect played: the message text and the effect
	// classes.
	static (string shown, List<string> effects) Order(int row)
	{
		for (int i = 0; i < 40 && McInt("key_proc") != 2; i++)
		{
			Assert.True(Until(() => McInt("key_proc") == 0 && McInt("m_disable_command") <= 0 && ((System.Collections.IList)Mc("act_list")).Count == 0 && McInt("flg_make_display") == 0, 600));
			Run(1, "KeyButton0");
			Run(3);
		}
		Assert.Equal(2, McInt("key_proc"));
		for (int i = 0; i < 8 && McInt("font_now") != row; i++)
		{
			Run(1, McInt("font_now") < row ? "KeyDown" : "KeyUp");
			Run(5);
		}
		Assert.Equal(row, McInt("font_now"));
		Run(1, "KeyButton0");
		string shown = string.Empty;
		var effects = new List<string>();
		for (int i = 0; i < 240; i++)
		{
			Run(1);
			shown += Said();
			object effect = Mc("m_currentEffect");
			if (effect != null && !effects.Contains(effect.GetType().Name)) effects.Add(effect.GetType().Name);
		}
		return (shown, effects);
	}

	[Fact]
	public void TheMassCombatNpcOpensThePreparationMenuAndTheHerosArmyFightsWithWhatWasChosenThereToAWinWithItsRewardAndAchievement()
	{
		NewGame();
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		SteamAchievement.Instance.ClearAchievement((int)SteamAchievement.Achievement.MONARCHY_OVER_ANARCHY);
		Run(2);
		Assert.False(Achieved());

		// Out by the start map's exit to m03out, then three cells right and one down, facing the NPC at (13,10).
		ToTheSecondMap();
		WalkTo(13, 9);
		PartyWork party = GameCore.m_partyWork;
		bool[] tactics = (bool[])party._combat_opeflag.Clone();
		bool[] formations = (bool[])party._combat_formflag.Clone();

		// The battle has chance in it (its random table starts anywhere), so now and then the rebels hold; the
		// hero then talks to the NPC again, with the menu's choices kept, as a player would.
		for (int attempt = 0; attempt == 0 || (attempt < 4 && party._flag_tbl[114] != 9); attempt++)
		{
			Run(2, "KeyButton0");
			Run(60);
			Assert.Equal("The rebels march on the town. Lead the king's troops!", GameCore.m_scriptDrive.messageWindow[0].line[0]);
			Run(2, "KeyButton0");
			Run(40);
			Assert.Equal(GameCore.State.MENU, GameCore.m_state);
			Assert.Equal(MENU_ID.COMBAT_READY, Open());
			Assert.Equal(5, party._bank7e[GameCore.GetBank7EID(0xFAC9)]);
			if (attempt == 0)
			{
				// The script lent formation 1 and tactic 26: formation 1 goes into the first slot, tactic 26 into the empty sixth.
				Assert.True(party._combat_formflag[1] && party._combat_opeflag[26]);
				// The two formations and the five tactics the party starts with, each by its own name.
				Assert.Equal(("Line", "Square"), (Shown("mtxt_comfo_001"), Shown("mtxt_comfo_002")));
				Assert.Equal(MenuListText.GetText((int)MenuSheetType.COM_FO, party._combat_form1 + 1), Shown("mtxt_comfo_001"));
				string[] names = new string[5];
				for (int i = 0; i < 5; i++)
				{
					names[i] = Shown(string.Format("mtxt_comta_{0:000}", i + 1));
					Assert.Equal(MenuListText.GetText((int)MenuSheetType.COM_TA, party._combat_ope1[i] + 1), names[i]);
				}
				Assert.Equal(new[] { "Advance", "Fall Back", "Hold Fast", "All-Out Attack", "Retreat" }, names);
				Run(2, "KeyButton0");
				Run(40);
				Assert.Equal(MENU_ID.COMBAT_READY_FORM, Open());
				Run(2, "KeyButton0");
				Run(40);
				Assert.Equal(MENU_ID.COMBAT_READY_FORM_SELECT, Open());
				Run(2, "KeyDown");
				Run(10);
				Run(2, "KeyButton0");
				Run(40);
				Assert.Equal(MENU_ID.COMBAT_READY_FORM, Open());
				Assert.Equal((1, 2), (party._combat_form1, party._combat_form2));
				Run(2, "KeyButton1");
				Run(40);
				Run(2, "KeyRight");
				Run(10);
				Run(2, "KeyButton0");
				Run(40);
				Assert.Equal(MENU_ID.COMBAT_READY_TACT, Open());
				for (int i = 0; i < 5; i++)
				{
					Run(2, "KeyDown");
					Run(10);
				}
				Run(2, "KeyButton0");
				Run(40);
				Assert.Equal(MENU_ID.COMBAT_READY_TACT_SELECT, Open());
				Run(2, "KeyButton0");
				Run(40);
				Assert.Equal(new[] { 12, 6, 2, 4, 5, 26 }, party._combat_ope1[..6]);
				Run(2, "KeyButton1");
				Run(40);
				Assert.Equal(MENU_ID.COMBAT_READY, Open());
			}
			// Closing the menu starts the battle.
			Run(2, "KeyButton1");
			Assert.True(Until(() => GameCore.m_state == GameCore.State.MASSCOMBAT, 120));

			// The hero commands; the battle offers the two formations of the menu, and the first is taken.
			Assert.True(Until(() => McInt("key_proc") == 4, 600));
			Assert.Equal(2, McInt("disp_tate"));
			object siki = Mc("my_siki");
			Assert.Equal(5, (int)Mc("ssiki_no", siki));
			Assert.Equal(new[] { 12, 6, 2, 4, 5, 26 }, ((int[])Mc("ssiki_com", siki))[..6]);
			Run(1, "KeyButton0");
			Assert.True(Until(() => McInt("key_proc") == 0, 60));
			Assert.Equal(1, (int)Mc("ssiki_form", Mc("my_siki")));
			Assert.True(Until(() => Mc("state").ToString() == "UPDATE_BATTLE", 900));

			// The all-out charge (row 3): its effect and message, the enemy's morale falls, and ours wears down while it lasts.
			int enemy = McInt("ene_value");
			var charge = Order(3);
			Assert.Equal(4, (int)Mc("cmno", Mc("my_com")));
			int ours = McInt("my_value");
			if (attempt == 0)
			{
				Assert.Contains("All-out charge! The foe is shaken.", charge.shown);
				Assert.Contains("EffectAssault", charge.effects);
				Assert.True(McInt("ene_value") <= enemy - 5, enemy + " -> " + McInt("ene_value"));
				Run(120);
				Assert.True(McInt("my_value") < ours, ours + " -> " + McInt("my_value"));
			}

			// The shield wall chosen in the menu (row 5): its own effect and message, and our morale rises again.
			ours = McInt("my_value");
			var shields = Order(5);
			Assert.Equal(26, (int)Mc("cmno", Mc("my_com")));
			if (attempt == 0)
			{
				Assert.Contains("Shields up! Courage returns to the ranks.", shields.shown);
				Assert.Contains("AllUnitColorAnime", shields.effects);
				Assert.True(McInt("my_value") >= ours + 5, ours + " -> " + McInt("my_value"));
			}

			// Forward again (row 0), and the battle runs to its end and back to the field.
			Order(0);
			Assert.Equal(12, (int)Mc("cmno", Mc("my_com")));
			Assert.True(Until(() => GameCore.m_state == GameCore.State.FIELD, 12000));
			Assert.Null(GameCore.m_masscombat);
			Run(60);
			// The script brings back the field's music, which the battle's end replaced with track 1.
			Assert.Equal("Sound/BGM/BGM_002.sab", Bgm());
			if (party._flag_tbl[114] != 9)
			{
				// A loss: the NPC says so, and the hero may talk to him again.
				Assert.Equal(2, party._flag_tbl[114]);
				Assert.Equal("The rebels held. Rest, and try again.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
				Assert.False(Achieved());
				Run(2, "KeyButton0");
				Run(60);
			}
		}
		Assert.Equal(9, party._flag_tbl[114]);

		// The win's reward: a tactic or formation learned that the party did not know before.
		bool learned = false;
		for (int i = 0; i < tactics.Length; i++) learned |= party._combat_opeflag[i] && !tactics[i] && i != 26;
		for (int i = 0; i < formations.Length; i++) learned |= party._combat_formflag[i] && !formations[i] && i != 1;
		Assert.True(learned);

		// The script's win branch: its line, and at a key the achievement named for the victory.
		Assert.Equal("Victory! The realm is the king's again.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Assert.False(Achieved());
		Run(2, "KeyButton0");
		Run(60);
		Assert.True(Achieved());
		Assert.False(GameCore.IsEvent());
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.Empty(m_thrown);
	}

	// Facing the NPC at (13,10): his line, his preparation menu closed as it opens, the battle's first formation
	// offered; the battle runs.
	static void StartTheBattle()
	{
		Run(2, "KeyButton0");
		Run(60);
		Run(2, "KeyButton0");
		Run(40);
		Assert.Equal(MENU_ID.COMBAT_READY, Open());
		Run(2, "KeyButton1");
		Assert.True(Until(() => GameCore.m_state == GameCore.State.MASSCOMBAT, 120));
		Assert.True(Until(() => McInt("key_proc") == 4, 600));
		Run(1, "KeyButton0");
		Assert.True(Until(() => Mc("state").ToString() == "UPDATE_BATTLE", 900));
	}

	[Fact]
	public void TheRetreatTakesTheWholeArmyOffTheFieldAndTheBattleIsLost()
	{
		NewGame();
		ToTheSecondMap();
		WalkTo(13, 9);
		StartTheBattle();

		// The retreat (row 4): every unit that has left the field is counted as escaped, so its row can end.
		var retreat = Order(4);
		Assert.Equal(5, (int)Mc("cmno", Mc("my_com")));
		Assert.Contains("Retreat! The army withdraws.", retreat.shown);
		int gone = 0;
		foreach (object unit in (Array)Mc("my_unit")) gone += ((int)Mc("uflg", unit) & 0xA0) == 0x20 ? 1 : 0;
		Assert.Equal(gone, (int)Mc("uesc_cnt", Mc("my_usts")));

		// The whole army escapes, the battle is lost and the NPC says so, back on the field with its own music.
		Assert.True(Until(() => GameCore.m_state == GameCore.State.FIELD, 3000));
		Run(60);
		Assert.Equal("Sound/BGM/BGM_002.sab", Bgm());
		Assert.Equal(2, GameCore.m_partyWork._flag_tbl[114]);
		Assert.Equal("The rebels held. Rest, and try again.", GameCore.m_scriptDrive.messageWindow[0].line[0]);
		Run(2, "KeyButton0");
		Run(60);
		Assert.False(GameCore.IsEvent());
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.Empty(m_thrown);
	}

	[Fact]
	public void AfterAFallBackAndForwardAgainEveryBattleEndsBackOnTheField()
	{
		NewGame();
		ToTheSecondMap();
		WalkTo(13, 9);
		// The battle has chance in it (which units meet where), so it is fought three times.
		for (int battle = 0; battle < 3; battle++)
		{
			StartTheBattle();
			// Fall back (row 1) as the battle starts, and forward again (row 0): the rows that fell back advance.
			Order(1);
			Assert.Equal(6, (int)Mc("cmno", Mc("my_com")));
			Run(220);
			Order(0);
			Assert.Equal(12, (int)Mc("cmno", Mc("my_com")));
			Assert.True(Until(() => GameCore.m_state == GameCore.State.FIELD, 9000), "battle " + battle + " never ended");
			Run(60);
			Assert.NotEqual(0, GameCore.m_partyWork._flag_tbl[114]);
			Run(2, "KeyButton0");
			Run(60);
		}
		Assert.Empty(m_thrown);
	}
}
