/*
 * Message-window choice cursor: Init loads a clamped texture and shows it; Release destroys that
 * texture before the base cleanup.
 */
using UnityEngine;

/// <summary>
/// メッセージウィンドウの選択肢カーソル。
/// </summary>
public class MassageCursor : CursorObject
{
	private Texture2D m_texture;

	public void Init()
	{
		m_texture = Util.LoadTexture("menu/cursor/cursor_00.png");
		m_texture.wrapMode = TextureWrapMode.Clamp;
		Init(m_texture);
		SetVisible(true);
	}

	public new void Release()
	{
		Util.Destroy(m_texture);
		m_texture = null;
		base.Release();
	}
}
