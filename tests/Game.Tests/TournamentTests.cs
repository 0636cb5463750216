using System;
using System.Linq;
using Xunit;

/// <summary>
/// The tournament's bracket (TounamentManager): the strong teams are seeded at its ends and each round's winners
/// meet, until the player's team wins the final.
/// </summary>
public class TournamentTests
{
	// The player's team in the bracket (TounamentManager._Selection).
	const int Player = 15;

	// TounamentManager is internal to the game: it is reached through its public statics.
	static object Tournament(string name, bool call = false)
	{
		Type type = typeof(MenuManager).Assembly.GetType("TounamentManager");
		return call ? type.GetMethod(name).Invoke(null, null) : type.GetProperty(name).GetValue(null);
	}

	// The matches of the bracket: two slots each, a value of 12 or more being the winner of match value - 12.
	static readonly int[,] Matches = { { 1, 2 }, { 3, 4 }, { 7, 8 }, { 9, 10 }, { 0, 12 }, { 13, 5 }, { 6, 14 }, { 15, 11 }, { 16, 17 }, { 18, 19 }, { 20, 21 } };

	[Fact]
	public void TheStrongTeamsAreSeededAtTheEndsAndWinnersMeetUntilThePlayerWinsTheFinal()
	{
		GameBoot.Ensure();
		Tournament("Initialize", true);
		try
		{
			var entries = (int[])Tournament("entryTable");
			var results = (int[])Tournament("battleResult");
			Assert.Equal(12, entries.Distinct().Count());
			for (int i = 0; i < 12; i++) Assert.Equal(i == 0 || i == 5 || i == 6 || i == 11, entries[i] >= 10 && entries[i] <= 14);
			int slot = Array.IndexOf(entries, Player);
			Func<int, int> seat = v => v < 12 ? v : results[v - 12];
			// The first call only finds the first opponent; each later one plays a round.
			for (int round = 0, played = 0; round < 4; round++)
			{
				Tournament("BattleResult", true);
				Assert.Equal(round, Tournament("round"));
				for (; played < results.Length && results[played] >= 0; played++)
				{
					Assert.Contains(results[played], new[] { seat(Matches[played, 0]), seat(Matches[played, 1]) });
				}
				int match = Enumerable.Range(0, 11).First(m => results[m] < 0 && (seat(Matches[m, 0]) == slot || seat(Matches[m, 1]) == slot));
				int other = seat(Matches[match, 0]) == slot ? seat(Matches[match, 1]) : seat(Matches[match, 0]);
				Assert.Equal(entries[other], Tournament("GetPlayerOpponent", true));
			}
			Tournament("BattleResult", true);
			Assert.Equal(4, Tournament("round"));
			Assert.Equal(slot, results[10]);
		}
		finally
		{
			Tournament("End", true);
		}
	}
}
