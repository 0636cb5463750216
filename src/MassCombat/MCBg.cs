/*
 * Draws a mass-combat background map and steps its per-frame effects: random shake, a gate
 * open/close value, a fading white flash and horizontal scroll. Initialize loads the map and
 * resets every effect. Draw calls the private Update once before drawing, so each effect advances
 * exactly one step per Draw call and holds still while Draw is not called. The public start, stop
 * and set methods only change the state fields that Update then steps. After Release the map
 * reference is null, and Draw still steps the effects but draws nothing.
 */
using UnityEngine;

namespace MassCombat
{
	/// <summary>
	///マスコン背景（マップ・城門・スクロール・揺れ）
	/// </summary>
	internal class MCBg
	{
		public BgMap m_bg;
		public Vector2 m_shakeOffset;
		public bool m_visible;

		bool m_shake;
		float m_scroll;			// スクロール量（ドット）
		float m_scrollSpeed;
		int m_scrollMode;		// 0:停止 1:画面外から戻る 2:流し続ける
		float m_gate;			// 城門 0:閉 1:開
		float m_gateStep;
		int m_flash;			// 城門フラッシュ残りフレーム

		const float SCROLL_IN = 960.0f;
		const int FLASH_FRAME = 32;

		public void Initialize(int bg_no, bool usePostEffect)
		{
			m_bg = new BgMap();
			// bg_no is zero-padded to two digits, so 3 loads "map/cmb_03a".
			m_bg.Load(string.Format("map/cmb_{0:00}a", bg_no));
			m_shakeOffset = Vector2.zero;
			m_visible = true;
			m_shake = false;
			m_scroll = 0.0f;
			m_scrollSpeed = 0.0f;
			m_scrollMode = 0;
			m_gate = 0.0f;
			m_gateStep = 0.0f;
			m_flash = 0;
		}

		public void Release()
		{
			if (m_bg != null)
			{
				m_bg.Term();
				m_bg = null;
			}
		}

		public void Draw()
		{
			Update();
			if (m_bg == null || !m_visible)
			{
				return;
			}
			// The float shake and scroll sum is truncated to int after adding, so a scroll of -7.6
			// shifts the map by -7 dots.
			m_bg.SetPos(m_bg.m_width / 2 - 6 + (int)(m_shakeOffset.x + m_scroll), m_bg.m_height / 2 + 1 + (int)m_shakeOffset.y);
			m_bg.Draw(true);
			// 城門フラッシュ：白を重ねて薄くしていく
			if (m_flash > 0)
			{
				// Update has already counted down, so the first Draw after GateFlash uses alpha
				// 31/32 and the last visible one uses 1/32.
				GS.FillRect(0, 0, 2948, 960f, 540f, new Color(1f, 1f, 1f, (float)m_flash / FLASH_FRAME));
			}
		}

		void Update()
		{
			if (m_shake)
			{
				m_shakeOffset.x = Sys.Rand(-4, 4);
				m_shakeOffset.y = Sys.Rand(-4, 4);
			}
			if (m_gateStep != 0.0f)
			{
				// GateOpen(4) gives a step of 0.25, so the gate reaches exactly 1.0 on the fourth
				// Draw and the step is then cleared.
				m_gate = Mathf.Clamp01(m_gate + m_gateStep);
				if (m_gate <= 0.0f || m_gate >= 1.0f)
				{
					m_gateStep = 0.0f;
				}
			}
			if (m_flash > 0)
			{
				m_flash--;
			}
			switch (m_scrollMode)
			{
			case 1:
				// Mode 1 runs the scroll from 960 down to 0, never below, then stops; with a speed
				// of 0 it stays at 960.
				m_scroll = Mathf.Max(m_scroll - m_scrollSpeed, 0.0f);
				if (m_scroll <= 0.0f)
				{
					m_scrollMode = 0;
				}
				break;
			case 2:
				m_scroll -= m_scrollSpeed;
				if (m_bg != null && m_bg.m_width > 0)
				{
					// The C# remainder keeps the sign of the dividend, so a positive speed keeps
					// the scroll in (-width, 0]; for a width of 512, -520 becomes -8.
					m_scroll %= m_bg.m_width;
				}
				break;
			}
		}

		// ポストエフェクトは掛けない
		public void SetUsePostEffect(bool sw)
		{
		}

		public void StartMapShake()
		{
			m_shake = true;
		}

		public void EndMapShake()
		{
			m_shake = false;
			m_shakeOffset = Vector2.zero;
		}

		// 城門を time フレームで開く
		public void GateOpen(int time)
		{
			// A time of 0 or less is treated as 1, so the gate finishes in a single Draw.
			m_gateStep = 1.0f / Mathf.Max(time, 1);
		}

		public void GateClose(int time)
		{
			m_gateStep = -1.0f / Mathf.Max(time, 1);
		}

		public bool IsGateOpen()
		{
			return m_gate >= 1.0f;
		}

		public bool IsGateClose()
		{
			return m_gate <= 0.0f;
		}

		public void GateFlash()
		{
			m_flash = FLASH_FRAME;
		}

		public bool IsGateFlashEnd()
		{
			return m_flash <= 0;
		}

		// 画面外から定位置までスクロールして入ってくる
		public void MapInScrollStart()
		{
			m_scroll = SCROLL_IN;
			m_scrollMode = 1;
		}

		public void StartScroll()
		{
			m_scrollMode = 2;
		}

		public void SetScrollSpeed(float speed)
		{
			m_scrollSpeed = speed;
		}

		/// <summary>
		/// Needs a loaded map and an index that exists in its object list.
		/// </summary>
		public Vector2 GetMapObjectPosition(int idx)
		{
			BgMap.MapObject obj = m_bg.m_objects[idx];
			return new Vector2(obj.m_x, obj.m_y);
		}
	}
}
