/// <summary>
/// Runs the formation screen. Here the player picks a battle formation for the party, watches the
/// character sprites jump into place, swaps which member stands in which slot, and browses the
/// formation's tactics. The field `m_proc` chooses what happens each frame: input is routed to the
/// handlers, or Update waits in ANIME until every character animation ends and then switches to
/// `m_nextProc`, which sets up either the formation list or the swap view. The formation list comes
/// from a `FormationTable` row chosen through `SelectTable` by party size, filtered by the party's
/// unlocked-formation bit flags. The chosen formation, and any swap of member order, is written
/// straight into the shared party work. In INFO mode the nested `FormationCharaDetails` panels draw
/// each member's HP, LP, DF and MDF from glyph textures.
/// </summary>
internal class MenuFormation : MenuBase
{
    /// <summary>
    /// Screen states. ANIME is a waiting state: Update leaves it only after no character is
    /// animating, then moves to whatever `m_nextProc` holds.
    /// </summary>
    private enum PROC
    {
        MENU = 0,
        INFO = 1,
        REPLACE = 2,
        TEC = 3,
        ANIME = 4,
    }

    /// <summary>
    /// Draws one party slot's stat panel as textured glyphs, using letter textures and digit
    /// textures 0 to 9 loaded once in Initialize. The glyphs go through a fixed pool of 20 sprites
    /// that is reused every frame. Initialize must run before Draw, and Term destroys the pool's
    /// materials.
    /// </summary>
    public class FormationCharaDetails
    {
        /// <summary>
        /// Indices into `mojiTextureNameTable` and `m_mojiTextures`. Each value must match the
        /// position of the matching letter's file name in that table.
        /// </summary>
        private const int H = 0;
        private const int P = 1;
        private const int L = 2;
        private const int D = 3;
        private const int F = 4;
        private const int M = 5;

        /// <summary>
        /// Party member whose stats are read. It is set by Initialize and replaced by SetCharaId
        /// when members are swapped.
        /// </summary>
        private int m_charaId;
        /// <summary>
        /// Offset from `m_basePoint`. The panel's origin is `basePoint + position`, and the scaled
        /// layout offsets in Draw are added to that origin.
        /// </summary>
        private UnityEngine.Vector2 m_position;
        private UnityEngine.Vector2 m_basePoint;
        private float m_scale;
        /// <summary>
        /// Count of pool sprites used in the current Draw call. Draw resets it to zero, and
        /// DrawTexture drops any glyph past the 20th.
        /// </summary>
        private int m_drawCount;

        private UnityEngine.Texture[] m_mojiTextures;
        private UnityEngine.Texture[] m_numTextures;
        private TexSprite[] m_drawSprites;

        private readonly string[] mojiTextureNameTable = new string[]
        {
            "form_txt/jinkei_txt_H.png",
            "form_txt/jinkei_txt_P.png",
            "form_txt/jinkei_txt_L.png",
            "form_txt/jinkei_txt_D.png",
            "form_txt/jinkei_txt_F.png",
            "form_txt/jinkei_txt_M.png"
        };

        public UnityEngine.Vector2 position
        {
            get { return m_position; }
            set { m_position = value; }
        }

        public UnityEngine.Vector2 basePoint
        {
            get { return m_basePoint; }
            set { m_basePoint = value; }
        }

        public float scale
        {
            get { return m_scale; }
            set { m_scale = value; }
        }


        /// <summary>
        /// Must be called before Draw or SetCharaId can have any visible effect, because every
        /// texture and sprite array is created here.
        /// </summary>
        public void Initialize(int charaId)
        {
            m_charaId = charaId;

            m_mojiTextures = new UnityEngine.Texture[mojiTextureNameTable.Length];
            for (int i = 0; i < m_mojiTextures.Length; ++i)
            {
                m_mojiTextures[i] = MenuTextureManager.Load(mojiTextureNameTable[i]);
            }

            // The digit array is indexed by digit value, so index i must hold the texture for
            // digit i; DrawNum relies on this.
            m_numTextures = new UnityEngine.Texture[10];
            for (int i = 0; i < m_numTextures.Length; ++i)
            {
                m_numTextures[i] = MenuTextureManager.Load("btl_num/num_" + i + ".png");
            }

            // Twenty sprites cover the worst case in Draw: 2+3 for HP, 2+2 for LP, 2+2 for DF and
            // 3+2 for MDF come to 18 glyphs.
            m_drawSprites = new TexSprite[20];
            for (int i = 0; i < m_drawSprites.Length; ++i)
            {
                m_drawSprites[i] = new TexSprite();
            }

            // Every layout offset and glyph size is multiplied by this value. For example, the LP
            // label at local x 246 lands 98.4 units right of the panel origin.
            m_scale = 0.4f;
        }

        /// <summary>
        /// The textures come from `MenuTextureManager` and are not released here; only the
        /// per-sprite materials are destroyed. Calling this before Initialize does nothing because
        /// of the null check.
        /// </summary>
        public void Term()
        {
            if (m_drawSprites != null)
            {
                for (int i = 0; i < m_drawSprites.Length; ++i)
                {
                    m_drawSprites[i].Term();
                }
            }
        }

        /// <summary>
        /// HP, LP and the armor totals are read fresh on every call, so a swap made through
        /// SetCharaId shows on the next frame.
        /// </summary>
        public void Draw()
        {
            // Each frame starts claiming sprites from the front of the pool again.
            m_drawCount = 0;

            PlayerWork playerWork = GameCore.m_playerWork[m_charaId];
            int hp = playerWork._hp;
            int lp = playerWork._lp;
            int df, mdf;
            MenuManager.GetCharaArmorTotal(m_charaId, out df, out mdf);

            // Panel origin in the same coordinate space as the character sprite, which
            // `SetDetailsInfoPos` supplies as `basePoint`.
            UnityEngine.Vector2 basePos = new UnityEngine.Vector2(0, 0);
            basePos.x = basePoint.x + position.x;
            basePos.y = basePoint.y + position.y;

            // Local layout has two rows: HP and LP at y 0, and DF and MDF at y -50, which is 20
            // units lower at scale 0.4.
            UnityEngine.Vector2 localPos = new UnityEngine.Vector2(0, 0);
            UnityEngine.Vector2 localPos_NUM1 = new UnityEngine.Vector2(80, 0);
            UnityEngine.Vector2 localPos_LP = new UnityEngine.Vector2(246, 0);
            UnityEngine.Vector2 localPos_NUM2 = new UnityEngine.Vector2(326, 0);

            UnityEngine.Vector2 localPos_DF = new UnityEngine.Vector2(0, -50);
            UnityEngine.Vector2 localPos_NUM3 = new UnityEngine.Vector2(118, -50);

            UnityEngine.Vector2 localPos_MDF = new UnityEngine.Vector2(200, -50);
            UnityEngine.Vector2 localPos_NUM4 = new UnityEngine.Vector2(326, -50);

            // HP
            float x = basePos.x + localPos.x * m_scale;
            float y = basePos.y + localPos.y * m_scale;
            // HP gets three digit places while LP, DF and MDF get two, so each number column has a
            // fixed width for `DrawNum`.
            DrawText(x, y, "HP");

            // HPのNUM
            x = basePos.x + localPos_NUM1.x * m_scale;
            y = basePos.y + localPos_NUM1.y * m_scale;
            DrawNum(x, y, hp, 3);

            // LP
            x = basePos.x + localPos_LP.x * m_scale;
            y = basePos.y + localPos_LP.y * m_scale;
            DrawText(x, y, "LP");

            // LPのNUM
            x = basePos.x + localPos_NUM2.x * m_scale;
            y = basePos.y + localPos_NUM2.y * m_scale;
            DrawNum(x, y, lp, 2);

            // DF
            x = basePos.x + localPos_DF.x * m_scale;
            y = basePos.y + localPos_DF.y * m_scale;
            DrawText(x, y, "DF");

            // DFのNUM
            x = basePos.x + localPos_NUM3.x * m_scale;
            y = basePos.y + localPos_NUM3.y * m_scale;
            DrawNum(x, y, df, 2);

            // MDF
            x = basePos.x + localPos_MDF.x * m_scale;
            y = basePos.y + localPos_MDF.y * m_scale;
            DrawText(x, y, "MDF");

            //MDFのNUM
            x = basePos.x + localPos_NUM4.x * m_scale;
            y = basePos.y + localPos_NUM4.y * m_scale;
            DrawNum(x, y, mdf, 2);
        }

        /// <summary>
        /// Claims the next pool sprite for one glyph. Once all 20 are used, further glyphs are
        /// skipped until the next Draw resets the count.
        /// </summary>
        private void DrawTexture(float x, float y, UnityEngine.Texture texture)
        {
            if (m_drawCount >= m_drawSprites.Length)
            {
                return;
            }

            // Each glyph needs its own sprite and material, because the draw submitted below is
            // rendered later in the frame. With a shared material, every glyph would show the last
            // texture and position set on it.
            m_drawSprites[m_drawCount].SetTexture(texture);
            m_drawSprites[m_drawCount].Draw(x, y, m_scale);

            ++m_drawCount;
        }

        /// <summary>
        /// Draws a label one character at a time from left to right. Each glyph is placed at its
        /// own scaled width after the previous one, so "MDF" puts D at M's width times 0.4.
        /// </summary>
        private void DrawText(float x, float y, string text)
        {
            for (int i = 0; i < text.Length; ++i)
            {
                int textureIdx = -1;
                switch (text[i])
                {
                    case 'H':
                        {
                            textureIdx = H;
                            break;
                        }
                    case 'P':
                        {
                            textureIdx = P;
                            break;
                        }
                    case 'L':
                        {
                            textureIdx = L;
                            break;
                        }
                    case 'D':
                        {
                            textureIdx = D;
                            break;
                        }
                    case 'F':
                        {
                            textureIdx = F;
                            break;
                        }
                    case 'M':
                        {
                            textureIdx = M;
                            break;
                        }
                }

                // Characters outside the six letters are skipped, and x does not advance for them.
                if (textureIdx < 0)
                {
                    continue;
                }

                DrawTexture(x, y, m_mojiTextures[textureIdx]);
                x = x + m_mojiTextures[textureIdx].width * m_scale;
            }
        }

        // digitは描画したい桁数
        private void DrawNum(float x, float y, int num, int digit)
        {
            // Splits `num` into `digit` decimal places, most significant first. For example, 57
            // with three places uses divisors 100, 10 and 1 to give {0, 5, 7}. Every place
            // advances x by the width of glyph 0, so columns are monospaced and short numbers end
            // at the same right edge. Only the lowest `digit` places are shown, so 1234 with three
            // places shows 234.
            float offsetX = m_numTextures[0].width * m_scale;

            var nums = new int[digit];
            for (int i = 0; i < nums.Length; ++i)
            {
                int digitNum = 1;
                // Builds the divisor 10^(digit - i - 1) by repeated multiplication: 100, then 10,
                // then 1 for three places.
                for (int j = 0; j < digit - i - 1; ++j)
                {
                    digitNum *= 10;
                }
                digitNum = digitNum == 0 ? 1 : digitNum;
                nums[i] = ((num / digitNum)) % 10;
            }

            bool isExistsNotZero = false;
            for (int i = 0; i < nums.Length; ++i)
            {
                int n = nums[i];
                // Leading zeros are skipped, but once a non-zero place is drawn every later place
                // is drawn. The last place is always drawn, so a value of 0 shows a single "0" in
                // the rightmost column.
                if (n != 0 || isExistsNotZero || nums.Length == i + 1)
                {
                    DrawTexture(x, y, m_numTextures[n]);
                    isExistsNotZero = true;
                }

                // x advances even for a skipped leading zero; this keeps the number right-aligned.
                x = x + offsetX;
            }
        }

        /// <summary>
        /// Called when two party slots swap members. The panel keeps its loaded textures and
        /// sprites and only reads a different member's stats on the next Draw.
        /// </summary>
        public void SetCharaId(int charaId)
        {
            m_charaId = charaId;
        }

        // テキストスプライトもどき
        private class TexSprite
        {
            /// <summary>
            /// One reusable quad with its own material. Draw does nothing until SetTexture has
            /// supplied a non-null texture.
            /// </summary>
            private UnityEngine.Texture m_texture;
            private UnityEngine.Material m_material;
            private UnityEngine.Matrix4x4 m_matrix = new UnityEngine.Matrix4x4();

            public TexSprite()
            {
                // The material ignores depth and culling and uses render queue 5000, so the glyph
                // is not hidden by scene depth and is drawn regardless of facing.
                m_material = ShaderUtil.CreateMaterial(ShaderUtil.Type.SPRITE_2D);
                ShaderUtil.SetDepthWrite(m_material, false);
                ShaderUtil.SetDepthTest(m_material, UnityEngine.Rendering.CompareFunction.Always);
                ShaderUtil.SetCullMode(m_material, UnityEngine.Rendering.CullMode.Off);
                m_material.renderQueue = 5000;
                // The matrix stays identity. Placement and size travel in the material's `_Pos`
                // vector instead.
                m_matrix = UnityEngine.Matrix4x4.identity;
            }

            /// <summary>
            /// Keeps the texture so Draw can read its pixel size, and binds it to this sprite's
            /// material.
            /// </summary>
            public void SetTexture(UnityEngine.Texture texture)
            {
                m_texture = texture;
                ShaderUtil.SetTexture(m_material, texture);
            }

            public void Term()
            {
                Util.Destroy(m_material);
            }

            /// <summary>
            /// Sends one draw of a unit quad (corners 0,0 to 1,1) with this sprite's material. The
            /// material receives the position and the scaled pixel size, for example a 40x32 glyph
            /// at scale 0.4 becomes 16x12.8.
            /// </summary>
            public void Draw(float x, float y, float scale)
            {
                if (m_texture == null)
                {
                    return;
                }

                int width = m_texture.width;
                int height = m_texture.height;

                // カメラ内位置
                UnityEngine.Vector4 pos = new UnityEngine.Vector4(x, y, width * scale, height * scale);

                // UV
                UnityEngine.Vector4 uv;
                // The UV vector starts at v = height with a negative extent. The texture is
                // therefore sampled with its rows reversed relative to the quad's y axis, in texel
                // units rather than 0 to 1.
                uv.x = 0.0f;
                uv.z = width;
                uv.y = height;
                uv.w = -height;

                m_material.SetVector("_Pos", pos);
                m_material.SetVector("_UV", uv);

                const int vertexCount = 4;

                int[] indicies = new int[vertexCount];
                for (int i = 0; i < vertexCount; ++i)
                {
                    indicies[i] = i;
                }

                UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[] 
                {
                    new UnityEngine.Vector3(0f, 0f, 0f),
                    new UnityEngine.Vector3(1f, 0f, 0f),
                    new UnityEngine.Vector3(1f, 1f, 0f),
                    new UnityEngine.Vector3(0f, 1f, 0f), 
                };

                // The temp mesh from `GS` has its vertices, indices and bounds overwritten on
                // every call, so nothing from a previous draw carries over.
                UnityEngine.Mesh mesh = GS.GetTempMesh();
                mesh.vertices = vertices;
                mesh.SetIndices(indicies, UnityEngine.MeshTopology.Quads, 0);
                mesh.bounds = GS.m_aoid_clip;

                UnityEngine.Graphics.DrawMesh(mesh, m_matrix, m_material, GS.m_cur_layer, GS.m_cur_camera);
            }
        }
    }

    /// <summary>
    /// Row index is the number of party members the formation places. Row 3 holds the three-member
    /// formations 24 to 26, and row 5 holds the twelve five-member ones. The values are formation
    /// ids, which also serve as bit positions in `_form_flag` and as row indices into
    /// `CharaDetailsPosIdTable`.
    /// </summary>
    private readonly int[][] FormationTable = {
        new int[]{ -1 },
        new int[]{ 31 },
        new int[]{ 29, 30 },
        new int[]{ 24, 25, 26 },
        new int[]{ 16, 17, 18, 19 },
        new int[]{ 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15 }
    };

    /// <summary>
    /// Indexed by party size. Each entry lists the `FormationTable` rows offered as pages. A party
    /// of 4 gets {4, 3}, so the L and R buttons toggle between four-member and three-member
    /// formations. No page ever has more than one slot fewer than the party size, which
    /// `ReplaceRegisterTouch` relies on.
    /// </summary>
    private readonly int[][] SelectTable = {
        new int[1],
        new int[]{ 1 },
        new int[]{ 2, 1 },
        new int[]{ 3, 2 },
        new int[]{ 4, 3 },
        new int[]{ 5, 4 },
        new int[]{ 5 }
    };

    /// <summary>
    /// Indexed by formation id. Each row maps party slots 0 to 5 to an entry in
    /// `CharaDetailsPositionTable`. Every row has six entries, which covers every party size
    /// `SelectTable` supports.
    /// </summary>
    private readonly int[][] CharaDetailsPosIdTable = {
        /* 0  幅広 */
        new int[]{ 0, 0, 0, 0, 0, 8 },
        /* 1  洗練 */
        new int[]{ 1, 1, 1, 0, 0, 8 },

        /* 2  分散 */
        new int[]{ 0, 0, 0, 2, 3, 8 },
        /* 3  密集 */
        new int[]{ 0, 0, 0, 2, 3, 8 },

        /* 4  防御 */
        new int[]{ 0, 0, 0, 4, 5, 8 },
        /* 5  奇襲 */
        new int[]{ 0, 1, 1, 1, 1, 8 },
        /* 6  遠交 */
        new int[]{ 1, 7, 6, 7, 7, 8 },
        /* 7  殲滅 */
        new int[]{ 0, 0, 0, 8, 9, 8 },
        /* 8  魚鱗 */
        new int[]{ 0, 0, 0, 0, 0, 8 },
        /* 9  鋒矢 */
        new int[]{ 0, 0, 0, 0, 0, 8 },

        /* 10 長蛇 */
        new int[]{ 10, 0, 0, 0, 0, 8 },

        /* 11 ? */
        new int[6],
        /* 12 ? */
        new int[6],
        /* 13 ? */
        new int[6],
        /* 14 ? */
        new int[6],
        /* 15 ? */
        new int[6],

        /* 16 三才陣 */
        new int[]{ 11, 11, 11, 11, 12,  0 },
        /* 17 雁行陣 */
        new int[]{ 11, 11, 13, 11, 12,  0 },
        /* 18 錐行陣 */
        new int[]{ 14, 16, 15, 15, 17,  0 },
        /* 19 衡軛陣 */
        new int[]{  7, 11, 18, 18, 19,  0 },

        /* 20 ? */
        new int[6],
        /* 21 ? */
        new int[6],
        /* 22 ? */
        new int[6],
        /* 23 ? */
        new int[6],

        /* 24 魚鱗陣 */
        new int[]{ 11, 11, 11, 12, 0, 0 },

        /* 25 ? */
        new int[]{ 20, 20, 20, 12, 0, 0 },

        /* 26 鋒矢陣 */
        new int[]{ 18, 20, 20, 12, 0, 0 },

        /* 27 ? */
        new int[6],
        /* 28 ? */
        new int[6],

        /* 29 長蛇陣 */
        new int[]{ 11, 11, 8, 0, 0, 0 },
        /* 30 同心円 */
        new int[]{  7, 21, 22, 0, 0, 0 },

        /* 31 */
        new int[]{ 11, 12, 0, 0, 0, 0 }
    };

    /// <summary>
    /// Offsets from a character's screen position to the origin of that character's stat panel,
    /// chosen per formation through `CharaDetailsPosIdTable`.
    /// </summary>
    private readonly UnityEngine.Vector2[] CharaDetailsPositionTable = {
        new UnityEngine.Vector2(-190, 15),
        new UnityEngine.Vector2(-208, 15),
        new UnityEngine.Vector2(-136, 49.4f),
        new UnityEngine.Vector2(-136, -19.4f),
        new UnityEngine.Vector2(-100, 49.4f),
        new UnityEngine.Vector2(-100, -19.4f),
        new UnityEngine.Vector2(-8, -2.2f),
        new UnityEngine.Vector2(-208, -2.2f),
        new UnityEngine.Vector2(-100, -36.60f),
        new UnityEngine.Vector2(-136, 66.60f),
        new UnityEngine.Vector2(-224, 15),
        new UnityEngine.Vector2(-172, -19.4f),
        new UnityEngine.Vector2(-82, -36.60f),
        new UnityEngine.Vector2(-172, 15),
        new UnityEngine.Vector2(-244, -2.2f),
        new UnityEngine.Vector2(-190, -2.2f),
        new UnityEngine.Vector2(-136, -53.8f),
        new UnityEngine.Vector2(-82, -105),
        new UnityEngine.Vector2(-172, -2.2f),
        new UnityEngine.Vector2(-82, -53.8f),
        new UnityEngine.Vector2(-118, -36.60f),
        new UnityEngine.Vector2(-136, -36.60f),
        new UnityEngine.Vector2(-100, -105),
    };

    /// <summary>
    /// Temporary priority for characters while they jump. `InitCharaPriority` replaces it once the
    /// ANIME wait ends.
    /// </summary>
    private const int PRIORITY_REPLACE = 9000;

    /// <summary>
    /// Speed-correction icons sit 32 units below their character.
    /// </summary>
    private readonly UnityEngine.Vector3 CORRECTION_ICON_LOCAL_POS =
        new UnityEngine.Vector3(0.0f, -32f, 0.0f);

    /// <summary>
    /// `m_proc` is the active state; `m_nextProc` is the state entered once the ANIME wait
    /// finishes. Only MENU and REPLACE are ever stored in it.
    /// </summary>
    private PROC m_proc;
    private PROC m_nextProc;
    /// <summary>
    /// `m_select` is an index into `m_formationTable`. `m_selectTop` is the first index shown in
    /// the six list rows, so the highlighted row is `m_select - m_selectTop`.
    /// </summary>
    private int m_select;
    private int m_selectTop;
    /// <summary>
    /// Index into `SelectTable[m_partyNum]`, meaning which member-count page is shown.
    /// `m_selctFormationNum` is that entry's length.
    /// </summary>
    private int m_selectFormation;
    private int m_selctFormationNum;
    private int m_partyNum;
    /// <summary>
    /// In REPLACE this is the highlighted row of `m_currentTouchList`, mapped to an `m_charas`
    /// index through `m_charaNarabi`. `m_selectChangeChara` holds the first row picked for a swap,
    /// or -1 when there is none.
    /// </summary>
    private int m_selectChara;
    private int m_selectChangeChara = -1;
    private int m_selectTec;
    private int m_selectTopTec;
    /// <summary>
    /// Unlocked formation ids on the current page, rebuilt by `SetFormationTable`.
    /// </summary>
    private int[] m_formationTable;
    /// <summary>
    /// Maps each REPLACE row to an `m_charas` index, ordered by screen height from the top down.
    /// </summary>
    private int[] m_charaNarabi;
    private bool m_isCommander;
    /// <summary>
    /// `m_tecTable` and `m_tecUsedTable` are parallel arrays. TEC list row 0 is the formation
    /// itself, so row r shows entry r - 1.
    /// </summary>
    private int[] m_tecTable;
    private bool[] m_tecUsedTable;
    private CVariableWindow[] m_window = new CVariableWindow[3];
    private MenuObjectCharacter[] m_charas;
    private MenuObjectTexture[] m_correctionIcon;
    /// <summary>
    /// Objects that `AllHideWindow` makes invisible and untouchable.
    /// </summary>
    private readonly string[] KirialeItem = new string[11]{
        "btn_L_btn",
        "btn_R_btn",
        "btn_D_btn",
        "mtxt_frm_n_001",
        "mtxt_frm_n_002",
        "mtxt_frm_n_003",
        "mtxt_frm_n_004",
        "mtxt_frm_n_005",
        "mtxt_frm_n_006",
        "mtxt_cmd_246",
        "mtxt_cmd_620"
    };

    /// <summary>
    /// The six list rows. Lists longer than six scroll through them using `m_selectTop` or
    /// `m_selectTopTec`.
    /// </summary>
    private readonly string[] MenuTouchList = new string[6] {
        "mtxt_frm_n_001",
        "mtxt_frm_n_002",
        "mtxt_frm_n_003",
        "mtxt_frm_n_004",
        "mtxt_frm_n_005",
        "mtxt_frm_n_006",
    };

    private ScrollMessage m_scrollMessage;
    private BgMap m_bgMap;

    private PartyWork m_partyWork;
    private FormationCharaDetails[] m_charaDetails;

    /// <summary>
    /// The party size is read once here. Every per-character array is sized from it, so the party
    /// must not change while this menu is open.
    /// </summary>
    public MenuFormation(MENU_ID type) :
        base(type)
    {
        m_proc = MenuFormation.PROC.MENU;
        m_select = 0;
        m_selectTop = 0;
        m_selectFormation = 0;
        m_selectChara = 0;
        m_selectChangeChara = -1;
        m_partyNum = MenuManager.GetPartyMemberNum();
        m_currentTouchList = MenuTouchList;
        m_menuWindowName = "mainmenu0701";
        m_partyWork = GameCore.m_partyWork;
    }

    protected override void Initialize()
    {
        m_menuManager.DeleteWall();

        m_bgMap = new BgMap();
        m_bgMap.Load(BattleWork.bg_filename);
        // Centres the battle background, nudged 6 tiles left and 1 tile down.
        m_bgMap.SetPos(m_bgMap.m_width / 2 - 6,
            m_bgMap.m_height / 2 + 1);

        for (int i = 0; i < m_window.Length; ++i)
        {
            m_window[i] = new CVariableWindow();
        }
        m_window[0].Initialize(0);
        m_window[0].SetPos(215, 50);
        m_window[0].SetSize(280, 64);
        m_window[0].SetVisible(false);

        m_window[1].Initialize(0);
        m_window[1].SetPos(155, 116);
        m_window[1].SetSize(450, 250);
        m_window[1].SetVisible(false);

        m_window[2].Initialize(2);
        m_window[2].SetPos(565, 20);
        m_window[2].SetSize(255, 64);
        m_window[2].SetVisible(false);

        m_scrollMessage = new ScrollMessage();
        m_scrollMessage.Initialize();
        m_scrollMessage.SetMessgae(string.Empty);

        for (int i = 0; i < 6; ++i)
        {
            // 未使用要素なので消しておく
            m_menuWindow.GetMenuObject("mtxt_cmd_532_" + (i + 1).ToString("000")).SetVisible(false);
        }

        var fonts = GetMenuObjects<MenuObjectFont>();
        foreach (var font in fonts)
        {
            font.SetColor((int)FONT_COLOR.WHITE);
        }
        m_flashText.SetFlashColor(0, 0, 0);

        // Finds the page that contains the current formation. For example, a party of 4 on
        // formation 25 fails on page 0 (row 4, ids 16 to 19) and matches on page 1 (row 3) at j =
        // 1, so `m_selectFormation` becomes 1. If no page matches, it stays 0.
        m_selctFormationNum = SelectTable[m_partyNum].Length;
        for (int i = 0; i < m_selctFormationNum; ++i)
        {
            int playerNum = FormationTable[SelectTable[m_partyNum][i]].Length;
            int j = 0;
            for (; j < playerNum; ++j)
            {
                if (m_partyWork._formation == FormationTable[SelectTable[m_partyNum][i]][j])
                {
                    m_selectFormation = i;
                    break;
                }
            }

            // j reaches `playerNum` only when the row had no match, so any smaller j means the
            // page was found and the search stops.
            if (j != playerNum)
            {
                break;
            }
        }

        // Must follow the page search, because the table is built from `m_selectFormation`. If the
        // current formation is not unlocked, `m_select` stays 0.
        SetFormationTable();
        for (int i = 0; i < m_formationTable.Length; ++i)
        {
            if (m_partyWork._formation == m_formationTable[i])
            {
                m_select = i;
                break;
            }
        }

        // Scrolls so the selected formation is the top row, but never past the last full page. For
        // example, 10 entries with `m_select` 7 clamps `m_selectTop` to 4, showing rows 4 to 9.
        if (m_formationTable.Length > m_currentTouchList.Length)
        {
            m_selectTop = m_select;
            if (m_selectTop > m_formationTable.Length - m_currentTouchList.Length)
            {
                m_selectTop = m_formationTable.Length - m_currentTouchList.Length;
            }
        }

        // Sprites follow the party order in `_narabi`. Slot i starts at the formation position for
        // slot i.
        m_charas = new MenuObjectCharacter[m_partyNum];
        for (int i = 0; i < m_charas.Length; ++i)
        {
            int charaId = GameCore.m_partyWork._narabi[i];
            m_charas[i] = new MenuObjectCharacter(charaId);
            m_menuWindow.AddMenuObject(m_charas[i]);

            UnityEngine.Vector2 pos = GetJinkeiPos(m_partyWork._formation, i);
            m_charas[i].position = pos;
            m_charas[i].SetPriority(2650); // 視覚的に見にくいためここで設定
            m_charas[i].SetFrameAnime(false);
        }

        // At most five speed icons exist, one for each of the first five slots. `JinkeiChange`
        // checks this bound before touching an icon.
        int correctionIconNum = m_partyNum > 5 ? 5 : m_partyNum;
        m_correctionIcon = new MenuObjectTexture[correctionIconNum];
        for (int i = 0; i < m_correctionIcon.Length; ++i)
        {
            m_correctionIcon[i] = new MenuObjectTexture("menu/menu/speed_00.png",
                "speed_" + i.ToString("00"));
            m_menuWindow.AddMenuObject(m_correctionIcon[i]);

            m_correctionIcon[i].position = m_charas[i].position +
                CORRECTION_ICON_LOCAL_POS;
            m_correctionIcon[i].SetVisible(false);
        }

        // The frame is placed at the title text's position and stays hidden until
        // `InitializeReplace` finds a commander.
        MenuObjectTexture btlwdw = new MenuObjectTexture("menu/menu/btlwdw_1_b_2_a_1.png",
            "btlwdw");
        btlwdw.SetScale(0.5f);

        MenuObjectFont menuTitle = GetMenuObjectFont("mtxt_cmd_620");
        btlwdw.position = menuTitle.position;
        menuTitle.SetBasePoint(BasePointType.CENTER);

        btlwdw.SetVisible(false);
        GetMenuObjectFont("mtxt_cmd_246").SetBasePoint(BasePointType.CENTER);
        m_menuWindow.AddMenuObject(btlwdw);

        // Panel i always belongs to slot i. Swaps change its character id, not its index.
        m_charaDetails = new FormationCharaDetails[m_partyNum];
        for (int i = 0; i < m_charaDetails.Length; ++i)
        {
            int charaId = GameCore.m_partyWork._narabi[i];
            m_charaDetails[i] = new FormationCharaDetails();
            m_charaDetails[i].Initialize(charaId);
        }

        // The screen starts in ANIME with every character playing its appear move. The list UI is
        // only set up once Update sees that the animations have finished and switches to MENU.
        InitCharaPriority();
        AllHideWindow();
        for (int i = 0; i < m_charas.Length; ++i)
        {
            m_charas[i].AppearMove();
        }
        m_proc = PROC.ANIME;
        m_nextProc = PROC.MENU;

        m_menuButton.SetButtonPos(MenuButton.BUTTON_ID.LEFT, -245, -225);
        m_menuButton.SetButtonPos(MenuButton.BUTTON_ID.RIGHT, 245, -225);
        m_menuButton.SetButtonPos(MenuButton.BUTTON_ID.CENTER, 0, -225);
    }

    /// <summary>
    /// Releases the windows, the scroll message, the background and the panel sprite materials.
    /// </summary>
    protected override void Release()
    {
        for (int i = 0; i < m_window.Length; ++i)
        {
            m_window[i].Release();
        }

        m_scrollMessage.Release();
        m_bgMap.Term();
        m_bgMap = null;

        if (m_charaDetails != null)
        {
            for (int i = 0; i < m_charaDetails.Length; ++i)
            {
                m_charaDetails[i].Term();
            }
        }
    }

    /// <summary>
    /// A touch release takes precedence: key input is read only in frames where no named touch
    /// button was released.
    /// </summary>
    protected override void Update()
    {
        switch (m_proc)
        {
            case PROC.MENU:
            case PROC.INFO:
            case PROC.REPLACE:
            case PROC.TEC:
                if (!FuncInputTouch())
                {
                    FuncInputKeyButton();
                }
                break;
            case PROC.ANIME:
                // アニメが終わるまで更新を止める
                for (int i = 0; i < m_charas.Length; ++i)
                {
                    if (m_charas[i].IsAnime())
                    {
                        return;
                    }
                }

                // アニメが終わったら処理を変更
                InitCharaPriority();
                m_proc = m_nextProc;

                // MENU rebuilds the formation list. REPLACE rebuilds the row order, because
                // characters have moved or swapped.
                if (m_proc == PROC.MENU)
                {
                    InitializeFormationMenu();
                }

                if (m_proc == PROC.REPLACE)
                {
                    InitializeReplace();
                }
                break;
        }
    }

    /// <summary>
    /// Returns true whenever any named button is released, even if the current state ignores it, so
    /// that frame skips key input.
    /// </summary>
    private bool FuncInputTouch()
    {
        string name = InputManager.get_button_name_touch_up(0);
        if (name.Length > 0)
        {
            switch (name)
            {
                case "btn_L_btn":
                    {
                        BtnL();
                        break;
                    }
                case "btn_R_btn":
                    {
                        BtnR();
                        break;
                    }
                case "btn_D_btn":
                    {
                        BtnD();
                        break;
                    }
                case "btn_battle_left":
                    {
                        Info();
                        break;
                    }
                case "btn_battle_right":
                    {
                        Cancel();
                        break;
                    }
                case "btn_left":
                    {
                        Tec();
                        break;
                    }
                case "btn_right":
                    {
                        Cancel();
                        break;
                    }
                default:
                    {
                        if (m_proc == PROC.MENU)
                        {
                            // Converts between the visible row and the absolute index. A true
                            // result leads to Decision; otherwise the touched row becomes the
                            // selection and the description is refreshed.
                            int select = m_select - m_selectTop;
                            if (CursorTouch(ref select, m_currentTouchList, name))
                            {
                                Decision();
                            }
                            else
                            {
                                SEselect();
                                m_select = select + m_selectTop;
                                SetFormationExplain();
                            }
                        }
                        else if (m_proc == PROC.REPLACE)
                        {
                            // REPLACE rows map one-to-one onto characters, so there is no scroll
                            // offset here.
                            if (CursorTouch(ref m_selectChara, m_currentTouchList, name))
                            {
                                Decision();
                            }
                            else
                            {
                                SEselect();
                            }
                        }
                        else if (m_proc == PROC.TEC)
                        {
                            // The TEC list scrolls, so the touched row is converted back to an
                            // absolute index using `m_selectTopTec`.
                            int select = m_selectTec - m_selectTopTec;
                            if (!CursorTouch(ref select, m_currentTouchList, name))
                            {
                                SEselect();
                                m_selectTec = select + m_selectTopTec;
                                SetTecExplain();
                            }
                        }
                        break;
                    }
            }

            return true;
        }

        return false;
    }

    private bool FuncInputKeyButton()
    {
        int buttons = InputManager.GetMenuInput(false, 0,
            InputManager.KeyInputType.Normal);

        // Any value above `_NONE` counts as a press. Unmatched values fall to the default branch
        // as cursor movement.
        if (buttons > (int)InputManager.JoyKeyIndex._NONE)
        {
            switch (buttons)
            {
                case (int)InputManager.JoyKeyIndex._LEFT:
                case (int)InputManager.JoyKeyIndex._PAGE_UP:
                    {
                        BtnL();
                        break;
                    }
                case (int)InputManager.JoyKeyIndex._RIGHT:
                case (int)InputManager.JoyKeyIndex._PAGE_DOWN:
                    {
                        BtnR();
                        break;
                    }
                case (int)InputManager.JoyKeyIndex._INFO:
                    {
                        Info();
                        break;
                    }
                case (int)InputManager.JoyKeyIndex._DECIDE_TEC:
                    {
                        Tec();
                        break;
                    }
                case (int)InputManager.JoyKeyIndex._DECIDE:
                    {
                        Decision();
                        break;
                    }
                case (int)InputManager.JoyKeyIndex._CANCEL:
                    {
                        Cancel();
                        break;
                    }
                default:
                    {
                        if (m_proc == PROC.MENU)
                        {
                            int viewTop = m_selectTop;
                            // The visible row count (six) and the total entry count let the helper
                            // move `m_select` and scroll `m_selectTop` together. The rows are only
                            // rewritten when the top actually changed.
                            if (CursorInputScroll(ref m_select, ref m_selectTop,
                                buttons, m_currentTouchList.Length, m_formationTable.Length))
                            {
                                SEselect();
                                SetSelectObject(m_currentTouchList[m_select - m_selectTop],
                                    true, true);
                                SetFormationExplain();
                                if (viewTop != m_selectTop)
                                {
                                    SetMenuWindow();
                                }
                            }
                        }
                        else if (m_proc == PROC.REPLACE)
                        {
                            if (CursorInput(ref m_selectChara, buttons,
                                1, m_charas.Length))
                            {
                                SEselect();
                                SetSelectObject(m_currentTouchList[m_selectChara],
                                    true, true);
                            }
                        }
                        else if (m_proc == PROC.TEC)
                        {
                            int viewTop = m_selectTopTec;
                            // The total is the tactic count plus one, because row 0 is the
                            // formation entry.
                            if (CursorInputScroll(ref m_selectTec, ref m_selectTopTec,
                                buttons, m_currentTouchList.Length, m_tecTable.Length + 1))
                            {
                                SEselect();
                                // The flash highlight is hidden while the cursor rests on a tactic
                                // marked unusable, and shown for row 0 or usable tactics.
                                m_flashText.SetVisible(true);
                                if (m_selectTec > 0 && !m_tecUsedTable[m_selectTec - 1])
                                {
                                    m_flashText.SetVisible(false);
                                }
                                SetSelectObject(m_currentTouchList[m_selectTec - m_selectTopTec],
                                    true, true);
                                SetTecExplain();
                                if (viewTop != m_selectTopTec)
                                {
                                    SetTecWindow();
                                }
                            }
                        }
                        break;
                    }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Background first, then windows and the scroll message. Stat panels are drawn only in INFO,
    /// after everything else.
    /// </summary>
    protected override void Draw()
    {
        m_bgMap.Draw(true);
        WindowDraw();
        m_scrollMessage.Update();

        if (m_proc == PROC.INFO)
        {
            for (int i = 0; i < m_charaDetails.Length; ++i)
            {
                m_charaDetails[i].Draw();
            }
        }
    }

    private void WindowDraw()
    {
        for (int i = 0; i < m_window.Length; ++i)
        {
            m_window[i].Draw();
        }
    }

    /// <summary>
    /// Hides every list, title and button object and every window. Callers show what their state
    /// needs afterwards.
    /// </summary>
    private void AllHideWindow()
    {
        for (int i = 0; i < KirialeItem.Length; i++)
        {
            var obj = GetMenuObject(KirialeItem[i]);
            obj.SetVisible(false);
            obj.SetEnableTouch(false);
        }

        for (int i = 0; i < m_window.Length; i++)
        {
            m_window[i].SetVisible(false);
        }

        m_scrollMessage.SetVisible(false);
    }

    /// <summary>
    /// Does nothing unless `m_proc` is already MENU, so callers must switch the state first.
    /// </summary>
    private void InitializeFormationMenu()
    {
        if (m_proc == PROC.MENU)
        {
            m_currentTouchList = MenuTouchList;
            RegisterTouch();

            m_window[0].SetVisible(true);
            m_window[1].SetVisible(true);

            MenuObject[] objs = new MenuObject[2];
            objs[0] = GetMenuObject("btn_L_btn");
            objs[1] = GetMenuObject("btn_R_btn");
            // With a single page the L and R page buttons are hidden and untouchable; otherwise
            // they are shown and a page guide is created.
            if (m_selctFormationNum == 1)
            {
                foreach (var obj in objs)
                {
                    obj.SetVisible(false);
                    obj.SetEnableTouch(false);
                }
            }
            else
            {
                foreach (var obj in objs)
                {
                    obj.SetVisible(true);
                    obj.SetEnableTouch(true);
                }
                m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, MenuGuide.GUIDE_TYPE.PAGE);
            }

            for (int i = 0; i < m_correctionIcon.Length; ++i)
            {
                m_correctionIcon[i].SetVisible(false);
            }

            GetMenuObject("mtxt_cmd_620").SetVisible(false);
            GetMenuObject("btlwdw").SetVisible(false);

            // The table is rebuilt here, so the list matches the current page and the party's
            // unlock flags each time the menu is entered.
            SetFormationTable();
            WindowSizeAdjustment(m_formationTable.Length);
            SetMenuWindow();
            SetFormationExplain();
            SetFormationType();

            if (m_currentTouchList.Length > 0)
            {
                SetSelectObject(m_currentTouchList[m_select - m_selectTop], true, true);
            }

            SetMenuButton(MenuButton.BUTTON_ID.LEFT, MenuButton.BUTTON_TYPE.NONE);
            SetMenuButton(MenuButton.BUTTON_ID.RIGHT, MenuButton.BUTTON_TYPE.NONE);
            SetMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, MenuButton.BUTTON_TYPE.INFO);
            SetMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, MenuButton.BUTTON_TYPE.RETURN);

            // Returning to the list resets the REPLACE cursor to the first row.
            m_selectChara = 0;
        }
    }

    /// <summary>
    /// Text ids run one above formation ids, so formation 24 reads entry 25. An out-of-range
    /// `m_select` shows an empty message.
    /// </summary>
    private void SetFormationExplain()
    {
        string exp = string.Empty;
        if (m_select < m_formationTable.Length)
        {
            exp = MenuListText.GetText((int)MenuSheetType.FRM,
                m_formationTable[m_select] + 1);
        }
        m_scrollMessage.SetMessgae(exp);
        m_scrollMessage.ScrollReset();
        m_scrollMessage.SetVisible(true);
    }

    /// <summary>
    /// The page title id is 610 plus the member count minus one, so a three-member page reads entry
    /// 612.
    /// </summary>
    private void SetFormationType()
    {
        MenuObjectFont ft = GetMenuObjectFont("mtxt_cmd_246");
        ft.SetVisible(true);
        ft.SetMenuListText(MenuSheetType.CMD,
            610 + SelectTable[m_partyNum][m_selectFormation] - 1);
    }

    /// <summary>
    /// Fills the six rows starting at `m_selectTop`. Rows past the end of the table are hidden and
    /// untouchable, so a short list leaves blank rows that cannot be touched.
    /// </summary>
    private void SetMenuWindow()
    {
        for (int i = 0; i < m_currentTouchList.Length; ++i)
        {
            int idx = m_selectTop + i;
            MenuObjectFont mobj = GetMenuObjectFont(m_currentTouchList[i]);

            if (idx < m_formationTable.Length)
            {
                mobj.SetMenuListText(MenuSheetType.FRM,
                    m_formationTable[idx] + 1);
                mobj.SetVisible(true);
                mobj.SetEnableTouch(true);
                mobj.SetColor((int)FONT_COLOR.WHITE);
            }
            else
            {
                mobj.SetVisible(false);
                mobj.SetEnableTouch(false);
            }
        }
    }

    /// <summary>
    /// Keeps only formations whose id bit is set in `_form_flag`, preserving table order. Formation
    /// 24 appears only if bit 24 is set.
    /// </summary>
    private void SetFormationTable()
    {
        var list = new System.Collections.Generic.List<int>();

        int[] table = FormationTable[SelectTable[m_partyNum][m_selectFormation]];
        for (int i = 0; i < table.Length; ++i)
        {
            if ((m_partyWork._form_flag & (1 << table[i])) != 0)
            {
                list.Add(table[i]);
            }
        }

        m_formationTable = list.ToArray();
    }

    /// <summary>
    /// After a page change the scroll is clamped so the last page is full, or reset to 0 if the
    /// list fits. A selection past the new end resets both indices to 0. For example, moving to a
    /// page with 3 entries while `m_select` is 5 gives `m_select` 0 and `m_selectTop` 0.
    /// </summary>
    private void ChangeFormationType()
    {
        SetFormationTable();
        if (m_currentTouchList.Length >= m_formationTable.Length)
        {
            m_selectTop = 0;
        }
        else if (m_selectTop >= m_formationTable.Length - m_currentTouchList.Length)
        {
            m_selectTop = m_formationTable.Length - m_currentTouchList.Length;
        }

        if (m_select > m_formationTable.Length - 1)
        {
            m_select = 0;
            m_selectTop = 0;
        }

        SetMenuWindow();
        SetFormationType();
        SetSelectObject(m_currentTouchList[m_select - m_selectTop], true, true);
        SetFormationExplain();
    }

    /// <summary>
    /// Slots inside the current page's member count use the formation data position; any slot past
    /// it is placed at the fixed point (210, -36). The slot count comes from the page in
    /// `m_selectFormation`, not from `jinkeiNo`.
    /// </summary>
    private UnityEngine.Vector2 GetJinkeiPos(int jinkeiNo, int partyIdx)
    {
        int playerNum = SelectTable[m_partyNum][m_selectFormation];
        UnityEngine.Vector2 pos;

        if (partyIdx < playerNum)
        {
            pos = DataTable.get_form_pos(jinkeiNo, partyIdx);
            // Worked through: data (480, 270) becomes (0, 0) after the centre shift, then (-150,
            // 0) after the left shift. The y flip turns data that grows downward into screen y
            // that grows upward.
            pos.x -= 480; // データにあるのは原点基準なので中心基準へ調整
            pos.y -= 270; // データにあるのは原点基準なので中心基準へ調整
            pos.x -= 150;
            pos.y = -pos.y;
        }
        else
        {
            pos = new UnityEngine.Vector2(210, -36);
        }

        return pos;
    }

    /// <summary>
    /// Maps the slot's speed correction to an icon. Values +1 to +3 use speed_00 to speed_02,
    /// values -1 to -3 use speed_10 to speed_12, and 0 or any other value hides the icon. For
    /// example, -2 gives index 5, which is speed_11.
    /// </summary>
    private void CorrectionIconSet(int jinkeiNo, int idx)
    {
        DataStruct.Formation.formation_base_data baseData = DataTable.formation_base_data_table[jinkeiNo];
        int v = baseData._corrections[idx]._spd_cor;
        int iconId = 0;
        if (v == 3)
        {
            iconId = 3;
        }
        else if (v == 2)
        {
            iconId = 2;
        }
        else if (v == 1)
        {
            iconId = 1;
        }
        else if (v == 0)
        {
            iconId = 0;
        }
        else if (v == -1)
        {
            iconId = 4;
        }
        else if (v == -2)
        {
            iconId = 5;
        }
        else if (v == -3)
        {
            iconId = 6;
        }

        // Alpha is reset to opaque on each call, so an icon hidden for one formation reappears
        // when a later formation gives it a non-zero value.
        m_correctionIcon[idx].SetAlpha(1.0f);

        string[] fileName = new string[]
        {
            string.Empty, // nullがないので空文字を入れて調整
            "speed_00", "speed_01", "speed_02",
            "speed_10", "speed_11", "speed_12",
        };

        if (iconId == 0)
        {
            m_correctionIcon[idx].SetAlpha(0.0f);
        }
        else
        {
            m_correctionIcon[idx].ChangeTexture(
                "menu/menu/" + fileName[iconId] + ".png");
        }
    }

    /// <summary>
    /// Only characters whose slot moved by more than 0.1 on either axis jump and get
    /// `PRIORITY_REPLACE`. The icons are moved straight to the destinations and refreshed for the
    /// new formation.
    /// </summary>
    private void JinkeiChange()
    {
        for (int i = 0; i < m_charas.Length; ++i)
        {
            UnityEngine.Vector2 to = GetJinkeiPos(m_partyWork._formation, i);
            UnityEngine.Vector2 from = (UnityEngine.Vector2)m_charas[i].position;
            if (UnityEngine.Mathf.Abs(to.x - from.x) > 0.1f ||
                UnityEngine.Mathf.Abs(to.y - from.y) > 0.1f)
            {
                m_charas[i].JumpMove(to.x, to.y);
                m_charas[i].SetPriority(PRIORITY_REPLACE);
            }

            if (i < m_correctionIcon.Length)
            {
                m_correctionIcon[i].SetPosition(
                    to.x + CORRECTION_ICON_LOCAL_POS.x,
                    to.y + CORRECTION_ICON_LOCAL_POS.y);
                CorrectionIconSet(m_partyWork._formation, i);
            }
        }
    }

    /// <summary>
    /// Builds the REPLACE row order by repeated selection. For each row it picks the unused
    /// character among the formation's slots with the greatest `position.y`. For example, y values
    /// {-20, 40, 10} give `m_charaNarabi` {1, 2, 0}, listing characters from the top of the screen
    /// down.
    /// </summary>
    private void ReplaceRegisterTouch()
    {
        int m_playerNum = SelectTable[m_partyNum][m_selectFormation];
        m_currentTouchList = new string[m_charas.Length];
        m_charaNarabi = new int[m_charas.Length];
        for (int i = 0; i < m_playerNum; ++i)
        {
            m_charaNarabi[i] = -1;
            for (int j = 0; j < m_playerNum; ++j)
            {
                bool isAlreadyAdd = false;
                for (int k = 0; k < i; ++k)
                {
                    if (m_charaNarabi[k] == j)
                    {
                        isAlreadyAdd = true;
                        break;
                    }
                }

                if (isAlreadyAdd)
                {
                    continue;
                }

                if (m_charaNarabi[i] < 0)
                {
                    m_charaNarabi[i] = j;
                }
                else if (m_charas[m_charaNarabi[i]].position.y < 
                    m_charas[j].position.y)
                {
                    m_charaNarabi[i] = j;
                }
            }
        }

        // At most one member sits outside the formation, because pages offer at most one slot
        // fewer than the party size. That member always takes the last row.
        if (m_charas.Length > m_playerNum)
        {
            m_charaNarabi[m_charaNarabi.Length - 1] = m_charas.Length - 1;
        }

        // Touch entries are the sprites' own names, so touching a character selects its row.
        for (int i = 0; i < m_charas.Length; ++i)
        {
            m_currentTouchList[i] = m_charas[m_charaNarabi[i]].name;
        }

        RegisterTouch();
    }

    /// <summary>
    /// Runs whenever REPLACE is entered, including after every swap animation, so the row order
    /// always reflects current positions.
    /// </summary>
    private void InitializeReplace()
    {
        ReplaceRegisterTouch();
        SetSelectObject(m_currentTouchList[m_selectChara], true, true);
        m_isAutoCursor = true;
        m_window[0].SetVisible(true);

        MenuObjectFont ft = GetMenuObjectFont("mtxt_cmd_246");
        ft.SetVisible(true);
        ft.SetMenuListText(MenuSheetType.FRM,
            m_formationTable[m_select] + 1);

        for (int i = 0; i < m_correctionIcon.Length; ++i)
        {
            m_correctionIcon[i].SetVisible(true);
        }

        m_isCommander = false;
        // A commander exists only when the page places fewer members than the party and the first
        // `_tsuikajun` entry is the last member in `_narabi`. The flag must be set before
        // `SetFormationTecTable`, which returns early without it.
        if (SelectTable[m_partyNum][m_selectFormation] < m_partyNum &&
            GameCore.m_partyWork._tsuikajun[0] ==
            GameCore.m_partyWork._narabi[m_partyNum - 1])
        {
            GetMenuObject("mtxt_cmd_620").SetVisible(true);
            GetMenuObject("btlwdw").SetVisible(true);
            m_isCommander = true;
        }
        SetFormationTecTable(m_partyWork._formation);

        if (m_isCommander)
        {
            SetMenuButton(MenuButton.BUTTON_ID.LEFT, MenuButton.BUTTON_TYPE.JINKEI);
        }
        SetMenuButton(MenuButton.BUTTON_ID.RIGHT, MenuButton.BUTTON_TYPE.RETURN);
    }

    /// <summary>
    /// Lower sprites get higher values. For example, y 270 gives 2650 and y -30 gives 2800.
    /// </summary>
    private void InitCharaPriority()
    {
        for (int i = 0; i < m_charas.Length; ++i)
        {
            m_charas[i].SetPriority(2650 + (270 - (int)m_charas[i].position.y) / 2);
        }
    }

    /// <summary>
    /// Two-step swap. The first call records the highlighted row. Repeating the same row cancels. A
    /// different row swaps the two characters' sprites, party order and panel ids.
    /// </summary>
    private void ChangeChara()
    {
        if (m_selectChangeChara >= 0)
        {
            m_cursorObj.AllClear();

            if (m_selectChangeChara == m_selectChara)
            {
                SEcancel();
                m_selectChangeChara = -1;
                SetSelectObject(m_currentTouchList[m_selectChara], true, true);
                return;
            }

            SEkettei3();

            SetMenuButton(MenuButton.BUTTON_ID.LEFT, MenuButton.BUTTON_TYPE.NONE);
            SetMenuButton(MenuButton.BUTTON_ID.RIGHT, MenuButton.BUTTON_TYPE.NONE);

            // `from` and `to` are `m_charas` indices taken through the row map, not row numbers.
            int from = m_charaNarabi[m_selectChara];
            int to = m_charaNarabi[m_selectChangeChara];

            // Both jumps are started before the array swap, so each character heads for the
            // other's current position.
            m_charas[from].JumpMove(m_charas[to]);
            m_charas[to].JumpMove(m_charas[from]);
            m_charas[from].SetPriority(PRIORITY_REPLACE);
            m_charas[to].SetPriority(PRIORITY_REPLACE);
            MenuObjectCharacter swap = m_charas[from];
            m_charas[from] = m_charas[to];
            m_charas[to] = swap;

            // The swap is written into the shared party order immediately, so it persists after
            // the menu closes.
            int playerFrom = m_partyWork._narabi[from];
            int playerTo = m_partyWork._narabi[to];
            m_partyWork._narabi[from] = playerTo;
            m_partyWork._narabi[to] = playerFrom;

            m_charaDetails[from].SetCharaId(playerTo);
            m_charaDetails[to].SetCharaId(playerFrom);

            // `m_nextProc` still holds REPLACE from Decision, so once both jumps end the swap view
            // is rebuilt with fresh row order. The cursor returns to the row picked first.
            m_proc = PROC.ANIME;
            m_selectChara = m_selectChangeChara;
            m_selectChangeChara = -1;
            m_isAutoCursor = false;

            for (int i = 0; i < m_correctionIcon.Length; ++i)
            {
                m_correctionIcon[i].SetVisible(false);
            }

            m_window[0].SetVisible(false);
            GetMenuObjectFont("mtxt_cmd_246").SetVisible(false);
            GetMenuObject("mtxt_cmd_620").SetVisible(false);
            GetMenuObject("btlwdw").SetVisible(false);
        }
        else
        {
            // First pick: the second cursor marks the chosen character while the main cursor moves
            // on.
            SEkettei2();
            m_selectChangeChara = m_selectChara;
            m_cursorObj.SetCursor(m_charas[m_charaNarabi[m_selectChara]], 1);
        }
    }

    /// <summary>
    /// Opens the tactics list scrolled to the top. A pending swap pick is cleared first so its
    /// second cursor does not remain.
    /// </summary>
    private void InitializeTec()
    {
        m_selectTec = 0;
        m_selectTopTec = 0;

        if (m_selectChangeChara >= 0)
        {
            m_selectChara = m_selectChangeChara;
            m_selectChangeChara = -1;
            m_cursorObj.SetCursor(null, 1);
        }

        m_currentTouchList = MenuTouchList;
        RegisterTouch();

        m_window[0].SetVisible(true);
        m_window[1].SetVisible(true);
        GetMenuObject("btn_L_btn").SetVisible(false);
        GetMenuObject("btn_R_btn").SetVisible(false);

        for (int i = 0; i < m_correctionIcon.Length; ++i)
        {
            m_correctionIcon[i].SetVisible(false);
        }

        GetMenuObject("mtxt_cmd_620").SetVisible(false);
        GetMenuObject("btlwdw").SetVisible(false);

        // The list length is the tactic count plus the formation row.
        WindowSizeAdjustment(m_tecTable.Length + 1);

        SetTecWindow();
        SetTecExplain();

        MenuObjectFont ft = GetMenuObjectFont("mtxt_cmd_246");
        ft.SetVisible(true);
        ft.SetMenuListText(MenuSheetType.CMD, 246);

        SetSelectObject(m_currentTouchList[m_selectTec - m_selectTopTec], true, true);

        SetMenuButton(MenuButton.BUTTON_ID.LEFT, MenuButton.BUTTON_TYPE.NONE);
        SetMenuButton(MenuButton.BUTTON_ID.RIGHT, MenuButton.BUTTON_TYPE.NONE);
        SetMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, MenuButton.BUTTON_TYPE.RETURN);
    }

    /// <summary>
    /// Data ids are one-based, and 0 means empty. A tactic with id n is listed when
    /// `_tactics_flag[n - 1]` is set, and it is stored as n - 1. Every id of 55 or above collapses
    /// into one shared entry 64, added at most once; the file's own note calls it a combined
    /// technique. Sorting puts entry 64 last. For example, ids {3, 56, 57} with all flags set give
    /// {2, 64}.
    /// </summary>
    private void SetFormationTecTable(int JinkeiNo)
    {
        // 戦術構成は指揮官が陣形を設定している場合のみ適用
        if (!m_isCommander)
        {
            return;
        }

        DataStruct.Formation.formation_base_data baseData = DataTable.formation_base_data_table[JinkeiNo];

        var tecList = new System.Collections.Generic.List<int>();
        int[] tec = new int[14] {
            baseData._fomation_skill_id_00,
            baseData._fomation_skill_id_01,
            baseData._fomation_skill_id_02,
            baseData._fomation_skill_id_03,
            baseData._fomation_skill_id_04,
            baseData._fomation_skill_id_05,
            baseData._fomation_skill_id_06,
            baseData._fomation_skill_id_07,
            baseData._fomation_skill_id_08,
            baseData._fomation_skill_id_09,
            baseData._fomation_skill_id_10,
            baseData._fomation_skill_id_11,
            baseData._fomation_skill_id_12,
            baseData._fomation_skill_id_13
        };

        for (int i = 0; i < tec.Length; ++i)
        {
            if (tec[i] > 0 && m_partyWork._tactics_flag[tec[i] - 1])
            {
                if (tec[i] >= 55)
                {
                    if (!tecList.Contains(64))
                    {
                        tecList.Add(64);
                    }
                }
                else
                {
                    tecList.Add(tec[i] - 1);
                }
            }
        }

        tecList.Sort();
        m_tecTable = tecList.ToArray();
        m_tecUsedTable = new bool[m_tecTable.Length];

        // An entry is marked usable when `usedTec` holds the same value. Entry 64 is marked when
        // any `usedTec` value is 55 or above.
        int[] usedTec = BattleWork.get_usable_form_skills();
        for (int i = 0; i < m_tecTable.Length; ++i)
        {
            for (int j = 0; j < usedTec.Length; ++j)
            {
                if (m_tecTable[i] == 64 && usedTec[j] >= 55) // 複合技
                {
                    m_tecUsedTable[i] = true;
                    break;
                }
                else if (m_tecTable[i] == usedTec[j])
                {
                    m_tecUsedTable[i] = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows up to six rows starting at `m_selectTopTec`. A row with absolute index 0 shows the
    /// formation's name; other rows show tactic names, greyed out when that tactic is not marked
    /// usable.
    /// </summary>
    private void SetTecWindow()
    {
        for (int i = 0; i < m_currentTouchList.Length; ++i)
        {
            int idx = m_selectTopTec + i;
            MenuObjectFont mobj = GetMenuObjectFont(m_currentTouchList[i]);

            if (i < m_tecTable.Length + 1)
            {
                mobj.SetVisible(true);
                mobj.SetEnableTouch(true);
                mobj.SetColor((int)FONT_COLOR.WHITE);

                if (idx == 0)
                {
                    mobj.SetMenuListText(MenuSheetType.FRM,
                        m_formationTable[m_select] + 1);
                }
                else
                {
                    mobj.SetMenuListText(MenuSheetType.FRM_SK,
                        m_tecTable[idx - 1] + 1);

                    if (!m_tecUsedTable[idx - 1])
                    {
                        mobj.SetColor((int)FONT_COLOR.TRANS_BLACK);
                    }
                }
            }
            else
            {
                mobj.SetVisible(false);
                mobj.SetEnableTouch(false);
            }
        }
    }

    private void SetTecExplain()
    {
        string exp = string.Empty;
        m_scrollMessage.SetVisible(true);

        // Row 0 uses a fixed text entry. The shared entry 64 has no description, so the scroll
        // message is hidden for it.
        if (m_selectTec == 0)
        {
            exp = MenuListText.GetText((int)MenuSheetType.FRM_SK,
                65);
        }
        else
        {
            if (m_tecTable[m_selectTec - 1] == 64) // 複合技
            {
                m_scrollMessage.SetVisible(false);
            }
            else
            {
                exp = MenuListText.GetText((int)MenuSheetType.FRM_SK,
                    m_tecTable[m_selectTec - 1] + 1);
            }
        }

        m_scrollMessage.SetMessgae(exp);
        m_scrollMessage.ScrollReset();
    }

    /// <summary>
    /// Places each slot's panel at that character's current position plus the offset listed for the
    /// current formation. It must run after characters reach their formation positions.
    /// </summary>
    private void SetDetailsInfoPos()
    {
        int[] posIdTable = CharaDetailsPosIdTable[m_partyWork._formation];
        for (int i = 0; i < m_charaDetails.Length; ++i)
        {
            int posId = posIdTable[i];

            m_charaDetails[i].basePoint = m_charas[i].position;
            m_charaDetails[i].position = CharaDetailsPositionTable[posId];
        }
    }

    /// <summary>
    /// More entries than rows shows the scroll-down button at full height 250. Otherwise the window
    /// is sized to the list, for example 4 entries give 22 + 38 × 4 = 174.
    /// </summary>
    private void WindowSizeAdjustment(int listSize)
    {
        MenuObject btnDown = GetMenuObject("btn_D_btn");
        if (listSize > m_currentTouchList.Length)
        {
            btnDown.SetVisible(true);
            btnDown.SetEnableTouch(true);
            m_window[1].SetSize(450, 250);
        }
        else
        {
            btnDown.SetVisible(false);
            btnDown.SetEnableTouch(false);
            m_window[1].SetSize(450, 22 + 38 * listSize);
        }
    }

    /// <summary>
    /// Steps to the previous page, wrapping from the first to the last. The list is rebuilt and
    /// resized for the new page's entry count.
    /// </summary>
    private void BtnL()
    {
        if (m_proc == PROC.MENU)
        {
            SEselect();
            --m_selectFormation;
            if (m_selectFormation < 0)
            {
                m_selectFormation = m_selctFormationNum - 1;
            }
            ChangeFormationType();
            WindowSizeAdjustment(m_formationTable.Length);
        }
    }

    /// <summary>
    /// Steps to the next page, wrapping from the last back to the first.
    /// </summary>
    private void BtnR()
    {
        if (m_proc == PROC.MENU)
        {
            SEselect();
            ++m_selectFormation;
            if (m_selectFormation >= m_selctFormationNum)
            {
                m_selectFormation = 0;
            }
            ChangeFormationType();
            WindowSizeAdjustment(m_formationTable.Length);
        }
    }

    /// <summary>
    /// Scrolls the list down one row. Passing the last full page wraps to the top, and the
    /// selection is pulled along so it stays visible. For example, 8 entries with top 2 wrap to top
    /// 0, and a selection of 7 resets to 0.
    /// </summary>
    private void BtnD()
    {
        if (m_proc == PROC.MENU)
        {
            SEselect();
            ++m_selectTop;
            if (m_selectTop > m_formationTable.Length - m_currentTouchList.Length)
            {
                m_selectTop = 0;
                if (m_select >= m_currentTouchList.Length)
                {
                    m_select = 0;
                    SetFormationExplain();
                }
            }
            if (m_selectTop > m_select)
            {
                m_select = m_selectTop;
                SetFormationExplain();
            }
            SetSelectObject(m_currentTouchList[m_select - m_selectTop], true, true);
            SetMenuWindow();
        }
        else if (m_proc == PROC.TEC)
        {
            SEselect();
            ++m_selectTopTec;
            if (m_selectTopTec > m_tecTable.Length + 1 - m_currentTouchList.Length)
            {
                m_selectTopTec = 0;
                if (m_selectTec >= m_currentTouchList.Length)
                {
                    m_selectTec = 0;
                    SetTecExplain();
                }
            }
            // The selection is pulled down to the new top row when scrolling moved past it.
            if (m_selectTopTec > m_selectTec)
            {
                m_selectTec = m_selectTopTec;
                SetTecExplain();
            }
            SetSelectObject(m_currentTouchList[m_selectTec - m_selectTopTec], true, true);
            SetTecWindow();
        }
    }

    /// <summary>
    /// Confirming the current formation plays a different sound but still goes through ANIME. In
    /// that case nobody jumps, so Update moves to REPLACE on its next pass.
    /// </summary>
    private void Decision()
    {
        if (m_proc == PROC.MENU && m_select < m_formationTable.Length)
        {
            if (m_formationTable[m_select] == m_partyWork._formation)
            {
                SEkettei2();
            }
            else
            {
                SEkettei3();
            }

            // Written into the shared party work before the jumps, since `JinkeiChange` reads the
            // new value to compute destinations.
            m_partyWork._formation = m_formationTable[m_select];
            JinkeiChange();
            SetMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, MenuButton.BUTTON_TYPE.NONE);
            SetMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, MenuButton.BUTTON_TYPE.NONE);
            m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, MenuGuide.GUIDE_TYPE.NONE);
            AllHideWindow();
            m_proc = PROC.ANIME;
            m_nextProc = PROC.REPLACE;
        }
        else if (m_proc == PROC.REPLACE)
        {
            ChangeChara();
        }
    }

    /// <summary>
    /// Hides the list UI and places the stat panels; Draw shows them while `m_proc` is INFO.
    /// </summary>
    private void Info()
    {
        if (m_proc == PROC.MENU)
        {
            SEkettei2();
            m_proc = PROC.INFO;
            SetMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, MenuButton.BUTTON_TYPE.NONE);
            SetMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, MenuButton.BUTTON_TYPE.NONE);
            m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, MenuGuide.GUIDE_TYPE.NONE);
            AllHideWindow();
            SetDetailsInfoPos();
            SetMenuButton(MenuButton.BUTTON_ID.RIGHT, MenuButton.BUTTON_TYPE.RETURN);
        }
    }

    /// <summary>
    /// The tactics view is reachable only from REPLACE and only when a commander was found.
    /// </summary>
    private void Tec()
    {
        if (m_isCommander && m_proc == PROC.REPLACE)
        {
            SEkettei2();      
            m_proc = PROC.TEC;
            InitializeTec();
        }
    }

    /// <summary>
    /// Backs out one level. MENU leaves the screen; INFO and REPLACE return to the list; TEC
    /// returns to REPLACE.
    /// </summary>
    private void Cancel()
    {
        if (m_proc == PROC.MENU)
        {
            SEkettei3();
            m_menuManager.SetIsFadeChange(true, false);
            PrevMenu(MENU_ID.NONE);
        }
        else if (m_proc == PROC.INFO)
        {
            SEcancel();
            m_proc = PROC.MENU;
            InitializeFormationMenu();
        }
        else if (m_proc == PROC.REPLACE)
        {
            // With a swap pending, making the current row equal to the pending one sends
            // ChangeChara down its cancel branch.
            if (m_selectChangeChara >= 0)
            {
                m_selectChara = m_selectChangeChara;
                ChangeChara();
            }
            else
            {
                SEcancel();
                m_proc = PROC.MENU;
                InitializeFormationMenu();
            }
        }
        else if (m_proc == PROC.TEC)
        {
            SEcancel();
            SetMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, MenuButton.BUTTON_TYPE.NONE);
            SetMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, MenuButton.BUTTON_TYPE.NONE);
            AllHideWindow();
            m_flashText.SetVisible(true);
            m_proc = PROC.REPLACE;
            // `InitializeReplace` rebuilds the row order and the tactics table for the current
            // formation.
            InitializeReplace();
        }
    }
}
