/*
 * Owns one CVariableWindow that Init creates with Initialize(0), places at (155, 106), sizes to
 * 450 by 260 and shows. The other methods forward to it, and ResetWindow restores that same
 * position and size. Init must run first, because every method uses the field it creates.
 */
using UnityEngine;

public class BattleCommandWindow
{
    public BattleCommandWindow()
    {
    }

    public void Init()
    {
        cVariableWindow = new CVariableWindow();
        cVariableWindow.Initialize(0);
        cVariableWindow.SetPos(155, 106);
        cVariableWindow.SetSize(450, 260);
        cVariableWindow.SetVisible(true);
    }

    public void Draw()
    {
        cVariableWindow.Draw(false);
    }

    public void ReleaseWindow()
    {
        cVariableWindow.Release();
    }

    public void SetVisible(bool _isVisible)
    {
        cVariableWindow.SetVisible(_isVisible);
    }

    public void SetWindowSize(int sx, int sy)
    {
        cVariableWindow.SetSize(sx, sy);
    }

    public void SetWindowPos(int px, int py)
    {
        cVariableWindow.SetPos(px, py);
    }

    public void ResetWindow()
    {
        cVariableWindow.SetPos(155, 106);
        cVariableWindow.SetSize(450, 260);
    }

    private CVariableWindow cVariableWindow;
}
