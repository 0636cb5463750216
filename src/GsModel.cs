/*
 * Loads a chunked binary model from a byte array into materials, textures, meshsets and a tree of
 * transform objects. It then builds Unity meshes and materials from that data and draws the
 * objects. ModelInit reads the chunks and links objects by 1-based indexes, then connects each
 * object to its meshset and creates materials. Draw walks every object, recomputes world matrices
 * through the parent chain and submits each submesh with Graphics.DrawMesh. Clone makes a model
 * that shares materials, textures and meshsets with its source but owns copied objects, which is
 * why Term releases resources only for non-clones.
 */
using UnityEngine;
using System.IO;

public class GsModel
{
	/// <summary>
	/// Material record read from one MDMT entry; tex_id holds indexes into the model's m_tex, and
	/// init_material turns the record into the Unity material kept in m_mtl.
	/// </summary>
	public class GsMaterial
	{
		public Color	ambient;
		public Color	diffuse;
		public Color	specular;
		public Color	emission;
		public int		flags;
		public int		blend;
		public string	name;
		public uint		mtl_id;
		public uint		ntex;
		public Material m_mtl;

		/// <summary>
		/// Four texture slots are always read from the file, but only slot 0 is bound, and only
		/// when ntex is 1.
		/// </summary>
		public ushort[]	tex_id = new ushort[4];
		public ushort[]	tex_flag = new ushort[4];
		
	public Vector2		uv_offset = new Vector2();
	
	public GsModel.GsMaterial Clone() {
		return new GsModel.GsMaterial();
	}
	
	};

	/// <summary>
	/// One submesh: idx holds triangle indexes into its meshset's vertex arrays, mtl_id picks the
	/// entry of the model's m_mtl it draws with, and m_mesh is the Unity mesh built from both.
	/// </summary>
	public class GsMesh
	{
		public int			flag;
		public ushort		mtl_id;
		public ushort		nidx;
		public int[]		idx;
		public Mesh			m_mesh;
		
	};

	/// <summary>
	/// Vertex data shared by the GsMesh entries in mesh; vtx, uv and color each hold nvtx items and
	/// are pushed into every submesh's Unity mesh again each time it is drawn.
	/// </summary>
	public class GsMeshset
	{
		public int			flag;
		public uint			nvtx;
		public ushort		nmesh;
		public GsMesh[]		mesh;

		public Vector3[]	vtx;
		public Vector2[]	uv;		// tex coord
		/// <summary>
		/// ModelInit never fills uv2; it reaches the meshes only when something else sets it.
		/// </summary>
		public Vector2[]	uv2;
		public Color32[]	color;
	};

	/// <summary>
	/// Transform node in a first-child / next-sibling tree; pos, rot and scl rebuild local_mtx
	/// lazily through FLG_OBJ_LOCAL_DIRTY, and world_mtx is the parent's world matrix times
	/// local_mtx.
	/// </summary>
	public class GsObj
	{
		public Quaternion	rot = Quaternion.identity;
		public Vector3		pos;
		public Vector3		scl = Vector3.one;
		public int			flag;

		public GsObj		parent;
		public GsObj		child;
		public GsObj		sibling;

		public short		id;
		public ushort		uid;

		/// <summary>
		/// Index into the model's m_meshset; DrawObj draws with this index rather than the meshset
		/// field.
		/// </summary>
		public ushort		meshset_id;
		public ushort		base_mtx_id;

		public GsMeshset	meshset;

		public string		name;
		public Matrix4x4	local_mtx = Matrix4x4.identity;
		public float		alpha = 1f;
		public int			user_work;

		public Matrix4x4	world_mtx = Matrix4x4.identity;
		

	/// <summary>
	/// Copies every field into a new object with FLG_OBJ_CLONE added; parent, child and sibling
	/// still point at the source model's objects, so GsModel.Clone runs Reparent afterwards to
	/// relink them.
	/// </summary>
	public GsModel.GsObj Clone() {
		GsModel.GsObj	ret = new GsModel.GsObj();
		ret.flag =flag|FLG_OBJ_CLONE;
		ret.pos =pos;
		ret.rot =rot;
		ret.scl =scl;
		ret.parent =parent;
		ret.child =child;
		ret.sibling =sibling;
		ret.alpha =alpha;
		ret.id =id;
		ret.uid =uid;
		ret.meshset_id =meshset_id;
		ret.base_mtx_id =base_mtx_id;
		ret.local_mtx =local_mtx;
		ret.name =name;
		ret.user_work =user_work;
		ret.world_mtx =world_mtx;
		ret.meshset = meshset;
		return ret;
	}

	/// <summary>
	/// Builds local_mtx as TRS(pos, rot, scl) times TRS(_pos, _rot, _scl), so the given transform
	/// applies first in the object's own space; clearing the dirty flag keeps CalcObjWorldMatrix
	/// and UpdateWorldMatrix from overwriting it until a setter changes a component.
	/// </summary>
	public void ReCalcLocalMatrix(Vector3 _pos, Quaternion _rot, Vector3 _scl)
	{
		Matrix4x4	org_mtx = new Matrix4x4();
		org_mtx.SetTRS(_pos,_rot,_scl);

		local_mtx.SetTRS(pos,rot,scl);
		local_mtx = local_mtx * org_mtx;
		flag &= ~FLG_OBJ_LOCAL_DIRTY;
	}

	/// <summary>
	/// Each setter marks the local matrix dirty only when a component differs exactly, so repeating
	/// the same value costs no rebuild.
	/// </summary>
	public void SetPos(Vector3 _pos) {
		if (pos.x != _pos.x || pos.y != _pos.y || pos.z != _pos.z) {
			pos = _pos;
			flag |= FLG_OBJ_LOCAL_DIRTY;
		}
	}
	public void SetRot(Quaternion _rot) {
		if (rot.x != _rot.x || rot.y != _rot.y || rot.z != _rot.z || rot.w != _rot.w) {
			rot = _rot;
			flag |= FLG_OBJ_LOCAL_DIRTY;
		}
	}
	public void SetScl(Vector3 _scl) {
		if (scl.x != _scl.x || scl.y != _scl.y || scl.z != _scl.z) {
			scl = _scl;
			flag |= FLG_OBJ_LOCAL_DIRTY;
		}
	}

	public Vector3 GetPos() {
		return pos;
	}
	public Quaternion GetRot() {
		return rot;
	}
	public Vector3 GetScl() {
		return scl;
	}

	public void SetVisible(bool sw) {
		if (sw) {
			flag &= ~FLG_OBJ_HIDE;
		}else{
			flag |= FLG_OBJ_HIDE;
		}
	}
	public bool IsVisible() {
		return (flag & FLG_OBJ_HIDE) == 0;
	}
	public GsMeshset GetMeshset() {
		return meshset;
	}
	
	/// <summary>
	/// Walks the child link and then the sibling chain, so idx 0 is the first child; an index past
	/// the end logs and returns null.
	/// </summary>
	public GsModel.GsObj GetChild(int idx) {
		GsModel.GsObj	wk = this.child;
		int		i = 0;
		while(wk != null) {
			if (i == idx) {
				return wk;
			}
			i ++;
			wk = wk.sibling;
		}
		Debug.Log("get child fail");
		return null;
	}

	/// <summary>
	/// Returns the position of the first child with this name, counted in the same sibling order
	/// GetChild uses, or -1 if none matches.
	/// </summary>
	public int GetChildID(string name) {
		GsModel.GsObj	wk = this.child;
		int		i = 0;
		while(wk != null) {
			if (wk.name == name) {
				return i;
			}
			i ++;
			wk = wk.sibling;
		}
		Debug.Log("get child fail");
		return -1;
	}
	}

	public class GsTexture
	{
		public string			name;
		public string			fname;
		public Texture2D		m_tex;
		
	};

/// <summary>
/// Bit masks for GsMaterial.flags, GsObj.flag and GsModel.m_flag; within GsModel only
/// FLG_OBJ_CLONE, FLG_OBJ_LOCAL_DIRTY, FLG_OBJ_HIDE and FLG_MODEL_CLONE are set or tested.
/// </summary>
public const int		FLG_MTL_NOLIGHT			= (1 << 0);
public const int		FLG_MTL_DOUBLE			= (1 << 1);
public const int		FLG_MTL_BUMP			= (1 << 2);
public const int		FLG_MTL_SPC				= (1 << 3);
public const int		FLG_MTL_ENV				= (1 << 4);
public const int		FLG_MTL_NFOG			= (1 << 5);	// fogNeverColor

public const int		FLG_MTL_TRANS			= (1 << 8);
public const int		FLG_MTL_TRANS_ADD		= (1 << 9);
public const int		FLG_MTL_TRANS_ADD2		= (1 << 10);
public const int		FLG_MTL_TRANS_SUB		= (1 << 11);
public const int		FLG_MTL_TRANS_SUB2		= (1 << 12);

public const int		FLG_MTL_ANIM			= (1 << 15);

public const int		FLG_MTL_FLOOR			= (1 << 16);	// floor ( render after both objects and bg decos )
public const int		FLG_MTL_ATEST			= (1 << 17);	// use alpha test
public const int		FLG_MTL_CROSS			= (1 << 20);	// cross render polygon ( double render )
public const int		FLG_MTL_VCOLOR			= (1 << 21);	// valid vertex color



public const int		FLG_OBJ_CLONE			= (1 <<  0);	// is cloned
public const int		FLG_OBJ_LOCAL_DIRTY		= (1 <<  1);	// local is dirty

public const int		FLG_OBJ_HAS_POSE		= (1 <<  3);
public const int		FLG_OBJ_EMESH			= (1 <<  4);	// this mesh is used environment mapping
public const int		FLG_OBJ_HIDE			= (1 <<  5);
public const int		FLG_OBJ_SHAPE			= (1 <<  6);	// has shapekey
public const int		FLG_OBJ_LW				= (1 <<  7);	// use LW coordinate(meter)
public const int		FLG_OBJ_MOTION			= (1 <<  8);	// for normal motion
public const int		FLG_OBJ_LW2				= (1 <<  9);	// use SW coordinate(mm) but need to convert to 100 times
public const int		FLG_OBJ_CLONE_MESH		= (1 << 10);	// mesh is cloned
public const int		FLG_OBJ_MOTION_C		= (1 << 11);	// need to copy pos vector in over memory
public const int		FLG_OBJ_GOMI			= (1 << 12);	// we don't have to draw this object
public const int		FLG_OBJ_WORLD			= (1 << 13);	// this object is world mtx
public const int		FLG_OBJ_HIDE2			= (1 << 14);	// this object is hide (for old parameter)
public const int		FLG_OBJ_HAS_MESH		= (1 << 15);	// this object has mesh
public const int		FLG_OBJ_BILLBOARD_X		= (1 << 16);
public const int		FLG_OBJ_BILLBOARD_Y		= (1 << 17);
public const int		FLG_OBJ_BILLBOARD_Z		= (1 << 18);

public const int		FLG_MODEL_CLONE			= (1 <<  0);	// is cloned
	
	public int			m_flag;
	public ushort		m_version;
	
	public string m_name;
	
	/// <summary>
	/// m_nmset comes from the MDHD header and gates meshset connection and drawing, while
	/// m_nmeshset is the count read with the MDMS chunk and sizes m_meshset.
	/// </summary>
	public ushort		m_nobj;
	public ushort		m_nmtl;
	public ushort		m_nmset;
	public ushort		m_ntex;
	public ushort		m_nmeshset;


	public GsMaterial[]		m_mtl;
	public GsObj[]			m_obj;
	public GsTexture[]		m_tex;
	public GsMeshset[]		m_meshset;
	public GsObj			m_root_obj;
	
	/// <summary>
	/// Shared by all models: when set, Draw hangs each model's root under this object for the
	/// length of the draw.
	/// </summary>
	static	public GsObj	s_parent;
	
	public	string			m_fname;

	/// <summary>
	/// Set on clones to the model they were made from.
	/// </summary>
	public GsModel	m_org_model;
	public int		m_user_work;

	public	GsModel()
	{
	}

	// text

	private string get_string(ChunkFile f , long str_pos , ushort offset)
	{
		// Strings live in the MDST chunk; offset is relative to the str_pos that ModelInit
		// records.
		return f.getString(str_pos + offset);
	}

	// load

	public bool Load(string fname)
	{
		Debug.Log("Load model;" + fname);
		m_fname = fname;
		// Util.falloc returns null when the file cannot be read; nothing is parsed then and Load
		// reports failure.
		byte[]	data = Util.falloc(fname);
		if (data == null) {
			Debug.LogError("file not found " + fname);
			return false;
		}
		
		ModelInit(data);

		return true;
	}
	
	/// <summary>
	/// Returns a loaded model, or null if Load failed.
	/// </summary>
	static public GsModel CreateModel(string fname)
	{
		GsModel	model;
		
		model = new GsModel();
		
		if (model.Load(fname)) {
			return model;
		}
		
		return null;
	}

	/// <summary>
	/// Reads nmesh submeshes that follow the meshset's vertices in the MDMS chunk, each as flag,
	/// material id, index count and 16-bit indexes, then builds one Unity mesh per submesh over the
	/// meshset's arrays.
	/// </summary>
	private void read_mesh(ChunkFile fs , GsMeshset mset)
	{
		mset.mesh = new GsMesh[mset.nmesh];
	
		for (int j=0; j < mset.nmesh; j++) {
			GsMesh	mp;
			mp = new GsMesh();
			mp.flag= fs.ReadInt32();
			mp.mtl_id= fs.ReadUInt16();
			mp.nidx= fs.ReadUInt16();
			mp.idx = new int[mp.nidx];
			// Indexes come in threes; the second and third are swapped to reverse the winding
			// after ModelInit mirrors x. For example, file order 4,5,6 becomes triangle 4,6,5.
			for (int i=0; i < mp.nidx; i+=3) {
				// set index
				mp.idx[i+0] = (int)fs.ReadUInt16();
				mp.idx[i+2] = (int)fs.ReadUInt16();
				mp.idx[i+1] = (int)fs.ReadUInt16();
			}

			// create mesh
			Mesh	msh = new Mesh();
			msh.vertices = mset.vtx;
			msh.uv = mset.uv;
			if (mset.uv2 != null) {
				msh.uv2 = mset.uv2;
			}
			msh.colors32 = mset.color;
			msh.SetIndices(mp.idx , MeshTopology.Triangles , 0);
			mp.m_mesh = msh;

			// Pads the read position to a 4-byte boundary before the next submesh record.
			fs.Align(4);

			mset.mesh[j]= mp;
		}
	}

	/// <summary>
	/// Creates one FLD_NORMAL shader material per GsMaterial with culling off, named after it and
	/// tinted with its diffuse colour. It runs after every chunk is read, so m_tex is already
	/// filled when slot 0 is bound.
	/// </summary>
	private void init_material()
	{
		for (int i=0; i < m_nmtl; i++) {
			GsMaterial	mtl = m_mtl[i];
			mtl.m_mtl = ShaderUtil.CreateMaterial(ShaderUtil.Type.FLD_NORMAL);

			ShaderUtil.SetCullMode(mtl.m_mtl , UnityEngine.Rendering.CullMode.Off);
			mtl.m_mtl.name = mtl.name;
			mtl.m_mtl.color = mtl.diffuse;

			if (mtl.ntex == 1) {
				ShaderUtil.SetTexture(mtl.m_mtl , m_tex[mtl.tex_id[0]].m_tex);
			}
		}
	}

	/// <summary>
	/// Clones share m_mtl, m_meshset and m_tex with their source, so only a non-clone destroys the
	/// Unity materials and meshes and unloads its textures; m_mtl and m_tex are dropped afterwards.
	/// </summary>
	public void Term()
	{
		// for clone model do nothing!
		if (isClone()) {
			return;
		}

		// destory material+mesh
		for (int i=0; i < m_nmtl; i++) {
			if (m_mtl[i].m_mtl != null) {
				Util.Destroy( m_mtl[i].m_mtl);
			}
		}

		for (int i=0; i < m_meshset.Length; i++) {
			for (int j=0; j < m_meshset[i].mesh.Length; j++) {
				Util.Destroy( m_meshset[i].mesh[j].m_mesh);
			}
		}
		m_nmtl = 0;
		m_mtl = null;

		// unload texture
		for (int i=0; i < m_ntex; i++) {
			if (m_tex[i].m_tex != null) {
				GS.unload_texture(m_tex[i].fname, false);
			}
		}
		m_ntex = 0;
		m_tex = null;
	}

	/// <summary>
	/// Parses the model in two passes over one stream. chunk_body first scans for the MDST string
	/// chunk to set str_pos, then chunk_head reads every chunk and resolves names through
	/// get_string. Meshset connection and materials are finished after the loop.
	/// </summary>
	public void ModelInit(byte[] data)
	{
		Stream	stream = new MemoryStream(data);
		
		ChunkFile	chunk_head = new ChunkFile(stream);
		ChunkFile	chunk_body = new ChunkFile(stream);
		long	str_pos = 0;

		m_root_obj = new GsObj();
		// The root is a synthetic object kept outside m_obj; id -1 lets Reparent tell it apart.
		m_root_obj.id = -1;	// root is null

		// search MDST
		while (chunk_body.nextChunk()) {
			switch(chunk_body.getIDString()) {
			case "MDST":
				str_pos = chunk_head.Tell();
				break;
			}
		}

		// load chunk

		while (chunk_head.nextChunk()) {
			switch(chunk_head.getIDString()) {
			case "MDHD":
				m_flag = chunk_head.ReadInt32();
				m_version = chunk_head.ReadUInt16();
				// The name is stored as a 16-bit offset into the string chunk.
				m_name = get_string(chunk_body , str_pos , chunk_head.ReadUInt16());
				
				m_nobj = chunk_head.ReadUInt16();	// object count
				m_nmtl = chunk_head.ReadUInt16();	// mtl count
				m_nmset = chunk_head.ReadUInt16();	// meshset count
				m_ntex = chunk_head.ReadUInt16();	// texture count
				break;

			case "MDMT":
				m_nmtl = (ushort)chunk_head.ReadUInt32();
				m_mtl = new GsMaterial[m_nmtl];
				for (int i=0; i < m_nmtl; i++) {
					GsMaterial	mtl = new GsMaterial();

					mtl.ambient = chunk_head.readColorf();
					mtl.diffuse = chunk_head.readColorf();
					mtl.specular = chunk_head.readColorf();
					mtl.emission = chunk_head.readColorf();
					mtl.flags = chunk_head.ReadInt32();
					mtl.blend = chunk_head.ReadInt32();
					mtl.name = get_string(chunk_body , str_pos , (ushort)chunk_head.ReadUInt32());
					mtl.mtl_id = chunk_head.ReadUInt32();
					mtl.ntex = chunk_head.ReadUInt32();
					for (int j=0; j < 4; j++) {
						mtl.tex_id[j] = chunk_head.ReadUInt16();
						mtl.tex_flag[j] = chunk_head.ReadUInt16();
					}

					m_mtl[i] = mtl;
				}
				break;

			case "MDOB":
				m_nobj = (ushort)chunk_head.ReadUInt32();
				m_obj = new GsObj[m_nobj];

				// All objects are allocated before any are read, so the parent, child and sibling
				// indexes below can refer to earlier or later objects.
				int		obj_id;
				for(int i=0 ; i<m_nobj ; i++) {
					GsObj	obj = new GsObj();
					m_obj[i] = obj;
				}
		
				for(int i=0 ; i<m_nobj ; i++) {
					GsObj	obj = m_obj[i];

					obj.pos = chunk_head.readVector3();chunk_head.skip(4);
					obj.rot = chunk_head.readQuaternion();
					obj.scl = chunk_head.readVector3();chunk_head.skip(4);
					obj.flag = chunk_head.ReadInt32();
					obj.flag |= FLG_OBJ_LOCAL_DIRTY;	// need to build mtx
					// Links are 1-based with 0 meaning none. A parent of 0 hangs the object under
					// m_root_obj and 3 means m_obj[2], while a child or sibling of 0 becomes null.
					obj_id = chunk_head.ReadInt32();obj.parent = obj_id>0 ? m_obj[obj_id-1] : m_root_obj;
					obj_id = chunk_head.ReadInt32();obj.child  = obj_id>0 ? m_obj[obj_id-1] : null;
					obj_id = chunk_head.ReadInt32();obj.sibling = obj_id>0 ? m_obj[obj_id-1] : null;
					obj.alpha = chunk_head.ReadSingle();
					obj.id = chunk_head.ReadInt16();
					obj.uid = chunk_head.ReadUInt16();

					obj.meshset_id = chunk_head.ReadUInt16();
					obj.base_mtx_id = chunk_head.ReadUInt16();
					obj.name = get_string(chunk_body , str_pos , (ushort)chunk_head.ReadUInt32());
				}
				break;

			case "MDMS":
				m_nmeshset = (ushort)chunk_head.ReadUInt32();
				m_meshset = new GsMeshset[m_nmeshset];
				for (int i=0; i < m_nmeshset; i++) {
					GsMeshset	mset = new GsMeshset();

					mset.flag = chunk_head.ReadInt32();
					mset.nvtx = chunk_head.ReadUInt32();
					mset.nmesh = (ushort)chunk_head.ReadUInt32();

					mset.vtx = new Vector3[mset.nvtx];
					mset.uv = new Vector2[mset.nvtx];
					mset.color = new Color32[mset.nvtx];
					// Each vertex is x, y, z, u, v as floats plus a Color32; read_mesh reverses
					// triangle winding to match the mirrored x.
					for (long j=0; j < mset.nvtx; j++) {
						// invert x
						mset.vtx[j].x = - chunk_head.ReadSingle();
						mset.vtx[j].y = chunk_head.ReadSingle();
						mset.vtx[j].z = chunk_head.ReadSingle();
						mset.uv[j].x = chunk_head.ReadSingle();
						mset.uv[j].y = chunk_head.ReadSingle();
						mset.color[j] = chunk_head.readColor32();
					}

					read_mesh(chunk_head , mset);
					m_meshset[i] = mset;
				}
				break;

			case "MDTX":
				m_ntex = (ushort)chunk_head.ReadUInt32();
				m_tex = new GsModel.GsTexture[m_ntex];
				for (int i=0; i < m_ntex; i++) {
					GsTexture	tex = new GsTexture();
	
					tex.name = get_string(chunk_body , str_pos , chunk_head.ReadUInt16());
					// The texture path is rebuilt from the stored name with its folder and
					// extension removed, e.g. maps/wall.tga loads fld/tex/wall.png.
					tex.fname = "fld/tex/" + Path.GetFileNameWithoutExtension(tex.name) + ".png";
					tex.m_tex = GS.load_texture(tex.fname, false);
					tex.m_tex.wrapMode = TextureWrapMode.Repeat;
					m_tex[i] = tex;
				}
				break;

			case "MDST":
				break;

			default:
				// Unknown chunks are logged and skipped; an empty ID is skipped without logging.
				if (chunk_head.getIDString().Length > 0) {
					Debug.LogError("chunk error:" + chunk_head.getIDString());
				}
				break;
			}
		}

		// Hangs the first object under the root, so the root's first child is m_obj[0]; the
		// model-level child lookups below search from m_obj[0].
		m_root_obj.child = m_obj[0];

		// connect mesh
		if (m_nmset > 0) {
			// has mesh
			for(int i=0 ; i<m_nobj ; i++) {
				// Each object takes its meshset by meshset_id, so whenever the header counts at
				// least one meshset, every object must name a valid one.
				m_obj[i].meshset = m_meshset[m_obj[i].meshset_id];
			}
		}

		// init material
		init_material();
	}
	
	/// <summary>
	/// Reassigns the meshset arrays to each submesh before submitting it, so edits to vtx, uv or
	/// color show up without rebuilding meshes. Each submesh is drawn with its own material at the
	/// current GS layer and camera.
	/// </summary>
	public void DrawMeshset(GsMeshset mset , Matrix4x4 mtx)
	{
		for (int j=0; j < mset.nmesh; j++) {
			GsMesh	mp = mset.mesh[j];

			Material	mat = m_mtl[mp.mtl_id].m_mtl;

			// prepare mesh
			Mesh	mesh = mp.m_mesh;
			mesh.vertices = mset.vtx;
			mesh.uv = mset.uv;
			if (mset.uv2 != null) {
				mesh.uv2 = mset.uv2;
			}
			mesh.colors32 = mset.color;

			Graphics.DrawMesh(mesh , mtx, mat , GS.m_cur_layer , GS.m_cur_camera);
		}
	}

	// CalcObjWorldMatrix
	public void CalcObjWorldMatrix(GsObj obj)
	{
	
		// make self local mtx
		if ((obj.flag & FLG_OBJ_LOCAL_DIRTY) != 0) {
			// Rebuilds local_mtx only when a setter marked it dirty; world is parent world times
			// local, and an object without a parent uses local alone.
			obj.local_mtx.SetTRS(obj.pos , obj.rot , obj.scl);
			obj.flag &= ~FLG_OBJ_LOCAL_DIRTY;
		}

		// make world mtx
		if (obj.parent != null) {
			// calc parent world mtx
			CalcObjWorldMatrix(obj.parent);
			
			// The recursive call above has just recomputed the whole parent chain, so this is
			// correct even if UpdateWorldMatrix never ran; each call repeats that work for every
			// ancestor.
			obj.world_mtx = obj.parent.world_mtx * obj.local_mtx;
		}else{
			obj.world_mtx = obj.local_mtx;
		}
	}

	// Obj Draw
	public void DrawObj(GsObj obj){
	
		// Hidden objects skip both matrix work and drawing.
		if (obj.IsVisible()) {
			// calc world matrix
			CalcObjWorldMatrix(obj);
			DrawMeshset(m_meshset[obj.meshset_id] , obj.world_mtx);
		}
	}

	// update world matrix
	public void UpdateWorldMatrix(GsObj obj)
	{
		// Walks this object and its siblings and descends into each child, top-down. Unlike
		// CalcObjWorldMatrix it reads the parent's stored world_mtx, so start from a node whose
		// parent is already current, such as m_root_obj.
		for (; obj != null; obj = obj.sibling) {
			// make self local mtx
			if ((obj.flag & FLG_OBJ_LOCAL_DIRTY) != 0) {
				obj.local_mtx.SetTRS(obj.pos , obj.rot , obj.scl);
				obj.flag &= ~FLG_OBJ_LOCAL_DIRTY;
			}

			// make world mtx
			if (obj.parent != null) {
				obj.world_mtx = obj.parent.world_mtx * obj.local_mtx;
			}else{
				obj.world_mtx = obj.local_mtx;
			}


			if (obj.child != null) {
				UpdateWorldMatrix(obj.child);
			}
		}
	}

	// 描画
	public void Draw()
	{
		// mesh1個以上で描画
		if (m_nmset > 0) {
			// With s_parent set, the root is linked under it only while drawing, so every world
			// matrix includes s_parent's transform. s_parent.child is overwritten and left null
			// afterwards, and the root's parent is reset to null.
			if (s_parent != null) {
				s_parent.child = m_root_obj;
				m_root_obj.parent = s_parent;
				// objを描画
				for(int i=0 ; i<m_nobj ; i++) {
					DrawObj(m_obj[i]);
				}
				s_parent.child = null;
				m_root_obj.parent = null;
			}else{
				// objを描画
				for(int i=0 ; i<m_nobj ; i++) {
					DrawObj(m_obj[i]);
				}
			}
		}
	}

	/// <summary>
	/// Maps a cloned object's links, which still point at the source model's objects, onto this
	/// model's objects by id, with id -1 meaning the root; this assumes each object's id equals its
	/// index in m_obj.
	/// </summary>
	private void Reparent(GsObj obj)
	{
		// obj->parent を再設定
		if (obj.parent != null) {
			if (obj.parent.id == -1) {
				obj.parent = m_root_obj;
			}else{
				obj.parent = m_obj[obj.parent.id];	// reparent
			}
		}

		// obj->child を再設定
		if (obj.child != null) {
			if (obj.child.id == -1) {
				obj.child = m_root_obj;
			}else{
				obj.child = m_obj[obj.child.id];	// reparent
			}
		}

		// obj->sibling を再設定
		if (obj.sibling != null) {
			if (obj.sibling.id == -1) {
				obj.sibling = m_root_obj;
			}else{
				obj.sibling = m_obj[obj.sibling.id];	// reparent
			}
		}
	}

	/// <summary>
	/// FLG_OBJ_CLONE and FLG_MODEL_CLONE are the same bit, so this reports models made by Clone.
	/// </summary>
	public bool isClone() {
		if ((m_flag & FLG_OBJ_CLONE) != 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Makes a model that shares materials, textures and meshsets by reference with this one but
	/// owns copies of every object and the root, relinked by Reparent, so transforms and visibility
	/// can differ per clone. m_nmset is taken from the loaded meshset count.
	/// </summary>
	public GsModel Clone()
	{
		GsModel	model = new GsModel();
		
		// copy member
		model.m_flag = m_flag|FLG_MODEL_CLONE;
		model.m_org_model = this;	// original
		model.m_version = m_version;
		model.m_name = m_name;

		model.m_nobj = m_nobj;
		model.m_nmtl = m_nmtl;
		model.m_nmset = m_nmeshset;
		model.m_ntex = m_ntex;
		model.m_nmeshset = m_nmeshset;

		model.m_mtl = m_mtl;
		model.m_obj = new GsObj[m_nobj];
		for(int i=0 ;i<m_nobj ; i++) {
			model.m_obj[i] = m_obj[i].Clone();
		}
		
		model.m_tex = m_tex;
		model.m_meshset = m_meshset;
		model.m_root_obj = m_root_obj.Clone();
		
		model.m_fname = m_fname;

		model.m_user_work = m_user_work;
		
		model.Reparent(model.m_root_obj);
		for(int i=0 ; i<m_nobj ; i++) {
			model.Reparent(model.m_obj[i]);
		}

		return model;
	}

	/// <summary>
	/// Model-level transform setters and getters act on m_root_obj, the parent of every object
	/// stored with parent 0.
	/// </summary>
	public void SetPos(Vector3 _pos) {
		m_root_obj.SetPos(_pos);
	}
	public void SetRot(Quaternion _rot) {
		m_root_obj.SetRot(_rot);
	}
	public void SetScl(Vector3 _scl) {
		m_root_obj.SetScl(_scl);
	}

	public Vector3 GetPos() {
		return m_root_obj.pos;
	}
	public Quaternion GetRot() {
		return m_root_obj.rot;
	}
	public Vector3 GetScl() {
		return m_root_obj.scl;
	}

	public GsModel.GsObj GetObj(int id) {
		return m_obj[id];
	}

	/// <summary>
	/// Counts objects whose parent is m_obj[0], the root's first child, not the root itself; it
	/// scans every object rather than following the sibling chain.
	/// </summary>
	public int GetChildCount() {
		int		num = 0;
		GsModel.GsObj	parent = m_root_obj.child;
		
		for(int i=0 ; i<m_nobj ; i++) {
			if (m_obj[i].parent == parent) {
				num ++;
			}
		}
		return num;
	}
	public int GetChildCount(GsObj obj) {
		int		num = 0;
		
		for(int i=0 ; i<m_nobj ; i++) {
			if (m_obj[i].parent == obj) {
				num ++;
			}
		}
		return num;
	}

	/// <summary>
	/// Both name lookups search the children of m_obj[0]. FindChildID walks its sibling chain,
	/// while FindChild scans m_obj for a matching parent and name and returns the first in array
	/// order, or null.
	/// </summary>
	public int FindChildID(string name) {
		GsObj	parent = m_root_obj.child;
		return parent.GetChildID(name);
	}
	public GsModel.GsObj FindChild(string name) {
		GsModel.GsObj	parent = m_root_obj.child;

		for (int i=0; i < m_nobj; i++) {
			if (m_obj[i].parent == parent && m_obj[i].name == name) {
				return m_obj[i];
			}
		}
		// 指定名なし
		return null;
	}

	public GsModel.GsObj GetChild(int idx) {
		GsModel.GsObj	parent = m_root_obj.child;
		return parent.GetChild(idx);
	}
	public void SetObjVisibleAll(bool sw)
	{
		for (int i=0; i < m_nobj; i++) {
			SetObjVisible(i , sw);
		}
	}
	public void SetObjVisible(int obj_id , bool sw)
	{
		m_obj[obj_id].SetVisible(sw);
	}
	public GsModel.GsMaterial GetMaterial(int mtl_id)
	{
		return m_mtl[mtl_id];
	}
	/// <summary>
	/// Applies one colour to every material but keeps a material's current alpha unless it is
	/// exactly 1. For example, current alpha 0.5 and new colour (1,0,0,1) give (1,0,0,0.5).
	/// </summary>
	public void SetColor(Color color)
	{
		for (int i=0; i < m_mtl.Length; i += 1) {
			Color	col = color;
			// keep alpha
			if (m_mtl[i].m_mtl.color.a != 1f) {
				col.a = m_mtl[i].m_mtl.color.a;
			}
			m_mtl[i].m_mtl.color = col;
		}
	}

	// connect motion
	public int ConnectMotion(GsMotion motion)
	{
		// set pointer
		int		nobj_motion = motion.m_nobj_motion;
		// Binds each object track to the first model object with the same name, and each material
		// track to the first material with the same name; tracks with no match get null, and the
		// method always returns 0.
		for (int i=0; i < nobj_motion; i++) {
			GsMotion.GsObjMotion	obj_m = motion.m_obj_motion[i];
			motion.m_dst_mtx[i] = null;	// not found

			// find dst object
			int		nobj = m_nobj;
			for (int j=0; j < nobj; j++) {
				GsModel.GsObj	dst_obj = m_obj[j];
				
				if (obj_m.name == dst_obj.name) {
					// found
					motion.m_dst_mtx[i] = dst_obj;
					break;
				}
			}
		}

		// set pointer
		int	nmtl_motion = motion.m_nmtl_motion;
		for (int i=0; i < nmtl_motion; i++) {
			GsMotion.GsMtlMotion	mtl_m = motion.m_mtl_motion[i];
			motion.m_dst_mtl[i] = null;	// not found

			// find dst material
			int		nobj = m_nmtl;
			for (int j=0; j < nobj; j++) {
				GsModel.GsMaterial	dst_mtl = m_mtl[j];
				
				if (mtl_m.name == dst_mtl.name) {
					// found
					motion.m_dst_mtl[i] = dst_mtl;
					break;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Unloads every texture through GS and clears the references. ReloadTexture loads the same
	/// files again and rebinds slot 0 of each single-texture material.
	/// </summary>
	public void ReleaseTexture() {
		for (int i=0; i < m_ntex; i++) {
			GS.unload_texture(m_tex[i].fname, false);
			m_tex[i].m_tex = null;
		}
	}
	public void ReloadTexture() {
		for (int i=0; i < m_ntex; i++) {
			m_tex[i].m_tex = GS.load_texture(m_tex[i].fname, false);
		}

		// material
		for (int i=0; i < m_nmtl; i += 1) {
			GsMaterial	mtl = m_mtl[i];

			if (mtl.ntex == 1) {
				ShaderUtil.SetTexture(mtl.m_mtl , m_tex[mtl.tex_id[0]].m_tex);
			}
		}
	}

	/// <summary>
	/// Orders objects by world_mtx.m23, the z translation, largest first. For example, x.m23 = 5
	/// and y.m23 = 2 give d = -3, so Compare returns -1 and x sorts first.
	/// </summary>
	public class DepthComparer : System.Collections.IComparer {
		public DepthComparer( ) {
		}

		public int Compare(object _x, object _y) {
			GsModel.GsObj		x = (GsModel.GsObj)_x;
			GsModel.GsObj		y = (GsModel.GsObj)_y;
			float	d = y.world_mtx.m23 - x.world_mtx.m23;

			if (d < 0) { return -1; }
			if (d > 0) { return 1; }
			return 0;
		}
	}
}
