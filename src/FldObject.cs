/*
 * Loads a field map from a chunked ".map" file plus a ".geo" model, then plays its animations once
 * per frame. LoadEx calls Term, reads the chunks into tables, and runs init_fld, which gives each
 * map object a clone of the template model or a nested FldObject, and resolves palette textures
 * and material lists. Each Update advances camera (EMV), object transform (PMV), shape sequence
 * (SEQ), palette (PLP/PAM) and material color (SRA) motions by m_frame_rate_speed frames, then
 * places the models. The slot table m_obj_tbl, shared with m_map.tbl, marks hidden slots with -1,
 * and SetEventAnimation rewrites it. The camera object comes from the first SetCameraNo call with
 * an accepted number, and many setters forward to the nested objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Rendering;

/**
 * マップ表
 */
public class FldObject
{
    /// <summary>
    /// One record per map slot, read in file order from the FMAP chunk. The fields down to btest
    /// mirror the file record; the fields below are filled by init_fld and by the per-frame
    /// updates.
    /// </summary>
    public class FLD_MAP_OBJ
    {
        public Vector3 pos = new Vector3();    // 座標
        public int id;                         // マップid
        public Vector3 rot = new Vector3();    // 回転
        public short mdl_id;                   // モデルid
        public short common_id;                // 共通Anim番号
        public Vector3 scl = new Vector3();    // スケール
        public int uid;                        // UID
        public int flag;                       // flag
        public int priority;                   // 優先度
        public short seq_obj_id;               // SEQ_Obj
        public short pmv_id;                   // PMV番号
        public short org_mdl_id;               // 複合モデルの元のモデル
        public short org_seq_id;               // 複合モデルの元のシーケンス
        public short org_pmv_id;               // 複合モデルの元のPMV
        public short canim_id;
        public short canim_no;
        public short btest;
        // runtime;
        public GsModel model;                    // 表示用モデル
        /// <summary>
        /// Node of the cloned model at m_model_id; pmv_func, c_pmv_func and seq_srt_func move this
        /// node rather than the model root.
        /// </summary>
        public GsModel.GsObj gs_obj;
        /// <summary>
        /// Set by init_fld when the model data has display_size -1; the object is then drawn and
        /// updated as a separate nested field.
        /// </summary>
        public FldObject fld;                  // 子
        /// <summary>
        /// Holds FLD_OBJ_MODEL_DIRTY_* bits: ORG bits push pos, rot and scl into the model node,
        /// FX32 bits pull them back out. fld_set_obj_matrix and the motion functions reset it to 0.
        /// </summary>
        public int dirty;                      // モデルを変更？
        /// <summary>
        /// Read in place of the shared table motion when that motion carries FLD_MOTION_COMMON,
        /// both for its keys and for its playback counters.
        /// </summary>
        public FLD_MOTION m_motion;
        /// <summary>
        /// Child index into the model; it starts as mdl_id and init_fld replaces it with the id of
        /// a child found by name.
        /// </summary>
        public int m_model_id;
    }

    /**
     * エストマップ拡張パラメータ
     */
    public class FLD_MAP_ETC
    {
        /// <summary>
        /// These defaults apply when the map has no FETC chunk; LoadEx swaps in a whole new object
        /// when that chunk is present.
        /// </summary>
        public Color bg_color = new Color(0f, 0f, 0f, 1f);   // 背景色
        /// <summary>
        /// SetCameraNo copies this into the new camera and falls back to 30 when it is 0.
        /// </summary>
        public float fov = 20;
        public float height = 10;
        public float dist = 20;
        public float limit_r;
        public float limit_l;
        public float limit_u;
        public float limit_d;
        public int[] reserve = new int[2];
    }

    public class FLD_MAP
    {
        /// <summary>
        /// Count of base-map objects; slots from nobj up to mobj are event slots that
        /// SetEventAnimation(0) hides.
        /// </summary>
        public int nobj;
        /// <summary>
        /// Number of object records and of table entries; the loops that walk the table use this
        /// bound.
        /// </summary>
        public int mobj;
        public int flag;
        /// <summary>
        /// When set, SetEventAnimation(0) hides the last base slot and shows the last slot instead.
        /// Example with nobj 5 and mobj 8: the table becomes 0,1,2,3,-1,-1,-1,7.
        /// </summary>
        public bool merge_flg;
        public FLD_MAP_OBJ[] obj;
        /// <summary>
        /// Same array as m_obj_tbl, so ChangeMapTable edits are seen by GetMapObjPtr.
        /// </summary>
        public short[] tbl;
    }


    /// <summary>
    /// Half-open slot range start..end made visible by SetEventAnimation(no). As a struct, the
    /// m_ean elements are written in place by LoadEx.
    /// </summary>
    private struct FLD_EVENT_ANIM_DATA
    {
        public short start;
        public short end;
    }


    /// <summary>
    /// Per-object playback state for one sequence group. update_seq_one copies it into the shared
    /// group motion before each step and copies the result back, so several objects can play one
    /// FLD_MOTION at different frames.
    /// </summary>
    public class FLD_SEQ_OBJ
    {
        public short obj_id;
        public short seq_id;
        public short grp_id;
        public short start_delay;
        public short repeat_delay;
        public short repeat_num;
        /// <summary>
        /// The underscored copies are the reset values that MapObjAnimReset restores.
        /// </summary>
        public short _start_delay;
        public short _repeat_num;
        public short cur_frame;
    }

    public class FLD_MDL_EXT
    {
        public int vanish_max;
        public int vanish_range;
        public int vanish_alpha;
        public int mdl_id;
    }

    /// <summary>
    /// One record per FMDL entry, indexed by FLD_MAP_OBJ.mdl_id.
    /// </summary>
    public class FLD_MDL_DATA
    {
        public int size;
        public int flag;
        public FLD_MDL_EXT ext;
        public int common_id;
        /// <summary>
        /// Joined with the three-digit mdl_id, e.g. mdl_id 7 and "tree" give "007_tree", to find
        /// the model child by name; for nested fields the path is "fld/" plus this name.
        /// </summary>
        public String name;
        /// <summary>
        /// -1 marks a model loaded as a nested FldObject instead of a child of the ".geo" model.
        /// </summary>
        public int display_size;
        public int shape_id1;
        public int shape_id2;
        public float time;
        public FldObject m_fld;
    }

    /// <summary>
    /// One entry of a common-animation table read from FCAN.
    /// </summary>
    public class FLD_COMMON_ANIM_DATA
    {
        public short mdl_id;
        public short seq_obj_id;
        public short pmv_id;
        public short pad;
    }

    /// <summary>
    /// ndata entries per table; LoadEx reads all counts first and all entries after.
    /// </summary>
    public class FLD_COMMON_ANIM_TBL
    {
        public int ndata;
        public FLD_COMMON_ANIM_DATA[] data;
    }

    /// <summary>
    /// Base key. Within one motion the frames must rise, because fld_motion_update binary-searches
    /// on them.
    /// </summary>
    public class FLD_KEY
    {
        public int frame;
    }

    /// <summary>
    /// Camera key: eye position, look-at target and up vector, each blended linearly by emv_func.
    /// </summary>
    public class FLD_EMV_KEY : FLD_KEY
    {
        public Vector3 pos = new Vector3();
        public Vector3 tag = new Vector3();
        public Vector3 vec = new Vector3();
    }

    /// <summary>
    /// Offsets applied to an object: pos and rot are added to its base values, scl multiplies its
    /// base scale component by component.
    /// </summary>
    public class FLD_PMV_KEY : FLD_KEY
    {
        public Vector3 pos = new Vector3();
        public Vector3 rot = new Vector3();
        public Vector3 scl = new Vector3();
    }

    /// <summary>
    /// shape_id indexes a child of the object's node whose mesh supplies the vertices to blend.
    /// </summary>
    public class FLD_SEQ_KEY : FLD_KEY
    {
        public int shape_id;
    }

    /// <summary>
    /// Shape key with a transform offset, used when the motion carries FLD_MOTION_EX_SEQ.
    /// </summary>
    public class FLD_SEQ_KEY_SRT : FLD_KEY
    {
        public int shape_id;
        public Vector3 pos = new Vector3();
        public Vector3 rot = new Vector3();
        public Vector3 scl = new Vector3();
    }

    /// <summary>
    /// sra_func reads diffuse from these keys; the other three colors are stored as read.
    /// </summary>
    public class FLD_SRA_KEY : FLD_KEY
    {
        public Color amb = new Color();
        public Color diffuse = new Color();
        public Color spec = new Color();
        public Color emissive = new Color();
    }

    /// <summary>
    /// One palette step: frame is how many frames it lasts, texture is loaded in init_fld.
    /// </summary>
    private class FLD_PAM
    {
        /// <summary>
        /// update_plp advances to the next step once _cur_frame reaches this count.
        /// </summary>
        public short frame;
        public Texture texture;
    }

    /// <summary>
    /// Palette animation cursor: _cur_key and _cur_frame advance in update_plp and wrap back to key
    /// 0 after nclut keys.
    /// </summary>
    private class FLD_PAM_DATA
    {
        public short _cur_frame;
        public short _cur_key;
        public short nclut;
        public short flag;
        public FLD_PAM[] clut;
    }

    /// <summary>
    /// Binds a palette name to a PAM entry; pal_name forms the texture path in init_fld.
    /// </summary>
    private class FLD_PLP_DATA
    {
        public string pal_name;
        public short pam_id;
        /// <summary>
        /// Greater than 0 ties the palette to that event animation number; 0 makes it follow the
        /// base cycle.
        /// </summary>
        public short event_id;
        public short obj_id;
    }

    /// <summary>
    /// ORG bits mean the object record is the source and fld_set_obj_matrix writes it to the node.
    /// </summary>
    public const int FLD_OBJ_MODEL_DIRTY_POS_ORG = (1 << 0);
    public const int FLD_OBJ_MODEL_DIRTY_SCL_ORG = (1 << 1);
    public const int FLD_OBJ_MODEL_DIRTY_ROT_ORG = (1 << 2);
    public const int FLD_OBJ_MODEL_DIRTY_ALL_ORG = FLD_OBJ_MODEL_DIRTY_POS_ORG | FLD_OBJ_MODEL_DIRTY_SCL_ORG | FLD_OBJ_MODEL_DIRTY_ROT_ORG;

    /// <summary>
    /// FX32 bits reverse the direction: the node is the source and the record is overwritten from
    /// it; they win over ORG bits for the same component.
    /// </summary>
    public const int FLD_OBJ_MODEL_DIRTY_POS_FX32 = (1 << 3);
    public const int FLD_OBJ_MODEL_DIRTY_SCL_FX32 = (1 << 4);
    public const int FLD_OBJ_MODEL_DIRTY_ROT_FX32 = (1 << 5);
    public const int FLD_OBJ_MODEL_DIRTY_ALL_FX32 = FLD_OBJ_MODEL_DIRTY_POS_FX32 | FLD_OBJ_MODEL_DIRTY_SCL_FX32 | FLD_OBJ_MODEL_DIRTY_ROT_FX32;

    public const int FLD_LIGHT_MAX = 8;

    /// <summary>
    /// Bits of m_flags. Pause sets FLG_FLD_PAUSE, which makes Update return early, and update_plp
    /// sets FLG_FLD_NEED_PALETTE_SEND on each call.
    /// </summary>
    public const int FLG_FLD_INIT = (1 << 0);
    public const int FLG_FLD_HIDE = (1 << 1);
    public const int FLG_FLD_PAUSE = (1 << 2);
    public const int FLG_FLD_HAS_LIGHT = (1 << 3);
    public const int FLG_FLD_HAS_FOG = (1 << 4);
    public const int FLG_FLD_SUB = (1 << 5);
    public const int FLG_FLD_CALC_PALETTE = (1 << 6);
    public const int FLG_FLD_NEED_PALETTE_SEND = (1 << 7);
    public const int FLG_FLD_DISABLE_PALETTE_SEND = (1 << 8);
    /// <summary>
    /// Bits of FLD_MAP_OBJ.flag; they reuse the same bit values as the FLG_FLD_* set but live in a
    /// different field.
    /// </summary>
    public const int FLD_OBJ_FLAG_GROUND = (1 << 0);
    public const int FLD_OBJ_FLAG_LOOP = (1 << 1);
    public const int FLD_OBJ_FLAG_BILLBOARD_Y = (1 << 2);
    public const int FLD_OBJ_FLAG_BILLBOARD_XYZ = (1 << 5);
    public const int FLD_OBJ_FLAG_FARM = (1 << 16);
    public const int FLD_OBJ_FLAG_HIDE = (1 << 17);
    public const int FLD_OBJ_FLAG_COMMON = (1 << 18);
    public const int FLD_OBJ_FLAG_UV_ANIME = (1 << 19);
    public const int FLD_OBJ_FLAG_VANISH = (1 << 20);
    public const int FLD_OBJ_FLAG_VANISH_C = (1 << 21);
    public const int FLD_OBJ_FLAG_PAUSE = (1 << 22);
    public const int FLD_OBJ_FLAG_DOOR_PAIR = (1 << 23);
    public const int FLD_OBJ_FLAG_SKIP = (1 << 24);
    public const int FLD_OBJ_FLAG_ONOFF = (1 << 25);
    public const int FLD_OBJ_FLAG_KEEP_PRIORITY = (1 << 26);
    public const int FLD_OBJ_FLAG_ALPHA_DRAW = (1 << 27);
    public const int FLD_OBJ_FLAG_SEQ_COLOR = (1 << 28);
    public const int FLD_OBJ_FLAG_SEQ_VTX = (1 << 29);
    public const int FLD_OBJ_FLAG_SEQ_ST = (1 << 30);
    /// <summary>
    /// Both billboard bits together, 1 &lt;&lt; 2 | 1 &lt;&lt; 5, which is 36.
    /// </summary>
    public const int FLD_OBJ_FLAG_BILLBOARD = (FLD_OBJ_FLAG_BILLBOARD_Y | FLD_OBJ_FLAG_BILLBOARD_XYZ);

    /// <summary>
    /// With FLG_PAM_256 the FPAM reader skips 512 bytes of palette per step, otherwise 32.
    /// </summary>
    public const int FLG_PAM_256 = (1 << 0);
    public const int FLG_PAM_CALC_END = (1 << 1);


    /* モーションフラグ */
    public const int FLD_MOTION_LOOP = (1 << 0);
    /// <summary>
    /// FLD_MOTION_PAUSE is set around a call to fld_motion_update to apply the current pose without
    /// moving cur_frame.
    /// </summary>
    public const int FLD_MOTION_PAUSE = (1 << 1);
    public const int FLD_MOTION_COMMON = (1 << 2);
    public const int FLD_MOTION_EX_SEQ = (1 << 3);


    /// <summary>
    /// Picks the interpolation function fld_motion_update calls and the key class ReadMotion
    /// builds. CPMV uses PMV keys but applies the position in the object's own frame.
    /// </summary>
    private enum KEY_TYPE
    {
        EMV,
        PMV,
        SEQ,
        SEQ_SRT,
        CPMV,
        SRA
    }

    /// <summary>
    /// A keyed animation plus its playback state. Several objects can point at the same instance,
    /// so its counters are shared unless copied in and out as update_seq_one does.
    /// </summary>
    public class FLD_MOTION
    {
        public string mtl_name;
        public ArrayList mtl_list;
        public short flag;
        public short nkey;
        /// <summary>
        /// Repeats left. fld_motion_update counts it down only while it is above 0 and stops at 0,
        /// so a negative value loops without end.
        /// </summary>
        public short repeat_num;
        /// <summary>
        /// Frames to hold the first key before playing; set back from repeat_delay each time the
        /// end is passed.
        /// </summary>
        public short start_delay;
        public short repeat_delay;
        public short key_size;
        public int cur_frame;
        public int end_frame;
        public int obj_id;    /* sequence only */
        /// <summary>
        /// The underscored fields are reset values; fld_motion_update also refuses to run when
        /// _repeat_num is 0.
        /// </summary>
        public int _start_delay;
        public int _repeat_num;
        public FLD_KEY[] key;

        /// <summary>
        /// Copies the playback counters and shares the key array by reference, so edits to keys
        /// through either instance show in both. start_delay, repeat_delay, mtl_name and mtl_list
        /// keep their defaults in the copy.
        /// </summary>
        public FLD_MOTION Clone()
        {
            FLD_MOTION work = new FLD_MOTION();
            work.flag = this.flag;
            work.nkey = this.nkey;
            work.repeat_num = this.repeat_num;
            work.key_size = this.key_size;
            work.cur_frame = this.cur_frame;
            work.end_frame = this.end_frame;
            work.obj_id = this.obj_id;
            work._start_delay = this._start_delay;
            work._repeat_num = this._repeat_num;
            work.key = this.key;
            return work;
        }
    }

    /// <summary>
    /// One per FSQD chunk, kept in chunk order; FLD_SEQ_OBJ.seq_id indexes that order and grp_id
    /// indexes grp.
    /// </summary>
    public class FLD_SEQ_DATA
    {
        public int ngrp;
        public FLD_MOTION[] grp;
    }

    /// <summary>
    /// Wrapper for a nested FldObject listed in m_fld_out; Term, SetFlameSpeed, SetPriority and the
    /// depth setters walk this list.
    /// </summary>
    public class FLD_OUT
    {
        public int attr;
        public int uid;
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scl;
        public string fname;
        public FldObject m_fld;
    }


    /// <summary>
    /// Created by SetCameraNo; while it exists Draw returns at once.
    /// </summary>
    public Camera m_camera;
    public int m_is_fix_pos = 0;
    /// <summary>
    /// Set by LoadEx for paths containing "fire"; SetMaterialColor then stores only pure black.
    /// </summary>
    public bool m_no_change_color;
    public bool m_is_child = false;
    public String m_name;
    /// <summary>
    /// Added to the x and y of m_position when Update places each model.
    /// </summary>
    public float m_disp_offset_x;
    public float m_disp_offset_y;
    /// <summary>
    /// Static, so all instances share it; init_material starts from it and forces it off for
    /// additive, subtractive, alpha and "funsui_sbk" materials.
    /// </summary>
    public static bool m_depth_write = false;

    /// <summary>
    /// Created on the first nested field in init_fld; null means no nested fields.
    /// </summary>
    private List<FLD_OUT> m_fld_out = null;
    /// <summary>
    /// Template loaded from the ".geo" file; each object gets its own Clone, and seq_func blends
    /// through the clone's m_org_model.
    /// </summary>
    private GsModel m_fld_model = null;
    private int m_flags = 0;
    private int m_vanish_flag = 0;
    /// <summary>
    /// Frames advanced per Update; SetFlameSpeed changes it here and in nested fields.
    /// </summary>
    private int m_frame_rate_speed = 2;
    private int m_frame_flip_flop = 0;
    /// <summary>
    /// Copied from m_frame_rate_speed at the start of Update. It is 0 before the first Update, so
    /// motion calls made earlier apply a pose without moving frames.
    /// </summary>
    private int s_seq_frame_rate_step = 0;
    /// <summary>
    /// Two camera slots; 0 means no camera motion, n means m_emv_mot[n - 1].
    /// </summary>
    private int[] m_camera_no = new int[2];
    /// <summary>
    /// 0 is the base map; n selects m_ean[n - 1], the SRA motions with obj_id n and the palettes
    /// with event_id n.
    /// </summary>
    private int m_event_anim_id;
    private FLD_MAP_ETC m_etc = new FLD_MAP_ETC();
    private FLD_MAP m_map;
    public FLD_MAP_OBJ[] m_map_objs;
    private FLD_MOTION[] m_emv_mot;
    private FLD_MOTION[] m_pmv_mot;
    private FLD_MOTION[] m_sra_mot;
    private FLD_MDL_DATA[] m_model_data;
    private FLD_SEQ_OBJ[] m_seq_obj;
    private FLD_PLP_DATA[] m_plp_data;
    private FLD_PAM_DATA[] m_pam_data;
    private FLD_COMMON_ANIM_TBL[] m_canim;
    /// <summary>
    /// Holds FLD_SEQ_DATA entries, cast back on each read.
    /// </summary>
    private ArrayList m_seq_data;
    private FLD_EVENT_ANIM_DATA[] m_ean;
    /// <summary>
    /// Per slot, the index of the record to show or -1 for hidden; Update hides records whose slot
    /// holds -1.
    /// </summary>
    private short[] m_obj_tbl;
    private int m_model_num;
    /// <summary>
    /// Camera slot that emv_func writes; callers set it right before the motion call.
    /// </summary>
    public int s_camera_idx;
    private List<Transform> m_ext_obj;
    /// <summary>
    /// Offsets from Expand; when set, DrawObj draws each model once per offset.
    /// </summary>
    private List<Vector3> m_pos_list;

    /// <summary>
    /// Sets the step here and recurses into nested fields found in m_model_data and m_fld_out, so a
    /// whole tree runs at one speed.
    /// </summary>
    public void SetFlameSpeed(int speed)
    {
	    m_frame_rate_speed = speed;

	    if (m_model_data != null)
	    {
	        for (int i = 0, n = m_model_data.Length; i < n; i++)
            {
		        if (m_model_data[i].m_fld != null)
                {
			        m_model_data[i].m_fld.SetFlameSpeed(speed);
		        }
	        }
	    }

	    if (m_fld_out != null)
	    {
	        for (int i = 0, n = m_fld_out.Count; i < n; i++)
            {
		        if (m_fld_out[i].m_fld != null)
                {
			        m_fld_out[i].m_fld.SetFlameSpeed(speed);
		        }
	        }
        }
    }

    // カメラアニメあり：true なし：false
    public bool HasCameraAnim()
    {
	    // True as soon as one camera motion has a nonzero end_frame.
	    if (m_emv_mot != null)
	    {
	        for (int i = 0; i < m_emv_mot.Length; i++)
	        {
		        if (m_emv_mot[i].end_frame != 0)
		        {
			        return true;
		        }
	        }
	    }
	    return false;
    }

    // カメラアニメファイルの配列数を取得
    public int GetCameraNoLength()
    {
	    // Camera numbers 1 through this value are accepted by SetCameraNo.
	    return (m_emv_mot != null) ? m_emv_mot.Length : 0;
    }

    /// <summary>
    /// Bit helpers; the short overloads cast the mask to short and are used on FLD_MOTION.flag.
    /// </summary>
    public static bool btst(int x, int mask){ return (x & mask) != 0; }

    public static void bset(ref int x, int mask){ x |= mask; }
    public static void bset(ref short x, int mask) { x |= (short)mask; }

    public static void bclr(ref int x, int mask){ x &= ~mask; }
    public static void bclr(ref short x, int mask) { x &= (short)~mask; }


    /// <summary>
    /// Plain float product; kept so callers can multiply with the same name they use for other
    /// values.
    /// </summary>
    public static float FX_Mul(float a, float b){ return (a * b); }

    /// <summary>
    /// Turns file Euler degrees into a rotation: X and Z are negated and the result is Y * X * Z,
    /// so a vector turns about Z first, then X, then Y. Example: (0, 90, 0) gives a 90 degree turn
    /// about the up axis.
    /// </summary>
    private Quaternion rotateXZY(Vector3 rot)
    {
        Quaternion rotX = Quaternion.AngleAxis(-rot.x, Vector3.right);
        Quaternion rotY = Quaternion.AngleAxis(rot.y, Vector3.up);
        Quaternion rotZ = Quaternion.AngleAxis(-rot.z, Vector3.forward);
		return rotY * rotX * rotZ;
    }

    public FLD_MAP_ETC GetMapEtc()
    {
        return m_etc;
    }

    public FLD_MAP GetMap()
    {
	    return m_map;
    }

    public int GetMapObjNum()
    {
	    return m_map_objs.Length;
    }

    /// <summary>
    /// Resolves a slot through the table: out-of-range slots and hidden slots give null, and a slot
    /// may point at a record other than its own.
    /// </summary>
    public FLD_MAP_OBJ GetMapObjPtr(int obj_id)
    {
        if ((obj_id < 0) || (obj_id >= m_map.mobj))
        {
		    return null;
	    }
	    if (m_map.tbl[obj_id] < 0)
	    {
		    return null;
	    }
	    return m_map.obj[m_map.tbl[obj_id]];
    }

    /// <summary>
    /// 0 stands for both a missing object and a uid of 0.
    /// </summary>
    public int GetMapObjUid(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.uid;
	    }
	    return 0;
    }

    public int GetCameraNo(int idx = 0)
    {
	    return m_camera_no[idx];
    }

    /// <summary>
    /// Accepts 0 through m_emv_mot.Length and returns false otherwise. With 3 motions, no 4 fails
    /// and resets the slot's camera to the origin looking along +z; no 2 plays m_emv_mot[1] and no
    /// 0 plays nothing.
    /// </summary>
    public bool SetCameraNo(int no, int idx)
    {
        FLD_MOTION mot = null;

	    // This path leaves m_camera_no unchanged and does not create the camera.
	    if ( (m_emv_mot == null) || ( no > m_emv_mot.Length) || (no < 0))
        {
		    SetCameraPos(0, 0, 0, idx);
		    SetCameraCent(0, 0, 1, idx);
		    SetCameraUp(0, 1, 0, idx);
		    return false;
	    }

	    m_camera_no[idx] = no;

	    if (no > 0)
	    {
		    mot = m_emv_mot[no - 1];
	    }

	    // Restarts the motion when it has keys and a nonzero repeat counter: the counter and delay
	    // come back from their underscored copies, frame goes to 0 and the first key is applied at
	    // once.
	    if ((mot != null) && (mot.repeat_num != 0) && (mot.nkey != 0))
	    {
		    mot.repeat_num = (short)mot._repeat_num;
		    mot.start_delay = (short)mot._start_delay;
		    mot.cur_frame = 0;
		    // emv_func writes the slot named by s_camera_idx, so it is set before the call.
		    s_camera_idx = idx;
		    emv_func(mot.key[0], mot.key[0], 0);
	    }
	    else
	    {
		    SetCameraPos(0, 0, 0, idx);
		    SetCameraCent(0, 0, 1, idx);
		    SetCameraUp(0, 1, 0, idx);
	    }

	    // Created on the first accepted call, including no 0; the FLdDrawer component is given
	    // this field object.
	    if(m_camera ==  null)
	    {
		    //ヒエラルキーに置くオブジェクトを作る（名前は"FldCamera"）
            GameObject obj = new GameObject("FldCamera");
		    //置いたオブジェクトにCameraコンポーネントを追加する
		    m_camera = obj.AddComponent<Camera>();
		    FLdDrawer fld = obj.AddComponent<FLdDrawer>();
		    fld.m_fld = this;

		    m_camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
		    m_camera.orthographic = false;
		    // With no clearing the camera draws over what is already on screen.
		    m_camera.clearFlags = CameraClearFlags.Nothing;
		    // The camera renders only layer 4.
		    m_camera.cullingMask = 1 << 4;

		    // FOVを明示設定していない map を考慮
		    // アリスの村の map 087 で FOV が 0 とかになってます。
		    m_camera.fieldOfView = m_etc.fov;
		    // A fov of 0 from the map would collapse the view, so 30 is used.
		    if(m_camera.fieldOfView == 0)
		    {
			    m_camera.fieldOfView = 30;
		    }
		    m_camera.nearClipPlane = 0.01f;
		    m_camera.farClipPlane = 10000.0f;
	    }

	    return true;
    }

    /// <summary>
    /// The camera setters write the per-slot arrays read by update_emv; Update copies slot 0 to
    /// slot 1 when both slots use the same number.
    /// </summary>
    public void SetCameraPos(float x, float y, float z, int idx)
    {
	    m_x32_camera_pos[idx].x = x;
	    m_x32_camera_pos[idx].y = y;
	    m_x32_camera_pos[idx].z = z;
    }

    public void SetCameraCent(float x, float y, float z, int idx)
    {
        m_x32_camera_tag[idx].x = x;
        m_x32_camera_tag[idx].y = y;
        m_x32_camera_tag[idx].z = z;
    }

    public void SetCameraUp(float x, float y, float z, int idx)
    {
        m_x32_camera_vec[idx].x = x;
        m_x32_camera_vec[idx].y = y;
        m_x32_camera_vec[idx].z = z;
    }

    public void SetCameraPos(Vector3 pos, int idx)
    {
        m_x32_camera_pos[idx] = pos;
    }

    public void SetCameraCent(Vector3 cent, int idx)
    {
        m_x32_camera_tag[idx] = cent;
    }
    public void SetCameraUp(Vector3 up, int idx)
    {
        m_x32_camera_vec[idx] = up;
    }

    public Vector3 GetCameraPos(int idx = 0)
    {
	    return m_x32_camera_pos[idx];
    }

    public Vector3 GetCameraCent(int idx = 0)
    {
	    return m_x32_camera_tag[idx];
    }

    public Vector3 GetCameraUp(int idx = 0)
    {
	    return m_x32_camera_vec[idx];
    }


    public void SetMapObjAlpha(int obj_id, int alpha, int keep_priority = 0)
    {
    }

    /// <summary>
    /// A nonzero flag sets FLD_OBJ_FLAG_ONOFF, which Update turns into hidden on the next frame.
    /// </summary>
    public void SetMapObjOnOff(int obj_id, int flag)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    if (flag == 0)
            {
			    bclr(ref obj.flag, FLD_OBJ_FLAG_ONOFF);
		    }
            else
            {
			    bset(ref obj.flag, FLD_OBJ_FLAG_ONOFF);
		    }
	    }
    }

    /// <summary>
    /// Marks the position dirty; the next Update pushes it into the node, or copies it into a
    /// nested field.
    /// </summary>
    public void SetMapObjPos(int obj_id, Vector3 pos)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    obj.pos = pos;
		    obj.dirty |= FLD_OBJ_MODEL_DIRTY_POS_ORG;
	    }
    }

    public void SetMapObjRot(int obj_id, Vector3 rot)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    obj.rot = rot;
		    obj.dirty |= FLD_OBJ_MODEL_DIRTY_ROT_ORG;
	    }
    }

    public void SetMapObjScl(int obj_id, Vector3 scl)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    obj.scl = scl;
		    obj.dirty |= FLD_OBJ_MODEL_DIRTY_SCL_ORG;
	    }
    }

    /// <summary>
    /// These getters return the stored base values, without the offsets motions add.
    /// </summary>
    public Vector3 GetMapObjPos(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.pos;
	    }
	    return Vector3.zero;
    }

    public Vector3 GetMapObjRot(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.rot;
	    }
	    return Vector3.zero;
    }

    public Vector3 GetMapObjScl(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.scl;
	    }
	    return Vector3.zero;
    }

    /// <summary>
    /// Reads the transform of obj.model itself, which Update sets from m_position plus the display
    /// offsets, m_rot and m_scale.
    /// </summary>
    public Vector3 GetMapObjDispPos(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.model.GetPos();
	    }
	    return Vector3.zero;
    }

    public Quaternion GetMapObjDispRot(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.model.GetRot();
	    }
	    return Quaternion.identity;
    }

    public Vector3 GetMapObjDispScl(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.model.GetScl();
	    }
	    return Vector3.zero;
    }

    /// <summary>
    /// A PMV motion wins over a sequence; 0 when the slot is hidden or has neither.
    /// </summary>
    public int GetMapObjFrame(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    int cur_frame = 0;

	    if (obj != null)
	    {
		    if ((m_pmv_mot != null) && (obj.pmv_id != -1))
		    {
                FLD_MOTION ptrMot = m_pmv_mot[obj.pmv_id];
			    cur_frame = ptrMot.cur_frame;
		    }
		    else if ((m_seq_obj != null) && (obj.seq_obj_id != -1))
		    {
                FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
			    cur_frame = seq_obj.cur_frame;
		    }
	    }
	    return cur_frame;
    }

    public int GetMapObjEndFrame(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    int end_frame = 0;

	    if (obj != null)
	    {
		    if ((m_pmv_mot != null) && (obj.pmv_id != -1))
		    {
                FLD_MOTION ptrMot = m_pmv_mot[obj.pmv_id];
			    end_frame = ptrMot.end_frame;
		    }
		    else if ((m_seq_obj != null) && (obj.seq_obj_id != -1))
		    {
                FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
                // A sequence's end frame lives on the shared group motion, found through seq_id
                // and grp_id.
                FLD_MOTION ptrMot = ((FLD_SEQ_DATA)m_seq_data[seq_obj.seq_id]).grp[seq_obj.grp_id];
			    end_frame = ptrMot.end_frame;
		    }
	    }
	    return end_frame;
    }

    /// <summary>
    /// The Add* methods accumulate onto the stored value and mark the same dirty bit as the
    /// matching Set*.
    /// </summary>
    public void AddMapObjPos(int obj_id, Vector3 pos)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    obj.pos += pos;
		    obj.dirty |= FLD_OBJ_MODEL_DIRTY_POS_ORG;
	    }
    }

    public void AddMapObjRot(int obj_id, Vector3 rot)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    obj.rot += rot;
		    obj.dirty |= FLD_OBJ_MODEL_DIRTY_ROT_ORG;
	    }
    }

    public void AddMapObjScl(int obj_id, Vector3 scl)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    obj.scl += scl;
		    obj.dirty |= FLD_OBJ_MODEL_DIRTY_SCL_ORG;
	    }
    }

    public void SetMapUidAlpha(int uid_id, int alpha, int keep_priority = 0)
    {
	    // The uid loops apply the change to every visible slot whose record has this uid; hidden
	    // slots are skipped and several slots may match.
	    for(int i = 0; i < m_map.mobj; i++)
	    {
		    if (m_map.tbl[i] < 0)
		    {
			    continue;
		    }
		    if (m_map.obj[m_map.tbl[i]].uid == uid_id)
		    {
			    SetMapObjAlpha(i, alpha, keep_priority);
		    }
	    }
    }

    public void SetMapUidOnOff(int uid_id, int flag)
    {
	    for(int i = 0; i < m_map.mobj; i++)
	    {
		    if (m_map.tbl[i] < 0)
		    {
			    continue;
		    }
		    if (m_map.obj[m_map.tbl[i]].uid == uid_id)
		    {
			    SetMapObjOnOff(i, flag);
		    }
	    }
    }

    public void SetMapUidPos(int uid_id, Vector3 pos)
    {
	    for(int i = 0; i < m_map.mobj; i++)
	    {
		    if (m_map.tbl[i] < 0)
		    {
			    continue;
		    }
		    if (m_map.obj[m_map.tbl[i]].uid == uid_id)
		    {
			    SetMapObjPos(i, pos);
		    }
	    }
    }

    public void SetMapUidRot(int uid_id, Vector3 rot)
    {
	    for(int i = 0; i < m_map.mobj; i++)
	    {
		    if (m_map.tbl[i] < 0)
		    {
			    continue;
		    }
		    if (m_map.obj[m_map.tbl[i]].uid == uid_id)
		    {
			    SetMapObjRot(i, rot);
		    }
	    }
    }

    public void SetMapUidScl(int uid_id, Vector3 scl)
    {
	    for(int i = 0; i < m_map.mobj; i++)
	    {
		    if (m_map.tbl[i] < 0)
		    {
			    continue;
		    }
		    if (m_map.obj[m_map.tbl[i]].uid == uid_id)
		    {
			    SetMapObjScl(i, scl);
		    }
	    }
    }


    public void AddMapUidPos(int uid_id, Vector3 pos)
    {
	    for(int i = 0; i < m_map.mobj; i++)
	    {
		    if (m_map.tbl[i] < 0)
		    {
			    continue;
		    }
		    if (m_map.obj[m_map.tbl[i]].uid == uid_id)
		    {
			    AddMapObjPos(i, pos);
		    }
	    }
    }

    public void AddMapUidRot(int uid_id, Vector3 rot)
    {
	    for(int i = 0; i < m_map.mobj; i++)
	    {
		    if (m_map.tbl[i] < 0)
		    {
			    continue;
		    }
		    if (m_map.obj[m_map.tbl[i]].uid == uid_id)
		    {
			    AddMapObjRot(i, rot);
		    }
	    }
    }

    public void AddMapUidScl(int uid_id, Vector3 scl)
    {
        for (int i = 0; i < m_map.mobj; i++)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                AddMapObjScl(i, scl);
            }
        }
    }

    public void SetVanishFlag(int flag)
    {
	    m_vanish_flag = flag;
    }

    /// <summary>
    /// Returns 1 when applied and 0 when there is no event table or no is outside 0 through
    /// m_ean.Length.
    /// </summary>
    public int SetEventAnimation(int no)
    {
        if ((m_ean == null) || (no < 0) || (no > m_ean.Length))
        {
		    return 0;
	    }
	    m_event_anim_id = no;

	    // Event 0 restores the base map: slots below nobj show themselves and the rest are hidden,
	    // with the merge swap described on merge_flg.
	    if (no == 0)
	    {
		    int i = 0;
		    int nobj = m_map.nobj;
		        
		    for (; i < nobj; i++)
		    {
			    ChangeMapTable((short)i, (short)i);
		    }
		    if (m_map.merge_flg)
		    {
			    ChangeMapTable((short)(i - 1), -1);
		    }
		    for (; i < m_map.mobj; i++)
		    {
			    ChangeMapTable((short)i, -1);
		    }
		    if (m_map.merge_flg)
		    {
			    ChangeMapTable((short)(i - 1), (short)(m_map.mobj - 1));
		    }
	    }
	    else
	    {
		    // start and end are slot numbers; the event's slots are start through end - 1.
		    int start = m_ean[no - 1].start;
		    int end = m_ean[no - 1].end;
		    int nobj = m_map.nobj;
		    int j;

		    // With merge_flg the last base object is left out of the uid match below.
		    if (m_map.merge_flg)
		    {
			    nobj--;
		    }
		    // Each event slot is shown, its animations restart and its PMV pose is applied at
		    // once, so it does not wait a frame.
		    for (int i = start; i < end; i++)
		    {
			    ChangeMapTable((short)i, (short)i);
			    MapObjAnimReset(i);
			    if (m_pmv_mot != null)
			    {
				    update_pmv_one(i);
			    }
			    for (j = 0; j < nobj; j++)
			    {
				    // A base slot whose record shares a nonzero uid with the event object is
				    // hidden, so the event object replaces it. Example: records 3 and 10 both with
				    // uid 7 and event range 10..12 give tbl[10] = 10 and tbl[3] = -1.
				    if ((m_map_objs[i].uid != 0) && (m_map_objs[i].uid == m_map_objs[j].uid))
				    {
					    ChangeMapTable((short)j, -1);
				    }
			    }
		    }
		    // SRA motions tied to this event restart and apply their first pose now.
		    if (m_sra_mot != null)
		    {
			    for (int i = 0; i < m_sra_mot.Length; i++)
			    {
                    FLD_MOTION mot = m_sra_mot[i];
				    if ((mot.obj_id > 0) && (mot.obj_id == m_event_anim_id))
				    {
					    mot.repeat_num = (short)mot._repeat_num;
					    mot.start_delay = (short)mot._start_delay;
					    mot.cur_frame = 0;
					    fld_motion_update(mot, KEY_TYPE.SRA, null);
				    }
			    }
		    }
		    // Palettes tied to this event start from their first key.
		    if ((m_plp_data != null) && (m_pam_data != null))
		    {
			    for (int i = 0; i < m_plp_data.Length; i++)
			    {
				    FLD_PLP_DATA plp_data = m_plp_data[i];
				    FLD_PAM_DATA ptr = m_pam_data[plp_data.pam_id];
					if (plp_data.event_id > 0)
				    {
					    if (plp_data.event_id == m_event_anim_id)
					    {
						    ptr._cur_key = 0;
						    ptr._cur_frame = 0;
					    }
				    }
			    }
		    }
	    }

	    return 1;
    }

    public int GetEventAnimationNum()
    {
	    return (m_ean != null) ? m_ean.Length : 0;
    }

    public int GetCommonAnimationNo(int obj_id)
    {
	    FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.canim_no;
	    }
	    return -1;
    }

    /// <summary>
    /// Returns 1 when there is no common-animation table, the object has no canim_id, or its repeat
    /// counters have run down; 0 while a counter is still nonzero.
    /// </summary>
    public int IsCommonAnimationEnd(int obj_id)
    {
	    if (m_canim == null)
	    {
		    return 1;
	    }
	    FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj.canim_id == -1)
	    {
		    return 1;
	    }
	    // The PMV check reads obj.m_motion, the per-object motion, not the shared table entry.
	    if (obj.pmv_id != -1)
	    {
		    FLD_MOTION ptrMot = obj.m_motion;
		    if (ptrMot.repeat_num != 0)
		    {
			    return 0;
		    }
	    }
	    if (obj.seq_obj_id != -1)
	    {
		    FLD_SEQ_OBJ ptr = m_seq_obj[obj.seq_obj_id];
		    if (ptr.seq_id != -1)
		    {
			    if (ptr.repeat_num != 0)
			    {
				    return 0;
			    }
		    }
	    }

	    return 1;
    }

    /// <summary>
    /// Puts a slot's sequence state and its non-common PMV motion back to their start values;
    /// nothing happens for out-of-range or hidden slots.
    /// </summary>
    public void MapObjAnimReset(int obj_id)
    {
	    if (obj_id <= -1 || obj_id >= m_map.mobj)
	    {
		    return;
	    }
	    // The slot is resolved through the table, so the record reset is the one the slot
	    // currently shows.
	    int tbl_id = m_obj_tbl[obj_id];
	    if (tbl_id <= -1 || tbl_id >= m_map.mobj)
	    {
		    return;
	    }
        FLD_MAP_OBJ obj = m_map_objs[tbl_id];

	    if ((m_seq_obj != null) && (obj.seq_obj_id != -1))
	    {
		    FLD_SEQ_OBJ ptr = m_seq_obj[obj.seq_obj_id];
		    if (ptr.seq_id != -1)
		    {
			    ptr.repeat_num = ptr._repeat_num;
			    ptr.start_delay = ptr._start_delay;
			    ptr.cur_frame = 0;
		    }
	    }
	    if ((m_pmv_mot != null) && (obj.pmv_id != -1))
	    {
            FLD_MOTION ptr = m_pmv_mot[obj.pmv_id];
		    // Common motions are skipped here; a table motion shared by several objects restarts
		    // for all of them.
		    if ((ptr.flag & FLD_MOTION_COMMON) == 0)
		    {
			    ptr.repeat_num = (short)ptr._repeat_num;
			    ptr.start_delay = (short)ptr._start_delay;
			    ptr.cur_frame = 0;
		    }
	    }
    }

    public int GetMapObjCommonId(int obj_id)
    {
	    FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
	    if (obj != null)
	    {
		    return obj.common_id;
	    }
	    return -1;
    }

    /// <summary>
    /// Nonzero pauses every motion, because Update returns before advancing anything.
    /// </summary>
    public void Pause(int sw)
    {
	    if (sw!=0)
        {
		    m_flags |= FLG_FLD_PAUSE;
	    }
        else
        {
		    m_flags &= ~FLG_FLD_PAUSE;
	    }
    }

    /// <summary>
    /// m_scale and m_position are the root transform for all models, applied on the next Update.
    /// </summary>
    public void SetDispScale(float sx, float sy, float sz)
    {
	    m_scale.x = sx;
	    m_scale.y = sy;
	    m_scale.z = sz;
    }

    public void SetPositon(float x, float y, float z)
    {
	    m_position.x = x;
	    m_position.y = y;
	    m_position.z = z;
    }

    public int get_priority_num(String name)
    {
        // The render queue offset comes from the digits after the last 'p' in a material name.
        // Example: "wall_p3" gives 3. A 'p' at index 0 is ignored, and text after the 'p' that is
        // not a number gives 0.
        int i = name.LastIndexOf("p");
        if (i > 0)
        {
            String num_string = name.Substring(i + 1);
            int num;
            Int32.TryParse(num_string, out num);
            return num;
        }
        return 0;
    }

    /// <summary>
    /// Nested fields first, then each material gets pri plus the number in its name. Example: pri
    /// 3000 and "floor_p12" give a render queue of 3012.
    /// </summary>
    public void SetPriority(int pri)
    {
	    if (m_fld_out != null)
	    {
            foreach (FLD_OUT out_ptr in m_fld_out)
            {
			    out_ptr.m_fld.SetPriority(pri);
		    }
	    }
	    if (m_map_objs != null)
	    {
            for (int i = 0; i < m_map_objs.Length; i++)
            {
                FLD_MAP_OBJ obj = m_map_objs[i];
			    if (obj.model != null)
			    {
				    GsModel model = obj.model;
				    for (int j = 0; j < model.m_mtl.Length; j++)
				    {
                        Material mtl = model.m_mtl[j].m_mtl;
                        int work = get_priority_num(model.m_mtl[j].name);
					    if (mtl != null)
					    {
						    mtl.renderQueue = pri + work;
					    }
				    }
			    }
		    }
	    }
    }

    /// <summary>
    /// Applies the compare function to every material of every cloned model, after doing the same
    /// in nested fields.
    /// </summary>
    public void SetDepthTest(CompareFunction func)
    {
        if (m_fld_out != null)
	    {
            foreach (FLD_OUT out_ptr in m_fld_out)
            {
			    out_ptr.m_fld.SetDepthTest(func);
		    }
	    }
	    if (m_map_objs != null)
	    {
		    for (int i = 0; i < m_map_objs.Length; i++)
		    {
                FLD_MAP_OBJ obj = m_map_objs[i];
			    if (obj.model != null)
			    {
				    GsModel model = obj.model;
				    for (int j = 0; j < model.m_mtl.Length; j++)
				    {
					    Material mtl = model.m_mtl[j].m_mtl;
					    if (mtl != null)
					    {
						    ShaderUtil.SetDepthTest(mtl, func);
					    }
				    }
			    }
		    }
	    }
    }

    /// <summary>
    /// Same walk as SetDepthTest, for the depth-write switch.
    /// </summary>
    public void SetDepthWrite(bool sw)
    {
	    if (m_fld_out != null)
	    {
            foreach (FLD_OUT out_ptr in m_fld_out)
            {
			    out_ptr.m_fld.SetDepthWrite(sw);
		    }
	    }
	    if (m_map_objs != null)
	    {
		    for (int i = 0; i < m_map_objs.Length; i++)
		    {
                FLD_MAP_OBJ obj = m_map_objs[i];
			    if (obj.model != null)
			    {
				    GsModel model = obj.model;
				    for (int j = 0; j < model.m_mtl.Length; j++)
				    {
					    Material mtl = model.m_mtl[j].m_mtl;
					    if (mtl != null)
					    {
						    ShaderUtil.SetDepthWrite(mtl, sw);
					    }
				    }
			    }
		    }
	    }
    }

    /// <summary>
    /// Matches by substring against the template's material names and returns the Material objects;
    /// used to fill the SRA material lists.
    /// </summary>
    private ArrayList get_material_list(String name)
    {
        ArrayList list = new ArrayList();
	    foreach (GsModel.GsMaterial gs_mtl in m_fld_model.m_mtl)
	    {
		    if (gs_mtl.name.IndexOf(name) >= 0)
		    {
                list.Add(gs_mtl.m_mtl);
		    }
	    }
	    return list;
    }

    private void save_org_color()
    {
    }

    /// <summary>
    /// The shader is picked by the shape flag, and "_alp" in the name picks the CA variant. Tags
    /// combine: "x_alp_add" gets the CA shader, ADD blending and no depth write.
    /// </summary>
    private void init_material(Material mtl, bool shape)
    {
	    if (shape)
	    {
		    mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.FLD_SHAPE);
	    }
	    else
	    {
		    mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.FLD_NORMAL);
	    }

	    if (mtl.name.IndexOf("_alp") != -1)
	    {
		    if (shape)
		    {
			    mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.FLD_SHAPE_CA);
		    }
		    else
		    {
			    mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.FLD_NORMAL_CA);
		    }
	    }

	    // SetDefault runs before the blend and depth calls below, so those calls are the last to
	    // set the material.
	    ShaderUtil.SetDefault(mtl);

	    // Starts from the shared static value; each blending tag turns depth writing off.
	    bool work_depth_write = m_depth_write;
	    if (mtl.name.IndexOf("_add") != -1)
	    {
		    ShaderUtil.SetBlendMode(mtl, ShaderUtil.Blend.ADD);
		    work_depth_write = false;
	    }
	    if (mtl.name.IndexOf("_sub") != -1)
	    {
		    ShaderUtil.SetBlendMode(mtl, ShaderUtil.Blend.SUB);
		    work_depth_write = false;
	    }
	    if (mtl.name.IndexOf("_alp") != -1)
	    {
		    work_depth_write = false;
	    }
	    // This material also draws regardless of depth.
	    if (mtl.name.IndexOf("funsui_sbk") != -1)
	    {
		    work_depth_write = false;
		    ShaderUtil.SetDepthTest(mtl, CompareFunction.Always);
	    }
	    ShaderUtil.SetDepthWrite(mtl, work_depth_write);
    }

    /// <summary>
    /// Every material starts as non-shape; init_seq_sub later redoes the materials of sequence
    /// objects with shape set.
    /// </summary>
    private void init_model(GsModel model)
    {
        Material mtl = null;
        for (int j = 0; j < model.m_nmtl; j++)
        {
            mtl = model.m_mtl[j].m_mtl;
		    init_material(mtl, false);
		    if (mtl.mainTexture != null)
		    {
				// Point filtering and repeat wrapping on each texture.
				mtl.mainTexture.filterMode = FilterMode.Point;
				mtl.mainTexture.wrapMode = TextureWrapMode.Repeat;
            }
		}
    }

    /// <summary>
    /// Sets the active state on obj and, by recursion, on all of its descendants.
    /// </summary>
    private void disable_game_object(Transform obj, bool sw)
    {
	    obj.gameObject.active = sw;

        foreach  (Transform chile_t in obj)
        {
            disable_game_object(chile_t, sw);
        }
    }

    /// <summary>
    /// Runs after all chunks are read. It creates each object's display model, then palette
    /// textures, SRA material lists and sequence shaders, which need those models.
    /// </summary>
    private void init_fld()
    {
	    // These defaults are set even when no model loaded.
	    m_scale = Vector3.one;
        m_color = Color.white;

	    if (m_fld_model == null)
        {
		    return;
	    }

	    Quaternion rot;
        FLD_MAP_OBJ obj;
        FLD_MDL_DATA mdl;
        GsModel.GsObj parent;
        
	    for (int i = 0; i < m_map_objs.Length; i++)
	    {
		    obj = m_map_objs[i];
		    obj.m_model_id = obj.mdl_id;
            // Example: mdl_id 7 with model name "tree" gives "007_tree".
            String model_string = String.Format("{0:000}", obj.mdl_id) + "_" + m_model_data[obj.mdl_id].name;
		    parent = m_fld_model.GetObj(0);
		    mdl = m_model_data[obj.mdl_id];
		    // parent only picks the branch below; the node shown is GetChild(obj.m_model_id).
		    if (mdl.display_size == -1)
		    {
			    parent = null;
		    }
		    else if (m_fld_model.GetChildCount() > 0)
		    {
                // With more than one object the child is looked up by name, and a hit also
                // replaces m_model_id; a miss falls back to child mdl_id.
                if (m_map_objs.Length > 1)
			    {
				    parent = m_fld_model.FindChild(model_string);
				    if (parent == null)
					    parent = m_fld_model.GetChild(obj.mdl_id);
				    else
					    obj.m_model_id = m_fld_model.FindChildID(model_string);
			    }
			    // A sequence object whose node has no children falls back to object 0 for the
			    // branch choice.
			    if ((obj.seq_obj_id != -1) && (m_fld_model.GetChildCount(parent) == 0))
			    {
			        parent = m_fld_model.GetObj(0);
			    }
		    }
		    if (parent != null)
		    {
			    rot = rotateXZY(obj.rot);
				// Each object gets its own clone with all nodes hidden except its own.
				obj.model = m_fld_model.Clone();
				obj.model.SetObjVisibleAll(false);
				obj.model.GetChild(obj.m_model_id).SetVisible(true);
				obj.gs_obj = obj.model.GetChild(obj.m_model_id);

			    // All ORG bits, so fld_set_obj_matrix writes pos, rot and scl into the node.
			    obj.dirty = FLD_OBJ_MODEL_DIRTY_ALL_ORG;
			    fld_set_obj_matrix(obj);
			    init_model(obj.model);
		    }
		    else if (mdl.display_size == -1)
		    {
			    // The nested field is loaded as a child and is placed by the next Update, since
			    // dirty is set.
			    if (m_fld_out == null)
			    {
				    m_fld_out = new List<FLD_OUT>();
			    }
                FLD_OUT out_ptr = new FLD_OUT();
				out_ptr.m_fld = new FldObject();
				m_fld_out.Add(out_ptr);
				out_ptr.m_fld.LoadEx("fld/" + mdl.name, true);
				obj.fld = out_ptr.m_fld;
				obj.dirty = FLD_OBJ_MODEL_DIRTY_ALL_ORG;
		    }
		    else
		    {
			    Debug.Log("model not found " + model_string);
		    }
	    }
        // Palette step j of pal_name loads from "pam/<pal_name>.<j>" with j in three digits, e.g.
        // "sea" step 2 gives "pam/sea.002".
        String path = "pam/";

	    if ((m_plp_data != null) && (m_pam_data != null))
	    {
		    for (int i = 0; i < m_plp_data.Length; i++)
		    {
                FLD_PLP_DATA plp = m_plp_data[i];
                FLD_PAM_DATA pam = m_pam_data[plp.pam_id];
			    for (int j = 0; j < pam.clut.Length; j++)
			    {
                    FLD_PAM clut = pam.clut[j];
				    // Textures load once per PAM step; a PAM entry used by several palettes takes
				    // the name of the first palette that reaches it.
				    if (clut.texture == null)
				    {
                        String pam_path = path + plp.pal_name + "." + String.Format("{0:000}", j);
					    clut.texture = Resources.Load(pam_path) as Texture;
					    clut.texture.filterMode = FilterMode.Point;
					    clut.texture.wrapMode = TextureWrapMode.Clamp;
				    }
			    }
		    }
	    }

	    // Material lists are looked up once here, so sra_func writes colors without searching
	    // names each frame.
	    if (m_sra_mot != null)
	    {
            FLD_MOTION mot;
		    for (int i = 0; i < m_sra_mot.Length; i++)
		    {
			    mot = m_sra_mot[i];
			    mot.mtl_list = get_material_list(mot.mtl_name);
		    }
	    }

	    // init_seq reads obj.model, so it has to run after the loop above.
	    init_seq();
	    save_org_color();
    }

    /// <summary>
    /// Frees an object tree depth-first, children by index from last to first, then its materials,
    /// its mesh and the object itself.
    /// </summary>
    private void destroy_obj(GameObject obj)
    {
        for (int i = obj.transform.childCount - 1; i >= 0; i--)
        {
            destroy_obj((obj.transform.GetChild(i) as Transform).gameObject);
        }

        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        if (meshRenderer != null && meshRenderer.material != null) 
        {
            foreach (Material mat in meshRenderer.materials)
            {
                if (mat.mainTexture != null)  // テクスチャクラスの破棄
                {
                    mat.mainTexture = null;
                }

                // マテリアルクラスの破棄
                Util.Destroy(mat);
            }
        }

        MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
        if (meshFilter != null && meshFilter.sharedMesh != null)
        {
            // メッシュクラスの破棄
            Util.Destroy(meshFilter.mesh);
        }

        // ゲームオブジェクトのクラスを破棄する
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// Frees the camera, nested fields, per-object clones and the template, then drops the tables.
    /// m_map, m_obj_tbl and m_etc keep their values until the next FMAP or FETC chunk replaces
    /// them.
    /// </summary>
    public void Term()
    {
	    if (m_camera != null)
	    {
		    UnityEngine.Object.Destroy(m_camera.gameObject);
		    m_camera = null;
	    }

	    m_pos_list = null;
	    if (m_ext_obj != null)
	    {
		    m_ext_obj = null;
	    }
	    // Nested fields are terminated recursively before the list is dropped.
	    if (m_fld_out != null)
	    {
		    for(int i = 0; i < m_fld_out.Count; i++)
		    {
			    m_fld_out[i].m_fld.Term();
		    }
		    m_fld_out = null;
	    }
	    if (m_map_objs != null)
	    {
		    for (int i = 0; i < m_map_objs.Length; i++)
		    {
                FLD_MAP_OBJ obj = m_map_objs[i];
			    if (obj.model != null)
			    {
				    obj.model.Term();
			    }
		    }
	    }
	    if (m_fld_model != null)
	    {
		    m_fld_model.Term();
		    m_fld_model = null;
	    }

	    // Clears the pause flag along with the others.
	    m_flags = 0;
	    m_map_objs = null;
	    m_model_data = null;
	    m_seq_data = null;
	    m_seq_obj = null;
	    m_emv_mot = null;
	    m_pmv_mot = null;
	    m_sra_mot = null;
	    m_pam_data = null;
	    m_plp_data = null;
	    m_canim = null;
	    m_ean = null;
    }


    /// <summary>
    /// Applies the pose for mot.cur_frame through the function picked by key_type, then advances
    /// the frame and handles repeats. Returns that function's result, or -1 when the motion does
    /// not run.
    /// </summary>
    private int fld_motion_update(FLD_MOTION mot, KEY_TYPE key_type, FLD_MAP_OBJ obj)
    {
	    int n = -1;
        FLD_KEY[] key_list = mot.key;

	    // Common motions take their keys from the object's own motion.
	    if ((mot.flag & FLD_MOTION_COMMON)!=0)
	    {
		    key_list = obj.m_motion.key;
	    }

	    // The guard reads _repeat_num, the reset value, so a motion whose live counter reached 0
	    // still applies its clamped pose.
	    if ((mot.nkey != 0) && (mot._repeat_num != 0))
	    {
		    // While the start delay runs, the first key is shown and the delay drops by the frame
		    // step.
		    if (mot.start_delay > 0)
		    {
			    switch (key_type)
			    {
                case KEY_TYPE.EMV:
				    n = emv_func(key_list[0], key_list[0], 0);
				    break;
			    case KEY_TYPE.PMV:
				    n = pmv_func(key_list[0], key_list[0], 0, obj);
				    break;
			    case KEY_TYPE.CPMV:
				    n = c_pmv_func(key_list[0], key_list[0], 0, obj);
				    break;
			    case KEY_TYPE.SEQ:
				    n = seq_func(key_list[0], key_list[0], 0, obj);
				    break;
			    case KEY_TYPE.SEQ_SRT:
				    n = seq_srt_func(key_list[0], key_list[0], 0, obj);
				    break;
			    case KEY_TYPE.SRA:
				    n = sra_func(key_list[0], key_list[0], 0, mot);
				    break;
			    default:
				    n = 0;
				    break;
			    }

			    mot.start_delay -= (short)s_seq_frame_rate_step;
		    }
		    else
		    {
                FLD_KEY ptrKey0, ptrKey1;
                float t;

			    // At the end frame both keys are the last key.
			    if (mot.cur_frame == mot.end_frame)
			    {
				    ptrKey0 = ptrKey1 = key_list[mot.nkey - 1];
			    }
			    else
			    {
				    // Lower-bound search: left ends at the first key whose frame is at least
				    // cur_frame.
				    int left = 0;
                    int right = mot.nkey;
                    int mid;
				    while (left < right)
				    {
				        mid = (left + right) >> 1;
					    if (key_list[mid].frame < mot.cur_frame)
					    {
						    left = mid + 1;
					    }
					    else
					    {
						    right = mid;
					    }
				    }
				    // An exact hit uses that key alone; a later key pairs with the one before it.
				    // Example: frames 0, 10, 30 and cur_frame 15 give keys 10 and 30 with t = (15
				    // - 10) / (30 - 10) = 0.25.
				    ptrKey0 = ptrKey1 = key_list[left];
				    if (ptrKey0.frame > mot.cur_frame)
				    {
					    ptrKey0 = key_list[left - 1];
				    }
				    else if (ptrKey0.frame < mot.cur_frame)
				    {
					    ptrKey1 = key_list[left + 1];
				    }
			    }
			    // t is 0 when both keys are the same, and an exact 0 or 1 collapses onto a single
			    // key.
			    if (ptrKey0 == ptrKey1)
			    {
				    t = 0;
			    }
			    else
			    {
				    t = (float)(mot.cur_frame - ptrKey0.frame) / (float)(ptrKey1.frame - ptrKey0.frame);
				    if (t == 1.0f)
				    {
					    t = 0;
					    ptrKey0 = ptrKey1;
				    }
				    else if (t == 0.0f)
				    {
					    ptrKey1 = ptrKey0;
				    }
			    }
			    switch (key_type)
			    {
                case KEY_TYPE.EMV:
                    n = emv_func(ptrKey0, ptrKey1, t);
				    break;
			    case KEY_TYPE.PMV:
                    n = pmv_func(ptrKey0, ptrKey1, t, obj);
				    break;
			    case KEY_TYPE.CPMV:
                    n = c_pmv_func(ptrKey0, ptrKey1, t, obj);
				    break;
			    case KEY_TYPE.SEQ:
                    n = seq_func(ptrKey0, ptrKey1, t, obj);
				    break;
			    case KEY_TYPE.SEQ_SRT:
                    n = seq_srt_func(ptrKey0, ptrKey1, t, obj);
				    break;
			    case KEY_TYPE.SRA:
                    n = sra_func(ptrKey0, ptrKey1, t, mot);
				    break;
			    default:
				    n = 0;
				    break;
			    }
			    // The pose is applied before the frame moves, so this call shows the frame held on
			    // entry.
			    if ((mot.flag & FLD_MOTION_PAUSE)==0)
			    {
				    mot.cur_frame += s_seq_frame_rate_step;
			    }
			    // Passing the end: a positive counter drops by one; at 0 the frame clamps at the
			    // end, otherwise it wraps. Example: end 60, step 2, frame 59 becomes 61 and wraps
			    // to 1.
			    if (mot.cur_frame > mot.end_frame)
			    {
				    if (mot.repeat_num > 0)
				    {
					    mot.repeat_num--;
				    }
				    if (mot.repeat_num == 0)
				    {
					    mot.cur_frame = mot.end_frame;
				    }
				    else
				    {
					    mot.cur_frame -= mot.end_frame;
				    }
				    // The repeat delay becomes the next start delay, so each pass holds the first
				    // key that long.
				    mot.start_delay = mot.repeat_delay;
			    }
		    }
	    }

	    return n;
    }

    /// <summary>
    /// Blends eye, target and up into the slot named by s_camera_idx.
    /// </summary>
    private int emv_func(FLD_KEY _key1, FLD_KEY _key2, float t)
    {
        FLD_EMV_KEY key1 = (FLD_EMV_KEY)_key1;
        FLD_EMV_KEY key2 = (FLD_EMV_KEY)_key2;

        int idx = s_camera_idx;
	    SetCameraPos(Vector3.Lerp(key1.pos, key2.pos, t), idx);
	    SetCameraCent(Vector3.Lerp(key1.tag, key2.tag, t), idx);
	    SetCameraUp(Vector3.Lerp(key1.vec, key2.vec, t), idx);
	    return 0;
    }

    private void seq_build_mesh(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
    }

    /// <summary>
    /// Blends between two shape children of the object's node and writes the result into the node's
    /// mesh set; t = 0.25 gives three parts of shape 1 and one part of shape 2.
    /// </summary>
    private int seq_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
        FLD_SEQ_KEY key1 = (FLD_SEQ_KEY)_key1;
        FLD_SEQ_KEY key2 = (FLD_SEQ_KEY)_key2;
	    GsModel model = obj.model;
	    // The blend works on the original model behind a clone, the same one Update walks to reset
	    // user_work.
	    if (model.isClone())
		    model = model.m_org_model;

        GsModel.GsObj parent = model.GetChild(obj.m_model_id);

	    // user_work marks the node as done this frame; Update clears it, so a node shared by
	    // several objects is blended once per Update.
	    if (parent.user_work != 0)
		    return 0;

	    parent.user_work = 1;

        GsModel.GsMaterial material;

        GsModel.GsMeshset mesh_set = parent.GetMeshset();
        // The shader receives the blend weight through _ShapeWeight.
        for (int i = 0; i < mesh_set.nmesh; i++)
	    {
		     material = model.GetMaterial(mesh_set.mesh[i].mtl_id);
            material.m_mtl.SetFloat("_ShapeWeight", t);
	    }

	    // shape_id indexes the node's children; their meshes must have as many vertices as the
	    // target mesh set.
	    GsModel.GsMeshset shape1 = parent.GetChild(key1.shape_id).GetMeshset();
	    GsModel.GsMeshset shape2 = parent.GetChild(key2.shape_id).GetMeshset();
	    int vertex = mesh_set.vtx.Length;

	    // init_seq_sub sets FLD_OBJ_FLAG_SEQ_VTX on sequence objects, so vertex positions are
	    // blended here.
	    if ((obj.flag & FLD_OBJ_FLAG_SEQ_VTX) != 0)
        {
		    for (int i = 0; i < vertex; i++)
		    {
                mesh_set.vtx[i] = Vector3.Lerp(shape1.vtx[i], shape2.vtx[i], t);
		    }
	    }
	    if ((obj.flag & FLD_OBJ_FLAG_SEQ_COLOR) != 0)
	    {
		    for (int i = 0; i < vertex; i++)
		    {
			    mesh_set.color[i] = Color32.Lerp(shape1.color[i], shape2.color[i], t);
		    }
	    }
	    // uv comes from shape 1 and uv2 from shape 2, for the shader to mix with _ShapeWeight.
	    mesh_set.uv = shape1.uv;
	    mesh_set.uv2 = shape2.uv;

	    return 0;
    }

    /// <summary>
    /// Blends the shape and then applies a transform offset in the same way as pmv_func.
    /// </summary>
    private int seq_srt_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
        FLD_SEQ_KEY_SRT key1 = (FLD_SEQ_KEY_SRT)_key1;
        FLD_SEQ_KEY_SRT key2 = (FLD_SEQ_KEY_SRT)_key2;
	    seq_func(key1, key2, t, obj);

	    // The record's pos, rot and scl stay as the base values; the offsets go only into the
	    // node.
	    obj.gs_obj.SetPos(obj.pos + Vector3.Lerp(key1.pos, key2.pos, t));
	    obj.gs_obj.SetScl(Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t)));
	    obj.gs_obj.SetRot(rotateXZY(obj.rot + Vector3.Lerp(key1.rot, key2.rot, t)));
	    obj.dirty = 0;
	    return 0;
    }

    /// <summary>
    /// Blends the diffuse color, scales it by m_color and writes it to each listed material.
    /// Example: diffuse (1, 0.5, 0.5, 1) times m_color (0.5, 0.5, 0.5, 1) gives (0.5, 0.25, 0.25,
    /// 1).
    /// </summary>
    private int sra_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MOTION mot)
    {
	    FLD_SRA_KEY key1 = (FLD_SRA_KEY)_key1;
	    FLD_SRA_KEY key2 = (FLD_SRA_KEY)_key2;
	    Color color = Color.Lerp(key1.diffuse, key2.diffuse, t);

        // m_color comes from SetMaterialColor, so tinting reaches SRA materials through this step.
        color *= m_color;
	    for (int i = 0; i < mot.mtl_list.Count; i++)
	    {
		    Material m = (Material)mot.mtl_list[i];
            m.SetColor( "_OrgColor", color);
            m.color = color;
	    }
	    return 0;
    }

    /// <summary>
    /// Position and rotation are base plus blended offset and scale is base times blended scale.
    /// Example: base (10, 0, 0) plus offset (0, 5, 0) gives (10, 5, 0); scale (2, 2, 2) times (1,
    /// 0.5, 1) gives (2, 1, 2).
    /// </summary>
    private int pmv_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
	    FLD_PMV_KEY key1 = (FLD_PMV_KEY)_key1;
	    FLD_PMV_KEY key2 = (FLD_PMV_KEY)_key2;

	    if (obj.model != null)
	    {
		    obj.gs_obj.SetPos(obj.pos + Vector3.Lerp(key1.pos, key2.pos, t));
            obj.gs_obj.SetScl(Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t)));
            obj.gs_obj.SetRot(rotateXZY(obj.rot + Vector3.Lerp(key1.rot, key2.rot, t)));
	    }
	    if (obj.fld != null)
	    {
            // A nested field receives raw Euler degrees in m_rot and turns them into a rotation
            // itself during Update and drawing.
            obj.fld.m_position = obj.pos + Vector3.Lerp(key1.pos, key2.pos, t);
		    obj.fld.m_scale = Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t));
            obj.fld.m_rot = obj.rot + Vector3.Lerp(key1.rot, key2.rot, t);
	    }
	    // Clearing dirty stops Update from writing the base transform over the pose just set.
	    obj.dirty = 0;
	    return 0;
    }

    /// <summary>
    /// Same as pmv_func except the key position passes through the object's base transform, so
    /// offsets follow its rotation and scale.
    /// </summary>
    private int c_pmv_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
	    FLD_PMV_KEY key1 = (FLD_PMV_KEY)_key1;
	    FLD_PMV_KEY key2 = (FLD_PMV_KEY)_key2;

        // Example: base pos (10, 0, 0), no rotation, scale (2, 2, 2) and key pos (1, 0, 0) give
        // (12, 0, 0).
        Matrix4x4 mtx = Matrix4x4.TRS(obj.pos, rotateXZY(obj.rot), obj.scl);
        obj.gs_obj.SetPos(mtx.MultiplyPoint(Vector3.Lerp(key1.pos, key2.pos, t)));
        obj.gs_obj.SetScl(Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t)));
        obj.gs_obj.SetRot(rotateXZY(obj.rot + Vector3.Lerp(key1.rot, key2.rot, t)));
	    obj.dirty = 0;
	    return 0;
    }

    /// <summary>
    /// Steps the PMV motion of one slot, skipping hidden slots, FLD_OBJ_FLAG_SKIP objects and
    /// objects without a motion.
    /// </summary>
    private void update_pmv_one(int no)
    {
        FLD_MAP_OBJ obj = m_map_objs[no];
        FLD_MOTION mot;

	    if (m_obj_tbl[no] == -1)
	    {
		    return;
	    }
	    if (btst(obj.flag, FLD_OBJ_FLAG_SKIP))
	    {
		    return;
	    }
	    if (obj.pmv_id < 0)
	    {
		    return;
	    }

	    // A common motion is swapped for the object's own copy before it is played.
	    mot = m_pmv_mot[obj.pmv_id];
	    if (btst(mot.flag, FLD_MOTION_COMMON))
	    {
		    mot = obj.m_motion;
	    }
	    // A paused object gets the pose at the current frame without advancing; the flag is
	    // cleared afterwards so other objects sharing the motion keep moving.
	    if (btst(obj.flag, FLD_OBJ_FLAG_PAUSE))
	    {
		    bset(ref mot.flag, FLD_MOTION_PAUSE);
		    if (btst(mot.flag, FLD_MOTION_COMMON))
		    {
			    fld_motion_update(mot, KEY_TYPE.CPMV, obj);
		    }
		    else
		    {
			    fld_motion_update(mot, KEY_TYPE.PMV, obj);
		    }
		    bclr(ref mot.flag, FLD_MOTION_PAUSE);
	    }
	    else if (btst(mot.flag, FLD_MOTION_COMMON))
	    {
		    fld_motion_update(mot, KEY_TYPE.CPMV, obj);
	    }
	    else
	    {
		    fld_motion_update(mot, KEY_TYPE.PMV, obj);
	    }
    }

    /// <summary>
    /// Per-slot camera eye, target and up; slot 1 mirrors slot 0 when both use the same number.
    /// </summary>
    private Vector3[] m_x32_camera_pos = new Vector3[2];
	private Vector3[] m_x32_camera_tag = new Vector3[2];
	private Vector3[] m_x32_camera_vec = new Vector3[2];

    /// <summary>
    /// Plays the camera motion of one slot, then places the Unity camera from slot 0.
    /// </summary>
    private void update_emv(int idx)
    {
	    FLD_MOTION mot;
	    int no = m_camera_no[idx];

	    if ((m_emv_mot == null) || (no == 0))
	    {
		    return;
	    }
	    if (no > m_emv_mot.Length)
	    {
		    return;
	    }

	    // Camera numbers start at 1, hence the - 1.
	    mot = m_emv_mot[no - 1];
	    s_camera_idx = idx;
	    fld_motion_update(mot, KEY_TYPE.EMV, null);

	    //	カメラを視野範囲
	    if (m_camera != null)
	    {
		    float scale = 1.0f; //カメラの比率
		    // The viewport narrows and centers when the screen is wide for its height. Example:
		    // 2400 x 1080 gives l = 1080 * 960 / 540 / 2400 = 0.8, so the rect starts at 0.1 with
		    // width 0.8; 1920 x 1080 gives 1.0 and a full rect.
		    float l = Screen.height * 960f / 540f / Screen.width;
		    if(l < 1.0f)
		    {
			    scale = l;
		    }
		    m_camera.rect = new Rect((1.0f - scale) * 0.5f, 0f, scale, 1.0f);
            // Map axes become Unity axes as (x, z, -y); eye (1, 2, 3) lands at (1, 3, -2).
            m_camera.gameObject.transform.position = new Vector3(m_x32_camera_pos[0].x, m_x32_camera_pos[0].z, -m_x32_camera_pos[0].y);
            // The target gets the same axis change, while the up vector is passed as stored.
            m_camera.gameObject.transform.LookAt(new Vector3(m_x32_camera_tag[0].x, m_x32_camera_tag[0].z, -m_x32_camera_tag[0].y), new Vector3(m_x32_camera_vec[0].x, m_x32_camera_vec[0].y, m_x32_camera_vec[0].z));
        }
    }

    /// <summary>
    /// Runs the PMV step for every slot in table order.
    /// </summary>
    private void update_pmv()
    {
	    if (m_pmv_mot == null)
	    {
		    return;
	    }

	    for (int no = 0; no < m_map.mobj; no++)
	    {
		    update_pmv_one(no);
	    }

    }

    /// <summary>
    /// Gives a sequence object shape shaders and the vertex-blend flag. Slots hidden at load time
    /// are skipped and keep their normal shaders.
    /// </summary>
    private void init_seq_sub(int idx)
    {
        FLD_MAP_OBJ obj = m_map_objs[idx];

        if (obj.seq_obj_id < 0)
        {
            return;
        }

        FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
        if (seq_obj.seq_id < 0)
        {
            return;
        }

        if (m_obj_tbl[idx] == -1)
        {
            return;
        }

        for (int i = 0; i < obj.model.m_nmtl; i++)
        {
            init_material(obj.model.m_mtl[i].m_mtl, true);
        }
        // This flag makes seq_func blend vertex positions.
        obj.flag |= FLD_OBJ_FLAG_SEQ_VTX;
    }

    /// <summary>
    /// Called once from init_fld after the clones exist.
    /// </summary>
    private void init_seq()
    {
        if (m_seq_obj == null)
        {
            return;
        }

        for (int i = 0; i < m_map.mobj; i++)
        {
            init_seq_sub(i);
        }
    }

    /// <summary>
    /// Loads the object's saved state into the shared group motion, adjusts the last key for
    /// looping, plays one step, stores the state back and restores nkey.
    /// </summary>
    private void update_seq_one(int idx)
    {
        FLD_MAP_OBJ obj = m_map_objs[idx];
	    if (obj.seq_obj_id < 0)
	    {
		    return;
	    }
	    FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
	    if (seq_obj.seq_id < 0)
	    {
		    return;
	    }
	    if (m_obj_tbl[idx] == -1)
	    {
		    return;
	    }

        // The group motion is shared, so every playback field is overwritten from this object
        // before the step.
        FLD_MOTION mot = ((FLD_SEQ_DATA)m_seq_data[seq_obj.seq_id]).grp[seq_obj.grp_id];
	    mot.start_delay = seq_obj.start_delay;
	    mot.repeat_delay = seq_obj.repeat_delay;
	    mot.repeat_num = seq_obj.repeat_num;
	    mot.cur_frame = seq_obj.cur_frame;
	    // _repeat_num is copied too, because fld_motion_update will not run with it at 0.
	    mot._repeat_num = seq_obj._repeat_num;

	    int nkey = mot.nkey;

        // 噴火口から立ち上る煙のロール出力用
        if (obj.model.m_fname.IndexOf("eruption") != -1) {
            // The test uses the frame saved from the last Update; with step 2 from frame 0 both
            // even frames are reached once per pass.
            if (mot.cur_frame == 8 || mot.cur_frame == 130) {
                SoundManager.PlaySE(Sound.getSeName((int)Sound.Se_Id.VOLCANO, (int)Sound.Id_volcano.VOLUME));
            }
        }

        // A looping motion copies into its last key either the first key (FLD_OBJ_FLAG_LOOP) or
        // the key before last, so the last segment blends back to the start or holds.
        if (btst(mot.flag, FLD_MOTION_LOOP))
        {
		    if (btst(mot.flag, FLD_MOTION_EX_SEQ))
		    {
                // The last key takes the source key's shape and transform; its own frame is kept.
                FLD_SEQ_KEY_SRT last_key = (FLD_SEQ_KEY_SRT)mot.key[mot.nkey - 1];
                FLD_SEQ_KEY_SRT src_key;
			    if (btst(obj.flag, FLD_OBJ_FLAG_LOOP))
				    src_key = (FLD_SEQ_KEY_SRT)mot.key[0];
			    else
				    src_key = (FLD_SEQ_KEY_SRT)mot.key[mot.nkey - 2];
			    last_key.shape_id = src_key.shape_id;
			    last_key.pos = src_key.pos;
			    last_key.rot = src_key.rot;
			    last_key.scl = src_key.scl;
		    }
		    else
		    {
			    // Plain sequence keys carry only a shape id, so only that is copied.
			    int shape_id;
                if (btst(obj.flag, FLD_OBJ_FLAG_LOOP)) {
				    shape_id = ((FLD_SEQ_KEY)(object)mot.key[0]).shape_id;
                }
                else {
                    shape_id = ((FLD_SEQ_KEY)(object)mot.key[mot.nkey - 2]).shape_id;
                }
               
                ((FLD_SEQ_KEY)(object)mot.key[mot.nkey - 1]).shape_id = shape_id;
		    }
	    }
	    else
	    {
		    // A non-looping motion plays with one key fewer; with nkey 5 the search covers keys 0
		    // to 3. nkey is restored after the step.
		    mot.nkey--;
	    }

        KEY_TYPE seq_type;
        // The key layout decides the function: transform keys go to seq_srt_func.
        if (btst(mot.flag, FLD_MOTION_EX_SEQ)) {
            seq_type = KEY_TYPE.SEQ_SRT;
        }
        else {
            seq_type = KEY_TYPE.SEQ;
        }

        // A paused object is posed without advancing, as in update_pmv_one.
        if (btst(obj.flag, FLD_OBJ_FLAG_PAUSE))
	    {
		    bset(ref mot.flag, FLD_MOTION_PAUSE);
		    fld_motion_update(mot, seq_type, obj);
		    bclr(ref mot.flag, FLD_MOTION_PAUSE);
	    }
	    else
	    {
		    fld_motion_update(mot, seq_type, obj);
	    }
	    // The shared motion's new state is saved back so the next object starts from its own
	    // values.
	    seq_obj.start_delay = mot.start_delay;
	    seq_obj.repeat_delay = mot.repeat_delay;
	    seq_obj.repeat_num = mot.repeat_num;
	    seq_obj.cur_frame = (short)mot.cur_frame;
	    seq_obj._repeat_num = (short)mot._repeat_num;
	    mot.nkey = (short)nkey;
    }

    private void update_seq()
    {
        if (m_seq_obj == null)
        {
            return;
        }

        for (int i = 0; i < m_map.mobj; i++)
        {
            update_seq_one(i);
        }
    }

    private void set_palette_data(FLD_PLP_DATA plp_data, FLD_PAM_DATA pam_data, int key)
    {
    }

    /// <summary>
    /// Applies each palette's current key, then advances every PAM cursor by the frame step and
    /// flags the palettes to be sent.
    /// </summary>
    private void update_plp()
    {
	    if ((m_plp_data == null) || (m_pam_data == null))
	    {
		    return;
	    }
	    for (int i = 0; i < m_plp_data.Length; i++)
	    {
		    FLD_PLP_DATA plp_data = m_plp_data[i];
		    FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];
		    int key = pam_data._cur_key;
		    // Palettes tied to another event show key 0; palettes of the current event are skipped
		    // here and applied in the second pass.
		    if (plp_data.event_id > 0)
		    {
			    if (plp_data.event_id == m_event_anim_id)
			    {
				    continue;
			    }
			    else
			    {
				    key = 0;
			    }
		    }
		    set_palette_data(plp_data, pam_data, key);
	    }
        
	    // Second pass: palettes of the running event apply their own current key.
	    if (m_event_anim_id > 0)
	    {
		    for (int i = 0; i < m_plp_data.Length; i++)
		    {
			    FLD_PLP_DATA plp_data = m_plp_data[i];
			    if (plp_data.event_id == m_event_anim_id)
			    {
				    FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];
				    set_palette_data(plp_data, pam_data, pam_data._cur_key);
			    }
		    }
	    }

	    // At most one key is advanced per call. Example: step frame 6, frame step 2 and _cur_frame
	    // 5 give 7, so the cursor goes to 1 and the next key.
	    for (int i = 0; i < m_pam_data.Length; i++)
	    {
            FLD_PAM_DATA work = m_pam_data[i];
            short frame = work.clut[work._cur_key].frame;
            work._cur_frame += (short)s_seq_frame_rate_step;
            if (work._cur_frame >= frame)
            {
                work._cur_frame -= frame;
                work._cur_key++;
                if (work._cur_key >= work.nclut)
                {
                    work._cur_key = 0;
                }
            }
        }

	    bset(ref m_flags, FLG_FLD_NEED_PALETTE_SEND);
    }

    /// <summary>
    /// SRA motions with obj_id 0 or below always run; the others run only while their event is
    /// active.
    /// </summary>
    private void update_sra()
    {
        if (m_sra_mot == null)
        {
            return;
        }

        for (int i = 0; i < m_sra_mot.Length; i++)
        {
            FLD_MOTION mot = m_sra_mot[i];
            if ((mot.obj_id <= 0) || (mot.obj_id == m_event_anim_id))
            {
                fld_motion_update(mot, KEY_TYPE.SRA, null);
            }
        }
    }

    private void update_material_color()
    {
    }


	/// <summary>
	/// Showing clears FLD_OBJ_FLAG_HIDE and hiding sets it.
	/// </summary>
	private void obj_visible(FLD_MAP_OBJ obj, bool sw)
	{
		if (sw)
		{
			obj.flag = obj.flag & (~FLD_OBJ_FLAG_HIDE);
		}
		else
		{
			obj.flag |= FLD_OBJ_FLAG_HIDE;
		}
	}

    /// <summary>
    /// Once per frame after loading: returns early without a main camera, while paused or without a
    /// model; otherwise runs the camera, the motions, then places each model.
    /// </summary>
    public void Update()
    {
        Camera cam = Camera.main;

        if (cam == null || btst(m_flags, FLG_FLD_PAUSE))
        {
		    return;
	    }
	    if (m_fld_model == null)
	    {
		    return;
	    }

	    // Clears the done marks on every original node, so seq_func blends each shared node once
	    // this frame.
	    for (int i = 0; i < m_map_objs.Length; i++)
	    {
            FLD_MAP_OBJ obj = m_map_objs[i];
		    if ((obj.model != null) && (obj.model.isClone()))
		    {
                GsModel model = obj.model.m_org_model;
			    for (int j = 0; j < model.m_nobj; j++)
			    {
				    model.m_obj[j].user_work = 0;
			    }
		    }
	    }

        // フレームレートによって処理の進むフレーム数が変わる
        //およそ60fpsで１フレーム進ませるのがこれまでの進め方
	    s_seq_frame_rate_step = m_frame_rate_speed;

	    update_emv(0);
	    // Slot 1 runs its own motion only when it differs from slot 0; otherwise it copies slot
	    // 0's result.
	    if (m_camera_no[0] != m_camera_no[1])
	    {
		    update_emv(1);
	    }
	    else
	    {
		    m_x32_camera_pos[1] = m_x32_camera_pos[0];
		    m_x32_camera_tag[1] = m_x32_camera_tag[0];
		    m_x32_camera_vec[1] = m_x32_camera_vec[0];
	    }
	    update_material_color();
        
	    // Motions run before placement; they clear dirty on the nodes they pose, so the push below
	    // applies only to objects no motion touched.
	    update_pmv();
	    update_seq();
	    update_plp();
	    update_sra();

	    for (int i = 0; i < m_map_objs.Length; i++)
	    {
            FLD_MAP_OBJ obj = m_map_objs[i];
            
		    // Visibility follows the table first; FLD_OBJ_FLAG_ONOFF then forces the object
		    // hidden.
		    obj_visible(obj, (m_obj_tbl[i] != -1));

		    if ((obj.flag & FLD_OBJ_FLAG_ONOFF) != 0)
		    {
                obj_visible(obj, false);
		    }
		    if (obj.model != null)
		    {
			    // The model root takes the field transform; the object's own node was set by its
			    // motion or by the dirty push.
			    Vector3 pos = m_position;
			    pos.x += m_disp_offset_x;
			    pos.y += m_disp_offset_y;
			    obj.model.SetPos(pos);
                obj.model.SetRot(rotateXZY(m_rot));
			    obj.model.SetScl(m_scale);
			    if (obj.dirty != 0)
			    {
				    fld_set_obj_matrix(obj);
			    }
		    }
		    if (obj.fld != null)
		    {
                // A nested field takes the base transform only when dirty, so a PMV pose written
                // this frame is kept.
                if (obj.dirty != 0)
			    {
                    obj.fld.m_position = obj.pos;
                    obj.fld.m_rot = obj.rot;
				    obj.fld.m_scale = obj.scl;
			    }
			    obj.fld.Update();
		    }
	    }

    }

    /// <summary>
    /// Reads n motions: first a table of n offsets, then each record by seeking to its offset.
    /// Records have the same header for all types and a key layout picked by key_type.
    /// </summary>
    private FLD_MOTION[] ReadMotion(ChunkFile file, int n, KEY_TYPE key_type)
    {
        FLD_MOTION[] motion = new FLD_MOTION[n];
        int[] offset = new int[n];
	    for (int j = 0; j < n; j++)
	    {
		    offset[j] = file.ReadInt32();
            motion[j] = new FLD_MOTION();
	    }
	    for (int j = 0; j < n; j++)
	    {
            file.fseek(offset[j]);
            FLD_MOTION ptr = motion[j];
		    // SRA records start with the material name, followed by 32 bytes that are skipped.
		    if (key_type == KEY_TYPE.SRA)
		    {
			    ptr.mtl_name = file.getString(-1);
			    file.skip(32);
		    }
		    // Header: six 16-bit fields, then five 32-bit fields.
		    ptr.flag = file.ReadInt16();
		    ptr.nkey = file.ReadInt16();
		    ptr.repeat_num = file.ReadInt16();
		    ptr.start_delay = file.ReadInt16();
		    ptr.repeat_delay = file.ReadInt16();
		    ptr.key_size = file.ReadInt16();
		    ptr.cur_frame = file.ReadInt32();
		    ptr.end_frame = file.ReadInt32();
		    ptr.obj_id = file.ReadInt32();
		    ptr._start_delay = file.ReadInt32();
		    ptr._repeat_num = file.ReadInt32();
            ptr.key = new FLD_KEY[ptr.nkey];
		    switch (key_type)
		    {
		    case KEY_TYPE.EMV:
			    for (int k = 0; k < ptr.key.Length; k++)
			    {
                    FLD_EMV_KEY key = new FLD_EMV_KEY();
				    key.frame = file.ReadInt32();
				    key.pos = file.readPosition();
				    key.tag = file.readPosition();
				    key.vec = file.readPosition();
				    ptr.key[k] = key;
			    }
			    break;
		    case KEY_TYPE.PMV:
			    for (int k = 0; k < ptr.key.Length; k++)
			    {
                    FLD_PMV_KEY key = new FLD_PMV_KEY();
				    key.frame = file.ReadInt32();
				    key.pos = file.readPosition();
				    key.rot = file.readRotation();
				    key.scl = file.readVector3();
				    ptr.key[k] = key;
			    }
			    break;
		    case KEY_TYPE.SEQ:
			    // A sequence motion picks its key layout from its own FLD_MOTION_EX_SEQ flag.
			    if (btst(ptr.flag, FLD_MOTION_EX_SEQ))
			    {
				    for (int k = 0; k < ptr.key.Length; k++)
				    {
                        FLD_SEQ_KEY_SRT key = new FLD_SEQ_KEY_SRT();
					    key.frame = file.ReadInt32();
					    key.shape_id = file.ReadInt32();
					    key.pos = file.readPosition();
					    key.rot = file.readRotation();
					    key.scl = file.readVector3();
					    ptr.key[k] = key;
				    }
			    }
			    else
			    {
				    for (int k = 0; k < ptr.key.Length; k++)
				    {
                        FLD_SEQ_KEY key = new FLD_SEQ_KEY();
					    key.frame = file.ReadInt32();
					    key.shape_id = file.ReadInt32();
					    ptr.key[k] = key;
				    }
			    }
			    break;
		    case KEY_TYPE.SRA:
			    for (int k = 0; k < ptr.key.Length; k++)
			    {
                    FLD_SRA_KEY key = new FLD_SRA_KEY();
				    key.frame = file.ReadInt32();
				    key.amb = file.readColorf();
				    key.diffuse = file.readColorf();
				    key.spec = file.readColorf();
				    key.emissive = file.readColorf();
				    ptr.key[k] = key;
			    }
			    break;
		    }
	    }

        return motion;
    }

    public void SetBilinearFilter(bool sw)
    {
    }

    public bool Load(String fname)
    {
	    return LoadEx(fname, false);
    }

    /// <summary>
    /// Reads "&lt;fname&gt;.geo" and "&lt;fname&gt;.map" and sets up the field. Returns false when
    /// the map file is missing; the model is already created at that point.
    /// </summary>
    public bool LoadEx(String fname, bool is_child)
    {
	    // Term first, so loading into a used object drops the previous map.
	    Term();
	    m_data_path = fname;
	    m_is_child = is_child;

        m_fld_model = GsModel.CreateModel(fname + ".geo");

	    // A "fire" path locks the material color against tinting.
	    if (fname.IndexOf("fire") != -1)
	    {
		    m_no_change_color = true;
	    }

	    byte[] bytes = Util.falloc(fname + ".map");
        if (bytes == null)
        {
            Debug.LogError(fname + "not found");
            return false;
        }

        Stream stream = new MemoryStream(bytes);
        ChunkFile file = new ChunkFile(stream);

        // Each chunk is read by ID; known IDs without data are passed over and unknown IDs are
        // logged.
        while (file.nextChunk())
        {
            switch (file.getIDString())
            {
            case "FHDR":
                break;

            // Object records, then 4 bytes per object skipped, then the 16-bit slot table.
            case "FMAP":
                m_map = new FLD_MAP();
                m_map.nobj = file.ReadInt32();
                m_map.mobj = file.ReadInt32();
                m_map.flag = file.ReadInt32();
                file.skip(8);
                // Eight bytes before the merge flag are skipped.
                m_map.merge_flg = file.ReadInt32() != 0;
                m_map_objs = new FLD_MAP_OBJ[m_map.mobj];
                for (int i = 0; i < m_map.mobj; i++)
                {
                    FLD_MAP_OBJ obj = new FLD_MAP_OBJ();
                    m_map_objs[i] = obj;
                    obj.pos = file.readPosition();
                    obj.id = file.ReadInt32();
                    obj.rot = file.readRotation();
                    obj.mdl_id = file.ReadInt16();
                    obj.common_id = file.ReadInt16();
                    obj.scl = file.readVector3();
                    obj.uid = file.ReadInt32();
                    obj.flag = file.ReadInt32();
                    obj.priority = file.ReadInt32();
                    file.skip(4);	// dummy
                    file.skip(4);	// dummy
                    obj.seq_obj_id = file.ReadInt16();
                    obj.pmv_id = file.ReadInt16();
                    obj.org_mdl_id = file.ReadInt16();
                    obj.org_seq_id = file.ReadInt16();
                    obj.org_pmv_id = file.ReadInt16();
                    obj.canim_id = file.ReadInt16();
                    obj.canim_no = file.ReadInt16();
                    obj.btest = file.ReadInt16();
                }
                file.skip(4 * m_map.mobj);
                m_obj_tbl = new short[m_map.mobj];
                for (int i = 0; i < m_obj_tbl.Length; i++)
                {
                    m_obj_tbl[i] = file.ReadInt16();
                }
                // Both names refer to one array.
                m_map.tbl = m_obj_tbl;
                m_map.obj = m_map_objs;
                break;

            // Per model: 12 bytes skipped, flag, 4 skipped, common id, a length-prefixed name, 4
            // skipped, display size, two shape ids and a float time.
            case "FMDL":
                m_model_num = file.ReadInt32();
                file.skip(4);	// dummy
                m_model_data = new FLD_MDL_DATA[m_model_num];
                for (int i = 0; i < m_model_num; i++)
                {
                    FLD_MDL_DATA ptr;
                    m_model_data[i] = ptr = new FLD_MDL_DATA();
                    file.skip(12);	// dummy
                    ptr.flag = file.ReadInt32();
                    file.skip(4);	// dummy
                    ptr.common_id = file.ReadInt32();
                    int len;
                    len = file.ReadInt32();
                    ptr.name = file.getString(len);
                    file.skip(4);
                    ptr.display_size = file.ReadInt32();
                    ptr.shape_id1 = file.ReadInt32();
                    ptr.shape_id2 = file.ReadInt32();
                    ptr.time = file.ReadSingle();
                }
                break;

            // The view values are read with readFX32 into floats.
            case "FETC":
                m_etc = new FLD_MAP_ETC();
                m_etc.bg_color = file.readColor();
                m_etc.fov = file.readFX32();
                m_etc.height = file.readFX32();
                m_etc.dist = file.readFX32();
                m_etc.limit_r = file.readFX32();
                m_etc.limit_l = file.readFX32();
                m_etc.limit_u = file.readFX32();
                m_etc.limit_d = file.readFX32();
                break;

            case "FLGT":
                break;

            case "FFOG":
                break;

            case "FSEQ":
                {
                    int num = file.ReadInt32();
                    m_seq_obj = new FLD_SEQ_OBJ[num];
                    for (int i = 0; i < num; i++)
                    {
                        FLD_SEQ_OBJ ptr;
                        m_seq_obj[i] = ptr = new FLD_SEQ_OBJ();
                        ptr.obj_id = file.ReadInt16();
                        ptr.seq_id = file.ReadInt16();
                        ptr.grp_id = file.ReadInt16();
                        ptr.start_delay = file.ReadInt16();
                        ptr.repeat_delay = file.ReadInt16();
                        ptr.repeat_num = file.ReadInt16();
                        ptr._start_delay = file.ReadInt16();
                        ptr._repeat_num = file.ReadInt16();
                        ptr.cur_frame = file.ReadInt16();
                        file.skip(2);
                    }
                }
                break;

            // Each FSQD chunk appends one entry, so chunk order defines seq_id.
            case "FSQD":
                if (m_seq_data == null)
                {
                    m_seq_data = new ArrayList();
                }
                FLD_SEQ_DATA data = new FLD_SEQ_DATA();
                {
                    data.ngrp = file.ReadInt32();

                    data.grp = ReadMotion(file, data.ngrp, KEY_TYPE.SEQ);
                    m_seq_data.Add(data);
                }
                break;

            case "FPMV":
                {
                    int num = file.ReadInt32();

                    m_pmv_mot = ReadMotion(file, num, KEY_TYPE.PMV);
                }
                break;

            case "FEMV":
                {
                    int num = file.ReadInt32();

                    m_emv_mot = ReadMotion(file, num, KEY_TYPE.EMV);
                }
                break;

            // Offsets first, then records; the palette bytes are skipped since the textures are
            // loaded from resources in init_fld.
            case "FPAM":
                {
                    int n = file.ReadInt32();
                    int[] offset = new int[n];
                    m_pam_data = new FLD_PAM_DATA[n];
                    for (int j = 0; j < n; j++)
                    {
                        offset[j] = file.ReadInt32();
                        m_pam_data[j] = new FLD_PAM_DATA();
                    }
                    for (int j = 0; j < n; j++)
                    {
                        file.fseek(offset[j]);
                       FLD_PAM_DATA ptr = m_pam_data[j];
                        ptr._cur_frame = file.ReadInt16();
                        ptr._cur_key = file.ReadInt16();
                        ptr.nclut = file.ReadInt16();
                        ptr.flag = file.ReadInt16();
                        ptr.clut = new FLD_PAM[ptr.nclut];
                        for (int k = 0; k < ptr.nclut; k++)
                        {
                            ptr.clut[k] = new FLD_PAM();
                            ptr.clut[k].frame = file.ReadInt16();
                            if ((ptr.flag & FLG_PAM_256) != 0)
                            {
                                file.skip(512);
                            }
                            else
                            {
                                file.skip(32);
                            }
                        }
                    }
                }
                break;

            case "FPLP":
                {
                    int num = file.ReadInt32();
                    m_plp_data = new FLD_PLP_DATA[num];
                    for (int i = 0; i < num; i++)
                    {
                        FLD_PLP_DATA ptr;
                        m_plp_data[i] = ptr = new FLD_PLP_DATA();
                        ptr.pal_name = file.getString(-1);
                        file.skip(16);
                        // pam_id and event_id are single bytes, so they range 0 to 255.
                        ptr.pam_id = file.ReadByte();
                        ptr.event_id = file.ReadByte();
                        ptr.obj_id = file.ReadInt16();
                        file.skip(4);
                    }
                }
                break;

            case "FPTX":
                break;

            case "FCRT":
                break;

            case "FCRS":
                break;

            case "FTEX":
                break;

            case "FTTL":
                break;

            // A count, 4 skipped bytes, then start/end pairs of 16-bit values.
            case "FEAN":
                {
                    int num = file.ReadInt32();
                    file.skip(4);
                    m_ean = new FLD_EVENT_ANIM_DATA[num];
                    for (int i = 0; i < num; i++)
                    {
                        m_ean[i].start = file.ReadInt16();
                        m_ean[i].end = file.ReadInt16();
                    }
                }
                break;

            case "FATB":
                {
                }
                break;

            case "FNAM":
                break;

            // Two passes: all table counts first, then all entries; the entry arrays are created
            // again in the second pass.
            case "FCAN":
                {
                    int num = file.ReadInt32();
                    m_canim = new FLD_COMMON_ANIM_TBL[num];
                    for (int i = 0; i < num; i++)
                    {
                        FLD_COMMON_ANIM_TBL ptr;
                        m_canim[i] = ptr = new FLD_COMMON_ANIM_TBL();
                        ptr.ndata = file.ReadInt32();
                        file.skip(4);
                        ptr.data = new FLD_COMMON_ANIM_DATA[ptr.ndata];
                    }
                    for (int i = 0; i < num; i++)
                    {
                        FLD_COMMON_ANIM_TBL commonPtr = m_canim[i];
                        commonPtr.data = new FLD_COMMON_ANIM_DATA[commonPtr.ndata];
                        for (int j = 0; j < commonPtr.ndata; j++)
                        {
                            FLD_COMMON_ANIM_DATA ptr;
                            commonPtr.data[j] = ptr = new FLD_COMMON_ANIM_DATA();
                            ptr.mdl_id = file.ReadInt16();
                            ptr.seq_obj_id = file.ReadInt16();
                            ptr.pmv_id = file.ReadInt16();
                            ptr.pad = file.ReadInt16();
                        }
                    }
                }
                break;

            case "FSRA":
                {
                    int num = file.ReadInt32();
                    m_sra_mot = ReadMotion(file, num, KEY_TYPE.SRA);
                }
                break;

            default:
                Debug.LogError("ChunkError:" + file.getIDString());
                break;
            }
        }

	    // Builds the display models once every chunk has been read.
	    init_fld();
	    return true;
    }

    /// <summary>
    /// Out-of-range slots are ignored; SetEventAnimation(0) with merge_flg and nobj 0 passes -1,
    /// which lands here.
    /// </summary>
    private void ChangeMapTable(short tbl_id, short obj_id)
    {
	    if ((tbl_id < 0) || (tbl_id >= m_map_objs.Length))
	    {
		    return;
	    }
	    m_obj_tbl[tbl_id] = obj_id;
    }

	/// <summary>
	/// For each of position, scale and rotation, FX32 pulls the value from the node into the
	/// record, otherwise ORG pushes the record into the node.
	/// </summary>
	private void fld_set_obj_matrix(FLD_MAP_OBJ obj)
	{
        GsModel.GsObj parent = obj.model.GetChild(obj.m_model_id);
	
	    if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_POS_FX32) != 0)
	    {
		    obj.pos = parent.GetPos();
	    }
	    else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_POS_ORG) != 0)
	    {
		    parent.SetPos(obj.pos);
	    }

	    if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_SCL_FX32) != 0)
	    {
            obj.scl = parent.GetScl();
	    }
	    else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_SCL_ORG) != 0)
	    {
            parent.SetScl(obj.scl);
	    }
	    if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_ROT_FX32) != 0)
	    {
		    // The pulled rotation is the node's Unity Euler angles.
		    obj.rot = parent.GetRot().eulerAngles;
	    }
	    else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_ROT_ORG) != 0)
	    {
            parent.SetRot(rotateXZY(obj.rot));
	    }
	    obj.dirty = 0;
    }


	/// <summary>
	/// Stores the tint for sra_func. Without SRA motions it is also pushed straight to nested
	/// fields and models. A "fire" field stores only pure black: red is ignored, black is kept.
	/// </summary>
	public void SetMaterialColor(Color color)
	{
		if (!m_no_change_color)
		{
			m_color = color;
		    if (m_sra_mot == null)
		    {			    
			    for (int i = 0; i < m_map_objs.Length; i++)
			    {
				    if (m_map_objs[i].fld != null)
				    {
                        m_map_objs[i].fld.SetMaterialColor(color);
				    }
				    if (m_map_objs[i].model != null)
				    {
					    m_map_objs[i].model.SetColor(color);
				    }
			    }
		    }
		}
		else
        {
            if (color.r == 0f && color.g == 0f && color.b == 0f)
            {
				m_color = color;
			}
		}
	}

	public void SetVertexColor(Color color)
	{
	}


    /// <summary>
    /// A nested field is drawn under m_dummy_root, which carries this field's transform through the
    /// static GsModel.s_parent, then reset to null.
    /// </summary>
    public void DrawObj(FLD_MAP_OBJ obj)
    {

	    if (obj.fld != null)
	    {
		    GsModel.GsObj parent = m_dummy_root;
		    GsModel.s_parent = parent;
		    parent.SetPos(m_position);
		    parent.SetRot(rotateXZY(m_rot));
		    parent.SetScl(m_scale);
		    obj.fld.Draw();
		    GsModel.s_parent = null;
	    }
	    else if ((m_pos_list != null) && (obj.model != null))
	    {
            // With offsets from Expand the model is drawn at each offset plus m_position and keeps
            // the last position set.
            foreach (Vector3 pos_ptr in m_pos_list)
            {
			    obj.model.SetPos(pos_ptr + m_position);
			    obj.model.Draw();
		    }
	    }
	    else if (obj.model != null)
	    {
		    obj.model.Draw();
	    }
    }

    // クラス外部からアクセスするために定義し直し
    public Color m_color;      // 色
    /// <summary>
    /// Set to one by init_fld and changed by SetDispScale; a parent's pmv_func writes it directly
    /// on a nested field.
    /// </summary>
    public Vector3 m_scale;    // スケール
    public Vector3 m_position; // 座標
    /// <summary>
    /// Euler degrees turned into a rotation with rotateXZY.
    /// </summary>
    public Vector3 m_rot;      // 回転 
    public bool m_visible = true;// 表示非表示
    public String m_data_path; // ファイルパス

    /// <summary>
    /// Draws each map object unless the field is hidden or owns a camera.
    /// </summary>
    public void Draw()
    {
	    if (!m_visible)
	    {
		    return;
	    }
	    if (m_camera != null)
	    {
		    return;
	    }
	    if (m_map_objs != null)
	    {
		    for (int i = 0; i < m_map_objs.Length; i++)
		    {
                DrawObj(m_map_objs[i]);
	        }
	    }
    }

    public void SetVisible(bool sw)
    {
        m_visible = sw;
    }

    public void SetActive(bool sw)
    {
    }

    /// <summary>
    /// Replaces the mesh with one copy of the shared mesh per position, each moved to that position
    /// with no rotation and unit scale.
    /// </summary>
    private void mesh_combine(GameObject obj, List<Vector3> pos_list)
    {
        Vector3 scale = new Vector3(1, 1, 1);
        CombineInstance[] combineData = new CombineInstance[pos_list.Count];

        for (int i = 0; i < combineData.Length; i++)
        {
            combineData[i].mesh = obj.GetComponent<MeshFilter>().sharedMesh;
            combineData[i].transform = Matrix4x4.TRS(pos_list[i], Quaternion.identity, scale);
        }

        obj.gameObject.GetComponent<MeshFilter>().mesh = new Mesh();
        obj.gameObject.GetComponent<MeshFilter>().mesh.CombineMeshes(combineData);
    }

    /// <summary>
    /// The nx and ny arguments are replaced by values from the map size. Example: width 2000,
    /// height 1000: step w = 576, nx = (int)(3.47 + 0.5) + 2 = 5, ny = (int)(1.74 + 0.5) + 1 = 3,
    /// sx = -1288, sy = -212.
    /// </summary>
    public void Expand(int nx, int ny, BgMap bg)
    {
	    // 512 * 18 / 16 = 576, the spacing between tiles; 288 below is half of it.
	    float w = 512 * 18 / 16f;
	    nx = (int)((bg.m_width / w) + 0.5f) + 2;
	    ny = (int)((bg.m_height / w) + 0.5f) + 1;
	    float sx = -bg.m_width / 2 - 288;
	    float sy = -bg.m_height / 2 + 288;
	    m_pos_list = new List<Vector3>();
	    for (int i = 0; i < ny; i++)
        {
		    for (int j = 0; j < nx; j++)
            {
			    // Rows go up in y and columns go right in x, all at z 0.
			    m_pos_list.Add(new Vector3(j * 512 * 18 / 16 + sx, i * 512 * 18 / 16 + sy, 0));
		    }
	    }
    }
	
	private static Dictionary<string, int> aqa;
	private GsModel.GsObj m_dummy_root = new GsModel.GsObj();

	/// <summary>
	/// Resets the animations of every slot; the nested-field reset sits inside the slot loop, so
	/// each child is reset once per slot, with the same end result as a single reset.
	/// </summary>
	public void ResetAnime()
	{	
	
        for (int i = 0; i < m_map.mobj; i++)
        {
		    MapObjAnimReset(i);
		    if (m_fld_out != null)
		    {
			    foreach (FLD_OUT fld_ptr in m_fld_out)
			    {
				    fld_ptr.m_fld.ResetAnime();
			    }
		    }
	    }
	}

    private void test()
    {
    }

    /// <summary>
    /// Acts on the template model only; ReloadTexture below is its counterpart.
    /// </summary>
    public void ReleaseTexture()
    {
        if (m_fld_model != null)
        {
            m_fld_model.ReleaseTexture();
        }
    }

    public void ReloadTexture()
    {
        if (m_fld_model != null)
        {
            m_fld_model.ReloadTexture();
        }
    }
}
