/*
 * Holds one row of starting values: hp, lp, seven attributes and five weapon skill levels.
 * _SetPlayerParam copies hp into both current and maximum hp, and lp likewise. It copies the skill
 * levels only when not inheriting.
 */
using UnityEngine;

public class PlayerCleateBaseStatus
{
    public int _hp;

    public int _lp;

    public int _strength;

    public int _dexterity;

    public int _agility;

    public int _endure;

    public int _force;

    public int _will;

    public int _fascination;

    public int _slash;

    public int _beat;

    public int _thrust;

    public int _shoot;

    public int _wrestle;

    /// <summary>
    /// Arguments follow field order and are stored unchanged.
    /// </summary>
    public PlayerCleateBaseStatus(int hp, int lp, int strength, int dexterity, int agility, int endure, int force, int will, int fascination, int slash, int beat, int thrust, int shoot, int wrestle)
    {
        this._hp = hp;
        this._lp = lp;
        this._strength = strength;
        this._dexterity = dexterity;
        this._agility = agility;
        this._endure = endure;
        this._force = force;
        this._will = will;
        this._fascination = fascination;
        this._slash = slash;
        this._beat = beat;
        this._thrust = thrust;
        this._shoot = shoot;
        this._wrestle = wrestle;
    }
}
