/*
 * Holds the scenario record table and the scenario message text behind a lazily created singleton
 * reached through static wrappers. Load reads the record file and uses the message index briefly
 * to work out each record's page count, then drops the text again. LoadText must therefore be
 * called after Load before GetMessage returns anything. Other methods fill selectIdTable with id
 * lists filtered by menu, area and viewed flags, or in viewing order. GetMessage slices one
 * message out of the byte table and expands brace placeholders.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


//シナリオ管理マネージャ
internal class ScenarioManager
{
	
	// ジャンル
	public const int PROLOGUE	= 1;
	public const int OPENING	= 2;
	public const int SCENARIO	= 3;
	public const int OTHER		= 4;
	public const int GOVERNMENT	= 5;
	
    // シナリオメッセージ
    const string MSG_SCENARIO_JAPAN = "msg_scenario_japan.bin";
    const string MSG_SCENARIO_ENGLISH = "msg_scenario_english.bin";

	private const string SCENARIO_DATA_FILE = "scenario_data.bin";
	
    // シングルトン用クラス
	private static ScenarioManager ms_instance = null;
 
    // ロード判定用
	private bool m_isLoad;
	private bool m_isTextLoad;
	/// <summary>
	/// Message tables: m_idTable maps a message id to its entry index, m_posTable holds each
	/// entry's end offset into m_msgTable, and m_msgTable holds the UTF-8 bytes of all messages
	/// back to back.
	/// </summary>
	private Dictionary<int, int> m_idTable;
	private int[]				m_posTable;
	private byte[]				m_msgTable;
	
	// シナリオ再生データ
	private ScenarioRecord[]	m_scenarioRecord;
	/// <summary>
	/// m_selectIdTable is the list built by the last SetBrowseMenuIdScenario or SetProgressionOrder
	/// call.
	/// </summary>
	private int[]				m_selectIdTable;
	private int					m_selectId;
	
	//------------------------------------------------------------
	//コンストラクタ
	protected ScenarioManager()
	{
	}
	
	// 唯一のインスタンスを取得する
	public static ScenarioManager instance
	{
		get 
		{
			// インスタンスが未生成の場合は生成する
			if (ms_instance == null)
			{
				ms_instance = new ScenarioManager(); 
			}
			return ms_instance; 
		}

	}
	
	// シナリオテーブル
	public static ScenarioRecord[] scenarioRecord
	{
		get{ return instance.m_scenarioRecord; }
	}
	
	// 選択中のシナリオ一覧
	public static int[] selectIdTable
	{
		get{ return instance.m_selectIdTable; }
	}
	
	// 現在選択中のシナリオID
	public static int selectId
	{
		get { return instance.m_selectId; }
		set { instance.m_selectId = value; }
	}
	
	// 読み込み
	public static void Load()
	{
		instance._Load();
	}
	// テキストの読み込み
	public static void LoadText()
	{
		instance._LoadText();	
	}
	// 解放
	public static void Release()
	{
		// Drops the singleton; the next access creates a new, unloaded instance.
		ms_instance = null;
	}
	// テキストの解放
	public static void ReleaseText()
	{
		instance._ReleaseText();	
	}

	// メニューIDによるシナリオ一覧を作成
	public static int[] GetMenuIdToScenarioId(int menuId, int area = 0)
	{
		return instance._GetMenuIdToScenarioId(menuId, area);
	}
	// 引数のメニューに登録されているシナリオ一覧を作成する
	public static void SetBrowseMenuIdScenario(int menuId, int area = 0)
	{
		instance._SetBrowseMenuIdScenario(menuId, area);
	}
	// 閲覧フラグ順にリストを作成
	public static void SetProgressionOrder()
	{
		instance._SetProgressionOrder();
	}
	// シナリオ中に一回も成功していない挑戦をしていたら真
	public static bool CheckNewFlag(int menuId)
	{
		// Area 0 takes every area, and only viewed scenarios are listed. The result is therefore
		// true when any viewed scenario of the menu still has its new flag set; an empty list
		// gives false.
		int[] ids = GetMenuIdToScenarioId(menuId, 0);
		bool cf = false;
		for (int i=0; i<ids.Length; i+=1)
		{
			if (GameCore.m_partyWork._record_new_flag[ids[i]])
			{
				cf = true;
				break;
			}
		}
		return cf;
	}
	
	//メッセージを取得
	public static string GetMessage(int id)
	{
		return instance._GetMessage(id);
	}
	//シナリオデータを一件取得
	public static ScenarioRecord? GetScenarioRecordData(int id)
	{
		return instance._GetScenarioRecordData(id);
	}
	
	//主人公シナリオを調べる
	public static bool IsHeroScenario(ScenarioRecord sr)
	{
		bool bl = false;
		
		// The first entry of _tsuikajun selects which character flag of the record is checked;
		// values outside 0 to 7 give false.
		switch(GameCore.m_partyWork._tsuikajun[0])
		{
			case 0: if(sr.julian)		{bl = true;}	break;
			case 3: if(sr.thomas)		{bl = true;}	break;
			case 5: if(sr.mikhail)		{bl = true;}	break;
			case 4: if(sr.khalid)		{bl = true;}	break;
			case 2: if(sr.sarah)		{bl = true;}	break;
			case 1: if(sr.ellen)		{bl = true;}	break;
			case 6: if(sr.monika)		{bl = true;}	break;
			case 7: if(sr.katarina)		{bl = true;}	break;
		}
	
		return bl;
	}

	
	protected void _Load ()
	{
		// Loading happens once; later calls return at once even after the text was released. The
		// text is loaded first because the page counts below need m_idTable.
		if(m_isLoad)
		{
			return;
		}
		
		// メッセージを読み込む
		_LoadText();

		// scenario_data.bin を読み込む設定
		ChunkFile cf = new ChunkFile(Util.fopen(SCENARIO_DATA_FILE));
		// The record file starts with the record count. Each record is a ushort id, menu, area and
		// map bytes, eight character bytes and an int message number.
		uint dataNum = cf.ReadUInt32();
		
		//IDに空きが出るような場合があるので
		//IDが歯抜けにならないようにデータを作る
		List<ScenarioRecord> temp = new List<ScenarioRecord>();
		int j = 0;
		// テーブルの数だけ読む
		for(int i = 0; i < dataNum; i++)
		{
			ushort id = cf.ReadUInt16();
			ScenarioRecord sr = new ScenarioRecord();
			
			// Blank records fill any gap before each id so that array index equals id: ids 0, 1
			// and 4 produce entries 0 to 4, with 2 and 3 blank. The filler expects ids to arrive
			// in ascending order.
			for(; j != id; j++)
			{
				ScenarioRecord tmp = new ScenarioRecord();
				tmp.id = System.Convert.ToUInt16(j);
				temp.Add(tmp);
			}
			
			sr.id			= id;
			sr.menu			= cf.ReadByte();							//所属するメニューID
			sr.area			= cf.ReadByte();							//所属エリア
			sr.map			= cf.ReadByte();							//対応するマップID
			sr.julian		= System.Convert.ToBoolean( cf.ReadByte() );//この主人公のシナリオか
			sr.thomas		= System.Convert.ToBoolean( cf.ReadByte() );
			sr.mikhail		= System.Convert.ToBoolean( cf.ReadByte() );
			sr.khalid		= System.Convert.ToBoolean( cf.ReadByte() );
			sr.sarah		= System.Convert.ToBoolean( cf.ReadByte() );
			sr.ellen		= System.Convert.ToBoolean( cf.ReadByte() );
			sr.monika		= System.Convert.ToBoolean( cf.ReadByte() );
			sr.katarina		= System.Convert.ToBoolean( cf.ReadByte() );
			sr.msgNum		= cf.ReadInt32();							//対応するメッセージID
			
			temp.Add(sr);
			j++;
		}
		m_scenarioRecord = temp.ToArray();
		cf.Close();
		
		// A record's page count is the number of message entries from its message up to the next
		// record that has one. Example: message indices 10 and 13 give 3 pages; the last record
		// with a message counts to the end of the table.
		for(int i = 0; i < m_scenarioRecord.Length; i++)
		{
			//本文が存在しないシナリオなら処理しない
			int msg = m_scenarioRecord[i].msgNum;
			if(msg > 0)
			{
				int mis = m_idTable[msg];
				int mie = 0;
				
				//対応する本文番号を探す
				for(int k = i+1; k < m_scenarioRecord.Length; k++)
				{
					mie = m_scenarioRecord[k].msgNum;
					if(mie > 0)
					{
						int mi = m_idTable[mie];
						m_scenarioRecord[i].page = System.Convert.ToByte(mi-mis);
						break;
					}
				}
				
				//対応する本文が無い場合は
				//テーブルの実数からページ数を計算
				if(mie == 0)
				{
					int end = m_idTable.Count;
					m_scenarioRecord[i].page = System.Convert.ToByte(end-mis);
				}
			}
		}
		
		// 解放
		_ReleaseText();
		//シナリオ登録完了
		m_isLoad = true; 
	}

	protected void _LoadText()
	{
		// 読込済み？
		if (m_isTextLoad)
		{
			return;
		}
		// テキストファイルを読み込む
		int iLanguage = GameCore.m_userProfile.language;
		
		// Language 0 reads the Japanese file; any other value reads the English one.
		string strFileName = string.Empty;
		// ファイル読み込みの分岐
		if (iLanguage == 0)
		{
			strFileName = MSG_SCENARIO_JAPAN;
		}
		else
		{
			strFileName = MSG_SCENARIO_ENGLISH;
		}
		
		// 読み込み開始
		ChunkFile cf = new ChunkFile(Util.fopen(strFileName));
		int num = 0;

		// チャンクの数だけ読む
		num = cf.ReadUInt16();
		
		// Each header entry is an int id and an int end offset. The id maps to its entry index so
		// its offsets can be found by position; a repeated id makes Dictionary.Add throw.
		m_idTable = new Dictionary<int, int>();
		m_posTable = new int[num];
		
		for (int i=0; i<num; i+=1)
		{
			int id  = cf.ReadInt32();
			int pos = cf.ReadInt32();
			
			m_idTable .Add(id, i);
			m_posTable[i] = pos;
		}
		Stream stream = cf.BaseStream;
		// Everything after the header is message bytes, read one at a time up to the end of the
		// stream.
		m_msgTable = new byte[stream.Length - stream.Position];
		for (int i=0; i<m_msgTable.Length; i+=1)
		{
			m_msgTable[i] = cf.ReadByte();
		}
		// ロード処理の終わり
		cf.Close();
		//読み込み済み
		m_isTextLoad = true;
	}
	
	protected void _ReleaseText()
	{
		m_idTable	= null;
		m_posTable	= null;
		m_msgTable	= null;
		m_isTextLoad = false;
	}
	
	protected int[] _GetMenuIdToScenarioId(int menuId, int area = 0)
	{
		List<int> lt = new List<int>();
				
		// Records are scanned in array order, which is id order, so the result is sorted by id.
		// Area 0 skips the area test, and records not marked viewed in _record_flag are left out.
		for(int i = 0; i < m_scenarioRecord.Length; i++)
		{
			//メニューIDチェック
			if(m_scenarioRecord[i].menu == menuId)
			{
				//エリアIDが指定されていたら
				if(area > 0)
				{
					//エリアIDチェック
					if(m_scenarioRecord[i].area != area) {continue;}
				}
				
				//閲覧フラグをチェック
				if(GameCore.m_partyWork._record_flag[m_scenarioRecord[i].id])
				{
					lt.Add(m_scenarioRecord[i].id); 
				}
			}
		}
		
		return lt.ToArray();
	}
	
	protected void _SetBrowseMenuIdScenario(int menuId, int area = 0)
	{
		m_selectIdTable = _GetMenuIdToScenarioId(menuId, area);
	}
	
	protected void _SetProgressionOrder()
	{
		List<int> lt = new List<int>();
		PartyWork partyWork = GameCore.m_partyWork;
		
		//閲覧フラグを順に
		for(int i = 0; i < partyWork._record_narabi.Length; i++)
		{
			// Viewing order comes from _record_narabi; entries of 0 or less are skipped, and the
			// rest are taken as scenario ids in stored order.
			if(partyWork._record_narabi[i] > 0)
				lt.Add(partyWork._record_narabi[i]);
		}
		m_selectIdTable = lt.ToArray();
	}

	protected string _GetMessage(int id)
	{
		// データがロードされているかチェック
		if(!m_isLoad || !m_isTextLoad)
		{
			// Both the records and the text must be loaded. Since Load releases the text, LoadText
			// has to follow it, or this returns an empty string.
			return string.Empty;
		}
		
		// An id missing from the table makes the dictionary indexer throw KeyNotFoundException.
		// Entry ti spans from the previous entry's end offset (0 for the first) to its own:
		// offsets 12 and 30 give entry 1 the 18 bytes from 12 to 29.
		int ti = m_idTable[id];
		int start = 0;
		if (ti > 0)
		{
			start = m_posTable[ti - 1];
		}
		int end = m_posTable[ti];
		byte[] bytes = new byte[end - start];
		// The element size of a byte array is 1, so the copy offsets and length equal byte counts.
		int size = System.Runtime.InteropServices.Marshal.SizeOf(m_msgTable.GetType().GetElementType());
		System.Buffer.BlockCopy( m_msgTable, start * size, bytes, 0, bytes.Length * size );
		string data = System.Text.Encoding.UTF8.GetString(bytes);
		TokusyuMozi(ref data);
		
		// データを取得
		return data;
	}
	
	protected ScenarioRecord? _GetScenarioRecordData(int id)
	{
		// Linear search by id; returns null when no record matches.
		for(int i = 0; i < m_scenarioRecord.Length; i++)
		{
			if(m_scenarioRecord[i].id == id)
				return m_scenarioRecord[i];
		}
		return null;
	}
	
	// データ関連
	protected void TokusyuMozi(ref string str)
	{
		// Each pass takes the first '{' and the first '}', replaces every copy of that token at
		// once and scans again. Names not in the switch become empty, and the method returns once
		// no '{' or no '}' remains. Example: "{HERO} and {E}" becomes the hero name, " and ", then
		// "É".
		while(true)
		{
			int start	= str.IndexOf('{');			//置き換える用語の開始位置	
			int end	= str.IndexOf('}');			    //置き換える用語の終了位置
			
			if(start < 0 || end < 0)				//　{が無くなったらreturn
				return;
			
			end += 1;								//ここの処理の手間
			
			string hit		= str.Substring(start, end - start);				//{〜}
			string contents	= hit.Substring(1, hit.Length - 2);					//{}を除いcomon.name_で取得する用
			string texte	= string.Empty;	//置き換える文字列
			
			//特殊文字を検出
			switch(contents)
			{
				case "color":								//リボンの色
				{
					//色フラグの一次取得
					int flag_index = GameCore.m_scriptDrive.data.IndexOfFlagName("fcolor");
					// The fcolor flag value indexes the name array; 0 gives an empty string, and
					// values above 6 also give an empty string.
					int flag_num = GameCore.m_partyWork._flag_tbl[flag_index];
					
					if(flag_num > 6)
					{
						texte = string.Empty;
						break;
					}
					string[] color = new string[]{"","青","ムラサキ","ミドリ","赤","白","黄"};
					texte = color[flag_num];
					break;
				}
				case "HERO": texte = GameCore.m_partyWork._hero_name; break;	//主人公の名前
				case "KHALID":	texte = MenuManager.GetCharaName(MemberData.NO.KHALID); break;
				case "MICHAEL":	texte = MenuManager.GetCharaName(MemberData.NO.MIKHAIL); break;
				case "MONICA":	texte = MenuManager.GetCharaName(MemberData.NO.MONICA); break;
				case "CATALINA":texte = MenuManager.GetCharaName(MemberData.NO.KATARINA); break;
				case "JULIAN":	texte = MenuManager.GetCharaName(MemberData.NO.JULIAN); break;
				case "THOMAS":	texte = MenuManager.GetCharaName(MemberData.NO.THOMAS); break;
				case "ELLEN":	texte = MenuManager.GetCharaName(MemberData.NO.ELLEN); break;
				case "SARAH":	texte = MenuManager.GetCharaName(MemberData.NO.SARAH); break;
				case "E":		texte = "É"; break;
				case "e":		texte = "é"; break;
				case "-":		texte = "—"; break;
			}
			
			str = str.Replace(hit, texte);
			
		}
	}

}
