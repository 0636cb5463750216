/*
 * Runs shadow-clone avatars, sword afterimages and multi-target effects as pairs of commands. Each
 * init method parses an underscore-separated argument, sets up avatars in m_ava or sprite objects
 * in multi_sso, and appends a calc command name with the same argument to the parallel lists
 * m_cmds and m_cmds_arg. Each calc method advances shared counters (mul_mv_cnt, mv_cnt,
 * zanzouFrame, allmoneff_count, eff_mv_cnt) by one step per call, returning false while running
 * and true when finished. Every method reads the current action as m_cmd_task[m_act_cnt], taking
 * the actor from _me[0] and the targets from _you; a target index of 10 or more is treated as a
 * monster. The groups use multi_sso slot offsets 0, 5, 50 and ONE_RYUUSIN_ACT_FRAME.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * 効果系
 */
public partial class BattleEffect {

    #region アバター関連
    /** ただの継承効果 */
    private bool cmd_avatar_move_init(string arg) {
        // Argument fields are slot number, step count, x, y, arc height and an anchor keyword in
        // param[5]; any field beyond that requests command re-sorting. cmd_avatar_move reads the
        // same string.
        BattleAction act = m_cmd_task[m_act_cnt];
        int act_me = act._me[0];
        Vector2 vec = Vector2.zero;

        string[] param = arg.Split('_');
        int no = int.Parse(param[0]);

        //パレット変更
        Color32[] copy = GetCopyPalette(act_me);
        Color32[] alpha = GetAlphaChangePalette(copy, ShadowCloningType.OwnMovement);

        //アバター準備
        mul_mv_cnt[no] = 0;
        // mul_mv_cnt[no] starts at zero because cmd_avatar_move increments it before use, so its
        // first step is 1; the avatar reuses the actor's object number one priority step below
        // PRIORITY_ACT_CHARA.
        m_ava[no].avatar.Init(m_party_ch[act_me].m_obj_no);
        m_ava[no].avatar.SetPriority(PRIORITY_ACT_CHARA - 1);
        m_ava[no].avatar.m_img.SetPalette(alpha);

        // ava_s keeps the avatar's current position as the start of the move, and before_pos
        // becomes the anchor that the argument's x and y are added to.
        ava_s[no] = new Vector2(m_ava[no].now_pos.x, m_ava[no].now_pos.y);
        // 'me' anchors on the actor's party position, 'you' on the first target's, and 'gr' on the
        // actor's x with y fixed at 270; any other keyword leaves before_pos as it was.
        if (param[5] == "me") {
            m_ava[no].before_pos = new Vector2(partypos[m_cmd_task[m_act_cnt]._me[0]].x, partypos[m_cmd_task[m_act_cnt]._me[0]].y);
        } else if (param[5] == "you") {

            m_ava[no].before_pos = new Vector2(partypos[m_cmd_task[m_act_cnt]._you[0]].x, partypos[m_cmd_task[m_act_cnt]._you[0]].y);
        } else if (param[5] == "gr") {
            m_ava[no].before_pos = new Vector2(partypos[m_cmd_task[m_act_cnt]._me[0]].x, 270);
        }

        //コマンドの並び替え指定があるか？
        if (6 < param.Length) {
            setSortCommandMulti("avamv", no);
            setSortCommandMulti("avamvcalc", no);
        }

        //計算コマンドセット
        m_cmds.Add("avamvcalc");
        // m_cmds and m_cmds_arg are parallel lists, so the calc name and its argument must always
        // be added together.
        m_cmds_arg.Add(arg);

        return true;
    }

    /** アバター計算 */
    private bool cmd_avatar_move(string arg) {
        string[] param = arg.Split('_');
        int no = int.Parse(param[0]);
        int move_time = int.Parse(param[1]);
        float x = float.Parse(param[2]);
        float y = float.Parse(param[3]);
        float y_up = float.Parse(param[4]);

        // Per-step straight-line increments from ava_s to before_pos plus (x, y); move_time must
        // be positive.
        float load_item = (m_ava[no].before_pos.x + x - ava_s[no].x) / move_time;
        float height_item = (m_ava[no].before_pos.y + y - ava_s[no].y) / move_time;

        Vector2 offset = new Vector2(0, 0);
        mul_mv_cnt[no]++;
        // Steps 1 to move_time draw and return false; the following call sets the exact endpoint
        // directly, draws it and returns true, so a move takes move_time + 1 calls and float error
        // in the increments cannot leave the avatar short.
        if (mul_mv_cnt[no] <= move_time) {
            offset.x = load_item * mul_mv_cnt[no];
            offset.y = height_item * mul_mv_cnt[no];
            // The sine term subtracts up to y_up from y: zero at step 0 and step move_time, full
            // at halfway. Example: start (100,200), anchor plus offset (300,200), move_time 4,
            // y_up 20; step 2 gives x 100 + 50*2 = 200 and y 200 - 20 = 180.
            offset.y -= Mathf.Sin(Mathf.PI / move_time * mul_mv_cnt[no]) * y_up;

            m_ava[no].now_pos = new Vector2(ava_s[no].x + offset.x, ava_s[no].y + offset.y);
            m_ava[no].avatar.Draw(Mathf.RoundToInt(m_ava[no].now_pos.x), Mathf.RoundToInt(m_ava[no].now_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);

            return false;
        }

        //終端
        m_ava[no].now_pos = new Vector2(m_ava[no].before_pos.x + x, m_ava[no].before_pos.y + y);
        m_ava[no].avatar.Draw(Mathf.RoundToInt(m_ava[no].now_pos.x), Mathf.RoundToInt(m_ava[no].now_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
        return true;
    }

    /**
     * アバター始動 楕円移動
     * 
     * @param opt 特殊な動きをさせるときに使用する
     */
    private bool cmd_avatar_ellipse_init(string arg, AvatarEllipseOption opt = AvatarEllipseOption.NONE) {
        BattleAction act = m_cmd_task[m_act_cnt];
        int act_me = act._me[0];
        int act_you = act._you[0];

        Vector2 offset = EffectData.ZERO_VECTOR;
        Vector2 size = EffectData.ZERO_VECTOR;

        //no, time, x, y, add_x,add_y
        string[] param = arg.Split('_');
        int no = int.Parse(param[0]);

        offset.x = float.Parse(param[2]);
        offset.y = float.Parse(param[3]);

        BattleEffectEvangelion bwe = new BattleEffectEvangelion();
        bwe.idx = act_you;
        bwe.nullPosType = NullPosType.C;

        //対象位置を取得用
        if (6 < param.Length) {
            // A seventh field overrides the default C null-position type used to find the first
            // target's centre.
            bwe.nullPosType = GetNullPosType(param[6]);
        }

        size = GetNullPos(bwe);

        //パレット変更
        Color32[] copy = GetCopyPalette(act_me);
        Color32[] alpha = GetAlphaChangePalette(copy, ShadowCloningType.OwnMovement);

        //アバター準備
        m_ava[no].avatar.Init(m_party_ch[act_me].m_obj_no);
        m_ava[no].now_pos = new Vector2(1500, 0);
        m_ava[no].avatar.SetPriority(PRIORITY_ACT_CHARA - 1);
        m_ava[no].avatar.m_img.SetPalette(alpha);

        m_ava[no].now_pos = EffectData.ZERO_VECTOR;
        // before_pos, the first target's null position plus the argument's x and y, becomes the
        // fixed centre of the ellipse for cmd_avatar_ellipse.
        m_ava[no].before_pos = size + offset;

        // The step counter starts at 3 for DEADLYSPIN and at -3 otherwise; with their end tests of
        // count+3 and count-3, both branches draw exactly count frames but begin at different
        // angles.
        switch (opt) {
            //計算
            case AvatarEllipseOption.DEADLYSPIN:
                isNeedMoveCommandSort = true;
                setSortCommandMulti("avaeldead", no);
                setSortCommandMulti("avaelcalcdead", no);
                mul_mv_cnt[no] = 3;
                m_cmds.Add("avaelcalcdead");
                m_cmds_arg.Add(arg);
                break;
            default:
                mul_mv_cnt[no] = -3;
                m_cmds.Add("avaelcalc");
                m_cmds_arg.Add(arg);
                break;
        }

        return true;
    }

    /** 
     * アバター移動
     * 
     * @param opt 特殊な動きをさせるときに使用する
     */
    private bool cmd_avatar_ellipse(string arg, AvatarEllipseOption opt = AvatarEllipseOption.NONE) {
        BattleAction act = m_cmd_task[m_act_cnt];

        string[] param = arg.Split('_');
        int no = int.Parse(param[0]);
        int count = int.Parse(param[1]);
        float add_x = float.Parse(param[4]);
        float add_y = float.Parse(param[5]);

        Vector2 offset = EffectData.ZERO_VECTOR;

        mul_mv_cnt[no]++;


        // Both branches place the avatar at before_pos minus (cos a * add_x, sin a * add_y) with a
        // = PI * 7 / count * step, so count steps sweep 7 PI, three and a half laps. Example:
        // count 14, step 2 gives a = PI, so x moves by +add_x and y by 0.
        switch (opt) {
            // For DEADLYSPIN the argument's radii are ignored: x uses the target width plus twice
            // the actor width over Character.SCALE_X, y the target half height over
            // Character.SCALE_Y, both negated.
            case AvatarEllipseOption.DEADLYSPIN:
                //現在もっている振り回し攻撃に対応
                add_x = -((GetSize(act._you[0], SizeSpecification.WIDTH) + (GetSize(act._me[0], SizeSpecification.WIDTH) * 2)) / Character.SCALE_X);
                add_y = -(GetSize(act._you[0], SizeSpecification.HALF_HEIGHT) / Character.SCALE_Y);

                // Because init set the counter to 3, this branch runs for steps 4 through count+3.
                if (mul_mv_cnt[no] <= count + 3) {
                    //ここで設定を変える 
                    offset.x -= Mathf.Cos(Mathf.PI * 7 / count * mul_mv_cnt[no]) * add_x;
                    offset.y -= Mathf.Sin(Mathf.PI * 7 / count * mul_mv_cnt[no]) * add_y;
                    // On step values listed in mvelDeadlyPriorityUpFrame the avatar goes to
                    // PRIORITY_ACT_CHARA, on those in mvelDeadlyPriorityDownFrame to nine below
                    // it; a value in both lists ends lowered because that check runs second.
                    if (mvelDeadlyPriorityUpFrame.Contains(mul_mv_cnt[no])) {
                        m_ava[no].avatar.SetPriority(PRIORITY_ACT_CHARA);
                    }
                    if (mvelDeadlyPriorityDownFrame.Contains(mul_mv_cnt[no])) {
                        m_ava[no].avatar.SetPriority(PRIORITY_ACT_CHARA - 9);
                    }


                    // The spin is also shifted by OOTUNAMI_SARAWARE_X, and by 10 more for a
                    // monster target whose recorded size exceeds 135 by 167; monster_list is
                    // indexed by the target index modulo 10.
                    offset.x -= OOTUNAMI_SARAWARE_X;
                    if (10 <= act._you[0]) {
                        int monsterno = BattleWork.monster_list[act._you[0] % 10]._id;
                        Vector2 msize = BattleWork.monsterSize[monsterno];
                        if (135f < msize.x && 167f < msize.y) {
                            offset.x -= 10f;
                        }
                    }
                    m_ava[no].now_pos = m_ava[no].before_pos + offset;
                    m_ava[no].avatar.Draw(Mathf.RoundToInt(m_ava[no].now_pos.x), Mathf.RoundToInt(m_ava[no].now_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
                    return false;
                }
                break;
            default:
                // Argument radii stay unless the first target is a monster, whose width and a
                // quarter of its height (half height halved), each over the monster scale, replace
                // them.
                if (0 < act._you.Count && 10 <= act._you[0]) {
                    add_x = (GetMonsterSize(act._you[0], SizeSpecification.WIDTH) / Monster.SCALE_X);
                    add_y = (GetMonsterSize(act._you[0], SizeSpecification.HALF_HEIGHT) / 2) / Monster.SCALE_Y;
                }
                // Init set the counter to -3, so steps -2 through count-3 are drawn; negative
                // steps flip the sign of the sine term.
                if (mul_mv_cnt[no] <= count - 3) {
                    //ここで設定を変える 
                    offset.x -= Mathf.Cos(Mathf.PI * 7 / count * mul_mv_cnt[no]) * add_x;
                    offset.y -= Mathf.Sin(Mathf.PI * 7 / count * mul_mv_cnt[no]) * add_y;

                    m_ava[no].now_pos = m_ava[no].before_pos + offset;
                    m_ava[no].avatar.Draw(Mathf.RoundToInt(m_ava[no].now_pos.x), Mathf.RoundToInt(m_ava[no].now_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
                    return false;
                }
                break;
        }
        // Reached once the active branch runs out of steps; restoring PRIORITY_ACT_CHARA undoes
        // any lowering made during the spin.
        m_ava[no].avatar.SetPriority(PRIORITY_ACT_CHARA);
        //終端
        return true;
    }

    #endregion

    #region 特別な計算処理
    /** ちょっとタイミングが特殊なので、個別 */
    private bool cmd_kasumi_init(string arg) {
        // Only avatar slot 0 and effect slot 0 are used, so this shows a single avatar at the
        // actor's own position.
        int me_no = m_cmd_task[m_act_cnt]._me[0];
        BattleAction act = m_cmd_task[m_act_cnt];
        int id = act._use_spell[0];
        int animNo = GetDispKenAnimNo(id);

        //パレット変更
        Color32[] copy = GetCopyPalette(me_no);
        Color32[] alpha = GetAlphaChangePalette(copy, ShadowCloningType.OwnMovement);

        //アバター出して
        m_ava[0].avatar.Init(m_party_ch[m_cmd_task[m_act_cnt]._me[0]].m_obj_no);
        // Eleven below PRIORITY_ACT_CHARA, lower than the other avatar priorities these commands
        // use.
        m_ava[0].avatar.SetPriority(PRIORITY_ACT_CHARA - 11);
        m_ava[0].avatar.m_img.SetPalette(alpha);

        //剣出して
        multi_sso[0] = new SSObject();
        multi_sso[0].Load("effect/wpn_062_sword.ssb");
        multi_sso[0].SetVisible(true);
        multi_sso[0].SetScale(2.25f, 2.25f);
        multi_sso[0].SetPriority(2600);
        // The sword sits at the actor position plus 10 in x and minus 22 in y; cmd_kasumi draws
        // the avatar with the same +10 x.
        multi_sso[0].SetPos(m_position[m_cmd_task[m_act_cnt]._me[0]].x + 10, m_position[m_cmd_task[m_act_cnt]._me[0]].y - 22);
        multi_sso[0].m_loop = false;
        multi_sso[0].PlayBattleEff(animNo);

        m_cmds.Add("kasumicalc");
        m_cmds_arg.Add(arg);
        return true;
    }
    private bool cmd_kasumi(string arg) {
        // With no sword object the avatar is released at once and the command ends.
        if (multi_sso[0] == null) {
            m_ava[0].avatar.Term();
            return true;
        }

        // The command lasts as long as the non-looping sword animation; until it ends the avatar
        // is redrawn on every call.
        if (multi_sso[0].IsEnd()) {
            multi_sso[0].SetVisible(false);
            multi_sso[0].Term();
            m_ava[0].avatar.Term();
            return true;
        }
        m_ava[0].avatar.Draw(Mathf.RoundToInt(m_position[m_cmd_task[m_act_cnt]._me[0]].x) + 10, Mathf.RoundToInt(m_position[m_cmd_task[m_act_cnt]._me[0]].y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
        return false;
    }

    private bool cmd_zanzouken_init(string arg) {
        BattleAction act = m_cmd_task[m_act_cnt];

        int act_me = act._me[0];
        List<int> target = act._you;
        int id = act._use_spell[0];
        int animNo = GetDispKenAnimNo(id);

        Color32[] copy = GetCopyPalette(act_me);
        Color32[] alpha = GetAlphaChangePalette(copy, ShadowCloningType.OwnMovement);

        // zanzouFrame forces at least 14 calc calls before cmd_zanzouken can finish, whatever the
        // sword animation's length.
        zanzouFrame = 14;

        for (int i = 0; i < target.Count; i++) {
            int act_you = target[i];

            // Each avatar stands at its target's B null position offset by ox: 60 for a party
            // member, the monster's half width otherwise. Avatar, sword and bee slots all use the
            // target's list index i.
            int ox = (act_you < 10) ? 60 : GetMonsterSize(target[i], SizeSpecification.HALF_WIDTH);
            bee[i] = new BattleEffectEvangelion();
            bee[i].idx = m_cmd_task[m_act_cnt]._you[i];
            bee[i].nullPosType = NullPosType.B;
            bee[i].isReturnOriginalPos = true;
            bee[i].offX = ox;
            bee[i].offY = 0;
            Vector2 posCenter = GetNullPos(bee[i], true);

            m_ava[i].avatar.Init(m_party_ch[m_cmd_task[m_act_cnt]._me[0]].m_obj_no);
            m_ava[i].avatar.SetPriority(PRIORITY_ACT_CHARA - 1);
            m_ava[i].avatar.m_img.SetPalette(alpha);
            m_ava[i].now_pos = new Vector2(posCenter.x, posCenter.y);

            multi_sso[i] = new SSObject();
            multi_sso[i].Load("effect/wpn_062_sword.ssb");
            multi_sso[i].SetVisible(true);
            multi_sso[i].SetScale(2.25f, 2.25f);
            // The sword's priority is one below the avatar's PRIORITY_ACT_CHARA - 1, at the avatar
            // position minus 22 in y.
            multi_sso[i].SetPriority(PRIORITY_ACT_CHARA - 2);
            multi_sso[i].SetPos(m_ava[i].now_pos.x, m_ava[i].now_pos.y - 22);
            multi_sso[i].m_loop = false;
            multi_sso[i].PlayBattleEff(animNo);
        }

        m_cmds.Add("zanzoukencalc");
        m_cmds_arg.Add(arg);
        return true;
    }
    private bool cmd_zanzouken(string arg) {
        string[] param = arg.Split('_');
        int no = int.Parse(param[0]);

        zanzouFrame--;
        // Only slot 0's sword is checked for its end; the other swords play the same animation
        // number. Both conditions must hold, so the longer of the two decides the length.
        if (multi_sso[0].IsEnd() && zanzouFrame <= 0) {
            for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
                multi_sso[i].SetVisible(false);
                multi_sso[i].Term();
            }
            return true;
        }

        for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
            // Avatars are drawn only when zanzouFrame is even, so they appear on alternate calls.
            if (zanzouFrame % 2 == 0) {
                m_ava[i].avatar.Draw(Mathf.RoundToInt(m_ava[i].now_pos.x), Mathf.RoundToInt(m_ava[i].now_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
            }
        }

        return false;
    }

    private bool cmd_muhyouken_init(string arg) {
        BattleAction act = m_cmd_task[m_act_cnt];
        int act_me = act._me[0];
        float muhyo_ren_rate = 1.25f; //無影剣では、一撃かける時間が短い

        //パレット変更
        Color32[] copy = GetCopyPalette(act_me);
        Color32[] alpha = GetAlphaChangePalette(copy, ShadowCloningType.OwnMovement);

        // For each target, now_pos becomes the start of the slash and before_pos its end;
        // cmd_muhyouken slides the avatar between them along x at the target's y.
        for (int i = 0; i < act._you.Count; i++) {
            int act_you = act._you[i];
            Vector2 offset = Vector2.zero;
            Vector2 size = Vector2.zero;
            Vector2 size2 = Vector2.zero;
            Vector2 offset2 = Vector2.zero;

            bee[i] = new BattleEffectEvangelion();
            bee[i].idx = act_you;
            bee[i].isReturnOriginalPos = true;
            bee[i].nullPosType = NullPosType.B;

            offset = GetNullPos(bee[i]);
            size = offset;

            // A party target starts at its null position plus 50 in x and ends at minus its half
            // width.
            if (act_you < 10) {
                offset2.x = 50f;
                size2.x = -GetCharacterSize(act_you, SizeSpecification.HALF_WIDTH);
            } else {
                // Monsters fall into three width bands set by the widths of MONSTER_ID_DOBI and
                // monster 49: up to the first, start +50 and end -87.5; between, start +70 and end
                // -half width * 1.75; wider, start +50 and end -half width * 1.25. Example: half
                // width 80 in the top band ends 100 below the null x.
                int wid = GetMonsterSize2(MONSTER_ID_DOBI, SizeSpecification.WIDTH);
                int wid2 = GetMonsterSize2(49, SizeSpecification.WIDTH);

                int width = GetMonsterSize(act_you, SizeSpecification.WIDTH);

                //くまさん以外
                if (width <= wid) {
                    offset2.x = 50f;
                    size2.x = -70 * muhyo_ren_rate;
                } else if (wid < width && width <= wid2) {
                    //左腕
                    offset2.x = 70f;
                    size2.x = -GetMonsterSize(act_you, SizeSpecification.HALF_WIDTH) * (muhyo_ren_rate + 0.5f);
                } else {
                    offset2.x = 50f;
                    size2.x = -GetMonsterSize(act_you, SizeSpecification.HALF_WIDTH) * muhyo_ren_rate;
                }

                // An end x that IsOutScreen4_3 rejects is replaced by a fixed x of 120 with no
                // band offset.
                if (IsOutScreen4_3(size.x + size2.x)) {
                    size2 = Vector2.zero;
                    size.x = 120f;
                }
            }
            m_ava[i].avatar.Init(m_party_ch[act_me].m_obj_no);
            m_ava[i].avatar.SetPriority(PRIORITY_ACT_CHARA);
            m_ava[i].avatar.m_img.SetPalette(alpha);
            m_ava[i].now_pos = new Vector2(offset.x + offset2.x, size.y);
            m_ava[i].before_pos = new Vector2(size.x + size2.x, size.y);
            // When the actor is among its own targets, that avatar is parked at (-1000, -1000).
            if (act._you[i] == act._me[0]) {
                m_ava[i].now_pos = new Vector2(-1000, -1000);
                m_ava[i].before_pos = new Vector2(-1000, -1000);
            }

            // The effect is loaded hidden and not played; cmd_muhyouken shows it and plays
            // animation 2 once the wait phase ends.
            multi_sso[i] = new SSObject();
            multi_sso[i].Load("effect/wpn_100_gyakufuu.ssb");
            multi_sso[i].SetScale(2.25f, 2.25f);
            multi_sso[i].SetPriority(PRIORITY_ACT_CHARA + 1);
            multi_sso[i].SetPos(m_ava[i].now_pos.x, m_ava[i].now_pos.y - 22);
            multi_sso[i].m_loop = false;
            multi_sso[i].SetVisible(false);
        }

        // mv_cnt and isMove are shared fields that drive both phases of cmd_muhyouken, so they
        // must be reset on each init.
        mv_cnt = 0;
        isMove = false;
        m_cmds.Add("muhyoukencalc");
        m_cmds_arg.Add(arg);
        return true;
    }

    private bool cmd_muhyouken(string arg) {
        // Timeline: 16 wait calls, then mv_cnt 1 to 6 sliding, 7 to 13 holding at the end point,
        // and a final call at 14 that cleans up, 30 calls in all.
        int move_time = 6;
        int effect_time = 8;

        mv_cnt++;
        if (isMove) {

            if (mv_cnt <= move_time) {
                for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
                    // Linear slide: x = (end - start) / 6 * mv_cnt, so at step 6 the avatar and
                    // effect reach before_pos.
                    float x = (m_ava[i].before_pos.x - m_ava[i].now_pos.x) / move_time * mv_cnt;
                    multi_sso[i].SetPos(m_ava[i].now_pos.x + x, m_ava[i].now_pos.y - 22);
                    if (mv_cnt % 2 == 0) {
                        m_ava[i].avatar.Draw(Mathf.RoundToInt(m_ava[i].now_pos.x + x), Mathf.RoundToInt(m_ava[i].now_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
                    }
                }
            } else if (move_time < mv_cnt && mv_cnt < (move_time + effect_time)) {
                for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
                    // During the hold the effect is pinned to its last animation frame at the end
                    // point.
                    int max_frame = multi_sso[i].GetAnimArray().Length - 1;
                    multi_sso[i].SetCurFrame(max_frame);
                    multi_sso[i].SetPos(m_ava[i].before_pos.x, m_ava[i].before_pos.y - 22);

                    if (mv_cnt % 2 == 0) {
                        m_ava[i].avatar.Draw(Mathf.RoundToInt(m_ava[i].before_pos.x), Mathf.RoundToInt(m_ava[i].before_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
                    }

                }
            } else {
                // At mv_cnt 14 the avatars get one last draw, then every effect is hidden and
                // terminated.
                for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
                    if (mv_cnt % 2 == 0) {
                        m_ava[i].avatar.Draw(Mathf.RoundToInt(m_ava[i].before_pos.x), Mathf.RoundToInt(m_ava[i].before_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
                    }
                }
                for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
                    multi_sso[i].SetVisible(false);
                    multi_sso[i].Term();
                }
                return true;
            }

        } else {
            // On the 16th call the phase flips, mv_cnt goes back to 0 and the effects start; 0 is
            // even, so the avatars are still drawn on that call.
            if (16 <= mv_cnt) {
                isMove = true;
                mv_cnt = 0;
                //エフェクトスタート
                for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
                    multi_sso[i].SetVisible(true);
                    multi_sso[i].PlayBattleEff(2);
                }
            }
            for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
                // Avatars are drawn only on even counts, on alternate calls.
                if (mv_cnt % 2 == 0) {
                    m_ava[i].avatar.Draw(Mathf.RoundToInt(m_ava[i].now_pos.x), Mathf.RoundToInt(m_ava[i].now_pos.y), m_shape[m_cmd_task[m_act_cnt]._me[0]]);
                }
            }
        }
        return false;
    }
    #endregion

    #region 全体エフェクト

    private bool cmd_all_effect_init(string arg, AllEffOption opt = AllEffOption.NONE) {
        string[] param = arg.Split('_');
        int no = int.Parse(param[0]);
        BattleAction act = m_cmd_task[m_act_cnt];
        List<int> you = act._you;

        int offX = 0;
        int offY = 0;

        // The argument's first field picks the sprite name from equal_magni_sso_tbl; each created
        // target gets its own copy.
        string sso_name = "effect/" + EffectData.equal_magni_sso_tbl[no] + ".ssb";

        Vector2 offset = EffectData.ZERO_VECTOR;

        for (int i = 0; i < you.Count; i++) {
            // Missed targets get no effect for NONE and JIBASIRI; any other option creates one
            // even on a miss.
            switch (opt) {
                case AllEffOption.NONE:
                    if (act._miss[i]) { continue; }
                    break;
                case AllEffOption.JIBASIRI:
                    if (act._miss[i]) { continue; }
                    break;
            }

            // Slots are 50 + target index, so a skipped target leaves its slot as it was;
            // cmd_all_effect skips null slots.
            int effIdx = i + 50;
            multi_sso[effIdx] = new SSObject();
            SSObject aos = multi_sso[effIdx];

            aos.Load(sso_name);
            aos.SetVisible(true);
            aos.SetScale(1f, 1f);
            aos.SetPriority(3000);
            aos.m_loop = false;
            aos.PlayBattleEff(0);

            int act_you = you[i];
            bee[i] = new BattleEffectEvangelion();
            bee[i].idx = act_you;
            int animationType = act._animationType;
            bee[i].nullPosType = GetNullPosType(animationType, EffectType.EQUAL_MAGNI, no);


            // Party targets use the EffectData player offset on their null position. Skill 24 as a
            // player skill with table index 55 is mirrored, returns to the original position and
            // gets BUNSHINKEN_KAITEN_TYOUSEI_X in x and 10 in y added. Monster targets get no
            // offset set here.
            if (act_you < 10) {
                offX = (int)EffectData.GetEffectOffset(no, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).x;
                offY = (int)EffectData.GetEffectOffset(no, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).y;

                bee[i].offX = offX;
                bee[i].offY = offY;

                /** 初斗岩 */
                if (IsPlayerSkill(act._animationType) && act._skill_id == 24 && no == 55) {
                    aos.SetScale(-1f, 1f);
                    bee[i].isReturnOriginalPos = true;
                }

                offset = GetNullPos(bee[i], true);
                /** 初斗岩 */
                if (IsPlayerSkill(act._animationType) && act._skill_id == 24 && no == 55) {
                    offset.x += BUNSHINKEN_KAITEN_TYOUSEI_X;
                    offset.y += 10;
                }
            } else {
                offset = GetNullPos(bee[i]);
            }
            aos.SetPos(offset.x, offset.y);
        }
        m_cmds.Add("alleffcalc");
        m_cmds_arg.Add(arg);
        return true;   //エフェクトもので必須
    }

    //全体が再生終わるまで待つ
    private bool cmd_all_effect(string arg) {
        BattleAction act = m_cmd_task[m_act_cnt];
        bool any_effect = false;

        // Scans slots 50 + target index in order. The first existing effect that reports its end
        // finishes the whole group: every slot is released and nulled. If no slot holds an effect,
        // as when every target missed, it returns true at once.
        for (int i = 0; i < act._you.Count; i++) {
            int idx = i + 50;
            if (multi_sso[idx] == null) { continue; }
            any_effect = true;
            if (multi_sso[idx].IsEnd()) {
                for (int j = 0; j < act._you.Count; j++) {
                    if (multi_sso[j + 50] == null) { continue; }
                    multi_sso[j + 50].Term();
                    // Nulling the slot lets later scans skip it.
                    multi_sso[j + 50] = null;
                }
                return true;
            }
        }
        return !any_effect;
    }

    #endregion
    #region 全体モンスターエフェクト 7種とダメージエフェクトから呼ばれる

    private bool cmd_all_monster_effect_init(string arg) {
        // allmoneff_count counts calc calls, and in staggered mode it also picks which target's
        // effect is created next.
        allmoneff_count = 0;

        m_cmds.Add("allmoneffcalc");
        m_cmds_arg.Add(arg);
        return true;
    }

    //全体が再生終わるまで待つ
    private bool cmd_all_monster_effect(string arg) {
        string[] param = arg.Split('_');
        int no = int.Parse(param[0]);
        // A second field of 'douji' creates every target's effect on the first call; otherwise one
        // effect is created per call, in target order.
        bool is_douji = param.Length >= 2 && "douji" == param[1];

        BattleAction act = m_cmd_task[m_act_cnt];
        List<int> you = act._you;
        string sso_name = "effect/" + EffectData.mons_eff_tbl[no] + ".ssb";
        int skillID = act._skill_id;

        Vector2 scale = new Vector2(1f, 1f);
        Vector2 offset = Vector2.zero;

        // Skill-specific placement: 151 adds MAX_HEAT_X_PARAM to x and mirrors when the first
        // target is a monster; 194 shifts only for animation number 56; 27 uses the two tuning
        // constants; 25 and 36 add 22 to y.
        switch (skillID) {
            case 151:      //灼熱剣
                offset.x = MAX_HEAT_X_PARAM;
                if (10 <= you[0]) {
                    scale.x = -1f;
                }
                break;
            case 194:      //大津波去る
                if (56 == act._animationNum) {
                    offset.x = BUNSHINKEN_KAITEN_TYOUSEI_X;
                    offset.y = OOTUNAMI_SARAWARE_X;
                }
                break;
            case 27:      //分身剣
                offset.x = BUNSHINKEN_KAITEN_TYOUSEI_X;
                offset.y = MAX_HEAT_X_PARAM;
                break;
            case 25:      //魔炎一振り
                offset.y = 22f;
                break;
            case 36:      //怒りの大魔炎一振り
                offset.y = 22f;
                break;
        }

        if (is_douji) {
            if (allmoneff_count == 0) {
                for (int i = 0; i < you.Count; i++) {
                    allmoneff_create_effect(no, i, offset, scale);
                }
            }
        } else {
            if (allmoneff_count < you.Count) {
                allmoneff_create_effect(no, allmoneff_count, offset, scale);
            }
        }

        // Finished when no slot from 5 up to the target count holds a live effect still playing;
        // effects that have ended are hidden and terminated here, and the counter resets for the
        // next use.
        bool all_finished = true;
        for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
            if (multi_sso[i + 5] != null && multi_sso[i + 5].IsAlive()) {
                if (multi_sso[i + 5].IsEnd()) {
                    multi_sso[i + 5].SetVisible(false);
                    multi_sso[i + 5].Term();
                } else {
                    all_finished = false;
                }
            }
        }
        if (all_finished) {
            allmoneff_count = 0;
            return true;
        }
        allmoneff_count++;
        return false;
    }

    /// <summary>
    /// Creates target _index's effect in slot _index + 5 at its party position plus 9 + _offset.x
    /// and -22 + _offset.y.
    /// </summary>
    private void allmoneff_create_effect(int _datanum, int _index, Vector2 _offset, Vector2 _scale) {
        BattleAction act = m_cmd_task[m_act_cnt];
        int skillID = act._skill_id;
        multi_sso[_index + 5] = new SSObject();
        multi_sso[_index + 5].Load("effect/" + EffectData.mons_eff_tbl[_datanum] + ".ssb");
        multi_sso[_index + 5].SetVisible(true);

        //ミスでもやることリスト
        int[] alwaysAnimEffectIdArray = { 25, 36, 243 };
        int[] alwaysAnimEffectPriorityIdArray = { 243 };

        // A missed target's effect is created but hidden, unless the skill is 25, 36 or 243; skill
        // 243 also gets priority 3001 instead of 3000.
        bool doItAnyHow = alwaysAnimEffectIdArray.Contains(skillID);
        if (act._miss[_index] && !doItAnyHow) {
            multi_sso[_index + 5].SetVisible(false);
        }
        multi_sso[_index + 5].SetScale(1f, 1f);
        multi_sso[_index + 5].SetPriority(3000);
        //優先順位を高くしたいエフェクト群（飛沫を超えたい）
        if (alwaysAnimEffectPriorityIdArray.Contains(skillID)) {
            multi_sso[_index + 5].SetPriority(3001);
        }

        multi_sso[_index + 5].SetPos(partypos[m_cmd_task[m_act_cnt]._you[_index]].x + 9 + _offset.x, partypos[m_cmd_task[m_act_cnt]._you[_index]].y - 22 + _offset.y);
        // This scale replaces the 1,1 set above, so a negative x from the caller mirrors the
        // effect.
        multi_sso[_index + 5].SetScale(_scale.x, _scale.y);
        multi_sso[_index + 5].m_loop = false;
        multi_sso[_index + 5].PlayBattleEff(0);
    }

    /** 一竜身のいかづち */
    private bool cmd_thunderclap_init(string arg) {
        // Each target gets a looping effect in slot i + ONE_RYUUSIN_ACT_FRAME at its party
        // position plus 5 in x and minus 50 in y.
        eff_mv_cnt = 0;
        for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
            multi_sso[i + ONE_RYUUSIN_ACT_FRAME] = new SSObject();
            multi_sso[i + ONE_RYUUSIN_ACT_FRAME].Load("effect/dmg_041_thuderclap.ssb");
            multi_sso[i + ONE_RYUUSIN_ACT_FRAME].SetVisible(true);
            multi_sso[i + ONE_RYUUSIN_ACT_FRAME].SetScale(1f, 1f);
            multi_sso[i + ONE_RYUUSIN_ACT_FRAME].SetPriority(3000);
            //位置(中心点)
            multi_sso[i + ONE_RYUUSIN_ACT_FRAME].SetPos(partypos[m_cmd_task[m_act_cnt]._you[i]].x + 5, partypos[m_cmd_task[m_act_cnt]._you[i]].y - 50);

            // A looping effect does not end on its own; cmd_thunderclap stops it after a fixed
            // number of calls.
            multi_sso[i + ONE_RYUUSIN_ACT_FRAME].m_loop = true;
            multi_sso[i + ONE_RYUUSIN_ACT_FRAME].Play(0);
        }

        m_cmds.Add("thunderclapcalc");
        m_cmds_arg.Add(arg);
        return true;
    }

    private bool cmd_thunderclap(string arg) {
        // The whole argument is the duration in calls. For example, '30' returns false 30 times;
        // on the 31st call it turns looping off, hides and terminates every target's effect and
        // returns true.
        int time = int.Parse(arg);

        eff_mv_cnt++;

        if (eff_mv_cnt > time) {
            for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++) {
                multi_sso[i + ONE_RYUUSIN_ACT_FRAME].m_loop = false;
                multi_sso[i + ONE_RYUUSIN_ACT_FRAME].SetVisible(false);
                multi_sso[i + ONE_RYUUSIN_ACT_FRAME].Term();
            }
            return true;
        }
        return false;
    }
    #endregion
}
