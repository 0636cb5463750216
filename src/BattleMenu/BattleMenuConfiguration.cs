/*
 * Gathers the battle menu's shared helpers: unit lookups over GameCore.m_battle._unit_players that
 * pick which player character the menu shows, checks on whether formation skills can fire,
 * sound-effect playback, reset-screen state tests and raw menu key reading. The class keeps no
 * state of its own, and every method reads or writes the global GameCore, BattleWork, SoundManager
 * and InputManager objects, so results follow the live battle. CanNextMode and ResetGame change
 * game state, while the unit lookups only read it.
 */
namespace BattleMenu
{
  using BattleLogic;
  using System;
  using System.Linq;
  using UnityEngine;
  public class BattleMenuConfiguration
  {
    #region Define
    /// <summary>
    /// Input bit flags: W, S, D and A take 1, 2, 4 and 8, the same values as BattleMenuCursor's UP,
    /// DOWN, RIGHT and LEFT, and every other key takes a higher single bit, so several keys can
    /// share one int.
    /// </summary>
    public enum KeyDefine
    {
      KEY_CODE_X = 16,
      KEY_CODE_LEFT_SHIFT = 0x20,
      KEY_CODE_C = 0x40,
      KEY_CODE_V = 0x80,
      KEY_CODE_E = 0x100,
      KEY_CODE_Q = 0x200,
      KEY_CODE_SPACE = 0x400,
      KEY_CODE_W = 1,
      KEY_CODE_S = 2,
      KEY_CODE_A = 8,
      KEY_CODE_D = 4,
    }

    /// <summary>
    /// Number of rows a menu shows at once; the cursor code compares cursor lines and scroll
    /// offsets against it.
    /// </summary>
    public const int MENU_MAX = 6;
    #endregion

    #region Method
    /// <summary>
    /// リセットモードで表示するキャラを取得
    /// </summary>
    public int GetResetActCharaNum()
    {
      var units = GameCore.m_battle._unit_players;
      int actCharaNum = 0;
      // Returns the first party slot whose unit can take a command; if no unit can, the result
      // stays 0.
      for (int i = 0; i < units.Length; ++i)
      {
        if (!units[i].can_command_select()) continue;

        actCharaNum = i;
        break;
      }

      return actCharaNum;
    }

    /// <summary>
    /// 行動できるキャラの人数を取得(表示しているキャラとは限らない)
    /// </summary>
    public int GetActableEndNum()
    {
      var units = GameCore.m_battle._unit_players;
      var count = 0;
      foreach (var unit in units)
      {
        // Counts units rather than returning a position, so with slots 0 and 2 able to act and
        // slot 1 not, the result is 2.
        if (unit.can_command_select()) ++count;
      }

      return count;
    }

    /// <summary>
    /// 次表示すべきキャラクターを取得
    /// </summary>
    public int GetNextActCharaNum(int actCharaNum)
    {
      var units = GameCore.m_battle._unit_players;
      var beforeNum = actCharaNum;
      var afterNum = 0;
      // Searches only the slots after actCharaNum. With four units and actCharaNum 1, slots 2 and
      // 3 are tested in order, and if neither can select, 0 is returned.
      for (int i = beforeNum; i < units.Length - 1; ++i)
      {
        if (!units[i + 1].can_command_select()) continue;

        afterNum = (i + 1);
        break;
      }

      return afterNum;
    }

    /// <summary>
    /// 前に表示すべきキャラクターを取得
    /// </summary>
    public int GetReturnActCharaNum(int actCharaNum)
    {
      var units = GameCore.m_battle._unit_players;
      var beforeNum = actCharaNum;
      var afterNum = 0;
      // Walks backwards from actCharaNum - 1 down to slot 0; with actCharaNum 0 the loop never
      // runs and 0 is returned.
      for (var i = beforeNum; i > 0; --i)
      {
        if (!units[i - 1].can_command_select()) continue;

        afterNum = (i - 1);
        break;
      }

      return afterNum;
    }

    /// <summary>
    /// Reset_StateをCHARACTERにすべきか？
    /// </summary>
    public bool CanNextMode(int formSkillId)
    {
      // Registers the chosen formation skill first, because the check that follows reads the
      // command state this call leaves behind.
      GameCore.m_battle.commanded_form_skill(formSkillId);

      return GameCore.m_battle._player_mng.anyone_unit_can_command_select();
    }

    /// <summary>
    /// 基本陣形スキル発動できるか？
    /// </summary>
    public bool CanFormBaseSkill(int formationId)
    {
      // Only formation ids in this fixed set are checked further; any other id returns false
      // without touching the data table.
      var list = new int[] { 1, 2, 3, 5, 6, 7, 10 };
      if (!list.Contains(formationId)) return false;

      var formSkillId = DataTable.formation_base_data_table[formationId]._base_formation_skill_id;
      // The table's skill id is passed reduced by one, so a table value of 4 asks CanFormSkill
      // about 3.
      return CanFormSkill(formSkillId - 1);
    }

    /// <summary>
    /// ソフトウェアをリセットします
    /// </summary>
    public void ResetGame()
    {
      // Sets a flag on GameCore and does nothing more here.
      GameCore.m_isSoftWareReset = true;
    }

    /// <summary>
    /// バトル陣形スキルが使えるか？
    /// </summary>
    public bool CanFormSkill(int formSkillId)
    {
      return BattleWork.can_FormSkill(formSkillId);
    }

    /// <summary>
    /// 選択音をならす
    /// </summary>
    public void SeSelect()
    {
      var fileName = Sound.getSeName(0, 17);
      SoundManager.PlaySE(fileName);
    }

    /// <summary>
    /// 選択音OKをならす
    /// </summary>
    public void SeKettei()
    {
      var fileName = Sound.getSeName(0, 5);
      SoundManager.PlaySE(fileName);
    }

    /// <summary>
    /// キャンセル音をならす
    /// </summary>
    public void SeCancel()
    {
      var fileName = Sound.getSeName(0, 3);
      SoundManager.PlaySE(fileName);
    }

    /// <summary>
    /// ブザー音をならす
    /// </summary>
    public void SeBuzzer()
    {
      var fileName = Sound.getSeName(0, 2);
      SoundManager.PlaySE(fileName);
    }

    /// <summary>
    /// ファイル名を返す
    /// </summary>
    public string GetSeFileName(int no)
    {
      // The result carries the Sound/SE/ prefix, unlike the bare names passed to
      // SoundManager.PlaySE by the methods above.
      var fileName = string.Concat("Sound/SE/", Sound.getSeName(0, no));
      return fileName;
    }

    /// <summary>
    /// 指定したSEが再生中か？
    /// </summary>
    public bool IsPlaySe(String fileName)
    {
      var list = SoundManager.m_SoundList_SE.m_SoundList;
      // Linear scan with exact string comparison; returns true on the first match and false for an
      // empty list.
      for (var i = 0; i < list.Count; ++i)
      {
        if (list[i].GetFileName() == fileName) return true;
      }

      return false;
    }

    /// <summary>
    /// リセット時のボタンは見えていないか？
    /// </summary>
    public bool IsNoneVisibleResetButton()
    {
      // Only a shared touch-button value of exactly 1 counts as the reset button being hidden.
      var isNoneResetBtn = (GameCore.m_commonWork._touch_button == 1);

      return isNoneResetBtn;
    }

    /// <summary>
    /// リセット時用のガイドを表示するか？
    /// </summary>
    public void SetResetGuideVisible(bool sw)
    {
      MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.RIGHT, sw);
    }

    /// <summary>
    /// リセット画面を描画すべき？
    /// </summary>
    public bool IsDrawingSettingAtReset<T>(T state)
    {
      // The static type of T picks the enum, and casting to a nullable of that enum lets one
      // switch per type test the value. For example, CommanderMode.State.CommanderResetWait
      // returns true, any other CommanderMode.State returns false, and a type outside the three
      // listed throws InvalidOperationException.
      if (typeof(T) == typeof(CommandMode.CommandModeState))
      {
        switch (state as CommandMode.CommandModeState?)
        {
          case CommandMode.CommandModeState.RESET:
          case CommandMode.CommandModeState.RESET_WAIT:
            return true;
          default: // CommandMode.CommandModeState
            return false;
        }
      }

      if (typeof(T) == typeof(CommanderMode.State))
      {
        switch (state as CommanderMode.State?)
        {
          case CommanderMode.State.CommanderReset:
          case CommanderMode.State.CommanderResetWait:
            return true;
          default: // CommanderMode.State
            return false;
        }
      }

      // SarahCommander.State adds two command-level reset states to the commander-level ones,
      // giving four true cases.
      if (typeof(T) == typeof(SarahCommander.State))
      {
        switch (state as SarahCommander.State?)
        {
          case SarahCommander.State.CommanderReset:
          case SarahCommander.State.CommanderResetWait:
          case SarahCommander.State.CommandReset:
          case SarahCommander.State.CommandResetWait:
            return true;
          default: // SarahCommander.State
            return false;
        }
      }

      throw new InvalidOperationException("サポート外のものが入っていますですぅ");
    }

    /// <summary>
    /// メニュー用の入力を取得
    /// </summary>
    public int GetMenuInputRelatedToTouch(string touchName, BattleButtonReturn returnButton, bool isAndroidBackKey = true)
    {
      var btnInput = -1;

      // A non-empty touch name skips key reading entirely, so -1 comes back whenever a touch is
      // being handled.
      if (touchName == String.Empty)
      {
        if (isAndroidBackKey)
        {
          // On Android, releasing Escape while the return button is visible yields 0x20, the same
          // bit as KEY_CODE_LEFT_SHIFT. In every other case, including a hidden button, ordinary
          // BattleCommand key input is read.
          if (Application.platform == RuntimePlatform.Android && UnityEngine.Input.GetKeyUp(KeyCode.Escape) && returnButton.isVisible)
            btnInput = 0x20; //ボタン
          else
            btnInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.BattleCommand);
        }
        else
        {
          btnInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.BattleCommand);
        }
      }

      return btnInput;
    }

    /// <summary>
    /// リセットモードメニュー関連のタッチに対しての入力処理
    /// </summary>
    public int GetMenuInputRelatedToTouchWithResetMode(string touchName, bool isAndroidBackKey)
    {
      var btnInput = -1;
      if (touchName == String.Empty)
      {
        if (isAndroidBackKey)
        {
          // Unlike GetMenuInputRelatedToTouch, the Escape case here does not depend on a return
          // button, and normal input is read with KeyInputType.Normal instead of BattleCommand.
          if (Application.platform == RuntimePlatform.Android && UnityEngine.Input.GetKeyUp(KeyCode.Escape))
            btnInput = 0x20; //ボタン
          else
            btnInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
        }
        else
        {
          btnInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
        }
      }
      return btnInput;
    }
    #endregion
  }
}
