/*
 * Runs a mass-combat battle one frame at a time: Update gives priority to pause, typed text,
 * table-driven message output and queued actions, and only when all of these are idle does it
 * advance the top-level state machine. That state machine goes through init, the opening demo
 * sequence, battle start, the per-frame battle loop, and then the fade-out and teardown. Steps
 * talk to each other through shared bit fields (battle_sts, mess_sts, map_sts, efect_sts) and
 * through act_list, a queue of bool callbacks that must drain before the next state step runs. The
 * file also loads and parses the message CSV, formats numbers for display and lays out the message
 * window.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace MassCombat
{
    public partial class MCMain
    {
        /// <summary>
        /// Hides the left, center and right menu buttons and removes every menu guide; mc_uninit
        /// calls it during teardown.
        /// </summary>
        public void MenuButtonTerm()
        {
            MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.LEFT, false);
            MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.CENTER, false);
            MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.RIGHT, false);
            MenuManager.Instance.MenuGuideAllRemove();
        }

        /// <summary>
        /// Sets only the BATTLE_LEFT button, but still overwrites the shared isVisible field.
        /// </summary>
        public void MenuButtonSetVisible(bool _isVisible)
        {
            this.isVisible = _isVisible;
            MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, _isVisible);
        }
        /// <summary>
        /// Both overloads write the same isVisible field, so it holds the value from the last call,
        /// whichever button that call was for.
        /// </summary>
        public void MenuButtonSetVisible(MenuButton.BUTTON_ID _buttonID, bool _isVisible)
        {
            this.isVisible = _isVisible;
            MenuManager.Instance.SetVisibleMenuButton(_buttonID, _isVisible);
        }

        /// <summary>
        /// Passes the string button ID straight to InputManager; sw true turns touch on for that
        /// button and false turns it off.
        /// </summary>
        public void MenuButtonSetEnable(string _buttonID, bool sw)
        {
            InputManager.set_enable_touch(_buttonID, sw);
        }

        /// <summary>
        /// Does nothing until effects have ended, so the caller has to keep calling it. After that
        /// it resets window 0 to 8x3 and either shows a short message and returns, or opens the
        /// screen that act_mc_battle_stage10 later closes.
        /// </summary>
        void mc_battle_stage10_a()
        {
            if (!this.IsEffectEnd())
            {
                return;
            }
            rnd_inc();
            key_pause_wait = 4;
            battle_sts &= ~0x02;
            mess_sts &= ~0x01;
            init_wind(0, 0, 8, 3);

            // mess_sts bit 0x04 is tested before 0x10, so when both are set message 14 is shown
            // and message 20 is not.
            if ((mess_sts & 0x04) != 0)
            {
                this.sound_beep();
                this.mess_no = 14;
                this.init_make_display(mc_my_ene_mess_disp_tbl);
                return;
            }
            if ((mess_sts & 0x10) != 0)
            {
                this.sound_beep();
                this.mess_no = 20;
                this.init_make_display(mc_my_ene_mess_disp_tbl);
                return;
            }

            this.sound_click();

            // battle_sts bit 0x10 marks this screen as open; mc_update sends its loop to EXIT_CHK
            // while the bit is set, and act_mc_battle_stage10 clears it.
            this.battle_sts |= 0x10;
            disp_tate = 0;
            this.mess_no = 235;
            this.init_make_display(mc_combat_mess_disp_tbl);
            this.cursor_visible = false;
            // key_proc 20 tells Update, while typed text is active, to finish typing in one frame
            // and then call act_mc_battle_stage10.
            this.key_proc = 20;
            MenuButtonInit(false, false, false, true);
        }

        /// <summary>
        /// Returns true and undoes mc_battle_stage10_a when the return button is touched or
        /// input_key is 32. Otherwise it sets act_sync and returns false, which keeps it at the
        /// head of act_list so it is retried on the next frame.
        /// </summary>
        bool act_mc_battle_stage10()
        {
            if (touch_name == "btn_return" || input_key == 32)
            {
                key_proc = 0;
                battle_sts &= ~0x10;
                this.wind_close();
                this.del_fontwk();
                // Resetting flg_font_1_type takes Update out of its typed-text branch on the next
                // frame.
                flg_font_1_type = 0;
                this.sound_click();
                MenuButtonInit(true, true, true, false);
                return true;
            }
            act_sync = 1;
            return false;
        }

        /// <summary>
        /// Chooses the Japanese CSV when GetLang returns 0 and the English CSV for any other value.
        /// Every raw line, including blank and ';' comment lines, goes into mess_data; the parse
        /// methods filter them later.
        /// </summary>
        private void read_msg_data()   // 文字列データ読み込み
        {
            string fname = (GetLang() == 0) ? "combat/mass_combat_msg.csv" : "combat/mass_combat_msg_en.csv";
            Stream stream = Util.fopen(fname);
            StreamReader reader = new StreamReader(stream);

            List<string> textList = new List<string>();
            while (reader.Peek() >= 0)
            {
                textList.Add(reader.ReadLine());
            }
            mess_data = textList.ToArray();
        }

        /// <summary>
        /// Works in two passes. The first pass drops null, empty and ';'-started lines, cuts each
        /// kept line at its first comma, and packs the results into tmp, so cnt must not exceed
        /// strIn.Length. The second pass removes everything from the first ';' onward and appends
        /// the rest to strOut[c, lang_type]; a line containing '＠' closes the current entry. For
        /// example, the lines "A,x", "B＠,y" and "C＠" become the entries "AB＠" and "C＠".
        /// </summary>
        void ParseScript(string[] strIn, ref string[,] strOut, int cnt, int lang_type)
        {
            int cnt2 = 0;
            string tmpStr;
            string[] tmp = new string[cnt];

            for (int i = 0; i < cnt; i++)
            {
                if (strIn[i] == null) continue;
                if (strIn[i].Length == 0) continue;
                if (strIn[i][0] == ';') continue;

                int eol = strIn[i].IndexOf(',');
                int len = strIn[i].Length;
                if (eol < 0)
                {
                    tmpStr = strIn[i];
                }
                else
                {
                    tmpStr = strIn[i].Remove(eol, len - eol);
                }
                tmp[cnt2] = tmpStr;
                cnt2++;
            }

            // Only language 0 allocates strOut and records the row count. Any other language
            // reuses the existing array, so language 0 has to be parsed first; a different row
            // count for the other language is logged but not corrected.
            if (lang_type == 0)
            {
                strOut = new string[cnt2, 2];
                mess_data_line_cnt = cnt2;
            }
            else
            {
                if (mess_data_line_cnt != cnt2)
                {
                    Debug.Log("Masscon: 日本語版と海外版とで行数に食い違いがある！");
                }
            }

            // From here on cnt is the number of lines kept by the first pass, not the number of
            // input lines.
            cnt = cnt2;

            for (int i = 0, c = 0; i < cnt; i++)
            {
                int eol = tmp[i].IndexOf(';');
                int len = tmp[i].Length;
                if (eol < 0)
                {
                    tmpStr = tmp[i];
                }
                else
                {
                    tmpStr = tmp[i].Remove(eol, len - eol);
                }
                // Rows start as null, and appending a string to null in C# gives just that string,
                // so the first line of an entry needs no special handling.
                strOut[c, lang_type] += tmpStr;

                // The '＠' check looks at tmp[i] before the ';' cut, so a '＠' inside a trailing
                // comment also ends the entry.
                eol = tmp[i].IndexOf('＠');
                if (eol >= 0)
                {
                    c++;
                }
            }
        }

        /// <summary>
        /// Copies kept lines, cut at the first '\r', into consecutive slots of strOut. The caller
        /// must allocate strOut with enough room; it is never reassigned, and the number of lines
        /// stored is not returned.
        /// </summary>
        private void ParseData(string[] strIn, ref string[] strOut, int cnt)
        {
            {
                int cnt2 = 0;
                string tmp;

                for (int i = 0; i < cnt; i++)
                {
                    if (strIn[i] == null) continue;
                    if (strIn[i].Length == 0) continue;
                    if (strIn[i][0] == ';') continue;

                    int eol = strIn[i].IndexOf('\r');
                    int len = strIn[i].Length;
                    if (eol < 0)
                    {
                        tmp = strIn[i];
                    }
                    else
                    {
                        tmp = strIn[i].Remove(eol, len - eol);
                    }
                    strOut[cnt2] = tmp;
                    cnt2++;
                }
            }
        }

        /// <summary>
        /// Uses the same filtering and '\r' cut as ParseData, then splits each kept line on '|'
        /// into columns 0 and 1 of a row. Fields after the second are dropped, and every kept line
        /// must contain at least one '|' so that spl[1] exists.
        /// </summary>
        private void ParseData2(string[] strIn, ref string[,] strOut, int cnt)
        {
            int cnt2 = 0;
            {
                string tmp;
                string[] spl;

                for (int i = 0; i < cnt; i++)
                {
                    if (strIn[i] == null) continue;
                    if (strIn[i].Length == 0) continue;
                    if (strIn[i][0] == ';') continue;

                    int eol = strIn[i].IndexOf('\r');
                    int len = strIn[i].Length;
                    if (eol < 0)
                    {
                        tmp = strIn[i];
                    }
                    else
                    {
                        tmp = strIn[i].Remove(eol, len - eol);
                    }
                    spl = tmp.Split('|');
                    strOut[cnt2, 0] = spl[0];
                    strOut[cnt2, 1] = spl[1];
                    cnt2++;
                }
            }
        }


        // 初期化処理
        public void Init()
        {

        }

        // 終了処理
        public void Term()
        {
            unit_to_butai();// マスコン戦に参加したユニットを記録する
            name_cnt_set(); //作戦番号格納用配列に、登場した作戦を格納しなおす
            // Clears map_sts bit 0x20, which mc_init set at the start of the battle.
            map_sts &= ~0x20;

            // mc_uninit runs before the debug flag and sound are reset, and it needs breturn to
            // still exist from mc_init.
            mc_uninit();
            //デバッグメニューから鑑賞したマスコン用のフラグ解除
            DebugMenu.m_mc_debug_battle = false;
            //マスコンが使っていたサウンドを止める
            SoundManager.StopSE();

            // For id1 12 and 13 the per-unit combat flags are kept; for every other id1, each
            // entry of _combat_unitflag is set to zero.
            if ((id1 == 12) || (id1 == 13))
            {
                //フラグはクリアしない
            }
            else
            {
                //戦ユニットのフラグをクリアする
                for (int i = 0; i < GameCore.m_partyWork._combat_unitflag.Length; i++)
                {
                    GameCore.m_partyWork._combat_unitflag[i] = 0;
                }
            }
        }

        /// <summary>
        /// Treats bit 0x80 as a sign flag: when it is set, the result is the negative of val masked
        /// with FILL_ONO; otherwise val is returned unchanged.
        /// </summary>
        int get_adjust_val(int val)
        {
            if ((val & 0x80) != 0)
            {
                val = -(val & FILL_ONO);
            }
            return val;
        }

        // 更新処理
        public void Update()
        {
            // While the game is paused the battle is only drawn; no input is read and no state
            // advances.
            if (GameCore.IsPause())
            {
                mc_draw();
            }
            else
            {
                // Input is read before pause handling so a pause key pressed this frame takes
                // effect at once, and play time stops whenever key_pause is set.
                MassInputUpdate();
                key_pause_proc();
                GameCore.PausePlayTime(key_pause);
                // Only one branch of this chain runs per frame, in this order: pause, typed text,
                // message table, queued actions, state machine. The state machine therefore waits
                // until all pending messages and actions are finished.
                if (key_pause)
                {
                    mc_draw();
                }
                else if (flg_font_1_type != 0)
                {
                    font_1_type();
                    if (key_proc == 20)
                    {
                        // With key_proc 20 the rest of the text is typed in one frame, by calling
                        // font_1_type until get_code returns E_BATU, and then the return check
                        // runs.
                        while (get_code() != E_BATU)
                        {
                            font_1_type();
                        }
                        act_mc_battle_stage10();
                    }
                    mc_draw();
                }
                else if (flg_make_display != 0)
                {
                    make_display();
                    mc_draw();
                }
                else if (act_list.Count > 0)
                {
                    // act_sync is cleared every frame. Actions that return true without setting
                    // act_sync are removed and the next one runs in the same frame. An action that
                    // returns false stays at the head of the list for the next frame, and one that
                    // sets act_sync ends this frame's run.
                    act_sync = 0;
                    while (act_sync == 0 && act_list.Count > 0)
                    {
                        if (!act_list[0]())
                        {
                            break;
                        }
                        act_list.RemoveAt(0);
                    }
                    mc_draw();
                }
                else
                {
                    switch (state)
                    {
                        // INIT_ALL, then INIT_PROC, then INIT_BATTLE; mc_init moves the state on
                        // to MAKE_DEMO_MESS itself.
                        case STATE.INIT_ALL:
                            {
                                Init();
                                InitMassCombatList();
                                state = STATE.INIT_PROC;
                            }
                            break;
                        case STATE.INIT_PROC:	// wait 1 frame
                            {
                                state = STATE.INIT_BATTLE;
                            }
                            break;
                        case STATE.INIT_BATTLE:	// マスコン初期化
                            {
                                mc_init();
                            }
                            break;
                        case STATE.MAKE_DEMO_MESS:
                            {
                                // The morale gauge is hidden while mess_sts bit 128 is set, and
                                // the demo sequence advances only after effects have ended.
                                DispMoralGauge((mess_sts & 128) == 0);
                                if (IsEffectEnd())
                                {
                                    make_demo_mess();
                                }
                                mc_draw();
                            }
                            break;
                        case STATE.START_BATTLE:	// 敵さんの位置や仕様決定
                            {
                                start_battle();
                                mc_draw();
                            }
                            break;
                        case STATE.UPDATE_BATTLE:	// マスコン戦
                            {
                                mc_update();
                                mc_draw();
                            }
                            break;
                        case STATE.UNINIT_BATTLE:
                            {
                                // Starts a 20-frame fade-out unless the screen is already faded
                                // out, then switches to the wait state straight away.
                                if (!GS.FadeIsFadeOut())
                                {
                                    GS.FadeOut(20);
                                }
                                mc_draw();
                                state = STATE.BATTLE_FADE_WAIT;
                            }
                            break;
                        case STATE.BATTLE_FADE_WAIT:
                            {
                                mc_draw();
                                // Term runs once, on the first frame the fade reports finished,
                                // before MassCombatEnd. The screen fades back in only when no
                                // event is running.
                                if (GS.FadeIsEnd())
                                {
                                    Term();
                                    state = STATE.BATTLE_END;
                                    GameCore.MassCombatEnd();
                                    if (!GameCore.IsEvent())
                                    {
                                        GS.FadeIn(20);
                                    }
                                }
                            }
                            break;
                        // BATTLE_END does nothing; it stays there until the state is changed
                        // somewhere else.
                        case STATE.BATTLE_END:
                            {

                                break;
                            }
                        case STATE.UNINIT_ALL:
                            {
                                // UNINIT_ALL sends the next frame back to full initialisation.
                                state = STATE.INIT_ALL;
                            }
                            break;
                    }
                }
            }
        }

        // マスコン初期化
        void mc_init()
        {
            // Every sub-state machine, counter and flag is reset here, so a second battle does not
            // carry over progress from the first.
            exit_proc_flg = 0;
            my_com_chk_state = 0;
            ene_com_chk_state = 0;
            state_make_demo_mess = STATE_make_demo_mess.MESS_1_DISP;
            state_start_battle = STATE_start_battle.ITEM_SIKI_CHK;
            state_mc_update = STATE_mc_update.TIMER_CHK;
            flg_make_display = 0;
            flg_font_1_type = 0;
            fontwk_cnt = 0;
            key_wait_force = 0;
            key_proc = 0;
            key_pause = false;
            key_pause_wait = 0;
            act_sync = 0;
            act_forced_nmiloop_cnt = 0;

            for (int i = 0; i < windwk.Length; i++)
            {
                init_wind(i, 0, 8, 3);
            }

            // sinario_no_tbl holds three entries per id1: map number, background number and
            // default id2. For example, id1 2 reads indices 6, 7 and 8, and index 8 is used only
            // when id2 is still -1.
            map_no = sinario_no_tbl[id1 * 3];
            bg_no = sinario_no_tbl[id1 * 3 + 1];
            if (id2 == -1)
            {
                id2 = sinario_no_tbl[id1 * 3 + 2];
            }

            init_gra();

            // The return button is created hidden at (200, -160) and released in mc_uninit.
            breturn = new BattleButtonReturn();
            breturn.Init();
            breturn.SetPos(200f, -160f);
            breturn.SetVisible(false);

            MenuButtonInit(false, false, false, false);

            InitializeEffect();
            init_effect();
            InitializeMoralGauge();

            font_1st = 0;
            font_wait_sts = 0;

            // map_sts is rebuilt from zero. Bit 0x08 is cleared again at the end of mc_init, and
            // bit 0x20 is cleared in Term.
            map_sts = 0;
            map_sts |= 0x20;
            map_sts |= 0x08;
            battle_sts = 0;

            // battle_sts was zeroed just before, so only reg_init or init_battle can have set the
            // bit 128 tested next. Music starts only when that bit is clear.
            reg_init();
            init_battle();

            if ((battle_sts & 128) == 0)
            {
                sound_music(S_FAN);
                sound_mute3(255);
            }

            // The background effect is chosen by the field at offset 11 from sadr in the scenario
            // data.
            mc_bg_efect(mc_sinario_data[sadr + 11]);
            fade_in_mc_battle();

            map_sts &= ~0x08;
            state = STATE.MAKE_DEMO_MESS;
        }

        // マスコン削除
        void mc_uninit()
        {
            // Music 1 is played for every id1 except 0.
            if (id1 != 0)
            { // MASCON_TITLEではない
                sound_music(1);
            }

            // Empties act_list so that leftover actions cannot run in the next battle.
            while (true)
            {
                if (act_list.Count <= 0) break;
                act_list.RemoveAt(0);
            }

            uninit_gra();
            ReleaseMoralGauge();

            MenuButtonTerm();

            // After this breturn is null, so mc_uninit must not run twice without an mc_init in
            // between.
            breturn.Release();
            breturn = null;

            Util.GC();
        }

        void make_demo_mess()
        {
            // Takes one step per call. Update calls it only when no message, typed text or queued
            // action is pending and effects have ended, so each step's output finishes before the
            // next step begins. The path splits at AUTO_CHK: with battle_sts bit 128 it goes
            // AUTO_CHK2, AUTO_CHK3, SOUND_START; otherwise it shows the formation choice, the
            // enemy's opening message and message 8, then goes to COM_CHK and SOUND_START.
            switch (state_make_demo_mess)
            {
                case STATE_make_demo_mess.MESS_1_DISP:
                    {
                        mess_sts |= 2;
                        mess_no = mc_start_mess_tbl[map_no];
                        init_wind(0, 0, 8, 3);
                        // The opening message is displayed only when its table value is below
                        // MESS_NON; otherwise the window is just reset.
                        if (mess_no < MESS_NON)
                        {
                            init_make_display(mc_combat_mess_disp_tbl);

                        }
                        state_make_demo_mess = STATE_make_demo_mess.ENE_JINKEI_KAIFUKU;
                        break;
                    }
                case STATE_make_demo_mess.ENE_JINKEI_KAIFUKU:
                    {
                        this.efect_sts |= 128;
                        this.ene_com.cmacc1 = 2;
                        this.index2 = 0xffff;
                        state_make_demo_mess = STATE_make_demo_mess.ENE_JINKEI_KAIFUKU_LOOP;
                        break;
                    }
                case STATE_make_demo_mess.ENE_JINKEI_KAIFUKU_LOOP:
                    {
                        // Stays in this step until ene_form_set returns nonzero.
                        if (this.ene_form_set() != 0)
                        {
                            state_make_demo_mess = STATE_make_demo_mess.AUTO_CHK;
                        }
                        break;
                    }
                case STATE_make_demo_mess.AUTO_CHK:
                    {
                        if ((this.battle_sts & 128) != 0)
                        {
                            MCMain.sound_sts |= 128;
                            mess_no = 205;
                            init_make_display(mc_combat_mess_disp_tbl);
                            state_make_demo_mess = STATE_make_demo_mess.AUTO_CHK2;
                        }
                        else
                        {
                            state_make_demo_mess = STATE_make_demo_mess.FORM_CHK;
                        }
                        break;
                    }

                case STATE_make_demo_mess.AUTO_CHK2:
                    {
                        // On the bit-128 path the first command in my_siki.ssiki_com is loaded
                        // without any formation choice being shown.
                        this.com_adr.no = this.my_siki.ssiki_com[0];
                        this.my_com.cmno = this.my_siki.ssiki_com[0];
                        this.com_adr.adr = 0;
                        this.efect_sts |= 0xa0;
                        my_com_init(my_com.cmno);
                        state_make_demo_mess = STATE_make_demo_mess.AUTO_CHK3;
                        break;
                    }

                case STATE_make_demo_mess.AUTO_CHK3:
                    {
                        this.efect_sts &= ~(0xa0);
                        state_make_demo_mess = STATE_make_demo_mess.SOUND_START;
                        break;
                    }
                case STATE_make_demo_mess.FORM_CHK:
                    {
                        mess_no = 58;
                        init_make_display(mc_combat_mess_disp_tbl);
                        state_make_demo_mess = STATE_make_demo_mess.FORM_DISP;
                        break;
                    }

                case STATE_make_demo_mess.FORM_DISP:
                    {
                        // Queued actions run in Update's act_list branch, in the order they were
                        // added, before make_demo_mess is called again.
                        this.act_list.Add(new System.Func<bool>(act_form_name1));
                        this.act_list.Add(new System.Func<bool>(act_form_name2));
                        state_make_demo_mess = STATE_make_demo_mess.FORM_SET;
                        break;
                    }

                case STATE_make_demo_mess.FORM_DISP2:
                    {
                        state_make_demo_mess = STATE_make_demo_mess.FORM_SET;
                        break;
                    }

                case STATE_make_demo_mess.FORM_SET:
                    {
                        cursor_visible = true;
                        wind_touch_rect = true;
                        // The start, proc and end actions of the formation choice are queued
                        // together and run as one ordered sequence.
                        this.act_list.Add(new System.Func<bool>(act_my_form_choise_start));
                        this.act_list.Add(new System.Func<bool>(act_my_form_choise_proc));
                        this.act_list.Add(new System.Func<bool>(act_my_form_choise_end));
                        state_make_demo_mess = STATE_make_demo_mess.START_MESS;
                        break;
                    }

                case STATE_make_demo_mess.START_MESS:
                    {
                        this.mess_no = this.ene_siki.ssiki_smess;
                        this.init_make_display(this.mc_combat_mess_disp_tbl);
                        state_make_demo_mess = STATE_make_demo_mess.MESS3;
                        break;
                    }

                case STATE_make_demo_mess.MESS3:
                    {
                        mess_no = 8;
                        init_make_display(mc_combat_mess_disp_tbl);
                        state_make_demo_mess = STATE_make_demo_mess.COM_CHK;
                        break;
                    }

                case STATE_make_demo_mess.COM_CHK:
                    {
                        // com_adr.adr is reset to 0 so that the first entry of ssiki_com is the
                        // command loaded.
                        this.com_adr.adr = 0;

                        this.com_adr.no = this.my_siki.ssiki_com[this.com_adr.adr];
                        this.my_com.cmno = this.my_siki.ssiki_com[this.com_adr.adr];

                        MCMain.sound_sts |= 128;
                        this.efect_sts |= 160;

                        my_com_init(my_com.cmno);

                        state_make_demo_mess = STATE_make_demo_mess.SOUND_START;

                        break;
                    }
                case STATE_make_demo_mess.SOUND_START:
                    {
                        this.efect_sts &= ~(160);
                        MCMain.sound_sts &= ~(128);
                        // When mess_sts bit 128 is clear, 15 forced frames run and then MESS5
                        // plays music 50 and message 59. When it is set, that part is skipped and
                        // sound_sts bit 128 is set.
                        if ((mess_sts & 128) == 0)
                        {
                            this.act_forced_nmiloop_cnt = 15;
                            this.act_list.Add(new System.Func<bool>(act_forced_nmiloop));
                            state_make_demo_mess = STATE_make_demo_mess.MESS5;
                        }
                        else
                        {
                            MCMain.sound_sts |= 128;
                            state_make_demo_mess = STATE_make_demo_mess.DEMO_MESS_END;
                        }
                        break;
                    }
                case STATE_make_demo_mess.MESS5:
                    {
                        this.efect_sts &= ~(160);
                        sound_music(50);
                        sound_in(255);
                        mess_no = 59;
                        init_make_display(mc_combat_mess_disp_tbl);
                        state_make_demo_mess = STATE_make_demo_mess.DEMO_MESS_END;
                        break;
                    }
                case STATE_make_demo_mess.DEMO_MESS_END:
                    {
                        this.mess_sts &= ~(2);
                        this.my_com_sound();
                        // Another 15 forced frames are queued after my_com_sound, so they must
                        // finish before END_WAIT runs.
                        this.act_forced_nmiloop_cnt = 15;
                        this.act_list.Add(new System.Func<bool>(act_forced_nmiloop));
                        state_make_demo_mess = STATE_make_demo_mess.END_WAIT;
                        break;
                    }

                case STATE_make_demo_mess.END_WAIT:
                    {
                        state = STATE.START_BATTLE;
                        // Clearing mess_sts bit 128 lets make_display output messages again, since
                        // it exits at once while that bit is set.
                        mess_sts &= ~(128);
                        break;
                    }

                default:
                    {
                        mess_sts &= ~(128);
                        state = STATE.START_BATTLE;
                        break;
                    }
            }
        }

        void start_battle()
        {
            // item_siki_chk runs once. battle_ene_think then repeats every frame until
            // ene_think_sync_cnt drops to 0 or below, after which exit_chk runs and the battle
            // loop takes over.
            switch (state_start_battle)
            {
                case STATE_start_battle.ITEM_SIKI_CHK:
                    {
                        item_siki_chk();
                        state_start_battle = STATE_start_battle.BATTLE_ENE_THINK;
                        break;
                    }
                case STATE_start_battle.BATTLE_ENE_THINK:
                    {
                        battle_ene_think();
                        if (ene_think_sync_cnt <= 0)
                        {
                            state_start_battle = STATE_start_battle.EXIT_CHK;
                        }
                        break;
                    }
                case STATE_start_battle.EXIT_CHK:
                    {
                        exit_chk();
                        // The menu buttons are turned on only when battle_sts bit 128 is clear.
                        if ((battle_sts & 128) == 0)
                        {
                            MenuButtonInit(true, true, true, false);
                        }
                        state = STATE.UPDATE_BATTLE;
                        break;
                    }
                default:
                    {
                        state = STATE.UPDATE_BATTLE;
                        break;
                    }

            }

        }

        void mc_update()
        {
            // The morale gauge and effect timer update every frame, even on frames where the loop
            // below breaks at once.
            UpdateMoralGauge();

            UpdateTimer();
            // When bit 1 of the scenario field at offset 23 from sadr is set, any key input jumps
            // straight to END_PROC.
            if ((mc_sinario_data[sadr + 23] & 1) != 0 && input_key != 0)
            {
                state_mc_update = STATE_mc_update.END_PROC;
            }
#region マスコン処理
            if ((battle_sts & 128) == 0)
            {
                // Player input is handled only while flag 114 is 0; EXIT_CHK writes the battle
                // result into that flag.
                if (GameCore.m_partyWork._flag_tbl[114] == 0)
                {
                    key_mc_battle();
                }
                if ((battle_sts & 16) != 0)
                {
                    state_mc_update = STATE_mc_update.EXIT_CHK;
                }
            }

            bool m_loop = true;
            // Runs several steps in one frame until a step clears m_loop, or until an action is
            // queued or an effect is playing. One round goes: the four timer checks, RETU_CHK,
            // KEY_CHK, one side's turn, FRAME_WAIT, EXIT_CHK, then back to TIMER_CHK.
            while (m_loop)
            {
                if (act_list.Count > 0 || !IsEffectEnd())
                    break;

                switch (state_mc_update)
                {
                    case STATE_mc_update.TIMER_CHK:
                        {
                            act_efect_timer_chk();
                            state_mc_update = STATE_mc_update.TIMER_CHK2;
                            break;
                        }
                    case STATE_mc_update.TIMER_CHK2:
                        {
                            act_battle_think_chk();
                            state_mc_update = STATE_mc_update.TIMER_CHK3;
                            break;
                        }
                    case STATE_mc_update.TIMER_CHK3:
                        {
                            act_com_timer_chk();
                            state_mc_update = STATE_mc_update.TIMER_CHK4;
                            break;
                        }
                    case STATE_mc_update.TIMER_CHK4:
                        {
                            act_com_cnt_chk();
                            state_mc_update = STATE_mc_update.RETU_CHK;
                            break;
                        }
                    case STATE_mc_update.RETU_CHK:
                        // The round ends early if either side's retu count reaches zero.
                        if (my_retu_cnt == 0)
                        {
                            state_mc_update = STATE_mc_update.EXIT_CHK;
                        }
                        else if (ene_retu_cnt == 0)
                        {
                            state_mc_update = STATE_mc_update.EXIT_CHK;
                        }
                        else
                        {
                            state_mc_update = STATE_mc_update.KEY_CHK;
                        }
                        break;

                        // 味方 or 敵
                    case STATE_mc_update.KEY_CHK:
                        // map_sts bit 64 ends the round. Otherwise battle_sts bit 1 picks whose
                        // turn it is: set means the enemy, clear means the player.
                        if ((map_sts & 64) != 0)
                        {
                            state_mc_update = STATE_mc_update.EXIT_CHK;
                        }
                        else if ((battle_sts & 1) != 0)
                        {
                            state_mc_update = STATE_mc_update.ENE_PROC;
                        }
                        else
                        {
                            state_mc_update = STATE_mc_update.MY_PROC;
                        }
                        break;

                        // 味方AI
                    case STATE_mc_update.MY_PROC:
                        state_mc_update = STATE_mc_update.MY_PROC_my_value_chk;
                        break;
                    case STATE_mc_update.MY_PROC_my_value_chk:
                        my_value_chk();
                        // With battle_sts bit 8 clear the turn is only a hit check followed by the
                        // frame wait. With it set, the full command sequence runs: idmap check,
                        // command, idmap check again, points, retu check, command check.
                        if ((battle_sts & 8) == 0)
                        {
                            state_mc_update = STATE_mc_update.MY_PROC_my_hit_chk;
                        }
                        else
                        {
                            state_mc_update = STATE_mc_update.MY_PROC_idmap_chk;
                        }
                        break;
                    case STATE_mc_update.MY_PROC_my_hit_chk:
                        my_hit_chk();
                        state_mc_update = STATE_mc_update.FRAME_WAIT;
                        break;

                        // 敵AI
                    case STATE_mc_update.ENE_PROC:
                        state_mc_update = STATE_mc_update.ENE_PROC_ene_value_chk;
                        break;
                    case STATE_mc_update.ENE_PROC_ene_value_chk:
                        ene_value_chk();
                        if ((battle_sts & 8) == 0)
                        {
                            state_mc_update = STATE_mc_update.ENE_PROC_ene_hit_chk;
                        }
                        else
                        {
                            state_mc_update = STATE_mc_update.ENE_PROC_idmap_chk;
                        }
                        break;
                    case STATE_mc_update.ENE_PROC_ene_hit_chk:
                        ene_hit_chk();
                        state_mc_update = STATE_mc_update.FRAME_WAIT;
                        break;

                        // 味方AI
                    case STATE_mc_update.MY_PROC_idmap_chk:
                        // The player turn sets map_sts 0x01, clears 0x02 and sets 0x04; the enemy
                        // turn does the opposite for 0x01 and 0x02. Bit 0x04 is set only for the
                        // first idmap_chk of a turn and is cleared before the second.
                        map_sts &= ~0x02;
                        map_sts |= 0x05;
                        idmap_chk(ref my_unit, my_ucnt);
                        state_mc_update = STATE_mc_update.MY_PROC_my_com_go;
                        break;
                    case STATE_mc_update.MY_PROC_my_com_go:
                        my_com_go(); // 味方AI実行
                        state_mc_update = STATE_mc_update.MY_PROC_idmap_chk2;
                        break;
                    case STATE_mc_update.MY_PROC_idmap_chk2:
                        map_sts &= ~0x04;
                        idmap_chk(ref my_unit, my_ucnt);
                        state_mc_update = STATE_mc_update.MY_PROC_point;
                        break;
                    case STATE_mc_update.MY_PROC_point:
                        unit_point_set(ref my_unit, my_ucnt);
                        state_mc_update = STATE_mc_update.MY_PROC_my_retu_chk;
                        break;
                    case STATE_mc_update.MY_PROC_my_retu_chk:
                        my_retu_chk();
                        my_com_chk_state = 0;
                        state_mc_update = STATE_mc_update.MY_PROC_my_com_chk;
                        break;
                    case STATE_mc_update.MY_PROC_my_com_chk:
                        // A zero result gives the turn to the enemy through battle_sts bit 1. Any
                        // other result ends the frame, and this step is repeated on the next
                        // frame.
                        my_com_chk_state = my_com_chk();
                        if (my_com_chk_state == 0)
                        {
                            battle_sts |= 1;
                            state_mc_update = STATE_mc_update.FRAME_WAIT;
                        }
                        else
                        {
                            m_loop = false;
                        }
                        break;

                        // 敵AI
                    case STATE_mc_update.ENE_PROC_idmap_chk:
                        map_sts &= ~0x01;
                        map_sts |= 0x06;
                        idmap_chk(ref ene_unit, ene_ucnt);
                        state_mc_update = STATE_mc_update.ENE_PROC_ene_com_go;
                        break;
                    case STATE_mc_update.ENE_PROC_ene_com_go:
                        ene_com_go();
                        state_mc_update = STATE_mc_update.ENE_PROC_idmap_chk2;
                        break;
                    case STATE_mc_update.ENE_PROC_idmap_chk2:
                        map_sts &= ~0x04;
                        idmap_chk(ref ene_unit, ene_ucnt);
                        state_mc_update = STATE_mc_update.ENE_PROC_point;
                        break;
                    case STATE_mc_update.ENE_PROC_point:
                        unit_point_set(ref ene_unit, ene_ucnt);
                        state_mc_update = STATE_mc_update.ENE_PROC_ene_retu_chk;
                        break;
                    case STATE_mc_update.ENE_PROC_ene_retu_chk:
                        ene_retu_chk();
                        ene_com_chk_state = 0;
                        state_mc_update = STATE_mc_update.ENE_PROC_ene_com_chk;
                        break;
                    case STATE_mc_update.ENE_PROC_ene_com_chk:
                        ene_com_chk_state = ene_com_chk();
                        if (ene_com_chk_state == 0)
                        {
                            state_mc_update = STATE_mc_update.ENE_PROC_battle_ene_think;
                        }
                        else
                        {
                            m_loop = false;
                        }
                        break;
                    case STATE_mc_update.ENE_PROC_battle_ene_think:
                        battle_ene_think();
                        // Enemy thinking can take several frames. When it is done,
                        // m_disable_command goes down by one (it never goes below 0), and bits
                        // 0x01 and 0x08 are cleared so the next turn belongs to the player.
                        if (ene_think_sync_cnt <= 0)
                        {
                            if (m_disable_command > 0)
                            {
                                m_disable_command -= 1;
                            }

                            battle_sts &= ~0x09;
                            state_mc_update = STATE_mc_update.FRAME_WAIT;
                        }
                        else
                        {
                            m_loop = false;
                        }
                        break;

                    case STATE_mc_update.FRAME_WAIT:
                        // act_forced_nmiloop_cnt is also used by the act_forced_nmiloop action.
                        // FRAME_WAIT2 counts it down once per frame and ends the frame each time,
                        // so with a FRAME_WAIT of 3 the counter reaches 0 on the third frame and
                        // EXIT_CHK runs on the fourth.
                        this.act_forced_nmiloop_cnt = FRAME_WAIT;
                        state_mc_update = STATE_mc_update.FRAME_WAIT2;
                        break;
                    case STATE_mc_update.FRAME_WAIT2:
                        if ((act_forced_nmiloop_cnt -= 1) <= 0)
                        {
                            state_mc_update = STATE_mc_update.EXIT_CHK;
                        }
                        m_loop = false;
                        break;
                    case STATE_mc_update.EXIT_CHK:
                        // A nonzero MCEND flag becomes the result in flag 114 and skips straight
                        // to END_PROC with no result display. Otherwise exit_chk decides: wait
                        // while enemy thinking is pending, go to the result display or END_PROC
                        // once flag 114 is set, or start a new round.
                        if (bt_flg0[MCEND] != 0)
                        {   // 汎用フラグ[MCEND]が0以外
                            GameCore.m_partyWork._flag_tbl[114] = bt_flg0[MCEND];
                            state_mc_update = STATE_mc_update.END_PROC;
                        }
                        else
                        {
                            exit_chk(); // 終了確認

                            if (ene_think_sync_cnt > 0)
                            {
                                //何もしない
                            }
                            else if (GameCore.m_partyWork._flag_tbl[114] != 0)
                            {
                                exit_proc_flg = 0;
                                //プレイ中と自動中　で全リザルトを非表示に作れるブランチ
                                if ((battle_sts & 0x100) == 0)
                                {
                                    // battle_sts bit 0x100 clear leads to the result screen; set
                                    // skips it.
                                    state_mc_update = STATE_mc_update.EXIT_PROC;
                                }
                                else
                                {
                                    state_mc_update = STATE_mc_update.END_PROC;
                                }

                            }
                            else
                            {
                                state_mc_update = STATE_mc_update.TIMER_CHK;
                            }

                            // Every branch of EXIT_CHK ends the frame, so a new round starts no
                            // earlier than the next frame.
                            m_loop = false;
                            break;
                        }
                        break;

                    case STATE_mc_update.EXIT_PROC: // 勝敗
                        // EXIT_PROC runs once per frame, and exit_proc_flg counts those frames.
                        MenuButtonInit(false, true, false, false);

                        if (id1 != 3 && id1 != 4)
                        {//遭遇戦以外は背後が騒がしい
                            eemess();
                        }
                        exit_proc_flg++;
                        // gift_chk runs exactly once, on frame 40. Gift messages are drawn every
                        // frame, and the state moves on once the count passes 60, which is the
                        // 61st frame.
                        if (exit_proc_flg == 40)
                        { //結果が出てしばらくしたらメンバに経験値調達情報を記録
                            gift_chk();
                        }
                        gift_mess_disp_all(); // 贈り物
                        if (exit_proc_flg > 60)
                        {
                            state_mc_update = STATE_mc_update.END_PROC;
                        }

                        m_loop = false;
                        break;
                    case STATE_mc_update.END_PROC:
                        // Sound is stopped only when battle_sts bit 128 is clear. Setting the main
                        // state to UNINIT_BATTLE leads to the fade-out and Term.
                        if ((battle_sts & 128) == 0)
                        {
                            sound_efect0(0);
                            sound_mute_all();
                        }
                        map_sts |= 8;
                        result_chg();

                        state = STATE.UNINIT_BATTLE;
                        m_loop = false;
                        break;

                    default:
                        {
                            // Any unknown sub-state ends the frame without changing state, so the
                            // loop cannot spin forever on it.
                            m_loop = false;
                            break;
                        }
                }
            }
#endregion
        }

        // エフェクトタイマー更新
        void UpdateTimer()
        {
            update_effect_timer();
        }

        private int GetLang()
        {
            // Reads the profile language again on every call and stores it in lang_type as a side
            // effect.
            lang_type = GameCore.m_userProfile.language;
            return lang_type;
        }

        private string val_str(int val, string format)
        {
            string valueStr = val.ToString(format);
            int valueZeroCount = 0;

            char[] array = valueStr.ToArray();

            char tmp, tmpZero;
            if (GameCore.m_userProfile.language == 0)
            {
                tmp = '０';
            }
            else
            {
                tmp = '0';
            }
            tmpZero = tmp;

            if (GameCore.m_userProfile.language == 0)
            {
                tmp = '　';
            }
            else
            {
                tmp = ' ';
            }


            //0以外の前に0があったらスペースにするプログラムらしい

            char spaceStr = tmp;
            bool isZero = true;
            for (int i = 0; i < array.Length; i++)
            {
                // 48 is the code of '0', so each character is moved from the ASCII digits to the
                // digit range that starts at tmpZero; '7' becomes '７' when tmpZero is '０'.
                array[i] = (char)(array[i] - 48 + tmpZero);
                // The last character is never replaced by a space, so a value of 0 still shows one
                // zero.
                if (i == array.Length - 1) break;

                // isZero stays true only while the mapped characters are zero, so zeros after the
                // first nonzero digit are kept.
                if (array[i] == tmpZero && isZero)
                {
                    array[i] = spaceStr;
                    valueZeroCount++;
                }
                else
                {
                    isZero = false;
                }
            }

            valueStr = new string(array);

            return valueStr;
        }

        // 初期化関連
        void init_make_display(byte[] adr)
        {
            // Points make_display at a code table, restarts at its first byte and hides the
            // cursor. Update then calls make_display once per frame until code 255 clears
            // flg_make_display.
            mess_adr = adr;
            mess_cnt = 0;
            flg_make_display = 1;
            font_y = 0;
            cursor_visible = false;
            font_now = 0;
            button_visible = false;

            // When mess_sts bit 1 is set, m_disable_command becomes 2; each finished enemy think
            // step in mc_update lowers it by one.
            if ((mess_sts & 1) != 0)
            {
                m_disable_command = 2;
            }
        }

        // 文字描画処理
        void make_display()
        {
            // mess_sts bit 128 stops all message output at once.
            if ((mess_sts & 128) != 0)
            {
                flg_make_display = 0;
                return;
            }
            if (mess_adr == null)
            {
                flg_make_display = 0;
                return;
            }

            // Each call handles exactly one code byte. Codes 2, 3 and 8 are only skipped, code 1
            // opens an 8x3 window, and code 255 ends the table.
            int adr_status = mess_adr[mess_cnt];
            switch (adr_status)
            {
                case 0: // 縦行追加
                    {
                        make_tate();
                        mess_cnt++;
                        break;
                    }
                case 1: // ウィンドウ作成
                    {
                        make_wind(3);
                        mess_cnt++;
                        break;
                    }
                case 2:
                    {
                        mess_cnt++;
                        break;
                    }
                case 3:
                    {
                        mess_cnt++;
                        break;
                    }
                case 4: // 空文字にクリアするの
                    {
                        windwk[0].str[font_y] = string.Empty;
                        mess_cnt++;
                        break;
                    }
                case 5:
                    {
                        make_com_disp();
                        mess_cnt++;
                        break;
                    }
                case 6:
                    {
                        make_combat_mess_disp();
                        mess_cnt++;
                        break;
                    }
                case 7: // ウィンドウ閉じ
                    {
                        wind_close();
                        mess_cnt++;
                        break;
                    }
                case 8:
                    {
                        mess_cnt++;
                        break;
                    }
                case 9: // フォーメーション名出力
                    {
                        make_form_name(my_siki.ssiki_form);
                        mess_cnt++;
                        break;
                    }
                case 255: // 終了
                    {
                        flg_make_display = 0;
                        mess_cnt++;
                        break;
                    }

            }
            // Records the message number shown, after every code byte.
            mess_no2 = mess_no;
        }

        // 縦行追加
        void make_tate()
        {
            // font_y moves down before the new row is cleared, so earlier rows are kept; font_y +
            // 1 must stay within str.
            font_y++;
            windwk[0].str[font_y] = string.Empty;
        }

        // ウィンドウ表示
        void init_wind(int wno, int type, int yoko, int tate)
        {
            // disp_cnt, disp_tate, font_y and wind_visible are shared fields, so any call changes
            // them, whichever window is passed. The window is yoko*40+8 pixels wide and tate*40
            // tall, centered on x 480 with its top at y 52; its frame extends 16 pixels past each
            // edge.
            disp_cnt = yoko;
            disp_tate = tate;
            font_y = 0;
            for (int i = 0; i < windwk[wno].str.Length; i++)
            {
                windwk[wno].str[i] = string.Empty;
            }

            for (int i = 0; i < windwk[wno].font_col.Length; i++)
            {
                windwk[wno].font_col[i] = font_normal;
            }

            windwk[wno].y = 52;
            windwk[wno].w = disp_cnt * 40 + 8;
            windwk[wno].h = disp_tate * 40;
            // For yoko 8 and tate 3: w is 328, h is 120, x is 480-164=316, and the frame is placed
            // at (300, 36) with size 360x152.
            windwk[wno].x = (int)(480f - windwk[wno].w / 2);

            wind_visible = false;
            windwk[wno].type = type;

            windwk[wno].wind[type].SetPos(
                windwk[wno].x - 16,
                windwk[wno].y - 16
            );
            windwk[wno].wind[type].SetSize(
                windwk[wno].w + 32,
                windwk[wno].h + 32
            );
            windwk[wno].wind[type].SetVisible(wind_visible);
        }

        // Window設定
        void make_wind(int tate)
        {
            // make_wind always uses 8 columns; only the row count varies.
            make_wind2(8, tate);
        }
        void make_wind2(int yoko, int tate)
        {
            // Reuses window 0's current type, makes it visible, and sets key_wait_force to 4.
            init_wind(0, windwk[0].type, yoko, tate);
            wind_visible = true;
            windwk[0].wind[windwk[0].type].SetVisible(wind_visible);
            key_wait_force = 4;
        }

        void wind_close()
        {
            // Removes the touch areas before hiding the window and resets the scroll position, so
            // no touch input reaches a window that is no longer shown.
            remove_touch();
            m_scroll_y = 0;
            wind_visible = false;
            windwk[0].wind[windwk[0].type].SetVisible(wind_visible);
            key_wait_force = 4;
        }
    }
}
