// Stand-in for Unity's drawing: Texture, Texture2D, RenderTexture, Mesh, Material, Shader, Camera, Renderer,
// MeshRenderer, MeshFilter, Graphics, GL, Font and ParticleSystem. Nothing is drawn; every value the code sets
// is kept so that what it reads back is what it set (texture pixels, mesh arrays, material properties).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps textures, meshes and materials as plain arrays and dictionaries. Renderers and mesh
	/// filters copy their shared assets on first per-object use, and CloneAsset overrides give
	/// copies their own pixel arrays and property sets.
	/// </summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	public class Texture2D : Texture
	{
		// 8 bits a channel, as the formats the game uses keep them; made on first use.
		private Color32[] m_pixels;
		private Color32[] Pixels => m_pixels ??= new Color32[width * height];
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Resize(width, height);
			format = textureFormat;
		}

		private void Resize(int w, int h)
		{
			width = w;
			height = h;
			m_pixels = null;
		}

		internal override Object CloneAsset()
		{
			var copy = (Texture2D)base.CloneAsset();
			copy.m_pixels = (Color32[])m_pixels?.Clone();
			return copy;
		}

		public void SetPixel(int x, int y, Color color) => Pixels[y * width + x] = color;
		public Color[] GetPixels() => Pixels.Select(c => (Color)c).ToArray();
		public void SetPixels(Color[] colors) => m_pixels = colors.Select(c => (Color32)c).ToArray();
		public void SetPixels32(Color32[] colors) => m_pixels = (Color32[])colors.Clone();
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		// Raw bytes in this texture's format: Alpha8 (a), RGB24 (r g b), RGBA32 (r g b a), ARGB32 (a r g b).
		public void LoadRawTextureData(byte[] data)
		{
			int n = format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGB24 ? 3 : 4;
			for (int i = 0; i < Pixels.Length && (i + 1) * n <= data.Length; i++)
			{
				int o = i * n;
				Pixels[i] = n == 1 ? new Color32(255, 255, 255, data[o])
					: n == 3 ? new Color32(data[o], data[o + 1], data[o + 2], 255)
					: format == TextureFormat.ARGB32 ? new Color32(data[o + 1], data[o + 2], data[o + 3], data[o])
					: new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
			}
		}

		// Takes the size from a PNG's IHDR chunk; the pixels stay blank.
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			// Only PNG data passes this check; Unity's LoadImage also takes JPG.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			Resize(BigEndian(data, 16), BigEndian(data, 20));
			return true;
		}

		private static int BigEndian(byte[] b, int o) => b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3];
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}
	}

	public class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0], m_uv2 = new Vector2[0];
		private Color32[] m_colors = new Color32[0];
		private List<(int[] indices, MeshTopology topology)> m_subMeshes = new List<(int[], MeshTopology)> { (new int[0], MeshTopology.Triangles) };

		// Unity's mesh arrays are copied in and out.
		public Vector3[] vertices
		{
			get => (Vector3[])m_vertices.Clone();
			set
			{
				m_vertices = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}
		public Vector2[] uv { get => (Vector2[])m_uv.Clone(); set => m_uv = (Vector2[])value.Clone(); }
		public Vector2[] uv2 { get => (Vector2[])m_uv2.Clone(); set => m_uv2 = (Vector2[])value.Clone(); }
		public Color32[] colors32 { get => (Color32[])m_colors.Clone(); set => m_colors = (Color32[])value.Clone(); }
		public int[] triangles { get => GetIndices(0); set => SetIndices(value, MeshTopology.Triangles, 0); }
		public Bounds bounds { get; set; }

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			while (m_subMeshes.Count <= submesh)
			{
				m_subMeshes.Add((new int[0], MeshTopology.Triangles));
			}
			m_subMeshes[submesh] = ((int[])indices.Clone(), topology);
		}

		private int[] GetIndices(int submesh) => (int[])m_subMeshes[submesh].indices.Clone();

		public void Clear(bool keepVertexLayout = true)
		{
			m_vertices = new Vector3[0];
			m_uv = m_uv2 = new Vector2[0];
			m_colors = new Color32[0];
			m_subMeshes = new List<(int[], MeshTopology)> { (new int[0], MeshTopology.Triangles) };
			bounds = default;
		}

		public void MarkDynamic() { }

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				bounds = default;
				return;
			}
			Vector3 min = m_vertices[0], max = m_vertices[0];
			foreach (Vector3 v in m_vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// One mesh of the given meshes, each moved by its matrix; their submeshes become one list of triangles.
		public void CombineMeshes(CombineInstance[] combine)
		{
			var verts = new List<Vector3>();
			var uvs = new List<Vector2>();
			var tris = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				Matrix4x4 m = ci.transform;
				tris.AddRange(ci.mesh.m_subMeshes.SelectMany(s => s.indices).Select(i => i + verts.Count));
				verts.AddRange(ci.mesh.m_vertices.Select(v => m.MultiplyPoint(v)));
				// Only positions, first UVs and indices are merged; the sources' uv2 and colors32
				// are left out, which Unity combines.
				uvs.AddRange(ci.mesh.m_uv.Length == ci.mesh.m_vertices.Length ? ci.mesh.m_uv : new Vector2[ci.mesh.m_vertices.Length]);
			}
			Clear();
			vertices = verts.ToArray();
			uv = uvs.ToArray();
			triangles = tris.ToArray();
		}

		// A w x h quad centred on the origin (for prefab children and primitives).
		internal static Mesh Quad(float w, float h)
		{
			var mesh = new Mesh { vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(-w / 2, h / 2, 0), new Vector3(w / 2, h / 2, 0), new Vector3(w / 2, -h / 2, 0) } };
			mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
			mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			return mesh;
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		// Any name is found: the shader is only a name here.
		public static Shader Find(string name)
		{
			// Unity returns null for a shader it cannot find; here an unknown name makes a new
			// shader.
			if (!s_shaders.TryGetValue(name, out Shader s))
			{
				s_shaders[name] = s = new Shader { name = name };
			}
			return s;
		}
	}

	public class Material : Object
	{
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			name = source.name;
			CopyProperties(source);
		}

		private void CopyProperties(Material source)
		{
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
		}

		internal override Object CloneAsset()
		{
			var copy = (Material)base.CloneAsset();
			copy.CopyProperties(this);
			return copy;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => m_vectors.TryGetValue("_MainTex_Offset", out Vector4 v) ? v : Vector4.zero; set => SetVector("_MainTex_Offset", value); }

		public void SetFloat(string name, float value) => m_floats[name] = value;
		public float GetFloat(string name) => m_floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetInt(string name, int value) => m_floats[name] = value;
		public int GetInt(string name) => (int)GetFloat(name);
		public void SetVector(string name, Vector4 value) => m_vectors[name] = value;
		public void SetColor(string name, Color value) => m_vectors[name] = value;
		public Color GetColor(string name) => m_vectors.TryGetValue(name, out Vector4 v) ? v : Color.white;
		public void SetTexture(string name, Texture value) => m_textures[name] = value;
		public Texture GetTexture(string name) => m_textures.TryGetValue(name, out Texture t) ? t : null;
	}

	public class Camera : Behaviour
	{
		public float depth, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic, allowHDR = true, allowMSAA = true, useOcclusionCulling = true;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		/// <summary>
		/// Stays the identity unless set; Unity derives the projection from fieldOfView, the clip
		/// planes and the aspect, and ResetProjectionMatrix returns to that.
		/// </summary>
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;

		// The enabled camera on an active object tagged "MainCamera" (the host tags the one it builds).
		public static Camera main => PlayerLoop.s_objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public Rect pixelRect
		{
			get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
			set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
		}

		public void Render() { }
		public void ResetProjectionMatrix() => projectionMatrix = Matrix4x4.identity;
		public void ResetWorldToCameraMatrix() { }
	}

	public class Renderer : Component
	{
		private Material[] m_materials = new Material[0];
		private bool m_instanced;

		public bool enabled = true;
		public int sortingOrder;

		public Material sharedMaterial { get => m_materials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
		public Material[] sharedMaterials
		{
			get => (Material[])m_materials.Clone();
			set
			{
				m_materials = (Material[])value.Clone();
				m_instanced = false;
			}
		}

		// As in Unity, the first use of material/materials gives this renderer its own copies of the shared ones.
		public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
		public Material[] materials
		{
			get
			{
				if (!m_instanced)
				{
					m_materials = m_materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
					m_instanced = true;
				}
				return (Material[])m_materials.Clone();
			}
			set
			{
				m_materials = (Material[])value.Clone();
				m_instanced = true;
			}
		}

		internal override void CopyOwnedAssets()
		{
			m_materials = (Material[])m_materials.Clone();
			m_instanced = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		private Mesh m_mesh;
		private bool m_instanced;

		public Mesh sharedMesh
		{
			get => m_mesh;
			set
			{
				m_mesh = value;
				m_instanced = false;
			}
		}

		// As in Unity, the first use of mesh gives this filter its own copy of the shared mesh (or a new one).
		public Mesh mesh
		{
			get
			{
				if (!m_instanced)
				{
					m_mesh = m_mesh == null ? new Mesh() : (Mesh)Instantiate(m_mesh);
					m_instanced = true;
				}
				return m_mesh;
			}
			set
			{
				m_mesh = value;
				m_instanced = true;
			}
		}

		internal override void CopyOwnedAssets() => m_instanced = false;
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null, int submeshIndex = 0) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}

	public static class GL
	{
		public static void SetRevertBackfacing(bool revertBackFaces) { }
	}

	// A font's glyphs all lie in one blank texture; each character advances by half the font size (a full
	// size for characters past U+00FF), and its quad spans the line from 3 below the baseline.
	public class Font : Object
	{
		public int fontSize = 16;
		public Material material;

		public Font(string name)
		{
			this.name = name;
			material = new Material(Shader.Find("GUI/Text Shader")) { mainTexture = new Texture2D(256, 256) };
		}

		/// <summary>
		/// Always succeeds; Unity returns false for a character not yet placed in the font texture.
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			int s = size > 0 ? size : fontSize, w = ch > '\u00ff' ? s : s / 2;
			info = new CharacterInfo { width = w, vert = Rect.MinMaxRect(0, -3, w, s - 3), uv = new Rect(0, 0, 0, 0) };
			return true;
		}
	}

	public class ParticleSystem : Component
	{
		public int maxParticles = 1000;
		public bool isPlaying { get; private set; } = true;

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
	}
}
