/*
 * Runs one actor's arrow attack frame by frame through a fixed list of states. The bow and all
 * arrows are created first, and their start points are shifted ahead of the actor's step forward.
 * The actor then steps forward, the bow fires, and three arrows per target fly out. After that the
 * bow is removed, the actor hops home, and the effect waits for a screen fade-in. Each state
 * method calls NextState when its step is done. Sounds, fades and target damage are issued as text
 * commands through effect.AddCommand, while position and shape go into the shared BattleEffect
 * arrays.
 */
using System;
using System.Linq;
using UnityEngine;

public class FlashArrow
{
	/// <summary>
	/// NextState walks these in listed order but skips WAIT_FRAME. NONE is both the state before
	/// the constructor runs and the state after FADE_IN_WAIT.
	/// </summary>
	private enum FlashArrowState
	{
		NONE,

		BOW_CREATE,
		ARROW_CREATE,
		MOVE_BEFORE_INIT,
		MOVE_BEFORE_CALC,
		ARROW_CALC,
		WAIT_FRAME,
		EFFECT_TERM,
		MOVE_BACK_INIT,
		MOVE_BACK_CALC,
		FADE_IN_WAIT,
	}

	BattleEffect	effect;
	BattleAction	act;
	FlashArrowState	state;

	const int	ONE_FLASH_FRAME	= 10;
	const int	MAX_ARROW		= 15;
	const int	MOVE_BEFORE_FRAME			= 6;
	const int	MOVE_BACK_FRAME				= 6;
	const int	FLASH_START_FRAME			= 10;
	const int	WAIT_FRAME					= 20;

	Vector2				arrowbowOffset	= new Vector2(-9,-22);
	/// <summary>
	/// The moveCounter value at which the bow is hidden. The initial 0 never matches, because
	/// StateArrowCalc increments moveCounter before it compares.
	/// </summary>
	int					bowHiddenFrame;
	bool				isBowHidden;
	int					allArrowCounter;
	/// <summary>
	/// Three slots per target for up to five targets, at target index × 3 + arrow number. Slots not
	/// filled stay null.
	/// </summary>
	ArrowStorm.Arrow[] 	arrows 			= new ArrowStorm.Arrow[MAX_ARROW];
	int 				actorIdx;
	float 				arrowSpeed;
	ArrowStorm.Bow		bow;
	int 				moveCounter;

	Vector2 			moveStartPos 		= EffectData.ZERO_VECTOR;
	Vector2 			moveEndPos 			= EffectData.ZERO_VECTOR;
	Vector2[] 			arrowStartPos 		= new Vector2[MAX_ARROW];
	Vector2[] 			arrowEndPos 	 	= new Vector2[MAX_ARROW];
	int[]				arrowCounter		= new int[MAX_ARROW];
	/// <summary>
	/// Used for the step-forward target and, in StateArrowCreate, to shift arrow start points in
	/// advance.
	/// </summary>
	Vector2 			moveOffset 			= new Vector2(-50, 0);

	public bool			IsEnd			{get; private set;}

	#region public
	public FlashArrow(BattleAction act)
	{
		effect		= GameCore.m_battle._effect;
		arrowSpeed	= 24f * Character.SCALE_X;

		actorIdx	= act._me[0];
		IsEnd		= false;
		this.act	= act;

		allArrowCounter	= 0;
		bowHiddenFrame	= 0;
		isBowHidden		= false;

		// Moves from NONE into BOW_CREATE, so the first Update already runs a state.
		NextState();
	}

	public void Update()
	{
		if( state == FlashArrowState.NONE )
		{
			return; 
		}

		if( IsEnd )
		{
			return;
		}

		switch( state ) 
		{
			case FlashArrowState.BOW_CREATE:				StateBowCreate();		break;
			case FlashArrowState.ARROW_CREATE:				StateArrowCreate();		break;
			case FlashArrowState.MOVE_BEFORE_INIT:			StateMoveBeforeInit();	break;
			case FlashArrowState.MOVE_BEFORE_CALC:			StateMoveBeforeCalc();	break;
			case FlashArrowState.ARROW_CALC:				StateArrowCalc();		break;
			case FlashArrowState.EFFECT_TERM:				StateEffectTerm();		break;
			case FlashArrowState.MOVE_BACK_INIT:			StateMoveBackInit();	break;
			case FlashArrowState.MOVE_BACK_CALC:			StateMoveBackCalc();	break;
			case FlashArrowState.FADE_IN_WAIT:				StateFadeInWait();		break;
			default:												break;
		}

		// Arrows and the bow are ticked after the state step on every frame.
		for( int i = 0; i < arrows.Length; ++i )
		{
			if( arrows[i] == null ){ continue; }
			arrows[i].Update();
		}

		if( bow != null ){	bow.Update(); }
	}

	public void ForceTerm()
	{
		// Null checks let this run even after StateArrowCalc or StateEffectTerm has released
		// objects.
		if( bow != null ){	bow.Term(); bow = null;}

		for( int i = 0; i < arrows.Length; ++i )
		{
			if( arrows[i] == null ){ continue; }
			arrows[i].Term();
			arrows[i] = null;
		}
	}
	#endregion

	#region Private
	private void NextState()
	{
		switch( state ) 
		{
			case FlashArrowState.NONE:					state =FlashArrowState.BOW_CREATE;			break;
			case FlashArrowState.BOW_CREATE:			state =FlashArrowState.ARROW_CREATE;		break;
			case FlashArrowState.ARROW_CREATE:			state =FlashArrowState.MOVE_BEFORE_INIT;	break;
			case FlashArrowState.MOVE_BEFORE_INIT:		state =FlashArrowState.MOVE_BEFORE_CALC;	break;
			case FlashArrowState.MOVE_BEFORE_CALC:		state =FlashArrowState.ARROW_CALC;			break;
			case FlashArrowState.ARROW_CALC:			state =FlashArrowState.EFFECT_TERM;			break;
			case FlashArrowState.EFFECT_TERM:			state =FlashArrowState.MOVE_BACK_INIT;		break;
			case FlashArrowState.MOVE_BACK_INIT:		state =FlashArrowState.MOVE_BACK_CALC;		break;
			case FlashArrowState.MOVE_BACK_CALC:		state =FlashArrowState.FADE_IN_WAIT;		break;
			case FlashArrowState.FADE_IN_WAIT:		state =FlashArrowState.NONE;					break;

			default:														break;
		}
	}

	private void StateMoveBeforeInit()
	{
		moveStartPos	= effect.m_position[actorIdx];
		moveEndPos		= new Vector2( effect.partypos[actorIdx].x, effect.partypos[actorIdx].y ) + moveOffset;
		moveCounter		= 0;

		NextState();
	}

	private void StateMoveBeforeCalc()
	{
		// Example: start x 200 and end x 150 give a step of about -8.33 per frame, with frame 6
		// snapping to 150.
		Vector2 divN = (moveEndPos - moveStartPos)/MOVE_BEFORE_FRAME;

		moveCounter++;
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

			// The arrows were created before the move. They are re-placed at their stored start
			// points, which already include the move offset.
			for( int i = 0; i < arrows.Length; ++i )
			{
				if( arrows[i] == null ){ continue; }
				arrows[i].SetPos( arrowStartPos[i] );
			}
			// The bow gets its position and starts firing only once the actor has arrived.
			bow.SetPos( effect.m_position[actorIdx] + arrowbowOffset );
			bow.Play();

			NextState();
		}

		if( !effect.IsNoneMoveBeforeBattle() )
		{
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
		// Created without a position; StateMoveBeforeCalc sets one at the end of the move.
		bow = new ArrowStorm.Bow(ArrowStorm.Bow.BowOption.FLASH_ARROW);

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

			switch( i )
			{
				case 1:		startIdx	= 3;	break;
				case 2:		startIdx	= 6;	break;
				case 3:		startIdx	= 9;	break;
				case 4:		startIdx	= 12;	break;
				default:						break;
			}

			for( int j = 0; j < 3; ++j ) 
			{
				int headHalf	= 0;
				int allIdx		= startIdx + j;

				arrows[allIdx]	= new ArrowStorm.Arrow( ArrowStorm.Arrow.ArrowType.DUMMY );

				// 分離合体エフェクトの場合は向きを反転
				if( separated.IsReverse( act ) )
				{
					Vector2 scale = separated.GetRevScale(act);
					arrows[allIdx].SetScale(scale);
				}

				arrowStartPos[allIdx]	 	= effect.m_position[actorIdx] + arrowbowOffset;
				// Start points are computed before the move. Example: actor x 200 gives 200 - 9 -
				// 50 = 141, or 191 when there is no pre-battle move.
				arrowStartPos[allIdx].x		+= effect.IsNoneMoveBeforeBattle() ? 0 : moveOffset.x;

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
					// Example: a height of 64 lowers arrow A's end y by 56. Non-party targets
					// (index 10 and up) use the null position unchanged.
					offset.y -= (headHalf - 8);
				}
				
				arrowEndPos[allIdx] 	= offset;

				// Only the first arrow of each target gets a hit limit.
				if( j == 0 )
				{
					arrows[allIdx].SetLimit( act._you[i], offset );
				}

				arrows[allIdx].SetPos( arrowStartPos[allIdx] );
			}
		}

		moveCounter = 0;

		// The sound and screen fade-out start while the arrows are created, before the actor
		// moves.
		effect.AddCommand( "se", "135" );
		effect.AddCommand("fadeoutcolor", "255_255_255_150_16" );

		NextState();

	}

	private void StateArrowCalc()
	{
		// Always passed as true to IsLimit.
		bool isLimit = true;

		allArrowCounter++;
		moveCounter++;

		int tempShapeIdx = 6;
		// The shape follows the bow's animation frame, with 6 for unlisted frames. Once the bow is
		// hidden, the shape is locked to 7.
		switch( bow.GetCurAnimFrame() )
		{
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

		for( int i = 0; i < arrows.Length; ++i )
		{
			if( arrows[i] == null ) { continue; }

			// Every existing arrow is set to frame 1 on every frame, even before it starts
			// playing.
			arrows[i].SetCurFrame(1);

			if( !arrows[i].IsPlay )
			{
				// Arrow 0 starts on the first frame here, because 1 / 4 == 0. Arrow i starts when
				// allArrowCounter reaches 4 × i.
				if( allArrowCounter/4 == i )
				{
					arrows[i].Play();
				}
			}
			else
			{
				
				if( arrows[i].IsScreenOut() )
				{
					arrows[i].Term();
					arrows[i] = null;
					continue;
				}

				// Arrow 0 plays the launch sound on its first frame in flight; the others do so on
				// their second frame.
				if( arrowCounter[i] == 0 && i == 0 )
				{
					effect.PlaySePos( 68, effect.m_position[actorIdx].x );
				}

				arrowCounter[i]++;
				// ダメージ開始までに2フレーム時間差を付けたいので
				if( arrowCounter[i] == 2 && i != 0 ) 
				{
					effect.PlaySePos( 68, effect.m_position[actorIdx].x );
				}

				// The first arrow of each target (slots 0, 3, 6, …) issues a damage command on its
				// third frame in flight. The target is i / 3, and only party targets (index below
				// 10) take damage.
				if( i % 3 == 0 && arrowCounter[i] == 3 )
				{
					int attackIdx = i / 3;
					if( 0 <= attackIdx && attackIdx < act._you.Count )
					{
						int attackCharaIdx = act._you[ attackIdx ];
						if( attackCharaIdx < 10 )
						{
							effect.AddCommand("tgtdmg", "20.0_0_" + attackCharaIdx );
						}
					}
				}

				// For its first two frames in flight, an arrow stays at its start point.
				if( arrowCounter[i] <= 2 )
				{
					continue;
				}

				if( arrows[i].IsLimit( isLimit, ONE_FLASH_FRAME ) == true )
				{
					if( arrows[i].IsEnd() )
					{
						arrows[i].Term();
						arrows[i] = null;
					}

					continue;
				}

				Vector2 tempDir	= ( arrowEndPos[i] - arrowStartPos[i] ).normalized;
				// The position is recomputed from the start point each frame. For example,
				// arrowCounter 5 puts the arrow 3 × arrowSpeed along the line.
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

		// Unused slots are null from the start, so only created arrows hold this state open.
		if( arrows.All( a => a == null ) )
		{
			moveCounter = 0;
			NextState();
		}
	}

	private void StateWaitFrame()
	{
		// Counts from the current moveCounter. After a reset to 0, it advances on the 21st call,
		// when the counter first exceeds WAIT_FRAME.
		moveCounter++;

		if( WAIT_FRAME < moveCounter )
		{
			moveCounter = 0;
			NextState();
		}
	}

	private void StateEffectTerm()
	{
		bow.Term();
		bow = null;
		NextState();
	}

	private void StateMoveBackInit()
	{
		if( !effect.IsNoneMoveBeforeBattle() )
		{
            effect.m_shape[actorIdx] = 26;
		}

		moveStartPos					= effect.m_position[actorIdx];
		moveEndPos						= new Vector2( effect.partypos[actorIdx].x, effect.partypos[actorIdx].y );
		moveCounter						= 0;
		// A fade command is issued as the hop home begins.
		effect.AddCommand( "fadese", "135_100" );
		NextState();
	}

	const float HEIGHT = 50;
	private void StateMoveBackCalc()
	{
		Vector2 divN = (moveEndPos - moveStartPos)/MOVE_BACK_FRAME;

		moveCounter++;
		if( moveCounter < MOVE_BACK_FRAME )
		{
			if( !effect.IsNoneMoveBeforeBattle() )
			{
				effect.m_shape[actorIdx] = 23;

				Vector2 tempOffset = divN * moveCounter;
				// A sine arc lifts the hop: on frame 3 it is 50 above the straight line, and on
				// frames 1 and 5 it is 25.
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
			// The screen fade-in starts on arrival; StateFadeInWait then polls the fader.
			effect.AddCommand( "fadeincolor", "16" );
			NextState();
		}
	}

	private void StateFadeInWait()
	{
		// IsEnd is set only when the fader reports it has finished, so the caller sees the effect
		// end after the fade-in.
		if( effect.m_btl_fader.IsEnd() )
		{
			IsEnd = true;
			NextState();
		}
	}
	#endregion
}
