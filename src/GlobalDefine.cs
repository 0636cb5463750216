/// <summary>
/// Holds constant category numbers for named flags; FIELD is category 1.
/// </summary>
public static class GlobalDefine {
	// 名前付きフラグの値
	public static class NamedFlagCategory {
		public const int FIELD = 1;	// フィールドのドラマを見た
	}
}
