/*
 * Reads shop and studio tables from two binary files into one shared instance and exposes them
 * through static properties. Load must run before any property is read, because every property
 * dereferences ms_instance. Calling Load again keeps the first instance.
 */
using System.Text;

//ショップデータクラス
internal class ShopData
{
	//フィールド
	private const string SHOP_DATA_FILE = "Shop.bin";			//ショップデータファイル
	private const string STUDIO_DATA_FILE = "Studio.bin";		//修行場データファイル

	private ItemShopData[] m_itemShopData;						//道具屋データ
	private ArtsShopData[] m_artsShopData;						//技屋データ
	private ArtsProductData[] m_artsProductData;				//技屋商品データ
	private ItemStudioData[] m_itemStudioData;					//アイテム修行場データ

	/// <summary>
	/// Stays 1 until selectShopId is set.
	/// </summary>
	private int m_selectShopId = 1;								//入店時のショップ


	//コンストラクタ
	private ShopData()
	{
		// Each table starts with a 32-bit entry count, and records are read field by field. The
		// read order here must therefore match the file layout exactly.
		uint count;

		//=============================================================
		//ショップデータの読み込み
		//=============================================================
		ChunkFile chunkFile = new ChunkFile( Util.fopen( SHOP_DATA_FILE ) );

		//道具屋データ
		count = chunkFile.ReadUInt32();
		m_itemShopData = new ItemShopData[count];
		for( int i=0; i<m_itemShopData.Length; i++ ){
			// Each record is one id byte followed by ten 16-bit product ids.
			m_itemShopData[i].id = chunkFile.ReadByte();
			m_itemShopData[i].product = new ushort[10];
			for( int j=0; j<m_itemShopData[i].product.Length; j++ ){
				m_itemShopData[i].product[j] = chunkFile.ReadUInt16();
			}
		}

		//技屋データ
		count = chunkFile.ReadUInt32();
		m_artsShopData = new ArtsShopData[count];
		for( int i=0; i<count; i++ ){
			// Each record is one id byte followed by three haveType bytes.
			m_artsShopData[i].id = chunkFile.ReadByte();
			m_artsShopData[i].haveType = new byte[3];
			for( int j=0; j<m_artsShopData[i].haveType.Length; j++ ){
				m_artsShopData[i].haveType[j] = chunkFile.ReadByte();
			}
		}

		//技屋商品データ
		count = chunkFile.ReadUInt32();
		m_artsProductData = new ArtsProductData[count];
		for( int i=0; i<count; i++ ){
			m_artsProductData[i].type = chunkFile.ReadByte();
			m_artsProductData[i].artsId = new ushort[6];
			m_artsProductData[i].price = new ushort[6];
			// The six art ids and prices are interleaved in the file: id, price, id, price.
			for( int j=0; j<m_artsProductData[i].artsId.Length; j++ ){
				m_artsProductData[i].artsId[j] = chunkFile.ReadUInt16();
				m_artsProductData[i].price[j] = chunkFile.ReadUInt16();
			}
		}

		chunkFile.Close();

		//=============================================================
		//修行場データの読み込み
		//=============================================================
		chunkFile = new ChunkFile( Util.fopen( STUDIO_DATA_FILE ) );
		
		count = chunkFile.ReadUInt32();
		m_itemStudioData = new ItemStudioData[count];
		for( int i=0; i<count; i++ ){
			m_itemStudioData[i].id = chunkFile.ReadByte();
			m_itemStudioData[i].itemId = chunkFile.ReadUInt16();
			// The flag code is stored as a one-byte length followed by that many UTF-8 bytes, so
			// it is at most 255 bytes. For example, a length of 4 reads the next four bytes.
			int len = chunkFile.ReadByte();
			byte[] buff = chunkFile.ReadBytes(len);
			m_itemStudioData[i].flagCode = Encoding.UTF8.GetString(buff);
			m_itemStudioData[i].needItemId = chunkFile.ReadUInt16();
		}
		chunkFile.Close();

	}


	//道具屋データ
	public static ItemShopData[] itemShopData {
		get{
			return ms_instance.m_itemShopData;
		}
	}
	//技屋データ
	public static ArtsShopData[] artsShopData {
		get{
			return ms_instance.m_artsShopData;
		}
	}
	//技屋商品データ
	public static ArtsProductData[] artsProductData {
		get{
			return ms_instance.m_artsProductData;
		}
	}
	//修行場データ
	public static ItemStudioData[] itemStudioData {
		get{
			return ms_instance.m_itemStudioData;
		}
	}
	//選択ショップ
	public static int selectShopId {
		get{
			return ms_instance.m_selectShopId;
		}
		set{
			ms_instance.m_selectShopId = value;
		}
	}


	//静的メンバ
	private static ShopData ms_instance = null;

	//読み込み
	public static void Load()
	{
		if( ms_instance == null ){
			ms_instance = new ShopData();
		}
	}

}
