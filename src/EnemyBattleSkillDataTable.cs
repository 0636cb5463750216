/*
 * Maps integer ids to enemy skill names through a static table and a linear lookup. Each table
 * entry pairs two name strings with a list of ids. search_monster_skill_name scans the entries in
 * array order and returns the _skillName field of the first entry whose list holds the requested
 * id. Because the first match wins, the order of the array decides the answer whenever an id
 * appears in more than one entry. The static initializer builds the table before the method's
 * first read of it, so the method needs no setup call.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// All members are static, so every caller shares the same table array and the same lookup, and no
/// instance is needed to use them.
/// </summary>
public class EnemyBattleSkillDataTable
{
	/// <summary>
	/// Returns the _skillName of the first table entry whose _animationNum list contains id,
	/// scanning from index 0 upward. Examples traced through the table: id 16 matches Bite at index
	/// 16 before the later Tri Strike and Double Attack entries; id 109 matches Speed Up before
	/// Tackle; id 9 matches Wind Dart through its ten-id list, even though index 9 holds 8; id -1
	/// matches the empty-string entry at index 11. Matching is by list contents, not by position:
	/// index 21 holds 201, so an entry's index is not its id.
	/// </summary>
	public static string search_monster_skill_name(int id)
	{
		// When no entry contains id, Array.Find returns the default value of EnemyBattleSkillData,
		// and the field access then runs on that default. If that type is a class, the default is
		// null and the access throws NullReferenceException, so any id passed in has to appear in
		// some entry's list. Each call reads the current EnemyBattleSkillTable field, so it
		// searches whatever array is assigned at that moment, and a null array makes Array.Find
		// throw ArgumentNullException. The cost grows with the number of entries plus the ids
		// checked in each entry's list.
		return Array.Find<EnemyBattleSkillData>(EnemyBattleSkillDataTable.EnemyBattleSkillTable, (EnemyBattleSkillData x) => x._animationNum.Contains(id))._skillName;
	}

	/// <summary>
	/// Entries are order-sensitive: where an id repeats, search_monster_skill_name can return only
	/// the earliest entry that holds it. For example, 52 appears in Life Break, Hooligan Slash and
	/// a second Life Break, and the lookup always yields the first Life Break. Likewise, 8 appears
	/// at indexes 8 and 9, both with empty names, and 84 resolves to Buster Swing rather than Trip.
	/// Inserting, removing or reordering entries above a shared id changes which name that id
	/// resolves to. Adding a new entry with an id that already appears earlier has no effect on
	/// lookups.
	/// </summary>
	public static EnemyBattleSkillData[] EnemyBattleSkillTable = new EnemyBattleSkillData[]
	{
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			0
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			1
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			2
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			3
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			4
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			5
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			6
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			7
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			8
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			8
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			1
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData(string.Empty, string.Empty, new List<int>
		{
			12
		}),
		new EnemyBattleSkillData("マイティサイクロン", "Mighty Cyclone", new List<int>
		{
			13
		}),
		new EnemyBattleSkillData("ファイナルストライク", "Final Strike", new List<int>
		{
			14
		}),
		new EnemyBattleSkillData("かぎ爪", "Scratch", new List<int>
		{
			15
		}),
		new EnemyBattleSkillData("牙", "Bite", new List<int>
		{
			16
		}),
		new EnemyBattleSkillData("ファングラッシュ", "Feral Pounce", new List<int>
		{
			17
		}),
		new EnemyBattleSkillData("角", "Horn Rush", new List<int>
		{
			18
		}),
		new EnemyBattleSkillData("チャージ", "Charge", new List<int>
		{
			19
		}),
		new EnemyBattleSkillData("ノッキング", "Knock", new List<int>
		{
			20
		}),
		new EnemyBattleSkillData("刺", "Splinter", new List<int>
		{
			201
		}),
		new EnemyBattleSkillData("針", "Needle", new List<int>
		{
			22
		}),
		new EnemyBattleSkillData("針", "Needle", new List<int>
		{
			23
		}),
		new EnemyBattleSkillData("針", "Needle", new List<int>
		{
			24
		}),
		new EnemyBattleSkillData("針", "Needle", new List<int>
		{
			211
		}),
		new EnemyBattleSkillData("エルフショット", "Elfshot", new List<int>
		{
			26
		}),
		new EnemyBattleSkillData("ラットフィーバー", "Rat Fever", new List<int>
		{
			27
		}),
		new EnemyBattleSkillData("グライダースパイク", "Glider Spike", new List<int>
		{
			28
		}),
		new EnemyBattleSkillData("ぶちかまし", "Open Fist", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("毒爪", "Poison Claw", new List<int>
		{
			30
		}),
		new EnemyBattleSkillData("毒牙", "Poison Fang", new List<int>
		{
			31
		}),
		new EnemyBattleSkillData("毒撃", "Poison Strike", new List<int>
		{
			32
		}),
		new EnemyBattleSkillData("毒針", "Poison Needles", new List<int>
		{
			33
		}),
		new EnemyBattleSkillData("毒針", "Poison Needles", new List<int>
		{
			34
		}),
		new EnemyBattleSkillData("毒針", "Poison Needles", new List<int>
		{
			35
		}),
		new EnemyBattleSkillData("毒針", "Poison Needles", new List<int>
		{
			36
		}),
		new EnemyBattleSkillData("マヒ爪", "Paralysis Claw", new List<int>
		{
			37
		}),
		new EnemyBattleSkillData("ブレードネット", "Blade Net", new List<int>
		{
			38
		}),
		new EnemyBattleSkillData("やきごて", "Branding Iron", new List<int>
		{
			39
		}),
		new EnemyBattleSkillData("クチバシ", "Beak", new List<int>
		{
			40
		}),
		new EnemyBattleSkillData("ブラックジャック", "Blackjack", new List<int>
		{
			41
		}),
		new EnemyBattleSkillData("ダガージョウ", "Dagger Jaw", new List<int>
		{
			42
		}),
		new EnemyBattleSkillData("超高速ナブラ", "Flash Nabla", new List<int>
		{
			43
		}),
		new EnemyBattleSkillData("岩石", "Rock Throw", new List<int>
		{
			44
		}),
		new EnemyBattleSkillData("体当たり", "Tackle", new List<int>
		{
			45
		}),
		new EnemyBattleSkillData("エンジン全開", "Full Throttle", new List<int>
		{
			46
		}),
		new EnemyBattleSkillData("体当たり", "Tackle", new List<int>
		{
			47
		}),
		new EnemyBattleSkillData("スピード", "Speed Up", new List<int>
		{
			109
		}),
		new EnemyBattleSkillData("ライフブレイク", "Life Break", new List<int>
		{
			52
		}),
		new EnemyBattleSkillData("なぎ払い", "Knee Split", new List<int>
		{
			50
		}),
		new EnemyBattleSkillData("かすみ二段", "Dual Myst", new List<int>
		{
			51
		}),
		new EnemyBattleSkillData("外道剣", "Hooligan Slash", new List<int>
		{
			52
		}),
		new EnemyBattleSkillData("バックスタッブ", "Backstab", new List<int>
		{
			53
		}),
		new EnemyBattleSkillData("龍尾返し", "Draken Tailspin", new List<int>
		{
			54
		}),
		new EnemyBattleSkillData("みね打ち", "Blunt Strike", new List<int>
		{
			55
		}),
		new EnemyBattleSkillData("巻き打ち", "Sunder", new List<int>
		{
			239
		}),
		new EnemyBattleSkillData("スマッシュ", "Smash", new List<int>
		{
			57
		}),
		new EnemyBattleSkillData("払い抜け", "Sweep Rush", new List<int>
		{
			58
		}),
		new EnemyBattleSkillData("烈風剣", "Storm Blade", new List<int>
		{
			59
		}),
		new EnemyBattleSkillData("遠当て", "Longshot", new List<int>
		{
			60
		}),
		new EnemyBattleSkillData("巻き斬り", "Hook Slash", new List<int>
		{
			61
		}),
		new EnemyBattleSkillData("三段斬り", "Triple Slash", new List<int>
		{
			62
		}),
		new EnemyBattleSkillData("五段斬り", "Quint Slash", new List<int>
		{
			63
		}),
		new EnemyBattleSkillData("マルチウェイ", "Multiway", new List<int>
		{
			64
		}),
		new EnemyBattleSkillData("舞千鳥", "Dancing Plover", new List<int>
		{
			65
		}),
		new EnemyBattleSkillData("超振動剣", "Vibrato Blade", new List<int>
		{
			66
		}),
		new EnemyBattleSkillData("トマホーク", "Tomahawk", new List<int>
		{
			67
		}),
		new EnemyBattleSkillData("スカルクラッシュ", "Skull Crush", new List<int>
		{
			68
		}),
		new EnemyBattleSkillData("ハイパーハンマー", "Hyper Hammer", new List<int>
		{
			69
		}),
		new EnemyBattleSkillData("大回転", "Slalom", new List<int>
		{
			70
		}),
		new EnemyBattleSkillData("のみこむ", "Swallow", new List<int>
		{
			11
		}),
		new EnemyBattleSkillData("脳天割り", "Headblow", new List<int>
		{
			72
		}),
		new EnemyBattleSkillData("ハードヒット", "Heartbeat", new List<int>
		{
			73
		}),
		new EnemyBattleSkillData("骨砕き", "Bonecrusher", new List<int>
		{
			74
		}),
		new EnemyBattleSkillData("大震撃", "Seismic Strike", new List<int>
		{
			75
		}),
		new EnemyBattleSkillData("削岩撃", "Rock Splitter", new List<int>
		{
			76
		}),
		new EnemyBattleSkillData("グランドクロウズ", "Ground Claws", new List<int>
		{
			77
		}),
		new EnemyBattleSkillData("フェイント", "Feint", new List<int>
		{
			78
		}),
		new EnemyBattleSkillData("アクセルスナイパー", "Accel Sniper", new List<int>
		{
			79
		}),
		new EnemyBattleSkillData("インプリズン", "Imprison", new List<int>
		{
			80
		}),
		new EnemyBattleSkillData("マインドステア", "Mind Stare", new List<int>
		{
			81
		}),
		new EnemyBattleSkillData("スクリュードライバー", "Screwdriver", new List<int>
		{
			82
		}),
		new EnemyBattleSkillData("バスタースイング", "Buster Swing", new List<int>
		{
			84
		}),
		new EnemyBattleSkillData("足払い", "Trip", new List<int>
		{
			84
		}),
		new EnemyBattleSkillData("二段突き", "Double Stab", new List<int>
		{
			85
		}),
		new EnemyBattleSkillData("エイミング", "Aim", new List<int>
		{
			86
		}),
		new EnemyBattleSkillData("脳削り", "Brain Rake", new List<int>
		{
			87
		}),
		new EnemyBattleSkillData("ミヅチ", "Mizuchi", new List<int>
		{
			88
		}),
		new EnemyBattleSkillData("大車輪", "Giant Swing", new List<int>
		{
			89
		}),
		new EnemyBattleSkillData("ダート", "Dart", new List<int>
		{
			90
		}),
		new EnemyBattleSkillData("影ぬい", "Stunner", new List<int>
		{
			91
		}),
		new EnemyBattleSkillData("でたらめ矢", "Haphazard Arrow", new List<int>
		{
			92
		}),
		new EnemyBattleSkillData("イド・ブレイク", "Id Break", new List<int>
		{
			93
		}),
		new EnemyBattleSkillData("五本射ち", "Five Shot", new List<int>
		{
			94
		}),
		new EnemyBattleSkillData("十本射ち", "Ten Shot", new List<int>
		{
			95
		}),
		new EnemyBattleSkillData("ダートスペシャル", "Dart Special", new List<int>
		{
			96
		}),
		new EnemyBattleSkillData("エルフダート", "Elf Dart", new List<int>
		{
			97
		}),
		new EnemyBattleSkillData("でたらめダート", "Haphazard Dart", new List<int>
		{
			98
		}),
		new EnemyBattleSkillData("死ね矢", "Death Arrow", new List<int>
		{
			99
		}),
		new EnemyBattleSkillData("ねこだまし", "Fake Out", new List<int>
		{
			100
		}),
		new EnemyBattleSkillData("キック", "Kick", new List<int>
		{
			101
		}),
		new EnemyBattleSkillData("強打", "Smite", new List<int>
		{
			102
		}),
		new EnemyBattleSkillData("最強打", "Strong Blow", new List<int>
		{
			103
		}),
		new EnemyBattleSkillData("触手", "Tentacle", new List<int>
		{
			104
		}),
		new EnemyBattleSkillData("触手", "Tentacle", new List<int>
		{
			105
		}),
		new EnemyBattleSkillData("ふみつけ", "Stomp", new List<int>
		{
			106
		}),
		new EnemyBattleSkillData("突進", "Rush", new List<int>
		{
			107
		}),
		new EnemyBattleSkillData("サミング", "Eye Poke", new List<int>
		{
			108
		}),
		new EnemyBattleSkillData("体当たり", "Tackle", new List<int>
		{
			109
		}),
		new EnemyBattleSkillData("ぶちかまし", "Open Fist", new List<int>
		{
			110
		}),
		new EnemyBattleSkillData("尾撃", "Tailwhip", new List<int>
		{
			111
		}),
		new EnemyBattleSkillData("地震", "Earthquake", new List<int>
		{
			112
		}),
		new EnemyBattleSkillData("稲妻キック", "Thunder Kick", new List<int>
		{
			113
		}),
		new EnemyBattleSkillData("かざぐるま", "Windmill", new List<int>
		{
			114
		}),
		new EnemyBattleSkillData("まきつき", "Windup", new List<int>
		{
			115
		}),
		new EnemyBattleSkillData("まきつき", "Windup", new List<int>
		{
			116
		}),
		new EnemyBattleSkillData("体落とし", "Body Slam", new List<int>
		{
			117
		}),
		new EnemyBattleSkillData("ステップ", "Step", new List<int>
		{
			118
		}),
		new EnemyBattleSkillData("スミ", "Coal", new List<int>
		{
			119
		}),
		new EnemyBattleSkillData("吸血", "Bloodsuck", new List<int>
		{
			120
		}),
		new EnemyBattleSkillData("体力吸収", "HP Absorb", new List<int>
		{
			121
		}),
		new EnemyBattleSkillData("吸血", "Bloodsuck", new List<int>
		{
			122
		}),
		new EnemyBattleSkillData("メガサクション", "Mega Suction", new List<int>
		{
			123
		}),
		new EnemyBattleSkillData("催眠", "Hypnosis", new List<int>
		{
			124
		}),
		new EnemyBattleSkillData("催眠", "Hypnosis", new List<int>
		{
			125
		}),
		new EnemyBattleSkillData("ララバイ", "Lullaby", new List<int>
		{
			126
		}),
		new EnemyBattleSkillData("ナイトコール", "Night Call", new List<int>
		{
			127
		}),
		new EnemyBattleSkillData("花粉", "Pollen", new List<int>
		{
			128
		}),
		new EnemyBattleSkillData("花粉", "Pollen", new List<int>
		{
			129
		}),
		new EnemyBattleSkillData("花粉", "Pollen", new List<int>
		{
			130
		}),
		new EnemyBattleSkillData("花粉", "Pollen", new List<int>
		{
			131
		}),
		new EnemyBattleSkillData("スフィンクスリドル", "Sphinx Riddle", new List<int>
		{
			48
		}),
		new EnemyBattleSkillData("胞子", "Spore", new List<int>
		{
			133
		}),
		new EnemyBattleSkillData("胞子", "Spore", new List<int>
		{
			134
		}),
		new EnemyBattleSkillData("胞子", "Spore", new List<int>
		{
			135
		}),
		new EnemyBattleSkillData("ビートルジュース", "Beetle Juice", new List<int>
		{
			136
		}),
		new EnemyBattleSkillData("溶解液", "Dissolve", new List<int>
		{
			137
		}),
		new EnemyBattleSkillData("粘液", "Phlegm", new List<int>
		{
			138
		}),
		new EnemyBattleSkillData("毒液", "Poison Liquid", new List<int>
		{
			139
		}),
		new EnemyBattleSkillData("スパイダーネット", "Spider Net", new List<int>
		{
			140
		}),
		new EnemyBattleSkillData("死神のカマ", "Reaper Scythe", new List<int>
		{
			141
		}),
		new EnemyBattleSkillData("ライフスティール", "Life Steal", new List<int>
		{
			142
		}),
		new EnemyBattleSkillData("テラーボイス", "Terror Voice", new List<int>
		{
			143
		}),
		new EnemyBattleSkillData("フェロモン", "Pheromone", new List<int>
		{
			144
		}),
		new EnemyBattleSkillData("エクトプラズムネット", "Ectoplasm Net", new List<int>
		{
			145
		}),
		new EnemyBattleSkillData("凝視", "Gaze", new List<int>
		{
			146
		}),
		new EnemyBattleSkillData("凝視", "Gaze", new List<int>
		{
			147
		}),
		new EnemyBattleSkillData("凝視", "Gaze", new List<int>
		{
			148
		}),
		new EnemyBattleSkillData("パワーセーブ", "Power Save", new List<int>
		{
			149
		}),
		new EnemyBattleSkillData("超音波", "Ultrasonic Wave", new List<int>
		{
			150
		}),
		new EnemyBattleSkillData("超音波", "Ultrasonic Wave", new List<int>
		{
			151
		}),
		new EnemyBattleSkillData("サイレン", "Siren", new List<int>
		{
			152
		}),
		new EnemyBattleSkillData("カウンター", "Counter", new List<int>
		{
			153
		}),
		new EnemyBattleSkillData("明王拳", "Wisdom Fist", new List<int>
		{
			154
		}),
		new EnemyBattleSkillData("火炎", "Flame", new List<int>
		{
			155
		}),
		new EnemyBattleSkillData("火炎", "Flame", new List<int>
		{
			156
		}),
		new EnemyBattleSkillData("フェイタルミラー", "Fatal Mirror", new List<int>
		{
			157
		}),
		new EnemyBattleSkillData("クリスタライザー", "Crystalizer", new List<int>
		{
			158
		}),
		new EnemyBattleSkillData("冷気", "Frost", new List<int>
		{
			159
		}),
		new EnemyBattleSkillData("冷気", "Frost", new List<int>
		{
			160
		}),
		new EnemyBattleSkillData("ポイゾンスピッド", "Poison Speed", new List<int>
		{
			161
		}),
		new EnemyBattleSkillData("毒霧", "Poison Mist", new List<int>
		{
			162
		}),
		new EnemyBattleSkillData("猛毒ガス", "Deadly Gas", new List<int>
		{
			163
		}),
		new EnemyBattleSkillData("猛毒ガス", "Deadly Gas", new List<int>
		{
			164
		}),
		new EnemyBattleSkillData("高温ガス", "Scalding Gas", new List<int>
		{
			165
		}),
		new EnemyBattleSkillData("高温ガス", "Scalding Gas", new List<int>
		{
			166
		}),
		new EnemyBattleSkillData("電撃", "Lightning", new List<int>
		{
			167
		}),
		new EnemyBattleSkillData("強酸", "Chloric Acid", new List<int>
		{
			168
		}),
		new EnemyBattleSkillData("アシッドスプレー", "Acid Spray", new List<int>
		{
			169
		}),
		new EnemyBattleSkillData("ウィンドダート", "Wind Dart", new List<int>
		{
			9,
			10,
			223,
			236,
			240,
			241,
			244,
			245,
			246,
			247
		}),
		new EnemyBattleSkillData("ナップ", "Nap", new List<int>
		{
			171
		}),
		new EnemyBattleSkillData("ダンシングリーフ", "Dancing Leaf", new List<int>
		{
			12
		}),
		new EnemyBattleSkillData("ソーンバインド", "Thorn Bind", new List<int>
		{
			173
		}),
		new EnemyBattleSkillData("サクション", "Suction", new List<int>
		{
			174
		}),
		new EnemyBattleSkillData("トルネード", "Tornado", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("龍神降臨", "Dragon's Descent", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("エアスラッシュ", "Air Slash", new List<int>
		{
			248,
			249
		}),
		new EnemyBattleSkillData("ハードファイア", "Hard Fire", new List<int>
		{
			178
		}),
		new EnemyBattleSkillData("セルフバーニング", "Self-immolation", new List<int>
		{
			179,
			21
		}),
		new EnemyBattleSkillData("フェザーシール", "Feather Seal", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("バードソング", "Bird Song", new List<int>
		{
			181
		}),
		new EnemyBattleSkillData("ファイアウォール", "Firewall", new List<int>
		{
			182,
			29
		}),
		new EnemyBattleSkillData("リヴァイヴァ", "Revive", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("ストーンバレット", "Stone Barrett", new List<int>
		{
			184
		}),
		new EnemyBattleSkillData("ベルセルク", "Berserk", new List<int>
		{
			185
		}),
		new EnemyBattleSkillData("クラック", "Crack", new List<int>
		{
			186
		}),
		new EnemyBattleSkillData("ストーンスキン", "Stoneskin", new List<int>
		{
			187
		}),
		new EnemyBattleSkillData("アースヒール", "Earth Heal", new List<int>
		{
			250,
			252
		}),
		new EnemyBattleSkillData("タッチゴールド", "Gilden Touch", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("超重力", "Gravity Pull", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("スコール", "Squall", new List<int>
		{
			191
		}),
		new EnemyBattleSkillData("生命の水", "Life Water", new List<int>
		{
			253,
			172,
			175
		}),
		new EnemyBattleSkillData("神秘の水", "Mystery Water", new List<int>
		{
			193
		}),
		new EnemyBattleSkillData("ウォーターボール", "Water Pole", new List<int>
		{
			194
		}),
		new EnemyBattleSkillData("スパークリングミスト", "Sparkling Mist", new List<int>
		{
			195
		}),
		new EnemyBattleSkillData("サンダークラップ", "Thunderclap", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("クイックタイム", "Hasten Time", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("サンシャイン", "Sunshine", new List<int>
		{
			176,
			180
		}),
		new EnemyBattleSkillData("ヒートウェイヴ", "Heat Wave", new List<int>
		{
			199
		}),
		new EnemyBattleSkillData("スターフィクサー", "Star Fixer", new List<int>
		{
			200
		}),
		new EnemyBattleSkillData("デイブレーク", "Daybreak", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("太陽風", "Solar Wind", new List<int>
		{
			202
		}),
		new EnemyBattleSkillData("再生光", "Regen Flash", new List<int>
		{
			203
		}),
		new EnemyBattleSkillData("幻日", "Parhelion", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("シャドウボルト", "Shadowbolt", new List<int>
		{
			183,
			189
		}),
		new EnemyBattleSkillData("ムーングロウ", "Moonglow", new List<int>
		{
			206
		}),
		new EnemyBattleSkillData("ソウルフリーズ", "Soul Freeze", new List<int>
		{
			207
		}),
		new EnemyBattleSkillData("ムーンシャイン", "Moonshine", new List<int>
		{
			208
		}),
		new EnemyBattleSkillData("月読の鏡", "Lunar Mirrow", new List<int>
		{
			209
		}),
		new EnemyBattleSkillData("幻惑光", "Glamor Glow", new List<int>
		{
			210
		}),
		new EnemyBattleSkillData("シャドウサーバント", "Shadow Servant", new List<int>
		{
			127
		}),
		new EnemyBattleSkillData("ハウリング", "Howl", new List<int>
		{
			212
		}),
		new EnemyBattleSkillData("アビスの風", "Abyss Wind", new List<int>
		{
			213
		}),
		new EnemyBattleSkillData("獣魔の翼", "Beast Wing", new List<int>
		{
			214
		}),
		new EnemyBattleSkillData("闇の翼", "Dark Wing", new List<int>
		{
			215
		}),
		new EnemyBattleSkillData("けい惑の砂", "Martian Sand", new List<int>
		{
			216
		}),
		new EnemyBattleSkillData("トータルエクリプス", "Eclipse", new List<int>
		{
			217
		}),
		new EnemyBattleSkillData("地形戻す", "blank", new List<int>
		{
			218
		}),
		new EnemyBattleSkillData("魔王の盾", "Archfiend Shield", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("イビルウィスパー", "Evil Whisper", new List<int>
		{
			220
		}),
		new EnemyBattleSkillData("ナイトメア", "Nightmare", new List<int>
		{
			221
		}),
		new EnemyBattleSkillData("インサニティ", "Insanity", new List<int>
		{
			222
		}),
		new EnemyBattleSkillData("メイルシュトローム", "Maelstrom", new List<int>
		{
			224,
			225
		}),
		new EnemyBattleSkillData("dummy", "Tidal Wave", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("dummy", "blank", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("アースライザー", "Earth Riser", new List<int>
		{
			226
		}),
		new EnemyBattleSkillData("アースライザー", "Earth Riser", new List<int>
		{
			227,
			238
		}),
		new EnemyBattleSkillData("自爆", "Implode", new List<int>
		{
			19
		}),
		new EnemyBattleSkillData("ライトボール", "Light Ball", new List<int>
		{
			229
		}),
		new EnemyBattleSkillData("フリーズバリア", "Frigid Veil", new List<int>
		{
			230,
			237
		}),
		new EnemyBattleSkillData("誘惑", "Allure", new List<int>
		{
			231
		}),
		new EnemyBattleSkillData("誘惑", "Seduce", new List<int>
		{
			232
		}),
		new EnemyBattleSkillData("ファイアボール", "Fireball", new List<int>
		{
			233
		}),
		new EnemyBattleSkillData("サンダーボール", "Thunderball", new List<int>
		{
			234
		}),
		new EnemyBattleSkillData("落雷", "Thunderbolt", new List<int>
		{
			235
		}),
		new EnemyBattleSkillData("マッドサンダー", "Mad Thunder", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("blank", "blank", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("ライフブレイク", "Life Break", new List<int>
		{
			52
		}),
		new EnemyBattleSkillData("スイッチ", "Switch", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("ミノスクラッシュ", "Minos Crush", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("死人ゴケ", "Corpsify", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("ウォーターポール", "Water Pole", new List<int>
		{
			56
		}),
		new EnemyBattleSkillData("dummy", "blank", new List<int>
		{
			132
		}),
		new EnemyBattleSkillData("三連撃", "Tri Strike", new List<int>
		{
			16
		}),
		new EnemyBattleSkillData("ダブルアタック", "Double Attack", new List<int>
		{
			16
		}),
		new EnemyBattleSkillData("マルチショット", "Multishot", new List<int>
		{
			5
		}),
		new EnemyBattleSkillData("吸血", "Bloodsuck", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("三連撃", "Tri Strike", new List<int>
		{
			16
		}),
		new EnemyBattleSkillData("三連撃", "Tri Strike", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("三連撃", "Tri Strike", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("ツインスパイク", "Twin Spike", new List<int>
		{
			251
		}),
		new EnemyBattleSkillData("トリニティブラスター", "Trinity Blaster", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("トリニティブラスター", "Trinity Blaster", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("カオスディザスター", "Chaos Disaster", new List<int>
		{
			-1
		}),
		new EnemyBattleSkillData("blank", "blank", new List<int>
		{
			-1
		})
	};

	/// <summary>
	/// Has no initializer, so it holds null until other code assigns an array to it. Reading its
	/// length or elements before that throws NullReferenceException.
	/// </summary>
	public static int[] animeNum;
}
