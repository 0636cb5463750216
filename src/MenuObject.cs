/*
 * Wraps scene GameObjects used as menu items. MenuObjectBase exposes local position and scale, and
 * each setter calls PositionUpdateFunc. MenuObject overrides that hook to rebuild m_rect from
 * world position and the scaled original size, which it reads from the mesh bounds. Touch
 * registration turns m_rect into an integer rectangle for InputManager, keyed by the object name.
 * Only objects built with the parameterless constructor own their GameObject and mesh, and only
 * those are destroyed in Release.
 */
using UnityEngine;

public class MenuObjectBase
{
	protected MENU_OBJECT_TYPE m_type;

	protected GameObject m_obj;

	protected bool m_isVisible;

	public string name
	{
		get
		{
			// Returns an empty string when no GameObject is attached, for example after
			// MenuObject.Release has cleared it.
			if (m_obj != null)
			{
				return m_obj.name;
			}
			return string.Empty;
		}
	}

	public Vector3 position
	{
		get
		{
			return m_obj.transform.localPosition;
		}
		set
		{
			// Writing the local position and then calling PositionUpdateFunc keeps a derived rect,
			// such as MenuObject's, in step with every move.
			m_obj.transform.localPosition = value;
			PositionUpdateFunc();
		}
	}

	/// <summary>
	/// This is the world position, unlike position, which is local. InitRect builds the rect from
	/// this value.
	/// </summary>
	public Vector3 worldPosition => m_obj.transform.position;

	public Vector3 scale
	{
		get
		{
			return m_obj.transform.localScale;
		}
		set
		{
			m_obj.transform.localScale = value;
			PositionUpdateFunc();
		}
	}

	public MENU_OBJECT_TYPE type => m_type;

	public GameObject objBody => m_obj;

	public bool isVisible => m_isVisible;

	protected MenuObjectBase()
	{
		m_type = MENU_OBJECT_TYPE.NONE;
		m_isVisible = true;
	}

	public virtual void Release()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Draw()
	{
	}

	/// <summary>
	/// This is a hook that does nothing in the base class. It runs after every position or scale
	/// change.
	/// </summary>
	public virtual void PositionUpdateFunc()
	{
	}

	public void SetName(string name)
	{
		m_obj.name = name;
	}

	public virtual void SetVisible(bool isVisible)
	{
		m_isVisible = isVisible;
	}

	public bool GetVisible()
	{
		return m_isVisible;
	}
}
public class MenuObject : MenuObjectBase
{
	// SetCharaIconAndName に渡す向き
	public static class COLOR_NAME
	{
		public const int LEVEL = 1;
	}

	/// <summary>
	/// The rect is in world space, centred on worldPosition and sized width by height. InitRect
	/// refreshes it after each position or scale change.
	/// </summary>
	protected Rect m_rect;

	protected float m_orgWidth;

	protected float m_orgHeight;

	/// <summary>
	/// True only for objects made with the parameterless constructor. Release destroys the
	/// GameObject and mesh only in that case.
	/// </summary>
	protected bool m_isCreate;

	protected MeshRenderer m_meshRenderer;

	public float orgWidth => m_orgWidth;

	public float orgHeight => m_orgHeight;

	/// <summary>
	/// The width is scaled, for example an original width of 100 at scale 0.9 gives 90.
	/// </summary>
	public float width => orgWidth * scale.x;

	public float height => orgHeight * scale.y;

	public Rect rect => m_rect;

	protected MenuObject(GameObject obj)
	{
		m_isCreate = false;
		m_obj = obj;
		// Without a MeshFilter, the original size stays 0 and m_rect is not initialised here.
		MeshFilter component = obj.GetComponent<MeshFilter>();
		if (component != null)
		{
			Mesh sharedMesh = component.sharedMesh;
			m_orgWidth = sharedMesh.bounds.size.x;
			m_orgHeight = sharedMesh.bounds.size.y;
			InitRect();
		}
		m_meshRenderer = obj.GetComponent<MeshRenderer>();
	}

	protected MenuObject()
	{
		m_isCreate = true;
		m_meshRenderer = null;
	}

	public override void Release()
	{
		// Returns early for wrapped objects that this instance does not own, or once m_obj has
		// been cleared. Clearing m_obj at the end makes a second call do nothing.
		if (!m_isCreate || !(m_obj != null))
		{
			return;
		}
		MeshFilter component = m_obj.GetComponent<MeshFilter>();
		if (component != null && component.sharedMesh != null)
		{
			Util.Destroy(component.sharedMesh);
		}
		Object.Destroy(m_obj);
		m_obj = null;
	}

	public virtual void SetPosition(float x, float y)
	{
		// Keeps the current depth and replaces only x and y.
		float z = position.z;
		base.position = new Vector3(x, y, z);
		PositionUpdateFunc();
	}

	public void SetDepth(float z)
	{
		float x = position.x;
		float y = position.y;
		base.position = new Vector3(x, y, z);
		PositionUpdateFunc();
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

	public override void PositionUpdateFunc()
	{
		InitRect();
	}

	public void RegisterTouchList(Vector4 adjust, bool isAllClear = true, int layer = 0)
	{
		// The adjust values widen the rect: x widens the left edge, y the top, z the right and w
		// the bottom. The y axis is flipped by using -yMax. For example, xMin -50, yMax 20, width
		// 100, height 40 and adjust (0,0,32,48) give x 430, y 250, width 132 and height 88. All
		// values are truncated by the int casts.
		float x = m_rect.xMin - adjust.x + 480f;
		float y = (0f - m_rect.yMax) - adjust.y + 270f;
		float num = m_rect.width + adjust.x + adjust.z;
		float num2 = m_rect.height + adjust.y + adjust.w;
		InputManager.add_touch_rect((int)x, (int)y, (int)num, (int)num2, name, isAllClear, true, layer);
	}

	public void RegisterTouchList(bool isAllClear = true, int layer = 0)
	{
		float x = m_rect.xMin + 480f;
		float y = 0f - m_rect.yMax + 270f;
		float width = m_rect.width;
		float height = m_rect.height;
		InputManager.add_touch_rect((int)x, (int)y, (int)width, (int)height, name, isAllClear, true, layer);
	}

	public void ReleaseTouchList()
	{
		// Removal is keyed by name, the same key the registration used.
		InputManager.remove_touch_rect(name);
	}

	public void SetEnableTouch(bool isEnable)
	{
		InputManager.set_enable_touch(name, isEnable);
	}

	public void ReCreateMeshRect(Rect rect)
	{
		ReCreateMeshRect(rect.xMin, rect.yMax, rect.xMax, rect.yMin);
	}

	public void ReCreateMeshRect(float left, float top, float right, float bottom)
	{
		MeshFilter component = m_obj.GetComponent<MeshFilter>();
		if (component == null)
		{
			return;
		}
		Mesh sharedMesh = component.sharedMesh;
		m_orgWidth = right - left;
		m_orgHeight = top - bottom;
		// When an edge pair is reversed, only the original size is reset, from the current mesh
		// bounds or to zero. The position, rect and mesh are left unchanged.
		if (m_orgWidth < 0f || m_orgHeight < 0f)
		{
			if (sharedMesh != null)
			{
				m_orgWidth = sharedMesh.bounds.size.x;
				m_orgHeight = sharedMesh.bounds.size.y;
			}
			else
			{
				m_orgWidth = 0f;
				m_orgHeight = 0f;
			}
		}
		else
		{
			Vector2 vector = Vector2.zero;
			// The object is moved to the rect centre. For example, left -10, top 20, right 30 and
			// bottom 0 give a 40 by 20 mesh centred at (10,10). Because the world position is
			// assigned from a Vector2, its z becomes 0.
			vector.x = left + m_orgWidth * 0.5f;
			vector.y = top - m_orgHeight * 0.5f;
			m_obj.transform.position = vector;
			m_obj.transform.rotation = new Quaternion(0f, 0f, 0f, 1f);
			m_rect = Rect.MinMaxRect(left, bottom, right, top);
			sharedMesh = CreateMesh(m_orgWidth, m_orgHeight);
			component.sharedMesh = sharedMesh;
		}
	}

	public void RecreMeshWidthHeight(float x, float y, float width, float heifht)
	{
		// Converts centre and size into edges. For example, (0,0) with size 40 by 20 becomes left
		// -20, top 10, right 20 and bottom -10.
		ReCreateMeshRect(x - width * 0.5f, y + heifht * 0.5f, x + width * 0.5f, y - heifht * 0.5f);
	}

	protected Mesh CreateMesh(float width, float height)
	{
		// Builds a quad centred on the origin, with corners ordered top-left, top-right,
		// bottom-right and bottom-left. UVs cover the full texture, and two triangles (0,1,2 and
		// 0,2,3) cover the quad.
		return new Mesh
		{
			vertices = new Vector3[4]
			{
				new Vector3((0f - width) * 0.5f, height * 0.5f, 0f),
				new Vector3(width * 0.5f, height * 0.5f, 0f),
				new Vector3(width * 0.5f, (0f - height) * 0.5f, 0f),
				new Vector3((0f - width) * 0.5f, (0f - height) * 0.5f, 0f)
			},
			uv = new Vector2[4]
			{
				new Vector2(0f, 1f),
				new Vector2(1f, 1f),
				new Vector2(1f, 0f),
				new Vector2(0f, 0f)
			},
			triangles = new int[6] { 0, 1, 2, 0, 2, 3 }
		};
	}

	protected void InitRect()
	{
		// Rect.Set takes the bottom-left corner, so half the scaled size is subtracted from the
		// world centre.
		m_rect.Set(worldPosition.x - width * 0.5f, worldPosition.y - height * 0.5f, width, height);
	}
}
