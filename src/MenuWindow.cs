/*
 * Groups menu objects under one GameObject and forwards Update, Draw, position updates and
 * visibility to each of them in list order. Items come from analysing the GameObject hierarchy,
 * from a caller's list, or from AddMenuObject, which also reparents them under the window. Lookups
 * by name, index or type read the same list. Release frees every item, destroys child materials
 * and the window GameObject, then clears the list and nulls m_obj so a repeated call, such as from
 * the finalizer, has nothing left to free.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 窓クラス
/// </summary>
public class MenuWindow : MenuObjectBase
{
	// タイプ
	public const MENU_OBJECT_TYPE TYPE = MENU_OBJECT_TYPE.WINDOW;

	protected List<MenuObjectBase> m_itemList;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="obj"> 窓のオブジェクト</param>
	public MenuWindow( GameObject obj )
	{
		m_type = MENU_OBJECT_TYPE.WINDOW;
		m_itemList = new List<MenuObjectBase>();
		m_obj = obj;

		// アイテムのセット
		foreach( Transform htr in m_obj.GetComponentsInChildren<Transform>() )
		{
			// GetComponentsInChildren also returns the root's own Transform, so the window object
			// itself is analysed and added alongside every descendant.
			var item = MenuManager.MenuObjectAnalysis( htr.gameObject );
			m_itemList.Add( item );
		}
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="name"> 空の窓の名前</param>
	public MenuWindow( string name )
	{
		m_type = MENU_OBJECT_TYPE.WINDOW;
		m_itemList = new List<MenuObjectBase>();
		m_obj = new GameObject();
		m_obj.name = name;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="obj"> 窓のオブジェクト</param>
	/// <param name="itemList"> 窓のリスト</param>
	public MenuWindow( GameObject obj, List<MenuObjectBase> itemList )
	{
		m_type = MENU_OBJECT_TYPE.WINDOW;
		// The caller's list is stored by reference, so later changes to it by either side are
		// shared.
		m_itemList = itemList;
		m_obj = obj;
	}

	public int itemNum
	{
		get { return m_itemList.Count; }
	}

	public override void Release()
	{
		if( m_itemList != null )
		{
			foreach( var item in m_itemList )
			{
				if( item == null )
				{
					continue;
				}
				item.Release();
			}
			m_itemList.Clear();
		}

		if( m_obj != null )
		{
			// Enumerating the Transform returned here visits its direct children, so only their
			// MeshRenderer materials are destroyed, immediately rather than at frame end.
			foreach( Transform htr in m_obj.GetComponentInChildren<Transform>() )
			{	// 持っている描画クラスの破棄
				var htrObj = htr.gameObject;
				var mr = htrObj.GetComponent<MeshRenderer>();
				if( mr != null )
				{
					Object.DestroyImmediate( mr.material );
				}
			}
			// Destroy is deferred to the end of the frame; clearing m_obj stops a second Release
			// from destroying again.
			Object.Destroy( m_obj );
			m_obj = null;
		}
	}

	~MenuWindow()
	{
		Release();
	}

	public override void Update()
	{
		foreach( var item in m_itemList )
		{
			if( item == null )
			{
				continue;
			}
			item.Update();
		}
	}
	public override void Draw()
	{
		foreach( var item in m_itemList )
		{
			if( item == null )
			{
				continue;
			}
			item.Draw();
		}
	}

	/// <summary>
	/// 各ボタンの座標を更新
	/// </summary>
	public override void PositionUpdateFunc()
	{
		if( m_itemList == null )
		{
			return;
		}

		for( int i = 0; i < m_itemList.Count; ++i )
		{
			m_itemList[ i ].PositionUpdateFunc();
		}
	}

	/// <summary>
	/// 表示/非表示セット
	/// </summary>
	/// <param name="isVisible"> 表示/非表示フラグ（trueで表示）</param>
	public override void SetVisible( bool isVisible )
	{
		for( int i = 0; i < m_itemList.Count; ++i )
		{
			m_itemList[ i ].SetVisible( isVisible );
		}
	}

	/// <summary>
	/// メニューオブジェクトを名前で取得
	/// </summary>
	/// <param name="objName"> オブジェクト名</param>
	public MenuObjectBase GetMenuObject( string objName )
	{
		foreach( var item in m_itemList )
		{
			if( item == null )
			{
				continue;
			}
			// The first match wins, so with duplicate names later items cannot be reached by name.
			if( item.name == objName )
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// メニューオブジェクトを名前で取得
	/// </summary>
	/// <typeparam name="T"> 取得するクラス型</typeparam>
	/// <param name="objName"> オブジェクト名</param>
	public T GetMenuObject<T>( string objName ) where T : MenuObjectBase
	{
		// A found item of another type throws InvalidCastException; a missing name gives null.
		return ( T )GetMenuObject( objName );
	}

	/// <summary>
	/// メニューオブジェクトを名前で取得
	/// </summary>
	/// <typeparam name="T"> 取得するクラス型</typeparam>
	/// <param name="index"> オブジェクトの要素番号</param>
	public T GetMenuObject<T>( int index ) where T : MenuObjectBase
	{
		return ( T )m_itemList[ index ];
	}

	/// <summary>
	/// 型の等しいメニューオブジェクトを取得
	/// </summary>
	/// <typeparam name="T"> 取得するクラス型</typeparam>
	public T[] GetMenuObjects<T>() where T : MenuObjectBase
	{
		List<T> list = new List<T>();
		foreach( var item in m_itemList )
		{
			if( item == null )
			{
				continue;
			}
			if( item is T )
			{
				list.Add( ( T )item );
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// メニューオブジェクトを追加
	/// </summary>
	public void AddMenuObject( MenuObjectBase menuObj )
	{
		// Reparenting makes the item's GameObject follow the window's transform and be destroyed
		// with it when the window GameObject is destroyed.
		menuObj.objBody.transform.parent = m_obj.transform;
		m_itemList.Add( menuObj );
	}
	/// <summary>
	/// メニューオブジェクトを削除
	/// </summary>
	/// <param name="objName"> メニューオブジェクトの名称</param>
	public void RemoveMenuObject( string objName )
	{
		var menu = GetMenuObject<MenuObject>( objName );
		RemoveMenuObject( menu );
	}

	/// <summary>
	/// メニューオブジェクトを削除
	/// </summary>
	/// <param name="menuObj"> メニューオブジェクト</param>
	public void RemoveMenuObject( MenuObjectBase menuObj )
	{
		if( menuObj == null )
		{
			return;
		}
		// Detaching first keeps the item's GameObject from going down with the window; it is also
		// dropped from the list before its own Release runs.
		menuObj.objBody.transform.parent = null;
		m_itemList.Remove( menuObj );
		menuObj.Release();
	}
}
