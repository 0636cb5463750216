/*
 * Reads a little-endian chunked binary stream on top of BinaryReader. nextChunk walks an 8-byte
 * header per chunk (id, then size) and leaves the reader at that chunk's payload. The read helpers
 * decode Unity vectors, colors, fixed-point numbers and zero-terminated strings from the current
 * position. m_fpos and m_size describe the current chunk and are the only state carried between
 * calls. nextChunk must be called to load the first header, because the constructor leaves both at
 * zero.
 */
using System.IO;
using UnityEngine;

public class ChunkFile : BinaryReader
{
  /// <summary>
  /// Chunk id as read from the header; nextChunk treats an id of zero as the end of the chunk list.
  /// </summary>
  public uint m_id;
  public uint m_size;
  /// <summary>
  /// Stream offset of the current chunk's payload, just past its 8-byte header; nextChunk jumps to
  /// m_fpos + m_size to find the next header.
  /// </summary>
  public long m_fpos;

  public ChunkFile(Stream stream)
    : base(stream)
  {
    this.m_id = 0U;
    this.m_fpos = 0L;
    this.m_size = 0U;
  }

  public uint getID()
  {
    return this.m_id;
  }

  /// <summary>
  /// Turns the id into four characters, lowest byte first, so the text keeps the byte order of the
  /// file.
  /// </summary>
  public string getIDString()
  {
    string str = string.Empty;
    str += (char) ((int) (this.m_id >> 0) & (int) byte.MaxValue);
    str += (char) ((int) (this.m_id >> 8) & (int) byte.MaxValue);
    str += (char) ((int) (this.m_id >> 16) & (int) byte.MaxValue);
    str += (char) ((int) (this.m_id >> 24) & (int) byte.MaxValue);
    return str;
  }

  public uint getSize()
  {
    return this.m_size;
  }

  /// <summary>
  /// Consumes bytes one at a time. A size of zero or less reads nothing, and running past the
  /// stream end throws EndOfStreamException.
  /// </summary>
  public void skip(int size)
  {
    while (--size >= 0)
      this.ReadByte();
  }

  public Vector3 readVector3()
  {
    Vector3 vector3 = new Vector3();
    vector3.x = this.ReadSingle();
    vector3.y = this.ReadSingle();
    vector3.z = this.ReadSingle();
    return vector3;
  }

  /// <summary>
  /// Consumes four floats (16 bytes); the conversion to Vector3 keeps x, y and z.
  /// </summary>
  public Vector3 readVector4()
  {
    Vector4 vector4 = new Vector4();
    vector4.x = this.ReadSingle();
    vector4.y = this.ReadSingle();
    vector4.z = this.ReadSingle();
    vector4.w = this.ReadSingle();
    return (Vector3) vector4;
  }

  public Quaternion readQuaternion()
  {
    Quaternion quaternion = new Quaternion();
    quaternion.x = this.ReadSingle();
    quaternion.y = this.ReadSingle();
    quaternion.z = this.ReadSingle();
    quaternion.w = this.ReadSingle();
    return quaternion;
  }

  /// <summary>
  /// Same layout as readVector3, but the y component is negated on read.
  /// </summary>
  public Vector3 readPosition()
  {
    Vector3 vector3 = new Vector3();
    vector3.x = this.ReadSingle();
    vector3.y = -this.ReadSingle();
    vector3.z = this.ReadSingle();
    return vector3;
  }

  public Vector3 readRotation()
  {
    Vector3 vector3 = new Vector3();
    vector3.x = this.ReadSingle();
    vector3.y = this.ReadSingle();
    vector3.z = this.ReadSingle();
    return vector3;
  }

  /// <summary>
  /// Unpacks a 32-bit value with red in the lowest byte, so 0x80FF0000 gives r 0, g 0, b 1 and a
  /// 128/255.
  /// </summary>
  public Color readColor()
  {
    uint num = this.ReadUInt32();
    return new Color((float) ((int) (num >> 0) & (int) byte.MaxValue) / (float) byte.MaxValue, (float) ((int) (num >> 8) & (int) byte.MaxValue) / (float) byte.MaxValue, (float) ((int) (num >> 16) & (int) byte.MaxValue) / (float) byte.MaxValue, (float) ((int) (num >> 24) & (int) byte.MaxValue) / (float) byte.MaxValue);
  }

  public Color readColorf()
  {
    Color color = new Color();
    color.r = this.ReadSingle();
    color.g = this.ReadSingle();
    color.b = this.ReadSingle();
    color.a = this.ReadSingle();
    return color;
  }

  public Color32 readColor32()
  {
    Color32 color32 = new Color32();
    uint num = this.ReadUInt32();
    color32.r = (byte) ((uint) (byte) ((int) (num >> 0) & (int) byte.MaxValue) & (uint) byte.MaxValue);
    color32.g = (byte) ((uint) (byte) ((int) (num >> 8) & (int) byte.MaxValue) & (uint) byte.MaxValue);
    color32.b = (byte) ((uint) (byte) ((int) (num >> 16) & (int) byte.MaxValue) & (uint) byte.MaxValue);
    color32.a = (byte) ((uint) (byte) ((int) (num >> 24) & (int) byte.MaxValue) & (uint) byte.MaxValue);
    return color32;
  }

  /// <summary>
  /// Fixed point with 12 fractional bits: 4096 reads as 1.0 and 6144 as 1.5.
  /// </summary>
  public float readFX32()
  {
    int num = this.ReadInt32();
    return (float) num / 4096f;
  }

  public void fseek(long fpos)
  {
    this.BaseStream.Seek(fpos, SeekOrigin.Begin);
  }

  /// <summary>
  /// Reads a zero-terminated string at fpos, or at the current position when fpos is -1. It then
  /// restores the previous position, so the caller's read cursor is unchanged. Each byte becomes
  /// one char, so only single-byte text maps directly.
  /// </summary>
  public string getString(long fpos)
  {
    long position = this.BaseStream.Position;
    if (fpos != -1L)
      this.BaseStream.Seek(fpos, SeekOrigin.Begin);
    string str = string.Empty;
    while (true)
    {
      byte num = this.ReadByte();
      if ((int) num != 0)
        str += (char) num;
      else
        break;
    }
    this.BaseStream.Seek(position, SeekOrigin.Begin);
    return str;
  }

  /// <summary>
  /// Unlike getString, this leaves the position just past the terminating zero.
  /// </summary>
  public string readString()
  {
    string str = string.Empty;
    while (true)
    {
      byte num = this.ReadByte();
      if ((int) num != 0)
        str += (char) num;
      else
        break;
    }
    return str;
  }

  public void dump()
  {
    Debug.Log((object) ("Chunk id=\"" + this.getIDString() + "\" size=" + (object) this.m_size));
  }

  /// <summary>
  /// With m_fpos and m_size both zero, the first call seeks to offset 0 and reads the first header.
  /// When the stream is exhausted it returns false before touching any header field. It also
  /// returns false after reading an id of zero, and then m_size and m_fpos still describe the
  /// previous chunk.
  /// </summary>
  public bool nextChunk()
  {
    this.BaseStream.Seek(this.m_fpos + (long) this.m_size, SeekOrigin.Begin);
    if (this.BaseStream.Position >= this.BaseStream.Length)
    {
      Debug.LogWarning((object) "Chunk Read Error:");
      return false;
    }
    this.m_id = this.ReadUInt32();
    if ((int) this.m_id == 0)
      return false;
    this.m_size = this.ReadUInt32();
    this.m_fpos = this.BaseStream.Position;
    return true;
  }

  public long Tell()
  {
    return this.BaseStream.Position;
  }

  /// <summary>
  /// Moves forward to the next multiple of n: at position 13 with n 4 the remainder is 1, so it
  /// skips 3 bytes to 16. An aligned position is left alone, and n must not be zero.
  /// </summary>
  public void Align(int n)
  {
    int num = (int) (this.BaseStream.Position % (long) n);
    if (num == 0)
      return;
    this.BaseStream.Seek((long) (n - num), SeekOrigin.Current);
  }
}
