/*
 * Detects one flick or tap per touch, polled once per frame. A press on finger 0 outside any
 * on-screen button arms it, and held frames are counted. On release, GetInput returns 8, 4, 2 or 1
 * for the dominant axis and its sign, 16 for a short move, and -1 otherwise.
 */
using UnityEngine;

public class FlicInput
{
	private const int FLIC_MAX_COUNT	= 5;	// 操作に入るまでのフレーム数
	private const int FLIC_MIN_LENGTH	= 5;	// 最低フリック判定のピクセル長

	// 変数
	private bool m_isFlicStart;
	private Vector2 m_flicStartPos;
	private int m_flicCount;

	public int GetInput()
	{
		int flic = -1;
		if( DebugMenu.IsActive() )
		{
			return -1;
		}

		if( m_isFlicStart ){
			if( InputManager.is_touch_up( 0 ) ){
				// A release after more than 5 held frames gives -1, but the state below is still
				// reset.
				if( FLIC_MAX_COUNT >= m_flicCount )
				{
					Vector2 l_touchPos = InputManager.get_finger_pos( 0 );
					float l_dist = InputManager.GetDistance( m_flicStartPos, l_touchPos );
					if( l_dist >= FLIC_MIN_LENGTH ) {
						Vector2 l_delta = l_touchPos - m_flicStartPos;
						// Ties go to the horizontal axis. E.g. (100,100) to (103,110) is 10.4
						// long, so |dy| wins and dy > 0 gives 2.
						if( System.Math.Abs( l_delta.x ) >= System.Math.Abs( l_delta.y ) )
						{
							if( l_delta.x > 0 )
							{
								flic = 8; // 右
							}
							else
							{
								flic = 4; // 左
							}
						}
						else
						{
							if( l_delta.y > 0 )
							{
								flic = 2; // 下
							}
							else
							{
								flic = 1; // 上
							}
						}
					}
					else
					{
						flic = 16; // タップ
					}
				}
				m_flicCount = 0;
				m_isFlicStart = false;
			} else {
				m_flicCount++;
			}
		} else {
			int[] l_list = InputManager.is_touch_down_list( true );
			if( l_list.Length > 0 ) {
				foreach( int l_id in l_list ) {
					if( l_id != 0 ) continue;
					
					Vector2 l_touchPos = InputManager.get_finger_pos( l_id );
					if( InputManager.get_button_id_positoon( l_touchPos.x, l_touchPos.y ) < 0 ) {
						m_flicStartPos = l_touchPos;
						m_isFlicStart = true;
					} else {
						break;
					}
				}
			}
		}
		
		return flic;
	}
}
