/// <summary>
/// Plain data record holding an id, two strings and a point count, with no behavior.
/// </summary>
public class CommandDrawData{
	public int id;
	public string drawText;
	public string helpText;
	public int point;
}
