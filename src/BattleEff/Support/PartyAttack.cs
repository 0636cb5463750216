/*
 * Decides whether a battle action between two party characters should have its
 * character-to-character animation flipped. IsApplyInvert first requires CanPcToPcDefaultProcess
 * to accept the action. It then asks IsInvert, which returns true as soon as any one of its
 * skill-ID and datanum checks matches.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using BattleLogic;
using BattleEff.Support;
using System.Linq;

namespace BattleEff.Support {
	//パーティアタック
	public class PartyAttack {
		//datanum1でアニメーション反転するスキルID
		int[] useDatanum1SkillId = {1, 17, 18};

		public PartyAttack() {
		}
		//PC-PC判定
		public bool IsPcToPc(BattleAction act) {
			// Only the party-to-party test is applied here; the skill and datanum are not
			// consulted.
			return CanPcToPcDefaultProcess(act);
		}
		//キャラ間戦闘アニメの反転判定
		public bool IsApplyInvert(BattleAction act, int datanum) {
			//意識するスキルID
			int skillId = act._skill_id;

			//PC-PCか
			if (!CanPcToPcDefaultProcess(act))
				return false;

			//反転可能なスキル・datanumか
			if (IsInvert(skillId, datanum))
				return true;

			return false;
		}
		//PC-PC判定:List<int> BattleAction._me,BattleAction._you
		bool CanPcToPcDefaultProcess(BattleAction act) {
			int animType = act._animationType;
			// The first entry of each side's list is taken as its position, and an empty list
			// becomes -1 so the checks below reject it. Positions 0 to 9 count as party slots; 10
			// and above fail, so a target at 12 returns false.
			int atkPos = 0 < act._me.Count ? act._me[0] : -1;//0-9 / 10-
			int deffPos = 0 < act._you.Count ? act._you[0] : -1;//0-9 / 10-

			//攻撃アニメの場合のみ
			if (animType != 0)
				return false;
			//攻撃・防御一方でもデータがない場合
			if (atkPos == -1 || deffPos == -1)
				return false;
			//攻撃側が味方PCでない場合
			if (10 <= atkPos)
				return false;
			//防御側が味方PCでない場合
			if (10 <= deffPos)
				return false;

			return true;
		}
		//反転判定
		bool IsInvert(int skillId, int datanum) {

			//datanum1のスキルで事実上の反転
			if (IsDatanum1(skillId, datanum))
				return true;

			//十文字斬りの派生で反転
			if (IsJyuumonjiGiri(skillId, datanum))
				return true;

			//正拳の基本手で反転
			if (IsShoukenKihon(skillId, datanum))
				return true;
			
			//音速真空狙撃の基本手で反転
			if (IsAccelSniper(skillId, datanum))
				return true;

			return false;
		}
		///datanum1判定:配列useDatanum1SkillIdキャスト用のスキルIDとdatanum1判定
		bool IsDatanum1(int skillId, int datanum) {
			// Both conditions must hold. For example, skill 17 with datanum 1 passes, while skill
			// 17 with datanum 2 or skill 2 with datanum 1 fails.
			if (!useDatanum1SkillId.Contains(skillId))
				return false;
			if (datanum != 1)
				return false;

			return true;
		}
		///十文字斬り派生扇の極☆判定
		bool IsJyuumonjiGiri(int skillId, int datanum) {
			if (skillId != 19)
				return false;

			//極☆
			if (datanum != 0x35)//53 dec
				return false;

			return true;
		}
		///正拳の基本手判定
		bool IsShoukenKihon(int skillId, int datanum) {
			if (skillId != 5)
				return false;

			//基本手
			if (datanum != 5)
				return false;

			return true;
		}
		///音速真空狙撃・基本手判定
		bool IsAccelSniper(int skillId, int datanum) {
			if (skillId != 94)
				return false;

			//基本手
			if (datanum != 5)
				return false;

			return true;
		}
		///残像拳の極☆判定
		bool IsZanzouKen(int skillId, int datanum) {
			if (skillId != 24)
				return false;

			if (datanum != 0x37)//55 dec
				return false;

			return true;
		}
	}
}
