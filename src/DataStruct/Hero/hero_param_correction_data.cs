/*
 * Value type carrying eight hero parameter correction amounts, strength through hp, each copied by
 * the constructor into the field of the same name.
 */
namespace DataStruct.Hero
{
public struct hero_param_correction_data
{
	public		int 	_strength		;
	public		int 	_dexterity		;
	public		int 	_agility		;
	public		int 	_endure		;
	public		int 	_force		;
	public		int 	_will		;
	public		int 	_fascination		;
	public		int 	_hp		;
	
	public		hero_param_correction_data(
		int 	strength		, int 	dexterity		, int 	agility		, int 	endure		,
		int 	force		, int 	will		, int 	fascination		, int 	hp		
	)
	{
		_strength		= strength		;
		_dexterity		= dexterity		;
		_agility		= agility		;
		_endure		= endure		;
		_force		= force		;
		_will		= will		;
		_fascination		= fascination		;
		_hp		= hp		;
	}
}
}
