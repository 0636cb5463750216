/*
 * Plays a bow volley as a frame-driven state machine that moves and re-poses one actor through the
 * shared BattleEffect state. The constructor starts at MOVE_BEFORE_INIT, and each Update call runs
 * one step of the current state and then updates and draws every live arrow and bow. The path
 * steps the actor forward, creates a bow, creates hit, dummy and double arrows from a table keyed
 * by target count, and flies them. When the arrows are done it tears everything down and ends.
 * Arrow wraps one arrow sprite with optional hit-point snapping, and Bow wraps the bow sprite.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class ArrowStorm
{
	/// <summary>
	/// One row of the volley table: how many arrow slots to fill and which of them are hit arrows
	/// or get an extra double arrow.
	/// </summary>
	public class ArrowStromParams
	{
		public int ArrowNum;
		/// <summary>
		/// Entries are 1-based slot numbers, matched against index + 1; the list holding only -1
		/// matches no slot.
		/// </summary>
		public List<int> HitArrowIndices;
		public List<int> DoubleArrowIndices;

		public ArrowStromParams
		(
			int _arrow_num,
			List<int> _hit_arrow_indices,
			List<int> _double_arrow_indices
		)
		{
			ArrowNum = _arrow_num;
			HitArrowIndices = _hit_arrow_indices;
			DoubleArrowIndices = _double_arrow_indices;
		}
	}

	/// <summary>
	/// Arrow sprite that starts hidden and paused, and counts its own frames once updates begin.
	/// </summary>
	public class Arrow : IBattleEffect
	{
		public enum ArrowType
		{
			DUMMY, /* 外れる矢 */
			HIT, /* 当たる矢 */
			DETARAME
		}

		private BattleEffect.SSObject obj;
		private bool isLimit;
		private Vector2 limitPos = Vector2.zero;

		public bool IsPlay { get; private set; }
		public int Frame { get; private set; }
		public bool CanOneAct { get; set; }
		public Vector2 MoveDistance { get; set; }
		public int TargetIdx { get; private set; }

		/// <summary>
		/// The type sets looping and the animation index passed to PlayBattleEff: DUMMY loops and
		/// plays index 0, HIT plays once with index 1.
		/// </summary>
		public Arrow(ArrowType type)
		{
			bool isLoop = true;
			obj = new BattleEffect.SSObject();
			obj.Load("effect/dmg_068_arrow.ssb", true);
			obj.SetPriority(2661);
			obj.SetScale(2.25f);
			switch (type)
			{
				case ArrowType.DUMMY:
					isLoop = true;
					break;
				case ArrowType.HIT:
					isLoop = false;
					break;
				case ArrowType.DETARAME:
					isLoop = true;
					// DETARAME loops like a dummy but plays the HIT animation, because type is
					// rewritten before PlayBattleEff.
					type = ArrowType.HIT;
					break;
			}
			obj.SetLoop(isLoop);
			obj.SetVisible(false);
			obj.SetPause(true);
			obj.PlayBattleEff((int)type);
			Frame = 0;
			IsPlay = false;
			isLimit = false;
			CanOneAct = true;
			TargetIdx = -1;
		}

		/// <summary>
		/// Unpauses and shows the sprite once; the IsPlay guard makes repeat calls do nothing.
		/// </summary>
		public void Play()
		{
			if (obj == null) return;
			if (IsPlay) return;
			obj.SetPause(false);
			obj.SetVisible(true);
			IsPlay = true;
		}

		public void Update()
		{
			if (obj == null) return;
			Frame++;
			obj.Update();
			obj.Draw();
		}

		/// <summary>
		/// Targets that BattleEffect reports as a miss get no limit, so limitPos stays zero and
		/// IsLimit returns null.
		/// </summary>
		public void SetLimit(int unitIdx, Vector2 limitPos)
		{
			BattleEffect battleEffect = GameCore.m_battle._effect;
			if (battleEffect.IsMiss(unitIdx)) return;
			TargetIdx = unitIdx;
			this.limitPos = limitPos;
		}

		/// <summary>
		/// Predicts whether the sprite will be at or past limitPos after the given number of frames
		/// of MoveDistance.x. The direction of travel comes from which side of the shooter the
		/// limit lies.
		/// </summary>
		public bool IsBeforeReachToDestination(int frame, bool isOnce)
		{
			// CanOneAct is a single flag shared by every isOnce call: the first such call that
			// returns true clears it, and later isOnce calls return false until it is set true
			// again.
			if (isOnce && !CanOneAct) return false;
			if (limitPos == Vector2.zero) return false;

			BattleEffect battleEffect = GameCore.m_battle._effect;
			BattleAction task = battleEffect.GetTask();
			Vector2 shooterPos = battleEffect.m_position[task._me[0]] + new Vector2(-9f, -22f);
			// m_pos is offset by 480 so it compares in the same space as limitPos and the 0 to 960
			// screen check.
			float nextX = obj.m_pos.x + 480f + MoveDistance.x * frame;
			if (limitPos.x < shooterPos.x)
			{
				if (nextX <= limitPos.x)
				{
					if (isOnce) CanOneAct = false;
					return true;
				}
			}
			else if (limitPos.x <= nextX)
			{
				if (isOnce) CanOneAct = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null when no limit is set, and otherwise true once the arrow has reached
		/// limitPos. On the way it can queue a shield command and a positional sound.
		/// </summary>
		public bool? IsLimit(bool isThrough = false, int defaultShieldFrame = 10)
		{
			if (limitPos == Vector2.zero) return null;

			BattleEffect battleEffect = GameCore.m_battle._effect;
			BattleAction task = battleEffect.GetTask();
			Vector2 shooterPos = battleEffect.m_position[task._me[0]] + new Vector2(-9f, -22f);
			int hitFrame = 8;

			// The reach test runs first, so it consumes CanOneAct even when the target has no
			// shield.
			if (IsBeforeReachToDestination(defaultShieldFrame, true) && battleEffect.IsShield(TargetIdx))
			{
				battleEffect.AddCommand("sld_th", "you_" + TargetIdx.ToString());
			}
			if (IsBeforeReachToDestination(4, true) && !battleEffect.IsMissAndShield(TargetIdx))
			{
				battleEffect.PlaySePos(74, battleEffect.m_position[TargetIdx].x);
			}
			// With isThrough the arrow is reported as arrived without snapping, so it keeps
			// flying.
			if (isThrough) return true;

			if (limitPos.x < shooterPos.x)
			{
				// One frame before arrival the sprite stops looping, jumps to animation frame 8
				// and is placed at limitPos. isLimit then makes SetPos ignore later moves.
				if (IsBeforeReachToDestination(1, false) && !isLimit)
				{
					obj.SetLoop(false);
					isLimit = true;
					obj.SetCurFrame(hitFrame);
					obj.SetPos(limitPos);
				}
				if (obj.m_pos.x + 480f <= limitPos.x) return true;
			}
			else
			{
				if (IsBeforeReachToDestination(1, false) && !isLimit)
				{
					obj.SetLoop(false);
					isLimit = true;
					obj.SetCurFrame(hitFrame);
					obj.SetPos(limitPos);
				}
				if (limitPos.x <= obj.m_pos.x + 480f) return true;
			}
			return false;
		}

		/// <summary>
		/// Releases the sprite and nulls it. Play, Update, SetPos and SetScale then return early.
		/// </summary>
		public void Term()
		{
			if (obj == null) return;
			obj.SetVisible(false);
			obj.Term();
			obj = null;
		}

		/// <summary>
		/// These forwarders have no null check, so they must not be called after Term.
		/// </summary>
		public bool IsEnd() { return obj.IsEnd(); }

		public void SetLoop(bool b) { obj.SetLoop(b); }

		public bool IsScreenOut()
		{
			// Adding 480 and 270 maps m_pos onto a 960 by 540 area; any point outside it counts as
			// off screen.
			return obj.m_pos.x + 480f < 0f || 960f < obj.m_pos.x + 480f
				|| obj.m_pos.y + 270f < 0f || 540f < obj.m_pos.y + 270f;
		}

		public bool IsScreenOutWithFrame()
		{
			// Needs more than 25 updated frames, so an arrow that starts outside the area is not
			// reported right away.
			if (IsScreenOut() && 25 < Frame) return true;
			return false;
		}

		public void SetCurFrame(int frame) { obj.SetCurFrame(frame); }

		public void SetPos(Vector2 pos) { SetPos(pos.x, pos.y); }

		public void SetPos(float px, float py)
		{
			if (obj == null) return;
			// Once IsLimit has snapped the arrow, external moves are ignored so it stays on the
			// hit point.
			if (isLimit) return;
			obj.SetPos(px, py);
		}

		public void SetTarget(int unitIdx) { TargetIdx = unitIdx; }

		public void SetScale(Vector2 scl)
		{
			if (obj == null) return;
			obj.SetScale(scl.x, scl.y);
		}
	}

	/// <summary>
	/// Bow sprite created hidden and paused, looping until Term.
	/// </summary>
	public class Bow : IBattleEffect
	{
		public enum BowOption
		{
			ARROW_STORM,
			DETARAMEYA,
			FLASH_ARROW,
			SHINGAN_DETARAME
		}

		private BattleEffect.SSObject obj;

		public Bow(BowOption opt)
		{
			string path = string.Empty;
			obj = new BattleEffect.SSObject();
			switch (opt)
			{
				case BowOption.ARROW_STORM:
				case BowOption.SHINGAN_DETARAME:
					path = "effect/wpn_021_arrowstorm.ssb";
					break;
				case BowOption.DETARAMEYA:
				case BowOption.FLASH_ARROW:
					path = "effect/wpn_231_arrow.ssb";
					break;
			}
			obj.Load(path, true);
			obj.SetPriority(2662);
			obj.SetScale(2.25f);
			obj.SetLoop(true);
			obj.SetVisible(false);
			obj.SetPause(true);
			// Only ARROW_STORM plays animation index 1; the other options play index 0, even where
			// the file is shared.
			if (opt == BowOption.ARROW_STORM)
			{
				obj.PlayBattleEff(1);
			}
			else
			{
				obj.PlayBattleEff(0);
			}
		}

		public void Play()
		{
			if (obj == null) return;
			obj.SetPause(false);
			obj.SetVisible(true);
		}

		public void Update()
		{
			if (obj == null) return;
			obj.Update();
			obj.Draw();
		}

		public void Term()
		{
			if (obj == null) return;
			obj.SetVisible(false);
			obj.Term();
			obj = null;
		}

		public void SetPos(Vector2 pos)
		{
			if (obj == null) return;
			obj.SetPos(pos);
		}

		public void SetVisible(bool b) { obj.SetVisible(b); }

		public int GetCurAnimFrame() { return obj.GetCurAnimFrame(); }

		public void SetCurFrame(int _frame) { obj.SetCurFrame(_frame); }
	}

	public enum ArrowStormState
	{
		NONE = 0,
		INIT,
		MOVE_BEFORE_INIT,
		MOVE_BEFORE_CALC,
		BOW_CREATE,
		ARROW_CREATE,
		ARROW_CALC,
		EFFECT_TERM,
		MOVE_BACK_INIT,
		MOVE_BACK_CALC,
	}

	/// <summary>
	/// Indexed directly by act._you.Count, so it holds entries for 0 to 5 targets; any other count
	/// throws.
	/// </summary>
	private ArrowStromParams[] ArrowStormParamsList = new ArrowStromParams[]
	{
		new ArrowStromParams(0, new List<int> { -1 }, new List<int> { -1 }),
		new ArrowStromParams(2, new List<int> { 2 }, new List<int> { -1 }),
		new ArrowStromParams(4, new List<int> { 3, 4 }, new List<int> { -1 }),
		new ArrowStromParams(5, new List<int> { 3, 4, 5 }, new List<int> { 3 }),
		new ArrowStromParams(6, new List<int> { 3, 4, 5, 6 }, new List<int> { 3, 4 }),
		new ArrowStromParams(7, new List<int> { 3, 4, 5, 6, 7 }, new List<int> { 3, 4, 5 }),
	};
	private ArrowStormState state;

	private Vector2 moveBeforeOffset = new Vector2(-50f, 0f);
	/// <summary>
	/// Frames per target, used to derive arrowStormActionFrame.
	/// </summary>
	private const int ONE_ARROW_STROM_FRAME = 16;
	private int actorIdx;
	private float arrowSpeed;
	private int arrowStormActionFrame;

	/// <summary>
	/// The arrow arrays have 10 slots each, and at most the first ArrowNum (up to 7) are filled.
	/// Index i of a start, end or counter array belongs to arrow i of the same group.
	/// </summary>
	private ArrowStorm.Arrow[] dummyArrow = new Arrow[10];
	private int dummyArrowFrame;
	private const int DUMMY_ARROW_SHOT_INTERVAL = 6;
	private Vector2[] dummyArrowStartPos = new Vector2[10];
	private Vector2[] dummyArrowEndPos = new Vector2[10];
	private int[] dummyArrowCounter = new int[10];

	private Arrow[] doubleArrow = new Arrow[10];
	private Vector2[] doubleArrowStartPos = new Vector2[10];
	private Vector2[] doubleArrowEndPos = new Vector2[10];
	private int[] doubleArrowCounter = new int[10];

	private Arrow[] arrow = new Arrow[10];
	private int arrowFrame;
	private int ARROW_SHOT_INTERVAL = 6;
	private Vector2[] arrowStartPos = new Vector2[10];
	private Vector2[] arrowEndPos = new Vector2[10];
	private int[] arrowCounter = new int[10];
	private bool isFirstShot = true;
	private Vector2 arrowOffset = new Vector2(-9f, -22f);

	private Bow[] bow = new Bow[10];
	private BattleEffect effect;
	private Vector2 bowOffset = new Vector2(-9f, -22f);

	private Vector2 moveStartPos = Vector2.zero;
	private Vector2 moveEndPos = Vector2.zero;
	private int moveCounter;
	private const int MOVE_BEFORE_FRAME = 6;
	private const int MOVE_BACK_FRAME = 6;

	private BattleAction act;
	private int bowAnimLoopCount;
	private bool isBowDisplay;
	private bool isShagamiStarted;
	private int shagamiCount;
	private bool isBacked;

	public bool IsEnd { get; private set; }

	/// <summary>
	/// Caches the shared BattleEffect and scales the dummy arrow speed by Character.SCALE_X. With 3
	/// targets arrowStormActionFrame is 3 * 16 = 48.
	/// </summary>
	public ArrowStorm(int idx, BattleAction action)
	{
		effect = GameCore.m_battle._effect;
		act = action;
		actorIdx = idx;
		arrowSpeed = 24f * Character.SCALE_X;
		arrowStormActionFrame = act._you.Count * ONE_ARROW_STROM_FRAME;
		state = ArrowStormState.MOVE_BEFORE_INIT;
		isFirstShot = true;
		IsEnd = false;
		bowAnimLoopCount = 0;
		isBowDisplay = false;
		isShagamiStarted = false;
		shagamiCount = 0;
		isBacked = false;
	}

	/// <summary>
	/// Runs one state step per call. Sprites are updated and drawn afterwards, so positions set
	/// this frame show this frame. Nothing runs once IsEnd is set or the state is NONE.
	/// </summary>
	public void Update()
	{
		if (state == ArrowStormState.NONE) return;
		if (IsEnd) return;

		switch (state)
		{
			case ArrowStormState.MOVE_BEFORE_INIT:
				StateMoveBeforeInit();
				break;
			case ArrowStormState.MOVE_BEFORE_CALC:
				StateMoveBeforeCalc();
				break;
			case ArrowStormState.BOW_CREATE:
				StateBowCreate();
				break;
			case ArrowStormState.ARROW_CREATE:
				StateArrowCreate();
				break;
			case ArrowStormState.ARROW_CALC:
				StateArrowCalc();
				break;
			case ArrowStormState.EFFECT_TERM:
				StateEffectTerm();
				break;
			case ArrowStormState.MOVE_BACK_INIT:
				StateMoveBackInit();
				break;
			case ArrowStormState.MOVE_BACK_CALC:
				StateMoveBackCalc();
				break;
		}

		UpdateArrow(dummyArrow);
		UpdateArrow(doubleArrow);
		UpdateArrow(arrow);
		for (int i = 0; i < bow.Length; i++)
		{
			if (bow[i] == null) continue;
			bow[i].Update();
		}
	}

	private void UpdateArrow(Arrow[] _arrow_list)
	{
		for (int i = 0; i < _arrow_list.Length; i++)
		{
			if (_arrow_list[i] == null) continue;
			_arrow_list[i].Update();
		}
	}

	/// <summary>
	/// Advances along a fixed chain; EFFECT_TERM and MOVE_BACK_CALC lead to NONE, and INIT stays
	/// put.
	/// </summary>
	private void NextState()
	{
		switch (state)
		{
			case ArrowStormState.INIT:
				break;
			case ArrowStormState.MOVE_BEFORE_INIT:
				state = ArrowStormState.MOVE_BEFORE_CALC;
				break;
			case ArrowStormState.MOVE_BEFORE_CALC:
				state = ArrowStormState.BOW_CREATE;
				break;
			case ArrowStormState.BOW_CREATE:
				state = ArrowStormState.ARROW_CREATE;
				break;
			case ArrowStormState.ARROW_CREATE:
				state = ArrowStormState.ARROW_CALC;
				break;
			case ArrowStormState.ARROW_CALC:
				state = ArrowStormState.EFFECT_TERM;
				break;
			case ArrowStormState.EFFECT_TERM:
				state = ArrowStormState.NONE;
				break;
			case ArrowStormState.MOVE_BACK_INIT:
				state = ArrowStormState.MOVE_BACK_CALC;
				break;
			case ArrowStormState.MOVE_BACK_CALC:
				state = ArrowStormState.NONE;
				break;
		}
	}

	/// <summary>
	/// Releases every bow and arrow without calling End, so IsEnd, shape and actor position are
	/// left as they are.
	/// </summary>
	public void ForceTerm()
	{
		for (int i = 0; i < bow.Length; i++)
		{
			if (bow[i] == null) continue;
			bow[i].Term();
			bow[i] = null;
		}
		for (int i = 0; i < dummyArrow.Length; i++)
		{
			if (dummyArrow[i] == null) continue;
			dummyArrow[i].Term();
			dummyArrow[i] = null;
		}
		for (int i = 0; i < doubleArrow.Length; i++)
		{
			if (doubleArrow[i] == null) continue;
			doubleArrow[i].Term();
			doubleArrow[i] = null;
		}
		for (int i = 0; i < arrow.Length; i++)
		{
			if (arrow[i] == null) continue;
			arrow[i].Term();
			arrow[i] = null;
		}
	}

	private void StateMoveBeforeInit()
	{
		// Captures the actor's current position and its party slot; moveEndPos is also where End
		// later places the actor.
		moveStartPos = effect.m_position[actorIdx];
		moveEndPos = new Vector2((float)effect.partypos[actorIdx].x, (float)effect.partypos[actorIdx].y);
		moveCounter = 0;
		NextState();
	}

	private void StateMoveBeforeCalc()
	{
		// The actor ends 50 units left of its party slot. For example, from x 100 to slot x 200
		// the goal is 150, a step of about 8.33, so counter 3 puts it at 125.
		Vector2 step = (moveEndPos + moveBeforeOffset - moveStartPos) / (float)MOVE_BEFORE_FRAME;
		moveCounter++;
		if (moveCounter < MOVE_BEFORE_FRAME)
		{
			Vector2 offset = step * (float)moveCounter;
			effect.m_position[actorIdx] = moveStartPos + offset;
		}
		else
		{
			effect.m_position[actorIdx] = moveEndPos + moveBeforeOffset;
			NextState();
		}

		// Changes the actor's shape on counters 1, 2, 4 and 6 of the six-frame move.
		switch (moveCounter)
		{
			case 1:
				effect.m_shape[actorIdx] = 7;
				break;
			case 2:
				effect.m_shape[actorIdx] = 6;
				break;
			case 4:
				effect.m_shape[actorIdx] = 8;
				break;
			case 6:
				effect.m_shape[actorIdx] = 6;
				break;
		}
	}

	private void StateBowCreate()
	{
		effect.m_shape[actorIdx] = 25;
		// The bow slot is chosen by actorIdx, so actorIdx must be below 10.
		bow[actorIdx] = new Bow(Bow.BowOption.ARROW_STORM);
		bow[actorIdx].SetPos(effect.m_position[actorIdx] + bowOffset);
		NextState();
	}

	private void StateArrowCreate()
	{
		int targetCount = act._you.Count;
		// Every slot below ArrowNum gets a hit arrow or a dummy arrow, and slots listed as double
		// get a second dummy too.
		ArrowStromParams param = ArrowStormParamsList[targetCount];
		int arrowNum = param.ArrowNum;
		for (int i = 0; i < arrowNum; i++)
		{
			// For example, with 3 targets ArrowNum is 5: indices 2, 3 and 4 are hit arrows, 0 and
			// 1 are dummies, and index 2 also gets a double arrow.
			bool isHit = param.HitArrowIndices.Contains(i + 1);
			bool isDouble = param.DoubleArrowIndices.Contains(i + 1);
			if (isHit)
			{
				CreateArrow(i);
			}
			else
			{
				CreateDummyArrow(dummyArrow, dummyArrowStartPos, dummyArrowEndPos, i);
			}
			if (isDouble)
			{
				CreateDummyArrow(doubleArrow, doubleArrowStartPos, doubleArrowEndPos, i);
			}
		}
		NextState();
	}

	private void CreateArrow(int _index)
	{
		BattleEffect.BattleEffectEvangelion target = new BattleEffect.BattleEffectEvangelion();
		// Each hit arrow picks its own random target; UnityEngine.Random.Range with ints excludes
		// the upper bound, so every index is valid.
		int targetNo = UnityEngine.Random.Range(0, act._you.Count);
		target.idx = act._you[targetNo];
		target.nullPosType = BattleEffect.NullPosType.B;
		arrow[_index] = new Arrow(Arrow.ArrowType.HIT);
		arrowStartPos[_index] = effect.m_position[actorIdx] + arrowOffset;
		arrowEndPos[_index] = effect.GetNullPos(target, false, 0) + effect.SEPARATED_SUPPORT_ARROW_OFS;
		arrow[_index].SetPos(arrowStartPos[_index]);
	}

	private void CreateDummyArrow(Arrow[] _arrow_list, Vector2[] _start_pos, Vector2[] _end_pos, int _index)
	{
		_arrow_list[_index] = new Arrow(Arrow.ArrowType.DUMMY);
		Vector2 endPos = EffectData.ZERO_VECTOR;
		// Dummy end points are random. Only the direction toward them is used, since
		// CalcDummyArrow keeps flying past them.
		endPos.x = Sys.rnd.Next(0, 240);
		endPos.y = Sys.rnd.Next(0, 540);
		_start_pos[_index] = effect.m_position[actorIdx] + arrowOffset;
		_end_pos[_index] = endPos;
		_arrow_list[_index].SetPos(_start_pos[_index]);
	}

	private void StateArrowCalc()
	{
		int targetCount = act._you.Count;
		ArrowStromParams param = ArrowStormParamsList[targetCount];
		int arrowNum = param.ArrowNum;

		// The bow starts on the first frame. Each time its animation reaches frame 5 it is rewound
		// and counted, and after ArrowNum cycles it is hidden and the actor's follow-up sequence
		// begins.
		if (isBowDisplay)
		{
			if (bow[actorIdx].GetCurAnimFrame() == 5)
			{
				bow[actorIdx].SetCurFrame(-1);
				bowAnimLoopCount++;
				if (arrowNum <= bowAnimLoopCount)
				{
					bow[actorIdx].SetVisible(false);
					isBowDisplay = false;
					effect.AddCommand("mulchr", "26_" + actorIdx.ToString());
					isShagamiStarted = true;
				}
			}
		}
		else if (bowAnimLoopCount == 0)
		{
			bow[actorIdx].Play();
			bowAnimLoopCount = 0;
			isBowDisplay = true;
		}

		// Three frames after the bow hides, the actor changes pose and a move command is queued.
		// At frame 9 it changes pose again and isBacked allows the state to finish.
		if (isShagamiStarted)
		{
			shagamiCount++;
			if (shagamiCount == 3)
			{
				effect.AddCommand("mulchr", "23_" + actorIdx.ToString());
				effect.AddCommand("mulmv", "me_6_0.0_0.0_50.0_" + actorIdx.ToString());
			}
			else if (shagamiCount == 9)
			{
				effect.AddCommand("mulchr", "6_" + actorIdx.ToString());
				isBacked = true;
			}
		}

		Vector2 pos = EffectData.ZERO_VECTOR;
		dummyArrowFrame++;
		arrowFrame++;
		CalcDummyArrow(dummyArrow, dummyArrowStartPos, dummyArrowEndPos, dummyArrowCounter);
		CalcDummyArrow(doubleArrow, doubleArrowStartPos, doubleArrowEndPos, doubleArrowCounter);

		for (int i = 0; i < arrow.Length; i++)
		{
			if (arrow[i] == null) continue;

			if (!arrow[i].IsPlay)
			{
				if (arrowNum <= i) continue;
				// Hit arrow i fires on the first frame where (arrowFrame - 2) / 6 equals i. With 1
				// target the hit arrow is index 1 and fires at arrowFrame 8.
				if (1 < arrowFrame && (arrowFrame - 2) / ARROW_SHOT_INTERVAL == i)
				{
					// A hit arrow in slot 0 waits until arrowFrame reaches 5. The counter then
					// restarts at 0, which delays every later slot by the same amount.
					if (i == 0 && isFirstShot)
					{
						if (ARROW_SHOT_INTERVAL - 1 <= arrowFrame)
						{
							arrowFrame = 0;
							isFirstShot = false;
						}
						if (isFirstShot) continue;
					}
					if (!BattleWork.op_ev_btl_flag)
					{
						BattleEffect battleEffect = GameCore.m_battle._effect;
						battleEffect.m_cmds.Add("panse");
						battleEffect.m_cmds_arg.Add("68_me");
					}
					arrow[i].Play();
					arrow[i].SetCurFrame(2);
				}
			}
			else
			{
				arrowCounter[i]++;
				// The first counted frame leaves the arrow at its start position.
				if (arrowCounter[i] <= 1) continue;

				// Counters 2 to 6 move it 1/6 of the way per step, less a small lift of
				// sin(counter - 1 times π/6). For example, counter 4 is halfway and 1 unit higher.
				pos = (arrowEndPos[i] - arrowStartPos[i]) / 6f;
				if (arrowCounter[i] <= 6)
				{
					pos.x = pos.x * (arrowCounter[i] - 1);
					pos.y = pos.y * (arrowCounter[i] - 1);
					pos.y -= Mathf.Sin(0.5235988f * (arrowCounter[i] - 1));
					pos = arrowStartPos[i] + pos;
					arrow[i].SetCurFrame(2);
				}
				else
				{
					// At counter 7 it sits on the target, switches to animation frame 8 and queues
					// the impact sound once.
					if (arrowCounter[i] == 7)
					{
						arrow[i].SetCurFrame(8);
						if (!BattleWork.op_ev_btl_flag)
						{
							BattleEffect battleEffect = GameCore.m_battle._effect;
							battleEffect.m_cmds.Add("panse");
							battleEffect.m_cmds_arg.Add("74_me");
						}
					}
					pos = arrowEndPos[i];
				}
				arrow[i].SetPos(pos);
				// HIT arrows do not loop, so each one is released once its animation ends.
				if (arrow[i].IsEnd())
				{
					arrow[i].Term();
					arrow[i] = null;
				}
			}
		}

		IEnumerable<Arrow> activeDummies = dummyArrow.Where(a => a != null);
		// Hit arrows must all be gone and every dummy must be off screen. isBacked is tested
		// inside the lambda, so with no dummies (0 targets) the state advances at once, and double
		// arrows are not checked.
		if (arrow.All(a => a == null) && activeDummies.All(a => a.IsScreenOutWithFrame() && isBacked))
		{
			NextState();
		}
	}

	private void CalcDummyArrow(Arrow[] _arrow_list, Vector2[] _start_pos, Vector2[] _end_pos, int[] _count)
	{
		int targetCount = act._you.Count;
		ArrowStromParams param = ArrowStormParamsList[targetCount];
		int arrowNum = param.ArrowNum;
		for (int i = 0; i < _arrow_list.Length; i++)
		{
			if (_arrow_list[i] == null) continue;
			// Dummy and double arrows are pinned to animation frame 1 on every call.
			_arrow_list[i].SetCurFrame(1);
			if (!_arrow_list[i].IsPlay)
			{
				if (arrowNum <= i) continue;
				// Shares the same firing schedule as hit arrows, but on dummyArrowFrame with no
				// first-shot delay; slot 0 fires at frame 2.
				if (1 < dummyArrowFrame && (dummyArrowFrame - 2) / DUMMY_ARROW_SHOT_INTERVAL == i)
				{
					if (!BattleWork.op_ev_btl_flag)
					{
						BattleEffect battleEffect = GameCore.m_battle._effect;
						battleEffect.m_cmds.Add("panse");
						battleEffect.m_cmds_arg.Add("68_me");
					}
					_arrow_list[i].Play();
				}
			}
			else
			{
				_count[i]++;
				if (_count[i] <= 1) continue;
				float dx = _end_pos[i].x - _start_pos[i].x;
				float dy = _end_pos[i].y - _start_pos[i].y;
				// Normalises the direction so the arrow moves arrowSpeed units per frame along a
				// straight line after the first counted frame.
				float length = Mathf.Sqrt(dx * dx + dy * dy);
				float dirX = dx / length;
				float dirY = dy / length;
				float px = _start_pos[i].x + dirX * arrowSpeed * (_count[i] - 1);
				float py = _start_pos[i].y + dirY * arrowSpeed * (_count[i] - 1);
				_arrow_list[i].SetPos(px, py);
			}
		}
	}

	/// <summary>
	/// Releases all sprites and calls End, which snaps the actor to its party slot and sets IsEnd.
	/// </summary>
	private void StateEffectTerm()
	{
		for (int i = 0; i < bow.Length; i++)
		{
			if (bow[i] == null) continue;
			bow[i].Term();
			bow[i] = null;
		}
		TermArrow(arrow);
		TermArrow(dummyArrow);
		TermArrow(doubleArrow);
		End();
		NextState();
	}

	private void TermArrow(Arrow[] _arrow_list)
	{
		for (int i = 0; i < _arrow_list.Length; i++)
		{
			if (_arrow_list[i] == null) continue;
			_arrow_list[i].Term();
			_arrow_list[i] = null;
		}
	}

	private void StateMoveBackInit()
	{
		effect.m_shape[actorIdx] = 26;
		moveStartPos = effect.m_position[actorIdx];
		moveEndPos = new Vector2((float)effect.partypos[actorIdx].x, (float)effect.partypos[actorIdx].y);
		moveCounter = 0;
		NextState();
	}

	/// <summary>
	/// Moves from the captured position to the party slot in 6 steps while lifting y by sin(counter
	/// times π/6) times 50. At counter 3 this is the full 50 units.
	/// </summary>
	private void StateMoveBackCalc()
	{
		Vector2 backOffset = EffectData.ZERO_VECTOR;
		float jumpHeight = 50f;
		Vector2 step = (moveEndPos + backOffset - moveStartPos) / (float)MOVE_BACK_FRAME;
		moveCounter++;
		if (moveCounter < MOVE_BACK_FRAME)
		{
			effect.m_shape[actorIdx] = 23;
			Vector2 offset = step * (float)moveCounter;
			offset.y -= Mathf.Sin(0.5235988f * moveCounter) * jumpHeight;
			effect.m_position[actorIdx] = moveStartPos + offset;
		}
		else
		{
			End();
			NextState();
		}
	}

	/// <summary>
	/// Restores shape 6 and places the actor at moveEndPos, the party slot without the forward
	/// offset.
	/// </summary>
	private void End()
	{
		effect.m_shape[actorIdx] = 6;
		effect.m_position[actorIdx] = moveEndPos;
		IsEnd = true;
	}
}
