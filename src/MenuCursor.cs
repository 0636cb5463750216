/*
 * Draws up to seven selection cursors as texture objects inside its own menu window, with each
 * slot able to track a target object. SetCursor places a slot just left of its target using that
 * slot's space, height and origin settings. Update shows or hides each tracking slot along with
 * its target unless that tracking is turned off. Slot settings persist until Clear resets them.
 */
using UnityEngine;

public class MenuCursor : MenuWindow {
	public const int NORMAL = 0;
	public const int RED = 1;
	private const int TYPE_ALL = 2;
	private const int CURSOR_MAX = 7;
	private const float CURSOR_SPACE = 5f;
	private const int CURSOR_PRIORITY = 10;
	// カーソル番号
	public static class CURSOR_ID {
		public const int MAIN = 0;
	}
	public static class MODE {
		public const int MENU = 0;
	}
	public const int SPACE_X = 0;
	private Texture m_cursorTexture1;
	private Texture m_cursorTexture2;
	/// <summary>
	/// Per-slot state, indexed by cursor slot 0 to 6.
	/// </summary>
	private MenuObjectTexture[] m_cursorList;
	private MenuObject[] m_targetObject;
	private float[] m_space;
	private float[] m_height;
	private bool[] m_isCursorUse;
	private bool[] m_originPoint;
	private bool m_isTargetObjVisible;
	/// <summary>
	/// Slot 1 starts with the second texture and the others with the first; every slot starts
	/// hidden and unused.
	/// </summary>
	public MenuCursor() : base("MenuCursor") {
		m_cursorTexture1 = Util.LoadTexture("menu/cursor/cursor_00.png", false);
		m_cursorTexture2 = Util.LoadTexture("menu/cursor/cursor_01.png", false);
		m_cursorList = new MenuObjectTexture[7];
		m_space = new float[7];
		m_height = new float[7];
		m_originPoint = new bool[7];
		m_targetObject = new MenuObject[7];
		m_isCursorUse = new bool[7];
		for (int i = 0; i < 7; i++) {
			m_cursorList[i] = new MenuObjectTexture((i != 1) ? m_cursorTexture1 : m_cursorTexture2, null);
			m_cursorList[i].SetVisible(false);
			m_cursorList[i].SetScale(0.5f);
			m_cursorList[i].objBody.transform.position = new Vector3(0f, 0f, -1f);
			m_cursorList[i].SetOffset(-0.01f, 0f);
			m_cursorList[i].SetPriority(CURSOR_PRIORITY);
			AddMenuObject(m_cursorList[i]);
			m_space[i] = 0f;
			m_height[i] = 0f;
			m_originPoint[i] = false;
			m_targetObject[i] = null;
			m_isCursorUse[i] = false;
		}
		m_isTargetObjVisible = true;
	}
	/// <summary>
	/// Only slots with a target follow that target's visibility, and SetCursorVisible ignores
	/// unused slots.
	/// </summary>
	public override void Update() {
		if (m_isTargetObjVisible) {
			for (int i = 0; i < 7; i++) {
				if (m_targetObject[i] != null) {
					SetCursorVisible(m_targetObject[i].GetVisible(), i);
				}
			}
		}
		base.Update();
	}
	/// <summary>
	/// Places the slot left of the target: x = target x - half the cursor width - 5 - space, minus
	/// half the target width unless the origin flag is set. Example: a target at x 100 with width
	/// 40, cursor width 20 and space 0 gives 100 - 10 - 5 - 20 = 65. A null target hides and frees
	/// the slot; type -1 keeps the current texture.
	/// </summary>
	public void SetCursor(MenuObject menuObject, int cursor = 0, int type = -1) {
		if (cursor >= 7) {
			return;
		}
		m_cursorList[cursor].SetVisible(true);
		if (menuObject == null) {
			m_targetObject[cursor] = null;
			m_cursorList[cursor].SetVisible(false);
			m_isCursorUse[cursor] = false;
			return;
		}
		float x = menuObject.position.x - m_cursorList[cursor].width * 0.5f - CURSOR_SPACE - m_space[cursor];
		if (!m_originPoint[cursor]) {
			x += -menuObject.width * 0.5f;
		}
		float y = menuObject.position.y + m_height[cursor];
		m_cursorList[cursor].SetPosition(x, y);
		m_targetObject[cursor] = menuObject;
		SetCursorType(type, cursor);
		m_isCursorUse[cursor] = true;
	}
	/// <summary>
	/// Places the slot at fixed coordinates without a target, so Update does not change its
	/// visibility.
	/// </summary>
	public void SetCursor(float x, float y, int cursor = 0, int type = -1) {
		if (cursor >= 7) {
			return;
		}
		m_cursorList[cursor].SetVisible(true);
		m_cursorList[cursor].SetPosition(x, y);
		SetCursorType(type, cursor);
		m_isCursorUse[cursor] = true;
	}
	/// <summary>
	/// Repositions right away when the slot already follows a target; SetHeight and
	/// SetIsOriginPoint take effect only at the next SetCursor.
	/// </summary>
	public void SetSpace(float space, int cursor = 0) {
		if (cursor >= 7) {
			return;
		}
		m_space[cursor] = space;
		if (m_isCursorUse[cursor] && m_targetObject[cursor] != null) {
			SetCursor(m_targetObject[cursor], cursor, -1);
		}
	}
	public void SetHeight(float height, int cursor = 0) {
		if (cursor >= 7) {
			return;
		}
		m_height[cursor] = height;
	}
	public void SetIsOriginPoint(bool isOrigin, int cursor = 0) {
		if (cursor >= 7) {
			return;
		}
		m_originPoint[cursor] = isOrigin;
	}
	public void SetCursorPriority(int priority, int cursor = 0) {
		if (cursor >= 7) {
			return;
		}
		m_cursorList[cursor].SetPriority(priority);
	}
	/// <summary>
	/// Types outside 0 and 1, such as the default -1, leave the texture unchanged.
	/// </summary>
	public void SetCursorType(int type, int cursor = 0) {
		if (type >= 0 && type < 2) {
			if (type == NORMAL) {
				m_cursorList[cursor].ChangeTexture(m_cursorTexture1, false);
			}
			if (type == RED) {
				m_cursorList[cursor].ChangeTexture(m_cursorTexture2, false);
			}
		}
	}
	public void SetCursorVisible(bool isVisible, int idx = 0) {
		if (idx >= 7) {
			return;
		}
		if (!m_isCursorUse[idx]) {
			return;
		}
		m_cursorList[idx].SetVisible(isVisible);
	}
	/// <summary>
	/// Resets a slot to its starting state, including slot 1's second texture.
	/// </summary>
	public void Clear(int idx = 0) {
		if (idx >= 7) {
			return;
		}
		m_cursorList[idx].SetVisible(false);
		m_space[idx] = 0f;
		m_height[idx] = 0f;
		m_originPoint[idx] = false;
		m_targetObject[idx] = null;
		m_isCursorUse[idx] = false;
		SetCursorType((idx != 1) ? 0 : 1, idx);
	}
	public void AllClear() {
		for (int i = 0; i < 7; i++) {
			Clear(i);
		}
	}
	public void SetIsTargetObjVisible(bool isVisible) {
		m_isTargetObjVisible = isVisible;
	}
}
