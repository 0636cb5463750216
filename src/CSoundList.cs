/*
 * Keeps the active CSound objects and steps each one through its MODE states once per Update call.
 * INITIALIZE loads and plays, PLAY and FADE_OUT refresh pan and volume until playback ends, END
 * waits one call, and RELEASE frees the bank and drops the entry. The Remove methods only stop
 * sounds, and each entry is removed later by Update. Binaries preloaded with LoadResistSound are
 * owned here and lent to new sounds with the same file name. Release destroys every sound's bank
 * before ReleaseResistSound frees those buffers.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class CSoundList
{
	public List<CSound>		m_SoundList = new List<CSound>();
	/// <summary>
	/// Parallel with m_ResistBinary: the same index holds a file name and its unmanaged copy.
	/// </summary>
	List<string>			m_ResistFileName = new List<string>();
	List<System.IntPtr>		m_ResistBinary = new List<System.IntPtr>();
	int						m_Max;
	float					m_Volume = 1.0f;

	public void Initialize( int Max )
	{
		m_SoundList.Clear();
		m_Max = Max;
		m_ResistFileName.Clear();
		m_ResistBinary.Clear();
	}

	public void Release()
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			m_SoundList[i].Stop( 0 );
			m_SoundList[i].Release();
		}
		ReleaseResistSound();
		m_SoundList.Clear();
		m_ResistFileName.Clear();
		m_ResistBinary.Clear();
	}

	public void Update()
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			switch( m_SoundList[i].GetMode() )
			{
				case CSound.MODE.INITIALIZE:
					m_SoundList[i].Load();
					m_SoundList[i].Play();
					m_SoundList[i].SetMode( CSound.MODE.PLAY );
					m_SoundList[i].SetVolume( m_Volume, 0 );
					break;

				case CSound.MODE.PLAY:
				case CSound.MODE.FADE_OUT:

					if ( m_SoundList[i].m_pan != float.MaxValue )
						m_SoundList[i].SetPanning( m_SoundList[i].m_pan, 0 );

					// While SoundManager.IsPlayOtherAudio is true, the volume is forced to 0 on
					// every call; the stored m_Volume returns once it turns false.
					if (SoundManager.IsPlayOtherAudio())
					{
                        // 端末のミュージック再生がオンの時は無音とする
                        m_SoundList[i].SetVolume(0);
					}
					else
					{
						m_SoundList[i].SetVolume( m_Volume );
					}

					if ( ! m_SoundList[i].IsPlay() )
					{
						m_SoundList[i].Stop( 0 );
						m_SoundList[i].SetMode( CSound.MODE.END );
					}
					break;

				case CSound.MODE.END:
					m_SoundList[i].SetMode( CSound.MODE.RELEASE );
					break;

				case CSound.MODE.RELEASE:
					m_SoundList[i].Release();
					RemoveSound( i );
					// Steps back so the element shifted into slot i by the removal is not skipped.
					i--;
					break;
			}
		}
	}

	public void LoadResistSound( string FileName )
	{
		if ( 0 <= FindResistSound( FileName ) )
			return;

		TextAsset TexAsset = Resources.Load( FileName ) as TextAsset;
		if ( TexAsset == null )
			return;

		System.IntPtr Bin = Marshal.AllocHGlobal( TexAsset.bytes.Length );
		Marshal.Copy( TexAsset.bytes, 0, Bin, TexAsset.bytes.Length );
		Resources.UnloadAsset( TexAsset );

		m_ResistFileName.Add( FileName );
		m_ResistBinary.Add( Bin );
	}

	public void ReleaseResistSound()
	{
		for ( int i=0; i<m_ResistBinary.Count; i++ )
			Marshal.FreeHGlobal( m_ResistBinary[i] );
		m_ResistFileName.Clear();
		m_ResistBinary.Clear();
	}

	public int FindResistSound( string FileName )
	{
		for( int i=0; i<m_ResistFileName.Count; i++ )
			if ( m_ResistFileName[i] == FileName )
				return i;
		return -1;
	}

	public CSound AddSound( string FileName, bool IsOverlap )
	{
		if ( IsPlaySound( FileName ) && ! IsOverlap )
			return null;

		// When the list is full, a limit of exactly 16 refuses the new sound; any other limit
		// evicts entry 0, which is the oldest because sounds are appended.
		if ( m_Max <= m_SoundList.Count )
		{
			if ( m_Max == 16 ) 
				return null;

			m_SoundList[0].Stop( 0 );
			m_SoundList[0].Release();
			RemoveSound( 0 );
		}


		// For BGM paths while the scene named game is active, records the bare file name, e.g.
		// Sound/BGM/016_title.sab becomes 016_title.sab.
		if( FileName.Contains( CSoundData.BGMDirectory)){
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game"){
                GameCore.m_partyWork._current_music = FileName.Replace( CSoundData.BGMDirectory, string.Empty );
            }
		}

		CSound Sound = new CSound();
		Sound.Initialize( FileName );
		int idx = FindResistSound( FileName );
		if ( 0 <= idx )
			Sound.SetSoundBinary( m_ResistBinary[idx] );
		m_SoundList.Add( Sound );
		return Sound;
	}

	public void RemoveSound( string FileName )
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			if ( m_SoundList[i].GetFileName() == FileName )
				m_SoundList[i].Stop( 0 );
		}
	}

	public void RemoveOldestSound( string FileName )
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			if ( m_SoundList[i].GetFileName() == FileName )
			{
				m_SoundList[i].Stop( 0 );
				break;
			}
		}
	}

	public void RemoveSoundAllExceptOne( string FileName )
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			if ( m_SoundList[i].GetFileName() != FileName )
				m_SoundList[i].Stop( 0 );
		}
	}

	void RemoveSound( int i )
	{
		m_SoundList.RemoveAt( i );
	}

	public void RemoveSoundAll()
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			// Only PLAY entries are stopped; sounds still in INITIALIZE start on the next Update,
			// and FADE_OUT entries keep fading.
			if ( m_SoundList[i].GetMode() == CSound.MODE.PLAY )
				m_SoundList[i].Stop( 0 );
		}
	}

	public CSound GetSound( string FileName )
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			if ( m_SoundList[i].GetFileName() == FileName )
				return m_SoundList[i];
		}
		return null;
	}

	public CSound GetPlayingSound( string FileName )
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			if ( m_SoundList[i].GetFileName() == FileName )
			{
				CSound.MODE mod = m_SoundList[i].GetMode();
				if ( mod == CSound.MODE.PLAY )
					return m_SoundList[i];
			}
		}
		return null;
	}

	public CSound GetSound( int Index )
	{
		return m_SoundList[Index];
	}

	/// <summary>
	/// Counts INITIALIZE and PLAY as playing because both are below FADE_OUT, so a fading sound
	/// does not block a new one with the same name.
	/// </summary>
	bool IsPlaySound( string FileName )
	{
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			if ( m_SoundList[i].GetFileName() == FileName )
				if ( (int)m_SoundList[i].GetMode() < (int)CSound.MODE.FADE_OUT )
					return true;
		}
		return false;
	}

	public void DebugInfo( int x, int y )
	{
		int w = 240, bh = 15;
		// The box height grows by 15 per sound, e.g. three sounds give 40 + 45 = 85.
		int h = 40 + m_SoundList.Count * bh;
		string str = "";
		str += "再生数:" + m_SoundList.Count;
		for ( int i=0; i<m_SoundList.Count; i++ )
		{
			str += "\n";
			str += m_SoundList[i].GetFileName();
		}
		GUI.Button( new Rect( x, y, w, h ), str );
	}

	public void SetVolume( float volume )
	{
		// Clamped to 0..1, e.g. 1.5 becomes 1.0, then applied to every current sound at once.
		if ( volume < 0.0f ) volume = 0.0f;
		if ( 1.0f < volume ) volume = 1.0f;

		m_Volume = volume;
		for ( int i=0; i<m_SoundList.Count; i++ )
			m_SoundList[i].SetVolume( m_Volume, 0 );
	}
}
