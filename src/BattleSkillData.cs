/*
 * Holds one battle skill's name in two forms plus a list of animation numbers; the constructor
 * stores the given list reference, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public struct BattleSkillData
{
    public string _skillName;
    public string _skillNameEng;
    public List<int> _animationNum;

    public BattleSkillData(string skillName, string skillNameEng, List<int> animationNum)
    {
        _skillName = skillName;
        _skillNameEng = skillNameEng;
        _animationNum = animationNum;
    }
}
