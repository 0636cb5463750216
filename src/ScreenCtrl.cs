/*
 * Keeps the main camera's viewport at 16:9 by letterboxing or pillarboxing it whenever the window
 * size changes, then stores the resulting drawn pixel size in static fields and raises an event
 * with it. Start applies the viewport once and builds a list of resolutions without repeated
 * width/height pairs: first a fixed 960x540 entry, then the platform's list, then the current
 * desktop resolution. Update switches full screen on Alt+Enter or F11 and checks the screen size
 * every frame to catch resizes. The static backup fields hold the windowed size so it can be
 * restored when leaving full screen.
 */
using System.Collections.Generic;
using UnityEngine;

/*----------------------------------------------------*/
//　画面の解像度などの管理をする
/*----------------------------------------------------*/
public class ScreenCtrl : MonoBehaviour
{
	// ウィンドウサイズが変更された(override時を除く)
	public delegate void WindowSizeChanged(int width, int height);
	public static event WindowSizeChanged windowSizeChanged;

	public Camera m_mainCamera;
	public static int m_DrawWidth = 960;
	public static int m_DrawHeight = 540;

	// 画面サイズ保存用
	int lastWidth;
	int lastHeight;

	static int backupWidth = 960;
	static int backupHeight = 540;

	public static List<Resolution> m_resolutions;

	public static bool is_FullScreenFinish;

	// 再登録
	bool CheckRegist(Resolution res)
	{
		bool ret = true;

		// 再登録チェック
		for (int i = 0; i < m_resolutions.Count; i++ )
		{
			// Only width and height are compared, so entries that differ only in refresh rate
			// count as duplicates and the first one kept wins.
			if (m_resolutions[i].width != res.width) continue;
			if (m_resolutions[i].height != res.height) continue;

			ret = false;
			break;
		}
		return ret;
	}

	// アスペクト比を保つチェック
	bool CheckAcpect(int width, int height)
	{
		// Uses integer division: 1920x1080 gives 120*9=1080, which is true, while 1366x768 gives
		// 85*9=765, which is false.
		return height == ((width / 16) * 9);
	}

	// Use this for initialization
	void Start()
	{	
		Application_windowSizeChanged( Screen.width, Screen.height );		

		m_resolutions = new List<Resolution>();
        
		Resolution cResolution = Screen.currentResolution;

        // The copy keeps the other fields of the current resolution but has its size forced to
        // 960x540, so this entry is always first in the list.
        cResolution.width = 960;
        cResolution.height = 540;
        m_resolutions.Add(cResolution);
        

		// 解像度取得
		Resolution[] windowsResolutions = Screen.resolutions;

		foreach (Resolution res in windowsResolutions)
		{
			if (CheckRegist(res))
			{
				m_resolutions.Add(res);
			}
		}

		// 最後に追加しないと最初の登録を拾ってしまう
		cResolution = Screen.currentResolution;

		if (CheckRegist(cResolution))
		{
			m_resolutions.Add(cResolution);
		}
	}


	/// <summary>
	/// フルスクリーン状態の切替
	/// </summary>
	public static void ChangeFullScreen()
	{
		// ウィンドウ中
		if (!Screen.fullScreen)
		{
			// ウィンドウサイズを保存
			backupWidth = Screen.width;
			// The windowed size must be saved before switching, because full screen uses the
			// desktop resolution.
			backupHeight = Screen.height;

			// 再起動時だけかもしれないがプリファレンスが設定されない、Windowサイズが記憶されていないと
			// 決め打ちしてフルスクリーンの解像度を設定する

			Resolution ctResolution = Screen.currentResolution;

			Screen.SetResolution(ctResolution.width, ctResolution.height, true);

			ScreenSaveWork.Write(true);
		}
		else
		{
			// ウィンドウモードへ

			// ゲーム起動時のサイズを復元
			Screen.SetResolution(backupWidth, backupHeight, false);

			ScreenSaveWork.Write(false);
		}
	}

	/// <summary>
	/// フルスクリーン内なら枠無しフルスクリーンにし、
	/// ウィンドウ内ならある程度の指定サイズにする
	/// </summary>
	/// <param name="width"></param>
	/// <param name="height"></param>
	public static void ChangeScreen(int width, int height)
	{
		// フルスクリーン
		if (Screen.fullScreen == true)
		{
			// 保存
			backupWidth = width;
			// While in full screen the size is only stored, and it takes effect the next time
			// ChangeFullScreen returns to windowed mode.
			backupHeight = height;
		}
		else
		{
			// サイズだけ変更(backupSizeも変更する？)
			Screen.SetResolution(width, height, false);
		}
	}

	void Update()
	{
		// ウィンドウサイズ非対応？
		// Androidの出力が全然安定しない。
		bool isFullScreenKey = false;

		// Alt+Return
		if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
		{
			// Return must be pressed while Alt is held down, whereas F11 acts when the key is
			// released.
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				isFullScreenKey = true;
			}
		}

		// F11
		if (Input.GetKeyUp(KeyCode.F11))
		{
			isFullScreenKey = true;
		}

		if (isFullScreenKey)
		{
			// フルスクリーン切替
			Debug.Log("###fullScrSwitch");
			ChangeFullScreen();
		}

		// サイズ変更の対応
		if (lastWidth != Screen.width || lastHeight != Screen.height)
		{
			// lastWidth starts at 0, so the first Update reapplies the viewport once after Start.
			lastWidth = Screen.width;
            lastHeight = Screen.height;

			Application_windowSizeChanged( lastWidth, lastHeight );
		}
	}
	
    void Application_windowSizeChanged( int width, int height )
    {
        double aspect = 16.0f / 9.0f;	// 理想のサイズ

        double rate = width / (double)height / aspect;

        Camera c = m_mainCamera;

        if (c == null) return;

        // 1は100% つまり最大値。

        if (rate < 1.0)
        {
            var rect = c.rect;
            rect.width = 1.0f;			// 幅
            rect.height = (float)(rate);	// 
            rect.x = 0.0f;					// 表示位置X:左から始まる
            rect.y = (1.0f - (float)(rate)) / 2.0f;	// 上下中央に寄せる
            c.rect = rect;
        }
        else
        {
            var rate2 = 1.0 / rate;
            var rect = c.rect;
            rect.width = (float)rate2;
            rect.height = 1.0f;
            rect.x = (1.0f - (float)rate2) / 2.0f;
            rect.y = 0f;
            c.rect = rect;
        }

		// 描画サイズ保存
		m_DrawWidth  = (int)(width  * (double)c.rect.width);
		m_DrawHeight = (int)(height * (double)c.rect.height);
		
		// 登録されていたらコールバック。

		if (windowSizeChanged != null)
		{
			windowSizeChanged( m_DrawWidth, m_DrawHeight );
		}
	}
}
