/*
 * Draws a framed message box. A caller sets its position and size, adds text lines and optional
 * speech tails, then calls Draw every frame to render the frame sprites, the text, a pulsing
 * highlight on selected lines and an animated page cursor. The frame textures are static and
 * loaded by the first instance, while each instance owns sprites that Term releases. Clear zeroes
 * the width, so Draw renders nothing until SetSize runs again, and changeWinTailTex swaps the
 * frame sprites between the two texture sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class Window {
	/// <summary>
	/// Cap on stored lines; AddString drops the oldest lines beyond it.
	/// </summary>
	private const int MAX_TEXT_NUM = 180;
	
	public int m_x;
	public int m_y;
	public int m_w;
	public int m_h;
	public int m_type;
	public const int TypeNormal = 0;
	public const int TypeNoFrame = 1;
	
	public int m_tailType;
	public const int TailTypeNormal = 0;
	public const int TailTypeCircle = 1;
	public const int TailTypeNone = 2;

	/// <summary>
	/// Vertical nudge for the tails; changeWinTailTex sets it to 0.5 for the circle set and to 0
	/// otherwise.
	/// </summary>
	public float m_ofs_y;

	public int m_text_x = 24;
	public int m_text_y = 18;
	public float m_frame_alpha = DefaultAlpha;
	public float m_text_alpha = 1.0F;
	/// <summary>
	/// Alpha of the overlay drawn on lines with color index 2, recomputed on every Draw by
	/// updateSelectlineAlpha.
	/// </summary>
	private byte m_select_line_alpha = 255;
	/// <summary>
	/// Added to the last text line's y to place the page cursor below it.
	/// </summary>
	private const int CursorYHosei = 20;
	
	/// <summary>
	/// Step and phase of the highlight pulse in method 1; the step flips sign at each end of 0..1.
	/// </summary>
	public float m_delta = 0.35F;
	public float m_time = 0;
	
	/// <summary>
	/// 1 selects the bouncing lerp pulse, and any other value selects the fixed-step decrement.
	/// </summary>
	private int m_alphaMethod = 1;
	
	public bool m_disp_cursor;
	private GS.Sprite m_spr_cursor;
	private int m_spr_cursor_x;
	private int m_spr_cursor_y;
	private int m_spr_cursor_anim;

	public const float DefaultAlpha = 0.85F;
	
	private List<Fukidashi> m_fukidashi = new List<Fukidashi>();
	
	/// <summary>
	/// DrawWindow uses 0-3 as corners, 4 as the body, 5 and 6 as the top and bottom edges, 7 and 8
	/// as the side edges, and 9 as the tail.
	/// </summary>
	private GS.Sprite[] m_win_spr = new GS.Sprite[10];
	private static Texture2D m_win_c;
	private static Texture2D m_win_b;
	private static Texture2D m_win_f;
	private static Texture2D m_win_h;
	private static Texture2D m_win_w;
	
	private static Texture2D	m_win_h_c;
	private static Texture2D	m_win_h_b;
	private static Texture2D	m_win_h_f;
	private static Texture2D	m_win_h_h;
	private static Texture2D	m_win_h_w;

	private static Texture2D[]	m_win_cursor = new Texture2D[3];
	/// <summary>
	/// Indexed by DrawText.m_color; index 3 is also used for every line of a no-frame window.
	/// </summary>
	private static Color32[]	m_msg_color = {
		new Color32(0x33, 0, 0x33, 0xff),
		new Color32(0, 0, 0, 0xff),
		new Color32(0xff, 0, 0, 0xff),
		new Color32(0xff, 0xff, 0xff, 0xff),
		new Color32(0, 0xff, 0xff, 0xff), // SS
	};
	/// <summary>
	/// Maps the cursor counter modulo 6 to one of three cursor textures, giving the frame sequence
	/// 0,0,0,1,2,1.
	/// </summary>
	private static byte[] m_anim_tbl = {0,0,0,1,2,1};
	
	public List<DrawText> m_draw_text = new List<DrawText>();
	
	public Window() {
		m_w = 0;
		m_h = 0;
		
		// The null check on the first texture guards the whole static load, so only the first
		// Window loads textures and later ones reuse them.
		if (m_win_c == null) {
			// textures share with all instances
			m_win_c = Util.LoadTexture("menu/msg/msg_c.png");
			m_win_b = Util.LoadTexture("menu/msg/msg_b.png");
			m_win_f = Util.LoadTexture("menu/msg/msg_f.png");
			m_win_h = Util.LoadTexture("menu/msg/msg_h.png");
			m_win_w = Util.LoadTexture("menu/msg/msg_w.png");
			m_win_c.wrapMode = TextureWrapMode.Repeat;
			m_win_b.wrapMode = TextureWrapMode.Repeat;
			m_win_f.wrapMode = TextureWrapMode.Repeat;
			m_win_h.wrapMode = TextureWrapMode.Repeat;
			m_win_w.wrapMode = TextureWrapMode.Repeat;

			m_win_h_c = Util.LoadTexture("menu/msg_h/msg_c.png");
			m_win_h_b = Util.LoadTexture("menu/msg_h/msg_b.png");
			m_win_h_f = Util.LoadTexture("menu/msg_h/msg_f.png");
			m_win_h_h = Util.LoadTexture("menu/msg_h/msg_h.png");
			m_win_h_w = Util.LoadTexture("menu/msg_h/msg_w.png");
			m_win_h_c.wrapMode = TextureWrapMode.Repeat;
			m_win_h_b.wrapMode = TextureWrapMode.Repeat;
			m_win_h_f.wrapMode = TextureWrapMode.Repeat;
			m_win_h_h.wrapMode = TextureWrapMode.Repeat;
			m_win_h_w.wrapMode = TextureWrapMode.Repeat;

			m_win_cursor[0] = Util.LoadTexture("menu/okuri/okuri_01.png");
			m_win_cursor[1] = Util.LoadTexture("menu/okuri/okuri_02.png");
			m_win_cursor[2] = Util.LoadTexture("menu/okuri/okuri_03.png");
		}
		
		for(int i = 0; i < m_win_spr.Length; ++i) {
			// Unityメインビュー上で遠くを描画するためスケールを小さくしています。
			m_win_spr[i] = new GS.Sprite(false);
			m_win_spr[i].SetScale(0.5F);
			m_win_spr[i].SetPriority(4000);
			m_win_spr[i].SetDepthTest(CompareFunction.Less);
			m_win_spr[i].SetDepth(0);
			m_win_spr[i].SetDepthWrite(true);
			m_win_spr[i].SetAlphaf(m_frame_alpha);
		}
		
		// インスタンス化している場所が異なるのみで、テクスチャは共通利用しています。
		m_win_spr[0].SetTexture(m_win_c);
		m_win_spr[0].SetFlip(1);
		m_win_spr[1].SetTexture(m_win_c);
		m_win_spr[1].SetFlip(0);
		m_win_spr[2].SetTexture(m_win_c);
		m_win_spr[2].SetFlip(2);
		m_win_spr[3].SetTexture(m_win_c);
		m_win_spr[3].SetFlip(3);
		m_win_spr[4].SetTexture(m_win_b);
		m_win_spr[5].SetTexture(m_win_w);
		m_win_spr[5].SetFlip(1);
		m_win_spr[6].SetTexture(m_win_w);
		m_win_spr[7].SetTexture(m_win_h);
		m_win_spr[8].SetTexture(m_win_h);
		m_win_spr[8].SetFlip(2);
		m_win_spr[9].SetTexture(m_win_f);
		// The tail sits one priority below the frame sprites; DrawFukidashi resets its scale for
		// each tail.
		m_win_spr[9].SetScale(0.51F);
		m_win_spr[9].SetPriority(3999);

		// Priority 4002 puts the cursor above the frame sprites.
		m_spr_cursor = new GS.Sprite(false);
		m_spr_cursor.SetPriority(4002);
		m_spr_cursor.SetTexture(m_win_cursor[0]);
		m_spr_cursor.SetScale(0.5F);
		m_spr_cursor.SetFlip(1);
	}
	
	/// <summary>
	/// Releases only this instance's sprites; the static textures stay loaded for other windows.
	/// </summary>
	public void Term() {
		m_spr_cursor.Term();
		for(int i = 0; i < m_win_spr.Length; ++i) {
			m_win_spr[i].Term();
		}
	}
	
	public void SetPos(int x, int y) {
		m_x = x;
		m_y = y;
	}
	
	public void SetSize(int w, int h) {
		m_w = w;
		m_h = h;
	}
	
	public void SetType(int type) {
		m_type = type;
	}
	
	/// <summary>
	/// Switching the cursor either way restarts its animation at the first frame.
	/// </summary>
	public void DispCursor(bool sw) {
		m_disp_cursor = sw;
		m_spr_cursor_anim = 0;
	}
	
	public void Draw() {
		// A zero width or height, as Clear leaves it, skips all drawing, text included.
		if(m_w == 0 || m_h == 0) {
			return;
		}
		switch(m_type) {
		case TypeNoFrame:
			// ウインドウ枠も描かない 
			GS.FillRectZ(m_x, m_y, 4000, m_w, m_h, 0.5F); // 正しい背景色.
			break;

		case TypeNormal:
		default:
			DrawWindow(m_x, m_y, m_w, m_h);

			// Tails are drawn only with a frame. Modes 1 and 2 shift x left by 72, and modes
			// outside 1-4 draw nothing. For a bottom tail with m_y 100 and m_h 200, y is
			// 100+200-36-0 = 264.
			foreach(Fukidashi f in m_fukidashi) {
				if (m_tailType != TailTypeNone) {
					if(f.m_fukidashi_mode == 1) {
						// ふきだし・下辺
						DrawFukidashi(f.m_fukidashi_pos - (8 * 9), m_y + m_h - 9*4 - m_ofs_y, 1);
					} else if(f.m_fukidashi_mode == 2) {
						// ふきだし・上辺
						DrawFukidashi(f.m_fukidashi_pos - (8 * 9), m_y - 9*4 - 1 + m_ofs_y, 0);
					} else if(f.m_fukidashi_mode == 3) {
						// ふきだし・右辺
						DrawFukidashi(f.m_fukidashi_pos, m_y - 9*4 - 1 + m_ofs_y, 2);
					} else if(f.m_fukidashi_mode == 4) {
						// ふきだし・左辺
						DrawFukidashi(f.m_fukidashi_pos, m_y + m_h - 9*4 - m_ofs_y, 3);
					}
				}
			}
			break;
		}
		int x_pos = 0;
		
		// The pulse advances once per Draw call, so its speed follows the frame rate.
		updateSelectlineAlpha(m_alphaMethod);
		
		foreach(DrawText d in m_draw_text) {
			Color color;
			
			switch(m_type) {
			case TypeNoFrame:// ウインドウ枠を描かないならメッセージは白だけ 
				color = m_msg_color[3];
				break;
			default:
				color = m_msg_color[d.m_color];
				break;
			}
			
			// Converting Color32 to Color gives channels in 0..1, so m_text_alpha sets alpha on
			// that scale.
			color.a = m_text_alpha;
			
			// DrawString's return value is kept as the cursor x, so after the loop the cursor
			// follows the last line in the list.
			x_pos = GS.DrawString(d.m_str, m_x + m_text_x + d.m_x, m_y + m_text_y + d.m_y, 0, (Color32)color, GS.FontEffect.SHADOW_WINDOW);
			
			// Lines with color index 2 get a second CURSOR-effect pass in black with the pulsing
			// alpha.
			if (d.m_color == 2) {
				// 選択色
				GS.DrawString(d.m_str, m_x + m_text_x + d.m_x, m_y + m_text_y + d.m_y, 0, new Color32(0, 0, 0, m_select_line_alpha), GS.FontEffect.CURSOR);
			}
			
			m_spr_cursor_x = x_pos;
			m_spr_cursor_y = m_y + m_text_y + d.m_y + CursorYHosei;
		}

		if(m_disp_cursor) {
			DrawCursor(m_spr_cursor_x, m_spr_cursor_y, m_spr_cursor_anim);
			// The counter advances on every fourth frame, so a full six-entry cycle takes 24
			// frames.
			if ((Time.frameCount & 3) == 0) {
				++m_spr_cursor_anim;
			}
		}
	}
	
	/// <summary>
	/// Text alpha is reset, but frame alpha and tail type are kept.
	/// </summary>
	public void Clear() {
		m_disp_cursor = false;
		m_w = 0;
		m_fukidashi.Clear();
		m_draw_text.Clear();
		// クリア時に不透明にしてしまう。
		// メッセージ枠のアルファが0の場合これを行わないと
		// 復帰に失敗する
		m_text_alpha = 1F;
	}
	
	/// <summary>
	/// Unlike Clear, this keeps the size, tails and cursor flag, so the empty frame keeps drawing.
	/// </summary>
	public void Erase() {
		m_draw_text.Clear();
		m_spr_cursor_x = 0;
		m_spr_cursor_y = 0;
	}
	
	/// <summary>
	/// Walks backwards so RemoveAt does not skip the next element. A line at y 0 rolled by 20
	/// reaches -20 and is removed.
	/// </summary>
	public void RollUp(int l) {
		for (int i = m_draw_text.Count - 1; i >= 0; i--) {
			m_draw_text[i].m_y -= l;
			if (m_draw_text[i].m_y < -16)
				m_draw_text.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// Lines draw in list order; adding a 181st line drops the first one added.
	/// </summary>
	public void AddString(string str, int tx, int ty, int col) {
		DrawText d = new DrawText(tx, ty, str, col);
		m_draw_text.Add(d);

		while(m_draw_text.Count > MAX_TEXT_NUM) {
			m_draw_text.RemoveAt(0);
		}
	}
	
	public void ClearFukidashi() {
		m_fukidashi.Clear();
	}
	
	/// <summary>
	/// Tails accumulate until ClearFukidashi or Clear, and Draw's switch maps each mode to an edge.
	/// </summary>
	public void SetFukidashi(int mode, int xpos) {
		Fukidashi f = new Fukidashi();
		f.m_fukidashi_mode = mode;
		f.m_fukidashi_pos = xpos;
		m_fukidashi.Add(f);
	}
	
	/// <summary>
	/// For example, count 4 reads table entry 2, the third texture. The sprite is drawn 16 above y.
	/// </summary>
	public void DrawCursor(int x, int y, int count) {
		m_spr_cursor.SetTexture(m_win_cursor[m_anim_tbl[count % 6]]);
		m_spr_cursor.Draw(x, y - 16);
	}

	/// <summary>
	/// Flip 1 (bottom tail) draws at 0.51 scale, and other flips draw at 0.5 and half a unit lower.
	/// Scale and flip are set on the one shared sprite before each DrawClone.
	/// </summary>
	private void DrawFukidashi(float x, float y, int flip) {
		if(flip == 1) {
			m_win_spr[9].SetScale(0.51F);
		} else {
			m_win_spr[9].SetScale(0.5F);
			y += 0.5F;
		}
		m_win_spr[9].SetFlip(flip);
		m_win_spr[9].DrawClone(x, y);
	}
		
	/// <summary>
	/// Corners are 36 units square, and the edges and body stretch over the remaining w-72 by h-72.
	/// For w 300 the horizontal scale is 228/72 ≈ 3.17. A translucent fill at depth 4000 follows
	/// over the window rect.
	/// </summary>
	private void DrawWindow(int x, int y, int w, int h) {
		m_win_spr[0].Draw(x, y);
		m_win_spr[1].Draw(x, y + h - 36);
		m_win_spr[2].Draw(x + w - 36, y + h - 36);
		m_win_spr[3].Draw(x + w - 36, y);
		
		m_win_spr[5].SetScale((w - 72) / 72.0F, 0.5F);
		m_win_spr[5].Draw(x + 36, y);
		m_win_spr[6].SetScale((w - 72) / 72.0F, 0.5F);
		m_win_spr[6].Draw(x + 36, y + h - 36);
		
		m_win_spr[7].SetScale(0.5F, (h - 72) / 72.0F);
		m_win_spr[7].Draw(x, y + 36);
		m_win_spr[8].SetScale(0.5F, (h - 72) / 72.0F);
		m_win_spr[8].Draw(x + w - 36, y + 36);
		
		m_win_spr[4].SetScale((w - 72) / 72.0F, (h - 72) / 72.0F);
		m_win_spr[4].Draw(x + 36, y + 36);
		GS.FillRectZ(m_x, m_y, 4000, m_w, m_h, 0.5F); // 正しい背景色.
	}
	
	/// <summary>
	/// TailTypeNone only zeroes the offset and records the type, keeping the current textures; Draw
	/// then skips tails. Unknown types fall through to the normal set.
	/// </summary>
	public void changeWinTailTex(int type) {
		switch (type) {
		case TailTypeCircle:
			m_win_spr[0].SetTexture(m_win_h_c);
			m_win_spr[1].SetTexture(m_win_h_c);
			m_win_spr[2].SetTexture(m_win_h_c);
			m_win_spr[3].SetTexture(m_win_h_c);
			m_win_spr[4].SetTexture(m_win_h_b);
			m_win_spr[5].SetTexture(m_win_h_w);
			m_win_spr[6].SetTexture(m_win_h_w);
			m_win_spr[7].SetTexture(m_win_h_h);
			m_win_spr[8].SetTexture(m_win_h_h);
			m_win_spr[9].SetTexture(m_win_h_f);
			m_ofs_y = 0.5f;
			m_tailType = TailTypeCircle;
			break;
		case TailTypeNone:
			m_ofs_y = 0;
			m_tailType = TailTypeNone;
			break;
		case TailTypeNormal:
		default:
			m_win_spr[0].SetTexture(m_win_c);
			m_win_spr[1].SetTexture(m_win_c);
			m_win_spr[2].SetTexture(m_win_c);
			m_win_spr[3].SetTexture(m_win_c);
			m_win_spr[4].SetTexture(m_win_b);
			m_win_spr[5].SetTexture(m_win_w);
			m_win_spr[6].SetTexture(m_win_w);
			m_win_spr[7].SetTexture(m_win_h);
			m_win_spr[8].SetTexture(m_win_h);
			m_win_spr[9].SetTexture(m_win_f);
			m_ofs_y = 0;
			m_tailType = TailTypeNormal;
			break;
		}
	}

	private void updateSelectlineAlpha(int method) {
		
		switch (method) {
		case 0:
		default:
			const byte fixDelta = 31;
			// Method 0 lowers the alpha by 31 per call in byte arithmetic.
			m_select_line_alpha -= fixDelta;
			if (m_select_line_alpha <= 0) {
				m_select_line_alpha = 255;
			}
			break;
		// Starting from 0 with step 0.35, the phase goes 0.35, 0.7, then 1.05 clamps to 1 and the
		// step turns to -0.35. A phase of 0.35 gives alpha 89.
		case 1:
			m_time += m_delta;
			if (m_time > 1) {
				m_time = 1;
				m_delta *= -1;
			}
			if (m_time < 0.0F) {
				m_time = 0;
				m_delta *= -1;
			}
			m_select_line_alpha = (byte)Mathf.Lerp(0, 255,m_time);
			break;
		}
	}
	
	/// <summary>
	/// One speech tail: mode picks the edge (1 bottom, 2 top, 3 right, 4 left) and pos is its x.
	/// </summary>
	public class Fukidashi {
		public int m_fukidashi_mode;
		public int m_fukidashi_pos;
	}
	
	/// <summary>
	/// One text line placed relative to the window plus the text margins; m_color indexes
	/// m_msg_color.
	/// </summary>
	public class DrawText {
		public int m_x;
		public int m_y;
		public string m_str;
		public int m_color;

		public DrawText(int x, int y, string str, int col) {
			m_x = x;
			m_y = y;
			m_str = str;
			m_color = col;
		}
	}
}
