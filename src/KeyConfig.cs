/*
 * Remaps keyboard keys and Rewired joystick actions and maps both to icon textures. Each action's
 * binding lives in GameCore.m_commonWork: _key holds an index into KeyCodeTable and _joy holds a
 * button number. ChangeKeyButton and ChangeJoyButton swap entries, so a binding moves instead of
 * being duplicated. InitKeyBoardConfig pushes _key into Rewired's keyboard map. The capture
 * helpers return whatever was pressed this frame.
 */
using Rewired;

public class KeyConfig
{
	/// <summary>
	/// Values 0 to 68 line up with KeyCodeTable. KEY_MAX is 69 and ESC is 70, so ESC has an icon
	/// entry but no key code.
	/// </summary>
	public enum KEY
	{
		A,
		B,
		C,
		D,
		E,
		F,
		G,
		H,
		I,
		J,
		K,
		L,
		M,
		N,
		O,
		P,
		Q,
		R,
		S,
		T,
		U,
		V,
		W,
		X,
		Y,
		Z,
		F1,
		F2,
		F3,
		F4,
		F5,
		F6,
		F7,
		F8,
		F9,
		F10,
		Tab,
		L_CTRL,
		R_CTRL,
		L_SHIFT,
		R_SHIFT,
		SPACE,
		BACK_SPACE,
		NUM_1,
		NUM_2,
		NUM_3,
		NUM_4,
		NUM_5,
		NUM_6,
		NUM_7,
		NUM_8,
		NUM_9,
		NUM_0,
		NUM_SLASH,
		NUM_ASTERISK,
		NUM_PLUS,
		NUM_MINUS,
		NUM_ENTER,
		NUM_DOT,
		ALFA_1,
		ALFA_2,
		ALFA_3,
		ALFA_4,
		ALFA_5,
		ALFA_6,
		ALFA_7,
		ALFA_8,
		ALFA_9,
		ALFA_0,

		KEY_MAX,
		ESC
	};

	/// <summary>
	/// Order matches JoyActionNameTable and both joystick texture tables, which hold 12 entries
	/// each.
	/// </summary>
	public enum JOY
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
		BUTTON0,
		BUTTON1,
		BUTTON2,
		BUTTON3,
		RB,
		LB,
		START,
		BACK,
	};

	public enum MOUSE
	{
		LEFT_CLICK,
		RIGHT_CLICK,
	}

	/// <summary>
	/// Indexed by KEY and holding 69 codes; values stored in _key and values returned by
	/// GetKeyCodeTableIdx index this array.
	/// </summary>
	public static readonly UnityEngine.KeyCode[] KeyCodeTable = new UnityEngine.KeyCode[]{
		UnityEngine.KeyCode.A, 
        UnityEngine.KeyCode.B, 
        UnityEngine.KeyCode.C, 
        UnityEngine.KeyCode.D, 
        UnityEngine.KeyCode.E, 
        UnityEngine.KeyCode.F, 
        UnityEngine.KeyCode.G, 
        UnityEngine.KeyCode.H, 
        UnityEngine.KeyCode.I, 
        UnityEngine.KeyCode.J, 
        UnityEngine.KeyCode.K, 
        UnityEngine.KeyCode.L, 
        UnityEngine.KeyCode.M, 
        UnityEngine.KeyCode.N, 
        UnityEngine.KeyCode.O, 
        UnityEngine.KeyCode.P, 
        UnityEngine.KeyCode.Q, 
        UnityEngine.KeyCode.R, 
        UnityEngine.KeyCode.S, 
        UnityEngine.KeyCode.T, 
        UnityEngine.KeyCode.U, 
        UnityEngine.KeyCode.V, 
        UnityEngine.KeyCode.W, 
        UnityEngine.KeyCode.X, 
        UnityEngine.KeyCode.Y, 
        UnityEngine.KeyCode.Z,
		UnityEngine.KeyCode.F1, 
        UnityEngine.KeyCode.F2, 
        UnityEngine.KeyCode.F3, 
        UnityEngine.KeyCode.F4, 
        UnityEngine.KeyCode.F5, 
        UnityEngine.KeyCode.F6, 
        UnityEngine.KeyCode.F7, 
        UnityEngine.KeyCode.F8, 
        UnityEngine.KeyCode.F9, 
        UnityEngine.KeyCode.F10,
		UnityEngine.KeyCode.Tab, 
        UnityEngine.KeyCode.LeftControl, 
        UnityEngine.KeyCode.RightControl, 
        UnityEngine.KeyCode.LeftShift, 
        UnityEngine.KeyCode.RightShift, 
        UnityEngine.KeyCode.Space, 
        UnityEngine.KeyCode.Backspace,
		UnityEngine.KeyCode.Keypad1, 
        UnityEngine.KeyCode.Keypad2, 
        UnityEngine.KeyCode.Keypad3, 
        UnityEngine.KeyCode.Keypad4, 
        UnityEngine.KeyCode.Keypad5, 
        UnityEngine.KeyCode.Keypad6, 
        UnityEngine.KeyCode.Keypad7, 
        UnityEngine.KeyCode.Keypad8, 
        UnityEngine.KeyCode.Keypad9, 
        UnityEngine.KeyCode.Keypad0, 
        UnityEngine.KeyCode.KeypadDivide, 
        UnityEngine.KeyCode.KeypadMultiply, 
        UnityEngine.KeyCode.KeypadPlus, 
        UnityEngine.KeyCode.KeypadMinus, 
        UnityEngine.KeyCode.KeypadEnter, 
        UnityEngine.KeyCode.KeypadPeriod,
		UnityEngine.KeyCode.Alpha1, 
        UnityEngine.KeyCode.Alpha2, 
        UnityEngine.KeyCode.Alpha3, 
        UnityEngine.KeyCode.Alpha4, 
        UnityEngine.KeyCode.Alpha5, 
        UnityEngine.KeyCode.Alpha6, 
        UnityEngine.KeyCode.Alpha7, 
        UnityEngine.KeyCode.Alpha8, 
        UnityEngine.KeyCode.Alpha9, 
        UnityEngine.KeyCode.Alpha0
	};

	/// <summary>
	/// Rewired player 0, fetched on first use by GetJoyActionId or InitKeyBoardConfig.
	/// </summary>
	public static Player player;

	/// <summary>
	/// The position of a name here is the action id that GetJoyActionId returns.
	/// </summary>
	public static readonly string[] JoyActionNameTable = new string[]{
		"JoyUp", "JoyDown", "JoyLeft", "JoyRight",
		"JoyButton0", "JoyButton1", "JoyButton2", "JoyButton3",
		"JoyRB", "JoyLB", "JoyStart", "JoyBack", 
	};

	public static readonly string[] KeyActionNameTable = new string[]{
		"KeyUp", "KeyDown", "KeyLeft", "KeyRight",
		"KeyButton0", "KeyButton1", "KeyButton2", "KeyButton3",
		"KeyRB", "KeyLB", "KeyStart", "KeyBack", 
	};

	public static readonly string[] JoyStickTextureNameOther = new string[]{
		"joy_u", "joy_d", "joy_l", "joy_r",
		"joy_b0", "joy_b1", "joy_b2", "joy_b3",
		"joy_rb", "joy_lb", "joy_start", "joy_back", 
	};

	/// <summary>
	/// Matches JoyStickTextureNameOther except for START and BACK, which use the view and menu
	/// icons on Xbox One.
	/// </summary>
	public static readonly string[] JoyStickTextureNameUwp = new string[]{
		"joy_u", "joy_d", "joy_l", "joy_r",
		"joy_b0", "joy_b1", "joy_b2", "joy_b3",
		"joy_rb", "joy_lb", "joy_view", "joy_menu", 
	};

	/// <summary>
	/// Indexed by KEY including KEY_MAX and ESC, so it has 71 entries. It differs from the English
	/// table only in the Ctrl and Shift icons.
	/// </summary>
	public static readonly string[] KeyTextureNameJapan = new string[]{
		"key_a", "key_b", "key_c", "key_d", "key_e", "key_f", "key_g", "key_h", "key_i", "key_j", "key_k", "key_l", "key_m", "key_n", "key_o", "key_p", "key_q", "key_r", "key_s", "key_t", "key_u", "key_v", "key_w", "key_x", "key_y", "key_z",
		"key_f1", "key_f2", "key_f3", "key_f4", "key_f5", "key_f6", "key_f7", "key_f8", "key_f9", "key_f10",
		"key_tab", "key_ctrll_j", "key_ctrlr_j", "key_shiftl_j", "key_shiftr_j", "key_space", "key_backspace",
		"key_num1", "key_num2", "key_num3", "key_num4", "key_num5", "key_num6", "key_num7", "key_num8", "key_num9", "key_num0", "key_numslash", "key_numasterisk", "key_numplus", "key_numminus", "key_numenter", "key_numdot",
		"19_btn_keyboard_alp_1", "19_btn_keyboard_alp_2", "19_btn_keyboard_alp_3", "19_btn_keyboard_alp_4", "19_btn_keyboard_alp_5", "19_btn_keyboard_alp_6", "19_btn_keyboard_alp_7", "19_btn_keyboard_alp_8", "19_btn_keyboard_alp_9", "19_btn_keyboard_alp_0",
		string.Empty, "key_esc"
	};

	public static readonly string[] KeyTextureNameEnglish = new string[]{
		"key_a", "key_b", "key_c", "key_d", "key_e", "key_f", "key_g", "key_h", "key_i", "key_j", "key_k", "key_l", "key_m", "key_n", "key_o", "key_p", "key_q", "key_r", "key_s", "key_t", "key_u", "key_v", "key_w", "key_x", "key_y", "key_z",
		"key_f1", "key_f2", "key_f3", "key_f4", "key_f5", "key_f6", "key_f7", "key_f8", "key_f9", "key_f10",
		"key_tab", "key_ctrll_e", "key_ctrlr_e", "key_shiftl_e", "key_shiftr_e", "key_space", "key_backspace",
		"key_num1", "key_num2", "key_num3", "key_num4", "key_num5", "key_num6", "key_num7", "key_num8", "key_num9", "key_num0", "key_numslash", "key_numasterisk", "key_numplus", "key_numminus", "key_numenter", "key_numdot",
		"19_btn_keyboard_alp_1", "19_btn_keyboard_alp_2", "19_btn_keyboard_alp_3", "19_btn_keyboard_alp_4", "19_btn_keyboard_alp_5", "19_btn_keyboard_alp_6", "19_btn_keyboard_alp_7", "19_btn_keyboard_alp_8", "19_btn_keyboard_alp_9", "19_btn_keyboard_alp_0",
		string.Empty, "key_esc"
	};

    /// <summary>
    /// id is used directly as an array index. E.g. JOY.START (10) gives menu/key/joy_view.png on
    /// Xbox One and menu/key/joy_start.png elsewhere.
    /// </summary>
    public static string GetJoyIconTexturePath( int id ) {
		string path = "menu/key/";
		if( GameMain.isXboxOne )
		{
        	path += JoyStickTextureNameUwp[id]+".png";
		}
		else
		{
        	path += JoyStickTextureNameOther[id]+".png";
		}
		return path;
    }

    public static string GetJoyIconTexturePath( JOY id ) {
        return GetJoyIconTexturePath( (int)id );
    }

    /// <summary>
    /// E.g. KEY.L_CTRL (37) gives menu/key/key_ctrll_j.png for a JAPAN profile and key_ctrll_e.png
    /// otherwise.
    /// </summary>
    public static string GetKeyIconTexturePath( int id ) {
		string path = "menu/key/";
		if( GameCore.m_userProfile.language == Config.ELangType.JAPAN )
		{
			path += KeyTextureNameJapan[id]+".png";
		}
		else
		{
			path += KeyTextureNameEnglish[id]+".png";
		}
		return path;
    }

    public static string GetKeyIconTexturePath( KEY id ) {
        return GetKeyIconTexturePath( (int)id );
    }

    /// <summary>
    /// Returns the lowest action index whose button went down this frame, or -1. With several
    /// pressed at once the earlier entry wins, e.g. JoyUp over JoyButton0.
    /// </summary>
    public static int GetJoyActionId()
    {
		if( player == null )
		{
	        player = Rewired.ReInput.players.GetPlayer(0);
		}

		int l_idx = -1;
		for( int i = 0; i < JoyActionNameTable.Length; i++ )
		{
			if( player.GetButtonDown( JoyActionNameTable[i] ) )
			{
				l_idx = i;
				break;
			}
		}

		return l_idx;
    }

    /// <summary>
    /// Binds button joyButton0 to action actionId1 and gives actionId1's old button to the action
    /// that held joyButton0. E.g. with _joy {0,1,2,3}, the call (2, 0) finds that action 2 held 2,
    /// so action 2 gets 0 and action 0 gets 2, giving {2,1,0,3}.
    /// </summary>
    public static void ChangeJoyButton( int joyButton0, int actionId1 )
    {
		CommonWork l_work = GameCore.m_commonWork;

		// Both arguments are checked against _joy's length, so button numbers must stay below the
		// action count.
		if( joyButton0 >= l_work._joy.Length || actionId1 >= l_work._joy.Length )
		{
			return;
		}

		int l_keycodeIdx1 = l_work._joy[ actionId1 ];
		int l_actionId0 = 0;

		// If several actions hold joyButton0, the last one found is swapped.
		for( int i = 0; i < l_work._joy.Length; i++ )
		{
			if( l_work._joy[ i ] == joyButton0 )
			{
				l_actionId0 = i;
			}
		}

		l_work._joy[ l_actionId0 ] = System.Convert.ToByte( l_keycodeIdx1 );
		l_work._joy[ actionId1 ] = System.Convert.ToByte( joyButton0 );
	}

    /// <summary>
    /// Copies the saved bindings into Rewired's keyboard map (category 0, layout 0). Button
    /// elements 0 to 10 each get KeyCodeTable[_key[id]], e.g. a stored 22 becomes KeyCode.W.
    /// Elements without a map are skipped. Call it after _key changes so the new keys take effect.
    /// </summary>
    public static void InitKeyBoardConfig()
    {
		if( player == null )
		{
	        player = Rewired.ReInput.players.GetPlayer(0);
		}
		CommonWork l_work = GameCore.m_commonWork;
		ControllerMap l_key = player.controllers.maps.GetMap( ControllerType.Keyboard, 0, 0 );
        if( l_key != null ) 
        {
            for( int buttonId = 0; buttonId < 11; buttonId++ ) 
            {
                ActionElementMap map = l_key.GetButtonMap( buttonId );
                if( map != null ) 
                {
					map.keyCode = KeyCodeTable[ l_work._key[ buttonId ] ];
                }
            }
        }
	}

    /// <summary>
    /// Returns the first table index pressed this frame, or -1. ESC is not in the table, so it is
    /// never returned.
    /// </summary>
    public static int GetKeyCodeTableIdx()
    {
		for( int i = 0; i < KeyCodeTable.Length; i++ )
		{
			if( UnityEngine.Input.GetKeyDown( KeyCodeTable[ i ] ) )
			{
				return i;
			}
		}

		return -1;
	}

    /// <summary>
    /// Binds key index keycodeIdx1 to action keyButton0 and hands keyButton0's old key to the
    /// action that had keycodeIdx1. E.g. with _key {22,18,0}, the call (0, 0) finds action 2 held
    /// 0, giving {0,18,22}. If no action held the key, only keyButton0 changes. If keyButton0
    /// already held it, nothing changes.
    /// </summary>
    public static void ChangeKeyButton( int keyButton0, int keycodeIdx1 )
    {
		CommonWork l_work = GameCore.m_commonWork;

		if( keyButton0 >= l_work._key.Length || keycodeIdx1 >= KeyCodeTable.Length )
		{
			return;
		}

		int l_actionId0 = -1;

		for( int i = 0; i < l_work._key.Length; i++ )
		{
			if( l_work._key[ i ] == keycodeIdx1 )
			{
				l_actionId0 = i;
			}
		}

		byte l_keycodeTmp = l_work._key[ keyButton0 ];
		l_work._key[ keyButton0 ] = (byte)keycodeIdx1;
		if( l_actionId0 >= 0 )
		{
			l_work._key[ l_actionId0 ] = l_keycodeTmp;
		}
	}
}
