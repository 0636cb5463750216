/*
 * Carries one chosen battle order. Command holds the acting side, target, skill number and menu
 * cursor position. DetailCommand copies those values and attaches the resolved BattleSkillObject.
 */
using UnityEngine;
using DataStruct;

using BattleLogic;


// コマンドの構造体
public class Command
{
	// プレイヤー→0/エネミー→1
	public int me;
	public int you;
	
	// 使用する技の番号
	public int useSkillNum;

	// 選択する行（4列目なら3）
	public int cursorLine;
	// 選択する列（4行目なら3）
	public int cursorPage;

	// 初期化
	public Command( int _me, int _you, int _useSkillNum,
                    int _cursorLine, int _cursorPage )
	{
		me = _me;
		you = _you;
		useSkillNum = _useSkillNum;
		cursorLine = _cursorLine;
		cursorPage = _cursorPage;
	}
	public Command()
	{

	}
}

public class DetailCommand
{
    public int _me;
    public int _you;
    public int _cur_row;
    public int _cur_col;
    public BattleSkillObject _skill;
    public int _skill_id;

    /// <summary>
    /// The names cross over: cursorPage goes to _cur_col and cursorLine goes to _cur_row.
    /// </summary>
    public DetailCommand(Command com, BattleSkillObject skill)
    {
        _me = com.me;
        _you = com.you;
        _cur_col = com.cursorPage;
        _cur_row = com.cursorLine;
        _skill = skill;
        _skill_id = com.useSkillNum;
    }
}
