/*
 * Runs the sword-clone, round-slicer, crack, souryu and deadly-spin battle effects as pairs of
 * commands. Each cmd_*_init method parses an underscore-separated argument, creates or reuses
 * sprite objects or clone avatars, and then queues a follow-up command name with the same argument
 * in m_cmds and m_cmds_arg. The per-frame methods return false while their animation or motion is
 * still running and true once it has finished. State is shared across calls through multi_sso,
 * btlEff (sword at index, damage at index + 10), m_ava, the move counters mv_cnt and mul_mv_cnt,
 * the centres spos, avaSpos and epos, and bunshinHeight. Combatant ids below 10 index m_party_ch,
 * and ids of 10 or more index m_monsters by id % 10; many offsets switch on that split.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public partial class BattleEffect
{
	/// <summary>
	/// Argument begins with a multi_sso slot index. A new SSObject is created every time, so any
	/// object already in that slot is replaced without Term.
	/// </summary>
	private bool cmd_souryu_init(string arg)
	{
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		// Example: slot 0 gets 2620 + 1 = 2621 and slot 1 gets 2660 + 1 = 2661. Any nonzero slot
		// uses the higher base.
		int prio = (index != 0) ? 2660 : 2620;
		this.multi_sso[index] = new BattleEffect.SSObject();
		this.multi_sso[index].Load("effect/dmg_180_souryuha.ssb", true);
		this.multi_sso[index].SetVisible(true);
		this.multi_sso[index].SetScale(1f, 1f);
		this.multi_sso[index].SetPriority(prio + 1);
		// Slot 0 stays at the fixed point (480, 270). Slot 1 is moved to follow the acting
		// character's height on the next line.
		this.multi_sso[index].SetPos(480f, 270f);
		if (index == 1)
		{
			// Example: if the actor is at y = 300, slot 1 is drawn at (480, 278).
			this.multi_sso[index].SetPos(480f, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
		}
		// Non-looping, so IsEnd can report completion to cmd_souryu.
		this.multi_sso[index].m_loop = false;
		this.multi_sso[index].PlayBattleEff(index);
		this.m_cmds.Add("souryucalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Polls the slot chosen by the first argument field. On completion it hides and terminates the
	/// object but leaves it in multi_sso, and the next init overwrites the slot.
	/// </summary>
	private bool cmd_souryu(string arg)
	{
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		if (this.multi_sso[index].IsEnd())
		{
			this.multi_sso[index].SetVisible(false);
			this.multi_sso[index].Term();
			return true;
		}
		return false;
	}

	private bool cmd_crack_init(string arg)
	{
		// Uses the shared EffectData.equal_magni_sso table at fixed slot 68. CreateEffect must
		// fill that slot before the calls below touch it.
		this.CreateEffect(BattleEffect.EffectType.EQUAL_MAGNI, 68);
		EffectData.equal_magni_sso[68].SetVisible(true);
		EffectData.equal_magni_sso[68].SetScale(1f, 1f);
		EffectData.equal_magni_sso[68].SetPriority(2649);
		// Centred horizontally and placed 50 units above the first target's stored position.
		EffectData.equal_magni_sso[68].SetPos(480f, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - 50f);
		EffectData.equal_magni_sso[68].m_loop = false;
		EffectData.equal_magni_sso[68].PlayBattleEff(0);
		this.m_cmds.Add("crackcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	private bool cmd_crack(string arg)
	{
		if (EffectData.equal_magni_sso[68].IsEnd())
		{
			EffectData.equal_magni_sso[68].SetVisible(false);
			EffectData.equal_magni_sso[68].Term();
			// Clearing slot 68 after Term means a later cmd_crack_init works on a freshly created
			// effect.
			EffectData.equal_magni_sso[68] = null;
			return true;
		}
		return false;
	}

	// 分身剣ブロック
	private bool cmd_bunshinken_init(string arg)
	{
		// Argument format is index_target_direction. The animation number comes from the first
		// spell in use, via GetDispKenAnimNo.
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int id = battleAction._use_spell[0];
		int dispKenAnimNo = this.GetDispKenAnimNo(id);
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		string target = parts[1];
		string direction = parts[2];
		// The sword object is loaded only once per slot. cmd_bunshinken nulls the slot when its
		// animation ends, so the next use reloads it.
		if (this.btlEff[index] == null)
		{
			this.btlEff[index] = new BattleEffect.SSObject();
			this.btlEff[index].Load("effect/wpn_062_sword.ssb", true);
		}
		this.btlEff[index].SetPause(false);
		this.btlEff[index].SetVisible(true);
		// "l" keeps the 2.25 scale and "r" mirrors it horizontally. Any other value leaves
		// whatever scale the object already had.
		if (direction == "l")
		{
			this.btlEff[index].SetScale(2.25f, 2.25f);
		}
		else if (direction == "r")
		{
			this.btlEff[index].SetScale(-2.25f, 2.25f);
		}
		this.btlEff[index].SetPriority(3000);
		// Initial placement is the actor at y - 22, the first target at (x + 5, y - 50), or clone
		// avatar `index`. The avatar slot shares the effect's index, so each clone carries its own
		// sword.
		if (target == "me")
		{
			this.btlEff[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
		}
		else if (target == "you")
		{
			this.btlEff[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x + 5f, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - 50f);
		}
		else if (target == "ava")
		{
			this.btlEff[index].SetPos(BattleEffect.m_ava[index].now_pos.x, BattleEffect.m_ava[index].now_pos.y - 22f);
		}
		this.btlEff[index].m_loop = false;
		// Plays once (m_loop is false) so that cmd_bunshinken can detect the end.
		this.btlEff[index].PlayBattleEff(dispKenAnimNo);
		this.m_cmds.Add("bunshincalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Re-positions the sword every frame so it tracks a moving actor, target or avatar, then
	/// releases the slot once the animation has finished.
	/// </summary>
	private bool cmd_bunshinken(string arg)
	{
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		string target = parts[1];
		int meOffsetX = 0;
		int meOffsetY = 0;
		// Offsets depend on the combatant kind: ids below 10 get (0, 22), and others get (5, 50).
		// Example: target id 12 at (700, 300) puts the sword at (705, 250).
		if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10)
		{
			meOffsetX = 0;
			meOffsetY = 22;
		}
		else
		{
			meOffsetX = 5;
			meOffsetY = 50;
		}
		int youOffsetX = 0;
		int youOffsetY = 0;
		// With an empty target list both target offsets stay at zero.
		if (this.m_cmd_task[this.m_act_cnt]._you.Count > 0)
		{
			if (this.m_cmd_task[this.m_act_cnt]._you[0] < 10)
			{
				youOffsetX = 0;
				youOffsetY = 22;
			}
			else
			{
				youOffsetX = 5;
				youOffsetY = 50;
			}
		}
		if (target == "me")
		{
			this.btlEff[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x + (float)meOffsetX, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - (float)meOffsetY);
		}
		else if (target == "you")
		{
			this.btlEff[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x + (float)youOffsetX, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - (float)youOffsetY);
		}
		else if (target == "ava")
		{
			this.btlEff[index].SetPos(BattleEffect.m_ava[index].now_pos.x, BattleEffect.m_ava[index].now_pos.y - 22f);
		}
		// Nulling the slot after Term makes cmd_bunshinken_init load a new object for its next
		// use.
		if (this.btlEff[index].IsEnd())
		{
			this.btlEff[index].SetVisible(false);
			this.btlEff[index].Term();
			this.btlEff[index] = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Argument format is index_direction. The damage sprite lives at btlEff[index + 10] so it
	/// never collides with the sword sprite of the same index.
	/// </summary>
	private bool cmd_bunshinken_dmg_init(string arg)
	{
		Vector2 scale = Vector2.zero;
		Vector2 nullPos = Vector2.zero;
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		string direction = parts[1];
		if (this.btlEff[index + 10] == null)
		{
			this.btlEff[index + 10] = new BattleEffect.SSObject();
			this.btlEff[index + 10].Load("effect/dmg_062_sword.ssb", true);
		}
		this.btlEff[index + 10].SetPause(false);
		this.btlEff[index + 10].SetVisible(true);
		// Only "l" keeps normal orientation at scale 1. Every other direction string mirrors the
		// sprite.
		scale = ((!(direction == "l")) ? new Vector2(-1f, 1f) : new Vector2(1f, 1f));
		this.btlEff[index + 10].SetScale(scale.x, scale.y);
		this.btlEff[index + 10].SetPriority(3000);
		battleEffectEvangelion.idx = this.m_cmd_task[this.m_act_cnt]._you[0];
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		// Anchored at null point B of the first target, then spread out per clone with the offset
		// table.
		nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
		// Example: clone 2 is drawn at the null point plus (-66, -31).
		this.btlEff[index + 10].SetPos(nullPos.x + this.GetBunnsinnOffset(index).x, nullPos.y + this.GetBunnsinnOffset(index).y);
		this.btlEff[index + 10].m_loop = false;
		this.btlEff[index + 10].PlayBattleEff(0);
		this.m_cmds.Add("bunshindmgcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Fixed per-clone offsets for clones 0 to 9. Clones 6, 7 and any index outside the table sit
	/// exactly on the anchor.
	/// </summary>
	private Vector2 GetBunnsinnOffset(int idx)
	{
		switch (idx)
		{
		case 0:
			return new Vector2(-31f, -16f);
		case 1:
			return new Vector2(6f, 3f);
		case 2:
			return new Vector2(-66f, -31f);
		case 3:
			return new Vector2(39f, 19f);
		case 4:
			return new Vector2(-47f, 28f);
		case 5:
			return new Vector2(53f, -25f);
		case 6:
			return new Vector2(0f, 0f);
		case 7:
			return new Vector2(0f, 0f);
		case 8:
			return new Vector2(-20f, -30f);
		case 9:
			return new Vector2(20f, 20f);
		default:
			return new Vector2(0f, 0f);
		}
	}

	/// <summary>
	/// Polls the damage sprite at index + 10 and nulls it when finished, so the next damage init
	/// reloads the asset.
	/// </summary>
	private bool cmd_bunshinken_dmg(string arg)
	{
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		if (this.btlEff[index + 10].IsEnd())
		{
			this.btlEff[index + 10].SetVisible(false);
			this.btlEff[index + 10].Term();
			this.btlEff[index + 10] = null;
			return true;
		}
		return false;
	}

	// 分身剣自キャラブロック
	private bool cmd_bunshinmv_init(string arg)
	{
		// Argument format is frames_step_start, optionally followed by _deadly. Only the deadly
		// flag is read here; the other fields are used per frame by cmd_bunshinmv.
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int me = battleAction._me[0];
		int you = battleAction._you[0];
		bool isDeadly = false;
		if (parts.Length > 3 && parts[3] == "deadly")
		{
			isDeadly = true;
		}
		// The actor's untouched palette is saved so cmd_bunshinmv can restore it when the orbit
		// ends. It must be copied before the alpha change below.
		this.keepMvelBunOriginalPalette = this.GetCopyPalette(battleAction._me[0]);
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.isReturnOriginalPos = true;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		battleEffectEvangelion.idx = you;
		// spos becomes the centre of the orbit: null point B of the first target.
		this.spos = this.GetNullPos(battleEffectEvangelion, false, 0);
		// The horizontal radius is 1.3 times the target's scaled width, with a floor of 120.
		// Example: a scaled width of 80 gives 104, so 120 is used. cmd_bunshinavamv also reads
		// these radii, so this init must run before any clone avatar moves.
		this.bunshinHeight.x = Mathf.Max(this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH) * 1.3f / Monster.SCALE_X, 120f);
		this.bunshinHeight.y = this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT) / Monster.SCALE_Y / 1.375f;
		// The vertical radius has a floor of mvelavaelBunshinkenHeightMin so small targets still
		// get a visible orbit.
		if (this.bunshinHeight.y < this.mvelavaelBunshinkenHeightMin)
		{
			this.bunshinHeight.y = this.mvelavaelBunshinkenHeightMin;
		}
		// Deadly moves use the OwnMovement alpha variant and others use OwnFollow. The result is
		// applied to the actor's image at once.
		Color32[] copyPalette = this.GetCopyPalette(battleAction._me[0]);
		if (isDeadly)
		{
			copyPalette = this.GetAlphaChangePalette(copyPalette, BattleEffect.ShadowCloningType.OwnMovement);
		}
		else
		{
			copyPalette = this.GetAlphaChangePalette(copyPalette, BattleEffect.ShadowCloningType.OwnFollow);
		}
		// mv_cnt is shared with the other ellipse moves in this file, so only one of them can
		// drive the actor at a time.
		this.mv_cnt = 0;
		BattleEffect.m_party_ch[battleAction._me[0]].m_img.SetPalette(copyPalette);
		if (isDeadly)
		{
			// Deadly moves raise isNeedMoveCommandSort so the command order is re-sorted
			// elsewhere.
			this.isNeedMoveCommandSort = true;
		}
		this.m_cmds.Add("bunshinmvcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Moves the actor one step along an ellipse around spos using bunshinHeight as radii.
	/// Arguments are frames_step_start[_deadly], with step and start in degrees.
	/// </summary>
	private bool cmd_bunshinmv(string arg)
	{
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int frameCount = int.Parse(parts[0]);
		float angleStep = float.Parse(parts[1]);
		float angleStart = float.Parse(parts[2]);
		bool isDeadly = false;
		if (parts.Length > 3 && parts[3] == "deadly")
		{
			isDeadly = true;
		}
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int me = battleAction._me[0];
		// The counter is incremented before the test, so with frameCount N the actor moves on
		// calls 1 to N-1 and the Nth call finishes.
		this.mv_cnt++;
		if (this.mv_cnt < frameCount)
		{
			Vector2 offset = Vector2.zero;
			// Example: step 30, start 0, count 3 gives 90 degrees, so the offset is (0,
			// bunshinHeight.y).
			float angle = (angleStep * (float)this.mv_cnt + angleStart) * 3.1415927f / 180f;
			offset.x = this.bunshinHeight.x * Mathf.Cos(angle);
			offset.y = this.bunshinHeight.y * Mathf.Sin(angle);
			// During the orbit the actor is also shifted 10 units left. The final placement below
			// omits this shift.
			this.m_position[me] = new Vector2(this.spos.x + offset.x - 10f, this.spos.y + offset.y);
			// At or beyond the centre on y the actor gets priority 2660 and shape 12, otherwise
			// 2651 and shape 15. Deadly moves keep whatever shape is already set.
			if (this.m_position[me].y >= this.spos.y)
			{
				BattleEffect.m_party_ch[me].SetPriority(2660);
				if (!isDeadly)
				{
					this.m_shape[me] = 12;
				}
			}
			else
			{
				BattleEffect.m_party_ch[me].SetPriority(2651);
				if (!isDeadly)
				{
					this.m_shape[me] = 15;
				}
			}
			return false;
		}
		// A non-deadly move always ends at 90 degrees, so spos + (0, bunshinHeight.y). A deadly
		// move ends at the angle for the final count; for example frameCount 12, step 30, start 0
		// ends at 360 degrees, which is spos + (bunshinHeight.x, 0).
		float endAngle = 1.5707964f;
		Vector2 endOffset = Vector2.zero;
		if (isDeadly)
		{
			endAngle = (angleStep * (float)this.mv_cnt + angleStart) * 3.1415927f / 180f;
		}
		endOffset.x = this.bunshinHeight.x * Mathf.Cos(endAngle);
		endOffset.y = this.bunshinHeight.y * Mathf.Sin(endAngle);
		this.m_position[me] = new Vector2(this.spos.x + endOffset.x, this.spos.y + endOffset.y);
		BattleEffect.m_party_ch[me].SetPriority(2660);
		// Restores the palette saved in cmd_bunshinmv_init, ending the translucent look.
		BattleEffect.m_party_ch[me].m_img.SetPalette(this.keepMvelBunOriginalPalette);
		if (!isDeadly)
		{
			this.m_shape[me] = 12;
		}
		return true;
	}

	/// <summary>
	/// Argument format is index_frames_step_start, optionally followed by _deadly. The flag sits in
	/// the fifth field because the avatar index comes first.
	/// </summary>
	private bool cmd_bunshinavamv_init(string arg)
	{
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		bool isDeadly = false;
		if (parts.Length > 4 && parts[4] == "deadly")
		{
			isDeadly = true;
		}
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.isReturnOriginalPos = true;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		battleEffectEvangelion.idx = this.m_cmd_task[this.m_act_cnt]._you[0];
		// avaSpos, the clone's orbit centre, is the first target's null point B, like the actor's
		// spos.
		this.avaSpos = this.GetNullPos(battleEffectEvangelion, false, 0);
		Color32[] copyPalette = this.GetCopyPalette(this.m_cmd_task[this.m_act_cnt]._me[0]);
		Color32[] newColor = this.GetAlphaChangePalette(copyPalette, BattleEffect.ShadowCloningType.OwnFollow);
		if (isDeadly)
		{
			newColor = this.GetAlphaChangePalette(copyPalette, BattleEffect.ShadowCloningType.OwnMovement);
		}
		// The avatar copies the acting character's object and is parked at (1500, 0) until its
		// first move frame positions it.
		BattleEffect.m_ava[index].avatar.Init(BattleEffect.m_party_ch[this.m_cmd_task[this.m_act_cnt]._me[0]].m_obj_no);
		BattleEffect.m_ava[index].now_pos = new Vector2(1500f, 0f);
		BattleEffect.m_ava[index].avatar.SetPriority(2659);
		BattleEffect.m_ava[index].avatar.m_img.SetPalette(newColor);
		BattleEffect.m_ava[index].before_pos = new Vector2(1500f, 0f);
		BattleEffect.avatarShape[index] = 12;
		this.mul_mv_cnt[index] = 0;
		// For deadly moves both the avatar move command and its calc command are registered with
		// setSortCommandMulti for this index. cmd_deadlyend resets these registrations.
		if (isDeadly)
		{
			this.setSortCommandMulti("bunshinavamv", index);
			this.setSortCommandMulti("bunshinavamvcalc", index);
		}
		this.m_cmds.Add("bunshinavamvcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Moves clone avatar `index` along the same ellipse as the actor, using its own counter
	/// mul_mv_cnt[index] and the radii in bunshinHeight. It draws the avatar directly each frame.
	/// </summary>
	private bool cmd_bunshinavamv(string arg)
	{
		BattleAction task = this.GetTask();
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		int frameCount = int.Parse(parts[1]);
		float angleStep = float.Parse(parts[2]);
		float angleStart = float.Parse(parts[3]);
		bool isDeadly = false;
		if (parts.Length > 4 && parts[4] == "deadly")
		{
			isDeadly = true;
		}
		// Same timing as cmd_bunshinmv: with frameCount N the avatar moves and draws on counts 1
		// to N-1.
		this.mul_mv_cnt[index]++;
		if (this.mul_mv_cnt[index] < frameCount)
		{
			Vector2 offset = Vector2.zero;
			float angle = (angleStep * (float)this.mul_mv_cnt[index] + angleStart) * 3.1415927f / 180f;
			offset.x = this.bunshinHeight.x * Mathf.Cos(angle);
			offset.y = this.bunshinHeight.y * Mathf.Sin(angle);
			BattleEffect.m_ava[index].now_pos = new Vector2(this.avaSpos.x + offset.x, this.avaSpos.y + offset.y);
			Vector2 monsterSize = Vector2.zero;
			// Size lookup: a party-side target (id below 10) uses monsterSize[0]. A monster uses
			// its monster_id - 1 as the index into BattleWork.monsterSize.
			if (task._you[0] < 10)
			{
				monsterSize = BattleWork.monsterSize[0];
			}
			else
			{
				int monsterIndex = this.m_monsters[task._you[0] % 10].m_monster_id - 1;
				monsterSize = BattleWork.monsterSize[monsterIndex];
			}
			// Only targets larger than 135 by 167 shift the clone 10 units left.
			if (monsterSize.x > 135f && monsterSize.y > 167f)
			{
				BattleEffect.m_ava[index].now_pos.x = BattleEffect.m_ava[index].now_pos.x - 10f;
			}
			// Layering matches the actor: 2659 at or below the centre on y, 2651 above it. Deadly
			// clones mirror the actor's current shape, and others alternate between shapes 12 and
			// 15.
			if (BattleEffect.m_ava[index].now_pos.y >= this.avaSpos.y)
			{
				BattleEffect.m_ava[index].avatar.SetPriority(2659);
				if (isDeadly)
				{
					BattleEffect.m_ava[index].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.y), this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]], 0);
				}
				else
				{
					BattleEffect.m_ava[index].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.y), 12, 0);
				}
			}
			else
			{
				BattleEffect.m_ava[index].avatar.SetPriority(2651);
				if (isDeadly)
				{
					BattleEffect.m_ava[index].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.y), this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]], 0);
				}
				else
				{
					BattleEffect.m_ava[index].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.y), 15, 0);
				}
			}
			return false;
		}
		// On finishing, the avatar's priority is reset to 2659. It is not redrawn and its palette
		// is not restored here.
		BattleEffect.m_ava[index].avatar.SetPriority(2659);
		return true;
	}

	// 移動 楕円
	private bool cmd_before_ellipse_move(string arg)
	{
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		Vector2 radius = Vector2.zero;
		this.spos = this.m_position[battleAction._me[0]];
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = battleAction._you[0];
		battleEffectEvangelion.isReturnOriginalPos = true;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		Vector2 nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
		// The radius is computed only for monster targets (id 10 or more). Otherwise it stays zero
		// and epos equals the null point.
		if (0 < battleAction._you.Count && 10 <= battleAction._you[0])
		{
			radius.x = Mathf.Max(this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH) * 1.3f / Monster.SCALE_X, 120f);
			radius.y = this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT) / Monster.SCALE_Y / 1.375f;
		}
		BattleAction battleAction2 = this.m_cmd_task[this.m_act_cnt];
		int skill_id = battleAction2._skill_id;
		// Skill 27 uses the full vertical radius with the mvelavaelBunshinkenHeightMin floor.
		// Other skills use half of it with no floor. Example: a radius of 60 moves epos down 30,
		// or 60 for skill 27.
		if (skill_id != 27)
		{
			nullPos.y += radius.y / 2f;
		}
		else
		{
			if (radius.y < this.mvelavaelBunshinkenHeightMin)
			{
				radius.y = this.mvelavaelBunshinkenHeightMin;
			}
			nullPos.y += radius.y;
		}
		this.epos = new Vector2(nullPos.x, nullPos.y);
		// Resets the shared mv_cnt.
		this.mv_cnt = 0;
		this.m_cmds.Add("mvcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Argument format is index_target. The animation number comes from the first spell via
	/// GetDispYariAnimNo, and a new object always replaces multi_sso[index].
	/// </summary>
	private bool cmd_roundslicer_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int me = battleAction._me[0];
		int you = battleAction._you[0];
		int id = battleAction._use_spell[0];
		int dispYariAnimNo = this.GetDispYariAnimNo(id);
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		string target = parts[1];
		this.multi_sso[index] = new BattleEffect.SSObject();
		this.multi_sso[index].Load("effect/wpn_186_roundslicer.ssb", true);
		this.multi_sso[index].SetVisible(true);
		this.multi_sso[index].SetScale(-2.25f, 2.25f);
		this.multi_sso[index].SetPriority(2658);
		// Only "me" (actor at y - 22) and "ava" (avatar `index` at y - 22) are placed here. Any
		// other target keeps the object's default position until the per-frame update.
		if (target == "me")
		{
			this.multi_sso[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
		}
		else if (target == "ava")
		{
			this.multi_sso[index].SetPos(BattleEffect.m_ava[index].now_pos.x, BattleEffect.m_ava[index].now_pos.y - 22f);
		}
		this.multi_sso[index].m_loop = false;
		this.multi_sso[index].PlayBattleEff(dispYariAnimNo);
		this.m_cmds.Add("roundcalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Keeps the round slicer attached to its owner each frame and flips and layers it relative to
	/// a reference point.
	/// </summary>
	private bool cmd_roundslicer(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int me = battleAction._me[0];
		int you = battleAction._you[0];
		Vector2 meOffset = Vector2.zero;
		Vector2 youOffset = Vector2.zero;
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		string target = parts[1];
		// Offsets are (0, 22) for ids below 10 and (5, 50) otherwise. Only the actor's offset is
		// applied below.
		meOffset = ((me < 10) ? new Vector2(0f, 22f) : new Vector2(5f, 50f));
		youOffset = ((you < 10) ? new Vector2(0f, 22f) : new Vector2(5f, 50f));
		if (target == "me")
		{
			this.multi_sso[index].SetPos(this.m_position[me].x + (float)((int)meOffset.x), this.m_position[me].y - (float)((int)meOffset.y));
			// For the actor, the reference is the first target. The sprite faces normally when the
			// actor is at or right of the target and is mirrored otherwise. It sits at priority
			// 2658 when the actor is at or below the target on y, and at 2650 otherwise.
			if (this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x >= this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x)
			{
				this.multi_sso[index].SetScale(2.25f, 2.25f);
			}
			else
			{
				this.multi_sso[index].SetScale(-2.25f, 2.25f);
			}
			if (this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y >= this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y)
			{
				this.multi_sso[index].SetPriority(2658);
			}
			else
			{
				this.multi_sso[index].SetPriority(2650);
			}
		}
		else if (target == "ava")
		{
			this.multi_sso[index].SetPos(BattleEffect.m_ava[index].now_pos.x, BattleEffect.m_ava[index].now_pos.y - 22f);
			// For an avatar, the reference is before_pos, the orbit centre set by
			// cmd_avatar_ellipse_round_init. This way the slicer turns and changes layer as the
			// clone circles.
			if (BattleEffect.m_ava[index].now_pos.x >= BattleEffect.m_ava[index].before_pos.x)
			{
				this.multi_sso[index].SetScale(2.25f, 2.25f);
			}
			else
			{
				this.multi_sso[index].SetScale(-2.25f, 2.25f);
			}
			if (BattleEffect.m_ava[index].now_pos.y >= BattleEffect.m_ava[index].before_pos.y)
			{
				this.multi_sso[index].SetPriority(2658);
			}
			else
			{
				this.multi_sso[index].SetPriority(2650);
			}
		}
		// After the animation ends the object is hidden and terminated but stays in multi_sso
		// until the next init replaces it.
		if (this.multi_sso[index].IsEnd())
		{
			this.multi_sso[index].SetVisible(false);
			this.multi_sso[index].Term();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The first argument field picks the orbit centre: "me" uses the actor's null point B, "you"
	/// uses the first target's, and anything else uses the actor's current position.
	/// </summary>
	private bool cmd_move_ellipse_round_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int me = battleAction._me[0];
		int you = battleAction._you[0];
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		battleEffectEvangelion.isReturnOriginalPos = true;
		this.spos = this.m_position[me];
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		if (parts[0] == "me")
		{
			battleEffectEvangelion.idx = me;
			this.spos = this.GetNullPos(battleEffectEvangelion, false, 0);
		}
		else if (parts[0] == "you")
		{
			battleEffectEvangelion.idx = you;
			this.spos = this.GetNullPos(battleEffectEvangelion, false, 0);
		}
		// Starting at -3 shifts the schedule. With frameCount 10 the per-frame counter runs -2
		// through 7, giving ten moving frames before the eleventh call returns true.
		this.mv_cnt = -3;
		this.m_cmds.Add("mvelroucalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Orbits the actor around spos plus a centre offset. Fields are
	/// mode_frames_offsetX_offsetY_radiusX_radiusY.
	/// </summary>
	private bool cmd_move_ellipse_round(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int frameCount = int.Parse(parts[1]);
		float offsetX = float.Parse(parts[2]);
		float offsetY = float.Parse(parts[3]);
		float radiusX = float.Parse(parts[4]);
		float radiusY = float.Parse(parts[5]);
		Vector2 offset = new Vector2(0f, 0f);
		// For monster targets, the radii from the argument are replaced by the target's size. The
		// horizontal radius has a floor of 120, but there is no 1.3 factor and no vertical floor,
		// unlike cmd_bunshinmv_init.
		if (0 < battleAction._you.Count && 10 <= battleAction._you[0])
		{
			radiusX = Mathf.Max(this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH) / Monster.SCALE_X, 120f);
			radiusY = this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT) / Monster.SCALE_Y / 1.375f;
		}
		this.mv_cnt++;
		if (this.mv_cnt <= frameCount - 3)
		{
			// The offsets are negated, so at a count of 0 the actor sits radiusX to the left of
			// the centre.
			offset.x -= Mathf.Cos(21.99115f / (float)frameCount * (float)this.mv_cnt) * radiusX;
			offset.y -= Mathf.Sin(21.99115f / (float)frameCount * (float)this.mv_cnt) * radiusY;
			this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]] = new Vector2(this.spos.x + offset.x + offsetX, this.spos.y + offset.y + offsetY);
			// Shape 12 is used while the actor is at or right of the centre and shape 15 while
			// left of it.
			if (this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x >= this.spos.x + offsetX)
			{
				this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 12;
			}
			else
			{
				this.m_shape[this.m_cmd_task[this.m_act_cnt]._me[0]] = 15;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Argument format is index_frames_offsetX_offsetY_radiusX_radiusY. The clone orbits the first
	/// target's null point B plus (offsetX, offsetY), which is stored in before_pos as the orbit
	/// centre.
	/// </summary>
	private bool cmd_avatar_ellipse_round_init(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		int me = battleAction._me[0];
		int you = battleAction._you[0];
		Vector2 nullPos = Vector2.zero;
		Vector2 offset = Vector2.zero;
		BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
		battleEffectEvangelion.idx = you;
		battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
		nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		Color32[] copyPalette = this.GetCopyPalette(me);
		Color32[] newColor = this.GetAlphaChangePalette(copyPalette, BattleEffect.ShadowCloningType.OwnMovement);
		offset.x = float.Parse(parts[2]);
		offset.y = float.Parse(parts[3]);
		// The counter starts at -3 so the clone follows the same frame schedule as
		// cmd_move_ellipse_round.
		this.mul_mv_cnt[index] = -3;
		BattleEffect.m_ava[index].avatar.Init(BattleEffect.m_party_ch[me].m_obj_no);
		BattleEffect.m_ava[index].now_pos = new Vector2(1500f, 0f);
		BattleEffect.m_ava[index].avatar.SetPriority(2659);
		BattleEffect.m_ava[index].avatar.m_img.SetPalette(newColor);
		// now_pos is reset to zero after the park position, so the clone's position is only
		// meaningful after the first per-frame call.
		BattleEffect.m_ava[index].now_pos = Vector2.zero;
		BattleEffect.m_ava[index].before_pos = nullPos + offset;
		this.m_cmds.Add("avaelroucalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Moves and draws clone `index` around before_pos with the same negated ellipse as the actor.
	/// Radii come from the argument unless the target is a monster.
	/// </summary>
	private bool cmd_avatar_ellipse_round(string arg)
	{
		BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		int frameCount = int.Parse(parts[1]);
		float radiusX = float.Parse(parts[4]);
		float radiusY = float.Parse(parts[5]);
		Vector2 offset = Vector2.zero;
		if (0 < battleAction._you.Count && 10 <= battleAction._you[0])
		{
			radiusX = Mathf.Max(this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.WIDTH) / Monster.SCALE_X, 120f);
			radiusY = this.GetMonsterSize(battleAction._you[0], BattleEffect.SizeSpecification.HALF_HEIGHT) / Monster.SCALE_Y / 1.375f;
		}
		this.mul_mv_cnt[index]++;
		if (this.mul_mv_cnt[index] <= frameCount - 3)
		{
			offset.x -= Mathf.Cos(21.99115f / (float)frameCount * (float)this.mul_mv_cnt[index]) * radiusX;
			offset.y -= Mathf.Sin(21.99115f / (float)frameCount * (float)this.mul_mv_cnt[index]) * radiusY;
			BattleEffect.m_ava[index].now_pos = new Vector2(BattleEffect.m_ava[index].before_pos.x + offset.x, BattleEffect.m_ava[index].before_pos.y + offset.y);
			// Uses the same rule as the actor: shape 12 at or right of the centre, 15 otherwise.
			if (BattleEffect.m_ava[index].now_pos.x >= BattleEffect.m_ava[index].before_pos.x)
			{
				BattleEffect.m_ava[index].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.y), 12, 0);
			}
			else
			{
				BattleEffect.m_ava[index].avatar.Draw(Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.x), Mathf.RoundToInt(BattleEffect.m_ava[index].now_pos.y), 15, 0);
			}
			return false;
		}
		return true;
	}

	// 必殺回転ブロック
	private bool cmd_deadlyspin_init(string arg, BattleEffect.DeadlyOption opt = BattleEffect.DeadlyOption.NONE)
	{
		int priority = 3000;
		if (opt == BattleEffect.DeadlyOption.DEADLY_SPIN)
		{
			priority = 2659;
		}
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		string target = parts[1];
		this.multi_sso[index] = new BattleEffect.SSObject();
		this.multi_sso[index].Load("effect/wpn_122_deadlyspin.ssb", true);
		this.multi_sso[index].SetVisible(true);
		this.multi_sso[index].SetScale(2.25f, 2.25f);
		this.multi_sso[index].SetPriority(priority);
		if (target == "me")
		{
			this.multi_sso[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
		}
		else if (target == "you")
		{
			this.multi_sso[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x + 5f, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - 50f);
		}
		else if (target == "ava")
		{
			this.multi_sso[index].SetPos(BattleEffect.m_ava[index].now_pos.x, BattleEffect.m_ava[index].now_pos.y - 22f);
		}
		// Looping playback through Play, so the animation never ends by itself. cmd_deadlyspin
		// instead finishes when the sprite is hidden or its slot is cleared, for example by
		// cmd_deadly_invisible.
		this.multi_sso[index].m_loop = true;
		this.multi_sso[index].Play(0);
		this.m_cmds.Add("deadlycalc");
		this.m_cmds_arg.Add(arg);
		return true;
	}

	/// <summary>
	/// Keeps the spin on its owner every frame. It reports completion when the slot is null or the
	/// sprite has been hidden.
	/// </summary>
	private bool cmd_deadlyspin(string arg)
	{
		string[] parts = arg.Split(new char[]
		{
			'_'
		});
		int index = int.Parse(parts[0]);
		string target = parts[1];
		int meOffsetX = 0;
		int meOffsetY = 0;
		if (this.multi_sso[index] == null)
		{
			return true;
		}
		// A party-side actor gets offset (15, 22) and normal scale; a monster actor gets (5, 50)
		// and a mirrored scale. The scale follows the actor even when the target field is "you" or
		// "ava".
		if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10)
		{
			meOffsetX = 15;
			meOffsetY = 22;
			this.multi_sso[index].SetScale(2.25f, 2.25f);
		}
		else
		{
			meOffsetX = 5;
			meOffsetY = 50;
			this.multi_sso[index].SetScale(-2.25f, 2.25f);
		}
		int youOffsetX = 0;
		int youOffsetY = 0;
		if (this.m_cmd_task[this.m_act_cnt]._you.Count > 0)
		{
			if (this.m_cmd_task[this.m_act_cnt]._you[0] < 10)
			{
				youOffsetX = 0;
				youOffsetY = 22;
			}
			else
			{
				youOffsetX = 5;
				youOffsetY = 50;
			}
		}
		if (target == "me")
		{
			this.multi_sso[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x + (float)meOffsetX, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - (float)meOffsetY);
		}
		else if (target == "you")
		{
			this.multi_sso[index].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x + (float)youOffsetX, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - (float)youOffsetY);
		}
		else if (target == "ava")
		{
			this.multi_sso[index].SetPos(BattleEffect.m_ava[index].now_pos.x, BattleEffect.m_ava[index].now_pos.y - 22f);
		}
		if (!this.multi_sso[index].m_visible)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears the ordering that cmd_bunshinavamv_init registered with setSortCommandMulti for
	/// deadly moves.
	/// </summary>
	private bool cmd_deadlyend()
	{
		this.resetSortCommandMulti();
		return true;
	}

	/// <summary>
	/// The argument is just the slot index. Nulling the slot makes the next cmd_deadlyspin call
	/// return true.
	/// </summary>
	private bool cmd_deadly_invisible(string arg)
	{
		int index = int.Parse(arg);
		this.multi_sso[index].SetVisible(false);
		this.multi_sso[index].Term();
		this.multi_sso[index] = null;
		return true;
	}
}
