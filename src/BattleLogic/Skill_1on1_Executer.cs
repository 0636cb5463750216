/*
 * Runs one skill from one acting unit against one target as a pipeline of small step methods. A
 * caller supplies the result object, actor, target, weapon slot, skill and, for formation skills,
 * a precomputed damage through the setup methods. It then builds the step list with the add_
 * methods and calls exec, which resets per-use state and invokes the queued steps in order for as
 * long as the continue flag stays true. The steps share their working values through fields: hit
 * percent, miss count, damage, attack attributes and the ActResult that the target also
 * references. Counters and magic-shield counters queue follow-up actions on the battle object and
 * set flags that make a later exec skip its work.
 */
using System;
using System.Collections.Generic;
using static Data;
using DataStruct;
using DataStruct.Skill;
using DataStruct.Formation;
using UnityEngine;
using DataStruct.Item;

namespace BattleLogic
{
    /// <summary>
    /// One instance is meant to be reused. Call initialize once. Then, for each use, call the setup
    /// methods, list_clear and the add_ methods in the order the steps should run, and finally
    /// exec. The step loop only ends when a step sets the continue flag to false, so each list must
    /// end with done or with a step that stops it.
    /// </summary>
    public class Skill_1on1_Executer
    {
        #region メンバ変数
        /// <summary>
        /// 技使用時のデバッグモニタ
        /// </summary>
        public debug_monitor _dm_skill;
        /// <summary>
        /// 見切り判定時のデバッグモニタ
        /// </summary>
        public debug_monitor _dm_hirameki;
        /// <summary>
        /// スコアシステムで、毎ターンやることのデバッグモニタ
        /// </summary>
        public debug_monitor _dm_turn_end;
        /// <summary>
        /// 成長系能力UP のデバッグモニタ
        /// </summary>
        public debug_monitor _dm_grow;
        /// <summary>
        /// 結果
        /// </summary>
        private ActResult _act_result;
        /// <summary>
        /// 行動者
        /// ※ 身代わり等も考慮して、本来の行動者とは違う存在を行動者として扱うこともある
        /// </summary>
        private BattleUnit _ref_acter;
        /// <summary>
        /// 被弾者
        /// </summary>
        private BattleUnit _ref_target;
        /// <summary>
        /// 使用技
        /// </summary>
        private BattleSkillObject _skill;
        /// <summary>
        /// 使用技のID
        /// </summary>
        private int _skill_id;
        /// <summary>
        /// カウンター技 もしくは 無刀取り用
        /// </summary>
        private int _counter_skill_id;
        /// <summary>
        /// カウンター技 もしくは 無刀取り用
        /// </summary>
        private BattleSkillObject _counter_skill;
        /// <summary>
        /// 武器欄ポインタ
        /// </summary>
        private int _use_act_table_id;
        /// <summary>
        /// ダメージ計算を行うクラス
        /// </summary>
        private damage_calc _damage_calc;
        /// <summary>
        /// 命中判定を行うクラス
        /// </summary>
        private hit_calc _hit_calc;
        /// <summary>
        /// カウンター判定を行うクラス
        /// </summary>
        private counter_judge _counter_judge;
        /// <summary>
        /// 状態異常命中判定を行うクラス
        /// </summary>
        private bad_status_hit_judge _bad_status_hit_judge;
        /// <summary>
        /// 武器威力値
        /// </summary>
        private int _weapon_power;
        /// <summary>
        /// 武器重量値
        /// </summary>
        private int _weapon_weight;
        /// <summary>
        /// 物理攻撃力/防御力 ※ カウンター計算用に使います
        /// </summary>
        private int _atk_per_def;
        /// <summary>
        /// 使用技ランク インデックス
        /// </summary>
        private int _skill_lv_id;
        /// <summary>
        /// 使用技ランク
        /// </summary>
        private int _skill_lv;
        /// <summary>
        /// 使用術レベル インデックス
        /// </summary>
        private int _exec_level_id;
        /// <summary>
        /// きかせる値 (指揮官補正、スキルランク考慮後) 
        /// いわゆるスキルテーブルにある値
        /// </summary>
        public int _c_value;
        /// <summary>
        /// ダメージ値
        /// </summary>
        private int _damage;
        /// <summary>
        /// 命中率
        /// </summary>
        private int _hit_percent;
        /// <summary>
        /// ミスした回数
        /// </summary>
        private int _miss_num;
        /// <summary>
        /// 回避率
        /// </summary>
        private int _avoid_percent;
        /// <summary>
        /// 攻撃属性構造体
        /// </summary>
        private attack_attribute _attack_attr;
        /// <summary>
        /// 盾値
        /// </summary>
        private int _shield_value;
        /// <summary>
        /// クリティカル時に、陣形技を使用する特殊計算処理の時は true
        /// </summary>
        private bool _critical_form_skill_flag;
        /// <summary>
        /// 分身攻撃回数
        /// </summary>
        public int _bunshin_atk_num;
        /// <summary>
        /// 追加効果で睡眠させた場合 true
        /// </summary>
        private bool _slept_by_add_eff;
        /// <summary>
        /// 実行中の処理の ID
        /// </summary>
        private int _exec_id;
        /// <summary>
        /// 実行処理のリスト
        /// </summary>
        private List<Action> _execter;
        /// <summary>
        /// 継続しても良いか
        /// </summary>
        private bool _continue_flag;
        /// <summary>
        /// 閃いた技 なので、判定でミスが出ないように調整する
        /// </summary>
        public bool _hirameki_flag;
        /// <summary>
        /// 何もしない技 である場合 true
        /// </summary>
        public bool _none_exec_flag;
        /// <summary>
        /// カウンターで即キャンセル
        /// </summary>
        public bool _counter_cansel_flag;
        /// <summary>
        /// シャール効果発動したら true
        /// </summary>
        public bool _charl_effect_active_flag;
        /// <summary>
        /// 銀の手発動中
        /// </summary>
        public bool _silver_hand_flag;
        /// <summary>
        /// ダメージ増大
        /// </summary>
        public float _damage_mul;
        /// <summary>
        /// 分身スキル (分身ダメージ固有の処理が入ってます)
        /// </summary>
        public bool _bunshinn_skill_flag;
        /// <summary>
        /// 陣形技 (守護の陣形発動時の調整処理等)
        /// </summary>
        public bool _form_skill_flag;
        /// <summary>
        /// 累計ヒット回数
        /// </summary>
        public int _hit_cnt;
        #endregion
        #region 仕様
        /// <summary>
        /// The constructor creates nothing. initialize must run before exec, because exec indexes
        /// _execter and the steps use the calculator fields, all of which are null until then.
        /// </summary>
        public Skill_1on1_Executer() { }
        /// <summary>
        /// 初期化
        /// </summary>
        public void initialize()
        {
            // The four calculator objects are created once here and shared by every step of every
            // later exec. They hold no per-use data that this class resets.
            _damage_calc = new damage_calc();
            _hit_calc = new hit_calc();
            _counter_judge = new counter_judge();
            _bad_status_hit_judge = new bad_status_hit_judge();
            // The step list starts empty. Only the add_ methods fill it and only list_clear
            // empties it, so steps from a previous use stay queued unless the caller clears them.
            _execter = new List<Action>();
            // The monitors are references taken from BattleWork, so every log line written here
            // goes to the shared battle monitors rather than to private ones.
            _dm_skill = BattleWork.dm_skill;
            _dm_hirameki = BattleWork.dm_hirameki;
            _dm_turn_end = BattleWork.dm_turn_end;
            _dm_grow = BattleWork.dm_grow;
            // The clone attack count starts at 1. It is a public field that this class never
            // changes again, so callers adjust it directly.
            _bunshin_atk_num = 1;
        }
        /// <summary>
        /// 使用前なので、セットアップを行います
        /// </summary>
        private void setup_before_exec()
        {
            // Restarting the step index makes each exec begin at the first queued step, even
            // though the same list may have run before.
            _exec_id = 0;
            // The flag must be true before the loop starts, or exec would invoke no steps at all.
            is_continue = true;
            // 結果に、前回のデータが残っているので、クリアしておく
            _act_result.clear();
            // The target is given the same result object. Target-side calls such as notice_hit or
            // act_result_register can then read and write the result this executer returns.
            _ref_target._act_result = _act_result;
            // Weapon power and weight come from the actor's weapon slot chosen by
            // setup_use_act_table_id. Earth-quake and counter damage use them directly, and
            // before_damage_calc turns the power into _atk_per_def.
            _weapon_power = _ref_acter.get_weapon_power (_use_act_table_id);
            _weapon_weight = _ref_acter.get_weapon_weight(_use_act_table_id);
            _skill_lv_id = _skill._usable_skill_Lv_id;
            // The skill's level index is resolved through the actor. A failed formation counter
            // can later replace both _skill_lv and _c_value with the fifth unit's values.
            _skill_lv = _ref_acter.get_use_skill_level(_skill_lv_id);
            _exec_level_id = _skill._usable_execution_level_id;
            // For skill 52 running routine 31, _c_value is left alone, so whatever the public
            // field already holds is kept. Every other skill reloads it from the actor's execution
            // level.
            if ( _skill_id != 52 || _skill._routine != 31 ) {
                _c_value = _ref_acter.get_use_execution_level_id(_exec_level_id);
            }
            // Hit percent and miss count are per use. The damage steps subtract _miss_num from the
            // hit count, so a leftover count would reduce damage on the next use.
            _hit_percent = 0;
            _miss_num = 0;
            // The attack attributes start as the skill's own. The magic-shield counter and the
            // formation helpers can overwrite either this copy or the skill's attribute object
            // itself.
            _attack_attr = _skill._attr;
            _shield_value = 0;
            _slept_by_add_eff = false;
            _charl_effect_active_flag = false;
            _hit_cnt = 0;

            // 陣形技のダメージは、あらかじめ計算した量を入れるので
            // その時は 0 で初期化しない
            if ( ! _form_skill_flag ) {
                // setup_damage sets _form_skill_flag together with the preset damage. Zeroing is
                // skipped in that case so the precomputed formation damage survives into the
                // damage step.
                _damage = 0;
            }
        }

        /// <summary>
        /// 動作実行
        /// </summary>
        public void exec()
        {
            // Everything logged for this use is indented under the target line that follows.
            _dm_skill.push_indent();
            _dm_skill.write("     対象 : " + _ref_target.get_own_name());
            // The flag is reset on every call, so after exec a caller can read it to tell whether
            // this use did anything at all.
            _none_exec_flag = false;

            // 被弾者の LPが 0 なら、行動を行わない
            // ※ リレイズ状態なら 行動する ("_reoneed_flag")
            if ( _ref_target.is_lp_zero() && ! _ref_target._reoneed_flag ) {
                // A target with zero LP and no revive flag takes nothing: no setup runs, no step
                // runs, and no result is registered, so the result object still holds whatever it
                // held before.
                _dm_skill.write("      LPが 0 なので技を受けつけなかった");
                _none_exec_flag = true;
                return;
            }

            // counter_success sets this flag during an earlier exec. This class never clears it,
            // so every later exec on this instance returns here until a caller resets the public
            // field.
            if (_counter_cansel_flag) {
                _dm_skill.write("      途中カウンターを挟んだため、技はキャンセルされた");
                _none_exec_flag = true;
                return;
            }

            // Setup must come after both early exits so that the result object is only cleared
            // when the skill actually runs.
            setup_before_exec(); // 使用前セットアップ
            // Each step may set is_continue to false: evade, invalidation, counters, done and full
            // misses all do so. The index is advanced after every call, so the next iteration runs
            // the following queued step.
            while (is_continue) {
                _execter[_exec_id].Invoke();
                ++_exec_id;
            }
            // Clearing the formation flag here means the next exec will zero _damage again unless
            // setup_damage is called first.
            _form_skill_flag = false;
            // The diversion stun runs after all steps because it reads the final miss and invalid
            // flags of the result.
            youdou_stun(); // 陽動作戦スタン

            // 被弾者の情報から、結果に
            // 使用した技 と 行動/被弾者 間の情報を登録する
            _ref_target.act_result_register();
        }
        /// <summary>
        /// 結果を返します
        /// </summary>
        public ActResult get_result()
        {
            // This returns the same object that was handed to setup_act_result and cleared at the
            // start of exec.
            return _act_result;
        }
        /// <summary>
        /// 結果構造体をセットアップ
        /// </summary>
        public void setup_act_result(ActResult ar)
        {
            // The object set here is cleared at the start of every exec and is also stored on the
            // target, so both sides see the same result.
            _act_result = ar;
        }
        /// <summary>
        /// 行動者をセットアップ
        /// </summary>
        public void setup_acter(BattleUnit ref_acter)
        {
            // As the field note says, the unit set here may stand in for the real actor. Every
            // step reads stats, flags and weapons from whichever unit is given.
            _ref_acter = ref_acter;
        }
        /// <summary>
        /// 被弾者をセットアップ
        /// </summary>
        public void setup_target(BattleUnit ref_target)
        {
            // The target's HP, status flags, defense manager and shield state are all changed in
            // place by the steps.
            _ref_target = ref_target;
        }
        /// <summary>
        /// 武器欄のIDを設定します
        /// </summary>
        public void setup_use_act_table_id(int id)
        {
            // This slot index selects the actor's weapon for power and weight, and it is also the
            // slot that weapon-taking tries to copy into the counterer's empty slot.
            _use_act_table_id = id;
        }
        /// <summary>
        /// ダメージを設定します
        /// </summary>
        public void setup_damage(int damage)
        {
            // Setting the damage also marks the use as a formation skill, which stops
            // setup_before_exec from zeroing it. exec clears the mark after one use.
            _damage = damage;
            _form_skill_flag = true;
        }
        /// <summary>
        /// 使用技、及び 使用技の ID を設定します
        /// </summary>
        public void setup_skill(BattleSkillObject skill, int id)
        {
            // The id drives many hard-coded special cases (52, 53, 82, 179, 230 and others) and is
            // also used to index the skill tables for the acting side.
            _skill = skill;
            _skill_id = id;
        }

        /// <summary>
        /// 銀の手発動中の処理
        /// </summary>
        public void gin_no_te() { _silver_hand_flag = true; }
        /// <summary>
        /// While the silver-hand flag is set, damage_calc only copies the base damage into the
        /// result and never touches HP. The flag stays set until this method is called.
        /// </summary>
        public void end_gin_no_te() { _silver_hand_flag = false; }
        #endregion
        // 技システム ; 以下、毎処理ごと
        #region 技の実行関数
        public void add_attack_kind_judge() { _execter.Add(attack_kind_judge); }
        /// <summary>
        /// Each add_ method appends one step. Steps run in the order they were added, and adding
        /// the same step twice makes it run twice.
        /// </summary>
        public void add_mikiri_calc() { _execter.Add(mikiri_calc); }
        public void add_masic_shield_calc() { _execter.Add(masic_shield_calc); }
        public void add_shield_guard_calc() { _execter.Add(shield_guard_calc); }
        public void add_counter_calc() { _execter.Add(counter_calc); }

        /// <summary>
        /// The hit steps compute _hit_percent with a weapon-specific formula and then share the
        /// same roll logic in hit_calc_basic and hit_calc.
        /// </summary>
        public void add_hit_calc_weapon_slash_club_spear() { _execter.Add(hit_calc_weapon_slash_club_spear); }
        public void add_hit_calc_weapon_axe() { _execter.Add(hit_calc_weapon_axe); }
        public void add_hit_calc_weapon_rapier_shoot() { _execter.Add(hit_calc_weapon_rapier_shoot); }
        public void add_hit_calc_death_slayer() { _execter.Add(hit_calc_death_slayer); }
        public void add_hit_calc_wrestle() { _execter.Add(hit_calc_wrestle); }
        public void add_hit_calc_throw_skill() { _execter.Add(hit_calc_throw_skill); }
        public void add_additional_effect_calc() { _execter.Add(additional_effect_calc); }

        /// <summary>
        /// The bad-status steps set both an avoid percent and a hit percent before the shared
        /// check. A value of -1 in either means that check is skipped.
        /// </summary>
        public void add_badstatus_calc_basic() { _execter.Add(badstatus_calc_basic); }
        public void add_badstatus_calc_stone_death_ashibarai() { _execter.Add(badstatus_calc_stone_death_ashibarai); }
        public void add_badstatus_calc_hp_percentage_damage() { _execter.Add(badstatus_calc_hp_percentage_damage); }
        public void add_badstatus_calc_hp_suction() { _execter.Add(badstatus_calc_hp_suction); }
        public void add_badstatus_calc_lp_attack() { _execter.Add(badstatus_calc_lp_attack); }
        public void add_badstatus_calc_fascination_skill() { _execter.Add(badstatus_calc_fascination_skill); }
        public void add_badstatus_calc_act_controll() { _execter.Add(badstatus_calc_act_controll); }

        /// <summary>
        /// Most damage steps compute a base value with damage_calc's formula for their kind and
        /// then pass it through this class's damage_calc method for multipliers, clamping and the
        /// HP change.
        /// </summary>
        public void add_damage_weapon_strength() { _execter.Add(damage_weapon_strength); }
        public void add_damage_weapon_dexterity() { _execter.Add(damage_weapon_dexterity); }
        public void add_damage_earth_quake() { _execter.Add(damage_earth_quake); }
        public void add_damage_endure_skill() { _execter.Add(damage_endure_skill); }
        public void add_damage_hp_percentage_damage() { _execter.Add(damage_hp_percentage_damage); }
        public void add_damage_counter() { _execter.Add(damage_counter); }
        public void add_damage_magic_weapon() { _execter.Add(damage_magic_weapon); }
        public void add_damage_hp_heal() { _execter.Add(damage_hp_heal); }
        public void add_damage_will_skill() { _execter.Add(damage_will_skill); }
        public void add_damage_wrestle_basic() { _execter.Add(damage_wrestle_basic); }
        public void add_damage_throw_skill() { _execter.Add(damage_throw_skill); }
        public void add_damage_spell_basic() { _execter.Add(damage_spell_basic); }
        public void add_damage_windaato() { _execter.Add(damage_windaato); }
        public void add_damage_suction() { _execter.Add(damage_suction); }
        public void add_damage_item() { _execter.Add(damage_item); }
        public void add_damage_twin_spike() { _execter.Add(damage_twin_spike); }
        /// <summary>
        /// This adder queues damage_form_physic_skill, which picks weapons for every formation
        /// member, not damage_weapon_strength_form_skill.
        /// </summary>
        public void add_damage_weapon_strength_form() { _execter.Add(damage_form_physic_skill); }
        public void add_damage_spell_form() { _execter.Add(damage_form_magic_skill); }
        // 物理攻撃応用
        public void add_exec_14_badstatus() { _execter.Add(exec_14_badstatus); }
        /// <summary>
        /// Steps 14 to 34 apply the effect of their routine after the hit check. Most of them read
        /// _act_result._miss and _hit_flag to decide whether to act.
        /// </summary>
        public void add_exec_15_param_down() { _execter.Add(exec_15_param_down); }
        public void add_exec_17_param_up() { _execter.Add(exec_17_param_up); }
        public void add_exec_19_miracle() { _execter.Add(exec_19_miracle); }

        public void add_exec_21_support_skill_set() { _execter.Add(exec_21_support_skill_set); }
        public void add_exec_22_magic_shield_set() { _execter.Add(exec_22_magic_shield_set); }

        public void add_exec_32_temptation_skill() { _execter.Add(exec_32_temptation_skill); }
        public void add_exec_34_fatal_slayer_skill() { _execter.Add(exec_34_fatal_slayer_skill); }

        /// <summary>
        /// LP damage and insanity check immunity first and then only act when the earlier hit check
        /// left the result marked as a hit.
        /// </summary>
        public void add_lp_damage() { _execter.Add(lp_damage); }
        public void add_insanity() { _execter.Add(insanity); }

        /// <summary>
        /// done only stops the loop. A list without it relies on some earlier step clearing the
        /// flag.
        /// </summary>
        public void add_done() { _execter.Add(done); }

        /// <summary>
        /// Must be called before building a new list, since the adders only append.
        /// </summary>
        public void list_clear() { _execter.Clear(); }
        #endregion
        #region 技の本体的な関数
        /// <summary>
        /// 追加効果
        /// ダメージに繋がるものや、ダメージ後に計算するものはここに記述しない
        /// </summary>
        private void additional_effect_calc()
        {
            // _add_eff is stored 1-based, with 0 meaning no additional effect. Subtracting one
            // gives the row index, so 0 or any negative value returns at once.
            int add_eff_id = _skill._add_eff - 1;
            if (add_eff_id < 0) { return; }
            // The name table is indexed with the 1-based id, while the effect table below uses the
            // 0-based index.
            _dm_skill.write("      追加効果ID : " + (add_eff_id + 1).ToString("D2") + " " + TinyDataTable.add_eff_name_table[add_eff_id + 1]);

            // A single table row describes slayer bits, status flags and parameter changes
            // together. The three helper calls below each read only their own part of it.
            DataStruct.Skill.skill_add_eff se = DataTable.skill_add_eff_table[add_eff_id];

            // 特効
            judge_bit_slayer bs = se.get_slayer_bits();
            // The slayer check can set the target's critical flag, which the shield guard judge
            // reads later.
            _ref_target._defense_manager.slayer_calc(bs);
            if (_ref_target._defense_manager._critical_flag) { _dm_skill.write("      特効による クリティカル 発動"); }
            // A target already at zero HP never keeps the slayer critical.
            if (_ref_target.is_hp_zero()) { _ref_target._defense_manager._critical_flag = false; }

            // 追加効果
            add_eff_bad_status(se);
            add_eff_param_down(se);
            add_eff_param_up(se);
            _dm_skill.push_indent();
        }
        /// <summary>
        /// 追加効果 状態異常効果
        /// </summary>
        private void add_eff_bad_status(skill_add_eff add_eff)
        {
            // The skill level, not the roll, sets how strong paralysis, sleep, confusion and
            // berserk are. Each block below rolls separately, so one skill can land several
            // statuses.
            int use_level = _skill_lv;

            // Each block misses when the avoid percent is greater than the roll. With avoid 30, a
            // roll of 25 misses and a roll of 30 or more lands. Death is only tried when helth is
            // not 2.
            if (add_eff._bad_status_death_flag && _ref_target.helth != 2) {
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_death(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       即死判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_death();
                    if (_ref_target.is_hp_zero()) {
                        // The -10004 value marks the instant-death display. Clearing the flag
                        // stops the step loop after this step, although the remaining blocks in
                        // this method still run.
                        _act_result._value = -10004; // 即死表示
                        _continue_flag = false; // ログ表示以外の動作を止める
                    }
                }
                _dm_skill.push_indent();
            }
            // Stone is not rolled again on a target that is already stoned.
            if (add_eff._bad_status_stone_flag && ! _ref_target._stone_flag) {
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_stone(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       石化判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_stone();
                    // The add-effect mark is set only if got_stone really stoned the target,
                    // because the call can leave the flag unset.
                    if (_ref_target._stone_flag) { 
                        _ref_target._stone_by_add_eff = true;
                    }
                }
                _dm_skill.push_indent();
            }
            // Paralysis has no already-set check, so it can be rolled again on a paralysed target.
            if (add_eff._bad_status_paralysis_flag) {
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_paralysis(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       麻痺判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_paralysis(use_level);
                }
                _dm_skill.push_indent();
            }
            if (add_eff._bad_status_sleep_flag) {
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_sleep(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       睡眠判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    // The sleep mark is set before got_sleep, even if the target resists.
                    // damage_calc then skips waking the target for this use.
                    _slept_by_add_eff = true;
                    _ref_target.got_sleep(use_level);
                }
                _dm_skill.push_indent();
            }
            // Blindness is skipped on an already blinded target. The dark-hit display is only
            // flagged when the target is not immune to blindness.
            if (add_eff._bad_status_blindness_flag && ! _ref_target._blindness_flag) {
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_blindness(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       暗闇判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_blindness();
                    if (! _ref_target._invalid_blindness_flag) {
                        _act_result._hit_dark_flag = true;
                    }
                }
                _dm_skill.push_indent();
            }
            // Confusion uses the confusion avoid rate and passes the skill level.
            if (add_eff._bad_status_confusion_flag) {
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_confusion(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       精神判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_confusion(use_level);
                }
                _dm_skill.push_indent();
            }
            // Poison is not rolled again on a target that is already poisoned.
            if (add_eff._bad_status_poison_flag && ! _ref_target._poison_flag) {
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_poison(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       毒判定　  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_poison();
                }
                _dm_skill.push_indent();
            }
            // Stun is not rolled again on a target that is already stunned.
            if (add_eff._bad_status_stun_flag && ! _ref_target._stun_flag) {
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_stun(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       スタン判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_stun();
                }
                _dm_skill.push_indent();
            }
            if (add_eff._bad_status_shock_flag) {
                // Shock uses the spell-stun avoid rate and applies spell stun instead of normal
                // stun.
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_spell_stun(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       ショック判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_spell_stun();
                }
                _dm_skill.push_indent();
            }
            if (add_eff._bad_status_berserk_flag) {
                // Berserk reuses the confusion avoid rate.
                _avoid_percent = _ref_target.get_avoid_percent_add_eff_confusion(_ref_acter._unit_id);
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       狂戦士判定  : ");
                _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
                _dm_skill.write("       判定値   : " + rand_num);
                if (_avoid_percent > rand_num) {
                    _dm_skill.write("       ミス...");
                }
                else {
                    _dm_skill.write("       効果発動");
                    _ref_target.got_berserker(use_level);
                }
                _dm_skill.push_indent();
            }
            // Actor stun is only logged here; nothing in this method applies it.
            if (add_eff._bad_status_acter_stun_flag) { 
                _dm_skill.write("       行動者スタン発動");
                _dm_skill.push_indent();
            }
            if (add_eff._bad_status_hide_flag) {
                _dm_skill.write("       透明化発動");
                // Hiding the actor has later effects: attack_kind_judge makes hidden units evade
                // or nullify many skills, and counter_calc refuses to counter a hidden actor.
                _ref_acter._surpport_effect.hide = true;
                _dm_skill.push_indent();
            }
        }
        /// <summary>
        /// 追加効果 能力低下効果
        /// </summary>
        private void add_eff_param_down(skill_add_eff add_eff)
        {
            // One roll decides every parameter drop in the row. On a miss nothing drops.
            if ( ! add_eff.is_param_down() ) { return; }
            _avoid_percent = _ref_target.get_avoid_percent_add_eff_param_down(_ref_acter._unit_id);
            int rand_num = Sys.Rand(0,100);
            _dm_skill.write("       パラメータダウン判定  : ");
            _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
            _dm_skill.write("       判定値   : " + rand_num);
            if (_avoid_percent > rand_num) {
                _dm_skill.write("       ミス...");
                _dm_skill.push_indent();
                return;
            }
            _dm_skill.write("       パラメータダウン 発動");
            // 予約に入れておく
            int value = add_eff._fall_strength;
            if (value > 0) {
                _dm_skill.write("       腕力　 が " + value + " 下がった");
                _ref_target._strength.fall_value_set(value);
            }
            value = add_eff._fall_dexterity;
            if (value > 0) {
                _dm_skill.write("       器用さ が " + value + " 下がった");
                _ref_target._dexterity.fall_value_set(value);
            }
            value = add_eff._fall_agility;
            if (value > 0) {
                _dm_skill.write("       素早さ が " + value + " 下がった");
                _ref_target._agility.fall_value_set(value);
            }
            value = add_eff._fall_endure;
            if (value > 0) {
                _dm_skill.write("       体力　 が " + value + " 下がった");
                _ref_target._endure.fall_value_set(value);
            }
            value = add_eff._fall_force;
            if (value > 0) {
                _dm_skill.write("       魔力　 が " + value + " 下がった");
                _ref_target._force.fall_value_set(value);
            }
            value = add_eff._fall_will;
            if (value > 0) {
                _dm_skill.write("       意志力 が " + value + " 下がった");
                _ref_target._will.fall_value_set(value);
            }
            value = add_eff._fall_fascination;
            if (value > 0) {
                _dm_skill.write("       魅力　 が " + value + " 下がった");
                _ref_target._fascination.fall_value_set(value);
            }
            value = add_eff._fall_physicdefense;
            // A physical-defense value of exactly 50 halves defense. Any other positive value is
            // reserved as a flat reduction.
            if (value > 0) {
                if (value == 50) {
                    _dm_skill.write("       物理防御力が半減した。");
                    _ref_target._defense_manager._physic_def_half_reserved = true;
                }
                else {
                   _dm_skill.write("       物理防御 が " + value + " 下がった");
                    _ref_target._defense_manager._physic_def_down_reserved = value;
                }
            }
            _dm_skill.push_indent();
        }
        /// <summary>
        /// 追加効果 能力上昇効果
        /// </summary>
        private void add_eff_param_up(skill_add_eff add_eff)
        {
            // The flag lives on the battle's internal calculator. Once one step sets it, any
            // further call returns here until that calculator clears it.
            if ( GameCore.m_battle._internal_calc._already_param_up_flag ) { 
                _dm_skill.write("       この技では、既に能力UP済み です");
                return; // 二重上昇はない
            }
            GameCore.m_battle._internal_calc._already_param_up_flag = true;
            // The table value is multiplied by 4 and added to the actor, not the target. For
            // example, a rise_strength of 2 gives +8 strength.
            int rise_value = add_eff._rise_strength * 4;
            if ( rise_value > 0 ) {
                _dm_skill.write("       腕力　 が " + rise_value + " 上がった");
                _ref_acter._strength.rise_value_addtion(rise_value);
            }
            rise_value = add_eff._rise_force * 4;
            if (rise_value > 0) {
                _dm_skill.write("       魔力　 が " + rise_value + " 上がった");
                _ref_acter._force.rise_value_addtion(rise_value);
            }
            rise_value = add_eff._rise_endure * 4;
            if ( rise_value > 0) {
                _dm_skill.write("       体力　 が " + rise_value + " 上がった");
                _ref_acter._endure.rise_value_addtion(rise_value);
            }
            rise_value = add_eff._rise_agility * 4;
            if (rise_value > 0) {
                _dm_skill.write("       素早さ が " + rise_value + " 上がった");
                _ref_acter._agility.rise_value_addtion(rise_value);
            }
        }

        /// <summary>
        /// 攻撃種類 による 判定 (水・音波・地面の無効化)
        /// </summary>
        private void attack_kind_judge()
        {
            // 特殊技専用 自爆判定
            if (_ref_target._player_or_enemy_id == 285 && ! _ref_target._act_end_flag && BattleWork.jyutsu_sensya_cross_flag) {
                // When the target has id 285, has not finished acting and the BattleWork flag is
                // set, the battle is told to overwrite with jibaku before any other check.
                GameCore.m_battle.overwrite_jibaku();
            }

            // グランドスラム 特例
            if ( _skill_id == 82 && _skill._player_or_enemy_or_form == 0 && _ref_target._heal_chisou.heal_chisou_id == kind_id_chisou.GENBU ) { 
                // Skill 82, used from the player side, is nullified against a target whose healing
                // terrain is GENBU. Every nullifying branch here also sets _shield to -1 and stops
                // the loop.
                _dm_skill.write("      グランドスラム特例の 回復地相判定(玄武)により、無効化");
                _act_result.resister_invalid();
                _act_result._shield = -1;
                is_continue = false;
                return;
            }

            // 攻撃種類による無効化
            if ( _ref_target._defense_manager.is_attack_kind_invalid(_skill._kind_id_attack) ) {
                // The target's defense manager decides whether this attack kind is ignored.
                _dm_skill.write("      技特性(水・音波・地面技)の判定により、無効化");
                _act_result.resister_invalid();
                _act_result._shield = -1;
                is_continue = false;
                return;
            }

            // 暗闇チェック
            if ( _skill._kind_id_attack == 3 && _ref_target._blindness_flag ) {
                // Attack kind 3 has no effect on a blind target.
                _dm_skill.write("      この技は、対象が盲目なので 効果がない...。");
                _act_result.resister_invalid();
                _act_result._shield = -1;
                is_continue = false;
                return;
            }

            // 透明化判定
            if ( _ref_target._surpport_effect.hide ) {
                // Against a hidden target, skills within 223 to 225 used by a non-player actor are
                // nullified before the routine switch.
                if ( PrivaRia.Math.is_in(_skill_id, 223, 225 ) && ! _ref_acter._player_flag ) {
                    _dm_skill.write("      透明状態により、無効化しました。");
                    _act_result.resister_invalid();
                    _act_result._shield = -1;
                    is_continue = false;
                    return;
                }
                // Offensive routines count as an evade (value -10000, miss), except for enemy
                // formation skills, which pass through. Healing and revive routines are nullified,
                // except routine 25 on a revive-flagged target, which counts as an evade. Routines
                // not listed are unaffected.
                switch(_skill._routine) {
                    case 0: // 物理技
                    case 1: // 術
                    case 2: // 物理技(超過分付き)
                    case 3: // 術(超過分付き)
                    case 14: // 状態異常技
                    case 15: // 能力低下技
                    case 18: // ピアス
                    case 24: // イコールダメージ
                    case 32: // 誘惑
                    case 33: // 盗み
                    case 34:
                    case 38: // 特定攻撃防御技
                    case 40: // 腕力物理+術
                    case 46:
                        if ( _skill._formation_skill_flag && ! _ref_acter._player_flag ) { // 陣形技 & 行動者が 敵 の場合
                            _dm_skill.write("      透明状態により、回避・・・するはずですが");
                            _dm_skill.write("      敵の陣形技は例外的にダメージを受けます。");
                        }
                        else { // それ以外 は普通に 回避する
                            _dm_skill.write("      透明状態により、回避しました。");
                            _act_result._value = -10000;
                            _act_result._hit_flag = false;
                            _act_result._miss = true;
                            _act_result._shield = -1;
                            is_continue = false;
                            return;
                        }
                        // Reaching this break means an enemy formation skill hits a hidden target,
                        // so the remaining checks still run.
                        break;
                    case 5:  // 回復技
                    case 11: // 蘇生技
                    case 16: // 間接回復技
                    case 25: // HP蘇生技
                    case 44:
                        if ( _skill._routine == 25 && _ref_target._reoneed_flag ) { // リレイズ状態
                            _dm_skill.write("      透明状態により、回避しました。");
                            _act_result._value = -10000;
                            _act_result._hit_flag = false;
                            _act_result._miss = true;
                            _act_result._shield = -1;
                            is_continue = false;
                            return;
                        }
                        else { // それ以外の場合 は普通に 無効化する
                            _dm_skill.write("      透明状態により、無効化しました。");
                            _act_result.resister_invalid();
                            _act_result._shield = -1;
                            is_continue = false;
                            return;
                        }
                }
            }

            // 魔法壁による無効化は、ここで処理
            if (_ref_target._player_flag && ! _ref_acter._player_flag && BattleWork.worm_hole_flag && _skill._routine != 23 && ! _skill._counter_skill_flag && _skill._attr.is_contain(BattleWork.magic_wall_attr_player)) {
                // The player's magic wall stops an enemy skill whose attributes fall inside the
                // wall's set, as long as the worm-hole flag is on and the skill is neither routine
                // 23 nor a counter. The target is told it was interrupted and the counter flags
                // are set.
                _act_result.resister_invalid();
                is_continue = false;
                _ref_target.notice_interrupt_skill();
                BattleWork.worm_hole_counter_flag = true;
                BattleWork.counter_success_flag = true;
                // Each wall block is counted for the current turn on the battle's internal
                // calculator.
                GameCore.m_battle._internal_calc._worm_hole_act_num_at_this_turn++;
            }
        }

        /// <summary>
        /// 見切り計算
        /// </summary>
        private void mikiri_calc()
        {
            // 行動者が プレイヤー の場合 見切りを計算しない
            if ( _ref_acter._player_flag ) { return; }
            // Only enemy actions can be learned by sight, so player actions return before any log
            // is written.
            _dm_hirameki.push_indent();
            _dm_hirameki.write("     - - - < 以下、見切り判定 > - - -");
            _dm_hirameki.write("     元の技 : " + _skill.get_skill_name(_skill_id));
            _dm_hirameki.write("     ターゲット : " + _ref_target.get_own_name());
            // この技は、見切れる技ではない
            if ( ! _skill.can_mikiri) {
                // Skills marked as not learnable stop the check here.
                _dm_hirameki.write("     この技は、見切れない技です。");
                _dm_hirameki.push_indent();
                return;
            }
            // ターゲットの状態上、見切り判定が駄目
            if ( ! _ref_target.can_mikiri() ) {
                // The target's own state can rule the check out.
                _dm_hirameki.write("      が、見切れない状態です。");
                _dm_hirameki.push_indent();
                return;
            }
            // 既に装備している場合
            if ( _ref_target._skill_equip.find(_skill._mikiri_skill_id) ) { 
                // A target that already equips the matching sight skill always avoids the attack:
                // mikiri_success invalidates it and stops the loop.
                _dm_hirameki.write("     見切り技を装備していたので 見切りました。");
                mikiri_success();
                _dm_hirameki.push_indent();
                return;
            }
            // 極意化している場合
            if ( GameCore.m_partyWork.has_gokui(_skill._mikiri_skill_id) ) {
                // If the sight skill is already mastered but not equipped, it can never trigger on
                // this skill.
                _dm_hirameki.write("     この技を見切れますが、見切れる技を極意化済みで");
                _dm_hirameki.write("     その技を装備していないので、どうやっても見切れません");
                _dm_hirameki.push_indent();
                return;
            }
            if ( ! _ref_target._skill_equip.has_null() ) {
                // Learning a new sight skill needs at least one empty skill slot.
                _dm_hirameki.write("     技枠に空きがないため、見切りを閃ける状態ではありません。");
                _dm_hirameki.push_indent();
                return;
            }
            // 新たな見切り技の閃き
            HiramekiCalc hc = new HiramekiCalc();
            // mikiri_judge returns -1 when nothing is learned. Any other id counts as success and
            // leads to the same avoidance as an equipped sight skill.
            int id = hc.mikiri_judge(_skill_id, _ref_target, _ref_acter._hirameki_Lv);
            if ( id != -1 ) {
                _dm_skill.write("      新たな見切りを習得!!");
                _ref_target.notice_mikiri_hirameki();
                mikiri_success();
            }
            _dm_hirameki.push_indent();
        }
        /// <summary>
        /// 魔法盾
        /// </summary>
        private void masic_shield_calc()
        {
            // The burning and freeze guards run before the checks below. Each can clear the
            // continue flag, but this method still goes on to the shield lookup.
            guard_by_self_burning();
            guard_by_freeze_barrier();


            // A shield id of -1 means the target has no magic shield set.
            int shield_skill_id = _ref_target._magic_shield.get_magic_shield_skill_id();

            // A target that is no longer alive cannot use a shield.
            if ( ! _ref_target.is_live() ) {
                return;
            }
            // 陣形技は魔法盾を発動しない
            if (_skill._formation_skill_flag) {
                _dm_skill.write("      陣形技なので魔法盾の判定を行いません。");
                _dm_skill.push_indent();
                return;
            }
            // 被弾者が、封印、沈黙状態なら魔法盾を使えない
            if (_ref_target.check_condition_bst_4() != kind_id_bad_status_4.NONE) {
                return;
            }
            // 魔法盾の技ID がない場合 何もしない
            if ( shield_skill_id == -1) { 
                return; 
            }

            // ログ処理
            string stg = "無効な名前";
            // This switch only builds the log label. The dispatch below repeats the same ids.
            switch (shield_skill_id) {
                case 172: stg = "【回避型】ダンシングリーフ"; break;
                case 194: stg = "【回避型】ウォーターポール"; break;
                case 204: stg = "【回避型】幻日"; break;
                case 219: stg = "【回避型】魔王の盾"; break;
                case 179: stg = "【反撃型】セルフバーニング"; break;
                case 230: stg = "【反撃型】フリーズバリア"; break;
                default : break;
            }
            _dm_skill.write("      魔法盾判定 : " + stg);
            switch (shield_skill_id) {
                // 172, 194, 204 and 219 are avoidance shields, 179 and 230 are counter shields,
                // and any other id does nothing.
                case 172: case 194: case 204: case 219: magic_shield_avoid(shield_skill_id); break;
                case 179: case 230: magic_shield_counter(shield_skill_id); break;
                default: return;
            }
        }
        /// <summary>
        /// セルフバーニングによる 攻撃無効
        /// </summary>
        private void guard_by_self_burning()
        {
            // 陣形技は魔法盾を発動しない
            if ( _skill._formation_skill_flag ) { return; }
            // 生きていない場合 動作を中止
            if ( _ref_target.hp <= 0 ) { return; }
            // セルフバーニング
            if ( _ref_target._magic_shield._self_burning && _attack_attr._heat ) { 
                // The burning guard works once: it is consumed when it stops a heat attack.
                _ref_target._magic_shield._self_burning = false;
                is_continue = false;
                _dm_skill.write("       セルフバーニングにより、攻撃無効化!!");
                _dm_skill.push_indent();
            }
        }
        /// <summary>
        /// フリーズバリアによる 攻撃無効
        /// </summary>
        private void guard_by_freeze_barrier()
        {
            // 陣形技は魔法盾を発動しない
            if ( _skill._formation_skill_flag ) { return; }
            // 生きていない場合 動作を中止
            if ( _ref_target.hp <= 0 ) { return; }
            // フリーズバリア
            if ( _ref_target._magic_shield._freeze_barrier && _attack_attr._cold ) { 
                // The freeze barrier is consumed the same way when it stops a cold attack.
                _ref_target._magic_shield._freeze_barrier = false;
                is_continue = false;
                _dm_skill.write("       フリーズバリアにより、攻撃無効化!!");
                _dm_skill.push_indent();
            }
        }
        /// <summary>
        /// 魔法盾の回避型
        /// </summary>
        private void magic_shield_avoid(int shield_skill_id)
        {
            // Skills flagged as immune to shield avoidance skip the roll entirely.
            if ( ! _skill._masic_shield_can_flag ) {
                _dm_skill.write("       この技は、魔法盾による回避が無効です。");
                return;
            }
            // The target's shield state and the attack attributes decide avoidance. On success,
            // the loop is stopped whichever shield type was used.
            if ( _ref_target.is_avoid_by_masic_shield(_attack_attr) ) {
                is_continue = false;
                if ( _ref_target._magic_shield._shin_mahou_tate_state == kind_id_shin_mahou_tate.ON) {
                    _dm_skill.write("       ◇◆ 真・魔法盾 発動!! ◆◆");
                }
                _dm_skill.push_indent();
                switch(shield_skill_id) {
                    case 219:
                        // Shield 219 records the target as the shield user, activates its physical
                        // shield state and invalidates the result. The other three only set their
                        // avoid type.
                        _act_result._shield = _ref_target._unit_id;
                        _ref_target._defense_manager._shield._active_flag = true;
                        _act_result._avoid = AvoidType.ARCHFIENDS_SHIELD;
                        _act_result.resister_invalid();
                        is_continue = false;
                        break;
                    case 172:
                        _act_result._avoid = AvoidType.DANCING_LEAF;
                        break;
                    case 194:
                        _act_result._avoid = AvoidType.WATER_POLE;
                        break;
                    case 204:
                        _act_result._avoid = AvoidType.GENJITSU;
                        break;
                }
                // Every successful avoidance writes -10000, the same value used for evades
                // elsewhere.
                _act_result._value = -10000;
            }
            else {
                _dm_skill.push_indent();
            }
        }
        /// <summary>
        /// 魔法盾の反撃型
        /// </summary>
        private void magic_shield_counter(int shield_skill_id)
        {
            // Skills flagged as not counterable are never answered by a counter shield.
            if ( ! _skill._counter_can_flag ) {
                _dm_skill.write("       この技は、魔法盾によるカウンターが無効です。");
                return;
            }
            // Any attack attribute at all triggers the counter shield. Both counter-shield states
            // are cleared, but whether burning was active is kept for later.
            if ( _attack_attr.is_any() ) {
                // セルフバーニング チェック
                bool self_burning_check = _ref_target._magic_shield._self_burning;
                _ref_target._magic_shield._self_burning = false;
                _ref_target._magic_shield._freeze_barrier = false;
                // カウンターに成功
                BattleWork.counter_success_flag = true;
                _dm_skill.write("      魔法盾により、カウンターが発動!!  直後に反撃技がきます");

                // カウンターが起動した時、攻撃側の属性を記録
                _attack_attr = _skill._attr;
                _dm_skill.write("      攻撃側 : "
                                         + (_attack_attr._slash ? "_斬" : "xxx")
                                + " " + (_attack_attr._beat ? "_打" : "xxx")
                                + " " + (_attack_attr._thrust ? "_突" : "xxx")
                                + " " + (_attack_attr._shoot ? "_射" : "xxx")
                                + " " + (_attack_attr._heat ? "_炎" : "xxx")
                                + " " + (_attack_attr._cold ? "_氷" : "xxx")
                                + " " + (_attack_attr._thunder ? "_雷" : "xxx")
                                + " " + (_attack_attr._magic ? "_状" : "xxx"));
                // The target's defense against this attack is stored in BattleWork. When the
                // counter skill later runs through before_damage_calc, that stored value replaces
                // the defense of the original attacker.
                _ref_target._defense_manager.defense_calc(_attack_attr, _dm_skill);
                BattleWork.magic_shield_reference_defence = _ref_target._defense_manager.defense;
                _dm_skill.write("      魔法盾カウンターの防御参照値 : " + BattleWork.magic_shield_reference_defence);
                _dm_skill.write("      を記録しました。 ");
                _dm_skill.push_indent();

                // 魔法盾カウンターの技を構築
                BattleSkillObject skill = new BattleSkillObject();
                // The counter skill is built from the player or enemy table depending on which
                // side the shield owner is on.
                if ( _ref_target._player_flag ) {
                    skill.setup(DataTable.skill_player_table[shield_skill_id]);
                }
                else {
                    skill.setup(DataTable.skill_enemy_table[shield_skill_id]);
                }
                _ref_target.notice_interrupt_skill();
                // プレイヤーの魔法盾反撃は、ターン回数を消費しない
                if (! _ref_target._player_flag) {
                    // Enemy counter shields remove the enemy's reserved action and restore its
                    // turn count before the counter is queued.
                    GameCore.m_battle._internal_calc.delete_skill_by_enemy_m_counter(_ref_target); // 行動予約の削除及びターン数を戻す
                }
                // The counter is queued with the shield owner acting against the original
                // attacker.
                GameCore.m_battle.interrupt_by_magic_shield(_ref_target, _ref_acter, shield_skill_id, skill);
                _ref_target._m_shield_counter_flag = true;
                if (_ref_target._player_flag) {
                    // A player counterer is set to exactly one action, while an enemy gains one
                    // more action. Both are marked as not finished so the queued counter can run.
                    _ref_target._act_able_num = 1;
                    _ref_target._act_end_flag = false;
                } else {
                    _ref_target._act_able_num++;
                    _ref_target._act_end_flag = false;
                    if (self_burning_check) { // セルフバーニングだった場合、回復地相を削除
                        // An enemy whose counter came from the burning shield also loses its
                        // healing terrain.
                        _ref_target._heal_chisou.heal_chisou_delete();
                    }
                }
            } else {
                _dm_skill.write("       魔法盾のカウンターは、発動しなかった...");
                _dm_skill.push_indent();
            }
        }

        /// <summary>
        /// 盾 による 防御 計算
        /// </summary>
        private void shield_guard_calc()
        {
            // Units without a shield skip the whole check, and _shield_value stays 0.
            if (! _ref_target._defense_manager._shield_have_flag) {
                return;
            }
            // 特定ルーチンの技は盾判定をしない
            if (_skill._routine == 24 || _skill._routine == 27 || _skill._routine == 28) {
                return;
            }
            // A skill that allows a full shield contributes 2 and one that allows a half shield
            // contributes 1. Only the full flag gives 2, and a skill with both flags gives 3.
            _shield_value = (_skill._shield_dodge_one_flag ? 2 : 0) + (_skill._shield_dodge_half_flag ? 1 : 0);
            _dm_skill.push_indent();
            _dm_skill.write("     盾 判定");
            _dm_skill.push_indent();
            if ( _skill._shield_dodge_one_flag ) { 
                _dm_skill.write("       技の 盾発動倍率 : x 1");
            }
            else if ( _skill._shield_dodge_half_flag ) { 
                _dm_skill.write("       技の 盾発動倍率 : x 0.5");
            }
            else {
                _dm_skill.write("       この技は、盾を使えません");
                // A skill with neither flag cannot be blocked, so the check ends after the log
                // line.
                return;
            }

            // 被弾者が、盾防御できない状態をチェック falseなら、盾を使えない状態
            if ( ! _ref_target.can_shield_guard() ) { 
                _dm_skill.write("       " + _ref_target.get_own_name() + " は、盾が使えない状態です。");
                return;
            }
            // Skills with more than one hit are judged per hit in a separate routine.
            if (_skill._hit_num > 1) { // 多段ヒットの場合
                multi_hit_skills_shield_calc();
                return;
            }

            bool damege_skill_flag = false;
            // Actors with unit id 9 or 19 take the damage-skill flag from the formation table.
            // Other actors use the player or enemy table for their side.
            if (_ref_acter._unit_id == 9 || _ref_acter._unit_id == 19) { // 陣形技
                damege_skill_flag = DataTable.skill_formation_data_table[_skill_id].is_damage_skill();
            }
            else if (_ref_acter._player_flag) { // プレイヤーの技なら
                damege_skill_flag = DataTable.skill_player_table[_skill_id].is_damage_skill();
            }
            else { // 敵の技なら
                damege_skill_flag = DataTable.skill_enemy_table[_skill_id].is_damage_skill();
            }
            // The guard judge also considers the critical flag and whether the target is
            // defending, including defending through the formation.
            _ref_target._defense_manager._shield.guard_judge(_ref_target._defense_manager._critical_flag,
                                                             _ref_target._defense_flag || _ref_target._defense_by_form_flag,
                                                             _shield_value,
                                                             _attack_attr,
                                                             damege_skill_flag);
            if ( ! _ref_target._defense_manager._shield._active_flag ) { 
                return; 
            }
            // The result records which unit's shield fired. hit_calc later keeps going after a
            // full miss when this value is not -1.
            _act_result._shield = _ref_target._unit_id;
            // 盾の種類がガーダーの場合
            if (_ref_target._defense_manager._shield._guarder_flag) { 
                // A guarder shield blocks the whole attack and stops the loop. Other shield types
                // only mark the result here and let the later steps continue.
                _dm_skill.write("      ガーダーなので、攻撃を無効化しました!!");
                 _act_result._avoid = AvoidType.GUARDER;
                 _act_result.resister_invalid();
                 is_continue = false;
            }
        }
        /// <summary>
        /// 盾 による 防御 計算 ※ 多段ヒット用
        /// </summary>
        private void multi_hit_skills_shield_calc()
        {
            bool damege_skill_flag = false;
            if (_ref_acter._unit_id == 9 || _ref_acter._unit_id == 19) { // 陣形技
                damege_skill_flag = DataTable.skill_formation_data_table[_skill_id].is_damage_skill();
            }
            else if (_ref_acter._player_flag) { // プレイヤーの技なら
                damege_skill_flag = DataTable.skill_player_table[_skill_id].is_damage_skill();
            }
            else { // 敵の技なら
                damege_skill_flag = DataTable.skill_enemy_table[_skill_id].is_damage_skill();
            }
            // The last argument is fixed to false here. _active_num returns how many of the hits
            // were blocked.
            _ref_target._defense_manager._shield.multi_hit_guard_judge(_ref_target._defense_manager._critical_flag,
                                                                       _ref_target._defense_flag || _ref_target._defense_by_form_flag,
                                                                       _shield_value,
                                                                       _attack_attr,
                                                                       damege_skill_flag,
                                                                       _skill._hit_num,
                                                                       false);
            if ( _ref_target._defense_manager._shield._active_num == 0 ) {
                return;
            }
            _act_result._shield = _ref_target._unit_id;
            // 盾の種類がガーダーの場合
            if (_ref_target._defense_manager._shield._guarder_flag) {
                // Guarder blocks are taken off the skill object's own hit count, so the later
                // damage formulas use the smaller count. For example, 3 hits with 2 blocked leave
                // 1. Only when no hits remain is the attack invalidated.
                _skill._hit_num -= _ref_target._defense_manager._shield._active_num;
                if (_skill._hit_num == 0) {
                    _dm_skill.write("      ガーダーなので、攻撃を無効化しました!!");
                     _act_result._avoid = AvoidType.GUARDER;
                     _act_result.resister_invalid();
                     is_continue = false;
                }
            }
        }

        /// <summary>
        /// シャドウサーバントによる 庇い処理
        /// </summary>
        private void surpport_effect_calc()
        {
            // 陣形技なら シャドウサーバントを発動しない
            if (_skill._formation_skill_flag) {
                // Formation skills ignore the shadow servant.
                _dm_skill.write("      陣形技なのでシャドウサーバントの判定を行いません。");
                _dm_skill.push_indent();
                return;
            }
            // シャドウサーバントの庇い処理
            if (_attack_attr.is_physical() && _ref_target._surpport_effect.shadow_servant) {
                _dm_skill.write("      シャドウサーバントが、攻撃をかばった!!");
                _dm_skill.write("      シャドウサーバントは、消滅してしまった...");
                _act_result._avoid = AvoidType.SHADOW_SERVANT;
                _ref_target._surpport_effect.shadow_servant = false;
                _act_result.resister_invalid();
                is_continue = false;
            }
        }
        /// <summary>
        /// 強制的に 実行終了 させます
        /// </summary>
        private void done() { is_continue = false; }
        /// <summary>
        /// 見切り 成功時
        /// </summary>
        private void mikiri_success()
        {
            _dm_skill.write("      見切り成功!!  技を回避しました。");
            
            // Avoiding by sight runs the mastery calculation for the sight skill, using the
            // actor's WP cost for that skill id and the actor's mastery flag.
            GokuiCalc gc = new GokuiCalc();
            gc.exec(_skill._mikiri_skill_id, _ref_acter.use_wp_calc(_skill._mikiri_skill_id),
                                             _ref_acter._gokui_well_flag);
            _ref_target.notice_mikiri();
            // The attack is marked as nullified rather than missed, and the loop stops.
            _act_result.resister_invalid();
            is_continue = false;
        }
        /// <summary>
        /// 陽動作戦スタン処理
        /// </summary>
        private void youdou_stun()
        {
            // フラグ判定
            if ( ! BattleWork.commander_youdou_flag) { return; }
            // 行動者が、プレイヤーじゃない場合は、発動しない
            if ( ! _ref_acter._player_flag) { return; }
            // 技が当たっていない場合 発動しない
            if ( _act_result._miss ) { return; }
            // 無効化された場合、発動しない
            if ( _act_result._invalid_flag ) { return; }
            // プレイヤー以外の技では、発動しない
            if ( _skill._player_or_enemy_or_form != 0 ) { return; }
            // 指定IDの場合、発動しない
            int[] no_list = { 11, 12, 13, 60, 85, 86, 89, 93, 107, 127, 150, 153 };
            // The list is compared against the skill id plus one, so it holds 1-based ids. For
            // example, skill id 10 matches the entry 11.
            if ( System.Linq.Enumerable.Contains<int>(no_list, _skill_id + 1) ) { return; }
            // Skill ids of 170 and above are excluded except 177 and 184.
            if ( _skill_id >= 170 && _skill_id != 177 && _skill_id != 184 ) { return; }
            
            // The success chance is 50 plus the actor's lead over the target in dexterity and in
            // charm. For example, dexterity 30 against 25 and charm 20 against 25 gives 50 + 5 - 5
            // = 50.
            int param = 50 + (_ref_acter.dexterity - _ref_target.dexterity)
                           + (_ref_acter.fascination - _ref_target.fascination);
            int rand_num = Sys.Rand(0,100);
            _dm_skill.push_indent();
            // The monitor colour is saved and reset so this block is logged in the default colour,
            // then restored at the end.
            _dm_skill.save_color();
            _dm_skill.color_reset();
            _dm_skill.write("       陽動作戦 スタン判定  : ");
            _dm_skill.write("       成功率   : " + param + " ％");
            _dm_skill.write("       判定値   : " + rand_num);
            if (param > rand_num) { 
                // The earlier stun state is kept so a failed stun is only reported when the target
                // was not stunned before and still is not stunned after got_stun.
                bool have_flag = _ref_target._stun_flag;
                _dm_skill.write("       スタン発動");
                _ref_target.got_stun();
                if ( ! have_flag && ! _ref_target._stun_flag ) {
                    _dm_skill.write("      ...したが、無効化された");
                }
            }
            else { 
                _dm_skill.write("       ミス...");
            }
            _dm_skill.push_indent();
            _dm_skill.load_color();
        }

        /// <summary>
        /// 被弾者の反撃可否 及び 行動 処理
        /// </summary>
        private void counter_calc()
        {
            // A target that cannot counter gets no counter and no learning check.
            if ( ! _ref_target.can_counter() ) { 
                _dm_skill.write("      被弾者がカウンターできる状態にない...");
                return;
            }
            // A hidden actor cannot be countered at all.
            if ( _ref_acter._surpport_effect.hide) {
                _dm_skill.write("      行動者が透明なので、カウンターできない!");
                return;
            }

            // カウンターを構えている時
            if ( _ref_target._counter_or_parry_flag ) {
                // A readied formation counter is tried first. The global counter_success_flag may
                // already be set by it, by a counter shield or by the magic wall, and any of these
                // skips the normal counter.
                multi_counter_hirameki();
                if ( BattleWork.counter_success_flag ) { 
                    return;
                }
                // A readied counter is resolved here, and the learning checks below are never
                // reached.
                calc_counter_skill();
                return;
            }
            // 以下、構えていない場合の閃き判定
            gebakujin_hirameki();
            // プレイヤー専用の閃き処理
            if ( ! _ref_target._player_flag) { return; }  
            // Counters are only learned from enemy attacks on players, so player-on-player actions
            // return here.
            if ( _ref_target._player_flag && _ref_acter._player_flag) { return; }
            // 攻撃対象者が行動済みなら閃きません
            if (_ref_target._act_end_flag) {
                // A target that has already acted this turn cannot learn a counter.
                _dm_hirameki.write("     " + _ref_target.get_own_name() + "は、行動済み なので カウンターを閃けない");
                return;
            }
            // 技欄が空いてないと閃けない
            if ( ! _ref_target._skill_equip.has_null() ) {
                // Learning needs an empty skill slot.
                _dm_hirameki.write("     " + _ref_target.get_own_name() + "は、技欄に空きがない ので カウンターを閃けない");
                return;
            }
            // 閃き処理
            counter_hirameki();
        }
        /// <summary>
        /// 反撃技選出・反撃技カウンター判定
        /// </summary>
        private void calc_counter_skill()
        {
            // The counter used is the one the target has readied, not one chosen here.
            BattleSkillObject counter_skill = _ref_target._counter_skill;
            // サラコマンダー 再現
            if ( BattleWork.sarah_commander_flag ) {
                // While the BattleWork flag is set, readied counters with routine 5 or 11 are
                // refused. Formation counters are handled before this point.
                if ( counter_skill._routine == 5 || counter_skill._routine == 11 ) {
                    _dm_skill.write("      サラコマンダー再現のため、通常カウンターは使えません!");
                    _dm_skill.write("      ※ 陣形技カウンターは可能");
                    return;
                }
            }
            // Counter types 0, 1 and 3 need the attack to be counterable and type 2 needs it to be
            // dodgeable. Other types skip both checks.
            switch(counter_skill._effect_value) {
            case 0: case 1: case 3:
                // カウンター検査
                if ( ! _skill._counter_can_flag) {
                    _dm_skill.write("      この技は、カウンターできない!");
                    return;
                }
                break;
            case 2:
                // 回避検査
                if ( ! _skill._dodge_can_flag) {
                    _dm_skill.write("      この技は、回避できない!");
                    return;
                }
                break;
            }

            // The attacker's attack speed is used. It is halved when the target is using skill
            // 153, or skill 48 if the target is a player. For example, 41 becomes 20.
            int speed = _ref_acter.attack_speed;
            // カウンター or 無刀取り 補正
            if ( _ref_target._use_skill_id == 153 || (_ref_target._player_flag && _ref_target._use_skill_id == 48) )  {
                _dm_skill.write("       カウンター or 無刀取りなので 相手の素早さを半分で計算します");
                speed /= 2;
            }
            // The counter chance comes from the counter skill's hit correction, the target's level
            // for that skill, the target's speed, the weight of its current weapon page and the
            // attacker's possibly halved speed.
            int param = _counter_judge.basic(counter_skill._hit_correction,
                                             _ref_target.get_use_skill_level(counter_skill._usable_skill_Lv_id),
                                             _ref_target.attack_speed,
                                             _ref_target._weapon_manager.get_weapon_weight(_ref_target._cursorPage),
                                             speed);
            _dm_skill.write("      カウンター or 回避判定 : ");
            _dm_skill.write("       成功率   : " + param + " ％");
            int rand_num = Sys.Rand(0,100);
            _dm_skill.write("       判定値   : " + rand_num);
            // Success needs the chance to be greater than the roll. On success, the target's
            // current skill id becomes the counter id.
            if (param > rand_num) { /*成功*/
                _counter_skill_id = _ref_target._use_skill_id;
                _counter_skill = _ref_target._counter_skill;
                counter_success();
                _dm_skill.write("       カウンター or 回避成功!!");
                _dm_skill.push_indent();
            }
            else { /*失敗*/
                _dm_skill.write("       カウンター or 回避失敗...");
                _dm_skill.push_indent();
                // 陣形技の場合 5人目のパラメータを使う
                if ( _ref_target._counter_skill._formation_skill_flag ) {
                    _dm_skill.write("       シャール効果が発動しました。");
                    _dm_skill.write("       この攻撃には、5人目のプレイヤーのパラメータが扱われます");
                    _charl_effect_active_flag = true;
                    BattleUnit charl = GameCore.m_battle._unit_all[4];
                    _skill_lv = charl.get_use_skill_level(_skill_lv_id);
                    _c_value = charl.get_use_execution_level_id(_exec_level_id);
                }
            }
        }
        /// <summary>
        /// 反撃技の閃き処理
        /// </summary>
        private void counter_hirameki()
        {
            // 閃いたかどうか・・・
            if (_ref_target._counter_hirameki_flag) { return; }

            // Learning candidates come from the derivation table for the target's current skill. A
            // null entry means no counter can be learned from it.
            skill_hirameki_hasei_data sh = DataTable.search_hirameki_hasei(_ref_target._use_skill_id);
            if (sh == null) {
                _dm_hirameki.write("     この技は、反撃を閃けない技です。"); return;
            }

            // The learning type is 1-based. It indexes the aptitude array as type minus one.
            int hirameki_level = _ref_target._hirameki_Lv;
            _dm_hirameki.set_font_col(Color.yellow);
            _dm_hirameki.write("     被弾者の閃きタイプ " + hirameki_level);
            _dm_hirameki.set_font_col(Color.white);

            int skill_id;
            skill_hirameki_data data;
            // The table is scanned in order, at most 20 entries, and an id of -1 ends the list
            // early. The first candidate that succeeds is learned and stops the scan.
            for (int j = 0; j < 20; j++) {
                data = sh._skill_hirameki_data[j];
                skill_id = data._id;
                
                // 終端
                if ( skill_id == -1 ) { return; }

                // 検査
                if ( GameCore.m_partyWork.has_gokui(skill_id) ) { continue; }
                // Candidates that are already mastered or already equipped are skipped.
                if ( _ref_target._skill_equip.find(skill_id) ) { continue; }

                skill_player sp = DataTable.skill_player_table[skill_id];
                // Only counter skills qualify, plus 152, which is always considered.
                if ( ! sp._counter_skill_flag && skill_id != 152) { continue; }  // 無刀取り以外で、カウンターでない場合 スキップ
                if ( skill_id == 152 ) { // 無刀取り
                    // Skill 152 also requires the attack to be counterable.
                    if ( ! _skill._counter_can_flag) { continue; }   // 攻撃技が 反撃判定なしの場合 スキップ
                }
                else { // 通常
                    // Other counters with effect 0 or 1 need a counterable attack, and those with
                    // effect 2 or more need a dodgeable one.
                    if ( sp._effect_value <= 1 && ! _skill._counter_can_flag) { continue; }  // カウンターだが、攻撃技が 反撃判定なしの場合 スキップ
                    if ( sp._effect_value >= 2 && ! _skill._dodge_can_flag) { continue; }    // 回避だが、攻撃技が 回避判定なしの場合 スキップ
                }
                _dm_hirameki.write("     判定技 : " + BattleSkillDataTable.BattleSkillTable[skill_id]._skillName);
                // Aptitude for this candidate depends on the target's learning type.
                bool tekisei = DataTable.skill_hirameki_type_data_table[skill_id]._type[hirameki_level - 1];
                _dm_hirameki.write("      適正 : " + ((tekisei) ? "あり" : "なし"));
                HiramekiCalc hc = new HiramekiCalc();
                // The chance also depends on the entry's difficulty and on the attacker's learning
                // level.
                bool flag = hc.calc_hirameki(tekisei, 
                                             _ref_target._use_wp_reduce_flag | _ref_target.max_jp == 0, // 技使用可能量が 0 の時は、強制的に 閃き
                                             data._difficulty,
                                             _ref_acter._hirameki_Lv);
                // A learned counter is equipped, set as the target's readied counter, marked as
                // learned this battle, and fired at once through counter_success.
                if ( flag ) {
                    _dm_hirameki.push_indent();
                    _dm_hirameki.write("     " + BattleSkillDataTable.BattleSkillTable[skill_id]._skillName + "を、閃いた!!");
                    BattleWork.hirameki_count++;
                    _ref_target._skill_equip.lean(skill_id);
                    BattleSkillObject skill = new BattleSkillObject();
                    skill.setup (DataTable.skill_player_table[skill_id]);
                    _counter_skill_id = skill_id;
                    _counter_skill = skill;
                    _ref_target._counter_skill = skill;
                    _ref_target._counter_hirameki_flag = true;
                    counter_success();
                    if (skill_id == 152) {
                        // For 152, counter_success has just invalidated the result, and these two
                        // lines turn it back into a hit that is not invalidated.
                        _act_result._hit_flag = true;
                        _act_result._invalid_flag = false;
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// 陣形技カウンターの閃き処理
        /// </summary>
        private void multi_counter_hirameki()
        {
            // Only with the commander counter flag set, for an enemy attacker against a player
            // target whose readied counter is a formation skill, with commander skill 17 selected,
            // no decided action of animation type -1, and tactic 19 not yet learned.
            if ( ! BattleWork.counter_commander_skill_flag ) { return; }
            if ( _ref_acter._player_flag ) { return; }
            if ( ! _ref_target._player_flag ) { return; }
            if ( _ref_target._counter_skill == null ) { return; }
            if ( ! _ref_target._counter_skill._formation_skill_flag ) { return; }
            if ( BattleWork.selected_commander_skill_id != 17 ) { return; }
            if ( BattleWork.decide_actions.Exists(it => it._animationType == -1) ) { return; }
            bool analyse_flag = true; // 適正あり扱い
            if ( GameCore.m_partyWork._tactics_flag[19] ) { return; }

            DataStruct.Formation.skill_formation_data form_skill;
            bool hirameki_flag;
            form_skill = DataTable.skill_formation_data_table[19];
            // The attack must be counterable, and learning is always treated as having aptitude.
            if ( ! _skill._counter_can_flag ) { return; }
            _dm_hirameki.write("     判定技 : " + MenuListText.GetText(11, 20, -1));
            HiramekiCalc hc = new HiramekiCalc();
            // The difficulty is fixed at 24 for this formation counter.
            hirameki_flag = hc.calc_hirameki(analyse_flag,
                                             _ref_target._use_wp_reduce_flag | _ref_target.max_jp == 0, // 技使用可能量が 0 の時は、強制的に 閃き
                                             24,
                                             _ref_acter._hirameki_Lv);
            if (hirameki_flag) {
                _dm_hirameki.push_indent();
                _dm_hirameki.write("     " + MenuListText.GetText(11, 20, -1) + "を、閃いた!!");
                // Success marks tactic 19 as learned, which blocks any further attempt, and fires
                // the formation counter with id 19.
                GameCore.m_partyWork._tactics_flag[19] = true;
                BattleSkillObject skill = new BattleSkillObject();
                skill.setup(DataTable.skill_formation_data_table[19]);
                _counter_skill_id = 19;
                _counter_skill = skill;
                _ref_target._counter_skill = skill;
                _ref_target._counter_hirameki_flag = true;
                counter_success();
                return;
            }
        }

        /// <summary>
        /// 陣形技 (ID 10) の閃き処理
        /// </summary>
        private void gebakujin_hirameki()
        {
            // Only with the base formation flag set, for an enemy attacker against a player
            // target, no decided action of animation type -1, and tactic 10 not yet learned.
            if ( ! BattleWork.genbu_base_form_skill_flag ) { return; }
            if ( _ref_acter._player_flag ) { return; }
            if ( ! _ref_target._player_flag ) { return; }
            if ( BattleWork.decide_actions.Exists(it => it._animationType == -1) ) { return; }
            bool analyse_flag = true; // 適正あり扱い
            if ( GameCore.m_partyWork._tactics_flag[10] ) { return; }

            DataStruct.Formation.skill_formation_data form_skill;
            bool hirameki_flag;

            form_skill = DataTable.skill_formation_data_table[10];
            // A non-counterable attack cannot teach this formation skill.
            if ( ! _skill._counter_can_flag ) { return; }
            _dm_hirameki.write("     判定技 : " + MenuListText.GetText(11, 11, -1));
            HiramekiCalc hc = new HiramekiCalc();
            // The difficulty is fixed at 15.
            hirameki_flag = hc.calc_hirameki(analyse_flag,
                                             _ref_target._use_wp_reduce_flag | _ref_target.max_jp == 0, // 技使用可能量が 0 の時は、強制的に 閃き
                                             15,
                                             _ref_acter._hirameki_Lv);
            if (hirameki_flag) {
                _dm_hirameki.push_indent();
                _dm_hirameki.write("     " + MenuListText.GetText(11, 11, -1) + "を、閃いた!!");
                // Success marks tactic 10 as learned, makes 10 the selected commander skill and
                // fires it as the counter.
                GameCore.m_partyWork._tactics_flag[10] = true;
                BattleWork.selected_commander_skill_id = 10;
                BattleSkillObject skill = new BattleSkillObject();
                skill.setup(DataTable.skill_formation_data_table[10]);
                _counter_skill_id = 10;
                _counter_skill = skill;
                _ref_target._counter_skill = skill;
                _ref_target._counter_hirameki_flag = true;
                counter_success();
                return;
            }
        }

        /// <summary>
        /// 反撃成功
        /// </summary>
        private void counter_success()
        {
            // The global flag tells counter_calc and other code that a counter already happened.
            // The counter is queued before the attack is invalidated, the loop stops, and the
            // cancel flag makes later exec calls on this instance return early.
            BattleWork.counter_success_flag = true;
            _ref_target.notice_counter();
            counters_act();
            _act_result.resister_invalid();
            is_continue = false;
            _counter_cansel_flag = true;
        }
        /// <summary>
        /// 反撃成功後の行動処理
        /// </summary>
        private void counters_act()
        {
            // The readied counter's effect value chooses the branch. 0, 1 and 2 go straight to
            // queuing; 3 first tries to take the attacker's weapon; 0xFF queues with the target
            // acting on itself and returns; any other value returns without queuing.
            BattleSkillObject counter_skill = _ref_target._counter_skill;

            // 無刀取りに成功した場合、中断表示は出ない
            bool not_display = false;

            switch(counter_skill._effect_value) {
                case 0: case 1: case 2: break;
                case 3: // 無刀取り
                    _dm_skill.write("      無刀取り 武器取得判定 : ");
                    // Weapon-taking first needs a takeable weapon in the attacker's slot, a real
                    // item there (id above -1), and a free slot on the counterer.
                    if ( ! _ref_acter._weapon_manager.can_mutoudori(_use_act_table_id)) { 
                        _dm_skill.write("       無刀取りができない装備 or 技でした...");
                    }
                    else if ( _ref_acter._weapon_manager._weapon[_use_act_table_id]._item_id <= -1 ) {
                        _dm_skill.write("       無刀取りしようにも、武器持っていない...");
                    }
                    else {
                        // get_empty_number is treated as returning 4 when all four slots are full.
                        int new_slot = _ref_target._weapon_manager.get_empty_number(); // 空きを探す
                        if (new_slot == 4) {
                            _dm_skill.write("       無刀取りしようにも、空きがない。");
                        }
                        else {
                            // The success chance comes from the counterer's dexterity and skill
                            // level against the attacker's speed. The attempt fails only when the
                            // chance is below the roll, so a roll equal to the chance succeeds.
                            int per = _counter_judge.got_weapon(_ref_target.dexterity,
                                                      _ref_target.get_use_skill_level(counter_skill._usable_skill_Lv_id),
                                                      _ref_acter.attack_speed);
                            _dm_skill.write("       成功率   : " + per + " ％");
                            int rand_num = Sys.Rand(0,100);
                            _dm_skill.write("       判定値   : " + rand_num);
                            if ( per < rand_num) { // 失敗
                                _dm_skill.write("       無刀取り失敗...");
                            }
                            else { // 成功
                                _dm_skill.write("       無刀取り成功!!");
                                // The attacker's weapon entry is placed in the counterer's free
                                // slot. The cursor is moved there and the animation kind of that
                                // weapon's basic skill is recorded.
                                _ref_target._weapon_manager._weapon[new_slot] = _ref_acter._weapon_manager._weapon[_use_act_table_id];
                                _ref_target._cursor_mutou = new_slot;
                                BattleWork.mutoudori_got_weapons_kind_id = BattleSkillDataTable.BattleSkillTable[_ref_target._weapon_manager.get_basic_skill(new_slot)]._animationNum[0];
                                _dm_skill.write("       " + DataTable.item_name_table[_ref_target._weapon_manager._weapon[new_slot]._item_id] + "を、奪った!!");
                                // The attacker is told its weapon slot was taken. A successful
                                // take also suppresses the interruption display.
                                _ref_acter._weapon_manager.notice_steel_weapon(_use_act_table_id);
                                not_display = true;
                             }
                        }
                    }
                    break;
                case 0xFF:
                    _ref_target.notice_interrupt_skill();
                    GameCore.m_battle.interrupt_by_counter(_ref_target, _ref_target, _counter_skill_id, _counter_skill);
                    _ref_target._act_end_flag = false;
                    return;
                default: return;
            }
            // Every path that reaches here queues a follow-up action, so the counterer is told its
            // own skill was interrupted first.
            _ref_target.notice_interrupt_skill();
            if ( _counter_skill._formation_skill_flag ) {
                /* 陣形技の場合 本来の技をカウンター側で使う(武器検査も必要) */
                BattleWork.counter_commander_skill_flag = true;
                // The charl formation counter picks the counterer's best weapon and basic skill.
                // It queues that skill as a counter that cannot itself be countered. If the
                // counter was just learned, the skill gets additional effect 2 or 1 depending on
                // the base formation flag.
                if ( _counter_skill._effect_value == 0 ) { // シャール
                    int basic_skill_id = this.calc_form_counter_use_skill();
                    BattleSkillObject basic_skill = new BattleSkillObject();
                    // カウンター使用時の特別処理
                    _ref_target._join_form_skill_flag = false;
                    _ref_target._act_end_flag = false;
                    _ref_target._act_able_num++;

                    basic_skill.setup(DataTable.skill_player_table[basic_skill_id]);
                    basic_skill._counter_skill_flag = true;
                    basic_skill._counter_can_flag = false;
                    if ( _ref_target._counter_hirameki_flag ) {
                        basic_skill._add_eff = BattleWork.genbu_base_form_skill_flag ? 2 : 1;
                    }
                    GameCore.m_battle.interrupt_by_counter2(_ref_target, _ref_acter, basic_skill_id, basic_skill);
                }
                else if ( _counter_skill._effect_value == 2 ) { // ダブルカウンター
                    // The double counter only needs the weapon choice. It queues the formation
                    // skill under id 17.
                    this.calc_form_counter_use_skill(); // 武器選択のみ
                    _ref_target._join_form_skill_flag = false;
                    _ref_target._act_end_flag = false;
                    _ref_target._act_able_num++;
                    GameCore.m_battle.interrupt_by_counter2(_ref_target, _ref_acter, 17, _counter_skill);
                }
            }
            else { /* 通常技 */
                // Counter type 3 is queued as a weapon-taking action and is told whether to hide
                // the interruption display.
                if ( _counter_skill._effect_value == 3 ) { // 無刀取り 専用
                    GameCore.m_battle.interrupt_by_mutoudori(_ref_target, _ref_acter, _counter_skill_id, _counter_skill, not_display);
                }
                else {
                    GameCore.m_battle.interrupt_by_counter(_ref_target, _ref_acter, _counter_skill_id, _counter_skill);
                }
            }
            // The extra action slot and the not-finished flag let the queued counter run.
            _ref_target._act_able_num++;
            _ref_target._act_end_flag = false; // 行動可能にしておかないと追加された行動が終わらない
        }

        /// <summary>
        /// シャールカウンター使用時、陣形技の武器選び等
        /// </summary>
        private int calc_form_counter_use_skill()
        {   // 注) 物理系 専用なので、それ以外には使えない
            // This tries each of the counterer's four weapon slots that its readied formation
            // counter can use. For each slot it estimates the damage of the slot's basic attack
            // and keeps the strictly best one, so the first slot wins ties. It returns that basic
            // skill id, or 0 if no estimate beats 0.
            _dm_skill.push_indent();
            _dm_skill.write("    陣形技カウンター 武器選出");
            _dm_skill.push_indent();
            int ret_skill_id = 0; // 返却用 ※ 選ばれた武器の基本技を返却する
            BattleSkillObject counter_skill = _ref_target._counter_skill;
            damage_calc dc = new damage_calc(); // 算出用のダメージ計算機
            BattleSkillObject basic_skill = new BattleSkillObject(); // 確認用の技実態を調べる為のもの
            int power, power2, another_num, another_page, cal;
            int best_power = 0;
            int best_page = 0;
            int best_weapon = 0;
            int best_basic_skill_id = -1;
            attack_attribute attack_attr = new attack_attribute();
            // These trackers only record the winning slot; only the skill id, its level index and
            // the cursor page affect anything afterwards.
            best_page = -1;
            weapon_manager wm = _ref_target._weapon_manager;
            for (int i = 0; i < 4; i++) {
                power2 = wm.get_weapon_item_id(i);
                // 装備が入っているかどうか
                if ( PrivaRia.Math.is_out(power2, 0, 255) ) {
                    _dm_skill.write("    武器装備欄 " + i + "番目 : - - 装備なし - -");
                }
                else {
                    _dm_skill.write("    武器装備欄 " + i + "番目 : " + DataTable.item_name_table[power2]);
                }
                // _weapon_power is overwritten for each slot so that before_damage_calc below
                // turns that slot's power into _atk_per_def.
                _weapon_power = wm.get_weapon_power(i);
                // 陣形技に関係がない装備の場合、何もしない
                if ( ! wm.can_use_weapon_by_form_skill(_ref_target._counter_skill, i) ) {
                    _dm_skill.write("    この武器は、使用できません。");
                    _dm_skill.push_indent();
                    continue;
                }

                // The item id is turned into the id of its basic attack skill, 0 being wrestling.
                power2 = TinyMethods.get_basic_attack_skill_id(power2);
                // データ参照
                if ( _ref_target._player_flag ) {
                    basic_skill.setup (DataTable.skill_player_table[power2]);
                }
                else {
                    basic_skill.setup (DataTable.skill_enemy_table[power2]);
                }
                // The working skill's attributes are overwritten with this basic skill's
                // attributes so that the defense is calculated for the right attack type. After
                // the loop they hold the last usable slot's values.
                _skill._attr.set_up(basic_skill._attr); // 陣形技用に 攻撃属性を上書き
                switch(power2) {
                    // Basic skills 5 and 7 use dexterity, and every other id uses strength. The
                    // shared BattleWork reference value is left at the last slot's stat.
                    case 1: case 2: case 3: case 4: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                    case 5: case 7: BattleWork.bunshin_reference_value = _ref_target.dexterity; break;
                    case 0: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                    default: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                }
                // --- 仮ダメージ算出 ---
                another_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
                before_damage_calc();
                // Wrestling uses agility in its formula, while weapons use the attack-per-defense
                // value.
                if (power2 == 0) { // 格闘技
                    another_num = dc.calc_wrestle_basic(basic_skill._effect_value,
                                            basic_skill._hit_num,
                                            basic_skill._skill_grow,
                                            _ref_target.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                            BattleWork.bunshin_reference_value,
                                            another_page,
                                            _ref_target.agility);
                }
                else {
                    another_num = dc.calc_weapon_basic(basic_skill._effect_value,
                                                   basic_skill._hit_num,
                                                   basic_skill._skill_grow,
                                                   _ref_target.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                                   BattleWork.bunshin_reference_value,
                                                   another_page,
                                                   _atk_per_def);
                }
                cal = _ref_target.get_use_skill_level(basic_skill._usable_skill_Lv_id);
                // A random bonus is added from 1 up to level × 3 + 1 as given to Sys.Rand, and
                // nothing is added at level 0. For example, level 4 passes Rand(1, 13).
                another_num += (cal == 0) ? 0 : Sys.Rand(1, cal * 3 + 1);
                _dm_skill.write("    仮ダメージ : " + another_num);
                if (another_num > best_power) {
                    best_power = another_num;
                    best_weapon = wm.get_weapon_kind_id(i);
                    attack_attr.set_up(basic_skill._attr);
                    ret_skill_id = power2;
                    best_basic_skill_id = basic_skill._usable_skill_Lv_id;
                    // The counterer's cursor page follows the best slot, so the queued basic skill
                    // uses that weapon.
                    _ref_target._cursorPage = i;
                }
                _dm_skill.push_indent();                
                // --------------------------
            }
            // The winning skill's level index is registered as used. It stays -1 if no slot won.
            _ref_target.register_act(best_basic_skill_id);
            return ret_skill_id;
        }
        /// <summary>
        /// 陣形技カウンター用の通常技選出
        /// 技使用処理の外側での計算に使われます
        /// </summary>
        public static int calc_form_counter_use_skill(BattleUnit _ref_target)
        {   // 注) 物理系 専用なので、それ以外には使えない
            // This runs the same best-slot search outside a skill use. Usability is checked
            // against formation skill 10, and the raw weapon power is passed instead of
            // attack-per-defense, so the target's defense is not considered.
            int ret_skill_id = 0; // 返却用 ※ 選ばれた武器の基本技を返却する
            BattleSkillObject counter_skill = _ref_target._counter_skill;
            damage_calc dc = new damage_calc(); // 算出用のダメージ計算機
            BattleSkillObject basic_skill = new BattleSkillObject(); // 確認用の技実態を調べる為のもの
            int power, power2, another_num, another_page, cal;
            int best_power = 0;
            int best_page = 0;
            int best_weapon = 0;
            attack_attribute attack_attr = new attack_attribute();
            best_page = -1;
            weapon_manager wm = _ref_target._weapon_manager;
            for (int i = 0; i < 4; i++) {
                power2 = wm.get_weapon_item_id(i);
                BattleSkillObject sk2 = new BattleSkillObject();
                // A fresh formation-10 skill object is built for each slot only to test whether
                // that slot can be used.
                sk2.setup(DataTable.skill_formation_data_table[10]);
                if ( ! wm.can_use_weapon_by_form_skill(sk2, i) ) {
                    continue;
                }
                power2 = TinyMethods.get_basic_attack_skill_id(power2);
                // データ参照
                if ( _ref_target._player_flag ) {
                    basic_skill.setup (DataTable.skill_player_table[power2]);
                }
                else {
                    basic_skill.setup (DataTable.skill_enemy_table[power2]);
                }
                switch(power2) {
                    // Basic skills 5 and 7 read dexterity, and all others read strength.
                    case 1: case 2: case 3: case 4: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                    case 5: case 7: BattleWork.bunshin_reference_value = _ref_target.dexterity; break;
                    case 0: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                    default: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                }
                // --- 仮ダメージ算出 ---
                another_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
                if (power2 == 0) { // 格闘技
                    another_num = dc.calc_wrestle_basic(basic_skill._effect_value,
                                            basic_skill._hit_num,
                                            basic_skill._skill_grow,
                                            _ref_target.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                            BattleWork.bunshin_reference_value,
                                            another_page,
                                            _ref_target.agility);
                }
                else {
                    another_num = dc.calc_weapon_basic(basic_skill._effect_value,
                                                   basic_skill._hit_num,
                                                   basic_skill._skill_grow,
                                                   _ref_target.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                                   BattleWork.bunshin_reference_value,
                                                   another_page,
                                                   wm.get_weapon_power(i));
                }
                // The level bonus follows the same rule as in the instance version.
                cal = _ref_target.get_use_skill_level(basic_skill._usable_skill_Lv_id);
                another_num += (cal == 0) ? 0 : Sys.Rand(1, cal * 3 + 1);
                // Because best_power starts at 0, an estimate of 0 never wins and the method then
                // returns 0. The winning page is also stored in BattleWork for the follow-up
                // action.
                if (another_num > best_power) {
                    best_power = another_num;
                    best_weapon = wm.get_weapon_kind_id(i);
                    attack_attr.set_up(basic_skill._attr);
                    ret_skill_id = power2;
                    _ref_target._cursorPage = i;
                    BattleWork.form_skill_fail_skill_use_wp_cur_page_id = i;
                }
            }
            return ret_skill_id;
        }
        /// <summary>
        /// 陣形技失敗時の通常技選出
        /// </summary>
        public static int calc_basic_skill_when_form_skill_was_failed(BattleUnit _ref_target)
        {   
        	// The failed skill is read from the BattleWork selection. Id 54 falls back to basic
        	// skill 0 at once.
        	int skill_id_of_failed_form_skill = BattleWork.selected_commander_skill_id;
       		if ( skill_id_of_failed_form_skill == 54 ) { 
        		return 0;
        	}
        	// For spell formations within 48 to 63, the unit uses the basic spell of the colour it
        	// was assigned. If it cannot use that spell, 257 is returned.
        	if ( PrivaRia.Math.is_in(skill_id_of_failed_form_skill, 48, 63) ) { // 術系陣形技の場合、割り当てられた属性の術を使う
	        	spell_id_color color = BattleWork.spell_act_count.decide_spell_act[_ref_target._unit_id];
	        	List<int> sp_skill_id = new List<int>();
	        	switch(color) {
		        	case spell_id_color.SOURYU: sp_skill_id.Add(170); break;
		        	case spell_id_color.SYUCHOU: sp_skill_id.Add(177); break;
		        	case spell_id_color.BYAKKO: sp_skill_id.Add(184); break;
		        	case spell_id_color.GENBU: sp_skill_id.Add(191); break;
		        	case spell_id_color.SUN: sp_skill_id.Add(198); break;
		        	case spell_id_color.MOON: sp_skill_id.Add(205); break;
		        	default: break;
	        	}
	        	return (_ref_target.can_use_spell_by_skill_id(sp_skill_id[0])) ? sp_skill_id[0] : 257;
	        }
        	
            // Weapon formations search the four slots like the counter helpers, but usability is
            // tested against the failed formation skill.
            int best_basic_skill_id = 0; // 返却用 ※ 選ばれた武器の基本技を返却する
            BattleSkillObject counter_skill = _ref_target._counter_skill;
            damage_calc dc = new damage_calc(); // 算出用のダメージ計算機
            BattleSkillObject basic_skill = new BattleSkillObject(); // 確認用の技実態を調べる為のもの
            int power, power2, another_num, another_page, cal;
            int best_power = 0;
            int best_page = 0;
            int best_weapon = 0;
            attack_attribute attack_attr = new attack_attribute();
            // Starting from -1, any slot whose estimate is 0 or more can win. The static counter
            // helper, by contrast, needs more than 0.
            best_power = -1;
            weapon_manager wm = _ref_target._weapon_manager;
            for (int i = 0; i < 4; i++) {
                power2 = wm.get_weapon_item_id(i);
                BattleSkillObject sk2 = new BattleSkillObject();
                sk2.setup(DataTable.skill_formation_data_table[skill_id_of_failed_form_skill]);
                if ( ! wm.can_use_weapon_by_form_skill(sk2, i) ) {
                    continue;
                }
                power2 = TinyMethods.get_basic_attack_skill_id(power2);
                // データ参照
                if ( _ref_target._player_flag ) {
                    basic_skill.setup (DataTable.skill_player_table[power2]);
                }
                else {
                    basic_skill.setup (DataTable.skill_enemy_table[power2]);
                }
                // The stat choice matches the other helpers: 5 and 7 read dexterity, everything
                // else strength.
                switch(power2) {
                    case 1: case 2: case 3: case 4: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                    case 5: case 7: BattleWork.bunshin_reference_value = _ref_target.dexterity; break;
                    case 0: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                    default: BattleWork.bunshin_reference_value = _ref_target.strength; break;
                }
                // --- 仮ダメージ算出 ---
                another_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
                if (power2 == 0) { // 格闘技
                    another_num = dc.calc_wrestle_basic(basic_skill._effect_value,
                                            basic_skill._hit_num,
                                            basic_skill._skill_grow,
                                            _ref_target.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                            BattleWork.bunshin_reference_value,
                                            another_page,
                                            _ref_target.agility);
                }
                else {
                    another_num = dc.calc_weapon_basic(basic_skill._effect_value,
                                                   basic_skill._hit_num,
                                                   basic_skill._skill_grow,
                                                   _ref_target.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                                   BattleWork.bunshin_reference_value,
                                                   another_page,
                                                   wm.get_weapon_power(i));
                }
                cal = _ref_target.get_use_skill_level(basic_skill._usable_skill_Lv_id);
                another_num += (cal == 0) ? 0 : Sys.Rand(1, cal * 3 + 1);
                // The first slot with the highest estimate wins, and its page is stored on the
                // unit and in BattleWork.
                if (another_num > best_power) {
                    best_power = another_num;
                    best_weapon = wm.get_weapon_kind_id(i);
                    attack_attr.set_up(basic_skill._attr);
                    best_basic_skill_id = power2;
                    _ref_target._cursorPage = i;
                    BattleWork.form_skill_fail_skill_use_wp_cur_page_id = i;
                }
            }
            return best_basic_skill_id;
        }

        /// <summary>
        /// 計算前の初期化/_damage(最終ダメージ)セットアップ
        /// </summary>
        private void before_damage_calc()
        {
            // 魔法盾カウンターは例外
            if ( _skill_id == 179 || _skill_id == 230 ) {
                // Skills 179 and 230 running routine 23 are the magic-shield counters. They take
                // the defense stored when the shield fired instead of recalculating it.
                if ( _skill._routine == 23 ) {
                    before_damage_calc_at_magic_shield_counter();
                    return;
                }
            }
            // The working attributes are reloaded from the skill, which the formation helpers may
            // have overwritten, before the defense is calculated.
            _attack_attr = _skill._attr;
            _dm_skill.write("      攻撃側 : "
                            + (_attack_attr._slash ? "_斬" : "xxx")
                            + " " + (_attack_attr._beat ? "_打" : "xxx")
                            + " " + (_attack_attr._thrust ? "_突" : "xxx")
                            + " " + (_attack_attr._shoot ? "_射" : "xxx")
                            + " " + (_attack_attr._heat ? "_炎" : "xxx")
                            + " " + (_attack_attr._cold ? "_氷" : "xxx")
                            + " " + (_attack_attr._thunder ? "_雷" : "xxx")
                            + " " + (_attack_attr._magic ? "_状" : "xxx"));
            // defense_calc sets the target's defense for these attributes and logs the details.
            _ref_target._defense_manager.defense_calc(_attack_attr, _dm_skill);
            // カウンターの場合 防御は０に書き換えて計算する
            if (_skill._counter_skill_flag) {
                _dm_skill.write("    カウンターなので防御 0 で計算します。");
                _ref_target._defense_manager._defense = 0;
            }
            // Every damage step that uses _atk_per_def depends on this being computed from the
            // current _weapon_power and the defense just set.
            _atk_per_def = _damage_calc.atk_per_def(_weapon_power, _ref_target.defense);            
        }
        /// <summary>
        /// 魔法盾カウンター時に、計算が一部変わるので、その処理
        /// </summary>
        private void before_damage_calc_at_magic_shield_counter()
        {
            _dm_skill.write("      魔法盾カウンターにより防御 : " + BattleWork.magic_shield_reference_defence);
            _dm_skill.write("      に上書きされました。 ");
            // The stored value replaces the target's defense. The attack-per-defense value then
            // uses the counter user's own weapon power against it.
            _ref_target._defense_manager._defense = BattleWork.magic_shield_reference_defence;
            _atk_per_def = _damage_calc.atk_per_def(_weapon_power, _ref_target.defense);          
        }
        /// <summary>
        /// ダメージ倍率の補正 及び ダメージの適用
        /// </summary>
        private void damage_calc()
        {
            // The shadow servant check runs first. When it absorbs the hit, the loop has been
            // stopped and no multiplier or HP change happens.
            surpport_effect_calc();
            if ( ! is_continue ) {
                return;
            }
            // All multipliers are multiplied into one float starting from 1.0 and applied once at
            // the end.
            _damage_mul = (float)1.0;
            _dm_skill.write("       基本ダメージ　 　  　  　 : " + _damage);
            _dm_skill.push_indent();
            // An armour attribute boost multiplies by 1.25.
            if ( _skill.is_power_up_by_armor(_ref_acter) ) { // 属性強化 【装備】
                _dm_skill.write("       属性強化【装備】　　　　 : x 1.25 ");
                _damage_mul *= (float)(1.25);
                _dm_skill.push_indent();
            }
            // The actor's archfiend shield boosts skills with execution level index 9 or more by
            // 1.5.
            if ( _ref_acter._magic_shield.maou_no_tate && _skill._usable_execution_level_id >= 9 ) {
                _dm_skill.write("       属性強化【魔王の盾】 : x 1.5 ");
                _damage_mul *= 1.5f;
                _dm_skill.push_indent();
            }
            // Skills 170 to 211 get 1.25 if either the ground or the sky terrain boosts them. Both
            // matching still gives only one boost.
            if ( PrivaRia.Math.is_in(_skill_id, 170, 211) ) { // 攻撃術のみ
                if ( _skill.is_power_up_by_chisou(BattleWork.current_chisou_chi_id)                                  // 地地相
                    || _skill.is_power_up_by_chisou(BattleWork.current_chisou_ten_id) ) {   // 天地相
                    _dm_skill.write("       属性強化【地相】　　　　 : x 1.25 ");
                    _damage_mul *= (float)(1.25);
                    _dm_skill.push_indent();
                }
            }
            // The formation boost needs the first N players to be alive, N being the formation's
            // party count. A count of 0 never allows it.
            if ( _ref_acter._player_flag ) { // 陣形補正 ※ 陣形の人数分が全員生存している場合のみ
                int player_number = TinyMethods.get_formation_party_number((kind_id_formation_name)GameCore.m_partyWork._formation);
                bool can_use_formation_flag = (player_number == 0) ? false : true;
                BattleUnit[] _unit_unit = GameCore.m_battle._unit_players;
                for(int i = 0; i < player_number; i++) {
                    can_use_formation_flag &= _unit_unit[i].is_live();
                }
                // Skill 53 instead checks the formation's magic correction for exactly 1.25 and
                // does not require the members to be alive.
                if ( _skill_id == 53 ) {
                   if ( _ref_acter._formation._correction._magic_cor == 1.25f ) {
                        _dm_skill.write("       属性強化【陣形】　　　　 : x 1.25 ");
                        _damage_mul *= (float)(1.25);
                        _dm_skill.push_indent();
                    }
                }
                else if ( can_use_formation_flag && _ref_acter._formation.is_power_up(_skill._usable_skill_Lv_id) ) { // 通常時
                    _dm_skill.write("       属性強化【陣形】　　　　 : x 1.25 ");
                    _damage_mul *= (float)(1.25);
                    _dm_skill.push_indent();
                }
            }
            // The commander rate is applied whenever it is not exactly 1.0.
            if ( _ref_acter.zoufukuparsent != 1.0 ) {
                _dm_skill.write("       指揮官強化 ※ 概算 : x " + _ref_acter.zoufukuparsent);
                _damage_mul *= _ref_acter.zoufukuparsent;
                _dm_skill.push_indent();
            }
            // The actor's own shadow servant doubles the damage.
            if ( _ref_acter._surpport_effect.shadow_servant ) {
                _dm_skill.write("       シャドウサーバント    : x 2");
                _damage_mul *= (float)(2.0);
                _dm_skill.push_indent();
            }
            // 魔法壁 (戦闘開始時に設定した属性に合致した場合)
            if ( _ref_target._player_flag) {
                // The magic wall on the target's side cuts damage by its percent when the attack's
                // attributes match. For example, a 30 percent wall gives × 0.7.
                if ( BattleWork.magic_wall_attr_player.is_contain(_attack_attr) ) {
                    float mul = (float)(1.0) - BattleWork.magic_wall_reduce_value_player / 100f;
                    _dm_skill.write("       魔法壁 ※ 概算 : x " + mul);
                    _damage_mul *= mul;
                    _dm_skill.push_indent();
                }
            }
            else {
                if ( BattleWork.magic_wall_attr_enemy.is_contain(_attack_attr) ) {
                    float mul = (float)(1.0) - BattleWork.magic_wall_reduce_value_enemy / 100f;
                    _dm_skill.write("       魔法壁 ※ 概算 : x " + mul);
                    _damage_mul *= mul;
                    _dm_skill.push_indent();
                }
            }
            _dm_skill.push_indent();
            // A defending target, whether by command or by formation, takes half.
            if ( _ref_target._defense_flag || _ref_target._defense_by_form_flag ) { // 防御中
                _dm_skill.write("       防御中　　　　　　　　　 :      x 0.5");
                _damage_mul *= (float)(0.5);
                _dm_skill.push_indent();
            }
            // 銀の手中は、ダメージを結果に入れるのみ
            if ( _silver_hand_flag ) {
                GameCore.m_battle.add_abyss_counter(_hit_cnt);
                _act_result._value = _damage;
                return; // 以下の処理に入らない
            }
            // 倍率が 1.0 以外の時のみ処理 
            if (_damage_mul != 1.0) {
                _dm_skill.write("       最終倍率 ※ 本来小数点でないので概算 : x " + _damage_mul);
                _damage = (int)Mathf.Max(_damage * _damage_mul, 0);
            }
            _damage = Mathf.Clamp(_damage, 0, 9999);
            if ( ! _silver_hand_flag ) {
                GameCore.m_battle.add_abyss_counter(_hit_cnt);
                _dm_skill.write("       最終ダメージ   　　　　　 : " + _damage);
                _dm_skill.set_text("       HP : " + _ref_target.hp.ToString() + " → ");
                // HP is reduced by the clamped value, and the log shows HP before and after.
                _ref_target.hp_damage(_damage);
                _dm_skill.add_text(_ref_target.hp.ToString());
                _dm_skill.write(); // 改行
                // A hit wakes the target unless it was put to sleep by this same skill's
                // additional effect.
                if ( ! _slept_by_add_eff ) { // 追加効果で眠った場合は、起こさない
                    if (_ref_target._sleep_flag) {
                        _ref_target._sleep_flag = false;
                        _ref_target._body_sickness = 0;
                        _dm_skill.write("      " + _ref_target.get_own_name() + " は、攻撃を受けて 目が覚めた!!");
                    }
                    else if (_ref_target._nightmare_flag) {
                        _ref_target._nightmare_flag = false;
                        // Waking from nightmare turns into one of three random statuses: berserk,
                        // charm, or confusion with its rank raised by one up to a maximum of 3.
                        // Spirit sickness takes over the stored nightmare value.
                        switch(Sys.Rand(0, 3)) {
                            case 0: _ref_target._berserker_flag = true; break;
                            case 1: _ref_target._temptation_flag = true; break;
                            case 2: 
                                _ref_target._confusion_flag = true;
                                _ref_target._confusion_lank = Mathf.Min(_ref_target._confusion_lank + 1, 3);
                                break;
                        }
                        _ref_target._spirit_sickness = _ref_target._nightmare_value;
                        _ref_target._nightmare_value = 0;
                        _ref_target._body_sickness = 0;
                        _dm_skill.write("      " + _ref_target.get_own_name() + " は、攻撃を受けて 目が覚めた!!");
                    }
                }
            }
            else {
                GameCore.m_battle.add_abyss_counter(_hit_cnt);
                _act_result._value = _damage;
                if ( ! _slept_by_add_eff ) {
                    if (_ref_target._sleep_flag) {
                        _ref_target._sleep_flag = false;
                        _ref_target._body_sickness = 0;
                        _act_result._bad_status_act = kind_id_bad_status_0.NONE; // 目が覚めたメッセージを出す
                        _dm_skill.write("      " + _ref_target.get_own_name() + " は、攻撃を受けて 目が覚めた!!");
                    }
                    else if (_ref_target._nightmare_flag) {
                        _ref_target._nightmare_flag = false;
                        switch(Sys.Rand(0, 3)) {
                            case 0: _ref_target._berserker_flag = true; break;
                            case 1: _ref_target._temptation_flag = true; break;
                            case 2: 
                                _ref_target._confusion_flag = true;
                                _ref_target._confusion_lank = Mathf.Min(_ref_target._confusion_lank + 1, 3);
                                break;
                        }
                        _ref_target._spirit_sickness = _ref_target._nightmare_value;
                        _ref_target._nightmare_value = 0;
                        _ref_target._body_sickness = 0;
                        _act_result._bad_status_act = kind_id_bad_status_0.NONE; // 目が覚めたメッセージを出す
                        _dm_skill.write("      " + _ref_target.get_own_name() + " は、攻撃を受けて 目が覚めた!!");
                    }
                }
            }
        }
        /// <summary>
        /// 回復量の補正 及び 回復の適用
        /// </summary>
        private void heal_calc()
        {
            // Healing uses _damage as its amount and applies the boosts with integer arithmetic.
            _dm_skill.write("       基本回復量　　　　 　 　 : " + _damage);
            _dm_skill.push_indent();
            // A base of 0 skips both boosts.
            if ( _damage != 0 ) { // 回復量 0 の場合は、補正しない
                if ( _skill.is_power_up_by_armor(_ref_acter) ) { // 属性強化 【装備】
                    _dm_skill.write("       属性強化【装備】　　　　 : x 1.25 ");
                    // Multiplying by 5 and then dividing by 4 gives 1.25 with truncation. For
                    // example, 101 becomes 126.
                    _damage *= 5;
                    _damage /= 4;
                    _dm_skill.push_indent();
                }
                if ( _ref_acter._magic_shield.maou_no_tate && _skill._usable_execution_level_id >= 9 ) {
                    _dm_skill.write("       属性強化【魔王の盾】 : x 1.5 ");
                    // Multiplying by 3 and then dividing by 2 gives 1.5 with truncation. For
                    // example, 101 becomes 151.
                    _damage *= 3;
                    _damage /= 2;
                    _dm_skill.push_indent();
                }
            }
            // A healer with halved healing heals half, truncated, unless the sky terrain id is 7
            // or 8. For example, 51 becomes 25.
            if ( _ref_acter._heal_half_flag 
                && BattleWork.current_chisou_ten_id != 7 
                && BattleWork.current_chisou_ten_id != 8 ) { /* 回復力半減 チェック */
                _dm_skill.write("      行動者が回復力半減状態なので回復量 : x 0.5");
                _damage /= 2;
            }
            // The healer's own shadow servant doubles healing.
            if ( _ref_acter._surpport_effect.shadow_servant ) {
                _dm_skill.write("       シャドウサーバント    : x 2");
                _damage *= 2;
                _dm_skill.push_indent();
            }
            // 最終回復量のクランプ
            _damage = Mathf.Clamp(_damage, 0, 999);
            // The hit count is added to the astral counter, where damage adds to the abyss
            // counter.
            GameCore.m_battle.add_astral_counter(_hit_cnt);
            _dm_skill.write("       最終回復量   　　　　　　 : " + _damage);
            _dm_skill.set_text("       HP : " + _ref_target.hp.ToString() + " → ");
            // The amount is applied as normal healing and the result is marked as a hit.
            _ref_target.hp_heal_normal(_damage);
            _act_result._hit_flag = true; // ミスかどうか
            _dm_skill.add_text(_ref_target.hp.ToString());
            _dm_skill.write(); // 改行
        }
        #endregion
        #region ダメージ関連

        /// <summary>
        /// 陣形技計算
        /// </summary>
        private void damage_weapon_strength_form_skill()
        {
            before_damage_calc();
            // Applies the target's reduction to the preset damage: damage × reduce_persent −
            // reduce_value, truncated. For example, 500 × 0.8 − 20 gives 380.
            _damage = (int)(_damage * _ref_target.reduce_persent - _ref_target.reduce_value);
            this.damage_calc();
        }
        /// <summary>
        /// 腕力物理ダメージ計算
        /// </summary>
        private void damage_weapon_strength()
        {                                
            // 分身用参照値
            before_damage_calc();
            // The reference stat is chosen in this order: a clone attack keeps the value already
            // in BattleWork, a failed formation counter uses the fifth unit's strength, and
            // otherwise the actor's strength is used.
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].strength : _ref_acter.strength;
            // The adjustment is max(stat - 19, 0) / 2. For example, strength 45 gives 13.
            int adjust_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
            // The random level bonus is 0 at level 0, otherwise Rand(1, level × 3 + 1). For
            // example, level 5 passes Rand(1, 16).
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            // A clone attack stores the raw formula plus the bonus directly in the result. It
            // skips the target's reduction, the multipliers, the clamp and the HP change.
            if (_bunshinn_skill_flag) {
                _act_result._value = _damage_calc.calc_weapon_basic(_skill._effect_value,
                                            _skill._hit_num - _miss_num,
                                            _skill._skill_grow,
                                            _c_value,
                                            BattleWork.bunshin_reference_value,
                                            adjust_page,
                                            _atk_per_def) + cal;
                GameCore.m_battle.add_abyss_counter(_hit_cnt);
                return;
            }
            // The hit count is the skill's hits minus misses. For example, 3 hits with 1 miss
            // gives 2. The target's reduction and the bonus are included before damage_calc
            // applies the multipliers.
            _damage = _damage_calc.weapon_basic (_skill._effect_value,
                                                 _skill._hit_num - _miss_num,
                                                 _skill._skill_grow,
                                                 _c_value,
                                                 BattleWork.bunshin_reference_value,
                                                 adjust_page,
                                                 _atk_per_def,
                                                 _ref_target.reduce_persent,
                                                 _ref_target.reduce_value,
                                                 cal);
            this.damage_calc();
        }
        /// <summary>
        /// 器用物理ダメージ計算
        /// </summary>
        private void damage_weapon_dexterity()
        {                                
            // 分身用参照値
            before_damage_calc();
            // The same stat rules apply as for strength attacks, but with dexterity.
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].dexterity : _ref_acter.dexterity;
            int adjust_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            if (_bunshinn_skill_flag) {
                _act_result._value = _damage_calc.calc_weapon_basic(_skill._effect_value,
                                            _skill._hit_num - _miss_num,
                                            _skill._skill_grow,
                                            _c_value,
                                            BattleWork.bunshin_reference_value,
                                            adjust_page,
                                            _atk_per_def) + cal;
                GameCore.m_battle.add_abyss_counter(_hit_cnt);
                return;
            }
            _damage = _damage_calc.weapon_basic (_skill._effect_value,
                                                 _skill._hit_num - _miss_num,
                                                 _skill._skill_grow,
                                                 _c_value,
                                                 BattleWork.bunshin_reference_value,
                                                 adjust_page,
                                                 _atk_per_def,
                                                 _ref_target.reduce_persent,
                                                 _ref_target.reduce_value,
                                                 cal);
            this.damage_calc();
        }
        /// <summary>
        /// 腕力地震ダメージ計算
        /// </summary>
        private void damage_earth_quake()
        {
            // 分身用参照値
            before_damage_calc();
            // The reference stat is strength by the same rules. The earth-quake formula uses raw
            // weapon power and weight instead of attack-per-defense, and it has no hit count.
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].strength : _ref_acter.strength;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            _damage = _damage_calc.earth_quake_skill (_skill._effect_value,
                                             _skill._skill_grow,
                                             _c_value,
                                             BattleWork.bunshin_reference_value,
                                             _weapon_power,
                                             _weapon_weight,
                                             _ref_target.reduce_persent,
                                             _ref_target.reduce_value,
                                             cal);
            this.damage_calc();
        }
        /// <summary>
        /// 体力物理ダメージ計算
        /// </summary>
        private void damage_endure_skill()
        {                                
            // 体力は行動者本人の値を使う
            before_damage_calc();
            // The actor's own endurance is always used, even for clone attacks or a failed
            // formation counter. The actor's current and maximum HP also feed the formula.
            BattleWork.bunshin_reference_value = _ref_acter.endure;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            _damage = _damage_calc.endure_skill(_skill._effect_value,
                                             _skill._hit_correction,
                                             _skill._skill_grow,
                                             _c_value,
                                             _ref_acter.endure,
                                             _ref_acter.max_hp,
                                             _ref_acter.hp,
                                             _ref_target.reduce_persent,
                                             _ref_target.reduce_value,
                                             cal);
            this.damage_calc();
        }
        /// <summary>
        /// HP割合ダメージ計算物理系
        /// </summary>
        private void damage_hp_percentage_damage()
        {                                
            before_damage_calc();
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            // The damage comes from the target's maximum HP and the skill's growth value, not from
            // any actor stat.
            _damage = _damage_calc.hp_percentage_damage (_ref_target.max_hp,
                                                         _skill._skill_grow,
                                                         _ref_target.reduce_persent,
                                                         _ref_target.reduce_value,
                                                         cal);
            this.damage_calc();
        }
        /// <summary>
        /// カウンターダメージ計算
        /// </summary>
        private void damage_counter()
        {
            before_damage_calc();
            // The reference stat is dexterity. The formula takes raw weapon power, and
            // before_damage_calc still runs, so counter skills have already set the target's
            // defense to zero.
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].dexterity : _ref_acter.dexterity;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            _damage = _damage_calc.counter (_skill._skill_grow,
                                            _c_value,
                                            BattleWork.bunshin_reference_value,
                                            _weapon_power,
                                            cal);
            this.damage_calc();
        }
        /// <summary>
        /// 腕力物理+魔法ダメージ計算
        /// </summary>
        private void damage_magic_weapon()
        {
            before_damage_calc();
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].force : _ref_acter.force;
            int adjust_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            // The WP cost is recalculated for this actor and written into the skill object before
            // the formula reads it.
            _skill._use_wp = _ref_acter.use_wp_calc(_skill_id);
            _damage = _damage_calc.magic_weapon (_skill._hit_correction,
                                                 _skill._use_wp,
                                                 _skill._effect_value,
                                                 _skill._hit_num - _miss_num,
                                                 _skill._skill_grow,
                                                 _c_value,
                                                 BattleWork.bunshin_reference_value,
                                                 adjust_page,
                                                 _atk_per_def,
                                                 _ref_target.reduce_persent,
                                                 _ref_target.reduce_value,
                                                 cal);
            this.damage_calc();
        }
        /// <summary>
        /// HP回復計算
        /// </summary>
        private void damage_hp_heal()
        {
            // Healing skips before_damage_calc. It uses the actor's magic power and the target's
            // maximum HP and then goes to heal_calc.
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            _damage = _damage_calc.hp_heal (_skill._skill_grow,
                                            _c_value,
                                            _ref_acter.force,
                                            _ref_target.max_hp,
                                            cal);
            heal_calc();
        }
        /// <summary>
        /// 意志力ダメージ計算
        /// </summary>
        private void damage_will_skill()
        {
            before_damage_calc();
            // The will formula also uses the actor's current and maximum HP, and it uses the
            // skill's hit correction instead of _c_value.
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].will : _ref_acter.will;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            _damage = _damage_calc.will_skill (_skill._hit_correction,
                                               _skill._effect_value,
                                               _skill._skill_grow,
                                               BattleWork.bunshin_reference_value,
                                               _ref_acter.max_hp,
                                               _ref_acter.hp,
                                               _ref_target.reduce_persent,
                                               _ref_target.reduce_value,
                                               cal);
            this.damage_calc();
        }
        /// <summary>
        /// 格闘技ダメージ計算
        /// </summary>
        private void damage_wrestle_basic()
        {
            before_damage_calc();
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].strength : _ref_acter.strength;
            int adjust_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            // Wrestling uses the actor's attack speed where weapons use attack-per-defense.
            _damage = _damage_calc.wrestle_basic (_skill._effect_value,
                                                 _skill._hit_num - _miss_num,
                                                 _skill._skill_grow,
                                                 _c_value,
                                                 BattleWork.bunshin_reference_value,
                                                 adjust_page,
                                                 _ref_acter.attack_speed,
                                                 _ref_target.reduce_persent,
                                                 _ref_target.reduce_value,
                                                 cal);
            // A Boston actor doubles skills 0 and 153. Because && binds before ||, each test pairs
            // the flag with one skill id.
            if (_ref_acter._boston_flag && _skill_id == 0 || _ref_acter._boston_flag && _skill_id == 153 ) { /* ボストンの 通常格闘 or カウンター 時 */
                _dm_skill.push_indent();                
                _dm_skill.write("       ※ ボストンの補正で 2倍になります。 ");
                _dm_skill.push_indent();
                _damage *= 2;
            }
            this.damage_calc();
        }

        /// <summary>
        /// 投技ダメージ計算
        /// </summary>
        private void damage_throw_skill()
        {
            before_damage_calc();
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            // Throw damage uses the target's endurance and the skill level. It has no actor stat.
            _damage = _damage_calc.throw_skill (_skill._effect_value,
                                                 _skill._skill_grow,
                                                 _c_value,
                                                 _ref_target.endure,
                                                 _skill_lv,
                                                 _ref_target.reduce_persent,
                                                 _ref_target.reduce_value,
                                                 cal);
            this.damage_calc();
        }
        /// <summary>
        /// 魔法全般ダメージ計算
        /// </summary>
        private void damage_spell_basic()
        {
            // Skill 53 used by a unit with id below 5 goes to the dexterity-based spell formula
            // instead.
            if ( _skill_id == 53 && _ref_acter._unit_id < 5 ) { // プレイヤーユニット のみ 専用処理を行う
                damage_spell_basic_taima_shinken();
                return;
            }
            before_damage_calc();
            // Spells use magic power by the same clone and fifth-unit rules.
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].force : _ref_acter.force;
            int adjust_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            _damage = _damage_calc.spell_basic (_skill._effect_value,
                                                _skill._skill_grow,
                                                _c_value,
                                                BattleWork.bunshin_reference_value,
                                                adjust_page,
                                                _ref_target.reduce_persent,
                                                _ref_target.reduce_value,
                                                cal);
            // A Boston actor doubles skill 230 before the multipliers.
            if (_ref_acter._boston_flag && _skill_id == 230 ) { /* ボストンの補正 */
                _dm_skill.push_indent();                
                _dm_skill.write("       ※ ボストンの補正で 2倍になります。 ");
                _dm_skill.push_indent();
                _damage *= 2;
            }
            this.damage_calc();
        }
        /// <summary>
        /// ウインドダート専用ダメージ計算
        /// </summary>
        private void damage_windaato()
        {
            before_damage_calc();
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].force : _ref_acter.force;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            // The wind-dart formula also takes the skill's additional-effect value and its level.
            _damage = _damage_calc.windaato (_skill._effect_value,
                                                _skill._skill_grow,
                                                _skill._add_eff,
                                                _skill_lv,
                                                _c_value,
                                                BattleWork.bunshin_reference_value,
                                                _ref_target.reduce_persent,
                                                _ref_target.reduce_value,
                                                cal);
            this.damage_calc();
        }
        /// <summary>
        /// 吸収系専用ダメージ計算
        /// </summary>
        private void damage_suction()
        {
            before_damage_calc();
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].force : _ref_acter.force;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            // The absorb formula uses magic power but has no adjustment term.
            _damage = _damage_calc.suction (_skill._effect_value,
                                                _skill._skill_grow,
                                                _c_value,
                                                BattleWork.bunshin_reference_value,
                                                _ref_target.reduce_persent,
                                                _ref_target.reduce_value,
                                                cal);
            this.damage_calc();
        }
        /// <summary>
        /// アイテムダメージ計算
        /// </summary>
        private void damage_item()
        {
            before_damage_calc();
            // Items scale with the user's magic power instead of a skill level. For example, magic
            // power 25 gives an adjustment of 3 and a bonus of Rand(1, 76).
            int adjust_page = Mathf.Max(_ref_acter.force - 19, 0) / 2;
            int cal = (_ref_acter.force == 0) ? 0 : Sys.Rand(1, _ref_acter.force * 3 + 1);
            _damage = _damage_calc.item (_skill._effect_value,
                                         _skill._skill_grow,
                                         adjust_page,
                                         _ref_acter.max_hp,
                                         _ref_target.reduce_persent,
                                         _ref_target.reduce_value,
                                         cal);
            // Item 12 against a target with that slayer bit set is set straight to 9999 before the
            // multipliers, and the clamp keeps it at no more than 9999.
            if ( _skill_id == 12  // 特定アイテムで
                && ((int)_ref_target._defense_manager._slayer_bit & 1048576) > 0 ) { // 特効だった場合
                _damage = 9999;
            }
            this.damage_calc();
        }
        /// <summary>
        /// ツインスパイクダメージ計算
        /// </summary>
        private void damage_twin_spike()
        {
            // The partner's part is calculated barehanded, so the attack-per-defense value below
            // uses a weapon power of 0.
            _weapon_power = 0; // 素手
            before_damage_calc();
            BattleWork.bunshin_reference_value = _ref_acter.strength;
            int adjust_page = Mathf.Max(_ref_acter.strength - 19, 0) / 2;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            _damage = _damage_calc.weapon_basic (_skill._effect_value,
                                                 _skill._hit_num - _miss_num,
                                                 _skill._skill_grow,
                                                 _c_value,
                                                 _ref_acter.strength,
                                                 adjust_page,
                                                 _atk_per_def,
                                                 _ref_target.reduce_persent,
                                                 _ref_target.reduce_value,
                                                 cal);
            _dm_skill.push_indent();
            _dm_skill.write("       グウェインの攻撃 : " + _damage + "ダメージ");
            // The second attacker is always unit 0, using the weapon in the actor's slot 2.
            BattleUnit ref_player = GameCore.m_battle._unit_all[0]; /* プレイヤーは先頭を参照 */
            int basic_skill_id = TinyMethods.get_basic_attack_skill_id(_ref_acter._weapon_manager._weapon[2]._item_id);
            int level;    // 使用技レベル
            int exec_level;     // 使用術レベル
            adjust_page = Mathf.Max(ref_player.strength - 19, 0) / 2;
            int damage2 = 0;
            // Basic skill ids within 1 to 9 use the weapon formula. Anything else uses basic skill
            // 0 with the wrestling formula.
            if ( PrivaRia.Math.is_in(basic_skill_id, 1, 9) ) { // 武器
                DataStruct.Skill.skill_player basic_skill = DataTable.skill_player_table[basic_skill_id];
                switch(basic_skill_id) {
                    case 1: case 2: case 3: case 4: BattleWork.bunshin_reference_value = ref_player.strength; break;
                    case 5: case 7: BattleWork.bunshin_reference_value = ref_player.dexterity; break;
                    case 0: BattleWork.bunshin_reference_value = ref_player.strength; break;
                    default: BattleWork.bunshin_reference_value = ref_player.strength; break;
                }
                level = ref_player.get_use_skill_level(basic_skill._usable_skill_Lv_id);
                exec_level = ref_player.get_use_execution_level_id(basic_skill._usable_execution_level_id);
                // Attack-per-defense is recalculated from slot 2's power against the target's
                // current defense.
                int atk_per_def = _damage_calc.atk_per_def(_ref_acter._weapon_manager._weapon[2]._power, _ref_target.defense);
                cal = (level == 0) ? 0 : Sys.Rand(1, level * 3 + 1);
                // For basic skills with routine 2, the adjustment uses unit 0's dexterity instead
                // of its strength.
                if (basic_skill._routine == 2) {
                    adjust_page = Mathf.Max(ref_player.dexterity - 19, 0) / 2;
                }
                damage2 = _damage_calc.weapon_basic (basic_skill._effect_value,
                                                     basic_skill._hit_num,
                                                     basic_skill._skill_grow,
                                                     exec_level,
                                                     BattleWork.bunshin_reference_value,
                                                     adjust_page,
                                                     atk_per_def,
                                                     _ref_target.reduce_persent,
                                                     _ref_target.reduce_value,
                                                     cal);
                damage2 = Mathf.Clamp(damage2, 0, 9999);
                _dm_skill.write("       プレイヤーの攻撃 : " + damage2 + "ダメージ");
            }
            else {/* 格闘技 */
                // The wrestling branch uses the adjustment already calculated from unit 0's
                // strength.
                DataStruct.Skill.skill_player basic_skill = DataTable.skill_player_table[0];
                level = ref_player.get_use_skill_level(basic_skill._usable_skill_Lv_id);
                exec_level = ref_player.get_use_execution_level_id(basic_skill._usable_execution_level_id);
                cal = (level == 0) ? 0 : Sys.Rand(1, level * 3 + 1);
                damage2 = _damage_calc.wrestle_basic (basic_skill._effect_value,
                                                     basic_skill._hit_num,
                                                     basic_skill._skill_grow,
                                                     exec_level,
                                                     ref_player.strength,
                                                     adjust_page,
                                                     ref_player.attack_speed,
                                                     _ref_target.reduce_persent,
                                                     _ref_target.reduce_value,
                                                     cal);
                damage2 = Mathf.Clamp(damage2, 0, 9999);
                _dm_skill.write("       プレイヤーの攻撃 : " + damage2 + "ダメージ");
            }
            // プレイヤー分は ２倍補正をかけます
            if ( ref_player.can_move() && ! ref_player._stun_flag ) { 
                _damage += damage2 * 2;
            }
            else {
                _dm_skill.write("       ・・・ですが " + ref_player.get_own_name() + " が、動けないため 攻撃に反映されません");
            }
            _dm_skill.write("       合計基本ダメージ : " + _damage);
            _dm_skill.push_indent();
            this.damage_calc();
        }
        /// <summary>
        /// 魔法全般ダメージ計算 ※ 器用さ参照の専用版
        /// </summary>
        private void damage_spell_basic_taima_shinken()
        {
            before_damage_calc();
            // Same as the normal spell path, but the reference stat is dexterity.
            BattleWork.bunshin_reference_value = _bunshinn_skill_flag ? BattleWork.bunshin_reference_value : _charl_effect_active_flag ? GameCore.m_battle._unit_all[4].dexterity : _ref_acter.dexterity;
            int adjust_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
            int cal = (_skill_lv == 0) ? 0 : Sys.Rand(1, _skill_lv * 3 + 1);
            _damage = _damage_calc.spell_basic (_skill._effect_value,
                                                _skill._skill_grow,
                                                _c_value,
                                                BattleWork.bunshin_reference_value,
                                                adjust_page,
                                                _ref_target.reduce_persent,
                                                _ref_target.reduce_value,
                                                cal);
            this.damage_calc();
        }
        #endregion
        #region 陣形技ダメージ用の処理
        /// <summary>
        /// 陣形用 物理ダメージ計算
        /// </summary>
        private void damage_form_physic_skill()
        {
            // For each member in the commander's action list, this finds the weapon that gives
            // that member's highest estimate. It adds up those estimates and turns the sum into
            // the final damage.
            BattleUnitManager all_mng = GameCore.m_battle._unit_all_mng;
            List<int> form_act_list = _ref_acter._commander_act_units;
            int list_num = form_act_list.Count;
            BattleUnit temp_act;
            int best_damage_sum = 0;
            List<int> weapon_list = new List<int>();
            List<int> skill_id_list = new List<int>();
            damage_calc dc = new damage_calc(); // 算出用のダメージ計算機
            BattleSkillObject basic_skill = new BattleSkillObject(); // 確認用の技実態を調べる為のもの
            int power, counter, another_num, another_page, cal;
            int skill_lv_id = 0;
            int best_power = 0;
            int last_power = 0;
            int best_skill_id = 0;
            int best_weapon = 0;
            int best_basic_skill_id = -1;
            attack_attribute attack_attr = new attack_attribute();
            for (int i = 0; i < list_num; i++) {
                // best_power starts at -1 for each member, so an estimate of 0 can still be
                // chosen.
                best_power = -1;
                best_skill_id = 0;
                temp_act = all_mng[form_act_list[i]];
                weapon_manager wm = temp_act._weapon_manager;
                _dm_skill.write("    " + i + "番目 : " + temp_act.get_own_name());
                // Players try four weapon pages and enemies try two.
                int page_num = temp_act._player_flag ? 4 : 2;
                for (int j = 0; j < page_num; j++) {
                    if (_skill._taijyutsu_flag) { // 体術は装備しているかどうかの判定処理を一切通さない
                        // Body-art skills jump to the last page with no weapon, so the loop makes
                        // a single pass.
                        j = 3;
                        counter = -1; // 武器無し扱い
                    }
                    else {
                        counter = wm.get_weapon_item_id(j);
                        if ( PrivaRia.Math.is_out(counter, 0, 255) ) {
                            _dm_skill.write("    武器装備欄 " + j + "番目 : - - 装備なし - -");
                        }
                        else {
                            _dm_skill.write("    武器装備欄 " + j + "番目 : " + DataTable.item_name_table[counter]);
                        }
                    
                        // 先頭キャラ以外は、先頭キャラの武器威力を使う
                        if (i == 0) { 
                            // Only the first member uses its own weapon power. Later members reuse
                            // the power of the weapon the first member picked.
                            _weapon_power = wm.get_weapon_power(j);
                        }
                        else {
                            _weapon_power = last_power;
                        }
                        // 陣形技に関係がない装備の場合、何もしない
                        if (temp_act._player_flag && ! wm.can_use_weapon_by_form_skill(_skill_id, j) ) {
                            _dm_skill.write("    この武器は、使用できません。");
                            _dm_skill.push_indent();
                            continue;
                        }
                    }
                    counter = TinyMethods.get_basic_attack_skill_id(counter);
                    // データ参照
                    basic_skill.setup (DataTable.skill_player_table[counter]);
                    // The skill's attributes are overwritten for each candidate so that the
                    // defense below fits that weapon.
                    _skill._attr.set_up(basic_skill._attr); // 陣形技用に 攻撃属性を上書き
                    switch(counter) {
                        case 1: case 2: case 3: case 4: BattleWork.bunshin_reference_value = temp_act.strength; break;
                        case 5: case 7: BattleWork.bunshin_reference_value = temp_act.dexterity; break;
                        case 0: BattleWork.bunshin_reference_value = temp_act.strength; break;
                        default: BattleWork.bunshin_reference_value = temp_act.strength; break;
                    }
                    // --- 仮ダメージ算出 ---
                    another_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
                    // before_damage_calc gives _atk_per_def for this candidate's weapon power and
                    // attributes.
                    before_damage_calc();
                    if (counter == 0) { // 格闘技
                        another_num = dc.calc_wrestle_basic(basic_skill._effect_value,
                                                basic_skill._hit_num,
                                                basic_skill._skill_grow,
                                                temp_act.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                                BattleWork.bunshin_reference_value,
                                                another_page,
                                                temp_act.agility);
                    }
                    else {
                        another_num = dc.calc_weapon_basic(basic_skill._effect_value,
                                                       basic_skill._hit_num,
                                                       basic_skill._skill_grow,
                                                       temp_act.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                                       BattleWork.bunshin_reference_value,
                                                       another_page,
                                                       _atk_per_def);
                    }
                    skill_lv_id = temp_act.get_use_skill_level(basic_skill._usable_skill_Lv_id);
                    // The level bonus uses the member's level for the basic skill, with nothing
                    // added at level 0.
                    another_num += (skill_lv_id == 0) ? 0 : Sys.Rand(1, skill_lv_id * 3 + 1);
                    _dm_skill.write("    仮ダメージ : " + another_num);
                    if (another_num > best_power) {
                        best_power = another_num;
                        best_weapon = wm.get_weapon_kind_id(j);
                        attack_attr.set_up(basic_skill._attr);
                        best_skill_id = counter;
                        best_basic_skill_id = basic_skill._usable_skill_Lv_id;
                        if (i == 0) {
                            // The first member's best weapon power is remembered for the members
                            // after it.
                            last_power = _weapon_power;
                        }
                    }
                    _dm_skill.push_indent();                
                    // --------------------------
                }
                _dm_skill.write("    このキャラの確定ダメージ : " + best_power);
                // Each member registers the level index of its chosen basic skill.
                temp_act.register_act(best_basic_skill_id);
                best_damage_sum += best_power;
                weapon_list.Add(best_weapon);
                skill_id_list.Add(best_skill_id);
                _dm_skill.push_indent();
            }

            _dm_skill.write("    各キャラの合計ダメージ : " + best_damage_sum);
            _dm_skill.push_indent();
            // The final defense uses the attributes of the last member's best weapon.
            _skill._attr.set_up(attack_attr); // 最後に使用物理攻撃の攻撃属性を上書き
            before_damage_calc();
            // The final value is (sum / 4) × growth + effect × 4 in integer arithmetic, and then
            // the target's reduction applies. For example, a sum of 402 with growth 3 and effect
            // 10 gives 340; with 0.9 and 10 that becomes 296.
            _damage = ((best_damage_sum / 4) * _skill._skill_grow) + _skill._effect_value * 4;
            _damage = (int)(_damage * _ref_target.reduce_persent) - _ref_target.reduce_value;
            this.damage_calc();
            // The chosen weapon kinds and basic skill ids are handed to BattleWork for the
            // follow-up display.
            BattleWork.form_skill_use_spell_list = weapon_list;
            BattleWork.form_skill_use_spells_skill_id_list = skill_id_list;
        }
        /// <summary>
        /// 陣形用 魔法ダメージ計算
        /// </summary>
        private void damage_form_magic_skill()
        {
            BattleUnitManager all_mng = GameCore.m_battle._unit_all_mng;
            List<int> form_act_list = _ref_acter._commander_act_units;
            int list_num = form_act_list.Count;
            BattleUnit temp_act;
            int skill_lv_id = 0;
            int best_damage_sum = 0;
            // Player formations go through BattleWork.can_FormSkill and enemy formations through
            // enemys_form_spell_setup before the loop reads each member's assigned spell.
            if ( _ref_acter._player_flag ) {
                BattleWork.can_FormSkill(_skill_id);
            }
            else {
              BattleWork.enemys_form_spell_setup(_ref_acter._commander_act_units);
            }
            for (int i = 0; i < list_num; i++) {
                temp_act = all_mng[form_act_list[i]];
                SpellActCount spell_check = BattleWork.spell_act_count;
                // Each member's spell colour picks its basic spell, and the log shows that spell's
                // name.
                spell_id_color spell_id = spell_check.decide_spell_act[temp_act._unit_id];
                int basic_skill_id = TinyMethods.get_basic_spell_id(spell_id);
                _dm_skill.write("    " + i + "番目 : " + temp_act.get_own_name());
                string spell_name = string.Empty;
                switch(spell_id) {
                case spell_id_color.SOURYU: spell_name = "蒼龍 : ウィンドダート"; break;
                case spell_id_color.SYUCHOU: spell_name = "朱鳥 : エアスラッシュ"; break;
                case spell_id_color.BYAKKO: spell_name = "白虎 : ストーンバレット"; break;
                case spell_id_color.GENBU: spell_name = "玄武 : スコール"; break;
                case spell_id_color.SUN: spell_name = "太陽 : サンシャイン"; break;
                case spell_id_color.MOON: spell_name = "月 : シャドウボルト"; break;
                default: spell_name = "不正値"; break;
                }
                _dm_skill.write("  使用属性");
                _dm_skill.write("    " + spell_name);
                BattleSkillObject basic_skill = new BattleSkillObject();
                // The basic spell is read from the table for the member's side.
                if ( temp_act._player_flag ) {
                    basic_skill.setup(DataTable.skill_player_table[basic_skill_id]);
                }
                else {
                    basic_skill.setup(DataTable.skill_enemy_table[basic_skill_id]);
                }
                _skill._attr.set_up(basic_skill._attr); // 陣形技用に 攻撃属性を上書き

                // 技の属性による 無効化判定
                if ( _ref_target._defense_manager.is_attack_kind_invalid(basic_skill._kind_id_attack) ) {
                    _dm_skill.write("  技は、耐性により無効化された");
                    continue;
                }
                
                // 仮ダメージの算出
                BattleWork.bunshin_reference_value = temp_act.force;
                int adjust_page = Mathf.Max(BattleWork.bunshin_reference_value - 19, 0) / 2;
                int basic_power = _damage_calc.calc_spell_basic(basic_skill._effect_value,
                                                basic_skill._skill_grow,
                                                temp_act.get_use_execution_level_id(basic_skill._usable_execution_level_id),
                                                BattleWork.bunshin_reference_value,
                                                adjust_page);
                skill_lv_id = temp_act.get_use_skill_level(basic_skill._usable_skill_Lv_id);
                // The member's spell level index is registered as used, whatever its bonus turns
                // out to be.
                temp_act.register_act(basic_skill._usable_skill_Lv_id);
                basic_power += (skill_lv_id == 0) ? 0 : Sys.Rand(1, skill_lv_id * 3 + 1);
                best_damage_sum += basic_power;
                _dm_skill.write("    このキャラの確定ダメージ : " + basic_power);
                _dm_skill.push_indent();
            }
            

            // Spell formations never keep a critical.
            _ref_target._defense_manager._critical_flag = false; // クリティカルはいらない

            _dm_skill.write("    各キャラの合計ダメージ : " + best_damage_sum);
            _dm_skill.push_indent();

            // 属性上書き処理
            if ( _skill_id == 51 ) {
                attack_attribute attr = new attack_attribute();
                attr._slash = true;
                _skill._attr.set_up(attr); // 陣形技用に 攻撃属性を上書き
                _dm_skill.write("    最終属性を 斬 で上書きました。");
            }
            if ( _skill_id == 50 ) {
                attack_attribute attr = new attack_attribute();
                attr._thrust = true;
                _skill._attr.set_up(attr); // 陣形技用に 攻撃属性を上書き
                _dm_skill.write("    最終属性を 突 で上書きました。");
            }
            before_damage_calc();
            // The same formula as the physical formation: (sum / 4) × growth + effect × 4, then
            // the target's reduction.
            _damage = ((best_damage_sum / 4) * _skill._skill_grow) + _skill._effect_value * 4;
            _damage = (int)(_damage * _ref_target.reduce_persent) - _ref_target.reduce_value;
            this.damage_calc();
        }
        #endregion
        #region 命中関連
        /// <summary>
        /// 通常技
        /// </summary>
        private void hit_calc_basic()
        {
            // A learned skill, a target at zero HP, or a target with any status in the
            // incapacitated group is always hit, counting one hit. Otherwise the percent already
            // set goes through hit_calc.
            _dm_skill.push_indent();
            _dm_skill.write("      命中判定 (通常技) : ");
            // 閃いた技は、必中にする
            if (_hirameki_flag) {
                _dm_skill.write("      閃いた技なので、判定はせず必中になります。");
                _act_result._hit_flag = true; // ミスかどうか
                _hit_cnt++;
                return;
            }
            // HP 0 の時は必中
            if (_ref_target.is_hp_zero()) {
                _dm_skill.write("      HPが 0 なので避けられません");
                _act_result._hit_flag = true; // ミスかどうか
                _hit_cnt++;
                return;
            }
            // 行動不能状態なら必中
            if (_ref_target.check_condition_bst_0() != kind_id_bad_status_0.NONE) {
                _dm_skill.write("      行動不能状態なので 避けられません");
                _act_result._hit_flag = true; // ミスかどうか
                _hit_cnt++;
                return;
            }
            this.hit_calc();
        }

        /// <summary>
        /// 命中値算出処理 (斬・打・突武器)
        /// </summary>
        private void hit_calc_weapon_slash_club_spear()
        {
            // 計算式
            _hit_percent = _hit_calc.weapon_slash_club_spear (_skill._hit_correction,
                                                             _skill_lv,
                                                             _ref_acter.strength,
                                                             _ref_acter.dexterity,
                                                             _weapon_weight,
                                                             _ref_target.attack_speed);
            // The slash, blunt and spear formula uses strength, dexterity, weapon weight and the
            // target's speed.
            hit_calc_basic();                                                             
        }
        /// <summary>
        /// 命中値算出処理 (斧武器)
        /// </summary>
        private void hit_calc_weapon_axe()
        {
            // 計算式
            _hit_percent = _hit_calc.weapon_axe (_skill._hit_correction,
                                                 _skill_lv,
                                                 _ref_acter.strength,
                                                 _weapon_weight,
                                                 _ref_target.attack_speed);
            // The axe formula uses strength but not dexterity.
            hit_calc_basic();                                                          
        }
        /// <summary>
        /// 命中値算出処理 (突遠距離武器)
        /// </summary>
        private void hit_calc_weapon_rapier_shoot()
        {
            // 計算式
            _hit_percent = _hit_calc.weapon_rapier_shoot (_skill._hit_correction,
                                                          _skill_lv,
                                                          _ref_acter.strength,
                                                          _ref_acter.dexterity,
                                                          _weapon_weight,
                                                          _ref_target.attack_speed);
            // The rapier and ranged formula takes the same inputs as the slash formula but uses
            // its own calculation.
            hit_calc_basic();                                                          
        }
        /// <summary>
        /// 命中値算出処理 (デスレイザー)
        /// </summary>
        private void hit_calc_death_slayer()
        {
            // 計算式
            _hit_percent = _hit_calc.death_slayer (_skill._hit_correction,
                                                   _skill_lv,
                                                   _ref_acter.strength,
                                                   _ref_acter.dexterity,
                                                   _weapon_weight,
                                                   _ref_target.attack_speed);
            // The death slayer has its own formula with the slash inputs.
            hit_calc_basic();                                                                                    
        }
        /// <summary>
        /// 命中値算出処理 (格闘技)
        /// </summary>            
        private void hit_calc_wrestle()
        {
            // 計算式
            _hit_percent = _hit_calc.wrestle (_skill._hit_correction,
                                              _skill_lv,
                                              _ref_acter.strength,
                                              _ref_acter.attack_speed,
                                              _ref_target.attack_speed);
            // Wrestling replaces weapon weight with the actor's attack speed.
            hit_calc_basic();                                                                                    
        }
        /// <summary>
        /// 命中値算出処理 (投技専用)
        /// </summary>      
        private void hit_calc_throw_skill()
        {
            // 計算式
            _hit_percent = _hit_calc.throw_skill (_skill._hit_correction,
                                                  _skill_lv,
                                                  _ref_acter.strength,
                                                  _ref_acter.attack_speed,
                                                  _ref_target._rise_Lv_or_hirameki_type,
                                                  _ref_target.endure,
                                                  _ref_target.attack_speed);
            // Throws also depend on the target's type value and endurance.
            hit_calc_basic();   
        }
        /// <summary>
        /// 状態異常技
        /// </summary>
        private void hit_calc_badstatus()
        {
            // Unlike hit_calc_basic, the guaranteed paths here do not add to the hit count.
            _dm_skill.push_indent();
            _dm_skill.write("      命中判定 (状態異常技) : ");
            // 閃いた技は、必中にする
            if (_hirameki_flag) {
                _dm_skill.write("      閃いた技なので、判定はせず必中になります。");
                _act_result._hit_flag = true; // ミスかどうか
                return;
            }
            // HP 0 の時は、特定ルーチン以外は無効化
            if ( _ref_target.is_hp_zero() && _skill._routine != 24 && _skill._routine != 27 && _skill._routine != 28 && _skill._routine != 29 ) { 
                _dm_skill.write("      HPが 0 なので無効化しました。");
                _act_result.resister_invalid();
                _act_result._shield = -1;
                is_continue = false;
                return;
            }
            // 行動不能時は、必中にする
            if (_ref_target.check_condition_bst_0() != kind_id_bad_status_0.NONE) {
                _dm_skill.write("      行動不能状態なので 避けられません");
                _act_result._hit_flag = true; // ミスかどうか
                return;
            }
            // 回避チェック
            if ( avoid_calc() ) {
                return;
            }
            this.hit_calc();
        }
        /// <summary>
        /// 状態異常基本
        /// </summary>
        private void badstatus_calc_basic()
        {
            // 回避計算
            _avoid_percent = _ref_target.get_avoid_percent_bad_status_basic();
            // 命中計算
            _hit_percent = _bad_status_hit_judge.basic(_skill._hit_correction,
                                                        _skill_lv,
                                                        _ref_acter.will);
            // After the check the flag is forced back on. Later steps then still run after an
            // evade or a full miss and read _miss and _hit_flag to skip their effect.
            hit_calc_badstatus();          
            is_continue = true; // 以降の処理を継続
        }
        /// <summary>
        /// 状態異常 石化、即死、足払いタグ用
        /// </summary>
        private void badstatus_calc_stone_death_ashibarai()
        {
            // 回避計算
            _avoid_percent = _ref_target.get_avoid_percent_bad_status_basic();
            // 命中計算
            _hit_percent = _bad_status_hit_judge.stone_death_ashibarai(_skill._hit_correction,
                                                                       _ref_acter.will);
            // Stone, death and trip skills use will and hit correction only. The flag is then
            // forced on again in the same way.
            hit_calc_badstatus();          
            is_continue = true; // 以降の処理を継続
        }
        /// <summary>
        /// 状態異常 HP割合ダメージ系物理
        /// </summary>
        private void badstatus_calc_hp_percentage_damage()
        {
            // 回避計算
            _avoid_percent = _ref_target.get_avoid_percent_bad_status_basic();
            // 命中計算
            _hit_percent = _bad_status_hit_judge.hp_percentage_damage(_skill._hit_correction,
                                                                      _c_value,
                                                                      _ref_acter.will);
            // This formula uses _c_value along with will.
            hit_calc_badstatus();                                                                      
        }
        /// <summary>
        /// 状態異常 HP吸収系
        /// </summary>
        private void badstatus_calc_hp_suction()
        {
            // 回避計算
            _avoid_percent = _ref_target.get_avoid_percent_bad_status_suction();
            // 計算なし
            _hit_percent = -1;
            // A hit percent of -1 means hit_calc treats the skill as sure to hit once the
            // absorb-specific avoid roll fails.
            hit_calc_badstatus();
        }
        /// <summary>
        /// 状態異常 LPダメージ系物理
        /// </summary>
        private void badstatus_calc_lp_attack()
        {
            // 対象がアンデッドだった場合、発動しないので、ここで調べる
            if ( _ref_target._defense_manager.is_undead() ) {
                _act_result.resister_invalid();
                _continue_flag = false;
                _dm_skill.write("  対象がアンデッドなので、発動しません");
                return;
            }
            // 回避計算
            _avoid_percent = _ref_target.get_avoid_percent_bad_status_basic();
            // 計算なし
            _hit_percent = -1;
            // This skill is sure to hit once the avoid roll fails. The flag is then forced on so
            // the LP step can run.
            hit_calc_badstatus();          
            is_continue = true; // 以降の処理を継続
        }
        /// <summary>
        /// 状態異常技 魅惑系
        /// </summary>
        private void badstatus_calc_fascination_skill()
        {
            // 回避判定なし
            _avoid_percent = -1;
            // 命中計算
            _hit_percent = _bad_status_hit_judge.fascination_skill(_skill._hit_correction,
                                                                      _ref_acter.fascination,
                                                                      _ref_target.fascination);
            // With avoid set to -1 there is no evade roll. The hit chance compares the actor's
            // charm with the target's.
            hit_calc_badstatus();          
            is_continue = true; // 以降の処理を継続
                                                                      
        }
        /// <summary>
        /// 状態異常技 行動制御系
        /// </summary>
        private void badstatus_calc_act_controll()
        {
            // 回避計算
            _avoid_percent = _ref_target.get_avoid_percent_bad_status_basic();
            // 命中率は技の補正値そのまま
            _hit_percent = _skill._hit_correction;
            // The skill's hit correction is used directly as the hit percent.
            hit_calc_badstatus();                                                                      
        }
        /// <summary>
        /// 回避判定
        /// </summary>
        private bool avoid_calc()
        {
            // "回避判定なし" のフラグが立っている場合は回避しない
            if (_avoid_percent == -1) {
               // -1 marks skills with no avoid roll.
               _dm_skill.write("       回避判定なしのため 続行");
               return false;
            }
            // クイックタイム中&プレイヤー以外の場合、回避判定をしない
            if (BattleWork.cannot_enemy_act_flag
                && BattleWork.quick_time_counter > 0
                && ! _ref_target._player_flag) {
                // During quick time, non-player targets cannot evade.
                return false;
            }
            // HPが 0 なので避けられない
            if (_ref_target.is_hp_zero()) {
                _dm_skill.write("       HP 0 のため 回避できない");
                return false;
            }
            _dm_skill.write("       回避率   : " + _avoid_percent + " ％");
            int rand_num = Sys.Rand(0,100);
            _dm_skill.write("       判定値   : " + rand_num);
            // An evade resets the shield, marks a miss with value -10000 and stops the loop. With
            // avoid 40, any roll of 39 or lower evades.
            if (_avoid_percent > rand_num) {
                _dm_skill.write("       技を回避した!!");
                // 回避したので盾も起動させない
                _ref_target._defense_manager.shield_reset();
                _act_result._value = -10000;
                _act_result._hit_flag = false; // ミスかどうか
                _act_result._miss = true; // 回避の時のみ true
                is_continue = false; // 行動を止める
                _dm_skill.push_indent();
                return true;
            }
            _dm_skill.write("       回避できなかった。");
            // A failed evade tells the target it was hit, even before the hit roll.
            _ref_target.notice_hit(); // 被弾者に対して、被弾させる
            _dm_skill.push_indent();
            return false;
        }
        /// <summary>
        /// 命中計算
        /// </summary>
        private void hit_calc()
        {
            _dm_skill.write("       命中率   : " + _hit_percent + " ％");
            // A hit percent of -1 means a sure hit with no roll.
            if (_hit_percent == -1) { /* "必中攻撃" の場合は判定無し必中 */
               _dm_skill.write("       この技は命中判定がなく 必中 になります。");
               _ref_target.notice_hit(); // 被弾者に対して、被弾させる
               _act_result._hit_flag = true; // ミスかどうか
               _hit_cnt++;
               return;
            }
            // スタンしている場合、被弾者は、必ず命中
            if (_ref_target._stun_flag) {
               _dm_skill.write("       ですが、スタンしているので 必中 になります。");
               _ref_target.notice_hit(); // 被弾者に対して、被弾させる
               _act_result._hit_flag = true; // ミスかどうか
               _hit_cnt++;
               return;
            }
            // クイックタイム中&プレイヤー以外の場合、必中にする
            if (BattleWork.cannot_enemy_act_flag
                && BattleWork.quick_time_counter > 0
                && ! _ref_target._player_flag) {
               _dm_skill.write("       ですが、クイックタイム中なので 必中 になります。");
               _ref_target.notice_hit(); // 被弾者に対して、被弾させる
               _act_result._hit_flag = true; // ミスかどうか
               _hit_cnt++;
               return;
            }            
            // 暗闇なら命中率 1/2
            if (_ref_acter._blindness_flag) {
               // A blind actor has its hit percent halved and truncated. For example, 75 becomes
               // 37.
               _hit_percent = (int)(_hit_percent * 0.5f);
               _dm_skill.write("       暗闇状態 x 0.5 ");
               _dm_skill.write("       → " + _hit_percent + " ％");
            }
            // 0, 1 段ヒットは命中判定１回のみ
            if (_skill._hit_num == 0) {
                _skill._hit_num = 1;
            }
            // 多段ヒット技を全弾回避した場合 検査をスキップ
            if (_skill._hit_num == -2) {
                _dm_skill.write("       多段ヒット技を全弾回避しているため、命中判定はスキップします");
                _skill._hit_num = 0;
                return;
            }
            // Each hit rolls separately and misses when the percent is below the roll. Every roll
            // adds to the hit count, misses included. For example, 60 percent with rolls 70, 20
            // and 65 gives 2 misses.
            for (int i = 0; i < _skill._hit_num; i++) {
                int rand_num = Sys.Rand(0,100);
                _dm_skill.write("       判定値   : " + rand_num);
                if (_hit_percent < rand_num) {
                    _dm_skill.write("       ミス...");
                    _miss_num++;
                }
                _hit_cnt++; // ヒット回数保存
            }
            // A full miss stops the loop only when no shield fired. With a shield recorded, the
            // later steps still run.
            if (_skill._hit_num == _miss_num && _act_result._shield == -1) { // 盾が発動していない場合の全弾ミス
                _dm_skill.write("       技は当たらなかった...");
                _ref_target._defense_manager.shield_reset();
                _act_result._value = -10000;
                _act_result._hit_flag = false; // ミスかどうか
                _act_result._miss = true;
                is_continue = false; // 行動を止める
                _dm_skill.push_indent();
                return;
            }
            _dm_skill.write("       命中 " + (_skill._hit_num - _miss_num) + " 回!!");
            _ref_target.notice_hit(); // 被弾者に対して、被弾させる
            _act_result._hit_flag = true; // ミスかどうか
            _dm_skill.push_indent();
        }
        #endregion
        #region 追加効果
        /// <summary>
        /// 状態異常技
        /// </summary>
        private void exec_14_badstatus()
        {   
            // Additional effect 6 selects the body statuses and 7 the mind statuses. Any other
            // value does nothing.
            if (_skill._add_eff == 6) {
                exec_badstatus_0();
            }
            else if (_skill._add_eff == 7) {
                exec_badstatus_1();
            }
        }
        /// <summary>
        /// 状態異常 (身体系)
        /// </summary>
        private void exec_badstatus_0()
        {
            // The result value is set to -10000 first, the same value used by the evade paths.
            _act_result._value = -10000;

            // The effect value is a bit mask checked in order: 2 stun, 4 stone or gold, 8
            // nightmare, 16 sleep, 32 paralysis, 64 stone, 128 death. An immunity invalidates the
            // result but still goes on to the miss and hit checks. A miss or non-hit returns from
            // the whole method, skipping the later bits.
            int bit_value = _skill._effect_value;
            if ((bit_value & 2) != 0) { //スタン
                if (_ref_target._invalid_stun_flag) {
                    _dm_skill.write("      状態異常 : スタン は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : スタン 発動");
                _ref_target.got_stun();
            }
            if ((bit_value & 4) != 0) { //石化
                if (_ref_target._invalid_stone_flag) {
                    _dm_skill.write("      状態異常 : 石化(or 金化) は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 石化(or 金化) 発動");
                // A player skill that stones an enemy turns it to gold instead.
                if ( ! _ref_target._player_flag && _skill._player_skill_flag ) { // プレイヤーのスキルを受けた敵は、石化ではなく金化
                    _ref_target.got_gold();
                }
                else {
                    _ref_target.got_stone();
                }
            }
            if ((bit_value & 8) != 0) { //ナイトメア 
                if (_ref_target._invalid_sleep_flag) {
                    _dm_skill.write("      状態異常 : ナイトメア は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : ナイトメア 発動");
                // Nightmare and sleep are both blocked by sleep immunity and both scale with the
                // skill level.
                _ref_target.got_nightmare(_skill_lv);
            }
            if ((bit_value & 16) != 0) { //睡眠
                if (_ref_target._invalid_sleep_flag) {
                    _dm_skill.write("      状態異常 : 睡眠 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 睡眠 発動");
                _ref_target.got_sleep(_skill_lv);
            }
            if ((bit_value & 32) != 0) { //麻痺
                if (_ref_target._invalid_paralysis_flag) {
                    _dm_skill.write("      状態異常 : 麻痺 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 麻痺 発動");
                _ref_target.got_paralysis(_skill_lv);
            }
            if ((bit_value & 64) != 0) { //石化
                if (_ref_target._invalid_stone_flag) {
                    _dm_skill.write("      状態異常 : 石化 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 石化(or 金化) 発動");
                if ( ! _ref_target._player_flag && _skill._player_skill_flag ) { // プレイヤーのスキルを受けた敵は、石化ではなく金化
                    _ref_target.got_gold();
                }
                else {
                    _ref_target.got_stone();
                }
            }
            if ((bit_value & 128) != 0) { //即死
                if (_ref_target._invalid_death_flag) {
                    _dm_skill.write("      状態異常 : 即死 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 即死 発動");
                // Death is applied last, after every earlier set bit has been handled.
                _ref_target.got_death();
            }
        }
        /// <summary>
        /// 状態異常 (精神系ほか)
        /// </summary>
        private void exec_badstatus_1()
        {
            _act_result._value = -10000;

            int bit_value = _skill._effect_value;
            // Mask 3 means either of the two lowest bits gives confusion.
            if ((bit_value & 3) != 0) { // 混乱
                if (_ref_target._invalid_spirit_flag) {
                    _dm_skill.write("      状態異常 : 混乱 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 混乱 発動");
                _ref_target.got_confusion(_skill_lv);
            }
            // Charm, confusion and berserk are all blocked by spirit immunity.
            if ((bit_value & 4) != 0) { // 魅了
                if (_ref_target._invalid_spirit_flag) {
                    _dm_skill.write("      状態異常 : 魅了 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 魅了 発動");
                _ref_target.got_temptation(_skill_lv);
            }
            if ((bit_value & 8) != 0) { // 狂戦士
                if (_ref_target._invalid_spirit_flag) {
                    _dm_skill.write("      状態異常 : 狂戦士 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 狂戦士 発動");
                _ref_target.got_berserker(_skill_lv);
            }
            if ((bit_value & 16) != 0) { // 変身用 ※ ログのみ
                _dm_skill.write("      状態異常 : 変身用 ダミー？ 発動");
            }
            // Shock only works on a target that is casting. Failing that test, or having stun
            // immunity, invalidates the result, but the hit check still decides whether
            // got_spell_stun runs.
            if ((bit_value & 32) != 0) { // ショック ※ 術を使っているかどうかを判定条件にする
                if (! _ref_target._act_spell_flag) {
                    _dm_skill.write("      術を使っていないので効果がない");
                    _act_result.resister_invalid();
                    is_continue = false;
                }

                if (_ref_target._invalid_stun_flag) {
                    _dm_skill.write("      状態異常 : ショック は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : ショック 発動");
                _ref_target.got_spell_stun();
            }
            // Poison is blocked by its own immunity flag.
            if ((bit_value & 64) != 0) { // 毒
                if (_ref_target._invalid_poison_flag) {
                    _dm_skill.write("      状態異常 : 毒 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 毒 発動");
                _ref_target.got_poison();
            }
            // Blindness is the last bit checked in this method.
            if ((bit_value & 128) != 0) { // 盲目
                if (_ref_target._invalid_blindness_flag) {
                    _dm_skill.write("      状態異常 : 盲目 は耐性により無効化された");
                    _act_result.resister_invalid();
                    is_continue = false;
                }
                if (_act_result._miss) { // 回避された時は発動しない
                    return;
                }
                if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                    return;
                }
                _dm_skill.write("      状態異常 : 盲目 発動");
                _ref_target.got_blindness();
            }
        }
        /// <summary>
        /// 能力値下降技
        /// </summary>
        private void exec_15_param_down()
        {
            // The drop is the skill level divided by (additional effect − 1), with integer
            // division. For example, level 20 with additional effect 3 gives 10.
            int down_value = _skill_lv / (_skill._add_eff - 1);
            int bit_value = _skill._effect_value;
            _dm_skill.write("      下降値 : " + down_value);
            // Bit 1 reduces physical defense. A drop of exactly 50 halves it, and any other value
            // is reserved as a flat reduction.
            if ((bit_value & 1) != 0) { // 物理防御
                if ( down_value == 50 ) {
                    _dm_skill.write("       物理防御力が半減した。");
                    _ref_target._defense_manager._physic_def_half_reserved = true;
                }
                else {
                    _dm_skill.write("       物理防御力が下がった。");
                    _ref_target._defense_manager._physic_def_down_reserved = down_value;
                }
            }
            // The other bits each lower one stat by the same amount: 2 charm, 4 will, 8 magic
            // power, 16 endurance, 32 agility, 64 dexterity, 128 strength.
            if ((bit_value & 2) != 0) { // 魅力
                _dm_skill.write("       魅力が下がった。");
                _ref_target._fascination.fall_value_set(down_value);
            }
            if ((bit_value & 4) != 0) { // 意志力
                _dm_skill.write("       意志力が下がった。");
                _ref_target._will.fall_value_set(down_value);
            }
            if ((bit_value & 8) != 0) { // 魔力
                _dm_skill.write("       魔力が下がった。");
                _ref_target._force.fall_value_set(down_value);
            }
            if ((bit_value & 16) != 0) { // 体力
                _dm_skill.write("       体力が下がった。");
                _ref_target._endure.fall_value_set(down_value);
            }
            if ((bit_value & 32) != 0) { // 素早さ
                _dm_skill.write("       素早さが下がった。");
                _ref_target._agility.fall_value_set(down_value);
            }
            if ((bit_value & 64) != 0) { // 器用さ
                _dm_skill.write("       器用さが下がった。");
                _ref_target._dexterity.fall_value_set(down_value);
            }
            if ((bit_value & 128) != 0) { // 腕力
                _dm_skill.write("       腕力が下がった。");
                _ref_target._strength.fall_value_set(down_value);
            }
        }
        /// <summary>
        /// 能力値上昇技
        /// </summary>
        private void exec_17_param_up()
        {
            // The rise is hit correction + level / (additional effect − 1). For example, 5 + 12 /
            // 2 gives 11.
            int up_value = _skill._hit_correction + _skill_lv / (_skill._add_eff - 1);
            int bit_value = _skill._effect_value;
            _dm_skill.write("      上昇値 : " + up_value);
            // Bit 4 applies stone skin by skill level rather than by the rise value. This raises
            // defense but also starts gradual stoning.
            if ((bit_value & 4) != 0) { // 物理防御
                _dm_skill.write("       物理防御力が上がった...が");
                _dm_skill.write("       状態異常 : 徐々に石化 も 発動");
                _ref_target.use_stone_skin(_skill_lv);
            }
            if ((bit_value & 8) != 0) { // 魔法防御
                _dm_skill.write("       魔法防御力が上がった。");
                // Magic defense rises are added together, so repeated uses stack.
                _ref_target._defense_manager._magic_def_up += up_value;
            }
            // Bits 16, 32, 64 and 128 raise agility, endurance, magic power and strength by the
            // rise value.
            if ((bit_value & 16) != 0) { // 素早さ
                _dm_skill.write("       素早さが上がった。");
                _ref_target._agility.rise_value_addtion(up_value);
            }
            if ((bit_value & 32) != 0) { // 体力
                _dm_skill.write("       体力が上がった。");
                _ref_target._endure.rise_value_addtion(up_value);
            }
            if ((bit_value & 64) != 0) { // 魔力
                _dm_skill.write("       魔力が上がった。");
                _ref_target._force.rise_value_addtion(up_value);
            }
            if ((bit_value & 128) != 0) { // 腕力
                _dm_skill.write("       腕力が上がった。");
                _ref_target._strength.rise_value_addtion(up_value);
            }
        }
        /// <summary>
        /// 状態回復技
        /// </summary>
        private void exec_19_miracle()
        {
            // The additional-effect value is used as a bit mask of statuses to cure. Sickness,
            // stone skin, the physical defense rise and every stat and defense correction are
            // reset whatever the mask.
            int bit_value = _skill._add_eff;
            _ref_target._spirit_sickness = 0; // 精神病気解除
            _ref_target._body_sickness = 0; // 身体病気解除
            _ref_target._stone_skin_def_up_flag = false;
            _ref_target._defense_manager._physic_def_up = 0;
            _ref_target._strength.correction_reset();
            _ref_target._dexterity.correction_reset();
            _ref_target._agility.correction_reset();
            _ref_target._endure.correction_reset();
            _ref_target._force.correction_reset();
            _ref_target._will.correction_reset();
            _ref_target._fascination.correction_reset();
            _ref_target._defense_manager.def_correction_reset();
            _dm_skill.write("       状態異常の進行が止まった!!");

            // Bit 1 cures poison.
            if ((bit_value & 1) != 0) { // 毒を解除
                _ref_target._poison_flag = false;
            }
            if ((bit_value & 2) != 0) { // 精神異常を解除
                // A charmed or wildly confused target has its queued skill cancelled before the
                // mind statuses are cleared.
                if (_ref_target._temptation_flag || _ref_target.check_condition_bst_4() == kind_id_bad_status_4.SAKURAN) {
                    GameCore.m_battle.skill_cancel_by_badstatus(_ref_target._unit_id);
                }
                _ref_target._temptation_flag = false;
                _ref_target._berserker_flag = false;
                _ref_target._confusion_flag = false;
            }
            // Bit 4 cures both sleep and nightmare.
            if ((bit_value & 4) != 0) { // 睡眠を解除
                _ref_target._sleep_flag = false;
                _ref_target._nightmare_flag = false;
            }
            // Bits 8, 16 and 32 cure paralysis, stone and blindness.
            if ((bit_value & 8) != 0) { // 麻痺を解除
                _ref_target._paralysis_flag = false;
            }
            if ((bit_value & 16) != 0) { // 石化を解除
                _ref_target._stone_flag = false;
            }
            if ((bit_value & 32) != 0) { // 盲目を解除
                _ref_target._blindness_flag = false;
            }
        }
        /// <summary>
        /// 援護技のセット
        /// </summary>
        private void exec_21_support_skill_set()
        {
            // A target under the archfiend shield refuses support skills. This counts as a miss
            // and stops the loop.
            if (_ref_target._magic_shield._maou_no_tate) { // 魔王の盾セット時は無効
                _act_result._value = -10000;
                _act_result._hit_flag = false;
                _act_result._miss = true;
                _act_result._shield = -1;
                is_continue = false;
                return;
            }

            // 被弾者が生きていない場合は無効
            if ( ! _ref_target.is_live() ) {
                _act_result.resister_invalid();
                is_continue = false;
                return;
            }
            // 真・魔法盾の状態更新
            switch(_ref_target._magic_shield._shin_mahou_tate_state) {
                case kind_id_shin_mahou_tate.NONE: break;
                case kind_id_shin_mahou_tate.EQUIP_OK: break;
                case kind_id_shin_mahou_tate.ON: break;
                case kind_id_shin_mahou_tate.OVER_WRITE_MS:
                    _ref_target._magic_shield._shin_mahou_tate_state = kind_id_shin_mahou_tate.ON; // 上書き
                    break;
            }

            // 以下援護系 セットアップ
            switch(_skill_id) {
                case 176: _ref_target._surpport_effect.ryuu_jin_kou_rin = true; _ref_target._heal_chisou.change_heal_chisou(kind_id_chisou.SOURYU, kind_id_item_armor.ZERO); break;
                case 180: _ref_target._surpport_effect.hide = true; _ref_target._heal_chisou.heal_chisou_delete(); break;
                case 183: _ref_target._surpport_effect.revive = true; _ref_target._heal_chisou.change_heal_chisou(kind_id_chisou.SYUCHOH, kind_id_item_armor.ZERO); break; // リヴァイブ
                case 211: _ref_target._surpport_effect.shadow_servant = true; _ref_target._heal_chisou.heal_chisou_delete(); break;
           }
        }
        /// <summary>
        /// 魔法盾のセット
        /// </summary>
        private void exec_22_magic_shield_set()
        {
            // Shield skills are likewise refused under the archfiend shield.
            magic_shield m_shield = _ref_target._magic_shield;
            if (_ref_target._magic_shield._maou_no_tate) { // 魔王の盾セット時は無効
                _act_result._value = -10000;
                _act_result._hit_flag = false;
                _act_result._miss = true;
                _act_result._shield = -1;
                is_continue = false;
                return;
            }
            // Each of the five shield skills turns on its own shield flag. Other ids change
            // nothing.
            switch(_skill_id) {
                case 172: m_shield.dancing_leaf = true; break;
                case 179: m_shield.self_burning = true; break;
                case 194: m_shield.water_pole = true; break;
                case 204: m_shield.genjitsu = true; break;
                case 230: m_shield.freeze_barrier = true; break;
            }
        }
        /// <summary>
        /// 誘惑技
        /// </summary>
        private void exec_32_temptation_skill()
        {
            // 性別判定
            judge_bit_slayer bs = _ref_acter._defense_manager._slayer_bit;
            judge_bit_slayer bs_eny = _ref_target._defense_manager._slayer_bit;
            _dm_skill.write(" - - - < 性別判定 > - - -");
            // This block only logs each side's sex bits; both bits set are shown as both sexes.
            if ( (bs & (judge_bit_slayer.MALE | judge_bit_slayer.FEMALE)/*0000000000000000000110*/) == (judge_bit_slayer.MALE | judge_bit_slayer.FEMALE)/*0000000000000000000110*/ ) {
                _dm_skill.write(" 行動者 : 両性");
            }
            else if ( (bs & judge_bit_slayer.MALE) == judge_bit_slayer.MALE ) {
                _dm_skill.write(" 行動者 : 男性");
            }
            else if ( (bs & judge_bit_slayer.FEMALE) == judge_bit_slayer.FEMALE ) {
                _dm_skill.write(" 行動者 : 女性");
            }
            else {
                _dm_skill.write(" 行動者 : 性別 なし");
            }
            if ( (bs_eny & (judge_bit_slayer.MALE | judge_bit_slayer.FEMALE)/*0000000000000000000110*/) == (judge_bit_slayer.MALE | judge_bit_slayer.FEMALE)/*0000000000000000000110*/ ) {
                _dm_skill.write(" 被弾者 : 両性");
            }
            else if ( (bs_eny & judge_bit_slayer.MALE) == judge_bit_slayer.MALE ) {
                _dm_skill.write(" 被弾者 : 男性");
            }
            else if ( (bs_eny & judge_bit_slayer.FEMALE) == judge_bit_slayer.FEMALE ) {
                _dm_skill.write(" 被弾者 : 女性");
            }
            else {
                _dm_skill.write(" 被弾者 : 性別 なし");
            }

            // 異性判定
            if ( ! _ref_acter._defense_manager.is_different_sex(_ref_target._defense_manager._slayer_bit) ) {
                _dm_skill.write("      しかし、異性でないので効果がない...");
                _act_result.resister_invalid();
                is_continue = false;
                return;
            }

            // On success it falls through to the same body or mind status code as routine 14.
            if (_skill._add_eff == 6) {
                exec_badstatus_0();
            }
            else if (_skill._add_eff == 7) {
                exec_badstatus_1();
            }
        }
        /// <summary>
        /// 特効専用即死技
        /// </summary>
        private void exec_34_fatal_slayer_skill()
        {
            // Nothing happens on an evade or a miss.
            if (_act_result._miss) { // 回避された時は発動しない
                return;
            }
            if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                return;
            }
            // The race index is the additional effect minus one. Indexes not listed, such as 16
            // and 17, give a bit of 0, and that can never match.
            int kind_id = _skill._add_eff - 1;
            judge_bit_slayer bit;
            string race_name = string.Empty;
                     switch(kind_id) {      // ビット
                         case 1: bit = judge_bit_slayer.DEMI_HUMAN; race_name = "獣人"; break;
                         case 2:  bit = judge_bit_slayer.BEAST; race_name = "獣"; break;
                         case 3:  bit = judge_bit_slayer.SNAKE; race_name = "蛇"; break;
                         case 4:  bit = judge_bit_slayer.RAPTILES; race_name = "ドラゴン"; break;
                         case 5:  bit = judge_bit_slayer.FROG; race_name = "カエル"; break;
                         case 6:  bit = judge_bit_slayer.BIRD; race_name = "鳥"; break;
                         case 7:  bit = judge_bit_slayer.INSECT; race_name = "昆虫"; break;
                         case 8:  bit = judge_bit_slayer.PLANT; race_name = "植物"; break;
                         case 9:  bit = judge_bit_slayer.INORGANIC_CREATURE; race_name = "スライム"; break;
                         case 10:  bit = judge_bit_slayer.FISH; race_name = "魚"; break;
                         case 11:  bit = judge_bit_slayer.AQUATIC_CREATURE; race_name = "水棲"; break;
                         case 12:  bit = judge_bit_slayer.TURTLE; race_name = "亀"; break;
                         case 13:  bit = judge_bit_slayer.DEVIL; race_name = "悪魔"; break;
                         case 14:  bit = judge_bit_slayer.BONE; race_name = "骸骨"; break;
                         case 15:  bit = judge_bit_slayer.GIANT; race_name = "巨人"; break;
                         case 18:  bit = judge_bit_slayer.GROUND_SPILIT; race_name = "鉱物"; break;
                         case 19:  bit = judge_bit_slayer.FIRE_SPILIT; race_name = "炎"; break;
                    default: bit = 0; break;
            }
            _dm_skill.write("      特効種族 : " + race_name);
            // The slayer check runs, and a target already at zero HP loses any critical it sets.
            _ref_target._defense_manager.slayer_calc(bit);
            if (_ref_target.is_hp_zero()) { _ref_target._defense_manager._critical_flag = false; }

            // 特効かどうか
            if ( (_ref_target._defense_manager._slayer_bit & bit) == 0) {
                _dm_skill.write("      有効な種族でないため ダメージ計算に移ります。");
                _dm_skill.push_indent();
                return;
            }
            _dm_skill.write("      特効判定 有効 です");
            _dm_skill.push_indent();
            _dm_skill.write(" 以下、即死判定");        
            // Here the avoid field holds the death chance, 100 minus magic defense. Death happens
            // when the chance is at least the roll. For example, magic defense 30 gives 70, and a
            // roll of 70 kills.
            _avoid_percent = 100 - _ref_target._defense_manager.magic; // 魔法防御値を即死耐性とする
            _dm_skill.write("       即死率   : " + _avoid_percent + " ％");
            int rand_num = Sys.Rand(0,100);
            _dm_skill.write("       判定値   : " + rand_num);
            if (_avoid_percent < rand_num) {
                _dm_skill.write("       即死は、発動しませんでした");
            }
            else {
                _ref_target.got_death();
                _act_result._value = -10004; // 即死表示
                _dm_skill.write("      特効による 即死 効果発動");
                _dm_skill.write("      ※ 耐性は、別途計算しています。");
            }
            // The loop stops only if the target is no longer alive.
            if ( ! _ref_target.is_live() ) { is_continue = false; }
            else { 
                _dm_skill.push_indent();
                _dm_skill.write("      即死しなかった...");
            }
            // 特効技の場合、クリティカル フラグを立てる
            _ref_target._defense_manager._critical_flag = true;
            _act_result._critical_flag = true;
        }
        /// <summary>
        /// LPダメージ
        /// </summary>
        private void lp_damage()
        {
            // Death immunity also blocks LP damage. The shield is reset and the loop stops.
            if (_ref_target._invalid_death_flag) { // 即死耐性があれば無効
                _dm_skill.push_indent();
                _dm_skill.write("      即死耐性があるため 無効化しました。");
                _dm_skill.push_indent();
                _ref_target._defense_manager.shield_reset();
                _act_result.resister_invalid();
                _act_result._shield = -1;
                is_continue = false;
                return;
            }
            // LP is only lost on a landed hit.
            if (_act_result._miss) { // 回避された時は発動しない
                return;
            }
            if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                return;
            }
             _act_result._value = -10001;
            // Players lose 1 LP and enemies lose 100, and the result shows the -10001 value.
            _ref_target.lp_damage(_ref_target._player_flag ? 1 : 100);
        }
        /// <summary>
        /// インサニティ 判定
        /// </summary>
        private void insanity()
        {
            // Spirit immunity nullifies insanity before any roll.
            if (_ref_target._invalid_spirit_flag) { // 精神耐性があれば無効
                _dm_skill.push_indent();
                _dm_skill.write("      精神耐性があるため 無効化しました。");
                _dm_skill.push_indent();
                _ref_target._defense_manager.shield_reset();
                _act_result.resister_invalid();
                _act_result._shield = -1;
                is_continue = false;
                return;
            }
            if (_act_result._miss) { // 回避された時は発動しない
                return;
            }
            if (! _act_result._hit_flag) { // ヒットしなかったら発動しない
                return;
            }

            // Of the four listed outcomes, confusion takes two, so it comes up twice as often as
            // berserk or charm.
            int rand_num = Sys.Rand(0,4); // 3:狂戦士、2:魅了、1:混乱、0:混乱
            _dm_skill.write("       インサニティ 専用判定");
            _dm_skill.write("        3 : 狂戦士");
            _dm_skill.write("        2 : 魅了");
            _dm_skill.write("        1 : 混乱");
            _dm_skill.write("        0 : 混乱");
            _dm_skill.write("       乱数値   : " + rand_num);
            switch(rand_num) {
            case 3: _ref_target.got_berserker(_skill_lv); break;
            case 2: _ref_target.got_temptation(_skill_lv); break;
            case 1: _ref_target.got_confusion(_skill_lv); break;
            case 0: _ref_target.got_confusion(_skill_lv); break;
            default: break;
            }
        }
        #endregion
        #region プロパティ
        /// <summary>
        /// 継続しても良いかの getter
        /// </summary>
        private bool is_continue
        {
            // The steps use this property and the backing field interchangeably. Setting either to
            // false ends the exec loop after the current step.
            get{ return _continue_flag; }
            set{ _continue_flag = value; }
        }
        #endregion
    }

}
