/*
 * These methods drive battle effects frame by frame as init/calc command pairs. An init reads the
 * current BattleAction from m_cmd_task[m_act_cnt] and sets up its pieces: SSObject animations, a
 * Character copy, palettes or background flags. It stores positions and counters in fields, then
 * appends the matching calc name and argument to m_cmds and m_cmds_arg. Each calc is run again
 * with that argument: it advances a counter, moves or tests the effect, returns false while
 * running and true once it has released what it owns. The slot arrays multi_sso, btlEff and bee
 * are shared, so two effects given the same index overwrite each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// バトルエフェクト
public partial class BattleEffect
{
	/// <summary>
	/// The first argument token picks the tentacle count. The vector from the attacker (raised by
	/// shokusyuAdjustPosY) to the defender (plus shokusyuOffset) is cut into that many equal steps,
	/// and tentacle i ends i+1 steps out. Example: a vector of (160,-80) with 8 tentacles gives
	/// steps of (20,-10); tentacle 0 ends 20,-10 from the start and tentacle 7 ends at the full
	/// 160,-80.
	/// </summary>
	bool cmd_shokusyu_init( string arg )
	{
		//引数
		String[] tmp = arg.Split('_');				// 8or4

		// Any token other than "4", empty included, selects 8.
		shokusyuNum = (tmp[0] == "4") ? 4 : 8;

		//アクションからキャラクターの情報を取得
		BattleAction bea = m_cmd_task[m_act_cnt];
		// Only the first attacker and the first target of the action are used.
		int atc = bea._me[0];
		int dfc = bea._you[0];

		//self側の距離を割出し
		Vector2 dfDistance = new Vector2( partypos[dfc].x + shokusyuOffset.x - partypos[atc].x, partypos[dfc].y + shokusyuOffset.y -  (partypos[atc].y + shokusyuAdjustPosY));

		//self側の角度指定（2*8or4の間隔に）
		Vector2 shoku = dfDistance / shokusyuNum;

		//触手の本数分移動先の設定を行う
		for(int i = 0; i < shokusyuNum; i++)
		{
			//攻撃と守備にパーティー位置を代入
			shokusyuStartPos[i] = new Vector2(partypos[atc].x, partypos[atc].y);
			// The start is raised by the same shokusyuAdjustPosY used in the distance, so every
			// tentacle begins at the point the direction was measured from.
			shokusyuStartPos[i].y += shokusyuAdjustPosY;
			shokusyuEndPos[i] = new Vector2( partypos[atc].x + shoku.x * (i + 1), (partypos[atc].y + shokusyuAdjustPosY) + (shoku.y * (i + 1)) );
		}

		for(int i = 0; i < shokusyuNum; i++)
		{
			// Slots 0 to shokusyuNum-1 of multi_sso are replaced here, whatever they held before.
			multi_sso[i] = new SSObject();
			multi_sso[i].Load( "effect/wpn_105_shoku.ssb");
			multi_sso[i].SetPos(shokusyuStartPos[i]);
			multi_sso[i].SetScale(1,1);
			//プライオリティ
			multi_sso[i].SetPriority(5000 + i);
			multi_sso[i].SetVisible(true);
			multi_sso[i].SetLoop(false);
			multi_sso[i].PlayBattleEff(0);
		}
		//移動カウンタリセット
		shokusyuCounter = 0;

		// Each per-frame step is one ninth of the tentacle's travel, matching the nine positions
		// the Go and Back phases of the calc walk through.
		for(int i = 0; i < shokusyuNum; i++)
		{
			//移動距離算出
			addX[i] = (shokusyuEndPos[i].x - shokusyuStartPos[i].x)/9;
			addY[i] = (shokusyuEndPos[i].y - shokusyuStartPos[i].y)/9;
		}
		
		//動作モードを移動にする
		shokusyuMode = ShokusyuMode.Go;

		// The calc is queued with the same argument.
		m_cmds.Add("shokusyucalc");
		m_cmds_arg.Add(arg);

		return true;
	}
	
	/// <summary>
	/// The counter rises before the switch. In Go, counters 1 to 8 place the tip at (counter+1)/9
	/// of the way, so counter 8 reaches the end; counter 9 switches to Wait without moving. Counter
	/// 23 switches to Back. Counters 24 to 31 pull back by (counter-22)/9, so 31 returns the tip to
	/// the start. Counter 32 finishes the effect.
	/// </summary>
	bool cmd_shokusyu_calc( string arg )
	{
		//カウンタ増加
		++shokusyuCounter;
		
		switch(shokusyuMode){
		//前進モード
		case ShokusyuMode.Go:
			if(shokusyuCounter < 9)
			{
				for(int i = 0; i < shokusyuNum; i++)
				{
					//既定の距離分移動
					pos[i].x = addX[i] * (shokusyuCounter+1);
					pos[i].y = addY[i] * (shokusyuCounter+1);
					
					multi_sso[i].SetPos(shokusyuStartPos[i].x + pos[i].x , shokusyuStartPos[i].y + pos[i].y);
				}
			}
			else
			{
				//カウンタが一定まで到達したら待機に移る
				shokusyuMode = ShokusyuMode.Wait;
			}
			break;
		//待機
		case ShokusyuMode.Wait:
			//カウンタが一定まで到達したら戻りモードに移る
			if(shokusyuCounter >= 23)
			{
				shokusyuMode = ShokusyuMode.Back;
			}
			break;
		//戻り中
		case ShokusyuMode.Back:
			if(shokusyuCounter < 32)
			{
				for(int i = 0; i < shokusyuNum; i++)
				{
					//大元へ戻る
					pos[i].x = addX[i] * (shokusyuCounter-22);
					pos[i].y = addY[i] * (shokusyuCounter-22);
					multi_sso[i].SetPos(shokusyuEndPos[i].x - pos[i].x , shokusyuEndPos[i].y - pos[i].y);
				}
			}
			else
			{
				//カウンタが一定まで到達したら終了
				for(int i = 0; i < shokusyuNum; i++)
				{
					// Only tentacles whose animation reports ended are hidden, terminated and
					// cleared from their slot.
					if(multi_sso[i].IsEnd())
					{
						multi_sso[i].SetVisible(false);
						multi_sso[i].Term();
						multi_sso[i] = null;
					}
				}
				shokusyuMode = ShokusyuMode.None;
				return true;
			}
			break;
		// In None mode, before init or after finishing, the calc returns false.
		default:
			break;
			
		}
		return false;
	}
	
	
	// ライトボール
	bool cmd_lightball_init( string arg )
	{
		////アクションからキャラクターの情報を取得
		BattleAction bea = m_cmd_task[m_act_cnt];
		// The target comes from the first argument token, not from the action's target list.
		List<int> you = bea._you;
		int atk = bea._me[0];

		Vector2 pos = Vector2.zero;
		
		// This local is used only for the start point; the end point uses this.bee[dfc], which
		// persists in the field.
		var bee = new BattleEffectEvangelion();

		String[] tmp = arg.Split('_');
		int dfc = int.Parse(tmp[0]);
		// If any target index is 10 or more, the token is moved into that range. Example: argument
		// "2" with targets {12,13} gives dfc 12.
		if (you.Any(a => 10 <= a)) {
			dfc += 10;
		}

		// A number not among the targets ends the command without loading anything or queuing the
		// calc.
		if (!you.Contains(dfc)) { return true; }

		//エフェクトファイルの読み込み
		multi_sso[dfc] = new SSObject();
		multi_sso[dfc].Load( "effect/wpn_230_lightball.ssb" );
		// The negative x scale mirrors the ball horizontally.
		multi_sso[dfc].SetScale(-1,1);
		
		//プライオリティ
		multi_sso[dfc].SetPriority(5000);

		multi_sso[dfc].SetLoop(false);
		
		//スタートポジション
		bee.idx = atk;
		bee.offY = -50;
		// The start is the attacker's B node raised by 50. GetNullPos gets the extra true argument
		// only for party indices below 10, here and for the end point.
		bee.nullPosType = BattleEffect.NullPosType.B;
		//Null参照を行いエフェクトの参照位置を攻撃者に合わせる
		pos = (atk < 10) ? GetNullPos(bee, true) : GetNullPos(bee);
		//スタートポジションに代入する
		monLightStartPos[dfc] = new Vector2(pos.x, pos.y);
		
		//エンドポジション
		this.bee[dfc] = new BattleEffectEvangelion();
		// The end is the defender's B node with no extra offset.
		this.bee[dfc].idx = dfc;
		this.bee[dfc].nullPosType = BattleEffect.NullPosType.B;
		//Null参照を行いエフェクトの参照位置を守備者に合わせる
		pos = (dfc < 10) ? GetNullPos(this.bee[dfc], true) : GetNullPos(this.bee[dfc]);
		//エンドポジションに代入する
		monLightEndPos[dfc] = new Vector2(pos.x, pos.y);

		// Reset so the calc's eight-step flight starts from zero.
		monLightConter[dfc] = 0;

		multi_sso[dfc].PlayBattleEff(0);
		
		//位置の調整
		multi_sso[dfc].SetPos(monLightStartPos[dfc].x, monLightStartPos[dfc].y);
		
		multi_sso[dfc].SetVisible(true);
		
		m_cmds.Add("lightballcalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}
	
	/// <summary>
	/// The calc resolves dfc exactly as the init does, so both address the same slot for the same
	/// action and argument.
	/// </summary>
	bool cmd_lightball_calc( string arg )
	{
		////アクションからキャラクターの情報を取得
		BattleAction bea = m_cmd_task[m_act_cnt];
		List<int> you = bea._you;
		int atk = bea._me[0];
		
		var bee = new BattleEffectEvangelion();

		String[] tmp = arg.Split('_');
		int dfc = int.Parse(tmp[0]);
		if (you.Any(a => 10 <= a)) {
			dfc += 10;
		}
		
		if (!you.Contains(dfc)) { return true; }

		//カウンタ増加
		int cnt = monLightConter[dfc];
		++cnt;
		monLightConter[dfc] = cnt;
		
		// The flight covers the path in eight equal steps.
		float dist_x = (monLightEndPos[dfc].x - monLightStartPos[dfc].x) / 8;
		float dist_y = (monLightEndPos[dfc].y - monLightStartPos[dfc].y) / 8;
		
		
		Vector2 result = new Vector2(0,0);
		// On the sixth frame, a "tgtse" command with "139_<dfc>_you" is added through AddCommand.
		if(cnt == 6)
		{
			String arg2 = String.Format("139_{0}_you", dfc);
			AddCommand("tgtse", arg2);
		}
		//前進モード
		if(cnt <= 8)
		{
			// The sine term lowers y by sin(PI/cnt): about 0 at cnt 1, 1 at cnt 2 and about 0.38
			// at cnt 8, so the bend is under one unit.
			result.x = dist_x * cnt;
			result.y = dist_y * cnt;
			//sin波
			result.y -= Mathf.Sin((Mathf.PI/cnt)*1);
			multi_sso[dfc].SetPos(monLightStartPos[dfc].x + result.x , monLightStartPos[dfc].y + result.y);
		}
		else
		{
			// From frame 9 the ball is held at the end point until its animation finishes.
			multi_sso[dfc].SetPos(monLightEndPos[dfc].x , monLightEndPos[dfc].y);
			
			//モーション再生が終了したらバトルモードに移行
			if(multi_sso[dfc].IsEnd())
			{
				// A "shield" command for the target is added before the ball is released.
				AddCommand("shield", dfc.ToString());
				multi_sso[dfc].SetVisible(false);
				multi_sso[dfc].Term();
				multi_sso[dfc] = null;
				
				return true;
			}
		}
		return false;
		
	}
	
	// スパイクダーツ
	bool cmd_spdart_init( string arg )
	{
		// The first token is used as the slot and counter index for this dart, separate from the
		// attacker taken from the action.
		String[] tmp = arg.Split('_');
		int atk = int.Parse(tmp[0]);
		
		BattleAction bea = m_cmd_task[m_act_cnt];
		
		//アクションからキャラクターの情報を取得
		int atc = bea._me[0];
		int dfc = bea._you[0];
		
		// The action counts as a miss if any target has a miss flag; this picks motion 0 on a miss
		// and 1 on a hit further down.
		bool is_miss =  m_cmd_task[m_act_cnt]._miss.Any(it => it == true);
		//カウンタの初期化
		spDartCounter[atk] = 0;

		Vector2 result = new Vector2();
		
		//アクションからキャラクターの情報を取得
		Vector2 pos = m_position[dfc];
		
		//乱数に位置補正を行う
		randomX = Sys.Rand(-20,21);
		// The landing point is the target's m_position moved by a random offset. The x offset
		// comes from Sys.Rand(-20,21) and the y offset from Sys.Rand(-50,SP_DART_ARROW_MAX).
		randomY = Sys.Rand(-50,SP_DART_ARROW_MAX);
		Vector2 rand = new Vector2(randomX,randomY);
		
		//エンドポジションに代入する
		spDartEndPos[atk] = pos + rand;
		
		//エフェクトファイルの読み込み
		multi_sso[atk] = new SSObject();
		multi_sso[atk].Load( "effect/dmg_068_arrow.ssb" );
		
		multi_sso[atk].SetScale(-2.25f,2.25f);
		
		//プライオリティ
		multi_sso[atk].SetPriority(5000);
		
		multi_sso[atk].SetLoop(false);
		
		//スタートポジション
		var bee = new BattleEffectEvangelion();
		bee.idx = bea._me[0];
		bee.offX = 5;
		bee.offY = 50;
		int animationType = bea._animationType;
		int oyaNo = 8;
		// The attacker's null node type is looked up from the action's animation type with parent
		// number 8. The start point is that node moved by (5,50).
		bee.nullPosType = GetNullPosType(animationType, BattleEffect.EffectType.SSO, oyaNo);
		
		//Null参照を行いエフェクトの参照位置を攻撃者に合わせる
		var idx = bea._me[0];
		result = (idx < 10) ? GetNullPos(bee, true) : GetNullPos(bee);
		//スタートポジションに代入する
		spDartStartPos[atk] = new Vector2(result.x, result.y);
		
		//位置の調整
		multi_sso[atk].PlayBattleEff(is_miss ? 0 : 1);
		multi_sso[atk].SetPos(spDartStartPos[atk].x, spDartStartPos[atk].y);
		
		//エフェクトを見えるように設定
		multi_sso[atk].SetVisible(true);
		
		// A "panse" with "68_me" is queued ahead of the dart's calc.
		m_cmds.Add("panse");
		m_cmds_arg.Add("68_me");

		
		m_cmds.Add("spdartcalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}
	
	/// <summary>
	/// The argument is slot_line_total. The dart waits until the counter passes line, then flies
	/// over rest = total - line frames, so line must be below total for the per-frame step to be
	/// finite.
	/// </summary>
	bool cmd_spdart_calc( string arg )
	{
		//カウンタ増加
		String[] tmp = arg.Split('_');
		int atk = int.Parse(tmp[0]);
		int line = int.Parse(tmp[1]);
		int total = int.Parse(tmp[2]);
		int rest = total - line;
		bool is_miss =  m_cmd_task[m_act_cnt]._miss.Any(it => it == true);

	
		int cnt = spDartCounter[atk];
		++cnt;
		spDartCounter[atk] = cnt;
		// On frame 7 a "missandshieldonly_panse" with "74_you" is queued, whether or not the dart
		// has started moving.
		if(cnt == 7)
		{
			m_cmds.Add("missandshieldonly_panse");
			m_cmds_arg.Add("74_you");
		}
		
		float dist_x = (spDartEndPos[atk].x - spDartStartPos[atk].x) / rest;
		float dist_y = (spDartEndPos[atk].y - spDartStartPos[atk].y) / rest;
		
		
		Vector2 result = new Vector2(0,0);
		if(line < cnt) //Dartが対象者に接近
		{
			// On a miss, skip is 2, so the offset is doubled each frame and the dart carries on
			// past the landing point. It is released as soon as its animation ends.
			var skip = is_miss ? 2 : 1;
			if ((skip == 2) && multi_sso[atk].IsEnd())
			{
				multi_sso[atk].SetVisible(false);
				multi_sso[atk].Term();
				multi_sso[atk] = null;
				
				return true;
			}

			// On a hit the dart moves until cnt equals total. After that it is held at the landing
			// point until its animation ends.
			if(total * skip >= cnt) //hitしてもmiss してもフィニッシュ
			{
				result.x = dist_x * (cnt - line);
				result.y = dist_y * (cnt - line);

				//sin波
				result.y -= Mathf.Sin((Mathf.PI/rest)*(cnt - line));
				// Doubling after the sine term also doubles the small downward bend.
				result *= skip;
				multi_sso[atk].SetPos(spDartStartPos[atk].x + result.x, spDartStartPos[atk].y + result.y);
			}
			else
			{
				// Only a hit can reach this branch before its release, since a miss is released as
				// soon as its animation ends.
				multi_sso[atk].SetPos(spDartEndPos[atk].x, spDartEndPos[atk].y);
				
				//モーション再生が終了したらバトルモードに移行
				if(multi_sso[atk].IsEnd())
				{
					multi_sso[atk].SetVisible(false);
					multi_sso[atk].Term();
					multi_sso[atk] = null;
					
					return true;
				}
			}
		}
		
		return false;
		
	}
	
	// effpos
	bool cmd_effpos_init( string arg )
	{
		//引数取得
		String[] tmp = arg.Split('_');
		// The argument is table_motion_x_y_handle, with optional node type, x scale and y scale.
		// Example: "7_1_0_-20_2" plays motion 1 of table entry 7, 20 above the target's B node, in
		// slot 2 at ONE_VECTOR scale.
		int no = int.Parse(tmp[0]);
		string filename = EffectData.equal_magni_sso_tbl[no];
		
		////エフェクトネーム作成とエフェクトファイル読み込み
		string effname = "effect/" + filename + ".ssb";
		
		////モーションの番号
		int motion = int.Parse(tmp[1]);
		
		//Offset
		int x = int.Parse(tmp[2]);
		int y = int.Parse(tmp[3]);
		
		//ハンドル取得
		int handle  = int.Parse(tmp[4]);
		
		//拡大率を設定
		Vector2 magni = EffectData.ONE_VECTOR;
		//エフェクト用オフセット座標
		Vector2 effect_offset = new Vector2(x,y);
		
		////アクションからキャラクターの情報を取得
		BattleAction bea = m_cmd_task[m_act_cnt];
		int atk = bea._me[0];
		int dfc = bea._you[0];

		// The handle picks both the locator slot in bee and the effect slot in btlEff, and the
		// calc finds the effect again by re-reading token 4.
		bee[handle] = new BattleEffectEvangelion();

		bee[handle].idx = dfc;
		bee[handle].nullPosType = BattleEffect.NullPosType.B;
		// Each optional token is read only when the argument is long enough to hold it.
		if(5 < tmp.Length)
		{
			bee[handle].nullPosType = GetNullPosType(tmp[5]);
		}
		//拡大率
		if(6 < tmp.Length)
		{
			magni.x = float.Parse(tmp[6]);
		}
		if(7 < tmp.Length)
		{
			magni.y = float.Parse(tmp[7]);
		}

		//エンドポジション関連
		Vector2 dfcPos = GetNullPos(bee[handle]);
		Vector2 result = dfcPos + effect_offset;
		
		btlEff[handle] = new SSObject();
		btlEff[handle].Load( effname );
		
		//プライオリティ
		btlEff[handle].SetPriority(5000);
		//ビジブルをONに
		btlEff[handle].SetVisible(true);
		//ループしないように設定
		btlEff[handle].SetLoop(false);
		//拡大率
		btlEff[handle].SetScale(magni.x,magni.y);
		//モーションID指定
		btlEff[handle].PlayBattleEff( motion );
		//位置の調整
		btlEff[handle].SetPos(result.x , result.y);
		
		m_cmds.Add("effposcalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}
	
	bool cmd_effpos_calc( string arg )
	{
		String[] tmp = arg.Split('_');
		// Only the handle token is parsed; the other fields matter only to the init.
		int handle  = int.Parse(tmp[4]);
		if(btlEff[handle].IsEnd())
		{
			btlEff[handle].SetVisible(false);
			btlEff[handle].Term();
			btlEff[handle] = null;
			return true;
		}
		return false;
	}
	
	// reppuu
	bool cmd_reppuu_init()
	{
		////アクションからキャラクターの情報を取得
		var bea = m_cmd_task[m_act_cnt];
		// Slots are numbered by position in the target list, not by target index.
		var you = bea._you;
		
		Vector2 pos = Vector2.zero;

		for(int i=0; i < you.Count; ++i) {
			// A target flagged as missed gets no whirlwind, so its slot is left as it was.
			if(bea._miss[i]) { continue; }
			int dfc = you[i];
			bee[i] = new BattleEffectEvangelion();
			bee[i].idx = dfc;
			bee[i].nullPosType = BattleEffect.NullPosType.B;
			//Null参照を行いエフェクトの参照位置を守備者に合わせる
			pos = GetNullPos(bee[i]);
			
			//エフェクトファイルの読み込み
			btlEff[i] = new SSObject();
			btlEff[i].Load( "effect/wpn_060_reppuken.ssb" );
			
			//プライオリティ
			btlEff[i].SetPriority(5000);
			btlEff[i].SetVisible(true);
			btlEff[i].SetLoop(false);
			btlEff[i].SetScale(1,1);
			
			btlEff[i].PlayBattleEff(0);
			
			//位置の調整
			btlEff[i].SetPos(pos.x, pos.y);
		}
		
		// The calc takes no argument, so an empty string is queued to keep m_cmds and m_cmds_arg
		// the same length.
		m_cmds.Add("reppuucalc");
		m_cmds_arg.Add(string.Empty);
		
		return true;
	}
	
	/// <summary>
	/// Releases each finished effect and returns true once no whirlwind is left alive.
	/// </summary>
	bool cmd_reppuu_calc()
	{
		////アクションからキャラクターの情報を取得
		List<int> you = m_cmd_task[m_act_cnt]._you;
		// With no targets, or every slot already null, the first call returns true.
		bool alive = false;
		
		for(int i=0; i < you.Count; ++i)
		{
			if(btlEff[i] != null)
			{
				//モーションが終了したら初期化に移行
				if(btlEff[i].IsEnd())
				{
					btlEff[i].SetVisible(false);
					btlEff[i].Term();
					btlEff[i] = null;
				}
				else
				{
					alive = true;
				}
			}
		}
		return !alive;
	}
	
	// lifesteel
	bool cmd_lifesteel_init()
	{
		////アクションからキャラクターの情報を取得
		BattleAction bea = m_cmd_task[m_act_cnt];
		int atk = bea._me[0];
		int dfc = bea._you[0];
		// Only party targets (below 10) are handled; for an enemy target nothing is created and no
		// calc is queued.
		if (10 <= dfc) { return true; }
		

		// The arcs start at the target's party position and travel toward the attacker.
		lifeStartPos = new Vector2(partypos[dfc].x, partypos[dfc].y);
		
		int obj_no = m_party_ch[dfc].m_obj_no;

		effectCharaDrawOrd = new EffectCharaDrawOrder();
		// The palette array is made once here and filled by each calc frame. Color32 entries start
		// at zero, so any alpha the calc never writes stays 0.
		effectCharaDrawOrd.palette = new Color32[16];

		effectCharaDrawOrd.isVisible = true;
		btlChara = new Character();
		btlChara.Init(obj_no);
		
		//位置の調整
		lifePosX = Mathf.RoundToInt( partypos[dfc].x );
		lifePosY = Mathf.RoundToInt( partypos[dfc].y );
		btlChara.SetPos( lifePosX, lifePosY );
		// A priority of 4999 places the copy just below the 5000 used by the effects in these
		// methods.
		btlChara.SetPriority(4999);

		lifeDistance = new Vector2(partypos[atk].x - partypos[dfc].x, partypos[atk].y - partypos[dfc].y);
		// The path is split into four legs, each drawn as one hop.
		oneLifeDistance = lifeDistance / 4f;
		
		//カウンタリセット
		lifeDistanceCounter = 0;
		lifeArcCounter = 0;
		m_cmds.Add("lifesteelcalc");
		m_cmds_arg.Add(string.Empty);
		
		return true;
	}
	
	/// <summary>
	/// Each hop takes 16 frames, so the effect runs 64 frames. Example: a distance of (128,0) gives
	/// legs of 32 and a per-frame step of 2.
	/// </summary>
	bool cmd_lifesteel_calc()
	{
		//アクションからキャラクターの情報を取得
		int dfc = m_cmd_task[m_act_cnt]._you[0];
		int ARC_COUNT_MAX = 16;
		float one_x = oneLifeDistance.x / ARC_COUNT_MAX;
		float one_y = oneLifeDistance.y / ARC_COUNT_MAX;
		Vector2 result = new Vector2(0,0);
		lifeArcCounter++;

		// The arc counter wraps at 16 and moves on to the next leg; after the fourth leg the copy
		// is released.
		if(ARC_COUNT_MAX <= lifeArcCounter)
		{
			lifeDistanceCounter++;
			lifeArcCounter = 0;
			if(4 <= lifeDistanceCounter)
			{
				btlChara.Term();
				btlChara = null;
				effectCharaDrawOrd = null;

				return true;
			}
		}

		result.x = (one_x * lifeArcCounter);
		result.y = (one_y * lifeArcCounter);
		float syouhi = 0f;
		float max_syouhi = 30f;
		// The lift rises linearly to 30 at frame 8 of a hop and falls after it. Frame 12 gives
		// -30*1.5+60 = 15; the counter wraps before it would return to 0.
		int haba = ARC_COUNT_MAX / 2;

		if(lifeArcCounter <= haba)
		{
			// 上げる
			syouhi = max_syouhi * ((float)lifeArcCounter / (float)haba);
		}
		else
		{
			// さげる
			syouhi = -max_syouhi * ((float)lifeArcCounter / (float)haba) + (2 * max_syouhi);
		}

		// The position is counted from the start in per-frame steps, so it moves evenly across all
		// four legs without building up rounding errors.
		var effectPos = lifeStartPos + (new Vector2(one_x,one_y) * ((ARC_COUNT_MAX*lifeDistanceCounter)+(lifeArcCounter)));

		//山なりの移動
		effectPos.y -= syouhi;

		effectCharaDrawOrd.posX = Mathf.RoundToInt( effectPos.x );
		effectCharaDrawOrd.posY = Mathf.RoundToInt( effectPos.y );

		// The shape and colors are copied from the target every frame, so the copy follows any
		// change to the target's look.
		effectCharaDrawOrd.shape = m_shape[dfc];
		var objPalette = GetCopyPalette( dfc );
		for(int i=0; i<16; ++i)
		{
			effectCharaDrawOrd.palette[i].r = objPalette[i].r;
			effectCharaDrawOrd.palette[i].g = objPalette[i].g;
			effectCharaDrawOrd.palette[i].b = objPalette[i].b;
			// Entries 0 and 3 keep the alpha given in init; all other entries are drawn at alpha
			// 180.
			if(i == 0 || i == 3) continue;
			effectCharaDrawOrd.palette[i].a = 180;
		}
		

		// The palette goes to the Character's image, while the position is written into the draw
		// order.
		btlChara.m_img.SetPalette(effectCharaDrawOrd.palette);
		return false;
	}



	// fatal
	bool cmd_fatal( string arg )
	{
		////アクションからキャラクターの情報を取得
		var bea = m_cmd_task[m_act_cnt];
		// pal_roll_cnt is raised twice per call, so against the cut count in the first token it
		// advances by two each frame.
		var you = bea._you;
		
		String[] tmp = arg.Split('_');
		
		//最大値
		int max_cnt = SP_DART_ARROW_MAX;

		//現在のカウント,作成した画像をカウントアップ
		++pal_roll_cnt;
		for(int i=0; i < you.Count; ++i)
		{
			int dfc = you[i];
			if (10 <= dfc) { continue; }
			if(m_is_shadow_draw_flag[dfc]) { continue; }
			// A copy of each visible party target's palette is saved by list position, to be
			// restored at the end.
			copyPal[i] = GetCopyPalette( dfc );
		}
		++pal_roll_cnt;

		int cut_cnt = int.Parse(tmp[0]);
		
		if(pal_roll_cnt < cut_cnt)
		{
			// The rotation writes into a clone and reads from the untouched palroll[max_cnt], so
			// each entry gets its neighbor's old color instead of a value already moved this
			// frame.
			Color32[] pal = (Color32[])palroll[max_cnt].Clone();
			
			//パレットのローテーション
			for(int i = 0; i < 16; i++)
			{
				//0と2と3はそのまま格納,それ以外は何も考えずシェイプアップ
				if(i == 0 || i == 2 || i == 3)
				{
					pal[i] = palroll[max_cnt][i];
				}
				else if(i == 1)
				{
					// Entry 1 takes old entry 4 and INVERT_HANTEN takes old entry 1; every other
					// entry not kept fixed takes its next neighbor.
					pal[1] = palroll[max_cnt][4];
				}
				else if(i == INVERT_HANTEN)
				{
					pal[INVERT_HANTEN] = palroll[max_cnt][1];
				}
				else
				{
					//肌の色、服の色、髪の色
					pal[i] = palroll[max_cnt][i + 1];
				}
			}
			palroll[max_cnt] = pal;
			
			//キャラクターセット
			for(int i=0; i < you.Count; ++i)
			{
				int dfc = you[i];
				// The first target and any missed target keep their own palette while the rotation
				// runs.
				if(i == 0) { continue; }
				if (10 <= dfc) { continue; }
				if(m_is_shadow_draw_flag[dfc]) { continue; }
				
				//回避したキャラは画像を切り替えない
				if(bea._miss[i]) continue;
				
				//パレットセット書き換え
				m_party_ch[dfc].m_img.SetPalette(palroll[max_cnt]);
			}
		}
		else
		{
			// Once the count reaches the cut, every visible party target gets its saved palette
			// back, the first and missed ones included.
			for(int i=0; i < you.Count; ++i)
			{
				int dfc = you[i];
				if (10 <= dfc) { continue; }
				if(m_is_shadow_draw_flag[dfc]) { continue; }
				m_party_ch[dfc].m_img.SetPalette(copyPal[i]);
			}
			return true;
		}
		return false;
	}

	// daikaiten
	bool cmd_daikaiten_init( string arg )
	{
		String[] tmp = arg.Split('_');
		// The token is a position in the target list, not a target index. A null action or an
		// out-of-range position ends the command without queuing the calc.
		int no = int.Parse(tmp[0]);

		BattleAction bea = m_cmd_task[m_act_cnt];

		if(bea == null)
		{
			return true;
		}

		if(bea._you.Count <= no)
		{
			return true;
		}

		int dfc = bea._you[no];

		btlEff[no] = new SSObject();

		//エフェクトファイルの読み込み
		btlEff[no].Load( "effect/dmg_071_daikaiten.ssb" );

		btlEff[no].SetScale(1,1);
		
		//プライオリティ
		btlEff[no].SetPriority(5000);
		
		btlEff[no].SetLoop(false);
		
		daikaiCounter[no] = 0;
		
		//大回転のエフェクトはBのノードを利用

		Vector2 result_Atk = m_position[bea._me[0]];
		Vector2 subResult_Atk = GetNullRelativePos(bea._me[0], BattleEffect.NullPosType.B, false, false);
		// The node's y offset is negated before being added to m_position.
		result_Atk += new Vector2(subResult_Atk.x, -subResult_Atk.y);
		
		Vector2 result_Dfc = m_position[dfc];
		Vector2 subResult_Dfc = GetNullRelativePos(dfc, BattleEffect.NullPosType.B, false, false);
		result_Dfc += new Vector2(subResult_Dfc.x, -subResult_Dfc.y);
		
		// The start is the attacker's node and the end is the target's, both from the same B node.
		daikaiStartPos[no] = new Vector2(result_Atk.x,result_Atk.y);
		daikaiEndPos[no] = new Vector2(result_Dfc.x,result_Dfc.y);

		//位置の調整
		btlEff[no].PlayBattleEff(0);
		btlEff[no].SetPos(daikaiStartPos[no].x, daikaiStartPos[no].y);
		
		//エフェクトを見えるように設定
		btlEff[no].SetVisible(true);
		
		m_cmds.Add("daikaitencalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}
	
	/// <summary>
	/// The step is one eleventh of the path. While the counter is up to SP_DART_ARROW_MAX the
	/// effect moves out from the start, arching up by up to 60. Afterwards it moves back from the
	/// end with the same arch.
	/// </summary>
	bool cmd_daikaiten_calc( string arg )
	{
		String[] tmp = arg.Split('_');
		
		int no = int.Parse(tmp[0]);
		
		//演出カウンタ増加
		daikaiCounter[no]++;
		
		daikaiAddX[no] = (daikaiEndPos[no].x - daikaiStartPos[no].x) / 11;
		daikaiAddY[no] = (daikaiEndPos[no].y - daikaiStartPos[no].y) / 11;
		
		if (daikaiCounter[no] <= SP_DART_ARROW_MAX) {
			daikaiPos[no].x = daikaiAddX[no] * daikaiCounter[no];
			daikaiPos[no].y = daikaiAddY[no] * daikaiCounter[no];
			
			daikaiPos[no].y -= Mathf.Sin(0.28559935f*daikaiCounter[no])*60;
			
			btlEff[no].SetPos(daikaiStartPos[no].x+daikaiPos[no].x , daikaiStartPos[no].y+daikaiPos[no].y);
		} else {
			daikaiPos[no].x = daikaiAddX[no] * (daikaiCounter[no]-SP_DART_ARROW_MAX);
			daikaiPos[no].y = daikaiAddY[no] * (daikaiCounter[no]-SP_DART_ARROW_MAX);
			
			daikaiPos[no].y -= Mathf.Sin(0.28559935f*(daikaiCounter[no]-SP_DART_ARROW_MAX))*60;
			
			btlEff[no].SetPos(daikaiEndPos[no].x - daikaiPos[no].x , daikaiEndPos[no].y - daikaiPos[no].y);
			
			//モーション再生が終了したらバトルモードに移行
			if(daikaiCounter[no] > 22 || btlEff[no].IsEnd())
			{
				// The effect is released once the counter passes 22 or its animation ends,
				// whichever comes first.
				btlEff[no].SetVisible(false);
				btlEff[no].Term();
				btlEff[no] = null;

				return true;
			}
		}
		return false;
	}

	// 突き刺しエフェクト
	bool cmd_monken_init( string arg )
	{
		String[] tmp = arg.Split('_');
		int no = int.Parse(tmp[0]);
		
		BattleAction bea = m_cmd_task[m_act_cnt];

		// A negative position, a position past the target list, or a target whose
		// GetPlayerTargetType is not 1 ends the command with nothing created.
		if(no < 0)
		{
			return true;
		}

		if(bea._you.Count <= no)
		{
			return true;
		}

		int dfc = bea._you[no];
		
		int own = GetPlayerTargetType(dfc);

		if(own != 1)
		{
			return true;
		}
		
		//バトルエフェクトの位置を決める（味方側かどうか）
		bool us = dfc < 10;

		multi_sso[no] = new SSObject();

		multi_sso[no].Load( "effect/dmg_062_sword.ssb" );
		
		// A party target gets a mirrored sword.
		multi_sso[no].SetScale(us ? -1 : 1, 1);
		
		//プライオリティ
		multi_sso[no].SetPriority(5010);
		
		
		multi_sso[no].SetLoop(false);
		
		multi_sso[no].SetVisible(true);
		
		multi_sso[no].PlayBattleEff(0);

		var ret = m_position[dfc];
		
		//敵と味方でエフェクトのロケーション、フォーカスの動作を差異化
		if(us)
		{
			//味方側の位置なので既定量ずらす
			ret.x += MAX_HEAT_X_PARAM;
			// For a party target, MAX_HEAT_X_PARAM moves the point right and up by the same
			// amount. An enemy target instead uses its B node with the y offset negated.
			ret.y -= MAX_HEAT_X_PARAM;
		}
		else
		{
			//敵側、バトルエフェクト定義のB軸を使用し、所定の位置に移動する
			Vector2 subResult = GetNullRelativePos(dfc, BattleEffect.NullPosType.B, false, false);
			ret += new Vector2(subResult.x, -subResult.y);
		}
		multi_sso[no].SetPos(ret.x, ret.y);
		m_cmds.Add("monkencalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}

	/// <summary>
	/// The calc only waits for the animation to end and then releases the slot.
	/// </summary>
	bool cmd_monken_calc( string arg )
	{
		String[] tmp = arg.Split('_');
		int no = int.Parse(tmp[0]);

		//モーションが終了したら破棄
		if(multi_sso[no].IsEnd())
		{
			multi_sso[no].SetVisible(false);
			multi_sso[no].Term();
			multi_sso[no] = null;

			return true;
		}
		return false;
	}
	

	//必殺技：竜星演出
	bool cmd_ryuusei_init()
	{
		// ターゲットIDを取得
		var bea = m_cmd_task[m_act_cnt];
		int tgtID = bea._you[0];
		// For a party target the command only waits 26 frames and queues no calc.
		if (tgtID < 10) {
			// 味方なら26フレーム待つだけ
			SetWaitFrame(26);
			return true;
		}
		// An enemy target that IsKoukanasi or IsMiss reports on gets no raster effect.
		if (IsKoukanasi(tgtID)) {
			return true;
		}
		if (IsMiss(tgtID)) {
			return true;
		}
		// エフェクトターゲットがオブジェクならラスタースクロール
		int tgtObjID = m_monsters[tgtID % 10].m_monster_id - 1;
		// Enemy slots are addressed modulo 10, so index 12 is monster slot 2.
		m_raster_target_idx_list.Add(tgtID % 10);
		SetPriorRasterPreference(EffectRasterType.RYUUSEI_GERI);

		// ロケーション情報初期化(=敵のモンスターNodeのB位置)
		bee[tgtID] = new BattleEffectEvangelion();
		bee[tgtID].idx = tgtID;
		bee[tgtID].nullPosType = BattleEffect.NullPosType.B;
		// カウンタ初期化
		ryuuseiCounter = 0;
		// monster_id minus one indexes monsterSize, and half its height is stored.
		ryuuseiHeight = BattleWork.monsterSize[tgtObjID].y / 2f;
		// モード移行
		ryuuseiMode = RyuuseiMode.Go;

		// コマンド追加
		m_cmds.Add("ryuuseicalc");
		m_cmds_arg.Add(string.Empty);
		
		return true;
	}

	bool cmd_ryuusei_calc()
	{
		var bea = m_cmd_task[m_act_cnt];
		int tgtID = bea._you[0];
		// The center is re-read from the target's B node every frame, so it follows the monster if
		// it moves.
		ryuuseiCenter = GetNullPos(bee[tgtID]).y;
		ryuuseiCounter++;
		switch(ryuuseiMode) {
		case RyuuseiMode.Go:
			// Counters 1 to 7 add KASSATU_PARAM_X_Z seven times.
			if(ryuuseiCounter < 8) {
				ryuuseiDx += KASSATU_PARAM_X_Z;
			} else {
				// Counter 8 is stepped back to 7 on entering Wait, so the Wait frames start from 8
				// again.
				--ryuuseiCounter;
				ryuuseiMode = RyuuseiMode.Wait;
			}
			break;
		case RyuuseiMode.Wait:
			// Counter 19 enters Back without changing ryuuseiDx.
			if(18 < ryuuseiCounter) {
				ryuuseiMode = RyuuseiMode.Back;
			}
			break;
		case RyuuseiMode.Back:
			// Counters 20 to 25 subtract six times, which leaves one step of offset; counter 26
			// forces ryuuseiDx to 0.
			if(ryuuseiCounter < 26) {
				ryuuseiDx -= KASSATU_PARAM_X_Z;
			} else {
				ryuuseiDx = 0;
				ryuuseiMode = RyuuseiMode.None;
				// The whole raster target list is cleared, not only the entry added by init.
				m_raster_target_idx_list.Clear();
				ResetPriorRasterPreference(EffectRasterType.RYUUSEI_GERI);

				return true;
			}
			break;
		default:
			break;
		}
		
		return false;
	}

	// ibiru
	bool cmd_ibiru_init( string arg )
	{
		String[] tmp = arg.Split('_');
		var is_in = tmp[0] == "in";
		// With no bgMap, the special background is kept and frozen instead, and the calc unfreezes
		// it afterwards.
		if(GameCore.m_battle.bgMap != null) ibiruBg = GameCore.m_battle.bgMap;
		else
		{
			ibiruSpBg = GameCore.m_battle.sp_bg;
			GameCore.m_battle.sp_bg.IsStop = true;
		}
		BattleLogic.BattleScene._is_none_bg_raster = true;
		BattleLogic.BattleScene._is_ibiruwisupa_bg_eff = true;
		// "in" counts up from 0 and any other first token counts down from 75.
		ibiruParam = is_in ? 0f : 75f;

		m_cmds.Add("ibirucalc");
		m_cmds_arg.Add(arg);

		return true;
	}

	bool cmd_ibiru_calc( string arg )
	{
		String[] tmp = arg.Split('_');
		var is_in = tmp[0] == "in";
		if(is_in)
		{
			ibiruParam += 5f;
		}
		else
		{
			ibiruParam -= 5f;
		}
		// Either way the change takes 15 calls of 5. The flags are then cleared, any frozen
		// background is resumed and ibiruParam goes back to 0.
		if((is_in && (75f <= ibiruParam)) || (!is_in && (ibiruParam <= 0)))
		{
			if(ibiruSpBg != null) GameCore.m_battle.sp_bg.IsStop = false;
			ibiruBg = null;
			ibiruSpBg = null;
			BattleLogic.BattleScene._is_none_bg_raster = false;
			BattleLogic.BattleScene._is_ibiruwisupa_bg_eff = false;
			ibiruParam = 0;
			return true;
		}
		return false;
	}

	// twinspike
	bool cmd_twinspike_init()
	{
		////アクションからキャラクターの情報を取得
		var bea = m_cmd_task[m_act_cnt];
		int dfc = bea._you[0];
		
		Vector2 startPos = new Vector2(m_position[dfc].x, m_position[dfc].y);
		
		var bee = new BattleEffectEvangelion();
		bee.idx = dfc;
		bee.offY = 0;
		bee.nullPosType = BattleEffect.NullPosType.B;
		//Null参照を行いエフェクトの参照位置を守備者に合わせる
		Vector2 result = GetNullPos(bee, true);

		// Slot 0 of btlEff is used whatever the target is, and the target's B node is read with
		// the extra flag set.
		btlEff[0] = new SSObject();
		//エフェクトファイルの読み込み
		btlEff[0].Load( "effect/dmg_252_twinspike.ssb" );
		
		//位置の調整
		btlEff[0].SetPos(result.x , result.y);
		
		btlEff[0].SetScale(1,1);
		
		//プライオリティ
		btlEff[0].SetPriority(5000);
		
		btlEff[0].SetVisible(true);
		
		btlEff[0].SetLoop(false);
		
		btlEff[0].PlayBattleEff(0);
		
		m_cmds.Add("twincalc");
		m_cmds_arg.Add(string.Empty);
		
		return true;
	}
	
	/// <summary>
	/// The calc releases slot 0 once its animation ends.
	/// </summary>
	bool cmd_twinspike_calc()
	{
		//モーションが終了したらリセットして初期化へ
		if(btlEff[0].IsEnd())
		{
			btlEff[0].Term();
			btlEff[0] = null;
			
			return true;
		}
		return false;
	}

	// twinmove
	bool cmd_twinmv_init( string arg )
	{
		// The sixth token picks the slot whose m_position is moved; its current value is saved as
		// the start.
		String[] tmp = arg.Split('_');

		// エフェクトの移動終了位置として使用
		int no = int.Parse(tmp[5]); // 0 == atc, 1~10 == self, 11~20 == you
		twinStarPos[no] = m_position[no];
		////アクションからキャラクターの情報を取得
		Vector2 atkPos = new Vector2(partypos[no].x, partypos[no].y);
		Vector2 dfcPos = new Vector2(partypos[m_cmd_task[m_act_cnt]._you[0]].x,partypos[m_cmd_task[m_act_cnt]._you[0]].y);
		
		// With "me" the end is the slot's own party position. Any other token sends it to the
		// first target's party position.
		twinEndPos[no] = tmp[0] == "me" ? atkPos : dfcPos;
		
		twinMvCount[no] = 0;
		
		m_cmds.Add("twinmvcalc");
		m_cmds_arg.Add(arg);
		
		return true;
	}
	
	/// <summary>
	/// The move takes fr frames toward the end plus the (addx,addy) offset, lifted by
	/// sin(PI*count/fr)*height. Example: fr 30 and height 500 lift it by 500 at frame 15 and by
	/// about 0 at frame 30. fr must be positive.
	/// </summary>
	bool cmd_twinmv_calc( string arg )
	{
		String[] tmp = arg.Split('_');
		int fr = int.Parse(tmp[1]);		// static frame...30

		float addx = float.Parse(tmp[2]);	// start pos offset...-50/50
		float addy = float.Parse(tmp[3]);	// start pos offset...0
		float height = float.Parse(tmp[4]); // how high...500
		
		// エフェクトの移動終了位置として使用
		int no = int.Parse(tmp[5]); // 0 == atc, 1~10 == self, 11~20 == you


		float moveX = (twinEndPos[no].x + addx - twinStarPos[no].x) / fr;
		float moveY = (twinEndPos[no].y + addy - twinStarPos[no].y) / fr;

		Vector2 result = new Vector2(0,0);
		
		//カウンタ増加
		twinMvCount[no]++;
		
		if(twinMvCount[no] <= fr)
		{
			result.x = moveX * twinMvCount[no];
			result.y = moveY * twinMvCount[no];
			//sin波
			result.y -= Mathf.Sin((Mathf.PI/fr)*twinMvCount[no])*height;
			// m_position itself is written, so this moves the slot's character rather than an
			// effect.
			m_position[no] = new Vector2(twinStarPos[no].x+result.x , twinStarPos[no].y+result.y);

			return false;
		}
		
		// After the last frame the position snaps to the exact end point plus offset.
		m_position[no] = new Vector2(twinEndPos[no].x + addx, twinEndPos[no].y + addy);

		return true;
	}
}
