/*
 * Holds per-unit battle state: the two units in a fusion spell, the exclusive magic-shield flags
 * with their dodge roll, the eight-slot learned skill and spell lists with growth-point math and
 * the commander AI's attack choice, and two clamped value structs for stats and HP or AL.
 * magic_shield reaches into GameCore.m_battle through _unit_id, so _unit_id must be set before a
 * shield setter turns a flag on. The AI pickers filter the slots into candidates and fall back to
 * a basic attack or spell when none remain. Otherwise they draw a weighted random index into the
 * candidates sorted by cost. param keeps a reserved debuff apart from the active one until
 * fall_value_apply is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleLogic;
using DataStruct.Skill;
using DataStruct.Item;

/// <summary>
/// Names one participant of a fusion spell: the unit id and the spell color it contributes.
/// </summary>
public class spell_fusion_unit_info
{
  public int _unit_id;       //融合魔法を使うユニットのid
  public spell_id_color _use_spell;  //融合魔法を使うユニットが使う魔法id
  /// <summary>
  /// Leaves _unit_id at 0 and the enum at its default value; call clear to get the -1 and NONE
  /// empty marker.
  /// </summary>
  public spell_fusion_unit_info()
  {
  }
  public void clear()
  {
    _unit_id = -1;
    _use_spell = spell_id_color.NONE;
  }
}

/// <summary>
/// Both participant objects are created once here and reset in place by clear, so references to
/// them stay valid across clears.
/// </summary>
public class spell_fusion_skill_info
{
  public spell_fusion_unit_info _main_unit = new spell_fusion_unit_info(); //融合魔法の使い手はどちらか
  public spell_fusion_unit_info _sub_unit = new spell_fusion_unit_info(); //上に対して
  public spell_fusion_skill_info()
  {

  }
  public void clear()
  {
    _main_unit.clear();
    _sub_unit.clear();
  }
}

namespace BattleLogic
{
  /// <summary>
  /// Tracks which shield a unit has active. Through the setters at most one of the five flags
  /// cleared by all_off is on at a time, and _maou_no_tate, while set, blocks every other setter.
  /// </summary>
  public class magic_shield
  {
    public int _unit_id;
    /// <summary>
    /// Becomes OVER_WRITE_MS when dancing_leaf, genjitsu or water_pole is switched on while it is
    /// EQUIP_OK, OVER_WRITE_MS or ON; left unchanged when NONE.
    /// </summary>
    public kind_id_shin_mahou_tate _shin_mahou_tate_state;
    public bool _maou_no_tate;
    public bool _dancing_leaf;
    public bool _genjitsu;
    public bool _water_pole;
    public bool _self_burning;
    public bool _freeze_barrier;

    /// <summary>
    /// Clears the five regular flags; _maou_no_tate and the state stay as they are, so the
    /// maou_no_tate setter is the only place that clears _maou_no_tate.
    /// </summary>
    public void all_off()
    {
      _dancing_leaf = false;
      _genjitsu = false;
      _water_pole = false;
      _self_burning = false;
      _freeze_barrier = false;
    }
    /// <summary>
    /// Setting this clears the other five flags first, so turning it on leaves it the only active
    /// shield, and setting it false turns every shield off.
    /// </summary>
    public bool maou_no_tate
    {
      get { return (_maou_no_tate); }
      set
      {
        all_off();
        _maou_no_tate = value;
      }
    }
    public bool dancing_leaf
    {
      get { return (_dancing_leaf); }
      // Ignored while _maou_no_tate is on. Turning on first changes the unit's heal chisou to
      // SOURYU through the global unit table, so _unit_id must be a valid index there.
      set
      {
        if (_maou_no_tate)
          return;

        if (value)
        {
          GameCore.m_battle._unit_all_mng[_unit_id]._heal_chisou.change_heal_chisou(kind_id_chisou.SOURYU, kind_id_item_armor.ZERO);

          // Both paths end with only _dancing_leaf on; the switch only decides whether the state
          // becomes OVER_WRITE_MS. A state not listed falls through to the plain path.
          switch (_shin_mahou_tate_state)
          {
            case kind_id_shin_mahou_tate.EQUIP_OK:
            case kind_id_shin_mahou_tate.OVER_WRITE_MS:
            case kind_id_shin_mahou_tate.ON:
              // オーバーライト
              _shin_mahou_tate_state = kind_id_shin_mahou_tate.OVER_WRITE_MS;
              all_off();
              _dancing_leaf = true; return;
            case kind_id_shin_mahou_tate.NONE:
              break;
          }
        }
        all_off();
        _dancing_leaf = value;
      }
    }
    public bool genjitsu
    {
      get { return (_genjitsu); }
      // Same pattern as dancing_leaf, except turning on calls reset_by_skill on the heal chisou
      // instead of changing it.
      set
      {
        if (_maou_no_tate)
          return;

        if (value)
        {
          GameCore.m_battle._unit_all_mng[_unit_id]._heal_chisou.reset_by_skill();
          switch (_shin_mahou_tate_state)
          {
            case kind_id_shin_mahou_tate.EQUIP_OK:
            case kind_id_shin_mahou_tate.OVER_WRITE_MS:
            case kind_id_shin_mahou_tate.ON:
              // オーバーライト
              _shin_mahou_tate_state = kind_id_shin_mahou_tate.OVER_WRITE_MS;
              all_off();
              _genjitsu = true; return;
            case kind_id_shin_mahou_tate.NONE:
              break;
          }
        }
        all_off();
        _genjitsu = value;
      }
    }
    public bool water_pole
    {
      get { return (_water_pole); }
      // Same pattern as dancing_leaf, with GENBU passed as the heal chisou.
      set
      {
        if (_maou_no_tate)
          return;

        if (value)
        {
          GameCore.m_battle._unit_all_mng[_unit_id]._heal_chisou.change_heal_chisou(kind_id_chisou.GENBU, kind_id_item_armor.ZERO);
          switch (_shin_mahou_tate_state)
          {
            case kind_id_shin_mahou_tate.EQUIP_OK:
            case kind_id_shin_mahou_tate.OVER_WRITE_MS:
            case kind_id_shin_mahou_tate.ON:
              // オーバーライト
              _shin_mahou_tate_state = kind_id_shin_mahou_tate.OVER_WRITE_MS;
              all_off();
              _water_pole = true; return;
            case kind_id_shin_mahou_tate.NONE:
              break;
          }
        }
        all_off();
        _water_pole = value;
      }
    }
    public bool self_burning
    {
      get { return (_self_burning); }
      // Turning on resets the heal chisou but, unlike the three setters above, never touches
      // _shin_mahou_tate_state.
      set
      {
        if (_maou_no_tate)
          return;

        if (value)
        {
          GameCore.m_battle._unit_all_mng[_unit_id]._heal_chisou.reset_by_skill();
        }
        all_off();
        _self_burning = value;
      }
    }
    public bool freeze_barrier
    {
      get { return (_freeze_barrier); }
      // Only the maou_no_tate block and exclusivity apply here; there is no heal chisou call and
      // no state change.
      set
      {
        if (_maou_no_tate)
          return;

        all_off();
        _freeze_barrier = value;
      }
    }

    /// <summary>
    /// Checks the flags in a fixed priority order, maou_no_tate first, and returns the matching
    /// skill id, or -1 when none is on.
    /// </summary>
    public int get_magic_shield_skill_id()
    {
      if (_maou_no_tate)
        return (219);
      if (_dancing_leaf)
        return (172);
      if (_water_pole)
        return (194);
      if (_genjitsu)
        return (204);
      if (_self_burning)
        return (179);
      if (_freeze_barrier)
        return (230);
      return (-1);
    }

    /// <summary>
    /// Decides whether the active shield dodges an attack of attr. rand is drawn once up front,
    /// even on paths that never use it, and success means rand is below judge_value; each roll is
    /// logged to the skill debug monitor.
    /// </summary>
    public bool dodge_judge(attack_attribute attr)
    {
      debug_monitor d_mon = GameCore.m_battle._dm_skill;

      int rand = Sys.Rand(0, 100);
      int judge_value = 0;
      bool dodge_success = false;
      //魔王の盾
      if (maou_no_tate)
      {
        // Threshold 20, checked before any other shield and regardless of the attack attribute.
        judge_value = 20;
        d_mon.write("       回避率   : " + judge_value + " ％");
        d_mon.write("       判定値   : " + rand);
        dodge_success = (rand < judge_value);
        d_mon.write("       回避   : " + (dodge_success ? "成功" : "失敗"));
        return (dodge_success);
      }

      //現実の盾
      if (genjitsu)
      {
        // With the state ON this shield dodges outright without rolling; otherwise it rolls
        // against 25 for any attribute.
        if (_shin_mahou_tate_state == kind_id_shin_mahou_tate.ON)
          return (true);
        judge_value = 25;
        d_mon.write("       回避率   : " + judge_value + " ％");
        d_mon.write("       判定値   : " + rand);
        dodge_success = (rand < judge_value);
        d_mon.write("       回避   : " + (dodge_success ? "成功" : "失敗"));
        return (dodge_success);
      }


      // && binds tighter than ||, so this reads (dancing_leaf on field 1) or (water_pole on field
      // 4). On any other field these two shields, like self_burning and freeze_barrier, never
      // dodge.
      if (dancing_leaf && BattleWork.current_chisou_chi_id == 1 ||
          water_pole && BattleWork.current_chisou_chi_id == 4)
      {
        d_mon.write("       地相一致のため、判定に移ります。");
        //物理攻撃防御
        if (_shin_mahou_tate_state == kind_id_shin_mahou_tate.ON)
          return (true);
        // The ON check above comes first, so with state ON even a non-physical attack is dodged;
        // otherwise only physical attacks roll, against 50.
        if (!attr.is_physical())
        {
          d_mon.write("       魔法盾が発動する属性ではありません。");
          return (false);
        }
        judge_value = 50;
        d_mon.write("       回避率   : " + judge_value + " ％");
        d_mon.write("       判定値   : " + rand);
        dodge_success = (rand < judge_value);
        d_mon.write("       回避   : " + (dodge_success ? "成功" : "失敗"));
        return (dodge_success);
      }
      {
        return (false);
      }
    }
  }

  /// <summary>
  /// Empty slots may sit between filled ones, so each loop here scans all eight and skips -1.
  /// </summary>
  public class skill_equip
  {
    //番号が-1は、空白を表しています。
    //技は８つまで
    public int[] _idx = new int[8];

    public skill_equip()
    {
    }
    /// <summary>
    /// Copies the first eight entries into _idx, so skill_list must hold at least eight, and later
    /// changes to skill_list do not reach _idx.
    /// </summary>
    public void setup(ref int[] skill_list)
    {
      //ウデマエDataをコピー
      for (int i = 0; i < 8; i++)
        _idx[i] = skill_list[i];
    }
    /// <summary>
    /// True when at least one slot is free, which is the condition for lean to store anything.
    /// </summary>
    public bool has_null()
    {
      for (int i = 0; i < 8; i++)
      {
        if (_idx[i] == -1)
          return true;
      }
      return false;
    }
    //もしかすると、idxが連番にならない時があるかも？
    public bool is_empty()
    {
      for (int i = 0; i < 8; i++)
      {
        if (_idx[i] != -1)
        {
          return false;
        }
      }
      return true;
    }

    public bool find(int skill_id)
    {
      for (int i = 0; i < 8; i++)
      {
        if (_idx[i] == skill_id)
          return true;

      }
      return false;
    }
    /// <summary>
    /// Writes into the first empty slot. With no empty slot the id is dropped silently, and an id
    /// already present is stored again.
    /// </summary>
    public void lean(int skill_id)
    {
      for (int i = 0; i < 8; i++)
      {
        if (_idx[i] == -1)
        {
          _idx[i] = skill_id;
          break;
        }
      }//for
    }
    /// <summary>
    /// Subtracts the cost of the learned set, where the costliest skill counts three times and the
    /// rest once. Example: costs 2, 5 and 3 give 5*3 + 10 - 5 = 20, so unit_wp 30 returns 10.
    /// </summary>
    public int get_grow_value(int unit_wp)
    {
      int skill_id = -1;

      int used_wp = 0;
      int used_max_wp = -1;
      int used_sum_wp = 0;
      for (int i = 0; i < 8; i++)
      {
        skill_id = _idx[i];
        if (skill_id == -1)
          continue;
        used_wp = DataTable.skill_player_table[skill_id]._use_wp;
        used_max_wp = Mathf.Max(used_max_wp, used_wp); //最も消費が大きい技
        used_sum_wp += used_wp;                        //覚えている技の消費の合計

      }
      return (unit_wp - (used_max_wp * 3 + used_sum_wp - used_max_wp));
    }
    /// <summary>
    /// Keeps a slot skill when its execution level equals use_weapon_kind or is 8, the unit allows
    /// it and its item is not lost; the result follows slot order.
    /// </summary>
    public List<int> get_can_act_skill(int use_weapon_kind, BattleUnit unit)
    {
      List<int> ret = new List<int>();
      for (int i = 0; i < 8; i++)
      {
        int skill_id = _idx[i];
        if (skill_id == -1)
          continue;
        skill_player _skill = DataTable.skill_player_table[skill_id];
        if (_skill._usable_execution_level_id == use_weapon_kind || _skill._usable_execution_level_id == 8)
        {
          if (unit.can_use_skill_by_skill_id(skill_id))
          {
            //アイテムを失っていなければOK
            if (!_skill._item_lost)
              ret.Add(skill_id);
          }
        }
      }
      return (ret);
    }
    /// <summary>
    /// Candidates come from the slots, from the weapon's unique skills and, with _reoneed_flag,
    /// from ids 213 to 215. Each candidate is logged OK or NG on the target debug monitor.
    /// </summary>
    public int get_commander_ai_skill(int use_weapon_id, BattleUnit unit)
    {
      List<int> un_list = new List<int>();
      List<int> wp_list = new List<int>();

      debug_monitor d_mon = GameCore.m_battle._dm_target;

      kind_id_item_kind equip_kind_id;
      skill_player _skill_data;

      d_mon.write("     威力攻撃 技選択");
      // Weapon 83 bypasses all selection: skill 167 if the unit can use it, otherwise 0.
      if (use_weapon_id == 83)
      {
        if (unit.can_use_skill_by_skill_id(167))
          return (167);
        else
          return (0);//標準矛
      }
      // Ids that is_out places outside 8 to 78 get kind ZERO without a search_weapon call. The
      // ZERO kind also skips the unique-skill block below.
      if (PrivaRia.Math.is_out(use_weapon_id, 8, 78)) //物理武器でなければ
      {
        equip_kind_id = kind_id_item_kind.ZERO;
      }
      else
      {
        var weapon = DataTable.search_weapon(use_weapon_id);
        equip_kind_id = (kind_id_item_kind)weapon._kind_id;
      }
      // A slot skill qualifies only if it fits the weapon kind, the unit can use it, its item is
      // not lost and it deals damage.
      for (int i = 0; i < 8; i++)
      {
        int skill_id = _idx[i];
        if (skill_id == -1)
          continue;
        _skill_data = DataTable.skill_player_table[skill_id];
        d_mon.set_text("     " + MenuListText.GetText(MenuSheetType.MAGIC_PC, skill_id + 1) + " : ");
        if (_skill_data.can_use_by_item_kind_id(equip_kind_id) &&
            unit.can_use_skill_by_skill_id(skill_id) &&
            !_skill_data._item_lost &&
            _skill_data.is_damage_skill())
        {
          d_mon.add_text("OK");
          un_list.Add(skill_id);
        }
        else
        {
          d_mon.add_text("NG");
        }
        d_mon.write();
      }

      //ユニーク技
      if (equip_kind_id != 0)
      {
        // Unique skills skip the weapon-kind test and use can_use_unique_skill instead; a null
        // list adds nothing.
        var weapon = DataTable.search_weapon(use_weapon_id);
        //　ユニーク技追加処理
        wp_list = weapon.get_unique_skill();
        if (wp_list != null)
        {
          foreach (int unique_id in wp_list)
          {
            _skill_data = DataTable.skill_player_table[unique_id];
            d_mon.set_text("     " + MenuListText.GetText(MenuSheetType.MAGIC_PC, unique_id + 1) + " : ");
            if (unit.can_use_unique_skill(unique_id) &&
                !_skill_data._item_lost &&
                _skill_data.is_damage_skill())
            {
              d_mon.add_text("OK");
              un_list.Add(unique_id);
            }
            else
            {
              d_mon.add_text("NG");
            }
            d_mon.write();
          }
        }
      }

      //技喰い
      if (unit._reoneed_flag)
      {
        //capture_attack
        for (int i = 1; i < 4; i++)
        {
          // i runs from 1 to 3, so ids 213, 214 and 215 are tried, checked only by
          // can_use_skill_by_skill_id.
          int skill_id = 212 + i;
          _skill_data = DataTable.skill_player_table[skill_id];
          d_mon.set_text("     " + MenuListText.GetText(MenuSheetType.MAGIC_PC, skill_id + 1) + " : ");
          if (unit.can_use_skill_by_skill_id(skill_id))
          {
            d_mon.add_text("OK");
            un_list.Add(skill_id);
          }
          else
          {
            d_mon.add_text("NG");
          }
          d_mon.write();
        }
      }


      int cnt = un_list.Count;
      // With no candidate, falls back to the basic attack for the weapon.
      if (cnt == 0)
      {
        d_mon.write("     技候補がないため、基本技を設定します。");
        return (TinyMethods.get_basic_attack_skill_id(use_weapon_id));
      }
      // ret_idx counts the draws that are not 0 before the first 0, capped at cnt - 1. If
      // Sys.Rand(0, 2) gives 0 half the time, cnt 3 picks indexes 0, 1 and 2 with odds 1/2, 1/4
      // and 1/4.
      int ret_idx = 0;
      for (int i = 0; i < cnt; i++)
      {
        if (Sys.Rand(0, 2) == 0)
          break;
        ret_idx++;
      }
      ret_idx = Mathf.Min(ret_idx, cnt - 1);

      d_mon.push_indent();
      d_mon.write("     決定した番号 : " + ret_idx);
      // The index is drawn before sorting but applied after it, so it picks by rank in descending
      // WP cost, and the costliest candidate is the likeliest. List.Sort is unstable, so equal
      // costs have no fixed order.
      un_list.Sort((_a, _b) => DataTable.skill_player_table[_b]._use_wp.CompareTo(DataTable.skill_player_table[_a]._use_wp));

      foreach (int skl_id in un_list)
      {
        d_mon.write("     " + MenuListText.GetText(MenuSheetType.MAGIC_PC, skl_id + 1) + " : 消費WP " + DataTable.skill_player_table[skl_id]._use_wp);
      }

      return (un_list[ret_idx]);
    }
  }

  public class spell_equip
  {
    public int[] _idx = new int[8];

    public spell_equip()
    {
    }
    /// <summary>
    /// Like skill_equip.setup, this needs at least eight entries in spell_list.
    /// </summary>
    public void setup(ref int[] spell_list)
    {
      //ウデマエDataをコピー
      for (int i = 0; i < 8; i++)
        _idx[i] = spell_list[i];
    }
    public bool is_empty()
    {
      for (int i = 0; i < 8; i++)
      {
        if (_idx[i] != -1)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Exact negation of is_empty.
    /// </summary>
    public bool is_leaned_spell()
    {
      for (int i = 0; i < 8; i++)
      {
        if (_idx[i] != -1)
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Same formula as skill_equip.get_grow_value, using JP costs.
    /// </summary>
    public int get_grow_value(int unit_jp)
    {
      int skill_id = -1;

      int used_jp = 0;
      int used_max_jp = -1;
      int used_sum_jp = 0;
      for (int i = 0; i < 8; i++)
      {
        skill_id = _idx[i];
        if (skill_id == -1)
          continue;
        used_jp = DataTable.skill_player_table[skill_id]._use_jp;
        used_max_jp = Mathf.Max(used_max_jp, used_jp); //最も消費が大きい技
        used_sum_jp += used_jp;                        //覚えている技の消費の合計

      }
      return (unit_jp - (used_max_jp * 3 + used_sum_jp - used_max_jp));
    }
    /// <summary>
    /// Filters only by can_use_spell_by_skill_id, with no weapon or item check.
    /// </summary>
    public List<int> get_can_act_spell(BattleUnit unit)
    {
      List<int> ret = new List<int>();
      for (int i = 0; i < 8; i++)
      {
        int skill_id = _idx[i];
        if (skill_id == -1)
          continue;
        if (unit.can_use_spell_by_skill_id(skill_id))
        {
          ret.Add(skill_id);
        }
      }
      return (ret);
    }

    /// <summary>
    /// Requires a usable default spell for use_attr before scanning the slots. It then picks with
    /// the same weighted index as the skill picker, over a list sorted by JP cost.
    /// </summary>
    public int get_commander_ai_spell(int use_attr, BattleUnit unit)
    {
      List<int> un_list = new List<int>();
      skill_player _skill_data;

      int _default_spell_id = -1;

      debug_monitor d_mon = GameCore.m_battle._dm_target;

      d_mon.write("     威力攻撃 技選択");

      // Each case yields its default spell id only when the matching _spell_Lv field is above 0;
      // any other use_attr leaves the list empty.
      switch (use_attr)
      {
        case 9://aura_attack_black_tyuu
          if (unit._spell_Lv.chi.souryu > 0)
            un_list.Add(170);
          break;
        case 10://aura_attack_red_sou
          if (unit._spell_Lv.chi.syuchoh > 0)
            un_list.Add(177);
          break;
        case 11://aura_attack_white_rou
          if (unit._spell_Lv.chi.byakko > 0)
            un_list.Add(184);
          break;
        case 12://aura_attack_blue_dan
          if (unit._spell_Lv.chi.genbu > 0)
            un_list.Add(191);
          break;
        case 13://now_attack
          if (unit._spell_Lv.ten.sun > 0)
            un_list.Add(198);
          break;
        case 14://prediction_attack
          if (unit._spell_Lv.ten.moon > 0)
            un_list.Add(205);
          break;
      }
      //基本術を使える状態で、かつ優先術が元素術
      if (un_list.Count == 0 ||
          !unit.can_use_spell_by_skill_id(un_list[0]))
      {
        // Without a usable default the slots are never examined, and 257 is returned, the value
        // the other overload checks for.
        d_mon.write("     基本術も使えない状態なので、優先術は使えません。");
        d_mon.push_indent();
        return (257);
      }

      _default_spell_id = un_list[0];

      // The list is reused for slot candidates, so the default id is saved first.
      un_list.Clear();


      for (int i = 0; i < 8; i++)
      {
        int skill_id = _idx[i];
        if (skill_id == -1)
          continue;
        _skill_data = DataTable.skill_player_table[skill_id];
        d_mon.set_text("     " + MenuListText.GetText(MenuSheetType.MAGIC_PC, skill_id + 1) + " : ");
        if (unit.can_use_spell_by_skill_id(skill_id) &&
            _skill_data.is_damage_skill())
        {
          d_mon.add_text("OK");
          un_list.Add(skill_id);
        }
        else
        {
          d_mon.add_text("NG");
        }
        d_mon.write();
      }
      int cnt = un_list.Count;
      if (cnt == 0)
      {
        d_mon.write("     技候補がないため、基本術を使用します。");
        return (_default_spell_id);
      }
      int ret_idx = 0;
      for (int i = 0; i < cnt; i++)
      {
        if (Sys.Rand(0, 2) == 0)
          break;
        ret_idx++;
      }
      ret_idx = Mathf.Min(ret_idx, cnt - 1);

      d_mon.push_indent();
      d_mon.write("     決定した番号 : " + ret_idx);
      un_list.Sort((_a, _b) => DataTable.skill_player_table[_b]._use_jp.CompareTo(DataTable.skill_player_table[_a]._use_jp));

      foreach (int skl_id in un_list)
      {
        d_mon.write("     " + MenuListText.GetText(MenuSheetType.MAGIC_PC, skl_id + 1) + " : 消費JP " + DataTable.skill_player_table[skl_id]._use_jp);
      }
      return (un_list[ret_idx]);
    }


    /// <summary>
    /// The default comes from get_random_basic_spell; a result of 257 ends the choice at once
    /// without scanning the slots.
    /// </summary>
    public int get_commander_ai_spell(BattleUnit unit)
    {
      List<int> un_list = new List<int>();
      skill_player _skill_data;

      debug_monitor d_mon = GameCore.m_battle._dm_target;

      //元素魔法候補がいない場合の攻撃する基本的な元素魔法がかえる
      int _default_spell_id = unit.get_random_basic_spell();

      //基本術が見つからなかった場合は、防御する
      if (_default_spell_id == 257)
      {
        d_mon.write("     技候補がないため、防御します。");
        return (_default_spell_id);
      }

      d_mon.write("     威力攻撃 技選択");


      for (int i = 0; i < 8; i++)
      {
        int skill_id = _idx[i];
        if (skill_id == -1)
          continue;
        _skill_data = DataTable.skill_player_table[skill_id];
        d_mon.set_text("     " + MenuListText.GetText(MenuSheetType.MAGIC_PC, skill_id + 1) + " : ");
        if (unit.can_use_spell_by_skill_id(skill_id) &&
            _skill_data.is_damage_skill())
        {
          d_mon.add_text("OK");
          un_list.Add(skill_id);
        }
        else
        {
          d_mon.add_text("NG");
        }
        d_mon.write();
      }
      int cnt = un_list.Count;
      if (cnt == 0)
      {
        d_mon.write("     技候補がないため、基本術を使用します。");
        return (_default_spell_id);
      }
      // Same weighted pick as in get_commander_ai_skill, applied after sorting by JP cost.
      int ret_idx = 0;
      for (int i = 0; i < cnt; i++)
      {
        if (Sys.Rand(0, 2) == 0)
          break;
        ret_idx++;
      }
      ret_idx = Mathf.Min(ret_idx, cnt - 1);

      d_mon.push_indent();
      d_mon.write("     決定した番号 : " + ret_idx);
      un_list.Sort((_a, _b) => DataTable.skill_player_table[_b]._use_jp.CompareTo(DataTable.skill_player_table[_a]._use_jp));

      foreach (int skl_id in un_list)
      {
        d_mon.write("     " + MenuListText.GetText(MenuSheetType.MAGIC_PC, skl_id + 1) + " : 消費JP " + DataTable.skill_player_table[skl_id]._use_jp);
      }
      return (un_list[ret_idx]);
    }

    public kind_id_use_exec_level get_basic_spell_exec_level_id()
    {
      //まったく魔法をならっていない場合は ZERO を返す
      bool empty = _idx.Any(it => it != -1) == false;
      // Returns ZERO only when every slot is -1. Otherwise the level is read from slot 0 alone, so
      // slot 0 must be filled whenever any slot is.
      if (empty)
      {
        return (kind_id_use_exec_level.ZERO);
      }
      skill_player _skill_data = DataTable.skill_player_table[_idx[0]];
      return ((kind_id_use_exec_level)_skill_data._usable_execution_level_id);
    }

    //指定した属性の物が存在するかどうか
    public bool is_lean_spell_kind_by_use_exec_id(kind_id_use_exec_level attr_id)
    {
      // ZERO is what get_basic_spell_exec_level_id returns for no learned spells, and it is
      // answered false without a scan.
      if (attr_id == kind_id_use_exec_level.ZERO)
      {
        return (false);
      }

      skill_player _skill_data;
      for (int i = 0; i < 8; i++)
      {
        int skill_id = _idx[i];
        if (skill_id == -1)
          continue;
        _skill_data = DataTable.skill_player_table[skill_id];
        if (_skill_data._usable_execution_level_id == (int)attr_id)
        {
          return (true);
        }
      }
      return (false);
    }

    /// <summary>
    /// Returns a code for the first slot whose kind is 9 to 12: 9 gives 3, 10 gives 2, 11 gives 0
    /// and 12 gives 1. Other kinds are skipped, and -1 means none was found.
    /// </summary>
    public int get_chi_skill_kind()
    {
      for (int i = 0; i < 8; i++)
      {
        if (_idx[i] == -1)
          continue;
        int h_skill_id = _idx[i];
        int h_kind_id = DataTable.skill_player_table[h_skill_id]._kind_id;

        switch (h_kind_id)
        {
          case 9:
            return (3);
          case 10:
            return (2);
          case 11:
            return (0);
          case 12:
            return (1);
        }
      }
      return (-1);
    }

    /// <summary>
    /// Same search for kinds 13 and 14, returning 4 and 5; -1 when neither is present.
    /// </summary>
    public int get_ten_skill_kind()
    {
      for (int i = 0; i < 8; i++)
      {
        if (_idx[i] == -1)
          continue;
        int h_skill_id = _idx[i];
        int h_kind_id = DataTable.skill_player_table[h_skill_id]._kind_id;
        switch (h_kind_id)
        {
          case 13:
            return (4);
          case 14:
            return (5);
        }
      }
      return (-1);
    }
  }


  /// <summary>
  /// As a struct it is copied on assignment, so these methods change only the instance they are
  /// called on.
  /// </summary>
  public struct param
  {
    public int _base_value;
    public int _bonus_value;

    //一時的な補正値
    public int _rise_value;
    /// <summary>
    /// The active debuff, written only by fall_value_apply and correction_reset.
    /// </summary>
    public int _fall_value;

    //予約済みのデバフ
    public int _fall_value_reserved;
    public void base_value_set(int value)
    {
      _base_value = value;
    }
    public void rise_value_addtion(int value)
    {
      _rise_value += value;
    }
    /// <summary>
    /// Only reserves the value; get is unaffected until fall_value_apply copies it over.
    /// </summary>
    public void fall_value_set(int value)
    {
      _fall_value_reserved = value;
    }
    /// <summary>
    /// Adds to the bonus instead of replacing it, so repeated calls accumulate.
    /// </summary>
    public void bonus_value_set(int value)
    {
      _bonus_value += value;
    }
    ///<summary>値を精算する</summary>
    public void fall_value_apply()
    {
      // Replaces rather than adds, and the reserved value is kept, so applying twice gives the
      // same debuff.
      _fall_value = _fall_value_reserved;
    }
    ///<summary>補正値を全て０にする</summary>
    public void correction_reset()
    {
      // _fall_value_reserved survives this reset, so a later fall_value_apply brings the debuff
      // back.
      _rise_value = _fall_value = 0;
    }
    ///<summary>補正値が徐々に減少する処理  × 0.75</summary>
    public void correction_attenuate()
    {
      // Integer division truncates, so 10 becomes 7 and 1 becomes 0; _fall_value is not
      // attenuated.
      _rise_value *= 3;
      _rise_value /= 4;
    }
    public int get()
    {
      // Example: base 40, bonus 5, rise 10 and fall 20 give 35; a raw sum of 120 reads as 99 and a
      // negative sum as 0.
      return (Mathf.Clamp(_base_value + _bonus_value + _rise_value - _fall_value, 0, 99));
    }
  }

  ///<summary>
  /// 味方はステータスを３倍した最大値を取る
  /// 現在は固定値の３
  ///</summary>
  public struct point
  {
    //HPかAL
    private int _max_value;
    /// <summary>
    /// damage, heal and change keep this within 0 and _max_value. current_value_set and
    /// max_value_set store without clamping, so lowering the max leaves the current as it is.
    /// </summary>
    private int _current_value;

    ///<summary>ダメージ、消費によるHPかALの減少</summary>
    public void damage(int value)
    {
      // Floors at 0, so overkill damage stops at zero.
      _current_value = Mathf.Max(_current_value - value, 0);
    }
    public void force_zero()
    {
      _current_value = 0;
    }
    ///<summary>回復効果によるHPかALの増大</summary>
    public void heal(int value)
    {
      _current_value = Mathf.Min(_current_value + value, _max_value);
    }
    public void all_heal()
    {
      _current_value = _max_value;
    }
    public void change(int value)
    {
      // Clamps both ways: with current 30 and max 50, +40 gives 50 and -40 gives 0.
      _current_value = Mathf.Max(Mathf.Min(_current_value + value, _max_value), 0);
    }
    public bool is_zero()
    {
      // True only at exactly 0, the floor that damage, change and force_zero reach.
      return (_current_value == 0);
    }
    public void max_value_set(int max)
    {
      _max_value = max;
    }
    public void current_value_set(int current)
    {
      _current_value = current;
    }
    public int current_value_get()
    {
      return (_current_value);
    }
    public int max_value_get()
    {
      return (_max_value);
    }
  }
}
