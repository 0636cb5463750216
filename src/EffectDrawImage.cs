using UnityEngine;

/// <summary>
/// Draws one popup image (a damage digit or a status word piece) with a GS sprite. Digits come from
/// the data files (Initialize), words from Resources (InitializeStr).
/// </summary>
public class EffectDrawImage
{
  public int m_PosX;
  public int m_PosY;
  private bool m_visible;
  private Texture2D m_tex;
  private GS.Sprite m_sprite;

  public void Initialize(string path)
  {
    Setup(Util.LoadTexture(path + ".png", false), true);
  }

  public void InitializeStr(string path)
  {
    Setup(Resources.Load(path) as Texture2D, false);
  }

  private void Setup(Texture2D tex, bool tex_destroy)
  {
    m_tex = tex;
    m_sprite = new GS.Sprite(false);
    m_sprite.SetTexture(tex, tex_destroy);
    m_sprite.SetFlip(1);
  }

  public void Release()
  {
    m_sprite.Term();
    m_tex = null;
  }

  public void ReleaseStr()
  {
    Resources.UnloadAsset(m_tex);
    Release();
  }

  public void SetPos(int x, int y)
  {
    m_PosX = x;
    m_PosY = y;
  }

  public void SetColor(Color color) { m_sprite.SetColor(color); }
  public void SetScale(float scl) { m_sprite.SetScale(scl); }
  public void SetScale(float sx, float sy) { m_sprite.SetScale(sx, sy); }
  public void SetVisible(bool visible) { m_visible = visible; }

  public void Draw(int x, int y)
  {
    if (m_visible)
    {
      m_sprite.Draw(x, y);
    }
  }
}
