/*
 * Registers rectangular touch areas over battle targets through InputManager and can paint the
 * same areas for debugging. AddTouchMonster covers living enemies, while AddTouchParty and
 * AddTouchPartyNotLeonid cover party slots. Each of these three stores a DebugTouchType, which
 * DebugTouchDraw later reads to redraw matching rectangles with GS.FillRect, so the debug view
 * follows the last of these calls. Touch names come from the caller's array, and the Remove
 * methods take the same names to unregister them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleLogic;

namespace BattleMenu
{
	public class BattleMenuTouch
	{
		/// <summary>
		/// Only used to read the cursor stick array length for the current formation, which bounds
		/// the party loops.
		/// </summary>
		private BattleMenuCursor menuCursor;

		/// <summary>
		/// Set by the monster and party Add methods; None, the default parameter, makes
		/// DebugTouchDraw draw nothing.
		/// </summary>
		private DebugTouchType debugTouchType;

		public BattleMenuTouch()
		{
			this.menuCursor = new BattleMenuCursor();
		}

		public void Release()
		{
			this.menuCursor.Release();
			// Once this is released, the party Add methods cannot run, because they read
			// menuCursor.
			this.menuCursor = null;
		}

		public bool IsTouch(string touchName, string[] array)
		{
			// Linear search with Enumerable.Contains; returns false for a name not in the array.
			return array.Contains(touchName);
		}

		public void AddTouchCommand(string[] array, int elem)
		{
			// elem may be smaller than array.Length, so only the first entries are registered.
			// Each rect is 200 by 30 at x 200, stacked 40 apart from y 125, so entry 2 starts at y
			// 205.
			for (int i = 0; i < elem; i++)
			{
				InputManager.add_touch_rect2(200, 125 + 40 * i, 200, 30, array[i], true, true, 0);
			}
		}

		public void RemoveTouchCommand(string[] array)
		{
			for (int i = 0; i < array.Length; i++)
			{
				InputManager.remove_touch_rect(array[i]);
			}
		}

		public void RemoveTouchCharacter(string[] array)
		{
			foreach (string item in array)
			{
				InputManager.remove_touch_rect(item);
			}
		}


		/// <summary>
		/// With stickId 0 and a living forward row, only forward enemies are targeted, by the
		/// indices from find_forward_list_enemy; otherwise every monster_list slot is considered.
		/// Dead enemies get no rect. targetCount is set, not incremented, to the candidate count
		/// whenever at least one rect is added, and is left unchanged when none is.
		/// </summary>
		public void AddTouchMonster(ref int targetCount, int stickId, string[] array, DebugTouchType debType = DebugTouchType.None)
		{
			debugTouchType = debType;
			List<MonsterGift> monsterList = BattleWork.monster_list;

			int fwdVtmp = 0;
			int[] fwdMonList = GameCore.m_battle._enemy_mng.find_forward_list_enemy();
			bool[] isEnemyLive = BattleWork.is_enemy_live;
			// stickId is only compared with 0; any other value takes the all-monster path.
			if (stickId == 0)
			{
				if (BattleWork.IsForwardMonsterLive(fwdMonList))
				{
					// fwdVtmp bounds the loops below: the forward list length in this case, the
					// full monster count otherwise.
					fwdVtmp = fwdMonList.Length;
				}
				else
				{
					fwdVtmp = monsterList.Count;
				}
			}
			else
			{
				fwdVtmp = monsterList.Count;
			}

			// These arrays are indexed by loop position, so the candidate count must stay at or
			// below 10.
			int[] monsterIds = new int[10];
			int[] posX = new int[10];
			int[] posY = new int[10];
			int[] widths = new int[10];
			int[] heights = new int[10];

			if (stickId == 0)
			{
				if (BattleWork.IsForwardMonsterLive(fwdMonList))
				{
					int i = 0;
					while (i < fwdVtmp)
					{
						// Liveness and the touch name are looked up by the monster index
						// fwdMonList[i], while the scratch arrays use the loop position i.
						if (isEnemyLive[fwdMonList[i]])
						{
							monsterIds[i] = monsterList[fwdMonList[i]]._id;
							Vector2 enemy_pos = BattleLogic.TinyMethods.get_enemy_pos(fwdMonList[i]);
							posX[i] = (int)enemy_pos.x;
							posY[i] = (int)enemy_pos.y;
							Vector2[] monsterSize = BattleWork.monsterSize;
							// Size is keyed by the monster's _id, not its slot, then scaled; for
							// example, a 40 by 60 entry with scale 2 gives an 80 by 120 rect.
							widths[i] = (int)(monsterSize[monsterIds[i]].x * Monster.SCALE_X);
							heights[i] = (int)(monsterSize[monsterIds[i]].y * Monster.SCALE_Y);
							// The enemy position becomes the rect's bottom centre: pos (300, 400)
							// with an 80 by 120 size gives a rect origin of (260, 280).
							InputManager.add_touch_rect(posX[i] - widths[i] / 2, posY[i] - heights[i], widths[i], heights[i], array[fwdMonList[i]], true, true, 0);
							targetCount = fwdVtmp;
						}
						i++;
					}
				}
				else
				{
					for (int i = 0; i < fwdVtmp; i++)
					{
						if (isEnemyLive[i])
						{
							monsterIds[i] = monsterList[i]._id;
							Vector2 enemy_pos2 = BattleLogic.TinyMethods.get_enemy_pos(i);
							posX[i] = (int)enemy_pos2.x;
							posY[i] = (int)enemy_pos2.y;
							Vector2[] monsterSize2 = BattleWork.monsterSize;
							widths[i] = (int)(monsterSize2[monsterIds[i]].x * Monster.SCALE_X);
							heights[i] = (int)(monsterSize2[monsterIds[i]].y * Monster.SCALE_Y);
							InputManager.add_touch_rect(posX[i] - widths[i] / 2, posY[i] - heights[i], widths[i], heights[i], array[i], true, true, 0);
							targetCount = fwdVtmp;
						}
					} // for
				} // else 
			}
			else
			{
				for (int i = 0; i < fwdVtmp; i++)
				{
					if (isEnemyLive[i])
					{
						monsterIds[i] = monsterList[i]._id;
						Vector2 enemy_pos4 = BattleLogic.TinyMethods.get_enemy_pos(i);
						posX[i] = (int)enemy_pos4.x;
						posY[i] = (int)enemy_pos4.y;
						Vector2[] monsterSize4 = BattleWork.monsterSize;
						widths[i] = (int)(monsterSize4[monsterIds[i]].x * Monster.SCALE_X);
						heights[i] = (int)(monsterSize4[monsterIds[i]].y * Monster.SCALE_Y);
						InputManager.add_touch_rect(posX[i] - widths[i] / 2, posY[i] - heights[i], widths[i], heights[i], array[i], true, true, 0);
						targetCount = fwdVtmp;
					}
				}
			}
		}

		/// <summary>
		/// Builds party touch rects for slots up to the formation's cursor stick array length.
		/// Units whose can_cursor_kuttukeru is false are skipped, and targetCount is incremented
		/// for each rect added. When every joined unit fails that check, only the acting
		/// character's slot gets a rect, and targetCount is left unchanged.
		/// </summary>
		public void AddTouchParty(ref int targetCount, string[] array, DebugTouchType debType = DebugTouchType.None)
		{
			debugTouchType = debType;
			List<Character> partyList = BattleEffect.m_party_ch;
			BattleLogic.BattleUnit[] units = GameCore.m_battle._unit_players;
			int formation = GameCore.m_partyWork._formation;
			int length = this.menuCursor.GetCursorStickArray(formation).Length;
			int width = 16;
			int height = 24;
			// Party rect origin is 11 left of and 45 above the character position; for example,
			// m_x 100 and m_y 200 give (89, 155).
			int partyw = width - 5;
			int partyh = height * 2 -3;
			int actorIndex = 0;

			// actorIndex is _sarah_cmd.actCharaNum under sarah_commander_flag, _cmd.actCharNum
			// when commander_flag is clear, and otherwise slot 0.
			if (BattleWork.sarah_commander_flag)
			{
				actorIndex = GameCore.m_battle._sarah_cmd.actCharaNum;
			}
			else if(!BattleWork.commander_flag)
			{
				actorIndex = GameCore.m_battle._cmd.actCharNum;
			}

			// True when no unit with _is_not_join_flag clear passes can_cursor_kuttukeru, and also
			// when no such unit exists, since All on an empty sequence returns true.
			var killedCount = units.Where(a => !a._is_not_join_flag).All(a => !a.can_cursor_kuttukeru());

			if (killedCount)
			{
				InputManager.add_touch_rect(partyList[actorIndex].m_x - partyw, partyList[actorIndex].m_y - partyh, (int)((float)width * Character.SCALE_X), (int)((float)height * Character.SCALE_Y), array[actorIndex], true, true, 0);
				return;
			}

			for (int i = 0; i < length; i++)
			{
				if (!units[i].can_cursor_kuttukeru())
				{
					continue;
				}

				// Under byuunei_btl_at_sky_flag slot 1, and under nahato_zyi_ga_battle_flag slot
				// 3, the rect comes from get_enemy_pos and monsterSize entry 258 or 282 instead of
				// the character sprite.
				if (BattleWork.byuunei_btl_at_sky_flag && i == 1)
				{
					// The monster size is held in separate locals, so later slots keep the
					// character width and height.
					int skyWidth = (int)(BattleWork.monsterSize[258].x * Monster.SCALE_X);
					int skyHeight = (int)(BattleWork.monsterSize[258].y * Monster.SCALE_Y);
					Vector2 enemy_pos = BattleLogic.TinyMethods.get_enemy_pos(i);
					int x = (int)enemy_pos.x;
					int y = (int)enemy_pos.y;
					InputManager.add_touch_rect(x - skyWidth / 2, y - skyHeight, skyWidth, skyHeight, array[i], true, true, 0);
				}
				else if (BattleWork.nahato_zyi_ga_battle_flag && i == 3)
				{
					int tankWidth = (int)(BattleWork.monsterSize[282].x * Monster.SCALE_X);
					int tankHeight = (int)(BattleWork.monsterSize[282].y * Monster.SCALE_Y);
					Vector2 enemy_pos2 = BattleLogic.TinyMethods.get_enemy_pos(i);
					int x2 = (int)enemy_pos2.x;
					int y2 = (int)enemy_pos2.y;
					InputManager.add_touch_rect(x2 - tankWidth / 2, y2 - tankHeight, tankWidth, tankHeight, array[i], true, true, 0);
				}
				else
				{
					// Width and height are 16 and 24, scaled by Character.SCALE_X and SCALE_Y and
					// truncated to int.
					InputManager.add_touch_rect(partyList[i].m_x - partyw, partyList[i].m_y - partyh, (int)((float)width * Character.SCALE_X), (int)((float)height * Character.SCALE_Y), array[i], true, true, 0);
				}

				targetCount++;
			}
		}

		/// <summary>
		/// Same slot rules as AddTouchParty, but without the fallback for when no unit is
		/// available, and units with _reoneed_flag set are also skipped. targetCount therefore
		/// stays unchanged when nothing qualifies.
		/// </summary>
		public void AddTouchPartyNotLeonid(ref int targetCount, string[] array, DebugTouchType debType = DebugTouchType.None)
		{
			debugTouchType = debType;
			List<Character> partyList = BattleEffect.m_party_ch;
			BattleLogic.BattleUnit[] units = GameCore.m_battle._unit_players;
			int formation = GameCore.m_partyWork._formation;
			int length = menuCursor.GetCursorStickArray(formation).Length;
			int width = 16;
			int height = 24;
			int partyW = width - 5;
			int partyH = height * 2 - 3;

			for (int i = 0; i < length; i++)
			{
				if (!units[i].can_cursor_kuttukeru())
				{
					continue;
				}

				if (units[i]._reoneed_flag)
				{
					continue;
				}

				if (BattleWork.byuunei_btl_at_sky_flag && i == 1)
				{
					int skyWidth = (int)(BattleWork.monsterSize[258].x * Monster.SCALE_X);
					int skyHeight = (int)(BattleWork.monsterSize[258].y * Monster.SCALE_Y);

					Vector2 enemy_pos = BattleLogic.TinyMethods.get_enemy_pos(i);
					int x = (int)enemy_pos.x;
					int y = (int)enemy_pos.y;
					InputManager.add_touch_rect(x - skyWidth / 2, y - skyHeight, skyWidth, skyHeight, array[i], true, true, 0);
				}
				else if (BattleWork.nahato_zyi_ga_battle_flag && i == 3)
				{
					int tankWidth = (int)(BattleWork.monsterSize[282].x * Monster.SCALE_X);
					int tankHeight = (int)(BattleWork.monsterSize[282].y * Monster.SCALE_Y);

					Vector2 enemy_pos2 = BattleLogic.TinyMethods.get_enemy_pos(i);
					int x2 = (int)enemy_pos2.x;
					int y2 = (int)enemy_pos2.y;
					InputManager.add_touch_rect(x2 - tankWidth / 2, y2 - tankHeight, tankWidth, tankHeight, array[i], true, true, 0);
				}
				else
				{
					InputManager.add_touch_rect(partyList[i].m_x - partyW, partyList[i].m_y - partyH, (int)((float)width * Character.SCALE_X), (int)((float)height * Character.SCALE_Y), array[i], true, true, 0);
				}

				targetCount++;
			}
		}

		/// <summary>
		/// Paints the rects that the last monster or party Add call would register. They are
		/// recomputed from current battle state, so they match positions and liveness at draw time.
		/// </summary>
		public void DebugTouchDraw()
		{
			int count = 0;
			List<MonsterGift> monsterList = BattleWork.monster_list;
			int[] find_forward_list_enemy = GameCore.m_battle._enemy_mng.find_forward_list_enemy();
			bool[] isEnemyLive = BattleWork.is_enemy_live;
			BattleLogic.BattleUnit[] enemyUnits = GameCore.m_battle._unit_enemys;
			int[] monsterIds = new int[10];
			int[] posX = new int[10];
			int[] posY = new int[10];
			int[] widths = new int[10];
			int[] heights = new int[10];

			switch (debugTouchType)
			{
				case DebugTouchType.FwdMonster:
					count = 0;
					if (BattleWork.IsForwardMonsterLive(find_forward_list_enemy))
					{
						count = find_forward_list_enemy.Length;
					}
					else
					{
						count = monsterList.Count;
					}

					if (BattleWork.IsForwardMonsterLive(find_forward_list_enemy))
					{
						for (int i = 0; i < count; i++)
						{
							if (isEnemyLive[find_forward_list_enemy[i]])
							{
								monsterIds[i] = monsterList[find_forward_list_enemy[i]]._id;
								Vector2 enemy_pos = BattleLogic.TinyMethods.get_enemy_pos(find_forward_list_enemy[i]);
								posX[i] = (int)enemy_pos.x;
								posY[i] = (int)enemy_pos.y;
								Vector2[] monsterSize = BattleWork.monsterSize;
								widths[i] = (int)(monsterSize[monsterIds[i]].x * Monster.SCALE_X);
								heights[i] = (int)(monsterSize[monsterIds[i]].y * Monster.SCALE_Y);
								GS.FillRect((float)(posX[i] - widths[i] / 2), (float)(posY[i] - heights[i]), 2651, (float)widths[i], (float)heights[i], Color.white);
							}
						}
					}
					else
					{
						for (int j = 0; j < count; j++)
						{
							if (isEnemyLive[j])
							{
								monsterIds[j] = monsterList[j]._id;
								Vector2 enemy_pos2 = BattleLogic.TinyMethods.get_enemy_pos(j);
								posX[j] = (int)enemy_pos2.x;
								posY[j] = (int)enemy_pos2.y;
								Vector2[] monsterSize2 = BattleWork.monsterSize;
								widths[j] = (int)(monsterSize2[monsterIds[j]].x * Monster.SCALE_X);
								heights[j] = (int)(monsterSize2[monsterIds[j]].y * Monster.SCALE_Y);
								GS.FillRect((float)(posX[j] - widths[j] / 2), (float)(posY[j] - heights[j]), 2651, (float)widths[j], (float)heights[j], Color.white);
							}
						}
					}
					break;
				case DebugTouchType.AllMonster:
					count = monsterList.Count;
					for (int k = 0; k < count; k++)
					{
						if (isEnemyLive[k])
						{
							monsterIds[k] = monsterList[k]._id;
							Vector2 enemy_pos3 = BattleLogic.TinyMethods.get_enemy_pos(k);
							posX[k] = (int)enemy_pos3.x;
							posY[k] = (int)enemy_pos3.y;
							Vector2[] monsterSize3 = BattleWork.monsterSize;
							widths[k] = (int)(monsterSize3[monsterIds[k]].x * Monster.SCALE_X);
							heights[k] = (int)(monsterSize3[monsterIds[k]].y * Monster.SCALE_Y);
							GS.FillRect((float)(posX[k] - widths[k] / 2), (float)(posY[k] - heights[k]), 2651, (float)widths[k], (float)heights[k], Color.white);
						}
					}
					break;
				case DebugTouchType.Party:
					List<Character> partyList = BattleEffect.m_party_ch;
					BattleLogic.BattleUnit[] playerUnits = GameCore.m_battle._unit_players;
					// Unlike AddTouchParty, this party loop is bounded by memberMax rather than
					// the formation's cursor stick array length.
					count = GameCore.m_battle.memberMax;
					int width = 16;
					int height = 24;
					int partyw = width - 5;
					int partyh = height * 2 - 3;
					int actorIndex = 0;

					if (BattleWork.sarah_commander_flag)
					{
						actorIndex = GameCore.m_battle._sarah_cmd.actCharaNum;
					}
					else if (!BattleWork.commander_flag)
					{
						actorIndex = GameCore.m_battle._cmd.actCharNum;
					}

					var killedCount = playerUnits.Where(a => !a._is_not_join_flag).All(a => !a.can_cursor_kuttukeru());

					// Same fallback as AddTouchParty: only the acting character's rect is drawn,
					// and the method returns immediately.
					if (killedCount)
					{
						GS.FillRect((float)(partyList[actorIndex].m_x - partyw), (float)(partyList[actorIndex].m_y - partyh), 2654, (float)((int)((float)width * Character.SCALE_X)), (float)((int)((float)height * Character.SCALE_Y)), Color.white);
						return;
					}

					for (int l = 0; l < count; l++)
					{
						if (!playerUnits[l].can_cursor_kuttukeru())
						{
							continue;
						}

						if (BattleWork.byuunei_btl_at_sky_flag && l == 1)
						{
							widths[l] = (int)(BattleWork.monsterSize[258].x * Monster.SCALE_X);
							heights[l] = (int)(BattleWork.monsterSize[258].y * Monster.SCALE_Y);
							Vector2 enemy_pos4 = BattleLogic.TinyMethods.get_enemy_pos(l);
							int x = (int)enemy_pos4.x;
							int y = (int)enemy_pos4.y;
							GS.FillRect((float)(x - widths[l] / 2), (float)(y - heights[l]), 2654, (float)widths[l], (float)heights[l], Color.white);
						}
						else if (BattleWork.nahato_zyi_ga_battle_flag && l == 3)
						{
							widths[l] = (int)(BattleWork.monsterSize[282].x * Monster.SCALE_X);
							heights[l] = (int)(BattleWork.monsterSize[282].y * Monster.SCALE_Y);
							Vector2 enemy_pos5 = BattleLogic.TinyMethods.get_enemy_pos(l);
							int x2 = (int)enemy_pos5.x;
							int y2 = (int)enemy_pos5.y;
							GS.FillRect((float)(x2 - widths[l] / 2), (float)(y2 - heights[l]), 2654, (float)widths[l], (float)heights[l], Color.white);
						}
						else
						{
							GS.FillRect((float)(partyList[l].m_x - partyw), (float)(partyList[l].m_y - partyh), 2654, (float)((int)((float)width * Character.SCALE_X)), (float)((int)((float)height * Character.SCALE_Y)), Color.white);
						}
					}
					break;
				default:
					break;
			}
		}

		public enum DebugTouchType
		{
			None,
			FwdMonster,
			AllMonster,
			Party
		}
	} // class BattleMenuTouch
}
