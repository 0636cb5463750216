/*
 * Shows status words, one per STATUS value, as floating image sequences. It uses the same static
 * queue, per-frame Update and Draw cycle and hop motion as the damage numbers. createStatus picks
 * a list of texture name pieces by the profile's language value and the status, then builds one
 * tinted image per piece and queues them as one entry. Update moves and ages every entry and frees
 * its images with ReleaseStr once it passes font_out_frame. Draw renders the entries that remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateStatusStr
{
  public enum STATUS
  {
    MISS = 0,
    STUN,
    DARK
  }

  public enum DAMAGE_TYPE
  {
    NORMAL = 0,
    HEAL,
    DEAD
  }

  /// <summary>
  /// The same motion as the damage numbers, except that getPosition reads this class's own static
  /// size, which createStatus sets to 20 or 29.
  /// </summary>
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

    public float easeReturn(float t)
    {
      return 4 * t * (1 - t);
    }
  }
  private static List<DamegeInfo> damageInfos = new List<DamegeInfo>();
  private static string font_texture_path = "Battle/btl_num/";
  private static float font_scale = 0.125f;
  private static int size = 15;
  private static float font_out_frame = 24;

  /// <summary>
  /// trueなら表示なし
  /// </summary>
  /// <returns></returns>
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

    // An entry is positioned with counts 0 to 24 and is released and removed on the call that
    // raises count to 25.
    foreach (DamegeInfo damageInfo in damageInfos)
    {
      damageInfo.update();
      damageInfo.count += 1.0f;
      if (damageInfo.count > font_out_frame)
      {
        foreach (var data in damageInfo.font)
        {
          data.ReleaseStr();
        }
        delete_datas.Add(damageInfo);
      }
    }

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


  public static void createStatus(UnityEngine.Vector2 v, CreateStatusStr.STATUS status, bool is_left = false, DAMAGE_TYPE type = DAMAGE_TYPE.NORMAL)
  {
    createStatus((int)v.x, (int)v.y, status, is_left, type);
  }


  public static void createStatus(int x, int y, CreateStatusStr.STATUS status, bool is_left = false, DAMAGE_TYPE type = DAMAGE_TYPE.NORMAL)
  {
    int digit = 0;
    // Every live entry reads size in getPosition, so a new status also resets the spacing of words
    // already showing.
    size = 20;
    List<string> str = new List<string>();
    if (GameCore.m_userProfile.language == 0)
    {//ja
      switch (status)
      {
        case STATUS.MISS:
          // Pieces are listed rightmost first, and the image loop below depends on that order.
          digit = 2;
          str.Add("su");
          str.Add("mi");
          break;
        case STATUS.STUN:
          digit = 3;
          str.Add("nn");
          str.Add("ta");
          str.Add("su");
          break;
        case STATUS.DARK:
          digit = 3;
          str.Add("ku");
          str.Add("lv");
          str.Add("da");
          break;
        // An unlisted status leaves digit at 0, so an entry with no images is still queued.
        default:
          break;
      }
    }
    else
    {
      // This keeps the spacing in step with the larger image scale: 20 * 1.75 / 1.1875 is about
      // 29.47, truncated to 29.
      size = (int)((float)size * 1.75f / 1.1875f);
      switch (status)
      {
        case STATUS.MISS:
          digit = 2;
          str.Add("ss");
          str.Add("Mi");
          break;
        case STATUS.STUN:
          digit = 3;
          str.Add("n");
          str.Add("tu");
          str.Add("S");
          break;
        case STATUS.DARK:

          digit = 2;
          str.Add("rk");
          str.Add("Da");
          break;
        default:
          break;
      }
    }

    // For two pieces at size 20 this is 30, so the images settle at x - 10 and x + 10. For three
    // pieces at size 29 it is 58, giving slots at x - 29, x and x + 29.
    int move_diff_space = (digit + 1) * size / 2;
    DamegeInfo damageInfo = new DamegeInfo();

    damageInfo.setBeginPos(x + (is_left ? move_diff_space : -move_diff_space), y + size / 2);
    damageInfo.isLeft = is_left;


    // Language 0 reads pieces from the btl_txt folder with the btl_ prefix. Any other value reads
    // them from btl_txt_en with the txt_ prefix.
    string ptf = (GameCore.m_userProfile.language == 0) ? "Battle/btl_txt/btl_" : "Battle/btl_txt_en/txt_";
    for (int i = 0; i < digit; i++)
    {
      EffectDrawImage ef = new EffectDrawImage();
      // With is_left, image i moves toward smaller x and takes str[i]. Otherwise it moves toward
      // larger x and takes str[digit - i - 1]. Either way str[0] ends up rightmost.
      ef.InitializeStr(ptf + getDigtChar(str, (is_left ? i : digit - i - 1)));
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
      // The scale factors 1.1875 and 1.75 are the same pair whose ratio widened size for the
      // non-zero language.
      ef.SetScale(font_scale * (GameCore.m_userProfile.language == 0 ? 1.1875f : 1.75f));
      damageInfo.font.Add(ef);
    }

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
    // digit has to equal the number of pieces added above, or this index goes out of range.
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

}
