/*
 * Runs the mass-combat text window and the enemy's tactic script. set_fontwk pushes a string onto
 * the fontwk stack of active text sources and update_fontwk saves the live cursor into the top
 * slot. Each frame font_1_type draws characters into windwk[0].str[font_y] and sends each
 * '$'+two-hex-digit control code through font_code_tbl_proc, whose handlers insert numbers or
 * names, wait, page, scroll or change windows. When a source ends, del_fontwk pops back to the
 * outer one. battle_ene_think interprets the mc_battle_think bytecode from program counter tadr,
 * and when effects are still running it suspends on a stack of saved addresses and resumes on a
 * later call.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

namespace MassCombat
{
	public partial class MCMain
	{
        /// <summary>
        /// Builds the tactics list window with one row per entry of my_siki.ssiki_com, for
        /// disp_tate rows. font_now is set to the row whose command equals com_adr.no, so the
        /// cursor lands on the current choice. Each row gets its localized name and, for small
        /// counts, the remaining count. It is grayed out when it has no uses left or when
        /// my_com_use_chk rejects it. make_tate is called once per row, the same call the $24
        /// line-break code makes.
        /// </summary>
        private void make_com_disp()
        {
            int i;
            int j;
            int num;

            make_wind2(8, disp_tate);

            for (j = 0; j < disp_tate; j++)
            {
                i = my_siki.ssiki_com[j];

                if (i == com_adr.no)
                {
                    font_now = j;
                }

                // The command number is mapped to a menu sort id, and text lookups are 1-based,
                // hence sortId + 1.
                int sortId = MenuManager.Instance.GetTacticsMenuSortId(i);

                windwk[0].str[font_y] += MenuListText.GetText(MenuListText.Category.TacticsName, sortId + 1);

                num = my_siki.ssiki_comcnt[j];

                if (num < 10)
                {
                    windwk[0].str[font_y] += "　";
                    windwk[0].str[font_y] += num;
                }

                // Clears the 0x7c bit field of font_sts and stores 8 in it, the same pattern
                // make_form_name and make_cmd_name use.
                font_sts &= ~0x7c;
                font_sts |= 8;

                // With the debug flag on, every count except 255 is forced to 1 in the live data,
                // so the zero-count graying below never applies to those rows.
                if (DebugMenu.m_debug_mc_cmd_full && my_siki.ssiki_comcnt[j] != 255)
                {
                    my_siki.ssiki_comcnt[j] = 1;
                }

                // A zero count always grays the row. Otherwise the command is checked only when
                // the first own unit has any of bits 0x20, 0x40 or 0x80 (224) set in uflg.
                if (my_siki.ssiki_comcnt[j] == 0)
                {
                    windwk[0].font_col[font_y] = Color.gray;
                }
                else if ((my_unit[0].uflg & 224) != 0)
                {
                    if (my_com_use_chk(i) != 0)
                    {
                        windwk[0].font_col[font_y] = Color.gray;
                    }
                }

                make_tate();
            }
        }

        /// <summary>
        /// Starts typing the current battle message unless mess_no is MESS_NON. The string is
        /// pushed as a new source, the per-character delay is reset, and flg_font_1_type = 1 lets
        /// font_1_type begin on its next call.
        /// </summary>
        private void make_combat_mess_disp()
        {
            if (mess_no != MESS_NON)
            {
                set_fontwk(mess_data[mess_no]);
                disp_data_init2();
                mwk2 = 0x2100;
                font_sts &= ~0x7c;
                flg_font_1_type = 1;
            }
        }

        /// <summary>
        /// Pushes adr as the active text source and resets the live cursor (font_adr, font_start,
        /// font_end, font_sts) to the start of it. The outer source's cursor must already be in
        /// slot 0 so it can resume after del_fontwk. The check here saves it only when slot 0's
        /// start differs from the live one.
        /// </summary>
        private void set_fontwk(string adr)
        {
            if (fontwk[0].font_start != font_start)
            {
                update_fontwk();
            }

            for (int i = 0; i < fontwk_cnt; i++)
            {
                fontwk[i + 1] = fontwk[i];
            }

            font_adr = fontwk[0].font_adr = adr;
            font_start = fontwk[0].font_start = 0;
            font_end = fontwk[0].font_end = adr.Length;
            font_sts = fontwk[0].font_sts = 0;

            // fontwk_cnt is the stack depth. del_fontwk lowers it, and font_1_type stops typing
            // once it reaches 0.
            fontwk_cnt++;
            flg_font_1_type = 1;

            // 언어가 일본어가 아닌 경우 폭을 미리 계산해둔다.
            if (GameCore.m_userProfile.language != (int)ScriptData_Common.Language.Japanese)
            {
                // For non-Japanese text the window width is measured ahead of time from the whole
                // string, control codes included.
                font_max_width = calc_max_width(adr);
            }
        }

        /// <summary>
        /// Returns the widest line segment of str in dots, measured with GS.StrDotE plus a 16-dot
        /// margin. A segment is flushed at each code 24, 26, 2D, 2E or 2F. Codes that insert text
        /// at run time count as eight placeholder characters, and all other codes count as nothing.
        /// Characters after the last flushing code are never measured, so a string with no flushing
        /// code returns 0.
        /// </summary>
        private int calc_max_width(string str)
        {
            StringBuilder sb = new StringBuilder();
            int width = 0;

            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '$')
                {
                    // set_fontwk assigns font_adr before calling this, so on that path the two
                    // code digits come from the same string as str. Skipping two digits here plus
                    // the loop's i++ passes the whole code. For example, in "ab$24cd" index 2
                    // reads "24" and scanning resumes at 'c'.
                    string next_code = font_adr.Substring(i + 1, 2);
                    i += 2;

                    // 대화창 자동조정이 필요한 폰트코드 판정
                    switch (Convert.ToInt32(next_code, 16))
                    {
                        case 0x24:
                        case 0x26:
                        case 0x2d:
                        case 0x2e:
                        case 0x2f:

                            // 지금까지의 문자열의 폭과 비교해서 대화창 폭 갱신
                            width = Mathf.Max(width, (int)GS.StrDotE(sb.ToString()) + 16);
                            sb = new StringBuilder();
                            break;

                        // 폰트코드의 종류에 따라 대응하는 캐릭터를 몇 글자 더해서 대화창 폭에 영향을 끼치게 만든다.
                        case 0x27: case 0x28: case 0x29: case 0x2a:
                        case 0x2b: case 0x2c:
                        case 0x30: case 0x31: case 0x38:
                        case 0x39: case 0x3c:
                        case 0x42: case 0x43: case 0x44:
                        case 0x46:
                            // Eight wide placeholder letters stand in for a name or number whose
                            // real text is only known when the code runs.
                            sb.Append("XXXXXXXX");
                            break;
                    }
                }
                else
                {
                    sb.Append(str[i]);
                }
            }

            return width;
        }

        /// <summary>
        /// Saves the live cursor into the top stack slot. Callers do this right before set_fontwk
        /// so the outer string resumes just after the code that started the nested one.
        /// </summary>
        private void update_fontwk()
        {
            fontwk[0].font_adr = font_adr;
            fontwk[0].font_start = font_start;
            fontwk[0].font_end = font_end;
            fontwk[0].font_sts = font_sts;
        }

        /// <summary>
        /// Pops the top source by shifting the slots above it down one, then reloads the live
        /// cursor from the new top. The count is clamped so popping an empty stack leaves it at 0.
        /// </summary>
        private void del_fontwk()
        {
            for (int i = 0; i < fontwk_cnt - 1; i++)
            {
                fontwk[i] = fontwk[i + 1];
            }

            font_adr = fontwk[0].font_adr;
            font_start = fontwk[0].font_start;
            font_end = fontwk[0].font_end;
            font_sts = fontwk[0].font_sts;

            fontwk_cnt = Mathf.Max(fontwk_cnt - 1, 0);
        }

        private void disp_data_init2()
        {
            font_mask = 0;
            disp_data_init3();
        }

        /// <summary>
        /// Resets the per-character delay. font_1_type counts font_1_wait up to font_1_wait1 before
        /// drawing: with 1, a frame that raises the counter from 0 to 1 returns, and the next frame
        /// resets it and draws, so characters go out every other frame.
        /// </summary>
        private void disp_data_init3()
        {
            font_1_wait = 0;
            font_1_wait1 = 1;
        }

        private void disp_data_init4()
        {
            // Sets the 0x7c bit field of font_sts to 4, where the other callers store 8.
            font_sts &= ~0x7c;
            font_sts |= 4;
        }

        /// <summary>
        /// Per-frame typing step. While a wait set by a control code is still running, or during
        /// the every-other-frame delay, the step returns early, unless bit 0 of font_wait_sts is
        /// clear and a key is pressed, which cuts the wait short. After that it processes control
        /// codes and draws characters until a wait, the end of a source, or the one-step-per-frame
        /// limit.
        /// </summary>
        private void font_1_type()
        {
            bool flag = false;

            if (font_wait > 0)
            {
                font_wait--;

                if ((font_wait_sts & 1) == 0)
                {
                    if (isAnyKey())
                    {
                        font_wait = 0;
                        flag = true;
                    }
                }

                if (!flag)
                {
                    return;
                }
            }
            else
            {
                if (font_1_wait < font_1_wait1)
                {
                    font_1_wait++;

                    if ((font_wait_sts & 1) == 0)
                    {
                        if (isAnyKey())
                        {
                            font_wait = 0;
                            flag = true;
                        }
                    }

                    if (!flag)
                    {
                        return;
                    }
                }

                font_1_wait = 0;
            }

            while (true)
            {
                font_code_chg();

                // A control code asked for a wait, so drawing stops for this frame and font_start
                // still points where the next frame continues.
                if (font_wait > 0)
                {
                    return;
                }
                else if (mwk1 != 0)
                {
                    del_fontwk();

                    if (fontwk_cnt <= 0)
                    {
                        flg_font_1_type = 0;
                    }
                    return;
                }

                font_1_disp();

                // The whole source has been drawn, so it is popped and the outer string resumes at
                // its saved cursor.
                if (font_start >= font_end)
                {
                    del_fontwk();

                    if (fontwk_cnt <= 0)
                    {
                        flg_font_1_type = 0;
                    }
                    return;
                }
                else
                {
                    // The info message is drawn all at once by looping within the same frame.
                    // Otherwise flg_font_1_type == 1 limits typing to one step per frame, and any
                    // other nonzero value keeps looping.
                    if (mess_no == MESS_INFO)
                    {
                        continue;
                    }
                    else
                    {
                        if (flg_font_1_type == 1)
                        {
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Draws the character that font_code_chg found at font_type1. It then peeks at the next
        /// character and, unless that is '$', also draws it and advances font_start. One step can
        /// therefore draw two characters: for "ABCD", step one draws "AB" and leaves font_start at
        /// 2.
        /// </summary>
        private void font_1_disp()
        {
            windwk[0].str[font_y] += font_adr.Substring(font_type1, 1);

            if (font_type1 + 1 < font_adr.Length)
            {
                string chk = font_adr.Substring(font_type1 + 1, 1);

                if (chk != "$")
                {
                    windwk[0].str[font_y] += chk;
                    font_start++;
                }
            }
        }

        private void font_mess_disp(string str)
        {
            windwk[0].str[font_y] += str;
        }

        /// <summary>
        /// Moves font_start forward through control codes until it reaches a printable character,
        /// and records that character's index in font_type1. font_start must be below the string
        /// length, which font_1_type ensures by popping once font_start reaches font_end. A handler
        /// that sets font_wait or mwk1 stops the loop early.
        /// </summary>
        private void font_code_chg()
        {
            bool flg_loop = true;

            while (flg_loop)
            {
                flg_loop = false;

                // An empty source is treated as finished at once (mwk1 = 1), so it is popped
                // without indexing into it.
                if (font_adr.Length == 0)
                {
                    mwk1 = 1;
                    return;
                }

                mwk1 = 0;

                if (font_adr[font_start] == '$')
                {
                    font_code_tbl();

                    if (font_wait > 0)
                    {
                        break;
                    }
                    else if (mwk1 != 0)
                    {
                        break;
                    }
                    else
                    {
                        flg_loop = true;
                    }
                }
                else if (font_adr[font_start] == '　' && (font_sts & 0x10) != 0)
                {
                    mwk1++;
                }
                else
                {
                    font_type1 = font_start;
                    font_start++;
                }
            }
        }

        /// <summary>
        /// Parses the control code at font_start: '$' followed by two hex digits, for example "$2E"
        /// gives 0x2E. "$$" moves font_start past the first '$' so the digits after the second are
        /// read. Returns -1 when font_start is not on '$'. Convert.ToInt32 throws on non-hex
        /// digits.
        /// </summary>
        private int get_code()
        {
            int code = -1;

            if (font_adr[font_start] == '$')
            {
                if (font_adr[font_start + 1] == '$')
                {
                    font_start++;
                }

                string str = font_adr.Substring(font_start + 1, 2);

                code = Convert.ToInt32(str, 16);
            }

            return code;
        }

        private void font_code_tbl()
        {
            int code = get_code();

            font_code_tbl_proc(code);
        }

        /// <summary>
        /// Handlers must move font_start past their code, usually 3 characters, or 6 for codes that
        /// read a second "$xx" code as an argument. Codes that wait leave font_start in place so
        /// the same code runs again on a later frame.
        /// </summary>
        private void font_code_tbl_proc(int code)
        {
            switch (code)
            {
                case 0x24://'$'
                    font_ckaigyou();
                    break;
                case 0x25://'%'
                    font_cwait();
                    break;
                case 0x26://'&'
                    font_cwind();
                    break;
                case 0x27://'
                    font_csname();
                    break;
                case 0x28://(
                    font_cucnt();
                    break;
                case 0x29://)
                    font_cudead();
                    break;
                case 0x2A://*
                    font_cuok();
                    break;
                case 0x2B://+
                    font_cform();
                    break;
                case 0x2C://,
                    font_ccom();
                    break;
                case 0x2D://-
                    font_scroll();
                    break;
                case 0x2E://.
                    font_cend();
                    break;
                case 0x2F:
                    font_cpage();
                    break;
                case 0x30://0
                    font_cuokchk();
                    break;
                case 0x31://1
                    font_cucnt2();
                    break;
                case 0x32://2
                    font_csound_set();
                    break;
                case 0x33://3
                    font_csound_min();
                    break;
                case 0x34://4
                    font_csound_mout();
                    break;
                case 0x35://5
                    font_csound_cout();
                    break;
                case 0x36://6
                    font_cefect_set();
                    break;
                case 0x37://7
                    font_cpush_wait2(3, true);
                    break;
                case 0x38://8
                    font_cgift();
                    break;
                case 0x39://9
                    font_csname2();
                    break;
                case 0x3a://:
                    font_cwait();
                    break;
                case 0x3b:// ;
                    font_csw();
                    break;
                case 0x3c://<
                    font_csname3();
                    break;
                case 0x3d:// =
                    font_csound_cin();
                    break;
                case 0x3e:// >
                    font_cwind_sp();
                    break;
                case 0x3f:// ?
                    font_cfixchr();
                    break;
                case 0x40: // @
                    font_cwind_dn();
                    break;
                case 0x41: // A
                    font_ccount();
                    break;
                case 0x42: // B
                    font_cmcom();
                    break;
                case 0x43: // C
                    font_ctspcnt();
                    break;
                case 0x44: // D
                    font_ctscnt();
                    break;
                case 0x45: // E
                    font_cpush_wait2(3, false);
                    break;
                case 0x46: // F
                    font_cfname();
                    break;
                case 0x47: // G
                    // Appends fixed text directly to the current row and skips the 3-character
                    // code.
                    windwk[0].str[font_y] += "\\x" + '<';
                    font_start += 3;
                    break;
                // Unknown codes are skipped without effect so typing continues.
                default:
                    font_cnon();
                    break;
            }
        }

        private void font_cnon()
        {
            font_start += 3;
        }

        /// <summary>
        /// Skips the code and sets mwk1, which makes font_code_chg stop and font_1_type pop this
        /// source.
        /// </summary>
        private void font_cend()
        {
            font_start += 3;
            mwk1 = 1;
        }

        private void font_ckaigyou()
        {
            make_tate();
            font_start += 3;
        }

        /// <summary>
        /// Reads the argument code after "$25" or "$3A" and halves it twice with a floor of 1
        /// frame. For "$25$10": 16 becomes 8 in wait_calc and then 4, so 4 frames. For "$25$00": 0
        /// becomes 1 and then 0, which is raised back to 1.
        /// </summary>
        private void font_cwait()
        {
            font_start += 3;
            font_wait = Mathf.Max(wait_calc(get_code()) / 2, 1);
            font_start += 3;
        }

        /// <summary>
        /// Halves val, truncating toward zero, with a minimum result of 1. For example, 5 gives 2
        /// and 0 or 1 gives 1.
        /// </summary>
        private int wait_calc(int val)
        {
            float temp0 = val / 2f;
            val = Mathf.Max((int)temp0, 1);
            return val;
        }

        /// <summary>
        /// Takes the window type from the argument code and builds the window with make_wind(3)
        /// before skipping the argument.
        /// </summary>
        private void font_cwind()
        {
            font_start += 3;
            set_wind_type(get_code());
            make_wind(3);
            font_start += 3;
        }


        /// <summary>
        /// Keeps the raw type in type_old and reduces it to three styles: 0 and 2 give 0, 1 and 3
        /// give 1, and any other value, including -1, gives 2.
        /// </summary>
        private void set_wind_type(int type)
        {
            windwk[0].type_old = type;

            switch (type)
            {
                case 0:
                case 2:
                    windwk[0].type = 0;
                    break;
                case 1:
                case 3:
                    windwk[0].type = 1;
                    break;
                default:
                    windwk[0].type = 2;
                    break;
            }
        }

        /// <summary>
        /// Bit 0 of mess_sts picks the side for this message: 0 for own values, 1 for the enemy's.
        /// The count and name codes below follow the same rule.
        /// </summary>
        private void font_csname()
        {
            int type = mess_sts & 1;

            make_siki_name2(type);
        }

        /// <summary>
        /// Skips the code and saves the cursor after it, then pushes the side's commander name as a
        /// nested source. Setting bit 0x10 makes a full-width space end the name. font_wait = 1
        /// ends this frame, so the name starts typing on the next one.
        /// </summary>
        private void make_siki_name2(int type)
        {
            // Type 0 reads my_siki.ssiki_no1 and any other value reads ene_siki.ssiki_no1, and
            // get_npc_name then fills npc_name from that number.
            siki_name_get(type);
            font_start += 3;
            update_fontwk();

            set_fontwk(npc_name);
            font_sts |= 16;
            font_wait = 1;
        }

        private void siki_name_get(int type)
        {
            int no;

            if (type == 0)
            {
                no = my_siki.ssiki_no1;
            }
            else
            {
                no = ene_siki.ssiki_no1;
            }

            get_npc_name(no);
        }

        /// <summary>
        /// Fills npc_name for an NPC number. For a hero it uses the party's hero name and falls
        /// back to the script table when that is null. Number 255 uses tbl_bsiki_name, and any
        /// other number is looked up by language. Full-width underscores become plain spaces.
        /// </summary>
        private void get_npc_name(int no)
        {
            if (IsHero(no))
            {
                npc_name = GameCore.m_partyWork._hero_name;

                if (npc_name == null)
                {
                    npc_name = GameCore.m_scriptDrive.data.npcName[no, GetLang()];
                }
            }
            else if (no == 255)
            {
                npc_name = tbl_bsiki_name[GetLang()];
            }
            else
            {
                npc_name = GameCore.m_scriptDrive.data.npcName[no, GetLang()];
            }

            npc_name = npc_name.Replace('＿', ' ');
        }

        /// <summary>
        /// Appends the side's unit count minus its uesc_cnt and uok_cnt, formatted with "00". For
        /// example, 20 - 3 - 2 gives 15.
        /// </summary>
        private void font_cucnt()
        {
            int val;

            if ((mess_sts & 1) == 0)
            {
                val = my_ucnt - my_usts.uesc_cnt - my_usts.uok_cnt;
            }
            else
            {
                val = ene_ucnt - ene_usts.uesc_cnt - ene_usts.uok_cnt;
            }

            windwk[0].str[font_y] += val_str(val, "00");
            font_start += 3;
        }

        private void font_cudead()
        {
            int val;

            if ((mess_sts & 1) == 0)
            {
                val = my_usts.udead_cnt;
            }
            else
            {
                val = ene_usts.udead_cnt;
            }

            windwk[0].str[font_y] += val_str(val, "00");
            font_start += 3;
        }

        private void font_cuok()
        {
            int val;

            if ((mess_sts & 1) == 0)
            {
                val = my_usts.uok_cnt;
            }
            else
            {
                val = ene_usts.uok_cnt;
            }

            windwk[0].str[font_y] += val_str(val, "00");
            font_start += 3;
        }

        /// <summary>
        /// The argument code picks the side in the reverse of the mess_sts convention: 0 reads the
        /// enemy's formation and any other value reads its own. The 6-character code is skipped and
        /// the cursor saved before the formation name is pushed.
        /// </summary>
        private void font_cform()
        {
            font_start += 3;
            int atk_no;

            if (get_code() == 0)
            {
                atk_no = ene_siki.ssiki_form;
            }
            else
            {
                atk_no = my_siki.ssiki_form;
            }

            font_start += 3;
            update_fontwk();
            make_form_name(atk_no);
        }

        private void make_form_name(int no)
        {
            // Formation number 30 shares the text of formation 5. Names are fetched with a 1-based
            // index.
            if (no == 30)
            {
                no = 5;
            }

            set_fontwk(MenuListText.GetText(MenuListText.Category.FormName, no + 1));
            mwk2 = 0x2100;
            font_sts &= ~0x7c;
            font_sts |= 8;
        }

        /// <summary>
        /// Here a nonzero argument selects its own command and 0 selects the enemy's.
        /// </summary>
        private void font_ccom()
        {
            font_start += 3;
            int atk_no;

            if (get_code() != 0)
            {
                atk_no = my_com.cmno;
            }
            else
            {
                atk_no = ene_com.cmno;
            }

            font_start += 3;
            update_fontwk();
            make_cmd_name(atk_no);
        }

        private void make_cmd_name(int no)
        {
            int sortId = MenuManager.Instance.GetTacticsMenuSortId(no);

            set_fontwk(MenuListText.GetText(MenuListText.Category.TacticsName, sortId + 1));
            mwk2 = 0x2100;
            font_sts &= ~0x7c;
            font_sts |= 8;
        }

        /// <summary>
        /// Runs in two passes. The first pass only sets a wait and font_1st, leaving font_start on
        /// the code, so the code is read again at least one frame later. The second pass empties
        /// every row, returns to row 0, clears font_1st and skips the code.
        /// </summary>
        private void font_cpage()
        {
            if (font_1st == 0)
            {
                font_wait = 1;
                font_1st = 1;
            }
            else
            {
                font_y = 0;
                for (int i = 0; i < windwk[0].str.Length; i++)
                {
                    windwk[0].str[i] = String.Empty;
                }
                font_1st = 0;
                font_start += 3;
            }
        }

        /// <summary>
        /// Scrolls up one row in steps. The first pass waits, then each later pass moves m_scroll_y
        /// by -20 with a wait while it is above -40 (0, -20, -40). At -40 it resets the offset,
        /// moves rows 1-3 up into rows 0-2 and skips the code. windwk[0].str must hold at least 4
        /// rows.
        /// </summary>
        private void font_scroll()
        {
            if (font_1st == 0)
            {
                font_wait = 1;
                font_1st = 1;
            }
            else
            {
                if (m_scroll_y > -40)
                {
                    font_wait = 1;
                    m_scroll_y -= 20;
                }
                else
                {
                    font_1st = 0;
                    m_scroll_y = 0;

                    for (int i = 0; i < 3; i++)
                    {
                        windwk[0].str[i] = windwk[0].str[i + 1];
                    }

                    font_start += 3;
                }
            }
        }

        /// <summary>
        /// If the side's uok_cnt is zero this acts as the end code and closes the source, hiding
        /// the rest of it. Otherwise it is skipped.
        /// </summary>
        private void font_cuokchk()
        {
            int count;

            if ((mess_sts & 1) == 0)
            {
                count = my_usts.uok_cnt;
            }
            else
            {
                count = ene_usts.uok_cnt;
            }

            if (count == 0)
            {
                font_cend();
            }
            else
            {
                font_start += 3;
            }
        }

        /// <summary>
        /// The argument picks one of four counts, each with the side's uesc_cnt removed: 0 and 2
        /// are enemy, 1 and 3 are own. Any other argument prints 0.
        /// </summary>
        private void font_cucnt2()
        {
            int val = 0;

            font_start += 3;

            switch (get_code())
            {
                case 0:
                    val = ene_ucnt - ene_usts.uesc_cnt;
                    break;
                case 1:
                    val = my_ucnt - my_usts.uesc_cnt;
                    break;
                case 2:
                    val = ene_ucnt1 - ene_usts.uesc_cnt;
                    break;
                case 3:
                    val = my_ucnt1 - my_usts.uesc_cnt;
                    break;
            }

            windwk[0].str[font_y] += val_str(val, "00");
            font_start += 3;
        }

        private void font_csound_set()
        {
            font_start += 3;

            int no = get_code();
            // Plays the BGM numbered argument + 1.
            SoundManager.PlayBGM(no + 1);

            font_start += 3;
        }

        private void font_csound_min()
        {
            font_start += 3;
        }

        private void font_csound_mout()
        {
            SoundManager.StopBGM();
            font_start += 3;
        }

        private void font_csound_cout()
        {
            SoundManager.StopBGM();
            font_start += 3;
        }

        private void font_csound_cin()
        {
            SoundManager.StopBGM();
            font_start += 3;
        }

        private void font_cefect_set()
        {
            font_start += 3;

            int no = get_code();
            sound_efect1(no);

            font_start += 3;
        }

        /// <summary>
        /// Waits for a key press before font_start moves past the code by val. Until then font_wait
        /// = 1, so the code runs again each frame and re-checks the key. When key_proc is 20 it
        /// only waits. When disp_btn is false no prompt button is shown. For example, with x = 100
        /// and w = 200 the button is at x = 260.
        /// </summary>
        private void font_cpush_wait2(int val, bool disp_btn)
        {
            if (key_proc == 20)
            {
                font_wait = 1;
            }
            else
            {
                if (isAnyKey())
                {
                    sound_click();
                    button_visible = false;
                    font_start += val;
                }
                else
                {
                    button_visible = disp_btn;
                    button_x = windwk[0].x + windwk[0].w - 40;
                    button_y = windwk[0].y + windwk[0].h + 40 - 16;
                    font_wait = 1;
                }
            }
        }

        /// <summary>
        /// twk1 values from MC_FUKU_X upward name formation twk1 - MC_FUKU_X, and lower values name
        /// a tactic. The text is appended straight to the row instead of being pushed as a source.
        /// </summary>
        private void font_cgift()
        {
            if (twk1 >= MC_FUKU_X)
            {
                int var = twk1 - MC_FUKU_X;

                windwk[0].str[font_y] += MenuListText.GetText(MenuListText.Category.FormName, var + 1);
            }
            else
            {
                int sortId = MenuManager.Instance.GetTacticsMenuSortId(twk1);
                windwk[0].str[font_y] += MenuListText.GetText(MenuListText.Category.TacticsName, sortId + 1);
            }

            font_start += 3;
        }

        private void font_csname2()
        {
            font_start += 3;
            // (arg + 1) & 1 turns argument 0 into type 1 (enemy) and argument 1 into type 0 (own).
            // This name is pushed without bit 0x10, so a full-width space does not end it, unlike
            // font_csname3.
            int type = ((get_code() + 1) & 1);
            siki_name_get(type);

            font_start += 3;
            update_fontwk();

            set_fontwk(npc_name);
            font_wait = 1;
        }

        private void font_csname3()
        {
            font_start += 3;
            int type = ((get_code() + 1) & 1);

            make_siki_name2(type);
        }

        private void font_csw()
        {
            // Plays sound effect 64 and waits wait_calc(2), which is 1 frame.
            sound_efect1(64);
            font_wait = wait_calc(2);
            font_start += 3;
        }

        private void font_cwind_sp()
        {
            font_start += 3;
            set_wind_type(get_code());
            make_wind(7);
            font_start += 3;
        }

        /// <summary>
        /// Consumes the code and its argument, 6 characters in all, with no other effect.
        /// </summary>
        private void font_cfixchr()
        {
            font_start += 3;

            int no = get_code();

            font_start += 3;
        }

        private void font_cwind_dn()
        {
            font_start += 3;
            set_wind_type(get_code());
            // disp_cnt is set to 14 and passed to make_wind2 together with 3.
            disp_cnt = 14;
            make_wind2(disp_cnt, 3);
            font_start += 3;
        }

        private void font_ccount()
        {
            int count;

            if ((mess_sts & 1) == 0)
            {
                count = my_count_down;
            }
            else
            {
                count = ene_count_down;
            }

            // Prints the stored countdown plus one with three digits, so a stored 0 shows as 1.
            count++;

            windwk[0].str[font_y] += val_str(count, "000");
            font_start += 3;
        }

        private void font_cmcom()
        {
            int atk_no;

            if ((mess_sts & 1) == 0)
            {
                atk_no = my_com.cmno;
            }
            else
            {
                atk_no = ene_com.cmno;
            }

            font_start += 3;
            update_fontwk();
            make_cmd_name(atk_no);
        }

        private void font_ctspcnt()
        {
            int tsp;

            // Prints the product of bt_flg0[21] and bt_flg0[22] with three digits.
            tsp = bt_flg0[21] * bt_flg0[22];

            windwk[0].str[font_y] += val_str(tsp, "000");
            font_start += 3;
        }

        private void font_ctscnt()
        {
            int tsp;

            tsp = bt_flg0[20];

            windwk[0].str[font_y] += val_str(tsp, "000");
            font_start += 3;
        }

        /// <summary>
        /// Returns the commander title for the highest of the 8 _combat_ope2 values. The strict
        /// &lt; keeps the lowest index on ties, so {5, 9, 9, ...} gives index 1 and title 2.
        /// </summary>
        public static string GetCommanderTitle()
        {
            int best_no = 0;
            int best_val = GameCore.m_partyWork._combat_ope2[best_no];

            for (int i = 1; i < 8; i++)
            {
                if (best_val < GameCore.m_partyWork._combat_ope2[i])
                {
                    best_val = GameCore.m_partyWork._combat_ope2[i];
                    best_no = i;
                }
            }

            return MenuListText.GetText(MenuListText.Category.CommanderTitle, best_no + 1);
        }

        private void font_cfname()
        {
            // Skips the code, saves the cursor and pushes the title as a nested source, then sets
            // the 0x7c field of font_sts to 4 for it.
            font_start += 3;

            update_fontwk();
            set_fontwk(GetCommanderTitle());

            disp_data_init4();
        }

        //------------------------------------------------------------------

        public void StartMessage(int no, int opt = 0)
        {
            // Message 23 is replaced by the result of com34_mess_chk for the command of the side
            // that bit 0 of mess_sts selects.
            if (no == 23)
            {
                if ((mess_sts & 1) != 0)
                {
                    no = com34_mess_chk(1, ene_com.cmno);
                }
                else
                {
                    no = com34_mess_chk(1, my_com.cmno);
                }
            }

            mess_no = no;

            // opt 1 uses the second combat display table, and every other value uses the own/enemy
            // message table.
            if (opt == 1)
            {
                init_make_display(mc_combat_mess_disp_tbl2);
            }
            else
            {
                init_make_display(mc_my_ene_mess_disp_tbl);
            }
        }

        public bool IsMessageEnd()
        {
            // Messages count as finished once the display sequence has cleared flg_make_display.
            return flg_make_display == 0;
        }

        public void CloseMessage()
        {
            wind_close();
        }

        public void EffectPause(bool sw)
        {
            m_effect_pause = sw;
        }

        public bool isEffectPause()
        {
            return m_effect_pause;
        }

        public void CommandSet(int cno, bool is_player)
        {
            // The command number is stored as both the number and the slot. The side is then
            // passed as 0 for the player and 1 for the enemy, the values bcode00 also uses.
            com_adr.no = cno;
            com_adr.adr = cno;

            com_init_tbl(com_adr.no, is_player ? 0 : 1);
        }

        public bool IsPause()
        {
            return key_pause;
        }

        void InitializeMoralGauge()
        {
            // The gauge starts hidden. DispMoralGauge, UpdateMoralGauge and UpdateTimerIcon all
            // use m_moral_gauge directly, so they need this to have run first.
            m_moral_gauge = new MoralGauge();
            m_moral_gauge.Initialize();
            DispMoralGauge(false);
        }

        void ReleaseMoralGauge()
        {
            // The null check lets release run more than once or before initialization.
            if (m_moral_gauge != null)
            {
                m_moral_gauge.Release();
                m_moral_gauge = null;
            }
        }

        void UpdateTimerIcon()
        {
            // Timer icons are only pushed once a countdown is 3 or lower. Index 0 is own and 1 is
            // enemy.
            if (my_count_down <= 3)
            {
                m_moral_gauge.SetTimerIcon(0, my_count_down, my_timer_is_bomb);
            }

            if (ene_count_down <= 3)
            {
                m_moral_gauge.SetTimerIcon(1, ene_count_down, ene_timer_is_bomb);
            }
        }

        void UpdateMoralGauge()
        {
            m_moral_gauge.Update();
            m_moral_gauge.SetPlayerMoral(my_value, my_value1);
            m_moral_gauge.SetEnemyMoral(ene_value, ene_value1);
        }

        void DispMoralGauge(bool sw)
        {
            m_moral_gauge.m_obj.SetActive(sw);
        }

        /// <summary>
        /// Runs one step of the enemy script and returns 1 only when the step changed mess_no and
        /// started its display. It returns 0 at once when either side has no retu entries. If an
        /// earlier call was suspended, it resumes at the saved address on top of the sync stack.
        /// Otherwise it starts from the enemy's script start and records mess_no for the change
        /// check.
        /// </summary>
        private int  battle_ene_think()
        {
            int finishFlag = 0;

            if (my_retu_cnt == 0 || ene_retu_cnt == 0)
            {
                return 0;
            }

            // The sync stack is copied in from temp1 and back out after the run, so the resume
            // state survives between calls.
            for (int i = 0; i < 16; i++)
            {
                ene_think_sync_tadr[i] = temp1_ene_think_sync_tadr[i];
            }

            ene_think_sync_cnt = temp1_ene_think_sync_cnt;

            if (ene_think_sync_cnt > 0)
            {
                // Pops the saved address. For example, a stack holding [40] with count 1 resumes
                // at tadr 40 with count 0.
                tadr = ene_think_sync_tadr[ene_think_sync_cnt - 1];
                ene_think_sync_tadr[ene_think_sync_cnt - 1] = 0;
                ene_think_sync_cnt--;
            }
            else
            {
                mess_no2 = mess_no;
				// Script addresses are stored with the BATTLE_THINK base added, and subtracting it
				// gives the index into mc_battle_think. The jump opcodes convert targets the same
				// way.
				tadr = ene_siki.ssiki_tadr - BATTLE_THINK;
            }

            finishFlag = battle_ene_think_call();

            for (int i = 0; i < 16; i++)
            {
                temp1_ene_think_sync_tadr[i] = ene_think_sync_tadr[i];
            }

            temp1_ene_think_sync_cnt = ene_think_sync_cnt;

            return finishFlag;
        }

        /// <summary>
        /// Interpreter loop. Each opcode at tadr indexes battle_think_tbl, and its handler reads
        /// its own operands and moves tadr. Byte 255 ends the script.
        /// </summary>
        private int battle_ene_think_call()
        {
            int finishFlag = 0;

            ene_think_sync_cnt2 = ene_think_sync_cnt;

            while (true)
            {
				if (mc_battle_think [tadr] == 255) {
					break;
				}

                // If an effect is still playing, the current address is pushed before anything
                // runs, and execution resumes there on a later battle_ene_think call.
                if (!IsEffectEnd())
                {
                    ene_think_sync_tadr[ene_think_sync_cnt] = tadr;
                    ene_think_sync_cnt++;

                    return finishFlag;
                }
                else
                {
                    aiwk_code = mc_battle_think[tadr];
                    aiwk_aa = mc_battle_think[tadr + 1];

                    // An opcode with no handler skips one byte and logs the address and code so
                    // the loop still advances.
                    if (aiwk_code < battle_think_tbl.Count)
                    {
                        battle_think_tbl[aiwk_code]();
                    }
                    else
                    {
                        tadr++;
                        Debug.LogError("tadr = " + tadr + "cmd = " + aiwk_code.ToString("X2"));
                    }

                    // A handler that pushed onto the sync stack has suspended the script, so the
                    // loop stops.
                    if (ene_think_sync_cnt2 != ene_think_sync_cnt)
                    {
                        break;
                    }
                }
            }

            // Any message change during the run starts the combat message display, and the caller
            // is told with 1.
            if (mess_no != mess_no2)
            {
                init_make_display(mc_combat_mess_disp_tbl);
                finishFlag = 1;
            }

            return finishFlag;
        }

        /// <summary>
        /// The list position is the opcode, so entries must stay in order 0x00-0x5f, 96 handlers.
        /// Adding to or reordering the list changes what every script byte means.
        /// </summary>
        private void battle_think_code_setup()
        {
			battle_think_tbl = new List<System.Action>();
			battle_think_tbl.Add(bcode00);
			battle_think_tbl.Add(bcode01);
			battle_think_tbl.Add(bcode02);
			battle_think_tbl.Add(bcode03);
			battle_think_tbl.Add(bcode04);
			battle_think_tbl.Add(bcode05);
			battle_think_tbl.Add(bcode06);
			battle_think_tbl.Add(bcode07);
			battle_think_tbl.Add(bcode08);
			battle_think_tbl.Add(bcode09);
			battle_think_tbl.Add(bcode0a);
			battle_think_tbl.Add(bcode0b);
			battle_think_tbl.Add(bcode0c);
			battle_think_tbl.Add(bcode0d);
			battle_think_tbl.Add(bcode0e);
			battle_think_tbl.Add(bcode0f);
			battle_think_tbl.Add(bcode10);
			battle_think_tbl.Add(bcode11);
			battle_think_tbl.Add(bcode12);
			battle_think_tbl.Add(bcode13);
			battle_think_tbl.Add(bcode14);
			battle_think_tbl.Add(bcode15);
			battle_think_tbl.Add(bcode16);
			battle_think_tbl.Add(bcode17);
			battle_think_tbl.Add(bcode18);
			battle_think_tbl.Add(bcode19);
			battle_think_tbl.Add(bcode1a);
			battle_think_tbl.Add(bcode1b);
			battle_think_tbl.Add(bcode1c);
			battle_think_tbl.Add(bcode1d);
			battle_think_tbl.Add(bcode1e);
			battle_think_tbl.Add(bcode1f);
			battle_think_tbl.Add(bcode20);
			battle_think_tbl.Add(bcode21);
			battle_think_tbl.Add(bcode22);
			battle_think_tbl.Add(bcode23);
			battle_think_tbl.Add(bcode24);
			battle_think_tbl.Add(bcode25);
			battle_think_tbl.Add(bcode26);
			battle_think_tbl.Add(bcode27);
			battle_think_tbl.Add(bcode28);
			battle_think_tbl.Add(bcode29);
			battle_think_tbl.Add(bcode2a);
			battle_think_tbl.Add(bcode2b);
			battle_think_tbl.Add(bcode2c);
			battle_think_tbl.Add(bcode2d);
			battle_think_tbl.Add(bcode2e);
			battle_think_tbl.Add(bcode2f);
			battle_think_tbl.Add(bcode30);
			battle_think_tbl.Add(bcode31);
			battle_think_tbl.Add(bcode32);
			battle_think_tbl.Add(bcode33);
			battle_think_tbl.Add(bcode34);
			battle_think_tbl.Add(bcode35);
			battle_think_tbl.Add(bcode36);
			battle_think_tbl.Add(bcode37);
			battle_think_tbl.Add(bcode38);
			battle_think_tbl.Add(bcode39);
			battle_think_tbl.Add(bcode3a);
			battle_think_tbl.Add(bcode3b);
			battle_think_tbl.Add(bcode3c);
			battle_think_tbl.Add(bcode3d);
			battle_think_tbl.Add(bcode3e);
			battle_think_tbl.Add(bcode3f);
			battle_think_tbl.Add(bcode40);
			battle_think_tbl.Add(bcode41);
			battle_think_tbl.Add(bcode42);
			battle_think_tbl.Add(bcode43);
			battle_think_tbl.Add(bcode44);
			battle_think_tbl.Add(bcode45);
			battle_think_tbl.Add(bcode46);
			battle_think_tbl.Add(bcode47);
			battle_think_tbl.Add(bcode48);
			battle_think_tbl.Add(bcode49);
			battle_think_tbl.Add(bcode4a);
			battle_think_tbl.Add(bcode4b);
			battle_think_tbl.Add(bcode4c);
			battle_think_tbl.Add(bcode4d);
			battle_think_tbl.Add(bcode4e);
			battle_think_tbl.Add(bcode4f);
			battle_think_tbl.Add(bcode50);
			battle_think_tbl.Add(bcode51);
			battle_think_tbl.Add(bcode52);
			battle_think_tbl.Add(bcode53);
			battle_think_tbl.Add(bcode54);
			battle_think_tbl.Add(bcode55);
			battle_think_tbl.Add(bcode56);
			battle_think_tbl.Add(bcode57);
			battle_think_tbl.Add(bcode58);
			battle_think_tbl.Add(bcode59);
			battle_think_tbl.Add(bcode5a);
			battle_think_tbl.Add(bcode5b);
			battle_think_tbl.Add(bcode5c);
			battle_think_tbl.Add(bcode5d);
			battle_think_tbl.Add(bcode5e);
			battle_think_tbl.Add(bcode5f);
        }

        /// <summary>
        /// Two-byte opcode whose operand is a slot in the enemy's command list. The slot's command
        /// is prepared for the enemy side (1) unless bit 0x20 of mess_sts is set. Either way tadr
        /// moves past both bytes.
        /// </summary>
        void bcode00()
        {
            if ((mess_sts & 0x20) == 0)
            {
                com_adr.adr = aiwk_aa;
                com_adr.no = ene_siki.ssiki_com[com_adr.adr];
                com_init_tbl(com_adr.no, 1);
            }

            tadr += 2;
        }

        /// <summary>
        /// Five-byte conditional jump: opcode, selector aa, value bb, and a 2-byte target cc. It
        /// jumps when the selector is valid and the flags built in mwk1 equal bb exactly. Otherwise
        /// it falls through to tadr + 5.
        /// </summary>
        void bcode01()
        {
            int tmp;

            aiwk_bb = mc_battle_think[tadr + 2];
            aiwk_cc = get2byte(mc_battle_think, tadr + 3);

            tmp = bcode01_flg_make(aiwk_aa);
            tadr += 5;

            if (tmp == 0)
            {
                if (mwk1 == aiwk_bb)
                {
                    tadr = aiwk_cc - BATTLE_THINK;
                }
            }
        }

        /// <summary>
        /// Same layout as bcode01, but it jumps when mwk1 shares any bit with bb. For example, bb =
        /// 0x01 jumps whenever bit 0x01 was set.
        /// </summary>
        void bcode02()
        {
            int	tmp;

            aiwk_bb = mc_battle_think[tadr + 2];
            aiwk_cc = get2byte(mc_battle_think, tadr + 3);

            tmp = bcode01_flg_make(aiwk_aa);
            tadr += 5;

            if (tmp == 0)
            {
                if ((mwk1 & aiwk_bb) != 0)
                {
                    tadr = aiwk_cc - BATTLE_THINK;
                }
            }
        }

        /// <summary>
        /// Builds flags in mwk1 for a selector and returns 0 when the selector names an existing
        /// retu, or 255 otherwise, which blocks the callers' jump. Selectors below 16 index own
        /// retu and 16 and up index enemy retu after subtracting 16. For example, 18 means enemy
        /// retu 2 and is valid when ene_retu_cnt &gt; 2. Bit 0x02 is set when my_siki.ssiki_no is
        /// 255 or more.
        /// </summary>
        int bcode01_flg_make(int flg)
        {
            int tmp = 0;

            mwk11 = flg;
            mwk1 = 0;

            if (my_siki.ssiki_no >= 255)
            {
                mwk1 |= 0x02;
            }

            if (mwk11 < 16)
            {
                tmp = 255;

                if (mwk11 < my_retu_cnt)
                {
                    make_my_retu_flg(mwk11);
                    tmp = 0;
                }
            }
            else
            {
                mwk11 -= 16;
                tmp = 255;

                if (mwk11 < ene_retu_cnt)
                {
                    make_ene_retu_flg(mwk11);
                    tmp = 0;
                }
            }

            return tmp;
        }

        /// <summary>
        /// Sets bit 0x01 of mwk1 and stops at the first qualifying unit found in any form of own
        /// retu rno. A unit qualifies when its uflg bits in MC_FUKU_X are clear and usts bit 0x01
        /// is set. Units with uflg bit 128 are stepped over without counting toward facnt, so the
        /// walk continues past them. mwk2 and mwk3 are overwritten as loop counters.
        /// </summary>
        void make_my_retu_flg(int rno)
        {
            int i, j;

            mwk2 = my_retu[rno].rtcnt;

            for (i = 0; i < mwk2; i++)
            {
                j = my_retu[rno].rtno[i];
                mwk3 = my_form_adr[j].facnt;
                int wp = my_form_adr[j].faadr;

                while (mwk3 > 0)
                {
                    j = my_form[wp];
                    if ((my_unit[j].uflg & 128) == 0)
                    {
                        mwk3--;
                        if ((my_unit[j].uflg & MC_FUKU_X) == 0 && (my_unit[j].usts & 0x01) != 0)
                        {
                            mwk1 |= 0x01;
                            return;
                        }
                    }
                    wp++;
                }
            }
            return;
        }

        /// <summary>
        /// Mirrors make_my_retu_flg for the enemy's retu, forms and units, with the same flag rule
        /// and the same overwriting of mwk2 and mwk3.
        /// </summary>
        void make_ene_retu_flg(int rno)
        {
            int i, j;

            mwk2 = ene_retu[rno].rtcnt;
            for (i = 0; i < mwk2; i++)
            {
                j = ene_retu[rno].rtno[i];
                mwk3 = ene_form_adr[j].facnt;
                int wp = ene_form_adr[j].faadr;

                while (mwk3 > 0)
                {
                    j = ene_form[wp];
                    if ((ene_unit[j].uflg & 128) == 0)
                    {
                        mwk3--;
                        if ((ene_unit[j].uflg & MC_FUKU_X) == 0 && (ene_unit[j].usts & 0x01) != 0)
                        {
                            mwk1 |= 0x01;
                            return;
                        }
                    }
                    wp++;
                }
            }

            return;
        }

        /// <summary>
        /// Seven-byte comparison jump: opcode, aa, bb, cc, dd, and a 2-byte target ee.
        /// bcode03_sts_make leaves a value in mwk5 for each selector, and the jump is taken when
        /// aa's value times bb is less than cc's value times dd. For example, with bb = 2 and mwk5
        /// = 30, 60 &lt; 1 × 70 jumps.
        /// </summary>
        void bcode03()
        {
            aiwk_bb = mc_battle_think[tadr + 2];
            aiwk_cc = mc_battle_think[tadr + 3];
            aiwk_dd = mc_battle_think[tadr + 4];
            aiwk_ee = get2byte(mc_battle_think, tadr + 5);

            bcode03_sts_make(aiwk_aa);
            mwk10 = aiwk_bb * mwk5;
            bcode03_sts_make(aiwk_cc);
            int temp1 = aiwk_dd * mwk5;
            tadr += 7;

            if (mwk10 < temp1)
            {
                tadr = aiwk_ee - BATTLE_THINK;
            }
        }
	}
}
