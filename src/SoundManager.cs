/*
 * Plays background music, a continuous sound and one-shot effects, muting or skipping them
 * according to the player's sound setting. The setting is read from PlayerData on enable and
 * updated through the sound toggle event. Pausing mutes both long-running sources, and unpausing
 * restores them from the setting. Clips are looked up by name in two inspector lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	[SerializeField]
	public AudioSource musicSource;
	
	[SerializeField]
	AudioSource countiniousSoundSource;
	
	[SerializeField]
	List<AudioClipExtended> bgMusicClips;
	
	[SerializeField]
	List<AudioClipExtended> audioClips; 
	
	bool canPlaySound;
	
	/// <summary>
	/// Linear search returning the first clip whose name matches exactly, or null when none does.
	/// </summary>
	public AudioClip GetAudioClipByName(string _name) 
	{
		for (int i = 0; i < audioClips.Count; i ++) 
		{
			if (audioClips[i].Name == _name) 
			{
				return audioClips[i].Clip;
			}
		}
		return null;
	}
	
	public AudioClip GetBGMusicClipByName(string _name) 
	{
		for (int i = 0; i < bgMusicClips.Count; i ++) 
		{
			if (bgMusicClips[i].Name == _name) 
			{
				return bgMusicClips[i].Clip;
			}
		}
		return null;
	}
	
	void Start ()
	{
		AudioClip clip = GetBGMusicClipByName("Normal");
	}
	
	void Initialize()
	{
		canPlaySound = PlayerData.GetInstance().IsSoundOn;
	}

	void OnEnable()
	{
		Initialize();
		EventManager.GetInstance().OnSoundToggle += OnSoundToggle;
	}
	
	void OnDisable()
	{
		EventManager.GetInstance().OnSoundToggle -= OnSoundToggle;
	}
	
	void OnSoundToggle(bool _isSoundOn)
	{
		canPlaySound = _isSoundOn;
		// Only the two persistent sources are muted here; one-shot effects check canPlaySound when
		// they start.
		musicSource.mute = !_isSoundOn;
		countiniousSoundSource.mute = !_isSoundOn;
	}
	
	public void OnPaused()
	{
		StopContinousSound();
		StopBackgroundMusic();
	}
	
	public void OnUnPaused()
	{
		musicSource.mute = !canPlaySound;
		countiniousSoundSource.mute = !canPlaySound;
	}
	
	public void PlayBackgroundMusic(AudioClip _clip)
	{
		Debug.Log("Playing Clip " + _clip.name + canPlaySound);
		// Music still starts when sound is off, just muted, so a later toggle makes it audible
		// without restarting it.
		musicSource.mute = !canPlaySound;
		musicSource.clip = _clip;
		musicSource.Play();
	}

	public void StopBackgroundMusic()
	{
		// Muting does not stop playback, so the clip keeps running silently and unmuting resumes
		// it at its current point.
		musicSource.mute = true;
	}
	
	public void PlaySoundContinious(AudioClip _clip)
	{
		if(!canPlaySound)
		{
			return;
		}
		countiniousSoundSource.mute = !canPlaySound;
		countiniousSoundSource.clip = _clip;
		countiniousSoundSource.Play();
	}
	
	public void StopContinousSound()
	{
		countiniousSoundSource.mute = true;
	}
	
	public void PlaySound(AudioClip _clip, float _volume)
	{
		if(!canPlaySound)
		{
			return;
		}
		// Each call adds a fresh AudioSource so overlapping effects don't cut each other off; it
		// is removed after the clip's length.
		AudioSource musicSource = this.gameObject.AddComponent<AudioSource>() as AudioSource;
		musicSource.volume = _volume;
		musicSource.PlayOneShot(_clip);
		Destroy(musicSource, _clip.length);
	}
	
	public void PlaySoundOnObject(AudioClip _clip, float _volume, GameObject _gameObject)
	{
		if(!canPlaySound)
		{
			return;
		}
		// Like PlaySound, the source is destroyed after the clip length.
		AudioSource musicSource = _gameObject.AddComponent<AudioSource>() as AudioSource;
		musicSource.volume = _volume;
		musicSource.PlayOneShot (_clip);
		Destroy(musicSource, _clip.length);
	}
}

/// <summary>
/// Serializable pairing of a clip with the name used to look it up.
/// </summary>
[System.Serializable]
class AudioClipExtended
{
	[SerializeField]
	private AudioClip clip; 
	[SerializeField]
	private string name;
	
	public AudioClip Clip
	{
		get
		{
			return clip;
		}
	}
	
	public string Name
	{
		get
		{
			return name;
		}
	}
}
