/*
 * Two plain data holders for battle orders: BattleCommander pairs a command kind with a number and
 * a target index, and BattleCommanderTactics stores a tactic number and a target index.
 */
using UnityEngine;

public class BattleCommander
{
    public enum CommandType
    {
        ITEM,	// アイテム利用
        SKILL,	// スキル利用
		FORMATION, // 陣形
        LEAVE,	// おちる
        NONE = -1,
    }

    public CommandType _type;
    public int _number;
    public int _you;

    public BattleCommander() { }
    public BattleCommander( CommandType type, int number, int you )
	{
		_type = type;
        _number = number;
        _you = you;
	}
}

public class BattleCommanderTactics
{
    public enum TacticsType
    {
        CONCENTRATION,	// 集中攻撃
        DEFENSE,		// 防御
        PREEMPTIVE,		// 先制
		COUNTER,		// 迎撃
		FORMATION_SKILL,		// 陣形スキル

		FEINT,		// けん制
		POWERATTACK,	// 力任せ
    }

    public int _number;
    public int _you;

    public BattleCommanderTactics() { }
    public BattleCommanderTactics( int number, int you )
	{
        _number = number;
        // Only CONCENTRATION keeps the given target. Every other tactic stores -1, so new
        // BattleCommanderTactics(1, 3) leaves _you at -1.
        if( number == (int)TacticsType.CONCENTRATION )
        {
            _you = you;
        }
        else
        {
            _you = -1;
        }
	}
}
