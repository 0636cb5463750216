using UnityEngine;

class CSoundData
{
	/// <summary>
	/// Prefix that CSoundList strips from music paths to record the current track name.
	/// </summary>
	public static string BGMDirectory = "Sound/BGM/";
    /// <summary>
    /// Indexed by music number in Sound.setBgm, so position matters more than the file number in
    /// each name; some names appear twice and one slot is empty.
    /// </summary>
    public static string[] BGMFileName = new string[] 
    {
        //000	ムオン高原
	    "000_muon.sab",
	    //001	密雲地帯
	    "001_densetu.sab",
	    //002	宿屋
	    "002_yado.sab",
	    //003	村１
	    "003_mura1.sab",
	    //004	善メト
	    "004_zenmetu.sab",
	    //005	遥かなる旅
	    "005_harukanaru.sab",
	    //006	ターザン村地下
	    "006_dun1.sab",
	    //007	ニンギョ
	    "007_ningyo.sab",
	    //008	異国の地
	    "008_ikoku.sab",
	    //009	塔地下
	    "009_dun3.sab",
	    //010	天墜つる城
	    "010_tinbotu.sab",
	    //011	最後のダンジョン
	    "011_lastdun.sab",
	    //012	渚にて
	    "012_namida.sab",
	    //013	ピラミッド
	    "013_pro4.sab",
	    //014	不安な旅
	    "014_hunatabi.sab",
	    //015	戦闘終了
	    "015_syouri.sab",
	    //016	タイトル画面
	    "016_title.sab",
	    //017	吹雪く野原
	    "017_hubuki.sab",
	    //018	ターザン村
	    "018_dun2.sab",
	    //019	異変の予感
	    "019_ihen.sab",
	    //020	ゴーゴー帆船
	    "020_pro1.sab",
	    //021	ウンガロ
	    "021_unga.sab",
	    //022	タイクーン城
	    "022_pro3.sab",
	    //023	ジャングル
	    "023_jungle.sab",
	    //024	アマゾネス 
	    "024_amazonesu.sab",
	    //025	村２
	    "025_mura2.sab",
	    //026　港町
	    "026_koutei.sab",
	    //027 アバロン
	    "027_abaron.sab",
	    //028 瞑想
	    "028_me.sab",
	    //029　古代遺跡
	    "029_kodaiiseki.sab",
	    //030　砂嵐の谷
	    "030_sunaarasi.sab",
	    //031　酒場
	    "031_sakaba.sab",
	    //032　怪しい動き
	    "032_dasyutu.sab",
	    //033　空中迷宮
	    "033_kujinsi.sab",
	    //034　次元の崩壊
	    "034_houkai.sab",
	    //035　アスカをたおせ
	    "035_lastbat.sab",
	    //036　古代
	    "036_densetu2.sab",
	    //037　大逆転
	    "037_event1.sab",
	    "040_event2.sab",
	    "038_event3.sab",
	    "039_ryu.sab",
	    "040_event2.sab",
	    "",
	    "042_sitieiyu.sab",
	    "043_pro5.sab",
	    "044_shout.sab",
	    "045_pro2.sab",
	    "046_epi.sab",
	    "047_rekidai.sab",
	    "048_end.sab",
    };

	public static string SEDirectory = "Sound/SE/";

	// Sound.getSeName の種別（0:B_ 戦闘）
	public static class TYPE
	{
		public const int BATTLE = 0;
	}
}
