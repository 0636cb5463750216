/*
 * Shows floating damage numbers. createDamage splits a number into one image per decimal digit,
 * tints the images by type and queues them as one entry in a shared static list. Update, called
 * once per frame, moves every entry through its update method, ages it by one and releases it once
 * it passes font_out_frame. Draw renders the entries that remain. Each digit slides sideways from
 * a common start point with a small hop, and each later digit starts a few frames behind the one
 * before it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateDamageUi
{
  private static List<DamegeInfo> damageInfos = new List<DamegeInfo>();
  private static string font_texture_path = "btl_num/";
  private static float font_scale = 0.125f;
  private static int size = 15;
  private static float font_out_frame = 24;
  private static bool isVisible()
  {
    return (damageInfos.Count == 0);
  }
  public static void setFontScale(float _font_scale)
  {
    font_scale = _font_scale;
  }

  public static void Update()
  {
    List<DamegeInfo> delete_datas = new List<DamegeInfo>();

    foreach (DamegeInfo damageInfo in damageInfos)
    {
      damageInfo.update();
      damageInfo.count += 1.0f;
      // Each entry is positioned with counts 0 through 24 and is released on the Update call that
      // raises count to 25.
      if (damageInfo.count > font_out_frame)
      {
        foreach (var data in damageInfo.font)
        {
          data.Release();
        }
        delete_datas.Add(damageInfo);
      }
    }

    // Removal waits until after the loop because changing damageInfos inside the foreach would
    // invalidate its enumerator.
    foreach (var data in delete_datas)
    {
      damageInfos.Remove(data);
    }
  }

  public static void Draw()
  {
    for (int i = 0; i < damageInfos.Count; i++)
    {
      if (damageInfos[i].count > font_out_frame)
      {
        continue;
      }
      foreach (var font in damageInfos[i].font)
      {
        font.Draw(font.m_PosX, font.m_PosY);
      }
    }
  }


  public static void createDamage(UnityEngine.Vector2 v, int num, bool is_left = false, DAMAGE_TYPE type = DAMAGE_TYPE.NORMAL)
  {
    createDamage((int)v.x, (int)v.y, num, is_left, type);
  }


  public static void createDamage(int x, int y, int num, bool is_left = false, DAMAGE_TYPE type = DAMAGE_TYPE.NORMAL)
  {
    // size is also read live by every entry's getPosition, so setting it here changes the spacing
    // of numbers already on screen.
    size = 16;
    // A negative num counts as zero digits, so an entry with no images is still queued and expires
    // normally.
    int digit = GetDigit(num);
    // Half of (digit + 1) steps keeps the settled digits centred on x. For num 123 at size 16 this
    // is 32, so the start point is x - 32 (x + 32 when is_left) and the digits settle at x - 16, x
    // and x + 16.
    int move_diff_space = (digit + 1) * size / 2;
    DamegeInfo damageInfo = new DamegeInfo();

    damageInfo.setBeginPos(x + (is_left ? move_diff_space : -move_diff_space), y + size / 2);
    damageInfo.isLeft = is_left;
    for (int i = 0; i < digit; i++)
    {
      EffectDrawImage ef = new EffectDrawImage();
      // With is_left, image 0 is the units digit and moves toward smaller x. Otherwise image 0 is
      // the leading digit and moves toward larger x. Either way the number reads correctly from
      // left to right, and image 0 starts first.
      ef.Initialize(font_texture_path + "num_" + getDigtValue(num, (is_left ? i : digit - i - 1)));
      switch (type)
      {
        case DAMAGE_TYPE.NORMAL:
          ef.SetColor(Color.white);
          break;
        case DAMAGE_TYPE.HEAL:
          ef.SetColor(Color.green);
          break;
        case DAMAGE_TYPE.DEAD:
          ef.SetColor(Color.red);
          break;
        default:
          ef.SetColor(Color.white);
          break;

      }
      ef.SetVisible(true);
      ef.SetScale(font_scale, font_scale);
      damageInfo.font.Add(ef);
    }
    // Positions are set before the first Draw. At count 0, image 0 gets 0 / 0 = NaN and is parked
    // at -1000, -1000 for that frame.
    damageInfo.update();
    damageInfos.Add(damageInfo);
  }
  private static int getDigtValue(int Value, int Digit)
  {
    int work = 0;
    work = Value;
    for (int i = 0; i < Digit; i++)
    {
      work /= 10;
    }
    return work % 10;
  }
  private static string getDigtChar(List<string> str, int Digit)
  {
    return str[Digit];
  }

  private static int GetDigit(int value)
  {
    int digit = 0;
    if (value == 0)
    {
      return 1;
    }
    while (value > 0)
    {
      digit++;
      value /= 10;
    }
    return digit;
  }

  public enum DAMAGE_TYPE
  {
    NORMAL = 0,
    HEAL,
    DEAD,
    DMG_NEUTRAL = NORMAL,
    DMG_WEAK = HEAL,
  }

  public class DamegeInfo
  {
    public List<EffectDrawImage> font = new List<EffectDrawImage>();

    public Vector2 begin_pos = new Vector2(1000, 1000);
    public float count = 0;
    public bool isLeft = false;
    public DamegeInfo()
    {

    }
    public void finalize()
    {

    }
    public void setBeginPos(int x, int y)
    {
      begin_pos = new Vector2(x, y);
    }
    /// <summary>
    /// Image idx waits idx * 3 frames. During that time t climbs toward 1, sliding the image to its
    /// slot, under a hop of up to 13 px. After that, x stays at its slot and a 3 px hop plays over
    /// 5 frames, with s capped at 1.
    /// </summary>
    private Vector2 getPosition(int idx)
    {

      Vector2 ret = new Vector2(0, 0);
      float t, f, s;
      float delay_base = 3;

      if (count <= idx * delay_base)
      {
        f = 13;
        t = count / (idx * delay_base);
        s = t + 0.2f;
      }
      else
      {
        f = 3;
        t = 1;
        s = (count - (idx * delay_base)) / 5.0f;
        s = Mathf.Min(s, 1.0f);
      }

      ret.x = Mathf.Lerp(begin_pos.x, begin_pos.x - (size * (idx + 1) * (isLeft ? 1 : -1)), t);
      ret.y = Mathf.Lerp(begin_pos.y, begin_pos.y - f, easeReturn(s));


      return ret;
    }
    public void update()
    {
      for (int i = 0; i < font.Count; i++)
      {
        Vector2 pos = getPosition(i);

        if (float.IsNaN(pos.x) || float.IsNaN(pos.y))
        {
          pos = new Vector2(-1000, -1000);
        }
        font[i].SetPos((int)pos.x, (int)pos.y);
      }
    }

    /// <summary>
    /// A parabola that is 0 at t = 0 and t = 1 and reaches 1 at t = 0.5, so the Lerp lifts the
    /// image and lets it fall back.
    /// </summary>
    public float easeReturn(float t)
    {
      return 4 * t * (1 - t);
    }
  }


}
