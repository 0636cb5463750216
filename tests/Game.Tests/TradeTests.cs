/*
 * Tests the game's trade, reaching the internal TradeManager and TradeData by name through
 * reflection. Some tests drive menus with GameBoot's Press and Run, opening the trade as an
 * agent's event would. Others call TradeManager's static methods directly on a fresh party work.
 * TradeManager's statics and GameCore's work are shared by every test. So each test restores them
 * in its finally: the menu-driven tests go back to the title, and the direct ones call
 * NewTradeWork again.
 */
using System.Reflection;
using MMenu;
using Xunit;
using static GameBoot;

public class TradeTests
{
	// TradeManager and TradeData are internal to the game: reached by name.
	static readonly System.Type Tm = typeof(MenuManager).Assembly.GetType("TradeManager");

	static object Tr(string name)
	{
		// A static property is tried first, then a static field of the same name, so callers need
		// not know which one the game declares.
		PropertyInfo p = Tm.GetProperty(name);
		return p != null ? p.GetValue(null) : Tm.GetField(name).GetValue(null);
	}

	static void Tr(string name, object value)
	{
		PropertyInfo p = Tm.GetProperty(name);
		if (p != null) p.SetValue(null, value); else Tm.GetField(name).SetValue(null, value);
	}

	static object Call(string name, params object[] args)
	{
		// The overload is chosen by the runtime types of the arguments, so a boxed int matches
		// only an int parameter, and Call("Release") finds the parameterless method.
		return Tm.GetMethod(name, BindingFlags.Public | BindingFlags.Static, null, System.Array.ConvertAll(args, a => a.GetType()), null).Invoke(null, args);
	}

	// A field of a row of the trade data (TradeData.property and the like).
	static T Data<T>(string table, int id, string field)
	{
		// The table is a static array property of TradeData, indexed by id. For example,
		// Data<int>("property", 11, "town") reads row 11's town field, whatever its stored type,
		// and converts it to int.
		object row = ((System.Array)typeof(MenuManager).Assembly.GetType("TradeData").GetProperty(table).GetValue(null)).GetValue(id);
		return (T)System.Convert.ChangeType(row.GetType().GetField(field).GetValue(row), typeof(T));
	}

	// A new game's trade work, as the title's new game makes it, with no trade under way.
	static PartyWork NewTradeWork()
	{
		GameBoot.Ensure();
		GameCore.InitWork();
		// This runs after InitWork, so any trade state that TradeManager still holds from an
		// earlier test is dropped.
		Call("Release");
		return GameCore.m_partyWork;
	}

	// Moves a menu's cursor (rows of width) onto the wanted entry.
	static void MoveTo(MenuBase menu, int target, int width)
	{
		// The cursor moves by rows of width entries: KeyDown while the rows differ, then KeyRight.
		// For example, with width 2, cursor 1 and target 3, row 0 differs from row 1, so KeyDown
		// is pressed. After 30 presses the assert reports the miss.
		for (int i = 0; i < 30 && Field<int>(menu, "m_select") != target; i++) Press(Field<int>(menu, "m_select") / width != target / width ? "KeyDown" : "KeyRight", 2);
		Assert.Equal(target, Field<int>(menu, "m_select"));
	}

	// As the event script's trade command of a town's agent opens the trade (trade10: Pidna, where a new game stands).
	static void OpenTrade(int agent)
	{
		// The agent has to be set before the menu opens, since the acquisition list is built from
		// it. Setting the state to MENU lets GameCore run the menu.
		Tr("agent", agent);
		MenuManager.Instance.NextMenu(MENU_ID.TRADE_TOP, false);
		GameCore.m_state = GameCore.State.MENU;
		Run(60);
		Assert.Equal(MENU_ID.TRADE_TOP, Open());
		Press("KeyRight", 2);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TRADE_PROPERTYACQUISITION, Open());
	}

	[Fact]
	public void AFirstTradeTakesOverAPropertyWithTheFeeAndTheBidsPaid()
	{
		try
		{
			NewGame();
			PartyWork pw = GameCore.m_partyWork;
			long money = pw._tr_money;
			OpenTrade(10);
			int property = ((MenuTradePropertyAcquisition)MenuManager.Instance.GetCurrentMenu()).GetSelectPropertyId();
			Assert.False(pw._bukken_flag[property]);
			// The fee is read before confirming, because the money drops by it once the trade
			// starts.
			long fee = (long)Call("GetPropertyFee", property);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.TRADE_ACQUISITIONCHECK, Open());
			Press("KeyLeft", 2);
			Press("KeyButton0", 60);
			Assert.Equal(GameCore.State.TRADE, GameCore.m_state);
			Assert.Equal(money - fee, pw._tr_money);
			// The bidding: whenever the commands open, the hero puts in the most the money allows, until the gauge decides.
			long bids = 0;
			for (int i = 0; i < 400 && GameCore.m_state == GameCore.State.TRADE; i++)
			{
				MenuAcquisitionMain main = MenuManager.Instance.GetCurrentMenu() as MenuAcquisitionMain;
				// The result screen is checked first; it only needs the decide key to close.
				if (Field<object>(GameCore.m_trade, "m_state").ToString() == "Result")
				{
					Press("KeyButton0", 2);
				}
				else if (main != null && main.IsCommandMode() && (long)Tr("pMoney") > 0)
				{
					// The command with value 3 in m_selectList is the money command. Its position
					// in the list can vary, so it is looked up on each pass.
					int moneyCommand = System.Array.IndexOf(Field<int[]>(main, "m_selectList"), 3);
					MoveTo(main, moneyCommand, 1);
					if (bids == 0)
					{
						// The give-up prompt (KeyButton2), cancelled, puts the cursor back on the command it left.
						Press("KeyButton2", 2);
						Press("KeyButton1", 2);
						Assert.Equal(moneyCommand, Field<int>(main, "m_select"));
					}
					Press("KeyButton0", 20);
					MenuBase self = MenuManager.Instance.GetCurrentMenu();
					Assert.Equal(MENU_ID.ACQUISITION_SELF, self.GetMenuType());
					long[] amounts = Field<long[]>(self, "m_moneyTable");
					// The last amount in the table, laid out two to a row, is the largest bid
					// offered.
					MoveTo(self, amounts.Length - 1, 2);
					long pay = amounts[amounts.Length - 1];
					// An amount of 0 or less is counted as the whole remaining pMoney.
					bids += pay > 0 ? pay : (long)Tr("pMoney");
					Press("KeyButton0", 30);
				}
				// Ten frames are run between checks, for at most 400 passes, so a trade that never
				// ends fails at the asserts below.
				Run(10);
			}
			Assert.Equal(MENU_ID.TRADE_RESULT, Open());
			Assert.True((bool)Tr("isWin"));
			Assert.True(pw._bukken_flag[property]);
			Assert.Equal(30, MenuManager.GetPropertyPossessCompanyId(property));
			// Both the fee and every bid have left the money.
			Assert.Equal(money - fee - bids, pw._tr_money);
		}
		finally
		{
			BackToTitle();
		}
	}

	[Fact]
	public void WithTooLittleMoneyForTheFeeTheTakeoverIsRefused()
	{
		try
		{
			NewGame();
			PartyWork pw = GameCore.m_partyWork;
			OpenTrade(10);
			long fee = (long)Call("GetPropertyFee", ((MenuTradePropertyAcquisition)MenuManager.Instance.GetCurrentMenu()).GetSelectPropertyId());
			// One below the fee is refused and the money is untouched; exactly the fee is
			// accepted.
			pw._tr_money = fee - 1;
			Press("KeyButton0");
			Assert.Equal(MENU_ID.TRADE_PROPERTYACQUISITION, Open());
			Assert.Equal(fee - 1, pw._tr_money);
			pw._tr_money = fee;
			Press("KeyButton0");
			Assert.Equal(MENU_ID.TRADE_ACQUISITIONCHECK, Open());
		}
		finally
		{
			BackToTitle();
		}
	}

	[Fact]
	public void AnAgentListsItsTownsPropertiesThatTheStageAndTheTownTrustAllow()
	{
		PartyWork pw = NewTradeWork();
		try
		{
			// Town numbers start at 1, while the agent id and the _town_trust index start at 0,
			// hence pidna - 1.
			const int pidna = 11, headOffice = 10, privately = 192;
			int[] listed = MenuManager.GetAgentIdAcquirePropaty(pidna - 1);
			Assert.NotEmpty(listed);
			foreach (int p in listed)
			{
				Assert.Equal(pidna, Data<int>("property", p, "town"));
				Assert.False(pw._bukken_flag[p]);
			}
			// A company's head office and a private owner's property come up only from the third stage, the latter on the town's trust.
			Assert.DoesNotContain(headOffice, listed);
			Assert.DoesNotContain(privately, listed);
			// The stage is raised to 3, which admits the head office. The private property still
			// waits on trust.
			pw._tr_cnf[0] = 3;
			int trust = Data<int>("property", privately, "listAppearTrust");
			// Trust one short of the property's listAppearTrust keeps it off the list, and trust
			// equal to it lists it.
			pw._town_trust[pidna - 1] = (byte)(trust - 1);
			Assert.Contains(headOffice, MenuManager.GetAgentIdAcquirePropaty(pidna - 1));
			Assert.DoesNotContain(privately, MenuManager.GetAgentIdAcquirePropaty(pidna - 1));
			pw._town_trust[pidna - 1] = (byte)trust;
			Assert.Contains(privately, MenuManager.GetAgentIdAcquirePropaty(pidna - 1));
			pw._bukken_flag[listed[0]] = true;
			Assert.DoesNotContain(listed[0], MenuManager.GetAgentIdAcquirePropaty(pidna - 1));
		}
		finally
		{
			NewTradeWork();
		}
	}

	[Fact]
	public void SettlementPaysTheIncomeAndGrowsPricesButARecessionNeverTakesThemBelowTheStart()
	{
		PartyWork pw = NewTradeWork();
		try
		{
			// 86 is the hero's, 95 a company's, at the same starting price.
			const int mine = 86, theirs = 95;
			Assert.True(pw._bukken_flag[mine]);
			Assert.False(pw._bukken_flag[theirs]);
			Assert.Equal(pw._bukken_souba[mine], pw._bukken_souba[theirs]);
			long money = pw._tr_money, forecast = MenuManager.GetForecastOfIncome(), start = (long)Call("GetPropertyMarketPrice", mine);
			float error = Data<float>("property", mine, "incomeError");
			Assert.True(forecast > 0);
			Call("Settlement");
			// Income must fall within the forecast, plus or minus its error share, with 4 of slack
			// for rounding. For example, forecast 1000 with error 0.1 gives 896 to 1104.
			Assert.InRange(pw._tr_money - money, (long)(forecast * (1 - error)) - 4, (long)(forecast * (1 + error)) + 4);
			Assert.Equal(pw._tr_money - money, (long)Tr("currentIncome"));
			Assert.Equal(2, pw._trade_count);
			Assert.True((long)Call("GetPropertyMarketPrice", theirs) > start);
			Assert.True((long)Call("GetPropertyMarketPrice", mine) > (long)Call("GetPropertyMarketPrice", theirs));
			Assert.True((long)Call("GetPropertyAsset", mine) > (long)Data<ulong>("property", mine, "initAsset"));

			pw = NewTradeWork();
			// At economy 0, settlement is expected to leave every price and asset at its initial
			// value.
			pw._tr_economy = 0;
			Call("Settlement");
			for (int p = 0; p < pw._bukken_flag.Length && p < 200; p++)
			{
				Assert.Equal((long)Data<ulong>("property", p, "initMarketPrice"), (long)Call("GetPropertyMarketPrice", p));
				Assert.Equal((long)Data<ulong>("property", p, "initAsset"), (long)Call("GetPropertyAsset", p));
			}
		}
		finally
		{
			NewTradeWork();
		}
	}

	[Fact]
	public void AfterATakeoverIndependentPropertiesLeaveWithTheirTownTrustAndTheSpentMoneyIsKept()
	{
		PartyWork pw = NewTradeWork();
		try
		{
			const int leaving = 105;
			Tr("type", 0);
			Tr("selectPropertyId", 36);
			Call("InitAcquisition");
			int[] mine = (int[])Tr("pPrIdTable");
			Assert.Equal(new[] { 86, 105, 198, 199 }, mine);
			((int[])Tr("pPrSelfRate"))[System.Array.IndexOf(mine, leaving)] = 128;
			int town = Data<int>("property", leaving, "town") - 1;
			int trust = pw._town_trust[town];
			// A twentieth is spent: for example, with 1000 money, pMoney is set to 950, and that
			// is what the party keeps.
			long spent = pw._tr_money / 20;
			Tr("pMoney", pw._tr_money - spent);
			Tr("isWin", true);
			Call("TradeResult");
			Assert.False(pw._bukken_flag[leaving]);
			Assert.True(pw._bukken_flag[86] && pw._bukken_flag[198] && pw._bukken_flag[199]);
			Assert.Equal(System.Math.Clamp(trust - Data<int>("property", leaving, "townTrust"), 0, 100), pw._town_trust[town]);
			Assert.Equal((long)Tr("pMoney"), pw._tr_money);
			// A win with a twentieth of the money spent: world trust +70, neither the untouched bonus nor a spending cut.
			Assert.Equal(70, pw._tr_cnf[1]);
		}
		finally
		{
			NewTradeWork();
		}
	}
}
