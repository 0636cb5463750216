/*
 * Runs the battle calculation for one turn. execute first resolves commander orders and builds the
 * list of active units, then lets the enemy AI and the automatic party AI pick skills. It turns
 * every Command into a DetailCommand, then repeatedly takes the actionable unit with the highest
 * sp and runs its first queued command through a SkillExecuter until no unit can act or the battle
 * ends. Results go into BattleWork.decide_actions, a shared list of BattleAction entries that many
 * methods append to, insert into or patch at its last entry, so call order decides playback order.
 * Unit indices follow one layout: 0–4 party slots, 5 the item user, 9 the party formation unit,
 * and 10–19 enemies with 19 as the enemy formation unit. init, setup_unit and setup_command must
 * run before execute, which indexes the managers and command lists they store.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using System.Linq;
using DataStruct.Skill;
using DataStruct.Item;
using DataStruct.Enemy;
using DataStruct.Formation;
using PrivaRia;
using DataStruct.EventBattleData;
using BattleLogic;

namespace BattleLogic
{
	/// <summary>
	/// One instance lives across turns. Tournament and last-battle counters survive between execute
	/// calls, while per-turn fields such as _skill_num, _t_e_revive and _last_active_hikatsuba are
	/// reset at the top of execute.
	/// </summary>
	public class InternalCalc
	{
		// 内部計算処理
		public debug_monitor _dm_target; // 使用対象選択計算
		/// <summary>
		/// Monitors are taken from BattleWork in init. The ones written in this class log target
		/// choice, skill runs, hirameki judgement and turn end; set_col, push_indent and
		/// color_reset only change how that log looks.
		/// </summary>
		public debug_monitor _dm_skill;
		public debug_monitor _dm_hirameki;
		public debug_monitor _dm_turn_end;
		public debug_monitor _dm_grow;
		public debug_monitor _dm_player;
		public debug_monitor _dm_enemy;
		
		/// <summary>
		/// Count of actions resolved this turn. It is reset in execute, printed as the two-digit
		/// header of each action's log entry and incremented after each resolved command.
		/// </summary>
		public int _skill_num;
		
		// TopProcess参照
		private BattleUnitManager _unit_all_mng;	// 両陣営ユニットの管理オブジェクト
		/// <summary>
		/// Managers are indexed by slot. _unit_all_mng covers ids 0–19, and enemy slot i in
		/// _enemy_mng is unit id 10+i. Event handlers that swap in new BattleUnit objects write
		/// them into both a side manager and _unit_all_mng so the two keep pointing at the same
		/// unit.
		/// </summary>
		private BattleUnitManager _player_mng;	// プレイヤー側ユニットの管理オブジェクト
		private BattleUnitManager _enemy_mng;	// 敵側ユニットの管理オブジェクト
		/// <summary>
		/// Units the action loop considers this turn. It is rebuilt by setup_active_unit, grown by
		/// active_unit_resist and the formation setups, and shrunk as units finish acting.
		/// </summary>
		private List<BattleUnit> _active_unit_all; // 戦闘に参加している両陣営メンバー
		private List<BattleUnit> _active_players; // 戦闘に参加しているプレイヤーのメンバー
		private List<BattleUnit> _active_enemys;	// 戦闘に参加している敵のメンバー
		/// <summary>
		/// Unit picked by the latest pass of the action loop; event handlers read it after the
		/// action to know who acted.
		/// </summary>
		private BattleUnit _unit_acter;		// 現在行動を行うユニットに関する情報
		
		// 実行制御.
		private SkillExecuter _executer;		// 技を実行するオブジェクト
		/// <summary>
		/// While true, execute keeps picking actors. battle_continue_judge, event handlers and the
		/// tournament code set it false to stop the current turn early.
		/// </summary>
		public bool _is_turn_continue; // ターン実行を延長するか
		
		// ログ作成用データ
		private int _turn; // 現在のターンを示す値 1スタート
		/// <summary>
		/// Besides logging, this picks the weapon slot and AI table in get_enemy_skill_data_id and
		/// is passed as the cursor page of every enemy Command, so it must be set before each
		/// register_skill call.
		/// </summary>
		private int _enemy_cur; // 現在実行中の敵の行動種別 (0 ... 武器行動 1 ... 魔法行動)
		
		// 相手方行動決定用
		private List<int> _waza_touroku_zumi_id; // 技が登録済みの敵のID
		
		// 相手方行動決定用 (イベント戦特殊処理)
		public int _arujya_non_id; // アルジャーノンの位置(0~7)
		
		// 内部参照用値
		public bool _ev_fatal_skill_flag; // イベント用の止めの技を実行済みかのフラグ
		/// <summary>
		/// Set just before event_interrupt_before_act so handlers such as myuzu_dream_boss_3 can
		/// read the skill id of the action in progress.
		/// </summary>
		public DetailCommand _dc; // 現在実行中の詳細コマンド
		
		// 試練の塔用
		private int _latest_battle_player;
		/// <summary>
		/// _winning_num counts enemies beaten in a row by the current tournament fighter and is
		/// reset when the fighter changes. The player and enemy ids index the fighter order and the
		/// enemy order and only grow.
		/// </summary>
		private int _winning_num;
		public string _tournament_cur_player_name;
		public int _tournament_cur_player_id;
		private int _tournament_cur_enemy_id;
		
		/// <summary>
		/// Reset to 0 each turn. If it is still 0 when a worm hole counter is cancelled after an
		/// action, the participants get one more action.
		/// </summary>
		public int _worm_hole_act_num_at_this_turn;
		
		// ラストバトル用
		private int _last_boss_main_hp;
		/// <summary>
		/// The climax flag latches once the boss HP is 1500 or less and then blocks further form
		/// changes. The special-change flag marks that a special change happened this turn, so the
		/// normal change is skipped.
		/// </summary>
		private bool _last_boss_climax_flag;
		private bool _last_boss_sp_change_flag;
		/// <summary>
		/// Both counters start at 1. Only their low four bits, read through last_astral_value and
		/// last_abyss_value as 0–15, drive decisions.
		/// </summary>
		private int _last_astral_counter;
		private int _last_abyss_counter;
		/// <summary>
		/// Grows by 1 per turn up to 8 and is the bound a random roll must stay under for a special
		/// form change. It is reset to 0 after each special or climax change.
		/// </summary>
		private int _last_change_value;
		/// <summary>
		/// True when any of the four _last_yonma_flags is set at init. It decides between forms 314
		/// and 319 and whether the boss HP is refilled at the climax.
		/// </summary>
		private bool _last_weakened_flag;
		/// <summary>
		/// Limits interrupt_by_hikari_no_tsubasa to one use per turn; execute clears it.
		/// </summary>
		private bool _last_active_hikatsuba;
		/// <summary>
		/// Index i is tied to boss form 315+i. A set flag removes that form from
		/// get_change_jyuuma's draw.
		/// </summary>
		private bool[] _last_yonma_flags;
		/// <summary>
		/// Formation points spent by the party formation skill this turn; they are subtracted from
		/// the astral increase at turn end.
		/// </summary>
		private int _last_form_use_pt;
		/// <summary>
		/// Party hits summed after each action in the last battle; reset each turn.
		/// </summary>
		private int _last_players_hit_num;
		
		// コマンド
		private List<Command> _selected_command;
		/// <summary>
		/// These are the caller's lists, stored by reference in setup_command, so clearing or
		/// adding here changes the caller's lists too. Both form commands use useSkillNum -1 to
		/// mean no formation skill this turn.
		/// </summary>
		private List<Command> _enemys_command;
		private Command _players_form_command;
		private Command _enemys_form_command;
		private List<BattleCommander> _commander_command;
		private List<BattleCommanderTactics> _tactics_command;
		/// <summary>
		/// The turn's queue of commands. The action loop looks up an actor's entry with Find, which
		/// returns the first match, so interrupts insert at index 0 to run before that actor's
		/// regular command.
		/// </summary>
		private List<DetailCommand> _detail_command;
		
		// ターン終了時の結果
		public BattleAction _t_e_poison_damage;
		/// <summary>
		/// Turn-end result actions are rebuilt every turn by collecting each unit's per-turn
		/// result. _t_e_revive gathers unit ids to revive at turn end and is recreated in execute.
		/// </summary>
		public BattleAction _t_e_auto_heal;
		public BattleAction _t_e_form_heal;
		public BattleAction _t_e_last_result;
		public List<int> _t_e_revive;
		
		/// <summary>
		/// Cleared before every action, so a mark from the previous action never carries into the
		/// next.
		/// </summary>
		public bool _already_param_up_flag;
		
		/// <summary>
		/// Construction leaves every list null; init must run before any other member is used.
		/// </summary>
		public InternalCalc()
		{
		}
		
		/// <summary>
		/// Allocates the per-battle lists and the executer, binds the shared debug monitors and
		/// seeds the last-battle state. The four yonma flags come from party flag table entries
		/// compared with 15; if any is set the boss counts as weakened, which also clears
		/// BattleWork.lb_noway_death_flag.
		/// </summary>
		public void init ()
		{
			_active_unit_all	= new List<BattleUnit>();
			_active_players	= new List<BattleUnit>();
			_active_enemys		= new List<BattleUnit>();
			_executer = new SkillExecuter();
			_detail_command	= new List<DetailCommand>();
			// -1 means no enemy formation skill until enemy_ai_form_skill picks one.
			_enemys_form_command = new Command(); _enemys_form_command.useSkillNum = -1;
			
			_dm_target = BattleWork.dm_target;
			_dm_skill = BattleWork.dm_skill;
			_dm_hirameki = BattleWork.dm_hirameki;
			_dm_turn_end = BattleWork.dm_turn_end;
			_dm_grow = BattleWork.dm_grow;
			_dm_player = BattleWork.dm_player;
			_dm_enemy = BattleWork.dm_enemy;
			
			_waza_touroku_zumi_id = new List<int>();
			// Starting main-form HP of the last boss. last_boss_change later overwrites it, and
			// each defeated 315–318 form lowers it by 500, not below 1500.
			_last_boss_main_hp = 7500;
			_last_boss_climax_flag = false;
			// Both counters start at 1, so both low-bit values read 1 on the first turn.
			_last_astral_counter = 1;
			_last_abyss_counter = 1;
			_last_change_value = 0;
			_last_active_hikatsuba = false;
			
			PartyWork pw = GameCore.m_partyWork;
			_last_yonma_flags = new bool[4];
			// The table entries are read out of numeric order. Index i is tied to boss form 315+i
			// elsewhere, so changing this mapping changes which form counts as defeated.
			_last_yonma_flags[0] = pw._flag_tbl[ 136 ] == 15;
			_last_yonma_flags[1] = pw._flag_tbl[ 138 ] == 15;
			_last_yonma_flags[2] = pw._flag_tbl[ 139 ] == 15;
			_last_yonma_flags[3] = pw._flag_tbl[ 137 ] == 15;
			_last_weakened_flag |= _last_yonma_flags[0];
			_last_weakened_flag |= _last_yonma_flags[1];
			_last_weakened_flag |= _last_yonma_flags[2];
			_last_weakened_flag |= _last_yonma_flags[3];
			BattleWork.lb_noway_death_flag = !_last_weakened_flag;
		}
		
		// 計算を実行
		public void execute ()
		{
			// **** ターン開始計算 ****
			if( Math.is_in( BattleWork.event_battle_id, 241, 244 ) ){
				// このバトルは下記の処理を全てスキップ
				return;
			}
			
			// Per-turn state is reset before anything else; the early return above leaves event
			// battles 241–244 with no calculation at all. Slots 5 and 9 are marked empty so the
			// item user and the formation unit only take part when commander orders set them up
			// this turn.
			_is_turn_continue = true;
			_skill_num		  = 0;
			_last_form_use_pt	= 0;
			_last_players_hit_num = 0;
			_last_active_hikatsuba = false;
			_worm_hole_act_num_at_this_turn = 0;
			BattleWork.commander_preemptive_value = 0;
			BattleWork.form_hosei_active = true;
			_t_e_revive = new List<int>();
			
			_unit_all_mng[5]._empty_flag = true;
			_unit_all_mng[9]._empty_flag = true;
			_unit_all_mng[9]._commander_act_units.Clear();
			_detail_command.Clear();
			
			// Commander orders run first because they rewrite _selected_command and unit sp values
			// that later steps read.
			execute_commander();

			// 行動するユニットのリストを取得.
			setup_active_unit();
			
			// The executer is reset, given a fresh execution list and bound to the same managers
			// every turn.
			_executer.init();
			_executer.make_exec_list(); // 実行リスト(スキル順)を作成.
			
			_executer.setup_unit(_unit_all_mng, _player_mng, _enemy_mng);
			
			// 陣形技による 反撃カウンター効果を調査
			_player_mng.form_hosei_judge_3();
			
			// turn_begin runs after the active list is built, so only units taking part this turn
			// are prepared.
			foreach( BattleUnit ref_active_unit in _active_unit_all ){
				ref_active_unit.turn_begin();
			}
			
			// Rows are recomputed before the enemy AI, since enemy table choice and the rear-row
			// cancel rule read _pos_forward_flag.
			forward_or_back_calc();

			// ***********************************
			// ********** 敵の技選択 AI **********
			// ***********************************
			calc_enemys_ai();
			
			_dm_target.color_reset();
			_dm_target.push_indent();
			// ***********************************
			// ***** プレイヤー自動技選択 AI *****
			// ***********************************
			calc_players_ai();
			
			// Converts both sides' Commands into DetailCommands and applies the sp overrides. It
			// must come after both AIs so their commands are included.
			setup_detail_command();
			
			// 作戦決定時に陣形技優先が選択されている場合のみ
			if( GameCore.m_partyWork._commander_tactics_cursor_line == 4 )
			{
				// Runs after setup_detail_command so unit 9 is raised above sp values already
				// adjusted during registration.
				commander_tactics_skill();
			}

			// Commander orders are used up once per turn.
			GameCore.m_battle.battle_commander.Clear();
			GameCore.m_battle.battle_commander_tactics.Clear();
			
			// An escape set by setup_detail_command ends the turn before any action. The shared
			// command and action lists are emptied so nothing is played back.
			if( BattleWork.battle_state_id == BattleWork.kind_id_battle_state.ESCAPE ){
				// 退却判定が入ってた時はそのまま計算処理を終了する.
				BattleWork.selected_command.Clear();
				BattleWork.enemys_command.Clear();
				BattleWork.decide_actions.Clear();
				BattleWork.battle_field_action.clear();
				return;
			}
			// **** /ターン開始計算 ****
			
			// **** 個別技計算 ****
			while( _is_turn_continue == true ){
				// Each pass resolves at most one DetailCommand: the concentration target is
				// refreshed, units prepare, the fastest actionable unit is chosen and its first
				// queued command runs.
				target_change_by_syuucyuu ();

				foreach (BattleUnit ref_unit in _active_unit_all)
				{
					ref_unit.setup_before_command ();
				}

				BattleWork.counter_success_flag = false;
				// 実際に実行する行動者を設定.
				List<BattleUnit> actionable_unit = new List<BattleUnit> ();
				foreach( BattleUnit ref_unit in _active_unit_all ){
					// Units that cannot act still join the list when their sp is locked or when
					// they hold a magic-shield counter, so waiting counter and parry units can be
					// drained below.
					if ((ref_unit.can_act() == true) || (ref_unit._sp_unchangeable == true) || ref_unit._m_shield_counter_flag)
					{
						actionable_unit.Add (ref_unit);
					}
				}

				// 行動者のリストをSPの値を元に整列させる.
				int lRange = actionable_unit.Count;
				// Sorts by sp, highest first, by swapping whenever a later entry is faster. For
				// example, sp 40, 90, 60 becomes 90, 60, 40, and the unit at 90 acts.
				for (int i = 0; i < lRange; i++) {
					for (int j = i+1; j < lRange; j++) {
						if (actionable_unit [i].sp < actionable_unit [j].sp) {
							BattleUnit temp_unit;
							temp_unit = actionable_unit [i];
							actionable_unit [i] = actionable_unit [j];
							actionable_unit [j] = temp_unit;
						}
					}
				}

				int actionable_num = actionable_unit.Count();
				// No candidate left ends the action phase of the turn.
				if (actionable_num == 0)
					break;

				// Only the first, fastest unit is taken.
				foreach (BattleUnit ref_unit in actionable_unit) {
					_unit_acter = ref_unit;
					break;
				}

				// Find returns the actor's first queued command, which is the latest interrupt
				// when any were inserted at the front.
				DetailCommand ref_command = _detail_command.Find (it => it._me == _unit_acter._unit_id);

				// ***** 行動者の決定 *****
				if( ref_command == null )
				{
					// An actor with nothing queued is finished. A counter or parry holder is kept
					// for one more round at sp 0, so it sorts behind everyone else while others
					// act, and is removed the next time it comes up with sp still 0.
					_unit_acter.act_end ();
					
					if (_unit_acter._counter_or_parry_flag == false)
					{
						_active_unit_all.Remove (_unit_acter);
					}
					else
					{
						if (_unit_acter.sp == 0)
							_active_unit_all.Remove (_unit_acter);
						else
							_unit_acter.sp = 0;
					}
				}
				else
				{
					// **** 行動処理を実行 ****
					_dc = ref_command;
					// Event hooks run before the command. One that ends the battle, such as
					// daruma_attack, only takes effect when the loop condition is checked at the
					// next pass.
					event_interrupt_before_act ();
					
					_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
					string lHeaderString = "  技 " + _skill_num.ToString("D2") + " 個目";
					_dm_skill.write(lHeaderString);
					
					_dm_hirameki.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
					_dm_hirameki.write(lHeaderString);
					
					// 特定属性の技の解決中に 補正がひとつでも入ると、印が付く.
					_already_param_up_flag = false;
					
					// 技の実行, 戦闘計算.
					_executer.setup_order ( ref_command );
					_executer.exec ();
					
					// After the run, critical marks on every target of this action are cleared,
					// and the executer's per-action record is replaced so the next action starts
					// empty.
					foreach( int target_id in _executer._one_skills_act._you ){
						_unit_all_mng[target_id]._defense_manager._critical_flag = false;
					}
					_executer._one_skills_act = new BattleAction();
					
					// 行動後の素早さ補正.
					if (ref_command._skill._routine != 5 && ref_command._skill._routine != 11 && ref_command._skill._routine != 23 && ref_command._skill._routine != 31){
						foreach (BattleUnit ref_unit in _active_unit_all) {
							ref_unit.sp_correction (_unit_acter._player_flag);
						}
					}
					
					// Removing the resolved command lets Find reach the actor's next command, if
					// any, on a later pass.
					_detail_command.Remove( ref_command );

					_unit_acter.act_end ();

					event_interrupt_end_act ();

					// Judged after the end-of-action events so any battle state they set is
					// respected. battle_continue_judge also stops the turn as soon as nothing is
					// queued.
					battle_continue_judge ();

					_executer.item_lost();

					_skill_num++;
					// The worm hole counter flag only lasts for one action.
					BattleWork.worm_hole_counter_flag = false;
					
					// 陣形技処理その一
					forward_or_back_calc();
					// Rows are recomputed after every action because deaths can empty a front row.
					_player_mng.form_hosei_judge_1();
				// When a counter-type commander skill is pending and any participant can no longer
				// counter, the stance is cancelled for every participant. Living ones without a
				// blocking status are listed in the last action's _counter_kaijyo, with 10 added
				// to the id when helth is 1.
				if (BattleWork.counter_commander_skill_flag) {
					bool flag = false;
					List<int> list = _unit_all_mng [9]._commander_act_units;
					int count = list.Count;
					for (int i = 0; i < count; i++) {
						BattleUnit unit = _player_mng [list [i]];
						flag |= (unit.can_counter () == false);
					}
					if (flag) {
						BattleAction ba = BattleWork.decide_actions [BattleWork.decide_actions.Count - 1];
						for (int i = 0; i < count; i++) {
							BattleUnit unit = _player_mng [list [i]];
							unit._counter_or_parry_flag = false;
							unit._counter_skill = null;
							if (unit.is_live() == false)
								continue;
							kind_id_bad_status_0 judge_b_st_0 = unit.check_condition_bst_0 ();
							if (judge_b_st_0 != kind_id_bad_status_0.NONE)
								continue;
							int id = unit._unit_id;
							if (unit.helth == 1)
								id += 10;
							ba._counter_kaijyo.Add (id);
						}
						BattleWork.counter_commander_skill_flag = false;
					}
				}
				// Same cancellation for a worm hole counter. If no worm hole action was taken this
				// turn, each listed participant is also given one more action and put back on the
				// active list.
				if (BattleWork.worm_hole_flag) {
					bool flag = false;
					List<int> list = _unit_all_mng [9]._commander_act_units;
					int count = list.Count;
					for (int i = 0; i < count; i++) {
						BattleUnit unit = _player_mng [list [i]];
						flag |= (unit.can_counter () == false);
					}
					if (flag) {
						BattleAction ba = BattleWork.decide_actions [BattleWork.decide_actions.Count - 1];
						for (int i = 0; i < count; i++) {
							BattleUnit unit = _player_mng [list [i]];
							unit._counter_or_parry_flag = false;
							unit._counter_skill = null;
							if (unit.is_live() == false)
								continue;
							kind_id_bad_status_0 judge_b_st_0 = unit.check_condition_bst_0 ();
							if (judge_b_st_0 != kind_id_bad_status_0.NONE)
								continue;
							int id = unit._unit_id;
							if (unit.helth == 1)
								id += 10;
							ba._counter_kaijyo.Add (id);
							// 余波はカウンターしない場合 行動済み状態にする
							if (_worm_hole_act_num_at_this_turn <= 0) {
								unit._act_end_flag = false;
								unit._act_able_num = 1;
								unit._join_form_skill_flag = false;
								active_unit_resist( unit );
							}
						}
						BattleWork.worm_hole_flag = false;
					}
				}
				}
			}
			
			// Runs before the turn-end judgement so timed exits and last-boss form changes are
			// applied first.
			event_before_turn_end_info();
			
			// ターン終了時
			battle_continue_judge2 ();
			// battle_continue_judge2 only acts while the state is CONTINUE. Any other state ends
			// execute here and clears the magic walls and quick time.
			if( BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE ){
				BattleWork.magic_wall_attr_enemy.clear();
				BattleWork.magic_wall_attr_player.clear();
				BattleWork.quick_time_counter = 0;
				return;
			}
			// The aspect names are only used for the turn-end log; the same mapping exists in
			// get_chi_name and get_ten_name.
			string chi = string.Empty; // 地の地相 (表示用)
			switch (BattleWork.current_chisou_chi_id) {
			case (int)kind_id_chisou.SOURYU: 
				chi = "蒼龍";
				break;
			case (int)kind_id_chisou.SYUCHOH: 
				chi = "朱鳥";
				break;
			case (int)kind_id_chisou.BYAKKO:
				chi = "白虎";
				break;
			case (int)kind_id_chisou.GENBU:
				chi = "玄武";
				break;
			default:
				chi = "なし"; 
				break;
			}
			string ten = string.Empty; // 天の地相 (表示用)
			switch (BattleWork.current_chisou_ten_id) {
			case (int)kind_id_chisou.SUN:
				ten = "太陽";
				break;
			case (int)kind_id_chisou.MOON:
				ten = "月";
				break;
			case (int)kind_id_chisou.ABYSS:
				ten = "アビス";
				break;
			case (int)kind_id_chisou.HI_ABYSS:
				ten = "強アビス";
				break;
			default:
				ten = "なし"; 
				break;
			}
			_dm_turn_end.set_col( Color.white, new Color( 0.5f, 0.0f, 0.4375f, 0.375f ) );
			_dm_turn_end.write("  現在の地相");
			_dm_turn_end.write("  地の地相 : "+ chi);
			_dm_turn_end.write("  天の地相 : "+ ten);
			
			// The auto change runs after the current aspects are logged, so the log shows the
			// state before the change.
			chisou_auto_overwrite ();
			
			_dm_turn_end.color_reset ();
			
			// ***********************************
			// *********** ターン終了処理 ***********
			// ***********************************
			_t_e_poison_damage = new BattleAction();
			// Turn-end actions are created fresh each turn with animation number -1 and a label
			// naming their source; the last-battle result carries actor -1.
			_t_e_auto_heal = new BattleAction();
			_t_e_form_heal = new BattleAction();
			_t_e_last_result = new BattleAction();
			_t_e_poison_damage._animationType = 0;_t_e_poison_damage._animationNum = -1;_t_e_poison_damage._skillName = "毒";
			_t_e_auto_heal._animationType = 0;_t_e_auto_heal._animationNum = -1;_t_e_auto_heal._skillName = "自動";
			_t_e_form_heal._animationType = 0;_t_e_form_heal._animationNum = -1;_t_e_form_heal._skillName = "コマンダー";
			_t_e_last_result._animationType = 0;_t_e_last_result._animationNum = -1;_t_e_last_result._skillName = "ラスト";
			_t_e_last_result._me.Add(-1);
			// Per-action events run once more before the turn-end events so a battle that ended on
			// the final action is handled first.
			event_interrupt_end_act();
			event_turn_end();
			
			// Each turn-end stage rechecks the state, so a win or loss from poison damage stops
			// the later heals.
			battle_continue_judge2();
			if( BattleWork.battle_state_id == BattleWork.kind_id_battle_state.CONTINUE ){
				// Covers all 20 unit slots on both sides.
				for( int i = 0; i < 20; i++ ){
					_unit_all_mng[i].turn_end(_dm_turn_end);
					_t_e_poison_damage.AddActResult(_unit_all_mng[i]._t_e_poison_damage_result);
				}
				BattleWork.decide_actions.Add( _t_e_poison_damage );
				
				// Queued revives run one at a time with skill 183, forced to act first through
				// _act_timing 1. The unit revives itself and gets one action allowance, and the
				// loop continues while _t_e_revive holds any id.
				while( _t_e_revive.Count != 0 )
				{
					int lRevivaSkillID = 183;
					
					BattleSkillObject lBattleSkillObject = new BattleSkillObject();
					lBattleSkillObject.setup(DataTable.skill_player_table[lRevivaSkillID]);
					lBattleSkillObject._act_timing = 1;
					BattleUnit ref_unit = _unit_all_mng[_t_e_revive[0]];
					Command lCommand = new Command(
						ref_unit._unit_id,
						ref_unit._unit_id, 
						lRevivaSkillID,
						ref_unit._cursorLine,
						ref_unit._cursorPage
					);
					DetailCommand lDetailCommand = new DetailCommand( lCommand, lBattleSkillObject );
					
					ref_unit._act_end_flag = false;
					ref_unit._act_able_num = 1;
					
					_executer.setup_order( lDetailCommand );
					_executer.exec();
				}
			}
			
			battle_continue_judge2();
			if( BattleWork.battle_state_id == BattleWork.kind_id_battle_state.CONTINUE ){
				// The second turn-end stage collects auto heal, formation heal and last-battle
				// results, and they are played in that order.
				for( int i = 0; i < 20; i++ ){
					_unit_all_mng[i].turn_end2(_dm_turn_end);
					_t_e_auto_heal.AddActResult(_unit_all_mng[i]._t_e_auto_heal_result);
					_t_e_form_heal.AddActResult(_unit_all_mng[i]._t_e_form_heal_result);
					_t_e_last_result.AddActResult(_unit_all_mng[i]._t_e_last_result);
				}
				BattleWork.decide_actions.Add( _t_e_auto_heal );
				BattleWork.decide_actions.Add( _t_e_form_heal );
				BattleWork.decide_actions.Add( _t_e_last_result );
			}
			
			event_interrupt_end_act();
			
			// 陣形技処理その二
			forward_or_back_calc();
			// The third formation correction pass uses the rows recomputed just above.
			_player_mng.form_hosei_judge_2();
			
			// Publishes life state for party slots 0–9 and enemy slots 10–19.
			for( int i = 0; i < 10; i++ ){
				BattleWork.is_player_live[ i ] = _unit_all_mng[i].is_live();
				BattleWork.is_enemy_live [ i ] = _unit_all_mng[i+10].is_live();
			}
			
			BattleWork.cannot_enemy_act_flag = false;
			BattleWork.magic_wall_attr_enemy.clear();
			BattleWork.magic_wall_attr_player.clear();
			BattleWork.worm_hole_flag = false;
			// While quick time runs without the sarah commander, the earth aspect is held at
			// GENBU. The counter drops by one per turn, so a counter of 3 holds it for three turn
			// ends.
			if (BattleWork.quick_time_counter > 0 && BattleWork.sarah_commander_flag == false)
			{
				BattleWork.current_chisou_chi_id = (int)kind_id_chisou.GENBU;
			}
			BattleWork.quick_time_counter--;
			
			GameCore.m_battle.battle_commander.Clear();
			GameCore.m_battle.battle_commander_tactics.Clear();
			
			// サラコマンダーが選ばれていた場合、技を登録できるようにする.
			if( BattleWork.sarah_commander_flag )
				_selected_command.Clear();

		}
		
		// *** 初期計算用 ***
		
		// TopProcess参照用情報をセットアップ
		public void setup_unit( BattleUnitManager unit_all_mng, BattleUnitManager player_mng, BattleUnitManager enemy_mng ){
			// Must be called before execute. Managers are kept by reference, so units that event
			// handlers write into them are seen by the caller.
			_unit_all_mng	= unit_all_mng;
			_player_mng		= player_mng;
			_enemy_mng		= enemy_mng;
		}
		
		/// <summary>
		/// Stores the caller's lists by reference and resets the party formation command to none;
		/// this is where a new turn's player choices come in.
		/// </summary>
		public void setup_command( List<Command> selected_command, List<Command> enemys_command ){
			_selected_command	= selected_command;
			_enemys_command		= enemys_command;
			
			_players_form_command	= new Command(); _players_form_command.useSkillNum = -1;
		}
		
		// ターン数を更新する.
		public void update_turn( int turn ){
			// _turn is 1 on the first turn. Act-level seeds, event turn limits and first-turn
			// rules all compare against it.
			_turn = turn;
		}
		
		// *** 各局面 *** 
		// 自分を現在のターンで有効にする.
		public void active_unit_resist( BattleUnit unit ){
			// Adds a unit to this turn's active list at most once, so repeated interrupts by the
			// same unit do not make it appear twice.
			if( _active_unit_all.Contains( unit ) )
				return;
			
			_active_unit_all.Add( unit );
		}
		
		/// <summary>
		/// In the tournament only the first slot on each side fights. Otherwise the managers supply
		/// the active units, players first, then enemies.
		/// </summary>
		private void setup_active_unit(){
			_active_unit_all.Clear();
			_active_players.Clear();
			_active_enemys.Clear();
			
			// 試練の塔が動作している時は先頭同士のみが動く
			if( BattleWork.tournament_flag ){
				_active_players.Add( _player_mng[0] );
				_active_enemys.Add( _enemy_mng[0] );
				
				_active_unit_all.AddRange( _active_players );
				_active_unit_all.AddRange( _active_enemys );
				
				GameCore.m_battle._effect.turn_begin_shape_reset( _active_players );
				
				return;
			}
			
			_active_players = _player_mng.find_active_unit_list();
			_active_enemys = _enemy_mng.find_active_unit_list();
			
			_active_unit_all.Clear ();
			foreach (BattleUnit unit in _active_players) {
				_active_unit_all.Add (unit);
			}
			foreach (BattleUnit unit in _active_enemys) {
				_active_unit_all.Add (unit);
			}
			
			GameCore.m_battle._effect.turn_begin_shape_reset( _active_players );
		}

		/// <summary>
		/// A retreat (258) anywhere in the player list ends setup at once. Otherwise player
		/// commands, then enemy commands, then the two formation commands are queued. All pass
		/// through register_detail_command except the enemy formation command, which is queued
		/// directly without the sp rules.
		/// </summary>
		private void setup_detail_command(){
			// 退却コマンドを選択した場合.
			foreach( Command c in _selected_command ){
				if( c.useSkillNum != 258 ){
					// 258 ... 退却
					continue;
				}
				
				if( BattleWork.tournament_flag ){
					tournament_escape();
					return;
				}
				
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.ESCAPE;
				return;
			}
			
			// プレイヤー
			foreach( Command c in _selected_command ){
				// -1 means the unit chose nothing.
				if( c.useSkillNum == -1 ){
					continue;
				}
				
				// Defend (257) is not queued; the unit is flagged and its sp set to 0.
				if (c.useSkillNum == 257)
				{
					_unit_all_mng [c.me]._defense_flag = true;
					_unit_all_mng [c.me].sp = 0;
					continue ;
				}

				// Ids of 259 and up are mapped through ev_btl_sp_skill_table to an enemy-table
				// skill, so the unit runs an enemy skill and skips the player-only steps below.
				if (c.useSkillNum >= 259) {
					c.useSkillNum = TinyDataTable.ev_btl_sp_skill_table [c.useSkillNum];
					BattleSkillObject bso_temp = new BattleSkillObject ();
					BattleUnit ref_unit_temp = _unit_all_mng [c.me];
					bso_temp.setup (DataTable.skill_enemy_table [c.useSkillNum]);
					ref_unit_temp._defense_manager._shield_invalid_flag = bso_temp._two_handed_flag;
					ref_unit_temp._use_skill_id = c.useSkillNum;
					register_detail_command (c, ref_unit_temp, bso_temp);
					continue;
				}

				// An actor id outside 0–9 falls back to slot 0 rather than failing.
				if( Math.is_out( c.me, 0, 9 ) ){
					Debug.Log( "技を使う味方のIDが不正です" );
					c.me = 0;
				}
				
				BattleSkillObject bso = new BattleSkillObject();
				BattleUnit ref_unit = _unit_all_mng[ c.me ];
				
				// Skill 38 picked by hand rather than by auto-act is aimed at enemy 10.
				if( c.useSkillNum == 38 && ref_unit._auto_act_flag == false ){
					c.you = 10;
				}
				
				bso.setup(DataTable.skill_player_table[ c.useSkillNum ]);
				
				// 派手な演出云々
				ref_unit._act_spell_flag = ( c.useSkillNum >= 170 && c.useSkillNum < 216 );
				
				// Two-handed skills invalidate the user's shield, except for the unit whose
				// _player_or_enemy_id is 30.
				ref_unit._defense_manager._shield_invalid_flag = (bso._two_handed_flag && (ref_unit._player_or_enemy_id != 30) );
				
				// 使用する技のスキル.
				ref_unit._use_skill_id = c.useSkillNum;

				// 陣形技参加は通常のコマンド選択 読み込みではスルーさせる.
				if( ref_unit._join_form_skill_flag == false ){
					// Units in a formation skill are already committed, so their skill use is not
					// registered again.
					ref_unit.register_act( bso._usable_skill_Lv_id );
				}
				
				// ここで、技実行用情報  _detail_command をセットアップ.
				register_detail_command( c, ref_unit, bso );
			}
			
			// Enemy commands are not queued in this mode.
			if( BattleWork.op_ev_btl_flag ){
				// 敵側の行動登録をスキップ..
				return;
			}
			
			// 敵
			_waza_touroku_zumi_id.Clear();
			foreach( Command c in _enemys_command ){
				if( c.useSkillNum == -1 ){
					continue;
				}
				
				if( c.useSkillNum == 257 ){
					// 防御コマンドを使った.
					_unit_all_mng[ c.me ]._defense_flag	= true;
					_unit_all_mng[ c.me ].sp			= 0;
					continue;
				}

				// Same fallback for enemies: an actor id outside 10–19 becomes unit 10.
				if( Math.is_out( c.me, 10, 19 ) ){
					Debug.Log( "技を使う敵のIDが不正です" );
					c.me = 10;
				}
				
				BattleSkillObject bso = new BattleSkillObject();
				BattleUnit ref_unit = _unit_all_mng[ c.me ];
				bso.setup( DataTable.skill_enemy_table[ c.useSkillNum ] );
				ref_unit._act_spell_flag = ( c.useSkillNum >= 170 && c.useSkillNum < 216 ); // 派手な演出云々
				ref_unit._defense_manager._shield_invalid_flag = bso._two_handed_flag;
				ref_unit._use_skill_id = c.useSkillNum; // 使用する技のスキル.

				// 実行コマンドに登録.
				register_detail_command( c, ref_unit, bso );
				
				// 技登録済みの敵のID.
				_waza_touroku_zumi_id.Add( ref_unit._unit_id );
			}
			
			// The party formation command runs as unit 9. Its point cost is stored for the
			// last-battle astral calculation, except for the free basic formation skill.
			if( _players_form_command.useSkillNum != -1 ){
				BattleSkillObject bso = new BattleSkillObject();
				bso.setup( DataTable.skill_formation_data_table[ _players_form_command.useSkillNum ] );
				
				_last_form_use_pt = bso._use_formation_point;// 陣形技使用値を蓄積(ラスボスバトル用計算)
				if (BattleWork.basic_commander_skill_flag) {
					_last_form_use_pt = 0;
				}
				
				register_detail_command( _players_form_command, _unit_all_mng[ 9 ], bso );
				
				// For routine 50 the participants drop their join flag, so they act on their own
				// commands as well.
				if( bso._routine == 50 ){
					List<int> lCommanderActUnits = _unit_all_mng[9]._commander_act_units;
					foreach( int unit_id in lCommanderActUnits ){
						BattleUnit ref_unit = _player_mng[ unit_id ];
						ref_unit._join_form_skill_flag = false;
					}
				}
			}
			
			// 敵陣形技
			if( _enemys_form_command.useSkillNum != -1 ){
				BattleSkillObject bso = new BattleSkillObject();
				bso.setup( DataTable.skill_formation_data_table[ _enemys_form_command.useSkillNum ] );

				// Event battle ids are 1-based and the table is 0-based; the same -1 shift
				// converts the formation skill id.
				int cur_event_battle_id = BattleWork.event_battle_id - 1;
				sp_battle_data cur_battle = DataTable.sp_battle_data_table[ cur_event_battle_id ];

				// 陣形技のIDを内部計算用に変換
				int cur_form_skill_num_0 = cur_battle._formation_skill_0;
				cur_form_skill_num_0--;

				EnemyFormSkillData cur_form_battle = DataTable.enemy_skill_formation_data_table[ cur_form_skill_num_0 ];
				// cursorPage holds the index of the chosen skill within the enemy formation entry,
				// set by enemy_form_skill_select.
				EnemyFormSkill cur_skill = cur_form_battle._form_skill[ _enemys_form_command.cursorPage ];

				// 陣形技発動キャラを伝える.
				bso._use_must_join_player_id_0 = cur_skill._join_id[ 0 ];
				// The join ids of all five enemy slots are copied as they are.
				bso._use_must_join_player_id_1 = cur_skill._join_id[ 1 ];
				bso._use_must_join_player_id_2 = cur_skill._join_id[ 2 ];
				bso._use_must_join_player_id_3 = cur_skill._join_id[ 3 ];
				bso._use_must_join_player_id_4 = cur_skill._join_id[ 4 ];
				_detail_command.Add( new DetailCommand( _enemys_form_command, bso ) );
			}
		}
		
		// 戦闘の継続判定.
		public void battle_continue_judge(){
			// Returns at once when the turn is already stopped, so an earlier verdict is not
			// overwritten. Checks run in order: tournament, empty queue, sky-battle pair, hero
			// down, party wiped, enemies wiped. Only when none fires is the state set to CONTINUE.
			if( _is_turn_continue == false ){
				return;
			}

			// Once the last-battle loss effect is queued, no further judgement is made.
			if( BattleWork.lb_lose_eff_flag )
				return ;

			// 試練の塔用 条件 判定
			if( BattleWork.tournament_flag ){
				// In the tournament only a party wipe stops the turn; tournament_member_change
				// handles replacement and victory.
				if( _player_mng.is_live_anyone() == false ){
					_is_turn_continue = false;
				}
				return;
			}

			// 予約されているリストの数で判定する.
			_is_turn_continue = !( _detail_command.Count() == 0 );

			// フラグが付いているときは 味方が死ぬと終了.
			if( BattleWork.byuunei_btl_at_sky_flag ){
				// In the sky battle, losing either of the first two slots is a loss.
				if( _unit_all_mng[0].is_live() == false || _unit_all_mng[1].is_live() == false ){
					_is_turn_continue	 = false;
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
					return;
				}
			}

			// 主人公がいる時は 主人公が死ぬと終了.
			if( BattleWork.hero_join_battle_flag
			 && !BattleWork.nahato_zyi_ga_battle_flag
			 && _player_mng[ BattleWork.hero_narabi_idx ].is_lp_zero() ){
				// Hero down gives HERO_DEAD. In the last battle it becomes LOSE with the type 20
				// loss effect; otherwise a type 24 action is queued.
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.HERO_DEAD;
				_is_turn_continue	 = false;
				
				// ラストバトルの場合
				if( BattleWork.last_battle_flag ){
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
					BattleAction ba = new BattleAction();
					ba._me.Add(10);
					ba._skillName = string.Empty;
					ba._animationNum = -1;
					ba._animationType = 20;
					BattleWork.decide_actions.Add(ba);
					BattleWork.lb_lose_eff_flag = true;
					return;
				}
				
				BattleAction battle_action = new BattleAction();
				battle_action._animationType = 24;
				BattleWork.decide_actions.Add(battle_action);
				return;
			}
			
			// 味方が全員死ぬと戦闘終了.
			if( _player_mng.is_live_anyone() == false ){
				// Party wipe: LOSE with a type 23 action and the all-dead message, or the
				// last-battle loss effect instead.
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				_is_turn_continue	 = false;

				// ラストバトルの場合
				if( BattleWork.last_battle_flag ){
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
					BattleAction ba = new BattleAction();
					ba._me.Add(10);
					ba._skillName = string.Empty;
					ba._animationNum = -1;
					ba._animationType = 20;
					BattleWork.decide_actions.Add(ba);
					BattleWork.lb_lose_eff_flag = true;
					return;
				}
				
				BattleAction battle_action = new BattleAction();
				battle_action._animationType = 23;
				BattleWork.decide_actions.Add(battle_action);
				GameCore.m_battle.all_dead_mess();

				return;
			}

			// 敵が全員死ぬと戦闘終了.
			if( _enemy_mng.is_live_anyone() == false ){
				// Every enemy down is a win.
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
				_is_turn_continue	 = false;
				return;
			}
			
			// どちらも生存している場合
			BattleWork.battle_state_id = BattleWork.kind_id_battle_state.CONTINUE;
		}
		//////////////
		// ターン終了処理後の戦闘の継続判定.
		//////////////
		public void battle_continue_judge2(){
			// Turn-end variant of battle_continue_judge. It skips when the state is no longer
			// CONTINUE rather than when the turn is stopped, so it still runs after the action
			// loop has cleared _is_turn_continue; the remaining checks are the same.
			if( BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE ){
				return;
			}

			if( BattleWork.lb_lose_eff_flag )
				return ;

			// 試練の塔用 条件 判定
			if( BattleWork.tournament_flag ){
				if( _player_mng.is_live_anyone() == false ){
					_is_turn_continue = false;
				}
				return;
			}

			// 予約されているリストの数で判定する.
			_is_turn_continue = !( _detail_command.Count() == 0 );

			// フラグが付いているときは 味方が死ぬと終了.
			if( BattleWork.byuunei_btl_at_sky_flag ){
				if( _unit_all_mng[0].is_live() == false || _unit_all_mng[1].is_live() == false ){
					_is_turn_continue	 = false;
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
					return;
				}
			}

			// 主人公がいる時は 主人公が死ぬと終了.
			if( BattleWork.hero_join_battle_flag
			 && !BattleWork.nahato_zyi_ga_battle_flag 
			 && _player_mng[ BattleWork.hero_narabi_idx ].is_lp_zero() ){
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.HERO_DEAD;
				_is_turn_continue	 = false;
				
				// ラストバトルの場合
				if( BattleWork.last_battle_flag ){
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
					BattleAction ba = new BattleAction();
					ba._me.Add(10);
					ba._skillName = string.Empty;
					ba._animationNum = -1;
					ba._animationType = 20;
					BattleWork.decide_actions.Add(ba);
					BattleWork.lb_lose_eff_flag = true;
					return;
				}
				
				BattleAction battle_action = new BattleAction();
				battle_action._animationType = 24;
				BattleWork.decide_actions.Add(battle_action);
				return;
			}
			
			// 味方が全員死ぬと戦闘終了.
			if( _player_mng.is_live_anyone() == false ){
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				_is_turn_continue	 = false;

				// ラストバトルの場合
				if( BattleWork.last_battle_flag ){
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
					BattleAction ba = new BattleAction();
					ba._me.Add(10);
					ba._skillName = string.Empty;
					ba._animationNum = -1;
					ba._animationType = 20;
					BattleWork.decide_actions.Add(ba);
					BattleWork.lb_lose_eff_flag = true;
					return;
				}
				
				BattleAction battle_action = new BattleAction();
				battle_action._animationType = 23;
				BattleWork.decide_actions.Add(battle_action);
				GameCore.m_battle.all_dead_mess();

				return;
			}

			// 敵が全員死ぬと戦闘終了.
			if( _enemy_mng.is_live_anyone() == false ){
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
				_is_turn_continue	 = false;
				return;
			}
			
			// どちらも生存している場合
			BattleWork.battle_state_id = BattleWork.kind_id_battle_state.CONTINUE;
		}
		
		// プレイヤー自動行動
		private void calc_players_ai(){
			// Only units with auto-act on are looked at. Temptation and confusion replace that
			// unit's command with one built here; other statuses leave commands alone.
			int target_id = 0;
			foreach( BattleUnit it in _active_players ){
				if( it.is_auto_act() == false ){
					continue;
				}
				
				kind_id_bad_status_4 judge_4 = it.check_condition_bst_4();
				switch( judge_4 ){
					case kind_id_bad_status_4.TEMPTATION: // 誘惑
						// Under temptation, a skill with main target 2 aims at a random ally other
						// than the unit, and any other skill at a random live enemy. With no one
						// left, the unit aims at itself.
						int templation_skill_id = it.get_auto_act_templation();
						BattleSkillObject bso = new BattleSkillObject();
						bso.setup( DataTable.skill_player_table[ templation_skill_id ] );
						
						if( bso._main_target == 2 ){ // 味方を対象とする技
							target_id = _player_mng.get_random_live_unit_id_without_id( it._unit_id );
						}else{ // 敵を対象とする技
							target_id = _enemy_mng.get_random_live_unit_id();
						}
						
						if( target_id == -1 ){
							// ターゲットが決まらなかったら 自分を対象に
							target_id = it._unit_id;
						}
						
						Command temptation_command = new Command( it._unit_id, target_id, templation_skill_id, 0, 0 );
						it._auto_act_flag = true;
						// The unit's earlier commands are removed first, so it keeps only the one
						// built here.
						_selected_command.RemoveAll( t => t.me == it._unit_id );
						_selected_command.Add( temptation_command );
						break;
						
					case kind_id_bad_status_4.SAKURAN: // 錯乱
						// Confusion picks from every live unit on both sides, the unit itself
						// included.
						target_id = _unit_all_mng.get_random_live_unit_id(); // 対象が 自分も含めた全ユニットから
						Command sakuran_command = new Command( it._unit_id, target_id, it.get_auto_act_sakuran(), 0, 0 );
						it._auto_act_flag = true;
						_selected_command.RemoveAll( t => t.me == it._unit_id );
						_selected_command.Add( sakuran_command );
						break;
						
					default:
						break;
				}
			}
		}
		
		// 実行コマンドに登録する.
		private void register_detail_command( Command target_command, BattleUnit acter, BattleSkillObject obj ){
			// 特定イベント戦の1ターン目は 先制状況で素早さを補正.
			if( Math.is_in( BattleWork.event_battle_id, 143, 145 ) && _turn == 1 ){
				// In event battles 143–145 on turn 1, the side with the first strike gains 200 sp
				// and the other loses 200, clamped to 15–240. A player at 120 gets 320, clamped to
				// 240, with the preemptive flag, and -80, clamped to 15, without it.
				int event_sp = acter.sp;
				if( acter._player_flag ){
					event_sp += GameCore.m_battle._preemptive_flag ? 200 : -200;
					event_sp = Mathf.Clamp( event_sp, 15, 240 );
				}else{
					event_sp += GameCore.m_battle._preemptive_flag == false ? 200 : -200;
					event_sp = Mathf.Clamp( event_sp, 15, 240 );
				}
				acter.sp = event_sp;
			}
			
			// sp overrides are checked in order and the first match wins: quick time (players 254,
			// enemies 0), then a skill with an act timing, then a broken formation on turn 1.
			if( BattleWork.quick_time_counter > 0 && BattleWork.sarah_commander_flag == false ){
				// クイックタイム中.
				acter.sp = acter._player_flag ? 254 : 0;
			}else if( obj._act_timing != 0 && _waza_touroku_zumi_id.Contains( acter._unit_id ) == false ){
				// 先制 / 後攻の技.
				acter.sp_setup_by_skill( obj._act_timing == 1 ? 254 : ( obj._act_timing == 2 ? 0 : acter.sp ) );
				// Timing 1 gives 254, timing 2 gives 0, and other values keep the unit's sp; the
				// lock stops later corrections. For enemies only the first registered command
				// applies, because _waza_touroku_zumi_id gets the id right after registration.
				acter._sp_unchangeable = true;
			}else if( BattleWork.formation_confused_flag && acter._player_flag && BattleWork.commander_preemptive_value == 0 && _turn == 1 ){
				// 陣形が崩れている場合.
				float confused_sp = acter.sp;
				// Broken formation on turn 1 without a commander preemptive result: sp becomes (sp
				// - 25) × 0.45 + 1, truncated. For 100: 75 × 0.45 = 33.75, plus 1 is 34.75, so 34.
				confused_sp -= 25.0f;
				confused_sp *= 0.45f;
				confused_sp++;
				// With commander skill 11, unit 9 gets one more point (35 in the example) and
				// every other party unit drops to 1.
				if( BattleWork.selected_commander_skill_id == 11 ){
					if( acter._unit_id == 9 ){
						confused_sp++;
					}else{
						confused_sp = 1.0f;
					}
				}
				acter.sp = (int)confused_sp;
			}
			
			// カウンター技は 実行リストに入れずに待機させる.
			if( obj._counter_skill_flag ){
				// Formation counter skills with an effect value other than 255 hand the counter to
				// every participant.
				if( obj._formation_skill_flag && obj._effect_value != 255 ){
					form_skill_counter( obj );
				}
				// Counter skills wait instead of being queued: sp 0 and locked so the unit sorts
				// last, with the skill stored for the counter.
				acter.sp = 0;
				acter._sp_unchangeable = true;
				acter._counter_or_parry_flag = true;
				acter._counter_skill = obj;
				return;
			}
			
			_detail_command.Add( new DetailCommand( target_command, obj ) );
		}
		
		// 陣形技のカウンターを 参加ユニットに設定する.
		private void form_skill_counter( BattleSkillObject bso ){
			// Each participant listed on unit 9 gets the counter flag and skill, and a participant
			// list holding only itself.
			List<int> units = _unit_all_mng[9]._commander_act_units;
			units.ForEach( it => {
				_unit_all_mng[ it ]._counter_or_parry_flag = true;
				_unit_all_mng[ it ]._commander_act_units.Clear();
				_unit_all_mng[ it ]._commander_act_units.Add( _unit_all_mng[ it ]._unit_id );
				_unit_all_mng[ it ]._counter_skill = bso;
			});
		}
		
		// 前列/後列の判定.
		private void forward_or_back_calc(){
			// monster_pos_data_id -1 means rows come from monster_pos_data; in event battles
			// (battle_opt -3) the first five enemy slots are read from it. Any other id resets
			// rows through the manager.
			if( BattleWork.monster_pos_data_id == -1 ){
				if( BattleWork.battle_opt == -3 ){
					for( int i = 0; i < 5; i++ ){
						_enemy_mng[ i ]._pos_forward_flag = BattleWork.monster_pos_data[ i ].is_forward();
					}
				}
				
				// 前列が全滅したら 後列を前列扱いにする.
				List<BattleUnit> enemy_forward = _enemy_mng.find_forward_live_unit_list();
				// If no living enemy is in front, the rear row becomes the front so targeting
				// always has a front row.
				if( enemy_forward.Count == 0 ){
					enemy_forward = _enemy_mng.find_rear_unit_list();
					foreach( BattleUnit unit in enemy_forward ){
						unit._pos_forward_flag = true;
					}
				}
			}else{
				_enemy_mng.reset_forward_or_back();
			}
			
			for( int i = 0; i < 5; i++ ){
				// Party rows come from the formation table for the current formation, then the
				// same empty-front rule applies.
				_player_mng[ i ]._pos_forward_flag = DataTable.formation_pos_data_table[ GameCore.m_partyWork._formation, i ].is_forward();
			}
			
			List<BattleUnit> player_forward = _player_mng.find_forward_live_unit_list();
			if( player_forward.Count == 0 ){
				player_forward = _player_mng.find_rear_unit_list();
				foreach( BattleUnit unit in player_forward ){
					unit._pos_forward_flag = true;
				}
			}
			
			// 鼠イベントは 全て前列.
			if( Math.is_in( BattleWork.event_battle_id - 1, 8, 9 ) ){
				// When event_battle_id - 1 is in 8–9, all eight enemy slots are in front.
				for( int i = 0; i < 8; i++ ){
					_enemy_mng[ i ]._pos_forward_flag = true;
				}
			}
			
			// The sky battle keeps the first two party slots in front.
			if( BattleWork.byuunei_btl_at_sky_flag ){
				for( int i = 0; i < 2; i++ ){
					_player_mng[ i ]._pos_forward_flag = true;
				}
			}
			
			// Enemies 0 and 2 are fixed in front, and enemy 1 only while jyutsu_sensya_cross_flag
			// is set.
			if( BattleWork.nahato_zyi_ga_battle_flag ){
				_enemy_mng[ 0 ]._pos_forward_flag = true;
				_enemy_mng[ 1 ]._pos_forward_flag = BattleWork.jyutsu_sensya_cross_flag;
				_enemy_mng[ 2 ]._pos_forward_flag = true;
			}
		}
		
		// 地の地相の表示名.
		private string get_chi_name( int id ){
			// Maps an earth aspect id to its display name, or the none label for anything else.
			switch( id ){
				case (int)kind_id_chisou.SOURYU:	return "蒼龍";
				case (int)kind_id_chisou.SYUCHOH:	return "朱鳥";
				case (int)kind_id_chisou.BYAKKO:	return "白虎";
				case (int)kind_id_chisou.GENBU:		return "玄武";
				default:							return "なし";
			}
		}
		
		// 天の地相の表示名.
		private string get_ten_name( int id ){
			// Maps a sky aspect id to its display name, or the none label.
			switch( id ){
				case (int)kind_id_chisou.SUN:		return "太陽";
				case (int)kind_id_chisou.MOON:		return "月";
				case (int)kind_id_chisou.ABYSS:		return "アビス";
				case (int)kind_id_chisou.HI_ABYSS:	return "強アビス";
				default:							return "なし";
			}
		}
		
		// 地相の表示名.
		private string get_chisou_name( kind_id_chisou id ){
			// Names any aspect value, earth or sky, for the change log.
			switch( id ){
				case kind_id_chisou.SOURYU:		return "蒼龍";
				case kind_id_chisou.SYUCHOH:	return "朱鳥";
				case kind_id_chisou.BYAKKO:		return "白虎";
				case kind_id_chisou.GENBU:		return "玄武";
				case kind_id_chisou.SUN:		return "太陽";
				case kind_id_chisou.MOON:		return "月";
				case kind_id_chisou.ABYSS:		return "アビス";
				case kind_id_chisou.HI_ABYSS:	return "強アビス";
				default:						return "なし";
			}
		}
		
		// ターン終了時の 地相の自動変化.
		private void chisou_auto_overwrite(){
			// Nothing happens unless an earth or sky auto-change target is set. Quick time or a
			// target equal to the current aspect stops the change; otherwise a roll of 0 from
			// Sys.Rand(0, 4) succeeds. On success each configured side toggles: an existing aspect
			// is cleared to 0, and an empty one takes the target.
			if( (int)BattleWork.auto_overwrite_chisou_chi == 0 && (int)BattleWork.auto_overwrite_chisou_ten == 0 ){
				return;
			}
			
			string chi = get_chi_name( BattleWork.current_chisou_chi_id );
			string ten = get_ten_name( BattleWork.current_chisou_ten_id );
			
			_dm_turn_end.write( "  = = = = = = = = = = = = " );
			_dm_turn_end.write( "  自動 地相 変化判定" );
			_dm_turn_end.write( "  = = = = = = = = = = = = " );
			_dm_turn_end.push_indent();
			
			if( BattleWork.quick_time_counter > 0 && BattleWork.sarah_commander_flag == false ){
				_dm_turn_end.write( "  クイックタイム発動中のため、地相は 変化しません" );
				_dm_turn_end.write( "  = = = = = = = = = = = = " );
				return;
			}
			
			// The sky check comes first, and a match on either side stops both sides from
			// changing.
			if( (int)BattleWork.auto_overwrite_chisou_ten != 0 && BattleWork.current_chisou_ten_id == (int)BattleWork.auto_overwrite_chisou_ten ){
				_dm_turn_end.write( "  変更先が同一です（特に何も起こりません）" );
				_dm_turn_end.write( "  = = = = = = = = = = = = " );
				return;
			}
			
			if( (int)BattleWork.auto_overwrite_chisou_chi != 0 && BattleWork.current_chisou_chi_id == (int)BattleWork.auto_overwrite_chisou_chi ){
				_dm_turn_end.write( "  変更先が同一です（特に何も起こりません）" );
				_dm_turn_end.write( "  = = = = = = = = = = = = " );
				return;
			}
			
			int rand_value = Sys.Rand( 0, 4 );
			_dm_turn_end.write( "  乱数値 : " + rand_value + " (0で成功)" );
			if( rand_value != 0 ){
				_dm_turn_end.write( "  地相変化判定に失敗しました。" );
				_dm_turn_end.write( "  = = = = = = = = = = = = " );
				return;
			}
			
			_dm_turn_end.write( "  地相変化判定、成功しました。" );
			_dm_turn_end.push_indent();
			
			if( (int)BattleWork.auto_overwrite_chisou_chi != 0 ){
				string next_name = get_chisou_name( BattleWork.auto_overwrite_chisou_chi );
				// Toggle example: earth SOURYU with target GENBU becomes 0 on this success, and a
				// later success sets GENBU.
				if( BattleWork.current_chisou_chi_id != 0 ){
					// 既に地相がある場合は 打ち消し.
					_dm_turn_end.write( "  すでに地の地相があったため、打ち消しました" );
					_dm_turn_end.write( "  地の地相 : " + chi + " → なし" );
					BattleWork.current_chisou_chi_id = 0;
				}else{
					_dm_turn_end.write( "  地の地相 : " + chi + " → " + next_name );
					BattleWork.current_chisou_chi_id = (int)BattleWork.auto_overwrite_chisou_chi;
				}
			}
			
			if( (int)BattleWork.auto_overwrite_chisou_ten != 0 ){
				string next_name = get_chisou_name( BattleWork.auto_overwrite_chisou_ten );
				if( BattleWork.current_chisou_ten_id != 0 ){
					// 既に地相がある場合は 打ち消し.
					_dm_turn_end.write( "  すでに天の地相があったため、打ち消しました" );
					_dm_turn_end.write( "  天の地相 : " + ten + " → なし" );
					BattleWork.current_chisou_ten_id = 0;
				}else{
					_dm_turn_end.write( "  天の地相 : " + ten + " → " + next_name );
					BattleWork.current_chisou_ten_id = (int)BattleWork.auto_overwrite_chisou_ten;
				}
			}
			
			_dm_turn_end.write( "  = = = = = = = = = = = = " );
		}
		
		// ユニットが次に使う技を取得する.
		public BattleSkillObject get_next_skill_by_unit( BattleUnit ref_unit ){
			// Returns the skill of the unit's first queued command. When none is queued, a new
			// object with _player_or_enemy_or_form -1 is returned so callers can test for it.
			BattleSkillObject bso = new BattleSkillObject();
			DetailCommand dc = _detail_command.Find( it => it._me == ref_unit._unit_id );
			if( dc == null ){
				bso._player_or_enemy_or_form = -1;
			}else{
				bso = dc._skill;
			}
			return bso;
		}
		
		// *** コマンダーモード ***
		public void execute_commander(){
			// Runs in commander mode only, and only when an order exists. It applies the order
			// (item, formation skill, formation change or leave), then the tactic, then gives each
			// party member still without a command an AI skill.
			if( BattleWork.commander_flag == false ){
				return;
			}
			
			if( GameCore.m_battle.battle_commander.Count == 0 ){
				return;
			}
			
			// Form points before this turn's spending are saved, and last turn's commander flags
			// are cleared before the new order sets them.
			BattleWork._pre_form_point = BattleWork._current_form_point;
			_unit_all_mng[ 9 ]._honesty = 0;
			_players_form_command.useSkillNum = -1;
			BattleWork.selected_commander_skill_id = -1;
			BattleWork.basic_commander_skill_flag = false;
			BattleWork.genbu_base_form_skill_flag = false;
			BattleWork.counter_commander_skill_flag = false;
			BattleWork.commander_youdou_flag = false;
			
			BattleCommander commander = GameCore.m_battle.battle_commander[ 0 ];
			BattleCommanderTactics tactics = GameCore.m_battle.battle_commander_tactics[ 0 ];
			tactics._number = GameCore.m_partyWork._commander_tactics_cursor_line;
			
			// Without the sarah commander, the player's own commands are discarded and this method
			// fills the list instead.
			if( BattleWork.sarah_commander_flag == false ){
				_selected_command.Clear();
			}
			
			// コマンド.
			switch( commander._type ){
				case BattleCommander.CommandType.ITEM:
					commander_operation_item();
					break;
				case BattleCommander.CommandType.SKILL:
					commander_operation_skill();
					break;
				case BattleCommander.CommandType.FORMATION:
					commander_operation_formation();
					break;
				case BattleCommander.CommandType.LEAVE:
					commander_operation_leave();
					break;
				default:
					_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
					_dm_skill.write( "コマンドタイプ : エラー、無効な値です。 → " + (int)commander._type );
					_dm_skill.color_reset();
					// 基本陣形技として扱う.
					commander._number = GameCore.m_partyWork._formation + DataTable.skill_formation_data_table.Count();
					commander_operation_skill();
					break;
			}
			
			// Cleared here and only set by the feint tactic below.
			BattleWork.commander_youdou_flag = false;
			
			// 作戦.
			switch( GameCore.m_partyWork._commander_tactics_cursor_line ){
				case 0:
					commander_tactics_concentration();
					break;
				case 1:
					commander_tactics_defense();
					break;
				case 2:
					commander_tactics_preemptive();
					break;
				case 3:
					commander_tactics_counter();
					break;
				case 4:
					// 陣形技優先は コマンド登録後に処理する.
					break;
				case 5:
					commander_tactics_feint();
					break;
				case 6:
					commander_tactics_power_attack();
					break;
				default:
					_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
					_dm_skill.write( "コマンダー作戦 : エラー、無効な値です。 → " + tactics._number );
					_dm_skill.color_reset();
					// An unknown tactic falls back to concentration on unit 10 and resets the
					// saved cursor to 0.
					tactics._you = 10;
					GameCore.m_partyWork._commander_tactics_cursor_line = 0;
					commander_tactics_concentration();
					break;
			}
			
			// 陣形技に参加しないユニットの行動を決める.
			BattleEffect effect = GameCore.m_battle._effect;
			for( int i = 0; i < 5; i++ ){
				BattleUnit unit = _player_mng[ i ];
				// Each slot 0–4 that can take a command and has none yet gets commander_mode_ai's
				// skill. Pose indices are set only for units outside the formation skill, or for
				// all of them under skill 11.
				if( unit.can_command() == false ){
					continue;
				}
				
				if( _selected_command.Exists( x => x.me == i ) ){
					continue;
				}
				
				// Reset before the AI call, which may set it; the value becomes the command's
				// page.
				BattleWork.form_skill_fail_skill_use_wp_cur_page_id = 0;
				int skill_id = unit.commander_mode_ai();
				unit._cursorPage = 0;
				
				_dm_target.save_color();
				_dm_target.color_reset();
				_dm_target.push_indent();
				_dm_target.load_color();
				
				if( unit._join_form_skill_flag == false || BattleWork.selected_commander_skill_id == 11 ){
					if( skill_id == 257 ){
						effect.m_isDefence[ i ] = true;
						effect.m_shape[ i ] = 8;
					}else if( skill_id >= 170 ){
						effect.m_isSpell[ i ] = true;
						effect.m_shape[ i ] = 20;
					}else{
						effect.m_shape[ i ] = 25;
					}
					
					if( unit._formation._correction._always_damage_half_flag
					 || ( unit._formation._correction._before_act_damage_half_flag && BattleWork.form_hosei_active ) ){
						effect.m_shape[ i ] = 8;
					}
					
					if( unit.helth == 1 ){
						effect.m_shape[ i ] = 26;
					}
				}
				
				int target_id;
				// Concentration aims at enemy 10 when the order type casts to 0, otherwise at the
				// tactic target, with ids below 10 replaced by 10. Other tactics pick a random
				// live enemy.
				if( tactics._number == 0 ){
					// 集中攻撃.
					target_id = (int)commander._type == 0 ? 10 : ( tactics._you < 10 ? 10 : tactics._you );
				}else{
					target_id = _enemy_mng.get_random_live_unit_id();
				}
				
				Command com = new Command( i, target_id, skill_id, 0, BattleWork.form_skill_fail_skill_use_wp_cur_page_id );
				_selected_command.Add( com );
			}
			
			// Pose slots 10–14 copy the party's slots 0–4.
			effect.m_shape[ 10 ] = effect.m_shape[ 0 ];
			effect.m_shape[ 11 ] = effect.m_shape[ 1 ];
			effect.m_shape[ 12 ] = effect.m_shape[ 2 ];
			effect.m_shape[ 13 ] = effect.m_shape[ 3 ];
			effect.m_shape[ 14 ] = effect.m_shape[ 4 ];
		}
		
		// コマンダー: アイテム使用.
		private void commander_operation_item(){
			// The item is used by unit 5. Items 0–4 all map to player skill 8 and higher numbers
			// to number + 5 (item 6 uses skill 11), with the item number as the page. Unit 5 gets
			// locked sp 265, above the 255–264 that tactics assign, and the item is used up at
			// once.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.write( "コマンドタイプ : アイテム" );
			_dm_skill.color_reset();
			
			BattleCommander commander = GameCore.m_battle.battle_commander[ 0 ];
			// -1 means no target was chosen, so unit 10 is used.
			if( commander._you == -1 ){
				commander._you = 10;
			}
			
			Command com = new Command( 5, commander._you, commander._number <= 4 ? 8 : commander._number + 5, -1, commander._number );
			BattleSkillObject bso = new BattleSkillObject();
			bso.setup( DataTable.skill_player_table[ com.useSkillNum ] );
			_detail_command.Add( new DetailCommand( com, bso ) );
			GameCore.m_battle._party_work.use_item( commander._number );
			
			// アイテム使用ユニット.
			_unit_all_mng[ 5 ]._player_flag = true;
			_unit_all_mng[ 5 ]._empty_flag = false;
			_unit_all_mng[ 5 ]._act_end_flag = false;
			_unit_all_mng[ 5 ].sp = 265;
			_unit_all_mng[ 5 ]._sp_unchangeable = true;
			BattleWork.selected_commander_skill_id = -1;
		}
		
		// コマンダー: 陣形技.
		private void commander_operation_skill(){
			// Basic skills are mapped from the formation, and hirameki may upgrade the skill.
			// Points are spent, participants' stats are averaged into unit 9 and participants are
			// locked at sp 0. The party formation command is then stored for setup_detail_command.
			BattleUnit ref_unit;
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.write( "コマンドタイプ : 陣形技" );
			_dm_skill.color_reset();
			_dm_skill.set_col( Color.white, new Color( 0.0f, 0.5f, 0.0f, 0.375f ) );
			
			BattleCommander commander = GameCore.m_battle.battle_commander[ 0 ];
			
			// 基本陣形技.
			if( commander._number >= DataTable.skill_formation_data_table.Count() ){
				// A number at or past the table size means the current formation's basic skill.
				// The stored id is 1-based, so a stored 0 becomes -1 and is rejected just below;
				// number 68 also sets genbu_base_form_skill_flag.
				int formation = GameCore.m_partyWork._formation;
				formation_base_data base_data = DataTable.formation_base_data_table[ formation ];
				BattleWork.basic_commander_skill_flag = true;
				if( commander._number == 68 ){
					BattleWork.genbu_base_form_skill_flag = true;
				}
				commander._number = base_data._base_formation_skill_id - 1;
			}
			
			if( commander._number == -1 ){
				_dm_skill.write( "  この陣形は、基本陣形技がありません。" );
				BattleWork.basic_commander_skill_flag = false;
				return;
			}
			
			BattleWork.selected_commander_skill_id = commander._number;
			
			// Skill 11 with tactic 1 stops here after recording the skill id, before points or
			// participants are touched.
			if( commander._number == 11 ){
				BattleCommanderTactics tactics = GameCore.m_battle.battle_commander_tactics[ 0 ];
				if( tactics._number == 1 ){
					return;
				}
			}
			
			BattleSkillObject bso = new BattleSkillObject();
			bso.setup( DataTable.skill_formation_data_table[ BattleWork.selected_commander_skill_id ] );
			
			// Hirameki is only tried when the order did not come from a formation change.
			if( commander._type != BattleCommander.CommandType.FORMATION ){
				hirameki_formskill( bso, commander._number );
			}
			
			// Skill 54 has no participants: unit 9 is set up alone at sp 5 and joins the active
			// lists directly.
			if( BattleWork.selected_commander_skill_id == 54 ){
				_dm_skill.write( "  コマンド選択版 光の翼 なので、キャラ設定等はスルー" );
				_players_form_command = new Command( 9, commander._you, commander._number, -1, -1 );
				List<int> commander_units = new List<int>();
				BattleUnit commander_unit = _unit_all_mng[ 9 ];
				commander_units.Add( commander_unit._unit_id );
				commander_unit.setup_form_skill_unit( 5, commander_units );
				commander_unit._player_flag = true;
				_active_players.Add( commander_unit );
				_active_unit_all.Add( commander_unit );
				return;
			}
			
			// An unusable formation skill is dropped, leaving no party formation command.
			if( BattleWork.can_FormSkill( BattleWork.selected_commander_skill_id ) == false ){
				_players_form_command.useSkillNum = -1;
				_dm_skill.write( "  この陣形技は、現在使用不可能です。" );
				return;
			}
			
			point_use_form_skill( bso );
			
			// 参加ユニットの能力値を合計する.
			List<int> act_units = BattleWork.ActFormSkill;
			// Participants lose their own commands and their stats are summed. Unit 9 then gets
			// the integer average; strengths 30, 41 and 50 give 121 / 3 = 40.
			int act_num = act_units.Count;
			int sum_strength = 0;
			int sum_dexterity = 0;
			int sum_agility = 0;
			int sum_endure = 0;
			int sum_force = 0;
			int sum_will = 0;
			int sum_fascination = 0;
			for( int i = 0; i < act_num; i++ ){
				ref_unit = _player_mng[ act_units[ i ] ];
				ref_unit._cursorPage = 0;
				_selected_command.RemoveAll( it => it.me == ref_unit._unit_id );
				sum_strength += ref_unit.strength;
				sum_dexterity += ref_unit.dexterity;
				sum_agility += ref_unit.agility;
				sum_endure += ref_unit.endure;
				sum_force += ref_unit.force;
				sum_will += ref_unit.will;
				sum_fascination += ref_unit.fascination;
			}
			
			// Routine 50 marks the order as counter-type, which execute checks after each action.
			if( bso._routine == 50 ){
				BattleWork.counter_commander_skill_flag = true;
			}
			
			// 陣形技発動ユニット.
			act_num = act_units.Count;
			ref_unit = _unit_all_mng[ 9 ];
			List<int> join_units = new List<int>();
			join_units.AddRange( act_units );
			// Unit 9 acts at sp 5 by default, or at 254 for skill 59.
			int form_sp = 5;
			if( commander._number == 59 ){
				form_sp = 254;
			}
			ref_unit.setup_form_skill_unit( form_sp, join_units );
			ref_unit._player_flag = true;
			ref_unit.strength = sum_strength / act_num;
			ref_unit.dexterity = sum_dexterity / act_num;
			ref_unit.agility = sum_agility / act_num;
			ref_unit.endure = sum_endure / act_num;
			ref_unit.force = sum_force / act_num;
			ref_unit.will = sum_will / act_num;
			ref_unit.fascination = sum_fascination / act_num;
			ref_unit.zoufukuLv = _unit_all_mng[ 5 ]._zoufuku_Lv;
			
			// Skill 11 puts unit 9 one point ahead of its fastest participant, read before
			// participants are zeroed. Participant sp 80, 95 and 60 give 96.
			if( commander._number == 11 ){
				List<int> sp_list = new List<int>();
				for( int i = 0; i < act_num; i++ ){
					sp_list.Add( _player_mng[ act_units[ i ] ].sp );
				}
				_unit_all_mng[ 9 ].sp = sp_list.Max() + 1;
			}
			
			// Participants are locked at sp 0 in both branches. Only non-49 skills with a counter
			// order also lock all five party slots at sp 5.
			if( commander._number != 49 ){
				for( int i = 0; i < act_num; i++ ){
					ref_unit = _player_mng[ act_units[ i ] ];
					ref_unit.sp = 0;
					ref_unit._sp_unchangeable = true;
					ref_unit._join_form_skill_flag = true;
				}
				if( BattleWork.counter_commander_skill_flag ){
					for( int i = 0; i < 5; i++ ){
						_unit_all_mng[ i ].sp = 5;
						_unit_all_mng[ i ]._sp_unchangeable = true;
					}
				}
			}else{
				for( int i = 0; i < act_num; i++ ){
					ref_unit = _player_mng[ act_units[ i ] ];
					ref_unit.sp = 0;
					ref_unit._sp_unchangeable = true;
					ref_unit._join_form_skill_flag = true;
				}
			}
			
			// 演出用の姿勢.
			BattleEffect effect = GameCore.m_battle._effect;
			// Skills 48 and up use the spell pose. Damage-halving formation positions override it
			// with pose 8, and helth 1 or 2 override with 26 or 27.
			if( BattleWork.selected_commander_skill_id >= 48 ){
				for( int i = 0; i < act_num; i++ ){
					int unit_id = act_units[ i ];
					effect.m_isSpell[ unit_id ] = true;
					effect.m_shape[ unit_id ] = 20;
					if( _unit_all_mng[ unit_id ]._formation._correction._always_damage_half_flag
					 || ( _unit_all_mng[ unit_id ]._formation._correction._before_act_damage_half_flag && BattleWork.form_hosei_active ) ){
						effect.m_shape[ unit_id ] = 8;
					}
				}
			}else{
				for( int i = 0; i < act_num; i++ ){
					int unit_id = act_units[ i ];
					effect.m_shape[ unit_id ] = 25;
					if( _unit_all_mng[ unit_id ]._formation._correction._always_damage_half_flag
					 || ( _unit_all_mng[ unit_id ]._formation._correction._before_act_damage_half_flag && BattleWork.form_hosei_active ) ){
						effect.m_shape[ unit_id ] = 8;
					}
				}
			}
			for( int i = 0; i < act_num; i++ ){
				int unit_id = act_units[ i ];
				if( _unit_all_mng[ unit_id ].helth == 1 ){
					effect.m_shape[ unit_id ] = 26;
				}
				if( _unit_all_mng[ unit_id ].helth == 2 ){
					effect.m_shape[ unit_id ] = 27;
				}
			}
			
			// _honesty 100 is set by a successful hirameki; with no target chosen, the first front
			// enemy is used.
			if( _unit_all_mng[ 9 ]._honesty == 100 && commander._you == -1 ){
				commander._you = _enemy_mng.find_forward_list()[ 0 ];
			}
			
			_players_form_command = new Command( 9, commander._you, commander._number, -1, -1 );
			ref_unit = _unit_all_mng[ 9 ];
			_active_players.Add( ref_unit );
			_active_unit_all.Add( ref_unit );
			
			// Skill 49 also sets the party magic wall from the skill's hit correction and effect,
			// and raises worm_hole_flag for the post-action check in execute.
			if( commander._number == 49 ){
				BattleWork.magic_wall_reduce_value_player = bso._hit_correction;
				BattleWork.magic_wall_attr_player.set_up( bso._add_eff );
				BattleWork.worm_hole_flag = true;
			}
		}
		
		// コマンダー: 陣形変更.
		private void commander_operation_formation(){
			// Switches formation and rebuilds each slot's position and sp. It then queues a
			// formation-change action (animation type -1) with the formation number and uses the
			// new formation's basic skill by adding the table count to the order number.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.write( "コマンドタイプ : 陣形変更" );
			_dm_skill.color_reset();
			
			GameCore.m_partyWork._formation = GameCore.m_battle.battle_commander[ 0 ]._number;
			GameCore.m_battle._origin_formation = GameCore.m_partyWork._formation;
			for( int i = 0; i < 5; i++ ){
				_player_mng[ i ]._formation.setup( GameCore.m_partyWork._formation, i );
				_player_mng[ i ]._pos_forward_flag = DataTable.formation_pos_data_table[ GameCore.m_partyWork._formation, i ].is_forward();
				_player_mng[ i ].sp_reset();
			}
			
			BattleAction ba = new BattleAction();
			ba._animationType = -1;
			ba._value.Add( GameCore.m_battle.battle_commander[ 0 ]._number );
			BattleWork.decide_actions.Add( ba );
			
			// 変更後の陣形の 基本陣形技を使う.
			GameCore.m_battle.battle_commander[ 0 ]._number += DataTable.skill_formation_data_table.Count();
			commander_operation_skill();
		}
		
		// コマンダー: 退却.
		private void commander_operation_leave(){
			// Replaces all party commands with one retreat (258), which setup_detail_command turns
			// into an escape.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.write( "コマンドタイプ : 退却" );
			_dm_skill.color_reset();
			
			_selected_command.Clear();
			_selected_command.Add( new Command( -1, -1, 258, -1, -1 ) );
			BattleWork.selected_commander_skill_id = -1;
		}
		
		// コマンダー作戦: 集中攻撃.
		private void commander_tactics_concentration(){
			// Target -1 asks the manager for an automatic target, and a chosen target in the rear
			// row or one that cannot be targeted is replaced the same way. The final id is stored
			// both in BattleWork and in the tactic for target_change_by_syuucyuu.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			int target = GameCore.m_battle.battle_commander_tactics[ 0 ]._you;
			_dm_skill.push_indent();
			_dm_skill.write( "コマンダー作戦 : 集中攻撃" );
			_dm_skill.push_indent();
			
			if( target == -1 ){
				_dm_skill.set_col( Color.white, new Color( 0.0f, 0.5f, 0.0f, 0.375f ) );
				target = _enemy_mng.get_concentration_auto_target();
			}else{
				_dm_skill.set_col( Color.white, new Color( 0.0f, 0.5f, 0.0f, 0.375f ) );
				_dm_skill.write( " 対象ID : " + target + " " + _unit_all_mng[ target ].get_own_name() );
			}
			
			if( _unit_all_mng[ target ]._pos_forward_flag == false ){
				_dm_skill.write( "後列ターゲットだったので 急遽前列のターゲットに変更" );
				target = _enemy_mng.get_concentration_auto_target();
			}
			
			if( _unit_all_mng[ target ].can_target() == false ){
				_dm_skill.write( "ターゲット選択できない相手だったので 急遽前列のターゲットに変更" );
				target = _enemy_mng.get_concentration_auto_target();
			}
			
			BattleWork.concentration_target_id = target;
			GameCore.m_battle.battle_commander_tactics[ 0 ]._you = target;
			_dm_skill.color_reset();
		}
		
		// コマンダー作戦: 防御体勢.
		private void commander_tactics_defense(){
			// Only logs here, though tactic 1 also blocks skill 11 in commander_operation_skill.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.push_indent();
			_dm_skill.write( "コマンダー作戦 : 防御体勢" );
			_dm_skill.push_indent();
			_dm_skill.color_reset();
		}
		
		// コマンダー作戦: 先制攻撃.
		private void commander_tactics_preemptive(){
			// Success chance is unit 5's _zoufuku_Lv plus 50 against a 0–99 roll; at level 20,
			// rolls 0–69 succeed.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.push_indent();
			_dm_skill.write( "コマンダー作戦 : 先制攻撃" );
			_dm_skill.push_indent();
			_dm_skill.set_col( Color.white, new Color( 0.0f, 0.5f, 0.0f, 0.375f ) );
			_dm_skill.write( "  コマンダーモード 先制攻撃 判定" );
			
			int preemptive_value = _unit_all_mng[ 5 ]._zoufuku_Lv + 50;
			int rand_value = Sys.Rand( 0, 100 );
			bool is_success = rand_value < preemptive_value;
			_dm_skill.write( "    先制係数(算出値)\u3000\u3000   : " + preemptive_value );
			_dm_skill.write( "    判定値(0 ~ 99 乱数)\u3000 : " + rand_value );
			_dm_skill.write( "    判定\u3000\u3000\u3000 \u3000\u3000\u3000\u3000\u3000  : " + (is_success ? "先制 成功!!" : "先制 失敗...") );
			_dm_skill.push_indent();
			_dm_skill.color_reset();
			
			// A type 26 action is queued whatever the result.
			BattleAction ba = new BattleAction();
			ba._animationType = 26;
			BattleWork.decide_actions.Add( ba );
			
			// On failure the value is 2, party slots get sp 10 down to 6 (slot 0 fastest) and unit
			// 9 gets 1 unless the skill is 59. With a counter order every slot is set; otherwise
			// participants keep sp 0.
			if( is_success == false ){
				BattleWork.commander_preemptive_value = 2;
				if( BattleWork.counter_commander_skill_flag ){
					for( int i = 0; i < 5; i++ ){
						_unit_all_mng[ i ].sp = 10 - i;
					}
				}else{
					for( int i = 0; i < 5; i++ ){
						if( _unit_all_mng[ i ]._join_form_skill_flag == false ){
							_unit_all_mng[ i ].sp = 10 - i;
						}
					}
				}
				
				BattleCommander commander = GameCore.m_battle.battle_commander[ 0 ];
				if( commander._number == 59 ){
					return;
				}
				_unit_all_mng[ 9 ].sp = 1;
				return;
			}
			
			// On success the value is 1, slots get 264 down to 260 and unit 9 gets 255, so the
			// party acts ahead of everything except the item user (265) and interrupts (275, 285).
			BattleWork.commander_preemptive_value = 1;
			if( BattleWork.counter_commander_skill_flag ){
				for( int i = 0; i < 5; i++ ){
					_unit_all_mng[ i ].sp = 264 - i;
				}
			}else{
				for( int i = 0; i < 5; i++ ){
					if( _unit_all_mng[ i ]._join_form_skill_flag == false ){
						_unit_all_mng[ i ].sp = 264 - i;
					}
				}
			}
			_unit_all_mng[ 9 ].sp = 255;
		}
		
		// コマンダー作戦: 反撃体勢.
		private void commander_tactics_counter(){
			// Same low sp layout as a failed preemptive: non-participants 10 down to 6, unit 9 at
			// 1.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.push_indent();
			_dm_skill.write( "コマンダー作戦 : 反撃体勢" );
			_dm_skill.push_indent();
			_dm_skill.color_reset();
			
			for( int i = 0; i < 5; i++ ){
				if( _unit_all_mng[ i ]._join_form_skill_flag == false ){
					_unit_all_mng[ i ].sp = 10 - i;
				}
			}
			_unit_all_mng[ 9 ].sp = 1;
		}
		
		// コマンダー作戦: 陣形技優先.
		private void commander_tactics_skill(){
			// Called from execute after all commands are registered. Unit 9 is set one above the
			// fastest of slots 0–4 and itself; 120, 98, 140, 0, 0 and 5 give 141.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.push_indent();
			_dm_skill.write( "コマンダー作戦 : 陣形技優先" );
			_dm_skill.push_indent();
			_dm_skill.color_reset();
			
			int max_sp = Mathf.Max( new int[]{
				_unit_all_mng[ 0 ].sp,
				_unit_all_mng[ 1 ].sp,
				_unit_all_mng[ 2 ].sp,
				_unit_all_mng[ 3 ].sp,
				_unit_all_mng[ 4 ].sp,
				_unit_all_mng[ 9 ].sp
			} );
			_unit_all_mng[ 9 ].sp = max_sp + 1;
		}
		
		// コマンダー作戦: 陽動攻撃.
		private void commander_tactics_feint(){
			// Only sets commander_youdou_flag, which execute_commander cleared earlier this turn.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.push_indent();
			_dm_skill.write( "コマンダー作戦 : 陽動攻撃" );
			_dm_skill.push_indent();
			_dm_skill.color_reset();
			BattleWork.commander_youdou_flag = true;
		}
		
		// コマンダー作戦: 威力攻撃.
		private void commander_tactics_power_attack(){
			// Only logs; the tactic has no calculation here.
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.push_indent();
			_dm_skill.write( "コマンダー作戦 : 威力攻撃" );
			_dm_skill.push_indent();
			_dm_skill.color_reset();
		}
		
		// 基本陣形技から 陣形技を閃く.
		private void hirameki_formskill( BattleSkillObject _skill, int _skill_id ){
			// Only the current formation's basic skill can be upgraded, and never skill 54. The
			// hirameki level of one random live enemy feeds the judgement. On success the order,
			// the selected id and the skill switch to the new skill, its cost becomes 0 and unit
			// 9's _honesty becomes 100.
			if( _skill_id == 54 ){
				return;
			}
			
			int formation = GameCore.m_partyWork._formation;
			if( _skill_id != DataTable.formation_base_data_table[ formation ]._base_formation_skill_id - 1 ){
				return;
			}
			
			int enemy_id = _enemy_mng.get_random_live_unit_id();
			HiramekiCalc calc = new HiramekiCalc();
			int hirameki_lv = _unit_all_mng[ enemy_id ]._hirameki_Lv;
			
			_dm_hirameki.push_indent();
			_dm_hirameki.write( "     元の技 : " + _skill.get_skill_name( _skill_id ) );
			_dm_hirameki.push_indent();
			
			int new_skill_id = calc.hirameki_formskill_judge( GameCore.m_partyWork._formation, hirameki_lv, _player_mng );
			if( new_skill_id == -1 ){
				return;
			}
			
			BattleWork.selected_commander_skill_id = new_skill_id;
			GameCore.m_battle.battle_commander[ 0 ]._number = new_skill_id;
			_skill.setup( DataTable.skill_formation_data_table[ new_skill_id ] );
			_skill._use_formation_point = 0;
			_unit_all_mng[ 9 ]._honesty = 100;
		}
		
		// 陣形技のポイントを消費する.
		private void point_use_form_skill( BattleSkillObject _skill ){
			// Spends points only for non-basic skills and never goes below 0; 3 points with a cost
			// of 5 leave 0.
			if( BattleWork.basic_commander_skill_flag == false ){
				BattleWork._current_form_point = Mathf.Max( BattleWork._current_form_point - _skill._use_formation_point, 0 );
			}
		}
		
		// 各ユニットの使用する技を決める.
		private void calc_enemys_ai(){
			// The enemy formation skill is decided first. Twice-acting enemies and last-battle
			// bosses (ids 310–313) use their own routines, unit 19 is skipped, and every other
			// active enemy rolls once per action allowed.
			_dm_target.set_col( Color.white, new Color( 0.5f, 0.0f, 0.0f, 0.375f ) );
			
			// When enemies cannot act, BattleWork.enemys_command is left as it was instead of
			// being cleared.
			if( BattleWork.cannot_enemy_act_flag ){
				_dm_target.write( "    敵が動けない状態のため、行動登録をスキップします。" );
				return;
			}
			
			BattleWork.enemys_command.Clear();
			
			enemy_ai_form_skill(); // 敵 陣形技処理
			
			// ******** 敵のAI処理 ********
			int waza = 0;
			// 行動有効な敵をひとりずつ処理.
			foreach( BattleUnit it in _active_enemys ){
				if( it._twice_act_flag == true ){
					// 通常の敵用テーブルとは分離.
					calc_twice_act_enemys_ai( it );
					continue;
				}

				if( BattleWork.last_battle_flag && Math.is_in( it._player_or_enemy_id, 310, 313 ) ){
					calc_lastboss_act_enemys_ai( it );
					continue;
				}
				if( it._unit_id == 19 ){
					// 陣形技発動ユニット
					continue;
				}

				int cur_mon_id 		= it._player_or_enemy_id;
				
				_dm_target.write( "    敵の種類ID " + cur_mon_id.ToString("D2") + " : " + it.get_own_name() );
				_dm_target.write( "    " + (it._pos_forward_flag == true ? "前列" : "後列") );
				
				if( cur_mon_id == -1 ){
					continue;
				}
				
				monster_base_data bd = DataTable.monster_base_data_table[ cur_mon_id ];
				int act_num = it._act_able_num;
				for (int i = 0; i < act_num; ++i)
				{
				// Result codes: -7 fixed first-turn skill, -8 one of three listed skills, -9 table
				// chosen by the cross flag, -31 and 0 no action. Any other value is a table id,
				// and matching table 0 sets weapon (0), otherwise magic (1).
				int decide_ai_table_id = decide_ai_table( bd, it._pos_forward_flag, bd._act_1_or_2_ratio );
				if( decide_ai_table_id == -7 ){
					// 一ターン目だけ この怪物は特定の技しか使わない事がある.
					waza = TinyDataTable.search_enemy_1_turns_act( cur_mon_id );
					register_skill( it._unit_id, waza );
					continue;
				}
				
				if( decide_ai_table_id == -8 ){
					// 3つの技から無作為に選ぶ.
					int[] garble_enemy_skill_list = { 167, 160, 156 };
					// Sys.Rand(0, Length) yields an index 0–2 into the three skills.
					waza = garble_enemy_skill_list[ Sys.Rand( 0, garble_enemy_skill_list.Length ) ];
					register_skill( it._unit_id, waza );
					continue;
				}
				
				if( decide_ai_table_id == -9 ){ // 陣形による テーブル決定.
					_enemy_cur = (BattleWork.jyutsu_sensya_cross_flag ? 1 : 0);
					decide_ai_table_id = bd.get_decide_ai_table_jyutsu_sensya( BattleWork.jyutsu_sensya_cross_flag );
				}
				
				// 技を行わなかった場合.
				if( decide_ai_table_id == -31 ){
					continue;
				}
				
				// 行動テーブルによる _enemy_cur 値の変更
				_enemy_cur = ( decide_ai_table_id == bd._act_table_id_0 ? 0 : 1 );// 0 ... 武器行動 1 ... 魔法行動 
				
				
				_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
				
				// 行動しないテーブルの場合.
				if( decide_ai_table_id == 0 ){
					_dm_target.write( "    ※ このテーブルは行動をしないテーブルです。" );
					continue;
				}
				
				monster_act_ai_data ai_data = get_enemy_skill_data_id( it, bd );
				
				int mon_counter_temp;
				// For monster ids up to 255, the party counter minus the counter of the id's group
				// of 16 counts, floored at 0; higher ids get no bonus.
				if( cur_mon_id <= 255 ){
					mon_counter_temp = Mathf.Max( GameCore.m_partyWork._pc_counter - GameCore.m_partyWork._mon_counter[ cur_mon_id / 16 ], 0 );
				}else{
					mon_counter_temp = 0;
				}
				
				// 行動レベル決定
				int mon_counter_t_ = mon_counter_temp / 32;
				// Act level = base + counter gap / 32 + a roll from 0 to seed, clamped to 0–7,
				// where seed = (3 × dungeon level + 3 × (turn - 1)) / 16. With base 2, gap 80
				// (bonus 2) and dungeon 4 on turn 3, seed is 18 / 16 = 1, so the level is 4 or 5.
				int seed_fuhu = (3 * BattleWork.dungeon_level + 3 * ( _turn - 1 )) / 16;
				int act_level = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
				
				_dm_target.push_indent();
				_dm_target.write( "   行動レベル計算" );
				_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
				_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
				_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
				
				// 値の補正 ( Min 0 ~ Max 7 )
				act_level = Mathf.Min( Mathf.Max( act_level, 0 ), 7 );
				_dm_target.write( "    最終行動レベル : " + act_level );
				
				// 怪物の武器タイプを取得
				_dm_target.push_indent();
				// The draw uses the act level, the unit's wp and jp, and the basic skill of the
				// current weapon slot.
				int basic_skill_id = it._weapon_manager.get_basic_skill( _enemy_cur );// 0 ... 武器行動 1 ... 魔法行動
				
				// 敵技セットIDを取得.
				waza = ai_data.get_random_usable_skill( act_level, it.wp, it.jp, basic_skill_id );
				_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
				_dm_target.write( "     に決定しました。" );
				
				skill_enemy se = DataTable.skill_enemy_table[ waza ];
				// A rear-row enemy whose drawn skill is not ranged loses that action.
				if( it._pos_forward_flag == false && se._remote_flag == false ){
					_dm_target.push_indent();
					_dm_target.write( "     行動者が後列で、選択された技が遠距離攻撃ではないため 行動をキャンセルします" );
					
					_dm_target.push_indent();
					_dm_target.save_color();
					_dm_target.color_reset();
					_dm_target.push_indent();
					_dm_target.load_color();
					continue;
				}
				
				_dm_target.push_indent();
				register_skill( it._unit_id, waza );
				}
			}
		}
		
		// AI用: 1ターンに2回行動する 怪物
		private void calc_twice_act_enemys_ai( BattleUnit it ){
			// The first action uses decide_ai_table's result (weapon only in the last battle)
			// unless a first-turn special replaces it. The second always uses the magic slot and
			// table 1, and both share the counter bonus and seed.
			int waza;
			int cur_mon_id 		= it._player_or_enemy_id;
			
			_dm_target.write( "    敵の種類ID " + cur_mon_id.ToString("D2") + " : " + it.get_own_name() );
			
			monster_base_data bd = DataTable.monster_base_data_table[ cur_mon_id ];
			int mon_counter_temp;
			if( cur_mon_id <= 255 ){
				mon_counter_temp = Mathf.Max( GameCore.m_partyWork._pc_counter - GameCore.m_partyWork._mon_counter[ cur_mon_id / 16 ], 0 );
			}else{
				mon_counter_temp = 0;
			}
			
			int mon_counter_t_ = mon_counter_temp / 32;
			int seed_fuhu = (3 * BattleWork.dungeon_level + 3 * ( _turn - 1 )) / 16;
			
			
			// 1回目の行動が特殊行動で決まった場合は 通常行動を登録しない.
			bool abort_register = false;
			int decide_ai_table_id = decide_ai_table( bd, it._pos_forward_flag, bd._act_1_or_2_ratio );
			
			if( decide_ai_table_id == -7 ){
				// 一ターン目だけの 特殊行動.
				waza = TinyDataTable.search_enemy_1_turns_act( cur_mon_id );
				register_skill( it._unit_id, waza );
				abort_register = true;
			}
			
			_dm_target.write( "  2回攻撃 1回目 行動のAI計算" );
			_dm_target.push_indent();
			
			// 1回目の 通常行動
			if( abort_register == false )
			{
				if( BattleWork.last_battle_flag ){
					// 武器行動に固定.
					_enemy_cur = 0;
					_dm_target.write( "    行動テーブルID : " + bd._act_table_id_0 + " ※ 原作ソースのIDです。" );
				}else{
					_enemy_cur = (decide_ai_table_id == bd._act_table_id_0 ? 0 : 1);
					_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
				}
				
				monster_act_ai_data ai_data = get_enemy_skill_data_id( it, bd );
				
				// 行動レベル決定
				int act_level = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
				
				_dm_target.push_indent();
				_dm_target.write( "   行動レベル計算" );
				_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
				_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
				_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
				
				// 値の補正 ( Min 0 ~ Max 7 )
				act_level = Mathf.Min( Mathf.Max( act_level, 0 ), 7 );
				_dm_target.write( "    最終行動レベル : " + act_level );
				
				// 怪物の武器タイプを取得
				_dm_target.push_indent();
				int act_type_id = it._weapon_manager.get_basic_skill( _enemy_cur ); // 0 武器行動 1 魔法行動
				
				// 敵技セットIDを取得.
				waza = ai_data.get_random_usable_skill( act_level, it.wp, it.jp, act_type_id );
				_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
				_dm_target.write( "     に決定しました。" );
				
				register_skill( it._unit_id, waza );
			}
			
			_dm_target.write( " = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =" );
			_dm_target.write( "  2回攻撃 2回目 行動のAI計算" );
			_dm_target.push_indent();
			// 2回目の 通常行動
			_enemy_cur = 1; // 1は魔法行動になる.
			
			_dm_target.write( "    行動テーブルID : " + bd._act_table_id_1 + " ※ 原作ソースのIDです。" );
			monster_act_ai_data ai_data_2 = get_enemy_skill_data_id( it, bd );
			
			// 行動レベル決定
			int act_level_2 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
			
			_dm_target.push_indent();
			_dm_target.write( "   行動レベル計算" );
			_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
			_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
			_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
			
			// 値の補正 ( Min 0 ~ Max 7 )
			act_level_2 = Mathf.Min( Mathf.Max( act_level_2, 0 ), 7 );
			_dm_target.write( "    最終行動レベル : " + act_level_2 );
			
			// 怪物の武器タイプを取得
			_dm_target.push_indent();
			int act_type_id_2 = it._weapon_manager.get_basic_skill( _enemy_cur ); // 0 武器行動 1 魔法行動
			
			// 敵技セットIDを取得.
			waza = ai_data_2.get_random_usable_skill( act_level_2, it.wp, it.jp, act_type_id_2 );
			_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
			_dm_target.write( "     に決定しました。" );
			
			register_skill( it._unit_id, waza );
		}

		// ラストバトル時用
		private void calc_lastboss_act_enemys_ai( BattleUnit it ){
			// Per-form scripts: 310 uses weapon on odd turns and magic on even ones; 311 acts once
			// (random slot) or twice; 312 acts two or three times; 313 acts two to four times, all
			// weapon.
			int waza;
			int cur_mon_id = it._player_or_enemy_id;
			
			_dm_target.write( "    敵の種類ID " + cur_mon_id.ToString("D2") + " : " + it.get_own_name() );
			
			monster_base_data bd = DataTable.monster_base_data_table[ cur_mon_id ];
			int mon_counter_temp;
			if( cur_mon_id <= 255 ){
				mon_counter_temp = Mathf.Max( GameCore.m_partyWork._pc_counter - GameCore.m_partyWork._mon_counter[ cur_mon_id / 16 ], 0 );
			}else{
				mon_counter_temp = 0;
			}
			
			int mon_counter_t_ = mon_counter_temp / 32;
			int seed_fuhu = (3 * BattleWork.dungeon_level + 3 * ( _turn - 1 )) / 16;
			int decide_ai_table_id;
			monster_act_ai_data ai_data;
			switch( it._player_or_enemy_id - 310 ){ // 310スタートのため 0スタートに補正
				case 0: // 310
					it._act_able_num = 1;
					
					// Turn 3 is odd, so weapon slot 0; turn 4 gives magic.
					_enemy_cur = (_turn & 1) == 1 ? 0 : 1;
					decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
					
					_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
					ai_data = get_enemy_skill_data_id( it, bd );
					int act_level = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
					_dm_target.push_indent();
					_dm_target.write( "   行動レベル計算" );
					_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
					_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
					_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
					act_level = Mathf.Min( Mathf.Max( act_level, 0 ), 7 );
					_dm_target.write( "    最終行動レベル : " + act_level );
					_dm_target.push_indent();
					int act_type_id = it._weapon_manager.get_basic_skill( _enemy_cur );
					waza = ai_data.get_random_usable_skill( act_level, it.wp, it.jp, act_type_id );
					_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
					_dm_target.write( "     に決定しました。" );
					register_skill( it._unit_id, waza );
					break;
					
				case 1: // 311
					// Sys.Rand(0, 10) < 4 gives a single action on 4 of 10 rolls.
					bool n_act = Sys.Rand( 0, 10 ) < 4;
					int act_num_0 = n_act ? 1 : 2;
					it._act_able_num = act_num_0;
					
					_enemy_cur = (act_num_0 == 1) ? Sys.Rand( 0, 2 ) : 0;
					decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
					
					_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
					ai_data = get_enemy_skill_data_id( it, bd );
					int act_level_0 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
					_dm_target.push_indent();
					_dm_target.write( "   行動レベル計算" );
					_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
					_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
					_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
					act_level_0 = Mathf.Min( Mathf.Max( act_level_0, 0 ), 7 );
					_dm_target.write( "    最終行動レベル : " + act_level_0 );
					_dm_target.push_indent();
					int act_type_id_0 = it._weapon_manager.get_basic_skill( _enemy_cur );
					waza = ai_data.get_random_usable_skill( act_level_0, it.wp, it.jp, act_type_id_0 );
					_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
					_dm_target.write( "     に決定しました。" );
					register_skill( it._unit_id, waza );
					
					if( act_num_0 == 2 ){
						// もう一度行動.
						_enemy_cur = 1;
						decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
						_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
						ai_data = get_enemy_skill_data_id( it, bd );
						int act_level_1 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
						_dm_target.push_indent();
						_dm_target.write( "   行動レベル計算" );
						_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
						_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
						_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
						act_level_1 = Mathf.Min( Mathf.Max( act_level_1, 0 ), 7 );
						_dm_target.write( "    最終行動レベル : " + act_level_1 );
						_dm_target.push_indent();
						int act_type_id_1 = it._weapon_manager.get_basic_skill( _enemy_cur );
						waza = ai_data.get_random_usable_skill( act_level_1, it.wp, it.jp, act_type_id_1 );
						_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
						_dm_target.write( "     に決定しました。" );
						register_skill( it._unit_id, waza );
						it._act_able_num += 1;
					}
					
					break;
					
				case 2: // 312
					// Half the time the second action uses the weapon slot and there is no third.
					// Otherwise the second and third use the magic slot with their level capped at
					// 3.
					bool is_only_cost = Sys.Rand( 0, 2 ) == 0;
					it._act_able_num = 2 + ( is_only_cost ? 0 : 1 );
					
					_enemy_cur = 0;
					decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
					_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
					ai_data = get_enemy_skill_data_id( it, bd );
					int act_level_2 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
					_dm_target.push_indent();
					_dm_target.write( "   行動レベル計算" );
					_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
					_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
					_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
					act_level_2 = Mathf.Min( Mathf.Max( act_level_2, 0 ), 7 );
					_dm_target.write( "    最終行動レベル : " + act_level_2 );
					_dm_target.push_indent();
					int act_type_id_2 = it._weapon_manager.get_basic_skill( _enemy_cur );
					waza = ai_data.get_random_usable_skill( act_level_2, it.wp, it.jp, act_type_id_2 );
					_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
					_dm_target.write( "     に決定しました。" );
					register_skill( it._unit_id, waza );
					
					_enemy_cur = is_only_cost ? 0 : 1;
					decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
					_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
					ai_data = get_enemy_skill_data_id( it, bd );
					int act_level_3 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
					act_level_3 = Mathf.Min( Mathf.Max( act_level_3, 0 ), 7 );
					// In the magic case the level is clamped again to 0–3, so 6 drops to 3.
					if( _enemy_cur == 1 ){
						_dm_target.push_indent();
						_dm_target.write( "   行動レベル計算" );
						_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
						_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
						_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
						act_level_3 = Mathf.Min( Mathf.Max( act_level_3, 0 ), 3 );
						_dm_target.write( "    最終行動レベル : " + act_level_3 );
						_dm_target.push_indent();
					}
					_dm_target.write( "    行動レベル : " + act_level_3 );
					int act_type_id_3 = it._weapon_manager.get_basic_skill( _enemy_cur );
					waza = ai_data.get_random_usable_skill( act_level_3, it.wp, it.jp, act_type_id_3 );
					_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
					_dm_target.write( "     に決定しました。" );
					register_skill( it._unit_id, waza );
					
					if( !is_only_cost ){
						_enemy_cur = 1;
						decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
						_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
						ai_data = get_enemy_skill_data_id( it, bd );
						int act_level_4 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
						_dm_target.push_indent();
						_dm_target.write( "   行動レベル計算" );
						_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
						_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
						_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
						act_level_4 = Mathf.Min( Mathf.Max( act_level_4, 0 ), 3 );
						_dm_target.write( "    最終行動レベル : " + act_level_4 );
						_dm_target.push_indent();
						int act_type_id_4 = it._weapon_manager.get_basic_skill( _enemy_cur );
						waza = ai_data.get_random_usable_skill( act_level_4, it.wp, it.jp, act_type_id_4 );
						_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
						_dm_target.write( "     に決定しました。" );
						register_skill( it._unit_id, waza );
					}
					break;
					
				case 3: // 313
					// Rolls 0–2 give 2 actions, 3–6 give 3 and 7–9 give 4.
					int rn = Sys.Rand( 0, 10 );
					int act_num = 2;
					if( rn >= 3  ) act_num++;
					if( rn >= 7 ) act_num++;
					it._act_able_num = act_num;
					
					_enemy_cur = 0;
					decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
					_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
					ai_data = get_enemy_skill_data_id( it, bd );
					int act_level_5 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
					_dm_target.push_indent();
					_dm_target.write( "   行動レベル計算" );
					_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
					_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
					_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
					act_level_5 = Mathf.Min( Mathf.Max( act_level_5, 0 ), 7 );
					_dm_target.write( "    最終行動レベル : " + act_level_5 );
					_dm_target.push_indent();
					int act_type_id_5 = it._weapon_manager.get_basic_skill( _enemy_cur );
					waza = ai_data.get_random_usable_skill( act_level_5, it.wp, it.jp, act_type_id_5 );
					_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
					_dm_target.write( "     に決定しました。" );
					register_skill( it._unit_id, waza );
					
					_enemy_cur = 0;
					decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
					_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
					ai_data = get_enemy_skill_data_id( it, bd );
					int act_level_6 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
					_dm_target.push_indent();
					_dm_target.write( "   行動レベル計算" );
					_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
					_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
					_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
					act_level_6 = Mathf.Min( Mathf.Max( act_level_6, 0 ), 7 );
					_dm_target.write( "    最終行動レベル : " + act_level_6 );
					_dm_target.push_indent();
					int act_type_id_6 = it._weapon_manager.get_basic_skill( _enemy_cur );
					waza = ai_data.get_random_usable_skill( act_level_6, it.wp, it.jp, act_type_id_6 );
					_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
					_dm_target.write( "     に決定しました。" );
					register_skill( it._unit_id, waza );
					
					if( act_num >= 3 ){
						_enemy_cur = 0;
						decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
						_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
						ai_data = get_enemy_skill_data_id( it, bd );
						int act_level_7 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
						_dm_target.push_indent();
						_dm_target.write( "   行動レベル計算" );
						_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
						_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
						_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
						act_level_7 = Mathf.Min( Mathf.Max( act_level_7, 0 ), 7 );
						_dm_target.write( "    最終行動レベル : " + act_level_7 );
						_dm_target.push_indent();
						int act_type_id_7 = it._weapon_manager.get_basic_skill( _enemy_cur );
						waza = ai_data.get_random_usable_skill( act_level_7, it.wp, it.jp, act_type_id_7 );
						_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
						_dm_target.write( "     に決定しました。" );
						register_skill( it._unit_id, waza );
					}
					if( act_num == 4 ){
						_enemy_cur = 0;
						decide_ai_table_id = _enemy_cur == 0 ? bd._act_table_id_0 : bd._act_table_id_1;
						_dm_target.write( "    行動テーブルID : " + decide_ai_table_id + " ※ 原作ソースのIDです。" );
						ai_data = get_enemy_skill_data_id( it, bd );
						int act_level_8 = bd._base_act_level + mon_counter_t_ + Sys.Rand( 0, seed_fuhu + 1 );
						_dm_target.push_indent();
						_dm_target.write( "   行動レベル計算" );
						_dm_target.write( "    基本行動レベル : " + bd._base_act_level );
						_dm_target.write( "    PC,種族ランク補正 : " + mon_counter_t_ );
						_dm_target.write( "    乱数基礎値(F) : " + seed_fuhu );
						act_level_8 = Mathf.Min( Mathf.Max( act_level_8, 0 ), 7 );
						_dm_target.write( "    最終行動レベル : " + act_level_8 );
						_dm_target.push_indent();
						int act_type_id_8 = it._weapon_manager.get_basic_skill( _enemy_cur );
						waza = ai_data.get_random_usable_skill( act_level_8, it.wp, it.jp, act_type_id_8 );
						_dm_target.write( "    ID " + (waza + 1) + " : " + DataTable.enemy_skill_name_table[waza] );
						_dm_target.write( "     に決定しました。" );
						register_skill( it._unit_id, waza );
					}
					break;
					
				default:
					break;
			}
		}
		
		// AI行動テーブルを決定する.
		private int decide_ai_table( DataStruct.Enemy.monster_base_data base_data, bool is_forward, int ratio ){
			// 後列の場合 1:1の確率でテーブルを変更する
			if( ratio <= 3
			 && is_forward == false
			 && Sys.Rand( 0, 2 ) == 0
			 ){
				// With a ratio of 3 or lower, a rear-row enemy uses table 1 on half its rolls;
				// otherwise the data picks by turn.
				return base_data._act_table_id_1;
			}

			return base_data.get_decide_ai_table( _turn );
		}

		// 敵の技の対象を決めて 行動リストへ登録する.
		private void register_skill( int enemy_id, int skill_id ){
			// The target depends on the skill's main target. For ally and enemy targets, obedience
			// to the skill's targeting rule is rolled: a roll 0–3 must be below honesty - 1, plus
			// 1 at honesty 4. Honesty 4 always obeys, 3 obeys on 0–1, 2 on 0, and 1 never;
			// disobedient units use the default pick.
			skill_enemy se = DataTable.skill_enemy_table[ skill_id ];
			BattleUnit ref_unit = _unit_all_mng[ enemy_id ];
			
			switch( (kind_id_skill_main_target)se._main_target ){
				case kind_id_skill_main_target.ZERO:
					_enemys_command.Add( new Command( enemy_id, _player_mng.get_random_live_unit_id(), skill_id, 0, _enemy_cur ) );
					break;
					
				case kind_id_skill_main_target.ALLY:
					int ally_target = 0;
					int ally_rand = Sys.Rand( 0, 4 );
					bool ally_obey = ally_rand < ref_unit._honesty - 1 + ( ref_unit._honesty == 4 ? 1 : 0 );
					_dm_target.write( "    ターゲットは味方なので ターゲット選択開始" );
					_dm_target.push_indent();
					_dm_target.write( "    素直さ : " + ref_unit._honesty );
					_dm_target.write( "    乱数値 : " + ally_rand );
					_dm_target.write( "    標的指向性に... " + ( ally_obey ? "従う" : "従わない" ) );
					if( ally_obey ){
						_dm_target.push_indent();
						_dm_target.write( "    この技の標的指向性 : " + se._target_ai_id );
						switch( se._target_ai_id ){
							case 0:
							default:
								ally_target = _enemy_mng.get_random_live_unit_id_enemy_ai();
								break;
							case 1:
								ally_target = _enemy_mng.get_random_live_unit_id_male_first();
								break;
							case 2:
								ally_target = _enemy_mng.get_random_live_unit_id_female_first();
								break;
							case 3:
								ally_target = _enemy_mng.get_random_live_unit_id_back_first();
								break;
							case 4:
								ally_target = _enemy_mng.get_random_live_unit_id_enemy_ai();
								break;
							case 5:
								ally_target = _enemy_mng.get_random_live_unit_id_weekness();
								break;
							case 6:
								ally_target = _enemy_mng.get_random_live_unit_id_toughness();
								break;
						}
					}else{
						ally_target = _enemy_mng.get_random_live_unit_id_enemy_ai();
					}
					_dm_target.push_indent();
					_dm_target.write( "    ユニットID " + ally_target + " に最終決定!!" );
					_enemys_command.Add( new Command( enemy_id, ally_target, skill_id, 0, _enemy_cur ) );
					break;
					
				case kind_id_skill_main_target.ENEMY:
					int enemy_target = 0;
					int enemy_rand = Sys.Rand( 0, 4 );
					bool enemy_obey = enemy_rand < ref_unit._honesty - 1 + ( ref_unit._honesty == 4 ? 1 : 0 );
					_dm_target.write( "    ターゲットは敵なので ターゲット選択開始" );
					_dm_target.push_indent();
					_dm_target.write( "    素直さ : " + ref_unit._honesty );
					_dm_target.write( "    乱数値 : " + enemy_rand );
					_dm_target.write( "    標的指向性に... " + ( enemy_obey ? "従う" : "従わない" ) );
					if( enemy_obey ){
						_dm_target.push_indent();
						_dm_target.write( "    この技の標的指向性 : " + se._target_ai_id );
						switch( se._target_ai_id ){
							case 0:
							default:
								enemy_target = _player_mng.get_target_player_by_formation_1st();
								break;
							case 1:
								enemy_target = _player_mng.get_random_live_unit_id_male_first();
								break;
							case 2:
								enemy_target = _player_mng.get_random_live_unit_id_female_first();
								break;
							case 3:
								enemy_target = _player_mng.get_random_live_unit_id_back_first();
								break;
							case 4:
								enemy_target = _player_mng.get_random_live_unit_id_enemy_ai();
								break;
							case 5:
								enemy_target = _player_mng.get_random_live_unit_id_weekness();
								break;
							case 6:
								enemy_target = _player_mng.get_random_live_unit_id_toughness();
								break;
						}
					}else{
						enemy_target = _player_mng.get_target_player_by_formation_1st();
					}
					_dm_target.push_indent();
					// With no party target, the enemy defends (257) instead.
					if( enemy_target == -1 ){
						// 対象がいない場合は 防御.
						_enemys_command.Add( new Command( enemy_id, enemy_target, 257, 0, _enemy_cur ) );
					}else{
						_dm_target.write( "    ユニットID " + enemy_target + " に最終決定!!" );
						_enemys_command.Add( new Command( enemy_id, enemy_target, skill_id, 0, _enemy_cur ) );
					}
					break;
					
				case kind_id_skill_main_target.BOTH:
					_dm_target.write( "     ターゲットは 敵味方全員 です" );
					// Target -1 marks a skill that hits both sides.
					_enemys_command.Add( new Command( enemy_id, -1, skill_id, 0, _enemy_cur ) );
					break;
					
				case kind_id_skill_main_target.MYSELF:
					_dm_target.write( "     ターゲットは 自分 です" );
					_enemys_command.Add( new Command( enemy_id, enemy_id, skill_id, 0, _enemy_cur ) );
					break;
			}
			
			_dm_target.save_color();
			_dm_target.color_reset();
			_dm_target.push_indent();
			_dm_target.load_color();
		}
		
		// 敵の陣形技 発動処理.
		private void enemy_ai_form_skill(){
			// Only in event battles with a formation skill configured. Percent ids 0–5 map to
			// thresholds 0, 2, 4, 5, 6 and 8 against a 1–8 roll, and the pattern can force 8 on
			// turn 1, on turns 1–3 or always. Threshold 5 succeeds on rolls 1–5, 5 in 8.
			if( BattleWork.battle_opt != -3 ){
				return;
			}
			
			int cur_event_battle_id = BattleWork.event_battle_id - 1;
			sp_battle_data cur_battle = DataTable.sp_battle_data_table[ cur_event_battle_id ];
			
			// 陣形技のIDを内部計算用に変換
			int cur_form_skill_id = cur_battle._formation_skill_0;
			if( cur_form_skill_id == -1 ){
				return;
			}

			// The previous turn's enemy formation command is cleared only once a skill is
			// configured.
			_enemys_form_command.useSkillNum = -1;
			cur_form_skill_id--;
			
			_dm_skill.set_col(new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.625f, 0.625f, 0.625f, 0.5f ));
			_dm_skill.write("コマンドタイプ : 敵の陣形技");
			
			_dm_skill.set_col(Color.white, new Color( 0.0f, 0.5f, 0.0f, 0.375f) );
			EnemyFormSkillData cur_form_battle = DataTable.enemy_skill_formation_data_table[ cur_form_skill_id ];
			
			int use_judge_tbl_and_weight = cur_form_battle._use_ptn; // 使用パターン
			int use_judge_percent = cur_form_battle._use_percent_id; // 使用確率
			int body_judge = 0; // 判定値
			int fai = Sys.Rand( 1, 9 ); // 1~8の範囲
			
			switch( use_judge_percent ){
			case 0: body_judge =0; break;
			case 1: body_judge =2; break;
			case 2: body_judge =4; break;
			case 3: body_judge =5; break;
			case 4: body_judge =6; break;
			case 5: body_judge =8; break;
			}
			
			switch( use_judge_tbl_and_weight ){
			case 0: _dm_skill.write("使用パターン : 通常"); break;
			case 1: _dm_skill.write("使用パターン : 1ターン目のみ100%");
				if( _turn == 1 ) body_judge = 8;
				break;
			case 2: _dm_skill.write("使用パターン : 3ターン目まで100%");
				if( _turn <= 3 ) body_judge = 8;
				break;
			case 3: _dm_skill.write("使用パターン : 常に100%"); body_judge = 8;
				break;
			}
			
			_dm_skill.write( " 判定値 : " + body_judge );
			_dm_skill.write( " 乱数値 : " + fai );
			
			// Succeeds when the threshold is at least the roll, so threshold 0 never fires and 8
			// always does.
			bool is_use_form_skill = ( body_judge >= fai );
			if( is_use_form_skill == false ) // 失敗.
			{
				_dm_skill.write( " 判定に失敗しました。" );
				_dm_skill.write( " 陣形技は、発動しません" );
			}
			else
			{
				enemy_form_skill_select( cur_form_battle ); // selectへ渡す.
			}
			
		}
		
		// 敵陣形技を抽選する.
		private void enemy_form_skill_select( EnemyFormSkillData fsp ){
			// 選ばれる陣形技の候補一覧.
			List<int> skill_candidate = new List<int>();
			// Candidates are skills whose required participants (join flag 1 in slots 0–4) can all
			// act. One is drawn at random, its participants 10+slot are locked at sp 0 under unit
			// 19, and the command stores the skill's index as its page.
			List<int> skill_candidate_index = new List<int>();
			
			int skill_count = fsp._form_skill.Length;
			_dm_skill.push_indent();
			_dm_skill.write( "技候補 選出" );
			
			int cur_skill_id;
			for( int iNum = 0; iNum < skill_count; iNum++ ){
				cur_skill_id = fsp._form_skill[ iNum ]._skill_id;
				
				// なし を除く.
				if( cur_skill_id == -1 ){
					continue;
				}
				
				EnemyFormSkill cur = fsp._form_skill[ iNum ];
				
				// 参加必須の敵が行動できないと 候補にしない.
				bool is_use_checker = true;
				for( int ix = 0; ix < 5; ix++ ){
					if( cur._join_id[ ix ] == 1 ){ // 発動必須
						is_use_checker &= _enemy_mng[ ix ].can_act();
					}
				}
				
				if( is_use_checker == false ){
					continue;
				}
				
				
				_dm_skill.write( " " + MenuListText.GetText (11, cur._skill_id + 1) );
				skill_candidate.Add( cur_skill_id );
				skill_candidate_index.Add( iNum );
			}
			
			if( skill_candidate.Count == 0 ){
				return;
			}
			
			// 陣形技を抽選.
			int rand_num_form_id = skill_candidate_index[ Sys.Rand( 0, skill_candidate.Count ) ];
			int decide_skill_id = fsp._form_skill[ rand_num_form_id ]._skill_id;
			
			EnemyFormSkill ref_skill  = fsp._form_skill[ rand_num_form_id ];
			
			// 参加必須の敵のリストを作成
			List<int> atr_list = new List<int>();
			for( int iNum = 0; iNum < 5; iNum++ ){
				if( ref_skill._join_id[ iNum ] == 1 ){
					atr_list.Add( 10 + iNum );
				}
			}
			
			int act_unit_num = atr_list.Count;
			
			// 陣形技発動ユニット
			BattleUnit ref_unit = _unit_all_mng[ 19 ];
			ref_unit.setup_form_skill_unit( 5, atr_list );
			ref_unit._player_flag = false;
			ref_unit._zoufuku_persent = 1.0f;
			
			for( int iNum = 0; iNum < act_unit_num; iNum++ ){
				ref_unit = _unit_all_mng[ atr_list[ iNum ] ];
				ref_unit.sp = 0;
				ref_unit._sp_unchangeable = true;
				ref_unit._join_form_skill_flag = true;
			}
			
			// If no party unit can be targeted the skill fizzles here, after its participants were
			// already locked for the turn.
			bool is_target_active = _player_mng.get_all().TrueForAll( it => it.can_target_select() == false );
			if( is_target_active ){
				_dm_skill.write( "誰もターゲットにできないため、陣形技は 不発になりました。" );
				return;
			}
			
			// The target comes from the formation-based player pick, and unit 19 joins the active
			// lists.
			_enemys_form_command = new Command( 19, _player_mng.get_target_player_by_formation(), decide_skill_id, -1, rand_num_form_id );
			ref_unit = _unit_all_mng[19];
			_active_enemys.Add( ref_unit );
			_active_unit_all.Add( ref_unit );
		}

		// 行動テーブルから使用する技の グループを決定する。
		private monster_act_ai_data get_enemy_skill_data_id( BattleUnit unit, monster_base_data bd ){
			// _enemy_cur 0 reads weapon slot 0 and table 0, and 1 reads slot 1 and table 1. An
			// empty slot (item id -1) or any other value asks for table -1.
			switch( _enemy_cur ){
				case 0: // 武器攻撃
					return DataTable.search_ai_table( unit._weapon_manager._weapon[0]._item_id == -1 ? -1 : bd._act_table_id_0 );
				case 1: // 魔法行動
					return DataTable.search_ai_table( unit._weapon_manager._weapon[1]._item_id == -1 ? -1 : bd._act_table_id_1 );
				default:
					return DataTable.search_ai_table( -1 );
			}
		}

		// イベント戦時専用の処理
		// 行動前
		private void event_interrupt_before_act(){
			// Before each action, only event battles run daruma_attack.
			if( BattleWork.battle_opt != -3 ){
				// 通常戦闘時はここから下の計算をしない!!
				return ;
			}
			
			daruma_attack();
		}
		// 行動1回終了時
		private void event_interrupt_end_act(){
			// The opening-event game over check runs in every battle; the rest only in event
			// battles (battle_opt -3). Order matters because several handlers read the last entry
			// of decide_actions or the current battle state.
			op_event_game_over_judge();
			if( BattleWork.battle_opt != -3 ){
				// 通常戦闘時はここから下の計算をしない!!
				return ;
			}
			
			event_add_monster_battle_end();
			
			// ドラゴン変化用
			event_change_monster_dragon();
			
			// ミューズの夢 イベント用
			event_change_monster_muma();
			
			// 鼠イベント用
			nezumi_no_mure_critical_flash();
			
			// ジュツ戦車用
			jyutsu_sensya_player_fall_out();
			
			chinjyu_get_mess();
			
			roanu_dakkan_dying_mess();
			
			// 狩人の小屋バトル1
			kariudo_clear_mess();
			
			byuunei_change_at_ground();
			
			byuunei_change_at_sky();
			
			byuunei_at_sky_lose_judge();
			
			// 雪だるまバトル用
			goodbye_yukidaruma();
			
			// ミューズの夢 ボス
			myuzu_dream_boss_3();

			// 試練の塔用
			tournament_member_change();
			
			// ラストバトル用
			last_btl_hp_check();
			
			// ラストバトル負け判定
			last_btl_lose_check();
		}
		
		/// <summary>
		/// Runs once per turn after the action loop, before the turn-end judgement.
		/// </summary>
		private void event_before_turn_end_info(){
			chesya_beast_time_up();
			
			last_btl_last_boss_change_style();
		}
		
		// 毎ターン終了時
		private void event_turn_end(){
			// Turn-end hooks for event battles only, run after the first turn-end judgement and
			// before per-unit turn-end processing.
			if( BattleWork.battle_opt != -3 ){
				// 通常戦闘時はここから下の計算をしない!!
				return ;
			}
			
			// 増援イベント用
			event_add_monster ();
			event_add_makushimusu();
			
			roanu_dakkan_dying_mess();
			
			chinjyu_get_mess();
			
			// 鼠イベント用
			nezumi_no_mure();
			arujya_non_hint_damage();
			
			// 幻惑イベント (ターン数判定)
			fasination_time_up();
			
			// 狩人の小屋バトル1
			kariudo_clear_mess();
			
			// 狩人の小屋バトル2
			kariudo_time_up();
			
			// ジュツ戦車用
			jyutsu_sensya_cross_or_not();
			jyutsu_sensya_player_fall_out();
			
			last_btl_unknown_heal();
		}
		
		// ジュツ戦車戦闘用 戦闘離脱判定.
		private void jyutsu_sensya_player_fall_out(){
			// Only while nahato_zyi_ga_battle_flag is set. Party slots 0–2 at 0 HP leave together
			// in one action. Then hero down, slots 0–2 all down or slot 3 down ends the turn as a
			// loss, and enemy 0 at 0 HP takes enemies 1 and 2 with it as a win.
			if( BattleWork.nahato_zyi_ga_battle_flag == false ){
				return;
			}
			
			// 離脱演出が出現するタイミングを統一するため ここで纏めて処理.
			List<int> fall_out_player_id = new List<int>();
			for( int i = 0; i < 3; i++ ){
				if( _player_mng[i]._empty_flag ){
					continue;
				}
				if( _player_mng[i]._is_not_join_flag ){
					continue;
				}
				
				if( _player_mng[i].is_hp_zero() ){
					_player_mng[i]._empty_flag = true;
					fall_out_player_id.Add( _player_mng[i]._unit_id );
				}
			}
			
			if( fall_out_player_id.Count != 0 ){
				BattleAction ba = new BattleAction();
				ba.fall_off_player( fall_out_player_id );
				BattleWork.decide_actions.Add (ba);
			}
			
			// 主人公が倒れた場合.
			if( BattleWork.hero_join_battle_flag && _player_mng[ BattleWork.hero_narabi_idx ].is_lp_zero() ){
				_is_turn_continue = false;
				// Slot 3's HP is also zeroed on these losses.
				_player_mng[3].hp = 0;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.HERO_DEAD;
				return;
			}
			// 味方が全滅した場合.
			if( _player_mng[0].is_live() == false && _player_mng[1].is_live() ==false && _player_mng[2].is_live() == false ){
				_is_turn_continue = false;
				_player_mng[3].hp = 0;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				return;
			}
			
			if( _player_mng[3].is_live() == false ){
				_is_turn_continue = false;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				return;
			}
			
			// 敵の総大将を倒した判定.
			if( _enemy_mng[0].hp <= 0 ){
				_is_turn_continue = false;
				_enemy_mng[1].hp = 0;
				_enemy_mng[2].hp = 0;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
				return;
			}
		}
		/// <summary>
		/// When enemy 0 dies in the ground battle it becomes the next monster id through a
		/// form-change action. Id 268 is the last form, and its defeat ends the battle as a win.
		/// </summary>
		private void byuunei_change_at_ground(){
			if( BattleWork.byuunei_btl_at_ground_flag == false ){
				return;
			}
			
			if( _enemy_mng[0].is_live() ){
				return;
			}
			
			int cur_id = _enemy_mng[0]._player_or_enemy_id;
			if (cur_id == 268) {
				_is_turn_continue = false;
				BattleAction ba = new BattleAction();
				ba.change_or_add_charactor (0, -1, -1);
				BattleWork.decide_actions.Add (ba);
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
				return;
			}
			
			_dm_skill.push_indent();
			_dm_skill.set_text( "形態変化 " + _enemy_mng[ 0 ].get_own_name() + " → " );
			cur_id ++;
			BattleAction cur_ba = new BattleAction();
			cur_ba.change_or_add_charactor( 0, cur_id, 1 );
			BattleWork.decide_actions.Add( cur_ba );
			
			_dm_skill.color_reset();
			_enemy_mng[ 0 ].setup_enemy( cur_id );
			_dm_skill.add_text( _enemy_mng[ 0 ].get_own_name() );
			_dm_skill.write();
			
			_dm_skill.push_indent();
		}
		/// <summary>
		/// Sky-battle version of the same chain, with 273 as the last form.
		/// </summary>
		private void byuunei_change_at_sky(){
			if( BattleWork.byuunei_btl_at_sky_flag == false ){
				return;
			}
			
			if( _enemy_mng[0].is_live() ){
				return;
			}
			
			int cur_id = _enemy_mng[0]._player_or_enemy_id;
			
			if( cur_id == 273 ){
				_is_turn_continue = false;
				BattleAction ba = new BattleAction();
				ba.change_or_add_charactor( 0, -1, -1 );
				BattleWork.decide_actions.Add (ba);
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
				return;
			}
			
			_dm_skill.push_indent();
			_dm_skill.set_text( "形態変化 " + _enemy_mng[ 0 ].get_own_name() + " → " );
			cur_id ++;
			BattleAction cur_ba = new BattleAction();
			cur_ba.change_or_add_charactor( 0, cur_id, 1 );
			BattleWork.decide_actions.Add( cur_ba );
			
			_dm_skill.color_reset();
			_enemy_mng[ 0 ].setup_enemy( cur_id );
			_dm_skill.add_text( _enemy_mng[ 0 ].get_own_name() );
			_dm_skill.write();
			
			_dm_skill.push_indent();
		}
		/// <summary>
		/// In the sky battle, when either of the two party slots falls the other is zeroed too and
		/// the battle is lost.
		/// </summary>
		private void byuunei_at_sky_lose_judge(){
			if( BattleWork.byuunei_btl_at_sky_flag == false ){
				return;
			}
			// どちらかが倒れた場合.
			if( _player_mng[0].is_live() == false ){
				_player_mng[1].hp = 0;
				_player_mng[1].lp = 0;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				_is_turn_continue = false;
				return;
			}
			if( _player_mng[1].is_live() == false ){
				_player_mng[0].hp = 0;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				_is_turn_continue = false;
				return;
			}
		}
		
		/// <summary>
		/// Fires once all five party slots pass yukidaruma_ev_check and the finishing skill has not
		/// been used. The event unit then interrupts with player skill 148 against enemy 0, and the
		/// flags set here make daruma_attack end the battle before the next action.
		/// </summary>
		private void goodbye_yukidaruma(){
			if( BattleWork.yukidaruma_event_flag == false ){
				return;
			}
			
			// HP判定.
			bool is_one_dead = true;
			for( int i = 0; i < 5; i++ ){
				is_one_dead &= _player_mng[i].yukidaruma_ev_check();
			}
			is_one_dead &= ( _ev_fatal_skill_flag == false );
			if( is_one_dead == false ){
				return;
			}
			
			BattleUnit acter = BattleWork.event_unit;
			BattleSkillObject ref_obj = new BattleSkillObject();
			ref_obj.setup( DataTable.skill_player_table[ 148 ] );
			GameCore.m_battle.interrupt_skill( acter, _enemy_mng[0], 148, ref_obj );
			
			// 技を実行
			_ev_fatal_skill_flag = true;
			BattleWork.yukidaruma_atk_flag = true;
		}
		/// <summary>
		/// When enemy 0 is in its id 29 form, queues a message and a message-interrupt action and
		/// sets muma_spoken_flag; skipped once the finishing event has run.
		/// </summary>
		private void myuzu_dream_boss_1(){
			if( _ev_fatal_skill_flag ){
				return;
			}
			
			if(_enemy_mng[0]._player_or_enemy_id != 29 ){
				return;
			}
			
			BattleMess bm = new BattleMess();
			bm.clear_mess();
			bm.SetWindowPos( 160, 67 );
			
			if( GameCore.m_userProfile.language == 0 ){ // 日本語
				bm.add_mess( "おおお、ミューズ" );
				bm.set_wait( 20 );
				bm.add_mess( "\nミューズはどこだ" );
			}else{ // 英語
				bm.add_mess( "M-Muse..." );
				bm.set_wait( 20 );
				bm.add_mess( "\nWhere is Muse!?" );
			}
			
			bm.register_end( BattleMess.MessageOption.NONE );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			BattleAction new_ba = new BattleAction();
			new_ba.event_message_interrupt();
			BattleAction ref_ba = BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ];
			BattleWork.decide_actions.Add( new_ba );
			
			BattleWork.muma_spoken_flag = true;
		}
		/// <summary>
		/// Same message, but the new action uses animation type 28 and the last action gets the
		/// -11000 value.
		/// </summary>
		private void myuzu_dream_boss_2(){
			if( _ev_fatal_skill_flag ){
				return;
			}
			
			BattleMess bm = new BattleMess();
			bm.clear_mess();
			bm.SetWindowPos( 160, 67 );
			
			if( GameCore.m_userProfile.language == 0 ){ // 日本語
				bm.add_mess( "おおお、ミューズ" );
				bm.set_wait( 20 );
				bm.add_mess( "\nミューズはどこだ" );
			}else{ // 英語
				bm.add_mess( "M-Muse..." );
				bm.set_wait( 20 );
				bm.add_mess( "\nWhere is Muse!?" );
			}
			
			bm.register_end( BattleMess.MessageOption.NONE );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			BattleAction new_ba = new BattleAction();
			new_ba.event_message_interrupt();
			new_ba._animationType = 28;
			BattleAction ref_ba = BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ];
			
			ref_ba._value.Add( -11000 ); // 行動中に勝利が確定しないように負荷ダメージを入れておく
			
			BattleWork.decide_actions.Add( new_ba );
			
			BattleWork.muma_spoken_flag = true;
		}
		
		/// <summary>
		/// Event battle 31, after the change away from form 29. If enemy 0 falls to anything but a
		/// qualifying hit by the unit whose _player_or_enemy_id is 15, message 2 plays. A
		/// qualifying hit inserts dialogue and a change action before the last action, then wins
		/// with that action set to helth 2 and -10000.
		/// </summary>
		private void myuzu_dream_boss_3(){
			if( BattleWork.event_battle_id != 31 ){
				return;
			}
			

			// 変身前の場合は判定しない
			if( _enemy_mng[ 0 ]._player_or_enemy_id == 29 ){
				return;
			}

			if( BattleWork.event_unit == null ){
				if( _enemy_mng[ 0 ].is_live() == false ){
					myuzu_dream_boss_2();
					BattleWork.dying_mess_flag = true;
				}
				return;
			}

			// 特定の行動者のみ判定
			if( _unit_acter._player_or_enemy_id != 15 ){
				if( _enemy_mng[ 0 ].is_live() == false ){
					myuzu_dream_boss_2();
					BattleWork.dying_mess_flag = true;
				}
				return;
			}
			
			// skill_player_table is indexed with the running command's skill id.
			skill_player skill = DataTable.skill_player_table[ _dc._skill_id ];
			if( ( skill.is_damage_skill() == false )
			 && skill._routine != 5
			 && skill._routine != 41
			 ){
				return;
			}

			// 通常攻撃のみに反応
			BattleAction ref_ba = BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ];
			if( ref_ba._animationType > 2 ){
				return;
			}
			
			// 敵に攻撃してるか
			if( ref_ba._you[ 0 ] < 10 ){
				return ;
			}
			
			// ミス判定の時はスルー
			if( ref_ba._miss[0] ){
				return ;
			}

			/////////////
			int acter_id = _unit_acter._unit_id;
			
			// 間に割り込ませるように台詞を差し込む.
			BattleAction battle_action = new BattleAction();
			battle_action._animationType = 15;
			// Inserting at Count-1 puts each new entry just before the hit that triggered it, so
			// that hit stays last.
			BattleWork.decide_actions.Insert( BattleWork.decide_actions.Count-1, battle_action );
			
			BattleMess bm = new BattleMess();
			bm.clear_mess();
			bm.SetWindowPos( 160, 67 );
			
			if( GameCore.m_userProfile.language == 0 ){ // 日本語
				bm.add_mess( "ミューズよ、\n" );
				bm.set_wait( 20 );
				bm.add_mess( "いとしき娘よ・・・" );
			}else{ // 英語
				bm.add_mess( "Muse..." );
				bm.set_wait( 20 );
				bm.add_mess( "\nMy beloved daughter..." );
			}
			
			bm.register_end( BattleMess.MessageOption.NONE );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			BattleAction new_ba = new BattleAction();
			new_ba.event_message_interrupt();
			BattleWork.decide_actions.Insert( BattleWork.decide_actions.Count-1, new_ba );
			
			new_ba = new BattleAction();
			new_ba._me.Add( acter_id );
			new_ba._skillName = GameCore.m_userProfile.language == 0 ? "お父様は" : "My father...";
			new_ba._acter_name = "薬用石鹸じゃないミューズ";
			new_ba._animationNum = -1;
			new_ba._animationType = 0;
			BattleWork.decide_actions.Insert( BattleWork.decide_actions.Count-1, new_ba );
			
			new_ba = new BattleAction();
			new_ba._me.Add( acter_id );
			new_ba._skillName = GameCore.m_userProfile.language == 0 ? "もういないのよ！" : "...is no longer here!";
			new_ba._acter_name = "天使でもないミューズ";
			new_ba._animationNum = -1;
			new_ba._animationType = 0;
			BattleWork.decide_actions.Insert( BattleWork.decide_actions.Count-1, new_ba );
			
			// 変身演出
			BattleAction ba_change = new BattleAction();
			ba_change._animationType = 16; // 変身
			BattleWork.decide_actions.Insert( BattleWork.decide_actions.Count-1, ba_change );
			
			_ev_fatal_skill_flag = true;
			
			// 変身させると同時に撃破判定
			_is_turn_continue				   = false;
			BattleWork.battle_state_id		   = BattleWork.kind_id_battle_state.WIN;
			BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ]._helth[ 0 ]	   = 2;
			BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ]._value[ 0 ]	   = -10000;
		}
		
		
		// 雪だるまイベントバトル専用
		private void daruma_attack(){
			// Once the finishing skill has been used, ends the battle as END_WIN at the start of
			// the next action.
			if( BattleWork.yukidaruma_event_flag == false ){
				return;
			}
			
			if( _ev_fatal_skill_flag == false ){
				return;
			}
			
			_is_turn_continue = false;
			BattleWork.battle_state_id = BattleWork.kind_id_battle_state.END_WIN;
		}
		
		// 試練の塔用
		private void tournament_member_change(){
			// The enemy change is checked before the player change.
			if( BattleWork.tournament_flag == false ){
				return;
			}
			
			tournament_enemy_change();
			tournament_player_change();
		}
		/// <summary>
		/// When the front fighter falls and it was the last one (min(party, 5) - 1), the battle is
		/// lost. Otherwise fades and the next role name play, the fallen state is saved in slot
		/// id+1, the next fighter is copied into slot 0 with unit id 0, and the win streak resets.
		/// </summary>
		private void tournament_player_change(){
			if( _player_mng[0].is_live() ){
				return;
			}
			
			_is_turn_continue = false;
			
			// 最後のキャラが倒れた場合.
			if( _tournament_cur_player_id == (System.Math.Min(GameCore.m_partyWork._party_number,5) - 1) )
			{
				_player_mng[_tournament_cur_player_id + 1] = _player_mng[0].get_copy_object() as BattleUnit;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				GameCore.m_battle.all_dead_mess();
				return;
			}
			
			// A next line of -1 means no one follows; the turn just stops.
			int p_cur_id_next_player_line = GameCore.m_partyWork._narabi[ _tournament_cur_player_id + 1 ];
			if( p_cur_id_next_player_line == -1 ){ // 次のキャラがいない.
				return;
			}
			
			// フェードアウト.
			BattleAction ba_next_reply = new BattleAction();
			ba_next_reply._animationType = 12;
			BattleWork.decide_actions.Add( ba_next_reply );
			
			// 交代のお知らせ.
			string tournament_role_name = TinyDataTable.tournament_role_name_table[_tournament_cur_player_id + 1, GameCore.m_userProfile.language == 0 ? 0 : 1 ];
			BattleMess bm = new BattleMess();
			bm.clear_mess();
			
			// ウィンドウ位置.
			int Lpos = 0;
			int lang = GameCore.m_userProfile.language;
			// The window x is 840 minus a width derived from the role name, measured one way for
			// language 1 and another way for other languages.
			int kotei_kitiku = 840;
			int moji_u = lang == 1 ? (GS.StrDot(tournament_role_name) + 20 + 12) : (GS.StrDot("あ")*(tournament_role_name.Length+1) + 12);
			Lpos = kotei_kitiku - moji_u;
			bm.SetWindowPos( Lpos, 5 );
			
			bm.add_mess( tournament_role_name );
			bm.register_end( BattleMess.MessageOption.TOURNAMENT );
			
			// 交代用フェードイン.
			BattleAction ba_next_player = new BattleAction();
			ba_next_player._animationType = 13;
			BattleWork.decide_actions.Add( ba_next_player );
			
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			BattleAction battle_action = new BattleAction();
			battle_action.event_message_interrupt();
			BattleWork.decide_actions.Add( battle_action );
			
			_player_mng[ 0 ]._empty_flag = true;
			_player_mng[ 0 ]._unit_id = -1;
			_player_mng[ 0 ]._magic_shield._unit_id = -1;
			_player_mng[0].reset();
			
			// 倒されたキャラの状態を退避.
			_player_mng[ 
				_tournament_cur_player_id + 1 
			] = _player_mng[ 0 ].get_copy_object() as BattleUnit;
			_unit_all_mng[ 
				_tournament_cur_player_id + 1 
			] = _player_mng[ 
				_tournament_cur_player_id + 1 
			];
			
			_tournament_cur_player_id ++;
			
			// 次のキャラを先頭に登録.
			_player_mng[ 0 ] = _player_mng[ _tournament_cur_player_id + 1 ].get_copy_object() as BattleUnit;
			_player_mng[ 0]._empty_flag = false;
			_player_mng[ 0 ]._unit_id = 0;
			_player_mng[ 0 ]._magic_shield._unit_id = 0;
			_unit_all_mng[ 0 ] = _player_mng[ 0 ];
			_player_mng[ 0 ]._formation._correction.setup();
			
			_tournament_cur_player_name = _player_mng[0].get_own_name();
			
			// 次のキャラの登場.
			BattleAction ba_player_show = new BattleAction();
			ba_player_show._me.Add( _player_mng[ 0 ]._player_or_enemy_id );
			ba_player_show._animationType = 12;
			BattleWork.decide_actions.Add( ba_player_show );
			
			// 勝利数はリセット.
			_winning_num = 0;
		}
		
		// 試練の塔 敵の交代
		private void tournament_enemy_change(){
			// When enemy 0 falls, the streak and the enemy index advance and a streak message
			// plays. Then, by enemy index, the next enemy is set up from tournament_enemys_order
			// or the challenge ends in a win. Battle 236 needs six wins (index 5 adds one more
			// opponent); others clear once the index passes 4.
			if( _enemy_mng[0].is_live() ){
				return;
			}
			
			_is_turn_continue = false;
			_tournament_cur_enemy_id ++;
			_winning_num ++;
			
			string msg;
			
			// The streak message is skipped only for the final win of battle 236, whose clear
			// branch shows its own.
			if( _tournament_cur_enemy_id != 6 || BattleWork.event_battle_id != 236 ){
				// 「●●」 5人抜き!!
				if( BattleWork.event_battle_id != 236 && _winning_num == 5 ){
					msg = GameCore.m_userProfile.language == 0 ? ("『" + _tournament_cur_player_name) + "』 全員抜き!!" : "You defeat all foes!!!";
				}else{
					msg = GameCore.m_userProfile.language == 0 ? ("『" + _tournament_cur_player_name)+ "』" + _winning_num + " 人抜き!!" : "You defeat " + _winning_num + "!!!";
				}
				BattleMess bm = new BattleMess();
				bm.clear_mess();
				bm.SetWindowPos( 160, 67 );
				bm.add_mess( msg );
				bm.register_end( BattleMess.MessageOption.NONE );
				bm.mess_draw_at_once();
				BattleAction ba_next_reply = new BattleAction();
				ba_next_reply._animationType = 13;
				BattleWork.decide_actions.Add( ba_next_reply );
				GameCore.m_battle._effect._mess_queue.Enqueue( bm );
				BattleAction battle_action = new BattleAction();
				battle_action.event_message_interrupt();
				BattleWork.decide_actions.Add( battle_action );
			}
			if( BattleWork.event_battle_id == 236 && _tournament_cur_enemy_id == 5 ){
				string tst = MenuListText.GetText(MenuSheetType.BAT, 17);
				BattleMess bm2 = new BattleMess();
				bm2.clear_mess();
				bm2.SetWindowPos( 160, 67 );
				bm2.add_mess( tst );
				bm2.set_wait(40);
				bm2.register_end( BattleMess.MessageOption.NONE );
				GameCore.m_battle._effect._mess_queue.Enqueue( bm2 );
				BattleAction ba_next_reply = new BattleAction();
				ba_next_reply.event_message_interrupt();
				BattleWork.decide_actions.Add( ba_next_reply );
				
				// 次の対戦者 名前表示.
				string tournament_role_name = TinyDataTable.tournament_role_name_table[_tournament_cur_enemy_id, GameCore.m_userProfile.language == 0 ? 0 : 1 ];
				BattleMess bm = new BattleMess();
				bm.clear_mess();
				bm.SetWindowPos( 160, 67 );
				bm.add_mess( tournament_role_name );
				bm.register_end( BattleMess.MessageOption.TOURNAMENT );
				
				ba_next_reply = new BattleAction();
				ba_next_reply._animationType = 13;
				BattleWork.decide_actions.Add( ba_next_reply );
				
				GameCore.m_battle._effect._mess_queue.Enqueue( bm );
				BattleAction battle_action = new BattleAction();
				battle_action.event_message_interrupt();
				BattleWork.decide_actions.Add( battle_action);
				// The new enemy replaces slot 0 and is announced as a reinforcement of slot 0.
				int input = BattleWork.tournament_enemys_order[ _tournament_cur_enemy_id ];
				_enemy_mng[ 0 ].setup_enemy( input );
				
				// モンスター増援処理.
				BattleWork.monster_list[ 0 ]._id = input;
				BattleAction new_ba = new BattleAction();
				List<int> readd = new List<int>();
				readd.Add(0);
				new_ba.reinforcement_monster( readd );
				BattleWork.decide_actions.Add( new_ba );
			}else if( _tournament_cur_enemy_id > 4 && BattleWork.event_battle_id != 236 ){
				// 試練終了時.
				_player_mng[ _tournament_cur_player_id + 1 ] = _player_mng[ 0 ].get_copy_object() as BattleUnit; // 最終キャラを避難
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
				BattleAction bp_charenge_clear = new BattleAction();
				bp_charenge_clear._animationType = 14;
				// The clear action goes two places from the end, ahead of the streak message pair
				// added above.
				BattleWork.decide_actions.Insert( BattleWork.decide_actions.Count-2, bp_charenge_clear );
			}else if( _tournament_cur_enemy_id > 5 && BattleWork.event_battle_id == 236 ){
				// 試練終了時.
				BattleWork.dying_mess_flag = true;
				BattleMess bm = new BattleMess();
				bm.clear_mess();
				bm.SetWindowPos( 160, 67 );
				if(GameCore.m_userProfile.language == 0)
				{
					bm.add_mess( "お、" );
					bm.set_wait(40);
					bm.add_mess( "おれたちの作戦が\n" );
					bm.set_wait(40);
					bm.add_mess( "通用しないとは・・・" );
					bm.set_wait(40);
				}
				else
				{
					bm.add_mess( "H-" );
					bm.set_wait(40);
					bm.add_mess( "how could our\n" );
					bm.set_wait(40);
					bm.add_mess( "strategy fail...!?" );
					bm.set_wait(40);
				}
				bm.register_end( BattleMess.MessageOption.NONE );
				GameCore.m_battle._effect._mess_queue.Enqueue( bm );
				BattleAction ba_next_reply = new BattleAction();
				ba_next_reply.event_message_interrupt();
				
				BattleAction tmp_ba = BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ];
				tmp_ba._value.Add( -11000 ); // 行動中に勝利が確定しないように負荷ダメージを入れておく
				
				BattleWork.decide_actions.Add( ba_next_reply );
				_player_mng[ _tournament_cur_player_id + 1 ] = _player_mng[ 0 ].get_copy_object() as BattleUnit; // 最終キャラを避難
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
				if( _winning_num == 6 ){
					msg = GameCore.m_userProfile.language == 0 ? ("『" + _tournament_cur_player_name) + "』 全員抜き!!" : "You defeat all foes!!!";
				}else{
					msg = GameCore.m_userProfile.language == 0 ? ("『" + _tournament_cur_player_name)+ "』" + _winning_num + " 人抜き!!" : "You defeat " + _winning_num + "!!!";
				}
				BattleMess bm2 = new BattleMess();
				bm2.clear_mess();
				bm2.SetWindowPos( 160, 67 );
				bm2.add_mess( msg );
				bm2.register_end( BattleMess.MessageOption.NONE );
				bm2.mess_draw_at_once();
				BattleAction ba_next_reply2 = new BattleAction();
				ba_next_reply2._animationType = 13;
				BattleWork.decide_actions.Add( ba_next_reply2 );
				GameCore.m_battle._effect._mess_queue.Enqueue( bm2 );
				BattleAction battle_action2 = new BattleAction();
				battle_action2.event_message_interrupt();
				BattleWork.decide_actions.Add( battle_action2 );

				BattleAction bp_charenge_clear = new BattleAction();
				bp_charenge_clear._animationType = 14;
				BattleWork.decide_actions.Insert( BattleWork.decide_actions.Count-2, bp_charenge_clear );
			}else{
			// 次の対戦者 名前表示.
			int cur_id = BattleWork.tournament_enemys_order[ _tournament_cur_enemy_id ];
			// -1 in the order table ends the lineup, so no new enemy is set.
			if( cur_id == -1 ){
				return;
			}

			string tournament_role_name = TinyDataTable.tournament_role_name_table[_tournament_cur_enemy_id, GameCore.m_userProfile.language == 0 ? 0 : 1 ];
			BattleMess bm = new BattleMess();
			bm.clear_mess();
			bm.SetWindowPos( 160, 67 );
			bm.add_mess( tournament_role_name );
			bm.register_end( BattleMess.MessageOption.TOURNAMENT );
			BattleAction ba_next_reply = new BattleAction();
			ba_next_reply._animationType = 13;
			BattleWork.decide_actions.Add( ba_next_reply );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			
			BattleAction battle_action = new BattleAction();
			battle_action.event_message_interrupt();
			BattleWork.decide_actions.Add( battle_action );

			_enemy_mng[ 0 ].setup_enemy( cur_id );

			// モンスター増援処理.
			BattleWork.monster_list[ 0 ]._id = cur_id;
			BattleAction new_ba = new BattleAction();
			List<int> li = new List<int>();
			li.Add( 0 );
			new_ba.reinforcement_monster( li );
			BattleWork.decide_actions.Add( new_ba );
			}
		}
		
		// 増援がある戦闘では 先頭の敵を倒すと勝利
		private void event_add_monster_battle_end(){
			// In battles with reinforcements, or the makushimusu event, the battle is won as soon
			// as enemy 0 falls; slots 1–4 take 99999 damage.
			sp_battle_data sp_data = DataTable.sp_battle_data_table[ BattleWork.event_battle_id - 1 ];
			if( sp_data._add_num <= 0 && !BattleWork.makushimusu_event_flag ){
				return;
			}
			
			if( _enemy_mng[0].is_live() == false ){
				_is_turn_continue = false;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
				for( int i = 1; i < 5; i++ ){
					_enemy_mng[ i ].hp_damage( 99999 );
				}
			}
		}
		
		/// <summary>
		/// In battles 65, 126, 128 and 137, enemy 0 changes form on its first fall (156→108,
		/// 158→110, 92→107, 157→109). Its death is hidden in the last action, and _gokui_well_flag
		/// blocks a second change.
		/// </summary>
		private void event_change_monster_dragon(){
			int[] battle_id_collect = {65,126,128,137};
			if( !battle_id_collect.Contains(BattleWork.event_battle_id) ){
				return;
			}
			
			if ( !(_enemy_mng[0].is_live() || _enemy_mng[0]._gokui_well_flag ) ){
				BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ]._helth[ 0 ]	   = 0;
				
				int cur_monster_id = 0;
				_dm_skill.push_indent();
				_dm_skill.write( " モンスターは" );
				_dm_skill.set_text( " ID " + _enemy_mng[0]._player_or_enemy_id + " から" );
				switch( _enemy_mng[0]._player_or_enemy_id ){
					case 156: cur_monster_id = 108; break;
					case 158: cur_monster_id = 110; break;
					case 92 : cur_monster_id = 107; break;
					case 157: cur_monster_id = 109; break;
					default : break;
				}
				
				_enemy_mng[ 0 ].setup_enemy( cur_monster_id );
				_enemy_mng[0]._gokui_well_flag = true;
				_enemy_mng[ 0 ].turn_begin();
				_dm_skill.add_text( " ID " + _enemy_mng[0]._player_or_enemy_id + " に、変化した" );
				_dm_skill.write();
				
				_dm_skill.push_indent();
			}
		}
		
		// ミューズの夢 ボス変身
		private void event_change_monster_muma(){
			// In battle 31, the first fall of form 29 hides the death, plays the message and turns
			// it into form 299.
			if( BattleWork.event_battle_id != 31 ){
				return;
			}
			
			if( _enemy_mng[0].is_live() ){
				return;
			}
			
			if( _enemy_mng[0]._player_or_enemy_id == 29 ){
				BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ]._helth[ 0 ]	   = 0;
			}
			
			myuzu_dream_boss_1();
			
			if( _enemy_mng[0]._player_or_enemy_id == 29 ){
				int cur_monster_id = 299;
				_dm_skill.push_indent();
				_dm_skill.write( " モンスターは" );
				_dm_skill.set_text( " ID " + _enemy_mng[0]._player_or_enemy_id + " から" );
				
				_enemy_mng[ 0 ].setup_enemy( cur_monster_id );

				_dm_skill.add_text( " ID " + _enemy_mng[0]._player_or_enemy_id + " に、変化した" );
				_dm_skill.write();
				
				_dm_skill.push_indent();
			}
		}
		
		/// <summary>
		/// Turn-end reinforcements. Each of _add_num tries needs a free slot, and Sys.Rand(0, 100)
		/// + _add_percent must reach 99; with _add_percent 10, rolls 89–99 succeed, 11 in 100. A
		/// monster is drawn from five listed 1-based ids, up to 16 draws until one may be added,
		/// then its HP is scaled.
		/// </summary>
		private void event_add_monster(){
			// 初期処理
			sp_battle_data sp_data = BattleWork.sp_battle;
			if( sp_data._add_num < 0 ){
				return;
			}
			
			// 戦闘を継続しているか.
			if( BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE ){
				return;
			}

			List<int> addition_ids = new List<int>();
			for( int i = 0; i < sp_data._add_num; i++ ){ // 増援を出す数だけ ループする.
				
				// 入れる場所があったら出す.
				int add_pos = _enemy_mng.get_addable_monster_id();
				if( add_pos == -1 ){
					continue;
				}
				
				// 出現判定
				int p_odds = Sys.Rand( 0, 100 ) + sp_data._add_percent;
				if( p_odds < 99 ){
					continue;
				}
				
				int mon_grp_id = -1;
				// If all 16 draws fail, the last drawn id is still used.
				for( int iF = 0; iF < 16; iF++ ){ // 出現可能な敵が選ばれるまで抽選
					switch( Sys.Rand( 0, 5 ) ){
						case 0: mon_grp_id = sp_data._add_monster_id_0 - 1; break;
						case 1: mon_grp_id = sp_data._add_monster_id_1 - 1; break;
						case 2: mon_grp_id = sp_data._add_monster_id_2 - 1; break;
						case 3: mon_grp_id = sp_data._add_monster_id_3 - 1; break;
						case 4: mon_grp_id = sp_data._add_monster_id_4 - 1; break;
						default: break;
					}
					
					if( BattleWork.can_add_monster_by_kind_num( mon_grp_id ) == false ){
						continue;
					}
					
					break;
				}
				
				_enemy_mng[add_pos].setup_enemy( mon_grp_id );
				
				// 増援による HP倍率計算.
				_enemy_mng[ add_pos ].hp_scale( BattleWork.sp_battle._hp_bairitu_1 );
				
				// アニメーションキャラクターリストにセット
				if( add_pos >= BattleWork.monster_list.Count ){
					// The animation list grows when the slot is past its end; otherwise the entry
					// is replaced.
					BattleWork.monster_list.Add( new MonsterGift( mon_grp_id, BattleWork.monster_pos_data[ add_pos ]._x, BattleWork.monster_pos_data[ add_pos ]._y ) );
				}else{
					BattleWork.monster_list[ add_pos ] = new MonsterGift( mon_grp_id, BattleWork.monster_pos_data[ add_pos ]._x, BattleWork.monster_pos_data[ add_pos ]._y );
				}
				addition_ids.Add( add_pos );
			}
			
			if( addition_ids.Count == 0 ){
				return;
			}
			
			BattleAction battle_action = new BattleAction();
			battle_action.reinforcement_monster( addition_ids );
			BattleWork.decide_actions.Add( battle_action );
		}

		/// <summary>
		/// For the first six turns: on turns 2 up to the party size (one less with a reserve
		/// character), one member joins per turn with a formation change. On the turn after that,
		/// enemy 0 becomes 294 and four reinforcements fill slots 1–4; with five members, turns 2–5
		/// add members and turn 6 brings them.
		/// </summary>
		private void event_add_makushimusu(){

			if( BattleWork.makushimusu_event_flag == false ){
				return;
			}
			if( _turn > 6 ){
				return;
			}
			
			BattleAction battle_action = new BattleAction();
			
			PartyWork party = GameCore.m_partyWork;
			int game_party_number = party._party_number + (BattleWork.hikae_chara_flag ? -1 : 0);
			
			if( Math.is_in( _turn, 2, game_party_number )){
				// 味方が一人ずつ加わる.
				switch( _turn )
				{
				case 2:
					party._formation = 29;
					break;
				
				case 3:
					party._formation = 24;
					break;
				
				case 4:
					party._formation = 16;
					break;
				
				case 5:
					party._formation = 0;
					break;
				
				default:
					break;
				
				}
				
				// Member turn - 1 joins, and slots 0 to turn - 1 get positions for the new
				// formation.
				_player_mng[ _turn - 1 ]._is_not_join_flag = false;
				for( int i = 0; i < _turn; i++)
				{
					// 陣形情報セットアップ.
					_player_mng[ i ]._formation.setup( party._formation, i );
					_player_mng[ i ]._pos_forward_flag = DataTable.formation_pos_data_table[ party._formation, i ].is_forward();
				}
				
				battle_action.reinforcement_player( _turn - 1 );
				BattleWork.decide_actions.Add( battle_action );
			}else{
				sp_battle_data sp_data = BattleWork.sp_battle;
				
				if( _turn == game_party_number + 1){
					_enemy_mng[ 0 ].init();
					_enemy_mng[ 0 ].setup_enemy( 294 );
					
					BattleAction bp_charenge_clear = new BattleAction();
					bp_charenge_clear.change_or_add_charactor( 0, 294, -1 );
					BattleWork.decide_actions.Add( bp_charenge_clear );
					
					// 増援登場
					List<int> add_list = new List<int>();
					BattleWork.monster_list.Add( new MonsterGift( sp_data._add_monster_id_0, BattleWork.monster_pos_data[ 1 ]._x, BattleWork.monster_pos_data[ 1 ]._y ) );
					_enemy_mng[1].setup_enemy( sp_data._add_monster_id_0 );
					add_list.Add( 1 );
					
					BattleWork.monster_list.Add( new MonsterGift( sp_data._add_monster_id_1, BattleWork.monster_pos_data[ 2 ]._x, BattleWork.monster_pos_data[ 2 ]._y ) );
					_enemy_mng[2].setup_enemy( sp_data._add_monster_id_1 );
					add_list.Add( 2 );
					
					BattleWork.monster_list.Add( new MonsterGift( sp_data._add_monster_id_2, BattleWork.monster_pos_data[ 3 ]._x, BattleWork.monster_pos_data[ 3 ]._y ) );
					_enemy_mng[3].setup_enemy( sp_data._add_monster_id_2 );
					add_list.Add( 3 );
					
					BattleWork.monster_list.Add( new MonsterGift( sp_data._add_monster_id_3, BattleWork.monster_pos_data[ 4 ]._x, BattleWork.monster_pos_data[ 4 ]._y ) );
					_enemy_mng[4].setup_enemy( sp_data._add_monster_id_3 );
					add_list.Add( 4 );
					
					battle_action.reinforcement_monster( add_list );
					BattleWork.decide_actions.Add( battle_action );
				}
				
			}
		}
		//////////
		

		private void roanu_dakkan_dying_mess(){
			// In battle 8, when enemy 0 falls, the acting unit's name and a line play once,
			// guarded by dying_mess_flag.
			if( BattleWork.event_battle_id != 8 ){
				return;
			}
			
			if( _enemy_mng[0].is_live() ){
				return;
			}
			
			if( BattleWork.dying_mess_flag ){
				return;
			}
			
			BattleWork.dying_mess_flag = true;
			string acter_name = _unit_acter.get_own_name();
			string now_dying = GameCore.m_userProfile.language == 0 ? "\n・・・恐るべし・・・" : "\nis way too strong...";
			BattleMess bm = new BattleMess();
			
			bm.clear_mess();
			bm.SetWindowPos( 160, 67 );
			bm.add_mess( acter_name );
			bm.set_wait( 60 );
			bm.add_mess( now_dying );
			bm.register_end( BattleMess.MessageOption.NONE );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			
			BattleAction battle_action = new BattleAction();
			battle_action.event_message_interrupt();
			
			BattleAction tmp_ba = BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ];
			tmp_ba._value.Add( -11000 ); // 行動中に勝利が確定しないように負荷ダメージを入れておく
			BattleWork.decide_actions.Add( battle_action );
		}
		
		/// <summary>
		/// In battles 11–14, a message names enemy 0 as caught whenever it is down at this check.
		/// </summary>
		private void chinjyu_get_mess(){
			if( Math.is_out( BattleWork.event_battle_id, 11, 14 ) ){
				return;
			}
			
			if( _enemy_mng[0].is_live() ){
				return;
			}
			
			//「○○を　つかまえた！」
			string msg = string.Empty;
			
			BattleMess bm = new BattleMess();
			bm.clear_mess();
			bm.SetWindowPos( 160, 67 );
			if( GameCore.m_userProfile.language == 0 )
			{
				msg = _enemy_mng[ 0 ].get_own_name() + "を\n捕まえた!!";
			}
			else
			{
				msg = "Caught\n" + _enemy_mng[ 0 ].get_own_name() + "!";
			}
			bm.add_mess( msg );
			
			bm.register_end( BattleMess.MessageOption.NONE );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			
			BattleAction battle_action = new BattleAction();
			battle_action.event_message_interrupt();
			BattleWork.decide_actions.Add( battle_action );
		}
		
		// 鼠イベント: 行動後の演出とHP調整
		private void nezumi_no_mure_critical_flash(){
			// For event_battle_id - 1 in 8–9: a type 0 hit that includes _arujya_non_id's unit and
			// is not the hint skill becomes critical while the turn continues. Every enemy other
			// than 257 is then set to the lowest HP among them, so damage to one counts for all.
			if( Math.is_out( BattleWork.event_battle_id - 1, 8, 9 ) ){
				return;
			}
			
			if( BattleWork.decide_actions.Count == 0 ){
				return;
			}
			BattleAction cur_ba = BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ];
			if( cur_ba._you.Count == 0 ){
				return; // 誰も対象にしていない
			}

			if( cur_ba._you.Contains(_arujya_non_id + 10)
			 && cur_ba._skillName != MenuListText.GetText(3, 241)
			 && cur_ba._animationType == 0
			 && _is_turn_continue ){
				cur_ba._critical_flag = true;
			}

			// アルジャーノン以外のHPを 最も少ない値に揃える.
			int min = int.MaxValue;
			for( int i = 0; i < 8; i++ ){
				if ( _enemy_mng[i]._player_or_enemy_id == 257 ){
					continue ;
				}
				min = Mathf.Min( _enemy_mng[i].hp, min );
			}
			for( int i = 0; i < 8; i++ ){
				if ( _enemy_mng[i]._player_or_enemy_id == 257 ){
					continue ;
				}
				_enemy_mng[i].hp = min;
			}

			// 全体攻撃扱いにしない.
			if( cur_ba._skillName != MenuListText.GetText(3, 241) && cur_ba._you[ 0 ] >= 10 ){
				// Removes index 1 Count - 1 times; every parallel result list must be trimmed in
				// step or the lists fall out of line.
				for( int i = cur_ba._you.Count-1, g = 0; g < i; g++ )
				{
				cur_ba._you.RemoveAt( 1 );
				cur_ba._value.RemoveAt( 1 );
				cur_ba._is_hit.RemoveAt( 1 );
				cur_ba._is_invalid.RemoveAt( 1 );
				cur_ba._lp_dmg.RemoveAt( 1 );
				cur_ba._hit_dark_flag.RemoveAt( 1 );
				cur_ba._dmg_motion_invalid_flag.RemoveAt( 1 );
				cur_ba._miss.RemoveAt( 1 );
				cur_ba._avoid.RemoveAt( 1 );
				cur_ba._stun.RemoveAt( 1 );
				cur_ba._you_bad_status_act.RemoveAt( 1 );
				cur_ba._you_bad_status_blind.RemoveAt( 1 );
				cur_ba._you_bad_status_poison.RemoveAt( 1 );
				cur_ba._you_bad_status_spirit.RemoveAt( 1 );

				if (cur_ba._helth[ 1 ] == 2){
					cur_ba._helth[ 0 ] = 2;
				}

				cur_ba._helth.RemoveAt( 1 );
				}
				cur_ba._you[ 0 ] = 18; // 全体化
			}
			
			// 一体でもHPが0になれば勝利.
			for( int i = 0; i < 8; i++ ){
				// Any enemy at 0 HP wins the battle.
				if( _enemy_mng[i].is_hp_zero() ){
					_is_turn_continue = false;
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
					return;
				}
			}
		}
		
		/// <summary>
		/// At turn end unit 257 jumps to a random slot 0–7; if it rolls its recorded slot nothing
		/// changes. Otherwise a copy takes the new slot and the old slot gets a fresh 256 with the
		/// displaced unit's HP. All other slots then get _boston_flag except one chosen at random,
		/// and everyone moves to the front.
		/// </summary>
		private void nezumi_no_mure(){
			if( Math.is_out( BattleWork.event_battle_id - 1, 8, 9 ) ){
				return;
			}
			
			// 戦闘中止の場合
			if( _is_turn_continue == false && BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE ){
				return;
			}
			
			_dm_skill.color_reset();
			_dm_skill.write( " - - - < アルジャーノン入れ替え > - - - " );
			
			int cur_arujya_non_id = -1; // 移動元.
			int cur_unit_id_hp = -1; // 移動先のHP
			
			// 現在のアルジャーノンを確認
			for( int i = 0; i < 8; i++ ){
				if ( _enemy_mng[i]._player_or_enemy_id != 257 ){
					continue;
				}
				int next_pos = Sys.Rand( 0, 8 ); // 次の移動場所
				_dm_skill.write( "アルジャーノンは " + _arujya_non_id + " から " + next_pos.ToString() + " へ移動した" );
				if( _arujya_non_id == next_pos ){
					return;
				}
				
				cur_arujya_non_id = i;
				cur_unit_id_hp = _enemy_mng[ next_pos ].hp;
				
				// 移動先をアルジャーノンにする
				_enemy_mng[ next_pos ] = _enemy_mng[ cur_arujya_non_id ].get_copy_object() as BattleUnit;
				_unit_all_mng[ next_pos + 10 ] = _enemy_mng[ next_pos ];
				_enemy_mng[ next_pos ]._unit_id = next_pos + 10; // 10~17
				_arujya_non_id = next_pos;
				break;
			}
			
			List<int> target = new List<int>();
			if( cur_arujya_non_id != -1 ){ // 移動元に 入れ替え用の敵を置く.
				_enemy_mng[ cur_arujya_non_id ] = new BattleUnit();
				_enemy_mng[ cur_arujya_non_id ].setup_enemy( 256 );
				_enemy_mng[ cur_arujya_non_id ].hp = cur_unit_id_hp;
				_enemy_mng[ cur_arujya_non_id ]._unit_id = cur_arujya_non_id + 10; // 10~17
				_enemy_mng[ cur_arujya_non_id ]._boston_flag = true;
				_unit_all_mng[ cur_arujya_non_id + 10 ] = _enemy_mng[ cur_arujya_non_id ];
			}
			for( int i = 0; i < 8; i++ ){
				if ( _enemy_mng[i]._player_or_enemy_id == 257 ){
					continue;
				}
				target.Add( i );
				_enemy_mng[i]._boston_flag = true;
			}
			// 候補から無作為に選ぶ.
			int appoinment = target[ Sys.Rand( 0, target.Count ) ];
			_enemy_mng[ appoinment ]._boston_flag = false;
			
			// 全て前列.
			for( int i = 0; i < 8; i++ ){
				_enemy_mng[i]._pos_forward_flag = true;
			}
		}
		
		/// <summary>
		/// Adds a hint action that lists value 99 for every enemy except 257, which gets 0.
		/// </summary>
		private void arujya_non_hint_damage(){
			if( BattleWork.nezumi_has_nekoirazu_event_flag == false ){
				return;
			}
			
			if( _is_turn_continue == false && BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE ){
				return;
			}
			
			BattleAction battle_action = new BattleAction();
			ActResult ar = new ActResult();
			
			battle_action._me.Add(10);
			battle_action._skillName = MenuListText.GetText(3, 241);
			battle_action._animationNum = -1;
			battle_action._animationType = 1;
			battle_action._acter_name = " ";
			for( int i = 0; i < 8; i++ ){
				ar._you = 10 + i;
				if ( _enemy_mng[i]._player_or_enemy_id == 257 ){
					ar._value = 0;
					ar._mikiri = -1;
					ar._hirameki = -1;
					ar._hit_flag = true;
					battle_action.AddActResult( ar );
				}else{
					ar._value = 99;
					ar._mikiri = -1;
					ar._hirameki = -1;
					ar._hit_flag = true;
					battle_action.AddActResult( ar );
				}
			}
			BattleWork.decide_actions.Add( battle_action );
		}

		
		///////////////
		private void chesya_beast_time_up(){ // ターン数経過で 敵が去る処理.
			// When enemy 0 is id 14 and alive at the limit turn, it uses enemy skill 107 on the
			// party's front target and a message waits for a key. A still-continuing battle then
			// ends as END_WIN.
			if( _enemy_mng[0]._player_or_enemy_id != 14 ){
				return;
			}
			
			if( _enemy_mng[0].is_dead() ){
				return;
			}
			
			if( _turn >= BattleWork.sp_battle._limit_turn )
			{
				int cur_target_unit_id = _player_mng.get_target_player_by_formation_1st();
				Command com = new Command( 10, cur_target_unit_id, 107, 0, 0 );
				BattleSkillObject bso = new BattleSkillObject();
				bso.setup(DataTable.skill_enemy_table[ com.useSkillNum ]);
				DetailCommand dc = new DetailCommand( com, bso );
				
				_unit_all_mng[ 10 ]._act_able_num = 1;
				_unit_all_mng[ 10 ]._act_end_flag = false;
				
				_executer.setup_order( dc );
				_executer.exec();
				
				BattleMess bm = new BattleMess();
				bm.clear_mess();
				bm.SetWindowPos( 160, 67 );
				if( GameCore.m_userProfile.language == 0 ){ // 日本語
					bm.add_mess( _enemy_mng[ 0 ].get_own_name() + "は\n" );
					bm.set_wait( 20 );
					bm.add_mess( "ニヤリとわらって\n消えた" );
				}else{ // 英語
					bm.add_mess( _enemy_mng[ 0 ].get_own_name() + " smiled\n" );
					bm.set_wait( 20 );
					bm.add_mess( "and vanished." );
				}
				
				bm.set_wait( int.MaxValue ); // 無限ウエイト.
				bm.set_key_wait( true );
				bm.register_end( BattleMess.MessageOption.NONE );
				GameCore.m_battle._effect._mess_queue.Enqueue( bm );
				BattleAction new_ba = new BattleAction();
				new_ba.event_message_interrupt();
				BattleWork.decide_actions.Add( new_ba );
				
				_is_turn_continue = false;
				battle_continue_judge2 ();
				if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.CONTINUE) {
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.END_WIN;
				}
			}
		}
		
		/// <summary>
		/// At the limit turn the battle ends as END_WIN.
		/// </summary>
		private void fasination_time_up(){ // 幻惑イベントの ターン数判定.
			if( BattleWork.fasination_event_flag == false ){
				return ;
			}
			
			if( _turn >= BattleWork.sp_battle._limit_turn )
			{
				_is_turn_continue = false;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.END_WIN;
			}
		}
		
		/// <summary>
		/// When enemy 0 falls in the hunter battle: message, -11000 on the last action, then a win.
		/// </summary>
		private void kariudo_clear_mess(){ // 狩人の小屋バトル1
			if( BattleWork.kariudo_event_flag == false ){
				return;
			}
			
			if( _enemy_mng[0].is_live() ){
				return;
			}
			
			BattleWork.dying_mess_flag = true;
			
			BattleMess bm = new BattleMess();
			bm.clear_mess();
			bm.SetWindowPos( 160, 67 );
			if( GameCore.m_userProfile.language == 0 ){ // 日本語
				bm.add_mess( "・" );
				bm.set_wait( 20 );
				bm.add_mess( "・" );
				bm.set_wait( 20 );
				bm.add_mess( "・" );
				bm.set_wait( 20 );
				bm.add_mess( "お見事!" );
				bm.set_wait( 40 );
			}else{ // English.
				bm.add_mess( "Well done!" );
				bm.set_wait( 40 );
			}
			
			bm.register_end( BattleMess.MessageOption.NONE );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			
			BattleAction battle_action = new BattleAction();
			battle_action.event_message_interrupt();
			BattleAction ref_ba = BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ];
			
			ref_ba._value.Add( -11000 ); // 行動中に勝利が確定しないように負荷ダメージを入れておく
			
			BattleWork.decide_actions.Add( battle_action );
			
			_is_turn_continue = false;
			BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
		}
		
		/// <summary>
		/// If enemy 0 is still standing at the limit turn, the battle ends as END_LOSE.
		/// </summary>
		private void kariudo_time_up(){ // 狩人の小屋バトル2
			if( BattleWork.kariudo_event_flag == false ){
				return;
			}
			
			if( _enemy_mng[0].is_dead() ){
				return;
			}
			
			if( _turn >= BattleWork.sp_battle._limit_turn ){
				BattleMess bm = new BattleMess();
				bm.clear_mess();
				bm.SetWindowPos( 160, 67 );
				if( GameCore.m_userProfile.language == 0 ){ // 日本語
					bm.add_mess( "腕をみがいて\n" );
					bm.set_wait( 60 );
					bm.add_mess( "出直してこい" );
				}else{ // 英語
					bm.add_mess( "Go train" );
					bm.set_wait( 60 );
					bm.add_mess( " some more." );
				}
				
				bm.register_end( BattleMess.MessageOption.NONE );
				GameCore.m_battle._effect._mess_queue.Enqueue( bm );
				
				BattleAction battle_action = new BattleAction();
				battle_action.event_message_interrupt();
				BattleWork.decide_actions.Add( battle_action );
				
				_is_turn_continue = false;
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.END_LOSE;
			}
		}
		

		// ジュツ戦車: 接近状態の切り替え
		private void jyutsu_sensya_cross_or_not(){
			// The cross flag is set while enemy 0's HP is at or below party slot 3's HP. A change
			// queues an approach or retreat action and sets formation 13; nothing happens when
			// enemy 0 has exactly 0 HP.
			if( BattleWork.nahato_zyi_ga_battle_flag == false ){
				return;
			}
			
			if( _enemy_mng[0].hp == 0 ){
				return;
			}
			
			// フラグセットアップ.
			bool befor_flag = BattleWork.jyutsu_sensya_cross_flag;
			BattleWork.jyutsu_sensya_cross_flag = _enemy_mng[ 0 ].hp <= _player_mng[ 3 ].hp;
			
			if( BattleWork.jyutsu_sensya_cross_flag == befor_flag ){
				// 何の遷移もなし.
				return;
			}
			
			BattleAction ba = new BattleAction();
			if( BattleWork.jyutsu_sensya_cross_flag ){
				ba.nahato_approache();
			}else{
				ba.nahato_approache_reverse();
			}
			BattleWork.decide_actions.Add( ba );
			GameCore.m_partyWork._formation = 13;
		}

		//////////
		private void tournament_escape(){ // 試練の塔で退却.
			// Escape in the tournament: the last fighter leaves with ESCAPE. Any other fighter is
			// knocked to 0 HP, and the end-of-action events swap in the next one.
			_is_turn_continue = false;
			
			// 最後のキャラの場合.
			if( _tournament_cur_player_id == (System.Math.Min(GameCore.m_partyWork._party_number,5) - 1) ){
				_player_mng[ (_tournament_cur_player_id + 1) ] = _player_mng[ 0 ].get_copy_object() as BattleUnit; // 最終キャラを避難
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.ESCAPE;
				return;
			}
			
			_unit_all_mng[ 0 ].hp = 0;
			event_interrupt_end_act();
		}
		
		// OPイベント戦によるゲームオーバー判定.
		private void op_event_game_over_judge(){
			// Until flag 128 reaches 7, any non-empty party slot at LP 0 without _reoneed_flag
			// loses the battle; one type 24 action is queued however many fell.
			if( GameCore.m_partyWork._flag_tbl[ 128 ] >= 7 ){ // OPバトルに勝利済み.
				return;
			}
			
			bool is_chara_break = false;
			for( int i = 0; i < 5; i++ ){
				if( _unit_all_mng[ i ]._empty_flag ){
					continue;
				}
				if( _unit_all_mng[ i ].is_lp_zero() && _unit_all_mng[ i ]._reoneed_flag == false ){
					_is_turn_continue = false;
					is_chara_break = true;
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;

				}
			}
			
			if( is_chara_break ){
				BattleAction battle_action = new BattleAction();
				battle_action._animationType = 24;
				BattleWork.decide_actions.Add( battle_action );
			}
		}
		
		/// <summary>
		/// With the sarah commander, an abyss lead adds form points: 1 for bosses 310–312,
		/// otherwise 1 or 2 (extra on rolls 0–2 of 10), capped at the max. The hikatsuba flag is
		/// set when astral leads in forms 315–318. Unless in climax, lost, hero-dead, at 0 HP or in
		/// a 315–318 form, a special change is tried, then the climax, then counters update and a
		/// normal change follows.
		/// </summary>
		private void last_btl_last_boss_change_style(){
			if( BattleWork.last_battle_flag == false ){
				return;
			}
			BattleUnit boss = _enemy_mng[ 0 ];
			int boss_id = boss._player_or_enemy_id;
			_dm_skill.color_reset();
			_dm_skill.push_indent();
			_dm_skill.write( " ラストバトル 専用情報" );
			_dm_skill.write( "  アストラルカウンター : " + _last_astral_counter );
			_dm_skill.write( "  アビスカウンター : " + _last_abyss_counter );
			
			if( BattleWork.sarah_commander_flag ){
				if( last_abyss_value > last_astral_value ){
					int r_val = (Math.is_in( boss_id, 310, 312 )) ? 1 : (1 + ((Sys.Rand( 0, 10 ) <= 2) ? 1 : 0));
					BattleWork._current_form_point = Mathf.Min( BattleWork._current_form_point + r_val, BattleWork._max_form_point );
				}
			}
			
			BattleWork.form_skill_add_hikatsuba_flag = ( BattleWork.sarah_commander_flag
			&&  last_abyss_value < last_astral_value 
			&&  Math.is_in( boss_id, 315, 318 )
			);
			
			_dm_skill.push_indent();
			if( _last_boss_climax_flag ){
				// 最後の暴走に入っている場合 変化判定しない.
				return;
			}
			
			if( BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE ){
				return;
			}
			
			if( BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD ){
				return;
			}
			
			_last_boss_sp_change_flag = false;
			if( boss.hp <= 0 ){ // hpが0の場合は判定しない
				return;
			}
			
			if( Math.is_in( boss_id, 315, 318 ) ){ // 四魔貴族の形態の場合は判定しない
				return;
			}
			
			// 特殊変化
			last_boss_special_change();
			if( _last_boss_sp_change_flag ){
				return;
			}
			
			// 最後の暴走に入るかの判定.
			last_boss_climax_change();
			
			// 通常変化判定
			boss_id = _enemy_mng[ 0 ]._player_or_enemy_id;
			if( boss_id != 314 && boss_id != 319 ){
				// The change value grows by 1 per turn up to 8, except in forms 314 and 319.
				_last_change_value = Mathf.Min( _last_change_value + 1, 8 );
			}
			
			_dm_skill.write( "  特殊変化値 : " + _last_change_value );
			_dm_skill.write( " - - - < カウンター 変化 直前 > - - -");
			_dm_skill.write( "  アストラルカウンター : " + _last_astral_counter );
			_dm_skill.write( "  アビスカウンター : " + _last_abyss_counter );

			// アストラルカウンターを加算し、下位4bitを 陣形技使用値を差し引いた値にする.
			_last_astral_counter ++;
			// Astral update: add 1, keep the high bits and replace the low four with the new low
			// value minus formation points spent, floored at 0. 35 becomes 36 (low 4), and with 1
			// point spent it becomes 32 + 3 = 35. Abyss then grows by how far the new astral low
			// value exceeds its own: low 1 gains 2.
			int astral_value = last_astral_value;
			_last_astral_counter >>= 4;
			_last_astral_counter <<= 4;
			_last_astral_counter += Mathf.Max( 0, astral_value - _last_form_use_pt );
			_last_abyss_counter += Mathf.Max( 0, last_astral_value - last_abyss_value );

			_dm_skill.write( " - - - < カウンター 変化 直後 > - - -");
			_dm_skill.write( "  アストラルカウンター : " + _last_astral_counter );
			_dm_skill.write( "  アビスカウンター : " + _last_abyss_counter );
			
			// Forms 314 and 319 keep their form.
			if( boss_id == 314 || boss_id == 319 ){
				return;
			}

			last_boss_normal_change();
		}
		
		/// <summary>
		/// Enemy 0 gains 100 HP per point by which the abyss low value leads the astral one; 7
		/// against 4 heals 300.
		/// </summary>
		private void last_btl_unknown_heal(){
			_enemy_mng[ 0 ].hp += Mathf.Max( (last_abyss_value - last_astral_value) * 100, 0 );
		}

		/// <summary>
		/// At boss 0 HP, a 315–318 form is marked defeated, main HP drops by 500 (not below 1500)
		/// and the boss returns to 310 at that HP. An unweakened boss outside the climax has its
		/// death hidden; otherwise the final defeat is recorded and the battle ends END_WIN. Forms
		/// 314 and 319 force the wing skill outside the climax unless the sky aspect is abyss.
		/// </summary>
		public void last_btl_hp_check(){
			// ラスボスバトルの場合.
			if( BattleWork.last_battle_flag == false ){
				return;
			}
			
			// プレイヤーのヒットした回数.
			_last_players_hit_num += _executer.get_players_hit_num();
			
			BattleUnit boss = _enemy_mng[ 0 ];
			int boss_id = boss._player_or_enemy_id;
			if( boss.hp <= 0 ){
				BattleAction battle_action;
				
				// 四魔貴族の形態.
				if( Math.is_in( boss_id, 315, 318 ) ){
					int sl_num = boss_id - 315;
					
					BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ]._helth[ 0 ]	   = 0;
					_last_yonma_flags[ sl_num ] = true;
					// Starting from 7500: 7000, then 6500, and so on, never below 1500.
					_last_boss_main_hp = Mathf.Max( _last_boss_main_hp - 500, 1500 );
					_enemy_mng[ 0 ].setup_enemy( 310 );
					_enemy_mng[ 0 ].hp = _last_boss_main_hp;
					
					skill_cancel_by_badstatus( 10 );
					battle_action = new BattleAction();
					battle_action._animationType = 17;
					BattleWork.decide_actions.Add( battle_action );
					
					last_boss_climax_change();
					return;
				}
				
				if( _last_weakened_flag == false
				&& _last_boss_climax_flag == false 
				&& Math.is_out( boss_id, 315, 318 ) ){
					BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ]._helth[ 0 ]	   = 0;
					_dm_skill.write( "  真・破壊するものになる条件が整いました" );
				}else{
					// ラスボスが戦闘不能になった.
					BattleWork.last_boss_enemy_id = _enemy_mng[ 0 ]._player_or_enemy_id;
					BattleWork.last_boss_fatal_skill = BattleWork.decide_actions[ BattleWork.decide_actions.Count-1 ];
					// Slots 0–10 run turn_end once more so the recorded condition includes this
					// turn, and the party layout is saved for later use.
					for( int i = 0; i < 11; i++ ){
						_unit_all_mng[i].turn_end( _dm_turn_end );
					}
					_unit_all_mng.resister_turn_result();
					for( int i = 0; i < 11; i++ ){
						BattleWork.last_condition.AddTurnResult( _unit_all_mng[i]._turn_result );
					}
					
					// 味方ユニット情報退避
					PartyWork p = GameCore.m_partyWork;
					BattleWork.last_join_num = p._party_number;
					for( int i = 0; i < 6; i++ ){
						BattleWork.last_tsuika[i] = p._tsuikajun[i];
						BattleWork.last_narabi[i] = p._narabi[i];
					}
					BattleWork.last_formation = p._formation;
					BattleWork.last_is_commander = p._battle_mode == 1;
					BattleWork.last_disp_num = GameCore.m_battle._effect.active_party_num;
					
					// ラスボス撃破演出
					battle_action = new BattleAction();
					battle_action.last_boss_dead();
					BattleWork.decide_actions.Add( battle_action );
					
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.END_WIN;
					_is_turn_continue = false;
					return;
				}
			}
			
			///////////
			if( _last_boss_climax_flag == false ){ // 最後の暴走以外
				if( boss_id == 314 || boss_id == 319 ){
					if( BattleWork.current_chisou_ten_id != (int)kind_id_chisou.ABYSS
					 && BattleWork.current_chisou_ten_id != (int)kind_id_chisou.HI_ABYSS ){
						GameCore.m_battle.interrupt_by_hikari_no_tsubasa();// 光の翼強制使用
						return;
					}
				}
			}
			
			if( BattleWork.sarah_commander_flag == true ){
				return;
			}
			
			// Compares the full counters, not their low bits.
			if( Math.is_in( boss_id, 315, 318 ) && _last_astral_counter > _last_abyss_counter ){
				GameCore.m_battle.interrupt_by_hikari_no_tsubasa();// 光の翼強制使用
			}
		}
		
		/// <summary>
		/// Triggers at boss HP 1–1500, and only while the climax flag is unset, since callers skip
		/// it afterwards. An unweakened boss is refilled to 4000. From forms 310–313 the party is
		/// reset and the boss becomes 314 (weakened) or 319 under the strong abyss sky; two
		/// messages with invisible windows follow.
		/// </summary>
		public void last_boss_climax_change(){
			// 最後の暴走判定.
			BattleUnit boss = _enemy_mng[ 0 ];
			int boss_id = boss._player_or_enemy_id;
			if( boss.hp <= 0 ){
				return;
			}
			
			if( boss.hp > 1500 ){
				return;
			}
			_dm_skill.write( "  ラスボス、最後の暴走に突入!!" );
			_last_boss_climax_flag = true;
			_executer.last_btl_climax();
			
			if( _last_weakened_flag == false ){
				// 四魔貴族を倒していない時は 回復.
				_enemy_mng[0].hp = 4000;
				_dm_skill.write( "  四魔貴族を１体も倒していないので HPが4000まで回復" );
				BattleWork.lb_noway_death_flag = false;
			}
			
			if( Math.is_in( boss_id, 310, 313 ) ){
				BattleAction battle_action = new BattleAction();
				battle_action.total_eclipse();
				BattleWork.decide_actions.Add( battle_action );
				
				for( int i = 0; i < 5; i++ ){
					_unit_all_mng[ i ].reset();
				}
				battle_action = new BattleAction();
				battle_action.yami_no_tsubasa();
				BattleWork.decide_actions.Add( battle_action );

				_last_change_value = 0; // 特殊変化値.
				last_boss_change( 
					_last_weakened_flag ? 314 : 319
				);

				BattleWork.current_chisou_chi_id = 0;
				BattleWork.current_chisou_ten_id = (int)kind_id_chisou.HI_ABYSS;
			}

			BattleMess bm = new BattleMess();
			bm.clear_mess();
			bm.SetWindowPos( 160, 67 );
			bm.set_window_invisible();
			string temp = GameCore.m_userProfile.language == 0 ? "アビスが破壊の力で\n"
			 +"満たされるわ・・・":"The destructive power of\nthe Abyss is increasing...";
			bm.add_mess(temp);
			bm.set_wait(40);
			bm.register_end( BattleMess.MessageOption.NONE );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm );
			BattleAction ba_next_reply2 = new BattleAction();
			ba_next_reply2.event_message_interrupt();
			BattleWork.decide_actions.Add( ba_next_reply2 );

			BattleMess bm2 = new BattleMess();
			bm2.clear_mess();
			bm2.SetWindowPos( 160, 67 );
			bm2.set_window_invisible();
			string temp2 = GameCore.m_userProfile.language == 0 ? "もう、ぼくたちには\n"
			+"おさえられない！":"We cannot hold\nit back any longer!";
			bm2.add_mess(temp2);
			bm2.set_wait(40);
			bm2.register_end( BattleMess.MessageOption.NONE );
			GameCore.m_battle._effect._mess_queue.Enqueue( bm2 );
			BattleAction ba_next_reply3 = new BattleAction();
			ba_next_reply3.event_message_interrupt();
			BattleWork.decide_actions.Add( ba_next_reply3 );
			
		}

		// 特殊変化処理
		public void last_boss_special_change(){
			// The roll bound is 8 for 310 and 312, 4 for 311 and 313, and 255 otherwise. Success
			// needs a roll from 0 to the bound below the change value; value 3 with bound 8
			// succeeds on 0–2, 3 in 9. Forms 310 and 311 turn into a random undefeated 315–318
			// form with earth aspect SOURYU + index, and 312 and 313 become 314 or 319.
			BattleUnit boss = _enemy_mng[ 0 ];
			int boss_id = boss._player_or_enemy_id;

			int comp_base = boss_id == 310 || boss_id == 312 ? 8 : (
				boss_id == 311 || boss_id == 313 ? 4 : 255
			);

			int comp_rate = Sys.Rand( 0, comp_base + 1 );
			bool is_challenge_success = comp_rate < _last_change_value;
			
			_dm_skill.push_indent();
			_dm_skill.write( " - - - < 変化判定 > - - -" );
			_dm_skill.write( "  上限値     : " + comp_base);
			_dm_skill.write( "  乱数値("+comp_base+")   : " + comp_rate);
			_dm_skill.write( "  特殊変化値  : " + _last_change_value );
			_dm_skill.push_indent();
			_dm_skill.write( "  変化判定  : " + (is_challenge_success ? "成功" : "失敗") );
			_dm_skill.write( " - - - - - - - - - - - -" );
			_dm_skill.push_indent();
			
			if (is_challenge_success) {
				if( boss_id == 310
					|| boss_id == 311
				){
					// 四魔貴族の形態に変化.
					int jyumaki_num = get_change_jyuuma();
					if( jyumaki_num == -1 ){
						_dm_skill.write( "  判定に成功したものの、四魔貴族は既に全滅していた..." );
						return ;
					}
					
					BattleAction battle_action = new BattleAction();
					
					battle_action.total_eclipse();
					BattleWork.decide_actions.Add( battle_action );
					
					for( int i = 0; i < 5; i++ ){
						_unit_all_mng[ i ].reset();
					}
					_last_change_value = 0; // 特殊変化値.
					
					battle_action = new BattleAction();
					battle_action.jyuuma_no_tsubasa();
					battle_action._value.Add( jyumaki_num + 316 );
					BattleWork.decide_actions.Add( battle_action );
					
					last_boss_change( jyumaki_num + 315 );
					BattleWork.current_chisou_chi_id = (int)kind_id_chisou.SOURYU + jyumaki_num;
					BattleWork.current_chisou_ten_id = 0;
					_last_boss_sp_change_flag = true;
					
				}else if( boss_id == 312
				 || boss_id == 313
				 ){
					BattleAction battle_action = new BattleAction();
					battle_action.total_eclipse();
					BattleWork.decide_actions.Add( battle_action );
					
					for( int i = 0; i < 5; i++ ){
						_unit_all_mng[ i ].reset();
					}
					_last_change_value = 0; // 特殊変化値.
					
					battle_action = new BattleAction();
					battle_action.yami_no_tsubasa();
					BattleWork.decide_actions.Add( battle_action );

					last_boss_change( 
						_last_weakened_flag ? 314 : 319
					);
					BattleWork.current_chisou_chi_id = 0;
					BattleWork.current_chisou_ten_id = (int)kind_id_chisou.HI_ABYSS;
				}
			}
		}
		
		/// <summary>
		/// The normal form is 310 plus the abyss low value / 4: 0–3 give 310, 4–7 give 311, 8–11
		/// give 312 and 12–15 give 313.
		/// </summary>
		public void last_boss_normal_change(){ // 通常変化分岐.
			BattleUnit boss = _enemy_mng[ 0 ];
			int boss_id = boss._player_or_enemy_id;
			int temp = ((last_abyss_value / 4) + 310);
			last_boss_change( temp );
		}

		// ラスボス用 形態変化.
		public void last_boss_change( int id ){
			// Carries HP across the re-setup: it is saved first and restored afterwards, except
			// for forms 315–318, which keep their own HP.
			_last_boss_main_hp = _enemy_mng[ 0 ].hp;
			_dm_skill.color_reset();
			_dm_skill.push_indent();
			_dm_skill.set_text( "形態変化 " + _enemy_mng[ 0 ].get_own_name() + " → " );
			_enemy_mng[ 0 ].init();
			_enemy_mng[ 0 ].setup_enemy( id );
			_dm_skill.add_text( _enemy_mng[ 0 ].get_own_name() );
			_dm_skill.write();
			_dm_skill.push_indent();
			if( Math.is_in(  id, 315, 318 ) ){
				return;
			}
			_enemy_mng[ 0 ].hp = _last_boss_main_hp;
		}
		
		// 変化対象の四魔貴族を抽選.
		public int get_change_jyuuma(){
			// 倒されていない四魔貴族の一覧.
			List<int> live_yonma = new List<int>();
			
			// Returns an index 0–3 of a form not yet defeated, or -1 when all four are.
			for( int i = 0; i < 4; i++ ){
				if( _last_yonma_flags[ i ] == false ){
					live_yonma.Add( i );
				}
			}
			
			if( live_yonma.Count == 0 ){
				return -1;
			}
			
			return live_yonma[ Sys.Rand( 0, live_yonma.Count ) ];
		}
		
		// ラスボス負け判定計算
		public void last_btl_lose_check(){
			// Last battle only, and only once: hero down outside the tournament, or a party wipe,
			// queues the type 20 loss effect and sets lb_lose_eff_flag.
			if( BattleWork.last_battle_flag == false ){
				return;
			}
			if( BattleWork.lb_lose_eff_flag )
				return ;

			// 主人公が倒れた場合
			if( BattleWork.hero_join_battle_flag 
			&&!BattleWork.tournament_flag
				&& _player_mng[ BattleWork.hero_narabi_idx ].is_lp_zero() ){
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.HERO_DEAD;
				_is_turn_continue	 = false;
				
				if( BattleWork.last_battle_flag ){
					BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				}
				BattleAction ba = new BattleAction();
				ba._me.Add(10);
				ba._skillName = string.Empty;
				ba._animationNum = -1;
				ba._animationType = 20;
				BattleWork.decide_actions.Add(ba);
				BattleWork.lb_lose_eff_flag = true;
				return;
			}

			// 味方が全滅した場合
			if( _player_mng.is_live_anyone() == false ){
				BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
				_is_turn_continue	 = false;
				BattleAction ba = new BattleAction();
				ba._me.Add(10);
				ba._skillName = string.Empty;
				ba._animationNum = -1;
				ba._animationType = 20;
				BattleWork.decide_actions.Add(ba);
				BattleWork.lb_lose_eff_flag = true;
			}
		}
		
		// ラスボス用 アストラルカウンター加算.
		public void add_astral_counter( int cnt ){
			// Each of cnt tries adds 1 on a 1-in-4 roll, and a count of 0 or less becomes 1.
			// Because the full counter grows, the low value wraps: 15 plus 1 reads 0.
			if( cnt <= 0 ){
				cnt = 1;
			}
			_dm_skill.save_color();
			_dm_skill.color_reset();
			_dm_skill.write( "       アストラルカウンター 加算判定 " );

			for( int i = 0; i < cnt; i++ ){
				if( Sys.Rand( 0, 4 ) != 0  ){
					continue;
				}

				_dm_skill.set_text( "       アストラルカウンター : " + _last_astral_counter + " → " );
				_last_astral_counter ++;
				_dm_skill.add_text( 
					_last_astral_counter
				);
				_dm_skill.write();
			}
			
			_dm_skill.load_color();
		}
		
		// ラスボス用 アビスカウンター加算.
		public void add_abyss_counter( int cnt ){
			// Same rule for the abyss counter, with the same wrap of the low value.
			if( cnt <= 0 ){
				cnt = 1;
			}
			_dm_skill.save_color();
			_dm_skill.color_reset();
			_dm_skill.write( "       アビスカウンター 加算判定 " );

			for( int i = 0; i < cnt; i++ ){
				if( Sys.Rand( 0, 4 ) != 0  ){
					continue;
				}

				_dm_skill.set_text( "       アビスカウンター : " + _last_abyss_counter + " → " );
				_last_abyss_counter ++;
				_dm_skill.add_text( 
					_last_abyss_counter
				);
				_dm_skill.write();
			}
			
			_dm_skill.load_color();
		}

		// ここから割り込む系
		public void interrupt_skill( BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj ){
			// Puts the command first in the queue at sp 275 with no wp or jp cost, and makes sure
			// the actor is active this turn.
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, -1, -1 );
			
			acter.sp = 275;
			obj._use_wp = 0; obj._use_jp = 0;
			_detail_command.Insert( 0, new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}

		/// <summary>
		/// Same, keeping the given cursor line and page.
		/// </summary>
		public void interrupt_skill( BattleUnit acter, BattleUnit target, int skill_id, int cur_line, int cur_page, BattleSkillObject obj ){
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, cur_line, cur_page );
			
			acter.sp = 275;
			obj._use_wp = 0; obj._use_jp = 0;
			_detail_command.Insert( 0, new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}
		
		// 復活用 割り込み.
		public void interrupt_by_reviva( BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj ){
			// Revives use sp 285 and act timing 1, ahead of the 275 interrupts.
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, acter._cursorLine, acter._cursorPage );
			
			acter.sp = 285; // 復活は先頭.
			obj._use_wp = 0; obj._use_jp = 0;
			obj._act_timing = 1;
			_detail_command.Insert( 0, new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}
		
		// カウンター用 割り込み.
		public void interrupt_by_counter( BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj ){
			// Drops all of the actor's queued commands before inserting the counter.
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, acter._cursorLine, acter._cursorPage );
			
			acter.sp = 275;
			obj._use_wp = 0; obj._use_jp = 0;
			_detail_command.RemoveAll( it => it._me == acter._unit_id );
			_detail_command.Insert( 0, new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}

		// カウンター用 割り込み (同じ行動者の ルーチン23の技のみ削除).
		public void interrupt_by_counter2( BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj ){
			// Drops only the actor's routine 23 commands, keeping the rest.
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, acter._cursorLine, acter._cursorPage );
			
			acter.sp = 275;
			obj._use_wp = 0; obj._use_jp = 0;
			_detail_command.RemoveAll( it => it._me == acter._unit_id && it._skill._routine == 23 );
			_detail_command.Insert( 0, new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}
		
		// むとうどり用 割り込み
		public void interrupt_by_mutoudori( BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj, bool mutoudori_seikou ){
			// Uses _cursor_mutou as the page and stores whether the grab succeeded in
			// _weapon_unique_skill_flag; all of the actor's other commands are replaced.
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, acter._cursorLine, acter._cursor_mutou );
			
			acter.sp = 275;
			obj._use_wp = 0;
			obj._use_jp = 0;
			obj._weapon_unique_skill_flag = mutoudori_seikou;
			
			_detail_command.RemoveAll( it => it._me == acter._unit_id );
			_detail_command.Insert( 0, new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}
		
		// 魔法盾 割り込み.
		public void interrupt_by_magic_shield( BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj ){
			// The skill is rewritten as routine 23 with a single main target and no added effect,
			// at sp 275.
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, acter._cursorLine, acter._cursorPage );
			
			acter.sp = 275;
			obj._use_wp = 0; obj._use_jp = 0;
			obj._routine = 23;
			obj._add_eff = 0;
			obj._main_target = 1;
			_detail_command.Insert( 0, new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}
		
		// 魔法壁 割り込み.
		public void interrupt_by_magic_wall( BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj ){
			// Appended rather than inserted, with act timing 2 and the actor's sp left as it is.
			// Any queued routine 31 command and routine 6 commands of skill 82 are removed first,
			// so only one wall or slam waits.
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, acter._cursorLine, acter._cursorPage );
			
			obj._use_wp = 0; obj._use_jp = 0;
			obj._routine = 31;
			obj._add_eff = 0;
			obj._act_timing = 2;
			obj._main_target = 1;
			obj._sub_target = 2;
			
			obj._spell_fusion_flag = true;
			
			_detail_command.RemoveAll( it => it._skill._routine == 31 ); // 既存の魔法壁を上書き.
			_detail_command.RemoveAll( it => it._skill._routine == 6 && it._skill_id == 82 );
			_detail_command.Add( new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}
		
		// 地割れ 割り込み.
		public void interrupt_by_ground_slam ( BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj ){
			// Same replacement rule as the wall, as routine 6 with the actor locked at sp 2 so it
			// acts late.
			Command com = new Command( acter._unit_id, target._unit_id, skill_id, acter._cursorLine, acter._cursorPage );
			
			acter.sp = 2; // 後行動
			acter._sp_unchangeable = true;
			obj._use_wp = 0; obj._use_jp = 0;
			obj._routine = 6;
			obj._add_eff = 0;
			
			obj._spell_fusion_flag = true;
			
			_detail_command.RemoveAll( it => it._skill._routine == 31 );
			_detail_command.RemoveAll( it => it._skill._routine == 6 && it._skill_id == 82 );
			_detail_command.Add( new DetailCommand(com, obj) );
			active_unit_resist( acter );
		}
		
		/// <summary>
		/// Replaces every command of unit 11 with enemy skill 228 aimed at itself.
		/// </summary>
		public void overwrite_jibaku(){ // 自爆の上書き
			Command com = new Command( 11, 11, 228, -1, -1 );
			
			BattleSkillObject obj = new BattleSkillObject();
			obj.setup(DataTable.skill_enemy_table[ 228 ]);
			_detail_command.RemoveAll( it => it._me == 11 );
			_detail_command.Add( new DetailCommand(com, obj) );
		}

		// 光の翼 割り込み
		public void interrupt_by_hikari_no_tsubasa()
		{
			// Once per turn, slot 9 is rebuilt as a fresh general unit at sp 254. Its reserved
			// formation commands are dropped, and formation skill 54 against unit 10 is queued at
			// the front.
			if( _last_active_hikatsuba == true )
			{
				return ;
			}
			
			_last_active_hikatsuba = true;
			
			Command com = new Command( 9, 10, 54, -1, -1 );
			List<int> li = new List<int>();
			li.Add( -1 );
			_player_mng[9]= new BattleUnit();
			_player_mng[9]._unit_id = 9;
			_player_mng[9]._commander_act_units.Add(9);
			_player_mng[9].setup_form_skill_unit( 254, li );
			_player_mng[9]._player_flag = true;
			_player_mng[9]._general_flag = true;
			_unit_all_mng[ 9 ] = _player_mng[9];
			BattleSkillObject obj = new BattleSkillObject();
			obj.setup(DataTable.skill_formation_data_table[ 54 ]);
			_detail_command.RemoveAll( it => it._skill._player_or_enemy_or_form == 2 && it._me == 9 ); // 予約済みの陣形技を削除
			_detail_command.Insert( 0, new DetailCommand(com, obj) );
			
			active_unit_resist( _player_mng[9] );
		}
		
		// 行動者の対象を変更する.
		public void target_change_by_fatal_mirror( int acter_id, int decoy_id ){
			// Redirects every queued command of the actor to the decoy.
			foreach( DetailCommand dc in _detail_command ){
				if( dc._me != acter_id ){
					continue;
				}
				
				dc._you = decoy_id;
			}
		}

		// 集中攻撃の対象が倒れていたら 対象を変更する.
		public void target_change_by_syuucyuu(){
			// Commander mode only; with the sarah commander, only under concentration with an
			// enemy target. If the target died, queued party commands aimed at it move to a random
			// live enemy, which becomes the new target; with no live enemy nothing changes.
			if( BattleWork.commander_flag == false ){
				return;
			}
			
			if( BattleWork.sarah_commander_flag ){
				int cursor = GameCore.m_partyWork._commander_tactics_cursor_line;
				
				if( cursor != 0 ){
					return;
				}
				
				if( BattleWork.concentration_target_id < 10 ){
					return;
				}
			}
			
			int target = BattleWork.concentration_target_id;
			
			if( _unit_all_mng[ target ].is_live() ){
				return;
			}
			
			int random_enemy = _enemy_mng.get_random_live_unit_id();
			if( random_enemy == -1 ){
				return;
			}
			
			foreach( DetailCommand dc in _detail_command ){
				if( dc._me >= 10 ){
					// 敵の技は対象外.
					continue;
				}
				
				if( dc._you != target ){
					continue;
				}
				
				dc._you = random_enemy;
			}
			
			BattleWork.concentration_target_id = random_enemy;
		}
		
		// 対象の行動者の技を削除する.
		public void skill_cancel_by_badstatus( int acter_id ){
			// Removes the actor's commands except fusion spells and routine 23 commands.
			_detail_command.RemoveAll( it => it._me == acter_id && !it._skill._spell_fusion_flag && it._skill._routine != 23 );
		}
		
		/// <summary>
		/// Removes every queued command of the actor.
		/// </summary>
		public void force_skill_cancel( int acter_id ){
			_detail_command.RemoveAll( it => it._me == acter_id );
		}
		
		/// <summary>
		/// Removes unit 10's skill 157 commands.
		/// </summary>
		public void skill_cancel_undead_shihai_last_boss(){
			_detail_command.RemoveAll( it => it._me == 10 && it._skill_id == 157 );
		}

		// 同じ敵の行動が2つ以上あれば 1つ削除する
		public void delete_skill_by_enemy_m_counter( BattleUnit ref_unit ){
			// With two or more queued commands for the unit, the first one found is removed.
			int cnt = _detail_command.Count( it => it._me == ref_unit._unit_id );
			
			if( cnt >= 2 ){
				_detail_command.Remove( _detail_command.Find( it => it._me == ref_unit._unit_id ) );
			}
		}

		/// <summary>
		/// Low four bits, 0–15; a counter of 35 reads 3.
		/// </summary>
		private int last_astral_value {
			get {
				return _last_astral_counter & 15;
			}
		}
		
		/// <summary>
		/// Low four bits of the abyss counter, 0–15.
		/// </summary>
		private int last_abyss_value {
			get {
				return _last_abyss_counter & 15;
			}
		}
	}
}
