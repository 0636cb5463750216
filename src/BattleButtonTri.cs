/// <summary>
/// Holds three touch buttons indexed left (0), right (1) and down (2), in the same order as the
/// private ButtonPosType. Init creates them at fixed positions, hidden, scaled to 0.5 and
/// registered in the touch list, and Draw runs each button's Update on every call.
/// SetHorizontalButton and SetDownButton toggle visibility and touch together for subsets of the
/// buttons. The horizontal pair and AllVisible also toggle the BATTLE_RIGHT menu guide. Release
/// unregisters and frees each button and then nulls the array, so no method can be called
/// afterwards.
/// </summary>
public class BattleButtonTri
{
    private enum ButtonPosType
    {
		LEFT,
		RIGHT,
		DOWN,
		MAX
    }

    private const float DEFAULT_SCALE = 0.5f;

    /// <summary>
    /// Parallel coordinate tables: entry i is the position of battleButton[i]; for example, the
    /// down button sits at (-105, -130).
    /// </summary>
    private int[] posX = new int[] { -325, 45, -105 };
	private int[] posY = new int[] { 196, 196, -130 };

    public MenuObjectButton[] battleButton = new MenuObjectButton[3];

    public BattleButtonTri()
    {
    }

    public void Init()
    {
        battleButton[0] = new MenuObjectButton("L_btn", "L_btn");
        battleButton[1] = new MenuObjectButton("R_btn", "R_btn");
        battleButton[2] = new MenuObjectButton("D_btn", "D_btn");
        battleButton[0].SetPosition(posX[0], posY[0]);
        battleButton[1].SetPosition(posX[1], posY[1]);
        battleButton[2].SetPosition(posX[2], posY[2]);
        battleButton[0].SetVisible(false);
        battleButton[1].SetVisible(false);
        battleButton[2].SetVisible(false);
        MenuObjectButton[] array = battleButton;
        int i = 0;
        while (i < array.Length)
        {
            MenuObjectButton menuObjectButton = array[i];
            menuObjectButton.SetScale(0.5f);
            // Paired with ReleaseTouchList in Release, which removes each button from the touch
            // list before releasing it.
            menuObjectButton.RegisterTouchList(true, 0);
            i++;
        }
    }

    public void Draw()
    {
        MenuObjectButton[] array = battleButton;
        for (int i = 0; i < array.Length; i++)
        {
            MenuObjectButton menuObjectButton = array[i];
            menuObjectButton.Update();
        }
    }

    public void Release()
    {
        MenuObjectButton[] array = battleButton;
        for (int i = 0; i < array.Length; i++)
        {
            MenuObjectButton menuObjectButton = array[i];
            menuObjectButton.ReleaseTouchList();
            menuObjectButton.Release();
        }
        for (int j = 0; j < 3; j++)
        {
            battleButton[j] = null;
        }
        // With the array now null, Init must run again before any other method is used.
        battleButton = null;
    }

    public void SetHorizontalButton(bool _isVisible = true)
    {
        battleButton[1].SetVisible(_isVisible);
        battleButton[1].SetEnableTouch(_isVisible);
        battleButton[0].SetVisible(_isVisible);
        battleButton[0].SetEnableTouch(_isVisible);
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, _isVisible);
    }

    public void SetDownButton(bool _isVisible = true)
    {
        battleButton[2].SetVisible(_isVisible);
        battleButton[2].SetEnableTouch(_isVisible);
    }

    public void AllVisible(bool _isVisible)
    {
        MenuObjectButton[] array = battleButton;
        for (int i = 0; i < array.Length; i++)
        {
            MenuObjectButton menuObjectButton = array[i];
            menuObjectButton.SetVisible(_isVisible);
            menuObjectButton.SetEnableTouch(_isVisible);
        }
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, _isVisible);
    }
}
