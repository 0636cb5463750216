/*
 * Tracks touch and mouse hits on named screen rectangles and turns Rewired controller state into
 * bit masks for menus. Rectangles are registered in a game layout whose height is 540 and whose
 * centre x is 480, and are converted to screen pixels with a top-left origin. Each frame update()
 * first ages every rectangle's tap counter and releases finger claims that left it, then stamps
 * rectangles hit by newly began touches; the query methods read those stamps. KeyInput builds one
 * button mask per frame and derives held, repeating and press-only masks for two input slots,
 * which GetMenuInput uses when slide input reports nothing. initialize() subscribes a handler that
 * rebuilds every rectangle from its stored game coordinates whenever the window size changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;

public class InputManager {
#region 定数
	/// <summary>
	/// First delay before a held key mask repeats in KeyInput.InputMenuRepeat;
	/// CONTINUATION_REPEAT_COUNT is the delay between later repeats. Both are counted down by
	/// Sys.frametime, so they share its units.
	/// </summary>
	public const int INIT_REPEAT_COUNT = 400;
	public const int CONTINUATION_REPEAT_COUNT = 120;
#endregion

#region 変数
	/// <summary>
	/// Every registered rectangle, in registration order. Lookups return the first match, so order
	/// decides which overlapping or same-tap rectangle a query reports.
	/// </summary>
	static private List<TouchRect> m_data_list = new List<TouchRect>();

	static private FlicInput m_flic_input = new FlicInput(); // フリック
	static private SlideInput m_slide_input = new SlideInput(); // スライド
	/// <summary>
	/// global:: selects the top-level KeyInput class below rather than the nested
	/// InputManager.KeyInput enum of the same name.
	/// </summary>
	static private global::KeyInput m_key_input = new global::KeyInput(); // キー
	/// <summary>
	/// Active touch layer; check_touch_rect, get_button_id_positoon and the debug colouring only
	/// treat rectangles with this layer as live.
	/// </summary>
	static private int m_layer = 0;

	/// <summary>タッチ不可能判定</summary>
	static private bool m_isDisableTouch = false;
#endregion

#region public関数
	public InputManager()
	{
	}

	public static bool isDisableTouch { get { return m_isDisableTouch;	} }

	/// <summary>
	/// Write-only; while set, KeyInput.GetPushKey skips every button read, but analog stick
	/// directions still come through.
	/// </summary>
	public static bool IsInputStop{ set{ m_key_input.IsKeyStop( value ); } }

	/// <summary>
	/// Each call adds one more subscription of MonitoringChangedScrenn to windowSizeChanged,
	/// alongside clearing the rectangles and the debug drag state.
	/// </summary>
	public static void initialize()
	{
		m_data_list.Clear();

		is_debug_rect = false;
		debug_rect_x = 0;
		debug_rect_y = 0;
		debug_rect_w = 0;
		debug_rect_h = 0;
		ScreenCtrl.windowSizeChanged += MonitoringChangedScrenn;
	}

	public static void release()
	{
	}

	public static void update()
	{
		// デバッグメニュー時は処理しない
		if( !DebugMenu.IsActive() )
		{
			// Must run before check_touch_rect: a rectangle tapped this frame is incremented first
			// and then set to 0, so queries see m_this_time 0 for exactly this frame and 1 after
			// the next update.
			update_touch_rect();
			// When _mouse[0] is not 0, a right-button press counts as the tap instead of a left
			// one.
			int[] finger_list = is_touch_down_list( GameCore.m_commonWork._mouse[0] == 0 );
			if( finger_list != null && finger_list.Length > 0 ) {
				check_touch_rect( finger_list );
			}

			m_key_input.Update();
		}
		// Slide input keeps updating while the debug menu is open, unlike touch and key input.
		m_slide_input.Update();

		debug_update ();
	}

	public static void SetTouchLayer ( int layer )
	{
		m_layer = layer;
	}

	public static int GetTouchLayer ()
	{
		return m_layer;
	}

	/// <summary>
	/// Changes only the first rectangle with that name.
	/// </summary>
	public static void SetTouchLayer ( string name, int layer )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_name == name ) {
				m_data_list[i].m_layer = layer;
				break;
			}
		}
	}

	/// <summary>
	/// Matched names are removed from the caller's array by shifting later entries down one slot
	/// and shrinking nums, so the array is rewritten in place. The rectangle loop stops once every
	/// name has been matched.
	/// </summary>
	public static void SetTouchLayer ( string[] names, int layer )
	{
		int nums = names.Length;
		for( int i = 0; i < m_data_list.Count; i++ ) {
			bool flag = false;
			for( int j = 0; j < nums; j++ ) {
				if( flag ) {
					names[j] = names[j+1];
					continue;
				}
				if( m_data_list[i].m_name == names[j] ) {
					m_data_list[i].m_layer = layer;
					flag = true;
					--nums;
					--j;
					continue;
				} else {
					continue;
				}
			}

			if( nums == 0 ) {
				break;
			}
		}
	}

	/// <summary>
	/// Only the first rectangle tapped this frame (m_this_time not above 0) is compared, so a
	/// second rectangle hit by the same tap never makes this true.
	/// </summary>
	public static bool is_register_rect( string name )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_this_time > 0 ) {
				continue;
			}

			// タップ時出ないと取得しない
			return m_data_list[i].m_name == name;
		}

		return false;
	}
	/// <summary>
	/// Name of the first rectangle tapped this frame, or an empty string when none was.
	/// </summary>
	public static string get_button_name_down()
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_this_time > 0 ) {
				continue;
			}

			// タップ時出ないと取得しない
			return m_data_list[i].m_name;
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns the first rectangle currently claimed by this finger, with no layer or enable check;
	/// claims are dropped by update_touch_rect once the finger leaves the rectangle.
	/// </summary>
	public static string get_button_name_touch( int finger_id = 0 )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_fingerid == finger_id ) {
				return m_data_list[i].m_name;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Stops at the first enabled rectangle claimed by the finger and reports its name only on the
	/// frame is_touch_up says the finger was released.
	/// </summary>
	public static string get_button_name_touch_up( int finger_id = 0 )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( !m_data_list[i].m_is_enable ) {
				continue;
			}

			if( m_data_list[i].m_fingerid == finger_id ) {
				if( is_touch_up( finger_id ) ) {
					return m_data_list[i].m_name;
				}
				break;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// m_last_time holds the frame count since the previous tap. Example: tapped, then tapped again
	/// five updates later, gives m_last_time 5, which is below 8 and counts as a double tap.
	/// </summary>
	public static string get_button_name_down_double()
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_this_time > 0 ) {
				continue;
			}

			// このフレームでタップしていて、以前にタップしたことのある
			// ものを返す
			if( m_data_list[i].m_last_time < 8 ) {
				return m_data_list[i].m_name;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// m_id of the first rectangle tapped this frame, or -1.
	/// </summary>
	public static int get_button_id_touch_down()
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_this_time > 0 ) {
				continue;
			}

			// タップ時出ないと取得しない
			return m_data_list[i].m_id;
		}

		return -1;
	}

	// 指定した座標にあるボタンを取得取る
	public static int get_button_id_positoon( float x, float y )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( is_position_rect( i, x, y ) && m_data_list[i].m_layer == m_layer && m_data_list[i].m_is_enable ) {
				return m_data_list[i].m_id;
			}
		}

		return -1;
	}

	/// <summary>
	/// Same as get_button_name_down_double but with a tighter window: the previous tap must be
	/// fewer than 4 updates back.
	/// </summary>
	public static int get_button_id_touch_double()
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_this_time > 0 ) {
				continue;
			}

			// このフレームでタップしていて、以前にタップしたことのある
			// ものを返す
			if( m_data_list[i].m_last_time < 4 ) {
				return m_data_list[i].m_id;
			}
		}

		return -1;
	}

	/// <summary>
	/// True for any touch that began, moved or stayed still; otherwise falls back to the configured
	/// mouse button (left when _mouse[0] is 0, right otherwise).
	/// </summary>
	public static bool is_touch()
	{
		foreach( Touch wkTouch in Input.touches ) {
			if( wkTouch.phase == TouchPhase.Stationary || wkTouch.phase == TouchPhase.Moved || wkTouch.phase == TouchPhase.Began ) {
				return true;
			}
		}

		int mouseKey = (GameCore.m_commonWork._mouse[0] == 0) ? 0 : 1;
		if( Input.GetMouseButton( mouseKey ) ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// タッチの番号取得
	/// </summary>
	/// <returns>The touch list.</returns>
	public static int[] GetTouchList()
	{
		List<int> wkList = new List<int>();
		foreach( Touch wkTouch in Input.touches ) {
			if( wkTouch.phase == TouchPhase.Stationary || wkTouch.phase == TouchPhase.Moved || wkTouch.phase == TouchPhase.Began ) {
				wkList.Add( wkTouch.fingerId );
			}
		}

		if( wkList.Count == 0 ) {
			int mouseKey = (GameCore.m_commonWork._mouse[0] == 0) ? 0 : 1;
			if( Input.GetMouseButton( mouseKey ) ) {
				wkList.Add( 0 );
			}
		}
		return( wkList.ToArray() );
	}

	/// <summary>
	/// Null when no current touch has this id; callers use that to fall back to the mouse.
	/// </summary>
	public static Touch? GetTouchFingerId( int finger_id )
	{
		for( int i = 0, num = Input.touchCount; i < num; i++ ) {
			Touch touch = Input.GetTouch(i);
			if( touch.fingerId == finger_id ) {
				return touch;
			}
		}

		return null;
	}

	/// <summary>
	/// If the finger exists but has ended or been cancelled, gotButton stays true, so the mouse is
	/// not checked and the result is false.
	/// </summary>
	public static bool is_touch_button( string button_name, int finger_id )
	{
		bool gotButton = false;
		if( finger_id >= 0 ) {
			Touch? wkTouch = GetTouchFingerId( finger_id );
			if( wkTouch != null ) {
				gotButton = true;
				if( wkTouch.Value.phase == TouchPhase.Stationary || wkTouch.Value.phase == TouchPhase.Moved || wkTouch.Value.phase == TouchPhase.Began ) {
					return is_button_rect( button_name, wkTouch.Value.fingerId );
				}
			}
		}
		if( !gotButton ) {
			int mouseKey = (GameCore.m_commonWork._mouse[0] == 0) ? 0 : 1;
			if( Input.GetMouseButton( mouseKey ) ) {
				return is_button_rect( button_name, 0 );
			}
		}

		return false;
	}

	/// <summary>
	/// Any phase other than Ended counts as touching, including Cancelled. The mouse button is
	/// picked by isLeftClick, not by the _mouse setting.
	/// </summary>
	public static bool is_touch_finger( int finger_id, bool isLeftClick = true )
	{
		if( finger_id >= 0 ) {
			Touch? wkTouch = GetTouchFingerId( finger_id );
			if( wkTouch != null ) {
				if( wkTouch.Value.phase != TouchPhase.Ended ) {
					return true;
				} else {
					return false;
				}
			}
		}

		if( isLeftClick ) {
			if( Input.GetMouseButton( 0 ) ) {
				return true;
			}
		}else {
			if( Input.GetMouseButton( 1 ) ) {
				return true;
			}
		}

		return false;
	}

	public static bool is_touch_down()
	{
		int[] ret = is_touch_down_list();
		if( ret.Length > 0 ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// 全てのタップされている指を取得する
	/// </summary>
	/// <returns>タップされていた指のID。何も指がタップされていない場合、長さ0のリストが返る</returns>
	public static int[] is_touch_down_list( bool isLeftClick = true )
	{
		List<int> wkList = new List<int>();
		foreach( Touch wkTouch in Input.touches ) {
			if( wkTouch.phase == TouchPhase.Began && wkTouch.fingerId >= 0) {
				wkList.Add( wkTouch.fingerId );
			}
		}

		if( wkList.Count == 0 ) {
			if( isLeftClick ) {
				if( Input.GetMouseButtonDown( 0 ) ) {
					wkList.Add( 0 );
				}
			}else {
				if( Input.GetMouseButtonDown( 1 ) ) {
					wkList.Add( 0 );
				}
			}
		}
		return wkList.ToArray();
	}

	/// <summary>
	/// True if any touch ended this frame or the configured mouse button was released this frame.
	/// </summary>
	public static bool is_touch_up()
	{
		foreach( Touch wkTouch in Input.touches ) {
			if( wkTouch.phase == TouchPhase.Ended ) {
				return true;
			}
		}

		int mouseKey = (GameCore.m_commonWork._mouse[0] == 0) ? 0 : 1;
		if( Input.GetMouseButtonUp(mouseKey) ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// With no touch of that id, the mouse path returns true on the release frame and also whenever
	/// the button is simply not held. With a touch present, only the Ended phase returns true.
	/// </summary>
	public static bool is_touch_up( int finger_id )
	{
		// デバッグメニュー時はいかなる場合も処理しない
		if( DebugMenu.IsActive() ) {
			return false;
		}

		bool gotButton = false;
		if( finger_id >= 0 ) {
			Touch? wkTouch = GetTouchFingerId( finger_id );
			if( wkTouch != null ) {
				gotButton = true;
				if( wkTouch.Value.phase == TouchPhase.Ended ) {
					return true;
				}
			}
		}
		if( !gotButton ) {
			int mouseKey = (GameCore.m_commonWork._mouse[0] == 0) ? 0 : 1;
			if( Input.GetMouseButtonUp(mouseKey) ) {
				return true;
			} else if( !Input.GetMouseButton(mouseKey) ) {
				return true;
			}
		}

		return false;
	}

	private static void update_down_pos()
	{

	}

	/// <summary>
	/// Flips y so the origin is top-left: with Screen.height 1080, a touch at y 1000 becomes 80.
	/// Without a matching touch, the mouse position is returned whether or not a button is held.
	/// </summary>
	public static Vector2 get_finger_pos( int finger_id )
	{
		Vector2 ret = Vector2.zero;

		if( finger_id < 0 ) {
			Debug.Log("fingerId ni -1 ga haitta era-");
			return ret;
		}

		Touch? wkTouch = GetTouchFingerId( finger_id );
		if( wkTouch != null ) {
			ret = wkTouch.Value.position;
			ret.y = Screen.height - ret.y;
			return ret;
		}

		ret.x = Input.mousePosition.x;
		ret.y = Screen.height - Input.mousePosition.y;
		return ret;
	}

	public static void add_touch_rect( int x, int y, int w, int h, int id )
	{
	}

	/// <summary>
	/// An existing rectangle with the same name is removed and the new one appended, so it moves to
	/// the end of the list. Example with DrawWidth 1920, DrawHeight 1080 and Screen.width 2000:
	/// ratio 2, so x 480 maps to 0 + 960 + 40 = 1000, the centre of the drawn area. The new
	/// rectangle starts unclaimed (finger -1) and with m_this_time 1, so it never reads as tapped
	/// this frame.
	/// </summary>
	public static void add_touch_rect( int x, int y, int w, int h, string name, bool is_all_clear = true, bool init_enable = true, int layer = 0 )
	{
		// 同じ名前の場合は削除してから追加する
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_name == name ) {
				m_data_list.RemoveAt(i);
				break;
			}
		}

		TouchRect touch = new TouchRect();

		touch.m_layer = layer;
		touch.m_is_enable = init_enable;

		// スクリーンサイズ取得
		int width = ScreenCtrl.m_DrawWidth;
		int height = ScreenCtrl.m_DrawHeight;

		// 今のスクリーンサイズだと横幅が540になる時の倍率
		float ratio = (float)height / 540.0f;

		touch.m_game_x = x;
		touch.m_game_y = y;
		touch.m_game_w = w;
		touch.m_game_h = h;

		// m_scalerによっては左右に隙間ができる可能性があるので、スクリーンの幅 - 描画の幅
		// の値を加算してやる必要がある
		touch.m_x = ( x - 480 ) * ratio + ( width * 0.5f ) + (Screen.width - width) * 0.5f;
		touch.m_y = y * ratio + ( Screen.height - height ) * 0.5f;
		touch.m_w = ratio * w;
		touch.m_h = ratio * h;

		touch.m_name = name;
		touch.m_fingerid = -1;
		touch.m_this_time = 1;
		touch.m_last_time = 999;

		touch.m_is_all_clear = is_all_clear;

		m_data_list.Add( touch );
	}

	// 引数の値をそのまま使うタイプ
	public static void add_touch_rect2( int x, int y, int w, int h, string name, bool is_all_clear = true, bool init_enable = true, int layer = 0 )
	{
		// 同じ名前がある場合は追加しない
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_name == name ) {
				return;
			}
		}

		TouchRect touch = new TouchRect();

		touch.m_layer = layer;
		touch.m_is_enable = init_enable;

		// スクリーンサイズ取得
		int width = ScreenCtrl.m_DrawWidth;
		int height = ScreenCtrl.m_DrawHeight;

		// 今のスクリーンサイズだと横幅が540になる時の倍率
		float ratio = (float)height / 540.0f;

		touch.m_game_x = x;
		touch.m_game_y = y;
		touch.m_game_w = w;
		touch.m_game_h = h;

		// m_scalerによっては左右に隙間ができる可能性があるので、スクリーンの幅 - 描画の幅
		// の値を加算してやる必要がある
		touch.m_x = ( x - 480 ) * ratio + ( width * 0.5f ) + (Screen.width - width) * 0.5f;
		touch.m_y = y * ratio + ( Screen.height - height ) * 0.5f;
		touch.m_w = ratio * w;
		touch.m_h = ratio * h;

		touch.m_name = name;
		touch.m_fingerid = -1;
		touch.m_this_time = 1;
		touch.m_last_time = 999;

		touch.m_is_all_clear = is_all_clear;

		m_data_list.Add( touch );
	}

	/// <summary>
	/// Float fields are truncated to int, and the rectangle always goes on layer 0.
	/// </summary>
	public static void add_touch_rect( Rect rect, string name, bool is_all_clear = true, bool init_enable = true )
	{
		int x = (int)rect.x;
		int y = (int)rect.y;
		int w = (int)rect.width;
		int h = (int)rect.height;

		add_touch_rect( x, y, w, h, name, is_all_clear, init_enable, 0 );
	}

	/// <summary>
	/// Recomputes position and size for every rectangle with this name, keeping its layer, enable
	/// flag, finger claim and tap counters.
	/// </summary>
	public static void set_touch_rect( int x, int y, int w, int h, string name )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_name != name ) {
				continue;
			}

			// スクリーンサイズ取得
			int width = ScreenCtrl.m_DrawWidth;
			int height = ScreenCtrl.m_DrawHeight;

			// 今のスクリーンサイズだと横幅が540になる時の倍率
			float ratio = (float)height / 540.0f;

			m_data_list[i].m_game_x = x;
			m_data_list[i].m_game_y = y;
			m_data_list[i].m_game_w = w;
			m_data_list[i].m_game_h = h;

			// m_scalerによっては左右に隙間ができる可能性があるので、スクリーンの幅 - 描画の幅
			// の値を加算してやる必要がある
			m_data_list[i].m_x = ( x - 480 ) * ratio + ( width * 0.5f ) + (Screen.width - width) * 0.5f;
			m_data_list[i].m_y = y * ratio + ( Screen.height - height ) * 0.5f;
			m_data_list[i].m_w = ratio * w;
			m_data_list[i].m_h = ratio * h;
		}
	}

	/// <summary>
	/// Removes every entry with the name; --i revisits the index that the next element shifted
	/// into.
	/// </summary>
	public static void remove_touch_rect( string name )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_name == name ) {
				m_data_list.RemoveAt(i);
				--i;
				continue;
			}
			else {
				continue;
			}
		}
	}

	public static void remove_touch_rect( int id )
	{
	}

	/// <summary>
	/// Entries added with is_all_clear false survive this call.
	/// </summary>
	public static void remove_touch_rect_all()
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_is_all_clear ) {
				m_data_list.RemoveAt(i);
				--i;
				continue;
			}
		}
	}

	/// <summary>
	/// Applies to every entry with this id, not just the first.
	/// </summary>
	public static void set_enable_touch( int id, bool is_enable )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_id != id ) {
				continue;
			}

			m_data_list[i].m_is_enable = is_enable;
		}
	}

	public static void set_enable_touch( string name, bool is_enable )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_name != name ) {
				continue;
			}

			m_data_list[i].m_is_enable = is_enable;
		}
	}

	/// <summary>
	/// Returns the screen-pixel rectangle of the first match, or a zero-sized Rect at 0,0 when the
	/// name is not found.
	/// </summary>
	public static Rect get_touch_rect( string name )
	{
		Rect rect;

		rect = new Rect();

		for( int i = 0; i < m_data_list.Count; i++ ) {
			if( m_data_list[i].m_name == name ) {
				rect.x = m_data_list[i].m_x;
				rect.y = m_data_list[i].m_y;
				rect.width = m_data_list[i].m_w;
				rect.height = m_data_list[i].m_h;

				break;
			}
		}

		return rect;
	}

	/// <summary>
	/// Ages every rectangle by one update and keeps a finger claim only while that touch, or a held
	/// or just-released mouse button, is still inside the rectangle; otherwise the claim is reset
	/// to -1.
	/// </summary>
	private static void update_touch_rect()
	{
		int mouseKey = (GameCore.m_commonWork._mouse[0] == 0) ? 0 : 1;

		for( int i = 0; i < m_data_list.Count; i++ ) {
			m_data_list[i].m_this_time = m_data_list[i].m_this_time + 1f;

			if( m_data_list[i].m_fingerid >= 0 ) {
				Vector2 fingerPos;

				Touch? wkTouch = GetTouchFingerId( m_data_list[i].m_fingerid );
				if( wkTouch != null ) {
					fingerPos = wkTouch.Value.position;
					fingerPos.y = Screen.height - fingerPos.y;

					if( is_position_rect( i, fingerPos.x, fingerPos.y ) ) {
						continue;
					}
				}else if( Input.GetMouseButton( mouseKey ) || Input.GetMouseButtonUp( mouseKey ) ) {
					fingerPos.x = Input.mousePosition.x;
					fingerPos.y = Screen.height - Input.mousePosition.y;

					if( is_position_rect( i, fingerPos.x, fingerPos.y ) ) {
						continue;
					}
				}
				m_data_list[i].m_fingerid = -1;
			}
		}
	}

	/// <summary>
	/// 指定したfingerIdの文を行う
	/// </summary>
	/// <param name="finger_list">Finger list.</param>
	private static void check_touch_rect( int[] finger_list )
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			// 違うレイヤーのものは処理しない
			if( m_data_list[i].m_layer != m_layer ) {
				continue;
			}

			// 無効化されているものは処理しない
			if( !m_data_list[i].m_is_enable ) {
				continue;
			}

			foreach( int fi in finger_list ) {
				Vector2 pos = get_finger_pos( fi );

				if( is_position_rect( i, pos.x, pos.y ) ) {
					m_data_list[i].m_last_time = m_data_list[i].m_this_time;
					m_data_list[i].m_this_time = 0;
					m_data_list[i].m_fingerid = fi;
				}
			}
		}
	}

	/// <summary>
	/// Edges are inclusive: a rectangle at x 100 with width 10 accepts x from 100 to 110.
	/// </summary>
	private static bool is_position_rect( int i, float x, float y )
	{
		float l;
		float r;
		float t;
		float b;

		l = m_data_list[i].m_x;
		r = m_data_list[i].m_x + m_data_list[i].m_w;
		t = m_data_list[i].m_y;
		b = m_data_list[i].m_y + m_data_list[i].m_h;

		if( l <= x && x <= r ) {
			if( t <= y && y <= b ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Checks every rectangle with this name regardless of layer or enable flag.
	/// </summary>
	public static bool is_button_rect( string button_name, int finger_id )
	{
		if( finger_id < 0 ) {
			return false;
		}

		Vector2 fingerPos = InputManager.get_finger_pos( finger_id );

		for( int i = 0, num = m_data_list.Count; i < num; i++ ) {
			if( m_data_list[i].m_name != button_name ) {
				continue;
			}

			if( is_position_rect( i, fingerPos.x, fingerPos.y ) ) {
				return true;
			}
		}

		return false;
	}

	private static void MonitoringChangedScrenn( int width, int height )
	{
		// Works on a copy because remove_touch_rect and add_touch_rect change m_data_list during
		// the loop. Rebuilt rects keep their layer but get new tap times, so tap history is
		// lost.
		TouchRect[] wkTouchRect = m_data_list.ToArray();
		for( int i = 0; i < wkTouchRect.Length; ++i ) {
			remove_touch_rect( wkTouchRect[i].m_name );

			string name = wkTouchRect[i].m_name;
			int x = wkTouchRect[i].m_game_x;
			int y = wkTouchRect[i].m_game_y;
			int w = wkTouchRect[i].m_game_w;
			int h = wkTouchRect[i].m_game_h;
			bool is_all_clear = wkTouchRect[i].m_is_all_clear;
			bool is_enable = wkTouchRect[i].m_is_enable;

			// Each entry is removed and appended in the original order, so the list order is
			// unchanged after the rebuild.
			add_touch_rect( x, y, w, h, name, is_all_clear, is_enable, wkTouchRect[i].m_layer );
			wkTouchRect[i] = null;
		}
	}

#region FlicInputクラス
	/// <summary>
	/// Private pass-throughs to SlideInput; GetMenuInput and GetMenuInput2 are the public paths to
	/// them.
	/// </summary>
	static private int GetSlideInput( int idx = 0 )
	{
		return m_slide_input.GetInput( idx );
	}

	static private int GetSlideInput2( int idx = 0 )
	{
		return m_slide_input.GetInput2( idx );
	}

	static private void SetSlideEnable( bool isEnable )
	{
		m_slide_input.SetSlideEnable( isEnable );
	}

#endregion


#region KeyInputクラス

public enum KeyInputType
{
	Normal,
	BattleCommand,
	BattleResult,
}

	static private int GetFlickInput()
	{
		return m_flic_input.GetInput();
	}

	/// <summary>
	/// InputManager.GetMenuInput(...)から呼ばれているだけ
	/// </summary>
	static public int GetKeyInput( int inputIdx = 0, InputManager.KeyInputType type = InputManager.KeyInputType.Normal )
	{
		int retKey = -1;

		int[] useCheckNormalKeyType = { 0, 1, 2, 3, 8, 9 };
		int[] useCheckBattleCommandKeyType = { 0, 1, 2, 3, 8, 9, 4 };
		int[] useCheckBattleResultKeyType = { 0, 1, 2, 3, 8, 9, 4, 5, 6, 7, 10 };

		int[] useCheckNormalKeyTypeOnce = { 4, 5, 6, 7, 10 };
		int[] useCheckBattleCommandKeyTypeOnce = { 5, 6, 7, 10 };
		int[] useCheckBattleResultKeyTypeOnce = { 6, 7 };

		int[] useCheckKey;
		int[] useCheckKeyOnce;

		switch( type )
		{
		case KeyInputType.BattleResult:
			useCheckKey = useCheckBattleResultKeyType;
			useCheckKeyOnce = useCheckBattleResultKeyTypeOnce;
			break;
		
		case KeyInputType.BattleCommand:
			useCheckKey = useCheckBattleCommandKeyType;
			useCheckKeyOnce = useCheckBattleCommandKeyTypeOnce;
			break;
		
		case KeyInputType.Normal:
		default:
			useCheckKey = useCheckNormalKeyType;
			useCheckKeyOnce = useCheckNormalKeyTypeOnce;
			break;
		}


		for( int i = 0; i < useCheckKeyOnce.Length; ++i ) {
			if( m_key_input.IsInputOne( 1 << useCheckKeyOnce[i], inputIdx ) ) {
				retKey = ( 1 << useCheckKeyOnce[i] );
				break;
			}
		}

		if( retKey < 0 ) {
			for( int i = 0; i < useCheckKey.Length; ++i ) {
				if( m_key_input.IsInputRepeat( 1 << useCheckKey[i], inputIdx ) ) {
					retKey = ( 1 << useCheckKey[i] );
					break;
				}
			}
		}

		return( retKey );
	}

	/// <summary>
	/// Plain held state with no repeat or press filtering; returns the lowest set bit from 0 to 10,
	/// or -1.
	/// </summary>
	static private int GetKeyInput2( int inputIdx = 0 )
	{
		int retKey = -1;

		int[] allKey = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }; // 全部

		for( int i = 0; i < allKey.Length; ++i ) {
			if( m_key_input.IsInput( 1 << allKey[i], inputIdx ) ) {
				retKey = ( 1 << allKey[i] );
				break;
			}
		}

		return( retKey );
	}

	static public int GetKeyInputOneAll( int idx = 0 )
	{
		return m_key_input.GetInputOne( idx );
	}

	static public int GetKeyInputRepeatAll( int idx = 0 )
	{
		return m_key_input.GetInputMenuRepeat( idx );
	}

	static public int GetKeyInputAll( int idx = 0 )
	{
		return m_key_input.GetInput( idx );
	}

	static public bool IsInput( int keycode, int idx = 0 )
	{
		return m_key_input.IsInput( keycode, idx );
	}

	static public bool IsInputMenuRepeat( int keycode )
	{
		return m_key_input.IsInputRepeat( keycode, 0 );
	}

	static public bool IsInputOne( int keycode )
	{
		return m_key_input.IsInputOne( keycode, 0 );
	}

	// アナログスティックの入力を抑制するか
	static public void SetInputLock( int idx, bool isLock )
	{
		m_slide_input.SetSlideLock( idx, isLock );
		m_key_input.SetIpputLock( idx, isLock );
	}
#endregion


	/// <summary>
	/// Slide input wins unless it is negative. Clearing bit 4 does not force the key fallback: a
	/// slide result of 16 becomes 0, which is not below 0, so 0 is returned. A -1 stays negative
	/// (-17) and falls through to GetKeyInput.
	/// </summary>
	static public int GetMenuInput( bool NotTouchSelect = false, int inputIdx = 0, InputManager.KeyInputType type = InputManager.KeyInputType.Normal )
	{
		int key = GetSlideInput( inputIdx );  // タッチ操作優先 フリごみ次第でいらなくなる
		if( NotTouchSelect ) {// 戦闘時タッチで選択を解除する必要がある
			key &= ~(1<<4); // Cがそう
		}
		if( key < 0 ) {
			key = GetKeyInput( inputIdx, type );
		}

		return key;
	}

	static public int GetMenuInput2( bool NotTouchSelect = false, int inputIdx = 0 )
	{
		int key = GetSlideInput2( inputIdx );  // タッチ操作優先 フリごみ次第でいらなくなる
		if( NotTouchSelect ) {// 戦闘時タッチで選択を解除する必要がある
			key &= ~(1<<4); // Cがそう
		}
		if( key < 0 ) {
			key = GetKeyInput2( inputIdx );
		}

		return key;
	}

	/// <summary>
	/// State for a rectangle dragged with the mouse, drawn by debug_draw_touch_rect.
	/// </summary>
	private static bool is_debug_rect = false;
	private static float debug_rect_x = 0;
	private static float debug_rect_y = 0;
	private static float debug_rect_w = 0;
	private static float debug_rect_h = 0;

	private static bool isDoubleTapStart;
	private static float doubleTapTime;

	/// <summary>
	/// Uses the opposite mouse button from the one that taps rectangles (right when _mouse[0] is
	/// 0). Pressing anchors the drag at the cursor in top-left coordinates, and releasing ends it.
	/// </summary>
	private static void debug_update()
	{
		int mouseKey = (GameCore.m_commonWork._mouse[0] == 0) ? 1 : 0;
		if( Input.GetMouseButtonDown( mouseKey ) ) {
			is_debug_rect = true;
			debug_rect_x = Input.mousePosition.x;
			debug_rect_y = Screen.height - Input.mousePosition.y;
			debug_rect_w = 0;
			debug_rect_h = 0;
		}

		if( Input.GetMouseButtonUp( mouseKey ) ) {
			is_debug_rect = false;
		}
	}

	/// <summary>
	/// Live rectangles (active layer and enabled) are drawn cyan and the rest red. The drag
	/// rectangle is green and clamped to at least 1 by 1, so dragging up or left shows a 1-pixel
	/// box at the anchor.
	/// </summary>
	public static void debug_draw_touch_rect()
	{
		for( int i = 0; i < m_data_list.Count; i++ ) {
			int x = (int)m_data_list[i].m_x;
			int y = (int)m_data_list[i].m_y;
			int w = (int)m_data_list[i].m_w;
			int h = (int)m_data_list[i].m_h;

			if( m_data_list[i].m_layer == m_layer && m_data_list[i].m_is_enable ) {
				debug_draw_rect( x, y, w, h, 0, 1, 1 );
			}else {
				debug_draw_rect( x, y, w, h, 1, 0, 0 );
			}
		}

		if( is_debug_rect ) {
			float cur_x = Input.mousePosition.x;
			float cur_y = Screen.height - Input.mousePosition.y;

			debug_rect_w = cur_x - debug_rect_x;
			debug_rect_h = cur_y - debug_rect_y;
			if( debug_rect_w < 1 ) {
				debug_rect_w = 1;
			}
			if( debug_rect_h < 1 ) {
				debug_rect_h = 1;
			}

			int x = (int)debug_rect_x;
			int y = (int)debug_rect_y;
			int w = (int)debug_rect_w;
			int h = (int)debug_rect_h;

			debug_draw_rect( x, y, w, h, 0, 1, 0 );
		}
	}

	/// <summary>
	/// x/yにはゲーム上での座標を格納する そのためdebug_draw_touch_rect()ではなく
	/// 他のdebug_draw系の関数とは同じ処理を行う
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="w">The width.</param>
	/// <param name="h">The height.</param>
	/// <param name="r">The red component.</param>
	/// <param name="g">The green component.</param>
	/// <param name="b">The blue component.</param>
	private static void debug_draw_rect( int x, int y, int w, int h, float r, float g, float b )
	{
		// Flips y within a 540-high space for FillRect: y 100 with h 40 gives t 400.
		int t = 540 - y - h;

		GS.SetRenderTexture(null);
		GS.FillRect( (float)x, (float)t, w, (float)h, 4000, new Color( r, g, b, 0.5f ) );
	}

	/// <summary>
	/// Squared distance; compare it against a squared radius to skip the square root.
	/// </summary>
	public static float GetDistance2S( Vector2 v1, Vector2 v2 ) {
		return ((v2.x - v1.x) * (v2.x - v1.x)) + ( (v2.y - v1.y) * (v2.y - v1.y));
	}

	public static float GetDistance( Vector2 v1, Vector2 v2 ) {
		return Mathf.Sqrt ( GetDistance2S( v1, v2 ) );
	}

	/// <summary>
	/// Angle of the direction from v1 to v2 in radians, from -π to π as Atan2 returns.
	/// </summary>
	public static float GetRadian( Vector2 v1, Vector2 v2 ) {
		return Mathf.Atan2( v2.y - v1.y, v2.x - v1.x );
	}
#endregion

	public const int BUTTON_L = 1024;
	public const int BUTTON_R = 1536;

	// メニュー入力のビット値（GetMenuInput / IsInput が返す・受ける値）
	public const int MENU_DC = 16;	// 決定
	public const int MENU_BC = 32;	// キャンセル
	public const int MENU_SPECIAL_INPUT_0 = 512;	// LB
	public const int MENU_SPECIAL_INPUT_1 = 256;	// RB
	public static class Key {
		public const int LEFT = 4;
		public const int RIGHT = 8;
		public const int DECIDE = 16;
		public const int CANCEL = 32;
		public const int CLOSE = 64;
		public const int R3 = 256;
		public const int L3 = 512;
	}
	public static class BUTTONFLAG {
		public const int OK = 16;
		public const int CANCEL = 32;
		public const int CLOSE = 64;
	}
	public static class ButtonID {
		public const int Up = 1;
		public const int Down = 2;
		public const int Action = 16;
		public const int Cancel = 32;
	}
	public static class MenuInputDef {
		public const int KETTEI = 16;
		public const int KYANSERU = 32;
		public const int ZL = 64;
		public const int ZR = 128;
		public const int RB = 256;
		public const int LB = 512;
		public const int START = 1024;
		public const int SELECT = 2048;
	}
	public static class kind_btn {
		public const int CC_CMD_VIEWSW = 2048;
	}
	public static class kind_btn_msg {
		public const int CC_CMD_NEXT = 16;
		public const int CC_CMD_CANCEL = 32;
		public const int CC_CMD_BACK = 64;
	}
	public enum KeyInput
	{
		BTN_A = 16,
		BTN_B = 32,
		LEFT_SHOULDER = 64
	}
	public enum JoyKeyIndex
	{
		_NONE = 0,
		_LEFT = 4,
		_RIGHT = 8,
		_DECIDE = 16,
		_CANCEL = 32,
		_DECIDE_TEC = 64,
		_INFO = 128,
		_PAGE_DOWN = 256,
		_PAGE_UP = 512
	}

	private static ScreenCtrl.WindowSizeChanged m_callbackMonitorScreenChanged = null;
}

/// <summary>
/// One touch rectangle. m_game_* keep the arguments as passed so MonitoringChangedScrenn can
/// recompute m_x..m_h, which are screen pixels with a top-left origin. m_fingerid is -1 when
/// unclaimed. m_this_time is 0 on the tap frame and then rises by one per update.
/// </summary>
public class TouchRect {
	public int m_layer;
	public bool m_is_all_clear;
	public bool m_is_enable;

	public int m_game_x; // ゲーム上の左上の座標
	public int m_game_y;
	public int m_game_w;
	public int m_game_h;

	public float m_x;
	public float m_y;
	public float m_w;
	public float m_h;
	public int m_id;
	public int m_fingerid;
	public string m_name;
	// 指を置いたときに加算する値
	public float m_this_time;
	/// <summary>
	/// m_this_time as it stood at the latest tap, i.e. updates between the previous tap and this
	/// one; 999 until the first tap.
	/// </summary>
	public float m_last_time;
}

public class KeyInput {
#region 定数
	/// <summary>入力の最大数</summary>
	private const int INPUT_MAX = 2;

	/// <summary>アナログスティックの閾値(0.0f ~ 1.0f)</summary>
	private const float INPUT_ANALOG_THRESHOLD = 0.7f;
#endregion

#region フィールド
	/// <summary>押下中の入力状態を管理しているバッファ</summary>
	private int[] m_input = new int[INPUT_MAX];

	/// <summary>リピート入力状態を管理しているバッファ</summary>
	private int[] m_inputMenuRepeat = new int[INPUT_MAX];

	/// <summary>単打しか出来ない入力状態を管理しているバッファ</summary>
	private int[] m_inputOne = new int[INPUT_MAX];

	/// <summary>各入力の固定フラグ</summary>
	private bool[] m_isInputLock = new bool[INPUT_MAX];

	/// <summary>リピート回数</summary>
	private int m_repeatCount;

	/// <summary>リピート対象のキー入力</summary>
	private int m_prevKeyRepeat;

	/// <summary>前回のキー入力</summary>
	private int m_prevKey;

	/// <summary>入力停止フラグ</summary>
	private bool m_isStop;

	/// <summary>
	/// One flag per action, set when a press starts while input is not stopped and cleared on
	/// release. GetPushKey reports a held button only if its flag is set, so a button pressed
	/// during a stop stays ignored until it is pressed again.
	/// </summary>
	private bool[] m_joyStartPushMoniter;
	private bool[] m_keyStartPushMoniter;

	private Player m_player;
#endregion

#region public関数
	/// <summary>
	/// Both flag arrays are sized from the KeyConfig tables, and all input is read from Rewired
	/// player 0.
	/// </summary>
	public KeyInput()
	{
		m_player = ReInput.players.GetPlayer( 0 );
		m_joyStartPushMoniter = new bool[KeyConfig.JoyActionNameTable.Length];
		m_keyStartPushMoniter = new bool[KeyConfig.KeyActionNameTable.Length];
	}

	/// <summary>
	/// キー入力情報を更新
	/// </summary>
	public void Update()
	{
		int push = GetPushKey();
		int push_repeat = InputMenuRepeat( push );
		int push_one = InputOne( push );

		for( int i = 0; i < INPUT_MAX; i++ ) {
			if( m_isInputLock[i] ) {
				m_input[i] = 0;
				m_inputMenuRepeat[i] = 0;
				m_inputOne[i] = 0;
				continue;
			}

			m_input[i] = push;
			m_inputMenuRepeat[i] = push_repeat;
			m_inputOne[i] = push_one;
		}
	}

	/// <summary>
	/// キー入力を取得
	/// </summary>
	/// <returns>押されたキー入力のビット単位で返す</returns>
	public int GetPushKey()
	{
		int push = 0;

		if( !m_isStop ) {
			CommonWork wk = GameCore.m_commonWork;
			for( int i = 0; i < m_joyStartPushMoniter.Length; ++i ) {
				if( m_player.GetButtonDown( KeyConfig.JoyActionNameTable[i] ) ) {
					m_joyStartPushMoniter[i] = true;
				}
			}
			for( int i = 0; i < m_keyStartPushMoniter.Length; ++i ) {
				if( m_player.GetButtonDown( KeyConfig.KeyActionNameTable[i] ) ) {
					m_keyStartPushMoniter[i] = true;
				}
			}

			for( int i = 0; i < m_joyStartPushMoniter.Length; ++i ) {
				if( m_joyStartPushMoniter[i] && m_player.GetButton( KeyConfig.JoyActionNameTable[i] ) ) {
					// Joystick actions map to bits through the _joy table, while keyboard actions
					// use their table index as the bit.
					push |= ( 1 << wk._joy[i] );
				}
			}

			for( int i = 0; i < m_keyStartPushMoniter.Length; ++i ) {
				if( m_keyStartPushMoniter[i] && m_player.GetButton( KeyConfig.KeyActionNameTable[i] ) ) {
					push |= ( 1 << i );
				}
			}
		}

		// アナログスティック入力
		float _stickX = m_player.GetAxis( "Horizontal" );
		float _stickY = m_player.GetAxis( "Vertical" );
		float _absX = System.Math.Abs( _stickX );
		float _absY = System.Math.Abs( _stickY );
		// Only the dominant stick axis counts, and a tie goes to Y. Example: (0.8, 0.75) sets only
		// right (8). Stick directions are added even while m_isStop is set.
		if( _absX > _absY ) {
			// X軸押下チェック (X > Y)
			if( _stickX >= INPUT_ANALOG_THRESHOLD ) {
				push |= 8;	// 右
			}
			if( _stickX <= -INPUT_ANALOG_THRESHOLD ) {
				push |= 4;	// 左
			}
		} else {
			// Y軸押下チェック (X <= Y)
			if( _stickY >= INPUT_ANALOG_THRESHOLD ) {
				push |= 1;	// 上
			}
			if( _stickY <= -INPUT_ANALOG_THRESHOLD ) {
				push |= 2;	// 下
			}
		}

		// Flags are cleared after the mask is built, so a release frame is handled by GetButton
		// already being false.
		for( int i = 0; i < m_joyStartPushMoniter.Length; ++i ) {
			if( m_player.GetButtonUp( KeyConfig.JoyActionNameTable[i] ) ) {
				m_joyStartPushMoniter[i] = false;
			}
		}
		for( int i = 0; i < m_keyStartPushMoniter.Length; ++i ) {
			if( m_player.GetButtonUp( KeyConfig.KeyActionNameTable[i] ) ) {
				m_keyStartPushMoniter[i] = false;
			}
		}

		return push;
	}
#endregion

	/// <summary>リピートの状態を更新</summary>
	/// <param name="key">現状のキー入力</param>
	/// <returns>リピートを行うべきキー入力</returns>
	private int InputMenuRepeat( int key )
	{
		int retInput = 0;

		if( key > 0 ) {
			if( m_prevKeyRepeat == key ) {
				if( m_repeatCount <= 0 ) {
					m_repeatCount = InputManager.CONTINUATION_REPEAT_COUNT;

					retInput = key;
				}else {
					m_repeatCount -= Sys.frametime;
				}
			}else {
				retInput = key;

				m_prevKeyRepeat = key;
				m_repeatCount = InputManager.INIT_REPEAT_COUNT;
			}
		}else {
			m_prevKeyRepeat = -1;
		}
		return retInput;
	}

	/// <summary>単打のみのキー入力を更新</summary>
	/// <param name="key">現状のキー入力</param>
	/// <returns>押したキー入力</returns>
	private int InputOne( int key )
	{
		int retInput = 0;
		if ( key > 0 ) {
			// 前回押しているか
			if ( m_prevKey == 0 ) {
				retInput = key;
			}else {
				retInput = (key & ~m_prevKey);
			}
		}
		m_prevKey = key;
		return retInput;
	}

	/// <summary>
	/// 入力情報を取得
	/// </summary>
	/// <param name="idx">取得したい入力のインデックス(0 ~ INPUT_MAX-1)</param>
	/// <returns>入力した情報</returns>
	public int GetInput( int idx = 0 )
	{
		return m_input[idx];
	}

	/// <summary>
	/// 入力情報(リピート)を取得
	/// </summary>
	/// <param name="idx">取得したい入力のインデックス(0 ~ INPUT_MAX-1)</param>
	/// <returns>入力した情報</returns>
	public int GetInputMenuRepeat( int idx = 0 )
	{
		return m_inputMenuRepeat[idx];
	}

	/// <summary>
	/// 入力情報(単打のみ2回続かない)を取得
	/// </summary>
	/// <param name="idx">取得したい入力のインデックス(0 ~ INPUT_MAX-1)</param>
	/// <returns>入力した情報</returns>
	public int GetInputOne( int idx = 0 )
	{
		return m_inputOne[idx];
	}

	/// <summary>
	/// True if any bit of keycode is held. idx indexes a two-element array, so it must be 0 or 1.
	/// </summary>
	public bool IsInput( int keycode, int idx = 0 )
	{
		return ( m_input[idx] & keycode ) > 0;
	}

	public bool IsInputRepeat( int keycode, int idx = 0 )
	{
		return ( m_inputMenuRepeat[idx] & keycode ) > 0;
	}

	public bool IsInputOne( int keycode, int idx = 0 )
	{
		return ( m_inputOne[idx] & keycode ) > 0;
	}

	public void IsKeyStop( bool isStop ){ m_isStop = isStop; }


	/// <summary>
	/// 各入力をロックする
	/// </summary>
	/// <param name="idx">Index.</param>
	public void SetIpputLock( int idx, bool isLock )
	{
		// Indexes at or above INPUT_MAX are ignored.
		if( idx >= INPUT_MAX ) {
		}else {
			m_isInputLock[idx] = isLock;
		}
	}

	/// <summary>
	/// Raw held mask for player 0, without the press-start tracking, the stop flag, the stick or
	/// the slot locks; returns 0 before GameCore's common work exists.
	/// </summary>
	public static int GetCheckKey() {
		Player player = ReInput.players.GetPlayer( 0 );

		int push = 0;

		CommonWork wk = GameCore.m_commonWork;
		if( wk == null ) {
			return( 0 );
		}
		for( int i = 0; i < KeyConfig.JoyActionNameTable.Length; ++i ) {
			if (player.GetButton(KeyConfig.JoyActionNameTable[i])) {
				push |= (1 << wk._joy [i]);
			}
		}
		for( int i = 0; i < KeyConfig.KeyActionNameTable.Length; ++i ) {
			if (player.GetButton(KeyConfig.KeyActionNameTable[i])) {
				push |= (1 << i);
			}
		}

		return( push );
	}

	/// <summary>
	/// デバッグプレイ用のスティック入力(Vector)
	/// </summary>
	/// <returns></returns>
	public static Vector2 GetDebugStick() {
		Vector2 retV2 = Vector2.zero;
		Player player = ReInput.players.GetPlayer( 0 );
		float _stickX = player.GetAxis( "DebugHorizontal" );
		float _stickY = player.GetAxis( "DebugVertical" );
		retV2.x = _stickX;
		retV2.y = _stickY;

		return( retV2 );
	}

	// キーコンフィグ設定したボタンが押されているか
	public static bool GetCheckAction( string actionName ) {
		Player player = ReInput.players.GetPlayer( 0 );
		return( player.GetButton( actionName ) );
	}
}
