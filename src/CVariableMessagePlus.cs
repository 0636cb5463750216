/*
 * Draws a framed, half-transparent text panel with one stored message per row, optionally
 * highlighting one row in red. Pixel sizes come from GS.StrDot("あ"), used as both the character
 * width and the line height, so the window grows with its text content. Initialize must run first:
 * it creates the list and window, sizes the window from the empty list, then centres it on a
 * 960x540 screen. SetMessage can resize the window after adding a line, but the position is not
 * recomputed, so SetWindowPos must be called again to re-centre.
 */
using System.Collections.Generic;
using UnityEngine;

public class CVariableMessagePlus
{
    int m_WordCountX;
    int m_WordCountY;
    int m_WindowPosX;
    int m_WindowPosY;
    int m_WindowSizeX;
    int m_WindowSizeY;
    private const int LineInterval = 0;
    bool m_IsVisible;

    CVariableWindow m_Window;
    public List<string> m_Message;
    int m_selectLine;
    public void Initialize()
    {
        m_Message = new List<string>();
        m_Window = new CVariableWindow();
        m_Window.Initialize(0);
        m_Window.SetPos(0, 0);
        m_Window.SetSize(m_WindowSizeX, m_WindowSizeY);
        SetWindowSize(-1, -1);
        // Positioning comes after sizing because the centring maths reads m_WindowSizeX and
        // m_WindowSizeY.
        SetWindowPos(-1, -1);
        m_IsVisible = true;
		// -1 matches no row index, so no line is highlighted.
		m_selectLine = -1;
    }
    public void Release()
    {
        m_Message.Clear();
        m_Window.Release();
    }
    public void Draw()
    {
        if (m_IsVisible == false)
        {
            return;
        }

        m_Window.Draw(false);

        int x, y;
        int w, h;

        x = m_WindowPosX;
        // The background fill is inset 6 pixels from the top and bottom edges, so the height
        // shrinks by 12.
        y = m_WindowPosY + 6;
        w = m_WindowSizeX;
        h = m_WindowSizeY - 12;
        GS.FillRectZ(x, y, 4000, w, h, 0.5f);

        x = m_WindowPosX+15;
        y = m_WindowPosY+15;
		int dot = GS.StrDot("あ");
        int count = 0;
        foreach (string message in m_Message)
        {
			// Rows are counted from 0 in list order; any index outside the list leaves every row
			// white.
			if(count == m_selectLine)
			{
				GS.DrawString(message, x, y, 0, Color.red, GS.FontEffect.SHADOW_WINDOW);
			}
			else
			{
				GS.DrawString(message, x, y, 0, Color.white, GS.FontEffect.SHADOW_WINDOW);
			}

            y += dot * 1;
			count ++;
        }
    }

    public void SetWindowPos(int x, int y)
    {
        if (x < 0)
        {
            // A negative coordinate centres the window, e.g. width 300 gives x = (960 - 300) / 2 =
            // 330.
            x = (960 - m_WindowSizeX) / 2;
        }

        if (y < 0)
        {
            y = (540 - m_WindowSizeY) / 2;
        }

        m_WindowPosX = x;
        m_WindowPosY = y;
        m_Window.SetPos(m_WindowPosX, m_WindowPosY);
    }

    public void SetWindowSize(int WordCountX, int WordCountY)
    {
        // Counts below 1 fall back to the longest message's character count and the number of
        // messages.
        if (WordCountX < 1)
        {
            WordCountX = GetWordCountX();
        }
        if (WordCountY < 1)
        {
            WordCountY = GetWordCountY();
        }

        m_WordCountX = WordCountX;
        m_WordCountY = WordCountY;
        // Width adds one spare character column while height adds none, e.g. a dot of 24 with 10
        // characters and 3 lines gives 264 by 72.
        m_WindowSizeX = GS.StrDot("あ") * (m_WordCountX + 1);
        m_WindowSizeY = GS.StrDot("あ") * (m_WordCountY + 0);
        m_Window.SetSize(m_WindowSizeX, m_WindowSizeY);
    }

    public void SetWindowSize()
    {
        m_WordCountX = GetWordCountX();
        m_WordCountY = GetWordCountY();
        m_WindowSizeX = GS.StrDot("あ") * (m_WordCountX + 1);
        // Unlike the two-argument overload, this height includes one extra blank row.
        m_WindowSizeY = GS.StrDot("あ") * (m_WordCountY + 1);
        m_Window.SetSize(m_WindowSizeX, m_WindowSizeY);
    }

    public void SetWindowSizeSx(int sx, int WordCountY)
    {
        m_WordCountY = WordCountY;
        // The width is taken in pixels as given, and m_WordCountX is left unchanged.
        m_WindowSizeX = sx;
        m_WindowSizeY = GS.StrDot("あ") * (m_WordCountY + 0);
        m_Window.SetSize(m_WindowSizeX, m_WindowSizeY);
    }

    public void SetWindowSize_English(string Message)
    {
        m_WordCountX = GetWordCountX();
        m_WordCountY = GetWordCountY();
        // Uses the widest message's measured pixel width plus 8 instead of character counts.
        m_WindowSizeX = GetWordWith_English() + 8;
        m_WindowSizeY = GS.StrDot("あ") * (m_WordCountY + 1);
        m_Window.SetSize(m_WindowSizeX, m_WindowSizeY);
    }

    public void SetMessage(string Message, bool change_ok = false)
    {
        m_Message.Add(Message);
        if (change_ok)
        {
            // Language 0 sizes by character count; any other value sizes by measured pixel width.
            if (GameCore.m_userProfile.language == 0)
            {
                SetWindowSize();
            }
            else
            {
                SetWindowSize_English(Message);
            }
        }
    }

    public void ClearMessage()
    {
        m_Message.Clear();
    }

	public void SetSelectLine(int selection){
		m_selectLine = selection;
	}

	public int GetSelectLine(){
		return m_selectLine;
	}

    public void SetVisible(bool IsVisible)
    {
        m_IsVisible = IsVisible;
    }

    int GetWordCountX()
    {
        int buf = 0;
        foreach (string message in m_Message)
        {
            if (buf < message.Length)
            {
                // Counts string.Length units, not rendered width; returns 0 when the list is
                // empty.
                buf = message.Length;
            }
        }
        return buf;
    }

    int GetWordWith_English()
    {
        int buf = 0;
        foreach (string message in m_Message)
        {
            if (buf < GS.StrDot(message))
            {
                buf = GS.StrDot(message);
            }
        }
        return buf;
    }

    public int GetWordCountY()
    {
        return m_Message.Count;
    }
}
