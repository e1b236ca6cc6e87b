/*
 * Plays layered DEFCON music, victory tracks, per-turn tracks and rate-limited sound effects.
 * Sources 2-5 play the four clips of one music block in step, and each layer's volume rises or
 * falls as the DEFCON level changes, so a lower DEFCON adds layers. SetDefconAudioBlock starts a
 * block looping and later turns looping off. LateUpdate starts a block again once a layer has
 * ended, and m_bSwitching blocks repeat switches for ten seconds.
 */
using UnityEngine;
using System;
using System.Collections;

public class MusicHandler_Twilight : MonoBehaviour
{
	/// <summary>
	/// Layers at m_audio indexes from this value up to 5 are audible; it starts at 5 to match the
	/// volumes set in Start.
	/// </summary>
	private int					m_currentDefcon = 5;

	[Tooltip("[0] = ussr victory, [1] = usa victory, [2-5] = defcon")]
	public AudioSource[]		m_audio;
	/// <summary>
	/// Each block supplies the clips for sources 2-5.
	/// </summary>
	public DefconMusicBlock[]	m_defconBlocks;

	public AudioClipCooldown[]  m_sounds;

	public string[]				m_turnTrackPaths;
	public float				m_minTimeBeforeSwitchingTracks;
	public float				m_fadeTime;

	public AudioSource			m_turnTrackSource;
	public AudioSource			m_sfxSource;
	private AudioClip			m_currentTurnClip;

	private float				m_musicPreferedVolume;

	private int					m_currentBlock;
	private bool				m_bSwitching;

	// Use this for initialization
	void Start()
	{
		m_musicPreferedVolume = PlayerPrefs.GetFloat( "MusicVolume", 0.5f ); //load from player prefs

		//start initial track loop
		for ( int i = 0; i < 6; i++ )
		{		
			m_audio[i].ignoreListenerVolume = true;
			m_audio[i].volume = ( i < 2 || i == 5 ) ? m_musicPreferedVolume : 0.0f;
		}
        
		//set initial defcon block to normal
        int defcon = 1;
        SetDefconAudioBlock(defcon == 0 ? 0 : defcon - 1);

		for( int i = 0; i < m_sounds.GetLength(0); i++ )
		{
			m_sounds[i].bOnCooldown = false;
		}
	}
	
	// Update is called once per frame
	void LateUpdate()
	{
		// Runs only while no victory track plays and no switch is pending. A defcon layer stops
		// only after SetFinalLoop has turned its looping off and its clip ends.
		if(!m_bSwitching && !m_audio[0].isPlaying && !m_audio[1].isPlaying)
		{
			if(!m_audio[2].isPlaying || !m_audio[3].isPlaying || !m_audio[4].isPlaying || !m_audio[5].isPlaying)
			{
				m_bSwitching = true;

				int newBlock;
                int defcon = 1;
				if(defcon == 0)
                {
                    newBlock = (m_currentBlock + 1) % m_defconBlocks.GetLength(0);
                }
				else
                {
                    newBlock = defcon - 1;
                }

				SetDefconAudioBlock(newBlock);

				return; //don't do fake loops
			}
		}

		int currentTime5 = m_audio[2].timeSamples;
		int length5 = m_audio[2].clip.samples;
	}

	private void SetDefconAudioBlock(int index)
	{
		if(index < 0 || index >= m_defconBlocks.GetLength(0))
		{
			Debug.LogError("Defcon music block out of range");
			return;
		}

        Debug.Log("Setting DEFCON audio block to " + index);

		m_currentBlock = index;

		m_audio[2].Stop();
		m_audio[3].Stop();
		m_audio[4].Stop();
		m_audio[5].Stop();

		m_audio[2].clip = m_defconBlocks[index].defcon2;
		m_audio[3].clip = m_defconBlocks[index].defcon3;
		m_audio[4].clip = m_defconBlocks[index].defcon4;
		m_audio[5].clip = m_defconBlocks[index].defcon5;

		// Aligns the other three layers to source 2's sample position so the four clips stay in
		// step.
		m_audio[5].timeSamples = m_audio[4].timeSamples = m_audio[3].timeSamples = m_audio[2].timeSamples;

		m_audio[2].loop = true;
		m_audio[3].loop = true;
		m_audio[4].loop = true;
		m_audio[5].loop = true;

		m_audio[2].Play();
		m_audio[3].Play();
		m_audio[4].Play();
		m_audio[5].Play();

		// Looping stops after m_minTimeBeforeSwitchingTracks, so the clips run to their end and
		// LateUpdate can start the next block; switching stays locked for 10 seconds.
		StartCoroutine(SetFinalLoop(m_minTimeBeforeSwitchingTracks));
		StartCoroutine(UnlockDefconBlockSwitch());
	}

	/// <summary>
	/// Example: going from 5 to 3 fades in sources 4 and 3, and going from 3 to 5 fades out sources
	/// 3 and 4.
	/// </summary>
	public void SetNewDefconMusic(int newDefcon)
	{
		if ( newDefcon == m_currentDefcon )
			return;

		if ( newDefcon < m_currentDefcon ) // fade in new music
		{
			for ( int i = m_currentDefcon - 1; i >= newDefcon; --i )
			{
				StartCoroutine( FadeMusic( m_audio[i], 0.0f, m_musicPreferedVolume, m_fadeTime ) );
			}
		}
		else // fade out old music
		{
			for ( int i = m_currentDefcon; i < newDefcon; ++i )
			{
				StartCoroutine( FadeMusic( m_audio[i], m_musicPreferedVolume, 0.0f, m_fadeTime ) );
			}
		}

		m_currentDefcon = newDefcon;
	}

	/// <summary>
	/// The effect's enum value indexes m_sounds. An effect is dropped while its cooldown runs or
	/// while a turn track is playing.
	/// </summary>
	public void PlaySoundEffect(SoundEffects effect)
	{
		int effectIndex = (int)effect;
		if(m_sounds[effectIndex].bOnCooldown || GetIsTurnTrackPlaying() )
		{
			return;
		}

		m_sfxSource.PlayOneShot(m_sounds[effectIndex].soundEffect);
		m_sounds[effectIndex].bOnCooldown = true;

		StartCoroutine(SoundOnCooldown(m_sounds[effectIndex].cooldownTime, effectIndex));
	}

	private IEnumerator UnlockDefconBlockSwitch()
	{
		Debug.Log("Unlocking DEFCON audio block switch");
		yield return new WaitForSeconds(10);
		m_bSwitching = false;
	}

	private IEnumerator SoundOnCooldown(float delay, int index)
	{
		yield return new WaitForSeconds(delay);
		m_sounds[index].bOnCooldown = false;
	}

	private IEnumerator SetFinalLoop(float delay)
	{
		yield return new WaitForSeconds(delay);
		Debug.Log("Setting DEFCON audio loop off");
		m_audio[2].loop = false;
		m_audio[3].loop = false;
		m_audio[4].loop = false;
		m_audio[5].loop = false;
	}

	/// <summary>
	/// Turn numbers are 1-based, so turn 1 loads m_turnTrackPaths[0]. The previous clip is detached
	/// from the source before it is unloaded.
	/// </summary>
	public void PlayTurnTrackAudio(int turnNumber)
	{
		if( m_currentTurnClip != null )
		{
			m_turnTrackSource.clip = null;
			Resources.UnloadAsset( m_currentTurnClip );
			m_currentTurnClip  = null;
		}

		m_currentTurnClip = Resources.Load<AudioClip>(m_turnTrackPaths[turnNumber - 1]);
		m_turnTrackSource.clip = m_currentTurnClip;
		m_turnTrackSource.Play();
	}

	public bool GetIsTurnTrackPlaying()
	{
		return m_turnTrackSource.isPlaying;
	}

	public void PlayVictoryMusic(bool bUSAVictory)
	{
		for(int i = 2; i < 6; i++)
		{
			m_audio[i].Stop();
		}

		// Source 1 is the US victory track and source 0 the USSR one; while either plays,
		// LateUpdate starts no new block.
		int idx = ( bUSAVictory == true ) ? 1 : 0;
		m_audio[idx].Play();
	}

	public void UpdateMusicVolume(float newVolume)
	{
		m_musicPreferedVolume = newVolume;
		for ( int i = 0; i < 6; i++ )
		{		
			m_audio[i].ignoreListenerVolume = true;
			// With m_currentDefcon at 3, sources 0, 1, 3, 4 and 5 get the new volume and source 2
			// is silenced.
			m_audio[i].volume = ( i < 2 || i >= m_currentDefcon ) ? m_musicPreferedVolume : 0.0f;
		}
	}

	/// <summary>
	/// linear move from oldPosition to newPosition over totalMoveTime, updated per-frame
	/// </summary>
	private IEnumerator FadeMusic(AudioSource audio, float oldPosition, float newPosition, float totalMoveTime)
	{
		// Elapsed time is summed from Time.time deltas. The Vector2 lerp's x is a clamped linear
		// blend, so fading from 0 to 0.5 over 2 s gives 0.25 at 1 s. The last step sets the exact
		// target.
		float previousTime = Time.time;
		float currentAnimTime = 0;
		bool bAnimating = true;
		while ( bAnimating )
		{
			currentAnimTime += Time.time - previousTime;
			previousTime = Time.time;
			if ( currentAnimTime < totalMoveTime )
			{
				Vector2 p1 = new Vector2( oldPosition, 0 );
				Vector2 p2 = new Vector2( newPosition, 0 );
				
				audio.volume = Vector2.Lerp( p1, p2, ( currentAnimTime / totalMoveTime ) ).x;
			}
			else
			{
				audio.volume = newPosition;
				bAnimating = false;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	[System.Serializable]
	public struct DefconMusicBlock
	{
		public AudioClip defcon2;
		public AudioClip defcon3;
		public AudioClip defcon4;
		public AudioClip defcon5;
	}
	[System.Serializable]
    public struct AudioClipCooldown
    {
		public AudioClip soundEffect;
		public float cooldownTime;

		/// <summary>
		/// Runtime flag, reset in Start and cleared by SoundOnCooldown after cooldownTime seconds.
		/// </summary>
		[HideInInspector]
		public bool bOnCooldown;
	}
}
