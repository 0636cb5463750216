/*
 * Shows up to four art-type choices and passes the chosen one on to the character-selection step
 * of the arts shop. The constructor builds m_artsTypeTable either from the current shop's nonzero
 * haveType entries or, in STRONG_ART_SELECT mode, from raw types 1 to 4 whose named flags are set,
 * and it sizes the touch list to match. Initialize fills the labels and icons, and Update routes
 * touch and key input. GetSelectArtsType converts the selected raw type into the type code that
 * MenuShopArtList reads from this menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuShopArtSelect : MenuBase
{
	private int m_select;

	/// <summary>
	/// Raw art type values in display order; they are converted through convertTable when shown or
	/// returned.
	/// </summary>
	private int[] m_artsTypeTable;

	/// <summary>
	/// Indexed by raw type: 0 stays 0, 1 to 4 become 9 to 12, 5 and 6 both become 13, and 7 and 8
	/// both become 14.
	/// </summary>
	private readonly int[] convertTable = new int[]
	{
		0,
		9,
		10,
		11,
		12,
		13,
		13,
		14,
		14
	};

	/// <summary>
	/// touchTable and picTable are parallel: row i uses touchTable[i] for its label and picTable[i]
	/// for its icon.
	/// </summary>
	private readonly string[] touchTable = new string[]
	{
		"mtxt_cmd_816",
		"mtxt_cmd_817",
		"mtxt_cmd_818",
		"mtxt_cmd_819"
	};

	private readonly string[] picTable = new string[]
	{
		"pic_skill_seiryu",
		"pic_skill_suzaku",
		"pic_skill_byakko",
		"pic_skill_genbu"
	};

	public MenuShopArtSelect(MENU_ID type) : base(type)
	{
		this.m_menuWindowName = "shopmenu0201";
		List<int> list = new List<int>();
		if (type == MENU_ID.SHOP_ART_SELECT)
		{
			ArtsShopData artsShopData = ShopData.artsShopData[ShopData.selectShopId - 1];
			for (int i = 0; i < artsShopData.haveType.Length; i++)
			{
				// Zero slots are skipped, so rows list only the types this shop carries.
				if (artsShopData.haveType[i] > 0)
				{
					list.Add((int)artsShopData.haveType[i]);
				}
			}
		}
		else if (type == MENU_ID.STRONG_ART_SELECT)
		{
			if (GameCore.m_scriptDrive.CheckNamedFlag("fspell01", 1))
			{
				list.Add(1);
			}
			if (GameCore.m_scriptDrive.CheckNamedFlag("fspell02", 1))
			{
				list.Add(2);
			}
			if (GameCore.m_scriptDrive.CheckNamedFlag("fspell03", 1))
			{
				list.Add(3);
			}
			if (GameCore.m_scriptDrive.CheckNamedFlag("fspell04", 1))
			{
				list.Add(4);
			}
		}
		this.m_artsTypeTable = list.ToArray();
		this.m_currentTouchList = new string[this.m_artsTypeTable.Length];
		for (int j = 0; j < this.m_currentTouchList.Length; j++)
		{
			// Row j reuses the j-th fixed label name, so the touch list covers exactly the shown
			// rows.
			this.m_currentTouchList[j] = this.touchTable[j];
			this.SetTouchRectAdjust(this.m_currentTouchList[j], 0, 0, 0, 48);
		}
	}

	protected override void Initialize()
	{
		this.m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.BUY, MenuSign.Point.NO_CANGE);
		this.SetArtsSelect();
		this.m_menuManager.SetCursorSpace(40f, 0);
		// With no types there is nothing to highlight.
		if (this.m_currentTouchList.Length > 0)
		{
			this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
		}
		if (GameCore.m_userProfile.language == 1)
		{
			// When language is 1, pic_active is stretched to 1.17 times its width.
			base.GetMenuObject("pic_active").SetScale(1.17f, 1f);
		}
		this.SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Update()
	{
		string text = InputManager.get_button_name_touch_up(0);
		if (text.Length > 0)
		{
			switch (text)
			{
			case "btn_right":
				this.Cancel();
				break;
			case "btn_left":
				this.Exit();
				break;
			default:
				if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, text))
				{
					this.Decision();
				}
				else
				{
					this.SEselect();
				}
				break;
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
					this.Decision();
					break;
				case 32:
					this.Cancel();
					break;
				case 64:
					this.Exit();
					break;
				default:
					if (this.CursorInput(ref this.m_select, menuInput, 2, this.m_currentTouchList.Length, null))
					{
						this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
						this.SEselect();
					}
					break;
				}
			}
		}
	}

	private void SetArtsSelect()
	{
		for (int i = 0; i < this.touchTable.Length; i++)
		{
			MenuObjectFont menuObjectFont = base.GetMenuObjectFont(this.touchTable[i]);
			MenuObjectTexture menuObjectTexture = base.GetMenuObjectTexture(this.picTable[i]);
			// Label and icon slots beyond the type count are hidden.
			if (i < this.m_artsTypeTable.Length)
			{
				menuObjectFont.SetVisible(true);
				menuObjectTexture.SetVisible(true);
				int num = this.convertTable[this.m_artsTypeTable[i]];
				menuObjectFont.SetMenuListMsgId(MenuManager.GetArtsTypeMsgId(num));
				menuObjectTexture.ChangeTexture(MenuManager.GetTecArtsTypeIconPath(num), false);
			}
			else
			{
				menuObjectFont.SetVisible(false);
				menuObjectTexture.SetVisible(false);
			}
		}
	}

	private void Decision()
	{
		// Buzzes instead of moving on when no type is available.
		if (this.m_artsTypeTable.Length == 0)
		{
			this.SEbuzzer();
			return;
		}
		this.SEkettei2();
		if (this.m_type == MENU_ID.SHOP_ART_SELECT)
		{
			base.NextMenu(MENU_ID.SHOP_ART_BUY_CHARA, false);
		}
		else if (this.m_type == MENU_ID.STRONG_ART_SELECT)
		{
			base.NextMenu(MENU_ID.STRONG_ART_BUY_CHARA, false);
		}
	}

	private void Cancel()
	{
		this.SEcancel();
		this.m_menuManager.PrevMenu(MENU_ID.NONE);
	}

	private void Exit()
	{
		this.SEclose();
		this.m_menuManager.MenuExit(true);
	}

	public int GetSelect()
	{
		return this.m_select;
	}

	public int GetSelectArtsType()
	{
		// Returns the converted code rather than the raw type. For example, raw type 3 gives 11,
		// which MenuShopArtList compares against.
		return this.convertTable[this.m_artsTypeTable[this.m_select]];
	}
}
