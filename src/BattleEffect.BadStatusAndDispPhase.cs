/*
 * Drives status-ailment effects and several frame-stepped display phases of a battle.
 * CheckEndBadEffectDraw and CheckBadEffectDraw read per-target status lists, clear and set flags
 * in isBadEffectDraw, and call SetBadEffect. SetBadEffect either recolours a party member's
 * palette or creates a sprite object in ssObjs, and DrawBadStatus later positions, updates and
 * draws only the flagged ssObjs entries. The water-pole and dancing-leaf set steps build effects
 * in avoidEffect or a MoveManager and choose the next m_disp_phase through SetDispPhase, while the
 * display steps draw those effects until they end. DispPhaseReturnFromYonnma is a separate state
 * machine in lbyrState: SetLastBossChangeYonnmaToNormal starts it, it advances at most one state
 * per call, and it finishes by setting DISP_PHASE.TERMINAL.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 戦闘時に発生するエフェクトをコントロールするクラス
/// </summary>
public partial class BattleEffect {

    /// <summary>
    /// バッドステータスのエフェクトを更新、描画する
    /// </summary>
    private void DrawBadStatus()
    {
        // During MOVE_CHAR and HIRAMEKI_TIME the method returns before UpdateBadStatus, so in
        // those phases ailment effects are neither advanced nor drawn and keep their state until
        // the phase changes.
        if (m_disp_phase == DISP_PHASE.MOVE_CHAR ||
            m_disp_phase == DISP_PHASE.HIRAMEKI_TIME)
        {
            return;
        }

        UpdateBadStatus();

        // ssObjs is indexed as [actor, (int)BadStatusInfo], as CreateBadEffect shows. Indices
        // below 10 are drawn at party positions and higher indices at monster positions.
        for (int i = 0; i < ssObjs.GetLength(0); ++i)
        {
            for (int j = 0; j < ssObjs.GetLength(1); j++)
            {
                // An entry is drawn only when it has an object and its isBadEffectDraw flag is
                // set. CreateBadEffect supplies the object and SetBadStatusDrawFlag the flag,
                // while ResetBadStatusDraw clears flags and leaves the objects alive.
                if (ssObjs[i, j] == null)
                {
                    continue;
                }

                if (!isBadEffectDraw[i, j])
                {
                    continue;
                }

                // Slots below 10 use the fixed per-slot point in effectDrawPosition plus a
                // per-ailment offset from GetEffectDrawOffset. Monster slots instead take a point
                // computed from the monster itself.
                if (i < 10)
                {
                    // The position is set before Update and Draw, so the object follows its actor
                    // on every frame it is drawn.
                    ssObjs[i, j].SetPos(effectDrawPosition[i] + this.GetEffectDrawOffset(j));
                    ssObjs[i, j].Update();
                    ssObjs[i, j].Draw();
                }
                else
                {
                    // モンスターに表示する状態異常エフェクトのみ描画
                    switch (j)
                    {
                        // Only these five kinds are drawn on monster slots. For any other kind,
                        // such as Mahi, the default branch's continue applies to the inner for
                        // loop and moves on to the next ailment.
                        case (int)BadStatusInfo.Suiminn:
                        case (int)BadStatusInfo.Miryou:
                        case (int)BadStatusInfo.Konnrann:
                        case (int)BadStatusInfo.Kyousennsi:
                        case (int)BadStatusInfo.Kurayami:
                            break;
                        default:
                            continue;
                    }

                    // The BattleEffectEvangelion exists only to pass the slot index and
                    // NullPosType.A to GetNullPos.
                    BattleEffectEvangelion object_info = new BattleEffectEvangelion();
                    object_info.idx = i;
                    object_info.nullPosType = NullPosType.A;
                    Vector2 effect_pos = GetNullPos(object_info);
                    // Subtracts a quarter of the value GetMonsterSize returns for HALF_HEIGHT from
                    // y. For example, a returned 40 moves the effect by 10.
                    effect_pos.y -= GetMonsterSize(i, SizeSpecification.HALF_HEIGHT) / 4;
                    ssObjs[i, j].SetPos(effect_pos);
                    ssObjs[i, j].Update();
                    ssObjs[i, j].Draw();
                }
            }
        }
    }

    /// <summary>
    /// 状態異常エフェクトを全て削除する
    /// </summary>
    public void TermBadStatus()
    {
        // Terms and nulls every existing object, then drops the array itself. ssObjs must be given
        // a new array before DrawBadStatus, CreateBadEffect or this method runs again.
        for (int i = 0; i < ssObjs.GetLength(0); ++i)
        {
            for (int j = 0; j < ssObjs.GetLength(1); j++)
            {
                if (ssObjs[i,j] != null)
                {
                    // Term is called before the slot is nulled, so each object is released exactly
                    // once while its reference is still held.
                    ssObjs[i, j].Term();
                    ssObjs[i, j] = null;
                }
            }
        }
        ssObjs = null;
    }

    /// <summary>
    /// 状態異常エフェクトをセットする
    /// </summary>
    /// <param name="formIdx">仲間の形態</param>
    /// <param name="info">セットする状態異常エフェクトの情報</param>
    public void SetBadEffect(int formIdx, BadStatusInfo info)
    {
        // Doku, Sekika and Max take the palette path. Max reaches the final else in
        // SetBadEffectPalette and restores the base palette, which is how the check methods remove
        // poison or stone colouring. Every other kind gets a sprite object.
        if (info == BadStatusInfo.Doku || info == BadStatusInfo.Sekika || 
            info == BadStatusInfo.Max)
        {
            // 毒と石化のエフェクトはパレットの置き換えにより描画
            SetBadEffectPalette(formIdx, info);
        }
        else
        {
            // CreateBadEffect returns early when the slot already holds an object, so calling this
            // on every check does not duplicate effects.
            CreateBadEffect(formIdx, info);
        }
    }

    // フィールド上の全キャラのバッドステータスエフェクトの描画状態を更新する
    public void CheckEndBadEffectDraw()
    {
        // Reads the whole-field action from BattleWork rather than a passed action. Its _you list
        // and the parallel _you_bad_status_* lists share the position index you_id, while
        // youList[you_id] is the actor index into the flag and object arrays.
        var btl_field = BattleWork.battle_field_action;

        // 敵の人数
        List<int> youList = btl_field._you;

        // リスト内の行動キャラのバッドステータス描画タスクを全て無効にする
        for (int you_id = 0; you_id < youList.Count; you_id++)
        {
            // NONEは抜け
            if (youList[you_id] == -1)
            {
                // -1 marks an empty position, and skipping it keeps -1 out of the array indices.
                continue;
            }

            // Clears every flag of each listed actor first, so an ailment that has ended stays
            // hidden unless the second loop sets it again.
            for (int i = 0; i < (int)BadStatusInfo.Max; ++i)
            {
                // Unlike CheckBadEffectDraw, this clearing loop ignores tournament_flag, so in
                // tournament battles positions other than 0 and 10 lose their flags here and are
                // not re-flagged below.
                isBadEffectDraw[youList[you_id], i] = false;
            }
        }

        // バッドステータスエフェクト表示タスクの描画フラグを有効化する
        for (int you_id = 0; you_id < youList.Count; you_id++)
        {
            // NONEは抜け
            if (youList[you_id] == -1)
            {
                continue;
            }
            // In tournament battles only list positions 0 and 10 are refreshed.
            if (BattleWork.tournament_flag)
            {
                if (you_id != 0 && you_id != 10)
                {
                    continue;
                }
            }

            // 暗闇
            if (btl_field._you_bad_status_blind.Count > 0)
            {
                // The Count > 0 guard skips a status list that holds no data. When a list has data
                // it is indexed by you_id, so it must be at least as long as _you.
                if (btl_field._you_bad_status_blind[you_id])
                {
                    // Each matched ailment calls ResetBadStatusDraw before setting its own flag.
                    // When an actor has several ailments, the flag set last in the order blind,
                    // act, spirit, stone survives, and poison sets its flag without a reset.
                    ResetBadStatusDraw(youList[you_id]);
                    SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Kurayami);
                    SetBadEffect(youList[you_id], BadStatusInfo.Kurayami);
                }
            }

            // 行動不能
            if (btl_field._you_bad_status_act.Count > 0)
            { 
                // NIGHTMARE and SLEEP share the Suiminn effect and PARALYSIS uses Mahi. STONE is
                // handled in the stone block further down, and other act values change no flags
                // here.
                if (btl_field._you_bad_status_act[you_id] != BattleLogic.kind_id_bad_status_0.NONE)
                {
                    BattleLogic.kind_id_bad_status_0 bst_kind = btl_field._you_bad_status_act[you_id];
                    if (bst_kind == BattleLogic.kind_id_bad_status_0.NIGHTMARE || bst_kind == BattleLogic.kind_id_bad_status_0.SLEEP)
                    {
                        ResetBadStatusDraw(youList[you_id]);
                        // m_shape is assigned only in this method, with 26 for the act ailments
                        // and 6 for the spirit ailments and stone. DispPhaseGenjituDisp passes
                        // m_shape to Character.Draw.
                        m_shape[youList[you_id]] = 26;
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Suiminn);
                        SetBadEffect(youList[you_id], BadStatusInfo.Suiminn);
                    }
                    if (bst_kind == BattleLogic.kind_id_bad_status_0.PARALYSIS)
                    {
                        ResetBadStatusDraw(youList[you_id]);
                        m_shape[youList[you_id]] = 26;
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Mahi);
                        SetBadEffect(youList[you_id], BadStatusInfo.Mahi);
                    }
                }
            }

            // 精神異常
            if (btl_field._you_bad_status_spirit.Count > 0)
            { 
                if (btl_field._you_bad_status_spirit[you_id] != BattleLogic.kind_id_bad_status_4.NONE)
                {
                    BattleLogic.kind_id_bad_status_4 bst_kind = btl_field._you_bad_status_spirit[you_id];
                    // KONRAN, KYOUKOU and SAKURAN all map to the single Konnrann effect.
                    if (bst_kind == BattleLogic.kind_id_bad_status_4.KONRAN || bst_kind == BattleLogic.kind_id_bad_status_4.KYOUKOU ||
                        bst_kind == BattleLogic.kind_id_bad_status_4.SAKURAN)
                    {
                        ResetBadStatusDraw(youList[you_id]);
                        m_shape[youList[you_id]] = 6;
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Konnrann);
                        SetBadEffect(youList[you_id], BadStatusInfo.Konnrann);
                    }
                    if (bst_kind == BattleLogic.kind_id_bad_status_4.TEMPTATION)
                    {
                        ResetBadStatusDraw(youList[you_id]);
                        m_shape[youList[you_id]] = 6;
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Miryou);
                        SetBadEffect(youList[you_id], BadStatusInfo.Miryou);
                    }
                    if (bst_kind == BattleLogic.kind_id_bad_status_4.HYPNOTIC)
                    {
                        ResetBadStatusDraw(youList[you_id]);
                        m_shape[youList[you_id]] = 6;
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Kyousennsi);
                        SetBadEffect(youList[you_id], BadStatusInfo.Kyousennsi);
                    }
                }
            }

            // 毒(影表現で無い場合のみ)
            if (btl_field._you_bad_status_poison.Count > 0)
            { 
                // For an actor drawn as a shadow, continue skips the rest of that actor, including
                // the stone block and the closing Max restore, not only the poison block.
                if (m_is_shadow_draw_flag[youList[you_id]])
                {
                    continue;
                }
                // A poisoned actor gets the poison palette. A non-poisoned actor that is not
                // stoned has its Doku flag cleared and its base palette restored with Max. A
                // stoned actor is left for the stone block to recolour.
                if (btl_field._you_bad_status_poison[you_id])
                {
                    SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Doku);
                    SetBadEffect(youList[you_id], BadStatusInfo.Doku);
                }else if (btl_field._you_bad_status_act[you_id] != BattleLogic.kind_id_bad_status_0.STONE)
                {
                    SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Doku, false);
                    SetBadEffect(youList[you_id], BadStatusInfo.Max);
                }
            }

            // 石化(影表現で無い場合のみ)
            if (btl_field._you_bad_status_act.Count > 0)
            { 
                if (m_is_shadow_draw_flag[youList[you_id]])
                {
                    continue;
                }
                // Stone resets the actor's flags, sets Sekika and recolours the palette through
                // SetBadEffect. Because this runs after the poison block, a stoned and poisoned
                // actor ends up with the stone palette.
                if (btl_field._you_bad_status_act[you_id] == BattleLogic.kind_id_bad_status_0.STONE)
                {
                    ResetBadStatusDraw(youList[you_id]);
                    m_shape[youList[you_id]] = 6;
                    SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Sekika);
                    SetBadEffect(youList[you_id], BadStatusInfo.Sekika);
                }
            }

            // With no poison data, the poison block never restores the palette, so it is restored
            // here with Max unless the act list marks the actor as STONE.
            if(btl_field._you_bad_status_poison.Count == 0){
                if( btl_field._you_bad_status_act.Count == 0 ){
                    SetBadEffect(youList[you_id], BadStatusInfo.Max);
                }
                else
                {
                  for(int i=0;i<btl_field._you_bad_status_act.Count;i++)
                  {
                      if (btl_field._you_bad_status_act[you_id] != BattleLogic.kind_id_bad_status_0.STONE)
                      {
                        SetBadEffect(youList[you_id], BadStatusInfo.Max);
                      }
                  }
                }
            }
        }
    }

    // 行動の対象キャラのバッドステータスエフェクトの描画状態を更新する
    public void CheckBadEffectDraw(BattleAction action)
    {
        // 敵の人数
        List<int> youList = action._you;

        // リスト内の行動キャラのバッドステータス描画タスクを全て無効にする
        for (int you_id = 0; you_id < action._you.Count; you_id++)
        {
            // NONEは抜け
            if (youList[you_id] == -1)
            {
                continue;
            }

            // Here the tournament filter also guards the clearing loop, so in tournament battles
            // only positions 0 and 10 lose their old flags and the rest keep what was set before.
            if (BattleWork.tournament_flag)
            {
                if (you_id != 0 && you_id != 10)
                {
                    continue;
                }
            }

            for (int i = 0; i < (int)BadStatusInfo.Max; ++i)
            {
                isBadEffectDraw[youList[you_id], i] = false;
            }
        }

        // バッドステータスエフェクト表示タスクの描画フラグを有効化する
        for (int you_id = 0; you_id < action._you.Count; you_id++)
        {
            // -1 marks an empty position in the target list and is skipped before any array is
            // indexed with it.
            if (youList[you_id] == -1)
            {
                continue;
            }
            if (BattleWork.tournament_flag)
            {
                if (you_id != 0 && you_id != 10)
                {
                    continue;
                }
            }

            // 暗闇
            if (action._you_bad_status_blind.Count > 0)
            {
                if (action._you_bad_status_blind[you_id])
                {
                    ResetBadStatusDraw(action._you[you_id]);
                    SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Kurayami);
                    SetBadEffect(youList[you_id], BadStatusInfo.Kurayami);
                }
            }

            // 精神異常
            if (action._you_bad_status_spirit.Count > 0)
            {
                // Spirit is checked before act here, while CheckEndBadEffectDraw checks act first.
                // Because each match resets the actor's flags, a sleeping and confused actor ends
                // with Suiminn here but Konnrann there.
                if (action._you_bad_status_spirit[you_id] != BattleLogic.kind_id_bad_status_4.NONE)
                {
                    BattleLogic.kind_id_bad_status_4 bst_kind = action._you_bad_status_spirit[you_id];
                    if (bst_kind == BattleLogic.kind_id_bad_status_4.KONRAN || bst_kind == BattleLogic.kind_id_bad_status_4.KYOUKOU ||
                        bst_kind == BattleLogic.kind_id_bad_status_4.SAKURAN)
                    {
                        // Unlike CheckEndBadEffectDraw, no m_shape value is assigned in this
                        // method.
                        ResetBadStatusDraw(action._you[you_id]);
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Konnrann);
                        SetBadEffect(youList[you_id], BadStatusInfo.Konnrann);
                    }
                    if (bst_kind == BattleLogic.kind_id_bad_status_4.TEMPTATION)
                    {
                        ResetBadStatusDraw(action._you[you_id]);
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Miryou);
                        SetBadEffect(youList[you_id], BadStatusInfo.Miryou);
                    }
                    if (bst_kind == BattleLogic.kind_id_bad_status_4.HYPNOTIC)
                    {
                        ResetBadStatusDraw(action._you[you_id]);
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Kyousennsi);
                        SetBadEffect(youList[you_id], BadStatusInfo.Kyousennsi);
                    }
                }
            }

            // 行動不能
            if (action._you_bad_status_act.Count > 0)
            {
                if (action._you_bad_status_act[you_id] != BattleLogic.kind_id_bad_status_0.NONE)
                {
                    BattleLogic.kind_id_bad_status_0 bst_kind = action._you_bad_status_act[you_id];
                    if (bst_kind == BattleLogic.kind_id_bad_status_0.NIGHTMARE || bst_kind == BattleLogic.kind_id_bad_status_0.SLEEP)
                    {
                        ResetBadStatusDraw(action._you[you_id]);
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Suiminn);
                        SetBadEffect(youList[you_id], BadStatusInfo.Suiminn);
                    }
                    if (bst_kind == BattleLogic.kind_id_bad_status_0.PARALYSIS)
                    {
                        ResetBadStatusDraw(action._you[you_id]);
                        SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Mahi);
                        SetBadEffect(youList[you_id], BadStatusInfo.Mahi);
                    }
                }
            }

            // 毒(影表現で無い場合のみ)
            if (action._you_bad_status_poison.Count > 0)
            {
                // For a shadow-drawn actor, continue skips the stone block and the closing restore
                // as well.
                if (m_is_shadow_draw_flag[youList[you_id]])
                {
                    continue;
                }
                // Same rule as the field version: a poisoned actor gets the poison palette, and a
                // non-poisoned, non-stoned actor gets the Doku flag cleared and the base palette
                // restored.
                if (action._you_bad_status_poison[you_id])
                {
                    SetBadStatusDrawFlag(action._you[you_id], BadStatusInfo.Doku);
                    SetBadEffect(youList[you_id], BadStatusInfo.Doku);
                }else if (action._you_bad_status_act[you_id] != BattleLogic.kind_id_bad_status_0.STONE)
                {
                    SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Doku, false);
                    SetBadEffect(youList[you_id], BadStatusInfo.Max);
                }
            }

            // 石化(影表現で無い場合のみ)
            if (action._you_bad_status_act.Count > 0)
            {
                if (m_is_shadow_draw_flag[youList[you_id]])
                {
                    continue;
                }
                // Runs after the poison block, so the stone palette replaces a poison palette set
                // just above.
                if (action._you_bad_status_act[you_id] == BattleLogic.kind_id_bad_status_0.STONE)
                {
                    ResetBadStatusDraw(action._you[you_id]);
                    SetBadStatusDrawFlag(youList[you_id], BadStatusInfo.Sekika);
                    SetBadEffect(youList[you_id], BadStatusInfo.Sekika);
                }
            }
            // Without poison data, the base palette is restored with Max unless the actor is
            // marked STONE.
            if(action._you_bad_status_poison.Count == 0){
                if( action._you_bad_status_act.Count == 0 ){
                    SetBadEffect(youList[you_id], BadStatusInfo.Max);
                }
                else
                {
                  for(int i=0;i<action._you_bad_status_act.Count;i++)
                  {
                      if (action._you_bad_status_act[you_id] != BattleLogic.kind_id_bad_status_0.STONE)
                      {
                        SetBadEffect(youList[you_id], BadStatusInfo.Max);
                      }
                  }
                }
            }
        }
    }

    /// <summary>
    /// Clears every ailment flag for one actor and keeps its ssObjs entries alive, so a later
    /// SetBadStatusDrawFlag shows them again without recreating them.
    /// </summary>
    public void ResetBadStatusDraw(int actorIdx)
    {
        for (int i = 0; i < (int)BadStatusInfo.Max; ++i)
        {
            this.isBadEffectDraw[actorIdx, i] = false;
        }
    }

    /// <summary>
    /// バッドステータスエフェクトのパレットを変更
    /// </summary>
    /// <param name="formIdx">行動終了したキャラのナンバー</param>
    /// <param name="info">選択したバッドステータス状態異常</param>
    private void SetBadEffectPalette(int formIdx, BadStatusInfo info)
    {
        // Only form indices 0 to 9, the party slots in DrawBadStatus, are recoloured. Larger
        // indices return without touching any palette.
        const int MAX_FORM_NUM = 9;
        if (formIdx > MAX_FORM_NUM)
        {
            return;
        }
        // With byuunei_btl_at_sky_flag set, form 1 keeps its current palette, so neither poison
        // nor its removal shows on it.
        if (BattleWork.byuunei_btl_at_sky_flag)//仲間が2人の場合は戦士をSkipする
        {
            if (formIdx == 1)
            {
                return;
            }
        }
        // With nahato_zyi_ga_battle_flag set, form 3 is left unchanged in the same way.
        if (BattleWork.nahato_zyi_ga_battle_flag)//ナハトが2人の場合は2番目のナハトをSkipする
        {
            if (formIdx == 3)
            {
                return;
            }
        }

        // The base comes from Data.GetObjPalette for the character's m_obj_no rather than from the
        // image's current palette. Any earlier recolouring, such as the stealth alpha from the
        // dancing-leaf avoid, is therefore replaced, not combined.
        int charaNum = m_party_ch[formIdx].m_obj_no;
        Color32[] originalPalette = Data.GetObjPalette(charaNum);//元々のパレット情報を取り出す

        BattleEffectBadStatusCreate createClass = new BattleEffectBadStatusCreate();

        if (info == BadStatusInfo.Doku)
        {
            // CreatePalette receives the base palette, the poison colour table and the kind, and
            // its result becomes the actor's palette.
            Color32[] newDokuPalette = createClass.CreatePalette(originalPalette, this.dokuPalette, BadStatusInfo.Doku);
            m_party_ch[formIdx].m_img.SetPalette(newDokuPalette);
        }
        else if (info == BadStatusInfo.Sekika)
        {
            // Same path as poison, with the sekikaPalette table.
            Color32[] newSekikaPalette = createClass.CreatePalette(originalPalette, this.sekikaPalette, BadStatusInfo.Sekika);
            m_party_ch[formIdx].m_img.SetPalette(newSekikaPalette);
        }
        else //気絶などのパレットを元に戻す
        {
            // Any other info, which from SetBadEffect means Max, restores the base palette
            // unchanged.
            m_party_ch[formIdx].m_img.SetPalette(originalPalette);
        }
    }

    /// <summary>
    /// バッドステータスエフぇクトを生成
    /// </summary>
    private void CreateBadEffect(int formIdx, BadStatusInfo info)
    {

        // The enum value is the second ssObjs index, so any kind passed here must be below the
        // array's second length.
        int infoNum = (int)info;
        if (this.ssObjs[formIdx, infoNum] != null)
        {
            return;
        }

        BattleEffectBadStatusCreate createClass = new BattleEffectBadStatusCreate();
        // Objects are created once per actor and kind and then reused. TermBadStatus releases
        // them.
        this.ssObjs[formIdx, infoNum] = createClass.CreateSSObj(info);

        // In byuunei_btl_at_sky battles, form 0's effect gets the fixed priority 2662, and other
        // effects keep the priority CreateSSObj gave them.
        if (BattleWork.byuunei_btl_at_sky_flag && formIdx == 0)
        {
            ssObjs[formIdx, infoNum].SetPriority(2662);
        }
    }

    /// <summary>
    /// Defaults to true. Passing false hides one ailment and leaves the others alone, as the poison
    /// branch of the check methods does.
    /// </summary>
    private void SetBadStatusDrawFlag(int actorIdx, BadStatusInfo info, bool flag = true)
    {
        this.isBadEffectDraw[actorIdx, (int)info] = flag;
    }


    /// <summary>
    /// 状態異常エフェクトのオフセット情報を取得する
    /// </summary>
    private Vector2 GetEffectDrawOffset(int badStatusIdx)
    {
        // The result is added to effectDrawPosition for party slots only. For example, Kurayami
        // gives (12 - 2, -36 - 18) = (10, -54) and Suiminn gives (0, -24).
        Vector2 offset = new Vector2();
        float basisPoint = 12.0f; //基準点
        float basisHeight = -36.0f; //高さの基準点
        switch (badStatusIdx)
        {
            case (int)BadStatusInfo.Kurayami: // 暗み
                offset = new Vector2(basisPoint - 2.0f, basisHeight - 18.0f);
                break;

            case (int)BadStatusInfo.Konnrann: // 混乱
                // Konnrann, Miryou and Kyousennsi share one offset moved on y by -SCAPEGOAT_WIDTH,
                // and Mahi moves by +SCAPEGOAT_WIDTH.
                offset = new Vector2(basisPoint, basisHeight - SCAPEGOAT_WIDTH);
                break;

            case (int)BadStatusInfo.Miryou: // 魅了
                offset = new Vector2(basisPoint, basisHeight - SCAPEGOAT_WIDTH);
                break;

            case (int)BadStatusInfo.Kyousennsi: //強戦士
                offset = new Vector2(basisPoint, basisHeight - SCAPEGOAT_WIDTH);
                break;

            case (int)BadStatusInfo.Suiminn: // 睡眠
                offset = new Vector2(basisPoint - 12.0f, basisHeight + 12.0f);
                break;

            case (int)BadStatusInfo.Mahi: // 麻痺
                offset = new Vector2(basisPoint - 12.0f, basisHeight + SCAPEGOAT_WIDTH);
                break;

            // SetBadEffect gives Doku and Sekika no ssObjs object, so DrawBadStatus does not
            // request them. Any index that does reach this branch gets a warning and a zero
            // offset.
            default:
                Debug.LogWarning("###### 状態異常エフェクトのオフセットがデフォルトに入った ######");
                offset = Vector2.zero;
                break;
        }

        return offset;
    }


    /// <summary>
    /// ！追加！
    /// 描画段階を設定
    /// </summary>
    void SetDispPhase(DISP_PHASE dispPhase)
    {
        // Logs the old and new phase on every change made through this method.
        Debug.Log(m_disp_phase + " から " + dispPhase + "へ変更");
        m_disp_phase = dispPhase;
    }

    /// <summary>
    /// ！追加！
    /// 回避:水柱のセットを行う
    /// </summary>
    void DispPhaseWaterPoleSet()
    {
        // ！追加！
        BattleAction action = m_cmd_task[m_act_cnt];

        // 敵の人数
        List<int> youList = action._you;


        // _avoid is parallel to _you: entry i describes how the target at youList[i] avoided.
        int you_cnt = action._avoid.Count;
        int you_num;

        bool bString = false;

        for (int i = 0; i < you_cnt; i++)
        {
            // 水柱回避以外はスルー
            if (action._avoid[i] != AvoidType.WATER_POLE)
            {
                continue;
            }

            you_num = youList[i];
            // The effect is stored by actor index you_num, not by list position, and placed at
            // that actor's m_position.
            avoidEffect[you_num] = new SSObject();
            avoidEffect[you_num].Load("effect/wpn_057_waterpall_c.ssb", true);
            avoidEffect[you_num].SetPriority(5000);
            avoidEffect[you_num].SetPos(m_position[you_num]);
            avoidEffect[you_num].SetLoop(false);
            bString = true;
        }

        // If any target avoided with a water pole, the phase moves to WATER_POLE_DISP and the
        // sound plays once. Otherwise DANCE_LEAF_SET follows directly, so the dancing-leaf check
        // comes next in both cases.
        if (bString)
        {
            SetDispPhase(DISP_PHASE.WATER_POLE_DISP);
            SoundManager.PlaySE(Sound.getSeName(0, 171));
        }
        else
        {
            SetDispPhase(DISP_PHASE.DANCE_LEAF_SET);
        }

        // カウンタ初期化
        frame_cnt = 0;
        // Both counters restart at 0, so the 25-frame limit in DispPhaseWaterPoleDisp counts from
        // this point.
        _frame_counter = 0;
    }

    /// <summary>
    /// ！追加！
    /// 回避:水柱の描画を行う
    /// </summary>
    void DispPhaseWaterPoleDisp()
    {
        // 水柱回避の描画
        for (int i = 0; i < avoidEffect.Length; i++)
        {
            // As soon as any one effect reports IsEnd, every avoidEffect entry is termed and
            // nulled, so all water poles end with the first one to finish.
            if(avoidEffect[i] != null)
            {
                avoidEffect[i].Update();
                avoidEffect[i].Draw();

                if(avoidEffect[i].IsEnd())
                {
                    for(int j = 0; j < avoidEffect.Length; j++)
                    {
                        if (avoidEffect[j] != null)
                        {
                            avoidEffect[j].Term();
                            avoidEffect[j] = null;
                        }
                    }
                }
            }
        }

        // The phase advances on the counter, not on the effects. After more than 25 frames SE
        // stops and DANCE_LEAF_SET follows, whether or not the objects have ended.
        if(_frame_counter > 25)
        {
            SoundManager.StopSE();

            SetDispPhase(DISP_PHASE.DANCE_LEAF_SET);
        }
    }

    /// <summary>
    /// ！追加！
    /// 回避:踊る葉のセットを行う
    /// </summary>
    void DispPhaseDanceLeafSet()
    {
        // ！追加！
        BattleAction action = m_cmd_task[m_act_cnt];

        // 敵の人数
        List<int> youList = action._you;

        int avoidCnt = action._avoid.Count;

        bool isString = false;
        
        //常時描画管理クラス生成
        MoveManager event_ctrl = new MoveManager(Vector2.zero);
        // A new MoveManager replaces _event_ctrl on every call, even when no target used a dancing
        // leaf. Its _use_flag is raised only when an operation is added.
        _event_ctrl = event_ctrl;

        // オペレータの生成
        int wait_frame = 45;
        // Each dancing-leaf target gets its own MoveOperate with a timeline of FrameActions keyed
        // by frame number. e_num is declared inside the loop body, so each lambda captures its own
        // actor index.
        for (int i = 0; i < avoidCnt; i++)
        {
            // 踊るは以外はスルー
            if (action._avoid[i] != AvoidType.DANCING_LEAF)
            {
                continue;
            }

            int e_num = youList[i];//対象キャラ番号

            //描画関数生成
            MoveOperate draw = new MoveOperate(Vector2.zero);
            // An operation lasts 45 frames. The draw actions below cover frames 3 to 44, which is
            // 45 - 3 = 42 actions.
            draw.set_wait(wait_frame);//描画完了するまでのwait数

            // Frame 1 starts the two avoid sounds that the INOCHI_KAIFUKU_FRAME_LV1 action later
            // fades out.
            draw.set_frame_act(
                    new FrameAction(
                        1,
                        () =>
                        {
                            // 回避系のボイス再生
                            SoundManager.PlaySE(Sound.getSeName(0, 150));
                            SoundManager.PlaySE(Sound.getSeName(0, 137));
                        }
                    )
                );

            // 踊る葉の生成
            draw.set_frame_act(
                    new FrameAction(
                        3,
                        () =>
                        {
                            // The effect is created at frame 3, the same frame as the first draw
                            // action, and stored by actor index.
                            avoidEffect[e_num] = new SSObject();
                            avoidEffect[e_num].Load("effect/wpn_013_dancingleaf.ssb", true);
                            avoidEffect[e_num].SetPriority(5000);
                            avoidEffect[e_num].SetPos(m_position[e_num]);
                            avoidEffect[e_num].SetLoop(false);
                        }
                    )
                );

            // 踊る葉の描画
            for (int j = 0; j < (wait_frame - 3); j++)
            {
                // Each action draws the effect while it exists and terms it once IsEnd reports
                // true. This frees only this actor's slot, unlike DispPhaseWaterPoleDisp, which
                // clears all slots.
                draw.set_frame_act(
                        new FrameAction(
                            3 + j,
                            () =>
                            {
                                // 踊る葉の描画
                                if (avoidEffect[e_num] != null)//avoidEffect[e_num]が回避描画を実行しており null であるかどうか
                                {
                                    avoidEffect[e_num].Update();
                                    avoidEffect[e_num].Draw();

                                    if (avoidEffect[e_num].IsEnd())
                                    {
                                        if (avoidEffect[e_num] != null)
                                        {
                                            avoidEffect[e_num].Term();
                                            avoidEffect[e_num] = null;
                                        }
                                    }
                                }
                            }
                        )
                    );
            }

            // At frame 18 a party member (index below 10) gets the stealth palette built from a
            // copy of its current palette. Monsters are left unchanged.
            draw.set_frame_act(//踊る葉発動フレーム18の時に発動させる
                    new FrameAction(
                        18,
                        () =>
                        {
                            // 踊る葉の葉っぱが食い込むので、透過させる
                            if (e_num < 10)
                            {
                                Color32[] originalPalette = new Color32[16];
                                originalPalette = this.GetCopyPalette(e_num);
                                originalPalette = GetAlphaChangePalette(originalPalette, ShadowCloningType.Stealth);//透過化処理
                                m_party_ch[e_num].m_img.SetPalette(originalPalette);
                            }
                        }
                    )
                );
            // At INOCHI_KAIFUKU_FRAME_LV1 the two sounds started at frame 1 are looked up by their
            // Sound/SE path and stopped with Stop(200). A sound that is no longer playing returns
            // null and is skipped.
            draw.set_frame_act(
                    new FrameAction(
                        INOCHI_KAIFUKU_FRAME_LV1,
                        () =>
                        {
                            // 回避系のボイスを止める
                            // (攻めた後のフェードアウトかぶりを入れて)
                            string file_name2 = Sound.getSeName(0, 137);
                            CSound sound2 = SoundManager.m_SoundList_SE.GetPlayingSound("Sound/SE/" + file_name2);
                            if (sound2 != null)
                            {
                                // フェードアウトして停止
                                sound2.Stop(200);
                            }

                            // 回避系のボイスを止める
                            // (攻めた後のフェードアウトかぶりを入れて)
                            string file_name = Sound.getSeName(0, 150);
                            CSound sound = SoundManager.m_SoundList_SE.GetPlayingSound("Sound/SE/" + file_name);
                            if (sound != null)
                            {
                                // フェードアウトして停止
                                sound.Stop(200);
                            }
                        }
                    )
                );


            // Decides at set time whether to schedule the frame-44 restore. It builds the stealth
            // palette this actor would get and compares all 16 entries with the current palette,
            // adding the restore only if they differ, so an actor already showing that palette
            // keeps it.
            if (e_num < 10)
            {
                Color32[] original_palette = new Color32[16];
                original_palette = this.GetCopyPalette(e_num);
                original_palette = GetAlphaChangePalette(original_palette, ShadowCloningType.Stealth);
                Color32[] current_palette = m_party_ch[e_num].m_img.m_palette;
                bool checkPalette = true;
                for (int i2 = 0; i2 < 16; ++i2)
                {
                    checkPalette &= (original_palette[i2].r == current_palette[i2].r);
                    checkPalette &= (original_palette[i2].g == current_palette[i2].g);
                    checkPalette &= (original_palette[i2].b == current_palette[i2].b);
                    checkPalette &= (original_palette[i2].a == current_palette[i2].a);
                }
                if (!checkPalette)
                {
                    draw.set_frame_act(
                            new FrameAction(
                                44,
                                () =>
                                {
                                    //パレット復帰処理
                                    Color32[] overlapping_palette = GetOnStatePalette(e_num, false);//パレットを元に戻す
                                    // Frame 44 is the last draw frame of the 45-frame operation,
                                    // and the palette from GetOnStatePalette replaces the stealth
                                    // palette there.
                                    m_party_ch[e_num].m_img.SetPalette(overlapping_palette);
                                }
                            )
                        );
                }
            }

            // One operation is added per dancing-leaf target, and all of them run under the same
            // MoveManager.
            event_ctrl.add_move_operate(draw);

            // Raised only after an operation has been added, so a MoveManager with no operations
            // is never flagged for use.
            event_ctrl._use_flag = true;
            isString = true;
        }

        // With at least one leaf, the phase becomes WAIT and MISS_SET is stored in
        // m_next_disp_phase. With none, MISS_SET is entered directly.
        if (isString)
        {
            SetDispPhase(DISP_PHASE.WAIT);
            m_next_disp_phase = DISP_PHASE.MISS_SET;
        }
        else
        {
            SetDispPhase(DISP_PHASE.MISS_SET);
        }
        
        // カウンタ初期化
        _frame_counter = 0;
    }

    /// <summary>
    /// ！追加！
    /// 回避:踊る葉の描画を行う
    /// </summary>
    void DispPhaseDanceLeafDisp()
    {
        // ！追加！
        BattleAction action = m_cmd_task[m_act_cnt];

        // 敵の人数
        List<int> youList = action._you;

        int cnt = action._avoid.Count;

        // Performs the same steps as the MoveOperate timeline, keyed on _frame_counter: creation
        // at 3, transparency at 18, sound fade at INOCHI_KAIFUKU_FRAME_LV1 and palette restore at
        // 44. Each step fires only on its exact frame, so a counter that skips a value also skips
        // that step.
        if (_frame_counter < 3)
        {
            return;
        }

        int you_num;

        if (_frame_counter == 3)
        {
            // 踊る葉の生成
            for (int i = 0; i < cnt; i++)
            {
                // 踊る葉以外はスルー
                if (action._avoid[i] != AvoidType.DANCING_LEAF)
                {
                    continue;
                }

                you_num = youList[i];
                avoidEffect[you_num] = new SSObject();
                avoidEffect[you_num].Load("effect/wpn_013_dancingleaf.ssb", true);
                avoidEffect[you_num].SetPriority(5000);
                avoidEffect[you_num].SetPos(m_position[you_num]);
                avoidEffect[you_num].SetLoop(false);
            }
        }

        if (_frame_counter == 18)
        {
            for (int i = 0; i < cnt; i++)
            {
                // 踊る葉以外はスルー
                if (action._avoid[i] != AvoidType.DANCING_LEAF)
                {
                    continue;
                }

                // No party-range test is made here, so you_num must be a valid m_party_ch index,
                // or GetCopyPalette throws IndexOutOfRangeException.
                you_num = youList[i];

                // 踊る葉の葉っぱが食い込むので、透過させる
                Color32[] originalPalette = new Color32[16];
                originalPalette = this.GetCopyPalette(you_num);
                originalPalette = GetAlphaChangePalette(originalPalette, ShadowCloningType.Stealth);//透過化処理
                m_party_ch[you_num].m_img.SetPalette(originalPalette);
            }
        }

        if (_frame_counter == INOCHI_KAIFUKU_FRAME_LV1)
        {
            // 回避系のボイスを止める
            // (攻めた後のフェードアウトかぶりを入れて)
            string file_name2 = Sound.getSeName(0, 137);
            CSound sound2 = SoundManager.m_SoundList_SE.GetPlayingSound("Sound/SE/" + file_name2);
            if (sound2 != null)
            {
                // フェードアウトして停止
                sound2.Stop(200);
            }


            // 回避系のボイスを止める
            // (攻めた後のフェードアウトかぶりを入れて)
            string file_name = Sound.getSeName(0, 150);
            CSound sound = SoundManager.m_SoundList_SE.GetPlayingSound("Sound/SE/" + file_name);
            if (sound != null)
            {
                // フェードアウトして停止
                sound.Stop(200);
            }
        }

        if (_frame_counter == 44)
        {
            for (int i = 0; i < cnt; i++)
            {
                // 踊る葉以外はスルー
                if (action._avoid[i] != AvoidType.DANCING_LEAF)
                {
                    continue;
                }

                // Unlike the set step, the restore runs for every dancing-leaf target with no
                // comparison against the current palette.
                you_num = youList[i];

                //パレット復帰処理
                Color32[] overlapping_palette = GetOnStatePalette(you_num, false);//パレットを元に戻す
                m_party_ch[you_num].m_img.SetPalette(overlapping_palette);
            }
        }

        // 踊る葉の描画
        for (int i = 0; i < avoidEffect.Length; i++)
        {
            if (avoidEffect[i] != null)
            {
                avoidEffect[i].Update();
                avoidEffect[i].Draw();

                // The first effect to end stops all SE, terms every avoidEffect entry and moves to
                // MISS_SET. The phase advances only through this branch, so it waits until some
                // entry reports IsEnd.
                if (avoidEffect[i].IsEnd())
                {
                    SoundManager.StopSE();
                    for (int j = 0; j < avoidEffect.Length; j++)
                    {
                        if (avoidEffect[j] != null)
                        {
                            avoidEffect[j].Term();
                            avoidEffect[j] = null;
                        }
                    }

                    SetDispPhase(DISP_PHASE.MISS_SET);
                }
            }
        }
    }

    /// <summary>
    /// ！追加！
    /// 回避:幻術のセットを行う
    /// </summary>
    void DispPhaseGenjituSet()
    {
        // ！追加！
        BattleAction action = m_cmd_task[m_act_cnt];

        // 敵の人数
        List<int> youList = action._you;


        int you_cnt = action._avoid.Count;
        int you_num;

        // Builds one after-image Character per GENJITSU target from the actor's m_obj_no. The
        // image uses a copy of the actor's current palette, so it carries any recolouring the
        // actor shows at this moment.
        for (int i = 0; i < you_cnt; i++)
        {
            // 幻術以外はスルー
            if (action._avoid[i] != AvoidType.GENJITSU)
            {
                continue;
            }

            you_num = youList[i];
            // The after-image is stored by list slot i, while the copied palette comes from actor
            // you_num. DispPhaseGenjituDisp then draws slot i at the position of actor _you[i].
            avoidChara[i] = new Character();

            int charaNum = m_party_ch[you_num].m_obj_no;
            avoidChara[i].Init(charaNum);
            avoidChara[i].SetPriority(2656);

            Color32[] copyPalette = GetCopyPalette(you_num);//パレットをコピー
            avoidChara[i].m_img.SetPalette(copyPalette);//パレットをキャラクター情報に渡し反映させる
        }

        // Only frame_cnt is reset here. _frame_counter and m_disp_phase are left as they are.
        frame_cnt = 0;
    }

    /// <summary>
    /// ！追加！
    /// 回避:幻術の描画を行う
    /// </summary>
    void DispPhaseGenjituDisp()
    {
        // 残像の描画
        for (int i = 0; i < avoidEffect.Length; i++)
        {
            if (avoidChara[i] != null)
            {
                // The image is drawn 50 left of the actor's rounded m_position.x at the same
                // rounded y, using the actor's m_shape. An actor at (123.6, 80.2) gives (124 - 50,
                // 80) = (74, 80).
                int you_num = m_cmd_task[m_act_cnt]._you[i];
                int x = Mathf.RoundToInt(m_position[you_num].x) - 50;
                int y = Mathf.RoundToInt(m_position[you_num].y);
                avoidChara[i].Draw(x, y, m_shape[you_num], 0);

                // Release depends on the avoidEffect slot with the same index i. When that slot
                // holds an ended effect, every after-image is termed and nulled; otherwise the
                // images are drawn again on each call.
                if (avoidEffect[i] != null && avoidEffect[i].IsEnd())
                {
                    //メモリの解放
                    for (int j = 0; j < avoidChara.Length; j++)
                    {
                        if (avoidChara[j] != null)
                        {
                            avoidChara[j].Term();
                            avoidChara[j] = null;
                        }
                    }
                }
            }
        }
    }

    public void DispPhaseReturnFromYonnma()
    {
        // Advances at most one state per call. Wait states move on only when m_btl_fader.IsEnd()
        // or Stop returns true, so each fade start and each wait spends at least one call.
        switch (lbyrState)
        {
            // Init only steps to FadeOut0, so the first fade starts on the call after
            // SetLastBossChangeYonnmaToNormal.
            case LastBossYonnmaRetState.Init:
                this.lbyrState = LastBossYonnmaRetState.FadeOut0;

                break;

            case LastBossYonnmaRetState.FadeOut0:
                // Two identical pairs follow, each a FadeOut(255, 8, 1) with a sound and then a
                // FadeIn(255, 20, 1), and a Stop(8) pause sits between the pairs.
                m_btl_fader.FadeOut(255, 8, 1);
                SoundManager.PlaySE(Sound.getSeName(2, 181));

                this.lbyrState = LastBossYonnmaRetState.FadeOutWait0;
                break;

            case LastBossYonnmaRetState.FadeOutWait0:
                if (m_btl_fader.IsEnd())
                {
                    this.lbyrState = LastBossYonnmaRetState.FadeIn0;
                }
                break;

            case LastBossYonnmaRetState.FadeIn0:
                m_btl_fader.FadeIn(255, 20, 1);

                this.lbyrState = LastBossYonnmaRetState.FadeInWait0;
                break;

            case LastBossYonnmaRetState.FadeInWait0:
                if (m_btl_fader.IsEnd())
                {
                    this.lbyrState = LastBossYonnmaRetState.FrameWait0;
                }
                break;

            case LastBossYonnmaRetState.FrameWait0:
                if (Stop(8))
                {
                    this.lbyrState = LastBossYonnmaRetState.FadeOut1;
                }
                break;

            case LastBossYonnmaRetState.FadeOut1:
                m_btl_fader.FadeOut(255, 8, 1);
                SoundManager.PlaySE(Sound.getSeName(2, 181));

                this.lbyrState = LastBossYonnmaRetState.FadeOutWait1;
                break;

            case LastBossYonnmaRetState.FadeOutWait1:
                if (m_btl_fader.IsEnd())
                {
                    this.lbyrState = LastBossYonnmaRetState.FadeIn1;
                }
                break;

            case LastBossYonnmaRetState.FadeIn1:
                m_btl_fader.FadeIn(255, 20, 1);

                this.lbyrState = LastBossYonnmaRetState.FadeInWait1;
                break;

            case LastBossYonnmaRetState.FadeInWait1:
                if (m_btl_fader.IsEnd())
                {
                    this.lbyrState = LastBossYonnmaRetState.AnimWait;
                }
                break;

            case LastBossYonnmaRetState.AnimWait:
                // AnimWait waits for m_monsters[0].IsEnd() before starting its battle effect 2 and
                // a sound. ReturnAnimWait then waits for IsEnd again.
                if (m_monsters[0].IsEnd())
                {
                    m_monsters[0].PlayBattleEff(2);
                    SoundManager.PlaySE(Sound.getSeName(0, 38));
                    
                    this.lbyrState = LastBossYonnmaRetState.ReturnAnimWait;
                }
                break;

            case LastBossYonnmaRetState.ReturnAnimWait:
                if (m_monsters[0].IsEnd())
                {
                    // Monster 311 is loaded and inserted at index 0, which pushes the old first
                    // monster to index 1, where it is termed and removed. The list length is
                    // unchanged and index 0 now holds the new monster.
                    Monster returnDetarameMon = new Monster();
                    const int DETARAME = 311;
                    returnDetarameMon.Load(DETARAME);
                    returnDetarameMon.SetPriority(PRIORITY_BATTLE_MONSTER);
                    returnDetarameMon.PlayBattleEff(0);
                    m_monsters.Insert(0, returnDetarameMon);
                    m_monsters[1].Term();
                    m_monsters.RemoveAt(1);

                    SoundManager.StopSE();

                    this.lbyrState = LastBossYonnmaRetState.FadeOut2;
                }
                break;

            case LastBossYonnmaRetState.FadeOut2:
                // The background change is hidden between a fade out and a fade in timed by
                // MON_DETARAME_HIT_FRAME, with a Stop(20) pause after the change.
                m_btl_fader.FadeOut(255, MON_DETARAME_HIT_FRAME, 0);

                this.lbyrState = LastBossYonnmaRetState.FadeOutWait2;
                break;

            case LastBossYonnmaRetState.FadeOutWait2:
                if (m_btl_fader.IsEnd())
                {
                    this.lbyrState = LastBossYonnmaRetState.ChangeMap;
                }
                break;

            case LastBossYonnmaRetState.ChangeMap:
                // Runs once, after the screen has fully faded out in FadeOutWait2.
                GameCore.m_battle.change_last_bg_to_normal();

                this.lbyrState = LastBossYonnmaRetState.FrameWait1;
                break;

            case LastBossYonnmaRetState.FrameWait1:
                if (Stop(20))
                {
                    this.lbyrState = LastBossYonnmaRetState.FadeIn2;
                }
                break;

            case LastBossYonnmaRetState.FadeIn2:
                m_btl_fader.FadeIn(255, MON_DETARAME_HIT_FRAME, 0);

                this.lbyrState = LastBossYonnmaRetState.FadeInWait2;
                break;

            case LastBossYonnmaRetState.FadeInWait2:
                if (m_btl_fader.IsEnd())
                {
                    this.lbyrState = LastBossYonnmaRetState.End;
                }
                break;

            case LastBossYonnmaRetState.End:
                // Hands control back to the phase machine with TERMINAL and parks lbyrState at
                // None, where the default branch makes further calls do nothing.
                SetDispPhase(DISP_PHASE.TERMINAL);

                this.lbyrState = LastBossYonnmaRetState.None;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Entering RETURN_FROM_YONNMA and resetting lbyrState to Init together restart the sequence
    /// from its first state.
    /// </summary>
    public void SetLastBossChangeYonnmaToNormal()
    {
        SetDispPhase(DISP_PHASE.RETURN_FROM_YONNMA);
        this.lbyrState = LastBossYonnmaRetState.Init;
    }

    /// <summary>
    /// Copies entries 1 to 15 of the party member's current palette into a new 16-entry array, and
    /// entry 0 keeps its default value. An index past the list end throws here, while a negative
    /// index passes the check and fails at the list access.
    /// </summary>
    Color32[] GetCopyPalette(int idx)
    {
        List<Character> partyCh = m_party_ch;
        if ((partyCh.Count - 1) < idx)
        {
                throw new System.IndexOutOfRangeException("現在いるキャラ数より大きい値が設定されました！");
        }

        //色情報格納用配列
        Color32[] copyPalette = new Color32[16];

        // 色情報の作成
        for (int i = 0; i < copyPalette.Length; i++)
        {
            // Index 0 is skipped, so callers that apply this copy replace entry 0 with the default
            // Color32.
            if (i == 0)
            {
                continue;
            }
            copyPalette[i] = new Color32();
            copyPalette[i].r = partyCh[idx].m_img.m_palette[i].r;
            copyPalette[i].g = partyCh[idx].m_img.m_palette[i].g;
            copyPalette[i].b = partyCh[idx].m_img.m_palette[i].b;
            copyPalette[i].a = partyCh[idx].m_img.m_palette[i].a;
        }

        return copyPalette;
    }
    // 元々のパレット情報を返す
    public Color32[] GetOriginalPalette(int idx)
    {
        // Returns the base palette from Data.GetObjPalette, the same source SetBadEffectPalette
        // starts from, rather than the current palette that GetCopyPalette reads.
        int chara_no = m_party_ch[idx].m_obj_no;
        return Data.GetObjPalette(chara_no);
    }
}
