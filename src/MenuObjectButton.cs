using UnityEngine;

/// <summary>
/// ボタンクラス
/// </summary>
public class MenuObjectButton : MenuObjectTexture
{
	// タイプ
	public const MENU_OBJECT_TYPE TYPE = MENU_OBJECT_TYPE.BUTTON;

	/// <summary>
	/// Shown instead of m_texture while the button is touched; reloaded whenever the texture
	/// changes, since its name is derived from m_texture.name.
	/// </summary>
	private Texture m_pushTexture;

	private bool m_touch;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="buttonName"> ボタンの名前（sprite.pngから切り出した名前）</param>
	public MenuObjectButton( string buttonName ) : this( MenuTextureManager.LoadButton( buttonName ) ) { }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="texture"> テクスチャ</param>
	public MenuObjectButton( Texture texture ) : base( texture, ( Mesh )null )
	{
		m_type = MENU_OBJECT_TYPE.BUTTON;
		RegisterTouchList( true, 0 );
		CreatePushButton();
		m_touch = false;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="objName"> ボタンオブジェクトの名前</param>
	/// <param name="buttonName"> ボタンの名前（sprite.pngから切り出した名前）</param>
	public MenuObjectButton( string buttonName, string objName ) : this( MenuTextureManager.LoadButton( buttonName ), objName ) { }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="objName"> ボタンオブジェクトの名前</param>
	/// <param name="texture"> テクスチャ</param>
	public MenuObjectButton( Texture texture, string objName ) : base( texture, objName, ( Mesh )null )
	{
		m_type = MENU_OBJECT_TYPE.BUTTON;
		// This constructor, unlike the others, does not call RegisterTouchList.
		CreatePushButton();
		m_touch = false;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="namingData"> 命名規則付きのボタンの名前</param>
	/// <param name="obj"> 生成元ゲームオブジェクト</param>
	public MenuObjectButton( NamingData namingData, GameObject obj ) : base( namingData, obj )
	{
		m_type = MENU_OBJECT_TYPE.BUTTON;
		RegisterTouchList( true, 0 );
		m_texture = MenuTextureManager.LoadButton( namingData.text );
		m_material.mainTexture = m_texture;
		CreatePushButton();
		m_touch = false;
	}

	~MenuObjectButton()
	{
		Release();
	}

	public override void Release()
	{
		base.Release();
	}

	public override void Update()
	{
		// The swap happens only on a change of state, so the material texture is not reassigned
		// every frame.
		if( m_touch == false )
		{
			// Touch index 0 is compared by button name, so buttons that share a name share the
			// pressed state.
			if( InputManager.get_button_name_touch( 0 ) == name )
			{
				m_touch = true;
				m_material.mainTexture = m_pushTexture;
			}
		}
		else
		{
			if( InputManager.get_button_name_touch( 0 ) != name )
			{
				m_touch = false;
				m_material.mainTexture = m_texture;
			}
		}
	}

	/// <summary>
	/// テクスチャを変更
	/// </summary>
	/// <param name="buttonName"> ボタンの名前（sprite.pngから切り出した名前）</param>
	/// <param name="isNewMesh"> メッシュを新しく作るか</param>
	public void ChangeTexture( string buttonName, bool isNewMesh = false )
	{
		var texture = MenuTextureManager.LoadButton( buttonName );
		if( texture != null )
		{
			ChangeTexture( texture, isNewMesh );
		}
	}

	/// <summary>
	/// テクスチャを変更
	/// </summary>
	/// <param name="texture"> テクスチャ</param>
	/// <param name="isNewMesh"> メッシュを新しく作るか</param>
	public void ChangeTexture( Texture texture, bool isNewMesh = false )
	{
		base.ChangeTexture( texture, isNewMesh );
		// The pressed texture follows the new texture's name, so it must be reloaded after every
		// change.
		CreatePushButton();
	}

	/// <summary>
	/// 表示/非表示セット
	/// </summary>
	/// <param name="isVisible"> 表示/非表示フラグ（trueで表示）</param>
	public override void SetVisible( bool isVisible )
	{
		base.SetVisible( isVisible );
		// Hiding also disables the touch area by name, so a hidden button cannot be pressed.
		InputManager.set_enable_touch( name, isVisible ); // タッチ判定のon/off
	}

	/// <summary>
	/// ボタンのセット
	/// </summary>
	/// <param name="x"> x座標</param>
	/// <param name="y"> y座標</param>
	public override void SetPosition( float x, float y )
	{
		base.SetPosition( x, y );

		// 座標、スケールを基にタッチ可能なButtonを設定
		var rx = m_rect.xMin + 480;
		// Converts the rect to touch space: x is shifted by 480 and y is flipped around 270, so
		// the top edge becomes the origin. For example, xMin -480 and yMax 270 give a touch rect
		// at (0, 0).
		var ry = ( -m_rect.yMax + 270 );
		var rw = m_rect.width;
		var rh = m_rect.height;
		// The values are truncated to int, so fractional positions lose up to one unit.
		InputManager.set_touch_rect( ( int )rx, ( int )ry, ( int )rw, ( int )rh, name ); // タッチ判定領域を生成
	}

	/// <summary>
	/// スケールセット
	/// </summary>
	/// <param name="x"> x方向のスケール</param>
	/// <param name="y"> y方向のスケール</param>
	public override void SetScale( float x, float y )
	{
		base.SetScale( x, y );

		// 座標、スケールを基にタッチ可能なButtonを設定
		var rx = m_rect.xMin + 480;
		// The scale changes the rect, so the touch area is rebuilt the same way as in SetPosition.
		var ry = ( -m_rect.yMax + 270 );
		var rw = m_rect.width;
		var rh = m_rect.height;
		InputManager.set_touch_rect( ( int )rx, ( int )ry, ( int )rw, ( int )rh, name ); // タッチ判定領域を生成
	}

	private void CreatePushButton()
	{
		// Relies on a texture named "<name>_push" being present; m_texture must not be null here.
		m_pushTexture = MenuTextureManager.LoadButton( m_texture.name + "_push" ); // ボタンのテクスチャを指定
	}
}
