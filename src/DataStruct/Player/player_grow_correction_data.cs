using DataStruct.Skill;

namespace DataStruct.Player
{
// 03_Player プレイヤー用データ
// 成長補正テーブル
public struct player_grow_correction_data
{
	public int		_hp;			// 03_Player HP		
	public int		_wp;			// 03_Player WP	
	public int		_jp;			// 03_Player JP	
	public int		_commander_Lv;		// 03_Player 指揮官LV
	public int		_slash;			// 03_Player スキル 斬
	
	public int		_beat;			// 03_Player スキル 打	
	public int		_thrust;			// 03_Player スキル 突	
	public int		_shoot;			// 03_Player スキル 射
	public int		_wrestle;			// 03_Player スキル 体術	
	public int		_souryu;			// 03_Player スキル 地相 蒼竜
		
	public int		_syuchoh;			// 03_Player スキル 地相 朱雀	
	public int		_byakko;			// 03_Player スキル 地相 白虎	
	public int		_genbu;			// 03_Player スキル 地相 玄武	
	public int		_sun;			// 03_Player スキル 地相 太陽	
	public int		_moon;			// 03_Player スキル 地相 月
	
	public		player_grow_correction_data(
		int 	hp,			int 	wp,			int 	jp,			int 		commander_Lv, 		int 	slash,
		int 	beat,		int 	thrust,		int		shoot,		int 		wrestle,		int 	souryu,
		int		syuchoh,	int 	byakko,		int 	genbu,		int 		sun,			int 	moon
	)
	{
		_hp		= hp;		_wp		= wp;	_jp			= jp;		_commander_Lv	= commander_Lv;
		_slash		= slash;	_beat	= beat;	_thrust		= thrust;	_shoot			= shoot;
		_wrestle	= wrestle;	_souryu	= souryu;	_syuchoh	= syuchoh;	_byakko			= byakko;
		_genbu		= genbu;	_sun	= sun;		_moon = moon;
	} 
	
	/// <summary>
	/// The index is compared against kind_id_grow_act values; any other index returns -1
	/// instead of throwing, so -1 cannot be told apart from a stored -1.
	/// </summary>
	public int this[int i] { get {
		switch( i )
		{
				case 	(int)BattleLogic.kind_id_grow_act.HP:				return _hp;							
				case	(int)BattleLogic.kind_id_grow_act.WP:				return _wp;
				case	(int)BattleLogic.kind_id_grow_act.JP:				return _jp;
				case	(int)BattleLogic.kind_id_grow_act.COMMANDER:		return _commander_Lv;
				case	(int)BattleLogic.kind_id_grow_act.SLASH:			return _slash;
				case 	(int)BattleLogic.kind_id_grow_act.BEAT:				return _beat;							
				case	(int)BattleLogic.kind_id_grow_act.THRUST:			return _thrust;
				case	(int)BattleLogic.kind_id_grow_act.SHOOT:			return _shoot;
				case	(int)BattleLogic.kind_id_grow_act.WRESTLE:			return _wrestle;
				case	(int)BattleLogic.kind_id_grow_act.SOURYU:		return _souryu;
				case 	(int)BattleLogic.kind_id_grow_act.SYUCHOH:		return _syuchoh;							
				case	(int)BattleLogic.kind_id_grow_act.BYAKKO:		return _byakko;
				case	(int)BattleLogic.kind_id_grow_act.GENBU:	return _genbu;
				case	(int)BattleLogic.kind_id_grow_act.SUN:				return _sun;
				case	(int)BattleLogic.kind_id_grow_act.MOON:				return _moon;
		}
		return -1;
	}
	}
}
}
