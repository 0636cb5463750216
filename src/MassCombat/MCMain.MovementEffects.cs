/*
 * Battle-screen movement and decoration effects, each an IEffect whose UpdateBase runs once per
 * update as a small state machine. m_proc picks the stage, returning true keeps the effect alive
 * and returning false ends it. Most stages count a delay down first and then use goto case, so the
 * next stage starts in the same update. Sprites come from em's object pool through GetNotUseObj
 * and go back through UseObjReturn. Unit positions are written as ux/uy into unit-work tables
 * after ConvertScreenPosMc converts screen coordinates, and composite effects create children with
 * em.CreateEffect and poll their isend.
 */
using static GS;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MassCombat
{
    public partial class MCMain
    {
        private partial class UnitMove : IEffect
        {
            /// <summary>
            /// Advances the move by one update and returns false only once the move has finished,
            /// so the owner keeps it alive until then. Stage 0 waits, stage 1 steps toward the
            /// target and stage 2 ends the effect.
            /// </summary>
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Because of the pre-decrement, a delay of 0 starts moving on the very
                        // first update and a delay of N waits N updates. For example, delay 2 goes
                        // to 1, then 0, then -1, which starts the move on the third update.
                        if (--m_delay < 0)
                        {
                            ++m_proc;

                            // The sound plays once, on the update the wait ends; an m_se of 0
                            // means no sound.
                            if (m_se != 0)
                            {
                                sound_efect0(m_se);
                            }
                        }
                        else
                        {
                            break;
                        }
                        // Falls into stage 1 so the first step is taken in the same update the
                        // wait ends, with no idle frame between them.
                        goto case 1;
                    case 1:
                        // m_count holds the remaining steps. On the last one the position snaps
                        // exactly to the target, so error built up from adding m_vecX/m_vecY each
                        // update cannot leave the unit off its mark.
                        if (--m_count <= 0)
                        {
                            m_x = m_targetX;
                            m_y = m_targetY;
                            ++m_proc;
                        }
                        else
                        {
                            m_x += m_vecX;
                            m_y += m_vecY;

                            // When m_direction is set, the unit faces its direction of travel: a
                            // positive m_vecX sets anim_lr false, and zero or negative sets it
                            // true.
                            if (m_direction)
                            {
                                if (m_vecX > 0.0f)
                                {
                                    m_unit[m_unitId].anim_lr = false;
                                }
                                else
                                {
                                    m_unit[m_unitId].anim_lr = true;
                                }
                            }
                        }
                        // Runs on both branches, including the final snap, so the unit table
                        // always holds the position reached this update.
                        int mcX;
                        int mcY;
                        em.ConvertScreenPosMc(m_x, m_y, out mcX, out mcY);
                        m_unit[m_unitId].ux = mcX;
                        m_unit[m_unitId].uy = mcY;
                        break;
                    // The update after the snap returns false and ends the effect; the last
                    // position has already been written.
                    case 2:
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Moves a pooled combat object in a straight line toward a point at a fixed speed while
        /// cycling it through three animation poses, then ends on arrival. The velocity is fixed
        /// once, when the delay runs out, from the object's position at that moment.
        /// </summary>
        private class RadomUmaMove : IEffect
        {
            /// <summary>
            /// Number of updates a pose is held past the first one; the pose changes when the
            /// counter exceeds it, so every 4 updates.
            /// </summary>
            private const int ONE_FRAME_ANIME_COUNT = 3;

            /// <summary>
            /// Picks which set of three indices the animation cycles through: 24/26/28 when true,
            /// 68/69/70 when false.
            /// </summary>
            private bool m_isHata;
            private CombatObject m_uma;
            private Vector2 m_targetPoint;
            private Vector2 m_vec;
            private float m_speed;

            private int m_frame;
            private int m_animeCount;

            private int m_delay;
            private int m_proc;

            public void Initialize(CombatObject uma, bool isHata, float targetX, float targetY, float moveSpeed, int delay = 0)
            {
                // Same as the Vector2 overload, with the target given as separate coordinates.
                Initialize(uma, isHata, new Vector2(targetX, targetY), moveSpeed, delay);
            }

            public void Initialize(CombatObject uma, bool isHata, Vector2 targetPoint, float moveSpeed, int delay = 0)
            {
                m_uma = uma;
                m_isHata = isHata;
                m_targetPoint = targetPoint;
                m_speed = moveSpeed;
                m_delay = delay;
                m_animeCount = 0;

                // The object's current index sets the starting pose, so the cycle continues from
                // the pose the sprite already shows. Either index set is accepted whatever
                // m_isHata says, and the animation switches to the set m_isHata picks at its first
                // pose change.
                if (uma != null)
                {
                    switch (uma.GetIndex())
                    {
                        case 24:
                            m_frame = 0;
                            break;
                        case 26:
                            m_frame = 1;
                            break;
                        case 28:
                            m_frame = 2;
                            break;
                        case 68:
                            m_frame = 0;
                            break;
                        case 69:
                            m_frame = 1;
                            break;
                        case 70:
                            m_frame = 2;
                            break;
                        // An object showing any other index is dropped, and UpdateBase then ends
                        // the effect on its first update without touching the object.
                        default:
                            m_uma = null;
                            break;
                    }
                }

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    // The null check happens here rather than in Initialize, so a null or rejected
                    // object simply ends the effect. The break means the delay only starts
                    // counting on the next update.
                    case 0:
                        if (m_uma == null)
                        {
                            return false;
                        }
                        ++m_proc;
                        break;
                    case 1:
                        // Counted like the other delays, so a delay of 0 starts moving on the
                        // update after the null check.
                        if (--m_delay < 0)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 2;
                    case 2:
                        // The direction comes from the position at the moment the delay ends,
                        // normalized and scaled to m_speed. A gap of (30, 40) with speed 5 gives a
                        // step of (3, 4). It is not recomputed, so the object travels in one
                        // straight line.
                        m_vec = m_targetPoint - m_uma.GetPosition();
                        m_vec = m_vec.normalized;
                        m_vec = m_vec * m_speed;
                        ++m_proc;
                        goto case 3;
                    case 3:
                        // The counter runs 1 to 4 and the pose advances on the fourth update,
                        // cycling frames 0, 1, 2, 0 and so on.
                        if (++m_animeCount > ONE_FRAME_ANIME_COUNT)
                        {
                            m_animeCount = 0;

                            if (++m_frame > 2)
                            {
                                m_frame = 0;
                            }

                            if (m_isHata)
                            {
                                switch (m_frame)
                                {
                                    case 0:
                                        m_uma.SetIndex(24);
                                        break;
                                    case 1:
                                        m_uma.SetIndex(26);
                                        break;
                                    case 2:
                                        m_uma.SetIndex(28);
                                        break;
                                }
                            }
                            else
                            {
                                switch (m_frame)
                                {
                                    case 0:
                                        m_uma.SetIndex(68);
                                        break;
                                    case 1:
                                        m_uma.SetIndex(69);
                                        break;
                                    case 2:
                                        m_uma.SetIndex(70);
                                        break;
                                }
                            }
                        }

                        Vector2 uPos = m_uma.GetPosition();
                        // The same distance measure is applied to the remaining gap and to the
                        // step vector measured from the origin. When less than one step is left,
                        // the object snaps onto the target and the next update ends the effect, so
                        // it never passes the target.
                        if (InputManager.GetDistance2S(m_targetPoint, uPos) < InputManager.GetDistance2S(m_vec, new Vector2(0.0f, 0.0f)))
                        {
                            uPos = m_targetPoint;
                            ++m_proc;
                        }
                        else
                        {
                            uPos = uPos + m_vec;
                        }
                        // The position is written back on every update, both while stepping and on
                        // the snap.
                        m_uma.SetPosition(uPos);
                        break;
                    case 4:
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Throws an enemy-side unit back in a random jump, blinks its graphic, then sets its ux to
        /// -32. The jump stage and the blink stage share m_count: the jump advances it through
        /// FuncJump, and it is reset to 0 before blinking starts.
        /// </summary>
        private class RadomBoundIcanFly : IEffect
        {
            private MC_my_work[] m_yourUnit;
            private CombatCharacter m_yourGraphic;
            private int m_unitId;

            private float m_x;
            private float m_y;

            private float m_startX;
            private float m_startY;

            private float m_targetX;
            private float m_targetY;

            private int m_jumpHeight;
            private int m_count;

            private int m_delay;
            private int m_proc;

            /// <summary>
            /// Reads the unit's current screen position as both the start and the current point, so
            /// the jump begins exactly where the unit stands.
            /// </summary>
            public void Initialize(int unitId, int delay)
            {
                m_yourUnit = em.GetYourUnitWork(true);

                m_unitId = unitId;
                m_yourGraphic = em.m_graEneUnit[m_unitId];

                em.CalcUnitScreenPos(m_unitId, false, out m_x, out m_y);
                m_startX = m_x;
                m_startY = m_y;

                // The landing point is MDISP_OFSX to the left of the start, scattered by up to 20
                // screen units horizontally and 30 vertically, so units thrown together do not all
                // land on one spot.
                m_targetX = m_x - MDISP_OFSX + UnityEngine.Random.Range(-20.0f, 20.0f);
                m_targetY = m_y + UnityEngine.Random.Range(-30.0f, 30.0f);

                // Integer Random.Range excludes its upper bound, so the height runs from 180 up to
                // MY_GRAF_EX minus one.
                m_jumpHeight = UnityEngine.Random.Range(180, MY_GRAF_EX);
                m_count = 0;

                m_delay = delay;

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (--m_delay < 0)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 1;
                    case 1:
                        float resultX;
                        float resultY;
                        // FuncJump is given 30 and the random height. It advances m_count and the
                        // current point through ref and reports the point to show this update
                        // through resultX/resultY, and its return value tells whether the jump is
                        // done.
                        bool isEnd = FuncJump(30, m_jumpHeight, ref m_count, ref m_x, ref m_y, m_startX, m_startY, m_targetX, m_targetY, out resultX, out resultY);
                        int mcX;
                        int mcY;
                        // The shown point is converted and written every update, including the
                        // last one, so the unit ends on the landing spot.
                        em.ConvertScreenPosMc(resultX, resultY, out mcX, out mcY);
                        m_yourUnit[m_unitId].ux = mcX;
                        m_yourUnit[m_unitId].uy = mcY;

                        if (isEnd)
                        {
                            // m_count is reused as the blink counter, so it must be reset here
                            // before stage 2 reads it.
                            m_count = 0;
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 2;
                    case 2:
                        // Visibility toggles at counts 0, 2, …, 18 before the increment, which is
                        // ten toggles over 20 updates. An even number of toggles leaves the
                        // graphic as visible as it was when blinking began.
                        if (m_count++ % 2 == 0)
                        {
                            m_yourGraphic.SetVisibile(!m_yourGraphic.IsVisible());
                        }
                        if (m_count == 20)
                        {
                            // Only ux is changed, to -32; uy keeps the landing row.
                            m_yourUnit[m_unitId].ux = -32;
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 3;
                    case 3:
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Marks the unit 0 of one side with two pooled marker sprites, one after the other. It
        /// then slides that unit toward a screen edge while the markers follow it, and returns both
        /// markers to the pool when the move ends.
        /// </summary>
        private class LoseExit : IEffect
        {
            private bool m_isPlayer;

            private MC_my_work[] m_myUnitWork;
            private CombatObject[] m_batu;

            /// <summary>
            /// Child exit move, created in stage 2 and polled in stage 3.
            /// </summary>
            private UnitMove m_effect;

            private float m_screenX;
            private float m_screenY;

            private int m_wait;

            private int m_proc;

            /// <summary>
            /// Reserves both markers up front. If the pool cannot supply two, m_batu is null and
            /// the effect ends on its first update.
            /// </summary>
            public void Initialize(bool isPlayer)
            {
                m_isPlayer = isPlayer;

                m_myUnitWork = em.GetMyUnitWork(isPlayer);

                m_batu = new CombatObject[2];
                for (int i = 0; i < 2; ++i)
                {
                    m_batu[i] = em.GetNotUseObj(this);
                    if (m_batu[i] == null)
                    {
                        m_batu = null;
                        break;
                    }
                }
                if (m_batu != null)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        // Both markers share index 16 and palette 2 and differ only in
                        // orientation, since the second one is mirrored.
                        m_batu[i].SetIndex(16);
                        m_batu[i].SetPaletteIdx(2);
                    }
                    m_batu[1].SetIsLeft(false);
                }

                m_wait = 0;
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                // Marker offset from the unit's screen position: (16, -24) for the player and for
                // an enemy unit 0 whose uosize is 2, and (0, 0) for any other enemy unit 0. It is
                // recomputed every update from the current state.
                int ofx = 16;
                int ofy = -24;
                if (m_isPlayer == false && em.m_eneUnit[0].uosize != 2)
                {
                    ofx = 0;
                    ofy = 0;
                }

                switch (m_proc)
                {
                    case 0:
                        if (m_batu == null)
                        {
                            return false;
                        }
                        ++m_proc;
                        goto case 1;
                    case 1:
                        // Shows the first marker and plays E_BATU in the same update the effect
                        // starts, since stage 0 falls straight through.
                        em.CalcUnitScreenPos(0, m_isPlayer, out m_screenX, out m_screenY);
                        m_batu[0].SetVisible(true);
                        m_batu[0].SetPosition((m_screenX + ofx), (m_screenY + ofy));
                        sound_efect1(E_BATU);
                        ++m_proc;
                        break;
                    case 2:
                        // The pre-increment makes the second marker appear on the fourth update
                        // after the first one.
                        if (++m_wait > 3)
                        {
                            m_batu[1].SetVisible(true);
                            m_batu[1].SetPosition((m_screenX + ofx), (m_screenY + ofy));
                            m_wait = 0;

                            const int moveCount = 10;
                            // The exit is a child UnitMove: the player's unit heads for x 832 and
                            // the enemy's for x 128, keeping its current screen row. Facing is set
                            // directly on unit 0 just before.
                            m_effect = em.CreateEffect<UnitMove>();
                            if (m_isPlayer)
                            {
                                em.m_myUnit[0].anim_lr = false;
                                m_effect.InitializeSpeed(0, 832.0f, m_screenY, moveCount, m_isPlayer, 5, false);
                            }
                            else
                            {
                                em.m_eneUnit[0].anim_lr = true;
                                m_effect.InitializeSpeed(0, 128.0f, m_screenY, moveCount, m_isPlayer, 5, false);
                            }
                            em.ChangeOrder(m_effect);

                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 3;
                    case 3:
                        // The markers are repositioned from the unit's live position every update,
                        // so they ride along with the moving unit.
                        em.CalcUnitScreenPos(0, m_isPlayer, out m_screenX, out m_screenY);
                        for (int i = 0; i < 2; ++i)
                        {
                            m_batu[i].SetPosition((m_screenX + ofx), (m_screenY + ofy));
                        }

                        // Both markers go back to the pool only when the child move reports isend,
                        // and the effect ends in that same update.
                        if (m_effect.isend)
                        {
                            for (int i = 0; i < m_batu.Length; ++i)
                            {
                                em.UseObjReturn(m_batu[i], this);
                            }
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 4;
                    case 4:
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Draws a four-frame looping flag animation at the public m_x/m_y every update until End
        /// is called. It loads its own textures and sprite, and Release frees them.
        /// </summary>
        private class WhiteFlag : IEffect
        {
            /// <summary>
            /// Four textures, and each frame is held for FLAME_COUNT + 1 = 3 updates, since the
            /// change happens when the counter exceeds 2.
            /// </summary>
            private const int FLAME_NUM = 4;
            private const int FLAME_COUNT = 2;

            private int m_proc;

            private int m_flame;
            private int m_flameCount;

            /// <summary>
            /// Half the size of the first texture. Subtracting it when drawing centers the flag on
            /// m_x/m_y; it is taken from frame 1 only, so it centers every frame only while all
            /// frames share that size.
            /// </summary>
            private int offsetX;
            private int offsetY;
            /// <summary>
            /// Set by the owner after Initialize and read on every update, so a change moves the
            /// flag at the next draw.
            /// </summary>
            public float m_x;
            public float m_y;

            private Sprite m_flag;
            private Texture2D[] m_flagTexture;

            public void Initialize()
            {
                m_proc = 0;

                m_flagTexture = new Texture2D[FLAME_NUM];
                for (int i = 0; i < m_flagTexture.Length; ++i)
                {
                    // File names use two-digit numbers, giving cmb_flag_01.png through
                    // cmb_flag_04.png for i from 0 to 3.
                    m_flagTexture[i] = Util.LoadTexture("combat/cmb_flag_" + (i + 1).ToString("00") + ".png", false);
                }
                offsetX = m_flagTexture[0].width / 2;
                offsetY = m_flagTexture[0].height / 2;

                m_flag = new Sprite(false);
                m_flag.SetPriority(2799);
                m_flag.SetTexture(m_flagTexture[0], false);

                m_flame = 0;
                m_flameCount = 0;
            }

            /// <summary>
            /// Frees all four textures and ends the sprite. The texture array is cleared, so a
            /// second call skips the textures.
            /// </summary>
            public override void Release()
            {
                if (m_flagTexture != null)
                {
                    for (int i = 0; i < m_flagTexture.Length; ++i)
                    {
                        Util.Destroy(m_flagTexture[i]);
                    }
                    m_flagTexture = null;
                }
                if (m_flag != null)
                {
                    m_flag.Term();
                }
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // The counter goes 1, 2, 3 and the texture changes on the third update;
                        // frames wrap from 3 back to 0.
                        if (++m_flameCount > FLAME_COUNT)
                        {
                            if (++m_flame >= FLAME_NUM)
                            {
                                m_flame = 0;
                            }
                            m_flag.SetTexture(m_flagTexture[m_flame], false);
                            m_flameCount = 0;
                        }
                        // The flag is drawn every update, not only when the frame changes.
                        m_flag.Draw(m_x - offsetX, m_y - offsetY);
                        break;
                    case 1:
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Maps true to flip mode 3 and false to mode 1. It needs Initialize to have run,
            /// because m_flag is created there.
            /// </summary>
            public void SetFlip(bool sw)
            {
                m_flag.SetFlip(sw ? 3 : 1);
            }

            /// <summary>
            /// Ending is deferred: the next update returns false, and from then on the flag is no
            /// longer drawn.
            /// </summary>
            public void End()
            {
                m_proc = 1;
            }
        }

        /// <summary>
        /// A pooled object that spins in place at the public m_x/m_y until End is called, then goes
        /// back to the pool. Other effects move it by writing m_x/m_y each update.
        /// </summary>
        private class SpinCathrus : IEffect
        {
            private const int FLAME_NUM = 4;
            private const int FLAME_COUNT = 2;

            private int m_proc;

            private int m_flame;
            private int m_flameCount;

            public float m_x;
            public float m_y;
            private CombatObject m_obj;

            /// <summary>
            /// With an empty pool no object is taken, and the effect ends on its first update.
            /// </summary>
            public void Initialize()
            {
                m_obj = em.GetNotUseObj(this);
                if (m_obj != null)
                {
                    m_obj.SetVisible(true);
                    m_obj.SetIndex(44);
                    m_obj.SetPaletteIdx(20);
                }

                // Default position; ThrowWaponsPleased overwrites it right after calling
                // Initialize.
                m_x = 480.0f;
                m_y = 270.0f;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (m_obj == null)
                        {
                            return false;
                        }
                        // The pose changes every 3 updates and cycles through four poses: index 44
                        // then 45 upright, then 44 then 45 flipped both left-right and up-down.
                        // Two images therefore give four poses.
                        if (++m_flameCount > FLAME_COUNT)
                        {
                            if (++m_flame >= FLAME_NUM)
                            {
                                m_flame = 0;
                            }

                            if (m_flame == 0)
                            {
                                m_obj.SetIndex(44);
                                m_obj.SetIsLeft(true);
                                m_obj.SetIsUp(true);
                            }
                            else if (m_flame == 1)
                            {
                                m_obj.SetIndex(45);
                                m_obj.SetIsLeft(true);
                                m_obj.SetIsUp(true);
                            }
                            else if (m_flame == 2)
                            {
                                m_obj.SetIndex(44);
                                m_obj.SetIsLeft(false);
                                m_obj.SetIsUp(false);
                            }
                            else if (m_flame == 3)
                            {
                                m_obj.SetIndex(45);
                                m_obj.SetIsLeft(false);
                                m_obj.SetIsUp(false);
                            }
                            m_flameCount = 0;
                        }
                        // The position is applied every update, so a move written by the owner
                        // shows at once.
                        m_obj.SetPosition(m_x, m_y);
                        break;
                    // Returns the object before ending; with no object there is nothing to return.
                    case 1:
                        if (m_obj != null)
                        {
                            em.UseObjReturn(m_obj, this);
                        }
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Takes effect only on the next update, which returns the object and ends the effect.
            /// </summary>
            public void End()
            {
                m_proc = 1;
            }
        }

        /// <summary>
        /// Throws a spinning object out of a unit in a random arc, then makes the unit jump once
        /// the throw lands, and ends after that jump. Children are created in order: the spinning
        /// object when the delay ends, and the unit jump on the update after landing.
        /// </summary>
        private class ThrowWaponsPleased : IEffect
        {
            private int m_proc;

            private int m_unitId;
            private bool m_isPlayer;
            private int m_delay;

            /// <summary>
            /// Spinning object created in stage 1; this effect sets its position on every update of
            /// the throw.
            /// </summary>
            private SpinCathrus m_weapon;

            private float m_pointX;
            private float m_pointY;

            private float m_startX;
            private float m_startY;

            private float m_targetX;
            private float m_targetY;

            private int m_jumpHeight;
            private int m_count;

            private UnitJump m_unitJump;

            public void Initialize(int unitId, bool isPlayer, int delay = 0)
            {
                m_proc = 0;

                m_unitId = unitId;
                m_isPlayer = isPlayer;
                m_delay = delay;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (--m_delay < 0)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 1;
                    case 1:
                        // The start point, landing spot and height are fixed when the delay ends,
                        // from the unit's position at that time. The landing spot is scattered by
                        // up to 60 horizontally and 30 vertically.
                        em.CalcUnitScreenPos(m_unitId, m_isPlayer, out m_pointX, out m_pointY);

                        m_startX = m_pointX;
                        m_startY = m_pointY;

                        m_targetX = UnityEngine.Random.Range(-60.0f, 60.0f) + m_startX;
                        m_targetY = UnityEngine.Random.Range(-30.0f, 30.0f) + m_startY;

                        // Integer Random.Range excludes its top value, so the height runs from 180
                        // to MY_GRAF_EX minus one.
                        m_jumpHeight = UnityEngine.Random.Range(180, MY_GRAF_EX);
                        m_count = 0;

                        m_weapon = em.CreateEffect<SpinCathrus>();
                        m_weapon.Initialize();
                        m_weapon.m_x = m_startX;
                        m_weapon.m_y = m_startY;

                        ++m_proc;
                        goto case 2;
                    case 2:
                        float resultX;
                        float resultY;
                        // FuncJump's first argument is a sixth of the height, using integer
                        // division: a height of 180 gives 30, and 185 also gives 30. The result
                        // point is copied to the spinning object every update.
                        bool isEnd = FuncJump(m_jumpHeight / 6, m_jumpHeight, ref m_count, ref m_pointX, ref m_pointY, m_startX, m_startY, m_targetX, m_targetY, out resultX, out resultY);
                        m_weapon.m_x = resultX;
                        m_weapon.m_y = resultY;

                        if (isEnd)
                        {
                            ++m_proc;
                            // The spinning object returns itself to the pool on its next update.
                            // The break delays the unit jump to this effect's next update.
                            m_weapon.End();
                        }
                        break;
                    case 3:
                        m_unitJump = em.CreateEffect<UnitJump>();
                        // The unit jump is a separate effect; this one stays alive only to poll it
                        // in stage 4.
                        m_unitJump.Initialize(m_unitId, m_isPlayer, 2, 5);
                        ++m_proc;
                        break;
                    case 4:
                        if (m_unitJump.isend)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 5;
                    case 5:
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Drops one pooled object from y 56 at a given x. It falls at a speed chosen by type with
        /// a slight leftward drift, and the object is returned once it reaches y 488.
        /// </summary>
        private class ObjRain : IEffect
        {
            private int m_proc;

            private int m_type;

            private int m_delay;

            private CombatObject m_obj;

            private float m_x;
            private float m_y;

            private float m_vecX;
            private float m_vecY;

            /// <summary>
            /// x is the start column, type 0, 1 or 2 picks the fall speed, and delay is counted in
            /// updates.
            /// </summary>
            public void Initialize(int type, float x, int delay)
            {
                m_proc = 0;

                m_type = type;

                m_delay = delay;

                m_x = x;
                m_y = 56.0f;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (--m_delay < 0)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 1;
                    case 1:
                        // The object is taken only when the delay ends, not in Initialize, so a
                        // drop that is still waiting holds no pool object. An empty pool ends the
                        // effect with nothing drawn.
                        m_obj = em.GetNotUseObj(this);
                        if (m_obj != null)
                        {
                            m_obj.SetVisible(true);
                            m_obj.SetIndex(18);
                            m_obj.SetPaletteIdx(16);

                            m_obj.SetPosition(m_x, m_y);

                            // Per update, type 0 falls 20 and drifts 1 left, type 1 falls 25 and
                            // drifts 2, and type 2 falls 35 and drifts 5.
                            if (m_type == 0)
                            {
                                m_vecY = 20.0f;
                                m_vecX = -1.0f;
                            }
                            else if (m_type == 1)
                            {
                                m_vecY = 25.0f;
                                m_vecX = -2.0f;
                            }
                            else if (m_type == 2)
                            {
                                m_vecY = 35.0f;
                                m_vecX = -5.0f;
                            }

                            ++m_proc;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case 2:
                        m_x = m_x + m_vecX;
                        m_y = m_y + m_vecY;
                        m_obj.SetPosition(m_x, m_y);
                        // Worked example: type 0 from y 56 reaches 476 after 21 steps and 496
                        // after 22, so it is returned on the 22nd step. Type 2 takes 13 steps (56
                        // + 13 × 35 = 511) and drifts 65 to the left.
                        if (m_y >= 488.0f)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 3;
                    case 3:
                        // Returns the object and ends in the same update it passes the bottom
                        // line.
                        em.UseObjReturn(m_obj, this);
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Brings one unit onto the field. The unit is placed beside its home position, then a
        /// child UnitMove slides it back home at m_speed. With isNotStop false, it waits off its
        /// mark until MoveStart is called.
        /// </summary>
        private class ObjUnitDisplayEntry : IEffect
        {
            private int m_proc;

            private int m_unitId;
            private bool m_isPlayer;

            private float m_speed;
            private bool m_isNotStop;

            private UnitMove m_unitMove;

            private float m_targetX;
            private float m_targetY;

            private MC_my_work[] m_myUnitWork;

            /// <summary>
            /// The default speed is 8, and by default the move starts without waiting.
            /// </summary>
            public void Initialize(int unitId, bool isPlayer, float speed = 8.0f, bool isNotStop = true)
            {
                m_proc = 0;

                m_unitId = unitId;
                m_isPlayer = isPlayer;
                m_speed = speed;
                m_isNotStop = isNotStop;

                m_myUnitWork = em.GetMyUnitWork(m_isPlayer);
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // The home position is read on the first update and kept as the target of
                        // the move.
                        em.CalcUnitScreenPos(m_unitId, m_isPlayer, out m_targetX, out m_targetY);
                        float firstX;
                        // Player units start 192 to the right of home and enemy units 128 to the
                        // left; for example, a player home x of 600 starts at 792.
                        if (m_isPlayer)
                        {
                            firstX = m_targetX + 192.0f;
                        }
                        else
                        {
                            firstX = m_targetX - 128.0f;
                        }
                        float firstY = m_targetY;
                        int firstMcX;
                        int firstMcY;
                        em.ConvertScreenPosMc(firstX, firstY, out firstMcX, out firstMcY);
                        m_myUnitWork[m_unitId].ux = firstMcX;
                        m_myUnitWork[m_unitId].uy = firstMcY;

                        // Stage 1 is the wait for MoveStart. With isNotStop the effect skips it
                        // and creates the move in this same update.
                        ++m_proc;
                        if (m_isNotStop)
                        {
                            m_proc = 2;
                        }
                        else
                        {
                            break;
                        }
                        goto case 2;
                    case 2:
                        m_unitMove = em.CreateEffect<UnitMove>();
                        m_unitMove.InitializeSpeed(m_unitId, m_targetX, m_targetY, m_speed, m_isPlayer, 0, false);
                        ++m_proc;
                        break;
                    case 3:
                        if (m_unitMove.isend)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 4;
                    case 4:
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Has effect only while the entry is waiting in stage 1. Called earlier, before the
            /// first update has placed the unit, it is ignored and the effect will still wait.
            /// </summary>
            public void MoveStart()
            {
                if (m_proc == 1)
                {
                    m_proc = 2;
                }
            }
        }

        /// <summary>
        /// Moves every living unit of one side horizontally to x 128 (isLeft) or x 832, each in its
        /// own UnitMove that keeps the unit's current row. It ends when all of those moves have
        /// finished.
        /// </summary>
        private class AliveUnitOutDisplay : IEffect
        {
            private int m_proc;

            private bool m_isPlayer;
            private bool m_isLeft;

            private float m_speed;

            private UnitMove[] m_unitMove;

            public void Initialize(bool isPlayer,bool isLeft, float speed)
            {
                m_proc = 0;

                m_isPlayer = isPlayer;
                m_isLeft = isLeft;
                m_speed = speed;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        float baseX;
                        if (m_isLeft)
                        {
                            baseX = 128.0f;
                        }
                        else
                        {
                            baseX = 832.0f;
                        }

                        // The alive list is read on this effect's first update, so which units
                        // move depends on their state at that moment, not at Initialize.
                        List<int> aliveUnit = em.GetAliveUnitIdList(m_isPlayer);
                        m_unitMove = new UnitMove[aliveUnit.Count];
                        for (int i = 0; i < m_unitMove.Length; ++i)
                        {
                            int unitId = aliveUnit[i];

                            float x;
                            float y;
                            em.CalcUnitScreenPos(unitId, m_isPlayer, out x, out y);

                            m_unitMove[i] = em.CreateEffect<UnitMove>();
                            // Each unit keeps its own screen y, so only x changes. The last
                            // argument here is true, while the other moves in this file pass
                            // false.
                            m_unitMove[i].InitializeSpeed(unitId, baseX, y, m_speed, m_isPlayer, 0, true);
                        }

                        ++m_proc;
                        break;
                    case 1:
                        // Waits until every child move has finished; the array is checked as a
                        // whole.
                        if (IsEffectEnd(m_unitMove))
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 2;
                    case 2:
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Runs an ObjUnitDisplayEntry for every living unit of one side and ends once all have
        /// arrived. MoveStart releases the entries that are waiting for it.
        /// </summary>
        private class UnitDisplayEntry : IEffect
        {
            private int m_proc;

            private bool m_isPlayer;

            private float m_speed;
            private bool m_isNotStop;

            private ObjUnitDisplayEntry[] m_entry;

            public void Initialize(bool isPlayer, float speed, bool isNotStop = true)
            {
                m_proc = 0;

                m_isPlayer = isPlayer;
                m_speed = speed;
                m_isNotStop = isNotStop;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        List<int> aliveUnit = em.GetAliveUnitIdList(m_isPlayer);

                        // For the enemy side, each living unit's table position is first set from
                        // its CalcUnitScreenPos result, converted to unit coordinates, before the
                        // entries are created.
                        if (m_isPlayer == false)
                        {
                            MC_my_work[] yourUnitWork = em.GetYourUnitWork(true);
                            for (int i = 0; i < aliveUnit.Count; ++i)
                            {
                                int unitId = aliveUnit[i];
                                float x;
                                float y;
                                em.CalcUnitScreenPos(unitId, false, out x, out y);
                                int mcX;
                                int mcY;
                                em.ConvertScreenPosMc(x, y, out mcX, out mcY);
                                yourUnitWork[unitId].ux = mcX;
                                yourUnitWork[unitId].uy = mcY;
                            }
                        }

                        m_entry = new ObjUnitDisplayEntry[aliveUnit.Count];
                        for (int i = 0; i < m_entry.Length; ++i)
                        {
                            m_entry[i] = em.CreateEffect<ObjUnitDisplayEntry>();
                            // Entries are created and given their unit here. Their own first
                            // update comes later, and only then do they reach the waiting stage.
                            m_entry[i].Initialize(aliveUnit[i], m_isPlayer, m_speed, m_isNotStop);
                        }

                        ++m_proc;
                        break;
                    case 1:
                        if (IsEffectEnd(m_entry))
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 2;
                    case 2:
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Forwards to every entry. Before this effect's first update m_entry is null, so the
            /// call does nothing. Entries accept it only after they have placed their unit and are
            /// waiting, so a call made too early leaves them waiting.
            /// </summary>
            public void MoveStart()
            {
                if (m_entry != null)
                {
                    for (int i = 0; i < m_entry.Length; ++i)
                    {
                        m_entry[i].MoveStart();
                    }
                }
            }
        }

        /// <summary>
        /// A pooled object animated through four indices starting at E_AME. It is shown at the
        /// public m_x/m_y and faces by m_isLeft until End returns it to the pool.
        /// </summary>
        private class ObjNightAttackUnit : IEffect
        {
            /// <summary>
            /// The pose changes when the counter exceeds 3, which is every 4 updates, cycling E_AME
            /// to E_AME + 3.
            /// </summary>
            private const int ONE_FRAME_ANIME_COUNT = 3;

            private int m_proc;

            private int m_animeCount;
            private int m_frame;

            public float m_x;
            public float m_y;
            public bool m_isLeft;

            private CombatObject m_obj;

            public void Initialize()
            {
                m_proc = 0;

                m_animeCount = 0;
                m_frame = 0;

                m_isLeft = true;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // The object is taken on the first update. An empty pool ends the effect
                        // at once, and a later End then has no effect.
                        m_obj = em.GetNotUseObj(this);
                        if (m_obj != null)
                        {
                            m_obj.SetVisible(true);
                            m_obj.SetIndex(E_AME);
                            m_obj.SetPaletteIdx(104);

                            ++m_proc;
                        }
                        else
                        {
                            return false;
                        }
                        goto case 1;
                    case 1:
                        if (++m_animeCount > ONE_FRAME_ANIME_COUNT)
                        {
                            m_animeCount = 0;

                            if (++m_frame > 3)
                            {
                                m_frame = 0;
                            }

                            m_obj.SetIndex(E_AME + m_frame);
                        }

                        // Position and facing are reapplied every update from the public fields
                        // the owner writes.
                        m_obj.SetPosition(m_x, m_y);
                        m_obj.SetIsLeft(m_isLeft);

                        break;
                    case 2:
                        em.UseObjReturn(m_obj, this);
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Honored only once the object is shown (stage 1), and the next update then returns
            /// the object to the pool. A call before the first update is ignored and the object
            /// stays.
            /// </summary>
            public void End()
            {
                if (m_proc == 1)
                {
                    ++m_proc;
                }
            }
        }

        /// <summary>
        /// Runs one night-attack figure. After the delay an ObjNightAttackUnit appears at x 176 and
        /// runs at 10 per update to jumpX on its start row. It then pauses and leaps up and to the
        /// right in a sine arc before being told to end. This effect drives the child by writing
        /// its m_x/m_y every update.
        /// </summary>
        private class ObjNightAttackFunc : IEffect
        {
            private const float MOVE_SPEED = 10.0f;
            /// <summary>
            /// The pause after the run lasts JUMP_START_DERLAY + 1 = 6 updates, because the counter
            /// must exceed this value.
            /// </summary>
            private const int JUMP_START_DERLAY = 5;

            private int m_proc;

            private int m_delay;

            private int m_count;
            private float m_x;
            private float m_y;

            private float m_jumpX;
            private float m_jumpY;

            private float m_vecX;
            private float m_vecY;

            private ObjNightAttackUnit m_objUnit;

            public void Initialize(float startY, float jumpX, int delay = 0)
            {
                m_proc = 0;

                m_x = 176.0f;
                m_y = startY;

                m_jumpX = jumpX;
                // The jump point is on the start row, so the run is horizontal.
                m_jumpY = m_y;

                m_delay = delay;
                m_count = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (--m_delay < 0)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 1;
                    case 1:
                        m_objUnit = em.CreateEffect<ObjNightAttackUnit>();
                        m_objUnit.Initialize();
                        m_objUnit.m_x = m_x;
                        m_objUnit.m_y = m_y;
                        m_objUnit.m_isLeft = false;

                        m_vecX = m_jumpX - m_x;
                        m_vecY = m_jumpY - m_y;

                        // The run vector is scaled to length MOVE_SPEED. For a jumpX of 300 from x
                        // 176 the gap is (124, 0) and the step becomes (10, 0).
                        float subDist = InputManager.GetDistance(new Vector2(0.0f, 0.0f), new Vector2(m_vecX, m_vecY));
                        m_vecX = m_vecX / subDist * MOVE_SPEED;
                        m_vecY = m_vecY / subDist * MOVE_SPEED;

                        ++m_proc;
                        break;
                    case 2:
                        m_x += m_vecX;
                        m_y += m_vecY;

                        // Stops when one more step would leave the figure farther from jumpX than
                        // it is now, then snaps to jumpX. In the example above, x reaches 296
                        // after 12 steps; a gap of 4 is less than 6 (the gap at 306), so it snaps
                        // to 300.
                        if (Mathf.Abs(m_jumpX - m_x) < Mathf.Abs(m_jumpX - (m_x + m_vecX)))
                        {
                            m_x = m_jumpX;
                            m_y = m_jumpY;
                            ++m_proc;
                        }

                        m_objUnit.m_x = m_x;
                        m_objUnit.m_y = m_y;
                        break;
                    case 3:
                        // The sound plays when the pause ends, in the same update as the switch to
                        // the leap.
                        if (++m_count > JUMP_START_DERLAY)
                        {
                            m_count = 0;
                            ++m_proc;

                            sound_efect1(E_JOU1);
                        }
                        break;
                    case 4:
                        ++m_count;

                        float posX;
                        float posY;

                        const float JUMP_Y = 200.0f;
                        const int JUMP_SPEED = 15;

                        // Drifts 2.5 to the right per update while rising; m_y stays on the row,
                        // and only the shown y is lifted.
                        m_x += 0.5f * 5.0f;
                        posX = m_x;
                        // The lift is sin(π/2 · count/15) × 200, so the figure rises quickly and
                        // eases to 200 above the row at count 15. At count 5 the lift is sin(π/6)
                        // × 200 = 100.
                        posY = m_y - Mathf.Sin(Mathf.PI * ((float)m_count / JUMP_SPEED) * 0.5f) * JUMP_Y;

                        m_objUnit.m_x = posX;
                        m_objUnit.m_y = posY;
                        // The leap also ends early if the shown y reaches 48 or less.
                        if (m_count == JUMP_SPEED || posY <= 48.0f)
                        {
                            ++m_proc;
                        }
                        else
                        {
                            break;
                        }
                        goto case 5;
                    case 5:
                        // The child returns its object on its own next update; this effect ends
                        // now.
                        m_objUnit.End();
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Plays a morale-up display on a list of units of one side. For each unit an ObjDrawOnUnit
        /// is created with a UnitJump chained after it, E_PUP plays, and the effect ends when all
        /// the jumps have finished.
        /// </summary>
        private class EffectMoralUp : IEffect
        {
            private IEffect[] m_effectTable;
            private int m_effectNum;

            private int m_proc;

            private bool m_isPlayer;
            private List<int> m_myUnitIdList;

            private int m_endCount;

            private MC_my_work[] m_myUnit;

            /// <summary>
            /// myUnitIdList is kept by reference, not copied, and stage 0 reads it on the first
            /// update.
            /// </summary>
            public void Initialize(bool isPlayer,List<int> myUnitIdList)
            {
                m_isPlayer = isPlayer;
                m_myUnitIdList = myUnitIdList;

                if (m_isPlayer)
                {
                    m_myUnit = em.m_myUnit;
                }
                else
                {
                    m_myUnit = em.m_eneUnit;
                }

                // The table holds one slot per unit of the side, so the id list must not have more
                // entries than the side has units.
                m_effectTable = new IEffect[m_myUnit.Length];
            }

            protected override bool UpdateBase()
            {
                // Before any stage logic runs, a recorded jump that is still running keeps the
                // effect alive. Once all have ended the count is reset, so this check is skipped
                // on later updates.
                if (m_effectNum > 0)
                {
                    for (int i = 0; i < m_effectNum; ++i)
                    {
                        if (m_effectTable[i].isend == false)
                        {
                            return true;
                        }
                    }
                    m_effectNum = 0;
                }

                switch (m_proc)
                {
                    case 0:
                        const int jump_x = 5;
                        const int jump_y = 25;

                        for (int x = 0; x < 20; ++x)
                        {
                            for (int y = 0; ; ++y)
                            {
                                // Walks the list as a grid 20 wide, column by column. With 45 ids,
                                // column 0 takes indices 0, 20 and 40, and column 5 takes 5 and
                                // 25. Every id is visited once, and ids in the same column get the
                                // same value, 5 + x.
                                int listIndex = x + 20 * y;
                                if (listIndex >= m_myUnitIdList.Count)
                                {
                                    break;
                                }

                                int unitId = m_myUnitIdList[listIndex];

                                ObjDrawOnUnit draw = em.CreateEffect<ObjDrawOnUnit>();
                                draw.Initialize(unitId, 6, 2, m_isPlayer, jump_x + x, jump_y);
                                // The UnitJump is registered to follow the ObjDrawOnUnit, and its
                                // reference is kept so this effect can wait for it.
                                m_effectTable[m_effectNum] = draw.CreateNextRegistEffect<UnitJump>();
                                ((UnitJump)m_effectTable[m_effectNum]).Initialize(unitId, m_isPlayer, 2, 0);
                                ++m_effectNum;
                            }
                        }

                        sound_efect1(E_PUP);

                        ++m_proc;
                        break;
                    case 1:
                        if (IsEffectEnd(m_effectTable))
                        {
                            return false;
                        }
                        break;
                }

                return true;
            }
        }

        private partial class EffectAssault : IEffect
        {
            private int m_effectNum;

            private MC_my_work[] m_myUnitWork;
            private MC_my_work[] m_yourUnitWork;

            private List<int> m_myUnit;
            private List<int> m_yourUnit;

            private int m_army;
            private int m_proc;
            private int m_delay;
            private int m_count;

            private bool m_isPlayer;

            private ObjDrawOnUnit[] m_drawOnUnit;
            private UnitJump[] m_unitJump;
            private ObjUnitColorAnime[] m_unitColorAnime;

            /// <summary>
            /// Stores the side, the delay and the two id lists, keeping the lists by reference, and
            /// fetches the unit tables of both sides through GetUnitWork.
            /// </summary>
            public void Initialize(bool isPlayer, List<int> myUnit,List<int> yourUnit, int delay = 0)
            {
                m_isPlayer = isPlayer;
                m_delay = delay;
                m_myUnit = myUnit;
                m_yourUnit = yourUnit;
                em.GetUnitWork(m_isPlayer, out m_myUnitWork, out m_yourUnitWork);
            }
        }
    }
}
