/*
 * Builds scripted battle motions for party and enemy sprites. Each method creates a MoveManager at
 * a sprite's current m_position, stores it in a _player_pos_ctrl or _enemy_pos_ctrl slot, and
 * appends MoveOperate steps one after another. Each step is either a wait or a Hermite move
 * lasting a given number of frames. FrameAction callbacks attached to a step fire at a frame
 * number within it to swap m_shape poses, toggle isInvert, play sounds or commit final positions.
 * Enemy slots map to m_position indices offset by ten: slot 0 reads m_position[10], slot 1 reads
 * m_position[11], and rihito_aproache uses j-10.
 */
using UnityEngine;

public partial class BattleEffect {

    public void disappear_order_player_at_byunei_sky() {
        // Player slot 0 is replaced here without finalizing any manager already stored there,
        // unlike appear_order_p_3.
        var init_pos        = m_position[ 0];
        MoveManager move1   = new MoveManager(init_pos);
        _player_pos_ctrl[0]     = move1;

        // The first step only holds the sprite for FALL_OFF_GWEIN_INTERVAL frames, the same delay
        // disappear_order_guwein_at_byunei_sky uses, so when both are started on the same frame
        // their moves begin together.
        var ope     = new  MoveOperate(init_pos);
        ope.set_wait(FALL_OFF_GWEIN_INTERVAL);
        move1.add_move_operate(ope);
        ope     = new  MoveOperate(init_pos);
        // This is an absolute target, not relative to init_pos: (960/3, 540*9/8) = (320, 607.5).
        // The factors apply left to right to floats, so 540f*9/8 is 4860/8 = 607.5 with no integer
        // truncation.
        var end_pos = Vector2.right*960f*1/3 + Vector2.up*540f*9/8;
        var dmp = end_pos - init_pos;
        // Both tangents are the unit vector along dmp, so they have length 1 whatever the
        // distance. The move lasts 96 frames, matching the frame-96 action below that resets
        // isInvert.
        ope.set_hermite_move(init_pos, end_pos, dmp.normalized, dmp.normalized, 96, time_curve_ptn.NORMAL);
        // isInvert[0] is 15 from the first frame of the move until it is reset to 0 on its last
        // frame.
        ope.set_frame_act(new FrameAction( 1, delegate() {
            isInvert[0] = 15;
        }));
        ope.set_frame_act(new FrameAction( 4, delegate() {
            SoundManager.PlaySE(Sound.getSeName(2,184));
        }));
        // Queues 48 actions at odd frames 1, 3, ..., 95 that derive the pose from _frame_counter
        // as (_frame_counter/2)%3*3, giving 0, 3 or 6. For example, _frame_counter 10 gives 5%3 =
        // 2, so pose 6. The delegates read no loop variable.
        for (int i = 0; i < 12*4; i++) {
            ope.set_frame_act(new FrameAction( i*2+1, delegate() {
                m_shape[0]  = (_frame_counter/2) % 3 * 3;
            }));
        }
        ope.set_frame_act(new FrameAction( 96, delegate() {
            isInvert[0] = 0;
        }));
        move1.add_move_operate(ope);
        init_pos    = end_pos;
    }

    //gwein fall off
    public void disappear_order_guwein_at_byunei_sky() {
        // Moves the sprite at m_position[11] (enemy slot 1) by (+320, +405) over 48 frames after a
        // FALL_OFF_GWEIN_INTERVAL wait, playing a sound on frame 5 of the wait.
        var start_pos       = m_position[11];
        var end_pos         = start_pos + Vector2.right*960f/3 + Vector2.up*540f*3/4;
        MoveManager move1   = new MoveManager(start_pos);
        _enemy_pos_ctrl[1]      = move1;

        var ope             = new MoveOperate(start_pos);
        ope.set_wait(FALL_OFF_GWEIN_INTERVAL);
        ope.set_frame_act(new FrameAction( 5, delegate() {
            SoundManager.PlaySE(Sound.getSeName(0,154));
        }));
        move1.add_move_operate(ope);
        ope                 = new MoveOperate(start_pos);
        // Both tangents are the unit direction from start to end.
        ope.set_hermite_move(start_pos, end_pos, (end_pos-start_pos).normalized,(end_pos-start_pos).normalized, 48, time_curve_ptn.NORMAL);
        move1.add_move_operate(ope);
        start_pos           = end_pos;
    }

    //byunei fall off
    public void disappear_order_byunei_at_byunei_sky() {
        // Moves the sprite at m_position[10] (enemy slot 0) by 540 along -y in 24 frames, with no
        // initial wait and unit-length tangents.
        var start_pos       = m_position[10];
        var end_pos         = start_pos + Vector2.down*540f;
        MoveManager move1   = new MoveManager(start_pos);
        _enemy_pos_ctrl[0]      = move1;

        MoveOperate ope     = new MoveOperate(start_pos);
        ope.set_hermite_move(start_pos, end_pos, (end_pos-start_pos).normalized,(end_pos-start_pos).normalized, 24, time_curve_ptn.NORMAL);
        move1.add_move_operate(ope);
        start_pos           = end_pos;
    }

    /// <summary>
    /// Hops player slot 0 in three 8-frame arcs from m_position[0] to (720, 432), (840, 180) and
    /// (1200, 108), with a one-frame wait after each of the first two. Any manager already in the
    /// slot is finalized and cleared before the new one is stored. Poses 9, 10 and 11 alternate on
    /// odd frames of each arc.
    /// </summary>
    void appear_order_p_3() {
        var start_pos       = m_position[0];
        MoveManager move1   = new MoveManager(start_pos);
        if(_player_pos_ctrl[0]!=null){
            _player_pos_ctrl[0].finalize();
            _player_pos_ctrl[0] = null;
        }
        _player_pos_ctrl[0]     = move1;

        MoveOperate ope     = new  MoveOperate(start_pos);
        var end_pos         = Vector2.right*960f*3/4 + Vector2.up*540f*4/5;
        // The arc leaves with tangent (0, -270) and arrives with (0, 270).
        ope.set_hermite_move(start_pos, end_pos, Vector2.down*540f*1/2, Vector2.up*540f*1/2, 8, time_curve_ptn.NORMAL);
        ope.set_frame_act(new FrameAction(1, delegate() {
            m_shape[0] = 9;
        }));
        ope.set_frame_act(new FrameAction(3, delegate() {
            m_shape[0] = 10;
        }));
        ope.set_frame_act(new FrameAction(5, delegate() {
            m_shape[0] = 9;
        }));
        ope.set_frame_act(new FrameAction(7, delegate() {
            m_shape[0] = 11;
        }));
        move1.add_move_operate(ope);
        start_pos           = end_pos;
        // A one-frame hold at the landing point that sets pose 9 before the next arc.
        ope                 = new MoveOperate(start_pos);
        ope.set_wait(1);
        ope.set_frame_act(new FrameAction(1, delegate() {
            m_shape[0] = 9;
        }));
        move1.add_move_operate(ope);
        ope                 = new MoveOperate(start_pos);
        end_pos             = Vector2.right*960f*7/8 + Vector2.up*540f*1/3;
        ope.set_hermite_move(start_pos, end_pos, Vector2.down*540f*1/2, Vector2.up*540f*1/2, 8, time_curve_ptn.NORMAL);
        ope.set_frame_act(new FrameAction(1, delegate() {
            m_shape[0] = 10;
        }));
        ope.set_frame_act(new FrameAction(3, delegate() {
            m_shape[0] = 9;
        }));
        ope.set_frame_act(new FrameAction(5, delegate() {
            m_shape[0] = 11;
        }));
        ope.set_frame_act(new FrameAction(7, delegate() {
            m_shape[0] = 9;
        }));
        move1.add_move_operate(ope);
        start_pos           = end_pos;
        ope                 = new MoveOperate(start_pos);
        ope.set_wait(1);
        ope.set_frame_act(new FrameAction(1, delegate() {
            m_shape[0] = 10;
        }));
        move1.add_move_operate(ope);
        ope                 = new MoveOperate(start_pos);
        // 960*10/8 = 1200 and 540/5 = 108. This last arc uses gentler tangents of length 180.
        end_pos             = Vector2.right*960f*10/8 + Vector2.up*540f*1/5;
        ope.set_hermite_move(start_pos, end_pos, Vector2.down*540f*1/3, Vector2.up*540f*1/3, 8, time_curve_ptn.NORMAL);
        move1.add_move_operate(ope);
        start_pos           = end_pos;
    }

    /// <summary>
    /// Slides player slot 0 into its formation position (get_form_pos for the current _formation,
    /// index 0) from 480 to its right over 16 frames. On frame 1 it rebuilds the slot 0 Character
    /// from m_playerWork[change_idx]._looks, so change_idx must be a valid index there.
    /// </summary>
    void appear_order_p_4(int change_idx){
		var start_pos       = DataTable.get_form_pos(GameCore.m_partyWork._formation,0);
        var end_pos         = start_pos + Vector2.right*960f/2;
        // The manager and the move both begin at end_pos and finish at start_pos, so end_pos is
        // the entry point and start_pos the resting spot.
        MoveManager move1   = new MoveManager(end_pos);
        if(_player_pos_ctrl[0]!=null){
            _player_pos_ctrl[0].finalize();
            _player_pos_ctrl[0] = null;
        }
        _player_pos_ctrl[0]     = move1;

        MoveOperate ope     = new MoveOperate(end_pos);
        var modoru          = Vector2.right*960f*3/4 + Vector2.up*540f*4/5;
        // The tangents point left with length 480, equal to the travel distance.
        ope.set_hermite_move(end_pos, start_pos, Vector2.left*960f/2, Vector2.left*960f/2, 16, time_curve_ptn.NORMAL);
        ope.set_frame_act(new FrameAction(1, delegate() {
            m_party_ch[0] = new Character();
            m_party_ch[0].Init(GameCore.m_playerWork[change_idx]._looks);
            m_party_ch[0].SetPriority(PRIORITY_BATTLE_CHARA);
        }));
        // Frame 1 carries two actions, one creating the character and one setting pose 12. Poses
        // then alternate 12, 13, 12, 14 every two frames.
        ope.set_frame_act(new FrameAction(1, delegate() {
            m_shape[0] = 12;
        }));
        ope.set_frame_act(new FrameAction(3, delegate() {
            m_shape[0] = 13;
        }));
        ope.set_frame_act(new FrameAction(5, delegate() {
            m_shape[0] = 12;
        }));
        ope.set_frame_act(new FrameAction(7, delegate() {
            m_shape[0] = 14;
        }));
        ope.set_frame_act(new FrameAction(9, delegate() {
            m_shape[0] = 12;
        }));
        ope.set_frame_act(new FrameAction(11, delegate() {
            m_shape[0] = 13;
        }));
        ope.set_frame_act(new FrameAction(13, delegate() {
            m_shape[0] = 12;
        }));
        ope.set_frame_act(new FrameAction(15, delegate() {
            m_shape[0] = 14;
        }));
        // On the final frame the pose becomes 6, slot 0 health is set to 0, and all eight ssObjs
        // and isBadEffectDraw entries in row 0 are cleared.
        ope.set_frame_act(new FrameAction(16, delegate() {
            m_shape[0] = 6;
            m_characters_health[0] = 0;
            for(int i = 0;i < 8;i++){
                ssObjs[0,i]         = null;
                isBadEffectDraw[0,i]= false;
            }
        }));
        move1.add_move_operate(ope);
        end_pos             = modoru;
    }

    /// <summary>
    /// Victory sequence for player slot 0. An 8-frame hold switches the BGM to WIN on frame 1. A
    /// 16-frame hold then calls Move every frame and cycles poses. A final 2-frame wait follows.
    /// Any previous manager in the slot is finalized first.
    /// </summary>
    void win_jump_tournament() {
        Vector2 player_pos  = m_position[0];
        Vector2 start_pos   = m_position[0];
        MoveManager move1   = new MoveManager(start_pos);
        if(_player_pos_ctrl[0]!=null){
            _player_pos_ctrl[0].finalize();
            _player_pos_ctrl[0] = null;
        }
        _player_pos_ctrl[0]     = move1;

        MoveOperate ope = new  MoveOperate(start_pos);
        ope.set_wait(8);
        move1.add_move_operate(ope);
        ope.set_frame_act(new FrameAction(1, delegate() {
            BattleWork.StopBGM();
            BattleWork.PlayBGM(BattleWork.BATTLE_BGM.WIN);
        }));
        ope.set_frame_act(new FrameAction(3, delegate() {
            m_shape[0] = 26;
        }));
        ope.set_frame_act(new FrameAction(8, delegate() {
            appear_chmv_cnt[0] = 0;
        }));

        ope                 = new  MoveOperate(start_pos);
        ope.set_wait(16);
        // Frames 1 to 16 each call Move(start_pos, start_pos, 16, 100, 0) and copy m_position[0]
        // into ope._pos. The lambdas capture the variable ope, not its current object, so
        // reassigning ope later in this method would redirect them to the newer step.
        for (int i = 0; i < 16; i++) {
            ope.set_frame_act(new FrameAction( (i+1), () => {
                Move(start_pos,start_pos,16,100,0);
                ope._pos    = m_position[0];
            }));
        }
        // On frame 16 _end_pos is also set to m_position[0], so both stored positions of the step
        // match the sprite on its last frame.
        ope.set_frame_act(new FrameAction(16, delegate() {
            ope._pos        = ope._end_pos = m_position[0];
        }));
        // Poses on odd frames run 2, 10, 5, 7, then repeat, ending on 25 at frame 15.
        ope.set_frame_act(new FrameAction(1, delegate() {
            m_shape[0] = 2;
        }));
        ope.set_frame_act(new FrameAction(3, delegate() {
            m_shape[0] = 10;
        }));
        ope.set_frame_act(new FrameAction(5, delegate() {
            m_shape[0] = 5;
        }));
        ope.set_frame_act(new FrameAction(7, delegate() {
            m_shape[0] = 7;
        }));
        ope.set_frame_act(new FrameAction(9, delegate() {
            m_shape[0] = 2;
        }));
        ope.set_frame_act(new FrameAction(11, delegate() {
            m_shape[0] = 10;
        }));
        ope.set_frame_act(new FrameAction(13, delegate() {
            m_shape[0] = 5;
        }));
        ope.set_frame_act(new FrameAction(15, delegate() {
            m_shape[0] = 25;
        }));
        move1.add_move_operate(ope);

        MoveOperate   c_test; 
        c_test = new  MoveOperate(start_pos);
        c_test.set_wait(2);
        move1.add_move_operate(c_test);
    }

    /// <summary>
    /// Knocks one party member away. After a wait of player_narabi_id*2 frames, it hops by (-120,
    /// +90) in 8 frames and bounces twice right by 960/7 ≈ 137.14, each in 8 frames. It then slides
    /// +480 in 32 frames and moves +19200 in one frame. The slot's previous manager is overwritten
    /// without being finalized.
    /// </summary>
    void fall_off_player(int player_narabi_id) {
        var start_pos           = m_position[player_narabi_id];
        MoveManager move1       = new MoveManager(start_pos);
        _player_pos_ctrl[player_narabi_id]      = move1;

        MoveOperate op          = new  MoveOperate(start_pos);
        // Staggers members two frames apart, so index 2 waits 4 frames.
        op.set_wait(player_narabi_id*2);
        move1.add_move_operate(op);
        op                      = new  MoveOperate(start_pos);
        var end_pos             = start_pos + Vector2.left*960f/8 + Vector2.up*540f/6;
        op.set_hermite_move(start_pos, end_pos, Vector2.down*540f*1/2, Vector2.up*540f*1/2, 8, time_curve_ptn.NORMAL);
        move1.add_move_operate(op);
        // Frame 1 raises the character to PRIORITY_ACT_CHARA, and frame 8, the last of this hop,
        // plays the sound.
        op.set_frame_act(new FrameAction( 1, delegate() {
            m_party_ch[player_narabi_id].SetPriority(PRIORITY_ACT_CHARA);//自機キャラクターの表示
        }));
        op.set_frame_act(new FrameAction( 8, delegate() {
            SoundManager.PlaySE(Sound.getSeName(0,44));
        }));
        start_pos               = end_pos;

        op                      = new  MoveOperate(start_pos);
        end_pos                 = start_pos + Vector2.right*960f/7;
        op.set_hermite_move(start_pos, end_pos, Vector2.down*540f*2/3, Vector2.up*540f*2/3, 8, time_curve_ptn.NORMAL);
        move1.add_move_operate(op);
        // The first bounce sets inversion 15 and pose 18. The second bounce below restores
        // inversion 0 and sets pose 27.
        op.set_frame_act(new FrameAction( 1, delegate() {
            isInvert[player_narabi_id]  = 15;
            m_shape[player_narabi_id]   = 18;
        }));
        start_pos               = end_pos;

        op                      = new  MoveOperate(start_pos);
        end_pos                 = start_pos + Vector2.right*960f/7;
        op.set_hermite_move(start_pos, end_pos, Vector2.down*540f*1/3, Vector2.up*540f*1/3, 8, time_curve_ptn.NORMAL);
        move1.add_move_operate(op);
        op.set_frame_act(new FrameAction( 1, delegate() {
            isInvert[player_narabi_id]  = 0;
            m_shape[player_narabi_id]   = 27;
        }));
        start_pos               = end_pos;

        op                      = new  MoveOperate(start_pos);
        end_pos                 = start_pos + Vector2.right*960f/2;
        // Both tangents point right with length 160.
        op.set_hermite_move(start_pos, end_pos, Vector2.right*960f*1/6, Vector2.right*960f*1/6, 32, time_curve_ptn.NORMAL);
        move1.add_move_operate(op);
        start_pos               = end_pos;

        op                      = new  MoveOperate(start_pos);
        // 960*20 = 19200 units covered in a single frame, with tangents of length 960 along the
        // move.
        end_pos                 = start_pos + Vector2.right*960f*20f;
        op.set_hermite_move(start_pos, end_pos, Vector2.right*960f, Vector2.right*960f, 1, time_curve_ptn.NORMAL);
        move1.add_move_operate(op);
        start_pos               = end_pos;
    }

    /// <summary>
    /// Runs player slot 0 through two 30-frame arcs, a 2-frame pause and a 35-frame arc back to the
    /// left. The path matches winnig_run_guwein_at_byunei_sky except that every target is shifted
    /// by offset.
    /// </summary>
    public void winnig_run_player_at_byunei_sky() {
        var start_pos       = m_position[0];
        MoveManager move1   = new MoveManager(start_pos);
        _player_pos_ctrl[0]     = move1;
        var offset          = new Vector2(-32,-182);//バウンディングボックスを地面につけるためのオフセット

        MoveOperate ope = new  MoveOperate(start_pos);
        // The targets are absolute: (576, 630) + offset = (544, 448), then (960, 308.57) + offset
        // = (928, 126.57), then (-192, 308.57) + offset = (-224, 126.57).
        var end_pos     = Vector2.right*960f*3/5 + Vector2.up*540f*7/6 + offset;
        // 540*4/3 = 720, so the arc leaves with (0, -720) and arrives with (720, 720). The next
        // arcs use 675 (5/4) and 900 (5/3) per axis.
        ope.set_hermite_move(start_pos, end_pos, Vector2.down*540f*4/3,new Vector2(1,1)*540f*4/3, 30, time_curve_ptn.NORMAL);
        move1.add_move_operate(ope);
        start_pos               = end_pos;
        ope                     = new  MoveOperate(start_pos);
        end_pos                 = Vector2.right*960f*1/1 + Vector2.up*540f*4/7 + offset;
        ope.set_hermite_move(start_pos, end_pos, new Vector2(1,1)*540f*5/4, new Vector2(1,-1)*540f*5/4, 30, time_curve_ptn.NORMAL);
        move1.add_move_operate(ope);
        start_pos               = end_pos;

        ope                     = new  MoveOperate(start_pos);
        ope.set_wait(2);
        move1.add_move_operate(ope);

        ope                     = new  MoveOperate(start_pos);
        end_pos                 = Vector2.left*960f*1/5 + Vector2.up*540f*4/7 + offset;
        ope.set_hermite_move(start_pos, end_pos, new Vector2(-1,1)*540f*5/3, new Vector2(-1,-1)*540f*5/3, 35, time_curve_ptn.NORMAL);
        move1.add_move_operate(ope);
        start_pos               = end_pos;

    }

    public void winnig_run_guwein_at_byunei_sky() {        
        // Enemy slot 1 (m_position[11]) follows the same three arcs as the player run, without the
        // offset, and plays a sound on frame 1.
        var start_pos       = m_position[11];
        MoveManager move1   = new MoveManager(start_pos);
        _enemy_pos_ctrl[1]      = move1;

        MoveOperate ope     = new  MoveOperate(start_pos);
        var end_pos         = Vector2.right*960f*3/5 + Vector2.up*540f*7/6;
        ope.set_hermite_move(start_pos, end_pos, Vector2.down*540f*4/3,new Vector2(1,1)*540f*4/3, 30, time_curve_ptn.NORMAL);
        ope.set_frame_act(new FrameAction( 1, delegate() {
            SoundManager.PlaySE(Sound.getSeName(2,187));
        }));
        move1.add_move_operate(ope);
        start_pos               = end_pos;
        ope                     = new  MoveOperate(start_pos);
        end_pos                 = Vector2.right*960f*1/1 + Vector2.up*540f*4/7;
        ope.set_hermite_move(start_pos, end_pos, new Vector2(1,1)*540f*5/4, new Vector2(1,-1)*540f*5/4, 30, time_curve_ptn.NORMAL);
        move1.add_move_operate(ope);
        start_pos               = end_pos;

        ope                     = new  MoveOperate(start_pos);
        ope.set_wait(2);
        move1.add_move_operate(ope);

        ope                 = new  MoveOperate(start_pos);
        end_pos             = Vector2.left*960f*1/5 + Vector2.up*540f*4/7;
        ope.set_hermite_move(start_pos, end_pos, new Vector2(-1,1)*540f*5/3, new Vector2(-1,-1)*540f*5/3, 35, time_curve_ptn.NORMAL);
        move1.add_move_operate(ope);
        start_pos           = end_pos;

    }

    /// <summary>
    /// Moves party members 0 to 2 and the sprite at m_position[13] left by 160 (960/6) over 32
    /// frames. Index 13 goes to enemy slot 13-10 = 3, the others to the matching player slot.
    /// Existing managers are overwritten without finalizing.
    /// </summary>
    void rihito_aproache() {
        var pos_array       = new int[]{0,1,2,13};
        for( int p = 0; p < 4; p++ ){
            // j, start_pos and end_pos are declared inside the loop, so each iteration's delegates
            // capture their own copies rather than the last iteration's values.
            int j                       = pos_array[p];
            Vector2 start_pos           = m_position[j];
            Vector2 end_pos             = start_pos + Vector2.left*960f/6;
            MoveManager move1           = new MoveManager(start_pos);
            if(p==3){
                _enemy_pos_ctrl[j-10]       = move1;
            }else{
            _player_pos_ctrl[j]         = move1;
            }

            MoveOperate ope             = new  MoveOperate(start_pos);
            ope.set_hermite_move(start_pos, end_pos, Vector2.left*960f/6, Vector2.left*960f/6, 32, time_curve_ptn.NORMAL);
            ope.set_frame_act(new FrameAction( 32, delegate() {
                m_position[j]   = m_position[j] + Vector2.left*960f/6;
            }));
            move1.add_move_operate(ope);
            // On frame 32 m_position[j] is set to end_pos. For party members, partypos[j] receives
            // it truncated toward zero, so x 123.9 becomes 123.
            ope.set_frame_act(new FrameAction( 32, delegate() {
                if(j==13){
                    m_position[j]       = end_pos;
                }else{
                    m_position[j]       = end_pos;
                    partypos[j]         = new PROV_POSITION((int)end_pos.x,(int)end_pos.y);
                }
            }));
        }
    }

    /// <summary>
    /// Mirrors rihito_aproache: the same four sprites move right by 160 over 32 frames and commit
    /// their positions the same way on frame 32.
    /// </summary>
    void rihito_aproache_reverse() {
        var pos_array       = new int[]{0,1,2,13};
        for( int p = 0; p < 4; p++ ){
            int j                       = pos_array[p];
            Vector2 start_pos           = m_position[j];
            Vector2 end_pos             = start_pos + Vector2.right*960f/6;
            MoveManager move1           = new MoveManager(start_pos);
            if(p==3){
                _enemy_pos_ctrl[j-10]       = move1;
            }else{
            _player_pos_ctrl[j]         = move1;
            }

            MoveOperate ope             = new  MoveOperate(start_pos);
            ope.set_hermite_move(start_pos, end_pos, Vector2.right*960f/6, Vector2.right*960f/6, 32, time_curve_ptn.NORMAL);
            ope.set_frame_act(new FrameAction( 32, delegate() {
                m_position[j]   = m_position[j] + Vector2.right*960f/6;
            }));
            move1.add_move_operate(ope);
            ope.set_frame_act(new FrameAction( 32, delegate() {
                if(j==13){
                    m_position[j]       = end_pos;
                }else{
                    m_position[j]       = end_pos;
                    partypos[j]         = new PROV_POSITION((int)end_pos.x,(int)end_pos.y);
                }
            }));
        }
    }
}
