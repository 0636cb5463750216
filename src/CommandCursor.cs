/*
 * Positions and shows two battle-menu cursors, one for the command list and one for target
 * selection, and turns touch and directional input into cursor index changes. Init must run first,
 * because SetUp creates both CursorObject instances and the texture they share; Release destroys
 * them. Target placement reads live battle state from BattleWork, BattleEffect and GameCore to put
 * the select cursor beside an enemy sprite or a party character. CursorInput moves over a
 * row-major grid, while CharaCursorInput steps through a filtered list of enemy or character ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleLogic;
using Rewired;

public class CommandCursor
{
	/// <summary>
	/// Selector values for SetCursor and SetVisible; both methods ignore any other value.
	/// </summary>
	public const int CMD_CURSOR = 0;
	public const int SLT_CURSOR = 1;

	public CursorObject commandCursor;
	public CursorObject selectCursor;
	private Texture2D cursorTexture;
	private BattleMenu.BattleMenuCursor menuCursor;

	private void SetUp()
	{
		commandCursor = new CursorObject();
		selectCursor = new CursorObject();
		cursorTexture = Util.LoadTexture("menu/cursor/cursor_00.png", false);
		cursorTexture.wrapMode = TextureWrapMode.Clamp;
		menuCursor = new BattleMenu.BattleMenuCursor();
	}

	public void Init()
	{
		// In commander mode SetUp is skipped, so both cursor objects, the texture and menuCursor
		// stay null.
		if (GameCore.m_partyWork.Is_CommanderMode())
		{
			return;
		}
		SetUp();
		commandCursor.Init(cursorTexture);
		selectCursor.Init(cursorTexture);
	}

	public void Draw()
	{
		commandCursor.Draw();
		selectCursor.Draw();
	}

	public void Release()
	{
		Util.Destroy(cursorTexture);
		cursorTexture = null;
		commandCursor.Release();
		commandCursor = null;
		selectCursor.Release();
		selectCursor = null;
		menuCursor = null;
	}

	public void SetCursor(float px, float py, int _cursor)
	{
		if (_cursor == CMD_CURSOR)
		{
			commandCursor.SetPos(px, py);
		}
		else if (_cursor == SLT_CURSOR)
		{
			selectCursor.SetPos(px, py);
		}
	}

	public void SetVisible(bool _isVisible, int _cursor)
	{
		if (_cursor == CMD_CURSOR)
		{
			commandCursor.SetVisible(_isVisible);
		}
		else if (_cursor == SLT_CURSOR)
		{
			selectCursor.SetVisible(_isVisible);
		}
	}

	public void SetCursor(string[] _array, string _name)
	{
		commandCursor.SetVisible(true);
		int arrayIndex = Array.IndexOf(_array, _name);
		int posX = 163;
		// Rows are 40 apart starting at y 120, so index 2 gives y 200; a name not in the array
		// gives index -1 and y 80.
		int posY = 120 + arrayIndex * 40;
		commandCursor.SetPos(posX, posY);
	}

	public void SetTargetCursor(string[] _array, string _name, int _target = 1)
	{
		selectCursor.SetVisible(true);
		int posX, posY, _spriteSizeX;
		int _cursorOffsetX;
		int _cursorOffsetY;
		int _spriteSizeY = 0;
		int arrayIndex = Array.IndexOf(_array, _name);
		// _target 0 places the cursor on an enemy; 1 and 2 place it on party members, and 2 also
		// skips units whose _reoneed_flag is set.
		if (_target == 0)
		{
			List<MonsterGift> monsterList = BattleWork.monster_list;
			if (arrayIndex >= monsterList.Count)
			{
				arrayIndex = 0;
			}
			// Sprite size comes from the monster at the requested index, while the loop below
			// moves the position index forward to the first living enemy at or after it; if none
			// is alive, the index is kept.
			int monsterId = BattleWork.monster_list[arrayIndex]._id;
			for (int idx = arrayIndex; idx < monsterList.Count; ++idx)
			{
				if (BattleWork.is_enemy_live[idx])
				{
					arrayIndex = idx;
					break;
				}
			}
			_spriteSizeX = (int)BattleWork.monsterSize[monsterId].x;
			_spriteSizeY = (int)BattleWork.monsterSize[monsterId].y;
			// The cursor sits left of the enemy position by the sprite width plus 35 and above it
			// by the sprite height plus 5.
			_cursorOffsetX = _spriteSizeX + 35;
			_cursorOffsetY = _spriteSizeY + 5;
			Vector2 pos = TinyMethods.get_enemy_pos(arrayIndex);
			posX = (int)pos.x - _cursorOffsetX;
			posY = (int)pos.y - _cursorOffsetY;
			selectCursor.SetPos(posX, posY);
		}
		if ((_target == 1) ||
			(_target == 2))
		{
			List<Character> partyChara = BattleEffect.m_party_ch;
			BattleUnit[] battleUnits = GameCore.m_battle._unit_players;
			int formation = GameCore.m_partyWork._formation;
			int stickArray = menuCursor.GetCursorStickArray(formation).Length;
			var characters = battleUnits.Where(a => !a._is_not_join_flag);
			// When no joined unit passes can_cursor_kuttukeru and neither special battle flag is
			// set, the cursor goes straight to the requested party character without any search.
			if (characters.All(a => !a.can_cursor_kuttukeru()) == true
				&& BattleWork.nahato_zyi_ga_battle_flag == false
				&& BattleWork.byuunei_btl_at_sky_flag == false)
			{
				_spriteSizeX = 16;
				_spriteSizeY = 24;
				// Party sprites use a fixed 16 by 24 size, so the cursor lands 41 left of and 34
				// above the character position.
				_cursorOffsetX = _spriteSizeX + 25;
				_cursorOffsetY = _spriteSizeY + 10;
				posX = partyChara[arrayIndex].m_x - _cursorOffsetX;
				posY = partyChara[arrayIndex].m_y - _cursorOffsetY;
				selectCursor.SetPos(posX, posY);
				return;
			}
			// Searches from the requested index up to the length of the formation's stick array
			// for the first eligible unit; if none qualifies, the select cursor keeps its last
			// position.
			for (int idx = arrayIndex; idx < stickArray; ++idx)
			{
				if (battleUnits[idx].can_cursor_kuttukeru() == false)
				{
					continue;
				}
				if (_target == 2
					&& battleUnits[idx]._reoneed_flag == true)
				{
					continue;
				}
				if (stickArray <= idx)
				{
					idx = -1;
					continue;
				}
				// In these special battles, unit 1 here (or unit 3 below) is placed like an enemy,
				// using a fixed monsterSize entry and the enemy position at that index.
				if (BattleWork.byuunei_btl_at_sky_flag == true)
				{
					if (idx == 1)
					{
						_spriteSizeX = (int)BattleWork.monsterSize[258].x;
						_spriteSizeY = (int)BattleWork.monsterSize[258].y;
						_cursorOffsetX = _spriteSizeX + 35;
						_cursorOffsetY = _spriteSizeY + 5;
						Vector2 pos = TinyMethods.get_enemy_pos(idx);
						posX = (int)pos.x - _cursorOffsetX;
						posY = (int)pos.y - _cursorOffsetY;
						selectCursor.SetPos(posX, posY);
						break;
					}
				}
				if (BattleWork.nahato_zyi_ga_battle_flag == true)
				{
					if (idx == 3)
					{
						_spriteSizeX = (int)BattleWork.monsterSize[282].x;
						_spriteSizeY = (int)BattleWork.monsterSize[282].y;
						_cursorOffsetX = _spriteSizeX + 35;
						_cursorOffsetY = _spriteSizeY + 5;
						Vector2 pos = TinyMethods.get_enemy_pos(idx);
						posX = (int)pos.x - _cursorOffsetX;
						posY = (int)pos.y - _cursorOffsetY;
						selectCursor.SetPos(posX, posY);
						break;
					}
				}
				_spriteSizeX = 16;
				_spriteSizeY = 24;
				_cursorOffsetX = _spriteSizeX + 25;
				_cursorOffsetY = _spriteSizeY + 10;
				posX = partyChara[idx].m_x - _cursorOffsetX;
				posY = partyChara[idx].m_y - _cursorOffsetY;
				selectCursor.SetPos(posX, posY);
				break;
			}
		}
	}

	/// <summary>
	/// Returns true only when the touched name is already under the cursor, so a second touch acts
	/// as confirmation. A first touch moves the cursor to the touched index plus _menuScroll and
	/// returns false. An empty list or an absent name also returns false.
	/// </summary>
	public bool CursorTouch(ref int _cursor, string[] _commandName, string _touchName, int _menuScroll)
	{
		if (_commandName.Length == 0)
		{
			return false;
		}
		int index = Array.IndexOf(_commandName, _touchName);
		if (index < 0)
		{
			return false;
		}
		if (index == _cursor)
		{
			if (0 < _menuScroll)
			{
				_cursor = index + _menuScroll;
			}
			return true;
		}
		_cursor = index + _menuScroll;
		return false;
	}

	/// <summary>
	/// Treats the items as a row-major grid with width columns. Inputs 1 and 2 move one row back or
	/// forward, and 8 and 4 move one column forward or back, wrapping at the edges. Returns whether
	/// the cursor moved.
	/// </summary>
	public bool CursorInput(ref int cursor, int input, int width, int length)
	{
		if (length == 0)
		{
			return false;
		}
		bool isLoop = true;
		if (width > length)
		{
			width = length;
		}
		int height = length / width;
		int rHeight = height;
		// Height rounds up for a partial last row, and lastWidth counts the items in that row.
		// Example: length 7 and width 3 give height 3 and lastWidth 1.
		height += length % width > 0 ? 1 : 0;
		int x = cursor % width;
		int y = cursor / width;
		int lastWidth = width - (width * height - length);
		bool isMove = false;
		if (input == 1)
		{
			if (width == length)
			{
				return false;
			}
			isMove = true;
			y = y - 1;
			if (y < 0)
			{
				if (isLoop)
				{
					y = height - 1;
				}
				else
				{
					y = 0;
					isMove = false;
				}
			}
			// Landing on an empty cell of the short last row steps back one row. In the 7-item,
			// 3-wide grid, moving up from cursor 2 wraps y to 2; cell 8 is empty, so the cursor
			// ends at 5.
			if (y * width + x >= length)
			{
				y--;
			}
		}
		else if (input == 8)
		{
			if (width <= 1)
			{
				return false;
			}
			isMove = true;
			x = x + 1;
			if (x == width)
			{
				if (isLoop)
				{
					x = 0;
				}
				else
				{
					x = width - 1;
					isMove = false;
				}
			}
			if (y * width + x >= length)
			{
				if (isLoop)
				{
					x = 0;
				}
				else
				{
					x = lastWidth - 1;
					isMove = false;
				}
			}
		}
		else if (input == 2)
		{
			if (width == length)
			{
				return false;
			}
			isMove = true;
			y = y + 1;
			if (y == height)
			{
				if (isLoop)
				{
					y = 0;
				}
				else
				{
					y = height - 1;
					isMove = false;
				}
			}
			// Moving down into an empty cell wraps to the top row. From cursor 5 in the same grid,
			// cell 8 is empty, so the cursor goes to 2.
			if (y * width + x >= length)
			{
				if (isLoop)
				{
					y = 0;
				}
				else
				{
					y--;
					isMove = false;
				}
			}
		}
		else if (input == 4)
		{
			if (width <= 1)
			{
				return false;
			}
			isMove = true;
			x = x - 1;
			if (x < 0)
			{
				if (isLoop)
				{
					x = width - 1;
				}
				else
				{
					x = 0;
					isMove = false;
				}
			}
			// Wrapping left into the short last row snaps to its last item; with lastWidth 1,
			// cursor 6 stays at 6.
			if (y * width + x >= length)
			{
				x = lastWidth - 1;
			}
		}
		if (isMove == true)
		{
			cursor = y * width + x;
		}
		return isMove;
	}

	/// <summary>
	/// The cursor holds an id rather than a list position. For stick 3 or 7 the ids come from
	/// menuCursor's character array; otherwise they are the living enemies from
	/// GetTouchableMonster. The method looks up the id's position (0 if absent) and steps back on
	/// keys 1 and 8 or forward on 2 and 4, wrapping at either end. It then writes back the id at
	/// the new position. Example: with living ids [0, 2, 3], cursor 3 and key 2, the position
	/// becomes 3, wraps to 0, and the cursor becomes 0.
	/// </summary>
	public bool CharaCursorInput(ref int _cursor, int _inputKey, int _itemCount, int _cursorStick)
	{
		int[] touchableMonster = GetTouchableMonster(_cursorStick);
		int[] cursorStickCharacterArray = menuCursor.GetCursorStickCharacter(_cursorStick);
		if (_itemCount == 0)
		{
			return false;
		}
		bool isLoop = true;
		bool isMove = false;
		int arrayIndex;
		if (_cursorStick == 3 ||
			_cursorStick == 7)
		{
			arrayIndex = Array.IndexOf(cursorStickCharacterArray, _cursor);
		}
		else
		{
			arrayIndex = Array.IndexOf(touchableMonster, _cursor);
		}
		if (arrayIndex == -1)
		{
			arrayIndex = 0;
		}
		if (_inputKey == 1 ||
			_inputKey == 8)
		{
			isMove = true;
			arrayIndex = arrayIndex - 1;
			if (arrayIndex < 0 && isLoop == true)
			{
				if (_cursorStick == 3 ||
					_cursorStick == 7)
				{
					arrayIndex = cursorStickCharacterArray.Length - 1;
				}
				else
				{
					arrayIndex = touchableMonster.Length - 1;
				}
			}
		}
		else if (_inputKey == 2 ||
			_inputKey == 4)
		{
			isMove = true;
			arrayIndex = arrayIndex + 1;
			if (_cursorStick == 3 ||
				_cursorStick == 7)
			{
				if (arrayIndex >= cursorStickCharacterArray.Length)
				{
					if (isLoop)
					{
						arrayIndex = 0;
					}
					else
					{
						arrayIndex--;
						isMove = false;
					}
				}
			}
			else if (arrayIndex >= touchableMonster.Length)
			{
				if (isLoop)
				{
					arrayIndex = 0;
				}
				else
				{
					arrayIndex--;
					isMove = false;
				}
			}
		}
		if (isMove == true)
		{
			if (_cursorStick == 3 ||
			_cursorStick == 7)
			{
				_cursor = cursorStickCharacterArray[arrayIndex];
			}
			else
			{
				_cursor = touchableMonster[arrayIndex];
			}
		}
		return isMove;
	}

	/// <summary>
	/// Stick 0 limits the choice to living front-row enemies when at least one of them is alive. In
	/// every other case, including no living front-row enemy, the method returns each living enemy
	/// index in monster_list order.
	/// </summary>
	private int[] GetTouchableMonster(int _cursorStick)
	{
		List<int> monsterArray = new List<int>();
		List<MonsterGift> monsterList = BattleWork.monster_list;
		bool[] isEnemyLive = BattleWork.is_enemy_live;
		if (_cursorStick == 0)
		{
			int[] ears = GameCore.m_battle._enemy_mng.find_forward_list_enemy();
			if (IsFrontLiveCheck(ears))
			{
				for (int idx = 0; idx < ears.Length; ++idx)
				{
					if (isEnemyLive[ears[idx]] == false)
					{
						continue;
					}
					monsterArray.Add(ears[idx]);
				}
				if (monsterArray.Count == 0)
				{
					for (int idx = 0; idx < monsterList.Count; ++idx)
					{
						if (isEnemyLive[idx] == false)
						{
							continue;
						}
						monsterArray.Add(idx);
					}
				}
			}
			else
			{
				for (int idx = 0; idx < monsterList.Count; ++idx)
				{
					if (isEnemyLive[idx] == false)
					{
						continue;
					}
					monsterArray.Add(idx);
				}
			}
		}
		else
		{
			for (int idx = 0; idx < monsterList.Count; ++idx)
			{
				if (isEnemyLive[idx] == false)
				{
					continue;
				}
				monsterArray.Add(idx);
			}
		}
		return monsterArray.ToArray();
	}

	/// <summary>
	/// True as soon as any listed enemy index is alive; an empty array gives false.
	/// </summary>
	private bool IsFrontLiveCheck(int[] _array)
	{
		bool[] isEnemyLive = BattleWork.is_enemy_live;
		int[] ears = _array;
		for (int i = 0; i < ears.Length; i++)
		{
			if (isEnemyLive[ears[i]])
			{
				return true;
			}
		}
		return false;
	}
}
