/*
 * Wraps a Character sprite so it follows a menu object's world position and plays scripted menu
 * animations. Update advances the Character every frame. Then, unless a wait count is pending, it
 * runs one step of the animation chosen by the type-setting methods. FuncAnime dispatches on
 * m_animeType, and a true result calls AnimeEnd, which clears the step counters and moves the
 * sprite back onto the object. Jump and appear moves shift the GameObject itself toward a target,
 * while poses and offsets only move the drawn sprite relative to it, through SetCharacterPos.
 */
using UnityEngine;

public class MenuObjectCharacter : MenuObject
{
	private enum ANIME_TYPE
	{
		JUMP_MOVE,
		APPEAR_MOVE,
		GO_LEFT,
		GO_DOWN,
		GO_RETURN,
		TEC_POSE,
		ARTS_POSE,
		MASCON_POSE,
		TITLE_POSE,
		DASH,
		NONE
	}

	public const MENU_OBJECT_TYPE TYPE = MENU_OBJECT_TYPE.CHARACTER;

	/// <summary>
	/// Starts at -1 so that the first SetCharacterId call with any other id runs Character.Init.
	/// </summary>
	private int m_charaId = -1;
	private ANIME_TYPE m_animeType = ANIME_TYPE.NONE;
	private Character m_char;

	/// <summary>
	/// Step index inside the current animation; the looping poses also use it as their position in
	/// the cycle.
	/// </summary>
	private int m_animeProc;
	/// <summary>
	/// Number of Update calls to skip before the next animation step: a value of 3 makes the next
	/// three updates return early and the fourth run a step.
	/// </summary>
	private int m_waitCount;
	/// <summary>
	/// Frame counter within a step; moves and some poses count it up, while the tech pose and dash
	/// count it down.
	/// </summary>
	private int m_animeCount;
	/// <summary>
	/// Start and end points of the current jump or appear move, in the same coordinates as
	/// worldPosition.
	/// </summary>
	private Vector2 m_startPosition = new Vector2();
	private Vector2 m_targetPosition = new Vector2();


	public MenuObjectCharacter( NamingData namingData, GameObject obj ) : base( obj )
	{
		m_type = MENU_OBJECT_TYPE.CHARACTER;
		m_char = null;
		int charaId = namingData.data1;
		// A data1 of 10000 leaves m_char null, so Update and Draw skip the sprite until
		// SetCharacterId is called.
		if( charaId != 10000 )
		{
			SetCharacterId ( charaId, true );
		}
	}
	/// <summary>
	/// Builds its own inactive GameObject with a centred 52.2 by 74.5 quad; no sprite exists until
	/// SetCharacterId is called.
	/// </summary>
	public MenuObjectCharacter( string objName )
	{
		m_type = MENU_OBJECT_TYPE.CHARACTER;
		m_char = null;
		//自分自身にくっつける
		m_obj = new GameObject ();
		m_obj.SetActive( false );
		m_obj.name = objName;

		//サイズ設定
		m_orgWidth = 52.2f;
		m_orgHeight = 74.5f;
		m_rect = Rect.MinMaxRect( -m_orgWidth * 0.5f, -m_orgHeight * 0.5f,  m_orgWidth  * 0.5f,  m_orgHeight * 0.5f );
		MeshFilter mf = m_obj.AddComponent<MeshFilter>();
		mf.mesh = CreateMesh( m_orgWidth, m_orgHeight );
		m_meshRenderer = m_obj.AddComponent<MeshRenderer>();
	}
	public MenuObjectCharacter( int charaId )
	{
		m_type = MENU_OBJECT_TYPE.CHARACTER;
		m_char = null;
		//自分自身にくっつける
		m_obj = new GameObject ();
		m_obj.SetActive( false );
		m_obj.name = "chpic_" + charaId.ToString();

		//サイズ設定
		m_orgWidth = 52.2f;
		m_orgHeight = 74.5f;
		m_rect = Rect.MinMaxRect( -m_orgWidth * 0.5f, -m_orgHeight * 0.5f,  m_orgWidth  * 0.5f,  m_orgHeight * 0.5f );
		MeshFilter mf = m_obj.AddComponent<MeshFilter>();
		mf.mesh = CreateMesh( m_orgWidth, m_orgHeight );
		m_meshRenderer = m_obj.AddComponent<MeshRenderer>();

		// charaId must be a valid index into the player work table; the sprite shown is that
		// player's _looks id, not charaId itself.
		PlayerWork player = GameCore.m_playerWork[charaId];
		SetCharacterId ( player._looks, true );
	}
	public override void Release()
	{
		if( m_char != null )
		{
			if( m_char.m_ch != null )
			{
				// The sprite's material is destroyed and its reference cleared before the wrapper
				// drops the Character.
				Material mat = m_char.m_ch.m_mtl;
				if( mat )
				{
					Object.DestroyImmediate( mat );
					m_char.m_ch.m_mtl = null;
				}
			}
		}
		m_char = null;
		base.Release ();
	}
	public override void Update ()
	{
		if( m_char != null ){ m_char.Update (); }
		// Character.Update above still runs during a wait; only the animation step is skipped.
		if( --m_waitCount < 0 ){ m_waitCount = 0; }else{ return; }

		// The non-looping animations return true when finished; the left and down offsets and the
		// pose and dash loops always return false and run until another type is set or AnimeEnd
		// is called.
		if( FuncAnime () )
		{
			AnimeEnd ();
		}
	}
	public override void Draw () {
		if( m_char != null && m_isVisible ){ m_char.Draw (); }
	}

	public override void PositionUpdateFunc ()
	{
		// The sprite is placed only through SetCharacterPos, so each position update must copy the
		// new worldPosition to it.
		base.PositionUpdateFunc();

		//キャラの座標を移動させる
		SetCharacterPos ( worldPosition.x, worldPosition.y );
	}

	public void SetCharacterId( int charaId, bool isInitDir = true )
	{
		if( m_char == null )
		{
			m_char = new Character();
		}
		// Only a changed id re-initialises the sprite, so passing the same id again keeps its
		// current direction, pose and speed and ignores isInitDir.
		if( m_charaId != charaId )
		{
			m_charaId = charaId;
			m_char.Init( charaId );
			SetCharacterPos ( worldPosition.x, worldPosition.y );
			m_char.m_moving = true;
			m_char.m_anim_no = 2;
			if( isInitDir )
			{
				m_char.SetDir( 2 );
			}
			m_char.SetSpeed( 1 );
		}
	}
	public void SetPriority( int priority )
	{
		if( m_char == null ){ return; }
		m_char.SetPriority ( priority );
	}
	public void SetPartyNumber( int partyNum )
	{
		// Maps a party slot to its character id and then to the picture id the sprite is built
		// from; the direction is reset because isInitDir defaults to true.
		int partyChara = MenuManager.GetPartyCharaId( partyNum );
		int charaId = MenuManager.GetCharaPictureId ( partyChara );
		SetCharacterId ( charaId );
	}
	public void SetDir( int dir )
	{
		if( m_char != null )
		{
			m_char.SetDir ( dir );
		}
	}
	public void SetDash( bool isDash )
	{
		if( m_char != null )
		{
			m_char.m_dash = isDash;
		}
	}
	//歩きアニメ再生
	public void SetFrameAnime( bool isAnime ){ if( m_char != null ){ m_char.m_anim_stop = !isAnime; } }

	public bool IsAnime(){ return ( m_animeType != ANIME_TYPE.NONE ); }
	public void AnimeEnd()
	{
		m_animeProc = 0;
		m_animeCount = 0;
		// InitRect and the final SetCharacterPos undo any sprite offset left by a pose, GoLeft or
		// GoDown. With no animation set, FuncAnime returns true, so this runs on every update that
		// gets past the wait check.
		InitRect ();
		m_animeType = ANIME_TYPE.NONE;
		//キャラの座標を移動させる
		SetCharacterPos ( worldPosition.x, worldPosition.y );
	}
	public void JumpMove( MenuObject menuObj ){
		// Targets the other object's position property, while the start point is this object's
		// worldPosition.
		JumpMove ( menuObj.position.x, menuObj.position.y );
	}
	public void JumpMove( float x, float y )
	{
		// Ignored while any animation is running, including the endless pose loops, which must be
		// stopped with AnimeEnd first.
		if( IsAnime() ){ return; }

		m_animeType = ANIME_TYPE.JUMP_MOVE;
		m_startPosition.x = worldPosition.x;
		m_startPosition.y = worldPosition.y;
		m_targetPosition.x = x;
		m_targetPosition.y = y;
	}
	public void AppearMove()
	{
		if( IsAnime() ){ return; }
		m_animeType = ANIME_TYPE.APPEAR_MOVE;
		m_targetPosition.x = worldPosition.x;
		m_targetPosition.y = worldPosition.y;
		// Starts 100 units to the right of x = 480 at the current height and ends at the current
		// position.
		m_startPosition.x = 480.0f + 100.0f;
		m_startPosition.y = worldPosition.y;
	}
	public void GoLeft()
	{
		// Unlike the moves, the offset and pose setters replace a running animation without
		// resetting m_animeProc or m_animeCount. The new animation therefore continues from the
		// old counters unless AnimeEnd ran first.
		m_animeType = ANIME_TYPE.GO_LEFT;
	}
	public void GoDown()
	{
		m_animeType = ANIME_TYPE.GO_DOWN;
	}
	public void GoReturn()
	{
		m_animeType = ANIME_TYPE.GO_RETURN;
	}

	public void TecPose()
	{
		m_animeType = ANIME_TYPE.TEC_POSE;
	}

	public void ArtsPose()
	{
		m_animeType = ANIME_TYPE.ARTS_POSE;
	}

	public void MasconPose()
	{
		m_animeType = ANIME_TYPE.MASCON_POSE;
	}

	public void TitlePose()
	{
		m_animeType = ANIME_TYPE.TITLE_POSE;
	}

	public void Dash(){ m_animeType = ANIME_TYPE.DASH; }

	//共通関数
	protected bool FuncAnime(){
		bool isEnd = true;
		// Type NONE matches no case, so isEnd stays true.
		switch( m_animeType )
		{
		case ANIME_TYPE.JUMP_MOVE:
			isEnd = FuncJumpMove ();
			break;
		case ANIME_TYPE.APPEAR_MOVE:
			isEnd = FuncAppearMove ();
			break;
		case ANIME_TYPE.GO_LEFT:
			isEnd = FuncGoLeft ();
			break;
		case ANIME_TYPE.GO_DOWN:
			isEnd = FuncGoDown ();
			break;
		case ANIME_TYPE.GO_RETURN:
			isEnd = FuncGoReturn ();
			break;
		case ANIME_TYPE.TEC_POSE:
			isEnd = FuncTecPose();
			break;
		case ANIME_TYPE.ARTS_POSE:
			isEnd = FuncArtsPose();
			break;
		case ANIME_TYPE.MASCON_POSE:
			isEnd = FuncMasconPose();
			break;
		case ANIME_TYPE.TITLE_POSE:
			isEnd = FuncTitlePose();
			break;
		case ANIME_TYPE.DASH:
			isEnd = FuncDash();
			break;
		}
		return isEnd;
	}
	//キャラアニメ
	protected bool FuncJumpMove()
	{
		switch( m_animeProc )
		{
		// Step 0 sets pose 26 and waits three updates; step 1 sets pose 19 and falls into step 2
		// in the same update.
		case 0:
			m_char.SetPose( 26 );
			m_waitCount = 3;
			m_animeProc++;
			break;
		case 1:
			//ジャンプ中
			m_char.SetPose( 19 );
			m_animeProc++;
			goto case 2;
		case 2:
		{
			// Over 20 steps the object moves a twentieth of the distance per update, while the
			// sprite is lifted by 170 times sin(pi*count/20). Example: from (0,0) to (100,-40),
			// each step adds (5,-2). At count 10 the object is at (50,-20) and the sprite is at y
			// = 150, the top of the arc.
			int moveFrame = 20;
			int jumpValue = 170;
			m_animeCount++;
			Vector2 moveFlame = m_targetPosition - m_startPosition;
			moveFlame /= moveFrame;
			Vector3 pos = worldPosition;
			pos.x += moveFlame.x;
			pos.y += moveFlame.y;
			Vector2 charPos = new Vector2();
			charPos.x = pos.x;
			charPos.y = pos.y + Mathf.Sin( Mathf.PI * ( 1.0f * m_animeCount / moveFrame ) ) * jumpValue;
			// On the last frame the object snaps to the exact target, which removes float drift
			// from the twenty additions. It then waits three updates before step 3 sets pose 6 and
			// ends the animation.
			if( m_animeCount == moveFrame )
			{
				m_animeCount = 0;
				m_animeProc ++;
				pos.x = m_targetPosition.x;
				pos.y = m_targetPosition.y;
				charPos.x = pos.x;
				charPos.y = pos.y;
				m_waitCount = 3;
				m_char.SetPose( 26 );
			}
			SetCharacterPos ( charPos.x, charPos.y );
			m_obj.transform.position = pos;
		}
			break;
		case 3:
			m_char.SetPose( 6 );
			return true;
		}
		return false;
	}
	//登場時の移動
	protected bool FuncAppearMove()
	{
		switch( m_animeProc )
		{
		case 0:
			//ジャンプ中
			m_char.SetPose( 19 );
			// Step 0 moves the object to the start point at once, so the first frame drawn is off
			// to the right.
			m_obj.transform.position = m_startPosition;
			SetCharacterPos ( m_startPosition.x, m_startPosition.y );
			m_animeProc++;
			break;
		case 1:
		{
			// Runs 15 frames with a height of 350 times cos(pi*count/30), which falls from near
			// 350 to 0. Example: at count 5, cos(pi/6) ≈ 0.866, so the sprite is about 303 above
			// the object; at count 15 the height is 0 and the sprite lands.
			int jumpFrame = 15;
			int jumpValue = 350;
			m_animeCount++;
			Vector2 moveFlame = m_targetPosition - m_startPosition;
			moveFlame /= jumpFrame;
			Vector3 pos = worldPosition;
			pos.x += moveFlame.x;
			pos.y += moveFlame.y;
			Vector2 charPos = new Vector2();
			charPos.x = pos.x;
			charPos.y = pos.y + Mathf.Cos( Mathf.PI * ( 1.0f * m_animeCount / jumpFrame ) / 2.0f ) * jumpValue;
			if( m_animeCount == jumpFrame )
			{
				m_animeCount = 0;
				m_animeProc ++;
				pos.x = m_targetPosition.x;
				pos.y = m_targetPosition.y;
				charPos.x = pos.x;
				charPos.y = pos.y;
				m_waitCount = 5;
				m_char.SetPose( 26 );
			}
			SetCharacterPos ( charPos.x, charPos.y );
			m_obj.transform.position = pos;
		}
			break;
		// Steps 2 and 3 hold pose 26 and then pose 6 for five updates each before returning true.
		case 2:
			m_char.SetPose( 6 );
			m_waitCount = 5;
			m_animeProc++;
			break;
		case 3:
			return true;
		}
		return false;
	}
	//左に移動
	protected bool FuncGoLeft()
	{
		// Offsets are taken from position, not worldPosition, and reapplied every update; the
		// false result keeps the offset until AnimeEnd runs or another type is set.
		SetCharacterPosLocal ( -20.0f, 0.0f );
		return false;
	}
	//下に移動
	protected bool FuncGoDown()
	{
		SetCharacterPosLocal ( 0.0f, -10.0f );
		SetDir ( 1 );
		return false;
	}
	//戻る
	protected bool FuncGoReturn()
	{
		// Puts the sprite back on position with no offset and returns true, so AnimeEnd runs in
		// the same update.
		SetCharacterPosLocal ( 0.0f, 0.0f );
		return true;
	}
	//術のポーズ
	protected bool FuncTecPose()
	{
		// Character 106 uses the second row of poses and every other character uses the first.
		int[] posKing = new int[]{ 7, 23, 24, 25 };
		int[] posQueen = new int[]{ 7, 6, 8, 6 };

		int[][] poses = new int[][]{ posKing, posQueen };

		int id = 0;
		if( m_charaId == 106 )
		{
			id = 1;
		}


		float x = worldPosition.x;
		float y = worldPosition.y;

		// The count runs from 5 down to -1, so the pose changes every six updates. Because
		// m_animeProc starts at 0 and is advanced before use, the first pose shown is index 1.
		if( --m_animeCount < 0 )
		{
			m_animeProc++;
			if( m_animeProc > 3 ){ m_animeProc = 0; }

			if( m_animeProc == 0 )
			{
				m_char.SetPose( poses[ id ][ 0 ] );
			}else if( m_animeProc == 1 ){
				m_char.SetPose( poses[ id ][ 1 ] );
			}else if( m_animeProc == 2 ){
				m_char.SetPose( poses[ id ][ 2 ] );
			}else if( m_animeProc == 3 ){
				m_char.SetPose( poses[ id ][ 3 ] );
			}
			m_animeCount = 5;
		}

		// Only the second table shifts the sprite vertically: +2, 0, +2 and -2 for steps 0 to 3.
		switch( m_animeProc )
		{
		case 0:
			if( id == 1 ){ y += 2.0f; }
			break;
		case 1:
			break;
		case 2:
			if( id == 1 ){ y += 2.0f; }
			break;
		case 3:
			if( id == 1 ){ y -= 2.0f; }
			break;
		}

		SetCharacterPos( x, y );
		return false;
	}
	//技のポーズ
	protected bool FuncArtsPose()
	{
		int[] posKing = new int[]{ 20, 21, 22 };
		int[] posQueen = new int[]{ 6, 6, 7 };

		int[][] poses = new int[][]{ posKing, posQueen };
		int id = 0;
		if( m_charaId == 106 )
		{
			id = 1;
		}

		float x = worldPosition.x;
		float y = worldPosition.y;

		// Steps 0 and 1 alternate the first two poses every three frames for 15 frames (poses
		// 0,1,0,1,0). Step 2 then holds the third pose for 8 frames, raising the second table by
		// 4. It jumps back to step 0 with the count reset, giving a 23-update cycle.
		switch( m_animeProc )
		{
		case 0:
		case 1:
			if( m_animeCount == 15 ){
				m_animeCount = 0;
				m_animeProc = 2;
			}else{
				if( m_animeCount % 3 == 0 )
				{
					if( m_animeProc == 0 )
					{
						m_char.SetPose( poses[ id ][ 0 ] );
						m_animeProc = 1;
					}else{
						m_char.SetPose( poses[ id ][ 1 ] );
						m_animeProc = 0;
					}
				}
				m_animeCount++;
				break;
			}
			goto case 2;
		case 2:
			if( m_animeCount == 8 ){
				m_animeCount = 0;
				m_animeProc = 0;
				goto case 0;
			}else{
				if( m_animeCount == 0 )
				{
					m_char.SetPose( poses[ id ][ 2 ] );
				}
				if( id == 1 )
				{
					y += 4.0f;
				}
				m_animeCount++;
			}
			break;
		}
		SetCharacterPos ( x, y );
		return false;
	}
	//マスコンのポーズ
	protected bool FuncMasconPose()
	{
		int[] posMascon = new int[]{ 7, 22 };

		int index = 0;
		int animeFrame = 8;

		// Pose 7 and pose 22 alternate every eight updates. The count wraps at 16, so m_animeCount
		// / animeFrame never reaches 2: count 8 gives index 1, and count 16 resets to index 0.
		switch( m_animeProc )
		{
		case 0:
			m_char.SetPose( posMascon[ 0 ] );
			m_animeProc = 1;
			goto case 1;
		case 1:
			if( ( ++m_animeCount % animeFrame ) != 0 ){ break; }
			//繰り返し
			if( m_animeCount == animeFrame * posMascon.Length ){ m_animeCount = 0; }
			index = m_animeCount / animeFrame;
			m_char.SetPose ( posMascon[ index ] );
			break;
		}
		return false;
	}
	//タイトルのポーズ
	protected bool FuncTitlePose()
	{
		// Pose 7 for 6 updates, pose 6 for 6 and pose 22 for 12, then it repeats, for a 24-update
		// cycle that is the same for every character.
		switch( m_animeProc )
		{
		case 0:
			if( m_animeCount == 6 ){
				m_animeCount = 0;
				m_animeProc = 1;
			}else{
				if( m_animeCount == 0 )
				{
					m_char.SetPose( 7 );
				}
				m_animeCount++;
				break;
			}
			goto case 1;
		case 1:
			if( m_animeCount == 6 ){
				m_animeCount = 0;
				m_animeProc = 2;
			}else{
				if( m_animeCount == 0 )
				{
					m_char.SetPose( 6 );
				}
				m_animeCount++;
				break;
			}
			goto case 2;
		case 2:
			if( m_animeCount == 12 ){
				m_animeCount = 0;
				m_animeProc = 0;
				goto case 0;
			}else{
				if( m_animeCount == 0 )
				{
					m_char.SetPose( 22 );
				}
				m_animeCount++;
				break;
			}
		}
		return false;
	}
	//走る
	protected bool FuncDash()
	{
		int[] animeFrame = new int[]{ 12, 13, 12, 14 };
		int[] animeFrameQueen = new int[]{ 6, 7, 6, 8 };
		// The count runs from 2 down to -1, so the pose advances every three updates through four
		// entries; id 106 uses the second table.
		if( --m_animeCount < 0 )
		{
			int charaId = 0;
			if( m_charaId == 106 )
			{
				charaId = animeFrameQueen[ m_animeProc ];
			}else{
				charaId = animeFrame[ m_animeProc ];
			}
			m_char.SetPose ( charaId );
			m_animeProc++;
			if( m_animeProc >= 4 ){ m_animeProc = 0; }
			m_animeCount = 2;
		}
		return false;
	}

	//キャラの座標移動
	protected void SetCharacterPos( float x, float y )
	{
		if( m_char == null ){ return; }

		// Truncates toward zero and shifts by (-10,-20) before passing screen coordinates; for
		// example, (100.7, 50.2) becomes (90, 30). Does nothing while m_char is null.
		int posX = (int)x - 10;
		int posY = (int)y - 20;
		m_char.SetScreenPos( posX, posY );
	}

	protected void SetCharacterPosLocal( float x, float y ){
		SetCharacterPos ( position.x + x, position.y + y );
	}
}
