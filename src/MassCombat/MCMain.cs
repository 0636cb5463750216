/*
 * Holds the shared state of the mass-combat screen's MCMain partial class: scratch integers,
 * per-side unit, row and formation arrays, screen-layout numbers, bit masks and message and effect
 * codes, together with the constructor and a handful of step methods. Each step method has the
 * Func<bool> shape stored in act_list and uses act_sync and key_proc to coordinate with the
 * others. During formation choice, act_my_form_choise_start raises key_proc to 4, which freezes
 * the battle timers that act_battle_think_chk would otherwise count down. act_my_form_choise_proc
 * then reads touch or key input, toggles font_now between the two formation entries, and inserts
 * act_my_form_set ahead of the queue. act_my_form_choise_end drops key_proc back to 0, so the
 * timers resume.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Rewired;

namespace MassCombat
{
	public partial class MCMain
	{
		/// <summary>
		/// Number of ticks taken off each running bt_timer0 entry per act_battle_think_chk call, so
		/// a timer set to 10 reaches 0 after five calls.
		/// </summary>
		private const int FRAME_WAIT = 2;

		/// <summary>
		/// Every `new int()` field here starts at 0, so a field such as ans1 holds 0 until some
		/// code writes to it.
		/// </summary>
		private int ans1 = new int();
		private int ans2 = new int();
		private int mwk1 = new int();
		private int mwk2 = new int();
		private int mwk3 = new int();
		private int mwk4 = new int();
		private int mwk5 = new int();
		private int mwk6 = new int();
		private int mwk7 = new int();
		private int mwk8 = new int();
		private int mwk9 = new int();
		private int mwk10 = new int();
		private int mwk11 = new int();
		private int mwk21 = new int();
		private int mwk31 = new int();
		private int mwk41 = new int();
		private int mwk51 = new int();
		private int mwk61 = new int();
		private int mwk71 = new int();
		private int mwk81 = new int();
		private int mwk91 = new int();
		private int mwk101 = new int();
		private int twk1 = new int();
		private int twk11 = new int();
		private int twk2 = new int();
		private int twk21 = new int();
		private int twk3 = new int();
		private int twk31 = new int();
		private int twk4 = new int();
		private int twk41 = new int();
		private int twk5 = new int();
		private int twk51 = new int();
		private int sadr = new int();
		private int sadr1 = new int();
		private int sadr2 = new int();
		private int tadr = new int();
		private int sub_work = new int();
		private int sub_work2 = new int();
		private int aiwk_code = new int();
		private int aiwk_aa = new int();
		private int aiwk_bb = new int();
		private int aiwk_cc = new int();
		private int aiwk_dd = new int();
		private int aiwk_ee = new int();
		private int rnd_p = new int();
		private int rwk = new int();
		private int nmi_cnt = new int();

		private int dma_col_cnt = new int();
		private int index1 = new int();
		private int index2 = new int();
		private int index3 = new int();
		private int index4 = new int();

		private int acc16_a = new int();
		private int acc16_b = new int();
		private int acc16_ans = new int();
		private int acc16_ans2 = new int();

		private int acc8_a = new int();
		private int acc8_b = new int();
		private int acc8_ans = new int();

		private int oamno = new int();
		private int oamdata = new int();
		private int value_cnt = new int();
		private int value_cnt1 = new int();
		private int value_data = new int();

		private int cpoi_y = new int();
		private int cpoi_x = new int();
		private int fade_no = new int();
		private int tbl_no = new int();
		private int map_no = new int();
		private int poi_no = new int();
		private int bg_no = new int();
		private int map_sts = new int();
		private int battle_sts = new int();
		private int nmi_sts = new int();
		private int obj_sts = new int();
		private int mess_sts = new int();
		/// <summary>
		/// Static, so this single value is shared by every MCMain instance rather than held per
		/// battle.
		/// </summary>
		private static int sound_sts = new int();
		private int poi_cnt = new int();
		private int now_poi = new int();
		private int my_wiz_dam = new int();
		private int my_wiz_dam2 = new int();
		private int ene_wiz_dam = new int();
		private int ene_wiz_dam2 = new int();
		private int efect_sts = new int();
		private int efect_adr = new int();
		private int efect_mcnt = new int();
		private int efect_ecnt = new int();

		private int proc_cnt = new int();
		private int proc_cnt2 = new int();
		private int sq_adr = new int();
		private int efect_my_adr = new int();
		private int efect_my_adr2 = new int();
		private int efect_ene_adr = new int();
		private int efect_ene_adr2 = new int();
		private int efect_my_timer = new int();
		private int efect_my_timer2 = new int();
		private int efect_ene_timer = new int();
		private int efect_ene_timer2 = new int();
		private int debug_flg = new int();
		private int fwk = new int();
		private int fwk1 = new int();
		private int fwk2 = new int();
		private int fwk3 = new int();
		private int fwk4 = new int();
		private int fwk5 = new int();
		private int fwk6 = new int();
		private int fwk7 = new int();
		private int fwk8 = new int();
		private int fwk9 = new int();
		private int fwk10 = new int();
		private int temp_cgx1 = new int();
		private int temp_cgx2 = new int();
		private int mess_no = new int();
		private int mess_no2 = new int();
		private int font_type = new int();
		private int font_type1 = new int();
		private int font_mask = new int();
		private int font_now = new int();
		private int font_rect = new int();
		private int disp_tate = new int();
		private int disp_lr = new int();
		private int hanten_now = new int();
		private int num4 = new int();
		private int num3 = new int();
		private int num2 = new int();
		private int num1 = new int();
		private int num0 = new int();
		private int wait_cursor = new int();
		private int wait_font = new int();
		private int wait_unit_hanten = new int();
		private int id_mc_efect = new int();
		/// <summary>
		/// These six line fields are plain ints without an initializer, so they also start at 0.
		/// </summary>
		private int my_dead_line;
		private int my_safe_line;
		private int my_ok_line;
		private int ene_dead_line;
		private int ene_safe_line;
		private int ene_ok_line;
		const float MDISP_W_ORG = 960.0f;
		const float MDISP_H = 540.0f;
		const float MDISP_W = 720.0f;
		const float MDISP_LEFT = 156.0f;
		const float MDISP_TOP = 0.0f;
		/// <summary>
		/// Works out to 156 + 720 = 876.
		/// </summary>
		const float MDISP_RIGHT = MDISP_LEFT + MDISP_W;
		const float MDISP_DOWN = MDISP_H;
		const float MDISP_PERX = 2.2f;
		const float MDISP_PERY = 2.2f;
		const float MDISP_OFSX = 120.0f;
		const float MDISP_OFSY = 0.0f;

		const int MDISP_FONT1_W = 40;
		const int MDISP_FONT1_H = 40;

		const int MDISP_WIND_OFSX = 16;
		const int MDISP_WIND_OFSY = 16;

		public const float UNIT_DISP_OFSX = 214.0f;

		public const float UNIT_DISP_OFSY = 44.0f;

		/// <summary>
		/// Each per-unit array holds UNIT_MAX (40) slots per side, but this partial's constructor
		/// does not fill these slots, so they stay null until set elsewhere.
		/// </summary>
		private CombatCharacter[] gra_my_unit = new CombatCharacter[40];
		private CombatCharacter[] gra_ene_unit = new CombatCharacter[40];
		private CombatObject my_mcobj = new CombatObject();
		private CombatObject ene_mcobj = new CombatObject();
		private CombatObject[] my_mcobj2 = new CombatObject[40];
		private CombatObject[] ene_mcobj2 = new CombatObject[40];
		/// <summary>
		/// Sized OBJ_MAX (64).
		/// </summary>
		private CombatObject[] gra_obj = new CombatObject[64];

		private MC_com_adr com_adr;

		/// <summary>
		/// Single-bit masks; for example, act_my_form_choise_end clears BIT7 of efect_sts with
		/// &amp;= ~BIT7.
		/// </summary>
		private const int BIT0 = 0x01;
		private const int BIT1 = 0x02;
		private const int BIT2 = 0x04;
		private const int BIT3 = 0x08;
		private const int BIT4 = 0x10;
		private const int BIT5 = 0x20;
		private const int BIT6 = 0x40;
		private const int BIT7 = 0x80;

		/// <summary>
		/// These are indexes into bt_timer0 and bt_flg0, both sized BT_FLG_MAX (29), so BUNDAN (28)
		/// is the highest valid index.
		/// </summary>
		private const int TSCNT = 20;	/* タイム スターの数 */
		private const int TSPCNT = 21;	/* タイム ポイント */
		private const int TSBAI = 22;	/* タイム 倍率値 */
		private const int MONFLG = 23;	/* モラール チェック フラグ */
		private const int MONCNT = 24;	/* モラール チェック 基準値 */
		private const int MONCNTS = 25;	/* モラール チェック 基準増減値 */
		private const int MCEND = 26;	/* 終了ステータス */
		private const int OKFLG = 27;	/* OK パターン コピー 用フラグ */
		private const int BUNDAN = 28;	/* 分断 OK */

		private const int BT_FLG_MAX = 29;

		private int my_com_chk_state = new int();
		private int ene_com_chk_state = new int();
		private MC_my_com my_com;
		private MC_my_com ene_com;
		private MC_usts my_usts;
		private MC_usts ene_usts;
		private int hit_chk_cnt = new int();
		private int hit_chk_adr = new int();

		private int my_keep_cnt = new int();
		private int my_keep_x1 = new int();
		private int my_keep_x2 = new int();
		private int my_keep_y = new int();

		private int my_retu_cnt = new int();
		private int my_form_cnt = new int();
		/// <summary>
		/// Holds 17 row entries per side, one more than the 16 used for form addresses and row-x
		/// entries; the constructor's loop relies on my_retu and ene_retu having the same length.
		/// </summary>
		private MC_my_retu[] my_retu = new MC_my_retu[17];
		private MC_my_form_adr[] my_form_adr = new MC_my_form_adr[16];
		/// <summary>
		/// Sized 16 * 3 + 8 = 56 ints; ene_form below uses the same size.
		/// </summary>
		private int[] my_form = new int[16 * 3 + 8];
		private MC_my_retu_x[] my_retu_x = new MC_my_retu_x[16];
		private MC_my_siki my_siki = new MC_my_siki();

		private MC_my_work[] my_unit = new MC_my_work[40];

		private int ene_keep_cnt = new int();
		private int ene_keep_x1 = new int();
		private int ene_keep_x2 = new int();
		private int ene_keep_y = new int();

		private const int ENE_THINK_SYNC_CNT_MAX = 16;

		private int ene_think_sync_cnt = new int();
		private int ene_think_sync_cnt2 = new int();
		/// <summary>
		/// This array and the two temp arrays below hold ENE_THINK_SYNC_CNT_MAX (16) entries each.
		/// </summary>
		private int[] ene_think_sync_tadr = new int[ENE_THINK_SYNC_CNT_MAX];
		private int temp1_ene_think_sync_cnt = new int();
		private int temp2_ene_think_sync_cnt = new int();
		private int[] temp1_ene_think_sync_tadr = new int[ENE_THINK_SYNC_CNT_MAX];
		private int[] temp2_ene_think_sync_tadr = new int[ENE_THINK_SYNC_CNT_MAX];

		private int ene_retu_cnt = new int();
		private int ene_form_cnt = new int();
		private MC_my_retu[] ene_retu = new MC_my_retu[17];
		private MC_my_form_adr[] ene_form_adr = new MC_my_form_adr[16];
		private int[] ene_form = new int[16 * 3 + 8];
		private MC_my_retu_x[] ene_retu_x = new MC_my_retu_x[16];
		private MC_my_siki ene_siki = new MC_my_siki();

		private MC_my_work[] ene_unit = new MC_my_work[40];

		private int my_ucnt = new int();
		private int my_ucnt1 = new int();
		private int ene_ucnt = new int();
		private int ene_ucnt1 = new int();
		private int my_value = new int();
		private int my_value1 = new int();
		private int my_value_cnt = new int();
		private int ene_value = new int();
		private int ene_value1 = new int();
		private int ene_value_cnt = new int();

		/// <summary>
		/// Unit status flags, each a separate bit, so they can be combined; for example, UDEAD |
		/// UOK = 0xC0.
		/// </summary>
		private const int UDEAD = 0x80;
		private const int UOK = 0x40;
		private const int UESC = 0x20;
		private const int UCNON = 0x10;
		private const int URNON = 0x08;
		private const int UHIT = 0x1;

		/// <summary>
		/// These flags form a separate set from the status bits above, so UDEF_ON and UHIT having
		/// the same value 0x1 does not make them the same flag.
		/// </summary>
		private const int UDEF_ON = 0x1;
		private const int UHIT_OFF = 0x2;
		private const int UESC_ON = 0x4;

		private const int UEF_2 = 0x4;
		private const int UEF_3 = 0x8;
		private const int UID_YUMI = 32; // 弓矢のID

		private int my_uanm_cnt = new int();
		private int ene_uanm_cnt = new int();
		private int exit_flg = new int();

		/// <summary>
		/// Indexed by the TSCNT..BUNDAN constants; act_battle_think_chk counts down only the
		/// entries above 0, and only while key_proc is below 1.
		/// </summary>
		private int[] bt_timer0 = new int[BT_FLG_MAX];
		private int[] bt_flg0 = new int[BT_FLG_MAX];
		private int spd_flg = new int();
		private int end_mess1 = new int();
		private int end_mess2 = new int();
		private int end_mess3 = new int();
		/// <summary>
		/// Holds 80 entries, matching DEAD_MAX.
		/// </summary>
		private MC_dead_awork[] dead_awork = new MC_dead_awork[80];
		private int dead_acnt = new int();
		private int my_com_timer = new int();
		private int ene_com_timer = new int();
		private int my_count_down = new int();
		private int ene_count_down = new int();
		private uint[] my_cd_adr;
		private uint[] ene_cd_adr;
		private int[] str_cnt = new int[3];
		private int[] name_cnt = new int[7];
		private int my_com_timer_mess = new int();
		private int ene_com_timer_mess = new int();

		/// <summary>
		/// Holds 110 entries, matching PROC_MAX.
		/// </summary>
		private MC_proc_work[] proc_work = new MC_proc_work[110];
		private int ewk1 = new int();
		private int ewk2 = new int();
		private int ewk3 = new int();
		private int efect_sound = new int();
		private int proc_oadr = new int();
		private int proc_adr1 = new int();

		/// <summary>
		/// act_my_form_choise_proc compares touch_name against entries 0 and 1 of this list to pick
		/// the first or second formation entry.
		/// </summary>
		private string[] font_touch = { "mc_txt_00", "mc_txt_01", "mc_txt_02", "mc_txt_03", "mc_txt_04", "mc_txt_05", "mc_txt_06", "mc_txt_07" };

	
		MC_wind_work[] windwk = new MC_wind_work[2];

		CursorObject cursor = new CursorObject();

		Color font_normal = Color.white;
		Color font_hanten = Color.white;

		/// <summary>
		/// Holds one entry per language, with Japanese at index 0 and English at index 1.
		/// </summary>
		string[] tbl_bsiki_name = { "指揮官無し", "No Commander" };

		MC_fontwk[] fontwk = new MC_fontwk[2];
		const int FONT_WAIT_STS_FORCED = 1;
		int font_wait_sts = new int();
		int font_wait = new int();
		int font_1_wait = new int();
		int font_1_wait1 = new int();

	
		bool wind_visible = false;
		bool wind_touch_rect = false;
		int fontwk_cnt = 0;
		int draw_wind_ofs_y = 40;

	
	
		string font_adr;

		int font_start;
		int font_end;
		int font_sts;
		int font_max_width;
		int font_1st;
		int font_y;
		int flg_make_display;	
		int disp_cnt;
		int cgx_no;

	
		byte[] mess_adr;
		int mess_cnt = 0;
		int fst_adr;

		int flg_font_1_type = 0;

		const int KEY_WAIT_FORCE = 4;
		int key_wait_force = 0;

		/// <summary>
        /// アクション同期
        /// </summary>
		int act_sync;

        /// <summary>
        /// 戦略バトル　アクションリスト
        /// </summary>
		List<Func<bool>> act_list;

        /// <summary>
        /// 強制NMIループ制御
        /// </summary>
		int act_forced_nmiloop_cnt;

	

		/// <summary>
		/// The stage table offsets step by 2, so stage n sits at 2n; for example, KEY_STAGE10_TBL =
		/// 2 * 10 = 20.
		/// </summary>
		const int KEY_PAUSE_WAIT = 16;
		const int KEY_STAGE0_TBL = 0;
		const int KEY_STAGE1_TBL = 2;
		const int KEY_STAGE2_TBL = 4;
		const int KEY_STAGE3_TBL = 6;
		const int KEY_STAGE4_TBL = 8;
		const int KEY_STAGE10_TBL = 20;

		const int KEY_STAGE_FILLER = 10;

		public int m_anim_obj_count;
		MCBg m_bg;
		Texture2D cursorTexture;
		bool cursor_visible = false;
		int font_hanten_flg = new int();
		int cursor_x;
		int cursor_y;
		Window m_win;
		List<Action> battle_think_tbl;
		/// <summary>
		/// act_my_form_choise_start sets this to 4, and act_my_form_choise_end sets it back to 0;
		/// the battle timers only tick while it is below 1.
		/// </summary>
		int key_proc;
		bool key_pause;
		int key_pause_wait;
		
		int key_debug;

		int m_disable_command;
		bool isVisible;
		bool m_info_visble;
		bool m_strategy_visible;
		public bool my_timer_is_bomb;
		public bool ene_timer_is_bomb;
		public bool m_form_select;
		int lang_type;
		public STATE state;
		STATE_make_demo_mess state_make_demo_mess;
		STATE_start_battle state_start_battle;
		STATE_mc_update state_mc_update;
		int my_update_effect_timer_flg = new int();
		int ene_update_effect_timer_flg = new int();
		private const int ITEM_SIKI = 44;
		public int PW_X1;
		int m_framecount;
		int act_efect_timer_chk_flg = 0;

	public static int id0;
	public static int id1;
	public static int id2;

		bool button_visible = false;
		int button_x;
		int button_y;

		int input_key;
		int input_key_on;
		string touch_name;

		int m_scroll_y = new int();
		public const int EFFECT_ALL = 0;
		public const int EFFECT_FLONT = 1;
		public const int EFFECT_REAR = 2;

		EffectManager m_em;
		IEffect m_currentEffect;

		int mess_data_line_cnt;

		string[] mess_data = null;

		string npc_name = null;

		IEffect current_effect;

		BattleButtonReturn breturn;

		int draw_wind_ofs_x;

		/// <summary>
		/// Builds the action list and the battle-think table, creates the window work entries and
		/// both sides' row entries, then loads message data. For a debug battle, it also seeds the
		/// five unit counts for each side.
		/// </summary>
		public MCMain()
		{

			act_list = new List<Func<bool>>();
			act_sync = 0;

			battle_think_code_setup();
		
			flg_make_display = 0;
			flg_font_1_type = 0;

			// Creates one MC_wind_work object for each of the two window slots.
			for (int i = 0; i < windwk.Length; ++i)
			{
				windwk[i] = new MC_wind_work();
			}

			breturn = null;

			// One loop fills both sides' row arrays, using my_retu.Length as the bound; this works
			// because ene_retu is also declared with 17 entries.
			for (int i = 0; i < my_retu.Length; i++)
			{
				my_retu[i] = new MC_my_retu();
				ene_retu[i] = new MC_my_retu();
			}

			read_msg_data();

			// The debug battle gives the player 10, 5, 5, 5 and 5 in the first five slots and the
			// enemy 1 in each, overwriting whatever those slots held before.
			if (DebugMenu.m_mc_debug_battle)
			{
				my_butai[0] = 10;
				my_butai[1] = 5;
				my_butai[2] = 5;
				my_butai[3] = 5;
				my_butai[4] = 5;
				ene_butai[0] = 1;
				ene_butai[1] = 1;
				ene_butai[2] = 1;
				ene_butai[3] = 1;
				ene_butai[4] = 1;
			}
		}
		//-- アクション / 演出 --
		bool act_forced_nmiloop()
		{
			// Each call counts a frame and takes one from act_forced_nmiloop_cnt. Starting from 3,
			// the first two calls return false with act_sync set to 1, and the third returns true;
			// a count already at 0 or below returns true on the first call.
			m_framecount++;
			act_forced_nmiloop_cnt -= 1;
			if (act_forced_nmiloop_cnt <= 0)
			{
				return true;
			}
			act_sync = 1;
			return false;
		}

		bool act_battle_think_chk()
		{
			// Runs only while key_proc is below 1, and always returns true. Each positive timer
			// drops by FRAME_WAIT and is clamped at 0; for example, 3 becomes 1, and the next call
			// gives -1, which is clamped to 0. Timers already at 0 are left alone.
			if (key_proc < 1)
			{
				for (int i = 0; i < BT_FLG_MAX; ++i)
				{
					if (bt_timer0[i] > 0)
					{
						bt_timer0[i] -= FRAME_WAIT;
						if (bt_timer0[i] < 0)
						{
							bt_timer0[i] = 0;
						}
					}
				}
			}
			return true;
		}

		bool act_my_form_choise_start()
		{
			// Setting key_proc to 4 pauses the bt_timer0 countdown in act_battle_think_chk until
			// act_my_form_choise_end resets it.
			key_proc = 4;
			return true;
		}

		bool act_my_form_choise_proc()
		{
			// A twk21 value of 0xff means there is no second formation entry, so the second touch
			// target and the 1 and 2 key codes are ignored.
			bool has_second = (twk21 != 0xff);
			int move = 0;

			// Touching the entry that is already selected confirms the choice, closes the window
			// and returns true; touching the other entry only moves the selection.
			if (touch_name == font_touch[0])
			{
				if (font_now == 0)
				{
					wind_close();
					sound_click();
					return true;
				}
				move = -1;
			}
			else if (has_second && touch_name == font_touch[1])
			{
				if (font_now == 1)
				{
					wind_close();
					sound_click();
					return true;
				}
				move = 1;
			}
			else if (input_key == 16)
			{
				wind_close();
				sound_click();
				return true;
			}
			else if (has_second && input_key == 2)
			{
				move = 1;
			}
			else if (has_second && input_key == 1)
			{
				move = -1;
			}

			// With no usable input, the step returns false with act_sync set to 1 and leaves the
			// selection unchanged.
			if (move == 0)
			{
				act_sync = 1;
				return false;
			}

			// font_now only takes the values 0 and 1. Moving forward uses (font_now + 1) % 2, so 1
			// wraps to 0; moving back from 0 gives -1, which is reset to 1.
			if (move > 0)
			{
				font_now = (font_now + 1) % 2;
			}
			else
			{
				font_now--;
				if (font_now < 0)
				{
					font_now = 1;
				}
			}
			sound_click();
			// The step returns false after queuing act_my_form_set at the front of the list, so
			// the new selection is applied before the next act_my_form_choise_proc call.
			act_list.Insert(0, act_my_form_set);
			return false;
		}

		bool act_my_form_choise_end()
		{
			// Clearing BIT7 of efect_sts and setting key_proc back to 0 ends the formation choice
			// and lets the bt_timer0 countdown resume.
			efect_sts &= ~BIT7;
			key_proc = 0;
			return true;
		}

		bool act_my_form_set()
		{
			// Once my_form_set returns nonzero, the step loads tmp1 when font_now is 0 and tmp2
			// when it is 1, then reports done.
			if (my_form_set() != 0)
			{
				load_work(font_now == 0 ? tmp1 : tmp2);
				return true;
			}

			// While my_form_set returns 0, each of the first my_ucnt player units has its usy set
			// to its uy, and the step returns false.
			for (int i = 0; i < my_ucnt; ++i)
			{
				my_unit[i].usy = my_unit[i].uy;
			}
			act_sync = 1;
			return false;
		}

		bool act_form_name1()
		{
			// Resets the selection to the first entry, then opens the window with one line, or two
			// when twk21 is not 0xff, and writes the name for twk3.
			act_sync = 1;
			font_now = 0;
			disp_tate = (twk21 != 0xff) ? 2 : 1;
			make_wind2(6, disp_tate);
			make_form_name(twk3);
			return true;
		}

		bool act_form_name2()
		{
			act_sync = 1;
			// Adds the second line and the name for twk31 only when a second formation entry
			// exists, matching the line count chosen in act_form_name1.
			if (twk21 != 0xff)
			{
				make_tate();
				make_form_name(twk31);
			}
			return true;
		}

		const int OAM_SMALL = 0; // obj_sts==NMI_FRAME_WIND_L時nmiで見る。
		const int OAM_BIG = 2;
		const int OAM_DEL = 3; // オブジェクト情報の全消し

		const int OBJ_SMALL_SIZE = 16;
		const int OBJ_BIG_SIZE = 32; // 16ドット単位なので2っつ分づつずらす。

		const int BCUR_ODATA = 0x3c02; /* barと選択ＣＵＲのオブジェ座標データ */

		const int BCUR_ONO = 0;
		const int MY_GRAF_ONO = 1;
		const int ENE_GRAF_ONO = 7;
		const int MY_TIMER_ONO = 13;
		const int ENE_TIMER_ONO = 14;
		const int EFECT_BONO = 15;
		const int EON = 25;
		const int ENE_UNIT_ONO = 45;
		const int MY_UNIT_ONO = 85;
		/// <summary>
		/// FILL_OAM (125) sits 2 below FILL_ONO (127).
		/// </summary>
		const int FILL_OAM = 125; //123+2
		const int FILL_ONO = 127;

		const int DTATE = 0;
		const int DWIND = 1;
		const int DDMA_BG3 = 2;
		const int DDMA_BG3_2 = 3;
		const int DBG3_CLS2 = 4;
		const int DCOM = 5;
		const int DBATTLE_MESS = 6;
		const int DWIND_DEL = 7;
		const int DDEMO_MESS = 8;
		const int DFORM_NAME = 9;
		const int DEND = 0xff;


		const int OBJ_MAX = 64;
		const int UNIT_MAX = 40;
		const int UNIT_BIG = 30;

		const int UNIT_SIZE = 16;
		const int UNIT_SIZE_BIG = 32;

		const int UD_SY = 9;
		const int UD_EY = 23;

		const int EUY = 72;
		const int EUEY = 184;
		const int IDMY = 5;
		const int IDMADR = 320;

		const int MY_DEFAULT_X = 128;
		const int MY_DEFAULT_Y = 72;
		const int ENE_DEFAULT_X = 112;
		const int ENE_DEFAULT_Y = 72;

		const int FORM_X_ZURASI = 4;

		const int UNIT_BIG_X = 16;
		const int UNIT_BIG_Y = 16;

		const int UDISP_VAL = 0;

		const int MY_GOAL = 156;
		const int ENE_GOAL = 868;
		/// <summary>
		/// ENE_GOAL_BIG takes the same value as ENE_GOAL (868); ENE_DEAD_LINE_BIG works out to 148
		/// - 8 = 140.
		/// </summary>
		const int ENE_GOAL_BIG = ENE_GOAL;
		const int MY_DEAD_LINE = 868;
		const int ENE_DEAD_LINE = 148;
		const int ENE_DEAD_LINE_BIG = ENE_DEAD_LINE - 8;
		const int MY_SAFE_LINE = 852;
		const int ENE_SAFE_LINE = 164;

		int[] m_unit_pal_tbl = new int[6];

		const int HIT_CHK_MAX = 8;

		const int HIT_X_SMALL = 0;
		const int HIT_Y_SMALL = 0;

		const int HIT_X_BIG = 0;
		const int HIT_Y_BIG = 0;

		const int FUKIDASI_LINE_CNT = 13;

		const int WIND_DISP_X = 8;
		const int WIND_DISP_Y = 3; // 1行目表示Ｙ
		const int WIND_DISP_Y2 = 5; // 2行目表示Ｙ
		const int WIND_DISP_X3 = 1;
		const int WIND_DISP_Y3 = 18; // 3行目表示Ｙ

		const int VAL_MORARU = 32;

		const int MY_GRAF_X = 224;
		const int MY_GRAF_Y = 200;
		const int ENE_GRAF_X = 16;
		const int ENE_GRAF_Y = 200;

		const int GRAF_OCNT = 6;
		const int GRAF_ODATA = 0x2c08;

		const int VALUE_DOT = 0x2a8;

		const int MY_GRAF_EX = 240;
		const int ENE_GRAF_EX = 0;

		const int NON_ODISP = 0xe001;

		const int MY_TIMER_XY = 0xc780;
		const int ENE_TIMER_XY = 0xc770;

		const int WAIT_BATTLE_TURN = 3;

		const int FONT_NORMAL = 80;
		const int FONT_RETURN = 36;
		const int FONT_END = 46;
		const int FONT_WAIT = 37;

		const int IDMAP_DSIZE = 128;
		const int DIRECT_WORK = 0;

		/// <summary>
		/// Both ID maps hold IDMAP_DSIZE (128) ints.
		/// </summary>
		int[] idmap = new int[IDMAP_DSIZE];
		int[] idmap2 = new int[IDMAP_DSIZE];

		const int TTIMER_CNT = 29;

		const int GSTR_TBL = 0;
		const int GDEF_TBL = 16;
		const int GSPD_TBL = 32;

		//** wind_work状態
		const int WIND_CDEL = 0xe0;
		const int WIND_CMESS = 0x02;
		const int WIND_CMY = 0x00;
		const int WIND_CENE = 0x01;

		const int WIND_NON = 0x00;
		const int WIND_R = 0x01;
		const int WIND_L = 0x02;

		const int EBUTAI_MAX = 5;

		const int NON_SIKI = 255;
		const int SIKI_ENO = 32;

		const int NPC_NSIZE = 8;

		const int MUGEN = 255;

		const int COM_NON = 255;
		const int COM_DSIZE = 12;
		const int COM_FCNT = 6;
		const int COM_LEN = 8; /* パスワード 長さ */

		const int FORM_MAX = 16;
		const int FORM_NSIZE = 12;
		const int FORM_NCNT = 6;

		//*** 必要伝令数足りず ***
		const int NG_27 = 27;
		const int NG_28 = 28;
		const int NG_40 = 40;
		const int NG_41 = 41;
		const int NG_44 = 44;

		const int DEAD_MAX = 80;

		const int CMEND = 1;
		const int CMSIKI_ESC = 128;


		const int BIT_BATTLE_ENE = 0x01;

		const int DEBUG_EXIT_CHK = 2;
		const int BIT_NON_CGX_READ = 0x80;
		const int BIT_SET_CURSOR = 0x40;
		const int BIT_BATTLE_NOW = 0x20;
		const int BIT_AAUTO_KEY = 0x10;
		const int BIT_STOP_NON = 0x08;

		const int BIT_ID_MY = 0x01;
		const int BIT_ID_ENE = 0x02;
		const int BIT_ID_1ST = 0x04;
		const int BIT_BATTLE_NON = 0x40;
		const int BIT_ID_CNON = 0x80;

		const int BG2_SCR_NON = 0x01;

		const int BIT_HANTEN = 0x01;
		const int BIT_HANTEN_ADD = 0x02;
		const int BIT_FIX_FONT = 0x04;
		const int BIT_FIX_END = 0x08;
		const int BIT_SP_CUT = 0x10;
		const int BIT_FIX_FONT2 = 0x20;
		const int BIT_NON_FDMA = 0x80;
		/// <summary>
		/// 0x7c covers bits 2 through 6, that is BIT_FIX_FONT, BIT_FIX_END, BIT_SP_CUT,
		/// BIT_FIX_FONT2 and 0x40. It leaves BIT_HANTEN, BIT_HANTEN_ADD, BIT_NON_FDMA and
		/// BIT_NO_RESULT outside the mask.
		/// </summary>
		const int BIT_FCLEAR = 0x7c;
		const int BIT_NO_RESULT = 0x100;

		const int BIT_AUTO_BATTLE = 0x80;
		const int BIT_BATTLE_KEY = 0x10;

		const int BIT_COM_CHK = 0x08;
		const int BIT_HIT_CHK = 0x04;
		const int BIT_ENE_MESS = 0x02;
		const int BIT_ENE_UNIT = 0x01;

		const int BIT_ENE_ANM = 0x01;
		const int BIT_UNIT_STOP = 0x02;

		const int MESS_ENE = 0x01;
		const int MESS_UNIT_ANM = 0x02;
		const int MESS_MY_AWAY = 0x04;
		const int MESS_ENE_AWAY = 0x08;
		const int MESS_MY_NON = 0x10;
		const int MESS_ENE_NON = 0x20;
		const int MESS_DEMO = 0x80;

		const int SECHG = 0x01;

		const int SEOFF = 0x80;

		const int BVRAM_OBJ_CGX = 0x4000;

		const int UNIT_CGX = 0xeea000;
		const int MESS_NON = 0xffff;
		const int MESS_SIKI_DEAD = 0;
		const int MESS_SIKI_ESC = 1;
		const int MESS_RETU_ESC = 3;
		const int MESS_RETU_OK = 2;
		const int MESS_RETU_DEAD = 3;

		const int MESS_DEMO1 = 6;
		const int MESS_DEMO2 = 7;
		const int MESS_DEMO3 = 8;


		const int MESS_DEMO4 = 58;
		const int MESS_DEMO5 = 59;
		const int MESS_DEMO6 = 205;


		const int MESS_AWAY = 14;
		const int MESS_WIN = 4;
		const int MESS_LOST = 5;
		const int MESS_WIN2 = 15;
		const int MESS_LOST2 = 16;
		const int MESS_AWAY2 = 18;
		const int MESS_AWAY3 = 17;
		const int MESS_DROW = 19;
		const int MESS_MENU1 = 41;
		const int MESS_GET_STR = 43;
		const int MESS_GET_STR2 = 44;
		const int MESS_GET_DEF = 45;
		const int MESS_GET_DEF2 = 46;
		const int MESS_GET_SPD = 47;
		const int MESS_GET_SPD2 = 48;

		const int MESS_KEY_NON = 20;
		const int MESS_TIMER_END = 21;
		const int MESS_RADOMU1 = 62;
		const int MESS_COM_DISP = 22;
		const int MESS_COM34_OK = 23;
		const int MESS_COM34_NG = 24;
		const int MESS_COM9_END = 25;
		const int MESS_END_DEMO = 9;

		const int MESS_COUNT_DOWN = 36;

		const int MESS_MON = 76;
		const int MESS_MON2 = 107;
		const int MESS_COM44 = 106;

		const int MESS_INFO = 235;

		const int COM34_NG = 0;
		const int COM34_OK = 1;
		const int COM34_END = 2;

		const int SSENO = 0x80;
		const int SDEMO = 0x40;

		const int SDKEY = 0x01;
		const int S_NON = 0x01;
		const int S_AREA_MAP = 0x19;
		const int S_FAN = 0x33;
		const int S_BATTLE = 0x32;

		const int FADE_OUT = 0x01;

		const int EFECT_ENE = 0x01;
		const int EFECT_2ND = 0x02;
		const int EFECT_GO = 0x04;
		const int EFECT_COL_NON = 0x20;
		const int EFECT_NON2 = 0x40;
		const int EFECT_NON = 0x80;

		const int EALL = 0x80;
		const int ETOP = 0x40;
		const int EBACK = 0x20;
		const int ESIKI = 0x10;

		/// <summary>
		/// These offsets step by 2, from PNR (0) up to PRYUMI (20).
		/// </summary>
		const int PNR = 0;
		const int PS1 = 2;
		const int PRND = 4;
		const int PRND2 = 6;
		const int PUEF0 = 8;
		const int PNR2 = 10;
		const int PRND3 = 12;
		const int PYUMI = 14;
		const int PTS = 16;
		const int PUEF1 = 18;
		const int PRYUMI = 20;
		const int PRND_VAL = 109;

		const int E_TYPE = 0x02; /* 戦闘画面時 bit0のみ使用可 */
		const int E_BEEP = 0x01;
		const int E_CANSEL = 0x02;   /*** キャンセル選択時 ***/
		const int E_PIKIN = 0x03;   /*** 天幕ピキーン ***/
		const int E_SCRCHG = 0x05;   /*** 天幕の方から出てくる時 ***/
		const int E_GET = 0x06;   /*** アイテム GET エフェクト ***/

		const int E_KURI = 0x10;

		const int E_FONT = 0x40;
		const int E_DEAD = 0x41;     /* ** 死 ** */
		const int E_DEAD_SIKI = 0x5f;  /* 指揮官の死 */
		const int E_PUP = 0x42;     /* ** 攻撃 UP ** */
		const int E_PDOWN = 0x43;     /* ** 攻撃 Down ** */
		const int E_TOPA = 0x44;
		const int E_BATU = 0x45;    /* ** × ** */
		const int E_JOU1 = 0x47;    /* 上により効果あがるやつ */
		const int E_JOU2 = 0x48;    /* 上により効果あがるやつ */
		const int E_KONRAN = 0x49;    /* 混乱した */
		const int E_TOUSEKI = 0x4b;    /* 陣頭指揮発動 */
		const int E_TOUSOTU = 0x4c;    /* 陣頭指揮損傷 */
		const int E_BAKU1 = 0x4d;
		const int E_BAKU2 = 0x4e;
		const int E_ITU1 = 0x4d;
		const int E_ITU2 = 0x4f;
		const int E_KEMURI1 = 0x50;
		const int E_KEMURI2 = 0x51;
		const int E_FUKUHEI1 = 0x52;
		const int E_FUKUHEI2 = 0x53;
		const int E_AME = 0x54;
		const int E_KUMO = 0x55;
		const int E_MONFLA = 0x57;
		const int E_MONUP = 0x58;
		const int E_MONDWN = 0x59;
		const int E_YUMI = 0x53;
		const int E_OCHIRU = 0x56;
		const int E_CHICHI = 0x5a;
		const int E_DODO = 0x5b;
		const int E_PYU = 0x5c;
		const int E_HORA = 0x5e;

		const int E_CHI = 0x62;
		const int E_DEF = 0x63;
		const int E_SPD = 0x65;
		const int E_STR = 0x64;

		const int E_ZOU = 0x07;
		const int E_ZOU2 = 0x08;
		const int E_STP = 0xff;

		bool m_effect_pause = false;


		const int COM_INIT_DATA = 0x8000;
		const int BUTAI_DATA = 0x8110;
		const int SIKI_B_DATA = 0x8290;
		const int SIKI_DATA = 0x829c;
		const int SIKI2_DATA = 0x8e90;
		const int FORM_DATA = 0x9192;
		const int BATTLE_THINK = 0x9592;

		MoralGauge m_moral_gauge;

		const int sound_work = 0x1c00; /* 音用 */

		const int OKADD = 16;
		const int LAST_BG_CNT = 6;
		const int BG2_TOP = 15;
		const int BG2_END = 28;
		const int SECOND = 30;
		const int DATA2_BANK = 0xfa8000;
		const int AREA_MAP_CODE = 22;

		const int EXIT0 = 0x01;
		const int EXIT1 = 0x02;
		const int EXIT2 = 0x04;
		const int EXIT3 = 0x08;
		const int EXIT4 = 0x10;
		const int EXIT5 = 0x20;
		const int EXIT6 = 0x40;
		const int EXIT7 = 0x80;

		const int BIT_FADE_IN = 0x01;
		const int BIT_FADE_COL = 0x02;
		const int BIT_MC = 0x80;
		const int BIT_CANSEL = 0x40;
		const int BIT_AUTO_KEY = 0x20;
		const int BIT_ENDING = 0x10;

		const int HWIZ_HIT = 0;
		const int HWIZ_DEF = 1;
		const int HWIZ_NON = 2;
		const int HWIZ_OUT = 3;

		const int WDEC = 0;
		const int WINC = 1;
		const int TEND = 255;
		const int PROC_MAX = 110;

		const int WBANK = 0x7f0000;
		const int SQ_DBANK = 0xfa0000;
		const int SHP_DBANK = 0xfa0000;
		const int LAS_DBANK = 0xfa0000;
		const int OFS_DBANK = 0xfa0000;
		const int DISP_D = 200;

		const int EC_UNIT_DEAD = 0;
		const int EC_UNIT_ESC = 1;
		const int EC_UNIT_DROP = 2;

		const int BC_BAKURETU = 0;
		const int BC_TOUSEKI = 1;

		const int PPON = 0x01;
		const int PADR = 0x02;
		const int PENE = 0x80;

		const int ECF_STOP = 0x01;
		const int ECF_WRITE = 0x02;

		const int SU_WBNO = 0x80;
		const int SU_BCHK = 0x40;

		MC_uanm_work[] my_uanm_work = new MC_uanm_work[6];
		MC_uanm_work[] ene_uanm_work = new MC_uanm_work[6];

		const int MC_BAKURETU_MON = 0x0f00;

		const int MC_MON_X = 32;
		/// <summary>
		/// The derived corners work out to MC_MON_X1 = 80, MC_MON_Y1 = 152, MC_FUKU_X1 = 144 and
		/// MC_FUKU_Y1 = 120.
		/// </summary>
		const int MC_MON_X1 = MC_MON_X + 48;
		const int MC_MON_Y = 88;
		const int MC_MON_Y1 = MC_MON_Y + 64;
		const int MC_FUKU_X = 96;
		const int MC_FUKU_X1 = MC_FUKU_X + 48;
		const int MC_FUKU_Y = 72;
		const int MC_FUKU_Y1 = MC_FUKU_Y + 48;

		const int MC_COM4_LIFE_DEC = 1;
		const int MC_HIT_DEF_BACK = 3;
		const int MC_ITEM_STR = 1;
		const int MC_ITEM_DEF = 1;
		const int MC_ITEM_HP = 196;
		const int MC_TOSEKI_A = 10;
		const int MC_TOSEKI_DEF = 20;

		const int USTR = 0x01;
		const int UDEF = 0x02;
		const int USPEED = 0x03;
		const int UWIZ = 0x04;
		const int UX = 0x05;
		/// <summary>
		/// act_my_form_set passes tmp1 to load_work when font_now is 0 and tmp2 when it is 1.
		/// </summary>
		MCMain.MC_save_work tmp1 = new MCMain.MC_save_work();
		MCMain.MC_save_work tmp2 = new MCMain.MC_save_work();

		/// <summary>
		/// Holds a 0x2000-byte (8192-byte) buffer.
		/// </summary>
		byte[] work4000 = new byte[0x2000];
		List<int> m_gift_mess = new List<int>();

		/// <summary>
		/// MY_HOHEI_NO1 takes its value from HOHEI_NO (0); the other three are fixed numbers.
		/// </summary>
		const int HOHEI_NO = 0;
		const int MY_HOHEI_NO1 = HOHEI_NO;
		const int MY_HOHEI_NO2 = 15;
		const int ENE_HOHEI_NO1 = 12;
		const int ENE_HOHEI_NO2 = 18;
		int exit_proc_flg = 0;
      }
}
