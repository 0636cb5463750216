/*
 * Wraps one sound from a SEAD bank in a Unity component. Awake builds the bank handle hbank_,
 * either from the seadSoundFile bytes copied into unmanaged memory or as a stream bank over a file
 * path. Play creates a sound from that bank into hsound_, and the other methods and properties
 * forward to the library with that handle. OnDestroy destroys the bank and frees the copied bytes.
 * Subclasses change the stream count, the elapsed time source and the way a sound is created.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;

public class SeadSound : MonoBehaviour
{
    /// <summary>
    /// Selects where Awake reads the bank from. Only OnMemory allocates pAsset_.
    /// </summary>
    public enum ReadMode
    {
        OnMemory,
        StreamingAssets,
        ExternalStorage,
    }
    [Tooltip(".sab.bytesまたは.mab.bytesファイルをセットしてください")]
    public TextAsset seadSoundFile;
    [Tooltip("StreamingAssets以下のパスを入力してください")]
    public string streamingFilePath;
    [Tooltip("複数のサウンドが入ったバンクでは、soundNumberを指定してください")]
    public int soundNumber = 0;
    public bool playOnStart = false;
    [Tooltip("\r\nOnMemory: seadSoundFileで指定したアセットをオンメモリ再生します\r\n\r\nStreamingAssets: streamingFilePathで指定したStreamingAssets以下のアセットをストリーミング再生します\r\n\r\nExternalStorage: streamingFilePathで指定したREADアクセス可能な外部ストレージファイルの絶対パスからストリーミング再生します")]
    public ReadMode readMode = ReadMode.OnMemory;

    protected ulong hbank_; //バンクハンドル
    protected ulong hsound_;    //サウンドハンドル
    protected IntPtr pAsset_ = IntPtr.Zero; //バンク化したアセットのアドレス
    /// <summary>
    /// The handle is checked first, so an object that has never played reports false without asking
    /// the library for its state.
    /// </summary>
    public bool IsPlaying { get { return hsound_ != 0 && State == SEAD.SEAD_SOUND_STATE.PLAYING; } }
    public SEAD.SEAD_SOUND_STATE State { get { return SEAD.API.seadSoundGetState(hsound_); } }
    public float Volume
    {
        get
        {
            // The getter starts from 0f and lets the library fill the value by ref, and the setter
            // forwards to SetVolume with no fade. Pitch and SwitchValue below follow the same
            // pattern.
            float volume = 0f;
            SEAD.API.seadSoundGetVolume(hsound_, ref volume);
            return volume;
        }
        set
        {
            SetVolume(value);
        }
    }
    public float Pitch
    {
        get
        {
            float pitch = 0f;
            SEAD.API.seadSoundGetPitch(hsound_, ref pitch);
            return pitch;
        }
        set
        {
            SetPitch(value);
        }
    }
    public float SwitchValue
    {
        get
        {
            float switchValue = 0f;
            SEAD.API.seadSoundGetSwitchValue(hsound_, ref switchValue);
            return switchValue;
        }
        set
        {
            SetSwitchValue(value);
        }
    }
    public virtual float ElapsedTime
    {
        get
        {
            float time = 0f;
            SEAD.API.seadSoundGetElapsedTime(hsound_, ref time);
            return time;
        }
    }
    public float PlayLength
    {
        get
        {
            float time = 0f;
            SEAD.API.seadSoundGetPlayLength(hsound_, ref time);
            return time;
        }
    }
    /// <summary>
    /// The base stream count is 1; SeadMusic overrides it with its streamCount field.
    /// </summary>
    protected virtual int StreamCount { get { return 1; } }

    void Awake()
    {
        // Requires seadInitialize to have run already. On any early return in Awake, hbank_ stays
        // 0 for the object's lifetime.
        if (!SEAD.API.seadIsActive())
        {
            Debug.LogError("Sead is not initialized!");
            return;
        }
        if (readMode == ReadMode.OnMemory)
        {
            if (seadSoundFile == null)
            {
                Debug.LogError("Please set Sead Sound File to " + gameObject.name);
                return;
            }
            // Unlike the config buffer in SeadInitializer, these bytes stay allocated while the
            // bank exists and are freed only in OnDestroy, after the bank has been destroyed.
            pAsset_ = Marshal.AllocHGlobal(seadSoundFile.bytes.Length);
            Marshal.Copy(seadSoundFile.bytes, 0, pAsset_, seadSoundFile.bytes.Length);
            SEAD.API.seadCreateBank(ref hbank_, pAsset_);
        }
        else
        {
            string filepath = string.Empty;
            switch (readMode)
            {
                case ReadMode.StreamingAssets:
                    // A StreamingAssets path is joined to Application.streamingAssetsPath with
                    // "/", while ExternalStorage uses streamingFilePath exactly as given.
                    filepath = Application.streamingAssetsPath + "/" + streamingFilePath;
                    break;
                case ReadMode.ExternalStorage:
                    filepath = streamingFilePath;
                    break;
            }
            if (IsValidStreamingFilePath(filepath))
            {
                // The stream area is 32768 times StreamCount, split into StreamCount parts; a
                // plain sound gets 32768 in 1 part. The last argument is true only in
                // ExternalStorage mode.
                SEAD.API.seadCreateStreamBank(ref hbank_, filepath, 32768 * StreamCount, StreamCount, readMode == ReadMode.ExternalStorage);
            }
            else
            {
                return;
            }
        }
    }
    void Start()
    {
        if (playOnStart)
        {
            this.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        // The bank is destroyed only while the library is still active, since
        // SeadInitializer.OnApplicationQuit may already have released it. The unmanaged copy is
        // freed only after that.
        if (SEAD.API.seadIsActive())
        {
            SEAD.API.seadBankDestroy(hbank_, false);
        }
        if (readMode == ReadMode.OnMemory)
        {
            Marshal.FreeHGlobal(pAsset_);
        }
    }

    public virtual void Play(float fadeTime = 0, float seekTime = 0)
    {
        // Every Play writes a new handle into hsound_, so later Stop, Suspend or setter calls
        // reach only the latest sound.
        SEAD.API.seadBankCreateSound(hbank_, ref hsound_, soundNumber, SEAD.SEAD_SOUND_PORT.AUTO);
        SEAD.API.seadSoundPlay(hsound_, fadeTime, seekTime);
    }
    public void Stop(float fadeOutTime = 0)
    {
        SEAD.API.seadSoundStop(hsound_, fadeOutTime);
    }
    public void Suspend(float fadeOutTime = 0)
    {
        SEAD.API.seadSoundSuspend(hsound_, fadeOutTime);
    }
    public void Resume(float fadeInTime = 0)
    {
        SEAD.API.seadSoundResume(hsound_, fadeInTime);
    }
    public void SetVolume(float volume, float fadeTime = 0)
    {
        SEAD.API.seadSoundSetVolume(hsound_, volume, fadeTime);
    }
    public void SetPitch(float pitch, float fadeTime = 0)
    {
        SEAD.API.seadSoundSetPitch(hsound_, pitch, fadeTime);
    }
    public void SetPanning(float pan, float fadeTime = 0)
    {
        SEAD.API.seadSoundSetPanning(hsound_, pan, fadeTime);
    }
    public void SetZeroone(int slot, float zeroone, float fadeTime = 0)
    {
        SEAD.API.seadSoundSetZeroOne(hsound_, slot, zeroone, fadeTime);
    }
    public void SetSwitchValue(float switchValue)
    {
        SEAD.API.seadSoundSetSwitchValue(hsound_, switchValue);
    }
    public void SetPanSmoothing(bool enable)
    {
        SEAD.API.seadSoundSetPanSmoothing(hsound_, enable);
    }
    public void SetVolumeSmoothing(bool enable)
    {
        SEAD.API.seadSoundSetVolumeSmoothing(hsound_, enable);
    }
    public void SetEnableLowpass(bool enable)
    {
        SEAD.API.seadSoundSetEnableLowpass(hsound_, enable);
    }
    public void SetLowpassValue(float value, float fadeTime = 0)
    {
        SEAD.API.seadSoundSetLowpassValue(hsound_, value, fadeTime);
    }

    /// <summary>
    /// Checks File.Exists and logs the missing path; Awake then returns without creating a bank.
    /// </summary>
    private bool IsValidStreamingFilePath(string filepath)
    {
        if (!File.Exists(filepath))
        {
            Debug.LogError("Can't find " + filepath + " !");
            return false;
        }
        return true;
    }
}
