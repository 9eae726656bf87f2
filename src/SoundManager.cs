/*
 * Plays effects from the m_pAudio clip array through the required AudioSource: single one-shots,
 * one looping clip, and a repeating footstep sequence run by a coroutine. The enums name clip
 * indices into m_pAudio.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Clip indices of the card activities' m_pAudio.
	/// </summary>
	public enum eCardFXSoundType
	{
		CLICK,
		BACK,
		SUCCESS,
		AC1_TRAIN_CAR,
		AC1_ROCKET_DOG,
		AC1_HUMAN,
		AC1_MISSILE,
		AC1_CLOCK,
		PICK,
	}

	private AudioSource m_pAudioSource;
	public AudioClip[ ] m_pAudio;

	private AudioClip[ ] m_pFootSound;
	private float m_fFootTime = 0.225f;
	private Coroutine m_pCoFootSound;

	private void Start()
	{
		m_pAudioSource = GetComponent<AudioSource>();
	}

	public void PlayFXSound( int iNum )
	{
		// Out-of-range indices are ignored silently.
		if ( iNum >= m_pAudio.Length || iNum < 0 )
		{
			return;
		}
		m_pAudioSource.PlayOneShot( m_pAudio[ iNum ] );
	}

	public void PlayFXSoundLoop( int eFX, bool bPlay )
	{
		if ( bPlay )
		{
			m_pAudioSource.clip = m_pAudio[ eFX ];
			m_pAudioSource.loop = true;
			m_pAudioSource.Play();
		}
		else
		{
			m_pAudioSource.clip = null;
		}
	}

	public void PlayFootSound( bool bPlay, float fTime = 0 , int[ ] SetAudioNum = null )
	{
		// Only a positive fTime replaces the interval, which starts at 0.225 s.
		if( fTime > 0 )
		{
			m_fFootTime = fTime;
		}
		if( SetAudioNum != null )
		{
			// SetAudioNum lists indices into m_pAudio; when null, the previous footstep clips are
			// reused.
			m_pFootSound = new AudioClip[ SetAudioNum.Length ];
			for( int i =0; i < SetAudioNum.Length; ++i )
			{
				m_pFootSound[i] = m_pAudio[ SetAudioNum[i] ];
			}
		}
		// Any running sequence stops first so calls never stack; with bPlay false this only stops.
		if( m_pCoFootSound != null )
		{
			StopCoroutine( m_pCoFootSound );
		}
		if( bPlay )
		{
			m_pCoFootSound = StartCoroutine( FootSound() );
		}
	}

	IEnumerator FootSound()
	{
		while( true )
		{
			// Clips play in order, m_fFootTime apart, repeating until stopped; the interval is
			// read each step.
			for( int i = 0; i < m_pFootSound.Length; ++i )
			{
				m_pAudioSource.PlayOneShot( m_pFootSound[ i ] );
				yield return new WaitForSeconds( m_fFootTime );
			}
		}
	}


}

/// <summary>
/// Clip indices of the 3D features activities' m_pAudio.
/// </summary>
public enum FXSOUND
{
	CARDLEAVE,
	BUTTONCLICK1,
	KICK,
	TOUCHWRONG,
	TOUCHCORRECT,
	WRONG,
	RIGHT,
	STOP,
	SLIDE,
	EAT,
	POP,
	FOOTSTEP_1,
	FOOTSTEP_2,
}
