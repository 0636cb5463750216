/*
 * Runs the sound settings screen, with one slider for BGM volume and one for SE volume, both
 * stored as 0–100 in the shared CommonWork. Initialize places both handles and gauges from the
 * saved values through SetHandle. After that, Update either passes every frame to HandleManipulate
 * while a handle is being dragged, or routes touches and keys. Dragging and the left/right keys
 * both write the volume, send it to SoundManager and refresh the number text. Cancel writes
 * CommonWork out before going back to the previous menu.
 */
using UnityEngine;

internal class MenuSound : MenuBase
{
	/// <summary>
	/// Handle x range. Its span of 345 covers the full 0–100 volume travel, so each volume point is
	/// 3.45 units.
	/// </summary>
	private const int MAX_GAUGE_POS = 180;

	private const int MIN_GAUGE_POS = -165;

	private MenuObjectTexture m_handle01;

	private MenuObjectTexture m_handle02;

	private MenuObjectTexture m_selectHandle;

	private MenuObjectTexture m_gauge01;

	private MenuObjectTexture m_gauge02;

	private MenuObjectTexture m_selectGauge;

	private MenuObjectFont m_mtxtBgmValue;

	private MenuObjectFont m_mtxtSeValue;

	/// <summary>
	/// Gap between the handle's x and the finger's x when the drag began, so the handle keeps its
	/// grab point instead of jumping its centre to the finger.
	/// </summary>
	private float m_offset;

	/// <summary>
	/// Set from the frame a handle is touched until the finger lifts; while it is set, Update does
	/// nothing but HandleManipulate.
	/// </summary>
	private bool m_isHandle;

	private int m_handleId;

	/// <summary>
	/// Cursor row: 0 is BGM and 1 is SE. It also indexes m_currentTouchList and chooses the target
	/// of KeyLeft and KeyRight.
	/// </summary>
	private int m_select;

	private CommonWork m_cw = GameCore.m_commonWork;

	public MenuSound(MENU_ID type) : base(type)
	{
		m_menuWindowName = "config_c1";
		m_currentTouchList = new string[4] { "mtxt_cmd_1450", "mtxt_cmd_1451", "pic_vol_tsumami_001", "pic_vol_tsumami_002" };
	}

	protected override void Initialize()
	{
		m_menuManager.ChangeWall(1);
		m_menuManager.SetSign("pic_n", MenuSign.SIGN_ID.SETTING, MenuSign.Point.NO_CANGE);
		m_handle01 = GetMenuObjectTexture("pic_vol_tsumami_001");
		m_handle02 = GetMenuObjectTexture("pic_vol_tsumami_002");
		m_gauge01 = GetMenuObjectTexture("pic_vol_bar_g_001");
		m_gauge02 = GetMenuObjectTexture("pic_vol_bar_g_002");
		m_selectHandle = null;
		m_offset = 0f;
		m_isAutoCursor = false;
		SetHandle(0, m_cw._bgm);
		SetHandle(1, m_cw._se);
		m_mtxtBgmValue = GetMenuObjectFont("mtxt_cmd_n_001");
		m_mtxtSeValue = GetMenuObjectFont("mtxt_cmd_n_002");
		m_mtxtBgmValue.SetBasePoint(BasePointType.RIGHT);
		m_mtxtSeValue.SetBasePoint(BasePointType.RIGHT);
		// m_select is not reset here; on a fresh instance it is 0, so the BGM row starts
		// highlighted.
		SetSelectObject(m_currentTouchList[m_select], true, true);
		SetBgm();
		SetSe();
		SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Update()
	{
		if (m_isHandle)
		{
			HandleManipulate();
			return;
		}
		string touchName = InputManager.get_button_name_touch(0);
		if (touchName.Length > 0)
		{
			if (touchName == "pic_vol_tsumami_001")
			{
				m_isHandle = true;
				m_handleId = 0;
				m_selectHandle = m_handle01;
				m_selectGauge = m_gauge01;
				m_select = 0;
				SetSelectObject(m_currentTouchList[0], true, true);
			}
			else if (touchName == "pic_vol_tsumami_002")
			{
				m_isHandle = true;
				m_handleId = 1;
				m_selectHandle = m_handle02;
				m_selectGauge = m_gauge02;
				m_select = 1;
				SetSelectObject(m_currentTouchList[1], true, true);
			}
			if (m_selectHandle != null)
			{
				Vector2 fingerPos = InputManager.get_finger_pos(0);
				// Moves the finger into the handle's frame by shifting x by 480 and flipping y
				// around 270; only x feeds the offset.
				fingerPos.x -= 480f;
				fingerPos.y = 270f - fingerPos.y;
				m_offset = m_selectHandle.position.x - fingerPos.x;
			}
		}
		// This runs in the same frame as a handle grab, and the drag itself starts on the next
		// frame.
		string touchUpName = InputManager.get_button_name_touch_up(0);
		if (touchUpName.Length > 0)
		{
			if (touchUpName == "btn_right")
			{
				Cancel();
			}
			else
			{
				SEselect();
				SetSelectObject(touchUpName, true, true);
			}
			return;
		}
		int input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
		if (input <= 0)
		{
			return;
		}
		switch (input)
		{
		case 4:
			KeyLeft();
			break;
		case 8:
			KeyRight();
			break;
		case 32:
			Cancel();
			break;
		default:
			// Codes not handled above go to CursorInput; the highlight and sound follow only when
			// it reports a change of m_select.
			if (CursorInput(ref m_select, input, 1, 2, null))
			{
				SetSelectObject(m_currentTouchList[m_select], true, true);
				SEselect();
			}
			break;
		}
	}

	private void HandleManipulate()
	{
		Vector2 fingerPos = InputManager.get_finger_pos(0);
		// The clamped position maps linearly to volume. With the finger at x 480 and no offset,
		// pos is 0, becomes 165 after the shift, rate is 165/345 ≈ 0.478, and volume truncates to
		// 47.
		float pos = fingerPos.x - 480f + m_offset;
		if (pos > MAX_GAUGE_POS)
		{
			pos = MAX_GAUGE_POS;
		}
		if (pos < MIN_GAUGE_POS)
		{
			pos = MIN_GAUGE_POS;
		}
		FbxObjSetX(m_selectHandle, pos);
		pos += 165f;
		float rate = pos / 345f;
		Vector3 scale = m_selectGauge.scale;
		scale.x = rate;
		m_selectGauge.scale = scale;
		int volume = (int)(100f * rate);
		if (m_handleId == 0)
		{
			m_cw._bgm = (byte)volume;
			SoundManager.SetVolumeBGM(m_cw._bgm * 0.01f);
		}
		else
		{
			m_cw._se = (byte)volume;
			SoundManager.SetVolumeSE(m_cw._se * 0.01f);
		}
		// Volume is applied on every drag frame. Only on release is the handle re-registered in
		// the touch list and the drag state cleared.
		if (InputManager.is_touch_up(0))
		{
			m_selectHandle.RegisterTouchList(true, 0);
			m_isHandle = false;
			m_selectHandle = null;
			m_selectGauge = null;
			SEselect();
		}
		SetBgm();
		SetSe();
	}

	private void SetHandle(int id, int v)
	{
		MenuObjectTexture menuObjectTexture;
		MenuObjectTexture menuObjectTexture2;
		if (id == 0)
		{
			menuObjectTexture = m_handle01;
			menuObjectTexture2 = m_gauge01;
		}
		else {
			if (id != 1)
			{
				return;
			}
			menuObjectTexture = m_handle02;
			menuObjectTexture2 = m_gauge02;
		}
		// Inverse of the drag mapping: v 0 gives x −165, v 100 gives 180 and v 50 gives 7.5, while
		// the gauge x-scale is v/100.
		float num = (float)v * 0.01f * 345f + -165f;
		FbxObjSetX(menuObjectTexture, num);
		Vector3 scale = menuObjectTexture2.scale;
		scale.x = (float)v * 0.01f;
		menuObjectTexture2.scale = scale;
		menuObjectTexture.RegisterTouchList(true, 0);
	}

	private void SetBgm()
	{
		m_mtxtBgmValue.SetText(m_cw._bgm.ToString());
	}

	private void SetSe()
	{
		m_mtxtSeValue.SetText(m_cw._se.ToString());
	}

	private void KeyLeft()
	{
		// Moves down to the next lower multiple of 5: 47 gives step 9 and so 45, and 45 gives step
		// 8 and so 40. At 0 the step clamps and no sound plays.
		int volume = (m_select == 0) ? m_cw._bgm : m_cw._se;
		int step = volume / 5;
		if (volume % 5 == 0)
		{
			step--;
		}
		if (step < 0)
		{
			step = 0;
		}
		else
		{
			SEselect();
		}
		volume = step * 5;
		ApplyVolume(volume);
	}

	private void KeyRight()
	{
		// Moves up to the next multiple of 5, so 47 and 45 both give 50. At 100 the step clamps to
		// 20, the volume stays 100 and no sound plays.
		int volume = (m_select == 0) ? m_cw._bgm : m_cw._se;
		int step = volume / 5 + 1;
		if (step > 20)
		{
			step = 20;
		}
		else
		{
			SEselect();
		}
		volume = step * 5;
		ApplyVolume(volume);
	}

	private void ApplyVolume(int volume)
	{
		// Stores the value for the row in m_select and applies it to SoundManager as a 0–1
		// fraction, then refreshes the text and moves that row's handle and gauge.
		if (m_select == 0)
		{
			m_cw._bgm = System.Convert.ToByte(volume);
			SoundManager.SetVolumeBGM(m_cw._bgm * 0.01f);
			SetBgm();
		}
		else
		{
			m_cw._se = System.Convert.ToByte(volume);
			SoundManager.SetVolumeSE(m_cw._se * 0.01f);
			SetSe();
		}
		SetHandle(m_select, volume);
	}

	private void Cancel()
	{
		// Writes the volumes in CommonWork out so that changes made on this screen persist after
		// leaving.
		CommonWorkSaveLoad.Write();
		SEcancel();
		m_menuManager.PrevMenu(MENU_ID.NONE);
	}
}
