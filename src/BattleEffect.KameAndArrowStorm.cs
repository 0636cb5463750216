/*
 * Battle effect commands for several skills, each split into an init step and a calc step. The
 * init step sets up positions, sprites or raster settings, then appends the matching calc command
 * name to m_cmds and its argument to m_cmds_arg. The calc step advances one frame per call,
 * returning false while running and true when finished. Unit indices below 10 are party members;
 * 10 or above are monsters, looked up as m_monsters[index % 10]. Each init/calc pair shares fields
 * (spos/epos/mv_cnt, the kuukinage, akuu, anndetto and bundan fields, btlEff slots,
 * m_raster_target_idx_list), so a calc must run after its own init for the same m_act_cnt task.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class BattleEffect
{
		/// <summary>
		/// Sets spos to the acting unit's current m_position and picks the end point epos from the
		/// first '_' field of arg. "me" uses its own party slot, "you" uses the target's B null
		/// position with size corrections, "gr" keeps its own x at y 270, and "ce" uses the point
		/// 480,270, shifted by monster size when the actor is a monster. Any other field leaves
		/// epos unchanged. The whole arg is passed on to kamemvcalc, which reads fields 1 to 4.
		/// </summary>
		private bool cmd_kamemv_init (string arg)
		{
				BattleEffectEvangelion evanInfo = new BattleEffectEvangelion ();
				evanInfo.idx = m_cmd_task [m_act_cnt]._you [0];
				evanInfo.nullPosType = NullPosType.B;

				this.spos = this.m_position [this.m_cmd_task [this.m_act_cnt]._me [0]];

				string[] arg_tbl = arg.Split ('_');
				var task = this.m_cmd_task [this.m_act_cnt];
				if (arg_tbl [0] == "me") {
						this.epos = new Vector2 (this.partypos [task._me [0]].x, this.partypos [task._me [0]].y);
				} else if (arg_tbl [0] == "you") {
						this.epos = GetNullPos (evanInfo, false);

						// Monster targets: the y correction depends on
						// BattleWork.nahato_zyi_ga_battle_flag. When it is set, only three
						// specific target indices are shifted; otherwise the shift depends on the
						// target's height compared with the MONSTER_ID_DOBI size.
						if (10 <= this.m_cmd_task [m_act_cnt]._you [0]) {
								float targetSizeY = BattleWork.monsterSize [MONSTER_ID_DOBI].y;
								int mIdx = GameCore.m_battle._unit_all [m_cmd_task [m_act_cnt]._you [0]]._player_or_enemy_id;
								float calcParam = BattleWork.monsterSize [mIdx].y;

								if (BattleWork.nahato_zyi_ga_battle_flag) {
										if (task._you [0] == 10) {
												this.epos.y -= 45.0f;
										}

										if (task._you [0] == SP_DART_ARROW_MAX) {
												this.epos.x -= MUHYOU_ORITINAL_OFFSET;
												this.epos.y -= 55.0f;
										}

										if (task._you [0] == MON_DETARAME_HIT_FRAME) {
												this.epos.x -= 10.0f;
												this.epos.y -= 45.0f;
										}
								} else {
										// A monster no taller than the reference gets the fixed
										// MUHYOU_ORITINAL_OFFSET. A taller one gets 56 scaled by
										// the height ratio, so a ratio of 1.5 subtracts 84 from y.
										if (calcParam <= targetSizeY) {
												this.epos.y -= MUHYOU_ORITINAL_OFFSET;
										} else {
												float effCalcParam = calcParam / targetSizeY;
												this.epos.y -= 56.0f * effCalcParam;
										}
								}

						} else {
								// 味方の場合
								this.epos = GetNullPos (evanInfo, false);
								// Party targets: half the target's height is subtracted from y at
								// the B null position.
								this.epos.y += -GetSize (task._you [0], SizeSpecification.HALF_HEIGHT, SizeOption.NONE);
						}
				} else if (arg_tbl [0] == "gr") {
						this.epos = new Vector2 (this.partypos [m_cmd_task [m_act_cnt]._me [0]].x, 270);
				} else if (arg_tbl [0] == "ce") {
						if (m_cmd_task [m_act_cnt]._me [0] >= 10) {
								// The unit id modulo 10 selects the monster_list entry, whose _id
								// then indexes monsterSize.
								int mIdx = (GameCore.m_battle._unit_all [m_cmd_task [m_act_cnt]._me [0]]._unit_id) % 10;
								int monId = BattleWork.monster_list [mIdx]._id;
								// x is moved left by half the monster width and y is increased by
								// its full height from the 480,270 point.
								this.epos = new Vector2 (480 - BattleWork.monsterSize [monId].x / 2f, 270 + BattleWork.monsterSize [monId].y);
						} else {
								this.epos = new Vector2 (480, 270);
						}
				}

				// mv_cnt restarts at 0 so kamemvcalc counts frames from the start of this move.
				this.mv_cnt = 0;

				this.m_cmds.Add ("kamemvcalc");
				this.m_cmds_arg.Add (arg);
				return true;
		}

		/// <summary>
		/// arg fields are: [1] frame count, [2] and [3] an x/y offset added to epos, [4] arc
		/// height. Each call moves the acting unit a linear step from spos toward epos plus the
		/// offset, and lifts y by a sine arc that is 0 at both ends and stepY at mid-move. Example:
		/// frame 10, spos (100,200), target (300,200), stepY 40 gives (200,160) at mv_cnt 5. With
		/// frame 0 the first call goes straight to the end point.
		/// </summary>
		private bool cmd_kamemove_calc (string arg)
		{

				string[] arg_tbl = arg.Split ('_');
				int frame = int.Parse (arg_tbl [1]);

				float x = float.Parse (arg_tbl [2]);
				float y = float.Parse (arg_tbl [3]);
				float stepY = float.Parse (arg_tbl [4]); 

				float cx = (epos.x + x - spos.x) / frame;
				float cy = (epos.y + y - spos.y) / frame;

				Vector2 calcPosition = EffectData.ZERO_VECTOR;

				this.mv_cnt++;
				if (this.mv_cnt <= frame) {
						calcPosition.x = cx * this.mv_cnt;
						calcPosition.y = cy * this.mv_cnt;

						calcPosition.y -= Mathf.Sin (Mathf.PI / frame * this.mv_cnt) * stepY;

						this.m_position [this.m_cmd_task [this.m_act_cnt]._me [0]] = this.spos + calcPosition;
						return false;
				} else {
						// After the last frame the unit is set exactly on the end point rather
						// than the last stepped position.
						this.m_position [this.m_cmd_task [this.m_act_cnt]._me [0]] = new Vector2 (epos.x + x, epos.y + y);
						return true;
				}
		}

		/// <summary>
		/// Plays the dmg_141 sprite at the target's B null position in the first empty btlEff slot,
		/// stored in kamedmgIdx for kamedmgcalc. Monster targets are adjusted: with
		/// nahato_zyi_ga_battle_flag set, two target indices get a fixed x shift; otherwise y is
		/// corrected by half the monster height.
		/// </summary>
		private bool cmd_kamedmg_init ()
		{
				BattleEffectEvangelion evanInfo = new BattleEffectEvangelion ();
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int target = task._you [0];
				Vector2 calcVector = EffectData.ZERO_VECTOR;
				Vector2 position = EffectData.ZERO_VECTOR;

				kamedmgIdx = GetIndexOfEmpty (this.btlEff);

				evanInfo.idx = task._you [0];
				evanInfo.nullPosType = NullPosType.B;
				position = GetNullPos (evanInfo, false);

				if (10 <= task._you [0]) {
						float targetSizeY = BattleWork.monsterSize [MONSTER_ID_DOBI].y;
						int mIdx = GameCore.m_battle._unit_all [target]._player_or_enemy_id;

						int calcParam = GetMonsterSize (task._you [0], SizeSpecification.HALF_HEIGHT);

						if (BattleWork.nahato_zyi_ga_battle_flag) {
								// ナハトが前のキャラクタに挟まれるのでここではいぢらない
								if (m_cmd_task [m_act_cnt]._you [0] == 10) {
								}
								
								if (m_cmd_task [m_act_cnt]._you [0] == SP_DART_ARROW_MAX) {
										position.x -= 40.0f;
								}
								
								if (m_cmd_task [m_act_cnt]._you [0] == MON_DETARAME_HIT_FRAME) {
										position.x -= 10.0f;
								}
						} else {
								// Monsters up to 1.25 times the reference height first get
								// MAX_HEAT_X_PARAM added to y. All of these monsters then lose
								// their half-height minus 31.2, so a half-height of 50 moves y by
								// -18.8.
								if (calcParam <= targetSizeY * 1.25f) {
										position.y += MAX_HEAT_X_PARAM;
								}
				
								position.y -= (float)calcParam - 31.2f;
						}
				}

				btlEff[kamedmgIdx] = new SSObject ();
				SSObject kamego_sso = this.btlEff[kamedmgIdx];
				kamego_sso.Load ("effect/dmg_141_kamegoura.ssb", true);
				// Playback starts at frame 31 of the animation.
				kamego_sso.SetCurFrame (31);
				kamego_sso.SetPriority (5000);
				kamego_sso.SetScale (1f, 1f);
				kamego_sso.SetPos (position.x, position.y);
				kamego_sso.PlayBattleEff (0);

				m_cmds.Add ("kamedmgcalc");
				m_cmds_arg.Add (string.Empty);
				return true;
		}
	
		/// <summary>
		/// Finishes at once if the slot is already empty. Otherwise it waits for the sprite to end,
		/// then terminates it and clears the slot.
		/// </summary>
		private bool cmd_kamedmg_calc ()
		{
				if (btlEff [kamedmgIdx] == null) {
						return true;
				}
				if (btlEff [kamedmgIdx].IsEnd ()) {
						btlEff [kamedmgIdx].Term ();
						btlEff [kamedmgIdx] = null;
						return true;
				}
				return false;
		}

		/// <summary>
		/// Plays the dmg_199 sprite once, with looping off, in btlEff slot 0 at the target's C null
		/// position. offset stays zero, so the sprite sits exactly on that point.
		/// </summary>
		private bool cmd_naiagara_init ()
		{
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int target = task._you [0];
				Vector2 position = Vector2.zero;
				Vector2 offset = Vector2.zero;
				string SSUri = "effect/dmg_199_niagarabuster.ssb";
				BattleEffectEvangelion evangelions = new BattleEffectEvangelion ();
				evangelions.idx = target;
				evangelions.nullPosType = NullPosType.C;
				position = GetNullPos (evangelions, false);
				this.btlEff [0] = new SSObject ();
				this.btlEff [0].Load (SSUri, true);
				this.btlEff [0].SetScale (1f, 1f);
				this.btlEff [0].SetPriority (5000);
				this.btlEff [0].SetLoop (false);
				this.btlEff [0].SetPos (position.x + offset.x, position.y + offset.y);
				this.btlEff [0].SetVisible (true);
				this.btlEff [0].PlayBattleEff (0);

				this.m_cmds.Add ("naiagaracalc");
				this.m_cmds_arg.Add (string.Empty);
				return true;
		}

		/// <summary>
		/// Reads btlEff[0] without a null check, so it expects the slot to have been filled by the
		/// naiagara init.
		/// </summary>
		private bool cmd_naiagara_calc ()
		{
				if (this.btlEff [0].IsEnd ()) {
						this.btlEff [0].Term ();
						this.btlEff [0] = null;
						return true;
				}
				return false;
		}

		/// <summary>
		/// Prepares a throw of the target from its current m_position to its party slot position
		/// shifted vertically. The shift is -32 for party members and minus the full height for
		/// monsters.
		/// </summary>
		private bool cmd_kuuki_init ()
		{
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int target = task._you [0];

				this.kuukinageTargetOffsetY = target < 10 ? -32 : -GetMonsterSize (target, SizeSpecification.HEIGHT);
				// Monsters shorter than 60 times Monster.SCALE_Y have the shift cut by a quarter,
				// so -40 becomes -30.
				if (10 <= target && Mathf.Abs (this.kuukinageTargetOffsetY) < 60f * Monster.SCALE_Y) {
						this.kuukinageTargetOffsetY -= this.kuukinageTargetOffsetY / 4;
				}
				this.kuukinageStartPos = this.m_position [target];
				this.kuukinageEndPos = new Vector2 ((float)this.partypos [target].x, (float)(this.partypos [target].y + this.kuukinageTargetOffsetY));
				this.kuukinageCounter = 0;
				this.kuukinageWaitFrame = 0;
				// kuukinagecalc then steps through UP, WAIT, HANTEN, DOWN and END in that order.
				this.kuukinageState = KuukinageState.UP;


				this.m_cmds.Add ("kuukinagecalc");
				this.m_cmds_arg.Add (string.Empty);
				return true;
		}

		/// <summary>
		/// Each call raises kuukinageCounter by one. x moves a tenth of the start-to-end distance
		/// per count, and y follows a sine hop of up to 100 units with a period of 10 counts.
		/// </summary>
		private bool cmd_kuuki_calc ()
		{
				Vector2 pos = Vector2.zero;
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int target = task._you [0];
				float jumpHeight = (float)100;
				Vector2 calcPos = (this.kuukinageEndPos - this.kuukinageStartPos) / 10f;
				this.kuukinageCounter++;
				switch (this.kuukinageState) {
				case KuukinageState.UP:
						// UP moves on counts 1 to 6, reaching 60% of the x distance; count 7
						// switches to WAIT without moving.
						if (this.kuukinageCounter < 7) {
								pos.x = calcPos.x * (float)this.kuukinageCounter;
								pos.y = -1f * Mathf.Sin ((Mathf.PI / 10f) * (float)this.kuukinageCounter) * jumpHeight;
								this.m_position [target] = new Vector2 (this.kuukinageStartPos.x + pos.x, this.kuukinageStartPos.y + pos.y);
						} else {
								this.kuukinageState = KuukinageState.WAIT;
						}
						break;
				case KuukinageState.WAIT:
						// WAIT lasts three calls (wait frames 0, 1, 2) and undoes each counter
						// increase, so the counter stays at 7.
						if (this.kuukinageWaitFrame++ == 2) {
								this.kuukinageState = KuukinageState.HANTEN;
						}
						this.kuukinageCounter--;
						break;
				case KuukinageState.HANTEN:
						// HANTEN flips the target: party members through isInvert, monsters
						// through a negative y scale. It then shifts y by the target offset once
						// and again holds the counter.
						if (target < 10) {
								this.isInvert [target] = INVERT_HANTEN;
						} else {
								int monsterIdx = target % 10;
								this.m_monsters [monsterIdx].SetScale (Monster.SCALE_X, -Monster.SCALE_Y);
						}
                
						this.m_position [target].y += this.kuukinageTargetOffsetY;
						this.kuukinageCounter--;
						this.kuukinageState = KuukinageState.DOWN;
						break;
				case KuukinageState.DOWN:
						// DOWN covers counts 8 to 10 with the target offset added to y. The
						// position only updates while the current y is still less than the end y.
						if (this.kuukinageCounter <= 10) {
								pos.x = calcPos.x * (float)this.kuukinageCounter;
								pos.y = -1f * Mathf.Sin ((Mathf.PI / 10f) * (float)this.kuukinageCounter) * jumpHeight;
								if (this.m_position [target].y < this.kuukinageEndPos.y) {							
										this.m_position [target] = new Vector2 (this.kuukinageStartPos.x + pos.x, this.kuukinageStartPos.y + pos.y + this.kuukinageTargetOffsetY);
								}
						} else {
								// At count 11 the target is set exactly on the end position; the
								// call after that returns true.
								this.m_position [target] = new Vector2 (this.kuukinageEndPos.x, this.kuukinageEndPos.y);
								this.kuukinageState = KuukinageState.END;
						}
						break;
				case KuukinageState.END:
						return true;
				}
				return false;
		}

		/// <summary>
		/// Reverses the throw in one call: it clears the party flip or restores the monster's
		/// positive scale, then puts the target back at its party slot position.
		/// </summary>
		private bool cmd_kuukinagemodosi ()
		{
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int target = task._you [0];

				if (target < 10) {
						this.isInvert [target] = 0;
				}
				else {
						int monsterIdx = target % 10;										
						this.m_monsters [monsterIdx].SetScale (Monster.SCALE_X, Monster.SCALE_Y);
				}
				
				this.m_position [target] = new Vector2 ((float)this.partypos [target].x, (float)this.partypos [target].y);

				return true;
		}

		/// <summary>
		/// Reads the frame count from the first '_' field, zeroes the counter and queues
		/// waitframecalc.
		/// </summary>
		private bool cmd_wait_init (string arg)
		{
				string[] arg_tbl = arg.Split ('_');
				this.waitFrame = int.Parse (arg_tbl [0]);
				this.waitFrameCounter = 0;
		
				this.m_cmds.Add ("waitframecalc");
				this.m_cmds_arg.Add (string.Empty);
				return true;
		}
	
		/// <summary>
		/// Returns true once waitFrameCounter is greater than waitFrame; this method does not
		/// change either field.
		/// </summary>
		private bool cmd_wait_calc ()
		{
				if (this.waitFrame < this.waitFrameCounter) {
						return true;
				} else {
						return false;
				}
		}

		/// <summary>
		/// Queues two commands in order: waitframe with the given count, then pdmg with the
		/// argument 20.0_0.
		/// </summary>
		private void SetWaitFrame (int waitFrame)
		{
				this.m_cmds.Add ("waitframe");
				this.m_cmds_arg.Add (waitFrame.ToString ());

				this.m_cmds.Add ("pdmg");
				this.m_cmds_arg.Add ("20.0_0");
		}

		/// <summary>
		/// Plays wpn_249 at scale 2.25 on the acting unit, offset by SHIELD_OFFSET_Y. The animation
		/// number is 0 when the first _use_spell value is 1, and 1 otherwise.
		/// </summary>
		private bool cmd_finalwpn_init ()
		{
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int position = task._use_spell [0];
				int position2 = (position != 1) ? 1 : 0;
				Vector2 pos = m_position [task._me [0]];
                Vector2 offsetPos = new Vector2 (0, SHIELD_OFFSET_Y );

				string SSUri = "effect/wpn_249_finalstrike.ssb";
				btlEff[0] = new SSObject ();
				btlEff[0].Load (SSUri, true);
				btlEff [0].SetPos ( pos.x + offsetPos.x, pos.y + offsetPos.y );
				btlEff [0].SetScale (2.25f, 2.25f);
				btlEff [0].SetPriority (5000);
				btlEff [0].PlayBattleEff (position2);

				m_cmds.Add("finalwpncalc");
				m_cmds_arg.Add(string.Empty);
				return true;
		}
	
		/// <summary>
		/// Each call moves the sprite to the acting unit's current position plus the y offset, so
		/// it follows the unit until the animation ends.
		/// </summary>
		private bool cmd_finalwpn_calc ()
		{

				BattleAction task = m_cmd_task [this.m_act_cnt];
				Vector2 pos = m_position [task._me [0]];
				Vector2 offsetPos = new Vector2 ( 0 , SHIELD_OFFSET_Y );

				if (btlEff [0] != null) {
						btlEff [0].SetPos ( pos.x , pos.y + offsetPos.y );
						if (btlEff [0].IsEnd ()) {
								btlEff [0].Term ();
								btlEff [0] = null;
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// Places dmg_075 at the target's B null position offset by (SP_DART_ARROW_MAX, 10). The
		/// second GetNullPos argument is true only for party targets. The target gets depth 0.98
		/// and the sprite depth 0.99 with a LessEqual depth test. The scale comes from
		/// GetEffectRatio for the target, skill and animation type.
		/// </summary>
		private bool cmd_hisui_init ()
		{
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int target = task._you [0];
			
				BattleEffectEvangelion effInfo = new BattleEffectEvangelion ();
				effInfo.idx = target;
				effInfo.offX = SP_DART_ARROW_MAX;
				effInfo.offY = 10;
				effInfo.nullPosType = NullPosType.B;
				Vector2 position = (target >= 10) ? GetNullPos (effInfo, false) : GetNullPos (effInfo, true);
				if (target < 10) {
						m_party_ch [target].SetDepthWrite (true);
						m_party_ch [target].SetDepth (0.98f);
				} else {
						this.m_monsters [target % 10].SetDepth (0.98f);
				}
				this.btlEff[0] = new SSObject ();
				this.btlEff[0].Load ("effect/dmg_075_hisuidati.ssb", true);
				this.btlEff[0].SetPriority (5000);
				this.btlEff[0].SetPos (position.x, position.y);
				this.btlEff[0].SetDepth (0.99f);
				this.btlEff[0].SetDepthTest (UnityEngine.Rendering.CompareFunction.LessEqual);
				this.btlEff[0].PlayBattleEff (0);

				float effScale = GetEffectRatio( target, task._skill_id, task._animationType ) ;
				this.btlEff[0].SetScale ( effScale , effScale );

				this.m_cmds.Add ("hisuicalc");
				this.m_cmds_arg.Add (string.Empty);
				return true;
		}
	
		/// <summary>
		/// Each frame calls GS.FillRectZ at depth 4999 with a y taken from the target. For party
		/// members this is the current y minus half of HALF_HEIGHT (integer division, so 45 gives
		/// 22). For monsters it is the B null position y. When the sprite ends, ClearDepth runs
		/// before the slot is freed.
		/// </summary>
		private bool cmd_hisui_calc ()
		{
				BattleEffectEvangelion effInfo = new BattleEffectEvangelion ();
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int target = task._you [0];
				int calcY = 0;
				if (target < 10) {
						calcY = GetSize (target, SizeSpecification.HALF_HEIGHT, SizeOption.NONE) / 2;
						GS.FillRectZ (270, (int)(this.m_position [target].y - calcY), 4999, 960, 270, 1f); 
				} else {
						effInfo.idx = target;
						effInfo.nullPosType = NullPosType.B;
						calcY = (int)GetNullPos (effInfo, false).y;
						GS.FillRectZ (0, calcY, 4999, 960, 270, 1.0f); 
				}

				if (btlEff [0].IsEnd ()) {
						this.ClearDepth ();
						this.btlEff[0].Term ();
						this.btlEff[0] = null;
						return true;
				}

				return false;
		}

		/// <summary>
		/// Follows the hisui init layout but places the sprite on the acting unit with offset
		/// (9,22), always passes true to GetNullPos, applies no scale, and queues through
		/// AddCommand.
		/// </summary>
		private bool cmd_kensen_init ()
		{
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int me = task._me [0];
				int target = task._you [0];

				BattleEffectEvangelion effInfo = new BattleEffectEvangelion ();
				effInfo.idx = me;
				effInfo.offX = 9;
				effInfo.offY = 22;
				effInfo.nullPosType = NullPosType.B;
				Vector2 position = GetNullPos (effInfo, true);
				if (target < 10) {
						m_party_ch [target].SetDepthWrite (true);
						m_party_ch [target].SetDepth (0.98f);
				} else {
						this.m_monsters [target % 10].SetDepth (0.98f);
				}
				this.btlEff [0] = new SSObject ();
				this.btlEff [0].Load ("effect/dmg_085_kensen.ssb", true);
				this.btlEff [0].SetPriority (5000);
				this.btlEff [0].SetPos (position.x, position.y);
				this.btlEff [0].SetDepth (0.99f);
				this.btlEff [0].SetDepthTest (UnityEngine.Rendering.CompareFunction.LessEqual);
				this.btlEff [0].PlayBattleEff (0);

				this.AddCommand ("kensencalc", string.Empty);
				return true;
		}
	
		/// <summary>
		/// Same per-frame fill as hisuicalc, but returns at once if slot 0 is empty and sizes party
		/// members with GetCharacterSize.
		/// </summary>
		private bool cmd_kensen_calc ()
		{
				if (this.btlEff [0] == null) {
						return true;
				}
				BattleEffectEvangelion effInfo = new BattleEffectEvangelion ();
				BattleAction task = m_cmd_task [this.m_act_cnt];
				int target = task._you [0];
				int calcY = 0;
				if (target < 10) {
						calcY = GetCharacterSize (target, SizeSpecification.HALF_HEIGHT) / 2;
						GS.FillRectZ (270, (int)(this.m_position [target].y - calcY), 4999, 960, 270, 1f); 
				} else {
						effInfo.idx = target;
						effInfo.nullPosType = NullPosType.B;
						calcY = (int)GetNullPos (effInfo, false).y;
						GS.FillRectZ (0, calcY, 4999, 960, 270, 1f); 
				}
				if (this.btlEff [0].IsEnd ()) {
						ClearDepth ();
						this.btlEff [0].Term ();
						this.btlEff [0] = null;
						return true;
				}

				return false;
		}

		/// <summary>
		/// Each monster target not excluded by IsNoneRaster is added to m_raster_target_idx_list as
		/// index % 10. The AKUUKANGIRI raster preference is then set, and the wave values are reset
		/// with akuuY.x at 14.
		/// </summary>
		private bool cmd_akuu_init ()
		{
				BattleAction task = this.m_cmd_task [this.m_act_cnt];
				List<int> my = task._you;

				// An empty target list also passes this check, so the method returns without
				// queuing akuucalc.
				if (my.All (a => a < 10)) {
						return true;
				}

				for (int i = 0; i < my.Count; i ++) {
						int value = my [i];

						if (value < 10)
								continue;
						if (this.IsNoneRaster (value))
								continue;

						int monsterIdx = this.m_monsters [value % 10].m_monster_id - 1;
						m_raster_target_idx_list.Add (value % 10);

				}

				this.SetPriorRasterPreference (EffectRasterType.AKUUKANGIRI);

				this.akuuMode = AkuukanMode.GO;
				this.akuuCounter = 0;
				this.akuuX = Vector4.zero;
				this.akuuY = new Vector4 (14.0f, 0, 0, 0);
		
				this.m_cmds.Add ("akuucalc");
				this.m_cmds_arg.Add (string.Empty);
				return true;
		}
	
		/// <summary>
		/// Each call adds KASSATU_PARAM_X_Z to akuuY.z and updates akuuY.y by mode. GO ramps it
		/// linearly toward AKUU_PARAM_Y over counts 1 to 9 and sets the full value at 10. WAIT
		/// holds it until count 44. BACK ramps it to 0 over 10 counts, then clears the raster
		/// targets, resets the preference and finishes. The counter resets at each mode switch, so
		/// the whole run takes 64 calls.
		/// </summary>
		private bool cmd_akuu_calc ()
		{
				BattleAction task = this.m_cmd_task [this.m_act_cnt];

				this.akuuCounter++;
				this.akuuY.z += KASSATU_PARAM_X_Z;

				const int maxCounter1 = 10;  // 最大フレーム数
				const int maxCounter2 = 44;
				const float maxY = AKUU_PARAM_Y;

				switch (this.akuuMode) {
				case AkuukanMode.GO:
						if (this.akuuCounter < maxCounter1) {
								// For example, count 5 gives half of maxY.
								float ratio = (float)this.akuuCounter / (float)maxCounter1;
								this.akuuY.y = Mathf.Lerp (0, maxY, ratio);

						} else {
								this.akuuY.y = maxY;
								this.akuuCounter = 0;
								this.akuuMode = AkuukanMode.WAIT;
						}
						break;
						
				case AkuukanMode.WAIT:
						if (this.akuuCounter < maxCounter2) {							
								this.akuuY.y = maxY;
						} else {
								this.akuuY.y = maxY;
								this.akuuCounter = 0;
								this.akuuMode = AkuukanMode.BACK;
						}
						break;
						
				case AkuukanMode.BACK:
								if (this.akuuCounter < maxCounter1) {
										float ratio = (float)this.akuuCounter / (float)maxCounter1;
										this.akuuY.y = Mathf.Lerp (maxY, 0, ratio);
										
								} else {
										this.akuuY.y = 0;
										this.akuuMode = AkuukanMode.NONE;
								
										m_raster_target_idx_list.Clear ();

										this.ResetPriorRasterPreference (EffectRasterType.AKUUKANGIRI);
						return true;
				}
						break;
				}

				return false;
		}

		/// <summary>
		/// Raises the front party priority and resets the counters, so the first arrowstormcalc
		/// call releases the first ArrowStorm.
		/// </summary>
		private bool cmd_arrowstorm_init ()
		{
				this.FrontPCPriorityUp ();
				this.arrowstormNext = true;
				this.arrowstormCounter = 0;
				this.arrowstormReleaseCount = 0;

				this.m_cmds.Add ("arrowstormcalc");
				this.m_cmds_arg.Add (string.Empty);

				return true;
		}

		/// <summary>
		/// Creates one ArrowStorm per acting unit in task._me, one every 4 calls (counts 1, 5, 9
		/// and so on), stored in arrowstormEffect by release order. It finishes when every non-null
		/// entry reports IsEnd: it clears the entries, resets party priority and queues an end
		/// command.
		/// </summary>
		private bool cmd_arrowstorm_calc ()
		{
				BattleAction task = m_cmd_task [this.m_act_cnt];
				this.arrowstormCounter++;

				if (this.arrowstormNext && this.arrowstormCounter % 4 == 1) {
						this.arrowstormEffect [this.arrowstormReleaseCount] = new ArrowStorm (task._me [this.arrowstormReleaseCount], task);
						this.arrowstormReleaseCount++;

						if (this.arrowstormReleaseCount == task._me.Count) {
								this.arrowstormNext = false;
						}
				}

				var temp = arrowstormEffect.Where (a => a != null);
				if (temp.All (a => a.IsEnd == true)) {
						for (int i = 0; i < this.arrowstormEffect.Length; i++) {
								if (this.arrowstormEffect [i] == null)
										continue;

								this.arrowstormEffect [i] = null;
						}

						PCPriorityReset ();
						m_cmds.Add ("end");
						m_cmds_arg.Add (string.Empty);

						return true;
				}
				return false;
		}

		/// <summary>
		/// When all targets are party members, it only queues a 56-frame wait, followed by the pdmg
		/// command that SetWaitFrame adds. Otherwise the kept monster targets go into
		/// m_raster_target_idx_list and the ANNDETTO_SIHAI raster preference is set.
		/// </summary>
		private bool cmd_anndetto_init ()
		{						
				BattleAction task = this.m_cmd_task [this.m_act_cnt];
				List<int> my = task._you;

				if (my.All (a => a < 10)) {

						// 味方ターゲットのみの場合
						// すり抜ける部分が一瞬出てしまうので、
						// 処理待ちをするだけにする

						SetWaitFrame( 56 );

						return true;
				}

				for (int i = 0; i < my.Count; i ++) {
						// Ally targets are skipped. Targets that are missed or invalid are left
						// out by their own index.
						if (my [i] < 10)
								continue;

						int value = my [i];

						if( task._miss[ i ] || task._is_invalid[ i ] )
								continue;

						int monsterIdx = this.m_monsters [value % 10].m_monster_id - 1;
						m_raster_target_idx_list.Add (value % 10);
				}

				this.SetPriorRasterPreference (EffectRasterType.ANNDETTO_SIHAI);

				this.anndettoMode = AnndettoMode.GO_FIRST;
				this.anndettoCounter = 0;
				this.anndettoTime = 0;
				this.anndettoParam = 256f; // コサインの最大値

				this.m_cmds.Add ("anndettocalc");
				this.m_cmds_arg.Add (string.Empty);
				return true;
		}
	
		/// <summary>
		/// GO_FIRST computes anndettoParam with cycle_of_coswave using 64 over 16 frames; GO_SECOND
		/// uses SCAPEGOAT_WIDTH over 45 frames. anndettoTime restarts at the switch while
		/// anndettoCounter keeps running. The counter is decremented at the switch, and GO_SECOND
		/// ends once it reaches 61, then clears the raster targets and resets the preference.
		/// </summary>
		private bool cmd_anndetto_calc ()
		{
				int maxCounter1 = 16;
				int maxCounter2 = 45;

				BattleAction task = this.m_cmd_task [this.m_act_cnt];
				List<int> my = task._you;

				this.anndettoCounter++;

				switch (this.anndettoMode) {
				case AnndettoMode.GO_FIRST:
						this.anndettoParam = PrivaRia.Math.Interpolation.cycle_of_coswave (this.anndettoTime, 256f, 64f, 1f / (float)maxCounter1);
						if (maxCounter1 <= this.anndettoCounter) {
								this.anndettoMode = AnndettoMode.GO_SECOND;
								this.anndettoCounter--;
								this.anndettoTime = 0;
						}
						break;
	
				case AnndettoMode.GO_SECOND:
						this.anndettoParam = PrivaRia.Math.Interpolation.cycle_of_coswave (this.anndettoTime, 256f, SCAPEGOAT_WIDTH, 1f / (float)maxCounter2);
						if (maxCounter1 + maxCounter2 <= this.anndettoCounter) {
								this.anndettoMode = AnndettoMode.NONE;
				m_raster_target_idx_list.Clear ();

				this.ResetPriorRasterPreference (EffectRasterType.ANNDETTO_SIHAI);

				return true;
		}
						break;
				}

				this.anndettoTime++;

				return false;
		}

		/// <summary>
		/// arg fields are: go frames, wait frames, back frames, the amount bundanParam, and the
		/// direction. "tate" selects the TATE modes and any other value the YOKO modes. A party
		/// target only queues a wait of the summed frames, so 10_5_10 gives 25. A monster target
		/// becomes the single raster target under the BUNDAN preference.
		/// </summary>
		private bool cmd_bundan_init (string arg)
		{
				BattleAction task = GetTask ();

				string[] arg_array = arg.Split ('_');

				this.bundanGoFrame = int.Parse (arg_array [0]);
				this.bundanWaitFrame = int.Parse (arg_array [1]);
				this.bundanBackFrame = int.Parse (arg_array [2]);

				this.bundanParam = float.Parse (arg_array [3]);
				this.bundanDir = arg_array [4];
		
		
				int target = task._you [0];

				if (target < 10) {
						int mode = this.bundanGoFrame + this.bundanWaitFrame + this.bundanBackFrame;

						this.SetWaitFrame (mode);
						return true;
				}

				bundanMonsterIdx = target;
				m_raster_target_idx_list.Add (target % 10);
				this.SetPriorRasterPreference (EffectRasterType.BUNDAN);

				this.bundanMode = (this.bundanDir == "tate") ? BundanMode.TATE_GO : BundanMode.YOKO_GO;
				this.bundanFrameCounter = 0;
				this.updateBundanParam = 0f;
		
		
				this.m_cmds.Add ("bundancalc");
				this.m_cmds_arg.Add (string.Empty);
				return true;
		}

		/// <summary>
		/// updateBundanParam falls linearly from 0 to -bundanParam over the go frames, so 30 over
		/// 10 frames is -3 per frame.
		/// </summary>
		private bool cmd_bundan_calc ()
		{
				BattleAction task = m_cmd_task [this.m_act_cnt];
				bundanFrameCounter++;

				switch (this.bundanMode) {
				case BundanMode.TATE_GO:
				case BundanMode.YOKO_GO:
						if (bundanFrameCounter <= bundanGoFrame) {
								this.updateBundanParam = -(bundanParam / (float)bundanGoFrame) * (float)bundanFrameCounter;
						} else {
								this.updateBundanParam = -bundanParam;
								// With no wait frames the mode goes straight to BACK. The counter
								// is reset only on this path and when WAIT ends.
								if (0 < bundanWaitFrame) {
										this.bundanMode = BundanMode.WAIT;
								} else {
										this.bundanFrameCounter = 0;
										this.bundanMode = (this.bundanDir == "tate") ? BundanMode.TATE_BACK : BundanMode.YOKO_BACK;
								}
						}
						break;
	
				case BundanMode.WAIT:
						int targetCount = bundanGoFrame + bundanWaitFrame;
						// The counter is not reset on entering WAIT, so WAIT compares it with go
						// plus wait frames.
						if (targetCount <= bundanFrameCounter) {
								this.bundanFrameCounter = 0;
								this.bundanMode = (this.bundanDir == "tate") ? BundanMode.TATE_BACK : BundanMode.YOKO_BACK;
						}
						break;
		
				case BundanMode.TATE_BACK:
				case BundanMode.YOKO_BACK:
					                    
						if (bundanFrameCounter <= bundanBackFrame) {
				            
								// The lerp starts from the current value with a growing ratio, so
								// the value eases toward 0 and reaches it at the last back frame,
								// where the ratio is 1.
								float ratio = (1.0f / bundanBackFrame) * (float)this.bundanFrameCounter;

								this.updateBundanParam = Mathf.Lerp (updateBundanParam, 0, ratio);
						} else {
								this.updateBundanParam = 0;
								this.bundanMode = BundanMode.END;
						}
						break;

				// END takes one more call after the value reaches 0, then clears the target index,
				// raster list and preference.
				case BundanMode.END:
						bundanMonsterIdx = -1;
						this.bundanMode = BundanMode.NONE;
				
						m_raster_target_idx_list.Clear ();

						ResetPriorRasterPreference (EffectRasterType.BUNDAN);
						return true;
				}
				return false;
		}
}
