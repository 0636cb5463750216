using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A sprite character: the player and the NPCs of the field, the party and avatars in battle, and
/// the characters of the menus. Field moves it (cells and dots, 8 dots a cell); this class keeps the
/// state, animates the walk and draws the shape that Data.GetObjShape* builds from objtype.bin.
/// Picture data (m_pic_d) is read from obj/pic_data.txt: one line per picture number, four numbers
/// "obj_type cgx hit_size palette": obj_type indexes objtype.bin, cgx is the first 8x8 tile of the
/// picture in the shared sheet obj/obj_cgx.gif (16 tiles a row), hit_size holds the hit box half
/// width in its low nibble and the height in its high nibble (cells), palette is the obj_palette.bin
/// palette (Data.GetObjPalette). Speeds (SetSpeed) run 0-4: 1, 1, 2, 4, 8 dots a frame.
/// </summary>
public class Character
{
	public static float SCALE_X = 2.25f;	// 1 dot = 36/16 pixels
	public static float SCALE_Y = 2.25f;
	public static int OFFSET_Y = 0;
	public const string CGX_FILE = "obj/obj_cgx.gif";
	public static Dictionary<int, Mesh> m_mesh_cache = new Dictionary<int, Mesh>();
	private static int[] s_pic_d;
	public static int[] m_pic_d
	{
		get
		{
			if (s_pic_d == null)
			{
				s_pic_d = LoadPicData("obj/pic_data.txt");
			}
			return s_pic_d;
		}
	}

	public int m_pic_no;
	public int m_obj_no;
	public int m_obj_type;
	public int m_cgx;
	public Image m_img;
	public ChSprite m_ch;
	public int m_npc_id;
	public int m_x;
	public int m_y;
	public int m_cell_x;
	public int m_cell_y;
	public int m_dir = 1;
	public int m_dir_add;
	public int m_force_dir;
	public int m_ofs_x;
	public int m_ofs_y;
	public float m_scale = 1f;
	public int m_flip;
	public bool m_moving;
	public bool m_dash;
	public bool m_anim_stop;
	public int m_stop_frame;
	public int m_anim_no;
	public int m_frame;
	public int m_time;
	public int m_pose_no;
	public bool m_posing;
	public bool m_hide;
	public bool m_hide_move;
	public bool m_flag_ok = true;
	public bool m_script_move;
	public bool m_can_move_event;
	public bool m_is_prio_script_ctrl;
	public bool m_is_slime_division;
	public bool m_shadow_draw;
	public bool m_water_draw;
	public bool m_talk_only;
	public bool m_transparent;
	public int m_event_priority;
	// イベント
	public int m_event;
	public string m_event_label;
	public int m_event_type;
	public int m_collision_type;
	public int m_move_ptn;
	public int m_flags;
	public int m_floor;
	public int m_bg_attr;
	public int m_jump_cnt;
	public int m_touch_distance;
	public int m_distance_x;
	public int m_distance_y;
	public int m_hit_size_x;
	public int m_hit_size_y;
	public int m_chkflag;
	public int m_flagllow;
	public int m_flaghigh;
	// 移動コマンド
	public int m_cmd_dir = -1;
	public int m_cmd_nmove;
	public bool m_cmd_force;
	public int m_cmd_opt;
	public int m_cmd_target_x;
	public int m_cmd_target_y;
	private int m_speed = 1;
	private float m_sx;		// screen position, centred with y up
	private float m_sy;
	private int m_disappear;
	private int m_disappear_max;

	public Character()
	{
	}

	static int[] LoadPicData(string fname)
	{
		List<int> list = new List<int>();
		BgMap.read_text(fname, (w, r) => list.AddRange(System.Array.ConvertAll(w, BgMap.ParseInt)));
		return list.ToArray();
	}

	public static void ClearMeshCache()
	{
		foreach (Mesh mesh in m_mesh_cache.Values)
		{
			Util.Destroy(mesh);
		}
		m_mesh_cache.Clear();
	}

	public void Init(int no)
	{
		Term();
		m_pic_no = no;
		LoadPic(no);
		m_hit_size_x = m_pic_d[no * 4 + 2] & 15;
		m_hit_size_y = m_pic_d[no * 4 + 2] >> 4;
		m_dir = 1;
		m_frame = 0;
		m_time = 0;
		m_scale = 1f;
		m_flag_ok = true;
		m_posing = false;
		m_cmd_dir = -1;
	}

	/// <summary>
	/// Changes the picture and keeps position, state and events.
	/// </summary>
	public void Chage(int no)
	{
		int pri = (m_ch != null) ? m_ch.m_mtl.renderQueue : 2650;
		Term();
		LoadPic(no);
		SetPriority(pri);
	}

	private void LoadPic(int no)
	{
		m_obj_no = no;
		m_obj_type = m_pic_d[no * 4];
		m_cgx = m_pic_d[no * 4 + 1];
		m_img = new Image();
		m_img.Load(CGX_FILE);
		m_img.SetPalette(Data.GetObjPalette(no));
		m_ch = new ChSprite(m_img);
	}

	/// <summary>
	/// Safe to call twice (Field terms the player once more with the NPC list).
	/// </summary>
	public void Term()
	{
		if (m_ch != null)
		{
			m_ch.Term();
			m_ch = null;
		}
		if (m_img != null)
		{
			m_img.Term();
			m_img = null;
		}
	}

	public bool IsPlayer()
	{
		return m_npc_id == -1;
	}
	public bool IsTackleType()
	{
		return (m_event_type & 0xC0) == MapInfo.TACKLE;
	}
	public bool IsTouchType()
	{
		return (m_event_type & 0xC0) == MapInfo.TOUCH;
	}
	/// <summary>
	/// True when the character keeps its facing when talked to.
	/// </summary>
	public bool IsTurn()
	{
		return (m_flags & MapInfo.TURN) != 0;
	}
	public bool IsInCell()
	{
		return m_x == m_cell_x * 8 && m_y == m_cell_y * 8;
	}
	public bool IsMoveEnd()
	{
		return m_cmd_nmove <= 0 && !m_moving;
	}

	public void SetSpeed(int speed)
	{
		m_speed = speed;
	}
	public int GetSpeed()
	{
		return m_speed;
	}
	/// <summary>
	/// Dots per frame. Each value divides 8, so a step always ends exactly on a cell.
	/// </summary>
	public int GetSpeedDot()
	{
		int[] tbl = { 1, 1, 2, 4, 8 };
		return tbl[Mathf.Clamp(m_speed, 0, tbl.Length - 1)];
	}

	public void SetDir(int dir)
	{
		m_dir = dir;
	}
	public void SetCellPos(int x, int y)
	{
		m_cell_x = x;
		m_cell_y = y;
		m_x = x * 8;
		m_y = y * 8;
	}
	/// <summary>
	/// Field: the dot position. Battle: the screen position (top left origin), which is also where
	/// the character is drawn until Field places it.
	/// </summary>
	public void SetPos(int x, int y)
	{
		m_x = x;
		m_y = y;
		m_sx = x - 480;
		m_sy = 270 - y;
	}
	/// <summary>
	/// Screen position with the origin at the screen centre and y up.
	/// </summary>
	public void SetScreenPos(int x, int y)
	{
		m_sx = x;
		m_sy = y;
	}
	public int GetScreenX()
	{
		return (int)(480 + m_sx);
	}
	public int GetScreenY()
	{
		return (int)(270 - m_sy);
	}

	/// <summary>
	/// Walks count cells toward dir; Field.CharaUpdate runs the steps. opt 1 moves on stairs, 2 keeps
	/// the facing, 4 goes on until the target cell is reached.
	/// </summary>
	public void SetMoveCommand(int dir, int count, bool force, int opt = 0)
	{
		m_cmd_dir = dir;
		m_cmd_nmove = count;
		m_cmd_force = force;
		m_cmd_opt = opt;
		m_cmd_target_x = m_cell_x + (dir == 2 ? -count : dir == 3 ? count : 0);
		m_cmd_target_y = m_cell_y + (dir == 0 ? -count : dir == 1 ? count : 0);
	}
	public void ResetMoveCommand()
	{
		m_cmd_nmove = 0;
		m_cmd_dir = -1;
		m_cmd_opt = 0;
	}
	public void ResetForceFlag()
	{
		m_cmd_force = false;
	}
	/// <summary>
	/// Drops a half-finished step: the dot position snaps back to the cell.
	/// </summary>
	public void InterruptAlignCell()
	{
		m_x = m_cell_x * 8;
		m_y = m_cell_y * 8;
		m_moving = false;
	}
	public void Stop()
	{
		m_cmd_nmove = 0;
		m_cmd_dir = -1;
		m_frame = 0;
		m_time = 0;
	}

	public void SetPose(int pose)
	{
		m_pose_no = pose;
		m_posing = true;
	}
	public void ResetPose()
	{
		m_posing = false;
	}

	public void start_disappear_effect()
	{
		m_disappear = m_disappear_max = 60;
	}
	public void start_disappear_leonid()
	{
		m_disappear = m_disappear_max = 30;
	}

	/// <summary>
	/// One frame of animation: the walk pattern steps while moving (or always with move pattern 1),
	/// faster with speed, and a started disappearance fades the character out and hides it.
	/// </summary>
	public void Update()
	{
		if (m_disappear > 0)
		{
			m_disappear--;
			SetAlpha((float)m_disappear / m_disappear_max);
			if (m_disappear == 0)
			{
				m_hide = true;
				SetAlpha(1f);
			}
		}
		if ((m_moving || m_move_ptn == 1) && !m_anim_stop)
		{
			int wait = Mathf.Max(2, 8 / (m_dash ? 4 : GetSpeedDot()));
			if (++m_time >= wait)
			{
				m_time = 0;
				m_frame = (m_frame + 1) & 0xFFFF;
			}
		}
	}

	public int GetPriority()
	{
		return m_ch.m_mtl.renderQueue;
	}
	public void SetPriority(int pri)
	{
		if (m_ch != null)
		{
			m_ch.m_mtl.renderQueue = pri;
			m_ch.m_mtla.renderQueue = pri;
		}
	}
	public void SetColor(Color color)
	{
		color.a = m_ch.m_mtl.color.a;
		m_ch.m_mtl.color = color;
		color.a *= 0.5f;
		m_ch.m_mtla.color = color;
	}
	public void SetAlpha(float a)
	{
		Color color = m_ch.m_mtl.color;
		color.a = a;
		m_ch.m_mtl.color = color;
		color.a = a * 0.5f;
		m_ch.m_mtla.color = color;
	}
	public void SetDepth(float z)
	{
		ShaderUtil.SetDepth(m_ch.m_mtl, Mathf.Clamp01(z));
		ShaderUtil.SetDepth(m_ch.m_mtla, Mathf.Clamp01(z));
	}
	public void SetDepthWrite(bool sw)
	{
		ShaderUtil.SetDepthWrite(m_ch.m_mtl, sw);
		ShaderUtil.SetDepthWrite(m_ch.m_mtla, sw);
	}
	public void SetFlip(int flip)
	{
		m_flip = flip;
	}

	/// <summary>
	/// Battle form: draws pose at the screen position (x, y), mirrored when flip is not 0.
	/// </summary>
	public void Draw(int x, int y, int pose, int flip = 0)
	{
		SetPos(x, y);
		SetPose(pose);
		SetFlip(flip);
		Draw();
	}

	public void Draw()
	{
		if (m_hide || m_ch == null || m_ch.m_mtl == null)
		{
			return;
		}
		Data.ObjShapeData shape;
		if (m_posing)
		{
			shape = Data.GetObjShape(m_obj_type, m_pose_no);
		}
		else
		{
			// The tile may force the facing (m_force_dir is the facing + 1).
			int dir = (m_force_dir > 0) ? m_force_dir - 1 : m_dir;
			int ptn = m_anim_stop ? m_stop_frame : ((m_moving || m_move_ptn == 1) ? m_frame : 0);
			shape = Data.GetObjShapeMove(m_obj_type, dir, ptn, m_dash || m_dir_add != 0);
		}
		m_anim_no = shape.m_uid & 0xFFFF;
		if (m_event_priority != 0)
		{
			SetPriority(m_event_priority);
		}
		float x = m_sx + m_ofs_x * SCALE_X;
		float y = m_sy + m_ofs_y * SCALE_Y + OFFSET_Y;
		if (m_shadow_draw && Data.mon_shadow1 != null)
		{
			GS.DrawTexture(GetScreenX() - Data.mon_shadow1.width / 2, GetScreenY() - Data.mon_shadow1.height / 2, Data.mon_shadow1, m_ch.m_mtl.renderQueue - 1, Color.white);
		}
		m_ch.Draw(shape, m_obj_no, m_cgx, x, y, m_scale, m_flip != 0);
	}

	/// <summary>
	/// The sprite of a character: a palette material (m_mtla draws the part under the water line at
	/// half alpha while m_half_alpha is set) and the meshes of its shapes.
	/// </summary>
	public class ChSprite
	{
		public Material m_mtl;
		public Material m_mtla;
		public bool m_half_alpha;
		public float m_rot;		// degrees around z
		private Matrix4x4 m_matrix;

		public ChSprite(Image img)
		{
			m_mtl = create_material(img);
			m_mtla = create_material(img);
			m_mtla.color = new Color(1f, 1f, 1f, 0.5f);
		}

		static Material create_material(Image img)
		{
			Material mtl = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D_PAL);
			ShaderUtil.SetDefault(mtl);
			ShaderUtil.SetCullMode(mtl, CullMode.Off);
			ShaderUtil.SetDepthTest(mtl, CompareFunction.LessEqual);
			ShaderUtil.SetDepthWrite(mtl, false);
			ShaderUtil.SetTexture(mtl, img.m_index_tex);
			ShaderUtil.SetPalette(mtl, img.m_palette_tex);
			mtl.color = Color.white;
			mtl.renderQueue = 2650;
			return mtl;
		}

		public void Term()
		{
			if (m_mtl != null)
			{
				Util.Destroy(m_mtl);
				m_mtl = null;
			}
			if (m_mtla != null)
			{
				Util.Destroy(m_mtla);
				m_mtla = null;
			}
		}

		public void Draw(Data.ObjShapeData shape, int obj_no, int cgx, float x, float y, float scale, bool flip)
		{
			m_matrix.SetTRS(new Vector3(x, y, 0f), Quaternion.Euler(0f, 0f, m_rot), new Vector3((flip ? -SCALE_X : SCALE_X) * scale, SCALE_Y * scale, 1f));
			if (m_half_alpha)
			{
				Graphics.DrawMesh(get_mesh(shape, obj_no, cgx, 1), m_matrix, m_mtl, GS.m_cur_layer, GS.m_cur_camera);
				Graphics.DrawMesh(get_mesh(shape, obj_no, cgx, 2), m_matrix, m_mtla, GS.m_cur_layer, GS.m_cur_camera);
			}
			else
			{
				Graphics.DrawMesh(get_mesh(shape, obj_no, cgx, 0), m_matrix, m_mtl, GS.m_cur_layer, GS.m_cur_camera);
			}
		}

		/// <summary>
		/// part 0 is the whole shape, 1 the tiles above the foot line (y &lt; 0), 2 the tiles below it.
		/// A piece is one 8x8 tile, or 4x4 tiles when attribute bit 8 is set; the attribute's low byte
		/// is the first m_tbl entry of the piece, bit 14 mirrors it across, bit 15 upside down. The key
		/// sets bit 30, which CombatCharacter and CombatObject keys never use.
		/// </summary>
		static Mesh get_mesh(Data.ObjShapeData shape, int obj_no, int cgx, int part)
		{
			int key = 0x40000000 | (part << 26) | ((obj_no & 0x3FF) << 16) | (shape.m_uid & 0xFFFF);
			Mesh mesh;
			if (m_mesh_cache.TryGetValue(key, out mesh))
			{
				return mesh;
			}
			List<Vector3> vtx = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			for (int i = 0; i < shape.m_ndata; i++)
			{
				Data.ObjShapeData.SpriteData sp = shape.m_data[i];
				int n = ((sp.m_attr >> 8) & 1) != 0 ? 4 : 1;
				bool hflip = (sp.m_attr & 0x4000) != 0;
				bool vflip = (sp.m_attr & 0x8000) != 0;
				for (int ty = 0; ty < n; ty++)
				{
					for (int tx = 0; tx < n; tx++)
					{
						int px = sp.m_x + (hflip ? n - 1 - tx : tx) * 8;
						int py = sp.m_y + (vflip ? n - 1 - ty : ty) * 8;
						if ((part == 1 && py >= 0) || (part == 2 && py < 0))
						{
							continue;
						}
						int tile = cgx + shape.m_tbl[(sp.m_attr & 0xFF) + ty * shape.m_tbl_x + tx];
						// UVs are in pixels of the 16-tile-wide sheet, inset by a quarter pixel.
						float u0 = (tile % 16) * 8 + 0.25f;
						float u1 = u0 + 7.5f;
						float v0 = (tile / 16) * 8 + 0.25f;
						float v1 = v0 + 7.5f;
						if (hflip)
						{
							float t = u0; u0 = u1; u1 = t;
						}
						if (vflip)
						{
							float t = v0; v0 = v1; v1 = t;
						}
						vtx.Add(new Vector3(px, -py, 0f));
						vtx.Add(new Vector3(px, -(py + 8), 0f));
						vtx.Add(new Vector3(px + 8, -(py + 8), 0f));
						vtx.Add(new Vector3(px + 8, -py, 0f));
						uv.Add(new Vector2(u0, v0));
						uv.Add(new Vector2(u0, v1));
						uv.Add(new Vector2(u1, v1));
						uv.Add(new Vector2(u1, v0));
					}
				}
			}
			int[] idx = new int[vtx.Count];
			for (int i = 0; i < idx.Length; i++)
			{
				idx[i] = i;
			}
			mesh = new Mesh();
			mesh.vertices = vtx.ToArray();
			mesh.uv = uv.ToArray();
			mesh.SetIndices(idx, MeshTopology.Quads, 0);
			m_mesh_cache[key] = mesh;
			return mesh;
		}
	}
}
