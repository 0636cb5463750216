using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルエフェクトのデータ。ファイル名と優先度の表は StreamingAssets/effect_data.txt から読む。
/// 1行1項目：「sso 番号 名前 優先度」「em 番号 名前」「mon 番号 名前」
/// 「raster 背景名 x_cycle x_swing x_speed y_cycle y_swing y_speed」「offset em|mon 番号 x y」。
/// </summary>
public static class EffectData
{
	public enum EffectTarget
	{
		Player,
	}

	public enum EffectType
	{
		EqualMagni,
		MonsEff,
	}

	public class RasterData
	{
		public float x_cycle;
		public float x_swing;
		public float x_speed;
		public float y_cycle;
		public float y_swing;
		public float y_speed;
	}

	public static readonly Vector2 ZERO_VECTOR = Vector2.zero;
	public static readonly Vector2 ONE_VECTOR = Vector2.one;
	// SSOエフェクトは2.25倍で描く。反転はXをマイナスに
	public static readonly Vector2 NORMAL_EFFECT_RATIO = new Vector2(2.25f, 2.25f);
	public static readonly Vector2 FLIP_VER_EFFECT_RATIO = new Vector2(-2.25f, 2.25f);
	// 味方の立ちキャラに乗せるエフェクトの既定のずれ（足元から22上）
	private static readonly Vector2 PLAYER_EFFECT_OFFSET = new Vector2(0f, 22f);

	// ファイル名の表と、読み込んだエフェクト（番号で引く）
	public static string[] sso_tbl = new string[0];
	public static int[] sso_pri_tbl = new int[0];
	public static string[] equal_magni_sso_tbl = new string[0];
	public static string[] mons_eff_tbl = new string[0];
	public static BattleEffect.SSObject[] m_sso_eff = new BattleEffect.SSObject[0];
	public static BattleEffect.SSObject[] equal_magni_sso = new BattleEffect.SSObject[0];
	public static BattleEffect.SSObject[] mons_eff = new BattleEffect.SSObject[0];

	// 背景名ごとのラスター設定
	public static Dictionary<string, RasterData> raster_data = new Dictionary<string, RasterData>();
	private static Dictionary<string, Vector2> m_offset = new Dictionary<string, Vector2>();

	// ヌル位置の選択（ps:プレイヤースキル es:敵スキル fs:陣形スキル）
	public static List<int> psEqualMagniNullADataNum = new List<int>();
	public static List<int> psEqualMagniNullCDataNum = new List<int>();
	public static List<int> esSsoNullADataNum = new List<int>();
	public static List<int> esSsoNullCDataNum = new List<int>();
	public static List<int> esSsoNullEDataNum = new List<int>();
	public static List<int> esEqualMagniNullADataNum = new List<int>();
	public static List<int> esEqualMagniNullCDataNum = new List<int>();
	public static List<int> esMonsEffNullADataNum = new List<int>();
	public static List<int> esMonsEffNullCDataNum = new List<int>();
	public static List<int> fsEqualMagniNullCDataNum = new List<int>();
	// 武器の技の種類
	public static List<int> kenwazaTable = new List<int>();
	public static List<int> daikenwazaTable = new List<int>();
	public static List<int> yariwazaTable = new List<int>();
	// 個別の扱いをするスキルID・エフェクト番号
	public static List<int> dmgForceQuitIfInvalidEnemySkillIDs = new List<int>();
	public static List<int> emplayPCSelfAttackUseOriginalPosSkillIDs = new List<int>();
	public static List<int> emmvMonsterInvertEffectDataNums = new List<int>();
	public static List<int> emPriorityLowEffectDataNum = new List<int>();
	public static List<int> monplayInvertEffectDataNums = new List<int>();
	public static List<int> monsterSkillNotDispShieldIDs = new List<int>();

	public static void Init()
	{
		List<string[]> sso = new List<string[]>();
		List<string[]> em = new List<string[]>();
		List<string[]> mon = new List<string[]>();
		raster_data.Clear();
		m_offset.Clear();
		BgMap.read_text("effect_data.txt", (w, r) =>
		{
			switch (w[0])
			{
				case "sso": sso.Add(w); break;
				case "em": em.Add(w); break;
				case "mon": mon.Add(w); break;
				case "raster":
					raster_data[w[1]] = new RasterData {
						x_cycle = float.Parse(w[2]), x_swing = float.Parse(w[3]), x_speed = float.Parse(w[4]),
						y_cycle = float.Parse(w[5]), y_swing = float.Parse(w[6]), y_speed = float.Parse(w[7]) };
					break;
				case "offset": m_offset[w[1] + w[2]] = new Vector2(float.Parse(w[3]), float.Parse(w[4])); break;
			}
		});
		sso_tbl = Table(sso);
		equal_magni_sso_tbl = Table(em);
		mons_eff_tbl = Table(mon);
		sso_pri_tbl = new int[sso_tbl.Length];
		foreach (string[] w in sso) sso_pri_tbl[int.Parse(w[1])] = int.Parse(w[3]);
		m_sso_eff = new BattleEffect.SSObject[sso_tbl.Length];
		equal_magni_sso = new BattleEffect.SSObject[equal_magni_sso_tbl.Length];
		mons_eff = new BattleEffect.SSObject[mons_eff_tbl.Length];
	}

	// 「種別 番号 名前」の行から番号順の名前の表を作る
	private static string[] Table(List<string[]> rows)
	{
		int size = 0;
		foreach (string[] w in rows) size = Mathf.Max(size, int.Parse(w[1]) + 1);
		string[] tbl = new string[size];
		foreach (string[] w in rows) tbl[int.Parse(w[1])] = w[2];
		return tbl;
	}

	/// <summary>
	/// エフェクトのずれ。データに無ければ味方の立ちキャラの既定値
	/// </summary>
	public static Vector2 GetEffectOffset(int dataNum, EffectTarget target, EffectType type)
	{
		Vector2 ofs;
		if (m_offset.TryGetValue((type == EffectType.EqualMagni ? "em" : "mon") + dataNum, out ofs)) return ofs;
		return PLAYER_EFFECT_OFFSET;
	}
}
