/*
 * Runs one actor's arrow attack frame by frame through a fixed list of states. The actor steps
 * forward, a bow appears and looses three arrows at each target, the bow is removed, and the actor
 * hops back home. The constructor already moves into the first state, and each state method calls
 * NextState itself when its step is finished. A caller calls Update once per frame until IsEnd is
 * true. Actor position and shape are written into the shared BattleEffect arrays. ForceTerm tears
 * down the bow and arrows at any point.
 */
using System.Linq;
using UnityEngine;

public class DetarameYa
{
	/// <summary>
	/// NextState walks these in listed order but skips WAIT_FRAME. NONE is both the state before
	/// the constructor runs and the state after MOVE_BACK_CALC.
	/// </summary>
	private enum DetarameYaState
	{
		NONE,

		MOVE_BEFORE_INIT,
		MOVE_BEFORE_CALC,
		BOW_CREATE,
		ARROW_CREATE,
		ARROW_CALC,
		WAIT_FRAME,
		EFFECT_TERM,
		MOVE_BACK_INIT,
		MOVE_BACK_CALC,
	}

	BattleEffect	effect;
	BattleAction	act;
	DetarameYaState	state;

	const int	ONE_FLASH_FRAME	= 10;
	const int	MAX_ARROW		= 15;
	const int	MOVE_BEFORE_FRAME			= 6;
	const int	MOVE_BACK_FRAME				= 6;
	const int	FLASH_START_FRAME			= 10;
	const int	WAIT_FRAME					= 20;

	/// <summary>
	/// Offset from the actor position to the bow, and to every arrow's start point.
	/// </summary>
	Vector2				arrowbowOffset	= new Vector2(-9,-22);
	int					allArrowCounter;
	/// <summary>
	/// Three slots per target for up to five targets; the slot index is target index × 3 + arrow
	/// number. Slots not filled stay null.
	/// </summary>
	ArrowStorm.Arrow[] 	arrows 			= new ArrowStorm.Arrow[MAX_ARROW];
	int 				actorIdx;
	float 				arrowSpeed;
	ArrowStorm.Bow		bow;
	int 				moveCounter;
	bool				isBowHidden;
	/// <summary>
	/// The moveCounter value at which the bow is hidden. The initial 0 never matches, because
	/// StateArrowCalc increments moveCounter from 0 before it compares.
	/// </summary>
	int					bowHiddenFrame;

	Vector2 			moveStartPos 		= EffectData.ZERO_VECTOR;
	Vector2 			moveEndPos 			= EffectData.ZERO_VECTOR;
	Vector2[] 			arrowStartPos 		= new Vector2[MAX_ARROW];
	Vector2[] 			arrowEndPos 	 	= new Vector2[MAX_ARROW];
	int[]				arrowCounter		= new int[MAX_ARROW];
	/// <summary>
	/// Set only for the middle arrow of each target and cleared once its hit sound plays.
	/// StateEffectTerm sets the array to null, which is why ForceTerm checks for null first.
	/// </summary>
	bool[]				canPlaySe 			= new bool[MAX_ARROW];
	Vector2 			moveOffset 			= new Vector2(-50, 0);

	public bool			IsEnd			{get; private set;}

	#region public
	public DetarameYa(BattleAction act)
	{
		effect		= GameCore.m_battle._effect;
		// Distance an arrow travels per frame, scaled by Character.SCALE_X.
		arrowSpeed	= 24f * Character.SCALE_X;

		// Only the first acting member is moved and drawn as the archer.
		actorIdx	= act._me[0];
		IsEnd		= false;
		this.act	= act;

		allArrowCounter	= 0;
		isBowHidden		= false;
		bowHiddenFrame	= 0;

		// Moves from NONE into MOVE_BEFORE_INIT, so the first Update already runs a state.
		NextState();
	}

	public void Update()
	{
		if( state == DetarameYaState.NONE ) 
		{
			return;
		}

		if( IsEnd )
		{
			return;
		}

		switch( state ) 
		{	
			case DetarameYaState.MOVE_BEFORE_INIT:			StateMoveBeforeInit();	break;
			case DetarameYaState.MOVE_BEFORE_CALC:			StateMoveBeforeCalc();	break;
			case DetarameYaState.BOW_CREATE:				StateBowCreate();		break;
			case DetarameYaState.ARROW_CREATE:				StateArrowCreate();		break;
			case DetarameYaState.ARROW_CALC:				StateArrowCalc();		break;
			case DetarameYaState.EFFECT_TERM:				StateEffectTerm();		break;
			case DetarameYaState.MOVE_BACK_INIT:			StateMoveBackInit();	break;
			case DetarameYaState.MOVE_BACK_CALC:			StateMoveBackCalc();	break;
			default:												break;
		}

		// Arrows and the bow are ticked after the state step on every frame, including in states
		// that do not touch them.
		for( int i = 0; i < arrows.Length; ++i )
		{
			if( arrows[i] == null ){ continue; }
			arrows[i].Update();
		}

		if( bow != null ){	bow.Update(); }
	}
	#endregion

	#region Private
	private void NextState()
	{
		switch( state ) 
		{
			case DetarameYaState.NONE:				state = DetarameYaState.MOVE_BEFORE_INIT;	break;
			case DetarameYaState.MOVE_BEFORE_INIT:	state = DetarameYaState.MOVE_BEFORE_CALC;	break;
			case DetarameYaState.MOVE_BEFORE_CALC:	state = DetarameYaState.BOW_CREATE;			break;
			case DetarameYaState.BOW_CREATE:		state = DetarameYaState.ARROW_CREATE;		break;
			case DetarameYaState.ARROW_CREATE:		state = DetarameYaState.ARROW_CALC;			break;
			case DetarameYaState.ARROW_CALC:		state = DetarameYaState.EFFECT_TERM;		break;
			case DetarameYaState.EFFECT_TERM:		state = DetarameYaState.MOVE_BACK_INIT;		break;
			case DetarameYaState.MOVE_BACK_INIT:	state = DetarameYaState.MOVE_BACK_CALC;		break;
			case DetarameYaState.MOVE_BACK_CALC:	state = DetarameYaState.NONE;		break;

			default:												break;
		}
	}

	public void ForceTerm()
	{
		// Null checks let this run at any point, even after StateEffectTerm or StateArrowCalc has
		// already released objects.
		if( bow != null ){	bow.Term(); bow = null;}

		for( int i = 0; i < arrows.Length; ++i )
		{
			if( arrows[i] == null ){ continue; }
			arrows[i].Term();
			arrows[i] = null;
		}

		if( canPlaySe != null )
		{
			for( int i = 0; i < canPlaySe.Length; ++i ){ canPlaySe[i] = false;}
		}
		canPlaySe = null;
	}

	private void StateMoveBeforeInit()
	{
		moveStartPos	= effect.m_position[actorIdx];
		// The target point is 50 units left of the actor's home party position. The start is
		// wherever the actor stands now.
		moveEndPos		= new Vector2( effect.partypos[actorIdx].x, effect.partypos[actorIdx].y ) + moveOffset;
		moveCounter		= 0;
		NextState();
	}

	private void StateMoveBeforeCalc()
	{
		// Example: start (200,100) and end (150,100) give divN ≈ (-8.33, 0), so frame 3 places the
		// actor at x = 175.
		Vector2 divN = (moveEndPos - moveStartPos)/MOVE_BEFORE_FRAME;

		moveCounter++;
		// Frames 1–5 interpolate and frame 6 snaps to the end and advances. When
		// IsNoneMoveBeforeBattle is true the actor stays put, but the six-frame timing is kept.
		if( moveCounter < MOVE_BEFORE_FRAME )
		{
			if( !effect.IsNoneMoveBeforeBattle() )
			{
				Vector2 tempOffset = divN * moveCounter;
				effect.m_position[actorIdx] = moveStartPos + tempOffset;
			}
		}
		else
		{
			if( !effect.IsNoneMoveBeforeBattle() )
			{
				effect.m_position[actorIdx] = moveEndPos;
			}
			NextState();
		}

		if( !effect.IsNoneMoveBeforeBattle() )
		{
			// The shape changes only on frames 1, 2, 4 and 6; other frames keep the previous
			// shape.
			switch (moveCounter) 
			{
				case 1: effect.m_shape[actorIdx] = 7; break;
				case 2: effect.m_shape[actorIdx] = 6; break;
				case 4: effect.m_shape[actorIdx] = 8; break;
				case 6: effect.m_shape[actorIdx] = 6; break;
				default: break;
			}
		}
	}

	private void StateBowCreate()
	{
		bow = new ArrowStorm.Bow(ArrowStorm.Bow.BowOption.DETARAMEYA);
		// The bow is placed relative to the position the actor reached after moving.
		bow.SetPos( effect.m_position[actorIdx] + arrowbowOffset );

		NextState();
	}

	private void StateArrowCreate()
	{
		int		startIdx	= 0;
		var		pos			= new BattleEffect.BattleEffectEvangelion();
		var		separated	= new BattleEff.Support.SeparatedSupportArrow();

		for( int i = 0; i < act._you.Count; ++i )
		{
			pos.idx	= act._you[i];

			// startIdx becomes 3 × i for targets 1–4, and target 0 keeps 0, so each target owns
			// three consecutive slots.
			switch( i )
			{
				case 1:		startIdx = 3;	break;
				case 2:		startIdx = 6;	break;
				case 3:		startIdx = 9;	break;
				case 4:		startIdx = 12;	break;
				default:							break;
			}

			for( int j = 0; j < 3; ++j ) 
			{
				// headHalf stays 0 for the third arrow (type C).
				int headHalf	= 0;
				int allIdx		= startIdx + j;
				arrows[allIdx]	= new ArrowStorm.Arrow( ArrowStorm.Arrow.ArrowType.DETARAME );

				// 分離合体エフェクトの場合は向きを反転
				if( separated.IsReverse( act ) )
				{
					arrows[allIdx].SetScale(separated.GetRevScale(act));
				}

				// Every arrow starts at the bow.
				arrowStartPos[allIdx]	   		= effect.m_position[actorIdx] + arrowbowOffset;

				switch( j )
				{
					case 0:	pos.nullPosType = BattleEffect.NullPosType.A;	headHalf = effect.GetSize( pos.idx, BattleEffect.SizeSpecification.HEIGHT, BattleEffect.SizeOption.NONE );		break;
					case 1:	pos.nullPosType = BattleEffect.NullPosType.B;	headHalf = effect.GetSize( pos.idx, BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE );;break;
					case 2:	pos.nullPosType = BattleEffect.NullPosType.C;												;					break;
					default:						break;
				}
				Vector2 offset = effect.GetNullPos(pos);


				// 味方じゃないなら矢が刺さるnullposというかターゲットの座標から実際の矢が刺さる座標をオフセット計算
				if( pos.idx < 10 ) // 仲間キャラだったらオフセットの計算結果を矢印の大きさ分マイナスとする（自分以外は矢印をtest_shin_otherarrowに変更もしている）
				{
					// Example: a full height of 64 on arrow A lowers y by 56. The third arrow,
					// with headHalf 0, raises y by 8.
					offset.y -= (headHalf - 8);
				}
				else
				{
					offset += effect.SEPARATED_SUPPORT_ARROW_OFS;
				}

				arrowEndPos[allIdx] 	= offset;

				// Only the middle arrow of each target gets a hit limit and may play the hit
				// sound.
				if( j == 1 )
				{
					arrows[allIdx].SetLimit( act._you[i], offset );
					canPlaySe[allIdx] = true;
				}

				arrows[allIdx].SetPos( arrowStartPos[allIdx] );
			}
		}

		moveCounter = 0;

		// Arrow 0 starts at once; StateArrowCalc starts the others.
		arrows[0].Play();
		NextState();
	}
	private void StateArrowCalc()
	{
		allArrowCounter++;
		moveCounter++;

		if( allArrowCounter == 1 )
		{
			bow.Play();
		}

		// The shape follows the bow's animation frame, with 6 for frames not listed. Once the bow
		// is hidden, the shape is locked to 7.
		int tempShapeIdx = 6;
		switch( bow.GetCurAnimFrame() )
		{
			case -1	:tempShapeIdx = 8;	break;
			case 0	:tempShapeIdx = 7;	break;
			case 1	:tempShapeIdx = 7;	break;
			case 2	:tempShapeIdx = 6;	break;
			case 3	:tempShapeIdx = 8;	break;

			default	:				break;
		}

		if(isBowHidden)
		{
			tempShapeIdx = 7;
		}

		effect.m_shape[actorIdx] = tempShapeIdx;

		if( moveCounter == ONE_FLASH_FRAME ) 
		{
			// Example: three targets give a flash time of 30, issued once on frame 10 of this
			// state.
			int flashTime = ONE_FLASH_FRAME * act._you.Count;
			effect.AddCommand( "dpal", "whi2_" + flashTime );
		}

		for( int i = 0; i < arrows.Length; ++i )
		{
			if( arrows[i] == null ) { continue; }

			if( !arrows[i].IsPlay )
			{
				// Arrow i starts once allArrowCounter reaches 4 × i, so arrows leave four frames
				// apart. For example, arrow 5 starts at frame 20 and arrow 14 at frame 56.
				if( allArrowCounter/4 == i )
				{
					arrows[i].Play();
				}
			}
			else
			{
				if(arrows[i].IsScreenOut())
				{
					arrows[i].Term();
					arrows[i] = null;
					continue;
				}

				arrowCounter[i]++;

				// The launch sound plays on each arrow's second frame in flight, unless a shield
				// has appeared.
				if( arrowCounter[i] == 2 && !effect.IsShieldSppeared )
				{
					effect.PlaySePos( 68, effect.m_position[ actorIdx ].x );
				}

				// For its first two frames in flight, an arrow stays at the bow.
				if( arrowCounter[i] <= 2 )
				{
					continue;
				}

				if( arrows[i].IsLimit( false, ONE_FLASH_FRAME ) == true )
				{
					// The hit sound plays from frame 9 on, only for flagged arrows, at the x of
					// target i / 3 (the target that owns the slot).
					if( ONE_FLASH_FRAME - 1 <= arrowCounter[i] && !effect.IsShieldSppeared && canPlaySe[i] )
					{
						effect.PlaySePos( 74, effect.m_position[ act._you[i / 3] ].x );
						canPlaySe[i] = false;
					}

					if( arrows[i].IsEnd() )
					{
						arrows[i].Term();
						arrows[i] = null;
					}
					continue;
				}

				arrows[i].SetCurFrame(1);

				Vector2 tempDir	= ( arrowEndPos[i] - arrowStartPos[i] ).normalized;
				// The position is recomputed from the start point each frame. For example,
				// arrowCounter 5 puts the arrow 3 × arrowSpeed along the line toward its end
				// point.
				Vector2 tempPos	= arrowStartPos[i] + tempDir * arrowSpeed * (arrowCounter[i] - 2);

				arrows[i].MoveDistance = tempDir * arrowSpeed;
				arrows[i].SetPos( tempPos );
			}
		}

		var existArrow = arrows.Where( a => a != null );
		// Once every remaining arrow is in flight, the shape locks at once and the bow hides four
		// frames later.
		if( existArrow.All( a => a.IsPlay == true ) && !isBowHidden )
		{
			bowHiddenFrame = moveCounter + 4;
			isBowHidden = true;
		}

		if( bowHiddenFrame == moveCounter )
		{
			bow.SetVisible( false );
		}

		// Unused slots are null from the start, so only launched arrows hold this state open.
		if( arrows.All( a => a == null ) )
		{
			moveCounter = 0;
			NextState();
		}
	}

	private void StateEffectTerm()
	{
		bow.Term();
		bow = null;

		// Clears the sound flags and releases the array; ForceTerm checks for this null.
		for( int i = 0; i < canPlaySe.Length; ++i ){ canPlaySe[i] = false;}
		canPlaySe = null;

		NextState();
	}

	private void StateMoveBackInit()
	{
		if( !effect.IsNoneMoveBeforeBattle() )
		{
			effect.m_shape[actorIdx] = 26;
		}

		moveStartPos					= effect.m_position[actorIdx];
		// Returns to the exact home party position, without the forward offset.
		moveEndPos						= new Vector2( effect.partypos[actorIdx].x, effect.partypos[actorIdx].y );
		moveCounter						= 0;
		NextState();
	}

	private void StateMoveBackCalc()
	{
		const float HEIGHT = 50;

		// A sine arc lifts the hop: on frame 3, sin(π/2) = 1 gives 50 above the straight line, and
		// frames 1 and 5 give 25.
		Vector2 divN = (moveEndPos - moveStartPos)/MOVE_BACK_FRAME;

		moveCounter++;
		if( moveCounter < MOVE_BACK_FRAME )
		{
			if( !effect.IsNoneMoveBeforeBattle() )
			{
				effect.m_shape[actorIdx] = 23;

				Vector2 tempOffset = divN * moveCounter;
				tempOffset.y -= Mathf.Sin( Mathf.PI / 6 * moveCounter ) * HEIGHT;

				effect.m_position[actorIdx] = moveStartPos + tempOffset;
			}
		}
		else
		{
			if( !effect.IsNoneMoveBeforeBattle() )
			{
				effect.m_shape[actorIdx] = 6;
				effect.m_position[actorIdx] = moveEndPos;
			}
			// Setting IsEnd makes later Update calls return at once.
			IsEnd = true;
			NextState();
		}
	}
	#endregion
}
