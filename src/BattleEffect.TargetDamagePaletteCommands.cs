/*
 * Handles the effect commands that decide how each target of the current battle action reacts:
 * damage shakes, dodge (mikiri) steps, hit sounds, palette and color flashes, gradual monster
 * scaling and a cloned character image, plus the per-frame draw pass in KAddDraw. Every handler
 * reads the action at m_cmd_task[m_act_cnt]. Its _you target list is parallel by index to the
 * _miss, _avoid, _is_invalid and _isEvasiveDeadZone arrays, while _mikiri and _shield hold ids.
 * Arguments arrive as '_'-separated strings. Follow-up commands are queued through AddCommand or
 * by adding a name to m_cmds and its argument to m_cmds_arg together, which keeps the two lists
 * aligned; the queued calc handlers return false while animating and true on their last step.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public partial class BattleEffect {
    private bool cmd_tgt_new_mikiri(string arg) {
        // The argument's first field is the target id; this handler is one-shot and returns true
        // on every path.
        string[] args = arg.Split('_');
       
        int you = int.Parse(args[0]);

        BattleAction b_act = m_cmd_task[m_act_cnt];
        List<int> id_list = b_act._you;

        // IndexOf gives -1 when the id is not a target of this action, so the dodge move is
        // started only for ids that are both targets and listed in _mikiri.
        int id_index = id_list.IndexOf(you);
        if( id_index == -1 ){//キーワードの値は対象に含まれていない
            return true;
        }

        //キーワードの値はモンスターである
        if( 10 <= you ){
            return true;
        }

        // Here id_list[id_index] equals you, so this is the same id that passed the two checks
        // above.
        if (b_act._mikiri.Contains(id_list[id_index]))
        {
            set_mikiri_move(id_list[id_index]);
        }

        return true;
    }

    private bool cmd_nahato_taiatari_end() {
       // Finishes in the same call, so the sort reset happens exactly once when this command runs.
       resetSortCommandMulti();

        return true;
    }
    
    /// <summary> 仲間ナナシのみ限定4演出を行わない制御
    /// </summary>
    private bool CanMvCommander()
    {
        // Returns false only when all four conditions hold at once: a commander flag is set, the
        // first actor is in the last party slot, the animation type is 0, and the animation number
        // is listed in cantMVCommandId; any other combination returns true.
        BattleAction b_act = m_cmd_task[m_act_cnt]; // 実行中の行動データ
        int id = b_act._me[0]; // 行動順におけるキャラ位置が自身のキャラ位置かどうか、自身のキャラ位置
        // The last party slot is used as the commander position, for example _party_number 4 gives
        // slot 3.
        int commanderId = GameCore.m_partyWork._party_number - 1; // 仲間ナナシのキャラ位置

        // 仲間ナナシの特定位置のみ適用
        if (
                (BattleWork.commander_flag || BattleWork.sarah_commander_flag)
                && (id == commanderId)
                && (b_act._animationType == 0) // 必殺わざ
                && (cantMVCommandId.Contains(b_act._animationNum)) // 決めポーズ
            )
        {
            return false;
        }
        return true;
    }

    /// <summary> 仮想夢幻処理向け・共鳴の輝微制御
    /// </summary>
    private bool CanMvWithGweingKyoutou(string command)
    {
        // The string argument is not read; the result depends only on the sky-battle flag, the id
        // in player manager slot 1, and the animation type and skill id of the running action.
        BattleAction b_act = m_cmd_task[m_act_cnt]; // 実行中の行動データ

        // グゥエインの空中戦がない
        if (!BattleWork.byuunei_btl_at_sky_flag)
        {
            // With the sky-battle flag off this always allows the move, whatever action is
            // running.
            return true;
        }

        // グゥエイン分身の共鳴の輝微
        if (
                (GameCore.m_battle._player_mng[1]._player_or_enemy_id == 258)
                && (b_act._animationType == 1)
                && (b_act._skill_id == 167)
            )
        {
            return false;
        }
        return true;
    }

    /// <summary> 仮想夢幻枠外メソッド・グゥエイン必殺枠関連
    /// </summary>
    private List<int> GetGweinNoneMoveList(string[,] command, int idx)
    {
        // Either returns an empty list or a list of seven indices into the analysed command
        // column: the five fixed positions followed by the matching end index j and j-1. For
        // example, a column that matches at the fixed positions and has its end pair at 10 and 9
        // gives [1, 2, 3, 5, 7, 10, 9].
        List<int> retList = new List<int>();

        // 切り離してコマンド用データを判別する
        List<string> analysisResult = GetAnalysisEffectCommand(command, idx);

        // These are positions in analysisResult, read in order by IsGweinNoneMoveFirstMatch as
        // fixedFrame[0] to fixedFrame[4]; the list must have at least eight entries for index 7 to
        // be readable.
        int[] FIXED_FRAME = 
        {
                1, 2, 3, 5, 7
        };

        // 該当コマンドか
        if (!IsGweinNoneMoveFirstMatch(analysisResult, FIXED_FRAME))
        {
            // No indices are added when the start pattern fails, so callers get an empty list
            // rather than a partial one.
            return retList;
        }

        // 該当コマンドの場合、fixedFrameに記載されている要素をgweinNoneMoveListに追加
        for (int i = 0; i < FIXED_FRAME.Length; i++)
        {
            retList.Add(FIXED_FRAME[i]);
        }

        // 一致する場合に終了フレームを入れて有効なものにするか判定
        // 一致しない場合は要素をからにして終わる
        if (!IsGweinNoneMoveEndMatch(ref retList, analysisResult))
        {
            // The fixed positions were already added, so they are cleared here to keep the
            // all-or-nothing result.
            retList.Clear();
            return retList;
        }

        return retList;
    }

    /// <summary> 必殺技：後方4カウント以降の仮想夢幻枠分処理
    /// </summary>
    private bool IsGweinNoneMoveFirstMatch(List<string> anal, int[] fixedFrame)
    {
        // 前進コマンド
        if (anal[fixedFrame[0]] != "mv:me_6_-50.0_0.0_0.0")
        {
            // Comparisons are exact string equality, so any difference in number formatting such
            // as "-50" instead of "-50.0" fails the match.
            return false;
        }

        // The remaining four positions must hold these chr entries in this exact order; the first
        // mismatch stops the check.
        if (anal[fixedFrame[1]] != "chr:7")
        {
            return false;
        }
        if (anal[fixedFrame[2]] != "chr:6")
        {
            return false;
        }
        if (anal[fixedFrame[3]] != "chr:8")
        {
            return false;
        }
        if (anal[fixedFrame[4]] != "chr:6")
        {
            return false;
        }

        return true;
    }

    /// <summary> 該当コマンドか
    /// </summary>
    private bool IsGweinNoneMoveEndMatch(ref List<int> list, List<string> anal)
    {
        // GetEndIdxCommand gives the index where the backward search starts; a negative value
        // means there is no end command, and the whole match fails.
        int i = GetEndIdxCommand(anal);
        if (i < 0)
        {
            return false;
        }

        // The scan walks from i down to 1 and stops before 0, so check-1 never goes below index 0.
        for (int j = i; 0 < j; j--)
        {
            // チェック用のインデックスを用意
            int check = j;

            // 後方4カウント終了時のグゥエインの後ろ向きのものに限定
            if (anal[check] == "mv:me_6_0.0_0.0_50.0/chr:23")
            {
                // The pair must be adjacent: the chr:26 entry has to sit directly before the mv
                // entry.
                check--;
                if (anal[check] == "chr:26")
                {
                    // Appends the mv index first and then the chr index, and only for the first
                    // such pair met while scanning backward, which is the one nearest the end.
                    list.Add(j);

                    list.Add(check);
                    return true;
                }
            }
        }

        return false;
    }

    private void KAddDraw() {
        // The cloned character set up by cmd_cloneinvert is drawn first, and only while its draw
        // order is marked visible.
        if( btlChara != null && effectCharaDrawOrd.isVisible ) {
            btlChara.Draw(effectCharaDrawOrd.posX, effectCharaDrawOrd.posY, effectCharaDrawOrd.shape, effectCharaDrawOrd.invert);
        }
    
		//エフェクトフレームで出す
		for(int n=0; n<btlEff.Length;n++){
			if(btlEff[n]!=null){
				// Each effect in these arrays is advanced and drawn in the same call; null slots
				// are skipped, so arrays may have gaps.
				btlEff[n].Update();
				btlEff[n].Draw();
			}
		}

        // 戦闘武器エフェクト
        for (int n = 0; n < wpnEff.Length; n++)
        {
            if (wpnEff[n] != null)
            {
                wpnEff[n].Update();
                wpnEff[n].Draw();
            }
        }

        //エフェクトフレームで出す
        for (int n = 0; n < hitEff.Length; n++){
			if(hitEff[n]!=null){
				hitEff[n].Update();
				hitEff[n].Draw();
			}
		}

		for(int n=0; n<hikariEff.Length;n++){
			if(hikariEff[n]!=null){
				hikariEff[n].Update();
				hikariEff[n].Draw();
			}
		}

        // 戦闘用
        if (totalEclipseEffect != null)
        {
            // Once IsEnd reports completion after this frame's update and draw, the effect is
            // terminated and the field nulled, so it is drawn on its last frame and then no longer
            // touched.
            totalEclipseEffect.Update();
            totalEclipseEffect.Draw();

            if (totalEclipseEffect.IsEnd())
            {
                totalEclipseEffect.Term();
                totalEclipseEffect = null;
            }
        }

        // エステリーナ必殺で使用
        if(abissWindObj != null ){
        	// abissWindObj is updated and drawn between BeginRenderTexture(1) and
        	// EndRenderTexture(1), and the result is then passed to DrawMonsterEffect2 with its x
        	// offset negated.
        	GS.BeginRenderTexture(1);
        	abissWindObj.Update();
        	abissWindObj.Draw();
        	GS.EndRenderTexture(1); 
            GS.DrawMonsterEffect2(GS.GetRenderTexture(1), -abissWindDx, 5000);
        }
        
        TrishDraw();

		for(int n=0; n<arrowstormEffect.Length;n++){
			if(arrowstormEffect[n]!=null){
				// The arrow storm, detarameya and flash arrow effects are only updated in this
				// method; no Draw call is made for them here.
				arrowstormEffect[n].Update();
			}
		}

		if(detarameyaEffect != null ) {
			detarameyaEffect.Update();
		}

		if(flasharrowEffect != null ) {
			flasharrowEffect.Update();
		}

		if(singanDetarameyaEffect != null ) {
			singanDetarameyaEffect.Update();
		}
        ServantScapegoatDraw();
            
        // 戦闘エフェクトのまとめ
        BattleEffectDrawMesh();
	}

    private int GetPlayerTargetType(int playerIdx) {
        // プレイヤーのターゲットタイプの種別
        // 0 : 対象なし
        // 1 : ヒット
        // 2 : 回避
        // 3 : 見切り
        // 4 : かばい
        int targetType = playerIdx;
        // The parameter is a target id as stored in _you, not an index into it. Under the
        // sky-battle flag, id 1 is looked up as 11; under the nahato flag, id 3 is looked up as
        // 13. The shift happens on the first pass of the loop, so it is applied once. With an
        // empty _you the loop never runs and NO_ONE is returned.
        BattleAction b_act = m_cmd_task[m_act_cnt];
        for( int j=0; j<b_act._you.Count; j++ ){
            if( BattleWork.byuunei_btl_at_sky_flag && targetType == 1 ) {
                targetType += 10;
            }
            if( BattleWork.nahato_zyi_ga_battle_flag && targetType == 3 ){
                targetType += 10;
            }
            
            // Checks are in priority order: a mikiri listing wins over a shield listing, and the
            // per-index _miss flag only decides between HIT and MISS. For example, with the sky
            // flag on, id 1, _you = [11] and _miss[0] false gives HIT.
            if( b_act._you[j] == targetType ){
                if( b_act._mikiri.Contains(targetType) ){
                    return (int)ButlTargetType.MIKIRI;
                } else if( b_act._shield.Contains(targetType) ){ // 通常では起こらないが、仮想夢幻枠でかばい状態が消えてしまうので判定に加える
                    return (int)ButlTargetType.SHIELD;
                } else if( !b_act._miss[j] ){
                    return (int)ButlTargetType.HIT;
                } else {
                    return (int)ButlTargetType.MISS;
                }
            }
        }

        return (int)ButlTargetType.NO_ONE; // 何もない
    }

    private bool IsMonsterActor(int idx) {
        // Converts a monster slot to an actor id by adding MONSTER_ID_OFFSET; for example, slot 2
        // becomes 2 + MONSTER_ID_OFFSET, which is then looked up among the actors in _me.
        BattleAction b_act = m_cmd_task[m_act_cnt];

        int monsterIndex = idx + BattleWork.MONSTER_ID_OFFSET;
        return b_act._me.Contains(monsterIndex);
    }

    /// <summary> 対象のデータ番号が指定の演出でモンスター側のカラー変更が優先的に行われるか
    /// </summary>
    private bool IsMonEffChangePriority(int dataNum)
    {
        // A linear search of the table; an empty table always gives false.
        for (int i = 0; i < monEffChangePrioTbl.Length; i++)
        {
            // 指定データ番号が見つかったら抜ける
            if (dataNum == monEffChangePrioTbl[i])
            {
                return true;
            }
        }
        return false;
    }

    private float GetDistanceXPerFrame(float endX, float startX, int frame, float offX = 0f) {
		// Returns the per-frame step to get from start to end plus offset in the given number of
		// frames; for example, end 100, start 40, 10 frames gives 6 per frame. Zero frames returns
		// 0 instead of dividing.
		if(frame==0) { return 0; }
		
		return (endX+offX-startX)/ frame;
	}

	private float GetDistanceYPerFrame(float endY, float startY, int frame, float offY = 0f) {
		// Same rule as the x version: zero frames gives 0, otherwise the offset end minus start is
		// split evenly over the frames.
		if(frame==0) { return 0; }
		
		return (endY+offY-startY)/frame;
	}

    private void SetDispFormSkillForWeapon(SSObject effect, int narabiId) {
        // _me and _use_spell are read as parallel lists: the actor's position in _me picks its
        // entry in _use_spell.
        BattleAction b_act = m_cmd_task[m_act_cnt];
        
        List<int> me_lst = b_act._me;
        List<int> skill = b_act._use_spell; 

        // インデックスを用いたアクターの並び順位が、行動順にするとどの順位で行動を行っているか
        int rank = me_lst.IndexOf( narabiId );

        // narabiId must be present in _me, because a -1 rank would index _use_spell out of range.
        // The entry is read as a weapon kind. Each kind picks a battle effect number and queues
        // one sound slot; unlisted kinds get the same pair as SWORD.
        switch( (BattleLogic.kind_id_item_kind)skill[rank] ) {
            default:
                effect.PlayBattleEff( 9 );
                this.SeSaveKen();
                break;
            case BattleLogic.kind_id_item_kind.AXE:
                effect.PlayBattleEff( 0 );
                this.SeSaveOno();
                break;
            case BattleLogic.kind_id_item_kind.CLUB:
            case BattleLogic.kind_id_item_kind.STUFF:
                effect.PlayBattleEff( 1 );
                this.SeSaveKonbou();
                break;
            case BattleLogic.kind_id_item_kind.SHAMSHIR:
                effect.PlayBattleEff( 2 );
                this.SeSaveDaiken();
                break;
            case BattleLogic.kind_id_item_kind.SCIMITAR:
                effect.PlayBattleEff( 3 );
                this.SeSaveKen();
                break;
            case BattleLogic.kind_id_item_kind.GREAT_SWORD:
            case BattleLogic.kind_id_item_kind.BASTARD:
                effect.PlayBattleEff( 4 );
                this.SeSaveDaiken();
                break;
            case BattleLogic.kind_id_item_kind.FLEURET:
            case BattleLogic.kind_id_item_kind.RAIPIER:
                effect.PlayBattleEff( 5 );
                this.SeSaveSyouken();
                break;
            case BattleLogic.kind_id_item_kind.HALBERT:
                effect.PlayBattleEff( 6 );
                this.SeSaveYari();
                break;
            case BattleLogic.kind_id_item_kind.TRIDENT:
                effect.PlayBattleEff( 7 );
                this.SeSaveYari();
                break;
            case BattleLogic.kind_id_item_kind.POLE_ARM:
                effect.PlayBattleEff( 8 );
                this.SeSaveYari();
                break;
            case BattleLogic.kind_id_item_kind.SWORD:
            case BattleLogic.kind_id_item_kind.STAR_SWORD:
                effect.PlayBattleEff( 9 );
                this.SeSaveKen();
                break;
            case BattleLogic.kind_id_item_kind.ICE_BLADE:
                effect.PlayBattleEff( 10 );
                this.SeSaveDaiken();
                break;
        }
    }

    public bool IsExclusionFld(string name) {
        // Matches by name against exclusionFldNames.
        return exclusionFldNames.Contains(name);
    }

    public bool IsExclusionFld(FldObject fldObj) {
        // A field counts as excluded as soon as any material of any map object model has a render
        // queue below 2600. A null object array gives false, and null models and materials are
        // skipped.
        if(fldObj.m_map_objs !=  null){

            for(int j=0;j < fldObj.m_map_objs.Length; j++){
                FldObject.FLD_MAP_OBJ map_obj = fldObj.m_map_objs[j];
                if (map_obj.model!=null){
                    GsModel model = map_obj.model;
                    for (int i=0;i<model.m_mtl.Length;i++){
                        Material mat = model.m_mtl[i].m_mtl;
                        if (mat != null && mat.renderQueue < 2600) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    private void SeSavePanti() {
        // Writes the pair into the first free slot of the five-slot parallel arrays saveSeMain and
        // saveSeSub, where a negative main value marks a slot as free. When all five are taken,
        // the request is dropped.
        for (int i=0;i<5;i++) {
            if (saveSeMain[i] < 0) {
                saveSeMain[i] = 65;
                saveSeSub[i] = AKUU_FRAME;
                break;
            }
        }
    }

    /// <summary>
    /// Same first-free-slot rule; SetDispFormSkillForWeapon uses it for SCIMITAR, SWORD, STAR_SWORD
    /// and unlisted kinds.
    /// </summary>
    private void SeSaveKen() {
        for (int i=0;i<5;i++) {
            if (saveSeMain[i] < 0) {
                saveSeMain[i] = EARTHRISER_EFFECT_INDEX;
                saveSeSub[i] = 63;
                break;
            }
        }
    }

    /// <summary>
    /// Used for SHAMSHIR, GREAT_SWORD, BASTARD and ICE_BLADE.
    /// </summary>
    private void SeSaveDaiken() {
        for (int i=0;i<5;i++) {
            if (saveSeMain[i] < 0) {
                saveSeMain[i] = ABISS_WIND_BEND_END;
                saveSeSub[i] = REZONANCE_FRAME;
                break;
            }
        }
    }

    /// <summary>
    /// Used for AXE.
    /// </summary>
    private void SeSaveOno() {
        for (int i=0;i<5;i++) {
            if (saveSeMain[i] < 0) {
                saveSeMain[i] = 69;
                saveSeSub[i] = 61;
                break;
            }
        }
    }

    /// <summary>
    /// Used for CLUB and STUFF.
    /// </summary>
    private void SeSaveKonbou() {
        for (int i=0;i<5;i++) {
            if (saveSeMain[i] < 0) {
                saveSeMain[i] = 70;
                saveSeSub[i] = 70;
                break;
            }
        }
    }

    /// <summary>
    /// Used for FLEURET and RAIPIER.
    /// </summary>
    private void SeSaveSyouken() {
        for (int i=0;i<5;i++) {
            if (saveSeMain[i] < 0) {
                saveSeMain[i] = MONSTER_ID_DOBI;
                saveSeSub[i] = LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME;
                break;
            }
        }
    }

    /// <summary>
    /// Used for HALBERT, TRIDENT and POLE_ARM, which share this sound but get different effect
    /// numbers.
    /// </summary>
    private void SeSaveYari() {
        for (int i=0;i<5;i++) {
            if (saveSeMain[i] < 0) {
                saveSeMain[i] = 72;
                saveSeSub[i] = 59;
                break;
            }
        }
    }

    /// <summary>
    /// Same five-slot rule with its own pair.
    /// </summary>
    private void SeSaveYumi() {
        for (int i=0;i<5;i++) {
            if (saveSeMain[i] < 0) {
                saveSeMain[i] = 68;
                saveSeSub[i] = 68;
                break;
            }
        }
    }

    /// <summary> 指定モンスター座標を徐々に変形するコマンド処理の初期化
    /// </summary>
    private bool cmd_monscl2_init(string arg)
    {
        // The argument format is frame_scaleX_scaleY_slot; only the slot is read here, and the
        // whole string is passed on unchanged to monscl2calc.
        string[] args = arg.Split('_');

        // 複数コッコその一くかいなどで、モンスターでない行動をしている場合があるので省いておく
        int narabiId = int.Parse(args[3]);
        if (!IsMonsterActor(narabiId))
        {
            return true;
        }

        // 処理に必要なものを初期化
        this.monscl2Counter = 0;
        // The counter and the starting scale are single fields, so one monscl2 sequence at a time
        // can use them; starting another would reset them.
        this.originalScaleX = m_monsters[narabiId].m_scl.x;
        this.originalScaleY = m_monsters[narabiId].m_scl.y;

        // カウント処理を追加
        m_cmds.Add("monscl2calc");
        // The calc command is queued only after the starting scale is stored, because every calc
        // step interpolates from that stored value.
        m_cmds_arg.Add(arg);

        return true;
    }

    /// <summary> 指定モンスター座標を徐々に変形するコマンド処理・座標変更内容の計算
    /// </summary>
    private bool cmd_monscl2_calc(string arg)
    {
        string[] args = arg.Split('_');
        // The interpolation is linear from the stored original scale. For example, with original
        // 1.0, target 2.0 and 4 frames, counts 1 to 3 set 1.25, 1.5 and 1.75 and return false;
        // count 4 sets exactly 2.0 and returns true.
        int frame = int.Parse(args[0]);
        float sclX = float.Parse(args[1]);
        float sclY = float.Parse(args[2]);
        // 複数コッコその一くかいなどで、モンスターでない行動をしている場合があるので省いておいていたものから値をそのままもってきた
        int narabiId = int.Parse(args[3]);

        // 指定回数分座標を変化させる計算
        monscl2Counter++;

        // 指定回数に満たした場合は終了
        if (monscl2Counter < frame)
        {
            // 変更量の計算
            float incSclX = (sclX - originalScaleX) / frame;
            // The step is recomputed on every call from the unchanged original scale, so the
            // counter alone decides the current value. A frame count of 1 or less reaches the
            // final branch on the first call.
            float incSclY = (sclY - originalScaleY) / frame;

            // 本来の拡縮値に足し引きして代入する
            Vector2 calcResult = new Vector2(incSclX * monscl2Counter, incSclY * monscl2Counter);
            float xScl = originalScaleX + calcResult.x;
            float yScl = originalScaleY + calcResult.y;

            // 拡縮値変更
            m_monsters[narabiId].SetScale(xScl, yScl);

            return false;
        }
        // 規定回数に達した場合のみ、指定の値になるように丸めて終了
        else
        {
            // Setting the target directly avoids leftover float rounding from the stepped values.
            m_monsters[narabiId].SetScale(sclX, sclY);
            return true;
        }
    }

    private bool cmd_tgt_se(string arg)
    {
        // The format is seID_targetIndex with an optional third field of me or you; the second
        // field is an index into _you, not an id.
        if (BattleWork.op_ev_btl_flag) { return true; }
        // シールドアイテムを後ろから切り飛ばした時の嫌なsoundを一時的に止める
        if (isShleldAppeared) { return true; }
        string[] args = arg.Split('_');
    
        // キーワードの値のプレイヤー数値
        int tgt_demo  = int.Parse(args[1]); 

        BattleAction b_action = m_cmd_task[m_act_cnt];
        // Out-of-range indices end the command silently, with no sound.
        if (tgt_demo < 0 || b_action._you.Count <= tgt_demo) {
            return true;
        }
    
        int you = b_action._you[tgt_demo];
    
        // プレイヤーターゲットの種別
        int targetType = GetPlayerTargetType(you);

        // ヒットしていない場合は音を鳴らさない
        if (targetType != (int)ButlTargetType.HIT) {
            return true;
        }

        // SE番号
        int seID = int.Parse(args[0]);

        // パン指定がある場合はpanseコマンドで鳴らす
        if (3 <= args.Length  &&  (args[2] == "me" || args[2] == "you" )) {            
            // Only the SE number and the pan side are forwarded to panse; the target index is
            // dropped.
            m_cmds.Add("panse");
            string pan_arg = args[0] + "_" + args[2];
            m_cmds_arg.Add(pan_arg);
        } else {
            SoundManager.PlaySE(Sound.getSeName(0, seID));
        }
        return true;
    }

    private bool cmd_tgt_sf ( string arg ) { 
        // args[0] is passed as a target id, and nothing happens unless that target's result is
        // HIT.
        string[] args = arg.Split('_');

        // プレイヤーターゲットの種別
        int targetType = GetPlayerTargetType(int.Parse(args[0]));

        // ヒットしていない場合は何もしない
        if (targetType != (int)ButlTargetType.HIT) {
            return true;
        }
        Color32 c=new Color32(255,255,255,255);
        
        // Every background field not excluded by IsExclusionFld gets PRIORITY_BATTLE_FLD; excluded
        // fields keep their current priority.
        if(GameCore.m_battle.bgMap != null && (0 < GameCore.m_battle.bgMap.m_fld_list.Count)){
            foreach(FldObject fldObj in GameCore.m_battle.bgMap.m_fld_list){
                if(IsExclusionFld(fldObj)){continue;}
                fldObj.SetPriority(PRIORITY_BATTLE_FLD);
            }
        }
           
        // The FillRect call uses an opaque white Color32 at PRIORITY_BATTLE_FADE and runs once per
        // command.
        GS.FillRect( 0f,0f , PRIORITY_BATTLE_FADE,JIGEN_BG_MAX_PARAM, 540f, c);

        return true;
    }

    private bool cmd_jikansa_se(string arg) {
        // The format is seID_index, where the index points into _you. The sound is played at the
        // target's current x, so the position reflects any shake already applied.
        BattleAction b_action = m_cmd_task[m_act_cnt];
        List<int> id_list = b_action._you;
        float posx = 0f;
        
        string[] args = arg.Split('_');
        int seID  = int.Parse(args[0]);
        int cnt   = int.Parse(args[1]);

        if ( id_list.Count <= cnt) {
            return true;
        }
        
        // Any miss, nonzero avoid type, shield listing or invalid flag at this index suppresses
        // the sound.
        if ( b_action._miss[cnt]  ||  (int)b_action._avoid[cnt] != 0  ||  b_action._shield.Contains(id_list[cnt])  || b_action._is_invalid[cnt] ) {
            return true;
        }

        posx = m_position[b_action._you[cnt]].x;

        PlaySePos(seID, posx);

        return true;
    }

    private bool cmd_tgt_mikiri ( string arg ) { 
    
        string[] args = arg.Split('_');
        // args[0] is the target id. Its counter in tgtMikiriCount advances once per call, and the
        // command keeps returning false until the id's sequence completes.
        int who = int.Parse(args[0]);
        List<int> list = m_cmd_task[m_act_cnt]._mikiri;
        
        tgtMikiriCount[who]++;

        // The step is reset to 10 on every call, so each moving frame shifts x by exactly 10.
        incX[who] = 10f;
        for ( int i=0 ; i <list.Count ; i++) {
            if ( list[i] != who ) {continue;}
        
            // Counts 1 to 8 step forward by +10, counts up to MON_DETARAME_HIT_FRAME hold
            // position, and counts up to 20 step back by -10. The pose cycles by count % 4: 1
            // gives 5, 2 gives 10, 3 gives 2, and 0 gives 8.
            if ( tgtMikiriCount[who] <= 8 ) {
                m_position[list[i]].x = m_position[list[i]].x + incX[who];
            
                switch ( tgtMikiriCount[who]%4 ) {
                    case 1 : m_shape[list[i]] = 5; break;
                    case 2 : m_shape[list[i]] = 10;break;
                    case 3 : m_shape[list[i]] = 2;break;
                    case 0 : m_shape[list[i]] = 8;break;
                    default :break;
                }
            }
            else if (tgtMikiriCount[who] <= MON_DETARAME_HIT_FRAME) {
                switch ( tgtMikiriCount[who]%4 ) {
                    case 1 : m_shape[list[i]] = 5; break;
                    case 2 : m_shape[list[i]] = 10;break;
                    case 3 : m_shape[list[i]] = 2;break;
                    case 0 : m_shape[list[i]] = 8;break;
                    default :break;
                }
            }
            else if ( tgtMikiriCount[who] <= 20) {
                m_position[list[i]].x = m_position[list[i]].x - incX[who];
            
                switch ( tgtMikiriCount[who]%4 ) {
                    case 1 :m_shape[list[i]] = 5; break;
                    case 2 : m_shape[list[i]] = 10;break;
                    case 3 : m_shape[list[i]] = 2;break;
                    case 0 : m_shape[list[i]] = 8;break;
                    default :break;
                }
            }
            else {
                // On the first count past 20, the counter is cleared so the id can dodge again,
                // and x snaps to partypos, discarding any offset left by the uneven forward and
                // back steps.
                tgtMikiriCount[who] = 0;
                m_position[list[i]].x = partypos[list[i]].x;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 精霊フルダイブ初期化の切り離しコマンド処理
    /// </summary>
    private bool tgt_dmg_init_daikaiten(string arg)
    {
        // 共通処理で切り離ししたいインデックス番号を切り分け
        string[] args = arg.Split('_');
        // args[2] is the id checked against _mikiri; unlike tgt_dmg_init, it is not first checked
        // against the target list.
        int idx = int.Parse(args[2]);

        // 切り離したいインデックス番号が　切り離したい処理にあたる場合
        BattleAction b_action = m_cmd_task[m_act_cnt];
        if (b_action._mikiri.Contains(idx))
        {
            // 切り離し処理を実行
            set_mikiri_move(idx);

            // 終了
            return true;
        }

        // 共通処理を実行
        return tgt_dmg_init(arg);
    }

    private bool tgt_dmg_init (string arg ) {      
        // The format puts the target id in the third field, with optional fourth and fifth fields
        // read by tgt_dmg_calc. The checks run in a fixed order: non-target, monster id 10 or
        // above, miss, avoid, mikiri, shield, evasive dead zone and invalid. The first one that
        // matches ends the command without a damage shake.
        string[] args = arg.Split('_');
        int you = int.Parse(args[2]);

        BattleAction b_action = m_cmd_task[m_act_cnt];
        List<int> id_list = b_action._you;

        int id_index = id_list.IndexOf(you);
    
        if ( id_index == -1 ){
            return true;
        }
    
        // キーワードの値はモンスターである
        if ( 10 <= you ){
            return true;
        }
        if ( b_action._miss[id_index] ){
           return true;
        }
        if ( (int)b_action._avoid[id_index] != 0){
            // The follow-up commands receive the position in _you, not the id; genjitsu_th gets it
            // prefixed with "you_".
            if( b_action._avoid[id_index] == AvoidType.SHADOW_SERVANT ){
                m_cmds.Add("tgtservantscapegoat");
                m_cmds_arg.Add( id_index.ToString() );
            }

            if( b_action._avoid[id_index] == AvoidType.GENJITSU ){
                m_cmds.Add("genjitsu_th");
                m_cmds_arg.Add( "you_" + id_index.ToString() );
            }

            return true;
        }
    
        // Avoid types are handled above, so an avoiding target never starts the mikiri move.
        if ( b_action._mikiri.Contains( id_list[id_index] )) {
            set_mikiri_move( id_list[id_index] );
            return true;
        }
    
        if ( b_action._shield.Contains(you) && you < 10) {
            //皇帝の指揮の防御
            m_shape[ you ] = (int)ChrPose.SENKOU;
            return true;
        }

        // 忌避構響
        if (b_action._isEvasiveDeadZone[id_index]) {
            m_shape[you] = (int)ChrPose.SENKOU;
            return true;
        }

        // 贄姫専用コマンド
        if ( b_action._is_invalid[id_index] ) {
            return true;
        }
        if ( !b_action._miss[id_index] ) {
                m_shape[ you ] = (int)ChrPose.DAMAGE;

        }
    
        // The counter reset and the saved position must come before tgtdmgcalc is queued, because
        // the calc restores the target from keepPositon when it ends.
        tgtDmgCounter[ you ] = 0;
        keepPositon[ you ] = new Vector2 (m_position[you].x, m_position[you].y); 
        m_cmds.Add("tgtdmgcalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    private bool tgt_dmg_calc ( string arg ) {
        // The shake lasts upct calls (8); the following call restores the position and returns
        // true.
        int upct = 8;
    
        string[] args = arg.Split('_');
        int tgt = int.Parse(args[2]);
    
        // "back" must be the fourth field and "notfixy" the fifth, so notfixy needs a fourth field
        // to be present, whatever it holds.
        bool back = (4 <= args.Length  &&  args[3] == "back");
        bool roundCut = (5 <= args.Length  &&  args[4] == "notfixy");

        BattleAction act = m_cmd_task[m_act_cnt];
        tgtDmgCounter[ tgt ]++;
    
        // 対象のダメージを送らせて方向を変える動き
        if ( tgtDmgCounter[ tgt ] <= upct ) {
            if ( back ) {
            
                int[] pos = {16, MON_DETARAME_HIT_FRAME, 8, 6, 4, 2, 1, 0};
                // The counter starts at 1, so the offsets used are pos[1] to pos[7]; count 8
                // clamps to index 7, giving an offset of 0 so the target settles on keepPositon x.
                int i = Mathf.Clamp( tgtDmgCounter[ tgt ], 0, pos.Length - 1);
                m_position[ tgt ].x = keepPositon[ tgt ].x + pos[i];
            }
            else {
                // Odd counts move -10 and even counts move +10, so after 8 calls the four pairs
                // cancel to the starting x.
                if (tgtDmgCounter[ tgt ] % 2 == 0 ){ 
                    m_position[ tgt ].x = m_position[ tgt ].x + 10f;
                } else { 
                    m_position[ tgt ].x = m_position[ tgt ].x - 10f;
                }
            }
        }
        
        // 対象のダメージを送らせ終わり
        else { 
            // With notfixy, only x is restored and y keeps whatever value other commands gave it
            // during the shake.
            if ( roundCut ) { // 回転切りのみ位置を戻す処理を変更
                m_position[ tgt ].x = keepPositon[ tgt ].x;
            } else {
                m_position[ tgt ] = new Vector2 (keepPositon[ tgt ].x,  keepPositon[ tgt ].y);
            }
            return true;
        }
    
        return false;

    }

    private bool cmd_moncolor(string arg) {
        string[] args = arg.Split('_');
        // The format is palette[_time]. The acting monster is _me[0] reduced modulo
        // MONSTER_ID_OFFSET; for example, an actor id of MONSTER_ID_OFFSET + 2 gives monster slot
        // 2.
        int palnu = int.Parse(args[0]);
        int time_num = args.Length >= 2  ? int.Parse(args[1]) : 0;

        int me  = m_cmd_task[ m_act_cnt ]._me[0];
        m_monsters[me % BattleWork.MONSTER_ID_OFFSET].PlayColorAnim( palnu );

        // A timed color animation resets moncolor_count and queues moncolorcalc with the time; a
        // time of 0 or an absent time leaves the animation running with no follow-up.
        if( 1 <= time_num ) {
            moncolor_count = 0;
            AddCommand("moncolorcalc", time_num.ToString() );
        }

        return true;
    }

    private bool cmd_stopmoncolor() {
        // Stops the color animation on the same monster slot that cmd_moncolor uses.
        int me = m_cmd_task[ m_act_cnt ]._me[0];
        m_monsters[me % BattleWork.MONSTER_ID_OFFSET].StopColorAnim();
        return true;
    }

    private bool cmd_dpal ( string arg ) {
        // Picks damage-color commands by target mix and actor side. With mixed player and monster
        // targets, a numeric first field queues dmgpal for players and converts the number to a
        // color name for dmgmoncolor. A name queues dmgmoncolor and converts the name to a palette
        // number for dmgpal, or to tenmetu when that number is 13. A failed conversion logs an
        // assertion after the first command is queued.
        int[] FLASH_LIST={152};
        string[] args = arg.Split('_');
        BattleAction b_action = m_cmd_task[ m_act_cnt ];
        List<int> id_list  = b_action._you;
        int me = b_action._me[0];
        if(id_list.Any(a => a < BattleWork.MONSTER_ID_OFFSET)) {
            if(id_list.Any(a => BattleWork.MONSTER_ID_OFFSET <= a)) {
                int i;   
                if(int.TryParse(args[0], out i)) {
                    AddCommand("dmgpal", arg);
                    Palette num = (Palette)int.Parse(args[0]);
                    string paletteName = GetPaletteConversion(num);
                    if(paletteName == string.Empty) {
                        Debug.LogAssertion("該当パレットがありませんでしたので終わらせました");
                        return true;
                    }
                    m_cmds.Add("dmgmoncolor");
                    m_cmds_arg.Add(paletteName + "_" + args[1]);
                    return true;
                } else {
                    AddCommand("dmgmoncolor", arg);
                    Monster.ColorAnim num = GetHoseiColorAnim(args[0]);
                    int palletNum = (int)GetPaletteConversion(num);
                    if( palletNum == -1) {
                        Debug.LogAssertion("該当パレットがありませんでしたので終わらせました");
                        return true;
                    }
                    if( palletNum == 13 ) {
                        AddCommand("tenmetu", args[1]);
                        return true;
                    }
                    m_cmds.Add("dmgpal");
                    m_cmds_arg.Add(palletNum.ToString() + "_" + args[1]);
                    return true;
                }
            }
        }
        // An empty target list passes both All checks, so it is handled by the all-player branch
        // below.
        if( !id_list.All(a => a < BattleWork.MONSTER_ID_OFFSET) ) {
            if( !id_list.All(a => BattleWork.MONSTER_ID_OFFSET <= a) ) {
                return true;
            }
        }
        if(id_list.All(a => a < BattleWork.MONSTER_ID_OFFSET)) {
            // For a player actor, a numeric first field must lie in the range 0 to palroll.Length
            // - 1, otherwise nothing is queued; a name is converted as in the mixed case.
            if(me < BattleWork.MONSTER_ID_OFFSET) {
                
                int i = -1;
                if(int.TryParse(args[0], out i)) {
                    //----しゃおらん式は数値で通ってくる
                    if(i < 0 || palroll.Length <= i) {
                        return true;
                    }
                    AddCommand("dmgpal", i.ToString() + "_" + args[1]);
                    return true;
                }
                Monster.ColorAnim num = GetHoseiColorAnim(args[0]);
                int palletNum = (int)GetPaletteConversion(num);
                if( palletNum == -1) {
                    Debug.LogAssertion("該当パレットがありませんでしたので終わらせました");
                    return true;
                }
                if( palletNum == 13 ) {
                    AddCommand("tenmetu", args[1]);
                    return true;
                }
                m_cmds.Add("dmgpal");
                m_cmds_arg.Add(palletNum.ToString() + "_" + args[1]);
                return true;
            }
            // A monster actor against player targets forwards the argument unchanged to dmgpal.
            m_cmds.Add("dmgpal");
            m_cmds_arg.Add(arg);
            return true;
        } else if(id_list.All(a => BattleWork.MONSTER_ID_OFFSET <= a)) {
            // Against monster targets, a player actor forwards the argument unchanged, while a
            // monster actor must give a numeric first field, which int.Parse converts and maps to
            // a color name.
            if(me < BattleWork.MONSTER_ID_OFFSET) {
                m_cmds.Add("dmgmoncolor");
                m_cmds_arg.Add(arg);
                return true;
            }
            Palette num = (Palette)int.Parse(args[0]);
            string paletteName = GetPaletteConversion(num);
            if(paletteName == string.Empty) {
                Debug.LogAssertion("該当パレットがありませんでしたので終わらせました");
                return true;
            }
            m_cmds.Add("dmgmoncolor");
            m_cmds_arg.Add(paletteName + "_" + args[1]);
            return true;
        }
    
        return true;
    }

    private bool cmd_fataldpal (string arg) {
       // Follows the same branches as cmd_dpal. The only difference is a monster actor against
       // only player targets: it queues fataldmgpal followed by two visiblecloneinvert commands,
       // all three with the same argument.
       int[] FLASH_LIST={152};
        string[] args = arg.Split('_');
        BattleAction b_action = m_cmd_task[ m_act_cnt ];
        List<int> id_list  = b_action._you;
        int me = b_action._me[0];
        
        if(id_list.Any(a => a < BattleWork.MONSTER_ID_OFFSET)) {
            if(id_list.Any(a => BattleWork.MONSTER_ID_OFFSET <= a)) {
                int i;   
                if(int.TryParse(args[0], out i)) {
                    AddCommand("dmgpal", arg);
                    Palette num = (Palette)int.Parse(args[0]);
                    string paletteName = GetPaletteConversion(num);
                    if(paletteName == string.Empty) {
                        Debug.LogAssertion("該当パレットがありませんでしたので終わらせました");
                        return true;
                    }
                    m_cmds.Add("dmgmoncolor");
                    m_cmds_arg.Add(paletteName + "_" + args[1]);
                    return true;
                } else {
                    AddCommand("dmgmoncolor", arg);
                    Monster.ColorAnim num = GetHoseiColorAnim(args[0]);
                    int palletNum = (int)GetPaletteConversion(num);
                    if( palletNum == -1) {
                        Debug.LogAssertion("該当パレットがありませんでしたので終わらせました");
                        return true;
                    }
                    if( palletNum == 13 ) {
                        AddCommand("tenmetu", args[1]);
                        return true;
                    }
                    
                    m_cmds.Add("dmgpal");
                    m_cmds_arg.Add(palletNum.ToString() + "_" + args[1]);
                    return true;
                }
            }
        }

        if( !id_list.All(a => a < BattleWork.MONSTER_ID_OFFSET) ) {
            if( !id_list.All(a => BattleWork.MONSTER_ID_OFFSET <= a) ) {
                return true;
            }
        }
        if(id_list.All(a => a < BattleWork.MONSTER_ID_OFFSET)) {
            if(me < BattleWork.MONSTER_ID_OFFSET) {
                
                int i = -1;
                if(int.TryParse(args[0], out i)) {
                    //----しゃおらん式は数値で通ってくる
                    if(i < 0 || palroll.Length <= i) {
                        return true;
                    }
                    AddCommand("dmgpal", i.ToString() + "_" + args[1]);
                    return true;
                }
                Monster.ColorAnim num = GetHoseiColorAnim(args[0]);
                int palletNum = (int)GetPaletteConversion(num);
                if( palletNum == -1) {
                    Debug.LogAssertion("該当パレットがありませんでしたので終わらせました");
                    return true;
                }
                if( palletNum == 13 ) {
                    AddCommand("tenmetu", args[1]);
                    return true;
                }
                m_cmds.Add("dmgpal");
                m_cmds_arg.Add(palletNum.ToString() + "_" + args[1]);
                return true;
            }
            m_cmds.Add("fataldmgpal");
            m_cmds_arg.Add(arg);
            m_cmds.Add("visiblecloneinvert");
            m_cmds_arg.Add(arg);
            m_cmds.Add("visiblecloneinvert");
            m_cmds_arg.Add(arg);
            return true;
        } else if(id_list.All(a => BattleWork.MONSTER_ID_OFFSET <= a)) {
            
            if(me < BattleWork.MONSTER_ID_OFFSET) {
                m_cmds.Add("dmgmoncolor");
                m_cmds_arg.Add(arg);
                return true;
            }
            Palette num = (Palette)int.Parse(args[0]);
            string paletteName = GetPaletteConversion(num);
            if(paletteName == string.Empty) {
                Debug.LogAssertion("該当パレットがありませんでしたので終わらせました");
                return true;
            }
            m_cmds.Add("dmgmoncolor");
            m_cmds_arg.Add(paletteName + "_" + args[1]);
            return true;
        }
    
        return true;
    }

    private bool cmd_dmg_moncolor(string arg) {
        // The format is colorName_count. Each monster target that was not missed or invalid gets
        // its color animation; players are skipped.
        string[] args = arg.Split('_');
        BattleAction b_action = m_cmd_task[ m_act_cnt ];
        List<int> id_list  = b_action._you;

        for( int i=0; i<id_list.Count; ++i ) {
            int you  = id_list[i];
            if(you < BattleWork.MONSTER_ID_OFFSET) {
                continue;
            }
            if(b_action._miss[i]) { continue; }
            if ( b_action._is_invalid[i] ) { continue; }

            // The same name is converted again for every target, so all affected monsters play the
            // same animation.
            int palnu = (int)GetHoseiColorAnim( args[0] );
            m_monsters[you % BattleWork.MONSTER_ID_OFFSET].PlayColorAnim(palnu);
        }

        // The counter is shared by every target, so one dmgmoncolorcalc ends the color for all of
        // them together.
        dmg_moncolor_cnt = 0;
        m_cmds.Add("dmgmoncolorcalc");  // コマンド追加
        m_cmds_arg.Add(arg);
        return true;
    }

    private bool dmg_moncolor_calc(string arg) {

        string[] args = arg.Split('_');
        BattleAction b_action = m_cmd_task[ m_act_cnt ];
        List<int> id_list  = b_action._you;

        // args[1] is the duration in calls. For example, 3 returns false on calls 1 to 3, and on
        // call 4 stops the animations and returns true.
        int num = int.Parse(args[1]);
        
        dmg_moncolor_cnt++;

        // 所定の時間に達した
        if( num < dmg_moncolor_cnt ) {
            for( int i=0; i<id_list.Count; ++i ) {
                int you  = id_list[i];
                if(you < BattleWork.MONSTER_ID_OFFSET) {
                    continue;
                }
                if(b_action._miss[i]) { continue; }
            
                // パレット変更をやめる
                m_monsters[you % BattleWork.MONSTER_ID_OFFSET].StopColorAnim();
            }

            return true;
        }



        
        return false;
    }

    /// <summary> モンスターの色変更を止める
    /// </summary>
    private bool cmd_stop_dmg_moncolor()
    {
        // 行動データの取得し、行動対象と行動者を取得する
        BattleAction b_action = m_cmd_task[m_act_cnt];
        // Unlike dmg_moncolor_calc, this stops the colors at once without waiting for a count.
        List<int> id_list = b_action._you;

        for (int i = 0; i < id_list.Count; ++i)
        {
            // 行動対象がモンスターでない場合はスキップ
            int you = id_list[i];
            if (you < BattleWork.MONSTER_ID_OFFSET)
            {
                continue;
            }
            if (b_action._miss[i]) { continue; }

            // パレット変更をやめる
            m_monsters[you % BattleWork.MONSTER_ID_OFFSET].StopColorAnim();
        }
        
        return true;
    }

    private bool cmd_cloneinvert() {
        BattleAction b_action = m_cmd_task[ m_act_cnt ];
        int me  = b_action._me[0];
        // Only the first target is cloned, so the target list must not be empty. The clone copies
        // that target's object number, current pose, rounded position and palette.
        int you = b_action._you[0];
        int x = Mathf.RoundToInt(m_position[you].x);
        int y = Mathf.RoundToInt(m_position[you].y);
        int ch = m_party_ch[you].m_obj_no;
        int p = m_shape[you];
        
        // Each call replaces both the clone and its draw order, so only the latest clone is drawn
        // by KAddDraw.
        btlChara=new Character();
        btlChara.Init(ch);
        btlChara.SetPriority(2649);
        btlChara.SetPos(x, y);
        btlChara.SetPose(p);
        Color32[] pal = m_party_ch[you].m_img.m_palette;
        btlChara.m_img.SetPalette(pal);

        effectCharaDrawOrd = new EffectCharaDrawOrder();

        effectCharaDrawOrd.isVisible = true;
        effectCharaDrawOrd.posX    = x;
        // The draw order's y is shifted by INOCHI_KAIFUKU_FRAME_LV1 from the y given to SetPos,
        // and the image is drawn with INVERT_HANTEN.
        effectCharaDrawOrd.posY    = y + INOCHI_KAIFUKU_FRAME_LV1;
        effectCharaDrawOrd.invert   = INVERT_HANTEN;
        effectCharaDrawOrd.shape   = p;

        return true;
    }


}
