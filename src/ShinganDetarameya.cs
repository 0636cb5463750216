/*
 * Plays one actor's bow attack as a per-frame state machine. The actor steps forward and a bow
 * appears. One arrow per target in act._you is fired in turn, and shield and damage commands are
 * queued as each arrow lands. A white palette flash runs, then the actor hops back home. The
 * constructor sets the first state, and the owner calls Update each frame until IsEnd becomes
 * true. ForceTerm frees the bow and arrows early. Positions, shapes, sounds and commands all go
 * through the shared BattleEffect taken from GameCore.
 */
using System.Linq;
using UnityEngine;

public class ShinganDetarameYa
{
    /// <summary>
    /// アサシン特殊効果用
    /// </summary>
    private enum ShinganDetarameYaState
    {
        NONE = 0,
        MOVE_BEFORE_INIT,
        MOVE_BEFORE_CALC,
        BOW_CREATE,
        ARROW_CREATE,
        ARROW_CALC,
        WAIT_FRAME,
        EFFECT_TERM,
        MOVE_BACK_INIT,
        MOVE_BACK_CALC
    };
    /// <summary>
    /// 色を変える座標
    /// </summary>
    const int PALLETE_FLASH_FRAME = 32; //色を完全に変える座標

    /// <summary>
    /// 弓矢の数
    /// </summary>
    const int MAX_ARROW = 5;
    /// <summary>
    /// 移動座標
    /// </summary>
    const int MOVE_BEFORE_FRAME = 6;
    /// <summary>
    /// Both moves take this many steps, and the last step snaps to the goal.
    /// </summary>
    const int MOVE_BACK_FRAME = 6;
    /// <summary>
    /// フラッシュ開始座標
    /// </summary>
    const int FLASH_START_FRAME = 10;
    /// <summary>
    /// UnUsed
    /// </summary>
    const int WAIT_FRAME = 12;
    /// <summary>
    /// BattleEffect用
    /// </summary> 
    private BattleEffect effect;
    /// <summary>
    /// BattleAction　武器用
    /// </summary>
    private BattleAction act;
    /// <summary>
    /// 状態
    /// </summary>
    private ShinganDetarameYaState state = ShinganDetarameYaState.NONE;

    /// <summary>
    /// 弓
    /// </summary>
    private ArrowStorm.Bow bow;

    /// <summary>
    /// 弓
    /// </summary>
    private ArrowStorm.Arrow[] arrows = new ArrowStorm.Arrow[MAX_ARROW];

    /// <summary>
    /// 弓座標
    /// </summary>
    private Vector2 arrowbowOffset = new Vector2(-9f, -22f);
    /// <summary>
    /// 移動座標
    /// </summary>
    private Vector2 moveStartPos = EffectData.ZERO_VECTOR;
    /// <summary>
    /// 移動座標
    /// </summary>
    private Vector2 moveEndPos = EffectData.ZERO_VECTOR;
    /// <summary>
    /// 弓座標
    /// </summary>
    private Vector2[] arrowStartPos = new Vector2[MAX_ARROW];
    /// <summary>
    /// 弓座標
    /// </summary>
    private Vector2[] arrowEndPos = new Vector2[MAX_ARROW];
    /// <summary>
    /// ターン
    /// </summary>
    private int[] arrowCounter = new int[MAX_ARROW];
    /// <summary>
    /// 弓を出しているフレーム数
    /// </summary>
    private int allArrowCounter = 0;
    /// <summary>
    /// Actor位置
    /// </summary>
    private int actorIdx;
    /// <summary>
    /// ターン
    /// </summary>
    private int moveCounter;
    /// <summary>
    /// アクターの移動座標
    /// </summary>
    private Vector2 moveOffset = new Vector2(-50f, 0f);
    /// <summary>
    /// 弓を隠したか
    /// </summary>
    private bool isBowHidden = false;
    /// <summary>
    /// actor形態を固定しているか
    /// </summary>
    private bool isShapeFixed = false;
    /// <summary>
    /// Bowを隠していいフレームか
    /// </summary>
    private int bowHiddenFrame = 0;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="act"></param>
    public ShinganDetarameYa(BattleAction act)
    {
        // The effect and the actor slot are captured once; act._me must hold at least one entry.
        effect = GameCore.m_battle._effect;
        actorIdx = act._me[0];
        IsEnd = false;
        this.act = act;
        this.allArrowCounter = 0;
        this.isBowHidden = false;
        this.bowHiddenFrame = 0;
        // Leaves NONE right away, because Update does nothing while the state is NONE.
        NextState();
    }

    /// <summary>
    /// 終了フラグ
    /// </summary>
    public bool IsEnd
    {
        get;
        private set;
    }

    /// <summary>
    /// アップデート
    /// </summary>
    public void Update()
    {
        if (state == ShinganDetarameYaState.NONE)
        {
            return;
        }
        if (IsEnd)
        {
            return;
        }
        switch (state)
        {
            case ShinganDetarameYaState.MOVE_BEFORE_INIT:
                StateMoveBeforeInit();
                break;

            case ShinganDetarameYaState.MOVE_BEFORE_CALC:
                StateMoveBeforeCalc();
                break;

            case ShinganDetarameYaState.BOW_CREATE:
                StateBowCreate();
                break;

            case ShinganDetarameYaState.ARROW_CREATE:
                StateArrowCreate();
                break;

            case ShinganDetarameYaState.ARROW_CALC:
                StateArrowCalc();
                break;

            case ShinganDetarameYaState.WAIT_FRAME:
                StateWaitFrame();
                break;

            case ShinganDetarameYaState.EFFECT_TERM:
                StateEffectTerm();
                break;

            case ShinganDetarameYaState.MOVE_BACK_INIT:
                StateMoveBackInit();
                break;

            case ShinganDetarameYaState.MOVE_BACK_CALC:
                StateMoveBackCalc();
                break;
        }
        // Arrows and the bow are advanced after the state handler runs, so objects the handler
        // created or moved this frame are also updated this frame.
        for (int i = 0; i < arrows.Length; i++)
        {
            if (arrows[i] == null)
            {
                continue;
            }
            arrows[i].Update();
        }
        if (bow != null)
        {
            bow.Update();
        }
    }
    /// <summary>
    /// 強制的に消去する
    /// </summary>
    public void ForceTerm()
    {
        // State and IsEnd are left unchanged, and the ARROW_CALC and EFFECT_TERM handlers use bow,
        // so Update should not run after this call.
        if (bow != null)
        {
            bow.Term();
            bow = null;
        }
        for (int i = 0; i < arrows.Length; i++)
        {
            if (arrows[i] != null)
            {
                arrows[i].Term();
                arrows[i] = null;
            }
        }
    }

    /// <summary>
    /// 次のStateへ移行
    /// </summary>
    private void NextState()
    {
        // Each handler calls this once when its step is done. ARROW_CALC goes straight to
        // EFFECT_TERM, and MOVE_BACK_CALC returns to NONE, which idles Update.
        switch (state)
        {
            case ShinganDetarameYaState.NONE:
                state = ShinganDetarameYaState.MOVE_BEFORE_INIT;
                return;

            case ShinganDetarameYaState.MOVE_BEFORE_INIT:
                state = ShinganDetarameYaState.MOVE_BEFORE_CALC;
                return;

            case ShinganDetarameYaState.MOVE_BEFORE_CALC:
                state = ShinganDetarameYaState.BOW_CREATE;
                return;

            case ShinganDetarameYaState.BOW_CREATE:
                state = ShinganDetarameYaState.ARROW_CREATE;
                return;

            case ShinganDetarameYaState.ARROW_CREATE:
                state = ShinganDetarameYaState.ARROW_CALC;
                return;

            case ShinganDetarameYaState.ARROW_CALC:
                state = ShinganDetarameYaState.EFFECT_TERM;
                return;

            case ShinganDetarameYaState.WAIT_FRAME:
                state = ShinganDetarameYaState.EFFECT_TERM;
                return;

            case ShinganDetarameYaState.EFFECT_TERM:
                state = ShinganDetarameYaState.MOVE_BACK_INIT;
                return;

            case ShinganDetarameYaState.MOVE_BACK_INIT:
                state = ShinganDetarameYaState.MOVE_BACK_CALC;
                return;

            case ShinganDetarameYaState.MOVE_BACK_CALC:
                state = ShinganDetarameYaState.NONE;
                return;

        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void StateMoveBeforeInit()
    {
        // The move starts wherever the actor is now. The goal is its home party position shifted
        // 50 px toward smaller x by moveOffset.
        moveStartPos = effect.m_position[actorIdx];
        moveEndPos = new Vector2(effect.partypos[actorIdx].x, effect.partypos[actorIdx].y) + this.moveOffset;
        moveCounter = 0;
        NextState();
    }

    /// <summary>
    /// 移動
    /// </summary>
    private void StateMoveBeforeCalc()
    {
        // The actor covers one sixth of the distance per frame. Frames 1 to 5 place it 1/6 to 5/6
        // of the way, and frame 6 snaps it to moveEndPos and advances the state.
        Vector2 moves = (moveEndPos - moveStartPos) / MOVE_BEFORE_FRAME;
        moveCounter++;
        if (moveCounter < MOVE_BEFORE_FRAME)
        {
            if (!effect.IsNoneMoveBeforeBattle())
            {
                Vector2 pos = moves * moveCounter;
                effect.m_position[actorIdx] = moveStartPos + pos;
            }
        }
        else
        {
            if (!effect.IsNoneMoveBeforeBattle())
            {
                effect.m_position[actorIdx] = moveEndPos;
            }
            NextState();
        }
        // When IsNoneMoveBeforeBattle holds, the position is left alone and only the shape
        // changes, at counters 1, 2, 4 and 6. This runs after NextState, so counter 6 still sets
        // its shape.
        if (effect.IsNoneMoveBeforeBattle())
        {
            switch (moveCounter)
            {
                case 1:
                    effect.m_shape[actorIdx] = 7;
                    break;
                case 2:
                    effect.m_shape[actorIdx] = 6;
                    break;
                case 4:
                    effect.m_shape[actorIdx] = 8;
                    break;
                case 6:
                    effect.m_shape[actorIdx] = 6;
                    break;
            }
        }
    }

    /// <summary>
    /// 弓生成
    /// </summary>
    private void StateBowCreate()
    {
        bow = new ArrowStorm.Bow(ArrowStorm.Bow.BowOption.SHINGAN_DETARAME);
        // The bow sits at the actor's position plus arrowbowOffset, which is 9 px toward smaller x
        // and 22 px toward smaller y.
        bow.SetPos(effect.m_position[actorIdx] + this.arrowbowOffset);
        NextState();
    }

    /// <summary>
    /// 弓矢生成
    /// </summary>
    private void StateArrowCreate()
    {
        BattleEffect.BattleEffectEvangelion redEvangelion = new BattleEffect.BattleEffectEvangelion();
        BattleEff.Support.SeparatedSupportArrow separatedSupportArrowModel = new BattleEff.Support.SeparatedSupportArrow();
        // Arrays are indexed like act._you, so at most MAX_ARROW (5) targets fit.
        for (int i = 0; i < act._you.Count; i++)
        {
            int yOfs = 0;
            // One redEvangelion object is reused for every target, and its idx is set before
            // GetNullPos reads it.
            redEvangelion.idx = act._you[i];

            redEvangelion.nullPosType = BattleEffect.NullPosType.B;
            arrowStartPos[i] = effect.m_position[actorIdx] + arrowbowOffset;
            arrows[i] = new ArrowStorm.Arrow(ArrowStorm.Arrow.ArrowType.HIT);
            arrows[i].SetTarget(act._you[i]);
            if (separatedSupportArrowModel.IsReverse(act))
            {
                Vector2 revScale = separatedSupportArrowModel.GetRevScale(act);
                arrows[i].SetScale(revScale);
            }

            Vector2 goalNullPos = effect.GetNullPos(redEvangelion, false, 0);
            // Targets whose index is below FLASH_START_FRAME (10) aim half their height, less 8
            // px, above the null position. Other targets add the fixed
            // SEPARATED_SUPPORT_ARROW_OFS.
            if (redEvangelion.idx < FLASH_START_FRAME)
            {
                yOfs = effect.GetSize(redEvangelion.idx, BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE);
                goalNullPos.y = goalNullPos.y - (yOfs - 8);
            }
            else
            {
                goalNullPos += effect.SEPARATED_SUPPORT_ARROW_OFS;
            }
            arrowEndPos[i] = goalNullPos;
            arrows[i].SetPos(arrowStartPos[i]);
        }
        // moveCounter now counts frames of the arrow phase, which ARROW_CALC compares with the
        // flash and bow timings.
        moveCounter = 0;
        bow.Play();
        NextState();
    }

    /// <summary>
    /// 弓矢計算
    /// </summary>
    private void StateArrowCalc()
    {
        allArrowCounter++;
        moveCounter++;

        #region actor描画別処理
        // The actor's shape follows the bow's animation frame modulo 8: frames 0-1 give 8, frames
        // 2-5 give 7 and frames 6-7 give 6. Once isShapeFixed is set, the shape stays 7.
        int set_actor_spr = 6;
        int spr_count = bow.GetCurAnimFrame();
        switch (spr_count % 8)
        {
            case 0:
                set_actor_spr = 8;
                break;
            case 1:
                set_actor_spr = 8;
                break;
            case 2:
                set_actor_spr = 7;
                break;
            case 3:
                set_actor_spr = 7;
                break;
            case 4:
                set_actor_spr = 7;
                break;
            case 5:
                set_actor_spr = 7;
                break;
            case 6:
                set_actor_spr = 6;
                break;
            case 7:
                set_actor_spr = 6;
                break;
            default:
                break;
        }
        if (this.isShapeFixed)
        {
            set_actor_spr = 7;
        }
        effect.m_shape[actorIdx] = set_actor_spr;
        #endregion
        // The flash command is sent once, on frame 10 of this phase, with GetFlashFrame appended
        // to its argument. With three targets the argument is whi2_30.
        if (moveCounter == FLASH_START_FRAME)
        {
            int flashFrame = this.GetFlashFrame();
            effect.AddCommand("dpal", "whi2_" + flashFrame.ToString());
        }
        for (int j = 0; j < arrows.Length; j++)
        {
            if (arrows[j] == null)
            {
                continue;
            }
            if (!arrows[j].IsPlay)
            {
                // Arrow 0 launches when allArrowCounter is 2. Arrow j launches once
                // (allArrowCounter - 2) / 6 equals j, so arrow 1 launches at 8 and arrow 2 at 14,
                // six frames apart.
                if (j == 0 && this.allArrowCounter == 2)
                {
                    arrows[j].SetCurFrame(2);
                    arrows[j].Play();
                    arrows[j].SetPos(arrowStartPos[j]);
                }
                if ((this.allArrowCounter - 2) / 6 == j && j != 0)
                {
                    arrows[j].SetCurFrame(2);
                    arrows[j].Play();
                    arrows[j].SetPos(arrowStartPos[j]);
                }

            }
            else
            {
                // A finished arrow is released and its slot is nulled; the end check below waits
                // for every slot to be null.
                if (arrows[j].IsEnd())
                {
                    arrows[j].Term();
                    arrows[j] = null;
                }
                else
                {
                    // Counts frames after launch. The frame on which Play is called is not
                    // counted, so the first counted frame is 1.
                    arrowCounter[j]++;

                    #region　矢配置
                    if (arrowCounter[j] == 2)
                    {

                        arrows[j].SetCurFrame(2);
                        effect.PlaySePos(68, effect.m_position[actorIdx].x);

                    }
                    if (arrowCounter[j] >= 2)
                    {
                        // Frame 4 queues the shield command if the target has a shield. Frame 5
                        // plays the hit sound and queues damage tagged with this arrow's index j,
                        // unless IsMissAndShield holds.
                        if (arrowCounter[j] == 4)
                        {
                            if (effect.IsShield(arrows[j].TargetIdx))
                            {
                                effect.AddCommand("sld_th", "you_" + arrows[j].TargetIdx);
                            }
                        }
                        if (arrowCounter[j] == 5)
                        {
                            if (!effect.IsMissAndShield(arrows[j].TargetIdx))
                            {
                                effect.PlaySePos(214, effect.m_position[arrows[j].TargetIdx].x);
                                effect.AddCommand("tgtdmg", "20.0_0.0_" + j);
                            }

                        }
                        Vector2 pos = EffectData.ZERO_VECTOR;
                        // Frames 2 to 5 place the arrow 1/5 to 4/5 of the way to its end point,
                        // and from frame 6 on it sits at the end point. Frame 1 leaves it where it
                        // was set at launch.
                        if (arrowCounter[j] < 6)
                        {
                            Vector2 ipos = (arrowEndPos[j] - arrowStartPos[j]) / 5;
                            pos = arrowStartPos[j] + ipos * (arrowCounter[j] - 1);
                        }
                        else
                        {
                            pos = arrowEndPos[j];
                        }
                        arrows[j].SetPos(pos);
                    }
                }
                #endregion
            }
        }

        var ie = arrows.Where(a => a != null);
        // With n targets the shape is fixed at frame 8n - 2 and the bow is hidden at frame 8n. For
        // two targets these are frames 14 and 16.
        int displayFrame = this.GetBowDisplayFrame();
        if (moveCounter == displayFrame - 2)
        {
            this.isShapeFixed = true;
        }
        else if (moveCounter == displayFrame)
        {
            this.isBowHidden = true;
            this.bow.SetVisible(false);
        }
        // Until the bow is hidden, its animation is set back to -1 each time it reaches frame 7.
        if ((!this.isBowHidden) && (this.bow.GetCurAnimFrame() == 7))
        {
            this.bow.SetCurFrame(-1);
        }

        // The phase ends only when every arrow slot is null and moveCounter exceeds 10 + flash
        // length + 2. With three targets that means more than 42.
        if (arrows.All(a => a == null) && (FLASH_START_FRAME + this.GetFlashFrame() + 2 < moveCounter))
        {
            moveCounter = 0;
            NextState();
        }
    }

    /// <summary>
    /// 終わった後にちょっとした余韻が欲しいのでUnused
    /// </summary>
    private void StateWaitFrame()
    {
        moveCounter++;
        if (WAIT_FRAME < moveCounter)
        {
            moveCounter = 0;
            NextState();
        }
    }

    /// <summary>
    /// エフェクト消去
    /// </summary>
    private void StateEffectTerm()
    {
        // ARROW_CALC has already released every arrow by this point, so only the bow is left.
        bow.Term();
        bow = null;
        NextState();
    }

    /// <summary>
    /// 元位置に帰るよ
    /// </summary>
    private void StateMoveBackInit()
    {

        if (!effect.IsNoneMoveBeforeBattle())
        {
            effect.m_shape[actorIdx] = 26;
        }
        moveStartPos = effect.m_position[actorIdx];

        // The goal is the home position without moveOffset, which undoes the forward step.
        moveEndPos = new Vector2(effect.partypos[actorIdx].x, effect.partypos[actorIdx].y);
        moveCounter = 0;
        NextState();
    }

    /// <summary>
    /// 戻る計算
    /// </summary>
    private void StateMoveBackCalc()
    {
        float SPACE = 50;//跳ね回る大きさ
        Vector2 moves = (moveEndPos - moveStartPos) / MOVE_BACK_FRAME;
        moveCounter++;
        if (moveCounter < MOVE_BACK_FRAME)
        {
            if (!effect.IsNoneMoveBeforeBattle())
            {
                effect.m_shape[actorIdx] = 23;
                Vector2 pos = moves * moveCounter;
                // Adds a hop of height SPACE. sin(pi/6 * k) is 0.5 at k = 1, 1 at k = 3 and 0.5
                // again at k = 5, so the actor peaks 50 px toward smaller y halfway and lands when
                // frame 6 snaps it home.
                pos.y -= Mathf.Sin(Mathf.PI / 6 * moveCounter) * SPACE;
                effect.m_position[actorIdx] = moveStartPos + pos;
            }
        }
        else
        {
            if (!effect.IsNoneMoveBeforeBattle())
            {
                effect.m_shape[actorIdx] = 6;

                effect.m_position[actorIdx] = moveEndPos;
            }
            // IsEnd is set even when the actor never moved. NextState then returns the state to
            // NONE.
            IsEnd = true;
            NextState();
        }
    }

    /// <summary>
    /// 弓が全て消えている時間を取得する
    /// </summary>
    /// <returns></returns>
    private int GetFlashFrame()
    {
        // No action or no targets gives 0. Otherwise the result is 14 frames plus 8 for each
        // target after the first, so 22 for two targets.
        if (this.act == null)
        {
            return 0;
        }
        if (this.act._you == null || this.act._you.Count == 0)
        {
            return 0;
        }
        return 14 + 8 * (this.act._you.Count - 1);
    }

    /// <summary>
    /// 弓を表示し続けるフレームを取得
    /// </summary>
    /// <returns></returns>
    private int GetBowDisplayFrame()
    {
        if (this.act == null)
        {
            return 0;
        }
        if (this.act._you == null || this.act._you.Count == 0)
        {
            return 0;
        }
        // 8 frames per target, so 24 for three targets.
        return 8 * (this.act._you.Count);
    }
}
