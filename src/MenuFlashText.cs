/*
 * Drives five text slots whose alpha pulses together between 0 and 1 on each Update. SetFlashFont
 * links a slot to an outside font. Each Update then calls that font's CopyFont with the slot, and
 * clears the slot once the linked font is no longer visible. Color, effect and visibility setters
 * act on the slots directly.
 */
using static GS;
using UnityEngine;

public class MenuFlashText : MenuWindow
{
	private MenuObjectFont[] m_fontList;

	private MenuObjectFont[] m_fontListBase;

	private float m_alpha;

	private float m_addition;

	private const int FONT_MAX = 5;

	public MenuFlashText() : base("FlashText")
	{
		int num = 5;
		m_fontList = new MenuObjectFont[num];
		m_fontListBase = new MenuObjectFont[num];
		for (int i = 0; i < num; i++)
		{
			m_fontList[i] = new MenuObjectFont("FlashText" + i.ToString("00"), string.Empty);
			m_fontList[i].SetColor(1f, 1f, 1f);
			AddMenuObject(m_fontList[i]);
			m_fontListBase[i] = null;
		}
		m_alpha = 1f;
		m_addition = -0.1f;
	}

	public override void Update()
	{
		for (int i = 0; i < 5; i++)
		{
			m_fontList[i].SetAlpha(m_alpha);
			if (m_fontListBase[i] != null)
			{
				m_fontListBase[i].CopyFont(m_fontList[i]);
				if (!m_fontListBase[i].GetVisible())
				{
					// A linked font that has been hidden ends its flash: the slot text is emptied
					// and the link is dropped.
					Clear(i);
				}
			}
		}
		// Alpha moves 0.1 per Update. From 1 it falls to 0 in about ten steps, is clamped there,
		// and the step flips sign, so a full fade out and back takes about twenty Updates.
		m_alpha += m_addition;
		if (m_alpha >= 1f)
		{
			m_alpha = 1f;
			m_addition *= -1f;
		}
		else if (m_alpha <= 0f)
		{
			m_alpha = 0f;
			m_addition *= -1f;
		}
		base.Update();
	}

	public void SetFlashFont(MenuObjectFont font, int idx = 0)
	{
		if (idx < 5)
		{
			font.CopyFont(m_fontList[idx]);
			m_fontListBase[idx] = font;
		}
	}

	public void Clear(int idx = 0)
	{
		if (idx < 5)
		{
			m_fontList[idx].SetText(string.Empty);
			m_fontListBase[idx] = null;
		}
	}

	public void AllClear()
	{
		for (int i = 0; i < 5; i++)
		{
			m_fontList[i].SetText(string.Empty);
			m_fontListBase[i] = null;
		}
	}

	public void SetFlashColor(float r, float g, float b, int idx = 0)
	{
		if (idx < 5)
		{
			m_fontList[idx].SetColor(r, g, b);
		}
	}

	public void FlashColorDefault()
	{
		MenuObjectFont[] fontList = m_fontList;
		foreach (MenuObjectFont font in fontList)
		{
			font.SetColor(1f, 1f, 1f);
		}
	}

	public void SetFlashFontEffect(FontEffect fontEffect, int idx = 0)
	{
		if (idx < 5)
		{
			m_fontList[idx].SetFontEffect(fontEffect);
		}
	}

	public override void SetVisible(bool isVisible)
	{
		if (m_fontList != null)
		{
			m_isVisible = isVisible;
			for (int i = 0; i < m_fontList.Length; i++)
			{
				m_fontList[i].SetVisible(m_isVisible);
			}
		}
	}
}
