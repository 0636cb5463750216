/*
 * Holds GS's shared drawing state and an immediate-mode 2D layer over Graphics.DrawMesh. It works
 * in a 960×540 screen whose top-left pixel coordinates become centred, y-up world units through x
 * - 480 and -y + 270. Draw calls build throwaway meshes and materials through GetTempMesh and
 * GetTempMaterial. SwapBuffer, run once per frame, alternates two release lists and destroys each
 * object one frame after the one it was made in. DrawString stages text in shared arrays,
 * FlushText emits it, render-texture cameras support screen capture for transitions, and a
 * ref-counted cache shares textures. Init must run first.
 */
using UnityEngine;
using Rewired;
using System;
using System.Collections.Generic;

public static partial class GS
{
	/// <summary>
	/// FontSize caps the glyph scale. DrawString, StrDotE and DrawStringMenu use FontSize /
	/// font.fontSize when that is smaller than the current scale, so a font asset of size 60 limits
	/// the scale to 0.5.
	/// </summary>
	public	static	float	FontSize		=	30;
	/// <summary>
	/// UV_ADJUST insets both ends of the texel range in the colour DrawTexture overload; 0 keeps
	/// the full texture.
	/// </summary>
	public	static	float	UV_ADJUST		=	0;
	public	const	float	FONT_SIZE_E=24;
	/// <summary>
	/// FONT_SIZE_J is also the first frame threshold of the mass-combat circle transition.
	/// </summary>
	public	const	float	FONT_SIZE_J=30;
	
	/// <summary>
	/// UpdateFade counts this down by one per call before fade frames start advancing.
	/// </summary>
	static	public	int		m_fade_delay=0;

	//描画命令に渡す値
	public	const	int		SCREEN_W	= 960;
	/// <summary>
	/// Screen pixels map to world units by x - 480 and -y + 270. So (0,0) lands at (-480,270) and
	/// the screen centre (480,270) at the origin.
	/// </summary>
	public	const	int		SCREEN_H	= 540;

	/// <summary>
	/// Flip values are bit masks: VERTICAL (1) swaps v and HORIZONTAL (2) swaps u. FLIP_NO_BLEND
	/// (8) is read separately to turn blending off.
	/// </summary>
	public	const	int		FLIP_NONE		= 0;
	public	const	int		FLIP_VERTICAL	= 1;
	public	const	int		FLIP_HORIZONTAL	= 2;
	public	const	int		FLIP_DIAGONAL	= 3;
	public	const	int		FLIP_DIAGO		= 4;
	public	const	int		FLIP_NO_BLEND	= 8;

	public	const	float	DEPTH_VAL		=0.005f;	//重ねる奥行値
	public	const	float	TEXT_MASK_Z		=0.5f;	//テキストをマスク背面に置く為の値


	//PRIORITY
	public	const	int	PRIORITY_BG1		= 2600;
	/// <summary>
	/// Priorities become Material.renderQueue values, and higher queues render later. Text (6000)
	/// covers windows (4000), and fades (8000) cover text, except dialog text, whose materials sit
	/// at 8500–8501.
	/// </summary>
	public	const	int	PRIORITY_BG2F		= 2640;
	public	const	int	PRIORITY_MONSTER	= 2610;
	public	const	int	PRIORITY_CHARA		= 2650;
	public	const	int	PRIORITY_BG2		= 2800;
	public	const	int	PRIORITY_BG_MASK	= 2900;
	public	const	int	PRIORITY_BG_EFFECT	= 2920;
	public	const	int	PRIORITY_WINDOW		= 4000;
	public	const	int	PRIORITY_EFFECT		= 5000;
	public	const	int	PRIORITY_TEXT		= 6000;
	public	const	int	PRIORITY_FADE		= 8000;
	public	const	int	PRIORITY_BATTLE		= 2600;
	public	const	int	PRIORITY_CHARA_FRONT=9999;
	public	const	int	PRIORITY_DIALOG_TEXT=8500;	//ダイアログのテキストは優先度をあげる。

	//LAYER
	public	const	int	LAYER_UI		= 0;	//Unity デフォルトで登録済み
	public	const	int	LAYER_WINDOW	= 0;

	/// <summary>
	/// Incremented once per SwapBuffer.
	/// </summary>
	public	static	int				m_framecount	= 0;

	//カメラ
	public	const	int MAX_RENDER_CAMERA	= 2;
	/// <summary>
	/// Most draw calls pass these two to Graphics.DrawMesh, and a null camera lets every camera
	/// draw the mesh. BeginRenderTexture points them at a render camera and layer 4.
	/// EndRenderTexture and StopRenderTexture restore null and LAYER_UI.
	/// </summary>
	public	static	Camera			m_cur_camera	= null;
	public	static	int				m_cur_layer		= LAYER_UI;
	/// <summary>
	/// Index 0 is the target of the MOYA transition; index 1 holds the screen captured for split
	/// and mosaic transitions.
	/// </summary>
	public	static	Camera[]		m_render_camera=new Camera[MAX_RENDER_CAMERA];
	public	static	Vector3		m_main_camera_default_pos = new Vector3(0, 1f, -1000f);

	//マテリアル
	public	static	Material	m_mtl_color2d;
	public	static	Material	m_mtl_texture2d;
	public	static	Color COLOR_ZERO		= new Color(0, 0, 0, 0);
	static	RenderTexture	m_rt;	//スクリーンセーブ用RT

	//メッシュ
	static	Mesh	m_sprite_mesh;

	//ブレンド
	static	int		m_blend_op;	//ブレンド演算の設定(旧ｸﾞﾗﾌｨｯｸｽの_BlendSrcAlpha
	static	int		m_src_alpha	= 255;
	static	int		m_dst_alpha	= 0;
	/// <summary>
	/// UpdateFade lerps from colour1 to colour2 by m_fade_frame / m_fade_end_frame.
	/// </summary>
	static	Color32		m_fade_color1;
	static	Color32		m_fade_color2;
	static	Color32		m_flash_color1;
	static	Color32		m_flash_color2;
	static	int		m_fade_frame	= 0;
	static	int		m_fade_end_frame= 0;
	/// <summary>
	/// 0 draws nothing and is also used by WaitFrame. 1 is a fade-out that keeps its end colour,
	/// and 2 is a fade-in that clears itself when done.
	/// </summary>
	static	int		m_fade_mode		= 0;
	/// <summary>
	/// When set, UpdateFade draws an oversized rect instead of the 960×540 one.
	/// </summary>
	public	static	bool	m_draw_full_fade	= false;

	//サークルフェード
	static	CircleFade	m_circle_fade	= null;

	//スプリットフェード
	static	SplitFade	m_split_fade	= null;
	/// <summary>
	/// Bit layout: the low 7 bits name the render texture, 0x80 requests a capture and 0x8000 marks
	/// one in progress. Example: SaveScreen(1) stores 0x81. The next SwapBuffer begins capturing
	/// into texture 1 and stores 0x8081.
	/// </summary>
	static	int			m_screen_save_id=0;

	//トランジション
	public	enum	TransitionMode
	{
		/// <summary>
		/// Order matters: TransitionUpdate skips every value from USE_RENDER_TEXTURE onward, and
		/// SwapBuffer runs those modes instead.
		/// </summary>
		NONE = 0,
		CIRCLE_FADE_IN,			//サークル拡大
		CIRCLE_FADE_OUT,		//サークル縮小
		RECT_FADE_IN,			//クルン
		RECT_FADE_OUT,			//クルン(逆)
		CIRCLE_FADE_IN_MASSCOMBAT,	//集団戦開始
		MOYA_FADE_IN,			//もや
		USE_RENDER_TEXTURE,		//スクリーンエフェクト用
		SPLIT_FADE_IN,			//画面が分断されるトランジション
		SPLIT_FADE_OUT,			
		MOSAIC_FADE_IN,			//モザイクフェードイン
		MOSAIC_FADE_OUT,
	};
	static	TransitionMode	m_transition_mode		= TransitionMode.NONE;
	static	int				m_transition_frame		= 0;
	static	int				m_transition_end_frame	= 0;
	/// <summary>
	/// For circle modes these are the x and y radii; the rect modes reuse them as angle and corner
	/// distance.
	/// </summary>
	static	float			m_circle_radius_x		= 0;
	static	float			m_circle_radius_y		= 0;

	//フィルターエフェクト
	public	enum	FilterEffect
	{
		NONE = 0,
		TEST,
		RASTER,
		MOSAIC,
		MAX,
	};

	//フラッシュ
	public	enum	FlashMode
	{
		None = 0,
		FlashIn,
		FlashOut,
	};
	/// <summary>
	/// FlashUpdate steps this flash state once per UpdateFade.
	/// </summary>
	public	static	FlashMode	flashMode	= FlashMode.None;
	static	int			m_flash_frame	= 0;
	static	int			m_flash_end_frame= 0;

	//ホワイトアウト
	public enum WhiteOutMode
	{
		NONE = 0,
		WHITE_OUT,
	};
	public	static WhiteOutMode m_white_out_mode = WhiteOutMode.NONE;
	static	int					m_whiteout_frame = 0;
	static	int					m_whiteout_end_frame = 0;
	static	WhiteOut			m_whiteOut = null;

	//バッファリング
	public	const	int	MESH_MAX     = 2096;  //1024 * 2(?) + 表示したい時の余裕
	public	const	int	MATERIAL_MAX = 512;
	/// <summary>
	/// With two release lists, objects built during a frame survive the next SwapBuffer and are
	/// destroyed by the one after.
	/// </summary>
	const	int	RELEASE_BUFFER_NUM=2;
	/// <summary>
	/// Selects the release list that new temporary meshes and materials join.
	/// </summary>
	public	static	int				m_buffer_idx		= 0;
	static	List<Mesh>		[]m_mesh_release_list		=new List<Mesh>		[RELEASE_BUFFER_NUM];
	static	List<Material>	[]m_material_release_list		=new List<Material>	[RELEASE_BUFFER_NUM];

	//フォント
	public	enum	FontType
	{
		UI,

		MAX,
	};
	/// <summary>
	/// WINDOW and DIALOG choose a glyph's batch, with WINDOW checked first. CURSOR decides whether
	/// the glyph is appended or put at the front. SHADOW and RIM add extra passes, and SCALE stops
	/// DrawString from shrinking the text.
	/// </summary>
	public enum FontEffect				//テキスト描画エフェクト
	{
		NONE				= 0,
		SHADOW				= 1 << 0,	//0x01
		WINDOW				= 1 << 1,	//0x02
		CURSOR				= 1 << 2,	//0x04
		RIM					= 1 << 3,	//0x08
		DIALOG				= 1 << 4,	//0x10
		SCALE				= 1 << 5,	//0x20
		SHADOW_WINDOW		= SHADOW | WINDOW,			//0x03
		CURSOR_WINDOW		= CURSOR | WINDOW,			//0x06
		RIM_WINDOW			= RIM | WINDOW,				//0x0a
//新描画タイプ
		DIALOG_SHADOW		= DIALOG | SHADOW,			//0x11
		DIALOG_CURSOR		= DIALOG | CURSOR,			//0x14
	}
	/// <summary>
	/// These per-FontType arrays are indexed by m_font_id and filled by InitFont.
	/// </summary>
	public	static	Font		[]m_font		=new Font[(int)FontType.MAX];
	public	static	Material	[]m_font_mtl	=new Material[(int)FontType.MAX];
	public	static	Material	[]m_shadow_mtl	=new Material[(int)FontType.MAX];
	public	static	Material	[]m_rim_mtl		=new Material[(int)FontType.MAX];

	//ウインドウ背面描画用のマテリアル
	public	static	Material	[]m_font_mtl_w	=new Material[(int)FontType.MAX];
	public	static	Material	[]m_shadow_mtl_w=new Material[(int)FontType.MAX];
	public	static	Material	[]m_rim_mtl_w	=new Material[(int)FontType.MAX];

	//ダイアログ専用
	public	static	Material	[]m_d_font_mtl	=new Material[(int)FontType.MAX];
	public	static	Material	[]m_d_shadow_mtl=new Material[(int)FontType.MAX];

	/// <summary>
	/// The most glyphs that can be staged between two FlushText calls. Each glyph takes 4 slots in
	/// the arrays below, so they hold 2048 entries.
	/// </summary>
	const	int	MAX_TEXT	=512;

	/// <summary>
	/// Counts the glyphs staged since the last FlushText and is also the next free slot in the text
	/// arrays.
	/// </summary>
	static	int		m_text_num		=0;
	public	static	int		m_font_id       = 0;
	/// <summary>
	/// Being a FIFO queue, it makes PopFontType return ids in the order they were pushed.
	/// </summary>
	static	Queue<int>		m_font_que		= new Queue<int>();	//フォント設定のキュー

	/// <summary>
	/// Shared index lists: one quad, two quads, one line, and a 5-point line strip that closes a
	/// box.
	/// </summary>
	public	static	int[]		m_triangle_index  ={0, 1, 2, 3};
	public	static	int[]		m_triangle_index2 ={0, 1, 2, 3, 4, 5, 6, 7};
	public	static	int[]		m_line_index	  ={0, 1};
	public	static	int[]		m_box_line_index  ={0, 1, 2, 3, 4};

	/// <summary>
	/// m_font_mtx places the main text mesh. Init sets m_shadow_mtx to shift the shadow pass 1 unit
	/// right and 1 down.
	/// </summary>
	public	static	Matrix4x4	m_font_mtx		= Matrix4x4.identity;
	public	static	Matrix4x4	m_shadow_mtx	= Matrix4x4.identity;
	/// <summary>
	/// Glyph scale read by DrawString and the width helpers; DrawString and DrawStringMenu restore
	/// it before returning.
	/// </summary>
	public	static	float		m_font_scale_x	= 1;
	public	static	float		m_font_scale_y	= 1;
	static	float m_font_scale = 1;
	/// <summary>
	/// Extra spacing added to font.fontSize between lines in DrawStringMenu.
	/// </summary>
	public static int m_linesSpace = 0;
	
	/// <summary>
	/// A 10000×10000 bound centred at the origin, assigned to generated meshes so their culling
	/// bounds cover the whole drawing area.
	/// </summary>
	public	static Bounds	m_aoid_clip	= new Bounds(Vector3.zero, new Vector3(10000, 10000));
	const	float	font_u_adjust=(1f / 1024);
	const	float	font_v_adjust=(1f / 1024) * 0.5f;

	/// <summary>
	/// A glyph in slot i uses entries 4i to 4i+3 in all four arrays. The entries are overwritten
	/// once FlushText resets the count.
	/// </summary>
	static	Vector3[]	m_text_vtx   =new Vector3[MAX_TEXT * 4];
	static	Vector2[]	m_text_uv    =new Vector2[MAX_TEXT * 4];
	static	Color32[]	m_text_color =new Color32[MAX_TEXT * 4];
	static	Color32[]	m_rim_color  =new Color32[MAX_TEXT * 4];

	//テキストの記録(後ろ順に値を格納し、リストの前からChildrenほどの描画内容として適用させる)
	static	List<TextInfo>	m_text_normal	= new List<TextInfo>();
	static	List<TextInfo>	m_text_window	= new List<TextInfo>();
	static	List<TextInfo>	m_text_dialog	= new List<TextInfo>();

	//ポストエフェクトのパラメータ
	static	Vector4		m_filter_param=Vector4.zero;

	//左右マスク用テクスチャ
	static	Texture2D	s_mask_tex_l;
	static	Texture2D	s_mask_tex_r;

	//テクスチャの参照カウント管理
	public	class	TextureList
	{
		/// <summary>
		/// Cache entry keyed by m_path. load_texture and create_texture raise m_ref; unload_texture
		/// lowers it and destroys the texture at 0.
		/// </summary>
		public	string		m_path;
		public	Texture2D	m_tex;
		public	int			m_ref;
	};
	public	static	List<TextureList>	m_tex_list=new List<TextureList>();

	//テキスト1文字分の情報
	class	TextInfo
	{
		/// <summary>
		/// m_id is the glyph's slot in the text arrays. Its position in a batch list, not m_id,
		/// sets the draw order.
		/// </summary>
		public	int			m_id;
		public	Color32		m_color;
		public	FontEffect	m_effect;
	};

	/// <summary>
	/// Reloading a font type first unloads the old font and destroys all eight of its materials.
	/// The base material takes the atlas texture, always passes depth and uses queue 6001, so plain
	/// text follows shadow and rim at 6000. Window variants switch to an Equal depth test at depth
	/// 0.5. The dialog pair sits at 8500–8501, after PRIORITY_FADE.
	/// </summary>
	public	static	void InitFont(FontType type, string name)
	{
		int idx=(int)type;
		//初回以外はアンロード
		if(m_font[idx] != null)
		{
			Resources.UnloadAsset(m_font[idx]);
			
			Util.Destroy(m_font_mtl[idx]);
			Util.Destroy(m_shadow_mtl[idx]);
			Util.Destroy(m_rim_mtl[idx]);
			Util.Destroy(m_font_mtl_w[idx]);
			Util.Destroy(m_shadow_mtl_w[idx]);
			Util.Destroy(m_rim_mtl_w[idx]);
			Util.Destroy(m_d_font_mtl[idx]);
			Util.Destroy(m_d_shadow_mtl[idx]);
		}

		// If the resource is missing, the cast gives null and the next line throws.
		m_font[idx]				= (Font)Resources.Load(name);
		m_font_mtl[idx]			= ShaderUtil.CreateMaterial(ShaderUtil.Type.FONT);
		m_font_mtl[idx].mainTexture = m_font[idx].material.mainTexture;
		m_font_mtl[idx].color	= new Color32(255, 255, 255, 255);
		m_font_mtl[idx].renderQueue	= 6001;
		ShaderUtil.SetDepthTest(m_font_mtl[idx], UnityEngine.Rendering.CompareFunction.Always);

		// The shadow material is a copy of the base material tinted black at alpha 128.
		m_shadow_mtl[idx]		= new Material(m_font_mtl[idx]);
		ShaderUtil.SetDepthTest(m_shadow_mtl[idx], UnityEngine.Rendering.CompareFunction.Always);
		m_shadow_mtl[idx].renderQueue	= PRIORITY_TEXT;
		m_shadow_mtl[idx].color	= new Color32(0, 0, 0, 128);

		m_rim_mtl[idx]		= new Material(m_font_mtl[idx]);
		ShaderUtil.SetDepthTest(m_rim_mtl[idx], UnityEngine.Rendering.CompareFunction.Always);
		m_rim_mtl[idx].renderQueue	= PRIORITY_TEXT;

		//Window描画用のマテリアル(深度比較をAlwaysからEqualに変更する)
		m_font_mtl_w[idx]		= new Material(m_font_mtl[idx]);
		ShaderUtil.SetDepthTest(m_font_mtl_w[idx], UnityEngine.Rendering.CompareFunction.Equal);
		ShaderUtil.SetDepth(m_font_mtl_w[idx],0.5f);
		m_font_mtl_w[idx].renderQueue	= 6001;

		m_shadow_mtl_w[idx]		= new Material(m_font_mtl_w[idx]);
		ShaderUtil.SetDepthTest(m_shadow_mtl_w[idx], UnityEngine.Rendering.CompareFunction.Equal);
		ShaderUtil.SetDepth(m_shadow_mtl_w[idx],0.5f);
		m_shadow_mtl_w[idx].renderQueue	= PRIORITY_TEXT;
		m_shadow_mtl_w[idx].color	= new Color32(0, 0, 0, 128);

		m_rim_mtl_w[idx]		= new Material(m_font_mtl[idx]);
		ShaderUtil.SetDepthTest(m_rim_mtl_w[idx], UnityEngine.Rendering.CompareFunction.Equal);
		ShaderUtil.SetDepth(m_rim_mtl_w[idx],0.5f);
		m_rim_mtl_w[idx].renderQueue	= PRIORITY_TEXT;

		//ダイアログテキスト専用マテリアル
		m_d_font_mtl[idx]		= new Material(m_font_mtl[idx]);
		m_d_font_mtl[idx].renderQueue	= 8501;
		ShaderUtil.SetDepthTest(m_d_font_mtl[idx], UnityEngine.Rendering.CompareFunction.Always);

		m_d_shadow_mtl[idx]		= new Material(m_font_mtl[idx]);
		ShaderUtil.SetDepthTest(m_d_shadow_mtl[idx], UnityEngine.Rendering.CompareFunction.Always);
		m_d_shadow_mtl[idx].renderQueue	= PRIORITY_DIALOG_TEXT;
		m_d_shadow_mtl[idx].color	= new Color32(0, 0, 0, 128);
	}

	/// <summary>
	/// Materials and the unit sprite quad come first, then both render cameras, then the release
	/// lists. Every GetTempMesh and GetTempMaterial call needs those lists, so no temporary draw
	/// can happen before Init.
	/// </summary>
	public	static	void	Init()
	{
		InitShader();
		InitSprite();

		InitRenderCamera(0);
		InitRenderCamera(1);
		
		//解放待ちリストを作成
		for(int loop = 0; loop < RELEASE_BUFFER_NUM; loop++)
		{
			m_mesh_release_list[loop]		=new List<Mesh>();
			m_material_release_list[loop]	=new List<Material>();
		}

		//影用の行列を作成
		m_shadow_mtx = new Matrix4x4();
		// The offset is +1 in x and -1 in y, which is one pixel right and one down in y-up units.
		m_shadow_mtx.SetTRS(new Vector3(1, -1, 0), Quaternion.identity, new Vector3(1, 1, 1));

		//フォント初期化
		InitFont(FontType.UI	, "Fonts/UDTypos512");

		//サークルフェード
		m_circle_fade = new CircleFade();

		//屏風フェード
		m_split_fade = new SplitFade();

		//ホワイトアウト
		m_whiteOut = new WhiteOut();

	}

	//RenderTexture用カメラ初期化
	public	static	void	InitRenderCamera(int no)
	{
		// Creates a disabled orthographic camera that renders into its own 960×540 ARGB32 texture.
		// orthographicSize 270 makes the view 540 units tall, so one unit maps to one texel.
		// Because the camera stays disabled, it renders only when EndRenderTexture calls Render.
		GameObject obj		= new GameObject("RenderCamere" + no.ToString());
		m_render_camera[no]	= obj.AddComponent<Camera>();
		obj.AddComponent<InvertCamera>();
		
		// カメラの位置は 0, 0 で良い。カメラの向きが手前のZ-だからカメラはZ+にあることにする
		obj.transform.localPosition = new Vector3(0, 0, -1000);
		
		// 背景色は黒
		m_render_camera[no].backgroundColor = COLOR_ZERO;
		
		// 平行投影(orthographic)にする。遠近感はなくす。
		m_render_camera[no].orthographic = true;
		// The clear colour is COLOR_ZERO, fully transparent.
		m_render_camera[no].clearFlags = CameraClearFlags.Color;
		
		// 層は 4 (TransparentFX) だけ映す。 0(Default)にするとMainCameraで映ってしまう。
		m_render_camera[no].cullingMask = (1 << (LayerMask.NameToLayer("Character Front Camera")));
		
		m_render_camera[no].orthographicSize = 270;
		
		m_render_camera[no].nearClipPlane	= 0;
		m_render_camera[no].farClipPlane	= 10000; // 仕様上Far>Nearである必要がある。
		
		// 初回にオンになってしまうので最初は倒しておく
		m_render_camera[no].enabled			= false;
		m_render_camera[no].gameObject.SetActive(false);
		
		// RenderTextureを作る
		m_render_camera[no].targetTexture	= new RenderTexture(SCREEN_W, SCREEN_H, 0, RenderTextureFormat.ARGB32);
		
		// RenderTextureの大きさを指定する。
		m_render_camera[no].pixelRect		= new Rect(0, 0, 960, 540);
	}

	/// <summary>
	/// Destroys the camera's render texture and object. A second call does nothing because the slot
	/// is then null.
	/// </summary>
	public	static	void	TermRenderCamera(int no)
	{
		if(m_render_camera[no] != null)
		{
			Util.Destroy(m_render_camera[no].targetTexture);
			Util.Destroy(m_render_camera[no].gameObject);
			m_render_camera[no] = null;
		}
	}

	//描画対象をRenderTextureに差し替える
	public	static void	BeginRenderTexture(int no)
	{
		// Draws issued after this go to the render camera on layer 4. EndRenderTexture renders
		// them into its texture, while StopRenderTexture drops the redirection without rendering.
		m_cur_camera	=m_render_camera[no];
		m_cur_layer		=4;
	}

	public	static void	StopRenderTexture(int no)
	{
		m_cur_camera	=null;
		m_cur_layer		=LAYER_UI;
	}

	public	static void	EndRenderTexture(int no)
	{
		m_cur_camera	=null;
		m_cur_layer		=LAYER_UI;
		// Rendering happens here, after the camera and layer are restored, so everything queued to
		// this camera so far lands in its texture.
		m_render_camera[no].Render();
	}

	//RenderTextureの取得
	public	static RenderTexture GetRenderTexture(int no)
	{
		return m_render_camera[no].targetTexture;
	}

	public	static	Mesh	MeshNew()
	{
		Mesh m	= new Mesh();
		m.MarkDynamic();
		return m;
	}

	/// <summary>
	/// Destruction is deferred: the mesh joins the current release list and a later SwapBuffer
	/// destroys it, so it can still be drawn this frame.
	/// </summary>
	public	static	void	MeshDelete(Mesh mesh)
	{
		m_mesh_release_list[m_buffer_idx].Add(mesh);
	}

	/// <summary>
	/// Example: a mesh made while m_buffer_idx is 0 survives the next SwapBuffer, which clears list
	/// 1. The one after, when the index is back at 0, destroys it.
	/// </summary>
	public	static	Mesh	GetTempMesh()
	{
		Mesh m	=MeshNew();
		m_mesh_release_list[m_buffer_idx].Add(m);

		return	m;
	}

	/// <summary>
	/// Copies src_mtl so per-draw settings never touch the shared source material.
	/// </summary>
	public	static Material	GetTempMaterial(Material src_mtl)
	{
		Material m	= new Material(src_mtl);
		m_material_release_list[m_buffer_idx].Add(m);

		return m;
	}

	//2016.5.11 マテリアルに設定値をつけたものを返す(設定しないとUnityデフォルトのテクスチャ等付帯品がついてくる)
	public	static Material	GetTempMaterial(ShaderUtil.Type shader_type)
	{
		// Released through the same list as the other temporaries.
		Material m	= new Material(ShaderUtil.GetShader(shader_type));
		ShaderUtil.SetDefault(m);

		m_material_release_list[m_buffer_idx].Add(m);

		return m;
	}

	static	Vector4		m_mosaic_param=Vector4.zero;
	/// <summary>
	/// Builds the unit quad (0,0)–(1,1) shared by every Sprite. Sprites never change it; they pass
	/// placement and texel window to their shader as _Pos and _UV.
	/// </summary>
	static	void	InitSprite()
	{
		int[]	ind				= new int[4];
		for(int loop = 0; loop < 4; loop++)
		{
			ind[loop]			= loop;
		}

		Vector3[]	vtx		= new Vector3[4];
		vtx[0].Set(0, 0, 0);
		vtx[1].Set(1, 0, 0);
		vtx[2].Set(1, 1, 0);
		vtx[3].Set(0, 1, 0);
		
		m_sprite_mesh			= new Mesh();
		m_sprite_mesh.vertices	= vtx;
		m_sprite_mesh.SetIndices(ind, MeshTopology.Quads, 0);
		m_sprite_mesh.bounds	= m_aoid_clip;

	}


	/// <summary>
	/// Standard alpha blending with the Add blend op and a LessEqual depth test.
	/// </summary>
	static	void	set_default_material(Material mtl)
	{
		mtl.SetInt("_BlendSrcMode"	, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		mtl.SetInt("_BlendDstMode"	, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
		mtl.SetInt("_DepthTest"		, (int)UnityEngine.Rendering.CompareFunction.LessEqual);
		mtl.SetInt("_BlendOp"		,(int)UnityEngine.Rendering.BlendOp.Add);
	}

	//加算材質
	static	Material blend_add_materail(Material	src_mtl)
	{
		Material	add	=new Material(src_mtl);
		set_default_material(add);

		// With destination factor One, the source is added to what is already drawn.
		add.SetInt("_BlendSrcMode", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		add.SetInt("_BlendDstMode", (int)UnityEngine.Rendering.BlendMode.One);
		
		return	add;
	}
	//減算のつもり。(出来なかった)
	static	Material blend_sub_materail(Material	src_mtl)
	{
		Material	add	=new Material(src_mtl);
		set_default_material(add);

		add.SetInt("_BlendSrcMode", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		add.SetInt("_BlendDstMode", (int)UnityEngine.Rendering.BlendMode.One);
		add.SetInt("_BlendOp"		,(int)UnityEngine.Rendering.BlendOp.ReverseSubtract);

		return	add;
	}

	public	static	void	InitShader()
	{
		m_mtl_color2d					= ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);
		ShaderUtil.SetDepthWrite(m_mtl_color2d, false);		//こいつは書き込みする必要はない

		m_mtl_texture2d					= ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D);
	}

	/// <summary>
	/// Builds a triangle fan: vertex 0 is the centre and vertices 1..nfan lie on the unit circle at
	/// 2π·i/(nfan-1). The first and last rim points coincide and close the ring. It writes nfan-1
	/// triangles (0, i+1, i+2); the last index triple and 4 extra vertices stay 0 and have no area.
	/// Example: nfan 32 places rim points about 11.6° apart. A null mesh gets a temporary; a given
	/// mesh is cleared and reused.
	/// </summary>
	public	static Mesh	create_circle_mesh(Mesh mesh, int nfan)
	{
		int vtx_count = nfan;
		{
			Vector3[]	vec = new Vector3[vtx_count + 1 + 4];

			vec[0].Set(0, 0, 0);
			for(int loop = 0; loop < vtx_count; loop++)
			{
				float	ang				= Mathf.PI * 2 * loop / (vtx_count - 1);
				vec[loop + 1].Set(Mathf.Cos(ang), Mathf.Sin(ang), 0);
			}

			int[]	ind = new int[vtx_count * 3];
			int		tri_count = 0;
			for(int loop = 0; loop < vtx_count * 3 - 3; loop += 3)
			{
				ind[loop + 0] = 0;
				ind[loop + 1] = tri_count + 1;
				ind[loop + 2] = tri_count + 2;
				tri_count++;
			}
			if(mesh == null)
			{
				mesh = GetTempMesh();
			}
			else
			{
				mesh.Clear();
			}

			mesh.vertices = vec;
			mesh.triangles = ind;
		}
		return mesh;
	}


	#region 描画系
	//----------------------------------------------------------------------
	//
	//	以下 描画関数
	//
	//----------------------------------------------------------------------

	//円
	public	static void FillCircle(float _x, float _y, float radius, int nfan, int pri, Color32 color)		//pri==レイヤー
	{
		// Each call makes a new temporary material and circle mesh, both released through
		// SwapBuffer.
		Material mtl	= GetTempMaterial(m_mtl_color2d);
		Mesh mesh		= create_circle_mesh(null, nfan);

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		mtl.color		= color;
		mtl.renderQueue	= pri;

		// The unit fan is scaled by radius and moved so screen point (_x,_y) becomes its centre;
		// (480,270) maps to the origin.
		Matrix4x4 mtx	= Matrix4x4.identity;
		mtx.m00	= radius;
		mtx.m11	= radius;
		mtx.m03	=  _x - 480;
		mtx.m13	= -_y + 270;
		Graphics.DrawMesh(mesh, mtx, mtl, m_cur_layer, m_cur_camera);
	}

	//z値書き込み用Material
	public	static void FillCircleZ(float _x, float _y, float radius, int nfan, int pri, float zval, float scl_y=1)		//pri==レイヤー
	{
		//z値書き込み用Material
		Material mtl	= GetTempMaterial(m_mtl_color2d);
		Mesh mesh		= create_circle_mesh(null, nfan);

		// The colour is COLOR_ZERO and depth writing is on, so the circle's effect is the zval
		// written through ShaderUtil.SetDepth. scl_y squashes the circle vertically.
		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, true);
		ShaderUtil.SetDepth(mtl, zval);
		mtl.color		= COLOR_ZERO;
		mtl.renderQueue	= pri;

		Matrix4x4 mtx	=Matrix4x4.identity;
		mtx.m00	= radius;
		mtx.m11	= radius * scl_y;
		mtx.m03	=  _x - 480;
		mtx.m13	= -_y + 270;

		Graphics.DrawMesh(mesh, mtx, mtl, m_cur_layer, m_cur_camera);
	}

	//矩形(Material引数あり)
	public	static	void	FillRect(float _x, float _y, float w, float h, Material mtl)
	{
		// x and y are the top-left corner after conversion. Vertices run top-left, bottom-left,
		// bottom-right, top-right to suit the quad index list.
		float	x = _x - 480;
		float	y = -_y + 270;

		// Only an exact full-screen request gets 4 units of margin on each side: (0,0,960,540)
		// becomes x -484, y 274, w 968, h 548.
		if(_x == 0 && _y == 0 && w == 960 && h == 540)
		{
			//画面の境界線描画回避
			x -= 4;
			w += 8;
			y += 4;
			h += 8;
		}

		Mesh	mesh = GetTempMesh();

		Vector3[]	vtx= new Vector3[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y-h, 0);
		vtx[2].Set(x+w, y-h, 0);
		vtx[3].Set(x+w, y, 0);
		
		mesh.vertices = vtx;

		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);
		mesh.bounds		= m_aoid_clip;

		Matrix4x4 mtx	=Matrix4x4.identity;

		Graphics.DrawMesh(mesh, mtx, mtl, m_cur_layer, m_cur_camera);
	}

	public	static	void	FillRect(float x, float y, int pri, float w, float h, Color32 color)		//pri==レイヤー
	{
		// Wraps the material form with a temporary colour material that always passes the depth
		// test.
		Material mtl		= GetTempMaterial(m_mtl_color2d);
		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		mtl.color		= color;
		mtl.renderQueue	= pri;

		FillRect(x, y, w, h, mtl);
	}

	//矩形(深度テスト設定なし)
	public	static	void	FillRectRT(float _x, float _y, int pri, float w, float h, Color32 color)		//pri==レイヤー
	{
		// Builds the same quad as FillRect, but with no depth-test setting and no full-screen
		// margin.
		float	x = _x - 480;
		float	y = -_y + 270;

		Material mtl		= GetTempMaterial(m_mtl_color2d);
		Mesh	mesh = GetTempMesh();

		Vector3[]	vtx= new Vector3[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y-h, 0);
		vtx[2].Set(x+w, y-h, 0);
		vtx[3].Set(x+w, y, 0);
		
		mtl.color		= color;
		mtl.renderQueue	= pri;

		mesh.vertices = vtx;

		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);
		mesh.bounds		= m_aoid_clip;

		Matrix4x4 mtx	=Matrix4x4.identity;

		Graphics.DrawMesh(mesh, mtx, mtl, m_cur_layer, m_cur_camera);
	}

	//矩形のうちZバッファ専用Material
	public	static	void	FillRectZ(int _x, int _y,int pri,int w, int h,float zval)		//pri==レイヤー
	{
		// Depth-only rectangle: a transparent colour, depth writing on with zval, and a depth test
		// that always passes.
		float	x = _x - 480;
		float	y = -_y + 270;

		Material mtl		= GetTempMaterial(m_mtl_color2d);
		ShaderUtil.SetDepth(mtl, zval);
		ShaderUtil.SetDepthTest(mtl,UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, true);
		Mesh	mesh	= GetTempMesh();

		Vector3[]	vtx	= new Vector3[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y-h, 0);
		vtx[2].Set(x+w, y-h, 0);
		vtx[3].Set(x+w, y, 0);
		
		mtl.color		= COLOR_ZERO;
		mtl.renderQueue	= pri;

		mesh.vertices = vtx;

		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);
		mesh.bounds		= m_aoid_clip;

		Matrix4x4 mtx	= Matrix4x4.identity;

		Graphics.DrawMesh(mesh, mtx, mtl, m_cur_layer, m_cur_camera);
	}

	//フォント基本
	public	static	void	SetFontType(FontType type)
	{
		m_font_id=(int)type;
	}

	//フォント色描き終わるまで維持する。
	public	static	void	PushFontType(FontType type)
	{
		// Saves the current id in the queue before switching.
		m_font_que.Enqueue(m_font_id);

		m_font_id = (int)type;
	}

	public	static	void	PopFontType()
	{
		// Throws InvalidOperationException when nothing is queued.
		m_font_id = m_font_que.Dequeue();
	}

	//文字数計算
	public	static	int	StrDot(string str)
	{
		// Sums each glyph's width times m_font_scale_x and truncates. Example: widths 20 and 22 at
		// scale 0.5 give 21.
		int		result	=0;

		CharacterInfo	info;
		Font		font	= m_font[m_font_id];
		float total_width	=0;

		for(int loop=0;loop<str.Length;loop++)
		{
			font.GetCharacterInfo(str[loop], out info);
			total_width+=info.width * m_font_scale_x;
		}

		result	=(int)total_width;
		return	result;
	}
	
	public static int StrDot2(string str)
	{
		// Subtracts 1 per glyph before scaling, like DrawStringMenu's measurement. Widths 20 and
		// 22 at scale 0.5 give (19+21)×0.5 = 20.
		int		result	=0;

		CharacterInfo	info;
		Font		font	= m_font[m_font_id];

		float total_width	=0;

		for(int loop=0;loop<str.Length;loop++)
		{
			font.GetCharacterInfo(str[loop], out info);
			total_width+=info.width-1;
		}

		total_width *= m_font_scale_x;
		result	=(int)total_width;
		return	result;
	}

	//文字幅取得(有効桁)
	public	static	float	StrDotE(string str)
	{
		// The applied scale is 1 unless FontSize / font.fontSize is below m_font_scale_x. A
		// 60-size font with FontSize 30 and scale 1 measures at 0.5, and the result is not
		// truncated.
		CharacterInfo	info;
		Font	font	= m_font[m_font_id];

		float	rate	= 1;
		if(FontSize / font.fontSize < m_font_scale_x)
		{
			rate	= FontSize / font.fontSize;
		}

		float total_width = 0;
		for(int loop = 0, n = str.Length; loop < n; loop++)
		{
			font.GetCharacterInfo(str[loop], out info);
			total_width += info.width * rate;
		}
		return total_width;
	}

	//テキスト表示(ジオメトリ)
	static	void	draw_text_mesh(List<TextInfo> list, Material mtl, Material shadow_mtl, Material rim_mtl)
	{
		// The first pass lists every glyph of the batch in list order and counts shadow and rim
		// glyphs for the later passes.
		int	count	= list.Count;
		int[] ind	=new int[count * 4];
		int ind_count	=0;

		int count_shadow=0;
		int count_rim	=0;
		
		for(int loop = 0; loop < list.Count; loop++)
		{
			TextInfo	info	= list[loop];
			// The slot id, not the list position, selects the four vertices.
			int			top_id	= info.m_id * 4;

			ind[ind_count + 0] = top_id + 0;
			ind[ind_count + 1] = top_id + 1;
			ind[ind_count + 2] = top_id + 2;
			ind[ind_count + 3] = top_id + 3;
			ind_count		+= 4;

			if((info.m_effect & FontEffect.SHADOW) != 0)
			{
				count_shadow++;
			}
			if((info.m_effect & FontEffect.RIM) != 0)
			{
				count_rim++;
			}
		}

		//メッシュ使いまわししない(設計見直さないとだめ)
		Mesh mesh		=GetTempMesh();
		// Each mesh gets the full shared arrays; only the indexed quads are drawn.
		mesh.vertices	= m_text_vtx;
		mesh.uv			= m_text_uv;
		mesh.colors32	= m_text_color;


		mesh.SetIndices(ind, MeshTopology.Quads, 0);
		// Quads in one mesh draw in index order, so CURSOR glyphs, which sit at the end of the
		// list, land on top within the batch.
		Graphics.DrawMesh(mesh, m_font_mtx, mtl, m_cur_layer, m_cur_camera);

		//影
		if(count_shadow > 0)
		{
			// Repeats the selection for SHADOW glyphs only. These are drawn through m_shadow_mtx,
			// one unit right and down, with the shadow material.
			ind				= new int[count_shadow * 4];
			ind_count		= 0;
			for(int loop = 0; loop < list.Count; loop++)
			{
				TextInfo	info = list[loop];
				if((info.m_effect & FontEffect.SHADOW) != 0)
				{
					int id	= info.m_id * 4;
					ind[ind_count + 0] = id + 0;
					ind[ind_count + 1] = id + 1;
					ind[ind_count + 2] = id + 2;
					ind[ind_count + 3] = id + 3;
						ind_count += 4;
				}
			}

			mesh	=GetTempMesh();
			mesh.vertices	= m_text_vtx;
			mesh.uv			= m_text_uv;
			mesh.colors32	= m_text_color;
			mesh.SetIndices(ind, MeshTopology.Quads, 0);
			Graphics.DrawMesh(mesh, m_shadow_mtx, shadow_mtl, m_cur_layer, m_cur_camera);
		}
		//縁取り
		if(count_rim > 0)
		{
			// RIM glyphs are drawn four times, offset one unit diagonally in each direction, using
			// the white m_rim_color instead of the glyph colours.
			Vector3[] pos_list	= new Vector3[]
			{
				new Vector3(-1,  1, 0),
				new Vector3( 1,  1, 0),
				new Vector3(-1, -1, 0),
				new Vector3( 1, -1, 0),
			};

			for(int loop = 0; loop < pos_list.Length; loop++)
			{
				Matrix4x4	mtx = new Matrix4x4();
				mtx.SetTRS(pos_list[loop], Quaternion.identity, new Vector3(1, 1, 1));

				ind				= new int[count_rim * 4];
				ind_count		= 0;
				for(int loop2 = 0; loop2 < list.Count; loop2++)
				{
					TextInfo	info = list[loop2];
					if((info.m_effect & FontEffect.RIM) != 0)
					{
						int id	= info.m_id * 4;
						ind[ind_count + 0] = id + 0;
						ind[ind_count + 1] = id + 1;
						ind[ind_count + 2] = id + 2;
						ind[ind_count + 3] = id + 3;
						ind_count += 4;
					}
				}

				mesh	=GetTempMesh();
				mesh.vertices	= m_text_vtx;
				mesh.uv			= m_text_uv;
				mesh.colors32	= m_rim_color;	//影とは異なり専用のカラーが必要
				mesh.SetIndices(ind, MeshTopology.Quads, 0);
				Graphics.DrawMesh(mesh, mtx, rim_mtl, 0);
			}
		}
	}

	/// <summary>
	/// Converts between RGB and HSV with hue in degrees and saturation and value in 0–1; instances
	/// come only from FromRgb.
	/// </summary>
	public	class HsvColor
	{
		public	float	m_h;	// 色相	(0〜360°)
		public	float	m_s;	//	彩度(0〜1)
		public	float	m_v;	//	明度

		// 色相(0〜360°)と彩度と明度
		private HsvColor(float hue, float saturation, float brightness)
		{
			m_h	= hue;
			m_s	= saturation;
			m_v	= brightness;
		}

		// RGBからHSVに変換
		public	static	HsvColor FromRgb(Color rgb){
			float r = rgb.r;
			float g = rgb.g;
			float b = rgb.b;
			float max = Mathf.Max(r, Mathf.Max(g, b));
			float min = Mathf.Min(r, Mathf.Min(g, b));

			float hue,saturation;
			// Hue comes from the channel holding the maximum, tested in the order r, g, b, so ties
			// go to r: (1,1,0) gives (1-0)/1 × 60 = 60. Saturation is (max-min)/max and value is
			// max.
			if (max == min){	// 無彩色
				hue = 0;
				saturation = 0;
			}else{
				float diff = max - min;
				if (max == r){
					hue = (g-b) / diff;
				}else if (max == g){
					hue = (b-r) / diff + 2;
				}else{	// max == b
					hue = (r-g) / diff + 4;
				}
				hue *= 60;
				// Only the r branch can go negative: (1,0,0.5) gives -0.5 × 60 = -30, which wraps
				// to 330.
				if (hue<0){
					hue+=360;
				}
				saturation = diff/max;
			}

			return new HsvColor(hue, saturation, max);
		}

		// HSVからRGBに変換
		public	static	Color ToRgb(HsvColor hsv, float a=1)
		{
			float v	= hsv.m_v;
			float s	= hsv.m_s;

			Color c	= new Color(1, 1, 1, a);
			if (s==0)
			{
				c.r	= v;
				c.g	= v;
				c.b	= v;
			}else{
				// hi is the 60° sector and f the position inside it. Even sectors use the rising
				// term v(1-(1-f)s), odd ones the falling v(1-fs). Example: hue 60, s 1, v 1 gives
				// hi 1, f 0, q 1 and colour (1,1,0).
				float h	= hsv.m_h/60;
				int hi	= (int)Mathf.Floor(h);
				float f	= h - hi;
				float p = v*(1 - s);
				float q;
				if(hi%2==0){
					q=v*(1-(1-f)*s);
				}else{
					q=v*(1 - f*s);
				}
				// A hue outside 0–360 gives an hi that no case matches, so c keeps its starting
				// white; FromRgb only produces hues from 0 up to below 360.
				switch (hi)
				{
				case 0:
					c.r=v; c.g=q; c.b=p; break;
				case 1:
					c.r=q; c.g=v; c.b=p; break;
				case 2:
					c.r=p; c.g=v; c.b=q; break;
				case 3:
					c.r=p; c.g=q; c.b=v; break;
				case 4:
					c.r=q; c.g=p; c.b=v; break;
				case 5:
					c.r=v; c.g=p; c.b=q; break;
				}
			}
			return c;
		}
	}

	static	public	bool	m_draw_lr_mask = false;	//左右のスペースを投影する

	public	static	void	DrawLRMask()
	{
		//比率16:9の液晶の場合、目一杯描画すると左右スペースが空いてしまう。なので、2160の余りを自分の方にいれる。
		int w	= (Screen.width - Screen.height * GS.SCREEN_W / GS.SCREEN_H) / 2;

		// w is the width in device pixels of each strip outside a 16:9 picture, computed in
		// integers. A 2436×1125 screen gives (2436 - 2000) / 2 = 218.
		if(w > 0)
		{
			if(s_mask_tex_r != null)
			{
				float h		= 540;
				float x		= -480;
				float y		= 270;
				float scl_w	= (w + 1) * 540 / Screen.height;

				// Queue PRIORITY_FADE + 110 = 8110 puts the masks over fades.
				int pri		= (GS.PRIORITY_FADE + 110);
				float		scl = scl_w / s_mask_tex_l.width;
				// scl_h scales each mask to 540 units tall. The left mask is placed so its right
				// edge meets the screen edge at -480, and the right one starts at +480.
				float		scl_h = h / s_mask_tex_l.height;

				Material	mtl = GetTempMaterial(ShaderUtil.Type.TEXTURE_2D);
				Material	mtl2 = GetTempMaterial(ShaderUtil.Type.TEXTURE_2D);
				ShaderUtil.SetTexture(mtl, s_mask_tex_l);
				ShaderUtil.SetTexture(mtl2, s_mask_tex_r);
				ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
				ShaderUtil.SetCullMode(mtl2, UnityEngine.Rendering.CullMode.Off);
				mtl.renderQueue	= pri;
				mtl2.renderQueue	= pri;

				Vector3	cam_pos				= Camera.main.transform.localPosition;

				// Offsetting by the main camera's x and y keeps the masks at the screen edges as
				// the camera moves.
				Matrix4x4 mtx_cam	= Matrix4x4.TRS(new Vector3(cam_pos.x, cam_pos.y, 0),
													Quaternion.identity,
													Vector3.one);
				Matrix4x4	mtx		= mtx_cam * Matrix4x4.TRS(new Vector3(x - s_mask_tex_l.width * scl_h, y, 0),
														 Quaternion.identity,
														 new Vector3(scl_h, scl_h, 1));

				Matrix4x4	mtx2	= mtx_cam *Matrix4x4.TRS(new Vector3(x + 960, y, 0),
														 Quaternion.identity,
														 new Vector3(scl_h, scl_h, 1));

				// The current camera and layer are swapped out so the masks reach the normal
				// screen even during a capture; both are restored afterwards.
				Camera	cur_camera_org = m_cur_camera;
				int		cur_layer_org = m_cur_layer;
				m_cur_camera	= null;
				m_cur_layer		= LAYER_UI;
				// flip 1 is FLIP_VERTICAL, which swaps v0 and v1.
				DrawTexture(mtl, mtx, 1);
				DrawTexture(mtl2, mtx2, 1);
				m_cur_camera	= cur_camera_org;
				m_cur_layer = cur_layer_org;
			}
			else
			{
				// The first call that finds w > 0 only loads the mask textures and draws nothing;
				// later calls draw them.
				s_mask_tex_l	= Util.LoadTexture("etc/iPhoneXS_Max_l.png", false);
				s_mask_tex_r	= Util.LoadTexture("etc/iPhoneXS_Max_r.png", false);
			}
		}
	}

	//UWPは実機より解像度が大きいので、上下含めてはみ出る分をカバー
	public	static	void	DrawLRMaskUWP(int w)
	{
		// Two black quads w units wide, outside the 960-wide area, at queue 8100. Each is 548
		// tall, from 274 above the centre to 274 below, 4 beyond the screen.
		int	h		= 540 + 8;
		float	x		= -480;
		float y		= h / 2;

		Mesh mesh		= GetTempMesh();
		Material Material	= GetTempMaterial(ShaderUtil.Type.COLOR_2D);
		Vector3[]	vtx= new Vector3[4 * 2];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y - h, 0);
		vtx[2].Set(x - w, y - h, 0);
		vtx[3].Set(x - w, y, 0);	//左


		vtx[4].Set(x + 960, y, 0);		
		vtx[5].Set(x + 960, y - h, 0);
		vtx[6].Set(x + 960 + w, y - h, 0);
		vtx[7].Set(x + 960 + w, y, 0);	//右
		
		mesh.vertices = vtx;

		Material.color		= Color.black;
		Material.renderQueue = 8100;
		mesh.SetIndices(m_triangle_index2, MeshTopology.Quads, 0);

		Matrix4x4 mtx	=Matrix4x4.identity;

		Graphics.DrawMesh(mesh, mtx, Material, m_cur_layer, m_cur_camera);
	}

	public	static bool IsWiderThanIPhoneX()
	{
		// Compares the aspect ratio with 19:9, about 2.11. A 2436×1125 screen gives about 2.17 and
		// returns true.
		var width = Screen.width;
		var height = Screen.height;
		bool super_wide =
			((float)width / (float)height) > ( 19.0f / 9.0f );
		return super_wide;
	}

	public	static	void	DrawLRMaskOverSideFrame(int w)
	{
		int	h		= 540 + 8;
		// align is the mask texture's width scaled to 540 units tall, minus 1; a 120×540 texture
		// gives 119. The bars start that far outside the screen edges, and without a loaded
		// texture align is 0.
		int align = (s_mask_tex_l == null) ? 0 : s_mask_tex_l.width * SCREEN_H / s_mask_tex_l.height - 1;

		float	x		= -480;
		float y		= h / 2;

		Mesh mesh		= GetTempMesh();
		Material Material	= GetTempMaterial(ShaderUtil.Type.COLOR_2D);
		Vector3[]	vtx= new Vector3[4 * 2];
		vtx[0].Set(x - align, y, 0);
		vtx[1].Set(x - align, y - h, 0);
		vtx[2].Set(x - w, y - h, 0);
		vtx[3].Set(x - w, y, 0);	//左


		vtx[4].Set(align + x + 960, y, 0);
		vtx[5].Set(align + x + 960, y - h, 0);
		vtx[6].Set(x + 960 + w, y - h, 0);
		vtx[7].Set(x + 960 + w, y, 0);	//右
			
		mesh.vertices = vtx;

		Material.color		=Color.black;
		Material.renderQueue = 8100;
		mesh.SetIndices(m_triangle_index2, MeshTopology.Quads, 0);

		Matrix4x4 mtx	=Matrix4x4.identity;

		Graphics.DrawMesh(mesh, mtx, Material, m_cur_layer, m_cur_camera);
	}

	/// <summary>
	/// End-of-frame step: side bars, screen-capture transitions, frame count, release of
	/// temporaries, and last the start of a requested capture. Because the capture starts last,
	/// draws that follow m_cur_camera in the next frame go to the capture camera.
	/// </summary>
	public	static	void	SwapBuffer()
	{
		int	w	= (Screen.width - Screen.height * GS.SCREEN_W / GS.SCREEN_H) / 2;
		if(w > 0)
		{
			DrawLRMaskUWP(w * 2);
		}

		//スクリーンセーブ
		if((m_screen_save_id & 0x8000) != 0)
		{
			// While 0x8000 is set, draws that follow m_cur_camera have gone to render texture no,
			// and ending the capture here renders them.
			int no = m_screen_save_id & 0x7f;

			//スクリーンエフェクト終了
			GS.EndRenderTexture(no);

			// The frame advances here because TransitionUpdate returns early for these modes.
			m_transition_frame	= Mathf.Min(m_transition_frame + 2, m_transition_end_frame);

			switch(m_transition_mode)
			{
			case TransitionMode.SPLIT_FADE_IN:
			case TransitionMode.SPLIT_FADE_OUT:
				SplitFadeUpdate();
				break;
			case TransitionMode.MOSAIC_FADE_IN:
			case TransitionMode.MOSAIC_FADE_OUT:
				MosaicFadeUpdate();
				break;
			// Any other mode shows the captured image once at queue 0 and clears the id, ending
			// the capture.
			default:
				GS.DrawTexture(0, 0, GetRenderTexture(no), 0, 0, 1f, 0);
				m_screen_save_id	= 0;
				break;
			}
		}

		m_framecount++;

		//バッファリング
		m_buffer_idx++;
		// After the increment, the list now emptied was filled during the frame before the one
		// just finished. Each temporary object therefore lives through one extra frame.
		if(m_buffer_idx == RELEASE_BUFFER_NUM)
		{
			m_buffer_idx = 0;
		}
		//解放待ちのリストを削除する
		for(int loop = 0; loop < m_material_release_list[m_buffer_idx].Count; loop++)
		{
			Material m	=m_material_release_list[m_buffer_idx][loop];
			Util.Destroy(m);
		}
		m_material_release_list[m_buffer_idx].Clear();

		for(int loop=0;loop<m_mesh_release_list[m_buffer_idx].Count;loop++)
		{
			Mesh	m	=m_mesh_release_list[m_buffer_idx][loop];
			Util.Destroy(m);
		}
		m_mesh_release_list[m_buffer_idx].Clear();

		//スクリーンキャプチャ開始
		if((m_screen_save_id & 0x80) != 0)
		{
			int no = m_screen_save_id & 0x7f;
			BeginRenderTexture(no);
			// 0x80 stays set while a capture runs, so each SwapBuffer ends one capture and begins
			// the next. The scene is re-captured every frame (0x8081 stays 0x8081) until
			// SaveScreen(-1) or the default branch clears the id.
			m_screen_save_id	|= 0x8000;
		}
	}

	//テキストをまとめてバッチング、use_rt：レンダーテクスチャへの描画は省く為へ
	public	static	void	FlushText(bool	use_rt=false)
	{
		// Window text is issued first, then normal, then dialog, each with its own materials taken
		// for the m_font_id current at flush time. Unless use_rt is set, text goes to the normal
		// screen even during a render-texture capture.
		if(m_text_num > 0)
		{
			//退避
			Camera	cur_camera_org = m_cur_camera;
			int		cur_layer_org = m_cur_layer;

			//カメラ設定(RenderTextureへの描画は除く)
			if(!use_rt)
			{
				m_cur_camera	= null;
				m_cur_layer		= LAYER_UI;
			}

			Material	mtl			= m_font_mtl[m_font_id];


			//バックウィンドウ用
			if(m_text_window.Count > 0)
			{
				Material		win_mtl	= m_font_mtl_w[m_font_id];
				Material		win_shadow_mtl	= m_shadow_mtl_w[m_font_id];
				Material		win_rim_mtl	= m_rim_mtl[m_font_id];

				draw_text_mesh(m_text_window, win_mtl, win_shadow_mtl,win_rim_mtl);

				m_text_window.Clear();
			}

			//コモン
			if(m_text_normal.Count > 0)
			{
				Material		shadow_mtl	= m_shadow_mtl[m_font_id];
				Material		rim_mtl		= m_rim_mtl[m_font_id];
				draw_text_mesh(m_text_normal, mtl, shadow_mtl, rim_mtl);

				m_text_normal.Clear();
			}

			//ダイアログ用
			if(m_text_dialog.Count > 0)
			{
				Material		d_mtl	= m_d_font_mtl[m_font_id];
				Material		d_shadow_mtl	= m_d_shadow_mtl[m_font_id];
				Material		d_rim_mtl	= m_rim_mtl[m_font_id];
				draw_text_mesh(m_text_dialog, d_mtl, d_shadow_mtl,d_rim_mtl);

				m_text_dialog.Clear();
			}

			//カメラ復元
			m_cur_camera	= cur_camera_org;
			m_cur_layer		= cur_layer_org;

			// Resetting the count lets the next DrawString reuse slots from 0.
			m_text_num		= 0;
		}
	}

	//フォントの描画の為のバッファを積む
	public	static	int	DrawString(string str, int _x, int _y, int _z, Color32 color, FontEffect effect)
	{
		// Once MAX_TEXT glyphs are staged, further text is dropped and 0 returned until FlushText
		// runs.
		if(m_text_num >= MAX_TEXT)
		{
			return	0;
		}
		Font			font	= m_font[m_font_id];
		CharacterInfo	info;

		float			old_scl_x	= m_font_scale_x;
		float			old_scl_y	= m_font_scale_y;

		float x			= _x - 480;
		float y			= -_y + 270;

		//文字が長い場合は自動補正し、入りきるように縮小する
		int num	= m_text_num;
		// Unless SCALE is set, the scale is capped for this call only; the old values are restored
		// at the end.
		if((effect & FontEffect.SCALE) == 0 && FontSize / font.fontSize < m_font_scale_x)
		{
			m_font_scale_x	= FontSize / font.fontSize;
			m_font_scale_y	= FontSize / font.fontSize;
		}

		for(int loop = 0; loop < str.Length; loop++)
		{
			// 桁指定
			if(str[loop] == '\\')
			{
				// A backslash followed by 'x' sets the pen to the next character's code times 8
				// from the left edge, so code 40 gives screen x 320. Any other backslash is
				// dropped and the next character drawn normally. A backslash as the last character
				// reads past the string and throws IndexOutOfRangeException.
				char checkChar = str[loop+1];
				if(checkChar == 'x')
				{
					x = str[loop + 2] * 8 - 480;
					loop += 2;
				}
				continue;
			}

			if(str[loop] == '\r')
			{
				continue;
			}
			if(str[loop] == '\n')
			{
				// A newline moves down by the unscaled font.fontSize and returns to _x.
				y -= font.fontSize;
				x = _x - 480;
			}
			else
			{
				TextInfo	inf = new TextInfo();
				inf.m_id		= num;
				inf.m_color		= color;
				inf.m_effect	= effect;

				// Non-CURSOR glyphs are inserted at the front and CURSOR ones appended, so cursor
				// text is drawn last within its batch.
				if((effect & FontEffect.WINDOW) != 0)
				{
					//最前面の場合
					if((effect & FontEffect.CURSOR) != 0)
					{
						m_text_window.Add(inf);
					}
					else
					{
						m_text_window.Insert(0, inf);
					}
				}
				else if((effect & FontEffect.DIALOG) != 0)
				{
					if((effect & FontEffect.CURSOR) != 0)
					{
						m_text_dialog.Add(inf);
					}
					else
					{
						m_text_dialog.Insert(0, inf);
					}
				}
				else
				{
					if((effect & FontEffect.CURSOR) != 0)
					{
						m_text_normal.Add(inf);
					}
					else
					{
						m_text_normal.Insert(0, inf);
					}
				}

				font.GetCharacterInfo(str[loop], out	info);
				float	top_x	= x + info.vert.xMin * m_font_scale_x;
				// The - font.fontSize + 3 term moves glyphs below the pen: with fontSize 30 and
				// vert.yMax 25 at scale 1, the glyph top lands 2 units below y.
				float	top_y	= y +(info.vert.yMax - font.fontSize + 3) * m_font_scale_y;
				float	right_x	= x +info.vert.xMax * m_font_scale_x;
				float	bottom_y= y +(info.vert.yMin - font.fontSize + 3) * m_font_scale_y;

				int idx		= num * 4;
				m_text_uv[idx + 0]	= info.uvTopLeft;
				m_text_uv[idx + 1]	= info.uvBottomLeft;
				m_text_uv[idx + 2]	= info.uvBottomRight;
				m_text_uv[idx + 3]	= info.uvTopRight;

				m_text_vtx[idx + 0].Set(top_x, bottom_y, 0);
				m_text_vtx[idx + 1].Set(top_x, top_y, 0);
				m_text_vtx[idx + 2].Set(right_x, top_y, 0);
				m_text_vtx[idx + 3].Set(right_x, bottom_y, 0);

				m_text_color[idx + 0] = color;
				m_text_color[idx + 1] = color;
				m_text_color[idx + 2] = color;
				m_text_color[idx + 3] = color;

				m_rim_color[idx + 0] = Color.white;
				m_rim_color[idx + 1] = Color.white;
				m_rim_color[idx + 2] = Color.white;
				m_rim_color[idx + 3] = Color.white;
				num++;
				// The pen advances by advance - 1, scaled; advance 24 at scale 0.5 moves it 11.5.
				x			+= (info.advance - 1) * m_font_scale_x;

				if(num >= MAX_TEXT)
				{
					break;
				}
			}
		}

		m_font_scale_x	= old_scl_x;
		m_font_scale_y	= old_scl_y;

		m_text_num = num;

		// Returns the pen x after the last glyph in screen pixels.
		return (int)(x + 480);
	}

	/// <summary>
	/// Draws each glyph at once with its own temporary mesh instead of staging it for FlushText. It
	/// passes layer 0 and no camera.
	/// </summary>
	public	static	void	DrawString_old(string str, int _x, int _y, int _z, Color32 color, FontEffect effect)
	{
		CharacterInfo	info;

		float x			= _x - 480;
		float y			= -_y + 270;
		float adv		= 0;

		Font	font	= m_font[m_font_id];
		int		layer	= 0;
		Material	mtl		= m_font_mtl[m_font_id];
		Material	shadow_mtl	= m_shadow_mtl[m_font_id];
		bool	shadow	= false;
		bool	cursor	= false;
		bool	window	= false;
		
		if((effect & FontEffect.SHADOW) == FontEffect.SHADOW )
		{
			shadow	= true;
		}
		if((effect & FontEffect.CURSOR) == FontEffect.CURSOR )
		{
			cursor	= true;
		}
		if((effect & FontEffect.WINDOW) == FontEffect.WINDOW )
		{
			window	= true;
		}

		//新パラメータは ウインドウ、カーソル、エフェクトの４種とする。

		//エフェクト(影)は手前の最重要とする
		bool	use_origin_mtl	= false;
		bool	use_shadow_mtl	= false;
		int		pri = PRIORITY_TEXT;
		// CURSOR raises the queue to 6001 and turns the shadow off.
		if(cursor)
		{
			pri++;
			shadow	= false;
			use_origin_mtl	= true;	//パラメータ後半と上書きの為、強制セット
		}
		if(window)
		{
			use_shadow_mtl	= true;
		}

		// A non-opaque colour needs copies of both materials. An opaque colour that is not black
		// needs only the glyph copy.
		if(color.a != 255)
		{
			use_origin_mtl	= true;
			use_shadow_mtl	= true;
		}
		else if(color.r != 0 || color.g != 0 || color.b != 0)
		{
			use_origin_mtl	= true;
		}

		if(use_origin_mtl)
		{
			mtl				= GetTempMaterial(m_font_mtl[m_font_id]);
			mtl.color		= color;
			mtl.renderQueue	= pri;
		}

		if(use_shadow_mtl)
		{
			shadow_mtl		= GetTempMaterial(m_shadow_mtl[m_font_id]);
			float a			= color.a / 255.0f;
			// The shadow alpha follows the text: colour alpha 255 gives 128, and alpha 128 gives
			// 64.
			shadow_mtl.color		= new Color32(0, 0, 0, (byte)(128 * a));
			shadow_mtl.renderQueue	= mtl.renderQueue;
		}
		

		if(window)
		{
			// Window text uses an Equal depth test at depth 0.99; other text always passes at
			// depth 0.
			ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Equal);
			ShaderUtil.SetDepth(mtl,0.99f);
			if(shadow)
			{
				ShaderUtil.SetDepthTest(shadow_mtl, UnityEngine.Rendering.CompareFunction.Equal);
				ShaderUtil.SetDepth(shadow_mtl,0.99f);
			}
		}
		else
		{
			ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
			ShaderUtil.SetDepth(mtl,0);
			if(shadow)
			{
				ShaderUtil.SetDepthTest(shadow_mtl, UnityEngine.Rendering.CompareFunction.Always);
				ShaderUtil.SetDepth(shadow_mtl,0);
			}
		}

		for(int loop = 0; loop < str.Length; loop++)
		{
			Mesh mesh		= GetTempMesh();

			if(str[loop] == '\r')
			{
				continue;
			}
			if(str[loop] == '\n')
			{
				y -= font.fontSize;
				x = _x - 480;
			}
			else
			{
				font.GetCharacterInfo(str[loop], out	info);
				float	u0	=info.uv.x;
				float	v0	=info.uv.y;
				float	u1	=info.uv.x + info.uv.width;
				float	v1	=info.uv.y + info.uv.height;

				float	top_x	=x + info.vert.xMin * m_font_scale_x;
				float	top_y	=y + info.vert.yMax * m_font_scale_y;
				float	right_x	=x + info.vert.xMax * m_font_scale_x;
				float	bottom_y=y + info.vert.yMin * m_font_scale_y;
				// Here the pen advances by width - 1 rather than by advance.
				x			+= (info.width-1) * m_font_scale_x;

				Vector2[]	uv	= new Vector2[4];
				Vector3[]	vtx	= new Vector3[4];
				// Glyphs reported as flipped take their UV corners in a different order.
				if(info.flipped)
				{
					uv[0].Set(u1, v0);
					uv[1].Set(u0, v0);
					uv[2].Set(u0, v1);
					uv[3].Set(u1, v1);
				}else{
					uv[0].Set(u0, v1);
					uv[1].Set(u0, v0);
					uv[2].Set(u1, v0);
					uv[3].Set(u1, v1);
				}
				vtx[0].Set(top_x, bottom_y, 0);
				vtx[1].Set(top_x, top_y, 0);
				vtx[2].Set(right_x, top_y, 0);
				vtx[3].Set(right_x, bottom_y, 0);
				mesh.vertices	= vtx;
				mesh.uv			= uv;
				mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

				if(shadow)
				{
					Graphics.DrawMesh(mesh, m_shadow_mtx, shadow_mtl, layer);
				}
				Graphics.DrawMesh(mesh, m_font_mtx, mtl, layer);
			}
		}
	}

	//改行を含むテキストを複数チェック形式に分割して描画する
	public	static	void	DrawStringMenu(string str, int _x, int _y, int _z, Color32 color, FontEffect effect,int base_point_x=0, int base_pont_y=3, float scale=1)
	{
		// Splits on '\n' and draws each line with DrawString at _y + (font.fontSize +
		// m_linesSpace) × line index. base_point_x 1 right-aligns each line at _x, 2 centres it,
		// and 3 aligns the block. Widths are measured as the sum of width - 1, times scale.
		float	old_scl_x	= m_font_scale_x;
		float	old_scl_y	= m_font_scale_y;

		Font	font	= m_font[m_font_id];
		int		width	= 0;
		float	strwidth = 0;
		string[]	strs	=str.Split('\n');


		//文字が長い場合は自動補正し、入りきるように縮小する
		if(FontSize / font.fontSize < scale)
		{
			scale	= FontSize / font.fontSize;
		}

		//幅一定の場合
		if(base_point_x == 3)
		{
			// Every line starts at _x - max_width: the widest line subtracts its own width and the
			// rest subtract max_width, so widths 100 and 60 at _x 800 both start at 700. This
			// branch never sets m_font_scale_x, so DrawString uses the current scale.
			int	max_width = 0;
			int	max_line	=-1;

			//最大幅の文字列を求める
			for(int loop=0,n=strs.Length;loop<n;loop++)
			{
				strwidth = 0;
				for(int loop2=0,n2=strs[loop].Length;loop2<n2;loop2++)
				{
					CharacterInfo	info;
					font.GetCharacterInfo(strs[loop][loop2], out info);
					strwidth += info.width - 1;
				}

				width	=(int)(strwidth * scale);
				if(width > max_width)
				{
					max_width	=width;
					max_line	=loop;
				}
			}

			//幅に沿って描画
			for(int loop=0,n=strs.Length;loop<n;loop++)
			{
				int		height	= (int)(font.fontSize * scale);
				strwidth = 0;
				for(int loop2=0,n2=strs[loop].Length;loop2<n2;loop2++)
				{
					CharacterInfo	info;
					font.GetCharacterInfo(strs[loop][loop2], out info);
					strwidth += info.width - 1;
				}

				width	=(int)(strwidth * scale);
				int x	=_x;
				int y	=_y + (font.fontSize + m_linesSpace) * loop;

				if(loop == max_line)
				{
					//最大幅を基準とする
					x	-= width;
				}
				else
				{
					x	-= max_width;
				}
				DrawString(strs[loop], x, y, _z, color, effect);
			}
		}
		else
		{
			for(int loop=0,n=strs.Length;loop<n;loop++)
			{
				int		height	= (int)(font.fontSize * scale);
				strwidth = 0;
				for(int loop2=0,n2=strs[loop].Length;loop2<n2;loop2++)
				{
					CharacterInfo	info;
					font.GetCharacterInfo(strs[loop][loop2], out info);
					strwidth += info.width - 1;
				}

				width	=(int)(strwidth * scale);
				int x	=_x;
				int y	=_y + (font.fontSize + m_linesSpace) * loop;

				//基準座標補正
				if(base_point_x == 1)
				{
					x	-= width;
				}
				if(base_point_x == 2)
				{
					x	-= width / 2;
				}
				// 2 raises the line by its scaled height and 4 by half of it; the default 3 leaves
				// y as given.
				if(base_pont_y == 2)
				{
					y	-= height;
				}
				if(base_pont_y == 4)
				{
					y	-= height / 2;
				}

				//スケール適用
				m_font_scale_x	= scale;
				m_font_scale_y	= scale;

				DrawString(strs[loop], x, y, _z, color, effect);
			}
		}

		//フォント倍率解除
		m_font_scale_x	= old_scl_x;
		m_font_scale_y	= old_scl_y;
	}
	#endregion

	/// <summary>
	/// r is in viewport fractions, 0 to 1. After clamping r to the screen, the viewport becomes r
	/// and the projection is rebuilt from the full-view one. Points stay where they were on screen;
	/// only the part inside r is drawn. Example: x 0.5, width 0.5 maps the screen centre to NDC -1,
	/// the new viewport's left edge.
	/// </summary>
	public	static	void	_SetScissorRect(Camera cam, Rect r)
	{
		// A negative start shrinks the size by the overhang: x -0.2 with width 0.5 becomes x 0,
		// width 0.3.
		if (r.x < 0)
		{
			r.width += r.x;
			r.x = 0;
		}
 
		if (r.y < 0)
		{
			r.height += r.y;
			r.y = 0;
		}
 
		r.width = Mathf.Min(1 - r.x, r.width);
		r.height = Mathf.Min(1 - r.y, r.height);
 
		cam.rect = new Rect(0, 0, 1, 1);
		// The full-screen projection is taken with rect (0,0,1,1) so p is unaffected by an earlier
		// scissor.
		cam.ResetProjectionMatrix();
		
		Matrix4x4 p = cam.projectionMatrix;
 
		cam.rect = r;
 
		Matrix4x4 m1 = Matrix4x4.TRS(new Vector3(r.x, r.y, 0), Quaternion.identity, new Vector3(r.width, r.height, 1));
 
		Matrix4x4 m2 = Matrix4x4.TRS(
			new Vector3(1 / r.width - 1, 1 / r.height - 1, 0), Quaternion.identity, new Vector3(1 / r.width, 1 / r.height, 1));
 
		Matrix4x4 m3 = Matrix4x4.TRS(
			new Vector3(-r.x * 2 / r.width, -r.y * 2 / r.height, 0), Quaternion.identity, Vector3.one);
 
		cam.projectionMatrix = m3 * m2 * p;
	}

	public	static	int	get_screen_x(int	x)
	{
		// Integer form of get_screen_xf with the multiply done before the divide: x 1 gives 210 +
		// 36/16 = 212, while the float version gives 212.25.
		return	(0xD2 + x * 0x24 / 0x10);
	}

	public	static	int	get_screen_y(int	y)
	{
		// Example: y 16 gives 36.
		return	(y * 0x24 / 0x10);
	}

	public	static	float	get_screen_xf(float	x)
	{
		return	(210 + x * 36.0f / 16.0f);
	}

	public	static	float	get_screen_yf(float	y)
	{
		return	( y * 36.0f / 16.0f);
	}

	/// <summary>
	/// Draws the material's whole main texture as a quad whose top-left is mtx's origin, extending
	/// right and down (negative y). The UVs are in texels, from 0 to width and 0 to height.
	/// </summary>
	public	static	void	DrawTexture(Material	mtl,Matrix4x4	mtx, int flip=0)
	{
		float	w		=mtl.mainTexture.width;
		float	h		=mtl.mainTexture.height;
		float	x		=0;
		float	y		=0;
		float	x2		=x + w;
		float	y2		=y - h;

		float	u	=0;
		float	v	=0;

		float	u0	=x;
		float	v0	=y;
		float	u1	=u*w;
		float	v1	=v*h;

		u0	=0; v0	=0;
		u1	=w;	v1	=h;

		// Vertical flip swaps the v ends and horizontal flip the u ends; other bits are ignored
		// here.
		if((flip & FLIP_VERTICAL) != 0)
		{
			float	tmp	=v0; v0	=v1; v1	=tmp;
		}

		if((flip & FLIP_HORIZONTAL) != 0)
		{
			float	tmp	=u0; u0	=u1; u1	=tmp;
		}

		Mesh mesh		= GetTempMesh();
		Vector3[] vtx	= new Vector3[4];
		Vector2[] uv	= new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Graphics.DrawMesh(mesh, mtx, mtl, m_cur_layer, m_cur_camera);
	}

	/// <summary>
	/// Same quad, sized to the _w×_h texel window starting at (_u0,_v0); SplitFade draws each
	/// screen half this way.
	/// </summary>
	public	static	void	DrawTexture(Material	mtl,Matrix4x4	mtx,int	_u0,int _v0,int _w,int _h, int flip=0)
	{
		float	w		=_w;
		float	h		=_h;
		float	x		=0;
		float	y		=0;
		float	x2		=x + w;
		float	y2		=y - h;

		float	u0		=_u0;
		float	v0		=_v0;
		float	u1		=_u0+_w;
		float	v1		=_v0+_h;
		
		if((flip & FLIP_VERTICAL) != 0)
		{
			float	tmp	=v0; v0	=v1; v1	=tmp;
		}

		if((flip & FLIP_HORIZONTAL) != 0)
		{
			float	tmp	=u0; u0	=u1; u1	=tmp;
		}

		Mesh mesh		= GetTempMesh();
		Vector3[] vtx	= new Vector3[4];
		Vector2[] uv	= new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;
		Graphics.DrawMesh(mesh, mtx, mtl, m_cur_layer, m_cur_camera);
	}

	/// <summary>
	/// Sets up a temporary texture material (depth always passes, no depth write, no culling) and
	/// places the texture's top-left at screen (_x,_y), scaled by scl about that corner.
	/// </summary>
	public static void DrawTexture(int _x, int _y, Texture tex, int pri, Color color, int flip = 0, float scl = 1)
	{
		Material mtl = GetTempMaterial(m_mtl_texture2d);
		Matrix4x4 mtx;
		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.renderQueue = pri;
		mtl.color = color;

		mtx = new Matrix4x4();
		mtx.SetTRS(new Vector3(_x - 480, -_y + 270, 0), Quaternion.identity, new Vector3(scl, scl, 1));

		DrawTexture(mtl, mtx, flip);
	}

	//opt_z:textureをz値に登録するか選択
	public	static	void	DrawTexture(int	_x,int	_y,Texture	tex,int pri,int flip=0, float scl=1,float opt_z=0)
	{
		// Forwards with opaque white. The colour overloads take (pri, color) and (color, pri) in
		// different orders.
		DrawTexture(_x, _y, tex, new Color(1, 1, 1, 1), pri, flip, scl, opt_z);
	}

	public	static void DrawTexture(int _x, int _y, Texture tex, Color color, int pri, int flip = 0, float scl = 1, float opt_z = 0)
	{
		float w = tex.width;
		float h = tex.height;
		float x = 0;
		float y = 0;
		float x2 = x + w;
		float y2 = y - h;

		float u0 = 0;
		float v0 = 0;
		float u1 = tex.width;
		float v1 = tex.height;

		// UV_ADJUST trims both ends of each texel range; at 0 the full texture is used.
		u0 = UV_ADJUST;
		v0 = UV_ADJUST;
		u1 = tex.width - UV_ADJUST;
		v1 = tex.height - UV_ADJUST;
	
		if((flip & FLIP_VERTICAL) != 0)
		{
			float tmp = v0; v0 = v1; v1 = tmp;
		}

		if((flip & FLIP_HORIZONTAL) != 0)
		{
			float tmp = u0; u0 = u1; u1 = tmp;
		}

		Material mtl = GetTempMaterial(m_mtl_texture2d);
		Mesh mesh = GetTempMesh();
		Vector3[] vtx = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		// opt_z 0 means always drawn. Any other value sets that depth with a LessEqual test,
		// without writing depth.
		if(opt_z == 0)
		{
			ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
			ShaderUtil.SetDepthWrite(mtl, false);
			ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		}
		else
		{
			ShaderUtil.SetDepth(mtl, opt_z);
			ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.LessEqual);
			ShaderUtil.SetDepthWrite(mtl, false);
			ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		}
		// FLIP_NO_BLEND in flip turns blending off.
		if((flip & FLIP_NO_BLEND) != 0)
		{
			ShaderUtil.SetBlendMode(mtl, ShaderUtil.Blend.NONE);
		}

		mtl.color = color;
		mtl.renderQueue = pri;

		mesh.vertices = vtx;
		mesh.uv = uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds = m_aoid_clip;

		ShaderUtil.SetTexture(mtl, tex);

		Matrix4x4 mtx;
		mtx = new Matrix4x4();
		// Example: _x 0, _y 0 puts the top-left at (-480,270), the screen's top-left corner.
		mtx.SetTRS(new Vector3(_x - 480, -_y + 270, 0), Quaternion.identity, new Vector3(scl, scl, 1));
		Graphics.DrawMesh(mesh, mtx, mtl, m_cur_layer, m_cur_camera);
	}

	//テクスチャ確認用のオブジェクトを作る
	public	static	GameObject	CreateTextureViewer(Texture tex, string name)
	{
		// Creates a plane in the scene showing tex, named "Tex:" plus name or "Tex:Viewer". It is
		// a persistent object, not a temporary.
		GameObject	obj	= GameObject.CreatePrimitive(PrimitiveType.Plane);
		obj.GetComponent<Renderer>().material.mainTexture	= tex;
		if(name != null)
		{
			obj.name	= "Tex:" + name;
		}
		else
		{
			obj.name	= "Tex:Viewer";
		}
		return obj;
	}

	public	static	void	SetRenderTexture(RenderTexture tex)
	{
		m_rt	= tex;
	}

	//線
	public	static	void	DrawLine(int _x1, int _y1, int _x2, int _y2, Color32 color, int pri=4000)
	{
		// The endpoints are converted like the other draws, but the line goes to layer 0 with no
		// camera.
		float	x1	= _x1 - 480;
		float	y1	= -_y1 + 270;
		float	x2	= _x2 - 480;
		float	y2	= -_y2 + 270;

		Material mtl	= GetTempMaterial(m_mtl_color2d);
		Mesh	mesh	= GetTempMesh();

		Vector3[]	vtx	= new Vector3[2];
		vtx[0].Set(x1, y1, 0);
		vtx[1].Set(x2, y2, 0);

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		mtl.color		= color;
		mtl.renderQueue	= pri;

		mesh.vertices	= vtx;
		mesh.SetIndices(m_line_index, MeshTopology.Lines, 0);
		mesh.bounds		= m_aoid_clip;

		Graphics.DrawMesh(mesh, Matrix4x4.identity, mtl, 0);
	}

	//矩形の枠線
	public	static	void	DrawBoxLine(int _x1, int _y1, int _x2, int _y2, Color32 color, int pri=4000)
	{
		float	x1	= _x1 - 480;
		float	y1	= -_y1 + 270;
		float	x2	= _x2 - 480;
		float	y2	= -_y2 + 270;

		Material mtl	= GetTempMaterial(m_mtl_color2d);
		Mesh	mesh	= GetTempMesh();

		// Five vertices, with the first repeated, close the strip into a rectangle outline.
		Vector3[]	vtx	= new Vector3[5];
		vtx[0].Set(x1, y1, 0);
		vtx[1].Set(x1, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y1, 0);
		vtx[4].Set(x1, y1, 0);

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		mtl.color		= color;
		mtl.renderQueue	= pri;

		mesh.vertices	= vtx;
		mesh.SetIndices(m_box_line_index, MeshTopology.LineStrip, 0);
		mesh.bounds		= m_aoid_clip;

		Graphics.DrawMesh(mesh, Matrix4x4.identity, mtl, 0);
	}

	//フェード
	public	static	void	FadeOut(int frame60=20)
	{
		// A call while a fade-out is still running is ignored; a finished fade-out restarts from
		// transparent black.
		if(m_fade_mode == 1 && !FadeIsEnd())
		{
			return;
		}
		m_fade_mode		= 1;
		m_fade_color1.r	= 0;
		m_fade_color1.g	= 0;
		m_fade_color1.b	= 0;
		m_fade_color1.a	= 0;
		m_fade_color2.r	= 0;
		m_fade_color2.g	= 0;
		m_fade_color2.b	= 0;
		m_fade_color2.a	= 255;
		// Frames advance by 2 per UpdateFade, so the default 20 completes in 10 updates.
		m_fade_end_frame	= frame60;
		m_fade_frame		= 0;
		// A length of 0 becomes 1 of 1, so the next UpdateFade draws opaque black.
		if(m_fade_end_frame == 0)
		{
			m_fade_end_frame	= 1;
			m_fade_frame		= 1;
		}
	}

	public	static	void	FadeIn(int frame60=20)
	{
		if(m_fade_mode == 2 && !FadeIsEnd())
		{
			return;
		}
		// Clearing the transition mode stops a transition cover from being drawn while the fade-in
		// runs.
		m_transition_mode	= TransitionMode.NONE;
		m_fade_mode		= 2;
		m_fade_color1.r	= 0;
		m_fade_color1.g	= 0;
		m_fade_color1.b	= 0;
		m_fade_color1.a	= 255;
		m_fade_color2.r	= 0;
		m_fade_color2.g	= 0;
		m_fade_color2.b	= 0;
		m_fade_color2.a	= 0;
		m_fade_frame		= 0;
		// A length of 0 ends at once: UpdateFade sees frame equal to end and clears mode 2 before
		// drawing.
		m_fade_end_frame	= frame60;
	}

	/// <summary>
	/// This and the colour variants below restart without checking for a running fade.
	/// </summary>
	public	static	void	FadeOut_White(int frame60=20)
	{
		m_fade_mode		= 1;
		m_fade_color1.r	= 255;
		m_fade_color1.g	= 255;
		m_fade_color1.b	= 255;
		m_fade_color1.a	= 0;
		m_fade_color2.r	= 255;
		m_fade_color2.g	= 255;
		m_fade_color2.b	= 255;
		m_fade_color2.a	= 255;
		m_fade_end_frame	= frame60;
		m_fade_frame		= 0;
	}

	public	static	void	FadeIn_White(int frame60=20)
	{
		m_fade_mode		= 2;
		m_fade_color1.r	= 255;
		m_fade_color1.g	= 255;
		m_fade_color1.b	= 255;
		m_fade_color1.a	= 255;
		m_fade_color2.r	= 255;
		m_fade_color2.g	= 255;
		m_fade_color2.b	= 255;
		m_fade_color2.a	= 0;
		m_fade_frame		= 0;
		m_fade_end_frame	= frame60;
	}

	/// <summary>
	/// Fades from col1 to the same RGB at alpha 0.
	/// </summary>
	public	static	void	FadeIn_Color(Color32 col1, int frame60=20)
	{
		m_fade_mode		= 2;
		m_fade_color1.r	= col1.r;
		m_fade_color1.g	= col1.g;
		m_fade_color1.b	= col1.b;
		m_fade_color1.a	= col1.a;
		m_fade_color2.r	= col1.r;
		m_fade_color2.g	= col1.g;
		m_fade_color2.b	= col1.b;
		m_fade_color2.a	= 0;
		m_fade_frame		= 0;
		m_fade_end_frame	= frame60;
	}

	/// <summary>
	/// Ends at col1's own alpha.
	/// </summary>
	public	static	void	FadeOut_Color(Color32 col1, int frame60=20)
	{
		m_fade_mode		= 1;
		m_fade_color1.r	= col1.r;
		m_fade_color1.g	= col1.g;
		m_fade_color1.b	= col1.b;
		m_fade_color1.a	= 0;
		m_fade_color2.r	= col1.r;
		m_fade_color2.g	= col1.g;
		m_fade_color2.b	= col1.b;
		m_fade_color2.a	= col1.a;
		m_fade_end_frame	= frame60;
		m_fade_frame		= 0;
	}

	//フラッシュ
	public	static	void	FlashOut(int frame60=20)
	{
		// White from alpha 0 to 255; FlashUpdate keeps drawing it opaque after the end.
		flashMode			= FlashMode.FlashOut;
		m_flash_color1.r	= 255;
		m_flash_color1.g	= 255;
		m_flash_color1.b	= 255;
		m_flash_color1.a	= 0;
		m_flash_color2.r	= 255;
		m_flash_color2.g	= 255;
		m_flash_color2.b	= 255;
		m_flash_color2.a	= 255;
		m_flash_end_frame	= frame60;
		m_flash_frame		= 0;
	}

	public	static	void	FlashIn(int frame60=20)
	{
		// White from alpha 255 to 0; FlashUpdate sets flashMode back to None at the end.
		flashMode			= FlashMode.FlashIn;
		m_flash_color1.r	= 255;
		m_flash_color1.g	= 255;
		m_flash_color1.b	= 255;
		m_flash_color1.a	= 255;
		m_flash_color2.r	= 255;
		m_flash_color2.g	= 255;
		m_flash_color2.b	= 255;
		m_flash_color2.a	= 0;
		m_flash_frame		= 0;
		m_flash_end_frame	= frame60;
	}

	//ウェイト
	public	static	void	WaitFrame(int frameCount=20)
	{
		// Reuses the fade counters with mode 0, so UpdateFade advances them without drawing and
		// WaitIsEnd reports completion. It replaces any running fade, and the default 20 takes 10
		// updates.
		m_fade_mode			= 0;
		m_fade_end_frame	= frameCount;
		m_fade_frame		= 0;
	}

	public	static	bool	WaitIsEnd()
	{
		return	m_fade_frame == m_fade_end_frame;
	}

	public	static	bool	FadeIsEnd()
	{
		return	m_fade_frame == m_fade_end_frame;
	}

	public	static	bool	FadeIsFadeOut()
	{
		// Stays true after a fade-out completes, since UpdateFade never clears mode 1.
		return	m_fade_mode == 1;
	}

	/// <summary>
	/// Only the first entry with this path is touched, and an unknown path does nothing. Loaded
	/// twice (ref 2), the first unload leaves ref 1 and the second destroys the texture and removes
	/// the entry. force destroys it whatever the count.
	/// </summary>
	public	static	void	unload_texture(string	path,bool	force=false)
	{
		//リスト検索
		for(int loop=0;loop<m_tex_list.Count;loop++)
		{
			var	info	=m_tex_list[loop];
			if(info.m_path == path)
			{
				info.m_ref--;

				if(info.m_ref <= 0 || force)
				{
					Util.Destroy(info.m_tex);
					m_tex_list.Remove(info);
				}
				return;
			}
		}
	}

	public	static	void	dump_texture()
	{
		foreach(TextureList	tex in m_tex_list)
		{
			Debug.Log("fname = " + tex.m_path+" :ref = "+tex.m_ref);
		}
	}

	/// <summary>
	/// A cached path returns the same Texture2D and adds a reference, so each load needs a matching
	/// unload_texture. On a miss, if the loaded object is not a Texture2D, the as-cast gives null
	/// and setting name throws.
	/// </summary>
	public	static	Texture2D	load_texture(string	path, bool async=false)
	{
		//リスト検索
		for(int loop=0;loop<m_tex_list.Count;loop++)
		{
			var	info	=m_tex_list[loop];
			if(info.m_path == path)
			{
				info.m_ref++;
				return info.m_tex;
			}
		}

		//新規読み込み
		TextureList	tex=new TextureList();
		tex.m_path	=path;
		tex.m_ref	=1;
		tex.m_tex	=Util.LoadTexture(path, async) as Texture2D;
		tex.m_tex.name = path;
		m_tex_list.Add(tex);
		return	tex.m_tex;
	}

	//メモリから読み込めるように
	public	static	Texture2D	load_texture(string path, byte[] data)
	{
		//リスト検索
		for (int loop = 0; loop < m_tex_list.Count; loop++)
		{
			var info = m_tex_list[loop];
			if (info.m_path == path)
			{
				info.m_ref++;
				return info.m_tex;
			}
		}

		//新規読み込み
		TextureList tex = new TextureList();
		// Shares the path cache: a path already cached returns that texture whatever data holds.
		tex.m_path = path;
		tex.m_ref = 1;
		tex.m_tex = Util.LoadTexture(path, data);
		tex.m_tex.name = path;
		m_tex_list.Add(tex);
		return tex.m_tex;
	}

	//ラスタースクロール
	public	static	void	DrawRasterTexture(int	_x,int	_y,Texture	tex,Color color,Vector4 param_x,Vector4 param_y, int pri)
	{
		float	w		=tex.width;
		float	h		=tex.height;
		float	x		=_x-480;
		float	y		=-_y+270;
		float	x2		=x + w;
		float	y2		=y - h;

		float	u0		=0f;
		float	v0		=0f;
		float	u1		=tex.width;
		float	v1		=tex.height;

		Mesh mesh		= GetTempMesh();

		Vector3[]	vtx	= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Material mtl	= null;

		// The shader choice uses only the x components. Both nonzero picks the two-axis raster
		// shader, and one picks the matching single-axis shader. With both 0 no material is made
		// and mtl stays null for the settings below.
		if(param_x.x != 0 && param_y.x != 0)
		{
			mtl	= GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER);
			mtl.SetVector("_ParamX", param_x);
			mtl.SetVector("_ParamY", param_y);
		}
		else if(param_x.x != 0)
		{
			mtl	= GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER_X);
			mtl.SetVector("_Param", param_x);
		}
		else if(param_y.x != 0)
		{
			mtl	= GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER_Y);
			mtl.SetVector("_Param", param_y);
		}

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.color	=color;
		mtl.renderQueue	= pri;

		// Drawn on layer 0 with no camera, so BeginRenderTexture does not redirect it.
		Graphics.DrawMesh(mesh,Matrix4x4.identity, mtl, 0);
	}

	public	enum	RasterSplitMode
	{
		MONSTER,
		BG,
		EFFECT_PC_0X4F,
		EFFECT_PC_0X76
	}

	public	static	void	DrawRasterSplitTexture(int	_x,int	_y,Texture	tex,Color color,
													RasterSplitMode mode, float ofs_y,
													int pri)
	{
		float	w		=tex.width;
		float	h		=tex.height;
		float	x		=_x-480;
		float	y		=-_y+270;
		float	x2		=x + w;
		float	y2		=y - h;

		float	u0		=0f;
		float	v0		=0f;
		float	u1		=tex.width;
		float	v1		=tex.height;

		Mesh mesh		= GetTempMesh();

		Vector3[]	vtx	= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Material mtl	= null;

		// _Param.x per mode: MONSTER and EFFECT_PC_0X4F pass ofs_y / 540, BG passes 1 + 4·ofs_y /
		// 540, and EFFECT_PC_0X76 passes ofs_y / 960. ofs_y 135 gives 0.25, 2.0 and about 0.14.
		// Any other mode leaves mtl null.
		switch(mode)
		{
		case RasterSplitMode.MONSTER:
			mtl	= GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER_SPLIT);
			mtl.SetVector("_Param", new Vector4(ofs_y / 540.0f, 0, 0, 0));
			break;
		case RasterSplitMode.BG:
			mtl	= GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER_SPLIT2);
			mtl.SetVector("_Param", new Vector4(1.0f + 4.0f * ofs_y / 540.0f, 0, 0, 0));
			break;
		case RasterSplitMode.EFFECT_PC_0X4F:
			mtl	= GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER_SPLIT3);
			mtl.SetVector("_Param", new Vector4(ofs_y / 540.0f, 0, 0, 0));
			break;
		case RasterSplitMode.EFFECT_PC_0X76:
			mtl	= GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER_SPLIT4);
			mtl.SetVector("_Param", new Vector4(ofs_y / 960.0f, 0, 0, 0));
			break;
		default:
			break;
		}

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.color	=color;
		mtl.renderQueue	= pri;

		Graphics.DrawMesh(mesh,Matrix4x4.identity, mtl, 0);
	}

	//モザイク
	public	static	void	DrawMosaicTexture(int _x, int _y, Texture tex, Color color, float param, int pri, int blend_mode = 0)
	{
		float w = tex.width;
		float h = tex.height;
		// The quad grows 6 units left and 2 up while its right and bottom edges stay put and the
		// UVs still span the texture. A 960×540 texture at (0,0) covers x -486 to 480 and y 272 to
		// -270.
		float x = _x - 6 - 480;
		float y = -_y + 2 + 270;
		float x2 = x + w + 6;
		float y2 = y - h - 2;

		float u0 = 0f;
		float v0 = 0f;
		float u1 = tex.width;
		float v1 = tex.height;

		Mesh mesh = GetTempMesh();

		Vector3[] vtx = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices = vtx;
		mesh.uv = uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds = m_aoid_clip;

		Material mtl = null;

		mtl = GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_MOSAIC);
		// param becomes _Grid; MosaicFadeUpdate sends values from 20 to 200.
		mtl.SetFloat("_Grid", param);

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		// Bit 8 (FLIP_NO_BLEND) of blend_mode turns blending off.
		if((blend_mode & FLIP_NO_BLEND) != 0)
		{
			ShaderUtil.SetBlendMode(mtl, ShaderUtil.Blend.NONE);
		}
		mtl.color = color;
		mtl.renderQueue = pri;

		Graphics.DrawMesh(mesh, Matrix4x4.identity, mtl, 0);
	}

	/// <summary>
	/// Same unpadded quad as DrawRasterTexture, passing a whole vector to the second mosaic shader.
	/// </summary>
	public	static	void	DrawMosaicTexture2(int _x, int _y, Texture tex, Color color, Vector4 param, int pri)
	{
		float	w		=tex.width;
		float	h		=tex.height;
		float	x		=_x-480;
		float	y		=-_y+270;
		float	x2		=x + w;
		float	y2		=y - h;

		float	u0		=0f;
		float	v0		=0f;
		float	u1		=tex.width;
		float	v1		=tex.height;

		Mesh mesh		= GetTempMesh();

		Vector3[]	vtx	= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Material mtl	= null;

		mtl	= GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_MOSAIC2);
		mtl.SetVector("_Param", param);

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.color	=color;
		mtl.renderQueue	= pri;

		Graphics.DrawMesh(mesh,Matrix4x4.identity, mtl, 0);
	}

	//ウェーブエフェクト1
	public	static	void	DrawMonsterEffect1(Texture tex,float center_y,float height,float dx, int pri)
	{
		// The texture always sits at the screen's top-left. center_y and height are sent as
		// fractions of 540, so 270 becomes 0.5; dx is sent unchanged.
		float	x		=0;
		float	y		=0;
		float	w		=tex.width;
		float	h		=tex.height;
		float	x2		=x - 480;
		float	y2		=-y + 270;
		float	x3		=x2 + w;
		float	y3		=y2 - h;

		float	u		=0;
		float	v		=0;

		float	u0		=x;
		float	v0		=y;
		float	u1		=u*w;
		float	v1		=v*h;

		u0	=0; v0	=0;
		u1	=tex.width;	v1	=tex.height;

		Mesh mesh		= GetTempMesh();

		Vector3[]	vtx	= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		vtx[0].Set(x2, y2, 0);
		vtx[1].Set(x2, y3, 0);
		vtx[2].Set(x3, y3, 0);
		vtx[3].Set(x3, y2, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Material mtl	= null;

		mtl	= GetTempMaterial(ShaderUtil.Type.EFFECT1);
		mtl.SetFloat("_CenterY", center_y / 540.0f);
		mtl.SetFloat("_Height", height / 540.0f);
		mtl.SetFloat("_DX", dx);

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.renderQueue	= pri;

		Graphics.DrawMesh(mesh,Matrix4x4.identity, mtl, 0);
	}

	//ウェーブエフェクト2
	public	static	void	DrawMonsterEffect2(Texture tex,float dx, int pri)
	{
		float	x		=0;
		float	y		=0;
		float	w		=tex.width;
		float	h		=tex.height;
		float	x2		=x - 480;
		float	y2		=-y + 270;
		float	x3		=x2 + w;
		float	y3		=y2 - h;

		float	u		=0;
		float	v		=0;

		float	u0		=x;
		float	v0		=y;
		float	u1		=u*w;
		float	v1		=v*h;

		u0	=0; v0	=0;
		u1	=tex.width;	v1	=tex.height;

		Mesh mesh		= GetTempMesh();

		Vector3[]	vtx	= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		vtx[0].Set(x2, y2, 0);
		vtx[1].Set(x2, y3, 0);
		vtx[2].Set(x3, y3, 0);
		vtx[3].Set(x3, y2, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Material mtl	= null;

		mtl	= GetTempMaterial(ShaderUtil.Type.EFFECT2);
		mtl.SetFloat("_DX", dx);

		// This effect is drawn with additive blending.
		ShaderUtil.SetBlendMode(mtl, ShaderUtil.Blend.ADD);
		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.renderQueue	= pri;

		Graphics.DrawMesh(mesh,Matrix4x4.identity, mtl, 0);
	}

	//モンスターエフェクト3
	public	static	void	DrawMonsterEffect3(int	_x,int	_y,Texture	tex,Color color,
												Vector4 param_x,Vector4 param_y,
												float cx, float cy,
												float raduis,
												int pri)
	{
		float	w		=tex.width;
		float	h		=tex.height;
		float	x		=_x - 480 ;
		float	y		=-_y + 270;
		float	x2		=x + w;
		float	y2		=y - h;

		float	u0		=0f;
		float	v0		=0f;
		float	u1		=tex.width;
		float	v1		=tex.height;

		Mesh mesh		= GS.GetTempMesh();

		Vector3[]	vtx	= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Material mtl	= null;

		mtl	= GetTempMaterial(ShaderUtil.Type.EFFECT3);
		mtl.SetVector("_ParamX", param_x);
		mtl.SetVector("_ParamY", param_y);
		// cx is divided by 960, and cy and radius by 540, so (480, 270, 54) becomes (0.5, 0.5,
		// 0.1).
		mtl.SetVector("_Center", new Vector4(cx/960.0f, cy/540.0f,raduis/540.0f, 0));

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.color	=color;
		mtl.renderQueue	= pri;

		Graphics.DrawMesh(mesh,Matrix4x4.identity, mtl, 0);
	}

	//モンスターエフェクト5用メソッド
	public	static	void	DrawMonsterEffect5(Texture tex,float dx,float cy, int pri)
	{
		float	w		=tex.width;
		float	h		=tex.height;
		float	x			=-480;
		float	y			=270;
		float	x2		=x + w;
		float	y2		=y - h;

		float	u		=0;
		float	v		=0;

		float	u0		=0f;
		float	v0		=0f;
		float	u1		=tex.width;
		float	v1		=tex.height;

		Mesh mesh		= GetTempMesh();
		Vector3[]	vtx	= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Material mtl = null;
		mtl = GetTempMaterial(ShaderUtil.Type.EFFECT5);
		// Normalised by texture size: a 960×540 texture with dx 96 and cy 270 gives (0.1, 0.5).
		mtl.SetVector("_Center", new Vector4(dx / tex.width, cy / tex.height, 0, 0));

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.renderQueue	= pri;

		Graphics.DrawMesh(mesh,Matrix4x4.identity, mtl, 0);
	}

	//モンスターエフェクト6用メソッド
	public	static	void	DrawMonsterEffect6(Texture tex,float cx,float dy, int pri)
	{
		float	w		=tex.width;
		float	h		=tex.height;
		float	x			=-480;
		float	y			=270;
		float	x2		=x + w;
		float	y2		=y - h;

		float	u		=0;
		float	v		=0;

		float	u0		=0f;
		float	v0		=0f;
		float	u1		=tex.width;
		float	v1		=tex.height;

		Mesh mesh		= GetTempMesh();
		Vector3[]	vtx	= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		vtx[0].Set(x, y, 0);
		vtx[1].Set(x, y2, 0);
		vtx[2].Set(x2, y2, 0);
		vtx[3].Set(x2, y, 0);

		uv[0].Set(u0, v0);
		uv[1].Set(u0, v1);
		uv[2].Set(u1, v1);
		uv[3].Set(u1, v0);

		mesh.vertices	= vtx;
		mesh.uv			= uv;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

		mesh.bounds		= m_aoid_clip;

		Material mtl = null;
		mtl = GetTempMaterial(ShaderUtil.Type.EFFECT6);
		// Same normalisation as the previous effect, applied to cx and dy.
		mtl.SetVector("_Center", new Vector4(cx / tex.width, dy / tex.height, 0, 0));

		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, false);
		ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
		ShaderUtil.SetTexture(mtl, tex);
		mtl.renderQueue	= pri;

		Graphics.DrawMesh(mesh,Matrix4x4.identity, mtl, 0);
	}


	//サークルフェード
	public	class	CircleFade
	{
		/// <summary>
		/// Cuts a shape out of a full-screen black cover in three queued passes. m_zfill_mtl (8000)
		/// writes depth 1 over a 968×544 quad while adding black, which leaves colours unchanged.
		/// The shape (8001) writes depth 0 through a Less test. m_rect_mtl (8002) paints black
		/// wherever depth is not 0, leaving the shape open. Depths are set through
		/// ShaderUtil.SetDepth.
		/// </summary>
		int		m_div	=0;

		//丸
		Mesh		m_circle_mesh;
		Material	m_circle_mtl;
		Matrix4x4	m_mtx	=new Matrix4x4();

		//出現部
		Mesh		m_rect_mesh;
		Material	m_rect_mtl;
		Material	m_zfill_mtl;
		float		m_rect_angle;
		float		m_rect_radius;

		public	CircleFade()
		{
			// The circle is built with 36 fan points.
			Init(36);
		}

		public	void	Term()
		{
		}

		public	void	Init(int ndiv)
		{
			m_div		=ndiv;

			//丸
			m_circle_mesh= GS.create_circle_mesh(new Mesh(), ndiv);
			m_circle_mtl = ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);
			ShaderUtil.SetDepth(m_circle_mtl, 0);
			ShaderUtil.SetBlendMode(m_circle_mtl, ShaderUtil.Blend.ADD);
			ShaderUtil.SetDepthWrite(m_circle_mtl, true);
			ShaderUtil.SetDepthTest(m_circle_mtl, UnityEngine.Rendering.CompareFunction.Less);
			m_circle_mtl.renderQueue	=8001;
			m_circle_mtl.color = GS.COLOR_ZERO;

			m_rect_mesh	= new Mesh();
			Vector3[]	vtx		= new Vector3[4];
			vtx[0].Set(-484, -272, 0);
			vtx[1].Set(-484, +272, 0);
			vtx[2].Set(+484, +272, 0);
			vtx[3].Set(+484, -272, 0);
			m_rect_mesh.vertices= vtx;
			m_rect_mesh.SetIndices(GS.m_triangle_index, MeshTopology.Quads, 0);

			//出現部を作る
			m_rect_mtl	=ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);
			ShaderUtil.SetDepth(m_rect_mtl, 0);
			ShaderUtil.SetBlendMode(m_rect_mtl, ShaderUtil.Blend.NONE);
			ShaderUtil.SetDepthWrite(m_rect_mtl, false);
			ShaderUtil.SetDepthTest(m_rect_mtl, UnityEngine.Rendering.CompareFunction.NotEqual);
			m_rect_mtl.color= new Color(0, 0, 0, 1);
			m_rect_mtl.renderQueue	= 8002;

			//背景のZに1を設置
			m_zfill_mtl = ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);
			ShaderUtil.SetDepth(m_zfill_mtl, 1);
			ShaderUtil.SetBlendMode(m_zfill_mtl, ShaderUtil.Blend.ADD);
			ShaderUtil.SetDepthWrite(m_zfill_mtl, true);
			ShaderUtil.SetDepthTest(m_zfill_mtl, UnityEngine.Rendering.CompareFunction.Always);
			m_zfill_mtl.color= new Color(0, 0, 0, 1);
			m_zfill_mtl.renderQueue = PRIORITY_FADE;

			m_mtx		= Matrix4x4.identity;
		}

		//描画設定する間隔幅
		public	void	SetRadius(float	r)
		{
			// Only the diagonal scale entries change; the translation from SetPos is kept.
			m_mtx.m00	= r;
			m_mtx.m11	= r;
		}

		public	void	SetRadius2(float	rx, float ry)
		{
			m_mtx.m00	= rx;
			m_mtx.m11	= ry;
		}

		//描画位置
		public	void	SetPos(float	x,float y)
		{
			// Same screen-to-world conversion as the GS draw functions.
			m_mtx.m03	= x - 480;
			m_mtx.m13	= -y+270;
		}

		public	void	SetRectParam(float angle, float radius)
		{
			m_rect_angle	= angle;
			m_rect_radius	= radius;
		}

		//描画
		public	void	Draw()
		{
			//背景を描画するのみ
			Graphics.DrawMesh(m_rect_mesh, Matrix4x4.identity, m_zfill_mtl, 0);

			//後ろから抜くCSG
			m_circle_mtl.color = GS.COLOR_ZERO;
			// The colour is reset because Draw2 leaves its own colour on the shared circle
			// material.
			Graphics.DrawMesh(m_circle_mesh, m_mtx, m_circle_mtl, 0);

			//枠組み
			Graphics.DrawMesh(m_rect_mesh, Matrix4x4.identity, m_rect_mtl, 0);
		}

		/// <summary>
		/// Cuts two ellipses, scl wide and 2·scl tall, centred vertically at screen x1 and x2. The
		/// circle material takes color, whose alpha the mass-combat transition lowers.
		/// </summary>
		public	void	Draw2(float x1, float x2, float scl, Color color)
		{
			Matrix4x4 mtx1 = new Matrix4x4();
			Matrix4x4 mtx2 = new Matrix4x4();

			Graphics.DrawMesh(m_rect_mesh, Matrix4x4.identity, m_zfill_mtl, 0);

			m_circle_mtl.color = color;
			mtx1.SetTRS(new Vector3(x1 - 480, 0, 0), Quaternion.identity, new Vector3(scl, scl * 2, 1));
			Graphics.DrawMesh(m_circle_mesh, mtx1, m_circle_mtl, 0);

			mtx2.SetTRS(new Vector3(x2 - 480, 0, 0), Quaternion.identity, new Vector3(scl, scl * 2, 1));
			Graphics.DrawMesh(m_circle_mesh, mtx2, m_circle_mtl, 0);

			//枠組み
			Graphics.DrawMesh(m_rect_mesh, Matrix4x4.identity, m_rect_mtl, 0);
		}

		/// <summary>
		/// Corners lie at radius from the origin, 90° apart, starting at angle. Angle 0 with radius
		/// 960 gives (960,0), (0,960), (-960,0) and (0,-960), a diamond reaching past the screen.
		/// </summary>
		Mesh create_rect_mesh(float angle, float radius)
		{
			Mesh mesh = GetTempMesh();
			Vector3[] vec = new Vector3[4];

			for(int loop = 0; loop < 4; loop++)
			{
				float	x	=Mathf.Cos(angle) * radius;
				float	y	=Mathf.Sin(angle) * radius;

				vec[loop].Set(x, y, 0);
				angle	+= Mathf.PI * 0.5f;
			}
			
			mesh.vertices = vec;
			mesh.SetIndices(GS.m_triangle_index, MeshTopology.Quads, 0);

			return mesh;
		}

		public	void	DrawRect()
		{
			Mesh mesh		= create_rect_mesh(m_rect_angle, m_rect_radius);

			// Resetting m_mtx discards SetPos and SetRadius2; TransitionSetCircle sets the
			// position again before the next circle.
			m_mtx = Matrix4x4.identity;

			//表示範囲を隠す
			Graphics.DrawMesh(m_rect_mesh, Matrix4x4.identity, m_zfill_mtl, 0);

			//後ろから抜く為のCSG
			Graphics.DrawMesh(mesh, m_mtx, m_circle_mtl, 0);

			//枠組み
			Graphics.DrawMesh(m_rect_mesh, Matrix4x4.identity, m_rect_mtl, 0);
		}

		/// <summary>
		/// The cover colour applies to every later draw until ResetRectMtlColor.
		/// </summary>
		public	void	SetRectMtlColor(Color color)
		{
			m_rect_mtl.color = color;
		}

		public	void	ResetRectMtlColor()
		{
			m_rect_mtl.color = new Color(0, 0, 0, 1);
		}


		}

	/// <summary>
	/// Needs Init to have created m_circle_fade.
	/// </summary>
	public	static	void	SetCircleFadeRectMtlColor(Color color)
	{
		m_circle_fade.SetRectMtlColor(color);
	}

	public	static	void	ResetCirclrFadeRectMtlColor()
	{
		m_circle_fade.ResetRectMtlColor();
	}

	//スクリーンキャプチャに基づくトランジション
	public	static	void	SaveScreen(int	id)
	{
		// -1 cancels capture. Any other id requests a capture into render texture id & 0x7f, begun
		// at the next SwapBuffer, so 1 becomes 0x81.
		if(id == -1)
		{
			m_screen_save_id = 0;
		}
		else
		{
			m_screen_save_id = id | 0x80;
		}
	}

	/// <summary>
	/// Clears only the fade and transition modes; counters, capture id, flash and white-out stay as
	/// they are.
	/// </summary>
	public static void Reset()
	{
		m_fade_mode = 0;
		m_transition_mode = TransitionMode.NONE;
	}

	//単色テクスチャ作成
	public	static	Texture2D	create_texture(string name, int w, int h, Color color)
	{
		//リスト検索
		for(int loop=0;loop<m_tex_list.Count;loop++)
		{
			// Shares m_tex_list with load_texture. A name already cached by either function
			// returns that texture unchanged, whatever w, h and color say.
			var	info	=m_tex_list[loop];
			if(info.m_path == name)
			{
				info.m_ref++;
				return info.m_tex;
			}
		}

		//新規作成
		TextureList	tex=new TextureList();
		// The pixels are set with SetPixel, then uploaded with Apply.
		tex.m_tex	=new Texture2D(w, h);
		for(int y=0;y<h;y++)
		{
			for(int x=0;x<w;x++)
			{
				tex.m_tex.SetPixel(x, y, color);
			}
		}
		tex.m_tex.Apply();
		tex.m_path	=name;
		tex.m_ref	=1;
		m_tex_list.Add(tex);
		return	tex.m_tex;
	}

	public	static	Texture2D	get_texture(string name)
	{
		for(int loop=0;loop<m_tex_list.Count;loop++)
		{
			var	info	=m_tex_list[loop];
			if(info.m_path == name)
			{
				// Looks up without adding a reference; a missing name logs an error and returns
				// null.
				return info.m_tex;
			}
		}
		Debug.LogError("texture not found " + name);
		return	null;
	}


	/// <summary>
	/// Draws a texture region through the shared unit quad. m_xywh holds the size in z and w, and
	/// m_uvwh holds the texel window. Draw hands its material a screen-placed rectangle as _Pos and
	/// the window as _UV. m_tex_destroy says whether Term must destroy the texture and palette.
	/// </summary>
	public class	Sprite
	{
		public static class FlipMode	// SetFlip の値
		{
			public const int FLIP_Y = FLIP_VERTICAL;
		}
		public	Material		m_mtl;
		public	Vector4			m_xywh;
		public	Vector4			m_uvwh;
		public	int				m_flip;
		public	int				m_mesh_idx;
		public	Matrix4x4		m_mtx;

		public	Texture			m_tex;
		public	Texture			m_palette;

		public	Vector3			m_scale;
		public	float			m_x;
		public	float			m_y;
		/// <summary>
		/// Offsets added to m_x and m_y when drawing; SetScale2 fills them.
		/// </summary>
		public	float			m_dx;
		public	float			m_dy;
		public	bool			m_tex_destroy;
		public	Vector4	m_draw_pos;
		public	ShaderUtil.Type	m_shader_id;
		public	float m_uv_adjust;
		public	Sprite(ShaderUtil.Type type)
		{
			m_shader_id	=type;
			initMaterial();
			m_mtx		= Matrix4x4.identity;
			m_xywh		= Vector4.zero;
			m_uvwh		= Vector4.zero;
			m_scale		= Vector3.one;
		}

		public Sprite(bool use_palette = false)
		{
			if(use_palette)
				m_shader_id	=ShaderUtil.Type.SPRITE_2D_PAL;
			else
				m_shader_id	=ShaderUtil.Type.SPRITE_2D;
			initMaterial();
			m_mtx		= Matrix4x4.identity;
			m_xywh		= Vector4.zero;
			m_uvwh		= Vector4.zero;
			m_scale		= Vector3.one;
		}

		/// <summary>
		/// Destroys the material, and destroys the texture and palette only if m_tex_destroy is
		/// set. A reused sprite gets a fresh material at the next initMaterial call.
		/// </summary>
		public void Term()
		{
			if(m_mtl)
			{
				Util.Destroy(m_mtl);
				m_mtl	= null;
			}
			m_mtx		= Matrix4x4.identity;
			m_dx		= 0;
			m_dy		= 0;
			if(m_tex_destroy)
			{
				if(m_tex != null)
				{
					Util.Destroy(m_tex);
					m_tex	= null;
				}
				if(m_palette != null)
				{
					Util.Destroy(m_palette);
					m_palette	= null;
				}
				m_tex_destroy	= false;
			}
		}

		void	initMaterial()
		{
			// Creates the material only while m_mtl is null, using m_shader_id, so the shader id
			// must be set before this runs.
			if(m_mtl==null)
			{
				m_mtl		= ShaderUtil.CreateMaterial(m_shader_id);
				ShaderUtil.SetDepthWrite(m_mtl, false);
				ShaderUtil.SetDepthTest(m_mtl, UnityEngine.Rendering.CompareFunction.Always);
				ShaderUtil.SetCullMode(m_mtl, UnityEngine.Rendering.CullMode.Off);
			}
		}


		/// <summary>
		/// Builds an 8-bit index texture from pixcel (w×h bytes, one per texel, point filtered) and
		/// a 256×1 palette, so palette must hold 256 colours. m_tex_destroy is set after
		/// SetTexture, which resets it, so Term destroys both.
		/// </summary>
		public	void	Init(int	w,int	h, byte[] pixcel, Color32[] palette)
		{
			Term();
			initMaterial();

			Texture2D	tex	= new Texture2D(w, h, TextureFormat.Alpha8, false);
			tex.filterMode	= FilterMode.Point;
			tex.LoadRawTextureData(pixcel);
			tex.Apply(false, false);

			SetTexture(tex, false);

			Texture2D pal = new Texture2D(256, 1, TextureFormat.ARGB32, false);
			pal.filterMode = FilterMode.Point;
			pal.SetPixels32(palette);
			pal.Apply(false, false);
			SetPalette(pal);
			m_tex_destroy	= true;
		}

		public	void	Init(Image img, bool tex_destroy)
		{
			Term();
			// Term has nulled the material, so setting the id before SetTexture makes the
			// recreated material use the palette shader.
			m_shader_id	=ShaderUtil.Type.SPRITE_2D_PAL;
			SetTexture(img.m_index_tex);
			SetPalette(img.m_palette_tex);
			SetSize(img.m_width, img.m_height);
			m_tex_destroy	= tex_destroy;
		}

			public	void	InitClip(Image img, bool tex_destroy)
		{
			Term();
			m_shader_id	=ShaderUtil.Type.SPRITE_2D_PAL_clip;
			SetTexture(img.m_index_tex);
			SetPalette(img.m_palette_tex);
			SetSize(img.m_width, img.m_height);
			m_tex_destroy	= tex_destroy;
		}

		//classic形式
		public void Load(string fname)
		{
			// Any name containing ".png" loads as an ordinary texture owned by the sprite, with a
			// vertical flip. Other files are read as raw bytes and decoded by Image.
			if(fname.IndexOf(".png") != -1)
			{
				Texture2D	tex	= Util.LoadTexture(fname, false) as Texture2D;
				SetTexture(tex, false);
				SetFlip(1);
				m_tex_destroy	= true;
			}
			else
			{
				byte[]	data= Util.falloc(fname);
				Image	img	= new Image(data, "test",false);
				Init(img, true);
			}
		}

		public	void	SetPalette(Texture palette)
		{
			m_palette		= palette;
			ShaderUtil.SetPalette(m_mtl, palette);
		}

		public	void	SetTexture(Texture tex, bool tex_desroy=false)
		{
			initMaterial();
			m_tex			= tex;
			ShaderUtil.SetTexture(m_mtl, tex);
			// Resets the size to the whole texture and the UV origin to 0,0.
			SetSize(tex.width, tex.height);
			SetUV(0, 0);

			m_tex_destroy	= tex_desroy;
		}

		public void SetSize(float w, float h)
		{
			m_xywh.z = w;
			m_xywh.w = h;
		}

		public	void SetPriority(int pri)
		{
			m_mtl.renderQueue = pri;
		}

		/// <summary>
		/// Copies the current size into the UV window, so SetSize must come first, as DrawEx does.
		/// </summary>
		public	void	SetUV(float u,float v)
		{
			m_uvwh.x	= u;
			m_uvwh.y	= v;

			m_uvwh.z	= m_xywh.z;
			m_uvwh.w	= m_xywh.w;
		}

		public	void	SetUVAdjust(float adjust)
		{
			m_uv_adjust	= adjust;
		}

		//SetUV + SetSize+DrawのShortcut
		public	void	DrawEx(int flip, float x, float y, float sx, float sy, float sw, float sh)
		{
			SetFlip(flip);
			SetSize(sw, sh);
			SetUV(sx, sy);
			Draw(x, y);
		}

		public	void	SetFlip(int flip)
		{
			m_flip	= flip;
		}

		public	void	SetScale(float scl)
		{
			m_scale.x	=scl;
			m_scale.y	=scl;
		}

		public	void	SetScale(float sx,float sy)
		{
			m_scale.x	=sx;
			m_scale.y	=sy;
		}

		public	void	SetDepthTest(UnityEngine.Rendering.CompareFunction func)
		{
			ShaderUtil.SetDepthTest(m_mtl, func);
		}

		public	void	SetMosaic(float k)
		{
			m_mtl.SetFloat("_Mosaic", k);
		}

		public	void	Draw3D(Vector3	pos)
		{
			// Centres the scaled sprite on pos and draws on layer 0 with no camera.
			float	w	= m_xywh.z * m_scale.x;
			float	h	= m_xywh.w * m_scale.y;
			m_draw_pos.Set(pos.x - w * 0.5f,
						   pos.y + h * 0.5f,
						   w, h);
			m_mtl.SetVector("_Pos", m_draw_pos);

			//uv座標
			Vector4	uv;
			uv.x	= m_uvwh.x;
			uv.y	= m_uvwh.y;
			uv.z	= m_uvwh.z;
			uv.w	= m_uvwh.w;
			// A flip moves the UV origin to the far edge and negates that extent.
			if((m_flip & GS.FLIP_HORIZONTAL)!=0)
			{
				uv.x	= m_uvwh.x + m_uvwh.z;
				uv.z	= -m_uvwh.z;
			}

			if((m_flip & GS.FLIP_VERTICAL)!=0)
			{
				uv.y	= m_uvwh.y + m_uvwh.w;
				uv.w	= -m_uvwh.w;
			}

			if((m_flip & GS.FLIP_DIAGONAL)!=0)
			{
				uv.x	= m_uvwh.x + m_uvwh.z;
				uv.z	= -m_uvwh.z;
				uv.y	= m_uvwh.y + m_uvwh.w;
				uv.w	= -m_uvwh.w;
			}
			m_mtl.SetVector("_UV", uv);

			Graphics.DrawMesh(m_sprite_mesh, m_mtx, m_mtl, 0);
		}

		//最終系
		public	void	Draw()
		{
			// _Pos holds the top-left in world units and the scaled size; m_x 100, m_y 50 with no
			// offset gives (-380, 220).
			m_draw_pos.Set(m_x + m_dx - 480,
						  -(m_y + m_dy) + 270,
						   m_xywh.z * m_scale.x,
						   m_xywh.w * m_scale.y);

			//uv座標
			Vector4	uv;
			// m_uv_adjust insets the window on both sides: window (0,0,32,32) with adjust 0.5
			// starts at 0.5 with width 31. Flipped horizontally, it starts at 32 - 0.5 - 0.095 =
			// 31.405 with width -31.
			if((m_flip & GS.FLIP_HORIZONTAL)!=0)
			{
				uv.x	= m_uvwh.x + m_uvwh.z - m_uv_adjust-0.095f;
				uv.z	=-m_uvwh.z + m_uv_adjust*2;
			}
			else
			{
				uv.x	= m_uvwh.x + m_uv_adjust;
				uv.z	= m_uvwh.z - m_uv_adjust*2;
			}

			if((m_flip & GS.FLIP_VERTICAL) != 0)
			{
				uv.y	= m_uvwh.y + m_uvwh.w - m_uv_adjust;
				uv.w	= -m_uvwh.w + m_uv_adjust*2;
			}
			else
			{
				uv.w	= m_uvwh.w - m_uv_adjust*2;
				uv.y	= m_uvwh.y + m_uv_adjust;
			}

			m_mtl.SetVector("_Pos", m_draw_pos);
			m_mtl.SetVector("_UV", uv);
			// Unlike Draw3D, this uses the current camera and layer, so it follows render-texture
			// redirection.
			Graphics.DrawMesh(m_sprite_mesh, m_mtx, m_mtl, GS.m_cur_layer,m_cur_camera);
		}

		//座標指定で描画するパターンのShortcut
		public	void	Draw(float x, float y)
		{
			m_x	= x;		//描画座標(画像描画の為)
			m_y	= y;

			Draw();
		}

		/// <summary>
		/// Only sx is used, with the fixed 26: sx 2 gives offsets of -26 on both axes.
		/// </summary>
		public	void	SetScale2(float	sx, int h)
		{
			//画像の拡大で中心位置を動かすなら使う
			float	wx	= 26 * sx * 0.5f;
			float	wy	= 26 * sx * 0.5f;
			m_dx	= -wx;
			m_dy	= -wy;
		}

		//画像を指定して前と同じ計算結果を使って描画
		public	void	DrawClone(int flip, float x, float y, float sx, float sy, float sw, float sh)
		{	
			// The parameters for this draw go to a temporary copy rather than the shared material;
			// the shared one is put back afterwards.
			Material	org	=m_mtl;
			m_mtl	= GetTempMaterial(org);
			ShaderUtil.CopyParam(m_mtl, org);

			SetFlip(flip);
			SetSize(sw, sh);
			SetUV(sx, sy);
			Draw(x, y);
			m_mtl	= org;
		}

		//座標指定で描画するパターンのShortcut
		public	void	DrawClone(float x, float y)
		{
			Material	org	=m_mtl;

			m_x	= x;		//描画座標(画像描画の為)
			m_y	= y;

			m_mtl	= GetTempMaterial(org);
			ShaderUtil.CopyParam(m_mtl, org);

			Draw();
			m_mtl	= org;
		}

		public	void	SetColor(Color color)
		{
			m_mtl.color	= color;
		}

		public	void	SetAlpha(int	a)
		{
			Color color	= m_mtl.color;
			// Maps a 0–255 alpha to 0–1.
			color.a		= a / 255.0f;
			m_mtl.color	= color;
		}

		public	void	SetAlphaf(float	a)
		{
			Color color	= m_mtl.color;
			color.a		= a;
			m_mtl.color	= color;
		}

		public	float	GetAlphaf()
		{
			return m_mtl.color.a;
		}

		public	void	SetDepth(float	z)
		{
			// Depth is clamped to 0–1.
			if(z<0) z=0;
			if(z>1) z=1;
			ShaderUtil.SetDepth(m_mtl, z);
		}

		public	void	SetDepthWrite(bool	sw)
		{
			ShaderUtil.SetDepthWrite(m_mtl, sw);
		}

		public	void	SetMaskMode()
		{
			// Switches to the clip shader with black additive output and depth writing on, so the
			// sprite writes depth without changing colours.
			m_mtl.shader	= ShaderUtil.GetShader(ShaderUtil.Type.SPRITE_2D_clip);
			m_mtl.color	= new Color(0, 0, 0, 1);
			ShaderUtil.SetDepthWrite(m_mtl, true);
			ShaderUtil.SetDepthTest(m_mtl, UnityEngine.Rendering.CompareFunction.Always);
			ShaderUtil.SetBlendMode(m_mtl, ShaderUtil.Blend.ADD);
		}

		public	void	SetSepiaMode()
		{	
			// The queue is saved and restored around the shader swap so the sprite keeps its draw
			// order.
			int queue	= m_mtl.renderQueue;
			m_mtl.shader	= ShaderUtil.GetShader(ShaderUtil.Type.SPRITE_2D_SEPIA);
			m_mtl.renderQueue	= queue;
		}
		}

	/// <summary>
	/// Splits the captured screen (render texture 1) into halves that slide apart as m_t goes from
	/// 0 to 1. At 0 they form the original picture; at 0.5 the left half starts at -720 and the
	/// right at 240; at 1 both are off screen. m_color tints both.
	/// </summary>
	public class	SplitFade
	{
		public float m_t;
		public	Color m_color	= Color.white;

		public	SplitFade()
		{
			Init();
		}

		public	void	Init()
		{

		}

		public	void	Draw()
		{
			Matrix4x4	mtx;
			mtx	=new Matrix4x4();

			Matrix4x4	mtx2;
			mtx2	=new Matrix4x4();

			Texture		tex	= GS.GetRenderTexture(1);
			Material	mtl	= GS.GetTempMaterial(ShaderUtil.Type.TEXTURE_2D);
			ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
			ShaderUtil.SetCullMode(mtl, UnityEngine.Rendering.CullMode.Off);
			ShaderUtil.SetTexture(mtl, tex);
			mtl.color	=m_color;

			float	x	= Mathf.Lerp(-480, -960, m_t);
			mtx.SetTRS(new Vector3(x, 270), Quaternion.identity, Vector3.one);

			x	= Mathf.Lerp(0, 480, m_t);
			mtx2.SetTRS(new Vector3(x, 270), Quaternion.identity, Vector3.one);

			GS.DrawTexture(mtl, mtx, 0, 0,480, GS.SCREEN_H, 0);
			GS.DrawTexture(mtl, mtx2, 480,0, 480, GS.SCREEN_H, 0);
		}

		public	void	Draw_mosaic_sapme()
		{
			// The grid size grows linearly from 50 to 100 with m_t.
			float start_mosaic=50;
			float end_mosaic=100;
			float diff_mosaic=(end_mosaic-start_mosaic);
			float during_mosaic=diff_mosaic*m_t;
			float mosaic_step=start_mosaic+during_mosaic;

			GS.DrawMosaicTexture(0, 0, GS.GetRenderTexture(1), Color.white, mosaic_step, GS.PRIORITY_FADE);
		}

		public	void	Draw_raster_sample()
		{
			float	start_mosaic = 50;
			float	end_mosaic = 100;
			float	diff_mosaic = (end_mosaic - start_mosaic);
			float	during_mosaic = diff_mosaic * m_t;
			float	mosaic_step = start_mosaic + during_mosaic;
			float	mosaic_step2 = start_mosaic + during_mosaic;

			Vector4 paramX	= new Vector4();
			Vector4 paramY	= new Vector4();

			// Both x components are 16, so DrawRasterTexture picks the two-axis shader; y follows
			// the same 50–100 ramp.
			paramX.x	= 16;
			paramX.y	= mosaic_step;
			paramX.z	= 0;

			paramY.x	= 16;
			paramY.y	= mosaic_step2;
			paramY.z	= 0;
			GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(1), Color.white, paramX, paramY, GS.PRIORITY_FADE);
		}

		public	void	SetScale(float sx)
		{
			// SplitFadeUpdate sets m_t from the transition rate.
			m_t	= sx;
		}
		}

	//画面の左端→右に移動。白が抜けていくようなアニメーション
	public	class	WhiteOut
	{
		/// <summary>
		/// A white quad over the whole screen (968×544, centred) at queue 7998, drawn without
		/// blending and with a NotEqual depth test against its own depth 0.
		/// </summary>
		Mesh		m_bg_mesh;
		Material	m_bg_mtl;
		Matrix4x4	m_bg_mtx;

		public	WhiteOut()
		{
			Init();
		}

		public	void	Init()
		{
			m_bg_mesh	= new Mesh();
			Vector3[]	vtx		= new Vector3[4];
			vtx[0].Set(-484, -272, 0);
			vtx[1].Set(-484, +272, 0);
			vtx[2].Set(+484, +272, 0);
			vtx[3].Set(+484, -272, 0);
			m_bg_mesh.vertices= vtx;
			m_bg_mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);

			//局面を作る
			m_bg_mtl = ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);
			ShaderUtil.SetDepth(m_bg_mtl, 0);
			ShaderUtil.SetBlendMode(m_bg_mtl, ShaderUtil.Blend.NONE);
			ShaderUtil.SetDepthWrite(m_bg_mtl, false);
			ShaderUtil.SetDepthTest(m_bg_mtl, UnityEngine.Rendering.CompareFunction.NotEqual);
			m_bg_mtl.color = Color.white;
			m_bg_mtl.renderQueue = PRIORITY_FADE-2;
			m_bg_mtx = Matrix4x4.identity;
		}

		public	void	Draw()
		{
			//枠組み
			Graphics.DrawMesh(m_bg_mesh, m_bg_mtx, m_bg_mtl, 0);
		}

		public	void	SetScale(float sx)
		{
			// Only the x scale changes, and the quad is centred on the origin, so it widens
			// symmetrically from the screen centre: sx 0.5 spans -242 to 242.
			m_bg_mtx.m00	=sx;
		}
		}
	}
