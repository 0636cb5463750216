/*
 * Runs the per-frame screen transitions kept in GS's shared static state: a colour fade, circle,
 * rotating-square and two-ellipse covers, a raster effect drawn through render texture 0, a
 * full-screen flash and a white band. Each Set or Start call zeroes a frame counter and stores an
 * end frame. Each update adds 2 to the counter, clamped to the end, and turns the ratio into a
 * radius, angle, position or colour. UpdateFade runs the fade, then TransitionUpdate, FlashUpdate
 * and WhiteOutUpdate. Split and mosaic modes are stepped from SwapBuffer instead and draw a screen
 * captured by SaveScreen.
 */
using UnityEngine;

public static partial class GS
{
	public	static	void	TransitionReset()
	{
		// With both counters at 0, TransitionIsEnd reports true at once.
		m_transition_frame		= 0;
		m_transition_end_frame	= 0;
		m_transition_mode		= TransitionMode.NONE;
	}

	public static  void  TransitionSetRect(int frame, TransitionMode mode)
	{
		// The rect modes reuse the radius fields as the angle and corner distance for
		// CircleFade.SetRectParam. A fade-in turns the square from angle 0 to -2π while its
		// corners move out from 0 to 960.
		m_transition_frame      = 0;
		m_transition_end_frame  = frame;
		m_transition_mode       = mode;
		m_circle_radius_x		= -2f * Mathf.PI;
		m_circle_radius_y		= 960;
	}

	public	static	void	TransitionSetCircle(int x, int y, int radius_x, int radius_y,int frame,TransitionMode mode)
	{
		m_transition_frame		= 0;
		m_transition_end_frame	= frame;
		m_transition_mode		= mode;
		m_circle_radius_x		= radius_x;
		m_circle_radius_y		= radius_y;
		// The centre is stored in CircleFade's matrix. SetRadius2 later changes only the scale
		// entries, so the position holds for the whole transition.
		m_circle_fade.SetPos(x, y);
	}


	public	static	bool	TransitionIsEnd()
	{
		return m_transition_frame == m_transition_end_frame;
	}

	public	static	void	TransitionUpdate()
	{
		// Modes from USE_RENDER_TEXTURE onward (split and mosaic) are advanced in SwapBuffer, so
		// the enum order decides which path runs.
		if(m_transition_mode >= TransitionMode.USE_RENDER_TEXTURE)
		{
			return;
		}

		// Example: an end frame of 20 gives rates 0.1, 0.2 and so on, and finishes after 10 calls.
		// An odd end such as 21 is still reached because Min clamps 20 + 2 to 21. With an end of 0
		// the float division gives NaN, but NONE matches no case.
		m_transition_frame	= System.Math.Min(m_transition_frame + 2, m_transition_end_frame);
		float rate	= (float)m_transition_frame / (float)m_transition_end_frame;

		switch(m_transition_mode)
		{
		case TransitionMode.CIRCLE_FADE_IN:
			m_circle_fade.SetRadius2(m_circle_radius_x * rate, m_circle_radius_y * rate);
			m_circle_fade.Draw();
			if(TransitionIsEnd())
			{
				m_transition_mode = TransitionMode.NONE;
			}
			break;
		// A fade-out never clears its mode. At rate 1 the hole has radius 0, so the screen stays
		// covered until FadeIn, Reset or a new transition changes the mode.
		case TransitionMode.CIRCLE_FADE_OUT:
			m_circle_fade.SetRadius2(m_circle_radius_x * (1.0f - rate), m_circle_radius_y * (1.0f - rate));
			m_circle_fade.Draw();
			break;
		case TransitionMode.RECT_FADE_IN:
			m_circle_fade.SetRectParam(m_circle_radius_x * rate, m_circle_radius_y * rate);
			m_circle_fade.DrawRect();
			if(TransitionIsEnd())
			{
				m_transition_mode = TransitionMode.NONE;
			}
			break;
		case TransitionMode.RECT_FADE_OUT:
			m_circle_fade.SetRectParam(m_circle_radius_x * (1.0f - rate), m_circle_radius_y * (1.0f - rate));
			m_circle_fade.DrawRect();
			break;
		case TransitionMode.CIRCLE_FADE_IN_MASSCOMBAT:
			// This mode uses the raw frame count with FONT_SIZE_J (30) as its first threshold, so
			// its timing ignores the end frame. x and y are the horizontal centres of the two
			// ellipses that Draw2 cuts.
			float x = 0;
			float y = 0;
			float scl = 0;
			float count = m_transition_frame;
			Color color = Color.white;
			if(count < FONT_SIZE_J)
			{
				rate = count / FONT_SIZE_J;
				x = Mathf.Lerp(960, 480, rate);
				y = Mathf.Lerp(0, 480, rate);
			}
			else
			{
				// Example: frame 36 gives rate 0.6, so the centres move to 348 and 612.
				rate = Mathf.Min((count - FONT_SIZE_J) / 10, 1);
				x = Mathf.Lerp(480, 260, rate);
				y = Mathf.Lerp(480, 700, rate);
			}

			count = m_transition_frame;
			// From frame 30 to 50 the scale grows from 2 to 80, so frame 40 gives 41. After frame
			// 50 it grows towards 380 over 90 frames while alpha falls to 0 over the first 40.
			// Mathf.Lerp clamps t, so values hold at the ends.
			if(count < FONT_SIZE_J)
			{
				scl = 2;
			}
			else if(count < 50)
			{
				rate = (count - FONT_SIZE_J) / 20;
				scl = Mathf.Lerp(2, 80, rate);
			}
			else
			{
				rate = (count - 50) / 90;
				scl = Mathf.Lerp(80, 380, rate);
				rate = Mathf.Min((count - 50) / 40, 1);
				color.a = Mathf.Lerp(1, 0, rate);
			}

			m_circle_fade.Draw2(x, y, scl, color);
			if(TransitionIsEnd())
			{
				m_transition_mode = TransitionMode.NONE;
			}
			break;

		case TransitionMode.MOYA_FADE_IN:
			// Renders into texture 0 a black rect and a centred circle whose radius grows from 0
			// to 600 while its alpha falls. It then shows the result through DrawRasterTexture
			// with only X parameters, which picks the X-only raster shader. z grows by 0.02 per
			// call, and this mode never returns to NONE here.
			float	v		=Mathf.Lerp(0, 600, rate);
			BeginRenderTexture(0);
			FillRect(0, 0, GS.PRIORITY_EFFECT, 960, 540, Color.black);
			Color	col		=new Color(0,0,0,1-rate);
			FillCircle(480, 270, v, 32, 5001, col);

			EndRenderTexture(0);
			DrawRasterTexture(0, 0, GetRenderTexture(0), Color.white, m_filter_param, Vector4.zero, GS.PRIORITY_EFFECT);

			m_filter_param.z+=0.02f;
			break;
		}
	}

	public	static	void	TransitionSetMoya(int frame, TransitionMode mode)
	{
		m_transition_frame		= 0;
		m_transition_end_frame	= frame;
		m_transition_mode		=mode;
		m_filter_param.x	=32;
		m_filter_param.y	=0.03f;
		m_filter_param.z	=0;
	}

	/// <summary>
	/// SaveScreen(1) asks the next SwapBuffer to start capturing into render texture 1. The split
	/// effect then redraws that capture each frame.
	/// </summary>
	public	static	void	TransitionSetSplit(int frame, TransitionMode mode)
	{
		m_transition_frame		= 0;
		m_transition_end_frame	= frame;
		m_transition_mode		= mode;
		SaveScreen(1);
	}

	/// <summary>
	/// The mosaic effect uses the same capture into render texture 1, started by the next
	/// SwapBuffer.
	/// </summary>
	public	static	void	TransitionSetMosaic(int frame, TransitionMode mode)
	{
		m_transition_frame		= 0;
		m_transition_end_frame	= frame;
		m_transition_mode		= mode;
		SaveScreen(1);
	}

	public static	void	SplitFadeUpdate()
	{
		// Called from SwapBuffer after it has advanced the frame and rendered the capture.
		float		rate	=(float)m_transition_frame / (float)m_transition_end_frame;

		switch(m_transition_mode)
		{
		case TransitionMode.SPLIT_FADE_IN:
			// With 1 - rate the two halves slide from fully apart back together while the grey
			// tint rises from black to white.
			m_split_fade.SetScale(1-rate);
			m_split_fade.m_color.r=m_split_fade.m_color.g=m_split_fade.m_color.b=rate;
			m_split_fade.Draw();
			if(TransitionIsEnd())
			{
				// Clearing the capture id stops SwapBuffer from starting another capture.
				SaveScreen(-1);
				m_transition_mode = TransitionMode.NONE;
			}
			break;
		case TransitionMode.SPLIT_FADE_OUT:
			m_split_fade.SetScale(rate);
			m_split_fade.m_color.r=m_split_fade.m_color.g=m_split_fade.m_color.b=1-rate;
			m_split_fade.Draw();
			break;
		}
	}

	public static	void	MosaicFadeUpdate()
	{
		float		rate	=(float)m_transition_frame / (float)m_transition_end_frame;
		// MOSAIC_FADE_OUT mirrors the fade-in through reRate: the grid goes from 200 back to 20
		// and the image darkens.
		float		reRate	=1- rate;

		float		param	=0;
		Color		color	=Color.white;
		switch(m_transition_mode)
		{
		case TransitionMode.MOSAIC_FADE_IN:
			// The mosaic grid goes from 20 to 200 while the image goes from black to full
			// brightness.
			param	=Mathf.Lerp(20, 200, rate);
			if(TransitionIsEnd())
			{
				SaveScreen(-1);
				m_transition_mode = TransitionMode.NONE;
			}
			color.r	=color.g=color.b=rate;
			DrawMosaicTexture(0, 0, GetRenderTexture(1), color, param, GS.PRIORITY_FADE);
			break;

		case TransitionMode.MOSAIC_FADE_OUT:
			param	=Mathf.Lerp(20, 200, reRate);
			color.r	=color.g=color.b=reRate;
			DrawMosaicTexture(0, 0, GetRenderTexture(1), color, param, GS.PRIORITY_FADE);
			break;
		}
	}

		//--------------------
		//フラッシュ

	public	static bool	FlashIsEnd()
	{
		return	m_flash_frame == m_flash_end_frame;
	}

	/// <summary>
	/// Frames step by 2 here as well. The FlashIn end test runs before drawing, so its final
	/// transparent frame is not drawn. A FlashOut keeps drawing its end colour until flashMode
	/// changes.
	/// </summary>
	private	static void FlashUpdate()
	{
		m_flash_frame	= System.Math.Min(m_flash_frame + 2, m_flash_end_frame);
		if(flashMode == FlashMode.FlashIn && FlashIsEnd())
		{
			flashMode	= FlashMode.None;
		}
		if(flashMode != FlashMode.None)
		{
			float		rate	=(float)m_flash_frame / (float)m_flash_end_frame;
			Color32		col		=Color32.Lerp(m_flash_color1, m_flash_color2, rate);
			// At one queue below PRIORITY_CHARA, anything queued at PRIORITY_CHARA or higher draws
			// over the flash.
			FillRect(0, 0, PRIORITY_CHARA - 1, 960, 540, col);
		}
	}

	public	static bool	WhiteOutIsEnd()
	{
		return	m_whiteout_frame == m_whiteout_end_frame;
	}

	public	static	void	StartWhiteOut(int frame, WhiteOutMode mode)
	{
		m_whiteout_frame		= 0;
		m_whiteout_end_frame	= frame;
		m_white_out_mode		= mode;
	}

	public	static void WhiteOutUpdate()
	{
		// Only WHITE_OUT draws anything. The mode is not cleared here, so the band stays at full
		// width once the end frame is reached.
		m_whiteout_frame	= System.Math.Min(m_whiteout_frame + 2, m_whiteout_end_frame);

		float		rate	= (float)m_whiteout_frame / (float)m_whiteout_end_frame;
		switch(m_white_out_mode)
		{
			case WhiteOutMode.WHITE_OUT:
			m_whiteOut.SetScale(rate);
			m_whiteOut.Draw();
			break;
		}
	}

	public	static	void	FadeStop()
	{
		m_fade_mode			= 0;
		m_fade_frame		= 0;
		m_fade_end_frame	= 0;
	}

	//フェード、トランジション、フラッシュ、ホワイトアウトの更新
	public	static	void	UpdateFade()
	{
		// m_fade_delay holds the fade back: while it counts down the frame does not advance, but
		// the current colour is still drawn.
		if(m_fade_frame < m_fade_end_frame)
		{
			if(m_fade_delay > 0)
			{
				m_fade_delay--;
			}
			else
			{
				m_fade_frame	= System.Math.Min(m_fade_frame + 2, m_fade_end_frame);
			}
		}
		// Only a fade-in (mode 2) ends itself. A fade-out (mode 1) keeps drawing its final colour,
		// and mode 0, used by WaitFrame, only counts.
		if(m_fade_mode == 2 && m_fade_frame == m_fade_end_frame)
		{
			m_fade_mode	= 0;
		}
		if(m_fade_mode > 0)
		{
			float		rate	= (float)m_fade_frame / (float)m_fade_end_frame;
			Color32		col		= Color32.Lerp(m_fade_color1, m_fade_color2, rate);
			if(m_draw_full_fade)
			{
				// The full variant covers 1920×1080 starting at (-480,-270) at queue 8200, which
				// is above PRIORITY_FADE.
				FillRect(-480, -270, 8200, 1920, 1080, col);
			}
			else
			{
				FillRect(0, 0, PRIORITY_FADE, 960, 540, col);
			}
		}
		// These run after the fade, so their draws are queued in this order every frame.
		TransitionUpdate();
		FlashUpdate();
		WhiteOutUpdate();
	}
}
