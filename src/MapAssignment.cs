/// <summary>
/// 集団戦の番号 (MCMain.id1): 0 から MC_MAX まで (combat/mc_data.txt の sinario_no_tbl の行).
/// </summary>
public static class MapAssignment
{
	public enum MapIds
	{
		MC_MAX = 25,
	}
}
