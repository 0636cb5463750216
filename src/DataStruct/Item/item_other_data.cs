namespace DataStruct.Item
{
// 02_Item マスター用データ
// その他アイテム テーブル
public class item_other_data
{
	public int		_item_id;		// 02_Item アイテム番号 (IC)	
	public bool		_useable_flag;		// 02_Item 使用可能フラグ (IC)
	public bool		_special_flag;		// 02_Item 重要フラグ (IC)
	public int		_target;		// 02_Item ターゲットID (IC)
	public bool		_lp_heal_flag;		// 02_Item HP回復タイプ (IC)
	public bool		_jp_heal_flag;		// 02_Item JP回復タイプ (IC)
	public bool		_wp_heal_flag;		// 02_Item WP回復タイプ (IC)
	public int		_heal_value;				// 02_Item 回復量 (IC)
	
	/// <summary>
	/// The item id comes first and is followed by the flags; the three heal flags are independent
	/// and share one heal value.
	/// </summary>
	public item_other_data(
		int 	item_id,	
		bool 	useable_flag,	bool 	special_flag,	int 	target,
		bool 	lp_heal_flag,	bool 	jp_heal_flag,	bool 	wp_heal_flag,
		int 	heal_value
	)
	{
		 _item_id		= item_id;
		 _useable_flag	= useable_flag;
		 _special_flag	= special_flag;
		 _target		= target;
		 _lp_heal_flag	= lp_heal_flag;
		 _jp_heal_flag	= jp_heal_flag;
		 
		 _wp_heal_flag	= wp_heal_flag;
		 _heal_value	= heal_value;
	}
}
}
