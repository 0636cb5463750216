/*
 * Battle-effect command handlers for stone-bullet projectiles, staggered monster effects moving
 * between two points, target jitter and shaking, staggered shields, a five-actor punch-or-kick
 * rush, temporary palette changes and paused effect playback. Most effects come in pairs. An init
 * handler resets a frame counter field and queues a matching calc command with the same
 * underscore-separated argument. The calc handler advances that counter once per call, returning
 * false while running and true once its last frame is reached. Unit indices in the current
 * action's _me and _you lists are party members below 10 and enemies from 10 up, looked up as
 * index minus 10 or index modulo 10. Because the counters are instance fields, two overlapping
 * runs of the same calc command would share one counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleEffect
{
	/// <summary>
	/// Flies one stone bullet per target and then plays its impact. arg[0] is the delay before the
	/// bullets move. Each bullet takes floor(distance/30)+1 frames to fly. For example, with
	/// distance 95 it takes 4 frames, and with delay 5 it arrives on frame 9, gets its shield on 9,
	/// its damage on 10 and the impact animation on 11. The command finishes once no object is
	/// alive and the latest arrival plus 9 (party attacker) or 15 (enemy attacker) frames have
	/// passed.
	/// </summary>
	private bool cmd_stonebullet_tousoku(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		List<int> me = battleAction._me;
		int num = me[0];
		// True when the attacker is a party member. This picks the dpal argument, the end padding
		// and whether "pcmodoru" or "end" is queued.
		bool flag = num < 10;
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num2 = int.Parse(array[0]);
		List<int> you = battleAction._you;
		// Shared counter for the whole volley. It plays one sound on the first call and another
		// when the bullets start moving, at delay + 1.
		this.stone_bullet_sougou_frame_count++;
		if (this.stone_bullet_sougou_frame_count == 1)
		{
			this.AddCommand("panse", "142_me");
		}
		else if (this.stone_bullet_sougou_frame_count == num2 + 1)
		{
			this.AddCommand("se", "111");
		}
		// Holds the latest arrival frame over all targets, which the end check below waits on.
		int num3 = 0;
		for (int i = 0; i < you.Count; i++)
		{
			// all_eff_s and all_eff_e hold the start and end point for target slot i. multi_sso[i]
			// is that slot's bullet object.
			float num4 = Vector2.Distance(this.all_eff_e[i], this.all_eff_s[i]);
			int num5 = (int)Mathf.Floor(num4 / 30f) + 1;
			int num6 = num2 + num5;
			num3 = Mathf.Max(num3, num6);
			bool flag2 = this.multi_sso[i] != null && this.multi_sso[i].IsAlive();
			// Step per frame, so the bullet lands exactly on all_eff_e after num5 steps. For
			// example, a delta of (90,-30) over 4 frames moves (22.5,-7.5) each frame.
			Vector2 a = (this.all_eff_e[i] - this.all_eff_s[i]) / (float)num5;
			// A dead or missing object starts from zero instead of its own position.
			Vector2 result = (!flag2) ? Vector2.zero : this.multi_sso[i].GetPos();
			// Per-target counter. It runs alongside the shared one and is what the phase checks
			// below compare.
			this.mul_eff_cnt[i]++;
			// Before the delay has passed, the bullet is left where it is.
			if (this.mul_eff_cnt[i] <= num2)
			{
				continue;
			}
			if (this.mul_eff_cnt[i] <= num6)
			{
				result += a;
				this.multi_sso[i].SetPos(result);
			}
			// Arrival frame. The shield and hit sound are queued per target, but the flag lets
			// only the first target to arrive start the palette flash, once per volley.
			if (this.mul_eff_cnt[i] == num6)
			{
				this.AddCommand("shield", i.ToString());
				this.AddCommand("missandshieldonly_panse", "143_you");
				if (!this.stone_bullet_is_dpal_started)
				{
					this.stone_bullet_is_dpal_started = true;
					this.AddCommand("dpal", ((!flag) ? "0_" : "whi2_") + "2");
				}
			}
			else if (this.mul_eff_cnt[i] == num6 + 1)
			{
				// One frame after arrival, damage is queued for that target's unit index.
				string arg2 = "20.0_0_" + you[i];
				this.AddCommand("tgtdmg", arg2);
			}
			else if (this.mul_eff_cnt[i] == num6 + 2)
			{
				// Two frames after arrival, the slot's object is torn down and reloaded with the
				// impact animation at the end point. It stays hidden when every target missed.
				this.multi_sso[i].SetVisible(false);
				this.multi_sso[i].Term();
				this.multi_sso[i].Load("effect/dmg2_028_stonebullet.ssb", true);
				this.multi_sso[i].SetScale((!flag) ? 1f : -1f, 1f);
				this.multi_sso[i].SetPos(this.all_eff_e[i]);
				this.multi_sso[i].SetVisible(true);
				this.multi_sso[i].SetScale((float)((me[0] >= 10) ? 1 : -1), 1f);
				this.multi_sso[i].SetPriority(5000 + i);
				this.multi_sso[i].PlayBattleEff(0);
				this.multi_sso[i].SetVisible((!this.IsMissAll()) ? true : false);
			}
			else if (num6 + 2 < this.mul_eff_cnt[i] && flag2 && this.multi_sso[i].IsEnd())
			{
				this.multi_sso[i].SetVisible(false);
				this.multi_sso[i].Term();
			}
		}
		// Stays true only if none of the first you.Count slots holds a live object.
		bool flag3 = true;
		for (int j = 0; j < you.Count; j++)
		{
			if (this.multi_sso[j] != null && this.multi_sso[j].IsAlive())
			{
				flag3 = false;
			}
		}
		// An enemy attacker waits 15 frames past the last arrival, and a party attacker waits 9.
		// Both reset the volley state so the next stone bullet starts fresh.
		if (!flag && num3 + 15 <= this.stone_bullet_sougou_frame_count)
		{
			if (flag3)
			{
				this.stone_bullet_sougou_frame_count = 0;
				this.stone_bullet_is_dpal_started = false;
				this.AddCommand("end", string.Empty);
				return true;
			}
		}
		else if (flag && num3 + 9 <= this.stone_bullet_sougou_frame_count && flag3)
		{
			this.stone_bullet_sougou_frame_count = 0;
			this.stone_bullet_is_dpal_started = false;
			this.AddCommand("pcmodoru", string.Empty);
			return true;
		}
		return false;
	}

	/// <summary>
	/// arg[3] is the copy count. Slots 20 and up are cleared, and live objects in them are
	/// terminated first, so the calc command only sees objects it creates. This resets the counter
	/// before queuing that calc.
	/// </summary>
	private bool cmd_moneffmvmul_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[3]);
		this.moneffmvmul_frame_count = 0;
		for (int i = 0; i < num; i++)
		{
			if (this.multi_sso[20 + i] != null)
			{
				if (this.multi_sso[20 + i].IsAlive())
				{
					this.multi_sso[20 + i].SetVisible(false);
					this.multi_sso[20 + i].Term();
				}
				this.multi_sso[20 + i] = null;
			}
		}
		this.AddCommand("moneffmvmulcalc", arg);
		return true;
	}

	/// <summary>
	/// arg fields are: [0] index into EffectData.mons_eff_tbl, [1] and [2] the start and end side
	/// ("me", anything else means the target), [3] copy count, [4] stagger in frames between
	/// copies, [5] removal frame (0 means when the animation ends), [6] and [7] the move window.
	/// Each copy i runs the same timeline shifted by stagger*i frames. The command finishes when
	/// the last copy is removed.
	/// </summary>
	private bool cmd_moneffmvmul(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		string text = array[1];
		string text2 = array[2];
		int num2 = int.Parse(array[3]);
		int num3 = int.Parse(array[4]);
		int num4 = int.Parse(array[5]);
		int num5 = int.Parse(array[6]);
		int num6 = int.Parse(array[7]);
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = battleAction._me[0];
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion2 = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion2.idx = battleAction._you[0];
		battleEffectEvangelion2.nullPosType = BattleEffect.NullPosType.B;
		// Both endpoints are the B null position of the first attacker and the first target.
		Vector2 nullPos = this.GetNullPos(battleEffectEvangelion, (battleEffectEvangelion.idx >= 10) ? false : true, 0);
		Vector2 nullPos2 = this.GetNullPos(battleEffectEvangelion2, (battleEffectEvangelion2.idx >= 10) ? false : true, 0);
		Vector2 vector = (!(text == "me")) ? nullPos2 : nullPos;
		Vector2 vector2 = (!(text2 == "me")) ? nullPos2 : nullPos;
		this.moneffmvmul_frame_count++;
		for (int i = 0; i < num2; i++)
		{
			// Copy i spawns on frame 1 + stagger*i. For example, a stagger of 4 with 3 copies
			// spawns on frames 1, 5 and 9.
			if (this.moneffmvmul_frame_count == 1 + num3 * i)
			{
				this.multi_sso[20 + i] = new BattleEffect.SSObject();
			}
			BattleEffect.SSObject ssobject = this.multi_sso[20 + i];
			if (this.moneffmvmul_frame_count == 1 + num3 * i)
			{
				string name = EffectData.mons_eff_tbl[num];
				ssobject.Load("effect/" + name + ".ssb", true);
				// Earlier copies get a higher priority: 5000+count-i.
				ssobject.SetPriority(5000 + (num2 - i));
				ssobject.SetScale(1f, 1f);
				ssobject.SetVisible(true);
				ssobject.m_loop = false;
				ssobject.PlayBattleEff(0);
				ssobject.SetPos(vector);
			}
			// Before a copy spawns, its slot is null because init cleared it, so the copy is
			// skipped here.
			if (ssobject != null)
			{
				// Linear interpolation inside the shifted window. For example, with a window of
				// 3..7 on copy 0, frame 3 gives weights 4:1 (20% of the way) and frame 7 gives
				// 0:5, so the copy sits exactly on the end point at the window's last frame.
				if (num5 + num3 * i <= this.moneffmvmul_frame_count && this.moneffmvmul_frame_count <= num6 + num3 * i)
				{
					int num7 = 1 + this.moneffmvmul_frame_count - (num5 + num3 * i);
					int num8 = num6 + num3 * i - this.moneffmvmul_frame_count;
					Vector2 vector3 = (vector * (float)num8 + vector2 * (float)num7) / (float)(num7 + num8);
					ssobject.SetPos(vector3);
				}
				// With a fixed removal frame, each copy is removed at that frame plus its own
				// offset. Only the last copy's removal ends the command and resets the counter.
				if (num4 != 0 && this.moneffmvmul_frame_count == num4 + num3 * i)
				{
					ssobject.SetVisible(false);
					ssobject.Term();
					// Clearing the local leaves the terminated object in multi_sso. The next init
					// nulls that slot.
					ssobject = null;
					if (i == num2 - 1)
					{
						this.moneffmvmul_frame_count = 0;
						return true;
					}
				}
				else if (num4 == 0 && ssobject.IsAlive() && ssobject.IsEnd())
				{
					ssobject.SetVisible(false);
					ssobject.Term();
					ssobject = null;
					if (i == num2 - 1)
					{
						this.moneffmvmul_frame_count = 0;
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Heal variant: passes true so the choice below is made as for recovery.
	/// </summary>
	private bool cmd_emplay_or_monplay(string arg)
	{
		this.cmd_emplay_or_monplay_inner(arg, true);
		return true;
	}

	private bool cmd_emplay_or_monplay_attack(string arg)
	{
		this.cmd_emplay_or_monplay_inner(arg, false);
		return true;
	}

	/// <summary>
	/// arg is "A_or_B". A queues emplay and B queues monplay. Heal on a party target or attack on
	/// an enemy picks A. Heal on an enemy or attack on a party target picks B. Malformed input or
	/// no targets queues nothing.
	/// </summary>
	private bool cmd_emplay_or_monplay_inner(string arg, bool isKaifuku)
	{
		string[] separator = new string[]
		{
			"_or_"
		};
		string[] array = arg.Split(separator, StringSplitOptions.None);
		if (array.Length != 2)
		{
			return true;
		}
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction._you.Count == 0)
		{
			return true;
		}
		int num = battleAction._you[0];
		bool flag = num < 10;
		// !(x ^ y) is true when both flags are equal.
		bool flag2 = !(isKaifuku ^ flag);
		string cmd = (!flag2) ? "monplay" : "emplay";
		string arg2 = (!flag2) ? array[1] : array[0];
		this.AddCommand(cmd, arg2);
		return true;
	}

	/// <summary>
	/// arg is the target slot. An out-of-range slot is ignored. The sort flag is set after the calc
	/// command is queued.
	/// </summary>
	private bool cmd_dmgnahatoinner_init(string arg)
	{
		int num = int.Parse(arg);
		if (this.dmgnahatoinner_frame_count.Length <= num)
		{
			return true;
		}
		this.dmgnahatoinner_frame_count[num] = 0;
		this.AddCommand("dmgnahatoinnercalc", arg);
		this.isNeedMoveCommandSort = true;
		return true;
	}

	/// <summary>
	/// Jitters one target sideways around its party position with shrinking offsets (36, 29, 18,
	/// 12, each followed by a return to 0) over 8 frames. It finishes on the 9th call and resets
	/// that slot's counter.
	/// </summary>
	private bool cmd_dmgnahatoinner(string arg)
	{
		int num = int.Parse(arg);
		if (this.dmgnahatoinner_frame_count.Length <= num)
		{
			return true;
		}
		if (this.m_cmd_task[this.m_act_cnt]._you.Count <= num)
		{
			return true;
		}
		this.dmgnahatoinner_frame_count[num]++;
		Vector2[] array = new Vector2[]
		{
			new Vector2(0f, 0f),
			new Vector2(36f, 0f),
			new Vector2(0f, 0f),
			new Vector2(29f, 0f),
			new Vector2(0f, 0f),
			new Vector2(18f, 0f),
			new Vector2(0f, 0f),
			new Vector2(12f, 0f),
			new Vector2(0f, 0f)
		};
		int num2 = this.m_cmd_task[this.m_act_cnt]._you[num];
		// The counter is incremented first, so calls use entries 1..8 and entry 0 is never read.
		if (this.dmgnahatoinner_frame_count[num] < array.Length)
		{
			// The base is partypos for the unit index, plus the offset, not the current position,
			// so each frame is set absolutely.
			Vector2 a = new Vector2((float)this.partypos[num2].x, (float)this.partypos[num2].y);
			Vector2 a2 = Vector2.zero;
			a2.x = array[this.dmgnahatoinner_frame_count[num]].x;
			a2.y = array[this.dmgnahatoinner_frame_count[num]].y;
			a += a2;
			this.SetYouFixedPosition(a, BattleEffect.NullPosType.NONE, num);
		}
		else
		{
			this.dmgnahatoinner_frame_count[num] = 0;
			return true;
		}
		return false;
	}

	private bool cmd_shieldeach_init(string arg)
	{
		this.shieldeach_frame_count = 0;
		this.AddCommand("shieldeachcalc", arg);
		return true;
	}

	/// <summary>
	/// arg[0] is the frame interval between shields. int.TryParse writes 0 when it fails, so a
	/// non-numeric interval queues every shield on frame 1 rather than keeping the initial 1.
	/// </summary>
	private bool cmd_shieldeach(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = 1;
		int.TryParse(array[0], out num);
		this.shieldeach_frame_count++;
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int count = battleAction._you.Count;
		for (int i = 0; i < count; i++)
		{
			if (this.shieldeach_frame_count == 1 + num * i)
			{
				this.AddCommand("shield", i.ToString());
			}
		}
		// Finishes on the frame the last target's shield is queued; e.g. interval 3 with 4 targets
		// ends on frame 10. With no targets it ends on frame 1.
		if (count == 0 || this.shieldeach_frame_count == 1 + num * (count - 1))
		{
			this.shieldeach_frame_count = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Finds the current skill's main-target kind. _animationType picks the table: 0 for player
	/// skills, 1 for enemy skills and 2 for formation skills. With no task or any other type it
	/// returns ZERO.
	/// </summary>
	private BattleLogic.kind_id_skill_main_target GetMainTarget()
	{
		BattleLogic.kind_id_skill_main_target result = BattleLogic.kind_id_skill_main_target.ZERO;
		BattleAction battleAction = null;
		if (this.m_cmd_task != null && this.m_cmd_task.Count != 0)
		{
			battleAction = this.m_cmd_task[this.m_act_cnt];
		}
		else
		{
			return result;
		}
		int num = 0;
		if (battleAction != null)
		{
			num = battleAction._skill_id;
		}
		else
		{
			return result;
		}
		switch (battleAction._animationType)
		{
		case 0:
		{
			// A temporary skill object is built from the table row only to read its _main_target.
			BattleLogic.BattleSkillObject battleSkillObject = new BattleLogic.BattleSkillObject();
			battleSkillObject.setup(DataTable.skill_player_table[num]);
			result = (BattleLogic.kind_id_skill_main_target)battleSkillObject._main_target;
			break;
		}
		case 1:
		{
			BattleLogic.BattleSkillObject battleSkillObject2 = new BattleLogic.BattleSkillObject();
			battleSkillObject2.setup(DataTable.skill_enemy_table[num]);
			result = (BattleLogic.kind_id_skill_main_target)battleSkillObject2._main_target;
			break;
		}
		case 2:
		{
			BattleLogic.BattleSkillObject battleSkillObject3 = new BattleLogic.BattleSkillObject();
			battleSkillObject3.setup(DataTable.skill_formation_data_table[num]);
			result = (BattleLogic.kind_id_skill_main_target)battleSkillObject3._main_target;
			break;
		}
		default:
			result = BattleLogic.kind_id_skill_main_target.ZERO;
			break;
		}
		return result;
	}

	/// <summary>
	/// True for any party target, and for an enemy target whose id is one of the two listed below.
	/// False when there is no task, no target or no enemy unit data.
	/// </summary>
	private bool IsTargetOnRightSide()
	{
		if (this.m_cmd_task == null || this.m_cmd_task.Count == 0)
		{
			return false;
		}
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction == null || battleAction._you.Count == 0)
		{
			return false;
		}
		int num = battleAction._you[0];
		if (num < 10)
		{
			return true;
		}
		BattleLogic.BattleUnit[] unit_enemys = GameCore.m_battle._unit_enemys;
		int num2 = num - 10;
		if (unit_enemys == null || unit_enemys.Length == 0 || unit_enemys[num2] == null)
		{
			return false;
		}
		int num3 = unit_enemys[num2]._player_or_enemy_id;
		if (num3 == 282 || num3 == 258)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Mirror check for the attacker. False for party attackers and for the same two enemy ids,
	/// true for any other enemy. It returns false when data is missing.
	/// </summary>
	private bool IsMeMigimuki()
	{
		if (this.m_cmd_task == null || this.m_cmd_task.Count == 0)
		{
			return false;
		}
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction == null || battleAction._me.Count == 0)
		{
			return false;
		}
		int num = battleAction._me[0];
		if (num < 10)
		{
			return false;
		}
		BattleLogic.BattleUnit[] unit_enemys = GameCore.m_battle._unit_enemys;
		int num2 = num - 10;
		if (unit_enemys == null || unit_enemys.Length == 0 || unit_enemys[num2] == null)
		{
			return false;
		}
		int num3 = unit_enemys[num2]._player_or_enemy_id;
		if (num3 == 282 || num3 == 258)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Queues the palette flash only when the first target is an enemy. The handler finishes in
	/// every case.
	/// </summary>
	private bool cmd_monsdpal(string arg)
	{
		if (this.m_cmd_task == null || this.m_cmd_task.Count == 0)
		{
			return true;
		}
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction._you.Count == 0)
		{
			return true;
		}
		int num = battleAction._you[0];
		if (num < 10)
		{
			return true;
		}
		this.AddCommand("dpal", arg);
		return true;
	}

	/// <summary>
	/// Forces the attacker's flip to "ver" when exactly one of the two side checks is true, and to
	/// "none" otherwise. For example, a party attacker (false) hitting an ordinary enemy (false)
	/// gets "none". Hitting one of the listed enemy ids (true) gets "ver".
	/// </summary>
	private bool cmd_face_to_target()
	{
		if (this.m_cmd_task == null || this.m_cmd_task.Count == 0)
		{
			return false;
		}
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction == null || battleAction._you.Count == 0)
		{
			return false;
		}
		bool flag = this.IsTargetOnRightSide();
		bool flag2 = this.IsMeMigimuki();
		bool flag3 = flag && !flag2 || !flag && flag2;
		string arg = string.Concat(new object[]
		{
			"me_",
			0,
			"_",
			(!flag3) ? "none" : "ver",
			"_force"
		});
		this.AddCommand("flip", arg);
		return true;
	}

	/// <summary>
	/// Averages every target's position plus its B null offset, with the offset's y negated. For
	/// example, units at (100,50) and (200,70) with offset (0,20) give (100,30) and (200,50), so
	/// the center is (150,40). It returns zero when there is no task or target.
	/// </summary>
	private Vector2 GetYouCenterPos()
	{
		if (this.m_cmd_task == null || this.m_cmd_task.Count == 0)
		{
			return Vector2.zero;
		}
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction == null || battleAction._you.Count == 0)
		{
			return Vector2.zero;
		}
		List<int> you = battleAction._you;
		int count = you.Count;
		Vector2 zero = Vector2.zero;
		for (int i = 0; i < count; i++)
		{
			int num = you[i];
			Vector2 nullRelativePos = this.GetNullRelativePos(num, BattleEffect.NullPosType.B, false, false);
			Vector2 a = new Vector2(nullRelativePos.x, -nullRelativePos.y);
			zero += this.m_position[num] + a;
		}
		zero /= (float)count;
		return zero;
	}

	/// <summary>
	/// arg is "me|you_slot_frames_dx_dy". The unit's current position is saved so the calc command
	/// can put it back. Short args, missing units and indices outside shake_frame_count finish
	/// without shaking.
	/// </summary>
	private bool cmd_shake_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		if (array.Length < 5)
		{
			return true;
		}
		BattleAction task = this.GetTask();
		if (task == null)
		{
			return true;
		}
		bool flag = array[0] == "me";
		int index = int.Parse(array[1]);
		int num = 0;
		if (flag)
		{
			if (task._me == null || task._me.Count <= index)
			{
				return true;
			}
			num = task._me[index];
		}
		else
		{
			if (task._you == null || task._you.Count <= index)
			{
				return true;
			}
			num = task._you[index];
		}
		if (num < 0 || this.shake_frame_count.Length <= num)
		{
			return true;
		}
		this.shake_frame_count[num] = 0;
		this.shake_init_position[num] = this.m_position[num];
		this.AddCommand("shakecalc", arg);
		return true;
	}

	/// <summary>
	/// Odd calls add (dx,dy) and even calls subtract it, so the unit alternates between start+d and
	/// start. For example, with dx 4 it goes +4, back, +4, and so on. On the call where the count
	/// equals arg[2], the saved position is restored exactly and the slot is cleared.
	/// </summary>
	private bool cmd_shake(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		if (array.Length < 5)
		{
			return true;
		}
		BattleAction task = this.GetTask();
		if (task == null)
		{
			return true;
		}
		bool flag = array[0] == "me";
		int index = int.Parse(array[1]);
		int num = int.Parse(array[2]);
		int num2 = int.Parse(array[3]);
		int num3 = int.Parse(array[4]);
		int num4 = 0;
		if (flag)
		{
			if (task._me == null || task._me.Count <= index)
			{
				return true;
			}
			num4 = task._me[index];
		}
		else
		{
			if (task._you == null || task._you.Count <= index)
			{
				return true;
			}
			num4 = task._you[index];
		}
		if (num4 < 0 || this.shake_frame_count.Length <= num4)
		{
			return true;
		}
		this.shake_frame_count[num4]++;
		if (this.shake_frame_count[num4] == num)
		{
			this.m_position[num4] = this.shake_init_position[num4];
			this.shake_frame_count[num4] = 0;
			this.shake_init_position[num4] = Vector2.zero;
			return true;
		}
		Vector2 a = new Vector2((float)num2, (float)num3);
		if (this.shake_frame_count[num4] % 2 == 0)
		{
			a *= -1f;
		}
		this.m_position[num4] += a;
		return false;
	}

	private bool cmd_jinryuumai_init()
	{
		this.jinryuumai_frame_count = 0;
		this.isJinryuumaiStarted = false;
		this.AddCommand("jinryuumaicalc", string.Empty);
		return true;
	}

	/// <summary>
	/// Launches up to five rush actors on a fixed stagger and finishes after all of them are done.
	/// It requires 1 to 5 attackers, otherwise it ends at once. The loop always schedules five
	/// starts, whatever the attacker count.
	/// </summary>
	private bool cmd_jinryuumai()
	{
		BattleAction task = this.GetTask();
		List<int> me = task._me;
		if (me.Count == 0 || 6 <= me.Count)
		{
			return true;
		}
		this.jinryuumai_frame_count++;
		if (this.jinryuumai_frame_count == 1)
		{
			this.AddCommand("se", "223");
		}
		// Gaps between starts. Their running sums (0, 10, 20, 29, 36) place the starts on frames
		// 1, 11, 21, 30 and 37.
		int[] array = new int[]
		{
			10,
			10,
			9,
			7
		};
		for (int i = 0; i < 5; i++)
		{
			int num = 0;
			// For actor i, the first i gaps are summed. For example, i = 3 gives 10+10+9 = 29, so
			// it starts on frame 30.
			for (int j = 0; j < i; j++)
			{
				if (array.Length <= j)
				{
					break;
				}
				num += array[j];
			}
			if (this.jinryuumai_frame_count == 1 + num)
			{
				this.AddCommand("jinryuumaione", i.ToString());
				this.isJinryuumaiStarted = true;
			}
		}
		// The rush ends only after at least one actor started and no actor command or actor calc
		// command is still in m_cmds.
		if (this.isJinryuumaiStarted && !this.m_cmds.Contains("jinryuumaione") && !this.m_cmds.Contains("jinryuumaionecalc"))
		{
			this.jinryuumai_frame_count = 0;
			this.isJinryuumaiStarted = false;
			this.AddCommand("end", string.Empty);
			return true;
		}
		return false;
	}

	/// <summary>
	/// arg[0] is the actor slot. Each run starts at the first phase and draws a motion: a roll of
	/// 75 or more out of 0..100 picks Kick (about a quarter of runs), and anything lower picks
	/// Punch.
	/// </summary>
	private bool cmd_jinryuumaione_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		this.jinryuumaione_sequence_count[num] = 0;
		this.jinryuumaione_sequence[num] = BattleEffect.JinryuumaiSequence.Go;
		float num2 = UnityEngine.Random.Range(0f, 100f);
		this.jinryuumai_motions[num] = ((num2 >= 75f) ? BattleEffect.JinryuumaiMotion.Kick : BattleEffect.JinryuumaiMotion.Punch);
		this.AddCommand("jinryuumaionecalc", arg);
		return true;
	}

	/// <summary>
	/// Per-actor phase machine: Go, then Attack, then Back, then Squat. The phase handler reports
	/// when its phase is over. go_next then advances the phase, and after Squat the slot is reset
	/// to Punch/Go/0 and the command finishes.
	/// </summary>
	private bool cmd_jinryuumaione(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		this.jinryuumaione_sequence_count[num]++;
		bool flag = false;
		switch (this.jinryuumaione_sequence[num])
		{
		case BattleEffect.JinryuumaiSequence.Go:
			flag = this.jinryuumaione_go(num);
			break;
		case BattleEffect.JinryuumaiSequence.Attack:
			flag = this.jinryuumaione_attack(num);
			break;
		case BattleEffect.JinryuumaiSequence.Back:
			flag = this.jinryuumaione_back(num);
			break;
		case BattleEffect.JinryuumaiSequence.Squat:
			flag = this.jinryuumaione_squat(num);
			break;
		}
		bool flag2 = false;
		if (flag)
		{
			flag2 = this.jinryuumaione_go_next(num);
		}
		if (flag2)
		{
			this.jinryuumai_motions[num] = BattleEffect.JinryuumaiMotion.Punch;
			this.jinryuumaione_sequence[num] = BattleEffect.JinryuumaiSequence.Go;
			this.jinryuumaione_sequence_count[num] = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// ++ moves to the next declared JinryuumaiSequence value, so the phase order follows that
	/// enum's declaration order. The counter resets so each phase starts from 1.
	/// </summary>
	private bool jinryuumaione_go_next(int _index)
	{
		if (this.jinryuumaione_sequence[_index] == BattleEffect.JinryuumaiSequence.Squat)
		{
			return true;
		}
		this.jinryuumaione_sequence[_index]++;
		this.jinryuumaione_sequence_count[_index] = 0;
		return false;
	}

	/// <summary>
	/// Moves the actor toward its target at half its height, over 14 frames for Punch or 9
	/// otherwise. It cycles mulchr arguments 13, 12, 14, 12 on counts 1, 3, 5 and 7 modulo 8, and
	/// the phase ends when the count reaches the move's length.
	/// </summary>
	private bool jinryuumaione_go(int _index)
	{
		int num = (this.jinryuumai_motions[_index] != BattleEffect.JinryuumaiMotion.Punch) ? 9 : 14;
		if (this.jinryuumaione_sequence_count[_index] == 1)
		{
			float characterSize = this.GetCharacterSize(_index, BattleEffect.SizeSpecification.HALF_HEIGHT);
			this.AddCommand("mulmv", string.Concat(new string[]
			{
				"you_",
				num.ToString(),
				"_60_",
				characterSize.ToString(),
				"_0_",
				_index.ToString(),
				"_b"
			}));
		}
		string text = _index.ToString();
		switch (this.jinryuumaione_sequence_count[_index] % 8)
		{
		case 1:
			this.AddCommand("mulchr", "13_" + text);
			break;
		case 3:
			this.AddCommand("mulchr", "12_" + text);
			break;
		case 5:
			this.AddCommand("mulchr", "14_" + text);
			break;
		case 7:
			this.AddCommand("mulchr", "12_" + text);
			break;
		}
		if (this.jinryuumaione_sequence_count[_index] == num)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Plays the chosen motion's timed commands and places the hit effect. Each slot has an offset
	/// with the five-slot mean subtracted, which keeps the group centred on the target. The mean is
	/// (-16,-48), so slot 0's (0,-50) becomes (16,-2). _index must be below 5.
	/// </summary>
	private bool jinryuumaione_attack(int _index)
	{
		string text = _index.ToString();
		Vector2[] array = new Vector2[]
		{
			new Vector2(0f, -50f),
			new Vector2(30f, -80f),
			new Vector2(-80f, -30f),
			new Vector2(0f, 0f),
			new Vector2(-30f, -80f)
		};
		Vector2 vector = Vector2.zero;
		for (int i = 0; i < array.Length; i++)
		{
			vector += array[i];
		}
		vector /= (float)array.Length;
		Vector2 vector2 = array[_index] - vector;
		string text2 = string.Concat(new string[]
		{
			"4_0_",
			vector2.x.ToString(),
			"_",
			vector2.y.ToString(),
			"_",
			text
		});
		// Both arrays are indexed by the motion's integer value. Value 0 lasts 6 frames with a
		// single mulpunch, and value 1 lasts 9 frames with a chain of mulchr poses.
		int[] array2 = new int[]
		{
			6,
			9
		};
		BattleEffect.JinryuumaiCommand[][] array3 = new BattleEffect.JinryuumaiCommand[][]
		{
			new BattleEffect.JinryuumaiCommand[]
			{
				new BattleEffect.JinryuumaiCommand(1, "mulpunch", "0_" + text),
				new BattleEffect.JinryuumaiCommand(3, "effpos", text2),
				new BattleEffect.JinryuumaiCommand(3, "panse", "64_you"),
				new BattleEffect.JinryuumaiCommand(3, "panse", "65_you")
			},
			new BattleEffect.JinryuumaiCommand[]
			{
				new BattleEffect.JinryuumaiCommand(1, "mulchr", "1_" + text),
				new BattleEffect.JinryuumaiCommand(3, "mulchr", "7_" + text),
				new BattleEffect.JinryuumaiCommand(4, "mulchr", "10_" + text),
				new BattleEffect.JinryuumaiCommand(5, "mulchr", "4_" + text),
				new BattleEffect.JinryuumaiCommand(6, "mulchr", "5_" + text),
				new BattleEffect.JinryuumaiCommand(7, "mulchr", "19_" + text),
				new BattleEffect.JinryuumaiCommand(8, "effpos", text2),
				new BattleEffect.JinryuumaiCommand(8, "panse", "64_you"),
				new BattleEffect.JinryuumaiCommand(8, "panse", "65_you")
			}
		};
		// Every entry whose frame equals the phase counter is queued, so several commands can
		// share one frame.
		foreach (BattleEffect.JinryuumaiCommand jinryuumaiCommand in array3[(int)this.jinryuumai_motions[_index]])
		{
			if (jinryuumaiCommand.frame == this.jinryuumaione_sequence_count[_index])
			{
				this.AddCommand(jinryuumaiCommand.cmd, jinryuumaiCommand.arg);
			}
		}
		if (this.jinryuumaione_sequence_count[_index] == array2[(int)this.jinryuumai_motions[_index]])
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// On the first frame it starts a 25-frame move back for this slot and sets a pose. The phase
	/// ends when the move's 25 frames are done.
	/// </summary>
	private bool jinryuumaione_back(int _index)
	{
		if (this.jinryuumaione_sequence_count[_index] == 1)
		{
			this.AddCommand("mulmv", "me_25_0_0_200_" + _index.ToString() + "_b");
			this.AddCommand("mulchr", "7_" + _index.ToString());
		}
		if (this.jinryuumaione_sequence_count[_index] == 25)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Holds one pose for four frames, then sets another on frame 5 and ends.
	/// </summary>
	private bool jinryuumaione_squat(int _index)
	{
		if (this.jinryuumaione_sequence_count[_index] == 1)
		{
			this.AddCommand("mulchr", "26_" + _index.ToString());
		}
		if (this.jinryuumaione_sequence_count[_index] == 5)
		{
			this.AddCommand("mulchr", "6_" + _index.ToString());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Queues a palette flash with arg. For a party target, the target's palette is copied first
	/// and a timed restore is scheduled. Enemy targets get the flash only, with no restore.
	/// </summary>
	private bool cmd_dpalsekika_init(string arg)
	{
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		if (you == null || you.Count == 0)
		{
			return true;
		}
		int num = you[0];
		bool flag = you[0] < 10;
		if (flag)
		{
			this.palette_kioku_dpalsekika = this.GetCopyPalette(num);
		}
		this.AddCommand("dpal", arg);
		if (!flag)
		{
			return true;
		}
		this.dpalsekika_frame_count = 0;
		this.AddCommand("dpalsekikacalc", arg);
		return true;
	}

	/// <summary>
	/// arg[1] is the length in frames. On that call the restore command is queued and the counter
	/// resets.
	/// </summary>
	private bool cmd_dpalsekika(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		if (array.Length < 2)
		{
			return true;
		}
		int num = int.Parse(array[1]);
		this.dpalsekika_frame_count++;
		if (this.dpalsekika_frame_count == num)
		{
			this.AddCommand("dpalsekikaend", string.Empty);
			this.dpalsekika_frame_count = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Restores the saved palette onto the first target if it is a party member, then zeroes the
	/// saved buffer entry by entry.
	/// </summary>
	private bool cmd_dpalsekika_end()
	{
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		if (you == null || you.Count == 0)
		{
			return true;
		}
		int num = you[0];
		if (you[0] < 10)
		{
			BattleEffect.m_party_ch[num].m_img.SetPalette(this.palette_kioku_dpalsekika);
			for (int i = 0; i < this.palette_kioku_dpalsekika.Length; i++)
			{
				this.palette_kioku_dpalsekika[i] = new Color32(0, 0, 0, 0);
			}
		}
		return true;
	}

	/// <summary>
	/// Unlike the dpal variant, this saves the attacker's palette, not the target's, and only when
	/// the target is a party member. An enemy target gets the palette command alone.
	/// </summary>
	private bool cmd_palsekika_init(string arg)
	{
		BattleAction task = this.GetTask();
		List<int> you = task._you;
		if (you == null || you.Count == 0)
		{
			return true;
		}
		int num = you[0];
		int num2 = task._me[0];
		bool flag = you[0] < 10;
		if (flag)
		{
			this.palette_kioku_palsekika = this.GetCopyPalette(num2);
		}
		this.AddCommand("pal", arg);
		if (!flag)
		{
			return true;
		}
		this.palsekika_frame_count = 0;
		this.AddCommand("palsekikacalc", arg);
		return true;
	}

	private bool cmd_palsekika(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		if (array.Length < 2)
		{
			return true;
		}
		int num = int.Parse(array[1]);
		this.palsekika_frame_count++;
		if (this.palsekika_frame_count == num)
		{
			this.AddCommand("palsekikaend", string.Empty);
			this.palsekika_frame_count = 0;
			return true;
		}
		return false;
	}

	private bool cmd_palsekika_end()
	{
		BattleAction task = this.GetTask();
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		if (you == null || you.Count == 0)
		{
			return true;
		}
		int num = you[0];
		int num2 = task._me[0];
		// The restore applies only when both target and attacker are party members. The palette
		// goes back onto the attacker's character.
		if (num < 10 && num2 < 10)
		{
			BattleEffect.m_party_ch[num2].m_img.SetPalette(this.palette_kioku_palsekika);
			for (int i = 0; i < this.palette_kioku_palsekika.Length; i++)
			{
				this.palette_kioku_palsekika[i] = Color.clear;
			}
		}
		return true;
	}

	/// <summary>
	/// arg is "color_frames_slot". The color animation plays only on an enemy target in that slot
	/// that was neither missed nor invalid. The unit index modulo 10 selects m_monsters, so unit 12
	/// uses m_monsters[2].
	/// </summary>
	private bool cmd_tgtdpal_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		string hosei_color = array[0];
		int index = int.Parse(array[2]);
		BattleAction task = this.GetTask();
		if (index < 0 || task._you.Count <= index)
		{
			return true;
		}
		if (task._you[index] < 10)
		{
			return true;
		}
		if (task._miss[index])
		{
			return true;
		}
		if (task._is_invalid[index])
		{
			return true;
		}
		int num = task._you[index];
		int name_id = (int)BattleEffect.GetHoseiColorAnim(hosei_color);
		this.m_monsters[num % 10].PlayColorAnim(name_id);
		this.tgtdpal_frame_count = 0;
		this.AddCommand("tgtdpalcalc", arg);
		return true;
	}

	/// <summary>
	/// The same target checks run on every call. If one fails, the command ends without calling
	/// StopColorAnim. Otherwise the animation stops after arg[1] calls.
	/// </summary>
	private bool cmd_tgtdpal(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[1]);
		int index = int.Parse(array[2]);
		BattleAction task = this.GetTask();
		if (index < 0 || task._you.Count <= index)
		{
			return true;
		}
		if (task._you[index] < 10)
		{
			return true;
		}
		if (task._miss[index])
		{
			return true;
		}
		if (task._is_invalid[index])
		{
			return true;
		}
		int num2 = task._you[index];
		this.tgtdpal_frame_count++;
		if (num <= this.tgtdpal_frame_count)
		{
			this.m_monsters[num2 % 10].StopColorAnim();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stores the frame to freeze at and how many calls to hold it. A missing second field means 0.
	/// ssoplayseq_after_init reads both values later.
	/// </summary>
	private bool cmd_set_ssoplayseq_arg(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		this.ssoplayseq_pause_anim_index = int.Parse(array[0]);
		this.ssoplayseq_pause_frame = ((2 > array.Length) ? 0 : int.Parse(array[1]));
		return true;
	}

	/// <summary>
	/// Freezes effect slot arg[0] at the stored frame. With a hold of 0 the effect stays paused and
	/// the stored values are kept. Otherwise the calc command removes the effect after the hold.
	/// </summary>
	private bool cmd_ssoplayseq_after_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		this.ssoplayseq_frame_count = 0;
		if (EffectData.m_sso_eff[num] != null)
		{
			EffectData.m_sso_eff[num].SetCurFrame(this.ssoplayseq_pause_anim_index);
			EffectData.m_sso_eff[num].SetPause(true);
		}
		if (this.ssoplayseq_pause_frame == 0)
		{
			return true;
		}
		this.AddCommand("ssoplayseqaftercalc", arg);
		return true;
	}

	/// <summary>
	/// When the hold count is reached, the effect slot is terminated and emptied, and the stored
	/// frame and hold are cleared.
	/// </summary>
	private bool cmd_ssoplayseq_after(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		this.ssoplayseq_frame_count++;
		if (this.ssoplayseq_pause_frame <= this.ssoplayseq_frame_count)
		{
			if (EffectData.m_sso_eff[num] != null)
			{
				EffectData.m_sso_eff[num].SetVisible(false);
				EffectData.m_sso_eff[num].Term();
				EffectData.m_sso_eff[num] = null;
			}
			this.ssoplayseq_pause_anim_index = 0;
			this.ssoplayseq_pause_frame = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Leaves the effect alone while either playback calc command is still pending. Otherwise it
	/// removes slot arg[0] and clears the stored pause values.
	/// </summary>
	private bool cmd_term_ssoplayseq(string arg)
	{
		if (this.m_cmds.Contains("ssoplaycalc") || this.m_cmds.Contains("ssoplayseqcalc"))
		{
			return true;
		}
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		if (EffectData.m_sso_eff[num] != null)
		{
			EffectData.m_sso_eff[num].SetVisible(false);
			EffectData.m_sso_eff[num].Term();
			EffectData.m_sso_eff[num] = null;
		}
		this.ssoplayseq_pause_anim_index = 0;
		this.ssoplayseq_pause_frame = 0;
		return true;
	}

	/// <summary>
	/// True only when the attacker is an enemy whose id is 258. Missing data gives false.
	/// </summary>
	private bool IsMeGuwein()
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction == null)
		{
			return false;
		}
		if (battleAction._me == null || battleAction._me.Count < 1)
		{
			return false;
		}
		int num = battleAction._me[0];
		if (num < 10)
		{
			return false;
		}
		BattleLogic.BattleUnit[] unit_enemys = GameCore.m_battle._unit_enemys;
		int num2 = num - 10;
		if (unit_enemys == null || unit_enemys.Length == 0 || unit_enemys[num2] == null)
		{
			return false;
		}
		int num3 = unit_enemys[num2]._player_or_enemy_id;
		return num3 == 258;
	}

	/// <summary>
	/// Starts the mikiri move for every party target listed in _mikiri. Enemy targets are skipped.
	/// </summary>
	private bool cmd_new_mikiri()
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		for (int i = 0; i < battleAction._you.Count; i++)
		{
			int num = battleAction._you[i];
			if (num < 10)
			{
				if (battleAction._mikiri.Contains(num))
				{
					this.set_mikiri_move(num);
				}
			}
		}
		return true;
	}
}
