using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Map file format. A map is a text file StreamingAssets/data/<name>.txt (Util.fopen also takes it from
// StreamingAssets/<name>.txt), name as given to Load and LoadAttr (e.g. "map/m03f1a"). One
// statement a line, words separated by blanks, '#' starts a comment. Numbers are decimal, or hex
// with 0x. Positions and sizes of images are in screen pixels of the map (one cell is 8 dots = 18
// pixels), the map's top left corner is 0,0.
//   Read by Load:
//   layer <name> <image> <x> <y> <w> <h> <priority> [scroll]
//       an image (.png or .gif) drawn w x h at x,y; "scroll" adds m_scroll_bg_y to its y.
//   obj <index> <name> <image or map> <x> <y> <visible 0/1> <priority>
//       a map object; a name without .png/.gif is a map file of its own (a sub map, m_bg). Objects
//       whose name starts with "door" are doors: shown while shut, hidden while open.
//   mask <no> <image> <x> <y> <w> <h> <priority>
//       a layer of black-out mask no (masks are numbered from 0 and hidden at first; in the field
//       mask n is hidden while the player stands where the event attribute's 0x30 bits are n << 4,
//       and the others are shown).
//   fld <name> <path>    a FldObject loaded from path (.geo/.map).
//   Read by LoadAttr:
//   size <w> <h>       the map in cells.
//   scroll <x1> <y1> <x2> <y2>   camera limits in cells (default 0 0 w h).
//   exit <xo1> <yo1> <xo2> <yo2>   exit frame in cells: walking onto column xo1 / xo2, row
//       yo1+4 / yo2 leaves by map edge 2 / 3 / 0 / 1 (default 0 -4 w-1 h-1).
//   attr     followed by h lines of w hex numbers: the cell attributes (Field.ATTR_*).
//   event    followed by h lines of w hex numbers: event attribute << 16 | event id (the id
//       indexes MapInfo's events; attribute bit 0x08 runs it, 0x10/0x20 pick the mask).
//   Missing lines leave zeros (open floor).
// The floor table is StreamingAssets/data/map/floor.txt, read by InitMapData:
//   floor <no> <data_name> <org_id> <btl_id> <name_id>   (org_id: MapInfo number or -1;
//       a floor listed again under another name keeps its first line's data)
//   btl <btl_id> <battle map name>
/// <summary>
/// The map of a floor (also battle, world and area backgrounds): image layers, map objects, black-out
/// masks and 3D fld objects, and for the field the cell attributes that Field moves against.
/// </summary>
public class BgMap
{
	public class FloorInfo
	{
		public string data_name;
		public int org_id;
		public int btl_id;
		public int name_id;
	}

	public class Layer
	{
		public string m_name;
		public GS.Sprite m_sprite;
		public int m_x;
		public int m_y;
		public int m_width;
		public int m_height;
		public int m_pri;
		public bool m_scroll;
		public Color m_color = Color.white;
		public Quaternion m_rot = Quaternion.identity;
		public int m_disp_offset_x;
		public int m_disp_offset_y;
		public int m_aho_y;

		public Layer(string name, string image, int x, int y, int w, int h, int pri)
		{
			m_name = name;
			m_x = x;
			m_y = y;
			m_width = w;
			m_height = h;
			m_sprite = new GS.Sprite(false);
			m_sprite.Load(image);
			m_sprite.SetSize(w, h);
			set_priority(pri);
		}
		public void set_priority(int pri)
		{
			m_pri = pri;
			m_sprite.SetPriority(pri);
		}
		/// <summary>
		/// Draws the layer with its top left corner at screen (x, y); loop repeats it over the screen.
		/// </summary>
		public void Draw(int x, int y, bool loop)
		{
			x += m_disp_offset_x;
			y += m_disp_offset_y + m_aho_y;
			m_sprite.SetColor(m_color);
			if (!loop || m_width <= 0 || m_height <= 0)
			{
				draw_one(x, y);
				return;
			}
			int x0 = (x % m_width + m_width) % m_width - m_width;
			int y0 = (y % m_height + m_height) % m_height - m_height;
			for (int j = y0; j < 540; j += m_height)
			{
				for (int i = x0; i < 960; i += m_width)
				{
					draw_one(i, j);
				}
			}
		}
		private void draw_one(int x, int y)
		{
			// Rotation turns the layer about its own centre (screen centre is the origin, y up).
			Vector3 c = new Vector3(x + m_width / 2f - 480f, 270f - (y + m_height / 2f), 0f);
			m_sprite.m_mtx = Matrix4x4.TRS(c, m_rot, Vector3.one) * Matrix4x4.TRS(-c, Quaternion.identity, Vector3.one);
			m_sprite.Draw(x, y);
		}
		/// <summary>
		/// Draws the w x h window of the map whose top left is map pixel (x, y) to the top left of the
		/// target; pri 0 keeps the layer's priority.
		/// </summary>
		public void DrawLayer(int x, int y, int pri, int w, int h)
		{
			if (pri != 0)
			{
				m_sprite.SetPriority(pri);
			}
			Draw(m_x - x, m_y - y, false);
			m_sprite.SetPriority(m_pri);
		}
	}

	public class MapObject
	{
		public int m_index;
		public string m_name;
		public int m_x;
		public int m_y;
		public int m_dy;
		public bool m_visible;
		public GS.Sprite m_sprite;
		public BgMap m_bg;
		public bool m_scriptdrive_control;	// the script set its priority
	}

	private class Mark
	{
		public int m_x, m_y, m_dir, m_time;
		public GS.Sprite m_sprite;
	}

	private static List<FloorInfo> s_floor = new List<FloorInfo>();
	private static Dictionary<string, int> s_floor_index = new Dictionary<string, int>();
	private static Dictionary<int, string> s_btl_name = new Dictionary<int, string>();

	public string m_fname;
	public int m_width;			// pixels, from the layers
	public int m_height;
	public int m_map_w;			// cells
	public int m_map_h;
	public int m_x1, m_y1, m_x2, m_y2;
	public int m_xo1, m_yo1, m_xo2, m_yo2;
	public bool m_loop;
	public bool m_has_2f;
	public int m_offset_x;		// cells
	public int m_offset_y;
	public int m_draw_x;		// map pixel at the left / top of the screen
	public int m_draw_y;
	public int m_scroll_bg_y;
	public bool m_disable_door_se;
	public Layer[] m_layers = new Layer[0];
	public List<MapObject> m_objects = new List<MapObject>();
	public BgMap[] m_bg_masks;
	public List<FldObject> m_fld_list = new List<FldObject>();
	private int[] m_mask_mode;
	private int[] m_attr;
	private int[] m_obj_attr;
	private int[] m_event;
	private List<Mark> m_tbox = new List<Mark>();
	private List<Mark> m_ashiato = new List<Mark>();
	private GS.Sprite m_ashiato_sprite;

	public BgMap()
	{
	}

	public static int ParseInt(string s)
	{
		if (s.StartsWith("0x") || s.StartsWith("0X"))
		{
			return (int)Convert.ToUInt32(s.Substring(2), 16);
		}
		return int.Parse(s);
	}

	/// <summary>
	/// Reads the statements of a text data file; the handler gets the words of each line and the
	/// reader, to take following lines. A missing file is logged and read as empty.
	/// </summary>
	public static void read_text(string fname, Action<string[], StreamReader> handler)
	{
		Stream stream = Util.fopen(fname);
		if (stream == null)
		{
			Debug.LogError(fname + " not found");
			return;
		}
		using (StreamReader reader = new StreamReader(stream))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] w = split(line);
				if (w.Length > 0)
				{
					handler(w, reader);
				}
			}
		}
	}
	private static string[] split(string line)
	{
		int c = line.IndexOf('#');
		if (c >= 0)
		{
			line = line.Substring(0, c);
		}
		return line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
	}

	//--------------------------------------------------------------------------
	// フロア情報
	//--------------------------------------------------------------------------
	public static void InitMapData()
	{
		s_floor.Clear();
		s_floor_index.Clear();
		s_btl_name.Clear();
		read_text("map/floor.txt", (w, r) =>
		{
			if (w[0] == "floor")
			{
				int no = ParseInt(w[1]);
				while (s_floor.Count <= no)
				{
					s_floor.Add(null);
				}
				s_floor_index[w[2]] = no;
				if (s_floor[no] != null)
				{
					return;		// another name of the same floor
				}
				FloorInfo info = new FloorInfo();
				info.data_name = w[2];
				info.org_id = ParseInt(w[3]);
				info.btl_id = ParseInt(w[4]);
				info.name_id = ParseInt(w[5]);
				s_floor[no] = info;
			}
			else if (w[0] == "btl")
			{
				s_btl_name[ParseInt(w[1])] = w[2];
			}
		});
	}
	/// <summary>
	/// masked drops the area bits (0xFC00) of a map number first.
	/// </summary>
	public static FloorInfo GetFloorInfo(int no, bool masked)
	{
		if (masked)
		{
			no &= 0x3FF;
		}
		if (no < 0 || no >= s_floor.Count)
		{
			return null;
		}
		return s_floor[no];
	}
	public static int GetFloorIndex(string name)
	{
		int no;
		return s_floor_index.TryGetValue(name, out no) ? no : -1;
	}
	public static string GetBtlMapName(int btl_id)
	{
		string name;
		if (!s_btl_name.TryGetValue(btl_id, out name))
		{
			return null;
		}
		return "map/" + name;
	}

	//--------------------------------------------------------------------------
	// 読み込み
	//--------------------------------------------------------------------------
	/// <summary>
	/// Loads the layers, objects, masks and fld objects. opt is the loading option of the caller;
	/// loading is synchronous here, so it changes nothing.
	/// </summary>
	public void Load(string fname, int opt = 0)
	{
		Term();
		m_fname = fname;
		List<Layer> layers = new List<Layer>();
		List<List<Layer>> masks = new List<List<Layer>>();
		read_text(fname + ".txt", (w, r) =>
		{
			switch (w[0])
			{
			case "layer":
				Layer layer = new Layer(w[1], w[2], ParseInt(w[3]), ParseInt(w[4]), ParseInt(w[5]), ParseInt(w[6]), ParseInt(w[7]));
				layer.m_scroll = w.Length > 8 && w[8] == "scroll";
				layers.Add(layer);
				m_width = Math.Max(m_width, layer.m_x + layer.m_width);
				m_height = Math.Max(m_height, layer.m_y + layer.m_height);
				break;
			case "obj":
				MapObject obj = new MapObject();
				obj.m_index = ParseInt(w[1]);
				obj.m_name = w[2];
				obj.m_x = ParseInt(w[4]);
				obj.m_y = ParseInt(w[5]);
				obj.m_visible = ParseInt(w[6]) != 0;
				if (w[3].EndsWith(".png") || w[3].EndsWith(".gif"))
				{
					obj.m_sprite = new GS.Sprite(false);
					obj.m_sprite.Load(w[3]);
					obj.m_sprite.SetPriority(ParseInt(w[7]));
				}
				else
				{
					obj.m_bg = new BgMap();
					obj.m_bg.Load(w[3]);
					foreach (Layer l in obj.m_bg.m_layers)
					{
						l.set_priority(ParseInt(w[7]));
					}
				}
				m_objects.Add(obj);
				break;
			case "mask":
				int no = ParseInt(w[1]);
				while (masks.Count <= no)
				{
					masks.Add(new List<Layer>());
				}
				masks[no].Add(new Layer("mask", w[2], ParseInt(w[3]), ParseInt(w[4]), ParseInt(w[5]), ParseInt(w[6]), ParseInt(w[7])));
				break;
			case "fld":
				FldObject fld = new FldObject();
				fld.Load(w[2]);
				fld.m_name = w[1];
				m_fld_list.Add(fld);
				break;
			}
		});
		m_layers = layers.ToArray();
		if (masks.Count > 0)
		{
			m_bg_masks = new BgMap[masks.Count];
			m_mask_mode = new int[masks.Count];
			for (int i = 0; i < masks.Count; i++)
			{
				m_bg_masks[i] = new BgMap();
				m_bg_masks[i].m_fname = fname;
				m_bg_masks[i].m_layers = masks[i].ToArray();
			}
		}
	}
	/// <summary>
	/// Loading is synchronous, so there is nothing to wait for.
	/// </summary>
	public void WaitLoad()
	{
	}

	public void LoadAttr(string fname)
	{
		m_map_w = m_map_h = 0;
		m_attr = m_obj_attr = m_event = null;
		bool scroll = false, exit = false;
		read_text(fname + ".txt", (w, r) =>
		{
			switch (w[0])
			{
			case "size":
				m_map_w = ParseInt(w[1]);
				m_map_h = ParseInt(w[2]);
				m_attr = new int[m_map_w * m_map_h];
				m_obj_attr = new int[m_map_w * m_map_h];
				m_event = new int[m_map_w * m_map_h];
				break;
			case "scroll":
				m_x1 = ParseInt(w[1]); m_y1 = ParseInt(w[2]); m_x2 = ParseInt(w[3]); m_y2 = ParseInt(w[4]);
				scroll = true;
				break;
			case "exit":
				m_xo1 = ParseInt(w[1]); m_yo1 = ParseInt(w[2]); m_xo2 = ParseInt(w[3]); m_yo2 = ParseInt(w[4]);
				exit = true;
				break;
			case "attr":
			case "event":
				int[] grid = (w[0] == "attr") ? m_attr : m_event;
				for (int y = 0; y < m_map_h; y++)
				{
					string[] row = split(r.ReadLine() ?? "");
					for (int x = 0; x < m_map_w && x < row.Length; x++)
					{
						grid[y * m_map_w + x] = (int)Convert.ToUInt32(row[x], 16);
					}
				}
				break;
			}
		});
		if (!scroll)
		{
			m_x1 = 0; m_y1 = 0; m_x2 = m_map_w; m_y2 = m_map_h;
		}
		if (!exit)
		{
			m_xo1 = 0; m_yo1 = -4; m_xo2 = m_map_w - 1; m_yo2 = m_map_h - 1;
		}
		m_has_2f = false;
		if (m_attr != null)
		{
			foreach (int a in m_attr)
			{
				m_has_2f |= (a & Field.ATTR_CROS) != 0;
			}
		}
	}

	public void Term()
	{
		foreach (Layer layer in m_layers)
		{
			layer.m_sprite.Term();
		}
		m_layers = new Layer[0];
		foreach (MapObject obj in m_objects)
		{
			if (obj.m_sprite != null)
			{
				obj.m_sprite.Term();
			}
			if (obj.m_bg != null)
			{
				obj.m_bg.Term();
			}
		}
		m_objects.Clear();
		if (m_bg_masks != null)
		{
			foreach (BgMap mask in m_bg_masks)
			{
				mask.Term();
			}
			m_bg_masks = null;
		}
		foreach (FldObject fld in m_fld_list)
		{
			fld.Term();
		}
		m_fld_list.Clear();
		foreach (Mark m in m_tbox)
		{
			if (m.m_sprite != null)
			{
				m.m_sprite.Term();
			}
		}
		m_tbox.Clear();
		m_ashiato.Clear();
		if (m_ashiato_sprite != null)
		{
			m_ashiato_sprite.Term();
			m_ashiato_sprite = null;
		}
		m_width = m_height = 0;
	}

	//--------------------------------------------------------------------------
	// アトリビュート
	//--------------------------------------------------------------------------
	/// <summary>
	/// Cell index; a looping map wraps, other maps give -1 outside.
	/// </summary>
	private int cell(int x, int y)
	{
		if (m_attr == null || m_map_w <= 0 || m_map_h <= 0)
		{
			return -1;
		}
		if (m_loop)
		{
			x = (x % m_map_w + m_map_w) % m_map_w;
			y = (y % m_map_h + m_map_h) % m_map_h;
		}
		if (x < 0 || y < 0 || x >= m_map_w || y >= m_map_h)
		{
			return -1;
		}
		return y * m_map_w + x;
	}
	/// <summary>
	/// The cell attribute with the object attribute (chests, moved objects) laid over it; 0 outside.
	/// </summary>
	public int GetAttr(int x, int y)
	{
		int i = cell(x, y);
		return (i < 0) ? 0 : (m_attr[i] | m_obj_attr[i]);
	}
	public void SetAttr(int x, int y, int attr)
	{
		int i = cell(x, y);
		if (i >= 0)
		{
			m_attr[i] = attr;
		}
	}
	public void SetObjAttr(int x, int y, int attr)
	{
		int i = cell(x, y);
		if (i >= 0)
		{
			m_obj_attr[i] = attr;
		}
	}
	public int GetEventAttr(int x, int y)
	{
		int i = cell(x, y);
		return (i < 0) ? 0 : ((m_event[i] >> 16) & 0xFFFF);
	}
	public int GetEventID(int x, int y)
	{
		int i = cell(x, y);
		return (i < 0) ? 0 : (m_event[i] & 0xFFFF);
	}
	public void SetEventID(int x, int y, int id)
	{
		int i = cell(x, y);
		if (i >= 0)
		{
			m_event[i] = (m_event[i] & ~0xFFFF) | (id & 0xFFFF);
		}
	}

	//--------------------------------------------------------------------------
	// マスク
	//--------------------------------------------------------------------------
	/// <summary>
	/// mode 0 hides mask no, any other mode shows it; pri other than 0 sets its priority.
	/// </summary>
	public void set_mask_visible(int no, int mode, int pri)
	{
		if (m_bg_masks == null || no < 0 || no >= m_bg_masks.Length)
		{
			return;
		}
		m_mask_mode[no] = mode;
		if (pri != 0)
		{
			foreach (Layer layer in m_bg_masks[no].m_layers)
			{
				layer.set_priority(pri);
			}
		}
	}
	/// <summary>
	/// attr is the black-out attribute (0x10 / 0x20 bits) under the player: the mask of that area
	/// (attr >> 4) is hidden and every other mask covers its area.
	/// </summary>
	public void SetMaskVisible(int attr, int pri)
	{
		if (m_bg_masks == null)
		{
			return;
		}
		for (int i = 0; i < m_bg_masks.Length; i++)
		{
			set_mask_visible(i, (i == (attr >> 4)) ? 0 : 1, pri);
		}
	}

	//--------------------------------------------------------------------------
	// オブジェクト
	//--------------------------------------------------------------------------
	public MapObject GetBgObj(string name)
	{
		return m_objects.Find(o => o.m_name == name);
	}
	public FldObject GetFldObj(string name)
	{
		return m_fld_list.Find(f => f.m_name == name);
	}
	public void SetObjDisp(string name, bool sw)
	{
		foreach (MapObject obj in m_objects)
		{
			if (obj.m_name == name)
			{
				obj.m_visible = sw;
			}
		}
		foreach (FldObject fld in m_fld_list)
		{
			if (fld.m_name == name)
			{
				fld.SetVisible(sw);
			}
		}
	}
	/// <summary>
	/// idx is the object's place in the file.
	/// </summary>
	public void SetObjVisible(int idx, bool sw)
	{
		if (idx >= 0 && idx < m_objects.Count)
		{
			m_objects[idx].m_visible = sw;
		}
	}
	public void SetObjAlpha(string name, float alpha)
	{
		foreach (MapObject obj in m_objects)
		{
			if (obj.m_name != name)
			{
				continue;
			}
			if (obj.m_sprite != null)
			{
				obj.m_sprite.SetAlphaf(alpha);
			}
			if (obj.m_bg != null)
			{
				foreach (Layer layer in obj.m_bg.m_layers)
				{
					layer.m_color.a = alpha;
				}
			}
		}
	}
	public void SetObjPos(string name, int x, int y)
	{
		foreach (MapObject obj in m_objects)
		{
			if (obj.m_name == name)
			{
				obj.m_x = x;
				obj.m_y = y;
			}
		}
	}
	public void SetObjMove(string name, int dx, int dy)
	{
		foreach (MapObject obj in m_objects)
		{
			if (obj.m_name == name)
			{
				obj.m_x += dx;
				obj.m_y += dy;
			}
		}
	}
	/// <summary>
	/// Runs the fld objects' animation count frames ahead.
	/// </summary>
	public void FldUpdate(int count)
	{
		for (int i = 0; i < count; i++)
		{
			foreach (FldObject fld in m_fld_list)
			{
				fld.Update();
			}
		}
	}

	/// <summary>
	/// Opens or shuts the door nearest to screen point (x, y). mode 1 opens, 0 shuts and -2 opens
	/// when the door attribute attr is set and shuts otherwise. The map's door sounds play unless
	/// m_disable_door_se.
	/// </summary>
	public void DoorOpen(int x, int y, int mode, int attr)
	{
		MapObject door = null;
		int best = int.MaxValue;
		foreach (MapObject obj in m_objects)
		{
			if (obj.m_name.IndexOf("door") != 0)
			{
				continue;
			}
			int dx = obj_screen_x(obj) - x;
			int dy = obj_screen_y(obj) - y;
			if (dx * dx + dy * dy < best)
			{
				best = dx * dx + dy * dy;
				door = obj;
			}
		}
		if (door != null)
		{
			door_set(door, (mode == -2) ? attr != 0 : mode != 0);
		}
	}
	/// <summary>
	/// By the index the object has in the map file.
	/// </summary>
	public void DoorOpen(int index, int mode)
	{
		MapObject door = m_objects.Find(o => o.m_index == index);
		if (door != null)
		{
			door_set(door, mode != 0);
		}
	}
	private void door_set(MapObject door, bool open)
	{
		if (door.m_visible != open)
		{
			return;
		}
		door.m_visible = !open;
		MapInfo info = (GameCore.m_field != null) ? GameCore.m_field.m_map_info : null;
		if (!m_disable_door_se && info != null)
		{
			SoundManager.PlaySE(Sound.getSeName((int)Sound.EFFECT_ID.SE_DOORS, open ? info.m_door_se1 : info.m_door_se2));
		}
	}

	/// <summary>
	/// Chest gid at cell (x, y), shown open or shut (image map/tbox&lt;gid&gt;_&lt;0 or 1&gt;.png when the
	/// data has one).
	/// </summary>
	public void TBoxSet(int gid, int x, int y, bool open)
	{
		Mark box = m_tbox.Find(b => b.m_x == x && b.m_y == y);
		if (box == null)
		{
			box = new Mark();
			box.m_x = x;
			box.m_y = y;
			m_tbox.Add(box);
		}
		if (box.m_sprite != null)
		{
			box.m_sprite.Term();
			box.m_sprite = null;
		}
		string fname = string.Format("map/tbox{0}_{1}.png", gid, open ? 1 : 0);
		if (Util.IsFileExists(fname))
		{
			box.m_sprite = new GS.Sprite(false);
			box.m_sprite.Load(fname);
			box.m_sprite.SetPriority(2640 + y);
		}
	}
	/// <summary>
	/// A footprint at cell (x, y) that fades out over 4 seconds (image map/ashiato.png, mirrored
	/// when walking right).
	/// </summary>
	public void SetAshiato(int x, int y, int dir)
	{
		Mark mark = new Mark();
		mark.m_x = x;
		mark.m_y = y;
		mark.m_dir = dir;
		mark.m_time = 240;
		m_ashiato.Add(mark);
		if (m_ashiato_sprite == null && Util.IsFileExists("map/ashiato.png"))
		{
			m_ashiato_sprite = new GS.Sprite(false);
			m_ashiato_sprite.Load("map/ashiato.png");
			m_ashiato_sprite.SetPriority(2601);
		}
	}

	//--------------------------------------------------------------------------
	// 描画
	//--------------------------------------------------------------------------
	/// <summary>
	/// (x + dx, y + dy) is the map pixel shown at the screen centre.
	/// </summary>
	public void SetPos(int x, int y, int dx = 0, int dy = 0)
	{
		m_draw_x = x + dx - 480;
		m_draw_y = y + dy - 270;
	}
	private int screen_x(int px)
	{
		return px + m_offset_x * 18 - m_draw_x;
	}
	private int screen_y(int py)
	{
		return py + m_offset_y * 18 - m_draw_y;
	}
	private int obj_screen_x(MapObject obj)
	{
		return screen_x(obj.m_x);
	}
	private int obj_screen_y(MapObject obj)
	{
		return screen_y(obj.m_y + obj.m_dy);
	}

	public void SetColor(Color color)
	{
		foreach (Layer layer in m_layers)
		{
			layer.m_color = color;
		}
		foreach (MapObject obj in m_objects)
		{
			if (obj.m_sprite != null)
			{
				obj.m_sprite.SetColor(color);
			}
			if (obj.m_bg != null)
			{
				obj.m_bg.SetColor(color);
			}
		}
	}

	/// <summary>
	/// Draws the layers and the masks shown; with obj also the visible objects, chests, footprints
	/// and fld objects.
	/// </summary>
	public void Draw(bool obj)
	{
		foreach (Layer layer in m_layers)
		{
			layer.Draw(screen_x(layer.m_x), screen_y(layer.m_y + (layer.m_scroll ? m_scroll_bg_y : 0)), m_loop);
		}
		if (m_bg_masks != null)
		{
			for (int i = 0; i < m_bg_masks.Length; i++)
			{
				if (m_mask_mode[i] != 0)
				{
					foreach (Layer layer in m_bg_masks[i].m_layers)
					{
						layer.Draw(screen_x(layer.m_x), screen_y(layer.m_y), m_loop);
					}
				}
			}
		}
		if (!obj)
		{
			return;
		}
		foreach (MapObject o in m_objects)
		{
			if (!o.m_visible)
			{
				continue;
			}
			if (o.m_sprite != null)
			{
				o.m_sprite.Draw(obj_screen_x(o), obj_screen_y(o));
			}
			if (o.m_bg != null)
			{
				o.m_bg.SetPos(480 - obj_screen_x(o), 270 - obj_screen_y(o));
				o.m_bg.Draw(true);
			}
		}
		foreach (Mark box in m_tbox)
		{
			if (box.m_sprite != null)
			{
				box.m_sprite.Draw(screen_x(box.m_x * 18), screen_y(box.m_y * 18));
			}
		}
		for (int i = m_ashiato.Count - 1; i >= 0; i--)
		{
			Mark mark = m_ashiato[i];
			if (m_ashiato_sprite != null)
			{
				m_ashiato_sprite.SetAlphaf(mark.m_time / 240f);
				m_ashiato_sprite.SetFlip(mark.m_dir == 3 ? GS.FLIP_HORIZONTAL : 0);
				m_ashiato_sprite.DrawClone(screen_x(mark.m_x * 18), screen_y(mark.m_y * 18));
			}
			if (--mark.m_time <= 0)
			{
				m_ashiato.RemoveAt(i);
			}
		}
		foreach (FldObject fld in m_fld_list)
		{
			fld.Update();
			fld.Draw();
		}
	}
	/// <summary>
	/// Draws bg (a sub map, e.g. an object's m_bg) with its bottom left corner at (x, y), screen
	/// centre origin and y up.
	/// </summary>
	public void DrawSubBg2(BgMap bg, int x, int y)
	{
		bg.SetPos(-x, y + bg.m_height);
		bg.Draw(true);
	}
	/// <summary>
	/// Draws the map through render texture 0 with the raster (wave) parameters.
	/// </summary>
	public void RasterDraw(Vector4 param_x, Vector4 param_y)
	{
		GS.BeginRenderTexture(0);
		Draw(true);
		GS.EndRenderTexture(0);
		GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(0), Color.white, param_x, param_y, 2601);
	}
}
