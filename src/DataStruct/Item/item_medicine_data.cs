namespace DataStruct.Item
{
// 02_Item マスター用データ
// 薬アイテム テーブル
public struct item_medicine_data
{
	public int			_item_id;		// 02_Item 番号 (IC)
	public int			_kind_id;		// 02_Item 種別ID (IC)
	public int			_use_id;		// 02_Item 使用用途ID (IC)
	public int			_heal_value;		// 02_Item 回復量 (IC)
	public bool		_blindness_cure_flag;		// 02_Item 治療対象 盲目の治療 (IC)
	public bool		_stone_cure_flag;		// 02_Item 治療対象 石化の治療 (IC)
	public bool		_paralysis_cure_flag;		// 02_Item 治療対象 麻痺の治療 (IC)
	public bool		_sleep_cure_flag;		// 02_Item 治療対象 睡眠の治療 (IC)
	public bool		_confusion_cure_flag;		// 02_Item 治療対象 混乱の治療 (IC)
	public bool		_poison_cure_flag;		// 02_Item 治療対象 毒の治療 (IC)
	public int			_weight;		// 02_Item 重さ (IC)
	/// <summary>
	/// Each cure flag is independent, so one medicine can cure several conditions at once.
	/// </summary>
	public item_medicine_data(int		item_id,
			int		kind_id, 			int		use_id,
			int		heal_value,			bool	blindness_cure_flag,
			bool	stone_cure_flag,	bool	paralysis_cure_flag,
			bool	sleep_cure_flag,	bool	confusion_cure_flag,
			bool	poison_cure_flag,	int		weight
	)
	{
		_item_id				= item_id;
		_kind_id				= kind_id;
		_use_id					= use_id;
		_heal_value				= heal_value;
		_blindness_cure_flag	= blindness_cure_flag;
		_stone_cure_flag		= stone_cure_flag;
		_paralysis_cure_flag	= paralysis_cure_flag;
		_sleep_cure_flag		= sleep_cure_flag;
		_confusion_cure_flag	= confusion_cure_flag;
		_poison_cure_flag		= poison_cure_flag;
		_weight					= weight;
	}
}
}
