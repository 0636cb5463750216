/*
 * Builds palettes, positions, sizes and scale factors for battle effects, and sets per-unit shape
 * values in commander mode. Palettes are 16-entry Color32 arrays, and the blend helpers leave
 * entry 0 at its default. Unit indices below 10 are party members; higher indices are enemy slots,
 * reduced modulo 10 to reach m_monsters or BattleWork.monster_list. GetNullPos and GetSize both
 * branch on that split, and GetSize reaches SizeCalc through the monster table path.
 * GetEffectRatio chains GetEffectScaleType, GetUseEffectRatio and a fixed or variable ratio, then
 * clamps the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleLogic;

/// <summary>
/// 戦闘中のエフェクト管理クラス
/// </summary>
public partial class BattleEffect
{
    /// <summary>
    /// 色配列の線形補完
    /// </summary>
    public Color32[] PaletteLerp(Color32[] col1, Color32[] col2, float t)
    {
        // The result always has 16 entries, so col1 and col2 each need at least 16. Entry 0 is
        // skipped and stays default(Color32), all channels zero. Color32.Lerp clamps t to [0,1];
        // with t = 0.5 and red values 100 and 200 the result is 150.
        Color32[] ret = new Color32[16];

        for (int i = 0; i < ret.Length; i++)
        {
            if (i == 0) continue;
            ret[i] = Color32.Lerp(col1[i], col2[i], t);
        }

        return ret;
    }

    // パレットを引数に受け取り、αを変更したパレットを返す
    private Color32[] GetAlphaChangePalette(Color32[] pal, ShadowCloningType type)
    {
        Color32[] newPalette = new Color32[16];
        for (int i = 0; i < newPalette.Length; i++)
        {
            // Every entry is copied first, so the skipped entries 0 and 3 keep the source alpha.
            // Only the other entries get the alpha chosen by type.
            newPalette[i] = new Color32(pal[i].r, pal[i].g, pal[i].b, pal[i].a);
            if (i == 0 || i == 3/*種族カラーパレットの額が影分身だと見えなくなるため変更しない*/) continue;
            switch (type)
            {
                case ShadowCloningType.OwnFollow:
                    newPalette[i].a = 150;
                    break;
                case ShadowCloningType.OwnMovement:
                    newPalette[i].a = 200;
                    break;
                case ShadowCloningType.ObitBola:
                    newPalette[i].a = 127;
                    break;
                case ShadowCloningType.Stealth:
                    // Alpha 0 makes those entries fully transparent, while the default case
                    // restores full opacity at 255.
                    newPalette[i].a = 0;
                    break;
                default:
                    newPalette[i].a = 255;
                    break;
            }
        }

        return newPalette;
    }

    // パレットをバックカラーにして、もう一方のパレットを加算する
    /// <param name="backCol">背景色</param>
    /// <param name="addCol">加算する色</param>
    /// <param name="addRate">加算する色の結果パレットの色に対する加算率</param>
    public Color32[] GetAddBlendPalette(Color32[] backCol, Color32[] addCol, float addRate = 0.5f)
    {
        // As in PaletteLerp, entry 0 is never written and stays all zero, alpha included.
        Color32[] ret = new Color32[16];

        for (int i = 0; i < ret.Length; i++)
        {
            if (i == 0) continue;
            Color32 bc = backCol[i];
            Color32 ac = addCol[i];

            // The factor 0xff * addRate / 0xff reduces to addRate, so each channel is bc + (ac -
            // bc) * addRate, an interpolation rather than a sum. With bc.r 100, ac.r 200 and
            // addRate 0.5 the result is 150; with bc.r 200 and ac.r 100 it is also 150.
            ret[i].r = (byte)(bc.r + (ac.r - bc.r) * (0xff * addRate / 0xff));
            if (0xff < ret[i].r) { ret[i].r = 0xff; }

            ret[i].g = (byte)(bc.g + (ac.g - bc.g) * (0xff * addRate / 0xff));
            if (0xff < ret[i].g) { ret[i].g = 0xff; }

            ret[i].b = (byte)(bc.b + (ac.b - bc.b) * (0xff * addRate / 0xff));
            if (0xff < ret[i].b) { ret[i].b = 0xff; }

            // Alpha comes from the back palette unchanged, so the added palette's alpha has no
            // effect.
            ret[i].a = bc.a;
        }

        return ret;
    }

    // 状態異常のパレットを取得する
    private Color32[] GetOnStatePalette(int unitIdx, bool useListMe)
    {
        // The current task supplies parallel lists per side, and useListMe picks the _me set or
        // the _you set. The position of unitIdx in the index list is then used to read the
        // matching poison flag and status kind.
        BattleAction act = GetTask();

        Color32[] ret = new Color32[16];

        BattleEffectBadStatusCreate create = new BattleEffectBadStatusCreate();

        List<int> idx = useListMe ? act._me : act._you;
        List<bool> poi = useListMe ? act._me_bad_status_poison : act._you_bad_status_poison;
        List<kind_id_bad_status_0> kind = useListMe ? act._me_bad_status_act : act._you_bad_status_act;
        // If unitIdx is not in the chosen list, IndexOf gives -1 and the later list indexing
        // throws ArgumentOutOfRangeException.
        int eff = idx.IndexOf(unitIdx);

        // The original palette is the base for both status palettes and the fallback when neither
        // status applies.
        Color32[] origCol = GetOriginalPalette(unitIdx);

        // 毒
        if (poi[eff] && kind[eff] != kind_id_bad_status_0.STONE)
        {
            // The poison branch excludes STONE, so a unit that is both poisoned and petrified gets
            // the petrification palette.
            ret = create.CreatePalette(origCol, dokuPalette, BadStatusInfo.Doku);
        }
        // 石化
        else if (kind[eff] == kind_id_bad_status_0.STONE)
        {
            ret = create.CreatePalette(origCol, sekikaPalette, BadStatusInfo.Sekika);
        }
        else
        {
            // The array from GetOriginalPalette is returned as is, without a copy made here.
            ret = origCol;
        }

        return ret;
    }

    // エフェクトの生成
    // コマンドに記載されているエフェクトを生成する
    private void CreateEffect(EffectType type, int dataNum)
    {
        // Only the three listed effect types load anything; any other type does nothing.
        switch (type)
        {
            case EffectType.SSO:
                CreateEffectSSO(dataNum);
                break;
            case EffectType.EQUAL_MAGNI:
                CreateEffectEqualMagni(dataNum);
                break;
            case EffectType.MONS_EFF:
                CreateEffectMonsEff(dataNum);
                break;
        }
    }
    private void CreateEffectSSO(int dataNum)
    {
        SSObject[] tmp = EffectData.m_sso_eff;

        // Objects are loaded lazily into the shared cache. Once a slot is filled, later calls
        // return without touching it, so priority and scale are applied only on first load.
        // dataNum indexes both the cache and the name table.
        if (tmp[dataNum] == null)
        {
            tmp[dataNum] = new SSObject();
            string ssName = EffectData.sso_tbl[dataNum];
            tmp[dataNum].Load("effect/" + ssName + ".ssb", true);
            // SSO effects take a per-entry priority from sso_pri_tbl and a 2.25 scale. The other
            // two kinds use a fixed priority of 5000 and scale 1.
            int pri = EffectData.sso_pri_tbl[dataNum];
            tmp[dataNum].SetPriority(pri);
            tmp[dataNum].SetScale(2.25f, 2.25f);
        }
    }
    private void CreateEffectEqualMagni(int dataNum)
    {
        SSObject[] tmp = EffectData.equal_magni_sso;

        if (tmp[dataNum] == null)
        {
            tmp[dataNum] = new SSObject();
            string ssName = EffectData.equal_magni_sso_tbl[dataNum];
            tmp[dataNum].Load("effect/" + ssName + ".ssb", true);

            tmp[dataNum].SetPriority(5000);
            tmp[dataNum].SetScale(1f, 1f);
        }
    }
    private void CreateEffectMonsEff(int dataNum)
    {
        SSObject[] tmp = EffectData.mons_eff;

        if (tmp[dataNum] == null)
        {
            tmp[dataNum] = new SSObject();
            string ssName = EffectData.mons_eff_tbl[dataNum];
            tmp[dataNum].Load("effect/" + ssName + ".ssb", true);

            tmp[dataNum].SetPriority(5000);
            tmp[dataNum].SetScale(1f, 1f);
        }
    }

    // 指定のエフェクトの座標を取得する
    /// <summary>
    /// 指定のエフェクトの座標を取得する
    /// </summary>
    public Vector2 GetEffectPosition(int idx, EffectType type = EffectType.NONE)
    {
        // Returns the stored current position for idx straight from m_position.
        return m_position[idx];
    }

    /// <summary>
    /// nullPositionタイプから座標の取得を行う
    /// </summary>
    /// <param name="useOffset">横ずれ値を加算するかどうか</param>
    /// <param name="opt">オプション。　0ビット目：ボスが味方の場合、もともと足元中央で返しているのを頭上中央に変更する</param>
    public Vector2 GetNullPos(BattleEffectEvangelion bee, bool useOffset = true, int opt = 0)
    {
        int idx = bee.idx;
        Vector2 pos = EffectData.ZERO_VECTOR;

        // An index of -1 means no target, and the caller gets EffectData.ZERO_VECTOR.
        if (idx == -1) return pos;	// 該当者なしの場合

        // NullOrgの座標
        if (bee.isReturnOriginalPos)
            pos = new Vector2(partypos[idx].x, partypos[idx].y);
        else
            pos = new Vector2(m_position[idx].x, m_position[idx].y);

        // 味方の場合
        if (idx < 10 || (BattleWork.nahato_zyi_ga_battle_flag && idx >= SP_DART_ARROW_MAX && idx != 13)
            || (BattleWork.nezumi_none_nekoirazu_event_flag && idx < 18) || (BattleWork.nezumi_has_nekoirazu_event_flag && idx < 18))
        {
            // idx below 10 always takes this branch. The event flags extend it to other indices,
            // except 13 under nahato_zyi_ga_battle_flag. offX is added to x while offY is
            // subtracted from y.
            if (useOffset) {
                return new Vector2(pos.x + bee.offX, pos.y - bee.offY);
            }
            else
            {
                // 味方を頭上に持ってくる
                if ((opt & 1) != 0x00 && idx < 10)
                {
                    // Only when bit 0 of opt is set, useOffset is false and idx is below 10.
                    // GetSize returns the character's half height, which is negated, so y drops by
                    // that amount; a half height of 32 turns y 300 into 268.
                    int offsetY = -this.GetSize(idx, SizeSpecification.HALF_HEIGHT);
                    return new Vector2(pos.x, pos.y + offsetY);
                }

                return new Vector2(pos.x, pos.y);
            }
        }

        // 敵の場合
        int eIdx = idx % 10;// 敵番号（味方：0-9、敵：10-19、連鎖：20-29）
        // Enemy slots share m_monsters by idx % 10, so indices 13 and 23 read the same monster's
        // null points.
        Monster eMonster = m_monsters[eIdx];

        switch (bee.nullPosType)
        {
            case NullPosType.A:
                if (useOffset)
                {
                    // Null point offsets are scaled by 2.25 on x and 1.95 on y, and the y offset
                    // is subtracted. With pos (400,300), null point (10,20), offX 5 and offY 4 the
                    // result is (427.5, 257).
                    return new Vector2(
                        pos.x + eMonster.m_null_a.m_pos.x * 2.25f + bee.offX,
                        pos.y - eMonster.m_null_a.m_pos.y * 1.95f - bee.offY);
                }
                return new Vector2(
                    pos.x + eMonster.m_null_a.m_pos.x * 2.25f,
                    pos.y - eMonster.m_null_a.m_pos.y * 1.95f);
            case NullPosType.B:
                if (useOffset)
                {
                    return new Vector2(
                        pos.x + eMonster.m_null_b.m_pos.x * 2.25f + bee.offX,
                        pos.y - eMonster.m_null_b.m_pos.y * 1.95f - bee.offY);
                }
                return new Vector2(
                    pos.x + eMonster.m_null_b.m_pos.x * 2.25f,
                    pos.y - eMonster.m_null_b.m_pos.y * 1.95f);
            case NullPosType.C:
                if (useOffset)
                {
                    return new Vector2(
                        pos.x + eMonster.m_null_c.m_pos.x * 2.25f + bee.offX,
                        pos.y - eMonster.m_null_c.m_pos.y * 1.95f - bee.offY);
                }
                return new Vector2(
                    pos.x + eMonster.m_null_c.m_pos.x * 2.25f,
                    pos.y - eMonster.m_null_c.m_pos.y * 1.95f);
            case NullPosType.D:
                if (useOffset)
                {
                    return new Vector2(
                        pos.x + eMonster.m_null_d.m_pos.x * 2.25f + bee.offX,
                        pos.y - eMonster.m_null_d.m_pos.y * 1.95f - bee.offY);
                }
                return new Vector2(
                    pos.x + eMonster.m_null_d.m_pos.x * 2.25f,
                    pos.y - eMonster.m_null_d.m_pos.y * 1.95f);
            case NullPosType.E:
                if (useOffset)
                {
                    return new Vector2(
                        pos.x + eMonster.m_null_e.m_pos.x * 2.25f + bee.offX,
                        pos.y - eMonster.m_null_e.m_pos.y * 1.95f - bee.offY);
                }
                return new Vector2(
                    pos.x + eMonster.m_null_e.m_pos.x * 2.25f,
                    pos.y - eMonster.m_null_e.m_pos.y * 1.95f);
            // NONE and any unlisted type return the base position without null point or bee
            // offsets.
            default:
                return new Vector2(pos.x, pos.y);
        }
    }

    /// <summary>
    /// nullPositionタイプを取得する
    /// </summary>
    public BattleEffect.NullPosType GetNullPosType(int animationType, EffectType effType, int dataNum)
    {
        // Within each effect type the lists are checked in a fixed order (A, then C, then E where
        // present), and the first match wins; no match gives B. A player skill with MONS_EFF
        // breaks out and yields NONE. A form skill ignores effType entirely.
        switch ((BattleAction.AnimType)animationType)
        {
            // プレイヤースキル
            case BattleAction.AnimType.PLAYER_SKILL:
                switch (effType)
                {
                    case EffectType.SSO:
                        return NullPosType.B;
                    case EffectType.EQUAL_MAGNI:
                        if (EffectData.psEqualMagniNullADataNum.Contains(dataNum)) return NullPosType.A;
                        else if (EffectData.psEqualMagniNullCDataNum.Contains(dataNum)) return NullPosType.C;
                        else return NullPosType.B;
                }
                break;
            // 敵スキル
            case BattleAction.AnimType.ENEMY_SKILL:
                switch (effType)
                {
                    case EffectType.SSO:
                        if (EffectData.esSsoNullADataNum.Contains(dataNum)) return NullPosType.A;
                        else if (EffectData.esSsoNullCDataNum.Contains(dataNum)) return NullPosType.C;
                        else if (EffectData.esSsoNullEDataNum.Contains(dataNum)) return NullPosType.E;
                        else return NullPosType.B;
                    case EffectType.EQUAL_MAGNI:
                        if (EffectData.esEqualMagniNullADataNum.Contains(dataNum)) return NullPosType.A;
                        else if (EffectData.esEqualMagniNullCDataNum.Contains(dataNum)) return NullPosType.C;
                        else return NullPosType.B;
                    case EffectType.MONS_EFF:
                        if (EffectData.esMonsEffNullADataNum.Contains(dataNum)) return NullPosType.A;
                        else if (EffectData.esMonsEffNullCDataNum.Contains(dataNum)) return NullPosType.C;
                        else return NullPosType.B;
                }
                break;
            // フォームスキル
            case BattleAction.AnimType.FORM_SKILL:
                if (EffectData.fsEqualMagniNullCDataNum.Contains(dataNum)) return NullPosType.C;
                else return NullPosType.B;
        }

        return NullPosType.NONE;
    }

    public NullPosType GetNullPosType(string s)
    {
        // Matching is case-insensitive through ToLower, and only a, b and c are recognised, so "D"
        // or "e" give NONE. A null string throws NullReferenceException at ToLower.
        switch (s.ToLower())
        {
            case "a":
                return NullPosType.A;
            case "b":
                return NullPosType.B;
            case "c":
                return NullPosType.C;
            default:
                return NullPosType.NONE;
        }
    }

    private int GetMonsterSize(int formationIdx, SizeSpecification ss)
    {
        // Party members have no monster size here. The event-flag cases below go through
        // GetSpecialMonsterSize before the table lookup.
        if (formationIdx < 10) return 0;
        if (BattleWork.nahato_zyi_ga_battle_flag && formationIdx == 13) return GetSpecialMonsterSize(formationIdx, ss);
        if (BattleWork.nahato_zyi_ga_battle_flag && formationIdx == 10) return GetSpecialMonsterSize(formationIdx, ss);
        if (BattleWork.nezumi_event_flag && formationIdx == 18) return GetSpecialMonsterSize(formationIdx, ss);

        int eIdx = formationIdx % 10;// 敵番号（味方：0-9、敵：10-19、連鎖：20-29）
        // The slot's monster id indexes BattleWork.monsterSize, and SizeCalc then scales and
        // truncates that raw size.
        int monsterIdx = BattleWork.monster_list[eIdx]._id;
        Vector2 size = BattleWork.monsterSize[monsterIdx];

        return this.SizeCalc(size, ss);
    }
    private int GetMonsterSize2(int monsterId, SizeSpecification ss)
    {
        // The size is read by monster id directly instead of by formation slot. The guard returns
        // 0 only when monsterId is greater than the table length.
        if (BattleWork.monsterSize.Length < monsterId) return 0;
        Vector2 size = BattleWork.monsterSize[monsterId];

        return this.SizeCalc(size, ss);
    }

    public int GetSpecialMonsterSize(int formationIdx, SizeSpecification ss)
    {
        // Returns 0 unless at least one of the two event flags is set.
        if (!BattleWork.nezumi_event_flag && !BattleWork.nahato_zyi_ga_battle_flag) return 0;

        BattleUnit[] unit = GameCore.m_battle._unit_enemys;
        // 敵番号（味方：0-9、敵：10-19、連鎖：20-29）
        int eIdx = formationIdx % 10;
        Vector2 size = Vector2.zero;

        // Only the two listed enemy ids have built-in sizes. Any other id leaves size at zero, and
        // the check below returns 0.
        if (unit[eIdx]._player_or_enemy_id == 257) size = new Vector2(188, 166);
        if (unit[eIdx]._player_or_enemy_id == 281) size = new Vector2(136, 72);

        if (size == Vector2.zero) return 0;

        return this.SizeCalc(size, ss);
    }

    /// <summary>
    /// Each case scales the raw size by Monster.SCALE_X or SCALE_Y, then truncates to int; halves
    /// are taken before truncation. With size.x 75 and a scale of 1.5, WIDTH is 112 and HALF_WIDTH
    /// is 56 (56.25 truncated). An unlisted specification returns 0.
    /// </summary>
    public int SizeCalc(Vector2 size, SizeSpecification ss)
    {
        switch (ss)
        {
            case SizeSpecification.WIDTH:
                return (int)(size.x * Monster.SCALE_X);
            case SizeSpecification.HEIGHT:
                return (int)(size.y * Monster.SCALE_Y);
            case SizeSpecification.HALF_WIDTH:
                return (int)(size.x * Monster.SCALE_X / 2f);
            case SizeSpecification.HALF_HEIGHT:
                return (int)(size.y * Monster.SCALE_Y / 2f);
        }

        return 0;
    }

    public int GetCharacterSize(int idx, SizeSpecification ss)
    {
        // Indices 10 and above return 0. Party members use a fixed 24 by 32 base scaled by
        // Character.SCALE_X and SCALE_Y, so every party member gets the same size.
        if (10 <= idx) return 0;

        switch (ss)
        {
            case SizeSpecification.WIDTH:
                return (int)(24 * Character.SCALE_X);
            case SizeSpecification.HEIGHT:
                return (int)(32 * Character.SCALE_Y);
            case SizeSpecification.HALF_WIDTH:
                return (int)(24 * Character.SCALE_X / 2f);
            case SizeSpecification.HALF_HEIGHT:
                return (int)(32 * Character.SCALE_Y / 2f);
        }

        return 0;
    }

    public int GetSize(int unitIdx, SizeSpecification ss, SizeOption opt = SizeOption.NONE)
    {
        int ret = 0;
        // Party members use the fixed character size. Enemies use the live m_rect when the RECT
        // flag is set, and the size table otherwise.
        if (unitIdx < 10)
        {
            ret = GetCharacterSize(unitIdx, ss);
        }
        else
        {
            // 敵モンスターのサイズを矩形情報から取る
            if ((opt & SizeOption.RECT) != 0x00)
            {
                int idx = unitIdx % 10;
                Rect rect = m_monsters[idx].m_rect;

                switch (ss)
                {
                    case SizeSpecification.WIDTH:
                        ret = (int)rect.width;
                        break;
                    case SizeSpecification.HEIGHT:
                        ret = (int)rect.height;
                        break;
                    case SizeSpecification.HALF_WIDTH:
                        // The width is truncated before the integer halving, so a width of 101.7
                        // becomes 101 and then 50.
                        ret = (int)rect.width / 2;
                        break;
                    case SizeSpecification.HALF_HEIGHT:
                        ret = (int)rect.height / 2;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                ret = GetMonsterSize(unitIdx, ss);
            }
        }

        return ret;
    }

    public Vector2 GetSizeWithKey(int youIdx, string key)
    {
        Vector2 size = Vector2.zero;

        // Each key sets only one axis and leaves the other at 0. An m prefix negates the value, so
        // "mhw" puts minus half the width in x.
        if (youIdx == -1) return size;

        switch (key)
        {
            case "w":
                size.x = this.GetSize(youIdx, SizeSpecification.WIDTH);
                break;
            case "h":
                size.y = this.GetSize(youIdx, SizeSpecification.HEIGHT);
                break;
            case "hw":
                size.x = this.GetSize(youIdx, SizeSpecification.HALF_WIDTH);
                break;
            case "hh":
                size.y = this.GetSize(youIdx, SizeSpecification.HALF_HEIGHT);
                break;
            case "mw":
                size.x = -this.GetSize(youIdx, SizeSpecification.WIDTH);
                break;
            case "mh":
                size.y = -this.GetSize(youIdx, SizeSpecification.HEIGHT);
                break;
            case "mhw":
                size.x = -this.GetSize(youIdx, SizeSpecification.HALF_WIDTH);
                break;
            case "mhh":
                size.y = -this.GetSize(youIdx, SizeSpecification.HALF_HEIGHT);
                break;
            default:
                // Any other key is read as an axis letter followed by a number, so "x-12.5" gives
                // (-12.5, 0). An empty key makes Substring throw ArgumentOutOfRangeException, and
                // float.Parse throws FormatException on text it cannot read in the current
                // culture. Other leading letters give a zero vector.
                string xy1 = key.Substring(0, 1);
                if (xy1 == "x")
                {
                    string xy2 = key.Substring(1);
                    size.x = float.Parse(xy2);
                }
                if (xy1 == "y")
                {
                    string xy2 = key.Substring(1);
                    size.y = float.Parse(xy2);
                }
                break;
        }

        return size;
    }
    private int GetFlipWithKey(string key)
    {
        // Recognised keys map to 1, 2 and 4; anything else, including unknown spellings, gives 0.
        switch (key)
        {
            case "ver":
                return 1;
            case "hor":
                return 2;
            case "dia":
                return 4;
            default:
                return 0;
        }
    }
    private List<string> GetAnalysisEffectCommand(string[,] command, int idx)
    {
        List<string> ret = new List<string>();

        // GetLength(1) is the column count, so the whole row idx is copied in column order,
        // including null or empty cells.
        for (int i = 0; i < command.GetLength(1); i++) {
            ret.Add(command[idx, i]);
        }

        return ret;
    }
    private int GetEndIdxCommand(List<string> analCommand)
    {
        // Returns -1 when the row has no "end" cell, otherwise the index of the first one.
        if (!analCommand.Contains("end")) return -1;

        return analCommand.IndexOf("end");
    }

    private static Monster.ColorAnim GetHoseiColorAnim(string key)
    {
        // Matching is exact and case-sensitive, and any unknown key maps to ColorAnim.NONE.
        switch (key)
        {
            case "ash":
                return Monster.ColorAnim.ASH;
            case "ash2":
                return Monster.ColorAnim.ASH2;
            case "bla":
                return Monster.ColorAnim.BLACK;
            case "bla2":
                return Monster.ColorAnim.BLACK2;
            case "blue":
                return Monster.ColorAnim.BLUE;
            case "blue2":
                return Monster.ColorAnim.BLUE2;
            case "death":
                return Monster.ColorAnim.DEATH;
            case "deacho":
                return Monster.ColorAnim.DEATH_CHOUTEN;
            case "whi":
                return Monster.ColorAnim.GNERAL_WHITE;
            case "whi2":
                return Monster.ColorAnim.GENERAL_WHITE2;
            case "gre":
                return Monster.ColorAnim.GREEN;
            case "gre2":
                return Monster.ColorAnim.GREEN2;
            case "pink":
                return Monster.ColorAnim.PINK;
            case "pur":
                return Monster.ColorAnim.PURPLE;
            case "pur2":
                return Monster.ColorAnim.PURPLE2;
            case "red":
                return Monster.ColorAnim.RED;
            case "red2":
                return Monster.ColorAnim.RED2;
            case "yel":
                return Monster.ColorAnim.YELLOW;
            case "yel2":
                return Monster.ColorAnim.YELLOW2;
            case "kage":
                return Monster.ColorAnim.KAGENUI;
            case "poi":
                return Monster.ColorAnim.POISONA;
            case "poi2":
                return Monster.ColorAnim.POISONA2;
            default:
                return Monster.ColorAnim.NONE;
        }
    }

    private string GetSeFilePath(int no)
    {
        // D3 pads to at least three digits, so 7 gives "B_007.sab" and 1234 gives "B_1234.sab".
        return CSoundData.SEDirectory + "B_" + no.ToString("D3") + ".sab";
    }

    /// <summary>
    /// コマンダーモードの陣形選択時の自身のbattleEffect.m_shapeの状態を
    /// 適切な状態に切り替える。
    /// </summary>
    public void SetShapeCommanderMode()
    {
        // Tactics come from _cm when it returns non-null, otherwise from _sarah_cmd. The loop runs
        // over m_shape.Length and indexes unit with the same i, so _unit_all needs at least that
        // many entries.
        BattleLogic.BattleUnit[] unit = GameCore.m_battle._unit_all;
        BattleCommanderTactics t = GameCore.m_battle._cm.GetCommanderTactics() != null ?
                            GameCore.m_battle._cm.GetCommanderTactics() : GameCore.m_battle._sarah_cmd.GetCommanderTactics();

        for (int i = 0; i < m_shape.Length; i++) {
            if (!unit[i].can_act()) continue;
            // Shapes change only when the tactic number is 1; for any other number the loop leaves
            // m_shape untouched.
            if (t._number == 1) {
                m_shape[i] = 8;
            }
        }
    }

    /// <summary>
    /// コマンダーモードの陣形選択時の指定のキャラクターのbattleEffect.m_shape[unitIdx]の
    /// 状態を適切な状態に切り替える
    /// </summary>
    public void SetShapeCommanderMode(int idx, int shapeNo)
    {
        BattleLogic.BattleUnit[] unit = GameCore.m_battle._unit_all;        

        // 戦闘不能時は飛ばす
        if (!unit[idx].can_act()) return;

        // The checks run in priority order: helth 2, then helth 1, then the damage-half
        // correction, and only then the requested shapeNo. The damage-half case applies when the
        // always flag is set, or when the before-act flag is set while form_hosei_active is true.
        if (unit[idx].helth == 2)
        {
            m_shape[idx] = 0x1b;
        }
        else if (unit[idx].helth == 1)
        {
            m_shape[idx] = 0x1a;
        }
        // 陣列補正の結果、与ダメージ半分になった場合
        else if (unit[idx]._formation._correction._always_damage_half_flag
            || (unit[idx]._formation._correction._before_act_damage_half_flag && BattleWork.form_hosei_active)) {
            m_shape[idx] = 8;
        }
        else
        {
            m_shape[idx] = shapeNo;
        }
    }

    /// <summary>
    /// コマンダーモードでスキル発動時の生存者のbattleEffect.m_shapeの状態を
    /// 適切な状態に切り替える。
    /// </summary>
    public void SetShapeSarahCommander(List<int> actors, int formationSkillId)
    {
        BattleLogic.BattleUnit[] unit = GameCore.m_battle._unit_all;

        for (int i = 0; i < actors.Count; i++) {
            int aIdx = actors[i];
            // 戦闘不能時は飛ばす
            if (!unit[aIdx].can_act()) continue;

            // Units with helth 2 keep whatever shape they already have.
            if (unit[aIdx].helth == 2) {
                continue;
            }

            // Logs the skill id once for each actor that reaches this point.
            Debug.Log(formationSkillId);
            // Ids below 0x30 or above AKUU_FRAME get 0x19; ids from 0x30 up to AKUU_FRAME
            // inclusive get 0x14. The damage-half check below can then override this with 8.
            m_shape[aIdx] = formationSkillId < 0x30 || AKUU_FRAME < formationSkillId ? 0x19 : 0x14;
            // 陣列補正の結果、与ダメージ半分になった場合
            if (unit[aIdx]._formation._correction._always_damage_half_flag
                || (unit[aIdx]._formation._correction._before_act_damage_half_flag && BattleWork.form_hosei_active)) {
                m_shape[aIdx] = 8;
            }
        }
    }

    /// <summary>
    /// コマンダーモードでスキル発動時の生存者のbattleEffect.m_shapeの状態を
    /// 適切な状態に戻す。
    /// </summary>
    public void ResetShapeSarahCommander(List<int> actors)
    {
        BattleLogic.BattleUnit[] unit = GameCore.m_battle._unit_all;

        if (actors.Count <= 0) return;

        for (int i = 0; i < actors.Count; i++) {
            int aIdx = actors[i];
            // 戦闘不能時は飛ばす
            if (!unit[aIdx].can_act()) continue;

            // Unlike the set method, helth 2 is not skipped here, so those units fall into the
            // else branch.
            if (unit[aIdx].helth == 1) {
                m_shape[aIdx] = 0x1a;
            }
            else {
                // An existing 8 is kept; any other shape becomes 6. The damage-half check can then
                // force 8 even where the shape was not 8.
                m_shape[aIdx] = m_shape[aIdx] == 8 ? 8 : 6;
                // 陣列補正の結果、与ダメージ半分になった場合
                if (unit[aIdx]._formation._correction._always_damage_half_flag
                    || (unit[aIdx]._formation._correction._before_act_damage_half_flag && BattleWork.form_hosei_active)) {
                    m_shape[aIdx] = 8;
                }
            }
        }
    }

    /// <summary>
    /// 再生するエフェクトでエフェクトを切り替える。
    /// 主に2段技のエフェクト切り替え時に使用。
    /// </summary>
    public int GetPlayEffectNum()
    {
        // Reads the action at the current command counter. Only the first entry of _use_spell is
        // used, as the weapon type id. The result is 0 when that list is empty or the skill is in
        // none of the weapon tables.
        BattleAction task = m_cmd_task[m_act_cnt];
        int skillId = task._skill_id;
        List<int> useEvangelionIDx = task._use_spell;

        if (0 < useEvangelionIDx.Count)
        {
            switch (GetDispChangeWeaponWazaType(skillId))
            {
                case EffectWazaType.NONE:
                    break;
                case EffectWazaType.KEN_WAZA:
                    return GetDispKenAnimNo(useEvangelionIDx[0]);
                case EffectWazaType.DAIKEN_WAZA:
                    return GetDispDaikenAnimNo(useEvangelionIDx[0]);
                case EffectWazaType.YARI_WAZA:
                    return GetDispYariAnimNo(useEvangelionIDx[0]);
            }
        }
        return 0;
    }

    /// <summary>
    /// 武器種類の切り替え技の種類を取得する
    /// </summary>
    /// <param name="skillId">スキルID</param>
    public EffectWazaType GetDispChangeWeaponWazaType(int skillId)
    {
        //モンスター日本語リソースと日本語戦闘ロジックとテーブル上の数値が不一致な判定のうち1件対応両方値＋１で対応
        int id = skillId + 1;

        // The skill id is shifted by one before lookup. The tables are checked in the order ken,
        // daiken, yari, and the first table containing the id decides the type.
        if (EffectData.kenwazaTable.Contains(id))
            return EffectWazaType.KEN_WAZA;
        if (EffectData.daikenwazaTable.Contains(id))
            return EffectWazaType.DAIKEN_WAZA;
        if (EffectData.yariwazaTable.Contains(id))
            return EffectWazaType.YARI_WAZA;

        return EffectWazaType.NONE;
    }

    /// <summary>
    /// ケン技のアニメの番号を取得する
    /// </summary>
    /// <param name="weaponTypeId">武器の種類id</param>
    public int GetDispKenAnimNo(int weaponTypeId)
    {
        // Unlisted weapon ids return 0, the same as ids 1 and 8.
        switch (weaponTypeId)
        {
            case 1: // 蛮用刀
            case 8: // キメラソード
                return 0;

            case 2: // 氷結剣
                return 1;

            case 4: // 炎士剣
                return 2;

            case 18://鈴虫しゃ
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// 大剣技のアニメの番号を取得する
    /// </summary>
    /// <param name="weaponTypeId">武器の種類id</param>
    public int GetDispDaikenAnimNo(int weaponTypeId)
    {
        // Unlisted weapon ids return 0, the same as id 16.
        switch (weaponTypeId)
        {
            case 16://大剣
                return 0;

            case 17:// 極大剣
                return 1;

            case 23://鈴虫だいけ
                return 2;
        }
        return 0;
    }

    /// <summary>
    /// 槍技のアニメの番号を取得する
    /// </summary>
    /// <param name="weaponTypeId">武器の種類id</param>
    public int GetDispYariAnimNo(int weaponTypeId)
    {
        // Unlisted weapon ids return 0, the same as id 20.
        switch (weaponTypeId)
        {
            case 20://槍
                return 0;

            case 21://聖槍
                return 1;

            case 19://鈴虫りぼー
                return 2;

        }
        return 0;
    }

    /// <summary>
    /// SSObject配列tmpの中で、参照中のオブジェクト以外を探す
    /// </summary>
    public int GetIndexOfEmpty(SSObject[] tmp)
    {
        // All is true for an empty array and for one with no null slot, and both cases return 0.
        // Otherwise the index of the first null slot is returned, so 0 also means slot 0 is free.
        if (tmp.All(a =>
        {
            return !(a == null);
        })) return 0;

        for (int i = 0; i < tmp.Length; i++)
        {
            if (tmp[i] == null) return i;
        }

        return 0;
    }


    // ベクトルを求める
    private Vector2 GetUnitVector(Vector2 endPos, Vector2 startPos)
    {
        // Divides the offset by its length to get a unit direction; from (0,0) to (3,4) the
        // distance is 5 and the result is (0.6, 0.8). When both points are equal the distance is 0
        // and the float divisions yield NaN components.
        float distance = Vector2.Distance(endPos, startPos);
        Vector2 dist = (endPos - startPos);

        float normX = dist.x / distance;
        float normY = dist.y / distance;

        return new Vector2(normX, normY);
    }

    /// <summary>
    /// エフェクトの大きさ変更を行う
    /// </summary>
    public float GetEffectRatio(int formationIdx, int skillId, int animType)
    {
        // 考査基準：大きさの基準となるモンスター「ドビー」
        float ratio = 1f;
        // A scale type of NONE, from an unknown animType, takes the else branch and is treated as
        // fixed.
        EffectScaleType effType = GetEffectScaleType(skillId, animType);
        // Party members get EffectRatio.NONE, which the variable path maps to its default of 1.
        EffectRatio rt = GetUseEffectRatio(formationIdx);
        if (effType == EffectScaleType.VARIABLE)
        {
            // isIncludesUnder1 is false here, so monsters narrower than the reference return 1
            // instead of a ratio below 1.
            ratio = GetEffectRatioVariable(formationIdx, rt, false);
        }
        else // EffectScaleType.FIXED
        {
            ratio = GetEffectRatioFixed(formationIdx);
        }

        // Clamping means effects are never shrunk below 1 or enlarged past 2.5, whatever the fixed
        // constant or variable ratio is.
        return Mathf.Clamp(ratio, 1f, 2.5f);
    }

    /// <summary>
    /// 固定拡大率を取得する
    /// </summary>
    public float GetEffectRatioFixed(int formationIdx)
    {
        // Party members always get 1.
        if (formationIdx < 10) return 1f;

        int eIdx = formationIdx % 10;// 敵番号（味方：0-9、敵：10-19、連鎖：20-29）
        int monsterIdx = BattleWork.monster_list[eIdx]._id;
        Vector2 size = BattleWork.monsterSize[monsterIdx];  // 使用者
        Vector2 dobi = BattleWork.monsterSize[MONSTER_ID_DOBI];    // ドビー（基準）
        Vector2 hakai = BattleWork.monsterSize[MONSTER_ID_HAKAISURUMONO];    // 破壊するもの

        // The threshold is one third of the two reference areas combined. With areas 2000 and
        // 40000 it is 14000: a user area of 10000 gives 1, 22500 gives 1.15, and 40000 exceeds
        // 28000 and gets the constant.
        float dobiArea = dobi.y * dobi.x;
        float hakaiArea = hakai.y * hakai.x;
        float syoArea = (hakaiArea + dobiArea) / 3;
        float userArea = size.y * size.x;

        if (syoArea * 2 < userArea)
        {
            return BUNSHINKEN_KAITEN_WIDTH_TYOUSEI;
        }
        else if (syoArea < userArea && userArea <= syoArea * 2)
        {
            return 1.15f;
        }

        return 1f;
    }

    /// <summary>
    /// 可変拡大率を取得する
    /// ※12.22 固定サイズの画像と「モンスターの横幅 / ドビーの横幅」の値と比較する
    /// </summary>
    public float GetEffectRatioVariable(int formationIdx, EffectRatio er, bool isIncludesUnder1 = true)
    {
        float ratio = 1f;

        // Party members always get 1.
        if (formationIdx < 10) return ratio;

        int eIdx = formationIdx % 10;   // 敵番号（味方：0-9、敵：10-19、連鎖：20-29）
        int monsterIdx = BattleWork.monster_list[eIdx]._id;
        Vector2 size = Vector2.zero;

        switch (er)
        {
            case EffectRatio.WIDTH:
                // ドビーのサイズを取得し、比較する
                float dobiWidth = this.GetMonsterSize2(MONSTER_ID_DOBI, SizeSpecification.WIDTH);
                size = BattleWork.monsterSize[monsterIdx] * Monster.SCALE_X;

                // サイズ比較が１以下ならスルー
                if (!isIncludesUnder1 && size.x < dobiWidth) return ratio;

                return size.x / dobiWidth;
            case EffectRatio.HEIGHT:
                // ドビーのサイズを取得し、比較する
                float dobiHeight = this.GetMonsterSize2(MONSTER_ID_DOBI, SizeSpecification.HEIGHT);
                // Same comparison as WIDTH, using heights and SCALE_Y.
                size = BattleWork.monsterSize[monsterIdx] * Monster.SCALE_Y;

                // サイズ比較が１以下ならスルー
                if (!isIncludesUnder1 && size.y < dobiHeight) return ratio;

                return size.y / dobiHeight;
            case EffectRatio.AVERAGE:
                // ドビーのサイズを取得し、比較する
                Vector2 dobiSizeAverage = BattleWork.monsterSize[MONSTER_ID_DOBI];
                // AVERAGE uses unscaled raw sizes. With isIncludesUnder1 false it returns 1 before
                // comparing at all.
                size = BattleWork.monsterSize[monsterIdx];

                if (!isIncludesUnder1) return ratio;

                // Averages the two axis ratios; a user size of (100,60) against a reference of
                // (50,40) gives (2 + 1.5) / 2 = 1.75.
                return (size.x / dobiSizeAverage.x + size.y / dobiSizeAverage.y) / 2f;
            default:
                break;
        }

        return ratio;
    }

    /// <summary>
    /// 使用する拡大率のモードを取得する
    /// </summary>
    public EffectRatio GetUseEffectRatio(int formationIdx)
    {
        // Enemies always use WIDTH, so HEIGHT and AVERAGE are never chosen by this method.
        if (formationIdx < 10) return EffectRatio.NONE;

        return EffectRatio.WIDTH;
    }

    /// <summary>
    /// 固定か可変の取得
    /// </summary>
    private EffectScaleType GetEffectScaleType(int skillId, int animationType)
    {
        // animationType 0, 1 and 2 each check their own variable-scale table, and any other value
        // yields NONE.
        switch (animationType)
        {
            case 0: // 味方スキル
                if (pcSkillVariableScaleTable.Contains(skillId)) return EffectScaleType.VARIABLE;
                return EffectScaleType.FIXED;
            case 1: // 敵スキル
                if (enemySkillVariableScaleTable.Contains(skillId)) return EffectScaleType.VARIABLE;
                return EffectScaleType.FIXED;
            case 2: // フォームスキル
                if (formSkillVariableScaleTable.Contains(skillId)) return EffectScaleType.VARIABLE;
                return EffectScaleType.FIXED;
        }

        return EffectScaleType.NONE;
    }


    /// <summary>
    /// 座標指定でSEを鳴らす
    /// </summary>
    public void PlaySePos(int seNo, float x)
    {
        // The number is resolved to a battle SE name first, and x is passed on to the sound
        // manager as the position.
        string seName = Sound.getSeName(CSoundData.TYPE.BATTLE, seNo);
        SoundManager.PlaySEwithPos(seName, x);
    }

    // 左から右に座標指定でSEを鳴らす
    /// <summary>
    /// 左から右に座標指定でSEを鳴らす
    /// </summary>
    /// <param name="frame">何フレームかけて移動させるか</param>
    public void PlaySeSwing(int seNo, float sx, float ex, int frame)
    {
        // The name is resolved the same way; the pan runs from sx to ex over the given number of
        // frames.
        string seName = Sound.getSeName(CSoundData.TYPE.BATTLE, seNo);
        SoundManager.PlaySEwithPan(seName, sx, ex, frame);
    }

    /// <summary>
    /// 指定の座標が4:3のサイズの画面端にあるかどうか
    /// </summary>
    /// <returns>画面外の場合はtrue、反対ならfalse</returns>
    public bool IsOutScreen4_3(float x)
    {
        // The visible range is 120 to 840 (120 times 7), with both ends inside. 100 and 841 return
        // true, while 120 and 840 return false.
        float xout = 120f;

        if (x < xout || xout * 7 < x) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 指定の座標が4:3のサイズの画面外に出た場合、丸める
    /// </summary>
    public float IfIsScreenOut4_3(float x)
    {
        // Clamps to the same 120 to 840 range used by IsOutScreen4_3, so 50 becomes 120, 900
        // becomes 840, and 500 is returned unchanged.
        float xout = 120f;

        if (x < xout) {
            return xout;
        }

        if (xout * 7 < x) {
            return xout * 7;
        }

        return x;
    }
}
