/// <summary>
/// ScriptDrive の進行状態（status）の値。ScriptDrive.cs の Ready..InTboxOpen と同じ並び。
/// </summary>
public enum R3MsgState
{
	PAUSE = 3,
	SELECT = 4,
	KEYWAIT = 5,
}
