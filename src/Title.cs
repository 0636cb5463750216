/*
 * Runs the title screen as a small state machine held in m_proc: 1 is the interactive menu, 2
 * waits for save data to load under a flashing message, and 0 passes straight to 1. Initialize
 * sets up the five option pictures, centres two of them, starts the title music and enters state
 * 1. SetWindow shows or hides options to match m_proc. In state 1, Update turns touches and keys
 * into cursor moves or a Decision, which opens the chosen menu with a fade; after 902 idle updates
 * the title exits to the opening.
 */
using System;
using UnityEngine;

internal class Title : MenuBase
{
	private enum WSA_PROC
	{
		CHK_SIGNIN,
		PRESS_KEY,
		CHK_MUA,
		MUA,
		SIGNIN,
		WAIT_SIGNIN,
		WAIT_STORAGE,
		WAIT_SYSTEM_LOAD,
		WAIT_LOAD,
		LOAD_COMMON_WORK,
		WAIT_COMMON_WORK,
		END
	}

	private const int SELECT_NEWGAME = 0;

	private const int SELECT_CONTINUE = 1;

	private const int SELECT_NETWORK = 2;

	private const int SELCT_NEWGAME_PLUS = 3;

	private const int SELECT_LICENCE = 4;

	private const int SELECT_UWP = 5;

	private const int CURSOR_NOT_VISIBLE_COUNT = 2;

	private const int DEMO_TIME = 900;

	private const int FLASH_TIME = 50;

	private const int NETFX_PROC = 0;

	private const int MAIN_PROC = 1;

	private const int LOAD_WAIT_PROC = 2;

	private int m_select;

	private int m_demoCount;

	private int m_proc;

	private int m_netfxProc;

	private int m_loadProc;

	private int m_flashCount;

	private int m_cursorNotVisibleCount;

	private string[] m_selectObjNameTable;

	private int[] m_selectTable;

	private MenuObjectTexture m_pic_newgame;

	private MenuObjectTexture m_pic_continue;

	private MenuObjectTexture m_pic_tusin;

	private MenuObjectTexture m_pic_license;

	private MenuObjectTexture m_pic_new_game_plus;

	private MenuObjectFont m_waitText;

	public Title(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "title";
		// The touch list and m_selectObjNameTable hold the same five names in the same order, so
		// m_select indexes both tables as well as m_selectTable.
		this.m_currentTouchList = new string[]
		{
			"pic_newgame",
			"pic_continue",
			"pic_tusin",
			"pic_new_game_plus",
			"pic_license"
		};
		this.m_selectObjNameTable = new string[]
		{
			"pic_newgame",
			"pic_continue",
			"pic_tusin",
			"pic_new_game_plus",
			"pic_license"
		};
		this.m_selectTable = new int[]
		{
			0,
			1,
			2,
			3,
			4
		};
		// The cursor starts on Continue (1) when any save exists and on New Game (0) otherwise;
		// LoadWait repeats this choice.
		if (SaveData.m_saveDataNum > 0)
		{
			this.m_select = 1;
		}
		else
		{
			this.m_select = 0;
		}
		this.m_isAutoCursor = false;
	}

	protected override void Initialize()
	{
		this.m_menuManager.ChangeWall("menu/wallpaper/title_back.png");
		this.m_pic_newgame = base.GetMenuObjectTexture("pic_newgame");
		this.m_pic_continue = base.GetMenuObjectTexture("pic_continue");
		this.m_pic_tusin = base.GetMenuObjectTexture("pic_tusin");
		this.m_pic_license = base.GetMenuObjectTexture("pic_license");
		this.m_pic_new_game_plus = base.GetMenuObjectTexture("pic_new_game_plus");
		this.m_waitText = new MenuObjectFont("mttxt_n", new Rect(0f, 0f, 232.95f, 27.95f), string.Empty);
		this.m_waitText.position = new Vector3(0f, -131.92f);
		this.m_waitText.SetColor(1);
		this.m_waitText.SetBasePoint(BasePointType.CENTER);
		this.m_waitText.SetAlpha(0f);
		this.m_menuWindow.AddMenuObject(this.m_waitText);
		if (GameCore.m_userProfile.language == 0)
		{
			this.m_pic_tusin.ChangeTexture("menu/menu/setting.png", true);
			this.m_pic_tusin.SetScale(0.75f);
		}
		else
		{
			this.m_pic_tusin.ChangeTexture("menu/menu/setting_EN.png", true);
			this.m_pic_tusin.SetScale(0.7f);
		}
		this.m_pic_tusin.RegisterTouchList(true, 0);
		this.m_pic_license.ChangeTexture("menu/menu/license.png", true);
		this.m_pic_license.SetScale(0.5f);
		this.m_pic_new_game_plus.ChangeTexture("menu/menu/new_game_plus.png", true);
		this.m_pic_new_game_plus.SetScale(0.5f);
		int drawWidth = ScreenCtrl.m_DrawWidth;
		int drawHeight = ScreenCtrl.m_DrawHeight;
		// Fits a 960 by 540 layout to the draw area: num2 scales the height to 540 and num is the
		// scaled width over 960, capped at 1. At 1440x1080, num2 = 0.5 and num = 0.75, so the
		// picture centres at 360 minus half its width; at 2560x1080, num = 1.33 is capped to 1,
		// giving 480.
		float num = 1f;
		float num2 = 1f;
		if (drawHeight > 0)
		{
			num2 = 540f / (float)drawHeight;
		}
		if (drawWidth > 0)
		{
			num = (float)drawWidth * num2 / 960f;
		}
		num = ((num <= 1f) ? num : 1f);
		base.FbxObjSetX(this.m_pic_license, 960f * num * 0.5f - this.m_pic_license.width * 0.5f);
		base.FbxObjSetX(this.m_pic_new_game_plus, 960f * num * 0.5f - this.m_pic_new_game_plus.width * 0.5f);
		this.m_pic_license.RegisterTouchList(true, 0);
		this.m_pic_new_game_plus.RegisterTouchList(true, 0);
		this.m_demoCount = 0;
		SoundManager.PlayBGM(44);
		// Keeps the cursor hidden for two Update calls; Update shows it when this countdown
		// reaches zero.
		this.m_cursorNotVisibleCount = 2;
		this.m_cursorObj.SetIsTargetObjVisible(false);
		this.m_flashCount = 0;
		this.m_loadProc = 0;
		this.m_proc = 1;
		this.SetWindow();
		this.m_cursorObj.SetCursorVisible(false, 0);
	}

	protected override void Release()
	{
		// Turns back on the target-object visibility that Initialize switched off.
		this.m_cursorObj.SetIsTargetObjVisible(true);
	}

	protected override void Update()
	{
		if (this.m_cursorNotVisibleCount > 0)
		{
			if (--this.m_cursorNotVisibleCount == 0)
			{
				this.m_cursorObj.SetCursorVisible(true, 0);
			}
		}
		// States 0 and 2 return early, skipping input and the idle counter.
		if (this.m_proc == 0)
		{
			this.FuncNetFx();
			return;
		}
		if (this.m_proc == 2)
		{
			this.LoadWait();
			return;
		}
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_up.Length > 0)
		{
			this.m_demoCount = 0;
			this.SetSelectObject(button_name_touch_up, true, true);
			// When CursorTouch returns true the touch counts as a decision; otherwise only the
			// select sound plays.
			if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, button_name_touch_up))
			{
				this.Decision();
			}
			else
			{
				this.SEselect();
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				this.m_demoCount = 0;
				// 16 is the OK value (Sys.KEY_OK's value) and decides; other input goes to
				// CursorInput, and the highlight and sound update only when it returns true.
				if (menuInput != 16)
				{
					if (this.CursorInput(ref this.m_select, menuInput, 1, this.m_currentTouchList.Length, null))
					{
						this.SetSelectObject(this.m_selectObjNameTable[this.m_select], true, true);
						this.SEselect();
					}
				}
				else
				{
					this.Decision();
				}
			}
		}
		// A pause resets the idle counter before this update's increment, so the demo cannot start
		// while paused.
		if (GameCore.IsPause())
		{
			this.m_demoCount = 0;
		}
		int num;
		// The post-increment compares the old value, so with no input the exit fires on the 902nd
		// update after a reset (old value 901 > 900).
		this.m_demoCount = (num = this.m_demoCount) + 1;
		if (num > 900)
		{
			SoundManager.FadeStopBGM(1000);
			this.m_menuManager.MenuExit(GameCore.State.OPENNING, false, true);
		}
	}

	private void SetWindow()
	{
		MenuObjectTexture[] array = new MenuObjectTexture[]
		{
			this.m_pic_newgame,
			this.m_pic_continue,
			this.m_pic_tusin,
			this.m_pic_license,
			this.m_pic_new_game_plus
		};
		// States 0 and 2 hide every option, clear the cursor target and show the wait text; state
		// 1 does the reverse and highlights the option at m_select.
		if (this.m_proc == 0 || this.m_proc == 2)
		{
			for (int i = 0; i < array.Length; i++)
			{
				array[i].SetVisible(false);
			}
			this.m_cursorObj.SetCursor(null, 0, -1);
			this.m_waitText.SetVisible(true);
		}
		else if (this.m_proc == 1)
		{
			for (int j = 0; j < array.Length; j++)
			{
				array[j].SetVisible(true);
			}
			this.m_waitText.SetVisible(false);
			this.SetSelectObject(this.m_selectObjNameTable[this.m_select], true, true);
		}
	}

	private void LoadWait()
	{
		// Step 0 runs once to set the wait message; step 1 then polls each update until
		// SaveData.IsCurrentSaveLoad() turns false. m_loadProc goes back to 0 only in Initialize.
		switch (this.m_loadProc)
		{
		case 0:
			this.m_waitText.SetText(MenuListText.GetText(13, 1201, -1));
			this.m_loadProc = 1;
			break;
		case 1:
			if (!SaveData.IsCurrentSaveLoad())
			{
				this.m_proc = 1;
				if (SaveData.m_saveDataNum > 0)
				{
					this.m_select = 1;
				}
				else
				{
					this.m_select = 0;
				}
				this.SetWindow();
			}
			else
			{
				// The count cycles through 0 to 50, and alpha = sin(pi * count / 50) rises to 1 at
				// 25 and falls to 0 at 50, a pulse every 51 updates.
				if (++this.m_flashCount > 50)
				{
					this.m_flashCount = 0;
				}
				this.m_waitText.SetAlpha((float)Math.Sin(3.141592653589793 * ((float)this.m_flashCount / 50f)));
			}
			break;
		}
	}

	private void FuncNetFx()
	{
		// State 0 has no work of its own: it switches to the menu state and refreshes the window.
		this.m_proc = 1;
		this.SetWindow();
	}

	private void Decision()
	{
		// m_selectTable maps 0 to 4 onto themselves, so the cursor index picks the branch; each
		// listed branch plays the decision sound, queues the next menu and requests a fade.
		switch (this.m_selectTable[this.m_select])
		{
		case 0:
			this.SEkettei2();
			this.NextMenu(MENU_ID.TITLE_HANDOVER_TOP, false);
			this.m_menuManager.SetIsFadeChange(true, false);
			break;
		case 1:
			this.SEkettei2();
			this.NextMenu(MENU_ID.LOAD_SELECT, false);
			this.m_menuManager.SetIsFadeChange(true, false);
			break;
		case 2:
			this.SEkettei2();
			this.NextMenu(MENU_ID.CONFIG_COMMON, false);
			this.m_menuManager.SetIsFadeChange(true, false);
			break;
		case 3:
			this.SEkettei2();
			this.NextMenu(MENU_ID.TITLE_NEW_GAME_PLUS, false);
			this.m_menuManager.SetIsFadeChange(true, false);
			break;
		case 4:
			this.SEkettei2();
			this.NextMenu(MENU_ID.LICENCE, false);
			this.m_menuManager.SetIsFadeChange(true, false);
			break;
		default:
			// Any other value leaves for the field instead: music stops, slot 0 of _tsuikajun and
			// _narabi is set to 255, _party_number is zeroed, and then the scenario starts.
			this.SEkettei2();
			this.m_menuManager.MenuExit(GameCore.State.FIELD, true, false);
			SoundManager.StopBGM();
			GameCore.m_partyWork._tsuikajun[0] = byte.MaxValue;
			GameCore.m_partyWork._narabi[0] = byte.MaxValue;
			GameCore.m_partyWork._party_number = 0;
			GameCore.ScenarioStart();
			break;
		}
	}
}
