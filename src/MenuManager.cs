using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メニュー管理
/// Opens one menu at a time by MENU_ID, keeps the menus it came from on a stack for PrevMenu, and
/// owns the objects every menu shares: wallpaper, cursor, flash text, buttons, guide and sign.
/// Changes asked for during a frame take effect at the start of the next Update.
/// </summary>
public partial class MenuManager
{
	public enum WALL_ID
	{
		NONE,
		PARTY,
	}

	private const int FADE_TIME = 20;
	private const string WALL_NAME = "MenuWall";
	// 壁紙のパス（WALL_ID順）
	private static readonly string[] m_wallPathTable = { string.Empty, "menu/wallpaper/party_back.png" };

	private static MenuManager m_instance;

	private List<MenuObjectBase> m_objectList = new List<MenuObjectBase>();
	private List<MenuBase> m_prevMenuList = new List<MenuBase>();
	private MenuBase m_currentMenu;
	private MenuCursor m_cursor;
	private MenuFlashText m_flashText;
	private MenuButton m_menuButton;
	private MenuGuide m_menuGuide;
	private MenuSign m_sign;
	private MenuObjectTexture m_wall;

	private MENU_ID m_nextMenuId = MENU_ID.NONE;	// 次に開くメニュー
	private MENU_ID m_returnMenuId = MENU_ID.NONE;	// 戻り先（NONEは一つ前）
	private bool m_isNext;
	private bool m_isPrev;
	private bool m_isPrevStockClear;
	private bool m_isFadeChange;
	private bool m_isFadeWhite;
	private bool m_isFading;
	private bool m_isExit;
	private bool m_isExitFade;
	private bool m_isExitTextureClear;
	private GameCore.State m_exitState;

	public static MenuManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new MenuManager();
			}
			return m_instance;
		}
	}

	public MenuCursor cursor { get { return m_cursor; } }

	private MenuManager()
	{
		m_cursor = new MenuCursor();
		m_flashText = new MenuFlashText();
		m_menuButton = new MenuButton();
		m_menuGuide = new MenuGuide();
		m_sign = new MenuSign();
	}

	//--------------------------
	// メニュー遷移
	public void NextMenu(MENU_ID menuId, bool prevStockClear = false)
	{
		m_nextMenuId = menuId;
		m_isNext = true;
		m_isPrev = false;
		m_isPrevStockClear = prevStockClear;
	}

	public void PrevMenu(MENU_ID returnMenuId = MENU_ID.NONE)
	{
		m_returnMenuId = returnMenuId;
		m_isPrev = true;
		m_isNext = false;
	}

	/// <summary>
	/// The next NextMenu/PrevMenu (asked before or after this call in the same frame) fades out,
	/// changes the menu and fades back in.
	/// </summary>
	public void SetIsFadeChange(bool isFade, bool isWhite = false)
	{
		m_isFadeChange = isFade;
		m_isFadeWhite = isWhite;
	}

	public void MenuExit(bool isFade)
	{
		MenuExit(GameCore.State.FIELD, isFade, false);
	}

	/// <summary>
	/// Closes every menu and hands over to a GameCore state; with isFade the screen fades out first
	/// and back in after the change.
	/// </summary>
	public void MenuExit(GameCore.State state = GameCore.State.FIELD, bool isFade = false, bool isTextureClear = false)
	{
		m_isExit = true;
		m_isExitFade = isFade;
		m_isExitTextureClear = isTextureClear;
		m_exitState = state;
		m_isNext = m_isPrev = false;
		if (isFade)
		{
			GS.FadeOut(FADE_TIME);
		}
	}

	/// <summary>
	/// Closes every menu at once without touching the game state. The wall stays, hidden, for the menus
	/// that show it again (the trade's).
	/// </summary>
	public void End()
	{
		ReleaseMenu(m_currentMenu);
		m_currentMenu = null;
		foreach (MenuBase menu in m_prevMenuList)
		{
			ReleaseMenu(menu);
		}
		m_prevMenuList.Clear();
		for (int i = m_objectList.Count - 1; i >= 0; i--)
		{
			if (m_objectList[i] != m_wall) m_objectList[i].Release();
		}
		m_objectList.Clear();
		if (m_wall != null)
		{
			m_wall.SetVisible(false);
			m_objectList.Add(m_wall);
		}
		ResetCommonObject();
		m_isNext = m_isPrev = m_isExit = m_isFading = m_isFadeChange = false;
	}

	public MenuBase GetCurrentMenu()
	{
		return m_currentMenu;
	}

	public MenuBase GetPrevMenu(int prev = 1)
	{
		int idx = m_prevMenuList.Count - prev;
		return (idx >= 0 && idx < m_prevMenuList.Count) ? m_prevMenuList[idx] : null;
	}

	/// <summary>
	/// Searches the stack from the top for a menu of type T, starting prev menus back.
	/// </summary>
	public T GetFindPrevMenu<T>(int prev = 1) where T : MenuBase
	{
		for (int i = m_prevMenuList.Count - prev; i >= 0; i--)
		{
			if (m_prevMenuList[i] is T)
			{
				return (T)m_prevMenuList[i];
			}
		}
		return null;
	}

	//--------------------------
	// 更新
	public void Update()
	{
		if (m_isExit)
		{
			if (!m_isExitFade || GS.FadeIsEnd())
			{
				Exit();
			}
		}
		else if (m_isNext || m_isPrev)
		{
			if (m_isFadeChange && !m_isFading)
			{
				if (m_isFadeWhite) GS.FadeOut_White(FADE_TIME); else GS.FadeOut(FADE_TIME);
				m_isFading = true;
			}
			if (!m_isFading || GS.FadeIsEnd())
			{
				ChangeMenu();
				if (m_isFading)
				{
					if (m_isFadeWhite) GS.FadeIn_White(FADE_TIME); else GS.FadeIn(FADE_TIME);
				}
				m_isFading = m_isFadeChange = false;
			}
		}
		if (m_currentMenu != null && !m_isFading && !m_isExit)
		{
			m_currentMenu.Update_();
		}
		for (int i = 0; i < m_objectList.Count; i++)
		{
			m_objectList[i].Update();
		}
		m_cursor.Update();
		m_flashText.Update();
		m_menuButton.Update();
		m_menuGuide.Update();
		Draw();
	}

	private void Draw()
	{
		if (m_currentMenu != null)
		{
			m_currentMenu.Draw_();
		}
		for (int i = 0; i < m_objectList.Count; i++)
		{
			m_objectList[i].Draw();
		}
		m_cursor.Draw();
		m_flashText.Draw();
		m_menuButton.Draw();
		m_menuGuide.Draw();
	}

	private void ChangeMenu()
	{
		bool isNext = m_isNext;
		m_isNext = m_isPrev = false;
		MenuBase menu = null;
		if (m_currentMenu != null)
		{
			ReleaseMenu(m_currentMenu);
		}
		if (isNext)
		{
			if (m_isPrevStockClear)
			{
				m_prevMenuList.Clear();
			}
			else if (m_currentMenu != null)
			{
				m_prevMenuList.Add(m_currentMenu);
			}
			menu = CreateMenu(m_nextMenuId);
		}
		else
		{
			// 戻り先まで積んだメニューを捨てる
			while (m_prevMenuList.Count > 0)
			{
				menu = m_prevMenuList[m_prevMenuList.Count - 1];
				m_prevMenuList.RemoveAt(m_prevMenuList.Count - 1);
				if (m_returnMenuId == MENU_ID.NONE || menu.GetMenuType() == m_returnMenuId)
				{
					break;
				}
				menu = null;
			}
			if (menu == null && m_returnMenuId != MENU_ID.NONE)
			{
				menu = CreateMenu(m_returnMenuId);
			}
		}
		m_currentMenu = menu;
		ResetCommonObject();
		if (menu != null)
		{
			menu.cursor = m_cursor;
			menu.flashText = m_flashText;
			menu.menuButton = m_menuButton;
			menu.menuGuide = m_menuGuide;
			menu.Initialize_();
		}
	}

	private void Exit()
	{
		End();
		if (m_isExitTextureClear)
		{
			MenuTextureManager.Clear();
		}
		GameCore.m_state = m_exitState;
		if (m_isExitFade)
		{
			GS.FadeIn(FADE_TIME);
		}
	}

	private static void ReleaseMenu(MenuBase menu)
	{
		if (menu != null && menu.IsInitialize())
		{
			menu.Release_();
		}
	}

	// カーソル等の共通オブジェクトを初期状態へ
	private void ResetCommonObject()
	{
		ResetCursor();
		m_menuGuide.GuideRemoveAll();
		InputManager.SetTouchLayer(0);
		for (int i = 0; i < (int)MenuButton.BUTTON_ID.MAX; i++)
		{
			m_menuButton.SetVisible((MenuButton.BUTTON_ID)i, false);
		}
	}

	//--------------------------
	// オブジェクト管理
	public void AddMenuObject(MenuObjectBase obj)
	{
		m_objectList.Add(obj);
	}

	public void DeleteMenuObject(MenuObjectBase obj)
	{
		if (obj == null)
		{
			return;
		}
		m_objectList.Remove(obj);
		obj.Release();
	}

	public void DeleteMenuObject(string objName)
	{
		DeleteMenuObject(GetMenuObject(objName, true));
	}

	/// <summary>
	/// Finds an object the manager holds by name; unless isPerfect, a name that starts with objName
	/// also matches (a window made from a layout is named "layout(Clone)").
	/// </summary>
	public MenuObjectBase GetMenuObject(string objName, bool isPerfect = true)
	{
		foreach (MenuObjectBase obj in m_objectList)
		{
			if (obj.name == objName || (!isPerfect && obj.name.StartsWith(objName)))
			{
				return obj;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a window from the layout ui/fbx/(name) under Resources.
	/// </summary>
	public MenuWindow CreateMenuWindow(string name)
	{
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load("ui/fbx/" + name));
		MenuWindow window = new MenuWindow(obj);
		AddMenuObject(window);
		return window;
	}

	/// <summary>
	/// Wraps a layout object in the menu object its name (or the given naming data) describes;
	/// names no kind matches give null.
	/// </summary>
	public static MenuObjectBase MenuObjectAnalysis(GameObject obj, NamingData data = null)
	{
		if (data == null)
		{
			data = NamingAnalysis.Analysis(obj.name);
		}
		switch (data.type)
		{
		case NamingType.MENU_LIST_TEXT:
		case NamingType.STATUS_TEXT:
		case NamingType.TRADE_TEXT:
			return new MenuObjectFont(data, obj);
		case NamingType.CHARACTER:
			return new MenuObjectCharacter(data, obj);
		case NamingType.TEXTURE:
			return new MenuObjectTexture(data, obj);
		case NamingType.BUTTON:
			return new MenuObjectButton(data, obj);
		case NamingType.TOUNAMENT:
			return new MenuObjectTounament(data, obj);
		}
		return null;
	}

	//--------------------------
	// 壁紙
	public void ChangeWall(int wallId)
	{
		ChangeWall(m_wallPathTable[wallId]);
	}

	public void ChangeWall(string path)
	{
		DeleteWall();
		if (path.Length == 0)
		{
			return;
		}
		m_wall = new MenuObjectTexture(path, WALL_NAME);
		m_objectList.Insert(0, m_wall);
	}

	public void DeleteWall()
	{
		DeleteMenuObject(m_wall);
		m_wall = null;
	}

	//--------------------------
	// 見出し
	public void SetSign(string objName, MenuSign.SIGN_ID signId, MenuSign.Point point = MenuSign.Point.NO_CANGE)
	{
		MenuObjectTexture obj = m_currentMenu.GetMenuObjectTexture(objName);
		if (obj != null)
		{
			m_sign.SetSignTexture(obj, signId, point);
		}
	}

	//--------------------------
	// カーソル
	public void SetCursor(MenuObject obj, int idx = 0)
	{
		m_cursor.SetCursor(obj, idx, -1);
	}

	public void SetCursorSpace(float space, int idx = 0)
	{
		m_cursor.SetSpace(space, idx);
	}

	public void SetCursorHeight(float height, int idx = 0)
	{
		m_cursor.SetHeight(height, idx);
	}

	public void ResetCursor()
	{
		m_cursor.AllClear();
		m_flashText.AllClear();
	}

	//--------------------------
	// ボタン・ガイド
	public void SetVisibleMenuButton(MenuButton.BUTTON_ID buttonId, bool isVisible, MenuButton.BUTTON_TYPE type = MenuButton.BUTTON_TYPE.NONE)
	{
		m_menuButton.SetVisible(buttonId, isVisible);
		if (type != MenuButton.BUTTON_TYPE.NONE)
		{
			m_menuButton.ChangeButtonType(buttonId, type);
		}
	}

	public void SetMenuGuide(MenuGuide.GUIDE_POSITION pos, MenuGuide.GUIDE_TYPE type)
	{
		m_menuGuide.CreateGuide(pos, type);
	}

	public void SetMenuGuideVisible(MenuGuide.GUIDE_POSITION pos, bool isVisible)
	{
		m_menuGuide.SetVisibleGuide(pos, isVisible);
	}

	public void MenuGuideAllRemove()
	{
		m_menuGuide.GuideRemoveAll();
	}

	//--------------------------
	// パーティ巡回
	public int NextPartyNum(int partyNum)
	{
		return (partyNum + 1 >= GetPartyMemberNum()) ? 0 : partyNum + 1;
	}

	public int PrevPartyNum(int partyNum)
	{
		return (partyNum - 1 < 0) ? GetPartyMemberNum() - 1 : partyNum - 1;
	}
}
