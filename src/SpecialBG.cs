/*
 * Runs one of two scrolling battle backgrounds, chosen by the number given to Init: 0 selects
 * BG_d03e and 1 selects BG_d06b. All calls are forwarded through the abstract Base. Draw advances
 * the chosen background with Update and then renders it, so movement happens once per draw call.
 * The btl_ methods cast to a concrete background and work only when the matching option was
 * chosen; otherwise the cast throws InvalidCastException. Term releases the textures and drops the
 * background.
 */
using UnityEngine;

public class SpecialBG
{
	public abstract class Base
	{
		public abstract bool IsStop { get; set; }
		public abstract void Update();
		public abstract void Draw();
		public abstract void Init();
		public abstract void Term();
		public abstract void SetOffset(int offx, int offy);
	};

	Base m_base;

	public void Init(int opt)
	{
		switch( opt )
		{
		case 0:
			m_base = new BG_d03e();
			break;
			
		case 1:
			m_base = new BG_d06b();
			break;
		}
		m_base.Init();
	}

	public bool IsStop
	{
		get
		{
			return m_base.IsStop;
		}
		set
		{
			m_base.IsStop = value;
		}
	}

	public void Draw()
	{
		m_base.Update();
		m_base.Draw();
	}

	public void Term()
	{
		m_base.Term();
		m_base = null;
	}

	public void btl_d06e_Last()
	{
		// Setting m_last makes BG_d06b switch to LAST the next time its position wraps below 516.
		BG_d06b bg = (BG_d06b)m_base;
		bg.m_last = true;
	}
	
	public void btl_d06e_Stop()
	{
		BG_d06b bg = (BG_d06b)m_base;
		bg.m_state = BG_d06b.State.STOP;
	}

	public bool btl_d06e_IsEnd()
	{
		BG_d06b bg = (BG_d06b)m_base;
		return bg.m_state == BG_d06b.State.END;
	}

	public void btl_d03eWin()
	{
		BG_d03e bg = (BG_d03e)m_base;
		bg.ChangeState(BG_d03e.State.WIN);
	}

	public void btl_d03eLose()
	{
		BG_d03e bg = (BG_d03e)m_base;
		bg.ChangeState(BG_d03e.State.LOSE);
	}

	public void SetOffset(int offx, int offy)
	{
		m_base.SetOffset(offx, offy);
	}

	class BG_d03e : Base
	{
		const float MAX_SPEED = 16f;
		public override bool IsStop { get; set; }
		Texture2D m_tex;
		float m_x;
		float m_y;
		float m_vx;
		float m_vy;
		float m_rad;
		float m_radius;
		float m_vrad;
		float m_ax;
		float m_ay;
		int m_timer;
		int m_off_x;
		int m_off_y;
		State m_state;
		bool m_is_next;
		
		float m_signx = 1f;
		float m_signy = 1f;
		float m_base_spd = 1f;
		int m_change_timing = 3 * 30;

		public override void Term()
		{
			Util.Destroy(m_tex);
			m_tex = null;
		}
		void set_circle_move(float vrad, float radius)
		{
			m_vrad = vrad;
			m_radius = radius;
		}

		void set_linear_move(float vx, float vy)
		{
			m_vx = vx;
			m_vy = vy;
		}

		public override void SetOffset(int offx, int offy)
		{
			m_off_x = offx;
			m_off_y = offy;
		}

		public override void Draw()
		{
			// Masking keeps the tile origin within one 2048 period, and four copies cover a 2x2
			// area. For example, m_x = 100 gives -1948, and m_x = -100 gives 1948 - 2048 = -100.
			int x = ((int)m_x & 2047) - 2048;
			int y = ((int)m_y & 2047) - 2048;

			GS.UV_ADJUST = 0.5f;
			GS.DrawTexture(x, y, m_tex, 2600, 0, 2.0f, 0.0f);
			GS.DrawTexture(x + 2048, y, m_tex, 2600, 0, 2.0f, 0.0f);
			GS.DrawTexture(x, y + 2048, m_tex, 2600, 0, 2.0f, 0.0f);
			GS.DrawTexture(x + 2048, y + 2048, m_tex, 2600, 0, 2.0f, 0.0f);
			GS.UV_ADJUST = 0.0f;
		}

		public enum State
		{
			NONE,
			NORMAL,
			SLOW,
			FAST,
			LEFT,
			WIN,
			LOSE,
		}

		public override void Update()
		{
			float x = 0;
			float y = 0;

			switch (m_state)
			{
			case State.NORMAL:
				if (IsStop) return;
				m_timer++;
				// The first change comes after 90 updates. After that, each interval is
				// Sys.Rand(4, 8) * 30 updates, and the base speed shifts by a multiple of 0.5,
				// clamped to [0.5, 3].
				if (m_timer > m_change_timing)
				{
					m_timer = 0;
					m_change_timing = Sys.Rand(4, 8)*30;
					m_base_spd += (Sys.Rand(0, 4) - 2) * 0.5f;
					m_base_spd = Mathf.Clamp(m_base_spd, 0.5f, 3f);
				}

				set_circle_move(0.016f * m_base_spd, 24f * m_base_spd);
				x += Mathf.Cos(m_rad) * m_radius;
				y += Mathf.Sin(m_rad) * m_radius;
				// The velocity is pushed 0.5 per update toward the sign of the circular offset and
				// capped at ±8. The drift therefore follows the circle's current quadrant.
				m_vx += x < 0f ? -0.5f : 0.5f;
				m_vy += y < 0f ? -0.5f : 0.5f;
				m_vx = Mathf.Clamp(m_vx, -8f, 8f);
				m_vy = Mathf.Clamp(m_vy, -8f, 8f);
				break;

			// IsStop is checked only in NORMAL, so WIN and LOSE keep moving. In WIN, the +80
			// offset and -10 velocity give a net +70 on x per update.
			case State.WIN:
				x += 80f;
				set_linear_move(-10f, 0f);
				break;

			// The -50 offset and -10 velocity give a net -60 on y per update.
			case State.LOSE:
				y -= 50f;
				set_linear_move(0f, -10f);
				break;
			}

			m_rad += m_vrad;
			m_rad %= Mathf.PI * 2f;
			// Both axes are then wrapped with % 4096, which keeps the sign, so positions stay
			// between -4096 and 4096.
			m_x += x + m_vx;
			m_y += y + m_vy;

			// ループ
			m_x = m_x % 4096f;
			m_y = m_y % 4096f;
		}

		public override void Init()
		{
			m_tex = Util.LoadTexture("map/btl_d03e_0.jpg", false);
			m_state = State.NORMAL;
			IsStop = false;
		}

		public void ChangeState(State state)
		{
			m_state = state;
		}
	}

	class BG_d06b : Base
	{
		Texture2D m_tex;
		Texture2D m_tex2;
		int m_x;
		int m_spd;
		int m_off_x;
		int m_off_y;
		public State m_state;
		public bool m_last;

		public enum State
		{
			NONE,
			NORMAL,
			STOP,
			LAST,
			END,
		};

		public override bool IsStop { get; set; }

		public override void Init()
		{
			m_tex = Util.LoadTexture("map/btl_d06b_0.jpg", false);
			m_tex2 = Util.LoadTexture("map/btl_d06b_last_0.jpg", false);
			m_tex.filterMode = FilterMode.Point;
			m_tex.wrapMode = TextureWrapMode.Repeat;
			m_tex2.filterMode = FilterMode.Point;
			m_tex2.wrapMode = TextureWrapMode.Repeat;
			m_state = State.NORMAL;
			IsStop = false;
			m_spd = 64;
		}

		public override void Update()
		{
			if (IsStop) return;
			m_x += m_spd;
			// The speed starts at 64. In STOP it drops by 1 per update until it reaches 0, so
			// scrolling eases to a halt.
			m_x %= 2064;

			if (m_state == State.STOP && m_spd > 0)
				m_spd--;
			// This is checked right after the wrap, so LAST begins when m_x has just passed the
			// 2064 boundary and landed below 516.
			if (m_last && m_x < 516)
				m_state = State.LAST;
		}

		public override void Term()
		{
			Util.Destroy(m_tex);
			m_tex = null;
			Util.Destroy(m_tex2);
			m_tex2 = null;
		}

		public override void SetOffset(int offx, int offy)
		{
			m_off_x = offx;
			m_off_y = offy;
		}

		public override void Draw()
		{
			// The second copy is drawn one period (2064) to the left, overlapping by one pixel, so
			// the scroll has no gap.
			int x = m_x - 516;
			int y = -36;

			switch (m_state)
			{
			case State.NORMAL:
			case State.STOP:
				GS.DrawTexture(x, y, m_tex, 2600, 0, 2.0f, 0.0f);
				GS.DrawTexture(x - 2064 + 1, y, m_tex, 2599, 0, 2.0f, 0.0f);
				break;

			case State.LAST:
				GS.DrawTexture(x, y, m_tex, 2600, 0, 2.0f, 0.0f);
				GS.DrawTexture(x - (1032 - 1), y, m_tex2, 2598, 0, 2.0f, 0.0f);
				// The switch to END happens here in Draw, not in Update. With m_spd = 64, END is
				// reached once x >= 968, that is m_x >= 1484, and scrolling stops.
				if (x >= 1032 - m_spd)
				{
					m_spd = 0;
					m_state = State.END;
				}
				break;

			case State.END:
				GS.DrawTexture(x, y, m_tex, 2600, 0, 2.0f, 0.0f);
				GS.DrawTexture(x - (1032 - 1), y, m_tex2, 2599, 0, 2.0f, 0.0f);
				break;
			}
		}
	};
}
