/*
 * Keeps static pools of ten plain windows, ten CVariableMessage dialogs and ten
 * CVariableMessagePlus windows, addressed by slot index. Initialize must run first: it creates
 * every slot hidden. Release frees them all. Update draws all three pools on each call. The Set
 * methods place, fill and show a slot, and the Reset methods hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VariableWindowManager
{
    /// <summary>
    /// Slot count shared by all three pools; the index checks reject only values of MaxWindow or
    /// more.
    /// </summary>
    private static int MaxWindow = 10;
    private static CVariableWindow[] m_Window = new CVariableWindow[MaxWindow];//!< ウインドウ
    private static CVariableMessage[] m_Message = new CVariableMessage[MaxWindow];//!< ダイアログ用
    private static CVariableMessagePlus[] m_MessagePlus = new CVariableMessagePlus[MaxWindow];//!<ちゃんとした奴
    public VariableWindowManager() {
    }
    //!
    // @brief	初期化
    //
    // @data    2013/6/8
    //
    // @return	なし
    //
    public static void Initialize() {
        for (int i = 0; i < MaxWindow; i++) {
            m_Window[i] = new CVariableWindow();
            m_Window[i].Initialize();
            m_Window[i].SetVisible(false);
        }
        for (int i = 0; i < MaxWindow; i++) {
            m_Message[i] = new CVariableMessage();
            // Each dialog starts with an empty message and stays hidden until SetMessage shows it.
            m_Message[i].Initialize(string.Empty);
            m_Message[i].SetVisible(false);
        }
        for (int i = 0;i < MaxWindow;++i) {
            m_MessagePlus[i] = new CVariableMessagePlus();
            m_MessagePlus[i].Initialize();
            m_MessagePlus[i].SetVisible(false);
        }
    }

    //!
    // @brief	解放
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public static void Release() {
        // Must follow Initialize, because every slot is dereferenced.
        for (int i = 0; i < MaxWindow; i++) {
            m_Window[i].Release();
        }
        for (int i = 0; i < MaxWindow; i++) {
            m_Message[i].Release();
        }
        for (int i = 0;i < MaxWindow;++i) {
            m_MessagePlus[i].Release();
        }
    }

    //!
    // @brief	更新
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public static void Update() {
        // Drawing order is plain windows, then dialogs, then plus windows, each pool in slot
        // order.
        for (int i = 0; i < MaxWindow; i++) {
            m_Window[i].Draw();
        }
        for (int i = 0; i < MaxWindow; i++) {
            m_Message[i].Draw();
        }
        for (int i = 0;i < MaxWindow;++i) {
            m_MessagePlus[i].Draw();
        }
    }

    //!
    // @brief	ウインドウの設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public static void SetWindow(int i, int x, int y, int w, int h) {
        // Slots of MaxWindow or more are ignored without any error.
        if (MaxWindow <= i) return;

        m_Window[i].SetPos(x, y);
        m_Window[i].SetSize(w, h);
        m_Window[i].SetVisible(true);
    }

    //!
    // @brief	ウインドウの解放
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public static void ResetWindow(int i) {
        if (MaxWindow <= i) return;

        // Only hides the window; position and size stay until the next SetWindow.
        m_Window[i].SetVisible(false);
    }

    //!
    // @brief	ダイアログウインドウの設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public static void SetMessage(int i, int x, int y, int w, int h, string Messgae) {
        if (MaxWindow <= i) return;

        // The message is set first so that a w or h below 1 fits the new text. Size comes before
        // position so that a negative x or y centres on the new size.
        m_Message[i].SetMessage(Messgae);
        m_Message[i].SetWindowSize(w, h);
        m_Message[i].SetWindowPos(x, y);
        m_Message[i].SetVisible(true);
    }

    //!
    // @brief	ダイアログウインドウの解放
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public static void ResetMessage(int i) {
        if (MaxWindow <= i) return;

        // The dialog is only hidden; its text and reveal state stay until the next SetMessage.
        m_Message[i].SetVisible(false);
    }

    //!
    // @brief	ダイアログウインドウの設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public static void SetMessagePlus(int i, int x, int y, int WordCountX, int WordCountY, string mess) {
        if (MaxWindow <= i) return;

        m_MessagePlus[i].SetWindowSize(WordCountX, WordCountY);
        m_MessagePlus[i].SetWindowPos(x, y);
        {
            // Each comma-separated piece goes to its own SetMessage call, in order; a string
            // without commas gives a single call.
            string[] block1 = mess.Split(',');
            for (int j = 0;j < block1.Length;j++) {
                m_MessagePlus[i].SetMessage(block1[j]);
            }
        }
        m_MessagePlus[i].SetVisible(true);
    }

    public static void SetMessagePlus2(int i, int x, int y, int WordCountX, int WordCountY, string mess) {
        if (MaxWindow <= i) return;

        m_MessagePlus[i].SetWindowSize(WordCountX, WordCountY);
        m_MessagePlus[i].SetWindowPos(x, y);
        {
                // The whole string goes in one call, so commas are not treated as separators.
                m_MessagePlus[i].SetMessage(mess);
        }
        m_MessagePlus[i].SetVisible(true);
    }

    //-- Sxでも','で行送り可にしてみた
    public static void SetMessagePlus3(int _i,int _x,int _y,int _sx,int wordcountY,string mess) {
        if (MaxWindow <= _i) return;

        // Sizes through SetWindowSizeSx instead of SetWindowSize, then splits on commas as
        // SetMessagePlus does.
        m_MessagePlus[_i].SetWindowSizeSx(_sx,wordcountY);
        m_MessagePlus[_i].SetWindowPos(_x,_y);
        {
            string[] block1 = mess.Split(',');
            for (int j = 0;j < block1.Length;j++) {
                m_MessagePlus[_i].SetMessage(block1[j]);
            }
        }
        m_MessagePlus[_i].SetVisible(true);
    }

    //-- 全角文字入力専用に作った
    public static void SetMessagePlus4(int _i,int _x,int _y,int _sx,int wordcountY,string mess) {
        if (MaxWindow <= _i) return;

        // Same sizing as SetMessagePlus3, but the text is passed whole, as in SetMessagePlus2.
        m_MessagePlus[_i].SetWindowSizeSx(_sx,wordcountY);
        m_MessagePlus[_i].SetWindowPos(_x,_y);
        {
            m_MessagePlus[_i].SetMessage(mess);
        }
        m_MessagePlus[_i].SetVisible(true);
    }

    public static void SetMessagePlus(int i, int x, int y, int WordCountX, int WordCountY) {
        if (MaxWindow <= i) return;

        // Resizes, moves and shows the slot without changing its text.
        m_MessagePlus[i].SetWindowSize(WordCountX, WordCountY);
        m_MessagePlus[i].SetWindowPos(x, y);
        m_MessagePlus[i].SetVisible(true);
    }

    public static void SetMessagePlus(int i, int x, int y) {
        if (MaxWindow <= i) return;

        // Moves and shows the slot, keeping its size and text.
        m_MessagePlus[i].SetWindowPos(x, y);
        m_MessagePlus[i].SetVisible(true);
    }

    public static void SetMessagePlus(int i, string mess, bool change_ok = false) {
        if (MaxWindow <= i) return;

        m_MessagePlus[i].SetMessage(mess, change_ok);
    }

    public static void SetMessagePlusSelect(int i, int selection) {
        if (MaxWindow <= i) return;

        m_MessagePlus[i].SetSelectLine(selection);
    }

    public static int MessagePlusGetSelect(int i) {
        // Returns -1 for a slot index of MaxWindow or more.
        if (MaxWindow <= i) return -1;

        return m_MessagePlus[i].GetSelectLine();
    }

    public static void MessagePlusClear(int i) {
        // Unlike the other slot methods, this one and MessagePlusGetListCount do not check the
        // index against MaxWindow.
        m_MessagePlus[i].ClearMessage();
    }

    public static int MessagePlusGetListCount(int winNum) {
        return m_MessagePlus[winNum].GetWordCountY();
    }

    public static int GetLength(int WordCountX) {			//!<	ウィンドウの大きさを返す
        // Width for WordCountX full-width characters plus one more. For 10 it is 11 times the
        // width GS.StrDot reports for "あ", the same one-glyph padding
        // CVariableMessage.SetWindowSize adds.
        return GS.StrDot("あ") * (WordCountX + 1);
    }

    //!
    // @brief	ダイアログウインドウの解放
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public static void ResetMessagePlus(int i) {
        if (MaxWindow <= i) return;

        // Hides the slot and also clears its text, unlike ResetMessage, which keeps the text.
        m_MessagePlus[i].SetVisible(false);
        m_MessagePlus[i].ClearMessage();
    }
}
