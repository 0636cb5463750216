/*
 * Runs jobs on the thread pool and sends their completion back to the SynchronizationContext
 * captured when each job object was constructed. Every started job sits in a shared static list
 * until its End runs, so callers can poll Count or IsEnd to learn whether background work is still
 * pending. A job moves through Start, which registers it and queues main, then main on a pool
 * thread, then a callback posted to the captured context that calls End. ReadFile follows this
 * path with a subclass that reads a file and hands its bytes to a callback. ResourceLoad works
 * differently: it drives a Unity async resource request from a temporary GameObject and keeps its
 * own counter.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class BackgroundFunc {
	public delegate void ReadFileCallback(object arg, byte[] data);
	public delegate void ResourceLoadCallback(object arg, UnityEngine.Object assets);

	public static void StartThread(BackgroundFunc ctx) {
		ctx.Start();
	}

	public static int Count() {
		return s_background_list.Count;
	}

	/// <summary>
	/// True once every started job has called End and left the shared list.
	/// </summary>
	public static bool IsEnd() {
		return s_background_list.Count==0;
	}

	/// <summary>
	/// Scans the list under its lock; this returns true both for a job whose End has run and for
	/// one that was never started.
	/// </summary>
	public static bool IsEnd(BackgroundFunc ctx) {
		lock(s_background_list) {
			foreach(BackgroundFunc ctx2 in s_background_list) {
				if (ctx2 == ctx) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Unity calls Update on this component every frame while its GameObject exists, so the request
	/// is polled once per frame.
	/// </summary>
	private class ResourceLoader : MonoBehaviour {
		private object m_arg;
		private ResourceLoadCallback m_callback;
		private ResourceRequest m_req;
		
		public void Init(string path,ResourceLoadCallback callback,object arg) {
			m_callback = callback;
			m_arg = arg;
			m_req = Resources.LoadAsync(path);
		}

		void Update() {
			// When the request finishes, the callback gets the asset and the counter drops. The
			// GameObject is then destroyed so that Update does not fire the callback again.
			if (m_req.isDone) {
				if (m_callback!=null) {
					m_callback(m_arg,m_req.asset);
				}
				s_res_load_count--;
				Util.Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Number of ResourceLoad requests whose callback has not run yet.
	/// </summary>
	private static int s_res_load_count = 0;

	public static void ResourceLoad(string path,ResourceLoadCallback callback,object arg) {
		var obj = new GameObject("ResourceLoad");
		var ctrl = obj.AddComponent<ResourceLoader>();
		// The count is raised before Init, so ResourceLoadCount already includes this request when
		// ResourceLoad returns.
		s_res_load_count++;
		ctrl.Init(path,callback,arg);
	}

	public static int ResourceLoadCount() {
		return s_res_load_count;
	}

	private class ReadFileCtx : BackgroundFunc {
		string m_fname;
		ReadFileCallback m_func;
		object m_arg;
		public ReadFileCtx(string fname,ReadFileCallback func,object arg) {
			m_fname = fname;
			m_func = func;
			m_arg = arg;
		}

		/// <summary>
		/// Runs on a pool thread and reads the whole file there through Util.falloc. The callback
		/// and End are posted together, so the callback runs on the captured context and the job
		/// stays listed until that callback has finished.
		/// </summary>
		public override void main(object arg) {
			ReadFileCtx ctx = (ReadFileCtx)arg;
			byte[] data = Util.falloc(m_fname);
			ctx.m_context.Post(_ => {
				m_func(m_arg,data);
				End();
			},ctx);
		}
	}

	public static void ReadFile(string fname,ReadFileCallback func,object arg) {
		ReadFileCtx ctx = new ReadFileCtx(fname,func,arg);
		ctx.Start();
	}

	/// <summary>
	/// The base version does no work on the pool thread. It only posts End to the captured context,
	/// so the job leaves the list on that context.
	/// </summary>
	public virtual void main(object arg) {
		BackgroundFunc ctx = (BackgroundFunc)arg;
		ctx.m_context.Post(_ => {
			End();
		},ctx);
	}

	/// <summary>
	/// Registry of jobs that are running; every access that takes a lock locks the list object
	/// itself.
	/// </summary>
	private static List<BackgroundFunc> s_background_list = new List<BackgroundFunc>();

	/// <summary>
	/// Captured by the field initializer, so it is the context of the thread that constructs the
	/// job.
	/// </summary>
	System.Threading.SynchronizationContext m_context = System.Threading.SynchronizationContext.Current;

	/// <summary>
	/// The job is added before it is queued, so IsEnd cannot report it finished before main has
	/// even started.
	/// </summary>
	public virtual void Start() {
		lock(s_background_list) {
			s_background_list.Add(this);
		}
		System.Threading.ThreadPool.QueueUserWorkItem(main,this);
	}

	public virtual void End() {
		lock(s_background_list) {
			s_background_list.Remove(this);
		}
	}

	/// <summary>
	/// Queues func on the captured context, with this job as its state argument.
	/// </summary>
	public virtual void Post(System.Threading.SendOrPostCallback func) {
		m_context.Post(func,this);
	}
}
