/*
 * Serves as the base for menu screens: the public wrappers Initialize_, Update_, Draw_ and
 * Release_ run the subclass hooks with shared setup and teardown around them. Initialize_ creates
 * the window named in m_menuWindowName and registers touch areas from m_currentTouchList or the
 * layered m_touchLists. Update_ turns a touch release on a listed object into a selection through
 * SetSelectObject, which moves the shared MenuCursor and flash text. The Cursor* methods compute
 * grid, paged, scrolling and column-major cursor moves, and call m_cursorInputFunc when the
 * selection changes. The remaining helpers look up window objects, set button guides and sounds,
 * and shift object positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuBase {
	protected const int INPUT_PAGE_NOT_UP_REPEAT = 0x2;
	protected const int INPUT_PAGE_NOT_DOWN_REPEAT = 0x4;
    protected const int INPUT_PAGE_NOT_RIGHT_REPEAT = 0x8;
	protected const int INPUT_PAGE_NOT_LEFT_REPEAT = 0x10;
    protected const int INPUT_PAGE_NOT_UP = 0x20;
	protected const int INPUT_PAGE_NOT_DOWN = 0x20;
    protected const int INPUT_PAGE_NOT_UP_AND_DOWN_REPEAT = 0x6;
	protected const int INPUT_PAGE_NOT_RIGHT_AND_LEFT_REPEAT = 0x18;
	protected const int INPUT_PAGE_NOT_ALL_REPEAT = 0x1e;
	protected const int NPUT_PAGE_NOT_UP_AND_DOWN = 0x20;
	protected const int INPUT_NOT_MOVE = 0;
	protected const int INPUT_MOVE_OK = 1;
	protected const int INPUT_UP_OVER = 2;
	protected const int INPUT_RIGHT_OVER = 3;
	protected const int INPUT_DOWN_OVER = 4;
	protected const int INPUT_LEFT_OVER = 5;
	protected const int INPUT_UP_OVER_REPEAT = 6;
	protected const int INPUT_DOWN_OVER_REPEAT = 7;
	/// <summary>
	/// Optional callback that SetSelectObject and the Cursor* methods run when they change the
	/// selection; null means no callback.
	/// </summary>
	protected CursorInputFunc m_cursorInputFunc;
	protected MenuWindow m_menuWindow;
	protected MenuManager m_menuManager;
	protected MenuCursor m_cursorObj;
	protected MenuFlashText m_flashText;
	protected MenuButton m_menuButton;
	protected MenuGuide m_menuGuide;
	protected string m_menuWindowName;
	protected MENU_ID m_type;
	/// <summary>
	/// Names of window objects that react to touch right now; Update_ only selects objects whose
	/// names appear here, and SetTouchLayer swaps this for one entry of m_touchLists.
	/// </summary>
	protected string[] m_currentTouchList;
	/// <summary>
	/// Touch name lists indexed by touch layer; when this is set, RegisterTouch registers every
	/// layer at once instead of only m_currentTouchList.
	/// </summary>
	protected string[][] m_touchLists;
	/// <summary>
	/// Per-name touch rectangle adjustments that RegisterTouch applies, stored as (left, top,
	/// right, bottom).
	/// </summary>
	protected Dictionary<string, Vector4> m_touchRectAdjustList = new Dictionary<string, Vector4>();
	/// <summary>
	/// When true, Update_ moves the cursor to a touched object named in m_currentTouchList.
	/// </summary>
	protected bool m_isAutoCursor;
	/// <summary>
	/// When false, Release_ keeps m_menuWindow instead of deleting it.
	/// </summary>
	protected bool m_isDeleteWindow;
	protected bool m_isInitialize;
	/// <summary>
	/// Only stores defaults; nothing is created until Initialize_, so subclasses can set the window
	/// name and touch lists in their own constructors first.
	/// </summary>
	protected MenuBase(MENU_ID type) {
		m_cursorInputFunc = null;
		m_menuManager = MenuManager.Instance;
		m_menuWindow = null;
		m_currentTouchList = null;
		m_isAutoCursor = true;
		m_isDeleteWindow = true;
		m_isInitialize = false;
		m_type = type;
		m_menuWindowName = string.Empty;
	}
	/// <summary>
	/// These are write-only hookups set from outside; SetSelectObject and ClearSelectObject use
	/// m_cursorObj and m_flashText without null checks, so both must be assigned before any
	/// selection.
	/// </summary>
	public MenuCursor cursor {
		set {
			m_cursorObj = value;
		}
	}
	public MenuFlashText flashText {
		set {
			m_flashText = value;
		}
	}
	public MenuButton menuButton {
		set {
			m_menuButton = value;
		}
	}
	public MenuGuide menuGuide {
		set {
			m_menuGuide = value;
		}
	}
    ~MenuBase()
    {

    }
	protected virtual void Initialize() {}
	/// <summary>
	/// The order matters: the window must exist before RegisterTouch looks up objects in it, and
	/// touch lists filled inside the subclass Initialize are not registered by this call. With an
	/// empty window name no window is created and RegisterTouch returns early.
	/// </summary>
	public void Initialize_() {
		if (m_menuWindowName.Length > 0) {
			m_menuWindow = m_menuManager.CreateMenuWindow(m_menuWindowName);
		}
        RegisterTouch();
        Initialize();
		m_isInitialize = true;
	}
	protected virtual void Release() {}
	public void Release_() {
		// The subclass Release runs first, while m_menuWindow is still available to it.
		Release();
		if (m_isDeleteWindow && m_menuWindow != null) {
			m_menuManager.DeleteMenuObject(m_menuWindow);
			m_menuWindow = null;
		}
		m_isInitialize = false;
	}
	protected virtual void Update() {}
	public void Update_() {
		// Subclass logic runs before the sign-in check and the touch handling below.
		Update();
		// The check is skipped on the title menu and while GameCore is in the TRADE state.
		if (m_type != MENU_ID.TITLE_MENU && GameCore.m_state != GameCore.State.TRADE) {
			GameCore.CheckSignedIn();
		}
		if (m_isAutoCursor) {
			// The released touch name is matched against m_currentTouchList; an empty string means
			// nothing was released this frame.
			string touch_up = InputManager.get_button_name_touch_up(0);
			if (touch_up.Length > 0 && m_menuWindow != null && m_currentTouchList != null) {
				for (int i = 0; i < m_currentTouchList.Length; i++) {
					if (m_currentTouchList[i] == touch_up) {
						MenuObject menuObject = m_menuWindow.GetMenuObject<MenuObject>(touch_up);
						this.SetSelectObject(menuObject);
					}
				}
			}
		}
	}
	protected virtual void Draw() {}
	public void Draw_() {
		Draw();
	}
	/// <summary>
	/// Each of these lookups returns null when no window exists, instead of dereferencing it.
	/// </summary>
	public MenuObjectBase GetMenuObjectBase(string objName) {
		if (m_menuWindow == null) {
			return null;
		}
		return m_menuWindow.GetMenuObject(objName);
	}
	public T GetMenuObject<T>(string objName) where T : MenuObjectBase {
        if (m_menuWindow == null)
        {
            return null;
        }
        return m_menuWindow.GetMenuObject<T>(objName);
    }
	public T GetMenuObject<T>(int index) where T : MenuObjectBase {
        return (m_menuWindow == null) ? null : m_menuWindow.GetMenuObject<T>(index);
	}
    public T[] GetMenuObjects<T>() where T : MenuObjectBase
    {
        if (m_menuWindow == null)
        {
            return null;
        }
        return m_menuWindow.GetMenuObjects<T>();
    }
	/// <summary>
	/// Button objects get neither the cursor nor flash text, and a null object changes nothing
	/// visible, but the callback runs in every case. Text objects flash when isFlashText is set;
	/// any other non-button object clears the flash instead.
	/// </summary>
	protected void SetSelectObject(MenuObject menuObject, bool isCursor = true, bool isFlashText = true) {
		if (menuObject != null && menuObject.type != MENU_OBJECT_TYPE.BUTTON) {
			if (isCursor) {
				m_cursorObj.SetCursor(menuObject, 0, -1);
			}
			if (isFlashText && menuObject.type == MENU_OBJECT_TYPE.TEXT) {
				m_flashText.SetFlashFont((MenuObjectFont)menuObject, 0);
            } else {
				m_flashText.Clear(0);
			}
		}
		if (m_cursorInputFunc != null) {
			m_cursorInputFunc();
		}
	}
	/// <summary>
	/// Requires a created window; the lookup result goes to the overload above, which tolerates a
	/// null object.
	/// </summary>
	protected void SetSelectObject(string objName, bool isCursor = true, bool isFlashText = true) {
		this.SetSelectObject(m_menuWindow.GetMenuObject<MenuObject>(objName), isCursor, isFlashText);
	}
	/// <summary>
	/// Hides cursor slot 0 and clears flash text slot 0, without running the callback.
	/// </summary>
	protected void ClearSelectObject() {
		m_cursorObj.SetCursor(null, 0, -1);
		m_flashText.Clear(0);
	}
	/// <summary>
	/// Nothing happens without touch lists or a window. Every non-button object first drops its old
	/// touch registration, so calling this again rebuilds the set, while buttons keep theirs.
	/// </summary>
	protected void RegisterTouch() {
		if (m_currentTouchList == null && m_touchLists == null) {
			return;
		}
		if (m_menuWindow == null) {
			return;
		}
        MenuObject[] menues = this.GetMenuObjects<MenuObject>();
		if (m_touchLists != null) {
			foreach (MenuObject obj in menues) {
				if (obj.type != MENU_OBJECT_TYPE.BUTTON) {
					obj.ReleaseTouchList();
				}
				// Each layer is checked separately; the break only leaves the name loop, so an
				// object named in several layers is registered once per layer, with that layer
				// index.
				for (int i = 0; i < m_touchLists.Length; i++) {
					foreach (string name in m_touchLists[i]) {
						if (obj.name == name) {
							if (m_touchRectAdjustList.ContainsKey(name)) {
								obj.RegisterTouchList(m_touchRectAdjustList[name], true, i);
							} else {
								obj.RegisterTouchList(true, i);
							}
							break;
						}
					}
				}
			}
			// After all layers are registered, the current list follows the layer that
			// InputManager reports.
			int touchLayer = InputManager.GetTouchLayer();
			m_currentTouchList = m_touchLists[touchLayer];
		} else {
            // Without layers, the single list is registered as layer 0.
            foreach (MenuObject obj in menues)
            {
				if (obj.type != MENU_OBJECT_TYPE.BUTTON) {
					obj.ReleaseTouchList();
				}
				foreach (string objName in this.m_currentTouchList) {
					if (obj.name == objName) {
						if (m_touchRectAdjustList.ContainsKey(objName)) {
							obj.RegisterTouchList(m_touchRectAdjustList[objName], true, 0);
						} else {
							obj.RegisterTouchList(true, 0);
						}
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Keeps InputManager, the menu button and m_currentTouchList on the same layer; a layer beyond
	/// the list count is ignored and changes nothing.
	/// </summary>
	protected void SetTouchLayer(int layer) {
		if (m_touchLists == null || layer >= m_touchLists.Length) {
			return;
		}
		InputManager.SetTouchLayer(layer);
		m_menuButton.SetTouchLayer(layer);
		this.m_currentTouchList = m_touchLists[layer];
	}
	/// <summary>
	/// The parameters arrive as top, right, bottom, left but are stored as (left, top, right,
	/// bottom). The value takes effect only at the next RegisterTouch and replaces any earlier
	/// value for the same name.
	/// </summary>
	protected void SetTouchRectAdjust(string touchName, int top, int right, int bottom, int left) {
		if (m_touchRectAdjustList == null) {
			return;
		}
		Vector4 value = new Vector4((float)left, (float)top, (float)right, (float)bottom);
		if (m_touchRectAdjustList.ContainsKey(touchName)) {
			m_touchRectAdjustList[touchName] = value;
			return;
		}
		m_touchRectAdjustList.Add(touchName, value);
	}
	/// <summary>
	/// Returns true only when the touched name is already the selected entry, so a first tap
	/// selects and a second tap confirms. For touchList {a, b, c} with cursor 0, touching b sets
	/// cursor to 1, runs the callback and returns false; touching b again returns true. Names not
	/// in the list return false and leave cursor alone.
	/// </summary>
	protected bool CursorTouch(ref int cursor, string[] touchList, string touchName) {
		if (touchList.Length == 0) {
			return false;
		}
        int index = Array.IndexOf(touchList, touchName);
		if (index < 0) {
			return false;
		}
		if (index == cursor) {
			return true;
		}
		if (m_cursorInputFunc != null) {
			m_cursorInputFunc();
		}
		cursor = index;
        return false;
	}
	/// <summary>
	/// Moves cursor through a row-major grid of length cells, width per row, where the last row may
	/// be short. Input 1 goes up a row, 2 down, 4 left and 8 right, wrapping at the edges; other
	/// input values do nothing. Returns whether the cursor moved.
	/// </summary>
	protected bool CursorInput(ref int cursor, int input, int width, int length, bool[] notSelectTable = null) {
		if (length <= 0) {
			return false;
		}
		// A table shorter than the grid is dropped with an error log rather than indexed out of
		// range.
		if (notSelectTable != null && notSelectTable.Length < length) {
			Debug.LogError("notSelectTable not enough length");
			notSelectTable = null;
		}
		bool isLoop = true;
		if (width > length) {
			width = length;
		}
		// Example: width 3 and length 7 give rowCount 3 and lastRowWidth 3 - (9 - 7) = 1, and
		// cursor 5 is row 1, column 2.
		int rowCount = length / width;
		rowCount += (((length % width) <= 0) ? 0 : 1);
		int column = cursor % width;
		int row = cursor / width;
		int lastRowWidth = width - (width * rowCount - length);
		bool isMoved = false;
		// Up with a single row returns false. From cursor 2 in the 3-wide, 7-cell grid, row -1
		// wraps to 2, but cell 8 is past the end, so it steps back to row 1, giving cursor 5.
		if (input == INPUT_MOVE_OK) {
			if (width == length) {
				return false;
			}
			isMoved = true;
			row--;
			if (row < 0) {
				if (isLoop) {
					row = rowCount - 1;
				} else {
					row = 0;
					isMoved = false;
				}
			}
			if (row * width + column >= length) {
				row--;
			}
        } else if (input == 8) {
            if (width <= 1) {
                return false;
            }
            isMoved = true;
            if (isLoop) {
                column = (column + 1) % width;
            } else if (++column == width) {
				column = width - 1;
				isMoved = false;
			}
			if (row * width + column >= length) {
				if (isLoop) {
					column = 0;
				} else {
					column = lastRowWidth - 1;
					isMoved = false;
				}
			}
		} else if (input == 2) {
			if (width == length) {
				return false;
			}
			isMoved = true;
			row++;
			if (row == rowCount) {
				if (isLoop) {
					row = 0;
				} else {
					row = rowCount - 1;
					isMoved = false;
				}
			}
			if (row * width + column >= length) {
				if (isLoop) {
					row = 0;
				} else {
					row--;
					isMoved = false;
				}
			}
		} else if (input == 4) {
            if (width <= 1) {
                return false;
            }
            isMoved = true;
            if (isLoop) {
                column = (column + width - 1) % width;
            } else {
				if (--column < 0) {
					column = 0;
					isMoved = false;
				}
			}
			if (row * width + column >= length) {
				column = lastRowWidth - 1;
			}
		}
		// The callback runs before cursor is updated. A cell marked in notSelectTable is skipped
		// by repeating the same move from it.
		if (isMoved) {
			if (m_cursorInputFunc != null) {
				m_cursorInputFunc();
			}
			cursor = row * width + column;
			if (notSelectTable != null && notSelectTable[cursor]) {
				this.CursorInput(ref cursor, input, width, length, notSelectTable);
			}
		}
		return isMoved;
	}
	/// <summary>
	/// Moves cursor within pages of oneLength entries, width per row, changing page when a move
	/// runs off a page edge; the last page may be short. Input 1 is up, 2 down, 4 left, 8 right,
	/// 512 previous page and 256 next page. Option bits 16 and 8 block page changes from left and
	/// right moves, 2 and 4 from up and down moves, and 32 blocks any page change from a vertical
	/// move.
	/// </summary>
	protected bool CursorInputPage(ref int cursor, ref int page, int input, int oneLength, int length, int width = 1, int option = 0) {
		if (length == 0) {
			return false;
		}
		bool isLoop = true;
		if (oneLength > length) {
			oneLength = length;
		}
		if (width < 1) {
			width = 1;
		}
		// Example: oneLength 6, length 14 and width 3 give pageCount 3, lastPageLength 2, rowCount
		// 2, lastRowWidth 3, lastPageRowCount 1 and lastPageLastRowWidth 1.
		int pageCount = (length - 1) / oneLength + 1;
		int lastPageLength = oneLength + (length - oneLength * pageCount);
		int rowCount = oneLength / width;
		rowCount += (((oneLength % width) <= 0) ? 0 : 1);
		int lastRowWidth = width - (width * rowCount - oneLength);
		int lastPageRowCount = lastPageLength / width;
		lastPageRowCount += (((lastPageLength % width) <= 0) ? 0 : 1);
		int lastPageLastRowWidth = width - (width * lastPageRowCount - lastPageLength);
		bool isMoved = false;
		int column = cursor % width;
		int row = cursor / width;
		int prevColumn = column;
		int prevRow = row;
		int prevCursor = cursor;
		int prevPage = page;
		if (input == INPUT_MOVE_OK) {
			row--;
			isMoved = true;
		} else if (input == INPUT_UP_OVER) {
			row++;
			isMoved = true;
		} else if (input == 4) {
			column--;
			isMoved = true;
		} else if (input == 8) {
			column++;
			isMoved = true;
		} else if (input == 512) {
			page--;
			isMoved = true;
		} else if (input == 256) {
			page++;
			isMoved = true;
		}
		if (isMoved) {
			isMoved = false;
			bool isVertical = false;
			// Horizontal moves off a row edge change page: from page 0, cursor 5 (row 1, column
			// 2), right gives column 3, so page becomes 1 and column 0, landing on cursor 3.
			if (prevColumn != column) {
				if (column < 0) {
					page--;
					column = width - 1;
				} else if (column >= width) {
					page++;
					column = 0;
				} else if (page == pageCount - 1) {
					if (row == lastPageRowCount - 1 && column >= lastPageLastRowWidth) {
						page++;
						column = 0;
					}
				} else if (row == rowCount - 1 && column >= lastRowWidth) {
					page++;
					column = 0;
				}
				// A blocked horizontal page change restores both page and column.
				if ((option & 16) > 0 && page < prevPage || (option & 8) > 0 && page > prevPage) {
					page = prevPage;
					column = prevColumn;
				}
			} else if (prevRow != row) {
				isVertical = true;
				if (row < 0) {
					page--;
					row = rowCount - 1;
				} else if (page == pageCount - 1) {
					if (row >= lastPageRowCount) {
						page++;
						row = 0;
					} else if (row == lastPageRowCount - 1 && column >= lastPageLastRowWidth) {
						page++;
						row = 0;
					}
				} else if (row >= rowCount) {
					page++;
					row = 0;
				} else if (row >= rowCount - 1 && column >= lastRowWidth) {
					page++;
					row = 0;
				}
				if ((option & 2) > 0 && page < prevPage || (option & 4) > 0 && page > prevPage) {
					page = prevPage;
					row = prevRow;
				}
				// Bit 32 restores only the page and keeps the new row, so the cursor wraps within
				// the same page.
				if ((option & 32) > 0 && page < prevPage || (option & 32) > 0 && page > prevPage) {
					page = prevPage;
				}
			}
			// After a page change, the page wraps around and the position is pulled into the
			// target page. Example: page 0, cursor 5 with input 512 wraps to page 2, whose only
			// row holds one entry, so row becomes 0 and column 0, giving cursor 0.
			if (prevPage != page) {
				if (page >= pageCount) {
					if (isLoop) {
						page = 0;
					} else {
						page = prevPage;
						column = prevColumn;
						row = prevRow;
					}
				} else if (page < 0) {
					if (isLoop) {
						page = pageCount - 1;
					} else {
						page = prevPage;
						column = prevColumn;
						row = prevRow;
					}
				}
				if (row == rowCount - 1 && column >= lastRowWidth) {
					if (isVertical) {
						row = rowCount - 2;
					} else {
						column = lastRowWidth - 1;
					}
				} else if (page == pageCount - 1 && row >= lastPageRowCount - 1) {
					row = lastPageRowCount - 1;
					if (column >= lastPageLastRowWidth) {
						if (isVertical) {
							if (--row < 0) {
								row = 0;
								column = lastPageLastRowWidth - 1;
							}
						} else {
							column = lastPageLastRowWidth - 1;
						}
					}
				}
			} else if (page == pageCount - 1 && row >= lastPageRowCount - 1) {
				row = lastPageRowCount - 1;
				if (column >= lastPageLastRowWidth) {
					if (isVertical) {
						if (--row < 0) {
							row = 0;
							column = lastPageLastRowWidth - 1;
						}
					} else {
						column = lastPageLastRowWidth - 1;
					}
				}
			}
		}
		// The result is compared with the starting values, so a move that the option bits fully
		// undid returns false and skips the callback.
		cursor = row * width + column;
		if (page != prevPage || cursor != prevCursor) {
			isMoved = true;
		}
		if (isMoved && m_cursorInputFunc != null) {
			m_cursorInputFunc();
		}
		return isMoved;
	}
	/// <summary>
	/// Scrolls a one-column list in which top is the first visible index and oneLength entries
	/// show; when everything fits, it is a plain CursorInput. Example: with oneLength 4, AllLength
	/// 10 and top 3, up at cursor 3 gives top 2, cursor 2; down at cursor 6 gives top 4, cursor 7.
	/// </summary>
	protected bool CursorInputScroll(ref int cursor, ref int top, int input, int oneLength, int AllLength) {
		if (oneLength >= AllLength) {
			top = 0;
			return this.CursorInput(ref cursor, input, 1, AllLength, null);
		}
		if (input == INPUT_MOVE_OK) {
			if (top == cursor) {
				// Up from the first entry wraps to the end and shows the last oneLength entries.
				if (cursor == 0) {
					top = AllLength - oneLength;
					cursor = AllLength - 1;
				} else {
					top--;
					cursor--;
				}
				return true;
			}
		} else if (input == INPUT_UP_OVER && cursor - top >= oneLength - 1) {
			// Down from the last entry wraps to the start.
			if (cursor == AllLength - 1) {
				top = 0;
				cursor = 0;
			} else {
				top++;
				cursor++;
			}
			return true;
		}
		// Moves inside the visible window work on the cursor relative to top, and top is then
		// added back.
		int relativeCursor = cursor - top;
		if (this.CursorInput(ref relativeCursor, input, 1, AllLength, null)) {
			cursor = top + relativeCursor;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Works like CursorInput but column-major: cursor = column * height + row, and each column
	/// fills top to bottom. Input 1 is up, 2 down, 4 left and 8 right. With PageSkip, stepping past
	/// the top or bottom of a column continues in the neighbouring column; without it, the row
	/// wraps inside the same column.
	/// </summary>
	protected bool CursorInputVertical(ref int cursor, int input, int height, int length, bool PageSkip = true, bool[] notSelectTable = null) {
		if (length <= 0) {
			return false;
		}
		if (height > length) {
			height = length;
		}
		// Example: height 3 and length 7 give columnCount 3 and lastColumnHeight 1; cursor 4 is
		// column 1, row 1.
		int columnCount = length / height;
		columnCount += (((length % height) <= 0) ? 0 : 1);
		int column = cursor / height;
		int row = cursor % height;
		int lastColumnHeight = height - (height * columnCount - length);
		bool isMoved = false;
		// From cursor 0 with PageSkip, row wraps to 2 and column to 2, then row clamps to the
		// one-entry last column, giving cursor 6.
		if (input == INPUT_MOVE_OK) {
			isMoved = true;
			if (--row < 0) {
				row = height - 1;
				if (PageSkip && --column < 0) {
					column = columnCount - 1;
					if (row >= lastColumnHeight) {
						row = lastColumnHeight - 1;
					}
				} else if (column * height + row >= length) {
					row = lastColumnHeight - 1;
				}
			}
		} else if (input == 8) {
			isMoved = true;
			if (++column >= columnCount || column * height + row >= length) {
				column = 0;
			}
		} else if (input == 2) {
			isMoved = true;
			if (++row >= height) {
				row = 0;
				if (PageSkip && ++column >= columnCount) {
					column = 0;
				}
			} else if (column * height + row >= length) {
				row = 0;
				column = 0;
			}
		} else if (input == 4) {
			isMoved = true;
			if (--column < 0) {
				column = columnCount - 1;
				if (column * height + row >= length) {
					column--;
				}
			}
		}
		if (isMoved) {
			if (m_cursorInputFunc != null) {
				m_cursorInputFunc();
			}
			cursor = column * height + row;
		}
		// As in CursorInput, this check runs only after a move.
		if (isMoved && notSelectTable != null && notSelectTable[cursor]) {
			this.CursorInputVertical(ref cursor, input, height, length, PageSkip, notSelectTable);
		}
		return isMoved;
	}
	/// <summary>
	/// Fills the chpic_n picture, if present, and the mtxt_player_n name from the party member; the
	/// name object must exist in the window.
	/// </summary>
	protected void SetCharaIconAndName(int partyNumber, int dir = 1) {
		MenuObjectCharacter menuObject = m_menuWindow.GetMenuObject<MenuObjectCharacter>("chpic_n");
		if (menuObject != null) {
			menuObject.SetCharacterId(MenuManager.GetPartyPictureId(partyNumber), true);
			menuObject.SetDir(dir);
		}
		m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n").SetMenuListMsgId(MenuManager.GetPartyCharaNameId(partyNumber));
	}
	/// <summary>
	/// Sets all three button slots, then shows the page guide when the window has a btn_L_btn
	/// object.
	/// </summary>
	protected void SetMenuButton(MenuButton.BUTTON_TYPE left, MenuButton.BUTTON_TYPE center, MenuButton.BUTTON_TYPE right, bool isLR = true) {
        this.SetMenuButton(MenuButton.BUTTON_ID.LEFT, left);
        this.SetMenuButton(MenuButton.BUTTON_ID.CENTER, center);
        this.SetMenuButton(MenuButton.BUTTON_ID.RIGHT, right);
		if (isLR && this.GetMenuObject("btn_L_btn") != null) {
			this.m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.PAGE);
		}
	}
	/// <summary>
	/// When _touch_button is 0, the on-screen button is shown with the requested type and the guide
	/// slot is cleared; otherwise the button is hidden and the guide shows the type instead.
	/// </summary>
	protected void SetMenuButton(MenuButton.BUTTON_ID buttonId, MenuButton.BUTTON_TYPE type) {
		CommonWork commonWork = GameCore.m_commonWork;
		if (commonWork._touch_button == 0) {
			m_menuGuide.CreateGuide(buttonId, MenuButton.BUTTON_TYPE.NONE);
			if (type != MenuButton.BUTTON_TYPE.NONE) {
				m_menuButton.SetVisible(buttonId, true);
				m_menuButton.ChangeButtonType(buttonId, type);
			} else {
				m_menuButton.SetVisible(buttonId, false);
			}
			return;
		}
		this.m_menuButton.SetVisible(buttonId, false);
		this.m_menuGuide.CreateGuide(buttonId, type);
	}
	/// <summary>
	/// Enables both arrow buttons at full alpha, or disables them at half alpha, and sets the
	/// matching page guide when isGuide is set; nothing happens unless both arrows exist.
	/// </summary>
	protected void SetArrowState(bool isValid, bool isGuide = true) {
        MenuObjectButton leftButton = this.GetMenuObjectButton("btn_L_btn");
        MenuObjectButton rightButton = this.GetMenuObjectButton("btn_R_btn");
		if (leftButton != null && rightButton != null) {
			if (isValid) {
				leftButton.SetEnableTouch(true);
				rightButton.SetEnableTouch(true);
				leftButton.SetAlpha(1f);
				rightButton.SetAlpha(1f);
				if (isGuide) {
					m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.PAGE);
				}
				return;
			}
			leftButton.SetEnableTouch(false);
			rightButton.SetEnableTouch(false);
			leftButton.SetAlpha(0.5f);
			rightButton.SetAlpha(0.5f);
			if (isGuide) {
				m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.NONE);
			}
		}
	}
	protected void NextMenu(MENU_ID menuId, bool prevStockClear = false) {
        this.m_menuManager.NextMenu(menuId, prevStockClear);
	}
	protected void PrevMenu(MENU_ID returnMenuId = MENU_ID.NONE) {
        this.m_menuManager.PrevMenu(returnMenuId);
	}
	protected MenuBase GetPrevMenu(int prev = 1) {
		return m_menuManager.GetPrevMenu(prev);
	}
	protected T GetFindPrevMenu<T>(int prev = 1) where T : MenuBase {
		return m_menuManager.GetFindPrevMenu<T>(prev);
	}
	public MENU_ID GetMenuType() {
		return m_type;
	}
	public MenuObject GetMenuObject(string objName) {
        return this.GetMenuObject<MenuObject>(objName);
	}
	public MenuObjectFont GetMenuObjectFont(string objName) {
		return this.GetMenuObject<MenuObjectFont>(objName);
	}
	public MenuObjectTexture GetMenuObjectTexture(string objName) {
        return this.GetMenuObject<MenuObjectTexture>(objName);
	}
	public MenuObjectButton GetMenuObjectButton(string objName) {
        return this.GetMenuObject<MenuObjectButton>(objName);
	}
	public MenuObjectCharacter GetMenuObjectCharacter(string objName) {
        return this.GetMenuObject<MenuObjectCharacter>(objName);
	}
	public bool IsInitialize() {
		return m_isInitialize;
	}
	/// <summary>
	/// These font helpers do nothing without a window, but they expect the named font object to
	/// exist.
	/// </summary>
	protected void SetMenuFontMsgId(string objName, int msgId) {
		if (m_menuWindow != null) {
			m_menuWindow.GetMenuObject<MenuObjectFont>(objName).SetMenuListMsgId(msgId);
		}
	}
	protected void SetMenuFontSheetMsgId(string objName, MenuSheetType sheetType, int msgId) {
		if (m_menuWindow != null) {
			m_menuWindow.GetMenuObject<MenuObjectFont>(objName).SetMenuListText(sheetType, msgId);
		}
	}
	protected void SetMenuFontBasePoint(string objName, BasePointType point) {
		if (m_menuWindow != null) {
			m_menuWindow.GetMenuObject<MenuObjectFont>(objName).SetBasePoint(point);
		}
	}
	/// <summary>
	/// Each SE helper plays one system sound effect through SoundManager; several helpers share the
	/// same sound.
	/// </summary>
	protected void SEselect() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.SEL_MOVE));
	}
	protected void SEkettei1() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.SEL_OK));
	}
	protected void SEkettei2() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.SEL_MOVE));
	}
	protected void SEkettei3() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.SHOP));
	}
	protected void SEkettei4() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.SEL_CANCEL));
	}
	protected void SEkettei5() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, 7));
	}
	protected void SEbuzzer() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.ERROR));
	}
	protected void SEcancel() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.SEL_CLOSE));
	}
	protected void SEclose() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.SEL_CLOSE));
	}
	protected void SEcancel2() {
		SoundManager.PlaySE(Sound.getSeName(Sound.SE_TYPE.SYSTEM, (int)Sound.system_se.SEL_CANCEL));
	}
	/// <summary>
	/// The name overloads skip when no window exists, and the object overloads skip null objects.
	/// Each change affects one axis and writes the whole position back.
	/// </summary>
	protected void FbxObjSetX(string name, float x) {
		if (m_menuWindow == null) {
			return;
		}
		MenuObject obj = GetMenuObject(name);
		this.FbxObjSetX(obj, x);
	}
	protected void FbxObjSetX(MenuObject obj, float x) {
		if (obj == null) {
			return;
		}
		Vector3 position = obj.position;
		position.x = x;
		obj.position = position;
	}
	protected void FbxObjPlusX(string name, float x) {
		if (m_menuWindow == null) {
			return;
		}
		MenuObject obj = GetMenuObject(name);
		this.FbxObjPlusX(obj, x);
	}
	protected void FbxObjPlusX(MenuObject obj, float x) {
		if (obj == null) {
			return;
		}
		Vector3 position = obj.position;
		position.x += x;
		obj.position = position;
	}
	protected void FbxObjSetY(string name, float y) {
		if (m_menuWindow == null) {
			return;
		}
		MenuObject obj = GetMenuObject(name);
		this.FbxObjSetY(obj, y);
	}
	protected void FbxObjSetY(MenuObject obj, float y) {
		if (obj == null) {
			return;
		}
		Vector3 position = obj.position;
		position.y = y;
		obj.position = position;
	}
	protected void FbxObjPlusY(string name, float y) {
		if (m_menuWindow == null) {
			return;
		}
		MenuObject obj = GetMenuObject(name);
		this.FbxObjPlusY(obj, y);
	}
	protected void FbxObjPlusY(MenuObject obj, float y) {
		if (obj == null) {
			return;
		}
		Vector3 position = obj.position;
		position.y += y;
		obj.position = position;
	}
	protected delegate void CursorInputFunc();
}
