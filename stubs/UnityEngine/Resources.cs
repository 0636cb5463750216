// Stand-in for Unity's Resources folder, TextAsset and ResourceRequest. Resources.Load("a/b") reads the file
// <Resources.root>/a/b.<ext> from disk (root defaults to Application.dataPath/Resources; the host may set it) and
// returns null when there is none, as Unity does. The extension decides what the file becomes:
//   .png .jpg        Texture2D (size from the image header; the pixels stay blank)
//   .mat             Material; the file's first line, if any, names its shader
//   .ttf .otf .fontsettings   Font; a line "fontSize: N" in a .fontsettings file sets its size (default 16)
//   .prefab.txt      a prefab, turned into a GameObject tree named after the file. One line per object, '#'
//                    starts a comment:  <name> <x> <y> <z> [<w> <h>] [mat=<n>] [particle] [inactive]
//                    (a name with a space is written in double quotes)
//                    <name> "." is the root itself, "a/b" puts b under an earlier a, anything else goes under
//                    the root; x y z is its localPosition; w h gives it a MeshFilter with a w x h quad mesh and a
//                    MeshRenderer with n materials (default 1); "particle" adds a ParticleSystem.
//   anything else    TextAsset (text as UTF-8, bytes as read)
// A loaded asset is kept until UnloadAsset/UnloadUnusedAssets, so loading it again gives the same object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Resources
	{
		private static string m_root;
		public static string root { get => m_root ?? Path.Combine(Application.dataPath, "Resources"); set => m_root = value; }

		private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(root, path);
			string dir = Path.GetDirectoryName(full), leaf = Path.GetFileName(full) + ".";
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(dir).Where(f => Path.GetFileName(f).StartsWith(leaf, StringComparison.Ordinal)).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (!s_cache.TryGetValue(file, out Object asset) || asset.m_destroyed)
				{
					asset = Read(file, Path.GetFileName(full), Path.GetFileName(file).Substring(leaf.Length - 1).ToLowerInvariant());
				}
				if (systemTypeInstance.IsInstanceOfType(asset))
				{
					s_cache[file] = asset;
					return asset;
				}
			}
			return null;
		}

		public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in s_cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
			{
				s_cache.Remove(key);
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			s_cache.Clear();
			return new AsyncOperation();
		}

		private static Object Read(string file, string name, string ext)
		{
			byte[] bytes = File.ReadAllBytes(file);
			Object asset;
			switch (ext)
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					var tex = new Texture2D(2, 2);
					tex.LoadImage(bytes);
					asset = tex;
					break;
				case ".mat":
					string shader = File.ReadLines(file).FirstOrDefault()?.Trim();
					asset = new Material(Shader.Find(string.IsNullOrEmpty(shader) ? "Standard" : shader));
					break;
				case ".ttf":
				case ".otf":
				case ".fontsettings":
					Match m = Regex.Match(ext == ".fontsettings" ? File.ReadAllText(file) : "", @"fontSize:\s*(\d+)");
					asset = new Font(name) { fontSize = m.Success ? int.Parse(m.Groups[1].Value) : 16 };
					break;
				case ".prefab.txt":
					asset = ReadPrefab(File.ReadAllLines(file), name);
					break;
				default:
					asset = new TextAsset(bytes);
					break;
			}
			asset.name = name;
			return asset;
		}

		private static GameObject ReadPrefab(string[] lines, string name)
		{
			var root = new GameObject(name);
			foreach (string line in lines)
			{
				string[] f = Regex.Matches(line.Split('#')[0], "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
				if (f.Length < 4)
				{
					continue;
				}
				GameObject go = root;
				if (f[0] != ".")
				{
					int slash = f[0].LastIndexOf('/');
					go = new GameObject(f[0].Substring(slash + 1));
					go.transform.SetParent(slash < 0 ? root.transform : root.transform.Find(f[0].Substring(0, slash)), false);
				}
				float[] n = f.Skip(1).TakeWhile(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
					.Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				go.transform.localPosition = new Vector3(n[0], n[1], n[2]);
				if (n.Length >= 5)
				{
					go.AddComponent<MeshFilter>().sharedMesh = Mesh.Quad(n[3], n[4]);
					string mat = f.FirstOrDefault(s => s.StartsWith("mat="));
					go.AddComponent<MeshRenderer>().sharedMaterials = Enumerable.Range(0, mat == null ? 1 : int.Parse(mat.Substring(4)))
						.Select(i => new Material(Shader.Find("Standard"))).ToArray();
				}
				if (f.Contains("particle"))
				{
					go.AddComponent<ParticleSystem>();
				}
				go.m_active = !f.Contains("inactive");
			}
			// A prefab is an asset, not an object of the scene: only its copies (Instantiate) are.
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				PlayerLoop.s_objects.Remove(t.gameObject);
			}
			return root;
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_bytes;

		public TextAsset(byte[] bytes) { m_bytes = bytes; }

		public byte[] bytes => m_bytes;
		public string text => new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF');
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
