/*
 * Turns the live game state in GameCore into slot files through CommonSaveLoad and back, and keeps
 * a per-slot summary in m_SaveData. Save, Load and CreateSaveDataInfo each run only when no other
 * operation is active; they set a static state and create a temporary GameObject whose Update
 * polls CommonSaveLoad until the operation ends, then resets the state and destroys itself. A save
 * file holds 42 player entries and one party entry, each JSON text inside an outer JSON object.
 * Non-auto saves store a rising counter in the party data, which the slot scan uses to find the
 * newest save.
 */
using System;
using System.Collections;
using UnityEngine;

public class SaveData : MonoBehaviour
{
	public class SimplePlayerWork
	{
		public ushort _number;

		public ushort _looks;

		public ushort _hp;

		public ushort _lp;

		public ushort _lp_max;

		public ushort _waza_p;

		public ushort _waza_p_max;

		public ushort _jyutu_p;

		public ushort _jyutu_p_max;
	}

	public class SimplePartyWork
	{
		public string _hero_name;

		public int _party_money;

		public int _play_time;

		public string _hero_map_name;

		public ushort _formation;
	}

	public class JsonSaveData
	{
		public string[] m_playerWork;

		public string m_partyWork;
	}

	public class SaveDataOne
	{
		public SimplePlayerWork[] m_playerWork;

		public SimplePartyWork m_partyWork;
	}

	private enum STATE
	{
		NONE,
		SAVE,
		LOAD,
		CREATE_DATA_INFO,
		CURRENT_CREATE_DATA_INFO
	}

	/// <summary>
	/// Slot 0 is the auto save; SlotMax gives the 17 used for the summary array and every slot
	/// loop.
	/// </summary>
	public enum Slot
	{
		AutoSave = 0,
		Slot_1 = 1,
		Slot_2 = 2,
		Slot_3 = 3,
		Slot_4 = 4,
		Slot_5 = 5,
		Slot_6 = 6,
		Slot_7 = 7,
		Slot_8 = 8,
		Slot_9 = 9,
		Slot_10 = 10,
		Slot_11 = 11,
		Slot_12 = 12,
		Slot_13 = 13,
		Slot_14 = 14,
		Slot_15 = 15,
		Slot_16 = 16,
		SlotMax = 17
	}

	public const int REQUIRED_CAPACITY_MB = 10;

	/// <summary>
	/// Summary per slot, null where no file exists; UpdateSaveDataOne fills entries from the
	/// current GameCore state.
	/// </summary>
	public static SaveDataOne[] m_SaveData = new SaveDataOne[17];

	public static int m_saveDataNum = 0;

	public static int m_CurrentSaveLoadSlot = 0;

	/// <summary>
	/// Highest save counter seen; each non-auto Save increments it first and stores it in the party
	/// data.
	/// </summary>
	public static uint m_saveCount = 0u;

	private static int ms_saveLoadSlot = 0;

	private static STATE ms_state = STATE.NONE;

	/// <summary>
	/// A call while another save, load or scan is running is ignored without notice.
	/// </summary>
	public static void Save(int slot)
	{
		if (ms_state != STATE.NONE)
		{
			return;
		}
		Debug.Log("###Save : " + slot);
		JsonSaveData jsonSaveData = new JsonSaveData();
		jsonSaveData.m_playerWork = new string[42];
		for (int i = 0; i < 42; i++)
		{
			jsonSaveData.m_playerWork[i] = JsonUtility.ToJson(GameCore.m_playerWork[i]);
		}
		if (slot != 0)
		{
			// Only numbered slots get the counter, so the auto save never decides which slot is
			// newest.
			GameCore.m_partyWork._spare[0] = Convert.ToInt32(++m_saveCount);
		}
		jsonSaveData.m_partyWork = JsonUtility.ToJson(GameCore.m_partyWork);
		// Data is serialized now; the state and watching object exist only if CommonSaveLoad
		// accepted the write.
		if (WriteFile(jsonSaveData, slot))
		{
			ms_state = STATE.SAVE;
			ms_saveLoadSlot = slot;
			Create();
		}
	}

	public static void Load(int slot)
	{
		if (ms_state == STATE.NONE && ReadFile(slot))
		{
			ms_state = STATE.LOAD;
			ms_saveLoadSlot = slot;
			Create();
		}
	}

	public static void CreateSaveDataInfo()
	{
		if (ms_state == STATE.NONE)
		{
			ms_state = STATE.CREATE_DATA_INFO;
			Create();
		}
	}

	private static void Create()
	{
		new GameObject().AddComponent<SaveData>();
	}

	private static bool WriteFile(JsonSaveData json, int slot)
	{
		return CommonSaveLoad.Write(json, slot);
	}

	/// <summary>
	/// The summary and current slot change only after a successful write, and the auto save never
	/// becomes the current slot.
	/// </summary>
	private void WriteEnd()
	{
		if (CommonSaveLoad.IsWriteReadSuccess())
		{
			UpdateSaveDataOne(ms_saveLoadSlot);
			if (ms_saveLoadSlot != 0)
			{
				m_CurrentSaveLoadSlot = ms_saveLoadSlot;
			}
		}
		ms_state = STATE.NONE;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private static bool ReadFile(int slot)
	{
		return CommonSaveLoad.Read(slot);
	}

	/// <summary>
	/// An empty result, from a missing file, a damaged file or text already taken, leaves GameCore
	/// unchanged, as does JSON that fails to parse.
	/// </summary>
	private static void SetReadFile()
	{
		string readFile = CommonSaveLoad.GetReadFile();
		if (readFile == null || readFile.Length <= 0)
		{
			return;
		}
		JsonSaveData jsonSaveData;
		try
		{
			jsonSaveData = JsonUtility.FromJson<JsonSaveData>(readFile);
		}
		catch (Exception)
		{
			Debug.Log("### Json Error");
			return;
		}
		for (int i = 0; i < 42; i++)
		{
			GameCore.m_playerWork[i] = JsonUtility.FromJson<PlayerWork>(jsonSaveData.m_playerWork[i]);
		}
		GameCore.m_partyWork = JsonUtility.FromJson<PartyWork>(jsonSaveData.m_partyWork);
		// After loading, player entries 33 through 40 are set to entry 18.
		for (int j = 33; j < 41; j++)
		{
			GameCore.m_playerWork[j] = GameCore.m_playerWork[18];
		}
	}

	/// <summary>
	/// Runs whether or not the read succeeded, so a numbered slot becomes current even when its
	/// file could not be loaded.
	/// </summary>
	private void ReadEnd()
	{
		if (ms_saveLoadSlot != 0)
		{
			m_CurrentSaveLoadSlot = ms_saveLoadSlot;
		}
		ms_state = STATE.NONE;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private static bool IsWriteReadEnd()
	{
		return !CommonSaveLoad.IsCurrentWriteRead();
	}

	private static bool IsGetReadFileWait()
	{
		return CommonSaveLoad.IsGetReadFileWait();
	}

	public static bool IsCurrentSaveLoad()
	{
		return ms_state != STATE.NONE;
	}

	public static bool IsSaveLoadSuccess()
	{
		return CommonSaveLoad.IsWriteReadSuccess();
	}

	/// <summary>
	/// Loads each existing slot in turn into GameCore to rebuild every summary, waiting a frame at
	/// a time for each read to finish.
	/// </summary>
	private IEnumerator ReadSimple()
	{
		int latestSlot = 0;
		uint saveMaxCount = 0u;
		m_SaveData = new SaveDataOne[17];
		m_saveDataNum = 0;
		int i = 0;
		while (i < 17)
		{
			if (CommonSaveLoad.IsSaveData(i))
			{
				ReadFile(i);
				while (!IsGetReadFileWait())
				{
					yield return null;
				}
				SetReadFile();
				if (IsSaveLoadSuccess())
				{
					UpdateSaveDataOne(i);
				}
				if (i != 0)
				{
					// Picks the numbered slot with the highest counter; the strict comparison
					// keeps the lower slot on a tie, e.g. counters 5 in slot 1 and 9 in slot 3
					// give slot 3 and m_saveCount 9.
					uint num = Convert.ToUInt32(GameCore.m_partyWork._spare[0]);
					if (saveMaxCount < num)
					{
						saveMaxCount = num;
						latestSlot = i;
					}
				}
				// Gives CommonSaveLoad a frame to destroy its object so the next slot's Read can
				// create a new one.
				yield return null;
			}
			else
			{
				m_SaveData[i] = null;
			}
			i++;
		}
		m_CurrentSaveLoadSlot = latestSlot;
		m_saveCount = saveMaxCount;
		// Called once all slots have been read, after each load has overwritten GameCore's live
		// data.
		GameCore.InitWork();
		Debug.Log("###ReadSimple end");
		ms_state = STATE.NONE;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public static void UpdateSaveDataOne(int slot_no)
	{
		if (slot_no < 0 || slot_no >= 17)
		{
			return;
		}
		Debug.Log("###UpdateSaveDataOne : " + slot_no);
		if (slot_no == 0)
		{
			Debug.Log("オートセーブデータ変更した");
		}
		PartyWork partyWork = GameCore.m_partyWork;
		PlayerWork[] playerWork = GameCore.m_playerWork;
		if (m_SaveData[slot_no] == null)
		{
			m_saveDataNum++;
			m_SaveData[slot_no] = new SaveDataOne();
		}
		// One entry per party member in the order given by _tsuikajun, which holds indices into
		// the player array; values are cast to ushort and keep only their low 16 bits.
		m_SaveData[slot_no].m_playerWork = new SimplePlayerWork[partyWork._party_number];
		for (int i = 0; i < m_SaveData[slot_no].m_playerWork.Length; i++)
		{
			int num = partyWork._tsuikajun[i];
			SimplePlayerWork simplePlayerWork = new SimplePlayerWork();
			simplePlayerWork._number = (ushort)num;
			simplePlayerWork._looks = (ushort)playerWork[num]._looks;
			simplePlayerWork._hp = (ushort)playerWork[num]._hp;
			simplePlayerWork._lp = (ushort)playerWork[num]._lp;
			simplePlayerWork._lp_max = (ushort)playerWork[num]._lp_max;
			simplePlayerWork._waza_p = (ushort)playerWork[num]._waza_p;
			simplePlayerWork._waza_p_max = (ushort)playerWork[num]._waza_p_max;
			simplePlayerWork._jyutu_p = (ushort)playerWork[num]._jyutu_p;
			simplePlayerWork._jyutu_p_max = (ushort)playerWork[num]._jyutu_p_max;
			m_SaveData[slot_no].m_playerWork[i] = simplePlayerWork;
		}
		SimplePartyWork simplePartyWork = new SimplePartyWork();
		simplePartyWork._hero_name = partyWork._hero_name;
		simplePartyWork._party_money = partyWork._party_money;
		simplePartyWork._play_time = partyWork._play_time;
		simplePartyWork._hero_map_name = partyWork._hero_map_name;
		simplePartyWork._formation = (ushort)partyWork._formation;
		m_SaveData[slot_no].m_partyWork = simplePartyWork;
	}

	private void Update()
	{
		switch (ms_state)
		{
		case STATE.SAVE:
			// A write is finished once CommonSaveLoad's object is gone; WriteEnd then checks
			// whether it succeeded.
			if (IsWriteReadEnd())
			{
				WriteEnd();
			}
			break;
		case STATE.LOAD:
			if (IsGetReadFileWait())
			{
				SetReadFile();
				ReadEnd();
			}
			break;
		case STATE.CREATE_DATA_INFO:
			// Moving to a separate state before starting the coroutine keeps later frames from
			// starting it again.
			ms_state = STATE.CURRENT_CREATE_DATA_INFO;
			StartCoroutine("ReadSimple");
			break;
		case STATE.NONE:
			break;
		}
	}

	public static void SaveDataDelete()
	{
	}
}
