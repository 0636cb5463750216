/*
 * Frame-driven battle cutscene effects for mass combat, each an IEffect whose UpdateBase runs once
 * per update and returns true while running and false when finished. Every class steps through an
 * integer m_proc state, spawns child effects through em.CreateEffect, and waits on them through
 * their isend flag or IsEffectEnd before advancing. They share the background and unit work arrays
 * reached through em, and the message system on GameCore.m_masscombat, which several steps poll
 * with IsMessageEnd. Classes that have an Initialize need it called before the first update,
 * because it sets the state and tables the steps read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MassCombat
{
	public partial class MCMain
	{
		private partial class EffectThrowStone : IEffect
		{
			/// <summary>
			/// Step 0 starts the map shake, fills every slot of m_rockTable with a FallingRock and
			/// schedules each one. Step 1 polls the rocks, then stops the shake and ends the
			/// effect.
			/// </summary>
			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
				{
					em.m_bg.StartMapShake();
					for (int i = 0; i < m_rockTable.Length; i++)
					{
						m_rockTable[i] = em.CreateEffect<FallingRock>();
					}
					// Delays build up from 20, so the eight rocks start at 24, 25, 30, 34, 35, 39,
					// 40 and 42.
					int delay = 20;
					delay += 4;
					m_rockTable[0].Initialize(480f, 220f, delay);
					delay++;
					m_rockTable[1].Initialize(450f, 450f, delay);
					delay += 5;
					m_rockTable[2].Initialize(540f, 300f, delay);
					delay += 4;
					m_rockTable[3].Initialize(390f, 300f, delay);
					delay++;
					m_rockTable[4].Initialize(600f, 450f, delay);
					delay += 4;
					m_rockTable[5].Initialize(440f, 180f, delay);
					delay++;
					m_rockTable[6].Initialize(530f, 250f, delay);
					delay += 2;
					m_rockTable[7].Initialize(510f, 440f, delay);
					// Plays once per effect, after all rocks are scheduled rather than per rock.
					MCMain.sound_efect1(E_TOUSEKI);
					m_proc++;
					break;
				}
				case 1:
				{
					// Finished rocks are recounted on each update. The shake stops only when the
					// count equals the table length, so a rock that never ends keeps the map
					// shaking.
					int endCount = 0;
					for (int j = 0; j < m_rockTable.Length; j++)
					{
						if (m_rockTable[j].isend)
						{
							endCount++;
						}
					}
					if (m_rockTable.Length == endCount)
					{
						em.m_bg.EndMapShake();
						return false;
					}
					break;
				}
				}
				return true;
			}
		}

		/// <summary>
		/// Moves the listed own units sideways to one shared screen column, the average x of the
		/// opposing units picked by GetEffectUnit, with an E_BAKU2 sound on each move.
		/// </summary>
		private class EffectExplodingUnitSet : IEffect
		{
			private List<int> m_myUnitIdList;
			private MC_my_work[] m_myUnitWork;
			private UnitMove[] m_effectTable;
			private bool m_isPlayer;
			/// <summary>
			/// 0 checks the list, 1 starts the moves, 2 waits for them.
			/// </summary>
			private int m_proc;

			public void Initialize(bool isPlayer, List<int> myUnitIdList)
			{
				m_isPlayer = isPlayer;
				m_myUnitIdList = myUnitIdList;
				m_myUnitWork = em.GetMyUnitWork(m_isPlayer);
				m_proc = 0;
			}

			protected override bool UpdateBase()
			{
				// While any UnitMove from step 1 is still running, the update returns early and
				// the switch is skipped. The table is cleared once all have ended.
				if (m_effectTable != null)
				{
					foreach (UnitMove unitMove in m_effectTable)
					{
						if (!unitMove.isend)
						{
							return true;
						}
					}
					m_effectTable = null;
				}
				switch (m_proc)
				{
				case 0:
					// A null or empty list ends the effect at once without creating anything.
					if (m_myUnitIdList == null || m_myUnitIdList.Count == 0)
					{
						return false;
					}
					m_proc++;
					// Falls through so the moves are created on the same update as the check.
					goto case 1;
				case 1:
				{
					List<int> targetIdList = new List<int>();
					// Fills targetIdList with ids from the opposing side, since the side flag is
					// negated. The second list is discarded.
					em.m_mc.GetEffectUnit(30, !m_isPlayer, targetIdList, new List<int>());
					MC_my_work[] yourUnitWork = em.GetYourUnitWork(m_isPlayer);
					int targetUx = 0;
					for (int j = 0; j < targetIdList.Count; j++)
					{
						int targetId = targetIdList[j];
						targetUx += yourUnitWork[targetId].ux;
					}
					// Integer average of the targets' ux, truncated. For example, 100, 120 and 140
					// give 360 / 3 = 120.
					targetUx /= targetIdList.Count;
					// Only the screen x is kept. Each unit keeps its own screen y below, so all
					// units line up on one vertical column.
					em.ConvertMcPosScreen(targetUx, 0, out var x, out var _);
					float moveX = x;
					float moveY = 0f;
					m_effectTable = new UnitMove[m_myUnitIdList.Count];
					for (int k = 0; k < m_myUnitIdList.Count; k++)
					{
						int myUnitId = m_myUnitIdList[k];
						em.CalcUnitScreenPos(myUnitId, m_isPlayer, out x, out var y);
						moveY = y;
						m_effectTable[k] = em.CreateEffect<UnitMove>();
						// Speed 10, plus a random integer from 0 to 15, because
						// UnityEngine.Random.Range excludes its upper bound for ints.
						m_effectTable[k].InitializeSpeed(myUnitId, moveX, moveY, 10f, m_isPlayer, UnityEngine.Random.Range(0, 16));
						m_effectTable[k].m_se = E_BAKU2;
					}
					m_proc++;
					break;
				}
				case 2:
					if (IsEffectEnd(m_effectTable))
					{
						return false;
					}
					break;
				}
				return true;
			}
		}

		/// <summary>
		/// Spawns one ObjExplosionUnit on each listed own unit and finishes when all of them end.
		/// An empty or null list ends the effect immediately.
		/// </summary>
		private class EffectExplodingUnitExplode : IEffect
		{
			private List<int> m_myUnitIdList;
			private MC_my_work[] m_myUnitWork;
			private ObjExplosionUnit[] m_effectTable;
			private bool m_isPlayer;
			private int m_proc;

			public void Initialize(bool isPlayer, List<int> myUnitIdList)
			{
				m_isPlayer = isPlayer;
				m_myUnitIdList = myUnitIdList;
				m_myUnitWork = em.GetMyUnitWork(m_isPlayer);
				m_proc = 0;
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
					if (m_myUnitIdList == null || m_myUnitIdList.Count == 0)
					{
						return false;
					}
					m_proc++;
					goto case 1;
				case 1:
					m_effectTable = new ObjExplosionUnit[m_myUnitIdList.Count];
					for (int i = 0; i < m_myUnitIdList.Count; i++)
					{
						m_effectTable[i] = em.CreateEffect<ObjExplosionUnit>();
						// The last argument is a random integer from 0 to 7.
						m_effectTable[i].Initialize(m_myUnitIdList[i], m_isPlayer, UnityEngine.Random.Range(0, 8));
					}
					m_proc++;
					break;
				case 2:
					if (IsEffectEnd(m_effectTable))
					{
						return false;
					}
					break;
				}
				return true;
			}
		}

		/// <summary>
		/// Waits m_delay updates, then waits for the current message to finish, opens the gate and
		/// ends once the background reports it open.
		/// </summary>
		private class EffectGateOpen : IEffect
		{
			private int m_proc;

			private int m_delay;

			private int m_time;

			/// <summary>
			/// A time of 0 or less makes step 1 use 24 instead.
			/// </summary>
			public void Initialize(int time = 0, int delay = 0)
			{
				m_proc = 0;
				m_delay = delay;
				m_time = time;
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
					// Pre-decrement means a delay of 0 proceeds on the first update. A delay of 3
					// breaks on three updates and proceeds on the fourth.
					if (--m_delay >= 0)
					{
						break;
					}
					m_proc++;
					goto case 1;
				case 1:
					if (GameCore.m_masscombat.IsMessageEnd())
					{
						if (m_time > 0)
						{
							em.m_bg.GateOpen(m_time);
						}
						else
						{
							em.m_bg.GateOpen(24);
						}
						m_proc++;
					}
					break;
				case 2:
					if (em.m_bg.IsGateOpen())
					{
						m_proc++;
						// Falls through so the effect ends on the same update the gate reports
						// open.
						goto case 3;
					}
					break;
				case 3:
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Gate scene in six steps: stop sounds and show message 76; after it closes, draw a marker
		/// on each alive player unit; move the player units right and open the gate; move the enemy
		/// units right; then end.
		/// </summary>
		private class EffectGateOpenEne : IEffect
		{
			private int m_proc;

			private int m_delay;

			private int m_time;

			private UnitMove[] m_unitMove;

			private ObjDrawOnUnit[] m_effectTable;

			public void Initialize(int time = 0, int delay = 0)
			{
				m_proc = 0;
				m_delay = delay;
				m_time = time;
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
					SoundManager.StopSE();
					// Step 1 waits for this message before doing anything else.
					GameCore.m_masscombat.StartMessage(76);
					m_proc++;
					break;
				case 1:
				{
					if (!GameCore.m_masscombat.IsMessageEnd())
					{
						break;
					}
					List<int> aliveUnitIdList = em.GetAliveUnitIdList(playerCheck: true);
					// Sized from the alive player units at this moment. Units that die later are
					// not re-checked.
					m_effectTable = new ObjDrawOnUnit[aliveUnitIdList.Count];
					for (int i = 0; i < aliveUnitIdList.Count; i++)
					{
						int myUnitId = aliveUnitIdList[i];
						m_effectTable[i] = em.CreateEffect<ObjDrawOnUnit>();
						m_effectTable[i].Initialize(myUnitId, 5, 2, isPlayer: true, Sys.Rand(0, 20));
					}
					sound_efect1(E_KONRAN);
					m_proc++;
					break;
				}
				case 2:
					if (IsEffectEnd(m_effectTable))
					{
						// The alive list is fetched again here rather than reusing the earlier
						// one.
						List<int> playerIdList = em.GetAliveUnitIdList(playerCheck: true);
						m_unitMove = new UnitMove[playerIdList.Count];
						for (int k = 0; k < m_unitMove.Length; k++)
						{
							int unitId = playerIdList[k];
							em.CalcUnitScreenPos(unitId, true, out var x, out var y);
							m_unitMove[k] = em.CreateEffect<UnitMove>();
							// Both sides move right, players by 140.8 screen units at speed 6 and
							// enemies by about 105.6 at speed 4.
							x += 140.8f;
							m_unitMove[k].InitializeSpeed(unitId, x, y, 6f, true, Sys.Rand(0, 20), false);
							m_unitMove[k].InitializeByMoveCount(15);
						}
						// The gate opens together with the player advance. Nothing waits for
						// IsGateOpen.
						em.m_bg.GateOpen(24);
						m_proc++;
					}
					break;
				case 3:
					if (IsEffectEnd(m_unitMove))
					{
						List<int> enemyIdList = em.GetAliveUnitIdList(playerCheck: false);
						m_unitMove = new UnitMove[enemyIdList.Count];
						for (int j = 0; j < m_unitMove.Length; j++)
						{
							int unitId = enemyIdList[j];
							em.CalcUnitScreenPos(unitId, false, out var x, out var y);
							m_unitMove[j] = em.CreateEffect<UnitMove>();
							x += 105.600006f;
							m_unitMove[j].InitializeSpeed(unitId, x, y, 4f, false, Sys.Rand(0, 20), true);
							m_unitMove[j].InitializeByMoveCount(15);
						}
						m_proc++;
					}
					break;
				case 4:
					if (IsEffectEnd(m_unitMove))
					{
						m_proc++;
					}
					break;
				case 5:
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Same rock-fall sequence as EffectThrowStone with the rocks placed further left. Delays
		/// run 24, 25, 30, 34, 36, 39, 41 and 44.
		/// </summary>
		private class EffectThrowStoneLeft : IEffect
		{
			private int m_proc;

			private FallingRock[] m_rockTable;

			/// <summary>
			/// Must run before the first update, because step 0 fills the eight slots allocated
			/// here.
			/// </summary>
			public void Initialize()
			{
				m_proc = 0;
				m_rockTable = new FallingRock[8];
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
				{
					em.m_bg.StartMapShake();
					for (int i = 0; i < m_rockTable.Length; i++)
					{
						m_rockTable[i] = em.CreateEffect<FallingRock>();
					}
					int delay = 20;
					delay += 4;
					m_rockTable[0].Initialize(256f, 224f, delay);
					delay++;
					m_rockTable[1].Initialize(278f, 450f, delay);
					delay += 5;
					m_rockTable[2].Initialize(300f, 320f, delay);
					delay += 4;
					m_rockTable[3].Initialize(340f, 416f, delay);
					delay += 2;
					m_rockTable[4].Initialize(256f, 352f, delay);
					delay += 3;
					m_rockTable[5].Initialize(340f, 172f, delay);
					delay += 2;
					m_rockTable[6].Initialize(380f, 271f, delay);
					delay += 3;
					m_rockTable[7].Initialize(330f, 416f, delay);
					MCMain.sound_efect1(E_TOUSEKI);
					m_proc++;
					break;
				}
				case 1:
				{
					int endCount = 0;
					for (int j = 0; j < m_rockTable.Length; j++)
					{
						if (m_rockTable[j].isend)
						{
							endCount++;
						}
					}
					// The shake stops only after all eight rocks report isend.
					if (m_rockTable.Length == endCount)
					{
						em.m_bg.EndMapShake();
						return false;
					}
					break;
				}
				}
				return true;
			}
		}

		/// <summary>
		/// Mirror of EffectThrowStoneLeft with the rocks placed further right. It uses the same
		/// delay steps, so rocks start at 24 through 44.
		/// </summary>
		private class EffectThrowStoneRight : IEffect
		{
			private int m_proc;

			private FallingRock[] m_rockTable;

			public void Initialize()
			{
				m_proc = 0;
				m_rockTable = new FallingRock[8];
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
				{
					em.m_bg.StartMapShake();
					for (int i = 0; i < m_rockTable.Length; i++)
					{
						m_rockTable[i] = em.CreateEffect<FallingRock>();
					}
					int delay = 20;
					delay += 4;
					m_rockTable[0].Initialize(596f, 256f, delay);
					delay++;
					m_rockTable[1].Initialize(564f, 424f, delay);
					delay += 5;
					m_rockTable[2].Initialize(721f, 320f, delay);
					delay += 4;
					m_rockTable[3].Initialize(667f, 404f, delay);
					delay += 2;
					m_rockTable[4].Initialize(630f, 320f, delay);
					delay += 3;
					m_rockTable[5].Initialize(605f, 224f, delay);
					delay += 2;
					m_rockTable[6].Initialize(649f, 320f, delay);
					delay += 3;
					m_rockTable[7].Initialize(721f, 404f, delay);
					MCMain.sound_efect1(E_TOUSEKI);
					m_proc++;
					break;
				}
				case 1:
				{
					int endCount = 0;
					for (int j = 0; j < m_rockTable.Length; j++)
					{
						if (m_rockTable[j].isend)
						{
							endCount++;
						}
					}
					// The shake stops only after all eight rocks report isend.
					if (m_rockTable.Length == endCount)
					{
						em.m_bg.EndMapShake();
						return false;
					}
					break;
				}
				}
				return true;
			}
		}

		/// <summary>
		/// Pulls the listed units back 32 screen units, then makes each jump toward a computed
		/// point in the opposing formation, halving its HP as it jumps.
		/// </summary>
		private class EffectDivisionStrategyFirstHalf : IEffect
		{
			private List<int> m_myUnitIdList;
			private MC_my_work[] m_myUnitWork;
			private UnitJump[] m_unitJump;
			private UnitMove[] m_unitMove;
			private bool m_isPlayer;
			private int m_proc;

			public void Initialize(bool isPlayer, List<int> myUnitIdList)
			{
				m_isPlayer = isPlayer;
				m_myUnitIdList = myUnitIdList;
				m_myUnitWork = em.GetMyUnitWork(m_isPlayer);
				m_proc = 0;
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
				{
					// A null or empty list ends the effect without moving anyone.
					if (m_myUnitIdList == null || m_myUnitIdList.Count == 0)
					{
						return false;
					}
					m_unitMove = new UnitMove[m_myUnitIdList.Count];
					for (int j = 0; j < m_unitMove.Length; j++)
					{
						int myUnitId = m_myUnitIdList[j];
						em.CalcUnitScreenPos(myUnitId, m_isPlayer, out var x, out var y);
						// Players step left and enemies step right, which is away from the
						// opposing side given the later target direction.
						if (m_isPlayer)
						{
							x -= 32f;
						}
						else
						{
							x += 32f;
						}
						m_unitMove[j] = em.CreateEffect<UnitMove>();
						m_unitMove[j].InitializeSpeed(myUnitId, x, y, 6f, m_isPlayer);
					}
					m_proc++;
					goto case 1;
				}
				case 1:
				{
					if (!IsEffectEnd(m_unitMove))
					{
						break;
					}
					int targetUx = 0;
					if (m_isPlayer)
					{
						// The target is the midpoint between the opposing side's first and last
						// row positions.
						targetUx = GameCore.m_masscombat.ene_retu_xy(0);
						targetUx += GameCore.m_masscombat.ene_retu_xy(GameCore.m_masscombat.ene_retu_cnt - 1);
						targetUx /= 2;
						// Under this flag combination the target is forced to 56.
						if (MCMain.id1 == 16 && GameCore.m_masscombat.bt_flg0[27] != 0)
						{
							targetUx = 56;
						}
						int frontUx = GameCore.m_masscombat.my_retu_xy(0);
						// Large groups land closer to their own front. With frontUx 200, targetUx
						// 100 and 30 units: offset 100, step 5, (30-25)=5, shift 25, giving 125.
						// Counts from 21 to 25 clamp to zero shift.
						if (m_myUnitIdList.Count > 20)
						{
							int offset = frontUx - targetUx;
							int step = offset / 20;
							offset = m_myUnitIdList.Count - 25;
							if (offset < 0)
							{
								offset = 0;
							}
							offset = step * offset;
							targetUx += offset;
						}
					}
					else
					{
						// The enemy version mirrors the player one, subtracting the shift instead
						// of adding it.
						targetUx = GameCore.m_masscombat.my_retu_xy(0);
						targetUx += GameCore.m_masscombat.my_retu_xy(GameCore.m_masscombat.my_retu_cnt - 1);
						targetUx /= 2;
						int frontUx = GameCore.m_masscombat.ene_retu_xy(0);
						if (m_myUnitIdList.Count > 20)
						{
							int offset = frontUx - targetUx;
							int step = offset / 20;
							offset = m_myUnitIdList.Count - 25;
							if (offset < 0)
							{
								offset = 0;
							}
							offset = step * offset;
							targetUx -= offset;
						}
					}
					// The chosen target is also stored on the shared combat state in PW_X1.
					GameCore.m_masscombat.PW_X1 = targetUx;
					em.ConvertMcPosScreen(targetUx, 0, out var x, out var _);
					float unitScreenX = x;
					float unitScreenY = 0f;
					m_unitJump = new UnitJump[m_myUnitIdList.Count];
					for (int k = 0; k < m_myUnitIdList.Count; k++)
					{
						int unitId = m_myUnitIdList[k];
						em.CalcUnitScreenPos(unitId, m_isPlayer, out x, out var y);
						unitScreenY = y;
						m_unitJump[k] = em.CreateEffect<UnitJump>();
						// Staggers the jumps: (k & 7) * 2 plus a random part. For example, k = 5
						// gives 10 plus the random part.
						int delay = ((k & 7) << 1) + Sys.Rand(0, 8);
						// Indices whose bits 0, 1, 3 and 4 are all clear (0, 4, 32, 36, ...) use
						// 180 instead of 220.
						if ((k & 0x1B) != 0)
						{
							m_unitJump[k].Initialize(unitId | 0x4700, m_isPlayer, 40, 220, unitScreenX, unitScreenY, 1, delay);
						}
						else
						{
							m_unitJump[k].Initialize(unitId | 0x4700, m_isPlayer, 40, 180, unitScreenX, unitScreenY, 1, delay);
						}
						MC_my_work unit = em.GetUnit(unitId, m_isPlayer);
						// HP is halved with integer division, so 7 becomes 3. A unit at 1 HP or
						// less is left as it is.
						if (unit.uhp >= 2)
						{
							unit.uhp /= 2;
						}
					}
					m_proc++;
					break;
				}
				case 2:
					if (IsEffectEnd(m_unitJump))
					{
						return false;
					}
					break;
				}
				return true;
			}
		}

		/// <summary>
		/// Takes the first own unit returned by GetEffectUnit(45) as the reference and marks every
		/// opposing unit that has neither flag bit set and stands past it in the direction of
		/// advance.
		/// </summary>
		private class EffectDivisionStrategyLatterHalf : IEffect
		{
			private bool m_isPlayer;
			private MC_my_work[] m_myUnitWork;
			private MC_my_work[] m_yourUnitWork;
			private IEffect[] m_effectTable;
			private int m_proc;

			public void Initialize(bool isPlayer)
			{
				m_isPlayer = isPlayer;
				em.GetUnitWork(m_isPlayer, out m_myUnitWork, out m_yourUnitWork);
				m_proc = 0;
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
				{
					List<int> effectIdList = new List<int>();
					em.m_mc.GetEffectUnit(45, m_isPlayer, effectIdList, new List<int>());
					MC_my_work baseUnit = m_myUnitWork[effectIdList[0]];
					List<int> targetIdList = new List<int>();
					for (int i = 0; i < m_yourUnitWork.Length; i++)
					{
						// Units with bit 0x80 or MC_FUKU_X set in uflg are skipped.
						if ((m_yourUnitWork[i].uflg & 0x80) <= 0 && (m_yourUnitWork[i].uflg & MC_FUKU_X) <= 0)
						{
							if (m_isPlayer)
							{
								// For the player side, targets have a larger ux than the base. For
								// the enemy side they have a smaller one.
								if (baseUnit.ux < m_yourUnitWork[i].ux)
								{
									targetIdList.Add(i);
								}
							}
							else if (baseUnit.ux > m_yourUnitWork[i].ux)
							{
								targetIdList.Add(i);
							}
						}
					}
					m_effectTable = new IEffect[targetIdList.Count];
					for (int j = 0; j < targetIdList.Count; j++)
					{
						int myUnitId = targetIdList[j];
						m_effectTable[j] = em.CreateEffect<ObjDrawOnUnit>();
						((ObjDrawOnUnit)m_effectTable[j]).Initialize(myUnitId, 7, 2, !m_isPlayer, j / 5);
					}
					// The sound plays only if at least one unit was marked. With no targets, the
					// table is empty and step 1 just waits on it.
					if (targetIdList.Count != 0)
					{
						sound_efect1(E_PDOWN);
					}
					m_proc++;
					break;
				}
				case 1:
					if (IsEffectEnd(m_effectTable))
					{
						return false;
					}
					break;
				}
				return true;
			}
		}

		/// <summary>
		/// Moves own unit 0 to just beside the opposing line, jumps three times, shows messages 130
		/// and 28, then issues CommandSet(4) for the other side.
		/// </summary>
		private class EffectDecoyStrategy : IEffect
		{
			private const int JUMP_COUNT_MAX = 3;

			private const int JUMP_DELAY = 10;

			private bool m_isPlayer;

			private MC_my_work[] m_myUnitWork;

			private UnitMove m_moveFunc;

			private float m_x;

			private float m_y;

			private float m_startX;

			private float m_startY;

			private float m_targetX;

			private float m_targetY;

			private int m_count;

			private int m_jumpCount;

			private int m_proc;

			/// <summary>
			/// Initialize sets this to 30.
			/// </summary>
			private int m_wait;

			public void Initialize(bool isPlayer)
			{
				m_isPlayer = isPlayer;
				m_myUnitWork = em.GetMyUnitWork(m_isPlayer);
				m_wait = 30;
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
					// Both conditions must clear: the message must be finished and m_wait must
					// have reached 0. m_wait keeps counting down even while the message is still
					// showing.
					if (!GameCore.m_masscombat.IsMessageEnd() || m_wait > 0)
					{
						m_wait--;
						break;
					}
					List<int> targetIdList = new List<int>();
					em.m_mc.GetEffectUnit(1, !m_isPlayer, targetIdList, new List<int>());
					MC_my_work[] yourUnitWork = em.GetYourUnitWork(m_isPlayer);
					// Starts from yourUnitWork[0].ux and scans entries from index 1 up to the
					// count of targetIdList. The player side keeps the largest ux and the enemy
					// side the smallest.
					int ux = yourUnitWork[0].ux;
					for (int i = 1; i < targetIdList.Count; i++)
					{
						if (m_isPlayer)
						{
							if (ux < yourUnitWork[i].ux)
							{
								ux = yourUnitWork[i].ux;
							}
						}
						else if (ux > yourUnitWork[i].ux)
						{
							ux = yourUnitWork[i].ux;
						}
					}
					em.ConvertMcPosScreen(ux, m_myUnitWork[0].uy, out m_targetX, out m_targetY);
					// Stops 32 screen units past that extreme in the side's forward direction.
					m_targetX += (m_isPlayer ? 32 : (-32));
					m_moveFunc = em.CreateEffect<UnitMove>();
					m_moveFunc.InitializeSpeed(0, m_targetX, m_targetY, 6f, m_isPlayer);
					m_proc++;
					break;
				case 1:
					if (m_moveFunc.isend)
					{
						// Start and target are set to the same point, so each jump lands where it
						// began.
						m_x = m_startX = m_targetX;
						m_y = m_startY = m_targetY;
						m_proc++;
						goto case 2;
					}
					break;
				case 2:
					// The literals 10 and 3 match JUMP_DELAY and JUMP_COUNT_MAX. The
					// post-increment fires when m_count was 10, so each jump follows 11 updates of
					// waiting. After the third landing, control goes straight to the messages.
					if (m_count++ == 10)
					{
						m_count = 0;
						m_proc = 3;
						if (m_jumpCount == 3)
						{
							m_proc = 4;
							goto case 4;
						}
						sound_efect1(E_SPD);
					}
					break;
				case 3:
				{
					bool isLanded = FuncJump(12, E_STR, ref m_count, ref m_x, ref m_y, m_startX, m_startY, m_targetX, m_targetY, out var posX, out var posY);
					em.ConvertScreenPosMc(posX, posY, out var mcX, out var mcY);
					// The jump's screen position is converted back into combat coordinates and
					// written to unit 0 on each update.
					m_myUnitWork[0].ux = mcX;
					m_myUnitWork[0].uy = mcY;
					if (m_count % 4 == 0)
					{
						// Flips the facing every 4 counts in the air. It is restored to m_isPlayer
						// on landing.
						m_myUnitWork[0].anim_lr = !m_myUnitWork[0].anim_lr;
					}
					if (isLanded)
					{
						m_count = 0;
						m_jumpCount++;
						// Drops back to step 2 to wait before the next jump.
						m_proc--;
						m_myUnitWork[0].anim_lr = m_isPlayer;
						goto case 2;
					}
					break;
				}
				case 4:
					GameCore.m_masscombat.StartMessage(130);
					m_proc++;
					break;
				case 5:
					if (GameCore.m_masscombat.IsMessageEnd())
					{
						GameCore.m_masscombat.StartMessage(28);
						m_proc++;
					}
					break;
				case 6:
					if (GameCore.m_masscombat.IsMessageEnd())
					{
						GameCore.m_masscombat.CommandSet(4, !m_isPlayer);
						return false;
					}
					break;
				}
				return true;
			}
		}

		/// <summary>
		/// Throws torches from own units at the opposing front units, two updates apart, then
		/// covers each listed opposing unit with smoke and ends once all of it finishes.
		/// </summary>
		private class EffectSmokeAttack : IEffect
		{
			private int m_proc;

			private bool m_isPlayer;

			private List<int> m_myUnitIdList;

			private List<int> m_yourUnitIdList;

			private List<int> m_frontUnitIdList = new List<int>();

			private IEffect[] m_effectTable;

			private int m_effectNum;

			private MC_my_work[] m_myUnitWork;

			private int m_throwCountMax;

			private int m_throwCount;

			private int m_wait;

			/// <summary>
			/// The passed lists are stored by reference. An empty one gets id 0 added, which
			/// changes the caller's list too.
			/// </summary>
			public void Initialize(bool isPlayer, List<int> myUnitIdList, List<int> yourUnitIdList)
			{
				m_myUnitIdList = myUnitIdList;
				m_yourUnitIdList = yourUnitIdList;
				GameCore.m_masscombat.effec_chois_PNR(!isPlayer, 0, 1, m_frontUnitIdList);
				if (m_frontUnitIdList.Count == 0)
				{
					m_frontUnitIdList.Add(0);
				}
				if (m_myUnitIdList.Count == 0)
				{
					m_myUnitIdList.Add(0);
				}
				if (m_yourUnitIdList.Count == 0)
				{
					m_yourUnitIdList.Add(0);
				}
				m_isPlayer = isPlayer;
				m_throwCount = 0;
				// Two throws per own unit, capped at 40. For example, 7 units give 14 throws and
				// 25 units give 40.
				m_throwCountMax = Mathf.Min(m_myUnitIdList.Count * 2, 40);
				// A wait of 1 makes the first throw happen on the first update.
				m_wait = 1;
				m_proc = 0;
				m_effectTable = new IEffect[E_STR];
				if (isPlayer)
				{
					m_myUnitWork = em.m_myUnit;
				}
				else
				{
					m_myUnitWork = em.m_eneUnit;
				}
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
					if (--m_wait == 0)
					{
						// The sound is restarted only on even throws, and the oldest E_KEMURI2
						// instance is stopped first.
						if ((m_throwCount & 1) == 0)
						{
							SoundManager.StopOldestSE(Sound.getSeName(2, E_KEMURI2));
							sound_efect1(80);
						}
						m_wait = 2;
						int throwerIndex = Sys.Rand(0, m_myUnitIdList.Count - 1);
						int targetIndex = Sys.Rand(0, m_frontUnitIdList.Count - 1);
						m_effectTable[m_effectNum] = em.CreateEffect<ObjThrowTorchUnit>();
						((ObjThrowTorchUnit)m_effectTable[m_effectNum]).Initialize(m_myUnitIdList[throwerIndex], m_frontUnitIdList[targetIndex], true);
						// m_effectNum counts from 0 and only rises, up to m_throwCountMax entries.
						m_effectNum++;
						m_throwCount++;
						if (m_throwCount >= m_throwCountMax)
						{
							m_proc++;
						}
					}
					break;
				case 1:
					if (IsEffectEnd(m_effectTable))
					{
						m_proc++;
					}
					break;
				case 2:
					sound_efect1(E_KEMURI2);
					for (int i = 0; i < m_yourUnitIdList.Count; i++)
					{
						// Smoke effects reuse the table from index 0, overwriting the finished
						// torch entries.
						m_effectTable[i] = em.CreateEffect<ObjSmoke>();
						((ObjSmoke)m_effectTable[i]).Initialize(m_yourUnitIdList[i], !m_isPlayer, i);
					}
					m_proc++;
					break;
				case 3:
					if (IsEffectEnd(m_effectTable))
					{
						SoundManager.StopSE();
						return false;
					}
					break;
				}
				return true;
			}
		}

		/// <summary>
		/// Weather sequence: darken the screen, slide a cloud in from the right, drop rain in
		/// columns, mark about a third of each side's alive units, wait for the rain, slide the
		/// cloud out and fade back.
		/// </summary>
		private class EffectRains : IEffect
		{
			private const int DARK_COUNT = 10;

			private const int CLOUD_MOVE_COUNT = 50;

			private int m_proc;

			private int m_count;

			private bool m_isPlayer;

			private ObjColorDisplay m_colorDisplay;

			private ObjRain[] m_rains;

			private ObjDrawOnUnit[] m_pyokos;

			private Texture2D m_texureCloud;

			private GS.Sprite m_spriteCloud;

			private float m_cloudX;

			private float m_cloudY;

			private bool m_isCloud;

			/// <summary>
			/// Loads the cloud texture and sprite, which Release frees. The sprite is drawn only
			/// while m_isCloud is true.
			/// </summary>
			public void Initialize(bool isPlayer)
			{
				m_proc = 0;
				m_count = 0;
				m_isPlayer = isPlayer;
				m_texureCloud = Util.LoadTexture("combat/cmb_cloud.png");
				m_texureCloud.wrapMode = TextureWrapMode.Clamp;
				m_spriteCloud = new GS.Sprite();
				m_spriteCloud.SetFlip(1);
				m_spriteCloud.SetPriority(2920);
				m_spriteCloud.SetTexture(m_texureCloud);
				m_spriteCloud.SetAlpha(200);
				m_isCloud = false;
			}

			public override void Release()
			{
				if (m_texureCloud != null)
				{
					Util.Destroy(m_texureCloud);
				}
				if (m_spriteCloud != null)
				{
					m_spriteCloud.Term();
				}
			}

			protected override bool UpdateBase()
			{
				switch (m_proc)
				{
				case 0:
					m_colorDisplay = em.CreateEffect<ObjColorDisplay>();
					m_colorDisplay.Initialize();
					m_proc++;
					sound_efect1(E_AME);
					break;
				case 1:
					if (++m_count > 10)
					{
						m_proc++;
						m_count = 0;
						goto case 2;
					}
					// Alpha ramps from 0 toward 0.25 over DARK_COUNT updates. For example, count 5
					// gives 0.125.
					m_colorDisplay.SetColor(0f, 0f, 0f, 0.25f * ((float)m_count / 10f));
					break;
				case 2:
					m_cloudX = 768f;
					m_cloudY = 64f;
					m_isCloud = true;
					m_proc++;
					break;
				case 3:
					if (++m_count > 50)
					{
						m_proc++;
						m_count = 0;
						goto case 4;
					}
					// Slides from 768 to 192 over 50 updates, moving 576 in total. At count 25 the
					// x is 480.
					m_cloudX = 768f - 576f * ((float)m_count / 50f);
					break;
				case 4:
				{
					int columnCount = MESS_AWAY3;
					int rainsPerColumn = 6;
					m_rains = new ObjRain[columnCount * rainsPerColumn];
					int[] columnTimes = new int[columnCount];
					for (int i = 0; i < m_rains.Length; i++)
					{
						int column = i / rainsPerColumn;
						int type = UnityEngine.Random.Range(0, 3);
						// Column c spans x from 224 + 32c to 224 + 32c + 15.
						float x = 224 + column * 32 + UnityEngine.Random.Range(0, 16);
						// Start times build up within each column by 10 to 29 per drop, so drops
						// in one column fall one after another.
						int time = columnTimes[column] + UnityEngine.Random.Range(10, 30);
						m_rains[i] = em.CreateEffect<ObjRain>();
						m_rains[i].Initialize(type, x, time);
						columnTimes[column] = time;
					}
					m_count = 0;
					m_proc++;
					break;
				}
				case 5:
				{
					if (++m_count < E_CHICHI)
					{
						break;
					}
					List<int> myIdList = em.GetAliveUnitIdList(m_isPlayer);
					List<int> yourIdList = em.GetAliveUnitIdList(!m_isPlayer);
					// Each side is split into groups of three starting at index 1, with one random
					// unit marked per group. For example, 10 alive units give (10-1)/3 = 3 marks,
					// drawn from indices 1–3, 4–6 and 7–9.
					int myCount = (myIdList.Count - 1) / 3;
					int yourCount = (yourIdList.Count - 1) / 3;
					m_pyokos = new ObjDrawOnUnit[myCount + yourCount];
					for (int i = 0; i < m_pyokos.Length; i++)
					{
						m_pyokos[i] = em.CreateEffect<ObjDrawOnUnit>();
						int delay = UnityEngine.Random.Range(0, 10);
						if (i < myCount)
						{
							int index = 1 + i * 3 + UnityEngine.Random.Range(0, 3);
							m_pyokos[i].Initialize(myIdList[index], 7, 2, m_isPlayer, delay);
						}
						else
						{
							int index = 1 + (i - myCount) * 3 + UnityEngine.Random.Range(0, 3);
							m_pyokos[i].Initialize(yourIdList[index], 7, 2, !m_isPlayer, delay);
						}
					}
					sound_efect1(E_PDOWN);
					m_proc++;
					break;
				}
				case 6:
					if (IsEffectEnd(m_rains))
					{
						m_proc++;
						goto case 7;
					}
					break;
				case 7:
					if (++m_count > 50)
					{
						m_proc++;
						m_count = 0;
						m_isCloud = false;
					}
					// Slides the cloud from 192 off to -384. m_isCloud is cleared after 50
					// updates, which stops drawing.
					m_cloudX = 192f - 576f * ((float)m_count / 50f);
					break;
				case 8:
					if (++m_count > 10)
					{
						m_count = 0;
						m_colorDisplay.End();
						m_proc++;
						return false;
					}
					// Mirrors the fade-in, bringing alpha from 0.25 back to 0 before the overlay
					// is ended.
					m_colorDisplay.SetColor(0f, 0f, 0f, 0.25f - 0.25f * ((float)m_count / 10f));
					break;
				}
				// Redrawn on every update that does not end the effect, including the update that
				// ends a cloud slide.
				if (m_isCloud)
				{
					m_spriteCloud.Draw(m_cloudX, m_cloudY);
				}
				return true;
			}
		}
	}
}
