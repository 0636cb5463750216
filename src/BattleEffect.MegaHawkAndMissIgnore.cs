/*
 * Runs a group of battle effect commands, each of which takes an underscore-separated argument
 * string and returns true when its step is finished or false while it still has work. Init
 * handlers load and place sprites or set start points, end points and counters, then append a
 * follow-up command name to m_cmds and the same argument to m_cmds_arg, so the paired per-step
 * handler reparses identical fields. Per-step handlers advance a counter such as eff_mv_cnt,
 * mul_mv_cnt or mul_eff_cnt and move a sprite or update m_position. When the sprite ends they hide
 * it, call Term and clear its slot. The conditional handlers at the end queue the command named
 * inside their own command string only when the current task's miss, shield, invalid, avoid or hit
 * lists meet a test.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Linq.Expressions;

/// <summary>
/// 戦闘エフェクト制御
/// </summary>
public partial class BattleEffect
{

    /// <summary>
    /// Flies shot sprite m_sso_eff[shot_idx] from eff_s to eff_e plus an offset along an arc. The
    /// fields are start frame, end frame, x offset, y offset, arc height and shot slot. It returns
    /// false for each frame in flight. On the final frame it snaps the sprite to the end point,
    /// releases it, queues follow-up commands and returns true.
    /// </summary>
    private bool cmd_megahawk( string arg )
    {
        string[] a = arg.Split( '_' );
        int s = int.Parse( a[ 0 ] );
        int e = int.Parse( a[ 1 ] );
        // all is the flight length in frames, and each axis moves total distance divided by all
        // per frame. Example: s=0, e=20, eff_s.x=100, eff_e.x=300 and offset_x=0 give as_x = 10
        // per frame.
        int all = e - s;
        float offset_x = float.Parse( a[ 2 ] );
        float offset_y = float.Parse( a[ 3 ] );
        float air = float.Parse( a[ 4 ] );
        int shot_idx = int.Parse( a[ 5 ] );

        //移動量
        float as_x = ( eff_e.x + offset_x - eff_s.x ) / all;
        float as_y = ( eff_e.y + offset_y - eff_s.y ) / all;

        Vector2 move = EffectData.ZERO_VECTOR;

        // eff_mv_cnt is incremented before the test, so the call that raises it to e skips the arc
        // and goes straight to the end-point branch.
        eff_mv_cnt++;


        if ( eff_mv_cnt < e )
        {
            //移動量 * 経過時間
            move.x = as_x * ( eff_mv_cnt - s );
            move.y = as_y * ( eff_mv_cnt - s );

            // The sine is 0 at both ends of the flight and 1 halfway, so the arc leaves and
            // rejoins the straight line. Example: all=20 at step 10 gives sin(π/2)=1, and y drops
            // by the full air*dir.
            move.y -= Mathf.Sin( Mathf.PI / all * ( eff_mv_cnt - s ) ) * air * dir;

            EffectData.m_sso_eff[ shot_idx ].SetPos( eff_s.x + move.x, eff_s.y + move.y ); //移動

            return false;
        }

        // The in-flight branch stops short of the end point, so this sets the exact final position
        // before the sprite is released.
        EffectData.m_sso_eff[ shot_idx ].SetPos( eff_e.x + offset_x, eff_e.y + offset_y );

        EffectData.m_sso_eff[ shot_idx ].SetVisible( false );
        EffectData.m_sso_eff[ shot_idx ].Term();
        // Clearing the slot lets null checks elsewhere, such as the sso case of cmd_miss_term, see
        // the shot as gone.
        EffectData.m_sso_eff[ shot_idx ] = null;


        // m_cmds and m_cmds_arg are parallel lists, so each name must be added together with its
        // argument to keep their indices paired.
        m_cmds.Add( "fixedstopse" );
        m_cmds_arg.Add( "82" );

        m_cmds.Add( "dmgmh" );
        m_cmds_arg.Add( "191_0_you" );

        // loop_count 0 gives -1 here. The two checks below handle that case the same way: the
        // shield and the damage both fall back to the last target.
        int current_target_idx = loop_count - 1;

        BattleAction data = GetTask();

        // Example: loop_count 3 with three targets gives index 2. If _you is empty and loop_count
        // is 0, the index stays -1, the range check fails and no shield command is added.
        int shield_target_idx = current_target_idx;
        if ( shield_target_idx == -1 )
        {
            shield_target_idx = data._you.Count - 1;
        }

        if ( 0 <= shield_target_idx && shield_target_idx < data._you.Count )
        {
            AddCommand( "shield", shield_target_idx.ToString() );
        }

        if ( current_target_idx == -1 )
        {
            current_target_idx = data._you.Count - 1;
        }

        if ( 0 <= current_target_idx && current_target_idx < data._you.Count )
        {
            int current_target = data._you[ current_target_idx ];

            // Across this file, unit numbers below 10 and numbers of 10 and above are treated as
            // two separate groups. Only the first group gets a tgtdmg command here.
            if ( current_target < 10 )
            {
                AddCommand( "tgtdmg", "20.0_0_" + current_target.ToString() );
            }
        }
        return true;
    }


    /// <summary>
    /// Queues a panse sound command, built from the first argument field plus "_you", for the
    /// current target unless that target missed. Target choice: loop_count - 1 normally. When
    /// loop_count is 0, no lyc command is queued and there are two or more targets, it uses the
    /// last target. Any index still negative is clamped to 0.
    /// </summary>
    private bool cmd_mh_se( string arg )
    {
        BattleAction data = GetTask();

        string[] a = arg.Split( '_' );

        int current_target_idx = loop_count - 1;

        if ( ( loop_count == 0 ) && !m_cmds.Contains( "lyc" ) && (1 < data._you.Count) )
        {
            current_target_idx = data._you.Count - 1;
        }

        //範囲外なら先頭
        if ( current_target_idx < 0 ) current_target_idx = 0;

        // Assumes _you has at least one entry and that loop_count - 1 falls inside it. Example:
        // loop_count 0 with a single target gives -1, which is clamped to 0.
        int current_target = data._you[ current_target_idx ];

        // A missed target consumes the command without queueing any sound.
        if ( IsMiss( current_target ) )
        {
            return true;
        }

        AddCommand( "panse", a[0] + "_you" );

        return true;
    }


    /// <summary>
    /// Plays a one-shot EQUAL_MAGNI effect in slot idx on the current target, choosing the target
    /// the same way as cmd_mh_se, then queues dmgmhcalc with the same argument. The fields are
    /// slot, animation number for PlayBattleEff and a third value. A missed target returns early,
    /// before anything is created or queued, so no follow-up polls an empty slot.
    /// </summary>
    private bool cmd_dmg_mh_init( string arg )
    {
        BattleAction data = m_cmd_task[ m_act_cnt ];

        int me_first = data._me[ 0 ];
        int current_target_idx = loop_count - 1;

        if ( ( loop_count == 0 ) && !m_cmds.Contains( "lyc" ) && ( 1 < data._you.Count ) )
        {
            current_target_idx = data._you.Count - 1;
        }

        //範囲外なら先頭
        if ( current_target_idx < 0 ) current_target_idx = 0;

        int current_target = data._you[ current_target_idx ];
        if ( IsMiss( current_target ) )
        {
            return true;
        }

        // be_eff carries the target number, goal offsets and position type into GetNullPos.
        BattleEffectEvangelion be_eff = new BattleEffectEvangelion();
        Vector2 pos = EffectData.ZERO_VECTOR;

        string[] a = arg.Split( '_' );
        int idx = int.Parse( a[ 0 ] );
        int sso_no = int.Parse( a[ 1 ] );
        string eff_se_num = a[ 2 ];

        //始点のみ
        CreateEffect( EffectType.EQUAL_MAGNI, idx );
        EffectData.equal_magni_sso[ idx ].SetVisible( true );

        //全画面エフェクト
        EffectData.equal_magni_sso[ idx ].SetPriority( 5000 );

        int start_place_offset_x = 0, start_place_offset_y = 0;
        //攻撃側ポジションオフセット
        if ( me_first < 10 )
        {
            start_place_offset_x = 10;
            start_place_offset_y = ONE_RYUUSIN_ACT_FRAME;
            EffectData.equal_magni_sso[ idx ].SetScale( 1f, 1f );
        }
        else
        {
            start_place_offset_x = 5;
            start_place_offset_y = 50;
            EffectData.equal_magni_sso[ idx ].SetScale( -1f, 1f );

        }

        //ターゲットの位置
        int goal_place_offset_x = 0, goal_place_offset_y = 0;
        // The goal offsets and the bool passed to GetNullPos both depend on which group the target
        // belongs to (below 10, or 10 and above).
        if ( current_target < 10 )
        {
            goal_place_offset_x = 8;
            goal_place_offset_y = 8;
        }
        else
        {
            goal_place_offset_x = 5;
            goal_place_offset_y = 50;
        }
        be_eff.idx = current_target;
        be_eff.offX = goal_place_offset_x;
        be_eff.offY = goal_place_offset_y;
        be_eff.nullPosType = NullPosType.B;

        pos = current_target < 10 ?
                    GetNullPos( be_eff, true, 0 )
                  : GetNullPos( be_eff, false, 0 );

        EffectData.equal_magni_sso[ idx ].SetPos( pos.x, pos.y );

        // Turning looping off lets IsEnd eventually report true, which is the only way the polling
        // handler releases the slot.
        EffectData.equal_magni_sso[ idx ].SetLoop( false );

        EffectData.equal_magni_sso[ idx ].PlayBattleEff( sso_no );

        m_cmds.Add( "dmgmhcalc" );
        m_cmds_arg.Add( arg );

        return true;
    }


    /// <summary>
    /// Polls EffectData.equal_magni_sso in the slot named by the first field, the same field the
    /// init handler uses. It returns false while the animation runs. When the animation ends it
    /// hides and terminates the sprite, clears the slot and returns true.
    /// </summary>
    private bool cmd_dmg_mh( string arg )
    {
        string[] a = arg.Split( '_' );
        int idx = int.Parse( a[ 0 ] );
        if ( EffectData.equal_magni_sso[ idx ].IsEnd())
        {
            EffectData.equal_magni_sso[ idx ].SetVisible( false );
            EffectData.equal_magni_sso[ idx ].Term();
            EffectData.equal_magni_sso[ idx ] = null;

            return true;
        }
        return false;
    }


    /// <summary>
    /// Loads sprite EffectData.sso_tbl[eff_num] into multi_sso[target + 20] near
    /// m_position[target], plays animation sso_num once and queues mulssocalc. The fields are
    /// effect number, animation number, a third value and position index. cmd_act_ssoplay_init uses
    /// the same target + 20 slot formula, so the two share slots.
    /// </summary>
    private bool cmd_multi_ssoplay_init( string arg )
    {
        BattleAction data = GetTask();

        string[] a = arg.Split( '_' );
        int eff_num = int.Parse( a[ 0 ] );
        int sso_num = int.Parse( a[ 1 ] );
        string se_num = a[ 2 ];
        int target = int.Parse( a[ 3 ] );

        // The default draw priority is 3000. It drops to 2662 only for formation skills with one
        // of the three listed skill ids.
        int priority = 3000;
        if ( IsFormationSkill( data._animationType ) )
        {
            if ( data._skill_id == 21 || data._skill_id == JIGEN_BG_FRAME || data._skill_id == 41 )
            {
                priority = 2662;
            }
        }

        //切り替え時に宙討ちのエフェクトが残ることがあるのでこっちについては削除を行う
        if ( IsFormationSkill( data._animationType ) && data._skill_id == 23 && eff_num == 7 )
        {
            // Terminating the old sprite here stops it from being overwritten by the new SSObject
            // below while it is still loaded and visible.
            if ( multi_sso[ target + 20 ] != null )
            {
                multi_sso[ target + 20 ].SetVisible( false );
                multi_sso[ target + 20 ].Term();
                multi_sso[ target + 20 ] = null;
            }
        }

        multi_sso[ target + 20 ] = new SSObject();
        multi_sso[ target + 20 ].Load( "effect/" + EffectData.sso_tbl[ eff_num ] + ".ssb", true );
        multi_sso[ target + 20 ].SetVisible( true );
        multi_sso[ target + 20 ].SetScale( 2.25f, 2.25f );
        multi_sso[ target + 20 ].SetPriority( priority );
        // Default placement is 10 right of and 22 above the target position. The two checks after
        // it overwrite that default, so their order matters.
        multi_sso[ target + 20 ].SetPos(
            m_position[ target ].x + 10f, m_position[ target ].y - 22f );

        //special
        if ( eff_num == 7 || eff_num == 99 )
        {
            multi_sso[ target + 20 ].SetPos(
                m_position[ target ].x, m_position[ target ].y - 22f );
        }

        if ( eff_num == JENTORU_MAX_FRAME )
        {
            multi_sso[ target + 20 ].SetPos(
                m_position[ target ].x + 8f, m_position[ target ].y - 22f + 4f + MAX_HEAT_X_PARAM );
        }

        // A non-looping sprite can reach IsEnd, and cmd_multi_ssoplay relies on that to finish.
        multi_sso[ target + 20 ].m_loop = false;
        multi_sso[ target + 20 ].PlayBattleEff( sso_num );

        m_cmds.Add( "mulssocalc" );
        m_cmds_arg.Add( arg );

        return true;
    }


    /// <summary>
    /// Per-step partner of cmd_multi_ssoplay_init. A slot that is already null, for example one
    /// cleared by the mulsso case of cmd_miss_term, ends the command at once. Otherwise the slot is
    /// released when its animation ends. Until then the sprite is re-placed each step so it follows
    /// m_position[target] while move commands change it.
    /// </summary>
    private bool cmd_multi_ssoplay( string arg )
    {
        string[] a = arg.Split( '_' );
        int eff_num = int.Parse( a[ 0 ] );
        int target = int.Parse( a[ 3 ] );

        if ( multi_sso[ target + 20 ] == null )
        {
            return true;
        }
        if ( multi_sso[ target + 20 ].IsEnd() )
        {
            multi_sso[ target + 20 ].SetVisible( false );
            multi_sso[ target + 20 ].Term();
            multi_sso[ target + 20 ] = null;
            return true;
        }

        // An effect numbered JENTORU_MAX_FRAME is not re-placed, so it stays where the init
        // handler put it.
        if ( eff_num != JENTORU_MAX_FRAME )
        {
            multi_sso[ target + 20 ].SetPos(
                m_position[ target ].x + 10f, m_position[ target ].y - 22f );
        }

        //special
        if ( eff_num == 7 || eff_num == 99 )
        {
            multi_sso[ target + 20 ].SetPos(
                m_position[ target ].x, m_position[ target ].y - 22f );
        }

        return false;
    }

    private bool cmd_multi_sso_invisible(string arg)
    {
        int target = int.Parse(arg);
        // Only hides the sprite. Its reference stays in the slot, so a per-step handler can still
        // detect the end and terminate it.
        multi_sso[ target + 20 ].SetVisible(false);

        return true;
    }


    /// <summary>
    /// Fills six Bézier control points p_a[target, 0..5] from the target's position and the
    /// position of the current task's first _you unit, resets the step counter and queues
    /// bezmvcalc. Only targets 0, 1 and 2 get control points. Any other value leaves p_a as it was.
    /// </summary>
    private bool cmd_bezier_move_init( string arg )
    {
        int target = int.Parse( arg );

        switch ( target )
        {
            //ベジェ制御点
            case 0:
                p_a[ target, 0 ] = new Vector2( m_position[ target ].x, m_position[ target ].y );
                p_a[ target, 1 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x - MUHYOU_ORITINAL_OFFSET , m_position[ target ].y );
                p_a[ target, 2 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x - MUHYOU_ORITINAL_OFFSET , m_position[ target ].y + DAY_BRE_BG_EXTEND_PARAM );
                p_a[ target, 3 ] = new Vector2( m_position[ target ].x, m_position[ target ].y + 100f );
                p_a[ target, 4 ] = new Vector2( m_position[ target ].x, m_position[ target ].y );
                p_a[ target, 5 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x - MUHYOU_ORITINAL_OFFSET , m_position[ target ].y );
                break;

            case 1:
                p_a[ target, 0 ] = new Vector2( m_position[ target ].x, m_position[ target ].y );
                p_a[ target, 1 ] = new Vector2( m_position[ target ].x + MUHYOU_ORITINAL_OFFSET , m_position[ target ].y + 100f );
                p_a[ target, 2 ] = new Vector2( m_position[ target ].x + MUHYOU_ORITINAL_OFFSET , m_position[ target ].y - 100f );
                p_a[ target, 3 ] = new Vector2( m_position[ target ].x, m_position[ target ].y - 100f );
                p_a[ target, 4 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x - MUHYOU_ORITINAL_OFFSET , m_position[ target ].y - 100f );
                p_a[ target, 5 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x - MUHYOU_ORITINAL_OFFSET , m_position[ target ].y );
                break;

            case 2:
                p_a[ target, 0 ] = new Vector2( m_position[ target ].x, m_position[ target ].y );
                p_a[ target, 1 ] = new Vector2( m_position[ target ].x, m_position[ target ].y - MUHYOU_ORITINAL_OFFSET  );
                p_a[ target, 2 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x, m_position[ target ].y - MUHYOU_ORITINAL_OFFSET  );
                p_a[ target, 3 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x - MUHYOU_ORITINAL_OFFSET , m_position[ target ].y - MUHYOU_ORITINAL_OFFSET  );
                p_a[ target, 4 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x - MUHYOU_ORITINAL_OFFSET , m_position[ target ].y + MUHYOU_ORITINAL_OFFSET  );
                p_a[ target, 5 ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._you[0] ].x + MUHYOU_ORITINAL_OFFSET , m_position[ target ].y );
                break;
        }

        mul_mv_cnt[ target ] = 0;

        //ベジエ移動計算
        m_cmds.Add( "bezmvcalc" );
        m_cmds_arg.Add( arg );
        return true;
    }


    /// <summary>
    /// Moves m_position[target] along a fifth-degree Bézier curve by repeated linear interpolation
    /// (de Casteljau). The curve parameter is the step count over SCAPEGOAT_WIDTH. Once it exceeds
    /// 1, the position is set to the last control point and true is returned.
    /// </summary>
    private bool cmd_bezier_move( string arg )
    {
        int target = int.Parse( arg );

        Vector2[] points = new Vector2[5];
        Vector2[] temp_points = new Vector2[5];

        mul_mv_cnt[ target ]++;

        float ratio = mul_mv_cnt[ target ] / SCAPEGOAT_WIDTH;

        // The test is > rather than >=, so a ratio of exactly 1 still takes the interpolation
        // path, which also yields the last control point.
        if ( ratio > 1f )
        {
            m_position[ target ] = p_a[ target, 5 ];

            return true;
        }

        //点計算
        for ( int i = 0 ; i < points.Length ; i++ )
        {
            points[ i ] = Vector2.Lerp( p_a[ target, i ], p_a[ target, i + 1 ], ratio );
        }


        // Each pass shortens the live list by one (4, 3, 2, then 1 point), so after the fourth
        // pass temp_points[0] is the curve point. Entries past the live length are copied along
        // but never read. Example: control points evenly spaced on a line with ratio 0.5 give its
        // midpoint.
        for ( int i = 0 ; i < points.Length - 1 ; i++ )
        {
            for ( int j = 0 ; j < points.Length - 1 - i ; j++ )
            {
                temp_points[ j ] = Vector2.Lerp( points[ j ], points[ j + 1 ], ratio );
            }
            for ( int j = 0 ; j < points.Length ; j++ )
            {
                points[ j ] = temp_points[ j ];
            }
        }

        m_position[ target ] = temp_points[ 0 ];

        return false;
    }


    /// <summary>
    /// Sets up an arced move for unit num from the sixth field. The move runs from its current
    /// m_position either to its own party position ("me") or to the party position of the task's
    /// first _you unit ("you"). A num outside the task's _me list ends the command without
    /// queueing. Any other first field leaves mul_epos[num] unchanged.
    /// </summary>
    private bool cmd_act_move_init( string arg )
    {
        string[] a = arg.Split( '_' );
        int num = int.Parse( a[ 5 ] );

        if (m_cmd_task[ m_act_cnt ]._me.Contains( num ) == false) return true ;

        mul_spos[ num ] = m_position[ num ];

        if ( a[ 0 ] == "me" )
        {
            mul_epos[ num ] = new Vector2( partypos[ num ].x, partypos[ num ].y );
        }
        else if ( a[ 0 ] == "you" )
        {
            mul_epos[ num ] = new Vector2(
                partypos[ m_cmd_task[ m_act_cnt ]._you[ 0 ] ].x, partypos[ m_cmd_task[ m_act_cnt ]._you[ 0 ] ].y );
        }

        //移動カウント初期化
        mul_mv_cnt[ num ] = 0;

        //アクト時の移動コマンド
        m_cmds.Add( "actmvcalc" );
        m_cmds_arg.Add( arg );
        return true;
    }

    /// <summary>
    /// Per-step partner of cmd_act_move_init. It returns false on steps 1 to all, then snaps to the
    /// end point plus offset and returns true. Example: all=10, start x 0, end x 100, offset 0
    /// gives 10 per step, so step 5 is at x=50 and y is lifted by the full air. Unlike
    /// cmd_megahawk, the arc height has no dir factor.
    /// </summary>
    private bool cmd_act_move( string arg )
    {
        string[] a = arg.Split( '_' );
        int all = int.Parse( a[ 1 ] );                      //移動時間
        float offset_x = float.Parse( a[ 2 ] );             //X方向オフセット
        float offset_y = float.Parse( a[ 3 ] );             //Y方向オフセット
        float air = float.Parse( a[ 4 ] );                  //放物線の高さ
        int num = int.Parse( a[ 5 ] );                      //移動するもの(アクト時番号なので気をつける)

        //移動量
        float as_x = ( mul_epos[ num ].x + offset_x - mul_spos[ num ].x ) / all;
        float as_y = ( mul_epos[ num ].y + offset_y - mul_spos[ num ].y ) / all;

        Vector2 move = new Vector2( 0f, 0f );

        mul_mv_cnt[ num ]++;
        if ( mul_mv_cnt[ num ] <= all )
        {
            //移動量 * 経過時間
            move.x = as_x * mul_mv_cnt[ num ];
            move.y = as_y * mul_mv_cnt[ num ];

            move.y -= Mathf.Sin( Mathf.PI / all * mul_mv_cnt[ num ] ) * air;

            m_position[ num ] = new Vector2( mul_spos[ num ].x + move.x, mul_spos[ num ].y + move.y );  //移動

            return false;
        }
        else
        {
            m_position[ num ] = new Vector2( mul_epos[ num ].x + offset_x, mul_epos[ num ].y + offset_y );

            return true;
        }
    }

    private bool cmd_act_change_shape( string arg )
    {
        string[] a = arg.Split( '_' );
        int num = int.Parse( a[ 0 ] );
        int target = int.Parse( a[ 1 ] );

        // The shape is changed only for units in the current task's _me list. Other targets are
        // ignored and the command still completes.
        if (m_cmd_task[m_act_cnt]._me.Contains( target ) == false) return true ;

        m_shape[ target ] = num;

        return true;
    }


    /// <summary>
    /// Works like cmd_multi_ssoplay_init with fixed priority 3000, but only for units in the task's
    /// _me list. Only effect 7 drops the x offset.
    /// </summary>
    private bool cmd_act_ssoplay_init( string arg )
    {
        string[] a = arg.Split( '_' );
        int effNo = int.Parse( a[ 0 ] );        //エフェクト号数
        int sso_num = int.Parse( a[ 1 ] );      //エフェクト内サブ号数
        string seNo = a[ 2 ];                   //SE号数
        int target = int.Parse( a[ 3 ] );       //モーション出力先

        if (m_cmd_task[m_act_cnt]._me.Contains( target ) == false) return true ;

        multi_sso[ target + 20 ] = new SSObject();
        multi_sso[ target + 20 ].Load( "effect/" + EffectData.sso_tbl[ effNo ] + ".ssb", true );
        multi_sso[ target + 20 ].SetVisible( true );
        multi_sso[ target + 20 ].SetScale( 2.25f, 2.25f );
        multi_sso[ target + 20 ].SetPriority( 3000 );
        multi_sso[ target + 20 ].SetPos(
            m_position[ target ].x + 10f, m_position[ target ].y - 22f );

        //special
        if ( effNo == 7 )
        {
            multi_sso[ target + 20 ].SetPos(
                m_position[ target ].x, m_position[ target ].y - 22f );
        }

        multi_sso[ target + 20 ].m_loop = false;
        multi_sso[ target + 20 ].PlayBattleEff( sso_num );

        m_cmds.Add( "actssocalc" );
        m_cmds_arg.Add( arg );
        return true;
    }


    private bool cmd_act_ssoplay( string arg )
    {
        string[] a = arg.Split( '_' );
        int effNo = int.Parse( a[ 0 ] );
        int target = int.Parse( a[ 3 ] );

        // The sprite is re-placed before the end check, so it tracks m_position[target] on every
        // step until its animation ends. At that point it is hidden and terminated.
        multi_sso[ target + 20 ].SetPos(
            m_position[ target ].x + 10f, m_position[ target ].y - 22f );

        //special
        if ( effNo == 7 )
        {
            multi_sso[ target + 20 ].SetPos(
                m_position[ target ].x, m_position[ target ].y - 22f );
        }

        if ( multi_sso[ target + 20 ].IsEnd() )
        {
            multi_sso[ target + 20 ].SetVisible( false );
            multi_sso[ target + 20 ].Term();
            return true;
        }
        return false;
    }



    /// <summary>
    /// Plays an EffectData.equal_magni_sso_tbl sprite at scale 1, 30 above the unit, in slot target
    /// + ONE_RYUUSIN_ACT_FRAME, then queues actemcalc. The _me membership check runs only when
    /// m_cmd_task is non-null and non-empty. Without a task the effect plays for any target.
    /// </summary>
    private bool cmd_act_emplay_init( string arg )
    {
        string[] a = arg.Split( '_' );
        int effNo = int.Parse( a[ 0 ] );        //エフェクト号数
        int sso_num = int.Parse( a[ 1 ] );      //エフェクト内サブ号数
        string seNo = a[ 2 ];                   //SE号数
        int target = int.Parse( a[ 3 ] );       //モーション出力先

        if ( m_cmd_task != null && m_cmd_task.Count != 0 && ( m_cmd_task[ m_act_cnt ]._me.Contains( target ) == false ) ) return true;

        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ] = new SSObject();
        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].Load( "effect/" + EffectData.equal_magni_sso_tbl[ effNo ] + ".ssb", true );
        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].SetVisible( true );
        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].SetScale( 1f, 1f );
        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].SetPriority( 3000 );
        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].SetPos(
            m_position[ target ].x + 10f, m_position[ target ].y - 30f );

        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].m_loop = false;
        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].PlayBattleEff( sso_num );

        m_cmds.Add( "actemcalc" );
        m_cmds_arg.Add( arg );

        return true;
    }


    private bool cmd_act_emplay( string arg )
    {
        string[] a = arg.Split( '_' );
        int effNo = int.Parse( a[ 0 ] );
        int target = int.Parse( a[ 3 ] );

        // Follows m_position[target] every step and hides and terminates the sprite once its
        // animation reports the end.
        multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].SetPos(
            m_position[ target ].x + 10f, m_position[ target ].y - 30f );

        if ( multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].IsEnd() )
        {
            multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].SetVisible( false );
            multi_sso[ target + ONE_RYUUSIN_ACT_FRAME ].Term();
            return true;
        }
        return false;
    }


    /// <summary>
    /// Turns the current task into a PLAYER_SKILL animation. The animation number and saved sound
    /// are chosen from the task's first _use_spell value, and frame_cnt is reset to -1. Several
    /// values share a result: 1 and 2, 3 and 4, 16 and 17, and 19 to 21. Any unlisted value takes
    /// the default branch.
    /// </summary>
    private bool cmd_multi_counter( string arg )
    {
        BattleAction data = m_cmd_task[ m_act_cnt ];

        int tgt = data._use_spell[ 0 ];

        frame_cnt = -1;
        m_cmd_task[ m_act_cnt ]._animationType = (int)BattleAction.AnimType.PLAYER_SKILL;

        switch ( tgt )
        {
            case 5:
                m_cmd_task[ m_act_cnt ]._animationNum = 63;
                SeSaveOno(); //効果音
                break;
            case 6:
                m_cmd_task[ m_act_cnt ]._animationNum = AKUU_FRAME;
                SeSaveKonbou(); //効果音
                break;
            case 17:
                m_cmd_task[ m_act_cnt ]._animationNum = REZONANCE_FRAME;
                SeSaveDaiken(); //効果音
                break;
            case 2:
                m_cmd_task[ m_act_cnt ]._animationNum = 61;
                SeSaveKen(); //効果音
                break;
            case 16:
                m_cmd_task[ m_act_cnt ]._animationNum = REZONANCE_FRAME;
                SeSaveDaiken(); //効果音
                break;
            case 4:
                m_cmd_task[ m_act_cnt ]._animationNum = 65;
                SeSaveSyouken(); //効果音
                break;
            case 3:
                m_cmd_task[ m_act_cnt ]._animationNum = 65;
                SeSaveSyouken(); //効果音
                break;
            case 20:
                m_cmd_task[ m_act_cnt ]._animationNum = EARTHRISER_EFFECT_INDEX;
                SeSaveYari(); //効果音
                break;
            case 21:
                m_cmd_task[ m_act_cnt ]._animationNum = EARTHRISER_EFFECT_INDEX;
                SeSaveYari(); //効果音
                break;
            case 19:
                m_cmd_task[ m_act_cnt ]._animationNum = EARTHRISER_EFFECT_INDEX;
                SeSaveYari(); //効果音
                break;
            case 1:
                m_cmd_task[ m_act_cnt ]._animationNum = 61;
                SeSaveKen(); //効果音
                break;
            default:
                m_cmd_task[ m_act_cnt ]._animationNum = LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME;
                SeSavePanti(); //効果音
                break;
        }
        return true;
    }


    /// <summary>
    /// Launches one shot of a multi-shot effect for the target-th entry of the task's _me list. The
    /// fields are offsets in a[2] and a[3], the sso_tbl index in a[5], the _me position in a[6] and
    /// the shot number in a[7]. The sprite slot is LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME + shot_idx +
    /// target*10. Per-shot endpoints and counters use shot_idx + target*4. Example: target 1, shot
    /// 2 gives slot base+12 and index 6.
    /// </summary>
    private bool cmd_ryusin_init( string arg )
    {
        string[] a = arg.Split( '_' );
        float offset_x = float.Parse( a[ 2 ] );
        float offset_y = float.Parse( a[ 3 ] );
        int sso_num = int.Parse( a[ 5 ] );
        int target = int.Parse( a[ 6 ] );
        int shot_idx = int.Parse( a[ 7 ] );

        // The same id formula is repeated in cmd_ryusin, so both must change together. Slots stay
        // distinct per actor only while shot_idx is 0 to 9, and the per-shot arrays only while it
        // is 0 to 3.
        int id = LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME + shot_idx + ( target * 10 );

        multi_sso[ id ] = new SSObject();
        multi_sso[ id ].Load( "effect/" + EffectData.sso_tbl[ sso_num ] + ".ssb", true );
        multi_sso[ id ].SetScale( 2.25f, 2.25f );

        int start_place_offset_x = 0, start_place_offset_y = 0;
        // Actors numbered below 10 start 22 above their position at normal scale. Others start
        // offset by 5 and 50 and are mirrored.
        if ( m_cmd_task[ m_act_cnt ]._me[ target ] < 10 )
        {
            start_place_offset_x = 0;
            start_place_offset_y = 22;
        }
        else
        {
            start_place_offset_x = 5;
            start_place_offset_y = 50;
            multi_sso[ id ].SetScale( -2.25f, 2.25f );
        }

        // all_eff_s is indexed by target alone, so every shot of one actor shares this start
        // point.
        all_eff_s[ target ] = new Vector2( m_position[ m_cmd_task[ m_act_cnt ]._me[ target ] ].x + start_place_offset_x, m_position[ m_cmd_task[ m_act_cnt ]._me[ target ] ].y - start_place_offset_y ); //始点

        int goal_place_x = 0;
        // Even shot numbers aim at x=240 and odd ones at LAST_BOSS_APPEAR_TIME. Both aim at y=270,
        // plus the offsets and SEPARATED_SUPPORT_ARROW_OFS.
        if ( shot_idx % 2 == 0 )
        {
            goal_place_x = 240;
        }
        else
        {
            goal_place_x = LAST_BOSS_APPEAR_TIME;
        }

        all_eff_e[ shot_idx + ( target * 4 ) ] = new Vector2( goal_place_x + offset_x, 270 + offset_y );
        all_eff_e[ shot_idx + ( target * 4 ) ] += SEPARATED_SUPPORT_ARROW_OFS;

        multi_sso[ id ].SetPos( all_eff_s[ target ].x, all_eff_s[ target ].y );
        multi_sso[ id ].SetVisible( true );
        multi_sso[ id ].SetLoop( false );
        multi_sso[ id ].SetPriority( 2661 );
        multi_sso[ id ].PlayBattleEff( 1 );

        mul_eff_cnt[ shot_idx + ( target * 4 ) ] = 0;

        m_cmds.Add( "ryusincalc" );
        m_cmds_arg.Add( arg );
        return true;
    }


    /// <summary>
    /// Per-step partner of cmd_ryusin_init. With counter c, steps up to s return false with the
    /// sprite held at its start. Steps s+1 to e move it along the arc by c - s. Later steps hold it
    /// at the end until its animation ends, then release it and return true. Example: s=5, e=15
    /// gives idle calls 1–5, travel 6–15 and hold from 16.
    /// </summary>
    private bool cmd_ryusin( string arg )
    {
        string[] a = arg.Split( '_' );
        int s = int.Parse( a[ 0 ] );
        int e = int.Parse( a[ 1 ] );
        int all = e - s;
        float air = float.Parse( a[ 4 ] );
        int target = int.Parse( a[ 6 ] );
        int shot_idx = int.Parse( a[ 7 ] );

        int id = LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME + shot_idx + ( target * 10 );

        //移動量
        float as_x = ( all_eff_e[ shot_idx + ( target * 4 ) ].x - all_eff_s[ target ].x ) / all;
        float as_y = ( all_eff_e[ shot_idx + ( target * 4 ) ].y - all_eff_s[ target ].y ) / all;

        Vector2 move = EffectData.ZERO_VECTOR;

        mul_eff_cnt[ shot_idx + ( target * 4 ) ]++;

        if ( mul_eff_cnt[ shot_idx + ( target * 4 ) ] <= s )
        {
            return false;
        }
        else if ( mul_eff_cnt[ shot_idx + ( target * 4 ) ] <= e )
        {
            //移動量 * 経過時間
            move.x = as_x * ( mul_eff_cnt[ shot_idx + ( target * 4 ) ] - s );
            move.y = as_y * ( mul_eff_cnt[ shot_idx + ( target * 4 ) ] - s );

            move.y -= Mathf.Sin( Mathf.PI / all * ( mul_eff_cnt[ shot_idx + ( target * 4 ) ] - s ) ) * air;

            multi_sso[ id ].SetPos( all_eff_s[ target ].x + move.x, all_eff_s[ target ].y + move.y ); //移動
        }
        else
        {
            multi_sso[ id ].SetPos( all_eff_e[ shot_idx + ( target * 4 ) ].x, all_eff_e[ shot_idx + ( target * 4 ) ].y );

            if ( multi_sso[ id ].IsEnd() )
            {
                multi_sso[ id ].SetVisible( false );
                multi_sso[ id ].Term();
                multi_sso[ id ] = null;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Prepares avatar m_ava[idx] as a copy of the task's first _me unit. It uses that unit's obj
    /// number and a palette built by GetAlphaChangePalette from its copied palette. The avatar is
    /// placed 50 left of the unit's party position. The handler also resets the step counter and
    /// queues genavacalc.
    /// </summary>
    private bool cmd_avatar_genjitu_init(string arg)
    {
        string[] a = arg.Split('_');
        int idx = Int32.Parse(a[0]);

        Color32[] copy_palette = GetCopyPalette(m_cmd_task[m_act_cnt]._me[0]);
        Color32[] shadow_palette = GetAlphaChangePalette(copy_palette, ShadowCloningType.OwnMovement);

        mul_mv_cnt[ idx ] = 0;
        m_ava[ idx ].avatar.Init(m_party_ch[m_cmd_task[m_act_cnt]._me [0]].m_obj_no);
        m_ava[idx].avatar.SetPriority(2649);
        m_ava[idx].avatar.m_img.SetPalette(shadow_palette);
        m_ava[ idx ].before_pos = new Vector2( partypos[ m_cmd_task[ m_act_cnt ]._me[ 0 ] ].x - 50, partypos[ m_cmd_task[ m_act_cnt ]._me[ 0 ] ].y );

        m_cmds.Add("genavacalc");
        m_cmds_arg.Add(arg);
        return true;
    }


    /// <summary>
    /// Draws the avatar at its fixed before_pos on each of steps 1 to sh_cnt, using the unit's
    /// current m_shape, so shape changes show up. Step sh_cnt + 1 returns true without drawing.
    /// </summary>
    private bool cmd_avatar_genjitu(string arg)
    {
        string[] a = arg.Split('_');
        int idx = Int32.Parse(a[0]);
        int sh_cnt = Int32.Parse(a[1]);

        mul_mv_cnt[ idx ]++;

        if ( mul_mv_cnt[ idx ] <= sh_cnt )
        {
            m_ava[idx].avatar.Draw(Mathf.RoundToInt(m_ava[idx].before_pos.x), Mathf.RoundToInt(m_ava[idx].before_pos.y), m_shape [m_cmd_task[m_act_cnt]._me [0]], 0);
        }
        else
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Releases one named effect only when every target in the task missed. Otherwise it completes
    /// without doing anything.
    /// </summary>
    private bool cmd_miss_term( string arg )
    {
        /// <summary>
        /// 対象を全探索してtrue or false
        /// </summary>
        bool AllUnitMiss( params bool[] them ) => them.All( it => it );

        var data = GetTask();
        // All over an empty array is true, so an empty _miss list counts as every target missed.
        if ( !AllUnitMiss( data._miss.ToArray() ) )
        {
            return true;
        }

        string[] a = arg.Split( '_' );

        int off_num = -1;
        // The second field is the slot. Every kind except btleff indexes with it, so those kinds
        // need it. btleff ignores it and clears every non-null btlEff entry.
        if ( 1 < a.Length ) off_num = Int32.Parse( a[ 1 ] );

        switch ( a[ 0 ] )
        {
            case "sso":
                if ( EffectData.m_sso_eff[ off_num ] != null )
                {
                    EffectData.m_sso_eff[ off_num ].SetVisible( false );
                    EffectData.m_sso_eff[ off_num ].Term();
                    EffectData.m_sso_eff[ off_num ] = null;
                }
                break;

            case "em":
                if ( EffectData.equal_magni_sso[ off_num ] != null )
                {
                    EffectData.equal_magni_sso[ off_num ].SetVisible( false );
                    EffectData.equal_magni_sso[ off_num ].Term();
                    EffectData.equal_magni_sso[ off_num ] = null;
                }
                break;

            case "moneff":
                if ( EffectData.mons_eff[ off_num ] != null )
                {
                    EffectData.mons_eff[ off_num ].SetVisible( false );
                    EffectData.mons_eff[ off_num ].Term();
                    EffectData.mons_eff[ off_num ] = null;
                }
                break;

            case "mulsso":
                if ( multi_sso[ off_num ] != null )
                {
                    multi_sso[ off_num ].SetVisible( false );
                    multi_sso[ off_num ].Term();
                    multi_sso[ off_num ] = null;
                }
                break;

            case "btleff":
                for ( int i = 0 ; i < btlEff.Length ; i++ )
                {
                    if ( btlEff[ i ] != null )
                    {
                        btlEff[ i ].Term();
                        btlEff[ i ] = null;
                    }
                }
                break;

            default:
                // An unknown effect kind throws instead of completing silently.
                throw new InvalidOperationException( "エフェクト指定がデフォルト値に入りました" );
        }

        return true;
    }


    /// <summary>
    /// cmd carries the command to queue as its second underscore segment, and only that segment is
    /// used. It is queued when at least one target did not miss, and an empty _miss list queues
    /// nothing. isNeedMoveCommandSort is set only when the queued name is listed in
    /// SORT_TARGET_MOVE_COMMANDS.
    /// </summary>
    private bool cmd_if_miss_only_ignore( string cmd, string arg )
    {
        if ( m_cmd_task[ m_act_cnt ]._miss.Exists( it => !it ) )
        {
            string[] temp = cmd.Split( '_' );

            m_cmds.Add( temp[ 1 ] );
            m_cmds_arg.Add( arg );

            if ( SORT_TARGET_MOVE_COMMANDS.Contains( temp[ 1 ] ) )
            {
                isNeedMoveCommandSort = true;
            }
        }
        return true;
    }


    /// <summary>
    /// Same as cmd_if_miss_only_ignore but also requires an empty _shield list, and it never sets
    /// the sort flag.
    /// </summary>
    private bool cmd_if_miss_and_shield_only_ignore( string cmd, string arg )
    {
        if ( m_cmd_task[ m_act_cnt ]._miss.Exists( it => !it )
            && m_cmd_task[ m_act_cnt ]._shield.Count == 0 )
        {
            string[] temp = cmd.Split( '_' );

            m_cmds.Add( temp[ 1 ] );
            m_cmds_arg.Add( arg );
        }
        return true;
    }


    /// <summary>
    /// Adds a third requirement: the _mikiri list must also be empty.
    /// </summary>
    private bool cmd_if_miss_and_shield_and_mikiri_only_ignore( string cmd, string arg )
    {
        if ( m_cmd_task[ m_act_cnt ]._miss.Exists( it => !it )
            && m_cmd_task[ m_act_cnt ]._shield.Count == 0
            && m_cmd_task[ m_act_cnt ]._mikiri.Count == 0 )
        {
            string[] temp = cmd.Split( '_' );

            m_cmds.Add( temp[ 1 ] );
            m_cmds_arg.Add( arg );
        }
        return true;
    }


    private bool cmd_if_me_guwein_only_ignore( string cmd, string arg )
    {
        // Queues the embedded command unless IsMeGuwein reports true.
        if ( !IsMeGuwein() )
        {
            string[] temp = cmd.Split( '_' );

            m_cmds.Add( temp[ 1 ] );
            m_cmds_arg.Add( arg );
        }
        return true;
    }

    private bool cmd_if_shield_only_ignore( string cmd, string arg )
    {
        // Depends only on the shield list: the command is queued when _shield is empty, whatever
        // the miss results.
        if ( m_cmd_task[ m_act_cnt ]._shield.Count == 0 )
        {
            string[] temp = cmd.Split( '_' );

            m_cmds.Add( temp[ 1 ] );
            m_cmds_arg.Add( arg );
        }
        return true;
    }


    private bool cmd_if_mukou_only_ignore( string cmd, string arg )
    {
        // Queued when at least one _is_invalid entry is false. An empty list queues nothing.
        if ( m_cmd_task[ m_act_cnt ]._is_invalid.Exists( it => !it ) )
        {
            string[] temp = cmd.Split( '_' );

            m_cmds.Add( temp[ 1 ] );
            m_cmds_arg.Add( arg );
        }
        return true;
    }


    /// <summary>
    /// cmd has the form prefix_index_command, where index selects an entry of _you. An index past
    /// the end of _you, or a shielded target at that index, skips the queueing.
    /// </summary>
    private bool cmd_if_shield_only_idx_ignore( string cmd, string arg )
    {
        BattleAction data = m_cmd_task[ m_act_cnt ];
        string[] temp = cmd.Split( '_' );

        int idx = Int32.Parse( temp[ 1 ] );
        if ( data._you.Count <= idx ) return true;

        int current_target = data._you[ idx ];
        if ( IsShield( current_target ) )
        {
            return true;
        }
        m_cmds.Add( temp[ 2 ] );
        m_cmds_arg.Add( arg );
        return true;
    }


    /// <summary>
    /// The three Exists checks are independent. Each needs some entry to pass, not necessarily for
    /// the same target. Example: target 0 not missed, target 1 with avoid NONE and target 2 not
    /// invalid still queue the command.
    /// </summary>
    private bool cmd_if_miss_and_mukou_only_ignore( string cmd, string arg )
    {
        if ( m_cmd_task[ m_act_cnt ]._miss.Exists( it => !it ) )
        {
            if ( m_cmd_task[ m_act_cnt ]._avoid.Exists( it => it == AvoidType.NONE ) )
            {
                if ( m_cmd_task[ m_act_cnt ]._is_invalid.Exists( it => !it ) )
                {
                    string[] temp = cmd.Split( '_' );

                    m_cmds.Add( temp[ 1 ] );
                    m_cmds_arg.Add( arg );
                }
            }
        }

        return true;
    }


    /// <summary>
    /// When some target did not miss, it checks the first _shield.Count entries of _avoid. A
    /// shorter _avoid list, or a GUARDER or ARCHFIENDS_SHIELD entry among them, returns without
    /// queueing. Example: two shields with avoid [NONE, GUARDER] queue nothing. An empty shield
    /// list skips the loop and queues.
    /// </summary>
    private bool cmd_if_miss_and_kaihitate_only_ignore( string cmd, string arg )
    {
        if ( m_cmd_task[ m_act_cnt ]._miss.Exists( it => !it ) )
        {
            var shieldObjectList = m_cmd_task[ m_act_cnt ]._shield;
            for ( int i = 0 ; i < shieldObjectList.Count ; i++ )
            {
                // 範囲オーバーの場合、ガードなどの場合は無視
                if ( m_cmd_task[ m_act_cnt ]._avoid.Count <= i
                    || m_cmd_task[ m_act_cnt ]._avoid[ i ] == AvoidType.GUARDER
                    || m_cmd_task[ m_act_cnt ]._avoid[ i ] == AvoidType.ARCHFIENDS_SHIELD ) return true;
            }

            string[] temp = cmd.Split( '_' );
            // Unlike cmd_if_miss_only_ignore, the sort flag is set here for any queued command,
            // without consulting SORT_TARGET_MOVE_COMMANDS.
            isNeedMoveCommandSort = true;
            m_cmds.Add( temp[ 1 ] );
            m_cmds_arg.Add( arg );

        }
        return true;
    }


    /// <summary>
    /// Queues the embedded command only when some target did not miss, some avoid entry is NONE and
    /// some _is_hit entry is true. Each test can be met by a different target.
    /// </summary>
    private bool cmd_if_all_unit_miss_ignore( string cmd, string arg )
    {
        if ( m_cmd_task[ m_act_cnt ]._miss.Exists( it => !it ) )
        {
            if ( m_cmd_task[ m_act_cnt ]._avoid.Exists( it => it == AvoidType.NONE ) )
            {
                if ( m_cmd_task[ m_act_cnt ]._is_hit.Exists( it => it == true ) )
                {
                    string[] temp = cmd.Split( '_' );

                    m_cmds.Add( temp[ 1 ] );
                    m_cmds_arg.Add( arg );
                }
            }
        }
        return true;
    }
}
