/// <summary>
/// Static switches and values shared across the program for debugging: the flags turn monitors,
/// character pose, NPC and map-object info, and a break at event triggers on or off. The integers
/// hold a pose number, a screen margin, a button count and the size of the guide buttons.
/// </summary>
public class ScriptDebugSettings {
	public static bool debugMonitorMasterOn = true;
	public static bool debugMonitorSourceOn = true;
	public static bool debugMonitorActionOn = true;
	public static bool debugMonitorMemoryOn = true;
	public static bool debugMonitorCommandOn = true;
	public static bool debugMonitorFrameOn = true;
    public static bool debugCharacterPoseOn = false;
    public static bool debugNPCInfoOn = true;
    public static int debugPoseNumber;
    public static bool debugMapObjInfoOn = true;
    public static bool debugBreakAtEventTrigger = false;
    public static int ScreenMergin = 5;
    public static int buttonCount = 0;
    public static int GuideButtonWidth = 80;
    public static int GuideButtonHeight = 19;
}
