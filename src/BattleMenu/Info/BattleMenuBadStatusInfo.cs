/*
 * Builds, for one enemy, the list of status names that the battle info layer rotates through.
 * GetBadStatusInfo reads the enemy's bst_0 and bst_4 conditions and its poison and blindness
 * flags, and appends names from AbnormalInfoA and AbnormalInfoB. When nothing applies, it adds a
 * single empty string, so the returned array is never empty. Names come from MenuListText using
 * the ids in CommandNamesId.
 */
using System;
using System.Collections.Generic;
using BattleLogic;

namespace BattleMenu.Info
{
  public class BattleMenuBadStatusInfo
  {
    /// <summary>
    /// 正常でないステータスの一覧を取得する
    /// </summary>
    public string[] GetBadStatusInfo(int idx)
    {
      List<string> info = new List<string>();
      // Reads enemy slot idx directly; BattleMenuInfo passes 0 to 4.
      BattleUnit unit = GameCore.m_battle._unit_enemys[idx];
      if (unit.check_condition_bst_0() != kind_id_bad_status_0.NONE)
      {
        string[] res = AbnormalInfoA(unit);
        for(int index=0;index < res.Length;index++)
        {
          info.Add(res[index]);
        }
      }
      // Poison or blindness sends the unit to AbnormalInfoB even when its bst_4 condition is NONE.
      if (unit.check_condition_bst_4() != kind_id_bad_status_4.NONE || unit._poison_flag || unit._blindness_flag)
      {
        string[] res = AbnormalInfoB(unit);
        for (int index = 0; index < res.Length; index++)
        {
          info.Add(res[index]);
        }
      }

      if (unit.check_condition_bst_0() == kind_id_bad_status_0.NONE && unit.check_condition_bst_4() == kind_id_bad_status_4.NONE &&
        !unit._poison_flag && !unit._blindness_flag)
      {
        info.Add(String.Empty);
      }

      return info.ToArray();
    }

    /// <summary>
    /// 状態異常その1
    /// </summary>
    string[] AbnormalInfoA(BattleUnit unit)
    {
      List<string> list = new List<string>();
      String state = String.Empty;

      // Only paralysis and sleep are named here, so a bst_0 condition with neither flag set yields
      // one empty string.
      if (unit._paralysis_flag)
      {
        state = MenuListText.GetText(13, (int)CommandNamesId.MAHI, -1);
        list.Add(state);
      }
      if (unit._sleep_flag)
      {
        state = MenuListText.GetText(13, (int)CommandNamesId.SUIMIN, -1);
        list.Add(state);
      }
      if (unit.check_condition_bst_0() == kind_id_bad_status_0.NONE)
      {
        list.Add(String.Empty);
      }
      if (list.Count <= 0)
      {
        list.Add(String.Empty);
      }

      return list.ToArray();
    }

    /// <summary>
    /// 状態異常その2
    /// </summary>
    string[] AbnormalInfoB(BattleUnit unit)
    {
      List<string> list = new List<string>();
      String state = String.Empty;

      // Names are added in a fixed order: blindness, poison, berserker, temptation, then
      // confusion.
      if (unit._blindness_flag)
      {
        state = MenuListText.GetText(13, (int)CommandNamesId.KURAYAMI, -1);
        list.Add(state);
      }

      if (unit._poison_flag)
      {
        state = MenuListText.GetText(13, (int)CommandNamesId.DOKU, -1);
        list.Add(state);
      }

      if (unit._berserker_flag)
      {
        state = MenuListText.GetText(13, (int)CommandNamesId.KYOUSENSI, -1);
        list.Add(state);
      }

      if (unit._temptation_flag)
      {
        state = MenuListText.GetText(13, (int)CommandNamesId.YUUWAKU, -1);
        list.Add(state);
      }

      if (unit._confusion_flag)
      {
        state = MenuListText.GetText(13, (int)CommandNamesId.KONRAN, -1);
        list.Add(state);
      }

      // An empty placeholder is added only when there is no bst_4 condition and neither poison nor
      // blindness. A bst_4 condition with none of the five flags set still ends with one empty
      // entry from the count check below.
      if (unit.check_condition_bst_4() == kind_id_bad_status_4.NONE)
      {
        if (!unit._poison_flag && !unit._blindness_flag)
        {
          list.Add(String.Empty);
        }
      }
      if (list.Count <= 0)
      {
        list.Add(String.Empty);
      }

      return list.ToArray();
    }

    /// <summary>
    /// 状態異常名のテキストID
    /// </summary>
    enum CommandNamesId
    {
      /// <summary>
      /// The ids run consecutively from 305, so MAHI is 311.
      /// </summary>
      KYOUSENSI = 305,
      YUUWAKU,
      KONRAN,
      DOKU,
      KURAYAMI,
      SUIMIN,
      MAHI,
    }
  }
}
