/*
 * Command handlers for scripted battle effects; each reads the current action
 * m_cmd_task[m_act_cnt] and takes an underscore-separated argument string. Each *_init handler
 * parses its argument and seeds per-index state: start and end points and tick counters in
 * mul_spos, mul_epos and mul_mv_cnt, rolled palettes in palroll, sprites in multi_sso, or random
 * targets in tgt_pos. It then appends a paired step command name and argument to m_cmds and
 * m_cmds_arg. The step handler advances that state one tick per call. It returns false while
 * running and true once it has snapped or restored its final state, so the init must run first.
 * The teleport and priority handlers finish in a single call.
 */
using static Battle;
using BattleEff;
using BattleEff.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PrivaRia;

public partial class BattleEffect
{
	/// <summary>
	/// Sets up a move of one party index from its current position to an anchor point, then queues
	/// mulmvcalc with the same argument, so both methods must read the fields alike. [0] me or you
	/// picks the anchor. [1] frame count and [4] arc height are read only by cmd_multi_move. [2]
	/// and [3] are offsets, [5] is the mover index and optional [6] sets the target anchor type.
	/// </summary>
	private bool cmd_multi_move_init(string arg, BattleEffect.MultiMoveOption opt = BattleEffect.MultiMoveOption.NONE)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		// First target, or 0 when the action has no targets; the target anchor is built on it.
		int num = (0 < battleAction._you.Count) ? battleAction._you[0] : 0;
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		BattleAction battleAction2 = this.m_cmd_task[this.m_act_cnt];
		int num2 = 0;
		// For skills 55 to 63 with animation type 2, field [5] is a slot counted from 3 into _me,
		// so "4" selects _me[1]; otherwise it is the index itself.
		if (PrivaRia.Math.is_in(battleAction2._skill_id, 55, 63) && battleAction2._animationType == 2)
		{
			int num3 = int.Parse(array[5]);
			num2 = battleAction2._me[num3 - 3];
		}
		else
		{
			num2 = int.Parse(array[5]);
		}
		float x = float.Parse(array[2]);
		float y = float.Parse(array[3]);
		// The current position becomes the start point that cmd_multi_move interpolates from.
		this.mul_spos[num2] = this.m_position[num2];
		this.bee[num2] = new BattleEffect.BattleEffectEvangelion();
		this.bee[num2].idx = num2;
		this.bee[num2].nullPosType = BattleEffect.NullPosType.C;
		this.bee[num2].isReturnOriginalPos = true;
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = num;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.C;
		if (6 < array.Length)
		{
			battleEffectEvangelion.nullPosType = this.GetNullPosType(array[6]);
		}
		// "me" anchors the end point on the mover itself; any other value anchors it on the first
		// target.
		this.mul_epos[num2] = ((!(array[0] == "me")) ? this.GetNullPos(battleEffectEvangelion, true, 0) : this.GetNullPos(this.bee[num2], true, 0));
		// Skill 6 with animation type 2 toward a target places each mover on a circle of radius 60
		// around the anchor, ignoring the [2] and [3] offsets. The angle is -120 degrees times
		// (index + 1), converted by pi/180, so index 0 gives -120 degrees, an offset of about
		// (-30, -52), before _excel_driver_offs is added.
		if (battleAction._skill_id == 6 && battleAction._animationType == 2 && array[0] == "you")
		{
			this.mul_epos[num2].x = this.mul_epos[num2].x + 60f * Mathf.Cos(-120f * (float)(num2 + 1) * 0.0174532924f) + this._excel_driver_offs.x;
			this.mul_epos[num2].y = this.mul_epos[num2].y + 60f * Mathf.Sin(-120f * (float)(num2 + 1) * 0.0174532924f) + this._excel_driver_offs.y;
		}
		else
		{
			// Offsets are truncated toward zero, so 12.7 adds 12 and -12.7 adds -12.
			this.mul_epos[num2].x = this.mul_epos[num2].x + (float)((int)x);
			this.mul_epos[num2].y = this.mul_epos[num2].y + (float)((int)y);
		}
		switch (opt)
		{
		case BattleEffect.MultiMoveOption.AKUSU_SUTORIMU_UGOKIDASI:
		{
			// Adds half the first target's width to x.
			this.mul_epos[num2].x += this.GetSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE);
			break;
		}
		case BattleEffect.MultiMoveOption.AKUSU_SUTORIMU_KIRINUKE:
		{
			// The threshold grows with the caster count: three casters give 32 * 3 + 12 = 108,
			// compared with the target's height divided by Monster.SCALE_Y.
			int num4 = 32 * battleAction._me.Count<int>() + 12;
			float num5 = this.GetSize(num, BattleEffect.SizeSpecification.HEIGHT, BattleEffect.SizeOption.NONE) / Monster.SCALE_Y;
			if (num5 < (float)num4)
			{
				// Smaller target: a fixed shift of 100 left, with index 0 moved +70 in y, index 3
				// unchanged and index 4 moved -70.
				this.mul_epos[num2].x += -100f;
				// Only indexes 0, 3 and 4 are handled; any other index keeps the shifted position
				// and logs an assertion.
				switch (num2)
				{
				case 0:
					this.mul_epos[num2].y += 70f;
					break;
				case 3:
					break;
				case 4:
					this.mul_epos[num2].y += -70f;
					break;
				default:
					Debug.LogAssertion("バグってる IDX :" + num2);
					break;
				}
			}
			else
			{
				// Taller target: x sits 1.1 half-widths left of the target's B anchor and y at
				// that anchor. Index 0 then moves by the distance between the A and B anchors in
				// y, and index 4 takes the A anchor's y.
				BattleEffect.BattleEffectEvangelion battleEffectEvangelion2 = new BattleEffect.BattleEffectEvangelion();
				battleEffectEvangelion2.nullPosType = BattleEffect.NullPosType.B;
				battleEffectEvangelion2.idx = num;
				this.mul_epos[num2].x = this.GetNullPos(battleEffectEvangelion2, false, 0).x - this.GetSize(num, BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE) * 1.1f;
				this.mul_epos[num2].y = this.GetNullPos(battleEffectEvangelion2, false, 0).y;
				switch (num2)
				{
				case 0:
				{
					battleEffectEvangelion2.nullPosType = BattleEffect.NullPosType.A;
					float y2 = this.GetNullPos(battleEffectEvangelion2, false, 0).y;
					float num6 = Mathf.Abs(this.mul_epos[num2].y - y2);
					this.mul_epos[num2].y = this.mul_epos[num2].y + num6;
					break;
				}
				case 3:
					break;
				case 4:
				{
					battleEffectEvangelion2.nullPosType = BattleEffect.NullPosType.A;
					this.mul_epos[num2].y = this.GetNullPos(battleEffectEvangelion2, false, 0).y;
					break;
				}
				default:
					Debug.LogAssertion("バグってる IDX :" + num2);
					break;
				}
			}
			break;
		}
		case BattleEffect.MultiMoveOption.JIKANSA_KOUGEKI_DE_UENIIKUHITO:
		{
			// The end point is the start shifted -540 in y, the same span as the 0 to 540 range
			// used by the random move; the anchor computed above is discarded.
			this.mul_epos[num2] = this.mul_spos[num2];
			this.mul_epos[num2].y += -540f;
			break;
		}
		case BattleEffect.MultiMoveOption.JIKANSA_KOUGEKI_DE_MODORUMAENI_GAMENGAINI_IKUYO:
		{
			// End x is the mover's party home but y stays at the start, so the move is horizontal.
			this.mul_epos[num2] = new Vector2((float)this.partypos[num2].x, (float)this.partypos[num2].y);
			this.mul_epos[num2].y = this.mul_spos[num2].y;
			break;
		}
		case BattleEffect.MultiMoveOption.JIKANSA_KOUGEKI_DE_TYOKUSENNTEKINI_MODORI_HAJIMERUYO:
		{
			// Start keeps the position captured above and the end is the party home, giving a
			// direct return.
			this.mul_spos[num2] = this.mul_spos[num2];
			this.mul_epos[num2] = new Vector2((float)this.partypos[num2].x, (float)this.partypos[num2].y);
			break;
		}
		}
		// Resets the tick counter that cmd_multi_move advances; it must be zero before the first
		// step.
		this.mul_mv_cnt[num2] = 0;
		this.m_cmds.Add("mulmvcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Advances one tick of the move set up by cmd_multi_move_init, resolving the mover index by
	/// the same skill 55 to 63 rule. Position is start + (end - start) * count / frames, moved
	/// -sin(pi * count / frames) * height in y, so the arc peaks at the midpoint and vanishes at
	/// both ends. With 10 frames and height 40, tick 5 is halfway with y reduced by 40. Returns
	/// false while count &lt;= frames; the next call snaps to the end and returns true, and 0
	/// frames snaps on the first call.
	/// </summary>
	private bool cmd_multi_move(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[1]);
		// These extra end offsets are never changed, so they add nothing.
		float num2 = 0f;
		float num3 = 0f;
		float num4 = float.Parse(array[4]);
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num5 = 0;
		if (PrivaRia.Math.is_in(battleAction._skill_id, 55, 63) && battleAction._animationType == 2)
		{
			int num6 = int.Parse(array[5]);
			num5 = battleAction._me[num6 - 3];
		}
		else
		{
			num5 = int.Parse(array[5]);
		}
		float num7 = (this.mul_epos[num5].x + num2 - this.mul_spos[num5].x) / (float)num;
		float num8 = (this.mul_epos[num5].y + num3 - this.mul_spos[num5].y) / (float)num;
		Vector2 a = EffectData.ZERO_VECTOR;
		this.mul_mv_cnt[num5]++;
		if (this.mul_mv_cnt[num5] <= num)
		{
			a.x = num7 * (float)this.mul_mv_cnt[num5];
			a.y = num8 * (float)this.mul_mv_cnt[num5];
			a.y -= Mathf.Sin(3.14159274f / (float)num * (float)this.mul_mv_cnt[num5]) * num4;
			this.m_position[num5] = this.mul_spos[num5] + a;
			return false;
		}
		this.m_position[num5] = this.mul_epos[num5];
		return true;
	}

	/// <summary>
	/// Sets up a straight move whose end point is a target anchor (default B, override [6]) plus an
	/// offset pattern from BattleEffectSeparatedSupport. Field [0] picks the pattern name and
	/// whether its startOffset or endOffset applies. The jikansa0 keywords use the pattern fetched
	/// with an empty name, xkougeki and jack keywords share the xkougeki patterns, and nabra0 to
	/// nabra2 use their own. An unrecognised keyword leaves mul_epos[index] as it was.
	/// </summary>
	private bool cmd_sp_multi_move_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		// First target, or 0 when there are none.
		int num = (0 < battleAction._you.Count) ? battleAction._you[0] : 0;
		int num2 = int.Parse(array[5]);
		this.mul_spos[num2] = this.m_position[num2];
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = num;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		if (6 < array.Length)
		{
			battleEffectEvangelion.nullPosType = this.GetNullPosType(array[6]);
		}
		Vector2 nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
		BattleEffectSeparatedSupport battleEffectSeparatedSupport = new BattleEffectSeparatedSupport();
		// The default pattern, used as is only by the jikansa0 keywords.
		BattleEffectSeparatedSupport.BattleEffectSeparatedSettings separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, string.Empty);
		string a;
		if ((a = array[0]) != null)
		{
			if (!(a == "startjikansa0"))
			{
				if (!(a == "endjikansa0"))
				{
					if (!(a == "startxkougeki1") && !(a == "startjack1"))
					{
						if (!(a == "endxkougeki1") && !(a == "endjack1"))
						{
							if (!(a == "startxkougeki2") && !(a == "startjack2"))
							{
								if (!(a == "endxkougeki2") && !(a == "endjack2"))
								{
									if (!(a == "startnabra0"))
									{
										if (!(a == "startnabra1"))
										{
											if (!(a == "startnabra2"))
											{
												if (!(a == "endnabra0"))
												{
													if (!(a == "endnabra1"))
													{
														if (a == "endnabra2")
														{
															separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "nabra2");
															this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.endOffset.x, nullPos.y + separatedPatternEffect.endOffset.y);
														}
													}
													else
													{
														separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "nabra1");
														this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.endOffset.x, nullPos.y + separatedPatternEffect.endOffset.y);
													}
												}
												else
												{
													separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "nabra0");
													this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.endOffset.x, nullPos.y + separatedPatternEffect.endOffset.y);
												}
											}
											else
											{
												separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "nabra2");
												this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.startOffset.x, nullPos.y + separatedPatternEffect.startOffset.y);
											}
										}
										else
										{
											separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "nabra1");
											this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.startOffset.x, nullPos.y + separatedPatternEffect.startOffset.y);
										}
									}
									else
									{
										separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "nabra0");
										this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.startOffset.x, nullPos.y + separatedPatternEffect.startOffset.y);
									}
								}
								else
								{
									separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "xkougeki2");
									this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.endOffset.x, nullPos.y + separatedPatternEffect.endOffset.y);
								}
							}
							else
							{
								separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "xkougeki2");
								this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.startOffset.x, nullPos.y + separatedPatternEffect.startOffset.y);
							}
						}
						else
						{
							separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "xkougeki1");
							this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.endOffset.x, nullPos.y + separatedPatternEffect.endOffset.y);
						}
					}
					else
					{
						separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, "xkougeki1");
						this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.startOffset.x, nullPos.y + separatedPatternEffect.startOffset.y);
					}
				}
				else
				{
					this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.endOffset.x, nullPos.y + separatedPatternEffect.endOffset.y);
				}
			}
			else
			{
				this.mul_epos[num2] = new Vector2(nullPos.x + separatedPatternEffect.startOffset.x, nullPos.y + separatedPatternEffect.startOffset.y);
			}
		}
		this.mul_mv_cnt[num2] = 0;
		// The step gets a rebuilt argument in the cmd_multi_move layout,
		// "fafa_<frames>_0_0_0_<index>", with zero offsets and arc height 0 so the move is a
		// straight line. For frames 12 and index 2 it is "fafa_12_0_0_0_2", plus "_<type>" when
		// [6] exists.
		string text = string.Concat(new string[]
		{
			"fafa_",
			array[1],
			"_0_0_0_",
			array[5]
		});
		if (6 < array.Length)
		{
			text = text + "_" + array[6];
		}
		this.m_cmds.Add("mulmvcalc");
		this.m_cmds_arg.Add(text);
		return true;
	}

	/// <summary>
	/// Places one party index instantly at an anchor plus an offset, with no step command. [0] me
	/// anchors on that index and anything else on the first target, which must exist because
	/// _you[0] is read directly. [1] and [2] are the offset, [3] the index and optional [4] the
	/// target anchor type.
	/// </summary>
	private bool cmd_multi_teleportation(string arg, BattleEffect.MultiTpOption opt = BattleEffect.MultiTpOption.NORMAL)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num = battleAction._you[0];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		string left = array[0];
		float x = float.Parse(array[1]);
		float y = float.Parse(array[2]);
		int num2 = int.Parse(array[3]);
		this.bee[num2] = new BattleEffect.BattleEffectEvangelion();
		this.bee[num2].idx = num2;
		this.bee[num2].nullPosType = BattleEffect.NullPosType.C;
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = num;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.C;
		if (4 < array.Length)
		{
			battleEffectEvangelion.nullPosType = this.GetNullPosType(array[4]);
		}
		Vector2 nullPos = (!(left == "me")) ? this.GetNullPos(battleEffectEvangelion, false, 0) : this.GetNullPos(this.bee[num2], false, 0);
		this.m_position[num2] = new Vector2(nullPos.x + x, nullPos.y + y);
		// Only MARVEOUS_CANON also changes draw priority: index 4 gets PRIORITY_ACT_CHARA + 4,
		// index 0 gets + 2, and index 3 and any other index get + 0.
		if (opt != BattleEffect.MultiTpOption.MARVEOUS_CANON)
		{
			return true;
		}
		int num3 = 0;
		switch (num2)
		{
		case 0:
			num3 = 2;
			break;
		case 3:
			num3 = 0;
			break;
		case 4:
			num3 = 4;
			break;
		default:
			break;
		}
		BattleEffect.m_party_ch[num2].SetPriority(PRIORITY_ACT_CHARA + num3);
		return true;
	}

	/// <summary>
	/// Maps [0] "0" to "4" to a fixed offset and forwards a multp command on the first target with
	/// anchor type b; any other [0] keeps a zero offset. For "2_3" the forwarded argument is
	/// "you_20_60_3_b".
	/// </summary>
	private bool cmd_senjyutp(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
		string a;
		if ((a = array[0]) != null)
		{
			if (!(a == "0"))
			{
				if (!(a == "1"))
				{
					if (!(a == "2"))
					{
						if (!(a == "3"))
						{
							if (a == "4")
							{
								zero_VECTOR.x = -16f;
								zero_VECTOR.y = -40f;
							}
						}
						else
						{
							zero_VECTOR.x = -60f;
							zero_VECTOR.y = 40f;
						}
					}
					else
					{
						zero_VECTOR.x = 20f;
						zero_VECTOR.y = 60f;
					}
				}
				else
				{
					zero_VECTOR.x = -70f;
					zero_VECTOR.y = -30f;
				}
			}
			else
			{
				zero_VECTOR.x = 40f;
				zero_VECTOR.y = 0f;
			}
		}
		string arg2 = string.Concat(new string[]
		{
			"you_",
			zero_VECTOR.x.ToString(),
			"_",
			zero_VECTOR.y.ToString(),
			"_",
			array[1],
			"_b"
		});
		this.AddCommand("multp", arg2);
		return true;
	}

	/// <summary>
	/// Starts the two-member palette roll: resets the shared roll counter, records the first two
	/// casters as members paired by position with _use_spell, and queues mulpal2calc.
	/// </summary>
	private bool cmd_multi_pr2_init(string arg)
	{
		this.pal_roll_cnt = 0;
		this.m_cmds.Add("mulpal2calc");
		this.m_cmds_arg.Add(arg);
		this.spell_fusion2_member[0] = this.m_cmd_task[this.m_act_cnt]._me[0];
		this.spell_fusion2_member[1] = this.m_cmd_task[this.m_act_cnt]._me[1];
		return true;
	}

	/// <summary>
	/// Each call is one roll step; field [2] is the step count. With 5, calls 1 to 4 roll each
	/// spell's palette once and return false, and call 5 restores the members and returns true. A
	/// count of 1 or less restores on the first call.
	/// </summary>
	private bool cmd_multi_pr2(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int[] array2 = new int[2];
		array2[0] = this.m_cmd_task[this.m_act_cnt]._use_spell[0];
		array2[1] = this.m_cmd_task[this.m_act_cnt]._use_spell[1];
		int num = int.Parse(array[2]);
		this.pal_roll_cnt++;
		if (this.pal_roll_cnt < num)
		{
			for (int i = 0; i < array2.Length; i++)
			{
				// array3 is a copy of palroll, so every entry reads the old palette. Entries 0, 2
				// and 3 stay fixed, 4 through 15 shift down one, 1 takes the old 4, and 15 takes
				// the old 1.
				Color32[] array3 = (Color32[])this.palroll[array2[i]].Clone();
				for (int j = 0; j < 16; j++)
				{
					if (j == 0 || j == 2 || j == 3)
					{
						array3[j] = this.palroll[array2[i]][j];
					}
					else if (j == 1)
					{
						array3[1] = this.palroll[array2[i]][4];
					}
					else if (j == 15)
					{
						array3[15] = this.palroll[array2[i]][1];
					}
					else
					{
						array3[j] = this.palroll[array2[i]][j + 1];
					}
				}
				// Slots 1 and 4 to 15 form a 13-slot cycle, so a palette returns to its starting
				// order after 13 steps; storing the rolled copy makes the next step continue from
				// it.
				this.palroll[array2[i]] = array3;
				// Members drawn as shadows show a single shadow colour derived from the spell
				// instead of the palette.
				if (!this.m_is_shadow_draw_flag[this.spell_fusion2_member[i]])
				{
					BattleEffect.m_party_ch[this.spell_fusion2_member[i]].m_img.SetPalette(this.palroll[array2[i]]);
				}
				if (this.m_is_shadow_draw_flag[this.spell_fusion2_member[i]])
				{
					this.m_shadow_tex_color[this.spell_fusion2_member[i]] = this.GetShadowColor(array2[i]);
				}
			}
		}
		else
		{
			// Finishing restores each member: shadow-drawn members go back to black and others get
			// their state palette from GetOnStatePalette, while palroll itself keeps its rolled
			// order.
			for (int k = 0; k < this.spell_fusion2_member.Length; k++)
			{
				if (this.m_is_shadow_draw_flag[this.spell_fusion2_member[k]])
				{
					this.m_shadow_tex_color[this.spell_fusion2_member[k]] = Color.black;
				}
				else
				{
					Color32[] onStatePalette = this.GetOnStatePalette(this.spell_fusion2_member[k], true);
					BattleEffect.m_party_ch[this.spell_fusion2_member[k]].m_img.SetPalette(onStatePalette);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Three-member form of cmd_multi_pr2_init, recording the first three casters and queueing
	/// mulpal3calc.
	/// </summary>
	private bool cmd_multi_pr3_init(string arg)
	{
		this.pal_roll_cnt = 0;
		this.m_cmds.Add("mulpal3calc");
		this.m_cmds_arg.Add(arg);
		this.spell_fusion3_member[0] = this.m_cmd_task[this.m_act_cnt]._me[0];
		this.spell_fusion3_member[1] = this.m_cmd_task[this.m_act_cnt]._me[1];
		this.spell_fusion3_member[2] = this.m_cmd_task[this.m_act_cnt]._me[2];
		return true;
	}

	/// <summary>
	/// Same roll as cmd_multi_pr2 over three spells and members, except the step count is read from
	/// field [3].
	/// </summary>
	private bool cmd_multi_pr3(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int[] array2 = new int[3];
		array2[0] = this.m_cmd_task[this.m_act_cnt]._use_spell[0];
		array2[1] = this.m_cmd_task[this.m_act_cnt]._use_spell[1];
		array2[2] = this.m_cmd_task[this.m_act_cnt]._use_spell[2];
		int num = int.Parse(array[3]);
		this.pal_roll_cnt++;
		if (this.pal_roll_cnt < num)
		{
			for (int i = 0; i < array2.Length; i++)
			{
				Color32[] array3 = (Color32[])this.palroll[array2[i]].Clone();
				for (int j = 0; j < 16; j++)
				{
					if (j == 0 || j == 2 || j == 3)
					{
						array3[j] = this.palroll[array2[i]][j];
					}
					else if (j == 1)
					{
						array3[1] = this.palroll[array2[i]][4];
					}
					else if (j == 15)
					{
						array3[15] = this.palroll[array2[i]][1];
					}
					else
					{
						array3[j] = this.palroll[array2[i]][j + 1];
					}
				}
				this.palroll[array2[i]] = array3;
				if (!this.m_is_shadow_draw_flag[this.spell_fusion3_member[i]])
				{
					BattleEffect.m_party_ch[this.spell_fusion3_member[i]].m_img.SetPalette(this.palroll[array2[i]]);
				}
				if (this.m_is_shadow_draw_flag[this.spell_fusion3_member[i]])
				{
					this.m_shadow_tex_color[this.spell_fusion3_member[i]] = this.GetShadowColor(array2[i]);
				}
			}
		}
		else
		{
			for (int k = 0; k < this.spell_fusion3_member.Length; k++)
			{
				if (this.m_is_shadow_draw_flag[this.spell_fusion3_member[k]])
				{
					this.m_shadow_tex_color[this.spell_fusion3_member[k]] = Color.black;
				}
				else
				{
					Color32[] onStatePalette = this.GetOnStatePalette(this.spell_fusion3_member[k], true);
					BattleEffect.m_party_ch[this.spell_fusion3_member[k]].m_img.SetPalette(onStatePalette);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Prepares a copy of the first caster in avatar slot [0]. The copy uses the caster's object
	/// number and an alpha-changed copy of its palette, and starts 68 units (60 + 8) left of the
	/// caster at the same y. It draws at priority 5001 before genjitucalc is queued.
	/// mul_mv_cnt[slot] serves as its tick counter, shared with the multi-move counters for the
	/// same index.
	/// </summary>
	private bool cmd_genjitu_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		int mine = this.m_cmd_task[this.m_act_cnt]._me[0];
		Color32[] copyPalette = this.GetCopyPalette(mine);
		Color32[] alphaChangePalette = this.GetAlphaChangePalette(copyPalette, BattleEffect.ShadowCloningType.OwnMovement);
		this.mul_mv_cnt[num] = 0;
		BattleEffect.m_ava[num].avatar.Init(BattleEffect.m_party_ch[mine].m_obj_no);
		BattleEffect.m_ava[num].now_pos = new Vector2(this.m_position[mine].x - 60f - 8f, this.m_position[mine].y);
		BattleEffect.m_ava[num].before_pos = BattleEffect.m_ava[num].now_pos;
		BattleEffect.m_ava[num].avatar.SetPriority(5001);
		BattleEffect.m_ava[num].avatar.m_img.SetPalette(alphaChangePalette);
		this.m_cmds.Add("genjitucalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Runs a fixed timeline on mul_mv_cnt[slot]. At ticks 1, 10, 13, 16 and 19 it sets the copy's
	/// shape and, except at tick 1, the caster's shape, and every tick up to 29 redraws the copy in
	/// place and returns false. Ticks 30 to 42 slide the copy from before_pos toward the caster's
	/// current x in steps of 1/14, drawing only on even ticks. Tick 43 and later return true.
	/// </summary>
	private bool cmd_genjitu(string arg)
	{
		int num = 14;
		int num2 = 29;
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num3 = battleAction._me[0];
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num4 = int.Parse(array[0]);
		this.mul_mv_cnt[num4]++;
		int num5 = this.mul_mv_cnt[num4];
		if (num5 != 1)
		{
			if (num5 != 10)
			{
				if (num5 != 13)
				{
					if (num5 != 16)
					{
						if (num5 != 19)
						{
							if (num2 < this.mul_mv_cnt[num4])
							{
								if (this.mul_mv_cnt[num4] < num2 + num)
								{
									// At tick 36 the copy is 7/14 of the way, halfway, from
									// before_pos to the caster; y never changes.
									float num6 = (this.m_position[num3].x - BattleEffect.m_ava[num4].before_pos.x) / (float)num;
									BattleEffect.m_ava[num4].now_pos.x = BattleEffect.m_ava[num4].before_pos.x + num6 * (float)(this.mul_mv_cnt[num4] - num2);
									if (this.mul_mv_cnt[num4] % 2 == 0)
									{
										BattleEffect.m_ava[num4].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[num4].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[num4].now_pos.y), this.genjituMirrorShape, 0);
									}
									return false;
								}
								return true;
							}
						}
						else
						{
							this.genjituMirrorShape = 9;
							this.m_shape[num3] = 6;
						}
					}
					else
					{
						this.genjituMirrorShape = 1;
						this.m_shape[num3] = 2;
					}
				}
				else
				{
					this.genjituMirrorShape = 7;
					this.m_shape[num3] = 10;
				}
			}
			else
			{
				this.genjituMirrorShape = 4;
				this.m_shape[num3] = 5;
			}
		}
		else
		{
			this.genjituMirrorShape = 44;
		}
		BattleEffect.m_ava[num4].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[num4].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[num4].now_pos.y), this.genjituMirrorShape, 0);
		return false;
	}

	private bool cmd_jibasiri_init(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = 0;
		// Field [0] equal to 1 selects dmg_078 sprites with 20 per line, priority 5000 and
		// converging lines; anything else selects dmg_096 with 10 per line, priority 2651 and
		// parallel lines.
		bool flag = int.TryParse(array[0], out num) && num == 1;
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int num2 = battleAction._me[battleAction._me.Count - 1];
		int num3 = battleAction._you[battleAction._you.Count - 1];
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = num2;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		battleEffectEvangelion.isReturnOriginalPos = true;
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion2 = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion2.idx = num3;
		battleEffectEvangelion2.nullPosType = BattleEffect.NullPosType.B;
		battleEffectEvangelion2.isReturnOriginalPos = true;
		Vector2 a = Vector2.zero;
		// The line source is the last caster's B anchor in the 20-per-line form, otherwise the
		// first caster's position moved -20 in y.
		if (flag)
		{
			a = this.GetNullPos(battleEffectEvangelion, true, 0);
		}
		else
		{
			a = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 20f);
		}
		Vector2 vector = this.GetNullPos(battleEffectEvangelion2, true, 0);
		// Extends the target point along the unit vector until it leaves the 960 by 540 area. The
		// distance to the x edge and to the y edge in the direction of travel is divided by the
		// matching component, and the smaller gives the first edge hit, plus 2 units. From (600,
		// 300) with direction (0.8, 0.6), x gives 360 / 0.8 = 450 and y gives 240 / 0.6 = 400, so
		// the end is 402 units on, near (922, 541).
		Vector2 unitVector = this.GetUnitVector(vector, a);
		float num4 = (unitVector.x < 0f) ? 0f : 960f;
		float num5 = (unitVector.y < 0f) ? 0f : 540f;
		float num6 = Mathf.Abs(num4 - vector.x);
		float num7 = Mathf.Abs(num5 - vector.y);
		float num8 = num6 / Mathf.Abs(unitVector.x);
		float num9 = num7 / Mathf.Abs(unitVector.y);
		float num10 = (num8 < num9) ? num8 : num9;
		vector += unitVector * (num10 + 2f);
		Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
		Vector2[] array2 = new Vector2[]
		{
			new Vector2(0f, 0f),
			new Vector2(0f, -30f),
			new Vector2(0f, 30f)
		};
		this.eff_mv_cnt = 0;
		Vector2 vector2 = vector - a;
		// Sprites live at multi_sso[20 + line * count + j], slots 20 to 49 or 20 to 79. Each line
		// steps evenly from the source, with sprite j at (j + 1) / count of the way, so the last
		// sprite sits on the end point.
		for (int i = 0; i < 3; i++)
		{
			int num11 = (!flag) ? 10 : 20;
			for (int j = 0; j < num11; j++)
			{
				this.multi_sso[20 + i * num11 + j] = new BattleEffect.SSObject();
				BattleEffect.SSObject sSObject = this.multi_sso[20 + i * num11 + j];
				if (flag)
				{
					sSObject.Load("effect/dmg_078_grandcraws.ssb", true);
				}
				else
				{
					sSObject.Load("effect/dmg_096_jibasiri.ssb", true);
				}
				zero_VECTOR = vector2 / (float)num11;
				// In the 20-per-line form the side offset tapers from 1 at j = 0 to 0 at j = 19
				// (about 0.47 at j = 10), so the outer lines meet at the end point; the other form
				// keeps them parallel.
				float d = (!flag) ? 1f : (-1f / (float)(num11 - 1) * (float)j + 1f);
				sSObject.SetPos(a + d * array2[i] + zero_VECTOR * (float)(j + 1));
				// Only "0" keeps the normal facing; "1" and any other value mirror the sprites in
				// x.
				if (array[0] == "0")
				{
					sSObject.SetScale(1f, 1f);
				}
				else
				{
					sSObject.SetScale(-1f, 1f);
				}
				sSObject.SetPriority((!flag) ? 2651 : 5000);
				// All sprites start hidden and play once; cmd_jibasiri reveals them in a staggered
				// order.
				sSObject.SetVisible(false);
				sSObject.SetLoop(false);
			}
		}
		this.delay = 0;
		this.m_cmds.Add("jibasiricalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	private bool cmd_jibasiri(string arg)
	{
		string[] array = arg.Split(new char[]
		{
			'_'
		});
		int num = 0;
		bool flag = int.TryParse(array[0], out num) && num == 1;
		int num2 = (!flag) ? 10 : 20;
		if (this.eff_mv_cnt % 2 == 0)
		{
			if (this.delay < 3)
			{
				this.delay++;
			}
			for (int i = 0; i < this.delay; i++)
			{
				int num3 = 20 + i * num2 + this.eff_mv_cnt / 2 - i;
				if (this.multi_sso[num3].IsAlive())
				{
					this.multi_sso[num3].SetVisible(true);
					this.multi_sso[num3].PlayBattleEff(0);
				}
			}
		}
		if (this.eff_mv_cnt < 2 * num2 - 1)
		{
			this.eff_mv_cnt++;
		}
		// Sprites that have finished playing are hidden and terminated as soon as they end.
		for (int j = 0; j < num2 * 3 - 1; j++)
		{
			if (this.multi_sso[20 + j].IsAlive() && this.multi_sso[20 + j].IsVisible() && this.multi_sso[20 + j].IsEnd())
			{
				this.multi_sso[20 + j].SetVisible(false);
				this.multi_sso[20 + j].Term();
			}
		}
		if (!this.multi_sso[20 + num2 * 3 - 3].IsAlive())
		{
			int[] array2 = new int[]
			{
				20 + num2 * 2 - 1,
				20 + num2 * 3 - 2,
				20 + num2 * 3 - 1
			};
			foreach (int num4 in array2)
			{
				if (this.multi_sso[num4] != null && this.multi_sso[num4].IsAlive())
				{
					this.multi_sso[num4].SetVisible(false);
					this.multi_sso[num4].Term();
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Plays one sprite once in multi_sso[0] near the first target's party position, offset by (9 +
	/// 5 - 20, -22 + 10 - 20) = (-6, -32), and queues blesscalc to wait for it.
	/// </summary>
	private bool cmd_bless_init(string arg)
	{
		this.multi_sso[0] = new BattleEffect.SSObject();
		this.multi_sso[0].Load("effect/dmg_253_kizugusuri2.ssb", true);
		this.multi_sso[0].SetPos((float)(this.partypos[this.m_cmd_task[this.m_act_cnt]._you[0]].x + 9 + 5 - 20), (float)(this.partypos[this.m_cmd_task[this.m_act_cnt]._you[0]].y - 22 + 10 - 20));
		this.multi_sso[0].SetScale(1f, 1f);
		this.multi_sso[0].SetVisible(true);
		this.multi_sso[0].SetLoop(false);
		this.multi_sso[0].PlayBattleEff(0);
		this.m_cmds.Add("blesscalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Returns false until the sprite ends, then hides and terminates it.
	/// </summary>
	private bool cmd_bless(string arg)
	{
		if (this.multi_sso[0].IsEnd())
		{
			this.multi_sso[0].SetVisible(false);
			this.multi_sso[0].Term();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lowers the draw priority of everyone outside the current action to 2619: party members by
	/// their list index and monsters by index + 10, the id form used in _me and _you.
	/// </summary>
	private bool cmd_priority_down(string arg)
	{
		for (int i = 0; i < BattleEffect.m_party_ch.Count; i++)
		{
			if (!this.m_cmd_task[this.m_act_cnt]._me.Contains(i) && !this.m_cmd_task[this.m_act_cnt]._you.Contains(i))
			{
				BattleEffect.m_party_ch[i].SetPriority(2619);
			}
		}
		for (int j = 0; j < this.m_monsters.Count; j++)
		{
			if (!this.m_cmd_task[this.m_act_cnt]._me.Contains(j + 10) && !this.m_cmd_task[this.m_act_cnt]._you.Contains(j + 10))
			{
				this.m_monsters[j].SetPriority(2619);
			}
		}
		return true;
	}

	/// <summary>
	/// Sets the same bystanders to fixed values, 2655 for party members and 2652 for monsters,
	/// rather than to any saved priority.
	/// </summary>
	private bool cmd_priority_return(string arg)
	{
		for (int i = 0; i < BattleEffect.m_party_ch.Count; i++)
		{
			if (!this.m_cmd_task[this.m_act_cnt]._me.Contains(i) && !this.m_cmd_task[this.m_act_cnt]._you.Contains(i))
			{
				BattleEffect.m_party_ch[i].SetPriority(2655);
			}
		}
		for (int j = 0; j < this.m_monsters.Count; j++)
		{
			if (!this.m_cmd_task[this.m_act_cnt]._me.Contains(j + 10) && !this.m_cmd_task[this.m_act_cnt]._you.Contains(j + 10))
			{
				this.m_monsters[j].SetPriority(2652);
			}
		}
		return true;
	}

	/// <summary>
	/// Sends each affected target toward a random point on one of the four edges of the 960 by 540
	/// area and records its start. Targets are skipped when missed, when they are the first caster,
	/// or, for monster skills 89 and 110, when IsMikiri holds or the hit is invalid.
	/// </summary>
	private bool cmd_random_move_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		System.Collections.Generic.List<int> you = battleAction._you;
		for (int i = 0; i < you.Count; i++)
		{
			int num = you[i];
			if (battleAction._miss[i])
			{
				continue;
			}
			if (battleAction._me[0] == num)
			{
				continue;
			}
			if (this.IsMonsterSkill(battleAction._animationType) && (battleAction._skill_id == 89 || battleAction._skill_id == 110))
			{
				if (this.IsMikiri(num) || battleAction._is_invalid[i])
				{
					continue;
				}
			}
			// Integer Random.Range excludes its upper bound, so this picks a side from 0 to 3:
			// left, right, top or bottom edge, with the other coordinate random.
			int num2 = UnityEngine.Random.Range(0, 4);
			// Party members (ids below 10) switch to shape 27, or 8 when shielded; monsters keep
			// their shape.
			if (num < 10)
			{
				this.m_shape[num] = 27;
				if (battleAction._shield.Contains(num))
				{
					this.m_shape[num] = 8;
				}
			}
			switch (num2)
			{
			case 0:
				this.tgt_pos[num].x = 0f;
				this.tgt_pos[num].y = UnityEngine.Random.Range(0f, 540f);
				break;
			case 1:
				this.tgt_pos[num].x = 960f;
				this.tgt_pos[num].y = UnityEngine.Random.Range(0f, 540f);
				break;
			case 2:
				this.tgt_pos[num].y = 0f;
				this.tgt_pos[num].x = UnityEngine.Random.Range(0f, 960f);
				break;
			case 3:
				this.tgt_pos[num].y = 540f;
				this.tgt_pos[num].x = UnityEngine.Random.Range(0f, 960f);
				break;
			}
			this.start_pos[num] = this.m_position[num];
		}
		this.mv_tgt_cnt = 0;
		this.m_cmds.Add("randommvcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Moves targets in legs of six ticks; arg is the number of legs. Each tick adds one sixth of
	/// (target - leg start), and every sixth tick starts a new leg from the current position. With
	/// arg 3, ticks 1 to 5 head toward the first edge and ticks 6 and 12 pick new edges. Tick 18
	/// heads home and arrives at tick 23, and tick 24 snaps home and returns true.
	/// </summary>
	private bool cmd_random_move(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		System.Collections.Generic.List<int> you = battleAction._you;
		int num = int.Parse(arg);
		this.mv_tgt_cnt++;
		// The final snap skips the caster and, for skills 89 and 110, Mikiri or invalid targets,
		// but not missed targets, so those are also placed at their party home.
		if (this.mv_tgt_cnt >= (num + 1) * 6)
		{
			for (int i = 0; i < you.Count; i++)
			{
				int num2 = you[i];
				if (battleAction._me[0] == num2)
				{
					continue;
				}
				if (this.IsMonsterSkill(battleAction._animationType) && (battleAction._skill_id == 89 || battleAction._skill_id == 110))
				{
					if (this.IsMikiri(num2) || battleAction._is_invalid[i])
					{
						continue;
					}
				}
				this.m_position[num2] = new Vector2((float)this.partypos[num2].x, (float)this.partypos[num2].y);
			}
			return true;
		}
		for (int j = 0; j < you.Count; j++)
		{
			int num3 = you[j];
			if (battleAction._miss[j])
			{
				continue;
			}
			if (battleAction._me[0] == num3)
			{
				continue;
			}
			if (this.IsMonsterSkill(battleAction._animationType) && (battleAction._skill_id == 89 || battleAction._skill_id == 110))
			{
				if (this.IsMikiri(num3) || battleAction._is_invalid[j])
				{
					continue;
				}
			}
			if (this.mv_tgt_cnt % 6 == 0)
			{
				// Case 0 targets the left edge, or the right edge when the previous target was
				// already at x = 0; cases 1 to 3 do the same for the right, top and bottom edges.
				int num4 = UnityEngine.Random.Range(0, 4);
				// The tick equal to arg * 6 forces case 4, the party home, so the last leg
				// returns.
				if (this.mv_tgt_cnt == num * 6)
				{
					num4 = 4;
				}
				switch (num4)
				{
				case 0:
					if (this.tgt_pos[num3].x == 0f)
					{
						this.tgt_pos[num3].x = 960f;
					}
					else
					{
						this.tgt_pos[num3].x = 0f;
					}
					this.tgt_pos[num3].y = UnityEngine.Random.Range(0f, 540f);
					break;
				case 1:
					if (this.tgt_pos[num3].x == 960f)
					{
						this.tgt_pos[num3].x = 0f;
					}
					else
					{
						this.tgt_pos[num3].x = 960f;
					}
					this.tgt_pos[num3].y = UnityEngine.Random.Range(0f, 540f);
					break;
				case 2:
					if (this.tgt_pos[num3].y == 0f)
					{
						this.tgt_pos[num3].y = 540f;
					}
					else
					{
						this.tgt_pos[num3].y = 0f;
					}
					this.tgt_pos[num3].x = UnityEngine.Random.Range(0f, 960f);
					break;
				case 3:
					if (this.tgt_pos[num3].y == 540f)
					{
						this.tgt_pos[num3].y = 0f;
					}
					else
					{
						this.tgt_pos[num3].y = 540f;
					}
					this.tgt_pos[num3].x = UnityEngine.Random.Range(0f, 960f);
					break;
				case 4:
					this.tgt_pos[num3].x = (float)this.partypos[num3].x;
					this.tgt_pos[num3].y = (float)this.partypos[num3].y;
					break;
				}
				this.start_pos[num3] = this.m_position[num3];
			}
			// The step is fixed per leg from its start, so after six ticks the target sits exactly
			// on tgt_pos.
			float x = (this.tgt_pos[num3].x - this.start_pos[num3].x) / 6f;
			float y = (this.tgt_pos[num3].y - this.start_pos[num3].y) / 6f;
			this.m_position[num3].x = this.m_position[num3].x + x;
			this.m_position[num3].y = this.m_position[num3].y + y;
		}
		return false;
	}
}
