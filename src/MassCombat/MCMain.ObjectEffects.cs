/*
 * Drives the mass-combat visual effects as small state machines nested in MCMain: each UpdateBase
 * switches on m_proc, where break waits for the next update and goto case runs the next state in
 * the same update. UpdateBase returns true while steps remain and false from its final state.
 * Delays count whole updates. Most effects take a display object with em.GetNotUseObj, end at once
 * if it is null, and hand it back with em.UseObjReturn before finishing. Composite effects create
 * children with em.CreateEffect and poll their isend or IsEffectEnd: ObjExplosionUnit chains
 * ObjExplosion, ObjThrowTorchUnit starts UnitJump and ObjThrowTorch, ObjUnitShootGraphic spawns
 * ObjArrowShotStoningTroops, and EffectWoodsArcher spawns ObjWoodsArcher.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.SceneManagement;

namespace MassCombat
{
    public partial class MCMain
    {
        /// <summary>
		/// ウッズアーチャー演出
		/// </summary>
		private partial class EffectWoodsArcher : IEffect
        {
            /// <summary>
            /// State machine over m_proc with four states. State 0 waits, state 1 spawns the archer
            /// objects, state 2 waits for them to finish and state 3 ends the effect.
            /// </summary>
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Spawning waits until em.Count() is at most one. While it is higher, this
                        // state breaks and checks again on the next update.
                        if (em.Count() <= 1)
                        {
                            m_proc++;
                        }
                        else
                        {
                            break;
                        }
                        goto case 1;
                    case 1:
                        // One ObjWoodsArcher is created per entry of m_effectTable, so the table's
                        // length sets how many are spawned.
                        for (int i = 0; i < m_effectTable.Length; i++)
                        {
                            m_effectTable[i] = em.CreateEffect<ObjWoodsArcher>();
                        }

                        // Only entries 0 to 2 are initialized, each with its own argument pair.
                        // The table therefore needs at least three entries, or this indexing
                        // throws.
                        m_effectTable[0].Initialize(1, 0);
                        m_effectTable[1].Initialize(0, 4);
                        m_effectTable[2].Initialize(2, 8);

                        sound_efect1(E_FUKUHEI1);
                        m_proc++;
                        break;
                    case 2:
                        // The effect stays here until IsEffectEnd reports on the whole table. It
                        // then falls through and finishes in the same update.
                        if (IsEffectEnd(m_effectTable))
                        {
                            m_proc++;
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
		/// ユニットの上で描画するオブジェクト
		/// </summary>
		private class ObjDrawOnUnit : IEffect
        {
            private int m_proc;
            private int m_delay;
            private int m_endDelay;
            private int m_objId;
            private int m_palId;
            private CombatObject m_obj;
            private int m_count;
            /// <summary>
            /// Number of extra shake turns left for states 3 and 4. Initialize sets it to 3.
            /// </summary>
            private int m_buruburu;
            private float m_x;
            private float m_y;

            /// <summary>
            /// Copies the unit's screen position once, so the object does not follow the unit if
            /// the unit moves later. The display object is not taken here; state 1 takes it after
            /// the delay runs out.
            /// </summary>
            public void Initialize(int unitId, int objImageIdx, int paletteIdx, bool isPlayer, int delay = 0, int endDelay = 0)
            {
                m_proc = 0;
                m_objId = objImageIdx;
                m_palId = paletteIdx;
                m_delay = delay;
                m_endDelay = endDelay;

                var unitWork = em.GetUnit(unitId, isPlayer);
                m_x = unitWork.screen_x;
                m_y = unitWork.screen_y;

                m_buruburu = 3;
            }

            /// <summary>
            /// Runs in order: wait for the delay, take and show the object, rise, shake, hold, wait
            /// for endDelay, then return the object.
            /// </summary>
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // The delay counts updates. With delay 2 the test sees 1 and then 0 and
                        // breaks twice, and -1 moves on in the third update. Delay 0 moves on at
                        // once.
                        if ((--m_delay) >= 0)
                        {
                            break;
                        }
                        m_proc++;
                        goto case 1;
                    case 1:
                        // If no object is free, the effect ends here, having drawn nothing and
                        // holding nothing to return.
                        m_obj = em.GetNotUseObj(this);

                        if (m_obj != null)
                        {
                            // 画面に出す
                            m_obj.SetVisible(true);
                            // 先を立てるコマ
                            m_obj.SetIndex(m_objId);
                            m_obj.SetPaletteIdx(m_palId);
                            m_obj.SetPosition(m_x, m_y);
                            // 上シーン時間
                            m_count = 2;
                            m_proc++;
                        }
                        else
                        {
                            return false;
                        }
                        goto case 2;
                    case 2:
                        // The object moves 15 per update. With m_count 2 this state runs three
                        // updates (count 1, 0, -1), so it moves 45 in total before the shake
                        // starts.
                        m_y -= 15;
                        m_obj.SetPosition(m_x, m_y);

                        if ((--m_count) >= 0)
                        {
                            break;
                        }
                        m_proc++;
                        // Seeding m_count with 1 lets state 3 apply its y+1 step on the next
                        // update before the first hand-over to state 4.
                        m_count = 1;
                        break;
                    // States 3 and 4 alternate one update each: state 3 adds one to y and state 4
                    // subtracts one, so the object jitters in place. Traced from m_buruburu 3, y+1
                    // runs four times and y-1 three times. The counter then drops below zero and
                    // the effect goes to state 5, with y left one greater than after the rise.
                    case 3:
                        if ((--m_count) >= 0)
                        {
                            m_y++;
                            m_obj.SetPosition(m_x, m_y);
                            break;
                        }
                        if ((--m_buruburu) < 0)
                        {
                            m_proc = 5;
                            // State 5 decrements this in the same update, so the hold breaks on 5
                            // down to 0 and leaves for state 6 on the seventh decrement.
                            m_count = 6;
                            goto case 5;
                        }
                        m_count = 1;
                        m_proc = 4;
                        goto case 4;
                    case 4:
                        // Once this state's single step is used up, control goes back to state 3
                        // in the same update, and that is where m_buruburu is counted down.
                        if ((--m_count) < 0)
                        {
                            m_count = 1;
                            m_proc = 3;
                            goto case 3;
                        }
                        m_y--;
                        m_obj.SetPosition(m_x, m_y);
                        break;
                    case 5:
                        if ((--m_count) >= 0)
                        {
                            break;
                        }
                        m_proc++;
                        break;
                    case 6:
                        // endDelay counts down the same way as the start delay. With the default
                        // 0, the object is returned on the first update spent in this state.
                        if ((--m_endDelay) >= 0)
                        {
                            break;
                        }
                        m_proc++;
                        goto case 7;
                    case 7:
                        // The object is handed back with the same owner it was taken with, just
                        // before the effect reports that it is done.
                        em.UseObjReturn(m_obj, this);
                        return false;
                }

                return true;
            }
        }

		/// <summary>
		/// 爆発
		/// </summary>
		private class ObjExplosion : IEffect
        {
            /// <summary>
            /// Number of extra updates each image stays in state 3. Each image is set in one update
            /// and held through two more, so the five images take fifteen updates, and the object
            /// is returned on the sixteenth.
            /// </summary>
            private const int FEAME_WEIGHT = 2;
            private int m_delay;
            /// <summary>
            /// Image indices shown in order, one per animation step. The table's length decides
            /// when the animation ends.
            /// </summary>
            readonly private int[] imageIdxTable = { 36, 38, 33, 35, 37 };
            private int m_proc;
            private int m_flame;
            private int m_frameWeight;
            private CombatObject m_obj;

            /// <summary>
            /// Takes the object and shows it at (x, y) straight away. If none is free, m_obj stays
            /// null and the first update ends the effect.
            /// </summary>
            public void Initialize(float x, float y, int delay = 0)
            {
                m_obj = em.GetNotUseObj(this);
                if (m_obj != null)
                {
                    m_obj.SetVisible(true);
                    m_obj.SetPosition(x, y);
                    this.m_proc = 0;
                    this.m_flame = 0;
                }
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    // State 0 only checks the object and then waits for the next update. Even with
                    // a free object, one update passes before the sound and the first image.
                    case 0:
                        if (m_obj == null)
                        {
                            return false;
                        }
                        ++m_proc;
                        break;
                    case 1:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        ++m_proc;
                        // The sound plays once, when the wait ends, in the same update as the
                        // first image.
                        sound_efect1(E_BAKU2);
                        goto case 2;
                    case 2:
                        m_obj.SetIndex(imageIdxTable[m_flame]);
                        m_obj.SetPaletteIdx(3);
                        m_frameWeight = FEAME_WEIGHT;
                        ++m_proc;
                        break;
                    case 3:
                        // When the weight reaches zero, the frame index advances. Reaching
                        // imageIdxTable.Length moves on to cleanup; otherwise the effect steps
                        // back to state 2 and shows the next image on the next update.
                        if (--m_frameWeight == 0)
                        {
                            if (++m_flame == imageIdxTable.Length)
                            {
                                ++m_proc;
                            }
                            else
                            {
                                --m_proc;
                            }
                        }
                        break;
                    case 4:
                        // The object is returned in its own update, after the last image has been
                        // held for its full weight.
                        em.UseObjReturn(m_obj, this);
                        ++m_proc;
                        goto case 5;
                    case 5:
                        return false;
                }
                return true;
            }
        }

		/// <summary>
		/// 爆破
		/// </summary>
		private class ObjExplosionUnit : IEffect
        {
            /// <summary>
            /// Number of explosions played one after another over the unit.
            /// </summary>
            private const int TIMES = 5;
            private ObjExplosion m_explosion;
            private int m_unitId;
            private int m_count;
            /// <summary>
            /// Offsets added to the unit position, one per explosion. Initialize fills only entries
            /// 1 and up, so entry 0 stays (0, 0) and the first explosion sits exactly on the unit.
            /// </summary>
            readonly private Vector2[] m_posTable = new Vector2[TIMES];
            private MC_my_work[] m_unit;
            private int m_proc;
            private int m_delay;
            private bool m_isPlayer;

            /// <summary>
            /// Picks the side's unit array from isPlayer and rolls this run's random offsets.
            /// m_count starts at 0, so the explosions use the table in order.
            /// </summary>
            public void Initialize(int unitId, bool isPlayer, int delay = 0)
            {
                m_isPlayer = isPlayer;
                m_unitId = unitId;
                m_count = 0;

                m_unit = isPlayer ? em.m_myUnit : em.m_eneUnit;

                for (int i = 1; i < m_posTable.Length; ++i)
                {
                    // Each axis is drawn between -64 and 64 with Unity's float Random.Range, so
                    // the later blasts scatter within a 128-wide square around the unit.
                    m_posTable[i].x = UnityEngine.Random.Range(-64f, 64f);
                    m_posTable[i].y = UnityEngine.Random.Range(-64f, 64f);
                }
                m_proc = 0;
                m_delay = delay;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        ++m_proc;
                        goto case 1;
                    case 1:
                        // The unit's screen position is read fresh for every explosion, and the
                        // unit is hidden again each time, before the blast is created.
                        var tmp = new Vector2();
                        tmp.x = m_unit[m_unitId].screen_x;
                        tmp.y = m_unit[m_unitId].screen_y;

                        GameCore.m_masscombat.UnitHide(m_unitId, m_isPlayer);

                        tmp.x += m_posTable[m_count].x;
                        tmp.y += m_posTable[m_count].y;

                        // Example: a unit at (300, 200) with offset (-20, 35) for this count gives
                        // an explosion at (280, 235).
                        m_explosion = em.CreateEffect<ObjExplosion>();
                        m_explosion.Initialize(tmp.x, tmp.y, 0);
                        ++m_proc;
                        break;
                    case 2:
                        // Only one child explosion exists at a time, and this state waits for its
                        // isend before starting the next.
                        if (!m_explosion.isend)
                        {
                            break;
                        }

                        // After the fifth explosion finishes (m_count reaches TIMES), the effect
                        // ends in the same update. Otherwise it goes back to state 1 and starts
                        // the next blast at once, with no idle update in between.
                        if (++m_count == TIMES)
                        {
                            ++m_proc;
                            goto case 3;
                        }
                        --m_proc;
                        goto case 1;
                    case 3:
                        return false;
                }
                return true;
            }
        }

		/// <summary>
		/// 松明投げ
		/// </summary>
		private class ObjThrowTorch : IEffect
        {
            private float m_x;
            private float m_y;
            private float m_startPosX;
            private float m_startPosY;
            private float m_targetX;
            private float m_targetY;
            private int m_picId;
            private CombatObject m_obj;
            private int m_moveCount;
            private int m_proc;

            /// <summary>
            /// Takes the object and stores the start and target points. Each update, m_x and m_y go
            /// to FuncJump by ref, while m_startPosX and m_startPosY stay fixed. With no free
            /// object only m_proc is reset, and the first update ends the effect.
            /// </summary>
            public void Initialize(float x, float y, float targetX, float targetY)
            {
                m_obj = em.GetNotUseObj(this);
                if (m_obj != null)
                {
                    m_x = x;
                    m_y = y;
                    m_startPosX = x;
                    m_startPosY = y;
                    m_targetX = targetX;
                    m_targetY = targetY;

                    m_obj.SetVisible(true);
                    this.m_picId = 22;
                    m_obj.SetIndex(this.m_picId);
                    m_obj.SetPaletteIdx(22);
                    m_obj.SetPosition(m_x, m_y);
                    m_moveCount = 0;
                }

                m_proc = 0;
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
                        ++m_proc;
                        goto case 1;
                    case 1:
                        var wait = 20;			// 移動時間
                        var height = 150;		// 移動時の高さ

                        // FuncJump receives the move time, the arc height, the running
                        // m_moveCount, the current point, the fixed start and the target. It
                        // returns whether the move is done and puts the point to draw in ox and
                        // oy.
                        var end = FuncJump(wait, height, ref m_moveCount, ref m_x, ref m_y, m_startPosX, m_startPosY, m_targetX, m_targetY, out var ox, out var oy);

                        // When m_moveCount, as left by FuncJump, is even, the image flips between
                        // 22 and 23; on odd counts it keeps the current one. The picture therefore
                        // changes at most every other update.
                        m_picId = (m_moveCount % 2) == 0 ? (m_picId == 22) ? 23 : 22 : (m_picId);
                        m_obj.SetIndex(m_picId);

                        // On the final update the position is still set from ox and oy. State 2
                        // returns the object on the next update.
                        if (end)
                        {
                            ++m_proc;
                        }
                        m_obj.SetPosition(ox, oy);
                        break;
                    case 2:
                        em.UseObjReturn(m_obj, this);
                        ++m_proc;
                        goto case 3;
                    case 3:
                        return false;
                }
                return true;
            }
        }

		/// <summary>
		/// 松明投げ
		/// </summary>
		private class ObjThrowTorchUnit : IEffect
        {
            private int m_proc;
            private int m_delay;
            private int m_myId;
            private int m_yourId;
            private bool m_isPlayer;
            /// <summary>
            /// Number of updates spent in state 2 before the throw. With 3, the torch leaves on the
            /// third update after the jump starts.
            /// </summary>
            private int m_trowCount;
            private ObjThrowTorch m_throwTorch;

            /// <summary>
            /// myId is the thrower on side isPlayer, and yourId is the target on the other side. No
            /// display object is taken here, because the child effects take their own.
            /// </summary>
            public void Initialize(int myId, int yourId, bool isPlayer, int delay = 0)
            {
                m_isPlayer = isPlayer;
                m_delay = delay;
                this.m_trowCount = 3;
                m_myId = myId;
                m_yourId = yourId;
                this.m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (--m_delay >= 0)
                        {
                            break;
                        }

                        m_proc = 1;
                        goto case 1;
                    case 1:
                        var jump = em.CreateEffect<UnitJump>();
                        // Starts a jump by the thrower with time 5, height 16, targets of -1 (so
                        // it lands where it started), one jump and no delay. With myId below 256
                        // the packed sound part is zero, so the jump plays no sound.
                        jump.Initialize(m_myId, m_isPlayer, 5, 16, -1, -1, 1, 0);
                        m_proc++;
                        break;
                    case 2:
                        // The throw does not wait for the jump to end; it only counts updates.
                        // Traced from 3, the counter becomes 2 and then 1 and breaks each time,
                        // and at 0 the third update throws.
                        if (--this.m_trowCount != 0)
                        {
                            break;
                        }

                        float x, y;
                        // Both screen positions are read at throw time: the thrower's on side
                        // isPlayer and the target's on the opposite side.
                        em.CalcUnitScreenPos(m_myId, this.m_isPlayer, out x, out y);
                        float targetX, targetY;
                        em.CalcUnitScreenPos(this.m_yourId, !this.m_isPlayer, out targetX, out targetY);

                        m_throwTorch = em.CreateEffect<ObjThrowTorch>();
                        m_throwTorch.Initialize(x, y, targetX, targetY);
                        this.m_proc++;
                        break;
                    case 3:
                        // The effect ends only after the thrown torch reports isend. The jump
                        // started in state 1 is not tracked.
                        if (this.m_throwTorch.isend)
                        {
                            this.m_proc++;
                            goto case 4;
                        }
                        break;
                    case 4:
                        return false;
                }
                return true;
            }
        }

		/// <summary>
		/// 煙
		/// </summary>
		private class ObjSmoke : IEffect
        {
            /// <summary>
            /// Number of passes through the three images before the smoke ends.
            /// </summary>
            private const int FRAME_LOOP_MAX = 6;
            /// <summary>
            /// Test value for state 4. The check runs with m_frameCount 0 to 4 and switches the
            /// image on the fifth check, so each image stays for four updates.
            /// </summary>
            private const int ONE_FLAME_TIME = 4;
            private const int FLAME_NUM = 3;
            private CombatObject m_obj;
            private int m_frame;
            private int m_frameCount;
            readonly private int[] framePicTable = { 10, 11, 12 };
            private int m_frameLoopCount;
            private int m_proc;
            private int m_delay;

            /// <summary>
            /// Takes the object and places it at the unit's screen position, but leaves it hidden
            /// until the delay ends. The image set here is replaced by the first table image in the
            /// same update the object becomes visible.
            /// </summary>
            public void Initialize(int unitId, bool isPlayer, int delay = 0)
            {
                m_obj = em.GetNotUseObj(this);
                if (m_obj != null)
                {
                    m_delay = delay;
                    float x, y;
                    var unitWork = isPlayer ? em.m_myUnit[unitId] : em.m_eneUnit[unitId];
                    x = unitWork.screen_x;
                    y = unitWork.screen_y;
                    m_obj.SetIndex(6);

                    m_obj.SetPaletteIdx(10);
                    m_obj.SetPosition(x, y);
                    m_frame = 0;
                    m_frameCount = 0;
                    m_frameLoopCount = 0;
                }

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    // State 0 spends one update on the object check, so the delay countdown starts
                    // on the second update.
                    case 0:
                        if (m_obj == null)
                        {
                            return false;
                        }
                        ++m_proc;
                        break;
                    case 1:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        m_proc++;
                        m_obj.SetVisible(true);
                        goto case 2;
                    case 2:
                        // The post-increment compares the old value, so passes 0 through 5 run and
                        // the seventh check, which sees 6, ends the effect. Six passes of three
                        // images at four updates each give 72 updates of smoke.
                        if (m_frameLoopCount++ == FRAME_LOOP_MAX)
                        {
                            m_proc = 5;
                            goto case 5;
                        }
                        m_frame = 0;
                        m_proc++;
                        goto case 3;
                    case 3:
                        // After the third image, the effect goes back to state 2 in the same
                        // update to start the next pass or to finish.
                        if (m_frame == FLAME_NUM)
                        {
                            m_proc = 2;
                            goto case 2;
                        }
                        m_frameCount = 0;
                        m_obj.SetIndex(framePicTable[m_frame++]);
                        ++m_proc;
                        goto case 4;
                    case 4:
                        // The post-increment means counts 0 to 3 break and 4 moves to the next
                        // image in the same update. An image change therefore never leaves an
                        // update without a picture.
                        if (m_frameCount++ == ONE_FLAME_TIME)
                        {
                            m_proc = 3;
                            goto case 3;
                        }
                        break;
                    case 5:
                        // The object is returned in the same update in which the last image's time
                        // runs out.
                        em.UseObjReturn(m_obj, this);
                        ++m_proc;
                        goto case 6;
                    case 6:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
		/// 煙2
		/// </summary>
		private class ObjSmoke2 : IEffect
        {
            /// <summary>
            /// Image indices shown in order. The table is static, so all instances share it.
            /// </summary>
            private static readonly byte[] m_tbl = { 40, 41, 42, 43 };
            private CombatObject m_obj;
            private int m_frame;
            private int m_wait;
            private int m_proc;
            private int m_delay;

            public void Initialize(int unitId, bool isPlayer, int delay = 0)
            {
                // Like ObjSmoke, this takes its sprite at Initialize. If none is free, the update
                // ends the effect once the delay has passed.
                m_obj = em.GetNotUseObj(this);
                if (m_obj != null)
                {
                    m_delay = delay;
                    float x, y;
                    var unitWork = isPlayer ? em.m_myUnit[unitId] : em.m_eneUnit[unitId];
                    x = unitWork.screen_x;
                    y = unitWork.screen_y;

                    // Image, palette, position and priority 5000 are set now, but the object stays
                    // hidden until the delay ends.
                    m_obj.SetIndex(m_tbl[0]);
                    m_obj.SetPaletteIdx(18);
                    m_obj.SetPosition(x, y);
                    m_obj.SetPriority(5000);
                    m_frame = 0;
                }

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        if (m_obj == null)
                        {
                            return false;
                        }
                        m_obj.SetVisible(true);
                        m_proc++;
                        goto case 1;
                    case 1:
                        // m_wait starts at 0, so the first check sees -1 and shows m_tbl[0] in the
                        // same update the object becomes visible. After each image, m_wait 3
                        // breaks on 2, 1 and 0, so every image lasts four updates.
                        if (--m_wait >= 0)
                        {
                            break;
                        }
                        // Once the fourth image has had its four updates, m_frame equals the table
                        // length and the object is returned in the same update. The run lasts
                        // sixteen updates after the delay.
                        if (m_frame == m_tbl.Length)
                        {
                            m_proc++;
                            goto case 2;
                        }

                        m_obj.SetIndex(m_tbl[m_frame++]);
                        m_wait = 3;
                        break;
                    case 2:
                        em.UseObjReturn(m_obj, this);
                        return false;
                }
                return true;
            }
        }

        /// <summary>
		/// ユニットが射る弓
		/// </summary>
		private class ObjUnitShootGraphic : IEffect
        {
            /// <summary>
            /// Animation steps per cycle. m_frame runs from 0 to 3 and wraps.
            /// </summary>
            private const int FRAME_NUM = 4;

            /// <summary>
            /// Updates per animation step. With four steps, a full cycle takes 12 updates and
            /// launches at most one arrow.
            /// </summary>
            private const int ONE_FRAME_ANIME_COUNT = 3;

            private bool m_isPlayer;
            /// <summary>
            /// Holds up to three arrow child effects. m_arrow_idx counts how many have been
            /// created.
            /// </summary>
            private ObjArrowShotStoningTroops[] m_objArrowShotTable;
            private MC_my_work[] m_myUnitWork;
            private CombatCharacter m_myGraphic;
            private int m_unitId;
            private CombatObject m_archerObject;
            private int m_frame;
            private int m_animeCount;
            private int m_delay;
            private int m_proc;
            private int m_arrow_idx;

            /// <summary>
            /// Looks up the side's unit work array and the unit's CombatCharacter, then takes the
            /// archer object now. If none is free, the first update ends the effect.
            /// </summary>
            public void Initialize(bool isPlayer, int unitId, int delay = 0)
            {
                m_isPlayer = isPlayer;
                m_unitId = unitId;
                m_myUnitWork = em.GetMyUnitWork(m_isPlayer);

                m_myGraphic = m_isPlayer ? em.m_graMyUnit[unitId] : em.m_graEneUnit[unitId];

                m_archerObject = em.GetNotUseObj(this);
                m_frame = 0;
                m_animeCount = 0;
                m_delay = delay;
                m_objArrowShotTable = new ObjArrowShotStoningTroops[3];

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (m_archerObject == null)
                        {
                            return false;
                        }
                        ++m_proc;
                        break;
                    case 1:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        m_proc++;
                        goto case 2;
                    case 2:
                        float x, y;
                        em.CalcUnitScreenPos(m_unitId, this.m_isPlayer, out x, out y);

                        // The unit's own character is hidden while the archer object stands in for
                        // it at the same priority and with the facing set by the side. State 4
                        // makes the character visible again.
                        m_myGraphic.SetVisibile(false);

                        m_archerObject.SetVisible(true);
                        m_archerObject.SetIndex(29);
                        m_archerObject.SetPaletteIdx(1);
                        m_archerObject.SetIsLeft(this.m_isPlayer);
                        m_archerObject.SetPriority(m_myGraphic.GetPriority());
                        m_archerObject.SetPosition(x, y);
                        m_proc++;
                        goto case 3;
                    case 3:
                        // カウント
                        if (++m_animeCount >= ONE_FRAME_ANIME_COUNT)
                        {
                            // Every third update the step advances. The first advance after state
                            // 2 goes to step 1, because m_frame starts at 0.
                            m_animeCount = 0;
                            if (++m_frame >= FRAME_NUM)
                            {
                                m_frame = 0;
                            }
                            // Step 2 launches an arrow while fewer than three exist, and step 0
                            // checks whether shooting is over.
                            switch (m_frame)
                            {
                                case 0:
                                    m_archerObject.SetIndex(29);
                                    // The end check runs only once at least one arrow exists, and
                                    // it asks IsEffectEnd about the whole table. On success, state
                                    // 4 cleans up on the next update.
                                    if (m_arrow_idx > 0)
                                    {
                                        if (IsEffectEnd(this.m_objArrowShotTable))
                                        {
                                            m_proc++;
                                        }
                                    }

                                    break;
                                case 1:
                                    m_archerObject.SetIndex(31);
                                    break;
                                case 2:
                                    m_archerObject.SetIndex(32);
                                    if (m_arrow_idx < 3)
                                    {
                                        // Each arrow starts from this unit's screen position with
                                        // no delay. The index then grows, so later passes through
                                        // step 2 only change the image.
                                        m_objArrowShotTable[m_arrow_idx] = em.CreateEffect<ObjArrowShotStoningTroops>();
                                        m_objArrowShotTable[m_arrow_idx].Initialize(m_isPlayer, m_unitId, 0);
                                        ++m_arrow_idx;
                                    }
                                    break;
                                case 3:
                                    m_archerObject.SetIndex(34);
                                    break;
                            }
                        }

                        break;
                    case 4:
                        em.UseObjReturn(m_archerObject, this);
                        m_myGraphic.SetVisibile(true);
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Lets a caller cut the animation short: the next update returns the archer object and
            /// shows the unit's character again. Arrow effects already created are not stopped by
            /// this.
            /// </summary>
            public void End()
            {
                m_proc = 4;
            }
        }

        /// <summary>
		/// ユニットが射る矢
		/// </summary>
		private class ObjArrowShotStoningTroops : IEffect
        {
            private const int ARROW_TARGET_ARRIVED_COUNT = 30;
            private bool m_isPlayer;
            private int m_delay;
            private CombatObject m_objArrow;
            private float m_x;
            private float m_y;
            private float m_startX;
            private float m_startY;
            private float m_targetX;
            private float m_targetY;
            private int m_count;
            private int m_proc;

            /// <summary>
            /// The start is the unit's screen position. The target depends only on the side: x 256
            /// for player units and 704 otherwise, with y 0 for both. The object is taken here and
            /// stays hidden until state 2.
            /// </summary>
            public void Initialize(bool isPlayer, int unitId, int delay = 0)
            {
                m_isPlayer = isPlayer;
                m_delay = delay;

                em.CalcUnitScreenPos(unitId, m_isPlayer, out m_startX, out m_startY);

                m_x = m_startX;
                m_y = m_startY;

                if (m_isPlayer)
                {
                    m_targetX = 256f;
                    m_targetY = 0;
                }
                else
                {
                    m_targetX = 704f;
                    m_targetY = 0;
                }

                m_objArrow = em.GetNotUseObj(this);
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (m_objArrow == null)
                        {
                            return false;
                        }
                        ++m_proc;
                        break;
                    case 1:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        m_proc++;
                        goto case 2;
                    case 2:
                        // Shows the arrow at its start and plays sound 83 once. Motion starts on
                        // the next update.
                        m_objArrow.SetVisible(true);
                        m_objArrow.SetIndex(MESS_AWAY3);
                        m_objArrow.SetPriority(2810);
                        m_objArrow.SetPaletteIdx(MESS_DROW);
                        m_objArrow.SetPosition(m_startX, m_startY);
                        sound_efect1(83);
                        m_proc++;
                        break;
                    case 3:
                        {
                            m_count++;

                            // x moves by a fixed step of (target - start) / 30 per update. y is
                            // drawn as start + sin(pi/2 * count/30) * (target - start), which
                            // changes fast at first and slows near the end.
                            var move_dst_y = m_targetY - m_startY;
                            var ARROW_TARGET_ARRIVED_COUNT = 30; 		// カウント
                            
                            var flag = false;

                            // X
                            var move_x = m_targetX - m_startX;
                            var move_y = 0;

                            // Example: start x 448 and target x 256 give a step of -6.4, so x
                            // reaches 256 after 30 updates. At count 15, y has covered sin(pi/4),
                            // about 71% of its distance.
                            move_x = move_x / ARROW_TARGET_ARRIVED_COUNT;

                            m_x += move_x;
                            m_y += move_y;

                            float ox = m_x;
                            float oy = m_y + (Mathf.Sin((Mathf.PI * ((1.0f * m_count / ARROW_TARGET_ARRIVED_COUNT)) * 0.5f)) * move_dst_y);
                            // On the thirtieth update the drawn point snaps to the exact target,
                            // the count resets, and state 4 returns the object on the next update.
                            if (m_count == ARROW_TARGET_ARRIVED_COUNT)
                            {
                                m_count = 0;

                                m_x = m_targetY;
                                ox = m_targetX;
                                oy = m_targetY;
                                flag = true;
                            }
                            
                            if (flag)
                            {
                                ++m_proc;
                            }

                            m_objArrow.SetPosition(ox, oy);
                        }
                        break;
                    case 4:
                        em.UseObjReturn(m_objArrow, this);
                        ++m_proc;
                        goto case 5;
                    case 5:
                        return false;
                }
                return true;
            }
        }

		/// <summary>
		/// 岩などで装備が落ちる処理
		/// </summary>
		private class ObjFallingPerson : IEffect
        {
            private bool m_isPlayer;
            private CombatObject m_person;
            private float m_startX;
            private float m_startY;
            private float m_targetX;
            private float m_targetY;
            private float m_basePointX;
            private float m_basePointY;
            private float m_height;
            private int m_count;
            private int m_fallCount;
            private int m_FlashingCount; //点滅回数
            private int m_FlashingTime;  //点滅時間
            private int m_delay;
            private int m_proc;

            /// <summary>
            /// Stores only the side and delay and takes the object. The path is rolled when the
            /// delay runs out, so each run gets a fresh random path.
            /// </summary>
            public void Initialize( bool isPlayer, int delay = 0)
            {
                m_isPlayer = isPlayer;
                m_person = em.GetNotUseObj(this);
                m_delay = delay;
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (m_person == null)
                        {
                            return false;
                        }
                        ++m_proc;
                        break;
                    case 1:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        ++m_proc;
                        goto case 2;
                    case 2:
                        m_person.SetVisible(true);
                        m_person.SetIndex(20);
                        m_person.SetPaletteIdx(21);
                        m_person.SetPriority(2810);

                        // randam is an int from 0 to 63. The sin and 1 - cos terms map it onto a
                        // quarter circle, and both grow from 0 toward 1 as randam grows: sin fast
                        // at first, 1 - cos slowly.
                        var randam = UnityEngine.Random.Range(0, 64);
                        var sin = Mathf.Sin((Mathf.PI * ((1.0f * randam / 64)) * 0.5f));
                        var cos = (1 - Mathf.Cos((Mathf.PI * ((1.0f * randam / 64)) * 0.5f)));

                        // ramValue is an int from 0 up to, but not including, 128 * sin, and it
                        // cancels part of that offset. When 128 * sin truncates to 0, the range is
                        // empty and 0 is returned.
                        var ramValue = UnityEngine.Random.Range(0, (int)(128 * sin));

                        // Player units start at BIT_NO_RESULT plus randam and land right of x 320;
                        // the other side mirrors this, starting at 704 minus randam and landing
                        // left of 640. Example: randam 32 gives sin about 0.707 and 1 - cos about
                        // 0.293. A player's landing x then lies between about 321 and 410, and
                        // landing y is about 384.
                        if (m_isPlayer)
                        {
                            m_startX = BIT_NO_RESULT + randam;
                            m_startY = 0;
                            m_targetX = 320 + (128 * sin) - ramValue;
                            m_targetY = 448 - (220 * cos);
                        }
                        else
                        {
                            m_startX = 704 - randam; // 704 - ランダム(0~63)
                            m_startY = 0;
                            m_targetX = 640 - (128 * sin) + ramValue;
                            m_targetY = 448 - (220 * cos);
                        }

                        // The base point walks the straight line each update. The curved offset is
                        // added on top of it when drawing and is never stored.
                        m_basePointX = m_startX;
                        m_basePointY = m_startY;

                        // 現在座標計算
                        m_person.SetPosition(m_startX, m_startY);

                        // ランダムに生成して描画時のターゲットから差し引く
                        m_height = UnityEngine.Random.Range((m_targetY - m_startY) * 0.5f, (m_targetY - m_startY));

                        //生成した描画位置を減算
                        m_targetY = m_targetY - m_height;

                        // 落下カウント
                        m_fallCount = UnityEngine.Random.Range(16, 24); //16 + ランダム(0 ~ 7)
                        // m_height was rolled as a float between half and all of the drop. The
                        // straight-line target is raised by m_height, and the cosine term adds it
                        // back, so the path stays low at first and still ends at the rolled
                        // landing y. Example: a drop of 384 with height 300 gives a straight-line
                        // target y of 84.
                        m_proc++;
                        break;
                    case 3:
                        m_count++;

                        // X_targetとY_targetの差　落下カウント
                        var move_x = (m_targetX - m_startX) / m_fallCount;
                        // The steps are recomputed every update from fixed values, so they stay
                        // constant and the base point covers the line in m_fallCount updates.
                        var move_y = (m_targetY - m_startY) / m_fallCount;
                        
                        // カウントごとの差分をセットする
                        m_basePointX += move_x;
                        m_basePointY += move_y;

                        float ox = m_basePointX;
                        // height * (1 - cos(pi/2 * t)) is 0 at t = 0 and exactly height at t = 1,
                        // and it grows slowly at first, so y speeds up like a fall. Example: with
                        // fallCount 20 at count 10, the term is about 0.29 of the height.
                        float oy = m_basePointY + (m_height * (1 - Mathf.Cos((Mathf.PI * ((1.0f * m_count / m_fallCount)) * 0.5f))));

                        // On the last count the drawn point snaps to the landing spot, the image
                        // changes, the blink counters are set and the landing sound plays.
                        if (m_count == m_fallCount)
                        {
                            m_count = 0;

                            // 演出サイクルが終了した場合、下記の処理を行う
                            ox = m_targetX;
                            oy = m_targetY + m_height;

                            m_FlashingTime = 12;
                            m_FlashingCount = 10;

                            m_person.SetIndex(21);
                            ++m_proc;

                            sound_efect1(E_OCHIRU);
                        }

                        m_person.SetPosition(ox, oy);
                        break;
                    // While blinking, m_count grows each update, and once it passes m_FlashingTime
                    // the visibility flips and the count restarts. Each time the object turns
                    // hidden, the time halves by integer division (12, 6, 3, 1, 0) and
                    // m_FlashingCount drops. After ten hides the object is returned in that same
                    // update, so the blinks speed up until they flip every update.
                    case 4:
                        // カウンタをチェンジさせて　演出完了までループする
                        if (++m_count > m_FlashingTime)
                        {
                            // ビジブルのYLの値で反転する
                            // 反転後の値がfalseだった場合、下記の処理を行う
                            m_person.SetVisible(!m_person.IsVisible());
                            // Only changes to hidden are counted, so the object is hidden when it
                            // is returned.
                            if (!m_person.IsVisible())
                            {
                                // 点滅時間 / 2をする
                                m_FlashingTime /= 2;

                                // 演出完了まで下記の処理を繰り返す
                                if (--m_FlashingCount == 0)
                                {
                                    em.UseObjReturn(m_person, this);
                                    ++m_proc;
                                    goto case 5;
                                }
                            }
                            // 点滅回数を　点滅時間と判定されるまでカウントしない
                            m_count = 0;
                        }
                        break;
                    case 5:
                        return false;
                }
                return true;
            }
        }

		/// <summary>
		/// ユニットの移動
		/// </summary>
		/// ジャンプした時の動き
		private class UnitJump : IEffect
        {
            private int m_proc;
            private int m_unitId;
            private MC_my_work[] m_unit;
            /// <summary>
            /// Running count handed to FuncJump by ref. Initialize sets it to 0.
            /// </summary>
            private int m_jumpCount;
            private int m_jumpTime;
            private int m_jumpHeight;
            private float m_x;
            private float m_y;
            private float m_startPosX;
            private float m_startPosY;
            private float m_targetX;
            private float m_targetY;
            private int m_jumpNum;
            private int m_delay;
            /// <summary>
            /// Sound id taken from the upper bits of the unit id given to Initialize. Zero means no
            /// sound.
            /// </summary>
            private int m_se;

            public void Initialize(int unitId, bool isPlayer, int jumpTime, int jumpHeight, float targetX, float targetY, int jumpNum = 1, int delay = 0)
            {
                // unitId packs two values: the low 8 bits pick the unit and the rest is a sound
                // id. Example: (5 << 8) | 3 selects unit 3 and plays sound 5 when the delay ends;
                // a plain id below 256 plays nothing.
                m_unitId = unitId & 0xff;
                m_se = unitId >> 8;

                if (isPlayer)
                {
                    m_unit = em.m_myUnit;
                }
                else
                {
                    this.m_unit = em.m_eneUnit;
                }
                this.m_jumpCount = 0;
                m_jumpTime = jumpTime;
                m_jumpHeight = jumpHeight;
                m_x = m_unit[m_unitId].screen_x;
                m_y = m_unit[m_unitId].screen_y;
                m_startPosX = m_x;
                m_startPosY = m_y;

                // A target of 0 or less keeps the start coordinate, with each axis checked on its
                // own. A target of -1 therefore gives a jump in place, and an exact target of 0
                // cannot be requested.
                if (targetX <= 0)
                {
                    m_targetX = m_startPosX;
                }
                else
                {
                    m_targetX = targetX;
                }

                if (targetY <= 0)
                {
                    m_targetY = m_startPosY;
                }
                else
                {
                    m_targetY = targetY;
                }
                m_jumpNum = jumpNum;
                m_delay = delay;
            }

            /// <summary>
            /// Shorthand for jumps in place with time 12 and height MESS_COM44. jumCount is the
            /// number of jumps.
            /// </summary>
            public void Initialize(int unitId, bool isPlayer, int jumCount = 1, int delay = 0)
            {
                Initialize(unitId, isPlayer, 12, MESS_COM44, -1, -1, jumCount, delay);
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        if (m_se != 0)
                        {
                            sound_efect1(m_se);
                        }
                        m_proc = 1;

                        goto case 1;
                    case 1:
                        // m_jumpNum counts the jumps remaining. A value of 1 gives one jump, and 0
                        // or less ends the effect without moving.
                        if (--m_jumpNum >= 0)
                        {
                            m_proc++;
                            goto case 2;
                        }
                        m_proc = 3;
                        goto case 3;
                    case 2:
                        // FuncJump receives the time, the height, m_jumpCount, the current point,
                        // the start and the target. It returns whether this jump is done and gives
                        // the point to draw.
                        var end = FuncJump(m_jumpTime, m_jumpHeight, ref m_jumpCount, ref m_x, ref m_y, m_startPosX, m_startPosY, m_targetX, m_targetY, out var ox, out var oy);
                        
                        if (end)
                        {
                            // When a jump lands, the target becomes the next start, so repeated
                            // jumps chain from the landing point. With an in-place target they
                            // repeat on the spot.
                            m_startPosX = m_targetX;
                            m_startPosY = m_targetY;
                            m_proc = 1;
                        }

                        // The drawn point goes through ConvertScreenPosMc into the unit's ux and
                        // uy, including on the landing update. No display object is used; the unit
                        // itself moves.
                        em.ConvertScreenPosMc(ox, oy, out var resultX, out var resultY);
                        m_unit[m_unitId].ux = resultX;
                        m_unit[m_unitId].uy = resultY;
                        break;
                    case 3:
                        return false;
                }
                return true;
            }
        }

		/// <summary>
		/// 岩の落下
		/// </summary>
		private class FallingRock : IEffect
        {
            private int m_proc;
            private int m_delay;
            private int m_count;
            private CombatObject m_obj;
            private float m_targetX;
            private float m_targetY;
            private float m_x;
            private float m_y;

            /// <summary>
            /// The rock is shown at once above the target, at y -16 and the target's x, even while
            /// the delay runs. If no object is free, the first update ends the effect.
            /// </summary>
            public void Initialize(float targetX, float targetY, int delay)
            {
                m_targetX = targetX;
                m_targetY = targetY;
                m_delay = delay;
                m_obj = em.GetNotUseObj(this);

                if (m_obj != null)
                {
                    m_obj.SetVisible(true);
                    m_obj.SetIndex(MESS_GET_SPD2);
                    m_obj.SetPaletteIdx(2);
                    m_y = -16;
                    m_x = targetX;
                    m_obj.SetPosition(m_x, m_y);
                }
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
                        ++m_proc;
                        break;
                    case 1:
                        if (--m_delay >= 0)
                        {
                            break;
                        }
                        ++m_proc;
                        goto case 2;
                    case 2:
                        // The rock falls 64 per update and is clamped to targetY on the update it
                        // passes it. Example: a target y of 200 gives 48, 112 and 176, then 240 is
                        // clamped to 200 on the fourth update.
                        m_y += 64;
                        if (m_y > m_targetY)
                        {
                            m_y = m_targetY;
                            ++m_proc;
                        }
                        m_obj.SetPosition(m_x, m_y);
                        break;
                    case 3:
                        // On the update after landing the image switches to S_BATTLE. With m_count
                        // 3, state 4 breaks on 2, 1 and 0 and returns the object on the fourth
                        // update.
                        m_obj.SetIndex(S_BATTLE);
                        ++m_proc;
                        m_count = 3;
                        break;
                    case 4:
                        if (--m_count >= 0)
                        {
                            break;
                        }
                        em.UseObjReturn(m_obj, this);
                        ++m_proc;
                        goto case 5;
                    case 5:
                        return false;
                }
                return true;
            }
        }

		/// <summary>
		/// ユニットの移動
		/// </summary>
		/// 移動時の機能
		private partial class UnitMove : IEffect
        {
            private int m_proc;
            private int m_delay;
            private int m_count;
            private int m_unitId;
            private float m_x;
            private float m_y;
            private float m_targetX;
            private float m_targetY;
            private float m_vecX;
            private float m_vecY;
            public int m_se;
            private MC_my_work[] m_unit;
            /// <summary>
            /// Path length stored by InitializeSpeed. InitializeByMoveCount divides by it, so it
            /// relies on InitializeSpeed having run first.
            /// </summary>
            private float m_distance;
            private bool m_direction;

            /// <summary>
            /// Takes the unit's current screen position as the start and splits the path into count
            /// equal steps. Example: from (100, 100) to (160, 40) with count 6 gives steps of (10,
            /// -10). count must be non-zero, because float division by zero gives an infinite or
            /// NaN step.
            /// </summary>
            public void InitializeCount(int unitId, float targetX, float targetY, int count, bool isPlayer, int delay = 0, bool direction = false)
            {
                m_unitId = unitId;
                m_delay = delay;
                m_targetX = targetX;
                m_targetY = targetY;

                if (isPlayer)
                {
                    m_unit = em.m_myUnit;
                }
                else
                {
                    m_unit = em.m_eneUnit;
                }

                // m_x and m_y are filled by CalcUnitScreenPos for the side chosen by isPlayer.
                em.CalcUnitScreenPos(m_unitId, isPlayer, out m_x, out m_y);

                m_count = count;
                m_vecX = (m_targetX - m_x) / m_count;
                m_vecY = (m_targetY - m_y) / m_count;

                this.m_direction = direction;
            }

            public void InitializeSpeed(int unitId, float targetX, float targetY, float speed, bool isPlayer, int delay = 0, bool direction = false)
            {
                m_unitId = unitId;
                m_delay = delay;
                m_targetX = targetX;
                m_targetY = targetY;

                if (isPlayer)
                {
                    m_unit = em.m_myUnit;
                }
                else
                {
                    m_unit = em.m_eneUnit;
                }

                em.CalcUnitScreenPos(m_unitId, isPlayer, out m_x, out m_y);

                m_vecX = m_targetX - m_x;
                m_vecY = m_targetY - m_y;

                // The difference is divided by m_distance and then multiplied by speed to get the
                // step. Example: a difference of (30, 40) with m_distance 50 and speed 10 gives
                // steps of (6, 8). A distance of zero gives NaN steps.
                m_distance = InputManager.GetDistance(new Vector2(m_vecX, m_vecY), new Vector2(0, 0));
                m_vecX /= m_distance;
                m_vecY /= m_distance;

                m_vecX *= speed;
                m_vecY *= speed;

                // The step count rounds down and adds one: 50 / 10 gives 6 steps, one more than
                // the path needs, and 55 / 10 also gives 6.
                m_count = (int)(m_distance / speed) + 1;

                this.m_direction = direction;
            }

            /// <summary>
            /// Keeps the direction and the distance from InitializeSpeed but resizes the step so
            /// the path takes exactly count steps. Example: distance 50 and count 5 give speed 10,
            /// so a (30, 40) difference moves in steps of (6, 8).
            /// </summary>
            public void InitializeByMoveCount(int count)
            {
                m_count = count;

                float speed = this.m_distance / count;

                // The difference comes from the current m_x, m_y and target, while m_distance is
                // the value InitializeSpeed stored.
                m_vecX = m_targetX - m_x;
                m_vecY = m_targetY - m_y;

                m_vecX /= m_distance;
                m_vecY /= m_distance;

                m_vecX *= speed;
                m_vecY *= speed;
            }

        }
    }
}
