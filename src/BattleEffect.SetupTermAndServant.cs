/*
 * Builds the battle screen's effect sequences and tears them down again. SetUpAnimation stores the
 * action list and defence-form flags, and BattleEffectTerm releases characters, effects, position
 * controllers and queued messages. EffectLoader turns a comma-separated text resource into a
 * string grid. The servant and enemy routines each build MoveOperate steps, attach FrameAction
 * callbacks at given frame numbers, and install them in a MoveManager slot (player slot 9, the
 * event controller, or an enemy slot), finalizing whatever was there. ServantDraw then draws the
 * servant at slot 9's position while skillServant exists and isSkillServantDepth is set.
 */
using System;
using System.Collections.Generic;
using BattleEff.Support;
using BattleLogic;
using UnityEngine;

//----------------------------------------------------------------------------
//! 戦闘画面演出クラス
public partial class BattleEffect
{
	/// <summary>
	/// Stores the action list for later per-action lookups (ServantDraw reads
	/// m_cmd_task[m_act_cnt]) and marks units with a half-damage formation flag as defence form.
	/// Entries of m_isDefenceForm are only ever set to true here, never cleared, so a true left
	/// from an earlier call stays true.
	/// </summary>
	public void SetUpAnimation(List<BattleAction> tasks, bool b)
	{
		// --- 行動パラメータのセットアップ ---
		m_cmd_task = tasks;

		int battle_unit_id = 0;
		// Covers unit ids 0 to 9, so _unit_all and m_isDefenceForm must each hold at least ten
		// entries.
		for(int i = 0; i < 10; ++i)
		{
			battle_unit_id = i;

			// The test does not depend on i, so when form_hosei_inactive_timing is 0 every unit is
			// skipped and no flag is touched.
			if(BattleWork.form_hosei_inactive_timing == 0) continue;
			
			// 受けるダメージは半分
			if(_unit_all[battle_unit_id]._formation._correction._before_act_damage_half_flag)
				m_isDefenceForm[battle_unit_id] = true;
					
			// 受けるダメージが常時半分
			if(_unit_all[battle_unit_id]._formation._correction._always_damage_half_flag)
				m_isDefenceForm[battle_unit_id] = true;
		}

		// The phase flag is stored whether or not any defence flag was set.
		isAnimPhase = b;
	}

	/// <summary>
	/// Releases everything the battle effect owns, with the special effects first. m_party_ch is
	/// cleared after its Term calls, but m_monsters keeps its entries. m_raster_target_idx_list and
	/// _event_ctrl are set to null, so they must be recreated before this runs again, because both
	/// are used here without a null check.
	/// </summary>
	public void BattleEffectTerm()
	{
		// Drops cached meshes before the characters that used them are terminated.
		Character.ClearMeshCache();
		SpecialEffectTerm();
		
		for(int i = 0; i < m_party_ch.Count; i++)
		{
			m_party_ch[i].Term();
		}
		m_colorEff.Term();
		for(int i = 0; i < m_ava.Length; i++)
			m_ava[i].avatar.Term();
		
		// Only the party list is emptied; the monster list below keeps its terminated entries.
		m_party_ch.Clear();

		for(int i = 0; i < m_monsters.Count; i++) {
			m_monsters[i].Term();
		}
		
		SSObject.ReleaseAll();

		m_raster_target_idx_list.Clear();
		m_raster_target_idx_list = null;

		// Puts the main camera back at its stored default so shakes or moves made during battle do
		// not carry over.
		Camera.main.transform.position = GS.m_main_camera_default_pos;

		// Reaches the undine effect and the effect release through GameCore.m_battle._effect
		// rather than through this instance.
		if(GameCore.m_battle._effect.m_undine != null) {
			GameCore.m_battle._effect.m_undine.Term();
		}
		GameCore.m_battle._effect.ReleaseAllEffects();
		CmdResetBgShake();

		BattleScene._is_none_bg_raster = false;
		BattleScene._is_bg_elipse_mask = false;

		// The two tisou objects are optional: each is terminated and nulled only if present.
		if(tisou_u != null)
		{
			tisou_u.Term();
			tisou_u = null;
		}
		if(tisou_d != null)
		{
			tisou_d.Term();
			tisou_d = null;
		}


		_eff_observer.finalise();

		// Each controller is finalized with no null check, so every entry must be non-null here.
		// The list keeps its length, and slots become null.
		for( int i = 0 ; i < _enemy_pos_ctrl.Count ; i++ ){
			_enemy_pos_ctrl[i].finalize();
			_enemy_pos_ctrl[i] = null;
		}

		for( int i = 0 ; i < _player_pos_ctrl.Count ; i++ ){
			_player_pos_ctrl[i].finalize();
			_player_pos_ctrl[i] = null;
		}

		_event_ctrl.finalize();
		_event_ctrl = null;

		_special_eff.finalize();

		// Only drops the references; nothing is called on the appear methods.
		for( int i = 0 ; i < _appear_methods.Count ; i++ ){
			_appear_methods[i] = null;
		}

		// Drains the message queue completely, releasing each message as it is dequeued.
		while( _mess_queue.Count != 0 )
		{
			PrivaRia.BattleMess _mess = _mess_queue.Dequeue();
			_mess.Release();
			_mess = null;
		}
	}
	/// <summary>
	/// Every effect is null-checked, force-terminated and nulled, so a second call does nothing.
	/// partyAttack is simply dropped without a terminate call.
	/// </summary>
	private void SpecialEffectTerm(){
		if(belbd != null)
		{
			belbd.Reset();
			belbd.Term();
			belbd = null;
		}

		// Walks the whole array and skips empty slots, so a partly filled array is fine.
		for(int i = 0; i < arrowstormEffect.Length; i++)
		{
			if(arrowstormEffect[i] != null)
			{
				arrowstormEffect[i].ForceTerm();
				arrowstormEffect[i] = null;
			}
		}
		if(detarameyaEffect != null)
		{
			detarameyaEffect.ForceTerm();
			detarameyaEffect = null;
		}
		if(flasharrowEffect != null)
		{
			flasharrowEffect.ForceTerm();
			flasharrowEffect = null;
		}
		if(singanDetarameyaEffect != null)
		{
			singanDetarameyaEffect.ForceTerm();
			singanDetarameyaEffect = null;
		}
		partyAttack = null;
	}
	
	/// <summary>
	/// Reads a Resources TextAsset as rows split on '\n' and fields split on ','. The first row
	/// fixes the column count, so longer rows lose their extra fields and shorter rows leave nulls.
	/// For example, "a,b,c\nd,e\n" gives a 3x3 grid with [1,2] null and a third row whose [2,0] is
	/// "" (from the text after the final newline) and whose other cells are null. If the path does
	/// not load, the 'as' cast yields null and reading .text throws.
	/// </summary>
	public string[,] EffectLoader(string filepath)
	{
		var dataname = Resources.Load(filepath) as TextAsset;

		// Only '\n' is split, so CRLF files keep a '\r' at the end of each row's last field.
		string[] dataSplit = dataname.text.Split('\n');
		int dataSplitY = dataSplit.Length;
		string[] dataSplitY_= dataSplit[0].Split(',');
		int dataSplitX = dataSplitY_.Length;

		string[,] data = new string[dataSplitY, dataSplitX];
		for (int i = 0; i < dataSplitY; i++)
		{
			string[] dataSplitX_ = dataSplit[i].Split(',');
			for (int j = 0; j < dataSplitX && j < dataSplitX_.Length; j++)
			{
				data[i, j] = dataSplitX_[j];
			}
		}
		// The asset is unloaded before returning, but the grid holds its own strings, so the
		// result stays usable.
		Resources.UnloadAsset(dataname);
		return data;
	}
	
	/// <summary>
	/// Shows the servant rising into place. It starts 60 units along y from the member's
	/// m_position, moves to partypos over 28 frames, then waits 37 frames. During that wait it
	/// fades start palette → default (frames 1–16) and default → its own palette (frames 21–36).
	/// Frame 37 removes it and switches the display phase to MOVE_CHAR.
	/// </summary>
	private void shadow_servant_appear(int formIdx)
	{
		skillServantPos = new Vector2(m_position[formIdx].x, m_position[formIdx].y + 60f);
		int paletteStartX = Mathf.RoundToInt(skillServantPos.x);
		int paletteStartY = Mathf.RoundToInt(skillServantPos.y);
		isSkillServantDepth = true;
		isSkillServantUpNow = true;

		skillServant = new Character();
		// The servant uses the party member's object number; its own palette is fetched so the
		// second fade can end on it.
		int MON_NO = m_party_ch[formIdx].m_obj_no;
		
		skillServantOriPal = Data.GetObjPalette(MON_NO);
		skillServant.Init(MON_NO);
		skillServant.SetPos(paletteStartX, paletteStartY);
		// 2661 is the same value ServantDraw passes as the depth of its backing rectangle.
		skillServant.SetPriority(2661);
		skillServant.m_img.SetPalette(skillServantStartPalette);
		
		SoundManager.PlaySE(Sound.getSeName(0, 46));

		Vector2 before_pos = skillServantPos;
		MoveManager _invocation = new MoveManager(before_pos);
		
		// Player slot 9 is reserved for the servant; any controller already there is finalized
		// first so two do not run at once.
		if (_player_pos_ctrl[9] != null) {
			_player_pos_ctrl[9].finalize();
			_player_pos_ctrl[9] = null;
		}
		_player_pos_ctrl[9] = _invocation;
		MoveOperate _move = new MoveOperate(before_pos);
		Vector2 after_pos = new Vector2(partypos[formIdx].x, partypos[formIdx].y);
		// Hermite path whose start and end tangents both point down, taking 28 frames.
		_move.set_hermite_move(before_pos, after_pos, Vector2.down, Vector2.down, 28, time_curve_ptn.NORMAL);
		_invocation.add_move_operate(_move);
		before_pos = after_pos;
		// From here on _move is the 37-frame wait, so every frame action below is attached to the
		// wait and not to the movement.
		_move = new MoveOperate(before_pos);
		_move.set_wait(37);
		_invocation.add_move_operate(_move);

		// Frame k uses t = k/16, so frame 8 is a half blend and frame 16 reaches the target
		// palette exactly.
		const float inv_frame = 1f / 16f;
		
		// [  0/16 ← 起動時]
		_move.set_frame_act(new FrameAction( 1,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*1); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 2,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*2); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 3,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*3); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 4,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*4); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 5,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*5); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 6,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*6); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 7,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*7); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 8,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*8); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 9,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*9); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(10,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*10); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(11,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*11); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(12,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*12); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(13,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*13); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(14,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*14); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(15,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*15); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(16,() => {
			skillServantPalette = PaletteLerp(skillServantStartPalette, skillServantDefaultPalette, inv_frame*16); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		
		
		// The second fade starts at frame 21, so frames 17–20 hold the full default palette.
		_move.set_frame_act(new FrameAction(21,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*1); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(22,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*2); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(23,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*3); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(24,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*4); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(25,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*5); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(26,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*6); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(27,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*7); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(28,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*8); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(29,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*9); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(30,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*10); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(31,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*11); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(32,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*12); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(33,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*13); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(34,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*14); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(35,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*15); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(36,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantOriPal, inv_frame*16); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		
		
		// Last frame of the 37-frame wait: stops sound, flags that the next step can proceed
		// (isSkillServantNext), and destroys the servant, so ServantDraw draws nothing afterwards.
		_move.set_frame_act(new FrameAction(37,() => {
			SoundManager.StopSE();
			isSkillServantUpNow = false;
			isSkillServantNext = true;
			skillServantPos = _player_pos_ctrl[9]._pos;
			skillServantPos = Vector2.zero;
			skillServant.Term();
			skillServant = null;
			isSkillServantDepth = false;
			m_disp_phase = DISP_PHASE.MOVE_CHAR;
		}));

	}
	/// <summary>
	/// Reverse of the appear sequence. The servant starts at m_position with its own palette and
	/// waits 17 frames, fading to the default palette over frames 1–16. It then moves to partypos
	/// plus 60 in y over 28 frames, fading default → start palette over frames 1–6. The frame 29
	/// action clears all four servant flags, including isSkillServantNext, which the appear
	/// sequence leaves true.
	/// </summary>
	private void shadow_servant_disappear(int formIdx)
	{
		skillServantPos = new Vector2(m_position[formIdx].x, m_position[formIdx].y);
		int paletteStartX = Mathf.RoundToInt(skillServantPos.x);
		int paletteStartY = Mathf.RoundToInt(skillServantPos.y);
		isSkillServantDepth = true;
		isSkillServantDownNow = true; // オモテまで 演出フラグ
		
		skillServant = new Character();
		int MON_NO = m_party_ch[formIdx].m_obj_no;
		skillServantOriPal = Data.GetObjPalette(MON_NO);
		skillServant.Init(MON_NO);
		skillServant.SetPos(paletteStartX, paletteStartY);
		skillServant.SetPriority(2661);
		skillServant.m_img.SetPalette(skillServantOriPal);
		
		SoundManager.PlaySE(Sound.getSeName(0, 45));

		Vector2 before_pos = skillServantPos;
		MoveManager _invocation = new MoveManager(before_pos);
		
		if (_player_pos_ctrl[9] != null) {
			_player_pos_ctrl[9].finalize();
			_player_pos_ctrl[9] = null;
		}
		_player_pos_ctrl[9] = _invocation;
		MoveOperate _move = new MoveOperate(before_pos);
		// The wait is added to the manager before the movement step below, which is added last.
		_move.set_wait(17);
		_invocation.add_move_operate(_move);
		
		const float inv_frame = 1f / 16f;

		_move.set_frame_act(new FrameAction( 1,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*1); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 2,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*2); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 3,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*3); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 4,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*4); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 5,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*5); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 6,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*6); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 7,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*7); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 8,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*8); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 9,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*9); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(10,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*10); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(11,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*11); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(12,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*12); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(13,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*13); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(14,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*14); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(15,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*15); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction(16,() => {
			skillServantPalette = PaletteLerp(skillServantOriPal, skillServantDefaultPalette, inv_frame*16); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		
		// A new step begins here; the frame actions that follow belong to this movement, not to
		// the wait above.
		_move = new MoveOperate(before_pos);

		Vector2 after_pos = new Vector2(partypos[formIdx].x, partypos[formIdx].y + 60f);
		// Tangents point up at both ends, mirroring the downward path of the appear sequence.
		_move.set_hermite_move(before_pos, after_pos, Vector2.up, Vector2.up, 28, time_curve_ptn.NORMAL);
		
		// Steps of 1/6: frame 3 gives t = 0.5 and frame 6 reaches the start palette fully.
		const float _inv_frame = 1f / 6f;
		
		// [  1/6 ← ]
		_move.set_frame_act(new FrameAction( 1,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantStartPalette, _inv_frame*1); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 2,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantStartPalette, _inv_frame*2); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 3,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantStartPalette, _inv_frame*3); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 4,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantStartPalette, _inv_frame*4); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 5,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantStartPalette, _inv_frame*5); skillServant.m_img.SetPalette(skillServantPalette);
		}));
		_move.set_frame_act(new FrameAction( 6,() => {
			skillServantPalette = PaletteLerp(skillServantDefaultPalette, skillServantStartPalette, _inv_frame*6); skillServant.m_img.SetPalette(skillServantPalette);
		}));

		// Cleanup resets every servant flag and terminates the character, then returns the display
		// phase to MOVE_CHAR.
		_move.set_frame_act(new FrameAction(29,() => {
			SoundManager.StopSE();
			isSkillServantDepth = false;
			isSkillServantUpNow = false;

			isSkillServantDownNow = false;
			isSkillServantNext = false;
			skillServantPos = _player_pos_ctrl[9]._pos;
			skillServantPos = Vector2.zero;
			skillServant.Term();
			skillServant = null;
			m_disp_phase = DISP_PHASE.MOVE_CHAR;
		}));
		
		_invocation.add_move_operate(_move);
		before_pos = after_pos;
	}


	/// <summary>
	/// Draws the servant only while it exists and isSkillServantDepth is set. It follows slot 9's
	/// position while that controller's _use_flag is set; otherwise it keeps the last stored
	/// position. It needs m_cmd_task from SetUpAnimation, with m_act_cnt a valid index and the
	/// task's _me holding at least one unit.
	/// </summary>
	private void ServantDraw()
	{
		if(skillServant == null)
		{
			return;
		}
		
		if(!isSkillServantDepth)
		{
			return;
		}
		if(_player_pos_ctrl[9]._use_flag)
		{
			skillServantPos = _player_pos_ctrl[9]._pos;
		}
		int paletteStartX = Mathf.RoundToInt(skillServantPos.x);
		int paletteStartY = Mathf.RoundToInt(skillServantPos.y);
		
		// The backing rectangle is anchored to the party position of the first unit acting in the
		// current command, not to the servant.
		Vector2 _pos = new Vector2(
			partypos[m_cmd_task[m_act_cnt]._me[0]].x,
			partypos[m_cmd_task[m_act_cnt]._me[0]].y
		);

		// Offset -20 in x and +18 in y from that unit, using the same 2661 depth value the
		// servant's priority uses.
		GS.FillRectZ((int)_pos.x - 20, (int)_pos.y +18, 2661, 64, 96, .5f);
		
		// The material depth is set on every draw, just before drawing.
		skillServant.m_ch.m_mtl.SetFloat ("_Depth", .9f);
		skillServant.Draw(paletteStartX, paletteStartY, 6, 0);
	}

	// --------------------------------------------------------------------
	private void start_yon_ma_kizoku_dead()
	{
		// Runs as a single 220-frame wait on the event controller, replacing any previous one.
		// With t accumulating, flashes and sound 181 fire at frames 12, 44, 52 and 92, and frame
		// 92 also shakes enemy 0. Frame 108 plays sound 183, starts monster 0's death colour
		// animation and sends enemy 0 sliding away.
		Vector2 before_pos = Vector2.zero;

		MoveManager _shuutyou = new MoveManager(before_pos);

		if (_event_ctrl != null) {
			_event_ctrl.finalize();
			_event_ctrl = null;
		}
		_event_ctrl = _shuutyou;

		MoveOperate _move = new MoveOperate(before_pos);
		// 20*11 = 220 frames, which leaves room after the last action at frame 108.
		_move.set_wait(20*11);

		// Each time is relative to the previous one, so changing one increment shifts every later
		// action.
		int t = 12;
		_move.set_frame_act(new FrameAction(t,()=>{ _flash.setup(5, new Color32(255,255,255,128), new Color32(255,255,255,000)); SoundManager.PlaySE( Sound.getSeName(2,181) );}));
		t += 32;
		_move.set_frame_act(new FrameAction(t,()=>{ _flash.setup(5, new Color32(255,255,255,128), new Color32(255,255,255,000)); SoundManager.PlaySE( Sound.getSeName(2,181) );}));
		t += 8;
		_move.set_frame_act(new FrameAction(t,()=>{ _flash.setup(5, new Color32(255,255,255,128), new Color32(255,255,255,000)); SoundManager.PlaySE( Sound.getSeName(2,181) );}));

		t += 40;
		_move.set_frame_act(new FrameAction(t,()=> { _flash.setup(5, new Color32(255,255,255,128), new Color32(255,255,255,000)); _enemy_shaker[0].setup(-1, 0,4, 0,4); SoundManager.PlaySE( Sound.getSeName(2,181) ); } ));

		t += 16;
		_move.set_frame_act(new FrameAction(t,()=> {
			SoundManager.PlaySE( Sound.getSeName(2,183) );
			m_monsters[0].PlayColorAnim(Monster.ColorAnim.DEATH_CHOUTEN);
			
			enemy_dead_order_0(0);
		}));

		_shuutyou.add_move_operate( _move );

		
		// The controller is marked active as soon as it is installed.
		_shuutyou._use_flag = true ;

	}
	/// <summary>
	/// Slides the enemy at the given order index leftwards by 960*2/3 = 640 units over 180 frames,
	/// with leftward tangents of 320 at both ends. Enemy positions are read from m_position at
	/// offset 10 (index 0 → m_position[10]).
	/// </summary>
	private void enemy_dead_order_0(int enemy_narabi_id)
	{
		Vector2 before_pos = new Vector2(
			m_position[10 + enemy_narabi_id].x,
			m_position[10 + enemy_narabi_id].y
		);
		Vector2 after_pos = before_pos + (Vector2.left * 960f * 2f / 3f);

		MoveManager _dokan = new MoveManager(before_pos);

		// Any controller already driving this enemy is finalized and replaced.
		if (_enemy_pos_ctrl[enemy_narabi_id] != null) {
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}
		_enemy_pos_ctrl[enemy_narabi_id] = _dokan;

		MoveOperate _move = new MoveOperate(before_pos);
		_move.set_hermite_move(before_pos, after_pos, Vector2.left * 960f / 3f, Vector2.left * 960f / 3f, 180, time_curve_ptn.NORMAL);
		
		_dokan.add_move_operate(_move);
		
		before_pos = after_pos;

	}
}
