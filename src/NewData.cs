/*
 * Static lookup tables, each two rows by five columns; the position tables add an x,y pair to each
 * entry.
 */
using UnityEngine;

public class NewData
{
	public	static	int[,,]	m_FormationMenuPos = new int[,,]{
		{{183	,	87},{162	,	60},{204	,	33},{204	,	114},{162 ,	141}},
		{{154	,	87},{154 ,	45},{154	,	129},{183 ,	87},{212	,	87}}};
		
	public	static	int[,,]	m_FormationBattlePos = new int[,,]{
		{{22	,	16},{19	,	12},{25	,	20},{25	,	8},{19 ,	24}},
		{{18	,	16},{18 ,	12},{18	,	20},{22 ,	16},{26	,	16}}};
		
	public	static	int[,]	m_FormationSpeed = new int[,]{
		{2	,	3	,	1	,	1	,	3},
		{0	,	0	,	0	,	0	,	0}};

	public	static	int[,]	m_FormationTarget = new int[,]{
		{20	,	24	,	16	,	16	,	24},
		{32	,	28	,	28	,	8	,	4}};

	public	static	int[,]	m_FormationData = new int[,]{
		{0	,	0	,	0	,	0	,	0},
		{32	,	32	,	32	,	16	,	8}};

	/// <summary>
	/// Within each row, the lower and upper bounds split 1–100 into adjacent ranges. In row 0 these
	/// are 1–20, 21–44, 45–60, 61–76 and 77–100, so any roll from 1 to 100 matches exactly one
	/// column.
	/// </summary>
	public	static	int[,]	m_FormationRandomLower  = new int[,]{
		{1	,	21	,	45	,	61	,	77},
		{1	,	33	,	61	,	89	,	97}};

	public	static	int[,]	m_FormationRandomUpper  = new int[,]{
		{20	,	44	,	60	,	76	,	100},
		{32	,	60	,	88	,	96	,	100}};
		
	public NewData()
	{
	}
}
