/*
 * Script command handlers for ScriptDrive, operating on state shared across the partial class.
 * Each handler reads its arguments from currentParameter and sets the proceed flag when the script
 * may move on. DispatchShop, DispatchSound and DispatchText map a command string to a handler and
 * return whether they handled it. DispatchShop is two-phase: waitCounter holds the script while a
 * menu is open and releases it once the game is back in the field state. The window commands
 * mostly stage values in currentWinIndex, currentSpeaker, moveWindow and the
 * nextWin/nextFukidashiDir/nextShippoDir fields, which s_specialWin passes to SetMessageWindow.
 */
using UnityEngine;
using System;

//	ScriptDrive詳細



public partial class ScriptDrive
{

    ///	---------	---------	---------

    ///	---		---		---		---		---		---		---		---		---		---		---
    ///	"キャラに対する変更 先頭文字はマイナスをつけること"
    ///	---		---		---		---		---		---		---		---		---		---		---

    void playerPalamSync(PlayerWork p1, PlayerWork p2)
    {
        // Copies p2's field values into p1, one field at a time; fields not named here are left as
        // they are in p1. Scalars are copied by assignment, so p2 is only read and p1 is only
        // written.
        p1._status0 = p2._status0 ; // 1基本能力  0:力 1:体 2:すばやさ 3:器用さ 4:知恵 5:感度 6:魅力
        p1._status1 = p2._status1 ; // 
        p1._status2 = p2._status2 ; // 
        p1._status3 = p2._status3 ; // 
        p1._status4 = p2._status4 ; // 
        p1._status5 = p2._status5 ; // 
        p1._status6 = p2._status6 ; // 
        p1._bad_status0 = p2._bad_status0 ; //     1:混乱 2:睡眠 3:麻痺 4:毒 5:混沌 
        p1._bad_status1 = p2._bad_status1 ; //     6:石化
        p1._timer0 = p2._timer0 ; // 経過時間タイマー
        p1._timer1 = p2._timer1 ; // 経過時間タイマー
        p1._timer2 = p2._timer2 ; // 経過時間タイマー
        p1._timer3 = p2._timer3 ; // 経過時間タイマー
        p1._timer4 = p2._timer4 ; // 経過時間タイマー
        p1._timer5 = p2._timer5 ; // 経過時間タイマー
        p1._hp = p2._hp ; // ＨＰ（ヒットポイント）
        p1._hp_max = p2._hp_max ; // ＨＰ（ヒットポイント）
        p1._waza_p = p2._waza_p ; // 術アクションポイント 術攻撃のために必要なＡＰ
        p1._waza_p_max = p2._waza_p_max ; // 術アクションポイント 
        p1._jyutu_p = p2._jyutu_p ; // 術アクションポイント 技攻撃のために必要なＡＰ
        p1._jyutu_p_max = p2._jyutu_p_max ; // 術アクションポイント 
        p1._slash = p2._slash ; // 腕に依存する熟練度 0:格闘 1:斬撃
        p1._beat = p2._beat ; // 腕に依存する熟練度 0:格闘 1:斬撃
        p1._thrust = p2._thrust ; // 腕に依存する熟練度 2:刺突 3:射撃
        p1._shoot = p2._shoot ; // 腕に依存する熟練度 2:刺突 3:射撃
        p1._wrestle = p2._wrestle ; // 腕に依存する熟練度 4:盾 W:武装
        p1._souryu = p2._souryu ; // 術エネルギー
        p1._syuchoh = p2._syuchoh ; // 術エネルギー
        p1._byakko = p2._byakko ; // 術エネルギー
        p1._genbu = p2._genbu ; // 術エネルギー
        p1._sun = p2._sun ; // 術エネルギー
        p1._moon = p2._moon ; // 術エネルギー
        p1._command_flg = p2._command_flg ; // 選択されたコマンドのＩＤが格納されています。
        p1._general_lv = p2._general_lv ; // 基礎能力のレベルアップ値
        p1._skill_grade = p2._skill_grade ; // スキルのグレード
        p1._waza_grade = p2._waza_grade ; // ワザのグレード
        p1._action_modify = p2._action_modify ; // 行動値補正値
        p1._waza_getting = p2._waza_getting ; // ワザゲット済みか 0:未ゲット 1:ゲット
        // Int arrays are cloned rather than assigned, so p1 gets its own element copies and later
        // writes to p1's arrays do not reach p2; a null array on p2 throws NullReferenceException
        // here.
        p1._waza_equip = (int []) p2._waza_equip.Clone(); // ワザの装備状況 0:未装備 1:装備 
        p1._jyutu_equip = (int []) p2._jyutu_equip.Clone(); // 技の装備状況 0:未装備 1:装備

        p1._weapon0 = p2._weapon0 ; // 0:装備中 1:カバン１番目 2:カバン２番目 3:カバン３番目
        p1._weapon1 = p2._weapon1 ; // 0:装備中 1:カバン１番目 2:カバン２番目 3:カバン３番目
        p1._weapon2 = p2._weapon2 ; // 0:装備中 1:カバン１番目 2:カバン２番目 3:カバン３番目
        p1._weapon3 = p2._weapon3 ; // 0:装備中 1:カバン１番目 2:カバン２番目 3:カバン３番目
        p1._armor0 = p2._armor0 ; // 0:装備中 1:カバン１番目 2:カバン２番目 3:カバン３番目        
        p1._armor1 = p2._armor1 ; // 0:装備中 1:カバン１番目 2:カバン２番目 3:カバン３番目        
        p1._armor2 = p2._armor2 ; // 0:装備中 1:カバン１番目 2:カバン２番目 3:カバン３番目        
        p1._armor3 = p2._armor3 ; // 0:装備中 1:カバン１番目 2:カバン２番目 3:カバン３番目        
        p1._weapon_lock = p2._weapon_lock ; // 武器データの確定ロック フォームで決定したら１になる
        p1._form_own = p2._form_own ; // itemDataで何座目かを把握している魔神武装
        p1._equip_kind_w = p2._equip_kind_w ; // WeponEquipCheckで何の計算をして
        p1._equip_kind_j = p2._equip_kind_j ; // ArmorEquipCheckで何の計算をして

        // Same cloning rule for both resistance tables, which keeps p1's defence values
        // independent of p2's.
        p1._prop_def_base = (int []) p2._prop_def_base.Clone();        // 0:steel 1:shot 2:slash 3:beat 4:freeze 5:burn 6:thunder 7:holy 8:sun 9:moon 10:wind 11:earth 12:fire 13:water  レジスト    
        p1._prop_defence = (int []) p2._prop_defence.Clone();          // 0:steel 1:shot 2:slash 3:beat 4:freeze 5:burn 6:thunder 7:holy 8:sun 9:moon 10:wind 11:earth 12:fire 13:water  レジスト

        p1._parry_success = p2._parry_success ; // True/Falseでパリングの成否
        p1._parry_prop = p2._parry_prop ; // True/False
        p1._def_addition = p2._def_addition ; // 守備値補正
        p1._weapon0_b = p2._weapon0_b        ; //      -2:パワーアップ -1:呪い解除 0:術方陣 1:ブローデッキ 11:カースブースト
        p1._weapon1_b = p2._weapon1_b        ; //      -2:パワーアップ
        p1._weapon2_b = p2._weapon2_b        ; //      20:鷲 21:猫 22:熊
        p1._weapon3_b = p2._weapon3_b        ; //      -2:パワーアップ
        p1._prop_b = (int []) p2._prop_b.Clone();         ;// 0:氷結 1:射撃 2:斬撃 3:殴打 4:氷 5:炎 6:雷 7:光 8:太陽 9:月 10:風 11:土 12:炎 13:水  属性追加

        p1._g_counter = p2._g_counter ; // 防御・回避状態 0以外で発動
        p1._selectTargetNum = p2._selectTargetNum ; // 選択された攻撃対象
        p1._selectSkillId = p2._selectSkillId ; // 選択された攻撃の技コマンド
        p1._cursorLine = p2._cursorLine ;   // 攻撃選択中のカーソル番地
        p1._cursorPage = p2._cursorPage ;   // 攻撃選択中のカーソルページ
        p1._cursor_def_page = p2._cursor_def_page ;   // 防御選択中のカーソルページ
        p1._menuScroll = p2._menuScroll; // 防御選択中の実質カーソルページ
        p1._pre_pc_counter = p2._pre_pc_counter ; // 先行入力コマンド
    }

    void s_setCharaID() {
        proceed = true;

        // The argument is "partyIndex,workMemSlot": for example "2,5" reads _tsuikajun[2] and
        // stores that character ID in workMem[5]. An index past either array's end throws
        // IndexOutOfRangeException.
        string[] array = currentParameter[0].Split(',');
        PartyWork pa = GameCore.m_partyWork;

        int index = Util.IntParse(array[0]);
        int workMemNo = Util.IntParse(array[1]);

        int chara_id = pa._tsuikajun[index];
        data.workMem[workMemNo] = chara_id;

        memoryMonitor.Write("workMem [" + workMemNo + "]に[" + chara_id + "]格納", Color.yellow,Color.black);
    }

    /// キャラクターの見た目を変更する
    /// 第1引数：PlayerWork上のキャラクター番地が来る
    /// 第2引数：変更後のlooksID
    void s_changeLooks() {

        proceed = true;

        // The argument is "target,looks"; target may be a player-work number or a name. proceed is
        // already true, so the script moves on even when the target is rejected below.
        string[] array = currentParameter[0].Split(',');
        string npcString = array[0];
        int nNo = 0; // なめいくんは０番
        int looks = Util.IntParse(array[1]);

        /* 番地でなく名前が入っている場合の対応 */
        if (!Int32.TryParse(npcString, out nNo) ) {
            // When the target is not numeric, TryParse leaves nNo at 0 and the NPC name lookup
            // replaces it; a negative result falls back to the party-member name lookup.
            nNo = NpcNameToNpcNumber(npcString); 
            if (nNo < 0) // パーティー以外のキャラの可能性
            {
                nNo = NameToPartyMemberNo(npcString);
            }
        }

        // Only indices 0 to 41 inclusive are written. For example, "12,3" sets
        // playerWork[12]._looks to 3, while an out-of-range or unresolved target (still negative)
        // changes nothing and writes no log.
        if ( (0 <= nNo) && (nNo <= 41)) { // なめいくん～可変armapact
            PlayerWork npc = GameCore.m_playerWork[nNo];
            npc._looks = looks; // 見た目書き換え
            memoryMonitor.Write("playerWork [" + nNo + "]のlooksを[" + looks + "]に変更", Color.yellow,Color.black);
        }
    }
    void s_setFormSkill()
    {
        proceed = true;

        string[] array = currentParameter[0].Split(',');
        // Int32.Parse throws on a non-numeric argument. The range check below keeps the index
        // within _tactics_flag, and this command can only set a flag to true, never clear it.
        int ary = Int32.Parse(array[0]);
        if( 0 <= ary && ary < (GameCore.m_partyWork._tactics_flag.Length) ) { // 0～7 
            GameCore.m_partyWork._tactics_flag[ary] = true;
            memoryMonitor.Write("tactics_flag [" + ary + "]を[true]に変更", Color.yellow,Color.black);
        }
    }

    /// ---		---		---		---		---		---		---		---		---		---		---		---		---		---
    /// 		 関数 スタートポイント
    /// ---		---		---		---		---		---		---		---		---		---		---		---		---		---
    private bool DispatchShop(string cmd) {
        // First phase, with waitCounter at -1. cmd is tested in a fixed order: warehouse, item
        // shops, art shops, strong art shops, mass combat, then trade, and the first match wins. A
        // match sets waitCounter to 1 and proceed to false, which holds the script until the
        // second phase sees the field state again.
        if ( waitCounter == -1 ) { // まず１回目
            if ( cmd == "useWarehouse" ) {
                MenuManager.Instance.NextMenu(MENU_ID.WAREHOUSE_TOP, false);
                GS.FadeIn(ScriptLabelButtonMax);
                GameCore.m_state = GameCore.State.MENU; // 未だから入らなくてここからあたしが入る
                CloseAllWindow();
                waitCounter = 1;
                proceed = false;
                return true;
            }
            for ( int shop_id =0 ; shop_id < s_shop_name.Length; shop_id ++ )
            {
                if ( cmd == s_shop_name[shop_id] ) {
                    // Shop IDs are stored one-based: the name at index 2 of s_shop_name selects
                    // shop 3, leaving 0 for the dummy entry.
                    ShopData.selectShopId = shop_id + 1; // ダミー以降になるように
                    MenuManager.Instance.NextMenu(MENU_ID.SHOP_ITEM_TOP, false);
                    GS.FadeIn(ScriptLabelButtonMax);
                    GameCore.m_state = GameCore.State.MENU; // 未だから入らなくてここからあたしが入る
                    CloseAllWindow();
                    waitCounter = 1;
                    proceed = false;
                    return true;
                }
            } // for

            for ( int shop_id =0 ; shop_id < s_art_shop_name.Length; shop_id ++ )
            {
                if ( cmd == s_art_shop_name[shop_id] ) {
                    // Art shops use the same one-based numbering in ShopData.selectShopId as item
                    // shops.
                    ShopData.selectShopId =  shop_id + 1; // ダミー以降になるように
                    MenuManager.Instance.NextMenu(MENU_ID.SHOP_ART_TOP, false);
                    GS.FadeIn(ScriptLabelButtonMax);
                    GameCore.m_state = GameCore.State.MENU; // 未だから入らなくてここからあたしが入る
                    CloseAllWindow();
                    waitCounter = 1;
                    proceed = false;
                    return true;
                }
            } // for

            for ( int shop_id =0 ; shop_id < s_strong_art_shop_name.Length; shop_id ++ )
            {
                // A strong art shop match opens its menu without storing the matched index
                // anywhere.
                if ( cmd == s_strong_art_shop_name[shop_id] ) {
                    MenuManager.Instance.NextMenu(MENU_ID.STRONG_ART_TOP, false);
                    GS.FadeIn(ScriptLabelButtonMax);
                    GameCore.m_state = GameCore.State.MENU; // 未だから入らなくてここからあたしが入る
                    CloseAllWindow();
                    waitCounter = 1;
                    proceed = false;
                    return true;
                }
            } // for

            for ( int shop_id =0 ; shop_id < s_masscombat_name.Length; shop_id ++ )
            {
                if ( cmd == s_masscombat_name[shop_id] ) {

                    // Mass combat starts directly, with the matched index and _bank7e[0]. Unlike
                    // the other branches, it does not open a menu, fade or set the MENU state
                    // here; it still enters the waiting phase.
                    GameCore.MassCombatStart( 0, shop_id, GameCore.m_partyWork._bank7e[0]);
                    CloseAllWindow();
                    waitCounter = 1;
                    proceed = false;
                    return true;
                }
            } // for

            for ( int shop_id =0 ; shop_id < s_trade_name.Length; shop_id ++ )
            {
                if ( cmd == s_trade_name[shop_id] ) {
                    // The trade agent is the zero-based index of the matched name, with no +1
                    // offset unlike the shop IDs.
                    TradeManager.agent = ( shop_id ) ;
                    MenuManager.Instance.NextMenu(MENU_ID.TRADE_TOP, false);
                    GS.FadeIn(ScriptLabelButtonMax);
                    GameCore.m_state = GameCore.State.MENU; // 未だから入らなくてここからあたしが入る
                    CloseAllWindow();
                    waitCounter = 1;
                    proceed = false;
                    return true;
                }
            } // for

        } // waitCounter == -1
        else if(waitCounter == 1) { // ショップ脱出処理
            // Second phase: cmd is ignored, and the script is released only when GameCore.m_state
            // has returned to FIELD. waitCounter goes back to -1 so the next shop command starts
            // fresh.
            if ( GameCore.m_state == GameCore.State.FIELD ) {
                waitCounter = -1;
                proceed = true;
                return true;
            }
        }


        // Reached when no name matched in the first phase, or while the second phase is still
        // waiting for the field state.
        return false;
    }
    /// ---		---		---		---		---		---		---		---		---		---		---		---		---		---

    /// ---		---		---		---		---		---		---		---		---		---		---		---		---		---
    /// 		 SE, BGM関数 スタートポイント
    /// ---		---		---		---		---		---		---		---		---		---		---		---		---		---

    /// 		sound関数 ディスパッチテーブル
    private bool DispatchSound(string cmd) {
        // The fixed commands are tried first, then the BGM and SE name tables. A name found in a
        // table returns true even after the switch missed. If a fixed command also appears in a
        // table, both handlers run.
        bool ret = true;
        switch ( cmd ) {
        case "bgm":		        s_bgm();		            break;
        case "se":		        s_se();		            break;
        case "storeBGM":	        s_storeBGM();		        break;
        // "saveBGM" is an alias that runs the same store as "storeBGM".
        case "saveBGM":		        s_storeBGM();		        break; // ラーニングでの書き間違い
        case "restoreBGM":	        s_restoreBGM();		        break;
        case "silent":		        s_silent();		            break;
        default:		        ret = false;                    break;
        }

        if ( s_bgm_name.ContainsKey(cmd) ) { s_bgm(cmd); return true; }
        if ( s_se_name.ContainsKey(cmd) ) { s_se(cmd); return true; }

        return ret;
    }

    void s_BGM2Byte() {
    proceed = true;
    } 

    void s_storeBGM() {
        proceed = true;
        SoundManager.StoreFieldBGM();
    }

    void s_restoreBGM() {
        proceed = true;
        SoundManager.RestoreFieldBGM();
    }

    void s_bgm() {
        proceed = true;

        int bgmNo = 0 ;

        // currentParameter[0] selects the form: "off"/"stop", "no" (by number), "pitch", or any
        // other text taken as a track file name.
        switch ( currentParameter[0].ToLower() ) {
                case "off":
                case "stop":
                    // With no second argument, StopBGM is called only once lastPlayBGMname is
                    // non-empty, meaning this class has recorded a played track.
                    if ( currentParameter[1] == string.Empty ) {
                        // ロードの時はBGMの再生止まるのでここは止めないで下さい
                        if ( lastPlayBGMname != string.Empty ) {                            
                            SoundManager.StopBGM();
                        }
                    } else if(currentParameter[1].ToLower() == "no") {
                        // The form "stop,no,N" stops track number N; Int32.Parse throws if N is
                        // not numeric.
                        bgmNo = Int32.Parse( currentParameter[2]) ; 
                        SoundManager.StopBGM(bgmNo);
                    } else {
                        // This passes currentParameter[1], the name of the track to stop.
                        SoundManager.StopBGM(currentParameter[1]);
                    }
                    break;
                case "no":
                   bgmNo = Int32.Parse( currentParameter[1]) ;
                   SoundManager.PlayBGM(bgmNo);
                   // The number form records lastPlayBGMname as the BGM directory plus file name,
                   // so the empty check in the stop branch passes afterwards.
                   lastPlayBGMname = CSoundData.BGMDirectory + SoundManager.GetBGMFileName(bgmNo);
                    break;
                // BGMピッチ変更をできるようにしてみました。
                case "pitch":

                    // The argument is "volume,pitch", for example "0.8,1.2"; a missing pitch stays
                    // at 1.0. Split always returns at least one element, so the volume is always
                    // parsed, and float.Parse throws on empty or non-numeric text.
                    string[] array = currentParameter[1].Split(',');
                    float vol = 1.0f ;
                    float pitch = 1.0f ;
                    if (array.Length >= 1 ) {
                        vol = float.Parse( array[0] );
                        if (array.Length >= 2 ) {
                            pitch = float.Parse( array[1] );
                        } 
                    }
                    SoundManager.SetPitchBGM( vol , pitch );
                    break;
                default:
                    // Any other first argument is a file name with ".sab" appended. The loaded
                    // sound is looked up under "Sound/BGM/" so that a "stop" second argument can
                    // stop it, passing currentParameter[2] as an integer.
                    string soundName = currentParameter[0] + ".sab";
                    CSound bgm = SoundManager.m_SoundList_BGM.GetSound("Sound/BGM/" + soundName);
                   
                    switch (currentParameter[1]) {
                        case "stop":    if (bgm != null) bgm.Stop(Util.IntParse(currentParameter[2]));               break;
                        // This path records lastPlayBGMname as the bare file name, without the
                        // directory prefix the number form stores.
                        default:        SoundManager.PlayBGM(soundName);  lastPlayBGMname = soundName;    break;
                    }
                    break;
        }
    }

    void s_bgm( string  s_cmd)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown name; DispatchSound
        // calls this only after ContainsKey succeeds.
        int bgmNo = s_bgm_name[s_cmd] ;
        if( s_cmd == "BGM_mainCharacter") {
            int tsuikajun = GameCore.m_partyWork._tsuikajun[0];
            // The main-character theme is offset by the first party entry's _tsuikajun value: a
            // base number of 40 with _tsuikajun[0] = 3 plays BGM 43.
            bgmNo        += tsuikajun;
        }

        // Sound effects are stopped before the new BGM starts.
        SoundManager.StopSE();
        SoundManager.PlayBGM(bgmNo);
        lastPlayBGMname = CSoundData.BGMDirectory + SoundManager.GetBGMFileName(bgmNo);

        /* スクリプトテスターへのデバッグメッセージ */         
        memoryMonitor.Write("start music : BGM( " + bgmNo + " )[ " + s_cmd + " ]", Color.green);

        proceed = true;
    }

    void s_se() {
        // Same argument shape as s_bgm: "off"/"stop" stop all effects, "no" does nothing, and any
        // other text is a file name with ".sab" appended. Nothing is recorded for effects.
        switch ( currentParameter[0].ToLower() ) {
            case "off":
            case "stop":
                SoundManager.StopSE();
                break;
            case "no":
                break;
            default:
                string soundName = currentParameter[0] + ".sab";
                CSound se = SoundManager.m_SoundList_SE.GetSound("Sound/SE/" + soundName);

                switch (currentParameter[1]) {
                    // With a "stop" second argument, only an already-loaded effect is stopped, and
                    // currentParameter[2] is passed as an integer. A sound that is not loaded is
                    // skipped silently.
                    case "stop":    if (se != null) se.Stop(Util.IntParse(currentParameter[2]));         break;
                    default:        SoundManager.PlaySE(soundName);                                     break;
                }
                break;
        }

        proceed = true;
    }

    void s_se( string  s_cmd) {
        // An empty table entry logs an error instead of playing anything. The script still
        // proceeds on both paths, so a missing effect never blocks it.
        string se = s_se_name[s_cmd] ;
        if( se == string.Empty ) { 
            memoryMonitor.Write("sound ERROR: SE( " + se + " )[ " + s_cmd + " ]", Color.red);
            proceed = true;
        }
        else {
            // Table entries are stored without prefix or extension: an entry "door" plays
            // "E_door.sab".
            string soundName = "E_" + se + ".sab";
            SoundManager.PlaySE(soundName);

            /* スクリプトテスターへのデバッグメッセージ */         
            memoryMonitor.Write("start sound : SE( " + se + " )[ " + s_cmd + " ]", Color.green);

            proceed = true;
        }
    }

    void s_SE(string soundName) {
        proceed = true;

        // Unlike s_se(string), this adds only ".sab" and no "E_" prefix.
        string se = soundName + ".sab";
        SoundManager.PlaySE(se);
        
    }

    void s_SEdummy(string soundName) {
        // Only logs the name to soundMonitor; nothing is played.
        soundMonitor.Write(soundName);
        proceed = true;
    }
    void s_silent() {
        SoundManager.StopSE();
        SoundManager.StopBGM();
        proceed = true;
    }
    /// ---		---		---		---		---		---		---		---		---		---		---		---		---		---


    /// ---		---		---		---		---		---		---		---		---		---		---		---		---		---
    /// 		 text関数 スタートポイント
    /// ---		---		---		---		---		---		---		---		---		---		---		---		---		---

    /// 		　text関数 ディスパッチテーブル
    private bool DispatchText(string cmd) {
        // Maps text and window commands to handlers and returns false when cmd matches none of
        // them. Several labels share one handler through argument values, such as the divisor
        // passed to s_longNumber.
        bool ret = true;
        switch ( cmd ) {
        case "alert":               s_alert();              break;
        case "closeWin":	        s_closeWin();	        break;
        case "close":		        s_close();	            break;
        case "speak":               s_speak();              break;
        case "pcWin":               s_pcWin();              break;
        case "opponent":               s_opponent();              break;
        case "opponentWin":               s_opponentWin();              break;
        case "switchWin":           s_switchWin();          break;
        case "continueWin":         s_continueWin();        break;
        case "clearWin":            s_clearWin();           break;
        case "cutOutWindow":        s_cutOutWindow();       break;
        case "specialWin":          s_specialWin();         break;

        case "noFrameWin":          s_noFrameWin();         break;
        case "frameWin":            s_frameWin();           break;
        // Plain "winSize" takes a parsed argument, while the L, M and S variants apply fixed
        // presets through s_winSize.
        case "winSize":             s_winSizeNew();            break;
        case "winSizeL":            s_winSize("L");            break;
        case "winSizeM":            s_winSize("M");            break;
        case "winSizeS":            s_winSize("S");            break;
        case "winPos":              s_winPos();             break;
        case "addWinTail":          s_addWinTail();         break;
        case "changeWinTail":       s_changeWinTail();      break;
        case "changeOneWinTail":    s_changeOneWinTail();   break;
        case "normalWinTail":       s_normalWinTail();      break;
        case "moveWin":             s_moveWin();            break;
        case "select":              s_select();             break;
        case "endSelect":           s_endSelect();          break;
        case "endSelectNoCancel":   s_endSelectNoCancel();  break;
        case "selectGoto":          s_selectGoto();         break;
        case "selectCall":          s_selectCall();         break;
        case "option":              s_option();             break;
        case "pause":               s_pause();              break;
        case "newline":		        s_newline();            break;
        case "randomMes":           s_randomMes();          break;
        case "indirectNPCname":     s_NPCname(1);        break;
        case "NPCname":             s_NPCname(0);        break;
        case "place":              s_place();        break;
        case "mapName":             s_mapName();        break;
        case "item":                s_item();           break;
        case "ART":                 s_article(false);        break;
        case "upperART":            s_article(true);        break;
        case "putNumber":           s_putNumber();      break;
        case "member":              s_member();         break;

        case "male":                s_male();           break;
        case "female":              s_female();         break;
        case "julian":              s_julian();         break;
        case "thomas":              s_thomas();         break;
        case "mikhail":             s_mikhail();        break;
        case "khalid":              s_khalid();         break;
        case "sarah":               s_sarah();          break;
        case "ellen":               s_ellen();          break;
        case "monica":              s_monica();          break;
        case "catalina":              s_catalina();          break;
        // The twelve labels from here through "endoppmonicaelse" have empty bodies, so each falls
        // through to the single s_endCondition call.
        case "endmale":             // no break 

        case "endfemale":           // no break 
        case "endjulian":           // no break 
        case "endthomas":           // no break 
        case "endmikhail":          // no break 
        case "endkhalid":           // no break 
        case "endsarah":            // no break 
        case "endellen":            // no break 
        case "endmonica":            // no break 
        case "endcatalina":            // no break 
        case "endoppmonica":        // no break 
        case "endoppmonicaelse":    s_endCondition();       break;
        case "oppmonica":          s_oppMonica();           break;
        case "oppmonicaelse":      s_oppMonicaElse();           break;
        case "battleModeStr":   s_battleModeStr(); break;
        case "monsterName":     s_monsterName(); break;

        case "setPlayerName":   s_setPlayerName(); break;
        case "setDefaultName":  s_setDefaultName(); break;
        case "nameTat":         s_nameTat(); break;

        case "staffRollBegin":  s_staffRollBegin(); break;
        case "staffRollEnd":    s_staffRollEnd(); break;
        case "textAlpha":       s_textAlpha(); break;
        // One fade handler serves both directions, with 0 for fade-in and 1 for fade-out.
        case "textFadeIn":      s_textFade(0); break;
        case "textFadeOut":     s_textFade(1); break;
        case "shortNumber":     s_shortNumber(); break;
        case "longNumber":      s_longNumber(0); break;
        case "tenThousand":     s_longNumber(10000); break;
        case "hundredMillion":  s_longNumber(100000000); break;
        case "ThousandAddComma":s_longNumberAddComma(1, 0); break;
        case "tenThousandAddComma":s_longNumberAddComma(10000, 1); break;
        case "hundredMillionAddComma":s_longNumberAddComma(100000000, 2); break;
        case "setWindowRow":        s_setWindowRow(); break;
        case "setOppPartySecondMem":    s_setOppPartySecondMem(); break;
        case "longEndingStatus":        s_endingStatus(1); break;
        case "shortEndingStatus":       s_endingStatus(0); break;
        case "staff":               s_staff();	        break;

        default:                    ret = false;             break;
        }

        return ret;
    }

    void s_alert()
    {	
        proceed = true;

        // Window 2 is the alert window. It is cleared and laid out at the top edge with the
        // safe-area left and width and a height of 80 before text is added.
        GameCore.m_window[2].Clear();
        GameCore.m_window[2].SetPos( ScreenSafeLeft, 0 );
        GameCore.m_window[2].SetSize( ScreenSafeWidth, 80 );
        GameCore.m_window[2].m_type = 1;
        // An empty script message shows a fixed placeholder line instead of a blank alert.
        if(currentMessage == string.Empty)
        {
            GameCore.m_window[2].AddString("イベント調整中", 5, 5, 4); // 表示指定位置サイズ 
        }
        else
        {
            GameCore.m_window[2].AddString(currentMessage, 5, 5, 4); // 表示指定位置サイズ 
        }
        alertDisplayCount = ScriptLabelListMax;
    }

    public void Alert(string mess)
    {        
        // Uses the same layout as s_alert but shows mess exactly as given, with no placeholder,
        // and does not touch proceed.
        GameCore.m_window[2].Clear();
        GameCore.m_window[2].SetPos( ScreenSafeLeft, 0 );
        GameCore.m_window[2].SetSize( ScreenSafeWidth, 80 );
        GameCore.m_window[2].m_type = 1;
        GameCore.m_window[2].AddString(mess, 5, 5, 4); // 表示指定位置サイズ 
        alertDisplayCount = ScriptLabelListMax;
    }

    void s_closeWin() {
        proceed = true;
        moveWindow = false;	
        // A status of 0 on the current window makes the other of windows 0 and 1 the one closed.
        // Any current index other than 0 maps to 0 here.
        if(GetMessageWindowStatus(currentWinIndex) == 0) {
            int targetId = (currentWinIndex == 0 )?1:0 ;
            messageWindow[targetId].Close();
        } else {
            messageWindow[currentWinIndex].Close();
        }
		
		// 開いている方をカレントに更新
		for ( int i = 0 ; i < messageWindow.Length; i ++ ) {
			// Later indices overwrite earlier ones, so the highest-numbered window with non-zero
			// status becomes current. With 0 and 1 both non-zero it is 1. If every status is 0,
			// currentWinIndex keeps its value.
			if ( GetMessageWindowStatus( i ) != 0 ) { currentWinIndex = i; }
		}
    }

    void s_close() {
        proceed = true;
        moveWindow = false;
        
        // "all" closes windows 0 and 1 but not window 2; "2" and "alert" close only window 2.
        // Unrecognised text falls back to s_closeWin's current-window logic.
        switch( currentParameter[0].ToLower() ) {
        case "all":     messageWindow[0].Close(); messageWindow[1].Close(); proceed = true; break;
        case "0":       messageWindow[0].Close(); proceed = true; break;
        case "1":       messageWindow[1].Close(); proceed = true; break;
        case "2":       // no break
        case "alert":        messageWindow[2].Close(); proceed = true; break;
        default :	        s_closeWin();				break;
        }
    }

    void s_setPlayerName() {
                proceed = true;
                // The raw parameter becomes the hero name with no length or empty check.
                string s = currentParameter[0];
                GameCore.m_partyWork._hero_name = s;
                memoryMonitor.Write( "Player name changed:" + s, Color.blue, Color.yellow);
    }
    void s_setDefaultName() {
                proceed = true;
                string s;
                int miikajun = GameCore.m_partyWork._tsuikajun[0]; // ０なめ ３ジュリアン
                // The default name comes from the npcName row for the first party entry's
                // _tsuikajun value, in the column for the current profile language.
                s = data.npcName[ miikajun , GameCore.m_userProfile.language ];

                GameCore.m_partyWork._hero_name = s;
                memoryMonitor.Write( "Player name changed:" + s, Color.blue, Color.yellow);
    }

    void s_moveWin() {
        proceed = true;
        // Most window commands below reset moveWindow to false, so this setting lasts only until
        // the next of them.
        moveWindow = true;
    }

    void s_frameWin() {
        memoryMonitor.Write( "message frame on");
        messageFrame = true;
        proceed = true;
    }

    void s_noFrameWin() {
        memoryMonitor.Write( "message frame off");
        messageFrame = false;
        proceed = true;
    }

   //　メッセージウインドウの大きさ
    void s_winSize(string sizestr) {
        proceed = true;
        resize = true;

        // The size letter also fixes the row count: L gives 4 rows, M 3 and S 1. Any other text is
        // treated as L.
        switch ( sizestr.ToUpper() ) {
        case "L":	        nextWinDotWidth = WinsizeLWidth     ; nextWinRow = 4;           break;
        case "M":	        nextWinDotWidth = WinsizeMWidth     ; nextWinRow = 3;           break;
        case "S":	        nextWinDotWidth = WinsizeSWidth     ; nextWinRow = 1;           break;
        default :	        nextWinDotWidth = WinsizeLWidth     ; nextWinRow = 4;           break;
        }
    }   

    void s_winSizeNew() { // サイズの相違入り
        proceed = true;
        resize = true;
        // An empty argument applies the L width with 4 rows.
        if( currentParameter[0] == string.Empty ) {
            nextWinDotWidth = WinsizeLWidth ; 	nextWinRow = 4;
            return;
        } 

        string[] array = currentParameter[0].Split(',');
        // The first token is a size letter or a numeric dot width; a second token overrides the
        // rows. "M" gives M width with 3 rows, "M,2" M width with 2 rows, "300" width 300 with 4
        // rows, and "300,5" width 300 with 5 rows. Int32.Parse throws on other text.
        switch ( array[0].ToUpper() ) {
        case "L":   nextWinDotWidth = WinsizeLWidth; if(array.Length < 2) { nextWinRow = 4; return;} break;
        case "M":   nextWinDotWidth = WinsizeMWidth; if(array.Length < 2) { nextWinRow = 3; return;} break;
        case "S":   nextWinDotWidth = WinsizeSWidth; if(array.Length < 2) { nextWinRow = 1; return;} break;
        default :   nextWinDotWidth = Int32.Parse(  array[0] ) ; if(array.Length < 2) { nextWinRow = 4; return;} break;

        }

        nextWinRow  = Int32.Parse(  array[1] ) ; 
    }

    void s_winPos() {
        proceed = true;

        // An empty argument sets X to 1 and Y to 1, the values the center and middle keywords use,
        // and clears both tail directions.
        if(currentParameter[0] == string.Empty) {	nextWinPosX = 1; nextWinPosY = 1; nextFukidashiDir = 0; nextShippoDir = 0; return; }

        string[] array = currentParameter[0].Split(',');

        // Either token may set X or Y, so "up,left" and "left,up" both give X=2 and Y=2. A number
        // is written straight into the same field: X=2 from "2" equals "left". "120,40" gives
        // X=120 and Y=40. "speaker" as the first token zeroes both and sets fukidashi direction 5.
        switch( array[0].ToLower() ) {
        case "center":	nextWinPosX = 1;					            break;
        case "left":	nextWinPosX = 2;					            break;
        case "right":	nextWinPosX = 3;					            break;
        case "middle":	nextWinPosY = 1; 					            break;
        case "up":		nextWinPosY = 2; nextFukidashiDir = 0; nextShippoDir = 0;break;
        case "down":	nextWinPosY = 3; nextFukidashiDir = 0; nextShippoDir = 0;break;
        case "speaker":   nextWinPosX = 0;  nextWinPosY = 0; nextFukidashiDir = 5;	break; // 自動調整
        default :		nextWinPosX = Int32.Parse(  array[0] ) ;    nextFukidashiDir = 0; nextShippoDir = 0;    break;

        }

        // With only one token, the axis it did not name keeps its previous value.
        if( array.Length < 2) { return; }

        switch( array[1].ToLower() ) {
        case "middle":		nextWinPosY = 1; nextFukidashiDir = 0; nextShippoDir = 0;  break;
        case "up":			nextWinPosY = 2; nextFukidashiDir = 0; nextShippoDir = 0;  break;
        case "down":		nextWinPosY = 3; nextFukidashiDir = 0; nextShippoDir = 0;  break;
        case "center":		nextWinPosX = 1;	 break;
        case "left":		nextWinPosX = 2;	break;
        case "right":		nextWinPosX = 3;	break;
        case "speaker":		nextWinPosY = 0; 	break; // 自動調整
        default :			nextWinPosY = Int32.Parse(  array[1] ) ;    nextFukidashiDir = 0; nextShippoDir = 0;  break;

        }
    }

    /// 発言キャラを設定する。SceneManagerではこれだけをやる。
    void s_speak() {
        string speakerName = string.Empty;
        // Two argument forms are accepted. With "npc" before ';', the speaker spec comes from
        // currentParameter[1]. Otherwise the text before ';' is the spec itself. A spec is
        // "name,dir,size,tail": dir "up" gives 1, "down" 2 and anything else 5; tail "right" gives
        // 1, "left" 2 and anything else 0.
        string[] array = currentParameter[0].Split(';'); // 最初の文字のチェック

        switch ( array[0].ToLower() )  {
        case "npc" : 	// npcにすると固定できる。けど使わないと思う

            array = currentParameter[1].Split(',');
            currentSpeaker = GetNPCIndex(array[0]);

            if ( array.Length < 2) {
                nextFukidashiDir = 5;
                nextShippoDir = 0;
                // Each speak call flips currentWinIndex, so consecutive speakers alternate between
                // windows 0 and 1.
                SwitchCurrentMessageWindow();
            } else { 
                switch ( array[1].ToLower() ) {
                case "up":		nextFukidashiDir = 1; 		break;
                case "down":	nextFukidashiDir = 2; 		break;
                default :		nextFukidashiDir = 5; 		break;
                }
                
                SwitchCurrentMessageWindow();

                if(array.Length > 2)	{ 
                    // A third token is passed to s_winSize, which also sets resize, so an unknown
                    // letter falls back to the L size.
                    s_winSize(array[2].ToUpper());
                }

                if(array.Length > 3) {
                    switch ( array[3].ToLower() ) {
                    case "right":		nextShippoDir = 1;	break;
                    case "left":		nextShippoDir = 2;	break;
                    default :		    nextShippoDir = 0;	break;
                    }
                } else { 
                    nextShippoDir = 0; 
                }
            }
            break;

        default :	 	// キャラIDを打ち込むとIDで指定したNPCにする	

            // For example "me,down,S,left" makes the speaker the last triggered NPC, sets
            // fukidashi 2, flips the window, applies size S with 1 row, and sets tail 2. In the
            // "npc" form speakerName stays empty, so the log line shows no name.
            array = array[0].Split(',');			
            speakerName = array[0];

            if( array[0] == "me") // さっき話したやつ
            {
                currentSpeaker = triggerNpc;
            }
            else
            {
                currentSpeaker = NameToNPCIndex( speakerName);
            }

            if(  array.Length < 2) {				// 向き不定！

                nextFukidashiDir = 5;
                nextShippoDir = 0;
                SwitchCurrentMessageWindow();

            } else {

                switch ( array[1].ToLower() ) {
                case "up":		nextFukidashiDir = 1; 		break;
                case "down":	    nextFukidashiDir = 2;		break;
                default:		    nextFukidashiDir = 5; 		break;
                }

                SwitchCurrentMessageWindow();
                if(array.Length > 2)	{ 
                    s_winSize(array[2].ToUpper());
                }

                if(array.Length > 3) {
                    switch ( array[3].ToLower() ) {
                    case "right":		nextShippoDir = 1;	break;
                    case "left":		nextShippoDir = 2;	break;
                    default :		    nextShippoDir = 0;	break;
                    }
                } else { 
                    nextShippoDir = 0; 
                }
            }

            break;
        }

        // Only -1 is redirected to speaker 0; other negative results are kept.
        if ( currentSpeaker == -1 ) { currentSpeaker = 0; }
        string s = "speaker:" + speakerName + " NPC No." + currentSpeaker;
        
        switch ( nextFukidashiDir ) {
        case 1:  s += " 上向き"; 	break;
        case 2:  s += " 下向き";	break;
        default: s += " 向き不定";  break;
        }

        switch ( nextShippoDir ) {
        case 1:  s += " 尻尾右向き";	break;
        case 2:  s += " 尻尾左向き";	break;
        default: s += " 尻尾向き不定";	break;
        }

        moveWindow = false;
        memoryMonitor.Write( s, new Color(1f, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f) );
        memoryMonitor.SetFocusLastWritten();

        proceed = true;
    }

    private void SwitchCurrentMessageWindow()
    {
        // Toggles between 0 and 1 only; a current index of 2 also becomes 0.
        if(currentWinIndex == 0)
        {
            currentWinIndex = 1;
        }
        else
        {
            currentWinIndex = 0;
        }
    }

    void s_pcWin() {

        // The player is always speaker 0. The window is flipped as in s_speak and both directions
        // are reset, and a window that is already open gets a new line instead of being reopened.
        currentSpeaker = 0;

        SwitchCurrentMessageWindow();
        nextFukidashiDir = 5; nextShippoDir = 0;

        if(GetMessageWindowStatus(currentWinIndex) != 0) {
            NewlineMessageWindow(currentWinIndex);
        }
        moveWindow = false;	
        string s = "window [player char]";
        memoryMonitor.Write( s, new Color(1f, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f) );

        // Logs the player's field cell coordinates next to the window change.
        s = "pc:" + GameCore.m_field.m_player.m_cell_x + "," + GameCore.m_field.m_player.m_cell_y;
        memoryMonitor.Write( s, new Color(1f, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f) );

        memoryMonitor.SetFocusLastWritten();

        proceed = true;
    }

public int OpponentNoToNPCIndex( int oppoNo ) {
    // Opponent numbers are used directly as NPC indices, with 0 being the player.
    return oppoNo ; // npcは０番が自分の場合
}
public int OpponentNoToActorIndex( int oppoNo ) {
    return oppoNo ;
}
    void s_opponentWin() {
        // Unlike s_pcWin, the directions are reset only when the target window has status 0; an
        // open window keeps its directions and just gets a new line.
        currentSpeaker = OpponentNoToNPCIndex(opponentNo);

        SwitchCurrentMessageWindow();

        if(GetMessageWindowStatus(currentWinIndex) != 0) {
            NewlineMessageWindow(currentWinIndex);
        } else {
            nextFukidashiDir = 5; nextShippoDir = 0;
        }

        moveWindow = false;	
        string s = "window [opponent char]";
        memoryMonitor.Write( s, new Color(1f, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f) );
        memoryMonitor.SetFocusLastWritten();

        proceed = true;
    }

    void s_switchWin() { // 発言キャラ切り替え
        // Toggles the speaker between the player (0) and the opponent. If opponentNo maps to 0,
        // the speaker stays 0 on every call.
        if(currentSpeaker == 0)	{ 
            currentSpeaker = OpponentNoToNPCIndex(opponentNo);
        } else {
            currentSpeaker = 0;
        }

        // Flips the window the same way SwitchCurrentMessageWindow does, but leaves the bubble and
        // tail directions and the debug log untouched.
        if(currentWinIndex == 0) {
            currentWinIndex = 1;
        } else {
            currentWinIndex = 0;
        }
		
        if(GetMessageWindowStatus(currentWinIndex) != 0) {
            NewlineMessageWindow(currentWinIndex);
        }		

        moveWindow = false;
        proceed = true;
    }

    void s_continueWin() {
        // A closed current window hands over to the other of 0 and 1. A new line is added only if
        // that window is open, so with both closed only the index changes.
        currentWinIndex = ( messageWindow[currentWinIndex].IsClosed() == true )?((currentWinIndex==0)?1:0):currentWinIndex;

        if(!messageWindow[currentWinIndex].IsClosed()) {
            NewlineMessageWindow(currentWinIndex);
        }
        moveWindow   = false;					
        proceed      = true;
    }

    void s_clearWin() {
        proceed = true;

        // Clears the current window's contents without changing which window or speaker is
        // current.
        ClearMessageWindow(currentWinIndex);
    }

    void s_cutOutWindow() {
        proceed = true;
    
        // Closes windows 0 and 1 and then fades out, leaving alert window 2 as it is.
        messageWindow[0].Close();
        messageWindow[1].Close();
        // クリアまでの時間追加
        GS.FadeOut(2);

    }

    ///		指定位置にメッセージウインドウバー
    ///		メッセージ0に表示してあるメッセージを2の位置に移動して下げられるようになる
    ///		現在々は２つに限定して
    void s_specialWin() {
        string s = string.Empty;
        int posX = 0 ;
        int posY = 0 ;
        int meltId = 0;

        // x,y, dotWidth, Row
        string[] array = currentParameter[0].Split(';'); // 最初の文字のチェック
        // The argument is '$'-separated. Fields 1 to 3 each start with two hex digits for x, y and
        // a row/flag byte; "$40$10$83" gives x 64, y 16 and byte 0x83. A negative parse result
        // logs and returns with proceed left unchanged. Missing fields or fields shorter than two
        // characters throw.
        array = array[0].Split('$');
        string fmelt = array[1].Substring(0,2);
        posX = HexStringToInt( fmelt);
        if ( posX < 0 ) { Debug.Log( "x座標指定エラー:" + fmelt  );  return ; }
        fmelt = array[2].Substring(0,2);
        posY = HexStringToInt( fmelt);
        if ( posY < 0 ) { Debug.Log( "y座標指定エラー:" + fmelt  );  return ; }
        fmelt = array[3].Substring(0,2);
        int rowdot = HexStringToInt(fmelt);
        if ( rowdot < 0 ) { Debug.Log( "rowdot座標指定エラー:" + fmelt  );  return ; }
        // Bit 0x80 of the third byte picks window 1, otherwise window 0; 0x83 has the bit set, so
        // window 1 is used.
        if((rowdot & 0x80) != 0)	{ 
            currentWinIndex = 1;
        } else {
            currentWinIndex = 0;
        }

        // An open target window is closed first, then recreated at the new position.
        if(GetMessageWindowStatus(currentWinIndex) != 0) {
            messageWindow[currentWinIndex].Close();
        }
        nextFukidashiDir = 0; 
        nextShippoDir = 0;

        // The second hex digit of the third field selects the case. Every case calls
        // SetMessageWindow with the staged nextWinDotWidth and nextWinRow, and only unlisted
        // digits add an error log.
        fmelt = array[3].Substring(1,1);
        switch( fmelt) {
        case "2":
        case "4":			SetMessageWindow( currentWinIndex, posX, posY, nextWinDotWidth, nextWinRow );	break;
        case "1":
        case "3":			SetMessageWindow( currentWinIndex, posX, posY, nextWinDotWidth, nextWinRow );			break;
        default:		SetMessageWindow( currentWinIndex, posX, posY, nextWinDotWidth, nextWinRow );
            s = "sp win unknown [" + meltId + "]";
            memoryMonitor.Write( s, new Color(1f, 0.3f, 0.3f), new Color(0.2f, 0.2f, 0.2f, 0.5f) );
            break;
        }

        moveWindow   = false;
        // resize is cleared because the staged size has now been applied to the window.
        resize = false;
        s = "specialWin [" + meltId + "]";
        memoryMonitor.Write( s, new Color(1f, 0.7f, 0.8f), new Color(0.2f, 0.2f, 0.2f, 0.5f) );
        memoryMonitor.SetFocusLastWritten();

        proceed = true;
    }

}
