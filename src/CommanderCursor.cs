/*
 * Manages two cursors that share one texture: a command cursor for menu lists and a select cursor
 * for battle targets. Init must run before any other call; it loads the texture, creates both
 * cursors and creates a BattleMenuCursor used to list selectable characters. Callers keep their
 * own cursor index and pass it by ref to CursorTouch, CursorInput or CharaCursorInput, which move
 * it through a list or grid. They then place the drawn cursor with SetCursor or SetTargetCursor,
 * which read live battle state from BattleWork, GameCore.m_battle and BattleEffect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// バトルコマンダーカーソル
/// </summary>
public class CommanderCursor
{
	/// <summary> コマンドカーソル </summary>
	public const int CMD_CURSOR = 0;
	/// <summary> ターゲットカーソル </summary>
	public const int SLT_CURSOR = 1;

	/// <summary> 戦闘ステップ　コマンドカーソル</summary>
	public CursorObject commandCursor;
	/// <summary> ターゲットカーソル </summary>
	public CursorObject selectCursor;

	/// <summary> カーソル画像 </summary>
	private Texture2D cursorTexture;

	/// <summary> ウィンドウスティック</summary>
	private BattleMenu.BattleMenuCursor menuCursor;

	/// <summary>
	/// Only creates the objects. Init calls this and then initializes both cursors with the
	/// texture, so the cursors are not ready after SetUp alone.
	/// </summary>
	private void SetUp() {
		this.commandCursor = new CursorObject();
		this.selectCursor = new CursorObject();
		this.cursorTexture = Util.LoadTexture("menu/cursor/cursor_00.png");
		this.cursorTexture.wrapMode = TextureWrapMode.Clamp;

		this.menuCursor = new BattleMenu.BattleMenuCursor();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		SetUp();
		this.commandCursor.Init(this.cursorTexture);
		this.selectCursor.Init(this.cursorTexture);
	}

	/// <summary>
	/// 描画
	/// </summary>
	public void Draw() {
		this.commandCursor.Draw();
		this.selectCursor.Draw();
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void Release() {
		this.commandCursor.Release();
		this.commandCursor = null;
		this.selectCursor.Release();
		this.selectCursor = null;
		// The shared texture is destroyed only after both cursors that were initialized with it
		// have been released.
		Util.Destroy(this.cursorTexture);
		this.cursorTexture = null;
		this.menuCursor = null;
	}

	/// <summary>
	/// カーソルセット
	/// </summary>
	/// <param name="px">x座標</param>
	/// <param name="py">y座標</param>
	/// <param name="type">
	///		<c>CMD_CURSOR</c>
	///		<c>SLT_CURSOR</c>
	/// </param>
	public void SetCursor(float px, float py, int _cursor) {
		// Any value other than CMD_CURSOR or SLT_CURSOR is ignored.
		if(_cursor == CMD_CURSOR) {
			this.commandCursor.SetPos(px, py);
		} else if(_cursor == SLT_CURSOR) {
			this.selectCursor.SetPos(px, py);
		}
	}

	/// <summary>
	/// カーソル表示切替
	/// </summary>
	/// <param name="_isVisible"></param>
	/// <param name="_cursor">
	///		<c>CMD_CURSOR</c>
	///		<c>SLT_CURSOR</c>
	/// </param>
	public void SetVisible(bool _isVisible, int _cursor) {
		if(_cursor == CMD_CURSOR) {
			this.commandCursor.SetVisible(_isVisible);
		} else if(_cursor == SLT_CURSOR) {
			this.selectCursor.SetVisible(_isVisible);
		}
	}

	/// <summary>
	/// コマンドカーソルをセット
	/// </summary>
	/// <param name="_array">配列</param>
	/// <param name="_name">名前</param>
	public void SetCursor(string[] _array, string _name) {
		this.commandCursor.SetVisible(true);
		int j = System.Array.IndexOf(_array, _name);
		// Places the command cursor at x 163 and at y 120 plus 40 per list index, so index 2 gives
		// y 200. A name not in the array gives index -1 and y 80.
		int px = 98 + 65;
		int py = 120 + j * 40;
		this.commandCursor.SetPos(px, py);
	}

	/// <summary>
	/// ターゲットカーソルをセット 
	/// </summary>
	/// <param name="_array">敵名前のリスト</param>
	/// <param name="_name">カーソルセットしたい名前</param>
	/// <param name="_target">ターゲット種類</param>
	public void SetTargetCursor(string[] _array, string _name, int _target = BattleMenu.BattleMenuCursor.ATTACK_LEADER) {
		this.selectCursor.SetVisible(true);

		int px, py;
		int sx = 0;
		int sy = 0;
		int offsetX = 0;
		int offsetY = 0;

		// i starts at the position of _name in _array and is the first slot considered. Both
		// branches below scan forward from it.
		int i = System.Array.IndexOf(_array, _name);
		

		if(_target == BattleMenu.BattleMenuCursor.ATTACK_ENEMY) {

			List<MonsterGift> monsterList = BattleWork.monster_list;
			// The size lookup uses the monster at the named slot, read before the loop below moves
			// i forward to the first living enemy at or after it. If no enemy from there on is
			// alive, i stays where it was.
			int monsterIndex = BattleWork.monster_list[i]._id;
			for(int index = i; index < monsterList.Count; index++ ) {
				if( ! BattleWork.is_enemy_live[index]) {
					continue;
				}

				i = index;
				break;

			}
			sx = (int)BattleWork.monsterSize[monsterIndex].x;
			sy = (int)BattleWork.monsterSize[monsterIndex].y;



			// The cursor sits to the left of and above the enemy position by the monster's size
			// plus 35 and plus 5 pixels.
			offsetX = sx + 35;
			offsetY = sy + 5;

			Vector2 pos = BattleLogic.TinyMethods.get_enemy_pos(i);
			px = (int)(pos.x) - offsetX;
			py = (int)pos.y - offsetY;

			this.selectCursor.SetPos(px, py);
		}
		if(_target == BattleMenu.BattleMenuCursor.ATTACK_LEADER || _target == BattleMenu.BattleMenuCursor.ATTACK_REONEED) {
			List<Character> party = BattleEffect.m_party_ch;
			int max = GameCore.m_battle.memberMax;
			BattleLogic.BattleUnit[] unit_pl = GameCore.m_battle._unit_players;

			// Walks forward from i and stops at the first member that can_cursor_kuttukeru
			// accepts. When the target is ATTACK_REONEED it also skips members with _reoneed_flag.
			// If no member qualifies, the cursor keeps its old position.
			for(int index = i; index < max; index++) {
				if(!unit_pl[index].can_cursor_kuttukeru()) {
					continue;
				}
				//リオネの脱出通知カーソルは選択不可
				if(_target == BattleMenu.BattleMenuCursor.ATTACK_REONEED && unit_pl[index]._reoneed_flag) {
					continue;
				}

				// While either battle flag is set, the matching slot takes its size from a fixed
				// monsterSize entry and its position from get_enemy_pos, using the same offsets as
				// enemies.
				if (BattleWork.byuunei_btl_at_sky_flag == true && index == (int)e_Chara_Game.ERI) {
					sx = (int)BattleWork.monsterSize[258].x;
					sy = (int)BattleWork.monsterSize[258].y;
					offsetX = sx + 35;
					offsetY = sy + 5;
					Vector2 mob = BattleLogic.TinyMethods.get_enemy_pos(index);
					px = (int)(mob.x) - offsetX;
					py = (int)(mob.y) - offsetY;
					this.selectCursor.SetPos(px, py);
					break;
				}
				if(BattleWork.nahato_zyi_ga_battle_flag == true && index == 3) {
					sx = (int)BattleWork.monsterSize[282].x;
					sy = (int)BattleWork.monsterSize[282].y;
					offsetX = sx + 35;
					offsetY = sy + 5;
					Vector2 nahato = BattleLogic.TinyMethods.get_enemy_pos(index);
					px = (int)(nahato.x) - offsetX;
					py = (int)(nahato.y) - offsetY;
					this.selectCursor.SetPos(px, py);
					break;
				}	


				//パーティカーソルのオフセット
				sx = 16;
				sy = 24;
				offsetX = sx + 25;
				offsetY = sy + 10;

				px = party[index].m_x - offsetX;
				py = party[index].m_y - offsetY;
				this.selectCursor.SetPos(px, py);

				break;
			}
		}
	}

	/// <summary>
	/// 指定したボタンがタッチされた
	/// </summary>
	/// <param name="_cursor">タッチ時にカーソルを移動される</param>
	/// <param name="_commandName">移動先の座標の情報を取得</param>
	/// <param name="_touchName">タッチしたボタンのタッチ名</param>
	/// <param name="_menuScroll">移動する必要性があるときに補正する</param>
	/// <returns>入力されたか</returns>
	public bool CursorTouch(ref int _cursor, string[] _commandName, string _touchName, int _menuScroll) {
		if(_commandName.Length == 0) {
			return false;
		}
		// touchId is the visible position of the touched name, and adding _menuScroll turns it
		// into an absolute list index.
		int touchId = System.Array.IndexOf(_commandName, _touchName);
		if(touchId < 0) {
			return false;
		}

		// A touch on the entry already under the cursor returns true, so a second touch confirms.
		// A touch elsewhere only moves the cursor and returns false. For example, with cursor 2,
		// touching position 1 with scroll 3 sets cursor to 4 and returns false.
		if(touchId == _cursor) {
			if(0 < _menuScroll) {
				_cursor = touchId + _menuScroll;
			}
			return true;
		}

		_cursor = touchId + _menuScroll;
		return false;
	}

    /// <summary>
    /// Updates the cursor the same way as CursorTouch, but returns true for every touch that
    /// matches a name, whether or not the cursor moved.
    /// </summary>
    public bool CursorTouch2(ref int _cursor, string[] _commandName, string _touchName, int _menuScroll)
    {
        if (_commandName.Length == 0)
        {
            return false;
        }
        int touchId = System.Array.IndexOf(_commandName, _touchName);
        if (touchId < 0)
        {
            return false;
        }

        if (touchId == _cursor)
        {
            if (0 < _menuScroll)
            {
                _cursor = touchId + _menuScroll;
            }
        }
        else {
            _cursor = touchId + _menuScroll;
        }

        return true;
    }

	/// <summary>
	/// カーソル移動(キー入力)
	/// </summary>
	/// <param name="_cursor">カーソルが必要である変数</param>
	/// <param name="_input">入力されたキー
	///		<item>Keyboard.UP = 1</item>
	///		<item>Keyboard.RIGHT = 4</item>
	///		<item>Keyboard.DOWN = 2</item>
	///		<item>Keyboard.LEFT = 8</item>
	/// </param>
	/// <param name="_width">横長さ</param>
	/// <param name="_length">要素数</param>
	/// <returns></returns>
	public bool CursorInput(ref int cursor, int input, int width, int length) {
		// Treats the items as a grid of width columns filled row by row, with a possibly short
		// last row. Every edge wraps to the opposite side.
		if(length == 0) {
			return false;
		}
		bool outside = true;

		// 横の要素数が一列の場合はそのまま両端
		if(width > length) {
			width = length;
		}

		// heightMax first counts full rows, then gains one more when a partial last row exists.
		int heightMax = length / width;
		//それだけの行数が必要であるかどうかを取得
		int _line = heightMax;
		heightMax += length % width > 0 ? 1 : 0;		


		//現状のｘと横の位置と縦の数をセット
		int x = cursor % width;
		int y = cursor / width;

		// With length 5 and width 3: heightMax is 2 and wx is 3 - (3 * 2 - 5) = 2 items in the
		// last row.
		int wx = width - (width * heightMax - length);		// 端にいる場合の横長

		bool isMove = false; // 移動判定

		if(input == BattleMenu.BattleMenuCursor.UP) {
			// When width equals length the grid has a single row, so vertical keys do nothing and
			// return false.
			if(width == length) {             // 一列
				return false;
			}
			isMove = true;
			y--;

			if(y < 0) {                         // 上
				if(outside) {                   // 上下左右の端は端同士
					y = heightMax - 1;
				} else {                        // 上下左右の端の場合は何も無し
					y = 0;
					isMove = false;
				}
			}
			// A column missing from the short last row steps up once more. With length 5 and width
			// 3, cursor 2 (x 2, y 0) wraps to y 1, finds slot 5 empty and ends on y 0, so cursor
			// stays 2 but the call still returns true.
			if(y * width + x >= length) {
				y--;
			}
		}else if(input == BattleMenu.BattleMenuCursor.LEFT) {
			if(width <= 1) {                  //一行
				return false;
			}
			isMove = true;

			// LEFT increases x here, while RIGHT below decreases it; from the last column LEFT
			// wraps to column 0.
			x++;

			if(x == width) {                    // 右
				if(outside) {                   // 上下左右の端は端同士
					x = 0;
				} else {                        // 上下左右の端の場合は何も無し
					x = width - 1;
					isMove = false;
				}
			}
			// Stepping past the items of a short row wraps to column 0: with length 5 and width 3,
			// cursor 4 goes to 3.
			if(y * width + x >= length) {
				if(outside) {                   // 上下左右の端は端同士
					x = 0;
				} else {                        // 上下左右の端の場合は何も無し
					x = wx - 1;
					isMove = false;
				}
			}




		}else if(input == BattleMenu.BattleMenuCursor.DOWN) {
			if(width == length) {               // 一列
				return false;
			}
			isMove = true;

			y++;
			if(y == heightMax) {              // 下
				if(outside) {                   // 上下左右の端は端同士
					y = 0;
				} else {                        // 上下左右の端の場合は何も無し
					y = heightMax - 1;
					isMove = false;
				}
			}
			// Moving down into an empty slot or past the bottom wraps to the top row. With length
			// 5 and width 3, cursor 4 goes to 1, and cursor 2, which has no slot below it, comes
			// back to 2.
			if(y * width + x >= length) {
				if(outside) {                   // 上下左右の端は端同士
					y = 0;
				} else {                        // 上下左右の端の場合は何も無し
					y--;
					isMove = false;
				}
			}


			
		}else if(input == BattleMenu.BattleMenuCursor.RIGHT) {
			if(width <= 1) {                        // 一行
				return false;
			}
			isMove = true;

			x--;

			if(x < 0) {                             // 左

				if(outside) {                       // 上下左右の端は端同士
					x = width - 1;
				} else {                            // 上下左右の端の場合は何も無し
					x = 0;
					isMove = false;
				}
			}

			// From column 0 of a short last row, RIGHT wraps to the last filled column: with
			// length 5 and width 3, cursor 3 goes to 4.
			if(y * width + x >= length) {
				x = wx - 1;
			}
		}




		if(isMove) {
			cursor = y * width + x;
		}


		return isMove;
	}

	/// <summary>
	/// カーソル移動(キャラクター)
	/// </summary>
	/// <param name="_cursor">カーソルが必要である変数</param>
	/// <param name="_inputKey">入力されたキー
	///		<item>Keyboard.UP = 1</item>
	///		<item>Keyboard.RIGHT = 4</item>
	///		<item>Keyboard.DOWN = 2</item>
	///		<item>Keyboard.LEFT = 8</item>
	/// </param>
	/// <param name="_itemCount">要素数</param>
	/// <param name="_cursorStick">カーソルに合わせるスティック</param>
	/// <returns></returns>
	public bool CharaCursorInput(ref int _cursor,int _inputKey,int _itemCount,int _cursorStick) {
		// The triple and double character sticks move over the characters from
		// GetCursorStickCharacter. Every other stick moves over the living monsters from
		// GetTouchableMonster.
		int click;

		//タッチをさせられる敵を全取得
		int[] touchableMonster = this.GetTouchableMonster(_cursorStick);

		//スティックに応じたキャラクタを取得
		int[] touchableCharacterList = this.menuCursor.GetCursorStickCharacter(_cursorStick);

		if(_itemCount == 0) {
			return false;
		}
		bool outside = true;			// 上下左右の端は端同士
		bool isCharacterMove = false;	// 移動判定

		//カーソルIDを選択状態へ
		if(_cursorStick == BattleMenu.BattleMenuCursor.ACTION_TRIPLE_STICK || _cursorStick == BattleMenu.BattleMenuCursor.DOUBLE_CHO_STICK) {
			// Cursor values are the ids stored in these lists, so click is the position of the
			// current id. An id not in the list starts from position 0.
			click = System.Array.IndexOf(touchableCharacterList, _cursor);
		}else {
			click = System.Array.IndexOf(touchableMonster, _cursor);
		}

		//カーソルが範囲外の場合⇒一番最初を指す
		if(click == -1) {
			click = 0;
		}

		// UP and LEFT step back and DOWN and RIGHT step forward, each wrapping at the ends. With
		// living monsters 0, 2 and 5 and cursor 5, DOWN gives 0 and UP gives 2.
		if(_inputKey == BattleMenu.BattleMenuCursor.UP || _inputKey == BattleMenu.BattleMenuCursor.LEFT) {
			isCharacterMove = true;
			click--;

			if(click < 0 && outside) {                        // 一番上
				if(_cursorStick == BattleMenu.BattleMenuCursor.ACTION_TRIPLE_STICK || _cursorStick == BattleMenu.BattleMenuCursor.DOUBLE_CHO_STICK) {
					click = touchableCharacterList.Length - 1;
				}else {
					click = touchableMonster.Length - 1;
				}
			}
		} else if(_inputKey == BattleMenu.BattleMenuCursor.DOWN || _inputKey == BattleMenu.BattleMenuCursor.RIGHT) {
			isCharacterMove = true;
			click++;

			if(_cursorStick == BattleMenu.BattleMenuCursor.ACTION_TRIPLE_STICK || _cursorStick == BattleMenu.BattleMenuCursor.DOUBLE_CHO_STICK) {
				if(click >= touchableCharacterList.Length) {
					if(outside) {
						click = 0;
					} else {
						click = click - 1;
						isCharacterMove = false;
					}
				}
			}else {
				if(click >= touchableMonster.Length) {
					if(outside) {
						click = 0;
					} else {
						click = click - 1;
						isCharacterMove = false;
					}
				}
			}
		}
		if(isCharacterMove) {
			if(_cursorStick == BattleMenu.BattleMenuCursor.ACTION_TRIPLE_STICK || _cursorStick == BattleMenu.BattleMenuCursor.DOUBLE_CHO_STICK) {
				_cursor = touchableCharacterList[click];
			}else {
				_cursor = touchableMonster[click];
			}
		}
		return isCharacterMove;
	}

	/// <summary>
	/// タッチ可能な敵を取得する
	/// </summary>
	/// <returns>The touchable monster.</returns>
	/// <param name="_cursorStick">カーソルに合わせるスティック</param>
	private int[] GetTouchableMonster(int _cursorStick) {
		List<int> touchableMonster = new List<int>();			// タッチ可能な敵
		List<MonsterGift> monsterList = BattleWork.monster_list;					   // モンスターリスト
		bool[] enemyList = BattleWork.is_enemy_live;				       	   // 敵の生存リスト


		// For this stick only living front-row enemies from find_forward_list_enemy are offered.
		// If none of them is alive, every living enemy is offered instead.
		if(_cursorStick == BattleMenu.BattleMenuCursor.FRONT_TRIPLE_TOP_STICK) {
			int[] front = GameCore.m_battle._enemy_mng.find_forward_list_enemy();		// 最前列の敵
			//最前列が倒れているか
			if(IsFrontLiveCheck(front)) {
				for(int i = 0;i < front.Length;i++) {
					if(enemyList[front[i]]) {
						touchableMonster.Add(front[i]);
					}
				}
				//もし前衛にだれもいないのなら、
				if(touchableMonster.Count == 0) {
					for(int i = 0;i < monsterList.Count;i++) {
						if(enemyList[i]) {
							touchableMonster.Add(i);
						}
					}
				}
			}else {
				for(int i = 0; i < monsterList.Count; i++) {
					if(enemyList[i]) {
						touchableMonster.Add(i);
					}
				}
			}
		} else {
			for(int i = 0; i < monsterList.Count; i++) {
				if(enemyList[i]) {
					touchableMonster.Add(i);
				}
			}
		}
		// Indexes come out in monster_list order, and CharaCursorInput steps through them in that
		// order for next and previous.
		return touchableMonster.ToArray();
	}

	/// <summary>
	/// 最前列が倒れているかどうかをチェックする
	/// trueで倒れてない
	/// </summary>
	/// <returns><c>true</c>, if live check was ised, <c>false</c> otherwise.</returns>
	/// <param name="_array">Array.</param>
	private bool IsFrontLiveCheck(int[] _array) {
		bool[] isLive = BattleWork.is_enemy_live;
		int[] enemeyFront = _array;
		// Returns true as soon as any listed index is alive; an empty array gives false.
		for(int i = 0; i < enemeyFront.Length; i++) {
			if(isLive[enemeyFront[i]]) {
				return true;
			}
		}
		return false;
	}
}
