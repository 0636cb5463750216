using System.Collections.Generic;

/// <summary>
/// 敵技の構造体
/// </summary>
public struct EnemyBattleSkillData
{
	/// <summary>
	/// 技名
	/// </summary>
	public string _skillName;

	/// <summary>
	/// 技名(英語)
	/// </summary>
	public string _skillNameEng;

	/// <summary>
	/// アニメーション番号
	/// </summary>
	public List<int> _animationNum;
	/// <summary>
	/// 構造体に値を格納して作る
	/// </summary>
	/// <param name="skillName">技名</param>
	/// <param name="skillNameEng">技名(英語)</param>
	/// <param name="animationNum">アニメーション</param>
	public EnemyBattleSkillData(string skillName, string skillNameEng, List<int> animationNum)
	{
		_skillName       = skillName;
		_skillNameEng    = skillNameEng;
		// The list is stored by reference, so every copy of this struct shares it; a
		// default-constructed struct leaves it null.
		_animationNum    = animationNum;
	}
}
