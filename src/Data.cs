/*
 * Loads fixed data files: 256 palettes of 16 RGBA colours, little-endian word tables for object
 * types, jumps and areas, a list of zero-terminated names, and shadow and water textures. Init
 * must run first, because the tables and the shared shape buffer start out null. GetObjShapeMove
 * picks a frame number from one direction's sequence and passes it to GetObjShape, which fills in
 * and returns one shared ObjShapeData instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Data
{
	public Data()
	{
	}
	
	public static UInt16[]	objtype = null;
	public static UInt16[]	glb_jump = null;
	// glb_jump の並び (1件 END 語)
	public enum GLB_JUMP
	{
		MAP,
		DIR,
		X,
		Y,
		/// <summary>
		/// Because END equals 4, it serves as the record stride: field f of record n is glb_jump[n
		/// * 4 + f].
		/// </summary>
		END
	}
	public static UInt16[]	area_data = null;
	
	public static Texture2D	mon_shadow1 = null;
	public static Texture2D	mon_shadow2 = null;
	public static Texture2D	mon_shadow3 = null;
	
	public static Texture2D	ch_water1 = null;
	public static Texture2D	ch_water2 = null;

	public	const int COM_INIT_DATA = 0;
	public	const int BUTAI_DATA = 272;
	public	const int SIKI_B_DATA = 656;
	public	const int SIKI_DATA = 668;
	public	const int SIKI2_DATA = 3728;
	public	const int FORM_DATA = 4498;
	public	const int BATTLE_THINK = 5522;
	public	const int SINARIO_DATA = 16470;
	public	const int SINARIO_VCT_TBL = 18262;
	public	const int FORM_VCT_TBL = 18322;
	public	const int HIT_WIZ_TBL = 18386;
	public	const int COM_WIZ_TBL = 18586;
	public	const int HIT_DEF_BACK = 18686;
	public	const int COM4_LIFE_DEC = 18688;
	public	const int EFECT_DATA = 18689;
	public	const int UNIT_PAL_DATA = 19329;
	public	const int UNIT_CGX_VCT = 19377;
	public	const int UNIT_ANM_DATA = 19457;
	public	const int IDMAP_DATA = 19537;
	public	const int IDMAP_TBL = 21457;
	public	const int COMCNT_TBL = 21617;
	public	const int GIFT_DATA = 21817;
	public	const int COM_EFECT = 21868;
	public	const int COM_MENU_JIN = 21918;
	public	const int COM_PCT = 22270;
	public	const int START_MESS_TBL = 22302;
	public	const int TOSEKI_X = 22362;
	public	const int YUMI_X = 22368;
	public	const int TOSEKI_A = 22374;
	public	const int BAKURETU_MON = 22375;
	public	const int MON_X = 22377;
	public	const int MON_Y = 22379;
	public	const int FUKU_X = 22381;
	public	const int FUKU_Y = 22383;
	public	const int SCR_CHG = 22385;
	public	const int NAME_TYPE = 22409;
	public	const int NAME_CNT = 22459;
	public	const int com_narabi = 22473;
	public	const int ITEM_STR = 22523;
	public	const int ITEM_DEF = 22524;
	public	const int ITEM_HP = 22525;
	public	const int TOSEKI_DEF = 22526;
	
	private	const int offset_obj_type_tbl	= 0;
	private	const int offset_obj_nara0_0	= 4544;
	private	const int offset_obj_type_kage	= 22438;
	private	const int offset_atarihan		= 4300;
	private	const int offset_atarihan_toumei	= 4310;
	private	const int offset_sin				= 23066;
	private	const int offset_x_tbl	= 23248;
	private	const int offset_flip_tbl	= 22554;

#region SHAPE_FUNCTION
	/// <summary>
	/// Returns the stored 16-colour array itself, so writing to it changes that palette for every
	/// later caller.
	/// </summary>
	public static UnityEngine.Color32[] GetPalette(int pal_no)
	{
		return obj_palette[pal_no];
	}
	
	public static UnityEngine.Color32[] GetObjPalette(int obj_no)
	{
		// Character.m_pic_d holds four values per object, and the fourth (index 3) is the palette
		// number.
		int	pal_no = Character.m_pic_d[obj_no * 4 + 3];
		return obj_palette[pal_no];
	}
	
	static private ObjShapeData make_test_data()
	{
		ObjShapeData ret = new ObjShapeData();
		ret.m_tbl_x = 4;
		ret.m_tbl_y = 4;
		ret.m_tbl = new ushort[]{	0	,	1	,	2	,	3	,
									16	,	17	,	18	,	19	,
									4	,	5	,	6	,	7	,
									20	,	21	,	22	,	23	};
		ret.m_data = new ObjShapeData.SpriteData[1];
		ret.m_data[0] = new ObjShapeData.SpriteData();

		ret.m_data[0].m_x 	= -16;
		ret.m_data[0].m_y 	= -24;
		ret.m_data[0].m_attr	= (1<<8);

		return ret;
	}
	
	static public ObjShapeData GetObjShapeMove(int obj_type 	,int dir ,int ptn_no ,bool dash)
	{
		// The object's record starts with the shape-table pointer that GetObjShape reads, so the
		// direction lists begin one word later.
		int i = objtype[obj_type * 2];

		i++;	//[0]	data pointer
		int	len = 0;
		int shape_no = 0;
		int array_pos = 0;
		
		// When dashing, directions 2 and 3 become 5 and 6, which selects the lists stored after
		// the plain ones.
		if(dash){
			if((dir == 2) || (dir == 3)){
				dir += 3;
			}
		}
		
		// Each list is a length word followed by that many frame numbers. For example, with
		// lengths 3 and 4 and dir 1, list 1's frames begin at record+6 and len ends as 4.
		do{
			len = objtype[i];
			i++;
			if(shape_no == dir){
				array_pos = i;
			}
			i += len;
			shape_no ++;
		}while(shape_no <= dir);
		
		if(ptn_no >= len){
			// The pattern wraps within the list, so pattern 5 of a 4-frame list becomes frame 1.
			ptn_no %= len;
		}
		
		int anm_no = objtype[array_pos + ptn_no];
		
		return GetObjShape(obj_type ,anm_no);
	}
	
	static public ObjShapeData GetObjShape(int obj_type ,int shape_no)
	{
		int addr = objtype[obj_type * 2];

		// This table holds two words per shape: the address of a tile layout, then the address of
		// a sprite list.
		int table_ptr = objtype[addr];
		addr++;	//[0]	data pointer
		ushort val = objtype[table_ptr + shape_no * 2];
		ushort addr2 = objtype[table_ptr + shape_no * 2 + 1];
		
		// A sprite list is a count followed by x, y and attribute words for each sprite, with x
		// and y read as signed shorts.
		int ndata = objtype[(int)addr2];
		addr2++;
		
		// The same instance is reused on every call, so the next call overwrites a shape returned
		// earlier.
		ObjShapeData ret = s_shape_data;
		ret.m_uid = (obj_type << 16) | shape_no;
		ret.m_ndata = ndata;
		ret.m_npoly = 0;
		for(int i = 0;i < ndata;i++){
			ret.m_data[i].m_x		= (short)objtype[addr2+i*3];
			ret.m_data[i].m_y		= (short)objtype[addr2+i*3+1];
			ret.m_data[i].m_attr	= (short)objtype[addr2+i*3+2];
			// When attribute bit 8 is set, the sprite adds 16 to m_npoly instead of 1, so m_npoly
			// can exceed m_ndata.
			switch((ret.m_data[i].m_attr >> 8) & 0x1){
			case (0x0):
				ret.m_npoly += 1;
				break;
			case (0x1):
				ret.m_npoly += (16);
				break;
			}
		}
		
		// The layout's first word holds the width in its low four bits and the height above them.
		// For example, 0x34 gives 4 by 3, and 12 cell words follow it.
		ret.m_tbl_x = objtype[val] & 15;
		ret.m_tbl_y = objtype[val] >> 4;
		ndata = ret.m_tbl_x * ret.m_tbl_y;
	
		for(int i = 0;i < ndata;i++){
			ret.m_tbl[i] = objtype[val + i + 1];
		}
		return ret;
	}
#endregion

//必要あればデータ構造を実装
	public class ObjShapeData
	{
		public class SpriteData
		{
			public short		m_x;
			public short		m_y;
			public short		m_attr;
		}
		public int		m_ndata;
		public SpriteData[]	m_data;
		public int		m_tbl_x;
		public int		m_tbl_y;
		public ushort[]	m_tbl;
		public int		m_npoly;
		/// <summary>
		/// Holds the object type in the high 16 bits and the shape number in the low 16 bits.
		/// </summary>
		public int		m_uid;
	}
	
	public static Color32[][]	obj_palette = new Color32[256][];
	public static List<string> s_script_name = new List<string>();
	static private ObjShapeData	s_shape_data;
	
	static public void Init()
	{
		//OBJ用パレットテーブル
		byte[] data = Util.falloc("obj/obj_palette.bin");
		
		Color32	color = new Color32();
		int	oset = 0;
		// Each colour takes four bytes in r, g, b, a order, so the file must hold at least 256 ×
		// 16 × 4 = 16384 bytes.
		for(int i = 0;i < 256;i++){
			obj_palette[i] = new Color32[16];
			for(int j = 0;j < 16;j++){
				color.r = data[oset];
				color.g = data[oset+1];
				color.b = data[oset+2];
				color.a = data[oset+3];
				oset += 4;
				obj_palette[i][j] = color;
			}
		}
		
		data = Util.falloc("objtype.bin");
		
		objtype = new UInt16[data.Length/2];
		for(int i = 0;i < objtype.Length;i++){
			// For example, the bytes 0x34 then 0x12 give 0x1234; a trailing odd byte is dropped by
			// the halved length.
			objtype[i] = (UInt16)((data[i*2+1] << 8) | data[i*2]);
		}
		
		data = Util.falloc("map_jump.bin");
		
		glb_jump = new UInt16[data.Length/2];
		for(int i = 0;i < glb_jump.Length;i++){
			glb_jump[i] = (UInt16)((data[i*2+1] << 8) | data[i*2]);
		}
		
		data = Util.falloc("area_data.bin");
		
		area_data = new UInt16[data.Length/2];
		for(int i = 0;i < area_data.Length;i++){
			area_data[i] = (UInt16)((data[i*2+1] << 8) | data[i*2]);
		}
		
		Stream	stream = Util.fopen("mes_list.bin");
		BinaryReader	reader = new BinaryReader(stream);
		// Zero bytes between names are skipped, so empty names never enter the list and indices
		// count only non-empty names.
		while(reader.BaseStream.Position < reader.BaseStream.Length){
			byte c = reader.ReadByte();
			if(c != 0){
				StringBuilder name = new StringBuilder();
				while(c != 0){
					name.Append((char)c);
					c = reader.ReadByte();
				}
				
				s_script_name.Add(name.ToString());
			}
		}

		mon_shadow1 = GS.load_texture("etc/mon_shadow1.png" ,false);
		// Point filtering keeps texels sharp and unblended when the texture is scaled.
		mon_shadow1.filterMode = FilterMode.Point;
		mon_shadow2 = GS.load_texture("etc/mon_shadow2.png" ,false);
		mon_shadow2.filterMode = FilterMode.Point;
		mon_shadow3 = GS.load_texture("etc/mon_shadow3.png" ,false);
		mon_shadow3.filterMode = FilterMode.Point;
		
		ch_water1 = GS.load_texture("etc/ch_water1.png" ,false);
		ch_water1.filterMode = FilterMode.Point;
		ch_water2 = GS.load_texture("etc/ch_water2.png" ,false);
		ch_water2.filterMode = FilterMode.Point;
		
		// GetObjShape writes into these arrays without resizing them, so a shape can hold at most
		// 32 sprites and 64 layout cells.
		s_shape_data = new ObjShapeData();
		s_shape_data.m_data = new ObjShapeData.SpriteData[32];
		for(int i = 0;i < s_shape_data.m_data.Length;i++){
			s_shape_data.m_data[i] = new ObjShapeData.SpriteData();
		}
		s_shape_data.m_tbl = new ushort[64];
	}
	
	static public string GetScriptName(int no)
	{
		// An out-of-range number, including any number before Init fills the list, returns
		// "no_script" instead of throwing.
		if(no < 0 || no >= s_script_name.Count){
			return "no_script";
		}
		return s_script_name[no];
	}
	
}
