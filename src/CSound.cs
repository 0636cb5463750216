/*
 * Wraps one sound played through the SEAD API, holding its bank ID, sound ID, binary buffer and a
 * MODE that CSoundList.Update advances. A sound gets its data either from Load, which copies a
 * Resources asset into unmanaged memory it owns, or from SetSoundBinary, which borrows a buffer
 * owned elsewhere. m_IsLoad records which of the two happened, so Release frees only a buffer it
 * owns. Play creates the sound from cue 0 of the bank that Load or SetSoundBinary put in m_BankID,
 * and the other control methods then act on m_SoundID.
 */
using System.Runtime.InteropServices;
using UnityEngine;

using SOUND_BANK_ID = System.UInt64;
using SOUND_ID = System.UInt64;

public class CSound
{
	public enum MODE
	{
		INITIALIZE,
		PLAY,
		FADE_OUT,
		END,
		RELEASE
	};

	string					m_FileName;

	System.IntPtr			m_SoundBin;

	SOUND_BANK_ID			m_BankID;
	SOUND_ID				m_SoundID;

	bool					m_IsLoad;

	MODE					m_Mode;

	/// <summary>
	/// float.MaxValue means no pan has been set; any other value is reapplied by Play and by every
	/// CSoundList.Update call.
	/// </summary>
	public float			m_pan = float.MaxValue;

	public void	Initialize( string aFileName )
	{
		m_FileName = aFileName;
		m_SoundBin = System.IntPtr.Zero;
		m_BankID = 0;
		m_SoundID = 0;
		m_IsLoad = true;
		m_Mode = MODE.INITIALIZE;
	}

	public void Release()
	{
		SEAD.API.seadBankDestroy( m_BankID, false );
		if ( m_IsLoad )
		{
			Marshal.FreeHGlobal( m_SoundBin );
			m_SoundBin = System.IntPtr.Zero;
		}
		m_BankID = 0;
		m_SoundID = 0;
	}

	public void Load()
	{
		// Skips loading when a borrowed binary is already in place; if the asset is missing, no
		// bank is created.
		if ( m_SoundBin != System.IntPtr.Zero && ! m_IsLoad )
			return;

		TextAsset TexAsset = Resources.Load( m_FileName ) as TextAsset;
		if ( TexAsset == null )
			return;

		m_SoundBin = Marshal.AllocHGlobal( TexAsset.bytes.Length );
		Marshal.Copy( TexAsset.bytes, 0, m_SoundBin, TexAsset.bytes.Length );
		Resources.UnloadAsset( TexAsset );

		SEAD.API.seadCreateBank( ref m_BankID, m_SoundBin );
		m_IsLoad = true;
	}

	public void SetSoundBinary( System.IntPtr Bin )
	{
		m_SoundBin = Bin;
		SEAD.API.seadCreateBank( ref m_BankID, m_SoundBin );
		m_IsLoad = false;
	}

	public void Play()
	{
		// Starts only when SEAD reports no state for the current ID, so a second call while the
		// sound is playing does nothing.
		if ( SEAD.API.seadSoundGetState( m_SoundID ) != SEAD.SEAD_SOUND_STATE.NONE )
			return;

		int		cueNo = 0;		// 基本的に0だと思う
		float	volume = 0.0f;
		float	fadeTime = 0.0f;
		SEAD.API.seadBankCreateSound( m_BankID, ref m_SoundID, cueNo, SEAD.SEAD_SOUND_PORT.AUTO );
		SEAD.API.seadSoundPlay( m_SoundID, volume, fadeTime );

		if ( m_pan != float.MaxValue )
			SetPanning( m_pan, 0 );
	}

	public void Stop( int TimeMSec = 0 )
	{
		// Converts milliseconds to seconds, e.g. 500 becomes 0.5. A zero time clears the ID at
		// once. A longer time keeps the ID and marks FADE_OUT so Update can wait for the end, and
		// further Stop calls are ignored meanwhile.
		float fadeTIme = TimeMSec / 1000.0f;
		if ( GetMode() != MODE.FADE_OUT )
		{
			SEAD.API.seadSoundStop( m_SoundID, fadeTIme );
			if ( TimeMSec == 0 )
			{
				m_SoundID = 0;
			}
			else
			{
				SetMode( MODE.FADE_OUT );
			}
		}
	}

	public bool IsPlay()
	{
		if ( SEAD.API.seadSoundGetState( m_SoundID ) != SEAD.SEAD_SOUND_STATE.NONE )
			return true;
		else
			return false;
	}

	public void SetVolume( float Volume )
	{
		SEAD.API.seadSoundSetVolume( m_SoundID, Volume, 0.0f );
	}

	public void SetVolume( float Volume, float fadeTime )
	{
		SEAD.API.seadSoundSetVolume( m_SoundID, Volume, fadeTime );
	}

	public void SetPitch( float Pitch )
	{
		SEAD.API.seadSoundSetPitch( m_SoundID, Pitch );
	}

	public void SetPitch( float Pitch, float FadeTime )
	{
		SEAD.API.seadSoundSetPitch( m_SoundID, Pitch, FadeTime );
	}

	// -1〜1
	public void SetPanning( float pan, float fadeTime = 0.0f )
	{
		SEAD.API.seadSoundSetPanning( m_SoundID, pan, fadeTime );
	}

	public void Pause()
	{
		if ( SEAD.API.seadSoundGetState( m_SoundID ) != SEAD.SEAD_SOUND_STATE.PLAYING )
			return;

		SEAD.API.seadSoundSuspend( m_SoundID, 0.0f );
	}

	public void Resume()
	{
		if ( SEAD.API.seadSoundGetState( m_SoundID ) != SEAD.SEAD_SOUND_STATE.PAUSED )
			return;
		
		SEAD.API.seadSoundResume( m_SoundID, 0.0f );
	}

	public string GetFileName()
	{
		return m_FileName;
	}

	public MODE GetMode()
	{
		return m_Mode;
	}

	public void SetMode( MODE Mode )
	{
		m_Mode = Mode;
	}

	public int GetState()
	{
		return (int)SEAD.API.seadSoundGetState( m_SoundID );
	}
};
