// Stand-in for Unity's player loop: the host calls PlayerLoop.RunFrame() once a frame. Also Time, coroutines
// and their yield instructions (YieldInstruction, Coroutine, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Object> s_destroyQueue = new List<Object>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

		// An exception thrown by a message or coroutine goes here and the frame goes on, as in Unity.
		public static Action<Exception> exceptionHandler = e => Console.Error.WriteLine(e);

		// One frame: Start (for behaviours not yet started), Update, coroutines, LateUpdate, the cameras'
		// OnPreCull/OnPreRender/OnPostRender, OnGUI, end-of-frame coroutines, then pending Destroy and level loads.
		public static void RunFrame()
		{
			Time.BeginFrame();
			foreach (Behaviour b in Live())
			{
				if (!b.m_started)
				{
					b.m_started = true;
					SendMessage(b, "Start");
				}
			}
			Send("Update");
			StepCoroutines(false);
			Send("LateUpdate");
			foreach (Camera cam in Live().OfType<Camera>().OrderBy(c => c.depth).ToList())
			{
				foreach (string msg in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
				{
					foreach (Behaviour b in cam.gameObject.GetComponents<Behaviour>())
					{
						if (b.isActiveAndEnabled)
						{
							SendMessage(b, msg);
						}
					}
				}
			}
			Send("OnGUI");
			StepCoroutines(true);
			while (s_destroyQueue.Count > 0)
			{
				Object o = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			SceneManagement.SceneManager.LoadPending();
		}

		// Sends OnApplicationQuit to every live behaviour; the host calls it when it stops running frames.
		public static void Quit() => Send("OnApplicationQuit", false);

		private static List<Behaviour> Live() => s_behaviours.Where(b => b.isActiveAndEnabled).ToList();

		private static void Send(string msg, bool startedOnly = true)
		{
			foreach (Behaviour b in Live())
			{
				if (b.m_started || !startedOnly)
				{
					SendMessage(b, msg);
				}
			}
		}

		internal static void Register(Behaviour b) => s_behaviours.Add(b);

		internal static MethodInfo FindMessage(Type type, string name)
		{
			if (!s_messages.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
				}
				s_messages[(type, name)] = m;
			}
			return m;
		}

		// Calls the behaviour's parameterless method of that name, if it has one; a Start that returns
		// IEnumerator runs as a coroutine.
		internal static void SendMessage(Behaviour b, string name)
		{
			MethodInfo m = FindMessage(b.GetType(), name);
			if (m == null)
			{
				return;
			}
			try
			{
				if (m.Invoke(b, null) is IEnumerator e && b is MonoBehaviour mb)
				{
					StartCoroutine(mb, e);
				}
			}
			catch (TargetInvocationException e)
			{
				exceptionHandler(e.InnerException);
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (obj != null && !s_destroyQueue.Contains(obj))
			{
				s_destroyQueue.Add(obj);
			}
		}

		// A GameObject takes its components and children with it; OnDestroy is sent to its behaviours.
		internal static void DestroyNow(Object obj)
		{
			if (obj == null || obj is Transform)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_children.ToList())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.m_components.ToList())
				{
					DestroyNow(c);
				}
				go.transform.m_parent?.m_children.Remove(go.transform);
				go.transform.m_destroyed = true;
				s_objects.Remove(go);
			}
			else if (obj is Behaviour b)
			{
				if (b.isActiveAndEnabled)
				{
					SendMessage(b, "OnDisable");
				}
				SendMessage(b, "OnDestroy");
				s_behaviours.Remove(b);
				s_coroutines.RemoveAll(c => c.m_owner == b);
			}
			if (obj is Component comp && !(obj is Transform))
			{
				comp.gameObject.m_components.Remove(comp);
			}
			obj.m_destroyed = true;
		}

		internal static void DestroyScene()
		{
			foreach (GameObject go in s_objects.Where(o => o.transform.parent == null && !o.m_keepOnLoad).ToList())
			{
				DestroyNow(go);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { m_owner = owner };
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Resume(c);
			return c;
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToList())
			{
				if (!c.m_done && c.m_owner.gameObject.activeInHierarchy && (c.m_wait is WaitForEndOfFrame) == endOfFrame && Ready(c))
				{
					Resume(c);
				}
			}
		}

		private static bool Ready(Coroutine c)
		{
			switch (c.m_wait)
			{
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.m_done;
				case WaitForEndOfFrame _: return true;
				default: return Time.frameCount > c.m_frame;
			}
		}

		// Runs the coroutine up to its next yield; a yielded IEnumerator runs nested until it ends.
		private static void Resume(Coroutine c)
		{
			try
			{
				while (c.m_stack.Count > 0)
				{
					IEnumerator top = c.m_stack.Peek();
					if (!top.MoveNext())
					{
						c.m_stack.Pop();
						continue;
					}
					if (top.Current is IEnumerator nested)
					{
						c.m_stack.Push(nested);
						continue;
					}
					c.m_wait = top.Current;
					c.m_frame = Time.frameCount;
					return;
				}
			}
			catch (Exception e)
			{
				exceptionHandler(e);
			}
			c.m_done = true;
			s_coroutines.Remove(c);
		}
	}

	public static class Time
	{
		private const float Step = 1f / 60f;

		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		public static float time { get; private set; }
		public static float deltaTime => Step * timeScale;

		// The first frame runs at time 0; each later frame is one fixed step on.
		internal static void BeginFrame()
		{
			if (frameCount++ > 0)
			{
				time += deltaTime;
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_frame;
		internal bool m_done;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Loads here finish at once, so an operation is done when it is handed out.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
		public float progress => 1f;
	}
}
