/*
 * Runs a two-step hero choice on the title screen: step 0 (m_proc 0) picks one of two rows, and
 * step 1 picks one of four characters. The four parallel lookup tables are indexed by
 * [m_select[0], character], so the row chosen first decides every name, portrait, age and job that
 * SetPage draws. ProceesOK advances the step. On the second confirm it writes the hero's name,
 * order and config into GameCore.m_partyWork and opens the name menu. ProceesCancel steps back or
 * leaves.
 */
using System;
using UnityEngine;

internal class MenuTitleChara : MenuBase
{
	private const int TOUCH_LAYER_SEX = 0;

	private const int TOUCH_LAYER_PLAYER = 1;

	private const int TOUCH_LAYER_NUM = 2;

	/// <summary>
	/// One cursor per step: [0] is the row (0 or 1) and [1] the character (0 to 3). m_proc picks
	/// which one input moves.
	/// </summary>
	private int[] m_select;

	private int m_proc;

	private string[] m_Name = new string[]
	{
		"mtxt_player_n_001",
		"mtxt_player_n_002",
		"mtxt_player_n_003",
		"mtxt_player_n_004"
	};

	private string[] m_Chara = new string[]
	{
		"chpic_1",
		"chpic_2",
		"chpic_3",
		"chpic_4"
	};

	private string[] m_Age = new string[]
	{
		"mtxt_cmd_n_001",
		"mtxt_cmd_n_002",
		"mtxt_cmd_n_003",
		"mtxt_cmd_n_004"
	};

	private string[] m_Job = new string[]
	{
		"mtxt_job_n_001",
		"mtxt_job_n_002",
		"mtxt_job_n_003",
		"mtxt_job_n_004"
	};

	/// <summary>
	/// Rows follow m_select[0] and columns the character slot. The value is the name text index
	/// and, minus one, the hero's order entry.
	/// </summary>
	private int[,] m_NameID = new int[,]
	{
		{
			1,
			4,
			6,
			5
		},
		{
			3,
			2,
			7,
			8
		}
	};

	/// <summary>
	/// Character ids for the portraits. The 108 at [1,3] matches the _looks value Initialize writes
	/// to player work 7.
	/// </summary>
	private int[,] m_CharaID = new int[,]
	{
		{
			1,
			3,
			2,
			6
		},
		{
			5,
			4,
			0,
			108
		}
	};

	private int[,] m_AgeID = new int[,]
	{
		{
			90,
			93,
			95,
			94
		},
		{
			92,
			91,
			96,
			97
		}
	};

	private int[,] m_JobID = new int[,]
	{
		{
			1,
			1,
			3,
			2
		},
		{
			1,
			1,
			4,
			5
		}
	};

	public MenuTitleChara(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "titlemenu0301";
		this.m_proc = 0;
		// Layer 0 holds the two row commands and layer 1 the four name fields; SetPage switches
		// between them.
		this.m_touchLists = new string[2][];
		this.m_touchLists[0] = new string[]
		{
			"mtxt_cmd_151",
			"mtxt_cmd_152"
		};
		this.m_touchLists[1] = new string[]
		{
			"mtxt_player_n_001",
			"mtxt_player_n_002",
			"mtxt_player_n_003",
			"mtxt_player_n_004"
		};
		this.m_select = new int[2];
	}

	~MenuTitleChara()
	{
	}

	protected override void Initialize()
	{
		this.SetPage();
		GameCore.m_playerWork[7]._looks = 108;
		this.SetSelectObject(this.m_currentTouchList[this.m_select[this.m_proc]], true, true);
		this.SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Update()
	{
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_up.Length > 0)
		{
			switch (button_name_touch_up)
			{
			case "btn_center":
				this.ProceesOK();
				return;
			case "btn_right":
				this.ProceesCancel();
				return;
			case "btn_left":
				this.ProceesClose();
				return;
			}
			// A touch that CursorTouch reports true confirms; otherwise the page redraws for the
			// new cursor and the select sound plays.
			if (!this.CursorTouch(ref this.m_select[this.m_proc], this.m_currentTouchList, button_name_touch_up))
			{
				this.SetWindow();
				this.SEselect();
			}
			else
			{
				this.ProceesOK();
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
			if (menuInput > 0)
			{
				switch (menuInput)
				{
				case 16:
					this.ProceesOK();
					break;
				case 32:
					this.ProceesCancel();
					break;
				case 64:
					this.ProceesClose();
					break;
				default:
				{
					// Passes 2 on the row step and 1 on the character step, with the list length
					// as the other bound.
					int[] array = new int[]
					{
						2,
						1
					};
					if (this.CursorInput(ref this.m_select[this.m_proc], menuInput, array[this.m_proc], this.m_currentTouchList.Length, null))
					{
						this.SetWindow();
						this.SEselect();
						this.SetSelectObject(this.m_currentTouchList[this.m_select[this.m_proc]], true, true);
					}
					break;
				}
				}
			}
		}
	}

	public void SetPlayerName(int Index, int PlayerID)
	{
		// Index and PlayerID are separate parameters, but SetPage passes the same value for both.
		int index = this.m_NameID[this.m_select[0], PlayerID];
		string text = MenuListText.GetText(0, index, -1);
		base.GetMenuObjectFont(this.m_Name[Index]).SetText(text);
	}

	private void SetCharaPic(int Index, int PlayerID)
	{
		int charaID = this.m_CharaID[this.m_select[0], PlayerID];
		MenuObjectCharacter menuObjectCharacter = base.GetMenuObjectCharacter(this.m_Chara[Index]);
		menuObjectCharacter.SetCharacterId(charaID, true);
		// In step 0 every portrait rests facing direction 1. In step 1 only the character under
		// the cursor plays TitlePose, and the rest turn to direction 2.
		if (this.m_proc == 0)
		{
			menuObjectCharacter.AnimeEnd();
			menuObjectCharacter.SetDir(1);
		}
		else if (PlayerID == this.m_select[1])
		{
			menuObjectCharacter.TitlePose();
		}
		else
		{
			menuObjectCharacter.AnimeEnd();
			menuObjectCharacter.SetDir(2);
		}
		menuObjectCharacter.SetPriority(5000);
	}

	private void SetPlayerAge(int Index, int PlayerID)
	{
		int index = this.m_AgeID[this.m_select[0], PlayerID];
		string text = MenuListText.GetText(13, index, -1);
		base.GetMenuObjectFont(this.m_Age[Index]).SetText(text);
	}

	private void SetPlayerJob(int Index, int PlayerID)
	{
		int index = this.m_JobID[this.m_select[0], PlayerID];
		string text = MenuListText.GetText(7, index, -1);
		base.GetMenuObjectFont(this.m_Job[Index]).SetText(text);
	}

	private void SetPage()
	{
		MenuObject menuObject = base.GetMenuObject("pic_active_001");
		MenuObject menuObject2 = base.GetMenuObject("pic_active_002");
		MenuObject menuObject3 = base.GetMenuObject("mtxt_cmd_151");
		MenuObject menuObject4 = base.GetMenuObject("mtxt_cmd_152");
		// Step 0 shows both row commands and resets the character cursor to 0, so step 1 always
		// starts on the first character.
		if (this.m_proc == 0)
		{
			menuObject.SetVisible(true);
			menuObject2.SetVisible(false);
			menuObject3.SetVisible(true);
			menuObject4.SetVisible(true);
			this.SetTouchLayer(0);
			this.m_select[1] = 0;
			this.m_cursorObj.SetSpace(0f, 0);
		}
		else
		{
			menuObject.SetVisible(false);
			menuObject2.SetVisible(true);
			// Only the chosen row's command stays visible, and the cursor gets 60 units of spacing
			// for the name list.
			if (this.m_select[0] == 0)
			{
				menuObject3.SetVisible(true);
				menuObject4.SetVisible(false);
			}
			else
			{
				menuObject3.SetVisible(false);
				menuObject4.SetVisible(true);
			}
			this.SetTouchLayer(1);
			this.m_cursorObj.SetSpace(60f, 0);
		}
		// All four columns are refilled because the row in m_select[0] can change every table
		// lookup.
		for (int i = 0; i < this.m_Name.Length; i++)
		{
			this.SetPlayerName(i, i);
		}
		for (int j = 0; j < this.m_Chara.Length; j++)
		{
			this.SetCharaPic(j, j);
		}
		for (int k = 0; k < this.m_Age.Length; k++)
		{
			this.SetPlayerAge(k, k);
		}
		for (int l = 0; l < this.m_Job.Length; l++)
		{
			this.SetPlayerJob(l, l);
		}
	}

	private void SetWindow()
	{
		// In step 0 a cursor move changes the row, so the whole page is redrawn. In step 1 only
		// the portraits are redrawn, to move the pose.
		if (this.m_proc == 0)
		{
			this.SetPage();
			return;
		}
		for (int i = 0; i < this.m_Chara.Length; i++)
		{
			this.SetCharaPic(i, i);
		}
	}

	private void ProceesOK()
	{
		if (this.m_proc == 0)
		{
			this.SEkettei2();
			this.m_proc++;
			this.SetPage();
			this.SetWindow();
			this.SetSelectObject(this.m_currentTouchList[this.m_select[this.m_proc]], true, true);
			return;
		}
		int index = this.m_NameID[this.m_select[0], this.m_select[1]];
		// heroIdx flattens the choice. For example, row 1 and character 2 give 2 + 1*4 = 6.
		// m_NameID[1,2] = 7 then writes 6 as the first entry of _tsuikajun and _narabi, and
		// InitializeCharaConfig sets star 1 and favorite 4.
		PlayerCleate.heroIdx = this.m_select[1] + this.m_select[0] * 4;
		GameCore.m_partyWork._hero_name = MenuListText.GetText(0, index, -1);
		GameCore.m_partyWork._tsuikajun[0] = index - 1;
		GameCore.m_partyWork._narabi[0] = index - 1;
		GameCore.m_partyWork._party_number = 1;
		this.InitializeCharaConfig();
		this.SEkettei3();
		this.NextMenu(MENU_ID.TITLE_NAME, false);
	}

	private void ProceesCancel()
	{
		this.SEcancel2();
		if (this.m_proc == 1)
		{
			this.m_proc--;
			this.SetPage();
			this.SetWindow();
			this.SetSelectObject(this.m_currentTouchList[this.m_select[this.m_proc]], true, true);
			return;
		}
		// From step 0, cancel returns to MenuTitleMode when it is found; otherwise it goes to
		// TITLE_HANDOVER_TOP.
		if (this.GetFindPrevMenu<MenuTitleMode>(1) != null)
		{
			this.PrevMenu(MENU_ID.NONE);
			return;
		}
		this.PrevMenu(MENU_ID.TITLE_HANDOVER_TOP);
	}

	private void ProceesClose()
	{
		this.SEcancel2();
		this.PrevMenu(MENU_ID.TITLE);
		// Close skips both steps and goes straight to TITLE with the fade flag set.
		this.m_menuManager.SetIsFadeChange(true, false);
	}

	private void InitializeCharaConfig()
	{
		// Star and favorite values for name indices 1 to 8; any other index leaves both fields
		// unchanged.
		switch (this.m_NameID[this.m_select[0], this.m_select[1]])
		{
		case 1:
			GameCore.m_partyWork._hero_star = 0;
			GameCore.m_partyWork._hero_favorite = 0;
			return;
		case 2:
			GameCore.m_partyWork._hero_star = 3;
			GameCore.m_partyWork._hero_favorite = 2;
			return;
		case 3:
			GameCore.m_partyWork._hero_star = 0;
			GameCore.m_partyWork._hero_favorite = 6;
			return;
		case 4:
			GameCore.m_partyWork._hero_star = 4;
			GameCore.m_partyWork._hero_favorite = 5;
			return;
		case 5:
			GameCore.m_partyWork._hero_star = 3;
			GameCore.m_partyWork._hero_favorite = 0;
			return;
		case 6:
			GameCore.m_partyWork._hero_star = 2;
			GameCore.m_partyWork._hero_favorite = 4;
			return;
		case 7:
			GameCore.m_partyWork._hero_star = 1;
			GameCore.m_partyWork._hero_favorite = 4;
			return;
		case 8:
			GameCore.m_partyWork._hero_star = 4;
			GameCore.m_partyWork._hero_favorite = 1;
			return;
		default:
			return;
		}
	}
}
