/*
 * Draws an IMGUI test panel for the SeadSound on the same object, placed at UIPosition. While the
 * sound is inactive it shows a switch slider and a Play button. Otherwise it shows Stop, Suspend
 * and Resume buttons, sliders for volume, pitch, pan and two zeroone slots, and the elapsed and
 * total play time. Each slider value is kept in a field and sent to the sound only when the slider
 * moves.
 */
using UnityEngine;

[RequireComponent(typeof(SeadSound))]
public class SeadSoundGUIController : MonoBehaviour
{
    protected SeadSound sound_;
    public Vector2 UIPosition;
    /// <summary>
    /// Layout sizes in pixels, shared with SeadMusicGUIController, which lays out its own rows with
    /// them.
    /// </summary>
    protected static int UI_MARGIN = 8;
    protected static int UI_WIDTH = 96;
    protected static int UI_HEIGHT = 32;
    protected static int SLIDER_WIDTH = 120;
    protected static int LONG_TEXT_UI_WIDTH = 400;

    /// <summary>
    /// UI-side copies of the slider values. Play resets all of them except switchValue_, which
    /// carries over.
    /// </summary>
    protected float pan_ = 0;
    protected float volume_ = 1f;
    protected float pitch_ = 1f;
    protected float switchValue_ = 0f;
    /// <summary>
    /// Holds two entries, for zeroone slots 0 and 1.
    /// </summary>
    protected float[] zeroone_ = new float[2];

    private void Start()
    {
        sound_ = GetComponent<SeadSound>();
    }

    private void Update()
    {

    }

    private void OnGUI()
    {
        // State is read once per OnGUI call, so a button pressed in this pass does not change the
        // layout until the next pass.
        SEAD.SEAD_SOUND_STATE state = sound_.State;
        int posx = (int)UIPosition.x + UI_MARGIN;

        int posy = (int)UIPosition.y + UI_MARGIN;
        if (state == SEAD.SEAD_SOUND_STATE.INACTIVE)
        {
            // The switch value is only shown while inactive, and it is sent again on Play to the
            // new sound.
            float v = GUI.HorizontalSlider(new Rect(posx + UI_WIDTH + UI_MARGIN, posy + UI_HEIGHT + UI_MARGIN + 4, SLIDER_WIDTH, UI_HEIGHT), switchValue_, 0f, 1f);
            if (v != switchValue_)
            {
                switchValue_ = v;
                sound_.SetSwitchValue(switchValue_);
            }
            GUI.Label(new Rect(posx, posy + UI_HEIGHT + UI_MARGIN, UI_WIDTH, UI_HEIGHT), "  Switch | " + switchValue_.ToString("F2"));
            if (GUI.Button(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Play"))
            {
                // The fields go back to 1, 1, 0 and a new zeroed array, so the sliders start from
                // these values and send only later changes.
                volume_ = 1f;
                pitch_ = 1f;
                pan_ = 0;
                zeroone_ = new float[2];
                sound_.Play();
                // Sent after Play, which creates the new sound handle that takes it.
                sound_.SetSwitchValue(switchValue_);
            }
        }
        else
        {
            if (GUI.Button(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Stop"))
            {
                sound_.Stop();
            }
            posx += UI_WIDTH + UI_MARGIN;
            if (GUI.Button(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Suspend"))
            {
                sound_.Suspend();
            }
            posx += UI_WIDTH + UI_MARGIN;
            if (GUI.Button(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Resume"))
            {
                sound_.Resume();
            }
            posx = (int)UIPosition.x + UI_MARGIN;
            posy += UI_HEIGHT + UI_MARGIN;
            float v = GUI.HorizontalSlider(new Rect(posx + UI_WIDTH, posy + 4, SLIDER_WIDTH, UI_HEIGHT), volume_, 0f, 1f);
            // An unmoved slider returns the stored value unchanged, so this comparison keeps the
            // sound from being called every frame.
            if (v != volume_)
            {
                volume_ = v;
                sound_.SetVolume(volume_);
            }
            GUI.Label(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), " Volume | " + volume_.ToString("F2"));
            posy += UI_HEIGHT + UI_MARGIN;
            float p = GUI.HorizontalSlider(new Rect(posx + UI_WIDTH, posy + 4, SLIDER_WIDTH, UI_HEIGHT), pitch_, 0f, 1f);
            if (p != pitch_)
            {
                pitch_ = p;
                sound_.SetPitch(pitch_);
            }
            GUI.Label(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "    Pitch | " + pitch_.ToString("F2"));
            posy += UI_HEIGHT + UI_MARGIN;
            // Pan runs from -1 to 1, while the other sliders run from 0 to 1.
            float pan = GUI.HorizontalSlider(new Rect(posx + UI_WIDTH, posy + 4, SLIDER_WIDTH, UI_HEIGHT), pan_, -1f, 1f);
            if (pan != pan_)
            {
                pan_ = pan;
                sound_.SetPanning(pan_);
            }
            GUI.Label(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "    Pan | " + pan_.ToString("F2"));
            posy += UI_HEIGHT + UI_MARGIN;
            float zo0 = GUI.HorizontalSlider(new Rect(posx + UI_WIDTH, posy + 4, SLIDER_WIDTH, UI_HEIGHT), zeroone_[0], 0f, 1f);
            if (zo0 != zeroone_[0])
            {
                zeroone_[0] = zo0;
                sound_.SetZeroone(0, zeroone_[0]);
            }
            GUI.Label(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Zeroone | " + zeroone_[0].ToString("F2"));
            posy += UI_HEIGHT + UI_MARGIN;
            float zo1 = GUI.HorizontalSlider(new Rect(posx + UI_WIDTH, posy + 4, SLIDER_WIDTH, UI_HEIGHT), zeroone_[1], 0f, 1f);
            if (zo1 != zeroone_[1])
            {
                zeroone_[1] = zo1;
                sound_.SetZeroone(1, zeroone_[1]);
            }
            GUI.Label(new Rect(posx, posy, UI_WIDTH, UI_HEIGHT), "Zeroone | " + zeroone_[1].ToString("F2"));
            posy += UI_HEIGHT + UI_MARGIN;
            // ElapsedTime is virtual, so for a SeadMusic this shows its PlaySec.
            GUI.Label(new Rect(posx, posy, LONG_TEXT_UI_WIDTH, UI_HEIGHT), string.Format("ElapsedTime {0} / PlayLength {1}", sound_.ElapsedTime.ToString("F2"), sound_.PlayLength.ToString("F2")));
        }
    }
}
