/*
 * Writes a color into the palette array and marks the linked image dirty.
 */
using UnityEngine;

public class Palette
{
	public Color32[] m_pal;

	public Image m_img;

	public void setEntry(int no, Color32 color)
	{
		m_pal[no] = color;
		m_img.m_dirty = true;
	}
}
