/*
 * Saves and loads the common work data through a temporary GameObject whose Update moves a state
 * machine one step per frame. Write or Read sets the start state and the buffer, later frames do
 * the file work through FileSaveLoad, a read hands the buffer to SetLoadFile, and the object then
 * destroys itself. ScreenSaveWork keeps a one-byte full-screen flag in a second file. FileSaveLoad
 * wraps FileStream and turns any exception into false.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameMain;

public class CommonWorkSaveLoad : MonoBehaviour 
{
	private static CommonWorkSaveLoad	ms_instance;
	/// <summary>
	/// The state is static and there is one instance, so a new Write or Read overwrites the state
	/// and buffer of any run still in progress.
	/// </summary>
	private static STATE		ms_state;
	public static string filename = "SystemData";
	
	private byte[]	m_buf;
	private int		m_size;


	enum STATE {
		NONE,
		WRITE_START,
		READ_START,
		WRITE_WAIT,
		READ_WAIT,
		READ_END,
		SUCCESS,
		ERROR,
	};

	private CommonWorkSaveLoad(){}

	/// <summary>
	/// A new GameObject is made only when no instance exists.
	/// </summary>
	static void	Create() {
		if (ms_instance == null) {
			ms_instance = (new GameObject()).AddComponent<CommonWorkSaveLoad>();
		}
	}

	public static void	Write () {
		Create();
		ms_state = STATE.WRITE_START;
		ms_instance.m_buf = GameCore.m_commonWork.GetSaveFile();
		ms_instance.m_size = (CommonWork.Size);

	}

	public static void	Read () {
		Create();
		ms_state = STATE.READ_START;
		ms_instance.m_size = (CommonWork.Size);
		ms_instance.m_buf = new byte[ms_instance.m_size];
	}
	
	/// <summary>
	/// Stays true from Write or Read until WriteReadEnd clears the instance, so callers can poll it
	/// to learn when the work is finished.
	/// </summary>
	public static bool	IsCurrentWriteRead () {
		return (ms_instance != null);
	}

	void ReadEnd () {
		// ReadFile sets m_buf to null when the read fails, so on failure the loaded data is not
		// applied.
		if (m_buf != null) {
			GameCore.m_commonWork.SetLoadFile(m_buf);
			ms_state = STATE.SUCCESS;
		}
		else {
			ms_state = STATE.ERROR;
		}
	}

	void WriteReadEnd () {
        // Clearing the static before Destroy lets the next Write or Read create a fresh object.
        ms_instance = null;
        GameObject.Destroy(gameObject);
    }

	/// <summary>
	/// A read goes READ_START, READ_WAIT, READ_END, then SUCCESS or ERROR, and is destroyed on the
	/// fourth frame. A write goes WRITE_START, WRITE_WAIT, SUCCESS and ends on the third frame.
	/// </summary>
	void Update () {
		switch (ms_state) {
		case STATE.WRITE_START:
			WriteFile();
			ms_state = STATE.WRITE_WAIT;
			break;
			
		case STATE.READ_START:
			ReadFile();
			ms_state = STATE.READ_WAIT;
			break;
			
		case STATE.WRITE_WAIT:
			WriteWait();
			break;
			
		case STATE.READ_WAIT:
			ReadWait();
			break;
			
		case STATE.READ_END:
			ReadEnd();
            break;

		case STATE.SUCCESS:
		case STATE.ERROR:
			WriteReadEnd();
			break;
		}
	}

	void	WriteFile() {
		string path = (Application.persistentDataPath + "/" + filename);
		if(FileSaveLoad.Write(path, m_buf, m_size) == false) {
		}
	}

	void	ReadFile() {
		string path = (Application.persistentDataPath + "/" + filename);
		if(FileSaveLoad.Read(path, m_buf, m_size) == false) {
			m_buf = null;
		}
	}

	void	WriteWait() {
		ms_state = STATE.SUCCESS;
	}

	void	ReadWait() {
		ms_state = STATE.READ_END;
	}


}

public class ScreenSaveWork
{
	public static string filename = "SystemData2";

	public static void	Write (bool isFullScreen) {
		string path = (Application.persistentDataPath + "/" + filename);
		FileSaveLoad.Write(path, new byte[] { (byte)(isFullScreen ? 1 : 0) }, 1);
	}

	/// <summary>
	/// Full screen saved by Write is put back as ScreenCtrl switches to it, so the window size at boot is
	/// kept for going back to a window.
	/// </summary>
	public static void	Read () {
		string path = (Application.persistentDataPath + "/" + filename);
		byte[] buf = new byte[1];
		if (FileSaveLoad.Read(path, buf, 1) && buf[0] != 0 && !Screen.fullScreen) {
			ScreenCtrl.ChangeFullScreen();
		}
	}

}

public class FileSaveLoad {

	public static bool	Write(string path, byte[] buf, int size) {
		bool result = true;
		
		try
		{
			// FileMode.Create replaces any existing file, and the first size bytes of buf are
			// written.
			System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
			fs.Write(buf, 0, size);
			fs.Dispose();
		}
		catch(System.Exception exception)
		{
			result = false;
		}
		return result;
	}

	public static bool	Read(string path, byte[] buf, int size) {
		bool result = true;
		
		try
		{
			// FileMode.Open throws when the file is missing, so a missing file makes this return
			// false.
			System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
			fs.Read(buf, 0, size);
			fs.Dispose();
		}
		catch(System.Exception exception)
		{
			result = false;
		}
		return result;
	}

}
