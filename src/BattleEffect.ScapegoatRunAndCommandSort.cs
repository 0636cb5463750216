/*
 * Runs frame-by-frame battle effect commands. CmdCheck reads the current animation timeline cell
 * and splits it into command names and arguments, held in the parallel lists m_cmds and
 * m_cmds_arg. It moves selected move commands to the front and runs each entry through exec_cmd. A
 * command returns true when it has finished, which removes it, or false to stay queued for a later
 * call. Init commands such as run, scapegoat, multi-monster move and texture append their calc
 * command and finish at once. The calc commands keep counters in shared fields and write positions
 * into m_position or scapegoatPos, which ServantScapegoatDraw reads to draw the decoys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// 戦闘用エフェクト制御
public partial class BattleEffect
{
	/// <summary>
	/// プレイヤークローンの表示切替
	/// </summary>
	private bool cmd_cloneinvertvisible ()
	{
		// Each run flips the clone's visibility and gives btlChara the palette of the party member
		// listed first in _you. Nothing happens until effectCharaDrawOrd exists.
		if( effectCharaDrawOrd != null )
		{
			effectCharaDrawOrd.isVisible = !effectCharaDrawOrd.isVisible;
			BattleAction action = m_cmd_task[m_act_cnt];
			int idx = action._you[0];
			btlChara.m_img.SetPalette( m_party_ch[idx].m_img.m_palette );
		}
		return true;
	}

	/// <summary>
	/// Terminates the clone and clears both references, so a later toggle does nothing. With no
	/// clone present this still reports completion.
	/// </summary>
	private bool cmd_resetcloneinvert()
	{
		if( btlChara != null )
		{
			btlChara.Term();
			btlChara = null;
			effectCharaDrawOrd = null;
		}

		return true;
	}
	
	/// <summary>
	/// 身代わり１回目
	/// </summary>
	private bool cmd_servantscapegoat_init()
	{
		// Decoys already exist, so a second init neither recreates them nor queues a second calc.
		if(scapegoatChara != null)
		{
			return true;
		}
		
		BattleAction action = m_cmd_task[m_act_cnt];
		List<int> tgt_idx = action._you;
		
		// Slots are indexed by party number, so numbers 0 to 4 fit.
		scapegoatChara = new Character[5];

		Color32[] outline_color = new Color32[16];
		for( int i = 0; i < outline_color.Length; ++i )
		{
			//	パレットの0番は透明色
			if( i == 0 )
			{
				continue;
			}
			outline_color[i] = new Color32( 20, 20, 20, 255 );
		}

		// _avoid runs parallel to _you, and only targets marked SHADOW_SERVANT get a decoy.
		for(int i = 0; i < tgt_idx.Count; i++)
		{
			if(action._avoid[i] == AvoidType.SHADOW_SERVANT)
			{
				int no = tgt_idx[i];
				
				// The decoy starts SCAPEGOAT_WIDTH to the left of the target's current position,
				// and its end point is the target's partypos entry.
				scapegoatStartPos[no] = new Vector2(m_position[no].x - SCAPEGOAT_WIDTH, m_position[no].y);
				scapegoatEndPos[no] = new Vector2(partypos[no].x, partypos[no].y);
				
				int obj_no = m_party_ch[no].m_obj_no;
				
				scapegoatChara[no] = new Character();
				scapegoatChara[no].Init(obj_no);
				scapegoatChara[no].SetPose(8);
				// Priority is offset by the loop index here, but ServantScapegoatDraw resets it
				// from the slot number on every draw.
				scapegoatChara[no].SetPriority(5010 + i);
				
				int x = Mathf.RoundToInt(scapegoatStartPos[no].x);
				int y = Mathf.RoundToInt(scapegoatStartPos[no].y);
				scapegoatPos[no] = new Vector2(x, y);
				
				scapegoatChara[no].SetPos(x, y);
				scapegoatChara[no].m_img.SetPalette( outline_color );
			}
		}
		
		scapegoatCounter = 0;
		
		// Queues the per-frame calc with an empty argument, and this init finishes immediately.
		m_cmds.Add("servantscapegoatcalc");
		m_cmds_arg.Add(string.Empty);
		
		return true;
	}
	
	/// <summary>
	/// 身代わり計算
	/// </summary>
	private bool cmd_servantscapegoat_calc()
	{
		//	結果格納用
		Vector2[] result_pos = new Vector2[5];
		
		BattleAction action = m_cmd_task[m_act_cnt];
		List<int> tgt_idx = action._you;
		int total_frame = 8;

		// One shared counter serves all targets, and cmd_servantscapegoat_init resets it to 0.
		scapegoatCounter++;
		
		for(int i = 0; i < tgt_idx.Count; i++)
		{
			if(action._avoid[i] == AvoidType.SHADOW_SERVANT)
			{
				int no = tgt_idx[i];
				
				result_pos[no] = EffectData.ZERO_VECTOR;
				scapegoatIncX[no] = scapegoatEndPos[no].x - scapegoatStartPos[no].x;
				scapegoatIncY[no] = scapegoatEndPos[no].y - scapegoatStartPos[no].y;
				
				// Worked frames with total_frame 8: counts 1 and 3 place the decoy at the start, 5
				// and 7 at the start plus 8 in x, and every even count at the end point. Count 9
				// terminates the decoys, so each decoy flickers between two spots for eight
				// frames.
				if(scapegoatCounter <= total_frame)
				{
					if(scapegoatCounter % 2 == 0)
					{
						result_pos[no].x = scapegoatEndPos[no].x;
						result_pos[no].y = scapegoatEndPos[no].y;
					}
					else
					{
						if(scapegoatCounter <= total_frame/2)
						{
							result_pos[no].x = scapegoatStartPos[no].x;
							result_pos[no].y = scapegoatStartPos[no].y;
						}
						else
						{
							result_pos[no].x = scapegoatStartPos[no].x + 8;
							result_pos[no].y = scapegoatStartPos[no].y;
						}
					}
					scapegoatPos[no] = result_pos[no];
				}
				else
				{
					//	終了
					for(int o = 0; o < scapegoatChara.Length; o++)
					{
						// Termination clears every slot, not only this target's, snapping each
						// stored position to its end point before the array is released.
						if(scapegoatChara[o] != null)
						{
							scapegoatPos[o] = scapegoatEndPos[o];							
							scapegoatChara[o].Term();
							scapegoatChara[o] = null;
						}
					}
					
					scapegoatChara = null;
					return true;
				}
			}
		}

		// When no target uses SHADOW_SERVANT the empty decoy array is released and the command ends.
		for(int i = 0; i < tgt_idx.Count; i++)
		{
			// Any SHADOW_SERVANT target means the flicker is still running, so the command stays
			// queued for the next call.
			if(action._avoid[i] == AvoidType.SHADOW_SERVANT)
			{
				return false;
			}
		}
		if( scapegoatChara != null && scapegoatChara.All( a => { return a == null; }) )
		{
			scapegoatChara = null;
		}
		return true;
	}
	
	/// <summary>
	/// ターゲット身代わり
	/// </summary>
	private bool cmd_tgtservantscapegoat_init(string arg)
	{
		BattleAction action = GetTask();
		
		// The first '_' field of arg is the party number of the decoy's target, and the same arg
		// is passed on to the calc command.
		string[] args = arg.Split('_');
		int tgt_no = int.Parse(args[0]);
		
		// An existing array is kept, so per-target decoys started on different frames can exist
		// side by side.
		if( scapegoatChara == null )
		{
			scapegoatChara = new Character[5];
		}

		Color32[] outline_color = new Color32[16];
		for( int i = 0; i < outline_color.Length; ++i )
		{
			//	パレットの0番は透明色
			if( i == 0 )
			{
				continue;
			}
			outline_color[i] = new Color32( 20, 20, 20, 255 );
		}

		//	ターゲットに回避：身代わりが設定されているかどうかをチェック
		int target_idx = action._you.IndexOf( tgt_no );
		// Returns true with nothing created when the target is not in _you or is not marked
		// SHADOW_SERVANT, releasing the decoy array if it holds no decoy.
		if( target_idx == -1 || action._avoid[target_idx] != AvoidType.SHADOW_SERVANT )
		{
			if( scapegoatChara.All( a => { return a == null; }) )
			{
				scapegoatChara = null;
			}
			return true;
		}
		
		// Same start and end layout as the all-target init, but keyed by tgt_no, with priority
		// offset by tgt_no.
		scapegoatStartPos[tgt_no] = new Vector2(m_position[tgt_no].x - SCAPEGOAT_WIDTH, m_position[tgt_no].y);
		scapegoatEndPos[tgt_no] = new Vector2(partypos[tgt_no].x, partypos[tgt_no].y);
		
		int obj_no = m_party_ch[tgt_no].m_obj_no;
		
		scapegoatChara[tgt_no] = new Character();

		scapegoatChara[tgt_no].Init(obj_no);
		scapegoatChara[tgt_no].SetPose(8);
		scapegoatChara[tgt_no].SetPriority(5010 + tgt_no);
		
		int x = Mathf.RoundToInt(scapegoatStartPos[tgt_no].x);
		int y = Mathf.RoundToInt(scapegoatStartPos[tgt_no].y);
		scapegoatPos[tgt_no] = new Vector2(x, y);
		
		scapegoatChara[tgt_no].SetPos(x, y);
		scapegoatChara[tgt_no].m_img.SetPalette( outline_color );
		
		// Each target has its own counter, so decoys started on different frames finish
		// independently.
		tgtscapegoatCounter[tgt_no] = 0;
		
		m_cmds.Add("tgtservantscapegoatcalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}
	
	/// <summary>
	/// Uses the same flicker schedule as cmd_servantscapegoat_calc, for one target. With
	/// total_frame 8, counts 1 and 3 use the start, 5 and 7 the start shifted 8 in x, and even
	/// counts the end. Count 9 snaps to the end, terminates only this decoy and returns true.
	/// </summary>
	private bool cmd_tgtservantscapegoat_calc(string arg)
	{
		//	結果格納用
		Vector2[] result_pos = new Vector2[5];
		
		BattleAction action = m_cmd_task[m_act_cnt];
		string[] args = arg.Split('_');
		int tgt_no = int.Parse(args[0]);
		int total_frame = 8;
		
		tgtscapegoatCounter[tgt_no]++;
		result_pos[tgt_no] = EffectData.ZERO_VECTOR;
		scapegoatIncX[tgt_no] = scapegoatEndPos[tgt_no].x - scapegoatStartPos[tgt_no].x;
		scapegoatIncY[tgt_no] = scapegoatEndPos[tgt_no].y - scapegoatStartPos[tgt_no].y;
		
		if(tgtscapegoatCounter[tgt_no] <= total_frame)
		{
			if(tgtscapegoatCounter[tgt_no] % 2 == 0)
			{
				result_pos[tgt_no].x = scapegoatEndPos[tgt_no].x;
				result_pos[tgt_no].y = scapegoatEndPos[tgt_no].y;
			}
			else
			{
				if(tgtscapegoatCounter[tgt_no] <= total_frame/2)
				{
					result_pos[tgt_no].x = scapegoatStartPos[tgt_no].x;
					result_pos[tgt_no].y = scapegoatStartPos[tgt_no].y;
				}
				else
				{
					result_pos[tgt_no].x = scapegoatStartPos[tgt_no].x + 8;
					result_pos[tgt_no].y = scapegoatStartPos[tgt_no].y;
				}
			}

			scapegoatPos[tgt_no] = result_pos[tgt_no];
		}
		else
		{
			//	終了
			scapegoatPos[tgt_no] = scapegoatEndPos[tgt_no];
			scapegoatChara[tgt_no].Term();
			scapegoatChara[tgt_no] = null;
			
			// The array is released only once no slot still holds a decoy.
			if( scapegoatChara.All( a => { return a == null; }) )
			{
				scapegoatChara = null;
			}
			
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// みがわり描画
	/// </summary>
	private void ServantScapegoatDraw()
	{
		// Draws from scapegoatPos, which the calc commands update, rounding each position to whole
		// pixels.
		if(scapegoatChara == null)
		{
			return;
		}
		
		for(int i = 0; i < scapegoatChara.Length; i++)
		{
			if(scapegoatChara[i] != null)
			{
				int x = Mathf.RoundToInt(scapegoatPos[i].x);
				int y = Mathf.RoundToInt(scapegoatPos[i].y);
				scapegoatChara[i].SetPriority(5010 + i);
				scapegoatChara[i].Draw(x, y, 8, 0);
			}
		}
	}
		
	/// <summary>
	/// モンスターアニメpause
	/// </summary>
	private bool cmd_monanim(string arg)
	{
		// arg is index_flag. Only the exact text true passes true to SetPause, and an index at or
		// past the monster count is ignored.
		string[] args = arg.Split('_');

		int idx = int.Parse(args[0]);
		bool play = false;
		if(args[1] == "true")
		{
			play = true;
		}
		
		if(idx < m_monsters.Count)
		{
			m_monsters[idx].SetPause(play);
		}
		
		return true;
	}

	/// <summary>
	/// 複数ターゲット移動系
	/// </summary>
	private bool cmd_mulmonmv_init(string arg)
	{
		// Argument fields: [0] me or another destination, [1] frame count, [2] and [3] x and y
		// offset, [4] arc height, [5] monster number. The calc command reads the same string.
		string[] args = arg.Split('_');
		
		int tgt_no = int.Parse(args[5]);						//	ターゲット番号
		
		// Monster positions live at tgt_no + 10 in both m_position and partypos.
		mulmonmvStartPos[tgt_no] = m_position[tgt_no+10];
		
		int my_no = m_cmd_task[m_act_cnt]._you[0];
		
		Vector2 me_pos = new Vector2(partypos[tgt_no+10].x,partypos[tgt_no+10].y);					//	モンスター座標
		Vector2 you_pos = new Vector2(partypos[my_no].x,partypos[my_no].y);			//	プレイヤー座標
		// me sends the monster to its own partypos entry, and anything else sends it to the
		// partypos entry of the first _you entry.
		mulmonmvEndPos[tgt_no] = args[0] == "me"? me_pos:you_pos;		//	移動先文字に応じてセット
		
		mulmonmvCounter[tgt_no] = 0;

		m_cmds.Add("mulmonmvcalc");
		m_cmds_arg.Add(arg);

		return true;
	}
	
	/// <summary>
	/// 複数ターゲット移動系計算
	/// </summary>
	private bool cmd_mulmonmv_calc(string arg)
	{
		/// 引数取得
		string[] args = arg.Split('_');
		int total_frame = int.Parse(args[1]);
		float x = float.Parse(args[2]);
		float y = float.Parse(args[3]);
		float pow = float.Parse(args[4]);
		int tgt_no = int.Parse(args[5]);

		//// 移動ベクトル計算
		float div_x = ((mulmonmvEndPos[tgt_no].x + x) - mulmonmvStartPos[tgt_no].x)/total_frame;
		float div_y = ((mulmonmvEndPos[tgt_no].y + y) - mulmonmvStartPos[tgt_no].y)/total_frame;

		//// 移動先計算
		Vector2 result = Vector2.zero;

		//// カウンター進行
		mulmonmvCounter[tgt_no]++;
		
		if(mulmonmvCounter[tgt_no] <= total_frame)
		{
			/// 移動先設定
			result.x = div_x * mulmonmvCounter[tgt_no];
			result.y = div_y * mulmonmvCounter[tgt_no];
			// Subtracting a half sine lifts the path into an arc that is zero at both ends and
			// reaches pow at the midpoint. With 4 frames and pow 20, count 2 is raised by 20.
			result.y -= Mathf.Sin(Mathf.PI/total_frame * mulmonmvCounter[tgt_no]) * pow;
			
			m_position[tgt_no+10] = new Vector2(mulmonmvStartPos[tgt_no].x + result.x, mulmonmvStartPos[tgt_no].y + result.y);
			return false;
		}
		else
		{
			//// 移動先設定（行き過ぎないための調整）
			m_position[tgt_no+10] = new Vector2(mulmonmvEndPos[tgt_no].x + x, mulmonmvEndPos[tgt_no].y + y);
			return true;
		}
	}

	private bool cmd_tgt_prio(string arg)
	{
		string[] args = arg.Split('_');
		// arg is priority_target. player changes only _you entries below 10, and enemy changes
		// only entries of 10 or more, mapped to m_monsters by number mod 10. Any other text
		// changes nothing.
		int prio      = int.Parse( args[0] );
		string target = args[1];

		List<int> tgt_nos = m_cmd_task[m_act_cnt]._you;
		for( int i = 0; i < tgt_nos.Count; ++i )
		{
			int tgt_no = tgt_nos[i];

			//	プレイヤー
			if( target == "player" )
			{
				if( 10 <= tgt_no )
				{
					continue;
				}

				m_party_ch[tgt_no].SetPriority( prio );
			}

			//	敵
			if( target == "enemy" )
			{
				if( tgt_no < 10 )
				{
					continue;
				}
				m_monsters[tgt_no%10].SetPriority( prio );
			}
		}

		return true;
	}
	
	/// <summary>
	/// ターゲット消える
	/// </summary>
	private bool cmd_inv(string arg)
	{
		string[] args = arg.Split('_');
		
		BattleAction action = m_cmd_task[m_act_cnt];
		List<int> tgt = action._you;
		
		// Only monster targets are affected: t shows them and any other first field hides them.
		for( int i = 0; i < tgt.Count; ++i )
		{
			int no = tgt[i];
			if( no < 10 )
			{
				continue;
			}
			
			no = no%10;
			
			if( args[0] == "t" )
			{
				m_monsters[no].SetVisible(true);
			}
			else
			{
				m_monsters[no].SetVisible(false);
			}
		}

		return true;
	}

	/// <summary>
	/// テクスチャ初期化
	/// </summary>
	private bool cmd_tex_init(string arg)
	{
		BattleAction action = m_cmd_task[m_act_cnt];
		int tgt_no = action._you[0];

		texCounter = 0;

		// A party target's 16-entry palette is copied into texOriPal before being replaced by
		// palroll[14], so cmd_tex_calc can restore it.
		if(tgt_no < 10)
		{
			texOriPal = new Color32[16];

			Color32[] ori_pal = m_party_ch[tgt_no].m_img.m_palette;
			for( int i = 0; i < texOriPal.Length; ++i )
			{
				texOriPal[i] = new Color32( ori_pal[i].r, ori_pal[i].g, ori_pal[i].b, ori_pal[i].a );
			}
			
			m_party_ch[tgt_no].m_img.SetPalette( palroll[14] );

			m_cmds.Add("texcalc");
			m_cmds_arg.Add(arg);
		}
		else
		{
			int monster_id = m_monsters[tgt_no%10].m_monster_id - 1;
			{
				// ラスターテーブルセット。
				m_raster_target_idx_list.Add(tgt_no%10);

				// A monster target is darkened through the raster path instead: its m_monsters
				// index is registered and the BLACK_TEXTURE preference is set, both undone by
				// cmd_tex_calc.
				SetPriorRasterPreference(EffectRasterType.BLACK_TEXTURE);
				texColor = Color.black;
			}
			m_cmds.Add("texcalc");
			m_cmds_arg.Add(arg);
		}

		return true;
	}
	
	/// <summary>
	/// テクスチャ計算
	/// </summary>
	private bool cmd_tex_calc(string arg)
	{
		string[] args = arg.Split('_');

		BattleAction action = m_cmd_task[m_act_cnt];
		int tgt_no = action._you[0];		                          // ターゲット　プレイヤー==0~9,モンスター==10~29
		int total = int.Parse(args[0]);

		texCounter++;

		// Finishes once texCounter passes total, so with total 5 the restore happens on the sixth
		// call; cmd_tex_init resets texCounter to 0.
		if( total < texCounter )
		{
			if(tgt_no < 10)
			{
				m_party_ch[tgt_no].m_img.SetPalette( texOriPal );
			}
			else
			{
				{
					// ラスターテーブルリセット
					m_raster_target_idx_list.Clear();
					ResetPriorRasterPreference(EffectRasterType.BLACK_TEXTURE);
				}
			}

			return true;
		}

		return false;
	}
	
	/// <summary>
	/// ランの初期設定
	/// </summary>
	/// <param name="arg">
	/// 引数　移動先["go" or それ以外]と実行フレーム指定[int]
	/// </param>	
	private bool cmd_run_init(string arg, RunOption opt = RunOption.NORMAL)
	{
		// Argument fields: [0] go for the target's null position, or anything else to return to
		// partypos; [1] frame count; [2] optional size key, with n meaning none; [3] optional null
		// position type, defaulting to C.
		string[] args = arg.Split('_');			//	引数分割
		
		//	発動者・対象者	
		BattleAction action = m_cmd_task[m_act_cnt];
		int me_no = action._me[0];
		// With no target, you_no is -1, and that value is passed on as the null position index.
		int you_no = action._you.Count <= 0? -1: action._you[0];

		Vector2 size = Vector2.zero;

		BattleEffectEvangelion tgt_option = new BattleEffectEvangelion();
		tgt_option.idx = you_no;
		tgt_option.nullPosType = NullPosType.C;
		if( 3 < args.Length )
		{
			tgt_option.nullPosType = GetNullPosType( args[3] );
		}

		tgt_option.isReturnOriginalPos = true;
		Vector2 go_pos = GetNullPos( tgt_option, false, 0 );

		runningEndFrame = int.Parse(args[1]);		//	実行フレーム
		
		spos = new Vector2(m_position[me_no].x, m_position[me_no].y);			//	開始位置
		
		Vector2 ret_pos = new Vector2(partypos[me_no].x, partypos[me_no].y);	//	戻り位置

		if (2 < args.Length && args[2] != "n") {
			size = GetSizeWithKey(you_no, args[2]);
		}
		
		// The size offset is added to either destination, but KYUUKETU and DIHUREKUTO below
		// overwrite epos and drop it.
		epos = args[0] == "go"? go_pos:ret_pos;					//	移動先文字に応じてセット
		epos+=size;
		
		switch( opt )
		{
		  case RunOption.KYUUKETU:			//	吸血
			// KYUUKETU uses the target's current null position rather than the original one, and
			// for a party target shifts it left by half the runner's width.
			tgt_option.isReturnOriginalPos = false;
			epos = GetNullPos( tgt_option, false, 0 );
			if( you_no < 10 )
			{
				epos.x -= GetSize(me_no, SizeSpecification.HALF_WIDTH, SizeOption.NONE);
			}
			break;

		  case RunOption.DIHUREKUTO:
			epos = new Vector2( 530, 320 );
			break;
			
		  default:
			break;
		}
		
		//	ランの向き
		isRunNoHasiruhoukouHidari = spos.x < epos.x ? true:false;
		
		//	実行カウンタ初期化
		runningCounter = 0;

		//	ラン計算
		m_cmds.Add("runcalc");
		m_cmds_arg.Add( string.Empty );

		return true;
	}
	/// <summary>
	/// ランの計算　初期設定でセットされたベクトルを細かく分割する
	/// </summary>
	/// <param name="arg">
	/// 現在引数　未使用
	/// </param>
	private bool cmd_run_calc(string arg)
	{
		BattleAction action = m_cmd_task[m_act_cnt];
		
		//	発動者
		int me_no = action._me[0];
		//	移動ベクトル計算
		float div_x = (epos.x - spos.x)/runningEndFrame;
		float div_y = (epos.y - spos.y)/runningEndFrame;
		
		//	移動先計算
		Vector2 result = EffectData.ZERO_VECTOR;
		
		//	カウンター進行
		runningCounter++;
		
		if(runningCounter <= runningEndFrame)
		{
			//	移動先設定
			result.x = div_x * runningCounter;
			result.y = div_y * runningCounter;
			m_position[me_no] = spos + result;
			
			//	ランの向きによってモーションの絵を変更
			switch(runningCounter)
			{
			// The shape cycles by count: even counts use one pose, counts 1, 5, 9 and 13 a second,
			// and 3, 7, 11 and 15 a third, each chosen by isRunNoHasiruhoukouHidari. Counts above
			// 16 keep the last shape set.
			case 2:
			case 4:
			case 6:
			case 8:
			case 10:
			case 12:
			case 14:
			case 16:
				m_shape[me_no] = isRunNoHasiruhoukouHidari? INVERT_HANTEN:MON_DETARAME_HIT_FRAME;
				break;
			case 3:
			case 7:
			case 11:
			case 15:
				m_shape[me_no] = isRunNoHasiruhoukouHidari? 16:13;
				break;
			case 1:
			case 5:
			case 9:
			case 13:
				m_shape[me_no] = isRunNoHasiruhoukouHidari? JENTORU_MAX_FRAME:14;
				break;
			}
			return false;
		}
		else
		{
			//	移動先設定（行き過ぎないための調整）
			m_position[me_no] = epos;
			return true;
		}
	}
		
	/// <summary>
	/// 指定番号の向き変更
	/// </summary>
	private bool cmd_flip(string arg)
	{
		BattleAction action = m_cmd_task[m_act_cnt];
		string[] args = arg.Split('_');
		// Fields: [0] me or another list, [1] index into _me or _you, [2] flip key, optional [3]
		// force or giant. An index past the list ends the command with nothing changed.
		int no = int.Parse(args[1]);
		int flp = GetFlipWithKey( args[2] );
		bool is_force = (4 <= args.Length && args[3] == "force" )? true:false;
		bool is_giant = (4 <= args.Length && args[3] == "giant" )? true:false;

		if(args[0] == "me")
		{
			if(action._me.Count <= no)
			{
				return true;
			}
			
			SetFlip(action._me[no], flp, is_giant);
		}
		else
		{
			if(action._you.Count <= no)
			{
				return true;
			}
			
			// Targets for which IsUgokanai holds keep their facing unless force is given.
			if(IsUgokanai(action._you[no]))
			{
				if( !is_force )
				{
					return true;
				}
			}

			SetFlip(action._you[no], flp, is_giant);
		}

		return true;
	}
		
	/// てんめつ初期化
	private bool cmd_tenmetu_init(string arg)
	{
		string[] args = arg.Split('_');
	
		// The interval is fixed at 3 frames, and args[0] sets the total length.
		tenmetuInterval = 3;
		tenmetuAllFrame = int.Parse(args[0]);
		tenmetuCounter = 0;

		AddCommand("tenmetucalc", string.Empty);

		return true;
	}
	
	/// てんめつ計算
	private bool cmd_tenmetu_calc()
	{
		tenmetuCounter++;
			
		// Example with tenmetuAllFrame 10: dmgpal is queued on counts 3, 6 and 9, and the command
		// finishes on count 10.
		if(tenmetuCounter < tenmetuAllFrame)
		{
			if(tenmetuCounter % tenmetuInterval == 0)
			{
				AddCommand("dmgpal", "13_2");
			}
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Read-only view of isShleldAppeared.
	/// </summary>
	public bool IsShieldSppeared
	{
		get
		{
			return isShleldAppeared;
		}
	}
	
	//	コマンドチェック
	private void CmdCheck(int idx)
	{
		//	発動者取得
		BattleAction action = m_cmd_task[m_act_cnt];

		// _animationType 0, 1 and 2 select m_animTimeLine_pc, _mo and _jn, read at idx+1 and
		// frame_cnt+1. Any other value leaves info empty, which still yields one empty command
		// name.
		int info_index = m_cmd_task[m_act_cnt]._animationType;
		string info = string.Empty;

		switch( info_index )
		{
		case 0:	//	プレイヤー
			info = m_animTimeLine_pc[idx+1, frame_cnt+1];
			// While byuunei_btl_at_sky_flag is set, party frames listed by GetGweinNoneMoveList
			// are replaced with n.
			if( BattleWork.byuunei_btl_at_sky_flag == true )
			{
				List<int> none_move_frames = GetGweinNoneMoveList( m_animTimeLine_pc, idx+1 );
				if( (none_move_frames.Count != 0) && (none_move_frames.Contains( frame_cnt+1 )) )
				{
					info = "n";
				}
			}
			break;
		case 1:	//	モンスター
			info = m_animTimeLine_mo[idx+1, frame_cnt+1];
			break;
		case 2:	//	ジェントル
			info = m_animTimeLine_jn[idx+1, frame_cnt+1];
			break;

		default:
			break;
		}

		
		//	/区切りで行列に対する命令があり、:で関数と引数に分けられる
		string[] infos = info.Split('/');

		for(int i = 0, end_i = infos.Length; i < end_i; i++)
		{
			string[] args = infos[i].Split(':');
			
			// A piece without a colon becomes a command whose argument is a single space.
			if(args.Length <= 1)
			{
				m_cmds.Add(args[0]);
				m_cmds_arg.Add(" ");
			}
			else
			{
				m_cmds.Add(args[0]);
				m_cmds_arg.Add(args[1]);	
			}
		}

		/// 低遅延化
		SortMoveCommands(0);

		//	コマンド実行
		bool result = false;
		// The loop rereads m_cmds.Count, so calc commands appended during exec_cmd run in this
		// same pass. Entries that return false stay in the lists for a later call.
		for(int i = 0; i < m_cmds.Count; i++)
		{
			result = exec_cmd(m_cmds[i], m_cmds_arg[i]);
			if(result)
			{
				if(0 < m_cmds.Count)
				{
					// Removing the entry and stepping i back keeps the next entry from being
					// skipped.
					m_cmds.RemoveAt(i);
					m_cmds_arg.RemoveAt(i);
					i--;
				}

				/// 低遅延化
				if(isNeedMoveCommandSort)
				{
					isNeedMoveCommandSort = false;		// 判定初期化
					SortMoveCommands(i + 1);			// ここにたどり着いているということは、対象コマンドが実行されたということが確定している為、そのインデックスより後ろからmulチェックを実施する。
				
				}
			}
		}

	}
    
    //	複数ターゲット系ソート対象セット
    void setSortCommandMulti(string cmd, int idx)
    {
        // Registers a command name and target number. SortOneCommandMulti moves only entries of
        // that command whose first argument field equals a registered number.
        SortCommandMulti set_data;
        set_data.command = cmd;
        set_data.index = idx;
        sortCommandMulti.Add(set_data);
        return;
    }

    //	複数ターゲット系ソート対象リセット
    void resetSortCommandMulti()
    {
        // Clearing the list makes SortMoveCommands skip the multi-target pass entirely.
        sortCommandMulti.Clear();
        return;
    }
    
    /// <summary>
    /// 低遅延化
    /// </summary>
    private void SortMoveCommands(int _top_index)
	{
		// 単一コマンドの入れ替え
		for (int i = 0; i < SORT_TARGET_MOVE_COMMANDS.Length; ++i)
		{
			// Each listed command's first occurrence is moved to _top_index in turn, so later
			// array entries end up ahead of earlier ones.
			SortOneCommand( _top_index, SORT_TARGET_MOVE_COMMANDS[i] );
		}

		if( sortCommandMulti.Count == 0 )
		{
			return;
		}

		for( int i = 0; i < SORT_TARGET_MOVE_COMMANDS_MULTI.Length; ++i )
		{
			SortOneCommandMulti(SORT_TARGET_MOVE_COMMANDS_MULTI[i], _top_index);
		}
	}

	//	指定命令の入れ替え
	void SortOneCommand(int _top_index, string cmd)
	{
		// Only the first occurrence is considered, and it moves only if it sits after _top_index.
		// The argument moves with it to keep both lists aligned. Example: [a, b, run] with top 0
		// becomes [run, a, b].
		if(m_cmds.Contains(cmd))
		{
			int idx = m_cmds.IndexOf(cmd);
			
			if(_top_index < idx)
			{
				string arg = m_cmds_arg[idx];

				m_cmds.RemoveAt(idx);
				m_cmds_arg.RemoveAt(idx);
				
				m_cmds.Insert(_top_index, cmd);
				m_cmds_arg.Insert(_top_index, arg);
			}
		}	
	}

	//	複数ターゲット系命令の入れ替え
	void SortOneCommandMulti(string cmd, int _top_index)
	{
		if(m_cmds.Contains(cmd))
		{
			//	forだと無限ループ入るので、手動でやっつけます。
			int mulidx = -1;
			
			int idx = -1;
			// Searching from _top_index skips entries in front that have already run or been
			// sorted.
			if(_top_index == 0)
			{
				idx = m_cmds.IndexOf(cmd);
			}
			else
			{
				idx = m_cmds.IndexOf(cmd, _top_index);
			}
            if (idx > 0)
            {

                string arg = m_cmds_arg[idx];						//	引数…　str_int的に変更可能
                string[] args = arg.Split('_');						//	str=str_int=>_で分割

                bool command_regist_done = false;
                for (int ii = 0; ii < sortCommandMulti.Count; ii++)
                {
                    if (sortCommandMulti[ii].command == cmd)
                    {
                        // The first '_' field of the argument must parse as an int, or int.Parse
                        // throws.
                        if (sortCommandMulti[ii].index == int.Parse(args[0]))
                        {
                            m_cmds.RemoveAt(idx);
                            m_cmds_arg.RemoveAt(idx);

                            m_cmds.Insert(_top_index, cmd);
                            m_cmds_arg.Insert(_top_index, arg);
                            // mulidx counts the copies moved to the front, so the next search
                            // starts past them.
                            mulidx++;
                            command_regist_done = true;
                            break;
                        }
                    }
                }
                if (!command_regist_done)
                {
                    // An unmatched first copy is stepped over, so the loop looks beyond it.
                    idx = m_cmds.IndexOf(cmd, idx + 1);
                }
                int skip_pos = idx;

                // The loop ends only when IndexOf returns -1 or 0. It stops when no later copy of
                // cmd remains after the last moved or skipped copy.
                while (idx > 0)
                {
                    idx = m_cmds.IndexOf(cmd, Math.Max(_top_index + mulidx + 1, skip_pos));						//	次を探す。　該当しない時は-1なので迂回…
                    if (idx > 0)
                    {
                        // Removing at idx and inserting before it leaves later entries at their
                        // old indices, so idx + 1 resumes right after the copy just handled.
                        skip_pos = idx + 1;
                        arg = m_cmds_arg[idx];
                        args = arg.Split('_');

                        for (int ii = 0; ii < sortCommandMulti.Count; ii++)
                        {
                            if (sortCommandMulti[ii].command == cmd)
                            {
                                if (sortCommandMulti[ii].index == int.Parse(args[0]))
                                {
                                    m_cmds.RemoveAt(idx);
                                    m_cmds_arg.RemoveAt(idx);

                                    m_cmds.Insert(_top_index, cmd);
                                    m_cmds_arg.Insert(_top_index, arg);
                                    mulidx++;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
	}

	/// <summary>
	/// エフェクトの種類によって実行した時の結果が変わる命令がある。
	/// その場合2種類のコマンド&引数を合体させた文字列が送られてくるので、
	///　ターゲットに応じて実行する命令を選んで返す。
	///　引数 cmds = 「命令 _or_ 命令」
	/// </summary>
    /// <param name="cmds">命令の文字列</param>
	private string GetCommandStringCorrespondingToTarget(string cmds)
	{
		string[] delim = new string[] { "_or_" };

		// Example: move_or_jump splits into move and jump; move is chosen when the first target is
		// numbered 10 or more, otherwise jump. Strings without exactly one _or_, or calls with no
		// target, return cmds unchanged.
		string[] c = cmds.Split(delim, StringSplitOptions.None);
		if (2 == c.Length) {
			List<int> targets = m_cmd_task[m_act_cnt]._you;

			if (1 <= targets.Count) {
				bool is_player = (10 <= targets[0]);

				cmds = is_player ? c[0] : c[1];

			}

		}
		return cmds;
	}
	
	 /// <summary>
	 /// 命令と命令の引数の両方に"_or_"が含まれていればtrueを返す
	 /// </summary>
	 /// <param name="cmds">命令</param>
	 /// <param name="cmds_arg">命令の引数</param>
	private bool IsCommandAorBFormat(string cmds, string cmds_arg) {
		string delim = "_or_";
		// Both strings must contain _or_; a match in only one of them returns false.
		return cmds.Contains(delim) && cmds_arg.Contains(delim);
	}
}
