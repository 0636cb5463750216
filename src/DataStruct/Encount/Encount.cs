
// encount 関するパラメーターの受け渡し
namespace DataStruct.Encount
{
    // モンスター魔王のパラメーター
    public class main_monster_data
    {
        /// <summary>
        /// Three public ints. Both constructors set all three. Because main_monster_data is a
        /// class, not a struct, every holder of a reference sees the same values.
        /// </summary>
        public
        int     _level ,
                _monster_id ,
                _pos_id;

        public
        main_monster_data()
        {
            // The chained assignment sets all three fields to zero, right to left.
            _level=_monster_id=_pos_id=0;
        }

        public
        main_monster_data( int level , int id , int pos_id )
        {
            _level=level;
            _monster_id=id;
            _pos_id=pos_id;
        }
    };
// モンスター魔王のパラメーター

    // モンスターお供のパラメーター
    public struct sub_monster_data
    {
        /// <summary>
        /// A struct, so each copy carries its own three values. The constructor parameter
        /// "controll" is stored in _controll_value, and "id" is stored in _monster_id.
        /// </summary>
        public
        int     _controll_value ,
                _level ,
                _monster_id;
        public
        sub_monster_data( int controll , int level , int id )
        {
            _controll_value=controll;
            _level=level;
            _monster_id=id;
        }
    };
// モンスターお供のパラメーター

    // 配置する横幅などのデータ
    public struct monster_pos_data
    {
        /// <summary>
        /// _limit_appear_num, _y and _x are set only through setup, which both constructors call.
        /// </summary>
        public
        int     _limit_appear_num ,
                _y ,
                _x;

        /// <summary>
        /// The width and height box that can_set tests a size against. It is a struct held by
        /// value, so copying monster_pos_data copies the box too.
        /// </summary>
        public
        size
                _limit;

        public
        monster_pos_data( int limit_appear_num , int limit_height , int limit_width , int y , int x )
        {
            // A struct constructor must assign every field before it can call an instance method
            // such as setup. So these four zero assignments come first, and setup then overwrites
            // them.
            _limit_appear_num=0;
            _limit=new size();
            _x=0;
            _y=0;
            setup(limit_appear_num,limit_height,limit_width,y,x);
        }

        /// <summary>
        /// Copies through setup rather than by field assignment, so the copy takes the same values
        /// as t.
        /// </summary>
        public
        monster_pos_data( monster_pos_data t )
        {
            _limit_appear_num=0;
            _limit=new size();
            _x=0;
            _y=0;
            setup(t._limit_appear_num,t._limit._height,t._limit._width,t._y,t._x);
        }

        /// <summary>
        /// Takes height before width and y before x. This is the reverse of the size constructor,
        /// which takes width before height, so check the order when passing positional arguments.
        /// </summary>
        public void setup( int limit_appear_num , int limit_height , int limit_width , int y , int x )
        {
            _limit_appear_num=limit_appear_num;
            _limit._height=limit_height;
            _limit._width=limit_width;
            _y=y;
            _x=x;
        }

        /// <summary>
        /// True when s fits inside _limit in both directions. Equal sizes fit. With _limit width 3
        /// and height 2, s (2,2) fits, but s (4,2) does not, because 3 &lt; 4.
        /// </summary>
        public bool can_set( size s )
        {
            return _limit.is_in(s);
        }

        /// <summary>
        /// The test is strictly greater than, so _x of 10 is not forward and 11 is.
        /// </summary>
        public bool is_forward()
        {
            return _x > 10;
        }
    };
    // 配置する横幅などのデータ
    
    // たまに使う、無名クラスをここに定義
    public struct size      // 使い捨ての無名クラス
    {
        public int
                _width , _height;

        public
        size( int width , int height )
        {
            _width=width;
            _height=height;
        }

        /// <summary>
        /// True when this size is smaller than the given one in either width or height, meaning the
        /// given size does not fit. Equal values count as fitting.
        /// </summary>
        public bool is_out( int width , int height )
        {
            return _width< width || _height< height;
        }

        public bool is_out( size s )
        {
            return is_out(s._width,s._height);
        }

        /// <summary>
        /// The exact negation of is_out. A size is in only when both of its dimensions are less
        /// than or equal to this one's.
        /// </summary>
        public bool is_in( int width , int height )
        {
            return !is_out(width,height);
        }

        public bool is_in( size s )
        {
            return !is_out(s);
        }
    }
// たまに使う、無名クラスをここに定義

    // モンスター管理EditorのMonsterGrowデータ配列に対応
    // ランダムな数を入れて、そっから決める魔王系のモンスター(下位)
    public struct monster_grow_data
    {
        /// <summary>
        /// Seventeen int fields, one per category. The constructor takes them in this same order.
        /// </summary>
        public int _pc , _skelton , _devil , _beast , _fish , _demi_human , _plant , _aquatic ,
             _spilit , _zombie , _snake , _amphibian , _insect , _inorganic , _bird , _ghost , _fairy;

        public monster_grow_data(int pc , int skelton , int devil , int beast , int fish ,
                                 int demi_human , int plant , int aquatic , int spilit , int zombie , int snake , int amphibian ,
                                 int insect , int inorganic , int bird , int ghost , int fairy )
        {
            _pc = pc;
            _skelton = skelton;
            _devil = devil;
            _beast = beast;
            _fish = fish;
            _demi_human = demi_human;
            _plant = plant;
            _aquatic = aquatic;
            _spilit = spilit;
            _zombie = zombie;
            _snake = snake;
            _amphibian = amphibian;
            _insect = insect;
            _inorganic = inorganic;
            _bird = bird;
            _ghost = ghost;
            _fairy = fairy;
        }

        /// <summary>
        /// Indices 0 to 15 follow a different order from the declaration. Index 9 gives _amphibian
        /// and 10 gives _snake; 11 gives _inorganic and 12 gives _insect. _pc cannot be reached by
        /// any of 0 to 15. Every other index, including negatives and 16, returns _pc.
        /// </summary>
        public int this[int i]{ get {
                                    switch (i)
                                    {
                                        case 0: return _skelton;
                                        case 1: return _devil;
                                        case 2: return _beast;
                                        case 3: return _fish;
                                        case 4: return _demi_human;
                                        case 5: return _plant;
                                        case 6: return _aquatic;
                                        case 7: return _spilit;
                                        case 8: return _zombie;
                                        case 9: return _amphibian;
                                        case 10: return _snake;
                                        case 11: return _inorganic;
                                        case 12: return _insect;
                                        case 13: return _bird;
                                        case 14: return _ghost;
                                        case 15: return _fairy;
                                        // 対応カテゴリがおかしいとき
                                        default: return _pc;
                                    }
                                }                            
        }       
    };
}
