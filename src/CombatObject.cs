/*
 * Draws a single battle object or effect sprite with the same palette shader as CombatCharacter.
 * It uses the unit sheet for indices 64 and up and the object sheet below that. SetIndex must be
 * called before anything draws, because it creates the nested CharaSprite lazily. Draw then picks
 * a render queue, converts to centered coordinates, copies the selected CombatPalette entry into
 * the sprite's own palette texture and asks the sprite for a mesh. Meshes are built from 8x8 tiles
 * with per-index layout rules and cached in Character.m_mesh_cache under keys whose frame bits are
 * all set.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CombatObject
{
  private Image m_image;
  private CombatObject.CharaSprite m_charaSprite;
  private int m_index;
  private int m_paletteIdx;
  private Vector2 m_position;
  private bool m_isVisible;
  private bool m_isLeft;
  private bool m_isUp;
  /// <summary>
  /// A nonzero value pins the render queue; zero lets Draw derive it from y.
  /// </summary>
  private int m_priority;

  /// <summary>
  /// The facing flags are set before Initialize, which itself resets only position and visibility.
  /// </summary>
  public CombatObject()
  {
    this.m_isUp = this.m_isLeft = true;
    this.Initialize();
  }

  public void Initialize()
  {
    this.Term();
    this.m_position = new Vector2(0.0f, 0.0f);
    this.m_isVisible = true;
  }

  public void Term()
  {
    if (this.m_charaSprite == null)
      return;
    this.m_charaSprite.Term();
    this.m_charaSprite = (CombatObject.CharaSprite) null;
  }

  /// <summary>
  /// Convenience path that stores index, palette, position and facing, then draws. The vertical
  /// flip keeps its last value.
  /// </summary>
  public void Draw(int index, float x, float y, int paletteIdx, bool isLeft = true)
  {
    this.SetIndex(index);
    this.SetPaletteIdx(paletteIdx);
    this.SetPosition(x, y);
    this.SetIsLeft(isLeft);
    this.Draw();
  }

  public void Draw()
  {
    if (this.m_charaSprite == null || !this.m_isVisible)
      return;
    // A zero priority sorts by y with base 2650, so y 80 gives 2660.
    if (this.m_priority != 0)
      this.m_charaSprite.SetPriority(this.m_priority);
    else
      this.m_charaSprite.SetPriority(2650 + (int) ((double) this.m_position.y / 8.0));
    float x = this.m_position.x - 480f;
    float y = (float) (((double) this.m_position.y - 270.0) * -1.0);
    // The full palette is copied into the texture on every draw, with no change check.
    this.m_charaSprite.SetPalette(CombatPalette.palette[this.m_paletteIdx]);
    this.m_charaSprite.SetPosition(x, y);
    this.m_charaSprite.DrawObj(this.m_index, this.m_isLeft, this.m_isUp);
  }

  public Vector2 GetPosition()
  {
    return this.m_position;
  }

  public bool IsVisible()
  {
    return this.m_isVisible;
  }

  public int GetIndex()
  {
    return this.m_index;
  }

  /// <summary>
  /// Index 64 and up uses the unit sheet shared with CombatCharacter; lower indices use the object
  /// sheet. Both sheets come from CombatCharacter.InitTexture, which must have run first.
  /// </summary>
  public void SetIndex(int index)
  {
    this.m_index = index;
    this.m_image = index >= 64 ? CombatCharacter.m_image : CombatCharacter.m_image_obj;
    if (this.m_charaSprite == null)
    {
      this.m_charaSprite = new CombatObject.CharaSprite();
      this.m_charaSprite.Initialize();
    }
    this.m_charaSprite.SetTexture((Texture) this.m_image.m_index_tex);
  }

  public void SetPosition(float x, float y)
  {
    this.m_position.Set(x, y);
  }

  public void SetPosition(Vector2 pos)
  {
    this.m_position = pos;
  }

  /// <summary>
  /// Remaps an index into the 120 CombatPalette entries: 0..89 become 30..119 and 90..119 become
  /// 0..29. So 5 selects entry 35 and 95 selects entry 5.
  /// </summary>
  public void SetPaletteIdx(int paletteIdx)
  {
    if (paletteIdx < 90)
      this.m_paletteIdx = paletteIdx + 30;
    else
      this.m_paletteIdx = paletteIdx - 90;
  }

  public void SetIsLeft(bool isLeft)
  {
    this.m_isLeft = isLeft;
  }

  public void SetIsUp(bool isUp)
  {
    this.m_isUp = isUp;
  }

  public void SetVisible(bool isVisible)
  {
    this.m_isVisible = isVisible;
  }

  /// <summary>
  /// Needs the sprite that SetIndex creates.
  /// </summary>
  public int GetPriority()
  {
    return this.m_charaSprite.GetPriority();
  }

  /// <summary>
  /// The stored value makes the next Draw keep this queue instead of recomputing it from y.
  /// </summary>
  public void SetPriority(int priority)
  {
    this.m_priority = priority;
    this.m_charaSprite.SetPriority(priority);
  }

  private class CharaSprite
  {
    private Material m_material;
    private int m_x;
    private int m_y;
    private Texture2D m_palette_tex;
    private Matrix4x4 m_matrix;

    public CharaSprite()
    {
    }

    public void Initialize()
    {
      this.m_material = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D_PAL);
      ShaderUtil.SetDefault(this.m_material);
      ShaderUtil.SetCullMode(this.m_material, CullMode.Off);
      ShaderUtil.SetDepthTest(this.m_material, CompareFunction.LessEqual);
      ShaderUtil.SetDepthWrite(this.m_material, false);
      this.m_material.renderQueue = 2650;
      this.m_palette_tex = new Texture2D(256, 1, TextureFormat.RGBA32, false);
      this.m_palette_tex.filterMode = FilterMode.Point;
      ShaderUtil.SetPalette(this.m_material, (Texture) this.m_palette_tex);
    }

    public void SetPosition(int x, int y)
    {
      this.m_x = x;
      this.m_y = y;
    }

    public void SetPosition(float x, float y)
    {
      this.m_x = (int) x;
      this.m_y = (int) y;
    }

    public void Term()
    {
      Util.Destroy((Object) this.m_material);
    }

    public void SetTexture(Texture texture)
    {
      ShaderUtil.SetTexture(this.m_material, texture);
    }

    /// <summary>
    /// Writes one pixel per palette entry, starting at x 0; texture entries past the array length
    /// keep their previous contents.
    /// </summary>
    public void SetPalette(Color32[] pal)
    {
      for (int index = 0; index < pal.Length; ++index)
        this.m_palette_tex.SetPixel(index, 0, (Color) pal[index]);
      this.m_palette_tex.Apply(false, false);
    }

    public int GetPriority()
    {
      return this.m_material.renderQueue;
    }

    public void SetPriority(int priority)
    {
      this.m_material.renderQueue = priority;
    }

    public void DrawObj(int index, bool isLeft, bool isUp)
    {
      this.m_matrix.SetTRS(new Vector3((float) this.m_x, (float) this.m_y, 0.0f), Quaternion.identity, new Vector3(2.25f, 2.25f, 1f));
      // 16711680 is 255 shifted left 16 bits, which fills the frame field used by CombatCharacter
      // keys. The index, vertical flip and facing fill the lower bits. The key is built from the
      // index before the 64 offset is removed below.
      int key = 16711680 | index << 3 | (isUp ? 2 : 0) | (isLeft ? 1 : 0);
      if (Character.m_mesh_cache.ContainsKey(key))
      {
        Graphics.DrawMesh(Character.m_mesh_cache[key], this.m_matrix, this.m_material, GS.m_cur_layer, GS.m_cur_camera);
      }
      else
      {
        bool flag1 = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        bool flag5 = false;
        int num1 = -8;
        int num2 = -8;
        int num3 = 2;
        int num4 = 2;
        // Object-sheet indices pick a layout group. Indices 24, 26 and 28 are two tiles wide and
        // four tall, and 48 and 50 are four by four. The other two listed groups keep the 2x2 size
        // but read tiles from shifted places, and unlisted indices use a plain 2x2 block.
        if (index < 64)
        {
          switch (index)
          {
            case 24:
            case 26:
            case 28:
              flag1 = true;
              break;
            case 29:
            case 31:
            case 33:
            case 35:
            case 37:
              flag2 = true;
              break;
            case 30:
            case 32:
            case 34:
            case 36:
            case 38:
              flag3 = true;
              break;
            case 48:
            case 50:
              flag4 = true;
              break;
          }
        }
        else
        {
          // Unit-sheet indices are rebased to 0 and laid out four tiles per entry along 16-tile
          // rows.
          flag5 = true;
          index -= 64;
        }
        if (flag1)
        {
          num2 = -16;
          num4 = 4;
        }
        if (flag4)
        {
          num1 = num2 = -16;
          num3 = num4 = 4;
        }
        int num5 = 8;
        int num6 = 8;
        int num7 = num3 * num4;
        Vector3[] vector3Array = new Vector3[num7 * 4];
        Vector2[] vector2Array = new Vector2[num7 * 4];
        int[] numArray = new int[num7 * 4];
        for (int index1 = 0; index1 < num7 * 4; ++index1)
          numArray[index1] = index1;
        int index2 = 0;
        int num8;
        int num9;
        if (flag5)
        {
          // For example, index 70 becomes 6, which gives tile column 8, row 1.
          num8 = index * 4 % 16;
          num9 = index * 4 / 16;
        }
        else
        {
          // Object entries take two tile columns and two tile rows each, eight entries per row, so
          // index 10 gives column 4, row 2.
          num8 = index * 2 % 16;
          num9 = index * 2 / 16 * 2;
        }
        for (int index1 = 0; index1 < num4; ++index1)
        {
          for (int index3 = 0; index3 < num3; ++index3)
          {
            int num10;
            int num11;
            if (flag1)
            {
              // The four rows of a tall object are taken two at a time from one tile row, with the
              // second pair 12 tiles further on and wrapping into the next tile row. Index 24
              // reads its rows from columns 0, 2, 12 and 14 of tile row 6.
              num10 = (num8 + index3 + index1 % 2 * 2 + index1 / 2 * 12) % 16 * 8;
              num11 = (num9 + (num8 + index1 / 2 * 12) / 16) * 8;
            }
            else if (flag3)
            {
              // The second row comes from the next two tiles to the right on the same tile row,
              // not from the row below.
              num10 = (num8 + index3 + index1 * 2) * 8;
              num11 = num9 * 8;
            }
            else if (flag2)
            {
              // Like the previous case, but starting two tiles to the left and one tile row lower:
              // index 29 starts at texel column 64, row 56.
              num10 = (num8 + index3 + index1 * 2 - 2) * 8;
              num11 = (num9 + 1) * 8;
            }
            else if (flag5)
            {
              num10 = (num8 + index3 + index1 * 2) * 8;
              num11 = num9 * 8;
            }
            else
            {
              num10 = (num8 + index3) * 8;
              num11 = (num9 + index1) * 8;
            }
            int num12 = 8;
            int num13 = 8;
            int num16 = !isLeft ? num1 + (num3 - 1 - index3) * num5 : num1 + index3 * num5;
            // When isUp is false, the row order is reversed and, below, the v edges are swapped,
            // which mirrors the sprite vertically.
            int num17 = !isUp ? num2 + (num4 - 1 - index1) * num6 : num2 + index1 * num6;
            vector3Array[index2].Set((float) num16, (float) -num17, 0.0f);
            vector3Array[index2 + 1].Set((float) num16, (float) -(num17 + num13), 0.0f);
            vector3Array[index2 + 2].Set((float) (num16 + num12), (float) -(num17 + num13), 0.0f);
            vector3Array[index2 + 3].Set((float) (num16 + num12), (float) -num17, 0.0f);
            float num18;
            float num19;
            if (isLeft)
            {
              num18 = (float) num10 + 0.25f;
              num19 = (float) (num10 + num12) - 0.25f;
            }
            else
            {
              num19 = (float) num10 + 0.25f;
              num18 = (float) (num10 + num12) - 0.25f;
            }
            float num20;
            float num21;
            if (isUp)
            {
              num20 = (float) num11 + 0.25f;
              num21 = (float) (num11 + num13) - 0.25f;
            }
            else
            {
              num21 = (float) num11 + 0.25f;
              num20 = (float) (num11 + num13) - 0.25f;
            }
            vector2Array[index2].Set(num18, num20);
            vector2Array[index2 + 1].Set(num18, num21);
            vector2Array[index2 + 2].Set(num19, num21);
            vector2Array[index2 + 3].Set(num19, num20);
            index2 += 4;
          }
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vector3Array;
        mesh.uv = vector2Array;
        mesh.SetIndices(numArray, MeshTopology.Quads, 0);
        Character.m_mesh_cache[key] = mesh;
        Graphics.DrawMesh(mesh, this.m_matrix, this.m_material, GS.m_cur_layer, GS.m_cur_camera);
      }
    }
  }
}
