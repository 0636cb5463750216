/*
 * Collects per-turn field effects (heals, poison or abyss damage, status changes, health) for each
 * affected target as parallel lists. AddTurnResult appends one TurnResult across every list, so
 * index i in each list describes target _you[i]. clear empties all the lists so the object can be
 * reused for the next turn. TurnResult holds the values for one target.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleFieldAction
{
	public List<int> _you = new List<int>();
	public List<int> _chisou_heal = new List<int>();
	public List<int> _genbu_heal = new List<int>();
	public List<int> _poison_or_abyss_damage = new List<int>();
	public List<int> _commander_heal = new List<int>();
	public List<bool> _waza_p_heal = new List<bool>();
	public List<bool> _lp_dmg = new List<bool>();
	public List<BattleLogic.kind_id_bad_status_0> _you_bad_status_act = new List<BattleLogic.kind_id_bad_status_0>();
	public List<bool> _you_bad_status_blind = new List<bool>();
	public List<bool> _you_bad_status_poison = new List<bool>();
	public List<BattleLogic.kind_id_bad_status_4> _you_bad_status_spirit = new List<BattleLogic.kind_id_bad_status_4>();
	public List<int> _helth = new List<int>();
	
	/// <summary>
	/// Stores the three passed lists by reference. Every other list stays empty, so the lists start
	/// out with different lengths.
	/// </summary>
	private BattleFieldAction(List<int> you, List<int> value, List<int> helth)
	{
		_you = you;
		_chisou_heal = value;
		_helth = helth;
	}
	
	public BattleFieldAction()
	{
	}
	
	/// <summary>
	/// Appends to all twelve lists at once, which keeps them index-aligned.
	/// </summary>
	public void AddTurnResult(TurnResult tr)
	{
		_you.Add(tr._you);
		_chisou_heal.Add(tr._chisou_heal);
		_genbu_heal.Add(tr._genbu_heal);
		_poison_or_abyss_damage.Add(tr._poison_or_abyss_damage);
		_commander_heal.Add(tr._commander_heal);
		_waza_p_heal.Add(tr._waza_p_heal);
		_lp_dmg.Add(tr._lp_damage);
		_you_bad_status_act.Add(tr._bad_status_act);
		_you_bad_status_blind.Add(tr._bad_status_blind);
		_you_bad_status_poison.Add(tr._bad_status_poison);
		_you_bad_status_spirit.Add(tr._bad_status_spirit);
		_helth.Add(tr._helth);
	}
	
	/// <summary>
	/// Empties every list that AddTurnResult appends to, so alignment still holds after reuse.
	/// </summary>
	public void clear()
	{
		_you.Clear();
		_chisou_heal.Clear();
		_genbu_heal.Clear();
		_poison_or_abyss_damage.Clear();
		_commander_heal.Clear();
		_waza_p_heal.Clear();
		_lp_dmg.Clear();
		_you_bad_status_act.Clear();
		_you_bad_status_blind.Clear();
		_you_bad_status_poison.Clear();
		_you_bad_status_spirit.Clear();
		_helth.Clear();
	}
}

public class TurnResult
{
	public int _you;
	public int _chisou_heal;
	public int _genbu_heal;
	public int _poison_or_abyss_damage;
	public int _commander_heal;
	public bool _waza_p_heal;
	public bool _lp_damage;
	public BattleLogic.kind_id_bad_status_0 _bad_status_act;
	public bool _bad_status_blind;
	public bool _bad_status_poison;
	public BattleLogic.kind_id_bad_status_4 _bad_status_spirit;
	public int _helth;
	
	/// <summary>
	/// Leaves the C# defaults, so _you starts at 0. Only clear sets it to -1.
	/// </summary>
	public TurnResult ()
	{
	}
	
	public void clear()
	{
		_you = -1;
		_chisou_heal = 0;
		_genbu_heal = 0;
		_poison_or_abyss_damage = 0;
		_commander_heal = 0;
		_waza_p_heal = false;
		_lp_damage = false;
		_bad_status_act = BattleLogic.kind_id_bad_status_0.NONE;
		_bad_status_blind = false;
		_bad_status_poison = false;
		_bad_status_spirit = BattleLogic.kind_id_bad_status_4.NONE;
		_helth = 0;
	}
}
