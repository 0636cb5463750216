/*
 * Update steps through m_proc: 0 changes to the "Game" scene and jumps to 10, which does nothing
 * more; 1 starts unloading the BootVita scene, and 2 polls it, then frees unused assets and moves
 * to 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootVita : MonoBehaviour
{
	private int m_proc;
	private AsyncOperation m_async;

	private void Start()
	{
	}

	private void Update()
	{
		int proc = this.m_proc;
		if (proc == 0)
		{
			Util.SceneChange("Game");
			this.m_proc = 10;
		}
		else if (proc == 1)
		{
			this.m_async = SceneManager.UnloadSceneAsync("BootVita");
			this.m_proc = 2;
		}
		else if (proc == 2)
		{
			if (this.m_async.isDone)
			{
				Debug.Log("### Unload BootVita Scene Finish");
				Resources.UnloadUnusedAssets();
				this.m_proc = 3;
			}
			else
			{
				Debug.Log("### progress: " + this.m_async.progress);
			}
		}
	}
}
