/// <summary>
/// Holds one shared, writable float, padRadius, starting at 10.
/// </summary>
public static class PlayerJoystick
{
    public static float padRadius = 10f;
}
