/*
 * Standalone Unity harness for trying menu windows. Start lists the .fbx files and initializes the
 * subsystems the menus use, and Update pumps input, menus, windows and a scroll message each
 * frame. OnGUI draws buttons to pick a window file, set the wallpaper and show or hide a message
 * window.
 */
using System.IO;
using UnityEngine;

public class MenuTest : MonoBehaviour
{
	private bool m_IsLoad;

	private string m_LoadFileName = string.Empty;

	private string[] m_FileList;

	private Vector2 m_ScrollPos = Vector2.zero;

	private bool m_IsVisibleFileList;

	private bool m_IsVisibleBG;

	private ScrollMessage m_ScrollMessage;

	private void Start()
	{
		string relativePath = "Assets\\Resources\\ui\\fbx";
		// The path is relative to the working directory, and Directory.GetFiles throws if the
		// folder does not exist.
		this.m_FileList = Directory.GetFiles(relativePath, "*.fbx");
		Util.Init();
		Data.Init();
		BgMap.InitMapData();
		MapInfo.Init();
		InputManager.initialize();
		MenuListText.Initialize();
		Application.targetFrameRate = 30;
		VariableWindowManager.Initialize();
		// The scroll message is created after the text and window systems are initialized, then
		// gets two SetMessgae calls.
		this.m_ScrollMessage = new ScrollMessage();
		this.m_ScrollMessage.Initialize();
		this.m_ScrollMessage.SetMessgae("あいうえお");
		this.m_ScrollMessage.SetMessgae("１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０");
	}

	private void Update()
	{
		// Input is read before the menus update, and text is flushed before the buffer swap.
		InputManager.update();
		MenuManager.Instance.Update();
		VariableWindowManager.Update();
		this.m_ScrollMessage.Update();
		GS.FlushText(false);
		GS.SwapBuffer();
	}

	public void OnApplicationQuit()
	{
		this.m_ScrollMessage.Release();
		VariableWindowManager.Release();
	}

	private void OnGUI()
	{
		this.DrawFileList();
		if (this.m_IsVisibleFileList)
		{
			GUI.color = Color.cyan;
		}
		else if (!this.m_IsVisibleFileList)
		{
			GUI.color = Color.white;
		}
		// Toggles the file list. The return skips the remaining buttons for that frame.
		if (GUI.Button(new Rect(800f, 10f, 150f, 40f), "ファイルリスト"))
		{
			if (this.m_IsVisibleFileList)
			{
				this.m_IsVisibleFileList = false;
				return;
			}
			else if (!this.m_IsVisibleFileList)
			{
				this.m_IsVisibleFileList = true;
				return;
			}
		}
		GUI.color = Color.white;
		if (this.m_IsVisibleBG)
		{
			GUI.color = Color.cyan;
		}
		else if (!this.m_IsVisibleBG)
		{
			GUI.color = Color.white;
		}
		if (GUI.Button(new Rect(800f, 60f, 150f, 40f), "背景壁紙"))
		{
			MenuManager.Instance.ChangeWall(1);
			this.m_IsVisibleBG = true;
		}
		GUI.color = Color.white;
		if (GUI.Button(new Rect(800f, 120f, 150f, 40f), "ウィンドウ表示"))
		{
			VariableWindowManager.SetMessage(0, -1, -1, 0, 0, "メッセージ");
		}
		if (GUI.Button(new Rect(800f, 180f, 150f, 40f), "ウィンドウ非表示"))
		{
			VariableWindowManager.ResetMessage(0);
		}
	}

	private void DrawFileList()
	{
		if (!this.m_IsVisibleFileList)
		{
			return;
		}
		Rect position = new Rect(0f, 0f, 250f, 540f);
		// Content height is 20 plus 30 per file; for example, 12 files give 380. The 540-high view
		// starts to scroll at 18 files.
		Rect position2 = new Rect(0f, 0f, 220f, (float)(20 + this.m_FileList.Length * 30));
		GUI.skin.verticalScrollbar.fixedWidth = 20f;
		GUI.skin.verticalScrollbarThumb.fixedWidth = 20f;
		this.m_ScrollPos = GUI.BeginScrollView(position, this.m_ScrollPos, position2);
		for (int i = 0; i < this.m_FileList.Length; i++)
		{
			float left = 10f;
			float top = 10f + 30f * (float)i;
			string text = Path.GetFileNameWithoutExtension(this.m_FileList[i]);
			GUI.color = Color.white;
			if (GUI.Button(new Rect(left, top, 200f, 30f), text))
			{
				// Only one window is kept: the previous one is deleted by its name plus a (Clone)
				// suffix before the new one is created.
				if (this.m_IsLoad)
				{
					MenuManager.Instance.DeleteMenuObject(this.m_LoadFileName + "(Clone)");
				}
				MenuManager.Instance.CreateMenuWindow(text);
				this.m_IsLoad = true;
				this.m_LoadFileName = text;
			}
		}
		GUI.color = Color.white;
		GUI.EndScrollView();
	}
}
