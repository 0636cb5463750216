/*
 * Stores a formation standing position; is_forward treats any x below 30 as forward.
 */
namespace DataStruct.Formation
{
// 陣形 立ち位置ポジション
public class FormationPos
{
	public int _pos_x;	// 立ち位置x
	public int _pos_y;	// 立ち位置y
		
	/// <summary>
	/// Arguments run y first, then x, the reverse of the field order.
	/// </summary>
	public		FormationPos(int 	pos_y, int 	pos_x		)
	{
		_pos_x		= pos_x;
		_pos_y		= pos_y;
	}
		
	public bool is_forward()
	{
		return _pos_x < 30;
	}
}
	
}
