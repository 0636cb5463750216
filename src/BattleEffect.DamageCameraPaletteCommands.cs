/*
 * Battle command handlers for damage reactions, camera moves and palette effects. Each handler
 * reads the current action m_cmd_task[m_act_cnt] and splits its argument string on '_'. Init
 * handlers reset a counter and append a calc command name to m_cmds, with its argument to
 * m_cmds_arg, so the two lists stay paired. Calc handlers advance a shared counter (mv_tgt_cnt,
 * mikiri_cnt, shake_cnt or pal_roll_cnt) on each call and return false while steps remain and true
 * on the step that ends them. Target ids below 10 index m_party_ch and partypos; ids of 10 and up
 * take other branches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BattleEffect
{
	/// <summary>
	/// Prepares a damage reaction for every target: it sets shapes, queues per-target side commands
	/// for avoidance, then queues one calc command chosen by _motion_type, together with the
	/// untouched arg.
	/// </summary>
	private bool cmd_damaged_init(string arg, DmgMotionType _motion_type = DmgMotionType.NORMAL)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		// Every mode except NAHATO skips targets with ids of 10 and up entirely, and only those
		// modes can set shape 18 below.
		bool flag = true;
		if (_motion_type == DmgMotionType.NAHATO)
		{
			flag = false;
		}
		// These counters drive the queued calc commands, so they must restart at zero before the
		// first calc step.
		this.mv_tgt_cnt = 0;
		this.mikiri_cnt = 0;
		BattleAction battleAction2 = this.m_cmd_task[this.m_act_cnt];
		bool flag2 = array.Length > 2 && array[2] == "nodamageskill";
		bool flag3 = array.Length > 2 && array[2] == "atozusari";
		bool flag4 = battleAction2._mikiri.Count != 0;
		// _you, _avoid, _miss, _is_hit and _is_invalid are read with the same index i, so they
		// must be equally long.
		for (int i = 0; i < battleAction2._you.Count; i++)
		{
			int num = battleAction2._you[i];
			if (num >= 10 && flag)
			{
				continue;
			}
			if (battleAction2._avoid[i] != AvoidType.NONE)
			{
				if (num >= 10)
				{
					continue;
				}
				// Both avoid kinds queue their own command and continue, so that target gets no
				// shape change and no mikiri move.
				if (battleAction2._avoid[i] == AvoidType.SHADOW_SERVANT)
				{
					this.m_cmds.Add("servantscapegoat");
					this.m_cmds_arg.Add(string.Empty);
					continue;
				}
				if (battleAction2._avoid[i] == AvoidType.GENJITSU)
				{
					this.m_cmds.Add("genjitsu_th");
					this.m_cmds_arg.Add("you_" + i);
					continue;
				}
			}
			// A mikiri target is checked before the shield, so a target in both lists only gets
			// the mikiri move.
			if (battleAction2._mikiri.Contains(num))
			{
				this.set_mikiri_move(num);
			}
			else if (battleAction2._shield.Contains(num))
			{
				if (num < 10)
				{
					this.m_shape[num] = 8;
				}
			}
			else
			{
				if (battleAction2._is_invalid[i])
				{
					continue;
				}
				// Shape 18 needs a clean hit: no avoid, no miss, a hit flag, and
				// CheckDamageMotionInner approving this target index.
				if (battleAction2._avoid[i] == AvoidType.NONE && !battleAction2._miss[i] && battleAction2._is_hit[i])
				{
					if (num < 10 && flag)
					{
						if (this.CheckDamageMotionInner(i))
						{
							this.m_shape[num] = 18;
						}
					}
				}
			}
		}
		// A third token of "yure" queues yurecalc instead of the motion-specific calc, with the
		// full arg, and returns early.
		if (array.Length > 2 && array[2] != "nodamageskill" && array[2] != "atozusari" && array[2] == "yure")
		{
			this.m_cmds.Add("yurecalc");
			this.m_cmds_arg.Add(arg);
			return true;
		}
		// When every target is invalid and the skill is listed in
		// dmgForceQuitIfInvalidEnemySkillIDs, nothing is queued, so no shake runs.
		if (battleAction._animationType == 1 && this.IsInvalidAll())
		{
			int skill_id = battleAction._skill_id;
			if (EffectData.dmgForceQuitIfInvalidEnemySkillIDs.Contains(skill_id))
			{
				return true;
			}
		}
		// SKULLCRASH and NAHATO also raise isNeedMoveCommandSort before they queue their calc.
		switch (_motion_type)
		{
		case DmgMotionType.NORMAL:
			this.m_cmds.Add("dmgcalc");
			break;
		case DmgMotionType.PLAYER_ONLY:
			this.m_cmds.Add("pdmgcalc");
			break;
		case DmgMotionType.MONSTER_ONLY:
			this.m_cmds.Add("mdmgcalc");
			break;
		case DmgMotionType.BOTH:
			this.m_cmds.Add("bdmgcalc");
			break;
		case DmgMotionType.CONSTSHAKE:
			this.m_cmds.Add("dmgconstshakecalc");
			break;
		case DmgMotionType.SKULLCRASH:
			this.isNeedMoveCommandSort = true;
			this.m_cmds.Add("dmgskullcrashcalc");
			break;
		case DmgMotionType.FORCE:
			this.m_cmds.Add("fdmgcalc");
			break;
		case DmgMotionType.NAHATO:
			this.isNeedMoveCommandSort = true;
			this.m_cmds.Add("dmgnahatocalc");
			break;
		}
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Runs one step of the damage shake for the current action. arg is "x_y", optionally followed
	/// by "_atozusari" and a return step count. It returns true once a target is restored to
	/// partypos or a one-shot inner command is queued.
	/// </summary>
	private bool cmd_damaged(string arg, DmgMotionType _motion_type = DmgMotionType.NORMAL)
	{
		bool flag = false;
		BattleEffect.DmgTargetType dmgTargetType = BattleEffect.DmgTargetType.PLAYER_ONLY;
		// The target-filter modes turn into NORMAL with a side filter. FORCE, SKULLCRASH and
		// NAHATO set flag, which lifts the avoid, shield and Koukanasi checks. NORMAL and
		// CONSTSHAKE keep the default filter, which lets only ids below 10 through.
		switch (_motion_type)
		{
		case DmgMotionType.PLAYER_ONLY:
			dmgTargetType = BattleEffect.DmgTargetType.PLAYER_ONLY;
			_motion_type = DmgMotionType.NORMAL;
			break;
		case DmgMotionType.BOTH:
			dmgTargetType = BattleEffect.DmgTargetType.BOTH;
			_motion_type = DmgMotionType.NORMAL;
			break;
		case DmgMotionType.MONSTER_ONLY:
			dmgTargetType = BattleEffect.DmgTargetType.MONSTER_ONLY;
			_motion_type = DmgMotionType.NORMAL;
			break;
		case DmgMotionType.FORCE:
			flag = true;
			dmgTargetType = BattleEffect.DmgTargetType.BOTH;
			_motion_type = DmgMotionType.NORMAL;
			break;
		case DmgMotionType.SKULLCRASH:
			dmgTargetType = BattleEffect.DmgTargetType.BOTH;
			flag = true;
			break;
		case DmgMotionType.NAHATO:
			dmgTargetType = BattleEffect.DmgTargetType.BOTH;
			flag = true;
			break;
		}
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		int num2 = battleAction._you[0];
		int skill_id = battleAction._skill_id;
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		// Both leading tokens must parse as floats; float.Parse throws on anything else.
		float x = float.Parse(array[0]);
		float y = float.Parse(array[1]);
		// "atozusari" replaces the motion type and lowers the shake limit from 8 steps to 5.
		bool flag2 = array.Length > 2 && array[2] == "atozusari";
		if (flag2)
		{
			_motion_type = DmgMotionType.ATOZUSARI;
		}
		BattleAction battleAction2 = this.m_cmd_task[this.m_act_cnt];
		// The counter advances once per call, not per target, so every target on a call gets the
		// same step of the pattern.
		this.mv_tgt_cnt++;
		bool result = false;
		for (int i = 0; i < battleAction._you.Count; i++)
		{
			int num3 = battleAction2._you[i];
			switch (dmgTargetType)
			{
			case BattleEffect.DmgTargetType.PLAYER_ONLY:
				if (num3 >= 10)
				{
					continue;
				}
				break;
			case BattleEffect.DmgTargetType.MONSTER_ONLY:
				if (num3 < 10)
				{
					continue;
				}
				break;
			}
			if (this.IsMikiri(num3))
			{
				continue;
			}
			// Without flag, avoiding, shielded or Koukanasi targets stay still.
			if (!flag)
			{
				if (this.IsAvoid(num3))
				{
					continue;
				}
				if (this.IsShield(num3))
				{
					continue;
				}
				if (this.IsKoukanasi(num3))
				{
					continue;
				}
			}
			// Targets with ids below 10 move only if CheckDamageMotionInner approves or their
			// _helth entry is 2.
			if (num3 < 10)
			{
				if (!this.CheckDamageMotionInner(i) && battleAction2._helth[i] != 2)
				{
					continue;
				}
			}
			bool flag3 = num >= 10 && num2 < 10;
			// num4 is the last step that still moves targets; later steps take the return branches
			// below.
			int num4 = flag2 ? 5 : 8;
			if (this.mv_tgt_cnt <= num4)
			{
				// A miss normally blocks movement, but skill 51 still moves targets when the actor
				// id is 10 or more and the first target id is below 10.
				if (!this.IsMiss(num3) || (skill_id == 51 && num >= 10 && num2 < 10))
				{
					// This is a decaying shake. With x=8, counts 1 to 8 give +8, -8, +4, -4,
					// +2.67, -2.67, +2, -2. The target is back at its start after each even count.
					if (_motion_type == DmgMotionType.NORMAL)
					{
						if (this.mv_tgt_cnt % 2 == 0)
						{
							this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]] = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x - x / (float)(this.mv_tgt_cnt / 2), this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].y - y / (float)(this.mv_tgt_cnt / 2));
						}
						else if (this.mv_tgt_cnt % 2 == 1)
						{
							this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]] = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x + x / (float)((this.mv_tgt_cnt + 1) / 2), this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].y + y / (float)((this.mv_tgt_cnt + 1) / 2));
						}
					}
					else if (_motion_type == DmgMotionType.CONSTSHAKE)
					{
						// With CONSTSHAKE, only x moves, by a fixed step. Count 1 gives -x and
						// count 2 gives +x, so each pair cancels.
						if (this.mv_tgt_cnt % 2 == 0)
						{
							this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x = this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x + x;
						}
						else if (this.mv_tgt_cnt % 2 == 1)
						{
							this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x = this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x - x;
						}
					}
					else if (_motion_type == DmgMotionType.ATOZUSARI)
					{
						// The steps do not shrink here. After the fifth, odd, count the target
						// rests one (x,y) step away until the return step below.
						if (this.mv_tgt_cnt % 2 == 0)
						{
							this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]] = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x - x, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].y - y);
						}
						else if (this.mv_tgt_cnt % 2 == 1)
						{
							this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]] = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x + x, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].y + y);
						}
					}
					else if (_motion_type == DmgMotionType.SKULLCRASH)
					{
						// Queues the inner command and returns true at the first qualifying
						// target, so later targets are not processed.
						this.AddCommand("dmgskullcrashinner", string.Empty);
						return true;
					}
					else if (_motion_type == DmgMotionType.NAHATO)
					{
						// Queues one inner command per qualifying target index and marks both
						// inner commands for multi-target sorting.
						this.AddCommand("dmgnahatoinner", i.ToString());
						this.isNeedMoveCommandSort = true;
						this.setSortCommandMulti("dmgnahatoinner", i);
						this.setSortCommandMulti("dmgnahatoinnercalc", i);
						result = true;
					}
				}
			}
			else if (flag2)
			{
				// The return step comes from the fourth token, or 50 if it is absent. The target
				// snaps back to partypos once the counter reaches it, and stays displaced until
				// then.
				int num5;
				if (array.Length >= 4)
				{
					num5 = int.Parse(array[3]);
				}
				else
				{
					num5 = 50;
				}
				if (num5 <= this.mv_tgt_cnt)
				{
					this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]] = new Vector2((float)this.partypos[this.m_cmd_task[this.m_act_cnt]._you[i]].x, (float)this.partypos[this.m_cmd_task[this.m_act_cnt]._you[i]].y);
					result = true;
				}
			}
			else
			{
				// After the shake limit, the target is restored to partypos when
				// CanDmgAfterPartyPos allows. The step reports completion either way.
				if (this.CanDmgAfterPartyPos())
				{
					this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]] = new Vector2((float)this.partypos[this.m_cmd_task[this.m_act_cnt]._you[i]].x, (float)this.partypos[this.m_cmd_task[this.m_act_cnt]._you[i]].y);
				}
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Turns a direction word into a 25-unit diagonal offset and queues "mdmg" with it. "rightdown"
	/// and any unknown word keep (25,25). "leftup" gives "-25_-25".
	/// </summary>
	private bool cmd_senjyudmg(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		float num = 25f;
		float num2 = 25f;
		// Negative y goes with the "up" words and negative x with the "left" words.
		switch (array[0])
		{
		case "rightup":
			num2 = -num2;
			break;
		case "rightdown":
			break;
		case "leftup":
			num = -num;
			num2 = -num2;
			break;
		case "leftdown":
			num = -num;
			break;
		}
		string arg2 = num.ToString() + "_" + num2.ToString();
		this.AddCommand("mdmg", arg2);
		return true;
	}

	/// <summary>
	/// A variant of damage init for targets with ids below 10 only. It ends by always queuing
	/// "dmgcalc2".
	/// </summary>
	private bool cmd_damaged_init2(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		int num2 = battleAction._you[0];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		bool flag = array.Length > 2 && array[2] == "nodamageskill";
		this.mv_tgt_cnt = 0;
		this.mikiri_cnt = 0;
		BattleAction battleAction2 = this.m_cmd_task[this.m_act_cnt];
		for (int i = 0; i < battleAction2._you.Count; i++)
		{
			int num3 = battleAction2._you[i];
			// Ids of 10 and up are skipped before any check, so they get no side commands or
			// shapes here.
			if (num3 >= 10)
			{
				continue;
			}
			if (battleAction2._avoid[i] != AvoidType.NONE)
			{
				if (battleAction2._avoid[i] == AvoidType.SHADOW_SERVANT)
				{
					this.m_cmds.Add("servantscapegoat");
					this.m_cmds_arg.Add(string.Empty);
					continue;
				}
				if (battleAction2._avoid[i] == AvoidType.GENJITSU)
				{
					this.m_cmds.Add("genjitsu_th");
					this.m_cmds_arg.Add("you_" + i);
					continue;
				}
			}
			// Each mikiri target queues its own "mikiri" command, so several such targets queue
			// several of them.
			if (battleAction2._mikiri.Contains(num3))
			{
				this.m_cmds.Add("mikiri");
				this.m_cmds_arg.Add(arg);
			}
			else
			{
				// Unlike the first init, a shield does not skip the target: a shielded clean hit
				// can still end with shape 18.
				if (battleAction2._shield.Contains(num3) && num3 < 10)
				{
					this.m_shape[num3] = 8;
				}
				if (battleAction2._is_invalid[i])
				{
					continue;
				}
				if (battleAction2._avoid[i] == AvoidType.NONE && !battleAction2._miss[i] && battleAction2._is_hit[i])
				{
					if (this.CheckDamageMotionInner(i))
					{
						this.m_shape[num3] = 18;
					}
				}
			}
		}
		// dmgcalc2 gets the full arg, which cmd_damaged2 parses for its x and y.
		this.m_cmds.Add("dmgcalc2");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// The calc step queued by cmd_damaged_init2. It shakes with the same decaying pattern as
	/// NORMAL, but never restores targets to partypos.
	/// </summary>
	private bool cmd_damaged2(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		float x = float.Parse(array[0]);
		float y = float.Parse(array[1]);
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		int num2 = battleAction._you[0];
		bool flag = array.Length > 2 && array[2] == "nodamageskill";
		BattleAction battleAction2 = this.m_cmd_task[this.m_act_cnt];
		this.mv_tgt_cnt++;
		for (int i = 0; i < this.m_cmd_task[this.m_act_cnt]._you.Count; i++)
		{
			int num3 = battleAction2._you[i];
			// A target moves only with no avoid, no mikiri and a hit, no shield unless its id is
			// 10 or more, and not invalid.
			if (this.m_cmd_task[this.m_act_cnt]._avoid[i] == AvoidType.NONE && !this.m_cmd_task[this.m_act_cnt]._mikiri.Contains(this.m_cmd_task[this.m_act_cnt]._you[i]) && this.m_cmd_task[this.m_act_cnt]._is_hit[i] && (!battleAction2._shield.Contains(num3) || num3 >= 10) && !battleAction2._is_invalid[i])
			{
				if (this.CheckDamageMotionInner(i) || battleAction2._helth[i] == 2)
				{
					bool arg2 = num >= 10 && num2 < 10;
					// At the first qualifying target past step 8 it returns true. If no target
					// qualifies, it returns false.
					if (this.mv_tgt_cnt <= 8)
					{
						if (!battleAction2._miss[i])
						{
							if (this.mv_tgt_cnt % 2 == 0)
							{
								this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]] = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x - x / (float)(this.mv_tgt_cnt / 2), this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].y - y / (float)(this.mv_tgt_cnt / 2));
							}
							else if (this.mv_tgt_cnt % 2 == 1)
							{
								this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]] = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].x + x / (float)((this.mv_tgt_cnt + 1) / 2), this.m_position[this.m_cmd_task[this.m_act_cnt]._you[i]].y + y / (float)((this.mv_tgt_cnt + 1) / 2));
							}
						}
					}
					else
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The "yure" calc step: a decaying shake for targets that did not avoid and are not in
	/// _mikiri. It returns true on the call after step 8.
	/// </summary>
	private bool cmd_yure_calc(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		float x = float.Parse(array[0]);
		float y = float.Parse(array[1]);
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		List<int> you = battleAction._you;
		this.mv_tgt_cnt++;
		for (int i = 0; i < you.Count; i++)
		{
			int num = you[i];
			// When _you holds ids on both sides of 10, only ids below 10 shake; when all ids are
			// on one side, every id shakes.
			if (!you.Exists((int player) => player < 10) || !you.Exists((int enemy) => enemy >= 10) || num < 10)
			{
				if (battleAction._avoid[i] == AvoidType.NONE)
				{
					if (!battleAction._mikiri.Contains(num))
					{
						if (this.mv_tgt_cnt <= 8)
						{
							if (this.mv_tgt_cnt % 2 == 0)
							{
								this.m_position[num] = new Vector2(this.m_position[num].x - x / (float)(this.mv_tgt_cnt / 2), this.m_position[num].y - y / (float)(this.mv_tgt_cnt / 2));
							}
							else if (this.mv_tgt_cnt % 2 == 1)
							{
								this.m_position[num] = new Vector2(this.m_position[num].x + x / (float)((this.mv_tgt_cnt + 1) / 2), this.m_position[num].y + y / (float)((this.mv_tgt_cnt + 1) / 2));
							}
						}
						else
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Runs the mikiri sidestep for every _mikiri entry, using its own counter. Counts 1 to 8 move
	/// 10 units right each, 9 to 12 hold still, and 13 to 20 move 10 units back, ending at the
	/// start (+80, then -80).
	/// </summary>
	private bool cmd_mikiri(string arg)
	{
		this.mikiri_cnt++;
		float num = 10f;
		for (int i = 0; i < this.m_cmd_task[this.m_act_cnt]._mikiri.Count; i++)
		{
			// The first phase picks the shape from mv_tgt_cnt % 4; later phases use mikiri_cnt %
			// 4. Remainders 0, 1, 2 and 3 give shapes 8, 5, 10 and 2.
			if (this.mikiri_cnt <= 8)
			{
				this.m_position[this.m_cmd_task[this.m_act_cnt]._mikiri[i]].x = this.m_position[this.m_cmd_task[this.m_act_cnt]._mikiri[i]].x + num;
				switch (this.mv_tgt_cnt % 4)
				{
				case 0:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 8;
					break;
				case 1:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 5;
					break;
				case 2:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 10;
					break;
				case 3:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 2;
					break;
				}
			}
			else if (this.mikiri_cnt <= 12)
			{
				// Holds the position and only cycles the shape.
				switch (this.mikiri_cnt % 4)
				{
				case 0:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 8;
					break;
				case 1:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 5;
					break;
				case 2:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 10;
					break;
				case 3:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 2;
					break;
				}
			}
			else if (this.mikiri_cnt <= 20)
			{
				// Moves back 10 units each step. This undoes the 80-unit shift from the first
				// phase.
				this.m_position[this.m_cmd_task[this.m_act_cnt]._mikiri[i]].x = this.m_position[this.m_cmd_task[this.m_act_cnt]._mikiri[i]].x - num;
				switch (this.mikiri_cnt % 4)
				{
				case 0:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 8;
					break;
				case 1:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 5;
					break;
				case 2:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 10;
					break;
				case 3:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._mikiri[i]] = 2;
					break;
				}
			}
			else
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stores the camera start position in campos_org and a working copy in campos, then queues the
	/// rise. cmd_camera_down also reads both fields.
	/// </summary>
	private bool cmd_camera_up_init(string arg)
	{
		this.campos_org = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);
		this.campos = new Vector3(this.campos_org.x, this.campos_org.y, this.campos_org.z);
		this.m_cmds.Add("camupcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Raises the camera 18 units per call. At 30 calls it is 540 above, which is not yet past the
	/// limit, so the 31st call clamps it to exactly 540 and finishes.
	/// </summary>
	private bool cmd_camera_up(string arg)
	{
		this.campos.y = this.campos.y + 18f;
		Camera.main.transform.position = this.campos;
		if (this.campos.y - this.campos_org.y > 540f)
		{
			this.campos.y = this.campos_org.y + 540f;
			Camera.main.transform.position = this.campos;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lowers campos 18 units per call. It relies on campos and campos_org left by an earlier
	/// camera init. Once below the start height it snaps the camera to campos_org and finishes.
	/// </summary>
	private bool cmd_camera_down(string arg)
	{
		this.campos.y = this.campos.y - 18f;
		Camera.main.transform.position = this.campos;
		if (this.campos_org.y > this.campos.y)
		{
			Camera.main.transform.position = this.campos_org;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stores the start position and resets shake_cnt. dir is not reset, so the first shake
	/// direction carries over from the previous shake.
	/// </summary>
	private bool cmd_camera_shake_init(string arg)
	{
		this.campos_org = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);
		this.campos = new Vector3(this.campos_org.x, this.campos_org.y, this.campos_org.z);
		this.shake_cnt = 0;
		this.m_cmds.Add("camshakecalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// arg is "count", optionally followed by "_x". The camera is restored to campos_org and the
	/// shake finishes on the call where shake_cnt passes count; for count 10 that is the 11th call.
	/// </summary>
	private bool cmd_camera_shake(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		this.shake_cnt++;
		// Vertical mode moves 3 units on every even count and flips dir each time, so the camera
		// bobs between two heights.
		if (array.Length <= 1)
		{
			if (this.shake_cnt % 2 == 0)
			{
				this.campos.y = this.campos.y + 3f * (float)this.dir;
				this.dir *= -1;
			}
		}
		else if (array[1] == "x")
		{
			// Horizontal mode moves 3 units on even counts but flips dir only every 8th count.
			// That drifts four steps (12 units) one way, then back.
			if (this.shake_cnt % 2 == 0)
			{
				this.campos.x = this.campos.x + 3f * (float)this.dir;
			}
			// Any second token other than "x" falls through to the vertical bob below.
			if (this.shake_cnt % 8 == 0)
			{
				this.dir *= -1;
			}
		}
		else if (this.shake_cnt % 2 == 0)
		{
			this.campos.y = this.campos.y + 3f * (float)this.dir;
			this.dir *= -1;
		}
		Camera.main.transform.position = this.campos;
		// The final position always returns to campos_org, so the accumulated offset never
		// persists.
		if (this.shake_cnt > num)
		{
			Camera.main.transform.position = this.campos_org;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets pal_roll_cnt and queues "palcalc" only when the acting id is below 10. Otherwise no
	/// palette step runs at all.
	/// </summary>
	private bool cmd_pallet_roll_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		this.pal_roll_cnt = 0;
		if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10)
		{
			this.m_cmds.Add("palcalc");
			this.m_cmds_arg.Add(arg);
		}
		return true;
	}

	/// <summary>
	/// arg is "palette_frames". array2 is a copy of palroll[num], so every entry reads the old
	/// palette: 4..15 shift down one, 1 takes the old 4, 15 the old 1, and 0, 2 and 3 stay fixed.
	/// </summary>
	private bool cmd_pallet_roll(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num3 = battleAction._me[0];
		this.pal_roll_cnt++;
		// The rotation runs on calls 1 to frames-1; the call where the counter reaches the frame
		// count restores the palette. For frames 5, that is four rotations, then the restore.
		if (this.pal_roll_cnt < num2)
		{
			Color32[] array2 = (Color32[])this.palroll[num].Clone();
			for (int i = 0; i < 16; i++)
			{
				if (i == 0 || i == 2 || i == 3)
				{
					array2[i] = this.palroll[num][i];
				}
				else if (i == 1)
				{
					array2[1] = this.palroll[num][4];
				}
				else if (i == 15)
				{
					array2[15] = this.palroll[num][1];
				}
				else
				{
					array2[i] = this.palroll[num][i + 1];
				}
			}
			// The rotated palette is stored back, so each call rotates one step further from the
			// last.
			this.palroll[num] = array2;
			// A character drawn as a shadow gets a tint from GetShadowColor in place of the
			// palette.
			if (!this.m_is_shadow_draw_flag[num3])
			{
				BattleEffect.m_party_ch[num3].m_img.SetPalette(this.palroll[num]);
			}
			if (this.m_is_shadow_draw_flag[num3])
			{
				this.m_shadow_tex_color[num3] = this.GetShadowColor(num);
			}
		}
		else
		{
			Color32[] originalPalette = this.GetOriginalPalette(num3);
			if (this.m_is_shadow_draw_flag[num3])
			{
				this.m_shadow_tex_color[num3] = Color.black;
			}
			else
			{
				// Restores the actor from GetOnStatePalette with true; a shadow-drawn actor gets a
				// black tint instead.
				Color32[] palette = this.GetOnStatePalette(num3, true);
				BattleEffect.m_party_ch[num3].m_img.SetPalette(palette);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps the palroll index used by cmd_pallet_roll to a shadow tint. 0 and 1 give white, 2 and 4
	/// both give pure red, 3 gives cyan, 5 gives yellow, and anything else gives black.
	/// </summary>
	private Color GetShadowColor(int zokusei)
	{
		switch (zokusei)
		{
		case 0:
			return Color.white;
		case 1:
			return Color.white;
		case 2:
			return Color.red;
		case 3:
			return new Color(0f, 1f, 1f);
		case 4:
			return new Color(1f, 0f, 0f);
		case 5:
			return Color.yellow;
		default:
			return Color.black;
		}
	}

	/// <summary>
	/// Queues "dmgpalcalc" only when at least one target id is below 10.
	/// </summary>
	private bool cmd_damage_pallet_roll_init(string arg)
	{
		this.pal_roll_cnt = 0;
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		if (you.Any((int x) => x < 10))
		{
			this.m_cmds.Add("dmgpalcalc");
			this.m_cmds_arg.Add(arg);
		}
		return true;
	}

	/// <summary>
	/// arg is "palette_frames", optionally followed by "_fatal" or "_invert". It rolls
	/// palroll[palette] onto targets with ids below 10 each call, until the frame count is reached.
	/// </summary>
	private bool cmd_damage_pallet_roll(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		// "fatal" leaves the first target's palette untouched during the roll. "invert" replaces
		// the roll with a one-time inverted palette.
		bool flag = array.Length >= 3 && array[2] == "fatal";
		bool flag2 = array.Length >= 3 && array[2] == "invert";
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		BattleEffect.BattleEffectBadStatusCreate battleEffectBadStatusCreate = new BattleEffect.BattleEffectBadStatusCreate();
		this.pal_roll_cnt++;
		if (this.pal_roll_cnt < num2)
		{
			// Invert works only on the first call and never touches palroll. Later calls return
			// false until the frame count restores the palette.
			if (flag2)
			{
				for (int i = 0; i < you.Count; i++)
				{
					int num3 = you[i];
					if (this.pal_roll_cnt == 1)
					{
						Color32[] copyPalette = this.GetCopyPalette(you[i]);
						for (int j = 0; j < copyPalette.Length; j++)
						{
							// Each channel becomes roughly 127 minus half its value: 0 gives 127,
							// 128 gives 63, and 255 gives 0. ~ produces a negative int, and the
							// byte cast wraps it back.
							copyPalette[j].r = (byte)((~copyPalette[j].r >> 1) - 128);
							copyPalette[j].g = (byte)((~copyPalette[j].g >> 1) - 128);
							copyPalette[j].b = (byte)((~copyPalette[j].b >> 1) - 128);
						}
						BattleEffect.m_party_ch[num3].m_img.SetPalette(copyPalette);
					}
				}
				return false;
			}
			// The same 16-entry rotation as cmd_pallet_roll: entries 0, 2 and 3 stay, 1 takes 4,
			// each of 4 to 14 takes the next entry, and 15 takes the old 1.
			Color32[] array2 = (Color32[])this.palroll[num].Clone();
			for (int k = 0; k < 16; k++)
			{
				if (k == 0 || k == 2 || k == 3)
				{
					array2[k] = this.palroll[num][k];
				}
				else if (k == 1)
				{
					array2[1] = this.palroll[num][4];
				}
				else if (k == 15)
				{
					array2[15] = this.palroll[num][1];
				}
				else
				{
					array2[k] = this.palroll[num][k + 1];
				}
			}
			this.palroll[num] = array2;
			for (int l = 0; l < you.Count; l++)
			{
				int num4 = you[l];
				// Only targets with ids below 10 that are not shadow-drawn, missed or invalid get
				// the rolled palette.
				if ((!flag || l != 0) && num4 < 10)
				{
					if (!this.m_is_shadow_draw_flag[num4])
					{
						if (!battleAction._miss[l])
						{
							if (!battleAction._is_invalid[l])
							{
								BattleEffect.m_party_ch[num4].m_img.SetPalette(this.palroll[num]);
							}
						}
					}
				}
			}
		}
		else
		{
			// The restore uses GetOnStatePalette with false and the same filters, except that
			// "fatal" no longer excludes the first target.
			for (int m = 0; m < you.Count; m++)
			{
				int num5 = you[m];
				if (num5 < 10)
				{
					if (!this.m_is_shadow_draw_flag[num5])
					{
						if (!battleAction._miss[m])
						{
							if (!battleAction._is_invalid[m])
							{
								Color32[] palette = this.GetOnStatePalette(num5, false);
								BattleEffect.m_party_ch[num5].m_img.SetPalette(palette);
							}
						}
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same gate as the damage palette init, but queues "fataldmgpalcalc".
	/// </summary>
	private bool cmd_fatal_damage_pallet_roll_init(string arg)
	{
		this.pal_roll_cnt = 0;
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		if (you.Any((int x) => x < 10))
		{
			this.m_cmds.Add("fataldmgpalcalc");
			this.m_cmds_arg.Add(arg);
		}
		return true;
	}

	/// <summary>
	/// Works the same as cmd_damage_pallet_roll, with one difference: every call also appends two
	/// "visiblecloneinvert" commands carrying the same arg.
	/// </summary>
	private bool cmd_fatal_damage_pallet_roll(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		// These are appended before the counter check, so the finishing call queues them too.
		this.m_cmds.Add("visiblecloneinvert");
		this.m_cmds_arg.Add(arg);
		this.m_cmds.Add("visiblecloneinvert");
		this.m_cmds_arg.Add(arg);
		bool flag = array.Length >= 3 && array[2] == "fatal";
		bool flag2 = array.Length >= 3 && array[2] == "invert";
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		BattleEffect.BattleEffectBadStatusCreate battleEffectBadStatusCreate = new BattleEffect.BattleEffectBadStatusCreate();
		this.pal_roll_cnt++;
		if (this.pal_roll_cnt < num2)
		{
			if (flag2)
			{
				for (int i = 0; i < you.Count; i++)
				{
					int num3 = you[i];
					if (this.pal_roll_cnt == 1)
					{
						Color32[] copyPalette = this.GetCopyPalette(you[i]);
						for (int j = 0; j < copyPalette.Length; j++)
						{
							copyPalette[j].r = (byte)((~copyPalette[j].r >> 1) - 128);
							copyPalette[j].g = (byte)((~copyPalette[j].g >> 1) - 128);
							copyPalette[j].b = (byte)((~copyPalette[j].b >> 1) - 128);
						}
						BattleEffect.m_party_ch[num3].m_img.SetPalette(copyPalette);
					}
				}
				return false;
			}
			Color32[] array2 = (Color32[])this.palroll[num].Clone();
			for (int k = 0; k < 16; k++)
			{
				if (k == 0 || k == 2 || k == 3)
				{
					array2[k] = this.palroll[num][k];
				}
				else if (k == 1)
				{
					array2[1] = this.palroll[num][4];
				}
				else if (k == 15)
				{
					array2[15] = this.palroll[num][1];
				}
				else
				{
					array2[k] = this.palroll[num][k + 1];
				}
			}
			this.palroll[num] = array2;
			for (int l = 0; l < you.Count; l++)
			{
				int num4 = you[l];
				if ((!flag || l != 0) && num4 < 10)
				{
					if (!this.m_is_shadow_draw_flag[num4])
					{
						if (!battleAction._miss[l])
						{
							if (!battleAction._is_invalid[l])
							{
								BattleEffect.m_party_ch[num4].m_img.SetPalette(this.palroll[num]);
							}
						}
					}
				}
			}
		}
		else
		{
			for (int m = 0; m < you.Count; m++)
			{
				int num5 = you[m];
				if (num5 < 10)
				{
					if (!this.m_is_shadow_draw_flag[num5])
					{
						if (!battleAction._miss[m])
						{
							if (!battleAction._is_invalid[m])
							{
								Color32[] palette = this.GetOnStatePalette(num5, false);
								BattleEffect.m_party_ch[num5].m_img.SetPalette(palette);
							}
						}
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets pal_roll_cnt and queues "stealthcalc" when the first token names a side whose first
	/// id is below 10.
	/// </summary>
	private bool cmd_stealth_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		this.pal_roll_cnt = 0;
		// "me" checks the actor and "you" checks the first target; any other token queues nothing,
		// and the method still returns true.
		if (array[0] == "me")
		{
			if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10)
			{
				this.m_cmds.Add("stealthcalc");
				this.m_cmds_arg.Add(arg);
			}
		}
		else if (array[0] == "you" && this.m_cmd_task[this.m_act_cnt]._you[0] < 10)
		{
			this.m_cmds.Add("stealthcalc");
			this.m_cmds_arg.Add(arg);
		}
		return true;
	}
}
