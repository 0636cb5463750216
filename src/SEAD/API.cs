using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// SEAD API ラッパー
/// </summary>
namespace SEAD
{
    /// <summary>
    /// SEAD APIのラッパークラス
    /// </summary>
    public class API
    {
        /// <summary>
        /// プラグイン名
        /// </summary>
        public const string PluginName = "sead";

        #region APIの宣言

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="config">サウンドサーバの初期化に利用するパラメータ</param>
        /// <param name="numBanks">組み込まれるサウンドバンクの数</param>
        [DllImport(PluginName)]
        public static extern int seadInitialize(IntPtr config, int numBanks, bool enableMainRestrictedAudioPort, bool enablePadSpeaker);

        /// <summary>
        /// 終了処理
        /// </summary>
        [DllImport(PluginName)]
        public static extern int seadRelease();

        /// <summary>
        /// デバッグホストの初期化
        /// </summary>
        [DllImport(PluginName)] public static extern void seadDebugHostInitialize(int port);

        /// <summary>
        /// デバッグホストの開放
        /// </summary>
        [DllImport(PluginName)] public static extern void seadDebugHostRelease();

        /// <summary>
        /// 初期化済み判定
        /// </summary>
        /// <returns>初期化済みならtrue</returns>
        [DllImport(PluginName)]
        public static extern bool seadIsActive();

        /// <summary>
        /// 実行中判定
        /// </summary>
        /// <returns>サウンドサーバが一時停止中ならtrue</returns>
        [DllImport(PluginName)]
        public static extern bool seadIsSuspended();

        /// <summary>
        /// 一時停止
        /// </summary>
        [DllImport(PluginName)]
        public static extern void seadSuspend();

        /// <summary>
        /// 再開
        /// </summary>
        [DllImport(PluginName)]
        public static extern void seadResume();

        //===================================
        /// <summary>
        /// サウンドバンクを作成する
        /// </summary>
        /// <param name="dest"> [OUT]バンクハンドル</param>
        /// <param name="sab">サウンドアーカイブ(ファイル中のポインタ)</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadCreateBank(ref UInt64 dest, IntPtr sab);

        /// <summary>
        /// ファイルストリーミングサウンドの作成
        /// </summary>
        /// <param name="dest"> [OUT]バンクハンドル </param>
        /// <param name="filepath"> 読み込み先ファイルパス(フルパス) </param>
        /// <param name="streamBufferSize"> 確保するストリーミングバッファサイズ（バイト単位） </param>
        /// <param name="streamCount"> ストリーム数 </param>
        /// <param name="isExternalStorage"> ExternalStorageを使用するか </param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadCreateStreamBank(ref UInt64 dest, string filepath, int streamBufferSize
                                                        , int streamCount = 1, bool isExternalStorage = false);

        /// <summary>
        /// カテゴリハンドルを取得する
        /// </summary>
        /// <param name="dest"> [OUT]カテゴリハンドル</param>
        /// <param name="number"> カテゴリ番号</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadGetCategoryHandle(ref UInt64 dest, int number);

        /// <summary>
        /// バスハンドルを取得する
        /// </summary>
        /// <param name="dest"> [OUT]バスハンドル</param>
        /// <param name="number"> バス番号</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadGetBusHandle(ref UInt64 dest, int number);

        /// <summary>
        /// バスエフェクトプリセットを設定する
        /// 設定できるプリセットはEffectPresetInfoで取得できるもののみ設定できます。
        /// </summary>
        /// <param name="number"> バスエフェクトプリセット番号</param>
        /// <param name="fadeTime"> 適用までにかかる時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSetEffectPreset(int number, float fadeTime = 0.0f);

        /// <summary>
        /// イベントを再生する
        /// </summary>
        /// <param name="name"> イベント名</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadCallEvent(string name);

        /// <summary>
        /// サウンドを作成する
        /// </summary>
        /// <param name="h">バンクハンドル</param>
        /// <param name="dest"> [OUT] サウンドハンドル</param>
        /// <param name="number"> サウンド番号</param>
        /// <param name="port">利用するオーディオポート</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadBankCreateSound(UInt64 h, ref UInt64 dest, int number, SEAD_SOUND_PORT port);

        /// <summary>
        /// バンクを破棄する
        /// </summary>
        /// <param name="h">バンクハンドル</param>
        /// <param name="async">非同期で破棄するなら true</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadBankDestroy(UInt64 h, bool async);

        /// <summary>
        /// ハンドル判定
        /// </summary>
        /// <param name="h">バンクハンドル</param>
        /// <returns>ハンドルが有効ならtrue</returns>
        [DllImport(PluginName)]
        public static extern bool seadBankIsValid(UInt64 h);

        /// <summary>
        /// バンク内の全サウンドを停止する
        /// </summary>
        /// <param name="h">バンクハンドル</param>
        /// <param name="fadeOutTime">フェード時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadBankStopSounds(UInt64 h, float fadeOutTime = 0.0f);

        /// <summary>
        /// リファレンスカウントを取得する（バンクがサウンドを作成した数）
        /// </summary>
        /// <param name="h">バンクハンドル</param>
        /// <returns>リファレンスカウント</returns>
        [DllImport(PluginName)]
        public static extern int seadBankGetRefSoundCount(UInt64 h);

        /// <summary>
        /// サウンド数を取得する
        /// </summary>
        /// <param name="h">バンクハンドル</param>
        /// <returns>サウンド数</returns>
        [DllImport(PluginName)]
        public static extern int seadBankGetNumSounds(UInt64 h);

        //////////////////////////////////////////////////////////////
        /// SoundController

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="fadeInTime">フェードイン時間</param>
        /// <param name="seekTime">再生開始位置</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundPlay(UInt64 h, float fadeInTime, float seekTime);

        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="fadeOutTime">フェードアウト時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundStop(UInt64 h, float fadeOutTime);

        /// <summary>
        /// 一時停止
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="fadeOutTime">フェードアウト時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSuspend(UInt64 h, float fadeOutTime);

        /// <summary>
        /// 再開
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="fadeInTime">フェードイン時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundResume(UInt64 h, float fadeInTime);

        /// <summary>
        /// ボリューム変更
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="vol">目標ボリューム</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetVolume(UInt64 h, float vol, float fadeTime);

        /// <summary>
        /// ピッチ変更
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetPitch(UInt64 h, float pitch, float fadeTime = 0.0f);

        /// <summary>
        /// パンニング変更
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="pan">PAN値</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetPanning(UInt64 h, float pan, float fadeTime);

        /// <summary>
        /// ローパスフィルタの有効化
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="enable">有効化フラグ</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetEnableLowpass(UInt64 h, bool enable);

        /// <summary>
        /// ローパスフィルタ値の変更
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="value">値</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetLowpassValue(UInt64 h, float value, float fadeTime = 0.0f);

        /// <summary>
        /// ZeroOne値の変更
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="slot">ZeroOne値スロット</param>
        /// <param name="zeroone">ZeroOne値</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetZeroOne(UInt64 h, int slot, float zeroone, float fadeTime = 0.0f);

        /// <summary>
        /// スイッチ値の変更
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="value">スイッチ値</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetSwitchValue(UInt64 h, float value);

        /// <summary>
        /// PAN値の補間有効化
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="enable">補間を行うならtrue</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetPanSmoothing(UInt64 h, bool enable);

        /// <summary>
        /// ボリューム値の補間有効化
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="enable">補間を行うならtrue</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetVolumeSmoothing(UInt64 h, bool enable);

        /// <summary>
        /// 3Dの距離を設定する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="distance">リスナーからの3Dの距離</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetDistance(UInt64 h, float distance);

        /// <summary>
        /// 3Dの座標を設定する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="z">Z座標</param>
        /// <param name="isMove">このサウンドが動くかどうかのフラグ</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundSetPosition(UInt64 h, float x, float y, float z, bool isMove);

        /// <summary>
        /// 3D座標を加算する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="z">Z座標</param>
        /// <param name="isMove">このサウンドが動くかどうかのフラグ</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundAddPosition(UInt64 h, float x, float y, float z, bool isMove = true);

        /// <summary>
        /// サウンドの状態を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <returns>サウンドの状態</returns>
        [DllImport(PluginName)]
        public static extern SEAD_SOUND_STATE seadSoundGetState(UInt64 h);

        /// <summary>
        /// 親バンクハンドルを取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <returns>親バンクハンドル</returns>
        [DllImport(PluginName)]
        public static extern UInt64 seadSoundGetParentBankHandle(UInt64 h);

        /// <summary>
        /// 経過時間を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="dest">[OUT] 経過時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetElapsedTime(UInt64 h, ref float dest);

        /// <summary>
        /// 再生時間を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="dest">[OUT] 再生時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetPlayLength(UInt64 h, ref float dest);

        /// <summary>
        /// ボリュームを取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="volume">[OUT] ボリューム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetVolume(UInt64 h, ref float volume);

        /// <summary>
        /// ピッチを取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="pitch">[OUT] ピッチ</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetPitch(UInt64 h, ref float pitch);

        /// <summary>
        /// PAN値を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="pan">[OUT] PAN値</param>
        /// <param name="frpan">[OUT] 前後のPAN値</param>
        /// <param name="udpan">[OUT] 上下のPAN値</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetPanning(UInt64 h, ref float pan, ref float frpan, ref float udpan);

        /// <summary>
        /// ZeroOne値を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="slot">ZeroOne値スロット</param>
        /// <param name="zeroone">[OUT] ZeroOne値</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetZeroOne(UInt64 h, int slot, ref float zeroone);

        /// <summary>
        /// スイッチ値を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="value">[OUT] スイッチ値</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetSwitchValue(UInt64 h, ref float value);

        /// <summary>
        /// PAN値の補間状態を返す
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="enable">[OUT] 補間が有効ならtrue</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetPanSmoothing(UInt64 h, ref bool enable);

        /// <summary>
        /// ボリューム値の補間状態を返す
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="enable">[OUT] 補間が有効ならtrue</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetVolumeSmoothing(UInt64 h, ref bool enable);

        /// <summary>
        /// ローパスフィルタの有効状態を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="enable">[OUT] ローパスフィルタが有効ならtrue</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetEnableLowpass(UInt64 h, ref bool enable);

        /// <summary>
        /// ローパスフィルタ値を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="value">[OUT] ローパスフィルタ値</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetLowpassValue(UInt64 h, ref float value);

        /// <summary>
        /// 3Dの距離を取得する
        /// </summary>
        /// <param name="h">サウンドハンドル</param>
        /// <param name="distance">[OUT] 3Dの距離</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadSoundGetDistance(UInt64 h, ref float distance);



        //==========================================
        /// <summary>
        /// カテゴリ情報取得
        /// </summary>
        /// <param name="pInfos">[OUT] 情報を受け取るポインタ</param>
        /// <param name="numInfos">[IN] 配列要素数, [OUT] 情報数</param>
        /// <returns>成否</returns>
        [DllImport(PluginName, EntryPoint = "seadGetCategoryInfo")]
        private static extern int seadGetCategoryInfo(System.IntPtr pInfos, ref int numInfos);

        //////////////////////////////////////////////////////////////
        /// CategoryController

        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="h">カテゴリハンドル</param>
        /// <param name="fadeOutTime">フェードアウト時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadCategoryStop(UInt64 h, float fadeOutTime);

        /// <summary>
        /// 一時停止
        /// </summary>
        /// <param name="h">カテゴリハンドル</param>
        /// <param name="fadeOutTime">フェードアウト時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadCategorySuspend(UInt64 h, float fadeOutTime);

        /// <summary>
        /// 再開
        /// </summary>
        /// <param name="h">カテゴリハンドル</param>
        /// <param name="fadeInTime">フェードイン時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadCategoryResume(UInt64 h, float fadeInTime);

        /// <summary>
        /// ボリューム変更
        /// </summary>
        /// <param name="h">カテゴリハンドル</param>
        /// <param name="vol">目標ボリューム</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadCategorySetVolume(UInt64 h, float vol, float fadeTime);

        //////////////////////////////////////////////////////////////
        /// BusController

        /// <summary>
        /// バス-エフェクトハンドルを取得する
        /// </summary>
        /// <param name="h">バスハンドル</param>
        /// <param name="dest"> エフェクトハンドル</param>
        /// <param name="slot"> エフェクトスロット</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadGetBusEffectHandle(UInt64 h, ref UInt64 dest, int slot);

        //////////////////////////////////////////////////////////////
        /// EffectController

        /// <summary>
        /// エフェクトプリセット情報を取得する
        /// </summary>
        /// <param name="pInfos"> [OUT] 配列の先頭へのポインタ</param>
        /// <param name="pNumInfos">[IN] 配列要素数, [OUT] 取得した配列要素数</param>
        /// <returns>成否</returns>
        [DllImport(PluginName, EntryPoint = "seadGetEffectPresetInfo")]
        private static extern int seadGetEffectPresetInfo(System.IntPtr pInfos, ref int pNumInfos);

        /// <summary>
        /// エフェクトパラメータの取得
        /// </summary>
        /// <param name="h"> エフェクトハンドル</param>
        /// <param name="dest"> [OUT] 格納先</param>
        /// <param name="param"> パラメータタイプ(SEAD_EFFECT_PARAMETER_TYPES)</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadEffectGetParameter(UInt64 h, ref float dest, SEAD_EFFECT_PARAMETER_TYPES param);

        /// <summary>
        /// エフェクトパラメータの設定
        /// </summary>
        /// <param name="h"> エフェクトハンドル</param>
        /// <param name="param"> パラメータタイプ(SEAD_EFFECT_PARAMETER_TYPES)</param>
        /// <param name="value"> 値</param>
        /// <param name="fadetime"> フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadEffectSetParameter(UInt64 h, SEAD_EFFECT_PARAMETER_TYPES param, float value, float fadetime);

        /// <summary>
        /// エフェクトパラメータをリセットする
        /// </summary>
        /// <param name="h">エフェクトハンドル</param>
        /// <param name="fadetime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadEffectResetParameters(UInt64 h, float fadetime);

        /// <summary>
        /// アナライザからバスごとの直近の解析結果を R/L 分取得する
        /// </summary>
        /// <param name="h"> アナライザエフェクトのハンドル</param>
        /// <param name="left"> [OUT] L 用に確保したバッファ</param>
        /// <param name="right"> [OUT] R 用に確保したバッファ</param>
        /// <returns>成否</returns>
        [DllImport(PluginName, EntryPoint = "seadEffectGetAnalysisResult")]
        private static extern int seadEffectGetAnalysisResult(UInt64 h, System.IntPtr left, System.IntPtr right);

        /// <summary>
        /// エフェクトのバイパス設定
        /// </summary>
        /// <param name="h">エフェクトハンドル</param>
        /// <param name="bypass">バイパスするならtrue</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadEffectSetBypass(UInt64 h, bool bypass);


        //////////////////////////////////////////////////////////////
        /// MusicSequence

        /// <summary>
        /// 指定したセクションから再生
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="sectionIndex">セクション番号</param>
        /// <param name="modeIndex">モード番号</param>
        /// <param name="fadeInTime">フェードイン時間</param>
        /// <param name="seekTime">経過時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicPlayFrom(
            UInt64 h, int sectionIndex, int modeIndex = 0, float fadeInTime = 0.0f, float seekTime = 0.0f);

        /// <summary>
        /// レイヤー音量の設定
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="index">レイヤー番号</param>
        /// <param name="vol">目標ボリューム</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSetLayerVolume(UInt64 h, int index, float vol, float fadeTime = 0f);


        /// <summary>
        /// セクションの指定
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="sectionIndex">セクション番号</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSetNextSection(UInt64 h, int sectionIndex);


        /// <summary>
        /// セクションの指定
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="sectionName">セクション名</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSetNextSectionByName(UInt64 h, string sectionName);

        /// <summary>
        /// 現在のセクションのモードを変更する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="modeIndex">モード番号</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSetMode(UInt64 h, int modeIndex);

        /// <summary>
        /// 現在のセクションのモードを変更する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="modeName">モード名</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSetModeByName(UInt64 h, string modeName);

        /// <summary>
        /// モードのブレンド
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="modeIndex">モード番号</param>
        /// <param name="rate">ブレンド率</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicBlendMode(UInt64 h, int modeIndex, float rate, float fadeTime);

        /// <summary>
        /// モードのブレンド
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="modeName">モード名</param>
        /// <param name="rate">ブレンド率</param>
        /// <param name="fadeTime">フェードタイム</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicBlendModeByName(UInt64 h, string modeName, float rate, float fadeTime);

        /// <summary>
        /// 指定したセクションの指定位置から再生
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="bar">再生開始小節</param>
        /// <param name="beat">再生開始拍</param>
        /// <param name="unit">再生開始Unit</param>
        /// <param name="fadeMusicalTime">フェード時間</param>
        /// <param name="sectionIndex">セクション番号</param>
        /// <param name="modeIndex">モード番号</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicPlayFromTiming(UInt64 h, int bar, int beat = 0, int unit = 0, float fadeMusicalTime = 0f,
                                                            int sectionIndex = 0, int modeIndex = 0);

        /// <summary>
        /// 指定したセクションの指定位置へスキップする
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="sectionIndex">セクション番号</param>
        /// <param name="bar">再生開始小節</param>
        /// <param name="beat">再生開始拍</param>
        /// <param name="unit">再生開始Unit</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicJumpTo(UInt64 h, int sectionIndex, int bar, int beat = 0, int unit = 0);

        /// <summary>
        /// NextSectionとTimingを同時に指定する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="nextSectionIndex">次に再生するセクション番号</param>
        /// <param name="bar">再生開始小節</param>
        /// <param name="beat">再生開始拍</param>
        /// <param name="unit">再生開始Unit</param>
        /// <param name="fadeInOffset">フェードインのオフセット時間</param>
        /// <param name="fadeInTime">フェードイン時間</param>
        /// <param name="useTransitionEffect">トランジション時にエフェクトを適用するか</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSetNextSectionAndTiming(UInt64 h, int nextSectionIndex, int bar, int beat = 0, int unit = 0,
                                                                    float fadeInOffset = -0.5f, float fadeInTime = 0.5f, bool useTransitionEffect = false);


        /// <summary>
        /// NextSectionとTimingを同時に指定する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="sectionName">次に再生するセクション名</param>
        /// <param name="bar">再生開始小節</param>
        /// <param name="beat">再生開始拍</param>
        /// <param name="unit">再生開始Unit</param>
        /// <param name="fadeInOffset">フェードインのオフセット時間</param>
        /// <param name="fadeInTime">フェードイン時間</param>
        /// <param name="useTransitionEffect">トランジション時にエフェクトを適用するか</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSetNextSectionAndTimingByName(UInt64 h, string sectionName, int bar, int beat = 0, int unit = 0,
                                                                    float fadeInOffset = -0.5f, float fadeInTime = 0.5f, bool useTransitionEffect = false);


        /// <summary>
        /// 指定したセクションに小節の頭へ合わせる
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="nextSectionIndex">次に再生するセクション番号</param>
        /// <param name="fadeInTime">フェードイン時間</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSyncTo(UInt64 h, int nextSectionIndex, float fadeInTime = 0.5f);


        /// <summary>
        /// By-name counterpart of seadMusicSyncTo: the next section is given by name instead of
        /// index, with the same default fade-in of 0.5.
        /// </summary>
        [DllImport(PluginName)]
        public static extern int seadMusicSyncToByName(UInt64 h, string nextSectionName, float fadeInTime = 0.5f);

        /// <summary>
        /// 次に再生する曲を指定する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="targetMusicHandle">次に再生する曲のハンドル</param>
        /// <param name="sectionIndex">セクションインデックス</param>
        /// <param name="modeIndex">モードインデックス</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicSetNextMusic(UInt64 h, UInt64 targetMusicHandle, int sectionIndex = 0, int modeIndex = 0);

        /// <summary>
        /// 再生開始から経過した秒数を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>再生されている秒数</returns>
        [DllImport(PluginName)]
        public static extern float seadMusicGetPlaySec(UInt64 h);

        /// <summary>
        /// トランジションからの経過秒数を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>秒数</returns>
        [DllImport(PluginName)]
        public static extern float seadMusicGetTransitionPlaySec(UInt64 h);

        /// <summary>
        /// 現在のトランジションの状態を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>トランジションの状態</returns>
        [DllImport(PluginName)]
        public static extern SEAD_TRANSITION_STATE seadMusicGetTransitionState(UInt64 h);

        /// <summary>
        /// 現在のモードの状態を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>モードの状態</returns>
        [DllImport(PluginName)]
        public static extern SEAD_MODE_STATE seadMusicGetModeState(UInt64 h);

        /// <summary>
        /// 現在のセクションインデックスを取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>現在のセクションインデックス</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicGetSectionIndex(UInt64 h);

        /// <summary>
        /// 次に再生するセクションインデックスを取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>次に再生するセクションインデックス</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicGetNextSectionIndex(UInt64 h);

        /// <summary>
        /// 現在再生しているモードのモードインデックスを取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>モードインデックス</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicGetModeIndex(UInt64 h);

        /// <summary>
        /// 現在再生している小節・拍を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>小節・拍</returns>
        [DllImport(PluginName)]
        public static extern Timing seadMusicGetJust(UInt64 h);

        /// <summary>
        /// 現在の小節・拍に対して、最も近い位置の小節・拍・Unitを取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>小節・拍</returns>
        [DllImport(PluginName)]
        public static extern Timing seadMusicGetNear(UInt64 h);


        /// <summary>
        /// 1拍当たりのUnit数を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>一拍あたりのUnit数</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicGetUnitPerBeat(UInt64 h);

        /// <summary>
        /// 1小節あたりのUnit数を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>一小節あたりのUnit数</returns>
        [DllImport(PluginName)]
        public static extern int seadMusicGetUnitPerBar(UInt64 h);

        /// <summary>
        /// 現在のテンポを取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>現在のテンポ</returns>
        [DllImport(PluginName)]
        public static extern float seadMusicGetTempo(UInt64 h);

        /// <summary>
        /// 経過している音楽的時間を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>経過している音楽的時間</returns>
        [DllImport(PluginName)]
        public static extern float seadMusicGetMusicalTime(UInt64 h);

        /// <summary>
        /// セクションの数を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>セクションの数</returns>
        [DllImport(PluginName)]
        public static extern int seadGetNumSections(UInt64 h);

        /// <summary>
        /// モードの数を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>モードの数</returns>
        [DllImport(PluginName)]
        public static extern int seadGetNumModes(UInt64 h);

        /// <summary>
        /// レイヤーの数を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <returns>レイヤーの数</returns>
        [DllImport(PluginName)]
        public static extern int seadGetNumLayers(UInt64 h);

        /// <summary>
        /// 指定したインデックスのセクション名を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="outName">セクション名</param>
        /// <param name="index">セクションのインデックス</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadGetSectionName(UInt64 h, System.Text.StringBuilder outName, int index);

        /// <summary>
        /// 指定したインデックスのモード名を取得する
        /// </summary>
        /// <param name="h">音楽再生ハンドル</param>
        /// <param name="outName">モード名</param>
        /// <param name="index">モードのインデックス</param>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadGetModeName(UInt64 h, System.Text.StringBuilder outName, int index);


        /////////////////////////////////////////////////////////////////////
        /// Lay


        /// <summary>
        /// 初期化
        /// </summary>
        [DllImport(PluginName)]
        public static extern int seadLayInitialize();

        /// <summary>
        /// 終了処理
        /// </summary>
        [DllImport(PluginName)]
        public static extern void seadLayRelease();

        /// <summary>
        /// 初期化済み判定
        /// </summary>
        /// <returns>初期化済みならtrue</returns>
        [DllImport(PluginName)]
        public static extern bool seadLayIsActive();


        /// <summary>
        /// リスナーの位置と向きの設定
        /// </summary>
        /// <returns>成否</returns>
        [DllImport(PluginName)]
        public static extern int seadLayListenerSetTransformation(float posx, float posy, float posz,
                                                                    float dirx, float diry, float dirz,
                                                                    float upx, float upy, float upz, bool isMove);

        /// <summary>
        /// DynamicSoundの作成
        /// </summary>
        /// <param name="dest"> [OUT]サウンドハンドル</param>
        /// <param name="hBank"> バンクハンドル</param>
        /// <param name="soundnumber"> サウンド番号</param>
        [DllImport(PluginName)]
        public static extern int seadLayCreateDynamicSoundObject(ref UInt64 dest, UInt64 hBank, int soundnumber);

        #endregion

        /// <summary>
        /// カテゴリー情報
        /// </summary>
        public class CategoryInfo
        {
            /// <summary>
            /// Read from the first 4 bytes of each native record.
            /// </summary>
            public int Number;
            /// <summary>
            /// Built from the 256-byte name field that follows the number in each native record.
            /// </summary>
            public string Name;
        }

        /// <summary>
        /// カテゴリー情報取得
        /// </summary>
        /// <returns>カテゴリー情報</returns>
        public static API.CategoryInfo[] GetCategoryInfo()
        {
            // Used both ways: on input it is the capacity of the buffer in records, and after the
            // call it is the count the native side reports.
            int numInfos = 64;
            // Each record is a 4-byte number followed by a fixed 256-byte name field, so 260
            // bytes. The buffer is 64 * 260 = 16640 bytes.
            int szCategoryInfo = 256 + sizeof(int);

            /// API用のメモリを確保
            IntPtr pInfo = Marshal.AllocHGlobal(numInfos * szCategoryInfo);
            // The return code is not checked. Only numInfos after the call decides how many
            // records are read. If it comes back as 0, an empty array is returned.
            API.seadGetCategoryInfo(pInfo, ref numInfos);

            // One managed object per reported record. The objects copy the data, so none of them
            // keeps a pointer into the native buffer.
            var infos = new CategoryInfo[numInfos];
            for (int fx = 0; fx < numInfos; ++fx)
            {
                infos[fx] = new CategoryInfo();
                // Record fx starts at fx * 260 bytes. For example, record 2 starts at byte 520 and
                // its name at byte 524.
                infos[fx].Number = Marshal.ReadInt32(pInfo, szCategoryInfo * fx);
                infos[fx].Name = "";
                // At most 256 bytes are read, so a name without a terminator stops at the end of
                // its field.
                for (int sx = 0; sx < 256; ++sx)
                {
                    // Each byte is cast straight to a char. Only single-byte characters come
                    // through unchanged; a multi-byte sequence turns into several separate chars.
                    var ch = (Char)(Marshal.ReadByte(pInfo, szCategoryInfo * fx + sizeof(int) + sx));
                    // The first zero byte ends the name. A record whose first name byte is zero
                    // gets an empty Name.
                    if (ch == 0)
                    {
                        break;
                    }
                    infos[fx].Name += ch;
                }
            }
            /// API用のメモリを解放
            Marshal.FreeHGlobal(pInfo);
            // The buffer is already freed here, so the returned objects are the only copy of the
            // data.
            return (infos);
        }

        /// <summary>
        /// エフェクトプリセット情報
        /// </summary>
        public class EffectPresetInfo
        {
            public int Number;
            public string Name;
        }

        /// <summary>
        /// エフェクトプリセット情報を取得する
        /// </summary>
        /// <returns>エフェクトプリセット情報</returns>
        public static API.EffectPresetInfo[] GetEffectPresetInfo()
        {
            // Same in/out convention as GetCategoryInfo: capacity of 64 records on input, reported
            // count on output.
            int numInfos = 64;
            // Same record layout as categories: a 4-byte number and a 256-byte name, 260 bytes in
            // all.
            int szPresetInfo = 256 + sizeof(int);

            /// API用のメモリを確保
            IntPtr pInfo = Marshal.AllocHGlobal(numInfos * szPresetInfo);
            // The return code is not checked. The count written back alone sizes the result.
            API.seadGetEffectPresetInfo(pInfo, ref numInfos);

            var infos = new EffectPresetInfo[numInfos];
            for (int fx = 0; fx < numInfos; ++fx)
            {
                infos[fx] = new EffectPresetInfo();
                // Record fx starts at fx * 260. The Number read here is the value that
                // seadSetEffectPreset expects.
                infos[fx].Number = Marshal.ReadInt32(pInfo, szPresetInfo * fx);
                infos[fx].Name = "";
                for (int sx = 0; sx < 256; ++sx)
                {
                    // The bytes are widened to chars one by one, and reading stops at the first
                    // zero or after 256 bytes.
                    var ch = (Char)(Marshal.ReadByte(pInfo, szPresetInfo * fx + sizeof(int) + sx));
                    if (ch == 0)
                    {
                        break;
                    }
                    infos[fx].Name += ch;
                }
            }
            /// API用のメモリを解放
            Marshal.FreeHGlobal(pInfo);
            // Returned objects hold copies, so freeing the buffer above does not affect them.
            return (infos);
        }

        /// <summary>
        /// スペクトラムアナライザ
        /// </summary>
        public class SeadSpectrumAnalyzer : IDisposable
        {
            /// <summary>
            /// アナライザエフェクトのハンドル
            /// </summary>
            private UInt64 heffect_;

            /// <summary>
            /// L 用の解析結果バッファ
            /// </summary>
            private IntPtr leftBuffer_;

            /// <summary>
            /// R 用の解析結果バッファ
            /// </summary>
            private IntPtr rightBuffer_;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="spectrumSize">スペクトラムの要素数</param>
            /// <param name="busNumber">バス番号</param>
            /// <param name="effectSlotNumber">エフェクトスロット番号</param>
            public SeadSpectrumAnalyzer(int spectrumSize, int busNumber, int effectSlotNumber)
            {
                // Return codes of both handle lookups are ignored. heffect_ keeps whatever the
                // native side wrote, or 0 if it wrote nothing.
                UInt64 hbus = 0;
                API.seadGetBusHandle(ref hbus, busNumber);
                API.seadGetBusEffectHandle(hbus, ref heffect_, effectSlotNumber);

                /// 解析結果用のメモリを確保
                int bufferSize = spectrumSize * sizeof(float);
                // One float per spectrum element for each channel. For example, spectrumSize 512
                // gives 2048 bytes per buffer.
                leftBuffer_ = Marshal.AllocHGlobal(bufferSize);
                rightBuffer_ = Marshal.AllocHGlobal(bufferSize);
            }

            /// <summary>
            /// 直近の解析結果を取得する
            /// </summary>
            /// <param name="left">[OUT] L の解析結果</param>
            /// <param name="right">[OUT] R の解析結果</param>
            public void GetAnalysisResult(ref float[] left, ref float[] right)
            {
                // The native side fills both buffers.
                API.seadEffectGetAnalysisResult(heffect_, leftBuffer_, rightBuffer_);
                // The length of the caller's arrays decides how many floats are copied. They must
                // not be longer than the spectrumSize given to the constructor, or the copy reads
                // past the buffers.
                Marshal.Copy(leftBuffer_, left, 0, left.Length);
                Marshal.Copy(rightBuffer_, right, 0, right.Length);
            }

            /// <summary>
            /// 解析結果用のメモリを解放
            /// </summary>
            public void Dispose()
            {
                // Both buffers are freed but the pointers are not cleared, so Dispose must be
                // called only once and GetAnalysisResult must not be called afterwards.
                Marshal.FreeHGlobal(leftBuffer_);
                Marshal.FreeHGlobal(rightBuffer_);
            }
        }

        /// <summary>
        /// 音楽的タイミング情報
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct Timing
        {
            /// <summary>
            /// Explicit offsets 0, 4 and 8 give a 12-byte layout of three ints. This is how the
            /// value returned by seadMusicGetJust and seadMusicGetNear is read.
            /// </summary>
            [FieldOffset(0)]
            public int bar;
            [FieldOffset(4)]
            public int beat;
            [FieldOffset(8)]
            public int unit;

            /// <summary>
            /// Formats as "bar, beat, unit". For example, bar 3, beat 1, unit 0 prints "3, 1, 0".
            /// </summary>
            public override string ToString() { return string.Format("{0}, {1}, {2}", bar, beat, unit); }
        }
    }
}
