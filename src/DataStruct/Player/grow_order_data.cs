/*
 * Holds one row of the growth order table as a fixed fifteen-element array, filled positionally
 * from _id_00 at index 0 to _id_14 at index 14. Any index outside 0–14 throws
 * IndexOutOfRangeException.
 */
namespace DataStruct.Player
{
// 03_Player プレイヤー用データ
// 成長順テーブル
public class grow_order_data
{
	public int[] _order_id;		// 成長順
	public grow_order_data(
	int _id_00,	int _id_01,	int _id_02,	int _id_03,	int _id_04,
	int _id_05,	int _id_06, int _id_07,	int _id_08, int _id_09,
	int _id_10,	int _id_11,	int _id_12,	int _id_13,	int _id_14
	)
	{
		_order_id = new int[15];
		_order_id[0]	= _id_00;	_order_id[1]	= _id_01;
		_order_id[2]	= _id_02;	_order_id[3]	= _id_03;
		_order_id[4]	= _id_04;	_order_id[5]	= _id_05;
		_order_id[6]	= _id_06;	_order_id[7]	= _id_07;
		
		_order_id[8]	= _id_08;	_order_id[9]	= _id_09;
		_order_id[10]	= _id_10;	_order_id[11]	= _id_11;
		_order_id[12]	= _id_12;	_order_id[13]	= _id_13;
		_order_id[14]	= _id_14;
	}
}
}
