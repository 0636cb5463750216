/*
 * Draws a resizable message window as a nine-part frame: four corner sprites share one texture,
 * two stretched strips run along each axis and a centre sprite fills the middle. Initialize must
 * run before Draw, SetPriority or SetAlpha, since it loads the textures, builds the nine sprites
 * and stores the rectangle. Term destroys the textures and sprites and clears the array, so any
 * later drawing needs Initialize again.
 */
using static GS;
using UnityEngine;
using UnityEngine.Rendering;
using Sprite = GS.Sprite;

public class MenuTalkWindow
{
	private int m_x;

	private int m_y;

	private int m_width;

	private int m_height;

	private Texture2D m_winC;

	private Texture2D m_winB;

	private Texture2D m_winH;

	private Texture2D m_winW;

	private Sprite[] m_winSprite;

	private bool m_isVisible;

	public void Initialize(int left, int top, int right, int bottom)
	{
		SetRect(left, top, right, bottom);
		m_winC = Util.LoadTexture("menu/msg/msg_c.png", false);
		m_winB = Util.LoadTexture("menu/msg/msg_b.png", false);
		m_winH = Util.LoadTexture("menu/msg/msg_h.png", false);
		m_winW = Util.LoadTexture("menu/msg/msg_w.png", false);
		m_winC.wrapMode = TextureWrapMode.Repeat;
		m_winB.wrapMode = TextureWrapMode.Repeat;
		m_winH.wrapMode = TextureWrapMode.Repeat;
		m_winW.wrapMode = TextureWrapMode.Repeat;
		// Slot layout used by Draw: 0–3 are the corners, 4 is the centre, 5 and 6 are the top and
		// bottom strips, and 7 and 8 are the left and right strips.
		m_winSprite = new Sprite[9];
		for (int i = 0; i < m_winSprite.Length; i++)
		{
			m_winSprite[i] = new Sprite(false);
			m_winSprite[i].SetScale(0.5f);
			m_winSprite[i].SetPriority(4000);
			m_winSprite[i].SetDepthTest(CompareFunction.LessEqual);
			m_winSprite[i].SetDepth(0f);
			m_winSprite[i].SetDepthWrite(true);
		}
		// One corner texture serves all four corners, each with a different flip value; one strip
		// of each pair is flipped as well.
		m_winSprite[0].SetTexture(m_winC, false);
		m_winSprite[0].SetFlip(1);
		m_winSprite[1].SetTexture(m_winC, false);
		m_winSprite[1].SetFlip(0);
		m_winSprite[2].SetTexture(m_winC, false);
		m_winSprite[2].SetFlip(2);
		m_winSprite[3].SetTexture(m_winC, false);
		m_winSprite[3].SetFlip(3);
		m_winSprite[4].SetTexture(m_winB, false);
		m_winSprite[5].SetTexture(m_winW, false);
		m_winSprite[5].SetFlip(1);
		m_winSprite[6].SetTexture(m_winW, false);
		m_winSprite[7].SetTexture(m_winH, false);
		m_winSprite[8].SetTexture(m_winH, false);
		m_winSprite[8].SetFlip(2);
		m_isVisible = true;
	}

	public void Term()
	{
		Util.Destroy(m_winC);
		Util.Destroy(m_winB);
		Util.Destroy(m_winH);
		Util.Destroy(m_winW);
		for (int i = 0; i < m_winSprite.Length; i++)
		{
			m_winSprite[i].Term();
		}
		m_winSprite = null;
	}

	public void Draw()
	{
		if (m_winSprite == null)
		{
			Debug.LogError("Not Initialize");
		}
		if (m_isVisible)
		{
			m_winSprite[0].Draw(m_x, m_y);
			// Corners take 36 units at each side, so strips and centre are stretched by (size −
			// 72) / 72. For a width of 300 that is 228/72 ≈ 3.17.
			m_winSprite[1].Draw(m_x, m_y + m_height - 36);
			m_winSprite[2].Draw(m_x + m_width - 36, m_y + m_height - 36);
			m_winSprite[3].Draw(m_x + m_width - 36, m_y);
			m_winSprite[5].SetScale(((float)m_width - 72f) / 72f, 0.5f);
			m_winSprite[5].Draw(m_x + 36, m_y);
			m_winSprite[6].SetScale(((float)m_width - 72f) / 72f, 0.5f);
			m_winSprite[6].Draw(m_x + 36, m_y + m_height - 36);
			m_winSprite[7].SetScale(0.5f, ((float)m_height - 72f) / 72f);
			m_winSprite[7].Draw(m_x, m_y + 36);
			m_winSprite[8].SetScale(0.5f, ((float)m_height - 72f) / 72f);
			m_winSprite[8].Draw(m_x + m_width - 36, m_y + 36);
			// The centre goes last, after the frame pieces.
			m_winSprite[4].SetScale(((float)m_width - 72f) / 72f, ((float)m_height - 72f) / 72f);
			m_winSprite[4].Draw(m_x + 36, m_y + 36);
		}
	}

	public void SetRect(int left, int top, int right, int bottom)
	{
		// Can be called again after Initialize to move or resize the window, because Draw
		// recomputes the stretch from these fields each frame.
		m_x = left;
		m_y = top;
		m_width = right - left;
		m_height = bottom - top;
	}

	public void SetPriority(int priority)
	{
		if (m_winSprite == null)
		{
			Debug.LogError("Not Initialize");
		}
		for (int i = 0; i < m_winSprite.Length; i++)
		{
			m_winSprite[i].SetPriority(priority);
		}
	}

	public void SetAlpha(int a)
	{
		if (m_winSprite == null)
		{
			Debug.LogError("Not Initialize");
		}
		for (int i = 0; i < m_winSprite.Length; i++)
		{
			m_winSprite[i].SetAlpha(a);
		}
	}

	public void SetVisible(bool isVisible)
	{
		// Only gates Draw; the sprites and textures stay loaded.
		m_isVisible = isVisible;
	}
}
