/*
 * Runs one bargaining bout between the player and an enemy company as a frame-driven state
 * machine: Update calls one handler per frame and then updates the menu manager. Initialize sets
 * up both coin towers, the market price and a 70% opening stake for one side. InitMenuGet and
 * FastMoney then wait for the main menu and the coin animation. In Main, both sides push actions
 * through AddBehavior into one queue, and the Behavior routines step through it from the head.
 * Money actions refresh the bid values and call GaugeAccele, which drives the velocity and the
 * ±256 gauge in GaugeUpdate. A full gauge or giving up leads to WinLoseJudge, Result, ExitFadeOut
 * and Release.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trade
{
	// 買収するかけひき技として、必要となる最終局面レベル値
	public const int WIN_MATER_MAX = 256;

	// 翌日になるまでのカウント
	const		int		NEXR_DAY_COUNT = 500;

	// プレイヤーのコマンド待機時間。実行されると待機時間の半分になったり、オリジナルに戻ったりする。
	const		int		COMMAND_WAIT_TIME_PLAYER =			70;

	// エネミーのコマンド待機時間。実行されると待機時間の半分になったり、オリジナルに戻ったりする。
	const		int		COMMAND_WAIT_TIME_ENEMY =			80;
	
	// ウィンドウを表示してから、何カウント後に描画を開始するか。値が大きいと表示が遅くなる、かつ処理時間も遅くなる。
	const		int		TEXT_DRAW_TIME	=					20;

	// 最終局面発表にかかるカウント値。値が大きいと発表までに時間がかかるようになる
	const		int		JUDOGE_COUNT	=					10;

	/// <summary>
	/// Update switches on this value once per frame. Init runs Initialize and moves on by itself.
	/// Fund, GroupWazaSelect, GroupFund, Tactics and Self each poll one submenu until it is
	/// confirmed or cancelled. WinLoseJudge, Result, ExitFadeOut and Release run in that order once
	/// the bout is decided.
	/// </summary>
	enum State
	{
		Init = 0,
		InitMenuGet,
		FastMoney,
		Main,
		Fund,
		GroupWazaSelect,
		GroupFund,
		Tactics,
		Self,
		CoinAnime,
		GiveUp,
		WinLoseJudge,
		Result,
		ExitFadeOut,
		Release,
	}


	/// <summary>
	/// Picks which Behavior routine FuncBehavior runs for the head of m_behaviorList. Fund and Self
	/// share BehaviorMoney. NextDay is queued by DateUpdate and sets m_dateBehaviorRegister, not a
	/// side's wait counter.
	/// </summary>
	enum BehaviorType
	{
		Fund = 0,	// 資金を追加
		GroupLearn,	// グループ用の資金を獲得
		Group,		// グループ技を使う
		Tactics,	// かけひき技を使う
		Self,		// 資金を出す
		Alliance,	// 提携リーダー技を使う
		NextDay,	// 次の日になる
	}

	/// <summary>
	/// Behavior is a value type, so every Behavior routine copies m_behaviorList[0], advances proc
	/// and count on the copy, and writes it back to index 0 at the end. Without that write-back the
	/// step machine would repeat the same step forever. data1 holds an amount or a tactic id
	/// depending on type. data2 holds a property or group id, or -1 from the AddBehavior default.
	/// </summary>
	struct Behavior
	{
		public bool isPlayer;		// プレイヤーが行ったか
		public BehaviorType type;	// 行動の種類
		public long data1;			// 指定された情報
		public int data2;			// 指定された情報2
		public int proc;			// 行動の処理番号
		public int count;			// 行動用のカウント
	};


	// 現在の処理状態
	State m_state;

	// 背景用クラス
	TradeBg m_bg;

	// プレイヤー資金管理クラス
	TradeMoneyTower m_moneyTowerPlayer;

	// エネミー資金管理クラス
	TradeMoneyTower m_moneyTowerEnemy;

	// メニュー処理
	MenuManager m_menuManager;

	// かけひき報酬獲得メニュー
	MenuAcquisitionMain m_menuMain;

	// 資金設定メニュー
	MenuAcquisitionFund m_menuFund;

	// グループ技用メニュー
	MenuAcquisitionFundGroup m_menuGroupFund;

	// グループ技設定メニュー
	MenuAcquisitionGroup m_menuGroup;

	// かけひき設定メニュー
	MenuAcquisitionTactics m_menuTactics;

	// 資金から出すメニュー
	MenuAcquisitionSelf m_menuSelf;

	// プレイヤーがセリの時に使った金額(一時記憶用)
	long m_playerBidValue;

	// エネミーがセリの時に使った金額(一時記憶用)
	long m_enemyBidValue;

	// 移動エラー値
	int m_moveError;

	// 移動倍率
	int m_mag;

	// 相場の70%の初期資金
	long m_fastMoney;

	// プレイヤーのターンになったか判定用。0以下になったら入力が可能になる。
	int m_playerWait;

	// プレイヤーの待機カウント。この値になると、再度コマンド入力が可能になる。技の効果で増えたり減ったりする。
	int m_playerWaitTime;

	// エネミーのターンになったか判定用。0以下になったら入力が可能になる。
	int m_enemyWait;

	// エネミーの待機カウント。この値になると、再度コマンド入力が可能になる。技の効果で増えたり減ったりする。
	int m_enemyWaitTime;

	// プレイヤーがコマンドを入力して行動中かどうか
	bool m_playerBehaviorRegister;

	// エネミーがコマンドを入力して行動中かどうか
	bool m_enemyBehaviorRegister;

	// 日数設定が行動中かどうか
	bool m_dateBehaviorRegister;

	// 行動リスト。コマンドを入力した行動はすべてここに入る。
	List<Behavior> m_behaviorList;

	// 翌日が来たときに使うかけひき技リスト。アイテムを使ったときとかに使う。
	List<Behavior> m_nextDayTacticsList;

	// かけひき技をプレイヤーが使ったかどうか(おおまかに256個ある)
	int[] m_playerTacticsUsedTable;

	// かけひき技をエネミーが使ったかどうか(おおまかに256個ある)
	int[] m_enemyTacticsUsedTable;

	// 選ばれたの相場価格
	long m_marPrice;

	// 最終局面位置値
	float m_winMater;

	// 最終局面位置値を移動させるタイミング
	int m_materCount;

	// 加速度。計算して費用対効果で加速していく。
	float m_accele;

	// 速度。加速度から算出。
	float m_velocity;

	// 降りるをして勝敗が決定したフラグ
	bool m_isGiveUp;

	// 最終局面発表のシーン移動までのカウント
	int m_judgeCount;

	// かけひき、買収報酬によって、入手した物件ID
	int[] m_obtainProperty;

	// かけひき、買収報酬によって、入手したかけひき技リスト
	int[] m_obtainTactics;

	// お昼、夜
	bool m_isNight;

	// 次の日までフレーム
	int m_dateCount;

	// デバッグ用前メニューモード値
	GameMain.MenuMode m_prevDebugMenu;



	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Trade()
	{
		// Starting in Init makes the first Update call run Initialize, so callers only need to
		// keep calling Update.
		m_state = State.Init;
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		// The previous menu mode is kept in m_prevDebugMenu and put back at the end of Release,
		// after the trade mode has been used for the whole bout.
		m_prevDebugMenu = GameMain.m_menu_mode;
		GameMain.m_menu_mode = GameMain.MenuMode.TRADE_DEBUG;

		DebugMenu.m_commandList = false;
		// These debug setup calls run before any tower or menu exists, because the monitor calls
		// made later in this method and in EnemyAI write to the monitors that TradeManager
		// prepares here.
		TradeManager.TradeDebugInitialize();

		// 報酬獲得の初期化
		TradeManager.InitAcquisition();

		// コイン管理1の初期化
		m_moneyTowerPlayer = new TradeMoneyTower();
		m_moneyTowerPlayer.Initialize();
		// The player tower is placed at x 660 and the enemy tower at x 300, both at y 320.
		// CoinUpdate and CoinDraw then drive both towers every frame.
		m_moneyTowerPlayer.SetPosition(660.0f, 320.0f);

		// コイン管理2の初期化
		m_moneyTowerEnemy = new TradeMoneyTower();
		m_moneyTowerEnemy.Initialize();
		m_moneyTowerEnemy.SetPosition(300.0f, 320.0f);

		// メニュー初期化
		m_menuManager = MenuManager.Instance;
		// This only requests the main acquisition menu. m_menuMain is fetched later in
		// InitMenuGet, and everything in Main relies on that reference.
		m_menuManager.NextMenu(MENU_ID.ACQUISITION_MAIN, false);


		// 背景の初期化
		m_bg = new TradeBg();
		m_bg.Initialize();

		// 最終局面位置
		m_winMater = 0.0f;

		// 相場取得
		m_marPrice = TradeManager.GetPropertyMarketPrice(TradeManager.selectPropertyId);

		// 70%の特別価格の取得
		m_fastMoney	= (long)((float)m_marPrice * 0.7f);

		m_playerBidValue = 0;
		m_enemyBidValue = 0;

		// With TradeManager.type 0 the enemy tower gets the opening stake; otherwise the player's
		// does. The stake is also stored as that side's bid value so the first GaugeAccele call
		// already sees it. Example: a market price of 1,000,000 gives (long)(1,000,000f * 0.7f) =
		// 700,000 on one side and 0 on the other.
		if (TradeManager.type == 0)
		{
			// 購入側としてか行動するので、エネミー70万からスタート
			m_moneyTowerEnemy.AddMoney(m_fastMoney);
			m_enemyBidValue = m_fastMoney;
		}
		else
		{
			// 購入側としてか行動するので、プレイヤー70万からスタート
			m_moneyTowerPlayer.AddMoney(m_fastMoney);
			m_playerBidValue = m_fastMoney;
		}



		// 移動エラー値の初期化
		m_moveError = 12;

		// 移動倍率の初期化
		m_mag = 16;


		// ゲージ加速値
		m_accele = 0.0f;

		// ゲージ速度値
		m_velocity = 0.0f;

		m_dateCount = 0;

		// プレイヤーの初期化
		m_playerWaitTime = COMMAND_WAIT_TIME_PLAYER;


		// エネミーの初期化
		m_enemyWaitTime = COMMAND_WAIT_TIME_ENEMY;
		// The enemy counter starts at its full 80 frames, so the AI first acts about 80 Main
		// frames in. The player's counter is not set here; from its default of 0,
		// PlayerCommandUpdate can open command mode on the first Main frame.
		m_enemyWait = m_enemyWaitTime;

		// 行動リストの初期化
		m_behaviorList = new List<Behavior>();

		// プレイヤーが買収中か判定用(かけひき実行中に、別のアクションができないようにする)
		m_playerBehaviorRegister = false;

		// エネミーが買収中か判定用
		m_enemyBehaviorRegister = false;

		// 日数設定中か判定用
		m_dateBehaviorRegister = false;

		// 次の日処理の初期化
		m_nextDayTacticsList = new List<Behavior>();

		// かけひき技使用判定情報の初期化
		m_playerTacticsUsedTable = new int[64];
		// Both tables have 64 entries indexed by zero-based tactic id. BehaviorTactics increments
		// an entry after an effect, the overlap checks read it, and tactics 6 and 7 decrement
		// entries of them.
		m_enemyTacticsUsedTable = new int[64];

		// 発表までの時間
		m_judgeCount = JUDOGE_COUNT;

		// 初期化完了後は、ステートを切り替え
		m_state = State.InitMenuGet;


		// 諦めるをしたか
		m_isGiveUp = false;


		// BGMの開始
		SoundManager.PlayBGM(67);
	}


	/// <summary>
	/// メニュー取得ステートと取得完了処理
	/// </summary>
	void InitMenuGet()
	{
		// 背景の更新
		m_bg.Update();

		// コインの描画
		CoinDraw();

		// メインメニュー取得
		m_menuMain = (MenuAcquisitionMain)m_menuManager.GetCurrentMenu();

		// Until GetCurrentMenu returns the main menu, this state simply repeats each frame while
		// the background and coins keep drawing.
		if (m_menuMain != null)
		{

			// 次の処理へ移動(必要ないかもしれないけど、念のため)
			m_state = State.FastMoney;
		}
	}


	/// <summary>
	/// 終了
	/// </summary>
	public void Release(bool isSoftReset = false)
	{
		// 各オブジェクトの解放
		m_bg.Release();
		m_moneyTowerPlayer.Release();
		m_moneyTowerEnemy.Release();
		m_menuMain = null;

		// During a soft reset the menus are ended and the field state resumes. Otherwise one of
		// two result menus is opened according to TradeManager.type, and the game returns to the
		// menu state.
		if (GameCore.m_isSoftWareReset)
		{
			// ソフトウェアリセットが被った時の処理
			m_menuManager.End();
			GameCore.m_state = GameCore.State.FIELD;
			GS.FadeIn(TEXT_DRAW_TIME);
		}
		else
		{
			// リザルト画面へ移動
			GS.m_fade_delay = 2;
			GS.FadeIn(TEXT_DRAW_TIME);

			// Type 0 opens TRADE_RESULT and any other type opens TRADE_RESULT_SECOND. This matches
			// the result codes that WinLoseJudge passes to SetResult for each type.
			if (TradeManager.type == 0)
			{
				MenuManager.Instance.NextMenu(MENU_ID.TRADE_RESULT, false);
			}
			else
			{
				MenuManager.Instance.NextMenu(MENU_ID.TRADE_RESULT_SECOND, false);
			}

			GameCore.m_state = GameCore.State.MENU;
		}

		// ステートを終了にする
		m_state = State.Init;

		TradeManager.TradePlayDebugEnd();
		// m_state is left at Init, so this object would run Initialize again if Update were called
		// once more.
		GameMain.m_menu_mode = m_prevDebugMenu;
	}


	/// <summary>
	/// 敵の行動(ここがかけひきのメインともいえる)
	/// ここも、環境開始時と一緒、敵のロジックについても、ほぼデータから判定して行動しているので、
	/// もしロジック部分を書き変えたい場合があれば、TradeCompany.csがロジック部分なので書き変えてください。
	/// </summary>
	void EnemyAI()
	{
		// With the debug enemy switch off, the enemy never acts. Its wait counter is then not
		// decremented either.
		if (!TradeManager.DEBUG_ENEMY_ACTION) return;

		// 敵のお手番が来たか判定
		if (--m_enemyWait < 0 && !m_enemyBehaviorRegister)
		{
			// The counter falls by one every frame. The AI acts only once it drops below zero with
			// no enemy behavior in progress, and then it is reloaded with m_enemyWaitTime. While a
			// behavior runs the counter keeps falling, so the AI can act on the first frame after
			// that behavior clears. Because the counter is reloaded before any decision is made, a
			// turn in which every check fails still costs a full wait.
			m_enemyWait = m_enemyWaitTime;
		}
		else
		{
			return;
		}

		// デバッグ用で、何かしたいかけひき技が指定されている場合の行動処理
		if (    TradeManager.DEBUG_USE_TACTICS >= 0)
		{
			// A debug tactic id of 0 or more replaces all the decisions below. It is queued
			// without EnemyTacticsUseCheck and without deducting its cost.
			AddBehavior(false, BehaviorType.Tactics, TradeManager.DEBUG_USE_TACTICS);
			return;
		}


		// モニタを持ってくる
		TradeManager.DebugMonitor mon = TradeManager.m_playMonitor;
		TradeCompany cmp = TradeData.company[TradeManager.enemyCompanyId];

		// The monitor calls throughout this method only write a trace. Each set_text and add_text
		// line is flushed by write, and none of them feed back into the decision.
		mon.set_col(Color.white, new Color(0.5f, 0.0f, 0.0f, 0.5f));
		mon.set_text("敵行動判定：");
		mon.write();
		mon.color_reset();

		// 最終局面値を取得しておく
		int mater = (int)m_winMater + WIN_MATER_MAX;

		// 敵陣の危険度テーブル値
		int energyType = 0;
		// The gauge value m_winMater in -256..256 becomes mater in 0..512. The three levels index
		// every per-company rate and tactic table used below: 0 when the enemy is behind, 1 when
		// even, 2 when ahead.
		int energyEq = 1;
		int energyAdv = 2;

		// 敵に残る有利劣勢判定
		int energyLevel = energyAdv;

		// かけひき技使用判定
		int beardUsePoint = cmp.finalDefenseLine * 2;

		// 物件使用判定
		int propertyUsePoint = cmp.primaryDefenseLine * 2;


		mon.set_text(2, "敵側状況：");
		// Both thresholds are doubled defense lines. Example: finalDefenseLine 150 and
		// primaryDefenseLine 100 give 300 and 200. A gauge of -20 gives mater 236, which lies in
		// 201..300, so the level is 1. A gauge of +60 gives 316, above 300, so the level is 0. A
		// gauge of -100 gives 156, which matches neither test and keeps level 2.
		if (beardUsePoint >= mater && mater > propertyUsePoint)
		{
			mon.add_text("互角");
			energyLevel = energyEq;
		}
		else if (mater > beardUsePoint)
		{
			mon.add_text("劣勢");
			energyLevel = energyType;
		}
		else
		{
			mon.add_text("優勢");
		}
		mon.write();

		///-------------------------------------------
		/// まずは、かけひきを使うか判定
		///-------------------------------------------
		int ret;
		int apuRnd = 0;
		mon.set_text(2, "かけひき技処理");
		mon.write();

		TradeCompany table = cmp;

		// 本社の場合は、必殺かけひき技をよめる
		if (cmp.headProperty == (TradeManager.selectPropertyId + 1))
		{
			// The company's headProperty is compared with selectPropertyId + 1. Only on a match is
			// the main-office tactic for the current level tried before the ordinary tables.
			mon.set_text(4, "本社かけひき技使用");
			mon.write();

			// 必殺かけひき技使っちゃう
			ret = cmp.mainOfficeBeardTec[energyLevel] - 1;

			// 判定場所チェック
			mon.set_text(4, "使用判定(");
			mon.add_text(cmp.mainOfficeBeardRate[energyLevel] - 1);
			mon.add_text("以下でtrue)：");
			mon.write();


			// Random.Range with int arguments excludes the upper bound, so the roll is 0..255. The
			// test passes when the rate is greater than the roll, giving rate/256. Example: a rate
			// of 64 passes on rolls 0..63, which is 25%.
			apuRnd = Random.Range(0, WIN_MATER_MAX);

			// 判定場所チェック
			mon.set_text(6, "結果：");
			mon.add_text(apuRnd);
			mon.add_text("/");
			mon.add_text(WIN_MATER_MAX - 1);
			mon.write();

			mon.set_text(6, "判定：");
			if (cmp.mainOfficeBeardRate[energyLevel] > apuRnd)
			{
				mon.add_text("true");
				mon.write();

				// 必殺かけひきを使用する技IDの値
				mon.set_text(4, "使用かけひき技(敵側状況で変わる)：");

				// ret is the table value minus one, so it is a zero-based tactic id.
				// EnemyTacticsUseCheck always rejects 63. BehaviorTactics ends 40 at once without
				// text or effect.
				if (ret == 63)
				{
					mon.add_text("No.64 なし");
				}
				else if (ret == 40)
				{
					mon.add_text("No.41 ウェイト");
				}
				else
				{
					mon.add_text(string.Format("No.{0:0} ", ret + 1));
					mon.add_text(MenuListText.GetText(19, ret - 18 + 1));
				}
				mon.write();

				// 使用できるかチェック
				if (EnemyTacticsUseCheck(ret))
				{
					// デバッグ用モニタをかけひき用に変更
					TradeManager.DebugMonitorEnd();

					// Tactic 40 gets no monitor entry, but its cost is still taken from eMoney on
					// the next line like any other accepted tactic.
					if (ret != 40)
					{
						TradeManager.DebugMonitorSetBeard(false, ret, TradeData.beardTec[ret].cost, TradeManager.eMoney);
					}

					// 使用するので、敵の使用可能な金額から、かけひき技のコスト分差っ引いておく
					TradeManager.eMoney -= TradeData.beardTec[ret].cost;

					Debug.Log("敵行動：かけひき" + ret);

					// かけひき技実行キューに入れる
					AddBehavior(false, BehaviorType.Tactics, ret);
					// At most one action is queued per enemy turn, so a successful main-office
					// tactic skips the ordinary tactic, property and money stages.
					return;
				}
			}
			else
			{
				mon.add_text("false");
				mon.write();
			}
		}
		else
		{
			// ジ・アビスで魔剣委員会の場合は、専用のかけひきテーブルを使う
			if (TradeManager.isAbysss && TradeManager.enemyCompanyId >= 20)
			{
				// Company entry 24 replaces the enemy's own rate and tactic tables only on this
				// non-main-office path. When isAbysss is set and the enemy id is 20 or more, the
				// later test table.id == 25 decides which split applies.
				table = TradeData.company[24];
			}
		}


		mon.set_text(4, "主要、共通かけひき技使用");
		mon.write();

		// 基本かけひき技を使う判定(共通かけひき技と、主要かけひき技どちらかを使うか判定)
		mon.set_text(4, "使用判断(");
		mon.add_text(table.beardRate[energyLevel] - 1);
		mon.add_text("以下でtrue)：");
		mon.write();

		// This is a fresh 0..255 roll. If the main-office attempt above failed, a second,
		// independent chance follows here with table's beardRate.
		apuRnd = Random.Range(0, WIN_MATER_MAX);

		mon.set_text(6, "結果：");
		mon.add_text(apuRnd);
		mon.add_text("/");
		mon.add_text(WIN_MATER_MAX - 1);
		mon.write();

		mon.set_text(6, "判定：");
		if (table.beardRate[energyLevel] > apuRnd)
		{
			mon.add_text("true");
			mon.write();

			mon.set_text(4, "使用かけひき技判定");
			mon.write();

			// ここ、共通技にしようするか、かけひき技にしようするか判定
			int apuRnd2 = Random.Range(0, 10001);

			// apuRnd2 spans 0..10000. Companies below id 20, or a table with id 25, use five
			// buckets: below 5000 picks the level's main tactic, and 5000..7499, 7500..8749,
			// 8750..9374 and 9375 or more pick common tactics 0 to 3. Example: 6200 picks
			// commonBeardTec[0].
			if (TradeManager.enemyCompanyId < 20 || table.id == 25)
			{
				// 魔剣委員会が以外の普通の会社の場合はここ
				mon.set_text(4, "(50%下で主要かけひき(敵側状況で変わる)");
				mon.write();

				mon.set_text(4, "50%以上75%下で共通1");
				mon.write();

				mon.set_text(4, "75%以上87.5%下で共通2");
				mon.write();

				mon.set_text(4, "87.5%以上93.75%下で共通3");
				mon.write();

				mon.set_text(4, "93.75%以上で共通4)：");
				mon.write();

				mon.set_text(6, "結果：");
				mon.add_text(string.Format("{0:0.00}%", apuRnd2 * 0.01f));
				mon.write();

				mon.set_text(6, "判定：");
				// A main tactic is chosen by the current level, while the common tactics do not
				// depend on the level.
				if (apuRnd2 < 5000)
				{
					mon.add_text("主要かけひき、");
					ret = table.mainBeardTec[energyLevel] - 1;
				}
				else if (apuRnd2 < 7500)
				{
					mon.add_text("共通1、");
					ret = table.commonBeardTec[0] - 1;
				}
				else if (apuRnd2 < 8750)
				{
					mon.add_text("共通2、");
					ret = table.commonBeardTec[1] - 1;
				}
				else if (apuRnd2 < 9375)
				{
					mon.add_text("共通3、");
					ret = table.commonBeardTec[2] - 1;
				}
				else
				{
					mon.add_text("共通4、");
					ret = table.commonBeardTec[3] - 1;
				}
			}
			else
			{
				// 23社は確立が変わって、本社の場合も共通がアップ気味
				mon.set_text(4, "45%下で共通1");
				mon.write();

				mon.set_text(4, "45%以上70%下で共通2");
				mon.write();

				mon.set_text(4, "70%以上88%下で共通3");
				mon.write();

				mon.set_text(4, "88%以上で共通4)：");
				mon.write();

				mon.set_text(6, "結果：");
				mon.add_text(string.Format("{0:0.00}%", apuRnd2 * 0.01f));
				mon.write();

				mon.set_text(6, "判定：");
				// This split never picks a main tactic. Cutoffs 4500, 7000 and 8800 split the
				// 10001 values among the four common tactics, so a roll of 8000 picks
				// commonBeardTec[2].
				if (apuRnd2 < 4500)
				{
					mon.add_text("共通1、");
					ret = table.commonBeardTec[0] - 1;
				}
				else if (apuRnd2 < 7000)
				{
					mon.add_text("共通2、");
					ret = table.commonBeardTec[1] - 1;
				}
				else if (apuRnd2 < 8800)
				{
					mon.add_text("共通3、");
					ret = table.commonBeardTec[2] - 1;
				}
				else
				{
					mon.add_text("共通4、");
					ret = table.commonBeardTec[3] - 1;
				}
			}

			if (ret == 63)
			{
				mon.add_text("No.64 なし");
			}
			else if (ret == 40)
			{
				mon.add_text("No.41 ウェイト");
			}
			else
			{
				mon.add_text(string.Format("No.{0:0} ", ret + 1));
				mon.add_text(MenuListText.GetText(19, ret - 18 + 1));
			}
			mon.write();

			// 使用できるかチェック
			if (EnemyTacticsUseCheck(ret))
			{
				// デバッグ用モニタをかけひき用に変更
				TradeManager.DebugMonitorEnd();

				if (ret != 40)
				{
					TradeManager.DebugMonitorSetBeard(false, ret, TradeData.beardTec[ret].cost, TradeManager.eMoney);
				}

				// 使用するので、敵の使用可能な金額から、かけひき技のコスト分差っ引いておく
				TradeManager.eMoney -= TradeData.beardTec[ret].cost;

				Debug.Log("敵行動：かけひき" + ret);

				// かけひき技実行キューに入れる
				AddBehavior(false, BehaviorType.Tactics, ret);
				return;
			}
		}
		else
		{
			mon.add_text("false");
			mon.write();
		}



		///-------------------------------------------
		/// 物件かグループ技を使うか判定
		///-------------------------------------------
		mon.set_text(2, "物件使用処理");
		mon.write();

		// 一時物件を使うか判定
		mon.set_text(4, "使用判定(");
		// This stage always reads the enemy's own table cmp, even when the tactic stage used
		// company entry 24. It is reached only when no tactic was queued.
		mon.add_text(cmp.propertyUseRate[energyLevel] - 1);
		mon.add_text("以下でtrue)：");
		mon.write();

		apuRnd = Random.Range(0, WIN_MATER_MAX);

		mon.set_text(6, "結果：");
		mon.add_text(apuRnd);
		mon.add_text("/");
		mon.add_text(WIN_MATER_MAX - 1);
		mon.write();

		mon.set_text(6, "判定：");
		if (cmp.propertyUseRate[energyLevel] > apuRnd)
		{
			mon.add_text("true");
			mon.write();

			// A second 0..255 roll chooses between a group technique and a single property. A
			// failed group roll goes straight to the property branch.
			mon.set_text(4, "グループ技使用判断(");
			mon.add_text(cmp.groupUseRate[energyLevel] - 1);
			mon.add_text("以下でtrue)：");
			mon.write();

			// グループ技を使うか判定
			apuRnd = Random.Range(0, WIN_MATER_MAX);

			mon.set_text(6, "結果：");
			mon.add_text(apuRnd);
			mon.add_text("/");
			mon.add_text(WIN_MATER_MAX - 1);
			mon.write();

			mon.set_text(6, "判定：");
			if (cmp.groupUseRate[energyLevel] > apuRnd)
			{
				mon.add_text("true");
				mon.write();

				mon.set_text(4, "使用できるグループ技：");
				mon.write();

				// グループ技を使用する判定
				int[] group = TradeManager.GetEmemyCanBeUsedGroupIdTable();

				// An empty list does not return. It writes a note and falls through to the money
				// stage, so the enemy may still pay out cash in this turn.
				if (group.Length > 0)
				{
					for (int i = 0; i < group.Length; i++)
					{
						mon.set_text(6, MenuListText.GetText(17, group[i] + 1));
						mon.write();
					}

					mon.set_text(4, "使用するグループ技選択(ランダムで)：");
					mon.write();

					// Each usable group is equally likely. Random.Range excludes group.Length, so
					// idx always stays inside the array.
					int idx = Random.Range(0, group.Length);
					int groupId = group[idx];
					long gFund = 0;

					mon.set_text(6, "選択：");
					mon.add_text(MenuListText.GetText(17, groupId + 1));
					mon.write();

					// デバッグ用モニタをかけひき用に変更
					TradeManager.DebugMonitorEnd();

					// 表示用データ取得
					int[] propertys = TradeManager.GetGroupTecPropertyTable(false, groupId, true);
					int[] selfs;
					int[] funds;

					// 独立率の判定結果に応じて、グループ資金を取得する
					if (TradeManager.GroupSelfRateAdd(false, groupId, out selfs, out funds) > 1)
					{
						// The group fund is drawn only when GroupSelfRateAdd returns more than 1.
						// Otherwise the Group behavior is still queued with 0, so its text plays
						// but no coins are added.
						gFund = TradeManager.GetGroupFund(false, groupId, true);
					}

					// 表示用のモニタを作る
					TradeManager.DebugMonitorSetGroup(false, groupId, propertys, selfs, funds);

					Debug.Log("敵行動：グループ");

					// 実行する
					AddBehavior(false, BehaviorType.Group, gFund, groupId);
					// The behavior carries the fund in data1 and the group id in data2, which
					// BehaviorGroup shows in its text and monitor.
					return;
				}
				else
				{
					mon.set_text(6, "なし");
					mon.write();
				}
			}
			else
			{
				mon.add_text("false");
				mon.write();

				mon.set_text(4, "使用できる物件：");
				mon.write();

				// 物件を使用する判定
				int[] property = TradeManager.GetEnemyCanBeUsedPropertyIdTable();

				if (property.Length > 0)
				{
					for (int i = 0; i < property.Length; i++)
					{
						mon.set_text(6, MenuListText.GetText(16, property[i] + 1));
						mon.write();
					}

					mon.set_text(4, "使用する物件選択(ランダムで)：");
					mon.write();

					int idx = Random.Range(0, property.Length);
					int propertyId = property[idx];
					long gFund = 0;

					// 独立率の値
					int prevSelfRate = TradeManager.GetPropertySelfRate(false, propertyId);

					mon.set_text(6, "選択：");
					mon.add_text(MenuListText.GetText(16, propertyId + 1));
					mon.write();

					// デバッグ用モニタをかけひき用に変更
					TradeManager.DebugMonitorEnd();

					// 独立率を上げられなかった場合は、物件資金を取得する
					if (!TradeManager.PropertySelfRateAdd(false, propertyId))
					{
						// The self-rate is read before and after PropertySelfRateAdd so the
						// monitor can show the change. The fund is fetched only when that call
						// returns false; a successful rise queues the Fund behavior with 0 and the
						// property id.
						gFund = TradeManager.GetPropertyFund(propertyId);
					}

					// 独立率の値
					int nextSelfRate = TradeManager.GetPropertySelfRate(false, propertyId);

					// 表示用モニタを作る
					TradeManager.DebugMonitorSetFund(false, prevSelfRate, nextSelfRate, propertyId);

					Debug.Log("敵行動：物件");

					// 実行する
					AddBehavior(false, BehaviorType.Fund, gFund, propertyId);

					return;
				}
				else
				{
					mon.set_text(6, "なし");
					mon.write();
				}
			}
		}
		else
		{
			mon.add_text("false");
			mon.write();
		}



		///-------------------------------------------
		/// 待機判定(資金から出す判定)
		///-------------------------------------------
		mon.set_text(2, "資金から出す処理");
		mon.write();


		mon.set_text(4, "資金が1オーラムでもあるか判定：");
		mon.write();
		mon.set_text("現在資金：");
		mon.add_text(TradeManager.eMoney.ToString());
		mon.write();

		mon.set_text(6, "判定：");
		if (TradeManager.eMoney <= 0)
		{
			mon.add_text("false");
			mon.write();
			// With no cash the turn ends without action. Because the wait counter was reloaded
			// earlier, the enemy waits a full m_enemyWaitTime before trying again.
			return;
		}
		else
		{
			mon.add_text("true");
			mon.write();
		}


		mon.set_text(4, "セリ値金額差(プレイヤー - エネミー)：");
		long handBid = TradeManager.eMoney;
		// hit is the player's bid minus the enemy's, so a positive value is how far the enemy
		// trails.
		long hit = m_playerBidValue - m_enemyBidValue;
		mon.add_text(hit.ToString());
		mon.write();

		mon.set_text(4, "追加レベル算出：");
		mon.write();

		mon.set_text(6, "計算(追加レベルrom(他社一覧の追加レベル) * (128 + 乱数(0～128) * 変動(他社一覧の変動) >> 7) >> 7)：");

		// 追加レベル
		int level = (cmp.addLevel * (128 + (Random.Range(0, 129) * cmp.fluctuation) >> 7)) >> 7;

		// Shift binds looser than addition, so the expression is (addLevel * ((128 + roll *
		// fluctuation) >> 7)) >> 7, with the roll in 0..128. Example: addLevel 2560, fluctuation 2
		// and roll 100 give (128 + 200) >> 7 = 2, then 5120 >> 7 = 40.
		mon.add_text(level);
		mon.write();

		// The level is clamped to 1..255 and published to TradeManager.eAddLevel, then used below
		// as a fraction out of 256 of the cash to pay.
		if (level > 255)
		{
			level = 255;
		}
		else if (level < 1)
		{
			level = 1;
		}

		mon.set_text(6, "255 >= 追加レベル >= 1：");
		mon.add_text(level);
		mon.write();

		TradeManager.eAddLevel = level;





		long val = 0;


		mon.set_text(4, "出金額の計算：");
		mon.write();

		// Three cases set the payout. If the enemy leads (hit < 0), it pays level/256 of its cash:
		// 100,000 at level 64 gives 25,000. If it trails by more than its cash, it pays
		// everything. Otherwise it covers the gap plus level/256 of the rest: cash 100,000, gap
		// 20,000 and level 64 give (80,000 * 64 >> 8) + 20,000 = 40,000.
		mon.set_text(6, "セリ値差額が0より下か(計算式が変わる)：");
		if (hit < 0)
		{
			mon.add_text("true");
			mon.write();

			mon.set_text(6, "計算(現在資金 * 追加レベル >> 8)：");
			val = (handBid * level) >> 8;
			mon.add_text(val.ToString());
			mon.write();
		}
		else
		{
			mon.add_text("false");
			mon.write();

			mon.set_text(6, "現在資金がセリ値差額より下か(計算式が変わる)：");
			if (handBid < hit)
			{
				mon.add_text("true");
				mon.write();

				mon.set_text(6, "計算(出金額 = 現在資金)：");
				mon.add_text(handBid.ToString());
				mon.write();

				val = (handBid);
			}
			else
			{
				mon.add_text("false");
				mon.write();

				mon.set_text(6, "計算((現在資金 - セリ値差額) * 追加レベル >> 8) + セリ値差額)：");
				val = (((handBid - hit) * level) >> 8) + hit;
				mon.add_text(val.ToString());
				mon.write();
			}
		}


		mon.set_text(6, "現在資金 >= 出金額 >= 0：");
		// The clamp keeps the payout within 0..cash, whichever branch produced it.
		if (val > handBid)
		{
			val = handBid;
		}
		else if (val < 0)
		{
			val = 0;
		}
		mon.add_text(val.ToString());
		mon.write();

		// ログ表示
		TradeManager.DebugMonitorEnd();


		// A payout of 0 queues nothing. This happens when cash times level is below 256 in the
		// leading case, so that turn passes silently.
		if (val > 0)
		{
			TradeManager.DebugMonitorSetSelf(false, handBid, val);

			// 待機
			TradeManager.eMoney = handBid - val;

			Debug.Log("敵行動：資金");

			// Cash is taken from eMoney now, but the enemy tower grows only when BehaviorMoney
			// reaches its head of the queue. data2 stays -1, so that routine logs it as a self
			// payment.
			AddBehavior(false, BehaviorType.Fund, val);
		}
	}


	/// <summary>
	/// かけひき技が使えるか判定
	/// ゲーム本編で増えるようなことがあったら、ここに追加していってほしい
	/// </summary>
	bool EnemyTacticsUseCheck(int tacticsId)
	{
		// かけひき失敗
		if (tacticsId == 63)
		{
			// Id 63 is rejected before anything is written to the monitor, so a table entry of 64
			// always means no tactic this turn.
			return false;
		}


		TradeManager.DebugMonitor mon = TradeManager.m_playMonitor;

		mon.set_text(4, "選択されたかけひき技が使用できるかチェック処理");
		mon.write();

		// かけひき技データ
		TradeBeardTec data = TradeData.beardTec[tacticsId];


		mon.set_text(6, "費用判定：");
		mon.write();

		mon.set_text(8, "現在資金：");
		mon.add_text(TradeManager.eMoney.ToString());
		mon.write();

		mon.set_text(8, "必要資金：");
		mon.add_text(data.cost.ToString());
		mon.write();

		mon.set_text(8, "判定：");

		// Cost is checked against the enemy's remaining cash only. The caller subtracts the cost
		// after all checks pass.
		if (TradeManager.eMoney < data.cost)
		{
			mon.add_text("false");
			mon.write();
			return false;
		}
		else
		{
			mon.add_text("true");
			mon.write();
		}


		mon.set_text(6, "使用制限判定：");
		mon.write();

		// restrictionOnUse 0 allows any time, 1 only daytime, 2 only night, and 3 daytime with a
		// 50% roll. Any other value passes this stage without a note.
		mon.set_text(8, "使用制限：");
		// 使用制限が無い技の場合
		if (data.restrictionOnUse == 0)
		{
			mon.add_text("なし");
			mon.write();
		}

		// お昼のみ使用できる場合
		if (data.restrictionOnUse == 1)
		{
			mon.add_text("お昼のみ使用");
			mon.write();

			mon.set_text(8, "現在時間：" + (m_isNight ? "夜" : "昼"));
			mon.write();

			mon.set_text(8, "判定：");
			if (m_isNight)
			{
				mon.add_text("false");
				mon.write();
				return false;
			}
			else
			{
				mon.add_text("true");
				mon.write();
			}
		}

		// 夜のみ使用できる場合
		if (data.restrictionOnUse == 2)
		{
			mon.add_text("夜のみ使用");
			mon.write();

			mon.set_text(8, "現在時間：" + (m_isNight ? "夜" : "昼"));
			mon.write();

			mon.set_text(8, "判定：");
			if (!m_isNight)
			{
				mon.add_text("false");
				mon.write();
				return false;
			}
			else
			{
				mon.add_text("true");
				mon.write();
			}
		}

		// お昼50％の判定
		if (data.restrictionOnUse == 3)
		{
			mon.add_text("お昼に50％使用");
			mon.write();

			mon.set_text(8, "現在時間：" + (m_isNight ? "夜" : "昼"));
			mon.write();

			// The 0..1 roll is taken even at night, but at night the test fails whatever it shows.
			int apu = Random.Range(0, 2);

			mon.set_text(8, "乱数指定(0でtrue,1でfalse)：");
			mon.add_text(apu);
			mon.write();

			mon.set_text(8, "判定：");
			if (m_isNight || (apu != 0))
			{
				mon.add_text("false");
				mon.write();
				return false;
			}
			else
			{
				mon.add_text("true");
				mon.write();
			}
		}


		mon.set_text(6, "重複判定(している場合はfalseがかえる)：");
		mon.write();

		mon.set_text(8, "判定要否：");
		// 重複時NGの判定が必要な場合
		if (data.unableToOverlapFlag)
		{
			mon.add_text("必要");
			mon.write();

			mon.set_text(8, "判定：");
			// Only the enemy's own usage count is checked here, and only for tactics flagged as
			// non-overlapping. BehaviorTactics repeats this test when the tactic actually runs.
			if (m_enemyTacticsUsedTable[tacticsId] > 0)
			{
				mon.add_text("false");
				mon.write();
				return false;
			}
			else
			{
				mon.add_text("true");
				mon.write();
			}
		}
		else
		{
			mon.add_text("不要");
			mon.write();
		}


		// A tactic the enemy already has parked for the next day cannot be chosen again until
		// BehaviorNextDay releases it. Player entries in the same list are ignored.
		bool flg = false;
		for (int i = 0; i < m_nextDayTacticsList.Count; i++)
		{
			if (!m_nextDayTacticsList[i].isPlayer)
			{
				if (m_nextDayTacticsList[i].data1 == tacticsId)
				{
					flg = true;
					break;
				}

			}
		}

		mon.set_text(6, "使用中判断(使用中の場合はfalseがかえる)：");
		mon.write();

		mon.set_text(8, "判定：");

		if (flg)
		{
			mon.add_text("false");
			mon.write();
			return false;
		}
		else
		{

			mon.add_text("true");
			mon.write();
		}




		return true;
	}


	/// <summary>
	/// 勝敗の判定
	/// 最終局面位置が、256を超えているか判定する
	/// </summary>
	void WinLoseCheck()
	{
		// 桁デバッグの時は、勝ちにしてしまう
		if (TradeManager.DEBUG_TRADE_WIN)
		{
			// This debug flag forces a player win on the first Main frame by pinning the gauge at
			// the winning end.
			m_winMater = 256;
		}

		// 最終局面が勝ち負けが決まったなら、発表のステートへ移動する
		if (m_winMater >= 256.0f || m_winMater <= -256.0f)
		{
			// BGM停止
			SoundManager.StopBGM();

			// メニュー停止
			m_menuMain.CommandMode(false);

			// Reaching either end exactly counts, since GaugeUpdate and the effects clamp to ±256.
			// Command mode is closed so no new menu opens. From the next frame MainUpdate no
			// longer runs, so anything still queued stops where it is.
			m_state = State.WinLoseJudge;
		}
	}


	/// <summary>
	/// 70万の獲得アニメーション
	/// </summary>
	void FastMoney()
	{
		// 背景の更新
		m_bg.Update();

		// コインの更新
		CoinUpdate();

		// コインの描画
		CoinDraw();

		// アニメーション処理の終了判定
		if (m_moneyTowerPlayer.IsEndAnimetion() && m_moneyTowerEnemy.IsEndAnimetion())
		{
			// GaugeAccele runs once here so the opening stake already pushes the gauge on the
			// first Main frame. Example: an enemy stake of 700,000 against a market of 1,000,000
			// on date 0 adds -0.266 to the acceleration.
			m_state = State.Main;
			GaugeAccele();
		}
	}


	/// <summary>
	/// メインのかけひき処理
	/// </summary>
	void MainUpdate()
	{
		// 初期化が完了したか
		if (!m_menuMain.IsInitialize())
		{
			// Nothing, not even the background, updates until the main menu reports that it is
			// initialized.
			return;
		}

		// 背景の更新
		m_bg.Update();

		// ポーズ中の場合、終了
		if (!m_menuMain.IsPause())
		{
			// コインの更新
			CoinUpdate();
		}

		// コインの外観描画
		CoinDraw();

		// ポーズ中の場合、終了
		if (m_menuMain.IsPause())
		{
			// While paused, the coins keep drawing but their values, the queue, input, AI, day
			// clock and gauge all hold still.
			return;
		}

		// 行動処理
		FuncBehavior();

		// プレイヤー入力
		PlayerCommandUpdate();

		// ソフトウェアリセットメニューが動いていない限りは、更新していく
		if (!GameCore.m_isResetDialog)
		{
			// The queue advances before player input, so a register flag cleared this frame lets
			// command mode reopen at once. While the reset dialog is open the AI, day clock and
			// gauge stop, but queued behaviors and player input keep running. The win check still
			// follows.
			EnemyAI();
			DateUpdate();
			GaugeUpdate();
		}

		// 勝負判定
		WinLoseCheck();
	}


	/// <summary>
	/// 行動処理中の処理
	/// </summary>
	void FuncBehavior()
	{
		// 何かしらのアクションを、プレイヤーかエネミーどちらで実行しているか
		if (m_behaviorList.Count > 0)
		{
			// Only the head entry is stepped each frame. A second action waits until the first
			// removes itself, even when the two come from different sides.
			switch (m_behaviorList[0].type)
			{
				// 資金の獲得、資金を出す
				case BehaviorType.Fund:
				case BehaviorType.Self:
					BehaviorMoney();
					break;

				// グループ技からの獲得
				case BehaviorType.GroupLearn:
					BehaviorGroupLearn();
					break;

				// グループ技
				case BehaviorType.Group:
					BehaviorGroup();
					break;

				// かけひき技
				case BehaviorType.Tactics:
					BehaviorTactics();
					break;

				// 提携リーダー技
				case BehaviorType.Alliance:
					BehaviorAliance();
					break;

				// 次の日になる
				case BehaviorType.NextDay:
					BehaviorNextDay();
					break;

				default:
					break;
			}

			// 本編で、2つ以上同時に起こった時の初期化
			if (m_behaviorList.Count == 0)
			{
				// When the last entry has just been removed, the date text is restored in place of
				// the action messages.
				m_menuMain.SetDateText(TradeManager.date);
			}
		}
	}


	/// <summary>
	/// 資金の獲得処理
	/// </summary>
	void BehaviorMoney()
	{
		// Step 0 adds the amount and shows the text once. Step 1 waits for the tower animation.
		// Step 2 waits TEXT_DRAW_TIME more frames before releasing the side.
		Behavior bvr = m_behaviorList[0];

		switch (bvr.proc)
		{
			// メッセージの設定
			case 0:
				// data2 of 0 or more means the money came from that property, and the fund log is
				// used. The default -1 means own cash, and the self log is used.
				long gFund = bvr.data1;

				if (bvr.isPlayer)
				{
					m_moneyTowerPlayer.AddMoney(gFund);
					m_menuMain.SetPlayerText(0, gFund);
				}
				else
				{
					m_moneyTowerEnemy.AddMoney(gFund);
					m_menuMain.SetEnemyText(0, gFund);
				}


				// デバッグモニター処理
				if (bvr.data2 >= 0)
				{
					TradeManager.DebugMonitorBehaviorFund(bvr.isPlayer, gFund, bvr.data2);
				}
				else
				{
					TradeManager.DebugMonitorBehaviorSelf(bvr.isPlayer, gFund);
				}


				bvr.proc++;
				break;

			// コインアニメーションが完了したか判定
			case 1:
				if (bvr.isPlayer)
				{
					if (m_moneyTowerPlayer.IsEndAnimetion())
					{
						// The bid value is taken from the tower only after its animation ends.
						// Then GaugeAccele recomputes the acceleration from the new totals, so the
						// gauge responds only once the coins settle.
						m_playerBidValue = m_moneyTowerPlayer.GetMoney();
						bvr.proc++;


						// 質実を計算
						GaugeAccele();
					}
				}
				else
				{
					if (m_moneyTowerEnemy.IsEndAnimetion())
					{
						m_enemyBidValue = m_moneyTowerEnemy.GetMoney();
						bvr.proc++;


						// 質実を計算
						GaugeAccele();
					}
				}
				break;

			// 行動終了
			case 2:
				// After 20 more frames the side's register flag is cleared so its wait can end,
				// and the entry is removed. The return skips the write-back, because index 0 may
				// already hold the next entry.
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					if (bvr.isPlayer)
					{
						m_playerBehaviorRegister = false;
					}
					else
					{
						m_enemyBehaviorRegister = false;
					}
					m_behaviorList.Remove(m_behaviorList[0]);
					return;
				}
				break;
		}
		// The updated copy is stored back; steps 0 and 1 depend on this to advance.
		m_behaviorList[0] = bvr;
	}


	/// <summary>
	/// グループ技からの獲得
	/// </summary>
	void BehaviorGroupLearn()
	{
		// This follows the BehaviorMoney steps with a text pause in front. Step 0 shows text 1
		// with the group id, step 1 waits 20 frames, step 2 adds data1, step 3 waits for the
		// coins, and step 4 waits 20 frames and releases the side.
		Behavior bvr = m_behaviorList[0];

		switch (bvr.proc)
		{
			// 資金を3秒間表示
			case 0:
			{
				// SE再生処理
				SoundManager.PlaySE(Sound.getSeName(2, 123));

				if (bvr.isPlayer)
				{
					m_menuMain.SetPlayerText(1, bvr.data2);
				}
				else
				{
					m_menuMain.SetEnemyText(1, bvr.data2);
				}


				// モニタ処理
				TradeManager.DebugMonitorBehaviorLearnGroup(bvr.isPlayer, bvr.data1, bvr.data2);

				bvr.proc++;
			}
			break;

			// テキスト表示の待機
			case 1:
			{
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					bvr.count = 0;
					bvr.proc++;
					// count is reset so step 4 gets a fresh 20-frame wait. The goto adds the money
					// on the same frame the pause ends instead of one frame later.
					goto case 2;
				}
			}
			break;

			// 獲得資金を加算する
			case 2:
			{
				long gFund = bvr.data1;

				if (bvr.isPlayer)
				{
					m_moneyTowerPlayer.AddMoney(gFund);
					m_menuMain.SetPlayerText(0, bvr.data1);
				}
				else
				{
					m_moneyTowerEnemy.AddMoney(gFund);
					m_menuMain.SetEnemyText(0, bvr.data1);
				}

				bvr.proc++;
			}
			break;

			// コインアニメーションが完了したか判定
			case 3:
				if (bvr.isPlayer)
				{
					if (m_moneyTowerPlayer.IsEndAnimetion())
					{
						m_playerBidValue = m_moneyTowerPlayer.GetMoney();
						bvr.proc++;


						// 質実を計算
						GaugeAccele();
					}
				}
				else
				{
					if (m_moneyTowerEnemy.IsEndAnimetion())
					{
						m_enemyBidValue = m_moneyTowerEnemy.GetMoney();
						bvr.proc++;

						// 質実を計算
						GaugeAccele();
					}
				}
				break;

			// 行動終了
			case 4:
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					if (bvr.isPlayer)
					{
						m_playerBehaviorRegister = false;
					}
					else
					{
						m_enemyBehaviorRegister = false;
					}
					m_behaviorList.Remove(m_behaviorList[0]);
					return;
				}
				break;
		}
		m_behaviorList[0] = bvr;
	}


	/// <summary>
	/// グループ技の取得
	/// </summary>
	void BehaviorGroup()
	{
		// This uses the same five steps as BehaviorGroupLearn but shows text 2. A group action
		// queued by EnemyAI may carry a fund of 0, in which case only the text and animation run.
		Behavior bvr = m_behaviorList[0];

		switch (bvr.proc)
		{
			// 資金を3秒間表示
			case 0:
				if (bvr.isPlayer)
				{
					m_menuMain.SetPlayerText(2, bvr.data2);
				}
				else
				{
					m_menuMain.SetEnemyText(2, bvr.data2);
				}

				// モニタ処理
				TradeManager.DebugMonitorBehaviorGroup(bvr.isPlayer, bvr.data1, bvr.data2);

				bvr.proc++;
				break;

			// テキスト表示の待機
			case 1:
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					bvr.count = 0;
					bvr.proc++;
					goto case 2;
				}
				break;

			// 獲得資金を加算
			case 2:
				{
					long gFund = bvr.data1;

					if (bvr.isPlayer)
					{
						m_moneyTowerPlayer.AddMoney(gFund);
						m_menuMain.SetPlayerText(0, bvr.data1);
					}
					else
					{
						m_moneyTowerEnemy.AddMoney(gFund);
						m_menuMain.SetEnemyText(0, bvr.data1);
					}

					bvr.proc++;
				}
				break;

			// コインアニメーションが完了したか判定
			case 3:
				if (bvr.isPlayer)
				{
					if (m_moneyTowerPlayer.IsEndAnimetion())
					{
						m_playerBidValue = m_moneyTowerPlayer.GetMoney();
						bvr.proc++;


						// 質実を計算
						GaugeAccele();
					}
				}
				else
				{
					if (m_moneyTowerEnemy.IsEndAnimetion())
					{
						m_enemyBidValue = m_moneyTowerEnemy.GetMoney();
						bvr.proc++;


						// 質実を計算
						GaugeAccele();
					}
				}
				break;

			// 行動終了
			case 4:
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					if (bvr.isPlayer)
					{
						m_playerBehaviorRegister = false;
					}
					else
					{
						m_enemyBehaviorRegister = false;
					}
					m_behaviorList.Remove(m_behaviorList[0]);
					return;
				}
				break;
		}
		m_behaviorList[0] = bvr;
	}


	/// <summary>
	/// かけひきの技を使用した時の処理
	/// </summary>
	void BehaviorTactics()
	{
		// Step 0 shows the tactic name. Step 1 pauses. Step 2 checks the selected property. Step 3
		// parks next-day tactics or checks overlap. Step 4 or 6 shows a failure, and step 5
		// applies the effect. Step 7 pauses and step 8 releases the side. The gotos let several
		// steps run in one frame.
		Behavior bvr = m_behaviorList[0];

		switch (bvr.proc)
		{
			// かけひきの技のテキストを表示
			case 0:
				// Tactic 40 jumps straight to the release step. It shows no text and applies no
				// effect, and its usage count never rises.
				if (bvr.data1 == 40)
				{
					// かけひきウェイトの場合は何もしない
					bvr.proc = 8;
					goto case 8;
				}

				if (bvr.isPlayer)
				{
					m_menuMain.SetPlayerText(3, bvr.data1);
				}
				else
				{
					m_menuMain.SetEnemyText(3, bvr.data1);
				}

				bvr.proc++;
				break;


			// テキスト表示の待機
			case 1:
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					bvr.count = 0;
					bvr.proc++;
					goto case 2;
				}
				break;


			// かけひき技が使用可能かチェック
			case 2:
				// No.5、No.23の技は、物件の使用不可判定をしない
				if (bvr.data1 == 4 || bvr.data1 == 22)
				{
					// Tactics 4 and 22 skip the property test here. EffectTactics for id 4, which
					// id 22 forwards to, makes its own disable check and can fail after a sign
					// roll.
					bvr.proc = 3;
					goto case 3;
				}

				// かけひき技、使用不可技取得
				int weak = TradeData.property[TradeManager.selectPropertyId].disabledWeakContext - 1;

				// 使用不可作の物件＆仕様できないかけひき技
				if (MenuManager.IsDisableTactics(weak, (int)bvr.data1))
				{
					// IsDisableTactics receives the selected property's disabledWeakContext minus
					// one and the tactic id. A blocked tactic shows the failure text and never
					// reaches its effect.
					bvr.proc = 4;
					goto case 4;
				}

				if ((bvr.data1 == 13) &&									// 値切り泥棒
					TradeManager.enemyCompanyId >= 20)						// 魔剣委員会の場合
				{
					// Tactic 13 is blocked whenever the enemy company id is 20 or more, whichever
					// side used it.
					bvr.proc = 4;
					goto case 4;
				}

				bvr.proc = 3;
				goto case 3;


			// かけひきの特殊処理か否か判定
			case 3:
			{
				TradeBeardTec data = TradeData.beardTec[bvr.data1];

				// No.45、No.47など、次の日になったら効果がでるやつ
				if (data.activationTiming == 2 || data.activationTiming == 4)
				{
					// 同じプレイヤー、かけひきちIDの行動が次の日データに入っているか
					// 例えば4日めに、プレイヤーが「価格なんとか」、5日目に「景気なんとか」を入れようとした場合、
					// 景気なんとかは1つしか入らない
					for (int i = 0; i < m_nextDayTacticsList.Count; i++)
					{
						// Timing 2 and 4 tactics do not act now. If the same side already has the
						// same id waiting, this use fails with step 6. Otherwise the copy, with
						// proc still 3, is parked in the next-day list and this entry ends at
						// once.
						if (m_nextDayTacticsList[i].isPlayer == bvr.isPlayer)
						{
							if (m_nextDayTacticsList[i].data1 == bvr.data1)
							{
								bvr.proc = 6;
								goto case 6;
							}
						}
					}


					// The parked copy keeps the count of 0 set in step 1. BehaviorNextDay later
					// re-queues it with proc 5, so it runs its effect and then a full 20-frame
					// pause.
					m_nextDayTacticsList.Add(bvr);
					bvr.proc = 8;
					goto case 8;
				}

				// 併用不可チェック
				if (data.unableToOverlapFlag)
				{
					// A non-overlapping tactic fails once the using side's count for that id is
					// above zero. Tactics 6 and 7 can lower these counts for the opposite side.
					if (bvr.isPlayer)
					{
						if (m_playerTacticsUsedTable[bvr.data1] > 0)
						{
							bvr.proc = 6;
							goto case 6;
						}
					}
					else
					{
						if (m_enemyTacticsUsedTable[bvr.data1] > 0)
						{
							bvr.proc = 6;
							goto case 6;
						}
					}
				}

				// エフェクト処理に移動
				bvr.proc = 5;
				goto case 5;
			}

			// 使用不可
			case 4:
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 125));

				// テキスト表示
				if (bvr.isPlayer)
				{
					m_menuMain.SetPlayerText(9, bvr.data1);
				}
				else
				{
					// The enemy's failure text receives data1 - 18 as its index, while the
					// player's receives data1 as is.
					m_menuMain.SetEnemyText(9, bvr.data1 - 18);
				}

				// モニタ表示
				TradeManager.DebugMonitorFailBeard(bvr.isPlayer, (int)bvr.data1);

				// エフェクト無し
				bvr.proc = 7;
				break;

			// エフェクト
			case 5:
				// エフェクト処理
				EffectTactics((int)bvr.data1, bvr.isPlayer);

				// 使用済みカウントを増やす
				if (bvr.isPlayer)
				{
					// The count rises only after the effect has run. A tactic that fails in step 4
					// or 6 is not counted.
					m_playerTacticsUsedTable[bvr.data1]++;
				}
				else
				{
					m_enemyTacticsUsedTable[bvr.data1]++;
				}

				// No.37の場合は、表示待ちをせずに終わり
				if (bvr.data1 == 36)
				{
					// Tactic 36 skips the text pause because its effect has already appended an
					// enemy Fund behavior. That behavior runs after this entry is removed on the
					// next frame.
					bvr.proc = 8;
					break;
				}

				// 次へ
				bvr.proc = 7;
				break;

			// 使用不可
			case 6:
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 125));

				// テキスト表示
				if (bvr.isPlayer)
				{
					m_menuMain.SetPlayerText(7, 0);
				}
				else
				{
					m_menuMain.SetEnemyText(7, 0);
				}

				// モニタ表示
				TradeManager.DebugMonitorFailBeard(bvr.isPlayer, (int)bvr.data1);

				// エフェクト無し
				bvr.proc = 7;
				break;

			// エフェクト無し
			case 7:
				// 次へ
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					bvr.proc++;
					// The goto releases the side and removes the entry on the same frame the pause
					// ends.
					goto case 8;
				}
				break;

			// 終了
			case 8:
				if (bvr.isPlayer)
				{
					m_playerBehaviorRegister = false;
				}
				else
				{
					m_enemyBehaviorRegister = false;
				}
				// The side's register flag is cleared without checking for other entries from that
				// side still in the queue. The return skips the write-back because the head has
				// changed.
				m_behaviorList.Remove(m_behaviorList[0]);
				return;
		}

		m_behaviorList[0] = bvr;
	}


	/// <summary>
	/// 提携リーダーの動作
	/// </summary>
	void BehaviorAliance()
	{
		// There are three steps as in BehaviorMoney, but with text 4 and the alliance log.
		// PlayerCommandUpdate queues it with GetAllianceFunds(true). Tactic 36 gives the enemy its
		// alliance money as a plain Fund instead.
		Behavior bvr = m_behaviorList[0];

		switch (bvr.proc)
		{
			// 資金を3秒間表示
			case 0:
				long gFund = bvr.data1;

				if (bvr.isPlayer)
				{
					m_moneyTowerPlayer.AddMoney(gFund);
					m_menuMain.SetPlayerText(4, gFund);
				}
				else
				{
					m_moneyTowerEnemy.AddMoney(gFund);
					m_menuMain.SetEnemyText(4, gFund);
				}


				// デバッグ用モニタ
				TradeManager.DebugMonitorBehaviorAlliance(bvr.isPlayer, gFund);

				bvr.proc++;
				break;

			// コインアニメーションが完了したか判定
			case 1:
				if (bvr.isPlayer)
				{
					if (m_moneyTowerPlayer.IsEndAnimetion())
					{
						m_playerBidValue = m_moneyTowerPlayer.GetMoney();
						bvr.proc++;


						// 質実を計算
						GaugeAccele();
					}
				}
				else
				{
					if (m_moneyTowerEnemy.IsEndAnimetion())
					{
						m_enemyBidValue = m_moneyTowerEnemy.GetMoney();
						bvr.proc++;


						// 質実を計算
						GaugeAccele();
					}
				}
				break;

			// 行動終了
			case 2:
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					if (bvr.isPlayer)
					{
						m_playerBehaviorRegister = false;
					}
					else
					{
						m_enemyBehaviorRegister = false;
					}
					m_behaviorList.Remove(m_behaviorList[0]);
					return;
				}
				break;
		}
		m_behaviorList[0] = bvr;
	}


	/// <summary>
	/// 次の日になった時の処理
	/// </summary>
	void BehaviorNextDay()
	{
		Behavior bvr = m_behaviorList[0];

		switch (bvr.proc)
		{
			// お昼になりました
			case 0:
				// Step 0 shows the day-change message once. Step 1 waits TEXT_DRAW_TIME frames
				// before advancing the date.
				m_menuMain.NextDayText();
				bvr.proc++;
				break;

			// 日数を後ろに足す
			case 1:
				int date = TradeManager.date;
				// date is read fresh each frame but written only when the wait ends. It rises by
				// one up to a cap of 999, and daytime is restored.
				if (++bvr.count > TEXT_DRAW_TIME)
				{
					// 次の日に
					if (++date > 999)
					{
						date = 999;
					}
					TradeManager.date = date;

					// お昼に変更する
					m_isNight = false;

					// デバッグ用のモニタ
					TradeManager.DebugMonitorDate(date + 1);
					TradeManager.m_playMonitor.set_col(Color.white, new Color(0.1f, 0.5f, 0.2f, 0.6f));
					TradeManager.m_playMonitor.write("お昼になりました");
					TradeManager.m_playMonitor.color_reset();

					// 敵の情報を更新
					TradeManager.DebugCreateEnemyInfo();



					// The entry is removed and the day clock released before the parked tactics
					// are appended. Released tactics therefore queue behind whatever is already
					// waiting.
					m_behaviorList.Remove(m_behaviorList[0]);
					m_dateBehaviorRegister = false;


					// さらに次の日に持ち越すかけひき技のリスト
					List<Behavior> list = new List<Behavior>();


					for (int i = 0; i < m_nextDayTacticsList.Count; i++)
					{
						// Timing 4 tactics are kept for another day when Random.Range(0, 3) is not
						// 0, so each day they fire with a 1 in 3 chance. Timing 2 tactics always
						// fire on the first new day. Fired copies re-enter with proc 5, which
						// skips the text, property and overlap steps.
						Behavior nbv = m_nextDayTacticsList[i];
						TradeBeardTec data = TradeData.beardTec[nbv.data1];

						// 翌日開始で、トータムを使った場合は、次の日に戻る
						if (data.activationTiming == 4 && (Random.Range(0, 3) != 0))
						{
							list.Add(nbv);
						}
						else
						{
							// かけひき技を実行する
							nbv.proc = 5;

							m_behaviorList.Add(nbv);
						}
					}

					// 翌日だったかけひき技を空っぽにする
					m_nextDayTacticsList.Clear();

					// もしも、アイテムを使って、次の日扱いになった場合は、次の日のかけひき技に登録しなおす
					m_nextDayTacticsList = list;
					// The carried-over list replaces the old one. The return skips the write-back
					// because the NextDay entry is no longer at index 0.
					return;
				}
				break;
		}
		m_behaviorList[0] = bvr;
	}


	/// <summary>
	/// プレイヤーコマンド入力
	/// </summary>
	void PlayerCommandUpdate()
	{
		// コマンドモードの場合、各ウィンドウへ移動
		if (m_menuMain.IsCommandMode())
		{
			// Selection 0 to 3 opens a submenu and switches state. From then until that state
			// returns to Main, MainUpdate is not called, so the queue, AI, day clock and gauge all
			// wait.
			if (m_menuMain.IsSelect())
			{
				switch (m_menuMain.GetSelectIdx())
				{
					// 資金設定は、資金設定ウィンドウに移動
					case 0:
						// The submenu state fetches this menu on its first frame and polls it from
						// the next one.
						m_menuManager.NextMenu(MENU_ID.ACQUISITION_FUND, false);
						m_state = State.Fund;
						break;

					// グループ技からの獲得は、グループ名選択からスタート
					case 1:
						m_menuManager.NextMenu(MENU_ID.ACQUISITION_FUND_GROUP, false);
						m_state = State.GroupWazaSelect;
						break;

					// かけひき処理は、かけひき技選択からスタート
					case 2:
						m_menuManager.NextMenu(MENU_ID.ACQUISITION_TACTICS, false);
						m_state = State.Tactics;
						break;

					// 資金から出す処理
					case 3:
						m_menuManager.NextMenu(MENU_ID.ACQUISITION_SELF, false);
						m_state = State.Self;
						break;

					// 提携リーダー技
					case 4:
						// The alliance needs no submenu. Command mode is closed and the behavior
						// is queued at once, which also reloads the player's wait.
						m_menuMain.CommandMode(false);
						long gFund = TradeManager.GetAllianceFunds(true);

						// デバッグ用モニタ
						TradeManager.DebugMonitorSetAlliance(true, gFund);

						AddBehavior(true, BehaviorType.Alliance, gFund);
						break;
				}
			}
			else if (m_menuMain.IsGiveUp())
			{
				m_menuMain.GiveUp();
				m_state = State.GiveUp;
			}
		}

		// 各ウィンドウをキャンセルして戻ってきた後の再度コマンド入力可能状態
		if (!m_menuMain.IsCommandMode())
		{
			// With command mode closed, the counter runs down each frame. Command mode reopens
			// only once the counter is below zero and no player behavior is in progress.
			// AddBehavior reloads it to m_playerWaitTime, 70 by default, so command mode reopens
			// that many frames after the last player action unless the behavior takes longer. A
			// cancelled submenu with an expired counter reopens at once.
			if (--m_playerWait < 0 && !m_playerBehaviorRegister)
			{
				m_playerWait = 0;
				m_menuMain.CommandMode(true);
			}
		}
	}


	/// <summary>
	/// 次の日判定
	/// バトルの間、1つずつ日にちがずれる
	/// 翌日判定が行動中の時は、日付を数えない
	/// </summary>
	void DateUpdate()
	{
		if (TradeManager.DEBUG_DATE_STOP)
		{
			return;
		}

		// The day clock stops while a NextDay behavior is queued, so the day-change message never
		// overlaps the next day's count.
		if (m_dateBehaviorRegister)
		{
			return;
		}

		m_dateCount++;

		// Night begins once the frame count reaches 250 during the day and lasts until
		// BehaviorNextDay sets daytime again.
		if (!m_isNight && m_dateCount >= 250)
		{
			m_isNight = true;

			// デバッグ用のモニタ
			TradeManager.m_playMonitor.set_col(Color.white, new Color(0.1f, 0.5f, 0.2f, 0.6f));
			TradeManager.m_playMonitor.write("夜になりました");
			TradeManager.m_playMonitor.color_reset();
		}

		// The count must exceed NEXR_DAY_COUNT, so the day changes on the 501st counted frame. The
		// counter then restarts at 0 while the clock is held.
		if (m_dateCount > NEXR_DAY_COUNT)
		{
			m_dateCount = 0;
			AddBehavior(true, BehaviorType.NextDay, 0);
		}
	}


	/// <summary>
	/// 加速度の設定
	/// </summary>
	void GaugeAccele()
	{
		// かけひきが開始する毎に更新する
		float add = 0.0f;

		// 加速度の設定
		if (m_playerBidValue >= m_enemyBidValue)
		{
			// add is the leading bid divided by the market price; scaling both by 0.01 keeps the
			// ratio. Ties go to the player, so two empty bids give 0. Example: the enemy leads
			// with 700,000 against 1,000,000 on date 5, so add is -0.7 and the acceleration
			// changes by -0.7 * 1.5 * 0.38 = -0.399. Calls add up while the same side leads.
			add = (m_playerBidValue * 0.01f) / (m_marPrice * 0.01f);

			// マイナスする時に、速度、加速度の軌跡が合わなくなるので、補正。カクカクした動きになる
			if (m_accele < 0)
			{
				// When the lead changes sides, acceleration pointing the old way is dropped to 0,
				// and so is velocity pointing that way. The gauge then starts over toward the new
				// leader instead of first braking.
				m_velocity = 0.0f;
				m_accele = 0.0f;
			}

			if (m_velocity < 0)
			{
				m_velocity = 0.0f;
			}
		}
		else
		{
			add = -((m_enemyBidValue * 0.01f) / (m_marPrice * 0.01f));

			// マイナスする時に、速度、加速度の軌跡が合わなくなるので、補正。カクカクした動きになる
			if (m_accele > 0)
			{
				m_velocity = 0.0f;
				m_accele = 0.0f;
			}

			if (m_velocity > 0)
			{
				m_velocity = 0.0f;
			}
		}

		// 代入
		m_accele += add * (1.0f + TradeManager.date * 0.1f) * 0.38f;
	}


	/// <summary>
	/// ゲージ更新
	/// </summary>
	void GaugeUpdate()
	{
		// デバッグ用、ゲージの加速・移動を止める処理
		if (TradeManager.DEBUG_GAUGE_STOP)
		{
			return;
		}

		// 技術屋さんの場合は、ゲージを動かさない
		if (TradeManager.selectPropertyId == 106)
		{
			return;
		}


		// 速度の加算
		if (--m_materCount < 0)
		{
			// m_materCount alternates 1 and 0, so velocity gains acceleration every second frame.
			// Example: an acceleration of -0.266 on date 0 adds about -0.00024 per step, and each
			// later day adds 0.0001 to the factor.
			m_materCount = 1;

			// 速度の取得
			float gokei = m_accele * (0.0009f + TradeManager.date * 0.0001f);

			m_velocity += gokei;
		}


		// 速度の値を制限する
		if (m_velocity > 2.0f)
		{
			// Velocity is clamped to ±2, so the gauge moves at most 2 per frame. From 0 it needs
			// at least 128 frames to reach either end.
			m_velocity = 2.0f;
		}
		if (m_velocity < -2.0f)
		{
			m_velocity = -2.0f;
		}

		// ゲージを動かす
		m_winMater += m_velocity;


		// ゲージ値を制限する
		if (m_winMater >= 256)
		{
			m_winMater = 256;
		}
		else if (m_winMater <= -256.0f)
		{
			m_winMater = -256.0f;
		}

		// 最終局面値を設定
		m_bg.SetWinMater(System.Convert.ToInt32(m_winMater));
	}


	/// <summary>
	/// 資金設定処理
	/// 決定したら、行動を組んで(プレイヤー)から始まる
	/// </summary>
	void Fund()
	{
		// 初期化が済んでないならメニュー取得
		if (m_menuFund == null)
		{
			// The first frame in this state only fetches the submenu. The reference is set to null
			// on every exit so the next visit fetches a new instance.
			m_menuFund = (MenuAcquisitionFund)m_menuManager.GetCurrentMenu();
		}
		else
		{
			// 決定かキャンセルの判定
			if (m_menuFund.IsSelect())
			{
				long mny = m_menuFund.GetMoney();

				// 決定の場合は、資金のアクションをキューする

				// グループ技かどうか判定
				if (m_menuFund.IsGroup())
				{
					// For a group the amount goes in data1 and the group id in data2, which
					// BehaviorGroupLearn shows before adding the coins.
					int grp = m_menuFund.GetGroupId();

					// プレイヤー、グループ技学習バトル、資金、グループIDを指定
					AddBehavior(true, BehaviorType.GroupLearn, mny, grp);
				}
				else
				{
					int idx = m_menuFund.GetPropertyId();

					// プレイヤー、資金獲得バトル、資金、物件IDを指定
					AddBehavior(true, BehaviorType.Fund, mny, idx);
				}

				m_menuFund = null;
				m_state = State.Main;
				m_menuManager.PrevMenu();
			}
			else if (m_menuFund.IsCancel())
			{
				m_menuFund = null;
				m_state = State.Main;
				m_menuManager.PrevMenu();
			}
		}
	}


	/// <summary>
	/// 資金獲得::グループ技の選択処理
	/// </summary>
	void GroupWazaSelect()
	{
		// 初期化が済んでないならメニュー取得
		if (m_menuGroupFund == null)
		{
			m_menuGroupFund = (MenuAcquisitionFundGroup)m_menuManager.GetCurrentMenu();
		}
		else
		{
			// 決定かキャンセルの判定
			if (m_menuGroupFund.IsSelect())
			{
				// Confirming a group moves on to the amount menu. Only a cancel there, not a
				// confirm, comes back to this state.
				m_menuGroupFund = null;
				m_state = State.GroupFund;
				m_menuManager.NextMenu(MENU_ID.ACQUISITION_GROUP);
			}
			else if (m_menuGroupFund.IsCancel())
			{
				m_menuGroupFund = null;
				m_state = State.Main;
				m_menuManager.PrevMenu();
			}
		}
	}


	/// <summary>
	/// 資金獲得::グループ技の獲得資金(実質の獲得資金は70%で発生する)
	/// 決定したら、行動を組んで(プレイヤー)から始まる
	/// </summary>
	void GroupFund()
	{
		// 初期化が済んでないならメニュー取得
		if (m_menuGroup == null)
		{
			m_menuGroup = (MenuAcquisitionGroup)m_menuManager.GetCurrentMenu();
		}
		else
		{
			// 決定かキャンセルの判定
			if (m_menuGroup.IsSelect())
			{
				long gFund = m_menuGroup.GetMoney();
				int idx = m_menuGroup.GetSelectGroupId();

				m_menuGroup = null;


				// PrevMenu is given the main menu id, so a confirmed amount returns past the group
				// list to the main menu.
				AddBehavior(true, BehaviorType.Group, gFund, idx);
				m_state = State.Main;
				m_menuManager.PrevMenu(MENU_ID.ACQUISITION_MAIN);
			}
			else if (m_menuGroup.IsCancel())
			{
				m_menuGroup = null;
				// A cancel here goes back one level to the group list, and the state returns to
				// GroupWazaSelect to poll it again.
				m_state = State.GroupWazaSelect;
				m_menuManager.PrevMenu();
			}
		}
	}


	/// <summary>
	/// かけひき技の選択
	/// 決定したら、行動を組んで(プレイヤー)から始まる。
	/// </summary>
	void Tactics()
	{
		// 初期化が済んでないならメニュー取得
		if (m_menuTactics == null)
		{
			m_menuTactics = (MenuAcquisitionTactics)m_menuManager.GetCurrentMenu();
		}
		else
		{
			// 決定かキャンセルの判定
			if (m_menuTactics.IsSelect())
			{
				int tactics = m_menuTactics.GetSelectIdx();
				m_menuTactics = null;


				// The chosen index is queued as the tactic id. No cost or time check runs here;
				// BehaviorTactics applies its own property and overlap checks.
				AddBehavior(true, BehaviorType.Tactics, tactics);
				m_state = State.Main;
				m_menuManager.PrevMenu();
			}
			else if (m_menuTactics.IsCancel())
			{
				m_menuTactics = null;
				m_state = State.Main;
				m_menuManager.PrevMenu();
			}
		}
	}


	/// <summary>
	/// 資金から出すメニューの処理
	/// </summary>
	void Self()
	{
		// 初期化が済んでないならメニュー取得
		if (m_menuSelf == null)
		{
			m_menuSelf = (MenuAcquisitionSelf)m_menuManager.GetCurrentMenu();
		}
		else
		{
			// 決定かキャンセルの判定
			if (m_menuSelf.IsSelect())
			{
				long gFund = m_menuSelf.GetMoney();

				m_menuSelf = null;
				// Self is queued with data2 -1, so BehaviorMoney treats it as own cash.
				AddBehavior(true, BehaviorType.Self, gFund);
				m_state = State.Main;
				m_menuManager.PrevMenu();
			}
			else if (m_menuSelf.IsCancel())
			{
				m_menuSelf = null;
				m_state = State.Main;
				m_menuManager.PrevMenu();
			}
		}
	}


	/// <summary>
	/// コインのアニメーション処理
	/// </summary>
	void CoinAnime()
	{
		// コインの外観描画
		m_moneyTowerPlayer.Draw();
		m_moneyTowerEnemy.Draw();

		// コインアニメーションが完了したか判定
		if (m_moneyTowerPlayer.IsEndAnimetion())
		{
			// Only the player tower's animation is checked before returning to Main.
			m_state = State.Main;
		}
	}


	/// <summary>
	/// 降りる処理
	/// </summary>
	void GiveUp()
	{
		// 背景の更新
		m_bg.Update();

		// コインの外観描画
		m_moneyTowerPlayer.Draw();
		m_moneyTowerEnemy.Draw();


		// 勝負決定
		m_winMater -= 4.0f;
		// The gauge falls by 4 per frame, so from 0 it takes 64 frames. It is not clamped and may
		// pass -256 slightly before the state changes.
		m_bg.SetWinMater((int)m_winMater);

		if (m_winMater <= -256.0f)
		{
			// The flag makes WinLoseJudge choose result 4 over the ordinary loss results.
			m_isGiveUp = true;


			// BGM停止
			SoundManager.StopBGM();

			// メニュー停止
			m_menuMain.CommandMode(false);

			m_state = State.WinLoseJudge;
		}
	}


	/// <summary>
	/// フェードアウト処理、持っていくデータを持ち帰り作業
	/// </summary>
	void ExitFadeOut()
	{
		if (GS.FadeIsEnd())
		{
			m_state = State.Release;
		}
	}


	/// <summary>
	/// 勝敗判定処理
	/// 引き分けなしで、必ず結果が出る
	/// </summary>
	void WinLoseJudge()
	{
		// 背景の更新
		m_bg.Update();

		// プレイヤー待機時間(2秒)が終わったら、リザルトのステートに移動
		if (--m_judgeCount >= 0)
		{
			// With JUDOGE_COUNT 10, the check passes on calls 1 to 10 and the judgement runs on
			// the 11th frame.
			return;
		}

		PartyWork party = GameCore.m_partyWork;
		m_state = State.Result;

		// モニタを持ってくる
		TradeManager.DebugMonitor mon = TradeManager.m_resultMonitor;

		// 勝った場合
		if (m_winMater >= WIN_MATER_MAX)
		{
			SoundManager.PlayBGM(81);

			// デバッグ用ログ
			mon.set_col(Color.black, new Color(1.0f, 1.0f, 0.0f, 0.8f));
			mon.write("プレイヤーの勝利!");
			mon.color_reset();
			TradeManager.DebugResutlMonitorEnd();

			// 獲得物件を取得
			List<int> properts = new List<int>();
			// The selected property is always the first entry. In both trade types, the loop
			// further down marks every listed property as owned by the party.
			properts.Add(TradeManager.selectPropertyId);

			// プレイヤーが購入側の場合は、物件リストを持ち帰る
			if (TradeManager.type == 0)
			{
				HeroStats.BuyArticleCount();

				// リザルト用データを設定
				m_menuMain.SetResult(0);

				// 本社の場合は、全部物件をプレイヤー物件(購入済み)にする
				int hoyID = MenuManager.GetCompanyHeadOfficeId(TradeManager.selectPropertyId);

				// 本社の場合の処理
				if (hoyID >= 0)
				{
					// For a head office, each of its properties not already listed and not yet
					// owned is added, and each counts as one more purchase.
					int[] posses = MenuManager.GetCompanyPossessPropertyTable(hoyID);

					// 本社IDの持っている物件をすべて、プレイヤー物件と本社物件にしていく
					for (int i = 0; i < posses.Length; i++)
					{
						if (!properts.Contains(posses[i]))
						{
							if (!party._bukken_flag[posses[i]])
							{
								properts.Add(posses[i]);
								HeroStats.BuyArticleCount();
							}
						}
					}

					// 買収リーダー成功用のデータを設定
					party._tr_flag[hoyID] = true;
				}


				mon.set_col(Color.black, new Color(1.0f, 1.0f, 0.0f, 0.8f));
				mon.write("手に入れた物件：");
				mon.color_reset();
				foreach (int p in properts)
				{
					m_menuMain.AddResultInfo(0, p);
					TradeManager.DebugResultMonitorWrite(p);
				}
				TradeManager.DebugResutlMonitorEnd();


				// obtainProperty is published only for type 0. m_obtainProperty is set for both
				// types and is later read by LearnTactics.
				TradeManager.obtainProperty = properts.ToArray();
			}
			else
			{
				// リザルト用データを設定
				m_menuMain.SetResult(2);
			}



			// かけひきで入手した物件を、プレイヤーの物件へ移動
			m_obtainProperty = properts.ToArray();
			// Ownership flags are set before LearnTactics runs. LearnPropertyHub and the item
			// checks there therefore already see the properties won here.
			for (int i = 0; i < m_obtainProperty.Length; i++)
			{
				party._bukken_flag[m_obtainProperty[i]] = true;
			}

			// 提携リーダーを起動している場合
			if (party._tr_cnf[0] == 5)
			{
				// 購入側が提携側の場合、ここは通らない
				MenuManager.TradeAlianceRemove(m_obtainProperty, false);
			}



			// 勝った判定
			TradeManager.isWin = true;
		}
		else
		{
			SoundManager.PlayBGM(74);

			// デバッグ用ログ
			mon.set_col(Color.black, new Color(1.0f, 1.0f, 0.0f, 0.8f));
			mon.write("プレイヤーの負け...");
			mon.color_reset();
			TradeManager.DebugResutlMonitorEnd();

			// 降りる、負け判定をセット
			if (m_isGiveUp)
			{
				// Loss result codes are 4 after giving up, 1 for type 0 and 3 otherwise. Win codes
				// above are 0 for type 0 and 2 otherwise. TradeManager.isWin is set before
				// LearnTactics, which reads it.
				m_menuMain.SetResult(4);
			}
			else if (TradeManager.type == 0)
			{
				m_menuMain.SetResult(1);
			}
			else
			{
				m_menuMain.SetResult(3);
			}


			// 負けた判定
			TradeManager.isWin = false;
		}


		// かけひき技習得判定
		int[] tacs = LearnTactics();

		// かけひき技習得データを取得
		mon.set_col(Color.black, new Color(1.0f, 1.0f, 0.0f, 0.8f));
		mon.write("習得したかけひき技：");
		mon.color_reset();
		// Each learned id is marked in _tr_nego, so later bouts skip it in LearnTactics, and is
		// listed on the result screen.
		for (int i = 0; i < tacs.Length; i++)
		{
			TradeManager.m_resultMonitor.set_text(2, MenuListText.GetText(19, tacs[i] + 1));
			TradeManager.m_resultMonitor.write();

			// かけひき技習得
			GameCore.m_partyWork._tr_nego[tacs[i]] = true;

			// 習得したかけひき技を登録
			m_menuMain.AddResultInfo(1, tacs[i]);
		}
	}


	/// <summary>
	/// リザルト処理
	/// </summary>
	void Result()
	{
		// 背景の更新
		m_bg.Update();

		// 決定を押したら、結果を登録して、終了
		if (m_menuMain.IsSelect())
		{
			// The trade result is applied as soon as the player confirms. ExitFadeOut then waits
			// for the fade before Release.
			GS.FadeOut(TEXT_DRAW_TIME);
			TradeManager.TradeResult();
			m_state = State.ExitFadeOut;
		}
	}


	/// <summary>
	/// コインの更新処理
	/// </summary>
	void CoinUpdate()
	{
		// 価値の計算
		m_moneyTowerPlayer.Update();
		m_moneyTowerEnemy.Update();

		// 価値の設定
		m_menuMain.SetMoneyEnemy(m_moneyTowerEnemy.GetMoney());
		// The menu's money display follows the tower values every updated frame, including during
		// animation. The bid values used for the gauge change only when a behavior finishes.
		m_menuMain.SetMoneyPlayer(m_moneyTowerPlayer.GetMoney());
	}


	/// <summary>
	/// コインの描画処理
	/// </summary>
	void CoinDraw()
	{
		// 外観描画
		m_moneyTowerPlayer.Draw();
		m_moneyTowerEnemy.Draw();
	}


	/// <summary>
	/// かけひき技のエフェクト処理
	/// プレイヤーが使ったら敵にやばい効果
	/// エネミーが使ったらプレイヤーにやばい効果
	/// </summary>
	/// <param name="tacticsId">かけひき技ID</param>
	/// <param name="isPlayer">プレイヤーが行動したか否か</param>
	void EffectTactics(int tacticsId, bool isPlayer)
	{
		// モニタに表示しておく
		TradeManager.DebugMonitiorBehaviorBeardFirst(isPlayer, tacticsId);

		// かけひき技のリアクションIDを取得しておく
		int reaction = TradeData.beardTec[tacticsId].reactionMsg;

		// 元々データ側に入っているリアクションを表示するか判定
		bool playReaction = false;

		// リアクションがあるかどうか判定
		bool reactionFlag = true;

		// かけひき技ごとの効果
		switch (tacticsId)
		{
			// Positive changes push the gauge toward the player's win at +256, and each case flips
			// the sign when the enemy uses it. Cases 0, 1, 2, 37 and 38 add 0.1, 0.4, 0.6, 0.9 and
			// 0.2 to acceleration. Cases 3 and 8 add 0.127 to velocity.
			case 0:		// No.1 スイープ
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 129));

				// 取り合えず値を決めておく
				float s1 = 0.1f;
				if (isPlayer)
				{
					// スイープだから敵側に移動させるように、値をマイナスしておく
				}
				else
				{
					// スイープされる側だから、プレイヤー側に移動させるように値をプラスしておく
					s1 = -s1;
				}

				// 加速度を増やす
				m_accele += s1;

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("加速度加算：{0:0.0}", s1));
				TradeManager.m_playMonitor.write(string.Format("現在加速度：{0:0.0}", m_accele));
				break;


			case 1:		// No.2 連続スイープ
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 129));

				// 通常フェイントより、少ない値。
				float s2 = 0.4f;
				if (isPlayer)
				{

				}
				else
				{
					s2 = -s2;
				}

				// 加速度を増やす
				m_accele += s2;

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("加速度加算：{0:0.0}", s2));
				TradeManager.m_playMonitor.write(string.Format("現在加速度：{0:0.0}", m_accele));
				break;


			case 2:		// No.3 フェイント
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 126));

				// スイープより、多い値
				float ma = 0.6f;
				if (isPlayer)
				{

				}
				else
				{
					ma = -ma;
				}

				// 加速度を増やす
				m_accele += ma;

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("加速度加算：{0:0.0}", ma));
				TradeManager.m_playMonitor.write(string.Format("現在加速度：{0:0.0}", m_accele));
				break;


			case 3:		// No.4 出遅れ
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 127));

				// 現在は、スイープの値を流用
				float ve = 0.127f;
				// A velocity change acts at once but is still limited by the ±2 clamp in the next
				// GaugeUpdate, while acceleration changes build up over frames.
				if (isPlayer)
				{

				}
				else
				{
					ve = -ve;
				}

				// 速度を増やす
				m_velocity += ve;

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("移動速度加算：{0:0.000}", ve));
				TradeManager.m_playMonitor.write(string.Format("現在移動速度：{0:0.000}", m_velocity));
				break;


			case 4:		// No.5 資金昏倒
			{
				// かけひき技使用は無効化されているかをチェック
				int propertyId = TradeData.property[TradeManager.selectPropertyId].disabledWeakContext - 1;
				// The gauge moves by a roll of -48..48, and Random.Range excludes 49. The user
				// wins when the sign favours them, and a roll of 0 favours both. A win on a
				// blocked property changes nothing and shows the tactic's own failure text. Every
				// other outcome applies the signed roll, even one against the user; for example,
				// an enemy roll of +30 moves the gauge 30 toward the player.
				bool disable = false;
				if (MenuManager.IsDisableTactics(propertyId, 4))
				{
					disable = true;
				}

				// 値を最小-48から最大48で決めておく
				int apu = Random.Range(-48, 49);
				bool flag;
				if (isPlayer)
				{
					// 自分から見れば、プラスの0～48の時だけ判定が通る
					flag = (apu >= 0);
				}
				else
				{
					// 相手から見れば、マイナスの-48～0の時だけ判定が通る
					flag = (apu <= 0);
				}

				// プラス、マイナスの判定に勝った場合
				if (flag)
				{
					if (disable)
					{
						// 選択物件で無効化されている場合は失敗
						SoundManager.PlaySE(Sound.getSeName(2, 125));
						playReaction = true;
					}
					else
					{
						// 資金昏倒の勝ち
						SoundManager.PlaySE(Sound.getSeName(2, 127));
						// Reaction 46 replaces the tactic's stored reaction after a successful
						// roll, and reaction 47 after a failed one.
						reaction = 46;
					}
				}
				else
				{
					// 資金昏倒の負け
					SoundManager.PlaySE(Sound.getSeName(2, 126));
					reaction = 47;
				}

				if (playReaction)
				{
					TradeManager.m_playMonitor.write("失敗...");
				}
				else
				{
					// ゲージの値を足す
					m_winMater += apu;

					// ゲージの制限
					if (m_winMater > 256)
					{
						m_winMater = 256;
					}

					if (m_winMater < -256)
					{
						m_winMater = -256;
					}

					// ログ表示
					TradeManager.m_playMonitor.write(string.Format("ゲージ加算：{0:0}", apu));
					TradeManager.m_playMonitor.write(string.Format("現在ゲージ位置(端256)：{0:0}", m_winMater));
				}
			}
				break;


			case 5:		// No.6
				break;


			case 6:		// No.7 ペースせいてゆけ
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 130));
				string s6 = string.Empty;
				if (isPlayer)
				{
					s6 += "プレイヤー待機時間：";
					s6 += string.Format("{0:0}", m_playerWaitTime);
					s6 += " → ";
					s6 += string.Format("{0:0}", m_playerWaitTime / 2);

					// Integer halving: 70 becomes 35 and then 17. The user also lowers the
					// opposite side's count for id 25 (player use) or id 7 (enemy use).
					m_playerWaitTime = m_playerWaitTime / 2;
					m_enemyTacticsUsedTable[25]--;
				}
				else
				{
					s6 += "エネミー待機時間：";
					s6 += string.Format("{0:0}", m_enemyWaitTime);
					s6 += " → ";
					s6 += string.Format("{0:0}", m_enemyWaitTime / 2);
					m_enemyWaitTime = m_enemyWaitTime / 2;
					m_playerTacticsUsedTable[7]--;
				}

				// ログ表示
				TradeManager.m_playMonitor.write(s6);
				break;


			case 7:		// No.8 ペースまてだん
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 126));
				string s7 = string.Empty;
				if (isPlayer)
				{
					s7 += "エネミー待機時間：";
					s7 += string.Format("{0:0}", m_enemyWaitTime);
					s7 += " → ";
					s7 += string.Format("{0:0}", (m_enemyWaitTime * 2));

					// The opponent's wait doubles, for example 80 to 160. The user lowers the
					// opposite side's count for id 24 (player use) or id 6 (enemy use).
					m_enemyWaitTime = m_enemyWaitTime * 2;
					m_enemyTacticsUsedTable[24]--;
				}
				else
				{
					s7 += "プレイヤー待機時間：";
					s7 += string.Format("{0:0}", m_playerWaitTime);
					s7 += " → ";
					s7 += string.Format("{0:0}", (m_playerWaitTime * 2));

					m_playerWaitTime = m_playerWaitTime * 2;
					m_playerTacticsUsedTable[6]--;
				}

				// ログ表示
				TradeManager.m_playMonitor.write(s7);
				break;



			case 8:		// No.9 アンダーカット
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 127));

				// ここも同じ速度を変更する奴
				float adv = 0.127f;
				if (isPlayer)
				{

				}
				else
				{
					adv = -adv;
				}

				// 速度を増やす
				m_velocity += adv;

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("移動速度加算：{0:0.000}", adv));
				TradeManager.m_playMonitor.write(string.Format("現在移動速度：{0:0.000}", m_velocity));
				break;



			case 9:		// No.10 パワーロブ
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 128));

				// ここは、ゲージ値を-128～128の値で、ランダムで考える
				int pow = Random.Range(0, 129);

				// The roll is 0..128, so the gauge moves up to 128 toward the user's side and is
				// then clamped to ±256.
				if (isPlayer)
				{

				}
				else
				{
					pow = -pow;
				}

				// ゲージを増加
				m_winMater += pow;

				// ゲージ値を補正
				if (m_winMater > 256)
				{
					m_winMater = 256;
				}
				else if (m_winMater < -256)
				{
					m_winMater = -256;
				}

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("ゲージ加算：{0:0}", pow));
				TradeManager.m_playMonitor.write(string.Format("現在ゲージ位置(端256)：{0:0}", m_winMater));
				break;



			case 10:	// No.11 どっペーす
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 128));
				string s10 = string.Empty;
				if (isPlayer)
				{
					s10 += "プレイヤー待機時間：";
					s10 += string.Format("{0:0}", m_playerWaitTime);
					s10 += " → ";
					s10 += string.Format("{0:0}", COMMAND_WAIT_TIME_PLAYER);

					// The user's wait returns to its starting constant, undoing any halving or
					// doubling from tactics 6 and 7.
					m_playerWaitTime = COMMAND_WAIT_TIME_PLAYER;
				}
				else
				{
					s10 += "エネミー待機時間：";
					s10 += string.Format("{0:0}", m_enemyWaitTime);
					s10 += " → ";
					s10 += string.Format("{0:0}", COMMAND_WAIT_TIME_ENEMY);

					m_enemyWaitTime = COMMAND_WAIT_TIME_ENEMY;
				}

				// ログ表示
				TradeManager.m_playMonitor.write(s10);
				break;



			case 11:	// No.12 インフレ
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 132));

				// 相場を2倍にする
				string s11 = "相場：";
				s11 += string.Format("{0:0}", m_marPrice);
				s11 += " → ";
				s11 += string.Format("{0:0}", m_marPrice * 2);

				// ログ表示
				TradeManager.m_playMonitor.write(s11);

				// Only later GaugeAccele calls see the new price. Example: a bid of 700,000
				// against 2,000,000 gives add 0.35 instead of 0.7.
				m_marPrice = m_marPrice * 2;
				break;



			case 12:	// No.13 デフレ
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 128));

				// 相場を半分にする
				string s12 = "相場：";
				s12 += string.Format("{0:0}", m_marPrice);
				s12 += " → ";
				s12 += string.Format("{0:0}", m_marPrice / 2);

				// ログ表示
				TradeManager.m_playMonitor.write(s12);

				// Integer halving: the price shrinks, and every later acceleration step grows in
				// proportion.
				m_marPrice = m_marPrice / 2;
				break;



			case 13:	// No.14 テナントありぬき
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 126));

				// 独立率を+7上げる
				int[] idx0;
				int[] prev0;
				int[] next0;
				// The side flag passed is !isPlayer, while tactic 14 passes isPlayer. Each changed
				// property comes back with its index and its previous and new rates.
				TradeManager.SetPropertySelfRateIncreAll(!isPlayer, 7, out idx0, out prev0, out next0);

				// ログ表示
				TradeManager.m_playMonitor.write("物件独立率危険度：");
				for (int i = 0; i < idx0.Length; i++)
				{
					int index = idx0[i];
					int prev = prev0[i];
					int next = next0[i];

					string s14 = string.Empty;
					s14 += string.Format("No.{0:0} " + MenuListText.GetText(16, index + 1, 0) + "：", index + 1);

					// A previous rate of 128 is written as a single word instead of a
					// previous-to-new pair.
					if (prev == 128)
					{
						s14 += "独立";
					}
					else
					{
						s14 += string.Format("{0:0}/128", prev);
						s14 += " → ";
						s14 += string.Format("{0:0}/128", next);
					}
					TradeManager.m_playMonitor.write(s14);
				}
				break;


			case 14:	// No.15 アンチテナント
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 133));

				// 独立率を半分にする
				int[] idx1;
				int[] prev1;
				int[] next1;
				// Each changed property comes back with its index and its previous and new rates,
				// and the log uses the same 128 rule as tactic 13.
				TradeManager.SetPropertySelfRateHalvingAll(isPlayer, out idx1, out prev1, out next1);

				// ログ表示
				TradeManager.m_playMonitor.write("物件独立率危険度：");
				for (int i = 0; i < idx1.Length; i++)
				{
					int index = idx1[i];
					int prev = prev1[i];
					int next = next1[i];

					string s15 = string.Empty;
					s15 += string.Format("No.{0:0} " + MenuListText.GetText(16, index + 1, 0) + "：", index + 1);

					if (prev == 128)
					{
						s15 += "独立";
					}
					else
					{
						s15 += string.Format("{0:0}/128", prev);
						s15 += " → ";
						s15 += string.Format("{0:0}/128", next);
					}
					TradeManager.m_playMonitor.write(s15);
				}
				break;


			case 15:	// No.16 再燃焼
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 128));

				// ゲージ値を0～32でランダムに移動させる
				int se16 = Random.Range(0, 33);
				if (isPlayer)
				{

				}
				else
				{
					se16 = -se16;
				}

				// ゲージを動かす
				m_winMater += se16;

				// 値を制限
				if (m_winMater > 256)
				{
					m_winMater = 256;
				}

				if (m_winMater < -256)
				{
					m_winMater = -256;
				}

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("ゲージ加算：{0:0}", se16));
				TradeManager.m_playMonitor.write(string.Format("現在ゲージ位置(端256)：{0:0}", m_winMater));
				break;


			// Ids 5, 16, 17, 34 and 35, and every id from 40 up, have no case with an effect. They
			// only show the reaction text below.
			case 16:	// No.17 馬人参
				break;


			case 17:	// No.18 ペ場クイズ
				break;


			case 18:	// No.19 いたちごっこ(No.1固定)
				// Ids 18 to 33 run tactics 0 to 15 for the same side. The nested call writes its
				// own reaction text and monitor log, and this call then sets the text again with
				// its own reaction id.
				EffectTactics(0, isPlayer);
				break;


			case 19:	// No.20 手の込んだSクラス(No.2固定)
				EffectTactics(1, isPlayer);
				break;


			case 20:	// No.21 トータム(No.3固定)
				EffectTactics(2, isPlayer);
				break;


			case 21:	// No.22 自己ペース(No.4固定)
				EffectTactics(3, isPlayer);
				break;


			case 22:	// No.23 クリーンエネルギー(No.5固定)
				EffectTactics(4, isPlayer);
				break;


			case 23:	// No.24 投げ銭(No.6固定)
				EffectTactics(5, isPlayer);
				break;


			case 24:	// No.25 一言多い(No.7固定)
				EffectTactics(6, isPlayer);
				break;


			case 25:	// No.26 はったり(No.8固定)
				EffectTactics(7, isPlayer);
				break;


			case 26:	// No.27 手の込んだP9(No.9固定)
				EffectTactics(8, isPlayer);
				break;


			case 27:	// No.28 アルティメット(No.10固定)
				EffectTactics(9, isPlayer);
				break;


			case 28:	// No.29 真アルティメット(No.11固定)
				EffectTactics(10, isPlayer);
				break;


			case 29:	// No.30 スパルタ(No.12固定)
				EffectTactics(11, isPlayer);
				break;


			case 30:	// No.31 ワクチン(No.13固定)
				EffectTactics(12, isPlayer);
				break;


			case 31:	// No.32 ペガサスからの使者(No.14固定)
				EffectTactics(13, isPlayer);
				break;


			case 32:	// No.33 パパとママの愛(No.15固定)
				EffectTactics(14, isPlayer);
				break;


			case 33:	// No.34 メガネっ娘(No.16固定)
				EffectTactics(15, isPlayer);
				break;


			case 34:	// No.35 ○○○
				break;


			case 35:	// No.36 コワモテ疑惑
				break;


			case 36:	// No.37 提携リーダー
				// The alliance money is always queued as an enemy Fund, whichever side used the
				// tactic. BehaviorTactics ends its own entry early so this Fund can run.
				long r37 = TradeManager.GetAllianceFunds(false);

				// デバッグ用モニタ
				TradeManager.DebugMonitorSetAlliance(false, r37);

				AddBehavior(false, BehaviorType.Fund, r37);
				// With reactionFlag false no reaction text is set, leaving the text to the queued
				// Fund behavior.
				reactionFlag = false;
				break;


			case 37:	// No.38 トータレーターフィールド
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 134));

				float ad0 = 0.9f;
				if (isPlayer)
				{

				}
				else
				{
					ad0 = -ad0;
				}

				// 加速度を増やす
				m_accele += ad0;

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("加速度加算：{0:0.0}", ad0));
				TradeManager.m_playMonitor.write(string.Format("現在加速度：{0:0.0}", m_accele));
				break;


			case 38:	// No.39 エクストリム影響
				// SE再生
				SoundManager.PlaySE(Sound.getSeName(2, 129));

				float ad1 = 0.2f;
				if (isPlayer)
				{

				}
				else
				{
					ad1 = -ad1;
				}

				// 加速度を増やす
				m_accele += ad1;

				// ログ表示
				TradeManager.m_playMonitor.write(string.Format("加速度加算：{0:0.0}", ad1));
				TradeManager.m_playMonitor.write(string.Format("現在加速度：{0:0.0}", m_accele));
				break;


			case 39:	// No.40 ウ口ウ口教授(No.11か、No.13のどちらか)
				// This is a fair coin between tactics 10 and 12, so each runs half the time.
				if (Random.Range(0, 2) == 0)
				{
					EffectTactics(10, isPlayer);
				}
				else
				{
					EffectTactics(12, isPlayer);
				}
				break;
		}


		// リアクションの再表示
		if (playReaction)
		{
			// playReaction is set only by tactic 4 when it succeeds on a blocked property. It
			// shows failure text 9 instead of reaction text 8.
			if (isPlayer)
			{
				m_menuMain.SetPlayerText(9, tacticsId);
			}
			else
			{
				m_menuMain.SetEnemyText(9, tacticsId);
			}
		}
		else if (reactionFlag)
		{
			if (isPlayer)
			{
				m_menuMain.SetPlayerText(8, reaction);
			}
			else
			{
				m_menuMain.SetEnemyText(8, reaction);
			}
		}

		// ログ表示
		TradeManager.DebugMonitorEnd();
	}


	/// <summary>
	/// 行動処理を追加する
	/// </summary>
	/// <param name="isPlayer">プレイヤーがしたアクションか判定</param>
	/// <param name="type">BehaviorTypeで指定された行動タイプ</param>
	/// <param name="data1">int型があったら、設定しておくデータ1</param>
	/// <param name="data2">int型があったら、設定しておくデータ2</param>
	void AddBehavior(bool isPlayer, BehaviorType type, long data1, int data2 = -1)
	{
		// All six fields are assigned because the struct is declared without new, and C# requires
		// definite assignment before it is copied into the list.
		Behavior add;
		add.isPlayer = isPlayer;
		add.type = type;
		add.data1 = data1;
		add.data2 = data2;
		add.proc = 0;
		add.count = 0;

		m_behaviorList.Add(add);


		// A NextDay entry only holds the day clock and leaves both sides' waits and flags alone.
		if (type == BehaviorType.NextDay)
		{
			m_dateBehaviorRegister = true;
		}
		else
		{
			// 待機処理
			if (isPlayer)
			{
				// Reloading the wait and setting the flag together block the side until its
				// behavior clears and the counter has run out.
				m_playerWait = m_playerWaitTime;
				m_playerBehaviorRegister = true;
			}
			else
			{
				m_enemyWait = m_enemyWaitTime;
				m_enemyBehaviorRegister = true;
			}
		}
	}


	/// <summary>
	/// かけひき技習得判定処理
	/// </summary>
	/// <returns></returns>
	int[] LearnTactics()
	{
		PartyWork party = GameCore.m_partyWork;

		// 習得したかけひき技を登録する配列
		List<int> ret = new List<int>();

		// 技術屋さんの場合はかけひき技習得しない
		if (TradeManager.selectPropertyId == 106)
		{
			// For property id 106 no tactic is learned, not even one forced by debug.
			return ret.ToArray();
		}


		// モニタを持ってくる
		TradeManager.DebugMonitor mon = TradeManager.m_resultMonitor;
		int[] managePropertyIdTab = MenuManager.GetMyPropertyIdTable();

		mon.set_col(Color.black, new Color(1.0f, 1.0f, 0.0f, 0.8f));
		mon.write("かけひき技習得状況(既に習得済みは無視)：");
		mon.color_reset();

		// かけひき技習得判定開始
		for (int i = 0; i < 16; i++)
		{
			// 強制習得判定があるのなら、優先で覚えさせる
			if (TradeManager.DEBUG_TACTICS_LEARN[i])
			{
				// A forced id is taken without any condition. break leaves the whole loop, so ids
				// after it are not evaluated in this call.
				ret.Add(i);

				// 取得したので、起動は外しておく
				TradeManager.DEBUG_TACTICS_LEARN[i] = false;
				// The debug flag is cleared so the forced learn happens only once.
				break;
			}

			// かけひき技を習得済みなら無視する
			if (party._tr_nego[i])
			{
				continue;
			}


			// 習得判定の学習項目スキップ
			// ネクタイ教授は本来習得できないが、習得判定でバグが発生してしまうため、習得処理のみスキップする
			if (i == 5)
			{
				// Id 5 is never evaluated and can be learned only through the debug force above.
				continue;
			}

			bool learn = false;

			mon.set_col(Color.white, new Color(0.0f, 0.0f, 0.5f, 0.8f));
			mon.set_text(2, MenuListText.GetText(19, i + 1));
			mon.add_text("：");
			mon.write();
			mon.color_reset();

			switch (i)
			{
				// No.0 メガトンパンチ
				case 0:
					mon.set_text(4, "買収成功判定：");
					mon.write();

					mon.set_text(6, "判定：");
					if (TradeManager.isWin)
					{
						mon.add_text("true");
						mon.write();

						// 確率の決定
						if (LearnProbability(24, 128))
						{
							learn = true;
						}
					}
					else
					{
						mon.add_text("false");
						mon.write();
					}


					break;


				// No.01 ベースボールバット
				case 1:
					mon.set_text(4, "品目工芸品所持判定：");
					mon.write();

					mon.set_text(6, "判定：");
					// Properties won in this bout are checked for item 50, and a match teaches the
					// tactic with no extra roll. Case 6 does the same with item 29.
					if (MenuManager.CheckPropertyInItem(m_obtainProperty, 50))
					{
						mon.add_text("true");
						learn = true;
					}
					else
					{
						mon.add_text("false");
					}
					mon.write();

					break;


				// No.02 はつぼし体操
				case 2:
					mon.set_text(4, "品目パプ・出版所持判定：");
					mon.write();

					int[] itmidx = new int[]{ 38, 41, 42 };

					mon.set_text(6, "判定：");
					// Case 2 checks all properties the player manages, not just those won now, for
					// items 38, 41 or 42, and then makes a 25-in-128 roll. Cases 4, 13 and 7 reuse
					// this test.
					if (MenuManager.CheckPropertyInItem(managePropertyIdTab, itmidx))
					{
						mon.add_text("true");
						mon.write();

						// 確率の決定
						if (LearnProbability(24, 128))
						{
							learn = true;
						}
					}
					else
					{
						mon.add_text("false");
						mon.write();
					}
					break;


				// No.03 ムハンマドブラザーズ
				case 3:
					mon.set_text(4, "ムハンマド貿易買収判定：");
					mon.write();
					if (m_obtainProperty != null)
					{
						for (int id = 0; id < m_obtainProperty.Length; id++)
						{
							// Winning property 65 in this bout teaches the tactic directly. Case
							// 15 does the same with property 166.
							if (m_obtainProperty[id] == 65)
							{
								learn = true;
								break;
							}
						}
					}

					mon.set_text(6, "判定：");
					if (learn)
					{
						mon.add_text("ture");
					}
					else
					{
						mon.add_text("false");
					}
					mon.write();
					break;


				// No.04 スープレックスドライバー
				case 4:
					// Id 4 uses exactly the item test and roll of id 2.
					goto case 2;


				// No.05 ネクタイ教授
				case 5:
					break;


				// No.06 オーガパンチ
				case 6:
					mon.set_text(4, "品目馬所持判定：");
					mon.write();

					mon.set_text(6, "判定：");
					if (MenuManager.CheckPropertyInItem(m_obtainProperty, 29))
					{
						mon.add_text("true");
						learn = true;
					}
					else
					{
						mon.add_text("false");
					}
					mon.write();
					break;


				// No.07 ファントムスティール
				case 7:
					// 指定物件のいずれも所持していない場合は、品目で判定する
					if (!LearnPropertyHub(2) &&
						!LearnPropertyHub(97) &&
						!LearnPropertyHub(202))
					{
						// Owning none of properties 2, 97 and 202 falls back to the item test of
						// id 2. Owning any of them goes straight to the roll.
						goto case 2;
					}

					// 確率の決定
					if (LearnProbability(24, 128))
					{
						learn = true;
					}
					break;


				// No.08 本人馬鹿プレー
				case 8:
					mon.set_text(4, "品目パブ所持判定：");
					mon.write();

					mon.set_text(6, "判定：");
					if (MenuManager.CheckPropertyInItem(managePropertyIdTab, 38))
					{
						mon.add_text("true");
						mon.write();

						// 確率の決定
						if (LearnProbability(24, 128))
						{
							learn = true;
						}
					}
					else
					{
						mon.add_text("false");
						mon.write();
					}
					break;


				// No.09 パーフェクトトランス
				case 9:
					mon.set_text(4, "ポイント判定(16以上でtrue)：");
					mon.write();
					mon.set_text(6, "結果：");
					mon.add_text(TradeManager.GetWorldTrust());
					mon.write();

					mon.set_text(6, "判定：");
					// A world trust of 16 or more is needed before the roll.
					if (TradeManager.GetWorldTrust() >= 16)
					{
						mon.add_text("ture");
						mon.write();

						// 確率の決定
						if (LearnProbability(24, 128))
						{
							learn = true;
						}
					}
					else
					{
						mon.add_text("false");
						mon.write();
					}
					break;


				// No.10 ビッグウェーブ
				case 10:
					mon.set_text(4, "買収失敗判定：");
					mon.write();

					mon.set_text(6, "判定：");
					// Only a lost bout qualifies, so ids 0 and 10 can never both be learned from
					// one result.
					if (!TradeManager.isWin)
					{
						mon.add_text("true");
						mon.write();

						// 確率の決定
						if (LearnProbability(24, 128))
						{
							learn = true;
						}
					}
					else
					{
						mon.add_text("false");
						mon.write();
					}
					break;


				// No.11 円陣
				case 11:
					// フリマ市場か、ポイント交換場のどちらか
					if (LearnPropertyHub(143))
					{
						// Owning property 143 or 144 is enough, with no roll.
						learn = true;
					}
					else if (LearnPropertyHub(144))
					{
						learn = true;
					}
					break;


				// No.12 デバッグ
				case 12:
					int[] idx = new int[]{ 9, 60, 61, 62, 63, 64, 65, 66, 67, 68 };
					bool flag = false;
					for (int n = 0; n < idx.Length; n++)
					{
						// Owning any listed property allows the roll, and the scan stops at the
						// first one found.
						if (LearnPropertyHub(idx[n]))
						{
							flag = true;
							break;
						}
					}

					if (flag)
					{
						// 確率の決定
						if (LearnProbability(24, 128))
						{
							learn = true;
						}
					}
					break;


				// No.13 値切り泥棒
				case 13:
					goto case 2;


				// No.15 P9投法
				case 14:
					// 指定物件のいずれかを所持しているか判定
					int[] idx14 = new int[]{ 95, 31, 83 };
					bool flag14 = false;

					for (int n = 0; n < idx14.Length; n++)
					{
						if (LearnPropertyHub(idx14[n]))
						{
							flag14 = true;
							break;
						}
					}

					// Without properties 95, 31 or 83, the player must own some other property,
					// excluding 105 and 199, whose item list contains 8. Finding none ends this
					// case without a roll.
					if (!flag14)
					{
						// プレイヤーが入手しているか判定
						for (int n = 0; n < party._bukken_flag.Length; n++)
						{
							// テレビゲーム会社の物件か？
							if (n == 105)
							{
								// Property 105 is passed over in the scan.
								continue;
							}

							// ムハンマドは除外
							if (n == 199)
							{
								continue;
							}


							// 所持しているか判定
							if (!party._bukken_flag[n])
							{
								continue;
							}

							// 品目で判定
							TradeProperty property = TradeData.property[n];
							for (int m = 0; m < property.itemID.Length; m++)
							{
								if (property.itemID[m] == 8)
								{
									flag14 = true;
									break;
								}
							}

							// 物件が既に発見されていたら終了
							if (flag14)
							{
								break;
							}
						}

						mon.set_text(4, "品目コムギ所持判定(初期所持は除く)：");
						mon.write();
						mon.set_text(6, "判定：");
						if (flag14)
						{
							mon.add_text("true");
							mon.write();
						}
						else
						{
							mon.add_text("false");
							mon.write();
							// This break leaves the switch, so learn stays false for this id.
							break;
						}
					}

					// 確率の決定
					if (LearnProbability(24, 128))
					{
						learn = true;
					}
					break;


				// No.13 パイレーツ琴線
				case 15:
					mon.set_text(4, "教授の館買収判定：");
					mon.write();
					if (m_obtainProperty != null)
					{
						for (int id = 0; id < m_obtainProperty.Length; id++)
						{
							// Only properties won in this bout count, and m_obtainProperty is
							// checked for null first.
							if (m_obtainProperty[id] == 166)
							{
								learn = true;
								break;
							}
						}
					}

					mon.set_text(6, "判定：");
					if (learn)
					{
						mon.add_text("ture");
					}
					else
					{
						mon.add_text("false");
					}
					mon.write();
					break;
			}


			if (learn)
			{
				// Every id that passes is added after any forced id, in ascending order.
				ret.Add(i);
			}
		}


		// ログ表示
		TradeManager.DebugResutlMonitorEnd();

		return ret.ToArray();
	}


	/// <summary>
	/// かけひき獲得での確率判断
	/// </summary>
	/// <param name="value">maxを最大としての確率(値が大きいほど判定が楽)</param>
	/// <param name="max">乱数の最大値</param>
	/// <returns>判定が通った場合はtrueを返す</returns>
	bool LearnProbability(int value, int max)
	{
		bool ret = false;
		TradeManager.DebugMonitor mon = TradeManager.m_resultMonitor;

		mon.set_text(4, string.Format("確率判定({0:0}以下でtrue)：", value));
		mon.write();

		// The roll is 0..max-1 because Random.Range excludes max.
		int apu = Random.Range(0, max);
		mon.set_text(6, "結果：");
		mon.add_text(apu);
		mon.add_text("/");
		mon.add_text(max - 1);
		mon.write();

		mon.set_text(6, "判定：");
		// The test passes when value is at least the roll, so value + 1 of max outcomes pass.
		// Every call in LearnTactics uses 24 and 128, which gives 25 in 128, about 19.5%.
		if (value >= apu)
		{
			mon.add_text("true");
			ret = true;
		}
		else
		{
			mon.add_text("false");
		}
		mon.write();

		return ret;
	}


	/// <summary>
	/// かけひき獲得での指定物件判定
	/// </summary>
	/// <param name="propertyId">物件ID</param>
	/// <returns>所持していたらtrueを返す</returns>
	bool LearnPropertyHub(int propertyId)
	{
		bool ret = false;
		TradeManager.DebugMonitor mon = TradeManager.m_resultMonitor;

		mon.set_text(4, "物件" + MenuListText.GetText(16, propertyId + 1) + "所持判定：");
		mon.write();

		mon.set_text(6, "判定：");
		// This reads the party's ownership flag directly, so it includes properties flagged by
		// WinLoseJudge in this bout.
		if (GameCore.m_partyWork._bukken_flag[propertyId])
		{
			mon.add_text("true");
			ret = true;
		}
		else
		{
			mon.add_text("false");
		}
		mon.write();

		return ret;
	}


	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// Exactly one state handler runs per frame. The menu manager is updated after it in every
		// state, including Init and Release.
		switch (m_state)
		{
			case State.Init:
				Initialize();
				break;

			case State.InitMenuGet:
				InitMenuGet();
				break;

			case State.FastMoney:
				FastMoney();
				break;

			case State.Main:
				MainUpdate();
				break;

			case State.Fund:
				Fund();
				break;

			case State.GroupWazaSelect:
				GroupWazaSelect();
				break;

			case State.GroupFund:
				GroupFund();
				break;

			case State.Tactics:
				Tactics();
				break;

			case State.Self:
				Self();
				break;

			case State.CoinAnime:
				CoinAnime();
				break;

			case State.GiveUp:
				GiveUp();
				break;

			case State.WinLoseJudge:
				WinLoseJudge();
				break;

			case State.Result:
				Result();
				break;

			case State.ExitFadeOut:
				ExitFadeOut();
				break;

			case State.Release:
				// Release returns control to the menu or field. It leaves the state at Init, not
				// at Release.
				Release();
				break;
		}

		// メニュー更新
		m_menuManager.Update();
	}


	/// <summary>
	/// リセットされた場合に起動する
	/// </summary>
	public void Reset()
	{
		// 終了状態のステートではない場合はF/Oをかけて終了ステートにする
		if (m_state != State.ExitFadeOut &&
			m_state != State.Release)
		{
			// Any state short of the exit fades out and jumps straight to ExitFadeOut. This skips
			// WinLoseJudge and Result, so no properties or tactics are awarded.
			GS.FadeOut(TEXT_DRAW_TIME);
			m_state = State.ExitFadeOut;
		}
	}
}
