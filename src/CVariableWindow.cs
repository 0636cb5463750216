/*
 * Draws a resizable window frame from nine textures, one for each corner, edge and the centre, in
 * one of three colour sets. Initialize loads the chosen set and builds one sprite per piece. Until
 * then the sprite arrays hold null, so Draw, Release and SetPriority need Initialize first. Draw
 * puts the corners at fixed 24-unit offsets and stretches the edge and centre sprites to fill the
 * space between them. It can also add an inner mask rectangle. Position and size are plain fields
 * changed through SetPos and SetSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class CVariableWindow
{
    //!< ウィンドウカラー
    public const int BLUE = 0;
    /// <summary>
    /// Together with BLUE, these are the colour values Initialize accepts; any other value falls
    /// back to the blue set.
    /// </summary>
    public const int RED = 1;
    public const int LIBLUE = 2;
    
    private int m_PosX;			//!<	表示位置(X軸)
    private int m_PosY;			//!<	表示位置(Y軸)
    private int m_SizeX;		//!<	大きさ(X軸)
    private int m_SizeY;		//!<	大きさ(Y軸)
    private bool m_IsVisible;	//!<	表示ON/OFFフラグ
    
    /// <summary>
    /// Both arrays are indexed by the WINDOW piece numbers, so their length is WINDOW.MAX, nine.
    /// </summary>
    private Texture2D[] m_Texture = new Texture2D[(int)WINDOW.MAX];
    private GS.Sprite[]  m_Sprite = new GS.Sprite[(int)WINDOW.MAX];

    /// <summary>
    /// Texture paths listed in WINDOW order from top-left to bottom-right; the red and light-blue
    /// sets use the same order, and Initialize reads all three by the same index.
    /// </summary>
    string[] m_FileNameBlue = new string[]{
        "battle_window/btlwdw_08.png", //LU
        "battle_window/btlwdw_01.png", //CU
        "battle_window/btlwdw_02.png", //RU
        "battle_window/btlwdw_07.png", //LC
        "battle_window/btlwdw_00.png", //CC
        "battle_window/btlwdw_03.png", //RC
        "battle_window/btlwdw_06.png", //LD
        "battle_window/btlwdw_05.png", //CD
        "battle_window/btlwdw_04.png", //RD
    };
    string[] m_FileNameRed = new string[]{
        "battle_window/btlwdw_red_08.png",
        "battle_window/btlwdw_red_01.png",
        "battle_window/btlwdw_red_02.png",
        "battle_window/btlwdw_red_07.png",
        "battle_window/btlwdw_red_00.png",
        "battle_window/btlwdw_red_03.png",
        "battle_window/btlwdw_red_06.png",
        "battle_window/btlwdw_red_05.png",
        "battle_window/btlwdw_red_04.png",
    };
    string[] m_FileNameLightBlue = new string[]{
	    "battle_window/btlwdw_s_08.png",
	    "battle_window/btlwdw_s_01.png",
        "battle_window/btlwdw_s_02.png",
        "battle_window/btlwdw_s_07.png",
        "battle_window/btlwdw_s_00.png",
        "battle_window/btlwdw_s_03.png",
        "battle_window/btlwdw_s_06.png",
        "battle_window/btlwdw_s_05.png",
        "battle_window/btlwdw_s_04.png",
    };

    public CVariableWindow() {
        m_PosX = 0;
        m_PosY = 0;
        m_SizeX = 0;
        m_SizeY = 0;
        // A newly built window is hidden and has no sprites; Initialize makes it visible.
        m_IsVisible = false;

        for (int i = 0;i < (int)WINDOW.MAX;++i) {
            m_Texture[i] = null;
            m_Sprite[i] = null;
        }
    }

    //!
    // @brief	初期化
    //
    // @note	コンストラクタでいうと引数付きの物
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void Initialize(int windowColor = BLUE) {
        string[] p_FileNameWindow = null;

        // Any windowColor other than RED or LIBLUE, BLUE included, picks the blue set.
        if (windowColor == RED) {
            p_FileNameWindow = m_FileNameRed;
        } else if (windowColor == LIBLUE) {
            p_FileNameWindow = m_FileNameLightBlue;
        } else {
            p_FileNameWindow = m_FileNameBlue;
        }
        for (int i = 0;i < m_Texture.Length;++i) {
            m_Texture[i] = Util.LoadTexture(p_FileNameWindow[i]);
            {
                // Clamping keeps stretched pieces from wrapping at their borders, and point
                // filtering gives nearest-neighbour sampling.
                m_Texture[i].wrapMode = TextureWrapMode.Clamp;
                m_Texture[i].filterMode = FilterMode.Point;
            }
        }

        for (int i = 0;i < m_Sprite.Length;++i) {
            m_Sprite[i] = new GS.Sprite();
            m_Sprite[i].SetTexture(m_Texture[i]);
            m_Sprite[i].SetFlip(1);											//!<	フリップ処理
            m_Sprite[i].SetScale(0.25f);										//!<	スケールをセット４倍なので割る４してある
            m_Sprite[i].SetUVAdjust(3.0f);									//!<	UV値を調整してタイル化
        }

        // Default rectangle used until SetPos and SetSize are called; only the 449 by 262 size
        // takes effect, since it overwrites 160 by 160.
        m_PosX = 155;
        m_PosY = 106;
        m_SizeX = 160;
        m_SizeY = 160;
        //-- 破棄時にこけない様にかえたら出来た
        m_SizeX = 449;
        m_SizeY = 262;
        m_IsVisible = true;
    }

    //!
    // @brief	解放
    //
    // @note	デストラクタでいうと引数付きの物
    //
    // @date	2013/6/8
    //
    // @return	なし)
    //
    public void Release() {
        // Textures are destroyed first and then the sprites are ended, with every slot set back to
        // null.
        for (int i = 0;i < m_Texture.Length;++i) {
            Util.Destroy(m_Texture[i]);
            m_Texture[i] = null;
        }
        for (int i = 0;i < m_Sprite.Length;++i) {
            m_Sprite[i].Term();
            m_Sprite[i] = null;
        }
    }

    //!
    // @brief	描画
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void Draw(bool mask = false) {
        if (m_IsVisible == false) return;

        // Corners are 24 units square: column 1 is the left edge, column 2 starts 24 in, and
        // column 3 starts 24 before the right edge; rows follow the same rule.
        float PosX1 = m_PosX;
        float PosX2 = m_PosX + 24;
        float PosX3 = m_PosX + m_SizeX - 24;

        float PosY1 = m_PosY;
        float PosY2 = m_PosY + 24;
        float PosY3 = m_PosY + m_SizeY - 24;

        // Stretch factor for the middle span, SizeX - 48, in units of 24. For SizeX 449 it is 401
        // / 24, about 16.7, so the top edge is drawn at 16.7 times the base 0.25 scale; a size of
        // 48 gives zero.
        float TileX = (m_SizeX - 48) / 24.0f;
        float TileY = (m_SizeY - 48) / 24.0f;

        // Only the edges and the centre are rescaled, along the axes they stretch; the corners
        // keep the 0.25 scale set in Initialize.
        m_Sprite[(int)WINDOW.CU].SetScale(TileX * 0.25f, 0.25f);
        m_Sprite[(int)WINDOW.CD].SetScale(TileX * 0.25f, 0.25f);
        m_Sprite[(int)WINDOW.LC].SetScale(0.25f, TileY * 0.25f);
        m_Sprite[(int)WINDOW.RC].SetScale(0.25f, TileY * 0.25f);
        m_Sprite[(int)WINDOW.CC].SetScale(TileX * 0.25f, TileY * 0.25f);

        m_Sprite[(int)WINDOW.LU].Draw(PosX1, PosY1);
        m_Sprite[(int)WINDOW.CU].Draw(PosX2, PosY1);
        m_Sprite[(int)WINDOW.RU].Draw(PosX3, PosY1);

        m_Sprite[(int)WINDOW.LC].Draw(PosX1, PosY2);
        m_Sprite[(int)WINDOW.CC].Draw(PosX2, PosY2);
        m_Sprite[(int)WINDOW.RC].Draw(PosX3, PosY2);

        m_Sprite[(int)WINDOW.LD].Draw(PosX1, PosY3);
        m_Sprite[(int)WINDOW.CD].Draw(PosX2, PosY3);
        m_Sprite[(int)WINDOW.RD].Draw(PosX3, PosY3);

        // Optional mask rectangle at depth 4000, inset 8 on every side.
        if (mask == true) {
            GS.FillRectZ(m_PosX + 8, m_PosY + 8, 4000,
                         m_SizeX - 16,
                         m_SizeY - 16,
                         0.5f);
        }
    }

    //!
    // @brief	位置の設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void SetPos(int x, int y) {
        m_PosX = x;
        m_PosY = y;
    }

    //!
    // @brief	サイズの設定
    //
    // @date	2013/6/8
    //
    // @return	なし
    //
    public void SetSize(int x, int y) {
        // Sizes below 48, the two 24-unit corners, are raised to 48, so a size set here never
        // gives a negative tile factor in Draw.
        if (x < 48) {
            x = 48;
        }
        if (y < 48) {
            y = 48;
        }

        m_SizeX = x;
        m_SizeY = y;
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

    /// <summary>
    /// Passes the same priority to all nine piece sprites, so it must follow Initialize.
    /// </summary>
    public void SetPriority(int priority) {
        for (int i = 0;i < m_Sprite.Length;++i) {
        m_Sprite[i].SetPriority(priority);
        }
    }

    //!< ウィンドウパーツ番号
    private enum WINDOW : int {
        /// <summary>
        /// Piece numbers read row by row, left/centre/right across up/centre/down; they index the
        /// sprite, texture and file name arrays.
        /// </summary>
        LU = 0,
        CU = 1,
        RU = 2,
        LC = 3,
        CC = 4,
        RC = 5,
        LD = 6,
        CD = 7,
        RD = 8,
        /// <summary>
        /// MAX is the piece count that sizes the arrays, not a piece.
        /// </summary>
        MAX = 9,
    }
}
