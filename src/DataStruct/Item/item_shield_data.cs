/*
 * Holds one shield row of the item master table. The constructor copies most arguments straight
 * into fields and reduces shield_kind_id to the boolean _guarder_flag. It also writes the eight
 * attribute contain flags into the attack_attribute object created by the field initializer.
 */
namespace DataStruct.Item
{
// 02_Item マスター用データ
// シールドアイテム テーブル
public class item_shield_data
{
	public int		_item_id;		// 02_Item アイテム番号 (IC)
	public int		_kind_id;		// 02_Item 種別ID (IC)
	public bool		_cannot_take_off_flag;		// 02_Item 取り外し不可 (IC)	
	public int		_defense;		// 02_Item 防御 (IC)
	public bool		_guarder_flag;		// 02_Item ガードフラグ (IC)
	public int		_avoid_percent;		// 02_Item 回避補正 (IC)
	/// <summary>
	/// The field initializer runs before the constructor body, so the constructor can set this
	/// object's members directly.
	/// </summary>
	public BattleLogic.attack_attribute	_attack_attr = new BattleLogic.attack_attribute();
	
	public int		_weight;		// 02_Item 重さ (IC)
	public bool		_creatable_flag;		// 02_Item 鍛錬可能 (IC)
	public item_shield_data(
		int		item_id, 	int 	kind_id,	bool	cannot_take_off_flag,
		int		defense,	int 	shield_kind_id,				int		avoid_percent,
		bool	slash_contain_flag,		bool beat_contain_flag,	bool	thrust_contain_flag,
		bool	shoot_contain_flag,			bool heat_contain_flag,		bool	cold_contain_flag,
		bool	thunder_contain_flag,		bool magic_contain_flag,
		int		weight,
	    bool	creatable_flag		
	)
	{
		_item_id 				= item_id;
		_kind_id 				= kind_id;
		_cannot_take_off_flag	= cannot_take_off_flag;
		_defense				= defense;
		// Only shield_kind_id 2 sets the flag, and the kind id itself is not kept, so any other
		// value such as 1 gives false.
		_guarder_flag			= (shield_kind_id == 2	);
		
		_avoid_percent			= avoid_percent;
		_attack_attr._slash		= slash_contain_flag;
		_attack_attr._beat		= beat_contain_flag;
		_attack_attr._thrust	= thrust_contain_flag;
		_attack_attr._shoot		= shoot_contain_flag;
		_attack_attr._heat		= heat_contain_flag;
		_attack_attr._cold		= cold_contain_flag;
		
		_attack_attr._thunder	= thunder_contain_flag;
		_attack_attr._magic		= magic_contain_flag;
		_weight					= weight;
		_creatable_flag			= creatable_flag;
	}
}
}
