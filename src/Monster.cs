/*
 * Loads and draws one battle monster animation on top of SSObject, with its shadow and with tint,
 * mosaic, die and color-animation drawing. Load maps a monster number to an asset file, reads
 * attachment nodes and creates per-instance materials, which Term destroys again. Update advances
 * a color-animation frame counter. When is_end_anim is set, it drives a two-step transformation
 * through ChangeMonster instead. Draw picks a material by m_draw_mode; in NORMAL mode with a color
 * animation running, it samples the static m_color_anim object at this monster's frame and draws
 * with its vertex color.
 */
using System;
using static GS;
using UnityEngine;

public class Monster : SSObject {

	//============================================================
	public enum ColorAnim
	{
		NONE,
		KAGENUI,
		ASH,
		ASH2,
		BLACK,
		BLACK2,
		BLUE,
		BLUE2,
		DEATH,
		DEATH_CHOUTEN,
		DEATH_GOLD,
		GNERAL_WHITE,
		GENERAL_WHITE2,
		GREEN,
		GREEN2,
		PINK,
		POISONA,
		POISONA2,
		PURPLE,
		PURPLE2,
		RED,
		RED2,
		YELLOW,
		YELLOW2,
	};

	//============================================================
	public NodePos	m_null_kage;
	public NodePos	m_null_a;
	public NodePos	m_null_b;
	public NodePos	m_null_c;
	public NodePos	m_null_d;
	public NodePos	m_null_e;

	public int		m_xsize;
	public int		m_ysize;
	public int		m_offset_x;
	public int		m_offset_y;
	/// <summary>
	/// m_color_num holds the running ColorAnim number (0 for none); the two frame fields count from
	/// 0 up to the end frame of that animation.
	/// </summary>
	public int		m_color_num					   = 0;
	public int		m_color_anim_end_frame			= 0;
	public int		m_color_anim_cur_frame			= 0;

	public int		m_monster_id;

	//============================================================
	public static float		SCALE_X				   = 2.0f;
	public static float		SCALE_Y				   = 2.0f;
	/// <summary>
	/// One color animation object and one shadow texture are shared by every monster, set up by
	/// SystemInit and released by SystemTerm.
	/// </summary>
	public static Monster	m_color_anim			   = null;
	public static Texture2D	m_shadow_tex			   = null;
	private int				m_die_opt				  = 0;

	public float			m_mosaic				   = 0.0f;

	public DrawMode			m_draw_mode				= DrawMode.NORMAL;

	public bool				m_palete_chnage			= false;

	public Material			m_mtl_mosaic;
	public Material			m_mtl_die_red;
	public Material			m_mtl_die_blue;
	public Material			m_mtl_color;

	public GS.Sprite		m_shadow_spr;

	private bool			m_is_boss				  = false;

	/// <summary>
	/// m_change_monster_id and m_change_anim_id hold a pending transformation (-1 for none);
	/// m_changing is set while the transformation animation plays.
	/// </summary>
	public bool				m_changing				 = false;
	public int				m_change_monster_id		= -1;
	public int				m_change_anim_id		   = -1;

	public int				m_target_unit_idx		  = -1;

	//============================================================
	public enum DrawMode
	{
		NORMAL,
		MOSAIC,
		DIE,
		COLOR,
	};

	//============================================================
	public static void SystemInit()
	{
		// A Monster instance is reused as the player for the shared color animation file.
		m_color_anim = new Monster();
		m_color_anim.Load( "effect/hosei.ssb", true );
		m_shadow_tex = Util.LoadTexture( "etc/kage.png" );
	}

	//============================================================
	public static void SystemTerm()
	{
		m_color_anim.Term();
		m_color_anim = null;

		Util.Destroy( m_shadow_tex );
	}

	//============================================================
	public void SetSize( int x, int y )
	{
		// Sizes are given in units of 8: SetSize(4, 3) stores 32 by 24.
		m_xsize = x * 8;
		m_ysize = y * 8;
	}

	//============================================================
	public bool Load( int no )
	{
		//------------------------------------------------------------
		if( m_color_anim == null )
		{
			// Shared resources are created on first use. Term then frees the previous shadow and
			// materials, so Load can run again on the same object, as ChangeMonster does.
			SystemInit();
		}

		//------------------------------------------------------------
		Term();

		//------------------------------------------------------------
		if( no > 322 )
		{
			// Monster numbers are remapped to asset numbers before loading: numbers above 322
			// shift up by one, 258 uses 257, 271 to 274 use 266 to 269, 312 to 314 use 311, and
			// 320 uses 315. The checks run in sequence on the updated value; example: 323 loads
			// monster/m324.ssb.
			no++;
		}

		if( no == 258 )
		{
			no = 257;
		}

		if( no >= 271 && no <= 274 )
		{
			no -= 5;
		}

		if( no >= 312 && no <= 314 )
		{
			no = 311;
		}

		if( no == 320 )
		{
			no = 315;
		}

		//------------------------------------------------------------
		if( no == 144 || no == 42 || no == 88 || no == 96 || no == 117 || no == 240 )
		{
			m_keep_black = true;
		}

		//------------------------------------------------------------
		m_default_shader = ShaderUtil.Type.SSOBJECT_CLIP;
		string str = string.Format( "monster/m{0:000}.ssb", no );
		Debug.Log( "Load Monster "+ str );
		// m_monster_id stores the remapped number, which SetDepth checks.
		m_monster_id = no;

		if( !Load( str, true ) )
		{
			return false;
		}

		//------------------------------------------------------------
		m_draw_mode = DrawMode.NORMAL;

		SetTextureFilter( FilterMode.Point );

		SetScale( SCALE_X, SCALE_Y );

		m_null_kage		= FindNode( "null_kage" );
		m_null_a		= FindNode( "null_a" );
		m_null_b		= FindNode( "null_b" );
		m_null_c		= FindNode( "null_c" );

		m_null_d		= FindNode( "null_d" );
		// Missing d and e nodes reuse null_b, so later code can read them without null checks.
		if( m_null_d == null ) m_null_d = m_null_b;

		m_null_e		= FindNode( "null_e" );
		if( m_null_e == null ) m_null_e = m_null_b;

		SetPos( 0.0f, 0.0f, 100.0f );

		// A shadow sprite is created only when the animation has a null_kage node, and Draw reads
		// that node whenever the sprite exists.
		if( m_null_kage != null )
		{
			m_shadow_spr = new GS.Sprite( false );
			m_shadow_spr.SetTexture( m_shadow_tex, false );
		}

		//------------------------------------------------------------
		m_mtl_mosaic		= ShaderUtil.CreateMaterial( ShaderUtil.Type.SSOBJECT_MOSAIC );
		m_mtl_die_red		= ShaderUtil.CreateMaterial( ShaderUtil.Type.SSOBJECT_DIE );
		m_mtl_die_blue		= ShaderUtil.CreateMaterial( ShaderUtil.Type.SSOBJECT_DIE );
		m_mtl_color			= ShaderUtil.CreateMaterial( ShaderUtil.Type.SSOBJECT_NORMAL );

		SetPriority( 2610 );

		//------------------------------------------------------------
		m_default_shader = ShaderUtil.Type.SSOBJECT_NORMAL;

		return true;
	}

	//============================================================
	public void SetPos( int x, int y )
	{
		// Integer positions are shifted by the monster's offsets before reaching the base
		// position.
		float px = x + m_offset_x;
		float py = y + m_offset_y;

		base.SetPos( px, py );
	}

	//============================================================
	public void SetShadowAlpha( float alpha )
	{
		if( m_shadow_spr != null )
		{
			m_shadow_spr.SetAlphaf( alpha );
		}
	}

	//============================================================
	public void SetChangeMonster( int change_id, int anim_id )
	{
		m_change_monster_id = change_id;
		m_change_anim_id = anim_id;
	}

	//============================================================
	public override void Term()
	{
		//------------------------------------------------------------
		if( m_shadow_spr != null )
		{
			m_shadow_spr.Term();
			m_shadow_spr = null;
		}

		Util.Destroy( m_mtl_die_red );
		Util.Destroy( m_mtl_die_blue );
		Util.Destroy( m_mtl_mosaic );
		Util.Destroy( m_mtl_color );

		//------------------------------------------------------------
		base.Term();
	}

	//============================================================
	public override void Update()
	{
		base.Update();

		//------------------------------------------------------------
		if( is_end_anim )
		{
			// Once the body animation has ended, only the transformation step runs, and the color
			// counter does not advance that frame.
			ChangeMonster();
			return;
		}

		//------------------------------------------------------------
		m_color_anim_cur_frame++;
		// Value 9 is ColorAnim.DEATH_CHOUTEN, whose end test needs the slowed frame computed in
		// Draw. For DEATH and DEATH_GOLD the shadow fades linearly and the monster hides at the
		// end; every other animation loops by resetting the counter. Example: end frame 40 and
		// frame 10 give shadow alpha 0.75.
		if( m_color_num == 9 )
		{
			// フレームの終了判定はDrawで行う
		}
		else if( m_color_num == (int)ColorAnim.DEATH || m_color_num == (int)ColorAnim.DEATH_GOLD )
		{
			SetShadowAlpha( 1.0f - (float)m_color_anim_cur_frame / (float)m_color_anim_end_frame );

			if( m_color_anim_cur_frame >= m_color_anim_end_frame )
			{
				m_color_anim_cur_frame = 0;
				m_visible = false;
			}
		}
		else if( m_color_anim_cur_frame >= m_color_anim_end_frame )
		{
			m_color_anim_cur_frame = 0;
		}
	}

	//============================================================
	private void ChangeMonster()
	{
		// With no transformation pending, a finished transformation animation is followed once by
		// battle effect 0, and m_changing is cleared.
		if( m_change_monster_id == -1 )
		{
			if( m_changing )
			{
				PlayBattleEff( 0, true );
				m_changing = false;
			}
			return;
		}

		//------------------------------------------------------------
		Load( m_change_monster_id );
		SetPos( GameCore.m_battle._effect.m_position[ 10 ] );
		SetPriority( 2652 );

		PlayBattleEff( m_change_anim_id, true );

		m_change_monster_id = -1;

		m_change_anim_id = -1;
		m_changing = true;
	}

	//============================================================
	public bool IsAnimEnd()
	{
		// Frame 0 marks a finished or reset color animation. It is also 0 straight after
		// PlayColorAnim until the next Update counts up.
		return m_color_anim_cur_frame == 0;
	}

	//============================================================
	public void SetDrawMode( DrawMode mode )
	{
		m_draw_mode = mode;

		//------------------------------------------------------------
		if( mode != DrawMode.NORMAL )
		{
			return;
		}

		// Asking for NORMAL while the tint material is not white switches to COLOR, so a set tint
		// stays visible; PlayColorAnim resets the tint to white.
		Color col = m_mtl_color.color;
		if( col.r != 1f || col.g != 1f || col.b != 1f )
		{
			m_draw_mode = DrawMode.COLOR;
		}
	}

	//============================================================
	public void SetMosaicParam( float val )
	{
		m_mtl_mosaic.SetFloat( "_Rate", val );
	}

	//============================================================
	public void SetColor( Color color )
	{
		if( m_mtl_color != null )
		{
			m_mtl_color.color = color;
		}
	}

	//============================================================
	public void SetColor( int r, int g, int b )
	{
		if( m_mtl_color != null )
		{
			m_mtl_color.color = new Color( r / 255f, g / 255f, b / 255f );
		}
	}

	//============================================================
	public override void Draw()
	{
		if( !m_visible )
		{
			return;
		}

		//------------------------------------------------------------
		if( m_shadow_spr != null )
		{
			// The shadow sits at the monster position plus the shadow node offset, scaled by both
			// scales, one priority step below the monster so it draws underneath.
			Vector3 pos = m_pos + m_null_kage.m_pos;
			Vector3 scl = Vector3.Scale( m_scl, m_null_kage.m_scl );

			m_shadow_spr.SetScale( scl.x, scl.y );
			m_shadow_spr.SetPriority( m_priority - 1 );
			m_shadow_spr.Draw3D( pos );
		}

		//------------------------------------------------------------
		switch( m_draw_mode )
		{
		case DrawMode.NORMAL:
			//------------------------------------------------------------
			if( m_color_num == 0 )
			{
				base.Draw();
				return;
			}

			// The shared color animation is set to this monster's frame right before its material
			// is read, so monsters on different frames can share one object.
			int cnt = m_color_anim_cur_frame;

			if( m_color_num == (int)ColorAnim.DEATH_CHOUTEN )
			{
				// DEATH_CHOUTEN runs at two-thirds speed: frame 30 samples 20. The shadow fades
				// with the slowed frame, and the monster hides once that frame reaches the end
				// frame.
				cnt = m_color_anim_cur_frame * 2 / 3;
				m_color_anim.SetCurFrame( cnt );

				SetShadowAlpha( 1.0f - (float)cnt / (float)m_color_anim_end_frame );

				if( cnt >= m_color_anim_end_frame )
				{
					m_color_anim_cur_frame = 0;
					m_visible = false;
					return;
				}
			}
			else
			{
				m_color_anim.SetCurFrame( m_color_anim_cur_frame );
			}

			Material mat = m_color_anim.GetMaterial();
			if( mat != null )
			{
				// The sampled vertex color is copied into the shared material's color before this
				// monster is drawn with it.
				mat.color = m_color_anim.GetVertexColor();
				DrawWithMaterail( mat );
				return;
			}
			break;

		case DrawMode.MOSAIC:
			DrawWithMaterail( m_mtl_mosaic );
			break;

		case DrawMode.DIE:
			Material temp_mat = ( m_die_opt == 0 ) ? m_mtl_die_red : m_mtl_die_blue;
			DrawWithMaterail2( temp_mat, m_is_boss );
			break;

		case DrawMode.COLOR:
			DrawWithMaterail( m_mtl_color );
			break;
		}
	}

	//============================================================
	public void PlayColorAnim( ColorAnim col )
	{
		PlayColorAnim( (int)col );
	}

	//============================================================
	public void PlayColorAnim( int no )
	{
		// Every call resets the tint to white. Only numbers above 0 start an animation and reset
		// the counters; 0 just records no animation and leaves the frame fields as they were.
		// Either way the monster is made visible.
		SetColor( Color.white );

		if( no > 0 )
		{
			m_color_anim.Play( no - 1 );
			m_color_anim_cur_frame	= 0;
			m_color_anim_end_frame	= m_color_anim.GetEndFrame();
		}

		m_color_num = no;

		m_visible = true;
	}

	//============================================================
	public void StopColorAnim()
	{
		m_color_num = 0;
		m_palete_chnage = false;
	}

	//============================================================
	public override void SetDepth( float depth )
	{
		if( m_monster_id == 275 || m_monster_id == 276 )
		{
			SetDepth2( depth );
		}
		else
		{
			base.SetDepth( depth );
		}
	}
}
