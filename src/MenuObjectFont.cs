/*
 * Holds a text label described by NamingData and draws it with GS.DrawStringMenu at the rect edge
 * chosen by the base point. The text is either set directly or generated by NamingData, from a
 * menu list sheet and message id or from a status type and id. The status setters also recolour
 * the label from player values. PositionUpdateFunc derives a shrink-only font scale from the
 * height, and drawing uses that scale.
 */
using UnityEngine;

public class MenuObjectFont : MenuObject
{
	protected NamingData m_namingData;
	protected Color m_color;
	protected float m_fontScale;

	protected GS.FontEffect m_fontEffect = GS.FontEffect.SHADOW;

	public const int BLACK = 0;
	public const int WHITE = 1;
	public const int GRAY = 2;
	public const int RED = 3;
	public const int GREEN = 4;
	public const int BLUE = 5;
	public const int YELLOW = 6;
	public const int LIGHT_BLUE = 7;
	// SetColor(int) の色番号（ORANGE は SetColor が知らない番号）
	public enum COLOR
	{
		ORANGE = 8
	}
	public static class TextColorType
	{
		public const int GRAY = MenuObjectFont.GRAY;
	}

	public const MENU_OBJECT_TYPE TYPE = MENU_OBJECT_TYPE.FONT;

	public float fontScale{ get{ return m_fontScale; } }

	public MenuObjectFont( NamingData namingData, GameObject obj ) : base( obj )
	{
		m_type = MENU_OBJECT_TYPE.FONT;
		m_namingData = namingData;
		m_color = new Color ( 0.0f, 0.0f, 0.0f, 1.0f );
		m_fontScale = 1.0f;
		PositionUpdateFunc ();
	}


	/// <summary>
	/// The default rect is a 30 by 30 square centred on the origin.
	/// </summary>
	public MenuObjectFont( string objName, string text = "" ) : this( objName, new Rect ( -15.0f, -15.0f, 30.0f, 30.0f ), text ){}
	public MenuObjectFont(string objName, Rect rect, string text = "" ){
		m_type = MENU_OBJECT_TYPE.FONT;

		//自分自身にくっつける
		m_obj = new GameObject ();
		m_obj.name = objName;

		//メニューオブジェクト情報
		position = rect.position;
		m_rect = rect;
		m_color = new Color32 ( 0, 0, 0, 255 );

		m_orgHeight = rect.height;
		m_orgWidth = rect.width;

		//表示データを新しく作る
		m_namingData = new NamingData ();
		m_namingData.text = text;
		PositionUpdateFunc ();
	}

	public override void Update (){}
	public override void Draw (){
		if( !m_isVisible ){ return; }

		float x, y;
		x = y = 0.0f;

		// Horizontal anchor: the right edge for right alignments, worldPosition.x for centre, and
		// the left edge otherwise; the y anchor is always the top edge.
		if( m_namingData.point == BasePointType.RIGHT ||
			m_namingData.point == BasePointType.TRADE_RIGIT )
		{
			x = m_rect.xMax;
		}	else if( m_namingData.point == BasePointType.CENTER )	{
			x = worldPosition.x; 
		}	else	{
			x = m_rect.xMin;
		}
		y = m_rect.yMax;
		// Converts centred, y-up coordinates to the draw call's: x moves right by 480, and y is
		// flipped and moved down by 270. Example: xMin -100 and yMax 50 give (380, 220).
		x += 480.0f;
		y = -y + 270.0f;

		GS.DrawStringMenu( m_namingData.text, (int)x, (int)y, 0, m_color, m_fontEffect, (int)m_namingData.point, 3, m_fontScale );
	}

	public override void PositionUpdateFunc (){
		m_fontScale = 1.0f;
		// The scale only shrinks: height 20 with a 32-point font gives 0.625, while height 40
		// stays at 1.0.
		float scale = height / GS.m_font[ GS.m_font_id ].fontSize;
		if( scale < 1.0f ){ m_fontScale = scale; }
		base.PositionUpdateFunc ();
	}

	public string GetText(){ return m_namingData.text; }
	public void SetText( string text ){ m_namingData.text = text; }
	public void SetColor( float r, float g, float b ){
		float a = m_color.a;
		m_color = new Color ( r, g, b, a );
	}
	public void SetColor32( byte r, byte g, byte b ){
		// Color32's alpha of 255 is overwritten with the old alpha, so recolouring keeps any fade
		// set by SetAlpha.
		float a = m_color.a;
		m_color = new Color32 ( r,g,b,255 );
		m_color.a = a;
	}
	public void SetColor( int colorId ){
		// Ids outside 0 to 7 leave the colour unchanged.
		switch( colorId )
		{
		case BLACK:
			SetColor32( 0,0,0 );
			break;
		case WHITE:
			SetColor32( 255,255,255 );
			break;
		case GRAY:
			SetColor32( 127,127,127 );
			break;
		case RED:
			SetColor32( 255,0,0 );
			break;
		case GREEN:
			SetColor32( 0,255,0 );
			break;
		case BLUE:
			SetColor32( 0,0,255 );
			break;
		case YELLOW:
			SetColor32( 255,255,0 );
			break;
		case LIGHT_BLUE:
			SetColor32( 93,227,247 );
			break;
		}
	}
	public void SetAlpha( float a ){ m_color.a = a; }
	//文字の影
	public void SetFontEffect( GS.FontEffect effect ){ m_fontEffect = effect; }

	public void SetMenuListText( MenuSheetType sheet, int msgId )
	{
		m_namingData.type = NamingType.MENU_LIST_TEXT;
		m_namingData.data1 = (int)sheet;
		m_namingData.data2 = msgId;
		// The text is regenerated at once, so a later change of sheet or id needs one of these
		// setters to take effect.
		m_namingData.text = m_namingData.GetMenuListText();
	}
	public void SetMenuListMsgId( int msgId )
	{
		// Changing only the message id works after SetMenuListText; otherwise it logs a warning
		// and changes nothing.
		if( m_namingData.type != NamingType.MENU_LIST_TEXT )
		{
			Debug.LogWarning ( "メニューリストタイプじゃないものをID変えようとした" );
			return;
		}
		m_namingData.data2 = msgId;
		m_namingData.text = m_namingData.GetMenuListText();
	}
	public void SetStatusText( MenuStatusType statusType, int staId = 10000 )
	{
		m_namingData.type = NamingType.STATUS_TEXT;
		m_namingData.data1 = (int)statusType;
		// data2 also serves as the player index that StatusColor reads for coloured types.
		m_namingData.data2 = staId;
		m_namingData.text = m_namingData.GetStatusText();
		StatusColor ();
	}
	public void SetStatusType( MenuStatusType statusType )
	{
		if( m_namingData.type != NamingType.STATUS_TEXT )
		{
			Debug.LogWarning ( "ステータスタイプじゃないものをID変えようとした" );
			return;
		}
		m_namingData.data1 = (int)statusType;
		m_namingData.text = m_namingData.GetStatusText();
		StatusColor ();
	}
	public void SetStatusOptionId( int optionId )
	{
		if( m_namingData.type != NamingType.STATUS_TEXT )
		{
			Debug.LogWarning ( "ステータスタイプじゃないものをID変えようとした" );
			return;
		}
		m_namingData.data2 = optionId;
		m_namingData.text = m_namingData.GetStatusText();
		StatusColor ();
	}

	public void SetNamingData( NamingData namingData ){ m_namingData = namingData; }
	public void SetBasePoint( BasePointType point ){ m_namingData.point = point; }

	public void CopyFont( MenuObjectFont font ){
		// Copies geometry, text and base point into the given font; the target keeps its own
		// colour, effect and naming type.
		font.m_orgHeight = m_orgHeight;
		font.m_orgWidth = m_orgWidth;
		font.m_rect = m_rect;
		font.position = position;
		font.scale = scale;
		font.SetText ( m_namingData.text );
		font.m_namingData.point = m_namingData.point;
	}

	protected void StatusColor( )
	{
		if( m_namingData.type == NamingType.STATUS_TEXT )
		{
			// Only these status types change colour; any other type leaves the current colour.
			MenuStatusType[] colorSta = new MenuStatusType[]{ 
				MenuStatusType.LP,MenuStatusType.WAZA,MenuStatusType.JUTSU,
				MenuStatusType.UDE,MenuStatusType.KIYO,MenuStatusType.MARYO,
				MenuStatusType.SPEED,MenuStatusType.TAIRYO,MenuStatusType.WILL,
				MenuStatusType.CHARM
			}; 
			bool isStaColor = false;
			for( int i = 0; i < colorSta.Length; i++ ){
				if( m_namingData.data1 == (int)colorSta[i] ){
					isStaColor = true;
					break;
				}
			}
			if( !isStaColor ){ return; }
			int charaId = m_namingData.data2;
			if( m_namingData.data1 == (int)MenuStatusType.LP ||
			    m_namingData.data1 ==  (int)MenuStatusType.WAZA ||
			    m_namingData.data1 == (int)MenuStatusType.JUTSU )
			{
				//ポイント系
				int nowValue = 0;
				int maxValue = 0;
				if( m_namingData.data1 == (int)MenuStatusType.LP )
				{
					nowValue = GameCore.m_playerWork[charaId]._lp;
					maxValue = GameCore.m_playerWork[charaId]._lp_max;
				}
				if( m_namingData.data1 == (int)MenuStatusType.WAZA )
				{
					nowValue = GameCore.m_playerWork[charaId]._waza_p;
					maxValue = GameCore.m_playerWork[charaId]._waza_p_max;
				}
				if( m_namingData.data1 == (int)MenuStatusType.JUTSU )
				{
					nowValue = GameCore.m_playerWork[charaId]._jyutu_p;
					maxValue = GameCore.m_playerWork[charaId]._jyutu_p_max;
				}
				// Points use the current-to-max percentage, truncated: 120/120 is black, 40/120
				// (33) is blue, and 30/120 (25) is red. A max of 0 counts as 100 and shows black.
				int persent = 100;
				if( maxValue > 0 )
				{
					persent = (int)( 1.0f * nowValue / maxValue * 100.0f );
				}
				if( persent == 100 )
				{
					SetColor( MenuObjectFont.BLACK );
				}else if( persent > 25 ){
					SetColor( MenuObjectFont.BLUE );
				}else{
					SetColor( MenuObjectFont.RED );
				}
			}else{
				// The equipment benefit recolours only when positive: below 1 is red, 1 or more is
				// black, and 0 or less keeps the previous colour.
				float value = MenuManager.GetCharaStatusEquipBenefit( charaId, (MenuStatusType)m_namingData.data1 );
				//ステータス系
				if( value > 0.0f )
				{
					if( value < 1.0f )
					{
						//%下げ
						SetColor( MenuObjectFont.RED );
					}else{
						//%上げ
						SetColor( MenuObjectFont.BLACK );
					}
				}
			}
		}
	}

	public float GetFontWidth()
	{
		Font font = GS.m_font[ GS.m_font_id ];
		float scale = 1.0f;
		// Uses the same shrink-only scale as PositionUpdateFunc, but computes it fresh from the
		// current height.
		float orgScale = height / font.fontSize;
		if( orgScale < 1.0f )
		{
			scale = orgScale;
		}
		string [] text = m_namingData.text.Split ( '\n' );
		float maxWidth = 0.0f;
		for( int i = 0; i < text.Length; i++ )
		{
			float width = 0.0f;
			for( int j = 0; j < text[i].Length; j++ )
			{
				CharacterInfo info;
				font.GetCharacterInfo ( text[i][j], out info );
				// Each character adds its glyph width minus one, and the widest line is returned
				// rather than the total. Example: a line of glyphs 10 and 12 wide measures 20.
				width += ( info.width - 1 );
			}
			if( width > maxWidth )
			{
				maxWidth = width;
			}
		}
		maxWidth *= scale;
		return maxWidth;
	}
}
