/// <summary>
/// 仲間キャラクタのデータ。
/// </summary>
public static class MemberData
{
	/// <summary>主人公8人のキャラ番号（PlayerWork のインデックス、_tsuikajun の値）</summary>
	public enum NO
	{
		JULIAN = 0,
		ELLEN = 1,
		SARAH = 2,
		THOMAS = 3,
		KHALID = 4,
		MIKHAIL = 5,
		MONICA = 6,
		KATARINA = 7,
	}
}
