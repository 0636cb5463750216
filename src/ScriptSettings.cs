/*
 * Loads the script debugger's name tables (flags, NPCs, maps, items, action labels) from text
 * resources, answers index lookups on them and holds the scratch memory and run mode. The
 * constructor allocates every array, fills them through the Load methods, then calls Clear, which
 * also zeroes the flag and party tables in GameCore.m_partyWork, so that object must exist first.
 * Lookups are linear scans returning the first match or -1.
 */
using UnityEngine;
using System;
using System.Globalization;

public class ScriptSettings{
	public const int Kanji1MojiSize = 30;

	public const int LineInterval = 5;

	/// <summary>
	/// Arrays are allocated before the Load calls because each loader writes into them by index.
	/// </summary>
	public ScriptSettings() {
		flagName = new string[NumberOfFlags];
		workMem = new int[NumberOfWorkMem];
		npcName = new string[NumberOfNpcName, 2];
		mapName = new string[NumberOfMapName, 2];
		itemName = new string[NumberOfItemName, 2];
		actLabelName = new string[NumberOfActLabelName];
		actLabelAddress = new string[NumberOfActLabelName];
		this.flagLabelString = new string[NumberOfFlags];
		this.flagLabelIndex = new int[NumberOfFlags];
		this.LoadFlagName();
		this.LoadNpcName();
		this.LoadMapName();
		this.LoadItemName();
		this.LoadActLabelName();
		this.Clear();
		return;
	}

	public void Clear() {
		this.ClearFlag();
		this.ClearWorkMem();
		this.ClearParty();
		return;
	}

	/// <summary>
	/// Flag values live in GameCore.m_partyWork._flag_tbl; flagName[n] names entry n of that table.
	/// </summary>
	private void ClearFlag() {
		for (int num = 0; num < NumberOfFlags; num++) {
			GameCore.m_partyWork._flag_tbl[num] = 0;
		}
	}

	private void ClearWorkMem() {
		for (int num = 0; num < NumberOfWorkMem; num++) {
			this.workMem[num] = 0;
		}
	}

	/// <summary>
	/// Sets all six slots of both party order tables to 0xff.
	/// </summary>
	private void ClearParty() {
		for (int num = 0; num < 0x6; num++) {
			GameCore.m_partyWork._tsuikajun[num] = 0xff;
			GameCore.m_partyWork._narabi[num] = 0xff;
		}
	}

	public int IndexOfFlagName(string name) {
		for (int num = 0; num < NumberOfFlags; num++) {
			if (name == this.flagName[num]) {
				return num;
			}
		}
		return -1;
	}

	/// <summary>
	/// The position in NPCNumberLabel is the result, e.g. "nsarah" gives 2.
	/// </summary>
	public int IndexOfNPCNumberLabel(string name) {
		for (int num = 0; num < this.NPCNumberLabel.Length; num++) {
			if (name == this.NPCNumberLabel[num]) {
				return num;
			}
		}
		return -1;
	}

	/// <summary>
	/// Language 1 searches column 1 of mapName and every other language searches column 0.
	/// </summary>
	public int IndexOfMapName(string name) {
		if (GameCore.m_userProfile.language == 1) {
			for (int num = 0; num < NumberOfMapName; num++) {
				if (name == this.mapName[num, 1]) {
					return num;
				}
			}
		} else {
			for (int num = 0; num < NumberOfMapName; num++) {
				if (name == this.mapName[num, 0]) {
					return num;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Collects every flag name that starts with target into flagLabelString and flagLabelIndex and
	/// returns how many matched; slots past that count keep older results. Example: names "ev_a" at
	/// 3 and "ev_b" at 10 with target "ev" give entries ("ev_a",3), ("ev_b",10) and return 2. An
	/// empty target matches all 512.
	/// </summary>
	public int SearchFlagLabel(string target) {
		int num2 = 0;
		string str;
		for (int num = 0; num < NumberOfFlags; num++) {
			if (this.flagName[num].Length < target.Length) {
				continue;
			}
			str = this.flagName[num].Substring(0, target.Length);
			if (target != str) {
				continue;
			}
			if (num2 < NumberOfFlags) {
				this.flagLabelString[num2] = this.flagName[num];
				this.flagLabelIndex[num2] = num;
			}
			num2 = num2 + 1;
		}
		return num2;
	}

	private void LoadFlagName() {
		TextAsset asset;
		string[] strArray;
		string[] strArray2;
		asset = Resources.Load("r3script/r3flagname") as TextAsset;
		strArray = asset.text.Split('\n');
		Resources.UnloadAsset(asset);
		// 0x203 is 515 lines: 512 entries, the two leading lines and one more.
		if (strArray.Length > 0x203) {
			Debug.Log("読み込んだフラグの数が想定より多い。r3flagname.csv:" + strArray.Length.ToString());
		}
		strArray2 = strArray[0].Split(new char[] { ',' });
		if (strArray2[0] != "breath script flagname") {
			Debug.Log("フラグ名ファイルの内容が違う。r3flagname.csv:" + strArray[0]);
		}
		for (int num = 0; num < NumberOfFlags; num++) {
			// Flags beyond the file get a generated name, e.g. flag 7 becomes "flag0007", so every
			// slot is non-null.
			if ((num + 2) >= strArray.Length) {
				this.flagName[num] = "flag" + num.ToString("d4");
			} else {
				strArray2 = strArray[num + 2].Split(new char[] { ',' });
				this.flagName[num] = strArray2[0];
			}
		}
	}

	/// <summary>
	/// Unlike the flag loader there is no fallback: the file needs at least 258 lines, each with a
	/// '|', or indexing throws.
	/// </summary>
	private void LoadNpcName() {
		TextAsset asset;
		string[] strArray;
		string[] strArray2;
		asset = Resources.Load("r3script/r3npcname") as TextAsset;
		strArray = asset.text.Split('\n');
		Resources.UnloadAsset(asset);
		if (strArray.Length > 0x103) {
			Debug.Log("読み込んだnpcの数が想定より多い。r3npcname.csv:" + strArray.Length.ToString());
		}
		strArray2 = strArray[0].Split(new char[] { '|' });
		if (strArray2[0] != "breath NPC name list") {
			Debug.Log("NPC名ファイルの内容が違う。r3npcname.csv:" + strArray[0]);
		}
		for (int num = 0; num < NumberOfNpcName; num++) {
			strArray2 = strArray[num + 2].Split(new char[] { '|' });
			this.npcName[num, 0] = strArray2[0];
			this.npcName[num, 1] = strArray2[1];
		}
	}

	private void LoadMapName() {
		TextAsset asset;
		string[] strArray;
		string[] strArray2;
		asset = Resources.Load("r3script/r3mapname") as TextAsset;
		strArray = asset.text.Split('\n');
		Resources.UnloadAsset(asset);
		if (strArray.Length > 0x103) {
			Debug.Log("読み込んだマップの数が想定より多い。r3mapname.csv:" + strArray.Length.ToString());
		}
		strArray2 = strArray[0].Split(new char[] { '|' });
		if (strArray2[0] != "breath map name list") {
			Debug.Log("マップ名ファイルの内容が違う。r3mapname.csv:" + strArray[0]);
		}
		for (int num = 0; num < NumberOfMapName; num++) {
			strArray2 = strArray[num + 2].Split(new char[] { '|' });
			this.mapName[num, 0] = strArray2[0];
			this.mapName[num, 1] = strArray2[1];
		}
	}

	private void LoadItemName() {
		TextAsset asset;
		string[] strArray;
		string[] strArray2;
		asset = Resources.Load("r3script/r3itemname") as TextAsset;
		strArray = asset.text.Split('\n');
		Resources.UnloadAsset(asset);
		if (strArray.Length > 0x103) {
			Debug.Log("読み込んだアイテムの数が想定より多い。r3itemname.csv:" + strArray.Length.ToString());
		}
		strArray2 = strArray[0].Split(new char[] { '|' });
		if (strArray2[0] != "breath item name list") {
			Debug.Log("アイテム名ファイルの内容が違う。r3itemname.csv:" + strArray[0]);
		}
		for (int num = 0; num < NumberOfItemName; num++) {
			strArray2 = strArray[num + 2].Split(new char[] { '|' });
			this.itemName[num, 0] = strArray2[0];
			this.itemName[num, 1] = strArray2[1];
		}
	}

	/// <summary>
	/// Column 0 of each line is the address text and column 1 the label name.
	/// </summary>
	private void LoadActLabelName() {
		TextAsset asset;
		string[] strArray;
		string[] strArray2;
		asset = Resources.Load("r3script/r3actlabel") as TextAsset;
		strArray = asset.text.Split('\n');
		Resources.UnloadAsset(asset);
		if (strArray.Length > 0x43) {
			Debug.Log("読み込んだラベル名の数が想定より多い。r3actlabel.csv:" + strArray.Length.ToString());
		}
		strArray2 = strArray[0].Split(new char[] { ',' });
		if (strArray2[0] != "breath script move data") {
			Debug.Log("行動ラベル名ファイルの内容が違う。r3actlabel.csv:" + strArray[0]);
		}
		for (int num = 0; num < NumberOfActLabelName; num++) {
			// Stops before the last split element, so unread entries stay null.
			if ((num + 2) >= (strArray.Length - 1)) {
				break;
			}
			strArray2 = strArray[num + 2].Split(new char[] { ',' });
			this.actLabelAddress[num] = strArray2[0];
			this.actLabelName[num] = strArray2[1];
		}
	}

	public int IndexOfActLabelName(string name) {
		for (int num = 0; num < NumberOfActLabelName; num++) {
			if (name == this.actLabelName[num]) {
				return num;
			}
		}
		return -1;
	}

	/// <summary>
	/// Reorders characters 3-4 before 1-2 of the address and parses them as hex: characters 1234
	/// give "3412", i.e. 0x3412 (13330). Character 0 is ignored; a short or non-hex address throws.
	/// </summary>
	public int GetAddressOfActLabel(string name) {
		int num;
		string text;
		int num2;
		num = this.IndexOfActLabelName(name);
		if (num >= 0) {
			text = this.actLabelAddress[num].Substring(3, 2);
			text = text + this.actLabelAddress[num].Substring(1, 2);
			num2 = int.Parse(text, NumberStyles.HexNumber);
			return num2;
		}
		Debug.LogError("label error:" + name);
		return -1;
	}

	/// <summary>
	/// Static, so the run mode is shared by every instance.
	/// </summary>
	public static RunMode mode = RunMode.None;

	public static RunMode previousMode;

	public string[] flagName;

	public const int NumberOfFlags = 0x200;

	public const int NumberOfWorkMem = 0x100;

	/// <summary>
	/// 256 entries, zeroed by Clear.
	/// </summary>
	public int[] workMem;

	public const int MaxPartyMember = 0x6;

	public const int CapacityOfItemBukuro = 0x20;

	public string[,] npcName;

	private const int NumberOfNpcName = 0x100;

	public string[,] mapName;

	private const int NumberOfMapName = 0x100;

	public string[,] itemName;

	private const int NumberOfItemName = 0x100;

	public string[] actLabelName;

	public string[] actLabelAddress;

	private const int NumberOfActLabelName = 0x40;

	public string[] flagLabelString;

	public int[] flagLabelIndex;

	public string[] NPCNumberLabel = new string[] { "njulian", "nellen", "nsarah", "nthomas", "nharid", "nmikael", "nmonika", "nkathy", "nboy", "ntatiana" };

	public enum RunMode {

		None = 0x0,
		InputEventLabel = 0x1,
		RunEvent = 0x2,
		InputFlagLabel = 0x3,
		InputFlagValue = 0x4,
		LoadScriptFile = 0x5,
		Utility = 0x6

	}

}
