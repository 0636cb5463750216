/*
 * Lets the player pick one of ten technique categories while browsing party members. The party
 * index is written to the command menu, and the next menu reads the category through GetSelect.
 * Initialize places a small icon left of each of the first nine labels, and SetIcon shows the
 * large icon of the highlighted entry, hiding it for the tenth. Decision sends entries 0–8 to the
 * technique list and entry 9 to the seal menu.
 */
using UnityEngine;

/// <summary>
/// メニュー:特技 特技種類選択画面
/// </summary>
class MenuTecSelectType : MenuBase
{
	MenuSub		m_prevMenu;
	int			m_select;
	/// <summary>
	/// Party index, read from the command menu in Initialize and written back on Decision and
	/// Cancel.
	/// </summary>
	int			m_partyNum;

	// アイコン名
	readonly string[] iconName = new string[]
	{
		"menu/menu/item_00.png",
		"menu/menu/item_01.png",
		"menu/menu/item_02.png",
		"menu/menu/item_03.png",
		"menu/menu/item_04.png",
		"menu/menu/item_05.png",
		"menu/menu/item_06.png",
		"menu/menu/skilltai.png",
		"menu/menu/item_22.png"
	};

	public MenuTecSelectType(MENU_ID type) : base(type)
	{
		m_menuWindowName = "mainmenu0606";
		m_prevMenu		= m_menuManager.GetFindPrevMenu<MenuSub>((int)MENU_ID.COMMAND);
		m_touchLists	= new string[1][];
		m_touchLists[0] = new string[] 
			{
				"mtxt_cmd_575", "mtxt_cmd_576", "mtxt_cmd_577",
				"mtxt_cmd_578", "mtxt_cmd_579", "mtxt_cmd_580",
				"mtxt_cmd_581", "mtxt_cmd_582", "mtxt_cmd_583",
				"mtxt_cmd_584"
			};

		m_select		= 0;
		m_partyNum		= 0;

		int num			= m_touchLists[0].Length;
		for (int i = 0; i < num; i++)
		{
			// Widens the touch area of every entry label.
			SetTouchRectAdjust(m_touchLists[0][i], 0, 32, 0, 48);
		}
	}


	protected override void Initialize()
	{
		MenuObjectTexture[] texIcon	= new MenuObjectTexture[iconName.Length];
		MenuObjectTexture lineIcon	= GetMenuObjectTexture("pic_n_001");

		for(int i = 0; i < texIcon.Length; ++i)
		{
			// Each icon takes the size of pic_n_001 and moves left by half the label width plus
			// half its own: label width 100 and icon width 40 shift x by -70.
			texIcon[i] = new MenuObjectTexture(iconName[i], null);
			texIcon[i].ReCreateMeshRect(lineIcon.rect);
			MenuObject menu = GetMenuObject(m_touchLists[0][i]);
			Vector3 pos	= menu.position;
			pos.x		+= -(menu.width / 2) - (texIcon[i].width / 2);
			texIcon[i].position = pos;
			m_menuWindow.AddMenuObject(texIcon[i]);
		}


		m_partyNum	= m_prevMenu.GetSelect();
		m_menuManager.ChangeWall((int)MenuManager.WALL_ID.PARTY);
		m_menuManager.SetSign("pic_n_002", MenuSign.SIGN_ID.TEC, MenuSign.Point.NO_CANGE);
		SetChara();
		SetIcon();
		// Sets the cursor spacing to 40 on the x axis.
		m_cursorObj.SetSpace(40f, MenuCursor.SPACE_X);
		SetSelectObject(m_menuWindow.GetMenuObject<MenuObjectFont>(m_touchLists[0][m_select]), true, true);
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
	}

	protected override void	Update()
	{
		string key = InputManager.get_button_name_touch_up();

		if(key.Length > 0)
		{
			switch (key)
			{
			case "btn_R_btn":
				RBtn();
				break;
			case "btn_L_btn":
				LBtn();
				break;
			case "btn_left":
				Close();
				break;
			case "btn_center":
				Decision();
				break;
			case "btn_right":
				Cancel();
				break;
			default:
				if(CursorTouch(ref m_select, m_touchLists[0], key))
				{
					Decision();
				}
				else
				{
					SEselect();
					SetIcon();
				}
				break;
			}
		}
		else
		{
			int input = InputManager.GetMenuInput();

			if(input > 0)
			{
				switch (input)
				{
				case (int)eKeyBit.OK:
					Decision();
					break;
				case (int)eKeyBit.CANCEL:
					Cancel();
					break;
				case (int)eKeyBit.EXIT:
					Close();
					break;
				case (int)eKeyBit.PAGE_LEFT:
					LBtn();
					break;
				case (int)eKeyBit.PAGE_RIGHT:
					RBtn();
					break;
				default:
					// Limited to the ten category labels.
					if(CursorInput(ref m_select, input, 2, m_touchLists[0].Length))
					{
						SEselect();
						SetIcon();
						SetSelectObject(m_menuWindow.GetMenuObject<MenuObject>(m_touchLists[0][m_select]), true, true);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// 前のキャラ
	/// </summary>
	void LBtn()
	{
		SEselect();
		// Wrapping is handled by MenuManager; the category selection is kept.
		m_partyNum = m_menuManager.PrevPartyNum(m_partyNum);
		SetChara();
	}
	/// <summary>
	/// 次のキャラ
	/// </summary>
	void RBtn()
	{
		SEselect();
		m_partyNum = m_menuManager.NextPartyNum(m_partyNum);
		SetChara();
	}
	/// <summary>
	/// 決定
	/// </summary>
	void Decision()
	{
		SEkettei2();
		m_prevMenu.SetSelect(m_partyNum);
		// Entries 0–8 lead to the technique list; entry 9 leads to the seal menu.
		if(m_select < 9)
		{
			m_menuManager.NextMenu(MENU_ID.TEC_SELECT, false);
		}
		else
		{
			m_menuManager.NextMenu(MENU_ID.TEC_SEAL, false);
		}
	}
	/// <summary>
	/// キャンセル1
	/// </summary>
	void Close()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}
	/// <summary>
	/// キャンセル2
	/// </summary>
	void Cancel()
	{
		SEcancel();
		m_prevMenu.SetSelect(m_partyNum);
		m_menuManager.PrevMenu(MENU_ID.NONE);
	}
	/// <summary>
	/// アイコンをセット
	/// </summary>
	void SetIcon()
	{
		MenuObjectTexture icon = m_menuWindow.GetMenuObject<MenuObjectTexture>("pic_n_001");
		icon.SetVisible(true);
		// Entries 0–6 build "item_NN": entry 3 gives "menu/menu/item_03.png".
		if(m_select < 7)
		{
			icon.ChangeTexture("menu/menu/item_" + m_select.ToString("00") + ".png");
		}
		else if(m_select == 7)
		{
			icon.ChangeTexture("menu/menu/skilltai.png");
		}
		else if(m_select == 8)
		{
			icon.ChangeTexture("menu/menu/item_22.png");
		}
		else
		{
			icon.SetVisible(false);
		}
	}
	/// <summary>
	/// キャラ情報のセット
	/// </summary>
	void SetChara()
	{
		int tech = MenuManager.GetPartyCharaId(m_partyNum);
		SetCharaIconAndName(m_partyNum, MenuObject.COLOR_NAME.LEVEL);
		MenuObjectFont wp	= m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_waza_R");
		MenuObjectFont wpx	= m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_wazax_R");
		wp.SetStatusOptionId(tech);
		wpx.SetStatusOptionId(tech);
	}

	/// <summary>
	/// 現在選択している値を返す
	/// </summary>
	public int GetSelect()
	{
		// Maps the entry index through a fixed table: entry 4 returns 7, entry 9 returns 0.
		// MenuTecSelect uses the result to load the technique table and type icon.
		int[] table		= { 2, 3, 4, 5, 7, 6, 8, 1, 15, 0 };
		return table[m_select];
	}
}
