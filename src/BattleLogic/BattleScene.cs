/*
 * Runs one battle as a per-frame state machine. setup() points the _act delegate at
 * act_initialize, and each execute() call runs the current state, then shakes and draws the
 * background, then updates damage and status text. The states run in order: initialization and
 * fade-in, the appear animation, the turn loop (act_battle_setup, act_select_act,
 * act_internal_calc, act_battle_anim), result calculation and result animation, then fade-out and
 * act_finalize, which tears the battle down and calls GameCore.BattleEnd. Most battle state is
 * shared through static BattleWork fields, GameCore.m_partyWork and the three unit managers, which
 * InternalCalc, BattleEffect and the command UIs also read and write. Scripted event battles are
 * selected by BattleWork.battle_opt == -3 and event_battle_id; they patch the party, enemies,
 * background, music or first action, and then the normal loop continues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace BattleLogic
{
    /// <summary>
    /// Holds every per-battle object: the units, their managers, the three command UIs, the effect
    /// player and the turn calculator. init_instancing recreates them for each battle. The static
    /// fields carry background raster and mask settings that draw() reads each frame.
    /// </summary>
    public class BattleScene
    {
        #region フィールド
        /// <summary>
        /// The eight debug monitors are the shared instances taken from BattleWork in
        /// init_debug_monitor. debug_monitor_setup writes a turn header to most of them each turn,
        /// and the result monitor collects growth, drop and gold logs.
        /// </summary>
        public debug_monitor _dm_target;          //デバッグモニター(ターゲットスタック)
        public debug_monitor _dm_skill;           //デバッグモニター(スキルスタック)
        public debug_monitor _dm_hirameki;        //デバッグモニター(ひらめきスタック)
        public debug_monitor _dm_turn_end;        //デバッグモニター(ターンエンド時ステータススタック)
        public debug_monitor _dm_result;          //デバッグモニター(リザルトスタック)
        public debug_monitor _dm_player;          //デバッグモニター(プレイヤーステータススタック)
        public debug_monitor _dm_enemy;           //デバッグモニター(エネミーステータススタック)
        public debug_monitor _dm_encount;         //デバッグモニター(モンスター決定スタック)
        /// <summary>
        /// _effect, _internal_calc, _cm, _cmd and _sarah_cmd are created fresh in init_instancing.
        /// All three command UIs receive Reset, CreateUiInfo, InfoStatusDraw and Update calls, but
        /// only the one matching the party's mode gets Init and the
        /// move_act_to_select_internal_calc callback.
        /// </summary>
        public BattleEffect _effect;              //演出処理
        public InternalCalc _internal_calc;       //内部計算
        public CommanderMode _cm;                 //司令官モード
        public CommandMode _cmd;                  //コマンドモード
        public SarahCommander _sarah_cmd;         //サラちゃんコマンダー

        public List<BattleCommander> battle_commander;
        public List<BattleCommanderTactics> battle_commander_tactics;
        /// <summary>
        /// Current state of the battle. execute() invokes it once per frame, and states move the
        /// battle on by assigning another method to it. It stays null until setup() is called, so
        /// execute() must not run before setup().
        /// </summary>
        private Action _act;
        /// <summary>
        /// _player_number is copied from the party size in init_player. _enemy_number is the
        /// monster_list count set in init_enemy; event battles 9 and 10 use it as the loop bound
        /// for HP scaling.
        /// </summary>
        private int _player_number;               //プレイヤー人数
        private int _enemy_number;                //エネミー人数
        /// <summary>
        /// Formation saved by init_scene before any event or ambush code changes it. Term writes it
        /// back to the party. update_works_by_battle_result overwrites it with 0 when a member
        /// leaves, so the restored formation matches the reduced party.
        /// </summary>
        public int _origin_formation;             //対戦前フォーメーション

        /// <summary>
        /// Set in init_player when a member wears armor id 199. init_battle_in_judge consumes and
        /// clears it: if Sys.Rand(0, 4) returns 0, the battle starts with the enemies taken from
        /// behind and the position check is skipped.
        /// </summary>
        private bool _sei_ou_no_buutsu_flag;

        /// <summary>
        /// Once-per-battle guard for all_dead_mess. Several lose paths call it, and the guard keeps
        /// the party-wiped message and lose action from being queued twice. init_scene clears it.
        /// </summary>
        private bool _dead_mess_set;                //全滅フラグ
        /// <summary>
        /// Set by the guwein-lose and run-away timers. When set, act_result_anim goes straight to
        /// battle_end and player_lose returns before touching the BGM. Term and init_scene clear
        /// it.
        /// </summary>
        private bool _force_battle_end = false;       //特定条件下の全滅は演出を見せずに強制終了

        public int actCharNum;             //有効キャラ数
        /// <summary>
        /// Number of units that act this turn. It is the party size minus one when a reserve
        /// character sits out, and event setups overwrite it (for example 2 for event 21, 1 in
        /// tournaments).
        /// </summary>
        public int memberMax;              //行動キャラ数

        /// <summary>
        /// turnNum is -1 until the first act_battle_setup pass, 0 during the opening wait, and then
        /// counts turns from 1. Term puts it back to -1.
        /// </summary>
        public int turnNum;                //現在のターン数
        /// <summary>
        /// Frame counter with two uses. At battle start it is preset either to 0, so the opening
        /// waits for a key, or to 2147483645, so it runs out on its own. The result states later
        /// reset it to 0 and count up to fixed frame limits.
        /// </summary>
        public int _result_end_timer;       //リザルト終了時間

        /// <summary>
        /// Only init_battle_in_judge sets this flag, for event battles 143 to 145, when the party's
        /// average attack speed reaches that event's threshold.
        /// </summary>
        public bool _preemptive_flag = false;   //先制優位フラグ

        /// <summary>
        /// Created empty in init_instancing and cleared in Term while the game is still in the
        /// BATTLE state.
        /// </summary>
        private List<List<int>> playerWazaPageList;

        /// <summary>
        /// _rasterOn is turned on by init_bg (or by the final-boss background swaps) when
        /// EffectData.raster_data has an entry for the background file name. While it or
        /// _rasterDebugOn is set, draw() uses RasterDraw instead of the shaken plain draw.
        /// </summary>
        public static bool _rasterOn = false;       //ラスター機能設定フラグ
        /// <summary>
        /// Besides forcing raster drawing, this flag makes every is_any_key* check return false, so
        /// waits that depend on a key press stall while it is on.
        /// </summary>
        public static bool _rasterDebugOn = false;         //ラスター機能デバッグONフラグ

        public BgMap bgMap;                         //BgMap 背景描画クラス
        /// <summary>
        /// Size of the ellipse cut out of the background when _is_bg_elipse_mask is set. init_bg
        /// resets both values to 0. draw() passes height/width as the ellipse's aspect.
        /// </summary>
        public static float _bg_elipse_mask_width = 0;     //背景に対して楕円マスクをかける際、楕円の横サイズ
        public static float _bg_elipse_mask_height = 0;    //背景に対して楕円マスクをかける際、楕円の縦サイズ
        /// <summary>
        /// _is_none_bg_raster turns off raster drawing only. Each of the other four flags makes
        /// draw() capture the background into render texture 0 first, and that flag's branch then
        /// redraws the texture with its effect.
        /// </summary>
        public static bool _is_none_bg_raster = false;     //[背景無しBG]  背景を表示しない
        public static bool _is_bg_elipse_mask = false;     //[背景楕円BG]  背景画像を楕円マスク処理する
        public static bool _is_daybrake_bg_eff = false;    //[昼下がりBG]  背景画像を鉛筆エフェクト処理する
        public static bool _is_jigendan_bg_eff = false;    //[時限断BG]  背景画像を時限断エフェクト処理する
        public static bool _is_ibiruwisupa_bg_eff = false; //[幻影BG]  背景画像をイビルウィスパーエフェクト処理する

        /// <summary>
        /// For both axes, x holds the cycle and y the swing loaded from EffectData.raster_data, and
        /// z is a phase that draw() advances each frame by _raster_parameter_vx or
        /// _raster_parameter_vy. With the default vy of 0.02, y.z reaches 1.0 after 50 frames.
        /// </summary>
        public static Vector4 _raster_parameter_x = new Vector4(0, 0, 0, 0);
        public static Vector4 _raster_parameter_y = new Vector4(6, 0.01f, 0, 0);
        public static float  _raster_parameter_vx = 0;
        public static float  _raster_parameter_vy = 0.02f;
        /// <summary>
        /// Extra pixel offsets added on top of the centred background position in both draw paths.
        /// init_bg resets them to 0 for each battle.
        /// </summary>
        public int _bg_draw_ofs_x = 0;                     //背景描画X位置オフセット
        public int _bg_draw_ofs_y = 0;                     //背景描画Y位置オフセット
        /// <summary>
        /// Value of GameCore.m_isResetDialogActive saved in act_initialize, which then disables the
        /// reset dialog for the battle. act_finalize restores it, except after the last battle.
        /// </summary>
        private bool _is_reset_dlg_pre_state;

        /// <summary>
        /// Used instead of bgMap for the two special-background event battles
        /// (nahato_zyi_ga_battle_flag and byuunei_btl_at_sky_flag). bgMap stays null in those
        /// battles.
        /// </summary>
        public SpecialBG sp_bg;                     //特殊背景描画クラス
        public Shake _bg_shaker;                    //背景シェイカー
        /// <summary>
        /// Six entries indexed by line-up position. Filled positions alias GameCore.m_playerWork
        /// entries. Positions whose _narabi is 255 get a new, unlinked PlayerWork.
        /// </summary>
        public PlayerWork [] _player_works;        //プレイヤーパーティデータ
        public PartyWork _party_work;               //パーティデータ
        /// <summary>
        /// Twenty units addressed by unit id: 0–9 are the player slots and 10–19 the enemy slots.
        /// Action target lists such as _you use these ids, which is why event actions target 10 for
        /// the first enemy.
        /// </summary>
        public BattleUnit [] _unit_all;             //全ユニット

        /// <summary>
        /// Ten player slots. Slot 5 holds the reserve or commander unit when one exists. Some event
        /// battles move enemy units into slots 1 or 3 as guests.
        /// </summary>
        public BattleUnit [] _unit_players;         //プレイヤー可変ユニット置き場
        public BattleUnit [] _unit_enemys;          //エネミー可変ユニット置き場
        /// <summary>
        /// _unit_all_mng wraps _unit_all. _player_mng and _enemy_mng wrap the player and enemy
        /// arrays. InternalCalc receives all three managers in init_internal_calc.
        /// </summary>
        public BattleUnitManager _unit_all_mng;     //全ユニット管理者
        public BattleUnitManager _player_mng;       //プレイヤーユニット管理者
        public BattleUnitManager _enemy_mng;        //エネミーユニット管理者

        /// <summary>
        /// When set, player_won returns right after the event-battle hooks, skipping growth, drops,
        /// gold and the victory BGM. The last battle and tournament wins set it.
        /// </summary>
        public bool _battle_result_skip_flag = false;

        private static Dictionary<string, int> amt = null;
        private static Predicate<int> amu = null;
        #endregion

        //標準的なコンストラクタ
        public BattleScene()
        {
        }

        /// <summary>
        /// Must run before the first execute(). Later battles restart from act_initialize because
        /// act_finalize assigns it again.
        /// </summary>
        public void setup()
        {
            _act = act_initialize; //act初期化
        }

        //本処理
        public void execute()
        {
            // The state may replace _act during this call, but the new state only runs on the next
            // frame. Shaking, the debug hook and drawing still run every frame in every state.
            _act();
            _bg_shaker.run();
            debug_command();
            // Drawing comes last, so the background and effect layers reflect whatever the state
            // changed earlier in this frame.
            draw();
        }

        //描画(Draw) はExecute内からすべてのActが処理後に実行します
        private void draw()
        {
            //背景がなければ処理しない
            if (bgMap == null && sp_bg == null) { return; }

            //背景をオフスクリーンにして、そこから　エフェクトのマスクを行うかどうか
            if (_is_bg_elipse_mask || _is_daybrake_bg_eff || _is_ibiruwisupa_bg_eff || _is_jigendan_bg_eff)
            {
                // Sends the background draws below into render texture 0. Each effect branch later
                // ends the capture with GS.EndRenderTexture(0) and draws the texture back with its
                // own treatment.
                GS.BeginRenderTexture(0);
            }

            //特殊BG、通常BGの区別
            if (BattleWork.nahato_zyi_ga_battle_flag || BattleWork.byuunei_btl_at_sky_flag)
            {
                // The two special-background battles draw sp_bg only. Raster, shake and the
                // ellipse mask are skipped for them.
                sp_bg.Draw();
            }
            else //それ以外
            {
                //背景ラスター設定
                if ((_rasterOn || _rasterDebugOn) && _is_none_bg_raster == false)
                {
                    // Raster mode centres the map with the same -6/+1 correction as the plain path
                    // but ignores the shaker, since RasterDraw moves the image itself.
                    bgMap.SetPos(bgMap.m_width / 2 - 6+ _bg_draw_ofs_x, bgMap.m_height / 2 + 1 + _bg_draw_ofs_y);
                    // Each frame adds the speed to the phase. For example, vx 0.05 moves x.z from
                    // 0 to 1.5 in 30 frames, which keeps the wave scrolling.
                    _raster_parameter_x.z = _raster_parameter_x.z + _raster_parameter_vx;
                    _raster_parameter_y.z = _raster_parameter_y.z + _raster_parameter_vy;
                    bgMap.RasterDraw(_raster_parameter_x, _raster_parameter_y);
                }
                else 
                {
                    // The shake offset is cast to int before being added, so sub-pixel shake
                    // values are dropped.
                    var bg_shake_pos = _bg_shaker.get_value();

                    bgMap.SetPos(bgMap.m_width / 2 - 6 + (int)bg_shake_pos.x + _bg_draw_ofs_x, bgMap.m_height / 2 + 1 + (int)bg_shake_pos.y + _bg_draw_ofs_y);
                    bgMap.Draw(true);
                }

                //背景エフェクト
                if (_is_bg_elipse_mask)
                {
                    // Ends the capture, then redraws texture 0 in four layers from z 2600 to 2603:
                    // a full copy, a cover rectangle, the ellipse, and a jittered copy.
                    GS.EndRenderTexture(0);

                    // A new random offset is taken each frame, so the top copy of the background
                    // jitters by a few pixels around its position.
                    var ofs_random_gap = Sys.Rand(-5, 5);
                    var ofs_random_gap_y = Sys.Rand(-5, 5);

                    // The ellipse is centred on a fixed point (270, 270), not on the background's
                    // position or offsets.
                    var center_x = 270;
                    var center_y = 270;

                    var x_size = _bg_elipse_mask_width;
                    var y_size = _bg_elipse_mask_height;

                    var draw_tex = GS.GetRenderTexture(0);
                    var tex_z = 2600;

                    GS.DrawTexture(0, 0, draw_tex, tex_z, 8, 1f, 0f);

                    // Fills the whole frame area, slightly oversized from (-4, -4), one layer
                    // above the first copy of the texture.
                    GS.FillRectZ(-4, -4, tex_z + 1, 968, 548, 0f);

                    // The last argument is the height/width ratio of the mask. For example, a
                    // width of 200 and a height of 100 passes 0.5.
                    GS.FillCircleZ(center_x, center_y, x_size, 32, tex_z + 2, 1, y_size / x_size);
                    
                    // The jittered copy goes on the top layer, and its last argument is 0.98
                    // instead of the 0 used for the base copy.
                    GS.DrawTexture(ofs_random_gap, ofs_random_gap_y, draw_tex, tex_z + 3, 0, 1f, 0.98f);
                }
            }

            //イビルウィスパー背景エフェクト
            if (_is_ibiruwisupa_bg_eff)
            {
                // Ends the capture and redraws it as a mosaic at z 2650. The mosaic parameters
                // come from GameCore.m_battle._effect, not from this instance's _effect field.
                GS.EndRenderTexture(0);

                GS.DrawMosaicTexture(0, 0, GS.GetRenderTexture(0), Color.white,
                    GameCore.m_battle._effect.ibiruParam, 2650, 8);
            }

            //昼下がりBG
            if (_is_daybrake_bg_eff)
            {             
                // Ends the capture and redraws it split by raster lines in BG mode at z 2651,
                // using the effect's daybreak parameters.
                GS.EndRenderTexture(0);

                GS.DrawRasterSplitTexture(0, -1, GS.GetRenderTexture(0), Color.white,
                    GS.RasterSplitMode.BG, GameCore.m_battle._effect.daybreBgExtendParam, 2651);
            }

            //時限断BG
            if (_is_jigendan_bg_eff)
            {                
                // Ends the capture, draws the texture unchanged at z 2650, then overlays a
                // raster-split copy in EFFECT_PC_0X76 mode one layer higher.
                GS.EndRenderTexture(0);

                var draw_tex = GS.GetRenderTexture(0);
                var tex_z = 2650;

                GS.DrawTexture(0, 0, draw_tex, tex_z, 8, 1f, 0f);

                GS.DrawRasterSplitTexture(0, -1, draw_tex, Color.white,
                    GS.RasterSplitMode.EFFECT_PC_0X76, GameCore.m_battle._effect.jigenParam, tex_z+1);
            }

            //エフェクト系は背景の後に書く
            _effect.Update();
            // Damage numbers and status strings are updated and drawn after the background and the
            // effect update, so they layer over both.
            CreateDamageUi.Update();
            CreateDamageUi.Draw();

            CreateStatusStr.Update();
            CreateStatusStr.Draw();
        }

        //デバッグコマンド
        private void debug_command()
        {
        }

        #region 状態操作
        //何かのキー入力かタッチがあった場合
        public bool is_any_key()
        {
            // Returns true while the screen is touched or menu input of the Normal type is
            // present. act_result_anim and battle_end use it to wait for a key.
            if (_rasterDebugOn) return false;
            return InputManager.is_touch() || (InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal) > 0);
        }

        //何かのキーが押されたフレームであればTRUE
        public bool is_any_key_down()
        {
            if (_rasterDebugOn) return false;
            // Same as is_any_key, but checks for a touch press starting this frame instead of a
            // held touch.
            return InputManager.is_touch_down() || (InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal) > 0);
        }

        //何かのキーが離されたフレームであればTRUE
        public bool is_any_key_up()
        {
            if (_rasterDebugOn) return false;
            // Checks only the Normal-type menu input. act_battle_setup uses it to end the opening
            // wait before the first turn.
            return InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal) > 0;
        }

        /// <summary>
        /// Reads menu input of the BattleCommand type. act_battle_setup waits on it to close the
        /// per-turn info window before command selection.
        /// </summary>
        public bool is_any_key_for_redmine13589()
        {
            if (_rasterDebugOn) return false;
            return InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.BattleCommand) > 0;
        }

        /// <summary>
        /// Same check as the method above, but for the BattleResult input type.
        /// </summary>
        public bool is_any_key_for_redmine14096()
        {
            if (_rasterDebugOn) return false;
            return InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.BattleResult) > 0;
        }

        //戦闘リセット
        public void reset()
        {
            // act_finalize runs the full teardown, including Term and GameCore.BattleEnd, before
            // BattleWork.software_reset clears the shared battle data.
            act_finalize();
            BattleWork.software_reset();
        }

        //戦闘からエスケープしたフレーム
        public void selected_escape()
        {
            // Plays the escape through the animation state. When the animation ends,
            // act_battle_anim sends any state other than CONTINUE on to act_result_calc.
            _act = act_battle_anim;
        }

        // パラメーター戦闘画面テスト用に最低限の初期化だけを行うコード
        public void setup_only_players()
        {
            // Runs only the object creation, scene reset and player setup, with no enemies,
            // background, effects or input. The players can be inspected, but the battle cannot be
            // run from this state.
            this.init_instancing();
            this.init_scene();
            this.init_player();
        }

        //登場演出中か
        public bool is_appear_anim()
        {
            // Delegate equality compares method and target, so this is true only while _act holds
            // this instance's act_appear_anim.
            return _act == act_appear_anim;
        }

        /// <summary>
        /// Public transitions used by other battle classes. The command UIs get
        /// move_act_to_select_internal_calc as the callback they call once commands are chosen.
        /// </summary>
        public void move_act_to_select_internal_calc()
        {
            _act = act_internal_calc;
        }

        public void move_act_to_select_result_calc()
        {
            _act = act_result_calc;
        }

        public void move_act_to_nahato_win()
        {
            _act = act_nahato_win_bg_anim;
        }

        public void move_act_to_nahato_run_away()
        {
            _act = act_rba_nahato_run_away;
        }

        //戦闘終了
        public void move_act_to_select_finalize()
        {
            // battle_end may not fade out at once. In some event losses it keeps itself as the
            // state until a key is pressed.
            battle_end();
        }

        //メッセージ終了待ち
        public void move_act_to_wait()
        {
            _act = act_message_wait;
        }

        public void move_act_to_finalize()
        {
            _act = act_finalize;
        }
        #endregion

        #region フォーメーションスキル操作
        public void commanded_form_skill(int id)
        {
            // Ids past the formation skill table fall back to the current formation's base skill.
            // That base id is stored 1-based, so 1 subtracts. A base id of 0 becomes -1 and the
            // method returns without marking anyone.
            if ( id >= DataTable.skill_formation_data_table.Count() )
            {
                var narabi = GameCore.m_partyWork._formation;
                var fd = DataTable.formation_base_data_table[narabi];

                id = fd._base_formation_skill_id - 1;
            }


            if (id == -1)
            {
                return;
            }

            // can_FormSkill fills BattleWork.ActFormSkill with the unit ids that can take part in
            // skill id.
            BattleWork.can_FormSkill(id);

            //参加するキャラ
            List<int> able_list = BattleWork.ActFormSkill;
            int able_num = able_list.Count;

            for (int i=0; i < able_num; i++) 
            {
                // The list holds unit ids, so it indexes the combined manager, where 0–9 are
                // player slots.
                _unit_all_mng[ able_list[i] ]._join_form_skill_flag = true;
            }
        }


        public void canseled_form_skill()
        {
            // Clears the join flag on all ten player slots, whatever ids commanded_form_skill
            // marked.
            foreach (var u in _unit_players)
            {
                u._join_form_skill_flag = false;
            }
        }
        #endregion

        //全滅メッセージ
        public void all_dead_mess()
        {
            // Returns at once after the first call in a battle, so later wipe paths do not queue a
            // second message or lose action.
            if (_dead_mess_set)
            {
                return;
            }

            PrivaRia.BattleMess bm = new PrivaRia.BattleMess();            
            bm.clear_mess();
            bm.SetWindowPos(160, 67);

            string mess = string.Empty;

            //日本語
            if (GameCore.m_userProfile.language == 0)
            {
                //[1] 「<PARTY_NAME>の\nパーティーは\n全滅した…」
                mess = _party_work._hero_name + "の\nパーティーは\n全滅した...";
            }
            else
            {
                // Non-Japanese profiles take the wipe text from menu text table 13, entry 299,
                // instead of building it from the hero's name.
                mess = MenuListText.GetText(13, 299);
            }
            
            bm.add_mess(mess);
            // An int.MaxValue wait combined with a key wait keeps the message up until the player
            // presses a key.
            bm.set_wait(int.MaxValue);
            bm.set_key_wait(true);
            bm.register_end();

            // The message is queued on the effect reached through GameCore.m_battle. The lose
            // action below is only appended; the caller then starts the animation with
            // SetUpAnimation.
            GameCore.m_battle._effect._mess_queue.Enqueue(bm);

            // battle_lose() turns this action into the loss step, and it is appended after any
            // actions already decided this turn.
            BattleAction action = new BattleAction();
            action.battle_lose();
            BattleWork.decide_actions.Add(action);

            _dead_mess_set = true;
        }

        #region 割り込みAPI
        public void interrupt_skill(BattleUnit acter,BattleUnit target, int skill_id, BattleSkillObject obj)
        {
            // The interrupt_*, skill_cancel_* and similar methods below are public pass-throughs
            // to InternalCalc. They need _internal_calc, which init_instancing creates, and all
            // the rules live in InternalCalc.
            _internal_calc.interrupt_skill(acter, target, skill_id, obj);
        }

        /// <summary>
        /// Overload that also passes the line and page where the interrupting skill should resume.
        /// </summary>
        public void interrupt_skill(BattleUnit acter, BattleUnit target, int skill_id, int cur_line, int cur_page, BattleSkillObject obj)
        {
            _internal_calc.interrupt_skill(acter, target, skill_id, cur_line, cur_page, obj);
        }

        public void interrupt_by_reviva(BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj)
        {
            _internal_calc.interrupt_by_reviva(acter, target, skill_id, obj);
        }

        // 反撃
        public void interrupt_by_counter(BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj)
        {
            _internal_calc.interrupt_by_counter(acter, target, skill_id, obj);
        }

        public void interrupt_by_counter2(BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj)
        {
            _internal_calc.interrupt_by_counter2(acter, target, skill_id, obj);
        }

        public void interrupt_by_mutoudori(BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj, bool mutoudori_seikou)
        {
            _internal_calc.interrupt_by_mutoudori(acter, target, skill_id, obj, mutoudori_seikou);
        }

        public void interrupt_by_magic_shield(BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj)
        {
            _internal_calc.interrupt_by_magic_shield(acter, target, skill_id, obj);
        }
        #endregion

        /// <summary>
        /// Same pass-through pattern: wall, slam, self-destruct overwrite, wing, mirror retarget
        /// and cancel requests all reach InternalCalc unchanged.
        /// </summary>
        public void interrupt_by_magic_wall(BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj)
        {
            _internal_calc.interrupt_by_magic_wall(acter, target, skill_id, obj);
        }

        public void interrupt_by_ground_slam(BattleUnit acter, BattleUnit target, int skill_id, BattleSkillObject obj)
        {
            _internal_calc.interrupt_by_ground_slam(acter, target, skill_id, obj);
        }

        public void overwrite_jibaku()
        {
            _internal_calc.overwrite_jibaku();
        }

        public void interrupt_by_hikari_no_tsubasa()
        {
            _internal_calc.interrupt_by_hikari_no_tsubasa();
        }

        public void target_change_by_fatal_mirror(int acter_id,int decoy_id)
        {
            _internal_calc.target_change_by_fatal_mirror(acter_id, decoy_id);
        }

        public void skill_cancel_by_badstatus(int acter_id)
        {
            _internal_calc.skill_cancel_by_badstatus(acter_id);
        }

        public void force_skill_cancel(int acter_id)
        {
            _internal_calc.force_skill_cancel(acter_id);
        }

        public void skill_cancel_undead_shihai_last_boss()
        {
            _internal_calc.skill_cancel_undead_shihai_last_boss();
        }

        /// <summary>
        /// Swaps the battle background to map/btl_d35c in the middle of a battle. Raster settings
        /// come from that file's EffectData.raster_data entry, or the defaults if there is none.
        /// BattleWork.bg_filename is left unchanged.
        /// </summary>
        public void change_last_bg_to_eclipse()
        {
            string bg_filename = "map/btl_d35c";
            var name = System.IO.Path.GetFileName(BattleWork.bg_filename);
            // raster_data is keyed by the bare file name without the "map/" folder, the same key
            // init_bg builds with Path.GetFileName.
            if (EffectData.raster_data.ContainsKey("btl_d35c"))
            {
                _rasterOn = true;
                _raster_parameter_x.x = EffectData.raster_data["btl_d35c"].x_cycle;
                _raster_parameter_x.y = EffectData.raster_data["btl_d35c"].x_swing;
                _raster_parameter_vx = EffectData.raster_data["btl_d35c"].x_speed;
                _raster_parameter_y.x = EffectData.raster_data["btl_d35c"].y_cycle;
                _raster_parameter_y.y = EffectData.raster_data["btl_d35c"].y_swing;
                _raster_parameter_vy = EffectData.raster_data["btl_d35c"].y_speed;
            }
            else
            {
                // Fallback values matching init_bg's: no horizontal wave, y cycle 12, swing 0.02,
                // speed 0.02, and both phases reset to 0.
                _rasterOn = false;
                _raster_parameter_x.x = 0;
                _raster_parameter_x.y = 0;
                _raster_parameter_x.z = 0;
                _raster_parameter_vx = 0;

                _raster_parameter_y.x = 12;
                _raster_parameter_y.y = 0.02f;
                _raster_parameter_y.z = 0;

                _raster_parameter_vy = 0.02f;
            }
            // WaitLoad blocks until the new map is loaded, so draw() never sees a half-loaded
            // background on the next frame.
            bgMap.Load(bg_filename, -1);
            bgMap.WaitLoad();
            // Recentres with the same -6/+1 correction draw() uses. Shake and the draw offsets are
            // added later by draw().
            bgMap.SetPos(bgMap.m_width / 2 - 6, bgMap.m_height / 2 + 1);
        }

        /// <summary>
        /// Reverse of change_last_bg_to_eclipse: loads map/btl_d35b with its raster settings or the
        /// defaults.
        /// </summary>
        public void change_last_bg_to_normal()
        {
            string bg_filename = "map/btl_d35b";
            var name = System.IO.Path.GetFileName(BattleWork.bg_filename);
            if (EffectData.raster_data.ContainsKey("btl_d35b"))
            {
                _rasterOn = true;
                _raster_parameter_x.x = EffectData.raster_data["btl_d35b"].x_cycle;
                _raster_parameter_x.y = EffectData.raster_data["btl_d35b"].x_swing;
                _raster_parameter_vx = EffectData.raster_data["btl_d35b"].x_speed;
                _raster_parameter_y.x = EffectData.raster_data["btl_d35b"].y_cycle;
                _raster_parameter_y.y = EffectData.raster_data["btl_d35b"].y_swing;
                _raster_parameter_vy = EffectData.raster_data["btl_d35b"].y_speed;
            }
            else
            {
                _rasterOn = false;
                _raster_parameter_x.x = 0;
                _raster_parameter_x.y = 0;
                _raster_parameter_x.z = 0;
                _raster_parameter_vx = 0;

                _raster_parameter_y.x = 12;
                _raster_parameter_y.y = 0.02f;
                _raster_parameter_y.z = 0;

                _raster_parameter_vy = 0.02f;
            }
            bgMap.Load(bg_filename, -1);
            bgMap.WaitLoad();
            bgMap.SetPos(bgMap.m_width / 2 - 6, bgMap.m_height / 2 + 1);
        }

        /// <summary>
        /// True only while command selection (act_select_act) is the current state.
        /// </summary>
        public bool can_edit_by_debug_command()
        {
            bool canEdit = false;

            canEdit |= _act == act_select_act;

            return canEdit;
        }

        #region 課金ダンジョンスタンプ数対応
        public void add_astral_counter(int cnt)
        {
            // The stamp counters are only passed to InternalCalc during the last battle; calls in
            // other battles do nothing.
            if (BattleWork.last_battle_flag == false) return;
            this._internal_calc.add_astral_counter(cnt);
        }

        public void add_abyss_counter(int cnt)
        {
            if (BattleWork.last_battle_flag == false) return;
            this._internal_calc.add_abyss_counter(cnt);
        }
        #endregion 課金ダンジョンスタンプ数対応


        /// <summary>
        /// Opening sequence. Each effect step returns false until it finishes, and every frame
        /// rechecks them in order, so a later step starts only after the earlier ones report done.
        /// </summary>
        private void act_appear_anim()
        {
            if (!this._effect.AppearJumpUndine())
            {
                return;
            }

            if (!this._effect.AppearJumpCharacters())
            {
                return;
            }

            if (!this._effect.monster_appear_anim_end())
            {
                return;
            }

            if (!this._effect.OpeningEventBattleSpin(BattleEffect.EventBattleIdNone))
            {
                return;
            }

            // The battle windows start appearing only after all four opening animations have
            // finished.
            this._effect.StartWindowAppear();

            // Formation-confused, ambushed and event 143–145 battles start the timer at 0, so the
            // first-turn wait in act_battle_setup holds until a key is pressed. Otherwise it
            // starts at 2147483645: the first ++ gives 2147483646 and the second reaches
            // int.MaxValue, so the wait ends by itself on its second pass.
            this._result_end_timer = BattleWork.formation_confused_flag || BattleWork.take_enemys_behind_flag || PrivaRia.Math.is_in(BattleWork.event_battle_id, 143, 145) ? 0 : 2147483645;

            //戦闘続行する上で必要なフラグ操作
            for (int k=0; k < 10; k++)
            {
                // Snapshots life for slots 0–9 on each side. Player k is unit id k and enemy k is
                // unit id k + 10 in the combined manager.
                BattleWork.is_player_live[k] = this._unit_all_mng[k].is_live();
                BattleWork.is_enemy_live[k] = this._unit_all_mng[k + 10].is_live();
            }

            // Terrain and weather effects are switched on for the command phase, except in the
            // opening event battles and the two town/forest event battles.
            if( !BattleWork.op_ev_btl_flag && !BattleWork.nahato_zyi_ga_town_flag && !BattleWork.nahato_zyi_ga_forest_flag )
            {
                _effect.chisou_eff_change(true);
            }

            _act = act_battle_setup;
        }

        private void act_battle_anim()
        {
            // Waits until BattleEffect leaves its animation phase, then either goes back to the
            // turn loop or goes to results, depending on battle_state_id.
            if (_effect.isAnimPhase == false)
            {
                // 全体攻撃アニメ終了待ち
                if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.CONTINUE)
                {
                    // 戦闘続行時：次のターン行動選択へ
                    if (BattleWork.op_ev_btl_flag == false)
                    {
                        // Opening event battles skip the command UIs, so their info is only
                        // rebuilt when op_ev_btl_flag is false.
                        _cm.CreateUiInfo();
                        _cmd.CreateUiInfo();
                        _sarah_cmd.CreateUiInfo();
                    }
                    this._act = act_battle_setup;
                    if (BattleWork.op_ev_btl_flag == false)
                    {
                        _effect.chisou_eff_change(true);
                    }
                }
                else
                {
                    // 戦闘終了時：リザルトへ
                    _act = act_result_calc;
                }
            }
        }

        //戦闘を続けるか、終了するかの判定
        private void act_battle_setup()
        {
            if (BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE)
            {
                // 戦闘終了
                _act = act_result_calc;

                // Lose-type endings first play the wipe message and lose action through
                // act_battle_anim. When that finishes, act_battle_anim sees a non-CONTINUE state
                // and moves to act_result_calc.
                if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE ||
                    BattleWork.battle_state_id == BattleWork.kind_id_battle_state.END_LOSE ||
                    BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD)
                {

                    //全滅
                    all_dead_mess();

                    // Overrides the act_result_calc assignment above; result calculation comes
                    // after the animation instead.
                    _act = act_battle_anim;
                    _effect.SetUpAnimation(BattleWork.decide_actions, true);
                }

                return;
            }

            //何かしらの演出中
            if (GS.WaitIsEnd() == false) { return; }
            // Waits for both the global GS wait timer and any event animation before starting a
            // turn.
            if (_effect.is_event_anim_end() == false) { return; }

            // In the town and forest event battles this state returns every frame. Only a public
            // move_act_* call moves the battle on.
            if(BattleWork.nahato_zyi_ga_town_flag || BattleWork.nahato_zyi_ga_forest_flag){ return; }

            // First pass only. If the event opening replaced _act with act_battle_anim, the
            // turn-start resets run now and this method returns. The animation later comes back
            // here with turnNum 0, or 1 in the monika_get_back case, which increments as well.
            if (this.turnNum == -1)
            {
                event_battle_turn_start_mess();
                this.turnNum++;

                // Detects whether event_battle_turn_start_mess queued an opening message or
                // action. If it did not, control falls through to the normal first-turn logic in
                // the same frame.
                if (_act != act_battle_setup)
                {
                    reset_character();   //キャラクタ情報リセット

                    //吹き出し削除
                    _effect.StartWindowDelete();

                    _cmd.Reset();
                    _cm.Reset();
                    _sarah_cmd.Reset();

                    return;
                }
            }

            //イベント戦闘とそうでない場合での次アクション行動処理
            if(BattleWork.op_ev_btl_flag)
            {
                // Opening event battles have a pre-built action in decide_actions, so they go
                // straight to calculation without command selection.
                _act = act_internal_calc;
                return;
            }

            // From turn 1 on, the info window and status are drawn every frame, and the turn only
            // starts once BattleCommand-type input arrives.
            if(this.turnNum > 0)
            {
                //情報窓描画
                BattleUIInfo.IsInfoDraw = true;

                //ステータス情報描画
                _cm.InfoStatusDraw();
                _cmd.InfoStatusDraw();
                _sarah_cmd.InfoStatusDraw();

                if(is_any_key_for_redmine13589() == false) { return; }

                //情報窓起動フラグを降ろす
                BattleUIInfo.IsInfoDraw = false;
            }
            else if ((++this._result_end_timer) >= int.MaxValue || this.is_any_key_up())
            {
                // The opening wait (turnNum 0) ends either when the preset timer reaches
                // int.MaxValue or on Normal-type menu input. The shaker is reset and the opening
                // windows are removed.
                this._bg_shaker.setup(1, 0, 0, 0, 0);
                this._effect.StartWindowDelete();
            }
            else
            {
                return;
            }

            // Shared turn start: clears selections, commands and the decided-action list, resets
            // the three command UIs, then increments turnNum, so the first real turn is 1.
            reset_character();       //キャラクタ情報リセット
            reset_work();
            _effect.StartWindowDelete();

            _cmd.Reset();
            _cm.Reset();
            _sarah_cmd.Reset();

            turnNum++;    //ターン数インクリメント

            // Runs after the increment, so the monitors show the number of the turn about to be
            // played.
            debug_monitor_setup();

            // Command selection waits here until a command UI calls
            // move_act_to_select_internal_calc.
            _act = act_select_act;
        }

        //キャラクタ情報リセット
        private void reset_character()
        {
            BattleWork._act_count = 0;             //行動数リセット

            // Clears each line-up slot's chosen skill and target to -1, meaning nothing is chosen
            // yet, before the next command selection.
            foreach (var charaInfo in _player_works)
            {
                charaInfo._selectSkillId = -1;    //選択スキルIDリセット
                charaInfo._selectTargetNum = -1;  //ターゲットリセット
            }
        }

        //現在のターン数表示
        private void debug_monitor_setup()
        {
            _dm_target.color_reset();
            _dm_target.push_indent();
            // D2 pads the turn number to two digits, so turn 3 is written as "03".
            _dm_target.write("  ◇◆ " + turnNum.ToString("D2") + " ターン目 ◆◇");
            _dm_target.push_indent();
   
            _dm_skill.color_reset();
            _dm_skill.push_indent();
            _dm_skill.write("  ◇◆ " + turnNum.ToString("D2") + " ターン目 ◆◇");

            // While quick time is running, the skill monitor also shows how many turns remain.
            if (BattleWork.quick_time_counter > 0)
            {
                _dm_skill.write("  ※ クイックタイム 発動中!! 残り" + BattleWork.quick_time_counter + " ターン ※");
            }

            _dm_skill.push_indent();

            _dm_hirameki.color_reset();
            _dm_hirameki.push_indent();
            _dm_hirameki.write("  ◇◆ " + turnNum.ToString("D2") + " ターン目 ◆◇");
            _dm_hirameki.push_indent();

            _dm_turn_end.color_reset();
            _dm_turn_end.push_indent();
            _dm_turn_end.write("  ◇◆ " + turnNum.ToString("D2") + " ターン目 ◆◇");
            _dm_turn_end.push_indent();

            _dm_player.set_col(Color.white, new Color(0.0f, 0.0f, 0.5f, 0.375f));
            _dm_player.push_indent();
            _dm_player.write("  ◇◆ " + turnNum.ToString("D2") + " ターン目 ◆◇");
            _dm_player.push_indent();

            _dm_enemy.set_col(Color.white, new Color(0.5f, 0.0f, 0.0f, 0.375f));
            _dm_enemy.push_indent();
            _dm_enemy.write("  ◇◆ " + turnNum.ToString("D2") + " ターン目 ◆◇");
            _dm_enemy.push_indent();

            // Logs line-up slots 0–4 of each side, skipping slots flagged empty.
            for (int i = 0; i < 5; i++)
            {
                var u = _player_mng[i];
                if (u._empty_flag) { continue; }
                _dm_player.set_text("並び順 " + i + " : ");
                u.debug_disp(_dm_player);
                _dm_player.push_indent();
            }

            for (int i = 0; i < 5; i++)
            {
                var u = _enemy_mng[i];
                if (u._empty_flag) { continue; }
                _dm_enemy.set_text("並び順 " + i + " : ");
                u.debug_disp(_dm_enemy);
                _dm_enemy.push_indent();                
            }

            // Enemy slots 5–7 are logged only in event battles 9 and 10 (event_battle_id - 1 of 8
            // or 9), the battles that field eight enemies.
            if (PrivaRia.Math.is_out(BattleWork.event_battle_id - 1, 8, 9)) { return; }

            for (int i = 5; i < 8; i++)
            {
                var u = _enemy_mng[i];
                if (u._empty_flag) { continue; }
                _dm_enemy.set_text("並び順 " + i + " : ");
                u.debug_disp(_dm_enemy);
                _dm_enemy.push_indent();
            }
        }

        //イベント戦闘開始時のメッセージ
        private void event_battle_turn_start_mess()
        {
            //通常戦闘ならば処理しない
            if (BattleWork.battle_opt != -3) { return; }
            //最初の行動直前のみ
            if (turnNum != -1) { return; }

            // Scripted opening that replaces any decided actions with one enemy action using skill
            // 15. The action's _you list takes the slots of the player units with ids 0 and 6
            // among the first three slots, and the id-0 unit's first matching weapon kind goes
            // into _use_spell.
            if (BattleWork.monika_get_back_flag)
            {
                BattleWork.decide_actions.Clear();
                BattleAction fasMonsterAction = new BattleAction();

                // Only the skill name is taken from EnemyBattleSkillTable entry 29; the animation
                // type, number and skill id are set directly below.
                EnemyBattleSkillData fasMonsterData = EnemyBattleSkillDataTable.EnemyBattleSkillTable[29];

                fasMonsterAction._animationType = 8;
                fasMonsterAction._animationNum = 0;

                fasMonsterAction._skillName = (GameCore.m_userProfile.language == 0) ? fasMonsterData._skillName : fasMonsterData._skillNameEng;
                fasMonsterAction._skill_id = 15;

                int myAgentID = -1;
                int ordealID = -1;
                int myID = -1;

                for (int i = 0; i < 3; i++)
                {
                    myID = _unit_players[i]._player_or_enemy_id;

                    if (myID == 0)
                    {
                        myAgentID = i;

                        //射撃系武器を探す
                        int supremeLeaderNum = -1;
                        int wepItem = -1;
                        BattleUnit agent = _unit_players[i];
                        // Scans up to four weapon slots and stops at the first weapon whose kind
                        // id is 1, 2, 4, 18 or 8. If none matches, -1 is stored.
                        for (int j = 0; j < 4 && supremeLeaderNum == -1; j++)
                        {
                            wepItem = agent._weapon_manager.get_weapon_kind_id(j);
                            if (wepItem == 1 || wepItem == 2 || wepItem == 4 || wepItem == 18 || wepItem == 8)
                            {
                                supremeLeaderNum = wepItem;
                            }
                        }

                        fasMonsterAction._use_spell.Add(supremeLeaderNum);
                    }

                    if (myID == 6)
                    {
                        ordealID = i;
                    }
                }

                // Holds line-up slot indices of the two units, not unit ids. A value stays -1 if
                // no unit with that id was found in slots 0–2.
                fasMonsterAction._you.Add(myAgentID);
                fasMonsterAction._you.Add(ordealID);

                // The unit with id 0 sits out the rest of the battle once the opening action has
                // run.
                _unit_players[myAgentID]._is_not_join_flag = true;

                BattleWork.decide_actions.Add(fasMonsterAction);

                _effect.SetUpAnimation(BattleWork.decide_actions, true);
                _act = act_battle_anim;
                // Together with the increment in act_battle_setup this leaves turnNum at 1. The
                // next setup pass therefore takes the info-window path, not the opening wait.
                this.turnNum++;

                return;
            }

            int evID = BattleWork.event_battle_id;

            PrivaRia.BattleMess bm = new PrivaRia.BattleMess();
            bm.clear_mess();
            bm.SetWindowPos(160, 67);

            if (GameCore.m_userProfile.language == 0)
            {
                // The two switches hold the same event ids with Japanese and English lines. For
                // 113–115 the line is split by a wait of 20 between its two parts.
                switch (evID)
                {
                    case 31:
                        bm.add_mess("楽しい夢の世界へ\nようこそ・・・");
                        bm.set_wait(40);
                        break;
                    case 113:
                    case 114:
                    case 115:
                        bm.add_mess("お主らの弓の腕を\n");
                        bm.set_wait(20);
                        bm.add_mess("見せてもらおう");
                        break;
                    case 141:
                        bm.add_mess("その生命の力を\n試させてもらおう");
                        break;
                    case 142:
                        bm.add_mess("魅力で勝負!");
                        break;
                    case 236:
                        bm.add_mess("我らツヴァイク\nじごくの壁のあつさを思い知れ!");
                        bm.set_wait(40);
                        break;
                    // Events without an opening line release the message object and return with
                    // _act unchanged, so act_battle_setup carries on with the normal first turn.
                    default:
                        bm.Release();
                        return;
                }
            }
            else
            {
                switch (evID)
                {
                    case 31:
                        bm.add_mess("Welcome to my\ndreamworld of wonders.");
                        bm.set_wait(40);
                        break;
                    case 113:
                    case 114:
                    case 115:
                        bm.add_mess("Let's see what you can\n");
                        bm.set_wait(20);
                        bm.add_mess("do with a bow!");
                        break;
                    case 141:
                        bm.add_mess("Allow me to test\nyour life force.");
                        break;
                    case 142:
                        bm.add_mess("This is a battle of charm!");
                        break;
                    case 236:
                        bm.add_mess("We are Zweig.\nFeel the walls of hell!");
                        bm.set_wait(40);
                        break;
                    default:
                        bm.Release();
                        return;
                }
            }

            // register_end closes the message before queuing. The interrupt action added to
            // decide_actions makes the animation phase stop and show it.
            bm.register_end();
            this._effect._mess_queue.Enqueue(bm);

            BattleAction act = new BattleAction();
            act.event_message_interrupt();
            BattleWork.decide_actions.Add(act);

            _effect.SetUpAnimation(BattleWork.decide_actions, true);
            _act = act_battle_anim;
        }

        /// <summary>
        /// Like the other ed_btl_* methods, this sets up a fixed party (battle mode, formation,
        /// six-slot line-up), picks a background from btl_bg_table and queues one pre-built action.
        /// op_ev_btl_flag then makes the battle play that action and end as END_WIN without command
        /// selection.
        /// </summary>
        private void ed_btl_1()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            // commander_flag follows the mode just written: mode 1 turns it on and mode 0 turns it
            // off.
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 1;

            // Each row is one line-up slot: column 0 goes to _tsuikajun and column 1 to _narabi.
            int[,] pt_mb = { { 0, 13 }, { 6, 3 }, { 5, 28 }, { 3, 9 }, { 1,23 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;

            // flag_setup_by_narabi runs before calc_formation, so the formation is computed from
            // the new line-up.
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            // init_bg runs later and replaces this name whenever the event's sp_battle entry has a
            // background id of 0 or more. This name is only loaded if that id is negative.
            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[127];

            BattleAction action1 = new BattleAction();
            action1.event_message_interrupt();

            // _me holds acting line-up slots and _you holds unit ids, so 10 is the first enemy
            // slot in _unit_all.
            action1._me.Add(0);

            action1._you.Add(10);

            // Each target in _you needs one entry in every per-target result list (hit, miss,
            // invalid, motion, health, avoid).
            action1._is_hit.Add(true);
            action1._miss.Add(false);
            action1._is_invalid.Add(false);
            action1._dmg_motion_invalid_flag.Add(false);
            action1._helth.Add(0);
            action1._avoid.Add(AvoidType.NONE);

            // Type 0 actions take their animation number from BattleSkillTable. The skill name
            // comes from menu text table 8 at skill id + 1 (104 here for skill 103).
            action1._animationNum = BattleSkillDataTable.BattleSkillTable[103]._animationNum[0];
            action1._animationType = 0;
            action1._skillName = MenuListText.GetText(8, 104);
            action1._skill_id = 103;

            // Fills the per-actor status lists with one neutral entry per actor, and also appends
            // a 0 to _use_spell for each actor.
            for (int i = 0; i < action1._me.Count; ++i)
            {
                action1._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action1._me_bad_status_blind.Add(false);
                action1._me_bad_status_poison.Add(false);
                action1._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action1._use_spell.Add(0);
            }

            for (int i = 0; i < action1._you.Count; ++i)
            {
                action1._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action1._you_bad_status_blind.Add(false);
                action1._you_bad_status_poison.Add(false);
                action1._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action1);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Mode 1 (commander) variant: three actors, each with its own _use_spell value. Type 2
        /// takes the name from text table 11 at animation id + 1.
        /// </summary>
        private void ed_btl_2()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 2;

            int[,] pt_mb = { { 2, 3 }, { 6, 25 }, { 5, 18 }, { 3, 12 }, { 1,20 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;

            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();            

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[219];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);
            action0._me.Add(1);
            action0._me.Add(2);

            action0._use_spell.Add(1);
            action0._use_spell.Add(5);
            action0._use_spell.Add(19);

            action0._you.Add(10);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = 4;
            action0._animationType = 2;
            action0._skillName = MenuListText.GetText(11, 5);
            action0._skill_id = 4;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Same single-actor pattern as ed_btl_1, with skill 51 on formation 0.
        /// </summary>
        private void ed_btl_3()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 0;

            int[,] pt_mb = { { 0, 9 }, { 6, 2 }, { 5, 8 }, { 3, 17 }, { 1,31 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();           

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[101];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[51]._animationNum[0];
            action0._animationType = 0;
            action0._skillName = MenuListText.GetText(8, 52);
            action0._skill_id = 51;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Single-actor setup that also adds _use_spell 19 before the per-actor padding adds its
        /// own 0.
        /// </summary>
        private void ed_btl_4()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 5;

            int[,] pt_mb = { { 0, 28}, { 6, 8 }, { 5, 17 }, { 3, 0},{ 1,6},{ 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[167];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[125]._animationNum[0];
            action0._animationType = 0;
            action0._use_spell.Add(19);
            action0._skillName = MenuListText.GetText(8, 126);
            action0._skill_id = 125;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Commander-mode setup whose one action hits all five enemy slots 10–14. Each target gets
        /// its own block of result entries.
        /// </summary>
        private void ed_btl_5()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 7;

            int[,] pt_mb = { { 2, 23 }, { 6, 30 }, { 5, 17 }, { 3, 29}, { 1,31},{ 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[37];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);
            action0._me.Add(3);
            action0._me.Add(4);

            action0._use_spell.Add(4);
            action0._use_spell.Add(5);
            action0._use_spell.Add(1);

            action0._you.Add(10);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._you.Add(11);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._you.Add(12);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._you.Add(13);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._you.Add(14);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = 48;
            action0._animationType = 2;
            action0._skillName = MenuListText.GetText(11, 49);
            action0._skill_id = 48;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Single-actor setup with skill 165 on formation 10.
        /// </summary>
        private void ed_btl_6()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 10;

            int[,] pt_mb = { { 0, 0 }, { 6, 6 }, { 5, 1 }, { 3, 2 }, { 1, 18 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[273];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[165]._animationNum[0];
            action0._animationType = 0;
            action0._skillName = MenuListText.GetText(8, 166);
            action0._skill_id = 165;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Two actors target one enemy. _value carries a single -10000 entry for that target.
        /// </summary>
        private void ed_btl_7()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 6;

            int[,] pt_mb = { { 2, 14 }, { 6, 30 }, { 5, 19 }, { 3, 4 }, { 1, 18 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[215];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);
            action0._me.Add(1);

            action0._use_spell.Add(0);
            action0._use_spell.Add(0);

            action0._you.Add(10);

            action0._value.Add(-10000);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = 25;
            action0._animationType = 2;
            action0._skillName = MenuListText.GetText(11, 26);
            action0._skill_id = 25;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Four actors (slots 1–4) with zero _use_spell entries and the same single -10000 _value.
        /// </summary>
        private void ed_btl_8()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 3;

            int[,] pt_mb = { { 2, 5 }, { 6, 13 }, { 5, 3 }, { 3, 25 }, { 1, 18 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[292];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(1);
            action0._me.Add(2);
            action0._me.Add(3);
            action0._me.Add(4);

            action0._use_spell.Add(0);
            action0._use_spell.Add(0);
            action0._use_spell.Add(0);
            action0._use_spell.Add(0);

            action0._you.Add(10);

            action0._value.Add(-10000);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = 8;
            action0._animationType = 2;
            action0._skillName = MenuListText.GetText(11, 9);
            action0._skill_id = 8;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Single-actor setup with skill 120 on formation 2.
        /// </summary>
        private void ed_btl_9()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 2;

            int[,] pt_mb = { { 0, 25 }, { 6, 7 }, { 5, 20 }, { 3, 1 }, { 1, 21 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[10];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[120]._animationNum[0];
            action0._animationType = 0;
            action0._skillName = MenuListText.GetText(8, 121);
            action0._skill_id = 120;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Single-actor setup with skill 70 on formation 3.
        /// </summary>
        private void ed_btl_10()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 3;

            int[,] pt_mb = { { 0, 1 }, { 6, 20 }, { 5, 24 }, { 3, 6 }, { 1, 0 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[231];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[70]._animationNum[0];
            action0._animationType = 0;
            action0._skillName = MenuListText.GetText(8, 71);
            action0._skill_id = 70;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Single-actor setup with skill 28 on formation 1.
        /// </summary>
        private void ed_btl_11()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 1;

            int[,] pt_mb = { { 0, 7 }, { 6, 5 }, { 5, 6 }, { 3, 10 }, { 1,20 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[173];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[28]._animationNum[0];
            action0._animationType = 0;
            action0._skillName = MenuListText.GetText(8, 29);
            action0._skill_id = 28;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Commander-mode setup with four actors all using _use_spell 2, aimed at enemy slots
        /// 10–12.
        /// </summary>
        private void ed_btl_12()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 3;

            int[,] pt_mb = { { 2, 28 }, { 6, 9 }, { 5, 7 }, { 3, 10 }, { 1, 30 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;

            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[274];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(1);
            action0._me.Add(2);
            action0._me.Add(3);
            action0._me.Add(4);

            action0._use_spell.Add(2);
            action0._use_spell.Add(2);
            action0._use_spell.Add(2);
            action0._use_spell.Add(2);

            action0._you.Add(10);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._you.Add(11);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._you.Add(12);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = 9;
            action0._animationType = 2;
            action0._skillName = MenuListText.GetText(11, 10);
            action0._skill_id = 9;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Single-actor setup with skill 66 on formation 10.
        /// </summary>
        private void ed_btl_13()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 10;

            int[,] pt_mb = { { 0, 26 }, { 6, 18 }, { 5, 16 }, { 3, 21 }, { 1, 12 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[34];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[66]._animationNum[0];
            action0._animationType = 0;
            action0._skillName = MenuListText.GetText(8, 67);
            action0._skill_id = 66;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Single-actor setup with skill 123. Unlike the others, its target entry is marked
        /// _is_invalid true.
        /// </summary>
        private void ed_btl_14()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 6;

            int[,] pt_mb = { { 0, 16 }, { 6, 15 }, { 5, 8 }, { 3, 5 }, { 1, 7 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[147];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(true);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[123]._animationNum[0];
            action0._animationType = 0;
            action0._skillName = MenuListText.GetText(8, 124);
            action0._skill_id = 123;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Single-actor setup with skill 213 on formation 8.
        /// </summary>
        private void ed_btl_15()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 8;

            int[,] pt_mb = { { 0, 8 }, { 6, 25 }, { 5, 20 }, { 3, 12 }, { 1,9 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[251];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);

            action0._you.Add(10);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = BattleSkillDataTable.BattleSkillTable[213]._animationNum[0];
            action0._animationType = 0;
            action0._skillName = MenuListText.GetText(8, 214);
            action0._skill_id = 213;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Five actors (slots 0–4) target enemy 10 with a -10000 _value, shown as type 2 animation
        /// 13.
        /// </summary>
        private void ed_btl_16()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 6;

            int[,] pt_mb = { { 2, 18 }, { 6, 2 }, { 5, 6 }, { 3, 15 }, { 1, 24 }, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[314];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);
            action0._me.Add(1);
            action0._me.Add(2);
            action0._me.Add(3);
            action0._me.Add(4);

            action0._use_spell.Add(0);
            action0._use_spell.Add(0);
            action0._use_spell.Add(0);
            action0._use_spell.Add(0);
            action0._use_spell.Add(0);

            action0._you.Add(10);

            action0._value.Add(-10000);

            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = 13;
            action0._animationType = 2;
            action0._skillName = MenuListText.GetText(11, 14);
            action0._skill_id = 13;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Commander-mode setup with three actors using 4, 5 and 2 against enemy 10, animation 51.
        /// </summary>
        private void ed_btl_17()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 5;

            int[,] pt_mb = { { 2, 24 }, { 6, 18 }, { 5, 3 }, { 3, 19 }, { 1, 15 }, { 2, 2 } };
            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;
            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[216];

            BattleAction action0 = new BattleAction();
            action0.event_message_interrupt();

            action0._me.Add(0);
            action0._me.Add(3);
            action0._me.Add(4);

            action0._use_spell.Add(4);
            action0._use_spell.Add(5);
            action0._use_spell.Add(2);

            action0._you.Add(10);
            action0._is_hit.Add(true);
            action0._miss.Add(false);
            action0._is_invalid.Add(false);
            action0._dmg_motion_invalid_flag.Add(false);
            action0._helth.Add(0);
            action0._avoid.Add(AvoidType.NONE);

            action0._animationNum = 51;
            action0._animationType = 2;
            action0._skillName = MenuListText.GetText(11, 52);
            action0._skill_id = 51;

            for (int i = 0; i < action0._me.Count; ++i)
            {
                action0._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._me_bad_status_blind.Add(false);
                action0._me_bad_status_poison.Add(false);
                action0._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action0._use_spell.Add(0);
            }

            for (int i = 0; i < action0._you.Count; ++i)
            {
                action0._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action0._you_bad_status_blind.Add(false);
                action0._you_bad_status_poison.Add(false);
                action0._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action0);
            BattleWork.op_ev_btl_flag = true;
        }
        
        /// <summary>
        /// Rebuilds the party from the last_* values BattleWork holds instead of a fixed table, and
        /// replays BattleWork.last_boss_fatal_skill as the only action. Unlike the others it does
        /// not call flag_setup_by_narabi or calc_formation.
        /// </summary>
        private void ed_btl_18()
        {
            PartyWork party = GameCore.m_partyWork;

            party._battle_mode = (BattleWork.last_is_commander == true) ? 1 : 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = BattleWork.last_formation;

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = BattleWork.last_tsuika[i];
                party._narabi[i] = BattleWork.last_narabi[i];
            }

            party._party_number = BattleWork.last_join_num;

            BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[316];

            BattleWork.decide_actions.Add(BattleWork.last_boss_fatal_skill);

            BattleWork.op_ev_btl_flag = true;
        }
        
        /// <summary>
        /// Resets the event flags, then derives every event flag from event_battle_id. The op_btl_*
        /// and ed_btl_* setups run first because they can change event_battle_id and
        /// op_ev_btl_flag.
        /// </summary>
        private void init_event_battle_flag_setup()
        {
            //イベント戦闘フラグ
            BattleWork.op_ev_btl_flag = false;
            BattleWork.ed_ev_btl_flag = false;

            BattleWork.demo_battle_flag = false;

            // Ordinary battles force event_battle_id to 0, which makes every id-based flag below
            // false (0 - 1 matches none of the tested values).
            if (BattleWork.battle_opt != -3)
            {
                BattleWork.event_battle_id = 0;
                return;
            }

            // Event ids 241–244 build opening scenes. op_btl_242 rewrites event_battle_id to 21
            // before the flags below are derived.
            switch (BattleWork.event_battle_id)
            {
                case 241:
                    this.op_btl_241();
                    break;
                case 242:
                    this.op_btl_242();
                    break;
                case 243:
                    this.op_btl_243();
                    break;
                case 244:
                    this.op_btl_244();
                    break;
                default:
                    break;
            }

            // Table indexed by event_battle_id - 200: id 200 runs ed_btl_1, 203 runs ed_btl_4, and
            // 217 runs ed_btl_18.
            System.Action[] ed_btl = new System.Action[] {
            new System.Action(ed_btl_1)
            ,new System.Action(ed_btl_2)
            ,new System.Action(ed_btl_3)
            ,new System.Action(ed_btl_4)
            ,new System.Action(ed_btl_5)
            ,new System.Action(ed_btl_6)
            ,new System.Action(ed_btl_7)
            ,new System.Action(ed_btl_8)
            ,new System.Action(ed_btl_9)
            ,new System.Action(ed_btl_10)
            ,new System.Action(ed_btl_11)
            ,new System.Action(ed_btl_12)
            ,new System.Action(ed_btl_13)
            ,new System.Action(ed_btl_14)
            ,new System.Action(ed_btl_15)
            ,new System.Action(ed_btl_16)
            ,new System.Action(ed_btl_17)
            ,new System.Action(ed_btl_18)
            };

            // The range 200..217 comes from the table length, so adding an entry extends the
            // accepted ids by one.
            if (PrivaRia.Math.is_in(BattleWork.event_battle_id, 200, 200 + (ed_btl.Length - 1)))
            {
                ed_btl[BattleWork.event_battle_id - 200]();
                BattleWork.ed_ev_btl_flag = true;
            }
            
            // Most flags compare event_battle_id - 1. For example, event id 9 sets
            // nezumi_none_nekoirazu_event_flag, and 21 (also the id op_btl_242 leaves) sets
            // byuunei_btl_at_ground_flag.
            BattleWork.nezumi_none_nekoirazu_event_flag = BattleWork.event_battle_id - 1 == 8;
            BattleWork.nezumi_has_nekoirazu_event_flag = BattleWork.event_battle_id - 1 == 9;
            BattleWork.nezumi_event_flag = BattleWork.nezumi_none_nekoirazu_event_flag || BattleWork.nezumi_has_nekoirazu_event_flag;
            BattleWork.byuunei_btl_at_ground_flag = BattleWork.event_battle_id - 1 == 19;
            BattleWork.byuunei_btl_at_sky_flag = BattleWork.event_battle_id - 1 == 20;
            BattleWork.monika_get_back_flag = BattleWork.event_battle_id - 1 == 25;
            BattleWork.nahato_zyi_ga_battle_flag = BattleWork.event_battle_id - 1 == 27;
            BattleWork.kariudo_event_flag = PrivaRia.Math.is_in(BattleWork.event_battle_id - 1, 112, 114);
            BattleWork.makushimusu_event_flag = BattleWork.event_battle_id - 1 == 119;
            BattleWork.nahato_zyi_ga_town_flag = BattleWork.event_battle_id - 1 == 122;
            BattleWork.nahato_zyi_ga_forest_flag = BattleWork.event_battle_id - 1 == 123;
            BattleWork.fasination_event_flag = BattleWork.event_battle_id - 1 == 141;
            BattleWork.tournament_flag = PrivaRia.Math.is_in(BattleWork.event_battle_id - 1, 224, 238);
            BattleWork.last_battle_flag = BattleWork.event_battle_id - 1 == 254;
            // These two flags test event_battle_id without the -1: ids 20–25 and 93–96 for yon_ma,
            // plus 42–44 and the last battle for zenmetsu_shinai_yo.
            BattleWork.yon_ma_battle_flag = PrivaRia.Math.is_in(BattleWork.event_battle_id, 20, 25) || PrivaRia.Math.is_in(BattleWork.event_battle_id, 93, 96);
            BattleWork.zenmetsu_shinai_yo_flag = BattleWork.yon_ma_battle_flag || PrivaRia.Math.is_in(BattleWork.event_battle_id, 42, 44) || BattleWork.last_battle_flag;
            

            // Party flag 140 equal to 4, or the sky battle, cancels zenmetsu_shinai_yo_flag.
            // event_btl_when_lose checks that flag to apply results even after a loss.
            if (_party_work._flag_tbl[140] == 4 || BattleWork.byuunei_btl_at_sky_flag)
            {
                BattleWork.zenmetsu_shinai_yo_flag = false;
            }

            // Copies op_ev_btl_flag after the op/ed setups have run, so demo battles are exactly
            // the ones with a pre-built opening action.
            BattleWork.demo_battle_flag = BattleWork.op_ev_btl_flag;

            // Last battle: results are skipped and players use the special appearance. If
            // _tsuikajun[0] is 2 and the party has more than one member, a commander line-up
            // replaces the normal one.
            if(BattleWork.last_battle_flag)
            {
                this._battle_result_skip_flag = true;
                BattleWork.player_special_appear = true;

                bool player_was_seilentis = _party_work._tsuikajun[0] == 2;

                if (player_was_seilentis)
                {
                    //ラストバトル用編成開始
                    _party_work._formation = 0;
                    _party_work.calc_formation();
                }

                // A one-member party never enters commander mode here, even when _tsuikajun[0] is
                // 2.
                BattleWork.sarah_commander_flag = (_party_work._party_number != 1) && player_was_seilentis;

                if(BattleWork.sarah_commander_flag == true)
                {
                    BattleWork.hikae_chara_flag = true;
                    BattleWork.commander_flag = true;

                    //戻り処理のためにコピーして編成入れ替え
                    for (int i = 0; i < 6; ++i)
                    {
                        // Backs up the line-up. act_finalize copies it back while
                        // sarah_commander_flag is still set.
                        BattleWork.pre_last_narabi[i] = _party_work._narabi[i];
                        BattleWork.pre_last_tsuika[i] = _party_work._tsuikajun[i];
                    }

                    // Removes player id 2 and adds it again through the party's own methods,
                    // before the formation is chosen from the resulting party size.
                    _party_work.player_byebye_at_player_id(2);

                    _party_work.add_player_at_player_id       (2);

                    // Party sizes 5, 4, 3 and 2 pick formations 16, 24, 29 and 31. Other sizes
                    // keep the formation set earlier.
                    switch (_party_work._party_number)
                    {
                        // 編成切替
                        case 5: _party_work._formation = 16;    break;
                        case 4: _party_work._formation = 24;    break;
                        case 3: _party_work._formation = 29;    break;
                        case 2: _party_work._formation = 31;    break;
                    }

                    // For a party of 4: memberMax = 4 - 1 = 3 (the reserve sits out) and
                    // visible_player_number = 3 + 1 = 4 (the commander is shown).
                    memberMax = _party_work._party_number + (BattleWork.hikae_chara_flag ? -1 : 0);
                    BattleWork.visible_player_number = memberMax + (BattleWork.commander_flag ? 1 : 0);

                    var st = _party_work._tsuikajun[0];
                    // Swaps the first and last join-order entries. With 4 members, _tsuikajun[0]
                    // and _tsuikajun[3] trade places.
                    _party_work._tsuikajun[0] = _party_work._tsuikajun[_party_work._party_number - 1];
                    _party_work._tsuikajun[_party_work._party_number - 1] = st;
                }
            }
        }

        /// <summary>
        /// Event-specific player patches applied after the normal line-up setup. Each matching
        /// event returns at once, except the town/forest, makushimusu, 26 and tournament cases,
        /// which are checked in turn.
        /// </summary>
        private void init_player_event_btl()
        {
            if (BattleWork.battle_opt != -3) { return; }

            // Event 21: the hero alone in slot 0 with growth level 0 and no commander. memberMax
            // is 2 because init_enemy_event_btl later moves an enemy into player slot 1, and slots
            // 2–5 are flagged empty.
            if (BattleWork.event_battle_id - 1 == 20)
            {
                int hero = GameCore.m_partyWork._tsuikajun[0];
                
                _unit_players[0].setup(GameCore.m_playerWork[hero]);
                _unit_players[0].zoufukuLv = 0;

                _unit_players[5]._general_flag = false;
                BattleWork.commander_flag = false;
                _party_work._battle_mode = 0;

                BattleWork.hikae_chara_flag = false;

                memberMax = 2;
                BattleWork.visible_player_number = memberMax;

                _player_mng[2]._empty_flag = true;
                _player_mng[3]._empty_flag = true;
                _player_mng[4]._empty_flag = true;
                _player_mng[5]._empty_flag = true;

                GameCore.m_partyWork._formation = 14;

                _unit_players[0]._formation.setup(GameCore.m_partyWork._formation, 0);
                BattleWork.player_special_appear = true;

                return;
            }

            //雪だるま
            if (BattleWork.event_battle_id - 1 == 21 || BattleWork.event_battle_id - 1 == 22)
            {
                // Events 22 and 23 switch between each other. Party flag 140 equal to 4 forces id
                // 22 with no event unit. Otherwise a unit with player id 31 in slots 0–4 becomes
                // the event unit and the id becomes 23.
                if (GameCore.m_partyWork._flag_tbl[140] == 4)
                {
                    BattleWork.event_unit = null;
                    BattleWork.yukidaruma_event_flag = false;
                    BattleWork.event_battle_id = 22;
                    return;
                }

                for (int i = 0; i < 5; ++i)
                {
                    if (_unit_players[i]._player_or_enemy_id == 31)
                    {
                        BattleWork.event_unit = _unit_players[i];
                        BattleWork.yukidaruma_event_flag = true;
                        BattleWork.event_battle_id = 23;
                    }
                }
                return;
            }
            
            // Event 28: no commander, and at most three members plus one more slot, which
            // init_enemy_event_btl fills by moving enemy 3 into player slot 3.
            if (BattleWork.event_battle_id - 1 == 27)            
            {
                _unit_players[5]._general_flag = false;
                BattleWork.commander_flag = false;
                _party_work._battle_mode = 0;

                BattleWork.hikae_chara_flag = false;

                // memberMax 5 becomes min(5, 3) + 1 = 4. A party of 2 gives 3.
                memberMax = Mathf.Min(memberMax, 3) + 1;
                BattleWork.visible_player_number = memberMax;

                _player_mng[4]._empty_flag = true;
                GameCore.m_partyWork._formation = 12;
                _unit_players[0]._formation.setup(GameCore.m_partyWork._formation, 0);
                _unit_players[1]._formation.setup(GameCore.m_partyWork._formation, 1);
                _unit_players[2]._formation.setup(GameCore.m_partyWork._formation, 2);

                for (int i = 0; i < BattleWork.visible_player_number; ++i)
                {
                    // Targeting weights are split evenly per thousand across the visible players:
                    // four players get 1000 / 4 = 250 each.
                    _unit_players[i]._formation._correction._tgt_per = 1000 / BattleWork.visible_player_number;
                }
                
                BattleWork.player_special_appear = true;

                return;
            }
            
            if (BattleWork.nahato_zyi_ga_town_flag || BattleWork.nahato_zyi_ga_forest_flag)
            {
                BattleWork.player_special_appear = true;
            }

            // Event 31 records the unit with player id 15 from slots 0–4 as the event unit and
            // returns.
            if (BattleWork.event_battle_id - 1 == 30)
            {
                for (int i = 0; i < 5; ++i)
                {
                    if (_unit_players[i]._player_or_enemy_id == 15)
                    {
                        BattleWork.event_unit = _unit_players[i];
                        BattleWork.myu_zu_event_flag = true;
                    }
                }
                return;
            }
            
            if(BattleWork.makushimusu_event_flag)
            {
                _party_work._formation = 31;
                _unit_players[0].
                    _formation.setup(GameCore.m_partyWork._formation, 0);

                // Makushimusu battle: only slot 0 fights, and slots 1–4 are flagged not to join.
                for (int i = 0; i < 4; ++i) { _unit_players[i + 1]._is_not_join_flag = true; }
            }
            
            // Event 26 keeps the unit with player id 0 from slots 0–2 out of the battle. The same
            // unit is the one event_battle_turn_start_mess handles for monika_get_back_flag.
            if(BattleWork.event_battle_id == 26)
            {
                int memberKey = -1, muskaKey = -1;
                int playerType = -1;

                for (int i = 0; i < 3; ++i)
                {
                    playerType = _unit_players[i]._player_or_enemy_id;

                    if (playerType == 0) { memberKey = i; }
                    if (playerType == 6) { muskaKey = i; }
                }

                _unit_players[memberKey]._is_not_join_flag = true;
            }
            
            // Tournament: no commander, the party is healed, and the player manager becomes a
            // queue with one fighter at a time.
            if(BattleWork.tournament_flag)
            {
                _unit_players[5]._general_flag = false;
                BattleWork.commander_flag = false;
                _party_work._battle_mode = 0;

                BattleWork.hikae_chara_flag = false;
                _party_work.heal_at_yadoya();   //回復

                // Shifts manager slots up by one from the top down, so slots 1–9 hold
                // flagged-empty copies of the former slots 0–8. Slot 0 then gets a non-empty copy
                // of the first fighter. The win, lose and escape paths shift the queue back down.
                for (int i = 0; i < 9; ++i)
                {
                    _player_mng[8 - i]._empty_flag = true;
                    _player_mng[9 - i] = _player_mng[8 - i].get_copy_object() as BattleUnit;
                }

                _player_mng[0] = _player_mng[1].get_copy_object() as BattleUnit;
                _player_mng[0]._empty_flag = false;
                _player_mng[0]._formation._correction.setup();

                memberMax = 1;
                BattleWork.visible_player_number = 1;

                // The current fighter's name is handed to InternalCalc, which tracks tournament
                // progress.
                _internal_calc._tournament_cur_player_name = _player_mng[0].get_own_name();
            }
        }

        /// <summary>
        /// Event-specific enemy patches applied after the normal enemy setup, before the enemy
        /// manager is built.
        /// </summary>
        private void init_enemy_event_btl()
        {
            if (BattleWork.battle_opt != -3) { return; }

            int enemy_number = _enemy_number;

            for (int i = 0; i < enemy_number; ++i)
            {
                // Enemy slot 0 takes the first HP multiplier from sp_battle and every other slot
                // the second. A _key_speed of -1 leaves agility unchanged.
                _unit_enemys[i].hp_scale(i == 0 ? BattleWork.sp_battle._hp_bairitu_0 : BattleWork.sp_battle._hp_bairitu_1);

                if(BattleWork.sp_battle._key_speed != -1)
                {
                    _unit_enemys[i].agility = BattleWork.sp_battle._key_speed;
                    _unit_enemys[i].sp_reset();
                }
            }

            // Events 9 and 10 field a one-real-among-copies enemy group. All slots are forward,
            // one random slot holds monster 257 and the next slot holds monster 256.
            if (PrivaRia.Math.is_in(BattleWork.event_battle_id - 1, 8, 9))
            {
                for(int i=0; i < enemy_number;++i)
                {
                    BattleWork.is_enemy_live[i] = true;
                    _unit_enemys[i]._pos_forward_flag = true;
                }

                // The slot holding the real 257 is stored in _arujya_non_id for InternalCalc.
                int rndId = Sys.Rand(0, 8); 
                _internal_calc._arujya_non_id = rndId;      //本物を記録しておく
                _unit_enemys[rndId].setup_enemy(257);

                // The slot after the real one, wrapping inside 0–7: a roll of 7 gives (7 + 1) & 7
                // = 0, and a roll of 3 gives 4.
                int bosName = (rndId + 1) & 7;
                _unit_enemys[bosName].setup_enemy(256);
                _unit_enemys[bosName]._boston_flag = false;

                // Every still-empty slot among 0–7 gets a copy of the 256 unit with _boston_flag
                // true, while the original keeps it false.
                for (int i = 0; i < 8; ++i)
                {
                    if (_unit_enemys[i]._empty_flag == false) { continue; }
                    _unit_enemys[i] = _unit_enemys[bosName].get_copy_object() as BattleUnit;
                    _unit_enemys[i]._boston_flag = true;
                }

                // Slot 8 is replaced by an empty unit with id 257, so only slots 0–7 hold these
                // enemies.
                _unit_enemys[8] = new BattleUnit();  //9番目のスペースは常に空
                _unit_enemys[8]._player_or_enemy_id = 257;
                _unit_enemys[8]._empty_flag = true;

                _bg_shaker.setup(-1, 0, 0, 1, 3);
                return;
            }


            // Event 14: the first enemy starts asleep.
            if (BattleWork.event_battle_id - 1 == 13)
            {
                _unit_enemys[0].got_sleep(20);
                _unit_enemys[0]._sleep_flag = true;
                return;
            }

            // Event 21: enemy 1 becomes an ally in player slot 1, and its enemy slot is emptied
            // and marked dead. It gets weapons from the hero's first weapon item, 100 WP and JP,
            // and shares slot 0's front/back row.
            if (BattleWork.event_battle_id - 1 == 20)
            {
                var rasumenMon = BattleWork.monster_list[1];
                rasumenMon._x = 28;
                rasumenMon._y = 19;

                _unit_players[1] = _unit_enemys[1].get_copy_object() as BattleUnit;
                _unit_enemys[1]._empty_flag = true;

                BattleWork.is_enemy_live[1] = false;
                _unit_players[1]._weapon_manager.setup(2, _unit_players[0]._weapon_manager._weapon[0]._item_id);

                _unit_players[1].max_wp = 100;
                _unit_players[1].max_jp = 100;
                _unit_players[1].wp = 100;
                _unit_players[1].jp = 100;

                GameCore.m_partyWork._formation = 14;

                for (int i = 0; i < 2; ++i)
                {
                    _unit_players[i]._formation.setup(GameCore.m_partyWork._formation, i);
                    _unit_players[i]._pos_forward_flag = DataTable.formation_pos_data_table[GameCore.m_partyWork._formation, i].is_forward();
                }

                _unit_players[1]._pos_forward_flag = _unit_players[0]._pos_forward_flag;
                return;
            }


            // Event 28 repositions four monsters and moves enemy 3 into player slot 3 as a guest.
            // In the nahato battle enemy 1 is forward only when jyutsu_sensya_cross_flag is set.
            if (BattleWork.event_battle_id - 1 == 27)
            {
                var Z = BattleWork.monster_list[3];
                Z._x = 32;
                Z._y = 23;

                Z = BattleWork.monster_list[0];
                Z._x = 19;
                Z._y = 14;

                Z = BattleWork.monster_list[1]; 
                Z._x = 16;
                Z._y = 13;

                Z = BattleWork.monster_list[2];
                Z._x = 22;
                Z._y = 9;

                _unit_players[3] = _unit_enemys[3].get_copy_object() as BattleUnit;
                _unit_enemys[3]._empty_flag = true;

                if (BattleWork.nahato_zyi_ga_battle_flag)
                {
                    _unit_enemys[0]._pos_forward_flag = true;
                    _unit_enemys[1]._pos_forward_flag = BattleWork.jyutsu_sensya_cross_flag;
                    _unit_enemys[2]._pos_forward_flag = true;
                }
                return;
            }
            
            // Runs after init_bg's background switch, so event 178 always ends up with terrain id
            // 1 whatever its background file sets.
            if (BattleWork.event_battle_id - 1 == 177)
            {
                BattleWork.current_chisou_chi_id = 1;
                return;
            }
        }

        /// <summary>
        /// Event-battle cleanup on a win, run first by player_won. Several cases return early, so
        /// the order of these checks matters.
        /// </summary>
        private void event_btl_when_win()
        {
            if (BattleWork.battle_opt != -3) { return; }

            // Sky battle: player slot 1 is set up again from line-up position 1 unless that
            // position is 255, the empty marker.
            if(BattleWork.byuunei_btl_at_sky_flag)
            {
                int player = _party_work._narabi[1];

                if (player == 255) { return; }

                _player_mng[1].setup(GameCore.m_playerWork[player]);
            }

            // The nahato battle zeroes the HP of the guest slots 3 and 4 and skips the other
            // checks.
            if (BattleWork.nahato_zyi_ga_battle_flag)
            {
                _unit_players[3].hp = 0;
                _unit_players[4].hp = 0;
                return;
            }
            
            //編成戻す
            if(BattleWork.makushimusu_event_flag)
            {
                _party_work._formation = 0;
                _party_work.flag_setup_by_narabi();
            }

            //トーナメント戦闘
            if (BattleWork.tournament_flag)
            {
                // A tournament win skips the normal results, shifts the manager queue back down
                // and copies each fought unit's state into its PlayerWork.
                this._battle_result_skip_flag = true;
                BattleWork.battle_end_none_result_flag = true;

                for (int i = 0; i < 9; ++i)
                {
                    _player_mng[i] = _player_mng[i + 1].get_copy_object() as BattleUnit;
                }

                // Covers slots 0 up to _tournament_cur_player_id inclusive. Slots with player id
                // -1 are skipped.
                for (int i = 0; i < _internal_calc._tournament_cur_player_id + 1; ++i)
                {
                    var u = _unit_players[i];
                    if (u._player_or_enemy_id == -1) { continue; }
                    var p = GameCore.m_playerWork[u._player_or_enemy_id];
                    p.update_tournament_player(u);
                }
                return;
            }
        }

        /// <summary>
        /// Event-battle cleanup on a loss, run first by player_lose.
        /// </summary>
        private void event_btl_when_lose()
        {
            if (BattleWork.battle_opt != -3) { return; }

            if(BattleWork.tournament_flag)
            {
                for (int i = 0; i < 9; ++i)
                {
                    _player_mng[i] = _player_mng[i + 1].get_copy_object() as BattleUnit;
                }

                for (int i = 0; i < _internal_calc._tournament_cur_player_id + 1; ++i)
                {
                    var u = _unit_players[i];
                    if (u._player_or_enemy_id == -1) { continue; }
                    var p = GameCore.m_playerWork[u._player_or_enemy_id];
                    p.update_tournament_player(u);
                }
            }


            if (BattleWork.byuunei_btl_at_sky_flag)
            {
                int player = _party_work._narabi[5];

                if (player == 255) { return; }

                _player_mng[5].setup(GameCore.m_playerWork[player]);
            }


            //死んだら即リザルトへ
            if (BattleWork.nahato_zyi_ga_battle_flag)
            {
                // The nahato loss goes straight to the result animation without results.
                // act_result_calc sees _act has changed and leaves it in place.
                _act = act_result_anim;
                BattleWork.battle_end_none_result_flag = true;

                return;
            }

            // In battles the party cannot be wiped out of, party and player data are still updated
            // from the battle on a loss.
            if (BattleWork.zenmetsu_shinai_yo_flag)
            {
                update_works_by_battle_result();

                return;
            }
        }

        /// <summary>
        /// Builds monster_list for event battles from sp_battle_data_table, indexed by
        /// event_battle_id - 1.
        /// </summary>
        private void monster_decide_event_battle()
        {
            var stage = BattleWork.event_battle_id - 1;

            // Events 9 and 10 use the fixed nine-entry layout below instead of the encounter
            // tables.
            if (PrivaRia.Math.is_in(stage, 8, 9))
            {
                //戦闘モンスター配置
                this.arujyanon_pos_set();
                return;
            }

            //トーナメント戦
            if (BattleWork.tournament_flag)
            {
                BattleWork.sp_battle = DataTable.sp_battle_data_table[stage];
                var b = BattleWork.sp_battle;

                //モンスター固定
                BattleWork.monster_list.Clear();//初期化
                // Tournaments show one fixed monster at (12, 15). The six opponents are queued in
                // tournament_enemys_order, with -1 marking the end.
                BattleWork.monster_list.Add(new MonsterGift (b._main_monster_id_0, 12, 15));

                BattleWork.tournament_enemys_order[0] = b._main_monster_id_0;
                BattleWork.tournament_enemys_order[1] = b._main_monster_id_1;
                BattleWork.tournament_enemys_order[2] = b._main_monster_id_2;
                BattleWork.tournament_enemys_order[3] = b._main_monster_id_3;
                BattleWork.tournament_enemys_order[4] = b._main_monster_id_4;
                BattleWork.tournament_enemys_order[5] = b._main_monster_id_5;
                BattleWork.tournament_enemys_order[6] = -1;

                return;
            }

            //モンスター遭遇計算スタート
            MonsterEncountCalc en = new MonsterEncountCalc();
            BattleWork.sp_battle = DataTable.sp_battle_data_table[stage];
            var sp = BattleWork.sp_battle;

            //イベント戦闘編成処理スタート
            en.Init();
            // The encounter calculator fills BattleWork.monster_list from the event's sp_battle
            // data.
            en.setup_event_battle(sp);
            en.ev_btl_exec();

            // If the event produced no monsters, monster 0 is added at the first position of
            // layout 1, so the battle never starts with no enemies.
            if (BattleWork.monster_list.Count == 0) //安全装置
            {
                BattleWork.monster_list.Add(new MonsterGift(0, DataTable.monster_pos_data_table[1, 0]._x, DataTable.monster_pos_data_table[1, 0]._y));
            }
        }

        /// <summary>
        /// Nine entries: seven of 256 and two of 257 at fixed positions. For these events
        /// init_enemy skips per-slot setup, so the list sets _enemy_number to 9, and
        /// init_enemy_event_btl assigns the monsters.
        /// </summary>
        private void arujyanon_pos_set()
        {
            BattleWork.monster_list.Clear();

            BattleWork.monster_list.Add(new MonsterGift(256, 27, 16));
            BattleWork.monster_list.Add(new MonsterGift(257, 27, 23));
            BattleWork.monster_list.Add(new MonsterGift(256, 22, 20));
            BattleWork.monster_list.Add(new MonsterGift(256, 17, 12));
            BattleWork.monster_list.Add(new MonsterGift(256, 17, 24));
            BattleWork.monster_list.Add(new MonsterGift(256, 12, 10));
            BattleWork.monster_list.Add(new MonsterGift(256, 12, 17));
            BattleWork.monster_list.Add(new MonsterGift(256, 12, 24));
            BattleWork.monster_list.Add(new MonsterGift(257, 20, 14));
        }

        //戦闘BGM設定
        private void init_event_battle_bgm_setup()
        {
            // Ordinary battles (battle_opt other than -3) always play BGM 78. Opening event
            // battles leave the current music playing.
            if (BattleWork.battle_opt != -3)
            {
                //通常戦闘
                SoundManager.PlayBGM(78);
                return;
            }
            if (BattleWork.op_ev_btl_flag) { return; }

            int stage = BattleWork.event_battle_id;
            
            // Unlike the event flags, this switch uses event_battle_id itself, not id - 1. Ids
            // 225–239 in the default branch are the tournament range.
            switch (stage)
            {
                case 9:
                case 10:
                    bgm_set_up_nezumi();
                    break;
                case 11:
                case 12:
                case 13:
                case 14:
                    SoundManager.PlayBGM(39);
                    break;
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    SoundManager.PlayBGM(84);
                    break;
                case 28:
                    SoundManager.PlayBGM(68);
                    break;
                case 30:
                    SoundManager.PlayBGM(9);
                    break;
                case 46:
                    SoundManager.PlayBGM(70);
                    break;
                case 65:
                case 72:
                    SoundManager.PlayBGM(58);
                    break;
                case 82:
                    SoundManager.PlayBGM(8);
                    break;
                case 93:
                case 94:
                case 95:
                case 96:
                    SoundManager.PlayBGM(76);
                    break;
                case 123:
                case 124:
                    SoundManager.PlayBGM(88);
                    break;
                case 135:
                case 136:
                    SoundManager.PlayBGM(71);
                    break;
                case 255:
                    SoundManager.PlayBGM(87);
                    break;
                case 4:
                case 6:
                case 8:
                case 15:
                case 16:
                case 26:
                case 31:
                case 37:
                case 41:
                case 48:
                case 90:
                case 91:
                case 92:
                case 177:
                case 178:
                case 179:
                case 180:
                case 181:
                case 183:
                case 120:
                case 121:
                case 126:
                case 127:
                case 141:
                case 142:
                    SoundManager.PlayBGM(66);
                    break;
                case 182:
                    SoundManager.PlayBGM(93);
                    break;
                default:
                    if (PrivaRia.Math.is_in(stage, 225, 239))
                    {
                        SoundManager.PlayBGM(66);
                    }
                    else //通常戦闘
                    {
                        SoundManager.PlayBGM(78);
                    }
                    break;
            }
        }

        //ネズミイベントのBGM
        private void bgm_set_up_nezumi()
        {
            // The nezumi battles read the script flag named "frat": a value of 6 picks BGM 66 and
            // anything else picks 79.
            int frat_val = _party_work._flag_tbl[GameCore.m_scriptDrive.data.IndexOfFlagName("frat")];

            if (frat_val == 6)
            {
                SoundManager.PlayBGM(66);
            }
            else
            {
                SoundManager.PlayBGM(79);
            }
        }

        private void act_wait_until_fade_out()
        {
            // Once the fade-out has finished, the battle moves to final cleanup.
            if (GS.FadeIsEnd() == false)
            {
                return;
            }
            _act = act_finalize;
        }

        /// <summary>
        /// Last state of a battle. It resets fonts, restores the line-up and rewrites some end
        /// states, then calls Term and GameCore.BattleEnd.
        /// </summary>
        private void act_finalize()
        {
            font_reset();

            // Assigned first, so a later execute() on this object starts a new battle from
            // initialization.
            _act = act_initialize;

            // Restores the line-up saved in init_event_battle_flag_setup when the last battle
            // switched to commander mode.
            if (BattleWork.sarah_commander_flag)
            {
                //編成を元に戻す
                for (int i = 0; i < 6; ++i)
                {
                    _party_work._narabi[i] = BattleWork.pre_last_narabi[i];
                    _party_work._tsuikajun[i] = BattleWork.pre_last_tsuika[i];
                }
            }

            // A lost tournament bout and a kariudo END_LOSE are reported as ESCAPE. Term then
            // writes the rewritten state into party flag 114.
            if (BattleWork.tournament_flag && BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE)
            {
                BattleWork.battle_state_id = BattleWork.kind_id_battle_state.ESCAPE;
            }

            if (BattleWork.kariudo_event_flag && BattleWork.battle_state_id == BattleWork.kind_id_battle_state.END_LOSE)
            {
                BattleWork.battle_state_id = BattleWork.kind_id_battle_state.ESCAPE;
            }
            
            // Term runs before BattleEnd, so party flag 114 already holds the final state when the
            // game leaves the battle.
            this.Term();

            GameCore.BattleEnd();

            // Restores the reset-dialog state saved at battle start. After the last battle it
            // stays disabled.
            GameCore.m_isResetDialogActive = _is_reset_dlg_pre_state;
            if (BattleWork.last_battle_flag)
            {
                GameCore.m_isResetDialogActive = false;
            }
        }

        /// <summary>
        /// Japanese uses font size 30 and other languages 24.
        /// </summary>
        private void font_reset()
        {
            if(GameCore.m_userProfile.language == 0)
            {
                GS.FontSize = 30f;
            }
            else
            {
                GS.FontSize = 24f;
            }
        }

        /// <summary>
        /// Unlike reset_character, this also empties the player and enemy command lists, the
        /// decided actions and the field-action list.
        /// </summary>
        private void reset_work()
        {
            BattleWork._act_count = 0;             //行動数リセット

            BattleWork.selected_command.Clear();
            BattleWork.enemys_command.Clear();
            BattleWork.decide_actions.Clear();
            BattleWork.battle_field_action.clear();
        }

        /// <summary>
        /// Releases the background objects, clears per-battle BattleWork state and records the
        /// outcome in party flag 114. The command UIs and player waza lists are released only while
        /// the game is still in the BATTLE state.
        /// </summary>
        private void Term()
        {
            if (bgMap != null)
            {
                bgMap.Term();
                bgMap = null;
            }

            if (sp_bg != null)
            {
                sp_bg.Term();
                sp_bg = null;
            }

            BattleWork.can_escape_flag = true;
            BattleWork.battle_end_none_result_flag = false;

            BattleWork.form_correction_invalid_flag = false;
            BattleWork.spe_fu_info_0.clear();
            BattleWork.spe_fu_info_1.clear();

            _force_battle_end = false;
            // Flag 113 is what init_scene reads to allow escape, so clearing it makes the next
            // battle escapable again.
            GameCore.m_partyWork._flag_tbl[113] = 0;

            // The last battle reports a hero death as an ordinary LOSE before the state is written
            // to flag 114.
            if (BattleWork.last_battle_flag && BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD)
            {
                BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
            }

            GameCore.m_partyWork._flag_tbl[114] = (int)BattleWork.battle_state_id; //戦闘結果遷移フラグ
            // A snowman attack overrides the recorded result with 15 and clears its flag.
            if (BattleWork.yukidaruma_atk_flag) //遷移先を変更
            {
                GameCore.m_partyWork._flag_tbl[114] = 15;
                BattleWork.yukidaruma_atk_flag = false;
            }

            // Without commander mode the saved formation is restored before the UIs are released.
            // With commander mode it is restored after them.
            if (_party_work != null && !BattleWork.sarah_commander_flag)
            {
                _party_work._formation = _origin_formation;
            }

            if (_effect != null && GameCore.m_state == GameCore.State.BATTLE)
            {
                _effect.TermBadStatus();
            }

            if (_cm != null && GameCore.m_state == GameCore.State.BATTLE)
            {
                _cm.Release();
            }

            if (_cmd != null && GameCore.m_state == GameCore.State.BATTLE)
            {
                _cmd.Release();
            }

            if (_sarah_cmd != null && GameCore.m_state == GameCore.State.BATTLE)
            {
                _sarah_cmd.Release();
            }

            if (_party_work != null && BattleWork.sarah_commander_flag)
            {
                _party_work._formation = _origin_formation;
            }

            if (this.playerWazaPageList != null && GameCore.m_state == GameCore.State.BATTLE)
            {
                this.playerWazaPageList.Clear();
            }

            // Runs in every state, unlike the UI releases above, which depend on GameCore.m_state.
            this._effect.BattleEffectTerm();

            this.turnNum = -1;
            this._result_end_timer = 0;

            VariableWindowManager.ResetMessagePlus(0);
            VariableWindowManager.ResetMessagePlus(9);
            reset_work();
        }

        private void act_wait_until_fade_in()
        {
            if (GS.FadeIsEnd() == false)
            {
                return;
            }

            // After the fade-in completes, the appear animation starts after a 60-frame wait with
            // the effect's frame counter reset.
            GS.WaitFrame(60);
            _act = act_appear_anim;
            _effect._frame_counter = 0;
        }

        private void act_initialize()
        {
            // Builds the battle in one frame: object creation, full setup, disabling the reset
            // dialog, then a fade-in (210 on the white fade for the sky battle, 20 otherwise).
            init_instancing();
            init_setup();

            _is_reset_dlg_pre_state = GameCore.m_isResetDialogActive;
            GameCore.m_isResetDialogActive = false;

            if (BattleWork.byuunei_btl_at_sky_flag == true)
            {
                GS.FadeIn_White(210);
            }
            else
            {
                GS.FadeIn(20);
            }
            _act = act_wait_until_fade_in;
        }

        private void init_instancing()
        {
            // Everything is created new for each battle. _party_work is set to
            // GameCore.m_partyWork, the same instance that init_scene and the event setups use.
            _party_work = GameCore.m_partyWork;
            _effect = new BattleEffect();
            _internal_calc = new InternalCalc();

            _cm = new CommanderMode();
            _cmd = new CommandMode();
            _sarah_cmd = new SarahCommander();

            _unit_all_mng = new BattleUnitManager();
            _player_mng = new BattleUnitManager();
            _enemy_mng = new BattleUnitManager();

            battle_commander = new List<BattleCommander>();

            battle_commander_tactics = new List<BattleCommanderTactics>();

            this.playerWazaPageList = new List<List<int>>();

            _bg_shaker = new Shake();
        }
        
        private void init_setup()
        {
            // Order matters. Monitors exist before units get _dm_target, event flags are set
            // before BGM, background and players read them, players exist before enemies (event 21
            // copies into player slots), and all units exist before InternalCalc and the ambush
            // check that rewrites formations.
            init_debug_monitor();              //デバッグモニター初期化
            init_scene();                      //シーン内の情報を初期化

            init_data_list();                  //データリストを初期化
            init_event_battle_flag_setup();    //イベント戦闘フラグの初期設定

            init_event_battle_bgm_setup();     //戦闘BGM

            init_bg();                         //BG周りを初期化

            init_player();                     //プレイヤー周りを初期化

            init_enemy();                      //エネミー周りを初期化

            init_all_unit();                   //全ユニット周りを初期化

            init_internal_calc();              //内部計算初期化

            init_info_win();                   //情報ウィンドウ初期化

            init_input();                      //入力周りを初期化

            init_commander();                  //司令官モード初期化

            init_test_command();               //バトルコマンドを初期化

            init_sarah_commander();            //サラちゃんコマンダー初期化

            init_battle_in_judge();            //戦闘初回開始判定

            init_set_basic_form_skill();       //基礎陣形スキルセット

            init_effect();                     //演出を初期化

            BattleWork._act_count = 0;             //行動数リセット
        }

        private void init_scene()
        {
            // Fresh counters and flags for the new battle. turnNum -1 marks that the first
            // act_battle_setup pass has not happened yet.
            this.turnNum = -1;
            this._player_number = this._enemy_number = 0;
            this.memberMax = this.actCharNum = 0;
            // Saved here, before any event or ambush changes the formation, so Term can put back
            // the original.
            this._origin_formation = _party_work._formation;
            this._result_end_timer = 0;
            this._sei_ou_no_buutsu_flag = false;
            this._dead_mess_set = false;
            this._force_battle_end = false;
            this._preemptive_flag = false;

            _is_none_bg_raster = false;

            this._battle_result_skip_flag = false;

            BattleWork.battle_state_id = BattleWork.kind_id_battle_state.CONTINUE;

            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.info_reset();
            // Escape is allowed unless party flag 113 is nonzero.
            BattleWork.can_escape_flag = _party_work._flag_tbl[113] == 0;

            // -1 means not found yet. init_all_unit replaces it with the hero's slot or a
            // fallback.
            BattleWork.hero_narabi_idx = -1;
        }

        private void init_data_list()
        {
            BattleDataList.SetUp();
        }

        private void init_debug_monitor()
        {
            // Takes the shared monitor instances from BattleWork and sets up all eight with the
            // same sizes and position.
            _dm_target = BattleWork.dm_target;
            _dm_target.setup(2048, 144, 8, 708, 524);
            _dm_skill = BattleWork.dm_skill;
            _dm_skill.setup(2048, 144, 8, 708, 524);
            _dm_hirameki = BattleWork.dm_hirameki;
            _dm_hirameki.setup(2048, 144, 8, 708, 524);
            _dm_turn_end = BattleWork.dm_turn_end;
            _dm_turn_end.setup(2048, 144, 8, 708, 524);
            _dm_result = BattleWork.dm_grow;
            _dm_result.setup(2048, 144, 8, 708, 524);
            _dm_player = BattleWork.dm_player;
            _dm_player.setup(2048, 144, 8, 708, 524);
            _dm_enemy = BattleWork.dm_enemy;
            _dm_enemy.setup(2048, 144, 8, 708, 524);
            _dm_encount = BattleWork.dm_encount;
            _dm_encount.setup(2048, 144, 8, 708, 524);
        }

        private void init_info_win()
        {
        }

        private void init_bg()
        {
           
            // Clears the mask size and draw offsets left by the previous battle.
            _bg_elipse_mask_width = _bg_elipse_mask_height = 0;
        
            _bg_draw_ofs_x = _bg_draw_ofs_y = 0;

            // The two special battles use SpecialBG and return before bgMap is created, which
            // leaves bgMap null.
            if(BattleWork.nahato_zyi_ga_battle_flag)
            {
                sp_bg = new SpecialBG();
                sp_bg.Init(1);

                return;
            }

            if(BattleWork.byuunei_btl_at_sky_flag)
            {
                sp_bg = new SpecialBG();
                sp_bg.Init(0);

                return;
            }

            Debug.Log("battleBG:" + BattleWork.bg_filename);
            bgMap = new BgMap();
            string bg_filename = string.Empty;

            // Kept so the shared name can be restored at the end. Any event override applies only
            // to this load and the terrain lookup below.
            var pre_bg_name = BattleWork.bg_filename;


            //イベント戦闘は背景が指定済み
            if (BattleWork.battle_opt == -3)
            {
                // Event battles take the background from their sp_battle entry, with fixed
                // replacements for the listed stages. A negative id keeps the name already set,
                // such as an ed_btl_* choice.
                var stage = BattleWork.event_battle_id - 1;

                BattleWork.sp_battle = DataTable.sp_battle_data_table[stage];
                var b_data = BattleWork.sp_battle;

                var pp_bg = b_data._back_ground_id;

                if (stage == 3) { pp_bg = 340; }
                if (stage == 8) { pp_bg = 49; }
                if (stage == 9) { pp_bg = 49; }
                if (stage == 28) { pp_bg = 147; }
                if (stage == 15) { pp_bg = 180; }
                if (stage == 176) { pp_bg = 69; }
                if (stage == 177) { pp_bg = 232; }
                if (stage == 178) { pp_bg = 2; }
                if (stage == 179) { pp_bg = 292; }
                if (stage == 180) { pp_bg = 14; }
                if (stage == 181) { pp_bg = 69; }
                if (stage == 182) { pp_bg = 145; }

                if (pp_bg >= 0) { BattleWork.bg_filename = "map/" + TinyDataTable.btl_bg_table[pp_bg]; }
                
                // Names without the folder get the "map/" prefix, so the terrain switch and Load
                // see full paths.
                if (BattleWork.bg_filename.Contains("map/") == false)
                {
                    BattleWork.bg_filename = "map/" + BattleWork.bg_filename;
                }
            }


            // Auto overwrites start at ZERO. Events 116–119 force the SUN weather and event 94
            // forces SOURYU terrain.
            BattleWork.auto_overwrite_chisou_chi = kind_id_chisou.ZERO; //上書き地上地形
            BattleWork.auto_overwrite_chisou_ten = kind_id_chisou.ZERO; //上書き天候

            if (PrivaRia.Math.is_in(BattleWork.event_battle_id, 116, 119))
            {
                BattleWork.auto_overwrite_chisou_ten = kind_id_chisou.SUN;
            }
            if (BattleWork.event_battle_id == 94)
            {
                BattleWork.auto_overwrite_chisou_chi = kind_id_chisou.SOURYU;
            }

            //天候・地形状態
            switch (BattleWork.bg_filename)
            {
                // Sets the weather or ground type from the background file. Files not listed leave
                // current_chisou_ten_id and current_chisou_chi_id as they were.
                case "map/btl_d03e":
                case "map/btl_f10a":
                case "map/btl_d30a":
                    BattleWork.current_chisou_ten_id = 5;
                    break;
                case "map/btl_d03d":
                case "map/btl_m06b":
                case "map/btl_d10a":
                case "map/btl_d16b":
                case "map/btl_d18a":
                case "map/btl_f12a":
                case "map/btl_d33a":
                    BattleWork.current_chisou_ten_id = 7;
                    if (BattleWork.bg_filename == "map/btl_d16b")
                    {
                        BattleWork.auto_overwrite_chisou_ten = kind_id_chisou.ABYSS;
                    }
                    break;
                case "map/btl_f01a":
                case "map/btl_d06a":
                case "map/btl_d06b":
                case "map/btl_d07a":
                case "map/btl_f05a":
                case "map/btl_f09a":
                case "map/btl_m25a":
                case "map/btl_f13a":
                case "map/btl_d36b":
                    BattleWork.current_chisou_chi_id = 1;
                    if (BattleWork.bg_filename == "map/btl_f09a")
                    {
                        BattleWork.auto_overwrite_chisou_chi = kind_id_chisou.SOURYU;
                    }
                    break;
                case "map/btl_d27b":
                case "map/btl_d27c":
                case "map/btl_d37d":
                    BattleWork.current_chisou_chi_id = 2;
                    if (BattleWork.bg_filename == "map/btl_d27b" || BattleWork.bg_filename == "map/btl_d27c")
                    {
                        BattleWork.auto_overwrite_chisou_chi = kind_id_chisou.SYUCHOH;
                    }
                    break;
                //水辺系
                case "map/btl_d01a":
                case "map/btl_d05a":
                case "map/btl_d15a":
                case "map/btl_d22a":
                case "map/btl_d25a":
                case "map/btl_d26a":
                case "map/btl_d31a":
                case "map/btl_d39c":
                    BattleWork.current_chisou_chi_id = 3;
                    break;
                //マグマ系
                case "map/btl_f04a":
                case "map/btl_f04b":
                case "map/btl_f08a":
                case "map/btl_m21a":
                case "map/btl_d19a":
                case "map/btl_d21a":
                case "map/btl_d21d":
                case "map/btl_d23a":
                case "map/btl_d38c":
                case "map/btl_f14a":
                    BattleWork.current_chisou_chi_id = 4;
                    break;
                default:
                    break;
            }

            // Raster settings are keyed by the bare file name. Without an entry, raster is turned
            // off and the default wave values are set.
            bg_filename = System.IO.Path.GetFileName(BattleWork.bg_filename);
            if (EffectData.raster_data.ContainsKey(bg_filename))
            {
                _rasterOn = true;
                _raster_parameter_x.x = EffectData.raster_data[bg_filename].x_cycle;
                _raster_parameter_x.y = EffectData.raster_data[bg_filename].x_swing;
                _raster_parameter_vx = EffectData.raster_data[bg_filename].x_speed;
                _raster_parameter_y.x = EffectData.raster_data[bg_filename].y_cycle;
                _raster_parameter_y.y = EffectData.raster_data[bg_filename].y_swing;
                _raster_parameter_vy = EffectData.raster_data[bg_filename].y_speed;
            }
            else
            {
                _rasterOn = false;
                _raster_parameter_x.x = 0;
                _raster_parameter_x.y = 0;
                _raster_parameter_x.z = 0;
                _raster_parameter_vx = 0;

                _raster_parameter_y.x = 12;
                _raster_parameter_y.y = 0.02f;
                _raster_parameter_y.z = 0;

                _raster_parameter_vy = 0.02f;
            }
            // WaitLoad blocks until loading ends, and the map is then centred with the -6/+1
            // correction draw() also uses.
            bgMap.Load(BattleWork.bg_filename, -1);
            bgMap.WaitLoad();
            bgMap.SetPos(bgMap.m_width / 2 - 6, bgMap.m_height / 2 + 1);

            // Restores the shared name, so an event override here does not change
            // BattleWork.bg_filename for other code.
            BattleWork.bg_filename = pre_bg_name;
        }

        //プレイヤーセットアップ
        private void init_player()
        {
            // Builds player units from the line-up, moves the reserve into slot 5, derives
            // commander mode, then applies event patches.
            int[] narabi = _party_work._narabi;
            _player_number = _party_work._party_number; //味方の数

            _player_works = new PlayerWork[6];

            _unit_players = new BattleUnit[10];

            for (int i = 0; i < 10; ++i) //とりあえず初期化
            {
                _unit_players[i] = new BattleUnit();
            }

            // The first line-up entry in the range 33–40 is copied into player work 18's _number.
            // If there is none, FindIndex returns -1 and nothing changes.
            int changeId = Array.FindIndex(_party_work._narabi, x => PrivaRia.Math.is_in(x, 33, 40) );

            if(changeId != -1)
            {
                GameCore.m_playerWork[18]._number = _party_work._narabi[changeId];
            }

            // With a reserve, one fewer member acts: a party of 6 gives memberMax 5.
            memberMax = (_player_number + (BattleWork.hikae_chara_flag == true ? -1 : 0)); //控えキャラがいる場合 マイナス1
            int rearMemberNum = _party_work._party_number - 1;
            // Commander mode needs a reserve whose line-up entry, the last one, is also the first
            // in join order.
            BattleWork.commander_flag = BattleWork.hikae_chara_flag == true && _party_work._tsuikajun[0] == _party_work._narabi[rearMemberNum];

            _party_work._battle_mode = BattleWork.commander_flag ? 1 : 0;
            BattleWork.visible_player_number = memberMax + (BattleWork.commander_flag ? 1 : 0);

            for (int i = 0; i < 6; ++i)
            {
                _player_works[i] = new PlayerWork();

                int number = narabi[i];
                // 255 marks an empty line-up position. That slot keeps its blank unit and a fresh
                // PlayerWork.
                if (number == 255) { continue; }

                _player_works[i] = GameCore.m_playerWork[number];

                _sei_ou_no_buutsu_flag = _player_works[i]._armor0 == 199 | _player_works[i]._armor1 == 199 |
                    _player_works[i]._armor2 == 199 | _player_works[i]._armor3 == 199;

                // The formation slot is set up before the unit, and the front/back row comes from
                // formation_pos_data_table for this formation and position.
                _unit_players[i]._formation.setup(GameCore.m_partyWork._formation, i);
                _unit_players[i].setup(_player_works[i]);
                _unit_players[i]._pos_forward_flag = DataTable.formation_pos_data_table[GameCore.m_partyWork._formation, i].is_forward();
                _unit_players[i]._dm_target = _dm_target;

                BattleWork.is_player_live[i] = true;
            }

            BattleWork.command_ability = 0;

            // The last member moves to slot 5 and its old slot gets a blank unit. With 4 members,
            // works[3] is set up in slot 5 and slot 3 is cleared. Slot 5 is then flagged empty
            // with 0 HP, so it takes no part in the fighting.
            if (BattleWork.hikae_chara_flag)
            {
                //控えキャラを後ろに
                if (rearMemberNum != 5)
                {
                    _unit_players[5].setup(_player_works[rearMemberNum]);
                    _unit_players[rearMemberNum] = new BattleUnit();
                }

                _unit_players[5]._empty_flag = true;
                _unit_players[5].hp = 0;

                // Random part: will 40 and fascination 20 give Sys.Rand(0, (40 + 40) / 16 + 1) =
                // Sys.Rand(0, 6). Fixed part: _zoufuku_Lv 8 adds (int)sqrt(8 / 2) = 2, using
                // integer division first.
                BattleWork.command_ability = Sys.Rand(0, (_unit_players[5].will + _unit_players[5].fascination * 2) / 16 + 1) + (int)Mathf.Sqrt(_unit_players[5]._zoufuku_Lv/2);

                _party_work.calc_formation();
            }

            if (BattleWork.commander_flag)
            {
                _unit_players[5]._general_flag = true;
            }

            // The manager is built before the event patches, which then change slots through it.
            _player_mng.setup(_unit_players);

            init_player_event_btl();
        }

        private void init_enemy()
        {
            //モンスター決定
            monster_decide();

            // Runs right after monster selection, since it reads monster_list.
            this.weapon_make_calc_by_monster();

            List<MonsterGift> monster_list = BattleWork.monster_list;

            //モンスターカウント
            _enemy_number = BattleWork.monster_list.Count;
            // Ten enemy slots, all starting blank, so slots past the monster count stay empty.
            _unit_enemys = new BattleUnit[10];

            //とりあえず初期化
            for (int i = 0; i < 10; ++i)
            {
                _unit_enemys[i] = new BattleUnit();
            }

            int enemy_number = _enemy_number;

            // Normal setup is skipped for events 9 and 10, where init_enemy_event_btl fills the
            // slots itself.
            if (PrivaRia.Math.is_out(BattleWork.event_battle_id - 1, 8, 9))
            {
                for (int i = 0; i < enemy_number; ++i)
                {
                    BattleWork.is_enemy_live[i] = true;
                    _unit_enemys[i].setup_enemy(monster_list[i]._id);
                    _unit_enemys[i]._pos_forward_flag = BattleWork.monster_pos_data[i].is_forward();
                }
            }

            this.init_enemy_event_btl();

            _enemy_mng.setup(_unit_enemys);

            // If no enemy stands in front, every rear enemy is moved forward, so there is always a
            // front row.
            List<BattleUnit> after_forward_list = _enemy_mng.find_forward_unit_list();

            if( after_forward_list.Count == 0)
            {
                after_forward_list = _enemy_mng.find_rear_unit_list();
                foreach (BattleUnit unit in after_forward_list)
                {
                    unit._pos_forward_flag = true;
                }
            }

            // 前衛/後衛 を算出
            if (BattleWork.monster_pos_data_id == -1)
            {
                // Layout -1: event battles take rows from monster_pos_data for slots 0–4. If no
                // live enemy is in front, the rear row is promoted.
                if(BattleWork.battle_opt == -3)
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        _enemy_mng[i]._pos_forward_flag = BattleWork.monster_pos_data[i].is_forward();
                    }
                }

                List<BattleUnit> forward_live_list = _enemy_mng.find_forward_live_unit_list();

                if (forward_live_list.Count == 0)
                {
                    forward_live_list = _enemy_mng.find_rear_unit_list();
                    foreach (BattleUnit k in forward_live_list)
                    {
                        k._pos_forward_flag = true;
                    }

                }
            }
            else
            {
                // Other layouts let the enemy manager decide rows.
                _enemy_mng.reset_forward_or_back();
            }

            if (PrivaRia.Math.is_in(BattleWork.event_battle_id - 1, 8, 9))
            {
                // Events 9 and 10 put all eight enemies in front after the row logic above.
                for (int i = 0; i < 8; ++i)
                {
                    _enemy_mng[i]._pos_forward_flag = true;
                }
            }

            if (BattleWork.nahato_zyi_ga_battle_flag)
            {
                _enemy_mng[0]._pos_forward_flag = true;
                _enemy_mng[1]._pos_forward_flag = BattleWork.jyutsu_sensya_cross_flag;
                _enemy_mng[2]._pos_forward_flag = true;
            }
        }

        /// <summary>
        /// Sets bits in party flag 224 from the monsters present: 8, 4, 2 and 1 for the four id
        /// lists, plus 128 once any bit is set. A battle with monster 43 ORs in 2 and then 128,
        /// giving 130 if the flag started at 0.
        /// </summary>
        private void weapon_make_calc_by_monster()
        {
            int[] bad_harf_kill_id = { 17, 67, 73 };
            int[] bad_serious_kill_id = { 226, 232 };
            int[] bad_one_kill_id = { 43 };

            int[] bad_twice_kill_id = { 92, 143, 156, 157, 158, 159 };

            foreach (var mon in BattleWork.monster_list)
            {
                _party_work._flag_tbl[224] |= bad_harf_kill_id.Contains(mon._id) ? 8 : 0;
                _party_work._flag_tbl[224] |= bad_serious_kill_id.Contains(mon._id) ? 4 : 0;
                _party_work._flag_tbl[224] |= bad_one_kill_id.Contains(mon._id) ? 2 : 0;

                _party_work._flag_tbl[224] |= bad_twice_kill_id.Contains(mon._id) ? 1 : 0;

                _party_work._flag_tbl[224] |= _party_work._flag_tbl[224] != 0 ? 128 : 0;
            }
        }

        /// <summary>
        /// Event battles use their own table. battle_opt 0 or more picks a fixed battle clamped to
        /// 0–319 (400 becomes 319). Negative values other than -3 run random encounter calculation.
        /// </summary>
        private void monster_decide()
        {
            //イベント戦闘は独自処理
            if (BattleWork.battle_opt == -3)
            {
                this.monster_decide_event_battle();
                return;
            }

            MonsterEncountCalc en = new MonsterEncountCalc();

            if (BattleWork.battle_opt >= 0)
            {
                int n = Mathf.Clamp(BattleWork.battle_opt, 0, 319);
                en.Execute_Selected_Battle(n);
                return;
            }
            
            // モンスター遭遇計算処理
            en.Init();
            en.Execute();
        }

        /// <summary>
        /// Builds the twenty-slot array from the player slots (ids 0–9) and the enemy slots (ids
        /// 10–19), with each unit's magic shield carrying the same id.
        /// </summary>
        private void init_all_unit()
        {
            _unit_all = new BattleUnit[20];

            int offset = 10;
            for (int i = 0; i < 10; i++)
            {
                _unit_all[i] = new BattleUnit();
                _unit_all[i] = _unit_players[i];
                // Tournament units get id -1, except slots 0 and 10, which are reassigned below.
                _unit_all[i]._unit_id = BattleWork.tournament_flag ? -1 : i;
                _unit_all[i]._magic_shield._unit_id = _unit_all[i]._unit_id;
            }
            for (int i = 0; i < 10; i++)
            {
                _unit_all[offset + i] = new BattleUnit();
                _unit_all[offset + i] = _unit_enemys[i];
                _unit_all[offset + i]._unit_id = BattleWork.tournament_flag ? -1 : offset + i;
                _unit_all[offset + i]._magic_shield._unit_id = _unit_all[offset + i]._unit_id;
            }

            _unit_all_mng.setup(_unit_all);
            
            if (!BattleWork.tournament_flag)
            {
                // The hero is the first join-order member. It is looked for in slots 0–4, and if
                // it is not there, slot 5 is recorded and the hero counts as not fighting.
                int op = this._party_work._tsuikajun[0];

                for (int i = 0; i < 5; ++i)
                {
                    if (_unit_all_mng[i]._player_or_enemy_id == op)
                    {
                        BattleWork.hero_narabi_idx = i;
                        BattleWork.hero_join_battle_flag = true;
                        break;
                    }
                }
                
                if (BattleWork.hero_narabi_idx == -1)
                {
                    BattleWork.hero_narabi_idx = 5;
                    BattleWork.hero_join_battle_flag = false;
                }
            }
            else
            {
                // In tournaments the search covers slots 0–8 with 9 as fallback, and
                // hero_join_battle_flag is always false, which turns off battle_judge's hero-death
                // check.
                _unit_all[0]._unit_id = 0;
                _unit_all[10]._unit_id = 10;

                int op = this._party_work._tsuikajun[0];

                for (int i = 0; i < 9; ++i)
                {
                    if ( _unit_all_mng[i]._player_or_enemy_id == op)
                    {
                        BattleWork.hero_narabi_idx = i;
                        BattleWork.hero_join_battle_flag = false;
                        break;
                    }
                }
                
                if (BattleWork.hero_narabi_idx == -1)
                {
                    BattleWork.hero_narabi_idx = 9;
                    BattleWork.hero_join_battle_flag = false;
                }
            }
        }

        private void init_internal_calc()
        {
            // Hands the managers and the shared command lists to the calculator before init()
            // runs.
            _internal_calc.setup_unit(_unit_all_mng, _player_mng, _enemy_mng);

            _internal_calc.setup_command(BattleWork.selected_command, BattleWork.enemys_command);

            _internal_calc.init();
        }

        private void init_input()
        {
            InputManager.remove_touch_rect_all();
        }

        private void init_effect()
        {
            for (int i = 0; i < 6; i++)
            {
                // Sets m_shape to 6 for player slots 0–5, then builds and initializes the monster
                // effects.
                _effect.m_shape[i] = 6;
            }

            _effect.SetupBattleMonsters();    //生成
            _effect.Init();                   //初期化
        }

        private void init_commander()
        {
            if (BattleWork.sarah_commander_flag)
            {
                return;
            }

            // Commander mode uses _cm, unless the last-battle commander setup is active, which
            // uses _sarah_cmd.
            if (GameCore.m_partyWork.Is_CommanderMode())
            {
                _cm.Init();

                _cm.SetUpAction(move_act_to_select_internal_calc);
            }
        }

        //戦闘開始時の判定
        private void init_battle_in_judge()
        {
            // Only battle_opt -1 (random encounters) gets ambush checks. Other battles only run
            // the preemptive check for events 143–145.
            if (BattleWork.battle_opt != -1)
            {
                if(PrivaRia.Math.is_in(BattleWork.event_battle_id, 143, 145))
                {
                    int averageWant = 0, averageListNum = 0;

                    for (int i = 0; i < 5; ++i)
                    {
                        if (_player_mng[i]._empty_flag) { continue; }
                        averageWant += _player_mng[i].attack_speed;
                        ++averageListNum;
                    }

                    // The average attack speed of filled slots 0–4 is compared with 15 + 3 × (id -
                    // 143), giving thresholds 15, 18 and 21 for events 143, 144 and 145.
                    int nowPeasWant = averageWant / averageListNum;
                    int laWant = 15 + 3 * (BattleWork.event_battle_id - 143);

                    _preemptive_flag = nowPeasWant >= laWant;
                }
                return;
            }


            // The armor check comes first. If it triggers, the enemies are taken from behind and
            // the position check is skipped.
            if (_sei_ou_no_buutsu_flag)
            {
                _sei_ou_no_buutsu_flag = false;

                if ( Sys.Rand(0, 4) == 0)
                {
                    take_enemys_behind();
                    return;
                }
            }

            battle_in_judge();
        }

        private void init_set_basic_form_skill()
        {
            int narabi = GameCore.m_partyWork._formation;
            DataStruct.Formation.formation_base_data fd = DataTable.formation_base_data_table[narabi];

            // Base skill ids are stored 1-based, so a stored 0 gives -1.
            BattleWork.selected_commander_skill_id = fd._base_formation_skill_id - 1;
        }

        /// <summary>
        /// Decides the opening from map data. A dash always gives a formation-confused start.
        /// Otherwise, shared rows or columns are compared with each side's facing; both results can
        /// happen in one call.
        /// </summary>
        private void battle_in_judge()
        {
            //ダッシュの場合
            if (BattleWork.player_map_dash) {　formation_confused(); return;  }

            //マップ上の位置と向きで判定
            int enId_x = BattleWork.encounter_map_x;
            // Encounter position and facing against the player's. Each facing value is handled
            // only in the switches below.
            int enId_y = BattleWork.encounter_map_y;
            int peId_x = BattleWork.player_map_x;
            int peId_y = BattleWork.player_map_y;
            int peId_dir = BattleWork.player_map_dir;
            int enId_dir = BattleWork.encounter_map_dir;

            //上下比較
            if (peId_x == enId_x)
            {
                // Same column: player facing 0 with a smaller y, or facing 1 with a larger y,
                // confuses the formation. The enemy's facing then decides separately whether the
                // enemies are taken from behind.
                switch (peId_dir)
                {
                    case 0:
                        if (peId_y < enId_y) { formation_confused(); }
                        break;
                    case 1:
                        if (peId_y > enId_y) { formation_confused(); }
                        break;
                    default:
                        break;
                }

                switch (enId_dir)
                {
                    case 0:
                        if (peId_y > enId_y) { take_enemys_behind(); }
                        break;
                    case 1:
                        if (peId_y < enId_y) { take_enemys_behind(); }
                        break;
                    default:
                        break;
                }
            }

            //左右比較
            if (peId_y == enId_y)
            {

                // Same row: the same test with facings 2 and 3 comparing x.
                switch (peId_dir)
                {
                    case 2:
                        if (peId_x < enId_x) { formation_confused(); }
                        break;
                    case 3:
                        if (peId_x > enId_x) { formation_confused(); }
                        break;
                    default:
                        break;
                }

                switch (enId_dir)
                {
                    case 2:
                        if (peId_x > enId_x) { take_enemys_behind(); }
                        break;
                    case 3:
                        if (peId_x < enId_x) { take_enemys_behind(); }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Swaps to the party's confused formation, then redoes formation slot, front/back row and
        /// SP for all six player slots.
        /// </summary>
        private void formation_confused()
        {
            BattleWork.formation_confused_flag = true;
            _party_work._formation = GameCore.m_battle._party_work.get_formation_confused_id();

            for (int i = 0; i < 6; ++i)
            {
                _unit_players[i]._formation.setup(GameCore.m_partyWork._formation, i);
                _unit_players[i]._pos_forward_flag = DataTable.formation_pos_data_table[GameCore.m_partyWork._formation, i].is_forward();

                _unit_players[i].sp_reset();
            }
        }

        private void take_enemys_behind()
        {
            // Sets take_enemys_behind_flag and cannot_enemy_act_flag. act_appear_anim also reads
            // the first flag to start the opening timer at 0.
            BattleWork.take_enemys_behind_flag = true;

            BattleWork.cannot_enemy_act_flag = true;
        }

        private void init_test_command()
        {
            if (BattleWork.sarah_commander_flag)
            {
                return;
            }

            // Outside commander mode, the normal command UI is wired to this effect and to the
            // calculation transition.
            if (GameCore.m_partyWork.Is_CommanderMode() == false)
            {
                _cmd.Init();
                _cmd.SetUpRef(_effect);
                _cmd.ActionCommandEnd(move_act_to_select_internal_calc);
            }
        }

        private void init_sarah_commander()
        {
            // The last-battle commander UI gets the same effect and transition wiring.
            if (BattleWork.sarah_commander_flag == true)
            {
                _sarah_cmd.Init();
                _sarah_cmd.SetUpEffect(_effect);
                _sarah_cmd.SetUpAction(move_act_to_select_internal_calc);
            }
        }

        /// <summary>
        /// すべてのスキルのインスタンスを作る
        /// </summary>
        private void skill_checker()
        {
            // Creates and sets up one skill object for each of entries 0–254 in the player and
            // enemy skill tables, keeping them in local arrays.
            BattleSkillObject[] f = new BattleSkillObject[255];
            BattleSkillObject[] s = new BattleSkillObject[255];
            
            for(int i=0; i < 255;++i)
            {
                f[i] = new BattleSkillObject();
                f[i].setup(DataTable.skill_player_table[i]);
                s[i] = new BattleSkillObject();
                s[i].setup(DataTable.skill_enemy_table[i]);
            }
        }

        /// <summary>
        /// 行動決定後の内部計算
        /// </summary>
        private void act_internal_calc()
        {
            // Terrain effects are turned off while the turn is calculated and animated.
            if(!BattleWork.op_ev_btl_flag)
            {
                _effect.chisou_eff_change(false);
            }

            if (BattleWork.demo_battle_flag == false && BattleWork.sarah_commander_flag)
            {
                _sarah_cmd.SetVisibleAllUI(false);
            }

            // The calculator is given the turn number before executing the turn, which fills
            // decide_actions and may change battle_state_id.
            _internal_calc.update_turn(turnNum);

            _internal_calc.execute();  //本処理

            // Turn results are registered only while the battle continues.
            if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.CONTINUE)
            {
                _unit_all_mng.resister_turn_result();
            }

            BattleWork.selected_command.Clear();

            // An escape skips the turn animation and goes straight to results.
            if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.ESCAPE)
            {
                _act = act_result_calc;
                return;
            }

            _effect.SetUpAnimation(BattleWork.decide_actions, true);

            // Opening event battles end after their one pre-built action, marked END_WIN.
            if (BattleWork.op_ev_btl_flag)
            {
                _act = act_battle_anim;
                BattleWork.battle_state_id = BattleWork.kind_id_battle_state.END_WIN;
                return;
            }

            // battle_judge may append a game-over or hero-death action to decide_actions and
            // change the state, which act_battle_anim acts on after the animation.
            battle_judge();
            _act = act_battle_anim;

            if (!BattleWork.sarah_commander_flag)
            {
                // Formation points grow by one per turn up to the maximum (3 of 3 stays 3). The
                // last-battle commander mode gets none.
                BattleWork._current_form_point = Mathf.Min(BattleWork._current_form_point + 1, BattleWork._max_form_point);
            }
        }

        /// <summary>
        /// Turns the unit state after a turn into battle_state_id. Pre-decided ends come first,
        /// then the hero's LP, then a full wipe, then a win.
        /// </summary>
        private void battle_judge()
        {
            //戦闘終了結果確定
            if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.END_WIN
                || BattleWork.battle_state_id == BattleWork.kind_id_battle_state.END_LOSE)
            {
                // Pre-decided ends skip the result screen. In the snowman event the last decided
                // action's first _helth entry is set to 2.
                BattleWork.battle_end_none_result_flag = true;

                if(BattleWork.yukidaruma_event_flag)
                {
                    BattleWork.decide_actions[BattleWork.decide_actions.Count - 1]._helth[0] = 2;
                }

                return;
            }

            // ESCAPE and other states already set by the calculator are left as they are.
            if (BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE) { return; }

            // The hero-death rule does not apply when the hero is not fighting, or in the nahato,
            // tournament and last battles.
            if (BattleWork.hero_join_battle_flag && !BattleWork.nahato_zyi_ga_battle_flag && !BattleWork.tournament_flag && !BattleWork.last_battle_flag && _player_mng[BattleWork.hero_narabi_idx].is_lp_zero())
            {
                //主人公がLP0
                BattleWork.battle_state_id = BattleWork.kind_id_battle_state.HERO_DEAD;

                // Because of the last_battle_flag test above, the state set in this branch stays
                // HERO_DEAD.
                if (BattleWork.last_battle_flag)
                {
                    BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;
                }

                BattleAction realty_over = new BattleAction();
                realty_over._animationType = 24;
                BattleWork.decide_actions.Add(realty_over);
                return;
            }

            if (!_player_mng.is_live_anyone())
            {
                //全滅条件
                BattleWork.battle_state_id = BattleWork.kind_id_battle_state.LOSE;

                // A wipe appends animation type 23, then the wipe message and lose action through
                // all_dead_mess.
                BattleAction game_over = new BattleAction();
                game_over._animationType = 23;
                BattleWork.decide_actions.Add(game_over );
                all_dead_mess();
                return;
            }

            if (!_enemy_mng.is_live_anyone())
            {
                //勝利
                BattleWork.battle_state_id = BattleWork.kind_id_battle_state.WIN;
                // Only reached while some player unit is still alive.
                return;
            }
            
            //未確定状態
            BattleWork.battle_state_id = BattleWork.kind_id_battle_state.CONTINUE;
        }

        private void act_message_wait()
        {
            // Finalizes once the effect's event controller is no longer in use.
            if (_effect._event_ctrl._use_flag == false)
            {
                GameCore.m_battle.move_act_to_finalize();
            }
        }

        /// <summary>
        /// Opening event 241: a fixed line-up attacks one random target among unit ids 11 and up
        /// with skill 29, with the actor name left blank.
        /// </summary>
        private void op_btl_241()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 10;

            int[,] pt_mb = { {0, 0}, {6, 6},{5, 5},{3, 3}, {1, 1}, { 2, 2 } };

            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;

            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleAction action = new BattleAction();
            action.event_message_interrupt();

            action._me.Add(0);

            action._you.Add(11 + Sys.Rand(0, 2));

            action._is_hit.Add(true);
            action._miss.Add(false);
            action._is_invalid.Add(false);
            action._dmg_motion_invalid_flag.Add(false);
            action._helth.Add(0);
            action._avoid.Add(AvoidType.NONE);

            action._animationNum = BattleSkillDataTable.BattleSkillTable[29]._animationNum[0];
            action._animationType = 0;
            action._skillName = MenuListText.GetText(8, 30);
            action._acter_name = " ";
            for (int i = 0; i < action._me.Count; ++i)
            {
                action._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action._me_bad_status_blind.Add(false);
                action._me_bad_status_poison.Add(false);
                action._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action._use_spell.Add(0);
            }

            for (int i = 0; i < action._you.Count; ++i)
            {
                action._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action._you_bad_status_blind.Add(false);
                action._you_bad_status_poison.Add(false);
                action._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Opening event 242: a two-member party where unit 11 acts on unit 10, using the enemy
        /// skill text table 9.
        /// </summary>
        private void op_btl_242()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 0;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 14;

            int[,] pt_mb = { { 0, 0 }, { 6, 6 }, { 5, 5 }, { 3, 3 }, { 1, 1 }, { 2, 2 } };
            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 2;

            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleWork.hikae_chara_flag = false;

            BattleAction action = new BattleAction();
            action.event_message_interrupt();

            action._me.Add(11);

            action._you.Add(10);

            action._is_hit.Add(true);
            action._miss.Add(false);
            action._is_invalid.Add(false);
            action._dmg_motion_invalid_flag.Add(false);
            action._helth.Add(0);
            action._avoid.Add(AvoidType.NONE);

            action._animationNum = 251;
            action._animationType = 1;
            action._skillName = MenuListText.GetText(9, 252);
            action._acter_name = " ";
            for (int i = 0; i < action._me.Count; ++i)
            {
                action._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action._me_bad_status_blind.Add(false);
                action._me_bad_status_poison.Add(false);
                action._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action._use_spell.Add(0);
            }

            for (int i = 0; i < action._you.Count; ++i)
            {
                action._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action._you_bad_status_blind.Add(false);
                action._you_bad_status_poison.Add(false);
                action._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action);

            // The id 21 set here is what init_event_battle_flag_setup reads afterwards, so
            // byuunei_btl_at_ground_flag and yon_ma_battle_flag are derived as true, and
            // init_player_event_btl runs its id - 1 == 20 setup.
            BattleWork.event_battle_id = 21;   //2回起動防止

            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Opening event 243: five actors all using 22 against the five enemy slots 10–14.
        /// </summary>
        private void op_btl_243()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 9;

            int[,] pt_mb = { { 2, 6 }, { 6,0 }, { 5, 5 }, { 3, 3 }, { 1, 1 },{ 0, 2 } };
            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;

            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleAction action = new BattleAction();
            action.event_message_interrupt();

            action._me.Add(0);
            action._me.Add(1);
            action._me.Add(2);
            action._me.Add(3);
            action._me.Add(4);

            action._you.Add(10);
            action._you.Add(11);
            action._you.Add(12);
            action._you.Add(13);
            action._you.Add(14);

            action._use_spell.Add(22);
            action._use_spell.Add(22);
            action._use_spell.Add(22);
            action._use_spell.Add(22);
            action._use_spell.Add(22);

            action._is_hit.Add(true);
            action._is_invalid.Add(false);
            action._dmg_motion_invalid_flag.Add(false);
            action._helth.Add(0);
            action._miss.Add(false);
            action._miss.Add(false);
            action._miss.Add(false);
            action._miss.Add(false);
            action._miss.Add(false);
            action._avoid.Add(AvoidType.NONE);
            action._avoid.Add(AvoidType.NONE);
            action._avoid.Add(AvoidType.NONE);
            action._avoid.Add(AvoidType.NONE);
            action._avoid.Add(AvoidType.NONE);

            action._animationNum = 20;
            action._animationType = 2;
            action._skillName = MenuListText.GetText(11, 21);
            action._acter_name = " ";
            for (int i = 0; i < action._me.Count; ++i)
            {
                action._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action._me_bad_status_blind.Add(false);
                action._me_bad_status_poison.Add(false);
                action._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action._use_spell.Add(0);
            }

            for (int i = 0; i < action._you.Count; ++i)
            {
                action._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action._you_bad_status_blind.Add(false);
                action._you_bad_status_poison.Add(false);
                action._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action);
            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Opening event 244: actors 3, 4 and 0 using 4, 5 and 3 against enemy 10.
        /// </summary>
        private void op_btl_244()
        {
            PartyWork party = GameCore.m_partyWork;
            party._battle_mode = 1;
            BattleWork.commander_flag = party._battle_mode == 1;
            party._formation = 4;

            int[,] pt_mb = { { 2, 6 },  { 6, 0 }, { 5, 5 }, { 3, 3 }, { 1, 1 }, { 0, 2 } };
            
            for (int i = 0; i < 6; ++i)
            {
                party._tsuikajun[i] = pt_mb[i, 0];
                party._narabi[i] = pt_mb[i, 1];
            }

            party._party_number = 6;

            _party_work.flag_setup_by_narabi();
            _party_work.calc_formation();

            BattleAction action = new BattleAction();
            action.event_message_interrupt();

            action._me.Add(3);
            action._me.Add(4);
            action._me.Add(0);

            action._use_spell.Add(4);
            action._use_spell.Add(5);
            action._use_spell.Add(3);

            action._you.Add(10);

            action._is_hit.Add(true);
            action._miss.Add(false);
            action._is_invalid.Add(false);
            action._dmg_motion_invalid_flag.Add(false);
            action._helth.Add(0);
            action._avoid.Add(AvoidType.NONE);

            action._animationNum = 50;
            action._animationType = 2;
            action._skillName = MenuListText.GetText(11, 51);
            action._acter_name = " ";
            for (int i = 0; i < action._me.Count; ++i)
            {
                action._me_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action._me_bad_status_blind.Add(false);
                action._me_bad_status_poison.Add(false);
                action._me_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
                action._use_spell.Add(0);
            }

            for (int i = 0; i < action._you.Count; ++i)
            {
                action._you_bad_status_act.Add(kind_id_bad_status_0.NONE);
                action._you_bad_status_blind.Add(false);
                action._you_bad_status_poison.Add(false);
                action._you_bad_status_spirit.Add(kind_id_bad_status_4.NONE);
            }

            BattleWork.decide_actions.Add(action);

            BattleWork.op_ev_btl_flag = true;
        }

        /// <summary>
        /// Waits for the result animation unless results are skipped. Loss screens also wait for a
        /// key, except in the nahato, sky and last battles, which end by themselves.
        /// </summary>
        private void act_result_anim()
        {
            if (BattleWork.battle_end_none_result_flag == false && _effect.ResultAnim() == false) { return; }

            if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE || BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD)
            {
                // A forced nahato hero-death ending waits for a key.
                if(BattleWork.nahato_zyi_ga_battle_flag && BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD && _force_battle_end && is_any_key() == false)
                {
                    return;
                }

                if (is_any_key() == false && BattleWork.nahato_zyi_ga_battle_flag == false && BattleWork.byuunei_btl_at_sky_flag == false && BattleWork.last_battle_flag == false) { return; }
            }

            VariableWindowManager.ResetMessagePlus(0);
            VariableWindowManager.MessagePlusClear(0);

            // Forced endings skip the special win/lose sequences below.
            if(_force_battle_end) { battle_end(); return; }
            
            if (BattleWork.byuunei_btl_at_sky_flag)
            {
                if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.WIN)
                {
                    // Sky battle win: the background and units play their win sequence, and 95
                    // frames later act_result_guwein_win_wait ends the battle.
                    sp_bg.btl_d03eWin();
                    _effect.winnig_run_player_at_byunei_sky();
                    _effect.winnig_run_guwein_at_byunei_sky();
                    _result_end_timer = 0;

                    _act = act_result_guwein_win_wait;
                    return;
                }

                if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE ||
                    BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD)
                {
                    // Sky battle loss: the units disappear, and after the timed wait the wipe
                    // animation is replayed with a forced end.
                    sp_bg.btl_d03eLose();
                    _effect.disappear_order_player_at_byunei_sky();
                    _effect.disappear_order_guwein_at_byunei_sky();
                    _effect.disappear_order_byunei_at_byunei_sky();

                    _result_end_timer = 0;

                    _act = act_result_guwein_lose_wait;
                    return;
                }
            }

            if (BattleWork.nahato_zyi_ga_battle_flag)
            {
                if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.WIN)
                {
                    // The nahato results hand control to effect disappear sequences and then idle
                    // in act_wait_event_something.
                    _effect.disappear_order_nahato_0(0);
                    _effect.disappear_order_rihito_0(3);

                    _act = act_wait_event_something;
                    return;
                }

                if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE ||
                    BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD)
                {
                    _effect.disappear_order_nahato_battle_lose();

                    _result_end_timer = 0;

                    _act = act_wait_event_something;
                    return;
                }
            }
            
            battle_end();
        }

        /// <summary>
        /// Deliberately empty. The battle stays here until a public move_act_* method changes the
        /// state.
        /// </summary>
        public void act_wait_event_something()
        {
        }

        /// <summary>
        /// Starts the fade-out, except for nahato or sky losses outside opening battles, which keep
        /// battle_end as the state and recheck every frame until a key is pressed.
        /// </summary>
        public void battle_end()
        {
            if (is_any_key() == false && BattleWork.op_ev_btl_flag == false && (BattleWork.nahato_zyi_ga_battle_flag || BattleWork.byuunei_btl_at_sky_flag))
            {
                if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE)
                {
                    _act = battle_end;
                    return;
                }
            }

            if (BattleWork.last_battle_flag && BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE ||
                BattleWork.last_battle_flag && BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD)
            {
                // A lost last battle fades to white; every other ending fades to black over 20
                // frames.
                GS.FadeOut_White(20);
            }
            else
            {
                GS.FadeOut(20);
            }
            
            _act = act_wait_until_fade_out;
        }
        
        /// <summary>
        /// Starts the nahato background finale and waits for it in act_rba_nahato_last.
        /// </summary>
        private void act_nahato_win_bg_anim()
        {
            if (BattleWork.nahato_zyi_ga_battle_flag)
            {
                sp_bg.btl_d06e_Last();
                _act = act_rba_nahato_last;
            }
        }
        
        private void act_result_guwein_win_wait()
        {
            // The timer was set to 0 on entry, so the battle ends on the frame it reaches 96.
            _result_end_timer++;

            if (_result_end_timer > 95)
            {
                battle_end();
            }
        }

        private void act_result_guwein_lose_wait()
        {
            _result_end_timer++;
            // After 90 frames plus the fall-off interval, the wipe animation (type 21) replaces
            // any pending actions, and the forced end skips the loss screen.
            if (_result_end_timer > 90 + BattleEffect.FALL_OFF_GWEIN_INTERVAL)
            {
                BattleWork.decide_actions.Clear();
                BattleAction action = new BattleAction();
                action._animationType = 21;
                BattleWork.decide_actions.Add(action);
                all_dead_mess();
                _effect.SetUpAnimation(BattleWork.decide_actions, true);
                _act = act_battle_anim;
                _force_battle_end = true;
            }

        }

        private void act_rba_nahato_run_away()
        {
            // After 110 frames, the run-away plays the same forced wipe. The message is skipped
            // when the hero is dead.
            _result_end_timer++;
            if (_result_end_timer > 110)
            {
                BattleWork.decide_actions.Clear();

                BattleAction action = new BattleAction();
                action._animationType = 21;
                BattleWork.decide_actions.Add(action);

                if (BattleWork.battle_state_id != BattleWork.kind_id_battle_state.HERO_DEAD)
                {
                    all_dead_mess();
                }

                _effect.SetUpAnimation(BattleWork.decide_actions, true);
                _act = act_battle_anim;
                _force_battle_end = true;
            }
        }

        private void act_rba_nahato_last()
        {
            // Once the background finale ends, the two disappear sequences start and the battle
            // idles.
            if (sp_bg.btl_d06e_IsEnd())
            {
                _effect.disappear_order_nahato_1(0);
                _effect.disappear_order_rihito_1(3);

                _act = act_wait_event_something;
            }
        }

        /// <summary>
        /// Applies win, lose or escape results. END_WIN, END_LOSE and unknown states skip straight
        /// to the result animation.
        /// </summary>
        private void act_result_calc()
        {
            switch (BattleWork.battle_state_id)
            {
                case BattleWork.kind_id_battle_state.WIN: player_won(); break;
                case BattleWork.kind_id_battle_state.HERO_DEAD:
                case BattleWork.kind_id_battle_state.LOSE: player_lose(); break;
                case BattleWork.kind_id_battle_state.ESCAPE: player_escape(); break;
                case BattleWork.kind_id_battle_state.END_WIN: break;
                case BattleWork.kind_id_battle_state.END_LOSE: break;
                default: break;
            }

            // Handlers that set their own next state, such as the nahato loss, keep it here.
            if (_act != act_result_calc)
            {
                return;
            }

            _act = act_result_anim;
        }

        private void player_won()
        {
            //イベント戦闘勝利
            event_btl_when_win();
            // Event hooks always run. Skipped results stop before growth, drops, gold and the
            // victory BGM.
            if (this._battle_result_skip_flag)
            {
                return;
            }

            player_grow();
            got_items();
            got_oram();
            // Each technique id recorded during the battle is marked learned in the party's waza
            // flags.
            BattleWork.result_data_gokui.ForEach(it =>
            {
                _party_work._waza_flag[it] = true;
            });

            monster_grow();
            update_works_by_battle_result();


            if (BattleWork.nahato_zyi_ga_battle_flag == false)
            {
                //停止
                BattleWork.StopBGM();
                BattleWork.PlayBGM(BattleWork.BATTLE_BGM.WIN);
            }
        }

        //成長
        private void player_grow()
        {
            // The growth bonus comes from enemy slot 0 only, whatever other enemies were fought.
            int rise_Lv_or_hirameki_type = _unit_enemys[0]._rise_Lv_or_hirameki_type;
            int prevent_pc_grow = 0;

            PlayerWork player;
            BattleUnit unit;
            int hirameki_percent;
            DataStruct.Player.grow_order_data grow_order;
            DataStruct.Player.player_grow_correction_data compatibility;
            int tup_id, d1000_percent,cut_seekwer;
            bool no_grow_flag;
            int min_hp_alex, min_hp_zack;

            int lupMoment = 10;
            
            no_grow_flag = true;
            min_hp_alex = 1000;
            min_hp_zack = -1;

            _dm_result.set_col(Color.white, new Color(0.0f, 0.0f, 0.5f, 0.375f));
            _dm_result.push_indent();
            _dm_result.write("  ◇◆ プレイヤー成長 判定 ◆◇");
            _dm_result.push_indent();
            _dm_result.color_reset();

            // Checks all ten player slots, skipping units that can neither grow nor command and
            // ids outside 0–47.
            for (int i = 0; i < lupMoment; ++i)
            {
                if (!_unit_players[i].can_grow() && !_unit_players[i]._general_flag) { continue; }

                if (PrivaRia.Math.is_out(_unit_players[i]._player_or_enemy_id, 0, 47)) { continue; }

                // These returns end the whole method, bonus growth included, at the first
                // qualifying slot past the event's fighters.
                if (BattleWork.byuunei_btl_at_sky_flag && i >= 1) { return; }
                if (BattleWork.nahato_zyi_ga_battle_flag && i >= 3) { return; }
                if (BattleWork.tournament_flag && i >= 1) { return; }

                prevent_pc_grow = 0;//リセット
                unit = _unit_players[i];

                // Slot 5 is the reserve or commander, whose PlayerWork is the last line-up entry.
                if (i == 5)
                {
                    player = _player_works[_party_work._party_number - 1]; //控えキャラ
                }
                else
                {
                    player = _player_works[i];
                }

                // The no-growth counter adds a bonus: 128 gives 128 × 20 / 256 = 10. The counter
                // is read before its increment, capped at 255, and reset to 0 by any successful
                // growth.
                hirameki_percent = (player._g_counter) * 20 / 256;

                grow_order = DataTable.grow_order_data_table[player._grade - 1];

                compatibility = DataTable.player_grow_correction_data_table[unit._player_or_enemy_id]; //補正

                player._g_counter++;
                player._g_counter = Mathf.Min(player._g_counter, 255);

                _dm_result.set_col(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.625f, 0.625f, 0.625f, 0.5f));
                _dm_result.set_text("並び順 " + i + " : ");
                _dm_result.add_text(unit.get_own_name());
                _dm_result.write();
                _dm_result.color_reset();
                _dm_result.write("      成長順タイプ " + player._grade);
                _dm_result.write("      成長なしカウンター : " + player._g_counter);
                _dm_result.push_indent();

                // The reserve only rolls commander level (capped at 50) and HP. continue skips the
                // lowest-HP tracking, so it never gets the bonus growth.
                if (i == 5)
                {
                    tup_id = 3;
                    int d1000;
                    if (unit.can_grow(tup_id))
                    {
                        _dm_result.write("  " + get_grow_status_name(tup_id));
                        // Chance input = enemy bonus + this player's correction for the stat +
                        // counter bonus. A percent of 100 grows when the 0–255 roll comes out
                        // below 100.
                        cut_seekwer = rise_Lv_or_hirameki_type + compatibility[tup_id] + hirameki_percent;
                        d1000_percent = unit.get_grow_percent(tup_id, cut_seekwer, prevent_pc_grow);

                        d1000 = Sys.Rand(0, 256);
                        bool knight = d1000_percent > d1000;
                        _dm_result.write("      成長係数(算出値)\u3000\u3000   : " + d1000_percent);
                        _dm_result.write("      判定値(0 ~ 255 乱数)\u3000 : " + d1000);
                        _dm_result.write("      判定\u3000\u3000\u3000 \u3000\u3000\u3000\u3000\u3000 : " + (knight ? "成長しました!!" : "成長なし"));
                        _dm_result.push_indent();

                        if (knight)
                        {
                            player._g_counter = 0;
                            player._general_lv = Math.Min(player._general_lv += 1, 50);
                        }
                    }
                    
                    tup_id = 0;
                    if (unit.can_grow(tup_id))
                    {
                        _dm_result.write("  " + get_grow_status_name(tup_id));
                        cut_seekwer = rise_Lv_or_hirameki_type + compatibility[tup_id] + hirameki_percent;
                        d1000_percent = unit.get_grow_percent(tup_id, cut_seekwer, prevent_pc_grow);

                        d1000 = Sys.Rand(0, 256);
                        bool serena = d1000_percent > d1000;
                        _dm_result.write("      成長係数(算出値)\u3000\u3000   : " + d1000_percent);
                        _dm_result.write("      判定値(0 ~ 255 乱数)\u3000 : " + d1000);
                        _dm_result.write("      判定\u3000\u3000\u3000 \u3000\u3000\u3000\u3000\u3000 : " + (serena ? "成長しました!!" : "成長なし"));
                        _dm_result.push_indent();

                        if (serena)
                        {
                            player._g_counter = 0;
                            unit.grow(tup_id);
                            // A grown HP is written straight back to the PlayerWork's current and
                            // maximum HP.
                            player._hp = unit.max_hp;
                            player._hp_max = unit.max_hp;
                        }
                    }
                    
                    continue;
                }

                // Tracks the first slot with the lowest max HP among the regular members.
                if (unit.max_hp < min_hp_alex)
                {
                    min_hp_alex = unit.max_hp;
                    min_hp_zack = i;
                }

                // Stats are rolled in the order of the player's grade, skipping commander level.
                for (int k = 0; k < grow_order._order_id.Count(); ++k)
                {
                    tup_id = grow_order._order_id[k];

                    if (tup_id == 3) { continue; }
                    if (!unit.can_grow(tup_id)) { continue; }

                    _dm_result.write("  " + get_grow_status_name(tup_id));

                    cut_seekwer = rise_Lv_or_hirameki_type + compatibility[tup_id] + hirameki_percent;
                    d1000_percent = unit.get_grow_percent(tup_id, cut_seekwer, prevent_pc_grow);

                    int d1000_kirakira = Sys.Rand(0, 256);
                    bool kirakira = d1000_percent > d1000_kirakira;
                    _dm_result.write("      成長係数(算出値)\u3000\u3000   : " + d1000_percent);
                    _dm_result.write("      判定値(0 ~ 255 乱数)\u3000 : " + d1000_kirakira);
                    _dm_result.write("      判定\u3000\u3000\u3000 \u3000\u3000\u3000\u3000\u3000 : " + (kirakira ? "成長しました!!" : "成長なし"));
                    _dm_result.push_indent();

                    if (!kirakira) { continue; }

                    player._g_counter = 0;

                    no_grow_flag = false;
                    unit.grow(tup_id);

                    // Each growth is recorded for the result screen, and its prevent value is
                    // added to the input of this unit's next rolls.
                    BattleWork.result_data_grow.Add(new ResultDataGrow(i, tup_id));

                    prevent_pc_grow += unit.get_grow_prevent_value();

                }
            }

            if (no_grow_flag == false) { return; }
            
            // A lowest max HP of 999 means no bonus growth.
            if (_unit_players[min_hp_zack].max_hp == 999)
            {
                return;
            }
            
            // 全員成長しなかった場合、HP が一番低いキャラを成長させる
            _unit_players[min_hp_zack].omake_grow();
            
            // The bonus growth is recorded as an HP growth of that slot.
            BattleWork.result_data_grow.Add(new ResultDataGrow(min_hp_zack, 0));
        }

        /// <summary>
        /// Gives at most one dropped item per battle. Enemies are checked in slot order, first the
        /// guaranteed drop, then chance tiers of 1/16, 1/32 and 1/64. The first success returns.
        /// </summary>
        private void got_items()
        {
            _dm_result.set_col(Color.white, new Color(0.0f, 0.0f, 0.5f, 0.375f));
            _dm_result.push_indent();
            _dm_result.write("  ◇◆ アイテム入手 判定 ◆◇");
            _dm_result.push_indent();
            _dm_result.color_reset();

            // A full backpack means no drop checks at all.
            if (!_party_work.is_item_contains_empty())
            {
                _dm_result.write("     アイテム欄に空きがありません。");
                return;
            }

            int itemId, errorTypeCode;
            string errorTypeStr;
            BattleUnit unit;
            int c_id;
            int[] ddMax = { 16, 32, 64 };

            for (int i = 0; i < 10; i++)
            {
                unit = _unit_enemys[i];
                if (unit._empty_flag) { continue; }

                c_id = unit._player_or_enemy_id;
                // Drop table 0 means the monster drops nothing.
                int d_id = DataTable.monster_base_data_table[c_id]._drop_item_table_id;
                _dm_result.set_col(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.625f, 0.625f, 0.625f, 0.5f));
                _dm_result.write("    ユニットID " + i.ToString("D2") + " : " + unit.get_own_name());
                _dm_result.color_reset();
                _dm_result.write("    ドロップID : " + d_id.ToString("D2"));
                if (d_id == 0)
                {
                    _dm_result.write("     ID : " + d_id.ToString("D2") + " は、何もドロップしません。");
                    _dm_result.push_indent();
                }
                else
                {
                    _dm_result.push_indent();
                    DataStruct.Enemy.monster_drop_item_data drop_table = DataTable.monster_drop_item_data_table[d_id];

                    if (drop_table[0] != 0)  //確定ドロップあり
                    {
                        // -1 and -2 drop the monster's first or second weapon. Other values are
                        // one more than the item id: 35 gives item 34.
                        itemId = drop_table[0] == -1 ? _unit_enemys[i]._weapon_manager.get_weapon_item_id(0) :
                        drop_table[0] == -2 ? _unit_enemys[i]._weapon_manager.get_weapon_item_id(1) :
                        (drop_table[0] - 1); //通常アイテム


                        switch (_party_work.can_add_item_to_backpack(itemId))
                        {
                            case 0: errorTypeStr = "アイテム追加 正常終了"; break;
                            case 1: errorTypeStr = "アイテム欄に空きがない"; break;
                            case 2: errorTypeStr = "該当アイテム 最大数"; break;
                            case 3: errorTypeStr = "アイテムIDが不正"; break;
                            default: errorTypeStr = "不明なエラー"; break;
                        }

                        // The guaranteed slot moves on to the next enemy, skipping its chance
                        // tiers, when the id is invalid or the item is already at its maximum
                        // count.
                        if (errorTypeStr == "アイテムIDが不正")
                        {
                            _dm_result.write("      確定ドロップ枠は ありません。");
                            BattleWork.result_data_item = -1;
                            continue;
                        }
                        if (errorTypeStr == "該当アイテム 最大数")
                        {
                            _dm_result.write("     " + DataTable.item_name_table[itemId] + " は 持ちきれません。");
                            BattleWork.result_data_item = -1;
                            continue;
                        }
                        if (errorTypeStr == "アイテム追加 正常終了")
                        {
                            _dm_result.write("     確定ドロップにより");
                            _dm_result.write("     " + DataTable.item_name_table[itemId] + " を 入手しました。");
                            BattleWork.result_data_item = itemId;
                            _dm_result.push_indent();
                            return;
                        }
                    }

                    int y;
                    for (int j = 0; j < 3; ++j)
                    {
                        y = 1 + j; //ドロップ確率判定番号

                        _dm_result.set_text("     ドロップ率 1 / " + ddMax[j]);

                        // An empty tier entry goes on to the next, rarer tier.
                        if (drop_table[y] == 0)
                        {
                            _dm_result.add_text(" のアイテムは、このテーブルに存在しません。");
                            _dm_result.write();
                            continue; //アイテムがないならスルー
                        }

                        itemId = drop_table[y] == -1 ? _unit_enemys[i]._weapon_manager.get_weapon_item_id(0) :
                        drop_table[y] == -2 ? _unit_enemys[i]._weapon_manager.get_weapon_item_id(1) :
                        (drop_table[y] - 1); //通常アイテム

                        switch (_party_work.can_add_item_to_backpack(itemId))
                        {
                            case 0: errorTypeStr = "アイテム追加 正常終了"; break;
                            case 1: errorTypeStr = "アイテム欄に空きがない"; break;
                            case 2: errorTypeStr = "該当アイテム 最大数"; break;
                            case 3: errorTypeStr = "アイテムIDが不正"; break;
                            default: errorTypeStr = "不明なエラー"; break;
                        }

                        if (errorTypeStr == "アイテムIDが不正")
                        {
                            _dm_result.write("      このテーブルにアイテムは存在しません");
                            BattleWork.result_data_item = -1;
                            continue;
                        }
                        else if (errorTypeStr == "該当アイテム 最大数")
                        {
                            _dm_result.write("     " + DataTable.item_name_table[itemId] + " は 持ちきれません。");
                            BattleWork.result_data_item = -1;
                            continue;
                        }

                        BattleWork.result_data_item = itemId; //リザルト用データに格納

                        _dm_result.write(" : " + DataTable.item_name_table[BattleWork.result_data_item]);
                        _dm_result.write();

                        //抽選
                        errorTypeCode = Sys.Rand(0, ddMax[j] + 1);
                        _dm_result.write("     乱数値 : " + errorTypeCode.ToString("D2"));
                        if (errorTypeCode != 0)
                        {
                            BattleWork.result_data_item = -1;
                            _dm_result.write("     入手失敗...");

                            _dm_result.push_indent();
                            continue;
                        }
                        else if (errorTypeStr == "アイテム追加 正常終了")
                        {
                            _dm_result.write("     入手成功!!");
                            BattleWork.result_data_item = itemId;
                            _dm_result.push_indent();
                            return;
                        }
                    }
                    _dm_result.push_indent();
                }
            }
        }

        /// <summary>
        /// Adds up gold from every non-empty enemy not killed by touch gold, adds the touch-gold
        /// total, caps the result at 1000, and sends anything above 10000 in the purse to savings.
        /// </summary>
        private void got_oram()
        {
            int c_id;
            BattleUnit unit;
            int gd = 0;

            BattleWork.result_data_oramu = 0;
            BattleWork.oramu_over_flow_flag = false;

            _dm_result.set_col(Color.white, new Color(0.0f, 1.0f, 0.0f, 0.375f));
            _dm_result.push_indent();
            _dm_result.write("  ◇◆ オーラム入手 判定 ◆◇");
            _dm_result.push_indent();
            _dm_result.color_reset();

            for (int i = 0; i < 10; i++)
            {
                unit = _unit_enemys[i];

                if (_unit_enemys[i]._empty_flag) { continue; }

                _dm_result.set_col(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.625f, 0.625f, 0.625f, 0.5f));
                _dm_result.write("    ユニットID " + i.ToString("D2") + " : " + unit.get_own_name());
                _dm_result.color_reset();

                if (_unit_enemys[i]._killed_by_touch_gold_flag)
                {
                    _dm_result.write("     は、タッチゴールドで倒したので別計算です");
                    continue; 
                }

                c_id = _unit_enemys[i]._player_or_enemy_id;
                DataStruct.Enemy.monster_base_data mbdt = DataTable.monster_base_data_table[c_id];
                int base_drop_gold = DataTable.monster_drop_item_data_table[mbdt._drop_item_table_id]._gold; //基礎オーラム

                _dm_result.write("     から、 " + gd.ToString() + " オーラム");

                // The low four bits of the monster id set the level term: id 37 gives 5. Terms
                // 11–15 and ids from 256 up use bits 4–7 of the party's _pc_counter instead, so 90
                // gives 5.
                int lv_term = c_id & 15;

                if (PrivaRia.Math.is_in(lv_term, 11, 15) || c_id >= 256)
                {
                    lv_term = _party_work._pc_counter >> 4 & 15;
                }
                
                // With base 10 and rolls of 4 and 2 at level term 5: (10 + 4) × (5 + 2) = 98.
                gd = (base_drop_gold + Sys.Rand(0, base_drop_gold + 1)) * (lv_term + Sys.Rand(1, 5));
                
                BattleWork.result_data_oramu += gd;

                _dm_result.push_indent();
            }

            _dm_result.write("     タッチゴールドで合計 " + BattleWork.touch_gold_oramu.ToString() + " オーラム入手");

            BattleWork.result_data_oramu += BattleWork.touch_gold_oramu;
            BattleWork.result_data_oramu = Mathf.Min(BattleWork.result_data_oramu, 1000);

            _dm_result.write("     合計 : " + BattleWork.result_data_oramu.ToString() + " オーラム入手");

            // With 9500 held and 800 won, 300 goes to savings. update_works_by_battle_result then
            // caps the purse at 10000.
            int nowTotal = _party_work._party_money + BattleWork.result_data_oramu;
            
            if (nowTotal > 10000)
            {
                BattleWork.oramu_over_flow_flag = true;
                _party_work.add_savings(nowTotal - 10000);
            }
        }

        private void monster_grow()
        {
            _party_work.grow_enemys(_dm_result);
        }

        /// <summary>
        /// Writes battle results back to party and player data. Members whose LP reached zero leave
        /// the party, except the hero and units marked with _reoneed_flag.
        /// </summary>
        private void update_works_by_battle_result()
        {
            // Adds the drop, which is -1 when nothing was won, and adds the gold with the purse
            // capped at 10000.
            _party_work.add_item_to_backpack(BattleWork.result_data_item);
            _party_work._party_money = Mathf.Min(_party_work._party_money + BattleWork.result_data_oramu, 10000);

            int j = 0;

            // A reserve in a party of fewer than six is copied back into its line-up slot, so the
            // loop below writes it to its PlayerWork.
            if (BattleWork.hikae_chara_flag && _party_work._party_number != 6)
            {
                _unit_players[_party_work._party_number - 1] = _unit_players[5];
            }
            
            for (int i = 0; i < 10; ++i)
            {
                BattleUnit unit = _unit_players[i];

                if (unit._empty_flag) { continue; }
                if (PrivaRia.Math.is_out(unit._player_or_enemy_id, 0, 47)) { continue; }

                // Event 141 refills LP, WP and JP before the unit is written back.
                if (BattleWork.event_battle_id == 141)
                {
                    unit.lp = unit.max_lp;
                    unit.wp = unit.max_wp;
                    unit.jp = unit.max_jp;
                }

                PlayerWork pw = GameCore.m_playerWork[unit._player_or_enemy_id];
                pw.update_by_unit(unit);

                // Wins in events 20–25 write data back but make nobody leave.
                if (PrivaRia.Math.is_in(BattleWork.event_battle_id, 20, 25) && BattleWork.battle_state_id == BattleWork.kind_id_battle_state.WIN)
                {
                    continue;
                }
                
                if (i == BattleWork.hero_narabi_idx) { continue; } //主人公は離脱対象外
                
                // j counts removals so later line-up positions shift down. If slots 1 and 3 both
                // leave, the second removal uses position 3 - 1 = 2. The formation resets to 0 and
                // is saved as the one Term restores.
                if (unit.is_lp_zero() && !unit._reoneed_flag)
                {
                    _party_work.player_byebye_at_narabi(i - j);
                    GameCore.m_scriptDrive.SetJoinFlag(unit._player_or_enemy_id, 15);
                    ++j;
                    _party_work._formation = 0;

                    _party_work.calc_formation();
                    
                    _origin_formation = _party_work._formation;
                }
            }
        }

        private void player_lose()
        {
            event_btl_when_lose();

            // A forced end keeps the current music and skips the lose BGM.
            if(_force_battle_end) { return; }

            //停止
            BattleWork.StopBGM();
            if (!BattleWork.last_battle_flag)
            {
                BattleWork.PlayBGM(BattleWork.BATTLE_BGM.LOSE);
            }

            if (_act != act_result_calc)
            {
                return;
            }
        }

        private void player_escape()
        {
            // Escaping resets every no-growth counter, the unlinked placeholder works included.
            foreach (PlayerWork player in _player_works)
            {
                player._g_counter = 0;
            }

            _dm_result.write("      退却したので ");
            _dm_result.write("      全員の成長なしカウンターは ");
            _dm_result.write("      0リセットされました ");

            // Tournaments shift the fighter queue back and save the fought units, and skip the
            // normal result write-back.
            if (BattleWork.tournament_flag)
            {
                for (int i = 0; i < 9; ++i)
                {
                    _player_mng[i] = _player_mng[i + 1].get_copy_object() as BattleUnit;
                }

                for (int i = 0; i < _internal_calc._tournament_cur_player_id + 1; ++i)
                {
                    var u = _unit_players[i];
                    if (u._player_or_enemy_id == -1) { continue; }
                    var p = GameCore.m_playerWork[u._player_or_enemy_id];
                    p.update_tournament_player(u);
                }
            }
            else
            {
                update_works_by_battle_result();
            }
        }

        /// <summary>
        /// Called when leaving a battle early. It flags the sky and nahato guest slots as empty so
        /// the write-back skips them, and shifts the tournament queue back down before writing
        /// party data.
        /// </summary>
        public void resist_player_status_at_battle_exit()
        {
            //逃走成功時や戦闘不能の場合の戦闘データ反映
            if (BattleWork.battle_opt == -3)
            {
                if (BattleWork.byuunei_btl_at_sky_flag)
                {
                    _unit_players[1]._empty_flag = true;
                }
                
                if (BattleWork.nahato_zyi_ga_battle_flag)
                {
                    _unit_players[3]._empty_flag = true;
                }

                if (BattleWork.tournament_flag)
                {
                    for (int i = 0; i < 9; ++i)
                    {
                        _player_mng[i] = _player_mng[i + 1].get_copy_object() as BattleUnit;
                    }
                }
            }

            update_works_by_battle_result();
        }

        #region デバッグ用関数

        /// <summary>
        /// Monitor label for a growth stat id, matching the ids player_grow rolls. Unknown ids give
        /// an empty string.
        /// </summary>
        public string get_grow_status_name(int id)
        {
            switch (id)
            {
                case 0: return "HP";
                case 1: return "WP";
                case 2: return "JP";

                case 3: return "指揮官Lv";

                case 4: return "斬";
                case 5: return "打";
                case 6: return "突";
                case 7: return "射";
                case 8: return "体術";

                case 9: return "蒼龍";
                case 10: return "朱鳥";
                case 11: return "白虎";
                case 12: return "玄武";

                case 13: return "陽";
                case 14: return "月";
            }

            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Command selection. If nobody can take a command, the turn goes straight to calculation.
        /// Otherwise, the formation may change only while every filled, joined player has HP left
        /// (for _reoneed_flag units) or LP left (for others).
        /// </summary>
        private void act_select_act()
        {
            if (!_player_mng.can_command_any_one())
            {
                move_act_to_select_internal_calc();
                return;
            }

            BattleWork.can_change_form_at_commander_mode = true;
            foreach (BattleUnit u in _unit_players)
            {
                if (u._empty_flag) { continue; }

                if (u._is_not_join_flag) { continue; }

                if (u._reoneed_flag)
                {
                    BattleWork.can_change_form_at_commander_mode &= (!u.is_hp_zero());
                }
                else
                {
                    BattleWork.can_change_form_at_commander_mode &= (!u.is_lp_zero());
                }
            }

            // All three command UIs are updated each frame. The one set up for this battle calls
            // move_act_to_select_internal_calc when commands are complete.
            _sarah_cmd.Update();
            _cmd.Update();
            _cm.Update();

        }
    }
}
