namespace BattleLogic {
	/// <summary>
	/// 陣形内の並び. 0 から 4 が陣形の位置, NINU_NARABI は並びを持たない (中立).
	/// </summary>
	public static class e_narabi {
		public const int NINU_NARABI = -1;
	}
}
