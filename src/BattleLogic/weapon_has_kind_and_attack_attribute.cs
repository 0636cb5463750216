/*
 * Two small battle types. weapon_has_kind is a set of per-kind boolean flags with no behavior.
 * attack_attribute holds the eight attack-attribute flags that BattleSkillObject copies from skill
 * rows. An attack_attribute can be cleared, copied from another instance or decoded from a packed
 * int, and it answers whether it is physical, has any attribute, or overlaps another set.
 */
using UnityEngine;
using DataStruct;


namespace BattleLogic {
	public class weapon_has_kind
	{
		public bool zero_flag;
		public bool sword_flag;
		public bool scimitar_flag;
		public bool fleuret_flag;
		public bool raipier_flag;
		public bool axe_flag;
		public bool club_flag;
		public bool stuff_flag;
		public bool star_sword_flag;
		public bool stone_0_flag;
		public bool stone_1_flag;
		public bool stone_2_flag;
		public bool v_shield_flag;
		public bool potion_flag;
		public bool shield_flag;
		public bool guarder_flag;
		public bool great_sword_flag;
		public bool shamshir_flag;
		public bool bastard_flag;
		public bool pole_arm_flag;
		public bool halbert_flag;
		public bool trident_flag;
		public bool bow_flag;
		public bool ice_blade_flag;
		public bool instrument_flag;
		public bool amulet_flat;
	}

	public class attack_attribute
	{
		public bool _slash;
		public bool _beat;
		public bool _thrust;
		public bool _shoot;
		public bool _heat;
		public bool _cold;
		public bool _thunder;
		public bool _magic;

		public void clear()
		{
			_slash = _beat = _thrust = _shoot =
				_heat = _cold = _thunder = _magic = false;
		}
		public void set_up( attack_attribute aa )
		{
			_slash   = aa._slash;
			_beat    = aa._beat;
			_thrust  = aa._thrust;
			_shoot   = aa._shoot;
			_heat    = aa._heat;
			_cold    = aa._cold;
			_thunder = aa._thunder;
			_magic   = aa._magic;
		}
		/// <summary>
		/// Bit 7 is slash, down to bit 0 for magic, and only the low eight bits are read; 0xC1 sets
		/// slash, beat and magic.
		/// </summary>
		public void set_up( int tmp )
		{
			_slash   = ( tmp & 1 << 7 ) > 0;
			_beat    = ( tmp & 1 << 6 ) > 0;
			_thrust  = ( tmp & 1 << 5 ) > 0;
			_shoot   = ( tmp & 1 << 4 ) > 0;
			_heat    = ( tmp & 1 << 3 ) > 0;
			_cold    = ( tmp & 1 << 2 ) > 0;
			_thunder = ( tmp & 1 << 1 ) > 0;
			_magic = ( tmp & 1 ) > 0;
		}

		/// <summary>
		/// Physical means any of the four weapon attributes. Heat, cold, thunder and magic count
		/// only toward is_any.
		/// </summary>
		public bool is_physical() { return _slash != false || _beat != false || _thrust != false || _shoot != false; }
        public bool is_any() { return is_physical() != false || _heat != false || _cold != false || _thunder != false || _magic != false; }

        /// <summary>
        /// True when the two sets share at least one attribute: slash+heat against heat alone is
        /// true, and two empty sets give false.
        /// </summary>
        public bool is_contain( attack_attribute aa ) { return ( _slash && aa._slash ) || ( _beat && aa._beat ) || (_thrust && aa._thrust ) || (_shoot && aa._shoot ) ||
															   ( _heat && aa._heat ) || ( _cold && aa._cold ) || (_thunder && aa._thunder ) || ( _magic && aa._magic ); }
	}
}
