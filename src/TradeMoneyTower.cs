/*
 * Animates deposited money as coins that fall onto a stand and pile up in 24 stacks. AddMoney
 * splits an amount into per-coin pieces whose cost grows with each coin, and groups them into
 * staggered animation nodes. Update counts each node down, moves its pooled falling object, and
 * credits the money through AddCoinTower on landing; AddCoinTower advances the shared coin count,
 * per-coin cost and carried remainder. Draw must run between Updates, because it refreshes each
 * stack's head height, which Update uses to detect landings. Textures are static and shared by a
 * count that Initialize raises and Release lowers.
 */
using System.Collections.Generic;
using UnityEngine;

/**
	ロジック情報   
*/
public class TradeMoneyTower
{
#region CONSTANT

	/// <summary>
	/// Added to a falling object's y on each Update call; y grows downward, because stacks are
	/// built by subtracting heights.
	/// </summary>
	const float COIN_FALL_SPEED = 35f;		// コインの落ちる速度
	/// <summary>
	/// Added to the start delay of each successive group in AddMoney, so groups launch two Update
	/// calls apart.
	/// </summary>
	const int COIN_WAIT		= 2;				// コイン同士の落ちる時間差

	/// <summary>
	/// Draw shifts the stand and every stack down by this amount for each step of m_standLowCount.
	/// </summary>
	const int LOW_STAND_LENGTH = 35;			// 積み台の高さ
	/// <summary>
	/// AddCoinTower raises m_standLowCount when m_coinNum - 120*m_standLowCount reaches 360. For
	/// example, step 1 comes at 360 coins and step 2 at 480.
	/// </summary>
	const int ONE_GROUP_COIN_MAX = 120;			// 1盛り中のコインの数
	const int DRAW_WINDOW_COIM_MAX = 360;			// 表示枠内のコインの数

#endregion
#region STATIC_VARIABLE

	/// <summary>
	/// Shared by every instance and loaded once by CreateUtilTexture; the ObjSprites built from
	/// these do not destroy them.
	/// </summary>
	static Texture2D ms_textureStand = null;	/* 画像：積み台　	 		*/
	static Texture2D ms_textureCoinOne;		/* 画像：コイン(1枚)　	 		*/
	static Texture2D ms_textureCoinTop;		/* 画像：コイン(上部)　	 		*/
	static Texture2D ms_textureCoinBottom;	/* 画像：コイン(下部)　 		*/
	static Texture2D ms_textureTower1;		/* 画像：コイン(1枚積み)　 		*/
	static Texture2D ms_textureTower3;		/* 画像：コイン(3枚積み)　 		*/
	static Texture2D ms_textureTower8;		/* 画像：コイン(8枚積み)　 		*/
	static Texture2D ms_textureTower18;		/* 画像：コイン(18枚積み)　 */

	/// <summary>
	/// Counts live Initialize calls; textures are loaded on the first call and destroyed when the
	/// count returns to zero.
	/// </summary>
	static int ms_requestCreateCount;	//!< 画像作成要求回数

#endregion
#region STATIC_METHOD

	/** リソース作成	*/
	static private void CreateUtilTexture() {
		// The post-increment compares the old value, so only the first requester loads while later
		// calls just count.
		if(ms_requestCreateCount++ != 0)	return;	//!< 既に作成済み
		 
		CreateTexture( ref ms_textureStand,		"trade_plate.png" );
		CreateTexture( ref ms_textureCoinOne,	"trade_coin_00.png" );
		CreateTexture( ref ms_textureCoinTop,	"trade_coin_01.png" );
		CreateTexture( ref ms_textureCoinBottom,"trade_coin_02.png" );
		CreateTexture( ref ms_textureTower1,	"trade_coin_03.png" );
		CreateTexture( ref ms_textureTower3,	"trade_coin_04.png" );
		CreateTexture( ref ms_textureTower8,	"trade_coin_05.png" );
		CreateTexture( ref ms_textureTower18,	"trade_coin_06.png" );
	}

	/** リソース解放	*/
	static private void ReleaseUtilTexture() {
		// A count of zero is left alone, so an extra Release cannot go negative.
		if(ms_requestCreateCount == 0)			return;	//!< 読み込んでいない
		// Only the call that drops the count from 1 to 0 reaches the Destroy calls.
		if(ms_requestCreateCount-- > 1)			return;	//!< まだ読み込んでいるユーザーがいる

		Util.Destroy( ms_textureStand		);
		Util.Destroy( ms_textureCoinOne		);
		Util.Destroy( ms_textureCoinTop		);
		Util.Destroy( ms_textureCoinBottom	);
		Util.Destroy( ms_textureTower1		);
		Util.Destroy( ms_textureTower3		);
		Util.Destroy( ms_textureTower8		);
		Util.Destroy( ms_textureTower18		);
	}

	/// <summary>
	/// Loads from the "menu/Trade/" folder; on a null result the ref target stays null and wrap
	/// mode is not set.
	/// </summary>
	static private void CreateTexture( ref Texture2D texture, string filename ) {
		string arcivePath = "menu/Trade/";					// アーカイブファイル名
		string filepath   = arcivePath + filename;	// ファイルパス名		
		texture = Util.LoadTexture( filepath, false );
		if(texture == null)	return;
		texture.wrapMode = TextureWrapMode.Repeat;	// テクスチャが繰り返される
	}
#endregion
#region member variable

	/// <summary>
	/// Base position of the stand; Draw offsets the stacks from it.
	/// </summary>
	Vector2 m_position;
	int m_standLowCount;

	long m_addMoney;
	long m_addMoneyMax;
	long m_prevMoney;

	long				m_oneCoinMoney;	//!< コイン1枚分の金額

	long				m_coinBalance;	//!< コインの未払い額	
	ObjSprite			m_stand;		/* 積み台 */
	CoinTower[]			m_coinTower;	/* コイン積み台 */

	/// <summary>
	/// Total coins placed; coin n goes to stack (n/5)%24, five per stack, so the 24 stacks wrap
	/// after 120 coins.
	/// </summary>
	int					m_coinNum;		/* コインの数 */	
	/// <summary>
	/// Sum of every amount credited through AddCoinTower, returned by GetMoney.
	/// </summary>
	long				m_money;		//!< 金額の合計

	/// <summary>
	/// Cost of the next coin. With velocity starting at 0 and growing by 1.3 per coin, it adds
	/// (int)velocity after each coin, so the costs run 1, 1, 2, 4, 7, 12.
	/// </summary>
	long				m_oneCoinValue;	//!< 1個当たりの価値
	float				m_coinValueVelocity;	//!< 1コイン増減加速度
	/// <summary>
	/// Part payment toward the next coin, carried from one credit to the next.
	/// </summary>
	int					m_coinRemaining;//!< コインの残り

	/// <summary>
	/// Built by AddMoney; set to null once every node has been credited.
	/// </summary>
	CoinAnimeNode[]		m_coinAnimeNodeTable;	// アニメーション順番テーブル
	bool 				m_isAnimation;

#endregion
#region USER_DECLARATION
	// コインアニメーション専用
	// 限界コイン数
	const int COIN_ANIME_OBJ_MAX = 100;		//!< アニメーションインスタンス数

	/// <summary>
	/// One offset per stack, in rows of 4, 5, 6, 5 and 4 going down the screen. Its index matches
	/// m_coinTower, and lower rows get higher draw priority so they overlap the rows behind them.
	/// </summary>
	readonly Vector2[] COIN_POS_TABLE = {
			new Vector2(	+66f	,	-50f),
			new Vector2(	+22f	,	-50f),
			new Vector2(	-22f	,	-50f),
			new Vector2(	-66f	,	-50f),

			new Vector2(	+88f	,	-32f),
			new Vector2(	+44f	,	-32f),
			new Vector2(	+00f	,	-32f),
			new Vector2(	-44f	,	-32f),
			new Vector2(	-88f	,	-32f),

			
			new Vector2(	+110f	,	-14f),
			new Vector2(	+66f	,	-14f),
			new Vector2(	+22f	,	-14f),
			new Vector2(	-22f	,	-14f),
			new Vector2(	-66f	,	-14f),
			new Vector2(	-110f	,	-14f),

			new Vector2(	+88f	,	 +4f),
			new Vector2(	+44f	,	 +4f),
			new Vector2(	+00f	,	 +4f),
			new Vector2(	-44f	,	 +4f),
			new Vector2(	-88f	,	 +4f),

			new Vector2(	+66f	,	+22f),
			new Vector2(	+22f	,	+22f),
			new Vector2(	-22f	,	+22f),
			new Vector2(	-66f	,	+22f)
		};							// ３個ずつ積んだ座標テーブル

	/// <summary>
	/// Fixed pool of 100 falling objects, reused through m_isUse.
	/// </summary>
	CoinAnimeObj[]		m_coinAnimeObjTable;	// アニメーションオブジェクトテーブル

	int					m_animeWait;	

	/// <summary>
	/// One falling group: idx is the target stack, wait is the delay before launch, coinNum (1..5)
	/// is the coins shown, money is the amount to credit (0 means done), and obj is its pooled
	/// object while in flight.
	/// </summary>
	struct CoinAnimeNode {
		public int idx;
		public int wait;
		public int coinNum;
		public long money;
		public CoinAnimeObj obj;
	};

	private CoinAnimeNode m_animeNodeHead;
#endregion
#region MEMBER_METHOD

	public TradeMoneyTower() {
		m_stand		= null;
		m_coinTower = null;
	}

	// 初期化
	public void Initialize() {
		// Must be paired with Release, which lowers the shared texture count.
		CreateUtilTexture();

		// 積み台
		{
			m_stand = new ObjSprite();
			m_stand.Initilaize( ms_textureStand );
			m_stand.SetPivot(0.5f, 0.5f);
		}

		// コイン
		{
			// 一定の金額を超えると積み台が引き延ばされる

			m_coinTower = new CoinTower[24];

			// Priorities 2502..2510 go up by row; falling objects take the odd value just above
			// their row, so they draw over their stack.
			for(int i=0; i < m_coinTower.Length; i++) {
				m_coinTower[i] = new CoinTower();
				m_coinTower[i].Initialize();		// コイン積み台
				
				// 優先順位
				if(i <  4)	m_coinTower[i].SetPriority(2502);
				if(i >= 4 && i < 9)	m_coinTower[i].SetPriority(2504);
				if(i >= 9 && i <15)	m_coinTower[i].SetPriority(2506);
				if(i >=15 && i <20)	m_coinTower[i].SetPriority(2508);
				if(i >= 20)	m_coinTower[i].SetPriority(2510);

				// 数の初期化
				m_coinTower[i].SetCoin(0);	// 指定した数を置く
			}
		}
		
		m_position = new Vector2(0,0);
		m_standLowCount = 0;

		m_coinNum			= 0;
		m_money				= 0;
		m_oneCoinValue		= 1;
		m_coinValueVelocity	= 0f;
		m_coinRemaining		= 0;

		m_animeNodeHead = new CoinAnimeNode();

		// アニメーションクラス
		m_coinAnimeObjTable = new CoinAnimeObj[COIN_ANIME_OBJ_MAX];				
		for(int i=0; i < m_coinAnimeObjTable.Length; i++) {
			m_coinAnimeObjTable[i] = new CoinAnimeObj();
		}

		m_animeWait = 0;
		m_addMoney = 0;
		m_addMoneyMax	= 0;
		m_prevMoney		= 0;
		m_oneCoinMoney	= 0;
		m_isAnimation = false;
	}

	// 終了
	public void Release() {
		ReleaseUtilTexture();

		if(m_stand != null)		m_stand.Release();

		// コインインスタンス解放
		if(m_coinTower != null) {
			for(int i=0; i < m_coinTower.Length; i++) {
				m_coinTower[i].Release();
			}
		}

		// アニメーション解放
		if(m_coinAnimeObjTable != null) {
			for(int i=0; i < m_coinAnimeObjTable.Length; i++) {
				m_coinAnimeObjTable[i].Release();
			}

			m_coinAnimeObjTable = null;
		}

	}

	// 定期更新処理
	public void Update() {
		// Idle until AddMoney sets the node table.
		if(m_isAnimation == false) return;

		// Counts nodes already credited; when all are, the animation ends. An empty table ends on
		// its first Update.
		int endCheckNum = 0;
		for(int i=0; i < m_coinAnimeNodeTable.Length; i++) {
			// コイン
			if(m_coinAnimeNodeTable[i].money == 0) {
				endCheckNum++;
				continue;
			}

			// In flight: x is pinned to the target column relative to the stand, and y advances by
			// the fall speed.
			if(m_coinAnimeNodeTable[i].obj != null) {
				Vector2 stand	= m_stand.GetPosition();
				Vector2 now		= m_coinAnimeNodeTable[i].obj.positon;
				Vector2 startPos =COIN_POS_TABLE[m_coinAnimeNodeTable[i].idx]; 
				now.x			= startPos.x + stand.x;
				now.y			+= COIN_FALL_SPEED;						
				m_coinAnimeNodeTable[i].obj.positon = now;

				// Head y comes from the tower's last Draw, so landing depends on Draw having run.
				if(m_coinTower[m_coinAnimeNodeTable[i].idx].GetHeadPosY() <= now.y) {
					// Frees the pool slot, then credits the money; clearing money marks the node
					// done.
					m_coinAnimeNodeTable[i].obj.m_isUse	= false;
					// コインに金額を足す
					AddCoinTower( m_coinAnimeNodeTable[i].money );
					m_coinAnimeNodeTable[i].money	= 0;

					// Only even-index nodes play the landing sound, and only when it isn't already
					// playing this frame, which limits overlapping sounds.
					if( (i % 2) == 0 ) {
						if( SoundManager.IsPlaySECurrentFrame(Sound.getSeName(Sound.sename_system.sename_system, 121)) == false ) {
							SoundManager.PlaySE( Sound.getSeName( Sound.sename_system.sename_system, 121 ) );
						}
					}
				}

			} else {
				// Waiting: launches once wait drops below zero, so wait 0 launches on the first
				// Update and wait 2 on the third.
				m_coinAnimeNodeTable[i].wait--;
				if(m_coinAnimeNodeTable[i].wait < 0) {
					if( (i % 2) == 0 ) {
						if( SoundManager.IsPlaySECurrentFrame(Sound.getSeName(Sound.sename_system.sename_system, 121)) == false && 
							SoundManager.IsPlaySECurrentFrame(Sound.getSeName(Sound.sename_system.sename_system, 122)) == false ) {
							SoundManager.PlaySE( Sound.getSeName( Sound.sename_system.sename_system, 122 ) );
						}
					}
					int idx		= m_coinAnimeNodeTable[i].idx;
					CoinAnimeObj findObj = GetNotUseObj();

					if(findObj != null) {
						findObj.m_isUse = true;
						findObj.SetCoinNum( m_coinAnimeNodeTable[i].coinNum );
						Vector2 pos = COIN_POS_TABLE[idx];
						// Starts 22 above the row's table y; x is corrected on the next Update.
						pos.y -= 22f;
						findObj.positon = pos;
						if(idx <  4)	findObj.SetPriority(2503);
						if(idx >= 4 && idx < 9)		findObj.SetPriority(2505);
						if(idx >= 9 && idx <15)		findObj.SetPriority(2507);
						if(idx >=15 && idx <20)		findObj.SetPriority(2509);
						if(idx >= 20)				findObj.SetPriority(2511);
						
						m_coinAnimeNodeTable[i].obj = findObj;
					} else {
						AddCoinTower( m_coinAnimeNodeTable[i].money );
						m_coinAnimeNodeTable[i].money	= 0;
					}
				}
			}

		}
		if(endCheckNum == m_coinAnimeNodeTable.Length) {
			m_isAnimation = false;
			m_coinAnimeNodeTable = null;
		}
		
	}

	// 描画処理
	public void Draw() {
		float x = m_position.x;
		float y = m_position.y;;

		// Each lowering step moves the whole display down by LOW_STAND_LENGTH.
		y += LOW_STAND_LENGTH*m_standLowCount;
	
		// 積み台
		m_stand.SetPosition(x,y);
		m_stand.Draw();

		// コイン
		for(int i=0; i < m_coinTower.Length; i++) {
			// Drawing also recomputes each tower's head y for Update's landing test.
			m_coinTower[i].SetPosition( x + COIN_POS_TABLE[i].x , y + COIN_POS_TABLE[i].y );
			m_coinTower[i].Draw();
		}

		// アニメーションオブジェクト
		for(int i=0; i < m_coinAnimeObjTable.Length; i++) {
			if(m_coinAnimeObjTable[i].m_isUse == false)	continue;

			m_coinAnimeObjTable[i].Draw();
		}
	}

	// コインの追加
	public void AddMoney(long money) {
		// The first loop splits money into per-coin pieces using local copies of the cost state,
		// which change only when AddCoinTower credits. From a fresh state, 10 yields 1, 1, 2, 4
		// and a leftover 2.
		List<CoinAnimeNode> list	= new List<CoinAnimeNode>();
		List<long>			moneyTemp	= new List<long>();
		long				remove		= m_oneCoinValue;
		int					remaining	= m_coinRemaining;
		float				velocity	= m_coinValueVelocity;
		int					num			= 0;
		while( true ) {
			if(money >= remove) {
				money -= remove;
				moneyTemp.Add(remove);
				num++;

				remove+=(int)velocity;
				velocity+=1.3f;
			} else {
				// 端数処理
				if(moneyTemp.Count > 0) {
					// Leftover handling: if the leftover plus the carried remainder covers another
					// coin, that coin's full cost is listed first.
					if(money + remaining > remove) {
						money -= (remove - remaining);
						moneyTemp.Add(remove);
						num++;
					}

					// The leftover is always listed after at least one full coin, even when it is
					// zero.
					moneyTemp.Add(money);
					num++;
				} else {
					// If no full coin fits, a nonzero amount becomes one piece; zero gives an
					// empty table that Update ends at once.
					if(money > 0) {
						num++;
						moneyTemp.Add(money);
					}
				}

				break;
			}
		}
		{
			int oneAnimeNum	= num;
			int oneAnimeCoin	= 10;
			int getTemp		= 0;
			int wait		= 0;
			int idxCoinNum	= m_coinNum;

			while(num > 0) {
				int drawNum = 0;
				// Group size: under 10 pieces left, one at a time; the first group tops the
				// current stack up to a multiple of 5; after that 5, 15 or 20 depending on what
				// remains.
				if(num < oneAnimeCoin) {
					drawNum = 1;
				} else if(getTemp == 0 && (m_coinNum % 5) != 0) {
					drawNum = 5 - (m_coinNum % 5);
				} else if(num < 20) {
					drawNum = 5;
				} else if(num < 50) {
					drawNum = 15;
				} else {
					drawNum = 20;
				}

				num -= drawNum;

				// Splits a group into nodes of at most 5 coins that share one wait. For example,
				// 15 becomes three nodes of 5 aimed at consecutive stacks.
				int loopNum = 1 + (drawNum-1)/5;
				for(int loop=0; loop < loopNum; loop++) {
					int coin = drawNum - loop*5;
					if(coin > 5)coin = 5;

					CoinAnimeNode node;
					// Target stack of the node's first coin, using the same (count/5)%24 rule as
					// AddCoinTower.
					node.idx		= (idxCoinNum/5) % 24;
					node.money		= 0;
					node.coinNum	= coin;
					node.wait		= wait;
					node.obj		= null;

					for(int j=0; j < coin; j++) {
						node.money		+= moneyTemp[getTemp+j];
					}
					getTemp			+= coin;
					idxCoinNum		+= coin;
					
					list.Add(node);
				}


				// Each group starts COIN_WAIT Update calls after the previous one.
				wait+=COIN_WAIT;
			}
		}

		// Replaces any table already in progress.
		m_coinAnimeNodeTable	= list.ToArray();
		m_isAnimation			= true;
	}

	// 演出が終了しているか？
	public bool IsEndAnimetion() {
		// Also true before the first AddMoney.
		return !m_isAnimation;
	}

	// 座標設定
	public void SetPosition( float x, float y ) {
		m_position.Set(x,y);
	}

	// 合計入金額の取得
	public long GetMoney() {
		return m_money;
	}

	// コインの追加のオリジナル
	private void AddCoinTower(long money) {
		// Keeps the full amount for m_money, since money is consumed below.
		long moneyTemp = money;
		
		// 端数のどころ
		if(m_coinRemaining > 0) {
			if(money + m_coinRemaining >= m_oneCoinValue) {
				money -= m_oneCoinValue - m_coinRemaining;
				m_coinRemaining=0;

				m_oneCoinValue+=(int)m_coinValueVelocity;
				m_coinValueVelocity+=1.3f;
			} else {
				m_coinRemaining	+= (int)money;
				money = 0;
			}
		}

		// A coin is placed before the amount is checked, so a partial piece still shows a coin. An
		// amount not greater than the cost goes to the remainder; for example, 1 against cost 1
		// leaves remainder 1.
		while(money > 0) {
			int idx = (m_coinNum/5) %24;
			this.m_coinNum+=1;

			m_coinTower[idx].AddCoin();
		
			if(money > m_oneCoinValue) {
				money -= m_oneCoinValue;
				
				m_oneCoinValue+=(int)m_coinValueVelocity;
				m_coinValueVelocity+=1.3f;
			} else {
				m_coinRemaining	+= (int)money;
				money = 0;
			}
		}

		// Checked once per credit, so the stand drops at most one step per call.
		if(m_coinNum - ONE_GROUP_COIN_MAX * m_standLowCount >= DRAW_WINDOW_COIM_MAX) {
			// LowStand追加
			m_standLowCount++;
		}

		m_money += moneyTemp;
	}

	// 使われていないオブジェクトを探索
	private CoinAnimeObj GetNotUseObj() {
		// Linear scan that returns the first free object, or null when all 100 are in flight.
		for(int i=0; i < m_coinAnimeObjTable.Length; i++) {
			if(m_coinAnimeObjTable[i].m_isUse	== false)	return m_coinAnimeObjTable[i];
		}
		return null;
	}

	#region CLASS

	/**	スプライト情報	*/
	class ObjSprite {
		Texture2D m_texture;		//!< 画像ファイル
		GS.Sprite m_sprite;			//!< スプライト

		/// <summary>
		/// Set only by the filename overload, so sprites given a shared texture never destroy it.
		/// </summary>
		bool	m_isTextureRelease;	// テクスチャのリリースフラグ
		Vector2 m_position;			/* 中心座標 */
		Vector2 m_pivot;			/*	UI画像の中点	*/
									/*	0：左上[	X:0	,Y:0	] */
									/*	1:左下[	X:0	,Y:1	] */
									/*	2:右下[	X:1	,Y:1	] */
									/*	3:右上[	X:1	,Y:0	] */
									/*	4:中心[	X:0.5,Y:0.5	] */

		int		m_width;			/* 横幅 */
		int		m_height;			/* 高さ */

		/** 初期化	*/
		public ObjSprite() {
			m_texture	= null;
			m_sprite	= null;
		}

		public void Initilaize(string filename) {
			m_isTextureRelease = true;
			Texture2D tex = null;
			CreateTexture(ref tex, filename);

			Initilaize(tex);
		}

		public void Initilaize(Texture2D texture) {
			m_texture	= texture;
			m_sprite	= new GS.Sprite(false);
			m_sprite.SetPriority(2500);
			m_sprite.SetTexture(m_texture, false);

			// Flipped vertically to match the sprite's coordinate direction.
			m_sprite.SetFlip(GS.Sprite.FlipMode.FLIP_Y);	// Unityは逆さ

			m_position	= new Vector2(0,0);
			m_pivot		= new Vector2(0,0);

			// Size is read from the texture, so a texture must be given.
			m_width		= m_texture.width;
			m_height	= m_texture.height;
		}

		public void Release() {
			if(m_isTextureRelease && m_texture != null) {
				Util.Destroy(m_texture);
			}

			if(m_sprite != null) {
				m_sprite.Term();
			}

			m_texture	= null;
			m_sprite	= null;
		}


		public void Draw() {
			// Turns the pivot into a top-left corner. For example, pivot (0.5, 1) with height 20
			// at y 100 draws from y 80, so the bottom edge sits on the position.
			float x = m_position.x - m_width	* m_pivot.x; 
			float y = m_position.y - m_height	* m_pivot.y; 

			m_sprite.Draw( x, y );
		}

		public void Draw(float x, float y) {
			SetPosition( x, y );
			Draw();
		}
		

		public Vector2 GetPosition() {
			return m_position;
		}

		public int GetWidth() {
			return m_width;
		}

		public int GetHeight() {
			return m_height;
		}

		public void SetPosition( float x, float y ) {
			m_position.Set( x, y );
		}

		public void SetPosition( Vector2 v2 ) {
			SetPosition( v2.x, v2.y );
		}

		/// <summary>
		/// Clamped to 0..1.
		/// </summary>
		public void SetPivot(float x, float y) {
			if(x > 1f)	x = 1f;
			if(x < 0f)	x = 0f;
			
			if(y > 1f)	y = 1f;
			if(y < 0f)	y = 0f;

			m_pivot.Set(x, y);
		}

		public void SetPriority(int priority) {
			if(m_sprite == null)	return;
			m_sprite.SetPriority(priority);
		}

		public void SetColor( byte r, byte g, byte b ) {
			if(m_sprite == null)	return;
			m_sprite.SetColor(new Color32(r,g,b,255));			
		}
	}

	/**	コイン積み台	*/
	class CoinTower {
		/// <summary>
		/// Sprite counts per segment size. Besides the bottom and top coins, a stack can show up to
		/// 15*18 + 2*8 + 2*3 + 2*1 = 294 coins, and anything beyond that is not drawn.
		/// </summary>
		const int TOWER1_MAX	= 2;	/* 2個	*/
		const int TOWER3_MAX	= 2;	/* 2個	*/
		const int TOWER8_MAX	= 2;	/* 2個	*/
		const int TOWER18_MAX	= 15;	/* 15個 */
		/// <summary>
		/// Added to the top so falling coins land slightly into the stack.
		/// </summary>
		const int HEAD_OFFSET	= 17;	/* ハッタリのヘッド座標	*/

		ObjSprite m_coinTop;			/* 上部のコイン */
		ObjSprite m_coinBottom;			/* 下部のコイン */
		ObjSprite m_coinOne;			/* 1枚だけ積んだコイン */
		ObjSprite[] m_tower1;			/* 1枚分の積み */
		ObjSprite[] m_tower3;			/* 3枚分の積み */
		ObjSprite[] m_tower8;			/* 8枚分の積み */
		ObjSprite[] m_tower18;			/* 18枚分の積み */


		int			m_coinNum;
		float		m_towerHedPosY;
		Vector2		m_position;

		public CoinTower() {
			m_coinTop		= null;
			m_coinBottom	= null;
			m_coinOne		= null;
			m_tower1		= null;
			m_tower3		= null;
			m_tower8		= null;
			m_tower18		= null;
		}

		public void Initialize() {
			InitializeCoin(ref m_coinTop	, ms_textureCoinTop		);
			InitializeCoin(ref m_coinBottom	, ms_textureCoinBottom	);
			InitializeCoin(ref m_coinOne	, ms_textureCoinOne		);

			InitializeTower(ref m_tower1	, TOWER1_MAX	, ms_textureTower1	);
			InitializeTower(ref m_tower3	, TOWER3_MAX	, ms_textureTower3	);
			InitializeTower(ref m_tower8	, TOWER8_MAX	, ms_textureTower8	);
			InitializeTower(ref m_tower18	, TOWER18_MAX	, ms_textureTower18	);

			m_coinNum			= 0;
			m_towerHedPosY		= 0f;
			m_position			= new Vector2(0,0);
		}
		
		private void InitializeCoin(ref ObjSprite coin, Texture2D texture) {
			coin = new ObjSprite();
			coin.Initilaize( texture );
			coin.SetPivot(0.5f, 1f);	// 上部、中央			
		}
		
		private void InitializeTower(ref ObjSprite[] tower, int towerNum, Texture2D texture) {
			tower = new ObjSprite[towerNum];
			for(int i=0; i < tower.Length; i++) {
				InitializeCoin( ref tower[i], texture );
			}		
		}

		public void Release() {
			m_coinTop.Release();
			m_coinBottom.Release();
			m_coinOne.Release();

			for(int i=0; i < m_tower1.Length; i++) {
				m_tower1[i].Release();
			}

			for(int i=0; i < m_tower3.Length; i++) {
				m_tower3[i].Release();
			}

			for(int i=0; i < m_tower8.Length; i++) {
				m_tower8[i].Release();
			}

			for(int i=0; i < m_tower18.Length; i++) {
				m_tower18[i].Release();
			}
		}


		public void Draw() {
			float x;
			float y = 0;

			x = m_position.x;
			y = m_position.y;
			// Head starts at the base, so an empty stack lands coins at its base.
			m_towerHedPosY = y;
			if(m_coinNum == 0)	return;
			if(m_coinNum == 1) {
				m_towerHedPosY -= m_coinOne.GetHeight() + HEAD_OFFSET;
				m_coinOne.Draw(x, y);
				return;
			}

			int one		= 0;
			int three	= 0;
			int eight	= 0;
			int two	= 0;	

			// Bottom and top coins use up two coins, and the middle is filled greedily with the
			// largest segments first. For example, 12 coins draw bottom, 8, 1, 1, top.
			int pileNum	= m_coinNum - 2;

			m_coinBottom.Draw(x,y);
			y -= m_coinBottom.GetHeight();

			while(pileNum > 0) {
				if( TowerCenterDraw(ref pileNum, x, ref y, ref two, ref m_tower18, 18) ) 	continue;

				if( TowerCenterDraw(ref pileNum, x, ref y, ref eight, ref m_tower8, 8) ) 	continue;
				if( TowerCenterDraw(ref pileNum, x, ref y, ref three, ref m_tower3, 3) ) 	continue;
				if( TowerCenterDraw(ref pileNum, x, ref y, ref one  , ref m_tower1, 1) ) 	continue;

				// ここに来ていれば出ないであろう
				break;
			}
			m_coinTop.Draw(x,y);
			y -= m_coinTop.GetHeight();
			// y is now above the top coin; the head sits HEAD_OFFSET below it.
			m_towerHedPosY = y + HEAD_OFFSET;
		}

		// 指定した個数を描画する
		private bool TowerCenterDraw(ref int coin, float x, ref float y, ref int towerNum, ref ObjSprite[] tower, int cost) {
			if(coin < cost)				return false;			
			if(towerNum >= tower.Length)	return false;

			tower[ towerNum ].Draw(x, y);
			y -= tower[ towerNum ].GetHeight();
			towerNum++;
			coin -= cost;

			return true;
		}

		// コインの数を追加
		public void AddCoin(int addNum = 1) {
			this.m_coinNum += addNum;
		}
		
		// コインの数をセット
		public void SetCoin( int num ) {
			// Negative counts are ignored.
			if(num < 0)	return;

			m_coinNum = num;		
		}

		public void SetPosition(float x, float y) {
			m_position.Set(x,y);
		}

		// 優先順位を設定
		public void SetPriority( int priority ) {
			m_coinTop.SetPriority( priority );
			m_coinBottom.SetPriority( priority );
			m_coinOne.SetPriority( priority );
			for(int i=0; i < m_tower1.Length; i++) {
				m_tower1[i].SetPriority( priority );
			}

			for(int i=0; i < m_tower3.Length; i++) {
				m_tower3[i].SetPriority( priority );
			}

			for(int i=0; i < m_tower8.Length; i++) {
				m_tower8[i].SetPriority( priority );
			}

			for(int i=0; i < m_tower18.Length; i++) {
				m_tower18[i].SetPriority( priority );
			}
		}

		public Vector2 GetPosition() {
			return m_position;
		}

		public float GetHeadPosY() {
			return m_towerHedPosY;
		}
	}

	/**	コインアニメーション用クラス	*/
	class CoinAnimeObj {
		/// <summary>
		/// Each falling object is a small CoinTower, drawn with coinNum coins.
		/// </summary>
		public CoinTower obj;
		public bool m_isUse;

		public CoinAnimeObj() {
			obj = new CoinTower();
			obj.Initialize();
			// Default priority; Update sets the row's priority when it launches the object.
			obj.SetPriority(2511);
			m_isUse = false;
		}

		/// <summary>
		/// Proxies the inner tower's position, so setting it moves the drawn stack.
		/// </summary>
		public Vector2 positon {
			get { return obj.GetPosition(); }
			set { obj.SetPosition( value.x, value.y ); }
		}

		public void Release() {
			obj.Release();
		}

		public void Draw() {
			if(obj == null)	return;

			obj.Draw();
		}
		
		public void SetCoinNum(int num) {
			if(obj == null)	return;
			obj.SetCoin( num );
		}

		public void SetPriority(int priority) {
			if(obj == null)	return;
			obj.SetPriority( priority );
		}
	}

	#endregion
#endregion
}
