/*
 * Holds one row of the player skill table: hit and effect numbers, attack attribute flags,
 * targeting, defense-interaction flags, routine, timing, usage requirements and WP/JP costs. The
 * constructor copies positional arguments straight into fields with no checks. is_damage_skill
 * tests _routine against a fixed set of kind_id_routine_player values. can_use_by_item_kind_id
 * tests _usable_execution_level_id against the execution level that a given weapon kind allows.
 */
using BattleLogic;

namespace DataStruct.Skill
{
// 04_Skill プレイヤー用データ
// スキル テーブル
public struct skill_player
{
	public int		_kind_id	;	// 04_Skill	スキル名ID (IC)
	public int		_hit_correction	;	// 04_Skill	命中補正 (IC)
	public int		_effect_value	;	// 04_Skill	効果量 (IC)
	public int		_hit_num	;	// 04_Skill	命中回数 (IC)
	public int		_skill_grow		;	// 04_Skill	スキル熟練度 (IC)
	
	public int		_add_eff;					// 04_Skill	追加こうか (IC)
	
	public bool 	_slash_contain_flag;			// 04_Skill	属性 斬 (IC)
	public bool 	_beat_contain_flag;			// 04_Skill	属性 打 (IC)
	public bool 	_thrust_contain_flag;			// 04_Skill	属性 突 (IC)
	public bool 	_shoot_contain_flag;			// 04_Skill	属性 射 (IC)
	public bool 	_heat_contain_flag;			// 04_Skill	属性 熱 (IC)
	
	public bool 	_cold_contain_flag;			// 04_Skill	属性 寒 (IC)
	public bool 	_thunder_contain_flag;			// 04_Skill	属性 雷 (IC)
	public bool 	_magic_contain_flag;			// 04_Skill	属性 魔 (IC)
	public int		_main_target;					// 04_Skill	優先ターゲット (IC)
	public int		_sub_target;					// 04_Skill	従属ターゲット (IC)
	
	public bool		_all_flag;					// 04_Skill	全体攻撃フラグ (IC)
	public bool		_two_handed_flag;				// 04_Skill	両手利き (IC)
	public bool		_remote_flag;					// 04_Skill	遠隔フラグ (IC)
	public bool		_shieldchange_flag;			// 04_Skill	盾防御変更フラグ (IC)
	public bool		_masic_shield_can_flag;		// 04_Skill	魔属性　魔盾可能フラグ (IC)
	public bool		_dodge_can_flag;				// 04_Skill	回避可能フラグ (IC)
	public bool		_counter_can_flag;			// 04_Skill	反撃可能フラグ (IC)
	public bool		_shield_dodge_one_flag;		// 04_Skill	盾防御フラグ　１回のみ (IC)
	public bool		_shield_dodge_half_flag;		// 04_Skill	盾防御フラグ　50%の確率 (IC)
	public int		_kind_id_attack;				// 04_Skill	スキル攻撃タイプ (IC)
	/// <summary>
	/// is_damage_skill compares this value exactly as stored against kind_id_routine_player values.
	/// </summary>
	public int		_routine;						// 04_Skill	ルーチン (IC)
	public int		_chisou_change_id;				// 04_Skill	地想変化 (IC)
	public bool		_chisou_change_absolutely_flag;	// 04_Skill	状態異常変化成功フラグ
	public bool		_weapon_unique_skill_flag;		// 04_Skill	武器オリジナルスキル
	public bool		_got_effect_flag; 				// 04_Skill	相手への効果有無
	public bool		_blindnessgot_flag;			// 04_Skill　盲目を相殺するかどうか
	public bool		_counter_skill_flag;			// 04_Skill　カウンタースキルかどうか
	public int		_act_timing;			// 04_Skill	実行タイミング (IC)
	public int		_usable_skill_Lv_id;			// 04_Skill	使用可能指揮官LvID (IC)
	/// <summary>
	/// can_use_by_item_kind_id compares this against kind_id_use_exec_level values. A skill carries
	/// one level id, so it passes for every weapon kind mapped to that level and fails for all
	/// others.
	/// </summary>
	public int		_usable_execution_level_id;	// 04_Skill	使用可能実行LvID (IC)
	public int		_use_wp;						// 04_Skill	使用WP (IC)
	public int		_use_jp;						// 04_Skill	使用JP (IC)
	public bool		_item_lost;					// 04_Skill スキル消失
	public skill_player(int 	kind_id, 				int 	hit_correction, 			int 	effect_value, 	int 	hit_num, 			int 	skill_grow,
						int 	add_eff, 	
						bool 	slash_contain_flag, 		bool 	beat_contain_flag, 			bool 	thrust_contain_flag, 		bool	shoot_contain_flag,
						bool 	heat_contain_flag,
						bool 	cold_contain_flag, 			bool 	thunder_contain_flag, 		bool 	magic_contain_flag, 		int 	main_target,
						int 	sub_target, 
						bool 	all_flag, 					bool 	two_handed_flag, 			bool 	remote_flag, 				bool	shieldchange_flag,
						bool 	masic_shield_can_flag, 		bool 	dodge_can_flag, 			bool 	counter_can_flag, 			bool	shield_dodge_one_flag,
						bool 	shield_dodge_half_flag, 	int 	kind_id_attack,
						int 	routine, 					int 	chisou_change_id, 			bool	chisou_change_absolutely_flag,
						bool	weapon_unique_skill_flag,	bool	got_effect_flag, 			bool	blindnessgot_flag, 			bool	counter_skill_flag,
						int		act_timing, 				int 	usable_skill_Lv_id, 		int 	usable_execution_level_id, 	int 	use_wp, 
						int		use_jp,						bool	item_lost				
	)
	{
		// Each field is set from the parameter of the same name. A new field therefore needs both
		// a parameter and an assignment here to be filled from table data.
		_kind_id = kind_id;	_hit_correction = hit_correction;	_effect_value = effect_value;	_hit_num = hit_num;
		_skill_grow = skill_grow;	
		
		_add_eff = add_eff;
		
		_slash_contain_flag = slash_contain_flag; 	_beat_contain_flag = beat_contain_flag; 		_thrust_contain_flag = thrust_contain_flag;
		_shoot_contain_flag = shoot_contain_flag; 	_heat_contain_flag = heat_contain_flag;
		
		_cold_contain_flag = cold_contain_flag; 	_thunder_contain_flag = thunder_contain_flag; 	_magic_contain_flag = magic_contain_flag;
		_main_target	= main_target;				_sub_target = sub_target;
		
		_all_flag = all_flag;						_two_handed_flag = two_handed_flag; 			_remote_flag = remote_flag;
		_shieldchange_flag = shieldchange_flag;
		
		_masic_shield_can_flag = masic_shield_can_flag; 	_dodge_can_flag = dodge_can_flag; 		_counter_can_flag = counter_can_flag;
		_shield_dodge_one_flag = shield_dodge_one_flag; 	_shield_dodge_half_flag = shield_dodge_half_flag;
		_kind_id_attack = kind_id_attack;
		
		_routine = routine;							_chisou_change_id = chisou_change_id;			_chisou_change_absolutely_flag = chisou_change_absolutely_flag;
		_weapon_unique_skill_flag = weapon_unique_skill_flag;
		
		_got_effect_flag = got_effect_flag; 		_blindnessgot_flag = blindnessgot_flag;			_counter_skill_flag = counter_skill_flag;
		
		_act_timing = act_timing;					_usable_skill_Lv_id = usable_skill_Lv_id;			_usable_execution_level_id	= usable_execution_level_id;
		_use_wp = use_wp;							_use_jp = use_jp;									_item_lost = item_lost;
	}
	
	/// <summary>
	/// ダメージスキルかどうかを調べる
	/// </summary>
	/// <returns></returns>
	public 	bool	is_damage_skill()
	{
		// Starts false and ORs in one equality test per damage routine. The result is true if
		// _routine matches any listed value and false for every other routine, including unknown
		// values.
		bool	b = false;
		b |= _routine == (int)kind_id_routine_player.X0000_00_00_0_ATTACK;
		b |= _routine == (int)kind_id_routine_player.X0001_01_00_0_SPECIAL_ATTACK;
		b |= _routine == (int)kind_id_routine_player.X0002_02_00_0_ATTACK_REMOTE;
		b |= _routine == (int)kind_id_routine_player.X0003_03_00_0_WRESTLE_ATTACK;
		b |= _routine == (int)kind_id_routine_player.X0006_06_00_0_ITEM_MAGIC_ATTACK;
		b |= _routine == (int)kind_id_routine_player.X0007_07_00_0_ITEM_SUPPORT_ATTACK;
		b |= _routine == (int)kind_id_routine_player.X0008_08_00_0_ITEM_HEAL_ATTACK;
		b |= _routine == (int)kind_id_routine_player.X0009_09_00_0_ITEM_SPECIAL;
		b |= _routine == (int)kind_id_routine_player.X0012_12_00_0_SLEEP_ATTACK;
		// Unlike skill_enemy.is_damage_skill, this list includes PARALYSIS_ATTACK and leaves out
		// CHEMICAL_WEAPON. _routine is also compared as stored here, without the one-step shift
		// the enemy version applies.
		b |= _routine == (int)kind_id_routine_player.X0013_13_00_0_PARALYSIS_ATTACK;
		b |= _routine == (int)kind_id_routine_player.X0016_16_00_0_CONFUSION_ATTACK;
		b |= _routine == (int)kind_id_routine_player.X0024_24_00_0_ATTACK_STONE;
		b |= _routine == (int)kind_id_routine_player.X0027_27_00_0_ASSAULT;
		
		// List order has no effect, since each test is an independent OR.
		b |= _routine == (int)kind_id_routine_player.X0026_26_00_0_SPREAD_OUT;
		b |= _routine == (int)kind_id_routine_player.X0028_28_00_0_ITEM_STEAL;
		b |= _routine == (int)kind_id_routine_player.X0033_33_00_0_ITEM_POLARITY;
		b |= _routine == (int)kind_id_routine_player.X0040_40_00_0_MAGIC_ATTACK;
		return b;
	}
	
	
	public 	bool	can_use_by_item_kind_id( kind_id_item_kind kind)
	{
		// Maps the weapon kind to the execution level a skill must carry. Example: a skill whose
		// level id equals SWORD passes for SWORD, SCIMITAR, STAR_SWORD, BASTARD and RAIPIER, and
		// fails for FLEURET.
		switch( kind ) {
			case kind_id_item_kind.SWORD:
			case kind_id_item_kind.SCIMITAR:
			case kind_id_item_kind.STAR_SWORD:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.SWORD;
			case kind_id_item_kind.GREAT_SWORD:
			case kind_id_item_kind.SHAMSHIR:
			case kind_id_item_kind.ICE_BLADE:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.G_SWORD;
			// BASTARD is the one kind that accepts either SWORD or G_SWORD skills.
			case kind_id_item_kind.BASTARD:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.SWORD ||
				       _usable_execution_level_id == (int)kind_id_use_exec_level.G_SWORD;
			case kind_id_item_kind.AXE:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.AXE;
			case kind_id_item_kind.CLUB:
			case kind_id_item_kind.STUFF:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.CLUB;
			case kind_id_item_kind.FLEURET:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.RAPIER;
			// RAIPIER accepts SWORD or RAPIER skills, while FLEURET above accepts only RAPIER.
			case kind_id_item_kind.RAIPIER:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.SWORD ||
				       _usable_execution_level_id == (int)kind_id_use_exec_level.RAPIER;
			case kind_id_item_kind.POLE_ARM:
			case kind_id_item_kind.HALBERT:
			case kind_id_item_kind.TRIDENT:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.SPEAR;
			case kind_id_item_kind.BOW:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.SHOOT;
			// ZERO and any kind not listed above, including values outside the enum, require the
			// WRESTLE level.
			case kind_id_item_kind.ZERO:
			default:
				return _usable_execution_level_id == (int)kind_id_use_exec_level.WRESTLE;
				
		}
	}
}
}
