using UnityEngine;

/// <summary>
/// Scene data for the game scene; gives ButtonSound the scene's SoundManager.
/// </summary>
public class GameData : MonoBehaviour {

	private static GameData instance = null;

	public SoundManager SoundManager;

	/// <summary>
	/// The instance of the loaded scene, set in its Awake.
	/// </summary>
	public static GameData GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}
}
