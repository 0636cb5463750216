/*
 * Loads a menu heading image into a texture object, choosing the image by heading id and by the
 * player's language. It can also move the object to a fixed left or centered position.
 */
using UnityEngine;

public class MenuSign {

	//メニュー見出し
	public enum SIGN_ID{
	     STATUS = 0,	//メニュー見出し画像：能力値
	       EQUIP ,		//メニュー見出し画像：装備
	        ART ,		//メニュー見出し画像：術
	         TEC ,		//メニュー見出し画像：技
	        ITEM ,		//メニュー見出し画像：道具
	        SAVE ,		//メニュー見出し画像：セーブ
	        LOAD , 		//メニュー見出し画像：ロード
	      OPTION ,		//メニュー見出し画像：環境設定
	     SETTING ,		//メニュー見出し画像：設定
	    SCENARIO ,		//メニュー見出し画像：ｱﾗｽｼﾞ
	   SHOP_ITEM ,		//メニュー見出し画像：アイテム屋
		     BUY ,		//メニュー見出し画像：購入
    	    SELL ,		//メニュー見出し画像：売却
    	SHOP_TEC ,		//メニュー見出し画像：技屋
    	    SEAL ,		//メニュー見出し画像：封印
    	WAREHOUSE ,		//メニュー見出し画像：倉庫
    	HANDOVER ,		//メニュー見出し画像：引き継ぎ
    	MODE_SELECT ,	//メニュー見出し画像：操作モード選択

    	CONFIG ,		//メニュー見出し画像：コンフィグ

    	EXPLAIN ,		//メニュー見出し画像：説明
    	CONNECT ,		//メニュー見出し画像：通信コード
	};

	/// <summary>
	/// Paths used for language 0. OPTION (7) and CONFIG (18) use the same image.
	/// </summary>
	string[]	m_signJpTexturePathList = new string[]{
		"menu/mds/mds_nouryoku.png",		// 0
		"menu/mds/mds_soubi.png",			// 1
		"menu/mds/mds_jutu.png",			// 2
		"menu/mds/mds_waza.png",			// 3
		"menu/mds/mds_item.png",			// 4
		"menu/mds/mds_save.png",			// 5
		"menu/mds/mds_load.png",			// 6
		"menu/mds/mds_kankyo.png",			// 7
		"menu/mds/mds_setting.png",			// 8
		"menu/mds/mds_arasuji.png",			// 9
		"menu/mds/mds_itemshop.png",		// 10
		"menu/mds/mds_kau.png",				// 11
		"menu/mds/mds_uru.png",				// 12
		"menu/mds/mds_jutushop.png",		// 13
		"menu/mds/mds_fuin.png",			// 14
		"menu/mds/mds_souko.png",			// 15
		"menu/mds/mds_hikitugi.png",		// 16
		"menu/mds/mds_modesel.png",			// 17
		"menu/mds/mds_kankyo.png",			// 18
		"menu/mds/mds_setumei.png",			// 19
		"menu/mds/mds_tsusin.png"			// 20
	};

	/// <summary>
	/// Paths used for language 1, one per SIGN_ID, in the same order as the list above.
	/// </summary>
	string[]	m_signEnTexturePathList = new string[]{
		"menu/mds_en/mds_nouryoku.png",		// 0
		"menu/mds_en/mds_soubi.png",		// 1
		"menu/mds_en/mds_jutu.png",			// 2
		"menu/mds_en/mds_waza.png",			// 3
		"menu/mds_en/mds_item.png",			// 4
		"menu/mds_en/mds_save.png",			// 5
		"menu/mds_en/mds_load.png",			// 6
		"menu/mds_en/mds_kankyo.png",		// 7
		"menu/mds_en/mds_setting.png",		// 8
		"menu/mds_en/mds_arasuji.png",		// 9
		"menu/mds_en/mds_itemshop.png",		// 10
		"menu/mds_en/mds_kau.png",			// 11
		"menu/mds_en/mds_uru.png",			// 12
		"menu/mds_en/mds_jutushop.png",		// 13
		"menu/mds_en/mds_fuin.png",			// 14
		"menu/mds_en/mds_souko.png",		// 15
		"menu/mds_en/mds_hikitugi.png",		// 16
		"menu/mds_en/mds_modesel.png",		// 17
		"menu/mds_en/mds_kankyo.png",		// 18
		"menu/mds_en/mds_setumei.png",		// 19
		"menu/mds_en/mds_tsusin.png"		// 20
	};

	//文字表示既定位置
	public enum Point{
		LEFT	= 0,
		CENTER	= 1,
		/// <summary>
		/// Leaves the object's position as it is.
		/// </summary>
		NO_CANGE,
	}

	public MenuSign(){
	}

	public void SetSignTexture( MenuObjectTexture obj, SIGN_ID signId, Point point = Point.NO_CANGE ){
		// A null object is ignored. Language values other than 0 and 1 match no case, so filePath
		// is not taken from either list.
		if( obj == null ){
			return;
		}

		string	filePath = string.Empty;

		switch( GameCore.m_userProfile.language ){
			case 0 :
				filePath = m_signJpTexturePathList[ (int)signId ];
				break;
			case 1 :
				filePath = m_signEnTexturePathList[ (int)signId ];
				break;
		}
		
		obj.ChangeTexture( filePath );

		// LEFT and CENTER use the same y and z and differ only in x.
		if( point != Point.NO_CANGE ){
			switch( point ){
				case Point.LEFT :
					obj.position = new Vector3( -247.8571f ,219.9032f ,-0.7619979f );
					break;
				case Point.CENTER :
					obj.position = new Vector3( 0f ,219.9032f ,-0.7619979f );
					break;
			}
		}
	}

}
