/*
 * Implements an on-screen directional pad. PadControl, called each frame, adopts one new touch
 * that lands outside every InputManager button, turns a drag of 35 or more into one of four key
 * codes, lets the origin follow the finger past 50, and reports KEY_SELECT for a release that
 * never moved that far. InputSelect, run inside PadControl, watches a second finger for a select
 * tap. Draw shows idle or highlighted sprites from m_isVisible, with the cursor offset by the knob
 * position.
 */
using UnityEngine;

internal class UiVirtualPad {

	private Texture2D[] m_texture;
	private GS.Sprite[] m_sprite;
	private bool[] m_isVisible;

	/// <summary>
	/// Off and On alternate, so even values are the idle sprites and odd the highlighted ones; i %
	/// 2 == 0 therefore picks the default visible set.
	/// </summary>
	private enum sprite_name{
		cursorOff,
		cursorOn,
		upOff,
		upOn,
		rightOff,
		rightOn,
		downOff,
		downOn,
		leftOff,
		leftOn,
		max
	}

	/// <summary>
	/// Single-bit codes; GetPadKey returns one of them, or -1 for no key.
	/// </summary>
	public const int KEY_UP = 1 << 0;
	public const int KEY_RIGHT = 1 << 3;
	public const int KEY_DOWN = 1 << 1;
	public const int KEY_LEFT = 1 << 2;
	public const int KEY_SELECT = 1 << 4;

	private int m_buttonId;
	private int m_buttonId2;

	private Vector2 m_pos;
	private Vector2 m_drawPos;
	private Vector2 m_padPos;
	private int m_fingerId;
	private int m_fingerIdSelect;
	private Vector2 m_touchStartPos;
	private float m_scale;
	private bool m_is_init;
	private bool m_isMove;

	/// <summary>
	/// Drag distances from the origin: 35 selects a direction, and 50 is where the origin starts
	/// following the finger.
	/// </summary>
	private const int CURSOR_MAX_RADIUS = 35;
	private const int BASE_MAX_RADIUS = 50;

	private float m_raito;

	public UiVirtualPad()
	{
	}

	public void initialize( float raito = 1f )
	{
		m_raito = raito;

		// Only the first call loads resources; later calls just update m_raito.
		if( m_texture == null ){
			m_scale = 0.4f;
			m_texture = new Texture2D[ ( int )sprite_name.max ];
			m_sprite = new GS.Sprite[ ( int )sprite_name.max ];
			m_isVisible = new bool[ ( int )sprite_name.max ];

			m_texture[(int)sprite_name.cursorOff] = Util.LoadTexture( "menu/btn/pad_cursor.png" );
			m_texture[(int)sprite_name.cursorOn] = Util.LoadTexture( "menu/btn/pad_cursor_yellow.png" );

			m_texture[(int)sprite_name.upOff] = Util.LoadTexture( "menu/btn/pad_parts_a0.png" );
			m_texture[(int)sprite_name.upOn] = Util.LoadTexture( "menu/btn/pad_parts_b0.png" );
			m_texture[(int)sprite_name.rightOff] = Util.LoadTexture( "menu/btn/pad_parts_a1.png" );
			m_texture[(int)sprite_name.rightOn] = Util.LoadTexture( "menu/btn/pad_parts_b1.png" );

			m_texture[(int)sprite_name.downOff] = Util.LoadTexture( "menu/btn/pad_parts_a2.png" );
			m_texture[(int)sprite_name.downOn] = Util.LoadTexture( "menu/btn/pad_parts_b2.png" );
			m_texture[(int)sprite_name.leftOff] = Util.LoadTexture( "menu/btn/pad_parts_a3.png" );
			m_texture[(int)sprite_name.leftOn] = Util.LoadTexture( "menu/btn/pad_parts_b3.png" );

			for( int i = 0; i < ( int )sprite_name.max; i++ ){
                m_texture[ i ].wrapMode = TextureWrapMode.Clamp;

                m_sprite[i] = new GS.Sprite( false );
				m_sprite[i].SetPriority( 4500 );
				m_sprite[i].SetTexture( m_texture[i] );
				m_sprite[i].SetScale( m_scale );
				m_sprite[i].SetFlip( 1 );
				m_isVisible[i] = i%2 == 0 ? true : false;
			}

			m_pos.x = 0.03f;
			m_pos.y = 0.8f;

        	m_padPos.x = 0;
        	m_padPos.y = 0;

			// 相対に使うぶん横幅調整しとく
			var offsetX = ( 960 - ( 960 * m_raito ) ) * ( ( 0.5f - m_pos.x ) * 2 );

 			// Example: raito 0.875 with x 0.03 gives offsetX = 120 * 0.94 = 112.8 and m_drawPos.x
 			// = 28.8 + 112.8 = 141.6; raito 1 gives no offset.
 			m_drawPos.x = 960 * m_pos.x + offsetX;
			m_drawPos.y = 540 * m_pos.y;
			m_fingerId = -1;
			m_buttonId = -1;

        	m_is_init = true;
			m_isMove = false;
		}
	}

	//  ゲーム側から見てパッドが押されたものと認識することで、
	//  指を離したものと認識させないようにする
	public void initPad(){
		m_buttonId = -1;
		m_fingerId = -1;
    	m_padPos.x = 0;
    	m_padPos.y = 0;

		m_isMove = false;
		for( int i = 0; i < ( int )sprite_name.max; i++ ){
			m_isVisible[i] = i%2 == 0 ? true : false;
		}

    	m_is_init = true;

		m_fingerIdSelect = -1;
		m_buttonId2 = -1;
	}

	public void Draw()
	{
		// 毎フレームスライド要素を追加
		if( GameCore.m_partyWork._D_button_Left_flag ){
			m_pos.x = 0.86f;
		}else{
 			m_pos.x = 0.03f;
		}
		// Recomputed every call from the left flag, so switching sides takes effect on the next
		// Draw.
		var offsetX = ( 960 - ( 960 * m_raito ) ) * ( ( 0.5f - m_pos.x ) * 2 );
 		m_drawPos.x = 960 * m_pos.x + offsetX;

		for( int i = 0; i < ( int )sprite_name.max; i++ ){
			if( !m_isVisible[i] ){
				continue;
			}
			// Only the cursor pair moves with m_padPos; the direction parts stay at the base.
			if( i == ( int )sprite_name.cursorOff || i == ( int )sprite_name.cursorOn ){
				m_sprite[i].Draw( m_drawPos.x + m_padPos.x, m_drawPos.y + m_padPos.y );
			}else{
				m_sprite[i].Draw( m_drawPos.x, m_drawPos.y );
			}
		}
	}

	// PadPositionを使わずに座標指定する描画関数
	public void Draw( Vector2 position )
	{
		for( int i = 0; i < ( int )sprite_name.max; i++ ){

			if( !m_isVisible[i] ){
				continue;
			}

			if( i == ( int )sprite_name.cursorOff || i == ( int )sprite_name.cursorOn ){
				m_sprite[i].Draw( position.x + m_padPos.x, position.y + m_padPos.y );
			}else{
				m_sprite[i].Draw( position.x, position.y );
			}
		}
	}

	public void InputSelect(){
		m_buttonId2 = -1;
		// Only works while the pad finger is held: a second finger that touched down outside every
		// registered button is tracked, and KEY_SELECT is reported for the one call in which it
		// lifts; with no pad finger the second finger is forgotten.
		if( m_fingerId >= 0 ){
			if( m_fingerIdSelect >= 0 ){
				if( !InputManager.is_touch_finger( m_fingerIdSelect, true ) ){
					m_buttonId2 = KEY_SELECT;
					m_fingerIdSelect = -1;
				}
			}else{
				int[] fingerIds = InputManager.is_touch_down_list( true );
				if( fingerIds.Length > 0 ){
					foreach ( int fingerId in fingerIds ) {
						Vector2 pos = InputManager.get_finger_pos( fingerId );
						if( InputManager.get_button_id_positoon( pos.x, pos.y ) >= 0 ){
							continue;
						}
						m_fingerIdSelect = fingerId;
						break;
					}
				}
			}
		}else{
			m_fingerIdSelect = -1;
		}
	}

	public bool IsInputSelect(){
		return m_buttonId2 == KEY_SELECT;
	}

    public void PadControl( )
    {
		m_buttonId = -1;
		// パッドが押されたときフラグが立たないように
		if( DebugMenu.IsActive() ){
			return;
		}

		// buttonTouch is false when the _mouse[0] setting is nonzero, and is passed on to the
		// InputManager touch queries.
		bool buttonTouch = true;
		// ボタンが押されたかどうか ( バーチャルパットが間違ってタッチ引っかからないように)
		if ( GameCore.m_commonWork._mouse[ 0 ] != 0 )
		{
			buttonTouch = false;
		}

		InputSelect();
		if( m_fingerId >= 0 ){
			Vector2 pos = InputManager.get_finger_pos( m_fingerId );

			float range = InputManager.GetDistance( m_touchStartPos, pos );
			//角度取る
			float rad = InputManager.GetRadian(m_touchStartPos, pos);

    		float radius = CURSOR_MAX_RADIUS;
			// Direction sprites start each frame idle; the cursor pair keeps its lit state.
			for( int i = ( int )sprite_name.upOff; i < ( int )sprite_name.max; i++ ){
				m_isVisible[i] = i%2 == 0 ? true : false;
			}
			if( range >= radius ){
                m_isMove = true;

				float degree = rad * ( 180 / Mathf.PI );
				if( degree < 0 ){
					degree += 360;
				}

				int roopTimes = 4;
				int degreeOne = 360/roopTimes;
				int degreeMin = -degreeOne/2;
				// degreeOne is 90 and degreeMin -45, so right covers 315 to 360 and 0 to 45, down
				// up to 135, left up to 225, and up the rest. Example: -30 degrees becomes 330,
				// and 330 - 360 = -30 lies in [-45, 0], giving KEY_RIGHT.
				if( ( degreeMin <= ( degree - 360 )  && 0 >= ( degree - 360 ) ) ||
                    ( 0 <= degree && ( degreeMin + degreeOne ) >= degree ) )
				{// 右
					m_isVisible[( int )sprite_name.rightOn] = true;
					m_isVisible[( int )sprite_name.rightOff] = false;
					m_buttonId = KEY_RIGHT;
				}else if( ( degreeMin + degreeOne*2 ) >= degree ){//下
					m_isVisible[( int )sprite_name.downOn] = true;
					m_isVisible[( int )sprite_name.downOff] = false;
					m_buttonId = KEY_DOWN;
				}else if( ( degreeMin + degreeOne*3 ) >= degree ){//左
					m_isVisible[( int )sprite_name.leftOn] = true;
					m_isVisible[( int )sprite_name.leftOff] = false;
					m_buttonId = KEY_LEFT;
				}else{//上
					m_isVisible[( int )sprite_name.upOn] = true;
					m_isVisible[( int )sprite_name.upOff] = false;
					m_buttonId = KEY_UP;
				}
			}

			// Past 50 the range is clamped and the origin is moved 50.1 from the finger on the
			// opposite side, so the origin trails a finger that keeps moving away.
			radius = BASE_MAX_RADIUS;
			if( range >= radius ){
				range = radius;

				float reverseRad = rad + Mathf.PI;
				if( reverseRad > Mathf.PI*2 ){
					reverseRad -= Mathf.PI*2;
				}

				m_touchStartPos.x = pos.x + Mathf.Cos( reverseRad )* ( range +0.1f );
				m_touchStartPos.y = pos.y + Mathf.Sin( reverseRad )* ( range +0.1f );
			}

			// The knob offset is scaled by the sprite scale 0.4, so it reaches at most 50 * 0.4 =
			// 20.
			m_padPos.x = Mathf.Cos( rad )* range*m_scale;
			m_padPos.y = Mathf.Sin( rad )* range*m_scale;

			// On lift, a touch that never reached 35 counts as a tap and yields KEY_SELECT;
			// m_isMove stays set once reached, so returning to the centre before lifting gives no
			// tap.
			if( !InputManager.is_touch_finger( m_fingerId, buttonTouch ) ){
				m_fingerId = -1;
				if( !m_isMove ){
					m_buttonId = KEY_SELECT;
				}
				for( int i = 0; i < ( int )sprite_name.max; i++ ){
					m_isVisible[i] = i%2 == 0 ? true : false;
				}
	        	m_padPos.x = 0;
	        	m_padPos.y = 0;
	    		m_is_init = true;

				m_isMove = false;
			}
		}else{
			// A new pad finger must touch down outside every registered button; the first such
			// finger becomes the origin and lights the cursor.
			int[] fingerIds = InputManager.is_touch_down_list( buttonTouch ); // ボタンが押されたかどうか引数渡す
			if( fingerIds.Length > 0 ){
				foreach ( int fingerId in fingerIds ) {
					Vector2 pos = InputManager.get_finger_pos( fingerId );
					if( InputManager.get_button_id_positoon( pos.x, pos.y ) >= 0 ){
						continue;
					}

					m_fingerId = fingerId;
					m_touchStartPos = pos;

					m_isVisible[( int )sprite_name.cursorOn] = true;
					m_isVisible[( int )sprite_name.cursorOff] = false;
	    			m_is_init = false;
					break;
				}
			}
		}
    }

	public int GetPadKey(){
		return m_buttonId;
	}

	public void Release()
	{
		foreach( Texture2D pTex in m_texture )
        {
            Util.Destroy(pTex);
        }
		foreach ( GS.Sprite pSprite in m_sprite )
        {
			pSprite.Term();
		}
	}
}
