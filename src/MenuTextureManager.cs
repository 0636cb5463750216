/*
 * Caches menu textures in one lazily created instance so that each file is loaded once. The static
 * helpers build a path under a menu folder and all go through _Load. Clear destroys every cached
 * texture.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MenuTextureManager
{
	private List<Texture> m_list;

	private static MenuTextureManager m_instance;

	public static MenuTextureManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new MenuTextureManager();
			}
			return m_instance;
		}
	}

	~MenuTextureManager()
	{
	}

	private MenuTextureManager()
	{
		m_list = new List<Texture>();
	}

	public void _Clear()
	{
		using (List<Texture>.Enumerator enumerator = m_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Texture current = enumerator.Current;
				Util.Destroy(current);
			}
		}
		m_list.Clear();
	}

	public Texture _Load(string filename)
	{
		// Lookup compares only the base name with each cached texture's name, so 'menu/btn/ok.png'
		// and 'menu/btn_en/ok.png' both match a cached texture named 'ok'.
		string name = Path.GetFileNameWithoutExtension(filename);
		using (List<Texture>.Enumerator enumerator = m_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Texture current = enumerator.Current;
				if (current.name == name)
				{
					return current;
				}
			}
		}
		Texture texture = Util.LoadTexture(filename, false);
		// Failed loads are not cached, so the next call tries the file again.
		if (texture != null)
		{
			m_list.Add(texture);
		}
		return texture;
	}

	public static Texture Load(string filename)
	{
		return Instance._Load(filename);
	}

	public static Texture LoadMds(string texturename)
	{
		return Instance._Load("menu/mds/" + texturename + ".png");
	}

	public static Texture LoadTexture(string texturename)
	{
		return Instance._Load("menu/menu/" + texturename + ".png");
	}

	public static Texture LoadButton(string texturename)
	{
		string text = string.Empty;
		int language = GameCore.m_userProfile.language;
		// Language 0 uses menu/btn/, and every other value uses menu/btn_en/.
		if (language == 0)
		{
			text = "menu/btn/";
		}
		else
		{
			text = "menu/btn_en/";
		}
		return Instance._Load(text + texturename + ".png");
	}

	public static void Clear()
	{
		Instance._Clear();
	}
}
