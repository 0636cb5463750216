/*
 * Fills the shared battle menu data lists from six CSV text assets. Each row becomes a data object
 * whose display text comes mostly from indexed menu text entries and partly from the row's own
 * columns. AllDataMake runs Make once per path. Make returns early if the matching list already
 * has entries; otherwise it loads the asset, parses it line by line with a running row index, and
 * unloads it. Because the row index drives the text lookups, a row's position in the file decides
 * its text. An unknown path reports an error and throws IOException before anything is loaded.
 */
using System.IO;

using System;

using UnityEngine;
using UnityEngine.UI;

public class CSVReader
{
    //ファイルパス初期化
    private static string[] _dataPath = new string[]
    {
        "btl_form_menu_utf",
        "bmd_form_skill_data0821",
        "btl_tactics_menu_utf",
        "bmd_backpack_menu_data0821",
        "bmd_weapon_name_menu_data0901",
        "bmd_command_skill_data0925",
    };

    //CSVファイルのフォルダ
    private const string HEAD = "Battle/UI/Text/";
    //csvの拡張子
    private const string EXTENSION00 = "0821";
    private const string EXTENSION01 = "0901";
    private const string EXTENSION02 = "0925";
    //データを分ける記号
    private const char SPLIT_LINE = ',';
    //スキップ文字
    private const string COMMENT = @"//";

    //生成完了フラグ
    private static bool _isMake = false;

    //生成済み確認
    public static bool IsMake()
    {
        return _isMake;
    }

    //csvファイルから初期化
    private static void Make(string _filePath)
    {
        // Resources.Load takes the path without a file extension, so the folder prefix plus the
        // bare name is enough.
        string _filename = HEAD + _filePath;

        // Each case checks only its own list, and a list that already holds rows is not parsed
        // again. A null list is not created here: it falls through to the parse, whose Add calls
        // need the list to exist already.
        switch (_filePath)
        {
            // Each name here has a matching parse case below and a matching BattleDataList field.
            // A new CSV needs all three, plus an entry in _dataPath.
            case "bmd_form_skill_data0821":
                {
                    if (BattleDataList.formSkillDataList != null && BattleDataList.formSkillDataList.Count > 0)
                    {
                        return;
                    }
                    break;
                }

            case "btl_tactics_menu_utf":
                {
                    if (BattleDataList.tacticsNameDataList != null && BattleDataList.tacticsNameDataList.Count > 0)
                    {
                        return;
                    }
                    break;
                }

            case "btl_form_menu_utf":
                {
                    if (BattleDataList.formNameDataList != null && BattleDataList.formNameDataList.Count > 0)
                    {
                        return;
                    }
                    break;
                }

            case "bmd_backpack_menu_data0821":
                {
                    if (BattleDataList.backPackMenuDataList != null && BattleDataList.backPackMenuDataList.Count > 0)
                    {
                        return;
                    }
                    break;
                }

            case "bmd_weapon_name_menu_data0901":
                {
                    if (BattleDataList.weaponNameMenuDataList != null && BattleDataList.weaponNameMenuDataList.Count > 0)
                    {
                        return;
                    }
                    break;
                }

            case "bmd_command_skill_data0925":
                {
                    if (BattleDataList.commandSkillDataList != null && BattleDataList.commandSkillDataList.Count > 0)
                    {
                        return;
                    }
                    break;
                }

            // Reports through the error check with a false condition, then throws, so nothing is
            // loaded for an unknown name.
            default:
                {
                    PrivaRia.ErrorMess.check(false, PrivaRia.ErrorMess.error_id.file_read_default, "バトルメニューの読み込みがデフォルトへ行ったよ");
                    throw new System.IO.IOException("Don't Make !");
                }
        }


        // The asset must exist and be a TextAsset; otherwise the as cast gives null and reading
        // its text throws before any row is parsed.
        TextAsset _csvFile = Resources.Load(_filename) as TextAsset;
        StringReader _reader = new StringReader(_csvFile.text);
        // This zero-based row index is shared by every branch below. It counts every line read,
        // including the first, so no header row is skipped.
        int _index = 0;

        //ファイルごと分けしていく
        switch (_filePath)
        {
            // For form skill rows, columns 0 to 2 pass through unchanged and the four text fields
            // are looked up by row index.
            case "bmd_form_skill_data0821":
                {
                    // Peek returns -1 only at the end of the text, so this loop reads every line.
                    // A blank line still becomes a row, split into a single empty field, and
                    // indexing _result[1] on it throws.
                    while (_reader.Peek() > -1)
                    {
                        string _line = _reader.ReadLine();

                        //カンマ分けしてresultに格納する
                        string[] _result = _line.Split(SPLIT_LINE);

                        // Rows 0 to 63 take both text pairs from tables 11 and 12 at index + 1, so
                        // row 0 uses entry 1. From row 64 on, the first pair comes from table 5 at
                        // index - 63, so row 64 uses entry 1 and row 65 entry 2. The second pair
                        // is then fixed at table 12 entry 65 for every such row.
                        if (_index > 63)
                        {
                            BattleDataList.formSkillDataList.Add(
                                new FormationSkillData(
                                    _result[0], _result[1], _result[2],
                                    MenuListText.GetText_BtlUse(5, _index - 63, (int)TEXT_IDX.HIRA),
                                    MenuListText.GetText_BtlUse(5, _index - 63, (int)TEXT_IDX.KANJI),
                                    MenuListText.GetText_BtlUse(12, 65, (int)TEXT_IDX.HIRA),
                                    MenuListText.GetText_BtlUse(12, 65, (int)TEXT_IDX.KANJI)
                                    )
                            );
                        }
                        else
                        {
                            BattleDataList.formSkillDataList.Add(
                                new FormationSkillData(
                                    _result[0], _result[1], _result[2],
                                    MenuListText.GetText_BtlUse(11, _index + 1, (int)TEXT_IDX.HIRA),
                                    MenuListText.GetText_BtlUse(11, _index + 1, (int)TEXT_IDX.KANJI),
                                    MenuListText.GetText_BtlUse(12, _index + 1, (int)TEXT_IDX.HIRA),
                                    MenuListText.GetText_BtlUse(12, _index + 1, (int)TEXT_IDX.KANJI)
                                    )
                            );
                        }

                        _index++;
                    }

                    break;
                }

            case "btl_tactics_menu_utf":
                {
                    while (_reader.Peek() > -1)
                    {
                        string _line = _reader.ReadLine();

                        //カンマ分けしてresultに格納する
                        string[] _result = _line.Split(SPLIT_LINE);

                        // Uses only column 0 from the file. The two text pairs come from table 13
                        // at 261 + index and 275 + index, so row 0 uses 261 and 275 and row 3 uses
                        // 264 and 278.
                        BattleDataList.tacticsNameDataList.Add(
                            new TacticsNameMenuData(
                                _result[0],
                                MenuListText.GetText_BtlUse(13, 261 + _index, (int)TEXT_IDX.HIRA),
                                MenuListText.GetText_BtlUse(13, 261 + _index, (int)TEXT_IDX.KANJI),
                                MenuListText.GetText_BtlUse(13, 275 + _index, (int)TEXT_IDX.HIRA),
                                MenuListText.GetText_BtlUse(13, 275 + _index, (int)TEXT_IDX.KANJI)
                            )
                        );

                        _index++;
                    }
                    break;
                }

            case "btl_form_menu_utf":
                {
                    while (_reader.Peek() > -1)
                    {
                        string _line = _reader.ReadLine();

                        //カンマ分けしてresultに格納する
                        string[] _result = _line.Split(SPLIT_LINE);

                        // Stay empty for rows whose index has no case below, such as 11 to 14, so
                        // those entries carry empty group names.
                        string _menuName = string.Empty;
                        string _menuNameKanji = string.Empty;

                        // Rows are grouped by index, and each group shares one table 13 entry: 0
                        // to 10 get 289, 15 to 19 get 288, 24 to 26 get 287, 29 and 30 get 286,
                        // and 31 gets 285. These ranges follow the formation ID groups that
                        // FormMenuCursor turns into member counts.
                        switch (_index)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                            case 9:
                            case 10:
                                _menuName = MenuListText.GetText_BtlUse(13, 289, (int)TEXT_IDX.HIRA);
                                _menuNameKanji = MenuListText.GetText_BtlUse(13, 289, (int)TEXT_IDX.KANJI);
                                break;

                            case 15:
                            case 16:
                            case 17:
                            case 18:
                            case 19:
                                _menuName = MenuListText.GetText_BtlUse(13, 288, (int)TEXT_IDX.HIRA);
                                _menuNameKanji = MenuListText.GetText_BtlUse(13, 288, (int)TEXT_IDX.KANJI);
                                break;

                            case 24:
                            case 25:
                            case 26:
                                _menuName = MenuListText.GetText_BtlUse(13, 287, (int)TEXT_IDX.HIRA);
                                _menuNameKanji = MenuListText.GetText_BtlUse(13, 287, (int)TEXT_IDX.KANJI);
                                break;

                            case 29:
                            case 30:
                                _menuName = MenuListText.GetText_BtlUse(13, 286, (int)TEXT_IDX.HIRA);
                                _menuNameKanji = MenuListText.GetText_BtlUse(13, 286, (int)TEXT_IDX.KANJI);
                                break;

                            case 31:
                                _menuName = MenuListText.GetText_BtlUse(13, 285, (int)TEXT_IDX.HIRA);
                                _menuNameKanji = MenuListText.GetText_BtlUse(13, 285, (int)TEXT_IDX.KANJI);
                                break;

                            default:
                                break;
                        }

                        // The other two text pairs come from tables 5 and 6 at 1 + index, so row 0
                        // reads entry 1 of each.
                        BattleDataList.formNameDataList.Add(
                            new FormNameMenuData(
                                _result[0],
                                _menuName,
                                _menuNameKanji,
                                MenuListText.GetText_BtlUse(5, 1 + _index, (int)TEXT_IDX.HIRA),
                                MenuListText.GetText_BtlUse(5, 1 + _index, (int)TEXT_IDX.KANJI),
                                MenuListText.GetText_BtlUse(6, 1 + _index, (int)TEXT_IDX.HIRA),
                                MenuListText.GetText_BtlUse(6, 1 + _index, (int)TEXT_IDX.KANJI)
                            )
                        );

                        _index++;
                    }
                    break;
                }

            case "bmd_backpack_menu_data0821":
                {
                    while (_reader.Peek() > -1)
                    {
                        string _line = _reader.ReadLine();

                        //カンマ分けしてresultに格納する
                        string[] _result = _line.Split(SPLIT_LINE);

                        // Columns 3 and 4 are read, but the switch below replaces both in every
                        // case, default included, so they only need to exist. A row with fewer
                        // than six fields throws here or at column 5.
                        string descriptionHira = _result[3];
                        string descriptionKanji = _result[4];

                        // Rows 5, 6 and 7 take table 10 entries 11, 12 and 13, and every other row
                        // shares entry 9.
                        switch (_index)
                        {
                            case 5:
                                descriptionHira = MenuListText.GetText_BtlUse(10, 11, (int)TEXT_IDX.HIRA);
                                descriptionKanji = MenuListText.GetText_BtlUse(10, 11, (int)TEXT_IDX.KANJI);
                                break;

                            case 6:
                                descriptionHira = MenuListText.GetText_BtlUse(10, 12, (int)TEXT_IDX.HIRA);
                                descriptionKanji = MenuListText.GetText_BtlUse(10, 12, (int)TEXT_IDX.KANJI);
                                break;

                            case 7:
                                descriptionHira = MenuListText.GetText_BtlUse(10, 13, (int)TEXT_IDX.HIRA);
                                descriptionKanji = MenuListText.GetText_BtlUse(10, 13, (int)TEXT_IDX.KANJI);
                                break;

                            default:
                                descriptionHira = MenuListText.GetText_BtlUse(10, 9, (int)TEXT_IDX.HIRA);
                                descriptionKanji = MenuListText.GetText_BtlUse(10, 9, (int)TEXT_IDX.KANJI);
                                break;
                        }

                        // The name pair comes from table 3 at index + 1, and column 5 passes
                        // through unchanged.
                        BattleDataList.backPackMenuDataList.Add(new BackPackMenuData(
                            _result[0],
                            MenuListText.GetText_BtlUse(3, _index + 1, (int)TEXT_IDX.HIRA),
                            MenuListText.GetText_BtlUse(3, _index + 1, (int)TEXT_IDX.KANJI),
                            descriptionHira,
                            descriptionKanji,
                            _result[5]));

                        _index++;
                    }

                    break;
                }

            case "bmd_weapon_name_menu_data0901":
                {
                    while (_reader.Peek() > -1)
                    {
                        string _line = _reader.ReadLine();

                        //カンマ分けしてresultに格納する
                        string[] _result = _line.Split(SPLIT_LINE);

                        // From row 256 on, the CSV's own columns 1 and 2 are kept as the name,
                        // except for rows 256 to 258, which are replaced. Columns 3 to 5 pass
                        // through for every row, so each row needs six fields.
                        if (_index > 255)
                        {
                            string _name = _result[1];
                            string _nameKanji = _result[2];

                            switch (_index)
                            {
                                // These three overrides call GetText rather than GetText_BtlUse,
                                // using table 8 entries 261 and 260 and table 13 entry 240.
                                case 256:
                                    _name = MenuListText.GetText(8, 261, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText(8, 261, (int)TEXT_IDX.KANJI);
                                    break;

                                case 257:
                                    _name = MenuListText.GetText(8, 260, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText(8, 260, (int)TEXT_IDX.KANJI);
                                    break;

                                case 258:
                                    _name = MenuListText.GetText(13, 240, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText(13, 240, (int)TEXT_IDX.KANJI);
                                    break;

                                default:
                                    break;
                            }


                            BattleDataList.weaponNameMenuDataList.Add(new WeaponNameMenuData(_result[0], _name, _nameKanji, _result[3], _result[4], _result[5]));
                        }
                        else
                        {
                            // Takes the name pair from table 3 at index + 1, the same lookup the
                            // backpack rows use.
                            BattleDataList.weaponNameMenuDataList.Add(new WeaponNameMenuData(_result[0],
                                MenuListText.GetText_BtlUse(3, _index + 1, (int)TEXT_IDX.HIRA),
                                MenuListText.GetText_BtlUse(3, _index + 1, (int)TEXT_IDX.KANJI),
                                _result[3], _result[4], _result[5]));
                        }

                        _index++;
                    }

                    break;
                }

            case "bmd_command_skill_data0925":
                {
                    while (_reader.Peek() > -1)
                    {
                        string _line = _reader.ReadLine();

                        //カンマ分けしてresultに格納する
                        string[] _result = _line.Split(SPLIT_LINE);

                        // Rows up to 255 take name and description from tables 8 and 10 at index +
                        // 1; for example, row 10 reads entry 11 of each. Those rows need only four
                        // columns. Rows from 256 start from CSV columns 4 to 7, so they need eight
                        // fields.
                        if (_index > 255)
                        {
                            string _name = _result[4];
                            string _nameKanji = _result[5];
                            string _description = _result[6];
                            string _descriptionKanji = _result[7];

                            // Row 256 has no case and keeps its CSV text. Rows 257 to 265 replace
                            // all four strings, with names from table 8 or 9 and descriptions from
                            // table 10 entries 258, 259 and then 262 to 268.
                            switch (_index)
                            {
                                case 257:
                                    _name = MenuListText.GetText_BtlUse(8, 258, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(8, 258, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 258, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 258, (int)TEXT_IDX.KANJI);
                                    break;

                                case 258:
                                    _name = MenuListText.GetText_BtlUse(8, 259, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(8, 259, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 259, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 259, (int)TEXT_IDX.KANJI);
                                    break;

                                case 259:
                                    _name = MenuListText.GetText_BtlUse(9, 16, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(9, 16, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 262, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 262, (int)TEXT_IDX.KANJI);
                                    break;

                                case 260:
                                    _name = MenuListText.GetText_BtlUse(9, 156, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(9, 156, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 263, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 263, (int)TEXT_IDX.KANJI);
                                    break;

                                case 261:
                                    _name = MenuListText.GetText_BtlUse(9, 160, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(9, 160, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 264, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 264, (int)TEXT_IDX.KANJI);
                                    break;

                                case 262:
                                    _name = MenuListText.GetText_BtlUse(9, 168, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(9, 168, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 265, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 265, (int)TEXT_IDX.KANJI);
                                    break;

                                case 263:
                                    _name = MenuListText.GetText_BtlUse(9, 252, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(9, 252, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 266, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 266, (int)TEXT_IDX.KANJI);
                                    break;

                                case 264:
                                    _name = MenuListText.GetText_BtlUse(9, 47, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(9, 47, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 267, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 267, (int)TEXT_IDX.KANJI);
                                    break;

                                case 265:
                                    _name = MenuListText.GetText_BtlUse(9, 46, (int)TEXT_IDX.HIRA);
                                    _nameKanji = MenuListText.GetText_BtlUse(9, 46, (int)TEXT_IDX.KANJI);
                                    _description = MenuListText.GetText_BtlUse(10, 268, (int)TEXT_IDX.HIRA);
                                    _descriptionKanji = MenuListText.GetText_BtlUse(10, 268, (int)TEXT_IDX.KANJI);
                                    break;

                                default:
                                    break;
                            }

                            // Columns 0 to 3 pass through in both branches; only the text fields
                            // differ.
                            BattleDataList.commandSkillDataList.Add(new CommandSkillData(_result[0], _result[1], _result[2], _result[3], _name, _nameKanji, _description, _descriptionKanji));
                        }
                        else
                        {
                            BattleDataList.commandSkillDataList.Add(
                                new CommandSkillData(
                                    _result[0], _result[1], _result[2], _result[3],
                                    MenuListText.GetText_BtlUse(8, _index + 1, (int)TEXT_IDX.HIRA),
                                    MenuListText.GetText_BtlUse(8, _index + 1, (int)TEXT_IDX.KANJI),
                                    MenuListText.GetText_BtlUse(10, _index + 1, (int)TEXT_IDX.HIRA),
                                    MenuListText.GetText_BtlUse(10, _index + 1, (int)TEXT_IDX.KANJI)

                                )
                            );
                        }

                        _index++;
                    }

                    break;
                }

            default:
                {
                    // The guard switch above already throws for unknown names, so both switches
                    // must list the same six names.
                    PrivaRia.ErrorMess.check(false, PrivaRia.ErrorMess.error_id.file_read_default, "バトルメニューの読み込みがデフォルトへ行ったよ");
                    throw new System.IO.IOException("Don't Make !");
                }
        }

        // Frees the text asset once its rows are stored, while the parsed strings stay in the
        // lists. No try block wraps the parse, so a row that throws skips this unload.
        Resources.UnloadAsset(_csvFile);
    }

    /// <summary>
    /// 全バトルメニュー系作成
    /// </summary>
    public static void AllDataMake()
    {
        //CSVドーンな
        for (int i = 0; i < _dataPath.Length; i++)
        {
            // Runs the paths of _dataPath in array order. Lists that are already filled are left
            // alone, so calling this again only loads lists that are still empty.
            Make(_dataPath[i]);
        }
    }
}
