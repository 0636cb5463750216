/*
 * Shows a texture on a quad through a per-object material using the Custom/Texture shader. One
 * constructor adopts an existing GameObject and its renderer's material, loading a texture only
 * when the naming data asks for one. The others build a new GameObject whose mesh and rect match
 * the texture's pixel size. The setters change the material's colour, alpha or texture offset, or
 * the renderer's sorting order. Release destroys the material before the base release.
 */
using UnityEngine;

public class MenuObjectTexture : MenuObject
{
	protected Material m_material;
	protected Texture m_texture;

	public const MENU_OBJECT_TYPE TYPE = MENU_OBJECT_TYPE.TEXTURE;

	public MenuObjectTexture( NamingData namingData, GameObject obj ) : base( obj )
	{
		m_type = MENU_OBJECT_TYPE.TEXTURE;
		m_texture = null;
		m_material = null;
		if( m_meshRenderer != null )
		{
			m_material = m_meshRenderer.material;
		}
		//共通で使っている奴をコピーして、変える。
		if( m_material != null )
		{
			m_material.color = new Color ( 1.0f, 1.0f, 1.0f, 1.0f );
			m_material.shader = Shader.Find ( "Custom/Texture" );
			m_material.mainTexture = null;
			// Only a TEXTURE entry whose data1 is not 10000 loads the file named by its text;
			// otherwise the material has no texture.
			if( namingData.type == NamingType.TEXTURE && namingData.data1 != 10000 )
			{
				m_texture = MenuTextureManager.LoadTexture ( namingData.text );
				m_material.mainTexture = m_texture;
			}
		}
	}

	public MenuObjectTexture( Texture texture, Mesh mesh = null )
	{
		m_type = MENU_OBJECT_TYPE.TEXTURE;

		//自分自身にくっつける
		m_obj = new GameObject ();
		m_obj.name = texture.name;

		//サイズ設定
		m_orgWidth = texture.width;
		m_orgHeight = texture.height;
		m_rect = Rect.MinMaxRect( -m_orgWidth * 0.5f, -m_orgHeight * 0.5f,  m_orgWidth  * 0.5f,  m_orgHeight * 0.5f );
		// A supplied mesh is used as it is, so its size can differ from the rect computed from the
		// texture.
		if( mesh == null ){ mesh = CreateMesh( m_orgWidth, m_orgHeight ); }

		//マテリアル＆テクスチャ設定
		m_material = new Material( Shader.Find( "Custom/Texture" ) );
		m_texture = texture;
		m_material.mainTexture = m_texture;
		MeshFilter mf = m_obj.AddComponent<MeshFilter>();
		mf.mesh = mesh;
		m_meshRenderer = m_obj.AddComponent<MeshRenderer>();
		m_meshRenderer.material = m_material;
	}
	public MenuObjectTexture( Texture texture, string objName, Mesh mesh = null ) : this( texture, mesh ) { m_obj.name = objName; }
	/// <summary>
	/// The filename is loaded through MenuTextureManager.Load before this object's own constructor
	/// runs.
	/// </summary>
	public MenuObjectTexture( string filename, Mesh mesh = null ) : this( MenuTextureManager.Load( filename ), mesh ){}
	public MenuObjectTexture( string filename, string objName, Mesh mesh = null ) : this( filename, mesh ){ m_obj.name = objName; }
	~MenuObjectTexture(){
		Release ();
	}
	public override void Release(){
		if( m_material != null )
		{
			m_material.mainTexture = null;
			Util.Destroy ( m_material );
			m_material = null;
		}
		base.Release ();
	}
	public override void Update ()
	{}
	public override void Draw () {}

	public void ChangeTexture( string fileName, bool isNewMesh = false ){
		Texture tex = MenuTextureManager.Load( fileName );
		// A failed load leaves the current texture and mesh unchanged.
		if( tex != null )
		{
			ChangeTexture( tex, isNewMesh );
		}
	}
	//メッシュ情報も新しいのにしたい場合にtrue。
	public void ChangeTexture( Texture texture, bool isNewMesh = false )
	{
		// Without isNewMesh, the existing quad keeps its size and the new texture is stretched
		// onto it. With it, the quad, its size and the rect are rebuilt around position.
		if( isNewMesh )
		{
			m_orgWidth = texture.width;
			m_orgHeight = texture.height;
			m_rect.Set ( position.x - this.width * 0.5f, position.y - this.height * 0.5f, this.width, this.height );
			Mesh mesh = CreateMesh( m_orgWidth, m_orgHeight );
			MeshFilter mf = m_obj.GetComponent<MeshFilter>();
			mf.mesh = mesh;
			m_obj.transform.rotation = new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f );
		}

		m_texture = texture;
		m_material.mainTexture = m_texture;
	}

	public int GetPriority(){ return m_meshRenderer.sortingOrder; }
	public void SetPriority( int priority ){ m_meshRenderer.sortingOrder = priority; }
	public void SetColor( float r, float g, float b ){
		if( m_material != null )
		{
			// Only the RGB channels change; the alpha set by SetAlpha is kept.
			Color c = m_material.color;
			c.r = r;
			c.g = g;
			c.b = b;
			m_material.color = c;
		}
	}
	public void SetAlpha( float a )
	{
		if( m_material != null )
		{
			Color c = m_material.color;
			c.a = a;
			m_material.color = c;
		}
	}
	public void SetOffset( float x, float y )
	{
		if( m_material != null )
		{
			Vector2 v = m_material.mainTextureOffset;
			v.x = x;
			v.y = y;
			m_material.mainTextureOffset = v;
		}
	}
	public override void SetVisible( bool isVisible )
	{
		// Toggles the renderer instead of the GameObject, so the GameObject's active state is left
		// as it is.
		if( this.isVisible == isVisible ){ return; }

		Renderer r = m_obj.GetComponent<Renderer>();
		r.enabled = isVisible;
		m_isVisible = isVisible;
	}
}
