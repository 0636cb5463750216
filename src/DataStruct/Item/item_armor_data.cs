/*
 * Describes one armor row from the item master table: defenses per attack attribute, status
 * immunities, five guard flags, stat bonuses, weight and other flags. The constructor copies its
 * positional arguments into fields and folds seven separate chisou heal flags into a single
 * heal_chisou object through repeated change_heal_chisou calls. get_attack_kind_bit later reads
 * only the five guard flags and packs them into a judge_bit_defense mask.
 */
using UnityEngine;

namespace DataStruct.Item
{
// 02_Item マスター用データ
// 鎧アイテム テーブル
public struct item_armor_data
{
	public int	_item_id;							// 02_Item アイテム番号 (IC)
	public int	_kind_id;							// 02_Item 種別ID (IC)
	public bool	_cannot_take_off_flag;				// 02_Item 取り外し不可 (IC)
	public int	_physic_defense;						// 02_Item 物理防御力 (IC)
	public int	_magical_defense;						// 02_Item 魔法防御力 (IC)
	public int	_slash_defense;						// 02_Item 斬属性防御 (IC)
	public int	_beat_defense;						// 02_Item 打属性防御 (IC)
	public int	_thrust_defense;						// 02_Item 突属性防御 (IC)
	public int	_shoot_defense;						// 02_Item 射属性防御 (IC)
	public int	_heat_defense;						// 02_Item 熱属性防御 (IC)
	public int	_cold_defense;						// 02_Item 寒属性防御 (IC)
	public int	_thunder_defense;						// 02_Item 雷属性防御 (IC)
	public int	_magic_defense;						// 02_Item 魔属性防御 (IC)
	public bool	_invalid_death_flag;					// 02_Item 死亡効果無効 (IC)
	public bool	_invalid_stone_flag;					// 02_Item 石化効果無効 (IC)
	public bool	_invalid_paralysis_flag;				// 02_Item 麻痺効果無効 (IC)
	public bool	_invalid_sleep_flag;					// 02_Item 睡眠効果無効 (IC)
	public bool	_invalid_blindness_flag;				// 02_Item 盲目効果無効 (IC)
	public bool	_invalid_spirit_flag;					// 02_Item 混乱効果無効 (IC)
	public bool	_invalid_poison_flag;					// 02_Item 毒効果無効 (IC)
	public bool	_invalid_stun_flag;					// 02_Item 麻酔効果 (IC)
	/// <summary>
	/// These five guard flags are the only inputs to get_attack_kind_bit; the constructor receives
	/// them in the reverse order, ground first and water last.
	/// </summary>
	public bool	_water_guard_flag;					// 02_Item 水属性ガード (IC)
	public bool	_throw_guard_flag;					// 02_Item 投属性ガード (IC)
	public bool	_sound_guard_flag;					// 02_Item 音属性ガード (IC)
	public bool	_gaze_guard_flag;					// 02_Item 眼属性ガード (IC)
	public bool	_ground_guard_flag;					// 02_Item 土属性ガード (IC)
	/// <summary>
	/// Has no single constructor argument; it is built from the seven chisou_heal_* flags through
	/// the change_heal_chisou calls in the constructor.
	/// </summary>
	public BattleLogic.heal_chisou _chisou_heal;				// 02_Item 地相回復 (IC)
	public int	_bonus_strength;						// 02_Item 筋力補正ボーナス (IC)
	public int	_bonus_dexterity;						// 02_Item 器用補正ボーナス (IC)
	public int	_bonus_agility;						// 02_Item 俊敏補正ボーナス (IC)
	public int	_bonus_endure;						// 02_Item 耐久補正ボーナス (IC)
	public int	_bonus_force;							// 02_Item 魔力補正ボーナス (IC)
	public int	_bonus_will;							// 02_Item 精神補正ボーナス (IC)
	public int	_bonus_fascination;					// 02_Item 魅了補正ボーナス (IC)
	public int	_weight;								// 02_Item 重さ (IC)
	public bool	_regene_flag;							// 02_Item リジェネフラグ (IC)
	public bool	_unknown_flag;						// 02_Item 不明フラグ (IC)
	public bool	_creatable_flag;						// 02_Item 鍛錬可能 (IC)
	
	/// <summary>
	/// Arguments are positional and mostly follow field order, with two exceptions: the guard flags
	/// come ground, gaze, sound, throw, water, and the seven chisou flags, which have no fields of
	/// their own, sit between the guard flags and the bonuses. Table rows must match this order
	/// exactly, because adjacent bools of the same type would be swapped silently.
	/// </summary>
	public item_armor_data(
		int		item_id, 						int 		kind_id, 							bool		cannot_take_off_flag,
		int 	physic_defense, 				int 		magical_defense, 					int 		slash_defense,
		int		beat_defense, 					int 		thrust_defense, 					int 		shoot_defense,
		int 	heat_defense, 					int 		cold_defense, 						int 		thunder_defense,
		int 	magic_defense,
		bool	invalid_death_flag,				bool		invalid_stone_flag,					bool		invalid_paralysis_flag,
		bool	invalid_sleep_flag,				bool		invalid_blindness_flag,				bool		invalid_spirit_flag,
		bool	invalid_poison_flag,			bool		invalid_stun_flag,					bool		ground_guard_flag,
		bool	gaze_guard_flag,				bool		sound_guard_flag,					bool		throw_guard_flag,
		bool	water_guard_flag,				bool		chisou_heal_souryu_flag,			bool		chisou_heal_syucho_flag,
		bool	chisou_heal_byakko_flag,		bool		chisou_heal_genbu_flag,				bool		chisou_heal_sun_flag,
		bool	chisou_heal_moon_flag,			bool		chisou_heal_abyss_flag,				int 		bonus_strength,
		int 	bonus_dexterity, 				int 		bonus_agility, 						int 		bonus_endure,
		int 	bonus_force, 					int 		bonus_will, 						int			bonus_fascination,
		int 	weight,
		bool	regene_flag,					bool		unknown_flag,						bool		creatable_flag
	)
	{
		_item_id				= item_id;
		_kind_id				= kind_id;
		_cannot_take_off_flag	= cannot_take_off_flag;
		_physic_defense			= physic_defense;
		
		 _magical_defense		= magical_defense;
		 _slash_defense			= slash_defense;
		 _beat_defense			= beat_defense;
		 _thrust_defense		= thrust_defense;
		
		 _shoot_defense			= shoot_defense;
		 _heat_defense			= heat_defense;
		 _cold_defense			= cold_defense;
		 _thunder_defense		= thunder_defense;
		
		 _magic_defense			= magic_defense;
		 
		 _invalid_death_flag		= invalid_death_flag;
		 _invalid_stone_flag		= invalid_stone_flag;
		 _invalid_paralysis_flag	= invalid_paralysis_flag;
		 _invalid_sleep_flag		= invalid_sleep_flag;
		 
		 _invalid_blindness_flag	= invalid_blindness_flag;
		 _invalid_spirit_flag	= invalid_spirit_flag;
		 _invalid_poison_flag	= invalid_poison_flag;
		 _invalid_stun_flag		= invalid_stun_flag;
		 
		 _water_guard_flag		= water_guard_flag;
		 _throw_guard_flag		= throw_guard_flag;
		 _sound_guard_flag		= sound_guard_flag;
		 _gaze_guard_flag		= gaze_guard_flag;
		 _ground_guard_flag		= ground_guard_flag;
		 
		// A fresh instance must be in place before the calls below act on it.
		_chisou_heal			= new BattleLogic.heal_chisou();
		 // Each of the seven calls passes kind_id_chisou.ZERO when its flag is false and that
		 // flag's own kind otherwise, always paired with kind_id_item_armor.ZERO. The calls run in
		 // the order souryu, syucho, byakko, genbu, sun, moon, abyss. How repeated calls combine
		 // is decided inside heal_chisou, so reordering them should not be assumed harmless.
		 _chisou_heal.change_heal_chisou( !chisou_heal_souryu_flag ?
		                                  BattleLogic.kind_id_chisou.ZERO : BattleLogic.kind_id_chisou.SOURYU
		                                  ,BattleLogic.kind_id_item_armor.ZERO		);
		 _chisou_heal.change_heal_chisou( !chisou_heal_syucho_flag ?
		                                  BattleLogic.kind_id_chisou.ZERO : BattleLogic.kind_id_chisou.SYUCHOH
		                                  ,BattleLogic.kind_id_item_armor.ZERO		);
		 _chisou_heal.change_heal_chisou( !chisou_heal_byakko_flag ?
		                                  BattleLogic.kind_id_chisou.ZERO : BattleLogic.kind_id_chisou.BYAKKO
		                                  ,BattleLogic.kind_id_item_armor.ZERO		);
		_chisou_heal.change_heal_chisou( !chisou_heal_genbu_flag ?
		                                  BattleLogic.kind_id_chisou.ZERO : BattleLogic.kind_id_chisou.GENBU
		                                  ,BattleLogic.kind_id_item_armor.ZERO		);
		_chisou_heal.change_heal_chisou( !chisou_heal_sun_flag ?
		                                  BattleLogic.kind_id_chisou.ZERO : BattleLogic.kind_id_chisou.SUN
		                                  ,BattleLogic.kind_id_item_armor.ZERO		);
		_chisou_heal.change_heal_chisou( !chisou_heal_moon_flag ?
		                                  BattleLogic.kind_id_chisou.ZERO : BattleLogic.kind_id_chisou.MOON
		                                  ,BattleLogic.kind_id_item_armor.ZERO		);
		_chisou_heal.change_heal_chisou( !chisou_heal_abyss_flag ?
		                                  BattleLogic.kind_id_chisou.ZERO : BattleLogic.kind_id_chisou.ABYSS
		                                  ,BattleLogic.kind_id_item_armor.ZERO		);
		 // Bonuses and weight are copied unchanged with no range check, so negative values pass
		 // through.
		 _bonus_strength			= bonus_strength;
		 _bonus_dexterity		= bonus_dexterity;
		 _bonus_agility			= bonus_agility;
		 _bonus_endure			= bonus_endure;	

		 _bonus_force			= bonus_force;
		 _bonus_will				= bonus_will;
		 _bonus_fascination		= bonus_fascination;
		 _weight					= weight;

		 _regene_flag			= regene_flag;
		 _unknown_flag			= unknown_flag;
		 _creatable_flag			= creatable_flag;
	}	
	
	/// <summary>
	/// 攻撃種別判定
	/// </summary>
	/// <returns></returns>
	public 	BattleLogic.judge_bit_defense 	get_attack_kind_bit()
	{
		// Starts from zero, so an armor with no guard flags yields an empty mask.
		BattleLogic.judge_bit_defense	bit = (BattleLogic.judge_bit_defense)0;
		// Each true guard flag ORs in its own power of two: ground 2, gaze 4, sound 8, throw 16,
		// water 32. Value 1 is never set here. Example: ground and water both true give 2 | 32 =
		// 34.
		bit |= (BattleLogic.judge_bit_defense)( _ground_guard_flag	?	2	: 0	);
		bit |= (BattleLogic.judge_bit_defense)( _gaze_guard_flag	?	4	: 0	);
		bit |= (BattleLogic.judge_bit_defense)( _sound_guard_flag	?	8	: 0	);
		bit |= (BattleLogic.judge_bit_defense)( _throw_guard_flag	?	16	: 0	);
		bit |= (BattleLogic.judge_bit_defense)( _water_guard_flag	?	32	: 0	);
		return bit;
	}
}
}
