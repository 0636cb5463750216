/*
 * Extends MenuBase with index-based accessors and setters for typed menu objects, and builds a
 * menu window from a prefab under ui/fbx plus an int table with one row per child object.
 * InitFromParam turns each row into NamingData, hands it with its child to
 * MenuManager.MenuObjectAnalysis, collects the results into the window's object list, and gathers
 * objects flagged for touch into the parallel arrays m_touchList and m_touchListObj. The setters
 * fetch the object at an index as the needed type and forward one value to it.
 */
using UnityEngine;
// メニュー　拡張基底クラス

public abstract class MenuBaseEx : MenuBase {

    /// <summary>
    /// Bit masks tested against column 2 of each prm row, each in its own hex digit, so a flags
    /// word of 0x10010 means center plus touch.
    /// </summary>
    private const int c_SHADOW = 1 << 20;	// 型番のbit
    private const int c_CENTER = 1 << 16;	// 型番のbit
    private const int c_RIGHT = 1 << 12;	// 型番のbit
    private const int c_VALUE = 1 << 8;	// 型番のbit
    private const int c_TOUCH = 1 << 4;	// 型番のbit
    private const int c_BOUND = 1 << 0;	// 型番のbit

	public int m_select;
	/// <summary>
	/// Names of the children flagged for touch, index-aligned with m_touchListObj; InitFromParam
	/// replaces both arrays on every call.
	/// </summary>
	public string[] m_touchList;
	public MenuObject[] m_touchListObj;
	
	public MenuBaseEx(MENU_ID type) : base(type){
		
	}
	
//--------------------------
// 拡張メソッド
	public MenuObjectFont GetObjFont(int idx){
		return(GetMenuObject<MenuObjectFont>(idx));
	}

	public MenuObjectCharacter GetObjChara(int idx){
		return(GetMenuObject<MenuObjectCharacter>(idx));
	}
	
	public MenuObjectTexture GetObjTexture(int idx){
		return(GetMenuObject<MenuObjectTexture>(idx));
	}

	public MenuObjectButton GetObjButton(int idx){
		return(GetMenuObject<MenuObjectButton>(idx));
	}

	public void SetMsgId(int idx, int msg_id){
		MenuObjectFont f = GetObjFont(idx);
		f.SetMenuListMsgId(msg_id);
	}

	public void SetOptId(int idx, int opt_id){
		MenuObjectFont f = GetObjFont(idx);
		f.SetStatusOptionId(opt_id);
	}

	public void SetChara(int idx, int chara_id){
		MenuObjectCharacter c = GetObjChara(idx);
		c.SetCharacterId(chara_id,true);
	}
	
	public void SetParty(int idx, int chara_id){
		MenuObjectCharacter c = GetObjChara(idx);
		c.SetPartyNumber(chara_id);
	}
	
	public void SetTexture(int idx, string name){
		MenuObjectTexture t = GetObjTexture( idx );
		t.ChangeTexture(name, false);
	}

//--------------------------
// からのオブジェクトを生成
	public void InitFromParam (string name, int[,] prm ) {
		GameObject prefab = (GameObject)Object.Instantiate(Resources.Load("ui/fbx/"+name));
		System.Collections.Generic.List<MenuObjectBase> m_menuObjectList;
		m_menuObjectList = new System.Collections.Generic.List<MenuObjectBase>();

		var nms = new System.Collections.Generic.List<string>();
		var objs = new System.Collections.Generic.List<MenuObject>();
		
		int idx = 0;
		// Enumerating a Transform visits its direct children, so row idx describes the idx-th
		// child.
		foreach( Transform go in prefab.transform.GetComponentInChildren<Transform>(true) ) {
			var flags = prm[idx, 2];
			NamingData data = new NamingData ();
			data.type = (NamingType)prm[ idx, 0 ];
			data.serialNumber = prm[ idx, 4 ];			
            data.isShadow = ((flags & c_SHADOW) != 0);
            if ((flags & c_CENTER) != 0) {
                data.point = BasePointType.CENTER;
            }
            // Tested after CENTER, so a row with both bits ends up RIGHT.
            if ((flags & c_RIGHT) != 0) {
                data.point = BasePointType.RIGHT;
            }
            data.data1 = prm[idx, 1];
            // With the VALUE bit, column 3 is never read: text types get 10000 in data2, all other
            // types get 10000 in data1, replacing column 1.
            if ((flags & c_VALUE) != 0) {
                if (data.type == NamingType.MENU_LIST_TEXT
                    || data.type == NamingType.STATUS_TEXT)
                {
                    data.data2 = 10000;
                }
                else {
                    data.data1 = 10000;
                }
			} else {
				data.data2 = prm[idx,3];
				//変数が必要なかったので初期化で設定
				if( data.type == NamingType.MENU_LIST_TEXT )
				{
					data.text = data.GetMenuListText();
				}
				else if( data.type == NamingType.STATUS_TEXT )
				{
					data.text = data.GetStatusText();
				}else if( data.type == NamingType.CHARACTER) {
					// Column 1 is a 1-based party slot here, turned into a character id through
					// the 0-based lookup.
					data.data1 = MenuManager.GetPartyCharaId(data.data1-1);
				}else if( data.type == NamingType.TEXTURE || data.type == NamingType.BUTTON) {
					// Takes data1 characters after the first four of the child name, e.g. a child
					// named pic_abcd with data1 4 gives abcd; the name must be at least 4 + data1
					// long.
					data.text = go.name.Substring(4, data.data1);
				}
			}
			Debug.Log(go.name + " : "+data.text);
			MenuObjectBase re = MenuManager.MenuObjectAnalysis(go.gameObject, data);

            // 新規作製タッチリスト
            if( ( flags & c_TOUCH ) != 0 && ( re is MenuObject ) ) {
                var mobj = ( MenuObject )re;
                mobj.RegisterTouchList( true, 0);
                objs.Add( mobj );
                nms.Add(go.name);
            }

            m_menuObjectList.Add(re);
			idx++;
		}
        // 疑似タッチリスト宣言
        m_touchList = nms.ToArray();
        m_touchListObj = objs.ToArray();
        nms = null;
        objs = null;

        // The window is built from the instantiated prefab and the collected list, stored in
        // m_menuWindow and registered with the menu manager in one step.
        m_menuManager.AddMenuObject( m_menuWindow = new MenuWindow(prefab , m_menuObjectList));
	}
}
