/*
 * Works out where battle menu cursors land, mostly when a menu is rebuilt in reset mode. Each
 * GetReset method reads the cursor page, line or scroll saved on a player unit or on
 * GameCore.m_partyWork and checks it against the current command list. When the saved value no
 * longer fits, it falls back to 0 or to the first usable page. Command lists are pages of command
 * ids, and a page whose first entry is 65535 is passed over. Target helpers pick a living enemy or
 * an eligible party member, and a per-formation table orders party members for the character
 * target cursor.
 */
namespace BattleMenu
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using BattleLogic;
  
  public class BattleMenuCursor
  {
    // キー入力（CommanderCursor の並び）
    public const int UP = 1, DOWN = 2, RIGHT = 4, LEFT = 8;
    // ターゲットスティック（技の targetFlag）
    public const int FRONT_TRIPLE_TOP_STICK = 0, ACTION_TRIPLE_STICK = 3, DOUBLE_CHO_STICK = 7;
    // ターゲットカーソルの種類（CursorTargetType の並び）
    public const int ATTACK_ENEMY = 0, ATTACK_LEADER = 1, ATTACK_REONEED = 2;
    /// <summary>
    /// Reused buffer for GetCursorStickCharacter. It is cleared at the start of each call and
    /// copied out with ToArray, so callers never hold the list itself.
    /// </summary>
    List<int> cursorStickList = new List<int>();
    /// <summary>
    /// Holds one row per formation id, read through GameCore.m_partyWork._formation. Each row lists
    /// one-based party slots in cursor order, and row lengths run from one to five.
    /// </summary>
    int[][] partyCursorStickArray = new int[][] {
      new int[] { 1, 3, 5, 4, 2 },
      new int[] { 1, 3, 5, 4, 2 },
      new int[] { 1, 3, 5, 4, 2 },
      new int[] { 1, 3, 5, 4, 2 },
      new int[] { 1, 4, 2, 3, 5 },
      new int[] { 1, 4, 2, 3, 5 },
      new int[] { 1, 5, 4, 3, 2 },
      new int[] { 1, 3, 5, 4, 2 },
      new int[] { 1, 3, 5, 4, 2 },
      new int[] { 1, 4, 2, 3, 5 },
      new int[] { 1, 5, 3, 2, 4 },
      new int[] { 1, 1, 1, 1, 1 },
      new int[] { 1, 2, 3, 4 },
      new int[] { 1, 2, 3, 4 },
      new int[] { 1, 2 },
      new int[] { 1, 1, 1, 1, 1 },
      new int[] { 1, 2, 4, 3 },
      new int[] { 1, 2, 4, 3 },
      new int[] { 1, 2, 3, 4 },
      new int[] { 1, 4, 3, 2 },
      new int[] { 1, 1, 1, 1 },
      new int[] { 1, 1, 1, 1 },
      new int[] { 1, 1, 1, 1 },
      new int[] { 1, 1, 1, 1 },
      new int[] { 1, 3, 2 },
      new int[] { 1, 3, 2 },
      new int[] { 1, 2, 3 },
      new int[] { 1, 1, 1 },
      new int[] { 1, 1, 1 },
      new int[] { 1, 2 },
      new int[] { 1, 2 },
      new int[] { 1 }
    };

    /// <summary>
    /// Drops every row and then the table itself; GetCursorStickCharacter and GetCursorStickArray
    /// index the table, so they must not be called afterwards.
    /// </summary>
    public void Release()
    {
      for (var i = 0; i < partyCursorStickArray.Length; ++i)
      {
        partyCursorStickArray[i] = null;
      }

      partyCursorStickArray = null;
    }

    /// <summary>
    /// コマンダー編成メニューの陣形スキル以外選択時のカーソル位置
    /// </summary>
    public int GetCommanderCursorStick(int page, int skillId)
    {
      // Page 0 reads formation skill data, page 1 reads backpack menu data, page 2 always gives 6,
      // and any other page keeps 0.
      var ret = 0;
      //陣形スキル
      if (page == 0) ret = BattleDataList.formSkillDataList[skillId].targetFlag;

      //指揮バッグ
      if (page == 1) ret = BattleDataList.backPackMenuDataList[skillId].targetFlag;

      //作戦
      if (page == 2) ret = 6;
      return ret;
    }

    /// <summary>
    /// コマンドスキル選択時のカーソル位置
    /// </summary>
    public int GetCommandCursorStick(int skillId)
    {
      return BattleDataList.commandSkillDataList[skillId].targetFlag;
    }

    /// <summary>
    /// リセットモードのカーソルターゲットのを取得
    /// </summary>
    public int GetResetTargetCursor(int targetIdx, bool isFwd)
    {
      // There are three outcomes. With isFwd set and a living forward enemy, the first living id
      // in the forward list wins. Otherwise a dead targetIdx is replaced by the lowest living
      // index. A living targetIdx, or one where nobody is alive, comes back unchanged. Example:
      // targetIdx 2 is dead, enemies 0 and 1 are dead, 3 is alive and there is no forward
      // survivor, giving 3.
      var monsterLive = BattleWork.is_enemy_live;
      var fwdMonsterList = GameCore.m_battle._enemy_mng.find_forward_list_enemy();

      var tmpIdx = targetIdx;
      var i = 0;
      if (isFwd)
      {
        if (BattleWork.IsForwardMonsterLive(fwdMonsterList))
        {
          for (i = 0; i < fwdMonsterList.Length; ++i)
          {
            var monId = fwdMonsterList[i];
            if (!monsterLive[monId]) continue;
            tmpIdx = monId;
            break;
          }
        }
        else
        {
          //前に生存しているモンスターがいなければ生きているやつを優先
          if (!monsterLive[tmpIdx])
          {
            for (i = 0; i < monsterLive.Length; ++i)
            {
              if (!monsterLive[i]) continue;
              tmpIdx = i;
              break;
            }
          }
        }
      }
      else
      {
        //対象が生存していなければ生きているやつを優先
        if (!monsterLive[tmpIdx])
        {
          for (i = 0; i < monsterLive.Length; ++i)
          {
            if (!monsterLive[i]) continue;
            tmpIdx = i;
            break;
          }
        }
      }

      return tmpIdx;
    }
    
    /// <summary>
    /// リセット時のキャラクターの番号を取得
    /// </summary>
    public int GetResetTargetCharacterCursor()
    {
      var units = GameCore.m_battle._unit_players;
      var unitCount = GameCore.m_battle.memberMax;

      var targetCursor = 0;
      // Scans only the first memberMax slots and returns the first one that can_cursor_kuttukeru
      // allows, or 0 when none does.
      for (var i = 0; i < unitCount; ++i)
      {
        if (!units[i].can_cursor_kuttukeru()) continue;

        targetCursor = i;
        break;
      }
      return targetCursor;
    }

    /// <summary>
    /// Same scan as GetResetTargetCharacterCursor, except that units with _reoneed_flag set are
    /// also skipped.
    /// </summary>
    public int GetResetKyuuketuCursor()
    {
      var units = GameCore.m_battle._unit_players;
      var unitCount = GameCore.m_battle.memberMax;

      var targetCursor = 0;
      for (var i = 0; i < unitCount; ++i)
      {
        if (!units[i].can_cursor_kuttukeru()) continue;
        if (units[i]._reoneed_flag) continue;

        targetCursor = i;
        break;
      }
      return targetCursor;
    }

    /// <summary>
    /// 陣形選択時のカーソル位置を算出
    /// </summary>
    public int GetResetFormationCursor(List<int> formationList)
    {
      var form = formationList;
      var selectedFormationId = GameCore.m_partyWork._formation;

      // Returns the position of the current formation in the list, or 0 when it is not listed.
      for (var i = 0; i < form.Count; ++i)
      {
        if (selectedFormationId == form[i]) return i;
      }

      return 0;
    }

    /// <summary>
    /// 陣形に合わせたスクロール量を取得
    /// </summary>
    public int GetResetFormationCursorScroll(List<int> formationList, int cursorLine)
    {
      var formationScrollNumber = 0;
      var partyWork = GameCore.m_partyWork;
      var targetFormId = partyWork._formation;
      var form = formationList;

      // While the cursor is within the first page, the stored commander formation scroll is also
      // reset to 0 as a side effect.
      if (cursorLine < BattleMenuConfiguration.MENU_MAX)
      {
        partyWork._commander_formation_cursor_scroll = 0;
        formationScrollNumber = 0;
        return formationScrollNumber;
      }

      for (var i = 0; i < form.Count; ++i)
      {
        if (form[i] != targetFormId) continue;

        formationScrollNumber = i;
        break;
      }

      // Scrolls so that the selected formation sits on the last visible row: at index 8 the result
      // is 8 - 5 = 3, which shows rows 3 to 8.
      return formationScrollNumber - (BattleMenuConfiguration.MENU_MAX - 1);
    }

    /// <summary>
    /// コマンドタブの行の場所を取得する
    /// </summary>
    public int GetResetCommandCursorLine(List<List<int>> commandList, int actCharaNum, int cursorPage)
    {
      var units = GameCore.m_battle._unit_players;
      var unit = units[actCharaNum];
      var col = unit._cursorPage;
      var row = unit._cursorLine;
      var cursorLine = 0;

      // A missing saved page or line, or a line past the end of that page, falls back to row 0.
      if (row == -1) return cursorLine;
      if (col == -1) return cursorLine;
      if (commandList[col].Count - 1 < row) return cursorLine;

      var cmdSkills = BattleDataList.commandSkillDataList;
      var cmdId = commandList[col][row];
      // A 65535 slot at the saved row also resets the cursor to row 0.
      if (cmdId == 65535)
      {
        cursorLine = 0;
        return cursorLine;
      }
      var cmdData = cmdSkills[cmdId];
      //魔力比較
      if(col != 5 &&
         cmdData.costPoint != "0" &&
         cmdData.costPoint != "-")
      {
        if (units[actCharaNum].wp <= 0)
        {
          cursorLine = 0;
          return cursorLine;
        }
      }

      if (row < commandList[col].Count) cursorLine = row;
      return cursorLine;
    }

    /// <summary>
    /// リセットモードにする時のページ番号を取得する
    /// </summary>
    public int GetResetCommandCursorPage(List<List<int>> commandList, int actCharaNum)
    {
      var units = GameCore.m_battle._unit_players;
      var col = units[actCharaNum]._cursorPage;
      var pageNum = units[actCharaNum]._cursor_def_page;
      // A unit whose _cursor_def_page is not -1 opens on the first non-empty page, whatever its
      // saved page is.
      if(pageNum != -1)
      {
        pageNum = -1;
        return FindFirstExistsPage(commandList);
      }

      // A saved page that PrivaRia.Math.is_out rejects for 0 to 6 also falls back to the first
      // non-empty page, before commandList is indexed with it.
      if(PrivaRia.Math.is_out(col, 0, 6))
      {
        return FindFirstExistsPage(commandList);
      }

      // The saved page is kept only when its first entry is not 65535.
      return commandList[col][0] != 65535 ? col : FindFirstExistsPage(commandList);
    }

    /// <summary>
    /// コマンドモードのメニューのスクロール量を取得
    /// </summary>
    public int GetResetCommandMenuScroll(int actCharaNum, List<List<int>> commandList, int cursorPage, int cursorLine)
    {
      var units = GameCore.m_battle._unit_players;
      var scroll = units[actCharaNum]._menuScroll;

      // While the cursor line fits in the first MENU_MAX rows, no scroll is needed.
      if (cursorLine < BattleMenuConfiguration.MENU_MAX)
      {
        return 0;
      }
      // A positive saved scroll is kept only if it does not pass the last full window. With 10
      // commands the limit is 10 - 6 = 4, so a saved 3 stays 3 and a saved 5 becomes 0.
      if (0 < scroll)
      {
        var scrollTarget = commandList[cursorPage].Count - BattleMenuConfiguration.MENU_MAX;
        scroll = (scroll <= scrollTarget) ? scroll : -1;
      }
      return scroll == -1 ? 0 : scroll;
    }

    /// <summary>
    /// 作戦メニューを開いたときの行の場所を求める
    /// </summary>
    public int GetResetTacticsCursorLine()
    {
      var partyWork = GameCore.m_partyWork;
      var tacticsCursor = partyWork._commander_tactics_cursor_line;
      // A value of -1 means no tactics line was saved, and it maps to row 0.
      if (tacticsCursor == -1) return 0;

      return tacticsCursor;
    }

    /// <summary>
    /// 作戦メニューのスクロールを求める
    /// </summary>
    public int GetResetTacticsMenuScroll(int cursorLine)
    {
      // There are only two scroll states: 0 while the line is within the first six rows, and 1
      // otherwise.
      return (cursorLine < BattleMenuConfiguration.MENU_MAX) ? 0 : 1;
    }

    /// <summary>
    /// コマンダーオーダーのページ番号から行番号を求める
    /// </summary>
    public int GetResetCommanderCursorLine(List<List<int>> commandList, int cursorPage)
    {
      var partyWork = GameCore.m_partyWork;
      var commanderPage = partyWork._commander_cursor_page;
      var tmpNum = partyWork._commander_cursor_line;
      var cursorLine = 0;
      // The saved commander line is reused only when one exists, it belongs to the page being
      // opened and it lies inside that page's list; every other case gives 0.
      if(tmpNum == -1)
      {
        return cursorLine;
      }

      if(commanderPage != cursorPage)
      {
        return cursorLine;
      }

      if (commandList[cursorPage].Count - 1 < tmpNum) return cursorLine;

      return tmpNum;
    }

    /// <summary>
    /// コマンダーにした時のページ番号を求める
    /// </summary>
    public int GetResetCommanderCursorPage(List<List<int>> commandList)
    {
      var partyWork = GameCore.m_partyWork;
      var commanderCursorPage = partyWork._commander_cursor_page;
      
      // The saved commander page is kept if its first entry is not 65535; otherwise page 0 is
      // used.
      return  commandList[commanderCursorPage][0] != 65535 ? commanderCursorPage : 0;
    }

    /// <summary>
    /// コマンダーでコマンドを開いた時のスクロールを求める
    /// </summary>
    public int GetResetCommanderCursorScroll(List<List<int>> commandList, int cursorPage)
    {
      var partyWork = GameCore.m_partyWork;
      var tmpCursorScroll = partyWork._commander_cursor_scroll;
      var commanderCursorPage = partyWork._commander_cursor_page;

      // Same clamp as GetResetCommandMenuScroll, applied to the party's commander scroll, and only
      // when the saved page is the page being opened.
      if (commanderCursorPage != cursorPage)
      {
        return 0;
      }
      if (0 < tmpCursorScroll)
      {
        var scrollTarget = commandList[cursorPage].Count - BattleMenuConfiguration.MENU_MAX;
        tmpCursorScroll = (tmpCursorScroll <= scrollTarget) ? tmpCursorScroll : -1;
      }
      return tmpCursorScroll == -1 ? 0 : tmpCursorScroll;
    }

    /// <summary>
    /// Returns the index of the first page whose first entry is not 65535. When every page starts
    /// with 65535, it returns MENU_MAX - 2, which is 4.
    /// </summary>
    int FindFirstExistsPage(List<List<int>> commandList)
    {
      for (int i = 0; i < commandList.Count; i++)
      {
        if (commandList[i][0] != 65535)
          return i;
      }

      return BattleMenuConfiguration.MENU_MAX - 2;
    }

    /// <summary>
    /// キャラクターのカーソルスティック
    /// </summary>
    public int[] GetCursorStickCharacter(int stickId)
    {
      // actCharaNum comes from the Sarah commander when that mode is on and from the normal
      // command mode when no commander mode is on. In the ordinary commander mode it stays 0.
      int actCharaNum = 0;
      var units = GameCore.m_battle._unit_players;
      var partyWork = GameCore.m_partyWork;
      var formation = partyWork._formation;
      var stickCount = partyCursorStickArray[formation].Length;
      // Converts the formation's one-based slots to indexes, so formation 4's row {1, 4, 2, 3, 5}
      // becomes {0, 3, 1, 2, 4}.
      var stickArray = partyCursorStickArray[formation].Select(n => n - 1).ToArray();
      
      cursorStickList.Clear();
      if(BattleWork.sarah_commander_flag)
      {
        actCharaNum = GameCore.m_battle._sarah_cmd.actCharaNum;
      }
      else if(!BattleWork.commander_flag)
      {
        actCharaNum = GameCore.m_battle._cmd.actCharNum;
      }
      var joinedUnits = units.Where(unit => !unit._is_not_join_flag);
      // Unless one of the two battle flags is set, a party in which no joined unit can take the
      // cursor yields a one-element array holding actCharaNum.
      if (!BattleWork.byuunei_btl_at_sky_flag && !BattleWork.nahato_zyi_ga_battle_flag && 
        joinedUnits.All(unit => !unit.can_cursor_kuttukeru()))
      {
        cursorStickList.Add(actCharaNum);
        return cursorStickList.ToArray();
      }
      for (int i = 0; i < stickCount; i++)
      {
        if (!units[stickArray[i]].can_cursor_kuttukeru()) continue;

        // For stick id 7, which is DOUBLE_CHO_STICK, units with _reoneed_flag are left out as
        // well.
        if (stickId == 7 && units[stickArray[i]]._reoneed_flag) continue;

        cursorStickList.Add(stickArray[i]);
      }
      return cursorStickList.ToArray();
    }

    /// <summary>
    /// パーティー陣形のカーソルスティックを取得
    /// </summary>
    public int[] GetCursorStickArray(int formation)
    {
      // Returns the stored row itself, still one-based, so writing into it changes the table that
      // GetCursorStickCharacter reads.
      return partyCursorStickArray[formation];
    }
  }
}
