/*
 * Holds an enemy formation's skill setup. It stores a use pattern, a percent ID and exactly three
 * EnemyFormSkill entries. Each entry pairs a skill ID with five join IDs, all kept in fixed-size
 * arrays filled from constructor arguments.
 */
namespace DataStruct.Formation
{
// 陣形 陣形スキル
public class EnemyFormSkillData
{
	public int	_use_ptn;
	public int 	_use_percent_id;
	public EnemyFormSkill []	_form_skill;
	public EnemyFormSkillData(int	ptn,
							  int	percent,
							  EnemyFormSkill skill_0, EnemyFormSkill skill_1,
	                          EnemyFormSkill skill_2
	)
	{
		_use_ptn	= ptn;
		_use_percent_id	= percent;
		// The length is fixed at three, and null arguments are stored as they are, so readers of
		// _form_skill may meet null slots.
		_form_skill		= new EnemyFormSkill[3];
		_form_skill[0] = skill_0; _form_skill[1] = skill_1; _form_skill[2] = skill_2;
	}
}
	
	// 陣形 陣形スキル
	public class EnemyFormSkill
{
		public int		_skill_id;		// 使用陣形スキル
		public int []	_join_id;		// 合流英数	
		public EnemyFormSkill(int	skill_id,
							  int	join_id_0, int	join_id_1, int join_id_2, int join_id_3,
		                      int	join_id_4
		)
		{
		_skill_id = 0;
		_join_id = new int[5];
		
		_skill_id	= skill_id;
		_join_id[0]	= join_id_0; _join_id[1]	= join_id_1; _join_id[2]	= join_id_2;
		_join_id[3]	= join_id_3; _join_id[4]	= join_id_4;
		}
	}
}
