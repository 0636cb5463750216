/*
 * Builds the windows, buttons and page lists of a battle formation menu, all gated on
 * IsChangeFormation. Init builds and initialises them only when that flag is already true, and
 * Release only clears the flag. Callers must therefore set IsChangeFormation before Init; while it
 * is false, Update and Release do nothing.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BattleFormationMenu
{
    enum STATE
    {
        COMMAND,
        CHOOSE,
        NONE //未設定
    }

    enum UI
    {
        COMMAND,
        CHOOSE,
        INFO,
        SKILL,
        NONE
    }

    private BattleCommandWindow commandWindow = null;
    private CommanderPageNameWin pageNameWindow = null;
    private BattleCharaNameWindow modeNameWindow = null;
    private BattleButtonTri buttonTri = null;
    private BattleButtonReturn returnButton = null;
    private BattleButtonLeft leftButton = null;
    private CommanderDescText descWindow = null;

    private Stack<UI> prevUIStack = null;

    private List<List<int>> formationPageList = null;
    private List<int> commandPageList = null;

    private string[] menuTouch = new string[6]
    {
        "menu_00",
        "menu_01",
        "menu_02",
        "menu_03",
        "menu_04",
        "menu_05"
    };

    private string[] charaTouch = new string[6]
    {
        "chara_00",
        "chara_01",
        "chara_02",
        "chara_03",
        "chara_04",
        "chara_05"
    };

    public BattleFormationMenu()
    {
    }

    public bool IsChangeFormation
    {
        get;
        set;
    }

    /// <summary>
    /// Creates every widget and the empty page lists anew, so calling Init twice with the flag set
    /// replaces the earlier objects instead of reusing them.
    /// </summary>
    private void SetUp()
    {
        commandWindow = new BattleCommandWindow();
        pageNameWindow = new CommanderPageNameWin();
        modeNameWindow = new BattleCharaNameWindow();
        buttonTri = new BattleButtonTri();
        returnButton = new BattleButtonReturn();
        leftButton = new BattleButtonLeft();
        descWindow = new CommanderDescText();
        prevUIStack = new Stack<UI>();
        formationPageList = new List<List<int>>();
        commandPageList = new List<int>();
    }

    public void Init()
    {
        if (IsChangeFormation)
        {
            SetUp();

            InitUI();
        }
    }

    /// <summary>
    /// Must follow SetUp, because every widget field starts null and each of these calls would
    /// throw on a null field.
    /// </summary>
    private void InitUI()
    {
        commandWindow.Init();

        pageNameWindow.Init();

        modeNameWindow.Initialize();

        buttonTri.Init();

        returnButton.Init();

        leftButton.Init();

        descWindow.Init();
    }

    public void Update()
    {
        if(IsChangeFormation)
        {
        }
    }

    /// <summary>
    /// Only resets the flag. The widgets built in SetUp stay referenced, and a later Init with the
    /// flag set again rebuilds them.
    /// </summary>
    public void Release()
    {
        if(IsChangeFormation)
        {
            IsChangeFormation = false;
        }
    }
}
