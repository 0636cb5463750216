/// <summary>
/// スクリプトのワークメモリ（ScriptSettings.workMem）のうちシステムが使う番地。
/// 0xFE はオープニングデモの終了通知（GameCore.Openning）。
/// </summary>
public enum SysWorkNum
{
	/// <summary>0以外ならメッセージを送り待ちなしで一度に表示する</summary>
	MES_WAIT = 0xFD,
}
