/*
 * Holds skill-derivation data records that only store values and compute nothing.
 * skill_hirameki_data pairs one derived skill ID with a difficulty. skill_hirameki_hasei_data ties
 * an origin skill ID to exactly twenty such pairs. form_skill_hirameki_hasei_data keeps five pairs
 * with no origin ID. skill_mikiri_data stores one origin, derived and difficulty triple.
 * skill_renzoku_kougeki_data stores an origin ID and four contained skill IDs. Each constructor
 * copies its arguments into fields by position, so argument order fixes slot order, and nothing is
 * validated or shared between instances.
 */
namespace DataStruct.Skill
{
    /// <summary>
    /// 技ひらめき生成情報.
    /// </summary>
    public class skill_hirameki_data
    {
        /// <summary>
        /// 生成技ID.
        /// </summary>
        public int _id;

        /// <summary>
        /// 生成難易度.
        /// </summary>
        public int _difficulty;

        /// <summary>
        /// デフォルトコンストラクタ.
        /// </summary>
        public skill_hirameki_data()
        {
        }
    }

    /// <summary>
    /// 技ひらめき生成マスタ.
    /// </summary>
    public class skill_hirameki_hasei_data
    {
        /// <summary>
        /// Copied from origin_skill_id; the twenty entries in _skill_hirameki_data are the
        /// candidates recorded for this one skill.
        /// </summary>
        public int _skill_id;
        /// <summary>
        /// After construction this array always has length 20 with no null element, and slot i
        /// holds skill_id_i and skill_difficulty_i; code that reassigns the public field loses both
        /// guarantees.
        /// </summary>
        public skill_hirameki_data[] _skill_hirameki_data;

        /// <summary>
        /// Construct function。
        /// </summary>
        /// <param name="origin_skill_id"></param>
        /// <param name="skill_id_0"></param>
        /// <param name="skill_difficulty_0"></param>
        /// <param name="skill_id_1"></param>
        /// <param name="skill_difficulty_1"></param>
        /// <param name="skill_id_2"></param>
        /// <param name="skill_difficulty_2"></param>
        /// <param name="skill_id_3"></param>
        /// <param name="skill_difficulty_3"></param>
        /// <param name="skill_id_4"></param>
        /// <param name="skill_difficulty_4"></param>
        /// <param name="skill_id_5"></param>
        /// <param name="skill_difficulty_5"></param>
        /// <param name="skill_id_6"></param>
        /// <param name="skill_difficulty_6"></param>
        /// <param name="skill_id_7"></param>
        /// <param name="skill_difficulty_7"></param>
        /// <param name="skill_id_8"></param>
        /// <param name="skill_difficulty_8"></param>
        /// <param name="skill_id_9"></param>
        /// <param name="skill_difficulty_9"></param>
        /// <param name="skill_id_10"></param>
        /// <param name="skill_difficulty_10"></param>
        /// <param name="skill_id_11"></param>
        /// <param name="skill_difficulty_11"></param>
        /// <param name="skill_id_12"></param>
        /// <param name="skill_difficulty_12"></param>
        /// <param name="skill_id_13"></param>
        /// <param name="skill_difficulty_13"></param>
        /// <param name="skill_id_14"></param>
        /// <param name="skill_difficulty_14"></param>
        /// <param name="skill_id_15"></param>
        /// <param name="skill_difficulty_15"></param>
        /// <param name="skill_id_16"></param>
        /// <param name="skill_difficulty_16"></param>
        /// <param name="skill_id_17"></param>
        /// <param name="skill_difficulty_17"></param>
        /// <param name="skill_id_18"></param>
        /// <param name="skill_difficulty_18"></param>
        /// <param name="skill_id_19"></param>
        /// <param name="skill_difficulty_19"></param>
        public skill_hirameki_hasei_data(
            int origin_skill_id, int skill_id_0, int skill_difficulty_0, int skill_id_1, int skill_difficulty_1,
            int skill_id_2, int skill_difficulty_2, int skill_id_3, int skill_difficulty_3, int skill_id_4, int skill_difficulty_4,
            int skill_id_5, int skill_difficulty_5, int skill_id_6, int skill_difficulty_6, int skill_id_7, int skill_difficulty_7,
            int skill_id_8, int skill_difficulty_8, int skill_id_9, int skill_difficulty_9, int skill_id_10, int skill_difficulty_10,
            int skill_id_11, int skill_difficulty_11, int skill_id_12, int skill_difficulty_12, int skill_id_13, int skill_difficulty_13,
            int skill_id_14, int skill_difficulty_14, int skill_id_15, int skill_difficulty_15, int skill_id_16, int skill_difficulty_16,
            int skill_id_17, int skill_difficulty_17, int skill_id_18, int skill_difficulty_18, int skill_id_19, int skill_difficulty_19)
        {
            _skill_id = origin_skill_id;
            // The length 20 must match the number of argument pairs; the constructor writes
            // indexes 0 through 19 directly, so a smaller array would throw
            // IndexOutOfRangeException on the first write past its end.
            _skill_hirameki_data = new skill_hirameki_data[20];
            // Elements are created before the assignments below because a new array of a class
            // type starts with every element null, and writing _skill_hirameki_data[0]._id into a
            // null element would throw NullReferenceException.
            for (int i = 0; i < 20; i++) _skill_hirameki_data[i] = new skill_hirameki_data();

            // Pairs are stored strictly by position: argument pair k goes to slot k, for example
            // skill_id_3 and skill_difficulty_3 land in _skill_hirameki_data[3]. Empty slots get
            // no special mark, so whatever placeholder value the caller passes, such as 0, is
            // stored unchanged and readers must treat it themselves.
            _skill_hirameki_data[0]._id = skill_id_0;
            _skill_hirameki_data[0]._difficulty = skill_difficulty_0;
            _skill_hirameki_data[1]._id = skill_id_1;
            _skill_hirameki_data[1]._difficulty = skill_difficulty_1;
            _skill_hirameki_data[2]._id = skill_id_2;
            _skill_hirameki_data[2]._difficulty = skill_difficulty_2;
            _skill_hirameki_data[3]._id = skill_id_3;
            _skill_hirameki_data[3]._difficulty = skill_difficulty_3;
            _skill_hirameki_data[4]._id = skill_id_4;
            _skill_hirameki_data[4]._difficulty = skill_difficulty_4;
            _skill_hirameki_data[5]._id = skill_id_5;
            _skill_hirameki_data[5]._difficulty = skill_difficulty_5;
            _skill_hirameki_data[6]._id = skill_id_6;
            _skill_hirameki_data[6]._difficulty = skill_difficulty_6;
            _skill_hirameki_data[7]._id = skill_id_7;
            _skill_hirameki_data[7]._difficulty = skill_difficulty_7;
            _skill_hirameki_data[8]._id = skill_id_8;
            _skill_hirameki_data[8]._difficulty = skill_difficulty_8;
            _skill_hirameki_data[9]._id = skill_id_9;
            _skill_hirameki_data[9]._difficulty = skill_difficulty_9;
            _skill_hirameki_data[10]._id = skill_id_10;
            _skill_hirameki_data[10]._difficulty = skill_difficulty_10;
            _skill_hirameki_data[11]._id = skill_id_11;
            _skill_hirameki_data[11]._difficulty = skill_difficulty_11;
            _skill_hirameki_data[12]._id = skill_id_12;
            _skill_hirameki_data[12]._difficulty = skill_difficulty_12;
            _skill_hirameki_data[13]._id = skill_id_13;
            _skill_hirameki_data[13]._difficulty = skill_difficulty_13;
            _skill_hirameki_data[14]._id = skill_id_14;
            _skill_hirameki_data[14]._difficulty = skill_difficulty_14;
            _skill_hirameki_data[15]._id = skill_id_15;
            _skill_hirameki_data[15]._difficulty = skill_difficulty_15;
            _skill_hirameki_data[16]._id = skill_id_16;
            _skill_hirameki_data[16]._difficulty = skill_difficulty_16;
            _skill_hirameki_data[17]._id = skill_id_17;
            _skill_hirameki_data[17]._difficulty = skill_difficulty_17;
            _skill_hirameki_data[18]._id = skill_id_18;
            _skill_hirameki_data[18]._difficulty = skill_difficulty_18;
            _skill_hirameki_data[19]._id = skill_id_19;
            _skill_hirameki_data[19]._difficulty = skill_difficulty_19;
        }
    }

    /// <summary>
    /// フォームチェンジ技ひらめき生成マスタ.
    /// </summary>
    public class form_skill_hirameki_hasei_data
    {
        /// <summary>
        /// Always length 5 with no null element after construction; unlike
        /// skill_hirameki_hasei_data, nothing inside the object records which skill these entries
        /// belong to.
        /// </summary>
        public skill_hirameki_data[] _skill_hirameki_data;

        /// <summary>
        /// Construct function。
        /// </summary>
        /// <param name="skill_id_0"></param>
        /// <param name="skill_difficulty_0"></param>
        /// <param name="skill_id_1"></param>
        /// <param name="skill_difficulty_1"></param>
        /// <param name="skill_id_2"></param>
        /// <param name="skill_difficulty_2"></param>
        /// <param name="skill_id_3"></param>
        /// <param name="skill_difficulty_3"></param>
        /// <param name="skill_id_4"></param>
        /// <param name="skill_difficulty_4"></param>
        public form_skill_hirameki_hasei_data(int skill_id_0, int skill_difficulty_0, int skill_id_1, int skill_difficulty_1,
            int skill_id_2, int skill_difficulty_2, int skill_id_3, int skill_difficulty_3, int skill_id_4, int skill_difficulty_4)
        {
            // The same create-then-fill order as the twenty-slot constructor is used: the array is
            // sized to the five argument pairs, then each element is constructed before its fields
            // are written.
            _skill_hirameki_data = new skill_hirameki_data[5];
            for (int i = 0; i < 5; i++) _skill_hirameki_data[i] = new skill_hirameki_data();

            // Slot k receives skill_id_k and skill_difficulty_k, so form entry 4 comes from the
            // last pair of arguments.
            _skill_hirameki_data[0]._id = skill_id_0;
            _skill_hirameki_data[0]._difficulty = skill_difficulty_0;
            _skill_hirameki_data[1]._id = skill_id_1;
            _skill_hirameki_data[1]._difficulty = skill_difficulty_1;
            _skill_hirameki_data[2]._id = skill_id_2;
            _skill_hirameki_data[2]._difficulty = skill_difficulty_2;
            _skill_hirameki_data[3]._id = skill_id_3;
            _skill_hirameki_data[3]._difficulty = skill_difficulty_3;
            _skill_hirameki_data[4]._id = skill_id_4;
            _skill_hirameki_data[4]._difficulty = skill_difficulty_4;
        }
    }

    /// <summary>
    /// 見切り生成技
    /// </summary>
    public class skill_mikiri_data
    {
        /// <summary>
        /// 技ID
        /// </summary>
        public int _skill_id;

        /// <summary>
        /// 見切り生成技ID
        /// </summary>
        public int _mikiri_skill_id;

        /// <summary>
        /// 見切り生成難易度
        /// </summary>
        public int _mikiri_difficulty;

        /// <summary>
        /// 見切り生成技
        /// </summary>
        /// <param name="skill_id"></param>
        /// <param name="mikiri_skill_id"></param>
        /// <param name="mikiri_difficulty"></param>
        public skill_mikiri_data(int skill_id, int mikiri_skill_id, int mikiri_difficulty)
        {
            // The three values are stored exactly as given with no range check, so zero or
            // negative IDs and difficulties pass through unchanged.
            _skill_id = skill_id;
            _mikiri_skill_id = mikiri_skill_id;
            _mikiri_difficulty = mikiri_difficulty;
        }
    }

    /// <summary>
    /// 連続攻撃クラス.
    /// </summary>
    public class skill_renzoku_kougeki_data
    {
        public int org_skill_id;
        /// <summary>
        /// The field initializer runs before the constructor body, so this four-element array
        /// already exists, filled with zeros, when indexes 0 through 3 are written below.
        /// </summary>
        public int[] contain_skill_id = new int[4];

        /// <summary>
        /// Construct function.
        /// </summary>
        /// <param name="origin_skill_id"></param>
        /// <param name="contain_skill_id_0"></param>
        /// <param name="contain_skill_id_1"></param>
        /// <param name="contain_skill_id_2"></param>
        /// <param name="contain_skill_id_3"></param>
        public skill_renzoku_kougeki_data(int origin_skill_id, int contain_skill_id_0, int contain_skill_id_1, int contain_skill_id_2, int contain_skill_id_3)
        {
            // Only the origin ID is stored separately; the four contained IDs keep their argument
            // order in contain_skill_id, which is the only ordering this record provides.
            org_skill_id = origin_skill_id;
            contain_skill_id[0] = contain_skill_id_0;
            contain_skill_id[1] = contain_skill_id_1;
            contain_skill_id[2] = contain_skill_id_2;
            contain_skill_id[3] = contain_skill_id_3;
        }
    }
}
