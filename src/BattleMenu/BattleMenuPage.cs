/*
 * Builds the integer ID lists behind the battle command menu and moves the menu cursor between
 * pages. It reads battle and party state from GameCore.m_battle, GameCore.m_partyWork and
 * BattleWork, plus the lookup tables in BattleDataList and DataTable, and writes only to the lists
 * it builds and to its ref parameters. MakePageCommand returns seven pages: four weapon-slot
 * pages, a tactics-weapon page, a spell page and a fixed last page. A page whose first entry is
 * 65535 counts as empty, and the PushRight/PushLeft routines skip such pages while they update
 * page, line and scroll. The Is* checks then test the entry under the cursor.
 */
using System;
using System.Collections.Generic;
using CommandData = DataStruct.Skill.skill_player;

namespace BattleMenu
{
	public class BattleMenuPage
	{
		/// <summary>
		/// 背嚢所持アイテムのうち戦闘利用可能なものを返す
		/// </summary>
		/// <param name="backPack">参照渡しで受け取る背嚢アイテムの数(アイテムごとに)</param>
		/// <returns>戦闘利用可能なアイテムのリスト</returns>
		public int[] PageFuncGetBackPackItem(ref List<int> backPack)
		{
			// Item IDs go here, and backPack receives each matching count at the same position, so
			// the two lists stay aligned entry by entry. backPack is appended to, not cleared, so
			// any entries a caller left in it stay in front.
			List<int> returnArray = new List<int>();

			// _party_item_syurui and _party_item_kazu are read as parallel arrays: index i gives
			// an item ID and how many are held. The loop runs over the ID array's length.
			int[] itemArray = GameCore.m_battle._party_work._party_item_syurui;
			int[] itemNumArray = GameCore.m_battle._party_work._party_item_kazu;

			for(int i = 0; i < itemArray.Length; ++i)
			{
				// A slot whose count is zero is skipped, so its ID never reaches the page.
				if(itemNumArray[i] == 0)
				{
					continue;
				}

				// Only IDs 0 to 7 pass PageFuncCheckBattleItem. For example, ID 3 held twice adds
				// 3 to the page and 2 to backPack.
				if(PageFuncCheckBattleItem(itemArray[i]))
				{
					returnArray.Add(itemArray[i]);
					backPack.Add(itemNumArray[i]);
				}
			}

			// With no usable item the page becomes the single 65535 empty marker while backPack
			// gets nothing, so here the page has one entry and backPack has no new one.
			if(returnArray.Count == 0)
			{
				returnArray.Add(65535);
			}

			return returnArray.ToArray();
		}

		/// <summary>
		/// 基本指揮を取得する
		/// </summary>
		/// <returns>基本指揮</returns>
		public int PageFuncSetBaseCommander()
		{
			int work = (GameCore.m_partyWork._formation);

			// The result is the formation number offset by 64, so formation 3 gives 67.
			return work + 64;
		}

		/// <summary>
		/// 戦術ページに格納するデータを作る関数
		/// </summary>
		/// <returns>戦術ページ</returns>
		public List<int> MakePageTactics()
		{
			List<int> returnData 	  = new List<int>();                                      //お返しする配列
			List<TacticsNameMenuData> work = BattleDataList.tacticsNameDataList;     //配列格納用作業変数

			// IDs are copied in list order. An empty tactics list gives an empty page, not the
			// 65535 marker.
			for (int i = 0; i < work.Count; ++i)
			{
				returnData.Add(work[i].id);
			}

			return returnData;
		}
		
		/// <summary>
		/// フォーメーションページを作る関数
		/// </summary>
		/// <returns>フォーメーションページ</returns>
		public List<int> MakePageFormation()
		{
			List<int> returnData = new List<int>();
			// The page holds whatever GetFomationOperationalResult allows for the current team
			// size, and its exceptions pass through to the caller.
			int[] work			 = GetFomationOperationalResult();

			for (int i = 0; i < work.Length; ++i)
			{
				returnData.Add(work[i]);
			}

			return returnData;
		}

		/// <summary>
		/// 現在メンバーのチーム内のメンバー数を取得
		/// </summary>
		/// <returns>現在メンバーのチーム内のメンバー数</returns>
		private int GetCurrentBattleMemberNum()
		{
			int teamMemberNum = 0;

			// The formation number fixes the team size: 0–10 give 5, 16–19 give 4, 24–26 give 3,
			// 29–30 give 2, and 31 gives 1. Any other value, such as 12 or 20, throws.
			switch(GameCore.m_partyWork._formation)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				teamMemberNum = 5;
				break;
			case 16:
			case 17:
			case 18:
			case 19:
				teamMemberNum = 4;
				break;
			case 24:
			case 25:
			case 26:
				teamMemberNum = 3;
				break;
			case 29:
			case 30:
				teamMemberNum = 2;
				break;
			case 31:
				teamMemberNum = 1;
				break;
			default:
				throw new Exception("予期せぬエラー！！");
			}

			return teamMemberNum;
		}

		/// <summary>
		/// フォーメーションに算出された結果を返す
		/// </summary>
		/// <returns>チームメンバーが選択可能なフォーメーションのIDリスト</returns>
		private int[] GetFomationOperationalResult()
		{
			List<int> returnArray = new List<int>();                //リターン値
			int flag 	  		 = GameCore.m_partyWork._form_flag; //フォーメーション状態
			int teamMemberNum 	 = GetCurrentBattleMemberNum();     //チーム内の現在メンバー数

			// Team sizes 1 to 4 list every formation of that size without reading the flag.
			switch(teamMemberNum)
			{
			case 1:
				returnArray.Add(31);
				break;
			case 2:
				returnArray.Add(29);
				returnArray.Add(30);
				break;
			case 3:
				returnArray.Add(24);
				returnArray.Add(25);
				returnArray.Add(26);
				break;
			case 4:
				returnArray.Add(16);
				returnArray.Add(17);
				returnArray.Add(18);
				returnArray.Add(19);
				break;
			case 5:
				// Formation 0 is always offered, and each of formations 1 to 10 needs bit n of
				// _form_flag. For example, a flag of 6 (bits 1 and 2) gives [0, 1, 2]. Bit 0 and
				// the bits above 10 are not read.
				returnArray.Add(0);

				if (((flag & (1 << 1)) != 0))
				{
					returnArray.Add(1);
				}
				if (((flag & (1 << 2)) != 0))
				{
					returnArray.Add(2);
				}
				if (((flag & (1 << 3)) != 0))
				{
					returnArray.Add(3);
				}
				if (((flag & (1 << 4)) != 0))
				{
					returnArray.Add(4);
				}
				if (((flag & (1 << 5)) != 0))
				{
					returnArray.Add(5);
				}
				if (((flag & (1 << 6)) != 0))
				{
					returnArray.Add(6);
				}
				if (((flag & (1 << 7)) != 0))
				{
					returnArray.Add(7);
				}
				if (((flag & (1 << 8)) != 0))
				{
					returnArray.Add(8);
				}
				if (((flag & (1 << 9)) != 0))
				{
					returnArray.Add(9);
				}
				if (((flag & (1 << 10)) != 0))
				{
					returnArray.Add(10);
				}
				break;
			default:
				throw new Exception("フォーメーションメンバーが予期せぬエラー！！");
			}

			return returnArray.ToArray();
		}

		/// <summary>
		/// コマンド入力メニュー作成
		/// </summary>
		/// <param name="actCharaNum">行動キャラクター番号</param>
		/// <returns>コマンドメニューのページリスト</returns>
		public List<List<int>> MakePageCommand(int actCharaNum)
		{
			// Pages 0–3 belong to the four weapon slots, page 4 to the tactics weapon, page 5 to
			// spells, and page 6 is the last page. PushRightCommand and PushLeftCommand assume
			// exactly seven pages.
			const int maxMenu = 7;
			List<List<int>> returnList = new List<List<int>>();		   //帰り値
			List<int>[] menu = new List<int>[maxMenu];				   //各メニューのリスト
			int[] weaponType = new int[maxMenu];
			// A slot whose weapon ID equals this -1 is treated as empty.
			int charaMaxWeaponNum = -1;									   //武器なしを示す値

			// actCharaNum indexes this array directly, so an index out of range throws.
			BattleLogic.BattleUnit[] battleUnit = GameCore.m_battle._unit_players;

			//武器装備のパターン数だけ初期化
			for(int i = 0; i < maxMenu; ++i)
			{
				menu[i] = new List<int>();
			}

			//バ蝙蝠のシンの太陽フラグが立っているときとバ蝙蝠のシンじゃないときの分岐
			if(BattleWork.byuunei_btl_at_sky_flag && battleUnit[actCharaNum]._player_or_enemy_id == 258)
			{
				// Unit 258 with byuunei_btl_at_sky_flag set gets a fixed layout: four empty weapon
				// pages, page 4 holding 259 to 263, an empty spell page, and page 6 with 257 and
				// 258. None of its equipment is read.
				for(int i = 0; i < 4; ++i)
				{
					menu[i].Add(65535);
					returnList.Add(menu[i]);
				}
				int[] arrayWork = {259, 260, 261, 262, 263};
				for(int i = 0; i < arrayWork.Length; ++i)
				{
					menu[4].Add(arrayWork[i]);
				}
				returnList.Add(menu[4]);
				menu[5].Add(65535);
				returnList.Add(menu[5]);

				menu[6].Add(257);
				menu[6].Add(258);
				returnList.Add(menu[6]);
			}
			else if(battleUnit[actCharaNum]._player_or_enemy_id == 282)
			{
				// Unit 282 also gets four empty weapon pages. Page 4 holds 264, plus 265 only
				// while jyutsu_sensya_cross_flag is set, and page 6 holds only 258.
				for(int i = 0; i < 4; ++i)
				{
					menu[i].Add(65535);
					returnList.Add(menu[i]);
				}
				int[] arrayWork = {264, 265};
				if(BattleWork.jyutsu_sensya_cross_flag)
				{
					menu[4].Add(arrayWork[0]);
					menu[4].Add(arrayWork[1]);
				}
				else
				{
					menu[4].Add(arrayWork[0]);
				}
				returnList.Add(menu[4]);

				menu[5].Add(65535);
				returnList.Add(menu[5]);

				menu[6].Add(258);
				returnList.Add(menu[6]);
			}
			else
			{
				for(int i = 0; i < maxMenu; ++i)
				{
					if(i < 4)
					{
						// Slots 0–3 take the equipped item IDs from the weapon manager. Slots 4–6
						// are filled with fixed values, and only slots 0–3 are read below.
						weaponType[i] = battleUnit[actCharaNum]._weapon_manager.get_weapon_item_id(i);
					}
					else if(i == 4)
					{
						weaponType[i] = 257;
					}
					else if(i == 5)
					{
						weaponType[i] = 258;
					}
					else
					{
						weaponType[i] = 256;
					}
				}

				//特装備であるかどうか判定&&特装備であった場合は特装備のコマンドを取得
				for(int i = 0; i < 4; ++i)
				{
					int curWeapon = weaponType[i];
					int[] equipArray = battleUnit[actCharaNum]._skill_equip._idx;
					//武器を装備していない場合は「なし」コマンド代入
					if(curWeapon == charaMaxWeaponNum)
					{
						// An empty slot yields a page holding only 65535, which the cursor
						// routines skip.
						menu[i].Add(65535);
						returnList.Add(menu[i]);
						continue;
					}
					else
					{
						int weaponTypeId = WeaponIdToWeaponTypeId(curWeapon);
	
						// These special cases each end the slot with a one-entry page. Item 79 and
						// type IDs 15 and 14 give the empty marker, item 40 gives only 149, and
						// type 12 gives only 167.
						if(curWeapon == 79)
						{
							menu[i].Add(65535);
							returnList.Add(menu[i]);
							continue;
						}
						else if(curWeapon == 40)
						{
							menu[i].Add(149);
							returnList.Add(menu[i]);
							continue;
						}
						else if(weaponTypeId == 15)
						{
							menu[i].Add(65535);
							returnList.Add(menu[i]);
							continue;
						}
						else if(weaponTypeId == 14)
						{
							menu[i].Add(65535);
							returnList.Add(menu[i]);
							continue;
						}
						else if(weaponTypeId == 12)
						{
							menu[i].Add(167);
							returnList.Add(menu[i]);
							continue;
						}
				
						// The base command is inserted at index 0 so it always leads the page. A
						// type 5 weapon, for example, starts its page with 3.
						menu[i].Insert(0, GetWeaponBaseCommand(curWeapon));
	
						// This is the skill category the weapon accepts. Types missing from
						// GetCanUseWazaTypeId's table get 0.
						int weaponTypeWork = GetCanUseWazaTypeId(curWeapon);
	
						//特装備である場合は特殊な除外条件で得られるスキルを取得
						if(HasWeaponExceptionId(weaponType[i]))
						{
							// Types 4 and 18 draw from two skill categories instead of one. The
							// unique-skill and _waza_flag checks of the other path are not applied
							// here.
							int[] exceptionSkillList = GetWeaponExceptionSkills(curWeapon, equipArray);
							for (int j = 0; j < exceptionSkillList.Length; ++j)
							{
								if (exceptionSkillList[j] == -1)
								{
									continue;
								}
								menu[i].Add(exceptionSkillList[j]);
							}
						}
						else
						{
							//現在装備している武器で出すことができるスキルを格納
							for(int j = 0; j < equipArray.Length; ++j)
							{
								//現在装備しているパターンの技IDが-1である場合はスキップ
								int equipSkillId = equipArray[j];
								if (equipSkillId == -1)
								{
									continue;
								}
				
								//現在装備している武器固有の技で、その固有武器をゲットしていない場合はスキップ
								CommandData commandSkillData = DataTable.skill_player_table[equipSkillId];
								// A skill tied to a unique weapon is shown only once _waza_flag
								// for that skill ID is set.
								if (commandSkillData._weapon_unique_skill_flag && !GameCore.m_partyWork._waza_flag[equipSkillId])
								{
									continue;
								}

								//武器の種類IDで使える技であれば(使えない武器であったら-1のまま)現在使用可能な技のリストに格納
								int weaponSkillAttribute = BattleDataList.commandSkillDataList[equipSkillId].useWeaponId;

								// Equipped skills whose useWeaponId matches the weapon's category
								// are added in equip order. A category 4 weapon, for example,
								// keeps only skills with useWeaponId 4.
								if (weaponTypeWork == weaponSkillAttribute)
								{
									menu[i].Add(equipSkillId);
								}
							}
						}

						//その武器を装備することで使用可能になる技(バスターならオメガバースト、鏡の剣なら鏡あわせ)の取得
						int wepnSpec1 = BattleDataList.weaponNameMenuDataList[curWeapon].specificId1;
						int wepnSpec2 = BattleDataList.weaponNameMenuDataList[curWeapon].specificId2;
	
						// Each weapon entry can name up to two extra skills, with -1 meaning none.
						// Each one is added only if _waza_flag marks it learned and it is not
						// already on the page, so an equipped copy is not listed twice.
						if(wepnSpec1 != -1)
						{
							if(GameCore.m_partyWork._waza_flag[wepnSpec1] && !menu[i].Contains(wepnSpec1))
							{
								menu[i].Add(wepnSpec1);
							}
						}
						if(wepnSpec2 != -1)
						{
							if(GameCore.m_partyWork._waza_flag[wepnSpec2] && !menu[i].Contains(wepnSpec2))
							{
								menu[i].Add(wepnSpec2);
							}
						}
	
						// Every path through this loop adds exactly one page per slot, so
						// returnList positions 0–3 match slots 0–3.
						returnList.Add(menu[i]);
					}
				}

				//戦術武器は必ず戦術武器のコマンドが一個に決まっているので個別に処理
				menu[4].Insert(0, 0);
				// Page 4 always starts with command 0, followed by the equipped category 1 skills
				// that GetMaterialArtCommand returns.
				int[] matArray = GetMaterialArtCommand(actCharaNum);
				for(int i = 0; i < matArray.Length; ++i)
				{
					menu[4].Add(matArray[i]);
				}
				returnList.Add(menu[4]);

				//術装備の判定
				int[] spellEquipArray = battleUnit[actCharaNum]._spell_equip._idx;

				//気術装備判定
				if(0 < battleUnit[actCharaNum]._spell_Lv.chi.souryu)
				{
					// At most one chi spell is added: the first of souryu, syuchoh, byakko and
					// genbu with a level above zero picks 170, 177, 184 or 191. The ten check
					// below likewise adds at most one of 198 and 205.
					menu[5].Add(170);
				}
				else if(0 < battleUnit[actCharaNum]._spell_Lv.chi.syuchoh)
				{
					menu[5].Add(177);
				}
				else if(0 < battleUnit[actCharaNum]._spell_Lv.chi.byakko)
				{
					menu[5].Add(184);
				}
				else if(0 < battleUnit[actCharaNum]._spell_Lv.chi.genbu)
				{
					menu[5].Add(191);
				}

				//天術装備判定
				if(0 < battleUnit[actCharaNum]._spell_Lv.ten.sun)
				{
					menu[5].Add(198);
				}
				else if(0 < battleUnit[actCharaNum]._spell_Lv.ten.moon)
				{
					menu[5].Add(205);
				}

				//装備術をメニューに加える
				for(int i = 0; i < spellEquipArray.Length; ++i)
				{
					int work_t = spellEquipArray[i];

					if(work_t == -1)
					{
						continue;
					}

					//気術装備の判定で入っているかもしれないため判定
					if(!menu[5].Contains(work_t))
					{
						menu[5].Add(work_t);
					}
				}

				// Page 5 gets the empty marker only when neither the level checks nor the equip
				// array added anything.
				if(menu[5].Count == 0)
				{
					menu[5].Add(65535);
				}

				returnList.Add(menu[5]);

				//クイックタイムを可能にする
				menu[6].Add(257);
				menu[6].Add(258);
				// In this branch page 6 always holds 257 then 258.
				returnList.Add(menu[6]);
			}

			// Each of the three branches appends seven pages in index order 0 to 6.
			return returnList;
		}

		/// <summary>
		/// ダメージ判定を出すかどうか
		/// </summary>
		/// <param name="pageList">ページリスト</param>
		/// <param name="page">参照ページ</param>
		/// <param name="line">参照ライン</param>
		/// <returns>判定を出すかどうか</returns>
		public bool IsBattleItems(List<List<int>> pageList, int page, int line)
		{
			// Returns true when the entry at pageList[page][line] is 8, 10, 11 or 12. A page or
			// line out of range throws from the List indexer.
			int[] battleItemIdArray = {8, 10, 11, 12};

			for(int i = 0; i < battleItemIdArray.Length; ++i)
			{
				if(pageList[page][line] == battleItemIdArray[i])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// きずぐすり絵柄を出すかどうかの判定(具体的な絵柄はBattleScreenProcess.csに実装されている)
		/// </summary>
		/// <param name="pageList">ページリスト</param>
		/// <param name="page">参照ページ</param>
		/// <param name="line">参照ライン</param>
		/// <returns>絵柄を出すかどうか</returns>
		public bool IsKizugusuri(List<List<int>> pageList, int page, int line)
		{
			// Only ID 8 matches here, so every entry that passes this check also passes
			// IsBattleItems.
			if(pageList[page][line] == 8)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// おいだす絵柄を出すかどうか
		/// </summary>
		/// <param name="pageList">ページリスト</param>
		/// <param name="page">参照ページ</param>
		/// <param name="line">参照ライン</param>
		/// <returns>おいだす絵柄を出すかどうか</returns>
		public bool IsFinalStrike(List<List<int>> pageList, int page, int line)
		{
			// Only IDs 13 and 14 match.
			int[] finalStrikeIdArray = {13, 14};

			for(int i = 0; i < finalStrikeIdArray.Length; ++i)
			{
				if(pageList[page][line] == finalStrikeIdArray[i])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// クイックタイム絵柄を出すかどうか
		/// </summary>
		/// <param name="pageList">ページリスト</param>
		/// <param name="page">参照ページ</param>
		/// <param name="line">参照ライン</param>
		/// <returns>クイックタイム絵柄を出すかどうか</returns>
		public bool IsQuickTime(List<List<int>> pageList, int page, int line)
		{
			// Only ID 197 matches.
			int quickTime = 197;

			if(quickTime == pageList[page][line])
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 右カーソルボタンを押したときの動作
		/// </summary>
		/// <param name="cursorPage">参照ページ(参照渡し)</param>
		/// <param name="cursorLine">参照ライン(参照渡し)</param>
		/// <param name="menuScroll">スクロール状態(参照渡し)</param>
		/// <param name="cmdList">コマンドリスト</param>
		/// <param name="mode">モード(コマンド入力、指揮コマンド入力)</param>
		public void PushRightButton(ref int cursorPage, ref int cursorLine, ref int menuScroll, List<List<int>> cmdList, Mode mode)
		{
			// COMMAND uses the seven-page routines and COMMANDER the three-page ones, so cmdList
			// must have at least that many pages. Any other Mode value throws.
			switch(mode)
			{
			case Mode.COMMAND:
				PushRightCommand(ref cursorPage, ref cursorLine, ref menuScroll, cmdList);
				break;
			case Mode.COMMANDER:
				PushRightCommander(ref cursorPage, ref cursorLine, ref menuScroll, cmdList);
				break;
			default:
				throw new InvalidOperationException("何をしていいかわかりません");
			}
		}
	
		/// <summary>
		/// 左カーソルボタンを押したときの動作
		/// </summary>
		/// <param name="cursorPage">参照ページ(参照渡し)</param>
		/// <param name="cursorLine">参照ライン(参照渡し)</param>
		/// <param name="menuScroll">スクロール状態(参照渡し)</param>
		/// <param name="cmdList">コマンドリスト</param>
		/// <param name="mode">モード(コマンド入力、指揮コマンド入力)</param>
		public void PushLeftButton(ref int cursorPage, ref int cursorLine, ref int menuScroll, List<List<int>> cmdList, Mode mode)
		{
			// Dispatches the same way as PushRightButton, with the same page counts and the same
			// exception.
			switch(mode)
			{
			case Mode.COMMAND:
				PushLeftCommand(ref cursorPage, ref cursorLine, ref menuScroll, cmdList);
				break;
			case Mode.COMMANDER:
				PushLeftCommander(ref cursorPage, ref cursorLine, ref menuScroll, cmdList);
				break;
			default:
				throw new InvalidOperationException("何をしていいかわかりません");
			}
		}

		/// <summary>
		/// 使用可能なアイテムかどうかの判定((対象キャラが選べるアイテム)リンク結晶、銀砂のケース、琥珀色の秘薬、オパールの輝き、きずぐすりは除外なので条件に入れてない)
		/// </summary>
		/// <param name="_id">判定するID</param>
		/// <returns>使用可能アイテムかどうか</returns>
		private bool PageFuncCheckBattleItem(int _id)
		{
			// IDs 0 to 7 return true and every other ID returns false.
			switch(_id)
			{
			case 0:					//ちidxア
			case 1:					//飴
			case 2:					//赤毛布
			case 3:					//水饅頭
			case 4:					//高峰餅
			case 5:					//夏テンペ
			case 6:					//無銘団子
			case 7:					//味最茶
				return true;
			}
			return false;
		}

		/// <summary>
		/// 武器IDから武器種族IDを作る関数
		/// </summary>
		/// <returns>武器種族ID</returns>
		private int WeaponIdToWeaponTypeId(int weaponId)
		{
			// weaponId indexes weaponNameMenuDataList directly, so an ID outside the list throws.
			return BattleDataList.weaponNameMenuDataList[weaponId].typeId;
		}

		/// <summary>
		/// 武器種族IDに相応しい武器コマンドを取得する
		/// </summary>
		/// <returns>武器コマンド番号</returns>
		private int GetWeaponBaseCommand(int weaponId)
		{
			int returnWork;
			
			// Maps the weapon's type ID to a base command, and unlisted types fall back to 1. For
			// example, type 22 gives 7 and type 4 gives 5.
			switch(BattleDataList.weaponNameMenuDataList[weaponId].typeId)
			{
			case 1:						//光刃小
			case 2:						//光刃大
			case 8:						//月光刃
				returnWork = 1;
				break;
			case 16:					//剛刃斧
			case 17:					//剛刃斧大
			case 18:					//剛刃斧特	・・・を与えられる特殊コマンド
				returnWork = 2;
				break;
			case 5:						//軽槍
				returnWork = 3;
				break;
			case 6:						//重刀
			case 7:						//右重刀
				returnWork = 4;
				break;
			case 3:						//双短刀
			case 4:						//双短刀恨みの心得	・・・を与えられる特殊コマンド
				returnWork = 5;
				break;
			case 19:					//力根棍棒
			case 20:					//土根棍棒
			case 21:					//氷根棍棒
				returnWork = 6;
				break;
			case 22:					//銃
				returnWork = 7;
				break;
			case 13:					//素手
				returnWork = 8;
				break;
			case 23:					//大筒
				returnWork = 9;
				break;
			case 9:						//双鎌
				returnWork = 10;
				break;
			case 10:					//錫杖
				returnWork = 11;
				break;
			case 11:					//魔法書
				returnWork = 12;
				break;
			default:					//なし装備
				returnWork = 1;
				break;
			}
			
			return returnWork;
		}

		/// <summary>
		/// 武器表に応じて武装のコマンド取得で特殊コマンド部分を取得する必要があるかどうかを返す
		/// </summary>
		/// <param name="weaponId">判定する武器ID</param>
		/// <returns>判定結果(選択武器が特殊コマンド取得ありかどうか)</returns>
		private bool HasWeaponExceptionId(int weaponId)
		{
			// Returns true only for types 4 and 18. These must match the cases in
			// GetWeaponExceptionSkills, which returns an empty array for any other type.
			int weaponTypeId = BattleDataList.weaponNameMenuDataList[weaponId].typeId;
			
			switch(weaponTypeId)
			{
			case 4:						//双短刀恨みの心得	・・・を与えられる特殊コマンド
				return true;
			case 18:					//剛刃斧グレートホーン	・・・を与えられる特殊コマンド
				return true;
			}

			return false;
		}

		/// <summary>
		/// 武器情報の特に除外条件に該当するスキルを返す関数
		/// </summary>
		/// <param name="weaponId">除外条件を調べる武器のID</param>
		/// <param name="equipArray">技武器装備配列</param>
		/// <returns>除外条件に基づいた技のIDリスト</returns>
		private int[] GetWeaponExceptionSkills(int weaponId, int[] equipArray)
		{
			int weaponTypeId = BattleDataList.weaponNameMenuDataList[weaponId].typeId;
			List<int> returnData = new List<int>();
			
			switch(weaponTypeId)
			{
			case 4:						//双短刀恨みの心得	・・・を与えられる特殊コマンド
				returnData = GetHosominokenExceptionCommand(equipArray);
				break;
			case 18:					//剛刃斧グレートホーン	・・・を与えられる特殊コマンド
				returnData = GetBastardExceptionCommand(equipArray);
				break;
			}

			// For a type other than 4 or 18, returnData stays the empty list, so the array is
			// empty.
			return returnData.ToArray();
		}
		
		/// <summary>
		/// 双短刀恨みの心得に与えられる特別な条件を満たしたコマンドを配列で返す関数
		/// </summary>
		/// <param name="equipArray">装備配列</param>
		/// <returns>双短刀恨みの心得の状態で使用できるコマンドのリスト</returns>
		private List<int> GetHosominokenExceptionCommand (int[] equipArray)
		{
			List<CommandSkillData> commandSkillList = BattleDataList.commandSkillDataList;
			List<int> returnList = new List<int>();
			int[] searchUseWeaponId = {	2,		//光刃の技
										6};		//双短刀の技
			int[] tacticsSkill = equipArray;

			// The outer loop runs over categories, so results are grouped by category, with
			// category 2 first and then 6. For example, equip [12, -1, 5] where skill 12 is
			// category 6 and skill 5 is category 2 gives [5, 12]. A skill equipped in two slots is
			// listed twice.
			for (int i = 0; i < searchUseWeaponId.Length; ++i)
			{
				for(int j = 0; j < tacticsSkill.Length; ++j)
				{
					int specificId = tacticsSkill[j];

					if (specificId == -1)
					{
						continue;
					}
					if (commandSkillList[specificId].useWeaponId == searchUseWeaponId[i])
					{
						returnList.Add(specificId);
					}
				}
			}

			return returnList;
		}
		
		/// <summary>
		/// 剛刃斧グレートホーンが所持した装備より仕ようできる条件を満たしたコマンドのリストを返す関数
		/// </summary>
		/// <param name="equipArray">装備配列</param>
		/// <returns>剛刃斧特で技として使用できる項目リスト</returns>
		private List<int> GetBastardExceptionCommand (int[] equipArray)
		{
			List<CommandSkillData> commandSkillList = BattleDataList.commandSkillDataList;
			List<int> returnList 					= new List<int>();
			int[] searchUseWeaponId = {	2, 							//光刃の技
											3};							//剛刃斧の技
			int[] tacticsSkill = equipArray;

			// This is the same grouped scan as GetHosominokenExceptionCommand, with categories 2
			// then 3.
			for(int i = 0; i < searchUseWeaponId.Length; ++i)
			{
				for(int j = 0; j < tacticsSkill.Length; ++j)
				{
					int specificId = tacticsSkill[j];

					if(specificId == -1)
					{
						continue;
					}
					if(commandSkillList[specificId].useWeaponId == searchUseWeaponId[i])
					{
						returnList.Add(specificId);
					}
				}
			}

			return returnList;
		}

		/// <summary>
		/// 現在装備している武器から戦闘中に使用可能な技の属性IDを選択する
		/// </summary>
		/// <param name="weaponId">選択している武器ID</param>
		/// <returns>技属性ID(ぶつり、ちからわざ、など)</returns>
		private int GetCanUseWazaTypeId(int weaponId)
		{
			int useWeaponId = 0;
			
			// Types 16, 17 and 23 share category 3. Types 4 and 18, and every type not listed,
			// return 0.
			switch(BattleDataList.weaponNameMenuDataList[weaponId].typeId)
			{
			case 1:						//光刃小
			case 2:						//光刃大
			case 8:						//月光刃
				useWeaponId = 2;
				break;
			case 3:						//双短刀
				useWeaponId = 6;
				break;
			case 5:						//軽槍
				useWeaponId = 4;
				break;
			case 6:						//重刀
			case 7:						//右重刀
				useWeaponId = 5;
				break;
			case 16:					//剛刃斧
			case 17:					//剛刃斧
			case 23: 					//大筒
				useWeaponId = 3;
				break;
			case 19:					//力根棍棒
			case 20:					//土根棍棒
			case 21:					//氷根棍棒
				useWeaponId = 7;
				break;
			case 22:					//銃
				useWeaponId = 8;
				break;
			default:
				useWeaponId = 0;
				break;
			}
			
			return useWeaponId;
		}
		
		/// <summary>
		/// 戦術武器で使用できる技を返す
		/// </summary>
		/// <param name="actCharaNum">行動キャラクター番号</param>
		/// <returns>戦術武器で使用できる技IDの配列</returns>
		private int[] GetMaterialArtCommand (int actCharaNum)
		{
			List<int> returnData			 = new List<int>();
			List<CommandSkillData> searchWks = BattleDataList.commandSkillDataList;
			BattleLogic.BattleUnit[] searchUnit = GameCore.m_battle._unit_players;
			int[] matArray					 = searchUnit[actCharaNum]._skill_equip._idx;
			
			//戦術技である(武器種族が戦術武器である)技とその技IDを代入
			foreach(int matId in matArray)
			{
				//戦術武器に初めから備わっている技だった場合は別で対処があるので入れない
				if(matId == 149)
				{
					continue;
				}

				if(matId != -1)
				{
					// Only equipped skills whose useWeaponId is 1 are kept, in equip order.
					if(searchWks[matId].useWeaponId == 1)
					{
						returnData.Add(matId);
					}
				}
			}

			return returnData.ToArray();
		}

		#region カーソル移動
		/// <summary>
		/// コマンド入力中の右カーソルボタンを押したときの動作
		/// </summary>
		/// <param name="cp">参照ページ</param>
		/// <param name="cl">参照ライン</param>
		/// <param name="ms">表示領域の現在地</param>
		/// <param name="cmdList">コマンドリスト</param>
		private void PushRightCommand(ref int cp, ref int cl, ref int ms, List<List<int>> cmdList)
		{
			// Scans right from the current page for the next page whose first entry is not 65535.
			// At page 6 it wraps to page 0 if that page is not empty. Otherwise i is set to -1, so
			// the loop's ++ resumes at 0 and tests page 1 onward. The loop stops only when it
			// finds a non-empty page.
			int work = cp;

			for(int i = work; i < 7; ++i)
			{
				if(i >= (7 - 1))
				{
					if(cmdList[0][0] != 65535)
					{
						// The line is kept only when the view is unscrolled and the target page
						// has more than cl entries; otherwise line and scroll reset to 0. For
						// example, cl=3 on a target page of three entries resets, since the valid
						// lines are 0 to 2.
						if(((0 < ms) || (cmdList[0].Count <= cl)))
						{
							cp = 0;
							cl = 0;
							ms = 0;
						}
						else
						{
							cp = 0;
						}
						break;
					}
					else
					{
						i = -1;
						continue;
					}
				}
				else if(cmdList[i + 1][0] == 65535)
				{
					continue;
				}
				else
				{
					if(((0 < ms) || (cmdList[i + 1].Count <= cl)))
					{
						// i is assigned as well as cp, and the break right after ends the scan.
						cp = i = i + 1;
						cl = 0;
						ms = 0;
					}
					else
					{
						cp = i = i + 1;
					}
					break;
				}
			}

		}
		
		/// <summary>
		/// 指揮コマンド入力中の右カーソルボタンを押したときの動作
		/// </summary>
		/// <param name="cp">参照ページ</param>
		/// <param name="cl">参照ライン</param>
		/// <param name="ms">表示領域の現在地</param>
		/// <param name="cmdList">コマンドリスト</param>
		private void PushRightCommander(ref int cp, ref int cl, ref int ms, List<List<int>> cmdList)
		{
			// Works like PushRightCommand but over three pages, wrapping after page 2.
			int work = cp;
			
			for(int i = work; i < 3; ++i)
			{
				if(i >= (3 - 1))
				{
					if(cmdList[0][0] != 65535)
					{
						if(((0 < ms) || (cmdList[0].Count <= cl)))
						{
							cp = 0;
							cl = 0;
							ms = 0;
						}
						else
						{
							cp = 0;
						}
						break;
					}
					else
					{
						i = -1;
						continue;
					}
				}
				else if(cmdList[i + 1][0] == 65535)
				{
					continue;
				}
				else
				{
					if(((0 < ms) || (cmdList[i + 1].Count <= cl)))
					{
						cp = i = i + 1;
						cl = 0;
						ms = 0;
					}
					else
					{
						cp = i = i + 1;
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// コマンド入力中の左カーソルボタンを押したときの動作
		/// </summary>
		/// <param name="cp">参照ページ</param>
		/// <param name="cl">参照ライン</param>
		/// <param name="ms">表示領域の現在地</param>
		/// <param name="cmdList">コマンドリスト</param>
		private void PushLeftCommand(ref int cp, ref int cl, ref int ms, List<List<int>> cmdList)
		{
			int work = cp;

			//ページ未移動状態から左に移動した場合の処理
			if(cp <= 0)
			{
				// From page 0 the cursor goes straight to page 6. The line survives only if the
				// view is unscrolled and page 6 has more than cl entries.
				if(((0 < ms) || (cmdList[7 - 1].Count <= cl)))
				{
					cl = 0;
					ms = 0;
				}
				cp = 7 - 1;
			}
			else
			{
				//ページを左に移動かつ、そのページ内に移動先に項目がある。あるいは、そのページ内も含めて左にコマンドがない。
				//この場合の処理
				for(int i = work; i < 7; --i)
				{
					//次に移動するページが一番左だった場合の処理
					if(i <= 0)
					{
						// i counts down from cp and skips empty pages. If every page left of cp is
						// empty, it lands on page 6 with line and scroll reset. For example, cp=3
						// with pages 0–2 empty ends on page 6.
						cp = 7 - 1;
						cl = 0;
						ms = 0;
						break;
					}
					else if(cmdList[i - 1][0] == 65535)
					{
						continue;
					}
					else
					{

						// This is the same keep-or-reset rule for line and scroll as the right
						// move, applied to the page on the left.
						if(((0 < ms) || (cmdList[i - 1].Count <= cl)))
						{
							cl = 0;
							ms = 0;
						}
						cp = i = i - 1;
						break;
					}
				}
			}
		}

		/// <summary>
		/// 指揮コマンド入力中の左カーソルボタンを押したときの動作
		/// </summary>
		/// <param name="cp">参照ページ</param>
		/// <param name="cl">参照ライン</param>
		/// <param name="ms">表示領域の現在地</param>
		/// <param name="cmdList">コマンドリスト</param>
		private void PushLeftCommander(ref int cp, ref int cl, ref int ms, List<List<int>> cmdList)
		{
			int work = cp;
			
			//ページ未移動状態から左に移動した場合の処理
			if(cp <= 0)
			{
				// This three-page version of PushLeftCommand wraps from page 0 to page 2 with the
				// same rules.
				if(((0 < ms) || (cmdList[3 - 1].Count <= cl)))
				{
					cl = 0;
					ms = 0;
				}
				cp = 3 - 1;
			}
			else
			{
				//ページを左に移動かつ、そのページ内に移動先に項目がある。あるいは、そのページ内も含めて左にコマンドがない。
				//この場合の処理
				for(int i = work; i < 3; --i)
				{
					//次に移動するページが一番左だった場合の処理
					if(i <= 0)
					{
						cp = 3 - 1;
						cl = 0;
						ms = 0;
						break;
					}
					else if(cmdList[i - 1][0] == 65535)
					{
						continue;
					}
					else
					{
						if(((0 < ms) || (cmdList[i - 1].Count <= cl)))
						{
							cl = 0;
							ms = 0;
						}
						cp = i = i - 1;
						break;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// メニューのモード
		/// </summary>
		public enum Mode
		{
			/// <summary>
			/// COMMAND selects the seven-page cursor routines and COMMANDER the three-page ones.
			/// </summary>
			COMMAND,			//コマンド入力メニュー
			COMMANDER,			//指揮コマンド入力メニュー
		}

		/// <summary>
		/// フォーメーションページの簡易ビット
		/// </summary>
		private enum FORMATION_BIT
		{
			/// <summary>
			/// FREE_FIGHT_5 is zero and so matches no bit. Every other member is a single bit from
			/// 0 to 30, which fits in an int without using the sign bit.
			/// </summary>
			FREE_FIGHT_5	= 0,			//フリーファイト5
			SPECULATION		= 1 << 0,		//思弁					2^0
			WHIRL_WIND		= 1 << 1,		//旋風陣				2^1
			HOUTENBU_NO_JIN	= 1 << 2,		//青龍陣				2^2
			GENBU_JIN		= 1 << 3,		//玄武陣				2^3
			POWER_RISE		= 1 << 4,		//奮陣					2^4
			RYUU_JIN		= 1 << 5,		//竜陣					2^5
			TRI_ANCHOR		= 1 << 6,		//三本錨				2^6
			KOKETSU_JIN		= 1 << 7,		//虎穴陣				2^7
			HUNTER_SHIFT	= 1 << 8,		//狩人シフト			2^8
			DESERT_LANCE_5	= 1 << 9,		//砂漠の槍五人バージョン	2^9
			FREE_FIGHT_BOTSU_1	= 1 << 10,	//フリーファイト没1	2^10
			FREE_FIGHT_BOTSU_2	= 1 << 11,	//フリーファイト没2	2^11
			FREE_FIGHT_BOTSU_3	= 1 << 12,	//フリーファイト没3	2^12
			FREE_FIGHT_KYOUTOU	= 1 << 13,	//フリーファイト共闘	2^13
			TOURNAMENT	= 1 << 14,			//トーナメント		2^14
			FREE_FIGHT_4	= 1 << 15,		//フリーファイト4		2^15
			BATTLE_SHIELD	= 1 << 16,		//戦いの盾			2^16
			SPELL_PYRAMID	= 1 << 17,		//術ピラミッド		2^17
			DESERT_LANCE_4	= 1 << 18,		//砂漠の槍四人バージョン	2^18
			AKI	= 1 << 19,					//秋				2^19
			AKI_1	= 1 << 20,				//秋1				2^20
			AKI_2	= 1 << 21,				//秋2				2^21
			AKI_3	= 1 << 22,				//秋3				2^22
			FREE_FIGHT_3	= 1 << 23,		//フリーファイト3		2^23
			CLOSE_DELTA	= 1 << 24,			//閉じデルタ		2^24
			OPEN_DELTA	= 1 << 25,			//開きデルタ		2^25
			SANNIN_SONO_SAN	= 1 << 26,		//三人その三		2^26
			SANNIN_SONO_YON	= 1 << 27,		//三人その四		2^27
			FREE_FIGHT_2	= 1 << 28,		//フリーファイト2		2^28
			LIFE_SHIELD	= 1 << 29,			//命の盾			2^29
			FREE_FIGHT_1	= 1 << 30,		//フリーファイト1		2^30
		}
	}
}
