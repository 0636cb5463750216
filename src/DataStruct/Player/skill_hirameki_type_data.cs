/*
 * Holds one row of the level-up skill-type table as a sixteen-element bool array, with type_00 at
 * index 0 through type_15 at index 15. The length is fixed, so every row supplies all sixteen
 * values.
 */
using DataStruct.Skill;

namespace DataStruct.Player
{
// 03_Player プレイヤー用データ
// レベルアップ時の対象スキルタイプテーブル
public class skill_hirameki_type_data
{
	public bool[] _type;			// テーブルの値	

	public	skill_hirameki_type_data(
	bool type_00,	bool type_01,	bool type_02,	bool type_03,	bool type_04,
	bool type_05,	bool type_06,	bool type_07,	bool type_08,	bool type_09,
	bool type_10,	bool type_11,	bool type_12,	bool type_13,	bool type_14,
	bool type_15
	)
	{
		_type = new bool[16];
		_type[0]	= type_00;		_type[1]	= type_01;		_type[2]	= type_02;
		_type[3]	= type_03;		_type[4]	= type_04;		_type[5]	= type_05;
		_type[6]	= type_06;		_type[7]	= type_07;		_type[8]	= type_08;
		_type[9]	= type_09;		_type[10]	= type_10;		_type[11]	= type_11;
		_type[12]	= type_12;		_type[13]	= type_13;		_type[14]	= type_14;
		_type[15]	= type_15;
		
	}
}
}
