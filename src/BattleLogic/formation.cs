/*
 * Holds one side's formation. setup copies a correction record out of
 * DataTable.formation_base_data_table, looked up by formation id and narabi, and the queries
 * answer from _id or from that copy. The power-up checks compare a correction factor against
 * exactly 1.25f, and the half-damage check combines two flags on the correction. Because formation
 * is a struct, calling setup on a copy leaves the original unchanged.
 */
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
	///陣形
	/// </summary>
	public struct formation
    {
        int _id;
        int _narabi;
        public formation_correction _correction;

        /// <summary>
		///セットアップ
		/// アラインメントが中立の場合何もしない
		/// </summary>
		public void setup(int formation_id, int narabi)
        {
            // When narabi equals e_narabi.NINU_NARABI the method returns before any assignment, so
            // _id, _narabi and _correction keep their earlier values.
            if (narabi == e_narabi.NINU_NARABI) return;

            _id = formation_id;
            _narabi = narabi;
            // The correction is picked by two indexes: formation id first, then narabi.
            _correction = DataTable.formation_base_data_table[formation_id]._corrections[narabi];
        }
        /// <summary>
		///補正再計算（状態変化後使用）
		/// </summary>
		public void setup()
        {
            // Only the stored correction is re-run here; _id and _narabi stay as they are.
            _correction.setup();
        }

        public bool FREE_FIGHT_confim()
        {
            return _id == (int)kind_id_formation_name.FREE_FIGHT_1
                        || _id == (int)kind_id_formation_name.FREE_FIGHT_2
                        || _id == (int)kind_id_formation_name.FREE_FIGHT_3
                        || _id == (int)kind_id_formation_name.FREE_FIGHT_4
                        || _id == (int)kind_id_formation_name.FREE_FIGHT_5;
        }

        public bool GENBU_JIN_confim()
        {
            return _id == (int)kind_id_formation_name.GENBU_JIN;
        }

        public bool SPELL_PYRAMID_confim()
        {
            return _id == (int)kind_id_formation_name.SPELL_PYRAMID;
        }

        public bool GENBU_JIN_or_spepira_confim()
        {
            return GENBU_JIN_confim() || SPELL_PYRAMID_confim();
        }



        /// <summary>
		///被ダメージ半減フラグを取得
		/// </summary>
		/// <param name="actendflag">行動終わりフラグ</param>
		/// <returns></returns>
		public bool is_half_damage(bool actendflag)
        {
            return is_always_half_damage() || is_before_act_half_damage(actendflag);
        }
        /// <summary>
		///攻撃力上昇フラグを取得
		/// </summary>
		/// <param name="attr">攻撃属性</param>
		/// <returns></returns>
		public bool is_power_up(attack_attribute attr)
        {
            // Each attribute group checks its own factor for exactly 1.25f. Beat, slash or thrust
            // use _physic_cor, shoot uses _shoot_cor, and heat, cold, thunder or magic use
            // _magic_cor. One matching group is enough to make the result true.
            return ((attr._beat || attr._slash || attr._thrust)
                            && _correction._physic_cor == 1.25f)
                || ((attr._shoot) && _correction._shoot_cor == 1.25f)
                || ((attr._heat || attr._cold || attr._thunder || attr._magic)
                            && _correction._magic_cor == 1.25f);
        }
        /// <summary>
		///攻撃力上昇フラグを取得
		/// </summary>
		/// <param name="use_level_id">使用レベル</param>
		/// <returns></returns>
		public bool is_power_up(int use_level_id)
        {
            // The checks run in order, so 13 is caught before the >= 6 branch. For example, 7
            // selects _magic_cor and 4 selects _shoot_cor, while 1, 2, 3, 5 or a negative value
            // fall through to _physic_cor.
            if (use_level_id == 0) //状態異常はない
            {
                return false;
            }
            else if (use_level_id == 13)  //占盤術はない
            {
                return false;
            }
            else if (use_level_id >= 6)
            {
                return _correction._magic_cor == 1.25f;
            }
            else if (use_level_id == 4)
            {
                return _correction._shoot_cor == 1.25f;
            }
            else
            {
                return _correction._physic_cor == 1.25f;
            }
        }
        /// <summary>
		///常時被ダメージ半減フラグを取得
		/// </summary>
		bool is_always_half_damage()
        {
            return _correction._always_damage_half_flag;
        }
        /// <summary>
		///行動終わりまでの被ダメージ半減フラグを取得
		/// </summary>
		bool is_before_act_half_damage(bool actendflag)
        {
            // This flag counts only while actendflag is false.
            return (!actendflag) && _correction._before_act_damage_half_flag;
        }

        /// <summary>
		///陣形番号
		/// </summary>
		public int id
        {
            get { return _id; }
        }
        /// <summary>
		///同陣営の数
		/// </summary>
		public int narabi
        {
            get { return _narabi; }
        }
    }

}
