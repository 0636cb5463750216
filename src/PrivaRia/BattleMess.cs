/*
 * Shows a battle message in a window and reveals it one character every _draw_spd Draw calls. Draw
 * runs whichever method _draw_ptn holds: None until start, Drawing while revealing, DrawWait
 * during a queued pause, and MessEnd once the text is fully shown and any key wait is met. Callers
 * run Initialize first, build the text with add_mess, set_wait and set_key_wait, then call
 * register_end and start before drawing each frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrivaRia
{
	public class BattleMess {
        /// <summary>
        /// Extra pixels added to the message width when the English layout is sized with the
        /// TOURNAMENT option.
        /// </summary>
        public const int TOURNAMENT_WINDOW_OFFSET = 20;
        /// <summary>
        /// Marks a pause: once _str_cnt characters are visible, DrawWait holds the reveal for _wait
        /// Draw calls.
        /// </summary>
        private class wait_intercepter
        {
            public int _str_cnt;
            public int _wait;

            public wait_intercepter(int cnt, int w)
            {
                _str_cnt = cnt;
                _wait = w;
            }
        };
        public enum MessageOption
        {
            NONE,
            TOURNAMENT,
        }

        private int _win_pos_x;
        private int _win_pos_y;
        private int _win_size_x;
        private int _win_size_y;

        private CVariableWindow _window;

        private string		_mess;                  // 表示するメッセージ。
        private int			_cur_visible_count;     // 現在見えている文字列数。
        private int			_draw_spd;				// 一文字据え置きの更新回数
        private int			_draw_counter;			// 一文字表示するフレーム数カウンタ
        private bool		_visible_flag;          // 表示するかどうか。

        private System.Action _draw_ptn;             // 現在のパターン。
		
		// 待ち時間の管理
		private Queue<wait_intercepter> _wait_list;
		/// <summary>
		/// _wait_time is the length of the current pause in Draw calls; _wait_counter counts the
		/// calls spent in it.
		/// </summary>
		private int _wait_time;
		private int _wait_counter;
        
        // キー待ち。
        private bool		_key_wait_flag;

        public BattleMess() {
        }
        
        /// <summary>
        /// Creates a new window on each call and resets all reveal and wait state; the pattern is
        /// None, so Draw does nothing until start.
        /// </summary>
        public void Initialize(string Message) {
            _mess = Message;

            _window = new CVariableWindow();
            _window.Initialize( 0 );
            _window.SetPos(0,0);
            // The size here is the previous _win_size values; SetWindowSize below replaces them
            // with values taken from the message.
            _window.SetSize(_win_size_x, _win_size_y);

            // Sizing comes before positioning because SetWindowPos centres using _win_size_x and
            // _win_size_y.
            SetWindowSize(-1, -1);
            SetWindowPos(-1,-1);
            _cur_visible_count = 0;
            _draw_spd = 0;
            _draw_counter = 0;
            _visible_flag = true;
            _key_wait_flag = false;

            _draw_ptn = None;
            
            // 待ち時間の管理
            _wait_list		= new Queue<wait_intercepter>();
            _wait_time		= 0;
            _wait_counter	= 0;
        }

        public void Release() {
            _window.Release();
        }

        ///<summary>通常通りの描画</summary>
        private void Drawing() {
            if (_visible_flag == false)
                return;
            _window.Draw(false);

            // With speed 2 the counter goes 0, reveal and reset to 2, then 1, then 0 and reveal
            // again, so one character every two calls.
            _draw_counter--;
            if (_draw_counter <= 0) {
                if (_cur_visible_count < _mess.Length) {
                    _cur_visible_count++;
                }
                // wait_manage may switch _draw_ptn to DrawWait; the switch takes effect on the
                // next Draw, and this call still draws.
                wait_manage();

                // Speed 0 shows the whole text at once, after wait_manage has checked only the
                // first character count.
                if (_draw_spd == 0) {
                    _cur_visible_count = _mess.Length;
                }
                _draw_counter = _draw_spd;
            }

            string text = new string(_mess.ToCharArray(), 0, _cur_visible_count);
            int fx = _win_pos_x;
            int fy = _win_pos_y+6;
            int fw = _win_size_x;
            // The backing fill is inset 6 pixels at the top and 6 at the bottom.
            int fh = _win_size_y-12;
            GS.FillRectZ(fx,fy,4000,fw,fh,0.5f);
            // Text starts half the width of "あ" in from the window's left and top edges.
            GS.DrawString(text,
                _win_pos_x + GS.StrDot("あ")/2 , _win_pos_y + GS.StrDot("あ")/2, 0, (Color32)Color.white, GS.FontEffect.SHADOW_WINDOW);
        }
        
        ///<summary>ウィンドウ左上のポジションを指定する</summary>
        /// ＊表示座標は左上の座標が(0,0)
        /// ＊(-1)を指定すると、ウィンドウを画面の中心に持ってくる。
        public void SetWindowPos(int x, int y) {
            // Example: width 400 gives x = (960 - 400) / 2 = 280, centring on a 960×540 screen.
            if (x < 0) {
                x = (960 - _win_size_x) / 2;
            }
            if (y < 0) {
                y = (540 - _win_size_y) / 2;
            }
            
            _win_pos_x = x;
            _win_pos_y = y;
            _window.SetPos(_win_pos_x, _win_pos_y);
        }

        ///<summary>ウィンドウのサイズを指定する</summary>
        ///＊(-1)を指定すると、メッセージ文字列にあわせて自動で大きさが変更される。
        public void SetWindowSize(int x, int y, MessageOption opt = MessageOption.NONE) {
            // Language 1 uses the English sizing, which always derives the width from the text;
            // opt only affects that path.
            if(GameCore.m_userProfile.language == 1){
                SetWindowSize_English(x, y, opt);
            }
            else{
                if (x < 1) {
                    // Adds one "あ" width, half for each side, matching the text inset in Drawing.
                    x = GetMessageSizeX() + GS.StrDot("あ");
                }
                if (y < 1) {
                    y = GetMessageSizeY() + GS.StrDot("あ");
                }
                _win_size_x = x;
                _win_size_y = y;
                _window.SetSize(_win_size_x, _win_size_y);
            }
        }
        /// <summary>
        /// Ignores the x argument: width is the widest line, plus TOURNAMENT_WINDOW_OFFSET for
        /// TOURNAMENT; height follows the same rule as the other path.
        /// </summary>
        private void SetWindowSize_English(int x, int y, MessageOption opt = MessageOption.NONE){
            switch(opt)
            {
                case MessageOption.TOURNAMENT:{
                    x = GetMessageSizeX() + TOURNAMENT_WINDOW_OFFSET;
                    break;
                }
                default:{
					x = GetMessageSizeX();
                    break;
                }
            }
            if (y < 1) {
                y = GetMessageSizeY() + GS.StrDot("あ");
            }
            _win_size_x = x;
            _win_size_y = y;
            _window.SetSize(_win_size_x, _win_size_y);
        }

        
        ///<summary>表示するテキストを指定する</summary>
        public void SetMessage(string Message) {
            // Restarts the reveal from zero; the wait queue and the current pattern are left as
            // they are.
            _mess = Message;
            _cur_visible_count = 0;
            _draw_counter = 0;
        }

        ///<summary>表示スピードを指定する</summary>
        ///＊「一文字」表示する更新回数を指定する。
        ///　「2」の場合は、一文字につき2回更新するということ。
        public void SetDrawSpeed(int Speed) {
            _draw_spd = Speed;
        }

        ///<summary>表示/非表示を切り替える</summary>
        public void SetVisible(bool IsVisible) {
            _visible_flag = IsVisible;
        }

        ///<summary>文字数を返す(横)</summary>
        private int GetWordCountX() {
            string[] stArray = _mess.Split('\n');
            int wordCountX = 0;
            for (int i = 0; i < stArray.Length; i++) {
                if (wordCountX < stArray[i].Length) {
                    wordCountX = stArray[i].Length;
                }
            }
            return wordCountX;
        }
        ///<summary>文字数を返す(縦)</summary>
        private int GetWordCountY() {
            string[] stArray = _mess.Split('\n');
            int wordCountY = 0;
            // Counts lines, so an empty message still gives one line.
            wordCountY = stArray.Length;
            return wordCountY;
        }

        ///<summary>文字のサイズを返す(横)</summary>
        private int GetMessageSizeX() {
            string[] stArray = _mess.Split('\n');
            int wordCountX = 0;
            for (int i = 0; i < stArray.Length; i++) {
                // Measures each line in pixels with GS.StrDot and keeps the widest.
                if (wordCountX < GS.StrDot(stArray[i])) {
                    wordCountX = GS.StrDot(stArray[i]);
                }
            }
            return wordCountX;
        }

        ///<summary>文字のサイズを返す(縦)</summary>
        private int GetMessageSizeY() {
            string[] stArray = _mess.Split('\n');
            // Height is the line count times the pixel width of one "あ".
            return GS.StrDot("あ") * stArray.Length;
        }
        
        ///<summary>描画</summary>
        public void Draw() {
            // After register_end, the call that reveals the last character queues the 24-call
            // pause, so the check below fails until DrawWait returns to Drawing, and the following
            // Draw ends the message.
            _draw_ptn();

            if( _draw_ptn == Drawing && _cur_visible_count >= _mess.Length ){
                // With a key wait, the finished text stays on screen until is_any_key reports a
                // key.
                if( _key_wait_flag == true ){
                    if( GameCore.m_battle.is_any_key() == false ){
                        return;
                    }
                    _key_wait_flag = false;
                }
                _draw_ptn = MessEnd;

                _visible_flag = false;
            }
        }
        ///<summary>処理なしの場合の処理</summary>
        private void None() {

        }
        ///<summary>文字列消滅</summary>
        private void MessEnd() {
        }
        
        ///<summary>文字列消滅？</summary>
        public bool is_mess_end() {
            // Delegate equality compares target and method, so this is true only after Draw has
            // moved to MessEnd.
            return ( _draw_ptn == MessEnd );
        }
        public bool is_none_active() {
            // True before start as well as after the message ends.
            return ( _draw_ptn == MessEnd || _draw_ptn == None );
        }

        ///<summary>待ち時間を設けつつの描画</summary>
        private void DrawWait() {
			if (_visible_flag == false) return;
			
            _window.Draw(false);

            // Redraws the text revealed so far without advancing it.
            string text = new string( _mess.ToCharArray( 0, _cur_visible_count ) );
            int fx = _win_pos_x;
            int fy = _win_pos_y + 6;
            int fw = _win_size_x;
            int fh = _win_size_y - 12;
            GS.FillRectZ( fx, fy, 4000, fw, fh, 0.5f );
            GS.DrawString( text,
                _win_pos_x + GS.StrDot( "あ" ) / 2, _win_pos_y + GS.StrDot( "あ" ) / 2, 0, (Color32)Color.white, GS.FontEffect.SHADOW_WINDOW );
			
			// 次に更新したときに"再び文字描画処理"に戻す
			_wait_counter++;
            // A key wait only applies here when the pause length is int.MaxValue, as set by
            // set_wait(int.MaxValue); the key then ends the pause at once by moving the counter to
            // its end.
            if (_key_wait_flag && _wait_time == int.MaxValue) {
                if( GameCore.m_battle.is_any_key() == false ){
                    return;
                }
                _wait_counter = _wait_time;
                _key_wait_flag = false;
            }
			// Example: set_wait(24) leaves DrawWait on its 24th call, and Drawing resumes
			// revealing on the next Draw.
			if (_wait_counter >= _wait_time){
				_wait_counter = 0;
                _draw_ptn = Drawing;
			}
		}
		///<summary> 待ち時間管理 </summary>
		private void wait_manage(){
			// Only the head entry is compared, and only for an exact count, so entries must be
			// queued in increasing position.
			if (_wait_list.Count == 0) return;
			
			if(_cur_visible_count == _wait_list.Peek()._str_cnt){
				_wait_time = _wait_list.Peek()._wait;
				_wait_counter = 0;
				// Dequeued so the same position cannot trigger the pause again.
				_wait_list.Dequeue();
                
                _draw_ptn = DrawWait;
			}
		}

        /// <summary>
        ///  <para>メッセージの消去。SetMessageの""はダメ。</para>
        /// </summary>
        public void clear_mess(){
            // Re-runs Initialize, which also empties the wait queue, resets the pattern to None
            // and makes a new window.
            Initialize(string.Empty);
            SetVisible(false);
        }

        public void set_window_invisible(){
            _window.SetVisible(false);
        }

        public void add_mess(string str){
            // Appends without resetting the reveal or resizing; register_end does both.
            _mess += str;
        }

        public void set_wait(int wait){
            // Records the current text length, so the pause comes right after the text added so
            // far: add_mess of 10 characters then set_wait(30) pauses for 30 calls once 10 are
            // shown.
            _wait_list.Enqueue(new wait_intercepter(_mess.Length, wait));
        }

        public void set_key_wait(bool flag){
            _key_wait_flag = flag;
        }

        public void register_end(MessageOption opt = MessageOption.NONE){
            // Resets the reveal, fits the window to the finished text, reveals one character per
            // Draw and adds a 24-call pause after the last one.
            SetMessage(_mess);
            SetWindowSize(-1, -1, opt);
            SetDrawSpeed(1);
            set_wait(24);
        }

        public void mess_draw_at_once(){
            // Reveals the whole text; after this only a pause entry at the full length can still
            // fire.
            _cur_visible_count = _mess.Length;
        }

        public void start(){
            // Drawing starts revealing on the next Draw call.
            _draw_ptn = Drawing;
            _visible_flag = true;
        }
	}
}
