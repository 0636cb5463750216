/*
 * Rolls shield guards and computes the defence value used against an attack. shield holds one
 * shield's stats and rolls per attack whether it guards, keeping the result in _active_flag and
 * the number of successes in _active_num. defense_manager owns one shield and keeps eight
 * per-attribute defence values, reserved and applied up/down corrections, and slayer and
 * defence-kind bits that can set _critical_flag. defense_calc reads the corrections that
 * down_value_apply copied in, along with the shield's latest guard result, so both must be in
 * place before it runs. It takes the lowest defence among the attack's attributes, adds the
 * correction, and adds the shield's defence once per successful guard.
 */
using UnityEngine;

namespace BattleLogic
{
    public class shield
    {
        public enum shield_type
        {
            NONE,
            SHIELD,
            GUARDER,
            ARCHFIENDS_SHIELD
        }
        /// <summary>
        /// _defense is added to the defence value once per successful guard; _dodge is the base
        /// guard rate that the guard rolls scale.
        /// </summary>
        public int _defense;
        public int _dodge;
        /// <summary>
        /// A guarder shield may still roll against non-damage skills, and
        /// defense_manager.is_invalid reports its guards. Its _defense is never added in
        /// defense_value_calc.
        /// </summary>
        public bool _guarder_flag;
        public bool _active_flag;
        /// <summary>
        /// Counts successful guards; it only grows until active_flag_reset zeroes it.
        /// </summary>
        public int _active_num;
        public attack_attribute _attribute = new attack_attribute();
        public shield_type _type;

        /// <summary>
		///盾を使うか調べ使うと決まれば効果を計算する
		/// skill_process.cs:  shield_judge_function()
		/// </summary>
		/// <param name="is_critical"></param>
		/// <param name="is_defense"></param>
		/// <param name="shield_judge_value"></param>
		/// <param name="attribute">攻撃属性</param>
        public void guard_judge(bool is_critical, bool is_defense, int shield_judge_value, attack_attribute attribute, bool is_damage_skill)
        {
            debug_monitor dm = GameCore.m_battle._dm_skill;

            // Non-damage skills can be guarded only by a guarder shield; any other shield is
            // switched off and the method ends.
            if (!is_damage_skill)
            {
                if (!_guarder_flag)
                {
                    dm.write("        ダメージを与えない技なので、通常盾が使えません。");
                    _active_flag = false;
                    return;
                }
            }

            // The guard also needs attribute.is_contain(_attribute) to hold; otherwise the shield
            // is off for this attack.
            if (!attribute.is_contain(_attribute))
            {
                dm.write("        盾の属性が攻撃属性に対応していません。");
                _active_flag = false;
                return;
            }

            int dodge_val;
            // Worked example: _dodge 30 and shield_judge_value 3 give 30 * 3 / 2 = 45 by integer
            // division, doubled to 90 when is_defense is set. The guard succeeds when the roll
            // from Sys.Rand(0, 100) is below that rate.
            dodge_val = _dodge * shield_judge_value / 2;
            dodge_val *= (is_defense ? 2 : 1);

            int judge_val;
            judge_val = Sys.Rand(0, 100);

            _active_flag = dodge_val > judge_val ? true : false;
            dm.write("       盾 の 基準回避率   : " + _dodge + " ％");
            dm.write("       計算後 回避率   : " + dodge_val + " ％");
            dm.write("       判定値   : " + judge_val);
            dm.write("       盾ガード" + (_active_flag ? "に、成功した!!" : "は、失敗した..."));

            // A success adds one to _active_num rather than setting it, so the count carries over
            // until active_flag_reset runs.
            if (_active_flag) _active_num++;
        }
        
        /// <summary>
        ///複数回攻撃技の盾を使うか調べて使うと決まれば効果を計算する
        /// skill_process.cs:  shield_judge_function()
        /// </summary>
        /// <param name="is_critical"></param>
        /// <param name="is_defense"></param>
        /// <param name="shield_judge_value"></param>
        /// <param name="attribute">攻撃属性</param>
        /// <param name="hit_num">攻撃回数</param>
        public void multi_hit_guard_judge(bool is_critical, bool is_defense, int shield_judge_value, attack_attribute attribute, bool is_damage_skill, int hit_num, bool is_debug_cmd_on)
        {
            debug_monitor dm = GameCore.m_battle._dm_skill;
            if (!is_damage_skill)
            {
                if (!_guarder_flag)
                {
                    dm.write("        ダメージを与えない技なので、通常盾が使えません。");
                    _active_flag = false;
                    return;
                }
            }

            // Unlike guard_judge, this multi-hit roll disables the shield outright on a critical
            // hit.
            if (is_critical)
            {
                dm.write("        被クリティカルにより、盾が使えません。");
                _active_flag = false;
                return;
            }

            if (!attribute.is_contain(_attribute))
            {
                dm.write("        盾の属性が攻撃属性に対応していません。");
                _active_flag = false;
                return;
            }

            //デバコマで確定盾が成功したときの強制ガード
            if (is_debug_cmd_on)
            {
                // The debug path credits every hit as guarded without rolling; with hit_num 0 the
                // flag ends false.
                dm.write("       【デバコマ】確定盾発動で強制ガードした!!");
                dm.push_indent();
                _active_num = hit_num;
                _active_flag = (_active_num > 0);
                return;
            }

            // The rate is computed once, doubled when is_defense is set, and reused for every hit.
            int dodge_add_val;
            dodge_add_val = _dodge * shield_judge_value / 2; // 多段盾の場合、防御側に補正がかかるのは判定前
            dodge_add_val *= (is_defense ? 2 : 1);

            dm.write("       盾 の 基準回避率   : " + _dodge + " ％");
            dm.write("       計算後 回避率   : " + dodge_add_val + " ％");

            // Each hit gets its own roll against the same rate. For example, hit_num 3 with rolls
            // 10, 70 and 20 against a rate of 45 adds 2 to _active_num.
            for (int i = 0; i < hit_num; i++)
            {

                int judge_val;
                judge_val = Sys.Rand(0, 100);

                _active_flag = dodge_add_val > judge_val ? true : false;
                dm.write("       判定値   : " + judge_val);
                dm.write("       盾ガード" + (_active_flag ? "に、成功した!!" : "は、失敗した..."));

                if (_active_flag) _active_num++;
            }
            // After the loop the flag shows whether any guard has been counted, not just the last
            // roll. Because _active_num is not zeroed first, successes from earlier rolls also
            // count.
            _active_flag = (_active_num > 0);
        }
        /// <summary>
		///盾フラグ(成功したフラグ)をリセット
		/// </summary>
		public void active_flag_reset()
        {
            // Both guard methods add to _active_num, so without this call successes from earlier
            // attacks stay counted.
            _active_flag = false;
            _active_num = 0;
        }

        /// <summary>
		///盾のパラメータをセットする
		/// </summary>
		/// <param name="defense">防御力</param>
		/// <param name="dodge">確率</param>
		/// <param name="is_guarder">ガーダーか？</param>
		/// <param name="attribute">攻撃属性</param>
		public void set(int defense, int dodge, bool is_guarder, attack_attribute attribute)
        {
            _defense = defense;
            _dodge = dodge;
            _guarder_flag = is_guarder;
            // set leaves _active_flag, _active_num and _type unchanged.
            _attribute = attribute;
        }
    }
    /// <summary>
	///防御値計算を行う
	/// この関数に入る過程で各防御値はダウンしている
	/// </summary>
	public class defense_manager
    {
        /// <summary>防御値</summary>
        public int _defense;
        /// <summary>防御値</summary>
        public int _slash, _beat, _thrust, _shoot, _heat, _cold, _thunder, _magic;

        /// <summary>
        /// These are the applied corrections that defense_value_calc reads. They change only
        /// through down_value_apply and def_correction_reset.
        /// </summary>
        private int _def_down, _physic_def_down, _magic_def_down;
        private bool _physic_def_half;

        /// <summary>防御判定値を参照する変数が保存される。processで使用。</summary>
        public int _def_down_reserved, _physic_def_down_reserved, _magic_def_down_reserved;
        public bool _physic_def_half_reserved;

        /// <summary>防御値を変更したときに記録される</summary>
        public int _def_up, _physic_def_up, _magic_def_up;

        /// <summary>盾を持ってるかフラグ</summary>
        public bool _shield_have_flag;
        /// <summary>無力かフラグ</summary>
        public bool _shield_invalid_flag;
        /// <summary>クリティカルなのかフラグ</summary>
        public bool _critical_flag;

        /// <summary>盾オブジェクト</summary>
        public shield _shield;

        /// <summary>スレイヤー値ビット</summary>
        public judge_bit_slayer _slayer_bit;
        public judge_bit_defense _defense_kind_resist;

        /// <summary>デバッグ出力先</summary>
        public debug_monitor _dm;

        public defense_manager()
        {
            // The shield exists from construction on; all_reset swaps in a fresh instance rather
            // than clearing this one.
            _shield = new shield();
        }
        /// <summary>
		///盾の能力セットアップ
		/// </summary>
		/// <param name="defense">防御</param> <param name="dodge">回避</param>
		/// <param name="is_guarder">ガーダーフラグ</param> <param name="attribute">属性</param>
		public void shield_setup(int defense, int dodge, bool is_guarder, attack_attribute attribute)
        {
            _shield.set(defense, dodge, is_guarder, attribute);

            // A negative dodge marks the defender as having no shield; zero or above counts as
            // having one. Setup also clears the invalid and critical flags.
            _shield_have_flag = dodge < 0 ? false : true;
            _shield_invalid_flag = false;
            _critical_flag = false;
        }
        /// <summary>
		///盾持ってるフラグを返す
		/// </summary>
		/// <returns>フラグ</returns>
		public bool has_shield()
        {
            return _shield_have_flag;
        }
        /// <summary>
		///盾情報のリセット
		/// </summary>
		public void shield_reset()
        {
            // Clears the critical flag and the shield's guard result, but keeps the shield's stats
            // and all defence values.
            _critical_flag = false;
            _shield.active_flag_reset();
        }
        /// <summary>
		///防御値を計算する
		/// </summary>
		/// <param name="attribute">攻撃属性</param>
		/// <param name="dm">デバッグ出力先</param>
		public void defense_calc(attack_attribute attribute, debug_monitor dm)
        {
            // The monitor is stored for defense_value_calc to log to, and _defense is zeroed
            // before it is recomputed.
            _dm = dm;
            _defense = 0;
            defense_value_calc(attribute);
        }
        /// <summary>
		///無力状態か？フラグを返す
		/// </summary>
		/// <returns>フラグを返す</returns>
		public bool is_invalid
        {
            // True only when a guarder shield guarded in its latest roll. Both operands are bools,
            // so & acts as a logical and.
            get { return _shield._guarder_flag & _shield._active_flag; }
        }
        /// <summary>
		///防御値下落値の適用
		/// </summary>
		public void down_value_apply()
        {
            // Copies the reserved values into the ones defense_value_calc uses; reserved values
            // have no effect until this runs.
            _def_down = _def_down_reserved;
            _physic_def_down = _physic_def_down_reserved;
            _magic_def_down = _magic_def_down_reserved;
            _physic_def_half = _physic_def_half_reserved;
        }
        /// <summary>
		///防御値上昇値の相殺
		/// </summary>
		public void def_down_attenuate()
        {
            // Multiplying before dividing truncates only once: 10 becomes 30 and then 7, and -10
            // becomes -30 and then -7, since C# integer division truncates toward zero.
            // _physic_def_up is left as is.
            _def_up *= 3;
            _def_up /= 4;
            _magic_def_up *= 3;
            _magic_def_up /= 4;
        }
        /// <summary>
		///防御値補正のリセット
		/// </summary>
		public void def_correction_reset()
        {
            // Zeroes the applied downs and the recorded ups. The *_reserved fields are not
            // touched, so a later down_value_apply brings the downs back.
            _def_down = 0;
            _physic_def_down = 0;
            _magic_def_down = 0;
            _physic_def_half = false;
            _def_up = 0;
            _physic_def_up = 0;
            _magic_def_up = 0;
        }
        /// <summary>
		///全てのリセット
		/// </summary>
		public void all_reset()
        {
            _shield_have_flag = false;
            _shield_invalid_flag = false;
            _critical_flag = false;
            _defense = 0;
            // The old shield is dropped and a new one created, so any reference still held to the
            // previous shield no longer affects this manager.
            _shield = null;
            _shield = new shield();
            _slash = 0;
            _beat = 0;
            _thrust = 0;
            _shoot = 0;
            _heat = 0;
            _cold = 0;
            _thunder = 0;
            _magic = 0;

            def_correction_reset();

            // Slayer and defence-kind bits are zeroed here; the *_reserved corrections are not.
            _slayer_bit = 0;
            _defense_kind_resist = 0;
        }
        /// <summary>
		///防御側の防御属性を付与
		/// </summary>
		public void defense_kind_add(judge_bit_defense bit)
        {
            _defense_kind_resist |= bit;
        }
        /// <summary>
		///防御側の防御属性を付与
		/// </summary>
		public void defense_kind_add(kind_id_defense def)
        {
            // The enum value is used as a bit position; for example, a value of 3 sets bit 0x8.
            defense_kind_add((judge_bit_defense)(1 << (int)def));
        }


        /// <summary>
		///スレイヤーフラグを付与
		/// </summary>
		/// <param name="bit">対象のスレイヤー値ビット</param>
		public void slayer_add(judge_bit_slayer bit)
        {
            _slayer_bit |= bit;
        }
        /// <summary>
		///スレイヤーフラグを付与
		/// </summary>
		/// <param name="slayer">対象スレイヤー値</param>
		public void slayer_add(kind_id_slayer slayer)
        {
            // kind_id_slayer.ZERO adds no bit.
            if (slayer == kind_id_slayer.ZERO) return;
            slayer_add((judge_bit_slayer)(1 << (int)slayer));
        }
        /// <summary>
		///スレイヤー判定
		/// </summary>
		/// <param name="bit">判定する武器の属性</param>
		public void slayer_calc(judge_bit_slayer bit)
        {
            // This only ever sets _critical_flag. A non-matching bit leaves an earlier true in
            // place until shield_reset, shield_setup or all_reset clears it.
            _critical_flag |= ((_slayer_bit & bit) == 0) ? false : true;
        }

        public bool is_undead()
        {
            return ((_slayer_bit & judge_bit_slayer.UNDEAD) == 0) ? false : true;
        }

        public bool is_different_sex(judge_bit_slayer ref_bit)
        {
            bool flag = false;

            // True when the defender has MALE and ref_bit has FEMALE, or the reverse. A defender
            // holding both bits matches a ref_bit with either one.
            flag |= ((_slayer_bit & judge_bit_slayer.MALE   ) != 0 && (ref_bit & judge_bit_slayer.FEMALE) != 0);
            flag |= ((_slayer_bit & judge_bit_slayer.FEMALE ) != 0 && (ref_bit & judge_bit_slayer.MALE  ) != 0);
            flag |= ((_slayer_bit & (judge_bit_slayer.MALE | judge_bit_slayer.FEMALE)) == (judge_bit_slayer.MALE | judge_bit_slayer.FEMALE) && ((ref_bit & judge_bit_slayer.MALE) != 0 || (ref_bit & judge_bit_slayer.FEMALE) != 0));

            return flag;
        }

        public bool is_attack_kind_invalid(judge_bit_attack bit)
        {
            bool flag = true;

            // Each masked value is a single bit of 2 or more, so > 1 works as a non-zero test. The
            // checks run in order: defence bit 0x002 with attack bit 0x002 makes the attack
            // invalid, while defence bit 0x002 with attack bit 0x004 sets _critical_flag and
            // returns false. Each remaining pair moves both masks up one bit.
            if (((int)_defense_kind_resist & 0x002) > 1 && ((int)bit & 0x002) > 1) return true;
            if (((int)_defense_kind_resist & 0x002) > 1 && ((int)bit & 0x004) > 1) { _critical_flag |= flag; return false; }
            if (((int)_defense_kind_resist & 0x004) > 1 && ((int)bit & 0x008) > 1) return true;
            if (((int)_defense_kind_resist & 0x008) > 1 && ((int)bit & 0x010) > 1) return true;
            if (((int)_defense_kind_resist & 0x010) > 1 && ((int)bit & 0x020) > 1) return true;
            if (((int)_defense_kind_resist & 0x020) > 1 && ((int)bit & 0x040) > 1) return true;

            return false;
        }

        public bool is_attack_kind_invalid(int value)
        {
            judge_bit_attack bit = judge_bit_attack.NONE;
            // Codes 1 to 6 map to GROUND, ANTI_AIR, GAZE, SONIC, THROW and WATER, and any other
            // value maps to NONE. The result is then judged by the bit overload.
            bit = (value == 1) ? judge_bit_attack.GROUND :
                  (value == 2) ? judge_bit_attack.ANTI_AIR :
                  (value == 3) ? judge_bit_attack.GAZE :
                  (value == 4) ? judge_bit_attack.SONIC :
                  (value == 5) ? judge_bit_attack.THROW :
                  (value == 6) ? judge_bit_attack.WATER :
                                 judge_bit_attack.NONE;
            return is_attack_kind_invalid(bit);
        }
        /// <summary>
		///防御値の計算
		/// </summary>

        void defense_value_calc(attack_attribute aa)
        {
            int def_buf;
            string def_name;
            int physic_def;

            // These locals shadow the fields, so the halving below changes only this calculation
            // and the stored values stay intact.
            int _slash = this._slash;
            int _beat = this._beat;
            int _thrust = this._thrust;
            int _shoot = this._shoot;
            int _heat = this._heat;
            int _cold = this._cold;
            int _thunder = this._thunder;
            int _magic = this._magic;


            // Attributes the attack lacks count as 0xff, so the minimum is taken over the attack's
            // own attributes only. For example, a slash and heat attack against slash 40 and heat
            // 25 gives 25.
            _defense = Mathf.Min(
                aa._slash ? _slash : 0xff,
                aa._beat ? _beat : 0xff,
                aa._thrust ? _thrust : 0xff,
                aa._shoot ? _shoot : 0xff,
                aa._heat ? _heat : 0xff,
                aa._cold ? _cold : 0xff,
                aa._thunder ? _thunder : 0xff,
                aa._magic ? _magic : 0xff);

            _dm.write("      防御側 : "
                + _slash.ToString("D3") + " "
                + _beat.ToString("D3") + " "
                + _thrust.ToString("D3") + " "
                + _shoot.ToString("D3") + " "
                + _heat.ToString("D3") + " "
                + _cold.ToString("D3") + " "
                + _thunder.ToString("D3") + " "
                + _magic.ToString("D3"));
            _dm.push_indent();

            // A critical hit ignores every defence value and correction. Only a non-guarder
            // shield's defence, once per successful guard, is kept, and no clamp to 255 is
            // applied.
            if (_critical_flag)
            {
                _dm.write("      クリティカルを受けているので 防御は 0 で計算します。");
                _defense = 0;
                if (_shield._active_flag && !_shield._guarder_flag)
                {
                    _defense += _shield._active_num * _shield._defense;
                }
                return;
            }

            // Half defence halves slash, beat, thrust, shoot and heat by integer division but
            // leaves cold, thunder and magic. The minimum is then taken again from the halved
            // locals.
            if (_physic_def_half)
            {
                _dm.write("      防御半減中 のため 斬・殴・突・射・熱 の防御に補正がかかります。");

                _slash /= 2;
                _beat /= 2;
                _thrust /= 2;
                _shoot /= 2;
                _heat /= 2;

                _dm.write("      半減後 : "
                    + _slash.ToString("D3") + " "
                    + _beat.ToString("D3") + " "
                    + _thrust.ToString("D3") + " "
                    + _shoot.ToString("D3") + " "
                    + _heat.ToString("D3") + " "
                    + _cold.ToString("D3") + " "
                    + _thunder.ToString("D3") + " "
                    + _magic.ToString("D3"));


                _defense = Mathf.Min(
                    aa._slash ? _slash : 0xff,
                    aa._beat ? _beat : 0xff,
                    aa._thrust ? _thrust : 0xff,
                    aa._shoot ? _shoot : 0xff,
                    aa._heat ? _heat : 0xff,
                    aa._cold ? _cold : 0xff,
                    aa._thunder ? _thunder : 0xff,
                    aa._magic ? _magic : 0xff);
                _dm.push_indent();
            }

            //防御値の決める過程に入る
            //最小の防御力の部位を見つける
            def_buf = 0xff;
            def_name = "無";
            // This scan repeats the minimum only to name the chosen attribute for the log. Because
            // the test is a strict <, on a tie the first attribute in this order keeps the name.
            if (aa._slash && _slash < def_buf) { def_name = "斬"; def_buf = _slash; }
            if (aa._beat && _beat < def_buf) { def_name = "打"; def_buf = _beat; }
            if (aa._thrust && _thrust < def_buf) { def_name = "突"; def_buf = _thrust; }
            if (aa._shoot && _shoot < def_buf) { def_name = "射"; def_buf = _shoot; }
            if (aa._heat && _heat < def_buf) { def_name = "炎"; def_buf = _heat; }
            if (aa._cold && _cold < def_buf) { def_name = "氷"; def_buf = _cold; }
            if (aa._thunder && _thunder < def_buf) { def_name = "雷"; def_buf = _thunder; }
            if (aa._magic && _magic < def_buf) { def_name = "状"; def_buf = _magic; }
            // With no attribute applied, defence becomes 0 rather than 255.
            _defense = (aa._slash || aa._beat || aa._thrust || aa._shoot || aa._heat || aa._cold || aa._thunder || aa._magic) ? _defense : 0;
            _dm.write("      決定属性 : " + def_name + "    防御力 " + def_buf.ToString("D3"));

            //物理か魔法かで補正値を切り替える
            if (aa.is_physical())
                physic_def = _def_up - _def_down + _physic_def_up - _physic_def_down;
            else
                physic_def = _def_up - _def_down + _magic_def_up - _magic_def_down;
            // The correction sums the general up and down values with the physical pair when
            // aa.is_physical() holds, and with the magic pair otherwise. For example, _def_up 5,
            // _def_down 10, _physic_def_up 0 and _physic_def_down 20 give -25.
            _dm.write("      補正値 : " + physic_def);

            int recent_buf_shield_power = 0;
            // Shield defence is added only when the shield is owned, not marked by
            // _shield_invalid_flag, active and not a guarder.
            if (!_shield_invalid_flag && _shield_have_flag && _shield._active_flag
                        && !_shield._guarder_flag)
            {
                recent_buf_shield_power = _shield._defense * _shield._active_num;
                _dm.write("      盾加算 : " + recent_buf_shield_power);
            }

            //補正込みの防御力計算
            _defense = Mathf.Clamp(_defense + physic_def, 0, 255);

            // Clamping both before and after the shield addition changes the result: defence 40
            // with a correction of -50 clamps to 0, and a shield adding 20 then yields 20 rather
            // than the 10 a single clamp would give.
            _defense = Mathf.Clamp(_defense + recent_buf_shield_power, 0, 255);

            _dm.write("      防御値【確定】 : " + _defense);
            _dm.push_indent();
        }

        public int defense
        {
            get { return _defense; }
        }
        public bool shield_active_confim
        {
            get{return _shield._active_flag;}
        }
        /// <summary>
        /// These getters add the shield's defence once whenever the shield is active, guarder or
        /// not and regardless of _active_num. The setters write the raw field that
        /// defense_value_calc reads.
        /// </summary>
        public int slash
        {
            get { return _slash + ((_shield._active_flag) ? _shield._defense : 0); }
            set { _slash = value; }
        }
        public int beat
        {
            get { return _beat + ((_shield._active_flag) ? _shield._defense : 0); }
            set { _beat = value; }
        }
        public int thrust
        {
            get { return _thrust + ((_shield._active_flag) ? _shield._defense : 0); }
            set { _thrust = value; }
        }
        public int shoot
        {
            get { return _shoot + ((_shield._active_flag) ? _shield._defense : 0); }
            set { _shoot = value; }
        }
        public int heat
        {
            get { return _heat + ((_shield._active_flag) ? _shield._defense : 0); }
            set { _heat = value; }
        }
        public int cold
        {
            get { return _cold + ((_shield._active_flag) ? _shield._defense : 0); }
            set { _cold = value; }
        }
        public int thunder
        {
            get { return _thunder + ((_shield._active_flag) ? _shield._defense : 0); }
            set { _thunder = value; }
        }
        public int magic
        {
            get { return _magic + ((_shield._active_flag) ? _shield._defense : 0); }
            set { _magic = value; }
        }

    }
}
