/*
 * Builds and places control hints, button icons followed by a text label, in up to seven fixed
 * screen slots of a menu window. CreateGuide turns a button id and type, or a position and type,
 * into a slot index and a CreateGuideInfoTable entry, which assembles a GuideInfo child window
 * that is added here and recorded in m_guides and m_guideTypes. Those two arrays share the slot
 * index and must change together, since m_guideTypes alone decides whether a request is skipped as
 * already shown. Icons come from the joy or key texture set chosen by GameCore.m_commonWork
 * settings at build time.
 */
using UnityEngine;

public class MenuGuide : MenuWindow
{
	/// <summary>
	/// The fill is needed because the default enum value 0 is RETURN; without it, a first request
	/// for a RETURN guide would match the early-return test in CreateGuide and show nothing.
	/// </summary>
	public MenuGuide() : base("MenuGuide")
	{
		for (int i = 0; i < this.m_guideTypes.Length; i++)
		{
			this.m_guideTypes[i] = MenuGuide.GUIDE_TYPE.NONE;
		}
	}

	/// <summary>
	/// Detaches each slot's window from this window and resets the slot.
	/// </summary>
	public void GuideRemoveAll()
	{
		for (int i = 0; i < this.m_guides.Length; i++)
		{
			if (this.m_guides[i] != null)
			{
				base.RemoveMenuObject(this.m_guides[i].main);
				this.m_guides[i] = null;
				this.m_guideTypes[i] = MenuGuide.GUIDE_TYPE.NONE;
			}
		}
	}

	/// <summary>
	/// Button types or ids with no case in the converters become NONE.
	/// </summary>
	public void CreateGuide(MenuButton.BUTTON_ID buttonId, MenuButton.BUTTON_TYPE buttonType)
	{
		MenuGuide.GUIDE_TYPE type = MenuGuide.GUIDE_TYPE.NONE;
		MenuGuide.GUIDE_POSITION pos = MenuGuide.GUIDE_POSITION.NONE;
		type = this.MenuButtonTypeConvertToGuideType(buttonType);
		pos = this.MenuButtonIdConvertToGuidePosition(buttonId);
		this.CreateGuide(pos, type);
	}

	public void CreateGuide(MenuGuide.GUIDE_POSITION pos, MenuGuide.GUIDE_TYPE type)
	{
		// With _touch_button at 0 the type is forced to NONE, so the call only clears the slot,
		// removing any guide there.
		if (GameCore.m_commonWork._touch_button == 0)
		{
			type = MenuGuide.GUIDE_TYPE.NONE;
		}
		MenuGuide.GuideInfo guideInfo = null;
		// A slot already holding this type is left as is; this also makes a NONE request on an
		// empty slot do nothing.
		if (pos != MenuGuide.GUIDE_POSITION.NONE && this.m_guideTypes[(int)pos] == type)
		{
			return;
		}
		if (type != MenuGuide.GUIDE_TYPE.NONE)
		{
			// The type indexes the table directly, so it must be below MAX; the new guide is built
			// before the old one in the slot is removed.
			guideInfo = this.CreateGuideInfoTable[(int)type].CreateGuide();
		}
		if (pos != MenuGuide.GUIDE_POSITION.NONE)
		{
			if (this.m_guides[(int)pos] != null)
			{
				base.RemoveMenuObject(this.m_guides[(int)pos].main);
				this.m_guides[(int)pos] = null;
				this.m_guideTypes[(int)pos] = MenuGuide.GUIDE_TYPE.NONE;
			}
			if (guideInfo != null)
			{
				// basePoint is the guide's left edge, since its parts are laid out rightward from
				// x 0. CENTER shifts by half the width: width 80 gives x -40. RIGHT makes the
				// guide end at 430: width 80 gives 350. The three battle rows sit at x -320, 30
				// apart vertically, and BATTLE_RIGHT ends at x 320.
				if (pos == MenuGuide.GUIDE_POSITION.LEFT)
				{
					guideInfo.basePoint = new Vector3(-430f, -230f);
				}
				if (pos == MenuGuide.GUIDE_POSITION.CENTER)
				{
					guideInfo.basePoint = new Vector3(-guideInfo.width * 0.5f, -230f);
				}
				if (pos == MenuGuide.GUIDE_POSITION.RIGHT)
				{
					guideInfo.basePoint = new Vector3(430f - guideInfo.width, -230f);
				}
				if (pos == MenuGuide.GUIDE_POSITION.BATTLE_1)
				{
					guideInfo.basePoint = new Vector3(-320f, -175f);
				}
				if (pos == MenuGuide.GUIDE_POSITION.BATTLE_2)
				{
					guideInfo.basePoint = new Vector3(-320f, -145f);
				}
				if (pos == MenuGuide.GUIDE_POSITION.BATTLE_3)
				{
					guideInfo.basePoint = new Vector3(-320f, -115f);
				}
				if (pos == MenuGuide.GUIDE_POSITION.BATTLE_RIGHT)
				{
					guideInfo.basePoint = new Vector3(320f - guideInfo.width, -175f);
				}
				this.m_guides[(int)pos] = guideInfo;
				this.m_guideTypes[(int)pos] = type;
				base.AddMenuObject(guideInfo.main);
			}
		}
	}

	public void SetVisibleGuide(MenuButton.BUTTON_ID buttonId, bool isVisible)
	{
		MenuGuide.GUIDE_POSITION pos = this.MenuButtonIdConvertToGuidePosition(buttonId);
		this.SetVisibleGuide(pos, isVisible);
	}

	/// <summary>
	/// Does nothing when the slot is empty or the position is NONE.
	/// </summary>
	public void SetVisibleGuide(MenuGuide.GUIDE_POSITION pos, bool isVisible)
	{
		if (pos != MenuGuide.GUIDE_POSITION.NONE && this.m_guides[(int)pos] != null)
		{
			this.m_guides[(int)pos].SetVisible(isVisible);
		}
	}

	/// <summary>
	/// Types with no case, such as OK and RETURN, become NONE, so CreateGuide then only clears the
	/// slot.
	/// </summary>
	private MenuGuide.GUIDE_TYPE MenuButtonTypeConvertToGuideType(MenuButton.BUTTON_TYPE buttonType)
	{
		MenuGuide.GUIDE_TYPE result = MenuGuide.GUIDE_TYPE.NONE;
		switch (buttonType)
		{
		case MenuButton.BUTTON_TYPE.CLOSE:
			result = MenuGuide.GUIDE_TYPE.CLOSE;
			break;
		case MenuButton.BUTTON_TYPE.SYNOPSIS:
			result = MenuGuide.GUIDE_TYPE.SCENARIO;
			break;
		case MenuButton.BUTTON_TYPE.CHANGE:
			result = MenuGuide.GUIDE_TYPE.CHANGE;
			break;
		case MenuButton.BUTTON_TYPE.START:
			result = MenuGuide.GUIDE_TYPE.START;
			break;
		case MenuButton.BUTTON_TYPE.GIVEUP:
			result = MenuGuide.GUIDE_TYPE.GIVEUP;
			break;
		case MenuButton.BUTTON_TYPE.INFO:
			result = MenuGuide.GUIDE_TYPE.INFO;
			break;
		case MenuButton.BUTTON_TYPE.EXIT:
			result = MenuGuide.GUIDE_TYPE.EXIT;
			break;
		case MenuButton.BUTTON_TYPE.PAUSE:
			result = MenuGuide.GUIDE_TYPE.PAUSE;
			break;
		case MenuButton.BUTTON_TYPE.STRATEGY:
			result = MenuGuide.GUIDE_TYPE.STRATEGY;
			break;
		case MenuButton.BUTTON_TYPE.THROW:
			result = MenuGuide.GUIDE_TYPE.THROW;
			break;
		case MenuButton.BUTTON_TYPE.LEARN:
			result = MenuGuide.GUIDE_TYPE.LEARN;
			break;
		case MenuButton.BUTTON_TYPE.TACTICS:
			result = MenuGuide.GUIDE_TYPE.TACTICS;
			break;
		case MenuButton.BUTTON_TYPE.FORMATION:
			result = MenuGuide.GUIDE_TYPE.FORMATION;
			break;
		case MenuButton.BUTTON_TYPE.JINKEI:
			result = MenuGuide.GUIDE_TYPE.JINKEI;
			break;
		case MenuButton.BUTTON_TYPE.JISYA:
			result = MenuGuide.GUIDE_TYPE.JISYA;
			break;
		case MenuButton.BUTTON_TYPE.ABYSS:
			result = MenuGuide.GUIDE_TYPE.ABYSS;
			break;
		case MenuButton.BUTTON_TYPE.PARTNERS:
			result = MenuGuide.GUIDE_TYPE.PARTNERS;
			break;
		case MenuButton.BUTTON_TYPE.RESET:
			result = MenuGuide.GUIDE_TYPE.RESET;
			break;
		}
		return result;
	}

	/// <summary>
	/// The BATTLE_RIGHT button maps to the BATTLE_3 slot; the BATTLE_RIGHT slot is reached only by
	/// passing a position directly.
	/// </summary>
	private MenuGuide.GUIDE_POSITION MenuButtonIdConvertToGuidePosition(MenuButton.BUTTON_ID buttonId)
	{
		MenuGuide.GUIDE_POSITION result = MenuGuide.GUIDE_POSITION.NONE;
		switch (buttonId)
		{
		case MenuButton.BUTTON_ID.LEFT:
			result = MenuGuide.GUIDE_POSITION.LEFT;
			break;
		case MenuButton.BUTTON_ID.CENTER:
			result = MenuGuide.GUIDE_POSITION.CENTER;
			break;
		case MenuButton.BUTTON_ID.RIGHT:
			result = MenuGuide.GUIDE_POSITION.RIGHT;
			break;
		case MenuButton.BUTTON_ID.BATTLE_LEFT:
			result = MenuGuide.GUIDE_POSITION.BATTLE_1;
			break;
		case MenuButton.BUTTON_ID.BATTLE_CENTER:
			result = MenuGuide.GUIDE_POSITION.BATTLE_2;
			break;
		case MenuButton.BUTTON_ID.BATTLE_RIGHT:
			result = MenuGuide.GUIDE_POSITION.BATTLE_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// One entry per GUIDE_POSITION below MAX, holding the type shown there or NONE.
	/// </summary>
	private MenuGuide.GUIDE_TYPE[] m_guideTypes = new MenuGuide.GUIDE_TYPE[7];

	private MenuGuide.GuideInfo[] m_guides = new MenuGuide.GuideInfo[7];

	/// <summary>
	/// Indexed by (int)GUIDE_TYPE, so the order must match the enum from RETURN to RESET. Each
	/// entry gives a window name, the button ids drawn as icons, and a text id read from the CMD
	/// sheet.
	/// </summary>
	private readonly MenuGuide.CreateGudeInfo[] CreateGuideInfoTable = new MenuGuide.CreateGudeInfo[]
	{
		new MenuGuide.CreateGudeInfo("ReturnGuide", new int[]
		{
			5
		}, 1483),
		new MenuGuide.CreateGudeInfo("ConfirmGuide", new int[]
		{
			4
		}, 1462),
		new MenuGuide.CreateGudeInfo("CloseGuide", new int[]
		{
			6
		}, 1461),
		new MenuGuide.CreateGudeInfo("ScenarioGuide", new int[]
		{
			7
		}, 1463),
		new MenuGuide.CreateGudeInfo("ChangeGuide", new int[]
		{
			7
		}, 1464),
		new MenuGuide.CreateGudeInfo("PageeGuide", new int[]
		{
			9,
			8
		}, 1481),
		new MenuGuide.CreateGudeInfo("StartGuide", new int[]
		{
			10
		}, 1462),
		new MenuGuide.CreateGudeInfo("GiveUpGuide", new int[]
		{
			6
		}, 1476),
		new MenuGuide.CreateGudeInfo("InfoGuide", new int[]
		{
			6
		}, 1466),
		new MenuGuide.CreateGudeInfo("ExitGuide", new int[]
		{
			6
		}, 1470),
		new MenuGuide.CreateGudeInfo("PauseGuide", new int[]
		{
			10
		}, 1477),
		new MenuGuide.CreateGudeInfo("StrategyGuide", new int[]
		{
			4
		}, 1478),
		new MenuGuide.CreateGudeInfo("SealGuide", new int[]
		{
			7
		}, 1471),
		new MenuGuide.CreateGudeInfo("ThrowGuide", new int[]
		{
			7
		}, 1465),
		new MenuGuide.CreateGudeInfo("LearnGuide", new int[]
		{
			7
		}, 1480),
		new MenuGuide.CreateGudeInfo("TacticsGuide", new int[]
		{
			7
		}, 1468),
		new MenuGuide.CreateGudeInfo("FormationGuide", new int[]
		{
			5
		}, 1469),
		new MenuGuide.CreateGudeInfo("JinkeiGuide", new int[]
		{
			7
		}, 1467),
		new MenuGuide.CreateGudeInfo("JisyaGuide", new int[]
		{
			7
		}, 1474),
		new MenuGuide.CreateGudeInfo("AbyssGuide", new int[]
		{
			7
		}, 1475),
		new MenuGuide.CreateGudeInfo("PartnersGuide", new int[]
		{
			7
		}, 1482),
		new MenuGuide.CreateGudeInfo("AllGuide", new int[]
		{
			7
		}, 1472),
		new MenuGuide.CreateGudeInfo("AreaGuide", new int[]
		{
			7
		}, 1473),
		new MenuGuide.CreateGudeInfo("ResetGuide", new int[]
		{
			6
		}, 1484)
	};

	private const float SPACE = 10f;

	public enum GUIDE_TYPE
	{
		RETURN,
		OK,
		CLOSE,
		SCENARIO,
		CHANGE,
		PAGE,
		START,
		GIVEUP,
		INFO,
		EXIT,
		PAUSE,
		STRATEGY,
		SEAL,
		THROW,
		LEARN,
		TACTICS,
		FORMATION,
		JINKEI,
		JISYA,
		ABYSS,
		PARTNERS,
		ALL,
		AREA,
		RESET,
		MAX,
		NONE
	}

	public enum GUIDE_POSITION
	{
		LEFT,
		CENTER,
		RIGHT,
		BATTLE_1,
		BATTLE_2,
		BATTLE_3,
		BATTLE_RIGHT,
		MAX,
		NONE
	}

	/// <summary>
	/// One hint window whose parts are placed left to right; width tracks the running right edge.
	/// </summary>
	public class GuideInfo
	{
		public GuideInfo(string objName)
		{
			this.main = new MenuWindow(objName);
			this.width = 0f;
		}

		public Vector3 basePoint
		{
			get
			{
				return this.main.position;
			}
			set
			{
				this.main.position = value;
			}
		}

		private bool IsGuideButtonJoycon
		{
			get
			{
				// A value of 0 selects the joy icon set, any other value the key icon set.
				return GameCore.m_commonWork._input_guide == 0;
			}
		}

		/// <summary>
		/// Each part after the first is preceded by a 10-unit gap, and its center is placed at
		/// width plus half its size. An icon 20 wide goes at 10 and width becomes 20; a next part
		/// 40 wide moves width to 30, centers at 50 and leaves width at 70.
		/// </summary>
		public void addIcon(int buttonId)
		{
			MenuObjectTexture menuObjectTexture;
			if (this.IsGuideButtonJoycon)
			{
				menuObjectTexture = new MenuObjectTexture(KeyConfig.GetJoyIconTexturePath(this.JoyIconId(buttonId)), "button", null);
			}
			else
			{
				menuObjectTexture = new MenuObjectTexture(KeyConfig.GetKeyIconTexturePath(this.KeyIconId(buttonId)), "button", null);
			}
			menuObjectTexture.SetScale(0.18f);
			if (this.main.itemNum > 0)
			{
				this.width += 10f;
			}
			menuObjectTexture.SetPosition(this.width + menuObjectTexture.width * 0.5f, 0f);
			this.width += menuObjectTexture.width;
			this.main.AddMenuObject(menuObjectTexture);
		}

		public void AddFont(int cmdId)
		{
			MenuObjectFont menuObjectFont = new MenuObjectFont("font", new Rect(0f, 0f, 21f, 13f), string.Empty);
			menuObjectFont.SetMenuListText(MenuSheetType.CMD, cmdId);
			if (this.main.itemNum > 0)
			{
				this.width += 10f;
			}
			menuObjectFont.SetPosition(this.width + menuObjectFont.width * 0.5f, 0f);
			menuObjectFont.SetFontEffect(GS.FontEffect.RIM);
			// The advance uses GetFontWidth while the position above uses the object's width.
			this.width += menuObjectFont.GetFontWidth();
			this.main.AddMenuObject(menuObjectFont);
		}

		public void SetVisible(bool isVisible)
		{
			this.main.SetVisible(isVisible);
		}

		/// <summary>
		/// Reverse lookup: returns the first slot in _joy holding buttonId, or 0 when none does.
		/// </summary>
		private int JoyIconId(int buttonId)
		{
			int result = 0;
			for (int i = 0; i < GameCore.m_commonWork._joy.Length; i++)
			{
				if (GameCore.m_commonWork._joy[i] == buttonId)
				{
					result = i;
					break;
				}
			}
			return result;
		}

		private int KeyIconId(int buttonId)
		{
			// buttonId must be a valid index into _key.
			return GameCore.m_commonWork._key[buttonId];
		}

		public MenuWindow main;

		public float width;
	}

	private class CreateGudeInfo
	{
		public CreateGudeInfo(string name, int[] buttonIds, int textId)
		{
			this.m_GuideName = name;
			this.m_buttonIds = buttonIds;
			this.m_textId = textId;
		}

		/// <summary>
		/// Icons are added before the label so the text lands to their right.
		/// </summary>
		public MenuGuide.GuideInfo CreateGuide()
		{
			MenuGuide.GuideInfo guideInfo = new MenuGuide.GuideInfo(this.m_GuideName);
			for (int i = 0; i < this.m_buttonIds.Length; i++)
			{
				guideInfo.addIcon(this.m_buttonIds[i]);
			}
			guideInfo.AddFont(this.m_textId);
			return guideInfo;
		}

		public string m_GuideName;

		public int[] m_buttonIds;

		public int m_textId;
	}
}
