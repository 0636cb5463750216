/*
 * Shows speed-up and speed-down markers over party members in battle, according to the current
 * formation. Init loads six textures and builds five sprites for each, thirty in all. Each Draw
 * first picks and places the sprites for the formation, then draws the visible ones. Release ends
 * every sprite and drops the textures. Init must run before Draw or Release, because the sprite
 * arrays hold nulls until then. Member positions come from the battle party list and the formation
 * ID from the party work data, and both are read fresh on every Draw.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class BattleFormationSprite
{
    //テクスチャー名
    private string[] textureName = new string[6]
    {
        "speed_up_one",
        "speed_up_two",
        "speed_up_three",
        "speed_down_one",
        "speed_down_two",
        "speed_down_three"
    };

    /// <summary>
    /// Sets the size of each sprite array, one slot per battle member. The setup, draw, release and
    /// visibility loops all run over the array length, so changing this count changes them
    /// together.
    /// </summary>
    private const int BATTLE_MEMBER_MAX = 5;

    private SpeedSprite[] speedUpOne = new SpeedSprite[BATTLE_MEMBER_MAX];
    private SpeedSprite[] speedUpTwo = new SpeedSprite[BATTLE_MEMBER_MAX];
    private SpeedSprite[] speedUpThree = new SpeedSprite[BATTLE_MEMBER_MAX];
    private SpeedSprite[] speedDownOne = new SpeedSprite[BATTLE_MEMBER_MAX];
    private SpeedSprite[] speedDownTwo = new SpeedSprite[BATTLE_MEMBER_MAX];
    private SpeedSprite[] speedDownThree = new SpeedSprite[BATTLE_MEMBER_MAX];

    /// <summary>
    /// Holds one texture per entry of textureName, in the same order, so SPEED_TEX values index
    /// both arrays.
    /// </summary>
    private Texture2D[] speedTex = new Texture2D[6];

    /// <summary>
    /// Must keep the order of textureName, with UP_ONE at 0 and DOWN_THREE at 5. SpriteSetUp casts
    /// these values to pick the texture for each array.
    /// </summary>
    public enum SPEED_TEX
    {
        UP_ONE = 0,
        UP_TWO,
        UP_THREE,
        DOWN_ONE,
        DOWN_TWO,
        DOWN_THREE
    }

    public BattleFormationSprite()
    {
    }

    private void SetUp()
    {
        TextureSetUp();

        SpriteSetUp();
    }

    public void Init()
    {
        SetUp();
    }

    public void Draw()
    {
        SettingDrawSprite();

        DrawSprite();
    }

    public void Release()
    {
        ReleaseSprite();
    }

    #region Setup内の関数

    /// <summary>
    /// Returns null when Resources.Load finds nothing or the asset is not a Texture2D, because of
    /// the as cast.
    /// </summary>
    private Texture2D LoadTexture(string _path)
    {
        Texture2D texture2d = (Resources.Load("Battle/UI" + _path) as Texture2D);

        return texture2d;
    }

    /// <summary>
    /// Loads the six textures in textureName order and gives each repeat wrapping and point
    /// filtering. A missing asset leaves null in its slot, and setting wrapMode on that null
    /// throws.
    /// </summary>
    private void TextureSetUp()
    {
        for (int i = 0; i < textureName.Length; i++)
        {
            speedTex[i] = new Texture2D(1, 1);
            speedTex[i] = LoadTexture(textureName[i]);
            speedTex[i].wrapMode = TextureWrapMode.Repeat;
            speedTex[i].filterMode = FilterMode.Point;
        }
    }

    /// <summary>
    /// All five sprites of one array share the same Texture2D instance, so TextureSetUp must run
    /// first.
    /// </summary>
    private void SpriteSetUp()
    {
        for (int i = 0; i < speedUpOne.Length; i++)
        {
            speedUpOne[i] = new SpeedSprite();
            speedUpOne[i].Init(speedTex[(int)SPEED_TEX.UP_ONE]);
        }

        for (int i = 0; i < speedUpTwo.Length; i++)
        {
            speedUpTwo[i] = new SpeedSprite();
            speedUpTwo[i].Init(speedTex[(int)SPEED_TEX.UP_TWO]);
        }

        for (int i = 0; i < speedUpThree.Length; i++)
        {
            speedUpThree[i] = new SpeedSprite();
            speedUpThree[i].Init(speedTex[(int)SPEED_TEX.UP_THREE]);
        }

        for (int i = 0; i < speedDownOne.Length; i++)
        {
            speedDownOne[i] = new SpeedSprite();
            speedDownOne[i].Init(speedTex[(int)SPEED_TEX.DOWN_ONE]);
        }

        for (int i = 0; i < speedDownTwo.Length; i++)
        {
            speedDownTwo[i] = new SpeedSprite();
            speedDownTwo[i].Init(speedTex[(int)SPEED_TEX.DOWN_TWO]);
        }

        for (int i = 0; i < speedDownThree.Length; i++)
        {
            speedDownThree[i] = new SpeedSprite();
            speedDownThree[i].Init(speedTex[(int)SPEED_TEX.DOWN_THREE]);
        }
    }

    #endregion

    #region Draw内の関数

    /// <summary>
    /// Each SpeedSprite draws only while its own visible flag is set, so calling this every frame
    /// over all thirty sprites draws just the markers chosen by SettingDrawSprite.
    /// </summary>
    private void DrawSprite()
    {
        for (int i = 0; i < speedUpOne.Length; i++)
        {
            speedUpOne[i].Draw();
        }

        for (int i = 0; i < speedUpTwo.Length; i++)
        {
            speedUpTwo[i].Draw();
        }

        for (int i = 0; i < speedUpThree.Length; i++)
        {
            speedUpThree[i].Draw();
        }

        for (int i = 0; i < speedDownOne.Length; i++)
        {
            speedDownOne[i].Draw();
        }

        for (int i = 0; i < speedDownTwo.Length; i++)
        {
            speedDownTwo[i].Draw();
        }

        for (int i = 0; i < speedDownThree.Length; i++)
        {
            speedDownThree[i].Draw();
        }
    }

    #endregion

    #region Release内の関数

    /// <summary>
    /// Ends and nulls every sprite, then clears the texture references. Draw or SetVisibleAll after
    /// this hits null sprites until Init runs again.
    /// </summary>
    private void ReleaseSprite()
    {
        for (int i = 0; i < speedUpOne.Length; i++)
        {
            speedUpOne[i].Release();
        }

        for (int i = 0; i < speedUpTwo.Length; i++)
        {
            speedUpTwo[i].Release();
        }

        for (int i = 0; i < speedUpThree.Length; i++)
        {
            speedUpThree[i].Release();
        }

        for (int i = 0; i < speedDownOne.Length; i++)
        {
            speedDownOne[i].Release();
        }

        for (int i = 0; i < speedDownTwo.Length; i++)
        {
            speedDownTwo[i].Release();
        }

        for (int i = 0; i < speedDownThree.Length; i++)
        {
            speedDownThree[i].Release();
        }

        for (int i = 0; i < textureName.Length; i++)
        {
            speedTex[i] = null;
        }
    }

    #endregion

    /// <summary>
    /// Applies one visibility to all thirty sprites. With no argument it hides them, which is how
    /// the default formation branch clears the markers.
    /// </summary>
    public void SetVisibleAll(bool _isVisible = false)
    {
        for (int i = 0; i < speedUpOne.Length; i++)
        {
            speedUpOne[i].SetVisible(_isVisible);
        }

        for (int i = 0; i < speedUpTwo.Length; i++)
        {
            speedUpTwo[i].SetVisible(_isVisible);
        }

        for (int i = 0; i < speedUpThree.Length; i++)
        {
            speedUpThree[i].SetVisible(_isVisible);
        }

        for (int i = 0; i < speedDownOne.Length; i++)
        {
            speedDownOne[i].SetVisible(_isVisible);
        }

        for (int i = 0; i < speedDownTwo.Length; i++)
        {
            speedDownTwo[i].SetVisible(_isVisible);
        }

        for (int i = 0; i < speedDownThree.Length; i++)
        {
            speedDownThree[i].SetVisible(_isVisible);
        }
    }

    //配置しているキャラは4~5番以降が使用されていないかもしれないから確認

    private void SettingDrawSprite()
    {
        // The party list and formation ID are shared state, read again on every call, so the
        // markers follow member positions and formation changes without a separate setup step.
        List<Character> _character = BattleEffect.m_party_ch;
        int _formationNum = GameCore.m_partyWork._formation;

        //座標取得用の配列
        int[] posX = new int[6];
        // Each axis has six slots. Members beyond the party count keep (0, 0), so a sprite placed
        // on an absent member lands at the origin. The copy loop expects the party list to hold at
        // most six entries.
        int[] posY = new int[6];

        for (int i = 0; i < _character.Count; i++)
        {
            posX[i] = _character[i].m_x;
            posY[i] = _character[i].m_y;
        }

        // Cases only turn sprites on and move them, and nothing here hides a sprite shown for an
        // earlier formation, so visibility carries over between calls. Formation IDs with no case,
        // such as 25, 26 and 31, fall to default and hide all thirty.
        switch (_formationNum)
        {
            // Gives every one of the five members a one-step speed-up marker at its own position.
            case 0:
                for (int i = 0; i < BATTLE_MEMBER_MAX; i++)
                {
                    speedUpOne[i].SetVisible(true);
                    speedUpOne[i].SetPos(posX[i], posY[i]);
                }
                break;

            // Markers differ by slot: member 0 gets a two-step up marker, members 1 and 2 one-step
            // up, and members 3 and 4 one-step down. Each kind uses its own array indices 0 and 1.
            case 1:
                speedUpTwo[0].SetVisible(true);
                speedUpOne[0].SetVisible(true);
                speedUpOne[1].SetVisible(true);
                speedDownOne[0].SetVisible(true);
                speedDownOne[1].SetVisible(true);


                speedUpTwo[0].SetPos(posX[0], posY[0]);
                speedUpOne[0].SetPos(posX[1], posY[1]);
                speedUpOne[1].SetPos(posX[2], posY[2]);
                speedDownOne[0].SetPos(posX[3], posY[3]);
                speedDownOne[1].SetPos(posX[4], posY[4]);
                break;

            case 2:
                for (int i = 0; i < BATTLE_MEMBER_MAX; i++)
                {
                    speedUpOne[i].SetVisible(true);
                    speedUpOne[i].SetPos(posX[i], posY[i]);
                }
                break;

            // Marks only the first three members, with member 0 one-step down and members 1 and 2
            // one-step up. Members 3 and 4 get nothing.
            case 3:
                speedDownOne[0].SetVisible(true);
                speedUpOne[0].SetVisible(true);
                speedUpOne[1].SetVisible(true);


                speedDownOne[0].SetPos(posX[0], posY[0]);
                speedUpOne[0].SetPos(posX[1], posY[1]);
                speedUpOne[1].SetPos(posX[2], posY[2]);
                break;

            case 4:
                for (int i = 0; i < BATTLE_MEMBER_MAX; i++)
                {
                    speedDownThree[i].SetVisible(true);
                    speedDownThree[i].SetPos(posX[i], posY[i]);
                }
                break;

            // Matches case 3 except that the up markers go to members 3 and 4; for example,
            // speedUpOne[0] takes posX[3] and posY[3].
            case 5:
                speedDownOne[0].SetVisible(true);
                speedUpOne[0].SetVisible(true);
                speedUpOne[1].SetVisible(true);


                speedDownOne[0].SetPos(posX[0], posY[0]);
                speedUpOne[0].SetPos(posX[3], posY[3]);
                speedUpOne[1].SetPos(posX[4], posY[4]);
                break;

            // Member 2 gets no marker, and speedUpTwo and speedDownTwo each use only index 0.
            case 6:
                speedUpTwo[0].SetVisible(true);
                speedUpOne[0].SetVisible(true);
                speedDownOne[0].SetVisible(true);
                speedDownTwo[0].SetVisible(true);


                speedUpTwo[0].SetPos(posX[0], posY[0]);
                speedUpOne[0].SetPos(posX[1], posY[1]);
                speedDownOne[0].SetPos(posX[3], posY[3]);
                speedDownTwo[0].SetPos(posX[4], posY[4]);
                break;

            // Marks only the rear two members, 3 and 4, with one-step down markers.
            case 7:
                speedDownOne[0].SetVisible(true);
                speedDownOne[1].SetVisible(true);

                speedDownOne[0].SetPos(posX[3], posY[3]);
                speedDownOne[1].SetPos(posX[4], posY[4]);
                break;

            case 8:
                for (int i = 0; i < BATTLE_MEMBER_MAX; i++)
                {
                    speedDownThree[i].SetVisible(true);
                    // This loop makes speedDownThree visible and moves it onto each member.
                    speedDownThree[i].SetPos(posX[i], posY[i]);
                }
                break;

            case 9:
                speedDownOne[0].SetVisible(true);

                speedDownOne[0].SetPos(posX[0], posY[0]);
                break;

            // The sprite index follows the member index. Member 0 uses speedUpOne[0] and members 1
            // to 4 use speedDownOne[1] to speedDownOne[4], while the other slots of each array
            // keep their earlier state.
            case 10:
                for (int i = 0; i < BATTLE_MEMBER_MAX; i++)
                {
                    if (i == 0)
                    {
                        speedUpOne[i].SetVisible(true);
                        speedUpOne[i].SetPos(posX[i], posY[i]);
                    }
                    else
                    {
                        speedDownOne[i].SetVisible(true);
                        speedDownOne[i].SetPos(posX[i], posY[i]);
                    }
                }
                break;

            // Here the limit 4 and, in case 18, BATTLE_MEMBER_MAX - 1 both cover members 0 to 3,
            // so the fifth sprite of the array is not placed.
            case 16:
                for (int i = 0; i < 4; i++)
                {
                    speedUpOne[i].SetVisible(true);
                    speedUpOne[i].SetPos(posX[i], posY[i]);
                }
                break;

            // Marks members 2 and 3 with one-step down markers, using array indices 0 and 1.
            case 17:
                speedDownOne[0].SetVisible(true);
                speedDownOne[1].SetVisible(true);

                speedDownOne[0].SetPos(posX[2], posY[2]);
                speedDownOne[1].SetPos(posX[3], posY[3]);
                break;

            case 18:
                for (int i = 0; i < BATTLE_MEMBER_MAX - 1; i++)
                {
                    speedDownOne[i].SetVisible(true);
                    speedDownOne[i].SetPos(posX[i], posY[i]);
                }
                break;

            case 19:
                for (int i = 0; i < BATTLE_MEMBER_MAX - 1; i++)
                {
                    if (i == 0)
                    {
                        speedUpOne[i].SetVisible(true);
                        speedUpOne[i].SetPos(posX[i], posY[i]);
                    }
                    else
                    {
                        speedDownOne[i].SetVisible(true);
                        speedDownOne[i].SetPos(posX[i], posY[i]);
                    }
                }
                break;

            // BATTLE_MEMBER_MAX - 2 gives three iterations, marking members 0 to 2.
            case 24:
                for (int i = 0; i < BATTLE_MEMBER_MAX - 2; i++)
                {
                    speedUpOne[i].SetVisible(true);
                    speedUpOne[i].SetPos(posX[i], posY[i]);
                }
                break;

            // BATTLE_MEMBER_MAX - 3 gives two iterations, marking members 0 and 1.
            case 29:
                for (int i = 0; i < BATTLE_MEMBER_MAX - 3; i++)
                {
                    speedUpOne[i].SetVisible(true);
                    speedUpOne[i].SetPos(posX[i], posY[i]);
                }
                break;

            // Marks only member 1, using index 0 of the down array.
            case 30:
                speedDownOne[0].SetVisible(true);

                speedDownOne[0].SetPos(posX[1], posY[1]);
                break;

            default:
                SetVisibleAll();
                break;
        }
    }
}

/// <summary>
/// Represents one marker. It holds a sprite plus its own visible flag and position, so the owner
/// can move and toggle it at any time, and Draw uses whatever was set last.
/// </summary>
public class SpeedSprite
{
    private GS.Sprite speedSprite;
    private bool isVisible = false;
    private float posX = 0;
    private float posY = 0;

    public SpeedSprite()
    {
    }

    /// <summary>
    /// Creates the sprite with a fixed priority of 8000, half scale and flip 1, then resets it to
    /// hidden at (0, 0). Calling Init again replaces the earlier sprite.
    /// </summary>
    public void Init(Texture2D _texture)
    {
        speedSprite = new GS.Sprite(false);
        speedSprite.SetPriority(8000);
        speedSprite.SetTexture(_texture, false);
        speedSprite.SetScale(0.5f);
        speedSprite.SetFlip(1);

        isVisible = false;
        posX = posY = 0;
    }

    public void Draw()
    {
        if(isVisible)
        {
            speedSprite.Draw(posX, posY);
        }
    }

    /// <summary>
    /// Ends the sprite and drops it. A later Draw while visible would dereference null, so Init
    /// must run before the sprite is used again.
    /// </summary>
    public void Release()
    {
        speedSprite.Term();
        speedSprite = null;
    }

    public void SetPos(float px, float py)
    {
        posX = px;
        posY = py;
    }

    /// <summary>
    /// This integer overload takes the member coordinates, which are stored as floats.
    /// </summary>
    public void SetPos(int px, int py)
    {
        posX = px;
        posY = py;
    }

    //NOT:表示ON/OFF
    public void SetVisible(bool _isVisible, float px, float py)
    {
        isVisible = _isVisible;
        posX = px;
        posY = py;
    }

    public void SetVisible(bool _isVisible)
    {
        isVisible = _isVisible;
    }
}
