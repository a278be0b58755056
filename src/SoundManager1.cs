using UnityEngine;

/// <summary>
/// The sound manager that lasts across scene loads. The first instance is kept alive and later
/// copies, which each scene brings along, destroy themselves, so GetInstance() stays null until
/// one exists.
/// </summary>
public class SoundManager1 : SoundManager {

	private static SoundManager1 instance = null;

	public static SoundManager1 GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Plays the named effect through PlaySound, so nothing is heard while the sound setting is
	/// off.
	/// </summary>
	public void PlaySingle(string clipName)
	{
		AudioClip clip = GetAudioClipByName(clipName);
		PlaySound(clip, 1f);
	}
}
