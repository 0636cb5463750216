using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using Rewired;
using System.Diagnostics;
using Color = UnityEngine.Color32;

public class Util
{
	public	static ArcFile	m_arc_file;
	public	static float	m_debug_xf = 0f;
	public	static int	m_debug_x = 0;
	public	static int	m_debug_y = 0;
    public	const	int	Display_KEY_0	 = 0;
    public	const	int	Display_KEY_1	 = 1;
    public	const	int	Display_KEY_2	 = 2;
    public	const	int	Display_KEY_3	 = 3;
    public	const	int	Display_KEY_4	 = 4;
    public	const	int	Display_KEY_5	 = 5;
    public	const	int	Display_KEY_6	 = 6;
    public	const	int	Display_KEY_7	 = 7;
    public	const	int	Display_KEY_8	 = 8;
    public	const	int	Display_KEY_9	 = 9;
    public	const	int	Display_KEY_ASTERISK	 = 10;
    public	const	int	Display_KEY_POUND	 = 11;
    public	const	int	Display_KEY_LEFT	 = 16;
    public	const	int	Display_KEY_UP	 = 17;
    public	const	int	Display_KEY_RIGHT	 = 18;
    public	const	int	Display_KEY_DOWN	 = 19;
    public	const	int	Display_KEY_SELECT	 = 20;
	public	const	int	Display_KEY_SOFT1	 = 21;
	public	const	int	Display_KEY_SOFT2	 = 22;

	public static System.Diagnostics.Stopwatch	StopWatch = new System.Diagnostics.Stopwatch();

	public static void StartStopWatch()
	{
		StopWatch.Reset();
		StopWatch.Start();
	}
	public static string PrintStopWatch(string str = "", bool stop = true)
	{
		if (stop)  StopWatch.Stop();
		System.TimeSpan	ts = StopWatch.Elapsed;

		string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
		Debug.Log("<color=red>###" + str + elapsedTime + "</color>");

		return	elapsedTime;
	}

    public static int NextPow2(int x) {
        x--;
        x |= x >> 1;
        x |= x >> 2;
        x |= x >> 4;
        x |= x >> 8;
        x |= x >> 16;
        return x + 1;
    }
	// 初期化
	public static void Init()
	{
		m_arc_file = new ArcFile(Application.streamingAssetsPath + "/data");
        ShaderUtil.Init();
        GS.Init();
    }
	public static int[][] IntArray2(int n,int m)
	{
		int[][] ret = new int[n][];

		for (int i = 0; i < n; i++)		ret[i] = new int[m];
		return ret;
    }
	public static int[][][] IntArray3(int l, int n,int m)
	{
		int[][][] ret = new int[l][][];

		for (int i = 0; i < l; ++i) ret[i] = IntArray2(n,m);
		return ret;
	}

	// ファイルが存在するかチェック
	public static bool IsFileExists(string fname)
	{
		// データディレクトリチェック
		{
			string	path = Application.streamingAssetsPath + "/" + fname;
			if (File.Exists(path))
			{
				return	true;
			}
		}
		// 書庫ファイル
		if (m_arc_file.IsFileExist(fname)) return (true);

		return	false;
	}
	// データを開く
	public static Stream fopen(string fname)
	{
		if (IsFileExists(fname)) {
			Stream	fp;

			string	path = Application.streamingAssetsPath + "/" + fname;
			try
			{
				fp = new FileStream(path, FileMode.Open, FileAccess.Read);
			}
			catch
			{
				fp = m_arc_file.Open(fname);
			}
			return	fp;
		}
		return	null;
	}
	// データをstreamにして開く
	public static ArcFileStream OpenStream(string fname)
	{
		return	m_arc_file.OpenStream(fname);
	}
	// データをメモリに
	public static byte[] falloc(string fname)
	{
		if (m_regist_files.Contains(fname))
		{
			return	(byte[])m_regist_files[fname];
		}
		return	m_arc_file.ReadFile(fname);
	}
	// メモリにあるリソースを確保(フィールドだけ)
	public static void file_regist(string fname)
	{
		if (!m_regist_files.Contains(fname))
		{
			m_regist_file_size += m_arc_file.GetSize(fname);

			byte[]	data = falloc(fname);
			if (data != null)
			{
				m_regist_files[fname] = data;
			}
		}
	}
	// 起動時に読み込むデータ
	public static void file_regist_on_boot()
	{
		GameCore.InitUserProfile();

		Stream fin;
		string	fname = string.Empty;

		fname = "etc/regist_files.csv";

		fin = fopen(fname);
		if (fin != null)
		{ 
			CSVFile	csv = new CSVFile();
			csv.Read(fin, ',');
			for(int i = 0;i < csv.m_nrow;i++)
			{
				if (csv.m_cells[i][0].Length > 0)
				{
					fname = csv.m_cells[i][0];
					if (fname[0] == '*')
					{
						fname = fname.Substring(1);
						Texture2D	tex = LoadTexture(fname, false);
						m_regist_texture[Path.GetFileNameWithoutExtension(fname)] = tex;
						m_regist_texture2[tex] = true;
					}
					else
					{
						file_regist(csv.m_cells[i][0]);
					}
				}
			}
			Debug.Log("regist total:" + m_regist_file_size / 1024 + "K");
		}
	}
	//-------------------------------
	// ファイル書き込み
	//-------------------------------
	public static void WriteFile(string path,byte[] data)
	{
		FileStream	fp = new FileStream(path,FileMode.Create, FileAccess.Write);
		fp.Write(data,0,data.Length);
		fp.Close();
	}
	//-------------------------------
	// データ読み込み
	//-------------------------------
	public static void ReadData(string fname,byte[] buf)
	{
		Stream	fin = Util.fopen(fname);
		fin.Read(buf, 0, buf.Length);
		fin.Close();
	}
	//-------------------------------
	//文字列描画
	//-------------------------------
	public static void DrawString(int _x, int _y, string str, Color color)
	{
	}
	public static void SetFontSize(int size)
	{
	}

    public static int m_key;
    public static void SetKey(int key)
    {
        m_key = 1 << key;
    }
    public	static	int GetKeypadState()
    {
        int	i;
        int key = 0;

        int[]	bit_table = {
            Display_KEY_DOWN,Display_KEY_RIGHT,Display_KEY_LEFT,Display_KEY_UP,Display_KEY_SELECT,Display_KEY_SOFT2,Display_KEY_5,
            Display_KEY_SOFT1,Display_KEY_8,Display_KEY_9,Display_KEY_4,Display_KEY_6
        };
        string[]	key_table = {
            "Down",
            "Right",
            "Left",
            "Up",
            "Circle",
            "Cross",
            "Square",
            "Triangle",
            "Start",
            "Select",
            "LB",
            "RB"
        }; 

        if (m_key != 0)
        {
            key = m_key;
            m_key = 0;
        }
        for (i = 0; i < key_table.Length; i++)
        {
            if (Input.GetButton(key_table[i]))
            {
                key |= 1 << bit_table[i];
            }
        }
        float	th = 0.7f;
        float	x = Input.GetAxis("Horizontal");
        float	y = Input.GetAxis("Vertical");
        if (x > th)         key |= 1 << Display_KEY_RIGHT;
        else if (x < -th)   key |= 1 << Display_KEY_LEFT;
        if (y > th)         key |= 1 << Display_KEY_UP;
        else if (y < -th)   key |= 1 << Display_KEY_DOWN;
        if (key == -1)	key = 0;
        return	key;
    }

	public static Texture2D LoadTexture(string fname, bool async = false)
	{
		if (async)	return	LoadTextureASync(fname);
		return	LoadTexture(fname, null);
	}
	public static Texture2D LoadTexture(string fname, byte[] data)
	{
		Debug.Log("LoadTexture:" + fname);

		string	resource_name = Path.GetFileNameWithoutExtension(fname);
		if (m_regist_texture.Contains(resource_name))
		{
            return (Texture2D)m_regist_texture[resource_name];
		}
		else
		{
			TextureFormat	tex_fmt = TextureFormat.ARGB32;
			if (fname.IndexOf(".jpg") != -1)
			{
				tex_fmt = TextureFormat.RGB24;
			}
			Texture2D	tex = new Texture2D(2,2,tex_fmt,false);

			tex.name = resource_name;
			if (data == null)
			{
				data = falloc(fname);
			}
			if (data != null)
			{
				tex.LoadImage(data,true);
			}
			else
			{
				Debug.LogWarning("texture not found:" + fname);
			}

			return	tex;
		}
	}
	private class BackgroundLoadTexture : BackgroundFunc
	{
		public	Texture2D	m_tex;
		public	string		m_fname;
		public	byte[]		m_data;

		public BackgroundLoadTexture(Texture2D tex,string fname)
		{
			m_tex = tex;
			m_fname = fname;
		}
		private	void post_func(System.Object arg)
		{
			BackgroundLoadTexture	thread = (BackgroundLoadTexture)arg;

			if (thread.m_data != null)
			{
				thread.m_tex.LoadImage(thread.m_data,true);
			}
			else
			{
				Debug.LogWarning("texture not found:" + thread.m_fname);
			}
			End();
		}
		public override void main(System.Object arg)
		{
			BackgroundLoadTexture	thread = (BackgroundLoadTexture)arg;

			thread.m_data = falloc(thread.m_fname);
			Post(post_func);
		}
	}
	public static Texture2D LoadTextureASync(string fname)
	{
		Debug.Log("LoadTextureASync:" + fname);

		string	resource_name = Path.GetFileNameWithoutExtension(fname);
		if (m_regist_texture.Contains(resource_name))
		{
            return (Texture2D)m_regist_texture[resource_name];
		}
		else
		{
			TextureFormat	tex_fmt = TextureFormat.ARGB32;
			if (fname.IndexOf(".jpg") != -1)
			{
				tex_fmt = TextureFormat.RGB24;
			}
			Texture2D	tex = new Texture2D(2,2,tex_fmt,false);

			tex.name = resource_name;

			BackgroundLoadTexture	thread = new BackgroundLoadTexture(tex,fname);
			thread.Start();

			return	tex;
		}
	}
    //-------------------------------
    //ボタン(void Update()で更新~)
    //-------------------------------
    public class GuiButton : MonoBehaviour
    {
        public bool m_visible = true;
        public bool m_enable = true;
        public bool m_pressed;
        public GS.Sprite[] m_sprite;
        public int m_x;
        public int m_y;
        public int m_w;
        public int m_h;
        public int m_flip;
        private float m_time = 0;
        public void Init(string tex_normal, string tex_pressed, int x, int y, int flip)
        {
            m_sprite = new GS.Sprite[2];
            for (int i = 0; i < 2; i++)
            {
                m_sprite[i] = new GS.Sprite(false);
                m_sprite[i].Load(i == 0 ? tex_normal : tex_pressed);
                m_sprite[i].SetScale(0.5f);
                m_sprite[i].m_flip = flip;
				m_sprite[i].SetPriority(5998);
				m_sprite[i].SetDepthTest(UnityEngine.Rendering.CompareFunction.Always);
			}
            SetPos(x, y);
        }
		public void Init(int x,int y,int w,int h)
		{
			const int touch_priority = 0;
			InputManager.remove_touch_rect(this.name);
			InputManager.add_touch_rect(x, y, w, h, this.name, true, true, touch_priority);

            m_x = x;
            m_y = y;
            m_w = w;
            m_h = h;
        }
        public void SetVisible(bool sw)
        {
            m_visible = sw;
            InputManager.set_enable_touch(this.name, sw);
        }
        public void SetFlip(int flip)
        {
            m_sprite[0].m_flip = flip;
            m_sprite[1].m_flip = flip;
        }
        public void SetPos(int x, int y)
        {
            if (x < 0)  // 右寄せ
            {
                x = 960 - m_sprite[0].m_tex.width / 2 + x;
            }
			const int touch_priority = 0;
			InputManager.remove_touch_rect(this.name);
			InputManager.add_touch_rect(x, y, m_sprite[0].m_tex.width / 2, m_sprite[0].m_tex.height / 2, this.name, true,true,touch_priority);
            m_x = x;
            m_y = y;
        }
        public void Term()
        {
            InputManager.remove_touch_rect(this.name);
            Util.Destroy(this.gameObject);
        }
        public void StartAnim()
        {
            m_time = 0;
            m_pressed = true;
        }
        void Update()
        {
            if (m_enable && m_visible && !m_pressed)
            {
                if (InputManager.get_button_name_down() == name)    // 独自のID
                {
                    StartAnim();
                }
            }
            if (m_visible)
            {
                int ptn = 0;
                if (m_pressed)
                {
					if (InputManager.get_button_name_touch(0).Length <= 0)
					{
						m_pressed = false;
					}
					else
					{
						ptn = 1;
					}
                }
				if (m_sprite != null)
				{
					m_sprite[ptn].Draw(m_x, m_y);
				}
            }
        }
        void OnDestroy()
        {
            if (m_sprite != null)
            {
                foreach (GS.Sprite item in m_sprite)
                {
                    item.Term();
                }
                m_sprite = null;
            }
        }
    }
    public static GuiButton CreateRectButton(string btn_id, int x, int y, int w, int h, bool enable = true)
    {
        GameObject obj = new GameObject(btn_id);
        GuiButton button = obj.AddComponent<GuiButton>();

        button.Init(x, y, w,h);
        button.m_enable = enable;

        return button;
    }
	//-------------------------------
	//通常のボタンを作成 (void Update()の処理はGuiButtonの中に書いてるので凄く楽~)
	//-------------------------------
	public static GuiButton CreateGuiButton(string btn_id, string data_name, int x, int y, int flip, bool enable = true)
	{
        GameObject obj = new GameObject(btn_id);
        GuiButton button = obj.AddComponent<GuiButton>();

        string path = string.Empty;
        if (data_name[0] == '$')
        {
            path = "menu/btn/" + data_name.Substring(1);
        }
        else if(GameCore.m_userProfile.language == 0)  // 日本語
        {
            path = "menu/btn/" + data_name;
        }
        else	// 英語
        {
			path = "menu/btn_en/" + data_name;
        }

        button.Init(path + ".png", path + "_push.png", x, y, flip);
        button.m_enable = enable;

        return button;
    }
	//-------------------------------
	//使っていない資源を削除
	//-------------------------------
	public static void GC()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	public static void Dump(string name,Vector3 vec)
	{
		Debug.Log(name + "(" + vec.x + "," + vec.y + "," + vec.z + ")");
	}
	public static void Dump(string name,Vector2 vec)
	{
		Debug.Log(name + "(" + vec.x + "," + vec.y + ")");
	}
	public static void Dump(string name,Color vec)
	{
		Debug.Log(name + "(" + vec.r + "," + vec.g + "," + vec.b + "," + vec.a + ")");
	}
	public	static	int	m_regist_file_size = 0;
	public static void SceneChange(string name)
	{
        Application.LoadLevel(name);
		//指定外のオブジェクトをメモリから削除
		Resources.UnloadUnusedAssets();
	}
	public static void SceneAdd(string name)
	{
        Application.LoadLevelAdditive(name);
	}
	//-------------------------------
	//指定範囲に収まるフォントサイズを返す
	//-------------------------------
	public static int GetFontSize(string text, GUIStyle s,out Vector2 vec, int mode, int val)
	{
		int ret = 0;
		int width = Screen.width;
		int height = Screen.height;
		vec = Vector2.zero;
		
		if (mode == 0) width = val;
		else if (mode == 2) height = val;
		
		int fs;
		for(fs = 1;;fs++)
		{
			s.fontSize = fs;
			Vector2 v = s.CalcSize(new GUIContent(text));
			p("###" + fs + ":v.x=" + v.x + "   v.y=" + v.y);
			if (v.x < width && v.y < height)
			{
				ret = fs;
				vec = v;
			}
			else
			{
				break;
			}
		}
		return	ret;
	}
	public	static	void p(object msg)
	{
#if USE_DEBUGGER
		Debug.Log(msg);
#endif
	}

//--------------------------------------------------
/// <summary>UTF8の文字列をUTF16に変換する</summary>
//--------------------------------------------------
	public static string UTF8toUTF16( string utf8 )
	{
		byte[]		utf8Bytes  = Encoding.UTF8.GetBytes( utf8 );                               // UTF8で格納されたものをbyte配列として得る
		byte[]		utf16Bytes = Encoding.Convert( Encoding.UTF8, Encoding.Unicode, utf8Bytes ); // 上記のbyte配列をUTF8からUnicodeにコード変換
		return Encoding.Unicode.GetString( utf16Bytes );  
	}
	public	static	void	DestroyAllObj(GameObject obj)
	{
		for(int n = obj.transform.childCount-1;n >= 0;--n)
		{
			DestroyAllObj(obj.transform.GetChild(n).gameObject);
		}
		Destroy(obj);
	}
    public static void Destroy(GameObject obj)
    {
        MonoBehaviour.Destroy(obj);
    }
    public static void Destroy(UnityEngine.Object obj)
    {
        MonoBehaviour.DestroyImmediate(obj);
    }
    private static Hashtable m_regist_files = new Hashtable();
    private static Hashtable m_regist_texture = new Hashtable();
    private static Hashtable m_regist_texture2 = new Hashtable();
    public static void DumpTexture()
    {
    }
	public static void Destroy(Texture tex)
	{
        if (!m_regist_texture2.Contains(tex))
        {
            MonoBehaviour.DestroyImmediate(tex);
        }
	}
    public static int IntParse(string s)
    {
        int res = 0;
        if(!string.IsNullOrEmpty(s)){
            if (s[0] == '$')
                res = int.Parse(s.Substring(1), System.Globalization.NumberStyles.HexNumber);
            else
                res = int.Parse(s);
        }

        return res;
    }
	/// <summary>
	/// 画面右側で表示出来る最大のｘ座標を求める。
    /// dxは表示したい物体の半幅を指定する。
	/// </summary>
    public static int GetScreenRightPos(int dx)
    {
		return Screen.width * 540 / (Screen.height) - dx;
    }
}
