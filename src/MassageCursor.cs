using UnityEngine;

/// <summary>
/// メッセージウィンドウの選択肢カーソル。
/// </summary>
public class MassageCursor
{
	private CursorObject m_cursor;
	private Texture2D m_texture;

	public void Init()
	{
		m_texture = Util.LoadTexture("menu/cursor/cursor_00.png");
		m_texture.wrapMode = TextureWrapMode.Clamp;
		m_cursor = new CursorObject();
		m_cursor.Init(m_texture);
		m_cursor.SetVisible(true);
	}

	public void SetPos(float x, float y)
	{
		m_cursor.SetPos(x, y);
	}

	public void Draw()
	{
		m_cursor.Draw();
	}

	public void Release()
	{
		Util.Destroy(m_texture);
		m_texture = null;
		m_cursor.Release();
		m_cursor = null;
	}
}
