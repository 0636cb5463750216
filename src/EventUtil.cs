/*
 * Drives two effects for event scenes from static state: a full-screen colour fade and up to eight
 * sprite-movie slots. The fade starters store a begin and end colour and a frame count, and
 * UpdateFade, called once per frame, steps the counter and fills a 960x540 rectangle with the
 * colour interpolated between them. SetUp must run before any movie call because it allocates the
 * slot array. LoadSSMovie fills a slot, and the index-based accessors expect that slot to be
 * loaded. UpdateSSMovie moves, fades, zooms, updates and draws every filled slot, while
 * UnloadSSMovie and ReleaseSSMovie terminate and clear slots.
 */
using System;
using UnityEngine;

public static class EventUtil
{
	/// <summary>
	/// Slot count; the array and the loops over it are sized to 8, so valid indices are 0 to 7.
	/// </summary>
	private const int MaxSpriteMovieData = 8;

	private static Color32 fadeColorBegin;

	private static Color32 fadeColorEnd;

	/// <summary>
	/// Advanced by UpdateFade in steps of 2 and clamped at fadeFrameEnd, so the default length of
	/// 20 finishes in 10 updates.
	/// </summary>
	private static int fadeFrame;

	private static int fadeFrameEnd;

	private static EventUtil.FadeMode fadeMode;

	public static EventUtil.ScriptSSObject[] spriteMovieData;

	/// <summary>
	/// Draw priority handed to GS.FillRect; only the _Priority starters change it, and FadeReset
	/// restores 8000.
	/// </summary>
	public static int fadePriority = 8000;

	/// <summary>
	/// Allocates eight empty slots; every movie method indexes into this array, so calling them
	/// before SetUp throws.
	/// </summary>
	public static void SetUp()
	{
		EventUtil.spriteMovieData = new EventUtil.ScriptSSObject[8];
		for (int i = 0; i < 8; i++)
		{
			EventUtil.spriteMovieData[i] = null;
		}
	}

	/// <summary>
	/// Begin and end share black RGB, so only alpha moves, from 0 to 255; in FadeOutToColor mode
	/// the opaque rectangle keeps being drawn after the end frame.
	/// </summary>
	public static void FadeOut(int frame60 = 20)
	{
		EventUtil.fadeMode = EventUtil.FadeMode.FadeOutToColor;
		EventUtil.fadeColorBegin.r = 0;
		EventUtil.fadeColorBegin.g = 0;
		EventUtil.fadeColorBegin.b = 0;
		EventUtil.fadeColorBegin.a = 0;
		EventUtil.fadeColorEnd.r = 0;
		EventUtil.fadeColorEnd.g = 0;
		EventUtil.fadeColorEnd.b = 0;
		EventUtil.fadeColorEnd.a = 255;
		EventUtil.fadeFrame = 0;
		EventUtil.fadeFrameEnd = frame60;
	}

	/// <summary>
	/// Goes from opaque black to transparent; UpdateFade switches the mode to NoOperation once the
	/// end frame is reached, so nothing is drawn afterwards.
	/// </summary>
	public static void FadeIn(int frame60 = 20)
	{
		EventUtil.fadeMode = EventUtil.FadeMode.FadeInFromColor;
		EventUtil.fadeColorBegin.r = 0;
		EventUtil.fadeColorBegin.g = 0;
		EventUtil.fadeColorBegin.b = 0;
		EventUtil.fadeColorBegin.a = 255;
		EventUtil.fadeColorEnd.r = 0;
		EventUtil.fadeColorEnd.g = 0;
		EventUtil.fadeColorEnd.b = 0;
		EventUtil.fadeColorEnd.a = 0;
		EventUtil.fadeFrame = 0;
		EventUtil.fadeFrameEnd = frame60;
	}

	public static void FadeOut_White(int frame60 = 20)
	{
		EventUtil.fadeMode = EventUtil.FadeMode.FadeOutToColor;
		EventUtil.fadeColorBegin.r = 255;
		EventUtil.fadeColorBegin.g = 255;
		EventUtil.fadeColorBegin.b = 255;
		EventUtil.fadeColorBegin.a = 0;
		EventUtil.fadeColorEnd.r = 255;
		EventUtil.fadeColorEnd.g = 255;
		EventUtil.fadeColorEnd.b = 255;
		EventUtil.fadeColorEnd.a = 255;
		EventUtil.fadeFrameEnd = frame60;
		EventUtil.fadeFrame = 0;
	}

	public static void FadeIn_White(int frame60 = 20)
	{
		EventUtil.fadeMode = EventUtil.FadeMode.FadeInFromColor;
		EventUtil.fadeColorBegin.r = 255;
		EventUtil.fadeColorBegin.g = 255;
		EventUtil.fadeColorBegin.b = 255;
		EventUtil.fadeColorBegin.a = 255;
		EventUtil.fadeColorEnd.r = 255;
		EventUtil.fadeColorEnd.g = 255;
		EventUtil.fadeColorEnd.b = 255;
		EventUtil.fadeColorEnd.a = 0;
		EventUtil.fadeFrame = 0;
		EventUtil.fadeFrameEnd = frame60;
	}

	/// <summary>
	/// Starts at col1's own alpha rather than 255, so a half-transparent col1 begins as a
	/// half-covered screen.
	/// </summary>
	public static void FadeIn_Color(Color32 col1, int frame60 = 20)
	{
		EventUtil.fadeMode = EventUtil.FadeMode.FadeInFromColor;
		EventUtil.fadeColorBegin.r = col1.r;
		EventUtil.fadeColorBegin.g = col1.g;
		EventUtil.fadeColorBegin.b = col1.b;
		EventUtil.fadeColorBegin.a = col1.a;
		EventUtil.fadeColorEnd.r = col1.r;
		EventUtil.fadeColorEnd.g = col1.g;
		EventUtil.fadeColorEnd.b = col1.b;
		EventUtil.fadeColorEnd.a = 0;
		EventUtil.fadeFrame = 0;
		EventUtil.fadeFrameEnd = frame60;
	}

	/// <summary>
	/// Ends at col1's alpha, so col1 with a=128 leaves a half-transparent tint held on screen
	/// instead of full cover.
	/// </summary>
	public static void FadeOut_Color(Color32 col1, int frame60 = 20)
	{
		EventUtil.fadeMode = EventUtil.FadeMode.FadeOutToColor;
		EventUtil.fadeColorBegin.r = col1.r;
		EventUtil.fadeColorBegin.g = col1.g;
		EventUtil.fadeColorBegin.b = col1.b;
		EventUtil.fadeColorBegin.a = 0;
		EventUtil.fadeColorEnd.r = col1.r;
		EventUtil.fadeColorEnd.g = col1.g;
		EventUtil.fadeColorEnd.b = col1.b;
		EventUtil.fadeColorEnd.a = col1.a;
		EventUtil.fadeFrameEnd = frame60;
		EventUtil.fadeFrame = 0;
	}

	/// <summary>
	/// The new priority outlives the fade: later plain fades also draw at it until FadeReset or
	/// another _Priority call.
	/// </summary>
	public static void FadeIn_Color_Priority(Color32 col1, int frame60, int priority = 8000)
	{
		EventUtil.fadeMode = EventUtil.FadeMode.FadeInFromColor;
		EventUtil.fadeColorBegin.r = col1.r;
		EventUtil.fadeColorBegin.g = col1.g;
		EventUtil.fadeColorBegin.b = col1.b;
		EventUtil.fadeColorBegin.a = col1.a;
		EventUtil.fadeColorEnd.r = col1.r;
		EventUtil.fadeColorEnd.g = col1.g;
		EventUtil.fadeColorEnd.b = col1.b;
		EventUtil.fadeColorEnd.a = 0;
		EventUtil.fadeFrame = 0;
		EventUtil.fadeFrameEnd = frame60;
		EventUtil.fadePriority = priority;
	}

	public static void FadeOut_Color_Priority(Color32 col1, int frame60, int priority = 8000)
	{
		EventUtil.fadeMode = EventUtil.FadeMode.FadeOutToColor;
		EventUtil.fadeColorBegin.r = col1.r;
		EventUtil.fadeColorBegin.g = col1.g;
		EventUtil.fadeColorBegin.b = col1.b;
		EventUtil.fadeColorBegin.a = 0;
		EventUtil.fadeColorEnd.r = col1.r;
		EventUtil.fadeColorEnd.g = col1.g;
		EventUtil.fadeColorEnd.b = col1.b;
		EventUtil.fadeColorEnd.a = col1.a;
		EventUtil.fadeFrameEnd = frame60;
		EventUtil.fadeFrame = 0;
		EventUtil.fadePriority = priority;
	}

	/// <summary>
	/// Stops drawing but leaves the counters alone, so FadeIsEnd still reports on the previous
	/// fade.
	/// </summary>
	public static void FadeReset()
	{
		EventUtil.fadeMode = EventUtil.FadeMode.NoOperation;
		EventUtil.fadePriority = 8000;
	}

	/// <summary>
	/// Also true before any fade has started, since both counters begin at 0.
	/// </summary>
	public static bool FadeIsEnd()
	{
		return EventUtil.fadeFrame == EventUtil.fadeFrameEnd;
	}

	/// <summary>
	/// With frame60 = 20 the counter goes 2, 4, ... 20, so the first drawn step is already at t =
	/// 0.1; with an odd length such as 15 it goes ... 12, 14, then clamps to 15.
	/// </summary>
	public static void UpdateFade()
	{
		EventUtil.fadeFrame = Math.Min(EventUtil.fadeFrame + 2, EventUtil.fadeFrameEnd);
		// Ending a fade-in here avoids drawing its fully transparent final colour; a fade-out
		// stays active and keeps covering the screen.
		if (EventUtil.fadeMode == EventUtil.FadeMode.FadeInFromColor && EventUtil.fadeFrame == EventUtil.fadeFrameEnd)
		{
			EventUtil.fadeMode = EventUtil.FadeMode.NoOperation;
		}
		if (EventUtil.fadeMode != EventUtil.FadeMode.NoOperation)
		{
			// Example: frame 6 of 20 gives t = 0.3, so a black fade-out draws alpha about 76.
			float t = (float)EventUtil.fadeFrame / (float)EventUtil.fadeFrameEnd;
			Color32 color = Color32.Lerp(EventUtil.fadeColorBegin, EventUtil.fadeColorEnd, t);
			GS.FillRect(0f, 0f, EventUtil.fadePriority, 960f, 540f, color);
		}
	}

	/// <summary>
	/// Builds a fresh movie in the slot, replacing any object already held there. It loads path
	/// plus ".ssb", starts playback on channel without looping and anchors it at its loaded
	/// position offset by (rx, ry). Slot 0 gets priority 3990 and slot 7 gets 3997.
	/// </summary>
	public static void LoadSSMovie(int index, string path, int channel, int rx, int ry, float alpha)
	{
		EventUtil.spriteMovieData[index] = new EventUtil.ScriptSSObject();
		// The channel is published through SSObject.m_load_index only for the duration of Load,
		// then set back to -1.
		SSObject.m_load_index = channel;
		EventUtil.spriteMovieData[index].Load(path + ".ssb", true);
		SSObject.m_load_index = -1;
		EventUtil.spriteMovieData[index].SetPriority(3990 + index);
		EventUtil.spriteMovieData[index].SetLoop(false);
		EventUtil.spriteMovieData[index].Play(channel);
		EventUtil.spriteMovieData[index].m_base_pos = EventUtil.spriteMovieData[index].m_pos;
		EventUtil.spriteMovieData[index].m_base_pos.x += (float)rx;
		EventUtil.spriteMovieData[index].m_base_pos.y += (float)ry;
		// Scale and target both 1, so no zoom animation runs until ZoomSSMovie changes them.
		EventUtil.spriteMovieData[index].m_scale = 1f;
		EventUtil.spriteMovieData[index].m_scale2 = 1f;
		EventUtil.spriteMovieData[index].SetAlpha(alpha);
		// Snapshot of the background scroll at load time; UpdateSSMovie moves the movie by how far
		// the background has scrolled since.
		EventUtil.spriteMovieData[index].m_bg_x = GameCore.m_field.m_bg.m_draw_x;
		EventUtil.spriteMovieData[index].m_bg_y = GameCore.m_field.m_bg.m_draw_y;
		EventUtil.spriteMovieData[index].m_scale_frame = 0;
	}

	/// <summary>
	/// Mode 1 fades alpha from 1 to 0, and any other mode fades from 0 to 1. A frame of 0 leaves
	/// the fade disabled, because UpdateSSMovie skips slots whose end frame is 0.
	/// </summary>
	public static void FadeSSMovie(int index, int mode, int frame)
	{
		EventUtil.ScriptSSObject scriptSSObject = EventUtil.spriteMovieData[index];
		scriptSSObject.m_fade_mode = mode;
		scriptSSObject.m_fade_frame = 0;
		scriptSSObject.m_fade_end_frame = frame;
	}

	public static void UnloadSSMovie(int index)
	{
		if (EventUtil.spriteMovieData[index] != null)
		{
			EventUtil.spriteMovieData[index].Term();
			EventUtil.spriteMovieData[index] = null;
		}
	}

	public static void UpdateSSMovie()
	{
		for (int i = 0; i < 8; i++)
		{
			EventUtil.ScriptSSObject scriptSSObject = EventUtil.spriteMovieData[i];
			if (scriptSSObject != null)
			{
				// While paused the movie is only redrawn; its position, fade, zoom and animation
				// all stay frozen.
				if (GameCore.IsPause())
				{
					scriptSSObject.Draw();
				}
				else
				{
					Vector3 zero = Vector3.zero;
					zero = scriptSSObject.m_base_pos;
					// Example: if the background draw x moved from 100 to 130 since loading, the
					// movie shifts 30 to the right of its base position.
					int num = GameCore.m_field.m_bg.m_draw_x - scriptSSObject.m_bg_x;
					int num2 = GameCore.m_field.m_bg.m_draw_y - scriptSSObject.m_bg_y;
					zero.x += (float)num;
					zero.y += (float)num2;
					scriptSSObject.SetLocalPos(zero);
					// With an end frame of 10, the fade frames 0 to 10 give alpha 0, 0.1, ... 1
					// over 11 updates; the end frame is then cleared, so the final alpha is kept.
					if (scriptSSObject.m_fade_end_frame != 0)
					{
						float num3 = 0f;
						float num4 = 1f;
						if (scriptSSObject.m_fade_mode == 1)
						{
							num3 = 1f;
							num4 = 0f;
						}
						float alpha = Mathf.Lerp(num3, num4, (float)scriptSSObject.m_fade_frame / (float)scriptSSObject.m_fade_end_frame);
						scriptSSObject.SetAlpha(alpha);
						if (scriptSSObject.m_fade_frame == scriptSSObject.m_fade_end_frame)
						{
							scriptSSObject.m_fade_end_frame = 0;
						}
						scriptSSObject.m_fade_frame++;
					}
					// With a zoom frame count, each step adds scale2 / frames; for example a
					// target of 2 over 4 frames goes 0, 0.5, 1, 1.5, 2. Otherwise the scale grows
					// by 0.1 per update until it reaches scale2.
					if (scriptSSObject.m_scale_frame > 0)
					{
						if (scriptSSObject.m_scale < scriptSSObject.m_scale2)
						{
							scriptSSObject.m_scale += scriptSSObject.m_scale2 / (float)scriptSSObject.m_scale_frame;
						}
					}
					else if (scriptSSObject.m_scale < scriptSSObject.m_scale2)
					{
						scriptSSObject.m_scale += 0.1f;
					}
					// Reapplied on every update, so the m_scale field rather than the object's own
					// scale is what persists.
					scriptSSObject.SetScale(scriptSSObject.m_scale, scriptSSObject.m_scale);
					scriptSSObject.Update();
					scriptSSObject.Draw();
				}
			}
		}
	}

	/// <summary>
	/// This accessor and the ones below dereference the slot directly, so the slot must hold a
	/// loaded movie.
	/// </summary>
	public static int GetCurrentFrameSSMovie(int index)
	{
		return EventUtil.spriteMovieData[index].GetCurFrame();
	}

	public static void SetCurrentFrameSSMovie(int index, int frame)
	{
		EventUtil.spriteMovieData[index].SetCurFrame(frame);
	}

	public static void SetPrioritySSMovie(int index, int priority)
	{
		EventUtil.spriteMovieData[index].SetPriority(priority);
	}

	public static void SetLoopSSMovie(int index, bool loopswitch)
	{
		EventUtil.spriteMovieData[index].SetLoop(loopswitch);
	}

	public static void SetAlphaSSMovie(int index, float alpha)
	{
		EventUtil.spriteMovieData[index].SetAlpha(alpha);
	}

	public static void SetPosSSMovie(int index, int x, int y)
	{
		EventUtil.spriteMovieData[index].SetPos(new Vector3((float)x, (float)y, 0f));
	}

	public static void PauseSSMovie(int index, bool pauseswitch)
	{
		EventUtil.spriteMovieData[index].SetPause(pauseswitch);
	}

	/// <summary>
	/// Restarts the zoom from 0 up to the integer target, driven by UpdateSSMovie.
	/// </summary>
	public static void ZoomSSMovie(int index, int scale)
	{
		EventUtil.spriteMovieData[index].m_scale2 = (float)scale;
		EventUtil.spriteMovieData[index].m_scale = 0f;
	}

	public static bool IsEndSSMovie(int index)
	{
		return EventUtil.spriteMovieData[index].IsEnd();
	}

	public static int GetEndFrameSSMovie(int index)
	{
		return EventUtil.spriteMovieData[index].GetEndFrame();
	}

	/// <summary>
	/// UnloadSSMovie skips empty slots, so this can run with any mix of loaded and empty slots.
	/// </summary>
	public static void ReleaseSSMovie()
	{
		for (int i = 0; i < 8; i++)
		{
			EventUtil.UnloadSSMovie(i);
		}
	}

	/// <summary>
	/// Zero or a negative value selects the fixed 0.1 step per update.
	/// </summary>
	public static void SetZoomFrameSSMovie(int index, int frame)
	{
		EventUtil.spriteMovieData[index].m_scale_frame = frame;
	}

	private enum FadeMode
	{
		NoOperation,
		FadeOutToColor,
		FadeInFromColor
	}

	/// <summary>
	/// SSObject plus the per-slot state that UpdateSSMovie reads and advances each frame.
	/// </summary>
	public class ScriptSSObject : SSObject
	{
		/// <summary>
		/// Background draw position recorded at load, used as the origin for scroll tracking.
		/// </summary>
		public int m_bg_x;

		public int m_bg_y;

		public int m_fade_frame;

		public int m_fade_end_frame;

		/// <summary>
		/// 1 means fade out; any other value means fade in.
		/// </summary>
		public int m_fade_mode;

		public float m_scale;

		/// <summary>
		/// Target scale that m_scale grows toward.
		/// </summary>
		public float m_scale2;

		public Vector3 m_base_pos;

		public int m_scale_frame;
	}
}
