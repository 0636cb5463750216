/// <summary>
/// Holds a flat table of named integer identifiers as public compile-time constants, with no
/// methods and no mutable state, so other code reads them as MapID.name and compares or switches on
/// the numbers. The names fall into prefix groups (m01 to m32, d01 to d28, f01 to f15, e01 to e04),
/// but values do not follow declaration order and the groups interleave numerically. For example,
/// f02out2 is 67, between d06b2 at 66 and m09out at 68. Every value lies between 0 and 511, and
/// some names share a value, so a number cannot always be turned back into one name. Each member is
/// const, so its value is copied into any compiled code that uses it, and a change here takes
/// effect in another assembly only after that assembly is rebuilt.
/// </summary>
public class MapID {
    /// <summary>
    /// Zero is also the default value of any int field or array element, so an id that was never
    /// assigned compares equal to m01out1 and to every other constant set to 0 in this class.
    /// </summary>
    public const int m01out1 = 0;
    public const int m01m1f1 = 10;
    public const int m01m1f1b = 11;
    public const int m01y1f1 = 12;
    /// <summary>
    /// Values inside a group are not contiguous: m01y1f2 is 389 while its neighbours run 10 to 13.
    /// A numeric range test such as 10 &lt;= id &amp;&amp; id &lt;= 18 therefore cannot decide
    /// whether an id belongs to the m01 names.
    /// </summary>
    public const int m01y1f2 = 389;
    public const int m01i1f1 = 13;
    public const int m01m2f1 = 14;
    public const int m01i2f1 = 368;
    public const int m01b1a = 398;
    /// <summary>
    /// m01out1b sits far from m01out1 (481 against 0); the two are related only by name, and
    /// nothing in this class links one to the other.
    /// </summary>
    public const int m01out1b = 481;
    public const int m01out2 = 19;
    public const int m01m3f1 = 404;
    public const int m01out3 = 1;
    public const int m01m4b1 = 21;
    public const int m01out4 = 3;
    /// <summary>
    /// The m01m5f1 series does not rise with its letter: b to f are 357, 360, 359, 361 and 358.
    /// Sorting these ids by value therefore gives b, f, d, c, e rather than alphabetical order.
    /// </summary>
    public const int m01m5f1a = 4;
    public const int m01m5f1b = 357;
    public const int m01m5f1c = 360;
    public const int m01m5f1d = 359;
    public const int m01m5f1e = 361;
    public const int m01m5f1f = 358;
    public const int m01m5f1g = 437;
    public const int m01m5b1 = 396;
    public const int m01out5 = 5;
    public const int m01l1f1 = 6;
    public const int m01b1b = 399;
    public const int m01out6 = 7;
    public const int m01s1f1 = 8;
    public const int m01b1c = 400;
    public const int m01out7 = 9;
    public const int m01m6f1 = 15;
    public const int m01m7f4 = 16;
    public const int m01m8f1 = 17;
    public const int m01m9f1 = 18;
    public const int m01b1d = 397;

    /// <summary>
    /// m01out3b equals m01out1 (both 0), and m01out8 below equals m01out5 (both 5). An id that
    /// matches one name of a pair matches the other, and a single switch cannot list both names of
    /// a pair as case labels, because duplicate case values do not compile.
    /// </summary>
    public const int m01out3b = 0;
    public const int m01out8 = 5;

    public const int m01c1out = 22;
    public const int m01c1f1 = 23;
    public const int m01c1f2 = 24;
    public const int m01c1f3 = 25;
    public const int m01c1p1b1 = 26;
    public const int m01c1in1 = 377;
    public const int m01c1in2 = 378;
    public const int m01c1in3 = 379;
    public const int m01c1in4 = 380;
    public const int m01c1in5 = 381;
    public const int m01c1in6 = 382;
    /// <summary>
    /// The m01c1in series skips 383 between m01c1in6 (382) and m01c1in7 (384). 383 is taken by
    /// m04y1f2, so values from unrelated prefixes fill gaps in one another.
    /// </summary>
    public const int m01c1in7 = 384;
    public const int m01c1in8 = 385;
    public const int m01c1in9 = 386;
    public const int m01c1in10 = 390;
    public const int m01c1p1b2 = 395;
    public const int m01c1in11 = 402;

    public const int m01d1b1 = 20;
    public const int m01db1b = 401;
    /// <summary>
    /// m01df1 holds 2, between m01out3 (1) and m01out4 (3), so the low values 0 to 9 are spread
    /// over several m01 subgroups rather than kept in one.
    /// </summary>
    public const int m01df1 = 2;
    public const int m01db1c = 484;
    public const int m01db2a = 485;
    public const int m01db2c = 434;
	
    public const int m02out = 27;
    public const int m02m1f1a = 28;
    public const int m02m1f1b = 431;
    public const int m02m1f2 = 29;
    public const int m02m1f3 = 30;
    public const int m02m2f1 = 31;
    public const int m02y1f1a = 32;
    public const int m02y1f1b = 446;
    public const int m02m3f1 = 33;
    public const int m02i1f1 = 34;
	public const int m02outb = 459;

    public const int m03out = 57;
    public const int m03m1f1 = 58;
    public const int m03i1f1 = 59;
    public const int m03m2f1 = 60;
    public const int m03y1f1a = 61;
    public const int m03y1f1b = 403;

    public const int m04out = 52;
    public const int m04y1f1 = 53;
    public const int m04y1f2 = 383;
    public const int m04i1f1 = 54;
    public const int m04m1f1 = 55;
    public const int m04m2f1 = 354;
    public const int m04m3f1 = 56;
    /// <summary>
    /// m04out2, m04out3 and m04out4 are all 0. They equal one another, m01out1 and the other
    /// zero-valued constants, so a comparison against any of them gives the same result for all.
    /// </summary>
    public const int m04out2 = 0;
    public const int m04out3 = 0;
    public const int m04out4 = 0;

    public const int m05out = 167;
    public const int m05y1f1 = 168;
    public const int m05y1f2 = 410;
    public const int m05i1f1 = 169;
    public const int m05m1f1 = 170;
    public const int m05m2f1 = 171;

    public const int m06out = 196;
    public const int m06m1f1 = 197;
    public const int m06y1f1 = 200;
    /// <summary>
    /// m06y1f1b is 0 while m06y1f1 is 200, so this b variant shares its value with every other zero
    /// constant rather than with its base name.
    /// </summary>
    public const int m06y1f1b = 0;

    public const int m07out = 201;
    public const int m07in1f1 = 202;
    public const int m07in2f1 = 203;
    public const int m07in3f1 = 204;
    public const int m07in4f1 = 205;
	public const int m07outb = 455;

    public const int m08out = 74;
    public const int m08m1f = 75;
    public const int m08y1f1 = 76;
    public const int m08y1f2 = 447;
    public const int m08i1f1 = 77;
    public const int m08m2f1 = 78;

    public const int m09out = 68;
    public const int m09m1f1 = 69;
    public const int m09m1b1 = 88;
    public const int m09m2f1 = 70;
    public const int m09m3f1 = 71;
    public const int m09m4f1 = 72;

    public const int m10out = 178;
    public const int m10m1f1 = 179;
    public const int m10y1f1a = 180;
    public const int m10y1f1b = 411;
    public const int m10out2 = 194;

    public const int m11out = 183;
    public const int m11m1f1 = 184;
    public const int m11y1f1 = 185;
    public const int m11y1f2 = 413;
    public const int m11m2f1 = 186;
    public const int m11m3f1 = 187;
    public const int m11sea = 371;

    public const int m12out = 89;
	public const int m12outb = 482;
    public const int m12m1f1 = 93;
    public const int m12i1f1 = 94;
    public const int m12y1f1a = 95;
    public const int m12y1f1b = 405;
    public const int m12m2f1 = 96;
    public const int m12out2 = 115;
    public const int m12c1f1 = 90;
    public const int m12c1f2 = 91;
    public const int m12c1p1b1 = 92;

    public const int m13c1out = 103;
    public const int m13c1f1 = 104;
    public const int m13c1f2 = 105;

    public const int m14out = 97;
    public const int m14c1f1 = 98;
    public const int m14s1f1 = 99;
    public const int m14y1f1a = 100;
    public const int m14y1f1b = 463;
    public const int m14m1f1 = 101;
    public const int m14i1f1 = 102;

    public const int m15out = 127;
	public const int m15outb = 483;
    public const int m15y1f1 = 128;
    public const int m15y1b1 = 394;
    public const int m15m1f1 = 129;
    public const int m15m1b1 = 130;
    public const int m15i1f1 = 131;
    public const int m15m2f1 = 132;

    public const int m16out = 117;
    public const int m16m1f1 = 118;
    public const int m16m2f1 = 119;
    public const int m16m3f1 = 120;
    public const int m16y1f1 = 121;
	public const int m16outb = 456;
    public const int m16y1f1b = 476;

    public const int m17out = 148;
    /// <summary>
    /// m17m1f1 is 158, one past the last m17t a value (157), so the m17t a series fills exactly the
    /// numbers between m17out (148) and m17m1f1.
    /// </summary>
    public const int m17m1f1 = 158;
    public const int m17y1f1a = 159;
    public const int m17y1f1b = 412;
    public const int m17i1f1 = 160;
    public const int m17m2f1 = 161;
    public const int m17out2 = 342;
    public const int m17outb = 453;

    /// <summary>
    /// Each m17t name comes as an a and b pair. The a values run 149 to 157 in declaration order,
    /// while the b values cover 343 to 351 in a different order. For example, m17t3f1b is 343, the
    /// lowest b, although m17t3f1a is 156, near the top of the a values.
    /// </summary>
    public const int m17t1f1a = 149;
    public const int m17t1f1b = 348;
    public const int m17t1f2a = 150;
    public const int m17t1f2b = 349;
    public const int m17t1f3a = 151;
    public const int m17t1f3b = 350;
    public const int m17t1f4a = 152;
    public const int m17t1f4b = 351;
    public const int m17t2f1a = 153;
    public const int m17t2f1b = 345;
    public const int m17t2f2a = 154;
    public const int m17t2f2b = 346;
    public const int m17t2f3a = 155;
    public const int m17t2f3b = 347;
    public const int m17t3f1a = 156;
    public const int m17t3f1b = 343;
    public const int m17t3f2a = 157;
    public const int m17t3f2b = 344;

    public const int m18out = 162;
    public const int m18y1f1a = 163;
    public const int m18y1f1b = 406;
    public const int m18m1f1 = 164;
    public const int m18m2f1 = 165;
    public const int m18m3f1 = 166;

    public const int m19out = 136;
    public const int m19m1f1 = 198;
    public const int m19m2f1 = 465;
    public const int m19y1f1 = 467;

    public const int m20out = 137;
    public const int m20m1f1 = 479;
    public const int m20m2f1 = 199;
    public const int m20m3f1 = 480;
    public const int m20y1f1 = 474;

    public const int m21out = 138;
    public const int m21m1f1 = 407;
    public const int m21m2f1 = 408;
    public const int m21m3f1 = 409;

    public const int m22out = 249;
    public const int m22y1f1 = 250;
    public const int m22y1f2 = 340;
    public const int m22m1f1 = 251;
    public const int m22i1f1 = 252;
    public const int m22i2f1 = 253;
	public const int m22outb = 0;

    public const int m23out = 254;
    public const int m23in1f1 = 255;
    public const int m23m1f1 = 256;
    public const int m23m2f1 = 257;
    public const int m23m3f1 = 258;
	public const int m23outb = 442;
	public const int m23outc = 0;

    public const int m24out = 226;
    public const int m24y1f1a = 235;
    public const int m24y1f1b = 300;
    public const int m24y1f1c = 337;
    public const int m24m1f1 = 236;
    public const int m24m2f1 = 237;
    public const int m24m3f1 = 238;
    /// <summary>
    /// In the m24t series the a values fall as the index rises (m24t1f1a is 231, m24t1f5a is 227),
    /// while the b values rise from 332 to 336. No fixed offset turns an a into its b: 231 pairs
    /// with 332, a gap of 101, but 227 pairs with 336, a gap of 109.
    /// </summary>
    public const int m24t1f1a = 231;
    public const int m24t1f1b = 332;
    public const int m24t1f2a = 230;
    public const int m24t1f2b = 333;
    public const int m24t1f3a = 229;
    public const int m24t1f3b = 334;
    public const int m24t1f4a = 228;
    public const int m24t1f4b = 335;
    public const int m24t1f5a = 227;
    public const int m24t1f5b = 336;
    public const int m24x1f1 = 355;
    public const int m24x1b1 = 233;
    public const int m24x1b2 = 234;

    public const int m25out = 221;
    public const int m25y1f1 = 222;
    public const int m25m1f1 = 223;
    public const int m25m2f1 = 224;
    public const int m25m3f1 = 225;

    public const int m26out = 239;
    public const int m26m1f1 = 240;
    public const int m26m2f1 = 241;
    public const int m26m3f1 = 242;
    public const int m26out2 = 444;
    public const int m26d1f1 = 445;

    public const int m27out = 268;
    public const int m27y1f1a = 269;
    public const int m27y1f1b = 449;
    public const int m27y1f1c = 473;
    public const int m27m1f1 = 270;
    public const int m27m2f1 = 271;
    public const int m27m3f1 = 272;

    public const int m28out = 273;
    public const int m28m1f1 = 274;
    public const int m28m2f1 = 275;
    public const int m28i1f1 = 276;
    public const int m28m3f1 = 277;

    public const int m29c1out = 278;
    public const int m29c1f1 = 279;
    public const int m29c1f2 = 280;
    public const int m29c1f3a = 281;
    public const int m29c1f3b = 341;

    public const int m30c1out = 282;
    public const int m30c1f1 = 283;
    /// <summary>
    /// The m30c1f2 and m30c1f3 variants interleave: f3b 324, f3c 325, f2b 326, f3d 327, f2c 328. A
    /// value from 324 to 328 can therefore belong to either series.
    /// </summary>
    public const int m30c1f2a = 284;
    public const int m30c1f2b = 326;
    public const int m30c1f2c = 328;
    public const int m30c1f2d = 427;
    public const int m30c1f3a = 285;
    public const int m30c1f3b = 324;
    public const int m30c1f3c = 325;
    public const int m30c1f3d = 327;
    public const int m30c1in1 = 488;

    public const int m31c1out = 286;
    public const int m31c1f1 = 287;
    public const int m31c1f2 = 288;
    public const int m31c1f3a = 428;
    public const int m31c1f3b = 432;
    public const int m31c1f4a = 433;
    public const int m31c1f4b = 290;
    public const int m31c1f4c = 289;
    public const int m31c1f5 = 291;
    public const int m31c1in1 = 436;
    public const int m31c1in2 = 439;
    public const int m31c1out2 = 486;
    public const int m31c1out3 = 487;

    public const int m32out = 294;
    public const int m32m1f1 = 295;
    public const int m32m2f1 = 296;
    public const int m32m3f1 = 297;
    public const int m32m4f1 = 298;
    public const int m32b1 = 489;
    
    /// <summary>
    /// The d prefixes share one number space with the m prefixes. d01, d02, d03 and d05 together
    /// fill 35 to 51, directly after m02i1f1 at 34 and before m04out at 52.
    /// </summary>
    public const int d01f1 = 35;
    public const int d01b1 = 36;
    public const int d01b2 = 37;
    public const int d01b3 = 38;
    public const int d01b4 = 39;

    public const int d02b1 = 40;
    public const int d02b2 = 41;

    public const int d03b1 = 42;
    public const int d03b2a = 43;
    public const int d03b2b = 44;

    /// <summary>
    /// d04out (62) and d04b2 (63) are consecutive, but d04f1 and d04b1, declared between them, hold
    /// 387 and 388.
    /// </summary>
    public const int d04out = 62;
	public const int d04f1 = 387;
	public const int d04b1 = 388;
    public const int d04b2 = 63;

    public const int d05out = 45;
    public const int d05f1a = 46;
    public const int d05f1b = 50;
    /// <summary>
    /// d05in1 to d05in3 are 372 to 374, and d05f2b and d05f3b follow at 375 and 376. The whole
    /// block from 372 to 376 belongs to d05, although the names are declared interleaved with the
    /// lower d05 values.
    /// </summary>
    public const int d05in1 = 372;
    public const int d05f2a = 47;
    public const int d05f2b = 375;
    public const int d05in2 = 373;
    public const int d05f3a = 48;
    public const int d05f3b = 376;
    public const int d05b1 = 51;
    public const int d05in3 = 374;
    public const int d05m1f1 = 49;

    public const int d06f1 = 64;
    public const int d06b1 = 65;
    public const int d06b2 = 66;

    public const int d07f1 = 175;
    public const int d07b1a = 176;
    public const int d07b1b = 177;

    public const int d08f1 = 206;
    public const int d08b1 = 207;

    public const int d09f1 = 208;
    public const int d09f1b1 = 209;
    public const int d09b2 = 210;

    public const int d10f1 = 211;
    public const int d10b1 = 212;
    public const int d10b2 = 213;
    public const int d10b3 = 214;

    public const int d11f1 = 215;
    public const int d11b1 = 216;
    public const int d11b2 = 217;
    public const int d11b3 = 218;
    public const int d11b4 = 219;

    public const int d12out = 306;
    public const int d12in1 = 307;
    public const int d12in2 = 308;

    public const int d13b1 = 73;

    public const int d14out = 79;
    public const int d14f1 = 80;
    public const int d14b1 = 81;
    public const int d14b2 = 82;
    public const int d14b3 = 83;

    public const int d15out = 188;
    public const int d15f1 = 189;
    public const int d15n1a = 191;
    public const int d15b1b = 192;
    public const int d15in1 = 362;
    public const int d15in2 = 363;
    public const int d15in3 = 364;
    public const int d15in4 = 365;
	public const int d15in5 = 366;

    public const int d16in1 = 193;

    public const int d17out = 110;
    public const int d17f1 = 111;
    public const int d17b1 = 112;
    public const int d17b2 = 113;

    public const int d18out = 134;
    public const int d18f1 = 122;
    public const int d18f2a = 123;
    public const int d18f2b = 125;
    public const int d18f3a = 124;
    public const int d18f3b = 126;
	public const int d18b1 = 353;
    public const int d18b2 = 472;
    /// <summary>
    /// d18outb at 493 is the highest value in the class apart from e04in1.
    /// </summary>
    public const int d18outb = 493;

    public const int d19out = 304;
    public const int d19in1 = 305;

    public const int d20out = 309;
    public const int d20in1 = 310;
    public const int d20in2 = 311;
    public const int d20in3 = 312;
    public const int d20in4 = 464;

    public const int d21b1 = 139;
    public const int d21b2 = 140;
    public const int d21b3a = 141;
    public const int d21b3b = 190;
    public const int d21b4a = 142;
    public const int d21b4b = 451;
    public const int d21in1 = 338;
    public const int d21in2 = 339;
	public const int d21in3 = 440;
	public const int d21in4 = 441;

    public const int d22out1 = 263;
    public const int d22out2 = 423;
    public const int d22out3 = 424;
    public const int d22out4 = 425;
    public const int d22out1b = 468;
    public const int d22out2b = 469;
    public const int d22out3b = 470;
    public const int d22out4b = 471;
	/// <summary>
	/// d22out1c is 457, below the block d22out1b to d22out4b (468 to 471), so among the d22out
	/// variants the c suffix does not come after b by value.
	/// </summary>
	public const int d22out1c = 457;

    public const int d23out = 259;
    public const int d23f1a = 260;
    public const int d23f1b = 329;
    public const int d23f2a = 261;
    public const int d23f2b = 262;
    public const int d23f3 = 330;
    public const int d23f4 = 331;

    public const int d24out = 264;
    public const int d24b1 = 265;
    public const int d24b2 = 266;

    public const int d25out = 356;
    public const int d25f1a = 244;
    public const int d25f1b = 352;
    public const int d25b1 = 245;
    public const int d25b2 = 246;
	public const int d25b3 = 247;
    public const int d25b4 = 248;
	public const int d25outb = 460;

    /// <summary>
    /// d26out1 and d26in5 sit together at 292 and 293, apart from the rest of their series, which
    /// runs from 414 to 422.
    /// </summary>
    public const int d26out1 = 292;
    public const int d26out2 = 414;
    public const int d26out3 = 415;
    public const int d26out4 = 416;
    public const int d26out5 = 417;
    public const int d26out6 = 418;
    public const int d26in1 = 419;
    public const int d26in2 = 420;
    public const int d26in3 = 421;
    public const int d26in4 = 422;
    public const int d26in5 = 293;
	public const int d26out5b = 452;

    public const int d27f1a = 313;
    public const int d27b1 = 314;
    public const int d27b2 = 315;
    public const int d27b3 = 316;
    public const int d27b4a = 317;
    public const int d27b4b = 430;

	/// <summary>
	/// All ten d28 constants are 0, so at run time none of them can be told apart from one another
	/// or from m01out1. Adding more than one of them as keys to a Dictionary&lt;int, T&gt; with Add
	/// throws on the second.
	/// </summary>
	public const int d28b1a = 0;
	public const int d28b1b = 0;
	public const int d28b2a = 0;
	public const int d28b2b = 0;
	public const int d28b2c = 0;
	public const int d28b3a = 0;
	public const int d28b3b = 0;
	public const int d28b3c = 0;
	public const int d28b3d = 0;
	public const int d28b4 = 0;

	/// <summary>
	/// f01out1 and f01out2 take 173 and 174, directly after f02out1 at 172 and before d07f1 at 175,
	/// so the f prefixes also take numbers from gaps in the shared range.
	/// </summary>
	public const int f01out1 = 173;
	public const int f01out2 = 174;
	public const int f01out2b = 454;

    public const int f02out1 = 172;
    public const int f02in1 = 391;
    public const int f02in2 = 392;
    public const int f02in3 = 393;
    /// <summary>
    /// f02out2 is 67, far from f02out1 at 172.
    /// </summary>
    public const int f02out2 = 67;

    public const int f03out1 = 443;
	public const int f03out1b = 195;
    public const int f03out2 = 370;

    public const int f04out = 299;

    public const int f05out1 = 369;
    public const int f05out2 = 438;
    public const int f05in1 = 429;
    public const int f05in2 = 490;
    public const int f05in3 = 491;
    public const int f05in4 = 492;

    public const int f06out1 = 85;
    public const int f06b1 = 86;
    public const int f06b2 = 87;
    public const int f06out2 = 84;
    public const int f06out3 = 448;

    public const int f07out1 = 106;
    /// <summary>
    /// f07out2 and f07out3 are reversed against name order (108 and 107), so sorting by value puts
    /// f07out3 first.
    /// </summary>
    public const int f07out2 = 108;
    public const int f07out3 = 107;
    public const int f07in1 = 109;
	public const int f07out3b = 458;

    public const int f08out = 116;

    public const int f09out1 = 133;
    public const int f09in1 = 435;
    public const int f09out2 = 301;

    public const int f10out1 = 144;
    public const int f10out2 = 145;
    public const int f10out3 = 146;
    public const int f11out = 147;

    public const int f11in1a = 450;
    public const int f11in1b = 462;

    public const int f12out1 = 135;
    public const int f12out2 = 143;

    public const int f13out = 267;
	public const int f13b1a = 475;
	public const int f13b1b = 477;
	public const int f13b1c = 478;

    public const int f14out = 220;
	public const int f14outb = 461;

    public const int f15out = 319;
    public const int f15b1 = 320;
    public const int f15b2 = 321;
    /// <summary>
    /// e01in1 and e02in1 continue a run of numbers from the f15 names: 320, 321, 322 and 323 belong
    /// to f15b1, f15b2, e01in1 and e02in1.
    /// </summary>
    public const int e01in1 = 322;
    public const int e02in1 = 323;
    /// <summary>
    /// e03in1 is 0, so it does not extend that run; it matches every other zero-valued constant
    /// instead.
    /// </summary>
    public const int e03in1 = 0;

    /// <summary>
    /// e04in1 is 511, the largest value in the class and 18 above the next highest, d18outb at 493.
    /// An array indexed directly by these ids needs at least 512 slots to hold it.
    /// </summary>
    public const int e04in1 = 511;
}
