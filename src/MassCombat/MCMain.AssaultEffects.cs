/*
 * Runs a set of scripted mass-combat effects, each one a step machine whose UpdateBase returns
 * true while it is still running and false once it is done. Each class keeps a stage number in
 * m_proc. A typical stage creates child effects through em.CreateEffect and the next stage polls
 * them (IsEffectEnd or isend) before moving on. Several cases jump straight into the next case
 * with goto, so a stage that finishes waiting also starts its work in the same call. The unit work
 * arrays held by em and the message and pause state of GameCore.m_masscombat are read and written
 * by many of these classes, and Initialize must run before the first update because it sets the
 * stage and the unit lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MassCombat
{
    public partial class MCMain
    {
        // 攻撃するエフェクト
        private partial class EffectAssault : IEffect
        {
            /// <summary>
            /// Counts down a delay, marks the own units, makes them jump at their targets, then
            /// marks the opposing units. It returns false only after those last marks report
            /// finished.
            /// </summary>
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Pre-decrement: with m_delay = 2 the first two calls leave 1 and 0 and
                        // break, and the third call reaches -1 and starts; with m_delay = 0 the
                        // first call starts at once.
                        if (--m_delay >= 0) break;
                        m_proc = 1;
                        // Falls into stage 1 so the effect begins in the same call in which the
                        // delay runs out.
                        goto case 1;
                    case 1:
                        sound_efect1(E_STR);
                        // One overlay per own unit; this array is replaced again in stage 5 for
                        // the opposing side, so the stage-2 wait must finish before stage 5
                        // overwrites it.
                        m_drawOnUnit = new ObjDrawOnUnit[m_myUnit.Count];
                        for (int cnt = 0; cnt < m_drawOnUnit.Length; cnt++)
                        {
                            m_drawOnUnit[cnt] = em.CreateEffect<ObjDrawOnUnit>();
                            m_drawOnUnit[cnt].Initialize(m_myUnit[cnt], 6, 2, m_isPlayer, 0, 0);
                        }
                        sound_efect1(E_PUP);
                        m_proc ++;
                        break;
                    case 2:
                        // Stays in this stage, returning true, until IsEffectEnd reports the whole
                        // overlay array finished.
                        if (!IsEffectEnd(m_drawOnUnit)) break;
                        m_proc++;
                        goto case 3;
                    case 3:
                        // 攻撃対象へのジャンプアニメーションを再生する
                        int motionTable = 0;

                        m_unitJump = new UnitJump[m_myUnit.Count];

                        for (int cnt = 0; cnt < m_unitJump.Length; cnt++)
                        {
                            m_unitJump[cnt] = em.CreateEffect<UnitJump>();
                            // Keeps the motion index in 0..15 by masking, so units past the
                            // sixteenth reuse patterns, e.g. cnt = 17 gives 17 & 15 = 1.
                            motionTable = cnt & 15;
                            m_unitJump[cnt].Initialize(m_myUnit[cnt], m_isPlayer, 12, MESS_COM44, -1, -1, 2, motionTable);
                        }
                        m_proc++;
                        break;
                    case 4:
                        if (!IsEffectEnd(m_unitJump)) break;
                        m_proc++;
                        goto case 5;
                    case 5:
                        // Sound effects still playing from the jumps are stopped before the
                        // opposing side is marked.
                        SoundManager.StopSE();
                        m_drawOnUnit = new ObjDrawOnUnit[m_yourUnit.Count];
                        for (int cnt = 0; cnt < m_drawOnUnit.Length; cnt++)
                        {
                            m_drawOnUnit[cnt] = em.CreateEffect<ObjDrawOnUnit>();
                            // These overlays sit on the other side's units, hence the inverted
                            // side flag.
                            m_drawOnUnit[cnt].Initialize(m_yourUnit[cnt], 7, 2, !m_isPlayer, 0, 0);
                        }
                        sound_efect1(E_PDOWN);
                        m_proc++;
                        break;
                    case 6:
                        if (!IsEffectEnd(m_drawOnUnit)) break;
                        // Finishing here means the caller gets false once the opposing marks have
                        // ended.
                        return false;
                }
                return true;
            }
        }

        // ランダム攻撃エフェクト
        private class EffectRadomAssault : IEffect
        {
            /// <summary>
            /// Thirteen pooled objects: twelve laid out in a grid plus the last one, which gets its
            /// own sprite index and position.
            /// </summary>
            private CombatObject[] m_umas;
            /// <summary>
            /// One move effect per object, indexed like m_umas; the whole set is replaced when the
            /// charge starts in stage 4.
            /// </summary>
            private RadomUmaMove[] m_umaMoveEffectTable;
            /// <summary>
            /// Created once, on the first object that passes the enemy front, with one entry per
            /// target unit.
            /// </summary>
            private RadomBoundIcanFly[] m_icanFlys;
            /// <summary>
            /// Per-object flag set once that object has passed m_enemyPosX, so each object triggers
            /// a flash only once; the last object is never checked.
            /// </summary>
            private bool[] m_umaBounds;
            private ObjFashDisplay m_flash;

            /// <summary>
            /// Flashes still owed: each object that crosses adds one, and each new flash takes one
            /// away, but only one flash runs at a time.
            /// </summary>
            private int m_FlashwaitNum;
            private int m_proc;
            /// <summary>
            /// Screen x of the opposing unit with the smallest map x among the listed targets;
            /// objects further right than this count as hits.
            /// </summary>
            private float m_enemyPosX;

            private List<int> m_yourUnitId;
            /// <summary>
            /// Always true, so the opposing work fetched in Initialize comes from
            /// GetYourUnitWork(true).
            /// </summary>
            private bool m_isPlayer = true;
            private MC_my_work[] m_yourUnit;

            public EffectRadomAssault()
            {
            }

            public void Initialize(List<int> yourUnitId)
            {
                // All thirteen must come from the pool; on the first null the array is dropped and
                // stage 0 ends the effect on its first call.
                m_umas = new CombatObject[13];

                for (int cnt = 0; cnt < m_umas.Length; cnt++)
                {
                    m_umas[cnt] = em.GetNotUseObj(this);
                    if (m_umas[cnt] == null)
                    {
                        m_umas = null;
                        break;
                    }
                }

                if (m_umas != null)
                {
                    m_umaMoveEffectTable = new RadomUmaMove[m_umas.Length];

                    for (int cnt = 0; cnt < m_umas.Length; cnt++)
                    {
                        m_umas[cnt].SetVisible(true);
                        // The last object (index 12) sits alone below the grid at (144, 336).
                        if (cnt == (m_umas.Length - 1))
                        {
                            m_umas[cnt].SetIndex(28);
                            m_umas[cnt].SetPosition(144, 336);
                        }
                        else
                        {
                            m_umas[cnt].SetIndex(E_TOPA);
                            // Two columns 32 apart, a new row every two objects, and an extra 64
                            // after every six; e.g. cnt = 0 gives (144, 224), cnt = 5 gives (176,
                            // 288), cnt = 7 gives (176, 384).
                            m_umas[cnt].SetPosition(144 + 32 * (cnt % 2), 240 + 32 * (cnt / 2) + 64 * (cnt / 6) - 16);
                        }
                        m_umas[cnt].SetPaletteIdx(0);
                        m_umas[cnt].SetIsLeft(false);
                    }
                    m_umaBounds = new bool[m_umas.Length];
                }

                m_yourUnit = em.GetYourUnitWork(m_isPlayer);
                // The list is kept by reference, so stages 4 and 5 read whatever the caller's list
                // holds at that time.
                m_yourUnitId = yourUnitId;

                m_FlashwaitNum = 0;

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Pool allocation failed in Initialize, so the effect ends without drawing
                        // anything.
                        if (m_umas == null)
                            return false;
                        m_proc++;
                        goto case 1;
                    case 1:
                        // Walks every object right by 64 at speed 6, keeping its y; pairs land at
                        // x 208 and 240.
                        float speed = 6;
                        for (int cnt = 0; cnt < m_umas.Length; cnt++)
                        {
                            m_umaMoveEffectTable[cnt] = em.CreateEffect<RadomUmaMove>();
                            if (cnt == (m_umas.Length - 1))
                            {
                                m_umaMoveEffectTable[cnt].Initialize(m_umas[cnt], true, 208, m_umas[cnt].GetPosition().y, speed, 0);
                            }
                            else
                            {
                                m_umaMoveEffectTable[cnt].Initialize(m_umas[cnt], false, 208 + 32 * (cnt % 2), m_umas[cnt].GetPosition().y, speed, 0);
                            }
                        }
                        m_proc++;

                        break;
                    case 2:
                        // Returns true early while any walk is still running; the message only
                        // starts once all thirteen have arrived.
                        for (int cnt = 0; cnt < m_umaMoveEffectTable.Length; cnt++)
                        {
                            if (!m_umaMoveEffectTable[cnt].isend)
                                return true;
                        }
                        m_proc++;
                        GameCore.m_masscombat.StartMessage(MESS_RADOMU1, 0);
                        break;
                    case 3:
                        // Holds until the message is closed, then plays the start sound and moves
                        // to the charge.
                        if (!GameCore.m_masscombat.IsMessageEnd()) break;
                        sound_efect1(E_STR);
                        m_proc++;
                        break;
                    case 4:
                        // One value per object, passed as the last Initialize argument; its length
                        // must stay equal to m_umas.Length (13) or the loop below indexes past its
                        // end.
                        int[] tableNum = new int[] { 16, 0, 32, 12, 9, 5, 2, 35, 41, 38, 45, MESS_DROW, 0 };
                        speed = 18;
                        for (int cnt = 0; cnt < m_umas.Length; cnt++)
                        {
                            m_umaMoveEffectTable[cnt] = em.CreateEffect<RadomUmaMove>();
                            // Every object charges to x 816 at speed 18, three times the walk
                            // speed; only the last one gets the true flag.
                            m_umaMoveEffectTable[cnt].Initialize(m_umas[cnt], cnt == (m_umas.Length - 1), 816, m_umas[cnt].GetPosition().y, speed, tableNum[cnt]);
                        }

                        // Zero doubles as "not set yet", so the scan keeps the smallest ux; e.g.
                        // ux values 300, 250, 400 give 300, then 250, then 250 stays. An empty
                        // list leaves 0.
                        m_enemyPosX = 0;
                        for (int cnt = 0; cnt < m_yourUnitId.Count; cnt++)
                        {
                            int unitId = m_yourUnitId[cnt];
                            if (m_enemyPosX == 0)
                            {
                                m_enemyPosX = m_yourUnit[unitId].ux;
                            }
                            else if (m_enemyPosX > m_yourUnit[unitId].ux)
                            {
                                m_enemyPosX = m_yourUnit[unitId].ux;
                            }
                        }
                        // Only the screen x is kept; the converted y is discarded.
                        em.ConvertMcPosScreen((int)m_enemyPosX, 0, out m_enemyPosX, out float y);

                        m_proc++;
                        break;
                    case 5:
                        // A new flash starts only when none is running or the last one has ended,
                        // so owed flashes play one after another.
                        if (m_FlashwaitNum > 0)
                        {
                            if (m_flash == null || m_flash.isend == true)
                            {
                                m_flash = em.CreateEffect<ObjFashDisplay>();
                                m_flash.Initialize(1, 0);
                                m_FlashwaitNum--;
                            }
                        }
                        // The last object is left out of the hit test.
                        for (int cnt = 0; cnt < m_umas.Length - 1; cnt++)
                        {
                            if (!m_umaBounds[cnt])
                            {
                                // First call in which this object is right of the enemy front:
                                // mark it, owe one flash, and start the fly effects if this is the
                                // first hit.
                                if (m_umas[cnt].GetPosition().x > m_enemyPosX)
                                {
                                    m_umaBounds[cnt] = true;
                                    m_FlashwaitNum++;
                                    if (m_icanFlys == null)
                                    {
                                        m_icanFlys = new RadomBoundIcanFly[m_yourUnitId.Count];
                                        for (int j = 0; j < m_yourUnitId.Count; j++)
                                        {
                                            m_icanFlys[j] = em.CreateEffect<RadomBoundIcanFly>();
                                            // Second argument numbers the fly effects from 1 in
                                            // list order.
                                            m_icanFlys[j].Initialize(m_yourUnitId[j], j + 1);
                                        }

                                    }
                                }
                            }
                        }
                        // Done when every charge move and every fly effect (if any were made) has
                        // ended; flashes still owed are not waited for.
                        bool isEnd = true;
                        for (int cnt = 0; cnt < m_umaMoveEffectTable.Length; cnt++)
                        {
                            if (!m_umaMoveEffectTable[cnt].isend)
                                isEnd = false;
                        }
                        if (m_icanFlys != null)
                        {
                            for (int cnt = 0; cnt < m_icanFlys.Length; cnt++)
                            {
                                if (!m_icanFlys[cnt].isend)
                                    isEnd = false;
                            }
                        }

                        if (isEnd)
                        {
                            SoundManager.StopSE();
                            m_proc++;
                        }
                        break;
                    case 6:
                        // Reached on the call after stage 5 finishes, so the effect lasts one more
                        // call before reporting done.
                        return false;
                }
                return true;
            }
        }

        // フェードイン
        private class EffectFadeIn : IEffect
        {
            private int m_proc;

            public EffectFadeIn()
            { }

            public void Initialize()
            {
                m_proc = 0;
            }

            /// <summary>
            /// Starts a screen transition and, for the circle case, waits for it to end.
            /// </summary>
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        GS.FadeStop();
                        // For id1 of 25 or 0 the other transition is started and the effect ends
                        // at once without waiting for the transition to finish.
                        if (id1 == 25 || id1 == 0)
                        {
                            GS.TransitionSetMoya(MC_FUKU_Y1, GS.TransitionMode.MOYA_FADE_IN);
                            return false;
                        }
                        else
                        {
                            // Circle transition; stage 1 then polls GS.TransitionIsEnd.
                            GS.TransitionSetCircle(0, 0, 1, 1, 130, GS.TransitionMode.CIRCLE_FADE_IN_MASSCOMBAT);
                        }
                        m_proc++;
                        break;
                    case 1:
                        if (GS.TransitionIsEnd())
                        {
                            m_proc++;
                            // Advancing to stage 2 as well as returning false means any further
                            // call also returns false.
                            return false;
                        }
                        break;
                    case 2:
                        return false;
                }
                return true;
            }
        }

        // フェードアウト
        private class EffectFadeOut : IEffect
        {
            private int m_proc;

            public EffectFadeOut()
            { }

            public void Initialize()
            {
                m_proc = 0;
            }

            /// <summary>
            /// Starts a fade-out of 20 and reports done once GS.FadeIsEnd is true; stage 2 keeps
            /// returning false for later calls.
            /// </summary>
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        GS.FadeOut(20);
                        m_proc++;
                        break;
                    case 1:
                        if (GS.FadeIsEnd())
                        {
                            m_proc++;
                            return false;
                        }
                        break;
                    case 2:
                        return false;
                }
                return true;
            }
        }

        // 混乱エフェクト
        private class EffectConfusion : IEffect
        {
            private bool m_isPlayer;
            private List<int> m_myUnitIdList;

            private ObjDrawOnUnit[] m_effectTable;
            private AllUnitColorAnime m_unitColorAnime;
            private int m_proc;
            public EffectConfusion()
            {
            }

            public void Initialize(bool isPlayer, List<int> myUnitIdList)
            {
                m_isPlayer = isPlayer;
                m_myUnitIdList = myUnitIdList;

                m_proc = 0;
            }

            /// <summary>
            /// Puts an overlay on each listed unit of the given side, plays the confusion sound
            /// once, and ends when all overlays have ended.
            /// </summary>
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // The overlay array is sized from the unit id list, one entry per listed
                        // unit.
                        m_effectTable = new ObjDrawOnUnit[m_myUnitIdList.Count];
                        for (int cnt = 0; cnt < m_myUnitIdList.Count; cnt++)
                        {
                            int unitId = m_myUnitIdList[cnt];
                            m_effectTable[cnt] = em.CreateEffect<ObjDrawOnUnit>();
                            m_effectTable[cnt].Initialize(unitId, 5, 2, m_isPlayer, 0, 0);
                        }
                        sound_efect1(E_KONRAN);

                        m_proc++;
                        break;
                    case 1:
                        bool isEnd = IsEffectEnd(m_effectTable);

                        if (isEnd)
                            return false;
                        break;
                }
                return true;
            }
        }

        // デモ
        private class EffectEndDemo : IEffect
        {
            private int m_proc;
            /// <summary>
            /// Reused: first as a start delay of 10 calls in stage 0, then as a 60-call timer in
            /// stage 1.
            /// </summary>
            private int m_proc_wait;
            private CombatCharacter[] m_playerGraphic;
            private CombatCharacter[] m_enemyGraphic;
            private MC_my_work[] m_playerUnitWork;
            private MC_my_work[] m_enemyUnitWork;
            /// <summary>
            /// Holds one UnitMove per unit that leaves the field, player units first and then enemy
            /// units.
            /// </summary>
            private IEffect[] m_effectTable;
            private LoseExit m_loseEffect;
            /// <summary>
            /// True when bit 128 of party flag 114 is set; this decides which way every unit walks
            /// off and what LoseExit is given.
            /// </summary>
            private bool m_isPlayerWinner;
            public EffectEndDemo()
            {
            }

            public void Initialize()
            {
                if ((GameCore.m_partyWork._flag_tbl[114] & 128) != 0) // 勝利 プレイヤーなら
                {
                    m_isPlayerWinner = true;
                }
                else
                {
                    m_isPlayerWinner = false;
                }
                // Always asks from the player side, so the first array is the player units and the
                // second the enemy units, whoever won.
                em.GetUnitWork(true, out m_playerUnitWork, out m_enemyUnitWork);
                m_playerGraphic = em.m_graMyUnit;
                m_enemyGraphic = em.m_graEneUnit;

                m_proc_wait = 10;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Waits while em.Count() is above 1.
                        if (em.Count() > 1)
                            break;
                        // Post-decrement: from 10 the check passes through 10..1 and breaks, and
                        // the eleventh call sees 0 and goes on, provided no animations are
                        // counted; the counter keeps going negative while animations block.
                        if (m_proc_wait-- > 0 || GameCore.m_masscombat.m_anim_obj_count > 0)
                            break;

                        GameCore.m_masscombat.MenuButtonInit(false, true, false, false);
                        em.m_bg.SetUsePostEffect(true);

                        List<int> myUnitIdList = new List<int>();
                        List<int> yourUnitIdList = new List<int>();
                        List<int>[] unitIdLists = new List<int>[2];
                        unitIdLists[0] = myUnitIdList;
                        unitIdLists[1] = yourUnitIdList;
                        MC_my_work[][] unitsArray = new MC_my_work[][] { m_playerUnitWork, m_enemyUnitWork };

                        // List 0 collects player unit indices and list 1 enemy unit indices,
                        // skipping any unit whose uflg has bit 128 or MC_FUKU_X set.
                        for (int n = 0; n < unitsArray.Length; n++)
                        {
                            MC_my_work[] units = unitsArray[n];
                            for (int i = 0; i < units.Length; i++)
                            {
                                if ((units[i].uflg & 128) > 0 || (units[i].uflg & MC_FUKU_X) > 0)
                                    continue;
                                unitIdLists[n].Add(i);
                            }
                        }

                        // Sized to the total of both lists; effectCount is the running slot index
                        // across both sides.
                        m_effectTable = new IEffect[myUnitIdList.Count + yourUnitIdList.Count];
                        float speed = 16;
                        int effectCount = 0;
                        for (int i = 0; i < unitIdLists.Length; i++)
                        {
                            List<int> unitIdList = unitIdLists[i];
                            for (int j = 0; j < unitIdList.Count; j++)
                            {
                                m_effectTable[effectCount] = em.CreateEffect<UnitMove>();
                                int unitId = unitIdList[j];
                                bool isPlayer = (i == 0);
                                em.CalcUnitScreenPos(unitId, isPlayer, out float posX, out float posY);

                                if (isPlayer)
                                {
                                    // Both sides get the same facing, taken from the winner flag.
                                    em.m_myUnit[unitId].anim_lr = m_isPlayerWinner;
                                }
                                else
                                {
                                    em.m_eneUnit[unitId].anim_lr = m_isPlayerWinner;
                                }

                                // Everyone walks off to x 128 when the player won and to x 832
                                // otherwise, keeping their screen y, at speed 16.
                                if (m_isPlayerWinner)
                                {
                                    ((UnitMove)m_effectTable[effectCount]).InitializeSpeed(unitId, 128, posY, speed, isPlayer, 0, false);
                                }
                                else
                                {
                                    ((UnitMove)m_effectTable[effectCount]).InitializeSpeed(unitId, 832, posY, speed, isPlayer, 0, false);
                                }
                                effectCount++;
                            }
                        }
                        m_proc++;
                        // Resets the counter so stage 1 can use 0 to mean "moves just finished".
                        m_proc_wait = 0;
                        break;
                    case 1:
                        // On the first call after all moves end the music starts a 2000 fade; the
                        // stage advances when the counter reaches 60, i.e. on the sixtieth call
                        // after the moves end.
                        if (IsEffectEnd(m_effectTable))
                        {
                            if (m_proc_wait == 0)
                            {
                                SoundManager.FadeStopBGM(2000);
                            }
                            if (++m_proc_wait >= 60)
                                m_proc++;
                        }
                        break;
                    case 2:
                        // Puts both leaders (index 0) back at fixed screen points, converted to
                        // map coordinates, and clears their flags.
                        float pposx = 544;
                        float pposy = 294;
                        float eposx = 384;
                        float eposy = 294;
                        em.ConvertScreenPosMc(pposx, pposy, out int ppos_x, out int ppos_y);
                        em.ConvertScreenPosMc(eposx, eposy, out int epos_x, out int epos_y);
                        m_playerUnitWork[0].ux = ppos_x;
                        m_playerUnitWork[0].uy = ppos_y;
                        m_playerUnitWork[0].uflg = 0;
                        m_enemyUnitWork[0].ux = epos_x;
                        m_enemyUnitWork[0].uy = epos_y;
                        m_enemyUnitWork[0].uflg = 0;
                        // When id1 equals MESS_AWAY3 the enemy leader also gets its ueno and
                        // uosize overwritten with fixed values.
                        if (id1 == MESS_AWAY3)
                        {
                            m_enemyUnitWork[0].ueno = 32;
                            m_enemyUnitWork[0].uosize = 2;
                        }

                        m_playerUnitWork[0].anim_lr = true;
                        m_enemyUnitWork[0].anim_lr = false;

                        // Pauses effects; stage 3 then keeps the leaders' animations at frame 0
                        // until the pause is lifted.
                        GameCore.m_masscombat.EffectPause(true);

                        m_proc++;
                        goto case 3;
                    case 3:
                        m_playerUnitWork[0].anim_wait = 0;
                        m_playerUnitWork[0].anim_frame = 0;
                        m_enemyUnitWork[0].anim_wait = 0;
                        m_enemyUnitWork[0].anim_frame = 0;
                        if (!GameCore.m_masscombat.isEffectPause())
                        {
                            // Goes straight to stage 5 once the pause is off, so case 4 is not
                            // passed through on this path.
                            m_proc = 5;
                            m_proc_wait = 0;
                        }

                        break;
                    case 4:
                        m_proc++;
                        break;
                    case 5:
                        m_loseEffect = em.CreateEffect<LoseExit>();
                        // LoseExit is given the negated winner flag, which is true when the player
                        // did not win.
                        m_loseEffect.Initialize(!m_isPlayerWinner);
                        m_proc++;
                        break;
                    case 6:
                        if (m_loseEffect.isend)
                        {
                            m_proc++;
                        }
                        break;
                    case 7:
                        return false;
                }
                return true;
            }
        }

        // 手伝い用の情報表示
        private class EffectInputInfo : IEffect
        {
            private List<int> m_myUnitIdList;
            private int m_proc;
            /// <summary>
            /// Number of units already handled in the current stage; each stage ends when it equals
            /// the list count.
            /// </summary>
            private int m_count;
            /// <summary>
            /// Screen position of the first living opposing unit, the anchor from which the jump
            /// landing points are offset.
            /// </summary>
            private float m_targetBaseX;
            private float m_targetBaseY;
            private MC_my_work[] m_myUnitWork;
            private MC_my_work[] m_yourUnitWork;
            private bool m_isPlayer;

            private UnitMove[] m_unitMove;
            private UnitJump[] m_unitJump;
            private ObjSmoke2[] m_smoke;

            public EffectInputInfo()
            {
            }

            public void Initialize(bool isPlayer, List<int> myUnitIdList)
            {
                m_myUnitIdList = myUnitIdList;
                m_isPlayer = isPlayer;

                // Fills the own and opposing work arrays from the side flag.
                em.GetUnitWork(isPlayer, out m_myUnitWork, out m_yourUnitWork);

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Nothing starts until the current message is closed.
                        if (!GameCore.m_masscombat.IsMessageEnd()) break;

                        // 一番最初に生きてるキャラを基準にシュッシュさせる
                        List<int> aliveUnits = em.GetAliveUnitIdList(!m_isPlayer);
                        // Requires at least one living unit on the opposing side, since element 0
                        // is read without a check.
                        em.CalcUnitScreenPos(aliveUnits[0], !m_isPlayer, out m_targetBaseX, out m_targetBaseY);

                        m_unitMove = new UnitMove[m_myUnitIdList.Count];
                        m_unitJump = new UnitJump[m_myUnitIdList.Count];
                        m_smoke = new ObjSmoke2[m_myUnitIdList.Count];
                        for (int cnt = 0; cnt < m_unitMove.Length; cnt++)
                        {
                            int unitId = m_myUnitIdList[cnt];

                            em.CalcUnitScreenPos(unitId, m_isPlayer, out float posX, out float posY);

                            if (m_isPlayer)
                            {
                                // Each unit first steps 32 back toward its own side: left for the
                                // player, right for the enemy.
                                posX -=32;
                            }
                            else
                            {
                                posX += 32;
                            }
                            m_unitMove[cnt] = em.CreateEffect<UnitMove>();
                            m_unitMove[cnt].InitializeSpeed(unitId, posX, posY, 6.0f, m_isPlayer, 0, false);
                        }

                        m_count = 0;
                        m_proc++;
                        break;
                    case 1:
                        // Each mover found finished raises m_count and launches that unit's jump;
                        // the scan starts at m_count.
                        for (int cnt = m_count; cnt < m_myUnitIdList.Count; cnt++)
                        {
                            if (!m_unitMove[cnt].isend)
                                continue;

                            m_count++;

                            // 基準のキャラの位置からどんどん右側に展開する
                            float posX = m_targetBaseX + 32;
                            float posY = m_targetBaseY - 16;
                            // Landing offset from the anchor: odd numbers stay at (+32, -16),
                            // numbers of the form 4k+2 move to (+16, -32), multiples of 4 to (+32,
                            // -48); e.g. cnt 0, 1, 3 give those three points.
                            int tblPossentary = cnt + 1;

                            // Z配置
                            if ((tblPossentary & 1) == 1)
                            {
                            }
                            else if ((tblPossentary & 2) == 2)
                            {
                                posX -= 16;
                                posY -= 16;
                            }
                            else
                            {
                                posY -= 32;
                            }

                            m_unitJump[cnt] = em.CreateEffect<UnitJump>();
                            // Four times the index; it also shortens the third jump argument, e.g.
                            // cnt = 2 gives motionTable 8 and 40 - 8 = 32.
                            int motionTable = cnt << 2;
                            m_unitJump[cnt].Initialize(m_myUnitIdList[cnt] | 18176, m_isPlayer, 40 - motionTable, 220, posX, posY, 1, motionTable);
                        }

                        if (m_count == m_myUnitIdList.Count)
                        {
                            m_count = 0;
                            m_proc++;
                        }
                        break;
                    case 2:
                        for (int cnt = m_count; cnt < m_myUnitIdList.Count; cnt++)
                        {
                            if (!m_unitJump[cnt].isend) continue;
                            m_count++;

                            int unitId = m_myUnitIdList[cnt];

                            // A unit is set dead, given a sound and a smoke cloud as soon as its
                            // own jump ends, not when all jumps end.
                            GameCore.m_masscombat.my_unit_dead_set(unitId);
                            sound_efect1(72);

                            m_smoke[cnt] = em.CreateEffect<ObjSmoke2>();
                            m_smoke[cnt].Initialize(m_myUnitIdList[cnt], m_isPlayer, 0);
                        }

                        if (m_count == m_myUnitIdList.Count)
                        {
                            m_count = 0;
                            m_proc++;
                        }

                        break;
                    case 3:
                        // Message 23 starts once all smoke has ended; stage 4 ends the effect when
                        // that message closes.
                        if (IsEffectEnd(m_smoke))
                        {
                            GameCore.m_masscombat.StartMessage(23, 0);
                            m_proc++;
                        }
                        break;
                    case 4:
                        if (!GameCore.m_masscombat.IsMessageEnd()) break;
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Plays three leader-only steps (index 0): turning white, returning to its colour, and a
        /// jump, each waited for in turn. It then marks every listed unit with an overlay followed
        /// by a jump, and ends when those have finished.
        /// </summary>
        private class LearShipRecovery : IEffect
        {
            private int m_proc;
            private bool m_isPlayer;
            private List<int> m_myUnitIdList;
            private IEffect[] m_effectTable;
            /// <summary>
            /// Count of live entries at the front of m_effectTable; while above 0, UpdateBase does
            /// nothing but wait for them.
            /// </summary>
            private int m_effectNum;
            private MC_my_work[] m_myUnit;
            public LearShipRecovery()
            {
            }

            public void Initialize(bool isPlayer, List<int> unitIdList)
            {
                m_proc = 0;
                m_isPlayer = isPlayer;
                m_myUnitIdList = unitIdList;

                if (m_isPlayer)
                    m_myUnit = em.m_myUnit;
                else
                    m_myUnit = em.m_eneUnit;

                // Sized to the side's unit count; stage 4 writes one entry per listed unit from
                // index 0, so the list must not hold more ids than the side has units.
                m_effectTable = new IEffect[m_myUnit.Length];
            }

            protected override bool UpdateBase()
            {
                // アニメーション中ならそっちを優先する
                if (m_effectNum > 0)
                {
                    // Any unfinished entry holds the whole effect; once all have ended the count
                    // goes back to 0 so the next stage writes from slot 0.
                    for (int cnt = 0; cnt < m_effectNum; cnt++)
                    {
                        if (!m_effectTable[cnt].isend)
                            return true;
                    }
                    m_effectNum = 0;
                }

                switch (m_proc)
                {
                    case 0:
                        // おおきくなって白くなるよ
                        sound_efect1(76);
                        // Stages 0 to 2 each use slot 0 for the leader alone, and the gate above
                        // makes each step finish before the next is created.
                        m_effectTable[0] = em.CreateEffect<ObjMoreWhite>();
                        m_effectNum = 1;
                        ((ObjMoreWhite)m_effectTable[0]).Initialize(0, m_isPlayer);
                        m_proc++;
                        break;
                    case 1:
                        // あかちゃん返り
                        m_effectTable[0] = em.CreateEffect<ObjMoreOriColor>();
                        m_effectNum = 1;
                        ((ObjMoreOriColor)m_effectTable[0]).Initialize(0, m_isPlayer);
                        m_proc++;
                        break;
                    case 2:
                        // おおきくもどるよ
                        m_effectTable[0] = em.CreateEffect<UnitJump>();
                        m_effectNum = 1;
                        ((UnitJump)m_effectTable[0]).Initialize(0, m_isPlayer, 9, 60, -1, -1, 2, 0);
                        m_proc++;
                        break;
                    case 3:
                        // Waits on the table once more before the recovery step.
                        if (IsEffectEnd(m_effectTable))
                            m_proc++;
                        break;
                    case 4:
                        sound_efect1(E_PUP);
                        // 回復演出
                        int unitTbl = 0;
                        // Same last overlay argument for every unit; only the group number unitTbl
                        // changes.
                        int i2 = 25;
                        // Splits the list into 20 groups by index modulo 20, with unitTbl as the
                        // group; e.g. with 45 ids, cnt = 4 takes indices 4, 24 and 44.
                        for (int cnt = 0; cnt < 20; cnt++)
                        {
                            int j = 0;
                            while (true)
                            {
                                int l = cnt + 20 * j;
                                if (l >= m_myUnitIdList.Count)
                                    break;

                                int unitId = m_myUnitIdList[l];
                                ObjDrawOnUnit effTable = em.CreateEffect<ObjDrawOnUnit>();
                                effTable.Initialize(unitId, 6, 2, m_isPlayer, unitTbl, i2);
                                // The jump is chained after the overlay; the table keeps the jump,
                                // so the final wait covers the overlay and the jump together.
                                m_effectTable[m_effectNum] = effTable.CreateNextRegistEffect<UnitJump>();
                                ((UnitJump)m_effectTable[m_effectNum]).Initialize(unitId, m_isPlayer, 9, 60, -1, -1, 1, 0);
                                m_effectNum++;
                                j++;
                            }
                            unitTbl++;
                        }
                        m_proc++;
                        break;
                    case 5:
                        // Ends once every stored jump has ended.
                        if (IsEffectEnd(m_effectTable))
                            return false;
                        break;
                }
                return true;
            }
        }

        // 撤退エフェクト
        private class EffectRetreat : IEffect
        {
            private bool m_isPlayer;
            private List<int> m_yourUnitIdList;

            private UnitMove[] m_effectTable;
            private int m_proc;
            public EffectRetreat()
            {
            }

            /// <summary>
            /// Clears bit 0x20 in uflg of the listed units on the side chosen by isPlayer (enemy
            /// array when false); stage 2 sets the bit again after they have walked off.
            /// </summary>
            public void Initialize(bool isPlayer, List<int> yourUnitIdList)
            {
                m_isPlayer = isPlayer;
                m_yourUnitIdList = yourUnitIdList;

                for (int cnt = 0; cnt < m_yourUnitIdList.Count; cnt++)
                {
                    int unitId = m_yourUnitIdList[cnt];

                    if (!m_isPlayer)
                    {
                        // 撤退不能の敵はここで撤退する
                        em.m_eneUnit[unitId].uflg &= ~0x20;
                    }
                    else
                    {
                        em.m_myUnit[unitId].uflg &= ~0x20;
                    }
                }

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // 演出準備
                        if (em.Count() > 1)
                            break;

                        m_effectTable = new UnitMove[m_yourUnitIdList.Count];
                        int cunt = 0;
                        // Speed 8 for every unit; the sixth InitializeSpeed argument, cunt, grows
                        // randomly from unit to unit.
                        float speed = 8;
                        for (int cnt = 0; cnt < m_yourUnitIdList.Count; cnt++)
                        {
                            int unitId = m_yourUnitIdList[cnt];

                            m_effectTable[cnt] = em.CreateEffect<UnitMove>();
                            em.CalcUnitScreenPos(unitId, m_isPlayer, out float posX, out float posY);
                            if (!m_isPlayer) // プレイヤーが動かす
                            {
                                // Enemy units head for x 128 and player units for x 832, keeping
                                // their screen y.
                                m_effectTable[cnt].InitializeSpeed(unitId, 128, posY, speed, m_isPlayer, cunt, true);
                            }
                            else // 後続部隊が動かす
                            {
                                m_effectTable[cnt].InitializeSpeed(unitId, 832, posY, speed, m_isPlayer, cunt, true);
                            }

                            // Random.Range with int bounds excludes the upper bound, so each step
                            // adds 0, 1 or 2; the first unit always gets 0.
                            cunt += UnityEngine.Random.Range(0, 3);
                        }
                        m_proc++;
                        break;

                    case 1:
                        if (IsEffectEnd(m_effectTable))
                        {
                            m_proc++;
                        }
                        break;
                    case 2:
                        // Runs only after every move has ended, then returns false in the same
                        // call.
                        for (int cnt = 0; cnt < m_yourUnitIdList.Count; cnt++)
                        {
                            int unitId = m_yourUnitIdList[cnt];

                            if (!m_isPlayer)
                            {
                                // 撤退済み状態にしておく
                                em.m_eneUnit[unitId].uflg |= 0x20;
                            }
                            else
                            {
                                em.m_myUnit[unitId].uflg |= 0x20;
                            }
                        }
                        return false;
                }
                return true;
            }
        }

        // 白旗偽装
        private class EffectFakeWhiteFlag : IEffect
        {
            private int m_proc;
            private bool m_isPlayer;
            /// <summary>
            /// Point fed to FuncJump by reference during the hops; set to the home position when
            /// the walk back ends.
            /// </summary>
            private float m_pointX;
            private float m_pointY;
            private float m_x;
            private float m_y;
            private float m_startX;
            private float m_startY;
            private float m_targetX;
            private float m_targetY;
            /// <summary>
            /// Per-call step of the walk back: the unit direction scaled to m_speed.
            /// </summary>
            private float m_vecX;
            private float m_vecY;
            private float m_speed;
            /// <summary>
            /// Calls left in the walk back; FuncJump also gets it by reference, and it is reset to
            /// 0 before each hop.
            /// </summary>
            private int m_count;
            /// <summary>
            /// Hops left; starts at 2, so the leader hops twice with a wait before each.
            /// </summary>
            private int m_jumpCount;
            private int m_jumpWait;
            private MC_my_work[] m_myUnitWork;
            private MC_my_work[] m_yourUnitWork;
            private WhiteFlag m_flag;
            private UnitMove m_unitMove;
            private ThrowWaponsPleased[] m_twpTable;

            public EffectFakeWhiteFlag()
            {
            }

            /// <summary>
            /// The leader is always unit index 0 of the given side.
            /// </summary>
            public void Initialize(bool isPlayer)
            {
                m_proc = 0;

                m_isPlayer = isPlayer;
                em.GetUnitWork(m_isPlayer, out m_myUnitWork, out m_yourUnitWork);
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0: // データ設定、白旗流し
                        if (!GameCore.m_masscombat.IsMessageEnd()) break;

                        // データ設定
                        em.CalcUnitScreenPos(0, m_isPlayer, out m_startX, out m_startY);

                        m_speed = 12;

                        // Runs off toward x 832 for the player side and x 128 for the enemy side
                        // at speed 12, keeping y.
                        m_targetX = m_isPlayer ? 832 : 128;
                        m_targetY = m_startY;

                        m_unitMove = em.CreateEffect<UnitMove>();
                        m_unitMove.InitializeSpeed(0, m_targetX, m_targetY, m_speed, m_isPlayer, 0, true);
                        sound_efect1(77);
                        m_proc++;
                        break;
                    case 1:
                        // 移動完了トリガー
                        if (m_unitMove.isend)
                        {
                            // デフォルト白旗設定
                            em.CalcUnitScreenPos(0, m_isPlayer, out m_x, out m_y);
                            m_flag = em.CreateEffect<WhiteFlag>();
                            m_flag.Initialize();
                            m_flag.SetFlip(!m_isPlayer);
                            FlagPosSet();

                            // 次の移動の設定
                            m_targetX = m_startX;
                            m_targetY = m_startY;

                            // Start and target swap: the walk back goes from the current point to
                            // the original start.
                            m_startX = m_x;
                            m_startY = m_y;
                            m_vecX = m_targetX - m_startX;
                            m_vecY = m_targetY - m_startY;
                            // Length of the vector, measured as its distance from the origin.
                            float distance = InputManager.GetDistance(new Vector2(m_vecX, m_vecY), new Vector2(0, 0));
                            m_vecX /= distance;
                            m_vecY /= distance;
                            m_vecX *= m_speed;
                            m_vecY *= m_speed;
                            // Steps needed, e.g. a walk back from x 832 to 400 gives vecX -12 and
                            // m_count 432 / 12 + 1 = 37: thirty-six moves of -12, then the snap.
                            m_count = (int)(distance / m_speed) + 1;

                            sound_efect1(77);
                            m_proc++;
                        }
                        break;
                    case 2: // 定位位置へ戻る
                        // 定位移動タイマー
                        if (--m_count <= 0)
                        {
                            // 終了時の座標調整
                            m_pointX = m_x = m_targetX;
                            m_pointY = m_y = m_targetY;

                            m_count = 0;
                            m_jumpCount = 2;
                            m_jumpWait = 4;

                            m_proc++;
                        }
                        else
                        {
                            // ベクトルで移動させる
                            m_x += m_vecX;
                            m_y += m_vecY;
                            bool flip;
                            // Faces one way when moving right and the other when moving left or
                            // not at all.
                            if (m_vecX > 0)
                                flip = false;
                            else
                                flip = true;

                            if (m_isPlayer)
                            {
                                em.m_myUnit[0].anim_lr = flip;
                            }
                            else
                            {
                                em.m_eneUnit[0].anim_lr = flip;
                            }
                        }
                        // Position and flag are pushed on every call of this stage, including the
                        // snapping one.
                        BossUnitPosSet();
                        FlagPosSet();
                        break;
                    case 3: // 再移動待ち
                        // With m_jumpWait = 4 the fourth call of this stage plays the sound and
                        // starts the hop.
                        if ((--m_jumpWait) <= 0)
                        {
                            sound_efect1(E_SPD);
                            m_proc++;
                        }
                        break;
                    case 4: // 再移動
                        // The start and end points given are both the home position; the leader's
                        // position comes back through m_x and m_y.
                        if (FuncJump(12, E_STR, ref m_count,
                            ref m_pointX, ref m_pointY, m_targetX, m_targetY, m_targetX, m_targetY,
                            out m_x, out m_y))
                        {
                            BossUnitPosSet();
                            FlagPosSet();
                            // After the first hop the count goes 2 to 1 and the stage returns to
                            // the wait; after the second it reaches 0 and the effect moves on.
                            if ((--m_jumpCount) == 0)
                            {
                                m_proc++; // 終了トリガー
                            }
                            else
                            {
                                m_jumpWait = 4;
                                m_count = 0;
                                m_proc = 3;
                            }
                        }
                        else
                        {
                            BossUnitPosSet();
                            FlagPosSet();
                        }
                        break;

                    case 5: // 周囲が喜ぶ
                        List<int> unitIdList = em.GetAliveUnitIdList(!m_isPlayer);

                        // One celebrating unit per full three living units after the first; e.g.
                        // 10 living units give 3, and 1 or 0 give none, since C# division
                        // truncates toward zero.
                        m_twpTable = new ThrowWaponsPleased[(unitIdList.Count - 1) / 3];
                        int wait = 10;

                        for (int cnt = 0; cnt < m_twpTable.Length; cnt++)
                        {
                            // Picks one id at random from each block of three starting at 1: cnt 0
                            // gives 1 to 3, cnt 2 gives 7 to 9.
                            int unitId = 1 + cnt * 3 + UnityEngine.Random.Range(0, 3);

                            m_twpTable[cnt] = em.CreateEffect<ThrowWaponsPleased>();
                            m_twpTable[cnt].Initialize(unitId, !m_isPlayer, wait);

                            // Start waits are staggered as 10, 12, 14 and so on.
                            wait += 2;
                        }

                        sound_efect1(E_ITU2);
                        m_proc++;
                        break;
                    case 6:
                        if (IsEffectEnd(m_twpTable))
                            m_proc++;
                        break;
                    case 7: // 終了処理
                        // The flag is removed before message 30; stage 8 ends the effect when that
                        // message closes.
                        m_flag.End();

                        GameCore.m_masscombat.StartMessage(30, 0);
                        m_proc++;
                        break;
                    case 8:
                        if (GameCore.m_masscombat.IsMessageEnd())
                            return false;
                        break;
                }
                return true;
            }

            /// <summary>
            /// Converts the current screen point to map coordinates and writes it to the leader's
            /// own work entry.
            /// </summary>
            private void BossUnitPosSet()
            {
                em.ConvertScreenPosMc(m_x, m_y, out int unitPosX, out int unitPosY);
                m_myUnitWork[0].ux = unitPosX;
                m_myUnitWork[0].uy = unitPosY;
            }

            private void FlagPosSet()
            {
                // Keeps the flag 10 right of and 32 above the leader's screen point.
                m_flag.m_x = m_x + 10;
                m_flag.m_y = m_y - 32;
            }
        }

        // 石を投げる
        private partial class EffectThrowStone : IEffect
        {
            private int m_proc;
            private FallingRock[] m_rockTable;
            public EffectThrowStone()
            {
            }

            public void Initialize()
            {
                m_proc = 0;
                // Eight rock slots, recreated on every Initialize.
                m_rockTable = new FallingRock[8];
            }
        }
    }
}
