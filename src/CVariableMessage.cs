/*
 * Shows a message inside a CVariableWindow frame and reveals it one character at a time.
 * Initialize builds the frame, sizes it to fit the text and centres it on a 960 by 540 area. After
 * that, Draw is called each frame to draw the frame, a backing rectangle and the revealed part of
 * the text. SetMessage restarts the reveal, and SetDrawSpeed sets how many Draw calls pass between
 * characters. The size and position setters treat values that are too small or negative as
 * requests to fit or to centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class CVariableMessage
{
    /// <summary>
    /// Top-left corner shared by the frame, the backing rectangle and the text; SetWindowPos keeps
    /// it in step with m_Window.
    /// </summary>
    private int m_WindowPosX;		//!<	ウインドウの表示座標
    private int m_WindowPosY;		//!<	ウインドウの表示座標
    /// <summary>
    /// Size exactly as given to SetWindowSize; the frame keeps its own copy, raised to at least 48,
    /// while the backing rectangle uses these values.
    /// </summary>
    private int m_WindowSizeX;	//!<	ウインドウのサイズ
    private int m_WindowSizeY;	//!<	ウインドウのサイズ

    private CVariableWindow m_Window;		//!<	ウインドウ
    private string m_Message;	//!<	表示メッセージ
    private int m_DrawCount;		//!<	表示カウント
    private int m_DrawSpeed;		//!<	表示速度
    /// <summary>
    /// Counts down once per Draw; when it reaches zero or below, one more character is revealed and
    /// the counter is reloaded from m_DrawSpeed.
    /// </summary>
    private int m_DrawInterval;	//!<	表示カウント用インターバル
    private bool m_IsVisible;	//!<	表示 ON/OFF フラグ

    public CVariableMessage() {
    }

    //!
    // @brief	初期化
    //
    // @note	コンストラクタでいうと引数付きの物
    //
    // @param	Message		ダイアログ表示メッセージ
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void Initialize(string Message) {
        m_Message = Message;

        m_Window = new CVariableWindow();
        m_Window.Initialize();
        m_Window.SetPos(0, 0);
        // The size fields still hold earlier values here (zero on a first call), so the frame gets
        // a placeholder size that SetWindowSize replaces next.
        m_Window.SetSize(m_WindowSizeX, m_WindowSizeY);

        // Size must come before position: -1 fits the window to the message, and centring then
        // uses that fitted size.
        SetWindowSize(-1, -1);
        SetWindowPos(-1, -1);

        m_DrawCount = 0;
        m_DrawSpeed = 0;
        m_DrawInterval = 0;
        m_IsVisible = true;
    }

    //!
    // @brief	解放
    //
    // @note	デストラクタでいうと引数付きの物
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void Release() {
        m_Window.Release();
    }

    //!
    // @brief	描画
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void Draw() {
        if (m_IsVisible == false) return;
        m_Window.Draw();

        // Example with speed 3: the interval starts at 0, and the first Draw takes it to -1 and
        // reveals one character. It is then reset to 3, so the next character appears on the third
        // Draw after that.
        --m_DrawInterval;

        if (m_DrawInterval <= 0) {
            if (m_DrawCount < m_Message.Length) {
                ++m_DrawCount;
            }
            // A speed of 0 shows the whole message at once.
            if (m_DrawSpeed == 0) {
                m_DrawCount = m_Message.Length;
            }
            m_DrawInterval = m_DrawSpeed;
        }

        // m_DrawCount never exceeds the message length, because it only grows up to Length and
        // SetMessage resets it to zero.
        string text = m_Message.Substring(0, m_DrawCount);

        // The backing rectangle is drawn at depth 4000, starts 6 below the top and is 12 shorter
        // than the window.
        GS.FillRectZ(m_WindowPosX, m_WindowPosY + 6, 4000,
                     m_WindowSizeX,
                     m_WindowSizeY - 12,
                     0.5f);

        // The text is offset by half the width GS.StrDot reports for one full-width glyph, which
        // is half of the one-glyph padding SetWindowSize adds.
        int margin = GS.StrDot("あ") / 2;
        GS.DrawString(text, m_WindowPosX + margin, m_WindowPosY + margin, 0, Color.white, GS.FontEffect.SHADOW_WINDOW);
    }

    //!
    // @brief	ウインドウ位置の設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void SetWindowPos(int x, int y) {
        // A negative coordinate centres the window on 960 by 540; for a width of 200, x becomes
        // (960 - 200) / 2 = 380.
        if (x < 0) {
            x = (960 - m_WindowSizeX) / 2;
        }

        if (y < 0) {
            y = (540 - m_WindowSizeY) / 2;
        }

        m_WindowPosX = x;
        m_WindowPosY = y;
        m_Window.SetPos(m_WindowPosX, m_WindowPosY);
    }

    //!
    // @brief	ウインドウサイズの設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void SetWindowSize(int x, int y) {
        // Sizes below 1 fit the message: the widest line's width, or the line count times the
        // glyph size, plus one glyph of padding.
        if (x < 1) {
            x = GetMessageSizeX() + GS.StrDot("あ");
        }
        if (y < 1) {
            y = GetMessageSizeY() + GS.StrDot("あ");
        }
        m_WindowSizeX = x;
        m_WindowSizeY = y;
        m_Window.SetSize(m_WindowSizeX, m_WindowSizeY);
    }

    //!
    // @brief	メッセージの設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void SetMessage(string Message) {
        m_Message = Message;
        // Resetting both counters makes the next Draw reveal the first character immediately.
        m_DrawCount = 0;
        m_DrawInterval = 0;
    }

    //!
    // @brief	表示速度の設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void SetDrawSpeed(int Speed) {
        m_DrawSpeed = Speed;
    }

    //!
    // @brief	表示フラグの設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void SetVisible(bool IsVisible) {
        m_IsVisible = IsVisible;
    }

    //!
    // @brief	表示文字数の取得
    //
    // @date	2013/6/8
    //
    // @return	文字数
    //
    private int GetWordCountX() {
        // Longest line length in characters, with lines split on '\n'.
        string[] block1 = m_Message.Split('\n');
        int count = 0;
        for (int i = 0;i < block1.Length;i++) {
            if (count < block1[i].Length) {
                count = block1[i].Length;
            }
        }
        return count;
    }

    //!
    // @brief	表示行数の取得
    //
    // @date	2013/6/8
    //
    // @return	行数
    //
    private int GetWordCountY() {
        // An empty message still counts as one line, because Split returns one empty element.
        string[] block1 = m_Message.Split('\n');
        return block1.Length;
    }

    //!
    // @brief	表示サイズの取得
    //
    // @date	2013/6/12
    //
    // @return	表示サイズ
    //
    private int GetMessageSizeX() {
        // Same as GetWordCountX, but it measures with GS.StrDot instead of counting characters.
        string[] block1 = m_Message.Split('\n');
        int count = 0;
        for (int i = 0;i < block1.Length;i++) {
            if (count < GS.StrDot(block1[i])) {
                count = GS.StrDot(block1[i]);
            }
        }
        return count;
    }

    //!
    // @brief	表示サイズの取得
    //
    // @date	2013/6/12
    //
    // @return	表示サイズ
    //
    private int GetMessageSizeY() {
        string[] block1 = m_Message.Split('\n');
        // The width GS.StrDot reports for "あ" is used as the height of each line.
        return GS.StrDot("あ") * block1.Length;
    }
}
