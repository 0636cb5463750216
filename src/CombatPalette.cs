/*
 * Builds 120 sixteen-color palettes from two 15-bit color resource files and exposes them through
 * a static property backed by m_instance. m_instance must be assigned and then filled by
 * InitObjPallet before CombatCharacter or CombatObject read it.
 */
using UnityEngine;

public class CombatPalette
{
  public static CombatPalette m_instance;
  private Color32[][] ms_palette = new Color32[120][];

  public CombatPalette()
  {
  }

  public static Color32[][] palette
  {
    get
    {
      return CombatPalette.m_instance.ms_palette;
    }
  }

  /// <summary>
  /// Packs each pair of bytes little-endian into one 16-bit entry; an odd trailing byte is dropped.
  /// </summary>
  private static ushort[] read_palette(string fname)
  {
    TextAsset textAsset = Resources.Load(fname) as TextAsset;
    byte[] bytes = textAsset.bytes;
    ushort[] numArray = new ushort[bytes.Length / 2];
    for (int index = 0; index < bytes.Length / 2; ++index)
      numArray[index] = (ushort) ((uint) bytes[index * 2 + 1] << 8 | (uint) bytes[index * 2]);
    Resources.UnloadAsset((Object) textAsset);
    return numArray;
  }

  public void InitObjPallet()
  {
    ushort[] numArray1 = CombatPalette.read_palette("masscon/unit.col");
    ushort[] numArray2 = CombatPalette.read_palette("masscon/efect.col");
    Color color = new Color();
    int index2;
    int index3;
    index2 = index3 = 0;
    // The first 30 palettes consume unit.col in order and the remaining 90 consume efect.col, 16
    // entries each. The files therefore need at least 480 and 1440 entries.
    for (int index1 = 0; index1 < this.ms_palette.Length; ++index1)
    {
      this.ms_palette[index1] = new Color32[16];
      if (index1 < 30)
      {
        for (int index4 = 0; index4 < 16; ++index4)
        {
          // Each 5-bit channel is widened by a left shift of 3, so 31 becomes 248 and is stored as
          // 248/255. Red sits in the low bits and blue in the high bits.
          color.b = (float) ((numArray1[index2] & 31744) >> 10 << 3) / (float) byte.MaxValue;
          color.g = (float) ((numArray1[index2] & 992) >> 5 << 3) / (float) byte.MaxValue;
          color.r = (float) ((numArray1[index2] & 31) << 3) / (float) byte.MaxValue;
          // Entry 0 of every palette is transparent.
          color.a = index4 == 0 ? 0.0f : 1f;
          ++index2;
          this.ms_palette[index1][index4] = (Color32) color;
        }
      }
      else
      {
        for (int index4 = 0; index4 < 16; ++index4)
        {
          color.b = (float) ((numArray2[index3] & 31744) >> 10 << 3) / (float) byte.MaxValue;
          color.g = (float) ((numArray2[index3] & 992) >> 5 << 3) / (float) byte.MaxValue;
          color.r = (float) ((numArray2[index3] & 31) << 3) / (float) byte.MaxValue;
          color.a = index4 == 0 ? 0.0f : 1f;
          ++index3;
          // In effect palettes, pure black is transparent as well.
          if ((double) color.r == 0.0 && (double) color.g == 0.0 && (double) color.b == 0.0)
            color.a = 0.0f;
          this.ms_palette[index1][index4] = (Color32) color;
        }
      }
    }
    // These writes come after both loops, so they replace the loaded values.
    this.ms_palette[119][1] = (Color32) Color.white;
    this.ms_palette[119][6] = (Color32) Color.black;
    this.ms_palette[49][10].a = (byte) 0;
    this.ms_palette[49][13].a = (byte) 0;
    this.ms_palette[49][14].a = (byte) 0;
    this.ms_palette[49][15].a = (byte) 0;
  }
}
