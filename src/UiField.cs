/*
 * Draws the field screen's touch buttons (dash, menu, world, pause), a fading map-name banner and
 * the virtual pad, and registers the buttons' hit rectangles with InputManager. Initialize loads
 * textures and sprites and lays everything out in 960x540 units. Draw renders and sets
 * m_isDrawCall; the next Update then registers rectangles through ChangedUiPosition and SetRect,
 * or removes them if no Draw came since the previous Update. IsTouchDashButton and the pad methods
 * answer touch queries against that state.
 */
using UnityEngine;
using Rewired;

public class UiField {
	//  UIボタン表示位置調整分
	private const int UI_WORLD    = 0;
	private const int UI_MENU     = 1;
	private const int UI_DASH     = 2;
	private const int UI_MAPNAME  = 3;
	private const int UI_PAUSE    = 4;
	private const int SPRITE_MAX  = 5;
	/// <summary>
	/// Index 5 is used only by m_uiPosTable and m_uiVisiblesTable; m_spriteTable is indexed by the
	/// UI_ values 0 to 4, since the pad draws its own sprites.
	/// </summary>
	private const int UI_VIRTUAL_PAD = 5;
	private const int UI_MAX	   = 6;

	//  テクスチャ
    private readonly string[] texturePathTable = new string[] {
        "menu/btn/menu_world.png",
        "menu/btn/f_chimei.png",
        "menu/btn/dash.png",
        "menu/btn/pause_stop.png",
        "menu/btn/pause_start.png"
    };

    private UiVirtualPad m_uiVirtualPad;
	private Texture2D[] m_textureTable;
	private GS.Sprite[] m_spriteTable;

	//  ボタン座標
	private Vector2[] m_uiPosTable;
	//  表示状態
	private bool[] m_uiVisiblesTable;
    private bool m_mouseButtonVisible = false;

	public const string DASH_BUTTON = "dash";
	public const string MENU_BUTTON = "menu";
	public const string WORLD_BUTTON = "world";
	public const string STOP_BUTTON = "stop";

    private float m_nonVisibleWait = 0.15f;
    /// <summary>
    /// Both ids start at -1; initPrevMap resets m_cullentMapId so the next floor change shows its
    /// name even when the map is unchanged.
    /// </summary>
    private int m_currentFloorId = -1;
    private int m_cullentMapId = -1;

    private string m_nameDashButton;
    private string m_nameMenuButton;
    private string m_nameWorldButton;
	private string m_nameMap;
	private int m_offsetX;
	private int m_offsetY;
	private int m_touchDashButtonFingerID;
	private bool m_isTouchDashButton;
	private bool m_isInitVisibleMap = true;

	private float     m_countTime   = 0;
	private bool      m_isDrawMap   = false;
	/// <summary>
	/// Draw sets m_isDrawCall and Update reads then clears it; m_isRegistHitCheck is true from
	/// SetRect until Update removes the rectangles.
	/// </summary>
	private bool      m_isDrawCall  = false;
    private bool      m_isRegistHitCheck = false;
    private float     m_mapNameAlpha = 1;

	/// <summary>
	/// Banner timeline: fade in to 0.5 s, hold until 3.0 s, fade out ending near 3.5 s.
	/// </summary>
	private const float TIME_MAP_NAME_FADE_IN  = 0.5f;
   	private const float TIME_MAP_NAME_VISIBLE  = 2.5f;
    private const float TIME_MAP_NAME_FADE_OUT = 0.5f;

	public static bool BattleReturn = false;

    private const int TEXTURE_WORLD = 0;
    private const int TEXTURE_CHIMEI = 1;
    private const int TEXTURE_DASH = 2;
    private const int TEXTURE_PAUSE_STOP = 3;
    private const int TEXTURE_PAUSE_START = 4;
    private const int TEXTURE_MAX = 5;

	public UiField()
	{

	}

	public void Initialize(){
		// Clearing both flags means rectangles are registered only after a Draw followed by
		// Update; the ChangedUiPosition call at the end of Initialize just computes positions,
		// because SetRect returns while m_isDrawCall is false.
		m_isDrawCall  = false;
		m_isRegistHitCheck = false;

		m_mouseButtonVisible = true;

        bool pad = GameCore.m_partyWork._indicator_flag;

		//  テクスチャ読み込み
		m_textureTable = new Texture2D[ TEXTURE_MAX ];
        for ( int i = 0; i < m_textureTable.Length; i++ )
        {
            m_textureTable[i] = Util.LoadTexture( texturePathTable[i] );
            //  端の2dotが余計に映ってしまうので、端でクランプされるように設定
            m_textureTable[i].wrapMode = TextureWrapMode.Clamp;
        }

		//  2DGSプリミティブ作成
		m_spriteTable = new GS.Sprite[ TEXTURE_MAX ];
        for ( int i = 0; i < m_spriteTable.Length; i++ )
        {
            m_spriteTable[i] = new GS.Sprite( false );
            m_spriteTable[i].SetPriority( 4500 );
            // Sprites are drawn at half size, which is why the layout and SetRect use half the
            // texture width and height.
            m_spriteTable[i].SetScale( 0.5f );
            m_spriteTable[i].SetFlip( 1 );
		}
		m_spriteTable[ UI_WORLD ].SetTexture( m_textureTable[ TEXTURE_WORLD ] );
		m_spriteTable[ UI_MENU ].SetTexture( m_textureTable[ TEXTURE_WORLD ] );
		m_spriteTable[ UI_DASH ].SetTexture( m_textureTable[ TEXTURE_DASH ] );
		m_spriteTable[ UI_MAPNAME ].SetTexture( m_textureTable[ TEXTURE_CHIMEI ] );
		m_spriteTable[ UI_PAUSE ].SetTexture( m_textureTable[ TEXTURE_PAUSE_STOP ] );

		//  ボタン座標初期化
		m_uiPosTable = new Vector2[UI_MAX];
		m_uiVisiblesTable = new bool[UI_MAX];
		for( int i=0; i<m_uiVisiblesTable.Length; i++ ){
			m_uiVisiblesTable[i] = m_mouseButtonVisible;
		}
		m_uiVisiblesTable[UI_MAPNAME] = true;

        m_uiVirtualPad = new UiVirtualPad();
        m_uiVirtualPad.initialize();
        m_uiVisiblesTable[UI_VIRTUAL_PAD] = pad;

		//  オフセット設定
		m_offsetX = 20;
		m_offsetY = 20;

		m_nameDashButton = MenuListText.GetText( 13, 372 );
		m_nameMenuButton = MenuListText.GetText( 13, 371 );
		m_nameWorldButton = MenuListText.GetText( 13, 370 );

		//  初期座標設定
		ChangedUiPosition(ScreenCtrl.m_DrawWidth, ScreenCtrl.m_DrawHeight);
	}

	public void Release(){
		if ( m_uiVirtualPad != null ) {
			m_uiVirtualPad.Release();
		}
        foreach ( GS.Sprite sprite in m_spriteTable )
        {
            sprite.Term();
        }
        foreach ( Texture2D tex in m_textureTable )
        {
            Util.Destroy( tex );
        }
        InputManager.remove_touch_rect( DASH_BUTTON );
	    InputManager.remove_touch_rect( MENU_BUTTON );
	    InputManager.remove_touch_rect( WORLD_BUTTON );
	    InputManager.remove_touch_rect( STOP_BUTTON );
    }

	public void Update(){
        if ( m_mouseButtonVisible == false )
        {
            return;
        }
		// A Draw since the last Update means the buttons are on screen, so their rectangles are
		// registered once through ChangedUiPosition, which ends in SetRect. Without one, for
		// example when the touch-button setting makes Draw return early, the rectangles are
		// removed.
		if( m_isDrawCall ){

			if( !m_isRegistHitCheck ){
   				ChangedUiPosition( ScreenCtrl.m_DrawWidth, ScreenCtrl.m_DrawHeight );
			}

		} else {

			if( m_isRegistHitCheck ){
				InputManager.remove_touch_rect( DASH_BUTTON );
		        InputManager.remove_touch_rect( MENU_BUTTON );
		        InputManager.remove_touch_rect( WORLD_BUTTON );
		        InputManager.remove_touch_rect( STOP_BUTTON );

				m_isRegistHitCheck = false;
			}
		}

		m_isDrawCall = false;
	}

	public void Draw(){
		DrawPlace();

		//  CONFIGのタッチボタンがOFFの時はUIボタンを表示しない
		if( GameCore.m_commonWork._touch_button == 1 ){
			// Returning here leaves m_isDrawCall false, so the next Update removes the hit
			// rectangles.
			return;
		}

		//  ボタンの描画順
   		int[] drawTable = { UI_DASH, UI_MENU, UI_WORLD, UI_PAUSE };
		// Parallel to drawTable: the pause button's empty label means no text is drawn for it, and
		// menu and world labels use 0.7 scale.
		string[] drawButtonName = { m_nameDashButton, m_nameMenuButton, m_nameWorldButton, string.Empty };
		float[] drawScale = { 1.0f, 0.7f, 0.7f, 1.0f };

		//  OFFのボタンデータを書かない。
		for( int i=0; i<drawTable.Length; i++ ){
			int id = drawTable[i];
			if( !m_uiVisiblesTable[id] ){
				continue;
			}
			m_spriteTable[id].Draw( m_uiPosTable[id].x, m_uiPosTable[id].y);

			if( drawButtonName[i].Length > 0 ){
				StringDrawOnTexture( drawButtonName[i], m_spriteTable[id], (int)m_uiPosTable[id].x, (int)m_uiPosTable[id].y, drawScale[i] );
			}
		}

		// Refreshed from the party flag on every Draw, so the value set in Initialize is only a
		// starting point.
		m_uiVisiblesTable[ UI_VIRTUAL_PAD ] = GameCore.m_partyWork._indicator_flag;
		if( m_uiVisiblesTable[ UI_VIRTUAL_PAD ] ){
			m_uiVirtualPad.Draw( m_uiPosTable[ UI_VIRTUAL_PAD ] );
		}
		m_isDrawCall = true;
	}

	public void DrawPlace(){
		//  地名描画用
		if( !m_uiVisiblesTable[UI_MAPNAME] ){
			// 非表示の地名描画処理はスルー
			return;
		}

		// フロアが移ったらマップを描画するフラグを立てる
		BgMap.FloorInfo floorInfo = GameCore.m_field.m_floor_info;
		// A new floor restarts the banner only if its name id differs from the one last shown; a
		// floor change within the same map instead stops any banner in progress.
		if ( m_currentFloorId != floorInfo.org_id ) {
			m_currentFloorId = floorInfo.org_id;
			int mapId = floorInfo.name_id;

			if ( m_cullentMapId == mapId ) {
				// 現在描画してるマップ名とフロアが移った後のマップ名が一緒だったら地名を描画しなくていい
				m_isDrawMap = false;
				return;
			}else{
				m_cullentMapId = mapId;
				
				m_countTime     = 0f;
				m_mapNameAlpha  = 1;
				m_isDrawMap     = true;
			}
		}

		if( m_isDrawMap ){
			m_nameMap = MenuListText.GetText( 2, m_cullentMapId );
			if( m_nameMap.Length == 0 ){
				m_isDrawMap = false;
				return;
			}

			m_countTime += Time.deltaTime;
			if( m_countTime <= TIME_MAP_NAME_FADE_IN ){
				float halfHz = TIME_MAP_NAME_FADE_IN;
				float realTime = m_countTime;
				// The halfHz factors cancel, so alpha = sin(PI * t): 0 at t = 0, about 0.71 at
				// 0.25 s, 1 at 0.5 s, with values from 0.9999 snapped to 1. From 0.5 to 3.0 s
				// neither branch runs and alpha keeps its last value.
				m_mapNameAlpha = Mathf.Sin( Mathf.PI * halfHz * ( realTime / halfHz ) ) ;

				if( 0.9999f <= m_mapNameAlpha ){
					m_mapNameAlpha = 1.0f;
				}
			}

			if( TIME_MAP_NAME_FADE_IN + TIME_MAP_NAME_VISIBLE <= m_countTime ){
				float halfHz = TIME_MAP_NAME_FADE_OUT;
				float realTime = m_countTime - ( TIME_MAP_NAME_FADE_IN + TIME_MAP_NAME_VISIBLE );
				// Here r counts seconds past 3.0 and alpha = cos(PI * r), falling from 1 at r = 0
				// to about 0 at r = 0.5; once it is 0 or less the banner stops without a final
				// draw.
				m_mapNameAlpha = Mathf.Cos( Mathf.PI * halfHz * ( realTime / halfHz ) ) ;

				if( m_mapNameAlpha <= 0 ){
					m_isDrawMap = false;
					m_mapNameAlpha = 0.0f;
					return;
				}
			}

			m_spriteTable[ UI_MAPNAME ].Draw( m_uiPosTable[ UI_MAPNAME ].x, m_uiPosTable[ UI_MAPNAME ].y);
			m_spriteTable[ UI_MAPNAME ].SetAlpha( (int)( 255f * m_mapNameAlpha ) );
			StringDrawOnTexture( m_nameMap, m_spriteTable[ UI_MAPNAME ], (int)m_uiPosTable[ UI_MAPNAME ].x, (int)m_uiPosTable[ UI_MAPNAME ].y, 0.7f, m_mapNameAlpha );
		}
	}

    public void SetVisibleMapName( bool isVisible )
    {
        // Hiding also makes DrawPlace return before reading the floor, so floor changes made while
        // hidden are only compared once the name is shown again.
        m_uiVisiblesTable[UI_MAPNAME] = isVisible;
    }

	public void MapNameEnableOff(){
		m_isDrawMap = false;
	}

	private void ChangedUiPosition(int width, int heigh)
	{  // Handle the ui adjustment for different screen sizes
   		float scale = 1.0f;

		// ７２０ｐのときのズレを解消する
		float wScale = 1f;
		float hScale = 1f;
		float otCameraScale = 1f;
		if ( heigh > 0 ) {
			//  720p込みの18:9横幅調整 ×720p縦幅＝540p換算への拡大率
			//  540p = 720 x (540/720) = 720p x 0.75
			otCameraScale = 540f / heigh;
		}
		if ( width > 0 ) {
			//  18:9横幅時の水平座標に 縮小率として加算
			//  スケール比の算出
			wScale = width * otCameraScale / 960f;

			//  16:9基準→18:9基準への移行時に、中心座標をもとの位置に合わせる
			wScale += (1f - wScale) * 0.5f;
		}
		// Example: 960x720 gives otCameraScale 0.75 and wScale 960 * 0.75 / 960 = 0.75, then 0.75
		// + 0.125 = 0.875; 1280x720 gives exactly 1, and wider screens exceed 1 and are clamped,
		// so scale can only pull the layout inward.
		wScale = wScale > 1f ? 1f : wScale;
		scale = wScale;

		//  調整
		m_uiPosTable[UI_DASH].x = (960 * scale) - m_textureTable[TEXTURE_DASH].width / 2 - m_offsetX;
		m_uiPosTable[UI_DASH].y = 540 - m_textureTable[TEXTURE_DASH].height / 2 - m_offsetY;

		m_uiPosTable[UI_PAUSE].x = m_uiPosTable[UI_DASH].x + 44;
		m_uiPosTable[UI_PAUSE].y = m_uiPosTable[UI_DASH].y - 100;

 		m_uiPosTable[UI_MENU].x = (960 * scale) - m_textureTable[TEXTURE_WORLD].width / 2 - m_offsetX;
		m_uiPosTable[UI_MENU].y = m_offsetY;

		m_uiPosTable[UI_WORLD].x = m_offsetX + ( 960 - ( 960 * scale ) );
		m_uiPosTable[UI_WORLD].y = m_offsetY;

		// A half-size sprite is width * 0.5 wide, so subtracting width * 0.25 from 480 centres the
		// banner.
		m_uiPosTable[UI_MAPNAME].x = 480 - m_textureTable[TEXTURE_CHIMEI].width * 0.25f;
		m_uiPosTable[UI_MAPNAME].y = m_offsetY;

        // 0.94 equals (0.5 - 0.03) * 2 and -0.72 below equals (0.5 - 0.86) * 2, the factors
        // UiVirtualPad uses for its own x offset; at scale 0.875 this gives 28.8 + 120 * 0.94 =
        // 141.6.
        m_uiPosTable[UI_VIRTUAL_PAD].x = 960 * 0.03f + (960f - 960f * scale) * 0.94f ;
        m_uiPosTable[UI_VIRTUAL_PAD].y = 540 * 0.8f;

        if ( GameCore.m_partyWork._D_button_Left_flag ) {
    		m_uiPosTable[UI_DASH].x = m_offsetX + ( 960 - ( 960 * scale ) );
    		m_uiPosTable[UI_PAUSE].x = m_uiPosTable[UI_DASH].x;
            m_uiPosTable[UI_VIRTUAL_PAD].x = 960 * 0.86f + (960f - 960f * scale) * -0.72f;
        }

        SetRect();
	}

	// World行先ボタンのスペシャル
	public void WorldButtonSpecial(){
		int place = 0;
		BgMap.FloorInfo floorInfo = BgMap.GetFloorInfo(place, true);
		int nameId = floorInfo.name_id;
	}

	//  地名初期化
	public void initMap(){
		m_isInitVisibleMap = true;
	}

	//  前回のマップ情報を初期化
	public void initPrevMap(){
		m_cullentMapId = -1;
	}

	// タッチ情報を送る
	public void SetRect(){
        if ( m_mouseButtonVisible == false )
        {
            return;
        }
        if ( m_isDrawCall == false )
        {
            return;
        }
		int[] addIDTable = { UI_MENU, UI_DASH, UI_WORLD, UI_PAUSE };
		string[] addNameTable = { MENU_BUTTON, DASH_BUTTON, WORLD_BUTTON, STOP_BUTTON };
	    for( int i=0; i<addIDTable.Length; i++ ){
			int id = addIDTable[i];

	        // Each rectangle is removed first and re-added only when the touch-button setting is
	        // 0, so under any other setting the buttons end with no rectangle.
	        InputManager.remove_touch_rect( addNameTable[i] );

			if( GameCore.m_commonWork._touch_button == 0 ){
    	    	InputManager.add_touch_rect( (int)m_uiPosTable[id].x, (int)m_uiPosTable[id].y, m_spriteTable[id].m_tex.width / 2,
           	                                     m_spriteTable[id].m_tex.height / 2, addNameTable[i],
           	                                     true, m_uiVisiblesTable[ addIDTable[i] ] );
			}
		}

		// Set even when nothing was added, so Update does not call this again until a frame
		// without Draw has cleared it.
		m_isRegistHitCheck = true;
	}

	public void SetEnableTouch( bool isEnable ){
	}

	public void InputSelect(){
		m_uiVirtualPad.InputSelect();
	}

	public void PadControl(){
        m_uiVirtualPad.PadControl();
	}

	public bool IsInputSelect(){
		return m_uiVirtualPad.IsInputSelect();
	}

	public int GetPadKey(){
		return m_uiVirtualPad.GetPadKey();
	}

	public void initPad(){
		m_uiVirtualPad.initPad();
	}

	// ボタン表示時に座標オフセットを変更する
	public void SetOffset( int x, int y )
	{
		m_offsetX = x;
		m_offsetY = y;
	}

	//  ダッシュボタンの表示設定
	public void SetVisibleDashButton( bool isVisible ){
        if ( m_mouseButtonVisible == false )
        {
            return;
        }
		int id = UI_DASH;
	    // When touch buttons are on, re-registers the rect with the old visibility first;
	    // set_enable_touch then applies the new value.
	    InputManager.remove_touch_rect( DASH_BUTTON );
	    if( GameCore.m_commonWork._touch_button == 0 ){
	        InputManager.add_touch_rect( (int)m_uiPosTable[id].x, (int)m_uiPosTable[id].y, m_spriteTable[id].m_tex.width / 2,
	                                     m_spriteTable[id].m_tex.height / 2, DASH_BUTTON,
	                                     true, m_uiVisiblesTable[id] );
	    }
        m_uiVisiblesTable[UI_DASH] = isVisible;
        InputManager.set_enable_touch(DASH_BUTTON, isVisible);
	}

	//  メニューボタンの表示設定
	public void SetVisibleMenuButton( bool isVisible ){
        if ( m_mouseButtonVisible == false )
        {
            return;
        }
        m_uiVisiblesTable[UI_MENU] = isVisible;
        InputManager.set_enable_touch(MENU_BUTTON, isVisible);
	}

	public bool IsVisibleMenuButton() {
		return m_uiVisiblesTable[UI_MENU];
	}

	//  ワールドボタンの表示設定
	public void SetVisibleWorldButton( bool isVisible ){
        if ( m_mouseButtonVisible == false )
        {
            return;
        }
        InputManager.set_enable_touch(WORLD_BUTTON, isVisible);
        m_uiVisiblesTable[UI_WORLD] = isVisible;
	}

	public bool IsVisibleWorldButton() {
		return m_uiVisiblesTable[UI_WORLD];
	}

	// ポーズ中止切り替えボタン
	public void ChangeTexturePause( int changeFlg )
	{
		if( changeFlg != 0 ){
			m_spriteTable[ UI_PAUSE ].SetTexture( m_textureTable[ TEXTURE_PAUSE_START ] );
		}else{
			m_spriteTable[ UI_PAUSE ].SetTexture( m_textureTable[ TEXTURE_PAUSE_STOP ] );
		}
	}

	//  ダッシュボタンのタッチ判定。1フレーム内で、タッチダッシュと描画のダッシュがタッチ判定を競合しないようにしています。
	//  ダッシュタッチしているかどうか
	public bool IsTouchDashButton() {

		// Holding a mouse button counts as a dash before touches are checked: _mouse[1] equal to 1
		// selects Unity button 1, any other value button 0.
		if ( Input.GetMouseButton( GameCore.m_commonWork._mouse[ 1 ] == 1 ? 1 : 0 ) )
		{
			return true;
		}
		// A tracked finger decides the result alone; once it leaves the button it is dropped and
		// this call returns false without scanning for another touch.
		if ( m_touchDashButtonFingerID >= 0 ) {
			if ( InputManager.is_touch_button( DASH_BUTTON, m_touchDashButtonFingerID ) ) {
				return true;
			} else {
				m_touchDashButtonFingerID = -1;
				return false;
			}
		}
		int[] getDowns;
		// When BattleReturn is set, the list from GetTouchList is scanned instead of the new
		// touch-downs, and the flag is cleared so this applies to one call.
		if(BattleReturn){
			getDowns = InputManager.GetTouchList();
			BattleReturn = false;
		}else{
			getDowns = InputManager.is_touch_down_list( true );
		}

		foreach ( int finger_id in getDowns ) {
			if ( InputManager.is_button_rect( DASH_BUTTON, finger_id ) ) {
				m_touchDashButtonFingerID = finger_id;
				return true;
			}
		}
		return false;
	}

	//	文字の描画（２DGS用に改良したバージョン）
	private void StringDrawOnTexture( string str, GS.Sprite sprite, int x, int y, float scale, float alpha = 1.0f ){
		// 描画前に描画スケールを保存しておく
		var orign_mx = GS.m_font_scale_x;
		var orign_my = GS.m_font_scale_y;
		// 描画
		Texture2D tex2D = ( Texture2D )sprite.m_tex;
		Font font = GS.m_font[ GS.m_font_id ];
		// gW and gH are the sprite's drawn size and the label is centred in it. Example: a
		// 200-wide texture at scale 0.5 gives gW 100; glyph widths summing to 80 at scale 0.7 give
		// txX 56, so the text starts at x + 50 - 28 = x + 22.
		int gW = (int)( tex2D.width * sprite.m_scale.x );
		int gH = (int)( tex2D.height * sprite.m_scale.y );
		int txX = 0;
		float strWidth = 0;
		int txH = (int)( ( font.fontSize * scale ) );
		CharacterInfo ci;

		for( int i = 0, strLength = str.Length; i < strLength; i++ )
		{
			font.GetCharacterInfo( str[ i ], out ci);
			strWidth += ci.width;
		}
		txX = (int)( strWidth * scale );

		// The GS font scale is shared, so it is set for this call and restored afterwards to leave
		// later DrawString calls unaffected.
		GS.m_font_scale_x = scale;
		GS.m_font_scale_y = scale;

		GS.DrawString( str, x + gW / 2 - txX / 2, y + gH / 2 - txH / 2, 0, new Color32(0,0,0,(byte)( 255f * alpha ) ), GS.FontEffect.SHADOW );

		// 最後に描画前のスケールに戻す
		GS.m_font_scale_x = orign_mx;
		GS.m_font_scale_y = orign_my;
	}
}
