/*
 * Rolls whether a unit learns a skill during battle, and supplies hit-value formulas per weapon
 * type. The skill, unique-skill, mikiri and formation judge methods each look up a candidate list
 * in DataTable and skip entries that are already owned, counter skills or otherwise excluded. Each
 * remaining entry goes to calc_hirameki, and the judge returns on the first success. calc_hirameki
 * reads the shared BattleWork.hirameki_count, refuses every roll once it reaches 8, and shrinks
 * the chance as it grows; in this code only hirameki_judge and hirameki_judge_only_unique
 * increment it. Debug text goes to BattleWork.dm_hirameki, and hit_calc keeps no state.
 */
namespace BattleLogic {
  /// <summary>
  /// 閃きの計算を行うクラス.
  /// </summary>
  public class HiramekiCalc {
    // ビュー計算テーブル.
    private static readonly int[,] calc_table = new int[2, 21] {
    // -10    -9    -8    -7    -6    -5    -4    -3    -2    -1     0     1     2     3     4     5     6     7     8     9    10
      {50   ,47   ,46   ,44   ,42   ,39   ,37   ,34   ,31   ,28   ,25   ,21   ,18   ,15   ,12   ,9    ,6    ,4    ,2    ,1    , 0}   , // 老師KING & JP0クリア時.
      {40   ,39   ,39   ,37   ,36   ,34   ,31   ,29   ,26   ,23   ,20   ,16   ,13   ,10   , 8   ,5    ,3    ,1    , 0   , 0   , 0}   , // 上記以外.
    };

    public HiramekiCalc() {
    }

    /// <summary>
    /// 閃きチェック.
    /// </summary>
    /// <param name="has_hirameki_tekisei">閃き適正の有無</param>
    /// <param name="waza_king_or_jp_0">老師KINGフラグ</param>
    /// <param name="hirameki_difficulty">閃き難易度</param>
    /// <param name="monster_hirameki_lv">モンスター閃きレベル</param>
    /// <returns>閃いたらtrue</returns>
    public bool calc_hirameki(bool has_hirameki_tekisei, bool waza_king_or_jp_0, int hirameki_difficulty, int monster_hirameki_lv) {
      debug_monitor dm = BattleWork.dm_hirameki;

      // モンスター閃き判定.
      if(BattleWork.hirameki_count >= 8) {
        dm.write("      既に、閃き上限数 8 に達しています!!");
        return false;
      }

      // 算出に使う閃き難易度の計算＆クランプ.
      int calc_difficulty = UnityEngine.Mathf.Clamp((hirameki_difficulty - monster_hirameki_lv), -10, 10) + 10;

      // Row 0 holds the larger values and is chosen when the flag is set; every other call uses
      // row 1.
      int table_code = (waza_king_or_jp_0) ? 0 : 1;
      // 算出値 = テーブル値 * (8 -   宙学習数) / 8.
      int calc_hassei_data = calc_table[table_code, calc_difficulty] * (8 - BattleWork.hirameki_count) / 8 - 1;
      dm.write("      閃き係数(算出値)　　   : " + (calc_hassei_data + 1)); // 見た目は係数は難易度表記の-1した値に+1して表記する.

      // 閃かない.
      if(calc_hassei_data == -1) {
        dm.write("      この技を閃くには、まだ早い");
        return false;
      }

      // 適正チェック.
      if(!has_hirameki_tekisei) {
        // Without aptitude the threshold drops to 0, so success needs a draw of exactly 0; the log
        // shows it as 1 to match the +1 display above.
        calc_hassei_data = 0;
        dm.write("      ・・・ですが、適正がないため 1 扱いします。");
      }

      // 乱数生成.
      int rand = Sys.Rand(0, 256);

      // Success is inclusive, so a threshold of 6 passes on any draw from 0 through 6.
      bool result = (calc_hassei_data >= rand);

      // 結果表示.
      dm.write("      判定値(0 ~ 255 乱数)　 : " + rand);
      dm.write("      判定　　　 　　　　　 : " + ((result == true) ? "閃き 成功!!" : "閃き 失敗..."));

      return result;
    }

    /// <summary>
    /// 閃きの判定とセット（宙以外）
    /// </summary>
    /// <param name="skill_id"></param>
    /// <param name="unit"></param>
    /// <param name="monster_hirameki_level"></param>
    /// <returns></returns>
    public int hirameki_judge(int skill_id, int use_act_table_id, BattleUnit unit, int monster_hirameki_level) {
      // A use_act_table_id of -1 ends the call before anything is logged; any other value is later
      // used to index the unit's weapon array for unique skills.
      if(use_act_table_id == -1) {
        return -1;
      }

      debug_monitor dm = BattleWork.dm_hirameki;

      DataStruct.Skill.skill_hirameki_hasei_data skill_hasei_data = DataTable.search_hirameki_hasei(skill_id);

      if(skill_hasei_data == null) {
        dm.write("     この技は、何も閃かない技です。");
        return -1;
      }

      int hirameki_level = unit._hirameki_Lv;
      dm.set_font_col(UnityEngine.Color.yellow);
      dm.write("     閃きタイプ " + hirameki_level);
      dm.set_font_col(UnityEngine.Color.white);

      // Up to 20 entries are scanned in table order, so earlier entries are tried first and can
      // take the learn before later ones roll. hirameki_count only changes on success, so all
      // rolls in one call use the same count.
      for(int count = 0; count < 20; count++) {
        dm.push_indent();

        DataStruct.Skill.skill_hirameki_data hirameki_data = skill_hasei_data._skill_hirameki_data[count];

        int check_skill_id = hirameki_data._id;
        // An id of -1 ends the list, and nothing after it is read.
        if(check_skill_id == -1) {
          return -1;
        }

        // 既に持っている.
        if(unit._skill_equip.find(check_skill_id)) {
          continue;
        }
        // 皆伝持ってるならパス.
        if(GameCore.m_partyWork.has_gokui(check_skill_id)) {
          continue;
        }

        DataStruct.Skill.skill_player skill_player = DataTable.skill_player_table[check_skill_id];
        // カウンター技の可能性あるので見たくもない.
        if(skill_player._counter_skill_flag && skill_id != 46) {
          continue;
        }

        // 特技飯だったら戦闘中判定しない.
        if(check_skill_id == (int)e_skill_id.TOKUGI_GOHAN) {
          continue;
        }

        // 固有スキルなら、使用武器に固有スキルがあるか
        if(skill_player._weapon_unique_skill_flag) {
          DataStruct.Item.item_weapon_data weapon_data = unit._weapon_manager._weapon[use_act_table_id];
          // The weapon's unique-skill fields are compared after subtracting 1, so they hold the
          // skill id plus one. A field of 0 becomes -1 and matches no candidate, because -1 ids
          // have already ended the loop.
          if(check_skill_id != weapon_data._unique_skill_0 - 1 && check_skill_id != weapon_data._unique_skill_1 - 1) {
            continue;
          }
        }

        dm.write("     判定技 : " + BattleSkillDataTable.BattleSkillTable[check_skill_id]._skillName);

        // The aptitude array is indexed by the unit's level minus 1, so _hirameki_Lv must be at
        // least 1 and within the array's length.
        bool has_hirameki_tekisei = DataTable.skill_hirameki_type_data_table[check_skill_id]._type[hirameki_level - 1];

        dm.write("      適正 : " + (has_hirameki_tekisei ? "あり" : "なし"));

        // The row-0 flag is true when the unit's _use_wp_reduce_flag is set or its max_jp is 0;
        // the non-short-circuit | evaluates both sides.
        bool result = calc_hirameki(has_hirameki_tekisei, (unit._use_wp_reduce_flag | unit.max_jp == 0), hirameki_data._difficulty, monster_hirameki_level);

        if(result) {
          dm.push_indent();
          dm.write("     " + BattleSkillDataTable.BattleSkillTable[check_skill_id]._skillName + "を、閃いた!!");
          dm.push_indent();
          // The learn is counted and hirameki_count raised before the skill is stored, so every
          // later roll in this battle uses the reduced scale.
          HeroStats.SkillLearnCount(); // ネタバレ防止のための技習得カウント処理.
          // 回数カウントアップ.
          ++BattleWork.hirameki_count;

          // 固有スキルだったら挿さない.
          if(skill_player._weapon_unique_skill_flag) {
            // Unique skills are recorded only as a flag in the party work array and are not added
            // to the unit's equipped skills; other skills go through _skill_equip.lean.
            GameCore.m_battle._party_work._waza_flag[check_skill_id] = true;
          }
          else {
            unit._skill_equip.lean(check_skill_id);
          }

          return check_skill_id;
        }
      }

      // Reached when all 20 entries were scanned without a success and none of them was a -1
      // terminator.
      return -1;
    }

    /// <summary>
    /// 閃きの判定とセット（宙以外）固有スキルのみ対象
    /// </summary>
    /// <param name="skill_id">閃くスキルid</param>
    /// <param name="use_act_table_id">使用武器</param>
    /// <param name="unit">ユニット</param>
    /// <param name="monster_hirameki_level">モンスター閃きレベル</param>
    /// <returns></returns>
    public int hirameki_judge_only_unique(int skill_id, int use_act_table_id, BattleUnit unit, int monster_hirameki_level) {
      // Same guard and lookup as hirameki_judge, but only weapon unique skills pass the filters
      // below.
      if(use_act_table_id == -1) {
        return -1;
      }

      debug_monitor dm = BattleWork.dm_hirameki;

      DataStruct.Skill.skill_hirameki_hasei_data skill_hasei_data = DataTable.search_hirameki_hasei(skill_id);

      if(skill_hasei_data == null) {
        dm.write("     この技は、何も閃かない技です。");
        return -1;
      }

      int hirameki_level = unit._hirameki_Lv;
      dm.set_font_col(UnityEngine.Color.yellow);
      dm.write("     閃きタイプ " + hirameki_level);
      dm.set_font_col(UnityEngine.Color.white);

      for(int count = 0; count < 20; count++) {
        dm.push_indent();

        DataStruct.Skill.skill_hirameki_data hirameki_data = skill_hasei_data._skill_hirameki_data[count];

        int check_skill_id = hirameki_data._id;
        if(check_skill_id == -1) {
          return -1;
        }

        DataStruct.Skill.skill_player skill_player = DataTable.skill_player_table[check_skill_id];

        // 固有スキルでなかったらスキップ
        if(!skill_player._weapon_unique_skill_flag) {
          continue;
        }

        // 既に持っている.
        if(unit._skill_equip.find(check_skill_id)) {
          continue;
        }
        // 皆伝持ってるならパス.
        if(GameCore.m_partyWork.has_gokui(check_skill_id)) {
          continue;
        }

        // カウンター技はスキップ
        if(skill_player._counter_skill_flag) {
          // Unlike hirameki_judge, counter skills are skipped here no matter which skill id
          // triggered the call.
          continue;
        }

        // 特技飯だったらスキップ
        if(check_skill_id == (int)e_skill_id.TOKUGI_GOHAN) {
          continue;
        }

        DataStruct.Item.item_weapon_data weapon_data = unit._weapon_manager._weapon[use_act_table_id];
        // Only the unique skills of the weapon at use_act_table_id qualify, using the same
        // plus-one encoding as in hirameki_judge.
        if(check_skill_id != weapon_data._unique_skill_0 - 1 && check_skill_id != weapon_data._unique_skill_1 - 1) {
          continue;
        }

        dm.write("     判定技 : " + BattleSkillDataTable.BattleSkillTable[check_skill_id]._skillName);

        bool has_hirameki_tekisei = DataTable.skill_hirameki_type_data_table[check_skill_id]._type[hirameki_level - 1];

        dm.write("      適正 : " + (has_hirameki_tekisei ? "あり" : "なし"));

        bool result = calc_hirameki(has_hirameki_tekisei, (unit._use_wp_reduce_flag | unit.max_jp == 0), hirameki_data._difficulty, monster_hirameki_level);

        if(result) {
          dm.push_indent();
          dm.write("     " + BattleSkillDataTable.BattleSkillTable[check_skill_id]._skillName + "を、閃いた!!");
          dm.push_indent();
          HeroStats.SkillLearnCount(); // ネタバレ防止のための技習得カウント処理.
          // 回数カウントアップ.
          ++BattleWork.hirameki_count;

          // 固有スキルだったら挿さない.
          if(skill_player._weapon_unique_skill_flag) {
            // Every entry reaching this point passed the unique-skill filter, so the skill is
            // stored as a party flag.
            GameCore.m_battle._party_work._waza_flag[check_skill_id] = true;
          }
          else {
            unit._skill_equip.lean(check_skill_id);
          }

          return check_skill_id;
        }
      }

      return -1;
    }

    /// <summary>
    /// 見切り判定とセット
    /// </summary>
    /// <param name="skill_id">見切り対象skillID</param>
    /// <param name="unit">ユニット</param>
    /// <param name="monster_hirameki_level">見切りを閃く</param>
    /// <returns>閃いた見切りID</returns>
    public int mikiri_judge(int skill_id, BattleUnit unit, int monster_hirameki_level) {
      // Uses only the first matching mikiri entry for the skill, so it rolls at most once per
      // call.
      debug_monitor dm = BattleWork.dm_hirameki;

      // 見切り対象技から見切り習得技ID検索.
      DataStruct.Skill.skill_mikiri_data mikiri_data = DataTable.search_mikiri(skill_id);

      if(mikiri_data == null) {
        return -1;
      }

      int learn_skill_id = mikiri_data._mikiri_skill_id;

      // 皆伝持ってるならパス.
      if(GameCore.m_partyWork.has_gokui(learn_skill_id)) {
        return -1;
      }

      // 見切りは戦技と同じ.
      bool result = calc_hirameki(true, true, mikiri_data._mikiri_difficulty, monster_hirameki_level);

      if(result) {
        HeroStats.SkillLearnCount(); // ネタバレ防止のための技習得カウント処理.
        dm.write("     " + BattleSkillDataTable.BattleSkillTable[learn_skill_id]._skillName + "の見切りを、閃いた!!");
        // The mikiri skill is stored with _skill_equip.lean, the same call used for non-unique
        // skills in hirameki_judge.
        unit._skill_equip.lean(learn_skill_id);

        return learn_skill_id;
      }
      return -1;
    }

    /// <summary>
    /// 閃きの判定とセット（陣形）
    /// </summary>
    /// <param name="form_id"></param>
    /// <param name="monster_hirameki_level"></param>
    /// <param name="unit_mng"></param>
    /// <returns></returns>
    public int hirameki_formskill_judge(int form_id, int monster_hirameki_level, BattleUnitManager unit_mng) {
      // Formation rolls read no unit state and record nothing on success; they return the
      // formation skill id.
      debug_monitor dm = BattleWork.dm_hirameki;

      // form_id is tested with PrivaRia.Math.is_out against 0 and the table length before it is
      // used to index formation_skill_hirameki_hasei_data_table.
      if(PrivaRia.Math.is_out(form_id, 0, DataTable.formation_skill_hirameki_hasei_data_table.Length)) {
        dm.write("     この陣形で閃く技はありません。");
        return -1;
      }

      DataStruct.Skill.form_skill_hirameki_hasei_data skill_hasei_data = DataTable.formation_skill_hirameki_hasei_data_table[form_id];

      // Each formation lists at most 5 candidates, and a -1 id ends the list early.
      for(int count = 0; count < 5; count++) {
        dm.push_indent();

        DataStruct.Skill.skill_hirameki_data hirameki_data = skill_hasei_data._skill_hirameki_data[count];

        int check_skill_id = hirameki_data._id;
        if(check_skill_id == -1) {
          return -1;
        }

        // For the FISH formation, the slot at index MINISORA is never rolled, whatever skill it
        // holds.
        if(form_id == (int)e_form_skill_type.FISH && count == (int)fish_formskill_order.MINISORA) {
          continue;
        }

        // Skills whose flag is already set in _tactics_flag count as known and are skipped.
        if(GameCore.m_partyWork._tactics_flag[check_skill_id]) {
          continue;
        }

        DataStruct.Formation.skill_formation_data skill_formation = DataTable.skill_formation_data_table[check_skill_id];
        // カウンター技の可能性あるので見たくもない
        if(skill_formation._counter_skill_flag) {
          continue;
        }
        dm.write("     判定技 : " + BattleDataList.formSkillDataList[check_skill_id].nameJpn);

        // can_FormSkill is checked after the name is logged, so skills that cannot be used now
        // still appear in the log but get no roll.
        if(!BattleWork.can_FormSkill(check_skill_id)) {
          dm.write("     は、今使える状態にないので閃けない");
          continue;
        }

        // Rolled like mikiri: aptitude and the row-0 flag are both forced true.
        bool result = calc_hirameki(true, true, hirameki_data._difficulty, monster_hirameki_level);

        if(result) {
          dm.push_indent();
          dm.write("     " + BattleDataList.formSkillDataList[check_skill_id].nameJpn + "を、閃いた!!");

          dm.push_indent();

          return check_skill_id;
        }
      }

      return -1;
    }
  }
}

namespace BattleLogic {
  /// <summary>
  /// Computes raw hit values for each weapon or attack type from attacker stats and the target's
  /// agility, plus other target stats for throws. In each formula except wrestle, strength counts
  /// only above four times the weapon weight, and the result is neither clamped nor randomized, so
  /// it can be negative. Example for weapon_slash_club_spear: base 50, level 10, strength 20,
  /// weight 3, dexterity 15, target agility 10 gives 50+10+max(20-12,0)+15-20 = 63. weapon_axe
  /// halves the level, multiplies the strength surplus by 4 and drops dexterity.
  /// weapon_rapier_shoot adds 4 per dexterity point above 18 and subtracts agility times 3.
  /// death_slayer uses the same formula as slash. wrestle ignores skill_and_spell_Lv. throw_skill
  /// also subtracts target_riseLv and twice target_endure.
  /// </summary>
  public class hit_calc {
    public hit_calc() {
    }

    /// <summary>
    /// 剣・刀・棍棒・槍
    /// </summary>
    /// <param name="base_hit"></param>
    /// <param name="skill_and_spell_Lv"></param>
    /// <param name="strength"></param>
    /// <param name="dexterity"></param>
    /// <param name="weapon_weight"></param>
    /// <param name="target_agility"></param>
    /// <returns></returns>
    public int weapon_slash_club_spear(
                        int base_hit,
                        int skill_and_spell_Lv,
                        int strength,
                        int dexterity,
                        int weapon_weight,
                        int target_agility) {
      return base_hit + skill_and_spell_Lv
                      + System.Math.Max(strength - (weapon_weight * 4), 0)
                      + dexterity
                      - (target_agility * 2);
    }

    /// <summary>
    /// 斧
    /// </summary>
    /// <param name="base_hit"></param>
    /// <param name="skill_and_spell_Lv"></param>
    /// <param name="strength"></param>
    /// <param name="weapon_weight"></param>
    /// <param name="target_agility"></param>
    /// <returns></returns>
    public int weapon_axe(
                        int base_hit,
                        int skill_and_spell_Lv,
                        int strength,
                        int weapon_weight,
                        int target_agility) {
      return base_hit + (skill_and_spell_Lv / 2)
                      + (System.Math.Max(strength - (weapon_weight * 4), 0) * 4)
                      - (target_agility * 2);
    }

    /// <summary>
    /// 山刀・銃
    /// </summary>
    /// <param name="base_hit"></param>
    /// <param name="skill_and_spell_Lv"></param>
    /// <param name="strength"></param>
    /// <param name="dexterity"></param>
    /// <param name="weapon_weight"></param>
    /// <param name="target_agility"></param>
    /// <returns></returns>
    public int weapon_rapier_shoot(
                        int base_hit,
                        int skill_and_spell_Lv,
                        int strength,
                        int dexterity,
                        int weapon_weight,
                        int target_agility) {
      return base_hit + skill_and_spell_Lv
                      + System.Math.Max(strength - (weapon_weight * 4), 0)
                      + (System.Math.Max(dexterity - 18, 0) * 4)
                      - (target_agility * 3);
    }

    /// <summary>
    /// 討伐武器
    /// </summary>
    /// <param name="base_hit"></param>
    /// <param name="skill_and_spell_Lv"></param>
    /// <param name="strength"></param>
    /// <param name="dexterity"></param>
    /// <param name="weapon_weight"></param>
    /// <param name="target_agility"></param>
    /// <returns></returns>
    public int death_slayer(
                        int base_hit,
                        int skill_and_spell_Lv,
                        int strength,
                        int dexterity,
                        int weapon_weight,
                        int target_agility) {
      return base_hit + skill_and_spell_Lv
                      + System.Math.Max(strength - (weapon_weight * 4), 0)
                      + dexterity
                      - (target_agility * 2);
    }

    /// <summary>
    /// レスリング
    /// </summary>
    /// <param name="base_hit"></param>
    /// <param name="skill_and_spell_Lv"></param>
    /// <param name="strength"></param>
    /// <param name="agility"></param>
    /// <param name="target_agility"></param>
    /// <returns></returns>
    public int wrestle(
                        int base_hit,
                        int skill_and_spell_Lv,
                        int strength,
                        int agility,
                        int target_agility) {

      return base_hit + strength + agility - (target_agility * 2);
    }


    /// <summary>
    /// 投擲技
    /// </summary>
    /// <param name="base_hit"></param>
    /// <param name="skill_and_spell_Lv"></param>
    /// <param name="strength"></param>
    /// <param name="agility"></param>
    /// <param name="target_riseLv"></param>
    /// <param name="target_endure"></param>
    /// <param name="target_agility"></param>
    /// <returns></returns>
    public int throw_skill(
                        int base_hit,
                        int skill_and_spell_Lv,
                        int strength,
                        int agility,
                        int target_riseLv,
                        int target_endure,
                        int target_agility) {
      return base_hit + skill_and_spell_Lv + strength + agility - target_riseLv - (target_endure * 2) - target_agility;
    }
  }
}
