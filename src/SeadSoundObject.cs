/*
 * Plays a sound as a positioned object in the Lay layer, starting the layer on first use, and
 * updates the object's position from this transform every frame. The first position is set with
 * false, and each update with true.
 */
using UnityEngine;

public class SeadSoundObject : SeadSound
{
    public override void Play(float fadeTime = 0, float seekTime = 0)
    {
        if (!SEAD.API.seadLayIsActive())
        {
            SEAD.API.seadLayInitialize();
        }
        Vector3 position = this.transform.position;
        SEAD.API.seadLayCreateDynamicSoundObject(ref hsound_, hbank_, soundNumber);
        SEAD.API.seadSoundSetPosition(hsound_, position.x, position.y, position.z, false);
        SEAD.API.seadSoundPlay(hsound_, fadeTime, seekTime);
    }

    void Update()
    {
        Vector3 position = this.transform.position;
        SEAD.API.seadSoundSetPosition(hsound_, position.x, position.y, position.z, true);
    }
}
