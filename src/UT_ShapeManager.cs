/*
 * Keeps a static list of labelled rectangles that persists across frames until removed, and draws
 * every entry as a GUI.Box on each Update, which therefore has to run during Unity's OnGUI pass.
 * Positions are stored as floats and truncated to int when drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiShapeDraw
{
    static List< ShapeData > m_ShapeList = new List< ShapeData >( );

    #region "Draw"

    // 初期化
    public static void Initialize()
    {
        m_ShapeList.Clear( );
    }

    // 開放処理
    public static void Release()
    {
    }

    // 更新
    public static void Update( )
    {
		for( int i = 0; i < m_ShapeList.Count; i++ ){
			int x = (int)m_ShapeList[i].x;
			int y = (int)m_ShapeList[i].y;
			int w = (int)m_ShapeList[i].w;
			int h = (int)m_ShapeList[i].h;
			GUI.Box( new Rect( x, y, w, h ), m_ShapeList[i].Text );
		}
    }
    #endregion

    #region "Public"

	//	十字力X座標、y座標に描く
	public static void AddPoint( int x, int y ){
		// Centres a 12x12 box on the point: x = 100 gives a box from 94 to 106.
		AddRect( x - 6, y - 6, 12, 12 );
	}

	//	離れた場所から見えるようにしたいときに使う予定
    public static void AddLineV( int x, int y, int h)
    {
		AddRect( x - 6, y, 12, h );
    }

	//	離れた場所から見えるようにしたいときに使う予定
	public static void AddLineH( int x, int y, int w ){
		AddRect( x, y - 6, w, 12 );
	}

	// 四角を描く
	public static void AddRect( int x, int y, int w, int h, string Text = "" ){
		ShapeData data = new ShapeData();
		data.x = x;
		data.y = y;
		data.w = w;
		data.h = h;
		data.Text = Text;
		m_ShapeList.Add( data );
	}

	public static void AddRect( Rect rect, string Text = "" ){
		ShapeData data = new ShapeData();
		data.x = rect.x;
		data.y = rect.y;
		data.w = rect.width;
		data.h = rect.height;
		data.Text = Text;
		m_ShapeList.Add( data );
	}

	public static void RemoveRect( string Text ){
		for( int i = 0; i < m_ShapeList.Count; i++ ){
			if( m_ShapeList[i].Text == Text ){
				m_ShapeList.RemoveAt( i );
				// Stepping back re-checks the index the next entry shifted into, so adjacent
				// matches are all removed.
				--i;
			}
		}
	}

	public static void RemoveRectAll( ){
		m_ShapeList.Clear( );
	}

    #endregion
}

public class ShapeData
{
	public float x;
	public float y;
	public float w;
	public float h;
	public string Text;
}
