/*
 * Wraps a GameObject and keeps a Rect centred on its world position, sized by the original size
 * times the current scale. The position and scale setters rebuild the Rect on every assignment, so
 * the Rect stays current only when changes go through them rather than through the transform.
 * RegisterTouchList hands that Rect to InputManager under the object's name. Release destroys the
 * GameObject, since both constructors mark it as created here.
 */
using UnityEngine;

public class BattleObjectRect : MenuObjectBase
{
	protected Rect m_rect;
	protected float m_orgWidth;
	protected float m_orgHeight;
	protected bool m_isCreate;

	protected MeshRenderer m_meshRenderer;

	/// <summary>
	/// Objects made here are flagged as created, so Release destroys the GameObject.
	/// </summary>
	public BattleObjectRect(string _objName)
	{
		m_isCreate = true;
		GameObject obj = new GameObject(_objName);
		m_obj = obj;

		MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            Mesh _mesh1 = meshFilter.sharedMesh;
            m_orgWidth = _mesh1.bounds.size.x;
            m_orgHeight = _mesh1.bounds.size.y;

            m_rect = Rect.MinMaxRect(
                        position.x - m_orgWidth * 0.5f,
                        position.y - m_orgHeight * 0.5f,
                        position.x + m_orgWidth * 0.5f,
                        position.y + m_orgHeight * 0.5f);
        }
		
		m_meshRenderer = obj.GetComponent<MeshRenderer>();
	}
	/// <summary>
	/// Objects built through this constructor are destroyed by Release.
	/// </summary>
	protected BattleObjectRect()
	{
		m_isCreate = true;
		m_meshRenderer = null;
	}

	public float orgWidth
	{
		get
		{
			return m_orgWidth;
		}
	}
	public float orgHeight {
		get {
			return m_orgHeight;
		}
	}
	public float width {
		get {
			return orgWidth * scale.x;
		}
	}
	public float height {
		get {
			return orgHeight * scale.y;
		}
	}
	public Rect rect {
		get {
			return m_rect;
		}
	}
	public Vector3 position {
		get {
			return m_obj.transform.position;
		}
		set {
			m_obj.transform.position = value;
			// width and height already include the scale; e.g. orgWidth 40, scale.x 2 and x 100
			// give width 80 and xMin 60.
			m_rect.Set(position.x - width * 0.5f,
					   position.y - height * 0.5f, 
                       width, 
                       height);
		}
	}
	public Vector3 scale {
		get {
			return m_obj.transform.localScale;
		}
		set {
			m_obj.transform.localScale = value;
			// Position is read back from the transform, so the Rect stays centred while only its
			// size changes.
			m_rect.Set(position.x - width * 0.5f, 
                       position.y - height * 0.5f,
                       width,
                       height);
		}
	}

	public override void Release()
	{
		if (m_isCreate && m_obj != null) {
			UnityEngine.Object.Destroy(m_obj);
		}
	}

	public virtual void SetPosition(float x, float y)
	{
		// Keeps the current depth so only x and y move.
		float z = position.z;
		position = new Vector3(x, y, z);
	}
	public void SetScale(float scale)
	{
		SetScale(scale, scale);
	}
	public virtual void SetScale(float x, float y)
	{
		float z = scale.z;
		scale = new Vector3(x, y, z);
	}

	public void RegisterTouchList(bool isAllClear=true)
	{
        // Moves the centred coordinates by 480 and 270 into InputManager's space; e.g. xMin -100
        // and yMax 50 give x 380 and y 220.
        float x = m_rect.xMin + 480;
        float y = -m_rect.yMax + 270;   //　縦はマイナス値になっているので注意
        float width = m_rect.width;
        float height = m_rect.height;
		InputManager.add_touch_rect((int)x, (int)y, (int)width, (int)height, name, isAllClear, true, 0);
	}
	public void ReleaseTouchList()
	{
		InputManager.remove_touch_rect(name);
	}
	public void SetEnableTouch(bool isEnable)
	{
		InputManager.set_enable_touch(name, isEnable);
	}
	public void ChangeTouchRect(float px, float py, float sx, float sy)
    {
    }
}
