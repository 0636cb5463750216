/*
 * Draws a two-sprite panel with a current and a maximum point value as text. Initialize loads both
 * textures and builds the sprites, and must run before Draw or Release. SetCommandPoint stores the
 * two numbers that each Draw renders through DrawCommandPoint, and SetVisible gates the whole
 * draw.
 */
using UnityEngine;

public class BattleArtPointWindow
{
	private const int NOW_POINT = 0;	       // 実行時コマンドポイント
	private const int MAX_POINT = 1;         // 最大コマンドポイント
	private const int REQUIRE_COUNT = 2;     // テクスチャ数

	private int currentDrawPoint;						// 実行時コマンドポイント
	private int maxDrawPoint;							// 最大コマンドポイント

	private bool isVisible;								// 表示状態

	/// <summary>
	/// Arrays of this size are filled in parallel by index, and Initialize reads path, scaleX and
	/// scaleY with the same index. Each of those needs at least REQUIRE_COUNT entries.
	/// </summary>
	private UnityEngine.Texture2D[] textures = new Texture2D[REQUIRE_COUNT];		// テクスチャ
	private GS.Sprite[] sprites = new GS.Sprite[REQUIRE_COUNT];


	private string[] path = { 
		                        "Battle/UI/btlwdw_1_b_2_a_2",
														"Battle/UI/slash_gr",
	};

	private int[] posX = new int[REQUIRE_COUNT];			// X座標
	private int[] posY = new int[REQUIRE_COUNT];			// Y座標
	private int[] sizeX = new int[REQUIRE_COUNT];			// X幅
	private int[] sizeY = new int[REQUIRE_COUNT];			// Y幅

	private float[] scaleX = { 0.6f,   0.4f };				// X拡大
	private float[] scaleY = { 0.5f,   0.4f };				// Y拡大

	private int[] characterPoint = new int[REQUIRE_COUNT];
	

	public BattleArtPointWindow(){
		
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(){

		for(int i = 0; i < textures.Length; i++) {
			textures[i] = Resources.Load(path[i]) as Texture2D;
			textures [i].wrapMode = TextureWrapMode.Clamp;
			textures [i].filterMode = FilterMode.Point;
			sprites [i] = new GS.Sprite(false);
			sprites [i].SetTexture(textures [i],false);
			sprites [i].SetFlip(1);
			sprites [i].SetScale(scaleX[i], scaleY[i]);
			sprites [i].SetUVAdjust(3.0f);
		}

		//数字位置
		posX[0] = 670;
		posY[0] = 75;

		// The second sprite is placed relative to the first, so with the values above it sits at
		// (670 + 70, 75 + 20) = (740, 95).
		posX[1] = posX[0] + 70;
		posY[1] = posY[0] + 20;

		//タイルサイズ
		sizeX[0] = 161;
		sizeY[0] = 290;

		sizeX[1] = 13;			// No Use
		sizeY[1] = 140;			// No Use

		this.isVisible = true;
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void Release() {
		// Both the textures and the sprites are nulled here, so Initialize must run again before
		// the next Draw.
		for(int i = 0; i < textures.Length; i++) {
			Resources.UnloadAsset(textures[i]);
			textures[i] = null;
			sprites [i].Term();
			sprites[i] = null;
		}
	}


	/// <summary>
	/// 描画
	/// </summary>
	public void Draw() {
		if(!this.isVisible) {
			return;
		}

		float my1 = posX [0];
		float mx1 = posY [0];

		float my2 = posX [1];
		float mx2 = posY [1];


		//数値
		DrawCommandPoint();
		//背景描画
		sprites [0].Draw(my1,mx1);
		sprites [1].Draw(my2,mx2);

	}

	/// <summary>
	/// 描画位置セット
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void SetPos(int id, int x, int y) {
		// id indexes the parallel position arrays, so only 0 and 1 are in range. Draw picks up the
		// new values on its next call.
		posX[id] = x;
		posY[id] = y;
	}
	public void SetCommandPoint(int _cuurentPoint = 0,int _maxPoint = 0) {
		this.currentDrawPoint = _cuurentPoint;
		this.maxDrawPoint = _maxPoint;
	}
	private void DrawCommandPoint() {

		int drawNow = currentDrawPoint;
		int drawMax = maxDrawPoint;
		
		// Both numbers use the fixed screen coordinates (735, 97) and (810, 97). SetPos moves the
		// sprites but not these values.
		GS.DrawStringMenu(drawNow.ToString(), 735 ,97, 0, new Color(255f / 255f, 255f / 255f, 255f / 255f), GS.FontEffect.CURSOR, 1,3,0.8f);
		GS.DrawStringMenu(drawMax.ToString(), 810 ,97, 0, new Color(255f / 255f, 255f / 255f, 255f / 255f), GS.FontEffect.CURSOR, 1,3,0.8f);

	}

	public void SetVisible(bool IsVisible) {
		this.isVisible = IsVisible;
	}

}
