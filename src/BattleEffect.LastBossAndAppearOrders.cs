/*
 * Builds frame-scripted battle sequences for the final boss: a transformation, a two-unit block,
 * two versions of the defeat sequence that fade out party members' palettes one by one, and six
 * entrance paths for enemies. Every method follows one pattern: create a MoveManager at a start
 * position, store it in a controller slot (_event_ctrl, _enemy_pos_ctrl or _player_pos_ctrl), then
 * add MoveOperate segments, each either a wait or a set_hermite_move path. Each segment carries
 * FrameAction callbacks keyed to a frame number within that segment. The callbacks are closures
 * that read shared fields such as _frame_counter, m_shape, m_monsters and m_party_ch when they
 * fire, not when they are registered. Enemy slots use m_position[10 + slot], party members use
 * m_position[player index].
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleEffect
{
	/// <summary>
	/// Schedules the boss transformation on a single wait segment of LAST_BOSS_APPEAR_TIME frames.
	/// Action frames are cumulative. With F = MON_DETARAME_HIT_FRAME, the two flashes with a sound
	/// land at F and F + 23, the monster swap at F + 45, a sound at F + 135, and the stop-and-play
	/// at F + 135 + ONE_RYUUSIN_ACT_FRAME. Because frame keeps growing, changing one step shifts
	/// every later one.
	/// </summary>
	private void change_byuunei_0(int unit_idx, int change_id, int anim_id)
	{
		MoveManager move_manager = new MoveManager(Vector2.zero);
		// This manager goes into _event_ctrl rather than a position slot. Its Vector2.zero
		// position never moves because the only segment is a wait.
		_event_ctrl = move_manager;

		MoveOperate move_operate = new MoveOperate(Vector2.zero);

		move_operate.set_wait(LAST_BOSS_APPEAR_TIME);

		int frame = MON_DETARAME_HIT_FRAME;
		move_operate.set_frame_act(new FrameAction(frame, delegate () {
			_flash.setup(16, new Color32(255, 255, 255, 196), new Color32(255, 255, 255, 0));
			SoundManager.PlaySE(Sound.getSeName(2, 181));
		}));

		frame += 23;
		move_operate.set_frame_act(new FrameAction(frame, delegate () {
			_flash.setup(16, new Color32(255, 255, 255, 196), new Color32(255, 255, 255, 0));
			SoundManager.PlaySE(Sound.getSeName(2, 181));
		}));

		frame += 22;
		move_operate.set_frame_act(new FrameAction(frame, delegate () {
			// The swap comes 22 frames after the second flash and applies change_id and anim_id to
			// the monster at unit_idx.
			m_monsters[unit_idx].SetChangeMonster(change_id, anim_id);
		}));

		frame += 90;
		move_operate.set_frame_act(new FrameAction(frame, delegate () {
			SoundManager.PlaySE(Sound.getSeName(0, 154));
		}));

		frame += ONE_RYUUSIN_ACT_FRAME;
		move_operate.set_frame_act(new FrameAction(frame, delegate () {
			// StopSE is called before the final PlaySE, so the stop cannot cut off the new sound.
			SoundManager.StopSE();
			SoundManager.PlaySE(Sound.getSeName(0, 234));
		}));

		move_manager.add_move_operate(move_operate);

		// _use_flag is set only after the segment has been added, once the whole timeline exists.
		move_manager._use_flag = true;
	}
	
	/// <summary>
	/// Builds two timelines in one call. julian_block_akki drives _enemy_pos_ctrl[0] and
	/// julian_block_julian drives _player_pos_ctrl[yuri_id]. Each has its own MoveManager, so their
	/// timing relation rests only on the segment lengths chosen in the two methods.
	/// </summary>
	private void julian_block(int yuri_id, int moni_id)
	{
		julian_block_akki(yuri_id, moni_id);

		julian_block_julian(yuri_id, moni_id);
	}
	
	/// <summary>
	/// Timeline for enemy slot 0. It holds for 16 frames while the skill name is shown, then holds
	/// for MON_DETARAME_HIT_FRAME frames. It then dashes in 5 frames to m_position[moni_id] and
	/// returns over 16 frames.
	/// </summary>
	private void julian_block_akki(int yuri_id , int moni_id)
	{
		// Enemy slot 0 lives at m_position[10]. pos3 copies it so the return leg ends where the
		// timeline started.
		Vector2 pos = m_position[10];
		Vector2 pos2 = m_position[moni_id];
		Vector2 pos3 = m_position[10];

		MoveManager move_manager = new MoveManager(pos);
		_enemy_pos_ctrl[0] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos);

		move_operate.set_wait(16);

		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			// Frame 1 fills message window 9 with two entries, the second being the skill name of
			// the command now acting (m_cmd_task[m_act_cnt]). Frame 16, the last of this hold,
			// resets and clears the same window.
			VariableWindowManager.SetMessagePlus(9, 145, 5);
			VariableWindowManager.SetMessagePlus(9, m_cmd_task[m_act_cnt]._skillName, true);
		}));

		move_operate.set_frame_act(new FrameAction(16, delegate()
		{	
			VariableWindowManager.ResetMessagePlus(9);
			VariableWindowManager.MessagePlusClear(9);
		}));

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(MON_DETARAME_HIT_FRAME);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos);
		// Both tangents point right with length JIGEN_BG_MAX_PARAM / 4, over 5 frames. The sound
		// below lands on frame 1 of this segment because move_operate still refers to it after
		// add_move_operate.
		move_operate.set_hermite_move(pos, pos2, Vector2.right * JIGEN_BG_MAX_PARAM / 4, Vector2.right * JIGEN_BG_MAX_PARAM / 4, 5, time_curve_ptn.NORMAL);
		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			SoundManager.PlaySE(Sound.getSeName(0, 114));
		}));

		pos = pos2;

		move_operate = new MoveOperate(pos);
		// Return leg: the start tangent points along Vector2.down and the end tangent along
		// Vector2.up, each 540 * 2 / 2 = 540 long, over 16 frames.
		move_operate.set_hermite_move(pos, pos3, Vector2.down * 540 * 2 / 2, Vector2.up * 540 * 2 / 2, 16, time_curve_ptn.NORMAL);
		move_manager.add_move_operate(move_operate);

		pos = pos3;
	}
	
	/// <summary>
	/// Timeline for party member yuri_id, in six parts. It holds 16 frames and runs 16 frames to
	/// just short of the target. It then holds 21 frames and plays a 32-frame attack whose poses
	/// depend on the invert test. Finally it returns over 16 frames to m_position[yuri_id] and
	/// settles for 16 frames.
	/// </summary>
	private void julian_block_julian(int yuri_id , int moni_id)
	{
		// Set at build time, not from a frame action.
		isVisibleChara = true;

		// The eight run poses are read cyclically through _frame_counter & 7. For example, counter
		// 13 gives 13 & 7 = 5, which picks MON_DETARAME_HIT_FRAME, while counters 6 and 7 give
		// pose 14.
		int[] run_montion_order = new int[]{ MON_DETARAME_HIT_FRAME, MON_DETARAME_HIT_FRAME, 13, 13, MON_DETARAME_HIT_FRAME, MON_DETARAME_HIT_FRAME, 14, 14 };

		int left_moji_width1 = 17;
		// Start point is x = JIGEN_BG_MAX_PARAM * 17 / SCAPEGOAT_WIDTH, y = 540 / 2. Both are
		// computed on Vector2 values, so the divisions are in floats. pos2 stops
		// MUL_MV_AXE_STREAM_OFFSET short of the target along Vector2.left.
		Vector2 pos = Vector2.right * JIGEN_BG_MAX_PARAM * left_moji_width1 / SCAPEGOAT_WIDTH + Vector2.up * 540 / 2;
		Vector2 pos2 = m_position[moni_id] + Vector2.left * MUL_MV_AXE_STREAM_OFFSET;
		Vector2 pos3 = m_position[yuri_id];

		MoveManager move_manager = new MoveManager(pos);
		_player_pos_ctrl[yuri_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos);

		move_operate.set_wait(16);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos);
		move_operate.set_hermite_move(pos, pos2, Vector2.left * JIGEN_BG_MAX_PARAM / 4, Vector2.left * JIGEN_BG_MAX_PARAM / 4, 16, time_curve_ptn.NORMAL);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			// Frame 1 of the run brings the unit into the fight: it clears _is_not_join_flag, adds
			// one to active_party_num and raises the draw priority. This runs on every call, so
			// each julian_block adds one to the count. Priority drops back only on frame 9 of the
			// final settle.
			GameCore.m_battle._unit_players[yuri_id]._is_not_join_flag = false;

			GameCore.m_battle._effect.active_party_num++;
			m_party_ch[yuri_id].SetPriority(PRIORITY_ACT_CHARA);
		}));
		
		// One run-pose action goes on each of frames 1 to 16. idx is not captured, so each pose
		// comes from _frame_counter at the moment its action fires.
		for(int idx = 0; idx < 16; idx++)
		{
			move_operate.set_frame_act(new FrameAction(idx+1, delegate()
			{
				m_shape[yuri_id] = run_montion_order[_frame_counter & 7];
			}));
		}

		// Frame 16 also holds the loop's last run-pose action. This action is registered after it
		// and sets pose 6.
		move_operate.set_frame_act(new FrameAction(16, delegate()
		{
			m_shape[yuri_id] = 6;
		}));

		move_manager.add_move_operate(move_operate);

		pos = pos2;

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(21);

		move_manager.add_move_operate(move_operate);

		// The invert branch is taken only when _skill_equip contains INVERT_HANTEN and the weapon
		// kind list has at least one of the five sword flags. Otherwise the plain branch runs.
		var has_kind = _unit_all[yuri_id]._weapon_manager.get_weapons_item_kind_list();

		bool has_sword = false;
		has_sword = has_sword || has_kind.sword_flag;
		has_sword = has_sword || has_kind.scimitar_flag;
		has_sword = has_sword || has_kind.raipier_flag;
		has_sword = has_sword || has_kind.bastard_flag;
		has_sword = has_sword || has_kind.star_sword_flag;

		bool invert = _unit_all[yuri_id]._skill_equip.find(INVERT_HANTEN);
		invert = invert && has_sword;
		if(!invert)
		{
			// These two sounds attach to the 21-frame hold, since move_operate still refers to
			// that segment. Both use frame JENTORU_MAX_FRAME and are added only in the plain
			// branch.
			move_operate.set_frame_act(new FrameAction(JENTORU_MAX_FRAME, delegate()
			{
				SoundManager.PlaySE(Sound.getSeName(0, AKUU_FRAME));
			}));

			move_operate.set_frame_act(new FrameAction(JENTORU_MAX_FRAME, delegate()
			{
				SoundManager.PlaySE(Sound.getSeName(0, 65));
			}));
		}

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(32);
		move_manager.add_move_operate(move_operate);

		// The invert branch also retargets the current command. At build time _me is emptied and
		// then holds only yuri_id, before the cmd_sso_play_init and cmd_sso_play actions run.
		if(invert)
		{
			move_operate.set_frame_act(new FrameAction(1, delegate()
			{
				m_shape[yuri_id] = MONSTER_ID_MUKUCHA;
			}));

			move_operate.set_frame_act(new FrameAction(2, delegate()
			{
				m_shape[yuri_id] = INVERT_HANTEN;
			}));

			move_operate.set_frame_act(new FrameAction(3, delegate()
			{
				m_shape[yuri_id] = 25;
			}));

			move_operate.set_frame_act(new FrameAction(27, delegate()
			{
				m_shape[yuri_id] = 26;
			}));

			move_operate.set_frame_act(new FrameAction(31, delegate()
			{
				m_shape[yuri_id] = MIGHTYCYCLONE_MOVE_END_FRAME;
			}));

			m_cmd_task[m_act_cnt]._me.Clear();
			m_cmd_task[m_act_cnt]._me.Add(yuri_id);

			move_operate.set_frame_act(new FrameAction(1, delegate()
			{
				cmd_sso_play_init("23_0_me", false);
			}));
			move_operate.set_frame_act(new FrameAction(1, delegate()
			{
				SoundManager.PlaySE(Sound.getSeName(0, 75));
			}));
			const int art_timing = 14;
			// cmd_sso_play is registered once for each of frames 1 to 14 (art_timing). The loop
			// variable is not captured.
			for(int frame = 0; frame < art_timing; ++frame)
			{
				move_operate.set_frame_act(new FrameAction((1 + frame), delegate()
				{
					cmd_sso_play("23_me", false);
				}));
			}
		}
		else
		{
			// Plain branch poses all fall inside the 32-frame hold. The frames written as 15 + n
			// (23, 25, 28 and 31) repeat a pose run 15 frames after the first one.
			move_operate.set_frame_act(new FrameAction(3, delegate()
			{
				m_shape[yuri_id] = 25;
			}));

			move_operate.set_frame_act(new FrameAction(7, delegate()
			{
				m_shape[yuri_id] = 18;
			}));

			move_operate.set_frame_act(new FrameAction(14, delegate()
			{
				m_shape[yuri_id] = 27;
			}));

			move_operate.set_frame_act(new FrameAction(JENTORU_MAX_FRAME, delegate()
			{
				m_shape[yuri_id] = 26;
			}));

			move_operate.set_frame_act(new FrameAction(15+8, delegate()
			{
				m_shape[yuri_id] = 6;
			}));

			move_operate.set_frame_act(new FrameAction(15+10, delegate()
			{
				m_shape[yuri_id] = 25;
			}));

			move_operate.set_frame_act(new FrameAction(15+13, delegate()
			{
				m_shape[yuri_id] = 26;
			}));

			move_operate.set_frame_act(new FrameAction(15+16, delegate()
			{
				m_shape[yuri_id] = MIGHTYCYCLONE_MOVE_END_FRAME;
			}));
		}

		move_operate = new MoveOperate(pos);
		// Return to m_position[yuri_id] over 16 frames, using the same 540-long down and up
		// tangents as the enemy's return leg.
		pos2 = pos3;
		move_operate.set_hermite_move(pos, pos2, Vector2.down * 540 * 2 / 2, Vector2.up * 540 * 2 / 2, 16, time_curve_ptn.NORMAL);
		move_manager.add_move_operate(move_operate);

		pos = pos2;

		move_operate = new MoveOperate(pos);
		move_operate.set_wait(16);
		move_manager.add_move_operate(move_operate);

		// Final 16-frame settle: pose 26, then pose 6 and PRIORITY_BATTLE_CHARA together on frame
		// 9.
		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			m_shape[yuri_id] = 26;
		}));

		move_operate.set_frame_act(new FrameAction(9, delegate()
		{
			m_shape[yuri_id] = 6;
		}));

		move_operate.set_frame_act(new FrameAction(9, delegate()
		{
			m_party_ch[yuri_id].SetPriority(PRIORITY_BATTLE_CHARA);
		}));
	}

	/// <summary>
	/// Defeat sequence for the boss in enemy slot enemy_narabi_id, in five segments. It waits for
	/// monster 0's current animation to finish, then spends 180 frames on the eclipse setup and 180
	/// frames on monster 0's ease-in effect. It then spends INOCHI_KAIFUKU_FRAME_LV1 frames on the
	/// two belbd starts and 154 frames in which party members 0 to 4 fade out one after another.
	/// </summary>
	public void disappear_order_lastboss_dark(int enemy_narabi_id)
	{
		Vector2 pos = m_position[10+enemy_narabi_id];
		MoveManager move_manager = new MoveManager(pos);
		_enemy_pos_ctrl[enemy_narabi_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos);

		// Remaining frames of monster 0's animation, read when this method runs. For example, end
		// frame 120 and current frame 100 give a 21-frame hold. It uses m_monsters[0] whatever
		// enemy_narabi_id is.
		int frame = m_monsters[0].GetEndFrame() - m_monsters[0].GetCurFrame();
		move_operate.set_wait(frame + 1);
		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(180);
		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			// Frame 1 calls FadeStopBGM(5500), plays a sound, switches the background, hides
			// KUROI_MOON and shows AKAI_MOON. It also creates a new totalEclipseEffect, replacing
			// whatever that field held. The effect plays once from frame 84 at (480, 270).
			SoundManager.FadeStopBGM(5500);
			SoundManager.PlaySE(Sound.getSeName(0, 33));
			GameCore.m_battle.change_last_bg_to_eclipse();
			GameCore.m_battle.bgMap.SetObjDisp(KUROI_MOON, false);
			GameCore.m_battle.bgMap.SetObjDisp(AKAI_MOON, true);
			totalEclipseEffect = new SSObject();
			totalEclipseEffect.Load("effect/t_eclipse_04.ssb", true);
			totalEclipseEffect.SetPos(480, 270);
			totalEclipseEffect.SetPriority(2651);
			totalEclipseEffect.SetLoop(false);
			totalEclipseEffect.SetCurFrame(84);
		}));

		move_operate.set_frame_act(new FrameAction(2, delegate()
		{
			// One frame after the eclipse setup, btlEffBgFader fades out over
			// ONE_RYUUSIN_ACT_FRAME.
			GameCore.m_battle._effect.btlEffBgFader.SetFadeOut(ONE_RYUUSIN_ACT_FRAME);
		}));

		move_operate = new MoveOperate(pos);
		move_operate.set_wait(180);
		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			m_monsters[0].PlayBattleEffEaseIn(4, false);
		}));

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(INOCHI_KAIFUKU_FRAME_LV1);
		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			// belbd starts index 0 on frame 1 and index 1 on frame ABISS_WIND_BEND_START, both
			// with 36.
			belbd.SetStart(0, 36);
		}));

		move_operate.set_frame_act(new FrameAction(ABISS_WIND_BEND_START, delegate()
		{
			belbd.SetStart(1, 36);
		}));

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(154);
		move_manager.add_move_operate(move_operate);

		// Five fade blocks run back to back, each dissapper_frame frames long. Block k (0 to 4)
		// covers frames 1 + k * dissapper_frame through (k + 1) * dissapper_frame and fades party
		// member k. The reset frames 31, 61, 91 and 121 are literals. They match the block starts
		// only while ONE_RYUUSIN_ACT_FRAME is 30, so change them together.
		int dissapper_frame = ONE_RYUUSIN_ACT_FRAME;
		// 1回目
		_frame_counter = 0;
		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			_frame_counter = 0;
		}));
		for(int i = 0; i < dissapper_frame; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				// _frame_counter is a field read when the action fires, so it supplies the fade
				// progress for the member being faded.
				DissappearLastBossPlayer(0, _frame_counter);
			}));
		}

		move_operate.set_frame_act(new FrameAction(31, delegate()
		{
			_frame_counter = 0;
		}));
		// 2回目
		for(int i = dissapper_frame; i < dissapper_frame * 2; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(1, _frame_counter);
			}));
		}

		move_operate.set_frame_act(new FrameAction(61, delegate()
		{
			_frame_counter = 0;
		}));
		// 3回目
		for(int i = dissapper_frame * 2; i < dissapper_frame * 3; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(2, _frame_counter);
			}));
		}

		move_operate.set_frame_act(new FrameAction(91, delegate()
		{
			_frame_counter = 0;
		}));
		// 4回目
		for(int i = dissapper_frame * 3; i < dissapper_frame * 4; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(3, _frame_counter);
			}));
		}

		move_operate.set_frame_act(new FrameAction(121, delegate()
		{
			_frame_counter = 0;
		}));
		// 5回目
		for(int i = dissapper_frame * 4; i < dissapper_frame * 5; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(4, _frame_counter);
			}));
		}
	}

	/// <summary>
	/// Fades one party member's palette and shadow toward transparent. It returns at once when idx
	/// is not below m_party_ch.Count, so with fewer than five members the later blocks do nothing.
	/// The target palette keeps each color of GetCopyPalette(idx) with alpha 0. Entry 0 is never
	/// written.
	/// </summary>
	private void DissappearLastBossPlayer(int idx, int frame)
	{
		List<Character> ch_list = m_party_ch;
		if(ch_list.Count - 1 < idx)
		{
			return;
		}
		Color32[] dest_pal = GetCopyPalette(idx);
		Color32[] src_pal = new Color32[16];
		float current_shadow_alpha = m_shadow_tex_color[idx].a;
		for(int i = 0; i < src_pal.Length; ++i)
		{
			if(i == 0)
			{
				continue;
			}
			src_pal[i] = new Color32(dest_pal[i].r, dest_pal[i].g, dest_pal[i].b, 0);
		}
		// 0.03448276 is about 1 / 29. Frame 15 gives t ≈ 0.517 and frame 29 gives t ≈ 1.0.
		// Mathf.Lerp and Color32.Lerp clamp t to 0..1, so later frames stay at the end value.
		float lerp_t = 0.03448276f * frame;
		if ( m_is_shadow_draw_flag[idx] ){
			// This lerps from the shadow's current alpha, which the previous call already lowered,
			// so it falls faster than linearly. Starting at 1.0, frame 1 gives 0.966 and frame 2
			// gives 0.966 * (1 - 0.069) ≈ 0.899. It only runs when m_is_shadow_draw_flag[idx] is
			// set.
			float shadow_alpha = Mathf.Lerp(current_shadow_alpha, 0, lerp_t);
			m_shadow_tex_color[idx].a = shadow_alpha;
		}
		ch_list[idx].m_img.SetPalette(GetDisappearPalette(dest_pal, src_pal, lerp_t));
	}

	/// <summary>
	/// Returns a new 16-entry palette with each entry blended from `from` to `to` by t. Entry 0 is
	/// skipped and keeps the array's default value. Both inputs need at least 16 entries.
	/// </summary>
	private Color32[] GetDisappearPalette(Color32[] from, Color32[] to, float t)
	{
		Color32[] buf = new Color32[16];
		for(int i = 0; i < buf.Length; ++i)
		{
			if(i == 0)
			{
				continue;
			}
			buf[i] = Color32.Lerp(from[i], to[i], t);
		}

		return buf;
	}

	/// <summary>
	/// Same defeat sequence as disappear_order_lastboss_dark, preceded by a 90-frame segment. That
	/// segment fades the screen out on frame 1, switches to the eclipse background on frame 16 and
	/// fades back in on frame 27. Because the switch happens here, the later frame-1 block leaves
	/// out change_last_bg_to_eclipse and the btlEffBgFader fade.
	/// </summary>
	public void disappear_order_lastboss_normal(int enemy_narabi_id)
	{
		Vector2 pos = m_position[10+enemy_narabi_id];
		MoveManager move_manager = new MoveManager(pos);
		_enemy_pos_ctrl[enemy_narabi_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos);
		move_operate.set_wait(90);
		move_operate.set_frame_act(new FrameAction(1, delegate(){ m_btl_fader.FadeOut(0xff, INVERT_HANTEN, 0); }));
		move_operate.set_frame_act(new FrameAction(16, delegate(){ GameCore.m_battle.change_last_bg_to_eclipse(); }));
		// KUROI_MOON is shown here and swapped back for AKAI_MOON on frame 1 of the eclipse
		// segment.
		move_operate.set_frame_act(new FrameAction(JENTORU_MAX_FRAME, delegate(){
			GameCore.m_battle.bgMap.SetObjDisp(KUROI_MOON, true);
			GameCore.m_battle.bgMap.SetObjDisp(AKAI_MOON, false);
			GameCore.m_battle._effect.btlEffBgFader.SetFadeOut(10);
		}));
		move_operate.set_frame_act(new FrameAction(27, delegate(){ m_btl_fader.FadeIn(0xff, INVERT_HANTEN, 0); }));
		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos);

		// Computed when this method runs, before the 90-frame segment plays, so those 90 frames
		// are not subtracted from the remaining animation length.
		int frame = m_monsters[0].GetEndFrame() - m_monsters[0].GetCurFrame();
		move_operate.set_wait(frame + 1);
		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(180);
		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			SoundManager.FadeStopBGM(5500);
			SoundManager.PlaySE(Sound.getSeName(0, 33));
			GameCore.m_battle.bgMap.SetObjDisp(KUROI_MOON, false);
			GameCore.m_battle.bgMap.SetObjDisp(AKAI_MOON, true);
			totalEclipseEffect = new SSObject();
			totalEclipseEffect.Load("effect/t_eclipse_04.ssb", true);
			totalEclipseEffect.SetPos(480, 270);
			totalEclipseEffect.SetPriority(2651);
			totalEclipseEffect.SetLoop(false);
			totalEclipseEffect.SetCurFrame(84);
		}));

		move_operate = new MoveOperate(pos);
		move_operate.set_wait(180);
		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			m_monsters[0].PlayBattleEffEaseIn(4, false);
		}));

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(INOCHI_KAIFUKU_FRAME_LV1);
		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			belbd.SetStart(0, 36);
		}));

		move_operate.set_frame_act(new FrameAction(ABISS_WIND_BEND_START, delegate()
		{
			belbd.SetStart(1, 36);
		}));

		move_operate = new MoveOperate(pos);

		move_operate.set_wait(154);
		move_manager.add_move_operate(move_operate);

		int dissapper_frame = ONE_RYUUSIN_ACT_FRAME;
		// 1回目
		_frame_counter = 0;
		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			_frame_counter = 0;
		}));
		for(int i = 0; i < dissapper_frame; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(0, _frame_counter);
			}));
		}

		move_operate.set_frame_act(new FrameAction(31, delegate()
		{
			_frame_counter = 0;
		}));
		// 2回目
		for(int i = dissapper_frame; i < dissapper_frame * 2; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(1, _frame_counter);
			}));
		}

		move_operate.set_frame_act(new FrameAction(61, delegate()
		{
			_frame_counter = 0;
		}));
		// 3回目
		for(int i = dissapper_frame * 2; i < dissapper_frame * 3; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(2, _frame_counter);
			}));
		}

		move_operate.set_frame_act(new FrameAction(91, delegate()
		{
			_frame_counter = 0;
		}));
		// 4回目
		for(int i = dissapper_frame * 3; i < dissapper_frame * 4; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(3, _frame_counter);
			}));
		}

		move_operate.set_frame_act(new FrameAction(121, delegate()
		{
			_frame_counter = 0;
		}));
		// 5回目
		for(int i = dissapper_frame * 4; i < dissapper_frame * 5; ++i)
		{
			move_operate.set_frame_act(new FrameAction(1 + i, delegate()
			{
				DissappearLastBossPlayer(4, _frame_counter);
			}));
		}
	}
	/// <summary>
	/// Entrance that starts JIGEN_BG_MAX_PARAM / 2 left of home (m_position[10 + slot]) and slides
	/// right into place over 16 frames.
	/// </summary>
	private void appear_order_0(int enemy_narabi_id)
	{
		Vector2 pos = m_position[10+enemy_narabi_id];
		Vector2 pos2 = pos + Vector2.left * JIGEN_BG_MAX_PARAM / 2;
		
		MoveManager move_manager = new MoveManager(pos2);

		// Any existing controller for the slot is finalized and dropped before the new one is
		// stored. Every appear_order method does this.
		if(_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}

		_enemy_pos_ctrl[enemy_narabi_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos2);

		// The start is staggered by slot as 10 + 2 * slot, so slot 0 waits 10 frames and slot 3
		// waits 16.
		move_operate.set_wait(10 + enemy_narabi_id * 2);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos2);

		move_operate.set_hermite_move(pos2, pos, Vector2.right * JIGEN_BG_MAX_PARAM / 2, Vector2.right * JIGEN_BG_MAX_PARAM / 2, 16, time_curve_ptn.NORMAL);
		
		move_manager.add_move_operate(move_operate);
		
		pos2 = pos;
	}
	
	/// <summary>
	/// Rises into place from 540 along Vector2.down over 16 frames. Four more segments follow whose
	/// start and end are both home, with only the down/up tangents shrinking: 90, 30, 13.5 and
	/// 8.4375 long over 5, 3, 3 and 2 frames.
	/// </summary>
	private void appear_order_1(int enemy_narabi_id)
	{
		Vector2 pos = m_position[10+enemy_narabi_id];
		Vector2 pos2 = pos + Vector2.down * 540;
		
		MoveManager move_manager = new MoveManager(pos2);

		if(_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}

		_enemy_pos_ctrl[enemy_narabi_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos2);

		move_operate.set_wait(10 + enemy_narabi_id * 2);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos2);

		move_operate.set_hermite_move(pos2, pos, Vector2.up * 540, Vector2.up * 540, 16, time_curve_ptn.NORMAL);
		
		move_manager.add_move_operate(move_operate);
		
		pos2 = pos;

		move_operate = new MoveOperate(pos2);

		pos = pos2;
		move_operate.set_hermite_move(pos2, pos, Vector2.down * 540 / 6, Vector2.up * 540 / 6, 5, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = pos;

		move_operate = new MoveOperate(pos2);

		pos = pos2;
		move_operate.set_hermite_move(pos2, pos, Vector2.down * 540 / 18, Vector2.up * 540 / 18, 3, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = pos;

		move_operate = new MoveOperate(pos2);

		pos = pos2;
		move_operate.set_hermite_move(pos2, pos, Vector2.down * 540 / 40, Vector2.up * 540 / 40, 3, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = pos;

		move_operate = new MoveOperate(pos2);

		pos = pos2;
		move_operate.set_hermite_move(pos2, pos, Vector2.down * 540 / 64, Vector2.up * 540 / 64, 2, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = pos;
	}

	/// <summary>
	/// Drops in from 540 * 1.25 = 675 along Vector2.up over LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME
	/// frames, with both tangents 540 along Vector2.down. The stagger here starts at 16 instead of
	/// 10.
	/// </summary>
	private void appear_order_2(int enemy_narabi_id)
	{
		Vector2 pos = m_position[10+enemy_narabi_id];
		Vector2 pos2 = pos + Vector2.up * 540 * 1.25f;
		
		MoveManager move_manager = new MoveManager(pos2);

		if(_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}

		_enemy_pos_ctrl[enemy_narabi_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos2);

		move_operate.set_wait(16 + enemy_narabi_id * 2);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos2);

		move_operate.set_hermite_move(pos2, pos, Vector2.down * 540, Vector2.down * 540, LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME, time_curve_ptn.NORMAL);
		
		move_manager.add_move_operate(move_operate);
		
		pos2 = pos;
	}
	
	/// <summary>
	/// Hops in from the left in three 5-frame legs, each with 90-long down/up tangents. With W =
	/// JIGEN_BG_MAX_PARAM, the left offset goes W / 2, then W / 4, then 3W / 32, then 0. Two
	/// in-place segments of 3 frames, with tangents 30 and 13.5, finish the entrance.
	/// </summary>
	private void appear_order_3(int enemy_narabi_id)
	{
		Vector2 pos = m_position[10+enemy_narabi_id];

		Vector2 pos2 = pos + Vector2.left * JIGEN_BG_MAX_PARAM / 2;
		
		MoveManager move_manager = new MoveManager(pos2);

		if(_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}

		_enemy_pos_ctrl[enemy_narabi_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos2);

		move_operate.set_wait(10 + enemy_narabi_id * 2);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos2);

		Vector2 buf_pos = pos + Vector2.left * JIGEN_BG_MAX_PARAM / 2 / 2;
		move_operate.set_hermite_move(pos2, buf_pos, Vector2.down * 540 / 6, Vector2.up * 540 / 6, 5, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = buf_pos;

		move_operate = new MoveOperate(pos2);

		buf_pos = pos + Vector2.left * JIGEN_BG_MAX_PARAM / 2 * 3 / 16;
		move_operate.set_hermite_move(pos2, buf_pos, Vector2.down * 540 / 6, Vector2.up * 540 / 6, 5, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = buf_pos;

		move_operate = new MoveOperate(pos2);

		buf_pos = pos;
		move_operate.set_hermite_move(pos2, buf_pos, Vector2.down * 540 / 6, Vector2.up * 540 / 6, 5, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = buf_pos;

		move_operate = new MoveOperate(pos2);

		buf_pos = pos2;
		move_operate.set_hermite_move(pos2, buf_pos, Vector2.down * 540 / 18, Vector2.up * 540 / 18, 3, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = buf_pos;

		move_operate = new MoveOperate(pos2);

		buf_pos = pos2;
		move_operate.set_hermite_move(pos2, buf_pos, Vector2.down * 540 / 40, Vector2.up * 540 / 40, 3, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		pos2 = buf_pos;
	}
	
	/// <summary>
	/// Starts 180 along Vector2.down and JIGEN_BG_MAX_PARAM / 2 left of home and curves in over 24
	/// frames on the SLOW_FAST curve. The start tangent is 180 up and the end tangent is (right +
	/// down / 4) * JIGEN_BG_MAX_PARAM / 2.
	/// </summary>
	private void appear_order_4(int enemy_narabi_id)
	{
		Vector2 pos = m_position[10+enemy_narabi_id];

		Vector2 pos2 = pos + Vector2.down * 540 / 3 + Vector2.left * JIGEN_BG_MAX_PARAM / 2;
		
		MoveManager move_manager = new MoveManager(pos2);

		if(_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}

		_enemy_pos_ctrl[enemy_narabi_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos2);

		move_operate.set_wait(10 + enemy_narabi_id * 2);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos2);

		move_operate.set_hermite_move(pos2, pos, Vector2.up * 540 / 3, (Vector2.right + Vector2.down / 4) * JIGEN_BG_MAX_PARAM / 2, 24, time_curve_ptn.SLOW_FAST);

		move_manager.add_move_operate(move_operate);

		pos2 = pos;
	}
	
	/// <summary>
	/// Makes three passes on fixed coordinates before settling: to (720, 810), then from (720,
	/// -180) to (-240, 810), then from (320, 900) to (640, -180). It ends with a 5-frame FAST_SLOW
	/// approach from JIGEN_BG_MAX_PARAM / 3 left of home. Only the first pass starts from the
	/// slot's own offset.
	/// </summary>
	private void appear_order_5(int enemy_narabi_id)
	{
		Vector2 pos = m_position[10+enemy_narabi_id];

		Vector2 pos2 = pos + Vector2.left * JIGEN_BG_MAX_PARAM / 2 + Vector2.down * 540 * 2 / 3;
		
		MoveManager move_manager = new MoveManager(pos2);

		if(_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}

		_enemy_pos_ctrl[enemy_narabi_id] = move_manager;

		MoveOperate move_operate = new MoveOperate(pos2);

		// The stagger here is ONE_RYUUSIN_ACT_FRAME + 2 * slot rather than 10 + 2 * slot.
		move_operate.set_wait(ONE_RYUUSIN_ACT_FRAME + enemy_narabi_id * 2);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos2);

		Vector2 buf_pos = new Vector2(720, 810);
		// Tangents are buf_pos.normalized, so they have length 1, far shorter than the tangents in
		// the other entrances.
		move_operate.set_hermite_move(pos2, buf_pos, buf_pos.normalized, buf_pos.normalized, 24, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			SoundManager.PlaySE(Sound.getSeName(0, 79));
		}));

		pos2 = buf_pos;

		// The next hold starts at (720, -180), not at (720, 810) where the pass ended, so the
		// position changes between segments without a move.
		pos2.y = -180;

		move_operate = new MoveOperate(pos2);

		move_operate.set_wait(4);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos2);

		buf_pos = new Vector2(-240, 810);
		move_operate.set_hermite_move(pos2, buf_pos, buf_pos.normalized, buf_pos.normalized, 24, time_curve_ptn.NORMAL);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			// Mirrors m_monsters[0] for the leftward pass, and the third pass restores the
			// positive scale on its frame 1. Both act on monster 0, not on the slot given.
			m_monsters[0].SetScale(-Monster.SCALE_X, Monster.SCALE_Y);
		}));

		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			SoundManager.PlaySE(Sound.getSeName(0, 79));
		}));
		
		pos2 = new Vector2(320, 900);

		move_operate = new MoveOperate(pos2);

		move_operate.set_wait(4);

		move_manager.add_move_operate(move_operate);

		move_operate = new MoveOperate(pos2);

		buf_pos = new Vector2(640, -180);
		move_operate.set_hermite_move(pos2, buf_pos, buf_pos.normalized, buf_pos.normalized, 20, time_curve_ptn.NORMAL);

		move_manager.add_move_operate(move_operate);

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			SoundManager.PlaySE(Sound.getSeName(0, 79));
		}));

		move_operate.set_frame_act(new FrameAction(1, delegate()
		{
			m_monsters[0].SetScale(Monster.SCALE_X, Monster.SCALE_Y);
		}));

		// Adds a second sound to the same pass at frame MIGHTYCYCLONE_MOVE_END_FRAME, alongside
		// the one on frame 1.
		move_operate.set_frame_act(new FrameAction(MIGHTYCYCLONE_MOVE_END_FRAME, delegate()
		{
			SoundManager.PlaySE(Sound.getSeName(0, 79));
		}));
		
		pos2 = pos + Vector2.left * JIGEN_BG_MAX_PARAM / 3;

		move_operate = new MoveOperate(pos2);

		move_operate.set_hermite_move(pos2, pos, Vector2.right * JIGEN_BG_MAX_PARAM / 2, Vector2.right * JIGEN_BG_MAX_PARAM / 2, 5, time_curve_ptn.FAST_SLOW);

		move_manager.add_move_operate(move_operate);

		pos2 = pos;
	}
}
