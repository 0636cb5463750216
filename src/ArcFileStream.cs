/*
 * Presents a read-only window of a file, starting at a byte offset and spanning a given length, as
 * a stream whose positions run from 0 to that length. The position is kept apart from the
 * underlying file pointer, and each read first seeks the base stream to offset plus position, so
 * the window behaves like a file of its own.
 */
using System.IO;

public class ArcFileStream : FileStream
{
    private long m_offset;
    private long m_length;
    private long m_position;
    public ArcFileStream(string fname, long offset, long length) : base(fname, FileMode.Open, FileAccess.Read)
    {
        this.m_offset = offset;
        this.m_length = length;
        this.m_position = 0L;
    }

    public override bool CanRead
    {
        get
        {
            return true;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return true;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return false;
        }
    }

    public override void Flush()
    {
    }

    public override long Length
    {
        get
        {
            return this.m_length;
        }
    }

    public override long Position
    {
        get
        {
            return this.m_position;
        }
        set
        {
            this.m_position = value;
        }
    }

    /// <summary>
    /// Clamps the request to the window: with length 100 and position 90, a count of 20 becomes 10;
    /// at position 100 the count becomes 0, and past it the position is pulled back to the length
    /// and 0 is returned.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.m_position > this.m_length)
        {
            this.m_position = this.m_length;
            return 0;
        }
        if ((this.m_position + count) > this.m_length)
        {
            count = (int) (this.m_length - this.m_position);
        }
        base.Seek(this.m_offset + this.m_position, SeekOrigin.Begin);
        int num = base.Read(buffer, offset, count);
        this.m_position += num;
        return num;
    }

    public override int ReadByte()
    {
        if (this.m_position >= this.m_length)
        {
            return -1;
        }
        base.Seek(this.m_offset + this.m_position, SeekOrigin.Begin);
        int num = base.ReadByte();
        this.m_position += 1L;
        return num;
    }

    /// <summary>
    /// Only moves the window-relative position, with no bounds checks; a position past the end is
    /// dealt with by the next read.
    /// </summary>
    public override long Seek(long offset, SeekOrigin origin)
    {
        switch (origin)
        {
            case SeekOrigin.Begin:
                this.m_position = offset;
                break;

            case SeekOrigin.Current:
                this.m_position += offset;
                break;

            case SeekOrigin.End:
                this.m_position = this.m_length + offset;
                break;
        }
        return this.m_position;
    }

    public override void SetLength(long value)
    {
        this.m_length = value;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
    }
}
