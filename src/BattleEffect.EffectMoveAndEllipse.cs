/*
 * Scripted effect and character motions for a battle action. Each *_init command reads an
 * underscore-separated argument and fills shared start and end points, counters and sprite slots.
 * It then appends a per-step command name and its argument to m_cmds/m_cmds_arg. Each per-step
 * command advances its counter by one per call, moves sprites or m_position entries, and returns
 * false while running and true when finished. A step command depends on its init having run first
 * for the same m_cmd_task[m_act_cnt], because both use eff_s/eff_e, all_eff_s/all_eff_e,
 * contieff_s/contieff_e, multi_sso and the counters. Ids of 10 or more reach monster tables
 * through % 10, and most offsets switch on that split.
 */
using UnityEngine;
using System;
using System.Linq;
using Debug = UnityEngine.Debug;
using EffectType = BattleEffect.EffectType;
using Rect = UnityEngine.Rect;

public partial class BattleEffect
{
    /// <summary>
    /// Sets the flight of one mons_eff sprite between attacker (_me[0]) and first target (_you[0]),
    /// shows it and queues "moneffmvcalc" with the same arg. Fields used: [2]/[3] end offset, [5]
    /// effect number, [6] mode "me"/"you"/"ce", optional [7] "facetotarget" or [7]/[8] extra start
    /// offset.
    /// </summary>
    private bool cmd_moneff_move_init(string arg)
	{
		BattleAction battleAction = m_cmd_task[m_act_cnt];
		int num = battleAction._me[0];
		int num2 = battleAction._you[0];
		UnityEngine.Vector2 a = UnityEngine.Vector2.zero;
		BattleEffect.BattleEffectEvangelion effectEvangelion = new BattleEffect.BattleEffectEvangelion();
		int animationType = battleAction._animationType;
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		float num3 = float.Parse(array[2]);
		float num4 = float.Parse(array[3]);
		int num5 = int.Parse(array[5]);
		bool flag = 8 <= array.Length && array[7] == "facetotarget";
		// In this sky case, Enumerable.Single requires exactly one target id above 10 and throws
		// on none or several.
		if (BattleWork.byuunei_btl_at_sky_flag && animationType == 1 && battleAction._skill_id == 226)
		{
			num2 = battleAction._you.Single((int it) => it > 10);
		}
		this.CreateEffect(EffectType.MONS_EFF, num5);
		int num6 = 0;
		int num7 = 22;
		int num8 = 0;
		int num9 = 0;
		// Target-side offsets: effect-table offsets for ids below 10, fixed 5/50 otherwise. They
		// are applied only when the target end of the path is resolved.
		if (0 < this.m_cmd_task[this.m_act_cnt]._you.Count)
		{
			if (this.m_cmd_task[this.m_act_cnt]._you[0] < 10)
			{
				num8 = (int)EffectData.GetEffectOffset(num5, EffectData.EffectTarget.Player, EffectData.EffectType.MonsEff).x;
				num9 = (int)EffectData.GetEffectOffset(num5, EffectData.EffectTarget.Player, EffectData.EffectType.MonsEff).y;
			}
			else
			{
				num8 = 5;
				num9 = 50;
			}
		}
		// "me" flies from the target back to the attacker. nullPosType is set once here and reused
		// for the second GetNullPos call.
		if (array[6] == "me")
		{
			effectEvangelion.idx = num2;
			effectEvangelion.offX = num8;
			effectEvangelion.offY = num9;
			effectEvangelion.nullPosType = this.GetNullPosType(animationType, EffectType.MONS_EFF, num5);
			a = ((num2 >= 10) ? this.GetNullPos(effectEvangelion, false, 0) : this.GetNullPos(effectEvangelion, true, 0));
			this.eff_s = new UnityEngine.Vector2(a.x, a.y);
			if (9 <= array.Length)
			{
				UnityEngine.Vector2 vector = default(UnityEngine.Vector2);
				vector.x = float.Parse(array[7]);
				vector.y = float.Parse(array[8]);
				this.eff_s += vector;
			}
			// Effect 37 ignores the resolved start and sits on the screen row y=270: x=650
			// (480+170) for a target id below 10, x=360 (480-120) otherwise.
			if (num5 == 37)
			{
				bool flag2 = num2 < 10;
				float num10 = flag2 ? 170f : -120f;
				this.eff_s = new UnityEngine.Vector2(480f + num10, 270f);
			}
			effectEvangelion.idx = num;
			effectEvangelion.offX = num6;
			effectEvangelion.offY = num7;
			a = ((num >= 10) ? this.GetNullPos(effectEvangelion, false, 0) : this.GetNullPos(effectEvangelion, true, 0));
			this.eff_e = new UnityEngine.Vector2(a.x + num3, a.y + num4);
		}
		else if (array[6] == "you")
		{
			// "you" flies from the attacker (offset 0/22) to the target, with [2]/[3] added to the
			// end point.
			effectEvangelion.idx = num;
			effectEvangelion.offX = num6;
			effectEvangelion.offY = num7;
			effectEvangelion.nullPosType = this.GetNullPosType(animationType, EffectType.MONS_EFF, num5);
			a = ((num >= 10) ? this.GetNullPos(effectEvangelion, false, 0) : this.GetNullPos(effectEvangelion, true, 0));
			this.eff_s = new UnityEngine.Vector2(a.x, a.y);
			effectEvangelion.idx = num2;
			effectEvangelion.offX = num8;
			effectEvangelion.offY = num9;
			a = ((num2 >= 10) ? this.GetNullPos(effectEvangelion, false, 0) : this.GetNullPos(effectEvangelion, true, 0));
			this.eff_e = new UnityEngine.Vector2(a.x + num3, a.y + num4);
		}
		else if (array[6] == "ce")
		{
			// "ce" starts at the attacker and ends at the fixed point (480,270) shifted by
			// [2]/[3].
			effectEvangelion.idx = num;
			effectEvangelion.offX = num6;
			effectEvangelion.offY = num7;
			effectEvangelion.nullPosType = this.GetNullPosType(animationType, EffectType.MONS_EFF, num5);
			a = ((num >= 10) ? this.GetNullPos(effectEvangelion, false, 0) : this.GetNullPos(effectEvangelion, true, 0));
			this.eff_s = new UnityEngine.Vector2(a.x, a.y);
			this.eff_e = new UnityEngine.Vector2(480f + num3, 270f + num4);
		}
		EffectData.mons_eff[num5].SetPos(this.eff_s.x, this.eff_s.y);
		EffectData.mons_eff[num5].SetVisible(true);
		EffectData.mons_eff[num5].PlayBattleEff(0);
		if (flag)
		{
			// Rotation is applied only when start and end differ; 1.401298E-45f is the smallest
			// positive float, so a zero-length path is skipped. The angle is converted from
			// radians with 57.29578 degrees per radian, then turned by -90.
			UnityEngine.Vector2 vector2 = this.eff_e - this.eff_s;
			if (1.401298E-45f < vector2.sqrMagnitude)
			{
				float z = UnityEngine.Mathf.Atan2(vector2.x, vector2.y);
				EffectData.mons_eff[num5].SetRot(z * 57.29578f - 90f);
			}
		}
		// eff_mv_cnt is the frame counter that cmd_moneff_move advances; it must start at zero for
		// the delay window to work.
		this.eff_mv_cnt = 0;
		this.m_cmds.Add("moneffmvcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}
	/// <summary>
	/// [0] is the delay in calls and [1] the arrival call, so travel lasts [1]-[0] calls and [1]
	/// must exceed [0]. [4] is the arc height and [5] the effect slot. After arrival the sprite is
	/// pinned to eff_e until its animation ends, then it is terminated and its slot nulled.
	/// </summary>
	private bool cmd_moneff_move(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		int num3 = num2 - num;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = float.Parse(array[4]);
		int num7 = int.Parse(array[5]);
		bool result;
		// A slot already cleared counts as finished, so the command ends at once.
		if (EffectData.mons_eff[num7] == null)
		{
			result = true;
		}
		else
		{
			float num8 = (this.eff_e.x + num4 - this.eff_s.x) / (float)num3;
			float num9 = (this.eff_e.y + num5 - this.eff_s.y) / (float)num3;
			UnityEngine.Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
			this.eff_mv_cnt++;
			if (this.eff_mv_cnt <= num)
			{
				result = false;
			}
			else
			{
				if (this.eff_mv_cnt <= num2)
				{
					zero_VECTOR.x = num8 * (float)(this.eff_mv_cnt - num);
					zero_VECTOR.y = num9 * (float)(this.eff_mv_cnt - num);
					// The sine term is zero at both ends and largest mid-flight. Example: [0]=0,
					// [1]=10, height 40: at call 5, sin(π/10·5)=1, so y is 40 below the straight
					// line.
					zero_VECTOR.y -= UnityEngine.Mathf.Sin(3.14159274f / (float)num3 * (float)(this.eff_mv_cnt - num)) * num6;
					EffectData.mons_eff[num7].SetPos(this.eff_s.x + zero_VECTOR.x, this.eff_s.y + zero_VECTOR.y);
				}
				else
				{
					if (EffectData.mons_eff[num7] == null)
					{
						result = true;
						return result;
					}
					EffectData.mons_eff[num7].SetPos(this.eff_e.x + num4, this.eff_e.y + num5);
					if (EffectData.mons_eff[num7].IsEnd())
					{
						EffectData.mons_eff[num7].SetVisible(false);
						EffectData.mons_eff[num7].Term();
						EffectData.mons_eff[num7] = null;
						result = true;
						return result;
					}
				}
				result = false;
			}
		}
		return result;
	}
	/// <summary>
	/// Spawns one equal_magni sprite per target into multi_sso[i], each with its own start, end and
	/// mul_eff_cnt[i], and queues "emmvallcalc". [5] indexes equal_magni_sso_tbl and [6] chooses
	/// direction.
	/// </summary>
	private bool cmd_em_move_all_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		float x = float.Parse(array[2]);
		float y = float.Parse(array[3]);
		int num = int.Parse(array[5]);
		int num2 = this.m_cmd_task[this.m_act_cnt]._me[0];
		UnityEngine.Vector2 effectPosition = this.GetEffectPosition(num2, EffectType.EQUAL_MAGNI);
		for (int i = 0; i < this.m_cmd_task[this.m_act_cnt]._you.Count; i++)
		{
			this.multi_sso[i] = new BattleEffect.SSObject();
			this.multi_sso[i].Load("effect/" + EffectData.equal_magni_sso_tbl[num] + ".ssb", true);
			this.multi_sso[i].SetScale(1f, 1f);
			int num3 = 0;
			int num4 = 0;
			// Attacker offsets are 9/22 for ids below 10. Otherwise they are 5/50 and the sprite
			// is mirrored with scale x -1.
			if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10)
			{
				num3 = 9;
				num4 = 22;
			}
			else
			{
				num3 = 5;
				num4 = 50;
				this.multi_sso[i].SetScale(-1f, 1f);
			}
			int num5 = 0;
			int num6 = 0;
			// Target offsets come from the first target only and are reused for every target i.
			if (0 < this.m_cmd_task[this.m_act_cnt]._you.Count)
			{
				if (this.m_cmd_task[this.m_act_cnt]._you[0] < 10)
				{
					num5 = 9;
					num6 = 22;
				}
				else
				{
					num5 = 5;
					num6 = 50;
				}
			}
			int num7 = this.m_cmd_task[this.m_act_cnt]._you[i];
			UnityEngine.Vector2 effectPosition2 = this.GetEffectPosition(num7, EffectType.EQUAL_MAGNI);
			// Offsets are added to x and subtracted from y. If [6] is neither "me" nor "you",
			// all_eff_s/all_eff_e keep whatever they held before.
			if (array[6] == "me")
			{
				this.all_eff_s[i] = new UnityEngine.Vector2(effectPosition2.x + (float)num5, effectPosition2.y - (float)num6);
				this.all_eff_e[i] = new UnityEngine.Vector2(effectPosition.x + (float)num3 + x, effectPosition.y - (float)num4 + y);
			}
			else if (array[6] == "you")
			{
				this.all_eff_s[i] = new UnityEngine.Vector2(effectPosition.x + (float)num3, effectPosition.y - (float)num4);
				this.all_eff_e[i] = new UnityEngine.Vector2(effectPosition2.x + (float)num5 + x, effectPosition2.y - (float)num6 + y);
			}
			this.multi_sso[i].SetPos(this.all_eff_s[i].x, this.all_eff_s[i].y);
			this.multi_sso[i].SetVisible(true);
			this.multi_sso[i].PlayBattleEff(0);
			this.mul_eff_cnt[i] = 0;
		}
		this.m_cmds.Add("emmvallcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}
	/// <summary>
	/// Same delay, linear path and sine arc as cmd_moneff_move, applied per sprite. Returns true
	/// only when no sprite marks the call as still running, which includes an empty target list.
	/// </summary>
	private bool cmd_em_move_all(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		int num3 = num2 - num;
		float num4 = float.Parse(array[4]);
		bool flag = true;
		for (int i = 0; i < this.m_cmd_task[this.m_act_cnt]._you.Count; i++)
		{
			if (this.multi_sso[i] == null)
			{
				continue;
			}
			float num5 = (this.all_eff_e[i].x - this.all_eff_s[i].x) / (float)num3;
			float num6 = (this.all_eff_e[i].y - this.all_eff_s[i].y) / (float)num3;
			UnityEngine.Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
			this.mul_eff_cnt[i]++;
			// An instance still in its delay returns from the whole call, so later instances do
			// not advance that call. Each one's delay therefore starts only after the previous one
			// has passed its own.
			if (this.mul_eff_cnt[i] <= num)
			{
				return false;
			}
			if (this.mul_eff_cnt[i] <= num2)
			{
				zero_VECTOR.x = num5 * (float)(this.mul_eff_cnt[i] - num);
				zero_VECTOR.y = num6 * (float)(this.mul_eff_cnt[i] - num);
				zero_VECTOR.y -= UnityEngine.Mathf.Sin(3.14159274f / (float)num3 * (float)(this.mul_eff_cnt[i] - num)) * num4;
				this.multi_sso[i].SetPos(this.all_eff_s[i].x + zero_VECTOR.x, this.all_eff_s[i].y + zero_VECTOR.y);
			}
			else
			{
				this.multi_sso[i].SetPos(this.all_eff_e[i].x, this.all_eff_e[i].y);
				if (this.multi_sso[i].IsEnd())
				{
					this.multi_sso[i].SetVisible(false);
					this.multi_sso[i].Term();
					this.multi_sso[i] = null;
					continue;
				}
			}
			// Reached by any sprite still in flight or waiting on its animation; it keeps the
			// command alive.
			flag = false;
		}
		return flag;
	}
	/// <summary>
	/// Plays one non-looping sprite, from table index [0], at the attacker in slot [1]. Only the
	/// slot number is passed on to "flweffcalc".
	/// </summary>
	private bool cmd_follow_eff_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		int num3 = this.m_cmd_task[this.m_act_cnt]._me[0];
		UnityEngine.Vector2 effectPosition = this.GetEffectPosition(num3, EffectType.EQUAL_MAGNI);
		this.multi_sso[num2] = new BattleEffect.SSObject();
		this.multi_sso[num2].Load("effect/" + EffectData.equal_magni_sso_tbl[num] + ".ssb", true);
		int num4 = 0;
		int num5 = 0;
		if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10)
		{
			num4 = 9;
			num5 = 22;
			// For ids below 10, effect 185 uses an x offset of 100 instead of 9.
			if (num == 185)
			{
				num4 = 100;
			}
			this.multi_sso[num2].SetScale(1f, 1f);
		}
		else
		{
			num4 = 5;
			num5 = 50;
			this.multi_sso[num2].SetScale(-1f, 1f);
		}
		this.multi_sso[num2].SetPos(effectPosition.x + (float)num4, effectPosition.y - (float)num5);
		this.multi_sso[num2].SetVisible(true);
		this.multi_sso[num2].SetLoop(false);
		this.multi_sso[num2].PlayBattleEff(0);
		this.m_cmds.Add("flweffcalc");
		string item = num2.ToString();
		this.m_cmds_arg.Add(item);
		return true;
	}
	/// <summary>
	/// Waits for the sprite in the given slot to finish, then hides and terminates it.
	/// </summary>
	private bool cmd_follow_eff(string arg)
	{
		int num = int.Parse(arg);
		bool result;
		if (this.multi_sso[num].IsEnd())
		{
			this.multi_sso[num].SetVisible(false);
			this.multi_sso[num].Term();
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}
	/// <summary>
	/// Prepares a row of sprites along contieff_s→contieff_e and resets conti_cnt. YOUSEINO_YA
	/// replaces both ends with type-B null positions and queues a different step command; the step
	/// reads [0] as the effect and [1] as the sprite count.
	/// </summary>
	private bool cmd_continuous_eff_init(string arg, BattleEffect.ContiEffOption opt = BattleEffect.ContiEffOption.NORMAL)
	{
		BattleAction battleAction = this.GetTask();
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		float x = float.Parse(array[2]);
		float y = float.Parse(array[3]);
		string a = array[4];
		this.conti_cnt = 0;
		int num = 0;
		int num2 = 0;
		if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10)
		{
			num = 9;
			num2 = 22;
		}
		else
		{
			num = 5;
			num2 = 50;
		}
		int num3 = 0;
		int num4 = 0;
		if (0 < this.m_cmd_task[this.m_act_cnt]._you.Count)
		{
			if (this.m_cmd_task[this.m_act_cnt]._you[0] < 10)
			{
				num3 = 9;
				num4 = 22;
			}
			else
			{
				num3 = 5;
				num4 = 50;
			}
		}
		if (a == "me")
		{
			this.contieff_s = new UnityEngine.Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x + (float)num3, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - (float)num4);
			this.contieff_e = new UnityEngine.Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x + (float)num + x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - (float)num2 + y);
		}
		else if (a == "you")
		{
			this.contieff_s = new UnityEngine.Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x + (float)num, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - (float)num2);
			this.contieff_e = new UnityEngine.Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x + (float)num3 + x, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - (float)num4 + y);
		}
		// The offset is added before the miss extension and removed after it, so the extension is
		// measured from the start to the offset end. On a miss the end moves a further 3× that
		// vector, which carries the line well past the target.
		if (opt == BattleEffect.ContiEffOption.YOUSEINO_YA)
		{
			BattleEffect.BattleEffectEvangelion effectEvangelion = new BattleEffect.BattleEffectEvangelion();
			effectEvangelion.idx = battleAction._me[0];
			effectEvangelion.offX = 0;
			effectEvangelion.offY = num2;
			effectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			this.contieff_s = ((effectEvangelion.idx >= 10) ? this.GetNullPos(effectEvangelion, false, 0) : this.GetNullPos(effectEvangelion, true, 0));
			effectEvangelion.idx = battleAction._you[0];
			effectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			this.contieff_e = this.GetNullPos(effectEvangelion, false, 0);
			this.contieff_e += this.SEPARATED_SUPPORT_ARROW_OFS;
			if (this.m_cmd_task[this.m_act_cnt]._miss.Any((bool it) => it == true))
			{
				UnityEngine.Vector2 vector = this.contieff_e - this.contieff_s;
				this.contieff_e += 3f * vector;
			}
			this.contieff_e -= this.SEPARATED_SUPPORT_ARROW_OFS;
		}
		if (opt == BattleEffect.ContiEffOption.YOUSEINO_YA)
		{
			this.m_cmds.Add("contieffyouseicalc");
		}
		else
		{
			this.m_cmds.Add("contieffcalc");
		}
		this.m_cmds_arg.Add(arg);
		return true;
	}
	/// <summary>
	/// Each call while conti_cnt &lt; count spawns one sprite at step conti_cnt of count. Every
	/// call also retires finished sprites, and the command ends when the last one (slot count-1)
	/// ends.
	/// </summary>
	private bool cmd_continuous_eff(string arg, BattleEffect.ContiEffOption opt = BattleEffect.ContiEffOption.NORMAL)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		// Matches the lengthened miss path in the init by doubling the sprite count.
		if (opt == BattleEffect.ContiEffOption.YOUSEINO_YA && this.m_cmd_task[this.m_act_cnt]._miss.Any((bool it) => it == true))
		{
			num2 *= 2;
		}
		float num3 = (this.contieff_e.x - this.contieff_s.x) / (float)num2;
		float num4 = (this.contieff_e.y - this.contieff_s.y) / (float)num2;
		UnityEngine.Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
		// Example: count 4, start (0,0), end (100,40): calls 1 to 4 place sprites at (25,10),
		// (50,20), (75,30) and (100,40), the last one on the end point.
		if (this.conti_cnt < num2)
		{
			this.conti_cnt++;
			zero_VECTOR.x = num3 * (float)this.conti_cnt;
			zero_VECTOR.y = num4 * (float)this.conti_cnt;
			this.multi_sso[this.conti_cnt - 1] = new BattleEffect.SSObject();
			this.multi_sso[this.conti_cnt - 1].Load("effect/" + EffectData.equal_magni_sso_tbl[num] + ".ssb", true);
			this.multi_sso[this.conti_cnt - 1].SetPos(this.contieff_s.x + zero_VECTOR.x, this.contieff_s.y + zero_VECTOR.y);
			this.multi_sso[this.conti_cnt - 1].SetVisible(true);
			this.multi_sso[this.conti_cnt - 1].SetLoop(false);
			this.multi_sso[this.conti_cnt - 1].PlayBattleEff(0);
		}
		for (int i = 0; i < this.conti_cnt; i++)
		{
			if (this.multi_sso[i] != null)
			{
				if (this.multi_sso[i].IsEnd())
				{
					this.multi_sso[i].SetVisible(false);
					this.multi_sso[i].Term();
					this.multi_sso[i] = null;
					if (i == num2 - 1)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Prepares one path per target between each target and the attacker: "me" converges on the
	/// attacker (eff_e), and any other [5] starts from the attacker (eff_s). Per-target points go
	/// in all_eff_s/all_eff_e. Both wave counters are reset and "contiallcalc" is queued.
	/// </summary>
	private bool cmd_continuous_all_eff_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		UnityEngine.Vector2 a = EffectData.ZERO_VECTOR;
		UnityEngine.Vector2 a2 = EffectData.ZERO_VECTOR;
		BattleEffect.BattleEffectEvangelion effectEvangelion = new BattleEffect.BattleEffectEvangelion();
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num2 = int.Parse(array[0]);
		float num3 = float.Parse(array[2]);
		float num4 = float.Parse(array[3]);
		string a3 = array[5];
		this.eff_mv_cnt = 0;
		this.contiall_effectnum_count = 0;
		int num5 = 0;
		int num6 = 0;
		this.is_taima_sinken_party_atk = false;
		// Attacker offsets are 9/20 only for ids below 10 and stay 0 otherwise. Effect 61 lowers
		// the y offset by 32, giving -12.
		if (num < 10)
		{
			num5 = 9;
			num6 = 20;
			if (num2 == 61)
			{
				num6 -= 32;
			}
		}
		int num7 = 0;
		int num8 = 0;
		if (0 < battleAction._you.Count)
		{
			int num9 = battleAction._you[0];
			if (num9 < 10)
			{
				num7 = 9;
				num8 = 22;
			}
		}
		int animationType = this.m_cmd_task[this.m_act_cnt]._animationType;
		for (int i = 0; i < battleAction._you.Count; i++)
		{
			int num10 = battleAction._you[i];
			this.bee[i] = new BattleEffect.BattleEffectEvangelion();
			this.bee[i].idx = num10;
			this.bee[i].offX = (int)((float)num7 + num3);
			this.bee[i].offY = (int)((float)num8 + num4);
			this.bee[i].nullPosType = this.GetNullPosType(animationType, EffectType.EQUAL_MAGNI, num2);
			a2 = ((num10 >= 10) ? this.GetNullPos(this.bee[i], false, 0) : this.GetNullPos(this.bee[i], true, 0));
			if (a3 == "me")
			{
				// Special placement for skill 53 with effect 98 when attacker and target ids are
				// both below 10. It also sets is_taima_sinken_party_atk, which changes wave timing
				// and step numbering in cmd_continuous_all_eff.
				if (battleAction._animationType == 0 && battleAction._skill_id == 53 && num < 10 && num10 < 10 && num2 == 98)
				{
					a2.x += 32f;
					a2.y += -48f;
					this.is_taima_sinken_party_atk = true;
				}
				this.all_eff_s[i] = a2;
			}
			else
			{
				// Effect 61 end points are raised in y by 30 for an attacker id of 10 or more, or
				// by 80 when both ids are below 10.
				if (10 <= num)
				{
					if (num2 == 61)
					{
						a2.y += 30f;
					}
				}
				else if (num < 10 && num10 < 10 && num2 == 61)
				{
					a2.y += 80f;
				}
				this.all_eff_e[i] = a2;
			}
		}
		effectEvangelion.idx = num;
		effectEvangelion.offX = num5;
		effectEvangelion.offY = num6;
		effectEvangelion.nullPosType = this.GetNullPosType(animationType, EffectType.EQUAL_MAGNI, num2);
		// For effect 98 the [2]/[3] offsets also shift the attacker point, with y subtracted where
		// the target side adds it.
		if (num2 == 98)
		{
			effectEvangelion.offX += (int)num3;
			effectEvangelion.offY -= (int)num4;
		}
		a2 = ((num >= 10) ? this.GetNullPos(effectEvangelion, false, 0) : this.GetNullPos(effectEvangelion, true, 0));
		if (a3 == "me")
		{
			this.eff_e = a2;
		}
		else
		{
			this.eff_s = a2;
		}
		this.m_cmds.Add("contiallcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}
	/// <summary>
	/// Spawns waves of sprites, one per target, along each path with a sine arc of height [4]. [1]
	/// is the wave count, and optional [6] is the spacing between waves in calls (0 or less becomes
	/// 1). Returns true once the final wave's animation ends.
	/// </summary>
	private bool cmd_continuous_all_eff(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		float num3 = float.Parse(array[4]);
		int num4 = (7 <= array.Length) ? int.Parse(array[6]) : 1;
		if (num4 <= 0)
		{
			num4 = 1;
		}
		UnityEngine.Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
		if (this.eff_mv_cnt < num2 * num4)
		{
			this.eff_mv_cnt++;
			// Example: 5 waves, spacing 3: the counter runs to 15 and waves spawn on calls 1, 4,
			// 7, 10 and 13. With the party-attack flag a wave spawns on every call instead.
			if ((this.eff_mv_cnt - 1) % num4 == 0 || this.is_taima_sinken_party_atk)
			{
				this.contiall_effectnum_count++;
				float num5 = 0f;
				float num6 = 0f;
				for (int i = 0; i < battleAction._you.Count; i++)
				{
					if (array[5] == "you")
					{
						num5 = (this.all_eff_e[i].x - this.eff_s.x) / (float)num2;
						num6 = (this.all_eff_e[i].y - this.eff_s.y) / (float)num2;
					}
					else if (array[5] == "me")
					{
						num5 = (this.eff_e.x - this.all_eff_s[i].x) / (float)num2;
						num6 = (this.eff_e.y - this.all_eff_s[i].y) / (float)num2;
					}
					// With the flag, wave k uses step k-1, so the first wave sits exactly on the
					// start point. Otherwise wave k uses step k, and wave count lands on the end
					// point.
					int num7 = this.is_taima_sinken_party_atk ? (this.contiall_effectnum_count - 1) : this.contiall_effectnum_count;
					zero_VECTOR.x = num5 * (float)num7;
					zero_VECTOR.y = num6 * (float)num7;
					zero_VECTOR.y -= UnityEngine.Mathf.Sin(3.14159274f / (float)num2 * (float)num7) * num3;
					// Each target owns a block of ten slots (target i uses i*10 onward), so more
					// than ten waves would spill into the next target's block.
					int num8 = this.contiall_effectnum_count - 1 + i * 10;
					this.multi_sso[num8] = new BattleEffect.SSObject();
					BattleEffect.SSObject sSObject = this.multi_sso[num8];
					sSObject.Load("effect/" + EffectData.equal_magni_sso_tbl[num] + ".ssb", true);
					sSObject.SetScale(1f, 1f);
					if (array[5] == "you")
					{
						sSObject.SetPos(this.eff_s + zero_VECTOR);
					}
					else if (array[5] == "me")
					{
						sSObject.SetPos(this.all_eff_s[i] + zero_VECTOR);
					}
					sSObject.SetVisible(true);
					sSObject.SetLoop(false);
					sSObject.PlayBattleEff(0);
				}
			}
		}
		for (int j = 0; j < battleAction._you.Count; j++)
		{
			int num9 = this.contiall_effectnum_count - 1 + j * 10;
			if (this.multi_sso[num9].IsEnd())
			{
				this.multi_sso[num9].SetVisible(false);
				// Only the newest wave is checked. When it ends and it is the last wave, every
				// wave slot of every target is terminated and cleared, and the counters are reset.
				if (this.contiall_effectnum_count == num2)
				{
					for (int k = 0; k < battleAction._you.Count; k++)
					{
						for (int l = 0; l < num2; l++)
						{
							this.multi_sso[k * 10 + l].Term();
							this.multi_sso[k * 10 + l] = null;
						}
					}
					this.contiall_effectnum_count = 0;
					this.is_taima_sinken_party_atk = false;
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Stores the orbit centre in spos: the attacker's m_position by default, or a null position
	/// (type C, or named by [6]) of the attacker for "me" or the target for "you". Each option then
	/// sets mv_cnt's start value and queues its own step command.
	/// </summary>
	private bool cmd_move_ellipse_init(string arg, BattleEffect.MoveEllipseOption opt = BattleEffect.MoveEllipseOption.NONE)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		int num2 = battleAction._you[0];
		UnityEngine.Vector2 vector = EffectData.ZERO_VECTOR;
		this.spos = this.m_position[num];
		BattleEffect.BattleEffectEvangelion effectEvangelion = new BattleEffect.BattleEffectEvangelion();
		effectEvangelion.isReturnOriginalPos = true;
		effectEvangelion.nullPosType = BattleEffect.NullPosType.C;
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		if (array[0] == "me")
		{
			effectEvangelion.idx = num;
			if (6 < array.Length)
			{
				effectEvangelion.nullPosType = this.GetNullPosType(array[6]);
			}
			vector = this.GetNullPos(effectEvangelion, false, 0);
			this.spos = vector;
		}
		else if (array[0] == "you")
		{
			effectEvangelion.idx = num2;
			if (6 < array.Length)
			{
				effectEvangelion.nullPosType = this.GetNullPosType(array[6]);
			}
			vector = this.GetNullPos(effectEvangelion, false, 0);
			this.spos = vector;
		}
		switch (opt)
		{
		case BattleEffect.MoveEllipseOption.GIANTSWING:
			// The horizontal radius is the absolute x distance between target and attacker.
			this.giantCircleX = this.m_position[num2].x - this.m_position[num].x;
			this.giantCircleX = UnityEngine.Mathf.Abs(this.giantCircleX);
			this.mv_cnt = 0;
			this.m_cmds.Add("mvelcalcgia");
			this.m_cmds_arg.Add(arg);
			break;
		case BattleEffect.MoveEllipseOption.DEADLYSPIN:
			this.isNeedMoveCommandSort = true;
			// The step runs while mv_cnt ≤ frames+3, so starting at 3 gives exactly [1] orbit
			// calls.
			this.mv_cnt = 3;
			this.m_cmds.Add("mvelcalcdead");
			this.m_cmds_arg.Add(arg);
			break;
		default:
			// The step runs while mv_cnt ≤ frames-3, so starting at -3 also gives [1] calls; the
			// first angle falls slightly before zero.
			this.mv_cnt = -3;
			this.m_cmds.Add("mvelcalc");
			this.m_cmds_arg.Add(arg);
			break;
		}
		return true;
	}
	/// <summary>
	/// Moves the attacker's m_position around spos on an ellipse. [1] is the frame count, [2]/[3]
	/// an extra offset and [4]/[5] the radii; the options replace the radii with sizes taken from
	/// the characters. Returns false while orbiting and true after.
	/// </summary>
	private bool cmd_move_ellipse(string arg, BattleEffect.MoveEllipseOption opt = BattleEffect.MoveEllipseOption.NONE)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num2 = int.Parse(array[1]);
		float x = float.Parse(array[2]);
		float y = float.Parse(array[3]);
		float num3 = float.Parse(array[4]);
		float num4 = float.Parse(array[5]);
		UnityEngine.Vector2 a = EffectData.ZERO_VECTOR;
		this.mv_cnt++;
		switch (opt)
		{
		case BattleEffect.MoveEllipseOption.GIANTSWING:
			// The vertical radius is the target's half height in character units; the circle
			// itself comes from GetCircle.
			num4 = (float)this.GetSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE) / Character.SCALE_Y;
			if (this.mv_cnt <= num2)
			{
				a = this.GetCircle(this.mv_cnt, num2, -this.giantCircleX, num4);
				this.m_position[num] = this.spos + a;
				return false;
			}
			break;
		case BattleEffect.MoveEllipseOption.DEADLYSPIN:
			// Radii are negative: x from target width plus twice attacker width, y from target
			// half height.
			num3 = -((float)this.GetSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH, BattleEffect.SizeOption.NONE) + (float)this.GetSize(battleAction._me[0], BattleEffect.SizeSpecification.WIDTH, BattleEffect.SizeOption.NONE) * 2f) / Character.SCALE_X;
			num4 = -(float)this.GetSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE) / Character.SCALE_Y;
			if (this.mv_cnt <= num2 + 3)
			{
				// Frames listed in the up/down tables switch the attacker's draw priority between
				// 2660 and 2651, so it passes in front of and behind the target. It is left at
				// 2660 when the spin ends.
				if (this.mvelDeadlyPriorityUpFrame.Contains(this.mv_cnt))
				{
					this.SetPriority(num, 2660);
				}
				if (this.mvelDeadlyPriorityDownFrame.Contains(this.mv_cnt))
				{
					this.SetPriority(num, 2651);
				}
				// 21.99115 is 7π, so the angle sweeps three and a half turns over [1] frames. At
				// angle 0 the offset is (-rx, 0).
				a.x -= UnityEngine.Mathf.Cos(21.99115f / (float)num2 * (float)this.mv_cnt) * num3;
				a.y -= UnityEngine.Mathf.Sin(21.99115f / (float)num2 * (float)this.mv_cnt) * num4;
				this.m_position[num] = this.spos + a;
				this.m_position[num].x = this.m_position[num].x - 15f;
				if (10 <= battleAction._you[0])
				{
					int id = BattleWork.monster_list[battleAction._you[0] % 10]._id;
					UnityEngine.Vector2 vector = BattleWork.monsterSize[id];
					// Monster targets whose stored size exceeds 135×167 push the attacker a
					// further 10 left, on top of the fixed 15.
					if (vector.x > 135f && vector.y > 167f)
					{
						this.m_position[num].x = this.m_position[num].x - 10f;
					}
				}
				return false;
			}
			this.SetPriority(num, 2660);
			break;
		default:
			if (0 < battleAction._you.Count && 10 <= battleAction._you[0])
			{
				// Zero radii against a monster target are derived from its size: width capped
				// below at 120, and half height divided by 1.375.
				if (num3 == 0f && num4 == 0f)
				{
					num3 = UnityEngine.Mathf.Max((float)this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH) / Monster.SCALE_X, 120f);
					num4 = (float)this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT) / Monster.SCALE_Y / 1.375f;
				}
			}
			// Example: [1]=20 gives mv_cnt -2 to 17 as 20 moving calls; the 21st call returns
			// true.
			if (this.mv_cnt <= num2 - 3)
			{
				a.x -= UnityEngine.Mathf.Cos(21.99115f / (float)num2 * (float)this.mv_cnt) * num3;
				a.y -= UnityEngine.Mathf.Sin(21.99115f / (float)num2 * (float)this.mv_cnt) * num4;
				this.m_position[num] = new UnityEngine.Vector2(this.spos.x + a.x + x, this.spos.y + a.y + y);
				return false;
			}
			break;
		}
		return true;
	}
	private bool cmd_giant_swing_init(string arg)
	{
		// When the target id is reported by IsKoukanasi or the first hit missed, nothing is queued
		// and the command simply completes.
		if (!this.IsKoukanasi(this.m_cmd_task[this.m_act_cnt]._you[0]) && !this.m_cmd_task[this.m_act_cnt]._miss[0])
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			int num2 = battleAction._you[0];
			Monster monster = this.m_monsters[num2 % 10];
			monster.SetShadowAlpha(1f);
			this.bee[num] = new BattleEffect.BattleEffectEvangelion();
			this.bee[num].idx = num;
			this.bee[num].nullPosType = BattleEffect.NullPosType.B;
			this.bee[num2] = new BattleEffect.BattleEffectEvangelion();
			this.bee[num2].idx = num2;
			this.bee[num2].nullPosType = BattleEffect.NullPosType.B;
			this.tgt_spos[0] = this.m_position[num];
			// Signed attacker-to-target x distance. It is the swing's horizontal radius, so at
			// angle 0 the target sits back at its own x.
			this.giantOffsetX = this.m_position[num].x - this.m_position[num2].x;
			// Both counters start at -1 so the first step uses 0.
			this.mv_tgt_cnt = -1;
			this.giantFlipCounter = -1;
			this.m_cmds.Add("giantcalc");
			this.m_cmds_arg.Add(arg);
			return true;
		}
		return true;
	}
	/// <summary>
	/// Swings the target around the attacker through SetYouFixedPosition, 45° per call for [0]*4
	/// calls. Draw priority and flip switch every half turn. The [4] field is read but replaced by
	/// half the target's height.
	/// </summary>
	private bool cmd_giant_swing(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		int num2 = battleAction._you[0];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num3 = int.Parse(array[0]);
		float num4 = float.Parse(array[4]);
		UnityEngine.Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
		this.mv_tgt_cnt++;
		this.giantFlipCounter++;
		num4 = (float)this.GetSize(num2, BattleEffect.SizeSpecification.HEIGHT, BattleEffect.SizeOption.NONE) / Character.SCALE_Y;
		num4 *= 0.5f;
		if (this.mv_tgt_cnt <= num3 * 4 - 1)
		{
			// num3 cancels out, so each call advances π/4. Example: [0]=2 gives 8 calls and one
			// full turn.
			float num5 = UnityEngine.Mathf.Cos((float)num3 * 3.14159274f / (float)(num3 * 4) * (float)this.mv_tgt_cnt) * this.giantOffsetX;
			float num6 = UnityEngine.Mathf.Sin((float)num3 * 3.14159274f / (float)(num3 * 4) * (float)this.mv_tgt_cnt) * num4;
			if (10 <= battleAction._you[0])
			{
				int id = BattleWork.monster_list[battleAction._you[0] % 10]._id;
				UnityEngine.Vector2 vector = BattleWork.monsterSize[id];
				UnityEngine.Vector2 vector2 = BattleWork.monsterSize[141];
				UnityEngine.Vector2 vector3 = BattleWork.monsterSize[47];
				if (vector.x < vector2.x)
				{
					// Targets narrower than the entry-141 size widen their orbit by 10% per call,
					// up to 50% in x (reached at call 4) and 75% in y (reached at call 7).
					float num7 = 0.1f * (float)(this.mv_tgt_cnt + 1);
					float num8 = 0.1f * (float)(this.mv_tgt_cnt + 1);
					if (num7 > 0.5f)
					{
						num7 = 0.5f;
					}
					if (num8 > 0.75f)
					{
						num8 = 0.75f;
					}
					num5 *= 1f + num7;
					num6 *= 1f + num8;
					zero_VECTOR.x -= num5;
					zero_VECTOR.y += num6;
					// The half-width correction on the target is 0.25 for targets at least as wide
					// as the entry-47 size and 0.42 for narrower ones.
					if (vector.x >= vector3.x)
					{
						zero_VECTOR.x = this.m_position[num].x + zero_VECTOR.x + (float)this.GetSize(num, BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE) - (float)this.GetSize(num2, BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE) * 0.25f;
					}
					else
					{
						zero_VECTOR.x = this.m_position[num].x + zero_VECTOR.x + (float)this.GetSize(num, BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE) - (float)this.GetSize(num2, BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE) * 0.42f;
					}
					zero_VECTOR.y = this.m_position[num].y + zero_VECTOR.y - (float)(this.GetSize(num, BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE) / 2);
				}
				else
				{
					zero_VECTOR.x -= num5;
					zero_VECTOR.y += num6;
					zero_VECTOR.x = this.m_position[num].x + zero_VECTOR.x + (float)this.GetSize(num, BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE) * 0.8f;
					zero_VECTOR.y = this.m_position[num].y + zero_VECTOR.y - (float)this.GetSize(num, BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE);
				}
			}
			else
			{
				// Other targets are placed straight off the attacker's position with no size
				// correction.
				zero_VECTOR.x -= num5;
				zero_VECTOR.y += num6;
				zero_VECTOR.x = this.m_position[num].x + zero_VECTOR.x;
				zero_VECTOR.y = this.m_position[num].y + zero_VECTOR.y;
			}
			this.SetYouFixedPosition(zero_VECTOR, BattleEffect.NullPosType.B, 0);
			// The counter cycles 0–7. Calls 0–3 of each turn use priority 2661 with flip 1, and
			// calls 4–7 use 2659 with flip 0, so the target passes in front, then behind.
			if (this.giantFlipCounter % 8 == 0)
			{
				this.giantFlipCounter = 0;
			}
			if (1 <= this.giantFlipCounter / 4)
			{
				this.SetPriority(num2, 2659);
				this.SetFlip(num2, 0, true);
			}
			else
			{
				this.SetPriority(num2, 2661);
				this.SetFlip(num2, 1, true);
			}
			return false;
		}
		// After the last call the target is left at priority 2659 with flip 0.
		this.SetPriority(num2, 2659);
		this.SetFlip(num2, 0, false);
		return true;
	}
}
