/*
 * Adds music control to SeadSound for the same bank and soundNumber: starting at a section and
 * mode, scheduling or jumping to sections, switching and blending modes, setting layer volumes,
 * and reading timing and structure back. Every call goes through hsound_, the handle written by
 * the most recent sound creation, so all methods act on the latest sound.
 */
using UnityEngine;
using System.Text;

public class SeadMusic : SeadSound
{
    [Tooltip("ストリーミングバッファの分割数。レイヤー数*2(遷移時のクロスフェード分)あれば足ります。")]
    public int streamCount = 2;
    /// <summary>
    /// SeadSound.Awake reads this to size the stream bank: the default 2 requests 65536 in 2 parts.
    /// It has no effect in OnMemory mode.
    /// </summary>
    protected override int StreamCount { get { return streamCount; } }
    public float PlaySec { get { return SEAD.API.seadMusicGetPlaySec(hsound_); } }
    public float TransitionPlaySec { get { return SEAD.API.seadMusicGetTransitionPlaySec(hsound_); } }
    /// <summary>
    /// Returns the music play seconds instead of the base elapsed time, so code that reads
    /// ElapsedTime, such as the GUI readout, sees PlaySec.
    /// </summary>
    public override float ElapsedTime { get { return PlaySec; } }
    public float MusicalTime { get { return SEAD.API.seadMusicGetMusicalTime(hsound_); } }
    public SEAD.API.Timing Just { get { return SEAD.API.seadMusicGetJust(hsound_); } }
    public SEAD.API.Timing Near { get { return SEAD.API.seadMusicGetNear(hsound_); } }
    public int UnitPerBeat { get { return SEAD.API.seadMusicGetUnitPerBeat(hsound_); } }
    public int UnitPerBar { get { return SEAD.API.seadMusicGetUnitPerBar(hsound_); } }
    public float Tempo { get { return SEAD.API.seadMusicGetTempo(hsound_); } }
    public SEAD.SEAD_TRANSITION_STATE TransitionState { get { return SEAD.API.seadMusicGetTransitionState(hsound_); } }
    public SEAD.SEAD_MODE_STATE ModeState { get { return SEAD.API.seadMusicGetModeState(hsound_); } }
    public int SectionIndex { get { return SEAD.API.seadMusicGetSectionIndex(hsound_); } }
    public int NextSectionIndex { get { return SEAD.API.seadMusicGetNextSectionIndex(hsound_); } }
    public int ModeIndex { get { return SEAD.API.seadMusicGetModeIndex(hsound_); } }
    public int NumLayers { get { return SEAD.API.seadGetNumLayers(hsound_); } }
    public int NumSections { get { return SEAD.API.seadGetNumSections(hsound_); } }
    public int NumModes { get { return SEAD.API.seadGetNumModes(hsound_); } }

    /// <summary>
    /// Each call creates a new sound in the bank and overwrites hsound_, then starts it at the
    /// given section and mode with fadeTime and seekTime passed through.
    /// </summary>
    public void Play(int sectionIndex = 0, int modeIndex = 0, float fadeTime = 0f, float seekTime = 0f)
    {
        SEAD.API.seadBankCreateSound(hbank_, ref hsound_, soundNumber, SEAD.SEAD_SOUND_PORT.AUTO);
        SEAD.API.seadMusicPlayFrom(hsound_, sectionIndex, modeIndex, fadeTime, seekTime);
    }
    /// <summary>
    /// Like Play, but the start point is given as bar, beat and unit within sectionIndex, and the
    /// fade is given in musical time. The native call takes the section and mode after the timing
    /// arguments.
    /// </summary>
    public void PlayFrom(int sectionIndex, int bar, int beat = 0, int unit = 0, float fadeMusicalTime = 0f, int modeIndex = 0)
    {
        SEAD.API.seadBankCreateSound(hbank_, ref hsound_, soundNumber, SEAD.SEAD_SOUND_PORT.AUTO);
        SEAD.API.seadMusicPlayFromTiming(hsound_, bar, beat, unit, fadeMusicalTime, sectionIndex, modeIndex);
    }
    /// <summary>
    /// Queues a section for the current sound by index. The string overload below does the same by
    /// name.
    /// </summary>
    public void SetNextSecton(int sectionIndex)
    {
        SEAD.API.seadMusicSetNextSection(hsound_, sectionIndex);
    }
    public void SetNextSecton(string sectionName)
    {
        SEAD.API.seadMusicSetNextSectionByName(hsound_, sectionName);
    }
    /// <summary>
    /// Schedules the next section at a bar, beat and unit. The fade-in offset, the fade length and
    /// the transition flag are passed on unchanged.
    /// </summary>
    public void SetNextSectonAndTiming(int sectionIndex, int bar, int beat = 0, int unit = 0, float fadeInOffset = -0.5f, float fadeInTime = 0f, bool useTransitionEffect = false)
    {
        SEAD.API.seadMusicSetNextSectionAndTiming(hsound_, sectionIndex, bar, beat, unit, fadeInOffset, fadeInTime, useTransitionEffect);
    }
    public void SetNextSectonAndTiming(string sectionName, int bar, int beat = 0, int unit = 0, float fadeInOffset = -0.5f, float fadeInTime = 0f, bool useTransitionEffect = false)
    {
        SEAD.API.seadMusicSetNextSectionAndTimingByName(hsound_, sectionName, bar, beat, unit, fadeInOffset, fadeInTime, useTransitionEffect);
    }
    public void JumpTo(int sectionIndex, int bar, int beat = 0, int unit = 0)
    {
        SEAD.API.seadMusicJumpTo(hsound_, sectionIndex, bar, beat, unit);
    }
    public void SyncTo(int sectionIndex, float fadeInTime = 0.5f)
    {
        SEAD.API.seadMusicSyncTo(hsound_, sectionIndex, fadeInTime);
    }
    public void SyncTo(string sectionName, float fadeInTime = 0.5f)
    {
        SEAD.API.seadMusicSyncToByName(hsound_, sectionName, fadeInTime);
    }
    /// <summary>
    /// Links another SeadMusic as the next piece through its handle. The music argument must not be
    /// null, and its hsound_ is 0 until it has created a sound of its own.
    /// </summary>
    public void SetNextMusic(SeadMusic music, int sectionIndex = 0, int modeIndex = 0)
    {
        SEAD.API.seadMusicSetNextMusic(hsound_, music.hsound_, sectionIndex, modeIndex);
    }
    public void SetMode(int modeIndex)
    {
        SEAD.API.seadMusicSetMode(hsound_, modeIndex);
    }
    public void SetMode(string modeName)
    {
        SEAD.API.seadMusicSetModeByName(hsound_, modeName);
    }
    public void BlendMode(int modeIndex, float rate, float fadeTime)
    {
        SEAD.API.seadMusicBlendMode(hsound_, modeIndex, rate, fadeTime);
    }
    public void BlendMode(string modeName, float rate, float fadeTime)
    {
        SEAD.API.seadMusicBlendModeByName(hsound_, modeName, rate, fadeTime);
    }
    public void SetLayerVolume(int index, float volume, float fadeTime = 0f)
    {
        SEAD.API.seadMusicSetLayerVolume(hsound_, index, volume, fadeTime);
    }
    /// <summary>
    /// Returns the name the library writes into a StringBuilder created with capacity 16. When the
    /// native call returns a negative value, it returns the literal text "NULL" instead.
    /// </summary>
    public string GetSectionName(int index)
    {
        StringBuilder sb = new StringBuilder(16);
        if (SEAD.API.seadGetSectionName(hsound_, sb, index) >= 0)
        {
            return sb.ToString();
        }
        return "NULL";
    }
    /// <summary>
    /// Follows the same pattern as GetSectionName for mode names, including the "NULL" text on a
    /// negative result.
    /// </summary>
    public string GetModeName(int index)
    {
        StringBuilder sb = new StringBuilder(16);
        if (SEAD.API.seadGetModeName(hsound_, sb, index) >= 0)
        {
            return sb.ToString();
        }
        return "NULL";
    }
}
