/*
 * Turns drags and taps into direction codes. Update runs once per frame and arms on a press
 * outside any on-screen button. While the drag is at least 25 from its anchor, it reports 8, 2, 4
 * or 1. A release within 5 frames reports 16 or 32. Each result goes into both slots unless a slot
 * is locked. GetInput adds key repeat, while GetInput2 returns the raw slot.
 */
using UnityEngine;

public class SlideInput
{
	private const int INPUT_MAX			= 2;
	private const int TOUXH_MAX_COUNT	= 5;	// 操作に入るまでのフレーム数
	private const int CURSOR_MAX_RADIUS	= 25;	// カーソルホールドの半径

	// 変数
	private int[] m_slideInput = new int[ INPUT_MAX ];
	/// <summary>
	/// A locked slot is stored as -1, and both getters return -1 for it.
	/// </summary>
	private bool[] m_isSlideLock = new bool[ INPUT_MAX ];
	private bool m_isSlideStart;
	private Vector2 m_touchStartPos;
	private int m_touchId;
	private int m_touchCount;
	private int m_prevKey;
	private int m_repeatCount;
	private bool m_isSlide = true;
	private bool m_isLeftClick = true;

	private int slideInput
	{
		set
		{
			for( int i = 0; i < m_slideInput.Length; i++ )
			{
				if( !m_isSlideLock[ i ] )
				{
					m_slideInput[ i ] = value;
				}
				else
				{
					// ロックされている場合は値を上書き
					m_slideInput[ i ] = -1;
				}
			}
		}
	}

	public SlideInput()
	{
	}

	public void Update()
	{
		int l_slideInput = -1;
		// Only a touch whose m_isLeftClick equals this flag counts frames and slides. Any other
		// touch can only yield a tap of 32.
		bool l_isMouse = GameCore.m_commonWork._mouse[ 0 ] == 0? true : false;

		if( !m_isSlide )
		{
			slideInput = -1;
			return;
		}

		if( DebugMenu.IsActive() )
		{
			slideInput = -1;
			return;
		}

		if( m_isSlideStart ){
			if( !InputManager.is_touch_finger( m_touchId, m_isLeftClick ) ){
				m_isSlideStart = false;
				// A drag pins m_touchCount at 120, so only a release within 5 counted frames is a
				// tap.
				if( m_touchCount < TOUXH_MAX_COUNT )
				{
					if( m_isLeftClick == l_isMouse )
					{
						l_slideInput = 16;	// タップ
					}
					else
					{
						l_slideInput = 32;	// タップ
					}
				}
				m_touchCount = 0;
			} else {
				if( m_isLeftClick == l_isMouse )
				{
					m_touchCount++;
					if(m_touchCount >= (TOUXH_MAX_COUNT*24)){
						m_touchCount = TOUXH_MAX_COUNT*24;
					}
				
					Vector2 l_touchPos = InputManager.get_finger_pos( m_touchId );
					float l_dist = InputManager.GetDistance( m_touchStartPos, l_touchPos );
					float l_rad = InputManager.GetRadian( m_touchStartPos, l_touchPos );
					// Past the radius, the anchor moves 25.15 behind the finger, so a finger held
					// still keeps reporting every frame and GetInput paces it.
					if( l_dist >= (CURSOR_MAX_RADIUS-0.009) ){
						m_touchCount = TOUXH_MAX_COUNT*24;
						l_dist = (CURSOR_MAX_RADIUS+0.05f);
						float l_deg = l_rad*180.0f/(float)System.Math.PI;
						if( l_deg < 0 ) {
							l_deg += 360.0f;
						}
						float l_rad2 = l_rad + (float)System.Math.PI;
						if( l_rad2 > (float)System.Math.PI*2.0f ) {
							l_rad2 -= (float)System.Math.PI*2.0f;
						}
					
						m_touchStartPos.x = l_touchPos.x + Mathf.Cos( l_rad2 )*(l_dist+0.1f);
						m_touchStartPos.y = l_touchPos.y + Mathf.Sin( l_rad2 )*(l_dist+0.1f);
					
						int l_divNum = 4;
						int l_angle = 360/l_divNum;		// 上下左右の４方向
						int l_min = -l_angle/2;
						// Uses 90-degree sectors: 315 to 45 gives 8, up to 135 gives 2, up to 225
						// gives 4, and the rest give 1. E.g. 100 degrees gives 2.
						if( l_min <= (l_deg - 360*1) && (0 >= (l_deg - 360*1)) 
						 || (0 <= (l_deg - 360*0)) && ((l_min+l_angle) >= (l_deg - 360*0)) )
						{
							l_slideInput = 8;
						}
						else if( (l_min+l_angle*2) >= (l_deg - 360*0) )
						{
							l_slideInput = 2;
						}
						else if( (l_min+l_angle*3) >= (l_deg - 360*0) )
						{
							l_slideInput = 4;
						}
						else {
							l_slideInput = 1;
						}
					}
				}
			}
		} else {
			// The true list is tried first and the false list only when it is empty; m_isLeftClick
			// records which one was used. Only the first id is examined.
			int[] l_list = InputManager.is_touch_down_list( true );
			if( l_list.Length == 0 ) {
				l_list = InputManager.is_touch_down_list( false );
				if( l_list.Length > 0 )
				{
					m_isLeftClick = false;
				}
			}
			else
			{
				m_isLeftClick = true;
			}
			if( l_list.Length > 0 ) {
				foreach( int l_id in l_list ) 
				{
					Vector2 l_touchPos = InputManager.get_finger_pos( l_id );
					if( InputManager.get_button_id_positoon( l_touchPos.x, l_touchPos.y ) < 0 ) 
					{
						m_touchStartPos = l_touchPos;
						m_isSlideStart = true;
						m_touchId = l_id;
					}
					break;
				}
			}
			
		}
		
		slideInput = l_slideInput;
	}

	// 入力判定
	public int GetInput( int idx = 0 )
	{
		if( m_isSlideLock[ idx ] )
		{
			return -1;
		}

		int key = -1;
		int input = m_slideInput[ idx ];

		// m_prevKey and m_repeatCount are shared by both slots. A new code returns at once with a
		// 400 wait. Each call subtracts Sys.frametime, and the code repeats when the wait reaches
		// 0, then every 120.
		if( input >= 0 ) 
		{
			if( m_prevKey == input ) 
			{
				// リピート
				if( m_repeatCount <= 0 )
				{
					m_repeatCount = 120;
					key = input;
				}
				else { 
					m_repeatCount -= Sys.frametime;
				}
			}
			else
			{
				// 最初にキーが押された時
				key = input;
				m_prevKey = input;
				m_repeatCount = 400;
			}
		} 
		else 
		{
			m_prevKey = -1;
		}

		// 何かしら UnityEngine.Event が発生していたら押されたキーを無視する
		if( GUI.changed )
		{
			m_prevKey = -1;
			key = -1;
		}
	
		return key;
	}

	// 入力判定
	public int GetInput2( int idx = 0 )
	{
		if( m_isSlideLock[ idx ] )
		{
			return -1;
		}

		return m_slideInput[ idx ];
	}

	// スライドを有効か無効化
	public void SetSlideEnable( bool isEnable )
	{
		m_isSlide = isEnable;
	}

	public void SetSlideLock( int idx, bool isLock )
	{
		if( idx < INPUT_MAX ){
			m_isSlideLock[ idx ] = isLock;
		}
	}

}
