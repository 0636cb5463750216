/*
 * Runs the mass-combat screen's per-frame animation, drawing, effect dispatch and command-menu
 * input. mc_draw always updates the timer icon; while bit 0x10 of battle_sts is clear and the game
 * is not paused it also steps effects and unit animation. It then draws the background, re-ranks
 * all units by usy into m_pri, draws both sides' units, the windows and the object table.
 * MassInputUpdate fills touch_name and input_key, which key_pause_proc, mc_battle_stage0 and
 * act_mc_battle_stage1 read. Bit 0x10 of battle_sts is shared state: both the pause toggle and the
 * open command menu set it, and that freezes effects and animation.
 */
using UnityEngine;

namespace MassCombat
{
	public partial class MCMain
	{
		/// <summary>
		/// Advances animation counters for both sides. Units with neither 0x80 nor MC_FUKU_X loop
		/// their frames only while bit 0x10 is clear. For any other unit the wait counter always
		/// runs, and the frame is pinned to 1 once the counter wraps.
		/// </summary>
		private void mc_update_anim()
		{
			m_anim_obj_count = 0;
			for (int i = 0; i < my_ucnt1; i++)
			{
				if ((my_unit[i].uflg & 0x80) == 0 && (my_unit[i].uflg & MC_FUKU_X) == 0)
				{
					if ((battle_sts & 0x10) == 0)
					{
						my_unit[i].anim_wait++;
						if (my_unit[i].anim_wait >= my_unit[i].anim_wait_max)
						{
							my_unit[i].anim_wait = 0;
							// Example: anim_wait_max 8 and anim_frame_max 4 step the frame
							// 0,1,2,3,0 and so on, once every 8 calls.
							my_unit[i].anim_frame = (my_unit[i].anim_frame + 1) % my_unit[i].anim_frame_max;
						}
					}
					continue;
				}
				// The draw methods show 0x80 units, and MC_FUKU_X units with 0x20, only while
				// anim_frame is below 1 and anim_wait is odd. This makes them blink until the
				// counter first wraps here and the frame becomes 1.
				my_unit[i].anim_wait++;
				if (my_unit[i].anim_wait >= my_unit[i].anim_wait_max)
				{
					my_unit[i].anim_wait = 0;
					my_unit[i].anim_frame = 1;
				}
				if ((my_unit[i].uflg & 0x40) != 0)
				{
					// Run twice, so the 0x40 animation gets two update steps per call, with side
					// index 0 for the player.
					update_ok_anm(ref my_unit, i, 0);
					update_ok_anm(ref my_unit, i, 0);
				}
			}
			// Same rules for the enemy side, with side index 1 passed to update_ok_anm.
			for (int j = 0; j < ene_ucnt1; j++)
			{
				if ((ene_unit[j].uflg & 0x80) == 0 && (ene_unit[j].uflg & MC_FUKU_X) == 0)
				{
					if ((battle_sts & 0x10) == 0)
					{
						ene_unit[j].anim_wait++;
						if (ene_unit[j].anim_wait >= ene_unit[j].anim_wait_max)
						{
							ene_unit[j].anim_wait = 0;
							ene_unit[j].anim_frame = (ene_unit[j].anim_frame + 1) % ene_unit[j].anim_frame_max;
						}
					}
					continue;
				}
				ene_unit[j].anim_wait++;
				if (ene_unit[j].anim_wait >= ene_unit[j].anim_wait_max)
				{
					ene_unit[j].anim_wait = 0;
					ene_unit[j].anim_frame = 1;
				}
				if ((ene_unit[j].uflg & 0x40) != 0)
				{
					update_ok_anm(ref ene_unit, j, 1);
					update_ok_anm(ref ene_unit, j, 1);
				}
			}
		}

		/// <summary>
		/// Ranks every unit of both sides by usy, so that a lower usy gets a lower m_pri, from 1
		/// upward. Enemies are ranked first, so on equal usy the enemy gets the lower rank. Each
		/// matched slot is overwritten with -1 so that duplicates get distinct ranks. Example:
		/// enemy usy {30,50} and player usy {50} sort to [30,50,50], which gives enemy0=1, enemy1=2
		/// and player0=3.
		/// </summary>
		private void set_unit_priority()
		{
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			for (int i = 0; i < my_ucnt1; i++)
			{
				list.Add(my_unit[i].usy);
			}
			for (int j = 0; j < ene_ucnt1; j++)
			{
				list.Add(ene_unit[j].usy);
			}
			list.Sort();
			for (int k = 0; k < ene_ucnt1; k++)
			{
				// The lambda captures k, which is safe here because FindIndex runs at once, inside
				// this iteration.
				int num = list.FindIndex((int n) => n == ene_unit[k].usy);
				ene_unit[k].m_pri = num + 1;
				list[num] = -1;
			}
			for (int l = 0; l < my_ucnt1; l++)
			{
				int num2 = list.FindIndex((int n) => n == my_unit[l].usy);
				my_unit[l].m_pri = num2 + 1;
				list[num2] = -1;
			}
		}

		/// <summary>
		/// One frame of the battle scene. set_unit_priority runs before the unit draws so that each
		/// Draw call gets the current m_pri.
		/// </summary>
		private void mc_draw()
		{
			UpdateTimerIcon();
			if ((battle_sts & 0x10) == 0 && !GameCore.IsPause())
			{
				UpdateEffect();
				mc_update_anim();
			}
			if (m_bg != null)
			{
				m_bg.Draw();
			}
			set_unit_priority();
			for (int i = 0; i < my_ucnt1; i++)
			{
				draw_my_unit(i);
			}
			for (int j = 0; j < ene_ucnt1; j++)
			{
				draw_ene_unit(j);
			}
			if (wind_visible)
			{
				draw_wind();
				draw_wind_sp();
			}
			for (int k = 0; k < gra_obj.Length; k++)
			{
				gra_obj[k].Draw();
			}
		}

		/// <summary>
		/// Scales a field coordinate by 2.2 and shifts it by the display offset; for example, x=100
		/// gives 220 + UNIT_DISP_OFSX.
		/// </summary>
		public static float get_screen_x(float x)
		{
			return x * 2.2f + UNIT_DISP_OFSX;
		}

		public static float get_screen_y(float y)
		{
			return y * 2.2f + UNIT_DISP_OFSY;
		}

		/// <summary>
		/// Bits 5 to 7 of unit_anm_wait select one of eight entries in m_unit_pal_tbl; for example,
		/// 0xA3 gives (0xA0)&gt;&gt;5 = 5.
		/// </summary>
		private int get_unit_palette(int eno)
		{
			int num = (mc_unit_anm_data[eno].unit_anm_wait & 0xE0) >> 5;
			return m_unit_pal_tbl[num];
		}

		/// <summary>
		/// Draws one player unit by state. Plain units are drawn every frame. Units with 0x40 go to
		/// draw_ok_anm, and this is checked before 0x80, so a unit with both uses draw_ok_anm.
		/// Units with 0x80 blink. Units with only MC_FUKU_X are drawn, blinking, only when 0x20 is
		/// also set.
		/// </summary>
		private void draw_my_unit(int uno)
		{
			float x = my_unit[uno].ux;
			float y = my_unit[uno].uy;
			bool is16 = false;
            int id = my_unit[uno].ueno;
            int anim_frame = my_unit[uno].anim_frame;
			int unit_palette = get_unit_palette(id);
			bool flipVer = my_unit[uno].anim_lr;
			int m_pri = my_unit[uno].m_pri;
			// The drawn position comes from the unit's stored screen_x/screen_y.
			x = my_unit[uno].screen_x;
			y = my_unit[uno].screen_y;
			// A uosize of 2 selects the is16 sprite mode.
			if (my_unit[uno].uosize == 2)
			{
				is16 = true;
			}
			if ((my_unit[uno].uflg & 0x80) == 0 && (my_unit[uno].uflg & MC_FUKU_X) == 0)
			{
				gra_my_unit[uno].Draw(id, anim_frame, x, y, unit_palette, is16, flipVer, m_pri);
			}
			else if ((my_unit[uno].uflg & 0x40) != 0)
			{
				draw_ok_anm(ref my_unit, uno, 0, x, y, anim_frame, id, unit_palette, is16, flipVer);
			}
			else if ((my_unit[uno].uflg & 0x80) != 0)
			{
				if (my_unit[uno].anim_frame < 1 && (my_unit[uno].anim_wait & 1) != 0)
				{
					gra_my_unit[uno].Draw(id, anim_frame, x, y, unit_palette, is16, flipVer, m_pri);
				}
			}
			else if ((my_unit[uno].uflg & 0x20) != 0 && my_unit[uno].anim_frame < 1 && (my_unit[uno].anim_wait & 1) != 0)
			{
				gra_my_unit[uno].Draw(id, anim_frame, x, y, unit_palette, is16, flipVer, m_pri);
			}
		}

		/// <summary>
		/// Enemy counterpart of draw_my_unit: same state rules, but it uses gra_ene_unit and side
		/// index 1.
		/// </summary>
		private void draw_ene_unit(int uno)
		{
			float x = ene_unit[uno].ux;
			float y = ene_unit[uno].uy;
			bool is16 = false;
            int id = ene_unit[uno].ueno;
            int anim_frame = ene_unit[uno].anim_frame;
			int unit_palette = get_unit_palette(id);
			bool flipVer = ene_unit[uno].anim_lr;
			int m_pri = ene_unit[uno].m_pri;
			x = ene_unit[uno].screen_x;
			y = ene_unit[uno].screen_y;
			if (ene_unit[uno].uosize == 2)
			{
				is16 = true;
			}
			if ((ene_unit[uno].uflg & 0x80) == 0 && (ene_unit[uno].uflg & MC_FUKU_X) == 0)
			{
				gra_ene_unit[uno].Draw(id, anim_frame, x, y, unit_palette, is16, flipVer, m_pri);
			}
			else if ((ene_unit[uno].uflg & 0x40) != 0)
			{
				draw_ok_anm(ref ene_unit, uno, 1, x, y, anim_frame, id, unit_palette, is16, flipVer);
			}
			else if ((ene_unit[uno].uflg & 0x80) != 0)
			{
				if (ene_unit[uno].anim_frame < 1 && (ene_unit[uno].anim_wait & 1) != 0)
				{
					gra_ene_unit[uno].Draw(id, anim_frame, x, y, unit_palette, is16, flipVer, m_pri);
				}
			}
			else if ((ene_unit[uno].uflg & 0x20) != 0 && ene_unit[uno].anim_frame < 1 && (ene_unit[uno].anim_wait & 1) != 0)
			{
				gra_ene_unit[uno].Draw(id, anim_frame, x, y, unit_palette, is16, flipVer, m_pri);
			}
		}

		/// <summary>
		/// Lays out and draws the main window, windwk[0]. It has text rows 40 px apart, a frame
		/// padded 16 px on each side, a pulsing highlight on the cursor row, the pointer cursor and
		/// an optional button cursor.
		/// </summary>
		private void draw_wind()
		{
			int num = 0;
			int type = windwk[0].type;
			int num2 = windwk[num].x + draw_wind_ofs_x;
			int py = windwk[num].y + draw_wind_ofs_y;
			int num3 = windwk[num].w;
			int num4 = windwk[num].h;
			// wind_touch_rect is a one-shot request (mc_battle_stage0_a sets it), so the row touch
			// rectangles are registered once per menu opening, not every frame.
			if (wind_touch_rect)
			{
				wind_touch_rect = false;
				add_touch(num2, py, num3, disp_tate);
			}
			int px = num2 - 16;
			int py2 = py - 16;
			int num5 = num3 + 32;
			int num6 = num4 + 32;
			// When the widest text line is wider than the padded frame, the frame is widened to it
			// and centred on a 960-px width. Example: font_max_width 600 gives px=180 and text
			// x=196.
			if (font_max_width > num5)
			{
				num5 = font_max_width;
				px = (960 - num5) / 2;
				num2 = px + 16;
			}
			windwk[num].wind[type].SetPos(px, py2);
			windwk[num].wind[type].SetSize(num5, num6);
			// Pulses the highlight colour. Blue and green move together by 0.1 per call between 0
			// and 1, reversing at each end, so one sweep takes about 10 calls.
			if (font_hanten_flg == 0)
			{
				font_hanten.b -= 0.1f;
				font_hanten.g -= 0.1f;
				if (font_hanten.b <= 0f)
				{
					font_hanten.b = 0f;
					font_hanten.g = 0f;
					font_hanten_flg = 1;
				}
			}
			else
			{
				font_hanten.b += 0.1f;
				font_hanten.g += 0.1f;
				if (font_hanten.b >= 1f)
				{
					font_hanten.b = 1f;
					font_hanten.g = 1f;
					font_hanten_flg = 0;
				}
			}
			// num7 totals the characters of all rows; the frame is drawn only if at least one row
			// has text.
			int num7 = 0;
			for (int i = 0; i < disp_tate; i++)
			{
				UnityEngine.Color color = windwk[0].font_col[i];
				if (cursor_visible && font_now == i)
				{
					color = font_hanten;
				}
				GS.DrawStringMenu(windwk[0].str[i], num2, m_scroll_y + py + 40 * i, 0, color, GS.FontEffect.CURSOR_WINDOW);
				num7 += windwk[0].str[i].Length;
			}
			if (cursor_visible)
			{
				// The cursor sits 32 px left of the text, on the row at font_now. Unlike the text,
				// it does not add m_scroll_y.
				cursor_x = num2 - 32;
				cursor_y = py + 40 * font_now;
				cursor.SetPos(cursor_x, cursor_y);
				cursor.SetVisible(cursor_visible);
				cursor.Draw();
			}
			if (num7 > 0)
			{
				windwk[0].wind[windwk[0].type].Draw();
			}
			if (button_visible)
			{
				// Dividing the frame count by 4 advances the button cursor animation once every 4
				// frames.
				m_win.DrawCursor(button_x, button_y, GS.m_framecount / 4);
			}
		}

		/// <summary>
		/// Draws a one-line help bar in windwk[1] at y=475 under the open selection. The bar is 40
		/// px tall and at most 20 or 23 cells of 40 px wide, limited by the screen's right edge
		/// minus 32. It is centred on x=480. Both blocks write windwk[1], so if both actions are
		/// listed, the second one drawn wins on top.
		/// </summary>
		private void draw_wind_sp()
		{
			if (act_list.Contains(act_my_form_choise_proc))
			{
				int num = 1;
				int num2 = 0;
				int num3 = 20;
				int num4 = Util.GetScreenRightPos(0) - 32;
				windwk[num].y = 475;
				windwk[num].w = System.Math.Min(num3 * 40, num4);
				windwk[num].h = 40;
				windwk[num].x = (int)(480f - windwk[num].w / 2);
				windwk[num].type = num2;
				windwk[num].wind[num2].SetPos(windwk[num].x - 16, windwk[num].y - 16);
				windwk[num].wind[num2].SetSize(windwk[num].w + 32, windwk[num].h + 32);
				windwk[num].wind[num2].SetVisible(true);
				windwk[num].wind[num2].Draw(false);
				int num5 = 0;
				UnityEngine.Color color = windwk[1].font_col[num5];
				// The help text index comes from twk3 for the first row and twk31 otherwise, with
				// the values 15 and 14 remapped to 0 and 2 before the +1 lookup.
				int num6 = twk3;
				if (font_now != 0)
				{
					num6 = twk31;
				}
				if (num6 == 15)
				{
					num6 = 0;
				}
				if (num6 == 14)
				{
					num6 = 2;
				}
				windwk[num].str[num5] = MenuListText.GetText(MCEND, num6 + 1, -1).Replace("\n", string.Empty);
				int num7 = (int)GS.StrDotE(windwk[num].str[num5]);
				int num8 = windwk[num].w + 16;
				// The text is shrunk to fit the bar width plus 16 but never enlarged. For example,
				// an 800-px bar and a 1000-px string give scale 816/1000 = 0.816. The vertical
				// offset then centres the scaled font in the 40-px row, 2 px higher when the
				// language is not 0.
				float num9 = UnityEngine.Mathf.Min((float)num8 / (float)num7, 1f);
				int num10 = (int)((40f - GS.FontSize * num9) / 2f);
				if (GameCore.m_userProfile.language != 0)
				{
					num10 -= 2;
				}
				GS.DrawStringMenu(windwk[num].str[num5], windwk[num].x, windwk[num].y + num10, 0, color, GS.FontEffect.CURSOR, 0, 3, num9);
			}
			if (act_list.Contains(act_mc_battle_stage1))
			{
				int num11 = 1;
				int num12 = 0;
				int num13 = 23;
				int num14 = Util.GetScreenRightPos(0) - 32;
				windwk[num11].y = 475;
				windwk[num11].w = System.Math.Min(num13 * 40, num14);
				windwk[num11].h = 40;
				// Unlike the block above, x is clamped to at least 16 so that the wider bar stays
				// on screen.
				windwk[num11].x = UnityEngine.Mathf.Max((int)(480f - windwk[num11].w / 2), 16);
				windwk[num11].type = num12;
				windwk[num11].wind[num12].SetPos(windwk[num11].x - 16, windwk[num11].y - 16);
				windwk[num11].wind[num12].SetSize(windwk[num11].w + 32, windwk[num11].h + 32);
				windwk[num11].wind[num12].SetVisible(true);
				windwk[num11].wind[num12].Draw(false);
				int num15 = 0;
				UnityEngine.Color color2 = windwk[1].font_col[num15];
				// Describes the tactics command under the menu cursor, through its menu sort id in
				// text list 28.
				int siki_no = my_siki.ssiki_com[font_now];
				int tacticsMenuSortId = MenuManager.Instance.GetTacticsMenuSortId(siki_no);
				windwk[num11].str[num15] = MenuListText.GetText(28, tacticsMenuSortId + 1, -1).Replace("\n", string.Empty);
				int num16 = (int)GS.StrDotE(windwk[num11].str[num15]);
				int num17 = windwk[num11].w + 16;
				float num18 = UnityEngine.Mathf.Min((float)num17 / (float)num16, 1f);
				int num19 = (int)((40f - GS.FontSize * num18) / 2f);
				if (GameCore.m_userProfile.language != 0)
				{
					num19 -= 2;
				}
				GS.DrawStringMenu(windwk[num11].str[num15], windwk[num11].x, windwk[num11].y + num19, 0, color2, GS.FontEffect.CURSOR, 0, 3, num18);
			}
		}

		/// <summary>
		/// Draws frame 1 of the player-side object at the fixed point (560,16).
		/// </summary>
		private void draw_my_graf()
		{
			float x = 560f;
			float y = 16f;
			my_mcobj.Draw(1, x, y, 0);
		}

		/// <summary>
		/// Draws frame 1 of the enemy-side object at the fixed point (368,16).
		/// </summary>
		private void draw_ene_graf()
		{
			float x = 368f;
			float y = 16f;
			ene_mcobj.Draw(1, x, y, 0);
		}

		/// <summary>
		/// Hides one unit's sprite on the chosen side; is_player selects the side's sprite array.
		/// </summary>
		public void UnitHide(int uno, bool is_player)
		{
			if (is_player)
			{
				gra_my_unit[uno].SetVisibile(false);
			}
			else
			{
				gra_ene_unit[uno].SetVisibile(false);
			}
		}

		/// <summary>
		/// Starts the effect for id. Ids 0, 8 and 35 do nothing, and nothing starts before
		/// InitializeEffect has created m_em. GetEffectUnit fills two unit lists that some effects
		/// receive. Each case stores its new effect in m_currentEffect, so only the most recently
		/// created effect is tracked. In case 11 that is the archer effect. Unknown ids are logged
		/// as errors.
		/// </summary>
		private void EffectCall(int id, bool my_ene_flg)
		{
			if (id == 0 || id == 8 || id == 35)
			{
				return;
			}
			if (m_em == null)
			{
				return;
			}
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			System.Collections.Generic.List<int> list2 = new System.Collections.Generic.List<int>();
			GetEffectUnit(id, my_ene_flg, list, list2);
			switch (id)
			{
			case 0:
				break;
			case 1:
				sound_efect1(E_HORA);
				m_currentEffect = m_em.CreateEffect<EffectAssault>();
				((EffectAssault)m_currentEffect).Initialize(my_ene_flg, list, list2);
				break;
			case 30:
			case 31:
				m_currentEffect = m_em.CreateEffect<EffectAssault>();
				((EffectAssault)m_currentEffect).Initialize(my_ene_flg, list, list2);
				break;
			case 2:
				m_currentEffect = m_em.CreateEffect<EffectRadomAssault>();
				((EffectRadomAssault)m_currentEffect).Initialize(list2);
				break;
			case 3:
				m_currentEffect = m_em.CreateEffect<EffectWoodsAnime>();
				((EffectWoodsAnime)m_currentEffect).Initialize();
				break;
			case 4:
				m_currentEffect = m_em.CreateEffect<EffectFadeIn>();
				((EffectFadeIn)m_currentEffect).Initialize();
				break;
			case 5:
				m_currentEffect = m_em.CreateEffect<EffectFadeOut>();
				((EffectFadeOut)m_currentEffect).Initialize();
				break;
			case 6:
				m_currentEffect = m_em.CreateEffect<EffectConfusion>();
				((EffectConfusion)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 9:
				// Id 9 clears all running effects before the end demo starts.
				EffectStop();
				m_currentEffect = m_em.CreateEffect<EffectEndDemo>();
				((EffectEndDemo)m_currentEffect).Initialize();
				break;
			case 10:
				m_currentEffect = m_em.CreateEffect<EffectThrowStone>();
				((EffectThrowStone)m_currentEffect).Initialize();
				break;
			case 11:
				m_currentEffect = m_em.CreateEffect<EffectWoodsAnime>();
				((EffectWoodsAnime)m_currentEffect).Initialize();
				m_currentEffect = m_em.CreateEffect<EffectWoodsArcher>();
				((EffectWoodsArcher)m_currentEffect).Initialize();
				break;
			case 12:
				m_currentEffect = m_em.CreateEffect<EffectExplodingUnitSet>();
				((EffectExplodingUnitSet)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 13:
				m_currentEffect = m_em.CreateEffect<EffectExplodingUnitExplode>();
				((EffectExplodingUnitExplode)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 14:
				m_currentEffect = m_em.CreateEffect<EffectGateOpenEne>();
				((EffectGateOpenEne)m_currentEffect).Initialize();
				break;
			case 15:
				m_currentEffect = m_em.CreateEffect<EffectGateOpen>();
				((EffectGateOpen)m_currentEffect).Initialize();
				break;
			case 16:
				m_currentEffect = m_em.CreateEffect<EffectThrowStoneLeft>();
				((EffectThrowStoneLeft)m_currentEffect).Initialize();
				break;
			case 17:
				m_currentEffect = m_em.CreateEffect<EffectThrowStoneRight>();
				((EffectThrowStoneRight)m_currentEffect).Initialize();
				break;
			case 18:
				m_currentEffect = m_em.CreateEffect<EffectInputInfo>();
				((EffectInputInfo)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 19:
				m_currentEffect = m_em.CreateEffect<LearShipRecovery>();
				((LearShipRecovery)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 21:
				m_currentEffect = m_em.CreateEffect<EffectRetreat>();
				((EffectRetreat)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 22:
				m_currentEffect = m_em.CreateEffect<EffectFakeWhiteFlag>();
				((EffectFakeWhiteFlag)m_currentEffect).Initialize(my_ene_flg);
				break;
			case 23:
				m_currentEffect = m_em.CreateEffect<EffectDecoyStrategy>();
				((EffectDecoyStrategy)m_currentEffect).Initialize(my_ene_flg);
				break;
			case 24:
				m_currentEffect = m_em.CreateEffect<EffectSmokeAttack>();
				((EffectSmokeAttack)m_currentEffect).Initialize(my_ene_flg, list, list2);
				break;
			case 26:
				m_currentEffect = m_em.CreateEffect<EffectRains>();
				((EffectRains)m_currentEffect).Initialize(my_ene_flg);
				break;
			case 28:
				m_currentEffect = m_em.CreateEffect<EffectHitBow>();
				((EffectHitBow)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 29:
				m_currentEffect = m_em.CreateEffect<EffectFallStoningTroops>();
				((EffectFallStoningTroops)m_currentEffect).Initialize(my_ene_flg);
				break;
			case 32:
				m_currentEffect = m_em.CreateEffect<EffectGateClose>();
				((EffectGateClose)m_currentEffect).Initialize();
				break;
			case 33:
				m_currentEffect = m_em.CreateEffect<EffectGateFlash>();
				((EffectGateFlash)m_currentEffect).Initialize();
				break;
			case 34:
				m_currentEffect = m_em.CreateEffect<EffectMoralUp>();
				((EffectMoralUp)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 36:
				break;
			case 38:
				m_currentEffect = m_em.CreateEffect<EffectGenei>();
				((EffectGenei)m_currentEffect).Initialize();
				break;
			case 40:
				m_currentEffect = m_em.CreateEffect<EffectAmbushLatterHalf>();
				((EffectAmbushLatterHalf)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 45:
				m_currentEffect = m_em.CreateEffect<EffectDivisionStrategyFirstHalf>();
				((EffectDivisionStrategyFirstHalf)m_currentEffect).Initialize(my_ene_flg, list);
				break;
			case 46:
				m_currentEffect = m_em.CreateEffect<EffectDivisionStrategyLatterHalf>();
				((EffectDivisionStrategyLatterHalf)m_currentEffect).Initialize(my_ene_flg);
				break;
			case 47:
				// Id 47 starts a message and stops sound effects before the gate-open effect.
				GameCore.m_masscombat.StartMessage(MESS_MON2);
				SoundManager.StopSE();
				m_currentEffect = m_em.CreateEffect<EffectGateOpen>();
				((EffectGateOpen)m_currentEffect).Initialize();
				break;
			case 48:
				m_currentEffect = m_em.CreateEffect<EffectFollowTheForestFadeIn>();
				((EffectFollowTheForestFadeIn)m_currentEffect).Initialize();
				break;
			case 49:
				m_currentEffect = m_em.CreateEffect<EffectFollowTheForestFadeOut>();
				((EffectFollowTheForestFadeOut)m_currentEffect).Initialize();
				break;
			case 50:
				m_currentEffect = m_em.CreateEffect<EffectMyAttackCasstleFadeIn>();
				((EffectMyAttackCasstleFadeIn)m_currentEffect).Initialize();
				break;
			case 51:
				m_currentEffect = m_em.CreateEffect<EffectEneAttackCasstleFadeIn2>();
				((EffectEneAttackCasstleFadeIn2)m_currentEffect).Initilize();
				break;
			case 52:
				m_currentEffect = m_em.CreateEffect<EffectMyAttackCasstleFadeOut>();
				((EffectMyAttackCasstleFadeOut)m_currentEffect).Initialize();
				break;
			case 53:
				m_currentEffect = m_em.CreateEffect<EffectRuinsFadeIn>();
				((EffectRuinsFadeIn)m_currentEffect).Initialize();
				break;
			case 54:
				m_currentEffect = m_em.CreateEffect<EffectEneAttackCasstleFadeIn>();
				((EffectEneAttackCasstleFadeIn)m_currentEffect).Initialize();
				break;
			case 55:
				// Ids 55 and 56 create their effect only when my_ene_flg is true.
				if (my_ene_flg)
				{
					m_currentEffect = m_em.CreateEffect<EffectAdvanceAttack>();
					((EffectAdvanceAttack)m_currentEffect).Initialize(my_ene_flg, list);
				}
				break;
			case 56:
				if (my_ene_flg)
				{
					m_currentEffect = m_em.CreateEffect<AllUnitColorAnime>();
					((AllUnitColorAnime)m_currentEffect).Initialize(my_ene_flg, 1, 30);
				}
				break;
			case 90:
				m_currentEffect = m_em.CreateEffect<AllUnitColorAnime>();
				((AllUnitColorAnime)m_currentEffect).Initialize(my_ene_flg, 2, 16);
				break;
			case 99:
				m_currentEffect = m_em.CreateEffect<EffectTest>();
				((EffectTest)m_currentEffect).Initialize();
				break;
			default:
				Debug.LogError("effect:" + id);
				break;
			}
		}

		/// <summary>
		/// Does nothing unless an effect is tracked. Otherwise it clears every effect in the
		/// manager and drops the reference, so IsEffectRunEnd reports true.
		/// </summary>
		private void EffectStop()
		{
			if (m_em == null)
			{
				return;
			}
			if (m_currentEffect == null)
			{
				return;
			}
			m_em.ClearAll();
			m_currentEffect = null;
		}

		/// <summary>
		/// True once the tracked effect has finished or been stopped, and also when none was
		/// started.
		/// </summary>
		private bool IsEffectRunEnd()
		{
			return m_currentEffect == null;
		}

		/// <summary>
		/// Creates the effect manager and gives it the current unit, sprite, object and background
		/// references. It must run after those fields are set and before EffectCall can create
		/// anything.
		/// </summary>
		private void InitializeEffect()
		{
			m_em = new EffectManager();
			m_em.m_mc = this;
			m_em.m_graMyUnit = gra_my_unit;
			m_em.m_graEneUnit = gra_ene_unit;
			m_em.m_myUnit = my_unit;
			m_em.m_eneUnit = ene_unit;
			m_em.m_objTable = gra_obj;
			m_em.m_bg = m_bg;
		}

		/// <summary>
		/// Steps all effects and stops tracking the current one once it reports isend. mc_draw
		/// calls this only while the battle is not paused.
		/// </summary>
		private void UpdateEffect()
		{
			if (m_em != null)
			{
				m_em.Update();
				if (m_currentEffect != null && m_currentEffect.isend)
				{
					m_currentEffect = null;
				}
			}
		}

		/// <summary>
		/// Advances a jump by one step and returns true on landing. The caller must set jumpCount
		/// to 0 and pointX/pointY to the start. The point moves in a straight line over jumpTime
		/// steps and is lifted by jumpHeight*(1-f²), with f running from -1 to 1. Example: jumpTime
		/// 10 and height 20 lift it 7.2 at step 1 and 20 at step 5. At step 10 it snaps to the
		/// target and resets the count.
		/// </summary>
		private static bool FuncJump(int jumpTime, int jumpHeight, ref int jumpCount, ref float pointX, ref float pointY, float startX, float startY, float targetX, float targetY, out float obj_x, out float obj_y)
		{
			jumpCount++;
			float num = targetX - startX;
			float num2 = targetY - startY;
			num /= (float)jumpTime;
			num2 /= (float)jumpTime;
			pointX += num;
			pointY += num2;
			obj_x = pointX;
			float f = UnityEngine.Mathf.Lerp(-1f, 1f, (float)jumpCount / (float)jumpTime);
			obj_y = pointY - (float)jumpHeight * (1f - f * f);
			if (jumpCount == jumpTime)
			{
				jumpCount = 0;
				pointX = targetX;
				pointY = targetY;
				obj_x = targetX;
				obj_y = targetY;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Refreshes touch_name and input_key first, so the input handlers that run after it read
		/// this frame's input.
		/// </summary>
		private void MassInputUpdate()
		{
			TouchUpdate();
			KeyUpdate();
			if (breturn != null)
			{
				breturn.Update();
			}
			MenuManager.Instance.Update();
		}

		/// <summary>
		/// Registers one 40-px-high touch rectangle per row, named font_touch[i], so _elem must not
		/// exceed the length of font_touch.
		/// </summary>
		private void add_touch(int _px, int _py, int _width, int _elem)
		{
			for (int i = 0; i < _elem; i++)
			{
				InputManager.add_touch_rect(_px, _py + 40 * i, _width, 40, font_touch[i]);
			}
		}

		/// <summary>
		/// Removes the touch rectangles named by the first 8 font_touch entries.
		/// </summary>
		private void remove_touch()
		{
			int num = 8;
			for (int i = 0; i < num; i++)
			{
				InputManager.remove_touch_rect(font_touch[i]);
			}
		}

		/// <summary>
		/// A result of -1 is mapped to 0, so input_key is 0 when there is no input.
		/// </summary>
		private void KeyUpdate()
		{
			int num = InputManager.GetMenuInput(false);
			if (num == -1)
			{
				num = 0;
			}
			input_key = num;
		}

		/// <summary>
		/// touch_name holds the name of the button released this frame, or is empty.
		/// </summary>
		private void TouchUpdate()
		{
			string text = InputManager.get_button_name_touch_up(0);
			if (0 < text.Length)
			{
				touch_name = text;
			}
			else
			{
				touch_name = string.Empty;
			}
		}

		/// <summary>
		/// True on any touch or on input code 1008.
		/// </summary>
		private bool isAnyKey()
		{
			if (InputManager.is_touch() || InputManager.IsInputOne(1008))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Toggles pause on input 1024 or the centre button, except while key_pause_wait is still
		/// counting down. Pausing sets bit 16 of battle_sts, which stops effects and animation in
		/// mc_draw, and hides the side buttons. Unpausing clears the bit (-17 is ~16) and restores
		/// the buttons to the visibility that MenuButtonInit last stored.
		/// </summary>
		private void key_pause_proc()
		{
            if (key_pause_wait > 0)
            {
                key_pause_wait--;
            }
            else if (input_key == 1024 || touch_name == "btn_center")
			{
				SoundManager.StopSE();
				SoundManager.PlaySE(Sound.getSeName(1, 10));
				if (!key_pause)
				{
					key_pause = true;
					battle_sts |= 16;
					MenuButtonSetVisible(MenuButton.BUTTON_ID.LEFT, false);
					MenuButtonSetVisible(MenuButton.BUTTON_ID.RIGHT, false);
				}
				else
				{
					battle_sts = (battle_sts & -17);
					key_pause = false;
					MenuButtonSetVisible(MenuButton.BUTTON_ID.LEFT, m_info_visble);
					MenuButtonSetVisible(MenuButton.BUTTON_ID.RIGHT, m_strategy_visible);
				}
			}
		}

		/// <summary>
		/// Only key_proc 0 is handled; opening the command menu sets key_proc to 2, which stops
		/// this routing until the menu closes.
		/// </summary>
		private void key_mc_battle()
		{
			int num = key_proc;
			if (num == 0)
			{
				mc_battle_stage0();
			}
		}

		/// <summary>
		/// Touch and keys are both checked, so one frame can trigger a handler twice.
		/// </summary>
		private void mc_battle_stage0()
		{
			if (key_pause_wait > 0)
			{
				key_pause_wait--;
			}
			switch (touch_name)
			{
			case "btn_left":
				mc_battle_stage10_a();
				break;
			case "btn_right":
				mc_battle_stage0_a();
				break;
			}
			switch (InputManager.GetKeyInputOneAll(0))
			{
			case 64:
				mc_battle_stage10_a();
				break;
			case 16:
				mc_battle_stage0_a();
				break;
			}
		}

		/// <summary>
		/// Opens the tactics command menu unless m_disable_command is positive; it is set to 1 once
		/// a command has been issued. If mess_sts bit 4 or bit 0x10 is set, it shows message 14 or
		/// 20 instead.
		/// </summary>
		private void mc_battle_stage0_a()
		{
			if (m_disable_command <= 0)
			{
				battle_sts &= -3;
				mess_sts &= -2;
				init_wind(0, 0, 8, 3);
				if ((mess_sts & 4) != 0)
				{
					sound_beep();
					mess_no = 14;
					init_make_display(mc_my_ene_mess_disp_tbl);
				}
				else if ((mess_sts & 0x10) != 0)
				{
					sound_beep();
					mess_no = 20;
					init_make_display(mc_my_ene_mess_disp_tbl);
				}
				else
				{
					SoundManager.StopSE();
					sound_click();
					battle_sts |= 16;
					com_adr.no = my_com.cmno;
					com_adr.adr = 0;
					disp_tate = 0;
					// Counts rows up to the first 255, 0 or MESS_GET_SPD2 entry and puts the
					// cursor on the row of the current command. Example: {3,7,255} with cmno 7
					// gives disp_tate 2 and font_now 1.
					for (int i = 0; i < my_siki.ssiki_com.Length; i++)
					{
						if (my_siki.ssiki_com[i] == com_adr.no)
						{
							font_now = i;
						}
						if (my_siki.ssiki_com[i] == 255)
						{
							break;
						}
						if (my_siki.ssiki_com[i] == 0 || my_siki.ssiki_com[i] == MESS_GET_SPD2)
						{
							break;
						}
						disp_tate++;
					}
					// The window is rebuilt with the counted rows. The menu is registered as an
					// action, and only the return button stays visible.
					init_wind(0, 0, 8, disp_tate);
					init_make_display(mc_com_disp_tbl);
					cursor_visible = true;
					wind_touch_rect = true;
					key_proc = 2;
					act_list.Add(act_mc_battle_stage1);
					MenuButtonInit(false, false, false, true);
				}
			}
		}

		/// <summary>
		/// Handles command-menu input each frame. Tapping the highlighted row confirms it, and
		/// tapping another row moves the cursor there. Key 16 confirms, keys 2 and 1 move the
		/// cursor down and up with wrap-around, and the return button or key 32 closes the menu. A
		/// confirm needs a remaining use count above 0 and my_com_use_chk returning 0; otherwise it
		/// beeps.
		/// </summary>
		private bool act_mc_battle_stage1()
		{
			act_sync = 1;
			for (int i = 0; i < disp_tate; i++)
			{
				if (!(touch_name == font_touch[i]))
				{
					continue;
				}
				if (font_now == i)
				{
					if (my_siki.ssiki_comcnt[font_now] > 0 && my_com_use_chk(my_siki.ssiki_com[font_now]) == 0)
					{
						act_mc_battle_stage1_ok(font_now);
						return false;
					}
					sound_beep();
					continue;
				}
				font_now = i;
				sound_click();
				return false;
			}
			if (input_key == 16)
			{
				if (my_siki.ssiki_comcnt[font_now] > 0 && my_com_use_chk(my_siki.ssiki_com[font_now]) == 0)
				{
					act_mc_battle_stage1_ok(font_now);
					return false;
				}
				sound_beep();
			}
			else
			{
				if (input_key == 2)
				{
					// Example: with 3 rows and the cursor on the last row, key 2 moves it back to
					// row 0.
					font_now++;
					font_now %= disp_tate;
					sound_click();
					return false;
				}
				if (input_key == 1)
				{
					font_now--;
					if (font_now < 0)
					{
						font_now = disp_tate - 1;
					}
					sound_click();
					return false;
				}
			}
			if (touch_name == "btn_return" || input_key == 32)
			{
				act_mc_battle_stage1_ok(-1);
			}
			return false;
		}

		/// <summary>
		/// Closes the menu, clears the pause bit and puts key_proc back to 0. When no is -1 it only
		/// clicks. For a row, a count of 255 is left unchanged, and any other count is decremented.
		/// The command starts only if my_retu_chk leaves my_retu_cnt above 0, and then further menu
		/// openings are blocked.
		/// </summary>
		private void act_mc_battle_stage1_ok(int no)
		{
			act_list.Remove(act_mc_battle_stage1);
			key_proc = 0;
			battle_sts &= -17;
			wind_close();
			if (no > -1)
			{
				if (my_siki.ssiki_comcnt[no] < 255)
				{
					my_siki.ssiki_comcnt[no]--;
				}
				sound_click();
				my_retu_chk();
				if (my_retu_cnt > 0)
				{
					com_adr.no = my_siki.ssiki_com[no];
					com_adr.adr = no;
					my_com_init(com_adr.no);
					m_disable_command = 1;
				}
			}
			else
			{
				sound_click();
			}
			MenuButtonInit(true, true, true, false);
		}

		/// <summary>
		/// Sets the three menu buttons. It remembers the info and strategy flags so that unpausing
		/// can restore them. The return button is changed only when _touch_button is 0.
		/// </summary>
		public void MenuButtonInit(bool info, bool pause, bool strategy, bool bret)
		{
			m_info_visble = info;
			m_strategy_visible = strategy;
			MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.LEFT, info, MenuButton.BUTTON_TYPE.INFO);
			MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.CENTER, pause, MenuButton.BUTTON_TYPE.PAUSE);
			MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.RIGHT, strategy, MenuButton.BUTTON_TYPE.STRATEGY);
			if (GameCore.m_commonWork._touch_button == 0)
			{
				breturn.SetVisible(bret);
			}
		}

		/// <summary>
		/// Runs the menu manager update only while isVisible is set.
		/// </summary>
		public void MenuButtonUpdate()
		{
			if (isVisible)
			{
				MenuManager.Instance.Update();
			}
		}
	}
}
