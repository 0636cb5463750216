/*
 * Draws one bracket line whose texture is scrolled vertically to show how far a competitor has
 * advanced, using a per-round offset from LINE_OFFSET. InitWin places the line at a round
 * instantly, while SetWin accepts only a later round than the last settled one and sets an
 * animation flag. Update then moves the offset a fixed step each frame until it reaches the target
 * round's offset, where it snaps to it and records that round as settled.
 */
using UnityEngine;


/// <summary>
/// 試合表の線クラス
/// </summary>
public class MenuObjectTounament : MenuObjectTexture
{
	// タイプ
	public const MENU_OBJECT_TYPE TYPE = MENU_OBJECT_TYPE.TOUNAMENT;


	//===========================================
	// 定数
	//===========================================

	// 線の高さオフセット
	private readonly float[] LINE_OFFSET = {
		0.0f,
		0.125f,
		0.255f,
		0.445f,
		0.496f,
	};
	//===========================================
	// メンバー変数
	//===========================================
	// 今試合を行うもの
	private int m_win;


	// 前は何順目だったか
	private int m_prevWin;


	// 表示の優先度
	private int m_priority;


	// アニメしているか
	private bool m_isAnime;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="namingData"> 命名規則付きの文字列クラス</param>
	/// <param name="obj"> 生成元ゲームオブジェクト</param>
	public MenuObjectTounament( NamingData namingData, GameObject obj ) : base( namingData, obj )
	{
		m_type = MENU_OBJECT_TYPE.TOUNAMENT;
		m_material = new Material( Shader.Find( "Custom/Texture" ) );
		m_material.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		m_material.mainTexture = MenuTextureManager.Load( "menu/menu/tournament_line.png" );
		m_meshRenderer.material = m_material;
		m_win = 0;
		m_prevWin = 0;
		m_priority = 0;
		m_isAnime = false;
	}

	public override void Update()
	{
		//=======================================
		// アニメーション終了判定
		//=======================================
		if( m_isAnime == true )
		{
			// アニメーション終了させる
			int animeNum = ( m_win - m_prevWin ) * 90;
			// The move is spread over 90 calls per round advanced: going from round 0 to round 2,
			// animeNum is 180 and changeN is 0.255 / 180, about 0.00142 per call.
			float changeN = ( LINE_OFFSET[ m_win ] - LINE_OFFSET[ m_prevWin ] ) / ( float )animeNum;
			var vec = m_material.mainTextureOffset;
			float yN = vec.y;
			yN += changeN;

			if( yN >= LINE_OFFSET[ m_win ] )
			{
				yN = LINE_OFFSET[ m_win ];
				m_prevWin = m_win;
				m_isAnime = false;
			}
			m_material.mainTextureOffset = new Vector2( vec.x, yN );
		}
	}

	/// <summary>
	/// 第何回戦目に進んだのか初期化
	/// </summary>
	public void InitWin( int win )
	{
		m_win = win;
		m_prevWin = win;
		var vec = m_material.mainTextureOffset;
		float yN = vec.y;
		yN = LINE_OFFSET[ m_win ];

		SetDepth( -win );
		m_material.mainTextureOffset = new Vector2( vec.x, yN );
	}
	/// <summary>
	/// 第何回戦目に進んだのかセット
	/// </summary>
	public void SetWin( int win )
	{
		// 戻ることはない
		if( win <= m_prevWin )
		{
			// Rounds at or below the settled round are ignored, so the line never scrolls back.
			return;
		}
		m_win = win;

		// アニメーションのセット
		m_isAnime = true;
		SetDepth( -win );
	}

	public bool IsAnime()
	{
		return m_isAnime;
	}
}
