/*
 * Provides one shared file-access object through getInstance. Its open, read, write, remove and
 * query methods return fixed values without touching the file system, and fileSeek and
 * fileGetFileSize read and write the same stored size field.
 */
using System.IO;

public class RSFile
{
	public const int FILEMODE_READ = 1;

	public const int FILEMODE_WRITE = 2;

	/// <summary>
	/// Equals FILEMODE_READ | FILEMODE_WRITE (1 | 2 = 3), so the modes combine as bit flags.
	/// </summary>
	public const int FILEMODE_READ_WRITE = 3;

	private long fileSize;

	private const bool HASHNAME = false;

	private long m_fileSeek;

	private FileStream fin;

	private FileStream fout;

	private static RSFile instance;

	private RSFile()
	{
	}

	/// <summary>
	/// Creates the instance on first call and runs initialize only then; later calls return the
	/// same object.
	/// </summary>
	public static RSFile getInstance()
	{
		if (instance == null)
		{
			instance = new RSFile();
			instance.initialize();
		}
		return instance;
	}

	private bool initialize()
	{
		return true;
	}

	public bool isFile(string fileName)
	{
		return false;
	}

	public bool fileOpen(string fileName, int openMode)
	{
		return false;
	}

	public void fileClose()
	{
	}

	public int fileRead(byte[] buf, int size)
	{
		return 0;
	}

	public int fileWrite(byte[] buf, int off, int size)
	{
		return 0;
	}

	public int fileGetFileSize()
	{
		// The stored long is cast to int, so a value beyond int's range wraps.
		return (int)fileSize;
	}

	public bool fileSeek(int distance)
	{
		fileSize = distance;
		return true;
	}

	public bool fileCreate(string name)
	{
		return true;
	}

	public bool fileRemove(string name)
	{
		return false;
	}

	public long getFreeSize()
	{
		// Always -1, whatever storage is available.
		return -1L;
	}

	public void close()
	{
	}

	private bool getCapability()
	{
		return false;
	}

	public bool getFolder()
	{
		return false;
	}

	public bool getFile(string filename)
	{
		return false;
	}

	public bool getFileEntity(string filename, int mode)
	{
		return false;
	}
}
