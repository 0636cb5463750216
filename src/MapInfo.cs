/*
 * Decodes one map's settings from a shared binary buffer into a MapInfo instance. The static Init
 * loads the whole file once into m_map_info. GetMapInfo finds a map's start and end in an offset
 * table at the head of that buffer, builds a fresh instance and hands the private Init a reader
 * positioned at the start. That Init reads a fixed header, then optional sections, each present
 * only when its bit is set in m_setting_ex or m_setting_ex2, in a fixed order that must match the
 * data; many sections are read only to move the reader past them. It ends with an event list and
 * jump records, which GetEventInfo and GetJumpInfo index into, while GetGlobalJumpInfo reads a
 * separate shared table.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class MapInfo
{
	/// <summary>
	/// Static, so it applies to every map read afterwards; when false, the object flag-range check
	/// is skipped and every object gets m_flag_ok true, with its event and collision types kept as
	/// read.
	/// </summary>
	public static bool m_scenarioflag_sensitive = true;

	/// <summary>
	/// Several constants share a value (PRI3 and NUL1 are both 32, LF and LT both 128), so a bit
	/// test cannot tell such pairs apart.
	/// </summary>
	public const int LOOP = 128;
	public const int OPCP = 64;
	public const int NUL1 = 32;
	public const int PRI3 = 32;
	public const int SHIFTR = 16;
	public const int RESCR2 = 8;
	public const int MOFF = 4;
	public const int EX1 = 1;

	/// <summary>
	/// Bits of each object record's leading word, tested in Init's object loop; each set bit means
	/// the matching fields follow in the data, and COPY makes the record the template for later
	/// ones.
	/// </summary>
	public const int CHK = 64;
	public const int FLAG = 32;
	public const int POS = 16;
	public const int PIC = 8;
	public const int EVENT = 4;
	public const int MV = 2;
	public const int COPY = 1;
	public const int DOPEL = 0;
	public const int MONSTER = 12;

	/// <summary>
	/// Direction codes as stored in object records; Init maps 0, 64, 128 and 192 to the indices 0
	/// to 3 given by _1D to _1U.
	/// </summary>
	public const int UP = 0;
	public const int DWN = 64;
	public const int LF = 128;
	public const int LT = 128;
	public const int RT = 192;
	public const int PUSH = 0;
	public const int TACKLE = 64;
	public const int ENTER = 128;
	public const int TOUCH = 192;
	public const int NORM = 0;
	public const int FLY = 16;
	public const int NORI = 32;
	public const int SPOB = 48;
	public const int TURN = 8;
	public const int ANMSTP = 4;
	public const int PALU = 2;
	public const int PALD = 1;
	public const int MVS0 = 0;
	public const int MVS1 = 64;
	public const int MVS2 = 128;
	public const int MVS3 = 192;

	/// <summary>
	/// Section bits of m_setting_ex; Init reads the flagged sections in its own fixed order, which
	/// is not the order of these bit values.
	/// </summary>
	public const int OBJ = 32768;
	public const int BOX = 16384;
	public const int BOUT = 8192;
	public const int ADDSUB = 4096;
	public const int ACTMAP = 2048;
	public const int CANM = 1024;
	public const int EXIT = 512;
	/// <summary>
	/// This is the BATTLE bit plus 256; Init tests it with bequ, so both bits must be set for it to
	/// match.
	/// </summary>
	public const int BH1B = 288;
	public const int ASCR = 128;
	public const int MOUT = 64;
	public const int BATTLE = 32;
	public const int REWR = 16;
	/// <summary>
	/// Sub-flags of the REWR section's own flag word, not of m_setting_ex.
	/// </summary>
	public const int REWR1 = 128;
	public const int REWR2 = 64;
	public const int REWR3 = 32;
	public const int REWRI = 16;
	public const int DOOR = 8;
	public const int BACK = 4;
	public const int SANM = 2;
	public const int EX2 = 1;

	/// <summary>
	/// Section bits of m_setting_ex2, which only holds read data when EX1 is set in m_setting_ex.
	/// </summary>
	public const int GRAD = 32768;
	public const int SLANT = 16384;
	public const int REEVE = 8192;
	public const int EVECALL = 4096;
	public const int AANM = 2048;

	public const int _1D = 0;
	public const int _1L = 1;
	public const int _1R = 2;
	public const int _1U = 3;

	public const int SUBJUMP = 16;
	public const int GLBJUMP = 17;
	public const int POSJUMP = 18;
	public const int AREAJUMP = 22;
	public const int RETJUMP = 23;

	public const int RENZOKU = 26;
	public const int NULEVENT = 32;
	public const int EOC = 255;

	public const int SCRD = 32;
	public const int SCRU = 16;
	public const int SCRR = 8;
	public const int SCRL = 4;

	public const int SSP1 = 0;
	public const int SSP2 = 1024;
	public const int SSP3 = 2048;
	public const int SSP4 = 3072;
	public const int SSP1V = 0;
	public const int SSP2V = 1;
	public const int SSP3V = 2;
	public const int SSP4V = 3;
	public const int FIO = 128;
	public const int IJUMP = 64;
	public const int SCRJ = 32;
	public const int DROP = 16;
	public const int WHITE = 48;
	public const int HIDE = 8;
	public const int MUSIC = 4;
	public const int SPMAP1 = 2;
	public const int SPMAP2 = 4;
	public const int SPMAP3 = 6;
	public const int SPMAP4 = 8;
	public const int SPMAP5 = 10;
	public const int SPMAP6 = 12;
	public const int SPMAP7 = 14;
	public const int SPMAP8 = 16;
	public const int SPMAP9 = 18;
	public const int SPMAP10 = 20;
	public const int SPMAP11 = 22;
	public const int SPMAP12 = 24;
	public const int SPMAP13 = 26;
	public const int SPMAP14 = 28;
	public const int SPMAP15 = 30;
	
	/// <summary>
	/// One object record; fields whose bit is absent are inherited from the template kept in Init,
	/// and m_flag_hi is one past the stored upper bound.
	/// </summary>
	public class ObjInfo
	{
		public int          m_flag;
		public int          m_x;
		public int          m_y;
		public int          m_dir;
		public int          m_spd;
		public int          m_obj_flags;
		public int          m_event;
		public int          m_pic;
		public int          m_type;
		public int          m_event_type;
		public int          m_collision_type;
		public int          m_move_ptn;
		public int          m_chk_flag;
		public int          m_flag_low;
		public int          m_flag_hi;
		public bool         m_flag_ok;

		public ObjInfo()
		{
		}
	};
	
	public class EventInfo
	{
		public int          m_event;
		public int          m_op;
		
		public EventInfo()
		{
		}
	};
	
	public class JumpInfo
	{
		public int          m_map;
		public int          m_dir;
		public int          m_x;
		public int          m_y;
		
		public JumpInfo()
		{
		}
	}
	
	public class MapOut
	{
		public int          m_ev;
		public int          m_op;
		
		public MapOut()
		{
		}
	}

	public class TBox
	{
		public int m_flag;
		public int m_val;
		public int m_tflag;
		public int m_x;
		public int m_y;
		public int m_gid;
		
		public TBox()
		{
		}
	}
	
	public class EveCall
	{
		public int m_event_code;
		public int m_iterval;
		public int m_random_sw;
		public int m_random_range;
		
		public EveCall()
		{
		}
	}
	
	/// <summary>
	/// Whole map file shared by all instances; GetMapInfo wraps it in a MemoryStream, which throws
	/// on null, so the static Init must run first.
	/// </summary>
	public static byte[] m_map_info;
	
	public int          m_event_code;
	public int          m_iterval;
	public int          m_random_sw;
	public int          m_random_range;
	public int          m_bg_flag;
	public int          m_map_name;
	public ushort       m_setting;
	public ushort       m_setting_ex;
	public ushort       m_setting_ex2;
	public ushort       m_monster_lv;
	public ushort       m_dungeon_lv;
	/// <summary>
	/// Two words packed by Init as first &lt;&lt; 8 plus second; zero when the EXIT bit is clear.
	/// </summary>
	public int          m_exit_jump;
	public ushort       m_ascr;
	public List<ObjInfo> m_objs;
	public List<EventInfo> m_events;
	public List<JumpInfo> m_jump;
	/// <summary>
	/// m_map_out and m_map_out2 hold separate objects with equal values, so changing an entry in
	/// one array leaves the other unchanged.
	/// </summary>
	public MapOut[]     m_map_out;
	public MapOut[]     m_map_out2;
	public List<TBox>   m_tbox;
	public EveCall      m_evecall;
	public int          m_door_se1;
	public int          m_door_se2;
	public int          m_tbox_se;

	public MapInfo()
	{}

	public static void Init()
	{
		m_map_info = Util.falloc("map_info.bin");
	}
	
	/// <summary>
	/// True when any bit of b is set in a.
	/// </summary>
	bool btst(int a, int b)
	{
		return ((a & b) != 0);
	}
	
	/// <summary>
	/// True only when every bit of b is set in a; used for the two-bit BH1B test.
	/// </summary>
	bool bequ(int a, int b)
	{
		return ((a & b) == b);
	}
	
	/// <summary>
	/// Drops the object, event, jump and map-out lists before a read; Init rebuilds those its data
	/// contains.
	/// </summary>
	void Term()
	{
		m_objs = null;
		m_events = null;
		m_jump = null;
		m_map_out = null;

	}
	
	/// <summary>
	/// Reads one map's record from the reader's position; eof is the byte offset where the record
	/// ends and only bounds the final jump list. Every field is a 16-bit little-endian word, so
	/// skipping or reordering any read shifts all later fields.
	/// </summary>
	void Init(BinaryReader f, int eof)
	{
		int     i;
		int     loop;
		
		Term();
		
		m_bg_flag = f.ReadInt16();
		m_map_name = f.ReadInt16();
		
		m_setting = f.ReadUInt16();
		m_setting_ex = f.ReadUInt16();

		// Without EX1, m_setting_ex2 stays 0 on the fresh instance GetMapInfo creates, so the
		// SLANT, EVECALL and AANM sections are then absent.
		if (btst(m_setting_ex, EX1))
		{
			m_setting_ex2 = (ushort)f.ReadInt16();
		}
		if (btst(m_setting_ex, SANM))
		{
			loop = f.ReadInt16();
			for (i = 0; i < loop; i++)
			{
			}
		}
		if (btst(m_setting_ex, OBJ))
		{
			m_objs = new List<ObjInfo>();

			loop = 0;

			// Template for omitted fields; it starts all zero with m_event -1, so an object
			// without the EVENT bit, read before any COPY record, gets event -1.
			ObjInfo check_flag = new ObjInfo();
			check_flag.m_event = -1;

			for (;;)
			{
				loop++;
				int flag = f.ReadInt16();
				// A leading word of 255 ends the object list and is not itself an object.
				if (flag == EOC)
					break;
				ObjInfo objInfo = new ObjInfo();
				objInfo.m_flag = flag;

				if (btst(objInfo.m_flag, FLAG))
				{
					objInfo.m_chk_flag = f.ReadInt16();
					objInfo.m_flag_low = f.ReadInt16();
					// The stored upper bound is inclusive; adding 1 makes m_flag_hi exclusive for
					// the check below, e.g. stored 3 and 5 give low 3, hi 6.
					objInfo.m_flag_hi = f.ReadInt16() + 1;
				}
				else
				{
					objInfo.m_chk_flag = check_flag.m_chk_flag;
					objInfo.m_flag_low = check_flag.m_flag_low;
					objInfo.m_flag_hi = check_flag.m_flag_hi;
				}
				if (btst(objInfo.m_flag, POS))
				{
					objInfo.m_x = f.ReadInt16();
					objInfo.m_y = f.ReadInt16();
					objInfo.m_dir = f.ReadInt16();
					// Maps stored codes 0, 64, 128 and 192 to 0, 1, 2 and 3; any other value is
					// kept as read.
					switch (objInfo.m_dir)
					{
					case 0:
						objInfo.m_dir = _1D; break;
					case DWN:
						objInfo.m_dir = _1L; break;
					case LF:
						objInfo.m_dir = _1R; break;
					case RT:
						objInfo.m_dir = _1U; break;
					}
					objInfo.m_spd = f.ReadInt16();

					int opflag1 = f.ReadInt16();
					int opflag2 = f.ReadInt16();
					int opflag3 = f.ReadInt16();
					// The three option words become bits: a nonzero first sets PALD, a nonzero
					// second sets PALU, and a zero third sets ANMSTP.
					if (opflag1 != 0)
					{
						objInfo.m_obj_flags |= PALD;
					}
					if (opflag2 != 0)
					{
						objInfo.m_obj_flags |= PALU;
					}
					if (opflag3 == 0)
					{
						objInfo.m_obj_flags |= ANMSTP;
					}
				}
				else
				{
					objInfo.m_x = check_flag.m_x;
					objInfo.m_y = check_flag.m_y;
					objInfo.m_dir = check_flag.m_dir;
					objInfo.m_spd = check_flag.m_spd;

					objInfo.m_obj_flags = check_flag.m_obj_flags;
				}
				if (btst(objInfo.m_flag, PIC))
				{
					objInfo.m_pic = f.ReadInt16();
				}
				else
				{
					objInfo.m_pic = check_flag.m_pic;
				}
				if (btst(objInfo.m_flag, EVENT))
				{
					objInfo.m_event = f.ReadInt16();
				}
				else
				{
					objInfo.m_event = check_flag.m_event;
				}
				if (btst(objInfo.m_flag, MV))
				{
					objInfo.m_event_type = f.ReadInt16();
					objInfo.m_collision_type = f.ReadInt16();
					objInfo.m_move_ptn = f.ReadInt16();
				}
				else
				{
					objInfo.m_event_type = check_flag.m_event_type;
					objInfo.m_collision_type = check_flag.m_collision_type;
					objInfo.m_move_ptn = check_flag.m_move_ptn;
				}

				// The template is updated before the flag check below, so later records inheriting
				// from it get the event and collision types as read, not zeroed ones.
				if (btst(objInfo.m_flag, COPY))
				{
					check_flag.m_pic = objInfo.m_pic;
					check_flag.m_x = objInfo.m_x;
					check_flag.m_y = objInfo.m_y;
					check_flag.m_event = objInfo.m_event;
					check_flag.m_dir = objInfo.m_dir;
					check_flag.m_event_type = objInfo.m_event_type;
					check_flag.m_collision_type = objInfo.m_collision_type;
					check_flag.m_move_ptn = objInfo.m_move_ptn;
					check_flag.m_chk_flag = objInfo.m_chk_flag;
					check_flag.m_flag_low = objInfo.m_flag_low;
					check_flag.m_flag_hi = objInfo.m_flag_hi;
					check_flag.m_obj_flags = objInfo.m_obj_flags;
					check_flag.m_spd = objInfo.m_spd;
				}
				if (m_scenarioflag_sensitive)
				{
					if (btst(objInfo.m_flag, CHK))
					{
						// With low 3 and hi 6, flag values 3 to 5 pass; a value of 2 or 6 disables
						// the object by zeroing its event and collision types.
						int v = GameCore.GetFlag(objInfo.m_chk_flag);
						if (v < objInfo.m_flag_low || v >= objInfo.m_flag_hi)
						{
							objInfo.m_event_type = 0;
							objInfo.m_collision_type = 0;
							objInfo.m_flag_ok = false;
						}
						else
						{
							objInfo.m_flag_ok = true;
						}
					}
					else
					{
						objInfo.m_flag_ok = true;
					}
				}
				else
				{
					objInfo.m_flag_ok = true;
				}
				m_objs.Add(objInfo);
			}
		}
		if (btst(m_setting_ex, BOX))
		{
			int tcnt, flag;
			tcnt = f.ReadInt16();
			flag = f.ReadInt16();
			// The sound value is stored one lower than used, so 1 is added; the door sounds below
			// follow the same rule.
			int se = f.ReadInt16() + 1;
			m_tbox_se = se;

			m_tbox = new List<TBox>();
			// Six words per box, tcnt boxes; the flag word read before them is not kept.
			for (i = 0; i < tcnt; i++)
			{
				TBox box = new TBox();
				m_tbox.Add(box);
				box.m_flag = f.ReadInt16();
				box.m_val = f.ReadInt16();
				box.m_tflag = f.ReadInt16();
				box.m_x = f.ReadInt16();
				box.m_y = f.ReadInt16();
				box.m_gid = f.ReadInt16();
			}
		}
		// BOUT, ADDSUB, ACTMAP and CANM data is read only to move the reader past it.
		if (btst(m_setting_ex, BOUT))
		{
			int tcnt, flag;
			int idx, mpn, x1, y1;
			tcnt = f.ReadInt16();
			flag = f.ReadInt16();
			idx = f.ReadInt16();
			mpn = f.ReadInt16();
			x1 = f.ReadInt16();
			y1 = f.ReadInt16();
		}
		if (btst(m_setting_ex, ADDSUB))
		{
			int flag;
			flag = f.ReadInt16();

			// Bit 32 of this section's flag adds three words before the fixed four.
			if ((flag & 32) != 0)
			{
				int op, val;
				op = f.ReadInt16();
				val = f.ReadInt16();
				int chk = f.ReadInt16();
			}

			int chk_flag, flag_low, flag_hi;

			chk_flag = f.ReadInt16();
			flag_low = f.ReadInt16();
			flag_hi = f.ReadInt16();

			int add_pic = f.ReadInt16();
		}

		if (btst(m_setting_ex, ACTMAP))
		{
			loop = f.ReadInt16();

			// Seven words per entry, repeated for the count just read.
			for (int n = 0; n < loop; n++)
			{
				int flag;
				int op, val;

				flag = f.ReadInt16();
				op = f.ReadInt16();
				val = f.ReadInt16();
				int chk_flag, flag_low, flag_hi;

				chk_flag = f.ReadInt16();
				flag_low = f.ReadInt16();
				flag_hi = f.ReadInt16();
				
				int act_pic = f.ReadInt16();
				
			}
		}

		if (btst(m_setting_ex, CANM))
		{
			int tcnt = f.ReadInt16();
		}

		if (btst(m_setting_ex, EXIT))
		{
			m_exit_jump = f.ReadInt16();
			// For example, words 3 and 5 give 3 << 8 plus 5 = 773.
			m_exit_jump = (m_exit_jump << 8) + f.ReadInt16();
		}
		else
		{
			m_exit_jump = 0;
		}

		if (btst(m_setting_ex, ASCR))
		{
			m_ascr = (ushort)f.ReadInt16();
		}
		if (btst(m_setting_ex, MOUT))
		{
			m_map_out = new MapOut[4];
			m_map_out2 = new MapOut[4];
			for (i = 0; i < 4; i++)
			{
				MapOut map_out = new MapOut();
				MapOut map_out2 = new MapOut();

				// Each of the four entries is two words, an event and an op, written into both
				// arrays.
				map_out2.m_ev = map_out.m_ev = (int)f.ReadInt16();
				map_out2.m_op = map_out.m_op = (int)f.ReadInt16();

				m_map_out[i] = map_out;
				m_map_out2[i] = map_out2;
			}
		}

		if (btst(m_setting_ex, BATTLE))
		{
			// With bit 256 also set, the section is one word; otherwise it is four words, the last
			// two being the monster and dungeon levels.
			if (bequ(m_setting_ex, BH1B))
			{
				f.ReadInt16();
			}
			else
			{
				f.ReadInt16();
				f.ReadInt16();
				m_monster_lv = (ushort)f.ReadInt16();
				m_dungeon_lv = (ushort)f.ReadInt16();
			}
		}

		if (btst(m_setting_ex, REWR))
		{
			int flag = f.ReadInt16();

			// Sub-sections are read in the order REWR3, REWR2, REWR1, REWRI, each a count word,
			// then three words per entry.
			if (btst(flag, REWR3))
			{
				int cnt = f.ReadInt16();
				// When bit 128 of a count is set, no entries follow that count; the same rule
				// holds for each sub-section.
				if (!btst(cnt, 128))
				{
					for (i = 0; i < cnt; i++)
					{
						int country = f.ReadInt16();
						int item = f.ReadInt16();
						int dispid = f.ReadInt16();
					}
				}
			}

			if (btst(flag, REWR2))
			{
				int cnt = f.ReadInt16();
				if (!btst(cnt, 128))
				{
					for (i = 0; i < cnt; i++)
					{
						int val = f.ReadInt16();
						int dummy1 = f.ReadInt16();
						int dummy2 = f.ReadInt16();
					}
				}
			}

			if (btst(flag, REWR1))
			{
				int cnt = f.ReadInt16();
				if (!btst(cnt, 128))
				{
					for (i = 0; i < cnt; i++)
					{
						int val = f.ReadInt16();
						int dummy1 = f.ReadInt16();
						int dummy2 = f.ReadInt16();
					}
				}
			}

			if (btst(flag, REWRI))
			{
				int cnt = f.ReadInt16();
				if (!btst(cnt, 128))
				{
					for (i = 0; i < cnt; i++)
					{
						int val = f.ReadInt16();
						int dummy1 = f.ReadInt16();
						int dummy2 = f.ReadInt16();
					}
				}
			}
		}

		if (btst(m_setting_ex, DOOR))
		{
			int flag = f.ReadInt16();
			int se1 = f.ReadInt16() + 1;
			int se2 = f.ReadInt16() + 1;

			m_door_se1 = se1;
			m_door_se2 = se2;
		}

		if (btst(m_setting_ex2, SLANT))
		{
			int flag = f.ReadInt16();
		}

		// The only ex2 section that is kept: event code, interval, random switch and random range,
		// in that order.
		if (btst(m_setting_ex2, EVECALL))
		{
			m_evecall = new EveCall();
			m_evecall.m_event_code = f.ReadInt16();
			m_evecall.m_iterval = f.ReadInt16();
			m_evecall.m_random_sw = f.ReadInt16();
			m_evecall.m_random_range = f.ReadInt16();
		}

		if (btst(m_setting_ex, BACK))
		{
			f.ReadInt16();
			f.ReadInt16();
			f.ReadInt16();
		}

		// After a leading word, entries follow until a word equal to 0xfe; each entry is nine
		// words, the first being the word just tested.
		if (btst(m_setting_ex2, AANM))
		{
			int all_loop = f.ReadInt16();
			int val = 0;

			while (val != 0xfe)
			{
				Debug.Log("MapInfo:AANM");
				val = f.ReadInt16();
				Debug.Log(val.ToString("X2"));
				if (val != 0xfe)
				{
					int aanm_ptn = val;
					int aanm_wait = f.ReadInt16();
					int aanm_x = f.ReadInt16();
					int aanm_y = f.ReadInt16();
					int aanm_pal = f.ReadInt16();
					int aanm_chk = f.ReadInt16();
					int aanm_fmin = f.ReadInt16();
					int aanm_fmax = f.ReadInt16();
					int aanm_sval = f.ReadInt16();
				}
			}
		}
		//	MapEvent read

		m_events = new List<EventInfo>();
		m_jump = new List<JumpInfo>();


		for (;;)
		{
			// Events are unsigned pairs of number and op, read until a number of 255; the list
			// index is the id GetEventInfo takes.
			int no = f.ReadUInt16();
			if (no == EOC)
				break;
			EventInfo eve = new EventInfo();
			eve.m_event = no;
			eve.m_op = f.ReadUInt16();
			m_events.Add(eve);
		}

		//	GotoInfo read

		while (f.BaseStream.Position < eof)
		{
			// Jump records of four words fill the rest of the map's record up to eof; their list
			// index is the id GetJumpInfo takes.
			JumpInfo jmp = new JumpInfo();
			jmp.m_map = f.ReadInt16();
			jmp.m_dir = f.ReadInt16();
			jmp.m_x = f.ReadInt16();
			jmp.m_y = f.ReadInt16();
			m_jump.Add(jmp);
		}
	}
	
	//	get EventInfo
	public EventInfo GetEventInfo(int id)
	{
		// An id at or past the count is logged with the list size and yields null, so callers must
		// check for null.
		if (id < m_events.Count)
		{
			return m_events[id];
		}
		Debug.Log("event_num=" + m_events.Count);
		return null;
	}

	public JumpInfo GetJumpInfo(int id)
	{
		if (id < m_jump.Count)
		{
			return m_jump[id];
		}
		// Same lookup as GetEventInfo, but an id at or past the count is logged as an error.
		Debug.LogError("jump_num=" + m_jump.Count);
		return null;
	}

	public JumpInfo GetGlobalJumpInfo(int id)
	{
		JumpInfo jmp = new JumpInfo();
		// Each global entry is four consecutive values, map, dir, x and y; id 2 reads indices 8 to
		// 11. A new object is built on each call.
		int val = id * 4;

		jmp.m_map = Data.glb_jump[val];
		jmp.m_dir = Data.glb_jump[val + 1];
		jmp.m_x = Data.glb_jump[val + 2];
		jmp.m_y = Data.glb_jump[val + 3];

		return jmp;
	}

	//	read MapInformation
	public static MapInfo GetMapInfo(int no)
	{
		MapInfo map_info = new MapInfo();
		BinaryReader f = new BinaryReader(new MemoryStream(m_map_info));

		// The buffer starts with a table of ushort offsets counted in 16-bit words; map no runs
		// from entry no to entry no + 1, e.g. entries 40 and 52 give bytes 80 to 104.
		f.BaseStream.Seek(no * 2, SeekOrigin.Begin);
		ushort s_ofst = f.ReadUInt16();
		f.BaseStream.Seek((no + 1) * 2, SeekOrigin.Begin);
		ushort e_ofst = f.ReadUInt16();
		// A decreasing pair is treated as a 256-word record so the read can still proceed.
		if (e_ofst < s_ofst)
		{
			Debug.LogWarning("MapInfo:Offeet Error!!!");
			e_ofst = (ushort)(s_ofst + 256);
		}
		f.BaseStream.Seek(s_ofst * 2, SeekOrigin.Begin);
		// The end is passed in bytes because Init compares it with the stream position.
		map_info.Init(f, e_ofst * 2);
		return map_info;
	}
}
