using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sead　管理クラス
/// </summary>
public class SeadCategoryList
{
    /// <summary>
    /// カテゴリー管理クラスのリスト
    /// </summary>
    private List<SeadCategoryController> controllers_ = new List<SeadCategoryController>();

    /// <summary>
    /// カテゴリー管理クラスのリスト数
    /// </summary>
    public int Count { get { return controllers_.Count; } }

    /// <summary>
    /// カテゴリー管理クラスのリスト初期化
    /// </summary>
    public void Iniatilize()
    {
        // Category info is fetched only once the engine is active. Otherwise the list stays empty
        // and Count stays 0.
        if (SEAD.API.seadIsActive())
        {
            /// カテゴリー情報を格納する
            var categoryInfos = SEAD.API.GetCategoryInfo() as SEAD.API.CategoryInfo[];
            // Controllers are added in the order the native side reported them, so index ix
            // follows that order, not the category number.
            for (int ix = 0; ix < categoryInfos.Length; ++ix)
            {
                /// カテゴリ管理クラスのリストに追加
                /// 追加する際のparamとして対象のカテゴリー情報を渡す
                controllers_.Add(new SeadCategoryController(categoryInfos[ix]));
            }
        }
        else
        {
            Debug.LogError("SeadCategoryList.Initialize() Sead is NOT active!");
        }
    }


    /// <summary>
    /// カテゴリー管理クラスのリストの添え字
    /// </summary>
    /// <param name="i">添え字</param>
    /// <returns></returns>
    public SeadCategoryController this[int i]
    {
        get
        {
            // An out-of-range index returns null rather than throwing.
            return (0 <= i && i < controllers_.Count) ? controllers_[i] : null;
        }
    }

    /// <summary>
    /// カテゴリー管理クラスのリストの名前の添え字
    /// </summary>
    /// <param name="name">名前</param>
    /// <returns></returns>
    public SeadCategoryController this[string name] { get { return controllers_.Find(c => c.Name == name); } }
}

/// <summary>
/// カテゴリの情報
/// </summary>
public class SeadCategoryController
{
    /// <summary>
    /// カテゴリー情報
    /// </summary>
    private SEAD.API.CategoryInfo info_;

    /// <summary>
    /// カテゴリのハンドル
    /// </summary>
    private UInt64 hcategory_;

    /// <summary>
    /// カテゴリの音量
    /// </summary>
    private float volume_ = 1.0f;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="info">カテゴリー情報</param>
    public SeadCategoryController(SEAD.API.CategoryInfo info)
    {
        // The info object is kept as given; Name and Number are read from it on every access.
        info_ = info;
        // The handle is resolved once, here, from the category number. Every later call uses this
        // cached handle.
        SEAD.API.seadGetCategoryHandle(ref hcategory_, info_.Number);
    }

    /// <summary>
    /// 音量指定用のアクセサメソッド
    /// </summary>
    /// <value>カテゴリの音量</value>
    public float Volume
    {
        // Returns the locally cached value, which starts at 1.0. It is not read back from the
        // engine, so a volume changed elsewhere does not show here.
        get { return volume_; }
        set
        {
            // The cache is updated before the native call, so the getter reflects the request even
            // if the call fails.
            volume_ = value;
            // Applied immediately with zero fade.
            SEAD.API.seadCategorySetVolume(hcategory_, volume_, 0.0f);
        }
    }

    /// <summary>
    /// 名前用のアクセサメソッド
    /// </summary>
    /// <value>カテゴリ情報の名前</value>
    public string Name { get { return info_.Name; } }


    /// <summary>
    /// ナンバー用のアクセサメソッド
    /// </summary>
    /// <value>カテゴリの番号</value>
    public int Number { get { return info_.Number; } }

    /// <summary>
    /// 停止
    /// </summary>
    /// <param name="fadeTime">停止までの時間</param>
    public void Stop(float fadeTime = 0.0f)
    {
        // With the default fadeTime of 0, all sounds in the category stop at once.
        SEAD.API.seadCategoryStop(hcategory_, fadeTime);
    }

    /// <summary>
    /// 一時停止
    /// </summary>
    /// <param name="fadeTime">停止までの時間</param>
    public void Suspend(float fadeTime = 0.0f)
    {
        SEAD.API.seadCategorySuspend(hcategory_, fadeTime);
    }

    /// <summary>
    /// 再開
    /// </summary>
    /// <param name="fadeTime">再開までの時間</param>
    public void Resume(float fadeTime = 0.0f)
    {
        SEAD.API.seadCategoryResume(hcategory_, fadeTime);
    }
}



/// <summary>
/// Sead　エフェクトコントローラー
/// </summary>
public class SeadEffectController
{
    /// <summary>
    /// エフェクトのハンドル
    /// </summary>
    private UInt64 heffect_;
    /// <summary>
    /// The bus is resolved first because the effect handle is looked up per slot on that bus.
    /// </summary>
    public SeadEffectController(int busNumber, int effectSlotNumber)
    {
        UInt64 hbus = 0;
        // Return codes are ignored. If a lookup fails, heffect_ keeps whatever the native side
        // left in it, or 0.
        SEAD.API.seadGetBusHandle(ref hbus, busNumber);
        SEAD.API.seadGetBusEffectHandle(hbus, ref heffect_, effectSlotNumber);
    }

    /// <summary>
    /// エフェクトパラメータの設定
    /// 値から％に変換する等の処理はないので注意
    /// </summary>
    /// <param name="type">パラメータータイプ</param>
    /// <param name="param">値</param>
    /// <param name="fadeTime">フェードタイム</param>
    public void SetEffectParam(SEAD.SEAD_EFFECT_PARAMETER_TYPES type, float param, float fadeTime = 0.0f)
    {
        // The value goes to the engine as is, in the parameter's native units.
        SEAD.API.seadEffectSetParameter(heffect_, type, param, fadeTime);
    }

    /// <summary>
    /// エフェクトのバイパス設定
    /// </summary>
    /// <param name="bypass">エフェクトを処理で使用するかのフラグ</param>
    public void SetBypass(bool bypass)
    {
        SEAD.API.seadEffectSetBypass(heffect_, bypass);
    }

    /// <summary>
    /// エフェクトパラメータをリセットする
    /// </summary>
    /// <param name="fadeTime">フェードタイム</param>
    public void ResetParameters(float fadeTime = 0.0f)
    {
        SEAD.API.seadEffectResetParameters(heffect_, fadeTime);
    }

    /// <summary>
    /// エフェクトパラメータの取得
    /// </summary>
    /// <param name="type">パラメータータイプ</param>
    /// <returns>エフェクトの値</returns>
    public float GetEffectParam(SEAD.SEAD_EFFECT_PARAMETER_TYPES type)
    {
        // Returned as is if the native call does not write the out value.
        float param = 0.0f;
        // Argument order here is handle, destination, type. This differs from the setter's handle,
        // type, value order.
        SEAD.API.seadEffectGetParameter(heffect_, ref param, type);

        return param;
    }
}


/// <summary>
/// Sead　エフェクトプリセット管理リスト
/// </summary>
public class SeadEffectPresetList
{
    /// <summary>
    /// エフェクトプリセット情報のリスト
    /// </summary>
    private List<SEAD.API.EffectPresetInfo> effectPresetInfos_ = new List<SEAD.API.EffectPresetInfo>();

    /// <summary>
    /// エフェクトプリセット情報のリストの要素数
    /// </summary>
    /// <value>エフェクトリストの数</value>
    public int Count { get { return effectPresetInfos_.Count; } }

    /// <summary>
    /// エフェクトプリセット情報のリストの初期化
    /// </summary>
    public void Iniatilize()
    {
        // Without an active engine the list stays empty, and the name overload of SetEffectPreset
        // then finds nothing.
        if (SEAD.API.seadIsActive())
        {
            /// エフェクトプリセット情報のリストにはエフェクトプリセットのリストを追加する
            effectPresetInfos_.AddRange(SEAD.API.GetEffectPresetInfo() as SEAD.API.EffectPresetInfo[]);
        }
        else
        {
            Debug.LogError("SeadEffectPresetList.Initialize() Sead is NOT active!");
        }
    }

    /// <summary>
    /// エフェクトプリセット情報のリストの添え字
    /// </summary>
    /// <param name="i">添え字</param>
    /// <returns></returns>
    public SEAD.API.EffectPresetInfo this[int i]
    {
        get
        {
            // An out-of-range index returns null rather than throwing.
            return (0 <= i && i < effectPresetInfos_.Count) ? effectPresetInfos_[i] : null;
        }
    }

    /// <summary>
    /// プリセットエフェクトをデフォルトに戻す
    /// </summary>
    /// <param name="fadeTime">フェードタイム</param>
    public void ResetEffectPreset(float fadeTime = 0.0f)
    {
        // Preset number -1 is what this method sends to return to the default state.
        SEAD.API.seadSetEffectPreset(-1, fadeTime);
    }

    /// <summary>
    /// エフェクトプリセットを添え字で設定する
    /// </summary>
    /// <param name="index">プリセットエフェクトの番号</param>
    /// <param name="fadeTime">フェードタイム</param>
    public void SetEffectPreset(int index, float fadeTime = 0.0f)
    {
        // The argument is passed through as the preset number itself. The name overload instead
        // sends the Number stored for that preset.
        SEAD.API.seadSetEffectPreset(index, fadeTime);
    }

    /// <summary>
    /// エフェクトプリセットを名前で設定する
    /// </summary>
    /// <param name="name">プリセットエフェクトの名前</param>
    /// <param name="fadeTime">フェードタイム</param>
    public void SetEffectPreset(string name, float fadeTime = 0.0f)
    {
        /// 名前から探す
        var info = effectPresetInfos_.Find(info_ => info_.Name == name);
        // An unknown name does nothing; no call is made.
        if (info != null)
        {
            // The first preset with a matching name wins if names repeat.
            SEAD.API.seadSetEffectPreset(info.Number, fadeTime);
        }
    }
}



/// <summary>
/// Sead　GUIコントローラー
/// </summary>
public class SeadCategoryGUIController : MonoBehaviour
{
    /// <summary>
    /// カテゴリー管理クラスのリスト
    /// </summary>
    private SeadCategoryList categoryList_ = new SeadCategoryList();

    /// <summary>
    /// 起動
    /// </summary>
    private void Start()
    {
        // Relies on the engine already being active when Start runs. Otherwise no rows are drawn.
        categoryList_.Iniatilize();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// 画面GUI表示処理
    /// </summary>
    private void OnGUI()
    {

        // Draws one row per category every frame; each row has a label, a volume slider and two
        // buttons.
        for (int ix = 0; ix < categoryList_.Count; ++ix)
        {
            var controller = categoryList_[ix];

            // Rows are 40 pixels apart from y = 8. For example, row 2 sits at y = 88.
            int y = 8 + 40 * ix, x = 8;
            UnityEngine.GUI.Label(new Rect(x, y, 160, 32), "Category : " + controller.Name);
            x += 168;

            // The slider runs from 0 to 1 and is drawn 96 pixels to the right of the volume label.
            var volume = UnityEngine.GUI.HorizontalSlider(new Rect(x + 96, y + 4, 120, 32), controller.Volume, 0.0f, 1.0f);
            // Writing only on change keeps the native volume call from running every frame.
            if (volume != controller.Volume)
            {
                controller.Volume = volume;
            }
            // Shows the cached volume to two decimals.
            UnityEngine.GUI.Label(new Rect(x, y, 96, 32), "Volume | " + controller.Volume.ToString("F2"));
            x += 224;

            if (UnityEngine.GUI.Button(new Rect(x, y, 96, 32), "Suspend"))
            {
                // Uses the default zero fade.
                controller.Suspend();
            }
            x += 104;

            if (UnityEngine.GUI.Button(new Rect(x, y, 96, 32), "Resume"))
            {
                controller.Resume();
            }
        }
    }
}


/// <summary>
/// Sead　エフェクトGUIコントローラー
/// </summary>
public class SeadEffectGUIController : MonoBehaviour
{
    /// <summary>
    /// 対象バスの番号
    /// </summary>
    public int busNumber = 0;

    /// <summary>
    /// 対象エフェクトスロットの番号
    /// </summary>
    public int effectSlot = 0;

    /// <summary>
    /// 変更するパラメータタイプ
    /// </summary>
    public SEAD.SEAD_EFFECT_PARAMETER_TYPES paramType;
    /// <summary>
    /// スライダー値レンジ上限
    /// </summary>
    public float maxValue = 1.0f;
    /// <summary>
    /// スライダー値レンジ下限
    /// </summary>
    public float minValue = 0.0f;
    /// <summary>
    /// エフェクトパラメータ
    /// </summary>
    private float effectParam_ = 1.0f;

    /// <summary>
    /// GUIの位置
    /// </summary>
    public Vector2 UIPosition = new Vector2();

    /// <summary>
    /// エフェクトコントローラクラス
    /// </summary>
    private SeadEffectController effectController_;

    /// <summary>
    /// 起動処理
    /// </summary>
    private void Start()
    {
        /// Sead初期化が完了しているか
        if (SEAD.API.seadIsActive())
        {
            // The controller exists only if the engine was active at Start. The slider starts from
            // the engine's current value.
            effectController_ = new SeadEffectController(busNumber, effectSlot);
            effectParam_ = effectController_.GetEffectParam(paramType);
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        /// Sead初期化が完了しているか
        if (SEAD.API.seadIsActive())
        {
            if (effectController_ == null)
            {
                effectController_ = new SeadEffectController(busNumber, effectSlot);
            }
            // Re-reads the value each frame, so changes made by other code show on the slider.
            effectParam_ = effectController_.GetEffectParam(paramType);
        }
    }

    /// <summary>
    /// 画面GUI表示処理
    /// </summary>
    private void OnGUI()
    {
        /// Sead初期化が完了しているか
        if (SEAD.API.seadIsActive())
        {
            if (effectController_ == null)
            {
                effectController_ = new SeadEffectController(busNumber, effectSlot);
                effectParam_ = effectController_.GetEffectParam(paramType);
            }
            /// 現在のこのSEAD_EFFECT_PARAMETER_TYPESを表示
            UnityEngine.GUI.Label(new Rect(UIPosition.x, UIPosition.y, 300, 24), paramType.ToString());

            // The slider is limited to the minValue to maxValue range set in the Inspector.
            var slider = UnityEngine.GUI.HorizontalSlider(
                new Rect(UIPosition.x, UIPosition.y + 24, 300, 24), effectParam_, minValue, maxValue);

            // 値が更新されていたら
            if (slider != effectParam_)
            {
                /// 現在の値を更新
                effectParam_ = slider;

                /// 対象のエフェクトスロットのパラメーターを変更
                effectController_.SetEffectParam(paramType, effectParam_);
            }
        }
    }

    /// <summary>
    /// Inspectorでの値の検査
    /// 値には制限があり簡単に設定できるようValidateで制御する
    /// </summary>
    private void OnValidate()
    {
        /// Sead初期化が完了しているか
        if (SEAD.API.seadIsActive())
        {
            /// エフェクトコントローラークラスにbusnumberとeffectslotを渡して作成
            effectController_ = new SeadEffectController(busNumber, effectSlot);
            /// 取得したいこのSEAD_EFFECT_PARAMETER_TYPESを入れる
            effectParam_ = effectController_.GetEffectParam(paramType);
        }
    }
}


/// <summary>
/// エフェクトプリセットGUIコントローラー
/// </summary>
public class SeadEffectPresetGUIController : MonoBehaviour
{
    /// <summary>
    /// プリセットエフェクト情報リスト
    /// </summary>
    private SeadEffectPresetList presetList_ = new SeadEffectPresetList();
    /// <summary>
    /// 再生中のプリセットエフェクト番号
    /// </summary>
    private int currentPresetIndex_ = -1;

    /// <summary>
    /// 起動
    /// </summary>
    private void Start()
    {
        // Preset names are read once here. Presets added later do not appear.
        presetList_.Iniatilize();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// 画面GUI表示処理
    /// </summary>
    private void OnGUI()
    {
        // 15 buttons per column, with columns 300 + 32 = 332 pixels apart.
        int xWrapNum = 15, space = 300;

        /// エフェクト適用なしボタン
        if (UnityEngine.GUI.Button(new Rect(32, 8, 300, 24), "reset effet"))
        {
            // Uses the default zero fade.
            presetList_.ResetEffectPreset();
            // -1 marks the reset state. The marker is then drawn at row 0, next to the reset
            // button, because -1 / 15 and -1 % 15 + 1 both give 0.
            currentPresetIndex_ = -1;
        }

        /// 保有プリセット名リストすべてのボタン
        for (int ix = 0; ix < presetList_.Count; ++ix)
        {
            // Row 0 is reserved for the reset button, so entries start at row 1. For example, ix =
            // 17 goes to column 1 (x = 364) and row 3 (y = 104).
            if (UnityEngine.GUI.Button(new Rect(32 + ix / xWrapNum * (space + 32), 8 + 32 * ((ix % xWrapNum) + 1), space, 24), "set effet : " + presetList_[ix].Name))
            {
                // The preset's stored Number is sent as the preset number, using the index overload.
                presetList_.SetEffectPreset(presetList_[ix].Number);
                // Recorded so the "▶" marker is drawn beside this button.
                currentPresetIndex_ = ix;
            }
        }

        /// 現在再生中の「▶」
        UnityEngine.GUI.Label(new Rect(16 + currentPresetIndex_ / xWrapNum * (space + 32), 10 + ((currentPresetIndex_ % xWrapNum) + 1) * 32, 24, 24), "▶");
    }
}
