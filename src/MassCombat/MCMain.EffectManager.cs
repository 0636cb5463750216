/*
 * Runs battle visual effects as a doubly linked list of IEffect objects between two sentinel
 * nodes. EffectManager.Update advances the list once per call, and an effect is unlinked as soon
 * as its Update reports it has finished. Effects are created through CreateEffect or
 * CreateNextRegistEffect so that em is set before Initialize runs, because several Initialize
 * methods reach the shared unit arrays, background and object pool through em. Sprite-backed
 * effects borrow CombatObject entries from a 64-slot pool, and the pool records each borrower so
 * Clear can return what an ending effect still holds. Composite effects spawn child effects at the
 * tail and poll their isend flags, and each effect steps through an m_proc state machine, using
 * goto case to fall into the next step within one update.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

namespace MassCombat
{

    public partial class MCMain
    {
        /// <summary>
        /// effect管理クラス
        /// </summary>
        class EffectManager
        {
            /// <summary>
            /// Sentinel nodes that are never updated; every live effect sits strictly between them,
            /// so linking and unlinking never meet a null neighbor.
            /// </summary>
            MCMain.IEffect m_head;
            MCMain.IEffect m_tail;

            /// <summary>
            /// Per-unit graphics for each side, indexed by the same unit id as m_myUnit and
            /// m_eneUnit; the color effects read them directly by unitId.
            /// </summary>
            public CombatCharacter[] m_graMyUnit;
            public CombatCharacter[] m_graEneUnit;
            public CombatObject[] m_objTable;
            /// <summary>
            /// Unit work arrays for the player side and the enemy side; GetUnit, GetMyUnitWork and
            /// several effects pick one by an isPlayer flag.
            /// </summary>
            public MC_my_work[] m_myUnit;
            public MC_my_work[] m_eneUnit;

            public MCBg m_bg;

            /// <summary>
            /// One flag per pool slot, true while the CombatObject at that index is lent out; the
            /// constructor fixes it at 64 entries, and GetNotUseObj scans only these 64.
            /// </summary>
            private bool[] m_objUseTable;
            /// <summary>
            /// Records which pool indices each effect borrowed, so Clear can return them when the
            /// effect is removed even if the effect never returned them itself.
            /// </summary>
            private Dictionary<MCMain.IEffect, List<int>> m_effectObjUseTable;


            public MCMain m_mc;

            public EffectManager()
            {
                // The two sentinels point at each other, which is the empty list; Update, ClearAll
                // and Count all stop when they reach m_tail.
                m_head = new MCMain.IEffect();
                m_tail = new MCMain.IEffect();
                m_head.next = m_tail;
                m_tail.prev = m_head;

                m_objUseTable = new bool[64];
                m_effectObjUseTable = new Dictionary<MCMain.IEffect, List<int>>();


            }

            /// <summary>
            /// Walks from the first real effect to the tail, and EffectUpdate returns the next node
            /// to visit. Effects appended at the tail during this pass, such as children or a
            /// queued follow-up, are therefore updated later in the same pass.
            /// </summary>
            public void Update()
            {
                MCMain.IEffect effect = m_head.next;

                while (effect != m_tail)
                {
                    effect = EffectUpdate(effect);
                }
            }

            /// <summary>
            /// Links the new effect before returning it, so em is already set when the caller runs
            /// Initialize; Initialize methods that call em.GetNotUseObj or read em's unit arrays
            /// depend on that order.
            /// </summary>
            public T CreateEffect<T>() where T : MCMain.IEffect, new()
            {
                T effect = new T();
                AddEffect(effect);

                return effect;
            }

            /// <summary>
            /// Appends just before m_tail, so effects update in creation order; an effect added
            /// during an Update pass gets its first update later in that same pass.
            /// </summary>
            public void AddEffect(MCMain.IEffect effect)
            {
                effect.em = this;
                effect.prev = m_tail.prev;
                effect.next = m_tail;
                m_tail.prev.next = effect;
                m_tail.prev = effect;
            }

            /// <summary>
            /// Swaps effect with the node before it, moving it one place earlier in update order.
            /// Example: head, A, B, tail with ChangeOrder(B) gives head, B, A, tail. The effect
            /// needs a real effect before it, because org.prev is dereferenced.
            /// </summary>
            public void ChangeOrder(MCMain.IEffect effect)
            {
                effect.prev.next = effect.next;
                effect.next.prev = effect.prev;

                MCMain.IEffect org = effect.prev;
                org.prev.next = effect;

                effect.prev = org.prev;
                effect.next = org;
                org.prev = effect;
            }

            /// <summary>
            /// There is no bounds check, so unitId must be a valid index into the chosen side's
            /// array.
            /// </summary>
            public MC_my_work GetUnit(int unitId, bool isPlayer)
            {
                if (isPlayer == true)
                {
                    return m_myUnit[unitId];
                }
                else
                {
                    return m_eneUnit[unitId];
                }
            }


            /// <summary>
            /// Unlinks every effect and returns their pooled objects through Clear; unlike
            /// EffectUpdate, this does not call Release on them.
            /// </summary>
            public void ClearAll()
            {
                MCMain.IEffect effect = m_head.next;
                while (effect != m_tail)
                {
                    effect = Clear(effect);
                }
            }


            /// <summary>
            /// IEffect.Update returns false once the effect has finished. The effect is then
            /// released and unlinked, and its saved successor is returned so the caller's walk
            /// continues past the removed node.
            /// </summary>
            private MCMain.IEffect EffectUpdate(MCMain.IEffect e)
            {
                if (!e.Update())
                {
                    e.Release();
                    e = Clear(e);
                }
                else
                {
                    e = e.next;
                }
                return e;
            }

            /// <summary>
            /// Returns e's successor so callers can keep walking after e is unlinked. The two
            /// neighbors are joined directly, while e's own next and prev still point into the
            /// list.
            /// </summary>
            private MCMain.IEffect Clear(MCMain.IEffect e)
            {
                MCMain.IEffect next = e.next;

                e.next.prev = e.prev;
                e.prev.next = e.next;

                if ((m_effectObjUseTable as System.Collections.IDictionary).Contains(e))
                {
                    // The index list is copied to an array first because UseObjReturn removes
                    // entries from that same list while the loop runs, which would break a foreach
                    // over the list itself.
                    int[] useTableIdxList = m_effectObjUseTable[e].ToArray();
                    foreach (var idx in useTableIdxList)
                    {
                        UseObjReturn(m_objTable[idx], e);
                    }
                    // Removing the key means a later GetNotUseObj call for the same effect starts
                    // with a fresh list.
                    m_effectObjUseTable.Remove(e);
                }
                return next;
            }



            /// <summary>
            /// 使われていないオブジェクトを返す
            /// </summary>
            /// <returns></returns>
            public CombatObject GetNotUseObj(MCMain.IEffect effect)
            {
                // With no object table assigned, this returns null without touching the flags.
                // ObjUnitDead, ObjWoodsArrow and ObjWoodsArcher treat a null object as a reason to
                // finish on their first update.
                if (m_objTable == null)
                {
                    return null;
                }

                // First-fit scan: the lowest free slot is marked used, recorded under this effect
                // and its object returned. Example: with slots 0 and 1 in use and slot 2 free, the
                // call returns m_objTable[2] and adds 2 to the effect's list.
                for (int i = 0; i < m_objUseTable.Length; ++i)
                {
                    if (m_objUseTable[i] == false)
                    {
                        m_objUseTable[i] = true;
                        if ((m_effectObjUseTable as System.Collections.IDictionary).Contains(effect) == false)
                        {
                            m_effectObjUseTable.Add(effect, new List<int>());
                        }
                        m_effectObjUseTable[effect].Add(i);
                        return m_objTable[i];
                    }
                }

                // All 64 slots are in use, so the assertion reports the full table and null is
                // returned, which callers handle the same way as a missing table.
                Debug.Assert(false, "いっぱいやー【Combat Object Using Table is Full】");
                return null;
            }

            /// <summary>
            /// 使い終わったオブジェクトを返す
            /// </summary>
            /// <param name="obj"></param>
            public void UseObjReturn(CombatObject obj, MCMain.IEffect effect)
            {
                // オブジェクトのステータスをリセットする
                obj.SetVisible(false);
                obj.SetPriority(2650);
                obj.SetIsLeft(true);
                obj.SetIsUp(true);
                obj.SetPriority(0);

                // The display reset above runs even when no table is assigned; only the slot
                // bookkeeping below needs m_objTable.
                if (m_objTable == null)
                {
                    return;
                }

                // Finds obj's slot by reference and clears that flag; an object not found in the
                // table leaves every flag unchanged.
                for (int i = 0; i < m_objTable.Length; ++i)
                {
                    if (m_objTable[i] == obj)
                    {
                        m_objUseTable[i] = false;
                    }
                    // The effect's index list is edited here during the loop, which is why Clear
                    // iterates over a copy instead of the list.
                    if ((m_effectObjUseTable as System.Collections.IDictionary).Contains(effect)
                        && (m_effectObjUseTable[effect] as System.Collections.IList).Contains(i))
                    {
                        m_effectObjUseTable[effect].Remove(i);
                    }
                }

            }

            /// <summary>
            /// Reads the screen position already stored on the unit's work; nothing is recomputed
            /// here.
            /// </summary>
            public void CalcUnitScreenPos(int unitId, bool isPlayer, out float screenX, out float screenY)
            {
                MC_my_work unitWork = GetUnit(unitId, isPlayer);
                screenX = unitWork.screen_x;
                screenY = unitWork.screen_y;
            }

            /// <summary>
            /// Calls get_screen_x and get_screen_y of the enclosing MCMain without an instance,
            /// which a nested class can only do for static members.
            /// </summary>
            public void ConvertMcPosScreen(int mcX, int mcY, out float screenX, out float screenY)
            {
                screenX = get_screen_x(mcX);
                screenY = get_screen_y(mcY);
            }

            /// <summary>
            /// Subtracts the display offset and divides by 2.2, and the int cast truncates toward
            /// zero. Example: screenX equal to UNIT_DISP_OFSX + 11 gives 11 / 2.2 = 5, and an
            /// offset of -3.3 gives -1.5, truncated to -1.
            /// </summary>
            public void ConvertScreenPosMc(float screenX, float screenY, out int McX, out int McY)
            {
                McX = (int)((screenX - UNIT_DISP_OFSX) / 2.2f); // Work::MC_RATE
                McY = (int)((screenY - UNIT_DISP_OFSY) / 2.2f); // Work::MC_RATE
            }

            /// <summary>
            /// Returns the arrays relative to the given side. For isPlayer true, "my" is m_myUnit
            /// and "your" is m_eneUnit, and the two swap for false.
            /// </summary>
            public void GetUnitWork(bool isPlayer, out MC_my_work[] myUnitWork, out MC_my_work[] yourUnitWork)
            {
                if (isPlayer)
                {
                    myUnitWork = m_myUnit;
                    yourUnitWork = m_eneUnit;
                }
                else
                {
                    myUnitWork = m_eneUnit;
                    yourUnitWork = m_myUnit;
                }
            }

            public MC_my_work[] GetMyUnitWork(bool isPlayer)
            {
                return isPlayer ? m_myUnit : m_eneUnit;
            }

            /// <summary>
            /// Defined as GetMyUnitWork with the flag inverted, so the two methods always return
            /// opposite arrays for the same argument.
            /// </summary>
            public MC_my_work[] GetYourUnitWork(bool isPlayer)
            {
                return GetMyUnitWork(!isPlayer);
            }

            /// <summary>
            /// Returns indices rather than work objects, for units whose uflg has none of the bits
            /// in mask 224 (bits 5 to 7) set. Example: uflg 0x20 is excluded and uflg 0x1F is kept.
            /// </summary>
            public List<int> GetAliveUnitIdList(bool playerCheck)
            {
                List<int> alive = new List<int>();
                var myWork = GetMyUnitWork(playerCheck);
                for (int i = 0; i < myWork.Length; ++i)
                {
                    if ((myWork[i].uflg & 224) == 0)
                    {
                        alive.Add(i);
                    }
                }
                return alive;
            }

            /// <summary>
            /// Counts the linked effects that are not ObjColorDisplay instances, so a full-screen
            /// color display that is still running adds nothing; the sentinels are never counted.
            /// </summary>
            public int Count()
            {
                var effect = m_head.next;
                int count = 0;
                while (effect != m_tail)
                {
                    if (effect is MCMain.ObjColorDisplay)
                    {
                        effect = effect.next;
                        continue;
                    }
                    ++count;
                    effect = effect.next;
                }
                return count;
            }
        }

        /// <summary>
        /// エフェクト基本クラス
        /// </summary>
        class IEffect
        {
            /// <summary>
            /// Set by AddEffect or by CreateNextRegistEffect; it must be assigned before any method
            /// that reaches the manager runs.
            /// </summary>
            public EffectManager em;
            /// <summary>
            /// Neighbor links for the manager's list; only EffectManager's methods change them.
            /// </summary>
            public IEffect next;
            public IEffect prev;
            /// <summary>
            /// Set by Update from the result of UpdateBase. Parents such as AllUnitColorAnime and
            /// ObjWoodsArcher poll it to learn that a child has finished, and it stays true on the
            /// object after the child is unlinked.
            /// </summary>
            public bool isend;

            /// <summary>
            /// A follow-up effect to start when this one finishes; it is created with em set but is
            /// not linked until then.
            /// </summary>
            private IEffect nextRegistEffect;

            /// <summary>
            /// 
            /// </summary>
            /// <returns>終了したかどうか</returns>
            public bool Update()
            {
                // When UpdateBase reports the end, the queued effect is appended at the tail, so
                // it gets its first update later in the current pass, and then Release runs.
                this.isend = !UpdateBase();
                if (this.isend)
                {
                    if (nextRegistEffect != null)
                    {
                        em.AddEffect(nextRegistEffect);
                    }
                    Release();
                }
                return !isend;
            }

            public virtual void Release()
            {

            }

            /// <summary>
            /// Returns false, so an effect that does not override this ends on its first update;
            /// overrides return true to keep running.
            /// </summary>
            protected virtual bool UpdateBase()
            {
                return false;

            }

            /// <summary>
            /// 次に登録されるエフェクトを作る
            /// </summary>
            public T CreateNextRegistEffect<T>() where T : MCMain.IEffect, new()
            {
                // Only one follow-up can be queued; a second call replaces the first, and the
                // replaced effect is never linked.
                T effect = new T();
                effect.em = em;
                nextRegistEffect = effect;

                return effect;
            }

            protected bool IsEffectEnd(MCMain.IEffect[] effects)
            {
                // A null array counts as ended, and null slots are skipped, so an array with
                // unfilled entries is judged only by the effects actually created in it.
                if (effects == null)
                {
                    return true;
                }
                for (int i = 0; i < effects.Length; ++i)
                {
                    if (effects[i] != null)
                    {
                        if (effects[i].isend == false)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Plays an eight-picture death animation for one unit on a pooled CombatObject, sliding it
        /// away from the unit's screen position, then returns the object and ends.
        /// </summary>
        class ObjUnitDead : MCMain.IEffect
        {
            /// <summary>
            /// Case 3 compares the counter before incrementing it, so each picture stays for four
            /// updates. A picture set on update N sees counter readings 0, 1 and 2 on N+1 to N+3;
            /// the counter reaches 3 on N+4, which sets the next picture.
            /// </summary>
            const int ONE_FLAME_TIME = 3;
            readonly int[] framePicTable = new int[] { 8, 9, 10, 11, 12, 13, 14, 15 };
            /// <summary>
            /// Horizontal offset for each picture, added on the player side and subtracted on the
            /// enemy side. Example: for a unit at x 100, picture index 5 (offset 42) is placed at
            /// 142 for the player and 58 for the enemy.
            /// </summary>
            readonly int[] framePosXTable = new int[] { 0, 0, 0, 0, 10, 42, 52, 64 };

            float m_x; // x座標
            float m_y; // y座標
            bool m_isPlayer;
            int m_frame; // フレームがどこか
            CombatObject m_obj;
            int m_frameCount;
            int m_proc;

            int m_delay;

            public ObjUnitDead() : base()
            {

            }

            /// <summary>
            /// エフェクト初期化
            /// </summary>
            public void Initialize(int unitId, bool isPlayer, int delay = 0)
            {
                // The pool object is borrowed here, so this must run after the effect is linked.
                // Without an object the rest of the setup is skipped, and case 0 ends the effect
                // on its first update.
                m_obj = em.GetNotUseObj(this);
                if (m_obj != null)
                {
                    m_delay = delay;
                    m_isPlayer = isPlayer;
                    MC_my_work unit;
                    if (isPlayer)
                    {
                        unit = em.m_myUnit[unitId];
                    }
                    else
                    {
                        unit = em.m_eneUnit[unitId];
                    }

                    m_x = unit.screen_x;
                    m_y = unit.screen_y;

                    m_obj.SetPaletteIdx(11);
                    m_obj.SetIsLeft(m_isPlayer);
                    m_frame = 0;
                    m_frameCount = 0;
                }

                m_proc = 0;
            }

            /// <summary>
            /// エフェクトを更新
            /// </summary>
            /// <returns>終了ならfalse,続行ならtrue</returns>
            protected override bool UpdateBase()
            {
                // init
                switch (m_proc)
                {
                    // Spends one update on the object check, so even with delay 0 the first
                    // picture appears on the second update.
                    case 0:
                        if (m_obj == null)
                        {
                            return false;
                        }
                        m_proc++;
                        break;
                    case 1: //----------test----------
                        // The delay counts down before the object is shown. Delay 0 becomes -1 on
                        // the first check, so the object turns visible and the first picture is
                        // set in that same update; delay 2 waits two more updates.
                        if (--m_delay < 0)
                        {
                            m_proc++;
                            m_obj.SetVisible(true);
                            //FALLTHROUGH
                        }
                        else
                        {
                            break;
                        }
                        goto case 2;
                    case 2:
                        // m_frame equals the table length only after the eighth picture has been
                        // held for its full time; the object is then returned and the effect ends
                        // in that same update.
                        if (m_frame == framePicTable.Length)
                        {
                            m_proc = 4;
                            //FALLTHROUGH
                            goto case 4;
                        }
                        else
                        {
                            // Resetting the hold counter here restarts the four-update hold for
                            // every picture.
                            m_frameCount = 0;
                            float posX;
                            if (m_isPlayer)
                            {
                                posX = m_x + framePosXTable[m_frame];
                            }
                            else
                            {
                                posX = m_x - framePosXTable[m_frame];
                            }
                            float posY = m_y;
                            m_obj.SetIndex(framePicTable[m_frame]);
                            m_obj.SetPosition(posX, posY);
                            // Moving to case 3 holds this picture; case 3 sends control back here
                            // when the hold is over.
                            m_frame++;
                            m_proc++;
                        }
                        break;
                    case 3:
                        if (m_frameCount++ == ONE_FLAME_TIME)
                        {
                            m_proc = 2;
                            goto case 2;
                        }
                        break;
                    case 4:
                        em.UseObjReturn(m_obj, this);
                        m_proc++;
                        //FALLTHROUGH
                        goto case 5;
                    case 5:
                        return false;
                    default:
                        break;
                }

                return true;
            }
        }

        /// <summary>
        /// もっと見る演出の実体(白)
        /// </summary>
        class ObjMoreWhite : MCMain.IEffect
        {
            /// <summary>
            /// Brightens the unit's graphic by 25 on each channel once per update for COUNT
            /// updates, 250 in total. On the tenth update the step jumps straight to case 1, so the
            /// effect ends in that same update.
            /// </summary>
            const int COUNT = 10;

            CombatCharacter m_gra;
            int m_proc;
            int m_count;

            public ObjMoreWhite() : base()
            {

            }

            public void Initialize(int unitId, bool isPlayer)
            {
                if (isPlayer)
                {
                    // m_gra is read through em, so Initialize must follow CreateEffect or
                    // AddEffect.
                    m_gra = em.m_graMyUnit[unitId];
                }
                else
                {
                    m_gra = em.m_graEneUnit[unitId];
                }

                m_proc = 0;
                m_count = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        m_count++;
                        byte onceChange = 25;
                        m_gra.IncreColor(onceChange, onceChange, onceChange);
                        if (m_count == COUNT)
                        {
                            m_proc++;
                            //FALLTHROUGH
                            goto case 1;
                        }
                        break;
                    case 1:
                        return false;
                    default:
                        break;
                }
                return true;
            }
        }

        /// <summary>
        /// もっと見る演出の実体（通常色に戻す）
        /// </summary>
        class ObjMoreOriColor : MCMain.IEffect
        {
            /// <summary>
            /// Uses the same ten steps of 25 per channel as ObjMoreWhite, calling DecreColor
            /// instead of IncreColor.
            /// </summary>
            const int COUNT = 10;

            CombatCharacter m_gra;
            int m_proc;
            int m_count;

            public ObjMoreOriColor() : base()
            {

            }

            public void Initialize(int unitId, bool isPlayer)
            {
                if (isPlayer)
                {
                    m_gra = em.m_graMyUnit[unitId];
                }
                else
                {
                    m_gra = em.m_graEneUnit[unitId];
                }

                m_proc = 0;
                m_count = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        m_count++;
                        byte onceChange = 25;
                        m_gra.DecreColor(onceChange, onceChange, onceChange);
                        if (m_count == COUNT)
                        {
                            m_proc++;
                            //FALLTHROUGH
                            goto case 1;
                        }
                        break;
                    case 1:
                        return false;
                    default:
                        break;
                }
                return true;
            }
        }

        /// <summary>
        /// ユニット色変更処理のエフェクト
        /// </summary>
        class ObjUnitColorAnime : MCMain.IEffect
        {
            /// <summary>
            /// Case 1 rotates when the incremented counter exceeds 1, so the palette shifts on
            /// every second update.
            /// </summary>
            const int ANIME_FRAME_COUNT = 1;
            /// <summary> 何色に変更 </summary>
            public const int RED = 0;
            public const int BLUE = 1;

            int m_proc;
            int m_count;

            bool m_isPlayer;
            /// <summary>
            /// Used as a row index of 16 entries into paletteData, which holds 32 entries, so it
            /// must be RED or BLUE; color 0 reads entries 0 to 15 and color 1 reads entries 16 to
            /// 31.
            /// </summary>
            int m_selectColor; // 赤か青か

            int m_unitId;

            /// <summary>
            /// Update limit for case 1; 0 means the rotation runs until End is called.
            /// </summary>
            int m_time;
            int m_timeCount;

            /// <summary>
            /// Sixteen-entry palette built once in case 0, then rotated in place and handed to the
            /// character graphic each time it changes.
            /// </summary>
            Color32[] m_palette;

            // パレットを交換
            static ushort[] paletteData = new ushort[] {
                0,3,6,9,13,17,21,25,29,25,21,17,13,9,6,3,0,		// 赤
                1024*3,1024*6,1024*9,1024*13,1024*17,1024*21,1024*25,1024*29,1024*25,1024*21,1024*17,1024*13,1024*9,1024*6,1024*3		// 青
            };

            CombatCharacter m_cc;


            public ObjUnitColorAnime() : base()
            {

            }

            public void Initialize(int unitId, bool isPlayer, int color, int time = 0)
            {
                m_proc = 0;
                m_unitId = unitId;
                m_isPlayer = isPlayer;
                m_selectColor = color;
                if (m_isPlayer) m_cc = em.m_graMyUnit[unitId];
                else m_cc = em.m_graEneUnit[unitId];
                m_time = time;
                m_timeCount = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Each table entry is a 15-bit color. Bits 10 to 14 go to blue, bits 5 to
                        // 9 to green and bits 0 to 4 to red, and each 5-bit value is shifted left
                        // by 3 to fill a byte, so 31 becomes 248.
                        m_palette = new Color32[16];
                        int k = (16 * m_selectColor);
                        for (int i = 0; i < m_palette.Length; ++i)
                        {
                            // test
                            m_palette[i].b = (byte)((paletteData[k] & 0x7c00) >> 10 << 3);
                            m_palette[i].g = (byte)((paletteData[k] & 0x3e0) >> 5 << 3);
                            m_palette[i].r = (byte)((paletteData[k] & 0x1f) << 3);
                            // Entry 0 is made fully transparent and every other entry opaque; the
                            // rotation never moves entry 0, so it stays transparent.
                            m_palette[i].a = (byte)(i == 0 ? 0 : 255);

                            ++k;
                        }

                        // The built palette is applied in this update before control falls into
                        // the first rotation check.
                        m_cc.UseOutsidePalette(m_palette);

                        m_proc++;
                        //FALLTHROUGH
                        goto case 1;
                    case 1:
                        // m_count starts at its field default of 0 and is not reset by Initialize.
                        // The first pass through case 1 reaches 1, which causes no rotation; the
                        // second reaches 2, which rotates and resets the counter.
                        if (++m_count > ANIME_FRAME_COUNT)
                        {
                            PaletteOrderChange();
                            m_cc.UseOutsidePalette(m_palette);
                            m_count = 0;
                        }
                        // With m_time 30, the first update already counts 1, so on the 31st update
                        // the counter exceeds the limit; the palette is then restored and the
                        // effect ends in that update.
                        if (m_time > 0)
                        {
                            if ((++m_timeCount) > m_time)
                            {
                                m_proc++;
                                //FALLTHROUGH
                                goto case 2;
                            }
                        }
                        break;
                    case 2:
                        // This is the only step that removes the outside palette from the
                        // character graphic.
                        m_cc.QuitOutsidePalette();
                        return false;
                    default:
                        break;
                }
                return true;
            }

            // paletteDataに並んでいる順序を1つずらしていく
            void PaletteOrderChange()
            {
                // Rotates entries 1 to 15 left by one and wraps the first of them to the end,
                // leaving entry 0 alone. Example: [t, a, b, ..., o] becomes [t, b, ..., o, a].
                var swap = m_palette[1];

                for (int i = 1; i < m_palette.Length - 1; ++i)
                {
                    m_palette[i] = m_palette[i + 1];
                }

                m_palette[m_palette.Length - 1] = swap;
            }

            public void End()
            {
                // Acts only while the rotation loop runs; the effect then restores the palette and
                // ends on its next update. Before the first update m_proc is still 0, so the call
                // does nothing.
                if (m_proc == 1)
                {
                    m_proc = 2;
                }
            }

        }

        /// <summary>
        /// 全ユニットにユニット色変更処理を適用する
        /// </summary>
        class AllUnitColorAnime : MCMain.IEffect
        {
            public const int RED = 0;
            public const int BLUE = 1;
            /// <summary>
            /// Not a palette row: this value picks a color for each unit from its usts bits instead
            /// of using one color for all units.
            /// </summary>
            public const int UNIT_STS = 2;

            int m_proc;

            bool m_isPlayer;
            int m_color;

            /// <summary>
            /// Passed to each child as its time limit, and in UNIT_STS mode also counted down by
            /// this effect itself.
            /// </summary>
            int m_time;

            MCMain.ObjUnitColorAnime[] m_colorAnime;

            public AllUnitColorAnime() : base()
            {

            }

            public void Initialize(bool isPlayer, int color, int time = 30)
            {
                m_proc = 0;

                m_isPlayer = isPlayer;
                m_color = color;
                m_time = time;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Only living units get a child effect, and the array is sized by the
                        // number of living units.
                        var aliveList = em.GetAliveUnitIdList(m_isPlayer);

                        m_colorAnime = new ObjUnitColorAnime[aliveList.Count];

                        var unitList = em.GetMyUnitWork(m_isPlayer);

                        // color keeps m_color for RED or BLUE; in UNIT_STS mode it is overwritten
                        // for each unit before that unit's child is created.
                        int color = m_color;

                        for (int i = 0; i < m_colorAnime.Length; ++i)
                        {
                            // 紫処理
                            if (m_color == UNIT_STS)
                            {
                                int stat = unitList[aliveList[i]].usts;
                                // A unit whose usts has the value-2 bit set gets no child, and its
                                // slot stays null. Otherwise the value-1 bit selects BLUE, and
                                // neither bit selects RED. Example: usts 3 is skipped, usts 1
                                // gives BLUE and usts 4 gives RED.
                                if ((stat & 2) != 0)
                                {
                                    continue;
                                }
                                else if ((stat & 1) != 0)
                                {
                                    color = ObjUnitColorAnime.BLUE;
                                }
                                else
                                {
                                    color = ObjUnitColorAnime.RED;
                                }
                            }
                            // Each child is linked before its Initialize runs, because Initialize
                            // reads em's graphic arrays. Children sit after this effect and get
                            // their first update later in the same pass.
                            m_colorAnime[i] = em.CreateEffect<ObjUnitColorAnime>();
                            m_colorAnime[i].Initialize(aliveList[i], m_isPlayer, color, m_time);
                        }
                        m_proc++;
                        if (m_color == UNIT_STS)
                        {
                            // UNIT_STS mode waits on this effect's own countdown rather than on
                            // the children. With time 30, m_time passes below zero on the 31st
                            // update of case 2.
                            m_proc = 2;
                        }
                        break;
                    case 1:
                        // Ends once every created child has finished. Children given time 0 never
                        // finish on their own, so this step keeps waiting until each of them
                        // receives End.
                        if (IsEffectEnd(m_colorAnime))
                        {
                            return false;
                        }
                        break;
                    case 2:
                        if (--m_time < 0)
                        {
                            return false;
                        }
                        break;
                    default:
                        break;
                }

                return true;
            }
        }

        /// <summary>
        /// カラー表示エフェクト
        /// </summary>
        class ObjColorDisplay : MCMain.IEffect
        {
            /// <summary>
            /// 0 while drawing and 1 after End; the effect is removed on its next update after End.
            /// </summary>
            int m_proc;
            PlatePolygon m_ita; // カラー表示データ
            Color m_color; // カラー表示の色


            public ObjColorDisplay() : base()
            {

            }

            // エフェクト初期化
            public void Initialize()
            {
                // Creates the material. This must run before the first update, because case 0
                // draws through m_ita, and Release destroys what it creates.
                m_proc = 0;
                // itaの初期化行う
                m_ita = new PlatePolygon();
                m_ita.Initialize();
                // Starts as opaque white; ObjFashDisplay sets its own color right after
                // Initialize.
                m_color = new Color(1, 1, 1, 1);
            }
            // itaのメモリ解放
            public override void Release()
            {
                // Destroys the material made in Initialize, so Initialize must have run before
                // this effect is released.
                m_ita.Term();
            }
            // エフェクトを更新
            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        // Graphics.DrawMesh queues the mesh for the current frame only, so the
                        // rectangle is drawn on every update to stay on screen. It is 480 + 96 =
                        // 576 wide from x -288, covering -288 to 288, and 410 high downward from y
                        // 206 to -204.
                        m_ita.Draw(-288, 206, 480 + (48 * 2), 410, m_color);
                        break;
                    case 1:
                        return false;
                    default:
                        break;
                }
                return true;
            }

            /// <summary>
            /// 終了処理
            /// </summary>
            public void End()
            {
                // On the next update case 1 returns false, and the manager then releases and
                // removes the effect.
                m_proc = 1;
            }
            /// <summary>
            /// 色変更
            /// </summary>
            public void SetColor(Color color)
            {
                // m_color is read on every draw, so a new color shows on the next update;
                // FuncChangeColorDisplay fades the display this way.
                m_color = color;
            }
            public void SetColor(float r, float g, float b, float a)
            {
                m_color = new Color(r, g, b, a);
            }
            /// <summary>
            /// 色取得
            /// </summary>
            public Color GetColor()
            {
                return m_color;
            }

            /// <summary>
            /// 四角形を表示する
            /// </summary>
            class PlatePolygon
            {
                //カラー用のマテリアル
                private Material m_material = null;
                /// <summary>
                /// Reused for every draw, because SetTRS overwrites the whole matrix each time.
                /// </summary>
                private Matrix4x4 m_matrix = new Matrix4x4();

                public PlatePolygon()
                {

                }

                // メモリ確保
                public void Initialize()
                {
                    // shaderのメモリを確保
                    m_material = ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);

                    //
                    ShaderUtil.SetDefault(m_material);
                    // CULL OFF
                    ShaderUtil.SetCullMode(m_material, CullMode.Off);
                    // Alphaでも頂点を書くようになっている設定
                    ShaderUtil.SetDepthTest(m_material, CompareFunction.LessEqual);
                    // Depth writes are off with a LessEqual depth test, so the translucent
                    // rectangle is tested against depth but leaves none behind to block what is
                    // drawn after it.
                    ShaderUtil.SetDepthWrite(m_material, false);
                    // 最終描画順
                    m_material.renderQueue = 5000;
                }
                // メモリの解法
                public void Term()
                {
                    // Frees the material created by Initialize; Draw must not be called afterward,
                    // since it assigns the color on m_material.
                    Util.Destroy(m_material); // AppMain.FreeのUnity版
                }

                /// <summary>
                /// 
                /// </summary>
                /// <param name="x">四角形の左上(x座標)</param>
                /// <param name="y">四角形の左上(y座標)</param>
                /// <param name="width">四角形の横幅</param>
                /// <param name="height">四角形の縦幅</param>
                /// <param name="color">四角形の色</param>
                public void Draw(int x, int y, int width, int height, Color color)
                {
                    // construct vertex and index.
                    m_matrix.SetTRS(new Vector3(x, y, 0), Quaternion.identity, new Vector3(width, height, 1));
                    // The translation places the quad's top-left corner at (x, y), and the scale
                    // stretches the unit quad to width by height. The quad extends downward
                    // because its lower vertices use y -1.
                    m_material.color = color;

                    // Indices 0 to 3 in order form a single quad for MeshTopology.Quads, walking
                    // the corners top-left, top-right, bottom-right, bottom-left.
                    int[] indexArray = new int[4];
                    // 四角形
                    for (int i = 0; i < 4; ++i)
                        indexArray[i] = i;

                    Vector3[] vertexArray = new Vector3[4];
                    // 左上
                    vertexArray[0].Set(0, 0, 0);
                    // 右上
                    vertexArray[1].Set(1, 0, 0);
                    // 右下
                    vertexArray[2].Set(1, -1, 0);
                    // 左下
                    vertexArray[3].Set(0, -1, 0);


                    // The mesh comes from GS.GetTempMesh, and its vertices and indices are
                    // replaced on every call.
                    Mesh m_mesh = GS.GetTempMesh();
                    m_mesh.vertices = vertexArray;
                    m_mesh.SetIndices(indexArray, MeshTopology.Quads, 0);

                    // Draws on the current layer and camera held in GS.
                    Graphics.DrawMesh(m_mesh, m_matrix, m_material, GS.m_cur_layer, GS.m_cur_camera);
                }
            }
        }

        /// <summary>
        /// flash
        /// </summary>
        class FuncChangeColorDisplay : MCMain.IEffect
        {
            int m_proc;
            int m_delay;
            int m_count;

            /// <summary>
            /// The display being faded; its color is read and written on each update, so that
            /// display must stay alive while this effect runs.
            /// </summary>
            ObjColorDisplay m_effect;

            /// <summary>
            /// Captured from the display at Initialize; each update adds a step of (target - start)
            /// / m_time.
            /// </summary>
            float m_startR;
            float m_startG;
            float m_startB;
            float m_startA;
            float m_targetR;
            float m_targetG;
            float m_targetB;
            float m_targetA;

            int m_time;

            public FuncChangeColorDisplay() : base()
            {

            }

            public void Initialize(ObjColorDisplay effect, float r, float g, float b, float a, int time, int delay = 0)
            {
                m_proc = 0;
                m_delay = delay;
                m_count = 0;

                m_effect = effect;

                var effectColor = m_effect.GetColor();
                m_startR = effectColor.r;
                m_startG = effectColor.g;
                m_startB = effectColor.b;
                m_startA = effectColor.a;
                m_targetR = r;
                m_targetG = g;
                m_targetB = b;
                m_targetA = a;

                m_time = time;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0://---------延長(test)---------
                        if (--m_delay < 0)
                        {
                            m_proc++;
                            //FALLTHROUGH
                        }
                        else
                        {
                            break;
                        }
                        goto case 1;
                    case 1:
                        // A missing display or a zero time ends the effect without touching the
                        // color, and the zero check also keeps m_time out of the divisor below.
                        if (m_effect == null || m_time == 0)
                        {
                            return false;
                        }

                        m_proc++;
                        //FALLTHROUGH
                        goto case 2;
                    case 2:
                        m_count++;
                        bool isEnd = false;

                        var effectColor = m_effect.GetColor();
                        // Adds a fixed step to the display's current color. Example: fading alpha
                        // from 0 to 0.6 with time 3 adds 0.2 per update, giving 0.2, 0.4 and then
                        // 0.6.
                        effectColor.r += (m_targetR - m_startR) / m_time;
                        effectColor.g += (m_targetG - m_startG) / m_time;
                        effectColor.b += (m_targetB - m_startB) / m_time;
                        effectColor.a += (m_targetA - m_startA) / m_time;

                        // On the last step each channel is set exactly to its target, so float
                        // rounding in the steps cannot leave the color short.
                        if (m_count >= m_time)
                        {
                            effectColor.r = m_targetR;
                            effectColor.g = m_targetG;
                            effectColor.b = m_targetB;
                            effectColor.a = m_targetA;
                            isEnd = true;
                        }
                        m_effect.SetColor(effectColor);

                        if (isEnd)
                        {
                            m_proc++;
                        }
                        else
                        {
                            break;
                        }
                        //FALLTHROUGH
                        goto case 3;
                    case 3:
                        return false;
                    default:
                        break;
                }

                return true;
            }
        }

        /// <summary>
        /// Creates a full-screen ObjColorDisplay after an optional delay, tints it white or red at
        /// alpha 0.55, and ends the display a few updates later.
        /// </summary>
        class ObjFashDisplay : MCMain.IEffect
        {
            /// <summary>
            /// The display is created on update 1, and the counter reads 1 on that update. The
            /// display draws on updates 1 and 2. On update 3 the counter passes 2 and End runs
            /// before the display's own update later in that pass, so the display is removed on
            /// that update.
            /// </summary>
            public const int FLASH_TIME = 2;
            /// <summary> flashで使われている色 </summary>
            public const int WHITE = 0;
            public const int RED = 1;

            MCMain.ObjColorDisplay m_colorDisplay;
            int m_color; //flashで使われている色

            int m_proc;
            int m_delay;
            int m_count;

            public ObjFashDisplay() : base()
            {

            }

            public void Initialize(int color, int delay = 0)
            {
                m_color = color;
                m_proc = 0;
                m_delay = delay;
                m_count = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0://---------延長(test)---------
                        if (--m_delay < 0)
                        {
                            m_proc++;
                            //FALLTHROUGH
                        }
                        else
                        {
                            break;
                        }
                        goto case 1;
                    case 1:
                        // The display is linked at the tail, after this effect, so it draws later
                        // in this same pass.
                        m_colorDisplay = em.CreateEffect<ObjColorDisplay>();
                        // Material作成しているとこ
                        m_colorDisplay.Initialize();
                        // SetColor needs m_colorDisplay, so it runs only after the display exists;
                        // a color other than WHITE or RED keeps the display's default opaque
                        // white.
                        SetColor();
                        m_proc++;
                        //FALLTHROUGH
                        goto case 2;
                    case 2:
                        if ((m_count += 1) > FLASH_TIME)
                        {
                            m_colorDisplay.End();
                            m_proc++;
                        }
                        else
                        {
                            break;
                        }
                        //FALLTHROUGH
                        goto case 3;
                    case 3:
                        return false;
                    default:
                        break;
                }

                return true;
            }

            void SetColor()
            {
                if (m_colorDisplay != null)
                {
                    switch (m_color)
                    {
                        case WHITE:
                            m_colorDisplay.SetColor(1, 1, 1, 0.55f);
                            break;
                        case RED:
                            m_colorDisplay.SetColor(1, .15f, .15f, 0.55f);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        class ObjWoodsAnime : MCMain.IEffect
        {
            /// <summary>
            /// Together with FRAME_NUM this sets the timing: visibility flips every 6 updates, and
            /// the effect ends after 6 * 3 * 2 = 36 updates of case 1, which is three
            /// visible-hidden cycles.
            /// </summary>
            const int ANIME_NUM = 3; // 3個
            const int FRAME_NUM = 6; // 6フレームで変わる

            int m_proc;
            int m_delay;
            int m_count;

            int m_idx; // どれか

            public ObjWoodsAnime() : base()
            {

            }

            /// <summary>
            /// 残り火Anime初期化
            /// </summary>
            /// <param name="woodsIdx"></param>
            /// <param name="delay"></param>
            public void Initialize(int woodsIdx, int delay = 0)
            {
                m_idx = woodsIdx;
                m_delay = delay;
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0://---------------遅延を入れる(test)---------------
                        if (--m_delay < 0)
                        {
                            m_proc++;
                            //FALLTHROUGH
                        }
                        else
                        {
                            break;
                        }
                        goto case 1;
                    case 1:
                        // m_count starts at its field default of 0. Counts 0 to 5 give visible and
                        // 6 to 11 give hidden, and so on. The last update uses count 35, which is
                        // hidden, so the background object is left hidden when the effect ends.
                        bool isVisuble = (((m_count++) / FRAME_NUM) % 2) == 0;
                        //-- 追加 -- 見た目の変更/可視状態の切り替え
                        em.m_bg.m_bg.SetObjVisible(
                            m_idx, // grafarr_pos配列のidx -> マップ配置された順番(yおおきい順に処理のためindexは不確定)
                            isVisuble
                            );
                        if (m_count >= FRAME_NUM * ANIME_NUM * 2)
                        {
                            return false;
                        }
                        break;
                    default:
                        break;
                }
                return true;
            }
        }

        class ObjWoodsArrow : MCMain.IEffect
        {
            /// <summary>
            /// The arrow moves on 20 updates, while the counter reads 0 to 19. On the 21st update
            /// the counter, read before its increment, equals 20, so the object is returned and the
            /// effect ends.
            /// </summary>
            const int TIME = 20;

            CombatObject m_obj;

            int m_proc;
            int m_delay;

            int m_startX;
            int m_startY;

            int m_count;

            /// <summary>
            /// 矢の軌跡のオブジェクト
            /// </summary>
            UnityEngine.Vector2 m_vec;

            public ObjWoodsArrow() : base()
            {

            }

            public void Initialize(int startX, int startY, int angle, float speed, int delay = 0)
            {
                // Borrows from the pool, so this must run after CreateEffect; without an object
                // the effect ends on its first update.
                m_obj = em.GetNotUseObj(this);

                if (m_obj != null)
                {
                    m_obj.SetIndex(52);
                    m_obj.SetPaletteIdx(MESS_DROW);
                    // The start position is set here, but the object is made visible only after
                    // the delay has passed.
                    m_obj.SetPosition(startX, startY);

                    m_delay = delay;

                    // The angle in degrees becomes a direction in which 0 points to negative y, 90
                    // to positive x and 180 to positive y, scaled by speed. Example: angle 135
                    // with speed 13 gives about (9.19, 9.19) per update.
                    m_vec.x = Mathf.Sin(Mathf.PI * (angle / 180f));
                    m_vec.y = -Mathf.Cos(Mathf.PI * (angle / 180f));
                    m_vec *= speed;

                    m_count = 0;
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
                        m_proc++;
                        break;
                    case 1:
                        if (--m_delay < 0)
                        {
                            m_proc++;
                            m_obj.SetVisible(true);
                            //FALLTHROUGH
                        }
                        else
                        {
                            break;
                        }
                        goto case 2;
                    case 2:
                        if (m_count++ == TIME)
                        {
                            em.UseObjReturn(m_obj, this);
                            m_proc++;
                        }
                        else
                        {
                            // Moves by the same velocity on every update; nothing changes the
                            // vector after Initialize.
                            UnityEngine.Vector2 newPos = m_obj.GetPosition();
                            newPos += m_vec;
                            m_obj.SetPosition(newPos);
                            break;
                        }
                        //FALLTHROUGH
                        goto case 3;
                    case 3:
                        return false;
                    default:
                        break;
                }

                return true;
            }

        }


        /// <summary>
        /// 矢を放つ処理
        /// </summary>
        class ObjWoodsArrowShoot : MCMain.IEffect
        {
            /// <summary>
            /// Four arrows per volley, each starting at the launch point passed in.
            /// </summary>
            const int ARROW_NUM = 4;

            MCMain.ObjWoodsArrow[] m_objArrow;

            int m_woodsIdx;

            int m_startX;
            int m_startY;

            int m_proc;

            public ObjWoodsArrowShoot() : base()
            {

            }

            public void Initialize(int startX, int startY, int woodsIdx)
            {
                m_startX = startX;
                m_startY = startY;
                m_woodsIdx = woodsIdx;

                m_objArrow = new ObjWoodsArrow[ARROW_NUM];

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        for (int i = 0; i < m_objArrow.Length; ++i)
                        {
                            // All four arrows are linked before any Initialize runs, because
                            // ObjWoodsArrow.Initialize borrows a pool object through em.
                            m_objArrow[i] = em.CreateEffect<ObjWoodsArrow>();
                        }
                        // m_woodsIdx picks one of three fixed sets of angle, speed and delay; any
                        // index other than 0 or 1 uses the last set.
                        if (m_woodsIdx == 0)
                        {
                            m_objArrow[0].Initialize(m_startX, m_startY, 135, 13, 0);
                            m_objArrow[1].Initialize(m_startX, m_startY, MC_FUKU_Y1, 10.9f, 2);
                            m_objArrow[2].Initialize(m_startX, m_startY, 135, 10.8f, 2);
                            m_objArrow[3].Initialize(m_startX, m_startY, 150, 10.9f, 2);
                        }
                        else if (m_woodsIdx == 1)
                        {
                            m_objArrow[0].Initialize(m_startX, m_startY, 190, 7.95f, 0);
                            m_objArrow[1].Initialize(m_startX, m_startY, 185, 7.97f, 1);
                            m_objArrow[2].Initialize(m_startX, m_startY, 180, 8, 2);
                            m_objArrow[3].Initialize(m_startX, m_startY, 172, 7.99f, 3);
                        }
                        else
                        {
                            m_objArrow[0].Initialize(m_startX, m_startY, MY_GRAF_EX, 12.0f, 0);
                            m_objArrow[1].Initialize(m_startX, m_startY, 255, 12, 0);
                            m_objArrow[2].Initialize(m_startX, m_startY, MESS_INFO, 13.5f, 2);
                            m_objArrow[3].Initialize(m_startX, m_startY, 225, 13.5f, 2);
                        }
                        m_proc++;
                        break;
                    case 1:
                        // Waits until every arrow's isend is true. An arrow that got no pool
                        // object ends on its first update and counts as finished.
                        bool isEnd = true;
                        for (int i = 0; i < m_objArrow.Length; ++i)
                        {
                            if (m_objArrow[i].isend == false)
                            {
                                isEnd = false;
                                break;
                            }
                        }
                        if (isEnd)
                        {
                            m_proc++;
                        }
                        else
                        {
                            break;
                        }
                        //FALLTHROUGH
                        goto case 2;
                    case 2:
                        return false;
                    default:
                        break;
                }

                return true;
            }
        }

        class ObjWoodsArcher : MCMain.IEffect
        {
            const int FRAME_NUM = 2;

            /// <summary>
            /// Picture sequence indexed by m_frame: frames 0 to 6 play before and during the shot,
            /// frame 7 plays after the arrows are gone, and reaching 8 ends the effect.
            /// </summary>
            readonly int[] FRAME_TABLE = new int[] { 63, 60, 61, 62, 61, 62, 60, 63 };

            CombatObject m_obj;

            MCMain.ObjWoodsArrowShoot m_objShoot;

            int m_frame;
            int m_count;

            int m_x;
            int m_y;

            int m_proc;

            int m_woodsIdx;

            int m_delay;

            public ObjWoodsArcher() : base()
            {

            }

            public void Initialize(int woodsIdx, int delay = 0)
            {
                m_obj = em.GetNotUseObj(this);

                if (m_obj != null)
                {
                    m_obj.SetIndex(FRAME_TABLE[0]);
                    m_obj.SetPaletteIdx(MESS_DROW);
                    m_obj.SetPriority(5000);

                    // The archer stands at the map object's position raised by 24, and the same
                    // point is the launch point for the arrows.
                    Vector2 v = em.m_bg.GetMapObjectPosition(woodsIdx);
                    m_x = (int)v.x; // 矢が飛んでいく始点
                    m_y = (int)v.y - 24;
                    m_obj.SetPosition(m_x, m_y);
                    m_woodsIdx = woodsIdx;

                    m_count = 0;
                    m_frame = 0;

                    m_delay = delay;
                }

                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0://---------init
                        if (m_obj == null)
                        {
                            return false;
                        }
                        m_proc++;
                        break;
                    case 1://---------延長(test)---------
                        if (--m_delay < 0)
                        {
                            m_proc++;
                            //-- 追加 -- visibleがtrueになったときだけ表示する
                            m_obj.SetVisible(true);
                            m_obj.SetPriority(5000);
                            //FALLTHROUGH
                        }
                        else
                        {
                            break;
                        }
                        goto case 2;
                    case 2:
                        // Advances one frame every third update, as the counter goes 1, 2, then 3
                        // > 2. The volley launches when frame 3 is reached, and at frame 6 the
                        // effect moves on to wait for it.
                        if ((m_count += 1) > FRAME_NUM)
                        {
                            m_frame++;
                            m_count = 0;
                            if (m_frame == 3)
                            {
                                // The volley effect is linked at the tail and initialized at once;
                                // its own first update creates and aims the arrows.
                                m_objShoot = em.CreateEffect<ObjWoodsArrowShoot>();
                                m_objShoot.Initialize(m_x, m_y, m_woodsIdx);
                                //-- 追加 -- 矢の発射音を流す
                                MCMain.sound_efect1(83);
                            }
                            else if (m_frame == 6)
                            {
                                m_proc++;
                            }
                            m_obj.SetIndex(FRAME_TABLE[m_frame]);
                        }
                        break;
                    case 3://---------矢が消えた時の処理---------
                        // m_objShoot is always set by the time this runs, because frame 3 is
                        // passed before frame 6 moves the effect here.
                        if (m_objShoot.isend)
                        {
                            m_proc++;
                        }
                        else
                        {
                            break;
                        }
                        //FALLTHROUGH
                        goto case 4;
                    case 4:
                        // m_count continues from its value when the wait ended and is not reset
                        // after a frame change. Frame 7 shows after the third update here, and
                        // frame 8 comes on the next update, where the object is returned and the
                        // effect ends.
                        if ((m_count += 1) > FRAME_NUM)
                        {
                            m_frame++;
                            if (m_frame == 8)
                            {
                                m_proc++;
                                em.UseObjReturn(m_obj, this);
                                //FALLTHROUGH
                                goto case 5;
                            }
                            m_obj.SetIndex(FRAME_TABLE[m_frame]);
                        }
                        break;
                    case 5:
                        return false;
                    default:
                        break;
                }

                return true;
            }
        }

        class EffectWoodsAnime : MCMain.IEffect
        {
            int m_proc;

            MCMain.ObjWoodsAnime[] m_effectTable;

            public EffectWoodsAnime() : base()
            {

            }

            public void Initialize()
            {
                // Three blinking effects, one for each background object.
                m_effectTable = new MCMain.ObjWoodsAnime[3]; // 残り火
                m_proc = 0;
            }

            protected override bool UpdateBase()
            {
                switch (m_proc)
                {
                    case 0:
                        for (int i = 0; i < m_effectTable.Length; ++i)
                        {
                            m_effectTable[i] = em.CreateEffect<ObjWoodsAnime>();
                        }
                        // The first argument is the background object index and the second is the
                        // delay, so object 1 starts at once, object 0 after 4 updates and object 2
                        // after 8.
                        m_effectTable[0].Initialize(1, 0);
                        m_effectTable[1].Initialize(0, 4);
                        m_effectTable[2].Initialize(2, 8);

                        m_proc++;
                        //-- 追加 -- 火の粉のなる音（効果音）を流す
                        MCMain.sound_efect1(E_FUKUHEI1);
                        break;
                    case 1:
                        // Finishes once all three children have set isend. The child with delay 8
                        // starts on its 9th update and ends on its 44th.
                        if (IsEffectEnd(m_effectTable))
                        {
                            m_proc++;
                        }
                        else
                        {
                            break;
                        }
                        //FALLTHROUGH
                        goto case 2;
                    case 2:
                        return false;
                    default:
                        break;
                }

                return true;
            }
        }

        partial class EffectWoodsArcher : MCMain.IEffect
        {
            int m_proc;

            MCMain.ObjWoodsArcher[] m_effectTable;

            public EffectWoodsArcher() : base()
            {

            }

            /// <summary>
            /// Allocates room for three archers and resets the step; the slots are null after this
            /// call.
            /// </summary>
            public void Initialize()
            {
                m_effectTable = new MCMain.ObjWoodsArcher[3]; // 弓兵
                m_proc = 0;
            }
        }
    }
}
