/*
 * Declares the state enums that drive the mass-combat phases and their sub-steps, the index names
 * in MCENUM, a save-work container, and a set of nested IEffect sequences for battle staging. Each
 * effect class keeps an m_proc step counter that UpdateBase switches on once per call. A step
 * starts child effects through em.CreateEffect and then waits on IsEffectEnd or a child's isend
 * before m_proc moves on. UpdateBase returns true while the sequence is running and false from its
 * final step. Several effects read or write shared battle state on GameCore.m_masscombat, such as
 * bt_flg0 entries, messages and menu buttons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MassCombat
{
    public partial class MCMain
    {
        #region Enum
        /// <summary>
        /// Top-level phase values, implicitly numbered 0 (INIT_ALL) to 9 (UNINIT_ALL) in
        /// declaration order, so reordering members changes any stored or compared numeric state.
        /// </summary>
        public enum STATE
        {
            INIT_ALL,
            INIT_PROC,
            INIT_BATTLE,
            MAKE_DEMO_MESS,
            START_BATTLE,
            UPDATE_BATTLE,
            UNINIT_BATTLE,
            BATTLE_FADE_WAIT,
            BATTLE_END,
            UNINIT_ALL,
        }

        /// <summary>
        /// Sub-steps of the battle update loop; the MY_PROC_* and ENE_PROC_* runs mirror each other
        /// for the two sides. MAX follows 30 members, so it equals 30.
        /// </summary>
        private enum STATE_mc_update
        {
            TIMER_CHK,
            TIMER_CHK2,
            TIMER_CHK3,
            TIMER_CHK4,
            RETU_CHK,
            KEY_CHK,
            MY_PROC,
            MY_PROC_my_value_chk,
            MY_PROC_my_hit_chk,
            MY_PROC_idmap_chk,
            MY_PROC_my_com_go,
            MY_PROC_idmap_chk2,
            MY_PROC_point,
            MY_PROC_my_retu_chk,
            MY_PROC_my_com_chk,
            ENE_PROC,
            ENE_PROC_ene_value_chk,
            ENE_PROC_ene_hit_chk,
            ENE_PROC_idmap_chk,
            ENE_PROC_ene_com_go,
            ENE_PROC_idmap_chk2,
            ENE_PROC_point,
            ENE_PROC_ene_retu_chk,
            ENE_PROC_ene_com_chk,
            ENE_PROC_battle_ene_think,
            FRAME_WAIT,
            FRAME_WAIT2,
            EXIT_CHK,
            EXIT_PROC,
            END_PROC,
            MAX,
        }

        /// <summary>
        /// Sub-steps for the battle start phase; MAX follows three members and equals 3.
        /// </summary>
        private enum STATE_start_battle
        {
            ITEM_SIKI_CHK,
            BATTLE_ENE_THINK,
            EXIT_CHK,
            MAX,
        }

        /// <summary>
        /// Sub-steps for the pre-battle message sequence; MAX follows 18 members and equals 18.
        /// </summary>
        private enum STATE_make_demo_mess
        {
            MESS_1_DISP,
            COMBAT_MESS_DISP_TBL,
            ENE_JINKEI_KAIFUKU,
            ENE_JINKEI_KAIFUKU_LOOP,
            AUTO_CHK,
            AUTO_CHK2,
            AUTO_CHK3,
            FORM_CHK,
            FORM_DISP,
            FORM_DISP2,
            FORM_SET,
            START_MESS,
            MESS3,
            COM_CHK,
            SOUND_START,
            MESS5,
            DEMO_MESS_END,
            END_WAIT,
            MAX,
        }

        //アニメーションNO
        private enum MCENUM
        {
            /* ガイドタスク */
            SUID, SUID1, SHPP, SSTRP, SDEFP, SSPEEDP, SWIZP,
            SSTRRNK, SDEFRNK, SBG2NO, SPALNO, SEFENO, SIDMAPNO, SDEADL, SDEADL1,
            SOKL, SOKL1, SWINADR, SWINADR1, SWINMESS0, SWINMESS1,
            SUPALNO, SUPALNO1, SDATA1, SDATA2, SSPOI, SBCNT, SBNO,
            SUCNT, SBCOL_NO1, SBCOL_NO2, SDATA_NO, SAREA_CNT, SAREA_DATA,

            /* フォームアドレス */
            FDSTR = 0, FDSTR1, FDDEF, FDDEF1, FDSPEED, FDSPEED1, FDFNO,
            FDRCNT, FDLBIT, FDLBIT1, FDFCNT,

            /// <summary>
            /// Several groups in MCENUM restart at 0 (FDSTR, DETAIL_STS_SET, EFE_00, TYPE_UHP,
            /// COM_00), so names from different groups share numeric values. Comparing or switching
            /// on MCENUM therefore cannot tell the groups apart, and converting a value to a string
            /// may return a name from another group.
            /// </summary>
            DETAIL_STS_SET = 0, DETAIL_STS_RESET, DETAIL_HOHEI_CHK, DETAIL_UACC4_SET,
            DETAIL_XY_CALC, DETAIL_STR_WIZ_SET, DETAIL_STR_DEC,

            /* エフェクトNO */
            EFE_00 = 0, EFE_TOTUGEKI, EFE_RADOMU, EFE_03, EFE_FADE_IN,
            EFE_FADE_OUT, EFE_MENU, EFE_FADE_IN_AREA, EFE_08, EFE_END,
            EFE_TOUSEKI, EFE_FUKUHEI, EFE_BAKURETU1, EFE_BAKURETU2,
            EFE_MON1, EFE_MON2, EFE_TOUSEKI1, EFE_TOUSEKI2, EFE_JOUHOU,
            EFE_KAIFUKU, EFE_BAKURETUS, EFE_TAIKYAKU, EFE_ITUWARI,
            EFE_OTORI, EFE_KEMURI, EFE_KUMO, EFE_AME, EFE_FADE_OUT_AREA,
            EFE_YUMIUTU, EFE_OTOSU, EFE_MAE, EFE_USIRO, EFE_MON3, EFE_MON4,
            /// <summary>
            /// Counting on from EFE_00 = 0, the effect numbers run in order with no gaps, so
            /// EFE_MORARU_UP is 34, and EFE_03 and EFE_08 equal 3 and 8.
            /// </summary>
            EFE_MORARU_UP,

            /* ステータスタイプ */
            TYPE_UHP = 0, TYPE_USTR, TYPE_UDEF, TYPE_USPEED, TYPE_UWIZ,

            BACK_VAL1 = 2,
            /// <summary>
            /// BACK_VAL1 and BACK_VAL2 are set to explicit values rather than following TYPE_UWIZ
            /// (4), and COM_00 then goes back to 0.
            /// </summary>
            BACK_VAL2 = 16,

            COM_00 = 0x00,
            COM_44 = 44,
        }

        #endregion

        #region Structure
        /// <summary>
        /// Holds the side's formation and unit arrays at fixed sizes. Callers index them directly,
        /// so any index must stay below these lengths: 16 for my_retu_x and my_form_adr, 17 for
        /// my_retu, 56 for my_form and 40 for my_unit.
        /// </summary>
        private class MC_save_work
        {
            public MC_my_retu_x[] my_retu_x;

            public int my_retu_cnt;
            public MC_my_retu[] my_retu;

            public int my_form_cnt;

            public MC_my_form_adr[] my_form_adr;

            public MC_my_work[] my_unit;

            public int[] my_form;
            public MC_my_siki my_siki;

            public MC_save_work()
            {
                my_retu_x = new MC_my_retu_x[16];
                // my_retu is the only array whose elements are constructed here. The other arrays
                // start with default elements, so element access on them relies on later
                // assignment.
                my_retu = new MC_my_retu[17];
                for (int i = 0; i < my_retu.Length; i++)
                {
                    my_retu[i] = new MC_my_retu();
                }
                my_form_adr = new MC_my_form_adr[16];
                my_form = new int[56];
                my_siki = new MC_my_siki();
                my_unit = new MC_my_work[40];
            }
        }

        /// <summary>
        /// Value record of four ints that the constructor fills in one step. Being a struct, it is
        /// copied on assignment, so changing a copy does not affect the stored table entry.
        /// </summary>
        private struct MC_bcode03_tbl
        {
            public int BC03PC;   /* タスク終了フラグ */
            public int BC03RETU; /* 列へのポインタ */
            public int BC03STS;
            public int BC03CNT;

            /* 呼出し毎のレジスタ */
            public MC_bcode03_tbl(int _BC03PC, int _BC03RETU, int _BC03STS, int _BC03CNT)
            {
                BC03PC = _BC03PC;   /* タスク終了フラグ */
                BC03RETU = _BC03RETU; /* 列へのポインタ */
                BC03STS = _BC03STS;
                BC03CNT = _BC03CNT;
            }
        }

        /// <summary>
        /// Staging for a bow volley by a list of units. It marks the units at once but holds back
        /// the shot graphics until the current message has finished and a short wait has passed.
        /// </summary>
        private class EffectHitBow : IEffect
        {
            private bool m_isPlayer;
            private List<int> m_myUnitIdList;
            private ObjUnitShootGraphic[] m_objShootGraphicTable;
            private int m_proc;
            private int m_wait;

            /// <summary>
            /// Sets bit 0x08 of ueflg on every listed unit when the effect is initialized, before
            /// any shot graphic exists. The shot table is sized to the list but stays empty until
            /// UpdateBase fills it.
            /// </summary>
            public void Initialize(bool isPlayer, List<int> myUnitIdList)
            {
                m_isPlayer = isPlayer;
                m_myUnitIdList = myUnitIdList;
                m_objShootGraphicTable = new ObjUnitShootGraphic[myUnitIdList.Count];
                for (int i = 0; i < myUnitIdList.Count; i++)
                {
                    int unitId = myUnitIdList[i];
                    em.m_myUnit[unitId].ueflg |= 0x08;
                }
                m_proc = 0;
                m_wait = 10;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        {
                            // m_wait starts at 10 and drops by one on each call that waits. With
                            // the message already finished, calls 1 to 10 only decrement, and the
                            // 11th call, with m_wait at 0, creates the shots. While a message is
                            // still showing, m_wait keeps falling below zero, so shots start on
                            // the first call after the message ends.
                            if (GameCore.m_masscombat.IsMessageEnd() == false || m_wait > 0)
                            {
                                m_wait--;
                                break;
                            }
                            for (int i = 0; i < m_myUnitIdList.Count; i++)
                            {
                                // Offset cycles 0, 4, 8, 12 over every four units: unit index 5
                                // gives (5 & 3) * 4 = 4, the same as index 1.
                                int p = (i & 3) * 4;
                                int unitId = m_myUnitIdList[i];
                                m_objShootGraphicTable[i] = em.CreateEffect<ObjUnitShootGraphic>();
                                m_objShootGraphicTable[i].Initialize(m_isPlayer, unitId, p);
                            }
                            m_proc++;
                        }
                        break;
                    case 1:
                        // Finishes only when every shot graphic created in step 0 reports that it
                        // has ended.
                        if (IsEffectEnd(m_objShootGraphicTable))
                        {
                            return false;
                        }
                        break;
                }
                return true;
            }
        }

        /// <summary>
        /// Spawns falling-figure effects scaled to the product of bt_flg0[21] and bt_flg0[22], and
        /// ends at once when that product is zero.
        /// </summary>
        private class EffectFallStoningTroops : IEffect  // 石像兵行動不能時の演出
        {
            private bool m_isPlayer;
            private ObjFallingPerson[] m_effectTable;
            private int m_proc;

            public void Initialize(bool isPlayer)
            {
                m_isPlayer = isPlayer;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // 石像兵の行動不能数　= flg0[21] * flg0[22]
                        int cnt = GameCore.m_masscombat.bt_flg0[21] * GameCore.m_masscombat.bt_flg0[22];
                        if (cnt == 0)
                        {
                            return false;
                        }
                        if (cnt > 10)
                        {
                            cnt /= 10;
                        }
                        else
                        {
                            cnt = 1;
                        }
                        m_effectTable = new ObjFallingPerson[cnt];
                        int p = 0;
                        for (int i = 0; i < m_effectTable.Length; i++)
                        {
                            // Same four-step offset cycle as the bow shots, so at most four
                            // distinct offsets are used however many figures there are.
                            p = (i & 3) * 4;
                            m_effectTable[i] = em.CreateEffect<ObjFallingPerson>();
                            m_effectTable[i].Initialize(m_isPlayer, p);
                        }
                        m_proc++;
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

        /// <summary>
        /// Staged gate close: an optional delay, then a sound and the close call, then a wait until
        /// the background reports the gate closed.
        /// </summary>
        private class EffectGateClose : IEffect
        {
            private int m_proc;
            private int m_delay;
            private int m_time;

            /// <summary>
            /// Both arguments default to 0. A time of zero or less uses a close time of 24 in step
            /// 1, and a delay of 0 lets step 0 advance on its first call.
            /// </summary>
            public void Initialize(int time = 0, int delay = 0)
            {
                m_proc = 0;
                m_delay = delay;
                m_time = time;
            }

            // 城門を閉じる
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // The pre-decrement means delay d advances after d + 1 calls. For example,
                        // 5 counts 4, 3, 2, 1, 0, -1 and moves on during the sixth call.
                        if ((--m_delay) < 0)
                        {
                            m_proc++;
                        }
                        break;
                    case 1:
                        sound_efect1(MCMain.E_MONDWN);
                        if (m_time > 0)
                        {
                            em.m_bg.GateClose(m_time);
                        }
                        else
                        {
                            em.m_bg.GateClose(24);
                        }
                        m_proc++;
                        break;
                    // Polls each call until the close finishes; UpdateBase returns false one call
                    // later, in step 3.
                    case 2:
                        if (em.m_bg.IsGateClose())
                        {
                            m_proc++;
                        }
                        break;
                    case 3:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Plays the gate flash with its sound and jitters the background horizontally on every
        /// call until the flash ends.
        /// </summary>
        private class EffectGateFlash : IEffect
        {
            private int m_proc;

            public void Initialize()
            {
                m_proc = 0;
            }

            // 城門フラッシュ
            protected override bool UpdateBase()
            {
                // The shake offset is re-randomized at the top of every call, including the last
                // one. Step 2 resets it to 0 after that, so the background is left unshaken when
                // the effect finishes.
                em.m_bg.m_shakeOffset.x = Sys.Rand(-6, 6);
                switch (m_proc)
                {
                    case 0:
                        em.m_bg.GateFlash();
                        sound_efect1(MCMain.E_MONFLA);
                        m_proc++;
                        break;
                    case 1:
                        if (em.m_bg.IsGateFlashEnd())
                        {
                            m_proc++;
                        }
                        break;
                    case 2:
                        em.m_bg.m_shakeOffset.x = 0;
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Waits until em.Count() is 1 or less, then draws a marker on each listed unit, plays one
        /// sound and ends once all markers have finished.
        /// </summary>
        private class EffectAmbushLatterHalf : IEffect  // アンブッシュ時の演出
        {
            private int m_proc;
            private bool m_isPlayer;
            private List<int> m_unitIdList;
            private ObjDrawOnUnit[] m_effects;

            public void Initialize(bool isPlayer, List<int> unitIdList)
            {
                m_isPlayer = isPlayer;
                m_unitIdList = unitIdList;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Step 0 repeats every call until the count condition holds, so nothing is
                        // created or heard before then.
                        if (em.Count() <= 1)
                        {
                            m_effects = new ObjDrawOnUnit[m_unitIdList.Count];
                            for (int i = 0; i < m_effects.Length; i++)
                            {
                                m_effects[i] = em.CreateEffect<ObjDrawOnUnit>();
                                // The arguments 5 and 2 are passed to each ObjDrawOnUnit in the
                                // same way for every unit in the list.
                                m_effects[i].Initialize(m_unitIdList[i], 5, 2, m_isPlayer);
                            }
                            sound_efect1(MCMain.E_KONRAN);
                            m_proc++;
                        }
                        break;
                    case 1:
                        if (IsEffectEnd(m_effects))
                        {
                            m_proc++;
                        }
                        break;
                    case 2:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Brings in both armies: player units enter first while the background scrolls in, and
        /// enemy entries are placed at once but only start moving after every player entry has
        /// finished.
        /// </summary>
        private class EffectFollowTheForestFadeIn : IEffect
        {
            private int m_proc;
            private ObjUnitDisplayEntry[] m_myUnitEntry;
            private ObjUnitDisplayEntry[] m_YourUnitEntry;

            public void Initialize()
            {

            }

            /// <summary>
            /// Initialize sets nothing, so m_proc starts at its field default of 0 and the sequence
            /// begins at step 0.
            /// </summary>
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        {
                            GS.FadeIn(20);

                            // 自軍の表示
                            List<int> aliveIdList = em.GetAliveUnitIdList(true);
                            m_myUnitEntry = new ObjUnitDisplayEntry[aliveIdList.Count];
                            for (int i = 0; i < m_myUnitEntry.Length; i++)
                            {
                                m_myUnitEntry[i] = em.CreateEffect<ObjUnitDisplayEntry>();
                                m_myUnitEntry[i].Initialize(aliveIdList[i], true, 6.5f, true);
                            }

                            // The scroll starts in the same call as the player entries, so both
                            // begin together.
                            em.m_bg.SetScrollSpeed(10f);
                            em.m_bg.MapInScrollStart();

                            // 敵軍の表示
                            aliveIdList = em.GetAliveUnitIdList(false);
                            // The work array from em.GetYourUnitWork(true) is written below by
                            // unit id, so each id from the alive enemy list must be a valid index
                            // into it.
                            MC_my_work[] work = em.GetYourUnitWork(true);
                            m_YourUnitEntry = new ObjUnitDisplayEntry[aliveIdList.Count];
                            for (int i = 0; i < aliveIdList.Count; i++)
                            {
                                int unitId = aliveIdList[i];
                                float x, y;
                                em.CalcUnitScreenPos(unitId, false, out x, out y);
                                int mcX, mcY;
                                em.ConvertScreenPosMc(x, y, out mcX, out mcY);
                                // Only ux is updated: the unit's computed screen x is converted
                                // back to mass-combat coordinates and stored, so later logic sees
                                // the unit where it is drawn.
                                work[unitId].ux = mcX;
                                m_YourUnitEntry[i] = em.CreateEffect<ObjUnitDisplayEntry>();
                                m_YourUnitEntry[i].Initialize(unitId, false, 6f, false);
                            }
                            m_proc++;
                        }
                        break;
                    case 1:
                        if (this.IsEffectEnd(m_myUnitEntry))
                        {
                            m_proc++;
                        }
                        break;
                    // Enemy movement starts in a single call, after step 1 has confirmed that
                    // every player entry has ended.
                    case 2:
                        for (int i = 0; i < m_YourUnitEntry.Length; i++)
                        {
                            m_YourUnitEntry[i].MoveStart();
                        }
                        m_proc++;
                        break;
                    case 3:
                        if (this.IsEffectEnd(m_YourUnitEntry))
                        {
                            m_proc++;
                        }
                        break;
                    case 4:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Runs the closing sequence of a battle. It waits for animations to stop, scrolls the
        /// background, shows three messages, handles gift messages, walks the survivors off screen,
        /// then fades and sets the end flag.
        /// </summary>
        private class EffectFollowTheForestFadeOut : IEffect   // 森攻城戦のフェードアウトの演出
        {
            private int m_proc;
            private int m_timer;
            private UnitMove[] m_unitMove;

            public void Initialize()
            {
                m_timer = 0;
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Waits for m_anim_obj_count to reach 0. PlayBGM(4) is called on every
                        // waiting call from then on until the timer passes 30.
                        if (GameCore.m_masscombat.m_anim_obj_count == 0)
                        {
                            SoundManager.PlayBGM(4);
                            // The post-increment compares the old value, so the test m_timer++ >
                            // 30 first succeeds when m_timer was 31, which is the 32nd call that
                            // reaches it.
                            if ((m_timer++) > 30)
                            {
                                GameCore.m_masscombat.MenuButtonInit(false, true, false, false);
                                em.m_bg.SetScrollSpeed(5f);
                                em.m_bg.StartScroll();
                                m_proc++;
                                m_timer = 0;
                            }
                        }
                        break;
                    case 1:
                        if ((m_timer++) > 30)
                        {
                            GameCore.m_masscombat.StartMessage(11, 0);
                            m_proc++;
                        }
                        break;
                    case 2:
                        if (GameCore.m_masscombat.IsMessageEnd())
                        {
                            if ((m_timer++) > 30)
                            {
                                // Each message waits for the previous one to end and then for its
                                // own 32-call delay. Resetting m_timer after the step lets the
                                // next step count from 0 again.
                                GameCore.m_masscombat.StartMessage(52, 0);
                                m_proc++;
                                m_timer = 0;
                            }
                        }
                        break;
                    case 3:
                        if (GameCore.m_masscombat.IsMessageEnd())
                        {
                            if ((m_timer++) > 30)
                            {
                                GameCore.m_masscombat.StartMessage(108, 1);
                                m_proc++;
                                m_timer = 0;
                            }
                        }
                        break;
                    case 4:
                        // Step 3 reset m_timer, so the last message stays up for 32 calls before
                        // CloseMessage.
                        if ((m_timer++) > 30)
                        {
                            GameCore.m_masscombat.CloseMessage();
                            m_proc++;

                            // gift_chk runs once, in the same call as CloseMessage; the following
                            // step then waits on gift_mess_disp_all.
                            GameCore.m_masscombat.gift_chk();
                        }
                        break;
                    case 5:
                        if (GameCore.m_masscombat.IsMessageEnd())
                        {
                            // Step 5 repeats every call while gift_mess_disp_all returns nonzero.
                            // The scroll is stopped only when it returns 0.
                            if (GameCore.m_masscombat.gift_mess_disp_all() == 0)
                            {
                                em.m_bg.SetScrollSpeed(0.0f);
                                m_proc++;
                            }
                        }
                        break;
                    // Each surviving player unit gets a UnitMove from its current screen y. With
                    // no survivors the array is empty.
                    case 6:
                        {
                            List<int> aliveIdList = em.GetAliveUnitIdList(true);
                            m_unitMove = new UnitMove[aliveIdList.Count];
                            for (int i = 0; i < m_unitMove.Length; i++)
                            {
                                int unitId = aliveIdList[i];
                                float x, y;
                                em.CalcUnitScreenPos(unitId, true, out x, out y);
                                m_unitMove[i] = em.CreateEffect<UnitMove>();
                                m_unitMove[i].InitializeSpeed(aliveIdList[i], 128f, y, 16, true, 0, false);
                            }
                            m_proc++;
                        }
                        break;
                    // The fade-out and BGM fade begin together, only after every unit movement has
                    // ended.
                    case 7:
                        if (IsEffectEnd(m_unitMove))
                        {
                            GS.FadeOut(20);
                            SoundManager.FadeStopBGM(2000);
                            m_proc++;
                        }
                        break;
                    case 8:
                        // Once the fade reports it has ended, bt_flg0[MCEND] is set to 128 before
                        // the effect finishes, so the end flag is visible to whatever reads it
                        // after this effect.
                        if (GS.FadeIsEnd())
                        {
                            /* 平定戦闘終了 */
                            GameCore.m_masscombat.bt_flg0[MCMain.MCEND] = 128;
                            return false;
                        }
                        break;
                }
                return true;
            }
        }

        /// <summary>
        /// Calls GS.FadeIn(20), creates one entry plate per surviving player unit and ends when all
        /// of them have finished.
        /// </summary>
        private class EffectMyAttackCasstleFadeIn : IEffect   // 自軍攻城戦（プレートフェードイン）
        {
            private int m_proc;
            private ObjUnitDisplayEntry[] m_unitEntry;

            public void Initialize()
            {
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        GS.FadeIn(20);

                        // The alive list is read once, so units that change state during the entry
                        // are not added or removed.
                        List<int> aliveIdList = em.GetAliveUnitIdList(true);
                        m_unitEntry = new ObjUnitDisplayEntry[aliveIdList.Count];
                        for (int i = 0; i < m_unitEntry.Length; i++)
                        {
                            m_unitEntry[i] = em.CreateEffect<ObjUnitDisplayEntry>();
                            m_unitEntry[i].Initialize(aliveIdList[i], true, 8f, true);
                        }

                        m_proc++;
                        break;
                    case 1:
                        if (IsEffectEnd(m_unitEntry))
                        {
                            m_proc++;
                        }
                        break;
                    case 2:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Single-entry variant for the enemy side: one UnitDisplayEntry is created, and the effect
        /// ends when it reports isend.
        /// </summary>
        private class EffectEneAttackCasstleFadeIn2 : IEffect  // 敵軍攻城戦演出（演出のみで何もすることはない。）
        {
            private int m_proc;
            private UnitDisplayEntry m_entry;

            /// <summary>
            /// Initilize only resets m_proc. The entry object is created in the first UpdateBase
            /// call, not here.
            /// </summary>
            public void Initilize()
            {
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        GS.FadeIn(20);
                        m_entry = em.CreateEffect<UnitDisplayEntry>();
                        m_entry.Initialize(false, 6f, true);
                        m_proc++;
                        break;
                    case 1:
                        if (m_entry.isend)
                        {
                            m_proc++;
                        }
                        break;
                    case 2:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Creates one AliveUnitOutDisplay for the player side and finishes one call after it
        /// reports isend.
        /// </summary>
        private class EffectMyAttackCasstleFadeOut : IEffect    // 自軍攻城戦演出（フェードアウト処理）
        {
            private int m_proc;
            private AliveUnitOutDisplay m_aliveUnitOutDisplay;

            public void Initialize()
            {
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // The arguments true, true and 16f are passed to the display as they
                        // stand; this effect adds no other parameters.
                        m_aliveUnitOutDisplay = em.CreateEffect<AliveUnitOutDisplay>();
                        m_aliveUnitOutDisplay.Initialize(true, true, 16f);
                        m_proc++;
                        break;
                    case 1:
                        if (m_aliveUnitOutDisplay.isend)
                        {
                            m_proc++;
                        }
                        break;
                    case 2:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Staging with a translucent black overlay: it holds, lightens to clear while player
        /// entries run, then starts the enemy entry once the player entry has finished.
        /// </summary>
        private class EffectRuinsFadeIn : IEffect   // 廃墟墳墓のフェードイン演出
        {
            /// <summary>
            /// Both delays count UpdateBase calls: 40 calls of hold before the overlay starts
            /// lightening, and 30 calls to lighten it fully.
            /// </summary>
            private const int COUNT_START_DELAY = 40;
            private const int COUNT_COLOR_TIME = 30;
            private int m_proc;
            private int m_count;
            private ObjColorDisplay m_display;
            private UnitDisplayEntry m_myUnitEntry;
            private UnitDisplayEntry m_YourUnitEntry;

            public void Initialize()
            {
                m_proc = 0;
                m_count = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        GS.FadeIn(20);
                        m_display = em.CreateEffect<ObjColorDisplay>();
                        m_display.Initialize();
                        m_display.SetColor(0f, 0f, 0f, 0.7f);
                        m_myUnitEntry = em.CreateEffect<UnitDisplayEntry>();
                        m_myUnitEntry.Initialize(true, 2, true);
                        m_YourUnitEntry = em.CreateEffect<UnitDisplayEntry>();
                        m_YourUnitEntry.Initialize(false, 3, false);
                        m_proc++;
                        break;
                    case 1:
                        // The pre-increment means step 1 advances on the 41st call. m_count is
                        // reset so step 2 counts from 0.
                        if ((++m_count) > COUNT_START_DELAY)
                        {
                            m_count = 0;
                            m_proc++;
                        }
                        break;
                    case 2:
                        // Past 30 calls the overlay is clear. The enemy only starts once the
                        // player entry is done, and until then m_count keeps rising without
                        // changing the color.
                        if ((++m_count) > COUNT_COLOR_TIME)
                        {
                            if (m_myUnitEntry.isend)
                            {
                                m_YourUnitEntry.MoveStart();
                                m_proc++;
                            }
                        }
                        else
                        {
                            // Alpha falls linearly from 0.7: at m_count 15 it is 0.7 - 0.7 * 0.5 =
                            // 0.35, and at 30 it is 0. Float division avoids integer truncation to
                            // 0.
                            float a = 0.7f - (0.7f * ((float)m_count / COUNT_COLOR_TIME));
                            m_display.SetColor(0f, 0f, 0f, a);
                        }
                        break;
                    case 3:
                        if (m_YourUnitEntry.isend)
                        {
                            m_proc++;
                        }
                        break;
                    case 4:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Draws a half-opaque black overlay with eight timed night-attack effects. It then clears
        /// the overlay over time, moves the enemy entry in and finally opens the gate, with each
        /// stage waiting for the last.
        /// </summary>
        private class EffectEneAttackCasstleFadeIn : IEffect    // 敵軍攻城戦演出（フェードイン処理）
        {
            private int m_proc;
            private ObjColorDisplay m_display;
            private FuncChangeColorDisplay m_changeColorDisplay;
            private UnitDisplayEntry m_entry;
            private ObjNightAttackFunc[] m_nightAttack;
            private EffectGateOpen m_gateOpen;

            public void Initialize()
            {
                m_proc = 0;
            }

            // 敵軍プレートフェードインではなく暗色から戻す演出
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        {
                            GS.FadeIn(20);
                            m_display = em.CreateEffect<ObjColorDisplay>();
                            m_display.Initialize();
                            m_display.SetColor(0f, 0f, 0f, 0.5f);
                            m_entry = em.CreateEffect<UnitDisplayEntry>();
                            m_entry.Initialize(false, 6f, false);

                            // Exactly eight attacks are created, matching the eight fixed
                            // Initialize calls below. Changing the array size needs matching
                            // calls.
                            m_nightAttack = new ObjNightAttackFunc[8];
                            for (int i = 0; i < m_nightAttack.Length; i++)
                            {
                                m_nightAttack[i] = em.CreateEffect<ObjNightAttackFunc>();
                            }
                            // Delays accumulate, so the attacks start at 0, 9, 15, 24, 27, 30, 42
                            // and 48. Each pair of numbers is passed to ObjNightAttackFunc as it
                            // stands.
                            int delay = 0;
                            m_nightAttack[0].Initialize(204, 520, delay);
                            delay += 9;
                            m_nightAttack[1].Initialize(168, 520, delay);
                            delay += 6;
                            m_nightAttack[2].Initialize(240, 468, delay);
                            delay += 9;
                            m_nightAttack[3].Initialize(185, 520, delay);
                            delay += 3;
                            m_nightAttack[4].Initialize(204, 468, delay);
                            delay += 3;
                            m_nightAttack[5].Initialize(240, 520, delay);
                            delay += 12;
                            m_nightAttack[6].Initialize(185, 468, delay);
                            delay += 6;
                            m_nightAttack[7].Initialize(168, 468, delay);
                            m_proc++;
                        }
                        break;
                    case 1:
                        // The overlay begins clearing only after all eight attacks have ended, via
                        // FuncChangeColorDisplay targeting alpha 0.
                        if (IsEffectEnd(m_nightAttack))
                        {
                            m_changeColorDisplay = em.CreateEffect<FuncChangeColorDisplay>();
                            m_changeColorDisplay.Initialize(m_display, 0f, 0f, 0f, 0f, 10, 10);
                            m_proc++;
                        }
                        break;
                    case 2:
                        // The overlay is ended only after the color change finishes, and the enemy
                        // entry moves only after that.
                        if (m_changeColorDisplay.isend)
                        {
                            m_display.End();
                            m_entry.MoveStart();
                            m_proc++;
                        }
                        break;
                    case 3:
                        if (m_entry.isend)
                        {
                            // EffectGateOpen gets 60 and 5 and is awaited like the other children
                            // before the sequence returns false in step 5.
                            m_gateOpen = em.CreateEffect<EffectGateOpen>();
                            m_gateOpen.Initialize(60, 5);
                            m_proc++;
                        }
                        break;
                    case 4:
                        if (m_gateOpen.isend)
                        {
                            m_proc++;
                        }
                        break;
                    case 5:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Runs a color animation on each listed unit and ends once all have finished. A null list
        /// ends on the first call with nothing created.
        /// </summary>
        private class EffectAdvanceAttack : IEffect     // 攻撃時に移動する演出
        {
            private List<int> m_myUnitIdList;
            private ObjUnitColorAnime[] m_colorAnime;
            private bool m_isPlayer;
            private int m_proc;

            public void Initialize(bool isPlayer, List<int> myUnitIdList)
            {
                m_myUnitIdList = myUnitIdList;
                m_isPlayer = isPlayer;
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // A null list is checked here rather than in Initialize, so Initialize
                        // accepts null without error.
                        if (m_myUnitIdList == null)
                        {
                            return false;
                        }
                        m_colorAnime = new ObjUnitColorAnime[m_myUnitIdList.Count];
                        for (int i = 0; i < m_colorAnime.Length; i++)
                        {
                            m_colorAnime[i] = em.CreateEffect<ObjUnitColorAnime>();
                            m_colorAnime[i].Initialize(m_myUnitIdList[i], m_isPlayer, 0, 30);
                        }
                        m_proc++;
                        break;
                    case 1:
                        if (IsEffectEnd(m_colorAnime))
                        {
                            m_proc++;
                        }
                        break;
                    case 2:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Fades the current background into a mosaic and replaces it with a map chosen by
        /// bt_flg0[24]. It then fades the new map back in, hiding the normal background layer for
        /// the whole effect.
        /// </summary>
        private class EffectGenei : IEffect     // 元に戻る演出
        {
            private int m_proc;
            private int m_frame;
            private int m_map_no;
            private string m_map_name;
            private Color m_color = Color.white;
            private Vector4 m_param = new Vector4(10, 400, 0, 1);

            /// <summary>
            /// Runs its setup when the effect is initialized: the map choice, the idmap_set call
            /// and the sound all happen then, before the first UpdateBase.
            /// </summary>
            public void Initialize()
            {
                // Values above 5 fall back to 0, which keeps m_map_no inside the six-entry bcode14
                // table used below.
                m_map_no = GameCore.m_masscombat.bt_flg0[24];
                if (m_map_no > 5)
                {
                    m_map_no = 0;
                }
                // Indexed directly by m_map_no; entries are passed to idmap_set unchanged.
                byte[] bcode14 = new byte[]
                {
                    0x00, 0x02, 0x03, 0x07, 0x04, 0x0a
                };
                switch (m_map_no)
                {
                    case 2: m_map_name = "map/cmb_04a"; break;
                    case 3: m_map_name = "map/cmb_08a"; break;
                    case 4: m_map_name = "map/cmb_09a"; break;
                    default: m_map_name = "map/cmb_10a"; break;
                }
                // Cases 2, 3 and 4 pick their own map names; 0, 1 and 5 share the default.
                GameCore.m_masscombat.idmap_set(bcode14[m_map_no]);
                sound_efect1(MCMain.MC_FUKU_X);
            }

            protected override bool UpdateBase()
            {
                // Cleared at the start of every call, so the normal background stays hidden until
                // the last step sets it back to true.
                em.m_bg.m_visible = false;

                switch (m_proc)
                {
                    case 0:
                        // With m_frame at 25, f = 0.5 gives param.y = 300 and alpha 0.5. At frame
                        // 50, f reaches 1.0 and the next call moves to step 1, while this frame
                        // still draws.
                        float f = (float)m_frame / 50;
                        m_param.y = Mathf.Lerp(400, 200, f);
                        m_color.a = f;
                        if (f >= 1.0f)
                        {
                            m_proc = 1;
                        }
                        break;
                    case 1:
                        // Loads the new map and calls FldUpdate with 160 (442 - 282) in a single
                        // call. m_frame is reset to 0 and then incremented at the end of this
                        // call, so step 2 begins at frame 1.
                        em.m_bg.m_bg.Load(m_map_name);
                        em.m_bg.m_bg.FldUpdate(442 - 282);
                        m_proc = 2;
                        m_frame = 0;
                        break;
                    case 2:
                        // Step 2 mirrors the first half: at f = 0.5, param.z = 100 and the overlay
                        // alpha is 0.5. At f of 1 or more it restores visibility and returns
                        // before drawing.
                        f = (float)m_frame / 50;
                        m_param.y = 0;
                        m_param.z = Mathf.Lerp(200, 0, f);
                        m_color.a = 1.0f - f;
                        if (f >= 1.0f)
                        {
                            em.m_bg.m_visible = true;
                            return false;
                        }
                        break;
                }

                // The background is drawn into render texture 0 every frame, and that texture then
                // feeds the mosaic draw. Both calls must stay in this order.
                GS.BeginRenderTexture(0);
                em.m_bg.m_bg.Draw(true);
                GS.EndRenderTexture(0);

                GS.DrawMosaicTexture2(0, 0, GS.GetRenderTexture(0), Color.white, m_param, 2600);

                // The fill uses m_color, whose alpha the steps set, so the overlay darkens while
                // the mosaic grows and lightens as the new map appears.
                GS.FillRect(0, 0, 2949, MDISP_W_ORG, 540f, m_color);

                // Incremented after drawing, so each step's ratio uses the frame count before this
                // call.
                m_frame++;
                return true;
            }
        }

		/// <summary>
		/// Creates one ObjUnitColorAnime for unit 0 on its first call. Later calls match no case
		/// and return true.
		/// </summary>
		private class EffectTest : IEffect
		{
			private const int ANIME_FRAME_COUNT = 3;
			private int m_proc;
			private int m_count;
			private Color32[] m_palette;
			private CombatCharacter m_cc;
			private ObjUnitColorAnime m_unitColorAnime;

			public void Initialize()
			{
				m_proc = 0;
				m_cc = em.m_graMyUnit[0];
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
					case 0:
						m_unitColorAnime = em.CreateEffect<ObjUnitColorAnime>();
						// The last two arguments are 0 and 0, unlike EffectAdvanceAttack, which
						// passes 0 and 30.
						m_unitColorAnime.Initialize(0, true, 0, 0);
						m_proc++;
						break;
				}
				return true;
			}

			/// <summary>
			/// Rotates palette entries 1 to the end left by one and leaves index 0 in place: [a, b,
			/// c, d] becomes [a, c, d, b].
			/// </summary>
			private void PaletteOrderChange()
			{
				Color32 c = m_palette[1];
				for (int i = 1; i < m_palette.Length - 1; i++)
				{
					m_palette[i] = m_palette[i + 1];
				}
				m_palette[m_palette.Length - 1] = c;
			}
		}
        #endregion
    }
}
