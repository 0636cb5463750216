/*
 * Plays background music and sound effects through the SEAD native API, using two CSoundList
 * instances: one for BGM and one for SE. Initialize must run before any other call, because most
 * methods use the lists without a null check. Update is expected once per frame. It clears the
 * per-frame SE record, so every PlaySE variant ignores a second request for the same path within
 * one frame. Positional playback maps a horizontal coordinate to a pan in [-0.5, 0.5], and PanTask
 * can sweep that pan over frames. The field-music slots in GameCore.m_partyWork let a BGM name be
 * saved and replayed later.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager
{
    private const float PAN_WIDTH = 540;	// ゲーム内画面の半分の幅/// SE/BGMリストRef
    public static CSoundList m_SoundList_BGM;
    public static CSoundList m_SoundList_SE;

    /// <summary>
    /// Full SE paths started since the last Update. IsPlaySECurrentFrame checks this list to block
    /// duplicates within one frame.
    /// </summary>
    public static List<string> m_FrameSEList = new List<string>();
    /// <summary>
    /// Snapshot of m_FrameSEList, written only by UpdateLastFrameSEList.
    /// </summary>
    public static List<string> m_LastFrameSEList = new List<string>();
    private static System.Action<string> m_Callback;

    public static void Initialize()
    {
        // The config asset's bytes are copied into unmanaged memory, and only that pointer is
        // handed to seadInitialize. The buffer is freed and the asset unloaded right after the
        // call returns.
        Object data = Resources.Load("Sound/sead.config");
        System.IntPtr fp = System.Runtime.InteropServices.Marshal.AllocHGlobal(((TextAsset)data).bytes.Length);
        System.Runtime.InteropServices.Marshal.Copy(((TextAsset)data).bytes, 0, fp, ((TextAsset)data).bytes.Length);
        SEAD.API.seadInitialize(fp, 128, false, false);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(fp);
        Resources.UnloadAsset(data);

        // BGM/SEの初期化
        m_SoundList_BGM = new CSoundList();
        m_SoundList_BGM.Initialize(1);
        m_SoundList_SE = new CSoundList();
        m_SoundList_SE.Initialize(16);
    }

    public static void Release()
    {
        if (m_SoundList_BGM != null) m_SoundList_BGM.Release();
        if (m_SoundList_SE != null) m_SoundList_SE.Release();
        SEAD.API.seadRelease();
    }

    public static void Update()
    {
        // The frame record is cleared before the lists update. Any SE requested after this point
        // counts as new for this frame.
        m_FrameSEList.Clear();

        m_SoundList_BGM.Update();
        m_SoundList_SE.Update();
    }

    public static void LoadResistBGM(string FileName)
    {
        string FilePath = CSoundData.BGMDirectory + FileName;
        m_SoundList_BGM.LoadResistSound(FilePath);
    }

    public static void LoadResistSE(string FileName)
    {
        string FilePath = CSoundData.SEDirectory + FileName;
        m_SoundList_SE.LoadResistSound(FilePath);
    }

    /// <summary>
    /// The number is padded to at least three digits: 7 gives "BGM_007.sab", and 1234 gives
    /// "BGM_1234.sab".
    /// </summary>
    public static string GetBGMFileName(int no)
    {
        string FilePath = "BGM_" + no.ToString("D3") + ".sab";
        return FilePath;
    }

    public static void PlayBGM(int no)
    {
        // A negative number is ignored and nothing is queued.
        if (no < 0)
        {
            return;
        }
        string FilePath = CSoundData.BGMDirectory + GetBGMFileName(no);

        m_SoundList_BGM.AddSound(FilePath, false);
    }

    public static void PlayBGM(string FileName)
    {
        string FilePath = CSoundData.BGMDirectory + FileName;

        m_SoundList_BGM.AddSound(FilePath, false);
    }

    public static void StopBGM(int no)
    {
        string FilePath = CSoundData.BGMDirectory + GetBGMFileName(no);

        m_SoundList_BGM.RemoveSound(FilePath);
    }

    public static void StopBGM(string FileName)
    {
        string FilePath = CSoundData.BGMDirectory + FileName;

        m_SoundList_BGM.RemoveSound(FilePath);
    }

    public static void StopBGM()
    {
        if (m_SoundList_BGM == null)
        {
            return;
        }
        m_SoundList_BGM.RemoveSoundAll();

        // Inside the "game" scene, the stored current music name is also cleared, so a later
        // StoreFieldBGM saves an empty name.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game")
        {
            GameCore.m_partyWork._current_music = string.Empty;
        }
    }

    /// -----------------------------------
    /// <summary>
    /// フェードアウトしてBGMを停止
    /// </summary>
    public static void FadeStopBGM(int msec)
    {
        if (m_SoundList_BGM == null)
        {
            return;
        }
        // Each BGM sound gets the same fade time in milliseconds, passed to its Stop.
        foreach (var sound_data in m_SoundList_BGM.m_SoundList)
        {
            sound_data.Stop(msec);
        }
    }

    /// -----------------------------------
    /// <summary>
    /// フェードアウトしてSEとBGMを停止
    /// </summary>
    public static void FadeStopAll(int msec)
    {
        if (m_SoundList_BGM == null)
        {
            return;
        }
        foreach (var sound_data in m_SoundList_BGM.m_SoundList)
        {
            sound_data.Stop(msec);
        }
        foreach (var sound_data in m_SoundList_SE.m_SoundList)
        {
            sound_data.Stop(msec);
        }
    }
    
    public static void SetVolumeBGM(float volume)
    {
        m_SoundList_BGM.SetVolume(volume);
    }

    public static void SetPitchBGM(float Pitch)
    {
        // Only the sound at index 0 of the BGM list is affected.
        m_SoundList_BGM.GetSound(0).SetPitch(Pitch);
    }

    public static void SetPitchBGM(float Pitch, float FadeTime)
    {
        m_SoundList_BGM.GetSound(0).SetPitch(Pitch, FadeTime);
    }

    public static bool IsPlaySECurrentFrame(string FileName)
    {
        // Linear search with exact string comparison; the argument must be the full path,
        // including SEDirectory.
        for (int i = 0; i < m_FrameSEList.Count; i++)
        {
            if (m_FrameSEList[i] == FileName)
            {
                return true;
            }
        }
        return false;
    }

    public static CSound PlaySE(string FileName)
    {
        Debug.Log("SE:" + FileName);
        string FilePath = CSoundData.SEDirectory + FileName;
        if (IsPlaySECurrentFrame(FilePath)) {
            return null;
        }
        // The path is recorded before AddSound runs, so a same-frame repeat is blocked even if
        // AddSound returns null. Callers must handle a null return in both cases.
        m_FrameSEList.Add(FilePath);
        return m_SoundList_SE.AddSound(FilePath, true);
    }

    public static CSound PlaySEwithPos(string FileName, float x)
    {
        // Worked example: x = 480 gives pan 0. x = 750 gives 270/540 = 0.5. x = 0 gives -480/540 ≈
        // -0.89, which is clamped to -0.5.
        float pan = (x - 480f) / PAN_WIDTH;
        pan = UnityEngine.Mathf.Clamp(pan, -0.5f, 0.5f);
        return PlaySEwithPan(FileName, pan);
    }

    public static CSound PlaySEwithPan(string FileName, float pan)
    {
        Debug.Log("SE:" + FileName);
        string FilePath = CSoundData.SEDirectory + FileName;
        if (IsPlaySECurrentFrame(FilePath))
        {
            return null;
        }
        m_FrameSEList.Add(FilePath);
        CSound sound = m_SoundList_SE.AddSound(FilePath, true);
        if (sound != null)
        {
            sound.m_pan = pan;
        }
        return sound;
    }

    public static void SetVolumeSE(float volume)
    {
        m_SoundList_SE.SetVolume(volume);
    }

    public static CSound PlaySEwithPan(string FileName, float start_x, float end_x, int frame)
    {
        Debug.Log("SE:" + FileName);
        string FilePath = CSoundData.SEDirectory + FileName;
        if (IsPlaySECurrentFrame(FilePath))
        {
            return null;
        }
        m_FrameSEList.Add(FilePath);
        CSound sound = m_SoundList_SE.AddSound(FilePath, true);
        if (sound != null)
        {
            float pan = (start_x - 480f) / PAN_WIDTH;
            pan = UnityEngine.Mathf.Clamp(pan, -0.5f, 0.5f);
            sound.m_pan = pan;
            // A helper GameObject carries a PanTask. From the next Unity frame it moves the pan
            // from start_x toward end_x and destroys itself once the frame count is reached.
            GameObject go = new GameObject("SoundPan");
            PanTask task = go.AddComponent<PanTask>();
            task.m_start_x = start_x;
            task.m_end_x = end_x;
            task.m_end_frame = frame;
            task.m_sound = sound;
        }
        return sound;
    }

    public static void StopSE()
    {
        if (m_SoundList_SE == null)
        {
            return;
        }
        m_SoundList_SE.RemoveSoundAll();
    }

    /// <summary>
    /// The path is passed on unchanged, with no SEDirectory prefix, unlike PlaySE, which adds one.
    /// Callers supply the full path.
    /// </summary>
    public static void StopSE(string FilePath)
    {
        if (m_SoundList_SE == null)
        {
            return;
        }
        m_SoundList_SE.RemoveSound(FilePath);
    }
    
    public static void StopOldestSE(string FilePath)
    {
        if (m_SoundList_SE == null)
        {
            return;
        }
        m_SoundList_SE.RemoveOldestSound(FilePath);
    }

    public static void StopSEExceptOne(string FilePath)
    {
        if (m_SoundList_SE == null)
        {
            return;
        }
        m_SoundList_SE.RemoveSoundAllExceptOne(FilePath);
    }

    /// <summary>
    /// Copies the current music name into the field slot so RestoreFieldBGM can replay it.
    /// </summary>
    public static void StoreFieldBGM()
    {
        GameCore.m_partyWork._field_music = GameCore.m_partyWork._current_music;
    }

    public static void RestoreFieldBGM()
    {
        // The prefixed path is stored as the script driver's last BGM name before playback is
        // queued.
        string file_path = CSoundData.BGMDirectory + GameCore.m_partyWork._field_music;
        GameCore.m_scriptDrive.lastPlayBGMname = file_path;

        if (file_path == string.Empty)
        {
            return;
        }
        m_SoundList_BGM.AddSound(file_path, false);
    }

    class PanTask : MonoBehaviour
    {
        public float m_start_x;
        public float m_end_x;
        public float m_frame;
        public float m_end_frame;
        public CSound m_sound;
        public void Update()
        {
            // m_frame starts at 0 and is incremented first, so the first step already moves by
            // 1/m_end_frame. With start 0, end 960 and 4 frames, x goes 240, 480, 720, 960, and
            // the pan goes about -0.44, 0, 0.44, then 0.89 clamped to 0.5.
            m_frame++;
            float x = UnityEngine.Mathf.Lerp(m_start_x, m_end_x, m_frame / m_end_frame);
            float pan = (x - 480f) / PAN_WIDTH;
            pan = UnityEngine.Mathf.Clamp(pan, -0.5f, 0.5f);
            m_sound.m_pan = pan;

            if (m_frame >= m_end_frame)
            {
                Destroy(gameObject);
            }
        }
    }

    public static void Pause()
    {
        // Suspends the whole engine, unlike PauseAll, which pauses each sound in both lists.
        if (SEAD.API.seadIsActive())
        {
            SEAD.API.seadSuspend();
        }
    }

    public static void Resume()
    {
        // Resumes only when the engine is both active and suspended.
        if (SEAD.API.seadIsActive() && SEAD.API.seadIsSuspended())
        {
            SEAD.API.seadResume();
        }
    }

    public static void PauseAll()
    {
        foreach (var sound_data in m_SoundList_BGM.m_SoundList)
        {
            sound_data.Pause();
        }
        foreach (var sound_data in m_SoundList_SE.m_SoundList)
        {
            sound_data.Pause();
        }
    }

    public static void ResumeAll()
    {
        foreach (var sound_data in m_SoundList_BGM.m_SoundList)
        {
            sound_data.Resume();
        }
        foreach (var sound_data in m_SoundList_SE.m_SoundList)
        {
            sound_data.Resume();
        }
    }

    public static bool IsPlayOtherAudio()
    {
        return false;
    }

    public static void UpdateLastFrameSEList()
    {
        if (m_FrameSEList.Count <= 0) return;
        // Only the count and the first entry are compared; when either differs, the whole frame
        // list is copied. An empty frame list returns early and leaves the previous snapshot
        // untouched.
        if (m_FrameSEList.Count != m_LastFrameSEList.Count ||
            m_FrameSEList[0] != m_LastFrameSEList[0])
        {
            m_LastFrameSEList.Clear();
            m_FrameSEList.ForEach(it=> m_LastFrameSEList.Add(it));
        }
    }
}
