/*
 * Gives the battle code a text-monitor interface to write names, colors and indented lines to.
 * Every method body is empty and get_text returns string.Empty, so calls keep no state and produce
 * no output.
 */
using UnityEngine;

public class debug_monitor
{
    public debug_monitor() { }

    // ============================================================
    // アクセッサ
    // ============================================================
    public void setup(int size, int x, int y, int w, int h) { }
    public void write() { }
    public void write(string s) { }
    public void write_by_origin(string s) { }
    public void push_indent() { }
    public void onGUI(int num = 0) { }
    public void set_pos(int x, int y, int w, int h) { }
    public void set_text(int space_num, string str) { }
    public void set_text(string s) { }
    public void set_text(int s) { }

    public string get_text()
    {
        return string.Empty;
    }
    public void add_text(string s) { }
    public void add_text(int s) { }
    public void set_font_col(Color c) { }
    public void set_back_col(Color c) { }
    public void set_col(Color f, Color b) { }
    public void color_reset() { }
    public void save_color() { }
    public void load_color() { }
}
