/*
 * Builds scripted, frame-timed movement timelines that bring battle characters on screen, take
 * them off, or change a monster's form or equipment mid-battle. Each method creates a MoveManager
 * at a start position and stores it in a per-character controller slot (_enemy_pos_ctrl,
 * _player_pos_ctrl) or in _event_ctrl, finalizing any controller already there. It then adds
 * MoveOperate steps one by one, each a wait or a hermite move that starts where the previous one
 * ended. FrameAction callbacks on those steps change shared state at set frames: m_monsters[0],
 * m_shape, _special_eff._use_flag, sounds and battle flow. Enemy home positions come from
 * m_position[10 + slot] and player home positions from m_position[slot].
 */
using UnityEngine;

public partial class BattleEffect
{
	/// <summary>
	/// Holds slot enemy_narabi_id off screen, then shows it after a long special effect: 1 + 164 +
	/// 360 = 525 frames from start to visible.
	/// </summary>
	private void appear_order_20(int enemy_narabi_id)
	{
		Vector2 vector = m_position[10 + enemy_narabi_id];
		// The timeline starts at (-200, -200) and stays there for the first one-frame step, so the
		// monster is placed away from its home spot while it is being hidden.
		Vector2 vector2 = new Vector2(-200f, -200f);
		MoveManager moveManager = new MoveManager(vector2);
		if (_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}
		_enemy_pos_ctrl[enemy_narabi_id] = moveManager;
		MoveOperate moveOperate = new MoveOperate(vector2);
		// On the first frame the monster is hidden, rewound to frame 0 and paused, so its
		// animation holds still until the next step.
		moveOperate.set_wait(1);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			m_monsters[0].m_visible = false;
			m_monsters[0].SetCurFrame(0);
			m_monsters[0].SetPause(true);
		}));
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector);
		// This step already uses the home position; it waits 164 frames, and on its first frame it
		// resumes the animation and starts the appear effect.
		moveOperate.set_wait(164);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			m_monsters[0].SetPause(false);
			_special_eff.call_last_boss_appear();
		}));
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector);
		// The effect is given 360 frames; only on the last one is the monster made visible and
		// _special_eff._use_flag cleared.
		moveOperate.set_wait(360);
		moveOperate.set_frame_act(new FrameAction(360, delegate
		{
			m_monsters[0].m_visible = true;
			_special_eff._use_flag = false;
		}));
		moveManager.add_move_operate(moveOperate);
	}

	/// <summary>
	/// Brings enemy slot enemy_narabi_id in through five short hops that zigzag to its home spot: a
	/// 44-frame wait, then five 4-frame moves each followed by a 6-frame pause, 94 frames in total.
	/// </summary>
	private void appear_order_21(int enemy_narabi_id)
	{
		Vector2 vector = m_position[10 + enemy_narabi_id];
		// The start point is (-320, 180), which is left of every hop target.
		Vector2 vector2 = Vector2.left * 320f + Vector2.up * 180f;
		MoveManager moveManager = new MoveManager(vector2);
		if (_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}
		_enemy_pos_ctrl[enemy_narabi_id] = moveManager;
		MoveOperate moveOperate = new MoveOperate(vector2);
		// The opening wait gives the hop sequence a 44-frame delay.
		moveOperate.set_wait(44);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector2);
		Vector2 end_value = new Vector2(240f, 138f);
		// Every hop lasts 4 frames and uses unit tangents, so the path is close to a plain curve
		// between the two points rather than an overshooting arc.
		moveOperate.set_hermite_move(vector2, end_value, Vector2.right, Vector2.right, 4);
		moveManager.add_move_operate(moveOperate);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			SoundManager.PlaySE(Sound.getSeName(0, 101));
			// Rightward hops set a positive X scale and leftward hops a negative one, so the
			// sprite faces the way it is moving; the hops alternate right, left, right, left,
			// right.
			m_monsters[0].SetScale(Monster.SCALE_X, Monster.SCALE_Y);
		}));
		moveOperate.set_frame_act(new FrameAction(4, delegate
		{
			// The shake is set up on frame 4, the last frame of the hop, so it lines up with the
			// landing.
			_enemy_shaker[0].setup(8, 0, 1, 0, 6);
		}));
		// Each next step starts at the previous hop's end point, keeping the path continuous.
		vector2 = end_value;
		moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(6);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector2);
		end_value = new Vector2(137f, 354f);
		moveOperate.set_hermite_move(vector2, end_value, Vector2.left, Vector2.left, 4);
		moveManager.add_move_operate(moveOperate);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			SoundManager.PlaySE(Sound.getSeName(0, 101));
			m_monsters[0].SetScale(-Monster.SCALE_X, Monster.SCALE_Y);
		}));
		moveOperate.set_frame_act(new FrameAction(4, delegate
		{
			_enemy_shaker[0].setup(8, 0, 1, 0, 6);
		}));
		vector2 = end_value;
		moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(6);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector2);
		end_value = new Vector2(384f, 462f);
		moveOperate.set_hermite_move(vector2, end_value, Vector2.right, Vector2.right, 4);
		moveManager.add_move_operate(moveOperate);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			SoundManager.PlaySE(Sound.getSeName(0, 101));
			m_monsters[0].SetScale(Monster.SCALE_X, Monster.SCALE_Y);
		}));
		moveOperate.set_frame_act(new FrameAction(4, delegate
		{
			_enemy_shaker[0].setup(8, 0, 1, 0, 6);
		}));
		vector2 = end_value;
		moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(6);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector2);
		end_value = new Vector2(137f, 246f);
		moveOperate.set_hermite_move(vector2, end_value, Vector2.left, Vector2.left, 4);
		moveManager.add_move_operate(moveOperate);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			SoundManager.PlaySE(Sound.getSeName(0, 101));
			m_monsters[0].SetScale(-Monster.SCALE_X, Monster.SCALE_Y);
		}));
		moveOperate.set_frame_act(new FrameAction(4, delegate
		{
			_enemy_shaker[0].setup(8, 0, 1, 0, 6);
		}));
		vector2 = end_value;
		moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(6);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector2);
		// The fifth hop ends at the home position, so the enemy finishes exactly where m_position
		// says it stands.
		end_value = vector;
		moveOperate.set_hermite_move(vector2, end_value, Vector2.right, Vector2.right, 4);
		moveManager.add_move_operate(moveOperate);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			SoundManager.PlaySE(Sound.getSeName(0, 101));
			m_monsters[0].SetScale(Monster.SCALE_X, Monster.SCALE_Y);
		}));
		moveOperate.set_frame_act(new FrameAction(4, delegate
		{
			_enemy_shaker[0].setup(8, 0, 1, 0, 6);
		}));
		vector2 = end_value;
		moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(6);
		moveManager.add_move_operate(moveOperate);
	}

	/// <summary>
	/// Slides enemy slot enemy_narabi_id in from 640 units to the right of its home spot: a
	/// 64-frame hold, then an 80-frame move.
	/// </summary>
	private void appear_order_22(int enemy_narabi_id)
	{
		Vector2 vector = m_position[10 + enemy_narabi_id];
		Vector2 vector2 = vector + Vector2.right * 640f;
		MoveManager moveManager = new MoveManager(vector2);
		if (_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}
		_enemy_pos_ctrl[enemy_narabi_id] = moveManager;
		MoveOperate moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(64);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector2);
		// Both tangents equal the full displacement (640 to the left), giving an even glide;
		// NORMAL picks the time curve.
		moveOperate.set_hermite_move(vector2, vector, Vector2.left * 640f, Vector2.left * 640f, 80, time_curve_ptn.NORMAL);
		moveManager.add_move_operate(moveOperate);
		vector2 = vector;
	}

	/// <summary>
	/// Slides party members 0 to 2 in from 640 units to the right of their home spots with the same
	/// 64-frame hold and 80-frame move, and makes the party visible.
	/// </summary>
	private void appear_order_p_1()
	{
		isVisibleChara = true;
		// The slot list is fixed at three entries, so only player slots 0, 1 and 2 get a timeline.
		int[] array = new int[3] { 0, 1, 2 };
		int num = 0;
		while (true)
		{
			if (num < 3)
			{
				int num2 = array[num];
				Vector2 vector = m_position[num2];
				Vector2 vector2 = vector + Vector2.right * 640f;
				MoveManager moveManager = new MoveManager(vector2);
				_player_pos_ctrl[num2] = moveManager;
				MoveOperate moveOperate = new MoveOperate(vector2);
				moveOperate.set_wait(64);
				moveManager.add_move_operate(moveOperate);
				moveOperate = new MoveOperate(vector2);
				// No time curve is passed here, so the MoveOperate default is used.
				moveOperate.set_hermite_move(vector2, vector, Vector2.left * 640f, Vector2.left * 640f, 80);
				moveManager.add_move_operate(moveOperate);
				vector2 = vector;
				num++;
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Moves enemy slot enemy_narabi_id from start_pos to its home spot in 16 frames, after a delay
	/// that grows with the slot number.
	/// </summary>
	private void appear_order_23(int enemy_narabi_id, Vector2 start_pos)
	{
		Vector2 vector = m_position[10 + enemy_narabi_id];
		// A zero component means "use the home value" for that axis: start_pos (-100, 0) with home
		// (600, 300) becomes (-100, 300), so the move is purely horizontal.
		if (start_pos.x == 0f)
		{
			start_pos.x = vector.x;
		}
		if (start_pos.y == 0f)
		{
			start_pos.y = vector.y;
		}
		MoveManager moveManager = new MoveManager(start_pos);
		if (_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}
		_enemy_pos_ctrl[enemy_narabi_id] = moveManager;
		MoveOperate moveOperate = new MoveOperate(start_pos);
		// The wait is 10 + 2 × slot, e.g. 10, 12 and 14 frames for slots 0, 1 and 2, so the
		// enemies arrive one after another instead of all at once.
		moveOperate.set_wait(10 + enemy_narabi_id * 2);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(start_pos);
		// The tangents point right with length 480, so the curve leaves and arrives heading right
		// whatever the start point.
		moveOperate.set_hermite_move(start_pos, vector, Vector2.right * 480f, Vector2.right * 480f, 16);
		moveManager.add_move_operate(moveOperate);
		start_pos = vector;
	}

	/// <summary>
	/// Runs a 128-frame event on _event_ctrl that hides monster 0 and hands its current animation
	/// frame to the special effect, along with a sound.
	/// </summary>
	private void change_muma_to_otousama()
	{
		MoveManager moveManager = new MoveManager(Vector2.zero);
		if (_event_ctrl != null)
		{
			_event_ctrl.finalize();
			_event_ctrl = null;
		}
		_event_ctrl = moveManager;
		MoveOperate moveOperate = new MoveOperate(Vector2.zero);
		moveOperate.set_wait(128);
		// All three actions happen on frame 1, so the monster vanishes on the same frame the
		// effect starts from its pose.
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			m_monsters[0].m_visible = false;
			_special_eff.call_change_muma_to_otousama(m_monsters[0].GetCurFrame());
			SoundManager.PlaySE(Sound.getSeName(0, 234));
		}));
		// Frame 128 does nothing; the step is kept busy for the full length of the effect.
		moveOperate.set_frame_act(new FrameAction(128, delegate
		{
		}));
		moveManager.add_move_operate(moveOperate);
		// Event timelines are turned on by setting _use_flag on the manager itself, which the
		// character timelines above do not do.
		moveManager._use_flag = true;
	}

	/// <summary>
	/// Runs the reverse of change_muma_to_otousama over 128 frames: the special effect runs first,
	/// and the monster is shown again only at the end.
	/// </summary>
	private void change_otousama_to_muma()
	{
		MoveManager moveManager = new MoveManager(Vector2.zero);
		if (_event_ctrl != null)
		{
			_event_ctrl.finalize();
			_event_ctrl = null;
		}
		_event_ctrl = moveManager;
		MoveOperate moveOperate = new MoveOperate(Vector2.zero);
		moveOperate.set_wait(128);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			// _special_eff._use_flag is set here and cleared on frame 128, marking the effect as
			// running for exactly this step.
			_special_eff._use_flag = true;
			_special_eff.call_change_otousama_to_muma(m_monsters[0].GetCurFrame());
			SoundManager.PlaySE(Sound.getSeName(0, 234));
		}));
		// Showing the monster and clearing the flag together means the monster appears just as the
		// effect stops.
		moveOperate.set_frame_act(new FrameAction(128, delegate
		{
			m_monsters[0].m_visible = true;
			_special_eff._use_flag = false;
		}));
		moveManager.add_move_operate(moveOperate);
		moveManager._use_flag = true;
	}

	/// <summary>
	/// Plays out monster 0's current animation, runs it once more with two flashes, then swaps it
	/// to a new loaded asset behind a 128-frame special effect.
	/// </summary>
	private void equip_makushimusu_stuff()
	{
		MoveManager moveManager = new MoveManager(Vector2.zero);
		if (_event_ctrl != null)
		{
			_event_ctrl.finalize();
			_event_ctrl = null;
		}
		_event_ctrl = moveManager;
		MoveOperate moveOperate = new MoveOperate(Vector2.zero);
		// The first wait is the frames left in the current animation, e.g. end 60 and current 20
		// gives 40, and the monster is rewound to frame 0 when that time is up.
		moveOperate.set_wait(m_monsters[0].GetEndFrame() - m_monsters[0].GetCurFrame());
		moveManager.add_move_operate(moveOperate);
		moveOperate.set_frame_act(new FrameAction(m_monsters[0].GetEndFrame() - m_monsters[0].GetCurFrame(), delegate
		{
			m_monsters[0].SetCurFrame(0);
		}));
		moveOperate = new MoveOperate(Vector2.zero);
		// The second step lasts one full animation length, starting from the rewound frame 0.
		moveOperate.set_wait(m_monsters[0].GetEndFrame());
		int wait_cnt = 12;
		moveOperate.set_frame_act(new FrameAction(wait_cnt, delegate
		{
			_flash.setup(16, new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 196), new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0));
			SoundManager.PlaySE(Sound.getSeName(2, 181));
		}));
		// The flashes fall on frames 12 and 35 (12 + 23) of this step, each with the same white
		// fade from alpha 196 to 0 over 16 and the same sound.
		wait_cnt += 23;
		moveOperate.set_frame_act(new FrameAction(wait_cnt, delegate
		{
			_flash.setup(16, new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 196), new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0));
			SoundManager.PlaySE(Sound.getSeName(2, 181));
		}));
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(Vector2.zero);
		moveOperate.set_wait(128);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			m_monsters[0].SetCurFrame(0);
			_special_eff._use_flag = true;
			_special_eff.call_equip_makushimusu_stuff();
		}));
		moveOperate.set_frame_act(new FrameAction(10, delegate
		{
			SoundManager.PlaySE(Sound.getSeName(0, 234));
		}));
		// On the last frame the current animation frame is saved, Load replaces the monster's
		// data, and the frame is put back so the new asset continues from the same pose before the
		// priority is set and the effect flag cleared.
		moveOperate.set_frame_act(new FrameAction(128, delegate
		{
			int curFrame = m_monsters[0].GetCurFrame();
			m_monsters[0].Load(295);
			m_monsters[0].SetCurFrame(curFrame);
			m_monsters[0].SetPriority(2652);
			_special_eff._use_flag = false;
		}));
		moveManager.add_move_operate(moveOperate);
		moveManager._use_flag = true;
	}

	/// <summary>
	/// Moves enemy slot enemy_narabi_id 480 units right of its home spot: a 15-frame wait, then a
	/// 15-frame move.
	/// </summary>
	public void disappear_order_nahato_0(int enemy_narabi_id)
	{
		Vector2 vector = m_position[10 + enemy_narabi_id];
		Vector2 startVal = vector;
		MoveManager moveManager = new MoveManager(startVal);
		if (_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}
		_enemy_pos_ctrl[enemy_narabi_id] = moveManager;
		MoveOperate moveOperate = new MoveOperate(startVal);
		moveOperate.set_wait(15);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(startVal);
		Vector2 endVal = startVal + Vector2.right * 480f;
		// The tangents equal the displacement, so the move is smooth and even.
		moveOperate.set_hermite_move(startVal, endVal, Vector2.right * 480f, Vector2.right * 480f, 15);
		moveManager.add_move_operate(moveOperate);
		startVal = endVal;
	}

	/// <summary>
	/// Moves enemy slot enemy_narabi_id straight to the fixed point (-240, 405) in 15 frames with
	/// no delay, then holds 35 frames while an explosion effect and sound play.
	/// </summary>
	public void disappear_order_nahato_1(int enemy_narabi_id)
	{
		Vector2 vector = m_position[10 + enemy_narabi_id];
		Vector2 startVal = vector;
		MoveManager moveManager = new MoveManager(startVal);
		if (_enemy_pos_ctrl[enemy_narabi_id] != null)
		{
			_enemy_pos_ctrl[enemy_narabi_id].finalize();
			_enemy_pos_ctrl[enemy_narabi_id] = null;
		}
		_enemy_pos_ctrl[enemy_narabi_id] = moveManager;
		MoveOperate moveOperate = new MoveOperate(startVal);
		Vector2 endVal = new Vector2(-240f, 405f);
		// The Vector3 tangents are converted implicitly to Vector2, which drops their z value.
		moveOperate.set_hermite_move(startVal, endVal, Vector3.left * 960f, Vector3.left * 960f, 15);
		moveManager.add_move_operate(moveOperate);
		startVal = endVal;
		moveOperate = new MoveOperate(startVal);
		moveOperate.set_wait(35);
		// The explosion fires on frame 30 of the 35-frame hold, placed at (480, 270) independent
		// of where the enemy went.
		moveOperate.set_frame_act(new FrameAction(30, delegate
		{
			_sso_exec.setup("effect/nacht_explosion.ssb", 5000, new Vector2(480f, 270f), Vector2.one, 0, 0, false);
			SoundManager.PlaySE(Sound.getSeName(2, 189));
		}));
		moveManager.add_move_operate(moveOperate);
	}

	/// <summary>
	/// Runs the same four-part dash on player slots 0 to 2 and on enemy slot 3, then hands the
	/// battle to move_act_to_nahato_win.
	/// </summary>
	public void disappear_order_rihito_0(int enemy_narabi_id)
	{
		// Entry 13 is an m_position index; 13 - 10 selects enemy controller slot 3, which is why
		// the last entry is handled apart.
		int[] array = new int[4] { 0, 1, 2, 13 };
		int i = 0;
		while (true)
		{
			if (i < 4)
			{
				int num = array[i];
				Vector2 startVal = m_position[num];
				Vector2 startVal2 = startVal;
				MoveManager moveManager = new MoveManager(startVal2);
				// Only i == 3 is the enemy; the other indexes are both m_position indexes and
				// player controller slots.
				if (i == 3)
				{
					if (_enemy_pos_ctrl[num - 10] != null)
					{
						_enemy_pos_ctrl[num - 10].finalize();
						_enemy_pos_ctrl[num - 10] = null;
					}
					_enemy_pos_ctrl[num - 10] = moveManager;
				}
				else
				{
					if (_player_pos_ctrl[num] != null)
					{
						_player_pos_ctrl[num].finalize();
						_player_pos_ctrl[num] = null;
					}
					_player_pos_ctrl[num] = moveManager;
				}
				MoveOperate moveOperate = new MoveOperate(startVal2);
				Vector2 endVal = startVal2 + Vector2.right * 480f;
				// First move: 480 right in 20 frames, followed by a 3-frame pause.
				moveOperate.set_hermite_move(startVal2, endVal, Vector2.right * 960f / 4f, Vector2.right * 960f / 4f, 20);
				moveManager.add_move_operate(moveOperate);
				startVal2 = endVal;
				moveOperate = new MoveOperate(startVal2);
				moveOperate.set_wait(3);
				moveManager.add_move_operate(moveOperate);
				moveOperate = new MoveOperate(startVal2);
				// Second move: 1440 left (960 × 3 / 2) in 15 frames, then a 45-frame pause.
				endVal = startVal2 + Vector2.left * 960f * 3f / 2f;
				moveOperate.set_hermite_move(startVal2, endVal, Vector2.left * 960f, Vector2.left * 960f, 15);
				moveManager.add_move_operate(moveOperate);
				startVal2 = endVal;
				moveOperate = new MoveOperate(startVal2);
				moveOperate.set_wait(45);
				moveManager.add_move_operate(moveOperate);
				moveOperate = new MoveOperate(startVal2);
				// Third move: 1920 right in 24 frames, so the net offset from the start is 480 -
				// 1440 + 1920 = 960 to the right.
				endVal = startVal2 + Vector2.right * 960f * 2f;
				moveOperate.set_hermite_move(startVal2, endVal, Vector2.right * 960f, Vector2.right * 960f, 24);
				// The callback is added inside the loop, so each of the four timelines schedules
				// its own call to move_act_to_nahato_win on frame 24 of its last move.
				moveOperate.set_frame_act(new FrameAction(24, delegate
				{
					GameCore.m_battle.move_act_to_nahato_win();
				}));
				moveManager.add_move_operate(moveOperate);
				startVal2 = endVal;
				i++;
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Holds player slots 0 to 2 and enemy slot 3 for 105 frames, dashes them left, then calls
	/// battle_end.
	/// </summary>
	public void disappear_order_rihito_1(int enemy_narabi_id)
	{
		int[] array = new int[4] { 0, 1, 2, 13 };
		int i = 0;
		while (true)
		{
			if (i < 4)
			{
				int num = array[i];
				Vector2 startVal = m_position[num];
				Vector2 startVal2 = startVal;
				MoveManager moveManager = new MoveManager(startVal2);
				if (i == 3)
				{
					if (_enemy_pos_ctrl[num - 10] != null)
					{
						_enemy_pos_ctrl[num - 10].finalize();
						_enemy_pos_ctrl[num - 10] = null;
					}
					_enemy_pos_ctrl[num - 10] = moveManager;
				}
				else
				{
					if (_player_pos_ctrl[num] != null)
					{
						_player_pos_ctrl[num].finalize();
						_player_pos_ctrl[num] = null;
					}
					_player_pos_ctrl[num] = moveManager;
				}
				MoveOperate moveOperate = new MoveOperate(startVal2);
				moveOperate.set_wait(105);
				moveManager.add_move_operate(moveOperate);
				moveOperate = new MoveOperate(startVal2);
				// The left shift is 960 × 6 / 7, about 822.9 units, covered in 15 frames.
				Vector2 endVal = startVal2 + Vector2.left * 960f * 6f / 7f;
				moveOperate.set_hermite_move(startVal2, endVal, Vector3.left * 960f, Vector3.left * 960f, 15);
				moveManager.add_move_operate(moveOperate);
				startVal2 = endVal;
				moveOperate = new MoveOperate(startVal2);
				moveOperate.set_wait(16);
				// battle_end is scheduled on frame 14 of the 16-frame hold on each of the four
				// timelines.
				moveOperate.set_frame_act(new FrameAction(14, delegate
				{
					GameCore.m_battle.battle_end();
				}));
				moveManager.add_move_operate(moveOperate);
				i++;
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Dashes enemy slot 0 960 units left in 15 frames, stops the background effect and moves the
	/// battle into its run-away state.
	/// </summary>
	public void disappear_order_nahato_battle_lose()
	{
		Vector2 vector = m_position[10];
		Vector2 startVal = vector;
		MoveManager moveManager = new MoveManager(startVal);
		if (_enemy_pos_ctrl[0] != null)
		{
			_enemy_pos_ctrl[0].finalize();
			_enemy_pos_ctrl[0] = null;
		}
		_enemy_pos_ctrl[0] = moveManager;
		MoveOperate moveOperate = new MoveOperate(startVal);
		Vector2 endVal = startVal + Vector2.left * 960f;
		// SLOW_FAST picks an easing that starts slow and speeds up, so the enemy picks up speed as
		// it leaves.
		moveOperate.set_hermite_move(startVal, endVal, Vector2.left * 960f / 2f, Vector2.left * 960f / 2f, 15, time_curve_ptn.SLOW_FAST);
		moveManager.add_move_operate(moveOperate);
		// The handoff happens on frame 14, one frame before the 15-frame move ends.
		moveOperate.set_frame_act(new FrameAction(14, delegate
		{
			GameCore.m_battle.sp_bg.btl_d06e_Stop();
			GameCore.m_battle.move_act_to_nahato_run_away();
		}));
		startVal = endVal;
	}

	/// <summary>
	/// Makes the party visible and moves player slot player_narabi_id from its home spot to a point
	/// 960 / 11 (about 87.3) units to its left in 6 frames, after a 28 + slot frame delay.
	/// </summary>
	private void appear_order_p_0(int player_narabi_id)
	{
		isVisibleChara = true;
		m_monsters[0].SetScale(-Monster.SCALE_X, Monster.SCALE_Y);
		// vector2 adds back the same offset, so the timeline starts at the home position (up to
		// float rounding) and ends left of it.
		Vector2 vector = m_position[player_narabi_id] + Vector2.left * 960f / 11f;
		Vector2 vector2 = vector + Vector2.right * 960f / 11f;
		MoveManager moveManager = new MoveManager(vector2);
		_player_pos_ctrl[player_narabi_id] = moveManager;
		MoveOperate moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(28 + player_narabi_id);
		moveManager.add_move_operate(moveOperate);
		moveOperate = new MoveOperate(vector2);
		// The start tangent points down and the end tangent up, each 360 long (540 × 2 / 3), so
		// the short move bends into an arc.
		moveOperate.set_hermite_move(vector2, vector, Vector2.down * 540f * 2f / 3f, Vector2.up * 540f * 2f / 3f, 6);
		moveManager.add_move_operate(moveOperate);
		// The old priority is saved and, during the move, replaced by 9000 plus the home Y, then
		// put back on frame 6 by the callback below.
		int pre_priority = m_party_ch[player_narabi_id].GetPriority();
		m_party_ch[player_narabi_id].SetPriority(9000 + (int)m_position[player_narabi_id].y);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			m_shape[player_narabi_id] = 18;
		}));
		// Only slot 0 plays the sound, so a party moving together plays it once.
		if (player_narabi_id == 0)
		{
			moveOperate.set_frame_act(new FrameAction(1, delegate
			{
				SoundManager.PlaySE(Sound.getSeName(1, 197));
			}));
		}
		moveOperate.set_frame_act(new FrameAction(6, delegate
		{
			m_shape[player_narabi_id] = 27;
		}));
		// Both this and the shape change fall on frame 6, the last frame of the move.
		moveOperate.set_frame_act(new FrameAction(6, delegate
		{
			m_party_ch[player_narabi_id].SetPriority(pre_priority);
		}));
		vector2 = vector;
		moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(41);
		// Only slot 0 ends the battle, on frame 40 of the 41-frame hold that follows the move.
		if (player_narabi_id == 0)
		{
			moveOperate.set_frame_act(new FrameAction(40, delegate
			{
				GameCore.m_battle.battle_end();
			}));
		}
		moveManager.add_move_operate(moveOperate);
	}

	/// <summary>
	/// Makes the party visible and runs party member narabi_id in from the right in three moves
	/// with a looping run animation, then plays a short pose sequence during a 368-frame hold.
	/// </summary>
	private void appear_order_p_last(int narabi_id)
	{
		isVisibleChara = true;
		// Eight entries, each repeated twice, give a run cycle of two frames per shape.
		int[] run_montion_order = new int[8] { 29, 29, 14, 14, 29, 29, 14, 14 };
		PartyWork gameCore_m_partyWork = GameCore.m_partyWork;
		// flag is true only for the last party member, and only when BattleWork.commander_flag is
		// set; that member gets its own start and end points.
		bool flag = narabi_id == gameCore_m_partyWork._party_number - 1 && BattleWork.commander_flag;
		Vector2 vector = Vector2.right * 960f * 17f / 16f;
		BattleLogic.kind_id_formation_name freefight_by_form_num = gameCore_m_partyWork.get_freefight_by_form_num(gameCore_m_partyWork.get_now_form_ninzu());
		Vector2 form_pos = DataTable.get_form_pos(freefight_by_form_num, narabi_id);
		vector = form_pos;
		// The Y comes from the formation table, while X is 1020 plus 12 per pair of slots: slot 0
		// gets 1020, slots 1 and 2 get 1032, slot 3 gets 1044.
		vector.x = 1020 + ((narabi_id + 1) >> 1) * 12;
		if (flag)
		{
			// The flagged member starts at (1140, 302): 960 × 19 / 16 across and 270 + 32 up.
			vector = Vector2.right * 960f * 19f / 16f + Vector2.up * 540f / 2f + Vector2.up * 32f;
		}
		Vector2 vector2 = m_position[narabi_id];
		MoveManager moveManager = new MoveManager(vector);
		_player_pos_ctrl[narabi_id] = moveManager;
		MoveOperate moveOperate = new MoveOperate(vector);
		// First move: 240 left (960 × 4 / 16) in 48 frames; the fader is told to fade out on its
		// first frame.
		Vector2 end_value = vector + Vector2.left * 960f * 4f / 16f;
		moveOperate.set_hermite_move(vector, end_value, Vector2.left * 960f / 4f, Vector2.left * 960f / 4f, 48);
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			m_btl_fader.FadeOut(255, 1, 0);
		}));
		for (int k = 0; k < 48; k++)
		{
			moveOperate.set_frame_act(new FrameAction(k + 1, delegate
			{
				// (_frame_counter + narabi_id) & 7 always lands in 0 to 7, and the narabi_id
				// offset keeps the members out of step with each other.
				m_shape[narabi_id] = run_montion_order[(_frame_counter + narabi_id) & 7];
			}));
		}
		moveManager.add_move_operate(moveOperate);
		vector = end_value;
		moveOperate = new MoveOperate(vector);
		// Second move: on to 120 units left of the home spot, again in 48 frames.
		end_value = vector2 + Vector2.left * 960f / 8f;
		moveOperate.set_hermite_move(vector, end_value, Vector2.left * 960f / 8f, Vector2.left * 960f / 8f, 48);
		for (int j = 0; j < 48; j++)
		{
			moveOperate.set_frame_act(new FrameAction(j + 1, delegate
			{
				m_shape[narabi_id] = run_montion_order[(_frame_counter + narabi_id) & 7];
			}));
		}
		moveManager.add_move_operate(moveOperate);
		vector = end_value;
		moveOperate = new MoveOperate(vector);
		// Third move: back right to the home spot, or 192 units (960 / 5) right of it for the
		// flagged member, in 60 + narabi_id frames so later slots arrive slightly later.
		end_value = vector2 + (flag ? (Vector2.right * 960f / 5f) : Vector2.zero);
		moveOperate.set_hermite_move(vector, end_value, Vector2.right * 960f / 16f, Vector2.right * 960f / 16f, 60 + narabi_id);
		for (int i = 0; i < 60 + narabi_id; i++)
		{
			moveOperate.set_frame_act(new FrameAction(i + 1, delegate
			{
				m_shape[narabi_id] = run_montion_order[(_frame_counter + narabi_id) & 7];
			}));
		}
		moveManager.add_move_operate(moveOperate);
		vector = end_value;
		moveOperate = new MoveOperate(vector);
		// Only slot 0 starts the fade-in and the sound, on frame 13 of the hold.
		moveOperate.set_wait(368);
		if (narabi_id == 0)
		{
			moveOperate.set_frame_act(new FrameAction(13, delegate
			{
				m_btl_fader.FadeIn(255, 600, 0);
				SoundManager.PlaySE(Sound.getSeName(0, 34));
			}));
		}
		// Frames 1 to 8 step the shape through the pose sequence, ending on shape 25.
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			m_shape[narabi_id] = 2;
		}));
		moveOperate.set_frame_act(new FrameAction(3, delegate
		{
			m_shape[narabi_id] = 7;
		}));
		moveOperate.set_frame_act(new FrameAction(4, delegate
		{
			m_shape[narabi_id] = 11;
		}));
		moveOperate.set_frame_act(new FrameAction(6, delegate
		{
			m_shape[narabi_id] = 4;
		}));
		moveOperate.set_frame_act(new FrameAction(7, delegate
		{
			m_shape[narabi_id] = 5;
		}));
		moveOperate.set_frame_act(new FrameAction(8, delegate
		{
			m_shape[narabi_id] = 25;
		}));
		moveManager.add_move_operate(moveOperate);
	}

	/// <summary>
	/// Brings a replacement party member into slot change_idx: it runs 480 units left to (768, 360)
	/// in 24 frames, then the battle display is reset so the turn starts again.
	/// </summary>
	private void appear_order_p_makushimusu(int change_idx)
	{
		int[] run_montion_order = new int[8] { 12, 12, 13, 13, 12, 12, 14, 14 };
		// The target is (960 × 4 / 5, 540 × 2 / 3) = (768, 360), and the start point is 480 to its
		// right at (1248, 360).
		Vector2 vector = Vector2.right * 960f * 4f / 5f + Vector2.up * 540f * 2f / 3f;
		Vector2 vector2 = vector + Vector2.right * 960f / 2f;
		MoveManager moveManager = new MoveManager(vector2);
		_player_pos_ctrl[change_idx] = moveManager;
		MoveOperate moveOperate = new MoveOperate(vector2);
		moveOperate.set_hermite_move(vector2, vector, Vector2.left * 960f / 2f, Vector2.left * 960f / 2f, 24);
		// On frame 1 the slot's old Character is terminated if there is one, and a new one is
		// built from the looks of the player that _unit_players now maps to this slot.
		moveOperate.set_frame_act(new FrameAction(1, delegate
		{
			int idx = GameCore.m_battle._unit_players[change_idx]._player_or_enemy_id;
			if (m_party_ch[change_idx] != null)
			{
				m_party_ch[change_idx].Term();
			}
			m_party_ch[change_idx] = new Character();
			m_party_ch[change_idx].Init(GameCore.m_playerWork[idx]._looks);
			m_party_ch[change_idx].SetPriority(2655);
		}));
		for (int num = 0; num < 24; num++)
		{
			moveOperate.set_frame_act(new FrameAction(num + 1, delegate
			{
				m_shape[change_idx] = run_montion_order[(_frame_counter + change_idx) & 7];
			}));
		}
		// This is added after the loop's frame-24 entry, so if same-frame actions run in the order
		// added, shape 6 is the one that stays.
		moveOperate.set_frame_act(new FrameAction(24, delegate
		{
			m_shape[change_idx] = 6;
		}));
		moveManager.add_move_operate(moveOperate);
		vector2 = vector;
		moveOperate = new MoveOperate(vector2);
		moveOperate.set_wait(4);
		moveOperate.set_frame_act(new FrameAction(2, delegate
		{
			m_shape[change_idx] = 26;
		}));
		// On the last frame of the 4-frame hold the display phase goes back to START, the current
		// command gets animation type -2, and the slot's stored position is set to where the
		// runner stopped.
		moveOperate.set_frame_act(new FrameAction(4, delegate
		{
			m_disp_phase = DISP_PHASE.START;
			m_cmd_task[m_act_cnt]._animationType = -2;
			partypos[change_idx] = new PROV_POSITION(vector2);
			// The per-member action, defence and spell flags are cleared for all five indexes, not
			// only for change_idx.
			for (int k = 0; k < 5; k++)
			{
				m_acted[k] = false;
				m_isDefence[k] = false;
				m_isDefenceForm[k] = false;
				m_isSpell[k] = false;
			}
		}));
		moveManager.add_move_operate(moveOperate);
	}
}
