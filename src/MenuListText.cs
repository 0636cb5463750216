/*
 * Loads, for Japanese and English, an offset index and a UTF-8 text blob, and returns message text
 * by sheet and id. Each id's text is the run of bytes between the offsets stored at slots id − 1
 * and id. Before a string is returned, tokusyumoji replaces <...> or {...} tags with values
 * registered through SetTokusyumoji or with a few built-in substitutions. After a pass that leaves
 * no tags, it clears the registrations.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// メニューリストテキストクラス
/// </summary>
public class MenuListText
{
    /// <summary>シート番号（MenuSheetType の値）</summary>
    public static class Category
    {
        public const int FormName = 25;
        public const int TacticsName = 27;
        public const int CommanderTitle = 29;
    }
    public enum Elements
    {
        MAGIC = 8,
        MAGIC_ENEMY = 9,
        KIND_FORMATION = 11
    }
    /// <summary> インデックスリスト名 日本語版 </summary>
    const string MENU_LIST_NAME_JAPAN = "menu_list_japan.bin";
    /// <summary> テキスト名 日本語版 </summary>
    const string MENU_LIST_TEXT_JAPAN = "menu_list_japan_text.bin";
    /// <summary> インデックスリスト名 英語版 </summary>
    const string MENU_LIST_NAME_ENGLISH = "menu_list_english.bin";
    /// <summary> テキスト名 英語版 </summary>
    const string MENU_LIST_TEXT_ENGLISH = "menu_list_english_text.bin";

    /// <summary>日本語テキストテーブル</summary>
    static byte[] ms_MenuMsgTextJapan;

    /// <summary>英語テキストテーブル</summary>
    static byte[] ms_MenuMsgTextEnglish;
    


    /// <summary>テキスト初期化済みフラグ</summary>
    static bool ms_isInitialize = false;

    /// <summary>日本語リストインデックステーブル</summary>
    static int[][] ms_MenuMsgListJapan = new int[34][];

    /// <summary>英語リストインデックステーブル</summary>
    static int[][] ms_MenuMsgListEnglish = new int[34][];

    /// <summary>リストインデックステーブル </summary>
    static int[][][] ms_MenuMsgListTable = {
        ms_MenuMsgListJapan,
        ms_MenuMsgListEnglish
    };

    /// <summary>テキストテーブル </summary>
    static byte[][] ms_MenuMsgTxtTable = {
        ms_MenuMsgTextJapan,
        ms_MenuMsgTextEnglish
    };

    /// <summary>
    /// Values registered by SetTokusyumoji, keyed by tag name without brackets; the dictionary is
    /// created by Initialize.
    /// </summary>
    static Dictionary<string, string> ms_tokusyuList;


    /// <summary>
    /// メニューリストテキスト初期化
    /// </summary>
    public static void Initialize( )
	{
        if (ms_isInitialize)
        {
            return;
        }

        string[] menuListName = {
            MENU_LIST_NAME_JAPAN,
            MENU_LIST_NAME_ENGLISH,
        };
        string[] menuTextName = {
            MENU_LIST_TEXT_JAPAN,
            MENU_LIST_TEXT_ENGLISH,
        };



		// Sheets are read until 33 are loaded or the index file ends.
		for( int lang = 0; lang < ms_MenuMsgListTable.Length; lang++ ) {
			ChunkFile pFile = new ChunkFile(Util.fopen( menuListName[lang] ));

			int sheetCnt = 0;
			int indexCnt = 0;
            int unkCnt = 0;
            int unk = 0;
            int i;

			while( sheetCnt < 33 ) {
				if( pFile.BaseStream.Length == pFile.BaseStream.Position ) break;

				// Each sheet starts with its last id; the array holds offsets for slots 0 through
				// that id, hence one extra slot.
				indexCnt = pFile.ReadInt32() + 1;
				ms_MenuMsgListTable[lang][sheetCnt] = new int[ indexCnt ];

				// The file stores (slot, offset) pairs only where the offset changes, and skipped
				// slots get the previous offset, which gives those ids empty text. Example: pairs
				// (0,0), (1,10), (3,25) fill 0, 10, 10, 25, so id 2 is empty and id 3 spans bytes
				// 10–25. unk is not reset between sheets, so a gap at a sheet's start takes the
				// previous sheet's last offset.
				for( i = 0; i < indexCnt; ) {
					unkCnt = pFile.ReadInt32();
					for(; i < unkCnt; i++ ) {
						ms_MenuMsgListTable[lang][sheetCnt][i] = unk;
					}
                    unk = pFile.ReadInt32();
					ms_MenuMsgListTable[lang][sheetCnt][i++] = unk;
				}

				sheetCnt++;
			}
			pFile.Close();

			pFile = new ChunkFile(Util.fopen( menuTextName[lang] ));

			// The whole text file is kept in memory, and the offsets from the index are byte
			// positions in it.
			ms_MenuMsgTxtTable[lang] = new byte[pFile.BaseStream.Length];

			for( i = 0; i < ms_MenuMsgTxtTable[lang].Length; i++ ) {
				ms_MenuMsgTxtTable[lang][i] = pFile.ReadByte();
			}
			pFile.Close();
		}

        // Any registrations made before this call are dropped.
        ms_tokusyuList = new Dictionary<string, string>();
	}
	
	/// <summary>
	/// メニューリストテキスト取得
	/// </summary>
	/// <returns>テキスト</returns>
	/// <param name="sheet">対象メッセージコードシート</param>
	/// <param name="id">メッセージID</param>
	public static string GetText(int sheet, int id, int lang = -1) {
        // Any lang outside 0–1, including the default −1, falls back to the profile language.
        if (lang < 0 || lang > 1)
        {
            lang = GameCore.m_userProfile.language;
        }
        int[][] tmpMenuMsgListTable = ms_MenuMsgListTable[ lang ];
        byte[] tmpMenuMsgTxtTable = ms_MenuMsgTxtTable[ lang ];
		// id 0 is never valid, because its text would start at slot −1.
		if( sheet >= 0 && sheet < 33 && id > 0 && id < tmpMenuMsgListTable[sheet].Length ) {
            int top = tmpMenuMsgListTable[ sheet ][ id - 1 ];
            int end = tmpMenuMsgListTable[ sheet ][ id ];

            byte[] text = new byte[ end - top ];
            // This is the element size of a byte array, 1, so offsets are used directly as byte
            // counts.
            int len = System.Runtime.InteropServices.Marshal.SizeOf( tmpMenuMsgTxtTable.GetType().GetElementType() );
            System.Buffer.BlockCopy( tmpMenuMsgTxtTable, top * len, text, 0, text.Length * len );
            string textStr = Encoding.UTF8.GetString(text);
            tokusyumoji(ref textStr);
			return textStr;
		}

        return string.Empty;
    }

    public static string GetText(MenuSheetType type, int id)
    {
        return GetText((int)type, id);
    }

    public static string GetText_BtlUse(int sheet, int id, int lang)
    {
        // Same as GetText except that lang is used as given, with no profile fallback, so it must
        // be 0 or 1.
        int[][] tmpMenuMsgListTable = ms_MenuMsgListTable[ lang ];
        byte[] tmpMenuMsgTxtTable = ms_MenuMsgTxtTable[ lang ];
        if( sheet >= 0 && sheet < 33 && id > 0 && id < tmpMenuMsgListTable[sheet].Length ) {
            int top = tmpMenuMsgListTable[ sheet ][ id - 1 ];
            int end = tmpMenuMsgListTable[ sheet ][ id ];

            byte[] text = new byte[ end - top ];
            int len = System.Runtime.InteropServices.Marshal.SizeOf( tmpMenuMsgTxtTable.GetType().GetElementType() );
            System.Buffer.BlockCopy( tmpMenuMsgTxtTable, top * len, text, 0, text.Length * len );
            string textStr = Encoding.UTF8.GetString(text);
            tokusyumoji(ref textStr);
            return textStr;
        }

        return string.Empty;
    }

    static void tokusyumoji(ref string str)
    {
        while (true)
        {
            // Angle-bracket tags are handled first; braces are used only when no '<' and '>' pair
            // remains. Each pass replaces every copy of the first tag found.
            int idx = str.IndexOf('<');
            int idx2 = str.IndexOf('>');
            if (idx < 0 || idx2 < 0)
            {
                idx   = str.IndexOf('{');
                idx2 = str.IndexOf('}');
                if (idx < 0 || idx2 < 0)
                {
                    break;
                }
            }
            idx2++;
            string code = str.Substring(idx, idx2 - idx);
            string code2 = code.Substring(1, code.Length - 2);
            // Example: after SetTokusyumoji("NAME", "Al"), "Hi <NAME>" becomes "Hi Al".
            if (ms_tokusyuList.ContainsKey(code2))
            {
                str = str.Replace(code, ms_tokusyuList[code2]);
            }
            else
            {
                switch (code2)
                {
                    case "BLANK":
                        str = str.Replace(code, string.Empty);
                        break;
                    case "E":
                        str = str.Replace(code, "É");
                        break;
                    case "e":
                        str = str.Replace(code, "é");
                        break;
                    default:
                        // An unknown tag ends processing at once: it and every later tag stay in
                        // the text, and the registrations are not cleared.
                        return;
                }
            }
            Debug.Log(code2);
        }

        // Reached only once no tags remain, so registrations apply until a lookup completes a full
        // pass.
        ms_tokusyuList.Clear();
    }

    public static void SetTokusyumoji(string code, string text)
    {
        // Dictionary.Add throws on a code that is already registered and not yet cleared.
        ms_tokusyuList.Add(code, text);
    }

    public static string[] GetTokusyuMojiTable(int sheet, int id)
    {
        List<string> list = new List<string>();
        // GetText has already run the substitution pass, so tags it replaced are gone. The list
        // holds the tags from the first unknown one onward, in order and without brackets.
        string str = GetText(sheet, id);
        while (true)
        {
            int idx = str.IndexOf('<');
            int idx2 = str.IndexOf('>');
            if (idx < 0 || idx2 < 0)
            {
                idx = str.IndexOf('{');
                idx2 = str.IndexOf('}');
                if (idx < 0 || idx2 < 0)
                {
                    break;
                }
            }
            idx2++;
            string code = str.Substring(idx, idx2 - idx);
            string code2 = code.Substring(1, code.Length - 2);
            str = str.Replace(code, string.Empty);

            list.Add(code2);
        }

        return list.ToArray();
    }
}
