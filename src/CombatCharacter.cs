/*
 * Draws one battle unit as a palette-indexed sprite. The shared index image loaded by InitTexture
 * supplies the pixels, and each instance owns a 256x1 palette texture. Draw refreshes the first 16
 * entries of that texture from CombatPalette, or from an outside palette, plus a saturating RGB
 * tint. Draw then converts screen coordinates to a centered space, derives the render queue from y
 * and hands off to the nested CharaSprite. CharaSprite builds one quad mesh of 8x8 tiles per
 * frame, index, size and facing, and caches it in Character.m_mesh_cache. InitTexture must run
 * before any instance is constructed, because Initialize reads m_image.m_index_tex.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CombatCharacter
{
  /// <summary>
  /// Unit sheet image shared by every instance, and also by CombatObject for indices of 64 and
  /// above.
  /// </summary>
  public static Image m_image = (Image) null;
  /// <summary>
  /// Last colors written to the palette texture; Draw compares against these so the texture is
  /// uploaded only when a color changes.
  /// </summary>
  private Color32[] m_pal_color = new Color32[256];
  public static Image m_image_obj;
  private Texture2D m_palette_tex;
  private CombatCharacter.CharaSprite m_charaSprite;
  private int m_paletteIdx;
  /// <summary>
  /// When set, Draw reads colors from this array instead of CombatPalette.palette[m_paletteIdx].
  /// </summary>
  private Color32[] m_outsidePalette;
  /// <summary>
  /// Additive tint applied to every refreshed palette color in Draw, with each channel clamped to
  /// 0..255.
  /// </summary>
  private byte m_r;
  private byte m_g;
  private byte m_b;
  private bool m_isVisible;
  private bool m_isLeft;

  public CombatCharacter()
  {
    this.Initialize();
  }

  public static void InitTexture()
  {
    CombatCharacter.m_image = new Image();
    CombatCharacter.m_image.Load("combat/unit.gif");
    CombatCharacter.m_image_obj = new Image();
    CombatCharacter.m_image_obj.Load("combat/mcobj.gif");
  }

  public static void TermTexture()
  {
    CombatCharacter.m_image.Term();
    CombatCharacter.m_image_obj.Term();
    CombatCharacter.m_image = (Image) null;
    CombatCharacter.m_image_obj = (Image) null;
  }

  /// <summary>
  /// Term runs first so that re-initializing releases the previous palette texture and material
  /// before new ones are created.
  /// </summary>
  public void Initialize()
  {
    this.Term();
    this.m_charaSprite = new CombatCharacter.CharaSprite();
    this.m_charaSprite.Initialize();
    this.m_charaSprite.SetTexture(CombatCharacter.m_image.m_index_tex);
    this.m_palette_tex = new Texture2D(256, 1, TextureFormat.RGBA32, false);
    this.m_palette_tex.filterMode = FilterMode.Point;
    this.m_charaSprite.SetPalette((Texture) this.m_palette_tex);
    this.SetPaletteIdx(0);
    this.m_r = this.m_g = this.m_b = (byte) 0;
    this.m_isVisible = true;
    this.m_isLeft = true;
  }

  public void Term()
  {
    if ((Object) this.m_palette_tex != (Object) null)
    {
      Util.Destroy((Texture) this.m_palette_tex);
      this.m_palette_tex = (Texture2D) null;
    }
    if (this.m_charaSprite == null)
      return;
    this.m_charaSprite.Term();
    this.m_charaSprite = (CombatCharacter.CharaSprite) null;
  }

  /// <summary>
  /// paletteIdx is stored even when the character is hidden or terminated, so it still applies on
  /// the next visible draw.
  /// </summary>
  public void Draw(int index, int frame, float x, float y, int paletteIdx, bool big, bool isLeft, int _priority_y = 0)
  {
    this.SetPaletteIdx(paletteIdx);
    if (this.m_charaSprite == null || !this.m_isVisible)
      return;
    Color32 color32 = new Color32();
    Color32[] color32Array = (Color32[]) null;
    color32Array = this.m_outsidePalette == null ? CombatPalette.palette[this.m_paletteIdx] : this.m_outsidePalette;
    bool flag = false;
    // Only the first 16 entries are refreshed, so the source palette needs at least 16 colors.
    // With a red tint of 40, a color with red 230 saturates to 255 rather than wrapping to 14.
    for (int index1 = 0; index1 < 16; ++index1)
    {
      byte r1 = color32Array[index1].r;
      byte g1 = color32Array[index1].g;
      byte b1 = color32Array[index1].b;
      color32.r = (int) r1 + (int) this.m_r <= (int) byte.MaxValue ? (byte) ((uint) r1 + (uint) this.m_r) : byte.MaxValue;
      color32.g = (int) g1 + (int) this.m_g <= (int) byte.MaxValue ? (byte) ((uint) g1 + (uint) this.m_g) : byte.MaxValue;
      color32.b = (int) b1 + (int) this.m_b <= (int) byte.MaxValue ? (byte) ((uint) b1 + (uint) this.m_b) : byte.MaxValue;
      color32.a = color32Array[index1].a;
      if (!this.m_pal_color[index1].Equals((object) color32))
      {
        this.m_pal_color[index1] = color32;
        flag = true;
      }
    }
    // The texture is uploaded only when some entry differs from the cached copy, so an unchanged
    // palette costs no upload.
    if (flag)
    {
      this.m_palette_tex.SetPixels32(this.m_pal_color);
      this.m_palette_tex.Apply(false, false);
    }
    // A zero _priority_y sorts by screen y: y 160 gives render queue 2600 + 20 = 2620, so
    // characters lower on screen draw later.
    if (_priority_y == 0)
      this.m_charaSprite.SetPriority(2600 + (int) ((double) y / 8.0));
    else
      this.m_charaSprite.SetPriority(2600 + _priority_y);
    // Screen point (480, 270) maps to the origin, and y is flipped so that larger screen y goes
    // down.
    float x1 = x - 480f;
    float y1 = (float) (((double) y - 270.0) * -1.0);
    this.m_charaSprite.SetPosition(x1, y1);
    this.m_charaSprite.Draw(index, frame, big, isLeft);
  }

  /// <summary>
  /// Adds to the tint per channel and clamps at 255; DecreColor is the mirror operation and clamps
  /// at 0.
  /// </summary>
  public void IncreColor(byte r, byte g, byte b)
  {
    int num = (int) this.m_r + (int) r;
    byte num1 = num > (int) byte.MaxValue ? byte.MaxValue : (byte) num;
    this.m_r = num1;
    int num2 = (int) this.m_g + (int) g;
    byte num3 = num2 > (int) byte.MaxValue ? byte.MaxValue : (byte) num2;
    this.m_g = num3;
    int num4 = (int) this.m_b + (int) b;
    byte num5 = num4 > (int) byte.MaxValue ? byte.MaxValue : (byte) num4;
    this.m_b = num5;
  }

  public void DecreColor(byte r, byte g, byte b)
  {
    int num = (int) this.m_r - (int) r;
    byte num1 = num < 0 ? (byte) 0 : (byte) num;
    this.m_r = num1;
    int num2 = (int) this.m_g - (int) g;
    byte num3 = num2 < 0 ? (byte) 0 : (byte) num2;
    this.m_g = num3;
    int num4 = (int) this.m_b - (int) b;
    byte num5 = num4 < 0 ? (byte) 0 : (byte) num4;
    this.m_b = num5;
  }

  public bool IsVisible()
  {
    return this.m_isVisible;
  }

  public bool IsLeft()
  {
    return this.m_isLeft;
  }

  public void SetPaletteIdx(int idx)
  {
    this.m_paletteIdx = idx;
  }

  public void UseOutsidePalette(Color32[] palette)
  {
    this.m_outsidePalette = palette;
  }

  public void QuitOutsidePalette()
  {
    this.m_outsidePalette = (Color32[]) null;
  }

  public void SetColor(byte r, byte g, byte b)
  {
    this.m_r = r;
    this.m_g = g;
    this.m_b = b;
  }

  public void SetVisibile(bool visible)
  {
    this.m_isVisible = visible;
  }

  public void SetIsLeft(bool isLeft)
  {
    this.m_isLeft = isLeft;
  }

  /// <summary>
  /// Needs the sprite created by Initialize; after Term the sprite is null.
  /// </summary>
  public int GetPriority()
  {
    return this.m_charaSprite.GetPriority();
  }

  public void SetPriority(int priority)
  {
    this.m_charaSprite.SetPriority(priority);
  }

  /// <summary>
  /// Per-character material and mesh drawing. The material uses the palette shader with culling
  /// off, depth test LessEqual and no depth writes.
  /// </summary>
  private class CharaSprite
  {
    /// <summary>
    /// Scale shared by all sprites, so each 8-unit tile is drawn 18 units wide.
    /// </summary>
    private static Vector3 m_scl = new Vector3(2.25f, 2.25f, 1f);
    private Material m_material;
    private int m_x;
    private int m_y;
    /// <summary>
    /// Static scratch position reused by every Draw call; x and y are overwritten before each use.
    /// </summary>
    private static Vector3 m_pos;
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
    }

    public void SetPosition(int x, int y)
    {
      this.m_x = x;
      this.m_y = y;
    }

    /// <summary>
    /// Truncates toward zero, so positions snap to whole units.
    /// </summary>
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

    public void SetPalette(Texture pal)
    {
      ShaderUtil.SetPalette(this.m_material, pal);
    }

    public int GetPriority()
    {
      return this.m_material.renderQueue;
    }

    public void SetPriority(int priority)
    {
      this.m_material.renderQueue = priority;
    }

    /// <summary>
    /// Looks up a mesh whose key holds the frame from bit 16, the index from bit 3, big in bit 1
    /// and isLeft in bit 0. For frame 2, index 5, big and left, the key is 131072 + 40 + 2 + 1 =
    /// 131115. Each mesh is built once and then reused from the cache, which CombatObject also
    /// uses.
    /// </summary>
    public void Draw(int index, int frame, bool big, bool isLeft)
    {
      CombatCharacter.CharaSprite.m_pos.x = (float) this.m_x;
      CombatCharacter.CharaSprite.m_pos.y = (float) this.m_y;
      this.m_matrix.SetTRS(CombatCharacter.CharaSprite.m_pos, Quaternion.identity, CombatCharacter.CharaSprite.m_scl);
      int key = frame << 16 | index << 3 | (big ? 2 : 0) | (isLeft ? 1 : 0);
      if (Character.m_mesh_cache.ContainsKey(key))
      {
        Graphics.DrawMesh(Character.m_mesh_cache[key], this.m_matrix, this.m_material, GS.m_cur_layer, GS.m_cur_camera);
      }
      else
      {
        // Small sprites are 2x2 tiles spanning -8..8 on both axes. Big sprites are 4x4 tiles
        // spanning -8..24 in x and -24..8 in y before the y flip.
        int num1 = -8;
        int num2 = -8;
        int num3 = MassCombat.MCMain.mc_unit_cgx_vct[index];
        int num4 = 128;
        int num5 = 2;
        int num6 = 2;
        if (big)
        {
          num2 = -24;
          num5 = 4;
          num6 = 4;
          num4 = 512;
        }
        int num7 = 8;
        int num8 = 8;
        int num9 = num5 * num6;
        Vector3[] vector3Array = new Vector3[num9 * 4];
        Vector2[] vector2Array = new Vector2[num9 * 4];
        int[] numArray = new int[num9 * 4];
        for (int index1 = 0; index1 < num9 * 4; ++index1)
          numArray[index1] = index1;
        int index2 = 0;
        // The source offset advances 128 per frame for small sprites and 512 for big ones.
        // Dividing by 32 gives a starting tile number, so frames step by 4 or 16 tiles, matching
        // the 2x2 or 4x4 grid.
        int num10 = (num3 + num4 * frame) / 32;
        for (int index1 = 0; index1 < num6; ++index1)
        {
          for (int index3 = 0; index3 < num5; ++index3)
          {
            // The sheet holds 16 tiles per row, so tile 37 sits at texel column 40, row 16.
            int num11 = num10 % 16 * 8;
            int num12 = num10 / 16 * 8;
            int num13 = 8;
            int num14 = 8;
            // Facing right reverses the column order and, below, swaps the u edges, which mirrors
            // the sprite horizontally.
            int num16 = !isLeft ? num1 + (num5 - 1 - index3) * num7 : num1 + index3 * num7;
            int num17 = num2 + index1 * num8;
            vector3Array[index2].Set((float) num16, (float) -num17, 0.0f);
            vector3Array[index2 + 1].Set((float) num16, (float) -(num17 + num14), 0.0f);
            vector3Array[index2 + 2].Set((float) (num16 + num13), (float) -(num17 + num14), 0.0f);
            vector3Array[index2 + 3].Set((float) (num16 + num13), (float) -num17, 0.0f);
            float num18;
            float num19;
            if (isLeft)
            {
              // UVs are in texel units and inset by a quarter texel on each edge, so sampling
              // stays inside the tile's own 8x8 texels.
              num18 = (float) num11 + 0.25f;
              num19 = (float) (num11 + num13) - 0.25f;
            }
            else
            {
              num19 = (float) num11 + 0.25f;
              num18 = (float) (num11 + num13) - 0.25f;
            }
            float num20 = (float) num12 + 0.25f;
            float num21 = (float) (num12 + num14) - 0.25f;
            vector2Array[index2].Set(num18, num20);
            vector2Array[index2 + 1].Set(num18, num21);
            vector2Array[index2 + 2].Set(num19, num21);
            vector2Array[index2 + 3].Set(num19, num20);
            index2 += 4;
            // Tiles are read consecutively and placed left to right, then top to bottom, in the
            // sprite.
            ++num10;
          }
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vector3Array;
        mesh.uv = vector2Array;
        // Every quad has its own four vertices, so the indices are simply 0..n-1.
        mesh.SetIndices(numArray, MeshTopology.Quads, 0);
        Character.m_mesh_cache[key] = mesh;
        Graphics.DrawMesh(mesh, this.m_matrix, this.m_material, GS.m_cur_layer, GS.m_cur_camera);
      }
    }
  }
}
