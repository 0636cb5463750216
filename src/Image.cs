/*
 * Decodes GIF or BMP bytes into an indexed image, held as one byte per pixel in m_px plus a
 * 256-entry Color32 palette. Both are normally uploaded as textures: an Alpha8 index texture and a
 * 256x1 ARGB32 palette texture. init picks a decoder from the first data byte. Load shares decoded
 * images between instances through a static, name-keyed, reference-counted cache, and dispose
 * releases them against it. Replaced textures, and disposed ones when m_delay_delete is set, go
 * into a static list and are destroyed only when DelayDelete runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Image {
	public enum Format {
		FORMAT_NONE,
		FORMAT_BMP = 1,
		FORMAT_GIF = 2,
	};
	public int m_width, m_height;
	public Color32[] m_palette;
	/// <summary>
	/// setTransparentEnabled sets the alpha: 0xff when enabled, 0 when disabled.
	/// </summary>
	public Color32 m_trans_color = new Color32(0,0,0,0);
	/// <summary>
	/// Palette index flagged as transparent by a GIF Graphic Control Extension; -1 means no such
	/// index was read.
	/// </summary>
	int m_trans_color_idx = -1;
	public bool m_dirty;
	public bool m_trans;
	public byte[] m_px;
	public Texture2D m_index_tex, m_palette_tex;
	public string m_name;
	short m_delay_time;

	/// <summary>
	/// Keys are image names (the file name passed to Load) and values are ImageCache entries; the
	/// table is static, so every Image instance shares it.
	/// </summary>
	private static Hashtable m_image_cache = new Hashtable();
	/// <summary>
	/// m_ref counts the Image instances holding the entry, starting at 1 for the instance that
	/// decoded it.
	/// </summary>
	class ImageCache {
		public ImageCache(Image img) {
			m_img = img;
			m_ref = 1;
		}
		public Image m_img;
		public int m_ref;
	}

	public Image() {
	}
	public Image(int w, int h) {
		m_width = w;
		m_height = h;
	}
	public Image(byte[] data, string name, bool img_only = false) {
		init(data, name, img_only);
	}
	/// <summary>
	/// Overwrites only the first color.Length palette entries and keeps the rest, then re-uploads
	/// the whole palette texture, so m_palette and m_palette_tex must already exist.
	/// </summary>
	public void SetPalette(Color32[] color) {
		for (int i=0; i<color.Length; i++) {
			m_palette[i] = color[i];
		}
		m_palette_tex.SetPixels32( m_palette );
		m_palette_tex.Apply(false, false);
	}
	/// <summary>
	/// Reads size/3 RGB triples and leaves each entry's alpha as it was; for example, size 48 sets
	/// entries 0 to 15, and with size 50 the two leftover bytes are ignored.
	/// </summary>
	public void SetPalette(byte[] data, int size) {
		for (int i=0; i<size/3; i++) {
			m_palette[i].r = data[i*3];
			m_palette[i].g = data[i*3+1];
			m_palette[i].b = data[i*3+2];
		}
		m_palette_tex.SetPixels32( m_palette );
		m_palette_tex.Apply(false, false);
	}
	/// <summary>
	/// Only the first byte is checked: 'G' starts "GIF" and 'B' starts "BM". Any other value is
	/// logged and yields FORMAT_NONE, while an empty array throws on data[0].
	/// </summary>
	public static Format GetFormat(byte[] data) {
		switch ( (char)data[0] ) {
		case 'G': return Format.FORMAT_GIF;
		case 'B': return Format.FORMAT_BMP;
		default:
			Debug.Log("Format Error"+data[0]);
			// エラー
			break;
		}
		return Format.FORMAT_NONE;
	}
	/// <summary>
	/// Reads the header and logical screen descriptor, then loops over blocks until a trailer byte
	/// 0x3B. Pixels from the last image block read are the ones left in m_px.
	/// </summary>
	void InitFromGIF(byte[] data, bool img_only) {
		BinaryReader reader = new BinaryReader(new MemoryStream(data));

		byte[] header = reader.ReadBytes(3);
		byte[] version = reader.ReadBytes(3);
		// BinaryReader reads little-endian, which is the byte order of GIF's 16-bit fields.
		int width = reader.ReadInt16();
		int height = reader.ReadInt16();
		byte pack = reader.ReadByte();
		int global_palette_flag = (pack>>7) & 0x01;
		int color_res           = ((pack>>4) & 0x07) + 1;
		int sort_flag           = (pack>>3) & 0x01;
		int table_size          = (pack   ) & 0x07;
		int bg_color_idx        = reader.ReadByte();
		int pixel_aspect_ratio  = reader.ReadByte();

		int size;

		// Global Color
		size = 1 << (table_size+1);
		// The global table holds 2^(table_size+1) entries, e.g. 256 for table_size 7. The array is
		// always 256 long, so entries the file does not fill stay (0,0,0,0).
		m_palette = new Color32[256];
		if ( global_palette_flag != 0 ) {
			for (int i=0; i<size; i++) {
				byte r = reader.ReadByte();
				byte g = reader.ReadByte();
				byte b = reader.ReadByte();
				byte a = 0xff;
				m_palette[i] = new Color32(r,g,b,a);
			}
		}
		bool end = false;
		// BLOCK read
		while (!end) {
			// Introducer byte: 0x21 starts an extension, 0x2C an image descriptor and 0x3B the
			// trailer.
			int block = reader.ReadByte();

			switch (block) {
			case 0x21:
				byte label = reader.ReadByte();
				// size is the length of the extension's first sub-block.
				size = reader.ReadByte();

				switch (label) {
				case 0xF9:
					// Graphic Control Extension
					pack = reader.ReadByte();
					// Graphic Control layout: a packed byte, a 2-byte delay, the transparent
					// index, then the block terminator consumed below. Bit 0 of the packed byte
					// says whether the index applies.
					m_delay_time = reader.ReadInt16();
					byte t = reader.ReadByte(); // trans col idx
					if ( (pack&0x01) != 0 ) {
						m_trans_color_idx = t;
					}
					reader.ReadByte();
					break;
				// Application extension: skips the header sub-block, then one data sub-block when
				// its length byte is nonzero, then reads one more byte as the terminator.
				case 0xFF:
					size = reader.ReadBytes( size ).Length;
					size = reader.ReadByte();
					if ( size != 0 ) {
						size = reader.ReadBytes(size).Length;
					}
					reader.ReadByte();
					break;
				default:
					// Other extension labels: the first sub-block is skipped and an error is
					// logged.
					size = reader.ReadBytes(size).Length;
					Debug.LogError("block error");
					break;
				}
				break;
			case 0x2C:
				// IMAGE
				int x = reader.ReadInt16();
				int y = reader.ReadInt16();
				m_width = reader.ReadInt16();
				m_height = reader.ReadInt16();
				pack = reader.ReadByte();
				if ( ((pack>>7)&0x01) == 1 ) {
					// local color
					size = 2 << ((pack)&0x07);
					// The local table size 2 << n equals 1 << (n+1), e.g. n=3 gives 16 entries.
					// The entries overwrite the global colors in the same m_palette.
					for (int i=0; i<size; i++) {
						byte r = reader.ReadByte();
						byte g = reader.ReadByte();
						byte b = reader.ReadByte();
						byte a = 0xff;
						m_palette[i] = new Color32(r,g,b,a);
					}
				}
				// Bit 6 is the interlace flag; here it is only logged.
				if ( ((pack>>6)&0x01) != 0 ) {
					Debug.Log("interrase");
				}
				
				size = reader.ReadByte(); // LZW Minimum Code Size 
				
				// The decoder gets the reader's underlying stream, so the byte read after it comes
				// from wherever the decoder left that stream.
				LZWDecoder lzw = new LZWDecoder(reader.BaseStream);
				m_px = lzw.DecodeImageData(m_width, m_height, size);

				byte term = reader.ReadByte();
				// A trailer byte right after the image data ends the loop here.
				if (term == 0x3b) {
					end = true;
				}
				break;
			case 0x3B:
				end = true;
				break;
			default:
				Debug.Log("block error");
				// error
				break;
			}
		}

		// Transparency is applied after every block is parsed, so the last Graphic Control index
		// read wins.
		if (m_trans_color_idx != -1) {
			m_palette[m_trans_color_idx].a = (byte)0;
		}
		// 透明色設定
		m_palette[0].a = 0;
		// Index 0 was just forced transparent whatever the file says. The index texture is always
		// rebuilt, but with img_only the palette texture is left as it was, possibly null.
		reload_texture();
		if (!img_only) {
			reload_palette();
		}
	}
	/// <summary>
	/// Reads the 14-byte file header and the 40-byte info header field by field (54 bytes). Only
	/// the pixel offset, width, height and bit count (colors) are used afterwards.
	/// </summary>
	void InitFromBMP(byte[] data) {
		BinaryReader reader = new BinaryReader(new MemoryStream(data));
		short bmp_mark = reader.ReadInt16();
		int file_size = reader.ReadInt32();
		int reserved0 = reader.ReadInt32();
		int offset = reader.ReadInt32();
		int header_size = reader.ReadInt32();
		int width = reader.ReadInt32();
		int height = reader.ReadInt32();
		short plane_cnt = reader.ReadInt16();
		short colors = reader.ReadInt16();
		int compress = reader.ReadInt32();
		int imgsize = reader.ReadInt32();
		int hpixm = reader.ReadInt32();
		int vpixm = reader.ReadInt32();
		int palette_num = reader.ReadInt32();
		int important_colors = reader.ReadInt32();

		int pwidth = 0;

		pwidth = (width+1)&(~( 0x01 ));

		// Rejects non-positive sizes, which includes negative (top-down) heights, and more pixels
		// than 8 per input byte, the 1-bpp density. The long math avoids int overflow; for
		// example, 100x100 needs at least 1250 bytes of data.
		if ( width <= 0 || height <= 0 || (long)width * height > (long)data.Length * 8 ) {
			Debug.LogError("Size Error");
			return;
		}

		m_width = width;
		m_height = height;
		// BMP rows are stored bottom-up, so each decoder below fills y from m_height-1 down to 0.
		m_px = new byte[m_height*m_width];
		switch ( colors ) {
		case 1:
			// パレット
			m_palette = new Color32[256];
			// The color table directly follows the 54 header bytes as B,G,R,reserved quads; the
			// reserved byte is dropped and alpha set to 0xff.
			for (int i=0; i<2; i++) {
				byte b = reader.ReadByte();
				byte g = reader.ReadByte();
				byte r = reader.ReadByte();
				byte a = reader.ReadByte();
				m_palette[i] = new Color32(r,g,b,0xff);
			}
			// Jumps to the pixel offset, skipping anything between the color table and the pixels.
			reader.BaseStream.Seek(offset, SeekOrigin.Begin);
			// 画像展開
            for (int y = m_height - 1; y >= 0; y--) {
                for (int x = 0; x < m_width; x += 8) {
                    byte tmp = reader.ReadByte();
                    // Each byte holds 8 pixels, most significant bit first; the bit < width test
                    // stops partial last bytes from spilling into the next row.
                    for (int bit = 0; bit < 8 && x + bit < m_width; bit++) {
                        m_px[y * m_width + x + bit] = (byte)((tmp >> (7 - bit)) & 0x01);
                    }
                }
                // Rows are padded to 4 bytes; width 10 uses 2 bytes, so 2 padding bytes are
                // skipped.
                reader.ReadBytes((4 - (m_width + 7) / 8 % 4) % 4);
            }
			break;
		case 4:
			// パレット
			m_palette = new Color32[256];
			for (int i=0; i<16; i++) {
				byte b = reader.ReadByte();
				byte g = reader.ReadByte();
				byte r = reader.ReadByte();
				byte a = reader.ReadByte();
				m_palette[i] = new Color32(r,g,b,0xff);
			}
			reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            // 画像展開
            for (int y = m_height - 1; y >= 0; y--) {
                for (int x = 0; x < m_width; x += 2) {
                    byte tmp = reader.ReadByte();
                    // High nibble is the left pixel; width 5 uses 3 bytes per row, so 1 padding
                    // byte follows.
                    m_px[y * m_width + x + 0] = (byte)((tmp >> 4) & 0x0F);
                    if (x + 1 < m_width) {
                        m_px[y * m_width + x + 1] = (byte)((tmp >> 0) & 0x0F);
                    }
                }
                reader.ReadBytes((4 - (m_width + 1) / 2 % 4) % 4);
            }
			break;
		case 8:
			// パレット
			m_palette = new Color32[256];
			for (int i=0; i<256; i++) {
				byte b = reader.ReadByte();
				byte g = reader.ReadByte();
				byte r = reader.ReadByte();
				byte a = reader.ReadByte();
				m_palette[i] = new Color32(r,g,b,0xff);
			}
			reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            // 画像展開
            for (int y = m_height - 1; y >= 0; y--) {
                for (int x = 0; x < m_width; x++) {
                    byte tmp = reader.ReadByte();
                    m_px[y * m_width + x] = tmp;
                }
                // Width 6 gives (4 - 6%4) % 4 = 2 padding bytes; width 8 gives 0.
                reader.ReadBytes((4 - m_width % 4) % 4);
            }
			break;
		default:
			// Other bit depths, such as 24, only log and leave m_px zero-filled.
			Debug.LogError("Palette Error");
			break;
		}

		m_index_tex = new Texture2D (m_width, m_height, TextureFormat.Alpha8, false);
		m_index_tex.name = m_name;
		m_index_tex.filterMode = FilterMode.Point;
		// LoadRawTextureData needs exactly width*height bytes for Alpha8, which the allocation
		// above provides.
		m_index_tex.LoadRawTextureData ( m_px );
		m_index_tex.Apply(false, false);

		// 透明色設定
		m_palette[0].a = 0;
		m_palette_tex = new Texture2D (256, 1, TextureFormat.ARGB32, false);
		m_palette_tex.name = m_name+".pal";
		m_palette_tex.filterMode = FilterMode.Point;
		m_palette_tex.SetPixels32 ( m_palette );
		m_palette_tex.Apply(false, false);
	}
	/// <summary>
	/// m_dirty is set before decoding. An unknown format leaves the pixel and palette fields
	/// untouched.
	/// </summary>
	public void init(byte[] data, string name, bool img_only = false) {
		Format format = GetFormat(data);
		m_name = name;
		m_dirty = true;
		
		switch ( format ) {
		case Format.FORMAT_GIF:
			InitFromGIF(data, img_only);
			break;
		case Format.FORMAT_BMP:
			InitFromBMP(data);
			break;
		default:
			Debug.LogError("Image Format NONE");
			break;
		}
	}
	/// <summary>
	/// On a cache hit, the size and a copy of the palette are taken, the cached index texture is
	/// shared, and a private palette texture is built. m_px is not copied. On a miss, the file is
	/// decoded and registered under m_name, which init set to fname.
	/// </summary>
	public void Load(string fname) {
		if ( m_image_cache.Contains(fname) ) {
			ImageCache cache = m_image_cache[fname] as ImageCache;
			cache.m_ref++;
			Image img = cache.m_img;
			this.m_name = img.m_name;
			this.m_width = img.m_width;
			this.m_height = img.m_height;
			this.m_palette = new Color32[img.m_palette.Length];
			System.Array.Copy(img.m_palette, this.m_palette, this.m_palette.Length);
			this.m_index_tex =  img.m_index_tex;
			m_palette_tex = new Texture2D (256, 1, TextureFormat.ARGB32, false);
			m_palette_tex.name = this.m_name;
			m_palette_tex.filterMode = FilterMode.Point;
			m_palette_tex.SetPixels32 ( img.m_palette );
			m_palette_tex.Apply(false, false);
		} else {
			byte[] data = Util.falloc(fname);
			init(data, fname);
			m_image_cache.Add(this.m_name, new ImageCache(this));
		}
	}

	/// <summary>
	/// Re-applies the current enable flag so the new color's alpha follows m_trans.
	/// </summary>
	public void setTransparentColor(Color32 color) {
		m_dirty = true;
		m_trans_color = color;
		setTransparentEnabled(m_trans);
	}
	public void setTransparentEnabled(bool sw) {
		m_dirty = true;
		m_trans = sw;
		if (sw) {
			m_trans_color.a = 0xff;
		} else {
			m_trans_color.a = 0x00;
		}
	}
	/// <summary>
	/// The old texture is queued rather than destroyed, so it survives until DelayDelete.
	/// </summary>
	public void reload_texture() {
		if ( m_index_tex != null ) {
			m_delete_list.Add(m_index_tex);
		}
		m_index_tex = new Texture2D (m_width, m_height, TextureFormat.Alpha8, false);
		m_index_tex.name = m_name;
		m_index_tex.filterMode = FilterMode.Point;
		m_index_tex.wrapMode = TextureWrapMode.Clamp;
		m_index_tex.LoadRawTextureData ( m_px );
		m_index_tex.Apply(false, false);
	}
	public void reload_palette() {
		if ( m_palette_tex != null ) {
			m_delete_list.Add(m_palette_tex);
		}
		m_palette_tex = new Texture2D (256, 1, TextureFormat.ARGB32, false);
		m_palette_tex.name = m_name+".pal";
		m_palette_tex.filterMode = FilterMode.Point;
		m_palette_tex.wrapMode = TextureWrapMode.Clamp;
		m_palette_tex.SetPixels32 ( m_palette );
		m_palette_tex.Apply(false, false);
	}
	
	public void Term() {
		this.dispose();
	}
	/// <summary>
	/// Drops one cache reference and removes the entry at zero. The shared index texture is
	/// released only when no other holder remains. The palette texture is per instance, so it is
	/// always released. A count below zero is logged.
	/// </summary>
	public void dispose() {
		bool cache_exist = false;
		if ( this.m_name != null && m_image_cache.Contains(this.m_name) ) {
			ImageCache cache = m_image_cache[this.m_name] as ImageCache;
			cache.m_ref--;
			if (cache.m_ref < 0) {
				Debug.LogError("Image Term Error");
			}
			if (cache.m_ref == 0) {
				m_image_cache.Remove(this.m_name);
			} else {
				cache_exist = true;
			}
		}
		if (this.m_index_tex != null && !cache_exist ) {
			// With m_delay_delete set, destruction waits for DelayDelete.
			if ( m_delay_delete ) {
				m_delete_list.Add(this.m_index_tex);
			} else {
				Util.Destroy(m_index_tex);
			}
			m_index_tex = null;
		}
		if (this.m_palette_tex != null ) {
			if ( m_delay_delete ) {
				m_delete_list.Add(this.m_palette_tex);
			} else {
				Util.Destroy(m_palette_tex);
			}
			m_palette_tex = null;
		}
	}
	
	public static Image createImage(int w,int h) {
		return new Image(w,h);
	}
	public static Image createImage(int w,int h,int[] rgb,int a) {
		return new Image();
	}
	/// <summary>
	/// Builds empty buffers and textures of the given size; nothing is uploaded until Apply or
	/// SetPalette.
	/// </summary>
	public static Image createImage2(int w,int h) {
		Image img = new Image(w,h);
		img.m_palette = new Color32[256];
		img.m_palette_tex = new Texture2D (256, 1, TextureFormat.ARGB32, false);
		img.m_palette_tex.filterMode = FilterMode.Point;
		img.m_px = new byte[w*h];
		img.m_index_tex = new Texture2D ( w, h, TextureFormat.Alpha8, false );
		img.m_index_tex.filterMode = FilterMode.Point;
		
		return img;
	}
	/// <summary>
	/// Uploads m_px and the given palette, not m_palette; palette should hold 256 colors, one per
	/// texel of the 256x1 texture.
	/// </summary>
	public void Apply(Color32[] palette) {
		m_index_tex.LoadRawTextureData ( m_px );
		m_index_tex.Apply(false, false);
		
		m_palette_tex.SetPixels32( palette );
		m_palette_tex.Apply(false, false);
	}
	/// <summary>
	/// Destroys every queued texture, then empties the shared queue.
	/// </summary>
	public static void DelayDelete() {
		for (int i=0; i<m_delete_list.Count; i++) {
			Texture2D tex = m_delete_list[i];
			Util.Destroy(tex);
		}
		m_delete_list.Clear();
	}
	public static List<Texture2D> m_delete_list = new List<Texture2D>();
	public bool m_delay_delete;
	public int m_touch_flag;
	
	public static Image LoadASync(string path, string name, bool img_only = false) {
		return new Image();
	}
}
