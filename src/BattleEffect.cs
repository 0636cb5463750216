/*
 * Declares the constants and per-instance state of BattleEffect, a battle presentation class:
 * frame timings for timed sequences, draw-priority values, effect indices, and counters, flags,
 * mode values and scene objects grouped by effect in regions. The draw priorities form a chain
 * derived from PRIORITY_BATTLE_FADE, so changing that one value shifts the monster, chara,
 * act-chara and field priorities with it. Counters start at 0, flags at false and object, array
 * and list fields at null unless an initializer says otherwise, so code that reads them must allow
 * for those starting values. m_colorEff is static and so is shared by every BattleEffect instance,
 * unlike the rest of this state.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using BattleLogic;

public partial class BattleEffect
{
	#region define

	// ビューの回転にかかる時間
	private const int BUCHIKAMASHI_MESS_TIME	=	16;
	// ジュリアンの突進にかかる時間
	private const int JULIAN_RUN_TIME			=	16;
	// ジュリアンの突進にかかる時間
	private const int BUCHIKAMASHI_TIME			=	5;
	// ジュリアンの突進にかかる時間
	private const int BUCHIKAMASHI_BACK_TIME	=	16;
	// 最終セイバー召喚動画のプレイヤーの出現処理開始までのフレーム数
    private const int LAST_BOSS_PLAYER_DISP_IN_TIME =   48;
    // 最終セイバー召喚動画のプレイヤーの再召喚処理開始までのフレーム数
    private const int LAST_BOSS_PLAYER_MAKE_FORM_TIME = 48;
    // 最終セイバー召喚動画のプレイヤーの所定の位置に移動するまでのフレーム数
    private const int LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME = 60;
    // 最終セイバー召喚動画のプレイヤーの向きの変更にかかるフレーム数
    private const int LAST_BOSS_PLAYER_TURN_TIME = 8;
    // 最末セイバー召喚動画の全フレーム
    private const int LAST_BOSS_APPEAR_TIME = 360;
    /// <summary>
    /// 最終セイバー召喚動画を見せきった感を出すために、プレイヤーの召喚が終わったタイミングから、敵の表示を開始させる為のウェイトフレーム数
    /// </summary>
    public const int LAST_BOSS_APPEAR_WAIT = 164;

    #endregion define

    #region skillServantEffect

    /// <summary>
    /// Starts null, so code that reads it before it is assigned must handle the null case; the
    /// palette and flag fields below are the matching state for the same servant effect.
    /// </summary>
    private Character skillServant = null;    // 効果を付与するサーヴァント
    /// <summary>
    /// All three palette arrays start null rather than empty, so no length can be read from them
    /// until arrays are assigned.
    /// </summary>
    private Color32[] skillServantPalette = null;	// 効果を付与するサーヴァント用のパレット
    private Color32[] skillServantOriPal = null;	// 効果を付与するサーヴァント用のパレット：オリジナル
    private Color32[] skillServantNewPal = null;	// 効果を付与するサーヴァント用のパレット：エフェクト色付き
    /// <summary>
    /// Depth control for the servant is off when an instance is created.
    /// </summary>
    private bool isSkillServantDepth = false; // 効果を付与するサーヴァント用のDepth制御
    /// <summary>
    /// The up and down gaze flags are two separate booleans, and both start false.
    /// </summary>
    private bool isSkillServantUpNow = false; // 視線を上に向けているか
    private bool isSkillServantDownNow = false;	// 視線を下に向けているか
    private bool isSkillServantNext = false;	// アバター演出パターン３フレーム発動中

    #endregion skillServantEffect

    #region static_var

    /*
     *	静的変数の宣言
     */

    //MEMO: マルチエフェクト：
    /// <summary>
    /// マルチエフェクト実装用のシーンオブジェクト
    /// </summary>
    private static SSObject m_colorEff = null;

    #endregion

    public const int EFFECT_ERROR_NUM = -1;

    // 基本となるビュー（味方バトル画面）の優先度
    public const int PRIORITY_BATTLE_FADE = 2620;
    /// <summary>
    /// One below PRIORITY_BATTLE_FADE (2619 against 2620), but written as a literal, so it does not
    /// follow a change to PRIORITY_BATTLE_FADE.
    /// </summary>
    public const int PRIORITY_BATTLE_DOWN_FADE = 2619;
    /// <summary>
    /// Derived as 2620 + 32 = 2652.
    /// </summary>
    public const int PRIORITY_BATTLE_MONSTER = (PRIORITY_BATTLE_FADE + 32);
    /// <summary>
    /// 2652 + 3 = 2655; FADE, MONSTER and CHARA come out strictly ascending.
    /// </summary>
    public const int PRIORITY_BATTLE_CHARA = (PRIORITY_BATTLE_MONSTER + 3);
    /// <summary>
    /// 2655 + 5 = 2660, the highest value in the chain.
    /// </summary>
    public const int PRIORITY_ACT_CHARA = (PRIORITY_BATTLE_CHARA + 5);
    /// <summary>
    /// Derived downward from PRIORITY_BATTLE_CHARA, so it sits below both fade priorities and moves
    /// with any change to the chain.
    /// </summary>
    public const int PRIORITY_BATTLE_FLD = (PRIORITY_BATTLE_CHARA - 50); //2605
    // 詳細を表示するためのサーヴァント表示時のＹ位置
    public const int SKILL_WINDOW_OFFSET_Y = -100;

    // アニメーション演出タイムライン
    private string[,] m_animTimeLine_pc;
    /// <summary>
    /// Same two-dimensional string table shape as m_animTimeLine_pc; all three timeline tables
    /// start null.
    /// </summary>
    private string[,] m_animTimeLine_mo;
    private string[,] m_animTimeLine_jn;

    /// <summary>
    /// The five effect helper objects from here through partyAttack start null and are not created
    /// by these initializers.
    /// </summary>
    private BattleEffectLastBossDead belbd = null;
    private DetarameYa detarameyaEffect = null;
    private FlashArrow flasharrowEffect = null;
    private ShinganDetarameYa singanDetarameyaEffect = null;
    private BattleEff.Support.PartyAttack partyAttack = null;

    /// <summary>
    /// Value 3, private to this class.
    /// </summary>
    private const int MAX_CRIMSON_FADE = 3;

    /// <summary>
    /// Current display phase, kept in a separate field from m_next_disp_phase declared at the end
    /// of the class.
    /// </summary>
    private DISP_PHASE m_disp_phase;
    private Character m_undine = null;
    /// <summary>
    /// Starts null rather than as an empty list, so a foreach over it before assignment throws
    /// NullReferenceException.
    /// </summary>
    private List< Monster> m_monsters = null;

    /// <summary>
    /// These public fields can be written by any caller, so their values are not controlled by this
    /// class alone.
    /// </summary>
    public bool isAnimPhase = false;
    public Vector2 spos;
    public Vector2 epos;
    public int active_party_num;
    /// <summary>
    /// Public value 10, the same number as PLAYER_UNIT_MAX, though the two are declared separately
    /// and can diverge.
    /// </summary>
    public const int MONSTER_START_ID = 10;

    /// <summary>
    /// frame_cnt, mv_cnt, mv_tgt_cnt, m_act_cnt and pal_roll_cnt all start at 0; of these only
    /// m_act_cnt is public.
    /// </summary>
    private int frame_cnt = 0;
    private int mv_cnt = 0;
    private int mv_tgt_cnt = 0;
    public int m_act_cnt = 0;
    private int pal_roll_cnt = 0;

    /// <summary>
    /// Starts at TERM_PHASE.NONE, and isVisibleChara below starts false.
    /// </summary>
    private TERM_PHASE t_phase = TERM_PHASE.NONE;
    private bool isVisibleChara = false;

    /// <summary>
    /// The result phase starts at ResultPhase.Random, and no result wait is pending when an
    /// instance is created.
    /// </summary>
    private ResultPhase result_phase = ResultPhase.Random;
    private bool needs_wait_result = false;

    /// <summary>
    /// is_roll_time starts false and jump_chr_num at 0.
    /// </summary>
    private bool is_roll_time = false;
    private int jump_chr_num = 0;// ビューの回転で飛ばすモーション

    private bool is_commander = false;// カルナ演出時使用。発揮された指令値を持っているか
    private bool is_hikaegairu = false;// ヒカエ演出時使用。発揮された指令値がヒカエだった時のみ使用

    private bool is_next_apmv = false;	// アバター演出パターン２フレーム目の移動フラグ管理

    private bool is_undine = false;	// ウンディーネ演出フラグ

    private int opening_ev_frame_cnt = 0;	// 開始直後のイベントの演出番号

    /// <summary>	帝相揺らし演出用SSObject									</summary>
    private SSObject tisou_u = null;
    /// <summary>
    /// Second scene object for the same effect as tisou_u; both start null, and before_id starts at
    /// 0.
    /// </summary>
    private SSObject tisou_d = null;
    private int before_id = 0;
    /// <summary>	帝相揺らし演出用Flag2									</summary>
    private bool isTisou = false;
    /// <summary>	モンスター移動演出用Counter									</summary>
    private int mons_movekokizami_count = 0;
    /// <summary>	モンスター移動演出用Counter									</summary>
    private int mons_movekokizami_stop_count = 0;
    /// <summary>	モンスター移動演出周期									</summary>
    private const int MONS_MOVE_KOKIZAMI_ONEMOVE_FRAME = 4;
    /// <summary>	モンスター移動演出キザミ幅/X									</summary>
    private const float MONS_MOVE_KOKIZAMI_OFFSET_X = 5f;
    /// <summary>	モンスター移動演出キザミ幅/Y									</summary>
    private const float MONS_MOVE_KOKIZAMI_OFFSET_Y = -5f;
    /// <summary>	浮き彫りカウンタ</summary>
    private int reppuu_zurashi_count = 0;
    /// <summary>	一滴の命の水演出用カウンタ</summary>
    private int mons_inochinomizu_count = 0;
    /// <summary>	形代演出波紋出現Frame</summary>
    private const int MONS_INOCHI_RIPPLE_FRAME = 13;

    /// <summary>	形代演出回復量1Frame</summary>
    private const int INOCHI_KAIFUKU_FRAME_LV1 = 40;

    /// <summary>	形代演出回復量2Frame</summary>
    private const int INOCHI_KAIFUKU_FRAME_LV2 = 49;
    /// <summary>	形代演出回復量3Frame</summary>
    private const int INOCHI_KAIFUKU_FRAME_LV3 = 58;
    /// <summary>	一層の命の水回復Frame</summary>
    private const int SHINPI_KAIFUKU_FRAME = 43;
    /// <summary>	生け贄演出用Y offset</summary>
    private const int MONS_INOCHI_OFFSET_Y = 0;

    /// <summary>	一滴の命の水演出波紋出現Frame</summary>
    private const int MONS_INOCHINOMIZU_RIPPLE_APPEAR_FRAME = 13;
    /// <summary>	一滴の命の水演出落下 N frame ずつ変化</summary>
    private const int MONS_INOCHINOMIZU_DROP_INTERVAL			= 3;

    /// <summary>	サイクロン飛ばし演出用カウンタ</summary>
    private int mightycyclone_frame_count = 0;

    /// <summary>	サイクロン演出動画開始からYOJO位置へサイクロンが到着するまでのフレーム数</summary>
    private const int MIGHTYCYCLONE_MOVE_START_FRAME = 4;
    /// <summary>	サイクロン演出動画開始からYOJO位置へサイクロンが到着するまでのフレーム数</summary>
    private const int MIGHTYCYCLONE_MOVE_END_FRAME = 19;
    /// <summary>	サイクロン演出動画開始からSEが再生されるまでのフレーム数</summary>
    private const int MIGHTYCYCLONE_SE_START_FRAME = 24;
    /// <summary>	サイクロン演出動画開始からYOJO位置へサイクロンが到着するまでのフレーム数</summary>
    private const int MIGHTYCYCLONE_ROTATION_START_FRAME = 22;
    /// <summary>	サイクロン演出動画開始から格上の画像が投げられるまでのフレーム数</summary>
    private const int MIGHTYCYCLONE_THROW_FRAME = 51 + 6;
    /// <summary>	サイクロン演出全停止までのフレーム数</summary>
    private const int MIGHTYCYCLONE_END_FRAME = 80 + 6;

    /// <summary>	モンデタラメオール演出用アニメ切り替えまでのフレーム数</summary>
    private const int MON_DETARAME_ATTACK_SPAN = 6;

    /// <summary>	モンデタラメオール演出用カウンタ</summary>
    private int mondetarameall_frame_count = 0;
    /// <summary>	モンデタラメオール演出のダメージ演出を実施する計算用Frame</summary>
    private const int MON_DETARAME_HIT_FRAME = 6 * 2;
    /// <summary>	モンデタラメオール演出用対象カウンタ</summary>
    private int mondetarameall_target_index = 0;

    /// <summary>	隕石出現演出開始時のエフェクトシーンオブジェクトの先頭インデックス</summary>
    private const int EARTHRISER_STONE_EFFECT_INDEX_START = 20;
    /// <summary>	隕石演出用エフェクトインデックス</summary>
    private const int EARTHRISER_EFFECT_INDEX = EARTHRISER_STONE_EFFECT_INDEX_START + 46;

    /// <summary>	隕石演出用カウンタ</summary>
    private int earthrisercounter_frame_count = 0;
    /// <summary>	隕石出現演出開始フラグ</summary>
    private bool earthriser_is_stone_effect_started = false;

    /// <summary>	ツインスパイク攻撃ラッシュ演出用カウンタ</summary>
    private int twinspikemove_frame_count = 0;

    /// <summary>
    /// Frame counter that starts at 0, like the other per-effect counters around it.
    /// </summary>
    private int mons_winddart_frame_count = 0;

    /// <summary>	玉藻前モーション解放攻撃演出用カウンタ</summary>
    private int pcmodoru_frame_count = 0;

    /// <summary>	武器投擲演出用カウンタ</summary>
    private int glider_spike_frame_count = 0;

    /// <summary>	全体攻撃演出用カウンタ</summary>
    private int alltgtdmg_frame_count = 0;

    private int dmgscullcrashinner_frame_count = 0;

    /// <summary>	シェイク表示フレーム療養カウンタ</summary>
    private int stone_bullet_sougou_frame_count = 0;
    /// <summary>	DpalUpdate開始フラグ</summary>
    private bool stone_bullet_is_dpal_started = false;

    /// <summary>
    /// moneffmvmul_frame_count and shieldeach_frame_count are independent counters that both start
    /// at 0.
    /// </summary>
    private int moneffmvmul_frame_count = 0;

    private int shieldeach_frame_count = 0;


    /// <summary>
    /// Value 20, the same as EARTHRISER_STONE_EFFECT_INDEX_START, but declared separately, so
    /// changing one leaves the other unchanged.
    /// </summary>
    private const int MONEFFMVMUL_MUL_SSO_START_INDEX = 20;
    /// <summary>	人竜舞アニメーション用カウンタ</summary>
    private int jinryuumai_frame_count = 0;
    /// <summary>	アニメーション再生判定用</summary>
    private bool isJinryuumaiStarted = false;

    /// <summary>
    /// Four independent frame counters, each starting at 0.
    /// </summary>
    private int dpalsekika_frame_count = 0;
    private int palsekika_frame_count = 0;
    private int tgtdpal_frame_count = 0;
    private int ssoplayseq_frame_count = 0;
    /// <summary>
    /// Both pause values start at 65535 rather than at 0.
    /// </summary>
    private int ssoplayseq_pause_anim_index = (65535);
    private int ssoplayseq_pause_frame = (65535);

    /// <summary>
    /// Raster indices 0 and 1 are distinct values, so the two uses never share an index.
    /// </summary>
    private const int USE_CHISOU_RASTER_IDX = 0;
    private const int USE_EFFECT_RASTER_IDX = 1;

    /// <summary>
    /// Starts null.
    /// </summary>
    private Character btlChara					= null;

    private EffectCharaDrawOrder effectCharaDrawOrd = null;

    #region 定数

    /// <summary>
    /// Public value 15.
    /// </summary>
    public const int INVERT_HANTEN = 15;
    private const int PLAYER_UNIT_MAX = 10;
    /// <summary>
    /// Damage-effect type codes run from 0 to 5 with no gaps or repeats, so each code selects
    /// exactly one case.
    /// </summary>
    private const int PC_TGT_TYPE_NONE = 0;// ダメージ演出のタイプ
    private const int PC_TGT_TYPE_TARGET = 1;
    private const int PC_TGT_TYPE_MISS = 2;
    private const int PC_TGT_TYPE_MIKIRI = 3;
    private const int PC_TGT_TYPE_TATE = 4;
    private const int PC_TGT_TYPE_SERVANT = 5;
    /// <summary>
    /// A negative Y adjustment of -50.
    /// </summary>
    private const float POS_ADJUST_Y = -50.0f;
    private const int BTL_EFFECT_SECUREMENT = 10;

    /// <summary>
    /// Screen position codes 0, 1 and 2, one per value, all private.
    /// </summary>
    private const int ENEMY_POS_SCREEN_CE = 0;
    private const int ENEMY_POS_SCREEN_UP = 1;
    private const int ENEMY_POS_SCREEN_DOWN = 2;

    #endregion

    /// <summary>
    /// No initializers here, so the counter and both saved scale values start at 0 by default.
    /// </summary>
    private int monscl2Counter;
    private float originalScaleX;
    private float originalScaleY;
    /// <summary>
    /// Two colour counters, both starting at 0.
    /// </summary>
    private int moncolor_count = 0;
    private int dmg_moncolor_cnt = 0;
    /// <summary>
    /// Starts null; this declaration does not tie its length to MAX_SCAPE_GOATS.
    /// </summary>
    private Character[] scapegoatChara = null;
    private const int MAX_SCAPE_GOATS = 5;
    private const float SCAPEGOAT_WIDTH = 16;
    private int scapegoatCounter = 0;


    /// <summary>
    /// texMonster and texOriPal start null and texCounter at 0; isBlackTextureRaster has no
    /// initializer and starts false.
    /// </summary>
    private Monster texMonster = null;
    private int texCounter = 0;
    private Color32[] texOriPal = null;
    private bool isBlackTextureRaster;

    /// <summary>
    /// Starts false; runningCounter and runningEndFrame below have no initializers and start at 0.
    /// </summary>
    private bool isRunNoHasiruhoukouHidari = false;
    private int runningCounter;
    private int runningEndFrame;

    /// <summary>
    /// tenmetuAllFrame, tenmetuInterval and tenmetuCounter have no initializers and start at 0.
    /// </summary>
    private int tenmetuAllFrame;
    private int tenmetuInterval;
    private int tenmetuCounter;

    // 演出の順序制御が必要か
    private bool isNeedMoveCommandSort = false;
    // シールドだけ先に表示させるためのフラグ
    private bool isShleldAppeared = false;
    // シールドだけ先に表示させるためのカウンタ
    private int moveBeforeFrame = 0;
    // 強制終了カウンタ
    private int forceSetFrameCount				= 0;

    /// <summary>
    /// spdmg_cnt and the two damage offsets start at 0.
    /// </summary>
    private int spdmg_cnt = 0;
    private int DamageOffsetY = 0;
    private int DamageOffsetX = 0;

    /// <summary>
    /// Starts false.
    /// </summary>
    private bool endMVCommand = false;

    private int mikiri_cnt = 0;									// 見切りカウント

    /// <summary>
    /// default(Vector3) is (0, 0, 0), so both camera positions start at the origin, and shake_cnt
    /// starts at 0.
    /// </summary>
    private Vector3 campos = default(Vector3);					// 動く前のカメラ
    private Vector3 campos_org = default(Vector3);
    private int shake_cnt = 0;									// シェイクカウント

    private int m_ava_num_renki_conti_cnt = 0;

    #region mons_move_allゲージ移動用変数
    /// <summary>
    /// Both endpoints start at default(Vector2), which is (0, 0), and the move counter and height
    /// start at 0.
    /// </summary>
    private Vector2 eff_s = default(Vector2);
    private Vector2 eff_e = default(Vector2);
    private int eff_mv_cnt = 0;
    private float eff_mv_height = 0f;
    /// <summary>
    /// Integer offsets 5 and 50, kept as int constants even though the positions above are float
    /// vectors.
    /// </summary>
    private const int eff_monster_start_off_x = 5;	// ゲージ演出Ｘ座標オフセット値
    private const int eff_monster_start_off_y = 50;	// ゲージ演出Ｙ座標オフセット値

    /// <summary>
    /// A second pair of endpoints, also starting at (0, 0), with both counters at 0.
    /// </summary>
    private Vector2 contieff_s = default(Vector2);
    private Vector2 contieff_e = default(Vector2);
    private int conti_cnt = 0;
    private int contiall_effectnum_count = 0;
    #endregion
    /// <summary>
    /// Starts false; giantCircleX has no initializer and starts at 0.
    /// </summary>
    private bool is_taima_sinken_party_atk = false;
    private float giantCircleX;

    #region デミルーン演出
    /// <summary>
    /// demirune_eff_stop_count is set to 0 explicitly, while the two node fields below start at 0
    /// by default.
    /// </summary>
    private int demirune_eff_stop_count = 0;
    private int nhNextNodeInstanceConter;
    private int nhNodeIdx;
    #endregion

    #region ゲージアタック共通変数
    /// <summary>
    /// Counter for the gauge-attack group, starting at 0.
    /// </summary>
    private int loop_count = 0;
    #endregion

    #region とつげき演出
    /// <summary>	かまえフレーム管理用	</summary>
    private int karaburi_frame_count = 0;
    #endregion

    /// <summary>
    /// No initializer, so it starts at 0; giantOffsetX below likewise starts at 0.
    /// </summary>
    private int giantFlipCounter;

    #region ビューの回転
    private float			giantOffsetX;
    #endregion ビューの回転

    /// <summary>
    /// Adjustment values: -10 along X and a width factor of 1.3.
    /// </summary>
    private const float BUNSHINKEN_KAITEN_TYOUSEI_X = -10f;
    private const float BUNSHINKEN_KAITEN_WIDTH_TYOUSEI = 1.3f;
    /// <summary>
    /// Starts null.
    /// </summary>
    private Color32[] keepMvelBunOriginalPalette;
    /// <summary>
    /// The fields from here to target_you have no initializers, so counters start at 0, floats at
    /// 0f, bools at false and ms6Option at its default value.
    /// </summary>
    private int punch_cnt;
    private int matomonapantiCounter;
    /// <summary>
    /// A shield offset of (5, -22).
    /// </summary>
    private const float SHIELD_OFFSET_X = 5f;
    private const float SHIELD_OFFSET_Y = -22f;
    private int mondmgActionFrame;
    private int mondmgCounter;
    private float mondmgSwingWidth;
    private bool isMove;
    /// <summary>
    /// Value 50.
    /// </summary>
    private const float MUHYOU_ORITINAL_OFFSET = 50f;
    /// <summary>
    /// Value 50, equal to MUHYOU_ORITINAL_OFFSET but a separate int constant.
    /// </summary>
    private const int ALL_EFF_IDX_OFF = 50;
    private int allmoneff_count;
    private int ms6ActionFrame;
    private int ms6FrameCounter;
    private float ms6CurSclX;
    private float ms6CurSclY;
    private float ms6SclX;
    private float ms6SclY;
    private EasingOption ms6Option;
    private int firecrackerEndFrameCount;
    private int firecrackerFrameCount;
    private int firecrackerTargetIdx;
    /// <summary>
    /// Value 70.
    /// </summary>
    private const float MUL_MV_AXE_STREAM_OFFSET = 70f;
    private int delay;
    private int renki_count;
    private int renki_end_check_count;
    private bool is_renki_end;
    private int target_you;

    #region モンスター総攻撃演出
    /// <summary>
    /// Arrow start offset of (-30, -15); both parts are negative.
    /// </summary>
    private const int mons_arrow_start_off_x = -30;	// 矢演出Ｘ座標オフセット値
    private const int mons_arrow_start_off_y = -15;	// 矢演出Ｙ座標オフセット値
    #endregion

    #region 時間差演出
    private int jikansaFrameCounter;
    #endregion

    /// <summary>
    /// Starts at 0.
    /// </summary>
    private int dmg_cnt = 0;

    #region 弾き演出
    private int deflectFrameCounter;
    #endregion

    #region 竜神演出
    /// <summary>
    /// ryuusinMode starts at its enum's zero value and ryuusinCounter at 0.
    /// </summary>
    private RyuusinMode ryuusinMode;
    private int ryuusinCounter;

    //1TURN 30frame Effect 8 Type
    private const int ONE_RYUUSIN_ACT_FRAME = 30;

    //ONE_RYUUSIN_ACT_FRAME * 8 Type
    private const int RYUUSIN_ACT_FRAME = 85;

    /// <summary>
    /// A size of 250 by 150.
    /// </summary>
    private const float RYUUSIN_WIDTH = 250f;
    private const float RYUUSIN_HEIGHT = 150f;
    #endregion

    /// <summary>
    /// Value 20, twice PLAYER_UNIT_MAX (10), though declared separately.
    /// </summary>
    private const int MEMBER_MAX = 20;

    /// <summary>
    /// The two-dimensional and jagged arrays from here to originalPalette start null; these
    /// declarations do not fix their dimensions.
    /// </summary>
    private SSObject[,] ssObjs;
    private Vector2[] effectDrawPosition;
    private bool[,] isBadEffectDraw;
    private Color32[][] originalPalette;

    /// <summary>
    /// Starts at LastBossYonnmaRetState.NONE.
    /// </summary>
    private LastBossYonnmaRetState lbyrState = LastBossYonnmaRetState.NONE;

    #region 　定数宣言

    //エフェクトの画面比率
    public const float EFFECT_RATIO = 2.25f;

    //立ち絵の画面比率
    public const float MONSTER_RATIO_X = 2.25f;

    //上画面高さ 320dot
    public const float MONSTER_RATIO_Y = 1.95f;
    //ドビの帯演出用ID
    public const int MONSTER_ID_DOBI = 71;
    //シーキラの王冠演出用ID
    public const int MONSTER_ID_SEAKILLER = 49;
    //水晶竜ネクラの王冠演出用ID
    public const int MONSTER_ID_SUISYOURYUU = 141;
    //帯の魔物タイロ演出用ID
    public const int MONSTER_ID_TIROU = 32;
    //竜装騎・ルー演出　崩壊槍
    public const int MONSTER_ID_DORAGON_RURA = 108;
    //剣の顕象演出用ID
    public const int MONSTER_ID_KENJIN = 8;
    //鳥かご演出のモンスターID
    public const int MONSTER_ID_MUKUCHA = 47;
    //鳥かご演出のモンスターID
    private const int MONSTER_ID_HAKAISURUMONO = 312;

    #endregion

    #region モンスター音波演出

    /// <summary>
    /// Starts at (0, 0).
    /// </summary>
    private Vector2 trishAdjustPos;

    #endregion

    /// <summary>
    /// taiatariCounter starts at 0 and shokusyuMode is set explicitly to ShokusyuMode.NONE.
    /// </summary>
    private int taiatariCounter;
    private ShokusyuMode shokusyuMode = ShokusyuMode.NONE;

    #region 触手演出
    //触手/共通
    private const int SHOKUSYU_MAX = 8;
    /// <summary>
    /// 32 frames.
    /// </summary>
    private const int SHOKUSYU_ANIM_FRAME = 32;
    ////触手/触手が敵を締め上げに行くアニメーション
    private const int SHOKUSYU_GO_FRAME = 9;
    //触手/戻ってくる演出のウェイト
    private const int SHOKUSYU_WAIT_FRAME = 13;
    //触手/触手自体の演出カウンタ(SEを鳴らすタイミングのため)
    private int shokusyuCounter;
    //触手/触手のアニメーション制御
    private int shokusyuNum;
    #endregion

    #region 奥義演出
    //スワローアロー/ダートの数
    private const int SP_DART_ARROW_MAX = 11;
    #endregion

    #region ほたる演出
    //ほたる演出用/ランダム位置格納変数
    private int randomX;
    private int randomY;
    //ほたる演出用/sso格納変数
    private int lifePosX;
    private int lifePosY;
    //ほたる演出用/距離カウンタ
    private int lifeDistanceCounter;
    //ほたる演出用/弧を描くカウンタ
    private int lifeArcCounter;
    #endregion

    #region 怪蛇竜演出
    //怪蛇竜時、ライコウ回頭までの時間
    private const int DAIKAITEN_MAX_FRAME = 22;
    #endregion

    #region 流星演出
    /// <summary>
    /// The fields in this region have no initializers: the counter and floats start at 0, the
    /// raster flag at false and ryuuseiMode at its enum's zero value.
    /// </summary>
    private int ryuuseiCounter;
    private float ryuuseiCenter;
    private float ryuuseiHeight;
    private float ryuuseiDx;
    private bool isRyuuseigeriRaster;
    private RyuuseiMode ryuuseiMode;
    #endregion

    #region 海底演出
    /// <summary>
    /// Both background references start null; ibiruParam is public and starts at 0.
    /// </summary>
    private BgMap ibiruBg;
    private SpecialBG ibiruSpBg;
    public float ibiruParam;
    #endregion

    #region 奈落の風演出
    /// <summary>
    /// abissWindMode starts at its enum's zero value, abissWindObj at null, and the count and dx at
    /// 0.
    /// </summary>
    private AbissWindMode abissWindMode;
    private SSObject abissWindObj;
    private int abissWindCount;
    private float abissWindDx;

    /// <summary>	奈落の風演出用	ぶれ開始frame	</summary>
    private const int ABISS_WIND_BEND_START = 37;
    /// <summary>	奈落の風演出用	ぶれ終了frame	</summary>
    private const int ABISS_WIND_BEND_END = 37 + 30;
    #endregion

    #region 桜ましろ演出
    /// <summary>
    /// shadowTex starts null; the depth, flag and counters start at 0 or false.
    /// </summary>
    private Texture2D shadowTex;
    private float shadowDepth;
    private bool isMissatuDepthTest;
    private int shadowMoveCounter;
    private int chrUpCounter;
    #endregion

    #region シャドウサーヴァント演出
    /// <summary>
    /// Both arrays start null, the counter at 0 and the depth flag at false.
    /// </summary>
    private Texture2D[] servantShadowTex;
    private Character[] servantChara;
    private int servantHoleCounter;
    private bool isShadowServantDepth;
    #endregion

    #region 呪魔演出
    //呪魔演出再生速度用
    private int jyuumaFrame;
    #endregion

    #region 息吹演出
    /// <summary>
    /// Written as 324 - 2, so the value is 322.
    /// </summary>
    private const float BREATH_LENGTH = 324 - 2;
    /// <summary>
    /// isDmNow starts false and dmColor at default(Color), with all channels at 0.
    /// </summary>
    private bool isDmNow;
    private Color dmColor;
    #endregion

    private int scareVoiceCounter;
    #region 殺法演出
    private int kassatuCounter;

    //カーテンを広げる  表示範囲を拡げるのも合わせて 16 frame
    private const int KASSATU_ONE_FRAME = 16;
    //開帳前のスケール値 等倍サイズ
    private const float KASSATU_SCL_SRC_Y = 1.95f;
    //開帳後のスケール値 少し拡大
    private const float KASSATU_SCL_DST_Y = 2.95f;
    //背景中心位置X 開始位置
    private const float KASSATU_SRC_X_Y = 0f;
    //背景中心位置X 終了位置
    private const float KASSATU_DST_X_Y = 0.04f;
    //背景中心位置Y 開始位置
    private const float KASSATU_SRC_Y_Y = 0f;
    //背景中心位置Y 終了位置
    private const float KASSATU_DST_Y_Y = -0.2f;
    //垂直に広がる度合い
    private const float KASSATU_PARAM_X_Z = 0.01f;

    /// <summary>
    /// kassatuMode starts at its enum's zero value and the raster flag at false.
    /// </summary>
    private KassatuMode kassatuMode;
    private bool isKassatujyuuryokuhaRaster;
    #endregion

    #region 脳毛ずり演出
    /// <summary>
    /// The counter starts at 0, the mode at its enum's zero value and the raster flag at false.
    /// </summary>
    private int noukezuCounter;
    private NoukezuMode noukezuMode;
    private bool isNoukezuriRaster;
    #endregion

    #region レゾナンス演出
    /// <summary>
    /// rezonanceX and rezonanceY start as (0, 0, 0, 0).
    /// </summary>
    private int rezonanceCounter;
    private Vector4 rezonanceX;
    private Vector4 rezonanceY;
    /// <summary>	レゾナンス演出用	演出フレーム	</summary>
    private const int REZONANCE_FRAME = 62;
    private bool isRezonannsuRaster;
    private RezonanceMode rezonanceMode;
    #endregion

    #region 感染する性少女演出
    /// <summary>
    /// The counter starts at 0 and the go-back flag at false.
    /// </summary>
    private int phmvCounter;
    private bool isPhmvGoBack;
    #endregion

    #region 幸運の回し者演出
    private int kouryuuMvCounter;
    #endregion

    #region 連射（シャドウ）演出
    private bool isRenshaNow;
    #endregion

    #region モンスター単一NP攻撃=ダメージ演出
    private int kamedmgIdx;
    #endregion

    #region 空中投げ、打ち上げ、叩きつけ
    //空中投げ時間
    private const int AKUU_FRAME = 64;

    /// <summary>
    /// kuukinageState starts at its enum's zero value and kuukinageCounter at 0.
    /// </summary>
    private KuukinageState kuukinageState;
    private int kuukinageCounter;
    // 原点位置からの移動量
    private int kuukinageTargetOffsetY;
    //空中投げを待つ時間
    private int kuukinageWaitFrame;
    #endregion

    #region ダメージスラッシャー演出
    // ダメージスラッシャー演出：表示位置調整パラメータ（ｙ）
    private const float AKUU_PARAM_Y = -0.06f;
    #endregion

    #region 奥義：アノーマリー演出
    //奥義：アノーマリー演出
    private int waitFrame;
    /// <summary>
    /// waitFrameCounter starts at 0; akuuX and akuuY start as all-zero Vector4 values.
    /// </summary>
    private int waitFrameCounter;
    private Vector4 akuuX;
    private Vector4 akuuY;
    private int akuuCounter;
    private AkuukanMode akuuMode;
    private bool isAkuukangiriRaster;
    #endregion

    #region 矢の勢い制御用
    /// <summary>
    /// All three arrow fields start cleared: false and 0.
    /// </summary>
    private bool arrowstormNext = false;
    private int arrowstormCounter = 0;
    private int arrowstormReleaseCount = 0;
    #endregion

    #region アンダーソード演出
    //アンダーソード/遅れて出てくるフレームを知るためのカウンタ
    private int anndettoCounter;

    //アンダーソード/遅れて動く時間
    private int anndettoTime;

    // アンダーソード/演出モード
    private AnndettoMode anndettoMode;

    //アンダーソード/ラスター解除
    private bool isAnndettosihaiRaster;
    #endregion

    #region オメガ演出
    //オメガ演出/魁光弾の発射までの演出モード
    private BundanMode bundanMode;

    //オメガ演出/フレーム数を格納
    private int bundanFrameCounter;

    //オメガ演出/移動を始めるフレームを格納
    private int bundanGoFrame;

    //オメガ演出/移動をはじめ帰ってくるまでにかかる時間
    private int bundanWaitFrame;

    //オメガ演出/帰ってくるまでの時間・現在のカウンタを格納
    private int bundanBackFrame;

    //オメガ演出/ラスターの大きさを格納
    private float bundanParam;

    //オメガ演出/更新前のラスターの大きさを格納
    private float updateBundanParam;

    //オメガ演出/オメガ演出用のラスターを解除
    private bool isBundanRaster;
    #endregion

    #region Danceのアニメーション指定
    /// <summary>
    /// Six animation index and counter fields, all starting at 0.
    /// </summary>
    private int sclEffIdx;
    private int spEffIdx;
    private int dancingIdx1;
    private int dancingIdx2;
    private int dancingCounter1;
    private int dancingCounter2;
    #endregion

    #region 女王B演出
    /// <summary>
    /// Set to 0 explicitly.
    /// </summary>
    private int jentoruCount = 0;
    /// <summary>	遅延実行用	元に戻すまでのフレーム数	</summary>
    private const int JENTORU_MAX_FRAME = 17;
    #endregion

    #region 異常発熱演出
    //異常発熱元に戻るかどうか
    private bool isHeatReturn;
    //最大発熱状態の場合のシェイクの強さ
    private const float MAX_HEAT_X_PARAM = 20f;
    //シェイクの強さを1発熱は10として計算する
    private const float ONE_HEAT_X_PARAM = 10f;
    #endregion

    #region ヒートウェイブ演出
    /// <summary>
    /// Starts false.
    /// </summary>
    private bool isHeatweibuRaster;
    #endregion

    #region 天明の赤帝演出
    /// <summary>
    /// Starts at DayBreMode.NONE; daybreBgExtendParam further down is public and starts at 0f.
    /// </summary>
    private DayBreMode daybreMode = DayBreMode.NONE;

    //天明の赤帝演出：背景が広がる具合
    private const float DAY_BRE_BG_EXTEND_PARAM = 200f;

    //天明の赤帝演出：モンスターが移動する幅
    private const float DAY_BRE_MONSTER_INVITE_PARAM = 150f;

    //天明の赤帝演出：背景が広がる具合
    public float daybreBgExtendParam = 0f;

    //天明の赤帝演出：モンスターが移動する幅
    private float daybreMonsterInviteParam = 0f;

    //天明の赤帝演出：背景が移動を開始するFrameを格納
    private int daybreCounter;

    //リアル帝都演出：エフェクト用背景
    private BgMap daybreBg;

    //リアル帝都演出：バトル用背景
    private SpecialBG daybreSpBg;

    /// <summary>
    /// Starts false.
    /// </summary>
    private bool isDeibureiku;
    #endregion

    #region 深淵演出
    /// <summary>
    /// Both backgrounds start null and jigenCounter at 0.
    /// </summary>
    private BgMap jigenBg;
    private SpecialBG jigenSpBg;
    private int jigenCounter;
    /// <summary>	背景のパラメーター調整用	</summary>
    public float jigenParam;

    /// <summary>	深淵演出用	広がるフレーム数	</summary>
    private const int JIGEN_BG_FRAME = 35;
    /// <summary>	深淵演出用	広がる幅	</summary>
    private const float JIGEN_BG_MAX_PARAM = 960f;
    #endregion

    #region 大津波演出
    /// <summary>
    /// X amounts of 10 and 15, and ONE_OOTUNAMI_FRAME is 50.
    /// </summary>
    private const float OOTUNAMI_MOVE_X = 10f;
    private const float OOTUNAMI_SARAWARE_X = 15f;
    private const int ONE_OOTUNAMI_FRAME = 50;

    /// <summary>
    /// No initializer, so it starts at 0.
    /// </summary>
    private int ootunamiForceEndFrame;
    #endregion

    #region モンスター怨念蓄積検証演出
    /// <summary>
    /// All four shake fields start at 0.
    /// </summary>
    private int bgShakeCounter;
    private int bgShakeFrame;
    private int bgShakeX;
    private int bgShakeY;
    #endregion

    #region 皆既月食演出
    //Bossの「怨念蓄積」フレーム数
    private int kyuuketuCounter;

    //Bossの「怨念蓄積修正」フレーム数
    private int kyuuketumodoruCounter;

    //モエカ演出の皆既月食演出中か
    private bool isTotalEclipseNow;

    private const string AKAI_MOON = "t_eclipse_map02_planet1";
    private const string KUROI_MOON = "btl_d35c_planet1";

    //モエカ演出で使う皆既月食用の黒い月
    private SSObject totalEclipseEffect;
    #endregion
    /// <summary>
    /// Two result waits of 16 and 24, so the window wait is 8 longer.
    /// </summary>
    private const int RESULT_PARAM_UP_WAIT	=	16;
	private const int RESULT_WND_WAIT		=	24;

	public	int			_frame_counter;				// 10FpsのFrameカウンタ
	public	bool		_renzoku_flag;				// 連続攻撃演出チェック用フラグ
	public	bool		_reoneed_dead;				// 味方へ向けた銘々演出で味方が死んだ
	/// <summary>
	/// A public array that starts null.
	/// </summary>
	public	BattleLogic.BattleUnit[]	_unit_all;	// どっち参照

    /// <summary>
    /// Next display phase, held apart from m_disp_phase.
    /// </summary>
    private DISP_PHASE m_next_disp_phase;

    /// <summary>
    /// Both appear flags start false.
    /// </summary>
    private bool _player_appear_flag = false;
    private bool _enemy_appear_flag = false;
}
