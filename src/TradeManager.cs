/*
 * Runs the trading side of the game. A lazily built private instance holds the state of one trade:
 * the disputed property, player and enemy cash, and each side's property, group and tactic tables
 * with parallel independence rates. Static wrappers expose its calculations to menu code. Before a
 * trade, InitAcquisition copies persistent PartyWork data into those tables; during it, the
 * self-rate, group-fund and alliance methods read and change them; afterwards TradeResult writes
 * cash and lost properties back, and Settlement grows prices, the economy, trends and towns
 * between trades. Property prices and assets are stored in PartyWork in units of 100, and the
 * economy level and a no-recession count share one byte. An immediate-mode debug menu, drawn each
 * GUI frame through DEBUG_PROC, edits the same party data and logs trade actions to text monitors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class TradeManager
{
	#region DEBUG

	/// <summary>
	/// Selects the screen TradeDebug draws. BATTLE_TOP is the collapsed in-trade state that shows
	/// only the 'Trade Debug' button.
	/// </summary>
	public static TRADE_DEBUG DEBUG_PROC = TRADE_DEBUG.BATTLE_TOP;
	/// <summary>
	/// Set by the 'Trade Win' button. TradeDebugInitialize and TradePlayDebugInit clear it again.
	/// </summary>
	public static bool DEBUG_TRADE_WIN = false;
	/// <summary>
	/// These toggles are flipped from the in-trade debug menu. DEBUG_DATE_STOP is the one that
	/// neither reset method touches.
	/// </summary>
	public static bool DEBUG_ENEMY_ACTION = true;
	public static bool DEBUG_GAUGE_STOP = false;
	public static bool DEBUG_DATE_STOP = false;
	public static bool DEBUG_GROUP_LEARN = false;
	/// <summary>
	/// -1 means no forced enemy tactic; DebugUseTactics stores a tactic id from 18 to 41 here.
	/// Until TradePlayDebugInit runs, it holds the int default of 0.
	/// </summary>
	public static int DEBUG_USE_TACTICS;
	/// <summary>
	/// One switch per row of the DebugTacticsLearn list, 24 in all, indexed by the selected row.
	/// Row names come from text table 19 at row+1.
	/// </summary>
	public static bool[] DEBUG_TACTICS_LEARN = { false, false, false, false, false, false, false, false, false, false, false, false,
		false, false, false, false, false, false, false, false, false, false, false, false };

	/// <summary>
	/// Stepped by the Agent buttons in DebugTrade. It wraps within 0..MENU_ID.TRADE_EYES and steps
	/// past three result menu ids.
	/// </summary>
	public static int agent;

	/// <summary>
	/// Every debug screen stacks its rows 42 pixels apart: this height plus the gap below.
	/// </summary>
	private const int debug_button_height = 40;
	private const int debug_button_space_y = 2;

	public class DebugMonitor
	{
		public DebugMonitor()
		{

		}
		public void setup(int size, int x, int y, int w, int h)
		{

		}
		public void write()
		{

		}
		public void write(string s)
		{

		}
		public void push_indent()
		{

		}
		public void onGUI(int num = 0)
		{

		}
		public void set_pos(int x, int y, int w, int h)
		{

		}
		public void set_text(int space_num, string str)
		{

		}
		public void set_text(string s)
		{

		}
		public string get_text()
		{
			return string.Empty;
		}
		public void add_text(string s)
		{

		}
		public void add_text(int s)
		{

		}
		public void set_font_col(Color c)
		{

		}
		public void set_back_col(Color c)
		{

		}
		public void set_col(Color f, Color b)
		{

		}
		public void color_reset()
		{

		}
		public void save_color()
		{

		}
		public void load_color()
		{

		}
	}
	public static DebugMonitor m_playMonitor = new DebugMonitor();
	public static DebugMonitor m_enemyInfoMonitor = new DebugMonitor();
	public static DebugMonitor m_resultMonitor = new DebugMonitor();
	/// <summary>
	/// These three monitors start null. Only RankMonitorInit, ItemMonitorInit and
	/// EconomyMonitorStart create them, and every draw call for them is guarded by the matching
	/// flags.
	/// </summary>
	public static DebugMonitor m_rankMonitor = null;
	public static DebugMonitor m_itemMonitor = null;
	public static DebugMonitor m_economyMonitor = null;
	public static bool	m_isPlayMonitor = false;
	public static bool	m_isEnemyInfoMonitor = false;
	public static bool	m_isResultMonitor = false;
	/// <summary>
	/// The *Flag field records that the monitor has been built, so TradeDebug shows its toggle
	/// button; the plain field is the visibility toggle. Both must be true before it is drawn.
	/// </summary>
	public static bool	m_isRankMonitorFlag = false;
	public static bool	m_isRankMonitor = false;
	public static bool	m_isItemMonitorFlag = false;
	public static bool	m_isItemMonitor = false;
	public static bool	m_isEconomyMonitor = false;
	/// <summary>
	/// Counts the forced recessions that _SetEconomy applies through ForcedRecCount, and is shown
	/// on the economy monitor. The code here only ever increments it.
	/// </summary>
	public static int m_forcedRecCount = 0;

	/// <summary>
	/// One list box shared by every list screen. Each screen clears and refills it every frame, so
	/// its selected row carries over when the user switches screens.
	/// </summary>
	private static DebugMenu.ListBox DEBUG_LIST_BOX = null;

	/// <summary>
	/// Values up to ECONOMY belong to the out-of-trade menu reached from the main debug menu. The
	/// BATTLE_ values belong to the menu drawn during a trade.
	/// </summary>
	public enum TRADE_DEBUG
	{
		TOP = 0,
		PROGRESS,
		PARAM,
		TRADE_START,
		MONEY,
		ARTICLE,
		GROUP,
		TACTICS,
		TOWN_TRUST,
		ECONOMY,

		BATTLE_TOP,
		BATTLE_MAIN,
		BATTLE_MONITOR,
		BATTLE_TACTICS_LEARN,
		BATTLE_USE_TACTICS,
	}

	/// <summary>
	/// Returns the menu to its collapsed in-trade state and clears the trade cheat flags. Monitors
	/// and the date-stop flag keep their values.
	/// </summary>
	public static void TradeDebugInitialize()
	{
		DEBUG_PROC = TRADE_DEBUG.BATTLE_TOP;
		DEBUG_TRADE_WIN = false;
		DEBUG_ENEMY_ACTION = true;
		DEBUG_GAUGE_STOP = false;
	}

	/// <summary>
	/// Per-trade debug setup, run as the last step of _InitAcquisition. It replaces the play and
	/// result monitors, logs the day-1 header and builds the enemy info page. That page reads
	/// eMoney, ePrIdTable and the usable-group table, so the enemy tables must already be built.
	/// </summary>
	public static void TradePlayDebugInit()
	{
		DEBUG_TRADE_WIN = false;
		DEBUG_ENEMY_ACTION = true;
		DEBUG_GAUGE_STOP = false;
		DEBUG_GROUP_LEARN = false;
		DEBUG_USE_TACTICS = -1;
		m_playMonitor = new DebugMonitor();
		m_playMonitor.setup(2048, 144, 8, 708, 524);
		m_resultMonitor = new DebugMonitor();
		m_resultMonitor.setup(2048, 144, 8, 708, 524);
		DebugMonitorDate(1);
		DebugCreateEnemyInfo();
	}
	/// <summary>
	/// Drops and hides the play and enemy info monitors. The DebugMonitor* logging methods write to
	/// m_playMonitor directly, so they must not run between this call and the next
	/// TradePlayDebugInit.
	/// </summary>
	public static void TradePlayDebugEnd()
	{
		m_isPlayMonitor = false;
		m_isEnemyInfoMonitor = false;
		m_playMonitor = null;
		m_enemyInfoMonitor = null;
	}

	/// <summary>
	/// Called once per GUI frame. Each case draws its screen's buttons from (32, 80) downward and
	/// changes DEBUG_PROC to move between screens. The enabled monitors are drawn after the switch.
	/// </summary>
	public static void TradeDebug()
	{
		const int debug_g_pos_x = 32;
		const int debug_g_pos_y = 80;
		const int debug_button_width = 140;

		int g_pos_x = debug_g_pos_x;
		int g_pos_y = debug_g_pos_y;

		switch (DEBUG_PROC)
		{
		case TRADE_DEBUG.TOP:
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Back"))
			{
				GameMain.m_menu_mode = GameMain.MenuMode.TOP;
			}
			if (m_isRankMonitorFlag)
			{
				g_pos_y += debug_button_height + debug_button_space_y;
				if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Rank Monitor：" + (m_isRankMonitor ? "ON" : "OFF")))
				{
					m_isRankMonitor = !m_isRankMonitor;
				}
			}
			if (m_isItemMonitorFlag)
			{
				g_pos_y += debug_button_height + debug_button_space_y;
				if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Item Monitor：" + (m_isItemMonitor ? "ON" : "OFF")))
				{
					m_isItemMonitor = !m_isItemMonitor;
				}
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Progress"))
			{
				DEBUG_PROC = TRADE_DEBUG.PROGRESS;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Param"))
			{
				DEBUG_PROC = TRADE_DEBUG.PARAM;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Trade"))
			{
				DEBUG_PROC = TRADE_DEBUG.TRADE_START;
			}
			break;

		case TRADE_DEBUG.PROGRESS:
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Back"))
			{
				DEBUG_PROC = TRADE_DEBUG.TOP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "一億円"))
			{
				// Writes the goal-state constant into the script flag "ftrade0" and returns to the
				// top screen. The two buttons below do the same with the other states.
				GameCore.m_scriptDrive.SetNamedFlag("ftrade0", TRADE_STATE_100_MILLION);
				DEBUG_PROC = TRADE_DEBUG.TOP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "ドフォーレ"))
			{
				GameCore.m_scriptDrive.SetNamedFlag("ftrade0", TRADE_STATE_DOPHORE);
				DEBUG_PROC = TRADE_DEBUG.TOP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "アビス"))
			{
				GameCore.m_scriptDrive.SetNamedFlag("ftrade0", TRADE_STATE_ABYSS);
				DEBUG_PROC = TRADE_DEBUG.TOP;
			}
			break;

		case TRADE_DEBUG.PARAM:
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Back"))
			{
				DEBUG_PROC = TRADE_DEBUG.TOP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Money"))
			{
				DEBUG_PROC = TRADE_DEBUG.MONEY;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Article"))
			{
				DEBUG_PROC = TRADE_DEBUG.ARTICLE;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Group"))
			{
				DEBUG_PROC = TRADE_DEBUG.GROUP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Tactics"))
			{
				DEBUG_PROC = TRADE_DEBUG.TACTICS;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Town trust"))
			{
				DEBUG_PROC = TRADE_DEBUG.TOWN_TRUST;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Economy"))
			{
				DEBUG_PROC = TRADE_DEBUG.ECONOMY;
			}
			break;

		case TRADE_DEBUG.TRADE_START:
			DebugTrade();
			break;

		case TRADE_DEBUG.MONEY:
			DebugMoney();
			break;
		case TRADE_DEBUG.ARTICLE:
			DebugProperty();
			break;
		case TRADE_DEBUG.GROUP:
			DebugGroup();
			break;
		case TRADE_DEBUG.TACTICS:
			DebugTactics();
			break;
		case TRADE_DEBUG.TOWN_TRUST:
			DebugTownTrust();
			break;
		case TRADE_DEBUG.ECONOMY:
			DebugEconomy();
			break;

		case TRADE_DEBUG.BATTLE_TOP:
			DebugMenu.m_debug_menu_opened = false;
			// The general debug menu is marked closed while this screen is shown. Either the
			// button or the "Debug" key action opens the in-trade menu.
			if (DebugMenu.Button(g_pos_x, g_pos_y, 100, debug_button_height, "Trade Debug") || KeyInput.GetCheckAction("Debug"))
			{
				DEBUG_PROC = TRADE_DEBUG.BATTLE_MAIN;
			}
			break;

		case TRADE_DEBUG.BATTLE_MAIN:
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Back"))
			{
				DEBUG_PROC = TRADE_DEBUG.BATTLE_TOP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Monitor"))
			{
				DEBUG_PROC = TRADE_DEBUG.BATTLE_MONITOR;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Trade Win"))
			{
				DEBUG_TRADE_WIN = true;
				DEBUG_PROC = TRADE_DEBUG.BATTLE_TOP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Enemy AI：" + (DEBUG_ENEMY_ACTION ? "ON" : "OFF")))
			{
				DEBUG_ENEMY_ACTION = !DEBUG_ENEMY_ACTION;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Gauge Stop：" + (DEBUG_GAUGE_STOP ? "ON" : "OFF")))
			{
				DEBUG_GAUGE_STOP = !DEBUG_GAUGE_STOP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Date Stop：" + (DEBUG_DATE_STOP ? "ON" : "OFF")))
			{
				DEBUG_DATE_STOP = !DEBUG_DATE_STOP;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Group Learn：" + (DEBUG_GROUP_LEARN ? "ON" : "OFF")))
			{
				DEBUG_GROUP_LEARN = !DEBUG_GROUP_LEARN;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Enemy Use Tactics"))
			{
				DEBUG_PROC = TRADE_DEBUG.BATTLE_USE_TACTICS;
			}
			g_pos_y += debug_button_height + debug_button_space_y;
			if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Tactics Learn"))
			{
				DEBUG_PROC = TRADE_DEBUG.BATTLE_TACTICS_LEARN;
			}
			break;
		case TRADE_DEBUG.BATTLE_MONITOR:
			DebugPlayMonitor();
			break;
		case TRADE_DEBUG.BATTLE_TACTICS_LEARN:
			DebugTacticsLearn();
			break;
		case TRADE_DEBUG.BATTLE_USE_TACTICS:
			DebugUseTactics();
			break;
		}
		// Monitors are drawn after every screen, including BATTLE_TOP, so an enabled monitor stays
		// visible after the menu collapses.
		if (m_isPlayMonitor)
		{
			m_playMonitor.onGUI();
		}
		if (m_isEnemyInfoMonitor)
		{
			m_enemyInfoMonitor.onGUI();
		}
		if (m_isResultMonitor)
		{
			m_resultMonitor.onGUI();
		}
		if (m_isRankMonitorFlag && m_isRankMonitor)
		{
			m_rankMonitor.onGUI();
		}
		if (m_isItemMonitorFlag && m_isItemMonitor)
		{
			m_itemMonitor.onGUI();
		}

	}

	/// <summary>
	/// Money cheats for PartyWork._tr_money. At most one adjustment applies per frame: if several
	/// buttons report a click, the last assignment to up wins.
	/// </summary>
	static void DebugMoney()
	{
		const int debug_g_pos_x = 32;
		const int debug_g_pos_y = 80;
		const int debug_button_width = 140;

		int g_pos_x = debug_g_pos_x;
		int g_pos_y = debug_g_pos_y;

		PartyWork partyWork = GameCore.m_partyWork;
		long up = 0;

		if (DebugMenu.Button(g_pos_x, g_pos_y, debug_button_width, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.PARAM;
		}

		//現在所持金
		g_pos_y += debug_button_height + 42;
		// The result of this GUI.Button is ignored; it only displays the current cash.
		GUI.Button(new Rect(g_pos_x, g_pos_y, debug_button_width + 100, debug_button_height), "Money: " + string.Format("{0:0}", partyWork._tr_money));

		//調整用ボタン
		g_pos_y = debug_g_pos_y;
		if (DebugMenu.Button(g_pos_x + debug_button_width + 150, g_pos_y, 80, debug_button_height, "-1万"))
		{
			up = -10000;
		}
		if (DebugMenu.Button(g_pos_x + debug_button_width + 230, g_pos_y, 80, debug_button_height, "+1万"))
		{
			up = 10000;
		}
		g_pos_y += debug_button_height + debug_button_space_y;
		if (DebugMenu.Button(g_pos_x + debug_button_width + 150, g_pos_y, 80, debug_button_height, "-100万"))
		{
			up = -1000000;
		}
		if (DebugMenu.Button(g_pos_x + debug_button_width + 230, g_pos_y, 80, debug_button_height, "+100万"))
		{
			up = 1000000;
		}
		g_pos_y += debug_button_height + debug_button_space_y;
		if (DebugMenu.Button(g_pos_x + debug_button_width + 150, g_pos_y, 80, debug_button_height, "-1億"))
		{
			up = -100000000;
		}
		if (DebugMenu.Button(g_pos_x + debug_button_width + 230, g_pos_y, 80, debug_button_height, "+1億"))
		{
			up = 100000000;
		}
		g_pos_y += debug_button_height + debug_button_space_y;
		// 10,000,000,000 does not fit in an int, so up is declared long to hold these steps.
		if (DebugMenu.Button(g_pos_x + debug_button_width + 150, g_pos_y, 80, debug_button_height, "-100億"))
		{
			up = -10000000000;
		}
		if (DebugMenu.Button(g_pos_x + debug_button_width + 230, g_pos_y, 80, debug_button_height, "+100億"))
		{
			up = 10000000000;
		}
		g_pos_y += debug_button_height + debug_button_space_y;
		if (DebugMenu.Button(g_pos_x + debug_button_width + 150, g_pos_y, 80, debug_button_height, "Min"))
		{
			partyWork._tr_money = 0;
		}
		if (DebugMenu.Button(g_pos_x + debug_button_width + 230, g_pos_y, 80, debug_button_height, "Max"))
		{
			partyWork._tr_money = MAX_MONEY;
		}

		// Only the sum is capped, at MAX_MONEY. For example, 999,999,999,990,000 plus
		// 10,000,000,000 becomes MAX_MONEY.
		if (up != 0)
		{
			partyWork._tr_money += up;
			if (partyWork._tr_money > MAX_MONEY)
			{
				partyWork._tr_money = MAX_MONEY;
			}
		}
	}
	/// <summary>
	/// Lists every property except BUSINESS_CLOSER_PROPERTY with its ownership flag. The buttons
	/// open or close the selected property, or all of them.
	/// </summary>
	static void DebugProperty()
	{
		const int debug_g_pos_y = 80;

		int g_pos_y = debug_g_pos_y;

		PartyWork partyWork = GameCore.m_partyWork;

		if (DebugMenu.Button(32, g_pos_y, 140, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.PARAM;
		}

		if (DEBUG_LIST_BOX == null)
		{
			DEBUG_LIST_BOX = new DebugMenu.ListBox();
		}
		DEBUG_LIST_BOX.m_items.Clear();
		DEBUG_LIST_BOX.m_widht = 240;
		for (int i = 0; i < TradeData.property.Length; i++)
		{
			// Skipping this id shifts every later row up by one. The OPEN and CLOSE buttons below
			// undo that shift.
			if (i == BUSINESS_CLOSER_PROPERTY)
			{
				continue;
			}

			string item_text = i.ToString("000") + "." + MenuListText.GetText(16, (i + 1), -1) + ":" + (partyWork._bukken_flag[i] ? "ON" : "OFF");
			DEBUG_LIST_BOX.AddItem(item_text);
		}
		DEBUG_LIST_BOX.Update();

		int g_but_x = (int)DEBUG_LIST_BOX.m_rect.x + DEBUG_LIST_BOX.m_widht;
		int debug_button_width = 80;
		if (DebugMenu.Button(g_but_x, (int)DEBUG_LIST_BOX.m_rect.y, debug_button_width, debug_button_height, "CLOSE"))
		{
			int idx = DEBUG_LIST_BOX.m_selected;
			// Maps the list row back to a property id. Rows at or past 106 are one id higher
			// because id 106 is not listed, so row 106 edits property 107.
			if (idx >= BUSINESS_CLOSER_PROPERTY)
			{
				idx++;
			}
			partyWork._bukken_flag[idx] = false;
		}
		if (DebugMenu.Button(g_but_x + debug_button_width, (int)DEBUG_LIST_BOX.m_rect.y, debug_button_width, debug_button_height, "OPEN"))
		{
			int idx = DEBUG_LIST_BOX.m_selected;
			if (idx >= BUSINESS_CLOSER_PROPERTY)
			{
				idx++;
			}
			partyWork._bukken_flag[idx] = true;
		}
		if (DebugMenu.Button(g_but_x, (int)DEBUG_LIST_BOX.m_rect.y + debug_button_height + debug_button_space_y, debug_button_width, debug_button_height, "ALL CLOSE"))
		{
			for (int i = 0; i < TradeData.property.Length; i++)
			{
				if (i == BUSINESS_CLOSER_PROPERTY)
				{
					continue;
				}
				partyWork._bukken_flag[i] = false;
			}
		}
		if (DebugMenu.Button(g_but_x + debug_button_width, (int)DEBUG_LIST_BOX.m_rect.y + debug_button_height + debug_button_space_y, debug_button_width, debug_button_height, "ALL OPEN"))
		{
			for (int i = 0; i < TradeData.property.Length; i++)
			{
				if (i == BUSINESS_CLOSER_PROPERTY)
				{
					continue;
				}
				partyWork._bukken_flag[i] = true;
			}
		}
	}

	/// <summary>
	/// Same layout as DebugProperty, over PartyWork._tr_group. No id is skipped, so the list row is
	/// the group index.
	/// </summary>
	static void DebugGroup()
	{
		const int debug_g_pos_y = 80;

		int g_pos_y = debug_g_pos_y;

		PartyWork partyWork = GameCore.m_partyWork;

		if (DebugMenu.Button(32, g_pos_y, 140, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.PARAM;
		}

		if (DEBUG_LIST_BOX == null)
		{
			DEBUG_LIST_BOX = new DebugMenu.ListBox();
		}
		DEBUG_LIST_BOX.m_items.Clear();
		DEBUG_LIST_BOX.m_widht = 240;
		for (int i = 0; i < partyWork._tr_group.Length; i++)
		{
			string item_text = i.ToString("000") + "." + MenuListText.GetText(17, (i + 1), -1) + ":" + (partyWork._tr_group[i] ? "ON" : "OFF");
			DEBUG_LIST_BOX.AddItem(item_text);
		}
		DEBUG_LIST_BOX.Update();

		int g_but_x = (int)DEBUG_LIST_BOX.m_rect.x + DEBUG_LIST_BOX.m_widht;
		int debug_button_width = 80;
		if (DebugMenu.Button(g_but_x, (int)DEBUG_LIST_BOX.m_rect.y, debug_button_width, debug_button_height, "CLOSE"))
		{
			partyWork._tr_group[DEBUG_LIST_BOX.m_selected] = false;
		}
		if (DebugMenu.Button(g_but_x + debug_button_width, (int)DEBUG_LIST_BOX.m_rect.y, debug_button_width, debug_button_height, "OPEN"))
		{
			partyWork._tr_group[DEBUG_LIST_BOX.m_selected] = true;
		}
		if (DebugMenu.Button(g_but_x, (int)DEBUG_LIST_BOX.m_rect.y + debug_button_height + debug_button_space_y, debug_button_width, debug_button_height, "ALL CLOSE"))
		{
			for (int i = 0; i < partyWork._tr_group.Length; i++)
			{
				partyWork._tr_group[i] = false;
			}
		}
		if (DebugMenu.Button(g_but_x + debug_button_width, (int)DEBUG_LIST_BOX.m_rect.y + debug_button_height + debug_button_space_y, debug_button_width, debug_button_height, "ALL OPEN"))
		{
			for (int i = 0; i < partyWork._tr_group.Length; i++)
			{
				partyWork._tr_group[i] = true;
			}
		}
	}

	/// <summary>
	/// Same as DebugGroup, for the learned tactics in PartyWork._tr_nego, with names from text
	/// table 19.
	/// </summary>
	static void DebugTactics()
	{
		const int debug_g_pos_y = 80;

		int g_pos_y = debug_g_pos_y;

		PartyWork partyWork = GameCore.m_partyWork;

		if (DebugMenu.Button(32, g_pos_y, 140, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.PARAM;
		}

		if (DEBUG_LIST_BOX == null)
		{
			DEBUG_LIST_BOX = new DebugMenu.ListBox();
		}
		DEBUG_LIST_BOX.m_items.Clear();
		DEBUG_LIST_BOX.m_widht = 240;
		for (int i = 0; i < partyWork._tr_nego.Length; i++)
		{
			string item_text = i.ToString("000") + "." + MenuListText.GetText(19, (i + 1), -1) + ":" + (partyWork._tr_nego[i] ? "ON" : "OFF");
			DEBUG_LIST_BOX.AddItem(item_text);
		}
		DEBUG_LIST_BOX.Update();

		int g_but_x = (int)DEBUG_LIST_BOX.m_rect.x + DEBUG_LIST_BOX.m_widht;
		int debug_button_width = 80;
		if (DebugMenu.Button(g_but_x, (int)DEBUG_LIST_BOX.m_rect.y, debug_button_width, debug_button_height, "CLOSE"))
		{
			partyWork._tr_nego[DEBUG_LIST_BOX.m_selected] = false;
		}
		if (DebugMenu.Button(g_but_x + debug_button_width, (int)DEBUG_LIST_BOX.m_rect.y, debug_button_width, debug_button_height, "OPEN"))
		{
			partyWork._tr_nego[DEBUG_LIST_BOX.m_selected] = true;
		}
		if (DebugMenu.Button(g_but_x, (int)DEBUG_LIST_BOX.m_rect.y + debug_button_height + debug_button_space_y, debug_button_width, debug_button_height, "ALL CLOSE"))
		{
			for (int i = 0; i < partyWork._tr_nego.Length; i++)
			{
				partyWork._tr_nego[i] = false;
			}
		}
		if (DebugMenu.Button(g_but_x + debug_button_width, (int)DEBUG_LIST_BOX.m_rect.y + debug_button_height + debug_button_space_y, debug_button_width, debug_button_height, "ALL OPEN"))
		{
			for (int i = 0; i < partyWork._tr_nego.Length; i++)
			{
				partyWork._tr_nego[i] = true;
			}
		}
	}

	/// <summary>
	/// Edits the trust byte of the 22 towns listed here. Each row is named by town id i+1.
	/// </summary>
	static void DebugTownTrust()
	{
		const int debug_g_pos_y = 80;

		int g_pos_y = debug_g_pos_y;

		PartyWork partyWork = GameCore.m_partyWork;

		if (DebugMenu.Button(32, g_pos_y, 140, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.PARAM;
		}

		if (DEBUG_LIST_BOX == null)
		{
			DEBUG_LIST_BOX = new DebugMenu.ListBox();
		}
		DEBUG_LIST_BOX.m_items.Clear();
		DEBUG_LIST_BOX.m_widht = 240;
		for (int i = 0; i < 22; i++)
		{
			string item_text = string.Format("{0:00}.", i) + string.Format(MenuManager.GetTradeTownIdName(i + 1) + ":{0:0}", partyWork._town_trust[i]);
			DEBUG_LIST_BOX.AddItem(item_text);
		}
		DEBUG_LIST_BOX.Update();

		// x first holds the requested change. Min and Max use -100 and +100, and after clamping to
		// 0..100 these reach the bound from any start.
		int x = 0;
		int g_but_x = (int)DEBUG_LIST_BOX.m_rect.x + DEBUG_LIST_BOX.m_widht;
		int debug_button_width = 80;
		if (DebugMenu.Button(g_but_x, (int)DEBUG_LIST_BOX.m_rect.y, debug_button_width, debug_button_height, "-10"))
		{
			x = -10;
		}
		if (DebugMenu.Button(g_but_x + debug_button_width, (int)DEBUG_LIST_BOX.m_rect.y, debug_button_width, debug_button_height, "+10"))
		{
			x = +10;
		}
		if (DebugMenu.Button(g_but_x, (int)DEBUG_LIST_BOX.m_rect.y + debug_button_height + debug_button_space_y, debug_button_width, debug_button_height, "Min"))
		{
			x = -100;
		}
		if (DebugMenu.Button(g_but_x + debug_button_width, (int)DEBUG_LIST_BOX.m_rect.y + debug_button_height + debug_button_space_y, debug_button_width, debug_button_height, "Max"))
		{
			x = 100;
		}

		if (x != 0)
		{
			// Example: trust 35 with +10 gives 45. With Min, 35-100 = -65, which is raised to 0.
			x += (int)(partyWork._town_trust[DEBUG_LIST_BOX.m_selected]);
			if (x < 0)
			{
				x = 0;
			}
			else if (x > 100)
			{
				x = 100;
			}
			// The clamp keeps x within 0..100, inside the range Convert.ToByte accepts.
			partyWork._town_trust[DEBUG_LIST_BOX.m_selected] = Convert.ToByte(x);
		}
	}

	/// <summary>
	/// Shows and edits the economy level, an index into economyTable, and toggles the economy
	/// monitor.
	/// </summary>
	static void DebugEconomy()
	{
		const int debug_g_pos_x = 32;
		const int debug_g_pos_y = 80;
		const int debug_g_width = 140;

		int g_pos_x = debug_g_pos_x;
		int g_pos_y = debug_g_pos_y;

		int economyId = GetEconomy();
		int notRecCount = GetNotRecCount();

		PartyWork partyWork = GameCore.m_partyWork;

		if (DebugMenu.Button(g_pos_x, g_pos_y, debug_g_width, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.PARAM;
		}

		g_pos_y += debug_button_height + 42;
		// economyTable holds the percentage change per level. Levels 0 to 6 map to -15, -10, -7,
		// 0, 1, 3 and 7, so level 3 is neutral.
		GUI.Button(new Rect(g_pos_x, g_pos_y, debug_g_width + 100, debug_button_height), "Economy: " + string.Format("{0:0}%", economyTable[economyId]));

		if (GUI.Button(new Rect(g_pos_x, g_pos_y + (debug_button_height + debug_button_space_y) * 2, debug_g_width + 100, debug_button_height), "Monitor :" + (m_isEconomyMonitor ? "ON" : "OFF")))
		{
			if (m_isEconomyMonitor)
			{
				EconomyMonitorEnd();
			}
			else
			{
				EconomyMonitorStart();
			}
		}

		// '-' stops at level 0, and '+' stops at the last table index, 6.
		if (DebugMenu.Button(g_pos_x + debug_g_width + 150, g_pos_y, 80, debug_button_height, "-"))
		{
			if (economyId > 0)
			{
				economyId--;
			}
		}
		if (DebugMenu.Button(g_pos_x + debug_g_width + 230, g_pos_y, 80, debug_button_height, "+"))
		{
			economyId++;
			if (economyId >= economyTable.Length)
			{
				economyId = Convert.ToByte(economyTable.Length - 1);
			}
		}
		g_pos_y += debug_button_height + debug_button_space_y;
		if (DebugMenu.Button(g_pos_x + debug_g_width + 150, g_pos_y, 80, debug_button_height, "Min"))
		{
			economyId = 0;
		}
		if (DebugMenu.Button(g_pos_x + debug_g_width + 230, g_pos_y, 80, debug_button_height, "Max"))
		{
			economyId = Convert.ToByte(economyTable.Length - 1);
		}

		// Writes the level back every frame, even when it is unchanged. SetEconomy also refreshes
		// the economy monitor whenever that monitor is on.
		SetEconomy(economyId);
	}

	/// <summary>
	/// Sets agent and starts a trade from the debug menu.
	/// </summary>
	static void DebugTrade()
	{
		const int debug_g_pos_x = 32;
		const int debug_g_pos_y = 80;
		const int debug_g_width = 140;

		int g_pos_x = debug_g_pos_x;
		int g_pos_y = debug_g_pos_y;

		int up = 0;

		if (DebugMenu.Button(g_pos_x, g_pos_y, debug_g_width, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.TOP;
		}

		g_pos_y += debug_button_height + debug_button_space_y;
		GUI.Button(new Rect(g_pos_x, g_pos_y, debug_g_width, debug_button_height), "Agent: " + string.Format("{0:0}", agent));

		#region 調整用ボタン
		if (DebugMenu.Button(g_pos_x + 200, g_pos_y, 60, debug_button_height, "-1"))
		{
			up = -1;
		}
		if (DebugMenu.Button(g_pos_x + 260, g_pos_y, 60, debug_button_height, "+1"))
		{
			up = 1;
		}
		#endregion

		if (up != 0)
		{
			agent += up;
			// Stepping onto one of the three result menu ids moves one further in the same
			// direction. Going below 0 wraps to TRADE_EYES, and going above TRADE_EYES wraps to 0.
			if (agent == (int)MENU_ID.TRADE_RESULT_ENEMY || agent == (int)MENU_ID.TRADE_RESULT_SHINKI || agent == (int)MENU_ID.TRADE_RESUKT_YOSO)
			{
				if (up > 0)
				{
					agent++;
				}
				else
				{
					agent--;
				}
			}
			if (agent < 0)
			{
				agent = (int)MENU_ID.TRADE_EYES;
			}
			if (agent > (int)MENU_ID.TRADE_EYES)
			{
				agent = 0;
			}
		}

		g_pos_y += debug_button_height + debug_button_space_y;
		if (DebugMenu.Button(g_pos_x, g_pos_y, debug_g_width, debug_button_height, "Trade Start"))
		{
			// Leaves the debug menu mode and switches to MENU state. The trade top menu is queued
			// and a fade-in is started.
			GameMain.m_menu_mode = GameMain.MenuMode.NONE;
			MenuManager.Instance.NextMenu(MENU_ID.TRADE_TOP, false);
			GS.FadeIn((int)MENU_ID.TRADE_EYES);
			GameCore.m_state = GameCore.State.MENU;
		}
	}

	/// <summary>
	/// The three trade monitors are exclusive: toggling any one of them turns the other two off.
	/// </summary>
	static void DebugPlayMonitor()
	{
		const int debug_g_pos_x = 32;
		const int debug_g_pos_y = 80;
		const int debug_g_width = 140;

		int g_pos_x = debug_g_pos_x;
		int g_pos_y = debug_g_pos_y;

		if (DebugMenu.Button(g_pos_x, g_pos_y, debug_g_width, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.BATTLE_MAIN;
		}
		g_pos_y += debug_button_height + debug_button_space_y;
		if (DebugMenu.Button(g_pos_x, g_pos_y, debug_g_width, debug_button_height, "Play Monitor：" + (m_isPlayMonitor ? "ON" : "OFF")))
		{
			m_isPlayMonitor = !m_isPlayMonitor;
			m_isEnemyInfoMonitor = false;
			m_isResultMonitor = false;
		}
		g_pos_y += debug_button_height + debug_button_space_y;
		if (DebugMenu.Button(g_pos_x, g_pos_y, debug_g_width, debug_button_height, "Enemy Info：" + (m_isEnemyInfoMonitor ? "ON" : "OFF")))
		{
			m_isEnemyInfoMonitor = !m_isEnemyInfoMonitor;
			m_isPlayMonitor = false;
			m_isResultMonitor = false;
		}
		g_pos_y += debug_button_height + debug_button_space_y;
		if (DebugMenu.Button(g_pos_x, g_pos_y, debug_g_width, debug_button_height, "Result：" + (m_isResultMonitor ? "ON" : "OFF")))
		{
			m_isResultMonitor = !m_isResultMonitor;
			m_isPlayMonitor = false;
			m_isEnemyInfoMonitor = false;
		}
	}

	/// <summary>
	/// Toggles entries of DEBUG_TACTICS_LEARN by the selected row.
	/// </summary>
	static void DebugTacticsLearn()
	{
		const int debug_g_pos_y = 80;
		const int debug_g_width = 200;

		int g_pos_y = debug_g_pos_y;

		if (DebugMenu.Button(32, g_pos_y, 140, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.BATTLE_MAIN;
		}
		if (DEBUG_LIST_BOX == null)
		{
			DEBUG_LIST_BOX = new DebugMenu.ListBox();
		}
		DEBUG_LIST_BOX.m_items.Clear();
		DEBUG_LIST_BOX.m_widht = debug_g_width;
		for (int i = 0; i < DEBUG_TACTICS_LEARN.Length; i++)
		{
			string item_text = MenuListText.GetText(19, (i + 1), -1) + ":" + (DEBUG_TACTICS_LEARN[i] ? "ON" : "OFF");
			DEBUG_LIST_BOX.AddItem(item_text);
		}
		DEBUG_LIST_BOX.Update();
		if (DebugMenu.Button((int)DEBUG_LIST_BOX.m_rect.x + debug_g_width, (int)DEBUG_LIST_BOX.m_rect.y, 60, debug_button_height, "CLOSE"))
		{
			DEBUG_TACTICS_LEARN[DEBUG_LIST_BOX.m_selected] = false;
		}
		if (DebugMenu.Button((int)DEBUG_LIST_BOX.m_rect.x + debug_g_width + 60, (int)DEBUG_LIST_BOX.m_rect.y, 60, debug_button_height, "OPEN"))
		{
			DEBUG_TACTICS_LEARN[DEBUG_LIST_BOX.m_selected] = true;
		}
	}
	/// <summary>
	/// Chooses one enemy tactic to force. The rows cover tactic ids 18 to 41, so the selected row
	/// plus 18 is the id stored in DEBUG_USE_TACTICS; OFF stores -1.
	/// </summary>
	static void DebugUseTactics()
	{
		const int debug_g_pos_y = 80;
		const int debug_g_width = 240;

		int g_pos_y = debug_g_pos_y;

		if (DebugMenu.Button(32, g_pos_y, 140, debug_button_height, "Back"))
		{
			DEBUG_PROC = TRADE_DEBUG.BATTLE_MAIN;
		}
		if (DEBUG_LIST_BOX == null)
		{
			DEBUG_LIST_BOX = new DebugMenu.ListBox();
		}
		DEBUG_LIST_BOX.m_items.Clear();
		DEBUG_LIST_BOX.m_widht = debug_g_width;
		for (int i = 18; i < 42; i++)
		{
			string item_text = string.Empty;
			// Ids 36 to 39 have fixed names. Ids 18 to 34 read text table 19 at i-17 and the rest
			// read it at i+1, the same offsets GetTacName uses.
			if (i == 36)
			{
				item_text = "アビス資金";
			}
			else if (i == 37)
			{
				item_text = "アビス脅し";
			}
			else if (i == 38)
			{
				item_text = "高笑い";
			}
			else if (i == 39)
			{
				item_text = "決心";
			}
			else if (i >= 18 && i <= 34)
			{
				item_text = MenuListText.GetText(19, (i + 1 - 18), -1);
			}
			else
			{
				item_text = MenuListText.GetText(19, (i + 1), -1);
			}
			// Example: row 0 becomes "018.<name>:OFF" unless DEBUG_USE_TACTICS is 18.
			item_text = string.Format("{0:000}." + item_text + ":" + (DEBUG_USE_TACTICS == i ? "ON" : "OFF"), i);
			DEBUG_LIST_BOX.AddItem(item_text);
		}
		DEBUG_LIST_BOX.Update();
		if (DebugMenu.Button((int)DEBUG_LIST_BOX.m_rect.x + 240, (int)DEBUG_LIST_BOX.m_rect.y, 60, debug_button_height, "OFF"))
		{
			DEBUG_USE_TACTICS = -1;
		}
		if (DebugMenu.Button((int)DEBUG_LIST_BOX.m_rect.x + 300, (int)DEBUG_LIST_BOX.m_rect.y, 60, debug_button_height, "ON"))
		{
			DEBUG_USE_TACTICS = DEBUG_LIST_BOX.m_selected + 18;
		}
	}

	/// <summary>
	/// Writes a day header in white on a translucent blue background between two indents, then
	/// restores the monitor's colours.
	/// </summary>
	public static void DebugMonitorDate(int date)
	{
		m_playMonitor.set_col(Color.white, new Color(0f, 0f, 0.5f, 0.5f));
		m_playMonitor.push_indent();
		m_playMonitor.write(string.Format("　――{0:0}日目――", date));
		m_playMonitor.push_indent();
		m_playMonitor.color_reset();
	}
	/// <summary>
	/// Logs a funding action chosen by the player or the enemy. It shows the property number (id+1)
	/// and the self-rate before and after, out of 128; a rate of 128 prints as independence.
	/// </summary>
	public static void DebugMonitorSetFund(bool isPlayer, int prevSelfRate, int currentSelfRate, int property)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の設定：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の設定：");
		}
		m_playMonitor.set_text("資金要求：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(16, (property + 1), 0), (property + 1)));
		m_playMonitor.write();
		m_playMonitor.set_text("独立危険度：");
		m_playMonitor.add_text(string.Format("{0:0}/128", prevSelfRate));
		m_playMonitor.add_text(" → ");
		if (currentSelfRate == 128)
		{
			m_playMonitor.add_text("独立");
		}
		else
		{
			m_playMonitor.add_text(string.Format("{0:0}/128", currentSelfRate));
		}
		m_playMonitor.write();
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	/// <summary>
	/// Logs an executed funding action with the money gained. Like the other log methods, it ends
	/// by clearing the text and indenting, which separates entries.
	/// </summary>
	public static void DebugMonitorBehaviorFund(bool isPlayer, long money, int property)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の実行：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の実行：");
		}
		m_playMonitor.set_text("資金要求：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(16, (property + 1), 0), (property + 1)));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Format("{0:0}オーラム取得", money));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	/// <summary>
	/// Logs the property picked for a group-learning action and the group number, both shown
	/// 1-based.
	/// </summary>
	public static void DebugMonitorSetLearnGroup(bool isPlayer, int group, int property)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の設定：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の設定：");
		}
		m_playMonitor.set_text("呼び出し物件：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(16, (property + 1), 0), (property + 1)));
		m_playMonitor.write();
		m_playMonitor.set_text("閃きグループ：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(17, (group + 1), 0), (group + 1)));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	public static void DebugMonitorBehaviorLearnGroup(bool isPlayer, long money, int group)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の実行：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の実行：");
		}
		m_playMonitor.set_text("閃きグループ：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(17, (group + 1), 0), (group + 1)));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Format("{0:0}オーラム取得", money));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	/// <summary>
	/// The three arrays are parallel, in the shape that _SetPropertySelfRateIncreAll and
	/// _GroupSelfRateAdd return. The two rate arrays must be at least as long as propertyTable.
	/// </summary>
	public static void DebugMonitorSetGroup(bool isPlayer, int group, int[] propertyTable, int[] prevSelfRateTable, int[] currentSelfRateTable)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の設定：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の設定：");
		}
		m_playMonitor.set_text("呼び出しグループ：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(17, (group + 1), 0), (group + 1)));
		m_playMonitor.write();
		m_playMonitor.write("物件独立危険度：");
		for (int i = 0; i < propertyTable.Length; i++)
		{
			int property = propertyTable[i];
			int prevSelfRate = prevSelfRateTable[i];
			int currentSelfRate = currentSelfRateTable[i];
			m_playMonitor.set_text(string.Format("No.{0:0} " + MenuListText.GetText(16, (property + 1), 0) + "：", (property + 1)));
			m_playMonitor.add_text(string.Format("{0:0}/128", prevSelfRate));
			m_playMonitor.add_text(" → ");
			if (currentSelfRate == 128)
			{
				m_playMonitor.add_text("独立");
			}
			else
			{
				m_playMonitor.add_text(string.Format("{0:0}/128", currentSelfRate));
			}
			m_playMonitor.write();
		}
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	public static void DebugMonitorBehaviorGroup(bool isPlayer, long money, int group)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の実行：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の実行：");
		}
		m_playMonitor.set_text("呼び出しグループ：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(17, (group + 1), 0), (group + 1)));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Format("{0:0}オーラム取得", money));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	/// <summary>
	/// Shows cash before and after paying payMoney. The subtraction is only displayed; no money
	/// moves here.
	/// </summary>
	public static void DebugMonitorSetSelf(bool isPlayer, long haveMoney, long payMoney)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の設定：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の設定：");
		}
		m_playMonitor.set_text("自社資金から出資：");
		m_playMonitor.add_text(string.Format("{0:0}", payMoney));
		m_playMonitor.write();
		m_playMonitor.set_text("現在資金：");
		m_playMonitor.add_text(string.Format("{0:0}", haveMoney));
		m_playMonitor.add_text(" → ");
		m_playMonitor.add_text(string.Format("{0:0}", haveMoney - payMoney));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	public static void DebugMonitorBehaviorSelf(bool isPlayer, long payMoney)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の実行：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の実行：");
		}
		m_playMonitor.write("自社資金から出資：");
		m_playMonitor.write(string.Format("{0:0}オーラム取得", payMoney));
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	/// <summary>
	/// Same pattern for a tactic: its number, its cost, and the cash left after paying it.
	/// </summary>
	public static void DebugMonitorSetBeard(bool isPlayer, int beard, uint cost, long haveMoney)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の設定：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の設定：");
		}
		m_playMonitor.set_text("呼び出しかけひき技：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(19, (beard + 1), 0), (beard + 1)));
		m_playMonitor.write();
		m_playMonitor.set_text("コスト：");
		m_playMonitor.add_text(string.Format("{0:0}", cost));
		m_playMonitor.write();
		m_playMonitor.set_text("現在資金：");
		m_playMonitor.add_text(string.Format("{0:0}", haveMoney));
		m_playMonitor.add_text(" → ");
		m_playMonitor.add_text(string.Format("{0:0}", haveMoney - cost));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	/// <summary>
	/// Composes the executed-tactic header, a failure line and the closing blank entry.
	/// </summary>
	public static void DebugMonitorFailBeard(bool isPlayer, int beard)
	{
		DebugMonitiorBehaviorBeardFirst(isPlayer, beard);
		m_playMonitor.write("失敗...");
		DebugMonitorEnd();
	}
	public static void DebugMonitiorBehaviorBeardFirst(bool isPlayer, int beard)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の実行：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の実行：");
		}
		m_playMonitor.set_text("呼び出しかけひき技：");
		m_playMonitor.add_text(string.Format("No.{0:0} " + MenuListText.GetText(19, (beard + 1), 0), (beard + 1)));
		m_playMonitor.write();
	}
	/// <summary>
	/// The player side is labelled as alliance funding and the enemy side as Abyss funding.
	/// </summary>
	public static void DebugMonitorSetAlliance(bool isPlayer, long money)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の設定：");
			m_playMonitor.set_text("同盟から出資：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の設定：");
			m_playMonitor.set_text("アビスから出資：");
		}
		m_playMonitor.add_text(string.Format("{0:0}", money));
		m_playMonitor.write();
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	public static void DebugMonitorBehaviorAlliance(bool isPlayer, long money)
	{
		if (isPlayer)
		{
			m_playMonitor.write("プレイヤーの行動の実行：");
			m_playMonitor.set_text("同盟から出資：");
		}
		else
		{
			m_playMonitor.write("エネミーの行動の実行：");
			m_playMonitor.set_text("アビスから出資：");
		}
		m_playMonitor.write(string.Format("{0:0}オーラム取得", money));
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	/// <summary>
	/// Closes an entry opened by DebugMonitiorBehaviorBeardFirst or a similar call.
	/// </summary>
	public static void DebugMonitorEnd()
	{
		m_playMonitor.set_text(string.Empty);
		m_playMonitor.push_indent();
	}
	public static void DebugResutlMonitorEnd()
	{
		m_resultMonitor.set_text(string.Empty);
		m_resultMonitor.push_indent();
	}
	/// <summary>
	/// Adds the name of propertyId, from text table 16 at id+1, to the result monitor with a space
	/// count of 2 passed to set_text.
	/// </summary>
	public static void DebugResultMonitorWrite(int propertyId)
	{
		m_resultMonitor.set_text(2, MenuListText.GetText(16, propertyId + 1, -1));
		m_resultMonitor.write();
	}

	/// <summary>
	/// Builds the rank monitor from m_ranking, so InitRanking must have run first. Each entry shows
	/// the place, the company or property name, and its value from GetPropertyAcquireAsset.
	/// </summary>
	public static void RankMonitorInit()
	{
		m_isRankMonitorFlag = true;
		m_rankMonitor = new DebugMonitor();
		m_rankMonitor.setup(2048, 144, 8, 708, 524);
		for (int i = 0; i < ranking.Length; i++)
		{
			int p = ranking[i];
			m_rankMonitor.set_text(string.Format("{0:00}位 ", i + 1));
			// MyCompanyPropertyId (255) represents the player's own company in the ranking.
			if (p == MyCompanyPropertyId)
			{
				m_rankMonitor.add_text(MenuManager.GetMyCompanyName());
			}
			else
			{
				m_rankMonitor.add_text(MenuListText.GetText(16, (p + 1), -1));
			}
			m_rankMonitor.add_text("：");
			m_rankMonitor.write();
			m_rankMonitor.set_text(string.Format("　{0:0}オーラム", GetPropertyAcquireAsset(p)));
			m_rankMonitor.write();
			m_rankMonitor.push_indent();
		}
	}
	public static void RankMonitorEnd()
	{
		m_isRankMonitorFlag = false;
		m_isRankMonitor = false;
		m_rankMonitor = null;
	}

	/// <summary>
	/// Builds the per-item ranking monitor from m_itemRanking, so InitItemRanking must have run
	/// first. The item counts are gathered again here in the same way as in _InitItemRanking.
	/// </summary>
	public static void ItemMonitorInit()
	{
		m_isItemMonitorFlag = true;
		m_itemMonitor = new DebugMonitor();
		m_itemMonitor.setup(2048, 144, 8, 708, 524);
		Dictionary<int, int[]> list = new Dictionary<int, int[]>();
		for (int i = 0; i < TRADE_ENEMY_COMPANY_NUM; i++)
		{
			list.Add(i, new int[TradeData.item.Length]);
			int[] blueOk, blueNo;
			int[] itemTable = MenuManager.GetAllTradeItemTable(i, out blueOk, out blueNo, false);
			for (int j = 0; j < itemTable.Length; j++)
			{
				list[i][itemTable[j]] = blueOk[j];
			}
		}
		for (int i = 0; i < itemRanking.Length; i++)
		{
			if (itemRanking[i].Length == 0)
			{
				continue;
			}

			m_itemMonitor.set_col(Color.white, new Color(0f, 0f, 0.5f, 0.5f));
			m_itemMonitor.write(MenuListText.GetText(22, (i + 1), -1));
			m_itemMonitor.color_reset();
			for (int j = 0; j < itemRanking[i].Length; j++)
			{
				int id = itemRanking[i][j];
				m_itemMonitor.set_text(string.Format("　{0:00}位 ", j + 1));
				// In this table, id 19 is printed with the player's company name.
				if (id == 19)
				{
					m_itemMonitor.add_text(MenuManager.GetMyCompanyName());
				}
				else
				{
					m_itemMonitor.add_text(MenuManager.GetOtherCompanyName(id));
				}
				m_itemMonitor.add_text(string.Format("：{0:0}個", list[id][i]));
				m_itemMonitor.write();
			}
			m_itemMonitor.push_indent();
		}
	}
	public static void ItemMonitorEnd()
	{
		m_isItemMonitorFlag = false;
		m_isItemMonitor = false;
		m_itemMonitor = null;
	}

	/// <summary>
	/// Recreates the small economy monitor with the level percentage, the no-recession count and
	/// the forced-recession count. EconomyMonitorUpdate calls it again to refresh that text.
	/// </summary>
	public static void EconomyMonitorStart()
	{
		m_isEconomyMonitor = true;
		m_economyMonitor = new DebugMonitor();
		m_economyMonitor.setup(400, 16, 8, 150, 100);
		int economy = GetEconomy();
		int notRec = GetNotRecCount();
		m_economyMonitor.write(string.Format("Economy: {0:0}%", economyTable[economy]));
		m_economyMonitor.write(string.Format("NotRec:  {0:0}", notRec));
		m_economyMonitor.write(string.Format("ForcedRec:  {0:0}", m_forcedRecCount));
	}
	public static void EconomyMonitorUpdate()
	{
		if (m_isEconomyMonitor)
		{
			EconomyMonitorStart();
		}
	}
	public static void ForcedRecCount()
	{
		m_forcedRecCount++;
	}
	public static void EconomyMonitorEnd()
	{
		m_economyMonitor = null;
		m_isEconomyMonitor = false;
	}
	public static void EconomyMonitorDraw()
	{
		if (m_isEconomyMonitor)
		{
			m_economyMonitor.onGUI();
		}
	}

	/// <summary>
	/// Builds the enemy info page from the current trade state: name, cash, holdings, groups and
	/// tactics. Enemies with ids of 20 or more show the disputed property's name in place of a
	/// company name and list no groups.
	/// </summary>
	public static void DebugCreateEnemyInfo()
	{
		m_enemyInfoMonitor = new DebugMonitor();
		m_enemyInfoMonitor.setup(2048, 144, 8, 708, 524);
		//敵の情報
		//名前：◯◯
		m_enemyInfoMonitor.set_text("会社名：");
		if (enemyCompanyId < TRADE_ENEMY_COMPANY_NUM)
		{
			m_enemyInfoMonitor.add_text(MenuManager.GetOtherCompanyName(enemyCompanyId));
		}
		else
		{
			m_enemyInfoMonitor.add_text(MenuManager.GetPropertyName(selectPropertyId));
		}
		m_enemyInfoMonitor.write();
		m_enemyInfoMonitor.push_indent();
		//現在所持金：＊＊＊＊＊＊＊
		m_enemyInfoMonitor.set_text(string.Format("現在所持金額：{0:0}", eMoney));
		m_enemyInfoMonitor.write();
		m_enemyInfoMonitor.push_indent();
		//所持物件リスト
		if (ePrIdTable != null && ePrIdTable.Length > 0)
		{
			m_enemyInfoMonitor.write("所持物件：");
			for (int i = 0; i < ePrIdTable.Length; i++)
			{
				m_enemyInfoMonitor.set_text("　" + MenuManager.GetPropertyName(ePrIdTable[i]));
				// Holdings at rate 128 are marked in red.
				if (ePrSelfRate[i] == 128)
				{
					m_enemyInfoMonitor.set_col(new Color(1f, 0f, 0f), new Color(0f, 0f, 0f, 0.5f));
					m_enemyInfoMonitor.add_text("(独立)");
				}
				m_enemyInfoMonitor.write();
				m_enemyInfoMonitor.color_reset();
			}
			m_enemyInfoMonitor.push_indent();
		}
		//所持グループリスト（使用不可のものを赤くして表示）
		if (enemyCompanyId < TRADE_ENEMY_COMPANY_NUM)
		{
			byte[] groupTable = TradeData.company[enemyCompanyId].groupTec;
			int[] canUseGroupTable = GetEmemyCanBeUsedGroupIdTable();
			m_enemyInfoMonitor.write("所持グループ：");
			for (int i = 0; i < groupTable.Length; i++)
			{
				// Each group starts red and returns to the normal colour only if it is in the
				// usable-group table, so red marks groups outside that table.
				m_enemyInfoMonitor.set_col(new Color(1f, 0f, 0f), new Color(0f, 0f, 0f, 0.5f));
				int groupId = groupTable[i] - 1;
				if (groupId < 0)
				{
					continue;
				}
				for (int j = 0; j < canUseGroupTable.Length; j++)
				{
					if (groupId == canUseGroupTable[j])
					{
						m_enemyInfoMonitor.color_reset();
						break;
					}
				}
				m_enemyInfoMonitor.write("　" + MenuListText.GetText(17, groupId + 1, 0));
				m_enemyInfoMonitor.color_reset();
			}
			m_enemyInfoMonitor.push_indent();
		}
		//所持かけひき技リスト
		TradeCompany tc = TradeData.company[enemyCompanyId];
		m_enemyInfoMonitor.write("所持かけひき：");
		// headProperty is 1-based, so this matches when the disputed property is the enemy's head
		// office. In that case the head-office tactics are listed first.
		if (tc.headProperty == selectPropertyId + 1)
		{
			for (int i = 0; i < tc.mainOfficeBeardTec.Length; i++)
			{
				int id = tc.mainOfficeBeardTec[i] - 1;
				m_enemyInfoMonitor.write("　" + GetTacName(id));
			}
		}
		else if (isAbysss && enemyCompanyId >= TRADE_ENEMY_COMPANY_NUM)
		{
			// An Abyss enemy that is not a regular company takes its tactic lists from company
			// entry 24.
			tc = TradeData.company[24];
		}

		// Main tactics are listed for regular companies and for a company entry whose id field is
		// 25. Common tactics are listed in every case.
		if (enemyCompanyId < TRADE_ENEMY_COMPANY_NUM || tc.id == 25)
		{
			for (int i = 0; i < tc.mainBeardTec.Length; i++)
			{
				int id = tc.mainBeardTec[i] - 1;
				m_enemyInfoMonitor.write("　" + GetTacName(id));
			}
		}
		for (int i = 0; i < tc.commonBeardTec.Length; i++)
		{
			int id = tc.commonBeardTec[i] - 1;
			m_enemyInfoMonitor.write("　" + GetTacName(id));
		}
	}

	/// <summary>
	/// Maps a 0-based tactic id to a display name. A few TradeTactics values have fixed names; ids
	/// from 18 up to OWN_TOWN_INSIDER read text table 19 at id-17, and all others read it at id+1.
	/// </summary>
	static string GetTacName(int taId)
	{
		string ret = string.Empty;
		if (taId == (int)TradeTactics.None)
		{
			ret = "なし";
		}
		else if (taId == (int)TradeTactics.ABYSS_CAPITAL)
		{
			ret = "アビス資金";
		}
		else if (taId == (int)TradeTactics.ABYSS_TIREAT)
		{
			ret = "アビス脅し";
		}
		else if (taId == (int)TradeTactics.LANDLAUGH)
		{
			ret = "高笑い";
		}
		else if (taId == (int)TradeTactics.RESOLVE)
		{
			ret = "決心";
		}
		else if (taId == (int)TradeTactics.WAIT)
		{
			ret = "ウェイト";
		}
		else if (taId >= 18 && taId <= (int)TradeTactics.OWN_TOWN_INSIDER)
		{
			ret = MenuListText.GetText(19, (taId + 1 - 18), 0);
		}
		else
		{
			ret = MenuListText.GetText(19, (taId + 1), 0);
		}
		return ret;
	}


	#endregion //DEBUG

	//変数 ××××××××××××××××××××××××××××××

	private static TradeManager instance
	{
		// Creates the instance on first use. Its constructor reads GameCore.m_partyWork, so the
		// party work must exist before any static member touches instance.
		get
		{
			if (ms_instance == null)
			{
				ms_instance = new TradeManager();
			}
			return ms_instance;
		}
	}
	/// <summary>
	/// Trade type. TradeResult adjusts trust and writes back money when it is 0; for other types it
	/// writes money back only on a win.
	/// </summary>
	public static int type
	{
		get { return instance.m_type; }
		set { instance.m_type = value; }
	}
	/// <summary>
	/// The property being fought over. _InitPlayerProperty and _InitEnemyProperty leave it out of
	/// both sides' tables, so it must be set before InitAcquisition.
	/// </summary>
	public static int selectPropertyId
	{
		get { return instance.m_selectPropertyId; }
		set { instance.m_selectPropertyId = value; }
	}
	/// <summary>
	/// Index into TradeData.company. Values below 20 are regular companies with holdings and
	/// groups, and BUSINESS_CLOSER_COMPANY starts with no money.
	/// </summary>
	public static int enemyCompanyId
	{
		get { return instance.m_enemyCompanyId; }
		set { instance.m_enemyCompanyId = value; }
	}
	public static bool isAbysss
	{
		get { return instance.m_isAbyss; }
		set { instance.m_isAbyss = value; }
	}
	public static bool isWin
	{
		get { return instance.m_isWin; }
		set { instance.m_isWin = value; }
	}
	/// <summary>
	/// Read-only. Only PlayerRankingToMakeItLatest updates it, and the alliance checks read it.
	/// </summary>
	public static int playerRanking
	{
		get { return instance.m_playerRanking; }
	}
	/// <summary>
	/// Set by CalcPlayerTotalAssets to owned property assets plus cash, capped at MAX_MONEY.
	/// </summary>
	public static long pTotalAssets
	{
		get { return instance.m_pTotalAssets; }
	}
	/// <summary>
	/// Player cash during a trade. InitAcquisition copies it from PartyWork._tr_money, and
	/// TradeResult writes it back.
	/// </summary>
	public static long pMoney
	{
		get { return instance.m_pMoney; }
		set { instance.m_pMoney = value; }
	}
	/// <summary>
	/// Property ids the player brings into the trade, in ascending order.
	/// </summary>
	public static int[] pPrIdTable
	{
		get { return instance.m_pPrIdTable; }
	}
	/// <summary>
	/// Independence rate per entry of pPrIdTable. Values 0..127 give a chance; 128 means the
	/// property has gone independent.
	/// </summary>
	public static int[] pPrSelfRate
	{
		get { return instance.m_pPrSelfRate; }
	}
	/// <summary>
	/// Lookup from property id (0..255) to its position in pPrIdTable; -1 when the property is not
	/// in the table.
	/// </summary>
	public static int[] pPrIdxTable
	{
		get { return instance.m_pPrIdxTable; }
	}
	public static int[] pGrIdTable
	{
		get { return instance.m_pGrIdTable; }
	}
	public static int[] pTaIdTable
	{
		get { return instance.m_pTaIdTable; }
	}
	/// <summary>
	/// Enemy cash, rolled by _InitEnemyMoney.
	/// </summary>
	public static long eMoney
	{
		get { return instance.m_eMoney; }
		set { instance.m_eMoney = value; }
	}
	public static int[] ePrIdTable
	{
		get { return instance.m_ePrIdTable; }
	}
	public static int[] ePrSelfRate
	{
		get { return instance.m_ePrSelfRate; }
	}
	public static int[] ePrIdxTable
	{
		get { return instance.m_ePrIdxTable; }
	}
	/// <summary>
	/// Group ids for which the enemy held at least two member properties when the trade started.
	/// </summary>
	public static int[] eGrIdTable
	{
		get { return instance.m_eGrIdTable; }
	}
	public static int[] eTaIdTable
	{
		get { return instance.m_eTaIdTable; }
	}
	/// <summary>
	/// Copied from the company's addLevel; 0 for the business-closer company.
	/// </summary>
	public static int eAddLevel
	{
		get { return instance.m_eAddLevel; }
		set { instance.m_eAddLevel = value; }
	}
	/// <summary>
	/// Per company id, the chance out of 257 that the company is picked in _TradeWork.
	/// </summary>
	public static int[] eTradeWorkTable
	{
		get { return instance.m_eTradeWorkTable; }
	}
	/// <summary>
	/// Company and property picked by _TradeWork, or -1 when no company was picked.
	/// </summary>
	public static int companyTradeWork
	{
		get { return instance.m_companyTradeWork; }
	}
	public static int propertyTradeWork
	{
		get { return instance.m_propertyTradeWork; }
	}
	/// <summary>
	/// Cash income added by the last Settlement.
	/// </summary>
	public static long currentIncome
	{
		get { return instance.m_currentIncome; }
	}
	/// <summary>
	/// Reset to 0 by InitAcquisition.
	/// </summary>
	public static int date
	{
		get { return instance.m_date; }
		set { instance.m_date = value; }
	}
	public static int[] obtainProperty
	{
		get { return instance.m_obtainProperty; }
		set { instance.m_obtainProperty = value; }
	}
	/// <summary>
	/// Property ids sorted by value by InitRanking, including 255 for the player's company.
	/// </summary>
	public static int[] ranking
	{
		get { return instance.m_ranking; }
	}
	/// <summary>
	/// For each item, the 20 company ids sorted by how many of that item each holds; built by
	/// InitItemRanking.
	/// </summary>
	public static int[][] itemRanking
	{
		get { return instance.m_itemRanking; }
	}
	/// <summary>
	/// The select* values are all reset to 0 by InitAcquisition.
	/// </summary>
	public static int selectFund
	{
		get { return instance.m_selectFund; }
		set { instance.m_selectFund = value; }
	}
	public static int selectGroup
	{
		get { return instance.m_selectGroup; }
		set { instance.m_selectGroup = value; }
	}
	public static int selectTactics
	{
		get { return instance.m_selectTactics; }
		set { instance.m_selectTactics = value; }
	}
	public static int selectSelfRate
	{
		get { return instance.m_selectSelfRate; }
		set { instance.m_selectSelfRate = value; }
	}

	/// <summary>
	/// Null until first use, and null again after Release.
	/// </summary>
	private static TradeManager ms_instance;

	/// <summary>
	/// Every company's targeting chance starts at TRADE_WORK_RISE_MAX. The table has the same
	/// length as PartyWork._tr_complv.
	/// </summary>
	private TradeManager()
	{
		m_eTradeWorkTable = new int[GameCore.m_partyWork._tr_complv.Length];
		for (int i = 0; i < m_eTradeWorkTable.Length; i++)
		{
			m_eTradeWorkTable[i] = TRADE_WORK_RISE_MAX;
		}
	}

	private int m_type;
	private int m_selectPropertyId;
	private int m_enemyCompanyId;
	private bool m_isAbyss;
	private bool m_isWin;

	private int m_playerRanking;
	private long m_pTotalAssets;
	private long m_pMoney;
	private int[] m_pPrIdTable;
	private int[] m_pPrSelfRate;
	private int[] m_pPrIdxTable;
	private int[] m_pGrIdTable;
	private int[] m_pTaIdTable;

	private long m_eMoney;
	private int[] m_ePrIdTable;
	private int[] m_ePrSelfRate;
	private int[] m_ePrIdxTable;
	private int[] m_eGrIdTable;
	private int[] m_eTaIdTable;
	private int m_eAddLevel;
	private int[] m_eTradeWorkTable;

	private int m_companyTradeWork;
	private int m_propertyTradeWork;
	private long m_currentIncome;

	private int[] m_obtainProperty;

	//３かけひき技用
	private int m_date;

	private int[] m_ranking;
	private int[][] m_itemRanking;

	private int m_selectFund;
	private int m_selectGroup;
	private int m_selectTactics;
	private int m_selectSelfRate;

	//設定 ==============

	#region Const

	private const int OFFICE_RELY = 12;				//本社剥奪よけ確率

	/// <summary>
	/// Upper bound for cash and total assets: fifteen nines.
	/// </summary>
	public const long MAX_MONEY = 999999999999999;	//所持金上限

	/// <summary>
	/// Default used for _tr_pop and several _tr_complv entries at setup.
	/// </summary>
	public const int trust_medium = 64;

	/// <summary>
	/// Company ids 0 to 19 are regular companies; higher ids are treated as other kinds of owner.
	/// </summary>
	private const int TRADE_ENEMY_COMPANY_NUM = 20;
	/// <summary>
	/// Property id that represents the player's own company in ranking lists.
	/// _GetPropertyAcquireAsset returns pTotalAssets for it.
	/// </summary>
	private const int MyCompanyPropertyId = 255;

	// 景気ごとの変動率
	private static readonly int[] economyTable = { -15, -10, -7, 0, 1, 3, 7 };

	#region TARADE_TOWN

	/// <summary>
	/// Town indices into PartyWork._tr_complv. pidna (10) and justherm (14) are also used as plain
	/// numbers elsewhere in this class.
	/// </summary>
	private const int bangard = 0;	// バンガード
	private const int yarmouth = 1;	// ヤルマス
	private const int wilmington = 2;	// ウィルミントン
	private const int moses = 3;	// モーゼス
	private const int worldend = 4;	// ワールドエンド
	private const int greatarch = 5;	// 大アーチ
	private const int akhe = 6;	// アクへ
	private const int fairy = 7;	// フェアリィ
	private const int shinnou = 8;	// シンノウ
	private const int librov = 9;	// リーブロフ
	private const int pidna = 10;	// ピドナ
	private const int farse = 11;	// ファルセ
	private const int stanley = 12;	// スタンレイ
	private const int lens = 13;	// レンズ
	private const int justherm = 14;	// ジャストハーム
	private const int snowland = 15;	// スノウランド
	private const int kidoland = 16;	// キドランド
	private const int zweik = 17;	// ツヴァイク
	private const int podolui = 18;	// ポドルイ
	private const int mulus = 19;	// ムルス
	private const int loine = 20;	// ロイン
	private const int chinon = 21;	// チノン
	private const int lachecouta = 22;	// ラヘクータ

	private const int plain = 23;
	private const int genjou = 24;
	private const int huangking = 25;

	#endregion

	#region OFFENSE_DEFENSE

	public const int OFFENSE = 0;
	public const int DEFENSE = 1;

	#endregion

	// 取引関係
	public const int TRADE_WORK_RATE_MAX = 256;	// 取引確率最大値
	/// <summary>
	/// Chances are compared with Random.Range(0, 257). Candidates that are not picked rise by
	/// TRADE_WORK_RISE per round, up to this cap.
	/// </summary>
	public const int TRADE_WORK_RISE_MAX = 224;	// 取引確率上昇最大値
	public const int TRADE_WORK_RISE = 16;	// 取引確率上昇値

	// 取引条件
	public const int TRADE_STATE_100_MILLION = 1;	// 1億

	/// <summary>
	/// Goal states. The checks in this class compare _tr_cnf[0] with the literals 1, 3 and 5, which
	/// equal the non-OK states.
	/// </summary>
	public const int TRADE_STATE_100_MILLIOM_OK = 2;	// 1億OK
	public const int TRADE_STATE_DOPHORE = 3;	// ドフォーレ

	public const int TRADE_STATE_DOPHORE_OK = 4;	// ドフォーレOK

	public const int TRADE_STATE_ABYSS = 5;	// アビス

	public const int TRADE_STATE_ABYSS_OK = 6;	// アビスOK

	// フラグ
	public const int FLAG_EVENT_HORSE = 21;	// 馬
	public const int FLAG_EVENT_APPLE = 22;	// リンゴ

	public const int FLAG_LIST_8 = 23;	// リスト8
	public const int FLAG_LIST_3 = 24;	// リスト3

	/// <summary>
	/// Ids with special handling: the property is left out of the debug property list and the
	/// player's trade table lookups are unaffected by it, and the company starts a trade with zero
	/// money.
	/// </summary>
	public const int BUSINESS_CLOSER_PROPERTY = 106;
	public const int BUSINESS_CLOSER_COMPANY = 25;

	#endregion //Const

	//==============

	public static void InitTrade()
	{
		// Only recomputes the player's total assets before a trade.
		instance._InitTrade();
	}

	/// <summary>
	/// New-game setup: loads TradeData, then resets every trade field in PartyWork. Property and
	/// group flags are cleared except for the ids in test_num and test_not_num, which start owned
	/// or learned.
	/// </summary>
	public static void InitSaveData()
	{
		TradeData.Load();

		PartyWork partyWork = GameCore.m_partyWork;

		int[] test_num = new int[] { 86, 105, 198, 199 };
		int[] test_not_num = new int[] { 42 };

		partyWork._trade_count = 1;
		for (int i = 0; i < partyWork._bukken_flag.Length; i++)
		{
			//リスト3と8に追加されている物件のフラグを開いておく
			partyWork._bukken_flag[i] = false;
			for (int j = 0; j < test_num.Length; j++)
			{
				if (i == test_num[j]) partyWork._bukken_flag[i] = true;
			}
		}

		for (int i = 0; i < partyWork._tr_group.Length; i++)
		{
			partyWork._tr_group[i] = false;
			for (int j = 0; j < test_not_num.Length; j++)
			{
				if (i == test_not_num[j]) partyWork._tr_group[i] = true;
			}
		}
		for (int i = 0; i < partyWork._tr_nego.Length; i++)
		{
			partyWork._tr_nego[i] = false;
		}

		partyWork._tr_pop = trust_medium;
		for (int i = 0; i < partyWork._t_lv.Length; i++)
		{
			partyWork._t_lv[i] = TradeData.town[i].initTownLevel;
		}

		for (int i = 0; i < partyWork._town_trust.Length; i++)
		{
			int trustError = TradeData.town[i].initTrustError;
			// Integer Random.Range excludes its upper bound, so the offset falls in -e..e
			// inclusive. For example, base 50 and e 5 give 45..55. The sum must stay within 0..255
			// for Convert.ToByte.
			trustError = UnityEngine.Random.Range(-trustError, trustError + 1);
			partyWork._town_trust[i] = Convert.ToByte(TradeData.town[i].baseTrust + trustError);
		}

		// Economy level 3 (0%) in the low nibble and a no-recession count of 0 in the high nibble.
		partyWork._tr_economy = 3;
		partyWork._tr_boe_count = 0;
		partyWork._tr_rec_count = 0;

		// 255 marks no trend item.
		partyWork._tr_trend_1 = 255;
		partyWork._tr_trend_2 = 255;

		partyWork._tr_complv[bangard] = 96;
		partyWork._tr_complv[yarmouth] = 160;
		partyWork._tr_complv[wilmington] = 96;
		partyWork._tr_complv[moses] = 126;
		partyWork._tr_complv[worldend] = trust_medium;
		partyWork._tr_complv[greatarch] = trust_medium;
		partyWork._tr_complv[akhe] = 32;
		partyWork._tr_complv[fairy] = 192;
		partyWork._tr_complv[shinnou] = 0;
		partyWork._tr_complv[librov] = trust_medium;
		partyWork._tr_complv[pidna] = 32;
		partyWork._tr_complv[farse] = 192;
		partyWork._tr_complv[stanley] = 216;
		partyWork._tr_complv[lens] = 136;
		partyWork._tr_complv[justherm] = 128;
		partyWork._tr_complv[snowland] = trust_medium;
		partyWork._tr_complv[kidoland] = trust_medium;
		partyWork._tr_complv[zweik] = trust_medium;
		partyWork._tr_complv[podolui] = 255;
		partyWork._tr_complv[mulus] = 0;

		partyWork._tr_money = 100000;
		partyWork._worldplus = TRADE_WORK_RATE_MAX;

		partyWork._tr_cnf[0] = 0; // 1:1億 ☆3:ドフォーレ、User経由× ☆5:アビス、User経由×
		partyWork._tr_cnf[1] = 0; // 信頼度
		partyWork._tr_cnf[2] = pidna;
		partyWork._tr_cnf[3] = 72;

		for (int i = 0; i < TradeData.property.Length; i++)
		{
			// Prices and assets are stored divided by 100. For example, 1,234,567 is stored as
			// 12345 and reads back as 1,234,500.
			partyWork._bukken_souba[i] = (int)(TradeData.property[i].initMarketPrice / 100);
			partyWork._bukken_sisan[i] = (int)(TradeData.property[i].initAsset / 100);
		}

		// Every entry of these tables starts at 255, and the once-per-property markers start
		// false.
		for (int i = 0; i < partyWork._tr_doumei.Length; i++)
		{
			partyWork._tr_doumei[i] = 255;
		}
		for (int i = 0; i < partyWork._tr_doumei_once.Length; i++)
		{
			partyWork._tr_doumei_once[i] = false;
		}
		for (int i = 0; i < partyWork._tr_abyss.Length; i++)
		{
			partyWork._tr_abyss[i] = 255;
		}
	}

	/// <summary>
	/// Same reset as InitSaveData, except that TradeData is not reloaded, cash and _worldplus are
	/// kept, and only tactic 9 is cleared rather than all tactics.
	/// </summary>
	public static void InheritanceSaveData()
	{
		int[] test_num = new int[] { 86, 105, 198, 199 };
		int[] test_not_num = new int[] { 42 };

		PartyWork partyWork = GameCore.m_partyWork;

		partyWork._trade_count = 1;
		for (int i = 0; i < partyWork._bukken_flag.Length; i++)
		{
			//リスト3と8に追加されている物件のフラグを開いておく
			partyWork._bukken_flag[i] = false;
			for (int j = 0; j < test_num.Length; j++)
			{
				if (i == test_num[j]) partyWork._bukken_flag[i] = true;
			}
		}

		for (int i = 0; i < partyWork._tr_group.Length; i++)
		{
			partyWork._tr_group[i] = false;
			for (int j = 0; j < test_not_num.Length; j++)
			{
				if (i == test_not_num[j]) partyWork._tr_group[i] = true;
			}
		}
		// Other learned tactics carry over.
		partyWork._tr_nego[9] = false;

		partyWork._tr_pop = trust_medium;
		for (int i = 0; i < partyWork._t_lv.Length; i++)
		{
			partyWork._t_lv[i] = TradeData.town[i].initTownLevel;
		}

		for (int i = 0; i < partyWork._town_trust.Length; i++)
		{
			int trustError = TradeData.town[i].initTrustError;
			trustError = UnityEngine.Random.Range(-trustError, trustError + 1);
			partyWork._town_trust[i] = Convert.ToByte(TradeData.town[i].baseTrust + trustError);
		}

		partyWork._tr_economy = 3;
		partyWork._tr_boe_count = 0;
		partyWork._tr_rec_count = 0;

		partyWork._tr_trend_1 = 255;
		partyWork._tr_trend_2 = 255;

		partyWork._tr_complv[bangard] = 96;
		partyWork._tr_complv[yarmouth] = 160;
		partyWork._tr_complv[wilmington] = 96;
		partyWork._tr_complv[moses] = 126;
		partyWork._tr_complv[worldend] = trust_medium;
		partyWork._tr_complv[greatarch] = trust_medium;
		partyWork._tr_complv[akhe] = 32;
		partyWork._tr_complv[fairy] = 192;
		partyWork._tr_complv[shinnou] = 0;
		partyWork._tr_complv[librov] = trust_medium;
		partyWork._tr_complv[pidna] = 32;
		partyWork._tr_complv[farse] = 192;
		partyWork._tr_complv[stanley] = 216;
		partyWork._tr_complv[lens] = 136;
		partyWork._tr_complv[justherm] = 128;
		partyWork._tr_complv[snowland] = trust_medium;
		partyWork._tr_complv[kidoland] = trust_medium;
		partyWork._tr_complv[zweik] = trust_medium;
		partyWork._tr_complv[podolui] = 255;
		partyWork._tr_complv[mulus] = 0;

		partyWork._tr_cnf[0] = 0; // 1:1億 ☆3:ドフォーレ、User経由× ☆5:アビス、User経由×
		partyWork._tr_cnf[1] = 0; // 信頼度
		partyWork._tr_cnf[2] = pidna;
		partyWork._tr_cnf[3] = 72;

		for (int i = 0; i < TradeData.property.Length; i++)
		{
			partyWork._bukken_souba[i] = (int)(TradeData.property[i].initMarketPrice / 100);
			partyWork._bukken_sisan[i] = (int)(TradeData.property[i].initAsset / 100);
		}

		for (int i = 0; i < partyWork._tr_doumei.Length; i++)
		{
			partyWork._tr_doumei[i] = 255;
		}
		for (int i = 0; i < partyWork._tr_doumei_once.Length; i++)
		{
			partyWork._tr_doumei_once[i] = false;
		}
		for (int i = 0; i < partyWork._tr_abyss.Length; i++)
		{
			partyWork._tr_abyss[i] = 255;
		}
	}

	/// <summary>
	/// Builds all per-trade tables. selectPropertyId and enemyCompanyId must be set first.
	/// </summary>
	public static void InitAcquisition()
	{
		instance._InitAcquisition();
	}

	/// <summary>
	/// Once the instance is dropped, every company's targeting chance is reset when the next
	/// instance is created.
	/// </summary>
	public static void Release()
	{
		ms_instance = null;
	}

	public static void CalcPlayerTotalAssets()
	{
		instance._CalcPlayerTotalAssets();
	}
	public static void InitRanking()
	{
		instance._InitRanking();
	}
	public static void InitItemRanking()
	{
		instance._InitItemRanking();
	}
	/// <summary>
	/// The overloads without out parameters make the same change and discard the before and after
	/// tables.
	/// </summary>
	public static void SetPropertySelfRateIncreAll(bool isPlayer, int incre, out int[] propertyIdTable, out int[] prevSelfRateTable, out int[] currentSelfRateTable)
	{
		instance._SetPropertySelfRateIncreAll(isPlayer, incre, out propertyIdTable, out prevSelfRateTable, out currentSelfRateTable);
	}
	public static void SetPropertySelfRateIncreAll(bool isPlayer, int incre)
	{
		int[] a, b, c;
		instance._SetPropertySelfRateIncreAll(isPlayer, incre, out a, out b, out c);
	}
	public static void SetPropertySelfRateHalvingAll(bool isPlayer, out int[] propertyIdTable, out int[] prevSelfRateTable, out int[] currentSelfRateTable)
	{
		instance._SetPropertySelfRateHalvingAll(isPlayer, out propertyIdTable, out prevSelfRateTable, out currentSelfRateTable);
	}
	public static void SetPropertySelfRateHalvingAll(bool isPlayer)
	{
		int[] a, b, c;
		instance._SetPropertySelfRateHalvingAll(isPlayer, out a, out b, out c);
	}
	public static long GetPropertyAsset(int propertyId)
	{
		return instance._GetPropertyAsset(propertyId);
	}
	public static long GetPropertyAcquireAsset(int propertyId)
	{
		return instance._GetPropertyAcquireAsset(propertyId);
	}
	public static long GetPropertyFee(int propertyId)
	{
		return instance._GetPropertyFee(propertyId);
	}
	public static long GetPropertyIncomeAnticipate(int propertyId)
	{
		return instance._GetPropertyIncomeAnticipate(propertyId);
	}
	public static long GetPropertyIncome(int propertyId)
	{
		return instance._GetPropertyIncome(propertyId);
	}
	public static long GetPropertyFundAnticipate(int propertyId)
	{
		return instance._GetPropertyFundAnticipate(propertyId);
	}
	public static long GetPropertyFund(int propertyId)
	{
		return instance._GetPropertyFund(propertyId);
	}
	public static long GetCurrentInocme()
	{
		return instance._GetCurrentInocme();
	}
	public static long GetPropertyMarketPrice(int propertyId)
	{
		return instance._GetPropertyMarketPrice(propertyId);
	}
	public static bool IsPropertySelf(bool isPlayer, int propertyId)
	{
		return instance._IsPropertySelf(isPlayer, propertyId);
	}
	public static bool PropertySelfRateAdd(bool isPlayer, int propertyId)
	{
		return instance._PropertySelfRateAdd(isPlayer, propertyId);
	}
	public static int GetPropertySelfRate(bool isPlayer, int propertyId)
	{
		return instance._GetPropertySelfRate(isPlayer, propertyId);
	}
	public static int GetPropertyItemGrowth(int propertyId, int itemIdx)
	{
		return instance._GetPropertyItemGrowth(propertyId, itemIdx);
	}
	public static int[] GetGroupTecPropertyTable(bool isPlayer, int groupId, bool lockSelfRate = false)
	{
		return instance._GetGroupTecPropertyTable(isPlayer, groupId, lockSelfRate);
	}
	public static int GetGroupFundBonus(bool isPlayer, int groupId, bool lockSelfRate = false)
	{
		return instance._GetGroupFundBonus(isPlayer, groupId, lockSelfRate);
	}
	public static int GetGroupProduceBonus(int groupId)
	{
		return instance._GetGroupProduceBonus(groupId);
	}
	public static long GetGroupFundAnticipate(bool isPlayer, int groupId, bool lockSelfRate = false)
	{
		return instance._GetGroupFundAnticipate(isPlayer, groupId, lockSelfRate);
	}
	public static long GetGroupFund(bool isPlayer, int groupId, bool lockSelfRate = false)
	{
		return instance._GetGroupFund(isPlayer, groupId, lockSelfRate);
	}
	/// <summary>
	/// Returns how many group properties did not go independent.
	/// </summary>
	public static int GroupSelfRateAdd(bool isPlayer, int groupId)
	{
		int[] a, b;
		return instance._GroupSelfRateAdd(isPlayer, groupId, out a, out b);
	}
	public static int GroupSelfRateAdd(bool isPlayer, int groupId, out int[] prevSelfRate, out int[] currentSelfRate)
	{
		return instance._GroupSelfRateAdd(isPlayer, groupId, out prevSelfRate, out currentSelfRate);
	}
	public static void GroupToLearn(int groupId)
	{
		instance._GroupToLearn(groupId);
	}
	public static int[] GetEmemyCanBeUsedGroupIdTable()
	{
		return instance._GetEmemyCanBeUsedGroupIdTable();
	}
	public static int[] GetEnemyCanBeUsedPropertyIdTable()
	{
		return instance._GetEnemyCanBeUsedPropertyIdTable();
	}
	public static int GetWorldTrust()
	{
		return instance._GetWorldTrust();
	}
	public static void TradeResult()
	{
		instance._TradeResult();
	}
	public static void Settlement()
	{
		instance._Settlement();
	}
	public static void TradeWork()
	{
		instance._TradeWork();
	}
	public static void PlayerRankingToMakeItLatest()
	{
		instance._PlayerRankingToMakeItLatest();
	}

	public static bool CheckAcquireProperty(int propertyId)
	{
		return instance._CheckAcquireProperty(propertyId);
	}
	public static int[] GetCanAlliance()
	{
		return instance._GetCanAlliance();
	}
	public static int[] GetCanAbyss(bool isInit = false)
	{
		return instance._GetCanAbyss(isInit);
	}
	public static long GetAllianceFunds(bool isFriend = true)
	{
		return instance._GetAllianceFunds(isFriend);
	}
	public static void TradeStart01()
	{
		instance._TradeStart01();
	}
	public static void TradeStart02()
	{
		instance._TradeStart02();
	}
	public static void TradeStart03()
	{
		instance._TradeStart03();
	}

	//××××××××××××××××××××××××××××××
	private void _InitTrade()
	{
		_CalcPlayerTotalAssets();
	}

	/// <summary>
	/// Order matters: _InitEnemyGroup reads the enemy property table built just before it, and the
	/// debug setup at the end reads the finished enemy tables.
	/// </summary>
	private void _InitAcquisition()
	{
		m_pMoney = GameCore.m_partyWork._tr_money;

		_InitPlayerProperty();
		_InitPlayerGroup();
		_InitPlayerTactics();
		_InitEnemyMoney();
		_InitEnemyProperty();
		_InitEnemyGroup();
		_InitEnemyTactics();
		date = 0;
		m_selectFund = 0;
		m_selectGroup = 0;
		m_selectTactics = 0;
		m_selectSelfRate = 0;

		TradePlayDebugInit();
	}

	/// <summary>
	/// Sums GetPropertyAsset over the player's property ids plus cash, capped at MAX_MONEY. The 255
	/// ranking entry and one alliance check use the result.
	/// </summary>
	private void _CalcPlayerTotalAssets()
	{
		long assets = 0;
		int[] propertyIdTable = MenuManager.GetMyPropertyIdTable();
		for (int i = 0; i < propertyIdTable.Length; i++)
		{
			assets += GetPropertyAsset(propertyIdTable[i]);
		}
		assets += GameCore.m_partyWork._tr_money;

		m_pTotalAssets = assets;
		if (m_pTotalAssets > MAX_MONEY)
		{
			m_pTotalAssets = MAX_MONEY;
		}
	}

	private void _InitPlayerProperty()
	{
		PartyWork partyWork = GameCore.m_partyWork;

		// 256 slots, one per possible property id, each -1 unless filled below.
		m_pPrIdxTable = new int[TRADE_WORK_RATE_MAX];
		for (int i = 0; i < m_pPrIdxTable.Length; i++)
		{
			m_pPrIdxTable[i] = -1;
		}

		List<int> list = new List<int>();
		for (int i = 0; i < partyWork._bukken_flag.Length; i++)
		{
			// Owned properties become the player's trade table, except the disputed one. Each
			// lookup slot records the property's position in that table.
			if (partyWork._bukken_flag[i] && m_selectPropertyId != i)
			{
				m_pPrIdxTable[i] = list.Count;
				list.Add(i);
			}
		}
		m_pPrIdTable = list.ToArray();

		m_pPrSelfRate = new int[m_pPrIdTable.Length];
		for (int i = 0; i < m_pPrIdTable.Length; i++)
		{
			int propertyId = m_pPrIdTable[i];
			// An id beyond TradeData.property keeps a rate of 0.
			if (propertyId >= TradeData.property.Length)
			{
				continue;
			}
			m_pPrSelfRate[i] = TradeData.property[propertyId].attributeRate;
		}
	}

	private void _InitPlayerGroup()
	{
		PartyWork partyWork = GameCore.m_partyWork;
		List<int> list = new List<int>();
		for (int i = 0; i < partyWork._tr_group.Length; i++)
		{
			if (partyWork._tr_group[i])
			{
				list.Add(i);
			}
		}
		m_pGrIdTable = list.ToArray();
	}

	private void _InitPlayerTactics()
	{
		PartyWork partyWork = GameCore.m_partyWork;
		List<int> list = new List<int>();
		for (int i = 0; i < partyWork._tr_nego.Length; i++)
		{
			if (partyWork._tr_nego[i])
			{
				list.Add(i);
			}
		}
		m_pTaIdTable = list.ToArray();
	}

	/// <summary>
	/// Enemy cash = ((income forecast x tradeLevel + market price) x tl0) &gt;&gt; 7, floored at 0.
	/// tl0 scales the company's fluctuation by a random 128..256 out of 128.
	/// </summary>
	private void _InitEnemyMoney()
	{
		if (m_enemyCompanyId == BUSINESS_CLOSER_COMPANY)
		{
			m_eMoney = 0;
			m_eAddLevel = 0;
			return;
		}
		TradeCompany company = TradeData.company[m_enemyCompanyId];
		long incomeAnticipate = GetPropertyIncomeAnticipate(m_selectPropertyId);
		long propertyMarket = _GetPropertyMarketPrice(m_selectPropertyId);
		int a = UnityEngine.Random.Range(0, 129);
		int tradeValueFluctuationRate = 128 + a;
		int tl0 = (tradeValueFluctuationRate * company.fluctuation) >> 7;
		// Example: fluctuation 128 and a roll of 64 give tl0 = 192*128>>7 = 192. Income 10,000,
		// tradeLevel 10 and market 500,000 then give 600,000*192>>7 = 900,000.
		m_eMoney = (incomeAnticipate * company.tradeLevel + propertyMarket) * tl0;
		m_eMoney = m_eMoney >> 7;
		m_eMoney = m_eMoney < 0 ? 0 : m_eMoney;
		m_eAddLevel = company.addLevel;
	}

	/// <summary>
	/// Only regular companies get holdings, from MenuManager; any other enemy trades with empty
	/// tables.
	/// </summary>
	private void _InitEnemyProperty()
	{
		if (m_enemyCompanyId >= TRADE_ENEMY_COMPANY_NUM)
		{
			m_ePrIdTable = new int[0];
			m_ePrIdxTable = new int[0];
			m_ePrSelfRate = new int[0];
			return;
		}
		int[] propertys = MenuManager.GetCompanyPossessPropertyTable(m_enemyCompanyId);
		int headOffice = TradeData.company[m_enemyCompanyId].headProperty - 1;
		List<int> list = new List<int>();
		m_ePrIdxTable = new int[TRADE_WORK_RATE_MAX];
		for (int i = 0; i < m_ePrIdxTable.Length; i++)
		{
			m_ePrIdxTable[i] = -1;
		}
		for (int i = 0; i < propertys.Length; i++)
		{
			int no = propertys[i];
			// The disputed property and the head office are left out of the enemy's tradable
			// holdings. The head office value has the same -1 applied to headProperty as
			// elsewhere.
			if (no == m_selectPropertyId || no == headOffice)
			{
				continue;
			}
			m_ePrIdxTable[no] = list.Count;
			list.Add(no);
		}
		m_ePrIdTable = list.ToArray();

		m_ePrSelfRate = new int[m_ePrIdTable.Length];
		for (int i = 0; i < m_ePrIdTable.Length; i++)
		{
			m_ePrSelfRate[i] = TradeData.property[m_ePrIdTable[i]].attributeRate;
		}
	}

	/// <summary>
	/// Keeps the company's group techniques (1-based, 0 means empty) for which the enemy table
	/// holds at least two member properties.
	/// </summary>
	private void _InitEnemyGroup()
	{
		if (m_enemyCompanyId >= TRADE_ENEMY_COMPANY_NUM)
		{
			m_eGrIdTable = new int[0];
		}
		List<int> list = new List<int>();
		byte[] ids = TradeData.company[m_enemyCompanyId].groupTec;
		for (int i = 0; i < ids.Length; i++)
		{
			int groupId = ids[i] - 1;
			if (groupId < 0)
			{
				continue;
			}
			byte[] propertys = TradeData.groupTec[groupId].property;
			int count = 0;
			for (int j = 0; j < propertys.Length; j++)
			{
				for (int k = 0; k < m_ePrIdTable.Length; k++)
				{
					if ((propertys[j] - 1) == m_ePrIdTable[k])
					{
						count++;
						break;
					}
				}
			}
			if (count > 1)
			{
				list.Add(groupId);
			}
		}
		m_eGrIdTable = list.ToArray();
	}

	/// <summary>
	/// Stores the company's common tactics as 0-based ids.
	/// </summary>
	private void _InitEnemyTactics()
	{
		byte[] ids = TradeData.company[m_enemyCompanyId].commonBeardTec;
		List<int> list = new List<int>();
		for (int i = 0; i < ids.Length; i++)
		{
			list.Add(ids[i] - 1);
		}
		m_eTaIdTable = list.ToArray();
	}

	/// <summary>
	/// Ranks properties that are in a town, not owned by the player, and allowed by the current
	/// stage's rank flag. They must also be a regular company's head office or be held by one of
	/// three named company ids. The player's 255 entry is added, and the list is sorted by
	/// RankCompare.
	/// </summary>
	private void _InitRanking()
	{
		TradeProperty[] property = TradeData.property;
		PartyWork partyWork = GameCore.m_partyWork;
		List<int> ranking = new List<int>();
		for (int i = 0; i < property.Length; i++)
		{
			if (property[i].town == 0)
			{
				continue;
			}
			if (GameCore.m_partyWork._bukken_flag[i])
			{
				continue;
			}
			// Stage flags: the first trade uses startRankFlag, goal state 1 after the first trade
			// uses firstRankFlag, and states 3 and 5 use the second and third flags.
			if (partyWork._trade_count == 1 && property[i].startRankFlag == 0)
			{
				continue;
			}
			if (partyWork._tr_cnf[0] == 1 && partyWork._trade_count > 1 && property[i].firstRankFlag == 0)
			{
				continue;
			}
			if (partyWork._tr_cnf[0] == 3 && property[i].secondRankFlag == 0)
			{
				continue;
			}
			if (partyWork._tr_cnf[0] == 5 && property[i].therdRankFlag == 0)
			{
				continue;
			}
			int companyId = MenuManager.GetPropertyPossessCompanyId(i, false);
			if (companyId >= 0 && companyId < TRADE_ENEMY_COMPANY_NUM)
			{
				if (MenuManager.GetCompanyHeadOfficeId(i) < 0)
				{
					continue;
				}
			}
			else if (companyId == (int)TradeCompanyId.BUSINESSWOMAN ||
				companyId == (int)TradeCompanyId.EX_BUSINESSWOMAN ||
				companyId == (int)TradeCompanyId.ADO_SECURITY)
			{
				// NOP
			}
			else
			{
				// 生存不能物件
				continue;
			}
			ranking.Add(i);
		}
		// 自社を追加
		ranking.Add(MyCompanyPropertyId);
		// RankCompare reads GetPropertyAcquireAsset, so pTotalAssets must be current (InitTrade)
		// for the player's entry to sort by its real value.
		Comparison<int> cmp = new Comparison<int>(RankCompare);
		ranking.Sort(cmp);
		m_ranking = ranking.ToArray();
	}

	/// <summary>
	/// For each item, orders the 20 regular companies by how many of it they hold, highest first.
	/// </summary>
	private void _InitItemRanking()
	{
		m_itemRanking = new int[TradeData.item.Length][];

		// 所有品情報を取得
		Dictionary<int, int[]> list = new Dictionary<int, int[]>();
		for (int i = 0; i < TRADE_ENEMY_COMPANY_NUM; i++)
		{
			list.Add(i, new int[TradeData.item.Length]);
			int[] blueOk, blueNo;
			int[] itemTable = MenuManager.GetAllTradeItemTable(i, out blueOk, out blueNo, false);
			for (int j = 0; j < itemTable.Length; j++)
			{
				list[i][itemTable[j]] = blueOk[j];
			}
		}
		// アイテムごとにソートする
		for (int i = 0; i < m_itemRanking.Length; i++)
		{
			m_itemRanking[i] = new int[TRADE_ENEMY_COMPANY_NUM];

			List<int> ids = new List<int>();
			List<int> ints = new List<int>();
			for (int j = 0; j < TRADE_ENEMY_COMPANY_NUM; j++)
			{
				ids.Add(j);
				ints.Add(list[j][i]);
			}
			// Selection sort: each pass takes the largest remaining count, and the strict > keeps
			// the lower company id first on ties. For example, counts 3, 5 and 5 for companies 0,
			// 1 and 2 give the order 1, 2, 0.
			for (int j = 0; j < TRADE_ENEMY_COMPANY_NUM; j++)
			{
				int num = 0;
				int id = 0;
				int idx = 0;
				id = idx = -1;
				num = -1000;
				for (int k = 0; k < ids.Count; k++)
				{
					if (ints[k] > num)
					{
						num = ints[k];
						id = ids[k];
						idx = k;
					}
				}
				m_itemRanking[i][j] = id;
				ids.RemoveAt(idx);
				ints.RemoveAt(idx);
			}
		}
	}

	/// <summary>
	/// Adds incre to each of the side's rates below 128 and clamps the result to 0..127, so an
	/// increase alone never makes a property independent. Rates at 128 stay unchanged. Returns the
	/// side's id table plus copies of the rates before and after.
	/// </summary>
	private void _SetPropertySelfRateIncreAll(bool isPlayer, int incre, out int[] propertyIdTable, out int[] prevSelfRateTable, out int[] currentSelfRateTable)
	{
		int[] selfRateTable = null;

		if (isPlayer)
		{
			selfRateTable = m_pPrSelfRate;
			propertyIdTable = m_pPrIdTable;
		}
		else
		{
			selfRateTable = m_ePrSelfRate;
			propertyIdTable = m_ePrIdTable;
		}
		prevSelfRateTable = new int[propertyIdTable.Length];
		currentSelfRateTable = new int[propertyIdTable.Length];
		for (int i = 0; i < selfRateTable.Length; i++)
		{
			prevSelfRateTable[i] = selfRateTable[i];
			if (selfRateTable[i] < 128)
			{
				selfRateTable[i] += incre;
				if (selfRateTable[i] > 127)
				{
					selfRateTable[i] = 127;
				}
				if (selfRateTable[i] < 0)
				{
					selfRateTable[i] = 0;
				}
			}
			currentSelfRateTable[i] = selfRateTable[i];
		}
	}

	/// <summary>
	/// Halves every rate below 128 with integer division; for example, 127 becomes 63. Properties
	/// at 128 stay independent.
	/// </summary>
	private void _SetPropertySelfRateHalvingAll(bool isPlayer, out int[] propertyIdTable, out int[] prevSelfRateTable, out int[] currentSelfRateTable)
	{
		int[] selfRateTable = null;

		if (isPlayer)
		{
			selfRateTable = m_pPrSelfRate;
			propertyIdTable = m_pPrIdTable;
		}
		else
		{
			selfRateTable = m_ePrSelfRate;
			propertyIdTable = m_ePrIdTable;
		}
		prevSelfRateTable = new int[propertyIdTable.Length];
		currentSelfRateTable = new int[propertyIdTable.Length];
		for (int i = 0; i < selfRateTable.Length; i++)
		{
			prevSelfRateTable[i] = selfRateTable[i];
			if (selfRateTable[i] < 128)
			{
				selfRateTable[i] /= 2;
				if (selfRateTable[i] < 0)
				{
					selfRateTable[i] = 0;
				}
			}
			currentSelfRateTable[i] = selfRateTable[i];
		}
	}

	/// <summary>
	/// 景気計算
	/// </summary>
	private void _SetEconomy()
	{
		// Moves the economy level between trades. The first five settlements use fixed levels 3, 4
		// and 5. After that, level 0 recovers to 3, level 6 falls to 4, levels 3 to 5 drift by
		// one, and levels 1 and 2 mostly fall, with a chance of reaching 3. It then updates the
		// streak counters and stores both nibbles.
		PartyWork pw = GameCore.m_partyWork;
		int economy = GetEconomy();
		int notRec = GetNotRecCount();
		// trade_count starts at 1, and Settlement increments it after this call. These branches
		// therefore cover the first settlement, the second to fourth, and the fifth.
		if (pw._trade_count == 1)
		{
			economy = 3;
		}
		else if (pw._trade_count >= 2 && pw._trade_count <= 4)
		{
			economy = 4;
		}
		else if (pw._trade_count == 5)
		{
			economy = 5;
		}
		else if (economy == 0)
		{
			economy = 3;
		}
		else if (economy == 6)
		{
			economy = 4;
		}
		else if (economy >= 3)
		{
			while (true)
			{
				// Here pidna means 10. From the tenth trade on, eight or more consecutive
				// settlements at level 3 or above force level 1 and clear both trends.
				if (pw._trade_count >= pidna && notRec >= 8)
				{
					// 不景気の刑
					pw._tr_trend_1 = 0xff;
					pw._tr_trend_2 = 0xff;
					economy = 1;
					ForcedRecCount();
					break;	// while (true)
				}
				// Random.Range(0, 101) yields 0..100. With a trend active, 25 of 101 rolls raise
				// the level; without one, 10 of 101 raise it, and otherwise 25 of 101 lower it.
				if (pw._tr_trend_1 != 0xff || pw._tr_trend_2 != 0xff)
				{
					if (UnityEngine.Random.Range(0, 101) < 25)
					{
						economy += 1;
					}
					//else 3/4で維持
				}
				else if (UnityEngine.Random.Range(0, 101) < 10)
				{
					economy += 1;
				}
				else if (UnityEngine.Random.Range(0, 101) < 25)
				{
					//または悪化する確率あり
					economy -= 1;
				}
				break;	// while (true)
			}
		}
		else if (economy == 2)
		{
			// Level 2: a 50/101 roll drops to 1. Otherwise a 20/101 roll rises to 3, and every
			// other outcome also drops to 1.
			if (UnityEngine.Random.Range(0, 101) < 50)
			{
				economy -= 1;
			}
			else if (UnityEngine.Random.Range(0, 101) < 20)
			{
				economy += 1;
			}
			else
			{
				economy -= 1;
			}
		}
		else
		{
			// Level 1: a 30/101 roll drops to 0. Otherwise a 20/101 roll jumps to 3, and every
			// other outcome drops to 0.
			if (UnityEngine.Random.Range(0, 101) < 30)
			{
				economy -= 1;
			}
			else if (UnityEngine.Random.Range(0, 101) < 20)
			{
				economy += 2;
			}
			else
			{
				economy -= 1;
			}
		}
		// Levels 4 and up extend _tr_boe_count, and levels 1 and below extend _tr_rec_count; each
		// resets otherwise. _townGrowth acts when either reaches 3.
		if (economy >= 4)
		{
			pw._tr_boe_count++;
		}
		else
		{
			pw._tr_boe_count = 0;
		}
		if (economy <= 1)
		{
			pw._tr_rec_count++;
		}
		else
		{
			pw._tr_rec_count = 0;
		}
		// notRec is stored in four bits, so a count of 16 is written back as 0.
		if (economy >= 3)
		{
			notRec++;
		}
		else
		{
			notRec = 0;
		}
		SetNotRecCount(notRec);

		SetEconomy(economy);
	}

	/// <summary>
	/// The low nibble of _tr_economy is the level; for example, 0x53 gives level 3.
	/// </summary>
	private static int GetEconomy()
	{
		return (GameCore.m_partyWork._tr_economy & 0x0f);
	}
	/// <summary>
	/// Replaces only the low nibble and keeps the no-recession count. For example, writing level 5
	/// into 0x53 gives 0x55.
	/// </summary>
	private static void SetEconomy(int f)
	{
		f = (f & 0x0f);
		GameCore.m_partyWork._tr_economy &= 0xf0;
		GameCore.m_partyWork._tr_economy |= (byte)f;

		EconomyMonitorUpdate();
	}
	private static int GetNotRecCount()
	{
		return (GameCore.m_partyWork._tr_economy >> 4);
	}
	/// <summary>
	/// Replaces only the high nibble. For example, writing count 6 into 0x53 gives 0x63.
	/// </summary>
	private static void SetNotRecCount(int f)
	{
		f = (f & 0x0f) << 4;
		GameCore.m_partyWork._tr_economy &= 0x0f;
		GameCore.m_partyWork._tr_economy |= (byte)f;

		EconomyMonitorUpdate();
	}

	// トレンド決め
	private void _CheckTrend()
	{
		// Clears both trends. If the player holds any trade items and the level is 3, 4 or 5, it
		// may pick one of those items as a trend: 5/101 at level 3, 25/101 at level 4, 40/101 at
		// level 5. Level 5 also picks a second item.
		PartyWork pw = GameCore.m_partyWork;
		int economy = GetEconomy();
		int[] itemTable = MenuManager.GetAllTradeItemTable(false);

		pw._tr_trend_1 = 0xff;
		pw._tr_trend_2 = 0xff;

		if (itemTable.Length == 0)
		{
			return; // 一つも持ってなかったら終了。
		}
		bool upFlag = false;
		bool upFlags = false;
		if (economy >= 3)
		{ // 景気がない時は、トレンドも起きず。
			if (economy == 3)
			{
				if (UnityEngine.Random.Range(0, 101) < 5)
				{
					upFlag = true;
				}
			}
			else if (economy == 4)
			{
				if (UnityEngine.Random.Range(0, 101) < 25)
				{
					upFlag = true;
				}
			}
			else if (economy == 5)
			{
				if (UnityEngine.Random.Range(0, 101) < 40)
				{
					upFlag = true;
					upFlags = true;
				}
			}
		}

		// The first trend is removed from the candidates before the second pick.
		if (upFlag)
		{
			int rand = UnityEngine.Random.Range(0, itemTable.Length);
			int no = itemTable[rand];
			pw._tr_trend_1 = Convert.ToByte(no);

			List<int> list = new List<int>();
			for (int i = 0; i < itemTable.Length; i++)
			{
				if (rand == i)
				{
					continue;
				}
				list.Add(itemTable[i]);
			}
			itemTable = list.ToArray();
		}
		// The pick is retried until the two trends differ.
		if (upFlags && itemTable.Length > 0)
		{
			while (true)
			{
				int rand = UnityEngine.Random.Range(0, itemTable.Length);
				int no = itemTable[rand];
				pw._tr_trend_2 = Convert.ToByte(no);
				if (pw._tr_trend_1 != pw._tr_trend_2)
				{
					break;
				}
			}
		}
	}
	private void _townGrowth()
	{
		// After three boom settlements in a row, every active town's level rises by one; after
		// three recession settlements it falls by one, and the matching streak restarts. Levels
		// stay between initTownLevel and growthLimit. Each property the player owns in a town then
		// adds its townTrust to that town's trust, clamped to 0..100.
		PartyWork pw = GameCore.m_partyWork;
		int[] townIds = MenuManager.GetTownActiveTable();
		int gValue = 0;
		if (pw._tr_boe_count == 3)
		{ // 好景気が3回続いている
			gValue = 1;
			pw._tr_boe_count = 0;
		}
		if (pw._tr_rec_count == 3)
		{ // 不景気が3回続いたので
			gValue = -1;
			pw._tr_rec_count = 0;
		}
		for (int i = 0; i < townIds.Length; i++)
		{
			// Active town ids are 1-based; out-of-range ids are skipped.
			int tId = townIds[i] - 1;
			if (tId < 0 || tId >= TradeData.town.Length)
			{
				continue;
			}

			TradeTown tt = TradeData.town[tId];

			// レベルの補正
			pw._t_lv[tId] += gValue;
			if (pw._t_lv[tId] > tt.growthLimit)
			{
				// 上限値を超えていたら最大値に
				pw._t_lv[tId] = tt.growthLimit;
			}
			if (pw._t_lv[tId] < tt.initTownLevel)
			{
				// 下限値を下回っていたら、最小値に
				pw._t_lv[tId] = tt.initTownLevel;
			}

			// 信頼度の補正
			int[] propertyTable = MenuManager.GetMyPropertyIdTableTown(townIds[i]);
			for (int j = 0; j < propertyTable.Length; j++)
			{
				TradeProperty p = TradeData.property[propertyTable[j]];
				int trust = pw._town_trust[tId];
				trust += p.townTrust;
				if (trust > 100)
				{
					trust = 100;
				}
				if (trust < 0)
				{
					trust = 0;
				}
				pw._town_trust[tId] = Convert.ToByte(trust);
			}
		}
	}
	#region 物件計算
	/// <summary>
	/// Stored in hundreds. The 100L literal makes the product a long.
	/// </summary>
	private long _GetPropertyAsset(int propertyId)
	{
		return GameCore.m_partyWork._bukken_sisan[propertyId] * 100L;
	}
	/// <summary>
	/// Value used to rank an entry: the player's total assets for 255, the company's total assets
	/// when the property is a regular company's head office, and the market price otherwise.
	/// </summary>
	private long _GetPropertyAcquireAsset(int propertyId)
	{
		long retval = 0;
		//自社割合
		if (propertyId == MyCompanyPropertyId)
		{
			retval = pTotalAssets;
		}
		else
		{
			int companyId = MenuManager.GetCompanyHeadOfficeId(propertyId);
			if (companyId >= 0 && companyId < TRADE_ENEMY_COMPANY_NUM)
			{
				retval = MenuManager.GetCompanyTotalAssets(companyId);
			}
			else
			{
				retval = _GetPropertyMarketPrice(propertyId);
			}
		}
		return retval;
	}
	// 維持費用
	private long _GetPropertyFee(int propertyId)
	{
		// Upkeep is a tenth of the market price; for example, 500,000 gives 50,000.
		long value = _GetPropertyMarketPrice(propertyId);
		return value / 10;
	}
	/// <summary>
	/// Forecast income = asset x incomeRate%, rounded by MenuManager.GetRoundingOff with 3. Ids
	/// past the property table give 0.
	/// </summary>
	private long _GetPropertyIncomeAnticipate(int propertyId)
	{
		long retval = 0;
		if (propertyId >= TradeData.property.Length)
		{
			// 物件がないので収入もない
			return retval;
		}
		long assets = _GetPropertyAsset(propertyId);
		retval = (long)(assets * (TradeData.property[propertyId].incomeRate * 0.01f));
		retval = MenuManager.GetRoundingOff(retval, 3);
		return retval;
	}
	/// <summary>
	/// Applies a random float factor within plus or minus incomeError. For example, a forecast of
	/// 100,000, incomeError 0.1 and a roll of 0.05 give 105,000.
	/// </summary>
	private long _GetPropertyIncome(int propertyId)
	{
		long incomeAnticipate = _GetPropertyIncomeAnticipate(propertyId);
		float incomeError = TradeData.property[propertyId].incomeError;
		incomeError = UnityEngine.Random.Range(-incomeError, incomeError);
		incomeAnticipate = Convert.ToInt64(incomeAnticipate * (1f + incomeError));
		return incomeAnticipate;
	}
	/// <summary>
	/// Fund forecast = asset x krate x funds%, clamped to ±999,999,999. krate rises by 0.01 for
	/// each of the property's items that is a current trend.
	/// </summary>
	private long _GetPropertyFundAnticipate(int propertyId)
	{
		PartyWork pw = GameCore.m_partyWork;
		TradeProperty property = TradeData.property[propertyId];
		// トレンドへの比率
		float krate = 1f;
		for (int i = 0; i < property.itemID.Length; i++)
		{
			int item = property.itemID[i];
			// Item ids in the property are 1-based and trends are 0-based. Example: asset
			// 1,000,000 with one trend item gives 1,010,000, and funds 20 then gives 202,000.
			if (pw._tr_trend_1 == item - 1)
			{
				krate += 0.01f;
			}
			if (pw._tr_trend_2 == item - 1)
			{
				krate += 0.01f;
			}
		}
		long fundAnticipate = 0;
		long asset1 = (long)(_GetPropertyAsset(propertyId) * krate);
		fundAnticipate = Convert.ToInt64(asset1 * (TradeData.property[propertyId].funds * 0.01f));
		if (fundAnticipate > 999999999)
		{
			fundAnticipate = 999999999;
		}
		else if (fundAnticipate < -999999999)
		{
			fundAnticipate = -999999999;
		}
		return fundAnticipate;
	}
	/// <summary>
	/// Applies a random ±error factor to the forecast, then clamps again.
	/// </summary>
	private long _GetPropertyFund(int propertyId)
	{
		long fund = _GetPropertyFundAnticipate(propertyId);
		float error = TradeData.property[propertyId].error;
		error = UnityEngine.Random.Range(-error, error);
		fund = (long)(fund * (1 + error));
		if (fund > 999999999)
		{
			fund = 999999999;
		}
		else if (fund < -999999999)
		{
			fund = -999999999;
		}
		return fund;
	}
	private long _GetCurrentInocme()
	{
		return MenuManager.GetForecastOfIncome();
	}
	private long _GetPropertyMarketPrice(int propertyId)
	{
		long retval = 0;
		retval = GameCore.m_partyWork._bukken_souba[propertyId] * 100L;
		return retval;
	}
	/// <summary>
	/// Precondition: propertyId must be in the side's table. An unlisted id maps to -1, and
	/// indexing with -1 throws.
	/// </summary>
	private bool _IsPropertySelf(bool isPlayer, int propertyId)
	{
		int[] selfRateTable, idxTable;
		if (isPlayer)
		{
			selfRateTable = m_pPrSelfRate;
			idxTable = m_pPrIdxTable;
		}
		else
		{
			selfRateTable = m_ePrSelfRate;
			idxTable = m_ePrIdxTable;
		}
		return (selfRateTable[idxTable[propertyId]] >= 128);
	}
	/// <summary>
	/// Rolls whether one held property goes independent and stores the new rate. Returns true when
	/// it does.
	/// </summary>
	private bool _PropertySelfRateAdd(bool isPlayer, int propertyId)
	{
		bool self = false;
		int selfRate = 0;
		int[] selfRateTable, idxTable;
		if (isPlayer)
		{
			selfRateTable = m_pPrSelfRate;
			idxTable = m_pPrIdxTable;
		}
		else
		{
			selfRateTable = m_ePrSelfRate;
			idxTable = m_ePrIdxTable;
		}
		selfRate = selfRateTable[idxTable[propertyId]];
		// The chance of going independent is selfRate/128 as a percent. For example, 64 gives a
		// 50% chance (self1 = 50 vs 0..99). On a miss, attributeRateAdd is added and the result
		// is capped at 127.
		float self0 = (float)(selfRate) / 128f;
		int self1 = (int)(self0 * 100f);
		int rand = UnityEngine.Random.Range(0, 100);
		if (self1 > rand)
		{
			selfRate = 128;
			self = true;
		}
		else
		{
			selfRate += TradeData.property[propertyId].attributeRateAdd;
			if (selfRate > 127)
			{
				selfRate = 127;
			}
		}

		selfRateTable[idxTable[propertyId]] = selfRate;
		return self;
	}
	private int _GetPropertySelfRate(bool isPlayer, int propertyId)
	{
		if (isPlayer)
		{
			return m_pPrSelfRate[m_pPrIdxTable[propertyId]];
		}
		return m_ePrSelfRate[m_ePrIdxTable[propertyId]];
	}
	/// <summary>
	/// Owned properties use growthPossess; all others use growthSingle.
	/// </summary>
	private float _GetPropertyGrowth(int propertyId)
	{
		if (GameCore.m_partyWork._bukken_flag[propertyId])
		{
			return TradeData.property[propertyId].growthPossess;
		}
		return TradeData.property[propertyId].growthSingle;
	}
	private int _GetPropertyItemGrowth(int propertyId, int itemIdx)
	{
		return TradeData.property[propertyId].itemNum[itemIdx];
	}
	/// <summary>
	/// Lists the group's member properties (stored 1-based, 0 means empty) held by the chosen side.
	/// The player side checks ownership flags and the enemy side checks its table. lockSelfRate
	/// also drops members at rate 128.
	/// </summary>
	private int[] _GetGroupTecPropertyTable(bool isPlayer, int groupId, bool lockSelfRate = false)
	{
		TradeGroupTec gro = TradeData.groupTec[groupId];
		List<int> list = new List<int>();
		if (isPlayer)
		{
			for (int i = 0; i < gro.property.Length; i++)
			{
				int tmp0 = gro.property[i] - 1;
				if (tmp0 < 0)
				{
					continue;
				}
				if (GameCore.m_partyWork._bukken_flag[tmp0])
				{
					if (!lockSelfRate || 128 != m_pPrSelfRate[m_pPrIdxTable[tmp0]])
					{
						list.Add(tmp0);
					}
				}
			}
		}
		else if (m_ePrIdTable != null)
		{
			for (int i = 0; i < gro.property.Length; i++)
			{
				int id = gro.property[i] - 1;
				if (id < 0)
				{
					continue;
				}
				for (int j = 0; j < m_ePrIdTable.Length; j++)
				{
					if (id == m_ePrIdTable[j])
					{
						if (!lockSelfRate || 128 != m_ePrSelfRate[m_ePrIdxTable[id]])
						{
							list.Add(id);
						}
						break;
					}
				}
			}
		}
		return list.ToArray();
	}
	/// <summary>
	/// Bonus percent for a group. It is 0 with fewer than two usable members. Otherwise it is the
	/// sum of their groupFunds, minus 10 when there are exactly two, floored at 0. For example, two
	/// members with 8 and 7 give 5.
	/// </summary>
	private int _GetGroupFundBonus(bool isPlayer, int groupId, bool lockSelfRate = false)
	{
		int percent = 0;
		int[] propertyTable = _GetGroupTecPropertyTable(isPlayer, groupId, lockSelfRate);
		if (propertyTable.Length < 2)
		{
			// 1以下の場合はNone
			return 0;
		}
		for (int i = 0; i < propertyTable.Length; i++)
		{
			int no = propertyTable[i];
			percent += TradeData.property[no].groupFunds;
		}
		if (propertyTable.Length < 3)
		{
			percent -= 10; // マイナスになっても良し
		}
		if (percent < 0)
		{
			percent = 0; // マイナスの場合は、0として扱う。
		}
		return percent;
	}
	/// <summary>
	/// Sums the production of the player's held group members and truncates it to int.
	/// </summary>
	private int _GetGroupProduceBonus(int groupId)
	{
		float ret = 0f;
		int[] propertyTable = _GetGroupTecPropertyTable(true, groupId, false);
		foreach (int no in propertyTable)
		{
			ret += TradeData.property[no].production;
		}
		return (int)ret;
	}
	/// <summary>
	/// Forecast group funds: the sum of member fund forecasts, plus that sum x bonus / 10. For
	/// example, 200,000 with a bonus of 5 gives 300,000.
	/// </summary>
	private long _GetGroupFundAnticipate(bool isPlayer, int groupId, bool lockSelfRate = false)
	{
		int[] propertyTable = _GetGroupTecPropertyTable(isPlayer, groupId, false);
		long groupFunds = 0;
		int fundBonus = _GetGroupFundBonus(isPlayer, groupId, false);
		int[] idxTable;
		if (isPlayer)
		{
			idxTable = m_pPrIdxTable;
		}
		else
		{
			idxTable = m_ePrIdxTable;
		}
		if (propertyTable.Length < 2)
		{
			// 2つ以上の場合OK
			return 0;
		}
		for (int i = 0; i < propertyTable.Length; i++)
		{
			groupFunds += _GetPropertyFundAnticipate(propertyTable[i]);
		}
		long bonusAdd = groupFunds;
		bonusAdd *= fundBonus;
		bonusAdd /= 10;
		groupFunds += bonusAdd;
		return groupFunds;
	}
	/// <summary>
	/// Actual group funds: randomized member funds, with the same bonus rule as the forecast,
	/// applied only when the bonus is positive.
	/// </summary>
	private long _GetGroupFund(bool isPlayer, int groupId, bool lockSelfRate = false)
	{
		int[] propertyTable = _GetGroupTecPropertyTable(isPlayer, groupId, lockSelfRate);
		long groupFunds = 0;
		int fundBonus = _GetGroupFundBonus(isPlayer, groupId, lockSelfRate);
		for (int i = 0; i < propertyTable.Length; i++)
		{
			groupFunds += _GetPropertyFund(propertyTable[i]);
		}
		if (fundBonus > 0)
		{
			long bonusAdd = groupFunds;
			bonusAdd *= fundBonus;
			bonusAdd /= 10;
			groupFunds += bonusAdd;
		}
		return groupFunds;
	}
	/// <summary>
	/// Rolls independence for every held group member and records each rate before and after.
	/// </summary>
	private int _GroupSelfRateAdd(bool isPlayer, int groupId, out int[] prevSelfRateTable, out int[] currentSelfRateTable)
	{
		int ret = 0;
		int[] propertyTable = _GetGroupTecPropertyTable(isPlayer, groupId, false);
		prevSelfRateTable = new int[propertyTable.Length];
		currentSelfRateTable = new int[propertyTable.Length];
		for (int i = 0; i < propertyTable.Length; i++)
		{
			int no = propertyTable[i];
			prevSelfRateTable[i] = _GetPropertySelfRate(isPlayer, no);
			if (!_PropertySelfRateAdd(isPlayer, no))
			{
				ret++;
			}
			currentSelfRateTable[i] = _GetPropertySelfRate(isPlayer, no);
		}
		return ret;
	}
	/// <summary>
	/// Marks the group learned and rebuilds pGrIdTable, so the group is usable within the current
	/// trade.
	/// </summary>
	private void _GroupToLearn(int groupId)
	{
		GameCore.m_partyWork._tr_group[groupId] = true;
		_InitPlayerGroup();
	}
	/// <summary>
	/// Enemy groups that still have more than one member below rate 128, the same two-member
	/// minimum the fund bonus needs.
	/// </summary>
	private int[] _GetEmemyCanBeUsedGroupIdTable()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < m_eGrIdTable.Length; i++)
		{
			int groupId = m_eGrIdTable[i];
			int[] propertyTbale = _GetGroupTecPropertyTable(false, groupId, false);
			int count = 0;
			for (int j = 0; j < propertyTbale.Length; j++)
			{
				int propertyId = propertyTbale[j];
				if (m_ePrSelfRate[m_ePrIdxTable[propertyId]] < 128)
				{
					count++;
				}
			}
			if (count > 1)
			{
				list.Add(groupId);
			}
		}
		return list.ToArray();
	}
	/// <summary>
	/// Enemy holdings still below rate 128.
	/// </summary>
	private int[] _GetEnemyCanBeUsedPropertyIdTable()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < m_ePrIdTable.Length; i++)
		{
			int propertyId = m_ePrIdTable[i];
			if (m_ePrSelfRate[m_ePrIdxTable[propertyId]] < 128)
			{
				list.Add(propertyId);
			}
		}
		return list.ToArray();
	}
	/// <summary>
	/// World trust = the sum of worldTrust over the player's properties plus _tr_cnf[1] / 100,
	/// truncated. For example, properties totalling 12.5 and _tr_cnf[1] of 250 give 15.
	/// </summary>
	private int _GetWorldTrust()
	{
		float worldTrust = 0;
		int[] trustTable = MenuManager.GetMyPropertyIdTable();
		foreach (int no in trustTable)
		{
			if (no >= TradeData.property.Length)
			{
				continue;
			}
			worldTrust += TradeData.property[no].worldTrust;
		}
		worldTrust += GameCore.m_partyWork._tr_cnf[1] * 0.01f;
		return (int)worldTrust;
	}

	/// <summary>
	/// Applies a finished trade to PartyWork. Independent player properties are lost, and each
	/// one's town trust is reduced by its townTrust. _tr_cnf[1] and cash are then updated according
	/// to type and result.
	/// </summary>
	private void _TradeResult()
	{
		PartyWork pw = GameCore.m_partyWork;

		// 独立した物件があるなら排除
		for (int i = 0; i < m_pPrSelfRate.Length; i++)
		{
			if (m_pPrSelfRate[i] == 128)
			{
				pw._bukken_flag[m_pPrIdTable[i]] = false;

				TradeProperty property = TradeData.property[m_pPrIdTable[i]];
				int j = property.town - 1;
				int trust = pw._town_trust[j];
				trust -= property.townTrust;
				if (trust > 100)
				{
					trust = 100;
				}
				if (trust < 0)
				{
					trust = 0;
				}
				pw._town_trust[j] = Convert.ToByte(trust);
			}
		}
		if (m_type == 0)
		{
			if (m_isWin)
			{
				pw._tr_cnf[1] += 70;
				// Spending nothing earns +25. 1 - m_pMoney / _tr_money is the share of the
				// starting cash spent. For example, 1,000,000 before and 400,000 after gives 0.6,
				// which is past 0.5, so a win loses 30.
				if (pw._tr_money == m_pMoney)
				{
					pw._tr_cnf[1] += 25;
				}
				if (pw._tr_money > 0 && 1f - (float)m_pMoney / pw._tr_money >= 0.5f)
				{
					pw._tr_cnf[1] -= 30;
				}
				else if (pw._tr_money > 0 && 1f - (float)m_pMoney / pw._tr_money >= 0.25f)
				{
					pw._tr_cnf[1] -= 25;
				}
				else if (pw._tr_money > 0 && 1f - (float)m_pMoney / pw._tr_money >= 0.1f)
				{
					pw._tr_cnf[1] -= 15;
				}
			}
			else
			{
				// A loss costs 50, plus up to 50 more through the same spending bands.
				pw._tr_cnf[1] -= 50;
				if (pw._tr_money > 0 && 1f - (float)m_pMoney / pw._tr_money >= 0.5f)
				{
					pw._tr_cnf[1] -= 50;
				}
				else if (pw._tr_money > 0 && 1f - (float)m_pMoney / pw._tr_money >= 0.25f)
				{
					pw._tr_cnf[1] -= 25;
				}
				else if (pw._tr_money > 0 && 1f - (float)m_pMoney / pw._tr_money >= 0.1f)
				{
					pw._tr_cnf[1] -= 15;
				}
			}

			// Cash is written back only after the ratio checks, which need the starting amount.
			pw._tr_money = m_pMoney;
		}
		else
		{
			if (m_isWin)
			{
				// 勝利した、最終結果を更新
				pw._tr_money = m_pMoney;
			}
		}
		if (pw._tr_money > MAX_MONEY)
		{
			pw._tr_money = MAX_MONEY;
		}
	}

	/// <summary>
	/// Between-trade settlement. Adds income from every owned property, grows each property's
	/// market price and asset, advances economy, trends and towns, and counts the trade.
	/// </summary>
	private void _Settlement()
	{
		PartyWork pw = GameCore.m_partyWork;
		// 収入を先に計算しておく
		long income = 0;
		for (int i = 0; i < pw._bukken_flag.Length; i++)
		{
			if (pw._bukken_flag[i])
			{
				income += _GetPropertyIncome(i);
			}
		}
		pw._tr_money += income;
		if (pw._tr_money > MAX_MONEY)
		{
			pw._tr_money = MAX_MONEY;
		}
		// Saved before the loop below reuses income for per-property growth.
		m_currentIncome = income;

		// 市場価格を出す。
		int economy = GetEconomy();
		for (int i = 0; i < TradeData.property.Length; i++)
		{
			TradeProperty property = TradeData.property[i];
			long marketPrice = pw._bukken_souba[i] * 100L;
			long asset = pw._bukken_sisan[i] * 100L;

			float growth = _GetPropertyGrowth(i);

			// Economy multiplier: level 6 gives 1.07 and level 3 gives 1.0.
			float kRate = 1f + economyTable[economy] * 0.01f;

			// 成長値で物件の市場価格を算出
			long value1;
			// Growth above 0 multiplies the price, adds 1000 when the result is not a whole
			// thousand, and passes it to MenuManager.GetEndFold. The income term uses this grown
			// value.
			if (growth > 0)
			{
				value1 = (long)(marketPrice * growth);
				if (value1 % 1000 > 0)
				{
					value1 += 1000;
				}
				marketPrice = MenuManager.GetEndFold(value1, 2);
			}
			else
			{
				value1 = marketPrice;
			}
			income = (long)(value1 * property.incomeRate * 0.01f);
			if (income % 1000 > 0)
			{
				income += 1000;
			}
			income = MenuManager.GetEndFold(income, 2);
			// Below level 3, no income term is added, and a property with a negative incomeRate
			// keeps its pre-growth price.
			if (economy < 3)
			{	// 不景気時には利益が加算されない
				income = 0;
				if (property.incomeRate < 0)
				{
					marketPrice = pw._bukken_souba[i] * 100L;
				}
			}
			// The result is converted back to hundreds, clamped, and kept at or above the initial
			// price. The asset block below follows the same steps.
			marketPrice = (long)((marketPrice + income) * kRate);
			marketPrice /= 100;
			if (marketPrice > 99999999)
			{
				marketPrice = 99999999;
			}
			else if (marketPrice < -99999999)
			{
				marketPrice = -99999999;
			}
			int min_price = Convert.ToInt32(property.initMarketPrice / 100);
			if (min_price > marketPrice)
			{
				marketPrice = min_price;
			}
			pw._bukken_souba[i] = Convert.ToInt32(marketPrice);

			// 成長値で物件の資産を算出
			if (growth > 0)
			{
				value1 = (long)(asset * growth);
				if (value1 % 1000 > 0)
				{
					value1 += 1000;
				}
				asset = MenuManager.GetEndFold(value1, 2);
			}
			else
			{
				value1 = asset;
			}
			income = (long)(value1 * property.incomeRate * 0.01f);
			if (income % 1000 > 0)
			{
				income += 1000;
			}
			income = MenuManager.GetEndFold(income, 2);
			if (economy < 3)
			{
				income = 0;
				if (property.incomeRate < 0)
				{
					asset = pw._bukken_sisan[i] * 100L;
				}
			}
			asset = (long)((asset + income) * kRate);
			asset /= 100;
			if (asset > 99999999)
			{
				asset = 99999999;
			}
			else if (asset < -99999999)
			{
				asset = -99999999;
			}
			if ((property.initAsset / 100) > asset)
			{
				asset = property.initAsset / 100;
			}
			pw._bukken_sisan[i] = Convert.ToInt32(asset);
		}

		// 景気計算と、町の成長計算。
		_SetEconomy();
		// Trends are picked from the level just set, and town growth reads the streaks just
		// updated.
		_CheckTrend();
		_townGrowth();

		// _SetEconomy read the trade count before this increment.
		pw._trade_count++;
	}
	// 敵取引関係の決定処理
	private void _TradeWork()
	{
		// Picks at most one enemy company to act this round. Candidates are the regular companies
		// that GetPropertyPossessCompanyId(i, true) returns for properties the player owns, unless
		// the company's head office is in an alliance.
		PartyWork pw = GameCore.m_partyWork;

		m_companyTradeWork = -1;
		m_propertyTradeWork = -1;

		List<int> companyList = new List<int>();
		Dictionary<int, List<int>> propertyList = new Dictionary<int, List<int>>();
		// 会社を抽出
		for (int i = 0; i < pw._bukken_flag.Length; i++)
		{
			if (pw._bukken_flag[i])
			{
				int companyId = MenuManager.GetPropertyPossessCompanyId(i, true);
				if (companyId >= 0 && companyId < TRADE_ENEMY_COMPANY_NUM)
				{
					int prop0 = TradeData.company[companyId].headProperty - 1;
					if (MenuManager.CheckTradePropertyAliance(prop0, true))
					{
						continue;
					}
					if (!companyList.Contains(companyId))
					{
						companyList.Add(companyId);
						propertyList.Add(companyId, new List<int>());
					}
					propertyList[companyId].Add(i);
				}
			}
		}
		// 会社の取引決定
		List<int> targetList = new List<int>();
		for (int i = 0; i < companyList.Count; i++)
		{
			int companyId = companyList[i];
			// Each candidate passes when its chance beats a roll of 0..256. The starting value of
			// 224 passes 224 of 257 times.
			if (m_eTradeWorkTable[companyId] > UnityEngine.Random.Range(0, 257))
			{
				targetList.Add(companyId);
			}
		}
		if (targetList.Count > 0)
		{
			// 目標を決定
			int rand = UnityEngine.Random.Range(0, targetList.Count);
			m_companyTradeWork = targetList[rand];
			List<int> propertyWorkList = propertyList[m_companyTradeWork];
			rand = UnityEngine.Random.Range(0, propertyWorkList.Count);
			m_propertyTradeWork = propertyWorkList[rand];
			// The chosen company's chance drops to 0, so it cannot pass the next round. The other
			// candidates gain 16, up to 224.
			m_eTradeWorkTable[m_companyTradeWork] = 0;
		}
		// 目標以外は、確率をupさせる
		for (int i = 0; i < companyList.Count; i++)
		{
			int companyId = companyList[i];
			if (m_companyTradeWork != companyId)
			{
				m_eTradeWorkTable[companyId] += TRADE_WORK_RISE;
				if (m_eTradeWorkTable[companyId] > TRADE_WORK_RISE_MAX)
				{
					m_eTradeWorkTable[companyId] = TRADE_WORK_RISE_MAX;
				}
			}
		}
	}

	private void _PlayerRankingToMakeItLatest()
	{
		m_playerRanking = MenuManager.GetTradeMyRunk();
	}

	// トレードの出現条件、判定
	private bool _IsTradeTermJudgment(int id, int option = 0)
	{
		// Evaluates a trade appearance condition id against PartyWork and the player's rank. Ids
		// without a case return true; listed cases without a body return false.
		PartyWork pw = GameCore.m_partyWork;
		// 選択条件判定
		bool flag = false;
		switch (id)
		{
		case 0:
			flag = false;
			break;
		case 1:
			flag = true;
			break;
		case 2:
			if (!pw._bukken_flag[option])
			{
				flag = true;
			}
			break;
		case 3:
			if (pw._bukken_flag[option])
			{
				flag = true;
			}
			break;
		case 4:	// どこかの会社が所持しているかをチェック
			{
				int companyId = MenuManager.GetPropertyPossessCompanyId(option, false);
				// True when some company other than id 30 holds the property.
				if (companyId >= 0 && companyId != 30)
				{
					flag = true;
				}
			}
			break;

		case 10:
			if (pw._trade_count < 2)
			{
				flag = true;
			}
			break;
		case 11:
			if (pw._trade_count < 3)
			{
				flag = true;
			}
			break;
		case 12:
			if (pw._trade_count < 10)
			{
				flag = true;
			}
			break;
		case 13:
			// Tests bit 1 of the trade count: true for counts 2, 3, 6, 7 and so on. Case 14 is the
			// opposite.
			if ((pw._trade_count & 0x02) != 0)
			{
				flag = true;
			}
			break;
		case 14:
			if ((pw._trade_count & 0x02) == 0)
			{
				flag = true;
			}
			break;

		case 17:
			// Rank cases are true while the player's rank number is above the threshold; for
			// example, case 17 needs a rank number above 36.
			if (MenuManager.GetTradeMyRunk() > 36)
				flag = true;
			break;
		case 18:
			if (MenuManager.GetTradeMyRunk() > 30)
				flag = true;
			break;
		case 19:
			if (MenuManager.GetTradeMyRunk() > 25)
				flag = true;
			break;
		case 20:
			if (MenuManager.GetTradeMyRunk() > 22)
				flag = true;
			break;
		case 21:
			if (MenuManager.GetTradeMyRunk() > 18)
				flag = true;
			break;
		case 22:
			if (MenuManager.GetTradeMyRunk() > 16)
				flag = true;
			break;
		case 23:
			if (MenuManager.GetTradeMyRunk() > 14)
				flag = true;
			break;
		case 24:
			if (MenuManager.GetTradeMyRunk() > 12)
				flag = true;
			break;
		case 25:
			if (MenuManager.GetTradeMyRunk() > 10)
				flag = true;
			break;
		case 26:
			if (MenuManager.GetTradeMyRunk() > 9)
				flag = true;
			break;
		case 27:
			if (MenuManager.GetTradeMyRunk() > 2)
				flag = true;
			break;
		case 28:
			if (MenuManager.GetTradeMyRunk() > 1)
				flag = true;
			break;
		case 29:
			if (MenuManager.GetTradeMyRunk() > 0)
				flag = true;
			break;

		case 150:
			if (_IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 151:
			break;
		case 152:
			break;
		case 153:
			if (_IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 154:
			break;
		case 155:
			if (_IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 156:
			if (_IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 157:
			if ((MenuManager.GetTradeMyRunk() < 21) && _IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 158:
			if ((MenuManager.GetTradeMyRunk() < 11) && _IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 159:
			break;
		case 160:
			break;
		case 161:
			break;
		case 162:
			if (_IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 163:
			break;
		case 164:
			if ((MenuManager.GetTradeMyRunk() < 21) && _IsTradeTermJudgment(165, option))
			{
				flag = true;
			}
			break;
		case 165:
			if (_IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 166:
			break;
		case 167:
			if (_IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 168:
			break;
		case 169:
			break;
		case 170:
			break;
		case 171:
			break;
		case 172:
			if (_IsTradeTermJudgment(185, 0) && _IsTradeTermJudgment(4, option))
			{
				flag = true;
			}
			break;
		case 173:
			break;
		case 185:
			flag = false;
			break;
		default:
			flag = true;
			break;
		}
		return flag;
	}

	/// <summary>
	/// Decides whether a property may appear, using its listAppearTerm.
	/// </summary>
	private bool _CheckAcquireProperty(int propertyId)
	{
		TradeProperty trp = TradeData.property[propertyId];
		PartyWork pw = GameCore.m_partyWork;
		int cnf = pw._tr_cnf[0];
		return CheckAcquire(trp.listAppearTerm, propertyId);
	}

	// 物件の出現条件判定
	private bool CheckAcquire(int termId, int propertyId)
	{
		// Appearance terms by id; ids without a case return false. Several terms call this method
		// for a lower term; for example, terms 5 to 7 first try term 2.
		bool flag = false;
		TradeProperty trp = TradeData.property[propertyId];
		PartyWork pw = GameCore.m_partyWork;
		int cnf = pw._tr_cnf[0];
		switch (termId)
		{
		case 0: // 条件なし
			flag = true;
			break;
		case 1:
			if (cnf >= 3)
			{
				flag = true;
			}
			break;
		case 2: // 町の信頼度
			// town is 1-based.
			if (CheckAcquire(1, propertyId) && pw._town_trust[trp.town - 1] >= trp.listAppearTrust)
			{
				flag = true;
			}
			break;
		case 3: // 世界信頼度
			// Once the term is met, the flag is stored in PartyWork, so the term stays true if
			// world trust later falls. Term 8 works the same way.
			if (pw._tr_flag[(int)PartyWork.LOGIC_FLAG.GIANT_BASE_ACQUIRED])
			{
				flag = true;
			}
			else if (CheckAcquire(1, propertyId) && GetWorldTrust() >= 70)
			{
				pw._tr_flag[(int)PartyWork.LOGIC_FLAG.GIANT_BASE_ACQUIRED] = true;
				flag = true;
			}
			break;
		case 4:
			// justherm is used here as index 14 of the group flags. Term 9 does the same with the
			// tactic flags.
			if (pw._tr_group[justherm])
			{
				flag = true;
			}
			break;
		case 5:
			if (CheckAcquire(2, propertyId))
			{	//信頼を優先
				flag = true;
			}
			else
			{
				// If trust is not enough, owning any listed property id satisfies the term.
				int[] table = {
					1,
					4,
					6,
					7
				};
				for (int i = 0; i < table.Length; i++)
				{
					if (pw._bukken_flag[table[i]])
					{
						flag = true;
						break;
					}
				}
			}
			break;
		case 6:
			if (CheckAcquire(2, propertyId))
			{	//信頼を優先
				flag = true;
			}
			else
			{
				int[] table = {
					87, 88, 89, 90, 91, 95, 100, 103
				};
				for (int i = 0; i < table.Length; i++)
				{
					if (pw._bukken_flag[table[i]])
					{
						flag = true;
						break;
					}
				}
			}
			break;
		case 7:
			if (CheckAcquire(2, propertyId))
			{	//信頼を優先
				flag = true;
			}
			else
			{
				int[] table = {
					103
				};
				for (int i = 0; i < table.Length; i++)
				{
					if (pw._bukken_flag[table[i]])
					{
						flag = true;
						break;
					}
				}
			}
			break;
		case 8:
			if (pw._tr_flag[(int)PartyWork.LOGIC_FLAG.CASINO_ACQUIRED])
			{
				flag = true;
			}
			else if (CheckAcquire(1, propertyId) && GetWorldTrust() >= 20)
			{
				pw._tr_flag[(int)PartyWork.LOGIC_FLAG.CASINO_ACQUIRED] = true;
				flag = true;
			}
			break;
		case 9:
			if (pw._tr_nego[justherm])
			{
				flag = true;
			}
			break;
		case 10:
			{
				int[] table = {
					158, 161, 163
				};
				// The term passes if all three listed properties are owned. Otherwise it passes
				// with world trust of 30 or more plus any owned id from 155 to 167.
				flag = true;
				for (int i = 0; i < table.Length; i++)
				{
					if (!pw._bukken_flag[table[i]])
					{
						flag = false;
						break;
					}
				}
				if (!flag)
				{
					if (GetWorldTrust() >= 30)
					{
						for (int i = 155, l = 168; i < l; i++)
						{
							if (pw._bukken_flag[i])
							{
								flag = true;
								break;
							}
						}
					}
				}
			}
			break;
		case 11:
			// Needs world trust of 50 or more plus any listed property owned.
			if (GetWorldTrust() >= 50)
			{
				int[] table = {
					155, 156, 157, 159, 160, 161, 162, 164, 165
				};
				for (int i = 0; i < table.Length; i++)
				{
					if (pw._bukken_flag[table[i]])
					{
						flag = true;
					}
				}
			}
			break;
		}

		return flag;
	}

	/// <summary>
	/// Picks properties where a new player-side alliance forms. They must be unowned, have an
	/// alliance type, be in neither alliance table and never chosen before, and be a company head
	/// office or held by an owner id of 20 or more. Each must also meet its type's goal-state,
	/// asset or rank condition. Chosen properties are marked in _tr_doumei_once, so a later call
	/// skips them.
	/// </summary>
	private int[] _GetCanAlliance()
	{// 同盟が行われる物件のチェック
		PartyWork pw = GameCore.m_partyWork;
		List<int> addProperty = new List<int>();
		// 情報抽出
		int[] alianceTable = MenuManager.GetTradeAlianceTable(true);
		int[] enemyAlianceTable = MenuManager.GetTradeAlianceTable(false);
		// Starts at the player's current alliance count and rises with each pick. The AISS type
		// needs it at 7 or less.
		int enemiAli = alianceTable.Length;
		for (int i = 0; i < TradeData.property.Length; i++)
		{
			if (pw._bukken_flag[i])
			{
				// 所持済みなら排除
				continue;
			}
			TradeProperty property = TradeData.property[i];
			if (property.alliance == 0)
			{
				// そもそも起きません
				continue;
			}
			bool flag = false;
			for (int j = 0; j < alianceTable.Length; j++)
			{
				if (alianceTable[j] == i)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				for (int j = 0; j < enemyAlianceTable.Length; j++)
				{
					if (enemyAlianceTable[j] == i)
					{
						flag = true;
						break;
					}
				}
			}
			if (flag)
			{
				// 一箇所に2回以上起きることはない
				continue;
			}
			if (pw._tr_doumei_once[i])
			{
				// 同じ物件で再度は起きない
				continue;
			}
			if (MenuManager.GetCompanyHeadOfficeId(i) >= 0 || MenuManager.GetPropertyPossessCompanyId(i, false) >= TRADE_ENEMY_COMPANY_NUM)
			{
				bool flag0 = false;
				if (property.alliance == TradeAliance.UNDERGROUND &&
					pw._tr_cnf[0] == 3)
				{// 地下組織
					flag0 = true;
				}
				if (property.alliance == TradeAliance.CUITY_AVERAGE &&
					pw._tr_cnf[0] == 3 &&
					pTotalAssets >= 150000000)
				{
					flag0 = true;
				}
				if (property.alliance == TradeAliance.SAIBOON &&
					pw._tr_cnf[0] == 5)
				{
					flag0 = true;
				}
				if (property.alliance == TradeAliance.MATEARLIALS &&
					pw._tr_cnf[0] == 5 &&
					playerRanking <= 5)
				{
					flag0 = true;
				}
				if (property.alliance == TradeAliance.TRUST &&
					pw._tr_cnf[0] == 5 &&
					playerRanking == 1)
				{// トラスト
					flag0 = true;
				}
				if (property.alliance == TradeAliance.AISS &&
					pw._tr_cnf[0] == 5 &&
					playerRanking == 1 &&
					enemiAli <= 7)
				{
					flag0 = true;
				}

				if (flag0)
				{
					addProperty.Add(i);
					pw._tr_doumei_once[i] = true; // 同盟が起きた物件については排除するリストをOnにする。
					enemiAli++;
				}
			}
		}
		return addProperty.ToArray();
	}
	/// <summary>
	/// Gathers new Abyss alliance properties in three passes, one per abyssLeague from 1 to 3. The
	/// passes share one running count that starts at the enemy alliance count.
	/// </summary>
	private int[] _GetCanAbyss(bool isInit = false)
	{
		PartyWork pw = GameCore.m_partyWork;
		List<int> addProperty = new List<int>();
		// 抽出
		int[] alianceTable = MenuManager.GetTradeAlianceTable(true);
		int[] enemyAlianceTable = MenuManager.GetTradeAlianceTable(false);
		int enemiAli = enemyAlianceTable.Length;
		for (int i2 = 1; i2 <= 3; i2++)
		{
			CheckAbyss(ref addProperty, ref enemiAli, i2);
			// Setting i2 to 2 after pass 1 makes the loop increment jump to 3, so league 2 is
			// skipped when ten or more are already counted. At i2 == 2 the assignment changes
			// nothing.
			if (i2 == 1 || i2 == 2)
			{
				if (enemiAli >= 10)
				{
					i2 = 2;
				}
			}
		}
		// Non-initial calls raise _tr_kyouju by one, capped at 100. League 3 needs it at 2 or
		// more.
		if (!isInit)
		{
			pw._tr_kyouju++;
			pw._tr_kyouju = Math.Min(pw._tr_kyouju, 100);
		}
		return addProperty.ToArray();
	}
	/// <summary>
	/// One pass over properties of league id that are unowned, not already allied, and a head
	/// office or held by an owner id of 20 or more. The first eligible ones are always taken (two
	/// in league 1, one each in leagues 2 and 3); later ones are taken by chance: 1 in 8, 1 in 4
	/// and 1 in 5.
	/// </summary>
	private void CheckAbyss(ref List<int> list, ref int count, int id)
	{
		PartyWork pw = GameCore.m_partyWork;
		int[] alianceTable = MenuManager.GetTradeAlianceTable(true);
		int[] enemyAlianceTable = MenuManager.GetTradeAlianceTable(false);
		int ap = 0;
		int am = 0;
		// Per-pass counters of guaranteed picks for leagues 1, 2 and 3.
		int mo = am = ap = 0;
		// 情報抽出
		for (int i = 0; i < TradeData.property.Length; i++)
		{
			TradeProperty property = TradeData.property[i];
			if (property.abyssLeague != id)
			{
				continue;
			}
			if (pw._bukken_flag[i])
			{
				// 所持済みなら排除
				continue;
			}
			bool flag = false;
			for (int j = 0; j < alianceTable.Length; j++)
			{
				if (alianceTable[j] == i)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				for (int j = 0; j < enemyAlianceTable.Length; j++)
				{
					if (enemyAlianceTable[j] == i)
					{
						flag = true;
						break;
					}
				}
			}
			if (flag)
			{
				// 一箇所に2回以上起きることはない
				continue;
			}
			if (MenuManager.GetCompanyHeadOfficeId(i) >= 0 || MenuManager.GetPropertyPossessCompanyId(i, false) >= TRADE_ENEMY_COMPANY_NUM)
			{
				bool flag0 = false;

				if (property.abyssLeague == 1)
				{
					// League 1 picks while the count is below 20 and ends the pass once the count
					// reaches 10.
					if (count < 20)
					{
						if (mo < 2)
						{
							mo++;
							flag0 = true;
						}
						else if (UnityEngine.Random.Range(0, 8) == 0)
						{
							flag0 = true;
						}
					}
					if (flag0)
					{// 新規同盟物件
						count++;
						list.Add(i);
						if (count >= 10)
						{
							break;
						}
					}
				}
				if (property.abyssLeague == 2)
				{
					if (count < 10)
					{
						if (ap < 1)
						{
							ap++;
							flag0 = true;
						}
						else if (UnityEngine.Random.Range(0, 4) == 0)
						{
							flag0 = true;
						}
					}
					if (flag0)
					{// 新規同盟物件
						count++;
						list.Add(i);
						if (count >= 10)
						{
							break;
						}
					}
				}
				if (property.abyssLeague == 3)
				{
					// While _tr_kyouju is below 2, league 3 ends the whole pass at the first
					// eligible property.
					if (pw._tr_kyouju < 2)
					{
						break;
					}
					else
					{
						if (count < 20)
						{
							if (am < 1)
							{
								am++;
								flag0 = true;
							}
							else if (UnityEngine.Random.Range(0, 5) == 0)
							{
								flag0 = true;
							}
						}
						if (flag0)
						{// 新規同盟物件
							count++;
							list.Add(i);
							if (count >= 20)
							{
								break;
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Alliance funds are 0.2% of the alliance assets. On the player side, a negative world trust
	/// lowers the rate by 0.5% per point. For example, 1,000,000,000 in assets at the base rate
	/// gives 2,000,000.
	/// </summary>
	private long _GetAllianceFunds(bool isFriend = true)
	{
		long ret = 0;
		float f2 = 0.002f;
		long l = MenuManager.GetTradeAlianceAssets(isFriend);
		if (isFriend)
		{
			int wtrust = _GetWorldTrust();
			if (wtrust < 0)
			{
				f2 += wtrust * 0.005f;
			}
		}
		ret = Convert.ToInt64(l * f2);
		return ret;
	}

	private void _TradeStart01()
	{
	}
	private void _TradeStart02()
	{
		// Adds the new player-side alliances found this round.
		int[] addProperty = _GetCanAlliance();
		MenuManager.TradeAlianceAdd(addProperty, true);
	}
	private void _TradeStart03()
	{
		int[] addProperty = _GetCanAlliance();
		MenuManager.TradeAlianceAdd(addProperty, true);

		// With isInit true, _tr_kyouju is left unchanged.
		int[] addProperty0 = _GetCanAbyss(true);
		MenuManager.TradeAlianceAdd(addProperty0, false);
	}

	/// <summary>
	/// Only goal state 1 is checked here; it is met at 100,000,000 cash or more.
	/// </summary>
	private bool _CheckGoalAchievement()
	{
		int cnf = GameCore.m_partyWork._tr_cnf[0];
		if (cnf == 1 && GameCore.m_partyWork._tr_money >= 100000000)
		{ // 1億達成
			return true;
		}
		return false;
	}

	// 資産の多い順に並べる
	private static int RankCompare(int a, int b)
	{
		// Sorts in descending order: a positive result when b's value is larger puts b first.
		// Comparing the long difference avoids truncating it to the int result.
		long ap = GetPropertyAcquireAsset(b) - GetPropertyAcquireAsset(a);
		if (ap > 0)
		{
			return 1;
		}
		if (ap < 0)
		{
			return -1;
		}
		return 0;
	}
	#endregion
}
