/// <summary>
/// Pairs two integers, a syurui value and a kazu value, set together by the constructor.
/// </summary>
public struct PartyItemData
{
	public int syurui;

	public int kazu;

	public PartyItemData(int s, int k)
	{
		this.syurui = s;
		this.kazu = k;
	}
}
