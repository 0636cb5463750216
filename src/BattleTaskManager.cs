/*
 * Builds one turn's list of battle actions and applies their HP effects immediately. SetUp stores
 * the unit arrays and party. DoAction clears the per-turn lists; Action then loads
 * BattleWork.selected_command, calls turn_begin on every unit and picks the commander or normal
 * builder from party_work.Is_CommanderMode(). Each builder damages or heals units directly,
 * refreshes BattleWork.is_enemy_live or is_player_live, and appends BattleAction records. Players
 * are numbered from 0 and enemies as 10 plus index. A _helth entry of 2 marks a dead target, 1 a
 * player below half HP, 0 otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleLogic;

/// <summary>
/// エンカウント後に処理を行うスクリプト
/// </summary>
public class BattleTaskManager
{
    private static BattleTaskManager _instance;

    /// <summary>
    /// 選択されたコマンドをリストに入れたもの
    /// </summary>
    public List<Command> commandList = new List<Command>();

    /// <summary>
    /// プレイヤー側の指揮官コマンドを入れる
    /// </summary>
    public List<BattleCommander> battle_commander = new List<BattleCommander>();

    /// <summary>
    /// プレイヤー側の戦術を入れる
    /// </summary>
    public List<BattleCommanderTactics> battle_commander_tactics = new List<BattleCommanderTactics>();

    /// <summary>
    /// 戦闘結果をリストに入れたもの
    /// </summary>
    public List<BattleAction> battle_action_list = new List<BattleAction>();

    /// <summary>
    /// バトルチームのデータ
    /// </summary>
    public PartyWork party_work;

    /// <summary>
    /// プレイヤーのデータ
    /// </summary>
    public PlayerWork[] player_works;

    /// <summary>
    /// プレイヤーのユニット
    /// </summary>
    public BattleUnit[] unit_player;

    /// <summary>
    /// モンスターのユニット
    /// </summary>
    public BattleUnit[] unit_enemy;

    /// <summary>
    /// 戦場の状態
    /// </summary>
    public BattleFieldAction battle_field_action;

    /// <summary>
    /// インスタンス
    /// </summary>
    public static BattleTaskManager Instance
    {
        get
        {
            // Created on first access and kept afterwards. SetUp must run before DoAction, since
            // the builders index unit_player, unit_enemy and party_work.
            if (_instance == null)
            {
                _instance = new BattleTaskManager();
            }
            return _instance;
        }
    }

    private string me;
    private string you;
    private string value;

    /// <summary>
    /// セットアップ。プレイヤーとモンスター達を入れる。
    /// </summary>
    public void SetUp(BattleUnit[] pl, BattleUnit[] en, PartyWork par,
        PlayerWork[] play)
    {
        unit_player = pl;

        unit_enemy = en;

        party_work = par;

        player_works = play;
    }

    /// <summary>
    /// ターンの行動を決定する
    /// </summary>
    public void DoAction()
    {
        // Clearing here also empties what BattleWork.decide_actions refers to, because the
        // builders assign this same list object to it.
        battle_action_list.Clear();
        battle_commander.Clear();
        battle_commander_tactics.Clear();

        List<Command> f = new List<Command>();

        Action(commandList, f);
    }


    /// <summary>
    /// 現在、プレイヤーの行動パターン
    /// アイテム
    /// すきる
    /// モンスターからの攻撃パターン
    /// となっています
    /// </summary>
    private void Action(List<Command> playerCommands, List<Command> enemyCommands)
    {
        // commandList is replaced by BattleWork.selected_command before either builder reads it.
        commandList = BattleWork.selected_command;

        foreach (BattleUnit b in unit_player)
        {
            b.turn_begin();
        }
        foreach (BattleUnit e in unit_enemy)
        {
            e.turn_begin();
        }

        // The enemy count comes from BattleWork.monster_list, so unit_enemy needs at least that
        // many entries.
        if (party_work.Is_CommanderMode())
            SetCommandList_Commander(party_work._party_number, BattleWork.monster_list.Count);
        else
            SetCommandList(party_work._party_number, BattleWork.monster_list.Count);
    }

    /// <summary>
    /// プレイヤーとモンスターの行動パターンを入れる
    /// </summary>
    public void SetCommandList(int playerNum, int enemyNum)
    {
        // With 6 members only slots 0 to 4 can be monster targets, because int Random.Range(0,
        // playerNum) excludes its upper bound.
        if (playerNum == 6)
        {
            playerNum--;
        }

        for (int i = 0; i < commandList.Count(); i++)
        {
            // Once every enemy is down, the remaining commands are passed over without adding an
            // action.
            if (BattleWork.Is_Enemy_DeadAll())
            {
                continue;
            }
            
            // A command with a negative target produces no action.
            if (commandList[i].you < 0)
            {
                continue;
            }

            // 行動パターンを入れるクラスを作る
            BattleAction battleAction = new BattleAction();

            // コマンド実行者を入れる
            battleAction._me.Add(commandList[i].me);

            // コマンド種別を入れる
            battleAction._animationType = 0;

            // 閃き判定
            if (Random.Range(0, 5) == 0)
            {
                // Random.Range(0, 5) is 0 one time in five, which records a flash (閃き) for the
                // actor.
                battleAction._hirameki.Add(commandList[i].me);
            }

            // スキル名の作成
            int skillNum = commandList[i].useSkillNum;
            // Ids 257 and 258 use animation 60 instead of the table entry. The name is still read
            // from the table when the id is within its count.
            if (skillNum == 257 || skillNum == 258)
            {
                battleAction._animationNum = 60;
            }
            else
            {
                battleAction._animationNum = BattleSkillDataTable.BattleSkillTable[skillNum]._animationNum[0];
            }
            if (skillNum < BattleSkillDataTable.BattleSkillTable.Count())
            {
                battleAction._skillName = BattleSkillDataTable.BattleSkillTable[skillNum]._skillName;
            }

            // 対象を取る
            int targetNum = commandList[i].you;

            // ダメージ判定
            int damage = Random.Range(50, 200);

            // hpが0だったらもう一体／二体選ぶ
            int num = targetNum % 10;
            // Damage was drawn as 50 to 199. A dead target is replaced by random picks from 10 to
            // 9 + enemyNum until a live one turns up, or until BattleWork reports every enemy
            // dead.
            while (!BattleWork.is_enemy_live[num])
            {
                targetNum = Random.Range(10, 10 + enemyNum);
                num = targetNum % 10;

                if (BattleWork.Is_Enemy_DeadAll())
                {
                    break;
                }
            }

            // ダメージとヘルストを代入
            unit_enemy[num].hp_damage(damage);
            // The live flag is refreshed right after the damage, so later commands this turn
            // retarget away from this enemy.
            BattleWork.is_enemy_live[num] = !unit_enemy[num].is_hp_zero();

            battleAction._you.Add(targetNum);
            battleAction._value.Add(damage);
            if (!BattleWork.is_enemy_live[num])
            {
                battleAction._helth.Add(2);
            }
            else
            {
                battleAction._helth.Add(0);
            }

            // プレイヤーの行動を入れる
            battle_action_list.Add(battleAction);
        }

        // モンスターの攻撃
        for (int i = 0; i < enemyNum; i++)
        {
            // Monsters act after all player commands, so one killed this turn skips its attack.
            if (unit_enemy[i].is_hp_zero())
            {
                continue;
            }
            BattleAction battleAction = new BattleAction();

            // モンスターの行動
            battleAction._me.Add(i + 10);
            battleAction._animationType = 1;
            battleAction._animationNum = 21;
            // Picks a player slot from 0 to playerNum - 1.
            int targetNum = Random.Range(0, playerNum);

            // ダメージ計算
            int damage = Random.Range(50, 200);
            // 見切り判定とガード判定
            int mitegiri = Random.Range(0, 10);
            // A draw of 0 (mikiri) or 1 (shield) out of 0 to 9 zeroes the damage, 20 percent in
            // all. hp_damage is still called with 0.
            if (mitegiri == 0)
            {
                battleAction._mikiri.Add(targetNum);
                damage = 0;
            }
            else if (mitegiri == 1)
            {
                battleAction._shield.Add(targetNum);
                damage = 0;
            }

            // ダメージとヘルストを代入
            unit_player[targetNum].hp_damage(damage);
            BattleWork.is_player_live[targetNum] = !unit_player[targetNum].is_hp_zero();


            battleAction._you.Add(targetNum);
            battleAction._value.Add(damage);
            if (!BattleWork.is_player_live[targetNum])
            {
                battleAction._helth.Add(2);
            }
            else if (unit_player[targetNum].hp < unit_player[targetNum].max_hp * 0.5f)
            {
                // Strictly under half of max HP counts as wounded.
                battleAction._helth.Add(1);
            }
            else
            {
                battleAction._helth.Add(0);
            }

            // After the loop, the list object itself is handed to BattleWork.decide_actions, not a
            // copy.
            battle_action_list.Add(battleAction);
        }

        // モンスターとプレイヤーの行動の合計を作る
        BattleWork.decide_actions = battle_action_list;
    }

    public void SetCommandList_Commander(int playerNum, int enemyNum)
    {

        // After this decrement, default attacks and monster targets cover indices below playerNum.
        // An item use is credited to index playerNum itself.
        playerNum--;

        //-----------全体----------------

        /**プレイヤーのコマンドを取る*/
        BattleCommander bCommander = GameCore.m_battle.battle_commander[0];
        // Only the first commander entry and the first tactics entry from GameCore.m_battle are
        // used.
        battle_commander.Add(bCommander);

        /**プレイヤーの戦術を取る*/
        BattleCommanderTactics bCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
        // Setting _number to 0 makes the default-attack loop below always aim at _you, which
        // starts as 10, the first enemy.
        bCommanderTactics._number = 0;
        bCommanderTactics._you = 10;
        battle_commander_tactics.Add(bCommanderTactics);

        /**プレイヤー側*/
        switch (battle_commander[0]._type)
        {
            case BattleCommander.CommandType.ITEM: //                    ｱｲﾃﾑ
                //--------いつものように行動指標を入れる--------
                BattleAction item_action = new BattleAction();
                int item_id = battle_commander[0]._number;
                DataStruct.Item.item_medicine_data item_data = new DataStruct.Item.item_medicine_data();
                item_data = DataTable.item_medicine_data_table[item_id];

                //---------アイテムを使用---------
                GameCore.m_battle._party_work.use_item(item_id);

                //-----------プレイヤー側------------                
                item_action._me.Add(playerNum);
                item_action._animationType = 0;
                item_action._animationNum = 21;
                item_action._skillName = BattleSkillDataTable.BattleSkillTable[item_data._use_id]._skillName;

                // Kind 12 heals an ally, and kinds 8, 9 and 10 deal damage through the skill named
                // by _use_id. Any other kind adds the action with no targets.
                if (item_data._kind_id == 12)
                {
                    int item_targetNum = battle_commander[0]._you;

                    // The heal is four times the table value, so 25 becomes 100. It is stored
                    // negated in _value to tell it apart from damage.
                    int 回復値 = item_data._heal_value * 4;

                    unit_player[item_targetNum].hp_heal_normal(回復値);

                    item_action._you.Add(item_targetNum);
                    item_action._value.Add(-回復値);
                    // The animation is picked from the skill's list by the item's own _item_id.
                    item_action._animationNum = BattleSkillDataTable.BattleSkillTable[item_data._use_id]._animationNum[item_data._item_id];

                    // Here exactly half HP reports 1, since this test is strictly above half.
                    if (unit_player[item_targetNum].hp > unit_player[item_targetNum].max_hp * 0.5f)
                    {
                        item_action._helth.Add(0);
                    }
                    else
                    {
                        item_action._helth.Add(1);
                    }
                }
                else if(item_data._kind_id == 8 || item_data._kind_id == 9 || item_data._kind_id == 10)
                {
                    int スキルid = item_data._use_id;
                    // Damage is four times the skill's _effect_value, the same for every target,
                    // with no random part.
                    int e = DataTable.skill_player_table[スキルid]._effect_value * 4;

                    item_action._animationNum = BattleSkillDataTable.BattleSkillTable[スキルid]._animationNum[0];
                    

                    // With _all_flag, every enemy alive at that moment is hit. Otherwise only the
                    // commander's target is hit, and a dead target leaves the action with no
                    // targets.
                    if (DataTable.skill_player_table[スキルid]._all_flag)
                    {
                        for (int i = 0; i < enemyNum; i++)
                        {
                            int targetNum = i + 10;

                            int num = targetNum % 10;

                            if (BattleWork.is_enemy_live[num])
                            {
                                unit_enemy[num].hp_damage(e);
                                BattleWork.is_enemy_live[num] = !unit_enemy[num].is_hp_zero();

                                item_action._you.Add(targetNum);
                                item_action._value.Add(e);
                                if (!BattleWork.is_enemy_live[num])
                                {
                                    item_action._helth.Add(2);
                                }
                                else
                                {
                                    item_action._helth.Add(0);
                                }
                            }
                        }
                    }
                    else
                    {
                        int item_targetNum = battle_commander[0]._you;

                        int num = item_targetNum % 10;

                        if (BattleWork.is_enemy_live[num])
                        {
                            unit_enemy[num].hp_damage(e);
                            BattleWork.is_enemy_live[num] = !unit_enemy[num].is_hp_zero();

                            item_action._you.Add(item_targetNum);
                            item_action._value.Add(e);
                            if (!BattleWork.is_enemy_live[num])
                            {
                                item_action._helth.Add(2);
                            }
                            else
                            {
                                item_action._helth.Add(0);
                            }
                        }

                    }

                }

                battle_action_list.Add(item_action);
                break;

            case BattleCommander.CommandType.SKILL: //                    ｽｷﾙ
                //--------------プレイヤー------------
                //いつものように行動指標を作る
                BattleAction skill_action = new BattleAction();

                int skill_id = battle_commander[0]._number;

                // An id past the formation-skill table adds no action. It only copies its target
                // into the tactics, so the default attacks focus it.
                if (skill_id >= DataTable.skill_formation_data_table.Count())
                {
                    battle_commander_tactics[0]._you = battle_commander[0]._you;
                    break;
                }

                //隊形ポイントの消費
                DataStruct.Formation.skill_formation_data skill_data = new DataStruct.Formation.skill_formation_data();
                skill_data = DataTable.skill_formation_data_table[skill_id];

                // Formation points are spent as soon as the skill is taken, including counter
                // skills that break out below.
                BattleWork._current_form_point -= skill_data._use_formation_point;

                //自分達
                if (skill_data._use_must_join_player_id_0 > 0)
                {
                    // Each nonzero must-join id adds party slot 0 to 4 as an actor. Those slots
                    // get no default attack when this ends up as the first action.
                    skill_action._me.Add(0);
                }
                if (skill_data._use_must_join_player_id_1 > 0)
                {
                    skill_action._me.Add(1);
                }
                if (skill_data._use_must_join_player_id_2 > 0)
                {
                    skill_action._me.Add(2);
                }
                if (skill_data._use_must_join_player_id_3 > 0)
                {
                    skill_action._me.Add(3);
                }
                if (skill_data._use_must_join_player_id_4 > 0)
                {
                    skill_action._me.Add(4);
                }

                // Spell slots 0, 1 and 2 are listed for every formation skill that gets this far.
                skill_action._use_spell.Add(0);
                skill_action._use_spell.Add(1);
                skill_action._use_spell.Add(2);

                skill_action._animationType = 2;
                skill_action._animationNum = skill_id;
                skill_action._skillName = BattleDataList.formSkillDataList[skill_id].nameJpn;

                // Counter formation skills stop here without adding the action, so their members
                // still join the default attacks.
                if (skill_data._counter_skill_flag)
                {
                    break;
                }
                // Area skills roll 2600 to 3199 separately for each live enemy. Single-target
                // skills roll 3600 to 4799, for the commander's target only if it is alive.
                if (skill_data._all_flag)
                {
                    for (int i = 0; i < enemyNum; i++)
                    {
                        //相手
                        int targetNum = i + 10;

                        // ダメージ計算
                        int damage = Random.Range(2600, 3200);

                        // hpが0だったらスキップ
                        int num = targetNum % 10;

                        if (!BattleWork.is_enemy_live[num])
                        {
                            continue;
                        }

                        // ダメージとヘルストを入れる
                        unit_enemy[num].hp_damage(damage);
                        BattleWork.is_enemy_live[num] = !unit_enemy[num].is_hp_zero();

                        skill_action._you.Add(targetNum);
                        skill_action._value.Add(damage);
                        if (!BattleWork.is_enemy_live[num])
                        {
                            skill_action._helth.Add(2);
                        }
                        else
                        {
                            skill_action._helth.Add(0);
                        }
                    }
                }
                else
                {
                    //相手
                    int targetNum = battle_commander[0]._you;

                    // ダメージ計算
                    int damage = Random.Range(3600, 4800);

                    // hpが0だったら何もしない
                    int num = targetNum % 10;

                    if (BattleWork.is_enemy_live[num])
                    {
                        // ダメージとヘルストを入れる
                        unit_enemy[num].hp_damage(damage);
                        BattleWork.is_enemy_live[num] = !unit_enemy[num].is_hp_zero();

                        skill_action._you.Add(targetNum);
                        skill_action._value.Add(damage);
                        if (!BattleWork.is_enemy_live[num])
                        {
                            skill_action._helth.Add(2);
                        }
                        else
                        {
                            skill_action._helth.Add(0);
                        }
                    }
                }

                battle_action_list.Add(skill_action);

                break;

            case BattleCommander.CommandType.FORMATION: //                    隊形
                BattleAction formation_action = new BattleAction();
                // The new formation number is written to the party at once. The action carries it
                // in _value with animation type -1 and no actor or target.
                GameCore.m_battle._party_work._formation = battle_commander[0]._number;

                formation_action._animationType = -1;
                formation_action._value.Add(battle_commander[0]._number);

                battle_action_list.Add(formation_action);
                break;
        }

        //プレイヤー側

        for (int i = 0; i < playerNum; i++)
        {
            // hpが0だったらスキップ
            if (unit_player[i].is_hp_zero() || BattleWork.Is_Enemy_DeadAll())
            {
                continue;
            }
            // Slots already acting in the first recorded action, such as formation-skill members,
            // get no default attack. An empty list skips nobody.
            if (battle_action_list.Count() > 0 && battle_action_list[0]._me.Contains(i))
            {
                continue;
            }

            // いつものように行動指標を作る

            BattleAction battleAction = new BattleAction();

            // コマンド実行者を入れる
            battleAction._me.Add(i);

            // コマンド種別を入れる
            battleAction._animationType = 0;

            // スキル名の作成
            int skillNum = 0;
            // The default attack uses skill 0's name and first animation.
            battleAction._animationNum = BattleSkillDataTable.BattleSkillTable[skillNum]._animationNum[0];
            if (skillNum < BattleSkillDataTable.BattleSkillTable.Count())
            {
                battleAction._skillName = BattleSkillDataTable.BattleSkillTable[skillNum]._skillName;
            }

            //乱数が相手
            int targetNum = Random.Range(10, 10 + enemyNum);

            // 指揮官のコマンドの指定したい人を狙う
            if (battle_commander_tactics[0]._number == 0)
            {
                // Always taken, since _number was set to 0 above, so the random pick only matters
                // when _you names a dead enemy.
                targetNum = battle_commander_tactics[0]._you;
            }

            // ダメージ計算
            int damage = Random.Range(50, 200);

            // hpが0だったらもう一体／二体選ぶ
            int num = targetNum % 10;
            // The same retarget loop as in SetCommandList, also ended by the all-dead check.
            while (!BattleWork.is_enemy_live[num])
            {
                targetNum = Random.Range(10, 10 + enemyNum);
                num = targetNum % 10;

                if (BattleWork.Is_Enemy_DeadAll())
                {
                    break;
                }
            }

            // ダメージとヘルストを入れる
            unit_enemy[num].hp_damage(damage);
            BattleWork.is_enemy_live[num] = !unit_enemy[num].is_hp_zero();

            battleAction._you.Add(targetNum);
            battleAction._value.Add(damage);
            if (!BattleWork.is_enemy_live[num])
            {
                battleAction._helth.Add(2);
            }
            else
            {
                battleAction._helth.Add(0);
            }

            // プレイヤーの行動を入れる
            battle_action_list.Add(battleAction);
        }

        //-----------敵側-------------

        // モンスターの攻撃
        for (int i = 0; i < enemyNum; i++)
        {
            // Dead monsters skip. Damage here is 60 to 99 with no mikiri or shield roll, and
            // _lp_dmg records false for each hit.
            if (unit_enemy[i].is_hp_zero())
            {
                continue;
            }
            BattleAction battleAction = new BattleAction();

            // モンスターの行動
            battleAction._me.Add(i + 10);
            battleAction._animationType = 1;
            battleAction._animationNum = 21;

            battleAction._skillName = string.Empty;

            // ターゲットを選ぶ
            int targetNum = Random.Range(0, playerNum);

            // ダメージ計算
            int damage = Random.Range(60, 100);

            // ダメージとヘルストを代入
            unit_player[targetNum].hp_damage(damage);
            BattleWork.is_player_live[targetNum] = !unit_player[targetNum].is_hp_zero();

            battleAction._you.Add(targetNum);
            battleAction._value.Add(damage);
            battleAction._lp_dmg.Add(false);
            if (!BattleWork.is_player_live[targetNum])
            {
                battleAction._helth.Add(2);
            }
            else if (unit_player[targetNum].hp < unit_player[targetNum].max_hp * 0.5f)
            {
                // Below half of max HP marks the player as wounded.
                battleAction._helth.Add(1);
            }
            else
            {
                battleAction._helth.Add(0);
            }

            // As in SetCommandList, decide_actions receives this list object, so the next DoAction
            // clears it.
            battle_action_list.Add(battleAction);
        }

        // モンスターとプレイヤーの行動の合計を作る
        BattleWork.decide_actions = battle_action_list;
    }
}
