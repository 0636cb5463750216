/*
 * Runs battle effect commands that advance one step per call: elliptical orbits for the acting
 * character and for avatar copies, a punch, a combined hit or knock-back sequence, shield and
 * after-image displays, a target shake, a wind dart flight and a two-part ryujin effect. Each init
 * method reads the current BattleAction at m_cmd_task[m_act_cnt] and parses an
 * underscore-separated arg. It then sets up palettes, sprites, SSO slots and counters, and queues
 * a calc command with its argument, usually by adding to m_cmds and m_cmds_arg so the two lists
 * stay index-aligned. Each calc call advances that counter and returns false while the effect runs
 * and true once it is done; some calc steps queue further commands the same way. Init must come
 * first, because the calc depends on the counters, centers and effect slots it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BattleEffect
{
	/// <summary>
	/// Arg fields: [0] is me or you and picks whose null position becomes the ellipse center, [6]
	/// is an optional null-position type and [7] an optional obit or round mode; [1] to [5] are
	/// read only by the calc. The palette is saved in keepMvelBunOriginalPalette before the alpha
	/// change, so cmd_move_ellipse_bunshin can restore it when the orbit ends.
	/// </summary>
	private bool cmd_move_ellipse_bunshin_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		int num2 = battleAction._you[0];
		Vector2 zero = EffectData.ZERO_VECTOR;
		this.keepMvelBunOriginalPalette = this.GetCopyPalette(battleAction._me[0]);
		// Default center is the party slot position when the actor targets itself and the current
		// position otherwise; a me or you in arg[0] replaces it with the null position computed
		// below.
		if (num == num2)
		{
			this.spos = new Vector2((float)this.partypos[num].x, (float)this.partypos[num].y);
		}
		else
		{
			this.spos = this.m_position[num];
		}
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.isReturnOriginalPos = true;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.C;
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		bool flag = false;
		bool flag2 = false;
		// Only the length guards field 7, so an arg with seven or fewer fields runs the plain
		// mode.
		if (7 < array.Length)
		{
			if (array[7] == "obit")
			{
				flag = true;
			}
			if (array[7] == "round")
			{
				flag2 = true;
			}
		}
		if (array[0] == "me")
		{
			battleEffectEvangelion.idx = num;
			if (6 < array.Length)
			{
				battleEffectEvangelion.nullPosType = this.GetNullPosType(array[6]);
			}
			this.spos = this.GetNullPos(battleEffectEvangelion, false, 0);
		}
		else if (array[0] == "you")
		{
			battleEffectEvangelion.idx = num2;
			if (6 < array.Length)
			{
				battleEffectEvangelion.nullPosType = this.GetNullPosType(array[6]);
			}
			this.spos = this.GetNullPos(battleEffectEvangelion, false, 0);
		}
		Color32[] array2 = this.GetCopyPalette(battleAction._me[0]);
		// The counter starts negative: -5 for obit and -3 otherwise, matching end steps of num - 5
		// and num - 3 in the calc, so every mode moves for exactly arg[1] steps.
		if (flag)
		{
			array2 = this.GetAlphaChangePalette(array2, BattleEffect.ShadowCloningType.OwnMovement);
			this.mv_cnt = -5;
		}
		else if (flag2)
		{
			array2 = this.GetAlphaChangePalette(array2, BattleEffect.ShadowCloningType.OwnMovement);
			this.mv_cnt = -3;
		}
		else
		{
			array2 = this.GetAlphaChangePalette(array2, BattleEffect.ShadowCloningType.OwnFollow);
			this.mv_cnt = -3;
		}
		BattleEffect.m_party_ch[battleAction._me[0]].m_img.SetPalette(array2);
		// The calc receives the unchanged arg, so both methods read the same field positions.
		this.m_cmds.Add("mvelbuncalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Each call raises mv_cnt by one and places the actor on an ellipse around spos, returning
	/// false while it moves and true after the last step.
	/// </summary>
	private bool cmd_move_ellipse_bunshin(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		// Field 1 is the step count, 2 and 3 the x and y offsets of the center, 4 and 5 the x and
		// y radii.
		int num = int.Parse(array[1]);
		float num2 = float.Parse(array[2]);
		float num3 = float.Parse(array[3]);
		float num4 = float.Parse(array[4]);
		float num5 = float.Parse(array[5]);
		Vector2 zero = EffectData.ZERO_VECTOR;
		bool flag = false;
		bool flag2 = false;
		// Last moving step. Example with arg[1] = 20 in plain mode: mv_cnt runs -2, -1, ..., 17
		// over 20 moving calls, and the 21st call, at 18, ends the motion.
		int num6 = num - 3;
		if (7 < array.Length)
		{
			if (array[7] == "obit")
			{
				flag = true;
				num6 = num - 5;
			}
			if (array[7] == "round")
			{
				flag2 = true;
				num6 = num - 3;
			}
		}
		// When there is a target, its size replaces the radii from arg. The x radius is width *
		// 1.3 / SCALE_X but at least 120; the y radius is half height / SCALE_Y / 1.375. Indices
		// 10 and above are sized as monsters, lower ones as party members.
		if (0 < battleAction._you.Count && 10 <= battleAction._you[0])
		{
			num4 = Mathf.Max(this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH) * 1.3f / Monster.SCALE_X, 120f);
			num5 = this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT) / Monster.SCALE_Y / 1.375f;
		}
		else if (0 < battleAction._you.Count && battleAction._you[0] < 10)
		{
			num4 = Mathf.Max(this.GetSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH, BattleEffect.SizeOption.NONE) * 1.3f / Monster.SCALE_X, 120f);
			num5 = this.GetSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE) / Monster.SCALE_Y / 1.375f;
		}
		// Obit and round keep the y radius between mvelavaelObitHeightMin and mvelavaelObitHeight;
		// the plain mode applies only the lower bound.
		if (flag || flag2)
		{
			if (num5 > this.mvelavaelObitHeight)
			{
				num5 = this.mvelavaelObitHeight;
			}
			if (num5 < this.mvelavaelObitHeightMin)
			{
				num5 = this.mvelavaelObitHeightMin;
			}
		}
		else if (num5 < this.mvelavaelBunshinkenHeightMin)
		{
			num5 = this.mvelavaelBunshinkenHeightMin;
		}
		this.mv_cnt++;
		if (this.mv_cnt <= num6)
		{
			// The angle per step is the mode constant divided by the step count, for example
			// 21.99115 / 20 ≈ 1.0996 radians in plain mode; the subtraction puts angle 0 at the
			// center minus the x radius.
			if (flag)
			{
				zero.x -= Mathf.Cos(25.65634f / num * (float)this.mv_cnt) * num4;
				zero.y -= Mathf.Sin(25.65634f / num * (float)this.mv_cnt) * num5;
			}
			else if (flag2)
			{
				zero.x -= Mathf.Cos(32.11406f / num * (float)this.mv_cnt) * num4;
				zero.y -= Mathf.Sin(32.11406f / num * (float)this.mv_cnt) * num5;
			}
			else
			{
				zero.x -= Mathf.Cos(21.99115f / num * (float)this.mv_cnt) * num4;
				zero.y -= Mathf.Sin(21.99115f / num * (float)this.mv_cnt) * num5;
			}
			// The -10 x shift stays only for a target that is not a party member; the next
			// statement adds the 10 back for party members.
			this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]] = new Vector2(this.spos.x + zero.x + num2 - 10f, this.spos.y + zero.y + num3);
			if (0 < battleAction._you.Count && battleAction._you[0] < 10)
			{
				this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x = this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x + 10f;
			}
			// Obit changes shape only at fixed counts: mv_cnt + 5 of 2, 17, 33 or 48 gives 15, and
			// 10, 25, 41 or 56 gives 12. The shape is kept between those counts, and priority
			// follows the y side alone.
			if (flag)
			{
				int num7 = this.mv_cnt + 5;
				switch (num7)
				{
				case 2:
				case 17:
				case 33:
				case 48:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 15;
					break;
				case 10:
				case 25:
				case 41:
				case 56:
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 12;
					break;
				}
				// The center y is spos.y plus the y offset, so this tests which half of the
				// ellipse the actor is in: at or past it gets 2660, the other half 2651.
				if (this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y >= this.spos.y + num3)
				{
					BattleEffect.m_party_ch[this.m_cmd_task[this.m_act_cnt]._me[0]].SetPriority(2660);
				}
				else
				{
					BattleEffect.m_party_ch[this.m_cmd_task[this.m_act_cnt]._me[0]].SetPriority(2651);
				}
			}
			else if (this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y >= this.spos.y + num3)
			{
				BattleEffect.m_party_ch[this.m_cmd_task[this.m_act_cnt]._me[0]].SetPriority(2660);
				this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 12;
			}
			else
			{
				BattleEffect.m_party_ch[this.m_cmd_task[this.m_act_cnt]._me[0]].SetPriority(2651);
				this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 15;
			}
			return false;
		}
		// Finishing sets priority 2660 and restores the palette saved by the init, undoing its
		// alpha change.
		BattleEffect.m_party_ch[this.m_cmd_task[this.m_act_cnt]._me[0]].SetPriority(2660);
		BattleEffect.m_party_ch[battleAction._me[0]].m_img.SetPalette(this.keepMvelBunOriginalPalette);
		return true;
	}

	/// <summary>
	/// Sets up avatar slot arg[0] as a copy of the actor's object with an alpha-changed palette and
	/// centers it on the target's type-B null position, returning to the original position when the
	/// actor targets itself. Obit uses the ObitBola alpha type here, while the actor version uses
	/// OwnMovement. mul_mv_cnt for the slot starts at -5 or -3, as in
	/// cmd_move_ellipse_bunshin_init.
	/// </summary>
	private bool cmd_avatar_ellipse_bunshin_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._me[0];
		int num2 = battleAction._you[0];
		Vector2 vector = Vector2.zero;
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = num2;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		if (num == num2)
		{
			battleEffectEvangelion.isReturnOriginalPos = true;
		}
		vector = this.GetNullPos(battleEffectEvangelion, false, 0);
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num3 = int.Parse(array[0]);
		bool flag = false;
		bool flag2 = false;
		if (7 < array.Length)
		{
			if (array[7] == "obit")
			{
				flag = true;
			}
			if (array[7] == "round")
			{
				flag2 = true;
			}
		}
		Color32[] array2 = this.GetCopyPalette(num);
		float num4 = float.Parse(array[2]);
		float num5 = float.Parse(array[3]);
		if (flag)
		{
			array2 = this.GetAlphaChangePalette(array2, BattleEffect.ShadowCloningType.ObitBola);
			this.mul_mv_cnt[num3] = -5;
		}
		else if (flag2)
		{
			array2 = this.GetAlphaChangePalette(array2, BattleEffect.ShadowCloningType.OwnMovement);
			this.mul_mv_cnt[num3] = -3;
		}
		else
		{
			array2 = this.GetAlphaChangePalette(array2, BattleEffect.ShadowCloningType.OwnFollow);
			this.mul_mv_cnt[num3] = -3;
		}
		BattleEffect.m_ava[num3].avatar.Init(BattleEffect.m_party_ch[this.m_cmd_task[this.m_act_cnt]._me[0]].m_obj_no);
		BattleEffect.m_ava[num3].now_pos = new Vector2(1500f, 0f);
		BattleEffect.m_ava[num3].avatar.SetPriority(2659);
		BattleEffect.m_ava[num3].avatar.m_img.SetPalette(array2);
		BattleEffect.m_ava[num3].now_pos = new Vector2(0f, 0f);
		// before_pos holds the orbit center for the calc and is not changed during the orbit.
		BattleEffect.m_ava[num3].before_pos = new Vector2(vector.x, vector.y);
		// 12 is the starting shape; only obit mode updates avatarShape later.
		BattleEffect.avatarShape[num3] = 12;
		this.m_cmds.Add("avaelbuncalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Same orbit math as cmd_move_ellipse_bunshin, but per avatar slot: [0] is the slot, [1] the
	/// step count, [4] and [5] the radii, with no center offset. The avatar is drawn here on every
	/// moving step at rounded coordinates.
	/// </summary>
	private bool cmd_avatar_ellipse_bunshin(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		float num3 = float.Parse(array[4]);
		float num4 = float.Parse(array[5]);
		Vector2 zero = EffectData.ZERO_VECTOR;
		bool flag = false;
		bool flag2 = false;
		int num5 = num2 - 3;
		if (7 < array.Length)
		{
			if (array[7] == "obit")
			{
				flag = true;
				num5 = num2 - 5;
			}
			if (array[7] == "round")
			{
				flag2 = true;
				num5 = num2 - 3;
			}
		}
		if (0 < battleAction._you.Count && 10 <= battleAction._you[0])
		{
			num3 = Mathf.Max(this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH) * 1.3f / Monster.SCALE_X, 120f);
			num4 = this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT) / Monster.SCALE_Y / 1.375f;
		}
		else if (0 < battleAction._you.Count && battleAction._you[0] < 10)
		{
			num3 = Mathf.Max(this.GetSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH, BattleEffect.SizeOption.NONE) * 1.3f / Monster.SCALE_X, 120f);
			num4 = this.GetSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE) / Monster.SCALE_Y / 1.375f;
		}
		if (flag || flag2)
		{
			if (num4 > this.mvelavaelObitHeight)
			{
				num4 = this.mvelavaelObitHeight;
			}
			if (num4 < this.mvelavaelObitHeightMin)
			{
				num4 = this.mvelavaelObitHeightMin;
			}
		}
		else if (num4 < this.mvelavaelBunshinkenHeightMin)
		{
			num4 = this.mvelavaelBunshinkenHeightMin;
		}
		this.mul_mv_cnt[num]++;
		// Steps are counted per slot in mul_mv_cnt, so each avatar keeps its own progress.
		if (this.mul_mv_cnt[num] <= num5)
		{
			if (flag)
			{
				zero.x -= Mathf.Cos(25.65634f / num2 * (float)this.mul_mv_cnt[num]) * num3;
				zero.y -= Mathf.Sin(25.65634f / num2 * (float)this.mul_mv_cnt[num]) * num4;
			}
			else if (flag2)
			{
				zero.x -= Mathf.Cos(32.11406f / num2 * (float)this.mul_mv_cnt[num]) * num3;
				zero.y -= Mathf.Sin(32.11406f / num2 * (float)this.mul_mv_cnt[num]) * num4;
			}
			else
			{
				zero.x -= Mathf.Cos(21.99115f / num2 * (float)this.mul_mv_cnt[num]) * num3;
				zero.y -= Mathf.Sin(21.99115f / num2 * (float)this.mul_mv_cnt[num]) * num4;
			}
			// As for the actor, the -10 is cancelled for party-member targets.
			BattleEffect.m_ava[num].now_pos = new Vector2(BattleEffect.m_ava[num].before_pos.x + zero.x - 10f, BattleEffect.m_ava[num].before_pos.y + zero.y);
			if (0 < battleAction._you.Count && battleAction._you[0] < 10)
			{
				BattleEffect.m_ava[num].now_pos.x = BattleEffect.m_ava[num].now_pos.x + 10f;
			}
			if (flag)
			{
				int num6 = this.mul_mv_cnt[num] + 5;
				switch (num6)
				{
				case 2:
				case 17:
				case 33:
				case 48:
					BattleEffect.avatarShape[num] = 15;
					break;
				case 10:
				case 25:
				case 41:
				case 56:
					BattleEffect.avatarShape[num] = 12;
					break;
				}
				// Priority is 2659 at or past before_pos.y and 2651 otherwise.
				if (BattleEffect.m_ava[num].now_pos.y >= BattleEffect.m_ava[num].before_pos.y)
				{
					BattleEffect.m_ava[num].avatar.SetPriority(2659);
				}
				else
				{
					BattleEffect.m_ava[num].avatar.SetPriority(2651);
				}
				// Obit draws with the stored avatarShape, which keeps its value between the fixed
				// switch counts.
				BattleEffect.m_ava[num].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[num].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[num].now_pos.y), BattleEffect.avatarShape[num], 0);
			}
			else if (BattleEffect.m_ava[num].now_pos.y >= BattleEffect.m_ava[num].before_pos.y)
			{
				BattleEffect.m_ava[num].avatar.SetPriority(2659);
				BattleEffect.m_ava[num].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[num].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[num].now_pos.y), 12, 0);
			}
			else
			{
				BattleEffect.m_ava[num].avatar.SetPriority(2651);
				BattleEffect.m_ava[num].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[num].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[num].now_pos.y), 15, 0);
			}
			return false;
		}
		// The avatar ends at its last position with priority 2659; this pair never changes the
		// actor's palette, so nothing is restored.
		BattleEffect.m_ava[num].avatar.SetPriority(2659);
		return true;
	}

	/// <summary>
	/// Plays a punch animation on SSO slot 0 at the actor. The index is random from 0 to 4, because
	/// Random.Range with int bounds excludes the upper one. COUNTER narrows the choice to 0, 2 or 4
	/// and uses priorities 2659 and 2661; RENKIKEN uses 5001 for both.
	/// </summary>
	private bool cmd_punch_init(string arg, BattleEffect.PunchOption opt = BattleEffect.PunchOption.NONE)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int priority = 2650;
		int priority2 = 3000;
		int num = UnityEngine.Random.Range(0, 5);
		if (opt != BattleEffect.PunchOption.RENKIKEN)
		{
			if (opt == BattleEffect.PunchOption.COUNTER)
			{
				int[] array = new int[]
				{
					0,
					2,
					4
				};
				int num2 = Sys.rnd.Next(0, array.Length);
				num = array[num2];
				priority = 2659;
				priority2 = 2661;
			}
		}
		else
		{
			priority = 5001;
			priority2 = 5001;
		}
		this.punch_cnt = 0;
		this.CreateEffect(BattleEffect.EffectType.SSO, 0);
		// Animations 2 and 3 take the first priority (2650 by default) and the others the second
		// (3000 by default).
		if (num == 2 || num == 3)
		{
			EffectData.m_sso_eff[0].SetPriority(priority);
		}
		else
		{
			EffectData.m_sso_eff[0].SetPriority(priority2);
		}
		EffectData.m_sso_eff[0].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
		// Arg "0" plays unmirrored; any other value flips x.
		if (arg == "0")
		{
			EffectData.m_sso_eff[0].SetScale(2.25f, 2.25f);
		}
		else
		{
			EffectData.m_sso_eff[0].SetScale(-2.25f, 2.25f);
		}
		EffectData.m_sso_eff[0].SetVisible(true);
		EffectData.m_sso_eff[0].SetLoop(false);
		EffectData.m_sso_eff[0].PlayBattleEff(num);
		this.m_cmds.Add("punchcalc");
		// The chosen animation is appended so cmd_punch can pick matching shapes; arg "1" with
		// animation 4 becomes "1_4".
		string item = arg + "_" + num;
		this.m_cmds_arg.Add(item);
		return true;
	}

	/// <summary>
	/// Sets the actor's shapes on a fixed punch_cnt schedule: nothing on 0, one shape on 1 and 2,
	/// the other on 3 and 4, and on 5 the effect is hidden, terminated and slot 0 cleared.
	/// Direction "0" uses 23 and 24 and other directions 45 and 46; animation 4 swaps their order.
	/// Example: "0_1" gives 23 on calls two and three and 24 on calls four and five, and the sixth
	/// call returns true.
	/// </summary>
	private bool cmd_punch(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[1]);
		// Once slot 0 has been cleared the command simply ends.
		if (EffectData.m_sso_eff[0] == null)
		{
			return true;
		}
		switch (this.punch_cnt)
		{
		case 0:
			break;
		case 1:
		case 2:
			if (num == 4)
			{
				if (array[0] == "0")
				{
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 24;
				}
				else
				{
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 46;
				}
			}
			else if (array[0] == "0")
			{
				this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 23;
			}
			else
			{
				this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 45;
			}
			break;
		case 3:
		case 4:
			if (num == 4)
			{
				if (array[0] == "0")
				{
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 23;
				}
				else
				{
					this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 45;
				}
			}
			else if (array[0] == "0")
			{
				this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 24;
			}
			else
			{
				this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 46;
			}
			break;
		default:
			EffectData.m_sso_eff[0].SetVisible(false);
			EffectData.m_sso_eff[0].Term();
			EffectData.m_sso_eff[0] = null;
			return true;
		}
		this.punch_cnt++;
		return false;
	}

	private bool cmd_matomonapanti_init()
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		// With no target, nothing is queued and the command ends at once.
		if (battleAction._you.Count <= 0)
		{
			return true;
		}
		this.matomonapantiCounter = 0;
		this.m_cmds.Add("matomonapanticalc");
		this.m_cmds_arg.Add(string.Empty);
		return true;
	}

	/// <summary>
	/// The counter is raised before the switch, so the first call handles 1. A party-member target
	/// (below 10) gets damage on 2, a hit shape on 6 (11 if shielded, else 40) and a final shape on
	/// 12 (8 or 18), which ends the command. Other targets are pushed by x offsets of -50 and -55
	/// on counts 2 to 6, flipped vertically on 2, and restored and unflipped on 7, which ends the
	/// command.
	/// </summary>
	private bool cmd_matomonapanti_calc()
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		if (battleAction._you.Count < 1)
		{
			return true;
		}
		// Shielded means the target's index appears in _shield.
		bool flag = battleAction._shield.Contains(battleAction._you[0]);
		this.matomonapantiCounter++;
		if (battleAction._you[0] < 10)
		{
			switch (this.matomonapantiCounter)
			{
			case 2:
				this.m_cmds.Add("dmg");
				this.m_cmds_arg.Add("20.0_0");
				break;
			case 3:
			case 4:
			case 5:
				break;
			case 6:
				this.m_cmds.Add("dmgshape");
				this.m_cmds_arg.Add((!flag) ? "40" : "11");
				break;
			default:
				if (this.matomonapantiCounter == 12)
				{
					this.m_cmds.Add("dmgshape");
					this.m_cmds_arg.Add((!flag) ? "18" : "8");
					return true;
				}
				break;
			}
		}
		else
		{
			switch (this.matomonapantiCounter)
			{
			case 2:
				this.m_cmds.Add("missonly_tgtmv");
				this.m_cmds_arg.Add("you_0_-50.0_0_0");
				this.m_cmds.Add("flip");
				this.m_cmds_arg.Add("you_0_ver");
				break;
			case 3:
			case 5:
				this.m_cmds.Add("missonly_tgtmv");
				this.m_cmds_arg.Add("you_0_-55.0_0_0");
				break;
			case 4:
			case 6:
				this.m_cmds.Add("missonly_tgtmv");
				this.m_cmds_arg.Add("you_0_-50.0_0_0");
				break;
			case 7:
				this.m_cmds.Add("missonly_tgtmv");
				this.m_cmds_arg.Add("you_0_0_0_0");
				this.m_cmds.Add("flip");
				this.m_cmds_arg.Add("you_0_non");
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shows a shield effect on SSO slot 18. For me, "l" plays it unmirrored at the actor, and any
	/// other value mirrors it and places it 15 further right. For you it is scaled 1.125 and placed
	/// 5 right of the target. In every case 22 is subtracted from y.
	/// </summary>
	private bool cmd_sld_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		string text = array[0];
		string text2 = array[1];
		this.CreateEffect(BattleEffect.EffectType.SSO, 18);
		EffectData.m_sso_eff[18].SetVisible(true);
		if (text == "me")
		{
			if (text2 == "l")
			{
				EffectData.m_sso_eff[18].SetScale(1f, 1f);
				EffectData.m_sso_eff[18].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
			}
			else
			{
				EffectData.m_sso_eff[18].SetScale(-1f, 1f);
				EffectData.m_sso_eff[18].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x + 15f, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
			}
		}
		else if (text == "you")
		{
			EffectData.m_sso_eff[18].SetScale(1.125f, 1.125f);
			EffectData.m_sso_eff[18].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x + 5f, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - 22f);
		}
		// Without looping, cmd_sld can detect the end through IsEnd.
		EffectData.m_sso_eff[18].m_loop = false;
		EffectData.m_sso_eff[18].PlayBattleEff(0);
		this.m_cmds.Add("sldcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Finishes only when the animation ends, then hides, terminates and clears slot 18.
	/// </summary>
	private bool cmd_sld(string arg)
	{
		if (EffectData.m_sso_eff[18].IsEnd())
		{
			EffectData.m_sso_eff[18].SetVisible(false);
			EffectData.m_sso_eff[18].Term();
			EffectData.m_sso_eff[18] = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shield display for unit arg[1] on its own SSO slot, 102 plus the unit index. First all other
	/// sound effects are stopped except one: SE 217 for animation type 1 with skill 126, otherwise
	/// SE 222, which is then played at the unit's x. isShleldAppeared is set even when no effect is
	/// shown.
	/// </summary>
	private bool cmd_sld_init_th(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		string seFilePath = this.GetSeFilePath(222);
		int skill_id = battleAction._skill_id;
		if (battleAction._animationType == 1 && skill_id == 126)
		{
			string seFilePath2 = this.GetSeFilePath(217);
			SoundManager.StopSEExceptOne(seFilePath2);
		}
		else
		{
			SoundManager.StopSEExceptOne(seFilePath);
		}
		this.isShleldAppeared = true;
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		string text = array[0];
		bool flag = 3 <= array.Length && array[2] == "follow";
		BattleAction battleAction2 = this.m_cmd_task[this.m_act_cnt];
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		int num = int.Parse(array[1]);
		Vector2 vector = this.m_position[num];
		this.PlaySePos(222, vector.x);
		// Units 10 and above get the sound only; no effect is created or queued.
		if (num >= 10)
		{
			return true;
		}
		BattleAction battleAction3 = this.m_cmd_task[this.m_act_cnt];
		// Monster skills listed in monsterSkillNotDispShieldIDs also skip the visual.
		if (battleAction3._animationType == 1 && Enumerable.Contains<int>(EffectData.monsterSkillNotDispShieldIDs, battleAction3._skill_id))
		{
			return true;
		}
		this.CreateEffect(BattleEffect.EffectType.SSO, 102 + num);
		BattleEffect.SSObject ssobject = EffectData.m_sso_eff[102 + num];
		ssobject.SetVisible(true);
		// Only a you side sets scale and position here; in follow mode the calc places the effect
		// at the unit on every call.
		if (text == "you")
		{
			ssobject.SetScale(1.125f, 1.125f);
			ssobject.SetPos(vector.x + 5f, vector.y + -22f);
		}
		int num2 = you.IndexOf(num);
		ssobject.m_loop = false;
		int num3;
		// Animation index by shield type: GUARDER gives 0, ARCHFIENDS_SHIELD gives 1, and SHIELD
		// or any other type gives 2.
		if (this._unit_all[num]._defense_manager._shield._type != BattleLogic.shield.shield_type.SHIELD)
		{
			if (this._unit_all[num]._defense_manager._shield._type != BattleLogic.shield.shield_type.GUARDER)
			{
				if (this._unit_all[num]._defense_manager._shield._type != BattleLogic.shield.shield_type.ARCHFIENDS_SHIELD)
				{
					num3 = 2;
				}
				else
				{
					num3 = 1;
				}
			}
			else
			{
				num3 = 0;
			}
		}
		else
		{
			num3 = 2;
		}
		ssobject.PlayBattleEff(num3);
		// Resets the unit's shape and its sld_th_count for the calc; that counter array is also
		// used by the genjitsu commands, keyed by unit index.
		this.m_shape[num] = 8;
		this.sld_th_count[num] = 0;
		this.m_cmds.Add("sldcalc_th");
		// The calc arg is the unit index plus "_follow" when requested, for example "3_follow".
		this.m_cmds_arg.Add(num.ToString() + ((!flag) ? string.Empty : "_follow"));
		return true;
	}

	/// <summary>
	/// Ends at once if the slot was already cleared; in follow mode the effect is moved to the unit
	/// each call, at +5 x and -22 y.
	/// </summary>
	private bool cmd_sld_th(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		bool flag = 2 <= array.Length && array[1] == "follow";
		int num = int.Parse(array[0]);
		this.sld_th_count[num]++;
		if (EffectData.m_sso_eff[102 + num] == null)
		{
			return true;
		}
		if (flag)
		{
			Vector2 vector = this.m_position[num];
			EffectData.m_sso_eff[102 + num].SetPos(vector.x + 5f, vector.y + -22f);
		}
		// Holding frame 0 while the count is 28 or less delays playback, so the animation advances
		// only from the 29th call on and IsEnd can only be reached after that.
		if (this.sld_th_count[num] <= 28)
		{
			EffectData.m_sso_eff[102 + num].SetCurFrame(0);
		}
		if (EffectData.m_sso_eff[102 + num].IsEnd())
		{
			EffectData.m_sso_eff[102 + num].SetVisible(false);
			EffectData.m_sso_eff[102 + num].Term();
			EffectData.m_sso_eff[102 + num] = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// arg[1] is a position in the _you list, not a unit index. The unit it names gets an
	/// after-image Character built from its own object number and a copy of its palette, at
	/// priority 2656.
	/// </summary>
	private bool cmd_genjitsu_init_th(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		string a = array[0];
		List<int> you = this.m_cmd_task[this.m_act_cnt]._you;
		int num = you[int.Parse(array[1])];
		this.avoidChara[num] = new Character();
		int obj_no = BattleEffect.m_party_ch[num].m_obj_no;
		this.avoidChara[num].Init(obj_no);
		this.avoidChara[num].SetPriority(2656);
		Color32[] copyPalette = this.GetCopyPalette(num);
		this.avoidChara[num].m_img.SetPalette(copyPalette);
		this.sld_th_count[num] = 0;
		this.m_cmds.Add("genjitsucalc_th");
		// The calc gets the resolved unit index, not the list position.
		this.m_cmds_arg.Add(num.ToString());
		return true;
	}

	/// <summary>
	/// Draws the after-image 50 left of the unit, using the unit's current shape, on odd counts
	/// only. The count is raised first; at 49 it draws once more and is then terminated, giving 25
	/// draws before true is returned.
	/// </summary>
	private bool cmd_genjitsu_th(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		this.sld_th_count[num]++;
		if (this.avoidChara[num] != null)
		{
			int x = Mathf.RoundToInt(this.m_position[num].x) - 50;
			int y = Mathf.RoundToInt(this.m_position[num].y);
			if ((this.sld_th_count[num] & 1) == 1)
			{
				this.avoidChara[num].Draw(x, y, this.m_shape[num], 0);
			}
			if (this.sld_th_count[num] > 48)
			{
				if (this.avoidChara[num] != null)
				{
					this.avoidChara[num].Term();
					this.avoidChara[num] = null;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fields: [0] frame count, [1] swing width. If every target is a party member, or the list is
	/// empty because All is then true, it only waits the frame count; otherwise the shake calc is
	/// queued.
	/// </summary>
	private bool cmd_mondmg_init(string arg)
	{
		BattleAction task = this.GetTask();
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		this.mondmgActionFrame = int.Parse(array[0]);
		this.mondmgSwingWidth = float.Parse(array[1]);
		if (Enumerable.All<int>(task._you, (int a) => a < 10))
		{
			this.SetWaitFrame(this.mondmgActionFrame);
			return true;
		}
		this.mondmgCounter = 0;
		this.AddCommand("mondmgcalc", string.Empty);
		return true;
	}

	private bool cmd_mondmg_calc()
	{
		// The test uses the counter before the increment, and the sign uses the value after it:
		// odd counts push by minus the width, even counts by plus. Example with 3 frames and width
		// 4: offsets -4, 4, -4, then the fourth call queues offset 0 and ends.
		if (this.mondmgCounter++ < this.mondmgActionFrame)
		{
			float num = (this.mondmgCounter % 2 == 0) ? this.mondmgSwingWidth : (-this.mondmgSwingWidth);
			this.AddCommand("miss_tgtmv", "you_0_" + num + "_0_0");
		}
		else
		{
			this.AddCommand("miss_tgtmv", "you_0_0_0_0");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Launches one dart of a pair: arg[2] "u" uses multi_sso[0] and "d" uses multi_sso[1], flipped
	/// in y. Either dart is mirrored in x when the actor is a monster. Start eff_s and end eff_e
	/// are set from type-B null positions with a 22 y offset, and both darts share them.
	/// </summary>
	private bool cmd_wind_dart_init(string arg)
	{
		string fileName = "effect/wpn_010_winddartslv10.ssb";
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int me_idx = battleAction._me[0];
		int you_idx = battleAction._you[0];
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = me_idx;
		battleEffectEvangelion.offX = 0;
		battleEffectEvangelion.offY = 22;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		if (me_idx < 10)
		{
			this.eff_s = this.GetNullPos(battleEffectEvangelion, true, 0);
		}
		else
		{
			this.eff_s = this.GetNullPos(battleEffectEvangelion, false, 0);
		}
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		if (array[2] == "u")
		{
			this.multi_sso[0] = new BattleEffect.SSObject();
			this.multi_sso[0].Load(fileName, true);
			this.multi_sso[0].SetPos(this.eff_s.x, this.eff_s.y);
			if (me_idx < 10)
			{
				this.multi_sso[0].SetScale(1f, 1f);
			}
			else
			{
				this.multi_sso[0].SetScale(-1f, 1f);
			}
			this.multi_sso[0].SetVisible(true);
			this.multi_sso[0].PlayBattleEff(0);
			this.wd_cnt[0] = 0;
		}
		else if (array[2] == "d")
		{
			this.multi_sso[1] = new BattleEffect.SSObject();
			this.multi_sso[1].Load(fileName, true);
			this.multi_sso[1].SetPos(this.eff_s.x, this.eff_s.y);
			if (me_idx < 10)
			{
				this.multi_sso[1].SetScale(1f, -1f);
			}
			else
			{
				this.multi_sso[1].SetScale(-1f, -1f);
			}
			this.multi_sso[1].SetVisible(true);
			this.multi_sso[1].PlayBattleEff(0);
			this.wd_cnt[1] = 0;
		}
		// The same settings, including offY 22, are reused for the target; a party-member target
		// is shifted a further 40 in x and 15 in y.
		battleEffectEvangelion.idx = you_idx;
		if (you_idx < 10)
		{
			this.eff_e = this.GetNullPos(battleEffectEvangelion, true, 0);
			this.eff_e.x += 40f;
			this.eff_e.y += 15f;
		}
		else
		{
			this.eff_e = this.GetNullPos(battleEffectEvangelion, false, 0);
		}
		this.m_cmds.Add("wdcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Fields: [0] start step, [1] end step, [2] u or d, which selects the dart and its counter.
	/// The dart waits until its counter passes the start. It then moves linearly from eff_s to
	/// eff_e, with a sine term of at most 1 subtracted from y. After the end step it is held at
	/// eff_e until its animation ends, and is then hidden and terminated. Example: steps 5 and 15,
	/// eff_s.x 100, eff_e.x 300 give 20 per step, so count 8 is at x 160.
	/// </summary>
	private bool cmd_wind_dart(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		int num3 = num2 - num;
		float num4 = (this.eff_e.x - this.eff_s.x) / (float)num3;
		float num5 = (this.eff_e.y - this.eff_s.y) / (float)num3;
		Vector2 zero = EffectData.ZERO_VECTOR;
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num6 = battleAction._me[0];
		int num7 = battleAction._you[0];
		bool flag = false;
		if (array[2] == "u")
		{
			this.wd_cnt[0]++;
			// At count 10 the target's missandshieldonly_panse command is queued, whatever the
			// start and end steps are. It is reached only on a call that neither waits nor
			// finishes, and each dart that reaches it queues its own.
			if (this.wd_cnt[0] == 10)
			{
				flag = true;
			}
			if (this.wd_cnt[0] <= num)
			{
				return false;
			}
			if (this.wd_cnt[0] <= num2)
			{
				zero.x = num4 * (float)(this.wd_cnt[0] - num);
				zero.y = num5 * (float)(this.wd_cnt[0] - num);
				zero.y -= Mathf.Sin(3.14159274f / (float)num3 * (float)(this.wd_cnt[0] - num));
				this.multi_sso[0].SetPos(this.eff_s.x + zero.x, this.eff_s.y + zero.y);
			}
			else
			{
				this.multi_sso[0].SetPos(this.eff_e.x, this.eff_e.y);
				if (this.multi_sso[0].IsEnd())
				{
					this.multi_sso[0].SetVisible(false);
					this.multi_sso[0].Term();
					return true;
				}
			}
		}
		else if (array[2] == "d")
		{
			this.wd_cnt[1]++;
			if (this.wd_cnt[1] == 10)
			{
				flag = true;
			}
			if (this.wd_cnt[1] <= num)
			{
				return false;
			}
			if (this.wd_cnt[1] <= num2)
			{
				zero.x = num4 * (float)(this.wd_cnt[1] - num);
				zero.y = num5 * (float)(this.wd_cnt[1] - num);
				zero.y -= Mathf.Sin(3.14159274f / (float)num3 * (float)(this.wd_cnt[1] - num));
				this.multi_sso[1].SetPos(this.eff_s.x + zero.x, this.eff_s.y + zero.y);
			}
			else
			{
				this.multi_sso[1].SetPos(this.eff_e.x, this.eff_e.y);
				if (this.multi_sso[1].IsEnd())
				{
					this.multi_sso[1].SetVisible(false);
					this.multi_sso[1].Term();
					return true;
				}
			}
		}
		if (flag)
		{
			this.m_cmds.Add("missandshieldonly_panse");
			this.m_cmds_arg.Add("113_you");
		}
		return false;
	}

	/// <summary>
	/// arg[0] chooses both the multi_sso slot and the animation index. Slot 0 plays at (480, 270)
	/// and slot 1 at the actor. Priority is 2650 + slot * 100 - 1, so 2649 for slot 0 and 2749 for
	/// slot 1.
	/// </summary>
	private bool cmd_ryujin_init(string arg)
	{
		BattleAction task = this.GetTask();
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		float x = 480f;
		float y = 270f;
		this.multi_sso[num] = new BattleEffect.SSObject();
		this.multi_sso[num].Load("effect/wpn_017_ryujinkourin.ssb", true);
		this.multi_sso[num].SetVisible(true);
		this.multi_sso[num].SetScale(1f, 1f);
		if (num == 1)
		{
			x = this.m_position[task._me[0]].x;
			y = this.m_position[task._me[0]].y;
		}
		this.multi_sso[num].SetPriority(2650 + num * 100 - 1);
		this.multi_sso[num].SetPos(x, y);
		this.multi_sso[num].m_loop = false;
		this.multi_sso[num].PlayBattleEff(num);
		this.m_cmds.Add("ryujincalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Ends when that slot's animation finishes, after hiding and terminating it.
	/// </summary>
	private bool cmd_ryujin(string arg)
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
			return true;
		}
		return false;
	}
}
