/*
 * Draws each party member's HP and LP as current/maximum digit sprites near the member's battle
 * position. Init must run first so the lists and the ten digit textures exist. InfoTextureCreate
 * reads the player units, builds per-digit and slash sprites through the Create methods, and sets
 * the shared IsInfoDraw flag. Draw then places those sprites on each call while the flag is on.
 * Reset clears the sprites and hides the display, Release also drops the lists, and ReleaseTexture
 * frees the textures; every list is indexed by the same member slot as BattleEffect.m_party_ch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BattleLogic;

public class BattleUIInfo
{
    //========================================================================
    // 定数
    public const int VALUE_TYPE_CURRENT     = 0;        // 現在値
    public const int VALUE_TYPE_MAX         = 1;        // 最大値

    public const int ORDER_HP               = 0;        // 体力
    public const int ORDER_LP               = 1;        // 法力

    /// <summary>
    /// Fixed shift added to every member's anchor before the formation offset from GetPositioning.
    /// </summary>
    public const int REDMINE_5458_OFFSET_X = -72;
    public const int REDMINE_5458_OFFSET_Y = -8;

    /// <summary>
    /// Draw sizes its coordinate arrays with this, so only member slots 0 to 5 can be placed.
    /// </summary>
    private const int MEMBER_MAX = 6;

    //========================================================================
    // リスト
    private List<List<GS.Sprite>> infoCurrentHPSpriteList;
    private List<List<GS.Sprite>> infoMaxHPSpriteList;
    private List<List<GS.Sprite>> infoCurrentLPSpriteList;
    private List<List<GS.Sprite>> infoMaxLPSpriteList;
    /// <summary>
    /// One slash sprite per member slot, drawn between the current and maximum values.
    /// </summary>
    private List<GS.Sprite> infoHPSrashSpriteList;
    private List<GS.Sprite> infoLPSrashSpriteList;

    //========================================================================
    // テクスチャ
    private Texture2D srashTex;
    /// <summary>
    /// Index equals digit value, so numTex[7] holds the texture for 7; the Create methods pick
    /// textures by digit this way.
    /// </summary>
    private Texture2D[] numTex = new Texture2D[10];

    //========================================================================
    /// <summary>
    /// インフォの表示フラグ
    /// </summary>
    public static bool IsInfoDraw { get; set; }

    //========================================================================
    /// <summary>
    /// 初期化
    /// </summary>
    private void Setup()
    {
        // Lists are created only when null, so calling Init again keeps any sprites already built.
        if (this.infoCurrentHPSpriteList == null)
        {
            this.infoCurrentHPSpriteList = new List<List<GS.Sprite>>();
        }
        if (this.infoMaxHPSpriteList == null)
        {
            this.infoMaxHPSpriteList = new List<List<GS.Sprite>>();
        }
        if (this.infoCurrentLPSpriteList == null)
        {
            this.infoCurrentLPSpriteList = new List<List<GS.Sprite>>();
        }
        if (this.infoMaxLPSpriteList == null)
        {
            this.infoMaxLPSpriteList = new List<List<GS.Sprite>>();
        }
        if (this.infoHPSrashSpriteList == null)
        {
            this.infoHPSrashSpriteList = new List<GS.Sprite>();
        }
        if (this.infoLPSrashSpriteList == null)
        {
            this.infoLPSrashSpriteList = new List<GS.Sprite>();
        }

        for (int i = 0; i < 10; i++)
        {
            // A slot already holding a texture is not reloaded; textureName supplies the path for
            // the matching digit.
            if (numTex[i] == null)
                numTex[i] = Util.LoadTexture(textureName[i], false);
        }
        // Unlike the digits, the slash texture is loaded on every call.
        this.srashTex = Util.LoadTexture(textureSrash, false);
    }

    //========================================================================
    /// <summary>
    /// テクスチャを解放する
    /// </summary>
    public void ReleaseTexture()
    {
        // Only textures are handled here; sprites built from them stay in the lists until Reset or
        // Release.
        for (int i = 0; i < 10; i++)
        {
            if (this.numTex[i] != null)
            {
                Util.Destroy(this.numTex[i]);
            }
        }

        Util.Destroy(this.srashTex);
    }

    //========================================================================
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        Setup();
    }

    //========================================================================
    /// <summary>
    /// 描画
    /// </summary>
    public void Draw()
    {
        // Nothing is drawn until InfoTextureCreate has turned the flag on.
        if (!IsInfoDraw)
            return;

        int[] barX = new int[MEMBER_MAX];  // 基準x座標
        int[] barY = new int[MEMBER_MAX];  // 基準y座標
        int[] numX1 = new int[MEMBER_MAX];  // 現在値の数値基準x座標
        int[] numX2 = new int[MEMBER_MAX];  // 最大値の数値基準x座標
        for (int i = 0; i < MEMBER_MAX; i++)
        {
            // Every slot starts at -480,-270; a member skipped below keeps this anchor, and any
            // sprites in its slot are still drawn there.
            barX[i] = -480;
            barY[i] = -270;
            numX1[i] = barX[i];
            numX2[i] = barX[i];
        }

        // The HP row is drawn 26 units from the LP row, which sits on barY itself.
        int infoFontY = -26;              	// 体力行のy座標補正値
        List<Character> members = BattleEffect.m_party_ch;
        BattleUnit[] units = GameCore.m_battle._unit_players;
        Vector2[] orgPositioning = GetPositioning();
        // units and the positioning array are read with the same index as members, so all three
        // must line up slot by slot.
        for (int i = 0; i < members.Count; i++)
        {
            if( units[ i ]._is_not_join_flag )
            {   // 参加していないメンバーは表示しない
                continue;
            }

            if (units[ i ]._general_flag)
            {
                continue;
            }

            if (units[i]._empty_flag)
            {   // 空席は表示しない
                continue;
            }

            // Units with this id also keep the default anchor.
            if (units[ i ]._player_or_enemy_id == 282)
            {
                continue;
            }
            
            // e.g. m_x 200 with a formation x offset of 12 gives barX 200 - 72 + 12 = 140, so
            // numX1 = 132 and numX2 = 188.
            barX[i] = members[i].m_x + REDMINE_5458_OFFSET_X + (int)orgPositioning[i].x;
            barY[i] = members[i].m_y + REDMINE_5458_OFFSET_Y + (int)orgPositioning[i].y;

            numX1[i] = barX[i] - 8;
            numX2[i] = barX[i] + 48;
        }

        for (int i = 0; i < this.infoHPSrashSpriteList.Count; i++)
        {
            // Colour is reset to white for every sprite on each call.
            this.infoHPSrashSpriteList[i].m_mtl.color = new Color(1f, 1f, 1f);
            this.infoHPSrashSpriteList[i].Draw(barX[i], barY[i] + infoFontY);
        }
        for (int i = 0; i < this.infoCurrentHPSpriteList.Count; i++)
        {
            for (int j = 0; j < this.infoCurrentHPSpriteList[i].Count; j++)
            {
                this.infoCurrentHPSpriteList[i][j].m_mtl.color = new Color(1f, 1f, 1f);
                // Digits are stored ones first, so j steps left: 123 draws 3 at numX1, 2 at
                // numX1-16 and 1 at numX1-32, right-aligning the current value on numX1.
                this.infoCurrentHPSpriteList[i][j].Draw(numX1[i] - 16 * j, barY[i] + infoFontY);
            }
        }
        for (int i = 0; i < this.infoMaxHPSpriteList.Count; i++)
        {
            for (int j = 0; j < this.infoMaxHPSpriteList[i].Count; j++)
            {
                this.infoMaxHPSpriteList[i][j].m_mtl.color = new Color(1f, 1f, 1f);
                // DigitBy shifts shorter numbers so the leading digit lands at numX2-32 for up to
                // three digits: 45 draws 5 at numX2-16 and 4 at numX2-32. Four or more digits get
                // no shift and extend further left.
                this.infoMaxHPSpriteList[i][j].Draw(numX2[i] - 16 * j - DigitBy(infoMaxHPSpriteList[i].Count), barY[i] + infoFontY);
            }
        }

        for (int i = 0; i < this.infoLPSrashSpriteList.Count; i++)
        {
            this.infoLPSrashSpriteList[i].m_mtl.color = new Color(1f, 1f, 1f);
            // The LP row repeats the HP layout without the y offset.
            this.infoLPSrashSpriteList[i].Draw(barX[i], barY[i]);
        }
        for (int i = 0; i < this.infoCurrentLPSpriteList.Count; i++)
        {
            for (int j = 0; j < this.infoCurrentLPSpriteList[i].Count; j++)
            {
                this.infoCurrentLPSpriteList[i][j].m_mtl.color = new Color(1f, 1f, 1f);
                this.infoCurrentLPSpriteList[i][j].Draw(numX1[i] - 16 * j, barY[i]);
            }
        }
        for (int i = 0; i < this.infoMaxLPSpriteList.Count; i++)
        {
            for (int j = 0; j < this.infoMaxLPSpriteList[i].Count; j++)
            {
                this.infoMaxLPSpriteList[i][j].m_mtl.color = new Color(1f, 1f, 1f);
                this.infoMaxLPSpriteList[i][j].Draw(numX2[i] - 16 * j - DigitBy(infoMaxLPSpriteList[i].Count), barY[i]);
            }
        }
    }

    //========================================================================
    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Textures and the emptied lists remain, so InfoTextureCreate can rebuild sprites without
        // another Init.
        AllListClear();
        IsInfoDraw = false;
    }

    //========================================================================
    /// <summary>
    /// 破棄
    /// </summary>
    public void Release()
    {
        // The null check turns repeat calls into no-ops; after this, Init must run before
        // CreateHPSprite or CreateLPSprite, which use the lists without a null check.
        if (this.infoMaxHPSpriteList != null)
        {
            AllListClear();
            this.infoCurrentHPSpriteList = null;
            this.infoMaxHPSpriteList = null;
            this.infoCurrentLPSpriteList = null;
            this.infoMaxLPSpriteList = null;
            this.infoHPSrashSpriteList = null;
            this.infoLPSrashSpriteList = null;

            IsInfoDraw = false;
        }
    }

    //========================================================================
    /// <summary>
    /// 各リストをクリアする
    /// </summary>
    private void AllListClear()
    {
        // Each non-null sprite gets Term before its list is cleared. The four digit lists are used
        // without a null check, so they must exist when this runs; only the slash lists are
        // checked.
        for (int i = 0; i < this.infoCurrentHPSpriteList.Count; ++i)
        {
            for (int j = 0; j < this.infoCurrentHPSpriteList[i].Count; ++j)
            {
                if (this.infoCurrentHPSpriteList[i][j] == null)
                {
                    continue;
                }
                this.infoCurrentHPSpriteList[i][j].Term();
            }
            this.infoCurrentHPSpriteList[i].Clear();
        }
        this.infoCurrentHPSpriteList.Clear();

        for (int i = 0; i < this.infoMaxHPSpriteList.Count; ++i)
        {
            for (int j = 0; j < this.infoMaxHPSpriteList[i].Count; ++j)
            {
                if (this.infoMaxHPSpriteList[i][j] == null)
                {
                    continue;
                }
                this.infoMaxHPSpriteList[i][j].Term();
            }
            this.infoMaxHPSpriteList[i].Clear();
        }
        this.infoMaxHPSpriteList.Clear();

        for (int i = 0; i < this.infoCurrentLPSpriteList.Count; ++i)
        {
            for (int j = 0; j < this.infoCurrentLPSpriteList[i].Count; ++j)
            {
                if (this.infoCurrentLPSpriteList[i][j] == null)
                {
                    continue;
                }
                this.infoCurrentLPSpriteList[i][j].Term();
            }
            this.infoCurrentLPSpriteList[i].Clear();
        }
        this.infoCurrentLPSpriteList.Clear();

        for (int i = 0; i < this.infoMaxLPSpriteList.Count; ++i)
        {
            for (int j = 0; j < this.infoMaxLPSpriteList[i].Count; ++j)
            {
                if (this.infoMaxLPSpriteList[i][j] == null)
                {
                    continue;
                }
                this.infoMaxLPSpriteList[i][j].Term();
            }
            this.infoMaxLPSpriteList[i].Clear();
        }
        this.infoMaxLPSpriteList.Clear();

        if (this.infoHPSrashSpriteList != null)
        {
            for (int i = 0; i < this.infoHPSrashSpriteList.Count; ++i)
            {
                if (this.infoHPSrashSpriteList[i] == null)
                {
                    continue;
                }
                this.infoHPSrashSpriteList[i].Term();
            }
            this.infoHPSrashSpriteList.Clear();
        }

        if (this.infoLPSrashSpriteList != null)
        {
            for (int i = 0; i < this.infoLPSrashSpriteList.Count; ++i)
            {
                if (this.infoLPSrashSpriteList[i] == null)
                {
                    continue;
                }
                this.infoLPSrashSpriteList[i].Term();
            }
            this.infoLPSrashSpriteList.Clear();
        }
    }

    //========================================================================
    /// <summary>
    /// 体力描画イメージ配列を作成する
    /// </summary>
    /// <param name="_memberIdx">メンバーのインデックス</param>
    /// <param name="_value">表示する数値</param>
    /// <param name="_valueType">作る方がMAXか現在の数値か</param>
    public void CreateHPSprite(int _memberIdx, int _value, int _valueType = VALUE_TYPE_CURRENT)
    {
        // e.g. 305 becomes [5,0,3], giving three half-scale sprites for 5, 0 and 3.
        int[] valueArray = GetIntArrayBuffer(_value);

        List<GS.Sprite> sprites = new List<GS.Sprite>();

        for (int i = 0; i < valueArray.Length; i++)
        {
            var spUni = new GS.Sprite(false);
            spUni.SetTexture(this.numTex[valueArray[i]], false);
            spUni.SetFlip(1);
            spUni.SetScale(0.5f);
            sprites.Add(spUni);
        }

        // 現在値判定
        if (_valueType == VALUE_TYPE_CURRENT)
        {
            // An append lands at index Count, not at _memberIdx, so slots must first be filled in
            // ascending order from 0, as InfoTextureCreate does.
            if (this.infoCurrentHPSpriteList.Count - 1 < _memberIdx)
            {
                this.infoCurrentHPSpriteList.Add(sprites);
            }
            else
            {
                // The old sprites get Term before the new list takes the slot, so a change from
                // 100 to 99 leaves two sprites, not three.
                for (int i = 0; i < this.infoCurrentHPSpriteList[_memberIdx].Count; i++)
                {
                    if (this.infoCurrentHPSpriteList[_memberIdx][i] == null)
                    {
                        continue;
                    }
                    this.infoCurrentHPSpriteList[_memberIdx][i].Term();
                    this.infoCurrentHPSpriteList[_memberIdx][i] = null;
                }
                this.infoCurrentHPSpriteList[_memberIdx].Clear();
                this.infoCurrentHPSpriteList[_memberIdx] = sprites;
            }
        }
        else
        {   // 最大値
            if (this.infoMaxHPSpriteList.Count - 1 < _memberIdx)
            {
                this.infoMaxHPSpriteList.Add(sprites);
            }
            else
            {
                for (int i = 0; i < this.infoMaxHPSpriteList[_memberIdx].Count; i++)
                {
                    if (this.infoMaxHPSpriteList[_memberIdx][i] == null)
                    {
                        continue;
                    }
                    this.infoMaxHPSpriteList[_memberIdx][i].Term();
                    this.infoMaxHPSpriteList[_memberIdx][i] = null;
                }
                this.infoMaxHPSpriteList[_memberIdx].Clear();
                this.infoMaxHPSpriteList[_memberIdx] = sprites;
            }
        }
    }

    //========================================================================
    /// <summary>
    /// 法力描画イメージ配列を作成する
    /// </summary>
    /// <param name="_memberIdx">メンバーのインデックス</param>
    /// <param name="_value">表示する数値</param>
    /// <param name="_valueType">作る方がMAXか現在の数値か</param>
    public void CreateLPSprite(int _memberIdx, int _value, int _valueType = VALUE_TYPE_CURRENT)
    {
        // Same flow as CreateHPSprite, writing into the LP lists.
        int[] valueArray = GetIntArrayBuffer(_value);

        List<GS.Sprite> sprites = new List<GS.Sprite>();

        for (int i = 0; i < valueArray.Length; i++)
        {
            var spUni = new GS.Sprite(false);
            spUni.SetTexture(this.numTex[valueArray[i]], false);
            spUni.SetFlip(1);
            spUni.SetScale(0.5f);
            sprites.Add(spUni);
        }

        // 現在値判定
        if (_valueType == VALUE_TYPE_CURRENT)
        {
            if (this.infoCurrentLPSpriteList.Count - 1 < _memberIdx)
            {
                this.infoCurrentLPSpriteList.Add(sprites);
            }
            else
            {
                for (int i = 0; i < this.infoCurrentLPSpriteList[_memberIdx].Count; i++)
                {
                    if (this.infoCurrentLPSpriteList[_memberIdx][i] == null)
                    {
                        continue;
                    }
                    this.infoCurrentLPSpriteList[_memberIdx][i].Term();
                    this.infoCurrentLPSpriteList[_memberIdx][i] = null;
                }
                this.infoCurrentLPSpriteList[_memberIdx].Clear();
                this.infoCurrentLPSpriteList[_memberIdx] = sprites;
            }
        }
        else
        {       // 最大値
            if (this.infoMaxLPSpriteList.Count - 1 < _memberIdx)
            {
                this.infoMaxLPSpriteList.Add(sprites);
            }
            else
            {
                for (int i = 0; i < this.infoMaxLPSpriteList[_memberIdx].Count; i++)
                {
                    if (this.infoMaxLPSpriteList[_memberIdx][i] == null)
                    {
                        continue;
                    }
                    this.infoMaxLPSpriteList[_memberIdx][i].Term();
                    this.infoMaxLPSpriteList[_memberIdx][i] = null;
                }
                this.infoMaxLPSpriteList[_memberIdx].Clear();
                this.infoMaxLPSpriteList[_memberIdx] = sprites;
            }
        }
    }

    //========================================================================
    /// <summary>
    /// 体力法力の '/' 画像を作る
    /// </summary>
    /// <param name="_memberIdx">メンバーのインデックス</param>
    /// <param name="_order">0:体力,1:法力</param>
    public void CreateSrashSprite(int _memberIdx, int _order = ORDER_HP)
    {
        GS.Sprite spUni = new GS.Sprite(false);
        spUni.SetTexture(this.srashTex, false);
        spUni.SetFlip(1);
        // The slash is scaled 0.7, larger than the 0.5 digits.
        spUni.SetScale(0.7f);
        // Only ORDER_HP selects the HP list; any other value goes to the LP list.
        switch (_order)
        {
            case ORDER_HP:      // HP

                if (this.infoHPSrashSpriteList == null)
                {
                    this.infoHPSrashSpriteList = new List<GS.Sprite>();
                }
                if (this.infoHPSrashSpriteList.Count - 1 < _memberIdx)
                {
                    this.infoHPSrashSpriteList.Add(spUni);
                }
                else
                {
                    // Term is called on the old slash directly, so the slot being replaced must
                    // hold a sprite.
                    this.infoHPSrashSpriteList[_memberIdx].Term();
                    this.infoHPSrashSpriteList[_memberIdx] = spUni;
                }
                break;

            default:            // LP

                if (this.infoLPSrashSpriteList == null)
                {
                    this.infoLPSrashSpriteList = new List<GS.Sprite>();
                }
                if (this.infoLPSrashSpriteList.Count - 1 < _memberIdx)
                {
                    this.infoLPSrashSpriteList.Add(spUni);
                }
                else
                {
                    this.infoLPSrashSpriteList[_memberIdx].Term();
                    this.infoLPSrashSpriteList[_memberIdx] = spUni;
                }
                break;
        }
    }

    //========================================================================
    /// <summary>
    /// 桁数を取得する
    /// </summary>
    private static int GetDigit(int _num)
    {
        // Log10 counts digits: 345 gives 2.54, truncated to 2, plus 1 is 3. Zero is handled
        // separately because Log10(0) is negative infinity.
        return _num == 0 ? 1 : (int)Mathf.Log10(_num) + 1;
    }

    //========================================================================
    /// <summary>
    /// 数値を一の位から順に各桁の配列にする
    /// </summary>
    private static int[] GetIntArrayBuffer(int _num)
    {
        // Peels digits by modulo and division, ones first: 345 yields 5, then 4, then 3.
        List<int> digits = new List<int>();
        int digitCount = GetDigit(_num);
        int rest = _num;
        int digit = 0;
        for (int i = 0; i < digitCount; i++)
        {
            digit = rest % 10;
            rest /= 10;
            digits.Add(digit);
        }
        return digits.ToArray();
    }

    //========================================================================
    /// <summary>
    /// 素材作る
    /// </summary>
    /// <param name="_path">素材としたいテクスチャの名前（パス）</param>
    /// <returns></returns>
    private static Texture2D LoadTexture(string _path)
    {
        Texture2D texture = Util.LoadTexture(_path, false);

        return texture;
    }

    //========================================================================
    /// <summary>
    /// 表示系GSスプライトクラスを作る
    /// </summary>
    /// <param name="_texture">素材テクスチャ</param>
    /// <returns></returns>
    private static GS.Sprite CreateSprite(Texture2D _texture)
    {
        GS.Sprite sprite = new GS.Sprite(false);

        sprite.SetTexture(_texture, false);
        sprite.SetFlip(1);
        sprite.SetScale(0.5f);

        return sprite;
    }

    //========================================================================
    /// <summary>
    /// '/' のスプライトを作る
    /// </summary>
    /// <param name="_texture">素材</param>
    /// <returns></returns>
    private static GS.Sprite CreateSrashSprite(Texture2D _texture)
    {
        GS.Sprite sprite = new GS.Sprite(false);

        sprite.SetTexture(_texture, false);
        sprite.SetFlip(1);
        sprite.SetScale(0.7f);

        return sprite;
    }

    //========================================================================
    /// <summary>
    /// 部隊インフォ用のスプライトを作る
    /// </summary>
    public void InfoTextureCreate()
    {
        List<Character> members = BattleEffect.m_party_ch;
        BattleUnit[] units = GameCore.m_battle._unit_players;

        // Sprites are built for every member, including ones Draw skips. Existing slots are
        // replaced, so calling this again after values change refreshes the numbers.
        for (int memberIdx = 0; memberIdx < members.Count; memberIdx++)
        {
            // 体力　現在値/最大値
            CreateHPSprite(memberIdx, units[memberIdx].hp, VALUE_TYPE_CURRENT);
            CreateHPSprite(memberIdx, units[memberIdx].max_hp, VALUE_TYPE_MAX);

            // 法力　現在値/最大値
            CreateLPSprite(memberIdx, units[memberIdx].lp, VALUE_TYPE_CURRENT);
            CreateLPSprite(memberIdx, units[memberIdx].max_lp, VALUE_TYPE_MAX);

            // スラッシュ '/'
            this.CreateSrashSprite(memberIdx, ORDER_HP);
            this.CreateSrashSprite(memberIdx, ORDER_LP);
        }
        IsInfoDraw = true;
    }

    /// <summary>
    /// 編成別座標を取得
    /// </summary>
    /// <returns></returns>
    private static Vector2[] GetPositioning()
    {
        // Picks per-slot x,y offsets by formation id; ids without a case get all zeros. Draw adds
        // the result to each member's anchor.
        int member = GameCore.m_partyWork._formation;
        Vector2[] positioningRelXY = new Vector2[MEMBER_MAX];
        switch (member)
        {
            case 0:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(12,0)
                };
                break;

            case 2:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,-16),
                    new Vector2(0,16),
                    new Vector2(12,0)
                };
                break;

            case 4:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,-28),
                    new Vector2(0,28),
                    new Vector2(12,0)
                };
                break;

            case 6:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(134,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(12,0)
                };
                break;

            case 7:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(70,48),
                    new Vector2(70,-58),
                    new Vector2(12,0)
                };
                break;

            case 9:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(-12,0),
                    new Vector2(12,0)
                };
                break;

            case 12:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(134,-20),
                    new Vector2(134,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0)
                };
                break;

            case 13:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(134,-20),
                    new Vector2(134,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0)
                };
                break;

            case 18:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(72,48),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(12,0)
                };
                break;

            default:
                positioningRelXY = new Vector2[]{
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0),
                    new Vector2(0,0)
                };
                break;
        }
        return positioningRelXY;
    }

    //========================================================================
    /// <summary>
    /// 体力法力の数値の状態に応じた色を取得する
    /// </summary>
    /// <param name="_curValue">現在値</param>
    /// <param name="_maxValue">最大値</param>
    /// <returns></returns>
    private static Color GetColor(int _curValue, int _maxValue)
    {
        Color changeColor = new Color(1f, 1f, 1f);
        if (_curValue < (_maxValue / 2))
        {   // 最大値の半分未満
            changeColor = new Color(1f, 0.5f, 0f);
        }
        if (_curValue <= 0)
        {   // 0以下
            changeColor = new Color(1f, 0f, 0f);
        }
        return changeColor;
    }

    //========================================================================
    /// <summary>
    /// 桁数別の X移動位置を増やす為の値
    /// </summary>
    private static int DigitBy(int _digit)
    {
        // Returns 16 for each digit short of three: 3 gives 0, 2 gives 16, 1 gives 32; any other
        // count gives 0.
        if (_digit == 3)
        {
            return 0;
        }
        else if (_digit == 2)
        {
            return 16;
        }
        else if (_digit == 1)
        {
            return 32;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Order matters: entry i must be the image for digit i, since Setup fills numTex from this by
    /// index.
    /// </summary>
    private static string[] textureName = new string[]
    {
        "btl_num/num_0.png",
        "btl_num/num_1.png",
        "btl_num/num_2.png",
        "btl_num/num_3.png",
        "btl_num/num_4.png",
        "btl_num/num_5.png",
        "btl_num/num_6.png",
        "btl_num/num_7.png",
        "btl_num/num_8.png",
        "btl_num/num_9.png"
    };

    private static string textureSrash = "btl_num/btl_sr.png";
}
