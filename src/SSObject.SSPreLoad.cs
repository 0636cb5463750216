/*
 * Reads a chunked model file on a background worker into plain arrays and raw texture bytes, so
 * that SSObject.Load can build materials, textures and meshes from them without parsing those
 * chunks again. SSObject.PreLoad starts the worker. SSObject.Load finds the entry by file name and
 * calls WaitRead, which blocks on the semaphore until main has finished; it then takes over the
 * arrays.
 */
using System.IO;
using UnityEngine;
using System.Threading;

public partial class SSObject
{
	public class SSPreLoad : BackgroundFunc
	{
		public string m_fname;
		public byte[] m_data;
		public Tex[] m_tex;
		public Vector3[] m_vtx_array;
		public Vector2[] m_uv_array;
		public Color32[] m_color_array;
		public Anime[] m_anime;
		public int m_nvtx;
		public int m_idx;

		/// <summary>
		/// Starts with no count and a maximum of one. main releases it once when loading ends, and
		/// one WaitRead consumes that release, so a second wait on the same object would block.
		/// </summary>
		public Semaphore m_sem = new Semaphore(0,1);
		
		public SSPreLoad(string fname)
		{
			m_fname = fname;
		}
		
		void load()
		{
			using( ArcFileStream stream = Util.OpenStream( m_fname ) ){
				Stream in_stream = new BufferedStream(stream);
				ChunkFile file = new ChunkFile(in_stream);
				while( file.nextChunk() ){
					switch( file.getIDString() ){
					case "SVTX":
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
						break;
					case "SVTC":
						// Sized from the count read in the SVTX chunk, so the colour chunk must
						// come after it in the file.
						m_color_array = new Color32[m_nvtx];
						for( int i=0; i<m_nvtx; i++ ){
							uint c = file.ReadUInt32();
							m_color_array[i].a = (byte)((c>>24)&0xff);
							m_color_array[i].b = (byte)((c>>16)&0xff);
							m_color_array[i].g = (byte)((c>>8)&0xff);
							m_color_array[i].r = (byte)((c>>0)&0xff);
						}
						break;
					case "STEX":
						int ntex = file.ReadInt32();
						m_tex = new Tex[ntex];
						for( int i=0; i<ntex; i++ ){
							var t = new Tex();
							t.m_name = file.readString();
							string fname = get_texture_path( m_fname, t.m_name );
							t.m_data = Util.falloc( fname );
							t.m_name = fname;
							m_tex[i] = t;
						}
						break;
					case "SANM":
						int nanime = file.ReadInt32();
						m_anime = new Anime[nanime];
						for (int i=0; i<nanime; i++) {
							Anime anime = new Anime();
							anime.m_name = file.readString();
							{
								int offset = file.ReadInt32();
								using( ArcFileStream arc_stream = Util.OpenStream( m_fname ) ){
									Stream in_stream2 = new BufferedStream(arc_stream);
									ChunkFile sub_chunk = new ChunkFile(in_stream2);
									sub_chunk.m_fpos = offset;
									// Passing no SSObject makes Anime.Load skip mesh allocation;
									// SSObject.Load fills the mesh pool once the data is handed
									// over.
									anime.Load(sub_chunk, m_fname, null);
									m_anime[i] = anime;
									in_stream2.Close();
								}
							}
						}
						break;
					}
				}
				in_stream.Close();
			}
		}

		public override void main(object arg) {
			SSPreLoad sp = (SSPreLoad)arg;
			try {
				sp.load();
			} finally {
				// Released in finally so the waiter also wakes when load throws, though the fields
				// may then be only partly filled.
				m_sem.Release();
				End();
			}
		}
		public void WaitRead()
		{
			m_sem.WaitOne();
		}
	}
}
