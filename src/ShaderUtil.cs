/*
 * Builds one template Material per ShaderUtil.Type from the custom shaders named in m_shader_names
 * and hands out copies of those templates. Init must run before CreateMaterial or GetShader, since
 * both index m_mtl_list. The other helpers write blend, depth, cull, texture and palette settings
 * onto a material by shader property name. These settings only take effect where the shader
 * declares those properties.
 */
using UnityEngine;

public static class ShaderUtil
{

	public enum Blend
	{
		NONE = 0,
		NORMAL,
		ADD,
		SUB,
		NEGATIVE,
	}

	/// <summary>
	/// Each value indexes both m_mtl_list and m_shader_names, so a new entry must go at the same
	/// position in both, before MAX.
	/// </summary>
	public enum Type
	{
		COLOR_2D = 0,
		TEXTURE_2D,
		TEXTURE_2D_ALPHA,
		TEXTURE_2D_ALPHA_CLIP,
		TEXTURE_2D_ALPHA_CLIP_SEPIA,
		TEXTURE_2D_ALPHA_RASTER,
		TEXTURE_2D_PAL,
		TEXTURE_2D_CA,
		TEXTURE_2D_RASTER,
		TEXTURE_2D_RASTER_X,
		TEXTURE_2D_RASTER_Y,
		TEXTURE_2D_MOSAIC,
		TEXTURE_2D_MOSAIC2,
		SPRITE_2D,
		SPRITE_2D_clip,
		SPRITE_2D_PAL,
		SPRITE_2D_PAL_clip,
		SPRITE_2D_MOSAIC,
		SPRITE_2D_MOSAIC2,
		SPRITE_2D_SEPIA,
		SPRITE_2D_RASTER,
		FONT,
		FLD_NORMAL,
		FLD_SHAPE,
		FLD_NORMAL_CA,
		FLD_SHAPE_CA,
		SSOBJECT,
		SSOBJECT_VC,
		SSOBJECT_NORMAL,
		SSOBJECT_NORMAL_VC,
		SSOBJECT_MIX,
		SSOBJECT_MIX_VC,
		SSOBJECT_MUL,
		SSOBJECT_MUL_VC,
		SSOBJECT_ADD,
		SSOBJECT_ADD_VC,
		SSOBJECT_SUB,
		SSOBJECT_SUB_VC,
		SSOBJECT_CLIP,
		SSOBJECT_MOSAIC,
		SSOBJECT_DIE,
		EFFECT1,
		EFFECT2,
		EFFECT3,
		EFFECT4,
		EFFECT5,
		EFFECT6,
		TEXTURE_2D_RASTER_SPLIT,
		TEXTURE_2D_RASTER_SPLIT2,
		TEXTURE_2D_RASTER_SPLIT3,
		TEXTURE_2D_RASTER_SPLIT4,

		// MAX
		MAX,
	}
	static string[] m_shader_names = new string[] {
		"Custom/Color2D",
		"Custom/Texture2D",
		"Custom/Texture2D_Alpha",
		"Custom/Texture2D_Alpha_clip",
		"Custom/Texture2D_Alpha_clip_Sepia",
		"Custom/Texture2D_Alpha_Raster",
		"Custom/Texture2D_PAL",
		"Custom/Texture2D_ca",
		"Custom/Texture2D_Raster",
		"Custom/Texture2D_RasterX",
		"Custom/Texture2D_RasterY",
		"Custom/Texture2D_mosaic",
		"Custom/Texture2D_mosaic2",
		"Custom/Sprite2D",
		"Custom/Sprite2D_clip",
		"Custom/Sprite2D_PAL",
		"Custom/Sprite2D_PAL_clip",
		"Custom/Sprite2D_mosaic",
		"Custom/Sprite2D_mosaic2",
		"Custom/Sprite2D_Sepia",
		"Custom/Sprite2D_Raster",
		"Custom/FontShader",
		"Custom/fld_normal",
		"Custom/fld_normal_shape",
		"Custom/fld_normal_ca",
		"Custom/fld_normal_shape_ca",
		"Custom/SSObject",
		"Custom/SSObject_vc",
		"Custom/SSObject_normal",
		"Custom/SSObject_normal_vc",
		"Custom/SSObject_mix",
		"Custom/SSObject_mix_vc",
		"Custom/SSObject_mul",
		"Custom/SSObject_mul_vc",
		"Custom/SSObject_add",
		"Custom/SSObject_add_vc",
		"Custom/SSObject_sub",
		"Custom/SSObject_sub_vc",
		"Custom/SSObject_clip",
		"Custom/SSObject_mosaic",
		"Custom/SSObject_die",
		"Custom/Effect1",
		"Custom/Effect2",
		"Custom/Effect3",
		"Custom/Effect4",
		"Custom/Effect5",
		"Custom/Effect6",
		"Custom/Texture2D_RasterSplit",
		"Custom/Texture2D_RasterSplit2",
		"Custom/Texture2D_RasterSplit3",
		"Custom/Texture2D_RasterSplit4",

	};

	public static Material[]	m_mtl_list;

	public static void	Init()
	{
		// Loops MAX times over m_shader_names, so that array must hold at least MAX names or Init
		// throws IndexOutOfRangeException.
		m_mtl_list = new Material[(int)Type.MAX];
		for( int i = 0; i < m_mtl_list.Length; i++ ){
			m_mtl_list[i] = new Material( Shader.Find( m_shader_names[i] ) );
			SetDefault( m_mtl_list[i] );
		}
	}
	/// <summary>
	/// Defaults to standard alpha blending, LessEqual depth testing with depth writes on, and
	/// back-face culling; SetBlendMode with NORMAL gives the same blend settings.
	/// </summary>
	public static void	SetDefault( Material mtl )
	{
		mtl.SetInt("_BlendSrc",(int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		mtl.SetInt("_BlendDst",(int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
		mtl.SetInt("_DepthTest",(int)UnityEngine.Rendering.CompareFunction.LessEqual);
		mtl.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.Add);
		mtl.SetInt("_DepthWrite",1);
		mtl.SetInt("_CullMode",(int)UnityEngine.Rendering.CullMode.Back );
	}
	/// <summary>
	/// Returns a copy, so changes made for one use never reach the shared template.
	/// </summary>
	public static Material CreateMaterial( Type t )
	{
		return new Material( m_mtl_list[(int)t] );
	}

	public static Shader GetShader( Type t )
	{
		return m_mtl_list[(int)t].shader;
	}

	/// <summary>
	/// Copies only blend, depth, cull, _Depth and renderQueue; textures and other properties of
	/// dst_mtl stay as they are.
	/// </summary>
	public static void	CopyParam( Material dst_mtl, Material src_mtl )
	{
		dst_mtl.SetInt("_BlendSrc", src_mtl.GetInt("_BlendSrc") );
		dst_mtl.SetInt("_BlendDst", src_mtl.GetInt("_BlendDst") );
		dst_mtl.SetInt("_BlendOp", src_mtl.GetInt("_BlendOp") );

		dst_mtl.SetInt("_DepthTest", src_mtl.GetInt("_DepthTest") );
		dst_mtl.SetInt("_DepthWrite", src_mtl.GetInt("_DepthWrite") );
		dst_mtl.SetInt("_CullMode", src_mtl.GetInt("_CullMode") );
		dst_mtl.SetFloat("_Depth", src_mtl.GetFloat("_Depth") );
		dst_mtl.renderQueue = src_mtl.renderQueue;
	}

	public static void	SetBlendMode( Material mtl, Blend blend )
	{
		switch( blend )
		{
		// One and Zero replace the destination with the source colour, ignoring alpha.
		case Blend.NONE:
			mtl.SetInt("_BlendSrc",(int)UnityEngine.Rendering.BlendMode.One );
			mtl.SetInt("_BlendDst",(int)UnityEngine.Rendering.BlendMode.Zero );
			mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add );
			break;
		case Blend.NORMAL:
			// result = src × alpha + dst × (1 − alpha); e.g. src 1.0 at alpha 0.25 over dst 0.2
			// gives 0.25 + 0.15 = 0.4.
			mtl.SetInt("_BlendSrc",(int)UnityEngine.Rendering.BlendMode.SrcAlpha);
			mtl.SetInt("_BlendDst",(int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add );
			break;
		case Blend.ADD:
			// result = src × alpha + dst, so the destination is never darkened.
			mtl.SetInt("_BlendSrc",(int)UnityEngine.Rendering.BlendMode.SrcAlpha );
			mtl.SetInt("_BlendDst",(int)UnityEngine.Rendering.BlendMode.One );
			mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add );
			break;
		case Blend.SUB:
			mtl.SetInt("_BlendSrc",(int)UnityEngine.Rendering.BlendMode.SrcAlpha );
			mtl.SetInt("_BlendDst",(int)UnityEngine.Rendering.BlendMode.One );
			// ReverseSubtract computes dst − src × alpha; e.g. dst 0.8 minus src 0.5 at alpha 1
			// gives 0.3.
			mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.ReverseSubtract );
			break;
		case Blend.NEGATIVE:
			// result = src × (1 − dst) + dst × (1 − srcAlpha); with an opaque white source over
			// dst 0.8 the result is 0.2, the inverted colour.
			mtl.SetInt("_BlendSrc",(int)UnityEngine.Rendering.BlendMode.OneMinusDstColor );
			mtl.SetInt("_BlendDst",(int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha );
			mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add );
			break;
		}
	}

	public static void SetTexture( Material mtl, Texture tex )
	{
		// _TexScale carries the texture size in pixels in x and y, with z and w left at zero; e.g.
		// a 256×128 texture gives (256, 128, 0, 0).
		Vector4	st = Vector4.zero;
        st.x = tex.width;
        st.y = tex.height;
		mtl.mainTexture = tex;
		mtl.SetVector("_TexScale",	st );
		mtl.SetTexture("_MainTex",	tex );
	}

	public static void SetAlphaTexture( Material mtl, Texture tex )
	{
		Vector4	st = Vector4.zero;
        st.x = tex.width;
        st.y = tex.height;
		mtl.SetVector("_TexScale2",		st );
		mtl.SetTexture("_AlphaTex",		tex );
	}
	public static void SetAlphaTextureAho( Material mtl, Texture tex )
	{
		Vector4	st = Vector4.zero;
        // Unlike SetAlphaTexture, the width is reduced by one, so a 256-wide texture stores 255.
        st.x = tex.width-1;
        st.y = tex.height;
		mtl.SetVector("_TexScale2",		st );
		mtl.SetTexture("_AlphaTex",		tex );
	}

	public static void SetPalette( Material mtl, Texture palette )
	{
		mtl.SetTexture("_PaletteTex",palette );
	}

	public static void SetDepthTest( Material mtl, UnityEngine.Rendering.CompareFunction func )
	{
		mtl.SetInt("_DepthTest",	(int)func );
	}
	public static void SetDepthWrite( Material mtl, bool sw )
	{
		// The shader property is an integer, so the flag becomes 1 or 0.
		mtl.SetInt("_DepthWrite",	sw ? 1 : 0 );
	}

	public static void SetCullMode( Material mtl, UnityEngine.Rendering.CullMode mode )
	{
		mtl.SetInt("_CullMode",	(int)mode );
	}

	public static void SetDepth( Material mtl, float z )
	{
		mtl.SetFloat("_Depth",	z );
	}
}
