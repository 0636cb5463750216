/*
 * Holds one animated quad-mesh sprite. A chunked file supplies vertices, optional vertex colours,
 * textures, per-material render states, and animations whose frames list quads by vertex index.
 * Load parses the chunks, or takes pre-parsed data from an SSPreLoad, builds one Material per
 * render state and gives each Anime a pool of meshes. Update advances the current animation's
 * frame, and Draw refills and submits that frame's quads on every call. Parts are groups of
 * materials sharing a parts id, so part colour, alpha and visibility are changed by editing those
 * materials and render-state flags.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public partial class SSObject {
	/// <summary>
	/// Per-material settings read from the SMTL chunk. Its index matches the index into m_mtl, and
	/// Poly.m_mtl_id selects both. Bit 0 of m_flags hides the material in Draw, bits 8–9 pick the
	/// texture filter and bits 10–11 the wrap mode.
	/// </summary>
	public struct RenderState
	{
		public int m_flags;
		/// <summary>
		/// Zero-based slot in m_tex; Load stores the file value minus one.
		/// </summary>
		public short m_tex_id;
		public byte m_blend;
		public byte m_color_blend;
		public short m_parts_id;
		/// <summary>
		/// Byte offset into m_dic of the zero-terminated part name.
		/// </summary>
		public short m_str_pos;
		public float m_rate;
		public Color m_color;
	}
	
	public struct Tex
	{
		public string m_name;
		public byte[] m_data;
		public Texture2D m_tex;
	}
	/// <summary>
	/// One draw batch of m_npoly quads sharing a material; m_vtx holds four vertex indices per quad
	/// into the object's shared vertex arrays.
	/// </summary>
	public struct Poly
	{
		public int m_npoly;
		public int m_mtl_id;
		public int[] m_vtx;
	}
	public struct Frame
	{
		public Poly[] m_meshes;
	}
	
	/// <summary>
	/// Each successive batch in a frame is drawn at a translation z lowered by this much from the
	/// one before it.
	/// </summary>
	private const float Z_DIFF = 0.001f;
	
	/// <summary>
	/// Handle to one part of an SSObject; it keeps no state of its own and forwards to the owner's
	/// part methods, which match materials by m_id.
	/// </summary>
	public class Parts {
		public int m_id;
		public string name;
		public SSObject m_obj;
		/// <summary>
		/// Setting true hides every material of this part in Draw, and setting false shows them
		/// again.
		/// </summary>
		public bool FlagHideForce {
			set {
				m_obj.SetPartsVisible( this, !value );
			}
		}
		public float GetAlpha() {
			return m_obj.GetPartsAlpha(this);
		}
	}
	
	public Matrix4x4 m_mtx;
	public Matrix4x4 m_flip_mtx;
	public Vector3 m_pos;
	public Vector3 m_scl;
	public Vector3 m_rot;
	/// <summary>
	/// Set by the position and scale setters. Draw and the DrawWithMaterail methods rebuild m_mtx
	/// from m_pos, m_rot and m_scl only while it is set.
	/// </summary>
	public bool m_dirty;
	public int m_priority;
	public bool m_loop;
	public bool m_pause;
	public bool m_visible;
	public float m_alpha;
	/// <summary>
	/// Queue of animation indices; Update plays and removes the first entry each time the current
	/// animation reports its end.
	/// </summary>
	public List<int> m_next_anim = new List<int>();
	public bool m_has_add_blend;
	public int m_nvtx;
	public Vector3[] m_vtx_array;
	public Vector2[] m_uv_array;
	public Color32[] m_color_array;
	public Tex[] m_tex;
	public Material[] m_mtl;
	public RenderState[] m_render_state;
	/// <summary>
	/// String table from the SDIC chunk; part names are read from it by offset.
	/// </summary>
	public byte[] m_dic;
	public string m_fname;
	public bool is_end_anim;
	/// <summary>
	/// Scaled local bounds from the first Draw after a load; its centre is the pivot for flipping.
	/// </summary>
	public Rect m_rect;
	public bool m_rect_set;
	/// <summary>
	/// Value 2 flips vertically, 1 horizontally and 4 both ways; Draw tests them in that order and
	/// applies only the first one that is set.
	/// </summary>
	public int m_flip;
	public List<Parts> m_parts_list;
	public const int FLG_HIDE_PARTS = 1;
	public Anime[] m_anime;
	public int m_cur_anim_idx;

	public class NodePos {
		public Vector3 m_pos;
		public Vector3 m_rot;
		public Vector3 m_scl;
	}
	public class Node {
		public string m_name;
		public NodePos[] m_node;
	}
	/// <summary>
	/// One animation: per-frame quad batches, named node tracks, and a pool of m_mesh_max meshes
	/// with one per batch slot, refilled each time a frame is drawn.
	/// </summary>
	public class Anime {
		public string m_name;
		public List<Node> m_nodes;
		public Frame[] m_frames;
		public int m_cur_frame;
		public int m_start_frame;
		public int m_end_frame;
		public byte[] m_dic;
		public bool m_loop;
		public SSObject m_ssobj;
		public int m_mesh_max;
		public Mesh[] m_meshes;

		/// <summary>
		/// Reads chunks until none remain, starting where the caller positioned the file for this
		/// animation. SNOD names come from m_dic, so an SDIC chunk must come before the SNOD
		/// chunks. Meshes are allocated only when ssobj is given; the preload path passes null and
		/// SSObject.Load fills the array later. The end frame equals the frame count, so 12 frames
		/// play as 0 to 11.
		/// </summary>
		public bool Load( ChunkFile file, string fname, SSObject ssobj )
		{
			m_ssobj = ssobj;
			
			m_nodes = new List<Node>();
			while (file.nextChunk()) {
				switch (file.getIDString()) {
				case "SDIC":
					m_dic = file.ReadBytes((int)file.getSize());
					break;

				case "SNOD":
                    Node node = new Node();
					node.m_name = get_string( file.ReadInt32() );
					int n = file.ReadInt32();
					node.m_node = new NodePos[n];
					for (int i=0; i<n; i++)
					{
						node.m_node[i] = new NodePos();
						node.m_node[i].m_pos.x = file.ReadSingle();
						node.m_node[i].m_pos.y = file.ReadSingle();
						node.m_node[i].m_pos.z = file.ReadSingle();
						node.m_node[i].m_rot.x = file.ReadSingle();
						node.m_node[i].m_rot.y = file.ReadSingle();
						node.m_node[i].m_rot.z = file.ReadSingle();
						node.m_node[i].m_scl.x = file.ReadSingle();
						node.m_node[i].m_scl.y = file.ReadSingle();
						// Scale z is not stored in the file and is fixed at 1.
						node.m_node[i].m_scl.z = 1.0f;
					}
					m_nodes.Add(node);
                    break;

				case "SFRM":
                    int nframes = file.ReadInt32();
					m_frames = new Frame[nframes];
					int tri = 0;
					m_mesh_max = 0;
					for (int i=0; i<nframes; i++) {
                        int nmesh = file.ReadInt32();
						m_frames[i].m_meshes = new Poly[nmesh];
						// Tracks the largest batch count of any frame so the mesh pool covers
						// every frame; frames with 3 and 5 batches give 5 meshes.
						m_mesh_max = Math.Max(m_mesh_max, nmesh);
						for (int j=0; j<nmesh; j++) {
							int n_poly = file.ReadInt32();
							int mtl_id = file.ReadInt32();
							// Every polygon is a quad of four indices.
							int nidx =  n_poly * 4;
							int[] vtx = new int[nidx];
							for (int k=0; k<nidx; k++) {
								vtx[k] = file.ReadInt32();
							}
							m_frames[i].m_meshes[j].m_npoly = n_poly;
							m_frames[i].m_meshes[j].m_mtl_id = mtl_id;
							m_frames[i].m_meshes[j].m_vtx = vtx;
						}
					}
                    break;
				}
			}

			m_cur_frame = 0;
			m_start_frame = 0;
			m_end_frame = m_frames.Length;

			m_meshes = new Mesh[m_mesh_max];
			if( ssobj != null ){
				for( int i=0; i<m_mesh_max; i++ ) m_meshes[i] = GS.MeshNew();
			}
			return true;
		}
		/// <summary>
		/// Advances one frame and returns true whenever the end is reached. With m_end_frame 10 and
		/// the frame at 9, the step lands on 10. Looping rewinds to m_start_frame; otherwise the
		/// frame drops back to 9, and every later call again returns true.
		/// </summary>
		public bool Update(bool loop) {
			m_loop = loop;
			m_cur_frame ++;
			if (m_cur_frame >= m_end_frame) {
				if (m_loop) {
					m_cur_frame = m_start_frame;
				} else {
					--m_cur_frame;
				}
				return true;	// 終了フラグ
			}
			return false;
		}
		/// <summary>
		/// Material of the first batch of the current frame, or null when the frame has none;
		/// GetMaterial1 does the same for the second batch.
		/// </summary>
		public Material GetMaterial()
		{
			Frame frame = m_frames[m_cur_frame];
			Poly[] mesh = frame.m_meshes;
			if (mesh.Length == 0) {
				return null;
			}
			return m_ssobj.m_mtl[mesh[0].m_mtl_id];
		}
		public Material GetMaterial1()
		{
			Frame frame = m_frames[m_cur_frame];
			Poly[] mesh = frame.m_meshes;
			if (mesh.Length < 2) {
				return null;
			}
			return m_ssobj.m_mtl[mesh[1].m_mtl_id];
		}
		/// <summary>
		/// Copies the vertices named by poly into fresh arrays, so each quad gets its own four
		/// vertices, then sets quad indices in the order 1,3,2,0 per quad. One or two quads reuse
		/// the shared tables; three quads build {1,3,2,0,5,7,6,4,9,11,10,8}. Colours are copied
		/// only when the object has vertex colours.
		/// </summary>
		private void create_mesh(Mesh mesh, Poly poly)
		{
			int n_poly = poly.m_npoly;
			int nidx = n_poly * 4;
			Vector3[] vtx = new Vector3[nidx];
			Vector2[] uv = new Vector2[nidx];
			// Cleared first so index data from an earlier frame never refers past the new vertex
			// arrays.
			mesh.Clear();
			if( m_ssobj.m_color_array != null ){
				Color32[] color = new Color32[nidx];
				for (int k=0; k<nidx; k++) {
					int p = poly.m_vtx[k];
					vtx[k] = m_ssobj.m_vtx_array[p];
					uv[k] = m_ssobj.m_uv_array[p];
					color[k] = m_ssobj.m_color_array[p];
				}
				mesh.vertices = vtx;
				mesh.uv = uv;
				mesh.colors32 = color;
			}else{
				for (int k=0; k<nidx; k++) {
					int p = poly.m_vtx[k];
					vtx[k] = m_ssobj.m_vtx_array[p];
					uv[k] = m_ssobj.m_uv_array[p];
				}
				mesh.vertices = vtx;
				mesh.uv = uv;
			}
			if( nidx == 4 ){
				mesh.SetIndices( m_tri4, MeshTopology.Quads, 0 );
			}else if( nidx == 8 ){
				mesh.SetIndices( m_tri8, MeshTopology.Quads, 0 );
			}else{
				int[] tri = new int[nidx];
				for( int i=0; i<n_poly; i++ ){
					tri[i*4+0] = i * 4 + 1;
					tri[i*4+1] = i * 4 + 3;
					tri[i*4+2] = i * 4 + 2;
					tri[i*4+3] = i * 4 + 0;
				}
				mesh.SetIndices( tri, MeshTopology.Quads, 0 );
			}
		}
		/// <summary>
		/// Draws the current frame's batches in order, skipping hidden materials. Each batch uses
		/// the object's priority as its render queue and a translation z stepped down by Z_DIFF. On
		/// the first call after a load it also gathers the batches' local bounds, scales them by
		/// the object's scale and stores them in m_rect.
		/// </summary>
		public void Draw(Matrix4x4 mtx, int priority) {
			Frame frame = m_frames[m_cur_frame];
			Poly[] mesh = frame.m_meshes;
			Camera cur_cam = GS.m_cur_camera;
			int layer = GS.m_cur_layer;
			float mtx_z = mtx.m23;
			float z = mtx_z;
			Rect rect = new Rect();
			if ( !m_ssobj.m_rect_set){
				rect.min = new Vector2(float.MaxValue,float.MaxValue);
				rect.max = new Vector2(float.MinValue,float.MinValue);
			}
			for (int i=0; i<mesh.Length; i++) {
				Poly poly = mesh[i];
				Material mtl = m_ssobj.m_mtl[poly.m_mtl_id];
				// Flag bit 0 is FLG_HIDE_PARTS, set by SetPartsVisible.
				if( (m_ssobj.m_render_state[poly.m_mtl_id].m_flags & 1 ) != 0 ) continue;
				mtl.renderQueue = priority;
				// Batch slot i always reuses mesh i of the pool, which is sized to the largest
				// batch count of any frame.
				Mesh create = m_meshes[i];
				create_mesh( create, poly );
				mtx.m23 = z;
				z -= SSObject.Z_DIFF;
				if ( !m_ssobj.m_rect_set){
					rect.min = Vector2.Min(rect.min, create.bounds.min);
					rect.max = Vector2.Max(rect.max, create.bounds.max);
				}
				Graphics.DrawMesh(create, mtx, mtl, layer, cur_cam);
			}
			if ( !m_ssobj.m_rect_set) {
				m_ssobj.m_rect_set = true;
				// With local bounds from -10 to 30 in x and a scale of 2, the rect spans x -20 to
				// 60, a width of 80.
				float x = rect.min.x * m_ssobj.m_scl.x;
				float x2 = rect.max.x * m_ssobj.m_scl.x;
				float y = rect.min.y * m_ssobj.m_scl.y;
				float y2 = rect.max.y * m_ssobj.m_scl.y;
				m_ssobj.m_rect.Set(x, y, x2 - x, y2 - y);
			}
			mtx.m23 = mtx_z;
		}
		private void copy_mtl_state(Material dst_mtl, Material src_mtl)
		{
			dst_mtl.SetInt("_BlendSrc",  src_mtl.GetInt("_BlendSrc") );
			dst_mtl.SetInt("_BlendDst",  src_mtl.GetInt("_BlendDst") );
			dst_mtl.SetInt("_BlendSrcA",  src_mtl.GetInt("_BlendSrcA") );
			dst_mtl.SetInt("_BlendDstA",  src_mtl.GetInt("_BlendDstA") );
			dst_mtl.SetInt("_BlendOp",  src_mtl.GetInt("_BlendOp") );
			dst_mtl.SetInt("_DepthTest",  src_mtl.GetInt("_DepthTest") );
			dst_mtl.SetInt("_DepthWrite",  src_mtl.GetInt("_DepthWrite") );
			dst_mtl.SetInt("_CullMode",  src_mtl.GetInt("_CullMode") );
			dst_mtl.SetFloat("_Depth", src_mtl.GetFloat("_Depth") );
			dst_mtl.SetFloat("_Rate",  src_mtl.GetFloat("_Rate") );
			dst_mtl.SetFloat("_Alpha",  src_mtl.GetFloat("_Alpha") );
		}
		/// <summary>
		/// Draws the frame with src_mtl's look. Batches with a non-zero blend mode keep their own
		/// material, copied to a temporary one that takes src_mtl's alpha. The rest use a temporary
		/// copy of src_mtl with its blend, depth and cull settings and this batch's texture. Hide
		/// flags are not checked here.
		/// </summary>
		public void DrawWithMaterail( Matrix4x4 mtx, int priority, Material src_mtl) {
			Frame frame = m_frames[m_cur_frame];
			Poly[] mesh = frame.m_meshes;
			Camera cur_cam = GS.m_cur_camera;
			int layer = GS.m_cur_layer;
			float mtx_z = mtx.m23;
			float z = mtx_z;
			for (int i=0; i<mesh.Length; i++) {
				Poly poly = mesh[i];
				Material mtl = m_ssobj.m_mtl[poly.m_mtl_id];
				if( m_ssobj.m_render_state[poly.m_mtl_id].m_blend != 0 ){
					Material tmp_mtl = GS.GetTempMaterial(mtl);
					Color color = mtl.color;
					color.a = src_mtl.color.a;
					tmp_mtl.color = color;
					mtl = tmp_mtl;
				}else{
					Material tmp_mtl = GS.GetTempMaterial(src_mtl);
					copy_mtl_state(tmp_mtl, src_mtl);
					tmp_mtl.mainTexture = mtl.mainTexture;
					mtl = tmp_mtl;
				}
				mtl.renderQueue = priority;
				Mesh create = m_meshes[i];
				create_mesh( create, poly );
				mtx.m23 = z;
				z -= SSObject.Z_DIFF;
				Graphics.DrawMesh(create, mtx, mtl, layer, cur_cam);
			}
			mtx.m23 = mtx_z;
		}
		/// <summary>
		/// Unlike DrawWithMaterail, this writes the texture and render queue straight into src_mtl
		/// or into the batch's own material rather than a temporary copy. It also fills a temporary
		/// mesh from GS instead of the pool.
		/// </summary>
		public void DrawWithMaterail2( Matrix4x4 mtx, int priority, Material src_mtl) {
			Frame frame = m_frames[m_cur_frame];
			Poly[] mesh = frame.m_meshes;
			Camera cur_cam = GS.m_cur_camera;
			int layer = GS.m_cur_layer;
			float mtx_z = mtx.m23;
			float z = mtx_z;
			for (int i=0; i<mesh.Length; i++) {
				Poly poly = mesh[i];
				Material mtl = m_ssobj.m_mtl[poly.m_mtl_id];
				Material src = src_mtl;
				if( m_ssobj.m_render_state[poly.m_mtl_id].m_blend != 0 ){
					src = mtl;
				}
				src.mainTexture = mtl.mainTexture;
				src.renderQueue = priority;
				Mesh create = GS.GetTempMesh();
				create_mesh( create, poly );
				mtx.m23 = z;
				z -= SSObject.Z_DIFF;
				Graphics.DrawMesh(create, mtx, src, layer, cur_cam);
			}
			mtx.m23 = mtx_z;
		}

		/// <summary>
		/// Builds a string from m_dic starting at pos and stopping at the next zero byte, turning
		/// each byte into one char.
		/// </summary>
		private string get_string( int pos ){
			string str = string.Empty;
			while (m_dic[pos] != 0) {
				str += (char)m_dic[pos ++];
			}
			return str;
		}
		/// <summary>
		/// Returns the pooled meshes to GS and drops the frames, so this Anime cannot be drawn
		/// afterwards.
		/// </summary>
		public virtual void Term()
		{
			if( m_meshes != null ){
				foreach( var mesh in m_meshes ){
					GS.MeshDelete(mesh);
				}
				m_meshes = null;
			}
			m_frames = null;
		}
		
		/// <summary>
		/// Returns the node's entry for the current frame, falling back to entry 0 when the track
		/// is shorter than the frame number; returns null when no node has the name.
		/// </summary>
		public NodePos FindNode(string name)
		{
			if( m_nodes != null ){
				foreach( var nd in m_nodes ){
					if( nd.m_name == name ){
						if( m_cur_frame < nd.m_node.Length ){
							return nd.m_node[m_cur_frame];
						}else{
							return nd.m_node[0];
						}
					}
				}
			}
			return null;
		}
	}
	
	public string GetFileName(){
		return m_fname;
	}
	
	public static ShaderUtil.Type m_default_shader = ShaderUtil.Type.SSOBJECT_NORMAL;
	public static bool m_keep_black = false;
	public static int m_load_index = -1;

	/// <summary>
	/// Stores the alpha for Draw's early exit at zero and pushes it to every material's _Alpha
	/// property.
	/// </summary>
	public void SetAlpha(float alpha)
	{
		m_alpha = alpha;
		for (int i=0; i<m_mtl.Length; i++) {
			m_mtl[i].SetFloat("_Alpha", alpha);
		}
	}
	public Parts GetParts( string name ){
		foreach( Parts p in m_parts_list ){
			if( p.name == name ){
				return p;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Changes the colour of every material of the part while keeping each material's own alpha.
	/// </summary>
	public void SetPartsColor( Parts parts, Color color ){
		for( int i=0; i<m_render_state.Length; i+=1 ){
			if( m_render_state[i].m_parts_id == parts.m_id ){
				color.a = m_mtl[i].color.a;
				m_mtl[i].color = color;
			}
		}
	}
	
	public void SetPartsAlpha( Parts parts, float a ){
		for( int i=0; i<m_render_state.Length; i+=1 ){
			if( m_render_state[i].m_parts_id == parts.m_id ){
				Color color = m_mtl[i].color;
				color.a = a;
				m_mtl[i].color = color;
			}
		}
	}
	
	/// <summary>
	/// Alpha of the first material belonging to the part, or 0 when none does.
	/// </summary>
	public float GetPartsAlpha( Parts parts ){
		for( int i=0; i<m_render_state.Length; i+=1 ){
			if( m_render_state[i].m_parts_id == parts.m_id ){
				return m_mtl[i].color.a;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// idx is compared with the zero-based m_tex_id, so every material using that texture slot gets
	/// tex.
	/// </summary>
	public void ChangeTexture( int idx, Texture2D tex ){
		for( int i=0; i<m_render_state.Length; i+=1 ){
			if( m_render_state[i].m_tex_id == idx ){
				m_mtl[i].mainTexture = tex;
			}
		}
	}
	
	public void SetPartsVisible( Parts parts, bool sw ){
		for( int i=0; i<m_render_state.Length; i+=1 ){
			if( m_render_state[i].m_parts_id == parts.m_id ){
				if( sw ){
					m_render_state[i].m_flags &= ~FLG_HIDE_PARTS;
				}else{
					m_render_state[i].m_flags |= FLG_HIDE_PARTS;
				}
			}
		}

	}
	/// <summary>
	/// Uses the first batch of frame 0 of animation 0 whose material belongs to the part. Vertex 0
	/// and vertex 3 of that batch serve as opposite corners, shifted as GetPos does. An empty Rect
	/// comes back when no batch matches.
	/// </summary>
	public Rect GetPartsRect( Parts parts ){
		Rect rect = new Rect();
		Anime anim = m_anime[0];
		Frame frame = anim.m_frames[0];
		foreach( Poly poly in frame.m_meshes ){
			RenderState state = m_render_state[poly.m_mtl_id];
			if( state.m_parts_id == parts.m_id ){
				int n_poly = poly.m_npoly;
				int nidx =  n_poly * 4;
				int ul = poly.m_vtx[0];
				int dr = poly.m_vtx[3];
				rect.Set( m_vtx_array[ul].x + 480.0f, -m_vtx_array[ul].y + 270.0f, m_vtx_array[dr].x - m_vtx_array[ul].x, m_vtx_array[ul].y - m_vtx_array[dr].y );
				return rect;
			}
		}
		return rect;
	}
	/// <summary>
	/// Quad index orders for one and two quads, reused by create_mesh.
	/// </summary>
	public static int[] m_tri4 = new int[]{1,3,2,0};
	public static int[] m_tri8 = new int[]{1,3,2,0,5,7,6,4};
	
	/// <summary>
	/// When a preload exists for the name, waits until it has finished, loads from a newly opened
	/// stream of the file together with the preloaded arrays, then removes the preload from the
	/// list. Otherwise the whole file is read into memory; a missing file is logged and returns
	/// false.
	/// </summary>
	public virtual bool Load(string fname, bool no_bilinear = true)
	{
		m_fname = fname;
		SSPreLoad pdata = FindPreLoadData(fname);
		if( pdata != null ){
			Debug.Log("SSObj UsePreLoad data:" + fname);
			pdata.WaitRead();
			using( ArcFileStream stream = Util.OpenStream( fname ) ){
				bool r = Load( stream, pdata, no_bilinear );
				ReleasePreLoadData(pdata);
				return r;
			}
		}else{
			byte[] data = Util.falloc( fname );
			if( data == null ){
				Debug.Log("SSObj not found:" + fname);
				return false;
			}
			return Load( data, no_bilinear );
		}
	}
	
	public virtual bool Load(byte[] data, bool no_bilinear = true)
	{
		using( var stream = new MemoryStream(data) ){
			return Load( stream, null, no_bilinear );
		}
	}
	/// <summary>
	/// Resets state, then parses chunks in file order. SVTC needs the vertex count from SVTX. SMTL
	/// needs textures from STEX and, for parts, the m_dic and list made by SDIC. Its shader choice
	/// also depends on whether SVTC came earlier. With pdata, vertex, colour, texture and animation
	/// data come from it instead of the stream.
	/// </summary>
	public virtual bool Load(Stream stream, SSPreLoad pdata, bool no_bilinear = true)
	{
		// Frees materials, textures and meshes from any earlier load.
		Term();
		
		Debug.Log("SSObj Load:" + m_fname + "<<<<<<<<<<<<");
		m_priority = 5000;
		m_pos = Vector3.zero;
		m_rot = Vector3.zero;
		m_scl = Vector3.one;
		m_dirty = true;
		m_loop = true;
		m_visible = true;
		m_alpha = 1.0f;
		m_cur_anim_idx = 0;
		m_has_add_blend = false;
		m_rect_set = false;
        ChunkFile file = new ChunkFile(stream);
		while( file.nextChunk() ){
			switch( file.getIDString() ){
			case "SVTX":
				if( pdata != null ){
					m_nvtx = pdata.m_nvtx;
					m_vtx_array = pdata.m_vtx_array;
					m_uv_array = pdata.m_uv_array;
					m_color_array = pdata.m_color_array;
				}else{
					int nvtx = file.ReadInt32();
					m_nvtx = nvtx;
					m_vtx_array = new Vector3[nvtx];
					m_uv_array = new Vector2[nvtx];
					m_color_array = null;
					for (int i=0; i<nvtx; i++) {
						m_vtx_array[i].x = file.ReadSingle();
						m_vtx_array[i].y = file.ReadSingle();
						m_uv_array[i].x = file.ReadSingle();
						m_uv_array[i].y = file.ReadSingle();
					}
				}
				break;
			case "SVTC":
				// With preload data the colours were already taken over in the SVTX case.
				if( pdata == null ){
					m_color_array = new Color32[m_nvtx];
					for( int i=0; i<m_nvtx; i++ ){
						// Bits 24–31 are alpha, 16–23 blue, 8–15 green and 0–7 red, so 0x80FF0000
						// gives a 128, b 255, g 0 and r 0.
						uint c = file.ReadUInt32();
						m_color_array[i].a = (byte)((c>>24)&0xff);
						m_color_array[i].b = (byte)((c>>16)&0xff);
						m_color_array[i].g = (byte)((c>>8)&0xff);
						m_color_array[i].r = (byte)((c>>0)&0xff);
					}
				}
				break;
			case "STEX":
                if( pdata != null ){
					m_tex = pdata.m_tex;
					for( int i=0; i<m_tex.Length; i++ ){
						// Preloaded textures carry only raw bytes; their Texture2D objects are
						// made here.
						m_tex[i].m_tex = GS.load_texture(m_tex[i].m_name, m_tex[i].m_data);
					}
				}else{
					int ntex = file.ReadInt32();
					m_tex = new Tex[ntex];
					for( int i=0; i<ntex; i++ ){
						var t = new Tex();
						t.m_name = file.readString();
						string fname = get_texture_path( m_fname, t.m_name );
						t.m_tex = GS.load_texture( fname, false );
						t.m_name = fname;
						m_tex[i] = t;
					}
				}
				break;
			case "SMTL":
				int nmtl = file.ReadInt32();
				m_mtl = new Material[nmtl];
				m_render_state = new RenderState[nmtl];
				for (int i=0; i<nmtl; i++) {
					RenderState state;
					state.m_flags = file.ReadInt32();
					// The file value is one higher than the slot, so a stored 3 selects m_tex[2].
					state.m_tex_id = (short)(file.ReadInt16()-1);
					state.m_blend = file.ReadByte();
					state.m_color_blend = file.ReadByte();
					state.m_parts_id = file.ReadInt16();
					state.m_str_pos = file.ReadInt16();
					state.m_rate= file.ReadSingle();
					state.m_color = (Color)file.readColor32();
					m_render_state[i] = state;
					// Parts are recorded only when SDIC created the list before this chunk. Each
					// material adds one entry, so materials sharing a part id give several
					// entries, and GetParts returns the first.
					if( m_parts_list != null ){
						Parts parts = new Parts();
						parts.m_id = state.m_parts_id;
						parts.name = get_string(state.m_str_pos);
						parts.m_obj = this;
						m_parts_list.Add( parts );
					}
					// Colour blend values 0 to 3 pick a shader; any other value keeps
					// m_default_shader.
					ShaderUtil.Type shader = m_default_shader;
					switch(state.m_color_blend){
						case 0: shader = ShaderUtil.Type.SSOBJECT_MIX; break;		// ミックス
						case 1: shader = ShaderUtil.Type.SSOBJECT_MUL; break;		// 乗算
						case 2: shader = ShaderUtil.Type.SSOBJECT_ADD; break;		// 加算
						case 3: shader = ShaderUtil.Type.SSOBJECT_SUB; break;		// 減算
					}
					if( m_color_array != null ){
						// Steps to the next ShaderUtil.Type value when the model has vertex
						// colours, so that enum's order decides the coloured variant.
						shader ++;
					}
					// Blend mode 4 overrides both choices above with the normal shader.
					if( state.m_blend == 4 ){
						shader = ShaderUtil.Type.SSOBJECT_NORMAL;
					}
					Material mtl = ShaderUtil.CreateMaterial(shader);
					// m_keep_black only reaches a material whose shader ended up as SSOBJECT_CLIP.
					if( shader == ShaderUtil.Type.SSOBJECT_CLIP ){
						mtl.SetFloat("_TransBlack", m_keep_black ? 1 : 0);
					}

					ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
					ShaderUtil.SetDepthWrite(mtl, false);
					if( m_color_array == null ){
						mtl.color = state.m_color;
					}
					Texture2D tex = m_tex[state.m_tex_id].m_tex;
					ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
					// Filter values 2 and 3 leave the texture unchanged, and linear becomes point
					// when no_bilinear is set. The texture object is shared, so the last material
					// using it decides its filter and wrap.
					switch((state.m_flags>>8) & 3){
					case 0://SSTexFilterModeNearest:
						tex.filterMode = FilterMode.Point;
						break;
					case 1://SSTexFilterModeLinear:
						if(no_bilinear){
							tex.filterMode = FilterMode.Point;
						}else{
							tex.filterMode = FilterMode.Bilinear;
						}
						break;
					}
					// Wrap values 2 and 3 leave the texture's wrap mode unchanged.
					switch((state.m_flags>>10) & 3){
					case 0://SSTexWrapModeClamp:
						tex.wrapMode = TextureWrapMode.Clamp;
						break;
					case 1://SSTexWrapModeRepeat:
						tex.wrapMode = TextureWrapMode.Repeat;
						break;
					}
					// Blend values above 4 leave the blend properties as the shader created them.
					switch( state.m_blend ){
						case 0:
						mtl.SetInt("_BlendSrc", (int)UnityEngine.Rendering.BlendMode.SrcAlpha );
						mtl.SetInt("_BlendDst", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha );
						mtl.SetInt("_BlendSrcA", (int)UnityEngine.Rendering.BlendMode.SrcAlpha );
						mtl.SetInt("_BlendDstA", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha );
						mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add );
						break;
					case 1:
						// 乗算
						mtl.SetInt("_BlendSrc", (int)UnityEngine.Rendering.BlendMode.Zero );
						mtl.SetInt("_BlendDst", (int)UnityEngine.Rendering.BlendMode.SrcColor );
						mtl.SetInt("_BlendSrcA", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha );
						mtl.SetInt("_BlendDstA", (int)UnityEngine.Rendering.BlendMode.One );
						mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add );
						break;
					case 2:
						//加算(α有←加算Aという設定がないので、自分で)
						mtl.SetInt("_BlendSrc", (int)UnityEngine.Rendering.BlendMode.SrcAlpha );
						mtl.SetInt("_BlendDst", (int)UnityEngine.Rendering.BlendMode.One );
						mtl.SetInt("_BlendSrcA", (int)UnityEngine.Rendering.BlendMode.SrcAlpha );
						mtl.SetInt("_BlendDstA", (int)UnityEngine.Rendering.BlendMode.One );
						mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add );
						// Records that at least one material adds onto the destination.
						m_has_add_blend = true;
						break;
					case 3:
						// 減算αマスク用
						mtl.SetInt("_BlendSrc", (int)UnityEngine.Rendering.BlendMode.SrcAlpha );
						mtl.SetInt("_BlendDst", (int)UnityEngine.Rendering.BlendMode.One );
						mtl.SetInt("_BlendSrcA", (int)UnityEngine.Rendering.BlendMode.Zero );
						mtl.SetInt("_BlendDstA", (int)UnityEngine.Rendering.BlendMode.DstAlpha );
						mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.ReverseSubtract );
						break;
					case 4:
						// スクリーン
						mtl.SetInt("_BlendSrc", (int)UnityEngine.Rendering.BlendMode.OneMinusDstColor );
						mtl.SetInt("_BlendDst", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcColor );
						mtl.SetInt("_BlendSrcA", (int)UnityEngine.Rendering.BlendMode.SrcAlpha );
						mtl.SetInt("_BlendDstA", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha );
						mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add );
						break;
					}
					mtl.mainTexture = tex;
					mtl.SetFloat("_Rate", state.m_rate );
					m_mtl[i] = mtl;
				}
				break;
			case "SANM":
				// Preloaded animations were parsed without an owner, so they are bound to this
				// object here and their mesh pools are filled.
				if( pdata != null ){
					m_anime = pdata.m_anime;
					for( int i=0; i<m_anime.Length; i++ ){
						m_anime[i].m_ssobj = this;
						for( int j=0; j<m_anime[i].m_meshes.Length; j++ ){
							m_anime[i].m_meshes[j] = GS.MeshNew();
						}
					}
				}else{
					int nanime = file.ReadInt32();
					m_anime = new Anime[nanime];
					for (int i=0; i<nanime; i++) {
						Anime anime = new Anime();
						anime.m_name = file.readString();
						{
							// The animation is read from the same stream at this offset, and the
							// stream position is restored afterwards so outer chunk parsing
							// resumes where it left off.
							int offset = file.ReadInt32();
							//帳尻合わせ
							long pos = stream.Position;
							ChunkFile sub_chunk = new ChunkFile(stream);
							sub_chunk.m_fpos = offset;
							// With m_load_index at -1 every animation is parsed. Otherwise only
							// that index is, and the others stay as unparsed Anime objects with no
							// frames.
							if( m_load_index == -1 || m_load_index == i )anime.Load(sub_chunk, m_fname, this);
							m_anime[i] = anime;
							stream.Position = pos;
						}
					}
				}
				break;
			case "SDIC":
				m_dic = file.ReadBytes((int)file.getSize());
				// Creating the list here is what enables part entries in a later SMTL chunk.
				m_parts_list = new List<Parts>();
				break;
			default:
				Debug.Log(file.getIDString());
				break;
			}
		}
        file.Close();
		// m_keep_black applies to one load only and is cleared afterwards.
		m_keep_black = false;
		return true;
	}
	
	private string get_string( int pos ){
		string str = string.Empty;
		while (m_dic[pos] != 0) {
			str += (char)m_dic[pos ++];
		}
		return str;
	}
	/// <summary>
	/// Unloads the textures passing true, whereas Term passes false.
	/// </summary>
	public virtual void TermTexture()
	{
		if( m_tex != null ){
			foreach( var tex in m_tex ){
				GS.unload_texture(tex.m_name, true);
			}
			m_tex = null;
		}
	}
	/// <summary>
	/// Like Term, but keeps the textures loaded and clears m_fname.
	/// </summary>
	public virtual void TermModel()
	{
		if( m_fname != null ){
			Debug.Log("SSObj Term:" + m_fname + "<<<<<<<<<<<<");
			m_fname = null;
		}
		if( m_mtl != null ){
			foreach( Material mtl in m_mtl ){
				Util.Destroy(mtl);
			}
			m_mtl = null;
		}
		if( m_anime != null ){
			foreach( Anime anim in m_anime ){
				anim.Term();
			}
		}
		m_anime = null;
		m_vtx_array = null;
		m_uv_array = null;
		m_render_state = null;
	}
	public virtual void Term()
	{
		if( m_fname != null ){
			Debug.Log("SSObj Term:" + m_fname + "<<<<<<<<<<<<");
		}
		if( m_mtl != null ){
			foreach( Material mtl in m_mtl ){
				Util.Destroy(mtl);
			}
			m_mtl = null;
		}
		if( m_tex != null ){
			foreach( var tex in m_tex ){
				GS.unload_texture(tex.m_name, false);
			}
			m_tex = null;
		}
		if( m_anime != null ){
			foreach( Anime anim in m_anime ){
				anim.Term();
			}
		}
		m_anime = null;
		m_vtx_array = null;
		m_uv_array = null;
		m_render_state = null;
	}
	
	public void SetVisible( bool sw )
	{
		m_visible = sw;
	}

	public NodePos FindNode(string name)
	{
		Anime anim = m_anime[m_cur_anim_idx];
		return anim.FindNode(name);
	}
	
	public void SetTextureFilter( FilterMode mode ){
		
	}

	public void SetScale( float sx, float sy )
	{
		m_scl.x = sx;
		m_scl.y = sy;
		m_dirty = true;
	}
	public void SetScale( float scl )
	{
		m_scl.x = scl;
		m_scl.y = scl;
		m_dirty = true;
	}
	public virtual void SetScale( Vector2 scl )
	{
		SetScale( scl.x, scl.y );
	}
	
	public virtual void SetPos( float x, float y )
	{
		SetPos( x, y, m_pos.z );
	}
    /// <summary>
    /// Inverse of SetPos: a local position of (0,0) reads back as (480,270).
    /// </summary>
    public virtual Vector2 GetPos()
    {
		return new Vector2(m_pos.x + 480.0f, 270.0f - m_pos.y);
    }
    public virtual void SetPos( Vector2 pos )
	{
		SetPos( pos.x, pos.y );
	}
	
	public void SetPriority( int pri )
	{
		m_priority = pri;
	}

	public virtual void SetDepth( float depth )
	{
		if( m_mtl == null ) {
			return;
		}
		foreach( Material mtl in m_mtl ){
			ShaderUtil.SetDepth( mtl, depth );
			ShaderUtil.SetDepthWrite( mtl, true );
		}
	}
	
	public void SetDepth2( float depth )
	{
		if( m_mtl == null ) {
			return;
		}
		foreach( Material mtl in m_mtl ){
			ShaderUtil.SetDepth( mtl, depth );
			// Depth writing is turned on only for materials whose destination blend factor is not
			// One and whose colour alpha is exactly 1.
			if( mtl.GetInt("_BlendDst") != (int)UnityEngine.Rendering.BlendMode.One && mtl.color.a == 1.0f){
				ShaderUtil.SetDepthWrite( mtl, true );
			}else{
				ShaderUtil.SetDepthWrite( mtl, false );
			}
		}
	}
	public void SetDepthTest( UnityEngine.Rendering.CompareFunction func )
	{
		foreach( Material mtl in m_mtl ){
			ShaderUtil.SetDepthTest( mtl, func );
		}
	}

	/// <summary>
	/// Moves x left by 480 and flips y around 270, so SetPos(480,270) stores (0,0) and
	/// SetPos(500,250) stores (20,20).
	/// </summary>
	public virtual void SetPos( float x, float y, float z )
	{
		m_pos.x = x - 480.0f; 
		m_pos.y = -y + 270.0f;
		m_pos.z = z;
		m_dirty = true;
	}
	/// <summary>
	/// Does not set m_dirty, so the rotation reaches m_mtx only at the next rebuild, which needs a
	/// position or scale setter to mark it dirty.
	/// </summary>
	public void SetRot( float rot_z )
	{
		m_rot.z = rot_z;
	}
	
	public virtual void SetPos( Vector3 pos )
	{
		SetPos( pos.x, pos.y, pos.z );
	}

	/// <summary>
	/// Stores the position as given, without the offset and flip that SetPos applies.
	/// </summary>
	public virtual void SetLocalPos(Vector3 pos)
	{
		m_pos = pos;
		m_dirty = true;
	}

	public virtual void SetPause( bool sw )
	{
		m_pause = sw;
	}

	/// <summary>
	/// Clears is_end_anim on each unpaused call and sets it when the animation reports its end; the
	/// first queued animation is then started.
	/// </summary>
	public virtual void Update() {
		if( m_anime != null && !m_pause ){
			is_end_anim = false;
			Anime anim = m_anime[m_cur_anim_idx];
			if( anim.Update(m_loop) == true ){
				is_end_anim = true;
				if( m_next_anim.Count > 0 ){
					Play( m_next_anim[0] );
					m_next_anim.RemoveAt(0);
				}
			}
		}
	}

	/// <summary>
	/// Draws nothing at zero alpha. The flip matrix is applied before the object matrix and uses
	/// the centre of m_rect taken from an earlier draw.
	/// </summary>
	public virtual void Draw() {
		if( m_alpha == 0 ){
			return;
		}
		if( m_anime != null && m_visible){
			if (m_dirty) {
				m_mtx.SetTRS(m_pos, Quaternion.Euler(m_rot), m_scl);
				m_dirty = false;
			}
			Anime anim = m_anime[m_cur_anim_idx];
			// If m_flip has none of the values 1, 2 and 4 set, m_flip_mtx keeps whatever it last
			// held.
			if( m_flip != 0 ){
				if( (m_flip & 2) != 0 ){
					m_flip_mtx.SetTRS(new Vector3(0, m_rect.center.y, 0), Quaternion.identity, new Vector3(1, -1, 1));
				}else if( (m_flip & 1) != 0 ){
					m_flip_mtx.SetTRS(new Vector3(m_rect.center.x, 0, 0), Quaternion.identity, new Vector3(-1, 1, 1));
				}else if( (m_flip & 4) != 0 ){
					m_flip_mtx.SetTRS(new Vector3(m_rect.center.x, m_rect.center.y, 0), Quaternion.identity, new Vector3(-1, -1, 1));
				}
				anim.Draw((m_mtx * m_flip_mtx), m_priority);
			}else{
				anim.Draw(m_mtx, m_priority);
			}
		}
	}
	public int GetAnimNum() { return m_anime.Length; }
	/// <summary>
	/// With boss set the temporary-material path is used; otherwise the path that writes into
	/// src_mtl is used.
	/// </summary>
	public void DrawWithMaterail2( Material src_mtl, bool boss ) {
		if (m_dirty) {
			m_mtx.SetTRS(m_pos, Quaternion.Euler(m_rot), m_scl);
			m_dirty = false;
		}
		Anime anim = m_anime[m_cur_anim_idx];
		if( boss ){
			DrawWithMaterail( src_mtl );
		}else{
			anim.DrawWithMaterail2(m_mtx, m_priority, src_mtl);
		}
	}
	public void DrawWithMaterail( Material src_mtl ) {
		if (m_dirty) {
			m_mtx.SetTRS(m_pos, Quaternion.Euler(m_rot), m_scl);
			m_dirty = false;
		}
		if( m_anime == null ){
			return;
		}
		Anime anim = m_anime[m_cur_anim_idx];
		anim.DrawWithMaterail(m_mtx, m_priority, src_mtl);
	}
	
	/// <summary>
	/// Plays the first animation whose name contains name as a substring; nothing happens when none
	/// does.
	/// </summary>
	public void Play( string name ){
		for( int i=0; i<m_anime.Length; i++ ){
			if( m_anime[i].m_name.IndexOf(name) != -1 ){
				Play( i );
				return;
			}
		}
	}
	/// <summary>
	/// Out-of-range numbers are logged and ignored. Otherwise the frame restarts at the start
	/// frame, and m_loop is left as it was.
	/// </summary>
	public void Play( int anim_no )
	{
		if( anim_no >= m_anime.Length || anim_no < 0 ){
			Debug.LogError("AnimNoError:" + anim_no + "/" + m_anime.Length);
			return;
		}
		
		m_cur_anim_idx = anim_no;
		Anime anim = m_anime[m_cur_anim_idx];
		anim.m_cur_frame = anim.m_start_frame;
	}
	
	public void PlayBattleEff( string name ){
		for( int i=0; i<m_anime.Length; i++ ){
			if( m_anime[i].m_name.IndexOf(name) != -1 ){
				PlayBattleEff( i );
				return;
			}
		}
	}
	/// <summary>
	/// Clamps the number into range and sets the frame one before the start, so the next Update
	/// lands on the start frame.
	/// </summary>
	public void PlayBattleEff( int anim_no )
	{
		int max = m_anime.Length-1;
		m_cur_anim_idx = Mathf.Clamp( anim_no, 0, max );
		Anime anim = m_anime[m_cur_anim_idx];
		anim.m_cur_frame = anim.m_start_frame - 1;
	}
	/// <summary>
	/// Unlike the one-argument form, this leaves the frame at the start frame itself.
	/// </summary>
	public void PlayBattleEff(int anim_no, bool loop)
	{
		PlayBattleEff(anim_no);
		m_loop = loop;
		Anime anim = m_anime[m_cur_anim_idx];
		anim.m_cur_frame = anim.m_start_frame;
	}
	/// <summary>
	/// Switches animation but carries over the previous animation's frame number, which must lie
	/// within the new animation's frames for drawing to work.
	/// </summary>
	public void PlayBattleEffEaseIn( int anim_no, bool loop )
	{
		int frame = m_anime[m_cur_anim_idx].m_cur_frame;
		PlayBattleEff(anim_no, loop);
		Anime anim = m_anime[m_cur_anim_idx];
		anim.m_cur_frame = frame;
	}
	
	public Material GetMaterial()
	{
		Anime anim = m_anime[m_cur_anim_idx];
		return anim.GetMaterial();
	}
	/// <summary>
	/// Colour of the first vertex of the current frame's first batch, or white without vertex
	/// colours; the frame must have at least one batch.
	/// </summary>
	public Color GetVertexColor()
	{
		Anime anim = m_anime[m_cur_anim_idx];
		Frame frame = anim.m_frames[anim.m_cur_frame];
		Poly[] mesh = frame.m_meshes;
		Poly poly = mesh[0];
		Color color = Color.white;
		if( m_color_array != null ){
			int p = poly.m_vtx[ 0 ];
			color = m_color_array[p];
		}
		return color;
	}

	public int GetCurFrame()
	{
		if( m_anime == null ){
			Debug.LogAssertion("Null なので return 0 しました");
			return 0;
		}
		Anime anim = m_anime[m_cur_anim_idx];
		return anim.m_cur_frame;
	}
	public int GetEndFrame()
	{
		if (m_anime == null) {
			return 0;
		}
		Anime anim = m_anime[m_cur_anim_idx];
		return anim.m_end_frame;
	}

	public void SetCurFrame( int frame )
	{
		if (m_anime == null) {
			return;
		}
		Anime anim = m_anime[m_cur_anim_idx];
		anim.m_cur_frame = frame;
	}
	public void SetLoop( bool sw )
	{
		m_loop = sw;
	}
	public void AddNextAnim( int no )
	{
		m_next_anim.Add( no );
	}
	/// <summary>
	/// True while the current frame is the last one, which is where a non-looping animation stays.
	/// </summary>
	public bool IsEnd()
	{
		return GetCurFrame() == GetEndFrame()-1;
	}
	public void SetFlip( int flip )
	{
		m_flip = flip;
	}
	/// <summary>
	/// Joins the model file's directory and the texture name and adds a .png extension.
	/// </summary>
	private static string get_texture_path( string fname, string tex_name )
	{
		string d;
		d = System.IO.Path.GetDirectoryName( fname ) + "/" + tex_name + ".png";
		return d;
	}
	
	// ロード数制限にひっかかるのでプリロード用
	private static List<SSPreLoad> m_preload_list;
	/// <summary>
	/// Starts a background preload only when the file exists, and keeps it in the static list until
	/// Load consumes it or ReleasePreLoadData removes it; otherwise returns null.
	/// </summary>
	public static SSPreLoad PreLoad( string fname )
	{
		if( Util.IsFileExists(fname) ){
			SSPreLoad t = new SSPreLoad(fname);
			if( m_preload_list == null ){
				m_preload_list = new List<SSPreLoad>();
			}
			m_preload_list.Add(t);
			t.Start();
			return t;
		}else{
			return null;
		}
	}
	/// <summary>
	/// First preload whose file name matches exactly, or null.
	/// </summary>
	public static SSPreLoad FindPreLoadData( string fname )
	{
		if( m_preload_list != null ){
			foreach( SSPreLoad sp in m_preload_list ){
				if( sp.m_fname == fname ){
					return sp;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// A null argument drops the whole list; otherwise only that entry is removed.
	/// </summary>
	public static void ReleasePreLoadData( SSPreLoad t )
	{
		if( t == null ){
			m_preload_list = null;
		}else{
			if( m_preload_list != null ){
				m_preload_list.Remove( t );
			}
		}
	}
}
