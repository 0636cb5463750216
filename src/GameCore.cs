/*
 * Acts as the game's static hub. The constructor loads the data tables and builds the shared
 * field, script, window, battle and trade objects. Each frame, Update on the single instance runs
 * a top-level state machine (boot, common-data load, logos and opening demo, title, field, battle,
 * mass combat, trade) through the static m_state, which the start and end helpers also write.
 * Scripts and battle code reach party and field data through static helpers, including an
 * address-keyed Bank7E get/set. A soft reset is raised as a flag and honoured in Update, which
 * sends the game back to BOOT; m_rest_opt then chooses between a full boot and a direct return to
 * the title.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MassCombat;

public class GameCore
{
	/// <summary>
	/// Created once by InitUserProfile. Its language setting and its event and battle trigger
	/// settings gate EventSet and the battle start helpers.
	/// </summary>
	static public UserProfile m_userProfile = null;

	/// <summary>
	/// Top-level modes handled by the switch in Update. Several are entered from static helpers
	/// such as BattleStart, MassCombatStart and SoftReset rather than from Update itself.
	/// </summary>
	public enum State
	{
		BOOT			= 0,
		LOGO_OPENNING	= 1,	// titleから戻ってきたときの社名ロゴ＋オープニング
		LOGO			= 2,	// 社名ロゴ
		OPENNING		= 3,	// オープニング
		TITLE			= 4,
		FIELD			= 5,
		MENU			= 6,
		BATTLE			= 7,
		ENDING			= 8,
		MASSCOMBAT_INIT	= 9,	// 合戦初期化
		MASSCOMBAT		= 10,	// 合戦
		TRADE			= 11,	// ファミ通用通信交換
		CREATE_DATA_INFO= 12,	// セーブデータ情報生成)
		COMMON_WORK_LOAD	= 13,	// 共通領域ロード
		COMMON_WORK_LOAD_WAIT = 14,	// 共通領域ロード待ち
		TEST			= 15,
	}
	/// <summary>
	/// Shared current mode. It is written by static helpers and from inside Openning, read each
	/// frame by Update, and passed to UpdatePlayTime.
	/// </summary>
	static public GameCore.State m_state;

	static public Field m_field;
	/// <summary>
	/// Set by EventStart and the numeric EventSet overload, cleared by EventEnd, and reported by
	/// IsEvent.
	/// </summary>
	static public bool m_is_event;

	static public AreaMap m_areamp;

	static public ScriptDrive m_scriptDrive;

	static public Window [] m_window;

	public MenuManager m_menuManager;

	/// <summary>
	/// Length of m_playerWork. The aliasing loops touch indexes 18 and 33 to 40, so this value must
	/// stay above 40.
	/// </summary>
	public const int PLAYER_WORK_NUM = 42;
	static public PlayerWork [] m_playerWork;
	static public PartyWork m_partyWork;
	static public CommonWork m_commonWork;
	//	battle
	static public BattleLogic.BattleScene m_battle;

	//	trader
	static public Trade m_trade;
	
	/// <summary>
	/// Soft-reset request raised by CallSoftWareReset or by battle-loss handling. The Update case
	/// that turns it into a return to BOOT clears it.
	/// </summary>
	static public bool m_isSoftWareReset;

	//	masscombat
	static public MassCombat.MCMain m_masscombat = null;

	// encount
	static public Character m_encounter = null;

	/// <summary>
	/// Runs once to build shared state. The profile is set first, so language and font size are
	/// fixed before any data loads. The player work array is allocated early but filled only after
	/// the party, battle and scenario tables are loaded. It ends with SaveData.CreateSaveDataInfo.
	/// While SaveData.IsCurrentSaveLoad reports true, BOOT and the opening route to
	/// CREATE_DATA_INFO and wait there.
	/// </summary>
	public GameCore()
	{
		//	inform
		InitUserProfile();
		//	party
		m_partyWork = new PartyWork();

		m_playerWork = new PlayerWork [PLAYER_WORK_NUM];

		m_commonWork = new CommonWork();

		//----------------------------------------
		// キーコンフィグ初期値設定
		KeyConfig.InitKeyBoardConfig();

		m_scriptDrive = new ScriptDrive();
		m_field = new Field();
		m_areamp = new AreaMap();

		m_menuManager = MenuManager.Instance;

		// Three shared message windows. Update draws all three every frame, and the opening guide
		// message uses index 2.
		m_window = new Window [3];
		m_window [0] = new Window();
		m_window [1] = new Window();
		m_window [2] = new Window();

		m_scriptDrive.SetUp();

		//	battle
		m_battle = new BattleLogic.BattleScene();
		m_battle.setup();
		//	trade
		m_trade = new Trade();
		TradeData.Load();
		// ショップ
		ShopData.Load();
		ScenarioManager.Load();
		m_partyWork.init();
		BattleWork.init();

		// ショップ
		ShopData.Load();

		ScreenSaveWork.Read();

		for( int i=0; i<PLAYER_WORK_NUM; i++ )
		{
			// Each slot gets its own object, and PlayerWork.Init then receives both the index and
			// the whole array.
			m_playerWork[i] = new PlayerWork();
			PlayerWork.Init( i, m_playerWork );
		}

		// ウォルターとチャドの防具は被るので２つ作る
		for( int i = 33; i < 41; i++ )
		{
			// Slots 33 to 40 are overwritten with the object in slot 18. Those nine indexes
			// therefore share one PlayerWork, and a change made through any of them shows in all
			// of them.
			m_playerWork[i] = m_playerWork[18];
		}

		SaveData.CreateSaveDataInfo();
	}



	/// <summary>
	/// True while the quit dialog is open; IsPause exposes it.
	/// </summary>
	static public bool m_isResetDialog = false;
	/// <summary>
	/// Pending request to open the dialog, set by the view-switch input. It stays pending while
	/// m_isResetDialogActive is false and acts once that flag is true again.
	/// </summary>
	static public bool m_collResetDialog = false;
	/// <summary>
	/// Cleared by the OPENNING state and set again by TITLE, so the dialog cannot open over the
	/// logos or the demo.
	/// </summary>
	static public bool m_isResetDialogActive = true;

	static public bool isNonFadeEventBattle = false;	// フェィドをしないイベント戦闘かどうか
	public static bool IsPause(){ return m_isResetDialog; }

	/// <summary>
	/// Set to 8 after an ordinary escape from battle.
	/// </summary>
	static public int m_escape_counter = 0;

	static private MenuResetDialog	m_resetDialog;


	/// <summary>
	/// Plays the company logos and/or the opening demo as a small state machine. GameCore.Update
	/// calls Update once per frame, and Update returns true only from END, after Term has freed its
	/// resources. A skip input in the later stages sets m_abort. The next Update then tears
	/// everything down and calls SoftReset(1), which sends GameCore toward the title.
	/// </summary>
	private class Openning
	{
		private enum State
		{
			INIT,
			GUIDE_MESSAGE,
			INIT_LOGO,
			SEQX_LOGO,
			LOGO_CHANGE,
			ARTE_LOGO,
			DEMO_INIT,
			DEMO,
			LOGO_END,
			END,
		};

		/// <summary>
		/// Bit flags for m_type. LOGO shows the logos, OPENNING runs the demo, and LOGO_OPENNING
		/// (3) does both.
		/// </summary>
		public const int LOGO = 0x01;
		public const int OPENNING = 0x02;
		public const int LOGO_OPENNING = (LOGO|OPENNING);

		/// <summary>
		/// Set when the sequence starts and cleared by the TITLE state.
		/// </summary>
		static public bool		m_isOpenning			= false;

		/// <summary>
		/// Counts updates while a logo is fully faded in; reset to 0 at each logo change.
		/// </summary>
		private int				m_timer;
		private GS.Sprite		m_logo;
		private State			m_state;
		/// <summary>
		/// Set by a skip. Each logo state clears it at the points where a skip must not count. The
		/// top of Update acts on any value still set.
		/// </summary>
		private bool			m_abort;
		private int				m_type;

		public Openning( int type=LOGO_OPENNING )
		{
			m_type = type;
		}

		/// <summary>
		/// Fills window 2 with menu text 1500 in a 580x250 box centred on (480,270), which puts its
		/// corner at (190,145). A touch-down clears the window and moves to INIT_LOGO before
		/// anything is drawn.
		/// </summary>
		private	void	GuideMessage()
		{
			Window window	= m_window[2];
			int szX			= 580;
			int szY			= 250;
			string str		= MenuListText.GetText(MenuSheetType.CMD, 1500);

			window.Clear();
			if ( InputManager.is_touch_down() )
			{
				m_state = State.INIT_LOGO;
				return;	// タッチしたら画面がガカッと変わるのを防止。
			}
			window.SetType( 0);		// ウィンドウ作成
			window.SetPos( 480-(szX/2), 270-(szY/2) );
			window.SetSize( szX, szY );
			window.AddString( str, 16, 16, 0 );
			window.m_disp_cursor = false;
		}
		
		public bool Update()
		{
			// An abort set by a skip on the previous frame ends the sequence here. Resources are
			// freed, and soft reset option 1 makes BOOT go straight toward the title instead of
			// replaying the logos.
			if ( m_abort )
			{
				Term();
				SoftReset( 1 );
				return false;
			}

			if ( Skip() )
			{
				// Skips before SEQX_LOGO are ignored. From SEQX_LOGO on, sound fades out and
				// m_abort is set; the current state then decides whether the flag advances the
				// sequence or ends it.
				if ( (int)m_state >= (int)State.SEQX_LOGO ) {
					SoundManager.FadeStopAll( 1000 );
					m_abort = true;
				}
			}

			switch( m_state )
			{
			case State.INIT:
				m_isOpenning = true;
				m_logo = new GS.Sprite();
				m_scriptDrive.Clear();	// デバッグメニューのスクリプト実行中になんかをやってるせいでスクリプトドライブが抜けるタイミングがおかしくなる。
				// Without the LOGO bit the sequence goes straight to the demo setup.
				if ( (m_type & LOGO) != 0 )
				{
					m_state = State.INIT_LOGO;
				}
				else
				{
					m_state = State.DEMO_INIT;
				}
				SoundManager.StopBGM();
				SoundManager.StopSE();
				m_abort = false;
				break;
			case State.GUIDE_MESSAGE:
				GuideMessage();
				break;
			case State.INIT_LOGO:
				m_logo.Load( "menu/logo/daltalor_logo.png" );
				m_state = State.SEQX_LOGO;
				m_abort = false;
				GS.FadeIn(30);
				break;
			case State.SEQX_LOGO:
				if ( GS.FadeIsEnd() )
				{
					// Once the fade-in has finished, the logo holds for 91 updates, because the
					// post-increment compares the old value. A pending skip instead moves to
					// LOGO_CHANGE without FadeOut and clears m_abort. A skip here therefore
					// replaces the first logo rather than ending the sequence.
					if ( m_timer++ >= 90 || m_abort )
					{
						if ( !m_abort )
						{
							GS.FadeOut(30);
						}
						m_timer = 0;
						m_state = State.LOGO_CHANGE;
						m_abort = false;
					}
				}
				else	m_abort = false;	// SEQXロゴが見えた状態になるまでskipを無効にする
				break;
			case State.LOGO_CHANGE:
				// Skips are dropped while the second logo is loaded and faded in.
				m_abort = false;
				if ( GS.FadeIsEnd() )
				{
					m_logo.Load( "menu/logo/arte_logo.png" );
					GS.FadeIn(30);
					m_state = State.ARTE_LOGO;
				}
				break;
			case State.ARTE_LOGO:
				if ( GS.FadeIsEnd() )
				{
					// The second logo holds the same 91 updates. Once its fade-in has ended, a
					// skip is no longer cleared, so the next Update aborts. With the OPENNING bit
					// the demo follows a white fade-out; otherwise the sequence goes to LOGO_END.
					if ( m_timer++ >= 90 )
					{
						m_timer = 0;
						if ( (m_type & OPENNING) != 0 )
						{
							// 簡易フェードだとSEQXのロゴと同じになるのでフルフェード使う
							GS.FadeOut_White( 30 );
							m_state = State.DEMO_INIT;
						}
						else
						{
							GS.FadeOut(30);
							m_state = State.LOGO_END;
						}
					}
				}
				else m_abort = false;	// ARTEロゴが見えた状態になるまでskipを無効にする
				break;
			case State.LOGO_END:
				if ( GS.FadeIsEnd() )
				{
					// After the fade-out finishes, FadeIn(20) starts and END returns true on the
					// following call.
					GS.m_draw_lr_mask = true;
					m_state = State.END;
					GS.FadeIn(20);
				}
				break;

				// オープニング
			case State.DEMO_INIT:
				//	フェードアウトが終わり次第解放開始
				if ( GS.FadeIsEnd() )
				{
					GS.m_fade_delay		=	2;
					GS.m_draw_lr_mask	= true;
					m_logo.Term();
					m_logo = null;

					m_scriptDrive.SetEvent( "opdemo" );
					m_state = State.DEMO;
				}
				break;
			case State.DEMO:
				// While m_masscombat exists, it is updated in place of the script drive and the
				// field.
				if ( m_masscombat != null )
				{
					m_masscombat.Update();
				}
				else
				{
					m_scriptDrive.Update();
					m_field.Update();
				}
				EventUtil.UpdateSSMovie();
				// The demo ends when script work byte 0xFE holds 2. The script is then cleared and
				// END fades in.
				if ( m_scriptDrive.data.workMem[0xFE] == 0x02 )
				{
					m_scriptDrive.Clear();
					m_state = State.END;
					GS.FadeIn(20);
				}
				break;
			case State.END:
				// Frees everything and returns true, so GameCore drops this object and moves on to
				// the title or the save-info state.
				Term();
				return true;
			}

			// The sprite is drawn after the state logic on every frame it exists.
			if ( m_logo != null ) m_logo.Draw();
			return false;
		}

		/// <summary>
		/// Stops sound effects, frees the logo sprite if present, terminates the area map and any
		/// mass combat, and releases preloaded SS data. Both the abort path and END call it.
		/// </summary>
		private	void	Term()
		{
			SoundManager.StopSE();
			if ( m_logo != null )
			{
				m_logo.Term();
				m_logo = null;
			}
			m_areamp.Term();
			if ( m_masscombat != null )
			{
				m_masscombat.Term();
				m_masscombat = null;
			}
			SSObject.ReleasePreLoadData(null);
		}

		/// <summary>
		/// Reports a touch release, or any of the cancel, back or next commands, on this frame.
		/// </summary>
		private bool Skip()
		{
			if (InputManager.is_touch_up() ||
				InputManager.IsInputOne(InputManager.kind_btn_msg.CC_CMD_CANCEL |
										InputManager.kind_btn_msg.CC_CMD_BACK |
										InputManager.kind_btn_msg.CC_CMD_NEXT))
			{
				return	true;
			}
			//	default
			return false;
		}
	};

	/// <summary>
	/// Non-null while a logo or opening sequence runs. The LOGO_OPENNING, LOGO and OPENNING cases
	/// of Update create it, and it is nulled when the sequence finishes and at BOOT.
	/// </summary>
	private Openning	m_openning;

	private int				GetCharacterScreenX( Character speaker )	{ return speaker.GetScreenX(); }
	static private int		GetCharacterScreenY( Character speaker )	{ return speaker.GetScreenY(); }
	/// <summary>
	/// These return the NPC's cell coordinates from the field, or 0 when GetNpc finds no NPC.
	/// </summary>
	static private int		GetNPCScreenX( int speaker_mapinfo_no )		{ Character speaker=GetNpc(speaker_mapinfo_no); return (speaker!=null?speaker.m_cell_x:0); }
	static private int		GetNPCScreenY( int speaker_mapinfo_no )		{ Character speaker=GetNpc(speaker_mapinfo_no); return (speaker!=null?speaker.m_cell_y:0); }

	// ユーザー情報初期化
	static public void		InitUserProfile()
	{
		// Only the first call builds the profile; later calls keep the existing one.
		if( m_userProfile != null ) return;

		m_userProfile = new UserProfile();

		// Steam's reported game language picks the text set and font size. "japanese" gives
		// language 0 at size 30; any other value gives language 1 at size 24.
		if ( Steamworks.SteamApps.GetCurrentGameLanguage() == "japanese" ) {
			m_userProfile.language = 0;
			GS.FontSize = 30f;
		} else {
			m_userProfile.language = 1;	// 日本語以外は英語読込みにしようということになったらしいです
			GS.FontSize = 24f;
		}
	}

	//	static public members
	static public void		InitWork()
	{
		// Rebuilds party and player work the same way the constructor does, including the slot 18
		// aliasing, and clears PlayerCleate.isInheritance.
		m_partyWork = new PartyWork();

		m_playerWork = new PlayerWork [PLAYER_WORK_NUM];
		
		for( int i=0; i<PLAYER_WORK_NUM; i++ )
		{
			m_playerWork[i] = new PlayerWork();
			PlayerWork.Init( i, m_playerWork );
		}

		// ウォルターとチャドの防具は被るので２つ作る
		for( int i = 33; i < 41; i++ )
		{
			m_playerWork[i] = m_playerWork[18];
		}

		m_partyWork.init();
		BattleWork.init();
		PlayerCleate.isInheritance = false;
	}

	static public BgMap		GetBg()			{ return m_field.m_bg; }
	static public BgMap.FloorInfo		GetFloorInfo() { return m_field.m_floor_info; }	// マップ情報データ
	static public Character	GetPlayer()		{ return m_field.m_player; }
	static public Character	GetNpc( int no)	{ return m_field.GetNpc( no ); }




	// 強制的にソフトウェアリセットを行う
	static public void CallSoftWareReset()
	{
		// Releases the trade manager and raises the flag. The reset itself happens in the next
		// Update, which terminates the field and area map and lets the current state's case return
		// to BOOT or leave the menu.
		TradeManager.Release();
		m_isSoftWareReset = true;
	}

	// イベントを起す
	static public void EventSet( string name, int npc_no )
	{
		// With event triggers off in the config, the event is dropped entirely. Unlike the numeric
		// overload, this one does not set m_is_event.
		if ( m_userProfile.eventTrigger == (int)SystemConfig.EventTrigger.Off )
		{
			Debug.Log( "event trigger off" );
			return;
		}

		m_field.SetEventMode( true );	// イベント中はコマンド入力操作無効

		m_scriptDrive.SetEvent( name, npc_no );
	}




	static public void EventSet( int no, int npc_no )
	{
		// The number is resolved to a script name and logged before the trigger check, so the log
		// appears even when triggers are off.
		string npc_script = Data.GetScriptName( no );
		Debug.Log( "script=" + npc_script );

		if ( m_userProfile.eventTrigger == (int)SystemConfig.EventTrigger.Off )
		{
			Debug.Log( "event trigger off" );
			return;
		}

		//	イベント状態をセット
		m_is_event = true;
		m_field.SetEventMode( true );	// イベント中はコマンド入力操作無効
		
		m_scriptDrive.SetEvent( npc_script, npc_no );
	}




	static public void EventStart()
	{
		// Marks an event as running and blocks field command input without starting a script.
		m_is_event = true;
		m_field.SetEventMode( true );	// イベント中はコマンド入力操作無効
	}
	static public void EventEnd()
	{
		// Also clears isNonFadeEventBattle, so that setting lasts at most until the event ends.
		m_is_event = false;
		m_field.SetEventMode( false );	// イベント中はコマンド入力操作無効
		isNonFadeEventBattle = false;
	}

	static public bool IsEvent()
	{
		return m_is_event;
	}
	

	public static void					ScenarioStart()
	{
		// Sets the field's black-map flag, then picks the start event from _tsuikajun[0].
		m_field.m_black_map	=	true;

		//	scenario start
		switch( m_partyWork._tsuikajun[0] )
		{
		case 0:	m_scriptDrive.SetEvent( "startJulian" );	break;
		case 1:	m_scriptDrive.SetEvent( "startEllen" );		break;
		case 2:	m_scriptDrive.SetEvent( "startSarah" );		break;
		case 3:	m_scriptDrive.SetEvent( "startThomas" );	break;
		case 4:	/* カーリド */
				// This start also prepares combat data before its event: operation slot 5 becomes
				// 44, formation 2 becomes 6, and the matching form and operation flags are
				// switched.
				m_partyWork._combat_ope1[5] = 44;
				m_partyWork._combat_form2 = 6;
				m_partyWork._combat_formflag[2] = false;
				m_partyWork._combat_formflag[6] = true;
				m_partyWork._combat_opeflag[44] = true;
				m_scriptDrive.SetEvent( "startKhalid" );		break;
		case 5:	m_scriptDrive.SetEvent( "startMikhail" );	break;
		case 6:	m_scriptDrive.SetEvent( "startMonica" );	break;
		case 7:	m_scriptDrive.SetEvent( "startKatarina" );	break;
		default:	// ここに、新たに作ったキャラの初期イベントを記載する
			m_scriptDrive.SetEvent( "1stInitialize" );
			{
				// Any other value runs 1stInitialize and jumps to cell (32,51) with direction 1.
				// The map is the one named by the GameMain component on the main camera, or m03f1a
				// when that component is absent or its name is empty.
				GameMain gm = Camera.main.GetComponent<GameMain>();
				if ( gm != null && !string.IsNullOrEmpty( gm.m_map_name ) )
				{
					m_field.MapJumpSet( BgMap.GetFloorIndex( gm.m_map_name ), 32, 51, 1 );
				}
				else
				{
					m_field.MapJumpSet( BgMap.GetFloorIndex( "m03f1a" ), 32, 51, 1 );
				}
			}
			break;
		}
		// Runs for every case and registers the formation flags for the starting character.
		GameCore.m_partyWork.register_form_flag_by_player( GameCore.m_partyWork._tsuikajun[ 0 ] );
		GameMain.m_menu_mode = GameMain.MenuMode.NONE;
	}

	// パーティワーク 格納
	//---------------------------------------------------------------
	static public void Store()
	{
		// Copies field state into PartyWork before a save: a version stamp, the hero's position
		// and facing, every NPC, and the previous-map position. BattleEnd calls this just before
		// SaveData.Save(0).
		m_partyWork._data_version = 4;

		// 主人公
		m_partyWork._hero_pos_x = m_field.m_player.m_cell_x;
		m_partyWork._hero_pos_y = m_field.m_player.m_cell_y;
		m_partyWork._hero_dir = m_field.m_player.m_dir;

		// イベントキャラ
		m_partyWork._map_npc_count = m_field.m_npc.Count;
		// NPC data is indexed in step with m_scriptDrive.r3Actor, so the actor list must cover
		// every field NPC.
		for( int i = 0; i < m_partyWork._map_npc_count; i++ )
		{
			m_partyWork._npc_cell_x[i] = m_field.m_npc[i].m_cell_x;
			m_partyWork._npc_cell_y[i] = m_field.m_npc[i].m_cell_y;
			m_partyWork._npc_x[i] = m_field.m_npc[i].m_x;
			m_partyWork._npc_y[i] = m_field.m_npc[i].m_y;
			// Packs four values into one int: facing in the low bits, bit 7 for m_flag_ok, event
			// type from bit 8, and speed from bit 16. For example, facing 2, flag set, event type
			// 3 and speed 1 give 2|128|768|65536 = 66434.
			m_partyWork._npc_dir[i] = m_field.m_npc[i].m_dir | ( m_field.m_npc[i].m_flag_ok ? 128 : 0 ) | ( m_field.m_npc[i].m_event_type << 8 ) | ( m_field.m_npc[i].GetSpeed() << 16 );
			m_partyWork._npc_hide[i] = m_field.m_npc[i].m_hide;
			m_partyWork._npc_obj_no[i] = m_field.m_npc[i].m_obj_no;
			m_partyWork._npc_event[i] = m_field.m_npc[i].m_event;
			m_partyWork._npc_move_ptn[i] = m_field.m_npc[i].m_move_ptn;
			m_partyWork._npc_actionVM_counter[i] = m_scriptDrive.r3Actor[i].getActionCounter();
			m_partyWork._npc_floor[i] = m_field.m_npc[i].m_floor;	// 4Fマップに配置する人物の所属マップ
		}

		m_partyWork._hero_prev_map_id			= m_field.m_prev_map_id;
		m_partyWork._hero_prev_pos_x			= m_field.m_prev_map_pos_x;
		m_partyWork._hero_prev_pos_y			= m_field.m_prev_map_pos_y;

		SoundManager.StoreFieldBGM();
	}

	// パーティワーク 初期化
	//---------------------------------------------------------------
	static public void Restore()
	{
		// Sets m_restore on the field and copies back only the previous-map id and position. The
		// hero and NPC values that Store writes are not copied back here.
		m_field.m_restore	= true;

		m_field.m_prev_map_id			= m_partyWork._hero_prev_map_id;
		m_field.m_prev_map_pos_x		= m_partyWork._hero_prev_pos_x;
		m_field.m_prev_map_pos_y		= m_partyWork._hero_prev_pos_y;

		SoundManager.RestoreFieldBGM();
	}

	// また、デバッグメニューにリセットボタンを作ると、
	// ウィンドウが表示されていた時にウィンドウを消さないと、リセット和とした直後にウィンドウ表示処理が行われて、ウィンドウが残ってしまいますね。
	static public void CloseAllWindow()
	{
		// Clears all three windows. BattleStart and SoftReset call this so no window stays on
		// screen across the switch.
		for( int i = 0; i < 3; i++ ) m_window[i].Clear();
	}

	// ゾーン戦闘開始
	static public void ZakoBattleStart( int opt, Character encounter, int event_battle_id=0 )
	{
		//----------------------------------------
		// コンフィグ設定「自動戦闘」「即勝利」の場合は自動戦闘し画面操作ができない
		// 判定はソースの方が都合が良いので
		if ( m_userProfile.battleTrigger == (int)SystemConfig.BattleTrigger.Auto ||
			 m_userProfile.battleTrigger == (int)SystemConfig.BattleTrigger.AlwaysWin )
		{
			// Auto and always-win configs skip the battle: the encounter is hidden and nothing
			// else changes.
			encounter.m_hide = true;
			return;
		}

		// Kept so that BattleEnd can hide the encounter after a win.
		m_encounter = encounter;

		EncountInfo info = GetEncountInfo();
		info.Dump();

		BattleWork.bg_filename		= info.m_btl_bg_fname;
		BattleWork.dungeon_level	= info.m_dungeon_lv;
		BattleWork.monster_level	= info.m_monster_lv;
		BattleWork.monster_kind_id	= info.m_monster_id;
		// 場所（敵の出現場所）
		BattleWork.place_id			= info.m_place_id;

		//------------------------
		BattleWork.player_map_dir	= m_field.m_npc[0].m_dir;
		BattleWork.player_map_x		= m_field.m_npc[0].m_cell_x;
		BattleWork.player_map_y		= m_field.m_npc[0].m_cell_y;
		//------------------------
		BattleWork.encounter_map_x	= encounter.m_cell_x;
		BattleWork.encounter_map_y	= encounter.m_cell_y;
		BattleWork.encounter_map_dir = encounter.m_dir;
		BattleWork.player_map_dash	= info.m_dash;
		BattleWork.from_debug_menu = false;

		// A nonzero event battle id goes through BossBattleStart, which re-reads the encounter
		// info and always passes option -3.
		if ( event_battle_id != 0 )
		{
			BossBattleStart( event_battle_id );
		}
		else
		{
			BattleStart( opt );
		}
	}

	public static void				ScriptBattleStart( int opt )
	{
		// コンフィグ設定「即勝利」の場合は戦闘に入らない
		if ( m_userProfile.battleTrigger == (int)SystemConfig.BattleTrigger.AlwaysWin )
		{
			return;
		}

		m_encounter	= null;
		// With formationOn, the positions are fixed at player (100,100) and encounter (100,50).
		// Without it, dash is forced and formationOn is switched on, so the next script battle
		// uses the fixed positions.
		if ( m_scriptDrive.formationOn )
		{
			BattleWork.player_map_dir	=	0;
			BattleWork.player_map_x		=	100;
			BattleWork.player_map_y		=	100;
			BattleWork.encounter_map_x	=	100;
			BattleWork.encounter_map_y	=	50;
			BattleWork.player_map_dash	=	false;
		}
		else
		{
			BattleWork.player_map_dash	=	true;		// 必ずダッシュになる
			m_scriptDrive.formationOn	=	true;
		}
		BattleWork.from_debug_menu	= false;

		BattleStart( opt );
	}

	public static void				BossBattleStart( int listNo )
	{
		// コンフィグ設定「即勝利」の場合は戦闘に入らない
		if ( m_userProfile.battleTrigger == (int)SystemConfig.BattleTrigger.AlwaysWin )
		{
			return;
		}

		EncountInfo info = GetEncountInfo();
		info.Dump();

		BattleWork.bg_filename		= info.m_btl_bg_fname;
		BattleWork.dungeon_level	= info.m_dungeon_lv;
		BattleWork.monster_level	= info.m_monster_lv;
		BattleWork.event_battle_id=listNo;
		BattleWork.from_debug_menu	= false;

		BattleStart( -3 );
	}

	// バトル開始
	static public void				BattleStart( int opt )
	{
		// Switches to BATTLE after releasing the field texture; the battle scene runs from the
		// next Update.
		CloseAllWindow();

		BattleWork.battle_opt = opt;

		m_field.ReleaseTexture();
		m_state = State.BATTLE;
		GameMain.m_menu_mode = GameMain.MenuMode.BATTLE_TOP;

		DebugMenu.m_commandList = false;	// バトルは持ち込めないので、非表示にしておく
	}

	//	battle end
	static public void				BattleEnd()
	{
		// Picks the return path from the battle result. It then clears the per-battle flags and
		// may autosave. Unless this was a non-fade event battle, it also redirects the script to
		// the btlendall label.
		switch( BattleWork.battle_state_id )
		{
		case BattleWork.kind_id_battle_state.ESCAPE:

			// オープニング初回戦闘の逃走終了後はタイトルに戻る
			if ( BattleWork.op_ev_btl_flag == true && BattleWork.event_battle_id >= 241 )
			{
				GameCore.m_state = State.TITLE;
			}
			else
			{
				// ※ベラチーノのボスつおい
				// ※ヒャッカラドラゴンの倒せない前提でのボスつおいの逃走
				// ※デンガーナ王国 クラーゲンのボス負けイベント13831対応
				if ( BattleWork.event_battle_id != 82 && BattleWork.event_battle_id != 65 && BattleWork.event_battle_id != 72 )
				{	SoundManager.StopBGM();	}
				SoundManager.RestoreFieldBGM();
				m_escape_counter = 8;
				m_state = State.FIELD;
			}
			break;
		case BattleWork.kind_id_battle_state.HERO_DEAD:

			SoundManager.StopBGM();
			m_isSoftWareReset = true;
			m_state = State.FIELD;
			break;

		case BattleWork.kind_id_battle_state.LOSE:

			SoundManager.StopBGM();
			// A loss returns to the field without a reset only when zenmetsu_shinai_yo_flag is set
			// and the party number is not 1. Otherwise, debug and normal losses both request a
			// soft reset, which the FIELD case turns into BOOT.
			if ( BattleWork.zenmetsu_shinai_yo_flag && m_partyWork._party_number != 1 )
			{
				m_state = State.FIELD;
			}
			else
			{
				if ( BattleWork.from_debug_menu == true )
				{
					m_isSoftWareReset = true;
					m_state = State.FIELD;
				}
				else
				{
					m_isSoftWareReset = true;
					m_state = State.FIELD;
				}
			}
			break;

		case BattleWork.kind_id_battle_state.END_WIN:

			// サブイベント戦闘中なら再読み込み
			if ( BattleWork.op_ev_btl_flag == false && BattleWork.end_bgm_flag == false )
			{	SoundManager.StopBGM();	SoundManager.RestoreFieldBGM();	}
			// A won encounter is hidden and its m_flag_ok cleared, so it is gone when the field
			// resumes.
			if ( m_encounter != null )
			{
				m_encounter.m_hide = true;
				m_encounter.m_flag_ok = false;
			}
			m_state = State.FIELD;
			break;
		case BattleWork.kind_id_battle_state.WIN:
		default:

			// サブイベント戦闘中なら再読み込み
			if ( BattleWork.op_ev_btl_flag == false && BattleWork.end_bgm_flag == false )
			{
				SoundManager.StopBGM();
				// Field BGM is not restored while a reset is pending.
				if (!GameCore.m_isSoftWareReset) {
					SoundManager.RestoreFieldBGM();
				}
			}
			if ( m_encounter != null )
			{
				m_encounter.m_hide = true;
				m_encounter.m_flag_ok = false;
			}
			m_state = State.FIELD;
			break;
		}

		BattleWork.op_ev_btl_flag = false;	// オープニングバトル以外はfalse
		BattleWork.ed_ev_btl_flag = false;	// エンディングバトル以外はfalse

		m_encounter	=	null;
		GameMain.m_menu_mode = GameMain.MenuMode.NONE;

		// なるべく判定は構築部で
		if ( !m_scriptDrive.eventCall && 
			 BattleWork.battle_state_id != BattleWork.kind_id_battle_state.LOSE &&
			 BattleWork.battle_state_id != BattleWork.kind_id_battle_state.END_LOSE &&
			 BattleWork.battle_state_id != BattleWork.kind_id_battle_state.HERO_DEAD &&
			GameCore.m_isSoftWareReset == false )
		{
			// Autosave to slot 0 happens only when no script event call is active, the result was
			// not a loss or hero death, and no reset is pending. Store runs first so that the save
			// holds the current field state.
			Store();
			SaveData.Save( 0 );
		}

		// 直接戦闘に移行したバトルはフェードアウトの必要がない。
		if( !isNonFadeEventBattle )
		{
			// 全滅復活時間差対策
			ScriptDrive script		= GameCore.m_scriptDrive;
			// Jumps the script to btlendall. EventStart blocks input, the label is written to the
			// memory monitor, LoadEvent rewrites the running program at that label, and proceed is
			// set false.
			string labelName		= "btlendall";
					int labelIndex			= script.SearchScriptLabelIndex( labelName );
					GameCore.EventStart();
					Debug.Log( labelName );

					// ラベル情報とコールスタックをメモリモニターへ
					script.memoryMonitor.Write( "gotoLabel < " + labelName + " >", Color.black, Color.yellow );
					// 書き換え
					script.LoadEvent( labelName, labelIndex );

					script.sourceMonitor.SetFocus( script.programCounter );
					script.proceed		= false;
		}
		// Both one-battle flags are reset whatever the result.
		isNonFadeEventBattle = false;
		BattleWork.end_bgm_flag = false;
		// Records the party's best skill level in HeroStats after every battle.
		HeroStats.SkillHighestLevel( m_partyWork.get_best_skill_lv() );
	}

	//!	masscombat
	static public void				MassCombatStart( int _id0, int _id1, int _id2 )
	{
		// Starts a mosaic fade-out only when the screen is not already faded, and stores the three
		// ids for MCMain. The real setup waits in MASSCOMBAT_INIT until both the fade and the
		// transition end. A nonzero second id also fades out the BGM.
		if ( GS.FadeIsFadeOut() == false )
		{
			GS.TransitionSetMosaic( 20, GS.TransitionMode.MOSAIC_FADE_OUT );
		}

		MCMain.id0 = _id0;
		MCMain.id1 = _id1;
		MCMain.id2 = _id2;
		m_state = State.MASSCOMBAT_INIT;

		//	bgm and force formation flag
		if ( _id1 != 0 )	{
			SoundManager.FadeStopBGM(1000);
		}
	}

	static private void				MassCombatInit()
	{
		int			buf;

		//	set flag
		buf	=	GetBank7EValue( 64217, 0 );
		// Unpacks the byte most significant bit first into bit 0 of _combat_unitflag[0..7], so
		// 0x81 marks units 0 and 7. Both addresses resolve to _bank7e entries through
		// s_bank7e_addr. Bits are only added, never cleared.
		for ( int i=0; i<8; i++ )
		{
			if ( (buf & 128) != 0 )
			{
				m_partyWork._combat_unitflag[i]		|=		1;
			}
			buf <<= 1;
		}

		buf	=	GetBank7EValue( 64218, 0 );
		for ( int i=0; i<8; i++ )
		{
			if ( (buf & 128) != 0 )
			{
				m_partyWork._combat_unitflag[i+8]	|=		1;
			}
			buf <<= 1;
		}
		
		// init
		// ワーク 初期化
		int battle_id =		MCMain.id1;
		// For the listed battle ids, the two source bytes are kept unless the mass combat debug
		// flag is set. For every other id, they are zeroed after use.
		if ( battle_id >= 1 && battle_id <= 4 
		  || battle_id == 9 || battle_id == 10 || battle_id == 12 || battle_id == 13
		  || battle_id == 15 || battle_id == 16 || battle_id == 18 || battle_id == 19 || battle_id == 20 )
		{
			if ( !DebugMenu.m_mc_debug_battle ) { }
			else
			{
			SetBank7EValue( 64217, 0, 0 );
			SetBank7EValue( 64218, 0, 0 );
			}
		}
		else
		{
			SetBank7EValue( 64217, 0, 0 );
			SetBank7EValue( 64218, 0, 0 );
		}

		// INIT_ALL runs once right away, and INIT_PROC is left for later Update calls. Battle id 0
		// outside debug sends the game to LOGO instead of MASSCOMBAT.
		m_masscombat				=	new MassCombat.MCMain();
		m_masscombat.state			=	MassCombat.MCMain.STATE.INIT_ALL;
		m_masscombat.Update();
		m_masscombat.state			=	MassCombat.MCMain.STATE.INIT_PROC;
		if ( battle_id == 0 && DebugMenu.m_mc_debug_battle == false )
		{
			m_state					= State.LOGO;
		}
		else
		{
			m_state					= State.MASSCOMBAT;
		}
	}
	
	static public void				MassCombatEnd()
	{
		// Returns to FIELD and drops the mass combat object.
		m_state = State.FIELD;

		m_masscombat				= null;
	}

	//---------------------------------------------------------------
	static public void				MassCombatResetEnd()
	{
		// Clears the reset request and restarts at BOOT, where m_rest_opt decides between a full
		// boot and the title.
		m_isSoftWareReset			= false;
		m_state						= State.BOOT;
	}

	// フラグを返す
	static public int				GetFlag( int id )	{ return m_partyWork._flag_tbl[id]; }
	// フラグを設定する
	static public void				SetFlag( int id, int val )	{ m_partyWork._flag_tbl[id] = val; }

	// フラグを返す
	static public int				GetTBoxFlag( int id )	{ return m_partyWork._box_flag_tbl[id]; }
	// フラグを設定する
	static public void				SetTBoxFlag( int id, int val )	{ m_partyWork._box_flag_tbl[id] = val; }

	// 所持金を返す
	static public int				GetMoney()	{ return m_partyWork._party_money; }

	// 所持金を増減する
	static public void				AddMoney( int val )	{ m_partyWork._party_money = Mathf.Clamp( m_partyWork._party_money+val, 0, int.MaxValue ); }

	// 預かり金を返す
	static public int				GetBankMoney()	{ return m_partyWork.savings; }

	// 預かり金を増減する
	static public void				AddBankMoney( int val )	{ m_partyWork.add_savings( val ); }

	/// <summary>
	/// Addresses that have their own slot in _bank7e; GetBank7EID returns an address's position in
	/// this table.
	/// </summary>
	static int[]					s_bank7e_addr	= new int[]
													{
														0xFAC9,
														0xFAD9,
														0xFADA,
														0x130F,
														0xFAE4
													};
	static public int				GetBank7EID( int addr )
	{
		// An address missing from the table falls back to the last _bank7e slot with a warning, so
		// all unknown addresses share that one slot. For example, 0xFAD9 gives 1.
		int					ret	=	m_partyWork._bank7e.Length-1;

		for ( int i=0; i<s_bank7e_addr.Length; i++ )
												{	if ( s_bank7e_addr[i]			!=		addr )	continue;
													ret	=	i;
													break;
												}// for
		if ( ret == m_partyWork._bank7e.Length-1 )
		{
			Debug.LogWarning( "bank7e addr = " + addr.ToString("X") );
		}

		return	ret;
	}

	// 特殊フラグを設定する
	static public void				SetBank7EValue( int addr, int val, int opt=0 )
	{
		// Dispatches on the address. Explicit cases write named party or field values. Address
		// ranges then map onto script work memory, packed flag nibbles and item stock, and
		// anything else goes to _bank7e. The case labels are decimal; for example, 62222 is
		// 0xF30E, the address GetBank7EValue reads for the same field.
		switch( addr )
		{
		case	61441:	m_field.m_player_pic_id					=	val;
														// Also sets _looks on the player work selected by
														// _tsuikajun[0].
														m_playerWork[ m_partyWork._tsuikajun[0] ]._looks	=	val;	break;
		case	62222:	m_partyWork._hero_map			=	val;					break;
		case	62233:	m_partyWork._party_number		=	val;					break;
		case	62234:	m_partyWork._party_money		=	val;					break;
		case	62236:	m_partyWork.savings		=	val;					break;
		case	62242:	m_partyWork._formation				=	val;					break;
		case	62796:	m_partyWork._battle_count		=	val;					break;
		case	62800:	m_partyWork._scenario_count	=	val;	break;
		// AreaMap
		case	4887:	AreaMap.m_hide_close	= val;	break;
		// 戦闘有効命令
		case	64225:
			// Bits are read most significant first, so 0xA0 turns on _combat_opeflag[24] and [26].
			// Zero bits leave flags unchanged.
			for ( int i = 0; i < 8; i++ )
			{
				if ( ( val & 128 ) != 0 )
				{
					m_partyWork._combat_opeflag[i + 24]		|=		true;
				}
				val <<= 1;
			}
			break;
		case	64226:
			for ( int i = 0; i < 8; i++ )
			{
				if ( ( val & 128 ) != 0 )
				{
					m_partyWork._combat_opeflag[i + 32]		|=		true;
				}
				val <<= 1;
			}
			break;
		case	64227:
			for ( int i = 0; i < 8; i++ )
			{
				if ( ( val & 128 ) != 0 )
				{
					m_partyWork._combat_opeflag[i + 40]		|=		true;
				}
				val <<= 1;
			}
			break;
		// 戦闘ユニットフォーメーション
		case	64234:
			for ( int i = 0; i < 8; i++ )
			{
				if ( ( val & 128 ) != 0 )
				{
					m_partyWork._combat_formflag[i]			|=		true;
				}
				val <<= 1;
			}
			break;
		default:
			if ( addr >= 0xEF00 && addr <= 0xEFFF )	// スクリプト状態局所変数
			{
				// Uses the script work entry at the low 8 bits of the address. With opt 1, the
				// high byte goes into the next entry, so 0x1234 at 0xEF10 stores 0x34 and 0x12;
				// opt 0 keeps only the low byte.
				m_scriptDrive.data.workMem[ addr & 0xFF ] = val & 0xFF;
				if ( opt == 1 )	m_scriptDrive.data.workMem[ ( addr & 0xFF ) + 1 ] = val >> 8;
			}
			else if ( addr >= 0xF46A && addr <= 0xF4EA  )	// フラグワーク
			{
				// Each address holds two 4-bit flags. For example, 0xF46B with 0x5C sets
				// _flag_tbl[2] = 5 and _flag_tbl[3] = 12.
				int				index			= addr - 0xF46A;
				
				index *= 2;
				m_partyWork._flag_tbl[index+0] = (val>>4)&0xF;
				m_partyWork._flag_tbl[index+1] = (val>>0)&0xF;
			}
			else if ( addr >= 0xF36A  && addr <= 0xF469  )	// アイテム所持情報
			{
				// Item stock is indexed from 0xF36A, so 0xF36C writes _stock_item[2].
				int				index			= addr - 0xF36A;
				
				m_partyWork._stock_item[index] = val;
			}
			else
			{
				m_partyWork._bank7e[ GetBank7EID( addr ) ] = val;
			}
			break;
		}
	}
	// 特殊フラグを返す
	static public int				GetBank7EValue( int addr, int opt=0 )
	{
		// Mirror of SetBank7EValue, plus a read-only party-member range. val stays 0 for a
		// party-member field that is not listed.
		int val	= 0;

		switch( addr )
		{
		case	0xEF01:	val = m_field.m_player_pic_id;				break;
		case	0xF30E:	val = m_partyWork._hero_map;			break;
		case	0xF319:	val = m_partyWork._party_number;		break;
		case	0xF31A:	val = m_partyWork._party_money;		break;
		case	0xF31C:	val = m_partyWork.savings;		break;
		case	0xF322:	val = m_partyWork._formation;			break;
		case	0xF54C:	val = m_partyWork._battle_count;		break;
		case	0xF550:	val = m_partyWork._scenario_count;	break;
		// 戦闘有効命令
		case	0xFAE1:
			// Shifts left before each flag, so flag 24 ends up in bit 7. Flags 24 and 26 alone
			// give 0xA0, matching the setter.
			for ( int i = 0; i < 8; i++ )
			{
				val <<= 1;
				if ( ( m_partyWork._combat_opeflag[i + 24] ) ) val |= 1;
			}
			break;
		case	0xFAE2:
			for ( int i = 0; i < 8; i++ )
			{
				val <<= 1;
				if ( ( m_partyWork._combat_opeflag[i + 32] ) ) val |= 1;
			}
			break;
		case	0xFAE3:
			for ( int i = 0; i < 8; i++ )
			{
				val <<= 1;
				if ( ( m_partyWork._combat_opeflag[i + 40] ) ) val |= 1;
			}
			break;
		// 戦闘ユニットフォーメーション
		case	0xFAEA:
			for ( int i = 0; i < 8; i++ )
			{
				val <<= 1;
				if ( m_partyWork._combat_formflag[i] ) val |= 1;
			}
			break;
		default:
			if ( addr >= 0xEF00 && addr <= 0xEFFF )	// スクリプト状態局所変数
			{
				val	= m_scriptDrive.data.workMem[addr & 0xff];
				// With opt 1 it reads a low/high pair, so entries 0x34 and 0x12 give 0x1234.
				if ( opt == 1 )	val += m_scriptDrive.data.workMem[(addr & 0xFF) + 1] * 256;
			}
			else if ( addr >= 0xF46A  && addr <= 0xF4EA )	// フラグワーク
			{
				int				index			= addr - 0xF46A;
				
				index *= 2;
				// Recombines the two nibbles: 5 and 12 give 0x5C.
				val = ( m_partyWork._flag_tbl[ index + 0 ] << 4 ) + m_partyWork._flag_tbl[ index + 1 ];
			}
			else if ( addr >= 0xF000 && addr < 0xF300 )
			{
				// Bits 7 to 10 pick the party position and the low 7 bits pick the field. For
				// example, 0xF096 gives position 1 and field 0x16, the low byte of that member's
				// _hp_max. A position holding 0xFF returns 0 with a warning.
				int				chara			= (addr >> 7) & 0xF;
				int				param			= addr & 0x7f;

				if ( m_partyWork._tsuikajun[ chara ] == 0xFF )
				{
					Debug.LogWarning( "patry idx error = " + chara );
					return val;
				}
				PlayerWork	p_work	= m_playerWork[ m_partyWork._tsuikajun[ chara ] ];

				switch( param )
				{
				case 0x01:	val = p_work._looks;	break;
				case 0x16:	val = p_work._hp_max & 0xFF;	break;
				case 0x17:	val = p_work._hp_max >> 8;		break;
				case 0x1B:	val = p_work._waza_p_max;		break;
				case 0x1D:	val = p_work._jyutu_p_max;		break;
				case 0x25:	val = p_work._slash;			break;
				case 0x26:	val = p_work._beat;				break;
				case 0x27:	val = p_work._thrust;			break;
				case 0x28:	val = p_work._shoot;			break;
				case 0x29:	val = p_work._wrestle;			break;
				case 0x2A:	val = p_work._souryu;			break;
				case 0x2B:	val = p_work._syuchoh;			break;
				case 0x2C:	val = p_work._byakko;			break;
				case 0x2D:	val = p_work._genbu;			break;
				case 0x2E:	val = p_work._sun;				break;
				case 0x2F:	val = p_work._moon;				break;
				default:
					Debug.LogWarning( "patry paramm = " + param );
					break;
				}
			}
			else if ( addr >= 0xF36A  && addr <= 0xF469 )	// アイテム所持情報
			{
				int				index			= addr - 0xF36A;
				
				val = m_partyWork._stock_item[ index ];
			}
			else
			{
				val = m_partyWork._bank7e[GetBank7EID( addr )];
			}
			break;
		}

		return val;
	}
	static public EncountInfo		GetEncountInfo()	{ return m_field.m_encount_info; }
	
	/// <param name="cell_x">Cell x.</param>
	/// <param name="cell_y">Cell y.</param>
	/// <param name="open">If set to <c>true</c> open.</param>
	static public void			DoorOpen( int cell_x, int cell_y, bool open )
	{
		// Cell coordinates go through the GS screen positions and are doubled. Only the 0x90000
		// bits of the cell attribute are passed on.
		int x		= GS.get_screen_x(cell_x) * 2;
		int y		= GS.get_screen_y(cell_y) * 2;
		int attr	= m_field.m_bg.GetAttr( cell_x, cell_y );

		m_field.m_bg.DoorOpen( x, y, open?1:0, attr&0x90000 );
	}




	/// <param name="mapObjIndex">Json上でつけた６桁の Index番号。</param>
	/// <param name="open">If set to <c>true</c> open.</param>
	static public void			DoorOpen( int mapObjIndex, bool open )
	{
		m_field.m_bg.DoorOpen( mapObjIndex, open?1:0 );
	}




	static public void			SetBgObjPos( string name, int x, int y )
	{
		m_field.m_bg.SetObjPos( name, x, y );
	}

	static public void			SetBgObjMove( string name, int dx, int dy )
	{
		m_field.m_bg.SetObjMove( name, dx, dy );
	}

	static public void			SetBgObjDisp( string name, bool sw )
	{
		m_field.m_bg.SetObjDisp( name, sw );
	}

	static public void			SetBgObjAlpha( string name, float alpha )
	{
		m_field.m_bg.SetObjAlpha( name, alpha );
	}



	static public void OpenAreaMap( int no )
	{
		// Each area and world map call starts FadeOut(20) before handing over to m_areamp.
		GS.FadeOut(20);
		m_areamp.OpenAreaMap( no );
	}

	// デンガーナ対応
	static public void StartAreaMap( int no )
	{
		GS.FadeOut(20);
		// Records the area number as the start area before opening it.
		m_areamp.m_start_area_no = no;
		m_areamp.OpenAreaMap( no );
	}

	static public void CloseAreaMap()
	{
		GS.FadeOut(20);
		m_areamp.CloseAreaMap();
	}
	static public bool IsAreaMapClosed()
	{
		return m_areamp.IsClosed();
	}
	static public void OpenWorldMapMap()
	{
		GS.FadeOut(20);
		m_areamp.OpenWorldMap();
	}

	static public void CloseWorldMap()
	{
		GS.FadeOut(20);
		m_areamp.CloseWorldMap();
	}
	static public bool IsWorldMapClosed()
	{
		// Same check as IsAreaMapClosed; both report m_areamp.IsClosed.
		return m_areamp.IsClosed();
	}

	// デバッグメニュー[ワールドマップチェック]対応
	static public void DebugWorldMapFullOpen()
	{
		// 都市　全てオープン
		SetFlag( 0, 0x07 );
		for( int i = 0x04; i <= 0x29; i++ )
		{
			SetFlag( i, 0x0F );
		}
	}

	// menu
	static public string GetPlaceName()
	{
		return MenuListText.GetText( MenuSheetType.TOWN, m_field.m_floor_info.name_id );
	}

	#region Special effect in the Field
	/// <summary>
	/// False while an effect started by FieldSpecial is running. Effects 3, 4, 5 and 7, and unknown
	/// numbers, set it back to true at once; the other effects leave it false.
	/// </summary>
	static public bool	m_fieldSpecialEnd = true;

	static public void	FieldSpecial(int effectNo, int para1, int para2, int para3, string str="")
	{
		m_fieldSpecialEnd	= false;

		switch( effectNo )
		{
		case 0:		Field.d07Event.Init();			break;
		case 1:		Field.d12f1aEvent.Init();		break;
		// Effect 2 casts the current field event to e03outEvnet, so that event type must be active
		// or the cast throws. para1 0 calls Appar; any other value calls StartRain.
		case 2:		Field.e03outEvnet	ev = (Field.e03outEvnet)m_field.m_field_event;
					if ( para1 == 0 )	ev.Appar();
					else				ev.StartRain();
					break;

		case 3:		Field.ShipMoveEvnet.Init();		m_fieldSpecialEnd = true;	break;
		case 4:		Field.AbissEvent.Init();		m_fieldSpecialEnd = true;	break;
		case 5:		Field.VangurdEvent.Init(para1);	m_fieldSpecialEnd = true;	break;
		case 6:		Field.WaveEvent.Init(para1);	break;
		case 7:		Field.WarpEvent.Init(para1);	m_fieldSpecialEnd = true;	break;
		case 8:		Field.d12f1aEvent.Finish();		break;	// デバッグメニューから入る場合、終了コールがないので復帰しない対策
		default:	m_fieldSpecialEnd	= true;			break;
		}
	}
	#endregion



	//++++++++++++++++++++++++++++++++++++++++++++++++++++
	//++++++++++++++++++++++++++++++++++++++++++++++++++++
	//++++++++++++++++++++++++++++++++++++++++++++++++++++
	//++++++++++++++++++++++++++++++++++++++++++++++++++++
	//		LOOP
	public void			Update()
	{
		// While the quit dialog is open, it is updated first, and cancelling resumes sound and
		// releases it; the rest of Update still runs. Otherwise the view-switch input queues a
		// request, which opens the dialog with sound paused once m_isResetDialogActive allows.
		if( m_isResetDialog && m_resetDialog != null )
		{
			m_resetDialog.Update_();
			if( m_resetDialog.IsCancel() )
			{
				SoundManager.ResumeAll();
				m_resetDialog.Release_();
				m_resetDialog = null;
				m_isResetDialog = false;
			}
		}
		else
		{
			if ( InputManager.IsInput( InputManager.kind_btn.CC_CMD_VIEWSW, 0 ) )
			{
				m_collResetDialog = true;
			}

			if ( m_collResetDialog && m_isResetDialogActive )
			{
				SoundManager.PauseAll();
				m_resetDialog			= new MenuResetDialog( MMenu.MENU_ID.QUIT );
				m_resetDialog.Initialize_();
				m_isResetDialog			= true;
				m_collResetDialog		= false;
			}
		}

		// A pending reset terminates the field and area map on every frame it stays set, until a
		// state case below clears it.
		if( m_isSoftWareReset )
		{
			m_field.Term();
			m_areamp.Term();
			m_field.m_state	= Field.State.NORMAL;
		}
		switch( m_state )
		{
		case	State.BOOT:
			// すべての音声を止める
			SoundManager.StopBGM();
			SoundManager.StopSE();
			
			m_scriptDrive.Clear();

			m_openning			= null;
			// m_rest_opt 0 is the first boot, which runs COMMON_WORK_LOAD, its wait state,
			// LOGO_OPENNING and OPENNING before the title. Any other value skips to TITLE, or to
			// CREATE_DATA_INFO while save info is still loading.
			if ( m_rest_opt == 0 )
			{
				GS.m_draw_lr_mask	= false;
				GS.m_draw_full_fade	= true;
				m_state = State.COMMON_WORK_LOAD;
			}
			else if ( SaveData.IsCurrentSaveLoad() )
			{
				// セーブ情報作成中ならそれ優先
				m_state	= State.CREATE_DATA_INFO;
			}
			else
			{
				GS.m_fade_delay		=	5;	// 一瞬真っ暗になるのをどうにかするために、、
				GS.FadeIn(20);
				m_state = State.TITLE;
				m_menuManager.NextMenu( MMenu.MENU_ID.TITLE, false );
			}
			// Reset so that a later BOOT reached without SoftReset takes the full path again.
			m_rest_opt = 0;
			break;
		case State.LOGO_OPENNING:
			// Both entry states create a sequence only if none exists, then fall into OPENNING in
			// the same frame. OPENNING alone creates a demo-only sequence.
			if ( m_openning == null )
			{	m_openning	= new Openning();	}
			m_state = State.OPENNING;
			goto case State.OPENNING;
		case State.LOGO:
			if ( m_openning == null )
			{	m_openning	= new Openning( Openning.LOGO );	}
			m_state = State.OPENNING;
			goto case State.OPENNING;
		case State.OPENNING:
			m_isResetDialogActive = false;
			if ( m_openning == null )
			{	m_openning	= new Openning( Openning.OPENNING );	}
			if ( m_openning.Update() )
			{
				m_openning	= null;
				if ( SaveData.IsCurrentSaveLoad() )
				{
					m_state	= State.CREATE_DATA_INFO;
				}
				else
				{
					m_state = State.TITLE;
					m_menuManager.NextMenu( MMenu.MENU_ID.TITLE, false );
				}
			}
			break;
		case	State.TITLE:
			//	タイトルからオープニングへ行くため
			m_isResetDialogActive  = true;

			GS.m_draw_lr_mask = true;
			Openning.m_isOpenning = false;
			// Full-screen fade drawing turns off once the fade has finished.
			if ( GS.FadeIsEnd() ) GS.m_draw_full_fade = false;
			
			// A pending reset leaves the title menu; this state does not clear the flag.
			if ( m_isSoftWareReset )
			{
				m_menuManager.MenuExit();
			}
			//	menu
			m_menuManager.Update();
			break;
		case	State.FIELD:
			// A reset request is consumed here and runs BOOT in the same frame with m_rest_opt 1.
			if ( m_isSoftWareReset )
			{
				m_isSoftWareReset = false;

				// 初期化
				m_rest_opt = 1;
				m_state = State.BOOT;
				goto case State.BOOT;
			}
			else if ( m_openning != null )
			{
				// A logo sequence that is still present runs from here. The state is set to LOGO
				// so later frames run it through the LOGO and OPENNING cases.
				m_state = State.LOGO;	// m_stateを始めLOGOにしておいてFIELDになったら解放する
				if ( m_openning.Update() )
				{
					m_openning	= null;
					m_state = State.TITLE;
				}
			}
			else
			{
				m_scriptDrive.Update();

				m_field.Update();

				EventUtil.UpdateSSMovie();
			}
			break;
		case	State.BATTLE:
			// サブイベント戦闘スキップ
			if ( m_isSoftWareReset ||
				 ( (BattleWork.op_ev_btl_flag == true && BattleWork.ed_ev_btl_flag == false) && m_battle.is_any_key_down() && (Input.GetKey( KeyCode.F12 ) == false ) ) )
			{
				// Reached on a reset, or when a key press (F12 not held) skips an opening event
				// battle that is not an ending battle. The battle scene is rebuilt from scratch
				// and the game restarts at BOOT with m_rest_opt 1.
				m_battle.reset();
				m_battle = null;
				m_battle = new BattleLogic.BattleScene();
				m_battle.setup();
				BattleWork.SetNonReloadTextureRedmine13897();
				
				m_isSoftWareReset = false;
				m_rest_opt = 1;
				m_state = State.BOOT;
				goto case State.BOOT;
			}
			m_battle.execute();
			break;
		case	State.MENU:
			//	reset goto title
			if ( m_isSoftWareReset )
			{	m_menuManager.MenuExit();	}
			m_menuManager.Update();
			break;
		case	State.ENDING:
			break;
		case	State.MASSCOMBAT_INIT:
			//	field object animation
			m_field.Update();

			// The field keeps animating until both the fade and the transition end; MassCombatInit
			// then builds the combat and switches state.
			if ( GS.FadeIsEnd() && GS.TransitionIsEnd() ) { MassCombatInit(); }
			break;
		case	State.MASSCOMBAT:
			if ( m_isSoftWareReset )
			{
				// A reset terminates the mass combat and restarts at BOOT in the same frame.
				m_masscombat.Term();

				m_masscombat				= null;
				m_rest_opt = 1;
				m_state = State.BOOT;
				goto case State.BOOT;
			}
			else
			{
				m_masscombat.Update();
			}
			break;
		case	State.CREATE_DATA_INFO:
			// Waits for save data info to finish before opening the title menu.
			if ( SaveData.IsCurrentSaveLoad() == false )
			{
				m_state				= State.TITLE;
				m_menuManager.NextMenu( MMenu.MENU_ID.TITLE, false );
			}
			break;
		// A reset only resets the trade object. The state stays TRADE, and the reset flag is not
		// cleared here.
		case	State.TRADE:
			if ( m_isSoftWareReset )
			{	m_trade.Reset();	}

			//	trade
			m_trade.Update();
			break;
		case State.COMMON_WORK_LOAD:
			// Starts reading common work. The next state polls until the read ends, then starts
			// the logos and opening.
			CommonWorkSaveLoad.Read();
			m_state = State.COMMON_WORK_LOAD_WAIT;
			break;
		case	State.COMMON_WORK_LOAD_WAIT:
			if ( CommonWorkSaveLoad.IsCurrentWriteRead() == false ) {			m_state = State.LOGO_OPENNING;		}
			break;
		}

		// After the state logic, every frame draws the three windows, updates field UI and fades,
		// and advances play time.
		for( int i=0; i<3; i++ ) m_window[i].Draw();

		m_field.m_uifield.Update();

		GS.UpdateFade();

		UpdatePlayTime( m_state );
	}

	//++++++++++++++++++++++++++++++++++++++++++++++++++++
	//++++++++++++++++++++++++++++++++++++++++++++++++++++
	//++++++++++++++++++++++++++++++++++++++++++++++++++++
	//++++++++++++++++++++++++++++++++++++++++++++++++++++
	
	//	サインインチェック
	static public bool				CheckSignedIn()
	{
		return	true;
	}

	//	静的ソフトウェアリセット関数
	private static int m_rest_opt = 0;			// コモンワーク読み込み中のソフトウェアリセット用
	/// <summary>
	/// Closes windows, releases SS movies, resets GS and jumps to BOOT. opt is kept in m_rest_opt
	/// so BOOT knows whether to run the full boot (0) or go to the title.
	/// </summary>
	static public void				SoftReset( int opt )
	{
		m_rest_opt = opt;
		CloseAllWindow();
		EventUtil.ReleaseSSMovie();
		GS.Reset();
		m_state = State.BOOT;
	}



	/// <summary>
	/// Accumulated fraction of a second toward the next whole play-time second.
	/// </summary>
	private static float m_play_timer = 0f;

	// プレイ時間の計測
	public static void UpdatePlayTime( State m_state )
	{
		// Nothing counts while paused or in BOOT, LOGO or TITLE. The parameter is the state passed
		// in and hides the field of the same name. Each time a second accumulates, _play_time
		// rises by 1 and the timer restarts at 0; with 0.016 s frames it ticks on the 63rd frame.
		if ( m_pause_play_time ) return;

		switch( m_state )
		{
		case State.BOOT:
		case State.LOGO:
		case State.TITLE:
			break;
		default:
			m_play_timer += Time.deltaTime;
			if ( 1.0f <= m_play_timer )
			{
				m_play_timer = 0f;
				m_partyWork._play_time++;
			}
			break;
		}
	}

	/// <summary>
	/// Set through PausePlayTime; while true, UpdatePlayTime does not count.
	/// </summary>
	private	static	bool	m_pause_play_time	= false;

	public	static	void	PausePlayTime( bool sw )
	{
		m_pause_play_time = sw;
	}

}
