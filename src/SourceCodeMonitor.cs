/*
 * Holds layout, line, colour, cursor, selection and breakpoint state for a line-based source view
 * with a status among Closed..InSelect; the method bodies shown change none of it. Queries return
 * fixed values: IsClosed false, onGUI 0, Calc1LineHeight 0 and each Calc*Position Vector2.zero.
 */
using UnityEngine;


public class SourceCodeMonitor{
	public int width;
	public int height;
	public int maxLine;
	public Vector2 pos;
	private int height1Line;
	public float fontRate = 1f;
	public int maxColum = 0x12;
	public string[] line;
	private Color[] lineColor;
	private Color[] backColor;
	public bool[] breakPoint;
	public bool breakPointOn;
	public int cursorLine;
	public int lastWrittenLine;
	private int focusLine;
	public int cursorColum;
	public int selectBegin;
	public int selectEnd;
	public int selectLine;
	/// <summary>
	/// Status values 0 to 4 stored in status.
	/// </summary>
	public const int Closed = 0;
	public const int Ready = 1;
	public const int Writing = 2;
	public const int InPause = 3;
	public const int InSelect = 4;
	public int status;
	public int startIndex;
	public bool[] sourceBreakPoint;
	private Vector2 scrollPositon = Vector2.zero;
	public SourceCodeMonitor( int numLine ) {}
	public void SetSourceBreakPoint(ref bool[] orig) {
	}
public int onGUI(int displayOffset) {
	return 0;
}
	public void Write(string input) {
	}
	public void Write(string input,Color frontCol) {
	}
	public void Write(string input,Color frontCol,Color backCol) {
	}
	public void Draw(ref string output) {
	}
	public void Clear() {
	}
	public void Close() {
	}
	public void SetFocus(int lineNo) {
	}
	public void ResetFocus() {
	}
	public void SetFocusLastWritten() {
	}
	public void ResetScroll() {
	}
	public void ScrollUp( int lineN) {
	}
	public void PutMessage(string input) {
	}
	public void PutMessage( string input , Color frontCol , Color backCol) {
	}
	public void NewLine() {
	}
	private void ShiftUpLines() {
	}
	public bool IsClosed() {
		return false;
	}
	/// <summary>
	/// The out parameter is always set to Vector2.zero here, so callers receive the origin for any
	/// line.
	/// </summary>
	public void CalcLineTopPosition(int lineNo,out Vector2 outputPos) {
		outputPos = Vector2.zero;
	}
	public void CalcLineEndPosition(int lineNo,out Vector2 outputPos) {
		outputPos = Vector2.zero;
	}
	public void  CalcLineCenterPosition(int lineNo,out Vector2 outputPos) {
		outputPos = Vector2.zero;
	}
	public float Calc1LineHeight() {
		return 0f;
	}
	public void Fade() {
	}
}
