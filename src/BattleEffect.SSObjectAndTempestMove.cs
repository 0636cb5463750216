/*
 * Holds helpers nested in BattleEffect. They include a wrapper around a global SSObject animation
 * that shares loaded file bytes through a static per-file cache, a full-screen colour fader, a
 * background-map tint fader, small data holders and tables, and routines that script unit motion.
 * The motion routines build one MoveManager per unit from a chain of MoveOperate steps, each a
 * wait or a Hermite move. They attach FrameAction callbacks that change shapes, flips, shared
 * counters or stored positions at set frames. excel_move and tempest_enemy_move read the current
 * BattleAction from m_cmd_task[m_act_cnt], so that action must be selected before they run. Unit
 * ids from 10 up map to enemy slots by subtracting 10.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BattleEffect
{
    /// <summary>
    /// Thin wrapper around global::SSObject. Load must run first, because most members below
    /// dereference m_obj directly; only Update, Draw, GetEndFrame and IsAlive check it for null.
    /// </summary>
    public class SSObject
    {
        /// <summary>
        /// Set by Load and cleared by Term; null means not loaded or already released.
        /// </summary>
        private global::SSObject m_obj;

        public SSObject()
        {
        }

        /// <summary>
        /// Returns the array reference held by the wrapped object, not a copy.
        /// </summary>
        public global::SSObject.Anime[] GetAnimArray()
        {
            return this.m_obj.m_anime;
        }
        /// <summary>
        /// These properties read and write the matching fields of the wrapped object directly, so
        /// they throw a NullReferenceException if nothing has been loaded.
        /// </summary>
        public int m_cur_anim_idx
        {
            get
            {
                return this.m_obj.m_cur_anim_idx;
            }
            set
            {
                this.m_obj.m_cur_anim_idx = value;
            }
        }
        public bool m_loop
        {
            get
            {
                return this.m_obj.m_loop;
            }
            set
            {
                this.m_obj.m_loop = value;
            }
        }
        public Vector3 m_pos
        {
            get
            {
                return this.m_obj.m_pos;
            }
            set
            {
                this.m_obj.m_pos = value;
            }
        }
        public bool m_visible
        {
            get
            {
                return this.m_obj.m_visible;
            }
            set
            {
                this.m_obj.m_visible = value;
            }
        }
        public Vector3 m_scl
        {
            get
            {
                return this.m_obj.m_scl;
            }
            set
            {
                this.m_obj.m_scl = value;
            }
        }
        /// <summary>
        /// This is the flag Update checks; SetPause writes it through this property and also calls
        /// the wrapped object's own SetPause.
        /// </summary>
        public bool m_pause
        {
            get
            {
                return this.m_obj.m_pause;
            }
            set
            {
                this.m_obj.m_pause = value;
            }
        }
        public void PlayBattleEff(int anim_no, bool loop)
        {
            this.m_obj.PlayBattleEff(anim_no, loop);
        }
        public void PlayBattleEff(int anim_no)
        {
            this.m_obj.PlayBattleEff(anim_no);
        }
        /// <summary>
        /// Per-file cache entry: the raw file bytes shared by every wrapper that loads the same
        /// name, plus the textures of the most recent object built from them.
        /// </summary>
        class cache_t
        {
            public byte[] m_data;
            public global::SSObject.Tex[] m_tex;
            public cache_t()
            {
            }
            /// <summary>
            /// Unloads each cached texture by its name and drops the array; m_data stays until
            /// ReleaseAll clears the list.
            /// </summary>
            public void Term()
            {
                foreach (global::SSObject.Tex tex in m_tex)
                    GS.unload_texture(tex.m_name, true);
                m_tex = null;
            }
        }
        /// <summary>
        /// Static cache keyed by file name and shared by all wrappers; Load adds entries and only
        /// ReleaseAll removes them.
        /// </summary>
        static System.Collections.Hashtable m_list = new System.Collections.Hashtable();
        /// <summary>
        /// Builds a new global::SSObject on every call, but reads the file with Util.falloc only
        /// the first time a name is seen; later calls reuse the cached bytes. Returns true in every
        /// path shown.
        /// </summary>
        public bool Load(string fname, bool no_bilinear = true)
        {
            bool result = true;
            cache_t cc=new cache_t();
            this.m_obj = new global::SSObject();
            this.m_obj.m_fname = fname;
            // On a hit the cache_t created above is replaced by the stored entry and is never
            // added to the list.
            if(m_list.Contains(fname))
            {
                cc=(cache_t)m_list[fname];
            }else{
                cc.m_data=Util.falloc(fname);
                m_list.Add(fname,cc);
            }
            this.m_obj.Load(cc.m_data, no_bilinear);
            // Overwrites the textures recorded by any earlier load of the same file, so ReleaseAll
            // unloads only the textures of the latest load of each name.
            cc.m_tex=this.m_obj.m_tex;
            return result;
        }
        /// <summary>
        /// While paused the wrapped update is skipped, so the animation holds its frame; Draw is
        /// not affected by the pause.
        /// </summary>
        public void Update()
        {
            if (this.m_obj != null && m_pause==false)
                this.m_obj.Update();
        }
        public void Draw()
        {
            if (this.m_obj != null)
                this.m_obj.Draw();
        }
        /// <summary>
        /// Frees the model through TermModel and clears m_obj, which makes IsAlive return false.
        /// The cached bytes and textures stay in m_list. Call this only on a loaded object, because
        /// it dereferences m_obj.
        /// </summary>
        public void Term()
        {
            this.m_obj.TermModel();
            this.m_obj = null;
        }

        public void SetPause(bool sw) { this.m_pause=sw; this.m_obj.SetPause(sw); }
        public void SetVisible(bool sw) { this.m_obj.SetVisible(sw); }
        public void SetPos(float x, float y) { this.m_obj.SetPos(x, y); }
        public Vector2 GetPos() { return this.m_obj.GetPos(); }
        public void SetPos(Vector2 pos) { this.SetPos(pos.x, pos.y); }
        public void SetRot(float rot_z) { this.m_obj.SetRot(rot_z); }
        public int GetCurAnimFrame() { return this.m_obj.GetCurFrame(); }
        /// <summary>
        /// Returns 0 instead of throwing when nothing is loaded.
        /// </summary>
        public int GetEndFrame() { return (this.m_obj == null) ? 0 : this.m_obj.GetEndFrame(); }
        public bool IsEnd() { return this.m_obj.IsEnd(); }
        public bool IsAlive() { return this.m_obj != null; }
        public bool IsVisible() { return this.m_obj.m_visible; }
        public void SetPriority(int pri) { this.m_obj.SetPriority(pri); }
        public void SetDepth(float depth) { this.m_obj.SetDepth(depth); }
        public void SetDepthTest(UnityEngine.Rendering.CompareFunction func) { this.m_obj.SetDepthTest(func); }
        public void SetLoop(bool sw) { this.m_obj.SetLoop(sw); }
        public void SetCurFrame(int frame) { this.m_obj.SetCurFrame(frame); }
        public void SetScale(float sx, float sy) { this.m_obj.SetScale(sx, sy); }
        public void SetScale(float scl) { this.m_obj.SetScale(scl, scl); }
        public void SetScale(Vector2 scl) { this.m_obj.SetScale(scl.x, scl.y); }
        public void Play(string name) { this.m_obj.Play(name); }
        public void Play(int anim_no) { this.m_obj.Play(anim_no); }
        public Material[] GetMaterials() { return this.m_obj.m_mtl; }
        /// <summary>
        /// GetMaterials hands out the live m_mtl array and this writes into that same array, so idx
        /// must be within its length.
        /// </summary>
        public void SetMaterial(int idx, Material mtl) { this.m_obj.m_mtl[idx] = mtl; }
        /// <summary>
        /// Unloads the textures of every cached file and empties the cache, so later Load calls
        /// read their files again. Wrappers that still hold objects are not terminated here.
        /// </summary>
        public static void ReleaseAll()
        {
            foreach(cache_t cc in m_list.Values){
                cc.Term();
            }
            m_list.Clear();
        }
    }
    /// <summary>
    /// Holds a character with its current and previous positions; the constructor starts both
    /// positions at the origin and marks the entry unused.
    /// </summary>
    class Avatar
    {
        public Character avatar;
        public Vector2 now_pos;
        public Vector2 before_pos;
        public bool used;
        public Avatar()
        {
            this.avatar = null;
            this.now_pos = new Vector2(0, 0);
            this.before_pos = new Vector2(0, 0);
            used = false;
        }
    }
    // avatars
    static Avatar[] m_ava = new Avatar[21];
    /// <summary>
    /// One shape value per avatar slot, sized to match m_ava. Both arrays are static, so all
    /// BattleEffect instances share them, and every element of m_ava is null until an Avatar is
    /// stored there.
    /// </summary>
    static int[] avatarShape = new int[21];

    public static readonly int FALL_OFF_GWEIN_INTERVAL = 25;
    public static List<Character> m_party_ch = new List<Character>();

    /// <summary>
    /// Each helper tests an index against 10. The "less than 10" helpers select ids 0 to 9 and the
    /// others select ids 10 and up, the same split used below where unit_id - 10 gives an enemy
    /// slot.
    /// </summary>
    static bool xy(int a) { return a < 10; }
    static bool xz(int a) { return 10 <= a; }
    static bool ya(int a) { return a < 10; }
    static bool yb(int a) { return 10 <= a; }
    static bool yc(int a) { return a < 10; }
    static bool yd(int a) { return 10 <= a; }
    static bool ye(int a) { return a < 10; }
    static bool yf(int a) { return 10 <= a; }
    static bool yg(int a) { return a < 10; }
    static bool yh(int a) { return 10 <= a; }
    static bool yi(int a) { return a < 10; }
    static bool yj(int a) { return 10 <= a; }
    static bool yl(int a) { return 10 <= a; }
    static bool aai(int a) { return 10 <= a; }

    /// <summary>
    /// Full-screen colour fade. A Fade* call sets the start colour, end colour and length, and
    /// Fader, called once per frame, advances the counter and draws a 960x540 rectangle of the
    /// blended colour. A finished fade-in stops drawing, while a finished fade-out keeps drawing
    /// its end colour until another fade is set. Before any setup the mode is NONE and nothing is
    /// drawn.
    /// </summary>
    public class BattleFader
    {
        enum FadeMode
        {
            NONE,
            FADE_OUT,
            FADE_IN,
        };

        /// <summary>
        /// Counts from 0 up to fade_end_frame in steps of 2 per Fader call.
        /// </summary>
        int fade_frame;
        Color32 fade_color1;
        Color32 fade_color2;
        int fade_end_frame;
        FadeMode fade_mode;

        public BattleFader()
        {
        }
        /// <summary>
        /// Fades from transparent to the given alpha, in black when opt is 0 and in white for any
        /// other opt. For example FadeOut(128, 20) blends alpha from 0 to 128 over 10 Fader calls
        /// and reaches 64 after 5 calls.
        /// </summary>
        public void FadeOut(byte arpha = 255, int frame60 = 20, int opt = 0)
        {
            this.fade_mode = FadeMode.FADE_OUT;
            if (opt == 0)
            {
                this.fade_color1.r = 0;
                this.fade_color1.g = 0;
                this.fade_color1.b = 0;
                this.fade_color1.a = 0;
                this.fade_color2.r = 0;
                this.fade_color2.g = 0;
                this.fade_color2.b = 0;
            }
            else
            {
                this.fade_color1.r = 255;
                this.fade_color1.g = 255;
                this.fade_color1.b = 255;
                this.fade_color1.a = 0;
                this.fade_color2.r = 255;
                this.fade_color2.g = 255;
                this.fade_color2.b = 255;

            }
            this.fade_color2.a = arpha;
            this.fade_end_frame = frame60;
            this.fade_frame = 0;
        }
        /// <summary>
        /// Reverse of FadeOut: starts at the given alpha and blends to transparent, black for opt 0
        /// and white otherwise.
        /// </summary>
        public void FadeIn(byte arpha = 255, int frame60 = 20, int opt = 0)
        {
            this.fade_mode = FadeMode.FADE_IN;
            if (opt == 0)
            {
                this.fade_color1.r = 0;
                this.fade_color1.g = 0;
                this.fade_color1.b = 0;
                this.fade_color2.r = 0;
                this.fade_color2.g = 0;
                this.fade_color2.b = 0;
            }
            else
            {
                this.fade_color1.r = 255;
                this.fade_color1.g = 255;
                this.fade_color1.b = 255;
                this.fade_color2.r = 255;
                this.fade_color2.g = 255;
                this.fade_color2.b = 255;

            }
            this.fade_color1.a = arpha;
            this.fade_color2.a = 0;
            this.fade_frame = 0;
            this.fade_end_frame = frame60;
        }

        /// <summary>
        /// Fades from transparent black to any colour and alpha.
        /// </summary>
        public void FadeOutColor(byte r, byte g, byte b, byte a, int frame60 = 20)
        {
            this.fade_mode = FadeMode.FADE_OUT;
            this.fade_color1.r = 0;
            this.fade_color1.g = 0;
            this.fade_color1.b = 0;
            this.fade_color1.a = 0;
            this.fade_color2.r = r;
            this.fade_color2.g = g;
            this.fade_color2.b = b;
            this.fade_color2.a = a;
            this.fade_end_frame = frame60;
            this.fade_frame = 0;
        }
        /// <summary>
        /// Starts from the previous target colour (fade_color2) instead of transparent, so a
        /// chained fade continues from where the last one ended without a jump.
        /// </summary>
        public void FadeOutColor2(byte r, byte g, byte b, byte a, int frame60 = 20)
        {
            this.fade_mode = FadeMode.FADE_OUT;
            this.fade_color1.r = fade_color2.r;
            this.fade_color1.g = fade_color2.g;
            this.fade_color1.b = fade_color2.b;
            this.fade_color1.a = fade_color2.a;
            this.fade_color2.r = r;
            this.fade_color2.g = g;
            this.fade_color2.b = b;
            this.fade_color2.a = a;
            this.fade_end_frame = frame60;
            this.fade_frame = 0;
        }
        /// <summary>
        /// Like FadeOutColor, but the start is transparent white, so the RGB moves from white
        /// toward the target while the alpha rises.
        /// </summary>
        public void FadeOutColor3(byte r, byte g, byte b, byte a, int frame60 = 20)
        {
            this.fade_mode = FadeMode.FADE_OUT;
            this.fade_color1.r = 255;
            this.fade_color1.g = 255;
            this.fade_color1.b = 255;
            this.fade_color1.a = 0;
            this.fade_color2.r = r;
            this.fade_color2.g = g;
            this.fade_color2.b = b;
            this.fade_color2.a = a;
            this.fade_end_frame=frame60;
            this.fade_frame = 0;
        }
        /// <summary>
        /// Fades from the last target colour back to transparent black, so fade_color2 must still
        /// hold that colour from a previous fade-out.
        /// </summary>
        public void FadeInColor(int frame60 = 20)
        {
            this.fade_mode = FadeMode.FADE_IN;
            this.fade_color1.r = fade_color2.r;
            this.fade_color1.g = fade_color2.g;
            this.fade_color1.b = fade_color2.b;
            this.fade_color1.a = fade_color2.a;
            this.fade_color2.r = 0;
            this.fade_color2.g = 0;
            this.fade_color2.b = 0;
            this.fade_color2.a = 0;
            this.fade_frame = 0;
            this.fade_end_frame = frame60;
        }
        /// <summary>
        /// True once the counter reaches the end. The counter is capped at fade_end_frame, so an
        /// odd length such as 21 still ends (…18, 20, 21).
        /// </summary>
        public bool IsEnd()
        {
            return this.fade_frame == this.fade_end_frame;
        }
        /// <summary>
        /// Call once per frame after a Fade* setup. prio is the layer passed to GS.FillRect for the
        /// overlay.
        /// </summary>
        public void Fader(int prio = 2620)
        {
            // Advances two steps per call, capped so that the last step lands exactly on
            // fade_end_frame.
            fade_frame = Math.Min(this.fade_frame + 2, this.fade_end_frame);
            // A fade-in switches off on the call that completes it, so its final, fully
            // transparent colour is never drawn; a fade-out keeps its mode.
            if (fade_mode == FadeMode.FADE_IN && this.fade_frame == this.fade_end_frame)
            {
                this.fade_mode = FadeMode.NONE;
            }
            if (fade_mode != FadeMode.NONE)
            {
                // Blend factor from 0 to 1. For a 20-frame fade, after three calls t = 6 / 20 =
                // 0.3.
                float t = (float)this.fade_frame / (float)this.fade_end_frame;
                Color32 col = Color32.Lerp(this.fade_color1, this.fade_color2, t);
                // While the overlay is being drawn, each field object that the battle effect does
                // not mark as excluded is reset to PRIORITY_BATTLE_FLD on every call.
                if (GameCore.m_battle.bgMap != null && 0 < GameCore.m_battle.bgMap.m_fld_list.Count)
                {

                    BattleEffect effect = GameCore.m_battle._effect;
					foreach (FldObject obj in GameCore.m_battle.bgMap.m_fld_list)
                    {
                        if (effect.IsExclusionFld(obj)) { continue; }
                        obj.SetPriority(PRIORITY_BATTLE_FLD);
                    }
                }
                GS.FillRect(0.0f, 0.0f, prio, 960, 540, col);
            }
        }
    };

    /// <summary>
    /// Integer position pair. The Vector2 constructor truncates toward zero, so (3.9, -2.7) becomes
    /// (3, -2).
    /// </summary>
    public struct PROV_POSITION
    {
        public int x;
        public int y;
        public PROV_POSITION(int _x, int _y)
        {
            x = _x;
            y = _y;
        }
        public PROV_POSITION(Vector2 v)
        {
            x = (int)(v.x);
            y = (int)(v.y);
        }
    }
    public class IndexAndYpos {
        public int index;
        public float y;
        public IndexAndYpos(int _index, float _y) {
            index = _index;
            y = _y;
        }

        /// <summary>
        /// Orders entries by ascending y and returns 0 for equal y, so it can be passed to
        /// List.Sort as a Comparison; the relative order of entries with equal y is not fixed.
        /// </summary>
        public static int Compare(IndexAndYpos a, IndexAndYpos b) {
            if (a.y > b.y) {
                return 1;
            }
            if (b.y > a.y) {
                return -1;
            }
            return 0;
        }
    }

    public static readonly int EventBattleIdNone = -1;

    /// <summary>
    /// Table of 22 frame/offset rows. The frames ascend from 15 to 105, and the y offsets repeat 0,
    /// -48, 84 in that order.
    /// </summary>
    private static EarthRiserCounterParam[] EarthRiserParams = new EarthRiserCounterParam[]{
        new EarthRiserCounterParam(15, 0, 0),
        new EarthRiserCounterParam(20, 80, -48),
        new EarthRiserCounterParam(26, -120, 84),
        new EarthRiserCounterParam(30, 15, 0),
        new EarthRiserCounterParam(36, -45, -48),
        new EarthRiserCounterParam(41, 100, 84),
        new EarthRiserCounterParam(43, -65, 0),
        new EarthRiserCounterParam(46, -100, -48),
        new EarthRiserCounterParam(51, 55, 84),

        new EarthRiserCounterParam(54, 120, 0),
        new EarthRiserCounterParam(58, -20, -48),
        new EarthRiserCounterParam(64, -90, 84),
        new EarthRiserCounterParam(66, 78, 0),
        new EarthRiserCounterParam(70, 0, -48),
        new EarthRiserCounterParam(74, -45, 84),
        new EarthRiserCounterParam(79, 100, 0),
        new EarthRiserCounterParam(84, -80, -48),
        new EarthRiserCounterParam(87, 15, 84),

        new EarthRiserCounterParam(93, 69, 0),
        new EarthRiserCounterParam(96, -45, -48),
        new EarthRiserCounterParam(102, -100, 84),
        new EarthRiserCounterParam(105, 120, 0)
    };

    /// <summary>
    /// Stores a frame number and builds the Vector2 offset from the given x and y.
    /// </summary>
    public struct EarthRiserCounterParam
    {
        public int frame;
        public Vector2 offset;
        public EarthRiserCounterParam(int _in_frame, float _in_x, float _in_y)
        {
            frame = _in_frame;
            offset = new Vector2(_in_x, _in_y);
        }
    }
    /// <summary>
    /// Record of a frame number with a command string and its argument string.
    /// </summary>
    public class JinryuumaiCommand
    {
        public int frame;
        public string cmd;
        public string arg;
        public JinryuumaiCommand(int _frame,string _cmd,string _arg)
        {
            frame = _frame;
            cmd = _cmd;
            arg = _arg;
        }
    }

    /// <summary>
    /// Tints the background map from one colour to another over a frame count, advancing 2 per
    /// UpdateBgFader call. While the fade runs it also resets field objects that are not excluded
    /// to PRIORITY_BATTLE_FLD. On completion it applies the exact end colour once if a fade was
    /// started.
    /// </summary>
    class BattleEffectBgFader
    {
        public enum BgFaderMode
        {
            Init,
            FadeOut,
            FadeOutWait,
            FadeIn,
            FadeInWait,
        };

        BgFaderMode bgFaderMode;
        int bgFadeFrame;
        int bgFadeEndFrame;
        /// <summary>
        /// Set by SetFadeOut and SetFadeIn and cleared when a fade completes; it controls whether
        /// the final colour is written.
        /// </summary>
        public bool isBgFade;
        Color bgOriginalColor = Color.white;
        Color bgNewColor = Color.white;

        public BattleEffectBgFader()
        {
        }
        /// <summary>
        /// Call once per frame. Before any fade is set, both frame fields are 0, so the fader
        /// counts as ended and only resets its state.
        /// </summary>
        public void UpdateBgFader()
        {
            bgFadeFrame = Math.Min(this.bgFadeFrame + 2, this.bgFadeEndFrame);
            if (IsFadeEnd())
            {
                this.bgFaderMode = BgFaderMode.Init;
                // Writes the exact end colour so the map does not stay at the last interpolated
                // step; the three-argument Color constructor sets alpha to 1.
                if (this.isBgFade && GameCore.m_battle.bgMap != null)
                    GameCore.m_battle.bgMap.SetColor(new Color(this.bgNewColor.r, this.bgNewColor.g, this.bgNewColor.b));
                this.isBgFade = false;
            }
            else
            {
                // Halfway through a 20-frame fade-out, t = 10 / 20 = 0.5, which gives mid grey
                // (0.5, 0.5, 0.5).
                float t = (float)this.bgFadeFrame / (float)this.bgFadeEndFrame;
                Color col = Color.Lerp(this.bgOriginalColor, this.bgNewColor, t);
                if (GameCore.m_battle.bgMap != null && 0 < GameCore.m_battle.bgMap.m_fld_list.Count)
                {
                    BattleEffect effect = GameCore.m_battle._effect;
                    foreach (FldObject obj in GameCore.m_battle.bgMap.m_fld_list)
                    {
                        if (effect.IsExclusionFld(obj)) { continue; }
                        obj.SetPriority(PRIORITY_BATTLE_FLD);
                    }
                }
                if (GameCore.m_battle.bgMap != null)
                    GameCore.m_battle.bgMap.SetColor(new Color(col.r, col.g, col.b));
            }
        }
        public bool IsFadeEnd()
        {
            return this.bgFadeFrame == this.bgFadeEndFrame;
        }
        /// <summary>
        /// Sets up a fade from white to black; later UpdateBgFader calls apply it to the map.
        /// </summary>
        public void SetFadeOut(int frame = 20)
        {
            this.bgOriginalColor.r = 1.0f;
            this.bgOriginalColor.g = 1.0f;
            this.bgOriginalColor.b = 1.0f;
            this.bgNewColor.r = 0.0f;
            this.bgNewColor.g = 0.0f;
            this.bgNewColor.b = 0.0f;
            this.bgFadeEndFrame = frame;
            this.bgFadeFrame = 0;
            this.isBgFade = true;
        }
        /// <summary>
        /// Starts from the colour the previous fade ended on (black after SetFadeOut) and returns
        /// to white.
        /// </summary>
        public void SetFadeIn(int frame = 20)
        {
            this.bgOriginalColor.r = bgNewColor.r;
            this.bgOriginalColor.g = bgNewColor.g;
            this.bgOriginalColor.b = bgNewColor.b;
            this.bgNewColor = Color.white;
            this.bgFadeFrame = 0;
            this.bgFadeEndFrame = frame;
            this.isBgFade = true;
        }
    }

    public class EffectCharaDrawOrder
    {
        public int posX;
        public int posY;
        public int shape;
        public int invert;
        public bool isVisible;
        public Color32[] palette;
        public EffectCharaDrawOrder()
        {
        }
    }

    public class TrishTarget
    {
        public Vector2 pos;
        public int id;
        public int py;
        public TrishTarget()
        {
        }
    }

    public partial class BattleEffectBadStatusCreate
    {
        public BattleEffectBadStatusCreate()
        {
        }
        /// <summary>
        /// Loads the file chosen by GetEffectLoadPath through the shared SSObject cache, sets it to
        /// loop, and gives it priority 2661.
        /// </summary>
        public SSObject CreateSSObj(BadStatusInfo info)
        {
            SSObject obj = new SSObject();
            string path = GetEffectLoadPath(info);
            obj.Load(path, true);
            obj.SetLoop(true);
            obj.SetPriority(2661);
            return obj;
        }
        /// <summary>
        /// Builds a new 16-entry palette copied channel by channel, so the result never shares an
        /// array with either input. For Doku, the indices that PrivaRia.Math.is_in accepts for the
        /// range 6 to 8 come from badPal and the rest come from oriPal. Any other status takes all
        /// 16 colours from badPal. Each array that is read must hold at least 16 entries.
        /// </summary>
        public Color32[] CreatePalette(Color32[] oriPal, Color32[] badPal, BadStatusInfo info)
        {
            Color32[] pal = new Color32[16];
            if (info == BadStatusInfo.Doku)
            {
                for (int i = 0; i < pal.Length; ++i)
                {
                    if (PrivaRia.Math.is_in(i, 6, 8))
                    {
                        pal[i] = new Color32(badPal[i].r, badPal[i].g, badPal[i].b, badPal[i].a);
                    }
                    else
                    {
                        pal[i] = new Color32(oriPal[i].r, oriPal[i].g, oriPal[i].b, oriPal[i].a);
                    }
                }
            }
            else
            {
                for (int i = 0; i < pal.Length; ++i)
                {
                    pal[i] = new Color32(badPal[i].r, badPal[i].g, badPal[i].b, badPal[i].a);
                }
            }
            return pal;
        }
    }

    /// <summary>
    /// Scripts three acting party members to circle around and travel toward the first target's
    /// null position. Each starts on a radius-60 circle around start_pos, which is the target
    /// position plus _excel_driver_offs, and base_diff undoes that offset. For tmp_id 1, 2 and 3
    /// the start angles are -120, -240 and -360 degrees, so tmp_id 1 sits at about (-30, -52) from
    /// start_pos and tmp_id 3 sits at (60, 0).
    /// </summary>
    private void excel_move()
    {
        BattleAction act = m_cmd_task[m_act_cnt];
        BattleEffectEvangelion ev = new BattleEffectEvangelion();
        ev.nullPosType = NullPosType.B;
        ev.idx = act._you[0];
        Vector2 ajustEnemyPos = GetNullPos(ev, true);
        Vector2 start_pos = ajustEnemyPos + this._excel_driver_offs;
        Vector2 base_diff = ajustEnemyPos - start_pos;
        // _frame_counter is shared by all three members' callbacks. The first step of each member
        // sets it to -1 at frame 5, and the orbit callbacks read it to place the member.
        this._frame_counter = 0;

        // Requires at least three entries in act._me, one for each member driven here.
        for (int i = 0; i < 3; ++i)
        {
            this.mul_mv_cnt[i] = 0;
            int tmp_id = i + 1;
            Vector2 base_pos = start_pos + new Vector2(60 * Mathf.Cos((-120 * tmp_id) * Mathf.Deg2Rad), 60 * Mathf.Sin((-120 * tmp_id) * Mathf.Deg2Rad));

            MoveManager tmp_mm = new MoveManager(base_pos);
            this._player_pos_ctrl[act._me[i]] = tmp_mm;
            MoveOperate mo = new MoveOperate(base_pos);
            mo.set_wait(5);
            tmp_mm.add_move_operate(mo);

            mo.set_frame_act(new FrameAction(5, () =>
            {
                this._frame_counter = -1;
            }));

            // Number of frames in the orbit.
            int MOVE_FRAME = INVERT_HANTEN;

            // The orbit lambdas below capture this loop-local mo, so they move this second
            // operate. mo must not be reassigned after them within the iteration.
            mo = new MoveOperate(base_pos);	//dummy
            mo.set_wait(MOVE_FRAME);
            tmp_mm.add_move_operate(mo);
            for (int j = 0; j < MOVE_FRAME; ++j)
            {
                // Angle = -120*tmp_id - (360/MOVE_FRAME)*counter degrees, so as _frame_counter
                // runs from 0 to MOVE_FRAME the angle decreases through one full turn. Meanwhile x
                // drifts by base_diff.x * counter / MOVE_FRAME, and y stays centred on
                // start_pos.y. mul_mv_cnt counts how many of these callbacks have run for the
                // member.
                mo.set_frame_act(new FrameAction(j, () =>
                {
                    mo._pos = new Vector2(start_pos.x + base_diff.x / MOVE_FRAME * this._frame_counter + 60 * Mathf.Cos((-120 * tmp_id + (360.0f / MOVE_FRAME) * -this._frame_counter) * Mathf.Deg2Rad), start_pos.y + 60 * Mathf.Sin((-120 * tmp_id + (360.0f / MOVE_FRAME) * -this._frame_counter) * Mathf.Deg2Rad));
                    ++this.mul_mv_cnt[tmp_id - 1];
                }));
            }

            // base_pos + base_diff equals the target's null position plus this member's circle
            // offset, so each member ends in its own slot around the target.
            Vector2 last_pos = base_pos + base_diff;
            int me_id = act._me[i];
            // At the end frame the operate's end position and m_position are set to that slot, and
            // mul_mv_cnt is forced to JENTORU_MAX_FRAME instead of the running count.
            mo.set_frame_act(new FrameAction(MOVE_FRAME, () =>
            {
                mo._end_pos = last_pos;
                this.m_position[me_id] = last_pos;
                this.mul_mv_cnt[tmp_id - 1] = JENTORU_MAX_FRAME;
            }));
        }
    }

    /// <summary>
    /// Hit targets get the scripted path and missed or invalid ones only a shake. _miss and
    /// _is_invalid are indexed in step with _you, so each must be at least as long. The target
    /// index is passed as wait_id, so successive targets start 10 frames apart.
    /// </summary>
    private void tempest_enemy_move(string arg)
    {
        BattleAction act = m_cmd_task[m_act_cnt];
        var target_num = act._you.Count;
        for (var target_index = 0; target_index < target_num; ++target_index)
        {
            if (act._miss[target_index] || act._is_invalid[target_index])
            {
                this.tempest_enemy_move_when_invalid(act._you[target_index]);
            }
            else
            {
                this.tempest_enemy_move_when_hit(act._you[target_index], target_index);
            }
        }
    }
    /// <summary>
    /// Replaces the enemy's position controller with a new path. The path is a wait, a Hermite move
    /// to (480, 405), a 1-frame hop of 45 to the right, two side-to-side swings that flip the
    /// sprite, then three swings that each change y by -180. The enemy slot is unit_id - 10, so
    /// unit 12 uses slot 2.
    /// </summary>
    private void tempest_enemy_move_when_hit(int unit_id, int wait_id)
    {
        int enemy_idx = unit_id - 10;

        Vector2 now_pos = this.m_position[unit_id];
        Vector2 base_pos = now_pos;
        Vector2 dir = (now_pos - base_pos).normalized;
        float JIGEN_BG_LEFT_POS = 960 / 2;
        float JIGEN_BG_UP_POS = 810 / 2;

        MoveManager tmp_mm = new MoveManager(base_pos);
        this._enemy_pos_ctrl[enemy_idx] = tmp_mm;
        MoveOperate mo;

        // Staggers the targets: wait_id 0 waits ONE_RYUUSIN_ACT_FRAME frames, and wait_id 2 waits
        // 20 frames more.
        int ONE_WAIT = ONE_RYUUSIN_ACT_FRAME + 10 * wait_id;
        mo = new MoveOperate(base_pos);
        mo.set_wait(ONE_WAIT);
        tmp_mm.add_move_operate(mo);


        // move center-start
        mo = new MoveOperate(base_pos);
        // 960 / 2 and 810 / 2 are integer divisions, giving (480, 405).
        now_pos = new Vector2(JIGEN_BG_LEFT_POS, JIGEN_BG_UP_POS);
        dir = (now_pos - base_pos).normalized;
        // Both tangents point along the direction of travel with magnitude JIGEN_BG_MAX_PARAM / 2.
        mo.set_hermite_move(base_pos, now_pos, dir * JIGEN_BG_MAX_PARAM / 2, dir * JIGEN_BG_MAX_PARAM / 2, JENTORU_MAX_FRAME);
        tmp_mm.add_move_operate(mo);
        base_pos = now_pos;

        //flip
        mo = new MoveOperate(base_pos);
        now_pos = base_pos + new Vector2(45, 0);
        dir = (now_pos - base_pos).normalized;
        // 540 / 6 = 90, so both tangents are 90 long along +x, and the hop lasts 1 frame.
        mo.set_hermite_move(base_pos, now_pos, dir * 540 / 6, dir * 540 / 6, 1);
        tmp_mm.add_move_operate(mo);
        base_pos = now_pos;

        //Matrix
        for (int i = 0; i < 2; ++i)
        {
            // Each pass goes 90 left and then 90 right in 3 frames each, with vertical tangents 90
            // long that bow the path. After two passes the enemy is back at (525, 405).
            mo = new MoveOperate(base_pos);
            now_pos = base_pos + new Vector2(-90, 0);
            dir = (now_pos - base_pos).normalized;
            mo.set_hermite_move(base_pos, now_pos, Vector2.down * 540 / 6, Vector2.up * 540 / 6, 3);
            tmp_mm.add_move_operate(mo);
            base_pos = now_pos;
            // The leftward move flips the monster at its frame 1, and the rightward move sets the
            // flip back to 0.
            mo.set_frame_act(new FrameAction(1, () =>
            {
                this.m_monsters[enemy_idx].SetFlip(1);
            }));

            mo = new MoveOperate(base_pos);
            now_pos = base_pos + new Vector2(90, 0);
            dir = (now_pos - base_pos).normalized;
            mo.set_hermite_move(base_pos, now_pos, Vector2.up * 540 / 6, Vector2.down * 540 / 6, 3);
            tmp_mm.add_move_operate(mo);
            base_pos = now_pos;
            mo.set_frame_act(new FrameAction(1, () =>
            {
                this.m_monsters[enemy_idx].SetFlip(0);
            }));
        }
        // Same swing with tangents doubled to 180 (540 * 2 / 6), but the return leg also moves
        // -180 in y. Starting from (525, 405), the three passes end at (525, -135).
        for (int i = 0; i < 3; ++i)
        {
            mo = new MoveOperate(base_pos);
            now_pos = base_pos + new Vector2(-90, 0);
            dir = (now_pos - base_pos).normalized;
            mo.set_hermite_move(base_pos, now_pos, Vector2.down * 540 * 2 / 6, Vector2.up * 540 * 2 / 6, 3);
            tmp_mm.add_move_operate(mo);
            base_pos = now_pos;
            mo.set_frame_act(new FrameAction(1, () =>
            {
                this.m_monsters[enemy_idx].SetFlip(1);
            }));

            //left -> right
            mo = new MoveOperate(base_pos);
            now_pos = base_pos + new Vector2(90, -180);
            dir = (now_pos - base_pos).normalized;
            mo.set_hermite_move(base_pos, now_pos, Vector2.up * 540 * 2 / 6, Vector2.down * 540 * 2 / 6, 3);
            tmp_mm.add_move_operate(mo);
            base_pos = now_pos;
            mo.set_frame_act(new FrameAction(1, () =>
            {
                this.m_monsters[enemy_idx].SetFlip(0);
            }));
        }
        ////End enemy move
    }

    private void tempest_enemy_move_when_invalid(int unit_id) {
        int enemy_index = unit_id - 10;
        // Missed or invalid targets keep their current position controller; only this slot's
        // shaker is restarted with fixed parameters.
        this._enemy_shaker[enemy_index].setup(134, 1, 4, 1, 4);
    }

    /// <summary>
    /// For unit slots 0 to 9, any unit with either damage-half flag is marked as in defence form.
    /// If its helth is 0, its shape becomes PTN_EVE_JINRYOKU unless its bad status is PARALYSIS,
    /// SLEEP, NIGHTMARE or STONE. This method only ever sets m_isDefenceForm to true.
    /// </summary>
    void turn_end_shape_reset()
    {
        for (int i = 0; i < 10; ++i) {
            BattleLogic.BattleUnit unit = this._unit_all[i];
            if (unit._formation._correction._before_act_damage_half_flag) {
                this.m_isDefenceForm[i] = true;
                // 防御形態に変更する条件
                if (unit.helth == 0) {
                    BattleLogic.kind_id_bad_status_0 bst = unit.check_condition_bst_0();
                    bool is_no_change = (bst == BattleLogic.kind_id_bad_status_0.PARALYSIS
                                        || bst == BattleLogic.kind_id_bad_status_0.SLEEP
                                        || bst == BattleLogic.kind_id_bad_status_0.NIGHTMARE
                                        || bst == BattleLogic.kind_id_bad_status_0.STONE);
                    // continue moves on to the next unit and so skips the second block. That
                    // changes nothing, because the second block would reach the same result for
                    // this unit.
                    if (is_no_change) {
                        continue;
                    }
                    this.m_shape[i] = (int)BELT_SHAPE_PTN.PTN_EVE_JINRYOKU;
                }
            }

            // Same rule for the always-active half-damage flag. A unit with both flags goes
            // through both blocks and ends with the same outcome.
            if (unit._formation._correction._always_damage_half_flag) {
                this.m_isDefenceForm[i] = true;
                // 防御形態に変更する条件
                if (unit.helth == 0) {
                    BattleLogic.kind_id_bad_status_0 bst = unit.check_condition_bst_0();
                    bool is_no_change = (bst == BattleLogic.kind_id_bad_status_0.PARALYSIS
                                        || bst == BattleLogic.kind_id_bad_status_0.SLEEP
                                        || bst == BattleLogic.kind_id_bad_status_0.NIGHTMARE
                                        || bst == BattleLogic.kind_id_bad_status_0.STONE);
                    if (is_no_change) {
                        continue;
                    }
                    this.m_shape[i] = (int)BELT_SHAPE_PTN.PTN_EVE_JINRYOKU;
                }
            }
        }
    }
    /// <summary>
    /// Scripts a step out and back for player slots 0 to 4 only. It is a Hermite move 72 to the
    /// right over 8 frames, a 3-frame wait, and a Hermite move back to the start over 8 frames.
    /// FrameAction callbacks change m_shape through the belt patterns on successive frames, so the
    /// sprite animates while it moves.
    /// </summary>
    void set_mikiri_move(int unit_idx)
    {
        if (unit_idx >= 5) return;
        if (unit_idx < 0) return;

        //Bagu 1
        Vector2 base_pos = this.m_position[unit_idx];
        // Saved so that the last leg returns exactly to where the unit began.
        Vector2 out_pos = this.m_position[unit_idx];
        MoveManager tmp_mm = new MoveManager(base_pos);
        this._player_pos_ctrl[unit_idx] = tmp_mm;

        int mikiri_ofs = 72;
        int MIKIRI_MAX_FRAME = 8;
        MoveOperate mo = new MoveOperate(base_pos);
        Vector2 goal_pos = base_pos + Vector2.right * mikiri_ofs;
        // Both tangents equal the 72-unit displacement to the right.
        mo.set_hermite_move(base_pos, goal_pos, Vector2.right * mikiri_ofs, Vector2.right * mikiri_ofs, MIKIRI_MAX_FRAME);
        tmp_mm.add_move_operate(mo);

        mo.set_frame_act(new FrameAction(1, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_IN; }));
        mo.set_frame_act(new FrameAction(2, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_DEFAULT; }));
        mo.set_frame_act(new FrameAction(3, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_OUT; }));
        mo.set_frame_act(new FrameAction(4, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_EVE_JINRYOKU; }));
        mo.set_frame_act(new FrameAction(5, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_IN; }));
        mo.set_frame_act(new FrameAction(6, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_DEFAULT; }));
        mo.set_frame_act(new FrameAction(7, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_OUT; }));
        mo.set_frame_act(new FrameAction(8, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_EVE_JINRYOKU; }));
        mo.set_frame_act(new FrameAction(9, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_IN; }));
        base_pos = goal_pos;

        //Bagu 1-2
        int MIKIRI_KYUSI_WAIT = 3;
        mo = new MoveOperate(base_pos);
        mo.set_wait(MIKIRI_KYUSI_WAIT);
        tmp_mm.add_move_operate(mo);

        // The shape changes continue during the wait, so the unit keeps animating while it holds
        // position.
        mo.set_frame_act(new FrameAction(1, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_DEFAULT; }));
        mo.set_frame_act(new FrameAction(2, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_OUT; }));
        mo.set_frame_act(new FrameAction(3, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.RIGHT; }));
        mo.set_frame_act(new FrameAction(4, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_IN; }));
        base_pos = goal_pos;

        //Bagu 2
        mo = new MoveOperate(base_pos);
        goal_pos = out_pos;
        // The leftward tangents mirror the outward leg, and the goal is the saved start position
        // out_pos.
        mo.set_hermite_move(base_pos, goal_pos, Vector2.left * mikiri_ofs, Vector2.left * mikiri_ofs, MIKIRI_MAX_FRAME);
        tmp_mm.add_move_operate(mo);

        mo.set_frame_act(new FrameAction(2, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_DEFAULT; }));
        mo.set_frame_act(new FrameAction(3, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_OUT; }));
        mo.set_frame_act(new FrameAction(4, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_EVE_JINRYOKU; }));
        mo.set_frame_act(new FrameAction(5, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_IN; }));
        mo.set_frame_act(new FrameAction(6, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_DEFAULT; }));
        mo.set_frame_act(new FrameAction(7, () => { this.m_shape[unit_idx] = 1; }));
        mo.set_frame_act(new FrameAction(8, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.L_OUT; }));
        mo.set_frame_act(new FrameAction(9, () => { this.m_shape[unit_idx] = (int)BELT_SHAPE_PTN.PTN_EVE_JINRYOKU; }));
        base_pos = goal_pos;
    }
}
