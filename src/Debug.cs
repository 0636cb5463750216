/// <summary>
/// Calls to its logging and assertion methods do nothing, since every body is empty; only
/// unityLogger reaches the engine, returning UnityEngine.Debug's own logger.
/// </summary>
public static class Debug
{
	public static void Break()
	{
	}
	public static void Log(object message)
	{
	}
	public static void Log(object message, UnityEngine.Object context)
	{
	}
	public static void LogWarning(object message)
	{
	}
	public static void LogError(object message)
	{
	}
	public static void LogError(object message, object context)
	{
	}
	public static void LogAssertion(object message)
	{
	}
	public static void LogException(object message)
	{
	}
	public static void Assert(bool condition, object message)
	{
	}
	public static UnityEngine.ILogger unityLogger
	{
		get { return UnityEngine.Debug.unityLogger; }
	}
}
