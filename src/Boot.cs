/*
 * Start loads the user profile, labels the quit and detail buttons in Japanese when language is 0
 * and in English otherwise, hides the EndButton and DetailButton objects found by name, then
 * changes to the "Game" scene. OnGUI draws a wide button on a 960x540 layout only while
 * downloader_exec is set. The three permission callbacks store their result in callback as 1, -1
 * or -2.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Boot : MonoBehaviour
{
	private bool downloader_exec;
	public Text text;
	public Text end_btntext;
	public Text detail_btntext;
	private GameObject end_btn;
	private GameObject detail_btn;
	private Boot.PROC proc;
	private int callback;

	private void Start()
	{
		GameCore.InitUserProfile();
		if (GameCore.m_userProfile.language == 0)
		{
			this.end_btntext.text = "アプリを終了";
			this.detail_btntext.text = "詳細を確認";
		}
		else
		{
			this.end_btntext.text = "Quit";
			this.detail_btntext.text = "Information";
		}
		this.end_btn = GameObject.Find("EndButton");
		this.detail_btn = GameObject.Find("DetailButton");
		this.end_btn.SetActive(false);
		this.detail_btn.SetActive(false);
		Util.SceneChange("Game");
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
		if (!this.downloader_exec)
		{
			return;
		}
		float num = 0.000000f;
		float num2 = 0.000000f;
		float num3 = 0.000000f;
		// num4 is the height a 16:9 area takes at full screen width; on a 960x720 screen it is
		// 540, below 720, so the scale is 1 and the area is shifted down by 90.
		float num4 = (float)Screen.width / 16f * 9f;
		if (num4 < (float)Screen.height)
		{
			num = (float)Screen.width / 960f;
			num2 = num;
			num3 = ((float)Screen.height - num4) / 2f;
		}
		else
		{
			num2 = (float)Screen.height / 540f;
			num = num2;
		}
		float num5 = 10f;
		float num6 = 960f - num5 * 2f;
		float num7 = 64f;
		float num8 = 540f - num7 - 10f;
		if (GUI.Button(new Rect(num5 * num, num8 * num2 + num3, num6 * num, num7 * num2), string.Empty))
		{
			Debug.Log("###START");
		}
	}

	private void OnAllow()
	{
		this.callback = 1;
		Debug.Log("### OnAllow");
	}

	private void OnDeny()
	{
		this.callback = -1;
		Debug.Log("### OnDeny");
	}

	private void OnDenyAndNeverAskAgain()
	{
		this.callback = -2;
		Debug.Log("### OnDenyAndNeverAskAgain");
	}

	private void RequestAppPremissionSetting()
	{
		try
		{
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
		Debug.Log("### RequestAppPremissionSetting : End");
	}

	private enum PROC
	{
		Init,
		Permission,
		PermissionWait,
		Reconf,
		ReconfWait,
		QuitGame,
		ObbDlStart,
		ObbDlWait,
		End
	}
}
