/*
 * Provides an in-game debug overlay built on Unity's immediate-mode GUI: a queue of on-screen
 * labels, a capped log of recent commands, a set of static switches, and a family of editor
 * screens for game flags, items, money, sound and similar values. Each editor method is meant to
 * be called on every GUI pass. It rebuilds its rows in the shared m_listbox from current game
 * state, draws them through ListBox.Update, draws step buttons through Button and applies the step
 * to the selected row. It returns true once Back or a terminal action is chosen, after dropping
 * m_listbox so the next screen starts fresh. DebugInput counts every button and list entry drawn
 * per pass, so keys read through KeyInput can move a highlight and press items as if clicked.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using PrivaRia;

public class DebugMenu
{
    /// <summary>
    /// Returned by IsActive.
    /// </summary>
    public static bool m_debug_menu_opened = false;


    public static bool m_disp_debug_menu = true;

    public static bool m_encount_off = false;

    public static bool m_player_no_damage = false;

    public static bool m_enemy_no_damage = false;

    public static bool m_test_battle = false;

    public static bool m_commandList = false;

    public static int m_exec_count = 1;

    public static bool m_debug_target_list = false;

    public static bool m_debug_skill_list = false;

    public static bool m_debug_hirameki_list = false;

    public static bool m_debug_turn_end_list = false;

    public static bool m_debug_grow_list = false;

    public static bool m_debug_player_param_list = false;

    public static bool m_debug_enemy_param_list = false;

    public static bool m_debug_encount_list = false;



    public static bool m_test_map_overwrite = false;

    public static bool m_disalbe_collision = false;

    public static bool m_hide_npc = false;

    public static bool m_debug_jump = false;

    public static bool m_disp_x1_y1 = false;

    public static bool m_disp_4_3 = false;



    public static int m_debug_mc_end = 0;

    public static bool m_debug_mc_no_damage = false;

    public static bool m_debug_mc_no_damage_ene = false;

    public static bool m_debug_mc_cmd_full = false;



    /// <summary>
    /// Set to true by MassCombat just before it starts a battle from its list.
    /// </summary>
    public static bool m_mc_debug_battle = false;

    public static int m_mc_debug_disp = 0;

    public static int m_waza_no = 0;


        

    /// <summary>
    /// Key states from the previous SoundEdit pass, used to turn A and D presses into single steps.
    /// </summary>
    private static bool IsADown = false;
    private static bool IsDDown = false;

    /// <summary>
    /// Bonuses edited by MikaelEdit rows 3 to 5, each kept within 0 to 255 there.
    /// </summary>
    public static int m_mass_add_def = 0;

    public static int m_mass_add_str = 0;

    public static int m_mass_add_hp = 0;

    public static Color m_color;
    
    /// <summary>
    /// Current numbers in SoundEdit's four rows. BGM, event SE and other SE are kept within 0 to
    /// 255, and battle SE within 0 to 300.
    /// </summary>
    private static int m_bgm_no = 0;
    
    private static int m_btl_se_no = 0;

    private static int m_event_se_no = 0;

    private static int m_other_se_no = 0;

    /// <summary>
    /// Shared by every editor screen. A screen reuses it while open and sets it to null when left,
    /// so the next screen builds its own with its own width and alignment.
    /// </summary>
    private static ListBox m_listbox = null;

    private static ListBox m_listbox2 = null;

	/// <summary>
	/// One queued overlay label. The default white colour is used by the print overloads that take
	/// no colour.
	/// </summary>
	public class DebugString {
		public int m_x;
		public int m_y;
		public string m_str;
        public Color m_color = Color.white;
	}
	/// <summary>
	/// Last commands passed to AddDump, oldest first, never more than 20.
	/// </summary>
	public static List<string> m_dump_command_list = new List<string>();

    /// <summary>
    /// Labels queued by the print methods. They stay until ClearDebugStrings, so each
    /// DrawDebugStrings call redraws all of them.
    /// </summary>
    public static List<DebugMenu.DebugString> m_disp_strings = new List<DebugMenu.DebugString>();

    /// <summary>
    /// Queues str at pixel position (x, y) in white. Nothing is drawn until DrawDebugStrings runs.
    /// </summary>
    public static void print( int x, int y, string str ) {
            DebugMenu.DebugString debugString = new DebugMenu.DebugString();
            debugString.m_x = x;
            debugString.m_y = y;
            debugString.m_str = str;
            m_disp_strings.Add( debugString );
    }

    public static void print( int x, int y, string str, Color color ) {
            DebugMenu.DebugString debugString = new DebugMenu.DebugString();
            debugString.m_x = x;
            debugString.m_y = y;
            debugString.m_str = str;
            debugString.m_color = color;
            m_disp_strings.Add( debugString );
    }

    /// <summary>
    /// Queues a label followed by a coordinate pair, e.g. label "pos", xx 3 and yy -1 give
    /// "pos(3,-1)".
    /// </summary>
    public static void print_xy( int x, int y, string label, int xx, int yy )
    {
            DebugMenu.DebugString debugString = new DebugMenu.DebugString();
            debugString.m_x = x;
            debugString.m_y = y;
            debugString.m_str = label + "(" + xx  + "," + yy  + ")";
            m_disp_strings.Add( debugString );
    }
    /// <summary>
    /// Empties the queue; otherwise labels accumulate with every print call.
    /// </summary>
    public static void ClearDebugStrings()
    {
        m_disp_strings.Clear();
    }

    public static void DrawDebugStrings()
    {
        foreach ( DebugMenu.DebugString current in m_disp_strings )
        {
            // Every label gets a fixed 256 by 40 box at its stored position.
            Rect position = new Rect( (float)current.m_x, (float)current.m_y, 256f, 40f );
            GUI.color = current.m_color;
            GUI.Label( position, current.m_str );
        }
        // Restores the global tint so GUI calls drawn after this are not coloured by the last
        // label.
        GUI.color = Color.white;
    }


	/// <summary>
	/// Appends str and, once the list holds 21 entries, drops the oldest, so only the 20 most
	/// recent remain.
	/// </summary>
	public static void AddDump( string str ) {

		m_dump_command_list.Add( str );
		if ( m_dump_command_list.Count > 20 ) {
			m_dump_command_list.RemoveAt( 0 );
		}
	}
	/// <summary>
	/// Writes the kept commands to the Unity log from oldest to newest.
	/// </summary>
	public static void DumpMessageList() {

		for( int i=0; i<m_dump_command_list.Count; i++ ) {
		    Debug.Log( m_dump_command_list[ i ] );
		}
	}

    public static bool IsActive()
    {
        return m_debug_menu_opened;
    }



    /// <summary>
    /// Draws one debug button through DebugInput.AddItem. It is true when clicked, or when it holds
    /// the keyboard highlight in the pass a confirm key is read.
    /// </summary>
    public static bool Button( int x, int y, int w, int h, string str, bool repeat = false )
    {
        return DebugInput.AddItem( x, y, w, h, str );
    }

    /// <summary>
    /// Adds val to a flag and keeps only the low four bits, so results wrap within 0 to 15: 14 + 10
    /// = 24 becomes 8, and 3 - 10 = -7 becomes 9.
    /// </summary>
    public static void add_flag( int id, int val )
    {
        int flag = GameCore.GetFlag( id );
        GameCore.SetFlag( id, ( flag + val ) & 0x0f );
    }

    /// <summary>
    /// フラグを書き換えるUI
    /// </summary>
    public static bool FlagEdit()
    {
        bool isQuit = false;

        if ( m_listbox == null )
        {
            m_listbox = new ListBox();
        }
        // Rows are rebuilt on every pass, so a value changed by the buttons shows up on the next
        // pass.
        m_listbox.m_items.Clear();
        // Covers flags 0 to 511, each with its name from the script data.
        for ( int i = 0; i < 512; ++i )
        {
            // A row reads the name, the flag index in hex and decimal, then the value in hex. For
            // index 26 with value 10, the part after the name reads "1a(026):a".
            string s = GameCore.m_scriptDrive.data.flagName[ i ] + " : ";
            s += string.Format( "{0:x2}({0:000}):", i ) + Convert.ToString( GameCore.GetFlag( i ), 16 );
            m_listbox.AddItem( s );
        }

        // Drawing the list first lets a click change m_selected before the step buttons below
        // apply to it.
        m_listbox.Update();


        // Back sits 42 pixels above the list. Leaving drops m_listbox and returns before the step
        // buttons are drawn.
        if ( Button( (int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y - 42, 110, 40, "Back" ) )
        {
            m_listbox = null;
            isQuit = true;
            return isQuit;
        }

        // Step buttons change the selected flag through add_flag, so the value wraps within 0 to
        // 15 instead of stopping.
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y, 60, 40, "-1" ) )
        {
            add_flag( m_listbox.m_selected, -1 );
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y, 60, 40, "+1" ) )
        {
            add_flag( m_listbox.m_selected, +1 );
        }
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 40, 60, 40, "-10" ) )
        {
            add_flag( m_listbox.m_selected, -10 );
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 40, 60, 40, "+10" ) )
        {
            add_flag( m_listbox.m_selected, +10 );
        }

        return isQuit;
    }

    public static bool TBoxFlagEdit()
    {
        bool isQuit = false;

        if( m_listbox == null )
        {
            m_listbox = new ListBox();
        }
        m_listbox.m_items.Clear();
        // Lists TBox flags 0 to 255, with the index shown as in FlagEdit and the value in hex.
        for ( int i = 0; i < 256; ++i )
        {
            string s = string.Format( "{0:x2}({0:000}):", i ) + Convert.ToString( GameCore.GetTBoxFlag( i ), 16 );
            m_listbox.AddItem( s );
        }

        m_listbox.Update();


        if ( Button( (int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y - 42, 110, 40, "Back" ) )
        {
            m_listbox = null;
            isQuit = true;
            return isQuit;
        }

        // CLOSE writes 0 and OPEN writes 1 to the selected TBox flag. No other value is set from
        // this screen.
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y, 60, 40, "CLOSE" ) )
        {
            GameCore.SetTBoxFlag( m_listbox.m_selected, 0 );
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y, 60, 40, "OPEN" ) )
        {
            GameCore.SetTBoxFlag( m_listbox.m_selected, 1 );
        }

        return isQuit;
    }

    /// <summary>
    /// Pads src with full-width spaces up to n characters so the count column lines up. A
    /// 7-character name gets 3 spaces for n = 10, and a name of n or more characters is returned
    /// unchanged.
    /// </summary>
    private static string pad_string(string src,  int n)
    {
        string dst = src;
        for ( int i = src.Length; i < n; ++i )
        {
            dst += "　";
        }
        return dst;
    }

    /// <summary>
    /// アイテムを操作する
    /// </summary>
    public static bool ItemEdit()
    {
        bool isQuit = false;


        if ( m_listbox == null )
        {
            // Width 250 and left alignment are set only when the box is created, so they last
            // until Back drops it.
            m_listbox = new ListBox();
            m_listbox.m_align = TextAnchor.MiddleLeft;
            m_listbox.m_widht = 250;
        }
        m_listbox.m_items.Clear();

        // アイテム名引っ張ってくる
        PartyWork partyWork = GameCore.m_partyWork;

        // Shows the 32 party item slots. A row is the 1-based item number, the padded name and the
        // count; slot id 4 holding 12 reads "005:", then the name, then "12".
        for ( int i = 0; i < 32; ++i )
        {
            int id =  partyWork._party_item_syurui[ i ];
            int cnt = partyWork._party_item_kazu[ i ];
            string name = MenuListText.GetText( 3, id + 1, -1 );
            string s = string.Format( "{0:d3}:{1}{2,2}", id + 1, pad_string( name, 10 ), cnt );
            m_listbox.AddItem( s );
        }

        m_listbox.Update();

        
        if ( Button( (int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y - 42, 110, 40, "Back" ) )
        {
            m_listbox = null;
            isQuit = true;
            return isQuit;
        }


        // Only one step applies per pass. If several buttons report true, the last one checked
        // wins, because each assignment overwrites update_item_n.
        int update_item_n = 0;
        if ( Button( (int)m_listbox.m_rect.x + 200 + 60, (int)m_listbox.m_rect.y, 60, 40, "ID-1" ) )
        {
            update_item_n = -1;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260 + 60, (int)m_listbox.m_rect.y, 60, 40, "ID+1" ) )
        {
            update_item_n = 1;
        }
        if ( Button( (int)m_listbox.m_rect.x + 200 + 60, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "ID-16" ) )
        {
            update_item_n = -16;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260 + 60, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "ID+16" ) )
        {
            update_item_n = 16;
        }
        // The id step is applied every pass, with 0 when nothing was pressed, then masked to 0 to
        // 255 so it wraps: id 0 with ID-1 becomes 255, and id 250 with ID+16 becomes 10.
        partyWork._party_item_syurui[ m_listbox.m_selected ] +=  update_item_n;
        partyWork._party_item_syurui[ m_listbox.m_selected ] &= 0xff;


        update_item_n = 0;
        if ( Button( (int)m_listbox.m_rect.x + 200 + 60, (int)m_listbox.m_rect.y + 8 + 84, 60, 40, "-1" ) )
        {
            update_item_n = -1;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260 + 60, (int)m_listbox.m_rect.y + 8 + 84, 60, 40, "+1" ) )
        {
            update_item_n = 1;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200 + 60, (int)m_listbox.m_rect.y + 8 + 126, 60, 40, "-10" ) )
        {
            update_item_n = -10;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260 + 60, (int)m_listbox.m_rect.y + 8 + 126, 60, 40, "+10" ) )
        {
            update_item_n = 10;
        }
        // The count is clamped rather than wrapped, to 0 to 99, so 95 with +10 becomes 99.
        partyWork._party_item_kazu[ m_listbox.m_selected ] += update_item_n;
        if ( partyWork._party_item_kazu[ m_listbox.m_selected ] < 0 )
        {
            partyWork._party_item_kazu[ m_listbox.m_selected ] = 0;
        }
        if ( partyWork._party_item_kazu[ m_listbox.m_selected ] > 99 )
        {
            partyWork._party_item_kazu[ m_listbox.m_selected ] = 99;
        }
        return isQuit;
    }

    /// <summary>
    /// その他アイテムを操作する
    /// </summary>
    public static bool SoukoEdit()
    {
        bool isQuit = false;
        if ( m_listbox == null )
        {
            m_listbox = new ListBox();
            m_listbox.m_align = TextAnchor.MiddleLeft;
            m_listbox.m_widht = 250;
        }
        m_listbox.m_items.Clear();

        // アイテム名引っ張ってくる
        PartyWork partyWork = GameCore.m_partyWork;

        // Shows all 256 stock entries by index, with names looked up by index + 1 as in ItemEdit.
        for ( int i = 0; i < 256; ++i )
        {
            int cnt = partyWork._stock_item[ i ];
            string name = MenuListText.GetText( 3, i + 1, -1 );
            string s = string.Format( "{0:d3}:{1}{2,2}", i + 1, pad_string( name, 10 ), cnt );
            m_listbox.AddItem( s );
        }

        m_listbox.Update();


        if ( Button( (int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y - 42, 110, 40, "Back" ) )
        {
            m_listbox = null;
            isQuit = true;
            return isQuit;
        }

        int update_item_n = 0;
        if ( Button( (int)m_listbox.m_rect.x + 200 + 60, (int)m_listbox.m_rect.y, 60, 40, "-1" ) )
        {
            update_item_n = -1;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260 + 60, (int)m_listbox.m_rect.y, 60, 40, "+1" ) )
        {
            update_item_n = 1;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200 + 60, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "-10" ) )
        {
            update_item_n = -10;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260 + 60, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "+10" ) )
        {
            update_item_n = 10;
        }

        // Min and Max set every entry at once. For the capped ranges, Max is cut back to 9 by the
        // loop below in the same pass.
        if ( Button( (int)m_listbox.m_rect.x + 200 + 60, (int)m_listbox.m_rect.y + 8 + 84, 60, 40, "Min" ))
        {
            for ( int i = 0; i < 256; ++i )
            {
                partyWork._stock_item[ i ] = 0;
            }
        }
        if ( Button( (int)m_listbox.m_rect.x + 260 + 60, (int)m_listbox.m_rect.y + 8 + 84, 60, 40, "Max" ))
        {
            for ( int i = 0; i < 256; ++i )
            {
                partyWork._stock_item[ i ] = 99;
            }
        }

        // The selected entry's step is clamped to 0 to 99 here, before the per-range cap.
        int update = partyWork._stock_item[ m_listbox.m_selected ];
        update += update_item_n;
        if ( update < 0 )
        {
            update = 0;
        }
        if ( update > 99 )
        {
            update = 99;
        }
        partyWork._stock_item[ m_listbox.m_selected ] = update;

        // 客負け防止
        for ( int i = 0; i < 256; ++i )
        {
            // Runs every pass over all entries. Indices in the two ranges tested by is_in are held
            // to at most 9 and the rest to at most 99, so +10 on such an entry holding 5 ends at
            // 9.
            int max  = ( PrivaRia.Math.is_in( i, 0x08, 0xdf ) || PrivaRia.Math.is_in( i, 0xf6, 0xf9 ) ) ?
                9: // 持ち品
                99; // 大事なもの
            partyWork._stock_item[ i ] = System.Math.Min( partyWork._stock_item[ i ], max );
        }

        return isQuit;
    }
   
    /// <summary>
    /// お金関係
    /// </summary>
    public static bool BasicEdit()
    {
        bool isQuit = false;
        if ( m_listbox == null )
        {
            m_listbox = new ListBox();
            m_listbox.m_align = TextAnchor.MiddleLeft;
        }
        // Two rows: row 0 is the party money and row 1 the bank balance, both re-read from
        // GameCore on each pass.
        m_listbox.m_items.Clear();
        {
            string str = string.Format("Money: {0:0}",GameCore.GetMoney( ) ) ;
            m_listbox.AddItem(str );
        }
        {
            string str = string.Format("Bank : {0:0}",GameCore.GetBankMoney( ) ) ;
            m_listbox.AddItem(str );
        }

        m_listbox.Update();


        if ( Button( (int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y - 42, 110, 40, "Back" ) )
        {
            m_listbox = null;
            isQuit = true;
            return isQuit;
        }

        // money holds this pass's step and stays 0 when nothing is pressed, so AddMoney or
        // AddBankMoney is still called with 0.
        int money = 0;
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y, 60, 40, "-1" ) )
        {
            money = -1;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y, 60, 40, "+1" ) )
        {
            money = 1;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "-10" ) )
        {
            money = -10;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "+10" ) )
        {
            money = 10;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 8 + 84, 60, 40, "-100" ) )
        {
            money = -100;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 8 + 84, 60, 40, "+100" ) )
        {
            money = 100;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 8 + 126, 60, 40, "-1000" ) )
        {
            money = -1000;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 8 + 126, 60, 40, "+1000" ) )
        {
            money = 1000;
        }

        // Min and Max pass minus or plus int.MaxValue as the step; GameCore's add calls decide how
        // the result is bounded.
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 8 + 168, 60, 40, "Min" ) )
        {
            if( m_listbox.m_selected <= 1 )
            {
                money = -int.MaxValue;
            }
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 8 + 168, 60, 40, "Max" ) )
        {
            if( m_listbox.m_selected <= 1 )
            {
                money = int.MaxValue;
            }
        }
        switch( m_listbox.m_selected )
        {
        case 0:
            GameCore.AddMoney( money );
            // For Max on the money row, the party money field is then set to int.MaxValue directly
            // after the add.
            if( money == int.MaxValue )
            {
                GameCore.m_partyWork._party_money = money;
            }
            break;
        case 1:
            GameCore.AddBankMoney( money );
            break;
        }

        return isQuit;
    }

    private static int get_flag_as_int( int id )
    {
        // Reads two flags as one byte, with id as the high nibble and id + 1 as the low one, so
        // values 3 and 10 give 58.
        return GameCore.GetFlag( id ) * 16 + GameCore.GetFlag( id + 1 );
    }

    private static void add_flag_as_int( int id, int val )
    {
        int flag = get_flag_as_int( id );
        flag += val;
        // The sum is clamped to 0 to 255 before being split back. For example, 58 + 100 = 158 is
        // stored as 9 and 14, and 58 - 100 stops at 0.
        flag = Mathf.Clamp( flag, 0, 255 );
        GameCore.SetFlag( id,     ( flag >> 4 ) & 0x0f );
        GameCore.SetFlag( id + 1, ( flag >> 0 ) & 0x0f );
    }

    public static bool MikaelEdit()
    {
        bool isQuit = false;
        if ( m_listbox == null )
        {
            m_listbox = new ListBox();
            m_listbox.m_align = TextAnchor.MiddleLeft;
        }
        // Rows 0 to 2 show the flag pairs starting at 248, 250 and 240 as bytes. Rows 3 to 5 show
        // the m_mass_add bonuses.
        m_listbox.m_items.Clear();
        {
            string str = string.Format( "Populace: {0:0}", get_flag_as_int( 248 ) );
            m_listbox.AddItem( str );
        }
        {
            string str = string.Format( "Industrial : {0:0}", get_flag_as_int( 250 ) );
            m_listbox.AddItem( str );
        }
        {
            string str = string.Format( "National : {0:0}", get_flag_as_int( 240 ) );
            m_listbox.AddItem( str );
        }
        {
            string str = string.Format( "Add HP : {0:0}", m_mass_add_hp );
            m_listbox.AddItem( str );
        }
        {
            string str = string.Format( "Add STR : {0:0}", m_mass_add_str );
            m_listbox.AddItem( str );
        }
        {
            string str = string.Format( "Add DEF : {0:0}", m_mass_add_def );
            m_listbox.AddItem( str );
        }

        m_listbox.Update();


        if ( Button( (int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y - 42, 110, 40, "Back" ) )
        {
            m_listbox = null;
            isQuit = true;
            return isQuit;
        }

        // back is this pass's step, from -100 to +100, and is applied to whichever row is selected
        // in the switch below.
        int back = 0;
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y, 60, 40, "-1" ) )
        {
            back = -1;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y, 60, 40, "+1" ) )
        {
            back = 1;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "-10" ) )
        {
            back = -10;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "+10" ) )
        {
            back = 10;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 8 + 84, 60, 40, "-100" ) )
        {
            back = -100;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 8 + 84, 60, 40, "+100" ) )
        {
            back = 100;
        }

        switch( m_listbox.m_selected )
        {
        case 0:
            add_flag_as_int( 248, back );
            break;
        case 1:
            add_flag_as_int( 250, back );
            break;
        case 2:
            add_flag_as_int( 240, back );
            break;
        case 3:
            // The bonuses live only in these statics and are clamped to 0 to 255, like the
            // flag-pair rows.
            m_mass_add_hp = Mathf.Clamp( m_mass_add_hp + back, 0, 255 );
            break;
        case 4:
            m_mass_add_str = Mathf.Clamp( m_mass_add_str + back, 0, 255 );
            break;
        case 5:
            m_mass_add_def = Mathf.Clamp( m_mass_add_def + back, 0, 255 );
            break;
        }


        return isQuit;
    }

    public static bool CharaScaleEdit()
    {
        bool isQuit = false;
        if ( m_listbox == null )
        {
            m_listbox = new ListBox();
            m_listbox.m_align = TextAnchor.MiddleLeft;
        }
        m_listbox.m_items.Clear();
        {
            // Row 0 shows Character.SCALE_Y and row 1 shows Character.OFFSET_Y; both static values
            // are written directly below.
            string str = string.Format( "Scale:  {0:G}", Character.SCALE_Y );
            m_listbox.AddItem( str );
        }
        {
            string str = string.Format( "OffsetY: {0:0}", Character.OFFSET_Y );
            m_listbox.AddItem( str );
        }

        m_listbox.Update();
        


        if ( Button( (int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y - 42, 110, 40, "Back" ) )
        {
            m_listbox = null;
            isQuit = true;
            return isQuit;
        }

        int back = 0;
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y, 60, 40, "-1" ) )
        {
            back = -1;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y, 60, 40, "+1" ) )
        {
            back = 1;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "-10" ) )
        {
            back = -10;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 8 + 42, 60, 40, "+10" ) )
        {
            back = 10;
        }

        switch( m_listbox.m_selected )
        {
        case 0:
            // Scale moves by hundredths, so +10 adds 0.1. Neither value is clamped.
            Character.SCALE_Y += back  / 100f;
            break;
        case 1:
            Character.OFFSET_Y += back;
            break;
        }

        return isQuit;
    }

    public static bool SoundEdit()
    {
        bool isQuit = false;
        if ( m_listbox == null )
        {
            m_listbox = new ListBox();
            m_listbox.m_align = TextAnchor.MiddleLeft;
        }
        m_listbox.m_items.Clear();
        {
            m_listbox.AddItem( string.Format( "       BGM: {0:0}", m_bgm_no ) );
        }
        {
            m_listbox.AddItem( string.Format( "Event SE: {0:0}", m_event_se_no ) );
        }
        {
            m_listbox.AddItem( string.Format( "Battle SE: {0:0}", m_btl_se_no ) );
        }
        {
            m_listbox.AddItem( string.Format( "Other SE: {0:0}", m_other_se_no ) );
        }
        m_listbox.Update();

        // The previous pass's key state is kept so a press counts once, even if this method runs
        // again in the same frame while GetKeyDown stays true.
        bool is_old_A_state = IsADown;
        IsADown = Input.GetKeyDown( KeyCode.A );

        bool is_old_D_state = IsDDown;
        IsDDown = Input.GetKeyDown( KeyCode.D );

        bool is_push_A = IsADown && ( ! is_old_A_state );
        bool is_push_D = IsDDown && ( ! is_old_D_state );

        if ( Button( (int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y - 42, 110, 40, "Back" ) )
        {
            m_listbox = null;
            isQuit = true;
            return isQuit;
        }

        int back = 0;
        // A and D act like -1 and +1 and also set play below, so stepping by key plays the new
        // number at once; the buttons only step.
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y, 60, 40, "-1" ) || is_push_A )
        {
            // Every step stops sound effects before the number changes.
            SoundManager.StopSE();
            back = -1;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y, 60, 40, "+1" ) || is_push_D )
        {
            SoundManager.StopSE();
            back = 1;
        }

        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 42, 60, 40, "-10" ) )
        {
            SoundManager.StopSE();
            back = -10;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 42, 60, 40, "+10" ) )
        {
            SoundManager.StopSE();
            back = 10;
        }

        bool play = false;

        if ( is_push_A || is_push_D )
        {
            play = true;
        }

        // W plays the selected row's number without stepping. S or Stop halts both BGM and sound
        // effects.
        if ( Button( (int)m_listbox.m_rect.x + 200, (int)m_listbox.m_rect.y + 84, 60, 40, "Play" ) || Input.GetKeyDown( KeyCode.W ) )
        {
            play = true;
        }
        if ( Button( (int)m_listbox.m_rect.x + 260, (int)m_listbox.m_rect.y + 84, 60, 40, "Stop" ) || Input.GetKeyDown( KeyCode.S ) )
        {
            SoundManager.StopBGM();
            SoundManager.StopSE();
        }

        // The step is clamped before play, so pressing D on battle SE 300 keeps 300 and plays it
        // again.
        switch( m_listbox.m_selected )
        {
        case 0:
            m_bgm_no = Mathf.Clamp( m_bgm_no + back, 0, 255 );
            if ( play )
            {
                SoundManager.PlayBGM( m_bgm_no );
            }
            break;
        case 1:
            m_event_se_no = Mathf.Clamp( m_event_se_no + back, 0, 255 );
            if ( play )
            {
                // Sound effect numbers are turned into names per group by Sound.getSeName before
                // playing.
                SoundManager.PlaySE( Sound.getSeName( Define.SE_GROUP_ID.EVENT, m_event_se_no ) );
            }
            break;
        case 2:
            m_btl_se_no = Mathf.Clamp( m_btl_se_no + back, 0, 300 );
            if ( play )
            {
                SoundManager.PlaySE( Sound.getSeName( Define.SE_GROUP_ID.BATTLE, m_btl_se_no ) );
            }
            break;
        case 3:
            m_other_se_no = Mathf.Clamp( m_other_se_no + back, 0, 255 );
            if ( play )
            {
                SoundManager.PlaySE( Sound.getSeName( Define.SE_GROUP_ID.OTHER, m_other_se_no ) );
            }
            break;
        }


        return isQuit;
    }

    public static bool MassCombat()
    {
        // Fixed positions: Back is at (32, 80), and the action column is 200 pixels to the right.
        int x = 32;
        int y = 80;
        if ( m_listbox == null )
        {
            m_listbox = new ListBox();
            m_listbox.m_align = TextAnchor.MiddleLeft;
        }
        m_listbox.m_items.Clear();
        // One row per battle ID, from 0 up to MC_MAX inclusive.
        for ( int i = 0; i <= (int)MapAssignment.MapIds.MC_MAX; ++i )
        {
            m_listbox.AddItem( "Battle ID " + i );
        }
        m_listbox.Update();

        int bot  = y;

        // Every action on this screen returns true so the caller leaves it. Only a pass with no
        // button pressed returns false.
        if ( Button( x, bot, 100, 40, "Back" ) )
        {
            m_listbox = null;
            return true;
        }

        bot += 42;
        // bot is reset to y, so Start is level with Back and the next two buttons sit 42 and 84
        // pixels below it.
        bot  = y;

        x += 200;
        if ( Button( x, bot, 100, 40, "Start" ) )
        {
            // Clears flags 202 and 203, then starts the selected battle ID with m_mc_debug_battle
            // set.
            GameCore.SetFlag( 202, 0 );
            GameCore.SetFlag( 203, 0 );
            m_mc_debug_battle = true;
            GameCore.MassCombatStart( 0, m_listbox.m_selected, -1 );
            m_listbox = null;
            return true;
        }

        bot += 42;
        if ( Button( x, bot, 100, 40, "StartM" ) )
        {
            // Like Start, but first writes two bank values and sets flags 202 and 203 to 1.
            GameCore.SetBank7EValue( 0xfa99, 28, 0 );
            GameCore.SetBank7EValue( 0xfa9a, 16, 0 );
            GameCore.SetFlag( 202, 1 );
            GameCore.SetFlag( 203, 1 );
            m_mc_debug_battle = true;
            GameCore.MassCombatStart( 0, m_listbox.m_selected, -1 );
            m_listbox = null;
            return true;
        }

        bot += 42;
        if ( Button( x, bot, 100, 40, "Combat Menu" ) )
        {
            // Sets all 32 _combat_formflag and all 96 _combat_opeflag entries to true, then opens
            // the COMBAT_READY menu and switches GameCore into menu state.
            for ( int i = 0; i < 32; ++i )
            {
                GameCore.m_partyWork._combat_formflag[ i ] = true;
            }
            for ( int i = 0; i < 96; ++i )
            {
                GameCore.m_partyWork._combat_opeflag[ i ] = true;
            }
            MenuManager.Instance.NextMenu( MENU_ID.COMBAT_READY );
            GameCore.m_state = GameCore.State.MENU;
            m_listbox = null;
            return true;
        }
        bot += 42;

        return false;
    }


    public static bool Achievement()
    {
	    bool isEnd = false;
        int x = 32;
        int y = 80;
        if ( m_listbox == null )
        {
            m_listbox = new ListBox();
        }

        // Back is checked before the list is rebuilt, so leaving skips that work.
        if ( Button( x, y, 140, 40, "Back" ) )
        {
            m_listbox = null;
            isEnd = true;
            return isEnd;
        }

        m_listbox.m_items.Clear();
        // 41 rows numbered 00 to 40. The selected index is passed straight to AchivementManager.
        for ( int i = 0; i < 41; ++i )
        {
            m_listbox.AddItem( string.Format( "{0:00}.", i ) );
        }
        m_listbox.Update();

        int xx = 80;
        // Buttons sit to the right of the list at its width, 80 pixels wide each, with the ALL
        // pair one row lower.
        if ( Button( (int)m_listbox.m_rect.x + m_listbox.m_widht, (int)m_listbox.m_rect.y, xx, 40, "CLOSE" ) )
        {
            AchivementManager.ClearAchievement( m_listbox.m_selected );
        }
        if ( Button( (int)m_listbox.m_rect.x + m_listbox.m_widht + xx, (int)m_listbox.m_rect.y, xx, 40, "OPEN" ) )
        {
            AchivementManager.UnlockAchievement( m_listbox.m_selected );
        }
        if ( Button( (int)m_listbox.m_rect.x + m_listbox.m_widht, (int)m_listbox.m_rect.y + 42, xx, 40, "ALL CLOSE" ) )
        {
            for ( int i = 0; i < 41; ++i )
            {
                AchivementManager.ClearAchievement( i );
            }
        }
        if ( Button( (int)m_listbox.m_rect.x + m_listbox.m_widht + xx, (int)m_listbox.m_rect.y + 42, xx, 40, "ALL OPEN" ) )
        {
            for ( int i = 0; i < 41; ++i )
            {
                AchivementManager.UnlockAchievement( i );
            }
        }

        return isEnd;
    }



    /// <summary>
    /// Holds the data for one scrolling list. The caller fills m_items, calls Update each pass to
    /// draw it through DebugInput.RegisterListBox, and reads m_selected, which RegisterListBox
    /// keeps in step with clicks and keyboard moves.
    /// </summary>
    public class ListBox
    {
        /// <summary>
        /// 現在の選択位置
        /// </summary>
        public int m_selected = 0;

        /// <summary>
        /// ボックスのスクロール位置
        /// </summary>
        public Vector2 m_scroll = Vector2.zero;

        /// <summary>
        /// 表示する文字列
        /// </summary>
        public List<string> m_items = new List<string>();

        /// <summary>
        /// ボックスの幅
        /// </summary>
        public int m_widht = 200;

        /// <summary>
        /// ボックスの高さ
        /// </summary>
        public int m_height = 400;

        /// <summary>
        /// 項目の高さ
        /// </summary>
        public int m_item_height = 40;

        /// <summary>
        /// 項目の描画スタイル
        /// </summary>
        public GUIStyle m_style = new GUIStyle();

        /// <summary>
        /// 表示位置
        /// </summary>
        public Rect m_rect = new Rect( 8, 132, 960, 540 );

        public TextAnchor m_align = TextAnchor.MiddleCenter;

        /// <summary>
        /// Draws the box for this pass and returns true when an entry was clicked or confirmed by
        /// key.
        /// </summary>
        public bool Update()
        {
            return DebugInput.RegisterListBox( this );
        }

        /// <summary>
        /// Only the x and y of m_rect are used for drawing; the visible size comes from m_widht and
        /// m_height.
        /// </summary>
        public void SetRect( int x, int y, int w, int h )
        {
            m_rect.Set( x, y, w, h );
        }

        /// <summary>
        /// 文字列追加
        /// </summary>
        public void AddItem( string s )
        {
            m_items.Add( s );
        }

        public void AddItems( string[] str )
        {
            foreach ( var s in str )
            {
                m_items.Add( s );
            }
        }

        /// <summary>
        /// 現在選択中の位置の文字列
        /// </summary>
        public string GetCurrentItem()
        {
            // Throws if m_items is empty or m_selected is outside it, as List indexing does.
            return m_items[ m_selected ];
        }
    }

    /// <summary>
    /// Keyboard layer over GUI.Button. Each pass it counts the buttons and list entries drawn and
    /// remembers the previous pass's totals. It uses those totals to wrap the highlight and to
    /// decide which item a confirm key presses.
    /// </summary>
    public class DebugInput
    {
        /// <summary>
        /// Built on the first DoLayout call from the skin's Button style, with ms_font applied when
        /// set.
        /// </summary>
        public static GUIStyle ms_style = null;
        public static GUIStyle ms_styleSelect;
        public static GUIStyle ms_styleSelectedList;

        /// <summary>
        /// ms_itemCount counts buttons drawn so far this pass. ms_itemNum is the previous pass's
        /// total and serves as the wrap limit.
        /// </summary>
        static int ms_itemCount = 0;
        static int ms_itemNum = 0;
        /// <summary>
        /// Index of the keyboard-highlighted button. ms_isSelect is true from a confirm key until
        /// the next DoLayout.
        /// </summary>
        static int ms_select = 0;
        static bool ms_isSelect = false;

        /// <summary>
        /// The same counts for list entries, summed over every list box drawn in a pass.
        /// </summary>
        static int ms_listCount = 0;
        static int ms_listNum = 0;
        static int ms_listSelect = 0;
        /// <summary>
        /// Last list selection the scroll was adjusted for. A difference triggers the scroll fix in
        /// RegisterListBox.
        /// </summary>
        static int ms_listOldSelect = 0;

        /// <summary>
        /// True while the highlight moves through list entries instead of buttons.
        /// </summary>
        static bool ms_isMode = false;

        const int fontSize = 13;

        static int ms_timecount = 0; // 次に入力を受け付けるまでのクールタイム

        const int coolTime = 15;

        public static Font ms_font = null;


        /// <summary>
        /// GUIの基本設定
        /// </summary>
        static void DoLayout()
        {
            if ( ms_style == null )
            {
                ms_style = new GUIStyle( GUI.skin.GetStyle( "Button" ) );
                if ( ms_font != null )
                {
                    ms_style.font = ms_font;
                }
                ms_style.fontSize = fontSize;
                ms_style.alignment = TextAnchor.MiddleCenter;
            }
            if ( ms_styleSelect == null )
            {
                ms_styleSelect = new GUIStyle( GUI.skin.GetStyle( "Button" ) );
                if ( ms_font != null )
                {
                    ms_styleSelect.font = ms_font;
                }
                ms_styleSelect.fontSize = fontSize;
                ms_styleSelect.normal.textColor = Color.green;
                ms_styleSelect.hover.textColor = Color.green;
                ms_styleSelect.alignment = TextAnchor.MiddleCenter;
            }
            if ( ms_styleSelectedList == null )
            {
                ms_styleSelectedList = new GUIStyle( GUI.skin.GetStyle( "Button" ) );
                if ( ms_font != null )
                {
                    ms_styleSelectedList.font = ms_font;
                }
                ms_styleSelectedList.fontSize = fontSize;
                // The selected list entry is drawn with the hover look while the highlight is on
                // buttons, and with ms_styleSelect's green text in list mode.
                ms_styleSelectedList.normal = ms_styleSelectedList.hover;
                ms_styleSelectedList.alignment = TextAnchor.MiddleCenter;
            }
            // A change in how many buttons were drawn, such as after switching screens, resets the
            // highlight to the first one.
            if ( ms_itemNum != ms_itemCount )
            {
                ms_select = 0;
            }
            // A change in the list entry count also leaves list mode and puts the list highlight
            // back at 0.
            if ( ms_listNum != ms_listCount )
            {
                ms_listSelect = 0;
                ms_listOldSelect = 0;
                ms_isMode = false;
            }
            ms_itemNum = ms_itemCount;
            ms_listNum = ms_listCount;

            // Counters restart at 0 for the items this pass adds. ms_isSelect is cleared so a
            // confirm lasts only until the next call.
            ms_itemCount = 0;
            ms_listCount = 0;

            ms_isSelect = false;
        }

        /// <summary>
        /// 入力による処理
        /// </summary>
        static void HandleInput()
        {
            // After an accepted key the count is 15, so input is ignored for the next 14 calls and
            // read again on the 15th.
            if ( ms_timecount > 0 )
            {
                ms_timecount--;
            }
            // Keys are read only when there is more than one button or list entry to choose
            // between.
            if ( ms_itemNum > 1 || ms_listNum > 1 )
            {
                if ( ms_timecount <= 0 )
                {
                    // 決定
                    int key = KeyInput.GetCheckKey();
                    // Bits are checked in order: 16 confirms, 1 and 2 move back and forward, 128
                    // toggles list mode when any list entry exists, and in list mode 4 and 8 jump
                    // by 9. Only the first match in a read applies.
                    if ( ( key & 16 ) != 0 )
                    {
                        ms_isSelect = true;
                        ms_timecount = coolTime;
                    }
                    else if ( ( key & 1 ) != 0 )
                    {
                        PrevSelect();
                        ms_timecount = coolTime;
                    }
                    else if ( ( key & 2 ) != 0 )
                    {
                        NextSelect();
                        ms_timecount = coolTime;
                    }
                    else if ( ms_listNum > 0 && ( key & 128 ) != 0 )
                    {
                        ms_isMode = !ms_isMode;
                        ms_timecount = coolTime;
                    }
                    else if ( ms_isMode )
                    {
                        if ( ( key & 4 ) != 0 )
                        {
                            // Jumps are clamped, not wrapped: from 5, -9 gives 0, and with 20
                            // entries, 15 + 9 gives 19.
                            ms_listSelect -= 9;
                            if ( ms_listSelect < 0 )
                            {
                                ms_listSelect = 0;
                            }
                            ms_timecount = coolTime;
                        }
                        else if ( ( key & 8 ) != 0 )
                        {
                            ms_listSelect += 9;
                            if ( ms_listSelect >= ms_listNum )
                            {
                                ms_listSelect = ms_listNum - 1;
                            }
                            ms_timecount = coolTime;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        public static void Update()
        {
            DoLayout();
            HandleInput();
        }

        /// <summary>
        /// Steps back with wrap; with max 5, 0 becomes 4.
        /// </summary>
        static void PrevSelect( ref int s, int max )
        {
            --s;
            if ( s < 0 )
            {
                s = max - 1;
            }
        }
        /// <summary>
        /// Moves the list highlight in list mode and the button highlight otherwise.
        /// </summary>
        static void PrevSelect()
        {
            if ( ms_isMode )
            {
                PrevSelect( ref ms_listSelect, ms_listNum );
            }
            else
            {
                PrevSelect( ref ms_select, ms_itemNum );
            }
        }
        /// <summary>
        /// Steps forward with wrap; with max 5, 4 becomes 0.
        /// </summary>
        static void NextSelect( ref int s, int max )
        {
            ++s;
            if ( s >= max )
            {
                s = 0;
            }
        }
        static void NextSelect()
        {
            if ( ms_isMode )
            {
                NextSelect( ref ms_listSelect, ms_listNum );
            }
            else
            {
                NextSelect( ref ms_select, ms_itemNum );
            }
        }
        /// <summary>
        /// 項目を追加する
        /// </summary>
        public static bool AddItem( int x, int y, int w, int h, string str )
        {
            // 項目の座標
            Rect rc = new Rect( x, y, w, h );

            // 選択中なら別スタイルにする
            bool isSelect = ( ( ! ms_isMode ) && ( ms_itemCount == ms_select ) );
            // A button's index in draw order decides highlighting, so adding, removing or
            // reordering buttons on a screen changes which one the keyboard reaches.
            bool ret = GUI.Button( rc, str, ( isSelect ? ms_styleSelect : ms_style ) );

            ms_itemCount++;

            // 選択時決定の場合
            if ( ( !ms_isMode ) && isSelect && ms_isSelect )
            {
                // A confirm key presses the highlighted button as if clicked. In list mode no
                // button is confirmed.
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Draws one list entry and counts it in ms_listCount. A confirm key presses it only in
        /// list mode.
        /// </summary>
        static bool AddItemListBox( int x, int y, int w, int h, string str )
        {
            Rect rc = new Rect( x, y, w, h );

            bool isSelect = ( ms_listCount == ms_listSelect );

            GUIStyle style = ms_style;

            if ( ms_isMode )
            {
                if ( isSelect )
                {
                    style = ms_styleSelect;
                }
            }
            else
            {
                if ( isSelect )
                {
                    style = ms_styleSelectedList;
                }
            }
            bool ret = GUI.Button( rc, str, style );

            ms_listCount++;

            // 選択時決定の場合
            if ( ms_isMode && isSelect && ms_isSelect )
            {
                ret = true;
            }

            return ret;
        }
        /// <summary>
        /// Draws a ListBox inside a scroll view, syncing its m_selected with the shared list
        /// highlight. It returns true if any entry was clicked or confirmed this pass.
        /// </summary>
        public static bool RegisterListBox( ListBox listBox )
        {
            bool ret = false;

            // When no list entries were drawn in the previous pass, the shared highlight starts
            // from this box's stored m_selected.
            if ( ms_listNum == 0 )
            {
                ms_listSelect = listBox.m_selected;
            }

            Vector2 pos = listBox.m_scroll;

            int widht = listBox.m_widht;
            int height = listBox.m_height;
            int itemHeight = listBox.m_item_height;

            List<string> items = listBox.m_items;

            // スクロールバーの位置を調整する
            if ( ms_listSelect != ms_listOldSelect )
            {
                // Scrolls just enough to bring the selected entry into view. With 40-pixel
                // entries, a box 400 high and scroll 0, entry 12 ends at 520 pixels, so the scroll
                // becomes 120.
                if ( ms_listSelect * itemHeight < pos.y )
                {
                    pos.y = ms_listSelect * itemHeight;
                }
                else if ( ms_listSelect * itemHeight + itemHeight > pos.y + height )
                {
                    pos.y = ms_listSelect * itemHeight + itemHeight - height;
                }

                ms_listOldSelect = ms_listSelect;
                // Keyboard moves are copied into the box here.
                listBox.m_selected = ms_listSelect;
            }

            // コンテナの総高さ
            int totalHight = items.Count * itemHeight;

            // 見える部分のみ描画する
            pos = GUI.BeginScrollView( new Rect( listBox.m_rect.x, listBox.m_rect.y, widht, height ), pos, new Rect( 0, 0, widht - 40, totalHight ) );


            // アイテムをリストしていく
            int yy = 0;

            // Entries are laid out at itemHeight steps and 40 pixels narrower than the box. A
            // click moves the highlight to that entry and records it as already scrolled to, so no
            // scroll jump follows.
            foreach ( string str in items )
            {
                // アイテム追加
                if ( AddItemListBox( 0, yy * itemHeight, widht - 40, itemHeight, str ) )
                {
                    ret = true;
                    ms_listSelect = yy;
                    ms_listOldSelect = ms_listSelect;
                    listBox.m_selected = ms_listSelect;
                }

                ++yy;
            }

            // コンテナここまで
            GUI.EndScrollView();

            // The scroll position returned by the scroll view, including any drag, is kept for the
            // next pass.
            listBox.m_scroll = pos;

            return ret;
        }
    }
}
