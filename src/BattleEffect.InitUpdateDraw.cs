/*
 * Sets up and runs the battle's visual side. Init loads sounds and effect data, builds ten player
 * movement controllers and shakers, creates party characters at formation positions, and applies
 * event-specific position overrides. SetupBattleMonsters fills ten monster slots from the battle's
 * monster list and queues their entrance moves. Each frame, Update advances every controller,
 * shaker and effect runner, steps queued command animations while isAnimPhase is set, and then
 * calls Draw. The shared m_position and partypos arrays use indices below 10 for player slots (7
 * is the extra character in event battle 33) and 10 plus n for monster slot n.
 */
using System;
using System.Collections.Generic;
using Rewired;
using BattleLogic;
using UnityEngine;
using UnityEngine.Rendering;
using BattleEff.Support;

public partial class BattleEffect {

	public void Init()
	{
		SoundManager.LoadResistSE(Sound.getSeName(0, 68));
		SoundManager.LoadResistSE(Sound.getSeName(0, 74));
		SoundManager.LoadResistSE(Sound.getSeName(0, 63));
		SoundManager.LoadResistSE(Sound.getSeName(0, EARTHRISER_EFFECT_INDEX));
		SoundManager.LoadResistSE(Sound.getSeName(0, 82));
		SoundManager.LoadResistSE(Sound.getSeName(0, 222));
		SoundManager.LoadResistSE(Sound.getSeName(0, 88));

		m_resist_effect_path.Add("sso062", "effect/wpn_062_sword.ssb");
		m_resist_effect_path.Add("em062", "effect/dmg_062_sword.ssb");

		partyAttack = new BattleEff.Support.PartyAttack();

		this._frame_counter = 0;
		this.isTisou = false;
		this.needs_wait_result = true;
		this.result_phase = BattleEffect.ResultPhase.START_RESULT;
		// _unit_all holds the same reference as GameCore.m_battle._unit_all, not a copy of the
		// units; the shaker setup at the end of Init reads it.
		this._unit_all = GameCore.m_battle._unit_all;

		this._player_pos_ctrl = null;
		this._player_pos_ctrl = new List<MoveManager>();
		this._player_shaker = null;
		this._player_shaker = new List<Shake>();
		// There is one controller and one shaker per player slot 0..9. Draw indexes both lists up
		// to active_party_num, so that count must not exceed ten.
		for(int i = 0; i < 10; i++)
		{
			this._player_pos_ctrl.Add(new MoveManager(Vector2.zero));
			this._player_shaker.Add(new Shake());
		}

		this._event_ctrl = new MoveManager(Vector2.zero);
		// _event_ctrl starts unused, but Update still advances it and Draw still calls end_judge
		// on it every frame.
		this._event_ctrl._use_flag = false;

		this.is_commander = GameCore.m_battle._party_work.Is_CommanderMode();
		this.is_hikaegairu = BattleWork.hikae_chara_flag;

		for (int i = 0; i < this.m_isDefence.Length; i++)
		{
			this.m_isDefence[i] = false;
		}

		for (int i = 0; i < this.m_shadow_tex.Length; i++)
		{
			this.m_shadow_tex[i] = Data.mon_shadow3;
			this.m_shadow_tex_color[i] = Color.black;
			this.m_is_shadow_draw_flag[i] = false;
		}

		if (BattleWork.last_battle_flag)
		{
			this.belbd = new BattleEffectLastBossDead();
		}

		this.active_party_num = 0;

		if (BattleWork.byuunei_btl_at_sky_flag)
		{
			this.cmd_equalmagni_sso_play_init("171_0_ce");
		}
		// The count is the joined, non-empty player units, plus one when commander_flag is set,
		// minus one in the nahato battle. Example: four joined units with commander_flag give 5,
		// or 4 if nahato_zyi_ga_battle_flag is also set.
		foreach(BattleLogic.BattleUnit unit in GameCore.m_battle._unit_players)
		{
			this.active_party_num += (!unit._empty_flag && !unit._is_not_join_flag) ? 1 : 0;
		}
		this.active_party_num += (BattleWork.commander_flag ? 1 : 0);

		if (BattleWork.nahato_zyi_ga_battle_flag)
		{
			this.active_party_num--;
		}

		for (int i = 0; i < this.active_party_num; i++)
		{
			// The formation table stores 1-based grid coordinates, so partypos_org holds them
			// 0-based. Example: a table entry of (3, 2) becomes (2, 1).
			int num = DataTable.formation_pos_data_table[GameCore.m_partyWork._formation, i]._pos_x - 1;
			int num2 = DataTable.formation_pos_data_table[GameCore.m_partyWork._formation, i]._pos_y - 1;
			this.partypos_org[i] = new BattleEffect.PROV_POSITION(num, num2);
		}

		// In commander mode the last counted slot is the commander. Its original position is fixed
		// at (38, 18), and its current position is the rounded formation position for that index.
		if (this.is_commander)
		{
			Vector2 form_pos = DataTable.get_form_pos(GameCore.m_partyWork._formation, this.active_party_num - 1);
			this.partypos_org[this.active_party_num - 1] = new BattleEffect.PROV_POSITION(38, 18);
			this.partypos[this.active_party_num - 1] = new BattleEffect.PROV_POSITION(Mathf.RoundToInt(form_pos.x), Mathf.RoundToInt(form_pos.y));
		}

		this.isVisibleChara = false;
		this._player_appear_flag = false;

		// The sky battle always builds exactly two characters. Slot 0 uses the looks of the first
		// _tsuikajun member and slot 1 is initialised with 0. Each slot gets its entrance move
		// from set_player_move_order.
		if (BattleWork.byuunei_btl_at_sky_flag)
		{
			Character item = new Character();
			Vector2 form_pos = DataTable.get_form_pos(GameCore.m_partyWork._formation, 0);
			this.partypos[0] = new BattleEffect.PROV_POSITION(Mathf.RoundToInt(form_pos.x), Mathf.RoundToInt(form_pos.y));
			this.m_position[0] = new Vector2((float)this.partypos[0].x, (float)this.partypos[0].y);
			item.Init(GameCore.m_playerWork[GameCore.m_partyWork._tsuikajun[0]]._looks);
			item.SetPriority(PRIORITY_BATTLE_CHARA);
			BattleEffect.m_party_ch.Add(item);
			this.set_player_move_order(0);

			item = new Character();
			form_pos = DataTable.get_form_pos(GameCore.m_partyWork._formation, 1);
			this.partypos[1] = new BattleEffect.PROV_POSITION(Mathf.RoundToInt(form_pos.x), Mathf.RoundToInt(form_pos.y));
			this.m_position[1] = new Vector2((float)this.partypos[1].x, (float)this.partypos[1].y);
			item.Init(0);
			item.SetPriority(PRIORITY_BATTLE_CHARA);
			BattleEffect.m_party_ch.Add(item);
			this.set_player_move_order(1);
		}
		else
		{
			// Characters are appended to m_party_ch, but Draw reads m_party_ch by slot index. The
			// list lines up with the slots only while no earlier _narabi slot was skipped as 255.
			for (int j = 0; j < 6; j++)
			{
				int num3 = GameCore.m_partyWork._narabi[j];
				if (num3 != 255)
				{
					// The last party member is left out when hikae_chara_flag is set, unless
					// commander_flag is also set. Example: with _party_number 4, hikae set and no
					// commander, slot 3 gets no character.
					if (!BattleWork.hikae_chara_flag || j != GameCore.m_partyWork._party_number - 1 || BattleWork.commander_flag)
					{
						Character item2 = new Character();
						Vector2 form_pos = DataTable.get_form_pos(GameCore.m_partyWork._formation, j);
						this.partypos[j] = new BattleEffect.PROV_POSITION(Mathf.RoundToInt(form_pos.x), Mathf.RoundToInt(form_pos.y));
						this.m_position[j] = new Vector2((float)this.partypos[j].x, (float)this.partypos[j].y);
						item2.Init(GameCore.m_playerWork[GameCore.m_partyWork._narabi[j]]._looks);
						item2.SetPriority(PRIORITY_BATTLE_CHARA);
						BattleEffect.m_party_ch.Add(item2);
						this.set_player_move_order(j);
						// In ending event battles other than event 217, every created character
						// starts with shape 25.
						if (BattleWork.ed_ev_btl_flag && BattleWork.event_battle_id != 217)
						{
							this.m_shape[j] = 25;
						}
					}
				}
			}
		}

		this.m_act_cnt = 0;

		if (BattleWork.makushimusu_event_flag)
		{
			// num4 is the party count, minus one when hikae_chara_flag is set. Characters in slots
			// 1 through num4 - 1 are moved to (1160, 740), and slot 0 stays where it is.
			int num4 = GameCore.m_partyWork._party_number + (BattleWork.hikae_chara_flag ? -1 : 0);
			for (int j = 1; j < num4; j++)
			{
				if (!(BattleEffect.m_party_ch[j] == null))
				{
					BattleEffect.m_party_ch[j].SetPos(1160, 740);
				}
			}
		}

		if (BattleWork.event_battle_id == 33)
		{
			// Event 33 adds a character in slot 7. Its target and original positions are (320,
			// 270), but it is placed at (-1000, -1000) until moved. appear_chmv_cnt has eight
			// entries to cover slots 0..7.
			this.m_undine = new Character();
			this.partypos[7] = new BattleEffect.PROV_POSITION(Mathf.RoundToInt(320f), Mathf.RoundToInt(270f));
			this.partypos_org[7] = this.partypos[7];
			this.m_position[7] = new Vector2(-1000f, -1000f);
			this.m_undine.Init(GameCore.m_playerWork[20]._looks);
			this.m_undine.SetPriority(PRIORITY_BATTLE_CHARA);
			this.appear_chmv_cnt = new int[8];
			this.is_undine = true;
		}

		if (BattleWork.event_battle_id == 217 && BattleWork.last_join_num != 1)
		{
			// For event 217, a character is hidden when its _narabi entry is 2 or when its index
			// is at or beyond the party size of last_formation.
			int formation_party_number = TinyMethods.get_formation_party_number(BattleWork.last_formation);
			for (int i = 0; i < 6; i++)
			{
				if (GameCore.m_partyWork._narabi[i] == 2)
				{
					BattleEffect.m_party_ch[i].m_hide = true;
				}
				if (BattleEffect.m_party_ch.Count - 1 >= i)
				{
					if (i >= formation_party_number)
					{
						BattleEffect.m_party_ch[i].m_hide = true;
					}
				}
			}
		}

		// Every avatar gets a fresh Character initialised with 0, placed at x 1500, with priority
		// 2649.
		for (int j = 0; j < BattleEffect.m_ava.Length; j++)
		{
			BattleEffect.m_ava[j] = new BattleEffect.Avatar();
			BattleEffect.m_ava[j].avatar = new Character();
			BattleEffect.m_ava[j].avatar.Init(0);
			BattleEffect.m_ava[j].now_pos = new Vector2(1500f, 0f);
			BattleEffect.m_ava[j].avatar.SetPriority(2649);
		}

		this.m_disp_phase = BattleEffect.DISP_PHASE.START;

		// m_colorEff is static, so it is shared across BattleEffect instances. It is loaded hidden
		// and looping, and Draw updates it every frame.
		BattleEffect.m_colorEff = new BattleEffect.SSObject();
		BattleEffect.m_colorEff.Load("effect/hosei.ssb", true);
		BattleEffect.m_colorEff.SetVisible(false);
		BattleEffect.m_colorEff.SetLoop(true);
		this.m_animTimeLine_pc = this.EffectLoader("Battle/csv/pc_eff");
		this.m_animTimeLine_mo = this.EffectLoader("Battle/csv/mo_eff");
		this.m_animTimeLine_jn = this.EffectLoader("Battle/csv/jn_eff");
		this.InitTisou();
		this.InitBadStatus();
		this._special_eff.init();

		// Ending event battles move slot 5 to (1920, 1080) in all three position stores and make
		// characters visible at once. Event 217 also replaces active_party_num with last_disp_num.
		if (BattleWork.ed_ev_btl_flag)
		{
			if (BattleWork.event_battle_id == 217)
			{
				this.active_party_num = BattleWork.last_disp_num;
			}
			this.m_position[5] = new Vector2(1920f, 1080f);
			this.partypos_org[5] = new BattleEffect.PROV_POSITION(1920, 1080);
			this.partypos[5] = new BattleEffect.PROV_POSITION(1920, 1080);
			this.isVisibleChara = true;
		}

		bool flag = BattleWork.nahato_zyi_ga_town_flag || BattleWork.nahato_zyi_ga_forest_flag;
		// In the town and forest nahato battles with a commander, the commander slot
		// (_party_number - 1) gets the same (1920, 1080) placement.
		if (flag && BattleWork.commander_flag)
		{
			int num5 = GameCore.m_partyWork._party_number - 1;
			this.m_position[num5] = new Vector2(1920f, 1080f);
			this.partypos_org[num5] = new BattleEffect.PROV_POSITION(1920, 1080);
			this.partypos[num5] = new BattleEffect.PROV_POSITION(1920, 1080);
		}

		this._reoneed_dead = false;
		// Vector2 is a struct passed by value, so each observer entry receives m_position[j] as it
		// stands at this point, paired with multi_sso[j].
		for (int j = 0; j < 20; j++)
		{
			this._eff_observer.setup(j, this.m_position[j], this.multi_sso[j]);
		}

		for (int i = 0; i < this.m_crimson_fader.Length; i++)
		{
			this.m_crimson_fader[i] = new BattleEffect.BattleFader();
		}

		if (BattleWork.nahato_zyi_ga_battle_flag)
		{
			// In the nahato battle, the shakers of the first three non-empty units are set up with
			// the same arguments.
			for (int i = 0; i < 3; i++)
			{
				if (!this._unit_all[i]._empty_flag)
				{
					this._player_shaker[i].setup(-1, 0, 0, 1, 1);
				}
			}
		}
	}

	/// <summary>
	/// Loads monster number no and hides it if no is one of the four listed numbers. It then places
	/// the monster, sets its priority and appends it to m_monsters, which grows the list.
	/// </summary>
	private void AddMonster(int no, int x, int y)
	{
		Monster monster = new Monster();
		monster.Load(no);
		if (no == 257 || no == 258 || no == 286 || no == 287)
		{
			monster.m_visible = false;
		}
		monster.SetPos(x, y);
		monster.SetPriority(PRIORITY_BATTLE_MONSTER);
		this.m_monsters.Add(monster);
	}

	/// <summary>
	/// Does the same work as AddMonster but reloads the existing slot idx, so the list keeps its
	/// size. The slots must already exist, as SetupBattleMonsters creates them.
	/// </summary>
	private void SetUpMonster(int idx, int mons_no, int x, int y)
	{
		this.m_monsters[idx].Load(mons_no);
		if (mons_no == 257 || mons_no == 258 || mons_no == 286 || mons_no == 287)
		{
			this.m_monsters[idx].m_visible = false;
		}
		this.m_monsters[idx].SetPos(x, y);
		this.m_monsters[idx].SetPriority(PRIORITY_BATTLE_MONSTER);
	}

	public void SetupBattleMonsters()
	{
		// Each call replaces the monster list and both enemy controller lists, which drops any
		// earlier monsters and their movement state.
		this.m_monsters = new List<Monster>();

		this._enemy_pos_ctrl = null;
		this._enemy_pos_ctrl = new List<MoveManager>();
		this._enemy_shaker = null;
		this._enemy_shaker = new List<Shake>();

		bool flag = BattleWork.nahato_zyi_ga_town_flag || BattleWork.nahato_zyi_ga_forest_flag;

		// Ten slots are allocated, so monster_list must hold at most ten entries. Both the slot
		// index j and partypos[10 + j] depend on that limit.
		for (int i = 0; i < 10; i++)
		{
			this.m_monsters.Add(new Monster());
			this._enemy_pos_ctrl.Add(new MoveManager(Vector2.zero));
			this._enemy_shaker.Add(new Shake());
		}

		this.setup_appear_methods();

		{
			int count = BattleWork.monster_list.Count;
			int j = 0;
			while (j < count)
			{
				Vector2 enemy_pos = TinyMethods.get_enemy_pos(j);
				if (BattleWork.monster_list[j]._id == 257 && j == 8)
				{
					enemy_pos.x = 384f;
					enemy_pos.y = 320f;
				}
				// The load number is _id + 1. Example: _id 256 loads monster 257, which
				// SetUpMonster then hides. The position override applies only to slot 8 holding
				// _id 257.
				this.SetUpMonster(j, BattleWork.monster_list[j]._id + 1, (int)enemy_pos.x, (int)enemy_pos.y);
				this.partypos[10 + j] = new BattleEffect.PROV_POSITION((int)enemy_pos.x, (int)enemy_pos.y);
				this.m_position[10 + j] = new Vector2((float)this.partypos[10 + j].x, (float)this.partypos[10 + j].y);
				// Entrance moves are skipped in ending event battles. Each push_front puts a
				// waiting move to (-960, -540) ahead of the order queued by set_enemy_move_order.
				// If both conditions hold, the 50-frame move is pushed last and so comes first.
				if (!BattleWork.ed_ev_btl_flag)
				{
					this.set_enemy_move_order(j);
					if (BattleWork.commander_flag && !BattleWork.last_battle_flag && !flag)
					{
						MoveOperate moveOperate = new MoveOperate(new Vector2(-960f, -540f));
						moveOperate.set_wait(60);
						this._enemy_pos_ctrl[j].push_front_move_operate(moveOperate);
					}
					if (BattleWork.event_battle_id == 33)
					{
						MoveOperate moveOperate2 = new MoveOperate(new Vector2(-960f, -540f));
						moveOperate2.set_wait(50);
						this._enemy_pos_ctrl[j].push_front_move_operate(moveOperate2);
					}
				}
				j++;
			}
		}

		// In the two rat events, slot 8 is made visible and given an entrance order even if
		// monster_list is shorter. The slot exists because all ten were allocated above.
		if (BattleWork.nezumi_has_nekoirazu_event_flag || BattleWork.nezumi_none_nekoirazu_event_flag)
		{
			if (this.m_monsters[8] != null)
			{
				this.m_monsters[8].m_visible = true;
				this.set_enemy_move_order(8);
				if (BattleWork.commander_flag)
				{
					MoveOperate moveOperate3 = new MoveOperate(new Vector2(-960f, -540f));
					moveOperate3.set_wait(60);
					this._enemy_pos_ctrl[8].push_front_move_operate(moveOperate3);
				}
			}
		}
	}

	/// <summary>
	/// Sets t_phase to END once the battle state is no longer CONTINUE. It then resets the saved
	/// sounds, the command counter and isAnimPhase, and returns true, so Update ends the animation
	/// phase on the frame after the last command.
	/// </summary>
	private bool Term()
	{
		if (BattleWork.battle_state_id != BattleWork.kind_id_battle_state.CONTINUE)
		{
			this.t_phase = BattleEffect.TERM_PHASE.END;
		}
		bool result = false;
		this.ResetSaveSE();
		this.m_act_cnt = 0;
		this.isAnimPhase = false;
		result = true;
		return result;
	}

	private void DebugFunc()
	{
		if (Input.GetKeyDown(KeyCode.M))
		{
		}
	}

	public bool Update()
	{
		this.DebugFunc();
		// Controllers, shakers and effect runners advance before Draw, so the positions drawn this
		// frame already include this frame's movement.
		this._frame_counter++;

		this._player_pos_ctrl.ForEach(delegate(MoveManager it)
		{
			it.update();
		});

		this._enemy_pos_ctrl.ForEach(delegate(MoveManager it)
		{
			it.update();
		});

		this._player_shaker.ForEach(delegate(Shake it)
		{
			it.run();
		});

		this._enemy_shaker.ForEach(delegate(Shake it)
		{
			it.run();
		});

		this._event_ctrl.update();
		this._special_eff.update();
		this._eff_observer.update();
		this._flash.run();

		if (this.isAnimPhase)
		{
			// While commands remain, one animation step runs. The loop repeats it as long as
			// animation leaves _renzoku_flag set, so chained commands run within a single frame.
			if (this.m_act_cnt < this.m_cmd_task.Count)
			{
				this.animation();
				while (this._renzoku_flag)
				{
					this.animation();
				}
			}
			else if (this.Term())
			{
				this.Draw();
				return true;
			}
		}

		this.Draw();
		return false;
	}
	
	public void Draw()
	{
		BattleEffect.m_colorEff.Update();
		this.MissatuDraw();
		this.ShadowServantDraw();

		if (this.isVisibleChara)
		{
			this.DrawBadStatus();
			for (int i = 0; i < this.active_party_num; i++)
			{
				if (this._player_pos_ctrl[i]._use_flag)
				{
					// An active controller overwrites m_position. The shake offset is added only
					// when drawing, so m_position itself never holds the shaken value.
					this.m_position[i] = this._player_pos_ctrl[i]._pos;
				}
				Vector2 vector = this._player_shaker[i].get_value();
				if (!BattleEffect.m_party_ch[i].m_hide)
				{
					int x = Mathf.RoundToInt(this.m_position[i].x);
					int y = Mathf.RoundToInt(this.m_position[i].y);
					// In the last battle, shape 29 during the appear animation is drawn 2 pixels
					// further along y than other shapes.
					if (BattleWork.last_battle_flag && this.m_shape[i] == 29 && GameCore.m_battle.is_appear_anim())
					{
						BattleEffect.m_party_ch[i].Draw(x + (int)vector.x, y + (int)vector.y + 2, this.m_shape[i], this.isInvert[i]);
					}
					else
					{
						BattleEffect.m_party_ch[i].Draw(x + (int)vector.x, y + (int)vector.y, this.m_shape[i], this.isInvert[i]);
					}
					if (this.m_is_shadow_draw_flag[i])
					{
						// The shadow sits at (-20, -8) from the shaken position and uses the
						// character material's render queue.
						GS.DrawTexture(x + (int)vector.x - 20, y + (int)vector.y - 8, this.m_shadow_tex[i], this.m_shadow_tex_color[i], BattleEffect.m_party_ch[i].m_ch.m_mtl.renderQueue, 0, 1f, 1f);
					}
				}
			}
			this.ServantDraw();

			if (this.belbd != null)
			{
				this.belbd.Draw(0);
				this.belbd.Draw(1);
			}
		}

		if (BattleWork.event_battle_id == 33)
		{
			// Undine's drawn shape is shifted by +3 when m_shape[7] is in is_in(6, 8), by -3 when
			// it is in is_in(15, 17), and by +22 otherwise. Example: shape 7 draws as 10 and shape
			// 0 draws as 22.
			this.m_undine.Draw(Mathf.RoundToInt(this.m_position[7].x), Mathf.RoundToInt(this.m_position[7].y), this.m_shape[7] + ((PrivaRia.Math.is_in(this.m_shape[7], 6, 8)) ? 3 : ((PrivaRia.Math.is_in(this.m_shape[7], 15, 17)) ? -3 : 22)), 0);
		}

		// In these event battles only monster slot 8 is positioned and drawn, and it uses
		// m_position[18] (10 + 8).
		if (PrivaRia.Math.is_in(BattleWork.event_battle_id - 1, 8, 9))
		{
			if (this._enemy_pos_ctrl[8]._use_flag)
			{
				this.m_position[18] = this._enemy_pos_ctrl[8]._pos;
			}
			Vector2 vector2 = this._enemy_shaker[8].get_value();
			global::SSObject monsterObj = this.m_monsters[8];
			monsterObj.SetPos(this.m_position[18].x + (int)vector2.x, this.m_position[18].y + (int)vector2.y);
			// When render textures can be used and the raster list is not empty, listed monsters
			// draw into render texture 1 and the rest draw normally. DrawMonsterRaster runs after
			// all monsters have been drawn.
			if (this.CanUseRenderTexture() && 0 < this.m_raster_target_idx_list.Count)
			{
				if (this.m_raster_target_idx_list.Contains(8))
				{
					GS.BeginRenderTexture(1);
					this.m_monsters[8].Update();
					this.m_monsters[8].Draw();
					GS.StopRenderTexture(1);
				}
				else
				{
					this.m_monsters[8].Update();
					this.m_monsters[8].Draw();
				}
			}
			else
			{
				this.m_monsters[8].Update();
				this.m_monsters[8].Draw();
			}
		}
		else
		{
			for (int i = 0; i < this.m_monsters.Count; i++)
			{
				if (this._enemy_pos_ctrl[i]._use_flag)
				{
					this.m_position[10 + i] = this._enemy_pos_ctrl[i]._pos;
				}

				if (BattleWork.hyouko_special_appear)
				{
					this.m_monsters[0].SetDepth(0.98f);
					this.m_monsters[0].SetDepthTest(CompareFunction.LessEqual);
					// The FillRectZ call uses depth 0.97, and monster 0 is set to depth 0.98 with
					// a LessEqual depth test.
					GS.FillRectZ(this.bee[10].offX, this.bee[10].offY, 2600, 960, 540, 0.97f);
				}
				Vector2 vector3 = this._enemy_shaker[i].get_value();
				global::SSObject monsterObj2 = this.m_monsters[i];
				monsterObj2.SetPos(this.m_position[10 + i].x + (int)vector3.x, this.m_position[10 + i].y + (int)vector3.y);
				if (this.CanUseRenderTexture() && 0 < this.m_raster_target_idx_list.Count)
				{
					if (this.m_raster_target_idx_list.Contains(i))
					{
						GS.BeginRenderTexture(1);
						this.m_monsters[i].Update();
						this.m_monsters[i].Draw();
						GS.StopRenderTexture(1);
					}
					else
					{
						this.m_monsters[i].Update();
						this.m_monsters[i].Draw();
					}
				}
				else
				{
					this.m_monsters[i].Update();
					this.m_monsters[i].Draw();
				}
			}
		}

		this.DrawMonsterRaster();

		// In each effect array, null entries are skipped and each live object is updated and then
		// drawn.
		for (int i = 0; i < this.multi_sso.Length; i++)
		{
			if (!(this.multi_sso[i] == null))
			{
				this.multi_sso[i].Update();
				this.multi_sso[i].Draw();
			}
		}

		for (int i = 0; i < EffectData.m_sso_eff.Length; i++)
		{
			if (EffectData.m_sso_eff[i] != null)
			{
				EffectData.m_sso_eff[i].Update();
				EffectData.m_sso_eff[i].Draw();
			}
		}

		for (int i = 0; i < EffectData.equal_magni_sso.Length; i++)
		{
			if (EffectData.equal_magni_sso[i] != null)
			{
				EffectData.equal_magni_sso[i].Update();
				EffectData.equal_magni_sso[i].Draw();
			}
		}

		for (int i = 0; i < EffectData.mons_eff.Length; i++)
		{
			if (EffectData.mons_eff[i] != null)
			{
				EffectData.mons_eff[i].Update();
				EffectData.mons_eff[i].Draw();
			}
		}

		if (this.btlEffBgFader.isBgFade)
		{
			this.btlEffBgFader.UpdateBgFader();
		}

		this.KAddDraw();
		this._sso_exec.update();
		this._special_eff.draw();

		// Only the head message is handled each frame. A finished message is dequeued and released
		// without being drawn, and the next one starts drawing on the following frame.
		if (this._mess_queue.Count != 0)
		{
			if (this._mess_queue.Peek().is_mess_end())
			{
				PrivaRia.BattleMess battleMess = this._mess_queue.Dequeue();
				battleMess.Release();
			}
			else
			{
				this._mess_queue.Peek().Draw();
			}
		}

		// end_judge runs after drawing, so each controller's finish check sees the positions used
		// this frame.
		this._player_pos_ctrl.ForEach(delegate(MoveManager it)
		{
			it.end_judge();
		});

		this._enemy_pos_ctrl.ForEach(delegate(MoveManager it)
		{
			it.end_judge();
		});

		this._event_ctrl.end_judge();
		this.m_btl_fader.Fader(2620);
		this.hikarinotubasa_fader.Fader(2622);
		// Crimson faders 0, 1 and 2 get priorities 2620, 2670 and 5010. Any entries beyond index 2
		// get no Fader call.
		for (int i = 0; i < this.m_crimson_fader.Length; i++)
		{
			if (i == 0)
			{
				this.m_crimson_fader[i].Fader(2620);
			}
			else if (i == 1)
			{
				this.m_crimson_fader[i].Fader(2670);
			}
			else if (i == 2)
			{
				this.m_crimson_fader[i].Fader(5010);
			}
		}

		this.TisouPlay();
	}
}
