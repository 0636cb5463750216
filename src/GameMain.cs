/*
 * Boots the game under Unity and drives it each frame. Awake fixes the thread culture, turns
 * logging off, checks Steam, keeps an achievement manager alive across scenes and adds a black
 * clearing camera. Start picks the active scene, may switch to a background test level on the
 * "-bg" argument, sets frame pacing, initializes the subsystems in a fixed order and creates the
 * shared GameCore last. Update then runs input, windows and the core before flushing text and
 * swapping buffers, while the pause and quit hooks forward to the sound and window managers.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using static DebugMenu;

public class GameMain : MonoBehaviour
{
	ListBox m_listbox_map;
	ListBox m_listbox_btl_bg;
	ListBox m_listbox_chara;
	ListBox m_listbox_skill_pc;
	ListBox m_listbox_skill_mo;
	ListBox m_listbox_skill_jn;
	ListBox m_listbox_anim;
	ListBox m_listbox_effect;


	ListBox m_listbox_mons;
	ListBox m_listbox_mass_bg;
	ListBox m_listbox_chara_name;
	ListBox m_listbox_skill_name;
	ListBox m_listbox_spell_name;
	ListBox m_listbox_skill_eq;
	ListBox m_listbox_form_skill_name;
	ListBox m_listbox_spell_fusion_name;

	private string m_versionDate = "19/12/02";

	private SSObject m_eff = null;

	public SSObject			m_cur_ssobj = null;

	//nowloading
	private static SSObject	m_nowloading = null;
	static bool				m_disp_now_loading = false;
	public static bool		m_disable_now_loading = false;
	static float			m_load_t = 0;
	static int[]			m_load_tbl = new int[] { 0, 2, 4, 1 };
	static int				m_load_idx = 0;
	Material				m_test_mtl;

	private int				m_xx = 0;
	private bool			m_disp_pad = false;
	private bool			m_debug_xx = false;
	private List<Monster>	m_monster = new List<Monster>();
	private int				m_monster_pos_x = 480;
	private int				m_monster_pos_y = 370;
	private UT_FPS			m_fps = new UT_FPS();

	public int				framerate;
	public int				vsynccount;
	public int				m_debug_x = 0;
	public int				m_debug_y = 0;
	public float			m_eff_debug_num = 0;
	public Color			m_color = Color.white;
	public bool				m_test_overwrite = false;
	public int				m_test_y = 0;
	public static GameCore	m_core;

	/// <summary>
	/// Screens of the debug menu; the static m_menu_mode below starts at NONE.
	/// </summary>
	public enum MenuMode
	{
		NONE,
		TOP,
		CHARA_SELECT,
		MAP_SELECT,
		MAP_OFFSET,
		BTL_BG_SELECT,
		BTL_BG_SELECT_IN_BATTLE,
		MASS_BG_SELECT,
		WAZA_SELECT,
		SCRIPT_SELECT,
		EFFECT_SELECT,
		MONSTER_SELECT,
		OPTIONS,
		PARTY_SET,
		PARTY_CHARA_SET,
		DEBUG_MONITOR,
		ZAKO_BATTLE,
		EVENT_BATTLE,
		CHEAT_CODE,
		EDIT_BATTLE,
		BATTLE_TOP,
		BATTLE_INFOMATION,
		BATTLE_PARAM_EDIT,
		BATTLE_ACT_EDIT,
		BATTLE_TEST,
		BATTLE_BG_TEST,
		PARAM,
		PARAM_FLAGS,
		PARAM_RECORD_FLAGS,
		PARAM_EVENT,
		PARAM_BASIC,
		PARAM_ITEM,
		PARAM_SOUKO,
		PARAM_TBOX,
		PARAM_CHARA,
		EXIT,
		EXIT2,
		MASSCOMBAT_TEST,
		SKILL,
		SKILL_PC,
		SKILL_MO,
		SKILL_JN,
		SKILL_BAD_STATUS,

		BATTLE_NORMAL_OR_BOSS,

		DEVELOP,
		PV_SELECT,

		CHARA_SCALE,
		BATTLE_CHISOU,
		LEAN_SELECT,
		LEAN_SKILL_SEL_UNIT,
		LEAN_SPELL_SEL_UNIT,
		LEAN_SKILL_SEL_EQ_ID,
		LEAN_SPELL_SEL_EQ_ID,
		LEAN_FORM_SKILL,
		LEAN_SPELL_FUSION,
		LEAN_SKILL,
		LEAN_SPELL,
		PARAM_SET_SEL_UNIT,
		PARAM_SET,
		HERO_NAME_EDIT,
		TRADE_DEBUG,
		MASSCON_DEBUG,
		PARAM_MIKAEL,
		ACHIEVEMENT,
		SOUND,
	};

	public static	bool	isXboxOne = false;
	public			string	m_map_name;
	private			BgMap	m_btl_bg;
	public static	bool	DEBUG_CLOUD_DL_BREAK = false;
	private		    GS.Sprite	m_spr_4_3 = null;
	private		    int	 m_ptn_no = 0;
	private		    int	 m_anim_no = 0;

	public static MenuMode m_menu_mode = MenuMode.NONE;

	void Awake()
	{
		// Forcing en-US on both culture properties makes number and text formatting follow one
		// fixed rule on any OS locale, so a value such as "1.5" uses a dot as the decimal mark.
		var newCulture = new CultureInfo("en-US");
		Thread.CurrentThread.CurrentCulture   = newCulture;
		Thread.CurrentThread.CurrentUICulture = newCulture;

		// From here on the Unity logger is disabled, so the Debug.Log and Debug.LogError calls in
		// this class produce no output.
		Debug.unityLogger.logEnabled = false;

		DebugMenu.m_encount_off = false;

		if (!SteamManager.Initialized)
		{
			Debug.LogError("Failed to initialize SteamManager.");
		}
		// DontDestroyOnLoad keeps this new object alive when other scenes load.
		DontDestroyOnLoad(new GameObject().AddComponent<AchivementManager>());

		var requiredObj = new GameObject("ClearCamera");
		Camera clearCameraComponent = requiredObj.AddComponent<Camera>();
		clearCameraComponent.depth = -2; // Camera.mainのdepthは-1だから
		clearCameraComponent.clearFlags = CameraClearFlags.SolidColor;
		clearCameraComponent.backgroundColor = Color.black;
		// With a culling mask of 0 this camera draws no objects; it only fills the screen with
		// black before the main camera renders.
		clearCameraComponent.cullingMask = 0;
		clearCameraComponent.allowHDR = false;
		clearCameraComponent.useOcclusionCulling = false;
		clearCameraComponent.allowMSAA = false;
	}

	void Start()
	{
		SceneManager.SetActiveScene(SceneManager.GetSceneByName("Game"));

		// スレッドの優先度を設定しておかないと、お互いに、譲り合ってしまいロードに時間がかかってしまう
		Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.Normal;
		Debug.Log("###backgroundLoadingPriority : " + Application.backgroundLoadingPriority);

		// コマンドラインからの起動で場合わけ

		string[] cmdArgs = System.Environment.GetCommandLineArgs();
		// The first "-bg" argument loads the bg_test level and returns, which skips all remaining
		// setup below, including the creation of m_core.
		foreach (string arg in cmdArgs)
		{
			if (arg == "-bg")
			{
				Application.LoadLevel("bg_test");
				return;
			}
		}

		// The orthographic size is half the visible height in world units, so 270 shows 540 units
		// top to bottom.
		Camera.main.orthographicSize = 270;

		Application.targetFrameRate = framerate;
		// Unity ignores targetFrameRate while vSyncCount is above 0, so only Xbox One paces by
		// vsync; elsewhere vsync is 0 and framerate sets the pace.
		if (isXboxOne) {
			QualitySettings.vSyncCount = vsynccount;
		}
		else
		{
			QualitySettings.vSyncCount = 0;
		}

		SoundManager.Initialize();
		SoundManager.LoadResistSE("E_017.sab");
		SoundManager.LoadResistSE("E_005.sab");

		Util.Init();
		Util.file_regist_on_boot();

		Data.Init();
		BgMap.InitMapData();
		MapInfo.Init();

		InputManager.initialize();

		MenuListText.Initialize();

		VariableWindowManager.Initialize();

		EffectData.Init();

		PrivaRia.ErrorMess.init();

		// GameCore is built only after every subsystem above has been initialized.
		m_core = new GameCore();
	}

	void Update()
	{
		
		// Debug text is cleared at the start of each frame, so only strings added during this
		// frame are shown.
		ClearDebugStrings();

		// These inspector values are copied every frame, so edits made while the game runs take
		// effect at once.
		Util.m_debug_x  = m_debug_x;
		Util.m_debug_y  = m_debug_y;

		DebugMenu.m_color = m_color;
		DebugMenu.m_test_map_overwrite = m_test_overwrite;

		m_fps.Update(Time.deltaTime);

		SoundManager.Update();

		InputManager.update();
		VariableWindowManager.Update();

		// The core updates after input and windows, so it sees this frame's input state.
		m_core.Update();

		PrivaRia.ErrorMess.controll();
		Image.DelayDelete();
		// Text is flushed and the buffer swapped only after all updates have queued their drawing.
		GS.FlushText(false);
		GS.SwapBuffer();
	}

	/// <summary>
	/// The field object is loaded once, on the first call, and then updated and drawn on every
	/// call; the P, A and B keys step the pattern and animation counters with no bounds.
	/// </summary>
	void test()
	{
		if (g_fld == null)
		{
			g_fld = new FldObject();
			g_fld.Load("fld/sea_a01");
			g_fld.m_scale = new Vector3(18.0f, 18.0f, 18.0f);
			g_fld.m_rot = new Vector3(90,  0, 0);
		}
		if (g_fld != null)
		{
			g_fld.Update();
			g_fld.Draw();
		}
		
		if (Input.GetKeyDown(KeyCode.P)) { ++m_ptn_no; }
		if (Input.GetKeyDown(KeyCode.A)) { ++m_anim_no; }
		if (Input.GetKeyDown(KeyCode.B)) { --m_anim_no; }
	}

	public void OnPostRender()
	{
	}

	/// <summary>
	/// Returns whatever DebugMenu.DebugInput.AddItem reports for this rectangle and label.
	/// </summary>
	public bool Button(int x, int y, int w, int h, string str, bool repeat = false)
	{
		return DebugMenu.DebugInput.AddItem(x, y, w, h, str);
	}



	/// <summary>
	/// "OFF" takes index 0 and each CSV row adds its first cell after it, so row n lands at index
	/// n+1; a file with 3 rows gives 4 items.
	/// </summary>
	void InitEffectList(string fname)
	{
		CSVFile csv = new CSVFile();
		csv.Read(Util.fopen(fname), ',');

		m_listbox_effect = new ListBox();
		m_listbox_effect.AddItem("OFF");
		for (int row = 0; row < csv.m_nrow; row++)
		{
			m_listbox_effect.AddItem(csv.m_cells[row][0]);
		}
	}

	/// <summary>
	/// Uses the same layout as the effect list, read from etc/mass_combat.csv.
	/// </summary>
	void InitMassCombatList()
	{
		CSVFile csv = new CSVFile();
		csv.Read(Util.fopen("etc/mass_combat.csv"), ',');

		m_listbox_mass_bg = new ListBox();
		m_listbox_mass_bg.AddItem("OFF");
		for (int row = 0; row < csv.m_nrow; row++)
		{
			m_listbox_mass_bg.AddItem(csv.m_cells[row][0]);
		}
	}

	private void	OnApplicationPause(bool pauseStatus)//コントローラの電源を切ると帰って呼ばれるらしいんだけど呼ばれない。
	{
		// True pauses all sound; false resumes it.
		if (pauseStatus)
		{
			SoundManager.Pause();
		}
		else
		{
			SoundManager.Resume();
		}
	}

	//破棄。
	public void OnApplicationQuit()
	{
		SoundManager.Release();
		VariableWindowManager.Release();
	}


	private GsModel gmdl;
	//test
	private FldObject g_fld;
}
