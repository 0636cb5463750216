/*
 * Runs queued MoveOperate moves one at a time, copying the head move's position into _pos each
 * frame. FrameAction pairs a frame number with a callback. Adding a move sets _use_flag, update
 * advances only the head move, and end_judge clears the flag once the queue is empty, so each
 * frame calls update, then drawing, then end_judge.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------
//! @brief 指定フレームで呼ぶ処理
//------------------------------------------------------
public class FrameAction{
	public int _frame;
	public System.Action _act;

	public FrameAction( int frame, System.Action act ){
		_frame = frame;
		_act = act;
	}
}

//------------------------------------------------------
//! @brief 移動の順番実行（先頭の MoveOperate から一つずつ）
//------------------------------------------------------
public class MoveManager{
	public Vector2 _pos;
	public bool _use_flag;
	List < MoveOperate > _ope = new List<MoveOperate>();

	public MoveManager( Vector2 pos ){
		_pos = pos;
	}

	public void add_move_operate( MoveOperate ope ){
		_ope.Add( ope );
		_use_flag = true;
	}

	/// <summary>
	/// Inserting at the head suspends the move in progress, which resumes once the new move
	/// finishes.
	/// </summary>
	public void push_front_move_operate( MoveOperate ope ){
		_ope.Insert( 0, ope );
		_use_flag = true;
	}

	//------------------------------------------------------
	//! @brief 実行：終わった移動は外し、次の移動は次のフレームから
	//------------------------------------------------------
	public void update(){
		if( _ope.Count == 0 ){
			return;
		}
		MoveOperate ope = _ope[0];
		ope.update();
		// The position is copied before the finished move is removed, so its final position is
		// kept and the next move starts on the following frame.
		_pos = ope._pos;
		if( ope._use_flag == false ){
			_ope.RemoveAt( 0 );
		}
	}

	//------------------------------------------------------
	//! @brief 全ての移動が終わったら未使用にする（描画の後に呼ぶ）
	//------------------------------------------------------
	public void end_judge(){
		if( _ope.Count == 0 ){
			_use_flag = false;
		}
	}

	public void finalize(){
		_ope.Clear();
		_use_flag = false;
	}
}
