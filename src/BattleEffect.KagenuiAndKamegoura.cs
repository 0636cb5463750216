/*
 * Plays a series of battle effect commands, most split into an init step and a calc step. Each
 * init reads the current BattleAction at m_cmd_task[m_act_cnt] and sets up sprites, positions or
 * raster parameters in shared fields. It then queues its calc step by appending a command name to
 * m_cmds and its argument to m_cmds_arg, which keeps the two lists index-aligned. Each calc
 * returns false until its motion or animation is done, then releases its sprite or raster, or
 * snaps to the final position, and returns true. Indices in _me and _you below 10 take the party
 * branch, and 10 or more take the monster branch, where num % 10 indexes m_monsters. Fields such
 * as spos, epos, mv_cnt, eff_mv_cnt and btlEff[0] are shared by several commands, so each init
 * must run before its calc and overlapping runs would overwrite each other.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BattleEffect
	{
		/// <summary>
		/// Polls only the first target's hikariEff entry. Once that entry has ended, every target's
		/// entry is terminated and cleared, SoundManager.StopSE is called and an "end" command is
		/// queued. Until then it returns false and changes nothing.
		/// </summary>
		private bool cmd_hikaeff_calc()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			List<int> value = battleAction._you;
			if (this.hikariEff[value[0]].IsEnd())
			{
				for (int i = 0; i < value.Count; i++)
				{
					int num = value[i];
					this.hikariEff[num].Term();
					this.hikariEff[num] = null;
				}
				SoundManager.StopSE();
				this.m_cmds.Add("end");
				this.m_cmds_arg.Add(string.Empty);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Finishes in a single call. Each party-side target (index below 10) whose
		/// BattleWork.is_player_live flag is false gets shape 6; monster-side indices are skipped
		/// before the flag is read.
		/// </summary>
		private bool cmd_sannsukumi()
		{
			List<int> value = this.m_cmd_task[this.m_act_cnt]._you;
			for (int i = 0; i < value.Count; i++)
			{
				if (10 > value[i])
				{
					if (!BattleWork.is_player_live[value[i]])
					{
						this.m_shape[value[i]] = 6;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Prepares a move of the actor from where it stands to a point chosen by the first '_'
		/// field of arg. It then queues centermvcalc with the same arg, so the calc step can read
		/// the remaining fields.
		/// </summary>
		private bool cmd_centermv_init(string arg)
		{
			// When CanMvWithGweingKyoutou rejects arg, this returns true without queueing
			// centermvcalc, so the move is skipped entirely.
			if (!this.CanMvWithGweingKyoutou(arg))
			{
				return true;
			}
			string[] array = arg.Split(new char[]
			{
				'_'
			});
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			int num2 = battleAction._you[0];
			// The height used below comes from the actor's own unit. unit_id % 10 picks a
			// BattleWork.monster_list entry, and that entry's _id indexes monsterSize; for
			// example, unit_id 23 uses entry 3.
			int unit_id = GameCore.m_battle._unit_all[num]._unit_id;
			int num3 = unit_id % 10;
			int id = BattleWork.monster_list[num3]._id;
			Vector2 vector = BattleWork.monsterSize[id];
			// "me" and "you" fix x at 480 and take y from the actor's or the target's party
			// position. "you" and "ce" add half that height, and "ce" centres on (480, 270). Any
			// other value sends the actor back to its own party position.
			switch (array[0])
			{
			case "me":
				this.epos = new Vector2(480f, (float)this.partypos[num].y);
				break;
			case "you":
				this.epos = new Vector2(480f, (float)this.partypos[num2].y + vector.y / 2f);
				break;
			case "ce":
				this.epos = new Vector2(480f, 270f + vector.y / 2f);
				break;
			default:
				this.epos = new Vector2((float)this.partypos[num].x, (float)this.partypos[num].y);
				break;
			}
			// The start is the actor's current m_position, not its party position, so a move begun
			// mid-animation continues from where the actor is. mv_cnt restarts at 0 because the
			// calc step counts up from it.
			this.spos = this.m_position[num];
			this.mv_cnt = 0;
			this.m_cmds.Add("centermvcalc");
			this.m_cmds_arg.Add(arg);
			return true;
		}
		/// <summary>
		/// Reads arg fields 1 to 4 as frame count, final x offset, final y offset and arc height,
		/// so arg needs at least five '_' separated fields or parsing throws. The per-frame steps
		/// come from GetDistanceXPerFrame and GetDistanceYPerFrame, which take the same offsets.
		/// </summary>
		private bool cmd_centermv_calc(string arg)
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			string[] array = arg.Split(new char[]
			{
				'_'
			});
			int count = int.Parse(array[1]);
			float num2 = float.Parse(array[2]);
			float num3 = float.Parse(array[3]);
			float num4 = float.Parse(array[4]);
			float distanceXPerFrame = this.GetDistanceXPerFrame(this.epos.x, this.spos.x, count, num2);
			float distanceYPerFrame = this.GetDistanceYPerFrame(this.epos.y, this.spos.y, count, num3);
			Vector2 a = Vector2.zero;
			this.mv_cnt++;
			if (this.mv_cnt <= count)
			{
				a.x = distanceXPerFrame * (float)this.mv_cnt;
				a.y = distanceYPerFrame * (float)this.mv_cnt;
				// The sine term is 0 at the first and last frame and largest halfway, which bends
				// the path into an arc. With count 8 and height 20, frame 4 subtracts sin(pi/2) *
				// 20 = 20 from y.
				a.y -= Mathf.Sin(3.1415927f / (float)count * (float)this.mv_cnt) * num4;
				this.m_position[num] = new Vector2(this.spos.x + a.x, this.spos.y + a.y);
			}
			else
			{
				// The call after the last frame snaps to epos plus the offsets and finishes, so
				// the move takes count + 1 calls.
				this.m_position[num] = new Vector2(this.epos.x + num2, this.epos.y + num3);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Shows a sword effect at scale 2.25, 22 units above the actor, playing the animation that
		/// GetDispKenAnimNo picks for the first spell. It also resets the counter that scarecalc
		/// uses to hold that animation.
		/// </summary>
		private bool cmd_scare_init()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._use_spell[0];
			int dispKenAnimNo = this.GetDispKenAnimNo(num);
			int num2 = battleAction._me[0];
			this.multi_sso[0] = new BattleEffect.SSObject();
			this.multi_sso[0].Load("effect/wpn_062_sword.ssb", true);
			this.multi_sso[0].SetPriority(PRIORITY_BATTLE_CHARA);
			this.multi_sso[0].SetScale(2.25f, 2.25f);
			this.multi_sso[0].SetPos(this.m_position[num2].x, this.m_position[num2].y - 22f);
			this.multi_sso[0].PlayBattleEff(dispKenAnimNo);
			this.multi_sso[0].SetVisible(true);
			this.scareVoiceCounter = 0;
			this.m_cmds.Add("scarecalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		/// <summary>
		/// The counter is incremented before the comparison, so the animation is pinned to frame 4
		/// for scareTerm - 1 calls and only then plays on. The sprite is released once it reports
		/// that it has ended.
		/// </summary>
		private bool cmd_scare_calc()
		{
			this.scareVoiceCounter++;
			if (this.scareVoiceCounter < this.scareTerm)
			{
				this.multi_sso[0].SetCurFrame(4);
			}
			if (this.multi_sso[0].IsEnd())
			{
				this.multi_sso[0].SetVisible(false);
				this.multi_sso[0].Term();
				this.multi_sso[0] = null;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Only a monster target gets the raster effect: it is added to m_raster_target_idx_list,
		/// its shadow alpha is set to 0 and kassatucalc is queued. A party target only waits 32
		/// frames.
		/// </summary>
		private bool cmd_kassatu_init()
		{
			this.kassatux = new Vector4(MAX_HEAT_X_PARAM, 0f, 0f, 0f);
			this.kassatuy = new Vector4(1f, 0f, 0f, 0f);
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._you[0];
			if (num >= 10)
			{
				// monsterSize is indexed here by m_monster_id - 1. The target's height is
				// truncated to int and compared with the MONSTER_ID_SUISYOURYUU entry; when that
				// reference is no taller, the vertical raster goal becomes KASSATU_DST_Y_Y instead
				// of -0.05.
				int num2 = this.m_monsters[num % 10].m_monster_id - 1;
				this.m_raster_target_idx_list.Add(num % 10);
				this.SetPriorRasterPreference(BattleEffect.EffectRasterType.KASSATU_JYUURYOKUHA);
				this.kassatuCounter = 0;
				this.m_monsters[num % 10].SetShadowAlpha(0f);
				this.kassatuMode = BattleEffect.KassatuMode.Go;
				this.kassatuParamYY = -0.05f;
				Vector2 vector = BattleWork.monsterSize[num2];
				Vector2 vector2 = BattleWork.monsterSize[MONSTER_ID_SUISYOURYUU];
				if ((int)vector2.y <= (int)vector.y)
				{
					this.kassatuParamYY = KASSATU_DST_Y_Y;
				}
				this.m_cmds.Add("kassatucalc");
				this.m_cmds_arg.Add(string.Empty);
				return true;
			}
			this.SetWaitFrame(32);
			return true;
		}
		/// <summary>
		/// Animates the raster in two halves. Go runs on counters 1 to 15, lerping the Y scale from
		/// 1.95 to KASSATU_SCL_DST_Y and the raster offsets from 0 to their goals; counter 16 snaps
		/// to the goals and restarts the count. Back lerps the same values in reverse on counters 1
		/// to 16. Counter 17 clears the raster, restores the default monster scale and finishes, 33
		/// calls in all.
		/// </summary>
		private bool cmd_kassatu_calc()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._you[0];
			this.kassatuCounter++;
			// kassatux.z grows by KASSATU_PARAM_X_Z on every call in both phases. It returns to 0
			// only when init rebuilds kassatux.
			this.kassatux.z = this.kassatux.z + KASSATU_PARAM_X_Z;
			// Progress is counter / SCAPEGOAT_WIDTH. Mathf.Lerp clamps this to 0..1, so once the
			// counter passes SCAPEGOAT_WIDTH the values stay at their end points until the phase
			// switches.
			float num2 = (float)this.kassatuCounter / SCAPEGOAT_WIDTH;
			switch (this.kassatuMode)
			{
			case BattleEffect.KassatuMode.Go:
				if (this.kassatuCounter < 16)
				{
					this.kassatuScaleY = Mathf.Lerp(1.95f, KASSATU_SCL_DST_Y, num2);
					this.kassatux.y = Mathf.Lerp(0f, KASSATU_DST_X_Y, num2);
					this.kassatuy.y = Mathf.Lerp(0f, this.kassatuParamYY, num2);
				}
				else
				{
					this.kassatuMode = BattleEffect.KassatuMode.Back;
					this.kassatux.y = KASSATU_DST_X_Y;
					this.kassatuy.y = this.kassatuParamYY;
					this.kassatuScaleY = KASSATU_SCL_DST_Y;
					this.kassatuCounter = 0;
				}
				break;
			case BattleEffect.KassatuMode.Back:
				if (this.kassatuCounter <= 16)
				{
					this.kassatuScaleY = Mathf.Lerp(KASSATU_SCL_DST_Y, 1.95f, num2);
					this.kassatux.y = Mathf.Lerp(KASSATU_DST_X_Y, 0f, num2);
					this.kassatuy.y = Mathf.Lerp(this.kassatuParamYY, 0f, num2);
				}
				else
				{
					this.kassatuMode = BattleEffect.KassatuMode.None;
					this.m_raster_target_idx_list.Clear();
					this.ResetPriorRasterPreference(BattleEffect.EffectRasterType.KASSATU_JYUURYOKUHA);
					this.m_monsters[num % 10].SetScale(Monster.SCALE_X, Monster.SCALE_Y);
					return true;
				}
				break;
			}
			// Runs on every unfinished call, so the monster's scale follows kassatuScaleY each
			// frame. The finishing call returns before this line and restores Monster.SCALE_X and
			// SCALE_Y instead.
			this.m_monsters[num % 10].SetScale(this.kassatuScaleX, this.kassatuScaleY);
			return false;
		}
		/// <summary>
		/// A party target gets no raster. If there is no actor, or the first actor is a monster, it
		/// finishes at once; otherwise it waits for two noukezuOneActFrame spans. A monster target
		/// gets the NOUKEZURI raster and queues noukezucalc.
		/// </summary>
		private bool cmd_noukezu_init()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._you[0];
			List<int> me_c = battleAction._me;
			if (num < 10)
			{
				if (me_c.Count == 0 || me_c[0] >= 10)
				{
					return true;
				}
				this.SetWaitFrame(this.noukezuOneActFrame * 2);
				return true;
			}
			this.m_raster_target_idx_list.Add(num % 10);
			this.SetPriorRasterPreference(BattleEffect.EffectRasterType.NOUKEZURI);
			this.noukezux = new Vector4(40f, 0f, 0f, 0f);
			this.noukezuy = Vector4.zero;
			this.noukezuCounter = 0;
			this.noukezuMode = BattleEffect.NoukezuMode.Go;
			this.m_cmds.Add("noukezucalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		/// <summary>
		/// Raises noukezux.y to 0.08 in noukezuOneActFrame equal steps, then lowers it back to 0 in
		/// the same number of steps, while noukezux.z grows by 0.009 each call. With
		/// noukezuOneActFrame 10, calls 1 to 10 add 0.008 each and call 11 switches to Back. Calls
		/// 12 to 21 subtract, and call 22 clears the raster and finishes.
		/// </summary>
		private bool cmd_noukezu_calc()
		{
			float num = 0.08f;
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num2 = battleAction._you[0];
			this.noukezuCounter++;
			this.noukezux.z = this.noukezux.z + 0.009f;
			switch (this.noukezuMode)
			{
			case BattleEffect.NoukezuMode.Go:
				if (this.noukezuCounter <= this.noukezuOneActFrame)
				{
					this.noukezux.y = this.noukezux.y + num / this.noukezuOneActFrame;
				}
				else
				{
					this.noukezux.y = num;
					this.noukezuMode = BattleEffect.NoukezuMode.Back;
					// Stepping the counter back by one means the Back window (counter up to twice
					// noukezuOneActFrame) holds exactly noukezuOneActFrame lowering calls after
					// the switch call.
					this.noukezuCounter--;
				}
				break;
			case BattleEffect.NoukezuMode.Back:
				if (this.noukezuCounter <= this.noukezuOneActFrame * 2)
				{
					this.noukezux.y = this.noukezux.y - num / this.noukezuOneActFrame;
					// Clamping keeps repeated float subtraction from leaving the offset below 0
					// before the Back window ends.
					if (this.noukezux.y <= 0f)
					{
						this.noukezux.y = 0f;
					}
				}
				else
				{
					this.noukezux.y = 0f;
					this.noukezuMode = BattleEffect.NoukezuMode.None;
					this.m_raster_target_idx_list.Clear();
					this.ResetPriorRasterPreference(BattleEffect.EffectRasterType.NOUKEZURI);
					return true;
				}
				break;
			}
			return false;
		}
		/// <summary>
		/// When every target is on the party side, it just waits REZONANCE_FRAME frames without a
		/// raster. The same happens when _you is empty, because All then returns true.
		/// </summary>
		private bool cmd_rezonance_init()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			List<int> you = battleAction._you;
			if (you.All((int a) => a < 10))
			{
				this.SetWaitFrame(REZONANCE_FRAME);
				return true;
			}
			this.SetPriorRasterPreference(BattleEffect.EffectRasterType.REZONANSU_WIIPU);
			for (int i = 0; i < you.Count; i++)
			{
				int num = you[i];
				// Targets that IsNoneRaster rejects are left out of the raster list, but the
				// raster preference is still set for the rest.
				if (!this.IsNoneRaster(num))
				{
					this.m_raster_target_idx_list.Add(num % 10);
				}
			}
			this.rezonanceX = new Vector4(40f, 0f, 0f, 0f);
			this.rezonanceY = Vector4.zero;
			this.rezonanceCounter = 0;
			this.rezonanceMode = BattleEffect.RezonanceMode.GO;
			this.m_cmds.Add("rezonancecalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		/// <summary>
		/// GO raises rezonanceX.y by 0.004 on counters 1 to 10, then on counter 11 snaps it to
		/// KASSATU_DST_X_Y and drops the counter to 9. WAIT holds until the counter reaches 52.
		/// BACK lowers the value by 0.004 on counters 53 to REZONANCE_FRAME and finishes on the
		/// next call. rezonanceX.z grows by 0.008 on every call.
		/// </summary>
		private bool cmd_rezonance_calc()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			List<int> value = battleAction._you;
			this.rezonanceCounter++;
			this.rezonanceX.z = this.rezonanceX.z + 0.008f;
			switch (this.rezonanceMode)
			{
			case BattleEffect.RezonanceMode.GO:
				if (this.rezonanceCounter <= 10)
				{
					this.rezonanceX.y = this.rezonanceX.y + 0.004f;
				}
				else
				{
					this.rezonanceX.y = KASSATU_DST_X_Y;
					this.rezonanceMode = BattleEffect.RezonanceMode.WAIT;
					this.rezonanceCounter -= 2;
				}
				break;
			case BattleEffect.RezonanceMode.WAIT:
				if (this.rezonanceCounter >= 52)
				{
					this.rezonanceMode = BattleEffect.RezonanceMode.BACK;
				}
				break;
			case BattleEffect.RezonanceMode.BACK:
				if (this.rezonanceCounter <= REZONANCE_FRAME)
				{
					this.rezonanceX.y = this.rezonanceX.y - 0.004f;
				}
				else
				{
					this.rezonanceMode = BattleEffect.RezonanceMode.None;
					this.rezonanceX.y = 0f;
					this.m_raster_target_idx_list.Clear();
					this.ResetPriorRasterPreference(BattleEffect.EffectRasterType.REZONANSU_WIIPU);
					return true;
				}
				break;
			}
			return false;
		}
		/// <summary>
		/// Plays the counter effect once at the first target's type B null position and queues
		/// countercalc. That step only waits for the animation to end before releasing btlEff[0].
		/// </summary>
		private bool cmd_counter_init()
		{
			BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._you[0];
			battleEffectEvangelion.idx = num;
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			Vector2 nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
			this.btlEff[0] = new BattleEffect.SSObject();
			this.btlEff[0].Load("effect/dmg_194_counter.ssb", true);
			this.btlEff[0].SetPos(nullPos.x, nullPos.y);
			this.btlEff[0].SetPriority(5000);
			this.btlEff[0].SetScale(1f, 1f);
			this.btlEff[0].SetVisible(true);
			this.btlEff[0].PlayBattleEff(0);
			this.m_cmds.Add("countercalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		private bool cmd_counter_calc()
		{
			if (this.btlEff[0].IsEnd())
			{
				this.btlEff[0].Term();
				this.btlEff[0] = null;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Fires an arrow sprite from the actor's type E null position toward the first target's
		/// type C null position. A monster actor mirrors the sprite with a negative x scale, unless
		/// SeparatedSupportArrow supplies a reversed scale for this action.
		/// </summary>
		private bool cmd_kagenui_init()
		{
			BattleEff.Support.SeparatedSupportArrow separatedSupportArrow = new BattleEff.Support.SeparatedSupportArrow();
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			List<int> you = battleAction._you;
			int num = battleAction._me[0];
			int num2 = battleAction._you[0];
			Vector2 zero = Vector2.zero;
			Vector2 zero2 = Vector2.zero;
			Vector2 zero3 = Vector2.zero;
			Vector2 zero4 = Vector2.zero;
			Vector2 zero5 = Vector2.zero;
			Vector2 b = Vector2.zero;
			BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
			zero2 = ((num < 10) ? new Vector2(0f, 22f) : new Vector2(5f, MUHYOU_ORITINAL_OFFSET));
			zero = ((num < 10) ? new Vector2(2.25f, 2.25f) : new Vector2(-2.25f, 2.25f));
			if (separatedSupportArrow.IsReverse(battleAction))
			{
				zero = separatedSupportArrow.GetRevScale(battleAction);
			}
			this.btlEff[0] = new BattleEffect.SSObject();
			this.btlEff[0].Load("effect/dmg_068_arrow.ssb", true);
			this.btlEff[0].SetPriority(5000);
			this.btlEff[0].SetScale(zero.x, zero.y);
			battleEffectEvangelion.idx = num;
			battleEffectEvangelion.offX = (int)zero2.x;
			battleEffectEvangelion.offY = (int)zero2.y;
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.E;
			zero5 = ((num < 10) ? this.GetNullPos(battleEffectEvangelion, true, 0) : this.GetNullPos(battleEffectEvangelion, false, 0));
			// Both branches pick the same end offset, so the target's side only changes which
			// GetNullPos flag is used and the final shift below.
			zero3 = ((num < 10) ? new Vector2(5f, MUHYOU_ORITINAL_OFFSET) : new Vector2(5f, MUHYOU_ORITINAL_OFFSET));
			battleEffectEvangelion.idx = num2;
			battleEffectEvangelion.offX = (int)zero3.x + INVERT_HANTEN;
			battleEffectEvangelion.offY = (int)zero3.y - 46;
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.C;
			b = ((num2 < 10) ? this.GetNullPos(battleEffectEvangelion, true, 0) : this.GetNullPos(battleEffectEvangelion, false, 0));
			// After the null position is found, a monster target is shifted by
			// SEPARATED_SUPPORT_ARROW_OFS and a party target by (-27, 7).
			if (10 <= num2)
			{
				b += this.SEPARATED_SUPPORT_ARROW_OFS;
			}
			else if (num2 < 10)
			{
				b += new Vector2(-27f, 7f);
			}
			this.eff_s = new Vector2(zero5.x, zero5.y);
			this.eff_e = new Vector2(b.x, b.y);
			this.btlEff[0].SetPos(this.eff_s.x, this.eff_s.y);
			this.btlEff[0].SetVisible(true);
			// Animation 0 plays when any entry of _miss is true, and 1 otherwise. kagenuicalc
			// reads the same flags to choose its path.
			this.btlEff[0].PlayBattleEff((this.m_cmd_task[this.m_act_cnt]._miss.Any(delegate(bool it)
			{
				bool flag = true;
				return it == flag;
			})) ? 0 : 1);
			this.eff_mv_cnt = 0;
			this.m_cmds.Add("kagenuicalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		/// <summary>
		/// Holds the arrow still for 4 calls, then moves it by a quarter of the start-to-end vector
		/// per step. On a hit (multiplier 1), calls 5 to 8 reach eff_e exactly. On a miss
		/// (multiplier 2), steps are doubled and run to call 16, ending at eff_s plus 6 times the
		/// vector, past the target. num4 is 0, so the sine term adds no arc.
		/// </summary>
		private bool cmd_kagenui_calc()
		{
			int num = 4;
			int num2 = 8;
			int num3 = num2 - num;
			float num4 = 0f;
			int num5 = 1;
			if (this.m_cmd_task[this.m_act_cnt]._miss.Any(delegate(bool it)
			{
				bool flag = true;
				return it == flag;
			}))
			{
				num5 = 2;
			}
			float num6 = (this.eff_e.x - this.eff_s.x) / (float)num3;
			float num7 = (this.eff_e.y - this.eff_s.y) / (float)num3;
			Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
			this.eff_mv_cnt++;
			if (this.eff_mv_cnt <= num)
			{
				return false;
			}
			if (this.eff_mv_cnt <= 8 * num5)
			{
				zero_VECTOR.x = num6 * (float)(this.eff_mv_cnt - num) * (float)num5;
				zero_VECTOR.y = num7 * (float)(this.eff_mv_cnt - num) * (float)num5;
				zero_VECTOR.y -= Mathf.Sin(3.1415927f / (float)num3 * (float)(this.eff_mv_cnt - num)) * num4;
				this.btlEff[0].SetPos(this.eff_s.x + zero_VECTOR.x, this.eff_s.y + zero_VECTOR.y);
			}
			else
			{
				// Only a hit snaps to eff_e; a missed arrow stays where its last step left it
				// while the animation finishes.
				if (num5 != 2)
				{
					this.btlEff[0].SetPos(this.eff_e.x, this.eff_e.y);
				}
				if (this.btlEff[0].IsEnd())
				{
					this.btlEff[0].SetVisible(false);
					this.btlEff[0].Term();
					this.btlEff[0] = null;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Fires the same arrow as kagenui, but at priority 2661 and between the type B null
		/// positions of the actor and the first target. The end offset is chosen by the actor's
		/// side, not the target's, and party targets get no extra shift.
		/// </summary>
		private bool cmd_tyouhatu_init()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			List<int> you = battleAction._you;
			int num = battleAction._me[0];
			int num2 = battleAction._you[0];
			Vector2 zero = Vector2.zero;
			Vector2 zero2 = Vector2.zero;
			Vector2 zero3 = Vector2.zero;
			Vector2 zero4 = Vector2.zero;
			Vector2 zero5 = Vector2.zero;
			Vector2 b = Vector2.zero;
			BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
			BattleEff.Support.SeparatedSupportArrow separatedSupportArrow = new BattleEff.Support.SeparatedSupportArrow();
			zero2 = ((num < 10) ? new Vector2(0f, 22f) : new Vector2(5f, MUHYOU_ORITINAL_OFFSET));
			zero = ((num < 10) ? new Vector2(2.25f, 2.25f) : new Vector2(-2.25f, 2.25f));
			if (separatedSupportArrow.IsReverse(battleAction))
			{
				zero = separatedSupportArrow.GetRevScale(battleAction);
			}
			this.btlEff[0] = new BattleEffect.SSObject();
			this.btlEff[0].Load("effect/dmg_068_arrow.ssb", true);
			this.btlEff[0].SetPriority(2661);
			this.btlEff[0].SetScale(zero.x, zero.y);
			battleEffectEvangelion.idx = num;
			battleEffectEvangelion.offX = (int)zero2.x;
			battleEffectEvangelion.offY = (int)zero2.y;
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			zero5 = ((num < 10) ? this.GetNullPos(battleEffectEvangelion, true, 0) : this.GetNullPos(battleEffectEvangelion, false, 0));
			zero3 = ((num < 10) ? new Vector2(0f, 22f) : new Vector2(5f, MUHYOU_ORITINAL_OFFSET));
			battleEffectEvangelion.idx = num2;
			battleEffectEvangelion.offX = (int)zero3.x;
			battleEffectEvangelion.offY = (int)zero3.y;
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			b = ((num2 < 10) ? this.GetNullPos(battleEffectEvangelion, true, 0) : this.GetNullPos(battleEffectEvangelion, false, 0));
			if (10 <= num2)
			{
				b += this.SEPARATED_SUPPORT_ARROW_OFS;
			}
			this.eff_s = new Vector2(zero5.x, zero5.y);
			this.eff_e = new Vector2(b.x, b.y);
			this.btlEff[0].SetPos(this.eff_s.x, this.eff_s.y);
			this.btlEff[0].SetVisible(true);
			this.btlEff[0].PlayBattleEff((this.m_cmd_task[this.m_act_cnt]._miss.Any(delegate(bool it)
			{
				bool flag = true;
				return it == flag;
			})) ? 0 : 1);
			this.eff_mv_cnt = 0;
			this.m_cmds.Add("tyouhatucalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		/// <summary>
		/// Uses the same timing as cmd_kagenui_calc: 4 idle calls, then 4 steps to eff_e on a hit,
		/// or 12 doubled steps overshooting to 6 times the vector on a miss. It then waits for the
		/// animation to end.
		/// </summary>
		private bool cmd_tyouhatu_calc()
		{
			int num = 4;
			int num2 = 8;
			int num3 = num2 - num;
			float num4 = 0f;
			int num5 = 1;
			if (this.m_cmd_task[this.m_act_cnt]._miss.Any(delegate(bool it)
			{
				bool flag = true;
				return it == flag;
			}))
			{
				num5 = 2;
			}
			float num6 = (this.eff_e.x - this.eff_s.x) / (float)num3;
			float num7 = (this.eff_e.y - this.eff_s.y) / (float)num3;
			Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
			this.eff_mv_cnt++;
			if (this.eff_mv_cnt <= num)
			{
				return false;
			}
			if (this.eff_mv_cnt <= 8 * num5)
			{
				zero_VECTOR.x = num6 * (float)(this.eff_mv_cnt - num) * (float)num5;
				zero_VECTOR.y = num7 * (float)(this.eff_mv_cnt - num) * (float)num5;
				zero_VECTOR.y -= Mathf.Sin(3.1415927f / (float)num3 * (float)(this.eff_mv_cnt - num)) * num4;
				this.btlEff[0].SetPos(this.eff_s.x + zero_VECTOR.x, this.eff_s.y + zero_VECTOR.y);
			}
			else
			{
				if (num5 != 2)
				{
					this.btlEff[0].SetPos(this.eff_e.x, this.eff_e.y);
				}
				if (this.btlEff[0].IsEnd())
				{
					this.btlEff[0].SetVisible(false);
					this.btlEff[0].Term();
					this.btlEff[0] = null;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Moves the actor to beside the first target when arg starts with "go", and otherwise back
		/// to its own party position. The gap from the target is the monster's half width plus 10,
		/// or the character's width plus 10. It is placed on the -x side of party targets and the
		/// +x side of monsters.
		/// </summary>
		private bool cmd_phmv_init(string arg)
		{
			string[] array = arg.Split(new char[]
			{
				'_'
			});
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			int num2 = battleAction._you[0];
			int num3 = (num2 >= 10) ? (this.GetMonsterSize(num2, BattleEffect.SizeSpecification.HALF_WIDTH) + 10) : (this.GetCharacterSize(num2, BattleEffect.SizeSpecification.WIDTH) + 10);
			this.spos = this.m_position[num];
			Vector2 vector = new Vector2((float)this.partypos[num2].x, (float)this.partypos[num2].y);
			if (num2 < 10)
			{
				vector.x += (float)(-num3);
			}
			else
			{
				vector.x += (float)num3;
			}
			// For a monster target, y comes from a type B null position. The
			// BattleEffectEvangelion used for this is kept in bee[target], with
			// isReturnOriginalPos set.
			if (10 <= num2)
			{
				this.bee[num2] = new BattleEffect.BattleEffectEvangelion();
				this.bee[num2].idx = num2;
				this.bee[num2].nullPosType = BattleEffect.NullPosType.B;
				this.bee[num2].isReturnOriginalPos = true;
				vector.y = this.GetNullPos(this.bee[num2], false, 0).y;
			}
			Vector2 vector2 = new Vector2((float)this.partypos[num].x, (float)this.partypos[num].y);
			this.epos = ((!(array[0] == "go")) ? vector2 : vector);
			// isPhmvGoBack is true only when the destination lies at a greater x than the start.
			// phmvcalc uses it to choose between two sets of shapes.
			this.isPhmvGoBack = ((this.spos.x >= this.epos.x) ? false : true);
			this.phmvCounter = 0;
			this.m_cmds.Add("phmvcalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		/// <summary>
		/// Moves the actor in a straight line from spos to epos over phmvEndFrame calls. On the
		/// next call it snaps to epos, clears isPhmvGoBack and finishes.
		/// </summary>
		private bool cmd_phmv_calc(string arg)
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			float num2 = (this.epos.x - this.spos.x) / this.phmvEndFrame;
			float num3 = (this.epos.y - this.spos.y) / this.phmvEndFrame;
			Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
			this.phmvCounter++;
			if (this.phmvCounter <= this.phmvEndFrame)
			{
				zero_VECTOR.x = num2 * (float)this.phmvCounter;
				zero_VECTOR.y = num3 * (float)this.phmvCounter;
				this.m_position[num] = this.spos + zero_VECTOR;
				// Counters 1, 5 and 9 share one shape, 3 and 7 share another, and the even
				// counters up to 10 a third, giving a repeating four-count cycle. Counters above
				// 10 leave the last shape in place.
				switch (this.phmvCounter)
				{
				case 2:
				case 4:
				case 6:
				case 8:
				case 10:
					this.m_shape[num] = ((!this.isPhmvGoBack) ? MON_DETARAME_HIT_FRAME : INVERT_HANTEN);
					break;
				case 1:
				case 5:
				case 9:
					this.m_shape[num] = ((!this.isPhmvGoBack) ? 14 : JENTORU_MAX_FRAME);
					break;
				case 3:
				case 7:
					this.m_shape[num] = ((!this.isPhmvGoBack) ? 13 : 16);
					break;
				}
				return false;
			}
			this.isPhmvGoBack = false;
			this.m_position[num] = this.epos;
			return true;
		}
		/// <summary>
		/// Aims at a point above the first target. For a monster this is its half width across and
		/// its full height up; for a party member it is a fixed 32 across and 54 up.
		/// </summary>
		private bool cmd_kouryuujump_init()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			int num2 = battleAction._you[0];
			this.spos = this.m_position[num];
			int dif_x = (num2 >= 10) ? this.GetMonsterSize(num2, BattleEffect.SizeSpecification.HALF_WIDTH) : 32;
			int num3 = (num2 >= 10) ? (-this.GetMonsterSize(num2, BattleEffect.SizeSpecification.HEIGHT)) : -54;
			this.epos = new Vector2((float)(this.partypos[num2].x + dif_x), (float)(this.partypos[num2].y + num3));
			this.mv_cnt = 0;
			this.m_cmds.Add("kouryuujumpcalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		/// <summary>
		/// Jumps in 16 steps along a straight line minus sin(pi * step / 16) * 150. The arc peaks
		/// 150 units off the line at step 8 and returns to it at step 16; call 17 snaps to epos and
		/// finishes.
		/// </summary>
		private bool cmd_kouryuujump_calc()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			int num2 = 16;
			float num3 = 150f;
			Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
			float num4 = (this.epos.x - this.spos.x) / (float)num2;
			float num5 = (this.epos.y - this.spos.y) / (float)num2;
			this.mv_cnt++;
			if (this.mv_cnt <= num2)
			{
				zero_VECTOR.x = num4 * (float)this.mv_cnt;
				zero_VECTOR.y = num5 * (float)this.mv_cnt;
				zero_VECTOR.y -= Mathf.Sin(3.1415927f / (float)num2 * (float)this.mv_cnt) * num3;
				this.m_position[num] = this.spos + zero_VECTOR;
				return false;
			}
			this.m_position[num] = this.epos;
			return true;
		}
		/// <summary>
		/// The destination is the first target's type B null position, offset by (-32, -48). For a
		/// monster target the move is doubled past that point: epos = spos + 2 * (null - spos). For
		/// example, a start of (100, 200) and a null point of (300, 250) give (500, 300).
		/// </summary>
		private bool cmd_kouryuumv_init()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			int num2 = battleAction._you[0];
			Vector2 vector = Vector2.zero;
			BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
			battleEffectEvangelion.idx = num2;
			battleEffectEvangelion.offX = -32;
			battleEffectEvangelion.offY = -48;
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			this.spos = this.m_position[num];
			vector = ((num2 >= 10) ? this.GetNullPos(battleEffectEvangelion, false, 0) : this.GetNullPos(battleEffectEvangelion, true, 0));
			vector = ((num2 >= 10) ? new Vector2(this.spos.x + (vector.x - this.spos.x) * 2f, this.spos.y + (vector.y - this.spos.y) * 2f) : new Vector2(vector.x, vector.y));
			this.epos = new Vector2(vector.x, vector.y);
			this.kouryuuMvCounter = 0;
			this.m_cmds.Add("kouryuumvcalc");
			this.m_cmds_arg.Add(string.Empty);
			// Sets isNeedMoveCommandSort; none of these methods clears it.
			this.isNeedMoveCommandSort = true;
			return true;
		}
		/// <summary>
		/// Moves in 6 equal straight steps and snaps to epos on the 7th call.
		/// </summary>
		private bool cmd_kouryuumv_calc()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._me[0];
			int num2 = battleAction._you[0];
			int num3 = 6;
			Vector2 zero_VECTOR = EffectData.ZERO_VECTOR;
			float num4 = (this.epos.x - this.spos.x) / (float)num3;
			float num5 = (this.epos.y - this.spos.y) / (float)num3;
			this.kouryuuMvCounter++;
			if (this.kouryuuMvCounter <= num3)
			{
				zero_VECTOR.x = num4 * (float)this.kouryuuMvCounter;
				zero_VECTOR.y = num5 * (float)this.kouryuuMvCounter;
				this.m_position[num] = this.spos + zero_VECTOR;
				return false;
			}
			this.m_position[num] = this.epos;
			return true;
		}
		/// <summary>
		/// Starts a looping effect at the fixed point (480, 270) and sets isRenshaNow. Because the
		/// sprite loops, renshacalc keeps returning false until cmd_stoprencha clears the flag;
		/// only then does it hide and release the sprite.
		/// </summary>
		private bool cmd_rensha_init()
		{
			this.btlEff[0] = new BattleEffect.SSObject();
			this.btlEff[0].Load("effect/dmg_231_rensha.ssb", true);
			this.btlEff[0].SetPos(480f, 270f);
			this.btlEff[0].SetScale(1f, 1f);
			this.btlEff[0].SetPriority(5000);
			this.btlEff[0].SetLoop(true);
			this.btlEff[0].SetVisible(true);
			this.btlEff[0].PlayBattleEff(0);
			this.isRenshaNow = true;
			this.m_cmds.Add("renshacalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		private bool cmd_rensha_calc()
		{
			if (!this.isRenshaNow)
			{
				this.btlEff[0].SetVisible(false);
				this.btlEff[0].Term();
				this.btlEff[0] = null;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Only clears the flag, so it must run after cmd_rensha_init for the looping effect to be
		/// released.
		/// </summary>
		private bool cmd_stoprencha()
		{
			this.isRenshaNow = false;
			return true;
		}
		/// <summary>
		/// The first '_' field of arg is both the btlEff slot and the animation number, so runs
		/// with different numbers use separate sprites. Slot 1 anchors at the target's type B null
		/// position, and every other value at type C.
		/// </summary>
		private bool cmd_musou_init(string arg)
		{
			string[] array = arg.Split(new char[]
			{
				'_'
			});
			int num = int.Parse(array[0]);
			Vector2 vector = Vector2.zero;
			BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
			battleEffectEvangelion.idx = this.m_cmd_task[this.m_act_cnt]._you[0];
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.C;
			if (num == 1)
			{
				battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			}
			vector = this.GetNullPos(battleEffectEvangelion, false, 0);
			this.btlEff[num] = new BattleEffect.SSObject();
			this.btlEff[num].Load("effect/dmg_183_musousandan.ssb", true);
			this.btlEff[num].SetPriority(5000);
			this.btlEff[num].SetScale(1f, 1f);
			this.btlEff[num].SetLoop(false);
			this.btlEff[num].SetPos(vector.x, vector.y);
			this.btlEff[num].SetVisible(true);
			this.btlEff[num].PlayBattleEff(num);
			// The calc step receives the same arg, so it re-parses the slot number and checks that
			// slot.
			this.m_cmds.Add("musoucalc");
			this.m_cmds_arg.Add(arg);
			return true;
		}
		private bool cmd_musou_calc(string arg)
		{
			string[] array = arg.Split(new char[]
			{
				'_'
			});
			int num = int.Parse(array[0]);
			// An already empty slot counts as finished, so the calc step returns true instead of
			// touching a null sprite.
			if (this.btlEff[num] == null)
			{
				return true;
			}
			if (this.btlEff[num].IsEnd())
			{
				this.btlEff[num].Term();
				this.btlEff[num] = null;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Places a shell effect at the first target's type B null position, sized to fit the
		/// target. Party targets use a fixed scale of 0.7.
		/// </summary>
		private bool cmd_kamegoura_init()
		{
			BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
			int num = battleAction._you[0];
			Vector2 zero = EffectData.ZERO_VECTOR;
			Vector2 one = EffectData.ONE_VECTOR;
			BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
			battleEffectEvangelion.idx = num;
			battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
			zero = this.GetNullPos(battleEffectEvangelion, false, 0);
			this.btlEff[0] = new BattleEffect.SSObject();
			this.btlEff[0].Load("effect/dmg_141_kamegoura.ssb", true);
			this.btlEff[0].SetPriority(4999);
			if (num >= 10)
			{
				float num2 = BattleWork.monsterSize[MONSTER_ID_DOBI].y;
				int player_or_enemy_id = GameCore.m_battle._unit_all[num]._player_or_enemy_id;
				float num3 = BattleWork.monsterSize[player_or_enemy_id].y;
				// When nahato_zyi_ga_battle_flag is set, only three target indices (10,
				// SP_DART_ARROW_MAX and MON_DETARAME_HIT_FRAME) get their own size or shifted
				// position. Other targets keep EffectData.ONE_VECTOR.
				if (BattleWork.nahato_zyi_ga_battle_flag)
				{
					if (this.m_cmd_task[this.m_act_cnt]._you[0] == 10)
					{
						one = new Vector2(1f, 1f);
					}
					if (this.m_cmd_task[this.m_act_cnt]._you[0] == SP_DART_ARROW_MAX)
					{
						zero.x -= 40f;
						zero.y -= 35f;
						one = new Vector2(0.5f, 0.5f);
					}
					if (this.m_cmd_task[this.m_act_cnt]._you[0] == MON_DETARAME_HIT_FRAME)
					{
						zero.x -= 10f;
						zero.y -= 25f;
						one = new Vector2(0.5f, 0.5f);
					}
				}
				else if (num3 <= num2)
				{
					// Targets no taller than the MONSTER_ID_DOBI entry keep scale 1. Taller ones
					// are scaled by the height ratio, so a reference height of 100 and a target
					// height of 150 give 1.5.
					one = new Vector2(1f, 1f);
				}
				else
				{
					float num4 = num3 / num2;
					one = new Vector2(num4, num4);
				}
			}
			else
			{
				one = new Vector2(0.7f, 0.7f);
			}
			this.btlEff[0].SetScale(one.x, one.y);
			this.btlEff[0].SetPos(zero.x, zero.y);
			this.btlEff[0].SetLoop(false);
			this.btlEff[0].PlayBattleEff(1);
			this.m_cmds.Add("kamegouracalc");
			this.m_cmds_arg.Add(string.Empty);
			return true;
		}
		/// <summary>
		/// Waits for the shell animation to end, then releases btlEff[0].
		/// </summary>
		private bool cmd_kamegoura_calc()
		{
			if (this.btlEff[0].IsEnd())
			{
				this.btlEff[0].Term();
				this.btlEff[0] = null;
				return true;
			}
			return false;
		}
	}
