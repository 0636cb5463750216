/*
 * Draws an IMGUI panel for a SeadMusic on the same object. While the sound is inactive it shows a
 * Play button; otherwise it shows transport buttons, volume and pitch sliders, section and mode
 * selectors, and a readout of transition, mode, timing and time values. It keeps its own section
 * and mode indices and names, sends a change to the music only when a control changes, and uses
 * the layout constants, UIPosition and the volume and pitch fields from SeadSoundGUIController.
 */
using UnityEngine;

[RequireComponent(typeof(SeadMusic))]
public class SeadMusicGUIController : SeadSoundGUIController
{
    private SeadMusic music_;
    private void Start()
    {
        music_ = GetComponent<SeadMusic>();
        // Names are looked up here only when playOnStart is set; otherwise they stay empty until
        // Play is pressed.
        if (music_.playOnStart)
        {
            sectionName_ = music_.GetSectionName(sectionIndex_);
            modeName_ = music_.GetModeName(modeIndex_);
        }
    }

    // Update is called once per frame
    private void Update()
    {

    }

    private int sectionIndex_ = 0;
    private string sectionName_ = "";
    private int modeIndex_ = 0;
    private string modeName_ = "";
    /// <summary>
    /// These are the widths of the arrow buttons and of the label that sits between them.
    /// </summary>
    private int MINI_UI_WIDTH = 24;
    private int TEXT_UI_WIDTH = 180;

    private void OnGUI()
    {
        SEAD.SEAD_SOUND_STATE state = music_.State;
        int posx = (int)UIPosition.x + UI_MARGIN;

        int posy = (int)UIPosition.y + UI_MARGIN;
        if (state == SEAD.SEAD_SOUND_STATE.INACTIVE)
        {
            if (GUI.Button(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Play"))
            {
                // Play resets the shown volume, pitch and indices to match a sound just started at
                // section 0 and mode 0, then reads the names for that section and mode.
                music_.Play();
                volume_ = 1f;
                pitch_ = 1f;
                sectionIndex_ = modeIndex_ = 0;
                sectionName_ = music_.GetSectionName(sectionIndex_);
                modeName_ = music_.GetModeName(modeIndex_);
            }
        }
        else
        {
            if (GUI.Button(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Stop"))
            {
                music_.Stop();
            }
            posx += UI_WIDTH + UI_MARGIN;
            if (GUI.Button(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Suspend"))
            {
                music_.Suspend();
            }
            posx += UI_WIDTH + UI_MARGIN;
            if (GUI.Button(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Resume"))
            {
                music_.Resume();
            }
            // Each row starts again at the left margin, and posy moves down by UI_HEIGHT plus
            // UI_MARGIN per row.
            posx = (int)UIPosition.x + UI_MARGIN;
            posy += UI_HEIGHT + UI_MARGIN;
            float v = GUI.HorizontalSlider(new Rect(posx + UI_WIDTH, posy + 4, SLIDER_WIDTH, UI_HEIGHT), volume_, 0f, 1f);
            if (v != volume_)
            {
                volume_ = v;
                music_.SetVolume(volume_);
            }
            GUI.Label(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Volume | " + volume_.ToString("F2"));
            posy += UI_HEIGHT + UI_MARGIN;
            float p = GUI.HorizontalSlider(new Rect(posx + UI_WIDTH, posy + 4, SLIDER_WIDTH, UI_HEIGHT), pitch_, 0f, 1f);
            if (p != pitch_)
            {
                pitch_ = p;
                music_.SetPitch(pitch_);
            }
            GUI.Label(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "   Pitch | " + pitch_.ToString("F2"));
            posx = (int)UIPosition.x + UI_MARGIN;
            posy += UI_HEIGHT + UI_MARGIN;
            if (GUI.Button(new Rect(posx, posy, MINI_UI_WIDTH, UI_HEIGHT), "<"))
            {
                // Steps back by adding NumSections - 1 and taking the remainder, which keeps the
                // index non-negative: with 4 sections, 0 becomes 3 and 2 becomes 1. NumSections
                // must be positive, because an int remainder by 0 throws DivideByZeroException.
                sectionIndex_ += music_.NumSections - 1;
                sectionIndex_ %= music_.NumSections;
                sectionName_ = music_.GetSectionName(sectionIndex_);
                // The label updates immediately, while the section change itself is handed to
                // SetNextSecton.
                music_.SetNextSecton(sectionIndex_);
            }
            posx += MINI_UI_WIDTH + UI_MARGIN;
            GUI.Label(new Rect(posx, posy + 8, TEXT_UI_WIDTH, UI_HEIGHT), "section : " + sectionIndex_ + " " + sectionName_);
            posx += TEXT_UI_WIDTH + UI_MARGIN;
            if (GUI.Button(new Rect(posx, posy, MINI_UI_WIDTH, UI_HEIGHT), ">"))
            {
                // The forward step wraps the same way: with 4 sections, 3 becomes 0.
                sectionIndex_++;
                sectionIndex_ %= music_.NumSections;
                sectionName_ = music_.GetSectionName(sectionIndex_);
                music_.SetNextSecton(sectionIndex_);
            }
            posx = (int)UIPosition.x + UI_MARGIN;
            posy += UI_HEIGHT + UI_MARGIN;
            if (GUI.Button(new Rect(posx, posy, MINI_UI_WIDTH, UI_HEIGHT), "<"))
            {
                // The mode selector wraps just like the section selector, using NumModes, and
                // applies the result with SetMode.
                modeIndex_ += music_.NumModes - 1;
                modeIndex_ %= music_.NumModes;
                modeName_ = music_.GetModeName(modeIndex_);
                music_.SetMode(modeIndex_);
            }
            posx += MINI_UI_WIDTH + UI_MARGIN;
            GUI.Label(new Rect(posx, posy + 8, TEXT_UI_WIDTH, UI_HEIGHT), "  mode : " + modeIndex_ + " " + modeName_);
            posx += TEXT_UI_WIDTH + UI_MARGIN;
            if (GUI.Button(new Rect(posx, posy, MINI_UI_WIDTH, UI_HEIGHT), ">"))
            {
                modeIndex_++;
                modeIndex_ %= music_.NumModes;
                modeName_ = music_.GetModeName(modeIndex_);
                music_.SetMode(modeIndex_);
            }
            posx = (int)UIPosition.x + UI_MARGIN;
            posy += UI_HEIGHT + UI_MARGIN;
            // These rows read live values from the library on every OnGUI call. After the first,
            // each row advances by UI_HEIGHT only, so they sit closer together.
            GUI.Label(new Rect(posx, posy, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "TransitionState : " + music_.TransitionState);
            posy += UI_HEIGHT;
            GUI.Label(new Rect(posx, posy, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "ModeState : " + music_.ModeState);
            posy += UI_HEIGHT;
            GUI.Label(new Rect(posx, posy, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "Timing :  " + music_.Just);
            posy += UI_HEIGHT;
            GUI.Label(new Rect(posx, posy, LONG_TEXT_UI_WIDTH, UI_HEIGHT), string.Format("ElapsedTime {0} / PlayLength {1}", music_.ElapsedTime.ToString("F2"), music_.PlayLength.ToString("F2")));
            posy += UI_HEIGHT;
            GUI.Label(new Rect(posx, posy, LONG_TEXT_UI_WIDTH, UI_HEIGHT), "TransitionPlaySec :  " + music_.TransitionPlaySec.ToString("F2"));
        }
    }
}
