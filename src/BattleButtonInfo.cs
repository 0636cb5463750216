/// <summary>
/// Drives the three battle menu buttons through the shared MenuManager singleton. Init hides the
/// left, center and right buttons with the INFO button type, and Term hides them again through the
/// overload that takes no type. The SetVisible overloads show or hide one button and record the
/// flag. Update forwards to MenuManager.Instance.Update only while that recorded flag is set, so
/// visibility gates per-frame menu processing.
/// </summary>
public class BattleButtonInfo
{
    private bool isVisible;

    public BattleButtonInfo()
    {
    }

    public void Init()
    {
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false, MenuButton.BUTTON_TYPE.INFO);
    }

    public void Update()
    {
        if (!isVisible)
        {
            return;
        }
        MenuManager.Instance.Update();
    }

    public void Term()
    {
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);
    }

    public void SetVisible(bool _isVisible)
    {
        isVisible = _isVisible;
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, _isVisible);
    }

    public void SetVisible(MenuButton.BUTTON_ID _buttonID, bool _isVisible)
    {
        isVisible = _isVisible;
        MenuManager.Instance.SetVisibleMenuButton(_buttonID, _isVisible);
    }
}
