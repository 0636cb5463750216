public partial class BattleEffect {

	// =============================================
	//					定数・列挙体
	// =============================================

	// モンスターのヌル位置（A～E）
	public enum NullPosType {
		/// <summary>
		/// Values count up from NONE = 0, so A to E are 1 to 5 and a field left at its default
		/// reads NONE; inserting a member renumbers every member after it.
		/// </summary>
		NONE,
		A,
		B,
		C,
		D,
		E,
	}

	// サイズ取得の指定
	public enum SizeSpecification {
		WIDTH,
		HEIGHT,
		HALF_WIDTH,
		HALF_HEIGHT,
	}

	public enum SizeOption {
		NONE,
		RECT,
	}

	// エフェクトの種類
	public enum EffectType {
		NONE,
		SSO,
		EQUAL_MAGNI,
		MONS_EFF,
	}

	// 表示フェーズ
	public enum DISP_PHASE {
		/// <summary>
		/// START is 0 and each later member is one more, up to CHANGE_BREAK_END = 25, so any number
		/// stored or compared for a phase depends on this order.
		/// </summary>
		START,
		HIRAMEKI_JUDGE,
		HIRAMEKI_TIME,
		SKILL_WINDOW,
		MIKIRI_HIRAMEKI_JUDGE,
		MIKIRI_HIRAMEKI_TIME,
		MOVE_CHAR,
		MISS_SET,
		CRITICAL_DISP,
		SETUP_SKILL_RESULT,
		DISP_SKILL_RESULT,
		BAD_STATUS,
		SERVANT_UP,
		SERVANT_DOWN,
		TOTAL_ECLIPSE,
		WATER_POLE_SET,
		WATER_POLE_DISP,
		DANCE_LEAF_SET,
		DANCE_LEAF_DISP,
		GENJITU_SET,
		GENJITU_DISP,
		RETURN_FROM_YONNMA,
		WAIT,
		TERMINAL,
		SP_EFFECT_BTL_END,
		CHANGE_BREAK_END,
	}

	// 戦闘終了フェーズ
	public enum TERM_PHASE {
		NONE,
		END,
	}

	// 戦闘結果フェーズ
	public enum ResultPhase {
		START_RESULT,
		ESCAPE_MOVING,
		WIN_JUMP,
		GROW_SETUP,
		GROW,
		GET_ITEM_SETUP,
		GET_ITEM,
		GET_MONEY_SETUP,
		GET_MONEY,
		GET_GOKUI_SETUP,
		GET_GOKUI,
		END,
		Random,
	}

	public enum MoveOption {
		NONE,
		KASOKU,		//加速
		GENSOKU,	//減速
		PC_ATTACK_RYUUSEISYOU,
		BACK_STABU,
		NAIAGARA_BASUTAA0,
		COUNTER,
		NOUTENWARI,
		KICK_UP,
		KICK_DOWN,
		BEAST_CHEISAA,
		INPRIZUN,
		MIDARE_SETU_GETUKA,
		JIZURI_ZANGETU,
		INAZUMA_GERI,
		SOURYUHA,
	}

	public enum TargetMoveOption {
		NONE,
		/// <summary>
		/// NONE, KASOKU and GENSOKU carry 0, 1 and 2 here as in MoveOption, but the types are
		/// distinct, so a value passes between them only by a cast.
		/// </summary>
		KASOKU,
		GENSOKU,
		MONSTER_INVERT,
		ASIBARAI,
		NAIAGARA_BASUTAA0,
		NAIAGARA_BASUTAA1,
		GYAKUIPPONN0,
		GYAKUIPPONN1,
		CHOUJIGENN_PERUSONA,
	}

	public enum MultiMoveOption {
		NONE,
		JIKANSA_KOUGEKI_DE_UENIIKUHITO,
		JIKANSA_KOUGEKI_DE_MODORUMAENI_GAMENGAINI_IKUYO,
		JIKANSA_KOUGEKI_DE_TYOKUSENNTEKINI_MODORI_HAJIMERUYO,
		AKUSU_SUTORIMU_UGOKIDASI,
		AKUSU_SUTORIMU_KIRINUKE,
	}

	public enum MultiTpOption {
		NORMAL,
		MARVEOUS_CANON,
	}

	public enum MoveEllipseOption {
		NONE,
		GIANTSWING,
		DEADLYSPIN,
	}

	public enum TeleportationOption {
		NORMAL,
		FAIYA_KURAKKA,
	}

	public enum MonsterEffectPlayOption {
		NONE,
		MIKIRI_TADAN,
		PRIORITY_HIGH,
		PRIORITY_LOW,
	}

	// ダメージモーション
	public enum DmgMotionType {
		NORMAL,
		PLAYER_ONLY,
		MONSTER_ONLY,
		BOTH,
		FORCE,
		CONSTSHAKE,
		SKULLCRASH,
		NAHATO,
		ATOZUSARI,
	}

	public enum DmgTargetType {
		PLAYER_ONLY,
		MONSTER_ONLY,
		BOTH,
	}

	public enum PunchOption {
		NONE,
		RENKIKEN,
		COUNTER,
	}

	public enum DeadlyOption {
		NONE,
		DEADLY_SPIN,
	}

	public enum StoneBulletOption {
		NONE,
		USER_ENEMY,
		USER_PLAYER,
	}

	// ラスターの優先種別
	public enum EffectRasterType {
		BLACK_TEXTURE,
		HEAT_WEIBU,
		KASSATU_JYUURYOKUHA,
		NOUKEZURI,
		REZONANSU_WIIPU,
		RYUUSEI_GERI,
		DEI_BREIKU,
		AKUUKANGIRI,
		ANNDETTO_SIHAI,
		BUNDAN,
	}

	// 陣流舞：値でコマンド表と終了フレーム表（パンチ6、キック9）を引く
	public enum JinryuumaiMotion {
		Punch,
		Kick,
	}

	// 陣流舞：Go→Attack→Back→Squat の順に進む
	public enum JinryuumaiSequence {
		Go,
		Attack,
		Back,
		Squat,
	}

	public enum RyuusinMode {
		NONE,
		EXTEND,
		WAIT,
		SHRINK,
	}

	public enum RezonanceMode {
		None,
		GO,
		WAIT,
		BACK,
	}

	public enum KassatuMode {
		None,
		Go,
		Back,
	}

	public enum NoukezuMode {
		None,
		Go,
		Back,
	}

	public enum RyuuseiMode {
		None,
		Go,
		Wait,
		Back,
	}

	public enum ShokusyuMode {
		NONE,
		/// <summary>
		/// None is a second name for NONE (both 0), so Go continues from it as 1, Wait 2 and Back
		/// 3, and either spelling compares equal.
		/// </summary>
		None = NONE,
		Go,
		Wait,
		Back,
	}

	public enum DayBreMode {
		NONE,
		BG_FIRST_EXTEND,
		BG_SECOND_EXTEND,
		MONSTER_INVITE_DEMENTION,
		TERMINATE,
	}

	public enum KuukinageState {
		UP,
		WAIT,
		HANTEN,
		DOWN,
		END,
	}

	// ラスボス：ヨンマからの帰還
	public enum LastBossYonnmaRetState {
		NONE,
		/// <summary>
		/// None aliases NONE at 0, so Init is 1 and the steps count up to End = 19.
		/// </summary>
		None = NONE,
		Init,
		FadeOut0,
		FadeOutWait0,
		FadeIn0,
		FadeInWait0,
		FrameWait0,
		FadeOut1,
		FadeOutWait1,
		FadeIn1,
		FadeInWait1,
		AnimWait,
		ReturnAnimWait,
		FadeOut2,
		FadeOutWait2,
		ChangeMap,
		FrameWait1,
		FadeIn2,
		FadeInWait2,
		End,
	}

	// 地相
	public enum TisouNum {
		NONE,
		WEST,
		SOUTH,
		EAST,
		NORTH,
		ABYSS,
	}

	public enum PcModoruOption {
		NORMAL,
		ADD_END_CMD_12,
		ADD_END_CMD_15,
		ADD_END_CMD_16,
		ADD_END_CMD_18,
		ADD_END_CMD_70,
	}

	public enum RunOption {
		NORMAL,
		KYUUKETU,
		DIHUREKUTO,
	}

	public enum FaderOption {
		NORMAL,
		CRIMSON,
	}

	public enum NabraOption {
		NONE,
		SHIBA,
	}

	public enum EffMoveMultiOption {
		NONE,
		RENSYA,
	}

	public enum ShadowCloningType {
		/// <summary>
		/// OwnMovement is 0, so a field left at its default reads OwnMovement rather than a neutral
		/// value.
		/// </summary>
		OwnMovement,
		OwnFollow,
		Stealth,
		ObitBola,
	}

	public enum EffectScaleType {
		NONE,
		FIXED,
		VARIABLE,
	}

	public enum EffectRatio {
		NONE,
		WIDTH,
		HEIGHT,
		AVERAGE,
	}

	public enum EffectWazaType {
		NONE,
		KEN_WAZA,
		DAIKEN_WAZA,
		YARI_WAZA,
	}

	// ターゲットの種別（0:対象なし 1:ヒット 2:回避 3:見切り 4:かばい）
	public enum ButlTargetType {
		NO_ONE,
		HIT,
		MISS,
		MIKIRI,
		SHIELD,
	}

	// キャラのポーズ（シェイプ番号）
	public enum ChrPose {
		/// <summary>
		/// No member is 0, so a zero-filled ChrPose field matches neither name.
		/// </summary>
		SENKOU = 8,
		DAMAGE = 18,
	}

	// 見切り移動のシェイプ番号（6:通常 8:防御形態）
	public enum BELT_SHAPE_PTN {
		/// <summary>
		/// Only 5 to 8 and 10 are named; 0 and 9 have no member, so casting those numbers gives
		/// unnamed values.
		/// </summary>
		L_OUT = 5,
		PTN_DEFAULT = 6,
		L_IN = 7,
		PTN_EVE_JINRYOKU = 8,
		RIGHT = 10,
	}

	// エフェクトの表示優先度
	public enum SP_PRIORITY {
		/// <summary>
		/// The two REMAINDER values sit one below and one above PRIORITY_ACT_CHARA, a compile-time
		/// constant of BattleEffect, so they move with it; SSO_MONS stays at 5000.
		/// </summary>
		REMAINDER_ACT_DOWN = PRIORITY_ACT_CHARA - 1,
		REMAINDER_ACT_UP = PRIORITY_ACT_CHARA + 1,
		SSO_MONS = 5000,
	}

	// 武器の術（_use_spell、BattleLogic.kind_id_item_kind の番号）とスキルID
	public enum SpellID {
		KEN = 1,
		KEN_PLUS = 2,
		REIG = 3,
		REIG_PLUS = 4,
		ONO = 5,
		KONBOU = 6,
		KONBOU_PLUS = 7,
		KENKEN = 8,
		ONIKIRI = 16,
		ONIKIRI_PLUS = 17,
		ONIKIRI_PLUSPLUS = 18,
		YARI = 19,
		MANTIS_YARI = 20,
		FORK = 21,
		LSWORD_PLUSPLUS = 23,
		/// <summary>
		/// ONOONO, FEI and YUKI_DARUMA take the values after 23, that is 24, 25 and 26; 9 to 15 and
		/// 22 have no member.
		/// </summary>
		ONOONO,
		FEI,
		YUKI_DARUMA,
	}

	// エフェクト番号（dmg_068_arrow）
	public enum EffectID {
		DEFIAT_ARROW = 68,
	}

	// 複数ターゲット系ソート対象
	public struct SortCommandMulti {
		/// <summary>
		/// As a struct it is copied on assignment, so changing command or index on an element read
		/// out of a List&lt;T&gt; leaves the stored element unchanged.
		/// </summary>
		public string command;
		public int index;
	}

	// ターゲットパネルに関係なく鳴らすSE
	public class tgtpanel_nomatter {
		public enum tgtpanel_nomatter_set {
			TGTPANEL_NOMATTER_SET_ARROW_EXPLOSION = 74,
		}
	}
}

public static class BattleSeInfo {
	public enum se_no_info {
		SE_BATTLE_IN_39_ARROW_MOVING = 68,
	}
}

public static class BTL_DEFINE {
	// ヘルス（0:通常 1:瀕死 2:床に倒れている）
	public enum helth {
		/// <summary>
		/// SkillExecuter.exec writes 2 (FLOOR) or 0 (NORMAL) into BattleAction._me_helth as plain
		/// ints, so these numbers must stay as they are.
		/// </summary>
		NORMAL,
		PINCH,
		FLOOR,
	}
}

public static class CharaDefine {
	public enum BLADE_TYPE {
		KATANA,
		TACHI,
		ONO,
		YARI,
		SWORD,
		DAGGER,
	}
}
