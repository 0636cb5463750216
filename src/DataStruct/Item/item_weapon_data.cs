/*
 * Holds one weapon row from the item master table. Its methods report whether the weapon has
 * unique skills, which skills those are, and which attack attribute its kind id implies.
 * get_unique_skill subtracts one from each nonzero unique skill value, so 0 in either field means
 * none.
 */
using System.Collections.Generic;

namespace DataStruct.Item
{
// 02_Item マスター用データ
// 武器アイテム テーブル
public class item_weapon_data
{
	public int	_item_id;							// 02_Item アイテム番号 (IC)
	public int	_kind_id;							// 02_Item 種別ID (IC)
	public bool	_cannot_take_off_flag;				// 02_Item 取り外し不可 (IC)
	public int	_power;								// 02_Item 威力 (IC)
	public int	_unique_skill_0;						// 02_Item 独自スキル0 (IC)
	public int	_unique_skill_1;						// 02_Item 独自スキル1 (IC)
	public int	_weight;							// 02_Item 重さ (IC)
	public bool _creatable_flag;			// 02_Item 鍛錬可能 (IC)
	public bool _holy_flag;						// 02_Item 聖属性 (IC)
	public bool _two_handed_flag;					// 02_Item 両手利きフラグ (IC)
	
	/// <summary>
	/// Leaves every field at its default, with ids and power 0 and flags false, so has_unique_skill
	/// returns false and get_unique_skill returns null.
	/// </summary>
	public item_weapon_data(){ }
	public item_weapon_data(
		int 	item_id, int 	kind_id,
		bool 	cannot_take_off_flag, int	power, 			int		unique_skill_0, int
		unique_skill_1, 
		int		weight,
		bool	creatable_flag, 	bool	holy_flag,			bool	two_handed_flag
	)
	{
		_item_id				= item_id;
		_kind_id				= kind_id;
		_cannot_take_off_flag	= cannot_take_off_flag;
		_power					= power;
		_unique_skill_0				= unique_skill_0;
		_unique_skill_1				= unique_skill_1;
		_weight					= weight;
		_creatable_flag			= creatable_flag;
		_holy_flag				= holy_flag;
		_two_handed_flag		= two_handed_flag;
	}


	public bool			has_unique_skill()
	{
		// True when the two values sum to nonzero; with non-negative values, this means at least
		// one skill is set.
		return _unique_skill_0 + _unique_skill_1 != 0;
	}
	
	public List<int>	get_unique_skill()
	{
		List<int>	ret_list = null;
		ret_list = new List<int>();
		// Values are shifted down by one, so a stored 5 yields skill 4. _unique_skill_0 is added
		// first, so list order follows field order.
		if( _unique_skill_0 != 0 ) 	ret_list.Add(_unique_skill_0 - 1);
		if( _unique_skill_1 != 0 ) 	ret_list.Add(_unique_skill_1 - 1);
		
		// An empty result becomes null, so callers get null rather than an empty list when neither
		// value is set and must check before iterating.
		if( ret_list.Count == 0) ret_list = null;
		return ret_list;
	}


	public 	BattleLogic.kind_id_attack_attribute get_attr()
	{
		switch( _kind_id )
		{
			case 0:		case 5: 	case 6:		case 7:
			case 9:		case 10:	case 11:	case 12:
			case 13:	case 14:	case 15:
			case 24:	case 25:
				return BattleLogic.kind_id_attack_attribute.BEAT;
			case 1:		case 2:		case 8:		case 16:
			case 17:	case 18:
			case 23:
				return BattleLogic.kind_id_attack_attribute.SLASH;
			case 3:		case 4:		case 19:	case 20:
			case 21:
				return  BattleLogic.kind_id_attack_attribute.THRUST;
			case 22:
				return BattleLogic.kind_id_attack_attribute.SHOOT;
			// Any kind id not listed above, including negatives and values past 25, falls back to
			// BEAT.
			default:
				return BattleLogic.kind_id_attack_attribute.BEAT;
		}
	}
}
}
