using System.IO;

//4.4 Image Data
//========================================================================
//<GIF Data Stream> ::=   Header <Logical Screen> <Data>+ Trailer
//<Logical Screen> ::=    Logical Screen Descriptor [Global Color Table]
//<Data> ::=              <Graphic Block> | <Special-Purpose Block>
//<Graphic Block> ::=     [Graphic Control Extension] <Graphic-Rendering Block>
//<Graphic-Rendering Block> ::= <Table-Based Image> | Plain Text Extension
//<Table-Based Image> ::= Image Descriptor [Local Color Table] Image Data
//<Special-Purpose Block> ::= <Application Extension> | <Comment Extension>

/// <summary>
/// LZW decoder
/// </summary>
public class LZWDecoder
{
    /// <summary>
    /// Read as GIF sub-blocks: each read takes a length byte and then that many bytes, and a
    /// zero-length block ends the data.
    /// </summary>
    protected Stream stream;

    // max decoder pixel stack size
    protected static readonly int MaxStackSize = 4096;

    public LZWDecoder( Stream stream )
	{
		this.stream = stream;
	}

	//===============
	// Decompress LZW
	//===============
	/// <summary>
	/// Decompress LZW image data encoded using the Lempelh-Ziv 78 algorithm.
	/// </summary>
	/// <param name="width">Expected width of decode data.</param>
	/// <param name="height">Expected height of decode data.</param>
	/// <param name="dataSize">The element size of data encoded; 3 for bits per pixel, 8 for byte.</param>
	internal byte[] DecodeImageData( int width, int height, int dataSize )
	{
		int NullCode = -1;
		int npix = ( width * height );
		byte[] pixels = new byte[ npix ];

		// Initialize GIF data stream decoder.
		
		// data size: 内部文字列のサイズ数, 
		int data_size = dataSize + 1;
		// Codes start one bit wider than dataSize. With dataSize 8, clear is 256, end is 257, the
		// first free entry is 258, and the 9-bit mask is 511.
		int clear_flag = 1 << dataSize;
		int end_of_data = clear_flag + 1;		// 
		int available = clear_flag + 2;			// 
		int old_code = NullCode;
		int code_size = NullCode;
		int code_mask = ( 1 << data_size ) - 1;
		int bits = 0;

		// prefix (共有接頭辞) LZW 辞書の内容
		// suffix 圧縮するときのキー文字列と圧縮された内容との対応
		// pixel_stack LZW復号の最後の文字列
		int[] prefix = new int[ MaxStackSize ];
		int[] suffix = new int[ MaxStackSize ];
		int[] pixel_stack = new int[ MaxStackSize + 1 ];
		int pixel_stackIdx = 0;

		int bi = 0;		// bit シフト後の code
		int pi = 0;
		int count_of_block = 0;
		int bits_of_block = 0;
		int code = NullCode;
		int ci = NullCode;

		// clear code で初期化
		for( code = 0; code < clear_flag; code++ ) 
		{
			prefix[ code ] = 0;
			suffix[ code ] = ( byte )code;
		}

		byte[] block = null;
		// Decode GIF pixel stream.
		//============
		// データループ開始
		//============
		while( pi < npix )
		{
			// Pixels come off pixel_stack in reverse; the next code is read only once the stack is
			// empty.
			if( pixel_stackIdx == 0 )
			{
				if( bits < data_size )
				{
					if( bits_of_block == 0 )
					{
						// シフト数を超えたら次の blockデータ 読み込む
						block = ReadData();
						bits_of_block = block.Length;
						if( bits_of_block == 0 )
						{
							break;
						}
						count_of_block = 0;	// ブロック先頭位置は０
					}
					// Each byte goes above the bits already held, so codes are taken least
					// significant bit first.
					bi += ( ( int )block[ count_of_block ] ) << bits;
					bits += 8;
					count_of_block++;
					bits_of_block--;
					continue;
				}
				//===============================================
				//code bits ビットシフト
				//1. code 情報を 3bit分シフトして、最後の 3bit だけ有効にする
				//2. 最初の 8回目だけ、128になるので ( code & code_mask ) が 128 として出力$
				//code 書いてから code_mask 分シフトしている
				//code が最初はゼロで入る	
				//===============================================
				code = bi & code_mask;
				bi >>= data_size;
				bits -= data_size;

				// A code beyond the next free entry, or the end code, stops decoding; pixels not
				// yet written stay 0.
				if( ( code > available ) || ( code == end_of_data ) ) 
				{
					break;
				}
				if( code == clear_flag )
				{
					// code と同じサイズで再初期化
					data_size = dataSize + 1;
					code_mask = ( 1 << data_size ) - 1;
					// 次のクリアコードまでのサイズ
					available = clear_flag + 2;	//2番目の数を END_OF_DATA の値にする
					code_size = NullCode;
					continue;
				}
				// The first code after a clear is output directly and adds no dictionary entry.
				if( code_size == NullCode )
				{
					pixel_stack[ pixel_stackIdx++ ] = suffix[ code ];
					code_size = code;
					ci = code;
					continue;
				}
				
				int in_code = code;
				
				// This code is not in the dictionary yet, so it stands for the previous string
				// plus that string's first pixel.
				if( code == available )
				{
					pixel_stack[ pixel_stackIdx++ ] = ( byte )ci;
					code = code_size;
				}
				// Walks the chain back to a root code, pushing suffixes, so the stack holds the
				// string in reverse.
				while ( code > clear_flag )
				{
					pixel_stack[ pixel_stackIdx++ ] = suffix[ code ];
					code = prefix[ code ];
				}
				ci = suffix[ code ];

				// Add new code to the dictionary
				if( available > MaxStackSize )	// 4096放り込んだらおわり
				{
					break;
				}
				pixel_stack[ pixel_stackIdx++ ] = suffix[ code ];
				if( available < MaxStackSize )
				{
					prefix[ available ] = code_size;
					suffix[ available ] = ( byte ) ci;
					available++;
				}
				// The width grows once the next free code passes the current mask, stopping at 12
				// bits (4096 entries).
				if( ( available == code_mask + 1 ) && ( available < MaxStackSize ) ) 
				{
					data_size++;
					code_mask = ( 1 << data_size ) - 1;
				}
				code_size = in_code;
			}	// pixel_stackIdx > 0	
			pixel_stackIdx--;
			pixels[ pi++ ] = ( byte )pixel_stack[ pixel_stackIdx ];
		}
		// データループ終了
		//==========

		return pixels;
	}

	/// <summary>
	/// Read a block of data
	/// </summary>
	private byte[] ReadData()
	{
		// 先頭 1 byte にブロックのサイズが書いてある
        int blockSize = Read();
		return ReadByte( blockSize );
	}

	/// <summary>
	/// Read a block of data
	/// </summary>
	private byte[] ReadByte( int len )
	{
        byte[] block = new byte[len];
        stream.Read( block, 0, len );
		return block;
	}

	/// <summary>
	/// Read byte
	/// </summary>
	private int Read()
	{
		return stream.ReadByte();
	}
}
