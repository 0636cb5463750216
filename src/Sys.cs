/*
 * Groups constants and static helpers for input, colour, drawing and randomness. Key state lives
 * in the four-entry key array and is tested either by bit index (checkKey) or by mask (checkKey2)
 * against the KEY_ values. Text and number drawing map logical coordinates to screen pixels
 * through get_screen_x and get_screen_y, and pick a colour from strcoltbl by the low four bits of
 * a type value before passing it to GS. Rand draws from one shared System.Random.
 */
using System;
using UnityEngine;

public class Sys
{
	public const int DEFAULT_FRAME = 33;

	public const int BUTTON_U = 0;

	public const int BUTTON_D = 1;

	public const int BUTTON_L = 2;

	public const int BUTTON_R = 3;

	public const int BUTTON_0 = 4;

	public const int BUTTON_1 = 5;

	public const int BUTTON_2 = 6;

	public const int BUTTON_3 = 7;

	public const int BUTTON_RB = 8;

	public const int BUTTON_LB = 9;

	public const int BUTTON_START = 10;

	public const int BUTTON_ESCAPE = 11;

	public const int BUTTON_BUCK = 12;

	public const int BUTTON_NUM = 12;

	/// <summary>
	/// KEY_ values are bit masks for checkKey2; several names share one bit, so KEY_CANCEL and
	/// KEY_DASH (32), or KEY_MENU, KEY_CLOSE, KEY_INFO and KEY_GIVE_UP (64), cannot be told apart.
	/// </summary>
	public const int KEY_U = 1;

	public const int KEY_D = 2;

	public const int KEY_L = 4;

	public const int KEY_R = 8;

	public const int KEY_OK = 16;

	public const int KEY_CANCEL = 32;

	public const int KEY_DASH = 32;

	public const int KEY_MENU = 64;

	public const int KEY_CLOSE = 64;

	public const int KEY_INFO = 64;

	public const int KEY_GIVE_UP = 64;

	public const int KEY_MAP = 128;

	public const int KEY_CHANGE = 128;

	public const int KEY_SCENARIO = 128;

	public const int KEY_JINKEIWAZA = 128;

	public const int KEY_PARTNERS = 128;

	public const int KEY_R2 = 256;

	public const int KEY_L2 = 512;

	public const int KEY_START = 1024;

	public const int KEY_PAUSE = 1024;

	public const int KEY_GAME_END = 2048;

	public const int KEY_BACK = 4096;

	/// <summary>
	/// Union of six bits: 16 + 32 + 64 + 128 + 256 + 512 = 1008, the OK, cancel, menu, map, R2 and
	/// L2 masks together.
	/// </summary>
	public const int KEY_MSG = 1008;

	public const int BATTLE_SE = 0;

	public const int EVENT_SE = 1;

	public const int OTHER_SE = 2;

	public const int SE_TYPE_MAX = 3;

	public const int BGM_END = 51;

	/// <summary>
	/// SE_ constants number 0 through 62 in the order listed; SE_BEEP, SE_CURSOL and SE_KETTEI sit
	/// apart at 211 to 213.
	/// </summary>
	public const int SE_00 = 0;

	public const int SE_03 = 1;

	public const int SE_05 = 2;

	public const int SE_06 = 3;

	public const int SE_09 = 4;

	public const int SE_0A = 5;

	public const int SE_0B = 6;

	public const int SE_0D = 7;

	public const int SE_0E = 8;

	public const int SE_11 = 9;

	public const int SE_12 = 10;

	public const int SE_15 = 11;

	public const int SE_16 = 12;

	public const int SE_18 = 13;

	public const int SE_19 = 14;

	public const int SE_1B = 15;

	public const int SE_1D = 16;

	public const int SE_1E = 17;

	public const int SE_25 = 18;

	public const int SE_27 = 19;

	public const int SE_28 = 20;

	public const int SE_2D = 21;

	public const int SE_31 = 22;

	public const int SE_34 = 23;

	public const int SE_37 = 24;

	public const int SE_39 = 25;

	public const int SE_3E = 26;

	public const int SE_40 = 27;

	public const int SE_41 = 28;

	public const int SE_48 = 29;

	public const int SE_51 = 30;

	public const int SE_5B = 31;

	public const int SE_5D = 32;

	public const int SE_62 = 33;

	public const int SE_65 = 34;

	public const int SE_67 = 35;

	public const int SE_6C = 36;

	public const int SE_77 = 37;

	public const int SE_7C = 38;

	public const int SE_7D = 39;

	public const int SE_87 = 40;

	public const int SE_8C = 41;

	public const int SE_91 = 42;

	public const int SE_A5 = 43;

	public const int SE_A6 = 44;

	public const int SE_AE = 45;

	public const int SE_B8 = 46;

	public const int SE_C1 = 47;

	public const int SE_C3 = 48;

	public const int SE_C4 = 49;

	public const int SE_C5 = 50;

	public const int SE_C6 = 51;

	public const int SE_D2 = 52;

	public const int SE_D3 = 53;

	public const int SE_D4 = 54;

	public const int SE_D5 = 55;

	public const int SE_D6 = 56;

	public const int SE_D7 = 57;

	public const int SE_D8 = 58;

	public const int SE_D9 = 59;

	public const int SE_DA = 60;

	public const int SE_DB = 61;

	public const int SE_DC = 62;

	public const int SE_BEEP = 211;

	public const int SE_CURSOL = 212;

	public const int SE_KETTEI = 213;

	public const int SE_END = 110;

	public static System.Random rnd = new System.Random();

	/// <summary>
	/// One int per slot; checkKey and checkKey2 take the slot as n, so n must be 0 to 3.
	/// </summary>
	public static int[] key = new int[4];

	public static int frametime = 33;

	public static int synctime = Sys.frametime;

	/// <summary>
	/// Rows are chosen by type &amp; 15, and only the first three entries of a row are read here,
	/// as red, green and blue with full alpha.
	/// </summary>
	public static int[][] strcoltbl = new int[][]
	{
		new int[]
		{
			16,
			16,
			16,
			255,
			255,
			255
		},
		new int[]
		{
			255,
			0,
			0,
			16,
			16,
			16
		},
		new int[]
		{
			0,
			0,
			255,
			16,
			16,
			16
		},
		new int[]
		{
			255,
			255,
			255,
			16,
			16,
			16
		},
		new int[]
		{
			144,
			144,
			144,
			16,
			16,
			16
		},
		new int[]
		{
			255,
			255,
			0,
			16,
			16,
			16
		},
		new int[]
		{
			0,
			255,
			0,
			0,
			255,
			0
		},
		new int[]
		{
			255,
			255,
			255,
			128,
			128,
			128
		},
		new int[6],
		new int[]
		{
			0,
			255,
			0,
			16,
			16,
			16
		}
	};

	public static bool checkKey(int n, int k)
	{
		// Tests bit k, so checkKey(0, 4) checks mask 16 in key[0].
		return (Sys.key[n] & 1 << k) != 0;
	}

	public static bool checkKey2(int n, int k)
	{
		return (Sys.key[n] & k) != 0;
	}

	public static int get_screen_x(int x)
	{
		// Scales by 36/16 = 2.25, multiplying first so integer division truncates once: x = 16
		// gives 210 + 576 / 16 = 246.
		return 210 + x * 36 / 16;
	}

	public static int get_screen_y(int y)
	{
		return y * 36 / 16;
	}

	public static Color32 getColor32(int type)
	{
		int num = type & 15;
		return new Color32((byte)Sys.strcoltbl[num][0], (byte)Sys.strcoltbl[num][1], (byte)Sys.strcoltbl[num][2], byte.MaxValue);
	}

	public static void drawString(string s, int x, int y, int type)
	{
		int num = type & 15;
		GS.DrawString(s, Sys.get_screen_x(x), Sys.get_screen_y(y), 0, new Color32((byte)Sys.strcoltbl[num][0], (byte)Sys.strcoltbl[num][1], (byte)Sys.strcoltbl[num][2], byte.MaxValue), GS.FontEffect.SHADOW);
	}

	public static void drawNum(int n, int l, int x, int y, int type)
	{
		string text;
		// l is a digit width: 0 prints n as is, 1 to 5 clamp n to that many nines, and any larger
		// l clamps to 999999.
		if (l == 0)
		{
			text = Convert.ToString(n);
		}
		else
		{
			int num;
			if (l == 1)
			{
				num = 9;
			}
			else if (l == 2)
			{
				num = 99;
			}
			else if (l == 3)
			{
				num = 999;
			}
			else if (l == 4)
			{
				num = 9999;
			}
			else if (l == 5)
			{
				num = 99999;
			}
			else
			{
				num = 999999;
			}
			if (n > num)
			{
				n = num;
			}
			text = Convert.ToString(n);
			// Right-aligns at 14 units per digit: l = 5 and n = 1234 give text "1234" and shift x
			// by 14.
			x += (l - text.Length) * 14;
		}
		Sys.drawString(text, x, y, type);
		// Draws one comma between the thousands and hundreds digits; for "1234" it lands at the
		// shifted x + 14 - 4 = x + 10.
		if (text.Length >= 4)
		{
			Sys.drawString(",", x + (text.Length - 3) * 14 - 4, y, type);
		}
	}

	public static void drawFade(int r, int g, int b, int cnt)
	{
		// cnt becomes the alpha byte, so 0 would draw nothing and returns at once; the fill spans
		// 960 by 540.
		if (cnt == 0)
		{
			return;
		}
		Color32 col = new Color32((byte)r, (byte)g, (byte)b, (byte)cnt);
		GS.FillRect(0f, 0f, 8000, 960f, 540f, col);
	}

	public static int Rand(int a, int b)
	{
		// Orders the bounds for Random.Next, whose upper bound is exclusive: Rand(5, 2) returns 2
		// to 4, and Rand(3, 3) returns 3.
		if (b < a)
		{
			return Sys.rnd.Next(b, a);
		}
		return Sys.rnd.Next(a, b);
	}
}
