/*
 * Manages three menu cursors for formation screens and works out which formation IDs the party may
 * choose. Init loads two cursor textures: the command and main target cursors get the default one
 * and the sub target cursor gets the pink one. Draw and Release act on all three cursors, while
 * SetPos and SetVisible route to one of them by the CURSOR_ constants. The formation part reads
 * the party's formation ID and unlock flag bits from shared party data, turns the ID into a member
 * count, and builds the list of IDs open for that count.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class FormMenuCursor
{
    public CursorObject commandCursor;
    public CursorObject targetCursorMain;
    public CursorObject targetCursorSub;

    private int mainTarget;
    private int subTarget;

    /// <summary>
    /// Loaded in SetUp. The default texture is shared by the command cursor and the main target
    /// cursor.
    /// </summary>
    private Texture2D cursorTextureDef;
    private Texture2D cursorTexturePink;

    /// <summary>
    /// コマンドのカーソル
    /// </summary>
    public const int CURSOR_COMMAND = 0;

    /// <summary>
    /// ターゲット選択時のカーソル
    /// </summary>
    public const int CURSOR_TARGET_MAIN = 1;

    /// <summary>
    /// ターゲット選択時のカーソル低スピードキャラ対象時色違
    /// </summary>
    public const int CURSOR_TARGET_SUB = 2;

    /// <summary>
    /// Bit n stands for formation ID n + 1; for example, 1 &lt;&lt; 15 is ID 16 and 1 &lt;&lt; 30
    /// is ID 31. ID 0 has the value 0 because it needs no bit. GetFormOperationalResult tests only
    /// bits 0 to 9, using literal masks rather than these members.
    /// </summary>
    public enum FORMATION_BIT
    {
        FREE_FIGHT_5 = 0,
        SPECULATION = 1 << 0,
        WHIRL_WIND = 1 << 1,
        HOUTENBU_NO_JIN = 1 << 2,
        GENBU_JIN = 1 << 3,
        POWER_RISE = 1 << 4,
        RYUU_JIN = 1 << 5,
        TRI_ANCHOR = 1 << 6,
        KOKETSU_JIN = 1 << 7,
        HUNTER_SHIFT = 1 << 8,
        DESERT_LANCE_5 = 1 << 9,
        FREE_FIGHT_BOTSU_1 = 1 << 10,
        FREE_FIGHT_BOTSU_2 = 1 << 11,
        FREE_FIGHT_BOTSU_3 = 1 << 12,
        FREE_FIGHT_KYOUTOU = 1 << 13,
        TOURNAMENT = 1 << 14,
        FREE_FIGHT_4 = 1 << 15,
        BATTLE_SHIELD = 1 << 16,
        SPELL_PYRAMID = 1 << 17,
        DESERT_LANCE_4 = 1 << 18,
        AKI = 1 << 19,
        AKI_1 = 1 << 20,
        AKI_2 = 1 << 21,
        AKI_3 = 1 << 22,
        FREE_FIGHT_3 = 1 << 23,
        CLOSE_DELTA = 1 << 24,
        OPEN_DELTA = 1 << 25,
        SANNIN_SONO_SAN = 1 << 26,
        SANNIN_SONO_YON = 1 << 27,
        FREE_FIGHT_2 = 1 << 28,
        LIFE_SHIELD = 1 << 29,
        FREE_FIGHT_1 = 1 << 30,

    }

    public FormMenuCursor()
    {
    }

    /// <summary>
    /// Loads both textures from fixed paths and sets them to repeat. Init calls this first, so each
    /// Init gives the cursors fresh objects and textures.
    /// </summary>
    private void SetUp()
    {
        commandCursor = new CursorObject();
        targetCursorMain = new CursorObject();
        targetCursorSub = new CursorObject();

        cursorTextureDef = Util.LoadTexture("menu/cursor/cursor_00.png", false);
        cursorTexturePink = Util.LoadTexture("menu/cursor/cursor_01.png", false);

        cursorTextureDef.wrapMode = TextureWrapMode.Repeat;
        cursorTexturePink.wrapMode = TextureWrapMode.Repeat;
    }

    /// <summary>
    /// Texture assignment is fixed here, with only the sub target cursor getting the pink texture.
    /// </summary>
    public void Init()
    {
        SetUp();

        commandCursor.Init(cursorTextureDef);
        targetCursorMain.Init(cursorTextureDef);
        targetCursorSub.Init(cursorTexturePink);
    }

    public void Draw()
    {
        commandCursor.Draw();
        targetCursorMain.Draw();
        targetCursorSub.Draw();
    }

    /// <summary>
    /// Nulls the cursors after releasing them, so Draw, SetPos or SetVisible after this throws
    /// until Init runs again.
    /// </summary>
    public void Release()
    {
        commandCursor.Release();
        targetCursorMain.Release();
        targetCursorSub.Release();

        commandCursor = null;
        targetCursorMain = null;
        targetCursorSub = null;
    }

    /// <summary>
    /// カーソル位置登録
    /// </summary>
    /// <param name="px"></param>
    /// <param name="py"></param>
    /// <param name="_cursorNo"></param>
    public void SetPos(float px, float py, int _cursorNo)
    {
        // The checks are independent, so a number other than the three constants changes nothing
        // and raises no error.
        if (_cursorNo == CURSOR_COMMAND)
        {
            commandCursor.SetPos(px, py);
        }
        if (_cursorNo == CURSOR_TARGET_MAIN)
        {
            targetCursorMain.SetPos(px, py);
        }
        if (_cursorNo == CURSOR_TARGET_SUB)
        {
            targetCursorSub.SetPos(px, py);
        }
    }

    /// <summary>
    /// カーソル可視設定
    /// </summary>
    /// <param name="_isVisible"></param>
    /// <param name="_cursorNo"></param>
    public void SetVisible(bool _isVisible, int _cursorNo)
    {
        if (_cursorNo == CURSOR_COMMAND)
        {
            commandCursor.SetVisible(_isVisible);
        }
        if (_cursorNo == CURSOR_TARGET_MAIN)
        {
            targetCursorMain.SetVisible(_isVisible);
        }
        if (_cursorNo == CURSOR_TARGET_SUB)
        {
            targetCursorSub.SetVisible(_isVisible);
        }
    }

    #region カーソル内部処理

    /// <summary>
    /// カーソルの内容を設置（メニュー）
    /// </summary>
    /// <param name="_array"></param>
    /// <param name="_name"></param>
    public void SetCursor(string[] _array, string _name)
    {
        commandCursor.SetVisible(true);

        // The cursor row is the name's index in the array. X is fixed at 163 and y is 120 + index
        // * 40, so index 2 gives (163, 200). A name not in the array gives index -1 and therefore
        // y 80.
        int _page = System.Array.IndexOf(_array, _name);

        int set_pos_x = 163;
        int set_pos_y = 120 + _page * 40;

        commandCursor.SetPos(set_pos_x, set_pos_y);
    }

    /// <summary>
    /// カーソルの内容を設置（対象キャラ）
    /// </summary>
    /// <param name="_array"></param>
    /// <param name="_name"></param>
    /// <param name="_cursorNo"></param>
    public void SetTargetCursor(string[] _array, string _name, int _cursorNo)
    {
        if (_cursorNo == CURSOR_TARGET_MAIN)
        {
        }
        if (_cursorNo == CURSOR_TARGET_SUB)
        {
        }
    }

    /// <summary>
    /// タッチで反応したカーソルの判定返し（_menuScroll:カーソル最大表示数）
    /// </summary>
    /// <param name="_cursor"></param>
    /// <param name="_array"></param>
    /// <param name="_touchName"></param>
    /// <param name="_menuScroll"></param>
    /// <returns></returns>
    public bool IsTouchCursor(ref int _cursor, string[] _array, string _touchName, int _menuScroll)
    {
        if (_array.Length <= 0)
        {
            return false;
        }

        int _page = System.Array.IndexOf(_array, _touchName);

        return false;
    }

    #endregion

    #region 陣形による制御関数

    /// <summary>
    /// 陣形によるキャラクターの行動の制御（使用可能な行動は_framFlagにbitで管理）
    /// </summary>
    /// <returns></returns>
    private int[] GetUseFormation()
    {
        // 使用する陣形を取得する
        int _formFlag = GameCore.m_partyWork._form_flag;

        // 現在の配置している人数を取り出す
        int _formationID = GameCore.m_partyWork._formation;
        // The member count comes from the formation ID, not from the party size, and an ID outside
        // the known groups throws inside this call.
        int _member = GetCurrentBattleMemberNum(_formationID);

        int[] _result = this.GetFormOperationalResult(_formFlag, _member);



        return _result;
    }

    /// <summary>
    /// Maps formation IDs to member counts: 0 to 10 give 5, 16 to 19 give 4, 24 to 26 give 3, 29
    /// and 30 give 2, and 31 gives 1. Any other ID, such as 11 or 20, throws.
    /// </summary>
    private int GetCurrentBattleMemberNum(int _formationID)
    {
        int _member = 0;

        switch (_formationID)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                _member = 5;
                break;
            case 16:
            case 17:
            case 18:
            case 19:
                _member = 4;
                break;
            case 24:
            case 25:
            case 26:
                _member = 3;
                break;
            case 29:
            case 30:
                _member = 2;
                break;
            case 31:
                _member = 1;
                break;
            default:
                throw new System.Exception("予期せぬエラー！！");
        }

        return _member;
    }

    /// <summary>
    /// For one to four members the list is fixed and the flags are ignored. For five members, ID 0
    /// always comes first and each set bit from 0 to 9 adds ID bit + 1 in ascending order. For
    /// example, a flag of 5 (bits 0 and 2) gives [0, 1, 3], and a flag of 0 gives [0]. A count
    /// outside 1 to 5 throws.
    /// </summary>
    private int[] GetFormOperationalResult(int _formFlag, int _member)
    {
        //_formFlagの数と_memberの数から陣を作る

        List<int> formOperational = new List<int>();

        //マルチか人数で分岐
        switch (_member)
        {
            default:
                throw new System.Exception("フォーメーションメンバーが予期せぬエラー！！");
            case 1://1人
                formOperational.Add(31);
                break;
            case 2://2人
                formOperational.Add(29);
                formOperational.Add(30);
                break;
            case 3://3人
                formOperational.Add(24);
                formOperational.Add(25);
                formOperational.Add(26);
                break;
            case 4://4人
                formOperational.Add(16);
                formOperational.Add(17);
                formOperational.Add(18);
                formOperational.Add(19);
                break;
            case 5://5人
                formOperational.Add(0);//フリーファイトは固定

                if ((_formFlag & 1) != 0)//投機
                {
                    formOperational.Add(1);
                }

                if ((_formFlag & 2) != 0)//つむじ風
                {
                    formOperational.Add(2);
                }

                if ((_formFlag & 4) != 0)//方天Vの陣
                {
                    formOperational.Add(3);
                }

                if ((_formFlag & 8) != 0)//玄武陣
                {
                    formOperational.Add(4);
                }

                if ((_formFlag & 16) != 0)//パワーライズ
                {
                    formOperational.Add(5);
                }

                if ((_formFlag & 32) != 0)//竜神陣
                {
                    formOperational.Add(6);
                }

                if ((_formFlag & 64) != 0)//トリ錨
                {
                    formOperational.Add(7);
                }

                if ((_formFlag & 128) != 0)//虎穴陣
                {
                    formOperational.Add(8);
                }

                if ((_formFlag & 256) != 0)//ほたて
                {
                    formOperational.Add(9);
                }

                if ((_formFlag & 512) != 0)//デザートランス5
                {
                    formOperational.Add(10);
                }
                break;
        }

        return formOperational.ToArray();
    }

    #endregion
}
