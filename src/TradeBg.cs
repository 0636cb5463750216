/*
 * Builds and animates a background made of a prefab with a two-material backdrop and scrolling bar
 * meshes. The constructor loads four textures. Initialize instantiates the prefab, puts those
 * textures on the matching child meshes, keeps the bar materials for scrolling and works out a
 * screen-based scale. Update scrolls the kept bar textures on every second call and moves the
 * whole object sideways by the value last passed to SetWinMater. Initialize must run before
 * Update, and Release destroys the textures and the instance.
 */
using UnityEngine;

public class TradeBg
{
  private GameObject m_obj = null;
  /// <summary>
  /// Indices 0 and 1 texture the two backdrop materials, index 2 the bar_B meshes and index 3 the
  /// bar_R meshes.
  /// </summary>
  private Texture2D[] m_textureTable;
  /// <summary>
  /// Holds 14 slots, one for each of the seven bar_B and seven bar_R children that Initialize
  /// matches.
  /// </summary>
  private Material[] m_materialRotateTable;
  /// <summary>
  /// Screen scale, capped at 1, used by Update to turn the SetWinMater value into an x offset.
  /// </summary>
  private float m_raito = 1.0f;
  private int rotateCount = 0;
  private int m_winMater = 0;

  public TradeBg(){

    m_textureTable = new Texture2D[]{
        CreateTexture("trade_bg_R"),
        CreateTexture("trade_bg_G"),
        CreateTexture("trade_bar_B"),
        CreateTexture("trade_bar_R"),
    };

    m_materialRotateTable = new Material[14];
    
  }


  public void Initialize(){

    MeshRenderer meshRenderer = null;
    m_obj = UnityEngine.Object.Instantiate( Resources.Load("ui/prefub/trade_BG")) as GameObject;

    int idx = 0;

    // GetComponentsInChildren also returns the root's own Transform; any child whose name matches
    // no case is left untouched.
    foreach( Transform child in m_obj.GetComponentsInChildren<Transform>())
    {
      meshRenderer = null;
      switch( child.name)
      {
        case "BG_trade":
          meshRenderer = child.GetComponent<MeshRenderer>();
          meshRenderer.materials[0].color = new Color(1f, 1f, 1f, 1f);
          meshRenderer.materials[0].shader = Shader.Find("Custom/Texture");
          // The backdrop uses render queue 2000 and the bars use 2100, so the bars are drawn after
          // it.
          meshRenderer.materials[0].renderQueue = 2000;
          meshRenderer.materials[0].mainTexture = m_textureTable[0];

          meshRenderer.materials[1].color = new Color(1f, 1f, 1f, 1f);
          meshRenderer.materials[1].shader = Shader.Find("Custom/Texture");
          meshRenderer.materials[1].renderQueue = 2000;
          meshRenderer.materials[1].mainTexture = m_textureTable[1];
          break;

        case "bar_B_001":
        case "bar_B_002":
        case "bar_B_003":
        case "bar_B_004":
        case "bar_B_005":
        case "bar_B_006":
        case "bar_B_007":
          meshRenderer = child.GetComponent<MeshRenderer>();
          meshRenderer.material.color = new Color(1f, 1f, 1f, 1f);
          meshRenderer.material.shader = Shader.Find("Custom/Texture");
          meshRenderer.material.renderQueue = 2100;
          meshRenderer.material.mainTexture = m_textureTable[2];
          // idx counts matched bars in traversal order, so the slot order follows the prefab's
          // hierarchy rather than the bar numbering.
          m_materialRotateTable[idx++] = meshRenderer.material;
          break;

        case "bar_R_001":
        case "bar_R_002":
        case "bar_R_003":
        case "bar_R_004":
        case "bar_R_005":
        case "bar_R_006":
        case "bar_R_007":
          meshRenderer = child.GetComponent<MeshRenderer>();
          meshRenderer.material.color = new Color(1f, 1f, 1f, 1f);
          meshRenderer.material.shader = Shader.Find("Custom/Texture");
          meshRenderer.material.renderQueue = 2100;
          meshRenderer.material.mainTexture = m_textureTable[3];
          m_materialRotateTable[idx++] = meshRenderer.material;
          break;
      }
    }
    m_winMater = 0;

    int width = Screen.width;
    int height = Screen.height;
    float dpiScale = 1f;
    // Height is scaled to 540 and width to 960, and the result is clamped below. For example,
    // 1280x1024 gives 540/1024 ≈ 0.527, then 1280 × 0.527 / 960 ≈ 0.703; 1920x1080 gives exactly
    // 1.
    if (height > 0){
        dpiScale = 540f/height;
    }
    if (width > 0){
        m_raito = width*dpiScale/960f;
    }

    m_raito = m_raito > 1.0f ? 1.0f : m_raito;
    
  }

  public void Update()
  {

    // The post-increment compares the old value, so the counter runs 0, 1, reset, and the scroll
    // step happens on every second call.
    if(rotateCount++ == 1)
    {
      rotateCount = 0;
      foreach( Material mater in m_materialRotateTable)
      {
        Vector2 offset = mater.mainTextureOffset;

        offset.x = offset.x + (2.0f/15.0f);   //スクロールの速さ

        // Steps of 2/15 go 0, 2/15 … 14/15, then about 16/15, which is reset to 0, so the offset
        // cycles through eight positions.
        if( offset.x >= 1.0f){
          offset.x = 0.0f;
        }
        mater.mainTextureOffset = offset;
      }
    }

    // At a scale of 1 each unit of m_winMater moves the object 960 × 0.5 / 256 = 1.875 to the
    // left, so a value of 2 gives x = -3.75.
    float xPos = (960 * m_raito) * 0.5f / 256f * (float)m_winMater * -1f;

    m_obj.transform.position = new Vector3(xPos, 0f, 0f);

  }

  public void Release()
  {
    Texture2D t;
    for (int i = 0; i < m_textureTable.Length; i++) {
      t = m_textureTable[i];
      Util.Destroy(t);
    }
    UnityEngine.Object.Destroy(m_obj);
  }

  // 勝利横
  public void SetWinMater(int winMater) {
    m_winMater = winMater;
  }
  private Texture2D CreateTexture( string filename){
    string path = "menu/menu/";
    string fnam = path + filename + ".png";
    return Util.LoadTexture(fnam, false);
  }
}
