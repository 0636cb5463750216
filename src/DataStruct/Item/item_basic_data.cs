namespace DataStruct.Item
{
// 02_Item マスター用データ
// アイテム基本 有効テーブル
public struct item_basic_data
{
	public int _kind_id;	// 02_Item 種別ID (IC)
	public int _price;	// 02_Item 値段 (IC)	

	/// <summary>
	/// Only the kind id and price are kept.
	/// </summary>
	public		item_basic_data(int kind_id, int	price)
	{
		_kind_id		= kind_id;
		_price		= price;
	}
}
}
