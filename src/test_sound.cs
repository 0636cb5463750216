/*
 * Minimal Unity test harness: it initializes SoundManager and preloads one SE, drives
 * SoundManager.Update every frame, suspends or resumes the engine on application pause, releases
 * on quit, and offers buttons to play or stop two BGM files and play the SE.
 */
using UnityEngine;

public class test_sound : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Debug.Log("Start");
		SoundManager.Initialize();

		SoundManager.LoadResistSE("01B.sab");
	}

    public void OnApplicationPause(bool pause)
	{
		if (SEAD.API.seadIsActive())
		{
			if (pause)
			{
				SEAD.API.seadSuspend();
			}
			else
			{
				// On unpause, resume is attempted only if the engine is actually suspended.
				if (SEAD.API.seadIsSuspended())
				{
					SEAD.API.seadResume();
				}
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		SoundManager.Update();
	}

    public void OnApplicationQuit()
	{
		Debug.Log("OnApplicationQuit");
		SoundManager.Release();
	}

    void OnGUI()
	{
		if (GUI.Button(new Rect(170, 60, 150, 40), "BGM 1 開始"))
		{
			SoundManager.PlayBGM("001_densetu.sab");
		}
		if (GUI.Button(new Rect(170, 110, 150, 40), "BGM 1 停止"))
		{
			SoundManager.StopBGM("001_densetu.sab");
		}

		if (GUI.Button(new Rect(170, 160, 150, 40), "BGM 2 開始"))
		{
			SoundManager.PlayBGM("026_koutei.sab");
		}
		if (GUI.Button(new Rect(170, 210, 150, 40), "BGM 2 停止"))
		{
			SoundManager.StopBGM("026_koutei.sab");
		}

		if (GUI.Button(new Rect(330, 60, 150, 40), "SE 1"))
		{
			SoundManager.PlaySE("01B.sab");
		}
	}
}
