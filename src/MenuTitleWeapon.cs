/*
 * Shows the hero's name, job, age, star text and portrait on a title menu and lets the player pick
 * one of nine weapon slots. Initialize fills the labels from list text table 13 and puts the
 * cursor on the stored favorite. Update sends touch releases and pad input to confirm, cancel,
 * close or cursor moves. Confirming writes the cursor slot index back to
 * GameCore.m_partyWork._hero_favorite and opens the status check menu.
 */
using UnityEngine;

/// <summary>
/// 主人公ネームタイル
/// </summary>
class MenuTitleWeapon : MenuBase
{
	// ------------------------------------
	int m_Cursor;
	/// <summary>
	/// Font object names of the nine selectable slots; m_Cursor indexes this array, so it must stay
	/// within 0 to 8.
	/// </summary>
	string[] m_Weapon = new string[]
	{
		"sttxt_buki_001",
		"sttxt_buki_002",
		"sttxt_buki_003",
		"sttxt_buki_004",
		"sttxt_buki_005",
		"sttxt_buki_006",
		"sttxt_buki_007",
		"sttxt_buki_008",
		"sttxt_buki_009",
	};
	
	// ------------------------------------
	public MenuTitleWeapon(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "titlemenu0304";
		// Same names as m_Weapon, handed to CursorTouch so that a touched object name can be
		// matched to a cursor position.
		m_currentTouchList = new string[]
		{
			"sttxt_buki_001",
			"sttxt_buki_002",
			"sttxt_buki_003",
			"sttxt_buki_004",
			"sttxt_buki_005",
			"sttxt_buki_006",
			"sttxt_buki_007",
			"sttxt_buki_008",
			"sttxt_buki_009",
		};
	}
	~MenuTitleWeapon()
	{
	}
	// ------------------------------------
	protected override void Initialize()
	{
		// メニューオブジェクト作成。

		// デコ文字表示
		if (GameCore.m_userProfile.language == 1)
		{
			// Only when the profile language is 1 is mtxt_cmd_n_002 placed at a fixed x offset of
			// 67.4897 from mtxt_cmd_136.
			MenuObject obj = GetMenuObject("mtxt_cmd_136");
			FbxObjSetX("mtxt_cmd_n_002", obj.position.x + 67.4897f);
		}

		SetName();
		SetJob();
		SetAge( MenuManager.GetCharaAgeCMDID() );
		{
			MenuObjectCharacter menuObjectCharacter = GetMenuObjectCharacter("chpic_n");
			menuObjectCharacter.SetCharacterId( MenuManager.GetPartyPictureId(0), true );
			menuObjectCharacter.SetDir(1);
		}
		SetStar(GameCore.m_partyWork._hero_star);
		// Each slot first gets entry 137 + its index from list table 13, so slot 3 shows entry
		// 140.
		for (int i = 0; i < m_Weapon.Length; i++)
		{
			this.SetWeapon(i, i);
		}
		// Slots 4 and 5 are then swapped, so slot 4 shows entry 142 and slot 5 shows entry 141;
		// the cursor, and the value saved on confirm, stay the slot index.
		this.SetWeapon(4, 5);
		this.SetWeapon(5, 4);
		// The saved favorite is used directly as an index into m_Weapon, so it has to lie in 0 to
		// 8.
		m_Cursor = GameCore.m_partyWork._hero_favorite;
		SetSelectObject(m_menuWindow.GetMenuObject<MenuObjectFont>(m_Weapon[m_Cursor]),true,true);
		SetMenuButton(
			MenuButton.BUTTON_TYPE.CLOSE,
			MenuButton.BUTTON_TYPE.OK,
			MenuButton.BUTTON_TYPE.RETURN,
			true
		);
	}

	protected override void Release()
	{
	}
	protected override void Update()
	{
		// A non-empty touch release is handled and the method returns, so pad input is not read in
		// the same frame.
		string touch = InputManager.get_button_name_touch_up(0);
		if (touch.Length > 0)
		{
			switch (touch)
			{
				case "btn_left":	// 閉じる
					ProceesClose();
					break;
				case "btn_center":
					ProceesOK();
					break;
				case "btn_right":	// 戻る
					ProceesCancel();
					break;
				default:
					// A true result from CursorTouch confirms the slot; otherwise only the select
					// sound plays.
					if (CursorTouch(ref m_Cursor, m_currentTouchList, touch))
					{
						ProceesOK();
					}
					else
					{
						SEselect();
					}
					break;
			}

			return;
		}

		int pad = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
		if( pad > 0 )
		{
			switch( pad )
			{
			case InputManager.BUTTONFLAG.OK:
				ProceesOK();
				break;

			case InputManager.BUTTONFLAG.CANCEL:
				ProceesCancel();
				break;

			case InputManager.BUTTONFLAG.CLOSE:
				ProceesClose();
				break;

			default:
				// Passes 2 and the slot count; only when the cursor actually changes do the sound
				// and highlight update.
				if (CursorInput(ref m_Cursor, pad, 2, m_Weapon.Length))//改行する為の設定に変更
				{
					SEselect();
					SetSelectObject(m_Weapon[m_Cursor], true, true);
				}
				break;
			}
		}
	}
	public void SetName()
	{
		MenuObjectFont nameObj = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n");
		nameObj.SetMenuListMsgId(0);
	}


	public void SetJob()
	{
		var jobObj = GetMenuObjectFont("mtxt_job_n");
		jobObj.SetMenuListMsgId(MenuManager.GetPartyJobId(0));
	}
	public void SetAge(int AgeID)
	{
		string str = MenuListText.GetText(13, AgeID, -1);

		MenuObjectFont ageObj = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_n_001");

		ageObj.SetText(str);
	}


	public void SetStar(int StarID)
	{
		// Star text sits at 121 + StarID, e.g. StarID 2 reads entry 123 of table 13.
		string str = MenuListText.GetText(13, 121 + StarID, -1);

		MenuObjectFont Obj = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_n_002");
		Obj.SetText(str);
	}

	public void SetWeapon(int Index, int WeaponID)
	{

		string str = MenuListText.GetText(13, 137 + WeaponID, -1);

		MenuObjectFont weaponObj = m_menuWindow.GetMenuObject<MenuObjectFont>(m_Weapon[Index]);

		weaponObj.SetText(str);
	}


	public void ProceesOK()
	{
		SEkettei3();
		this.NextMenu(MENU_ID.TITLE_CHECKSTATUS, false);

		//タイトルを閉じた時などに数値を初期化するために、
		//決定したら仮保持せず、プレイヤーの情報を上書き
		GameCore.m_partyWork._hero_favorite = m_Cursor;

	}


	void ProceesCancel()
	{
		SEcancel2();
		// Cancel steps back through the manager with NONE, while close goes back to TITLE and also
		// turns on the fade change.
		m_menuManager.PrevMenu(MENU_ID.NONE);
	}

	void ProceesClose()
	{
		SEcancel2();
		PrevMenu(MENU_ID.TITLE);
		MenuManager menu = m_menuManager;
		menu.SetIsFadeChange(true, false);
	}
	// ------------------------------------
}
