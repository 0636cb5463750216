/*
 * Drives battle-scene presentation work: the party's jump-in entrance, the start-of-battle message
 * window, the looping terrain effect, replay of saved sound effects, draw-priority changes, and
 * multi-frame monster skill animations. The entrance relies on appear_chmv_cnt as a per-character
 * frame counter advanced by AppearMove and cleared once everyone has landed. Most skill routines
 * come in pairs: an init command zeroes a counter and appends its own calc command to the parallel
 * m_cmds/m_cmds_arg lists. The calc command returns false while its sequence runs, appends
 * sub-commands on chosen counter values, and returns true once it resets that counter. Actor
 * indices below 10 select m_party_ch entries, and 10 or more select monsters.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PrivaRia;
using Random = UnityEngine.Random;

public partial class BattleEffect
{
	/// <summary>
	/// Returns true only once every character has landed, frame_counter is past 25 and Stop(8)
	/// reports true. Until then it returns false and lets more characters start jumping in as
	/// frames pass.
	/// </summary>
	bool appear_jump_player_at_fighter()
	{
		// Each row is one party setup and each column one frame step, holding the index of the
		// last character allowed to appear. For example, with three visible players and no
		// commander, row 2 applies. Frame 0 gives 0+1 = 1 character and frame 1 gives 3. Frame 2
		// gives min(5+1, 5) = 5. A -1 entry gives 0, which the check below turns into all 5.
		int[,] app = new int[,]
		{
			{0,5,-1,-1,-1},
			{1,5,-1,-1,-1},
			{0,2,5,-1,-1},
			{0,2,3,5,-1},
			{0,2,4,5,-1}
		};
		//キャラを表示するタイミングを作る変数
		int frame = Mathf.Clamp(_frame_counter - 1, 0, 3);
		
		//何人ずつ表示するかを変数でまとめる
		jump_chr_num = Mathf.Min(app[BattleWork.visible_player_number - (BattleWork.commander_flag ? 2 : 1), frame] + 1, 5);

		// A -1 table entry means no further limit, so every slot may move.
		if(jump_chr_num == 0)
			jump_chr_num=5;

		for(int i=0; i< jump_chr_num; ++i)
		{
			// AppearCharacter advances the character on every call and returns true only after it
			// has landed. Landed characters fall through to the finish check.
			if(!AppearCharacter(i))
				continue;

			// The finish check runs only after frame 25. Until then a landed character just keeps
			// its landing pose.
			if(_frame_counter > 25)
			{
				if(Stop(8))
				{
					jump_chr_num=0;
					// Clearing the per-character counters lets the next entrance start from frame
					// 0 in AppearMove. jump_chr_num is zeroed at the same point.
					appear_chmv_cnt = new int[6];

					//出現させる際に登場モーションを上書きする処理
					for(int j=0; j<m_shape.Length; ++j)
					{
						// After the entrance, each unit that carries either damage-halving flag is
						// given shape 8 instead of the standing shape 6, so it does not switch
						// poses on the first frame after landing.
						if(_unit_all[j]._formation._correction._always_damage_half_flag ||
							_unit_all[j]._formation._correction._before_act_damage_half_flag)
						{
							//ダメージ中モーション
							m_shape[j] = 8;
						}
						else
						{
							//立ちモーション
							m_shape[j] = 6;
						}
					}

					return true;
				}
			}
		}

		// Characters are marked visible on frame 5, after the earliest ones have begun moving.
		if(_frame_counter == 5)
		{
			isVisibleChara = true;
		}

		return false;
	}
	
	//キャラを出現させる
	bool AppearCharacter(int actchar)
	{
		Vector2 start;
		Vector2 end;
		int frame=0;
		float height = 0f;

		Vector2 pt = new Vector2(partypos[actchar].x, partypos[actchar].y);

		// Start x is mirrored about x = 960 relative to the first party slot. For example,
		// partypos[0].x = 700 gives an offset of (960 - 700) * 2 = 520. The commander setup lands
		// 160 left of the slot, and the normal setup lands on it.
		if(is_commander)
		{
			//起
			start = pt+new Vector2((960-partypos[0].x)*2, 0);
			end = pt+new Vector2(-160, 0);
			frame=16;
			
			height = DAY_BRE_BG_EXTEND_PARAM;
		}
		else
		{
			//起
			start = pt+new Vector2((960-partypos[0].x)*2, 0);
			end   = pt;
			frame=16;
			
			height = DAY_BRE_BG_EXTEND_PARAM;
		}

		// When is_undine is set and is_next_apmv is not, the start is mirrored to the opposite
		// side, so the characters travel the other way.
		if(is_undine && !is_next_apmv)
		{
			//起
			start = pt+new Vector2((-960+partypos[0].x)*2, 0);
			end   = pt;
			frame=16;
			
			height = DAY_BRE_BG_EXTEND_PARAM;
		}
		
		// is_next_apmv overrides every earlier choice with a short, higher-arc hop: 160 from the
		// left, 20 frames, height 100.
		if(is_next_apmv)
		{
			//起
			start = pt+new Vector2(-160, 0);
			end = pt;
			frame = 20;
			
			height = 100f;
		}
		
		
		// Shape 26 is applied once the move finishes. On the first two moving frames (counter 1
		// and 2) the shape is set to 6 and then to MIGHTYCYCLONE_MOVE_END_FRAME. Later frames keep
		// whatever shape was last set.
		if(AppearMove(start, end, frame, height, actchar))
		{
			//立ち
			m_shape[actchar] = 26;
			
			return true;
		}
		else
		{
			if(appear_chmv_cnt[actchar] == 1)
			{
				//立ちモーション
				m_shape[actchar] = 6;
			}
			else if(appear_chmv_cnt[actchar] == 2)
			{
				//起き上がり
				m_shape[actchar] = MIGHTYCYCLONE_MOVE_END_FRAME;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Moves one actor one step along a straight line from s to e over frame steps, adding a sine
	/// arc. It advances appear_chmv_cnt[actchar] by one on every call and never resets it. Returns
	/// false while moving and true from the step after the last frame, snapping to e at that point.
	/// </summary>
	bool Move(Vector2 s, Vector2 e, int frame, float height, int actchar)
	{
		//非表示として生成されたキャラの場合は、
		//出現座標に来た際には何もせず終了だけを正常に返す
		if(actchar == -1)
			return true;
		
		Vector2 next;
		
		Vector2 speed;
		
		//フレーム数で分割して すすめる
		speed.x = (e.x-s.x) / frame;
		// Speed is the per-step share of the distance. For example, with s.x = 0, e.x = 160 and
		// frame = 16, speed.x = 10.
		speed.y = (e.y-s.y) / frame;
		next.x = 0;
		next.y = 0;
		
		//指定アクターの演出カウントを 進める
		appear_chmv_cnt[actchar]++;

		int cnt = appear_chmv_cnt[actchar];
		
		if(appear_chmv_cnt[actchar] <= frame)
		{
			//タイマーとして機能する変数
			next.x = speed.x*cnt;
			next.y = speed.y*cnt;
			
			// sin(PI/frame * cnt) is 0 at cnt 0 and at cnt = frame, and 1 at the midpoint. So the
			// y offset peaks at height halfway (cnt 8 of 16) and the actor lands exactly on e's
			// line on the final step.
			next.y -= Mathf.Sin(Mathf.PI/frame * cnt) * height;
			
			m_position[actchar] = new Vector2(next.x+s.x, next.y+s.y);
			
			return false;
		}
		
		m_position[actchar] = e;
		return true;
	}
	
	/// <summary>
	/// Same stepping and arc as Move, and it shares the same appear_chmv_cnt counters. It writes
	/// the x and y components of m_position instead of assigning a new Vector2.
	/// </summary>
	bool AppearMove(Vector2 s, Vector2 e, int frame, float height, int actchar)
	{
		//非表示として生成されたキャラの場合は、
		//出現座標に来た際には何もせず終了だけを正常に返す
		if(actchar == -1)
			return true;
		
		Vector2 next;
		
		Vector2 speed;
		
		//フレーム数で分割して すすめる
		speed.x = (e.x-s.x) / frame;
		speed.y = (e.y-s.y) / frame;
		next.x = 0;
		next.y = 0;
		
		//指定アクターの演出カウントを 進める
		appear_chmv_cnt[actchar]++;
		
		if(appear_chmv_cnt[actchar] <= frame)
		{
			//タイマーとして機能する変数
			next.x = speed.x*appear_chmv_cnt[actchar];
			next.y = speed.y*appear_chmv_cnt[actchar];
			
			next.y -= Mathf.Sin(Mathf.PI/frame * appear_chmv_cnt[actchar]) * height;
			
			m_position[actchar].x = next.x+s.x;
			m_position[actchar].y = next.y+s.y;
			
			return false;
		}
		
		m_position[actchar].x = e.x;
		m_position[actchar].y = e.y;
		
		return true;
	}

	//エフェクトを動かす
	Vector2 MoveEffect(Vector2 s, Vector2 e, int frame, int now)
	{
		// Stateless linear interpolation: the position at step now is s + (e - s) / frame * now.
		// now is not clamped, so values past frame continue beyond e. For example, s = (0,0), e =
		// (100,0), frame 10 and now 3 give (30,0).
		Vector2 next;
		Vector2 speed;
		speed.x = (e.x - s.x) / frame;
		speed.y = (e.y - s.y) / frame;

		next.x = s.x + speed.x * now;
		next.y = s.y + speed.y * now;

		return next;
	}

	//戦闘開始時に表示するウィンドウを展開する
	public void StartWindowAppear()
	{
		//「布陣による強襲成功」（隊列）か 「乗っ取り成功」（行動順）を表示する変数
		string battle_way_str = string.Empty;

		//特定のイベント戦闘では先制・奇襲の結果を表示する
		if(PrivaRia.Math.is_in(BattleWork.event_battle_id, 143, 145))
		{
			// For the event battles matched against 143 and 145, the text is 297 when the battle
			// is preemptive and 298 otherwise. The early return keeps the formation messages out.
			battle_way_str = MenuListText.GetText(13,
				(GameCore.m_battle._preemptive_flag ? 297 : 298), -1);
			
			VariableWindowManager.SetMessagePlus(0, 145, 5);
			VariableWindowManager.SetMessagePlus(0, battle_way_str, true);
			
			return;
		}

		if(BattleWork.formation_confused_flag)
		{
			battle_way_str = MenuListText.GetText(13, 295, -1);
			
			VariableWindowManager.SetMessagePlus(0, 145, 5);
			VariableWindowManager.SetMessagePlus(0, battle_way_str, true);
		   
		}

		if(BattleWork.take_enemys_behind_flag)
		{
			battle_way_str = MenuListText.GetText(13, 296, -1);
			
			VariableWindowManager.SetMessagePlus(0, 145, 5);
			VariableWindowManager.SetMessagePlus(0, battle_way_str, true);
			
			return;
		}
	}

	//戦闘開始時に展開ウィンドウを削除する
	public void StartWindowDelete()
	{
		// Same conditions as StartWindowAppear. Window 0 is only reset and cleared when that
		// method could have filled it.
		if(BattleWork.formation_confused_flag || BattleWork.take_enemys_behind_flag || PrivaRia.Math.is_in(BattleWork.event_battle_id, 143, 145))
		{
			VariableWindowManager.ResetMessagePlus(0);
			VariableWindowManager.MessagePlusClear(0);
		}
	}

	//布陣成功・乗っ取り成功ウィンドウの展開処理ここまで
	//======================================================================

	//======================================================================
	//地相エフェクトの処理
	
	void InitTisou()
	{
		//パラメータエントリ
		raster_param_x[(int)TisouNum.NONE].x = KASSATU_PARAM_X_Z;
		// Per-terrain distortion settings for the x and y axes. Only .x and .y are set here. The
		// .z components are advanced by TisouPlay on each drawn frame. ABYSS has no entry of its
		// own and is drawn with the NONE settings.
		raster_param_x[(int)TisouNum.NONE].y = KASSATU_PARAM_X_Z;
		raster_param_y[(int)TisouNum.NONE].x = 0f;
		raster_param_y[(int)TisouNum.NONE].y = 0.02f;

		raster_param_x[(int)TisouNum.WEST].x = MAX_HEAT_X_PARAM;
		raster_param_x[(int)TisouNum.WEST].y = KASSATU_PARAM_X_Z;
		raster_param_y[(int)TisouNum.WEST].x = 0f;
		raster_param_y[(int)TisouNum.WEST].y = 0.02f;

		raster_param_x[(int)TisouNum.SOUTH].x = 30f;
		raster_param_x[(int)TisouNum.SOUTH].y = 0.003f;
		raster_param_y[(int)TisouNum.SOUTH].x = 6f;
		raster_param_y[(int)TisouNum.SOUTH].y = 0.003f;

		raster_param_x[(int)TisouNum.EAST].x = 0f;
		raster_param_x[(int)TisouNum.EAST].y = 0f;
		raster_param_y[(int)TisouNum.EAST].x = 4f;
		raster_param_y[(int)TisouNum.EAST].y = 0.008f;
		
		raster_param_x[(int)TisouNum.NORTH].x = MAX_HEAT_X_PARAM;
		raster_param_x[(int)TisouNum.NORTH].y = KASSATU_PARAM_X_Z;
		raster_param_y[(int)TisouNum.NORTH].x = 0f;
		raster_param_y[(int)TisouNum.NORTH].y = 0.02f;
	}

	//地相エフェクトの表示を切り替える
	public void chisou_eff_switcher()
	{
		// isTisou gates TisouPlay. While it is false nothing is drawn, but the loaded effects are
		// kept.
		isTisou = !isTisou;
	}

	//地相エフェクトの表示を設定する
	public void chisou_eff_change(bool flag)
	{
		isTisou = flag;
	}

	/// <summary>
	/// Terminates and drops both effect layers. TisouPlay calls this before loading a different
	/// terrain, and it is safe to call repeatedly because of the null checks.
	/// </summary>
	void ReleaseTisou()
	{
		if(tisou_u != null)
		{
			tisou_u.Term();
			tisou_u = null;
		}
		if(tisou_d != null)
		{
			tisou_d.Term();
			tisou_d = null;
		}
	}

	/// <summary>
	/// Draws the terrain effect for the current field each call. The lower layer is drawn directly.
	/// The upper layer is rendered into render texture 0 and then drawn through the raster
	/// distortion at priority 2700.
	/// </summary>
	void TisouPlay()
	{
		int temp_id = BattleWork.current_chisou_chi_id;
		// An ABYSS value in the ten id takes precedence over the chi id.
		if(BattleWork.current_chisou_ten_id == (int)(TisouNum.ABYSS))
		{
			temp_id = (int)TisouNum.ABYSS;
		}
		if(temp_id == (int)TisouNum.NONE || !isTisou)
		{
			return;
		}
		// Sprite data is reloaded only when the terrain id differs from before_id. Calls with an
		// unchanged id reuse the loaded objects.
		if(temp_id != before_id)
		{
			//念のため
			ReleaseTisou();
			tisou_u = new SSObject();
			tisou_d = new SSObject();
			switch(temp_id)
			{
				case (int)TisouNum.WEST:
					tisou_u.Load("effect/souryu_u.ssb", true);
					tisou_d.Load("effect/souryu_d.ssb", true);
                    before_id = (int)TisouNum.WEST;
					break;
				case (int)TisouNum.SOUTH:
					tisou_u.Load("effect/sutyou_u.ssb", true);
					tisou_d.Load("effect/sutyou_d.ssb", true);
                    before_id = (int)TisouNum.SOUTH;
					break;
				case (int)TisouNum.EAST:
					tisou_u.Load("effect/byakko_u.ssb", true);
					tisou_d.Load("effect/byakko_d.ssb", true);
                    before_id = (int)TisouNum.EAST;
					break;
				case (int)TisouNum.NORTH:
					tisou_u.Load("effect/genbu_u.ssb", true);
					tisou_d.Load("effect/genbu_d.ssb", true);
                    before_id = (int)TisouNum.NORTH;
					break;
				case (int)TisouNum.ABYSS:
					tisou_u.Load("effect/abiss_u.ssb", true);
					tisou_d.Load("effect/abiss_d.ssb", true);
                    before_id = (int)TisouNum.ABYSS;
					break;
			}
			tisou_u.SetScale(1.0f, 1.0f);
			tisou_d.SetScale(1.0f, 1.0f);

			//プライオリティの変更
			tisou_d.SetPriority(2700);
		}

		tisou_d.Update();
		tisou_d.Draw();

		GS.BeginRenderTexture(0);
        
		tisou_u.Update();
		tisou_u.Draw();

		GS.EndRenderTexture(0);

		if(temp_id == (int)TisouNum.ABYSS)
		{
			// The z values grow by a fixed step on each call, so each draw receives a larger z
			// than the one before.
			raster_param_x[(int)TisouNum.NONE].z += KASSATU_PARAM_X_Z;
			raster_param_y[(int)TisouNum.NONE].z += 0.02f;
			GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(0), Color.white, raster_param_x[(int)TisouNum.NONE], raster_param_y[(int)TisouNum.NONE], 2700);
		}
		else
		{
			raster_param_x[temp_id].z += KASSATU_PARAM_X_Z;
			raster_param_y[temp_id].z += 0.02f;
			GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(0), Color.white, raster_param_x[temp_id], raster_param_y[temp_id], 2700);
		}
	}
	//======================================================================
	
	//======================================================================
	//セーブしたSEの再生処理
	
	void ResetSaveSE()
	{
		// -1 marks an empty slot. cmd_play_save_se treats any negative value as a missing save.
		for(int i=0; i<5; ++i)
		{
			saveSeMain[i] = -1;
			saveSeSub[i] = -1;
		}
	}
	
	/// <summary>
	/// Plays a saved pair of main and sub sound effects at the x position of the action's first
	/// target, and always returns true. In opening-event battles it does nothing. If arg is not a
	/// number, TryParse leaves idx at 0, slot 0 is played and every slot is reset. A numeric arg
	/// clears only its own slot. If either sound in the chosen slot is missing, it logs a warning
	/// and resets all slots.
	/// </summary>
	public bool cmd_play_save_se(string arg)
	{
		BattleAction action = m_cmd_task[m_act_cnt];

		if(BattleWork.op_ev_btl_flag)
		{
			return true;
		}
		
		int idx = 0;
		
		if(!int.TryParse(arg, out idx))
		{
			if(saveSeMain[idx] < 0 || saveSeSub[idx] < 0)
			{
				Debug.LogWarning("### セーブミス ###main : " + saveSeMain[idx] + " sub : " + saveSeSub[idx]);
				ResetSaveSE();
				return true;
			}
			
			PlaySePos(saveSeMain[idx], m_position[action._you[0]].x);
			PlaySePos(saveSeSub[idx], m_position[action._you[0]].x);
			
			ResetSaveSE();
			
			return true;
		}
		
		{
			if(saveSeMain[idx] < 0 || saveSeSub[idx] < 0)
			{
				Debug.LogWarning("### セーブミス ###main : " + saveSeMain[idx] + " sub : " + saveSeSub[idx]);
				ResetSaveSE();
				return true;
			}
			
			PlaySePos(saveSeMain[idx], m_position[action._you[0]].x);
			PlaySePos(saveSeSub[idx], m_position[action._you[0]].x);
			saveSeMain[idx] = -1;
			saveSeSub[idx] = -1;
			return true;
		}
	}
	//======================================================================
	
	//======================================================================
	//エフェクトを重複して使い回したい場合に使用する、エフェクト全般指示コマンド
	public void AddCommand(string cmdName, string cmdArg)
	{
		// m_cmds and m_cmds_arg are parallel lists, so a name and its argument must always be
		// added together to keep them aligned. Many routines below add to both directly instead of
		// calling this.
		m_cmds.Add(cmdName);
		m_cmds_arg.Add(cmdArg);
	}

	//======================================================================

	/// <summary>
	/// 今回の行動で全員が無効かどうか
	/// </summary>
	bool IsInvalidAll()
	{
		// Returns false when there is no task. An empty _is_invalid list counts as all invalid and
		// returns true.
		BattleAction task = GetTask();

		if (task == null) {
			return false;
		}

		for (int i = 0; i < task._is_invalid.Count; i++) {
			if (task._is_invalid[i] == false)
			{
				return false;
			}
		}	

		return true;
	}

	/// <summary>
	/// ミスではなく怯みモーションもなく
	/// 行動は無効ではないか判定
	/// </summary>
	bool IsMotion(int _target_index, bool isJudgeInvalid = false)
	{
		// Returns false when the index is outside any of the _you, _miss, _avoid or _is_hit lists.
		// It also returns false when that target missed or its damage motion is disabled. With
		// isJudgeInvalid, an invalid action also returns false. The skill routines use this to
		// skip knockback moves on targets that should not react.
		BattleAction action = m_cmd_task [m_act_cnt];

		if (action._you.Count - 1 < _target_index ||
		    action._miss.Count - 1 < _target_index ||
		    action._avoid.Count - 1 < _target_index ||
		    action._is_hit.Count - 1 < _target_index)
		{
			return false;
		}

		if (action._miss[_target_index] || action._dmg_motion_invalid_flag[_target_index] || 
		    (isJudgeInvalid && action._is_invalid[_target_index]))
		{
			return false;
		}
		return true;
	}
	//======================================================================

	//======================================================================
	//エフェクト・プライオリティ処理

	Vector2 GetNullRelativePosY (int _monster_index, NullPosType _null_type)
	{
		// Keeps only the vertical offset by ignoring x.
		return GetNullRelativePos (_monster_index, _null_type, _is_ignore_x:true);
	}

	/// <summary>
	/// Party indices (below 10) always give zero. Monster indices use index % 10. The chosen null
	/// point is scaled by 2.25 in x and 1.95 in y, so a null at (10, 20) gives (22.5, 39). NONE
	/// gives zero, and the ignore flags zero a single axis.
	/// </summary>
	Vector2 GetNullRelativePos(int _monster_index, NullPosType _null_type, bool _is_ignore_x = false, bool _is_ignore_y = false)
	{
		if (_monster_index < 10)
		{
			return Vector2.zero;
		}
		
		int idx = (_monster_index % 10);
		Monster monster = m_monsters[idx];
		Vector2 vec = Vector2.zero;
		
		switch (_null_type)
		{
			case NullPosType.A:
				vec = new Vector2(monster.m_null_a.m_pos.x * 2.25f, monster.m_null_a.m_pos.y * 1.95f);
				break;
			case NullPosType.B:
				vec = new Vector2(monster.m_null_b.m_pos.x * 2.25f, monster.m_null_b.m_pos.y * 1.95f);
				break;
			case NullPosType.C:
				vec = new Vector2(monster.m_null_c.m_pos.x * 2.25f, monster.m_null_c.m_pos.y * 1.95f);
				break;
			case NullPosType.D:
				vec = new Vector2(monster.m_null_d.m_pos.x * 2.25f, monster.m_null_d.m_pos.y * 1.95f);
				break;
			case NullPosType.E:
				vec = new Vector2(monster.m_null_e.m_pos.x * 2.25f, monster.m_null_e.m_pos.y * 1.95f);
				break;
			case NullPosType.NONE:
				vec = Vector2.zero;
				break;
		}
		
		if (_is_ignore_x == true)
		{
			vec.x = 0.0f;
		}
		
		if (_is_ignore_y == true)
		{
			vec.y = 0.0f;
		}
		
		return vec;
	}
	
	/// <summary>
	/// Raises every party character to the fixed priority 2754. cmd_pc_priority_reset puts them
	/// back on PRIORITY_BATTLE_CHARA.
	/// </summary>
	bool cmd_pc_priority_up()
	{
		for(int i = 0; i < m_party_ch.Count; i++)
		{
			m_party_ch[i].SetPriority(2754);
		}
		return true;
	}
	
	/// <summary>
	/// Y座標で並べ、その順にプライオリティを設定する
	/// </summary>
	public void FrontPCPriorityUp()
	{
		// Skips everything when partypos has fewer entries than the party, because the loop reads
		// partypos[i] for each character.
		int length = m_party_ch.Count;
		
		if (partypos.Length < length)
		{
			return;
		}
		
		List<IndexAndYpos> list = new List<IndexAndYpos>();
		
		for (int i = 0; i < length; i++)
		{
			IndexAndYpos iay = new IndexAndYpos(i, partypos[i].y);
			
			list.Add(iay);
		}
		
		list.Sort(IndexAndYpos.Compare);
		
		for (int i = 0; i < list.Count; i++)
		{
			// The rank in the sorted list is added to the base priority. With three characters
			// they get base+0, base+1 and base+2, in the order IndexAndYpos.Compare produces.
			m_party_ch[list[i].index].SetPriority(PRIORITY_BATTLE_CHARA + i);
		}
	}
	
	bool cmd_pc_priority_reset()
	{
		for(int i = 0; i < m_party_ch.Count; i++)
		{
			m_party_ch[i].SetPriority(PRIORITY_BATTLE_CHARA);
		}
		return true;
	}
	
	public void PCPriorityReset()
	{
		cmd_pc_priority_reset();
	}
	
	/// <summary>
	/// Only the first underscore-separated token of arg is used: "aboveeffect" gives 5001,
	/// "crimson" gives 4995, and anything else gives 2755. The initial 5000 is always replaced. The
	/// change applies to the action's first target only.
	/// </summary>
	bool cmd_you_priority_up(string arg)
	{
		string[] list = arg.Split('_');
		int priority = 5000;

		switch(list[0])
		{
		case "aboveeffect":
			priority = 5001;
			break;
		case "crimson":
			priority = 4995;
			break;
		default:
			priority = 2755;
			break;
		}
		
		BattleAction task = m_cmd_task[m_act_cnt];
		int index = task._you[0];

		if (10 <= index)
		{
			m_monsters[index - 10].SetPriority(priority);
		}
		else
		{
			m_party_ch[index].SetPriority(priority);
		}
		return true;
	}
	
	/// <summary>
	/// Restores the first target to the default monster or party priority, undoing
	/// cmd_you_priority_up.
	/// </summary>
	bool cmd_you_priority_reset()
	{
		BattleAction task = m_cmd_task[m_act_cnt];
		int index = task._you[0];

		if (10 <= index)
		{
			m_monsters[index - 10].SetPriority(PRIORITY_BATTLE_MONSTER);
		}
		else
		{				
			m_party_ch[index].SetPriority(PRIORITY_BATTLE_CHARA);
		}

		return true;
	}
	
	/// <summary>
	/// Raises the acting unit (_me[0]) to 5001.
	/// </summary>
	bool cmd_me_priority_up()
	{
		BattleAction task = m_cmd_task[m_act_cnt];
		int index = task._me[0];

		if (10 <= index)
		{
			m_monsters[index - 10].SetPriority(5001);
		}
		else
		{
			m_party_ch[index].SetPriority(5001);
		}
		return true;
	}
	
	bool cmd_me_priority_reset()
	{
		BattleAction task = m_cmd_task[m_act_cnt];
		int index = task._me[0];

		if (10 <= index)
		{
			m_monsters[index - 10].SetPriority(PRIORITY_BATTLE_MONSTER);
		}
		else
		{
			m_party_ch[index].SetPriority(PRIORITY_BATTLE_CHARA);
		}
		return true;
	}
	//======================================================================

	//======================================================================
	//一矢
	bool cmd_mons_one_arrow_init(string arg)
	{
		// The counter slot comes from the eighth token of arg, so arg needs at least eight
		// underscore-separated parts. The same arg goes to both effmvmul and the calc command.
		string[] chk_list = arg.Split('_');

		int idx	= int.Parse(chk_list[7]);
		mons_one_arrow_count[idx]=0;

		//表情
		m_cmds.Add("panse");
		m_cmds_arg.Add("68_me");

		//動かす
		m_cmds.Add("effmvmul");
		m_cmds_arg.Add(arg);

		//メインのコマンド
		m_cmds.Add("monsonearrowcalc");
		m_cmds_arg.Add(arg);

		return true;

	}
	
	//メインの処理
	bool cmd_mons_one_arrow_calc(string arg)
	{
		//アニメーション用カウンター
		string[] chk_list = arg.Split('_');

		// The counter reaches 1 on the first call. On the 7th call a miss/shield-only sound is
		// queued for the target. The 8th call resets the counter and returns true.
		int idx	= int.Parse(chk_list[7]);

		mons_one_arrow_count[idx]++;
		
		if(mons_one_arrow_count[idx] == 7)
		{
			m_cmds.Add("missandshieldonly_panse");
			m_cmds_arg.Add("74_you");
		}
		
		//一通り演出が終わった時の処理
		if(7 < mons_one_arrow_count[idx])
		{
			mons_one_arrow_count[idx] = 0;
			return true;
		}

		return false;
	}


	//しっぽ
	//初期処理
	bool cmd_mons_shippo_init(string arg)
	{
		// The first token is both the target index and the counter slot. The same target gets a
		// sound unless IsMikiri is true, then a flip and a backward decelerating hop of -50 over 5
		// steps if IsMotion allows, then a damage shake, then the calc command.
		string[] chk_list = arg.Split('_');
		
		int target_index = int.Parse(chk_list[0]);

		mons_shippo_count[target_index] = 0;

		int idx = int.Parse(chk_list[0]);
        
		//見切りでなければSEを鳴らす
		if(IsMikiri(idx) == false)
		{
			string pararm = "70_" + chk_list[0] + "_you";
			m_cmds.Add("tgtse");
			m_cmds_arg.Add(pararm);
		}
		
		if (IsMotion(target_index, true)) {
			m_cmds.Add("missonly_flip");
			string pararm = "you_" + chk_list[0] + "_hor_force";
			m_cmds_arg.Add(pararm);
			
		}

		//バックステップの動き
		if (IsMotion(target_index, true))
		{
			string mv_param = "you_5_0_-50_0_" + chk_list[0];

			m_cmds.Add("tgtmvgensoku");
			m_cmds_arg.Add(mv_param);
		}

		string dmg_arg = "10.0_0_" + chk_list[0] + "_none_notfixy";
		m_cmds.Add("tgtdmg");
		m_cmds_arg.Add(dmg_arg);
		
		//メインの処理
		m_cmds.Add("monsshippocalc");
		m_cmds_arg.Add(arg);

		return true;		
	}
	
	//メインの処理
	bool cmd_mons_shippo_calc(string arg)
	{
		// The counter starts at 0 and is incremented after the checks, so the sequence takes 11
		// calls: counts 0 through 10.
		string[] chk_list = arg.Split('_');
		
		int target_index = int.Parse(chk_list[0]);

		// Count 1: the shield follow command is queued for this target.
		if(mons_shippo_count[target_index] == 1)
			AddCommand("followshield", target_index.ToString());
		
		//せーの
		if(mons_shippo_count[target_index] == 5)
		{
			// Count 5: the flip is cleared and the target accelerates back to offset 0 over 3
			// steps.
			if (IsMotion(target_index, true)) {
				m_cmds.Add("missonly_flip");
				string mv_param = "you_" + target_index.ToString() + "_none_force";
				m_cmds_arg.Add(mv_param);
				
			}

			if (IsMotion(target_index, true))
			{
				string mv_param = "you_3_0_0_0_" + target_index.ToString();

				m_cmds.Add("tgtmvkasoku");
				m_cmds_arg.Add(mv_param);
			}
		}

		//揺らす動き
		int loop_start = 8;
		int loop_end = 9;
		// Counts 8 and 9 alternate the target between y offset -2 and 0 in single steps, giving a
		// short shake.
		if(loop_start <= mons_shippo_count[target_index] &&
			mons_shippo_count[target_index] <= loop_end)
		{
			if((mons_shippo_count[target_index]-loop_start)%2 == 0)
			{
				if (IsMotion(target_index, true))
				{
					string mv_param = "you_0_0_" + (-2).ToString() + "_0_" + target_index.ToString();

					m_cmds.Add("tgtmv");
					m_cmds_arg.Add(mv_param);
				}
			}
			else
			{
				if (IsMotion(target_index, true))
				{
					string mv_param = "you_0_0_" + 0.ToString() + "_0_" + target_index.ToString();

					m_cmds.Add("tgtmv");
					m_cmds_arg.Add(mv_param);
				}
			}
		}

		// Count 10 ends the sequence and resets the counter for the next use.
		if(10 <= mons_shippo_count[target_index])
		{
			mons_shippo_count[target_index] = 0;
			return true;
		}
		mons_shippo_count[target_index]++;
		return false;
	}
	
	//体落としの初期処理
	bool cmd_mons_taiotoshi_init(string arg)
	{
		// The actor first moves to offset (20, 0) over 3 steps, then the calc command runs for the
		// target in the first token.
		string[] chk_list = arg.Split('_');
		
		int idx = int.Parse (chk_list[0]);
		mons_taiotoshi_count [idx] = 0;
		
		//移動
		m_cmds.Add("mv");
		m_cmds_arg.Add("me_3_20_0_0");
		
		//メインの処理
		m_cmds.Add("monstaiotoshicalc");
		m_cmds_arg.Add(arg);
		
		return true;		
	}
	
	//体落としのメインの処理
	bool cmd_mons_taiotoshi_calc(string arg)
	{
		// Runs counts 0 through 22. A whiff command goes at 0. The target is lifted (-100 over 7
		// steps, with a screen shake) at 3. At 10 it is slammed back with a sound and a flip. It
		// wobbles from 14 to 20, the actor returns at 20, and at 22 the flip is cleared and the
		// counter reset.
		string[] chk_list = arg.Split('_');

		int target_index = int.Parse(chk_list[0]);
		
		//カラブリ
		if(mons_taiotoshi_count[target_index] == 0)
			AddCommand("karaburi", string.Empty);
		//浮かせるところ
		if(mons_taiotoshi_count[target_index] == 3 && IsMissAll())
		{
			//ミスだったら強制的に次の処理へ
			mons_taiotoshi_count[target_index] = 18;
		}

		// When every attack missed, the jump to 18 above comes first, so this count-3 check fails
		// and the lift never happens.
		if(mons_taiotoshi_count[target_index] == 3 && IsMotion(target_index, true))
		{
			string mv_param = "you_7_0_-100_0_" + target_index.ToString();

			m_cmds.Add("tgtmvgensoku");
			m_cmds_arg.Add(mv_param);
			string str = "5.0_0";
			m_cmds.Add("dmgconstshake");
			m_cmds_arg.Add(str);
		}
		
		//叩きつけの処理
		if(mons_taiotoshi_count[target_index] == 10 && IsMotion(target_index, true))
		{
			//音を鳴らす
			string echo = "117_" + target_index.ToString() + "_you";
			m_cmds.Add("tgtse");
			m_cmds_arg.Add(echo);

			if (IsMotion(target_index, true)) {
				m_cmds.Add("flip");
				m_cmds_arg.Add("you_" + target_index.ToString() + "_hor");
				
			}
			string mv_param = "you_3_0_0_0_" + target_index.ToString();
			m_cmds.Add("tgtmvkasoku");
			m_cmds_arg.Add(mv_param);
		}

		// From 14 to 20 each step alternates y offset 0 on even counts and -3 on odd counts. After
		// a miss this is skipped, because IsMotion is false for missed targets.
		bool dropping_flag = 14 <= mons_taiotoshi_count[target_index] &&
							mons_taiotoshi_count[target_index] <= 20;

		//揺れながら落ち始める
		//ミス時は実行しない
		if(dropping_flag && IsMotion(target_index, true))
		{
			string mv_param = (mons_taiotoshi_count[target_index] % 2 == 0) ?
				"you_1_0_0_0_" + target_index.ToString() :
					"you_1_0_-3_0_" + target_index.ToString();

			m_cmds.Add("tgtmv");
			m_cmds_arg.Add(mv_param);
		}
		
		//元に戻して終わる
		if(mons_taiotoshi_count[target_index] == 20)
		{
			m_cmds.Add("mv");
			m_cmds_arg.Add("me_3_0_0_0");
		}
		
		if(22 <= mons_taiotoshi_count[target_index])
		{
			if (IsMotion(target_index, true)) {
				m_cmds.Add("flip");
				m_cmds_arg.Add("you_" + target_index.ToString() + "_none");
				
			}
			mons_taiotoshi_count[target_index] = 0;
			return true;
		}
		mons_taiotoshi_count[target_index]++;
		return false;
	}
	
	//小刻みに動かす初期化処理
	bool cmd_mons_movekokizami_init(string arg)
	{
		// Only the main counter is reset here. The calc command resets
		// mons_movekokizami_stop_count when it finishes.
		mons_movekokizami_count = 0;
		
		m_cmds.Add("monsmovekokizamicalc");
		m_cmds_arg.Add(arg);

		return true;
	}
	//小刻みに動かす処理
	//1キャラ4コマンドの流れ
	//切り替わりのフレーム数が終わったと判定した時に
	//最初に戻して終わり。
	bool cmd_mons_movekokizami(string arg)
	{
		// Each target gets a four-pose cycle on counter % 4: 0 is rest, 1 is y -5, 2 is (5, -5),
		// and 3 is y -5. While the counter is 1, the next two calls only advance stop_count and
		// return false, holding the first pose. For example, with a first token of 2, the call
		// that brings the counter to 8 queues a return to rest, clears both counters and returns
		// true.
		string[] chk_list = arg.Split('_');
		int party_num = int.Parse(chk_list[0]);

		//少し待つ処理
		if(mons_movekokizami_count == 1 && mons_movekokizami_stop_count <= 1)
		{
			mons_movekokizami_stop_count++;
			return false;
		}

		mons_movekokizami_count++;

		//切り替わりのフレーム数が終わったら戻して終了
		if(4 * party_num <= mons_movekokizami_count)
		{
			m_cmds.Add("mv");
			m_cmds_arg.Add("me_1_0_0_0");

			mons_movekokizami_count = 0;
			mons_movekokizami_stop_count = 0;

			return true;
		}

		//標準的な場所
		if(mons_movekokizami_count % 4 == 0)
		{
			m_cmds.Add("mv");
			m_cmds_arg.Add("me_1_0_0_0");
		}
		//下に動かす処理
		if(mons_movekokizami_count % 4 == 1)
		{
			m_cmds.Add("mv");
			m_cmds_arg.Add("me_1_0_" + (-5f).ToString()+ "_0");
		}
		//右下に動かす処理
		if(mons_movekokizami_count % 4 == 2)
		{
			m_cmds.Add("mv");
			m_cmds_arg.Add("me_1_" +
							5f.ToString() + "_" +
							(-5f).ToString() + "_0");
		}
		//下に戻す処理
		if(mons_movekokizami_count % 4 == 3)
		{
			m_cmds.Add("mv");
			m_cmds_arg.Add("me_1_0_" + (-5f).ToString()+ "_0");
		}

		return false;
	}

	//レプウケンの処理
	bool cmd_reppuu_zurashi_init(string arg)
	{
		//レプウケン演出
		reppuu_zurashi_count = 0;
		
		// The calc command reads its targets from the current action, not from arg.
		m_cmds.Add("reppuuzurashicalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}
	
	/// <summary>
	/// Starts one wind effect per call for the next target in _you, skipping missed targets. Each
	/// effect is placed at that target's null point B and given a damage shake. Effects and bee
	/// entries are indexed by position in _you, not by actor index. Finished effects are terminated
	/// each call. The routine returns true once no effect is left and every target has been
	/// visited. With an empty _you list it returns true on the first call.
	/// </summary>
	bool cmd_reppuu_zurashi_calc(string arg)
	{
		BattleAction action = m_cmd_task[m_act_cnt];
		List<int> chk_list = action._you;
		int party_num = chk_list.Count;
		
		//対象位置
		Vector2 target_pos = Vector2.zero;
		
		//レプウケン演出
		if(reppuu_zurashi_count < party_num && !action._miss[reppuu_zurashi_count])
		{
			int idx = chk_list[reppuu_zurashi_count];

			bee[reppuu_zurashi_count] = new BattleEffectEvangelion();
			bee[reppuu_zurashi_count].idx = idx;
			bee[reppuu_zurashi_count].nullPosType = NullPosType.B;
			target_pos = GetNullPos(bee[reppuu_zurashi_count], false, 0);
			
			//エフェクトの生成
			btlEff[reppuu_zurashi_count] = new SSObject();
			
			btlEff[reppuu_zurashi_count].Load("effect/wpn_060_reppuken.ssb", true);
			btlEff[reppuu_zurashi_count].SetPriority(5000);
			btlEff[reppuu_zurashi_count].SetVisible(true);
			btlEff[reppuu_zurashi_count].SetLoop(false);
			btlEff[reppuu_zurashi_count].SetScale(1.0f, 1.0f);
			btlEff[reppuu_zurashi_count].PlayBattleEff(0);
			btlEff[reppuu_zurashi_count].SetPos(target_pos.x, target_pos.y);
			
			//振動
			m_cmds.Add("tgtdmg");
			string rep_pressure = "20.0_0_" + reppuu_zurashi_count.ToString();
			m_cmds_arg.Add(rep_pressure);
		}
		
		//終了しているかどうか
		bool after_calc = true;
		for(int i=0;i<party_num; ++i)
		{
			//nullチェック
			if(btlEff[i] == null)
				continue;
			
			//描画処理が終わっていたら削除
			if(btlEff[i].IsEnd())
			{
				btlEff[i].SetVisible(false);
				btlEff[i].Term();
				btlEff[i] = null;
				continue;
			}

			after_calc = false;
		}

		// For three targets, count must reach 2 and all three effects must have ended before the
		// counter is reset.
		if(after_calc && party_num - 1 <= reppuu_zurashi_count)
		{
			//レプウケンの初期化
			reppuu_zurashi_count = 0;
			return true;
		}
		
		reppuu_zurashi_count++;
		return false;		
	}	

	//いのちのみずの初期処理
	bool cmd_mons_inochinomizu_init(string arg)
	{
		mons_inochinomizu_count = 0;

		m_cmds.Add("monsinochinomizucalc");
		m_cmds_arg.Add(arg);

		return true;
	}
	
	//メインの処理
	bool cmd_mons_inochinomizu_calc(string arg)
	{
		// The first token selects the inochi variant; anything else takes the other path. The
		// second token is the level, clamped to index 0–2, so "inochi_5" uses index 2. Monster
		// targets get cut-in effects via monplay; party targets get effects via emplay. The
		// sequence runs from count 0 up to time.
		string[] chk_list = arg.Split('_');
		
		BattleAction action = m_cmd_task[m_act_cnt];
		int target_index = action._you[0];
		bool is_monster = (10 <= target_index);
		bool is_inochi = (chk_list[0] == "inochi");
		int drop_v_idx = Mathf.Clamp(int.Parse(chk_list[1]) - 1, 0, 2);

		if(mons_inochinomizu_count == 0)
		{
			// NPC攻撃ならばカットイン
			if(is_monster)
			{
				//カットイン切り替え
				int[] cut_in_ids = new int[]{99, // v1 CI
											100, // v2 CI
											101}; // v3 CI

				int[] em_ids = new int[]{105,
										105,
										105};

				int cut_in_id = (is_inochi) ? cut_in_ids[drop_v_idx] : em_ids[drop_v_idx];
				//表示
				m_cmds.Add("monplay");
				string pararm_toropi = cut_in_id.ToString() + "_0_you_0_" + 0.ToString();
				m_cmds_arg.Add(pararm_toropi);
			}
			else
			{
				int[] em_playkey = new int[]{13, // v1 EM
											 14,
											 INVERT_HANTEN}; // v3 EM

				int[] em_ids = new int[]{16,
										 16,
										 16};
				
				int em_id = (is_inochi) ? em_playkey[drop_v_idx] : em_ids[drop_v_idx];
				
				//表示
				AddCommand("emplay", em_id.ToString() + "_0_you");
			}
		}
		
		//モーション中演出
		if(is_inochi)
		{
			// At most 4 drops are used here, with a sound every 3 counts (0, 3, 6, 9). A fade is
			// queued between drops but not after the last one.
			int drop_num = Mathf.Min(MONS_INOCHINOMIZU_DROP_NUM[drop_v_idx], 4);

			for(int i=0; i<drop_num; ++i)
			{
				if(mons_inochinomizu_count == i * 3) // 0, 3, 6, 9
				{
					AddCommand("panse", "4_you");
				}
				
				if(i == drop_num - 1)
				{
					break;
				}

				if(mons_inochinomizu_count == i * 3 + 3) // 3, 6, 9
				{
					AddCommand("fadese", "4_33");
				}
			}
		}
		else if(mons_inochinomizu_count == 0)
		{
			AddCommand("panse", "4_you");
		}

		if(mons_inochinomizu_count == 0)
		{
			// NPC攻撃ならば裏エフェクト再生
			if(is_monster)
			{
				//裏カットイン切り替え
				int[] cut_in_mags = new int[]{102, // v1 裏CI
											103, // v2 裏CI
											104}; // v3 裏CI

				int[] em_mags = new int[]{106,
										 106,
										 106};

				int cut_in_mag = (is_inochi) ? cut_in_mags[drop_v_idx] : em_mags[drop_v_idx];
				//表示
				m_cmds.Add("monplayunder");
				string pararm_min = cut_in_mag.ToString() + "_0_you_0_" + 0.ToString();
				m_cmds_arg.Add(pararm_min);
			}
			else
			{
				//裏エフェクトここから
				int[] em_mags = new int[]{209, // v1 裏EM
										  210,
										  211}; // v3 裏EM
				
				int[] em_ids = new int[]{212,
										 212,
										 212};
				
				int em_id = (is_inochi) ? em_mags[drop_v_idx] : em_ids[drop_v_idx];
				
				//裏表示
				AddCommand("emplay", em_id.ToString() + "_0_you");
				AddCommand("prio", "em_" + em_id.ToString() + "_actchr");
			}
		}
		
		if(is_inochi)
		{
			// This loop uses the full drop count without the cap of 4. Hit sounds fall at 13 + 3i
			// and stop sounds four counts later, with no stop after the last drop.
			int drop_num = MONS_INOCHINOMIZU_DROP_NUM[drop_v_idx];

			for(int i=0;i<drop_num; ++i)
			{
				if(mons_inochinomizu_count == 13 + i * 3) // 13, 16, 19, ...
				{
					AddCommand("panse", "5_you");
				}

				if(i == drop_num - 1)
				{
					break;
				}
				
				if(mons_inochinomizu_count == 13 + i * 3 + 4) // 17, 20, 23, ...
				{
					AddCommand("fixedstopoldestse", "5");
				}
			}
		}
		else if(mons_inochinomizu_count == MON_DETARAME_HIT_FRAME)
		{
			AddCommand("panse", "5_you");
		}

		int[] inochi_kaifuku_frames = new int[]{INOCHI_KAIFUKU_FRAME_LV1, 49, INOCHI_KAIFUKU_FRAME_LV3};
		int[] shinpi_kaifuku_frames = new int[]{SHINPI_KAIFUKU_FRAME, SHINPI_KAIFUKU_FRAME, SHINPI_KAIFUKU_FRAME};
		// The recovery cut-in frame depends on variant and level. It is shown only for monster
		// targets, while the recovery sounds below play for both.
		int fukkou_id = is_inochi ? inochi_kaifuku_frames[drop_v_idx] : shinpi_kaifuku_frames[drop_v_idx];

		//回復演出
		if(mons_inochinomizu_count == fukkou_id && is_monster)
		{
			//カットイン切り替え
			int[] cut_in_ids = new int[]{109, // v1 CI追加演出
										110, // v2 CI追加演出
										111}; // v3 CI追加演出

			int[] em_ids = new int[]{112,
									112,
									112};

			int cut_in_id = (is_inochi) ? cut_in_ids[drop_v_idx] : em_ids[drop_v_idx];
			//表示
			m_cmds.Add("monplay");
			string pararm_shuten = cut_in_id.ToString() + "_0_you";
			m_cmds_arg.Add(pararm_shuten);
		}

		int[] drop_fukkou_ids = new int[]{138, 7, 7};
		int[][] drop_fukkou_flame = new int[][]{new int[]{INOCHI_KAIFUKU_FRAME_LV1},
												new int[]{50, INOCHI_KAIFUKU_FRAME_LV3},
												new int[]{59, 73}};

		if (is_inochi)
		{
			// For the inochi variant, recovery sounds play on every frame in the level's list. For
			// example, level 3 plays them at 59 and 73.
			if(drop_fukkou_flame[drop_v_idx].Contains(mons_inochinomizu_count))
			{
				AddCommand("fadese", drop_fukkou_ids[drop_v_idx].ToString() + "_100");
				AddCommand("panse", drop_fukkou_ids[drop_v_idx].ToString() + "_you");
			}
		}
		else if(mons_inochinomizu_count == SHINPI_KAIFUKU_FRAME)
		{
			AddCommand("panse", "110_you");
		}

		//終了のコマンド
		int time = is_inochi ? Mathf.Max(fukkou_id, drop_fukkou_flame[drop_v_idx].Max()) : 46;
		if(time <= mons_inochinomizu_count)
		{
			//初期化して終わる
			mons_inochinomizu_count = 0;
			return true;
		}
		mons_inochinomizu_count++;
		
		return false;		
	}

	bool cmd_mons_alltgtse_init(string arg)
	{
		string[] chk_list = arg.Split('_');

		// Uses the third token as the counter slot, or slot 0 when arg has fewer than three
		// tokens.
		int idx = (chk_list.Length < 3) ? 0 : int.Parse(chk_list[2]);
		
		// A positive counter means this slot is already running, so the command finishes without
		// queuing a second calc.
		if(0 < alltgtse_count[idx])
		{
			return true;
		}
		
		// Every slot of both counter arrays is cleared before a new run is queued, not only the
		// selected slot.
		for (int i = 0; i < alltgtse_count.Length; ++i)
		{
			alltgtse_count[i] = 0;
		}

		for (int i = 0; i < alltgtse_target_count.Length; ++i)
		{
			alltgtse_target_count[i] = 0;
		}
		
		m_cmds.Add("alltgtsecalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}

	//======================================================================
}
