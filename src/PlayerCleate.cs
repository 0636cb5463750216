/*
 * Builds the starting stats of the party member whose index is GameCore.m_partyWork._tsuikajun[0],
 * writing into that member's PlayerWork. A lazily created singleton keeps two values between
 * calls: the inheritance flag and m_heroIdx. Static properties and static wrappers reach that
 * singleton. _Inheritance copies a set of values from PlayerWorkDefaultDataTable and turns the
 * flag on. _SetPlayerParam layers a base status row with offsets from hosi_param and buki_param.
 * _InitCleatePlayer resets the member either through PlayerWork.Init or from the default table,
 * and it and _SetPlayerParam both branch on the flag, so it must be set before either runs.
 */
using UnityEngine;

public class PlayerCleate
{
    /// <summary>
    /// Rows are picked by partyWork._hero_star, so it must be 0–4. _SetPlayerParam adds column 0 to
    /// both _hp and _hp_max, and columns 1–7 to strength, dexterity, agility, endure, force, will
    /// and fascination in that order. For example, _hero_star 2 adds 10 to hp and 1 to strength.
    /// </summary>
    public static int[][] hosi_param = new int[][]
	{
		new int[]
		{
			-5,
			-1,
			0,
			2,
			-1,
			1,
			-1,
			1
		},
		new int[]
		{
			-10,
			-2,
			1,
			0,
			-2,
			2,
			1,
			1
		},
		new int[]
		{
			10,
			1,
			-1,
			-2,
			0,
			0,
			1,
			2
		},
		new int[]
		{
			5,
			2,
			-2,
			-1,
			2,
			-1,
			1,
			0
		},
		new int[]
		{
			0,
			0,
			2,
			1,
			1,
			-2,
			-2,
			1
		}
	};

    /// <summary>
    /// Rows are picked by partyWork._hero_favorite (0–8). The column layout matches hosi_param, and
    /// these offsets are added after it. For example, base hp 80 with _hero_star 2 (+10) and
    /// _hero_favorite 7 (+15) gives _hp and _hp_max of 105.
    /// </summary>
    public static int[][] buki_param = new int[][]
	{
		new int[]
		{
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			1
		},
		new int[]
		{
			5,
			1,
			-1,
			-2,
			2,
			0,
			1,
			-1
		},
		new int[]
		{
			10,
			3,
			-2,
			-1,
			1,
			-1,
			1,
			-2
		},
		new int[]
		{
			5,
			1,
			-1,
			1,
			-1,
			1,
			-1,
			-1
		},
		new int[]
		{
			-5,
			-1,
			1,
			2,
			-2,
			1,
			-1,
			2
		},
		new int[]
		{
			0,
			2,
			-1,
			1,
			1,
			0,
			-1,
			-1
		},
		new int[]
		{
			-10,
			0,
			3,
			0,
			-1,
			-2,
			1,
			1
		},
		new int[]
		{
			15,
			2,
			-3,
			1,
			3,
			-2,
			-1,
			-1
		},
		new int[]
		{
			-15,
			-2,
			2,
			-2,
			-3,
			3,
			1,
			2
		}
	};

	/// <summary>
	/// Source of _hirameki_type_id. The row is the member index _tsuikajun[0], so only 0–7 are
	/// valid, and the column is _hero_favorite. For example, member 4 with _hero_favorite 1 gets
	/// 10.
	/// </summary>
	public static int[][] hirameki_table = new int[][]
	{
		new int[]
		{
			2,
			3,
			4,
			5,
			6,
			11,
			8,
			9,
			1
		},
		new int[]
		{
			2,
			3,
			4,
			5,
			12,
			7,
			8,
			9,
			1
		},
		new int[]
		{
			2,
			3,
			4,
			5,
			12,
			7,
			8,
			9,
			1
		},
		new int[]
		{
			2,
			3,
			4,
			5,
			6,
			7,
			8,
			9,
			1
		},
		new int[]
		{
			2,
			10,
			4,
			5,
			6,
			11,
			8,
			9,
			1
		},
		new int[]
		{
			2,
			3,
			4,
			5,
			6,
			11,
			8,
			9,
			1
		},
		new int[]
		{
			2,
			3,
			4,
			5,
			6,
			7,
			8,
			9,
			1
		},
		new int[]
		{
			2,
			10,
			4,
			5,
			6,
			11,
			8,
			9,
			1
		}
	};

	/// <summary>
	/// Set true by _Inheritance. While it is true, _SetPlayerParam keeps the existing weapon skill,
	/// magic and point values, and _InitCleatePlayer restores from the default table instead of
	/// calling PlayerWork.Init.
	/// </summary>
	private bool m_isInheritance;

	/// <summary>
	/// Row of PlayerCleateBaseStatusData.status, which has eight rows, so 0–7.
	/// </summary>
	private int m_heroIdx;

	/// <summary>
	/// Written to _weapon1 and indexed by _hero_favorite; favorites 7 and 8 write 0.
	/// </summary>
	private readonly int[] syoki_buki = new int[]
	{
		9,
		20,
		31,
		38,
		49,
		57,
		68,
		0,
		0
	};

	private static PlayerCleate ms_instance = null;

	private PlayerCleate()
	{
	}

	public static PlayerCleate instance
	{
		get
		{
			if (PlayerCleate.ms_instance == null)
			{
				PlayerCleate.ms_instance = new PlayerCleate();
			}
			return PlayerCleate.ms_instance;
		}
	}

	public static bool isInheritance
	{
		get
		{
			return PlayerCleate.instance.m_isInheritance;
		}
		set
		{
			PlayerCleate.instance.m_isInheritance = value;
		}
	}

	public static int heroIdx
	{
		get
		{
			return PlayerCleate.instance.m_heroIdx;
		}
		set
		{
			PlayerCleate.instance.m_heroIdx = value;
		}
	}

	public static void Inheritance()
	{
		PlayerCleate.instance._Inheritance();
	}

	public static void SetPlayerParam()
	{
		PlayerCleate.instance._SetPlayerParam();
	}

	public static void InitCleatePlayer()
	{
		PlayerCleate.instance._InitCleatePlayer();
	}

	/// <summary>
	/// Copies the default hirameki type, seven attributes, destiny star and strong point of the
	/// member at _tsuikajun[0]. Hp, lp, weapons and skill levels are left as they are.
	/// </summary>
	private void _Inheritance()
	{
		PartyWork partyWork = GameCore.m_partyWork;
		int num = partyWork._tsuikajun[0];
		PlayerWork playerWork = GameCore.m_playerWork[num];
		PlayerWorkDefault playerWorkDefault = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[num];
		playerWork._hirameki_type_id = playerWorkDefault._hirameki;
		playerWork._strength = playerWorkDefault._strength;
		playerWork._dexterity = playerWorkDefault._dexterity;
		playerWork._agility = playerWorkDefault._agility;
		playerWork._endure = playerWorkDefault._endure;
		playerWork._force = playerWorkDefault._force;
		playerWork._will = playerWorkDefault._will;
		playerWork._fascination = playerWorkDefault._fascination;
		playerWork._destiny_star = playerWorkDefault._destiny_star;
		playerWork._strong_point = playerWorkDefault._strong_point;
		this.m_isInheritance = true;
	}

	/// <summary>
	/// Starts from the base row and adds both offset sets on top, so a second call does not stack
	/// offsets. Attributes, destiny star, strong point and hirameki type are overwritten even when
	/// inheriting, which replaces what _Inheritance copied.
	/// </summary>
	private void _SetPlayerParam()
	{
		PartyWork partyWork = GameCore.m_partyWork;
		int num = partyWork._tsuikajun[0];
		PlayerWork playerWork = GameCore.m_playerWork[num];
		PlayerWorkDefault playerWorkDefault = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[num];
		PlayerCleateBaseStatus playerCleateBaseStatus = PlayerCleateBaseStatusData.status[this.m_heroIdx];
		playerWork._hp = playerCleateBaseStatus._hp;
		playerWork._hp_max = playerCleateBaseStatus._hp;
		playerWork._lp_max = playerCleateBaseStatus._lp;
		playerWork._lp = playerCleateBaseStatus._lp;
		playerWork._strength = playerCleateBaseStatus._strength;
		playerWork._dexterity = playerCleateBaseStatus._dexterity;
		playerWork._agility = playerCleateBaseStatus._agility;
		playerWork._endure = playerCleateBaseStatus._endure;
		playerWork._force = playerCleateBaseStatus._force;
		playerWork._will = playerCleateBaseStatus._will;
		playerWork._fascination = playerCleateBaseStatus._fascination;
		// Stored one above the table index, so _hero_star 0 becomes 1.
		int hero_star = partyWork._hero_star;
		playerWork._hp += PlayerCleate.hosi_param[hero_star][0];
		playerWork._hp_max += PlayerCleate.hosi_param[hero_star][0];
		playerWork._strength += PlayerCleate.hosi_param[hero_star][1];
		playerWork._dexterity += PlayerCleate.hosi_param[hero_star][2];
		playerWork._agility += PlayerCleate.hosi_param[hero_star][3];
		playerWork._endure += PlayerCleate.hosi_param[hero_star][4];
		playerWork._force += PlayerCleate.hosi_param[hero_star][5];
		playerWork._will += PlayerCleate.hosi_param[hero_star][6];
		playerWork._fascination += PlayerCleate.hosi_param[hero_star][7];
		playerWork._destiny_star = hero_star + 1;
		int hero_favorite = partyWork._hero_favorite;
		playerWork._hp += PlayerCleate.buki_param[hero_favorite][0];
		playerWork._hp_max += PlayerCleate.buki_param[hero_favorite][0];
		playerWork._strength += PlayerCleate.buki_param[hero_favorite][1];
		playerWork._dexterity += PlayerCleate.buki_param[hero_favorite][2];
		playerWork._agility += PlayerCleate.buki_param[hero_favorite][3];
		playerWork._endure += PlayerCleate.buki_param[hero_favorite][4];
		playerWork._force += PlayerCleate.buki_param[hero_favorite][5];
		playerWork._will += PlayerCleate.buki_param[hero_favorite][6];
		playerWork._fascination += PlayerCleate.buki_param[hero_favorite][7];
		// Also one above the index, so _hero_favorite 8 becomes 9.
		playerWork._strong_point = hero_favorite + 1;
		playerWork._hirameki_type_id = PlayerCleate.hirameki_table[num][hero_favorite];
		playerWork._weapon1 = this.syoki_buki[hero_favorite];
		// A fresh character takes its weapon skills from the base row and starts with every magic
		// level and both jyutu point values at 0.
		if (!this.m_isInheritance)
		{
			playerWork._slash = playerCleateBaseStatus._slash;
			playerWork._beat = playerCleateBaseStatus._beat;
			playerWork._thrust = playerCleateBaseStatus._thrust;
			playerWork._shoot = playerCleateBaseStatus._shoot;
			playerWork._wrestle = playerCleateBaseStatus._wrestle;
			playerWork._souryu = 0;
			playerWork._syuchoh = 0;
			playerWork._byakko = 0;
			playerWork._genbu = 0;
			playerWork._sun = 0;
			playerWork._moon = 0;
			playerWork._jyutu_p_max = 0;
			playerWork._jyutu_p = 0;
		}
		// Raises the skill tied to the favorite by one, but only while it still equals the
		// member's default value. Favorites 0–1 map to slash, 2–3 to beat, 4–5 to thrust, 6 to
		// shoot and 7 to wrestle; 8 matches no case.
		switch (hero_favorite)
		{
		case 0:
		case 1:
			if (playerWork._slash == playerWorkDefault._slash)
			{
				playerWork._slash++;
			}
			break;
		case 2:
		case 3:
			if (playerWork._beat == playerWorkDefault._beat)
			{
				playerWork._beat++;
			}
			break;
		case 4:
		case 5:
			if (playerWork._thrust == playerWorkDefault._thrust)
			{
				playerWork._thrust++;
			}
			break;
		case 6:
			if (playerWork._shoot == playerWorkDefault._shoot)
			{
				playerWork._shoot++;
			}
			break;
		case 7:
			if (playerWork._wrestle == playerWorkDefault._wrestle)
			{
				playerWork._wrestle++;
			}
			break;
		}
		// Computed after the raise above, as 2 × the highest weapon skill + the sum of all five,
		// and current points start full. For example, skills 3, 0, 0, 0, 0 give 3×2 + 3 = 9.
		if (!this.m_isInheritance)
		{
			playerWork._waza_p_max = Mathf.Max(new int[]
			{
				playerWork._slash,
				playerWork._beat,
				playerWork._thrust,
				playerWork._shoot,
				playerWork._wrestle
			}) * 2 + playerWork._slash + playerWork._beat + playerWork._thrust + playerWork._shoot + playerWork._wrestle;
			playerWork._waza_p = playerWork._waza_p_max;
		}
		// Favorite 8 grants one level in the school named by the default _guardian (1–6), but only
		// when no magic level is above 0; any other _guardian adds no level. Jyutu points become 5
		// only while their maximum is 0.
		if (hero_favorite == 8 && playerWork._souryu <= 0 && playerWork._syuchoh <= 0 && playerWork._byakko <= 0 && playerWork._genbu <= 0 && playerWork._sun <= 0 && playerWork._moon <= 0)
		{
			switch (playerWorkDefault._guardian)
			{
			case 1:
				playerWork._souryu++;
				break;
			case 2:
				playerWork._syuchoh++;
				break;
			case 3:
				playerWork._byakko++;
				break;
			case 4:
				playerWork._genbu++;
				break;
			case 5:
				playerWork._sun++;
				break;
			case 6:
				playerWork._moon++;
				break;
			}
			if (playerWork._jyutu_p_max == 0)
			{
				playerWork._jyutu_p = 5;
				playerWork._jyutu_p_max = 5;
			}
		}
	}

	/// <summary>
	/// Without inheritance, hands the whole reset to PlayerWork.Init and returns. With inheritance,
	/// it restores hp, lp, attributes, all four weapon slots, destiny star and strong point from
	/// the default table, and leaves skills, magic, points and hirameki type untouched.
	/// </summary>
	private void _InitCleatePlayer()
	{
		PartyWork partyWork = GameCore.m_partyWork;
		int num = partyWork._tsuikajun[0];
		if (!this.m_isInheritance)
		{
			PlayerWork.Init(num, GameCore.m_playerWork);
			return;
		}
		PlayerWork playerWork = GameCore.m_playerWork[num];
		PlayerWorkDefault playerWorkDefault = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[num];
		playerWork._hp = playerWorkDefault._hp;
		playerWork._hp_max = playerWorkDefault._hp;
		playerWork._lp_max = playerWorkDefault._lp;
		playerWork._lp = playerWorkDefault._lp;
		playerWork._strength = playerWorkDefault._strength;
		playerWork._dexterity = playerWorkDefault._dexterity;
		playerWork._agility = playerWorkDefault._agility;
		playerWork._endure = playerWorkDefault._endure;
		playerWork._force = playerWorkDefault._force;
		playerWork._will = playerWorkDefault._will;
		playerWork._fascination = playerWorkDefault._fascination;
		playerWork._weapon0 = playerWorkDefault._weapon0;
		playerWork._weapon1 = playerWorkDefault._weapon1;
		playerWork._weapon2 = playerWorkDefault._weapon2;
		playerWork._weapon3 = playerWorkDefault._weapon3;
		playerWork._destiny_star = playerWorkDefault._destiny_star;
		playerWork._strong_point = playerWorkDefault._strong_point;
	}
}
