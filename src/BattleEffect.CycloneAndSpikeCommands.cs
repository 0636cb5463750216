/*
 * Runs frame-by-frame battle animation sequences, each split into an init method and a calc
 * method. The init method resets that sequence's counter fields and queues its "...calc" command,
 * passing the argument along. Each later call to the calc method advances the counter by one and
 * queues commands through AddCommand (or through m_cmds and m_cmds_arg directly) when the counter
 * reaches set frames. A calc method returns true once its sequence is finished, and most of them
 * reset their counters at that point. The sequences read the current action from
 * m_cmd_task[m_act_cnt], and the position helpers at the end read and write m_position and
 * partypos, applying null-relative offsets.
 */
using System;
using UnityEngine;

public partial class BattleEffect {

	/// <summary>
	/// The argument has the form "&lt;name&gt;_&lt;max&gt;[_&lt;ind&gt;]". A "tgtse" is queued
	/// whenever alltgtse_count[ind] reaches max times the current target count. For example, with
	/// max=2 it fires at counts 0, 2, 4, 6 and 8 for targets 0 through 4, then finishes on the
	/// ninth call. With max=0 it emits only target 0 and finishes on the first call.
	/// </summary>
	private bool cmd_mons_alltgtse(string arg) {
		string[] args = arg.Split(new char[]{'_'});
		int max = int.Parse(args[1]);
		int ind = (args.Length < 3 ? 0 : int.Parse(args[2]));
		if(alltgtse_count[ind] == max*alltgtse_target_count[ind]) {
			// m_cmds and m_cmds_arg are parallel lists, so every name added here must be paired
			// with exactly one argument on the next Add.
			m_cmds.Add("tgtse");
			string cmd = args[0];
			cmd += "_";
			cmd += alltgtse_target_count[ind].ToString();
			cmd += "_you";
			m_cmds_arg.Add(cmd);
			alltgtse_target_count[ind]++;
		}

		// Both counters are cleared on completion so the next use of this slot starts from target
		// 0.
		if(max*4 <= alltgtse_count[ind]) {
			alltgtse_count[ind] = 0;
			alltgtse_target_count[ind] = 0;
			return true;
		}
		alltgtse_count[ind]++;
		return false;
	}

	private bool cmd_mightycyclone_init(string arg) {
		mightycyclone_frame_count = 0;
		m_cmds.Add("mightycyclonecalc");
		m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// The first field of the argument is a vertical offset x that shifts the y coordinates used
	/// below. The sequence ends at once with "end" when there is no task or the task has no target,
	/// and only _you[0] is animated.
	/// </summary>
	private bool cmd_mightycyclone(string arg) {
		BattleAction mcycAction = GetTask();
		if(mcycAction == null) {
			AddCommand("end", string.Empty);
			return true;
		}
		if(mcycAction._you == null || mcycAction._you.Count < 1) {
			AddCommand("end", string.Empty);
			return true;
		}
		int target = mcycAction._you[0];
		bool isMiss = (IsMiss(target) || IsKoukanasi(target));
		// There are eight points indexed by eff_cnt (0..7). The y values gain x in the loop below.
		int[][] pos = new int[][]{//ソレイユ座標
			new int[]{-15, 25 + 20},//0f
			new int[]{-17, 25 + 22},
			new int[]{-9 , 25 + 26},
			new int[]{0  , 25 + 27},
			new int[]{9  , 25 + 26},
			new int[]{17 , 25 + 24},
			new int[]{15 , 25 + 34},//6f
			new int[]{-5,  25 + 28}
		};
		string[] ss = arg.Split(new char[]{'_'});
		int x = 0;
		// If parsing fails, TryParse leaves x at 0, so the offset is simply ignored.
		int.TryParse(ss[0], out x);
		int eff_start_pos_x = 0;
		// This point is used instead of pos on the last frame of the inochi window.
		int eff_start_pos_y = 25 + x;
		
		int[][] waypoint = new int[][]{//プリンセス座標
			new int[]{-51, 38},
			new int[]{0,  52},
			new int[]{51, 38},
			new int[]{77, 0},
			new int[]{51,-38},
			new int[]{0, -52},
			new int[]{-51,-38},
			new int[]{-77, 0},
		};

		// Frame 22 is hard-coded again in the checks below, so changing wait alone does not move
		// them.
		int wait = 22;
		int inochi_end = wait + INOCHI_KAIFUKU_FRAME_LV1;
		int mightycyclone_x = 10;
		int rebornins_target_pos_y = RYUUSIN_ACT_FRAME - 5 + x;
		// The tables are rebuilt on every call, so adding x here never accumulates across frames.
		for(int i = 0; i < pos.Length; i++) {
			pos[i][1] += x;
		}

		// The counter is advanced first, so the first call handles frame 1.
		mightycyclone_frame_count++;
		if(mightycyclone_frame_count == 1) {
			AddCommand("pcpriorityup", string.Empty);
			AddCommand("panse", "79_me");
		}

		if(mightycyclone_frame_count == 4) {
			// The displacement is 20 when the end frame falls at or before inochi_end, and 16
			// otherwise.
			int chara_you_dispos = (MIGHTYCYCLONE_END_FRAME <= inochi_end) ? 20 : 16;
			AddCommand("mv", "you_" + chara_you_dispos.ToString() + "_" + mightycyclone_x.ToString() + "_" + rebornins_target_pos_y.ToString() + "_0");
		}

		//イノチで治ったような治らないような
		if(mightycyclone_frame_count == 20 && isMiss) {
			// On a miss the counter jumps to inochi_end. The remaining checks in this same call
			// already see the new value, so the frame-inochi_end "mv" is queued now, and the
			// skipped frames are never visited.
			mightycyclone_frame_count = inochi_end;
		}

		if(mightycyclone_frame_count == 22) {
			AddCommand("youpriorityup", string.Empty);
			AddCommand("shield", string.Empty);
			AddCommand("karaburi", string.Empty);
			AddCommand("miss_chrtgt", "18");
		}

		// Blends over eff_frame/3. At eff_frame 1 the weights are 2/3 and 1/3, so my_pos.x =
		// 2/3*10 + 1/3*(-15) ≈ 1.67. The target moves from the origin toward waypoint[0] with the
		// same weights.
		if(MIGHTYCYCLONE_MOVE_END_FRAME < mightycyclone_frame_count && mightycyclone_frame_count < 22) {
			UnityEngine.Vector2 my_point = new UnityEngine.Vector2(mightycyclone_x, rebornins_target_pos_y);
			UnityEngine.Vector2 you_point = new UnityEngine.Vector2(0, 0);
			UnityEngine.Vector2 my_way_point = new UnityEngine.Vector2(pos[0][0], pos[0][1]);
			UnityEngine.Vector2 you_way_point = new UnityEngine.Vector2(waypoint[0][0], waypoint[0][1]);
			
			int eff_frame = mightycyclone_frame_count - MIGHTYCYCLONE_MOVE_END_FRAME;
			int eff_frame_max = 3;
			float way_point_rat = (float)(eff_frame_max - eff_frame) / eff_frame_max;
			float my_final_point_rat = (float)eff_frame / eff_frame_max;
			UnityEngine.Vector2 my_pos = way_point_rat * my_point + my_final_point_rat * my_way_point;
			UnityEngine.Vector2 you_pos = way_point_rat * you_point + my_final_point_rat * you_way_point;
			string arg_me = "you_0_" + my_pos.x.ToString() + "_" + my_pos.y.ToString() + "_0";
			AddCommand("mv", arg_me);
			string arg_you = "you_0_" + you_pos.x.ToString() + "_" + you_pos.y.ToString() + "_0";
			AddCommand("miss_tgtmv", arg_you);
		}
		
		if(mightycyclone_frame_count == RYUUSIN_ACT_FRAME) {
			AddCommand("youpriorityreset", string.Empty);
			AddCommand("pcpriorityreset", string.Empty);
		}

		// The method returns here, so nothing later in the method is queued on the end frame.
		if(mightycyclone_frame_count == MIGHTYCYCLONE_END_FRAME) {
			AddCommand("end", string.Empty);
			return true;
		}

		// Fires on frames 24, 31, 38, 45 and 52, five times in all.
		bool isMightycyclone = 24 <= mightycyclone_frame_count && mightycyclone_frame_count <= 24+28;
		if(isMightycyclone && (mightycyclone_frame_count-24) % 7 == 0) {
			AddCommand("missandshieldonly_panse", "111_you");
		}

		// The window is [22, inochi_end). eff_cnt cycles 0..7 every eight frames, walking the
		// actor round pos while the target walks round waypoint.
		bool isInoti = wait <= mightycyclone_frame_count && mightycyclone_frame_count < inochi_end;
		if(isInoti) {
			int eff_cnt = (mightycyclone_frame_count - wait)%8;
			string mv_arg = string.Empty;
			// The final frame of the window snaps the actor to (0, 25+x) instead of a table point.
			if(mightycyclone_frame_count == inochi_end - 1) {
				mv_arg += "you_0_" + eff_start_pos_x.ToString() + "_" + eff_start_pos_y.ToString() + "_0";
			}
			else {
				mv_arg += "you_0_" + pos[eff_cnt][0].ToString() + "_" + pos[eff_cnt][1].ToString() + "_0";
			}
			AddCommand("mv", mv_arg);

			if(mightycyclone_frame_count <= MIGHTYCYCLONE_THROW_FRAME) {//リュウシンちゃんが飛び出すまで
				string arg_miss = "you_0_" + waypoint[eff_cnt][0].ToString() + "_" + waypoint[eff_cnt][1].ToString() + "_0";
				AddCommand("miss_tgtmv", arg_miss);
				// Only eff_cnt 0 and 4 change the displacement, to 18 and 40 respectively.
				if(eff_cnt % 4 == 0) {
					int dispos = (eff_cnt==0) ? 18 : 40;
					AddCommand("miss_chrtgt", dispos.ToString());
				}
			}
		}

		int derivate = 16;
		if(mightycyclone_frame_count == INOCHI_KAIFUKU_FRAME_LV3) {
			string tgtmv_arg = "you_" + derivate.ToString() + "_0_0_300.0";
			AddCommand("tgtmv", tgtmv_arg);
		}
		// Fires at THROW_FRAME+14, and only when the target was hit.
		if(mightycyclone_frame_count == MIGHTYCYCLONE_THROW_FRAME + derivate - 2 && !isMiss) {
			AddCommand("missandshieldonly_panse", "94_you");
		}

		// The window covers THROW_FRAME+17 through THROW_FRAME+24, exactly eight frames, so index
		// runs 0..7. The y offset alternates as -4, 0, -3, 0, -2, 0, -1, 0.
		int mightycyclone_waved_start = MIGHTYCYCLONE_THROW_FRAME + derivate + 1;
		int mightycyclone_waved_end = mightycyclone_waved_start + 7;
		if(mightycyclone_waved_start <= mightycyclone_frame_count && mightycyclone_frame_count <= mightycyclone_waved_end) {
			int[] wave = new int[]{-4,0,-3,0,-2,0,-1,0};
			int index = Mathf.Clamp(mightycyclone_frame_count - mightycyclone_waved_start, 0, wave.Length-1);
			string wave_arg = "you_0_0_" + wave[index] + "_0";
			AddCommand("miss_tgtmv", wave_arg);
		}
		
		if(mightycyclone_frame_count == inochi_end) {
			AddCommand("mv", "me_16_0_0_0");
		}

		// Returning false keeps the sequence running until the end frame or an early exit.
		return false;
	}
	
	/// <summary>
	/// Scans the current action for the first and last target whose _miss entry is false. For
	/// example, _miss {true,false,true,false} gives first=1 and last=3. Both stay -1 when every
	/// target misses, and that disables the dpal flashes.
	/// </summary>
	private bool cmd_mondetarameall_init(string arg) {
		mondetarameall_frame_count = 0;
		mondetarameall_target_index = 0;
		mondetarame_first_hit_index = -1;
		mondetarame_last_hit_index = -1;
		BattleAction action = m_cmd_task[m_act_cnt];
		for(int i = 0; i < action._you.Count; i++) {
			if(!action._miss[i]) {
				if(mondetarame_first_hit_index == -1) {
					mondetarame_first_hit_index = i;
				}
				mondetarame_last_hit_index = i;
			}
		}
		AddCommand("mondetarameallcalc", arg);
		return true;
	}

	/// <summary>
	/// Targets are launched on frames 1, 7, 13, 19 and 25, at most five. The index advances even
	/// when no target exists at that slot.
	/// </summary>
	private bool cmd_mondetarameall(string arg) {
		mondetarameall_frame_count ++;
		
		bool isMonDetaRameEnd = (5 <= mondetarameall_target_index);
		if((mondetarameall_frame_count - 1) % 6 == 0 && !isMonDetaRameEnd) {
			BattleAction action = m_cmd_task[m_act_cnt];
			int target = -1;
			if(action._you != null && action._you.Count != 0 && 0 <= mondetarameall_target_index && mondetarameall_target_index < action._you.Count) {
				target = action._you[mondetarameall_target_index];
			}
			if(0 <= target) {
				// The argument is "<target>_4_<MON_DETARAME_HIT_FRAME>".
				string mondetarame_arg = target.ToString() + "_4_" + MON_DETARAME_HIT_FRAME.ToString();
				AddCommand("mondetarame", mondetarame_arg);
			}
			mondetarameall_target_index++;
		}

		if(mondetarame_first_hit_index != -1) {
			// Target i is launched on frame 1+6i, so the flash window runs from the first hit
			// target's timing to 10 frames after the last one's. It flashes every second frame
			// from the start.
			int dpal_start_frame = mondetarame_first_hit_index * 6 + MON_DETARAME_HIT_FRAME;
			int dpal_end_frame = mondetarame_last_hit_index * 6 + MON_DETARAME_HIT_FRAME + 10;
			
			bool is_dpal_dispos = dpal_start_frame <= mondetarameall_frame_count && mondetarameall_frame_count <= dpal_end_frame;
			if(is_dpal_dispos && (mondetarameall_frame_count - dpal_start_frame) % 2 == 0) {
				AddCommand("dpal", "13_2");
			}
		}
		
		// The sequence always ends at frame 49, whatever the number of targets, and clears all
		// four fields.
		if(mondetarameall_frame_count == 49) {
			mondetarameall_frame_count = 0;
			mondetarameall_target_index = 0;
			mondetarame_first_hit_index = -1;
			mondetarame_last_hit_index = -1;
			AddCommand("end", string.Empty);
			return true;
		}
		return false;
	}

	/// <summary>
	/// ary is the first field. Each call advances moncolor_count, and the call after the count
	/// passes ary stops the colour. For example, ary=3 gives three false calls, then stopmoncolor
	/// on the fourth.
	/// </summary>
	private bool cmd_moncolorcalc(string arg) {
		string[] ss = arg.Split(new char[]{'_'});
		int ary = int.Parse(ss[0]);
		moncolor_count++;
		if(ary < moncolor_count) {
			AddCommand("stopmoncolor", string.Empty);
			moncolor_count = 0;
			return true;
		}
		return false;
	}
	
	private bool cmd_earthrisercounter_init() {
		earthrisercounter_frame_count = 0;
		earthriser_is_stone_effect_started = false;
		AddCommand("earthrisercountercalc", string.Empty);
		return true;
	}
	
	/// <summary>
	/// Frame 1 queues the moneffmv command. Each EarthRiserParams entry spawns its stone in
	/// multi_sso[20+i] on its own frame. The sequence ends once at least one stone has started and
	/// no stone slot is still alive.
	/// </summary>
	private bool cmd_earthrisercounter() {
		earthrisercounter_frame_count ++;
		if(earthrisercounter_frame_count == 1) {
			string arg = "15_" + EARTHRISER_EFFECT_INDEX.ToString() + "_150_150_0_" + EARTHRISER_EFFECT_INDEX.ToString() + "_ce";
			AddCommand("moneffmv", arg);
		}
		bool is_earth_riser_mc_exists = (EffectData.mons_eff[EARTHRISER_EFFECT_INDEX] != null);
		for(int i=0; i<EarthRiserParams.Length; i++) {
			if(earthrisercounter_frame_count == EarthRiserParams[i].frame) {
				// The spawn position is the earth riser effect's position on this frame (zero if
				// the slot is empty) plus the entry's offset.
				EarthRiserCreateStoneEffect(20 + i, GetEarthRiserPos() + EarthRiserParams[i].offset);
				earthriser_is_stone_effect_started = true;
			}
		}
		// Called every frame, before the started check, because it also terminates stones that
		// have reached their end.
		bool allStoneEffectFinished = CheckEarthRiserDeleteStoneEffect();
		if( earthriser_is_stone_effect_started && allStoneEffectFinished ) {
			earthrisercounter_frame_count = 0;
			earthriser_is_stone_effect_started = false;
			return true;
		}
		return false;
	}
	
	private Vector2 GetEarthRiserPos() {
		if(EffectData.mons_eff[EARTHRISER_EFFECT_INDEX] == null) {
			return Vector2.zero;
		}
		return EffectData.mons_eff[EARTHRISER_EFFECT_INDEX].GetPos();
	}

	/// <summary>
	/// Replaces whatever occupied the slot with a fresh non-looping effect at priority 4999.
	/// </summary>
	private void EarthRiserCreateStoneEffect(int _eff_index, Vector2 _position) {
		multi_sso[_eff_index] = new SSObject();
		SSObject so = multi_sso[_eff_index];
		so.Load("effect/dmg_228_earthraiser.ssb", true);
		so.SetPos(_position.x, _position.y);
		so.SetScale(1f, 1f);
		so.SetPriority(4999);
		so.SetLoop(false);
		so.PlayBattleEff(1);
	}
	
	/// <summary>
	/// Returns true only when every stone slot is null or not alive. A stone that is found ended is
	/// terminated here but still counts as alive for this call, so completion is reported on a
	/// later call at the earliest.
	/// </summary>
	private bool CheckEarthRiserDeleteStoneEffect() {
		bool res = true;
		for(int i=0; i<EarthRiserParams.Length; i++) {
			int stone_effect_index = 20 + i;
			SSObject earthriser_stone = multi_sso[stone_effect_index];
			if(earthriser_stone == null  ||  !earthriser_stone.IsAlive() ) {
				continue;
			}
			res = false;
			if( earthriser_stone.IsEnd() ) {
				earthriser_stone.Term();
			}
		}
		return res;
	}

	private bool cmd_twinspikemove_init() {
		twinspikemove_frame_count = 0;
		AddCommand("twinspikemovecalc", string.Empty);
		return true;
	}

	/// <summary>
	/// threatenStart is a running total, so each event's frame is the sum of all earlier
	/// increments, and changing one shifts every later event. The sequence ends at frame 124 +
	/// MIGHTYCYCLONE_MOVE_END_FRAME + SP_DART_ARROW_MAX.
	/// </summary>
	private bool cmd_twinspikemove() {
		twinspikemove_frame_count ++;

		int threatenStart = 1;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("mulchr", "26_0");
			AddCommand("panse", "83_me");
		}
		threatenStart += 2;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("mulchr", "8_0");
			AddCommand("twinmv", "me_10_0_-300.0_0_0");
		}
		threatenStart += MIGHTYCYCLONE_MOVE_END_FRAME;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("panse", "116_me");
		}
		threatenStart += 2;
		if(threatenStart <= twinspikemove_frame_count && twinspikemove_frame_count <= threatenStart+7) {
			float _MAX_X = 40f, _MAX_Y = -160f;
			// The index is counted from threatenStart, so it runs 0 to 7 across the window.
			int index = twinspikemove_frame_count - threatenStart;
			// x steps 5, 10, ..., 40.
			float x = _MAX_X / 8 * (index+1);
			// This reduces to y = -0.2x² + 4x. At x=5, y=15, which is halved to 7.5. At x=20, y=0.
			// At x=40, y=-160.
			float y = 2f * _MAX_Y / (_MAX_X * _MAX_X) * x * x - _MAX_Y / _MAX_X * x;
			if(0 < y) y*=0.5f;
			string arg = "me_0_"+x+"_"+y+"_0_"+SP_DART_ARROW_MAX;
			AddCommand("twinmv", arg);
		}
		threatenStart += 14;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("se", "79");
		}
		threatenStart += 2;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("twinmv", "you_6_100.0_0_0_" + SP_DART_ARROW_MAX);
		}
		threatenStart += 5;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("panse", "94_you");
		}
		threatenStart += 1;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("twinmv", "you_0_80.0_-2.0_0_"+SP_DART_ARROW_MAX);
		}
		threatenStart += 1;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("twinmv", "you_13_-450.0_0_0_" + SP_DART_ARROW_MAX);
			AddCommand("twinmv", "you_0_0_-450.0_0_0");
		}
		threatenStart += SP_DART_ARROW_MAX;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("mulchr", "26_0");
			AddCommand("twinmv", "you_7_0_-150.0_0_0");
		}
		threatenStart += 3;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("missandshieldonly_panse", "72_you");
		}
		threatenStart += 3;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("twinspike", string.Empty);
		}
		threatenStart += 9;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("missandshieldonly_panse", "267_you");
		}
		threatenStart += 3;
		if(twinspikemove_frame_count == threatenStart) {
			// The colour is given a length of 46, which matches the 46-frame increment before
			// stopdmgmoncolor.
			AddCommand("dmgmoncolor", "whi2_46");
		}
		threatenStart += 46;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("stopdmgmoncolor", string.Empty);
		}
		threatenStart += 4;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("twinmv", "me_0_500.0_0_0_"+SP_DART_ARROW_MAX);
		}
		threatenStart += 1;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("mulchr", "8_0");
			AddCommand("twinmv", "me_16_0_0_200.0_0");
		}
		threatenStart += 2;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("fadese", "126_200");
			AddCommand("twinmv", "me_12_0_0_0_" + SP_DART_ARROW_MAX);
		}
		threatenStart += 14;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("mulchr", "26_0");
		}
		threatenStart += 2;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("mulchr", "6_0");
		}
		threatenStart += 9;
		if(twinspikemove_frame_count == threatenStart) {
			AddCommand("end", string.Empty);
			twinspikemove_frame_count = 0;
			return true;
		}
		return false;
	}

	private bool cmd_monswinddart_init(string arg) {
		mons_winddart_frame_count = 0;
		AddCommand("monswinddartcalc", arg);
		return true;
	}
	/// <summary>
	/// idx, the first field, is the number of hits. An index below 10 marks the side treated as the
	/// player here, which is the same threshold cmd_pcmodoru uses. Hits land on frames 6, 13, 20
	/// and so on, up to 6+7(idx-1).
	/// </summary>
	private bool cmd_monswinddart(string arg) {
		BattleAction action = GetTask();
		string[] ss = arg.Split(new char[]{'_'});
		int idx = int.Parse(ss[0]);
		int chara_me = m_cmd_task[m_act_cnt]._me[0];
		int chara_you = m_cmd_task[m_act_cnt]._you[0];
		bool isMeAttack = chara_me < 10;
		bool isYouAttack = chara_you < 10;

		mons_winddart_frame_count++;
		if(mons_winddart_frame_count == 1) {
			AddCommand("fadeout", "125");
		}
		int ssStart = 6;
		int prevAttackNum = 7;
		int diffRem = mons_winddart_frame_count - ssStart;
		// Integer division truncates toward zero, so frames 1..5 (diffRem -5..-1) give diffDiv 0.
		int diffDiv = diffRem / prevAttackNum;
		if(mons_winddart_frame_count == ssStart + 10) {
			AddCommand("shield", string.Empty);
		}
		if(ssStart-5 <= mons_winddart_frame_count) {
			int ssEnd = ssStart + (prevAttackNum * (idx-1));
			if(isMeAttack && mons_winddart_frame_count <= ssEnd) {
				// Adding the period turns the negative remainders of frames 1..5 into 2..6. For
				// example, frame 2 gives remainder 3, which selects pose "6". Poses stop after the
				// last hit frame.
				switch((diffRem+prevAttackNum)%prevAttackNum) {
				case 3: AddCommand("chr", "6"); break;
				case 5: AddCommand("chr", "23"); break;
				case 0: AddCommand("chr", "25"); break;
				}
			}
			if(diffRem % prevAttackNum == 0 && diffDiv < idx) {
				string favorAboutTile = isYouAttack ? "u" : "d";
				string negativeAboutTile = isYouAttack ? "d" : "u";
				// Hits alternate direction. When the target is below 10, even hits use "d" and odd
				// hits use "u", and the mapping is reversed otherwise.
				AddCommand("wd", "4_13_" + ((diffDiv % 2 == 0) ? negativeAboutTile : favorAboutTile));
				// From the third hit onward (diffDiv 2), the sound is queued as shieldonly_se.
				AddCommand((2 <= diffDiv) ? "shieldonly_se" : "se", "79");

			}
		}
		int dpalStart = ssStart + MON_DETARAME_HIT_FRAME;
		// The dpal length is dpalDelayFrame - dpalStart = 7(idx-1) + MIGHTYCYCLONE_MOVE_END_FRAME.
		// For idx=3 that is 14 plus that constant. The effect slot is 20+(idx-1).
		int dpalEnd = ssStart + (prevAttackNum * (idx-1) + MON_DETARAME_HIT_FRAME);
		int dpalDelayFrame = dpalEnd + MIGHTYCYCLONE_MOVE_END_FRAME;
		if(mons_winddart_frame_count == dpalStart) {
			AddCommand("dpal", (isMeAttack ? "lgre_" : "6_") + (dpalDelayFrame-dpalStart).ToString());
			int eff_index = 20 + (idx-1);
			AddCommand("missonly_emplay", eff_index.ToString() + "_0_you");
		}
		if(mons_winddart_frame_count == dpalStart + 1) {
			//ダメージ表示
			AddCommand((IsPlayerSkill(action._animationType) ? "pdmg" : "dmg"), "20.0_0.0");
		}
		if(mons_winddart_frame_count == dpalDelayFrame + 1) {
			AddCommand("fadein", "125");
		}
		// The sequence finishes four frames after fade-in. It hands over to pcmodoru when the
		// acting index is below 10 and queues "end" otherwise.
		if(mons_winddart_frame_count == dpalDelayFrame + 5) {
			mons_winddart_frame_count = 0;
			AddCommand(isMeAttack ? "pcmodoru" : "end", string.Empty);
			return true;
		}
		return false;
	}

	/// <summary>
	/// When _me[0] is 10 or more, this returns true without resetting the counter or queueing any
	/// calc command.
	/// </summary>
	private bool cmd_pcmodoru_init(PcModoruOption opt = PcModoruOption.NORMAL) {
		int pc = m_cmd_task[m_act_cnt]._me[0];
		if(10 <= pc) {
			return true;
		}
		pcmodoru_frame_count = 0;
		switch(opt) {
		case PcModoruOption.NORMAL:
		default:
			AddCommand("pcmodorucalc", string.Empty);
			break;
		case PcModoruOption.ADD_END_CMD_12:
			AddCommand("12hurepcmodorucalc", string.Empty);
			break;
		case PcModoruOption.ADD_END_CMD_15:
			AddCommand("15hurepcmodorucalc", string.Empty);
			break;
		case PcModoruOption.ADD_END_CMD_16:
			AddCommand("16hurepcmodorucalc", string.Empty);
			break;
		case PcModoruOption.ADD_END_CMD_18:
			AddCommand("18hurepcmodorucalc", string.Empty);
			break;
		case PcModoruOption.ADD_END_CMD_70:
			AddCommand("70hurepcmodorucalc", string.Empty);
			break;
		}
		return true;
	}

	/// <summary>
	/// end_frame defaults to 10, and each option picks a different final frame.
	/// </summary>
	private bool cmd_pcmodoru(PcModoruOption opt = PcModoruOption.NORMAL) {
		int pc = m_cmd_task[m_act_cnt]._me[0];
		if(10 <= pc) {
			return true;
		}
		int end_frame = 10;
		switch(opt) {
		case PcModoruOption.NORMAL:
		default:
			break;
		case PcModoruOption.ADD_END_CMD_12:
			end_frame = MON_DETARAME_HIT_FRAME;
			break;
		case PcModoruOption.ADD_END_CMD_15:
			end_frame = INVERT_HANTEN;
			break;
		case PcModoruOption.ADD_END_CMD_16:
			end_frame = 16;
			break;
		case PcModoruOption.ADD_END_CMD_18:
			end_frame = 18;
			break;
		case PcModoruOption.ADD_END_CMD_70:
			end_frame = 70;
			break;
		}
		// The counter advances before the early returns, so a pose frame skipped by
		// IsNoneMoveBeforeBattle is not retried on the next call.
		pcmodoru_frame_count++;
		if(pcmodoru_frame_count == 1) {
			if(IsNoneMoveBeforeBattle()) {
				return false;
			}
			AddCommand("chr", "26");
		}
		if(pcmodoru_frame_count == 2) {
			if(IsNoneMoveBeforeBattle()) {
				return false;
			}
			AddCommand("mv", "me_6_0.0_0.0_50.0");
			AddCommand("chr", "23");
		}
		if(pcmodoru_frame_count == 9) {
			if(IsNoneMoveBeforeBattle()) {
				return false;
			}
			AddCommand("chr", "6");
		}
		if(pcmodoru_frame_count == end_frame) {
			pcmodoru_frame_count = 0;
			AddCommand("end", string.Empty);
			return true;
		}
		return false;
	}

	private bool cmd_gliderspike_init(string arg) {
		glider_spike_frame_count = 0;
		AddCommand("gliderspikecalc", arg);
		return true;
	}

	/// <summary>
	/// Stages by frame: 1-8 arc up to GLIDER_SPIKE_TOP_POSITION, 25-30 dive 300 to the right toward
	/// the target's height, 31-47 shift, 50-66 slide in from 512 to the left back to the start, and
	/// at 68 or later end.
	/// </summary>
	private bool cmd_gliderspike(string arg) {
		if(m_cmd_task[m_act_cnt]._me.Count < 1) {
			return true;
		}
		int me = m_cmd_task[m_act_cnt]._me[0];
		int you = m_cmd_task[m_act_cnt]._you[0];
		glider_spike_frame_count++;

		Vector2 me_pos_null = GetNullRelativePos(me, NullPosType.B);
		Vector2 you_pos_null = GetNullRelativePos(you, NullPosType.B);
		// The null-B offset is added to x and subtracted from y, the inverse of the adjustment
		// SetMeFixedPosition applies.
		Vector2 me_start_pos = new Vector2(partypos[me].x + me_pos_null.x, partypos[me].y - me_pos_null.y);
		// This reads m_position, which the previous call wrote. For an acting index of 10 or more,
		// the 31-47 stage therefore moves right by 32 each frame.
		Vector2 me_start_mv_pos = new Vector2(m_position[me].x + me_pos_null.x, m_position[me].y - me_pos_null.y);
		Vector2 you_start_pos = new Vector2(partypos[you].x + you_pos_null.x, partypos[you].y - you_pos_null.y);
		
		if(glider_spike_frame_count == 1) {
			AddCommand("panse", "116_me");
			AddCommand("mepriorityup", string.Empty);
		}
		if(glider_spike_frame_count == 25) {
			AddCommand("panse", "79_me");
		}
		
		// Integer division truncates. For example, a target x of 608 gives (364-300)/32 + 30 = 32.
		int dmg_frame = ((int)(you_start_pos.x - 244) - 300) / 32 + 30;
		if(glider_spike_frame_count == dmg_frame && !IsMissAll()) {
			AddCommand("missandshieldonly_panse", "94_you");
			AddCommand("dmg", "20.0_0");
			AddCommand("shield", string.Empty);
		}
		
		if(1 <= glider_spike_frame_count && glider_spike_frame_count <= 8) {
			int wp_index = glider_spike_frame_count - 1;
			float[] y_add_array = new float[] { 19, 40, 60, 76, 72, 57, 40, 0 } ;
			Vector2 wp_from = new Vector2(me_start_pos.x, me_start_pos.y);
			Vector2 wp_to = GLIDER_SPIKE_TOP_POSITION;
			// Frame 1 is 1/8 of the way, and frame 8 reaches the top exactly because the last y
			// addition is 0.
			Vector2 wp_result = GetPositionOnTheWay(wp_from, wp_to, 1, 8, glider_spike_frame_count);
			
			wp_result.y += y_add_array[wp_index];
			SetMeFixedPosition(wp_result, NullPosType.B);
		}
		
		
		if(25 <= glider_spike_frame_count && glider_spike_frame_count <= 30) {
			int diving_index = glider_spike_frame_count - 25;
			float[] y_add_array = new float[] { 20, 33, 38, 33, 20, 0 } ;
			Vector2 diving_from = GLIDER_SPIKE_TOP_POSITION;
			Vector2 diving_to = new Vector2(GLIDER_SPIKE_TOP_POSITION.x + 300, you_start_pos.y);
			Vector2 diving_result = GetPositionOnTheWay(diving_from, diving_to, 25, 30, glider_spike_frame_count);
			
			diving_result.y += y_add_array[diving_index];
			SetMeFixedPosition(diving_result, NullPosType.B);
		}
		
		if(31 <= glider_spike_frame_count && glider_spike_frame_count <= 47) {
			Vector2 keep_pos = new Vector2(me_start_mv_pos.x + 32, me_start_mv_pos.y);
			SetMeFixedPosition(keep_pos, NullPosType.B);
		}

		int BEND_CHARGE_EFFECT_INDEX = 66;
		if(50 <= glider_spike_frame_count && glider_spike_frame_count <= BEND_CHARGE_EFFECT_INDEX)
		{
			Vector2 bend_charge_from = new Vector2(me_start_pos.x - 512, me_start_pos.y);
			Vector2 bend_charge_to = new Vector2(me_start_pos.x, me_start_pos.y);
			
			// With start frame 49, frame 50 is already (50-48)/18 = 1/9 of the way, and frame 66
			// lands on the start position.
			Vector2 bend_charge_result = GetPositionOnTheWay(bend_charge_from, bend_charge_to, 49, BEND_CHARGE_EFFECT_INDEX, glider_spike_frame_count);
			SetMeFixedPosition(bend_charge_result, NullPosType.B);
		}
		
		if(glider_spike_frame_count == ABISS_WIND_BEND_END) {
			AddCommand("mepriorityreset", string.Empty);
		}
		
		if(68 <= glider_spike_frame_count) {
			AddCommand("end", string.Empty);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Linear interpolation in which _start_frame-1 maps to _start_pos and _end_frame maps to
	/// _dest_pos. For example, start 1, end 8 and current 4 gives 4/8, the midpoint.
	/// </summary>
	private Vector2 GetPositionOnTheWay(Vector2 _start_pos, Vector2 _dest_pos, int _start_frame, int _end_frame, int _current_frame) {
		float index0 = _start_frame - 1.0f;
		float index1 = _end_frame;
		float current = _current_frame;
		return ((current - index0) * _dest_pos + (index1 - current) * _start_pos) / (index1 - index0);
	}
	
	/// <summary>
	/// Writes the first actor's position. The null offset correction applies only for index 10 or
	/// more with a null type, subtracting x and adding y.
	/// </summary>
	private void SetMeFixedPosition(Vector2 _pos, NullPosType _null_type = NullPosType.NONE) {
		if(m_cmd_task[m_act_cnt]._me.Count < 1) {
			return;
		}
		int chara_index = m_cmd_task[m_act_cnt]._me[0];
		m_position[chara_index] = _pos;
		if(10 <= chara_index && _null_type != NullPosType.NONE) {
			Vector2 null_pos = GetNullRelativePos(chara_index, _null_type);
			m_position[chara_index].x -= null_pos.x;
			m_position[chara_index].y += null_pos.y;
		}
	}
	
	/// <summary>
	/// Does nothing when _you has no entry at _you_index.
	/// </summary>
	private void SetYouFixedPosition(Vector2 _pos, NullPosType _null_type = NullPosType.NONE, int _you_index = 0) {
		if(m_cmd_task[m_act_cnt]._you.Count < _you_index + 1) {
			return;
		}
		int chara_index = m_cmd_task[m_act_cnt]._you[_you_index];
		m_position[chara_index] = _pos;
		if(10 <= chara_index && _null_type != NullPosType.NONE) {
			Vector2 null_pos = GetNullRelativePos(chara_index, _null_type);
			m_position[chara_index].x -= null_pos.x;
			m_position[chara_index].y += null_pos.y;
		}
	}
	
	private Vector2 GetYouFixedPosition(NullPosType _null_type = NullPosType.NONE) {
		return GetFixedPositionInner(false, _null_type);
	}
	
	private Vector2 GetMeFixedPosition(NullPosType _null_type = NullPosType.NONE) {
		return GetFixedPositionInner(true, _null_type);
	}
	
	private Vector2 GetYouOriginalPosition(NullPosType _null_type = NullPosType.NONE) {
		return GetFixedPositionInner(false, _null_type, true);
	}
	
	private Vector2 GetMeOriginalPosition(NullPosType _null_type = NullPosType.NONE) {
		return GetFixedPositionInner(true, _null_type, true);
	}
	
	/// <summary>
	/// Returns the live (m_position) or home (partypos) position of the first actor or target, with
	/// the null offset added on both axes. Returns zero when the list is empty.
	/// </summary>
	private Vector2 GetFixedPositionInner(bool isMe, NullPosType _null_type = NullPosType.NONE, bool isReturnOriginalPos = false) {
		BattleAction action = m_cmd_task[m_act_cnt];
		if(isMe && action._me.Count < 1) {
			return Vector2.zero;
		}
		if(!isMe && action._you.Count < 1) {
			return Vector2.zero;
		}
		int chara_index = isMe ? action._me[0] : action._you[0];
		Vector2 position = isReturnOriginalPos ? new Vector2(partypos[chara_index].x, partypos[chara_index].y) : new Vector2(m_position[chara_index].x, m_position[chara_index].y);
		return position + GetNullRelativePos(chara_index, _null_type);
	}
	
	/// <summary>
	/// The argument needs at least three "_" fields. Otherwise it returns true without queueing the
	/// calc, so the sequence is skipped.
	/// </summary>
	private bool cmd_alltgtdmg_init(string arg) {
		string[] tables = arg.Split(new char[]{'_'});
		if(tables.Length < 3) {
			return true;
		}
		alltgtdmg_frame_count = 0;
		AddCommand("alltgtdmgcalc", arg);
		return true;
	}
	
	/// <summary>
	/// Queues five tgtdmg commands, for indices 0..4, on frames 1, 1+interval, and so on. For
	/// example, interval 4 gives frames 1, 5, 9, 13 and 17. With interval 0 all five are queued on
	/// the first call.
	/// </summary>
	private bool cmd_alltgtdmg(string arg) {
		string[] tables = arg.Split(new char[]{'_'});
		int interval = int.Parse(tables[2]);
		alltgtdmg_frame_count++;
		int max = 5;
		for(int i = 0; i < max; i++) {
			if(alltgtdmg_frame_count == 1 + i * interval) {
				AddCommand("tgtdmg", tables[0] + "_" + tables[1] + "_" + i.ToString());
				if(i == max-1) {
					alltgtdmg_frame_count = 0;
					return true;
				}
			}
		}
		return false;
	}

	private bool cmd_dmgskullcrashinner_init() {
		dmgscullcrashinner_frame_count = 0;
		AddCommand("dmgskullcrashinnercalc", string.Empty);
		return true;
	}
	
	/// <summary>
	/// Frames 1..9 use add_pos[1..9], so entry 0 is never read. The x offset is mirrored for a
	/// target index of 10 or more. Frame 10 finishes without moving, leaving the last position at
	/// home because entry 9 is zero.
	/// </summary>
	private bool cmd_dmgskullcrashinner() {
		int you = m_cmd_task[m_act_cnt]._you[0];
		dmgscullcrashinner_frame_count++;
		
		Vector2[] add_pos = new Vector2[]{
			new Vector2(0, 0),
			new Vector2(18, 16),
			new Vector2(49, 30),
			new Vector2(29, 26),
			new Vector2(47, 30),
			new Vector2(0, 0),
			new Vector2(9, 0),
			new Vector2(0, 0),
			new Vector2(2, 0),
			new Vector2(0, 0),
		};
		
		if(dmgscullcrashinner_frame_count < add_pos.Length) {
			//位置
			Vector2 position = new Vector2(partypos[you].x, partypos[you].y);
			Vector2 move_add_pos = Vector2.zero;
			move_add_pos.x = add_pos[dmgscullcrashinner_frame_count].x;
			move_add_pos.y = add_pos[dmgscullcrashinner_frame_count].y;
			if(10 <= you) {
				move_add_pos.x *= -1;
			}
			position += move_add_pos;
			SetYouFixedPosition(position);
		}
		else {
			dmgscullcrashinner_frame_count = 0;
			return true;
		}
		return false;
	}

}
