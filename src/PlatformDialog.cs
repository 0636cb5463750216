/// <summary>
/// The platform's message dialog; Type names its button set.
/// </summary>
public static class PlatformDialog
{
	public enum Type
	{
	}
}
