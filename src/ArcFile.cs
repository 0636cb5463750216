using System.IO;

/// <summary>
/// The resource archive that Util opens. The archive is a folder (StreamingAssets/data): each entry
/// is the byte range of the file of that name inside it, from offset 0 to the file's length, and is
/// read through an ArcFileStream.
/// </summary>
public class ArcFile
{
	private string m_path;

	public ArcFile(string path)
	{
		this.m_path = path;
	}

	private string EntryPath(string fname)
	{
		return this.m_path + "/" + fname;
	}

	public bool IsFileExist(string fname)
	{
		return File.Exists(this.EntryPath(fname));
	}

	public int GetSize(string fname)
	{
		return this.IsFileExist(fname) ? (int)new FileInfo(this.EntryPath(fname)).Length : 0;
	}

	public ArcFileStream OpenStream(string fname)
	{
		if (!this.IsFileExist(fname))
		{
			return null;
		}
		return new ArcFileStream(this.EntryPath(fname), 0L, (long)this.GetSize(fname));
	}

	public Stream Open(string fname)
	{
		return this.OpenStream(fname);
	}

	public byte[] ReadFile(string fname)
	{
		using (ArcFileStream stream = this.OpenStream(fname))
		{
			if (stream == null)
			{
				return null;
			}
			byte[] data = new byte[stream.Length];
			stream.Read(data, 0, data.Length);
			return data;
		}
	}
}
