/*
 * Runs frame-by-frame battle effect commands for weapon strikes, projectiles, damage hits and a
 * background mask. Each *_init method builds sprite objects in shared slots (multi_sso, or
 * EffectData.m_sso_eff for deflect), starts an animation picked from the current action
 * m_cmd_task[m_act_cnt], resets the counters its partner uses, and queues that partner's command
 * name with the same arg through m_cmds/m_cmds_arg. The partner method is then called repeatedly:
 * it advances its counter, repositions objects, and returns false until its animation or lifespan
 * is done, when it hides and terminates the objects and returns true. The ryuusin pair instead
 * drives the scene's ellipse mask size, and the bad-status pair caches palettes and positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BattleEffect
{
	/// <summary>
	/// arg is a slot index used both for _me (which actor swings) and for
	/// multi_sso/jackFrameCounter. Slot 2 uses a separate animation set and, for use_spell 19–21,
	/// starts at priority 2659 instead of 3000; every other slot uses the set 10–20. For example
	/// use_spell 3 plays animation 15 in slot 0 but 5 in slot 2. Unlisted spells fall back to the
	/// same choice as 5.
	/// </summary>
	private bool cmd_jackknife_init(string arg)
	{
		int num = int.Parse(arg);
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		int num2 = task._me[num];
		Vector2 effectPosition = this.GetEffectPosition(num2, BattleEffect.EffectType.SSO);
		List<int> useSpell = task._use_spell;
		this.multi_sso[num] = new BattleEffect.SSObject();
		this.multi_sso[num].Load("effect/wpn_008_jackknife.ssb", true);
		this.multi_sso[num].SetVisible(true);
		this.multi_sso[num].SetScale(2.25f, 2.25f);
		this.multi_sso[num].SetPriority(3000);
		this.multi_sso[num].SetPos(effectPosition.x + 5f, effectPosition.y - 22f);
		this.multi_sso[num].m_loop = false;
		if (num != 2)
		{
			switch (useSpell[num])
			{
			case 1:
			case 8:
				this.multi_sso[num].PlayBattleEff(19);
				this.SeSaveKen();
				break;
			case 2:
				this.multi_sso[num].PlayBattleEff(13);
				this.SeSaveKen();
				break;
			case 3:
			case 4:
				this.multi_sso[num].PlayBattleEff(15);
				this.SeSaveSyouken();
				break;
			case 5:
				this.multi_sso[num].PlayBattleEff(10);
				this.SeSaveOno();
				break;
			case 6:
			case 7:
				this.multi_sso[num].PlayBattleEff(11);
				this.SeSaveKonbou();
				break;
			case 16:
			case 18:
				this.multi_sso[num].PlayBattleEff(14);
				this.SeSaveDaiken();
				break;
			case 17:
				this.multi_sso[num].PlayBattleEff(12);
				this.SeSaveDaiken();
				break;
			case 19:
				this.multi_sso[num].PlayBattleEff(18);
				this.SeSaveYari();
				break;
			case 20:
				this.multi_sso[num].PlayBattleEff(16);
				this.SeSaveYari();
				break;
			case 21:
				this.multi_sso[num].PlayBattleEff(17);
				this.SeSaveYari();
				break;
			case 23:
				this.multi_sso[num].PlayBattleEff(20);
				this.SeSaveDaiken();
				break;
			default:
				this.multi_sso[num].PlayBattleEff(10);
				this.SeSaveOno();
				break;
			}
		}
		else
		{
			switch (useSpell[num])
			{
			case 1:
			case 8:
				this.multi_sso[num].PlayBattleEff(9);
				this.SeSaveKen();
				break;
			case 2:
				this.multi_sso[num].PlayBattleEff(3);
				this.SeSaveKen();
				break;
			case 3:
			case 4:
				this.multi_sso[num].PlayBattleEff(5);
				this.SeSaveSyouken();
				break;
			case 5:
				this.multi_sso[num].PlayBattleEff(0);
				this.SeSaveOno();
				break;
			case 6:
			case 7:
				this.multi_sso[num].PlayBattleEff(1);
				this.SeSaveKonbou();
				break;
			case 16:
			case 18:
				this.multi_sso[num].PlayBattleEff(4);
				this.SeSaveDaiken();
				break;
			case 17:
				this.multi_sso[num].PlayBattleEff(2);
				this.SeSaveDaiken();
				break;
			case 19:
				this.multi_sso[num].PlayBattleEff(8);
				this.multi_sso[num].SetPriority(2659);
				this.SeSaveYari();
				break;
			case 20:
				this.multi_sso[num].PlayBattleEff(6);
				this.multi_sso[num].SetPriority(2659);
				this.SeSaveYari();
				break;
			case 21:
				this.multi_sso[num].PlayBattleEff(7);
				this.multi_sso[num].SetPriority(2659);
				this.SeSaveYari();
				break;
			case 23:
				this.multi_sso[num].PlayBattleEff(21);
				this.SeSaveDaiken();
				break;
			default:
				this.multi_sso[num].PlayBattleEff(0);
				this.SeSaveOno();
				break;
			}
		}
		// Reset so the frame checks in cmd_jackknife count from this init; the queued "jackcalc"
		// gets the same arg so it works on the same slot.
		this.jackFrameCounter[num] = 0;
		this.m_cmds.Add("jackcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Called once per frame after cmd_jackknife_init; returns true once the slot's animation has
	/// ended and the object is terminated.
	/// </summary>
	private bool cmd_jackknife(string arg)
	{
		int num = int.Parse(arg);
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		int num2 = task._me[num];
		Vector2 effectPosition = this.GetEffectPosition(num2, BattleEffect.EffectType.SSO);
		int[] array = this.jackYariSubAnimIdx;
		// Frame count since init, used only to time the priority changes below.
		this.jackFrameCounter[num]++;
		int curAnimIdx = this.multi_sso[num].m_cur_anim_idx;
		if (num != 2)
		{
			// Slots other than 2 drop from 3000 to 2659 on the third frame when the playing
			// animation is in jackYariSubAnimIdx; slot 2 goes to 2661 on frame 1 and 2659 on frame
			// 2.
			if (array.Contains(curAnimIdx) && this.jackFrameCounter[num] == 3)
			{
				this.multi_sso[num].SetPriority(2659);
			}
		}
		else if (array.Contains(curAnimIdx))
		{
			if (this.jackFrameCounter[num] == 1)
			{
				this.multi_sso[num].SetPriority(2661);
			}
			if (this.jackFrameCounter[num] == 2)
			{
				this.multi_sso[num].SetPriority(2659);
			}
		}
		// Re-placed every frame from the actor's current effect position, with a 20 px lift where
		// init used 22.
		this.multi_sso[num].SetPos(effectPosition.x + 5f, effectPosition.y - 20f);
		if (this.multi_sso[num].IsEnd())
		{
			this.multi_sso[num].SetVisible(false);
			this.multi_sso[num].Term();
			return true;
		}
		return false;
	}

	/// <summary>
	/// One object per entry in _me, in slot i, with a path from the actor's position (lifted 22 px)
	/// to a point 500 px to the left. Only slot 0 starts visible and renki_count = 1 means
	/// cmd_katyou advances only that one at first; the rest are revealed later in a chain.
	/// Animation 0 is used for use_spell 17, otherwise 1.
	/// </summary>
	private bool cmd_katyou_init(string arg)
	{
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		List<int> me = task._me;
		List<int> useSpell = task._use_spell;
		int num = task._use_spell[0];
		List<int> use_spell = task._use_spell;
		for (int i = 0; i < me.Count; i++)
		{
			int num2 = me[i];
			Vector2 effectPosition = this.GetEffectPosition(num2, BattleEffect.EffectType.SSO);
			this.multi_sso[i] = new BattleEffect.SSObject();
			this.multi_sso[i].Load("effect/wpn_010_kachourangetu.ssb", true);
			this.multi_sso[i].SetScale(2.25f, 2.25f);
			this.multi_sso[i].SetPriority(3000);
			this.all_eff_s[i] = new Vector2(effectPosition.x, effectPosition.y - 22f);
			this.all_eff_e[i] = new Vector2(effectPosition.x - 500f, effectPosition.y - 22f);
			this.multi_sso[i].SetPos(this.all_eff_s[i].x, this.all_eff_s[i].y);
			this.multi_sso[i].SetVisible(false);
			this.multi_sso[i].m_loop = false;
			this.multi_sso[i].PlayBattleEff((use_spell[i] == 17) ? 0 : 1);
			// Per-slot frame counter read by cmd_katyou; zero means the slot has not moved yet.
			this.mul_eff_cnt[i] = 0;
		}
		this.multi_sso[0].SetVisible(true);
		this.renki_count = 1;
		this.m_cmds.Add("katyoucalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// arg is a path mode: 4 and 5 add a vertical sine arc, any other value moves in a straight
	/// line. Each active slot runs frames 1–5 in place, 6–21 outward to all_eff_e, and from 22
	/// onward back toward all_eff_s.
	/// </summary>
	private bool cmd_katyou(string arg)
	{
		int katyouj_mode = int.Parse(arg);
		List<int> use_spell = this.m_cmd_task[this.m_act_cnt]._use_spell;
		// renki_count is read on every iteration, so a slot revealed during this call is also
		// advanced in this same call.
		for (int k = 0; k < this.renki_count; k++)
		{
			Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
			this.mul_eff_cnt[k]++;
			if (this.mul_eff_cnt[k] <= 5)
			{
				int num = this.mul_eff_cnt[k];
				// Frame 1 sets the actor's shape to 23 and frame 3 to 25. Frame 3 also reveals the
				// next slot, so slots start two calls apart: with three actors, slot 1 starts on
				// call 3 and slot 2 on call 5.
				if (num != 1)
				{
					if (num == 3)
					{
						this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[k]] = 25;
						if (this.renki_count < this.m_cmd_task[this.m_act_cnt]._me.Count)
						{
							int num2 = (use_spell[this.renki_count] == 17) ? 0 : 1;
							this.multi_sso[this.renki_count].SetVisible(true);
							this.multi_sso[this.renki_count].PlayBattleEff(num2);
							this.renki_count++;
						}
					}
				}
				else
				{
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[k]] = 23;
				}
			}
			else if (this.mul_eff_cnt[k] <= 21)
			{
				// Outward leg splits the start-to-end vector into 16 steps, so the offset reaches
				// the full vector at frame 21. With the usual 500 px x distance each step is
				// -31.25 px.
				float num3 = (this.all_eff_e[k].x - this.all_eff_s[k].x) / 16f;
				float num4 = (this.all_eff_e[k].y - this.all_eff_s[k].y) / 16f;
				zero_VECTOR.x = num3 * (float)(this.mul_eff_cnt[k] - 5);
				zero_VECTOR.y = num4 * (float)(this.mul_eff_cnt[k] - 5);
				switch (katyouj_mode)
				{
				case 4:
					// Mode 4 arcs the first two slots upward (y reduced) and the rest downward,
					// with a peak of 200 px.
					if (k < 2)
					{
						zero_VECTOR.y -= Mathf.Sin(0.19634955f * (float)(this.mul_eff_cnt[k] - 5)) * 200f;
					}
					else
					{
						zero_VECTOR.y += Mathf.Sin(0.19634955f * (float)(this.mul_eff_cnt[k] - 5)) * 200f;
					}
					break;
				case 5:
				{
					int result;
					// Mode 5 picks the arc side by the actor id's parity: odd ids go up and even
					// ids go down on this leg.
					if (this.m_cmd_task[this.m_act_cnt]._me[k] % 2 == 0)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
					if (result == 0)
					{
						zero_VECTOR.y -= Mathf.Sin(0.19634955f * (float)(this.mul_eff_cnt[k] - 5)) * 200f;
					}
					else
					{
						zero_VECTOR.y += Mathf.Sin(0.19634955f * (float)(this.mul_eff_cnt[k] - 5)) * 200f;
					}
					break;
				}
				}
				this.multi_sso[k].SetPos(this.all_eff_s[k].x + zero_VECTOR.x, this.all_eff_s[k].y + zero_VECTOR.y);
			}
			else
			{
				// Return leg mirrors the outward one, measured from all_eff_e with frames counted
				// from 21, so frame 37 is back at the start. Mode 4 keeps the frame-5 phase here,
				// while mode 5 restarts the phase from 21 and flips the side.
				float num6 = (this.all_eff_s[k].x - this.all_eff_e[k].x) / 16f;
				float num7 = (this.all_eff_s[k].y - this.all_eff_e[k].y) / 16f;
				zero_VECTOR.x = num6 * (float)(this.mul_eff_cnt[k] - 21);
				zero_VECTOR.y = num7 * (float)(this.mul_eff_cnt[k] - 21);
				switch (katyouj_mode)
				{
				case 4:
					if (2 <= k)
					{
						zero_VECTOR.y += Mathf.Sin(0.19634955f * (float)(this.mul_eff_cnt[k] - 5)) * 200f;
					}
					else
					{
						zero_VECTOR.y -= Mathf.Sin(0.19634955f * (float)(this.mul_eff_cnt[k] - 5)) * 200f;
					}
					break;
				case 5:
				{
					int result2;
					if (this.m_cmd_task[this.m_act_cnt]._me[k] % 2 == 0)
					{
						result2 = 1;
					}
					else
					{
						result2 = 0;
					}
					if (result2 == 0)
					{
						zero_VECTOR.y += Mathf.Sin(0.19634955f * (float)(this.mul_eff_cnt[k] - 21)) * 200f;
					}
					else
					{
						zero_VECTOR.y -= Mathf.Sin(0.19634955f * (float)(this.mul_eff_cnt[k] - 21)) * 200f;
					}
					break;
				}
				}
				this.multi_sso[k].SetPos(this.all_eff_e[k].x + zero_VECTOR.x, this.all_eff_e[k].y + zero_VECTOR.y);
			}
		}
		// Completion is judged only by the last slot in _me, which is also the last to start. All
		// slots are then hidden and terminated together.
		if (this.multi_sso[this.m_cmd_task[this.m_act_cnt]._me.Count - 1].IsEnd())
		{
			for (int k = 0; k < this.m_cmd_task[this.m_act_cnt]._me.Count; k++)
			{
				this.multi_sso[k].SetVisible(false);
				this.multi_sso[k].Term();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Prepares one hit object per target in _you, in slots 10 onward so they do not overlap the
	/// katyou weapon slots. Each is placed at the target's null position (type B, offset 5, 50),
	/// hidden and paused on frame 0 until cmd_katyou_damage releases it. The second GetNullPos
	/// argument is true for target ids below 10.
	/// </summary>
	private bool cmd_katyou_damage_init(string arg)
	{
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		List<int> you = task._you;
		for (int i = 0; i < you.Count; i++)
		{
			int num = you[i];
			this.bee[i] = new BattleEffect.BattleEffectEvangelion();
			this.bee[i].idx = num;
			this.bee[i].offX = 5;
			this.bee[i].offY = 50;
			this.bee[i].nullPosType = BattleEffect.NullPosType.B;
			Vector2 nullPos = (num < 10) ? this.GetNullPos(this.bee[i], true, 0) : this.GetNullPos(this.bee[i], false, 0);
			this.multi_sso[i + 10] = new BattleEffect.SSObject();
			this.multi_sso[i + 10].Load("effect/dmg_062_sword.ssb", true);
			this.multi_sso[i + 10].SetScale(1f, 1f);
			this.multi_sso[i + 10].SetPriority(3000);
			this.multi_sso[i + 10].SetPos(nullPos.x, nullPos.y);
			this.multi_sso[i + 10].SetVisible(false);
			this.multi_sso[i + 10].m_loop = false;
			this.multi_sso[i + 10].SetCurFrame(0);
			this.multi_sso[i + 10].SetPause(true);
		}
		this.eff_mv_cnt = 0;
		this.dmg_cnt = 0;
		this.m_cmds.Add("katdmgcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Releases one hit every six calls (calls 1, 7, 13, …), so with three targets they start on
	/// calls 1, 7 and 13. Each release also queues two "panse" commands. It finishes when the last
	/// target's slot ends.
	/// </summary>
	private bool cmd_katyou_damage(string arg)
	{
		this.eff_mv_cnt++;
		if (this.eff_mv_cnt % 6 == 1 && this.dmg_cnt < this.m_cmd_task[this.m_act_cnt]._you.Count)
		{
			this.multi_sso[this.dmg_cnt + 10].SetVisible(true);
			this.multi_sso[this.dmg_cnt + 10].PlayBattleEff(0);
			this.multi_sso[this.dmg_cnt + 10].SetPause(false);
			this.AddCommand("panse", "66_you");
			this.AddCommand("panse", "63_you");
			this.dmg_cnt++;
		}
		if (this.multi_sso[10 + this.m_cmd_task[this.m_act_cnt]._you.Count - 1].IsEnd())
		{
			for (int i = 0; i < this.m_cmd_task[this.m_act_cnt]._you.Count; i++)
			{
				this.multi_sso[i + 10].SetVisible(false);
				this.multi_sso[i + 10].Term();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// arg has the form "dx_dy_n". The effect is drawn at the first target's null position shifted
	/// by (dx, dy), using slot n+3 in both bee and multi_sso. For example "10_-5_1" uses slot 4 at
	/// that position plus (10, -5).
	/// </summary>
	private bool cmd_triplet_init(string arg)
	{
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		int num = task._you[0];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		float num2 = float.Parse(array[0]);
		float num3 = float.Parse(array[1]);
		int num4 = int.Parse(array[2]);
		this.bee[num4 + 3] = new BattleEffect.BattleEffectEvangelion();
		this.bee[num4 + 3].idx = num;
		this.bee[num4 + 3].nullPosType = BattleEffect.NullPosType.B;
		Vector2 nullPos = this.GetNullPos(this.bee[num4 + 3], false, 0);
		this.multi_sso[num4 + 3] = new BattleEffect.SSObject();
		this.multi_sso[num4 + 3].Load("effect/dmg_066_rapier.ssb", true);
		this.multi_sso[num4 + 3].SetVisible(true);
		this.multi_sso[num4 + 3].SetScale(1f, 1f);
		this.multi_sso[num4 + 3].SetPriority(3000);
		this.multi_sso[num4 + 3].SetPos(nullPos.x + num2, nullPos.y + num3);
		this.multi_sso[num4 + 3].m_loop = false;
		this.multi_sso[num4 + 3].PlayBattleEff(0);
		this.m_cmds.Add("tricalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Parses the same arg again only to find slot n+3, then waits for its animation to end.
	/// </summary>
	private bool cmd_triplet(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[2]);
		if (this.multi_sso[num + 3].IsEnd())
		{
			this.multi_sso[num + 3].SetVisible(false);
			this.multi_sso[num + 3].Term();
			return true;
		}
		return false;
	}

	/// <summary>
	/// One weapon object per entry in _me, in slot i. use_spell chooses both the file and the
	/// animation, with unlisted values treated like 1. Objects start at the actor's position lifted
	/// 22 px. eff_mv_cnt is reset because cmd_marvelous ends objects by lifespan rather than by
	/// animation end.
	/// </summary>
	private bool cmd_marvelous_init(string arg)
	{
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		List<int> me = task._me;
		List<int> useSpell = task._use_spell;
		this.eff_mv_cnt = 0;
		for (int i = 0; i < me.Count; i++)
		{
			int num = 0;
			int num2 = me[i];
			Vector2 vector = this.m_position[num2];
			this.multi_sso[i] = new BattleEffect.SSObject();
			switch (useSpell[i])
			{
			case 1:
			case 8:
				this.multi_sso[i].Load("effect/wpn_062_sword.ssb", true);
				this.multi_sso[i].PlayBattleEff(0);
				this.SeSaveKen();
				break;
			case 2:
				this.multi_sso[i].Load("effect/wpn_062_sword.ssb", true);
				this.multi_sso[i].PlayBattleEff(1);
				this.SeSaveKen();
				break;
			case 3:
			case 4:
				this.multi_sso[i].Load("effect/wpn_008_jackknife.ssb", true);
				this.multi_sso[i].PlayBattleEff(5);
				this.SeSaveSyouken();
				break;
			case 5:
				this.multi_sso[i].Load("effect/wpn_064_axe.ssb", true);
				this.multi_sso[i].PlayBattleEff(0);
				this.SeSaveOno();
				break;
			case 6:
			case 7:
				this.multi_sso[i].Load("effect/wpn_065_club.ssb", true);
				this.multi_sso[i].PlayBattleEff(0);
				this.SeSaveKonbou();
				break;
			case 16:
			case 18:
				this.multi_sso[i].Load("effect/wpn_063_lsword.ssb", true);
				this.multi_sso[i].PlayBattleEff(0);
				this.SeSaveDaiken();
				break;
			case 17:
				this.multi_sso[i].Load("effect/wpn_063_lsword.ssb", true);
				this.multi_sso[i].PlayBattleEff(1);
				this.SeSaveDaiken();
				break;
			case 19:
				this.multi_sso[i].Load("effect/wpn_067_spear.ssb", true);
				this.multi_sso[i].PlayBattleEff(2);
				this.SeSaveYari();
				break;
			case 20:
				this.multi_sso[i].Load("effect/wpn_067_spear.ssb", true);
				this.multi_sso[i].PlayBattleEff(0);
				this.SeSaveYari();
				break;
			case 21:
				this.multi_sso[i].Load("effect/wpn_067_spear.ssb", true);
				this.multi_sso[i].PlayBattleEff(1);
				this.SeSaveYari();
				break;
			case 23:
				this.multi_sso[i].Load("effect/wpn_063_lsword.ssb", true);
				this.multi_sso[i].PlayBattleEff(2);
				this.SeSaveDaiken();
				break;
			default:
				this.multi_sso[i].Load("effect/wpn_062_sword.ssb", true);
				this.multi_sso[i].PlayBattleEff(0);
				this.SeSaveKen();
				break;
			}
			this.multi_sso[i].SetVisible(true);
			this.multi_sso[i].SetScale(2.25f, 2.25f);
			// Priority is 2659 plus a per-actor offset: actor 0 → 2661, actor 4 → 2663, and every
			// other actor, 3 included, → 2659.
			switch (num2)
			{
			case 0:
				num = 2;
				break;
			case 3:
				num = 0;
				break;
			case 4:
				num = 4;
				break;
			}
			this.multi_sso[i].SetPriority(2659 + num);
			this.multi_sso[i].SetPos(vector.x, vector.y - 22f);
			this.multi_sso[i].SetLoop(false);
		}
		this.m_cmds.Add("marvcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Each call advances the shared eff_mv_cnt, keeps live objects on their actor, and terminates
	/// each object once the count passes its lifespan. A lifespan of 5 ends the object on call 6, a
	/// lifespan of 7 on call 8. Slots are set to null after termination, so finished ones are
	/// skipped. The method returns true only on a call in which no object stayed alive.
	/// </summary>
	private bool cmd_marvelous(string arg)
	{
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		List<int> me = task._me;
		this.eff_mv_cnt++;
		for (int i = 0; i < me.Count; i++)
		{
			int num = me[i];
			Vector2 vector = this.m_position[num];
			if (this.multi_sso[i] != null && this.multi_sso[i].IsAlive())
			{
				this.multi_sso[i].SetPos(vector.x, vector.y - 22f);
			}
		}
		bool result = true;
		for (int j = 0; j < me.Count; j++)
		{
			if (this.multi_sso[j] != null && this.multi_sso[j].IsAlive())
			{
				int marverousCanonWeaponLifeSpan = this.GetMarverousCanonWeaponLifeSpan(j);
				if (marverousCanonWeaponLifeSpan < this.eff_mv_cnt)
				{
					this.multi_sso[j].SetVisible(false);
					this.multi_sso[j].Term();
					this.multi_sso[j] = null;
				}
				else
				{
					result = false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Frames a weapon object in slot _index may live. use_spell 3 or 4 gives 7, any other value
	/// gives 5, and 5 is also the answer when there is no current action, no spell list, or the
	/// index is out of range.
	/// </summary>
	private int GetMarverousCanonWeaponLifeSpan(int _index)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction == null)
		{
			return 5;
		}
		List<int> use_spell = battleAction._use_spell;
		if (use_spell == null)
		{
			return 5;
		}
		if (_index < 0 || use_spell.Count <= _index)
		{
			return 5;
		}
		switch (use_spell[_index])
		{
		case 3:
		case 4:
			return 7;
		}
		return 5;
	}

	/// <summary>
	/// arg is '_'-separated with at least seven fields: [0] first moving frame and [1] last moving
	/// frame (read by cmd_crossbow), [2]/[3] target offset, [4] arc height (read by cmd_crossbow),
	/// [5] index into EffectData.sso_tbl for the file, [6] slot index. Field [6] also selects the
	/// start position from m_position.
	/// </summary>
	private bool cmd_crossbow_init(string arg)
	{
		BattleAction task = this.GetTask();
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		float num = float.Parse(array[2]);
		float num2 = float.Parse(array[3]);
		int num3 = int.Parse(array[5]);
		int num4 = int.Parse(array[6]);
		int num5 = 2661;
		int num6 = task._me[0];
		int num7 = task._you[0];
		Vector2 vector = this.m_position[num4];
		Vector2 effectPosition = this.GetEffectPosition(num7, BattleEffect.EffectType.SSO);
		this.multi_sso[num4] = new BattleEffect.SSObject();
		this.multi_sso[num4].Load("effect/" + EffectData.sso_tbl[num3] + ".ssb", true);
		this.multi_sso[num4].SetPriority(num5);
		this.multi_sso[num4].SetScale(2.25f, 2.25f);
		int num8 = 0;
		int num9 = 0;
		// Actor ids 10 and up get a larger offset and a mirrored x scale. The same id test sets
		// the target-side offset below.
		if (num6 < 10)
		{
			num8 = 0;
			num9 = 22;
		}
		else
		{
			num8 = 5;
			num9 = 50;
			this.multi_sso[num4].SetScale(-2.25f, 2.25f);
		}
		int num10 = 0;
		int num11 = 0;
		if (this.m_cmd_task[this.m_act_cnt]._you.Count > 0)
		{
			if (this.m_cmd_task[this.m_act_cnt]._you[0] < 10)
			{
				num10 = 0;
				num11 = 22;
			}
			else
			{
				num10 = 5;
				num11 = 50;
			}
		}
		this.all_eff_s[num4] = new Vector2(vector.x + (float)num8, vector.y - (float)num9);
		// eff_e is a single field shared by every crossbow slot, so each cmd_crossbow reads the
		// end point written by the latest cmd_crossbow_init.
		this.eff_e = new Vector2(effectPosition.x + (float)num10 + num, effectPosition.y - (float)num11 + num2);
		// For formation skills with ids 21, 22, 35, 36 or 41, the end point becomes the target's
		// type-B null position, which drops the arg offsets. SEPARATED_SUPPORT_ARROW_OFS is added
		// in every case.
		if (this.IsFormationSkill(task._animationType))
		{
			int skill_id = task._skill_id;
			switch (skill_id)
			{
			case 21:
			case 22:
			case 35:
			case 36:
			case 41:
			{
				BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
				battleEffectEvangelion.idx = num7;
				battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
				this.eff_e = this.GetNullPos(battleEffectEvangelion, false, 0);
				break;
			}
			}
		}
		this.eff_e += this.SEPARATED_SUPPORT_ARROW_OFS;
		this.multi_sso[num4].SetPos(this.all_eff_s[num4].x, this.all_eff_s[num4].y);
		this.multi_sso[num4].SetVisible(true);
		this.multi_sso[num4].SetLoop(false);
		// sso_tbl entries 8 and 120 play animation 1; all others play 0.
		if (num3 == 8 || num3 == 120)
		{
			this.multi_sso[num4].PlayBattleEff(1);
		}
		else
		{
			this.multi_sso[num4].PlayBattleEff(0);
		}
		// Zeroed so cmd_crossbow's wait before the flight counts from this init.
		this.mul_eff_cnt[num4] = 0;
		this.m_cmds.Add("crossbowcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Waits until the slot's counter passes start, flies from all_eff_s to eff_e over end−start
	/// frames, then holds at eff_e until the animation ends.
	/// </summary>
	private bool cmd_crossbow(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		int num3 = num2 - num;
		float num4 = float.Parse(array[4]);
		int num5 = int.Parse(array[6]);
		float num6 = (this.eff_e.x - this.all_eff_s[num5].x) / (float)num3;
		float num7 = (this.eff_e.y - this.all_eff_s[num5].y) / (float)num3;
		Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
		this.mul_eff_cnt[num5]++;
		if (this.mul_eff_cnt[num5] <= num)
		{
			return false;
		}
		if (this.mul_eff_cnt[num5] <= num2)
		{
			zero_VECTOR.x = num6 * (float)(this.mul_eff_cnt[num5] - num);
			zero_VECTOR.y = num7 * (float)(this.mul_eff_cnt[num5] - num);
			// The arc is sin(π·t/n)·height subtracted from y. It is zero at both ends and peaks
			// mid-flight. For example, start 10, end 30, height 100: at count 20, t = 10 of 20, so
			// the object sits 100 px above the straight line.
			zero_VECTOR.y -= Mathf.Sin(3.1415927f / (float)num3 * (float)(this.mul_eff_cnt[num5] - num)) * num4;
			this.multi_sso[num5].SetPos(this.all_eff_s[num5].x + zero_VECTOR.x, this.all_eff_s[num5].y + zero_VECTOR.y);
		}
		else
		{
			this.multi_sso[num5].SetPos(this.eff_e.x, this.eff_e.y);
			if (this.multi_sso[num5].IsEnd())
			{
				this.multi_sso[num5].SetVisible(false);
				this.multi_sso[num5].Term();
				this.multi_sso[num5] = null;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// arg is an index into EffectData.m_sso_eff, where CreateEffect builds the object. It follows
	/// the first actor, lifted 22 px. Animation 0 is played first and then replaced by the spell's
	/// animation. A spell missing from the switch keeps animation 0 and plays no sound.
	/// </summary>
	private bool cmd_deflect_init(string arg)
	{
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		int num = task._use_spell[0];
		int num2 = int.Parse(arg);
		this.CreateEffect(BattleEffect.EffectType.SSO, num2);
		EffectData.m_sso_eff[num2].SetVisible(true);
		EffectData.m_sso_eff[num2].SetPos(this.m_position[task._me[0]].x, this.m_position[task._me[0]].y - 22f);
		EffectData.m_sso_eff[num2].m_loop = false;
		EffectData.m_sso_eff[num2].PlayBattleEff(0);
		switch (num)
		{
		case 1:
		case 8:
			EffectData.m_sso_eff[num2].PlayBattleEff(9);
			this.SeSaveKen();
			break;
		case 2:
			EffectData.m_sso_eff[num2].PlayBattleEff(3);
			this.SeSaveKen();
			break;
		case 3:
		case 4:
			EffectData.m_sso_eff[num2].PlayBattleEff(5);
			this.SeSaveSyouken();
			break;
		case 5:
			EffectData.m_sso_eff[num2].PlayBattleEff(0);
			this.SeSaveOno();
			break;
		case 6:
		case 7:
			EffectData.m_sso_eff[num2].PlayBattleEff(1);
			this.SeSaveKonbou();
			break;
		case 16:
		case 18:
			EffectData.m_sso_eff[num2].PlayBattleEff(4);
			this.SeSaveDaiken();
			break;
		case 17:
			EffectData.m_sso_eff[num2].PlayBattleEff(2);
			this.SeSaveDaiken();
			break;
		case 19:
			EffectData.m_sso_eff[num2].PlayBattleEff(8);
			this.SeSaveYari();
			break;
		case 20:
			EffectData.m_sso_eff[num2].PlayBattleEff(6);
			this.SeSaveYari();
			break;
		case 21:
			EffectData.m_sso_eff[num2].PlayBattleEff(7);
			this.SeSaveYari();
			break;
		case 23:
			EffectData.m_sso_eff[num2].PlayBattleEff(10);
			this.SeSaveKen();
			break;
		}
		// Frame count checked by cmd_deflect; the third call is when the spear-type priority
		// change happens.
		this.deflectFrameCounter = 0;
		this.m_cmds.Add("deflectcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	private bool cmd_deflect(string arg)
	{
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		int num = int.Parse(arg);
		this.deflectFrameCounter++;
		int curAnimIdx = EffectData.m_sso_eff[num].m_cur_anim_idx;
		// Only animations listed in formskillYariAnimIdx drop to priority 2659, and only on the
		// third frame.
		if (this.formskillYariAnimIdx.Contains(curAnimIdx) && this.deflectFrameCounter == 3)
		{
			EffectData.m_sso_eff[num].SetPriority(2659);
		}
		EffectData.m_sso_eff[num].SetPos(this.m_position[task._me[0]].x, this.m_position[task._me[0]].y - 22f);
		if (EffectData.m_sso_eff[num].IsEnd())
		{
			EffectData.m_sso_eff[num].SetVisible(false);
			EffectData.m_sso_eff[num].Term();
			// The shared EffectData slot is set to null after termination.
			EffectData.m_sso_eff[num] = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Turns on the scene's background ellipse mask at zero size and starts the EXTEND phase.
	/// cmd_ryuusin_calc runs the rest.
	/// </summary>
	private bool cmd_ryuusin_init()
	{
		this.ryuusinCounter = 0;
		BattleLogic.BattleScene._is_bg_elipse_mask = true;
		BattleLogic.BattleScene._bg_elipse_mask_width = 0f;
		BattleLogic.BattleScene._bg_elipse_mask_height = 0f;
		this.ryuusinMode = BattleEffect.RyuusinMode.EXTEND;
		this.AddCommand("ryuusincalc", string.Empty);
		return true;
	}

	/// <summary>
	/// Runs three phases, each with ryuusinCounter reset to 0 on entry. EXTEND grows the mask from
	/// 0×0 to 250×150 over 30 calls; at counter 15, t = 0.5 gives 125×75. WAIT holds full size
	/// until the counter exceeds 25. SHRINK reverses EXTEND over 30 calls, then turns the mask off
	/// and returns true. The whole effect takes about 86 calls.
	/// </summary>
	private bool cmd_ryuusin_calc()
	{
		float num = 0f;
		float num2 = 0f;
		this.ryuusinCounter++;
		switch (this.ryuusinMode)
		{
		case BattleEffect.RyuusinMode.EXTEND:
			if (this.ryuusinCounter < 30)
			{
				float t = (float)this.ryuusinCounter / 30f;
				num = Mathf.Lerp(0f, 250f, t);
				num2 = Mathf.Lerp(0f, 150f, t);
			}
			else
			{
				num = 250f;
				num2 = 150f;
				this.ryuusinCounter = 0;
				this.ryuusinMode = BattleEffect.RyuusinMode.WAIT;
			}
			break;
		case BattleEffect.RyuusinMode.SHRINK:
			if (this.ryuusinCounter < 30)
			{
				float t2 = (float)this.ryuusinCounter / 30f;
				num = Mathf.Lerp(250f, 0f, t2);
				num2 = Mathf.Lerp(150f, 0f, t2);
			}
			else
			{
				this.ryuusinMode = BattleEffect.RyuusinMode.NONE;
				BattleLogic.BattleScene._is_bg_elipse_mask = false;
				BattleLogic.BattleScene._bg_elipse_mask_width = 0f;
				BattleLogic.BattleScene._bg_elipse_mask_height = 0f;
				return true;
			}
			break;
		case BattleEffect.RyuusinMode.WAIT:
		{
			num = 250f;
			num2 = 150f;
			int num3 = 25;
			if (num3 < this.ryuusinCounter)
			{
				this.ryuusinCounter = 0;
				this.ryuusinMode = BattleEffect.RyuusinMode.SHRINK;
			}
			break;
		}
		}
		// The sizes chosen above are written on every call that does not finish.
		BattleLogic.BattleScene._bg_elipse_mask_width = num;
		BattleLogic.BattleScene._bg_elipse_mask_height = num2;
		return false;
	}

	/// <summary>
	/// arg field [0] is both the slot and the animation number. Slot 1 sits on the first target's
	/// null position at priority 5000. Any other slot stays at the fixed point (480, 270) at
	/// priority 4990.
	/// </summary>
	private bool cmd_crimson_init(string arg)
	{
		BattleAction task = this.m_cmd_task[this.m_act_cnt];
		int num = task._you[0];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num2 = int.Parse(array[0]);
		this.multi_sso[num2] = new BattleEffect.SSObject();
		this.multi_sso[num2].Load("effect/dmg_004_crimsonflare.ssb", true);
		this.multi_sso[num2].SetVisible(true);
		this.multi_sso[num2].SetScale(1f, 1f);
		int priority = (num2 == 1) ? 5000 : 4990;
		this.multi_sso[num2].SetPriority(priority);
		this.multi_sso[num2].SetPos(480f, 270f);
		if (num2 == 1)
		{
			BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
			battleEffectEvangelion.idx = num;
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			Vector2 nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
			this.multi_sso[num2].SetPos(nullPos.x, nullPos.y);
		}
		this.multi_sso[num2].SetLoop(false);
		this.multi_sso[num2].PlayBattleEff(num2);
		this.m_cmds.Add("crimsoncalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	private bool cmd_crimson(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		if (this.multi_sso[num].IsEnd())
		{
			this.multi_sso[num].SetVisible(false);
			this.multi_sso[num].Term();
			this.multi_sso[num] = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Allocates per-unit tables sized for 20 units: 8 status sprite objects each, matching draw
	/// flags, and a saved palette per unit. It assumes m_party_ch and _unit_players share the same
	/// index order. Units whose id is 258 or 282 keep a null palette entry.
	/// </summary>
	private void InitBadStatus()
	{
		this.ssObjs = new BattleEffect.SSObject[20, 8];
		this.isBadEffectDraw = new bool[20, 8];
		this.originalPalette = new Color32[20][];
		for (int i = 0; i < BattleEffect.m_party_ch.Count; i++)
		{
			if (GameCore.m_battle._unit_players[i]._player_or_enemy_id != 258)
			{
				if (GameCore.m_battle._unit_players[i]._player_or_enemy_id != 282)
				{
					int obj_no = BattleEffect.m_party_ch[i].m_obj_no;
					Color32[] objPalette = Data.GetObjPalette(obj_no);
					this.originalPalette[i] = objPalette;
				}
			}
		}
	}

	/// <summary>
	/// Takes the position table from the battle's current effect object, GameCore.m_battle._effect,
	/// for later status drawing.
	/// </summary>
	private void UpdateBadStatus()
	{
		this.effectDrawPosition = GameCore.m_battle._effect.m_position;
	}
}
