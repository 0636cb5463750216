/// <summary>
/// Finger ids the touch getters take.
/// </summary>
public static class TOUCH_MODE {
	public const int MENU = 0;
}
