/*
 * Keeps a fixed number of text lines, each with a colour and a count of revealed characters, and
 * draws them into the window object at GameCore.m_window[id]. Write stores a whole line and moves
 * the cursor on, while AddMessage and ReplaceMessage edit the current line in place. NewLine
 * advances the cursor, and once it passes the last slot every line shifts up by one. UpdateWindow
 * is called repeatedly to reveal text a few characters at a time, and FlushWindow reveals
 * everything at once.
 */
using UnityEngine;

// メッセージ画面
public class MessageWindow {
	public int id;

    public int x;
    public int y;
    public int width;
    public int height;
    public int maxDotWidth;

    /// <summary>
    /// The pixel height of one line, fixed at 35 by Calc1LineHeight; it sets each line's y position
    /// and the scroll step.
    /// </summary>
    private int height1Line;

    public int maxLine;
    public string[] line;
    public int[] lineColor;
    /// <summary>
    /// The number of characters of each line that UpdateWindow has revealed so far.
    /// </summary>
    public int[] linex;

    private int scrollPositionY;

    public int cursorLine;
    /// <summary>
    /// It is -1 when no line has been written; the draw loops stop at this index.
    /// </summary>
    public int lastWrittenLine;
    /// <summary>
    /// It is -1 when no line is focused; the focused line is drawn in colour 2 and set back to 0
    /// when focus moves.
    /// </summary>
    private int focusLine;
    public float cursorDotWidth;
    public int selectBegin;
    public int selectEnd;
    public int selectLine;

    public const int Closed = 0;
    public const int Ready = 1;
    public const int Writing = 2;
    public const int InPause = 3;
    public const int InSelect = 4;
    public int status;  

	public bool moveFlag;
	public int followActor;
	public int lastFollowX;
	public int lastFollowY;

	public int leftMargin = 10;
    public int rightMargin = 40;
    public int upperMargin = 10;
    public int lowerMargin = 10;

    /// <summary>
    /// The number of characters revealed per UpdateWindow call; the value 255 makes SetMessage
    /// reveal the current line immediately.
    /// </summary>
    public int message_speed = 2;

	public MessageWindow(int numLine) {
		width = 230;
		height = 260;
        height1Line = Calc1LineHeight();
		x = 5;
		y = 5;
        maxLine = numLine;
        line = new string[maxLine];
        lineColor = new int[maxLine];
        linex = new int[maxLine];

        ResettingMessSpeed();
		// Clear uses GameCore.m_window[id], and id is still 0 at this point.
		Clear();
	}

	public void Write( string input ) { Write(input, 0);}
	public void Write( string input, int frontCol) {
		line[cursorLine]       = input;
        lineColor[cursorLine]  = frontCol;
		lastWrittenLine = cursorLine;
		cursorDotWidth        += GS.StrDotE(input);
		NewLine();

		if (lastWrittenLine * height1Line > height) { ScrollUp(1); }
    }

	public void Clear(){
		for (int i=0; i<maxLine; i++) {
			line[i] = string.Empty;
			lineColor[i] = 0;
			linex[i] = 0;
		}

		cursorLine          = 0;
        cursorDotWidth      = 0;
        lastWrittenLine     = -1;
        focusLine = -1;
        scrollPositionY   = 0;

        selectBegin   = 0;
        selectEnd     = 0;

        GameCore.m_window[id].Erase();
	}

	public void Close() {
        // The early return keeps an already closed window from being cleared again.
        if (status == Closed) { return; }
        Clear();
		GameCore.m_window[id].Clear();
        status = Closed;
	}

	public void ClearFukidashi() {
		GameCore.m_window[id].ClearFukidashi();
	}

	public void SetFocus(int lineNo) {
		// Line numbers past the last written line are ignored, and the old focus is restored to
		// colour 0 first.
		if(lineNo <= lastWrittenLine) {
			if(focusLine >= 0) { lineColor[ focusLine ] = 0; }
			focusLine = lineNo;
            lineColor[ focusLine ] = 2;
			Redraw();
		}
	}
	public void SetFrame(bool frame) {
		GameCore.m_window[id].SetPos( x, y );
		GameCore.m_window[id].SetSize( width, height );
		if(frame) {
			GameCore.m_window[id].SetType( WindowController.WindowType.d_wind );
		} else {
			GameCore.m_window[id].SetType( WindowController.WindowType.def );
		}
	}

	public void Redraw() {
		GameCore.m_window[id].m_draw_text.Clear();

		for (int i = 0; i <= lastWrittenLine ; i++){
		}
	}
	public void UpdateWindow() {
		GameCore.m_window[id].m_draw_text.Clear();
		for (int i = 0; i <= lastWrittenLine ; i++){
			if (line[i] == null ) {continue;}
			if ( i >= 1 && line[i-1] != null ) {
				// Stops at the first line that is not fully revealed, so lines appear one after
				// another.
				if ( linex[i-1] < line[i-1].Length ) {break;}
			}
			// linex can overshoot the length, and Min clamps it: a 5-character line at speed 2
			// shows 2, then 4, then 5 characters.
			if ( linex[i] < line[i].Length ) { linex[i] += message_speed; }
			string drawline = line[i].Substring( 0, Mathf.Min(line[i].Length, linex[i]));
			GameCore.m_window[id].AddString( drawline,leftMargin, upperMargin + i * height1Line, lineColor[i] );
		}
	}
	public void FlushWindow() {
		for (int i = 0; i <= lastWrittenLine ; i++){
			if (line[i] == null ) {continue;}
			// The next UpdateWindow call will draw every line whole.
			linex[i] = line[i].Length;
		}
	}

	public void ResetFocus() {
		if(focusLine >= 0) { lineColor[ focusLine ] = 0; }
		focusLine = -1;
		Redraw();
	}

	public void SetFocusLastWritten() {
		if(lastWrittenLine >= 0) { SetFocus( lastWrittenLine ); }
        // Scrolls by one line even when nothing has been written.
        ScrollUp(1);
	}


	public void ResetScroll() {
		scrollPositionY = 0;
	}
    public void ScrollUp(int lineN) {
        scrollPositionY += height1Line * lineN;
    }


	public void AddMessage( string input ) { SetMessage( input, 0, false); }
	public void AddMessage( string input, int frontCol ) { SetMessage( input, frontCol, false); }
	public void ReplaceMessage(string input) { SetMessage(input, 0, true); }
	public void ReplaceMessage(string input, int frontCol) { SetMessage(input, frontCol, true); }
	private void SetMessage(string input, int frontCol, bool replace ) {
		if (status == Closed) {status = Ready;}
        if (replace) {
			line[cursorLine] = input;
		} else {
			// After Clear the slot holds an empty string, so appending works; the cursor stays on
			// this line until NewLine is called.
			line[cursorLine] += input;
		}

		if(message_speed == 255) {linex[cursorLine] = 255; }

		cursorDotWidth = GS.StrDotE(line[cursorLine]);
		lineColor[cursorLine] = frontCol;
		lastWrittenLine = cursorLine;
        Redraw();
	}
	public void NewLine() {
		cursorLine++;
		cursorDotWidth = 0;
        ShiftUpLines();
	}

	private void ShiftUpLines(){
		if (cursorLine >= maxLine) {
            // Focus is dropped first because its index would otherwise point at a line that has
            // moved.
            ResetFocus();
			for (int j=1; j<maxLine; j++) {
				line[j-1] = line[j];
				lineColor[j-1] = lineColor[j];
				linex[j-1] = linex[j];
			}
			lastWrittenLine = cursorLine;
			cursorLine = maxLine - 1;
			line[cursorLine] = string.Empty;
			linex[cursorLine]      = 0;
			lastWrittenLine--;

            // The selection indices follow the text, which has moved up by one line.
            selectBegin--;
            selectEnd--;

			GameCore.m_window[id].RollUp( height1Line );
		}
	}

	public bool IsClosed() {
		return (status == Closed);
	}

    public int Calc1LineHeight() {
        return 35;
    }

    public void ResettingMessSpeed() {
        message_speed = 2;
    }
}
