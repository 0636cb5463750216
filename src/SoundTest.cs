using UnityEngine;

using System.IO;

#if !ENABLE_IL2CPP
public class SoundTest : MonoBehaviour
{
	protected static int UI_MARGIN = 8;
	protected static int UI_WIDTH = 96;
	protected static int UI_HEIGHT = 32;
	protected static int SLIDER_WIDTH = 120;
	protected static int LONG_TEXT_UI_WIDTH = 400;

	public Vector2 UIPosition;

	protected SeadSound sound_;
	protected float switchValue_;

	protected int m_se_no;
	protected int m_se_type;

	protected float volume_ = 1;
	protected float pitch_ = 1;

	protected float[] zeroone_ = new float[2];
	protected int m_bgm_no = 44;

	// Use this for initialization
	void Start()
	{
		Debug.Log("Start");
		SoundManager.Initialize();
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
	
	void SeTestKeyInput()
	{
		if (UnityEngine.Input.GetKeyDown(KeyCode.LeftArrow))
		{
			m_se_no--;
		}
		if (UnityEngine.Input.GetKeyDown(KeyCode.RightArrow))
		{
			m_se_no++;
		}

		string Name = Sound.getSeName(0, m_se_no);
        
		if (UnityEngine.Input.GetKeyDown(KeyCode.DownArrow))
		{
			SoundManager.StopSE();
			SoundManager.PlaySE(Name);
		}
		if (UnityEngine.Input.GetKeyDown(KeyCode.UpArrow))
		{
			SoundManager.StopSE();
		}
	}

	void OnGUI()
	{
		int x = (int)UIPosition.x + UI_MARGIN;
		int y = (int)UIPosition.y + UI_MARGIN;

		string[] Types = new string[] { "Battle", "Event", "Other" };
		GUI.Label(new Rect(x, y + UI_MARGIN, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "  SE Type | " + Types[m_se_type]);
		y += UI_HEIGHT;
		if (GUI.Button(new Rect(x, y, UI_WIDTH, UI_HEIGHT), "Change Type"))
		{
			m_se_type++;
			if (m_se_type >= 3) m_se_type = 0;
		}
		y += UI_HEIGHT;
		GUI.Label(new Rect(x, y + UI_MARGIN, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "  SE No   | " + m_se_no);
		y += UI_HEIGHT;

		int delta = -100;
		if (GUI.Button(new Rect(x + UI_WIDTH * 0, y, UI_WIDTH, UI_HEIGHT), delta.ToString()))
            m_se_no += delta;
		delta = -10;
		if (GUI.Button(new Rect(x + UI_WIDTH * 1, y, UI_WIDTH, UI_HEIGHT), delta.ToString()))
            m_se_no += delta;
		delta = -1;
		if (GUI.Button(new Rect(x + UI_WIDTH * 2, y, UI_WIDTH, UI_HEIGHT), delta.ToString()))
            m_se_no += delta;
		delta =  1;
		if (GUI.Button(new Rect(x + UI_WIDTH * 3, y, UI_WIDTH, UI_HEIGHT), "+" + delta.ToString()))
            m_se_no += delta;
		delta = 10;
		if (GUI.Button(new Rect(x + UI_WIDTH * 4, y, UI_WIDTH, UI_HEIGHT), "+" + delta.ToString()))
            m_se_no += delta;
		delta = 100;
		if (GUI.Button(new Rect(x + UI_WIDTH * 5, y, UI_WIDTH, UI_HEIGHT), "+" + delta.ToString()))
            m_se_no += delta;

        if (m_se_no < 0)
        {
            m_se_no = 0;
        }

        y += UI_HEIGHT;
		string se_name = Sound.getSeName(m_se_type, m_se_no);
		GUI.Label(new Rect(x, y + UI_MARGIN, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "  SE Name | " + se_name);
		y += UI_HEIGHT;
		if (GUI.Button(new Rect(x, y, UI_WIDTH, UI_HEIGHT), "SE Play"))
		{
            string se_path = Application.dataPath + "/Resources/" + CSoundData.SEDirectory + se_name + ".bytes";
            if (File.Exists(se_path))
            {
                SoundManager.PlaySE( se_name );
            }
            else
            {
                Debug.Log("###file not found : " + se_path);
            }
		}
		if (GUI.Button(new Rect(x + UI_WIDTH, y, UI_WIDTH, UI_HEIGHT), "SE Stop"))
		{
			SoundManager.StopSE();
		}
        y += UI_HEIGHT;


        y += UI_HEIGHT;
		GUI.Label(new Rect(x, y + UI_MARGIN, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "  BGM No   | " + m_bgm_no);
		y += UI_HEIGHT;

		delta = -10;
		if (GUI.Button(new Rect(x + UI_WIDTH * 0, y, UI_WIDTH, UI_HEIGHT), delta.ToString()))
			m_bgm_no += delta;
		delta = -1;
		if (GUI.Button(new Rect(x + UI_WIDTH * 1, y, UI_WIDTH, UI_HEIGHT), delta.ToString()))
			m_bgm_no += delta;
		delta = 1;
		if (GUI.Button(new Rect(x + UI_WIDTH * 2, y, UI_WIDTH, UI_HEIGHT), "+" + delta.ToString()))
			m_bgm_no += delta;
		delta = 10;
		if (GUI.Button(new Rect(x + UI_WIDTH * 3, y, UI_WIDTH, UI_HEIGHT), "+" + delta.ToString()))
			m_bgm_no += delta;

        if (m_bgm_no < 0)
        {
            m_bgm_no = 0;
        }

        y += UI_HEIGHT;
        se_name = SoundManager.GetBGMFileName(m_bgm_no);
		GUI.Label(new Rect(x, y + UI_MARGIN, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "  BGM Name | " + se_name);
		y += UI_HEIGHT;
		if (GUI.Button(new Rect(x, y, UI_WIDTH, UI_HEIGHT), "BGM Play"))
		{
            string se_path = Application.dataPath + "/Resources/" + CSoundData.BGMDirectory + se_name + ".bytes";
            if (File.Exists(se_path))
            {
                SoundManager.PlayBGM(m_bgm_no);
            }
            else
            {
                Debug.Log("###file not found : " + se_path);
            }
		}
		if (GUI.Button(new Rect(x + UI_WIDTH, y, UI_WIDTH, UI_HEIGHT), "BGM Stop"))
		{
			SoundManager.StopBGM();
		}
	}
}
#endif //!ENABLE_IL2CPP
