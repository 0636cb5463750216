/*
 * Starts the SEAD audio library from a config asset in Awake, suspends and resumes it with
 * application pause, and releases it on quit. SeadSound.Awake checks seadIsActive before building
 * its bank, so this Awake has to run before theirs.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class SeadInitializer : MonoBehaviour
{
    public bool IsActive { get { return SEAD.API.seadIsActive(); } }
    public bool IsSuspended { get { return SEAD.API.seadIsSuspended(); } }

    public TextAsset seadConfigFile;
    public int numBanks = 128;
	public bool enableMainRestrictedAudioPort;
	public bool enablePadSpeaker;

    void Awake()
    {
        if (seadConfigFile == null)
        {
            Debug.LogError("Please set Sead Config File to " + gameObject.name);
            return;
        }
        // The config bytes are copied into an unmanaged buffer for the native call and freed as
        // soon as seadInitialize returns; nothing here keeps pConfig afterwards.
        IntPtr pConfig = Marshal.AllocHGlobal(seadConfigFile.bytes.Length);
        Marshal.Copy(seadConfigFile.bytes, 0, pConfig, seadConfigFile.bytes.Length);
        SEAD.API.seadInitialize(pConfig, numBanks, enableMainRestrictedAudioPort, enablePadSpeaker);
        Marshal.FreeHGlobal (pConfig);
    }

    public void OnApplicationPause(bool pause)
    {
        if (IsActive)
        {
            if (pause)
            {
                SEAD.API.seadSuspend();
            }
            else if (IsSuspended)
            {
                SEAD.API.seadResume();
            }
        }
    }

    void OnApplicationQuit()
    {
        // The Lay layer is released before the library itself, which reverses the order in which
        // SeadListener and SeadSoundObject set it up.
        if (SEAD.API.seadLayIsActive())
        {
            SEAD.API.seadLayRelease();
        }
        SEAD.API.seadRelease();
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
