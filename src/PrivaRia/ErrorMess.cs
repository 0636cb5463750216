/*
 * Keeps a static on-screen log of failed checks. init creates a 512×512 SourceCodeMonitor centred
 * on a 960×540 screen and writes a header; it must run before check or clear, which write to that
 * window. check appends one line per failed condition and counts it, execute draws the window only
 * after at least one error while visible, and controll flips visibility on each left mouse press.
 */
using UnityEngine;

namespace PrivaRia
{
	public class ErrorMess
	{
		public static bool		_use_flag = false;
		private static int		_error_mess_counter;

		private static SourceCodeMonitor	_debug_window;
		private static bool		_visible_flag;
		
		public ErrorMess(){}
		
		public static void	init(){
			_error_mess_counter = 0;
			_visible_flag = true;
			_use_flag = true;

			_debug_window = new SourceCodeMonitor(20);
			_debug_window.width = 512;
			_debug_window.height = 512;
			_debug_window.pos = new Vector2(480 - _debug_window.width / 2, 270 - _debug_window.height / 2);

			default_setup();
		}
		
		public static void	execute(){
			if (_use_flag == false) return;

			if(_error_mess_counter > 0 && _visible_flag){
				_debug_window.onGUI(0);
			}
		}
		public static void	controll(){
			if (_use_flag == false) return;

			if(_error_mess_counter > 0 && Input.GetMouseButtonDown(0)){
				// Toggles only once an error exists, so presses before that leave the window
				// visible.
				_visible_flag = _visible_flag == true ? false : true;
			}
		}
		public static void	check(bool is_good, error_id id = error_id.unknown, string format_mess = "未登録のエラーです。"){
			if(is_good == false){
				// {0:D5} pads the id to five digits: battle_skill_id_out_of_range prints 60003 and
				// unknown prints 00000.
				_debug_window.Write(string.Format("エラーID : {0:D5}, 内容 : {1}", (int)id, format_mess), Color.white, new Color(0,0,0,0.5f));
				_error_mess_counter++;
			}
		}
		public static void	clear(){
			// The error count is kept, so execute still shows the window, now with only the
			// header, after a clear.
			_debug_window.Clear();
			default_setup();
		}

		private static void	default_setup(){
			_debug_window.Write("エラーが出ています。");
			_debug_window.Write(string.Empty);
			_debug_window.Write("画面 タップ or クリック で");
			_debug_window.Write("表示の有無を切り替えができます。");
			_debug_window.Write(string.Empty);
		}

		/// <summary>
		/// Ids are grouped by area in blocks of 10000, each block starting with its default.
		/// </summary>
		public enum	error_id{
			unknown							= 0x00000000,	// デフォルト

			file_read_default				= 0x00000000 + 10000,	// ファイル読み込み
			field_default					= 0x00000000 + 20000,	// マップファイル

			event_default					= 0x00000000 + 30000,	// イベント

			effect_default					= 0x00000000 + 40000,	// エフェクト

			command_default					= 0x00000000 + 50000,	// コマンド

			battle_calc_default				= 0x00000000 + 60000,
			battle_player_id_out_of_range	= 0x00000000 + 60001,	// キャラクタのIdが正常な範囲にない
			battle_enemy_id_out_of_range	= 0x00000000 + 60002,	// 敵キャラクタのIdが正常な範囲にない
			battle_skill_id_out_of_range	= 0x00000000 + 60003,	// スキルのIdが正常な範囲にない

			trade_default					= 0x00000000 + 70000,	// 取引所

			mass_combat_default				= 0x00000000 + 80000,	// 軍同士の戦争
		}
	}
}
