/*
 * Small data holders for battle results: an enemy's id with its grid position, a unit's growth
 * result, and a unit's chi and ten spell kinds with their levels, plus helpers for comparing those
 * levels.
 */
using UnityEngine;
using System;

// byteにしないのは、プラスマイナスした際にオーバーフローするのを防ぐため
public class MonsterGift
{
	public int _id;

	public int _x;

	public int _y;

	public MonsterGift(int id, int x, int y)
	{
		this._id = id;
		this._x = x;
		this._y = y;
	}
}

public struct ResultDataGrow
{
	public int _unit_id;

	public BattleLogic.kind_id_grow_act _grow_id;

	public ResultDataGrow(int unit_id, int grow_id)
	{
		this._unit_id = unit_id;
		// The int is cast to kind_id_grow_act without any range check.
		this._grow_id = (BattleLogic.kind_id_grow_act)grow_id;
	}
}

public struct SpellKindLevel
{
	public int _id;
	public int _chi;
	public int _chi_level;
	public int _ten;
	public int _ten_level;
	public SpellKindLevel(int id, int chi, int chi_level, int ten, int ten_level)
	{
		this._id = id;
		this._chi = chi;
		this._chi_level = chi_level;
		this._ten = ten;
		this._ten_level = ten_level;
	}

	public bool have_spell()
	{
		// True when either level is non-zero.
		return (this._chi_level + this._ten_level) != 0;
	}

	public int get_hi_level()
	{
		return Math.Max(this._chi_level, this._ten_level);
	}

	public int get_hi_spell(int chi_ten)
	{
		// Returns the spell with the higher level. On a tie, chi_ten 0 picks chi and any other
		// value picks ten.
		if( this._chi_level > this._ten_level ) {
			return this._chi;
		}
		if( this._chi_level < this._ten_level ) {
			return this._ten;
		}
		if( this._chi_level == this._ten_level )
		{
			if( chi_ten == 0 ) {
				return this._chi;
			}
			return this._ten;
		}
		return -1;
	}

	public int get_spell_level(BattleLogic.spell_id_color id)
	{
		// Chi is checked first, so if both kinds equal id the chi level is returned. An id that
		// matches neither gives 0.
		if( (int)id == this._chi ) {
			return this._chi_level;
		}
		if( (int)id == this._ten ) {
			return this._ten_level;
		}
		return 0;
	}
}
