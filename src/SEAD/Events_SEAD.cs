
namespace SEAD
{
    /// <summary>
    /// SEAD Mode State
    /// </summary>
    public enum SEAD_MODE_STATE
    {
        /// <summary>
        /// INVALID is 0, so default(SEAD_MODE_STATE) and a zeroed field read as invalid.
        /// </summary>
        MODE_STATE_INVALID,
        MODE_STATE_READY,
        MODE_STATE_SYNC,
        MODE_STATE_FADING,
        MODE_STATE_QUANTIZE,
        MODE_STATE_BLEND,
    };
	

    /// <summary>
    /// SEAD Sound State Enum
    /// </summary>
    public enum SEAD_SOUND_STATE
    {
        /// <summary>
        /// Invalid
        /// </summary>
        INVALID,
        /// <summary>
        /// Values follow by implicit increment: READY is 1, PLAYING 2, PAUSED 3.
        /// </summary>
        READY,
        /// <summary>
        /// In playback
        /// </summary>
        PLAYING,
        /// <summary>
        /// Paused
        /// </summary>
        PAUSED,
        // 無効 (INVALID) の別名
        NONE = INVALID,
        INACTIVE = INVALID,
    }

	/// <summary>
	/// TRANSITION_STATE_INVALID is 0, so an uninitialised transition state reads as invalid.
	/// </summary>
	public enum SEAD_TRANSITION_STATE
    {
        /// <summary>
        /// Invalid state
        /// </summary>
        TRANSITION_STATE_INVALID,
        TRANSITION_STATE_INTRO,
        TRANSITION_STATE_READY,
        TRANSITION_STATE_WAIT,
        TRANSITION_STATE_STREAMING,
        /// <summary>
        /// Synchronization status
        /// </summary>
        TRANSITION_STATE_SYNCED,
        /// <summary>
        /// Reordering these members changes their numeric values.
        /// </summary>
        TRANSITION_STATE_PRE_ENTRY,
        TRANSITION_STATE_POST_ENTRY,
	};

    /// <summary>
    /// Sound Port
    /// </summary>
    public enum SEAD_SOUND_PORT
    {
        /// <summary>
        /// AUTO is 0, so a default port value selects AUTO.
        /// </summary>
        AUTO,
        MAIN,
        MAIN_RESTRICTED,
    };

}
