/*
 * Records one battle action for display: who acted, which targets were hit and the outcome for
 * each target. These are held as parallel lists in which index i describes target _you[i].
 * AddActResult appends one ActResult across all of the per-target lists. The mix methods merge a
 * second result into targets that are already listed. SwapActResult reorders targets across the
 * lists. Helper methods set the animation type for special presentations. ActResult carries the
 * outcome for a single target, and a field holding -1 means the field is not set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleAction
{
	/// <summary>
	/// The per-target lists below grow together through AddActResult. _mikiri, _hirameki,
	/// _mikiri_hirameki, _shield and _counter grow only when their field is set, so they hold slot
	/// numbers rather than positions.
	/// </summary>
	public List<int> _me = new List<int>();
	public List<int> _you = new List<int>();
	public List<int> _value = new List<int>();
	public List<bool> _is_hit = new List<bool>();
	public List<bool> _is_invalid = new List<bool>();
	public List<bool> _lp_dmg = new List<bool>();
	public List<bool> _hit_dark_flag = new List<bool>();
	public List<bool> _dmg_motion_invalid_flag = new List<bool>();
	public List<int> _mikiri = new List<int>();
	public List<int> _hirameki = new List<int>();
	public List<int> _mikiri_hirameki = new List<int>();
	public List<bool> _miss = new List<bool>();
	public List<AvoidType> _avoid = new List<AvoidType>();
	public List<bool> _stun = new List<bool>();
	public List<bool> _isEvasiveDeadZone = new List<bool>();	// 忌避構響
	public List<BattleLogic.kind_id_bad_status_0> _me_bad_status_act = new List<BattleLogic.kind_id_bad_status_0>();
	public List<bool> _me_bad_status_blind = new List<bool>();
	public List<bool> _me_bad_status_poison = new List<bool>();
	public List<BattleLogic.kind_id_bad_status_4> _me_bad_status_spirit = new List<BattleLogic.kind_id_bad_status_4>();
	public List<BattleLogic.kind_id_bad_status_0> _you_bad_status_act = new List<BattleLogic.kind_id_bad_status_0>();
	public List<bool> _you_bad_status_blind = new List<bool>();
	public List<bool> _you_bad_status_poison = new List<bool>();
	public List<BattleLogic.kind_id_bad_status_4> _you_bad_status_spirit = new List<BattleLogic.kind_id_bad_status_4>();
	public List<int> _shield = new List<int>();
	public List<int> _counter = new List<int>();
	public List<int> _helth = new List<int>();
	public List<int> _use_spell = new List<int>();
	public List<int> _counter_kaijyo = new List<int>();
	public string _acter_name;
	public bool _hide_release;
	public int _skill_id;
	public int _animationType;
	public int _animationNum;
	public bool _critical_flag;
	
	public bool _me_use_shadow;
	public List<int> _me_helth = new List<int>();
	
	public bool _mutou_seikou_flag;
	public string _skillName;
	
	public int _heal_value_suction;
	
	public SkillSpValue _special_value;
	public enum SkillSpValue
	{
		MULTI_COUNTER = 1,
		DHINO_TWINBEE,
	}

	/// <summary>
	/// Stores the passed list objects themselves, so later changes through either reference are
	/// seen by both.
	/// </summary>
	public BattleAction (List<int> me, List<int> you, List<int> value, int animationNum, List<int> mikiri, List<int> hirameki, List<int> bad_status, List<int> shield, List<int> helth)
	{
		_me = me;
		_you = you;
		_value = value;
		_animationNum = animationNum;
		_hirameki = hirameki;
		_shield = shield;
		_helth = helth;
	}
	
	/// <summary>
	/// MemberwiseClone is shallow: the copy shares every list with the original, so appending
	/// through one shows up in the other.
	/// </summary>
	public object get_copy_object()
	{
		BattleAction work = (BattleAction)MemberwiseClone();
		
		return work;
	}

	public BattleAction ()
	{
	}
	
	/// <summary>
	/// Takes ar's value list itself rather than a copy. Each target that already had LP damage has
	/// its value set to -10004 in that shared list. LP damage and hit are ORed, while invalid, miss
	/// and damage-motion-invalid are ANDed. A target therefore counts as missed only if both
	/// actions missed. Health keeps the larger of the two values. ar's lists must be at least as
	/// long as _lp_dmg.
	/// </summary>
	public void mix_for_meal_storm(BattleAction ar)
	{
		_value = ar._value;
		int count = _lp_dmg.Count;
		for(int i=0; i<count; i++){
			if(_lp_dmg[i]==true){
				_value[i] = -10004;
			}
			_lp_dmg[i] = _lp_dmg[i]|ar._lp_dmg[i];
			_is_hit[i] = _is_hit[i]|ar._is_hit[i];
			_is_invalid[i] = _is_invalid[i]&ar._is_invalid[i];
			_miss[i] = _miss[i]&ar._miss[i];
			_dmg_motion_invalid_flag[i] = _dmg_motion_invalid_flag[i]&ar._dmg_motion_invalid_flag[i];
		}
		for(int i=0; i<count; i++){
			_helth[i] = ar._helth[i]>_helth[i]?ar._helth[i]:_helth[i];
		}
	}
	
	/// <summary>
	/// Merges into an existing entry for the same target. A non-negative value is added to the
	/// stored one, except that a stored -10000 (set by resister_invalid) is replaced. For example,
	/// 30 plus 20 gives 50, but -10000 with 20 gives 20. A new target is appended instead.
	/// </summary>
	public void mix_at_bunshin_skill (ActResult ar)
	{
		if(_you.Contains(ar._you)==true){
			int idx = _you.FindIndex(it => (it==ar._you));
			if(ar._value>=0){
				// 回復と攻撃を一緒に表示するとき用
				if(_value[idx]==-10000){
					_value[idx] = ar._value;
				}else{
					_value[idx] = _value[idx] + ar._value;
				}
			}
			if(ar._shield!=-1){
				// Clearing ar._miss before the miss merge below forces this target's miss flag to
				// false whenever a shield was set.
				ar._miss = false;
				if(!_shield.Contains(ar._shield)){
					_shield.Add(ar._shield);
				}
			}
			_is_hit[idx] = _is_hit[idx]|ar._hit_flag;
			_is_invalid[idx] = _is_invalid[idx]&ar._invalid_flag;
			_miss[idx] = _miss[idx]&ar._miss;
			_dmg_motion_invalid_flag[idx] = _dmg_motion_invalid_flag[idx]&ar._dmg_motion_invalid_flag;
			_helth[idx] = ar._helth;
		}else{
			if(ar._shield!=-1){
				ar._miss = false;
			}
			AddActResult(ar);
		}
	}
	
	/// <summary>
	/// _critical_flag is ORed across all targets rather than kept per target. The optional lists
	/// record the target's slot only when the matching ActResult field is not -1.
	/// </summary>
	public void AddActResult(ActResult ar)
	{
		_you.Add(ar._you);
		_value.Add(ar._value);
		_is_hit.Add(ar._hit_flag);
		_is_invalid.Add(ar._invalid_flag);
		_lp_dmg.Add(ar._lp_damage);
		_critical_flag = _critical_flag|ar._critical_flag;
		_hit_dark_flag.Add(ar._hit_dark_flag);
		_dmg_motion_invalid_flag.Add(ar._dmg_motion_invalid_flag);
		_avoid.Add(ar._avoid);
		_you_bad_status_act.Add(ar._bad_status_act);
		_you_bad_status_blind.Add(ar._bad_status_blind);
		_you_bad_status_poison.Add(ar._bad_status_poison);
		_you_bad_status_spirit.Add(ar._bad_status_spirit);
		_helth.Add(ar._helth);
		_use_spell.Add(ar._use_spell);
		_miss.Add(ar._miss);
		_stun.Add(ar._stun);
		_isEvasiveDeadZone.Add(ar._isEvasiveDeadZone);
		if(ar._mikiri!=-1){
			_mikiri.Add(ar._you);
		}
		if(ar._hirameki!=-1){
			_hirameki.Add(ar._you);
		}
		if(ar._mikiri_hirameki!=-1){
			_mikiri_hirameki.Add(ar._you);
		}
		if(ar._shield!=-1){
			_shield.Add(ar._you);
		}
		if(ar._counter!=-1){
			_counter.Add(ar._you);
		}
	}
	
	/// <summary>
	/// Actor side: ar._you is stored as the acting slot, together with that actor's statuses and
	/// health.
	/// </summary>
	public void AddActResultMe(ActResult ar)
	{
		_me.Add(ar._you);
		_me_bad_status_act.Add(ar._bad_status_act);
		_me_bad_status_blind.Add(ar._bad_status_blind);
		_me_bad_status_poison.Add(ar._bad_status_poison);
		_me_bad_status_spirit.Add(ar._bad_status_spirit);
		
		_me_helth.Add(ar._helth);
	}
	
	public void SwapActResult(int idx1, int idx2)
	{
		// Equal indices must return early, because an XOR swap of an element with itself sets it
		// to zero.
		if(idx1==idx2){
			return;
		}
		// Only these sixteen lists are swapped. The slot-number lists, _use_spell and _me_helth
		// keep their order.
		swap(_you, idx1, idx2);
		swap(_value, idx1, idx2);
		swap(_is_hit, idx1, idx2);
		swap(_is_invalid, idx1, idx2);
		swap(_lp_dmg, idx1, idx2);
		swap(_hit_dark_flag, idx1, idx2);
		swap(_dmg_motion_invalid_flag, idx1, idx2);
		swap(_avoid, idx1, idx2);
		swap(_you_bad_status_act, idx1, idx2);
		swap(_you_bad_status_blind, idx1, idx2);
		swap(_you_bad_status_poison, idx1, idx2);
		swap(_you_bad_status_spirit, idx1, idx2);
		swap(_helth, idx1, idx2);
		swap(_miss, idx1, idx2);
		swap(_stun, idx1, idx2);
		swap(_isEvasiveDeadZone, idx1, idx2);
	}
	
	/// <summary>
	/// XOR swap without a temporary. With 5 and 3: t1 becomes 6, then t2 becomes 6^3, which is 5,
	/// then t1 becomes 6^5, which is 3.
	/// </summary>
	private void swap(List<int> t, int t1, int t2)
	{
		t[t1] = t[t1] ^ t[t2];
		t[t2] = t[t1] ^ t[t2];
		t[t1] = t[t1] ^ t[t2];
	}
	
	/// <summary>
	/// For bool, ^ is logical exclusive-or, so the same three steps swap the two flags.
	/// </summary>
	private void swap(List<bool> t, int t1, int t2)
	{
		t[t1] = t[t1] ^ t[t2];
		t[t2] = t[t1] ^ t[t2];
		t[t1] = t[t1] ^ t[t2];
	}

	/// <summary>
	/// C# allows ^ on values of the same enum type, so the three-step swap works on enum lists too.
	/// </summary>
	private void swap(List<AvoidType> t, int t1, int t2)
	{
		t[t1] = t[t1] ^ t[t2];
		t[t2] = t[t1] ^ t[t2];
		t[t1] = t[t1] ^ t[t2];
	}
	
	private void swap(List<BattleLogic.kind_id_bad_status_0> t, int t1, int t2)
	{
		t[t1] = t[t1] ^ t[t2];
		t[t2] = t[t1] ^ t[t2];
		t[t1] = t[t1] ^ t[t2];
	}
	
	private void swap(List<BattleLogic.kind_id_bad_status_4> t, int t1, int t2)
	{
		t[t1] = t[t1] ^ t[t2];
		t[t2] = t[t1] ^ t[t2];
		t[t1] = t[t1] ^ t[t2];
	}
	
	public enum AnimType : int
	{
		PLAYER_SKILL = 0,		// プレイヤースキル発動時
		ENEMY_SKILL = 1,		// エネミースキル発動時
		FORM_SKILL = 2,			// 陣形スキル発動時
		COMMANDER_ITEM = 3,		// 指揮官アイテム発動時
		EVENT_MESSAGE = 4, 		// イベントスキル用メッセージ1行表示
		CHANGE_OR_ADD_SOMEONE = 5, 	// 昔「モンスター交代」だったが総称に
		REINFORCEMENT_ENEMY = 6, 		// モンスター増援スキル専用
		REINFORCEMENT_PLAYER = 7,		// プレイヤー増援スキル専用
		JULIAN_BLOCK=8,
		RIHITO_APPROAHE, // リヒト接近
		RIHITO_APPROAHE_REVESE,
		PLAYER_FALL_OFF,		// 脱落スキル
		TOURNAMENT_P_IN_OUT,
		TOURNAMENT_CHANGE_SE,
		TOURNAMENT_WIN_JUMP,
		CHANGE_M_TO_O,
		CHANGE_O_TO_M,
		JYUUMA_TO_NORMAL,
		YAMI_TO_NORMAL,
		LAST_BOSS_DEAD, // 最終ボス死亡演出
		LOSE_LAST_BOSS,
		BLACK_OUT,
		BATTLE_LOSE,
		LOSE_FADE_ALL_DEAD, // 全滅フェードで倒れた演出
		LOSE_FADE_HERO_DEAD,
		FADE_ALL, // フェード全体
		PREEMPTIVE_MESS,
		OTHER,
		EVENT_MESSAGE2, // イベントスキル用メッセージ2行表示
	}
	
	/// <summary>
	/// The place goes into _me, the character into _you and the optional extra value into _value.
	/// Each list grows by one.
	/// </summary>
	public void change_or_add_charactor(int where, int who, int how=-1)
	{
		_me.Add(where);
		_you.Add(who);
		_value.Add(how);
		_animationType = (int)AnimType.CHANGE_OR_ADD_SOMEONE;
	}
	
	public void reinforcement_monster(List<int> order)
	{
		_me = order;
		_animationType = (int)AnimType.REINFORCEMENT_ENEMY;
	}
	
	/// <summary>
	/// order must be between 0 and 4, or the table lookup throws IndexOutOfRangeException. For
	/// example, order 2 picks 24. That entry is recorded in _value and also written into the shared
	/// battle party data.
	/// </summary>
	public void reinforcement_player(int order)
	{
		_me.Add(order);
		int[] formation = {
			31,
			29,
			24,
			16,
			0,
		};
		_value.Add(formation[order]);
		GameCore.m_battle._party_work._formation = formation[order];
		_animationType = (int)AnimType.REINFORCEMENT_PLAYER;
	}
	
	public void fall_off_player(List<int> order)
	{
		_me = order;
		_animationType = (int)AnimType.PLAYER_FALL_OFF;
	}
	
	public void nahato_approache()
	{
		_animationType = (int)AnimType.RIHITO_APPROAHE;
	}
	
	public void nahato_approache_reverse()
	{
		_animationType = (int)AnimType.RIHITO_APPROAHE_REVESE;
	}

	/// <summary>
	/// Builds a fixed enemy-skill action with one entry each in _me, _you and _helth. The two
	/// variants below differ only in animation number and skill text entry.
	/// </summary>
	public void total_eclipse()
	{
		_me.Add(10);
		_you.Add(10);
		_helth.Add(0);
		_animationType=(int)AnimType.ENEMY_SKILL;
		_animationNum = 217;
		_acter_name = MenuListText.GetText(MenuSheetType.MONSTER, 311);
		_skillName = MenuListText.GetText(MenuSheetType.MAGIC_ENE, 218);
	}
	
	public void jyuuma_no_tsubasa()
	{
		_me.Add(10);
		_you.Add(10);
		_helth.Add(0);
		_animationType=(int)AnimType.ENEMY_SKILL;
		_animationNum = 214;
		_acter_name = MenuListText.GetText(MenuSheetType.MONSTER, 311);
		_skillName = MenuListText.GetText(MenuSheetType.MAGIC_ENE, 215);
	}
	
	public void yami_no_tsubasa()
	{
		_me.Add(10);
		_you.Add(10);
		_helth.Add(0);
		_animationType=(int)AnimType.ENEMY_SKILL;
		_animationNum = 215;
		_acter_name = MenuListText.GetText(MenuSheetType.MONSTER, 311);
		_skillName = MenuListText.GetText(MenuSheetType.MAGIC_ENE, 216);
	}

	// 最後のボス死亡
	public void last_boss_dead()
	{
		_animationType=(int)AnimType.LAST_BOSS_DEAD;
	}

	// イベントメッセージを割り込ませる
	public void event_message_interrupt()
	{
		_animationType=(int)AnimType.EVENT_MESSAGE;
	}

	// 特殊な戦闘敗北の時
	public void battle_lose()
	{
		_animationType = (int)AnimType.BATTLE_LOSE;
	}
}

/// <summary>
/// The outcome for one target, filled in and then merged into a BattleAction. The slot-number
/// fields use -1 to mean not set.
/// </summary>
public class ActResult
{
	public int _you;
	public int _value;
	public bool _lp_damage;
	public bool _hit_flag;
	public bool _invalid_flag;
	public bool _critical_flag;
	public bool _hit_dark_flag;
	public bool _dmg_motion_invalid_flag;
	public bool _miss;
	public AvoidType _avoid;
	public bool _stun;
	public bool _isEvasiveDeadZone;
	public int _mikiri;
	public int _hirameki;
	public int _mikiri_hirameki;
	public BattleLogic.kind_id_bad_status_0 _bad_status_act;
	public bool _bad_status_blind;
	public bool _bad_status_poison;
	public BattleLogic.kind_id_bad_status_4 _bad_status_spirit;
	public int _shield;
	public int _counter;
	public int _helth;
	public int _use_spell;
	
	public ActResult ()
	{
		clear();
	}
	
	/// <summary>
	/// Sets the optional slot fields and _you to -1, because AddActResult and change_team_to_enemy
	/// test against -1.
	/// </summary>
	public void clear()
	{
		_you = -1;
		_value = 0;
		_lp_damage = false;
		_hit_flag = false;
		_invalid_flag = false;
		_critical_flag = false;
		_hit_dark_flag = false;
		_dmg_motion_invalid_flag = false;
		_miss = false;
		_stun = false;
		_isEvasiveDeadZone = false;
		_mikiri = -1;
		_avoid = AvoidType.NONE;
		_hirameki = -1;
		_mikiri_hirameki = -1;
		_bad_status_act = BattleLogic.kind_id_bad_status_0.NONE;
		_bad_status_blind = false;
		_bad_status_poison = false;
		_bad_status_spirit = BattleLogic.kind_id_bad_status_4.NONE;
		_shield = -1;
		_counter = -1;
		_helth = 0;
		_use_spell = 0;
	}

	public void resister_invalid()
	{
		// -10000 is the value that mix_at_bunshin_skill overwrites rather than adds to.
		_value = -10000;
		_miss = false;
		_hit_flag = false;
		_invalid_flag = true;
	}

	/// <summary>
	/// Adds 10 to each set slot number. For example, a _shield of 2 becomes 12, while -1 stays -1.
	/// _you is always shifted, so a _you of -1 becomes 9.
	/// </summary>
	public void change_team_to_enemy()
	{
		_you += 10;
		_mikiri += _mikiri!=-1 ? 10 : 0;
		_hirameki += _hirameki!=-1 ? 10 : 0;
		_mikiri_hirameki += _mikiri_hirameki!=-1 ? 10 : 0;
		_shield += _shield!=-1 ? 10 : 0;
		_counter += _counter!=-1 ? 10 : 0;
	}
}
