/*
 * Implements battle presentation commands on a partial BattleEffect class. Most init methods set
 * up sprites, positions or counters in shared fields, then append a follow-up calc command name to
 * m_cmds and its argument to m_cmds_arg, so the two lists stay paired. Each calc method returns
 * false on a step that is still running and true once its animation or interpolation completes.
 * Several movement commands share one arc interpolation: a linear step plus a sine dip of at most
 * one unit. Two draw helpers read the shadow, servant and fill state these commands leave behind,
 * and the monster-swap commands wait for the slot-0 monster's animation before replacing it.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleEffect
{
    //アビスの風
    private bool cmd_abisukaze_init()
    {
        // Creates the wind sprite centred at (480, 270) with looping off, so it plays once; the
        // End state of the calc step waits on its IsEnd.
        abissWindObj = new SSObject();
        abissWindObj.Load("effect/dmg_214_abisswind.ssb", true);
        abissWindObj.SetPos(480.0f, 270.0f);
        abissWindObj.SetVisible(true);
        abissWindObj.SetLoop(false);

        // Resets the state machine, so a repeated use starts from Wait with no leftover bend
        // offset.
        abissWindMode = AbissWindMode.Wait;
        abissWindCount = 0;
        abissWindDx = 0.0f;

        // Queues the per-frame step; the empty argument keeps m_cmds_arg aligned with m_cmds.
        m_cmds.Add("abisswindcalc");
        m_cmds_arg.Add(string.Empty);
        return true;
    }
    private bool cmd_abisukaze_calc()
    {
        // The counter advances before the switch, so the first call already sees 1. Wait holds
        // until the count reaches ABISS_WIND_BEND_START. Bend then adds 0.1 to abissWindDx on each
        // call until ABISS_WIND_BEND_END, and End waits for the sprite. With a start of 10 and an
        // end of 40, for example, Bend runs on counts 11 to 40: 30 steps, giving a dx of about
        // 3.0.
        abissWindCount++;

        switch (abissWindMode)
        {
            case AbissWindMode.Wait:
                if (ABISS_WIND_BEND_START <= abissWindCount)
                {
                    abissWindMode = AbissWindMode.Bend;
                }
                break;
            case AbissWindMode.Bend:
                abissWindDx += 0.1f;
                if (ABISS_WIND_BEND_END <= abissWindCount)
                {
                    abissWindMode = AbissWindMode.End;
                }
                break;
            case AbissWindMode.End:
                // Releases the sprite and drops to None before reporting completion; a later call
                // in None matches no case and returns false.
                if (abissWindObj.IsEnd())
                {
                    abissWindObj.Term();
                    abissWindObj = null;
                    abissWindMode = AbissWindMode.None;
                    return true;
                }
                break;
        }

        return false;
    }
    //ここまでアビスの風
    
    //クレーターを滑る時の処理いろいろ
    private bool cmd_kage_wo_dasitarisuruyo(string arg)
    {
        // The first underscore-separated token is a flag: 0 starts the slide and its shadow, and
        // any other value ends it. The acting character is the current task's first _me entry.
        string[] chara = arg.Split(new char[] { '_' });
        int flag = int.Parse(chara[0]);

        BattleAction tgt = m_cmd_task[m_act_cnt];
        int cIdx = tgt._me[0];
        Vector2 cPos = m_position[cIdx];

        //フラグが0の時は突っ込み開始
        if (flag == 0)
        {
            //ミサトをキャラの後ろに描画させたくないので、
            //. キャラの後ろにいるミサトより優先順位の高い敵を2640からさらに上らせる
            for (int i = 0; i < m_monsters.Count; i++)
            {
                if (m_monsters[i].m_monster_id - 1 == 282 || m_monsters[i].m_monster_id - 1 == 258)
                {
                    m_monsters[i].SetPriority(2642);
                }
            }

            // missatuCharaIdx, shadowPos, shadowTex and shadowDepth are the fields MissatuDraw
            // reads. A non-null shadowTex is what turns that drawing on. The shadow depth is
            // copied from the character material's current _Depth value.
            missatuCharaIdx = cIdx;
            shadowPos = new Vector2(cPos.x, cPos.y);

            shadowTex = Data.mon_shadow3;
            shadowDepth = m_party_ch[cIdx].m_ch.m_mtl.GetFloat("_Depth");
            
        }
        //フラグが0以外の時は突っ込み終了
        else
        {
            // Clearing shadowTex stops MissatuDraw, which otherwise re-applies priority 2662 and
            // depth 1 to the character on every call. The SetDepth(0) below only holds because
            // that redraw no longer runs.
            shadowTex = null;
            //ミサトの待機の優先度に戻してあげる
            for (int i = 0; i < m_monsters.Count; i++)
            {
                if (m_monsters[i].m_monster_id - 1 == 281 || m_monsters[i].m_monster_id - 1 == 258)
                {
                    m_monsters[i].SetPriority(PRIORITY_BATTLE_MONSTER);
                }
            }

            m_party_ch[cIdx].SetDepth(0.0f);
        }
        return true;
    }

    private bool cmd_depthtest()
    {
        // Toggles rather than sets, so two calls restore the previous state; MissatuDraw reads the
        // flag to add a filled rectangle under the shadow.
        isMissatuDepthTest = !isMissatuDepthTest;
        return true;
    }

    private bool cmd_chr_inv(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });

        int cIdx = m_cmd_task[m_act_cnt]._me[0];

        // Only the exact token "true" hides the acting character; any other first token, including
        // an empty argument, shows it.
        if (chara[0] == "true")
        {
            m_party_ch[cIdx].m_hide = true;
        }
        else
        {
            m_party_ch[cIdx].m_hide = false;
        }
        return true;
    }
    //影から影へと移動
    private bool cmd_kage_mv_init(string arg)
    {
        // The argument is frame_offsetX_offsetY. This init reads only the offsets; the same string
        // is forwarded so the calc step can read the frame count from its first token.
        string[] chara = arg.Split(new char[] { '_' });

        float tgtoffx = float.Parse(chara[1]);
        float tgtoffy = float.Parse(chara[2]);

        BattleAction tgt = m_cmd_task[m_act_cnt];
        
        int target = tgt._you[0];//攻撃したい相手の敵キャラ番号を取ってくる
        Vector2 tgtpos = m_position[target];

        //もし倒したのが要人なら特殊な動きをする
        if (10 <= target)
        {
            tgtoffx = -GetMonsterSize(target, BattleEffect.SizeSpecification.HALF_WIDTH) - 32;
            tgtoffy += -16;
        }

        // The move starts from wherever the shadow currently is, so shadowPos must already be set,
        // by flag 0 of the slide command or by an earlier move. cmd_tpshadow later reuses
        // shadowEndPos.
        shadowStartPos = shadowPos;
        shadowEndPos = new Vector2(tgtpos.x + tgtoffx, tgtpos.y + tgtoffy);

        shadowMoveCounter = 0;

        m_cmds.Add("kagemvcalc");
        m_cmds_arg.Add(arg);

        return true;
    }
    private bool cmd_kage_mv_calc(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });
        int frame = int.Parse(chara[0]);

        // Each call advances the counter and sets the position to the start plus counter times the
        // per-frame step, minus sin(pi × counter / frame) on y. That dip is at most one unit, at
        // mid-travel. With frame 10, start (0, 0) and end (100, 50), call 5 gives (50, 25 − 1) =
        // (50, 24). Call frame+1 snaps to the end and returns true. With frame 0 the first call
        // already takes that branch, so the non-finite steps go unused.
        float incx = (shadowEndPos.x - shadowStartPos.x) / frame;
        float incy = (shadowEndPos.y - shadowStartPos.y) / frame;

        Vector2 posf = new Vector2(0, 0);

        shadowMoveCounter++;
        if (shadowMoveCounter <= frame)
        {
            //影を動かす
            posf.x = incx * shadowMoveCounter;
            posf.y = incy * shadowMoveCounter;
            posf.y -= Mathf.Sin((Mathf.PI / frame) * shadowMoveCounter);
            shadowPos = new Vector2(shadowStartPos.x + posf.x, shadowStartPos.y + posf.y);
        }
        else
        {
            shadowPos = shadowEndPos;
            return true;
        }

        return false;
    }


    private bool cmd_tpshadow(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });

        // Places the acting character at the shadow's destination plus the offsetX_offsetY tokens,
        // so it depends on cmd_kage_mv_init having set shadowEndPos.
        int att = m_cmd_task[m_act_cnt]._me[0];

        float offx = float.Parse(chara[0]);
        float offy = float.Parse(chara[1]);
        m_position[att] = new Vector2(shadowEndPos.x + offx, shadowEndPos.y + offy);

        return true;
    }

    //キャラを移動させる・元に戻す
    private bool cmd_chr_up_init(string arg)
    {
        // The argument is wait_offsetX_offsetY. The end point is fixed from the character's
        // position at init time, so later changes to m_position do not shift the target.
        string[] chara = arg.Split(new char[] { '_' });
        int cIdx = m_cmd_task[m_act_cnt]._me[0];

        float offx = float.Parse(chara[1]);
        float offy = float.Parse(chara[2]);
        chrUpStartPos = m_position[cIdx];
        chrUpEndPos = new Vector2(chrUpStartPos.x + offx, chrUpStartPos.y + offy);

        chrUpCounter = 0;

        m_cmds.Add("chrupcalc");
        m_cmds_arg.Add(arg);

        return true;
    }
    private bool cmd_chr_up_calc(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });
        int cIdx = m_cmd_task[m_act_cnt]._me[0];
        int wait = int.Parse(chara[0]);

        // Same arc interpolation as cmd_kage_mv_calc, with wait as the frame count, but the result
        // is written to the acting character's m_position entry. The final call writes the exact
        // end point.
        float x = (chrUpEndPos.x - chrUpStartPos.x) / wait;
        float y = (chrUpEndPos.y - chrUpStartPos.y) / wait;

        Vector2 posf = Vector2.zero;

        chrUpCounter++;
        if (chrUpCounter <= wait)
        {
            posf.x = x * chrUpCounter;
            posf.y = y * chrUpCounter;
            posf.y -= Mathf.Sin((Mathf.PI / wait) * chrUpCounter);

            m_position[cIdx] = new Vector2(chrUpStartPos.x + posf.x, chrUpStartPos.y + posf.y);
        }
        else
        {
            m_position[cIdx] = new Vector2(chrUpEndPos.x, chrUpEndPos.y);
            return true;
        }

        return false;
    }


    //バックスタブ
    private bool cmd_backstab_init()
    {
        BattleAction tgt = m_cmd_task[m_act_cnt];

        int cIdx = tgt._me[0];
        Vector2 cPos = m_position[cIdx];

        // _use_spell[0] picks the animation number through GetDispKenAnimNo, and the sprite is
        // mirrored horizontally at 2.25 scale.
        int att = tgt._use_spell[0];
        int attackNo = GetDispKenAnimNo(att);

        btlEff[0] = new SSObject();
        btlEff[0].Load("effect/wpn_076_backstab.ssb", true);
        btlEff[0].SetScale(-2.25f, 2.25f);
        btlEff[0].SetLoop(false);
        btlEff[0].PlayBattleEff(attackNo);
        // The priority is one less than the acting character's material render queue.
        btlEff[0].SetPriority(m_party_ch[cIdx].m_ch.m_mtl.renderQueue - 1);
        btlEff[0].SetPos(cPos.x + 17.0f + 9.0f, cPos.y + -22.0f + 25.0f);
        btlEff[0].SetVisible(true);

        m_cmds.Add("backstabcalc");
        m_cmds_arg.Add(string.Empty);

        return true;
    }
    private bool cmd_backstab_calc()
    {
        int cIdx = m_cmd_task[m_act_cnt]._me[0];
        Vector2 ePos = m_position[cIdx];

        // Re-applies the same offset of (26, 3) on every step, so the effect follows the character
        // while it moves.
        btlEff[0].SetPos(ePos.x + 17.0f + 9.0f, ePos.y + -22.0f + 25.0f);

        if (btlEff[0].IsEnd())
        {
            btlEff[0].Term();
            btlEff[0] = null;
            return true;
        }

        return false;
    }

    //ここからミサトの影描画処理
    private void MissatuDraw()
    {
        // Runs only while shadowTex is set by flag 0 of the slide command; the character's
        // priority and depth are re-applied on every call, not just once.
        if (shadowTex != null)
        {
            // The rounded shadow coordinates anchor both draws. The black texture goes at (x − 20,
            // y − 16), two priority steps below shadowPriority. When isMissatuDepthTest is on, a
            // filled rectangle is added at (x − 20, y + 18) with AKUU_FRAME, 0x60 and depth 0.9.
            int x = Mathf.RoundToInt(shadowPos.x);
            int y = Mathf.RoundToInt(shadowPos.y);

            //キャラの優先順位をここでちょいと上らせてミサトの後ろに行かないように
            m_party_ch[missatuCharaIdx].SetPriority(2662);
            m_party_ch[missatuCharaIdx].SetDepth(1);

            //奥に粉塵が飛んでいる用の黒い影影を描画
            GS.DrawTexture(x - 20, y - 16, shadowTex, Color.black, shadowPriority - 2, 0, 1, shadowDepth);

            if (isMissatuDepthTest)
            {
                GS.FillRectZ(x - 20, y + 18, shadowPriority - 2, AKUU_FRAME, 0x60, 0.9f);
            }
        }
    }

    //とりまキャラだけ見せるためだけかに使うよ
    private bool cmd_skage(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });

        int flag = int.Parse(chara[0]);

        BattleAction tgt = m_cmd_task[m_act_cnt];

        int att = tgt._me[0];

        Vector2 cPos = m_position[att];

        // Flag 0 allocates six shadow slots, each starting at the acting character's position with
        // the shared shadow texture and that character's _Depth. servantShadowPos and
        // servantShadowDepth are written by index, so they must already hold six entries. Any
        // other flag clears the slots and the array; it reads servantShadowTex.Length, so it
        // relies on an earlier flag 0 call.
        if (flag == 0)
        {
            servantShadowTex = new Texture2D[6];
            for (int i = 0; i < 6; i++)
            {
                servantShadowPos[i] = cPos;
                servantShadowTex[i] = Data.mon_shadow3;
                servantShadowDepth[i] = m_party_ch[att].m_ch.m_mtl.GetFloat("_Depth");
            }
        }
        else
        {
            for (int i = 0; i < servantShadowTex.Length; i++)
            {
                servantShadowTex[i] = null;
            }
            servantShadowTex = null;
        }
        return true;
    }

    //分身の影を移動させる
    private bool cmd_servant_kage_mv_init(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });

        int frame = int.Parse(chara[0]);

        // The argument is frame_offsetX_offsetY_index. The index picks which of the six shadows
        // moves, and its end point is relative to that shadow's current position. Each index keeps
        // its own offsets and counter.
        int idx = int.Parse(chara[3]);
        servantOffX[idx] = float.Parse(chara[1]);
        servantOffY[idx] = float.Parse(chara[2]);

        servantShadowStartPos[idx] = servantShadowPos[idx];
        servantShadowEndPos[idx] = new Vector2(servantShadowPos[idx].x + servantOffX[idx], servantShadowPos[idx].y + servantOffY[idx]);

        servantKageMvCounter[idx] = 0;

        m_cmds.Add("servantkagemvcalc");
        m_cmds_arg.Add(arg);

        return true;
    }
    //分身版
    private bool cmd_servant_kage_mv_calc(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });
        int frame = int.Parse(chara[0]);

        int idx = int.Parse(chara[3]);//6体いて1体ずつ値がずれてここに来るのでとってくる

        // Same arc as cmd_kage_mv_calc, but on the per-index arrays, and only shadow idx changes.
        // Its move ends exactly on servantShadowEndPos[idx], which cmd_servant_create later reads.
        servantIncX[idx] = (servantShadowEndPos[idx].x - servantShadowStartPos[idx].x) / frame;
        servantIncY[idx] = (servantShadowEndPos[idx].y - servantShadowStartPos[idx].y) / frame;

        servantKageMvCounter[idx]++;

        if (servantKageMvCounter[idx] <= frame)
        {
            //影を動かす
            servantMovePos[idx].x = servantIncX[idx] * servantKageMvCounter[idx];
            servantMovePos[idx].y = servantIncY[idx] * servantKageMvCounter[idx];
            servantMovePos[idx].y -= Mathf.Sin((Mathf.PI / frame) * servantKageMvCounter[idx]);
            servantShadowPos[idx] = new Vector2(servantShadowStartPos[idx].x + servantMovePos[idx].x, servantShadowStartPos[idx].y + servantMovePos[idx].y);
        }
        else
        {
            servantShadowPos[idx] = servantShadowEndPos[idx];
            return true;
        }

        return false;
    }

    //キャラの影も分身
    private bool cmd_servant_depthtest()
    {
        // Toggles whether ShadowServantDraw adds a depth rectangle under each shadow.
        isShadowServantDepth = !isShadowServantDepth;
        return true;
    }


    //攻撃先の味方の情報をとって来て、その味方キャラクター6体を作って目隠しのために非表示に
    private bool cmd_servant_create(string arg)
    {
        //味方の受け皿がどの味方キャラか持ってくる↓
        int tgt = m_cmd_task[m_act_cnt]._me[0];
        int chrno = m_party_ch[tgt].m_obj_no;

        // Each servant is initialised with the acting party member's m_obj_no. It is placed 60
        // units below its shadow's servantShadowEndPos, so the servant shadow moves should have
        // set those ends first.
        servantChara = new Character[6];

        for (int i = 0; i < servantChara.Length; i++)
        {
            // Priority offsets are +6, +5, +4 and +3 for indices 0 to 3. Indices 4 and 5 get −1
            // and −2, because 3 − i goes negative there. ShadowServantDraw repeats the same
            // offsets.
            int pri = PRIORITY_ACT_CHARA;
            servantChara[i] = new Character();
            servantChara[i].Init(chrno);
            if (i == 0 || i == 1)
            {
                pri += 6 - i;
            }
            else if (i == 2 || i == 3)
            {
                pri += 6 - i;
            }
            else
            {
                pri += (3 - i);
            }
            servantChara[i].SetPriority(pri);

            // Builds a 16-entry palette. Entry 0 is fully transparent, entry 2 is grey 32, and
            // entries 1 and 3 to 15 are grey 16; every entry except 0 is opaque.
            Color32[] _col = new Color32[16];
            for (int c = 0; c < _col.Length; c++)
            {
                if (c == 1 || 2 < c)
                {
                    _col[c] = new Color32(16, 16, 16, 255);
                }
                else if (c == 2)
                {
                    _col[c] = new Color32(32, 32, 32, 255);
                }
                else
                {
                    _col[c] = new Color32(0, 0, 0, 0);
                }
            }
            servantChara[i].m_img.SetPalette(_col);

            //キャラの座標を持ってくる
            servantPos[i] = new Vector2(servantShadowEndPos[i].x, servantShadowEndPos[i].y + 60);
        }

        return true;
    }

    //必殺技チャージ時にビョンビョン跳ねる処理
    private bool cmd_servant_chrup_init(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });

        // All six servants get the same offset from tokens 1 and 2 of wait_offsetX_offsetY, and a
        // single shared counter drives them.
        float offx = float.Parse(chara[1]);
        float offy = float.Parse(chara[2]);

        for (int i = 0; i < 6; i++)
        {
            servantHoleStartPos[i] = servantPos[i];
            servantHoleEndPos[i] = new Vector2(servantHoleStartPos[i].x + offx, servantHoleStartPos[i].y + offy);
        }

        servantHoleCounter = 0;

        m_cmds.Add("servantchrupcalc");
        m_cmds_arg.Add(arg);

        return true;
    }
    private bool cmd_servant_chrup_calc(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });
        int wait = int.Parse(chara[0]);

        // Every servant received the same offset, so index 0's step serves for all six. The arc
        // offset is added to each servant's own start point, which keeps their spacing while they
        // hop together.
        float x = (servantHoleEndPos[0].x - servantHoleStartPos[0].x) / wait;
        float y = (servantHoleEndPos[0].y - servantHoleStartPos[0].y) / wait;

        Vector2 posf = Vector2.zero;

        servantHoleCounter++;
        if (servantHoleCounter <= wait)
        {
            posf.x = x * servantHoleCounter;
            posf.y = y * servantHoleCounter;
            posf.y -= Mathf.Sin((Mathf.PI / wait) * servantHoleCounter);

            for (int i = 0; i < 6; i++)
            {
                servantPos[i] = new Vector2(servantHoleStartPos[i].x + posf.x, servantHoleStartPos[i].y + posf.y);
            }
        }
        else
        {
            //位置を確定させる
            for (int i = 0; i < 6; i++)
            {
                servantPos[i] = new Vector2(servantHoleEndPos[i].x, servantHoleEndPos[i].y);
            }
            return true;
        }

        return false;
    }

    //分身をキャラの位置に集合させる
    private bool cmd_syuugou_init(string arg)
    {
        //受け皿のどこに集合するのかをきめるよ↓
        int tgt = m_cmd_task[m_act_cnt]._me[0];
        // Every servant heads to the acting character's position at init time, and all six
        // counters reset together.
        Vector2 attpos = m_position[tgt];

        for (int i = 0; i < 6; i++)
        {
            syuugouStartPos[i] = servantPos[i];
            syuugouEndPos[i] = new Vector2(attpos.x, attpos.y);
            syuugouCounter[i] = 0;
        }

        m_cmds.Add("syuugoucalc");
        m_cmds_arg.Add(arg);

        return true;
    }
    private bool cmd_syuugou_calc(string arg)
    {
        string[] chara = arg.Split(new char[] { '_' });
        int frame = int.Parse(chara[0]);

        for (int i = 0; i < 6; i++)
        {
            syuugouIncX[i] = (syuugouEndPos[i].x - syuugouStartPos[i].x) / frame;
            syuugouIncY[i] = (syuugouEndPos[i].y - syuugouStartPos[i].y) / frame;

            syuugouPos[i] = Vector2.zero;

            syuugouCounter[i]++;
            // Unlike the other moves, this test is counter < frame. Interpolation therefore runs
            // on calls 1 to frame − 1, and call frame snaps each servant to the end and terminates
            // it. With frame 10, call 10 finishes; with frame 1, the first call does. All six
            // counters started together, so every servant ends on the same call, and the last
            // index nulls the array and returns true.
            if (syuugouCounter[i] < frame)
            {
                syuugouPos[i].x = syuugouIncX[i] * syuugouCounter[i];
                syuugouPos[i].y = syuugouIncY[i] * syuugouCounter[i];
                syuugouPos[i].y -= Mathf.Sin((Mathf.PI / frame) * syuugouCounter[i]);

                servantPos[i] = new Vector2(syuugouStartPos[i].x + syuugouPos[i].x, syuugouStartPos[i].y + syuugouPos[i].y);
            }
            else
            {
                servantPos[i] = new Vector2(syuugouEndPos[i].x, syuugouEndPos[i].y);
                servantChara[i].Term();
                servantChara[i] = null;
                if (i == servantChara.Length - 1)
                {
                    servantChara = null;

                    return true;
                }
            }
        }
        return false;
    }
    //ミサトの影と分身キャラクターを描画
    private void ShadowServantDraw()
    {
        // Shadows and servant characters are drawn independently. Shadows need servantShadowTex
        // from cmd_skage, servants need servantChara from cmd_servant_create, and null slots in
        // either are skipped.
        if (servantShadowTex != null)
        {
            for (int i = 0; i < 6; i++)
            {
                if (servantShadowTex[i] == null)
                {
                    continue;
                }
                GS.DrawTexture(Mathf.RoundToInt(servantShadowPos[i].x) - 20, Mathf.RoundToInt(servantShadowPos[i].y) - 16, servantShadowTex[i], Color.black, 2659, 0, 1, servantShadowDepth[i]);
                // Every shadow is drawn at fixed priority 2659. The optional rectangle uses the
                // same priority offsets as cmd_servant_create, with depths 0.65, 0.75 and 0.85 for
                // index pairs 0–1, 2–3 and 4–5.
                if (isShadowServantDepth)
                {
                    float d = 0.0f;
                    int pri = PRIORITY_ACT_CHARA;
                    if (i == 0 || i == 1)
                    {
                        d = 0.65f;
                        pri += 6 - i;
                    }
                    else if (i == 2 || i == 3)
                    {
                        d = 0.75f;
                        pri += 6 - i;
                    }
                    else
                    {
                        d = 0.85f;
                        pri += (3 - i);
                    }
                    GS.FillRectZ(Mathf.RoundToInt(servantShadowPos[i].x) - 20, Mathf.RoundToInt(servantShadowPos[i].y) + 18, pri, AKUU_FRAME, 0x60, d);
                }
            }
        }

        if (servantChara != null)
        {
            for (int i = 0; i < 6; i++)
            {
                if (servantChara[i] == null)
                {
                    continue;
                }
                // Depth rises by index pair (0.7, 0.8, 0.9) and is written to each servant's
                // material before Draw is called.
                float d = 0.0f;
                if (i == 0 || i == 1)
                {
                    d = 0.7f;
                }
                else if (i == 2 || i == 3)
                {
                    d = 0.8f;
                }
                else
                {
                    d = 0.9f;
                }
                int draw_x = Mathf.RoundToInt(servantPos[i].x), draw_y = Mathf.RoundToInt(servantPos[i].y);
                servantChara[i].m_ch.m_mtl.SetFloat("_Depth", d);
                servantChara[i].Draw(draw_x, draw_y, 22, 0); //無理やり最前面描画（深度バッファなく、PriMngのZソートとstencilによる切り抜きがあるのでdepthは使えないっす
            }
        }
    }
    



    private bool cmd_howling_init()
    {
        // An actor named "lastLose" is handed to cmd_last_boss_lose_init, which queues
        // "lastLoseCalc" instead of "howlingcalc".
        if (m_cmd_task[m_act_cnt]._acter_name == "lastLose")
        {
            return cmd_last_boss_lose_init();
        }
        BattleAction tgt = m_cmd_task[m_act_cnt];

        int idx = tgt._me[0];
        Vector2 pos = m_position[idx];

        // The effect sits 168 units above the actor at fixed priority 5000 and plays once.
        howlingOffset = new Vector2(0, -168);

        btlEff[0] = new SSObject();
        btlEff[0].Load("effect/dmg_213_howling.ssb", true);
        btlEff[0].SetScale(1, 1);
        btlEff[0].SetPriority(5000);
        btlEff[0].SetLoop(false);//エフェクトをループからはずす
        btlEff[0].SetVisible(true);
        btlEff[0].SetPos(pos.x + howlingOffset.x, pos.y + howlingOffset.y);
        int a = 2;
        // The monster slot is idx % 10, so actor indices 10 and up wrap onto the first ten
        // monsters. Monster id 315 selects animation 3; any other id selects animation 2.
        if (m_monsters[idx % 10].m_monster_id == 315)
        {//窒息エフェクト再生
            btlEff[0].PlayBattleEff(1 + a);
        }
        else
        {//通常アビスの爪再生
            btlEff[0].PlayBattleEff(a);
        }

        m_cmds.Add("howlingcalc");
        m_cmds_arg.Add(string.Empty);
        return true;
    }
    private bool cmd_howling_calc()
    {
        if (btlEff[0].IsEnd())
        {
            btlEff[0].Term();
            btlEff[0] = null;
            return true;
        }
        return false;
    }

    private bool cmd_last_boss_lose_init()
    {
        
        BattleAction tgt = m_cmd_task[m_act_cnt];

        int idx = tgt._me[0];
        Vector2 pos = m_position[idx];

        howlingOffset = new Vector2(0, -168);

        btlEff[0] = new SSObject();
        btlEff[0].Load("effect/dmg_213_howling.ssb", true);
        btlEff[0].SetScale(1, 1);
        btlEff[0].SetPriority(5000);
        btlEff[0].SetLoop(false);//エフェクトをループからはずす
        btlEff[0].SetVisible(true);
        btlEff[0].SetPos(pos.x + howlingOffset.x, pos.y + howlingOffset.y);
        // _frame_counter and btlEff[1] are cleared because the calc step spawns the wave when the
        // counter equals JIGEN_BG_FRAME, and finishes only when both effect slots are empty.
        _frame_counter = 0;
        btlEff[1] = null;

        int a=2;
        // On the path from cmd_howling_init the actor name is "lastLose", so a becomes 0. The
        // animation is then 1 for monster id 315 and 0 for any other id.
        if (tgt._acter_name == "lastLose")
        {
            a = 0;
        }
        if (m_monsters[idx % 10].m_monster_id == 315)
        {//窒息エフェクト再生
            btlEff[0].PlayBattleEff(1 + a);
        }
        else
        {//通常アビスの爪再生
            btlEff[0].PlayBattleEff(a);
        }


        m_cmds.Add("lastLoseCalc");
        m_cmds_arg.Add(string.Empty);
        return true;
    }

    private bool cmd_last_boss_lose_calc()
    {
        BattleAction tgt = m_cmd_task[m_act_cnt];

        int idx = tgt._me[0];
        Vector2 pos = m_position[idx];

        if (btlEff[0] != null)
        {
            
            // While the first effect exists, it follows the actor plus the first enemy shaker's
            // offset and stretches with _frame_counter; at 100 the scale is (1.2, 1.05).
            btlEff[0].SetPos(pos.x + howlingOffset.x + _enemy_shaker[0].get_value().x, pos.y + howlingOffset.y + _enemy_shaker[0].get_value().y);
            btlEff[0].SetScale(1 + (_frame_counter * 0.002f), 1 + (_frame_counter * 0.0005f));
            if (btlEff[0].IsEnd())
            {
                btlEff[0].Term();
                btlEff[0] = null;
            }
        }
        // The wave is created when _frame_counter equals JIGEN_BG_FRAME, centred at (480, 270) at
        // priority 5010. If the first effect ends before that count, both slots are already null
        // and the command returns true without creating the wave.
        if (_frame_counter == JIGEN_BG_FRAME)
        {
            btlEff[1] = new SSObject();
            btlEff[1].Load("effect/boss_lose_01_wave.ssb", true);
            btlEff[1].SetScale(1, 1);
            btlEff[1].SetPriority(5010);
            btlEff[1].SetLoop(false);//エフェクトをループからはずす
            btlEff[1].SetVisible(true);
            btlEff[1].SetPos(480, 270);

        }
        if (btlEff[1] != null && btlEff[1].IsEnd())
        {
            btlEff[1].Term();
            btlEff[1] = null;
            _frame_counter = 0;
        }
       
        if (btlEff[0]==null&&btlEff[1]==null)
        {
            return true;
        }
        return false;
    }

    //13のエフェクトを表示。ガタンする(Monsterのエフェクトを利用)

    private bool cmd_jyuuma_init()
    {
        BattleAction tgt = m_cmd_task[m_act_cnt];
        // The replacement monster id comes from _value[0]. Until the current slot-0 monster
        // reports IsEnd, the method returns false without queueing anything.
        int no = tgt._value[0];

        if (!m_monsters[0].IsEnd())
        {
            return false;
        }
        m_monsters[0].SetVisible(false);
        m_monsters[0].Term();
        // The old monster is hidden and terminated before removal. The replacement is inserted
        // back at index 0 and placed on m_position[0], so slot 0 keeps both its place in the list
        // and its position.
        m_monsters.RemoveAt(0);

        Monster mon = new Monster();
        mon.Load(no);
        mon.SetPriority(PRIORITY_BATTLE_MONSTER);
        mon.SetPos(m_position[0]);

        m_monsters.Insert(0, mon);

        m_monsters[0].PlayBattleEff(1);
        jyuumaFrame = 0;

        m_cmds.Add("jyuumacalc");
        m_cmds_arg.Add(string.Empty);
        return true;
    }
    private bool cmd_jyuuma_calc()
    {
        // Sound cues are tied to exact current frames 2, 54 and 140. At 140, all SE are stopped
        // first so that only the new cue plays.
        if (m_monsters[0].GetCurFrame() == 2)
        {
            SoundManager.PlaySE(Sound.getSeName(0, 42)); //強いモンスター演出SE
        }

        if (m_monsters[0].GetCurFrame() == 54)
        {
            SoundManager.PlaySE(Sound.getSeName(0, 38)); //揺れるSE
        }

        if (m_monsters[0].GetCurFrame() == 140)
        {
            SoundManager.StopSE(); //↓を鳴らす前に止める
            SoundManager.PlaySE(Sound.getSeName(0, 234)); //一人だけカメラ移動中にSe再生する用
        }
        

        if (m_monsters[0].IsEnd())
        {
            // When the animation ends, the monster switches to animation 0 and "end" is queued
            // after this command.
            m_monsters[0].PlayBattleEff(0);
            m_cmds.Add("end");
            m_cmds_arg.Add(string.Empty);

            return true;
        }
        return false;
    }

    private bool cmd_yaminotubasa_init()
    {
        if (!m_monsters[0].IsEnd())
        {
            // Each waiting call sets frame_cnt to JIGEN_BG_FRAME before returning false.
            frame_cnt = JIGEN_BG_FRAME;
            return false;
        }
        m_monsters[0].SetVisible(false);
        m_monsters[0].Term();
        m_monsters.RemoveAt(0);

        Monster mon = new Monster();
        // Same slot-0 swap as cmd_jyuuma_init, but with the fixed id 315 and animation 2. Its calc
        // step plays one SE on frame 1 and switches to animation 0 at the end, without queueing
        // "end".
        mon.Load(315);
        mon.SetPriority(PRIORITY_BATTLE_MONSTER);
        mon.SetPos(m_position[0]);

        m_monsters.Insert(0, mon);

        m_monsters[0].PlayBattleEff(2);
        jyuumaFrame = 0;

        m_cmds.Add("yamitubacalc");
        m_cmds_arg.Add(string.Empty);
        return true;
    }
    private bool cmd_yaminotubasa_calc()
    {
        if (m_monsters[0].GetCurFrame() == 1)
        {
            SoundManager.PlaySE(Sound.getSeName(0, 42)); //強いモンスター演出SE
        }
        if (m_monsters[0].IsEnd())
        {
            m_monsters[0].PlayBattleEff(0);
            return true;
        }
        return false;
    }
    //7解決の技・回復の技攻撃
    private bool cmd_kaen_reiki_init(string arg)
    {
        BattleAction tgt = m_cmd_task[m_act_cnt];

        int att = tgt._me[0];
        int target = tgt._you[0];
        
        BattleEffectEvangelion bees = new BattleEffectEvangelion();

        // Both endpoints come from GetNullPos with null type D, attacker first. One helper object
        // is reused by changing idx between the calls, so the attacker position is read before idx
        // is switched.
        bees.idx = att;
        bees.nullPosType = BattleEffect.NullPosType.D;
        Vector2 Mfpos = GetNullPos(bees, false);//真味方の位置
        

        bees.idx = target;
        Vector2 MYpos = GetNullPos(bees, false);//真敵の位置
        if (target < 10) {//誰かの時には半身っ切られてるので半身ずらす
            MYpos.x += GetSize(target, BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE);
        }


        string[] aArg = arg.Split(new char[] { '_' });
        // attackType indexes both five-entry file lists, so valid values are 0 to 4. The argument
        // string is forwarded to the calc step unchanged.
        int attackType = int.Parse(aArg[0]);

        multi_sso[0] = new SSObject();
        string[] _enemyKaen = { "dmg_156_kaen.ssb", "dmg_160_reiki.ssb", "dmg_159_crystariser.ssb", "dmg_164_moudoku.ssb", "dmg_166_kouon.ssb" };
        string[] _servantKaen = { "dmg2_156_kaen.ssb", "dmg2_160_reiki.ssb", "dmg2_159_crystariser.ssb", "dmg2_164_moudoku.ssb", "dmg2_166_kouon.ssb"};
        // When the acting index equals the target, the alternate file set is loaded and the calc
        // step is queued at once. The effect gets no rotation or scale and stays at the attacker's
        // null position.
        bool isServantAttack = target == att;//ミサトが自分で解決の技したりする特殊処理参照

        multi_sso[0].Load("effect/" + (isServantAttack ? _servantKaen[attackType] : _enemyKaen[attackType]), true);
        multi_sso[0].SetPos(Mfpos.x, Mfpos.y);

        if (isServantAttack) { //このせいで描画先が現在の味方の位置になってしまう
            m_cmds.Add("kaenreikicalc");
            m_cmds_arg.Add(arg);
            return true;
        }
        float dx = Mfpos.x - MYpos.x;
        float dy = Mfpos.y - MYpos.y;

        // The angle is atan2(dy, −dx) converted to degrees. A target level with the attacker and
        // to its right gives 0°; one straight to the left gives 180°.
        float angle = Mathf.Atan2(dy, -dx);

        angle = angle * 180 / Mathf.PI;

        float l = (MYpos - Mfpos).magnitude;
        // The horizontal scale stretches the effect over the distance in units of BREATH_LENGTH,
        // so a distance of twice BREATH_LENGTH gives scaleX 2. When player manager 1 has id 258,
        // the vertical scale is −scaleX instead of 0.9.
        float scaleX = l / BREATH_LENGTH;

        if (GameCore.m_battle._player_mng[1]._player_or_enemy_id == 258) {
            multi_sso[0].SetScale(scaleX, -scaleX);
        }
        else{
            multi_sso[0].SetScale(scaleX, 0.9f);
        }
        multi_sso[0].SetRot(angle);

        m_cmds.Add("kaenreikicalc");
        m_cmds_arg.Add(arg);

        return true;
    }



    private bool cmd_kaen_reiki_calc(string arg)// 7解決回復処理
    {
        if (multi_sso[0].IsEnd())
        {
            multi_sso[0].Term();
            multi_sso[0] = null;
            return true;
        }
        return false;
    }

    //2雷攻撃
    private bool cmd_dengeki_init()
    {
        BattleAction tgt = m_cmd_task[m_act_cnt];

        int att = tgt._me[0];
        int target = tgt._you[0];

        Vector2 YourPos = Vector2.zero;

        BattleEffectEvangelion bees = new BattleEffectEvangelion();

        // The position comes from the attacker's null type B, or from type D when player manager 1
        // has id 258.
        bees.idx = att;
        bees.nullPosType = BattleEffect.NullPosType.B;
        YourPos = GetNullPos(bees, false);

        multi_sso[0] = new SSObject();
        multi_sso[0].Load("effect/dmg_168_dengeki.ssb", true);
        multi_sso[0].SetPriority(5000);
        multi_sso[0].SetPos(YourPos.x, YourPos.y);

        if (GameCore.m_battle._player_mng[1]._player_or_enemy_id == 258) {
            multi_sso[0].SetScale(-1, 1);
            bees.nullPosType = BattleEffect.NullPosType.D;
            YourPos = GetNullPos(bees, false);
            multi_sso[0].SetPos(YourPos.x, YourPos.y);
        }
        else {
            multi_sso[0].SetScale(1, 1);
        }
        // This last SetScale overrides the scale set in the branch above. The horizontal flip
        // depends only on IsTargetOnRightSide: 1 when it returns true, −1 otherwise. The branch's
        // lasting effect is the position.
        bool isTargetOnRight = IsTargetOnRightSide();
        multi_sso[0].SetScale(isTargetOnRight ? 1 : -1, 1);

        m_cmds.Add("dengekicalc");
        m_cmds_arg.Add(string.Empty);

        return true;
    }
    private bool cmd_dengeki_calc() // 2雷攻撃
    {
        if (multi_sso[0].IsEnd())
        {
            multi_sso[0].Term();
            multi_sso[0] = null;
            return true;
        }

        return false;
    }



    private bool cmd_dm(string arg)//世界色変更用 trueなら世界色になる
    {
        string[] aArg = arg.Split(new char[] { '_' });
        // The argument is flag_colour. A first token of exactly "true" enables the fill drawn by
        // BattleEffectDrawMesh, and a second token of exactly "white" picks white, with any other
        // value picking black. aArg[1] is read unconditionally, so the second token must be
        // present even when disabling.
        bool tm = aArg[0] == "true" ? true : false;
        isDmNow = tm;//背景色かra_color切り替え判定

        dmColor = aArg[1] == "white" ? Color.white : Color.black;

        return true;
    }

    private void BattleEffectDrawMesh()
    {
        // Draws nothing unless cmd_dm has enabled it; the fill uses priority 2615 and dmColor.
        if (!isDmNow) { return; }
        GS.FillRect(0, 0, 2615, JIGEN_BG_MAX_PARAM, 540f, dmColor);
    }

    //塔色モドース
    private bool cmd_tikeimodosu()
    {
        // Delegates to the battle's change_last_bg_to_normal and finishes on the same call.
        GameCore.m_battle.change_last_bg_to_normal();
        return true;
    }


    //ブラックムーン
    private bool cmd_blackmoon_init()
    {
        // Uses the btlEff[0] slot, which the backstab, howling and last-boss commands also use.
        btlEff[0] = new SSObject();
        btlEff[0].Load("effect/t_eclipse_02.ssb", true);
        btlEff[0].SetPriority(2621);
        btlEff[0].SetPos(480, 270);
        btlEff[0].SetCurFrame(ONE_RYUUSIN_ACT_FRAME);//出現アニメは蓋をして真っ暗にしておく
        btlEff[0].SetVisible(true);

        m_cmds.Add("blackmooncalc");
        m_cmds_arg.Add(string.Empty);

        return true;
    }
    private bool cmd_blackmoon_calc()
    {
        if (btlEff[0].IsEnd())
        {
            btlEff[0].Term();
            btlEff[0] = null;

            // Queues "end" as it finishes, as cmd_jyuuma_calc does.
            m_cmds.Add("end");
            m_cmds_arg.Add(string.Empty);

            return true;
        }
        return false;
    }


    //13都の終了直前に闇が禍々しく光り始める演出
    private bool cmd_hikarinotubasa_init()
    {
        // Each waiting call returns false until the current slot-0 monster reports IsEnd.
        if (!m_monsters[0].IsEnd())
        {
            frame_cnt = 28;//28フレーム目で始めてほしい……
            return false;
        }

        // Unlike the other monster commands, this plays animation 3 on the existing monster
        // instead of swapping it; the swap happens in the calc step.
        m_monsters[0].PlayBattleEff(3);

        m_cmds.Add("hikatubacalc");
        m_cmds_arg.Add(string.Empty);
        return true;
    }
    private bool cmd_hikarinotubasa_calc()
    {
        // Cues are tied to exact current frames. Frame 1 calls FadeOut on hikarinotubasa_fader and
        // plays SE 36. ONE_RYUUSIN_ACT_FRAME fades in m_btl_fader and restores the background.
        // Frame 148 plays SE 234, and frame 230 calls FadeIn on hikarinotubasa_fader.
        if (m_monsters[0].GetCurFrame() == 1)
        {
            hikarinotubasa_fader.FadeOut(0xff, 18, 0);
            SoundManager.PlaySE(Sound.getSeName(0, 36)); //強いモンスター演出SE
        }
        //28フレーム目になったら、フェードインさせ、背景色をデフォルトに戻してやる
        if (m_monsters[0].GetCurFrame() == ONE_RYUUSIN_ACT_FRAME)
        {
            m_btl_fader.FadeIn(0, 4, 0);//フェードインさせる
            GameCore.m_battle.change_last_bg_to_normal();
        }

        if (m_monsters[0].GetCurFrame() == 148)
        {
            SoundManager.PlaySE(Sound.getSeName(0, 234));  //一人だけカメラ移動中にSe再生する用
        }

        if (m_monsters[0].GetCurFrame() == 230)
        {
            hikarinotubasa_fader.FadeIn(0xff, 18, 0);
        }

        if (m_monsters[0].IsEnd())
        {
            // At the end, slot 0 is replaced by monster 311 at m_position[0], SE are stopped,
            // animation 0 starts, and "hikaeff" is queued as the follow-up.
            m_monsters[0].SetVisible(false);
            m_monsters[0].Term();
            m_monsters.RemoveAt(0);
            Monster mon = new Monster();
            mon.Load(311);
            mon.SetPriority(PRIORITY_BATTLE_MONSTER);
            mon.SetPos(m_position[0]);

            m_monsters.Insert(0, mon);

            //SEストップ
            SoundManager.StopSE();

            m_monsters[0].PlayBattleEff(0);

            m_cmds.Add("hikaeff");
            m_cmds_arg.Add(string.Empty);

            return true;
        }

        return false;
    }

    private bool cmd_hikaeff_init()//光の槍エフェクトが出現して、光が集まってくる
    {
        BattleAction tgt = m_cmd_task[m_act_cnt];
        // bee is indexed by position in the hit list, while hikariEff is indexed by the target
        // number itself, so hikariEff must be large enough for the highest target index.
        List<int> hitlist = tgt._you;//今回の戦闘で影響を受けるすべての敵をリストの形でとってくる

        for (int i = 0; i < hitlist.Count; i++)
        {
            int target = hitlist[i]; //今影響を受ける敵

            bee[i] = new BattleEffectEvangelion();
            bee[i].idx = target;//お相手idx確定
            bee[i].nullPosType = BattleEffect.NullPosType.B;
            // Each light effect is placed at its target's null type B position at priority 5000
            // and plays animation 0.
            Vector2 Yourpos = GetNullPos(bee[i], false);

            //攻撃する相手の槍オブジェ作る
            hikariEff[target] = new SSObject();
            hikariEff[target].Load("effect/wpn_007_hikaritubasa.ssb", true);
            hikariEff[target].SetPriority(5000);
            hikariEff[target].SetPos(Yourpos);
            hikariEff[target].PlayBattleEff(0);
            hikariEff[target].SetVisible(true);
        }

        // Two SE start after all effects are created; an empty hit list still plays them and
        // queues the calc step.
        SoundManager.PlaySE(Sound.getSeName(0, 4));

        SoundManager.PlaySE(Sound.getSeName(0, 9));

        m_cmds.Add("hikaeffcalc");
        m_cmds_arg.Add(string.Empty);
        return true;
    }
}
