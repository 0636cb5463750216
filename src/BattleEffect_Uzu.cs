/*
 * Provides helpers and frame-driven commands for battle effects. It projects a point to a screen
 * border, maps monster colour animations to Palette values and then to short name suffixes, and
 * answers per-unit questions (miss, invalid, shield, mikiri, avoid) about the current BattleAction
 * m_cmd_task[m_act_cnt]. It computes easing curves, and it keeps raster flags that decide which
 * effects DrawMonsterRaster draws from render texture 1. Three effects (a tri-shooter shot, an
 * arrow per target, an ally charge) each have an init handler that sets start and end positions
 * and a counter, then appends its calc command and the same argument to m_cmds and m_cmds_arg; the
 * calc handler runs once per call, returning false while moving and true when finished. Unit
 * indices below 10 address m_party_ch, and 10 and above address m_monsters at index modulo 10.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using DataStruct;

public partial class BattleEffect
{
    //特殊耐性バージョン
    #region BattleEffect_TOKU_RESIST

    public Vector2 getScreenOutPos4_3(Vector2 pos, Vector2 vec)
    {
        // Moves pos along vec until it meets the nearer border: horizontally the band that stays
        // pad in from 0 and from JIGEN_BG_MAX_PARAM, vertically 0 or 540.
        var outPos = EffectData.ZERO_VECTOR;

        const float pad = 120f;

        var dx = 0f;
        var dy = 0f;

        // A negative y direction measures the distance up to 0; any other direction measures it
        // down to 540.
        if (vec.y < 0)
        {
            dy = pos.y;
        }
        else
        {
            dy = 540f - pos.y;
        }

        // The x distance goes to pad on the left, or to pad short of JIGEN_BG_MAX_PARAM on the
        // right.
        if (vec.x < 0)
        {
            dx = pos.x - pad;
        }
        else
        {
            dx = JIGEN_BG_MAX_PARAM - pad - pos.x;
        }

        // xpow and ypow are how many multiples of vec reach each border, so the smaller one stops
        // the point at whichever border comes first; when vec.x is zero and dx is not, xpow is
        // infinite and the y border decides.
        var xpow = Mathf.Abs(dx / vec.x);
        var ypow = Mathf.Abs(dy / vec.y);

        var minpow = xpow < ypow ? xpow : ypow;

        // Example: pos (320,200), vec (-2,-1) gives dx 200, dy 200, xpow 100, ypow 200, so minpow
        // 100 and the result is (120,100).
        outPos.x = pos.x + vec.x * minpow;
        outPos.y = pos.y + vec.y * minpow;
        return outPos;

    }
    #endregion


    #region BattleEffect_EFFECT_PALETTE_CONVERSION
    /// <summary>
    /// Only GENBU, SOURYUU, BYAKKO, SYUTYOU, BLACK, BLUE, GREEN, YELLOW, PUAPLE, THICK_PURPLE and
    /// FLASH have a suffix in the string overload below; every other member yields an empty string
    /// there.
    /// </summary>
    public enum Palette
    {
        //片神モンスター
        NONE,
        GENBU,
        SOURYUU,
        BYAKKO,
        SUZAKU,
        SYUTYOU,
        YOURYOU,
        TENTE,
        BOKOU,
        //全色パターン
        BLACK,
        WHITE,
        BLUE,
        GREEN,
        YELLOW,
        LILY,
        THICK_PURPLE,
        PUAPLE,
        THICK_BLACK,
        GRAY,
        TEAL,
        SYUNETU,
        FLASH
    };

    /// <summary>
    /// Folds each ColorAnim pair (X and X2) into one Palette, except the purple pair, which splits
    /// into PUAPLE and THICK_PURPLE; ASH goes to BYAKKO, RED to SYUTYOU and the white pair to
    /// FLASH, and any unlisted value returns NONE.
    /// </summary>
    public Palette GetPaletteConversion (Monster.ColorAnim pal)
    {
        switch (pal)
        {
            case Monster.ColorAnim.BLACK:
            case Monster.ColorAnim.BLACK2:
                return Palette.BLACK;
            case Monster.ColorAnim.BLUE:
            case Monster.ColorAnim.BLUE2:
                return Palette.BLUE;
            case Monster.ColorAnim.GNERAL_WHITE:
            case Monster.ColorAnim.GENERAL_WHITE2:
                return Palette.FLASH;
            case Monster.ColorAnim.ASH:
            case Monster.ColorAnim.ASH2:
                return Palette.BYAKKO;
            case Monster.ColorAnim.GREEN:
            case Monster.ColorAnim.GREEN2:
                return Palette.GREEN;
            case Monster.ColorAnim.PURPLE:
                return Palette.PUAPLE;
            case Monster.ColorAnim.PURPLE2:
                return Palette.THICK_PURPLE;
            case Monster.ColorAnim.RED:
            case Monster.ColorAnim.RED2:
                return Palette.SYUTYOU;
            case Monster.ColorAnim.YELLOW:
            case Monster.ColorAnim.YELLOW2:
                return Palette.YELLOW;
            default :
                break;
        }
        return Palette.NONE;
    }

    /// <summary>
    /// Chains with the overload above, for example ColorAnim.RED2 gives SYUTYOU and then "red2";
    /// both purple palettes share "pur2", and NONE or any other unlisted palette gives
    /// string.Empty.
    /// </summary>
    public string GetPaletteConversion(Palette pal)
    {
        switch (pal)
        {
            case Palette.GENBU:
            case Palette.BLACK:
                return "bla2";
            case Palette.SOURYUU:
            case Palette.BLUE:
                return "blue2";
            case Palette.GREEN:
                return "gre2";
            case Palette.PUAPLE:
            case Palette.THICK_PURPLE:
                return "pur2";
            case Palette.SYUTYOU:
                return "red2";
            case Palette.BYAKKO:
                return "ash2";
            case Palette.YELLOW:
                return "yel2";
            case Palette.FLASH:
                return "whi2";
            default:
                break;
        }
        return string.Empty;
    }
    #endregion

    #region BattleEffect_EFFECT_PLAY_CHECK

    /// <summary>
    /// Collects one BLADE_TYPE value for each _use_must_join_jyutsu_ flag that equals exactly 1, in
    /// the fixed order KATANA, TACHI, ONO, YARI, SWORD, DAGGER; with no flag set the list is empty.
    /// </summary>
    private List<int> GetFormSkillJyoukenBukisyu(int formationSkillId)
    {
        var tableData = DataTable.skill_formation_data_table[formationSkillId];
        var keyList = new List<int>();

        if (tableData._use_must_join_jyutsu_sun == 1)
        {
            keyList.Add((int)CharaDefine.BLADE_TYPE.KATANA);
        }

        if (tableData._use_must_join_jyutsu_moon == 1)
        {
            keyList.Add((int)CharaDefine.BLADE_TYPE.TACHI);
        }

        if (tableData._use_must_join_jyutsu_souryu == 1)
        {
            keyList.Add((int)CharaDefine.BLADE_TYPE.ONO);
        }

        if (tableData._use_must_join_jyutsu_syuchou == 1)
        {
            keyList.Add((int)CharaDefine.BLADE_TYPE.YARI);
        }

        if (tableData._use_must_join_jyutsu_byakko == 1)
        {
            keyList.Add((int)CharaDefine.BLADE_TYPE.SWORD);
        }

        if (tableData._use_must_join_jyutsu_genbu == 1)
        {
            keyList.Add((int)CharaDefine.BLADE_TYPE.DAGGER);
        }

        return keyList;
    }
    /// <summary>
    /// True when the current action either missed this unit or had no effect on it.
    /// </summary>
    public bool IsNoneRaster(int unitIdx)
    {
        return IsMiss(unitIdx) || IsKoukanasi(unitIdx);
    }

    /// <summary>
    /// Reads only the two static BattleWork flags, so it does not depend on the current action.
    /// </summary>
    public bool IsNoneMoveBeforeBattle()
    {
        return BattleWork.byuunei_btl_at_sky_flag || BattleWork.nahato_zyi_ga_battle_flag;
    }

    public bool IsUgokanai(int unitIdx)
    {
        return IsMiss(unitIdx) || IsKoukanasi(unitIdx);
    }

    public bool IsMiss(int unitIdx)
    {
        // _you and _miss are parallel lists, so the unit's slot in _you picks its miss entry; the
        // unit must be in _you, because IndexOf returns -1 otherwise and reading index -1 throws.
        var task = m_cmd_task[m_act_cnt];
        var tasklogNum = task._you.IndexOf(unitIdx);
        return task._miss[tasklogNum];
    }

    public bool IsKoukanasi(int unitIdx)
    {
        // Same slot lookup as IsMiss, reading the parallel _is_invalid entry, with the same need
        // for the unit to be in _you.
        var task = m_cmd_task[m_act_cnt];
        var tasklogNum = task._you.IndexOf(unitIdx);
        return task._is_invalid[tasklogNum];
    }

    public bool IsMissAndShield(int unitIdx)
    {
        return IsMiss(unitIdx) || IsShield(unitIdx);
    }

    public bool IsShield(int unitIdx)
    {
        // Uses Contains, so a unit absent from _shield simply gives false and no slot lookup is
        // needed.
        var task = m_cmd_task[m_act_cnt];
        return task._shield.Contains(unitIdx);
    }

    /// <summary>
    /// プレイヤーがスキルを使用したか
    /// </summary>
    private bool IsPlayerSkill(int animType)
    {
        // animType arrives as an int, so the enum value is cast before comparing.
        return (int)BattleAction.AnimType.PLAYER_SKILL == animType;//cs_is_ta_mon_magic 
    }

    /// <summary>
    /// モンスターがスキルを使用したか
    /// </summary>
    private bool IsMonsterSkill(int animType)
    {
        return (int)BattleAction.AnimType.ENEMY_SKILL == animType;//cs_is_ta_mon_spell
    }

    /// <summary>
    /// プレイヤーのウルトラスキルか
    /// </summary>
    private bool IsFormationSkill(int animType)
    {
        return (int)BattleAction.AnimType.FORM_SKILL == animType;//cs_is_hissatu_master
    }

    /// <summary>
    /// 見切りされたか
    /// </summary>
    private bool IsMikiri(int unitIdx)
    {
        // GetTask returns the same current action that the methods above read directly.
        var task = GetTask();
        return task._mikiri.Contains(unitIdx);
    }

    /// <summary>
    /// 回避されたか
    /// </summary>
    private bool IsAvoid(int unitIdx)
    {
        // Any avoid kind other than NONE counts as an avoid; like IsMiss, the unit must be in
        // _you.
        var task = GetTask();
        var tasklogNum = task._you.IndexOf(unitIdx);
        return task._avoid[tasklogNum] != AvoidType.NONE;
    }

    private bool IsHitPlayerAll()
    {
        // True when every target index is a party slot (below 10); All also returns true for an
        // empty _you.
        var task = GetTask();
        return task._you.All(a => a < 10);
    }

    /**
     * プライオリティの変更
     * @param unitId 対象ユニットIndex(0-9:プレイヤー, 10-:モンスター)
     */
    private void SetPriority(int unitId, int prio)
    {
        // Example: unitId 13 sets the priority of m_monsters[3].
        if (unitId < 10)
        {
            m_party_ch[unitId].SetPriority(prio);
        }
        else
        {
            m_monsters[unitId % 10].SetPriority(prio);
        }
    }
    private void SetFlip (int unitId, int flip, bool enableSadow = false)
    {
        if (unitId < 10)
        {
            m_party_ch[unitId].SetFlip(flip);
        }
        else
        {
            Monster monster = m_monsters[unitId % 10];
            monster.SetFlip(flip);

            // Passing enableSadow as true leaves the monster's shadow alpha untouched; otherwise a
            // monster with a shadow shows it at full alpha only when flip is 0 and hides it for
            // any other flip.
            if (enableSadow == true) return;
            if (monster.m_shadow_spr != null)
            {
                if (flip == 0)
                    monster.SetShadowAlpha(1f);
                else
                    monster.SetShadowAlpha(0f);
            }
        }
    }

    /// <summary>
    /// Walks half an ellipse: curFrame from 0 to splitFrame sweeps the angle from 0 to PI, so with
    /// splitFrame 10 and curFrame 5 the result is (0, yLen), and at curFrame 10 it is (-xLen, 0).
    /// </summary>
    private Vector2 GetCircle(int curFrame, int splitFrame, float xLen, float yLen)
    {
        var Calc = EffectData.ZERO_VECTOR;
        Calc.x = Mathf.Cos(Mathf.PI / splitFrame * curFrame) * xLen;
        Calc.y = Mathf.Sin(Mathf.PI / splitFrame * curFrame) * yLen;

        return Calc;
    }

    private float GetGamenHajiOffsetY(int unitIdx)
    {
        // Half the unit's height is the offset, quartered only for unit 18 while
        // BattleWork.nezumi_event_flag is set.
        float ofsY = GetSize(unitIdx, SizeSpecification.HALF_HEIGHT);

        if (BattleWork.nezumi_event_flag && unitIdx == 18)
        {
            ofsY /= 4f;
        }
        return ofsY;
    }
    /// <summary>
    /// The STRONG_ names are aliases with the same values as the expo members, so GetEasing treats
    /// them as those curves.
    /// </summary>
    public enum EasingOption
    {
        NONE,
        EASE_IN_EXPO,
        EASE_OUT_EXPO,
        EASE_IN_CIRC,
        EASE_OUT_CIRC,
        STRONG_ACCELERATION = EASE_IN_EXPO,
        STRONG_DECELERATION = EASE_OUT_EXPO,
    }
    /// <summary>
    /// NONE returns 0, not min; param only reaches the expo curves, and an int cast outside the
    /// enum reaches the default and throws.
    /// </summary>
    public float GetEasing(float min, float max, int frame, int maxFrame, EasingOption opt, float param)
    {
        if (opt == EasingOption.NONE)
        {
            return 0f;
        }

        float result = 0f;
        switch (opt)
        {
            case EasingOption.EASE_IN_EXPO:
                result = EaseInExpo(min, max, frame, maxFrame, param);
                break;
            case EasingOption.EASE_OUT_EXPO:
                result = EaseOutExpo(min, max, frame, maxFrame, param);
                break;
            case EasingOption.EASE_IN_CIRC:
                result = EaseInCirc(min, max, frame, maxFrame);
                break;
            case EasingOption.EASE_OUT_CIRC:
                result = EaseOutCirc(min, max, frame, maxFrame);
                break;
            default:
                throw new System.InvalidOperationException("入るわけないデフォルトに入りました");
        }
        return result;
    }

    /// <summary>
    /// Returns exactly max once frame reaches maxFrame, otherwise min + (max - min) * (1 -
    /// 2^(-param*t)); example min 0, max 100, param 10, frame 5 of 10 gives t 0.5 and 100 * (1 -
    /// 1/32) = 96.875.
    /// </summary>
    private float EaseOutExpo(float min, float max, int frame, int maxFrame,float param = 10f)
    {
        var tframe = (float)frame;
        var ttime = (float)maxFrame;

        var t = tframe/ttime;
        max -= min;


        return maxFrame <= frame ? max + min : max * (-Mathf.Pow(2, -param * t) + 1) + min;
    }
    /// <summary>
    /// Computes min + (max - min) * 2^(param*(t-1)), clamped to max from maxFrame on; frame 5 of 10
    /// with range 100 and param 10 gives 3.125, and frame 0 gives about 0.098 rather than exactly
    /// min.
    /// </summary>
    private float EaseInExpo(float min, float max, int frame, int maxFrame,float param = 10f)
    {
        var tframe = (float)frame;
        var ttime = (float)maxFrame;

        var t = tframe / ttime;
        max -= min;


        return maxFrame <= frame ? max + min : max * Mathf.Pow(2,param * (t - 1)) + min;
    }


    /// <summary>
    /// t-- shifts the curve so the result is min + range * sqrt(1 - (t-1)^2); frame 5 of 10 with
    /// range 100 gives about 86.6. Unlike the expo curves there is no clamp at maxFrame, so the
    /// curve is meant for frames 0 to maxFrame.
    /// </summary>
    private float EaseOutCirc(float min, float max, int frame,int maxFrame)
    {
        var tframe = (float)frame;
        var ttime = (float)maxFrame;

        var t = tframe / ttime;
        max -= min;

        t--;

        return max * Mathf.Sqrt(1 - (t * t)) + min;
    }
    /// <summary>
    /// Computes min + range * (1 - sqrt(1 - t^2)), which rises slowly and then steeply; frame 5 of
    /// 10 with range 100 gives about 13.4.
    /// </summary>
    private float EaseInCirc(float min, float max, int frame, int maxFrame)
    {
        var tframe = (float)frame;
        var ttime = (float)maxFrame;

        var t = tframe / ttime;
        max -= min;

        return -max * (Mathf.Sqrt(1 - (t * t)) - 1) + min;
    }


    private void DrawMonsterRaster()
    {
        // Nothing is drawn unless at least one raster target has been registered.
        if (m_raster_target_idx_list.Count <= 0) {
            return;
        }

        // Each set flag ends render texture 1 and draws its content with that effect's own
        // parameters. Several flags can be set at once, and they are handled in this fixed order;
        // most draw at priority 4990.
        if (isRezonannsuRaster) {
            GS.EndRenderTexture(1);
            GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), Color.white, rezonanceX, rezonanceY, 4990);
        }

        if (isNoukezuriRaster) {
            GS.EndRenderTexture(1);
            GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), Color.white, noukezux, noukezuy, 4990);
        }

        //リュウセイゲリエフェクト
        if (isRyuuseigeriRaster) {
            GS.EndRenderTexture(1);
            //フェードの上 バトルキャラの下
            GS.DrawMonsterEffect1(GS.GetRenderTexture(1), ryuuseiCenter, ryuuseiHeight, ryuuseiDx, PRIORITY_BATTLE_FADE);
        }

        //呪殺威力破
        if(isKassatujyuuryokuhaRaster) {
            GS.EndRenderTexture(1);
            GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), Color.white, kassatux, kassatuy, 4990);
        }
        // 黒傾向テクスチャ
        if (isBlackTextureRaster) {
            GS.EndRenderTexture(1);
            // Draws the captured texture tinted with texColor at the monster priority rather than
            // through a raster effect.
            GS.DrawTexture(0, 0, GS.GetRenderTexture(1), PRIORITY_BATTLE_MONSTER, texColor, 0, 1f);
        }

        //空斬り
        if (isAkuukangiriRaster) {
            GS.EndRenderTexture(1);
            GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), Color.white, akuuX, akuuY, 4990);
        }
        //アンデットシハイ
        if (isAnndettosihaiRaster) {
            GS.EndRenderTexture(1);
            GS.DrawMosaicTexture(3, 0, GS.GetRenderTexture(1), Color.white, anndettoParam, 4990);
        }
        //マルチバトルエフェクト
        if (isBundanRaster) {
            GS.EndRenderTexture(1);
            // bundanMonsterIdx -1 means there is no target, so nothing is drawn; "tate" draws at
            // the unit's x position, and any other direction draws at the unit's y minus its
            // m_null_b y scaled by Monster.SCALE_Y, skipped when m_null_b is null.
            if (bundanMonsterIdx != -1) {
                UnityEngine.Vector2 pos = m_position[bundanMonsterIdx];
                if (bundanDir == "tate") {
                    GS.DrawMonsterEffect6(GS.GetRenderTexture(1), pos.x, updateBundanParam, PRIORITY_BATTLE_MONSTER + 1);
                } else {
                    if (m_monsters[bundanMonsterIdx % 10].m_null_b != null) {
                        float y = m_monsters[bundanMonsterIdx % 10].m_null_b.m_pos.y;
                        GS.DrawMonsterEffect5(GS.GetRenderTexture(1), updateBundanParam, pos.y - y * Monster.SCALE_Y, PRIORITY_BATTLE_MONSTER + 1);
                    }
                }
            }
        }

        //熱圧フェードエフェクト
        if (isHeatweibuRaster) {
            GS.EndRenderTexture(1);
            GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), Color.white, heatX, heatY, 4990);
        }

        //デイブレイクカットイン
        if (isDeibureiku) {
            GS.EndRenderTexture(1);
            GS.DrawRasterSplitTexture(0, 0, GS.GetRenderTexture(1), Color.white, GS.RasterSplitMode.MONSTER, daybreMonsterInviteParam, 4990);
        }
    }

    /// <summary>
    /// True when any of the ten flags that DrawMonsterRaster checks is set; a new raster effect
    /// needs a flag here, in both switches below and in DrawMonsterRaster.
    /// </summary>
    private bool CanUseRenderTexture()
    {
        return isRezonannsuRaster ||
               isNoukezuriRaster ||
               isRyuuseigeriRaster ||
               isKassatujyuuryokuhaRaster ||
               isBlackTextureRaster ||
               isAkuukangiriRaster ||
               isAnndettosihaiRaster ||
               isBundanRaster ||
               isHeatweibuRaster ||
               isDeibureiku;
    }

    /// <summary>
    /// Raises the flag for one raster effect; an unlisted type changes nothing.
    /// </summary>
    private void SetPriorRasterPreference(EffectRasterType type)
    {
        switch (type)
        {
            case EffectRasterType.REZONANSU_WIIPU:
                isRezonannsuRaster = true;
                break;
            case EffectRasterType.NOUKEZURI:
                isNoukezuriRaster = true;
                break;
            case EffectRasterType.RYUUSEI_GERI:
                isRyuuseigeriRaster = true;
                break;
            case EffectRasterType.KASSATU_JYUURYOKUHA:
                isKassatujyuuryokuhaRaster = true;
                break;
            case EffectRasterType.BLACK_TEXTURE:
                isBlackTextureRaster = true;
                break;
            case  EffectRasterType.AKUUKANGIRI:
                isAkuukangiriRaster = true;
                break;
            case EffectRasterType.ANNDETTO_SIHAI:
                isAnndettosihaiRaster = true;
                break;
            case EffectRasterType.BUNDAN:
                isBundanRaster = true;
                break;
            case EffectRasterType.HEAT_WEIBU:
                isHeatweibuRaster = true;
                break;
            case EffectRasterType.DEI_BREIKU:
                isDeibureiku = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mirror of SetPriorRasterPreference: clears only the flag for the given type and leaves the
    /// others as they are.
    /// </summary>
    private void ResetPriorRasterPreference(EffectRasterType type)
    {
        switch (type)
        {
            case EffectRasterType.REZONANSU_WIIPU:
                isRezonannsuRaster = false;
                break;
            case EffectRasterType.NOUKEZURI:
                isNoukezuriRaster = false;
                break;
            case EffectRasterType.RYUUSEI_GERI:
                isRyuuseigeriRaster = false;
                break;
            case EffectRasterType.KASSATU_JYUURYOKUHA:
                isKassatujyuuryokuhaRaster = false;
                break;
            case EffectRasterType.BLACK_TEXTURE:
                isBlackTextureRaster = false;
                break;
            case EffectRasterType.AKUUKANGIRI:
                isAkuukangiriRaster = false;
                break;
            case EffectRasterType.ANNDETTO_SIHAI:
                isAnndettosihaiRaster = false;
                break;
            case EffectRasterType.BUNDAN:
                isBundanRaster = false;
                break;
            case EffectRasterType.HEAT_WEIBU:
                isHeatweibuRaster = false;
                break;
            case EffectRasterType.DEI_BREIKU:
                isDeibureiku = false;
                break;
            default:
                break;
        }
    }

    public BattleAction GetTask()
    {
        // m_act_cnt must be a valid index into m_cmd_task.
        return m_cmd_task[m_act_cnt];
    }

    /*
     * バトルアクションを吸い出す
     */
    public List<BattleAction> GetTaskAll()
    {
        // Returns the list reference itself, so changes through it affect the queue this class
        // reads.
        return m_cmd_task;
    }


    //残像防止に追加
    private void ClearDepth()
    {
        // Party members get depth 0 with depth writing turned off; monsters only have their depth
        // reset.
        for (int i = 0; i < m_party_ch.Count;i++)
        {
            m_party_ch[i].SetDepth(0);
            m_party_ch[i].SetDepthWrite(false);
        }
        for (int i = 0; i < m_monsters.Count;i++)
        {
            m_monsters[i].SetDepth(0);
        }
    }
    #endregion

    #region BattleEffect_Evangelion

    //ﾄﾘｼｭｰﾀｰ
    private bool cmd_tri_test(string arg)
    {
        // arg is "d1_d2": d1 picks the shot row and d2 the column (0 to 5 here, matching the 3x6
        // target array). The shot starts at the first actor's position offset by (-8,-47), with
        // scale from GetTrishScale and priority 5000 lowered by d1+d2.
        BattleEffectEvangelion[,] trishTarget = new BattleEffectEvangelion[3, 6];
        Vector2 calc = EffectData.ZERO_VECTOR;

        string[] tmp = arg.Split('_');
        int dimension1 = int.Parse(tmp[0]);
        int dimension2 = int.Parse(tmp[1]);

        var task = m_cmd_task[m_act_cnt];
        var tmpPos = m_position[task._me[0]];
        // The start is stored here, while SetPos below uses the unshifted actor position until the
        // first calc frame moves the shot.
        trishStartPos[dimension1, dimension2] = tmpPos + new Vector2(-8f, -47f);
        var forTarget = task._you;

        trishEffect[dimension1, dimension2] = new SSObject();
        trishEffect[dimension1, dimension2].Load("effect/dmg_189_trishooter.ssb", true);

        var x = GetTrishScale(dimension2).x;
        var y = GetTrishScale(dimension2).y; ;
        trishEffect[dimension1, dimension2].SetScale(x, y);
        trishEffect[dimension1, dimension2].SetPriority(5000 - (dimension1 + dimension2));
        trishEffect[dimension1, dimension2].SetLoop(false);
        trishEffect[dimension1, dimension2].SetCurFrame(1);
        trishEffect[dimension1, dimension2].SetPos(tmpPos.x, tmpPos.y);
        trishEffect[dimension1, dimension2].PlayBattleEff(0);
        trishEffect[dimension1, dimension2].SetVisible(true);

        // Rows 0, 1 and 2 of trishEndPos in column d2 get the null-B position of the ordered
        // targets, or a fixed fallback point when a slot is -1; cmd_trish_calc reads row d1, so
        // shot d1 flies to target slot d1.
        int[] targetarry = TrishTargetArray(forTarget);

        for (int i = 0; i < targetarry.Length; i++)
        {
            if (targetarry[0] != -1)
            {
                trishTarget[0, dimension2] = new BattleEffectEvangelion();
                trishTarget[0, dimension2].idx = targetarry[0];
                trishTarget[0, dimension2].nullPosType = NullPosType.B;               
                trishEndPos[0, dimension2] = GetNullPos(trishTarget[0, dimension2], false);
            }
            else
            {
                trishEndPos[0, dimension2] = new Vector2(960 / 4f, 0f);
            }
            if (targetarry[1] != -1)
            {
                trishTarget[1, dimension2] = new BattleEffectEvangelion();
                trishTarget[1, dimension2].idx = targetarry[1];
                trishTarget[1, dimension2].nullPosType = NullPosType.B;
                trishEndPos[1, dimension2] = GetNullPos(trishTarget[1, dimension2], false);
            }
            else
            {
                trishEndPos[1, dimension2] = new Vector2(0, 270);
            }

            if (targetarry[2] != -1)
            {
                trishTarget[2, dimension2] = new BattleEffectEvangelion();
                trishTarget[2, dimension2].idx = targetarry[2];
                trishTarget[2, dimension2].nullPosType = NullPosType.B;
                trishEndPos[2, dimension2] = GetNullPos(trishTarget[2, dimension2], false);
            }
            else
            {
                trishEndPos[2, dimension2] = new Vector2(240f, 540f);
            }
        }
        // The counter starts at 0, and the calc command is queued with the same arg so it finds
        // the same slot.
        trishCounter[dimension1,dimension2] = 0;
        m_cmds.Add("trishcalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    /// <summary>
    /// Flies the shot over 14 frames: a straight line from start to end plus a sine lift of up to
    /// 60 units toward smaller y, highest at counter 7. After that the shot sits at the end until
    /// its animation finishes, then it is released and true is returned.
    /// </summary>
    private bool cmd_trish_calc(string arg)
    {
        string[] tmp = arg.Split('_');
        int dim1 = int.Parse(tmp[0]);
        int dim2 = int.Parse(tmp[1]);

        var task = m_cmd_task[m_act_cnt];
        int totalframe = 14;
        float frameXval = (trishEndPos[dim1, dim2].x - trishStartPos[dim1, dim2].x) / totalframe;
        float frameYval = (trishEndPos[dim1, dim2].y - trishStartPos[dim1, dim2].y) / totalframe;
        
        Vector2 calc = EffectData.ZERO_VECTOR;
        if (trishCounter[dim1,dim2] <= totalframe)
        {
            trishEffect[dim1, dim2].SetCurFrame(2);
            calc.x = frameXval * trishCounter[dim1, dim2];
            calc.y = frameYval * trishCounter[dim1, dim2];
            // Example: at counter 7 the shot is halfway along the line and 60 units higher, since
            // sin(PI/2) is 1.
            calc.y -= Mathf.Sin(Mathf.PI / totalframe * trishCounter[dim1, dim2]) * 60;
            trishEffect[dim1, dim2].SetPos(trishStartPos[dim1, dim2].x + calc.x, trishStartPos[dim1, dim2].y + calc.y);
        }
        else
        {
            trishEffect[dim1, dim2].SetPos(trishEndPos[dim1,dim2].x, trishEndPos[dim1,dim2].y);

            if (trishEffect[dim1, dim2].IsEnd())
            {
                trishEffect[dim1, dim2].SetVisible(false);
                trishEffect[dim1, dim2].Term();
                // Clearing the slot also stops TrishDraw from updating and drawing it.
                trishEffect[dim1, dim2] = null;
                return true;
            }
        }

        trishCounter[dim1, dim2]++;
        return false;
    }

    /// <summary>
    /// Returns three unit ids for slots 0, 1 and 2, with -1 for an empty slot. One target goes to
    /// slot 1. With two, the one whose y is nearer 270 takes slot 1, and the other takes slot 0 if
    /// its y is smaller, else slot 2. The last branch reads three entries, so it needs at least
    /// three targets.
    /// </summary>
    private int[] TrishTargetArray(List<int> targetList)
    {
        List<int> targetResult = new List<int>();
        var tmpTargetList = targetList;

        if (tmpTargetList.Count == 1)
        {
            targetResult.Add(-1);
            targetResult.Add(tmpTargetList[0]);
            targetResult.Add(-1);

            return targetResult.ToArray();
        }
        else if (tmpTargetList.Count == 2)
        {
            int dis = 0;
            int dis2 = 0;
            int top = -1;
            int mid = -1;
            int btm = -1;

            dis = Math.Abs((int)m_position[tmpTargetList[0]].y - 270);
            dis2 = Math.Abs((int)m_position[tmpTargetList[1]].y - 270);

            // Example: y values 250 and 400 give distances 20 and 130, so the first target takes
            // slot 1 and the second, being lower on screen at 400, takes slot 2, giving [-1,
            // first, second].
            btm = dis < dis2 ? tmpTargetList[0] : tmpTargetList[1];

            if (btm == tmpTargetList[0])
            {
                if (m_position[tmpTargetList[1]].y < m_position[btm].y)
                    top = tmpTargetList[1];
                else
                    mid = tmpTargetList[1];
            }
            else
            {
                if (m_position[tmpTargetList[0]].y < m_position[btm].y)
                    top = tmpTargetList[0];
                else
                    mid = tmpTargetList[0];
            }

            targetResult.Add(top);
            targetResult.Add(btm);
            targetResult.Add(mid);
            return targetResult.ToArray();
        }
        else
        {
            List<TrishTarget> targetList2 = new List<TrishTarget>();
            TrishTarget[] targetArray = new TrishTarget[tmpTargetList.Count];




            for (int i = 0; i < tmpTargetList.Count;i++)
            {
                targetArray[i] = new TrishTarget();
                targetArray[i].pos = m_position[tmpTargetList[i]];
                targetArray[i].id = tmpTargetList[i];
                // py is 270 minus y, so a larger py means a smaller y.
                targetArray[i].py = 270 - (int)targetArray[i].pos.y;
                targetList2.Add(targetArray[i]);
            }

            // Sorting by descending py orders targets by ascending y, and only the first three are
            // kept; y values 100, 300 and 200 give py 170, -30 and 70, so the order is 100, 200,
            // 300.
            targetList2.Sort((a, b) => b.py - a.py);
            targetResult.Add(targetList2[0].id);
            targetResult.Add(targetList2[1].id);
            targetResult.Add(targetList2[2].id);
            return targetResult.ToArray();
        }
    }

    private Vector2 GetTrishScale(int dimension2)
    {

        Vector2 outcome = EffectData.ONE_VECTOR;

        // Columns 0 and 3 get scale 1.0, 2 gets 1.2, 4 gets 0.7 and 5 gets 0.5; any other column,
        // including 1, gets 1.5.
        switch (dimension2)
        {
            case 0:
            case 3:
                outcome = new Vector2(1.0f, 1.0f);
                break;
            case 2:
                outcome = new Vector2(1.2f, 1.2f);
                break;
            case 4:
                outcome = new Vector2(0.7f, 0.7f);
                break;
            case 5:
                outcome = new Vector2(0.5f, 0.5f);
                break;
            default:
                outcome = new Vector2(1.5f, 1.5f);
                break;
        }

        return outcome;
    }

    private void TrishDraw()
    {
        // Every live shot slot is updated and drawn each call; slots that cmd_trish_calc has
        // cleared are skipped.
        for(int i = 0;i < trishEffect.GetLength(0); i++)
        {
            for(int j = 0; j < trishEffect.GetLength(1); j++)
            {
                if (trishEffect[i, j] == null)
                {
                    continue;
                }
                trishEffect[i, j].Update();
                trishEffect[i, j].Draw();
            }
        }
    }
    #endregion

    #region BattleEffect_Mondetarame
    private bool cmd_mondetarame_init(string arg)
    {
        // Only the first field (the target id) is read here, but the same arg goes to
        // cmd_mondetarame_calc, which also needs the wariate and hit frames as fields 1 and 2.
        string[] tmp = arg.Split('_');
        int targetId = int.Parse(tmp[0]);

        var task = m_cmd_task[m_act_cnt];
        var taskLogNum = task._you.IndexOf(targetId);

        bool isParty = targetId < 10;

        multi_sso[targetId] = new SSObject();
        multi_sso[targetId].Load("effect/dmg_068_arrow.ssb", true);
        // One arrow per target is kept in multi_sso[targetId], with a negative x scale for party
        // targets.
        multi_sso[targetId].SetScale(isParty ? -2.25f : 2.25f, 2.25f);
        multi_sso[targetId].SetPriority(5000);
        multi_sso[targetId].SetLoop(false);
        mondCounter[targetId] = 0;

        var me = task._me;

        UnityEngine.Vector2 ftempPos = m_position[me[0]];
        UnityEngine.Vector2 ttempPos = m_position[targetId];

        BattleEffectEvangelion fTarget = new BattleEffectEvangelion();
        fTarget.idx = me[0];
        fTarget.offX = 5;
        fTarget.offY = 50;

        var _motion = task._animationType;
        int _loop = 8;
        // The arrow starts at the attacker's null position, chosen from the animation type with
        // offset (5,50).
        fTarget.nullPosType = GetNullPosType(_motion,BattleEffect.EffectType.SSO, _loop);

        UnityEngine.Vector2 vec;
        vec = GetNullPos(fTarget, false);
        mondStartPos[targetId] = new Vector2(vec.x, vec.y);
        mondEndPos[targetId] = new Vector2(ttempPos.x, ttempPos.y);
        // Party targets have OOTUNAMI_SARAWARE_X subtracted from the end y; monster targets shift
        // the end by their null-B relative position, with its y negated.
        if (targetId < 10)
            mondEndPos[targetId].y -= OOTUNAMI_SARAWARE_X;
        else
        {
            UnityEngine.Vector2 trgtTemp;
            trgtTemp = GetNullRelativePos(targetId, NullPosType.B);
            mondEndPos[targetId] += new UnityEngine.Vector2(trgtTemp.x, -trgtTemp.y);
        }

        // The miss flag is false when the target is not in _you or has no miss entry; track 1
        // plays on a hit and track 0 on a miss.
        var missFlag = (0 <= taskLogNum && taskLogNum < task._miss.Count) ? task._miss[taskLogNum] : false;

        if (!missFlag)
            multi_sso[targetId].PlayBattleEff(1);
        else
            multi_sso[targetId].PlayBattleEff(0);

        multi_sso[targetId].SetPos(mondStartPos[targetId].x, mondStartPos[targetId].y);
        multi_sso[targetId].SetVisible(true);

        m_cmds.Add("mondetaramecalc");
        m_cmds_arg.Add(arg);
        return true;
    }



    /// <summary>
    /// Each call advances the counter and queues sound, shield and damage commands at fixed counts:
    /// at 0 the arrow-moving sound, at 9 the target sound plus a shield command, and at
    /// MON_DETARAME_HIT_FRAME a damage command with the argument "20_0_&lt;id&gt;_back".
    /// </summary>
    private bool cmd_mondetarame_calc(string arg)
    {
        string[] tmp = arg.Split('_');
        int targetId = int.Parse(tmp[0]);
        int wariateFrame = int.Parse(tmp[1]);
        int hitFrame = int.Parse(tmp[2]);

        // The flight spans hitFrame minus wariateFrame frames; the arrow stays at its start for
        // the first wariateFrame calls.
        int totalframe = hitFrame - wariateFrame;
        int dmgCalcFrame = 1;

        var type = GetPlayerTargetType(targetId);


        var task = m_cmd_task[m_act_cnt];
        var tasklogNum = task._you.IndexOf(targetId);
        var nextTask = GetTask();
        var missFlag = (0 <= tasklogNum && tasklogNum < task._miss.Count) ? task._miss[tasklogNum] : false;

        // On a miss each frame moves twice as far for twice as many frames, so the arrow
        // overshoots. Example: wariateFrame 2, hitFrame 12: a hit moves from 0.1 to 1.0 of the
        // path over counts 3 to 12, while a miss moves from 0.2 to 4.0 of it over counts 3 to 22.
        if (missFlag)
        {
            dmgCalcFrame = 2;
        }

        // On a hit the animation is held on frame 2 while in flight and set to frame 8 at the hit
        // count.
        if (!missFlag && 2 <= mondCounter[targetId] && mondCounter[targetId] < MON_DETARAME_HIT_FRAME)
        {
            multi_sso[targetId].SetCurFrame(2);
        }

        if (mondCounter[targetId] == 0)
        {
            m_cmds.Add("panse");
            m_cmds_arg.Add((int)BattleSeInfo.se_no_info.SE_BATTLE_IN_39_ARROW_MOVING + "_me");
        }
        else if (mondCounter[targetId] == 9)
        {
            string work = ((int)tgtpanel_nomatter.tgtpanel_nomatter_set.TGTPANEL_NOMATTER_SET_ARROW_EXPLOSION).ToString();
            work += "_";
            work += targetId.ToString();
            work += "_you";
            m_cmds.Add("tgtse");
            m_cmds_arg.Add(work);
            AddCommand("shield", targetId.ToString());
        }
        else if (mondCounter[targetId] == MON_DETARAME_HIT_FRAME)
        {
            string work = 20.0000f.ToString();
            work += "_0_";
            work += targetId.ToString();
            work += "_back";
            m_cmds.Add("tgtdmg");
            m_cmds_arg.Add(work);
        }

        if (!missFlag && mondCounter[targetId] == MON_DETARAME_HIT_FRAME)
        {
            multi_sso[targetId].SetCurFrame(8);
        }
        // The counter is incremented before the position check, so the first moving call has
        // counter wariateFrame + 1.
        mondCounter[targetId]++;
        float frameXval = (mondEndPos[targetId].x - mondStartPos[targetId].x) / totalframe;
        float frameYval = (mondEndPos[targetId].y - mondStartPos[targetId].y) / totalframe;

        UnityEngine.Vector2 calcpos = new Vector2(0f, 0f);

        if (mondCounter[targetId] <= wariateFrame)
        {
            return false;
        }
        else if (mondCounter[targetId] <= wariateFrame + totalframe * dmgCalcFrame)
        {
            calcpos.x = frameXval * (mondCounter[targetId] - wariateFrame) * dmgCalcFrame;
            calcpos.y = frameYval * (mondCounter[targetId] - wariateFrame) * dmgCalcFrame;
            // The sine lift here is only one unit high, and its phase is not doubled on a miss.
            calcpos.y -= Mathf.Sin(Mathf.PI / totalframe * (mondCounter[targetId] - wariateFrame));
            multi_sso[targetId].SetPos(mondStartPos[targetId].x + calcpos.x, mondStartPos[targetId].y + calcpos.y);
        }
        else
        {
            // Once past the flight window the arrow sits at the end until its animation finishes,
            // and then it is released.
            multi_sso[targetId].SetPos(mondEndPos[targetId].x, mondEndPos[targetId].y);

            if (multi_sso[targetId].IsEnd())
            {
                multi_sso[targetId].SetVisible(false);
                multi_sso[targetId].Term();
                multi_sso[targetId] = null;
                return true;
            }
        }
        return false;
    }
    #endregion

    #region BattleEffect_Taiatarimikata
    private bool cmd_taiatarimikata_init(string arg)
    {
        // Unit 13 is handled by its fixed index: its start and end are stored here, and
        // cmd_taiatarimikata_calc uses them to compute the step for every actor.
        int u_down_id = 13;

        string[] _arg = arg.Split('_');

        var task = m_cmd_task[m_act_cnt];

        // Field 3 equal to "you" shifts every actor's end by the vector from partypos[13] to
        // partypos of the first target; any other value ends each actor at its own partypos.
        if (_arg[3] == "you")
        {
            // Example: the target at (400,300) and unit 13 at (100,250) give (300,50), so an actor
            // whose partypos is (120,200) ends at (420,250).
            taiatariLength = new UnityEngine.Vector2(partypos[task._you[0]].x - partypos[u_down_id].x, partypos[task._you[0]].y - partypos[u_down_id].y);
        }
        else
        {
            taiatariLength = UnityEngine.Vector2.zero;
        }
        for (int i = 0; i < task._me.Count; i++)
        {
            var me = task._me[i];

            if (me == u_down_id)
            {
                taiatariStartPos[u_down_id] = m_position[u_down_id];
                if (_arg[3] == "you")
                {
                    taiatariEndPos[u_down_id] = new Vector2(partypos[u_down_id].x + taiatariLength.x, partypos[u_down_id].y + taiatariLength.y);
                }
                else
                {
                    taiatariEndPos[u_down_id] = new Vector2(partypos[u_down_id].x, partypos[u_down_id].y);
                }
            }
            else
            {
                taiatariStartPos[me] = m_position[me];
                if (_arg[3] == "you")
                {
                    taiatariEndPos[me] = new Vector2(partypos[me].x + taiatariLength.x, partypos[me].y + taiatariLength.y);
                }
                else
                {
                    taiatariEndPos[me] = new Vector2(partypos[me].x, partypos[me].y);
                }
            }
        }

        // One shared counter drives every actor; the calc command is queued with the same arg.
        taiatariCounter = 0;
        m_cmds.Add("taiatarimikatacalc");
        m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// arg fields are loop, ydelta and xdelta; ydelta is added to x and xdelta to y. The per-frame
    /// step comes only from unit 13's start and end, and the same offset is applied to each actor's
    /// own start, so all actors move in parallel by unit 13's path.
    /// </summary>
    private bool cmd_taiatarimikata_calc(string arg)
    {
        var task = GetTask();
        int u_down_id = 13;
        string[] _arg = arg.Split('_');

        int loop = int.Parse(_arg[0]);
        float ydelta = float.Parse(_arg[1]);
        float xdelta = float.Parse(_arg[2]);

        float frameXval = ((taiatariEndPos[u_down_id].x + ydelta) - taiatariStartPos[u_down_id].x) / loop;
        float frameYval = ((taiatariEndPos[u_down_id].y + xdelta) - taiatariStartPos[u_down_id].y) / loop;

        UnityEngine.Vector2 calc = EffectData.ZERO_VECTOR;

        taiatariCounter++;

        // Calls 1 to loop interpolate with a one-unit sine lift, and call loop + 1 snaps each
        // actor to its end plus the deltas and returns true.
        if (taiatariCounter <= loop)
        {
            calc.x = frameXval * taiatariCounter;
            calc.y = frameYval * taiatariCounter;
            calc.y -= Mathf.Sin(Mathf.PI / loop * taiatariCounter);
            for (int i = 0; i < task._me.Count; i++)
            {
                var me = task._me[i];
                if (task._me.Count <= i)
                {
                    break;
                }
                // Any monster actor (index 10 or more) moves only m_position[13], not its own
                // slot.
                if (10 <= me)
                {
                    m_position[u_down_id] = new Vector2(taiatariStartPos[u_down_id].x + calc.x, taiatariStartPos[u_down_id].y + calc.y);
                    continue;
                }
                // Party actors lying on the floor are left where they are.
                if (task._me_helth[i] == (int)BTL_DEFINE.helth.FLOOR)
                {
                    continue;
                }
                m_position[me] = new Vector2(taiatariStartPos[me].x + calc.x, taiatariStartPos[me].y + calc.y);
            }
            return false;
        }

        for (int i = 0; i < task._me.Count; i++)
        {
            var me = task._me[i];
            if (task._me.Count <= i)
            {
                break;
            }
            // The final snap uses the same rules: monsters place unit 13, and floored party actors
            // are skipped.
            if (10 <= me)
            {
                m_position[u_down_id] = new Vector2(taiatariEndPos[u_down_id].x + ydelta, taiatariEndPos[u_down_id].y + xdelta);
                continue;
            }
            if (task._me_helth[i] == (int)BTL_DEFINE.helth.FLOOR)
            {
                continue;
            }
            m_position[me] = new Vector2(taiatariEndPos[me].x + ydelta, taiatariEndPos[me].y + xdelta);
        }
        return true;
    }
#endregion
}
