/*
 * Runs one save-file write or read at a time through a hidden GameObject that performs the disk
 * work in its Update. Write or Read records the slot and a start state in static fields and
 * creates the object only if none exists. The next Update does the file work and moves to
 * READ_GET_WAIT, SUCCCESS, ERROR or the broken-file dialog state. Callers poll the static queries,
 * take the text with GetReadFile, and a later Update destroys the object. The final state remains
 * readable after that.
 */
using System;
using System.IO;
using Steamworks;
using UnityEngine;

public class CommonSaveLoad : MonoBehaviour
{
	private enum STATE
	{
		NONE,
		WRITE_START,
		READ_START,
		READ_GET_WAIT,
		STORAGE_ERROR,
		BROKEN_ERROR,
		SUCCCESS,
		ERROR
	}

	/// <summary>
	/// Computed once, when the type is first used, from the Documents folder, the product name and
	/// the current Steam user id, so each account gets its own directory; every slot file sits
	/// directly inside it.
	/// </summary>
	public static string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/My Games/" + Application.productName + "/Steam/" + SteamUser.GetSteamID().ToString() + "/";

	/// <summary>
	/// When set, a corrupt file ends in ERROR straight away instead of showing the reset dialog
	/// first.
	/// </summary>
	public static bool notErrorDialog = false;

	/// <summary>
	/// Static and shared by every caller; WriteReadEnd clears only the instance, so SUCCCESS or
	/// ERROR stays readable until the next Write or Read overwrites it.
	/// </summary>
	private static STATE ms_state = STATE.NONE;

	private static CommonSaveLoad ms_instance = null;

	private static int ms_slot;

	private string m_json;

	private MenuResetDialog m_dialog;

	public static bool IsSaveData(int slot)
	{
		return File.Exists(GetFilePath(slot));
	}

	public static DateTime GetLastWriteDateTime(int slot_no)
	{
		string filePath = GetFilePath(slot_no);
		if (File.Exists(filePath))
		{
			return File.GetLastWriteTime(filePath);
		}
		return DateTime.MinValue;
	}

	/// <summary>
	/// Returns false and changes nothing while an earlier operation's object still exists;
	/// otherwise the JSON is built now and written on the object's next Update.
	/// </summary>
	public static bool Write(SaveData.JsonSaveData data, int slot)
	{
		if (Create())
		{
			ms_slot = slot;
			ms_state = STATE.WRITE_START;
			ms_instance.m_json = JsonUtility.ToJson(data);
			return true;
		}
		return false;
	}

	public static bool Read(int slot)
	{
		if (Create())
		{
			ms_slot = slot;
			ms_state = STATE.READ_START;
			return true;
		}
		return false;
	}

	/// <summary>
	/// True from Write or Read until WriteReadEnd runs, which is how SaveData detects that a write
	/// has finished.
	/// </summary>
	public static bool IsCurrentWriteRead()
	{
		return ms_instance != null;
	}

	/// <summary>
	/// ERROR counts as done so that waiting callers stop; GetReadFile then returns an empty string.
	/// </summary>
	public static bool IsGetReadFileWait()
	{
		if (ms_state == STATE.READ_GET_WAIT || ms_state == STATE.ERROR)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the first call after a successful read gets the text, because it moves the state to
	/// SUCCCESS and any later call returns empty.
	/// </summary>
	public static string GetReadFile()
	{
		if (ms_state == STATE.READ_GET_WAIT)
		{
			ms_state = STATE.SUCCCESS;
			return ms_instance.m_json;
		}
		return string.Empty;
	}

	public static bool IsWriteReadSuccess()
	{
		return ms_state == STATE.SUCCCESS;
	}

	public static bool IsWriteReadError()
	{
		return ms_state == STATE.ERROR;
	}

	private static bool Create()
	{
		if (ms_instance == null)
		{
			ms_instance = new GameObject().AddComponent<CommonSaveLoad>();
			return true;
		}
		return false;
	}

	private static string GetFilePath(int slot)
	{
		string text = folderPath + "save_data" + slot;
		Debug.Log("###GetFilePath : " + text);
		return text;
	}

	private void WriteReadEnd()
	{
		ms_instance = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void WriteFile()
	{
		string s = m_json;
		Debug.Log("保存先フォルダ" + folderPath);
		if (!Directory.Exists(folderPath))
		{
			Directory.CreateDirectory(folderPath);
		}
		// FileMode.Create truncates an existing file, so each write fully replaces the slot.
		FileStream fileStream = new FileStream(GetFilePath(ms_slot), FileMode.Create, FileAccess.Write);
		BinaryWriter binaryWriter = new BinaryWriter(fileStream);
		// BinaryWriter stores the string with a length prefix, the same format ReadString expects
		// in ReadFile.
		binaryWriter.Write(s);
		binaryWriter.Close();
		fileStream.Close();
		ms_state = STATE.SUCCCESS;
	}

	private void ReadFile()
	{
		string filePath = GetFilePath(ms_slot);
		Debug.Log("###Load" + filePath + "Load Start");
		// A missing file moves the state to ERROR, so the read ends without a result.
		if (!File.Exists(filePath))
		{
			ms_state = STATE.ERROR;
			return;
		}
		FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
		BinaryReader binaryReader = new BinaryReader(fileStream);
		if (binaryReader != null)
		{
			try
			{
				// Throws if the file is shorter than its length prefix says, which sends a damaged
				// file to the catch block.
				string m_json = binaryReader.ReadString();
				this.m_json = m_json;
			}
			catch
			{
				binaryReader.Close();
				fileStream.Close();
				if (!notErrorDialog)
				{
					// Slot 0 gets its own message id; other slots put the slot number into the
					// message through the SAVE_ID token.
					MENU_ID id = ((ms_slot == 0) ? MENU_ID.SAVE_BROKEN_ERROR_AUTO : MENU_ID.SAVE_BROKEN_ERROR);
					if (ms_slot != 0)
					{
						MenuListText.SetTokusyumoji("SAVE_ID", ms_slot.ToString());
					}
					m_dialog = new MenuResetDialog(id);
					m_dialog.Initialize_();
					ms_state = STATE.BROKEN_ERROR;
				}
				else
				{
					ms_state = STATE.ERROR;
				}
				// The unreadable file is removed on both paths, so the slot counts as empty
				// afterwards.
				File.Delete(filePath);
				return;
			}
			binaryReader.Close();
			fileStream.Close();
			ms_state = STATE.READ_GET_WAIT;
		}
	}

	private void Update()
	{
		switch (ms_state)
		{
		case STATE.WRITE_START:
			WriteFile();
			break;
		case STATE.READ_START:
			ReadFile();
			break;
		case STATE.STORAGE_ERROR:
		case STATE.BROKEN_ERROR:
			// While the dialog is up, IsGetReadFileWait stays false, so readers keep waiting until
			// the player cancels and the state becomes ERROR.
			if (m_dialog != null)
			{
				m_dialog.Update_();
				if (m_dialog.IsCancel())
				{
					m_dialog.Release_();
					m_dialog = null;
					ms_state = STATE.ERROR;
				}
			}
			break;
		// Both end states tear the object down one frame after they are set, leaving the static
		// state behind for the callers.
		case STATE.ERROR:
		case STATE.SUCCCESS:
			WriteReadEnd();
			break;
		}
	}

	public static void SaveDataDelete()
	{
		// Walks slots 0 through 16, matching the 17 entries of SaveData.Slot; missing files are
		// skipped.
		for (int i = 0; i < 17; i++)
		{
			string filePath = GetFilePath(i);
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
		}
	}
}
