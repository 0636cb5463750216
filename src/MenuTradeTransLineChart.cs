/*
 * Lists every trade item in two columns of four, eight per page, showing each item's produce value
 * and a picture flag. The detail window shows the selected item's term. The touch list order
 * alternates between the columns, and SetPage uses the same order to find each row's text and
 * picture names. TradeManager's item monitor is started in Initialize and ended in Release.
 */
using UnityEngine;

// ---TradeTransLineChart---
public class MenuTradeTransLineChart : MenuBase
{
	private static readonly int LIST_SIZE = 8;
	
	private int m_page = 0;
	private int m_pageMax = 0;
	private int m_cursor = 0;
	private int m_select = 0;
	
	/// <summary>
	/// Item ids, with two parallel arrays filled by GetAllTradeItemTable. SetPage reads produce
	/// values at the same index.
	/// </summary>
	private int[] m_itemTable = null;
	private int[] m_itemProduceTable = null;
	private int[] m_itemNumTable = null;
	
	public MenuTradeTransLineChart(MENU_ID type) : base(type)
	{
		m_menuWindowName = "trademenu010307";

		// Cursor index i maps to the left column for even i and the right column for odd i, one
		// row down for every two steps.
		m_currentTouchList = new string[]
		{
			"mtxt_trdit_001",
			"mtxt_trdit_005",
			"mtxt_trdit_002",
			"mtxt_trdit_006",
			"mtxt_trdit_003",
			"mtxt_trdit_007",
			"mtxt_trdit_004",
			"mtxt_trdit_008",
		};
		
		m_itemTable = MenuManager.GetAllTradeItemTable(out m_itemProduceTable, out m_itemNumTable);
		
		m_cursor = 0;
		m_select = 0;
		m_page = 0;
		// For example, 20 items give (20 - 1) / 8 = 2, shown as three pages.
		m_pageMax = (m_itemTable.Length - 1) / LIST_SIZE;
	}
	
	protected override void Initialize()
	{
		MenuManager.TradeMenuBalloon(m_menuWindow);
		
		GetMenuObjectFont("mtxt_trdite_002").SetVisible(false);
		
		MenuObjectFont mofPage = GetMenuObjectFont("sttxt_page_R");
		MenuObjectFont mofPageMax = GetMenuObjectFont("sttxt_pagex_R");
		mofPage.SetColor(NGUIText.ColorType.MENU_BASE);
		mofPageMax.SetColor(NGUIText.ColorType.MENU_BASE);
		
		mofPageMax.SetStatusOptionId(m_pageMax + 1);
		
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
		
		GetMenuObjectFont("mtxt_n_001").SetMenuListText(MenuSheetType.CMD, 970);
		
		SetPage();
		SetWindow();
		
		m_cursorObj.SetSpace(40.0f);
		SetSelectObject(m_currentTouchList[m_cursor], true, true);
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);

		TradeManager.ItemMonitorInit();

		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont mof_perio = GetMenuObjectFont("mtxt_cmd_940");
			MenuObjectFont mof_perio_n = GetMenuObjectFont("trtxt_perio_R");
			
			// Starts the label at the value's old left edge and the value at the label's right
			// edge, then anchors them so they stay joined.
			FbxObjSetX(mof_perio, mof_perio_n.position.x - (mof_perio_n.width * 0.5f) + (mof_perio.width * 0.5f));
			FbxObjSetX(mof_perio_n, mof_perio.position.x + (mof_perio.width * 0.5f) + (mof_perio_n.width * 0.5f));
			
			mof_perio.SetBasePoint(BasePointType.RIGHT);
			mof_perio_n.SetBasePoint(BasePointType.LEFT);
			
			mof_perio.SetText(mof_perio.GetText() + " ");
		}
	}
	
	protected override void Release()
	{
		TradeManager.ItemMonitorEnd();
	}
	
	protected override void Update()
    {
		string input = InputManager.get_button_name_touch_up(0);
		
		if (input.Length > 0)
		{
			switch (input)
			{
			case "btn_L_btn":
				BtnL();
				break;
			case "btn_R_btn":
				BtnR();
				break;
				
			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
				break;
				
			default:
				if (CursorTouch(ref m_cursor, m_currentTouchList, input))
				{
				}
				else
				{
					// The touch path rebuilds m_select the same way CursorInput does, eight per
					// page.
					m_select = m_cursor + 8 * m_page;

					SetWindow();
					SEselect();
				}
				break;
			}
		}
		else
		{
			int key = InputManager.GetMenuInput(false);
			
			if (key > 0)
			{
				switch (key)
				{
				case 64:
					Close();
					break;
				case 32:
					Cancel();
					break;
					
				default:
					CursorInput(key);
					break;
				}
			}
		}
    }

	// 縦移動
	private void CursorInput(int input)
	{
		int bkPage = m_page;
		
		// Passes 2 where the other trade menus pass 1, and bounds moves by the full item count.
		if (CursorInputPage(ref m_cursor, ref m_page, input, LIST_SIZE, m_itemTable.Length, 2, 0))
		{
			SEselect();
			SetSelectObject(m_currentTouchList[m_cursor], true, true);
			
			m_select = m_cursor + 8 * m_page;
			SetWindow();
			
			if (m_page != bkPage)
			{
				SetPage();
			}
		}
	}
	
	private void SetPage()
	{
		MenuObjectFont mofPage = GetMenuObjectFont("sttxt_page_R");
		mofPage.SetStatusOptionId(m_page + 1);
		
		for (int i = 0; i < 8; i++)
		{
			int bkid = i + (m_page * 8);
			
			// The names follow the touch list order. For i = 0, 1, 2, 3, temp1 gives 001, 005,
			// 002, 006, and temp2 gives 001, 006, 002, 007, so right-column pictures are numbered
			// 006 to 009.
			string temp1 = ((i / 2) + (((i % 2) * 4) + 1)).ToString("000");
			string temp2 = ((i / 2) + (((i % 2) * 5) + 1)).ToString("000");
			
			MenuObjectFont mofName = GetMenuObjectFont(m_currentTouchList[i]);
			MenuObjectFont mofDemand = GetMenuObjectFont("trtxt_proctiv_" + temp1 + "_R");
			MenuObject objYaruki = GetMenuObject("pic_tatsujin_" + temp2);

			if (bkid < m_itemTable.Length)
			{
				mofName.SetMenuListMsgId(m_itemTable[bkid] + 1);
				mofDemand.SetText(m_itemProduceTable[bkid].ToString());
				
				mofName.SetVisible(true);
				mofName.SetEnableTouch(true);
				mofDemand.SetVisible(true);

				// The picture shows only when the first entry of the item's itemRanking row equals
				// 19.
				objYaruki.SetVisible(TradeManager.itemRanking[m_itemTable[bkid]][0] == 19);
			}
			else
			{
				mofName.SetVisible(false);
				mofName.SetEnableTouch(false);
				mofDemand.SetVisible(false);
				objYaruki.SetVisible(false);
			}
		}
	}
	
	private void SetWindow()
	{
		MenuObjectFont mofTerm = GetMenuObjectFont("mtxt_trdite_001");
		// m_select must point at a filled row. The message id is the item id plus one.
		mofTerm.SetMenuListMsgId(m_itemTable[m_select] + 1);
	}
	
	private void BtnL()
	{
		// The left button passes the same code that Update's other menus use for btn_L_btn.
		CursorInput(512);
	}
	private void BtnR()
	{
		CursorInput(256);
	}
	
	// 戻る
	private void Cancel()
	{
		SEcancel();
		
		PrevMenu(MENU_ID.NONE);
	}
	// 閉じる
	private void Close()
	{
		SEclose();

		m_menuManager.MenuExit();
	}
}
