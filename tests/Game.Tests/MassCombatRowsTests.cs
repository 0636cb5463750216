using System;
using System.Reflection;
using Xunit;
using static GameBoot;

/// <summary>
/// The mass combat's rows end: a fall back and then forward again, battle after battle, each runs to a win or a
/// loss and back to the field. The test leaves the game on the title again by the game's own soft reset.
/// </summary>
public class MassCombatRowsTests : IDisposable
{
	public void Dispose()
	{
		SteamAchievement.Instance.ClearAchievement((int)SteamAchievement.Achievement.MONARCHY_OVER_ANARCHY);
		GameCore.m_isSoftWareReset = true;
		Run(150);
	}

	// The battle's own state, read from the running MCMain.
	static object Mc(string name, object from = null)
	{
		from = from ?? GameCore.m_masscombat;
		return from.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(from);
	}

	static bool Until(Func<bool> done, int limit)
	{
		for (int i = 0; i < limit && !done(); i++) Run(1);
		return done();
	}

	// Opens the battle's tactics list (its cursor on the order given) and gives the order of that row.
	static void Order(int row)
	{
		for (int i = 0; i < 40 && (int)Mc("key_proc") != 2; i++)
		{
			Assert.True(Until(() => (int)Mc("key_proc") == 0 && (int)Mc("m_disable_command") <= 0 && ((System.Collections.IList)Mc("act_list")).Count == 0 && (int)Mc("flg_make_display") == 0, 600));
			Run(1, "KeyButton0");
			Run(3);
		}
		for (int i = 0; i < 8 && (int)Mc("font_now") != row; i++)
		{
			Run(1, (int)Mc("font_now") < row ? "KeyDown" : "KeyUp");
			Run(5);
		}
		Run(1, "KeyButton0");
		Run(60);
	}

	[Fact]
	public void AfterAFallBackAndForwardAgainEveryBattleEndsBackOnTheField()
	{
		GameBoot.NewGame();
		Run(60);
		ToTheSecondMap();
		Run(24, "KeyRight");
		Run(10);
		Run(8, "KeyDown");
		Run(10);
		// The battle has chance in it (which units meet where), so it is fought three times.
		for (int battle = 0; battle < 3; battle++)
		{
			// The NPC at (13,10), his preparation menu closed as it opens, the battle's first formation offered.
			Run(2, "KeyButton0");
			Run(60);
			Run(2, "KeyButton0");
			Run(40);
			Run(2, "KeyButton1");
			Assert.True(Until(() => GameCore.m_state == GameCore.State.MASSCOMBAT, 120));
			Assert.True(Until(() => (int)Mc("key_proc") == 4, 600));
			Run(1, "KeyButton0");
			Assert.True(Until(() => Mc("state").ToString() == "UPDATE_BATTLE", 900));

			// Fall back (row 1) as the battle starts, and forward again (row 0): the rows that fell back advance.
			Order(1);
			Assert.Equal(6, (int)Mc("cmno", Mc("my_com")));
			Run(400);
			Order(0);
			Assert.Equal(12, (int)Mc("cmno", Mc("my_com")));
			Assert.True(Until(() => GameCore.m_state == GameCore.State.FIELD, 9000), "battle " + battle + " never ended");
			Run(60);
			Assert.NotEqual(0, GameCore.m_partyWork._flag_tbl[114]);
			Run(2, "KeyButton0");
			Run(60);
		}
	}
}
