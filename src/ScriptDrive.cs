/*
 * Loads a bar-separated script table and a comma-separated action table from Unity resources into
 * string grids, indexes their labels, and drives them frame by frame. The constructor reads both
 * tables, builds the debug monitors and one ActionVM per actor slot over the action table, and
 * SetUp later creates the three message windows that Update and UpdateTouch index. Update reads
 * menu, touch and pad input and lets KeySence switch run modes or move a selection. In RunEvent it
 * then steps the script and actions while auto-advance is on. Reload and instant-load methods
 * replace or extend the tables at run time, keeping label indices and breakpoint flags sized to
 * the current row count.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 会話・演出シコーイを動かすスクリプトのパース・実行を受け持つ。
/// </summary>
public partial class ScriptDrive
{
	/// <summary>
	/// スクリプトにより共有される変数郡。
	/// </summary>
	public ScriptSettings data;

	/// <summary>
	/// アクションマネージャの初期化が完了しているかどうか
	/// </summary>
	public bool alreadySetup;

	/// <summary>
	/// 何もイベントが実行されていない状態
	/// </summary>
	private const int Ready = 0;

	/// <summary>
	/// ウエイトしているだけの状態
	/// </summary>
	private const int Waiting = 1;

	/// <summary>
	/// メッセージ表示中の状態
	/// </summary>
	private const int InMessage = 2;

	/// <summary>
	/// ページウエイトしている状態
	/// </summary>
	private const int InPause = 3;

	/// <summary>
	/// 選択待ちである状態
	/// </summary>
	private const int InSelect = 4;

	/// <summary>
	/// WindowBox機能展開動作中の状態
	/// </summary>
	private const int InTboxOpen = 5;

	/// <summary>大会用</summary>
	public ScriptDrive.T_STATE tournamentState;

	/// <summary>
	/// イベントの進行状態。
	/// </summary>
	private int status;

	/// <summary>
	/// 現在イベントが実行されているかどうか
	/// </summary>
	public bool eventCall;

	/// <summary>
	/// スクリプト
	/// </summary>
	private string[,] r3script;

	/// <summary>
	/// スクリプトの最大行数
	/// </summary>
	private int maxScriptRow;

	/// <summary>
	/// スクリプトの列数
	/// </summary>
	private const int maxScriptColumn = 4;

	/// <summary>
	/// スクリプトのプログラムカウンタ
	/// </summary>
	private int currentIndex;

	/// <summary>
	/// スクリプトのプログラムカウンタ
	/// </summary>
	public int programCounter;

	public bool proceed;

	/// <summary>
	/// デバッグエディタのブレイクポイント
	/// </summary>
	private bool[] r3scriptBreakPoint;

	/// <summary>
	/// スクリプトのヘッダ行数
	/// </summary>
	private const int headerLine = 2;

	/// <summary>
	/// 演出
	/// </summary>
	private string[,] r3action;

	/// <summary>
	/// 演出の最大行数
	/// </summary>
	private int maxActionRow;

	/// <summary>
	/// 演出の列数
	/// </summary>
	public const int maxActionColumn = 6;

	/// <summary>
	/// デバッグエディタに表示してるシコーイ
	/// </summary>
	public SourceCodeMonitor sourceMonitor;

	/// <summary>
	/// デバッグエディタに表示してるメモリ
	/// </summary>
	public SourceCodeMonitor memoryMonitor;

	/// <summary>
	/// デバッグエディタに表示している音
	/// </summary>
	public SourceCodeMonitor soundMonitor;

	/// <summary>
	/// デバッグエディタに表示しているNPC
	/// </summary>
	public SourceCodeMonitor npcMonitor;

	/// <summary>
	/// デバッグエディタに表示している配置物
	/// </summary>
	public SourceCodeMonitor mapObjMonitor;

	/// <summary>
	/// Maps each lowercased script label to the row of its first occurrence; ParseScript skips
	/// names already present, and InstantLoadScriptFile overwrites entries so they point at
	/// injected rows.
	/// </summary>
	private Dictionary<string, int> m_script_label = new Dictionary<string, int>();

	/// <summary>
	/// Maps each action label, in the case it has in the file, to the row of its first occurrence
	/// in r3action; ReloadActionFile empties and refills it.
	/// </summary>
	public Dictionary<string, int> m_action_label = new Dictionary<string, int>();

	private const int ScriptLabelButtonMax = 20;

	private Vector2 listScrollPosition = Vector2.zero;

	/// <summary>
	/// シコーイーのラベル配列数
	/// </summary>
	private const int ScriptLabelListMax = 300;

	private string userInputEventLabel = string.Empty;

	private string userInputFlagLabel = string.Empty;

	private string userInputFlagValue = string.Empty;

	private int userInputFlagIndex;

	/// <summary>
	/// Frames left before up or down may move the selection again; KeySence sets it to 6, the value
	/// of KeyDelayWait, and counts it down to 0 on every call.
	/// </summary>
	private int keyDelay;

	private const int KeyDelayWait = 6;

	/// <summary>タッチエンド時のNPCのIndex（-1は無効）</summary>
	public int triggerNpc = -1;

	public int opponentNo;

	private bool lastCommandIsMessage;

	/// <summary>
	/// Pad value from the previous Update, kept beside currentPadInput by UpdatePad so the two
	/// frames can be compared.
	/// </summary>
	private int lastPadInput;

	private int currentPadInput;

	/// <summary>
	/// フェードオンかどうか。
	/// </summary>
	public bool faderOn;

	/// <summary>
	/// FaderInかどうか。falseの場合はFaderOut。
	/// </summary>
	public bool fadeIn;

	/// <summary>
	/// フェードアウトかどうか。falseの場合はフェードイン。
	/// </summary>
	public bool fadeOut;

	/// <summary>
	/// フェードアウトし終わってフェードインするかどうか。
	/// </summary>
	public bool fadeOutIn;

	/// <summary>
	/// フェーダーのアルファ値（0～1）。
	/// </summary>
	public float faderAlpha;

	private float faderTimeElapsed;

	/// <summary>
	/// スクリプトエンジンでフェーダーアルファ値を変化させるときの制限時間。
	/// </summary>
	private float faderTimeFrame = 0.033333335f;

	private string[] scriptLabelString;

	private int[] scriptLabelIndex;

	public string currentScriptLabel = string.Empty;

	/// <summary>
	/// Counts every unpaused Update and wraps to 0 after passing 999999.
	/// </summary>
	public long realFrameCount;

	/// <summary>
	/// Counts only Updates that auto-step while eventCall is set, and wraps like realFrameCount.
	/// </summary>
	public long virtualFrameCount;

	public bool autoProceed;

	/// <summary>
	/// Makes Update step the script as autoProceed does; Update clears it as soon as Process1Step
	/// returns true, so it lasts only until that step.
	/// </summary>
	public bool autoUntilNextCommand;

	private int waitCounter = -1;

	/// <summary>
	/// While positive and auto-advance is on, Update calls WaitAndEventEnd before stepping; Clear
	/// resets it to 0.
	/// </summary>
	private int endWaitCounter;

	private string currentCommand = string.Empty;

	/// <summary>
	/// 現在プログラム実行中のノードの値列。
	/// </summary>
	private string[] currentParameter;

	/// <summary>
	/// 現在処理中のメッセージ本文。
	/// </summary>
	private string currentMessage = string.Empty;

	/// <summary>
	/// 直近にスクリプト実行のきっかけとなったラベル名。
	/// </summary>
	public string currentLabel = string.Empty;

	private string gotoLabel = string.Empty;

	/// <summary>
	/// @callで戻るべき要素を位置を返す場合に使うインデックス。
	/// </summary>
	private Stack<int> indexStack;

	/// <summary>
	/// @callで戻るべき位置を返す場合に使うアドレス。
	/// </summary>
	private Stack<int> addressStack;

	/// <summary>
	/// @waitコマンド中のフレーム数を保持するスタック。
	/// </summary>
	private Stack<int> waitStack;

	/// <summary>
	/// @call,@gotoなどでラベル移動する際の直前ラベル名を保持するスタック。
	/// </summary>
	public Stack<string> labelStack;

	/// <summary>
	/// 名前テーブル用リスト（シコーイのcharNoと合わせるために）。
	/// </summary>
	public List<string> characterNameTable = new List<string>();

	/// <summary>最大キャラ数</summary>
	private const int MaxR3Actor = 64;

	/// <summary>
	/// 演出オブジェクト。
	/// </summary>
	public ActionVM[] r3Actor;

	/// <summary>
	/// キャラクタ名テーブルの要素数。
	/// </summary>
	public int maxCharacterNameTable;

	public bool shakeSwitch;

	public int shakeCounter;

	public int shakeDir;

	public int shakeInterval = 1;

	public int shakeValue;

	public Vector3 c_pos_cur = new Vector3();

	/// <summary>
	/// Read from Camera.main when the object is constructed, so a main camera must exist by then;
	/// Clear turns shaking off and moves the camera back here.
	/// </summary>
	public Vector3 c_pos_org = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);

	public bool m_act_now;

	public bool m_inc_pc;

	public int m_selectLine;

	public int m_input;

	private bool m_isDoubleTapStart;

	private int m_doubleTapCount;

	public MassageCursor m_massageCursor;

	private const int CURSOR_OFFSET_X = 25;

	private const int CURSOR_OFFSET_Y = 0;

	private string staffManagerial = string.Empty;

	private int[] variableNums = new int[10];

	private bool isCameraControl;

	private bool isStaffRollCam;

	private ScriptDrive.StaffRollState staffRollState;

	private bool isEndingStaffTextVisible;

	private int staffRollBeginIdx;

	private int staffRollEndIdx;

	private string[] staffName;

	private ScriptDrive.FadeState fadeState;

	private ScriptDrive.FlashState flashState;

	private int originFldPriority;

	private ScriptDrive.ShineState shineState;

	private Color32[] defaultPalette;

	private Color32[] targetPalette;

	private Color32 shinePalette = new Color32(5, 5, 5, 0);

	private string nextBoss = string.Empty;

	private bool isEndSelectNoCancel;

	public bool formationOn = true;

	public bool areaMapControl;

	public bool areaMapNameControl;

	private readonly string[] headTatFakeName = new string[]
	{
		"she",
		"mil",
		"can",
		"cre",
		"sou",
		"bav",
		"ecl",
		"tar"
	};

	private readonly string[] headHeroName = new string[]
	{
		"jul",
		"ell",
		"sar",
		"tho",
		"kha",
		"mik",
		"kat",
		"mon"
	};

	private readonly string[] name_flagName_bitNum_chk = new string[]
	{
		"kha",
		"mik",
		"mon",
		"kat",
		"jul",
		"ell",
		"sar",
		"tho",
		"pau",
		"lim",
		"tru",
		"mus",
		"leo",
		"lad",
		"tib",
		"war",
		"und",
		"zhi",
		"her",
		"ful",
		"cha",
		"bar",
		"tat",
		"yan",
		"peo",
		"bos",
		"ruk",
		"fro",
		"bai",
		"nor",
		"bla",
		string.Empty
	};

	private bool nextLabelisGoto;

	private float s_x;

	private float s_y;

	private float e_x;

	private float e_y;

	private float c_x;

	private float c_y;

	private int frameCount;

	private const int CharacterNoMonica = 0;

	private const int CharacterNoJulian = 1;

	private const int CharacterNoThomas = 3;

	private const int CharacterNoMikael = 2;

	private const int CharacterNoSarah = 5;

	private const int CharacterNoEllen = 4;

	private const int CharacterNoHalid = 6;

	private const int CharacterNoKatarina = 7;

	private int lerpframe;

	private static string[] s_shop_name;

	private static string[] s_art_shop_name;

	private static string[] s_strong_art_shop_name;

	private static string[] s_masscombat_name;

	private static string[] s_trade_name;

	public static Dictionary<string, int> s_bgm_name;

	public static Dictionary<string, string> s_se_name;

	private int currentSpeaker;

	public string lastPlayBGMname = string.Empty;

	private string lastPlaySEname = string.Empty;

	private int nextFukidashiDir;

	private int nextShippoDir;

	private const int FukidashiNone = 0;

	private const int FukidashiUp = 1;

	private const int FukidashiDown = 2;

	private const int FukidashiLeft = 3;

	private const int FukidashiRight = 4;

	private const int FukidashiOnCase = 5;

	private const int ShippoNone = 0;

	private const int ShippoRight = 1;

	private const int ShippoLeft = 2;

	public const int WinsizeLWidth = 510;

	public const int WinsizeMWidth = 330;

	public const int WinsizeSWidth = 270;

	private const int WinsizeLRow = 4;

	private const int WinsizeMRow = 3;

	private const int WinsizeSRow = 1;

	private const int WinsizeMaxRow = 24;

	private const int WinposSpeaker = 0;

	private const int WinposCenter = 1;

	private const int WinposLeft = 2;

	private const int WinposRight = 3;

	private const int WinposUpper = 2;

	private const int WinposMiddle = 1;

	private const int WinposLower = 3;

	public int nextWinDotWidth = 510;

	public int nextWinRow = 4;

	public bool messageFrame = true;

	private int nextWinPosX;

	private int nextWinPosY;

	public MessageWindow[] messageWindow;

	public const int WinIndexMain = 0;

	public const int WinIndexOpponent = 1;

	public const int WinIndexAlert = 2;

	/// <summary>
	/// Index into messageWindow of the window that touch selection and MoveWindowByNPC act on: 0
	/// main, 1 opponent, 2 alert, as the WinIndex constants give.
	/// </summary>
	public int currentWinIndex;

	/// <summary>
	/// Frames the alert stays up; Update counts it down and clears GameCore.m_window[2] when it
	/// reaches 0.
	/// </summary>
	public int alertDisplayCount;

	public bool moveWindow;

	public bool movePause;

	private string loadedScriptFile = string.Empty;

	private string loadedActionFile = string.Empty;

	/// <summary>
	/// Holds up to four names, matching maxInstantScriptFile; the constructor fills every slot with
	/// an empty string.
	/// </summary>
	private string[] loadedInstantScriptFile;

	private int countInstantScriptFile;

	private const int maxInstantScriptFile = 4;

	private bool resize;

	private const int ScreenSafeWidth = 710;

	private const int ScreenSafeLeft = 125;

	private const int ScreenSafeRight = 835;

	private const int UpperMessageOffset = 60;

	private const int LowerMessageOffset = 0;

	private Vector2 actionMonitorScrollPos = Vector2.zero;

	private bool messageCondition = true;

	private string[] scriptTouchName = new string[]
	{
		"script_text_00",
		"script_text_01",
		"script_text_02",
		"script_text_03",
		"script_text_04",
		"script_text_05",
		"script_text_06",
		"script_text_07",
		"script_text_08",
		"script_text_09",
		"script_text_10",
		"script_text_11",
		"script_text_12",
		"script_text_13"
	};

	private List<ScriptDrive.SelectRect> selectRect = new List<ScriptDrive.SelectRect>();

	private static int[] defOrIndef = new int[]
	{
		0,
		3
	};

	private static int[] articlePattern = new int[]
	{
		0,
		0,
		1,
		2,
		1,
		1,
		0,
		1,
		0,
		2,
		1,
		0,
		2,
		1,
		2,
		0,
		2,
		2,
		1,
		0,
		1,
		1,
		2,
		1,
		0,
		1,
		1,
		0,
		2,
		1
	};

	private static string[] articleList = new string[]
	{
		"a",
		"an",
		"their"
	};

	private List<ScriptDrive.StaffText> m_staff_list;

	private static int s_staff_scroll_speed = 150;

	private static int s_staff_scroll_pitch = 120;

	private static int s_staff_zoom_scale = 110;

	private static int s_staff_zoom_frame = 10;

	private static int s_staff_disp_frame = 90;

	private static int s_staff_fade_frame = 16;

	private static int s_staff_text_count = 6;

	private static float s_staff_text_size_s = 20f;

	private static float s_staff_text_size_l = 24f;

	/// <summary>
	/// Static, so it is shared by every instance; Clear sets it to null.
	/// </summary>
	private static CSVFile s_staff_list;

	public ScriptDrive()
	{
		this.data = new ScriptSettings();
		// The name table is read first; it writes to no monitor, so it can run before the monitors
		// exist.
		this.LoadCharacterNameData("r3script/r3charlist");

		this.indexStack = new Stack<int>();
		this.addressStack = new Stack<int>();
		this.labelStack = new Stack<string>();
		this.waitStack = new Stack<int>();
		// Both label arrays are sized 300, the value of ScriptLabelListMax.
		this.scriptLabelString = new string[300];
		this.scriptLabelIndex = new int[300];
		this.loadedInstantScriptFile = new string[4];
		for (int i = 0; i < 4; i++)
		{
			this.loadedInstantScriptFile[i] = string.Empty;
		}
		this.countInstantScriptFile = 0;
		// Six entries, the same count as maxActionColumn.
		this.currentParameter = new string[6];

		// The monitors are created before any file is parsed, since ParseScript and ParseAction
		// write header lines to memoryMonitor and InitBreakPoint hands its flags to sourceMonitor.
		this.sourceMonitor = new SourceCodeMonitor(768);
		this.sourceMonitor.pos.x = (float)(ScriptDebugSettings.GuideButtonWidth + ScriptDebugSettings.ScreenMergin * 2);
		this.sourceMonitor.pos.y = (float)ScriptDebugSettings.ScreenMergin;
		this.sourceMonitor.width = 320;
		this.sourceMonitor.height = 540 - ScriptDebugSettings.ScreenMergin * 2;
		this.sourceMonitor.breakPointOn = true;
		this.memoryMonitor = new SourceCodeMonitor(256);
		// memoryMonitor starts to the right of sourceMonitor plus three button widths and
		// stretches to x 960; its top sits three button heights below the margin.
		this.memoryMonitor.pos.x = this.sourceMonitor.pos.x + (float)this.sourceMonitor.width + (float)(ScriptDebugSettings.GuideButtonWidth * 3);
		this.memoryMonitor.pos.y = (float)(ScriptDebugSettings.ScreenMergin + ScriptDebugSettings.GuideButtonHeight * 3);
		this.memoryMonitor.width = 960 - (int)this.memoryMonitor.pos.x;
		this.memoryMonitor.height = 360 - (ScriptDebugSettings.ScreenMergin * 2 + ScriptDebugSettings.GuideButtonHeight * 3);
		this.npcMonitor = new SourceCodeMonitor(256);
		this.npcMonitor.pos.x = this.memoryMonitor.pos.x;
		// npcMonitor starts where memoryMonitor ends, at y 360 minus the margin, and with height
		// 180 minus the margin its bottom lands at 540 minus twice the margin.
		this.npcMonitor.pos.y = this.memoryMonitor.pos.y + (float)this.memoryMonitor.height;
		this.npcMonitor.width = this.memoryMonitor.width;
		this.npcMonitor.height = 180 - ScriptDebugSettings.ScreenMergin;
		this.mapObjMonitor = new SourceCodeMonitor(256);
		this.mapObjMonitor.pos.x = this.memoryMonitor.pos.x;
		// Its top is npcMonitor's top minus npcMonitor's height, (360 - margin) - (180 - margin) =
		// 180, so with the same height it spans y 180 to 360 minus the margin, the lower part of
		// memoryMonitor's band.
		this.mapObjMonitor.pos.y = this.npcMonitor.pos.y - (float)this.npcMonitor.height;
		this.mapObjMonitor.width = this.memoryMonitor.width;
		this.mapObjMonitor.height = this.npcMonitor.height;

		this.soundMonitor = new SourceCodeMonitor(2);
		this.soundMonitor.pos.x = this.sourceMonitor.pos.x + (float)(ScriptDebugSettings.GuideButtonWidth * 5);
		this.soundMonitor.pos.y = (float)(ScriptDebugSettings.ScreenMergin + ScriptDebugSettings.GuideButtonHeight * 18);
		this.soundMonitor.width = 548;
		this.soundMonitor.height = 540 - (ScriptDebugSettings.ScreenMergin * 2 + ScriptDebugSettings.GuideButtonHeight * 5);
		this.soundMonitor.fontRate = 2.0f;

		// スクリプトファイル読み込み
		TextAsset textScript = Resources.Load("r3script/r3script") as TextAsset;
		char[] split = new char[]
		{
			'\n'
		};
		// Splitting on '\n' alone gives one row per line, and a trailing newline adds a final
		// empty row that is still counted in maxScriptRow.
		string[] array = textScript.text.Split(split);
		// The text is already split into strings, so the asset is released before parsing.
		Resources.UnloadAsset(textScript);
		this.maxScriptRow = array.Length;
		this.r3script = new string[this.maxScriptRow, 4];
		// The row count includes the two header rows, which are stored in the grid like any other
		// row.
		this.ParseScript(array, ref this.r3script, this.maxScriptRow);
		// Breakpoint flags can only be sized once maxScriptRow is known.
		this.InitBreakPoint();

		// 演出ファイル読み込み
		TextAsset textAction = Resources.Load("r3script/r3action") as TextAsset;
		string[] array2 = textAction.text.Split(split);
		Resources.UnloadAsset(textAction);
		this.maxActionRow = array2.Length;
		this.r3action = new string[maxActionRow, 6];
		this.ParseAction(array2, ref this.r3action, maxActionRow);
		this.r3Actor = new ActionVM[MaxR3Actor];
		for (int j = 0; j < MaxR3Actor; j++)
		{
			// Every actor slot gets its own ActionVM, built with its slot index from the same
			// action table and row count.
			this.r3Actor[j] = new ActionVM(j, ref this.r3action, this.maxActionRow);
		}

		EventUtil.SetUp();

		this.realFrameCount = 0L;
		this.virtualFrameCount = 0L;
		// Windows are created only by SetUp, which sets this flag to true.
		this.alreadySetup = false;
	}

	private int GetBgLayerIdx(string name)
	{
		// Returns the index of the first background layer whose m_name equals name exactly, or -1
		// when no layer matches.
		int result = -1;
		BgMap.Layer[] m_layers = GameCore.m_field.m_bg.m_layers;
		for (int i = 0; i < m_layers.Length; i++)
		{
			if (m_layers[i].m_name == name)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// スクリプトアクションマネージャの初期化を行う。
	/// </summary>
	public void SetUp()
	{
		// メッセージウィンドウの初期化
		this.messageWindow = new MessageWindow[3];

		// メインウィンドウ
		this.messageWindow[0] = new MessageWindow(24);
		// Each window is built with 24, the value of WinsizeMaxRow, and initialised before the
		// next; indices 0, 1 and 2 match WinIndexMain, WinIndexOpponent and WinIndexAlert.
		this.InitMessageWindow(0);

		// 対戦相手
		this.messageWindow[1] = new MessageWindow(24);
		this.InitMessageWindow(1);

		// アラートウィンドウ
		this.messageWindow[2] = new MessageWindow(24);
		this.InitMessageWindow(2);

		// Update and UpdateTouch index messageWindow, so SetUp has to run before a RunEvent frame
		// or an open selection reaches them.
		this.alreadySetup = true;
	}

	/// <summary>
	/// メッセージウィンドウ，演出，キャラクタ行動等デモに関するスクリプトシステムをクリアする。
	/// </summary>
	public void Clear()
	{
		this.soundMonitor.Close();

		this.memoryMonitor.Write("Clear Message.", Color.red, Color.white);
		this.data.Clear();

		this.memoryMonitor.Write("Clear Memory.", Color.red, Color.white);
		this.memoryMonitor.Write("Clear Flags.", Color.red, Color.white);
		// Both counters return to 0, and status to 0, the Ready value, before ClearEvent,
		// ClearActor and CloseAllWindow reset the rest.
		this.programCounter = 0;
		this.currentIndex = 0;
		this.status = 0;
		this.eventCall = false;
		this.ClearEvent();
		this.ClearActor();
		this.CloseAllWindow();
		this.memoryMonitor.Write("Clear Character move.", Color.red, Color.white);
		this.realFrameCount = 0L;
		this.virtualFrameCount = 0L;
		this.endWaitCounter = 0;
		this.opponentNo = 0;
		this.currentSpeaker = 0;
		// -1 marks that no NPC was touched.
		this.triggerNpc = -1;
		GameCore.m_partyWork.init();
		GameCore.EventEnd();
		this.shakeSwitch = false;
		// Shaking is switched off on the line before, then the camera returns to the position
		// captured at construction.
		Camera.main.transform.position = this.c_pos_org;
		GameCore.m_field.Reset();
		this.m_inc_pc = false;
		this.m_isDoubleTapStart = false;
		this.lerpframe = 0;
		this.areaMapControl = false;
		this.nextFukidashiDir = 0;
		this.nextShippoDir = 0;
		// The staff list is static, so clearing it here affects every instance.
		ScriptDrive.s_staff_list = null;
	}

	/// <summary>
	/// ブレークポイントを初期化。
	/// </summary>
	private void InitBreakPoint()
	{
		// One flag per script row, all false; the array is rebuilt, so every breakpoint set before
		// a reload or instant load is lost.
		this.r3scriptBreakPoint = new bool[this.maxScriptRow];
		for (int i = 0; i < this.maxScriptRow; i++)
		{
			this.r3scriptBreakPoint[i] = false;
		}
		// sourceMonitor receives this array, so it has to be handed over again whenever the array
		// is replaced.
		this.sourceMonitor.SetSourceBreakPoint(ref this.r3scriptBreakPoint);
	}

	/// <summary>
	/// 名前テーブルを読み込む。
	/// </summary>
	public void LoadCharacterNameData(string path)
	{
		TextAsset textAsset = Resources.Load(path) as TextAsset;
		char[] separator = new char[]
		{
			'\n'
		};
		string[] array = textAsset.text.Split(separator);
		Resources.UnloadAsset(textAsset);
		// The first line and the last split piece are skipped: a file "hdr\nA,x\nB,y\n" splits
		// into four pieces, so the count is 2 and rows 1 and 2 add "x" and "y".
		this.maxCharacterNameTable = array.Length - 2;
		char[] separator2 = new char[]
		{
			','
		};
		for (int i = 0; i < this.maxCharacterNameTable; i++)
		{
			string[] array2 = array[i + 1].Split(separator2);
			// Only the second comma field is kept, so each row read must contain at least one
			// comma for array2[1] to exist.
			this.characterNameTable.Add(array2[1]);
		}
	}

	/// <summary>
	/// スクリプトを読み込み、ラベル、条件式、制御文、文字列のそれぞれのトークンに分解する。
	/// </summary>
	private void ParseScript(string[] r3scriptRowIn, ref string[,] r3scriptOut, int scriptRow)
	{
		// Each row is cut at its first three '|' only, so any further '|' stays inside column 3.
		char c = '|';
		string[] array = r3scriptRowIn[0].Split(new char[]
		{
			c
		});
		// The two header rows are echoed to memoryMonitor; each needs at least three '|' fields
		// for this indexing to succeed.
		this.memoryMonitor.Write(array[0] + " " + array[2]);
		array = r3scriptRowIn[1].Split(new char[]
		{
			c
		});
		this.memoryMonitor.Write(array[0] + " " + array[1]);
		this.memoryMonitor.Write(array[2]);
		// num advances in step with i, so input row i fills output row i.
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < scriptRow; i++)
		{
			num2 = r3scriptRowIn[num].IndexOf(c);
			if (num2 < 0)
			{
				// A row without '|' is only a label, stored in lower case, with the other three
				// columns empty.
				string text = r3scriptRowIn[num].ToLower();
				r3scriptOut[i, 0] = text;
				// Only the first row carrying a label name is registered; later duplicates stay in
				// the grid but are not reachable through m_script_label.
				if (text.Length > 0 && !this.m_script_label.ContainsKey(text))
				{
					this.m_script_label.Add(text, i);
				}
				r3scriptOut[i, 1] = string.Empty;
				r3scriptOut[i, 2] = string.Empty;
				r3scriptOut[i, 3] = string.Empty;
			}
			else
			{
				string text = r3scriptRowIn[num].Substring(0, num2).ToLower();
				r3scriptOut[i, 0] = text;
				if (text.Length > 0 && !this.m_script_label.ContainsKey(text))
				{
					this.m_script_label.Add(text, i);
				}
				// For "Start|@msg|a|b|c" the columns become "start", "@msg", "a" and "b|c".
				string text2 = r3scriptRowIn[num].Substring(num2 + 1);
				num2 = text2.IndexOf(c);
				if (num2 < 0)
				{
					// Missing columns are filled with empty strings, never left null.
					r3scriptOut[i, 1] = text2;
					r3scriptOut[i, 2] = string.Empty;
					r3scriptOut[i, 3] = string.Empty;
				}
				else
				{
					r3scriptOut[i, 1] = text2.Substring(0, num2);
					text2 = text2.Substring(num2 + 1);
					num2 = text2.IndexOf(c);
					if (num2 < 0)
					{
						r3scriptOut[i, 2] = text2;
						r3scriptOut[i, 3] = string.Empty;
					}
					else
					{
						r3scriptOut[i, 2] = text2.Substring(0, num2);
						r3scriptOut[i, 3] = text2.Substring(num2 + 1);
					}
				}
			}
			num++;
		}
	}

	/// <summary>
	/// 演出を読み込む。
	/// </summary>
	private void ParseAction(string[] actionRow, ref string[,] action, int maxRow)
	{
		// Header echo: row 0 needs at least two comma fields and row 1 at least three.
		string[] array = actionRow[0].Split(new char[]
		{
			','
		});
		string[] array2 = actionRow[1].Split(new char[]
		{
			','
		});
		this.memoryMonitor.Write(array[0]);
		this.memoryMonitor.Write(array[1] + " " + array2[1]);
		this.memoryMonitor.Write(array2[2]);
		int num = 0;
		for (int i = 0; i < maxRow; i++)
		{
			string[] array3 = actionRow[num].Split(new char[]
			{
				','
			});
			// Each row keeps its first six comma fields; shorter rows are padded with empty
			// strings and fields past the sixth are dropped, so "walk,1,2" gives "walk", "1", "2"
			// and three empty columns.
			for (int j = 0; j < 6; j++)
			{
				if (array3.Length > j)
				{
					action[i, j] = array3[j];
				}
				else
				{
					action[i, j] = string.Empty;
				}
			}
			// Unlike script labels, action labels keep their case; only the first row with a given
			// name is registered.
			if (action[i, 0].Length > 0 && !this.m_action_label.ContainsKey(action[i, 0]))
			{
				this.m_action_label.Add(action[i, 0], i);
			}
			num++;
		}
	}

	/// <summary>
	/// スクリプトファイルを読み直し、メモリ上のスクリプトを更新する。
	/// </summary>
	private void ReloadScriptFile(string path)
	{
		FileInfo fileInfo = new FileInfo(path);
		string s;
		// Any exception while opening or reading is logged and ends the method before the tables
		// are touched, so a failed reload keeps the current script.
		try
		{
			using (StreamReader streamReader = new StreamReader(fileInfo.OpenRead(), Encoding.UTF8))
			{
				s = streamReader.ReadToEnd();
				this.memoryMonitor.Write("Reloaded all scripts.", new Color(1f, 0.8f, 0.5f), Color.blue);
				this.memoryMonitor.Write(path, new Color(1f, 0.8f, 0.5f), Color.blue);
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log("File read error:" + ex);
			this.memoryMonitor.Write("Fail to load.", Color.red, Color.white);
			this.memoryMonitor.Write(path, Color.red, Color.white);
			return;
		}
		string[] scriptRowIn = s.Split(new char[]
		{
			'\n'
		});
		// On reload the whole table is replaced, and ParseScript only adds keys that are missing,
		// so the label indices from the previous load are dropped first.
		this.m_script_label.Clear();
		// The new table replaces the whole grid, so rows appended by InstantLoadScriptFile are
		// gone after a reload.
		this.maxScriptRow = scriptRowIn.Length;
		this.r3script = new string[this.maxScriptRow, 4];
		this.ParseScript(scriptRowIn, ref this.r3script, this.maxScriptRow);
		this.InitBreakPoint();
	}

	/// <summary>
	/// 演出ファイルを読み直し、メモリ上の演出データを更新する。
	/// </summary>
	/// <param name="path"></param>
	private void ReloadActionFile(string path)
	{
		FileInfo fileInfo = new FileInfo(path);
		string s;
		try
		{
			using (StreamReader streamReader = new StreamReader(fileInfo.OpenRead(), Encoding.UTF8))
			{
				s = streamReader.ReadToEnd();
				this.memoryMonitor.Write("Reloaded move data.", new Color(1f, 0.8f, 0.5f), Color.blue);
				this.memoryMonitor.Write(path, new Color(1f, 0.8f, 0.5f), Color.blue);
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log("File read error:" + ex);
			this.memoryMonitor.Write("Fail to load.", Color.red, Color.white);
			this.memoryMonitor.Write(path, Color.red, Color.white);
			return;
		}
		string[] actionRow = s.Split(new char[]
		{
			'\n'
		});
		// As with script reload, m_action_label is emptied before parsing, and the ActionVM
		// instances are rebuilt on the new table and row count.
		this.m_action_label.Clear();
		this.maxActionRow = actionRow.Length;
		this.r3action = new string[this.maxActionRow, 6];
		this.ParseAction(actionRow, ref this.r3action, this.maxActionRow);
		// New ActionVM objects replace the old ones in every slot, so whatever state the previous
		// ones held is not carried over.
		for (int j = 0; j < MaxR3Actor; j++)
		{
			this.r3Actor[j] = new ActionVM(j, ref this.r3action, this.maxActionRow);
		}
	}

	/// <summary>
	/// スクリプトファイルを即時ロードする。
	/// </summary>
	/// <param name="path"></param>
	private void InstantLoadScriptFile(string path)
	{
		FileInfo fileInfo = new FileInfo(path);
		string s;
		// On a read failure the method returns with the script table, labels and breakpoints
		// unchanged.
		try
		{
			using (StreamReader streamReader = new StreamReader(fileInfo.OpenRead(), Encoding.UTF8))
			{
				s = streamReader.ReadToEnd();
				this.memoryMonitor.Write("Load instant script.", new Color(1f, 0.8f, 0.5f), Color.blue);
				this.memoryMonitor.Write(path, new Color(1f, 0.8f, 0.5f), Color.blue);
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log("File read error:" + ex);
			this.memoryMonitor.Write("Fail to load.", Color.red, Color.white);
			this.memoryMonitor.Write(path, Color.red, Color.white);
			return;
		}
		string[] scriptRowIn = s.Split(new char[]
		{
			'\n'
		});
		string[,] array;
		int num = scriptRowIn.Length;
		Debug.Log("maxRow" + num);
		array = new string[num, 4];
		// The injected file is parsed on its own; ParseScript adds its unseen labels to
		// m_script_label with indices local to this file, and the loop below moves them to their
		// combined positions.
		this.ParseScript(scriptRowIn, ref array, num);
		string[,] array2 = new string[this.maxScriptRow, 4];
		// The current table is copied so the duplicate marking works on the copy before it goes
		// into the combined grid.
		this.CopyScript(this.r3script, ref array2, 0, this.maxScriptRow);
		// Every existing row whose label equals a label of the injected file gets a ';' prefix, so
		// only the new definition keeps that name in the grid.
		this.DisableDuplicateLabel(array, ref array2, num, this.maxScriptRow);
		// Old rows come first, then injected rows: with 100 old rows and 10 new ones the grid has
		// 110, and injected row i lands at 100 + i.
		this.r3script = new string[this.maxScriptRow + num, 4];
		this.CopyScript(array2, ref this.r3script, 0, this.maxScriptRow);
		this.CopyScript(array, ref this.r3script, this.maxScriptRow, num);
		// Point the labels of the injected file at their rows in the combined table. Walking
		// backwards keeps the first occurrence within the injected file.
		for (int i = num - 1; i >= 0; i--)
		{
			string label = array[i, 0];
			if (label.Length > 0 && label != "breath script" && label != "data version")
			{
				this.m_script_label[label] = this.maxScriptRow + i;
			}
		}
		// maxScriptRow grows only after the label indices are set, since they use the old count as
		// their offset.
		this.maxScriptRow += num;
		this.InitBreakPoint();

		// ラベルを実行
		string text = this.r3script[this.maxScriptRow - num + 2, 0];
		this.SetEvent(text);
		// Setting RunEvent makes Update and KeySence treat the new event as running.
		ScriptSettings.mode = ScriptSettings.RunMode.RunEvent;
	}

	/// <summary>
	/// スクリプトの配列を受け取り、別のスクリプトの配列にコピーする。
	/// </summary>
	private void CopyScript(string[,] source, ref string[,] dest, int destBegin, int count)
	{
		// Source rows 0 to count-1 go to dest rows from destBegin on, four columns each; dest must
		// have at least destBegin + count rows.
		for (int i = 0; i < count; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				dest[destBegin + i, j] = source[i, j];
			}
		}
	}

	/// <summary>
	/// すでにあるスクリプトの中でラベルが被っているものを無効化する
	/// </summary>
	private void DisableDuplicateLabel(string[,] newscript, ref string[,] targetscript, int maxnew, int maxtarget)
	{
		// Empty names and the two header labels are skipped; each remaining new label is compared
		// with every target row, so all matching old rows are prefixed, not just the first.
		for (int i = 0; i < maxnew; i++)
		{
			if (newscript[i, 0] != string.Empty && newscript[i, 0] != "breath script" && newscript[i, 0] != "data version")
			{
				for (int j = 0; j < maxtarget; j++)
				{
					if (targetscript[j, 0] == newscript[i, 0])
					{
						targetscript[j, 0] = ";" + targetscript[j, 0];
					}
				}
			}
		}
	}

	/// <summary>
	/// キーボード操作を受け付ける。
	/// </summary>
	private void KeySence()
	{
		// Inputs are checked in a fixed order, and only the first that fires is handled in a call;
		// a tap outranks cancel, the arrows, space and up or down.
		if (IsKeyTap())
		{
			switch (ScriptSettings.mode)
			{
			case ScriptSettings.RunMode.None:
				ScriptSettings.mode = ScriptSettings.RunMode.InputEventLabel;
				break;
			case ScriptSettings.RunMode.InputEventLabel:
				break;
			case ScriptSettings.RunMode.RunEvent:
				this.ProcessTap();
				break;
			}
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow) || IsKeyCancel())
		{
			switch (ScriptSettings.mode)
			{
			case ScriptSettings.RunMode.None:
				break;
			case ScriptSettings.RunMode.InputEventLabel:
				ScriptSettings.mode = ScriptSettings.RunMode.None;
				break;
			case ScriptSettings.RunMode.RunEvent:
				// Status 4 is InSelect; cancel moves the selection to the bottom unless
				// isEndSelectNoCancel is set.
				if (this.status == 4 && !this.isEndSelectNoCancel)
				{
					this.SelectBottom();
				}
				break;
			}
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			switch (ScriptSettings.mode)
			{
			case ScriptSettings.RunMode.RunEvent:
				if (this.status == 4)
				{
					this.SelectLast2();
				}
				break;
			}
		}
		else if (Input.GetKeyDown(KeyCode.Space))
		{
			switch (ScriptSettings.mode)
			{
			case ScriptSettings.RunMode.None:
				ScriptSettings.mode = ScriptSettings.RunMode.InputEventLabel;
				break;
			case ScriptSettings.RunMode.InputEventLabel:
				break;
			case ScriptSettings.RunMode.RunEvent:
				// Shift with space runs until the next command; plain space acts as a tap.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					this.ProcessUntilNextCommand();
				}
				else
				{
					this.ProcessTap();
				}
				break;
			default:
				break;
			}
		}
		else if (IsKeyDown())
		{
			switch (ScriptSettings.mode)
			{
			case ScriptSettings.RunMode.None:
				ScriptSettings.mode = ScriptSettings.RunMode.InputEventLabel;
				break;
			case ScriptSettings.RunMode.InputEventLabel:
				break;
			case ScriptSettings.RunMode.RunEvent:
				// With keyDelay set to 6 and counted down at the end of each call, a held key
				// moves the selection once every 6 frames: 6 drops to 5 in the same call, reaches
				// 0 five calls later, and the sixth call after the move may move again.
				if (this.status == 4 && keyDelay <= 0)
				{
					this.SelectDown();
					this.keyDelay = 6;
				}
				break;
			}
		}
		else if (IsKeyUp())
		{
			switch (ScriptSettings.mode)
			{
			case ScriptSettings.RunMode.None:
				ScriptSettings.mode = ScriptSettings.RunMode.InputEventLabel;
				break;
			case ScriptSettings.RunMode.InputEventLabel:
				break;
			case ScriptSettings.RunMode.RunEvent:
				if (this.status == 4 && keyDelay <= 0)
				{
					this.SelectUp();
					this.keyDelay = 6;
				}
				break;
			}
		}
		// The countdown runs on every call, whichever branch fired, and stops at 0.
		this.keyDelay--;
		if (this.keyDelay < 0)
		{
			this.keyDelay = 0;
		}
	}

	public void Update()
	{
		// While paused nothing advances: no input, no stepping, no frame counts, shake or fade.
		if (GameCore.IsPause())
		{
			return;
		}
		// Input is gathered before KeySence so the touch and pad state for this frame are current
		// when keys are handled.
		this.m_input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
		this.UpdateTouch();
		this.UpdatePad();
		this.KeySence();

		// 演出再生中か
		switch (ScriptSettings.mode)
		{
		case ScriptSettings.RunMode.None:
			break;
		case ScriptSettings.RunMode.InputEventLabel:
			break;
		case ScriptSettings.RunMode.RunEvent:
		{
			// オート進行中か
			if (this.autoProceed || this.autoUntilNextCommand)
			{
				// ウエイト値が1以上あったら終了判定
				if (this.endWaitCounter > 0)
				{
					this.WaitAndEventEnd();
				}

				// 次のプログラムカウンタに進むか判定
				if (this.Process1Step())
				{
					this.autoUntilNextCommand = false;
				}
				// Actions advance on every auto frame, whether or not the script step returned
				// true.
				this.Process1Action();
				if (this.moveWindow)
				{
					this.MoveWindowByNPC(this.currentWinIndex, this.currentSpeaker);
				}
				this.soundMonitor.Fade();
				if (this.eventCall)
				{
					this.virtualFrameCount += 1L;
				}
			}
			// Windows animate on every RunEvent frame, even when auto-advance is off.
			this.UpdateWindow();
			break;
		}
		}

		this.realFrameCount += 1L;
		// Checked after incrementing, so the counter stays within 0 to 999999: 999999 becomes
		// 1000000 and resets to 0.
		if (this.realFrameCount > 999999L)
		{
			this.realFrameCount = 0L;
		}
		if (this.virtualFrameCount > 999999L)
		{
			this.virtualFrameCount = 0L;
		}
		this.UpdateShake();
		EventUtil.UpdateFade();

		// The alert is cleared only on the frame the count falls from 1 to 0; a count already at 0
		// does nothing.
		if (this.alertDisplayCount > 0)
		{
			this.alertDisplayCount--;
			if (this.alertDisplayCount <= 0)
			{
				this.alertDisplayCount = 0;
				GameCore.m_window[2].Clear();
			}
		}
	}

	// メッセージウィンドウの演出
	private void UpdateWindow()
	{
		for (int i = 0; i < messageWindow.Length; i++)
		{
			messageWindow[i].UpdateWindow();
		}
	}

	// メッセージウィンドウのすべての演出
	private void FlushWindow()
	{
		for (int i = 0; i < messageWindow.Length; i++)
		{
			messageWindow[i].FlushWindow();
		}
	}

	private void UpdatePad()
	{
		// The old value is saved before the read, so after the call lastPadInput holds the
		// previous frame's pad key.
		this.lastPadInput = this.currentPadInput;
		this.currentPadInput = GameCore.m_field.m_uifield.GetPadKey();
	}

	/// <summary>
	/// タッチ操作を受け付ける。
	/// </summary>
	private void UpdateTouch()
	{
		// Touches are handled only while a selection is open, status 4 being InSelect.
		if (this.status == 4)
		{
			string touchName = this.GetTouchName();
			int touchArrayIdx = this.GetTouchArrayIdx(touchName);
			// An index of -1 is ignored, and no sound plays for it.
			if (touchArrayIdx != -1)
			{
				SoundManager.PlaySE(Sound.getSeName(1, 17));
				// Touching the line that already has focus confirms it; touching another line only
				// moves focus, so a choice takes two touches unless it is already focused.
				if (touchArrayIdx == this.messageWindow[this.currentWinIndex].selectLine)
				{
					this.EndMessageWindowSelect(this.currentWinIndex);
					return;
				}
				this.messageWindow[this.currentWinIndex].selectLine = touchArrayIdx;
				this.messageWindow[this.currentWinIndex].SetFocus(this.messageWindow[this.currentWinIndex].selectBegin + this.messageWindow[this.currentWinIndex].selectLine);
			}
		}
	}
}
