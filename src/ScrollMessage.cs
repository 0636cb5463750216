/*
 * Draws a one-line message in a window and, when the text is wider than 640 dots, scrolls it left
 * after a 30-frame wait, wrapping around.
 */
using UnityEngine;

public class ScrollMessage
{
	private CVariableWindow	m_Window;
	private string			m_Messgae;
	private int				m_Scroll;
	private int				m_ScrollWait;
	private bool			m_isvisible;
   
	public ScrollMessage()
	{
	}

	public void Initialize()
	{
		m_Window = new CVariableWindow();
		m_Window.Initialize(0);
		m_Window.SetPos(154, 460);
		m_Window.SetSize(657, 64);
		m_Messgae = string.Empty;
		ScrollReset();

		m_isvisible = true;
	}

	public void Release()
	{
		m_Window.Release();

	}

	public void Update()
	{
		if(m_isvisible == false)
		{
			return;
		}

		m_Window.Draw(false);
		GS.FillRectZ(160, 462, 4000, 646, 55, 0.5f);

		GS.DrawString(m_Messgae, 175 -m_Scroll , 475, 0, Color.white, GS.FontEffect.SHADOW_WINDOW);
		int length = GS.StrDot(m_Messgae);
		if( length > 640)
		{
			m_ScrollWait++;

			if( m_ScrollWait > 30)
			{
				m_Scroll++;
			}

			// Once the offset passes the text width it jumps to -640, so the text re-enters from x
			// = 815.
			if( length < m_Scroll)
			{
				m_Scroll = -640;
			}
		}
	}

	/// <summary>
	/// Does not reset the scroll, so a new text continues from the current offset.
	/// </summary>
	public void SetMessgae(string Message)
	{
		m_Messgae = Message;
	}

	public void ScrollReset()
	{
		m_Scroll = 0;
		m_ScrollWait = 0;
	}

	public void SetVisible(bool isVisible)
	{
		m_isvisible = isVisible;
		ScrollReset();	}
};
