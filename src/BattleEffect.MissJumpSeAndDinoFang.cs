/*
 * Command handlers for the battle-effect player. They branch on the miss, shield, invalid and side
 * data of the current BattleAction, play or stop sound effects, and drive weapon animations made
 * of several parts. Most handlers read the current action from m_cmd_task[m_act_cnt] or GetTask().
 * They queue follow-up work by appending a name to m_cmds and its argument to m_cmds_arg, so the
 * two lists stay index-aligned. The jump handlers share one pattern: a numeric argument sets
 * frame_cnt, then FindJp scans the active animation timeline for a jp tag and overrides frame_cnt
 * when it finds one. The animation handlers come in pairs: an init step creates SSObjects in
 * multi_sso and queues a calc step, which returns false while the effect continues and true after
 * it has cleaned up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class BattleEffect
{
	#region cmd_if_all_unit_miss_ignore2
	// Swordstorm15_Hit用
	private bool cmd_if_all_unit_miss_ignore2( string cmd, string arg )
	{
		BattleAction battleAction = m_cmd_task[ m_act_cnt ];
		// Splits arg on underscores, rejoins every part but the last with '_' into arg1, and
		// parses the last part as a target index. Example: arg "hit_a_3" gives arg1 "hit_a" and
		// idx 3.
		string[] args = arg.Split( new char[]{'_'} );
		string arg1 = string.Empty;
		for ( int i=0; i<args.Length-1; i++ )
		{
			arg1 += args[i];
			if ( i == args.Length-2 ) break;
			arg1 += '_';
		}
		int idx = int.Parse( args[args.Length-1] );
		// pos is where that target sits inside _you, and the same position indexes _miss and is
		// looked up in _shield. The index must be present in _you, because a position of -1 cannot
		// index _miss.
		int pos = battleAction._you.IndexOf( idx );
		if ( battleAction._miss[pos] == false && battleAction._shield.Contains(pos) == false )
		{
			// Only the part after the first underscore of cmd is queued, paired with arg1.
			// Example: cmd "if_hiteffect" queues "hiteffect".
			string[] cmds = cmd.Split( new char[]{'_'} );
			m_cmds.Add( cmds[1] );
			m_cmds_arg.Add( arg1 );
		}
		return true;
	}
	#endregion

	#region cmd_if_all_unit_miss_ignore_at_effect
	// Swordstorm15_Missの時に出す、Missのエフェクトを出さない。
	private bool cmd_if_all_unit_miss_ignore_at_effect( string cmd, string arg )
	{
		// Each Exists check can be met by a different target. The command is queued when at least
		// one target is not missed, at least one has AvoidType.NONE, at least one is not invalid,
		// and no shield entries exist. With an empty _miss the first check is false, so nothing is
		// queued.
		bool status1 = m_cmd_task[m_act_cnt]._miss.Exists( it => it == false );
		bool status2 = m_cmd_task[m_act_cnt]._avoid.Exists( it => it == AvoidType.NONE );
		bool status3 = m_cmd_task[m_act_cnt]._is_invalid.Exists( it => it == false );
		bool status4 = ( m_cmd_task[m_act_cnt]._shield.Count == 0 );
		if ( status1 && status2 && status3 && status4 )
		{
			string[] cmds = cmd.Split( new char[]{'_'} );
			m_cmds.Add( cmds[1] );
			m_cmds_arg.Add( arg );
		}
		return true;
	}
	#endregion

	#region cmd_jump_when_all_unit_miss
	/// <summary>
	/// 全てMissなら指定フレーム飛ぶ処理
	/// </summary>
	private bool cmd_jump_when_all_unit_miss(string arg)
	{
		//アクションを取得
		BattleAction ba = GetTask();
		//フェイタルの呪文だった場合
		if (ba._skill_id == (int)SpellID.FEI)
		{
			//モンスターのBattleActionだった場合
			if (ba._animationType == (int)BattleAction.AnimType.ENEMY_SKILL && ba._mikiri.Count == 1)
			{
				// For an enemy-skill FEI action with exactly one _mikiri entry, the jump is taken
				// without looking at _miss at all.
				int result;
				string jumpTag = string.Empty;
				// A numeric arg sets frame_cnt directly, and any other arg longer than one
				// character becomes a label. A numeric arg leaves jumpTag empty, so FindJp then
				// matches any jp tag and, if one exists, replaces the number.
				if (int.TryParse(arg, out result))
				{
					frame_cnt = result;
				}
				else
				{
					if (1 < arg.Length)
					{
						jumpTag = arg;
					}
				}
				int jp = FindJp(jumpTag);
				if (jp != -1)
				{
					frame_cnt = jp;
				}
			}
			//味方のBattleActionだった場合
			else if (ba._miss.All(a =>
				{
					// The predicate is a == true, so this branch runs only when every target
					// missed. An empty _miss list also passes, since All is true when there are no
					// elements.
					bool f = true;
					return a == f;
				}))
			{
				int result;
				string jumpTag = string.Empty;
				if (int.TryParse(arg, out result))
				{
					frame_cnt = result;
				}
				else
				{
					if (1 < arg.Length)
					{
						jumpTag = arg;
					}
				}
				int jp = FindJp(jumpTag);
				if (jp != -1)
				{
					frame_cnt = jp;
				}
			}
		}
		//フェイタル以外の入っていた場合
		else if (ba._miss.All(a =>
			{
				// Non-FEI actions use the same all-miss rule and the same number-or-label jump as
				// the ally branch above.
				bool f = true;
				return a == f;
			}))
		{
			int result;
			string jumpTag = string.Empty;
			if (int.TryParse(arg, out result))
			{
				frame_cnt = result;
			}
			else
			{
				if (1 < arg.Length)
				{
					jumpTag = arg;
				}
			}
			int jp = FindJp(jumpTag);
			if (jp != -1)
			{
				frame_cnt = jp;
			}
		}
		return true;
	}

	private bool cmd_jump_when_all_unit_shield(string arg)
	{
		BattleAction ba = GetTask();
		// Any nonzero entry in _shield leaves frame_cnt untouched. An empty list, or one holding
		// only zeros, takes the jump using the same number-or-label rule as
		// cmd_jump_when_all_unit_miss.
		if (ba._shield.Exists(it => it != 0))
		{
			return true;
		}
		int result;
		string jumpTag = string.Empty;
		if (int.TryParse(arg, out result))
		{
			frame_cnt = result;
		}
		else
		{
			if (1 < arg.Length)
			{
				jumpTag = arg;
			}
		}
		int jp = FindJp(jumpTag);
		if (jp != -1)
		{
			frame_cnt = jp;
		}
		return true;
	}
	#endregion

	#region cmd_jump_when_all_unit_mukou
	private bool cmd_jump_when_all_unit_mukou(string arg)
	{
		BattleAction ba = GetTask();
		// Returns early when at least one target is valid, so the jump happens only when every
		// _is_invalid entry is true or the list is empty.
		if (ba._is_invalid.Exists(it => !it))
		{
			return true;
		}
		int result;
		string jumpTag = string.Empty;
		if (int.TryParse(arg, out result))
		{
			frame_cnt = result;
		}
		else
		{
			if (1 < arg.Length)
			{
				jumpTag = arg;
			}
		}
		int jp = FindJp(jumpTag);
		if (jp != -1)
		{
			frame_cnt = jp;
		}
		return true;
	}
	#endregion

	#region IsMissAll
	/// <summary>
	/// 全てMissならtrueを返す、1個でもHitしていたらfalseを返す
	/// </summary>
	private bool IsMissAll()
	{
		BattleAction ba = GetTask();
		// This is the same all-miss test the jump and karaburi handlers write inline. It returns
		// true for an empty _miss list.
		return ba._miss.All(a =>
			{
				bool f = true;
				return a == f;
			});
	}
	#endregion

	#region cmd_jump_when_enemy_konran
	private bool cmd_jump_when_enemy_konran(string arg)
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		// Jumps only when both the first actor index and the first target index are 10 or higher.
		// An index below 10 on either side ends the command without moving frame_cnt. Comments
		// elsewhere in the class treat indexes of 10 and above as the monster side.
		if (ba._me[0] < 10)
		{
			return true;
		}
		if (ba._you[0] < 10)
		{
			return true;
		}
		JumpToFrame(arg);
		return true;
	}
	#endregion

	#region JumpToFrame
	private void JumpToFrame(string arg)
	{
		int result;
		// A numeric arg sets frame_cnt. A non-numeric arg is not used as a label.
		if (int.TryParse(arg, out result))
		{
			frame_cnt = result;
		}
		//jpタグがあったら飛ぶ
		if (FindJp( ) != -1)
		{
			frame_cnt = FindJp( );
		}
	}
	#endregion

	#region cmd_jump_yukidaruma
	private bool cmd_jump_yukidaruma(string arg)
	{
		BattleAction ba = GetTask();
		//食らったのが雪だるま以外ならイベント再生しない
		if (ba._skill_id != (int)SpellID.YUKI_DARUMA)
		{
			return true;
		}
		int result;
		// Frame selection matches JumpToFrame: the numeric frame is set first, then any unlabelled
		// jp match replaces it.
		if (int.TryParse(arg, out result))
		{
			frame_cnt = result;
		}
		//jpタグがあったら飛ぶ
		if (FindJp( ) != -1)
		{
			frame_cnt = FindJp( );
		}
		return true;
	}
	#endregion

	#region FindJp
	private int FindJp(string label = "")
	{
		BattleAction ba = GetTask();
		int jp = -1;
		// The timeline row is _animationNum + 2, and each column is one frame. The player table is
		// the default and is swapped for the enemy or formation table by animation type, so any
		// other type reads the player table.
		int numberCnt = ba._animationNum + 2;
		string[,] animTimeLine = m_animTimeLine_pc;
		switch (ba._animationType)
		{
			case (int)BattleAction.AnimType.PLAYER_SKILL:
				animTimeLine = m_animTimeLine_pc;
				break;
			case (int)BattleAction.AnimType.ENEMY_SKILL:
				animTimeLine = m_animTimeLine_mo;
				break;
			case (int)BattleAction.AnimType.FORM_SKILL:
				animTimeLine = m_animTimeLine_jn;
				break;
		}
		for (int i = 0; i < animTimeLine.GetLength(1); i++)
		{
			// Each cell holds tags separated by '/'. Each tag splits on ':' into a name and an
			// optional value, e.g. "jp:loop" or "jp".
			string[] labels = animTimeLine[numberCnt, i].Split('/');
			for (int j = 0; j < labels.Length; j++)
			{
				string[] split = labels[j].Split(':');
				if ("jp" == split[0])
				{
					// A label of two or more characters must equal the tag's value. A shorter
					// label accepts any jp tag, with or without a value.
					if (1 < label.Length)
					{
						if (2 <= split.Length && split[1] == label)
						{
							// The result is the frame one before the tagged column. Example: a
							// match in column 7 yields 6, and a match in column 0 yields -1, which
							// callers cannot tell apart from no match.
							jp = i - 1;
							// break leaves only the tag loop, and scanning continues across later
							// columns. When several columns match, the last one's frame is
							// returned.
							break;
						}
					}
					else
					{
						jp = i - 1;
						break;
					}
				}
			}
		}
		return jp;
	}
	#endregion

	#region cmd_phssoplay
	private bool cmd_phssoplay(string arg)
	{
		BattleAction ba = GetTask();
		//モンスターからPCへの攻撃の場合、SSO＿PCモンスターの逆
		if (ba._you[0] < 10)
		{
			//モンスターからPCへの攻撃の場合、SSOモンスター＿PCの逆再生
			AddCommand("ssorev", arg);
		}
		else
		{
			//PCからモンスターへの攻撃の場合、SSO＿PCモンスター
			AddCommand("ssoplay", arg);
		}
		return true;
	}
	#endregion
	#region cmd_karaburi_SE
	private bool cmd_karaburi_SE(string arg)
	{
		string[] args = arg.Split( new char[]{'_'} );
		BattleAction ba = GetTask();
		// All-miss test as in IsMissAll, so it is also true when _miss is empty.
		bool isMissAll = ba._miss.All(a =>
		{
			bool f = true;
			return a == f;
		});
		//ミスの時にだす(PCの時は自分の位置、それ以外は相手の位置でSEだす)
		if (isMissAll)
		{
			// Category-0 SE 221 plays at the actor's x for player skills. Otherwise it plays at
			// the first target's x, falling back to the actor when _you is null or empty.
			if (ba._animationType == (int)BattleAction.AnimType.PLAYER_SKILL)
			{
				SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._me[0]].x);
			}
			else
			{
				if (null != ba._you && 1 <= ba._you.Count)
				{
					SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._you[0]].x);
				}
				else
				{
					SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._me[0]].x);
				}
			}
		}
		if (isMissAll)
		{
			// Repeats start only when arg has at least two underscore parts ("count_interval").
			// The counter is reset before "karaburicalc" is queued so the calc step counts from
			// zero.
			if (2 <= args.Length)
			{
				karaburi_frame_count = 0;
				AddCommand("karaburicalc", arg);
			}
		}
		return true;
	}

	private bool cmd_karaburi_SE_calc(string arg)
	{
		string[] args = arg.Split( new char[]{'_'} );
		BattleAction ba = GetTask();
		// arg is "count_interval". The interval must be positive because it is used as both
		// modulus and divisor.
		int num_of_frames = int.Parse(args[0]);
		int frame_per_time = int.Parse(args[1]); // 何フレームおきに再生されるか
		karaburi_frame_count++;
		//frame_per_timeの分だけ鳴らす
		if (karaburi_frame_count % frame_per_time == 0)
		{
			if (ba._animationType == (int)BattleAction.AnimType.PLAYER_SKILL)
			{
				SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._me[0]].x);
			}
			else
			{
				if (null != ba._you && 1 <= ba._you.Count)
				{
					SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._you[0]].x);
				}
				else
				{
					SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._me[0]].x);
				}
			}
		}
		// cnt includes the sound already played by cmd_karaburi_SE. Example "3_4": calls 1-3 are
		// silent with cnt 1, call 4 plays with cnt 2, and call 8 plays with cnt 3. Call 8
		// therefore resets the counter and returns true after three sounds in total.
		int cnt = karaburi_frame_count / frame_per_time + 1;
		if (num_of_frames <= cnt)
		{
			karaburi_frame_count = 0;
			// 終了
			return true;
		}
		else
		{
			// 継続
			return false;
		}
	}

	private bool cmd_karaburi_SE2(string arg)
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		string[] args = arg.Split( new char[]{'_'} );
		// The first underscore part is passed to IsMiss as side. The sound position rule matches
		// cmd_karaburi_SE.
		int side = int.Parse(args[0]);
		if (IsMiss(side))
		{
			// PCの攻撃は攻撃側の位置でSE鳴らす
			if (ba._animationType == (int)BattleAction.AnimType.PLAYER_SKILL)
			{
				SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._me[0]].x);
			}
			else
			{
				if (null != ba._you && 1 <= ba._you.Count)
				{
					SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._you[0]].x);
				}
				else
				{
					SoundManager.PlaySEwithPos(Sound.getSeName(0, 221), m_position[ba._me[0]].x);
				}
			}
		}
		return true;
	}
	#endregion
	#region cmd_play_SE
	private bool cmd_play_SE(string arg)
	{
		//オープンイベントのアクションだったらSEはなし
		if (BattleWork.op_ev_btl_flag == true)
		{
			return true;
		}
		//シールドが出ている時はSEなし
		if (isShleldAppeared == true)
		{
			return true;
		}
		// arg is a single category-0 SE number. The event and other variants below use categories
		// 1 and 2 and check only the opening-event flag, not the shield.
		int se = int.Parse(arg);
		SoundManager.PlaySE(Sound.getSeName(0, se));
		return true;
	}
	#endregion

	#region cmd_fade_SE
	//今鳴ってるseのフェードアウト
	private bool cmd_fade_SE(string arg)
	{
		//オープンイベントのアクションだったらSEはなし
		if (BattleWork.op_ev_btl_flag == true)
		{
			return true;
		}
		string[] args = arg.Split( new char[]{'_'} );
		// arg is "se_fadetime". Both parts are parsed before the lookup, so a malformed fade time
		// fails even when nothing is playing.
		int se = int.Parse(args[0]);
		string sePath = Sound.getSeName(0, se);
		// The playing sound is found by "Sound/SE/" plus the category-0 name. If that SE is not
		// playing, nothing is stopped.
		CSound sound = SoundManager.m_SoundList_SE.GetPlayingSound("Sound/SE/" + sePath);
		int fade_time = int.Parse(args[1]);
		if (sound != null)
		{
			sound.Stop(fade_time);
		}
		return true;
	}
	#endregion

	#region cmd_play_event_SE
	private bool cmd_play_event_SE(string arg)
	{
		//オープンイベントのアクションだったらSEはなし
		if (BattleWork.op_ev_btl_flag == true)
		{
			return true;
		}
		int se = int.Parse(arg);
		SoundManager.PlaySE(Sound.getSeName(1, se));
		return true;
	}
	#endregion

	#region cmd_play_other_se
	private bool cmd_play_other_se(string arg)
	{
		//オープンイベントのアクションだったらSEはなし
		if (BattleWork.op_ev_btl_flag == true)
		{
			return true;
		}
		int se = int.Parse(arg);
		SoundManager.PlaySE(Sound.getSeName(2, se));
		return true;
	}
	#endregion

	#region cmd_skip_miss
	private bool cmd_skip_miss(string arg)
	{
		// After both lists are checked for null, only the first target's miss flag is read. The
		// method returns true in every case.
		if (null == m_cmd_task[m_act_cnt]._you || null == m_cmd_task[m_act_cnt]._miss)
		{
			return true;
		}
		if (m_cmd_task[m_act_cnt]._miss[0])
		{
			arg = string.Empty;
		}
		return true;
	}
	#endregion
	#region cmd_fixedstopse
	private bool cmd_fixedstopse(string arg)
	{
		string[] args = arg.Split(new char[]{'_'});
		// Only the first underscore part is used, as an SE number resolved through GetSeFilePath.
		// This method stops that path with StopSE, and cmd_fixedstopoldestse below calls
		// StopOldestSE on it.
		string filePath = GetSeFilePath(int.Parse(args[0]));
		SoundManager.StopSE(filePath);
		return true;
	}
	#endregion
	#region cmd_fixedstopoldestse
	private bool cmd_fixedstopoldestse(string arg)
	{
		string[] args = arg.Split(new char[]{'_'});
		string filePath = GetSeFilePath(int.Parse(args[0]));
		SoundManager.StopOldestSE(filePath);
		return true;
	}
	#endregion
	//パーティー攻撃用。優先度切り替え
	#region cmd_partyattack_setpriority
	private bool cmd_partyattack_setpriority(string arg)
	{
		BattleAction ba = GetTask();
		// A missing first actor or target becomes -1, which ends the command. _me and _you
		// themselves must not be null.
		int me = (0 < ba._me.Count) ? ba._me[0] : -1;
		int you = (0 < ba._you.Count) ? ba._you[0] : -1;
		if (me == -1 || you == -1)
		{ //自分か相手の座標がなかったら処理しない
			return true;
		}
		if (10 <= me || 10 <= you)
		{ //モンスター混乱だったら処理しない
			return true;
		}
		if (ba._animationType != (int)BattleAction.AnimType.PLAYER_SKILL)
		{//パーティ攻撃 or 一人飛び出して一周消える
			return true;
		}
		// Reached only for a player-skill action whose first actor and first target are both below
		// 10. The arg goes to "prio" unchanged.
		AddCommand("prio", arg);
		return true;
	}
	#endregion
	#region cmd_setpriority
	private bool cmd_setpriority(string arg)
	{
		// arg is "type_index_priority". Example: "sso_2_upact" sets m_sso_eff[2] to
		// REMAINDER_ACT_UP.
		string[] args = arg.Split(new char[]{'_'});
		string type = args[0];
		int index = int.Parse(args[1]);
		int priority;
		int result = 0;
		// A numeric third part is used directly as the priority. "downact" and "upact" map to the
		// two REMAINDER_ACT values, and any other word maps to SSO_MONS.
		if (int.TryParse(args[2], out result))
		{
			priority = result;
		}
		else
		{
			switch (args[2])
			{
				case "downact":
					priority = (int)SP_PRIORITY.REMAINDER_ACT_DOWN;
					break;
				case "upact":
					priority = (int)SP_PRIORITY.REMAINDER_ACT_UP;
					break;
				default:
					priority = (int)SP_PRIORITY.SSO_MONS;
					break;
			}
		}
		// Unknown types and null slots are skipped without effect. The index is not range-checked.
		switch (type)
		{
			case "sso":
				if (null != EffectData.m_sso_eff[index])
				{
					EffectData.m_sso_eff[index].SetPriority(priority);
				}
				break;
			case "em":
				if (null != EffectData.equal_magni_sso[index])
				{
					EffectData.equal_magni_sso[index].SetPriority(priority);
				}
				break;
			case "mon":
				if (null != EffectData.mons_eff[index])
				{
					EffectData.mons_eff[index].SetPriority(priority);
				}
				break;
		}
		return true;
	}
	#endregion

	#region offset_monster_arrow_startpos
	// ディフィートアロー専用pos
	private void offset_monster_arrow_startpos(ref Vector2 effect_pos, int datanum)
	{
		BattleAction action = m_cmd_task[m_act_cnt];
		int me = action._me[0];
		// Shifts the position by (-30, -15) in place, only for the DEFIAT_ARROW effect when the
		// first actor index is 10 or higher.
		if (datanum != (int)EffectID.DEFIAT_ARROW || me < 10) return;
		effect_pos.x += -30f;
		effect_pos.y += -15f;
	}
	#endregion

	#region cmd_trish_pcmodoru_init
	// PC戻り処理
	private bool cmd_trish_pcmodoru_init()
	{
		int me = m_cmd_task[m_act_cnt]._me[0];
		if (10 <= me)
		{ //誰がスキル打ったか
			return true;
		}
		// The counter is cleared before "trishpcmodorucalc" is queued, so the calc step's
		// checkpoints start from call 1.
		pcmodoru_frame_count = 0;
		AddCommand("trishpcmodorucalc", string.Empty);
		return true;
	}
	private bool cmd_trish_pcmodoru()
	{
		int me = m_cmd_task[m_act_cnt]._me[0];
		if (10 <= me)
		{ //誰がスキル打ったか
			return true;
		}
		// Checkpoints fall on calls 1, 6 and 18, which queue chr and mv commands, and call 28
		// queues "end" and finishes. The counter rises before the IsNoneMoveBeforeBattle checks.
		// If one of them returns early, that checkpoint's commands are not queued on any later
		// call.
		pcmodoru_frame_count++;
		if (pcmodoru_frame_count == 1)
		{
			if (IsNoneMoveBeforeBattle())
				return false;
			AddCommand("chr", "26");
		}
		if (pcmodoru_frame_count == 6)
		{
			if (IsNoneMoveBeforeBattle())
				return false;
			AddCommand("mv", "me_12_0.0_0.0_50.0");
			AddCommand("chr", "8");
		}
		if (pcmodoru_frame_count == 18)
		{
			if (IsNoneMoveBeforeBattle())
				return false;
			AddCommand("chr", "6");
		}
		if (pcmodoru_frame_count == 28)
		{
			pcmodoru_frame_count = 0;
			AddCommand("end",string.Empty);
			return true;
		}
		return false;
	}
	#endregion

	#region cmd_jikansa_init
	private bool cmd_jikansa_init(string arg)
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		List<int> me = ba._me;
		// Slot 0 of multi_sso holds this effect, placed on the second actor, so _me needs at least
		// two entries. The y offset of -22 matches the other weapon effects.
		multi_sso[0] = new SSObject();
		multi_sso[0].Load("effect/wpn_001_jikansa.ssb", true);
		multi_sso[0].SetVisible(true);
		multi_sso[0].SetScale(2.25f, 2.25f);
		multi_sso[0].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_UP);
		multi_sso[0].SetPos(m_position[me[1]].x, m_position[me[1]].y - 22f);
		multi_sso[0].SetLoop(false);
		SetDispFormSkillForWeapon(multi_sso[0], me[1]);
		// The counter is reset before "jikansacalc" is queued, because the calc step times its
		// priority changes from it.
		jikansaFrameCounter = 0;
		m_cmds.Add("jikansacalc");
		m_cmds_arg.Add(arg);
		return true;
	}
	#endregion

	#region cmd_jikansa
	private bool cmd_jikansa(string arg)
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		jikansaFrameCounter++;
		multi_sso[0].SetPos(m_position[ba._me[1]].x, m_position[ba._me[1]].y - 22f);
		int animIdx = multi_sso[0].m_cur_anim_idx;
		// For spear animation indexes, the effect drops behind at call 4 and returns to the front
		// at call 26.
		if (formskillYariAnimIdx.Contains(animIdx))
		{
			if (jikansaFrameCounter == 4)
			{
				multi_sso[0].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_DOWN);
			}
			if (jikansaFrameCounter == 26)
			{
				multi_sso[0].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_UP);
			}
		}
		// Once the animation ends, the object is hidden and terminated, the counter is reset, and
		// true is returned. Until then the step returns false.
		if (multi_sso[0].IsEnd())
		{
			jikansaFrameCounter = 0;
			multi_sso[0].SetVisible(false);
			multi_sso[0].Term();
			return true;
		}
		return false;
	}
	#endregion

	#region cmd_xkougeki_init
	private bool cmd_xkougeki_init( string arg )
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		List<int> spell = ba._use_spell;
		// arg is the first of two consecutive multi_sso slots. The slot number also indexes _me
		// and _use_spell, so both lists need entries at arg and arg+1. Example: "0" uses slots 0
		// and 1 for actors _me[0] and _me[1].
		int sso1 = int.Parse( arg );
		for( int i=0; i<2; i++ )
		{
			xkougekiCounter[i] = 0;
			int idx = sso1+i;
			multi_sso[idx] = new SSObject();
			multi_sso[idx].Load( "effect/wpn_002_xkougeki.ssb", true );
			multi_sso[idx].SetVisible(true);
			multi_sso[idx].SetScale( 2.25f, 2.25f );
			multi_sso[idx].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_UP);
			multi_sso[idx].SetPos( m_position[ba._me[idx]].x, m_position[ba._me[idx]].y - 22f );
			multi_sso[idx].SetLoop( false );

			// The weapon kind picks the animation number and the SE helper. Unlisted kinds fall
			// back to animation 9 with SeSaveKen, the same as SWORD.
			switch ((BattleLogic.kind_id_item_kind)spell[idx])
			{
				case BattleLogic.kind_id_item_kind.AXE:
					multi_sso[idx].PlayBattleEff( 0 );
					SeSaveOno();
					break;
				case BattleLogic.kind_id_item_kind.CLUB:
				case BattleLogic.kind_id_item_kind.STUFF:
					multi_sso[idx].PlayBattleEff( 1 );
					SeSaveKonbou();
					break;
				case BattleLogic.kind_id_item_kind.SHAMSHIR:
					multi_sso[idx].PlayBattleEff( 2 );
					SeSaveDaiken();
					break;
				case BattleLogic.kind_id_item_kind.SCIMITAR:
					multi_sso[idx].PlayBattleEff( 3 );
					SeSaveKen();
					break;
				case BattleLogic.kind_id_item_kind.GREAT_SWORD:
				case BattleLogic.kind_id_item_kind.BASTARD:
					multi_sso[idx].PlayBattleEff( 4 );
					SeSaveDaiken();
					break;
				case BattleLogic.kind_id_item_kind.FLEURET:
				case BattleLogic.kind_id_item_kind.RAIPIER:
					multi_sso[idx].PlayBattleEff( 5 );
					SeSaveSyouken();
					break;
				case BattleLogic.kind_id_item_kind.HALBERT:
					multi_sso[idx].PlayBattleEff( 6 );
					SeSaveYari();
					break;
				case BattleLogic.kind_id_item_kind.TRIDENT:
					multi_sso[idx].PlayBattleEff( 7 );
					SeSaveYari();
					break;
				case BattleLogic.kind_id_item_kind.POLE_ARM:
					multi_sso[idx].PlayBattleEff( 8 );
					SeSaveYari();
					break;
				case BattleLogic.kind_id_item_kind.SWORD:
				case BattleLogic.kind_id_item_kind.STAR_SWORD:
					multi_sso[idx].PlayBattleEff( 9 );
					SeSaveKen();
					break;
				case BattleLogic.kind_id_item_kind.ICE_BLADE:
					multi_sso[idx].PlayBattleEff( 10 );
					SeSaveDaiken();
					break;
				default:
					multi_sso[idx].PlayBattleEff( 9 );
					SeSaveKen();
					break;
			}
		}
		m_cmds.Add( "xkougekicalc" );
		m_cmds_arg.Add( arg );
		return true;
	}
	#endregion

	#region cmd_xkougeki
	private bool cmd_xkougeki( string arg )
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		List<int> me = ba._me;
		int sso1 = int.Parse( arg );
		for( int i=0; i<2; i++ )
		{
			int idx = sso1+i;
			// Counters are indexed 0 and 1, while the slots are sso1 and sso1+1.
			xkougekiCounter[i]++;
			multi_sso[idx].SetPos( m_position[me[idx]].x, m_position[me[idx]].y - 22f );
			int animIdx = multi_sso[idx].m_cur_anim_idx;
			if (formskillYariAnimIdx.Contains(animIdx))
			{
				if (xkougekiCounter[i] == 3)
				{
					multi_sso[idx].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_DOWN);
				}
				if (xkougekiCounter[i] == JENTORU_MAX_FRAME)
				{
					multi_sso[idx].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_DOWN);
				}
			}
		}
		// Completion is judged from the first slot only. Both slots are then hidden, terminated
		// and set to null together.
		if( multi_sso[sso1].IsEnd() == true )
		{
			multi_sso[sso1].SetVisible( false );
			multi_sso[sso1+1].SetVisible( false );
			multi_sso[sso1].Term();
			multi_sso[sso1+1].Term();
			multi_sso[sso1] = null;
			multi_sso[sso1+1] = null;
			return true;
		}
		return false;
	}
	#endregion

	// Dモンスター用
	#region cmd_dinofang_init
	private bool cmd_dinofang_init( string arg )
	{
		string[] args = arg.Split( new char[]{'_'} );
		// arg is "slot_spellIndex". The slot also feeds GetEffectPosition and mul_eff_cnt, and the
		// spell index selects the _use_spell entry.
		int sso1 	= int.Parse( args[0] );
		BattleAction ba = m_cmd_task[m_act_cnt];
		List<int> spell 	= ba._use_spell;
		int idx		= int.Parse( args[1] );

		Vector2 pos = GetEffectPosition( sso1, EffectType.SSO );
		mul_eff_cnt[sso1] = 0;

		multi_sso[sso1] = new SSObject();
		// The spell decides the file and animation. Unlisted spells use the sword file with
		// animation 0 and SeSaveKen.
		switch( spell[idx] )
		{
		case (int)SpellID.ONO :
		case (int)SpellID.ONOONO :
			multi_sso[sso1].Load( "effect/wpn_064_axe.ssb", true );
			multi_sso[sso1].PlayBattleEff( 0 );
			SeSaveOno();
			break;
		case (int)SpellID.KONBOU :
		case (int)SpellID.KONBOU_PLUS :
			multi_sso[sso1].Load( "effect/wpn_065_club.ssb", true );
			multi_sso[sso1].PlayBattleEff( 0 );
			SeSaveKonbou();
			break;
		case (int)SpellID.ONIKIRI :
			multi_sso[sso1].Load( "effect/wpn_063_lsword.ssb", true );
			multi_sso[sso1].PlayBattleEff( 1 );
			SeSaveDaiken();
			break;
		case (int)SpellID.KEN:
			multi_sso[sso1].Load( "effect/wpn_062_sword.ssb", true );
			multi_sso[sso1].PlayBattleEff( 1 );
			SeSaveKen();
			break;
		case (int)SpellID.ONIKIRI_PLUS :
		case (int)SpellID.ONIKIRI_PLUSPLUS :
			multi_sso[sso1].Load( "effect/wpn_063_lsword.ssb", true );
			multi_sso[sso1].PlayBattleEff( 0 );
			SeSaveDaiken();
			break;
		case (int)SpellID.REIG :
		case (int)SpellID.REIG_PLUS :
			multi_sso[sso1].Load( "effect/wpn_066_rapier.ssb", true );
			multi_sso[sso1].PlayBattleEff( 0 );
			SeSaveSyouken();
			break;
		case (int)SpellID.YARI :
			multi_sso[sso1].Load( "effect/wpn_067_spear.ssb", true );
			multi_sso[sso1].PlayBattleEff( 0 );
			SeSaveYari();
			break;
		case (int)SpellID.MANTIS_YARI :
			multi_sso[sso1].Load( "effect/wpn_067_spear.ssb", true );
			multi_sso[sso1].PlayBattleEff( 1 );
			SeSaveYari();
			break;
		case (int)SpellID.FORK :
			multi_sso[sso1].Load( "effect/wpn_067_spear.ssb", true );
			multi_sso[sso1].PlayBattleEff( 2 );
			SeSaveYari();
			break;
		case (int)SpellID.KEN_PLUS :
		case (int)SpellID.KENKEN :
			multi_sso[sso1].Load( "effect/wpn_062_sword.ssb", true );
			multi_sso[sso1].PlayBattleEff( 0 );
			SeSaveKen();
			break;
		case (int)SpellID.LSWORD_PLUSPLUS :
			multi_sso[sso1].Load( "effect/wpn_063_lsword.ssb", true );
			multi_sso[sso1].PlayBattleEff( 2 );
			SeSaveDaiken();
			break;
		default :
			multi_sso[sso1].Load( "effect/wpn_062_sword.ssb", true );
			multi_sso[sso1].PlayBattleEff( 0 );
			SeSaveKen();
			break;
		}
		multi_sso[sso1].SetVisible(true);
		multi_sso[sso1].SetScale( 2.25f, 2.25f );
		multi_sso[sso1].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_UP);
		multi_sso[sso1].SetPos( pos.x, pos.y-22f );
		multi_sso[sso1].m_loop = false;

		// "dinocalc" receives the same arg so it can re-read the slot.
		m_cmds.Add( "dinocalc" );
		m_cmds_arg.Add( arg );
		return true;
	}
	#endregion
	#region cmd_dinofang
	private bool cmd_dinofang( string arg )
	{
		string[] args = arg.Split( new char[]{'_'} );
		int sso1 = int.Parse( args[0] );
		Vector2 pos = GetEffectPosition( sso1, EffectType.SSO );
		multi_sso[sso1].SetPos( pos.x, pos.y-22f );
		// This step ends by frame count, not by animation end. The object is removed on the first
		// call where the counter exceeds MON_DETARAME_HIT_FRAME, which is call
		// MON_DETARAME_HIT_FRAME + 1 after init.
		mul_eff_cnt[sso1]++;
		if( mul_eff_cnt[sso1] > MON_DETARAME_HIT_FRAME )
		{
			multi_sso[sso1].SetVisible( false );
			multi_sso[sso1].Term();
			return true;
		}
		return false;
	}
	#endregion
	#region cmd_dinofang_damage_init
	private bool cmd_dinofang_damage_init( string arg )
	{
		string[] args = arg.Split( new char[]{'_'} );
		int sso1 	= int.Parse( args[0] );
		List<int> spell 	= m_cmd_task[m_act_cnt]._use_spell;
		int idx		= int.Parse( args[1] );
		int you 	= m_cmd_task[m_act_cnt]._you[0];

		BattleEffectEvangelion ev = new BattleEffectEvangelion();
		ev.idx = you;
		ev.nullPosType = NullPosType.B;
		// The hit effect is placed at the NullPosType.B point of the first target, found through a
		// temporary BattleEffectEvangelion.
		Vector2 pos = GetNullPos( ev, false, 0 );

		// The damage effect uses slot sso1 + 10, apart from the weapon effect in slot sso1 from
		// cmd_dinofang_init. Example: slot 2 puts it in 12.
		multi_sso[sso1+10] = new SSObject();
		// This mapping differs from the weapon step: every listed spell uses animation 0, and the
		// three spear-type spells share one file.
		switch( spell[idx] )
		{
		case (int)SpellID.ONO :
		case (int)SpellID.ONOONO :
			multi_sso[sso1+10].Load( "effect/dmg_064_axe.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveOno();
			break;
		case (int)SpellID.KONBOU :
		case (int)SpellID.KONBOU_PLUS :
			multi_sso[sso1+10].Load( "effect/dmg_065_club.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveKonbou();
			break;
		case (int)SpellID.ONIKIRI :
			multi_sso[sso1+10].Load( "effect/dmg_063_lsword.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveDaiken();
			break;
		case (int)SpellID.KEN:
			multi_sso[sso1+10].Load( "effect/dmg_062_sword.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveKen();
			break;
		case (int)SpellID.ONIKIRI_PLUSPLUS :
		case (int)SpellID.ONIKIRI_PLUS :
		case (int)SpellID.LSWORD_PLUSPLUS :
			multi_sso[sso1+10].Load( "effect/dmg_063_lsword.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveDaiken();
			break;
		case (int)SpellID.REIG :
		case (int)SpellID.REIG_PLUS :
			multi_sso[sso1+10].Load( "effect/dmg_066_rapier.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveSyouken();
			break;
		case (int)SpellID.YARI :
		case (int)SpellID.MANTIS_YARI :
		case (int)SpellID.FORK :
			multi_sso[sso1+10].Load( "effect/dmg_067_spear.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveYari();
			break;
		case (int)SpellID.KEN_PLUS :
		case (int)SpellID.KENKEN :
			multi_sso[sso1+10].Load( "effect/dmg_062_sword.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveKen();
			break;
		default :
			multi_sso[sso1+10].Load( "effect/dmg_062_sword.ssb", true );
			multi_sso[sso1+10].PlayBattleEff( 0 );
			SeSaveKen();
			break;
		}
		multi_sso[sso1+10].SetVisible(true);
		multi_sso[sso1+10].SetScale( 1.0f, 1.0f );
		multi_sso[sso1+10].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_UP);
		multi_sso[sso1+10].SetPos( pos.x, pos.y );
		multi_sso[sso1+10].m_loop = false;

		m_cmds.Add( "dinodmgcalc" );
		m_cmds_arg.Add( arg );
		return true;
	}
	#endregion
	#region cmd_dinofang_damage
	private bool cmd_dinofang_damage( string arg )
	{
		string[] args = arg.Split( new char[]{'_'} );
		int sso1 = int.Parse( args[0] );
		// Unlike cmd_dinofang, this step ends when the animation reports IsEnd.
		if( multi_sso[sso1+10].IsEnd() == true )
		{
			multi_sso[sso1+10].SetVisible( false );
			multi_sso[sso1+10].Term();
			return true;
		}
		return false;
	}
	#endregion

	// Nコウソク用
	#region cmd_nabra_init
	private bool cmd_nabra_init( string arg, NabraOption opt=NabraOption.NONE )
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		List<int> me 	= ba._me;

		Vector2 pos = EffectData.ZERO_VECTOR;
		// One effect is created per actor, in slots 0 onward, with its frame counter at the same
		// index.
		for( int i=0; i<me.Count; i++ )
		{
			int you = me[i];
			pos = GetEffectPosition(you, EffectType.SSO);
			nabraFrameCounter[i] = 0;
			multi_sso[i] = new SSObject();
			// NabraOption.SHIBA selects the alternate file, and every other option loads the
			// default one.
			if( opt == NabraOption.SHIBA )
				multi_sso[i].Load( "effect/wpn_005_sibatriangle.ssb", true );
			else
				multi_sso[i].Load( "effect/wpn_004_kousokunabra.ssb", true );
			multi_sso[i].SetVisible(true);
			multi_sso[i].SetScale( 2.25f, 2.25f );
			multi_sso[i].SetPriority( 3000 );
			multi_sso[i].SetPos( pos.x, pos.y-22f );
			multi_sso[i].SetLoop( false );
			SetDispFormSkillForWeapon( multi_sso[i], me[i] );
		}

		m_cmds.Add( "nabracalc" );
		m_cmds_arg.Add( arg );
		return true;
	}
	#endregion

	#region cmd_nabra
	private bool cmd_nabra( string arg )
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		List<int> me 	= ba._me;
		Vector2 pos = EffectData.ZERO_VECTOR;
		// The update loop always handles three slots, so it relies on _me holding at least three
		// entries and on init having filled slots 0-2.
		for (int i = 0; i < 3; i++)
		{
			nabraFrameCounter[i]++;
			int you = me[i];
			pos = GetEffectPosition(you, EffectType.SSO);
			int animIdx = multi_sso[i].m_cur_anim_idx;
			if (formskillYariAnimIdx.Contains(animIdx))
			{
				if (nabraFrameCounter[i] == 3)
				{
					multi_sso[i].SetPriority((int)SP_PRIORITY.REMAINDER_ACT_DOWN);
				}
			}
			multi_sso[i].SetPos( pos.x, pos.y-22 );
		}
		// Completion is taken from slot 0, after which all three slots are terminated and cleared.
		if( multi_sso[0].IsEnd() == true )
		{
			for (int i = 0; i < 3; i++)
			{
				multi_sso[i].SetVisible(false);
				multi_sso[i].Term();
				multi_sso[i] = null;
			}
			return true;
		}
		return false;

	}
	#endregion

	// Iドライバー用
	#region cmd_driver_init
	private bool cmd_driver_init( string arg )
	{
		BattleAction ba = m_cmd_task[m_act_cnt];
		List<int> me 	= ba._me;
		List<int> spell = ba._use_spell;

		for( int i=0; i<me.Count; i++ )
		{
			Vector2 pos = GetEffectPosition( me[i], EffectType.SSO );

			// kind selects the animation: 1 for MANTIS_YARI, 2 for FORK, and 0 for every other
			// spell.
			int type = spell[i];
			int kind = 0;
			switch( type )
			{
			case (int)SpellID.MANTIS_YARI :
				kind = 1; break;
			case (int)SpellID.FORK :
				kind = 2; break;
			}

			multi_sso[i] = new SSObject();
			// "cross" loads the cross-driver file and any other arg loads the other file.
			// cmd_driver uses the same test to choose where positions come from.
			if( arg == "cross" )
				multi_sso[i].Load( "effect/wpn_006_crossdriver.ssb", true );
			else
				multi_sso[i].Load( "effect/wpn_007_excelldriver.ssb", true );
			multi_sso[i].SetVisible(true);
			multi_sso[i].SetScale( 2.25f, 2.25f );
			multi_sso[i].SetPriority( 2659 );
			// The constant is subtracted and added back, so x equals the effect position.
			multi_sso[i].SetPos( pos.x-OOTUNAMI_SARAWARE_X+OOTUNAMI_SARAWARE_X, pos.y-22f );
			multi_sso[i].SetLoop( false );
			multi_sso[i].PlayBattleEff(kind);
		}

		m_cmds.Add( "drivercalc" );
		m_cmds_arg.Add( arg );
		return true;
	}
	#endregion
	#region cmd_driver
	private bool cmd_driver( string arg )
	{
		List<int> me = m_cmd_task[m_act_cnt]._me;
		// A "drivercalc" entry must be queued when this runs, because the IndexOf result is passed
		// straight to RemoveAt.
		int index = m_cmds.IndexOf( "drivercalc" );
		if( multi_sso[0].IsEnd() == true )
		{
			m_cmds.RemoveAt( index );
			m_cmds_arg.RemoveAt( index );
			for( int i=0; i<me.Count; i++ )
			{
				multi_sso[i].SetVisible( false );
				multi_sso[i].Term();
				multi_sso[i] = null;
			}
			return true;
		}
		// While the effect plays, the step removes its own entry and appends it again with the
		// same arg, moving it to the end of the queue.
		m_cmds.RemoveAt( index );
		m_cmds_arg.RemoveAt( index );
		m_cmds.Add( "drivercalc" );
		m_cmds_arg.Add( arg );
		for( int i=0; i<me.Count; i++ )
		{
			if( multi_sso[i] != null )
			{
				Vector2 pos = EffectData.ZERO_VECTOR;
				// "cross" follows the effect position, and other args follow the actor's entry in
				// _player_pos_ctrl.
				if( arg == "cross" )
				{
					pos = GetEffectPosition( me[i], EffectType.SSO );
				}
				else
				{
					pos = _player_pos_ctrl[ me[i] ]._pos;
				}
				multi_sso[i].SetPos( pos.x-OOTUNAMI_SARAWARE_X+OOTUNAMI_SARAWARE_X, pos.y-22f );
			}
		}
		return false;
	}
	#endregion
}
