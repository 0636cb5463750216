// Stand-in for UnityEngine's object model: Object (destroyed objects compare equal to null), GameObject,
// Component, Transform, Behaviour, MonoBehaviour, and the attributes the game puts on its fields and classes.
// Objects live in memory only; PlayerLoop (FrameLoop.cs) calls the behaviours' messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every GameObject in PlayerLoop's list and links components and transforms to their
	/// object in memory. PlayerLoop sends Awake, OnEnable and OnDisable as objects are added,
	/// switched on or off, or copied.
	/// </summary>
	public class Object
	{
		internal bool m_destroyed;
		private string m_name = "";

		public virtual string name { get => m_name; set => m_name = value; }

		public override string ToString() => name;
		public override bool Equals(object o) => o is Object other ? this == other : o == null && m_destroyed;
		public override int GetHashCode() => base.GetHashCode();

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.m_destroyed, bn = b is null || b.m_destroyed;
			return an || bn ? an == bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		// Destroy takes effect at the end of the frame, as in Unity.
		public static void Destroy(Object obj) => PlayerLoop.QueueDestroy(obj);
		public static void DestroyObject(Object obj) => PlayerLoop.QueueDestroy(obj);
		public static void DestroyImmediate(Object obj) => PlayerLoop.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.m_keepOnLoad = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
			{
				return go.CloneTree(null);
			}
			// Copying a component here gives a loose copy that still points at the same GameObject
			// and is not in its component list; Unity instead copies the whole GameObject and
			// returns the copy's component.
			Object copy = original.CloneAsset();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal virtual Object CloneAsset() => (Object)MemberwiseClone();

		// The first active behaviour of type T on any live object.
		public static T FindObjectOfType<T>() where T : Object
		{
			return PlayerLoop.s_objects.Where(go => !go.m_destroyed && go.activeInHierarchy)
				.SelectMany(go => go.m_components).OfType<T>().FirstOrDefault(c => c != null);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_keepOnLoad;
		private readonly Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = new Transform { m_go = this };
			m_components.Add(m_transform);
			PlayerLoop.s_objects.Add(this);
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public bool active { get => m_active; set => SetActive(value); }
		public bool activeInHierarchy => m_active && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// OnEnable and OnDisable go only to this object's own behaviours, and OnEnable is sent
		/// even while a parent is inactive; Unity passes them down to active children and sends
		/// nothing while the object stays inactive in the hierarchy.
		/// </summary>
		public void SetActive(bool value)
		{
			if (m_active == value)
			{
				return;
			}
			m_active = value;
			if (activeInHierarchy)
			{
				Wake();
			}
			foreach (Behaviour b in m_components.OfType<Behaviour>().ToList())
			{
				if (b.enabled)
				{
					PlayerLoop.SendMessage(b, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		// Sends Awake to the behaviours of this object and its active children that have not had it yet.
		private void Wake()
		{
			foreach (Behaviour b in m_components.OfType<Behaviour>().Where(b => !b.m_awake).ToList())
			{
				b.m_awake = true;
				PlayerLoop.SendMessage(b, "Awake");
			}
			foreach (Transform child in m_transform.m_children.ToList())
			{
				if (child.gameObject.m_active)
				{
					child.gameObject.Wake();
				}
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// On an active object Awake and OnEnable run at once, before AddComponent returns; on an inactive one
		// Awake waits until the object is activated, as in Unity (so a scene builder can set fields first).
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_components.Add(c);
			if (c is Behaviour b)
			{
				PlayerLoop.Register(b);
				if (activeInHierarchy)
				{
					b.m_awake = true;
					PlayerLoop.SendMessage(b, "Awake");
					if (b.enabled)
					{
						PlayerLoop.SendMessage(b, "OnEnable");
					}
				}
			}
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
		internal T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		// Depth first, this object first; inactive objects (and their children) are skipped unless asked for.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		private void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !m_active)
			{
				return;
			}
			list.AddRange(GetComponents<T>());
			foreach (Transform child in m_transform.m_children)
			{
				child.gameObject.Collect(list, includeInactive);
			}
		}

		// Finds an active object by name; "a/b" walks from a root object named a down to its child b.
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in PlayerLoop.s_objects)
			{
				if (go.m_destroyed || go.name != path[0] || (path.Length > 1 && go.transform.parent != null))
				{
					continue;
				}
				Transform t = path.Length > 1 ? go.transform.Find(string.Join("/", path, 1, path.Length - 1)) : go.transform;
				if (t != null && t.gameObject.activeInHierarchy)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// Every primitive type gets the same 10 by 10 quad in the XY plane and no collider,
		/// whereas Unity builds the named shape and adds a matching collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = Mesh.Quad(10f, 10f);
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			return go;
		}

		// Copies this object, its components (fields copied member by member) and its children.
		internal GameObject CloneTree(Transform parent)
		{
			var copy = new GameObject(parent == null ? name + "(Clone)" : name) { m_active = m_active, tag = tag, layer = layer };
			Transform t = copy.transform;
			t.m_localPosition = m_transform.m_localPosition;
			t.m_localRotation = m_transform.m_localRotation;
			t.m_localScale = m_transform.m_localScale;
			t.SetParent(parent, false);
			// Each copied behaviour gets Awake even when the copy is inactive, and none gets
			// OnEnable, unlike Unity; fields that point into the source hierarchy keep pointing
			// there, while Unity repoints them to the matching copies.
			foreach (Component c in m_components.Skip(1))
			{
				Component cc = (Component)c.CloneAsset();
				cc.m_go = copy;
				copy.m_components.Add(cc);
				if (cc is Behaviour b)
				{
					b.m_started = false;
					b.m_awake = true;
					PlayerLoop.Register(b);
					PlayerLoop.SendMessage(b, "Awake");
				}
			}
			foreach (Transform child in m_transform.m_children)
			{
				child.gameObject.CloneTree(t);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject => m_go;
		public Transform transform => m_go.transform;
		public override string name { get => m_go.name; set => m_go.name = value; }

		public T GetComponent<T>() => m_go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);

		internal override Object CloneAsset()
		{
			var copy = (Component)base.CloneAsset();
			copy.CopyOwnedAssets();
			return copy;
		}

		internal virtual void CopyOwnedAssets() { }
	}

	// Iterating a Transform visits its direct children.
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition = Vector3.zero, m_localScale = Vector3.one;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		internal override Object CloneAsset() => throw new InvalidOperationException("a Transform is copied with its GameObject");

		public Transform parent { get => m_parent; set => SetParent(value, true); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		private static float Div(float a, float b) => b == 0f ? a : a / b;
		private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		internal Transform root => m_parent == null ? this : m_parent.root;
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];
		public IEnumerator GetEnumerator() => m_children.ToList().GetEnumerator();

		// A direct child by name, or a path "a/b" through the children.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t?.m_children.FirstOrDefault(c => c.name == part);
			}
			return t;
		}

		public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
		public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
		private Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		public Vector3 position
		{
			get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
			set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
			set => m_localRotation = m_parent == null ? value : Inverse(m_parent.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		private Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

		private Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		// Turns the forward axis toward target, with the up axis as near to worldUp as it can be.
		public void LookAt(Vector3 target, Vector3 worldUp)
		{
			Vector3 f = (target - position).normalized;
			Vector3 r = Cross(worldUp, f).normalized;
			Vector3 u = Cross(f, r);
			float m00 = r.x, m11 = u.y, m22 = f.z, tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0f)
			{
				float s = (float)Math.Sqrt(tr + 1f) * 2f;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			rotation = q;
		}

		private static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true, m_started, m_awake;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled != value && gameObject.activeInHierarchy)
				{
					m_enabled = value;
					PlayerLoop.SendMessage(this, value ? "OnEnable" : "OnDisable");
				}
				m_enabled = value;
			}
		}

		public bool isActiveAndEnabled => m_enabled && !m_destroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);

		// The named method of this behaviour (it may be private) is run as a coroutine.
		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)PlayerLoop.FindMessage(GetType(), methodName).Invoke(this, null));
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type argument is ignored and AddComponent never adds it, while Unity adds the
		/// required component automatically.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	// UnityEngine.Debug, for the files that name it; silent, as the game turns Unity's logger off (GameMain.Awake).
	public static class Debug
	{
		/// <summary>
		/// Writes nothing, unlike Unity, which logs the message to the console.
		/// </summary>
		public static void Log(object message) { }
		public static ILogger unityLogger { get; } = new Logger();
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;
	}
}
