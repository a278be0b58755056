using UnityEngine;

/// <summary>
/// Scene data for the menu scene; gives ButtonSound the scene's SoundManager.
/// </summary>
public class MenuData : MonoBehaviour {

	private static MenuData instance = null;

	public SoundManager SoundManager;

	/// <summary>
	/// The instance of the loaded scene, set in its Awake.
	/// </summary>
	public static MenuData GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}
}
