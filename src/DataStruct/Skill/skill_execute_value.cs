namespace DataStruct.Skill
{
// 04_Skill プレイヤー用データ
// スキル実行テーブル
	public struct skill_execute_value
{
		public int		_sword;			// 04_Skill	剣 (IC)	
		public int		_great_sword;			// 04_Skill	大剣 (IC)	
		public int		_axe;			// 04_Skill	斧 (IC)
		public int		_club;			// 04_Skill	メイス (IC)
		public int		_rapier;			// 04_Skill	レイピア (IC)
		
		public int		_spear;			// 04_Skill	魔槍 (IC)
		public int		_shoot;			// 04_Skill	射 (IC)
		public int		_wrestle;			// 04_Skill	体術 (IC)
		public int		_souryu;			// 04_Skill	地相 蒼竜 (IC)
		public int		_syuchoh;			// 04_Skill	地相 朱雀 (IC)
		
		public int		_byakko;			// 04_Skill	地相 白虎 (IC)
		public int		_genbu;			// 04_Skill	地相 玄武 (IC)
		public int		_sun;			// 04_Skill	地相 太陽 (IC)
		public int		_moon;			// 04_Skill	地相 月 (IC)	
		public int		_formation_skill;	// 04_Skill	陣形スキル (IC)
		/// <summary>
		/// The parameter order matches the field order; each value belongs to one weapon or chisou
		/// category, with the formation skill last.
		/// </summary>
		public skill_execute_value(
		int 	sword,			int		great_sword,		int		axe,		int		club,			int		rapier,
		int		spear,			int		shoot,				int		wrestle,	int		souryu,			int		syuchoh,
		int		byakko,			int		genbu,				int		sun,		int		moon,			int		formation_skill
		)
		{
			_sword=sword;				_great_sword=great_sword;	_axe=axe;				_club=club;				_rapier=rapier;
			_spear=spear;				_shoot=shoot;				_wrestle=wrestle;		_souryu=souryu;			_syuchoh=syuchoh;
			_byakko=byakko;				_genbu=genbu;				_sun=sun;				_moon=moon;				_formation_skill=formation_skill;
		}	
	}
}
