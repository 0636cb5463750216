/*
 * Plays monster-only appearance and transformation effects by drawing monsters into render
 * textures and compositing them with raster and colour passes. init must run first: it creates the
 * shared material and installs the default update and draw delegates. Each call_ method then loads
 * its sprite objects, sets colours, raster parameters and often a CyclicMethod, and chooses a pair
 * of update and draw delegates. The update delegates form phases: each call adds _inv_time to _dt,
 * and when _dt reaches 1 the phase swaps _update_ptn for the next one, ending at update_none. draw
 * renders only while _use_flag is set, and finalize releases whatever was created.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using PrivaRia;
using BattleLogic;

/// <summary>
/// モンスター専用の演出再生クラス
/// 描画処理を渡してラスター掛けしながら流す為に必要
/// </summary>
public class SpecialEffMonster {

    //使うかどうか
    public bool _use_flag = false;

    //描画フックメソッド
    private Action _update_ptn;
    /// <summary>
    /// Replaced together with _update_ptn. Several update phases also call it directly when they
    /// finish, which draws once more outside draw() and does not check _use_flag.
    /// </summary>
    private Action _draw_ptn;

    //モンスターのオブジェクト
    private int _ref_monster_id = 10;
    /// <summary>
    /// The single sprite object reused by the monster effects. Each Load call replaces what it
    /// holds, and update() advances it on every call whatever phase is running.
    /// </summary>
    private SSObject _monster = new SSObject();

    /// <summary>
    /// Shared material. init creates it, and the transformation setups switch it to subtractive
    /// blending with an 8x8 mask texture.
    /// </summary>
    private Material _mtl;
    private Texture2D _tex;

    /// <summary>
    /// Phase progress from 0 toward 1. With _inv_time at 1/32, a phase lasts 32 update calls.
    /// </summary>
    private float _dt;
    private float _inv_time;
    /// <summary>
    /// Accumulated only by update_muma_1 and read only by draw_muma.
    /// </summary>
    private float _tmp;

    /// <summary>
    /// Built by the call_ methods from a count and an action; the update phases call run() on it
    /// every frame.
    /// </summary>
    private PrivaRia.CyclicMethod _cycle_method;

    //捨てキャラ達
    private Character _otousama = new Character();
    /// <summary>
    /// Indices 0 to 63 of the 8x8 mask pixels that have not yet been changed; each cycle action
    /// removes one at random.
    /// </summary>
    private List<int> _lost_list = new List<int>();


    //ラスボス演出用
    private SSObject _lb_black;
    private SSObject _lb_a_lerp;
    private SSObject _lb_blue_mask;
    private SSObject _lb_raster;

    private Matrix4x4 _mtx = new Matrix4x4();
    private Color _color = new Color();
    private Color _color2 = new Color();
    private Color _st_color = new Color();
    private Color _ed_color = new Color();

    /// <summary>
    /// Passed to the raster draw calls. The _add_raster vectors are added to these once per call in
    /// some phases.
    /// </summary>
    private Vector4 _raster_param_x = new Vector4();
    private Vector4 _raster_param_y = new Vector4();
    private Vector4 _add_raster_x = new Vector4();
    private Vector4 _add_raster_y = new Vector4();

    /// <summary>
    /// Must run before update or draw. Until then both delegates are null and invoking them throws
    /// a NullReferenceException, and the call_ methods that configure _mtl also need it to exist.
    /// </summary>
    public void init() {
        //グローバル
        _mtl = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D);
        _mtl.renderQueue = 5000;
        ShaderUtil.SetDefault(_mtl);

        //gs関連
        this._mtx.SetTRS(new Vector3(-320f*1.5f, 270f, 0f), Quaternion.identity, new Vector3(1f, 1f, 1f));

        //モンスター
        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);

        //初期化処理
        this._update_ptn = test_update;
        this._draw_ptn = test_draw;
    }

    /// <summary>
    /// Every release is null-guarded. The _lb_ objects exist only after call_last_boss_appear, and
    /// _tex only after one of the transformation setups.
    /// </summary>
    public void finalize() {

        if (this._monster != null) {
            this._monster.Term();
        }

        if (this._otousama != null) {
            this._otousama.Term();
        }

        if (this._mtl != null) {
            Util.Destroy(this._mtl);
            this._mtl = null;
        }

        if (this._tex != null) {
            Util.Destroy(this._tex);
            this._tex = null;
        }

        //おまけ
        if (this._lb_black != null) {
            this._lb_black.Term();
        }
        if (this._lb_a_lerp != null) {
            this._lb_a_lerp.Term();
        }
        if (this._lb_blue_mask != null) {
            this._lb_blue_mask.Term();
        }
        if (this._lb_raster != null) {
            this._lb_raster.Term();
        }
    }

    /// <summary>
    /// Runs the current phase first, then advances _monster, even during the last-boss phases that
    /// move only the _lb_ objects.
    /// </summary>
    public void update() {
        this._update_ptn();

        //専用SSオブジェ
        this._monster.Update();
    }

    void update_none() {
    }

    void test_update() {

        // update_faruneusu_0 may reassign _update_ptn itself, so the test path can move on to the
        // later faruneusu phases.
        this.update_faruneusu_0();

    }

    /// <summary>
    /// First aunasu phase: with the 1/32 set by call_aunasu_appear, it only tracks the position for
    /// 32 calls, then switches to a 164-call colour and raster phase and draws once.
    /// </summary>
    void update_aunasu_0() {

        this._dt += this._inv_time;

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        // Position is the monster slot's stored position plus the current offset of the first
        // enemy shaker, so the effect follows the shake.
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());

        if (1.0f <= _dt) {
            this._dt = 0f;

            this._inv_time = 1.0f/164.0f;

            this._update_ptn = this.update_aunasu_1;
            this._draw_ptn();
            return;
        }

    }
    void update_aunasu_1() {

        this._dt += this._inv_time;

        // Color.Lerp clamps its parameter, so the colour moves from 0.25 alpha white to opaque
        // white over the 164 calls and stays there.
        this._color = Color.Lerp(_st_color, _ed_color, _dt);
        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());
        this._raster_param_y += this._add_raster_y;

        this._cycle_method.run();
        

        if (this._dt < 1.0f) {
            return;
        }

        // Clamps _dt to 1 and zeroes the y component of the raster y parameters before the final
        // draw.
        this._dt = 1;
        this._raster_param_y.y = 0f;

        this._update_ptn = this.update_none;
        this._draw_ptn();
    }


    /// <summary>
    /// Faruneusu chain: 32 calls at 1/32, then 150 calls in phase 1, then 42 calls of colour lerp
    /// in phase 2.
    /// </summary>
    void update_faruneusu_0() {

        this._dt += this._inv_time;

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());

        if (1.0f <= this._dt) {
            this._dt = 0f;

            this._inv_time = 1.0f/150.0f;

            this._update_ptn = this.update_faruneusu_1;
        }

    }
    void update_faruneusu_1() {

        this._dt += this._inv_time;

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());

        if (1.0f <= this._dt) {
            this._dt = 0f;

            this._inv_time = 1.0f/42.0f;

            this._update_ptn = this.update_faruneusu_2;
        }
    }
    /// <summary>
    /// At 1/42 per call, _color reaches _ed_color after 42 calls. Then _dt is pinned at 1 and one
    /// last draw is made.
    /// </summary>
    void update_faruneusu_2() {

        this._dt += this._inv_time;

        this._color = Color.Lerp(_st_color, _ed_color, _dt);

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());

        if (1.0f <= this._dt) {
            this._dt = 1f;

            this._update_ptn = this.update_none;
            this._draw_ptn();
            return;
        }

    }

    /// <summary>
    /// Waits 32 calls, then draws once and starts the 128-call raster phase.
    /// </summary>
    void update_muma_0() {

        this._dt += this._inv_time;

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());

        if (1.0f <= this._dt) {

            this._dt = 0f;

            this._inv_time = 1.0f/128.0f;

            this._update_ptn = this.update_muma_1;
            this._draw_ptn();
            return;
        }

    }
    /// <summary>
    /// Each call adds 1.875 to _tmp, so it reaches 240 after 128 calls. The raster vectors also
    /// grow by their per-call additions.
    /// </summary>
    void update_muma_1() {

        this._dt += this._inv_time;
        this._tmp += 1.875f;

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());
        this._raster_param_x += this._add_raster_x;
        // call_muma_encount_appear sets the y steps to -param.y/128. For x that is 0.015 - 128 ×
        // (0.015/128) = 0, so both y components reach zero as _dt reaches 1.
        this._raster_param_y += this._add_raster_y;

        if (1.0f <= this._dt) {
            this._dt = 1f;

            this._update_ptn = this.update_none;
            this._draw_ptn();
            return;
        }

    }


    void update_change_muma_to_otousama_0() {

        this._dt += this._inv_time;

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());

        // Fades through the first animation's material; if GetMaterial1 returns null, the fade is
        // skipped but the phase still advances.
        var m = this._monster.m_anime[0].GetMaterial1();

        if (m != null) {
            var c = m.color;
            // Alpha goes from 1 to 0 across the 128 calls, for example 0.5 after 64 calls.
            c.a = 1.0f-_dt;
            m.color = c;
        }

        this._cycle_method.run();

        if (_dt < 1.0f) {
            return;
        }

        // Once fully faded, the monster is hidden. call_change_otousama_to_muma makes it visible
        // again.
        this._monster.SetVisible(false);

        this._dt = 0f;

        this._inv_time = 1.0f/90.0f;

        this._update_ptn = this.update_none;
        this._draw_ptn();
    }
    void update_change_otousama_to_muma_0() {

        this._dt += this._inv_time;

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());

        var m = this._monster.m_anime[0].GetMaterial1();

        if (m != null) {
            var c = m.color;
            // The reverse fade: alpha rises with _dt from 0 to 1.
            c.a = _dt;
            m.color = c;
        }

        this._cycle_method.run();

        if (_dt < 1.0f) {
            return;
        }

        this._dt = 0f;

        this._inv_time = 1.0f/90.0f;

        this._update_ptn = this.update_none;
        this._draw_ptn();
    }
    /// <summary>
    /// Only runs the pixel-mask cycle and tracks the position for 128 calls, then draws once and
    /// stops.
    /// </summary>
    void update_equip_makushimusu_stuff() {

        this._dt += this._inv_time;

        this._monster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._monster.SetPos(GameCore.m_battle._effect.m_position[_ref_monster_id] + GameCore.m_battle._effect._enemy_shaker[0].get_value());

        this._cycle_method.run();

        if (_dt < 1.0f) {
            return;
        }

        this._dt = 0f;

        this._inv_time = 1.0f/90.0f;

        this._update_ptn = this.update_none;
        this._draw_ptn();
    }

    /// <summary>
    /// Last-boss phase 0, lasting 164 calls. The raster and blue-mask objects are held at scale 0
    /// while the black and alpha objects follow the slot position.
    /// </summary>
    void update_lastboss_0() {

        this._dt += this._inv_time;

        var vec = GameCore.m_battle._effect.m_position[_ref_monster_id];

        this._lb_black.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_black.SetPos(vec);

        this._lb_a_lerp.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_a_lerp.SetPos(vec);

        this._lb_raster.SetScale(0f, 0f);
        this._lb_raster.SetPos(vec);

        this._lb_blue_mask.SetScale(0f, 0f);
        this._lb_blue_mask.SetPos(vec);

        if (_dt < 1.0f) {
            return;
        }

        this._dt = 0;
        this._inv_time = 1.0f/70.0f;

        this._update_ptn = this.update_lastboss_1_before_a_learp;
    }

    void update_lastboss_1_before_a_learp() {

        this._dt += this._inv_time;

        var vec = GameCore.m_battle._effect.m_position[_ref_monster_id];

        this._raster_param_y += this._add_raster_y;
        // Pulses between 0.15625 and 0.65625. At _dt 0 it is 0.65625, and near _dt 0.25 the cosine
        // is about 0, giving about 0.156.
        this._color2.a = Mathf.Abs(Mathf.Cos(6.28f*_dt))*0.5f+0.15625f;

        this._lb_black.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_black.SetPos(vec);

        this._lb_a_lerp.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_a_lerp.SetPos(vec);

        this._lb_raster.SetScale(0f, 0f);
        this._lb_raster.SetPos(vec);

        this._lb_blue_mask.SetScale(0f, 0f);
        this._lb_blue_mask.SetPos(vec);

        if (_dt < 1.0f) {
            return;
        }

        this._dt = 0f;

        this._inv_time = 1.0f/140.0f;

        this._update_ptn = this.update_lastboss_2_a_learp;
    }

    void update_lastboss_2_a_learp() {

        this._dt += this._inv_time;

        var vec = GameCore.m_battle._effect.m_position[_ref_monster_id];

        this._raster_param_y += this._add_raster_y;

        // Rises from 0.0625 at _dt 0 to about 0.625 at _dt 1, because sin(1.57) is about 1. This
        // matches the 0.625 set when the phase ends.
        this._color.a = Mathf.Abs(Mathf.Sin(1.57f*_dt))*0.5625f+0.0625f;
        // The same pulse as before, now scaled by _color.a, so it starts near 0.156 and widens as
        // _color.a grows.
        this._color2.a = Mathf.Abs(Mathf.Cos(6.28f*_dt))*0.5f*_color.a+0.15625f;

        this._lb_black.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_black.SetPos(vec);

        this._lb_a_lerp.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_a_lerp.SetPos(vec);

        this._lb_raster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_raster.SetPos(vec);

        this._lb_blue_mask.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_blue_mask.SetPos(vec);

        if (_dt < 1.0f) {
            return;
        }

        this._dt = 0f;
        this._color.a = 0.625f;

        this._inv_time = 1.0f/150.0f;

        // Restarts the raster y parameters from the values set in call_last_boss_appear and
        // installs a cycle that lowers their y component by 0.0004 each time it runs.
        this._raster_param_y = new Vector4(280.01f, 0.03f, 0.0100f, 0f);

        this._cycle_method = new PrivaRia.CyclicMethod(2u, () => {
            this._raster_param_y.y += -0.0004f;
        });


        this._update_ptn = this.update_faruneusu_3_raster;
    }

    void update_faruneusu_3_raster() {

        this._dt += this._inv_time;

        var vec = GameCore.m_battle._effect.m_position[_ref_monster_id];

        this._raster_param_y += this._add_raster_y;

        // Continues from 0.625 at _dt 0 up to about 1.0 at _dt 1.
        this._color.a = Mathf.Abs(Mathf.Sin(1.57f*_dt))*0.375f+0.625f;
        // Drops by 1/256 per call and is floored at 0, so it cannot go negative.
        this._color2.a = Mathf.Max(_color2.a-0.00390625f, 0f);

        this._cycle_method.run();

        this._lb_black.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_black.SetPos(vec);

        this._lb_a_lerp.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_a_lerp.SetPos(vec);

        this._lb_raster.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_raster.SetPos(vec);

        this._lb_blue_mask.SetScale(Monster.SCALE_X, Monster.SCALE_Y);
        this._lb_blue_mask.SetPos(vec);

        if (_dt < 1.0f) {
            return;
        }

        this._dt = 0f;

        this._inv_time = 1.0f/180.0f;

        this._update_ptn = this.update_none;
    }

    /// <summary>
    /// Does nothing until a call_ method sets _use_flag.
    /// </summary>
    public void draw() {
        if (!this._use_flag) {
            return;
        }

        this._draw_ptn();
        return;

    }
    void draw_none() {
    }

    void test_draw() {

        // Composites the monster, a filled circle sized by _dt and _mtl into render texture 1,
        // then draws that texture through several effect passes.
        GS.BeginRenderTexture(1);
        GS.FillCircleZ(480, 270, this._dt, 32, 2600, 0f, 1f);

        //ムマの方のモンスター
        this._monster.SetPriority(2800);
        this._monster.SetDepth(0.1f);
        this._monster.Draw();
        GS.DrawTexture(this._mtl, this._mtx, 0);

        GS.FillRect(0, 0, 960, 540, this._mtl);

        GS.EndRenderTexture(1);

        GS.DrawMonsterEffect1(GS.GetRenderTexture(1), 200f, 30, this._dt, 5000);
        GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1),  Color.white, this._raster_param_x, this._raster_param_y, 2601);
        GS.DrawMonsterEffect3(0, 0, GS.GetRenderTexture(1),  Color.white, this._raster_param_x, this._raster_param_y, 200f, 270f, this._dt, 2601);
        GS.DrawTexture(0, 0, (Texture)GS.GetRenderTexture(1),  5000, this._color, 0, 1f);
        
    }
    /// <summary>
    /// The monster is rendered into texture 1, then drawn back through the raster pass tinted by
    /// _color at priority 2920.
    /// </summary>
    void draw_aunasu() {

        GS.BeginRenderTexture(1);
        //ムマの方のモンスター
        this._monster.Draw();
        GS.EndRenderTexture(1);

        GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), this._color, this._raster_param_x, this._raster_param_y, 2920);

    }
    void draw_faruneusu() {

        GS.BeginRenderTexture(1);
        //ムマの方のモンスター
        this._monster.Draw();
        GS.EndRenderTexture(1);

        GS.DrawTexture(0, 0, (Texture)GS.GetRenderTexture(1),  5000, this._color, 0, 1f);

    }
    void draw_muma(){

        GS.BeginRenderTexture(1);
        //ムマの方のモンスター
        this._monster.Draw();
        GS.EndRenderTexture(1);

        // _tmp drives this effect, so it changes by 1.875 per call during update_muma_1.
        GS.DrawMonsterEffect3(0, 0, GS.GetRenderTexture(1),  Color.white, this._raster_param_x, this._raster_param_y, 200f, 270f, this._tmp, 5000);

    }

    void draw_change_muma() {

        GS.BeginRenderTexture(1);
        //ムマの方のモンスター
        this._monster.Draw();
        //マテリアル1枚撒いとく
        GS.DrawTexture(this._mtl, this._mtx, 0, 0, 512, 512, 0);
        GS.EndRenderTexture(1);

        GS.DrawTexture(0, 0, (Texture)GS.GetRenderTexture(1),  5000, this._color, 0, 1f);

        var v = GameCore.m_battle._effect.m_position[_ref_monster_id];
        // The replacement character is drawn at the monster slot position, offset by -150 in y.
        _otousama.Draw((int)v.x, (int)v.y-150, 1, 0);
    }

    void draw_change_makushimusu() {

        GS.BeginRenderTexture(1);
        //マクシの方のモンスター
        this._monster.Draw();
        //マテリアル1枚撒いとく
        GS.DrawTexture(this._mtl, this._mtx, 0, 0, 512, 512, 0);
        GS.EndRenderTexture(1);

        GS.DrawTexture(0, 0, (Texture)GS.GetRenderTexture(1),  5000, this._color, 0, 1f);

    }

    /// <summary>
    /// Drawing order is the black layer through texture 0 at 5000, then the raster layer with
    /// _color at 5001, then the blue mask with _color2 at 5002. The _lb_ objects are advanced here
    /// in draw rather than in update.
    /// </summary>
    void draw_last_boss(){

        GS.BeginRenderTexture(0);
        this._lb_black.Update();
        this._lb_black.Draw();
        GS.EndRenderTexture(0);
        GS.DrawTexture(0, 0, (Texture)GS.GetRenderTexture(0),  5000, Color.black, 0, 1f);

        GS.BeginRenderTexture(1);
        this._lb_raster.Update();
        this._lb_raster.Draw();
        GS.EndRenderTexture(1);

        GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), this._color, this._raster_param_x, this._raster_param_y, 5001);

        GS.BeginRenderTexture(0);
        this._lb_blue_mask.Update();
        GS.EndRenderTexture(0);

        GS.BeginRenderTexture(1);
        this._lb_blue_mask.Draw();
        GS.EndRenderTexture(1);

        GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), this._color2, this._raster_param_x, this._raster_param_y, 5002);
    }

    //アウナス出現
    public void call_aunasu_appear(int origin_cur_frame) {

        // The colour starts as white at 0.25 alpha and the aunasu phases lerp it to opaque white.
        this._st_color = Color.white;
        this._st_color.a = 0.25f;
        this._ed_color = Color.white;
        this._color = this._st_color;
        this._dt = 0f;

        this._raster_param_x = Vector4.zero;
        this._raster_param_y = new Vector4(15f, 0.04f, 0f, 0f);
        this._add_raster_y = Vector4.zero;
        this._add_raster_y.z = 1.0f/32.0f;

        this._inv_time = 1.0f/32.0f;//0.03125f

        // Each time the action runs, it lowers the raster y component and the per-call z step by
        // fixed amounts.
        this._cycle_method = new PrivaRia.CyclicMethod(4u, () => {
            this._raster_param_y.y += -0.00097560976f;
            this._add_raster_y.z += -0.0007621951f;
        });

        // The clip shader is the default only around this Load. It is restored to normal right
        // after, so sprite objects loaded later are not affected.
        SSObject.m_default_shader = ShaderUtil.Type.SSOBJECT_CLIP;
        this._monster.Load("monster/m276.ssb", true);
        // The loaded animation starts at the frame the caller passes in.
        this._monster.SetCurFrame(origin_cur_frame);
        SSObject.m_default_shader = ShaderUtil.Type.SSOBJECT_NORMAL;

        //モンスター観測フラグ
        this._use_flag = true;

        this._update_ptn = this.update_aunasu_0;
        this._draw_ptn = this.draw_aunasu;
    }


    //ファルネウス出現
    public void call_foruneusu_appear(int origin_cur_frame) {

        // Start colour (0.35, 0.35, 1) at 0.5 alpha, lerped to white during update_faruneusu_2.
        this._st_color = Color.blue;
        this._st_color.r = 0.35f;
        this._st_color.g = 0.35f;
        this._st_color.a = 0.5f;
        this._ed_color = Color.white;
        this._color = this._st_color;
        this._dt = 0f;

        this._inv_time = 1.0f/32.0f;

        this._monster.Load("monster/m277.ssb", true);
        this._monster.SetCurFrame(origin_cur_frame);

        //モンスター観測フラグ
        this._use_flag = true;

        this._update_ptn = this.update_faruneusu_0;
        this._draw_ptn = this.draw_faruneusu;
    }


    //ムマ出現
    public void call_muma_encount_appear() {

        this._st_color = Color.white;
        this._ed_color = Color.white;
        this._raster_param_x = new Vector4(20f, 0.015f, 0f, 0f);
        this._raster_param_y = new Vector4(10f, 0.03f, 0f, 0f);
        this._add_raster_x = Vector4.zero;
        this._add_raster_x.z = 0.01f;
        this._add_raster_y = Vector4.zero;
        this._add_raster_y.z = 0.02f;

        this._color = this._st_color;
        this._dt = 0f;
        this._tmp = 0f;

        this._inv_time = 1.0f/32.0f;//0.03125f

        // The y steps are the negated parameter divided by 128. For x: 0.015 / 128 ≈ 0.000117,
        // subtracted per call.
        this._add_raster_x.y = (this._raster_param_x.y*(1.0f/128.0f))*-1.0f;
        this._add_raster_y.y = (this._raster_param_y.y*(1.0f/128.0f))*-1.0f;

        // The format pads the number to three digits, so 30 yields "monster/m030.ssb".
        this._monster.Load(string.Format("monster/m{0:000}.ssb", 30), true);

        //モンスター観測フラグ
        this._use_flag = true;

        this._update_ptn = this.update_muma_0;
        this._draw_ptn = this.draw_muma;
    }


    //ムマ to 捨てキャラ
    public void call_change_muma_to_otousama(int origin_cur_frame) {

        ShaderUtil.SetBlendMode(this._mtl, ShaderUtil.Blend.SUB);

        // Destroys the previous mask before replacing it so its texture is not leaked.
        if (this._tex != null) {
            Util.Destroy(this._tex);
        }

        this._tex = new Texture2D(8, 8);
        for (int i=0; i<8; i++) {
            for (int ii=0; ii<8; ii++) {
                // The mask starts fully transparent, and the cycle turns one random pixel white
                // per run.
                this._tex.SetPixel(ii, i, new Color(0, 0, 0, 0));
            }
        }
        this._tex.Apply();

        this._lost_list.Clear();
        for (int i = 0; i < 64; i++) {
            this._lost_list.Add(i);
        }

        this._cycle_method = new PrivaRia.CyclicMethod(2u, () => {

            // After all 64 pixels have been used, further runs do nothing.
            if (this._lost_list.Count == 0) {
                return;
            }

            int ri = Sys.Rand(0, this._lost_list.Count);
            int r = this._lost_list[ri];
            // The low three bits give the column and the rest give the row. For example, r = 19
            // becomes x 3, y 2.
            this._tex.SetPixel(r&((1<<3)-1), (r>>3), Color.white);//_texは8*8のテクスチャ
            this._tex.Apply();
            this._lost_list.RemoveAt(ri);
        });

        this._tex.wrapMode = TextureWrapMode.Repeat;
        ShaderUtil.SetTexture(this._mtl, this._tex);

        ShaderUtil.SetCullMode(this._mtl, UnityEngine.Rendering.CullMode.Off);//0

        // Raised from the 5000 set in init; the render queue stays at 8000 from here on.
        this._mtl.renderQueue = 8000;

        this._dt = 0f;

        this._inv_time = 1.0f / 128.0f;

        this._monster.Load(string.Format("monster/m{0:000}.ssb", 30), true);
        this._monster.SetCurFrame(origin_cur_frame);

        // The replacement character is drawn at priority 4999, just below the 5000 used by the
        // composited texture.
        this._otousama.Init(159);
        this._otousama.SetPriority(4999);

        this._use_flag = true;

        this._update_ptn = this.update_change_muma_to_otousama_0;
        this._draw_ptn = this.draw_change_muma;
    }

    //捨てキャラ to ムマ
    public void call_change_otousama_to_muma(int origin_cur_frame) {

        // Re-shows the monster hidden at the end of update_change_muma_to_otousama_0. The monster
        // is not reloaded, so whatever it already holds is reused.
        this._monster.SetVisible(true);

        ShaderUtil.SetBlendMode(this._mtl, ShaderUtil.Blend.SUB);

        if (this._tex != null) {
            Util.Destroy(this._tex);
        }

        this._tex = new Texture2D(8, 8);
        for (int i=0; i<8; i++) {
            for (int ii=0; ii<8; ii++) {
                // Starts fully white, the reverse of the muma-to-otousama mask, and the cycle
                // clears one random pixel per run.
                this._tex.SetPixel(ii, i, Color.white);
            }
        }
        this._tex.Apply();

        this._lost_list.Clear();
        for (int i = 0; i < 64; i++) {
            this._lost_list.Add(i);
        }

        this._cycle_method = new PrivaRia.CyclicMethod(2u, () => {

            if (this._lost_list.Count == 0) {
                return;
            }

            int ri = Sys.Rand(0, this._lost_list.Count);
            int r = this._lost_list[ri];
            this._tex.SetPixel(r&((1<<3)-1), (r>>3), new Color(0, 0, 0, 0));//_texは8*8のテクスチャ
            this._tex.Apply();
            this._lost_list.RemoveAt(ri);
        });

        this._tex.wrapMode = TextureWrapMode.Repeat;
        ShaderUtil.SetTexture(this._mtl, this._tex);

        ShaderUtil.SetCullMode(this._mtl, UnityEngine.Rendering.CullMode.Off);//0

        this._mtl.renderQueue = 8000;

        this._dt = 0f;

        this._inv_time = 1.0f / 128.0f;

        this._monster.SetCurFrame(origin_cur_frame);

        this._use_flag = true;

        this._update_ptn = this.update_change_otousama_to_muma_0;
        this._draw_ptn = this.draw_change_muma;
    }

    //装備品モンスターの特殊演出 ムマ to マクシ to ムマ
    public void call_equip_makushimusu_stuff() {

        ShaderUtil.SetBlendMode(this._mtl, ShaderUtil.Blend.SUB);

        // Only _color is set here; the draw pass tints the composited texture with it.
        this._color = Color.white;

        this._tex = new Texture2D(8, 8);
        for (int i=0; i<8; i++) {
            for (int ii=0; ii<8; ii++) {
                this._tex.SetPixel(ii, i, Color.white);
            }
        }
        this._tex.Apply();

        this._lost_list.Clear();
        for (int i = 0; i < 64; i++) {
            this._lost_list.Add(i);
        }

        this._cycle_method = new PrivaRia.CyclicMethod(2u, () => {

            if (this._lost_list.Count == 0) {
                return;
            }

            int ri = Sys.Rand(0, this._lost_list.Count);
            int r = this._lost_list[ri];
            this._tex.SetPixel(r&((1<<3)-1), (r>>3), new Color(0, 0, 0, 0));//_texは8*8のテクスチャ
            this._tex.Apply();
            this._lost_list.RemoveAt(ri);
        });

        this._tex.wrapMode = TextureWrapMode.Repeat;
        ShaderUtil.SetTexture(this._mtl, this._tex);

        ShaderUtil.SetCullMode(this._mtl, UnityEngine.Rendering.CullMode.Off);//0

        this._mtl.renderQueue = 8000;

        this._dt = 0f;

        this._inv_time = 1.0f / 128.0f;

        this._monster.Load(string.Format("monster/m{0:000}.ssb", 295), true);

        //モンスター観測フラグ
        this._use_flag = true;

        this._update_ptn = this.update_equip_makushimusu_stuff;
        this._draw_ptn = this.draw_change_makushimusu;
    }



    //ラスボス出現
    public void call_last_boss_appear() {

        // One sprite file is loaded into four separate objects. Each one is drawn as its own layer
        // with its own scale, colour and priority.
        this._dt = 0f;

        this._raster_param_x = Vector4.zero;
        this._raster_param_y = new Vector4(280.01f, 0.03f, 0.0100f, 0f);
        this._add_raster_y = Vector4.zero;
        this._add_raster_y.z = 0.01f;

        this._inv_time = 1.0f/164.0f;

        SSObject.m_default_shader = ShaderUtil.Type.SSOBJECT_CLIP;
        this._lb_black = new SSObject();
        this._lb_a_lerp = new SSObject();
        this._lb_blue_mask = new SSObject();
        this._lb_raster = new SSObject();
        this._lb_black.Load(string.Format("monster/m{0:000}.ssb", 311), true);
        this._lb_a_lerp.Load(string.Format("monster/m{0:000}.ssb", 311), true);
        this._lb_blue_mask.Load(string.Format("monster/m{0:000}.ssb", 311), true);
        this._lb_raster.Load(string.Format("monster/m{0:000}.ssb", 311), true);
        SSObject.m_default_shader = ShaderUtil.Type.SSOBJECT_NORMAL;

        this._color.r = 1.0f;
        this._color.g = 1.0f;
        this._color.b = 1.0f;
        this._color.a = 1.0f;

        // Mostly blue at half alpha; the last-boss phases then rewrite only its alpha.
        this._color2.r = 0.0125f;
        this._color2.g = 0.0125f;
        this._color2.b = 1.0f;
        this._color2.a = 0.5f;
        
        //モンスター観測フラグ
        this._use_flag = true;

        // No draw pass is made until draw() runs, because these phases never call _draw_ptn
        // themselves.
        this._update_ptn = this.update_lastboss_0;

        this._draw_ptn = this.draw_last_boss;
    }
    
}
