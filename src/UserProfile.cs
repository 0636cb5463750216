/*
 * Holds a user's language, battle and event settings as ints named by the constants, with enums
 * mirroring the language and event values.
 */
using UnityEngine;

//ユーザーのセッティング
public class UserProfile{

    //    言語変更用
    public const int Japanese = 0;
    public const int English = 1;
    public int language;

    //    BGMなし用
    public const int BattleOn = 0;
    public const int BattleOff = 1;
    public const int BattleBoss = 2;
    public int battleTrigger;

    //    会話なし用
    public const int EventOn = 0;
    public const int EventOff = 1;
    public const int EventDebug = 2;
    public int eventTrigger;

    // language / eventTrigger の値
    public enum LANGUAGE_ID{
        JAPANESE = Japanese,
        ENGLISH = English
    }
    public enum TRIGGER{
        ON = EventOn,
        OFF = EventOff,
        PAD = EventDebug
    }

    // コンストラクタ
    public UserProfile(){
        // 以下デフォルト値を入力
        language = Japanese;
        // Every construction also resets the shared GS font size; battleTrigger and eventTrigger
        // keep the int default 0, which is BattleOn and EventOn.
        GS.FontSize = 30f; // デフォルトのフォントサイズ
    }
}
