/*
 * Keeps player progress between sessions. A set of PlayerData values is copied into a serializable
 * GameProgress and written with BinaryFormatter to progress.dat under
 * Application.persistentDataPath. LoadProgress reverses the copy, with a binder that limits
 * deserialization to GameProgress; any failure while reading falls back to ClearProgress. When no
 * file exists, a fresh GameProgress is applied, so PlayerData takes its field initializers. A
 * value survives a save and load only if both GetGameDataValues and SetGameDataValues handle it.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// BinaryFormatter needs this attribute and writes the private fields, so renaming or retyping a
/// field changes what older files hold for it.
/// </summary>
[System.Serializable]
class GameProgress
{
	// Level Selection Page Save
	string lastLevelPage;
	string lastLevelSubPage;
	string lastLevelName;
	string lastLevelCreator;
	string lastLevelDisplayName;

	//Date Save
	string lastRefreshDate;
	string lastRefreshDate7Days;
	string lastRefreshDate1Day;

	//All
	int lastUserLevelNumber;
	int levelNumberPlayed;
	bool hasRatedGame;
	bool hasPlayedBasicTutorials;
	bool hasPlayedInviteTutorial;
	int sessionCount;
	int sessionCountForAppRating;
	int gameCount;
	int sessionCountForAD;
	/// <summary>
	/// The initializers here are the new-user defaults applied by LoadProgress when no file exists:
	/// ads allowed, sound, music and show-played on, login strings empty, level-selection strings
	/// null.
	/// </summary>
	bool canShowAds = true;
	int showAdCount;
	bool canShowADOnRevive;
	bool canShowAllLevels;
	bool editorTutorialPlayed;
	bool tutorialPlayed;
	int removeLineTip;
	int brainCellsVersion;

	//login data
	string loggedInUser = string.Empty;
	string fbID = string.Empty;
	string fbAccessToken = string.Empty;
	string userProfilePicURL = string.Empty;
	string userFirstName = string.Empty;

	//Settings
	bool isSoundOn = true;
	bool isMusicOn = true;
	bool showPlayed = true;//by default show played levels

	/// <summary>
	/// Fills the fields from PlayerData just before SaveProgress serializes this object; each line
	/// here must have its mirror in SetGameDataValues.
	/// </summary>
	public void GetGameDataValues () {

		//playerdata
		lastLevelPage = PlayerData.GetInstance().LastLevelPage;
		lastLevelSubPage = PlayerData.GetInstance().LastLevelSubPage;
		lastLevelName = PlayerData.GetInstance().LastLevelName;
		lastLevelCreator = PlayerData.GetInstance().LastLevelCreator;
		lastLevelDisplayName = PlayerData.GetInstance().LastLevelDisplayName;
		lastRefreshDate = PlayerData.GetInstance().LastRefreshDate;
		lastRefreshDate7Days = PlayerData.GetInstance().LastRefreshDate7Days;
		lastRefreshDate1Day = PlayerData.GetInstance().LastRefreshDate1Day;
		lastUserLevelNumber = PlayerData.GetInstance().LastUserLevelNumber;

		editorTutorialPlayed = PlayerData.GetInstance().EditorTutorialPlayed;
		tutorialPlayed = PlayerData.GetInstance().TutorialPlayed;
		gameCount = PlayerData.GetInstance().GameCount;
		removeLineTip = PlayerData.GetInstance().RemoveLineTip;


		sessionCountForAppRating = PlayerData.GetInstance().SessionCountForAppRating;

		//settings
		isSoundOn = PlayerData.GetInstance().IsSoundOn;
		isMusicOn = PlayerData.GetInstance().IsMusicOn;

		//Login
		loggedInUser = PlayerData.GetInstance().LoggedInUser;
		fbID = PlayerData.GetInstance().FbID;
		fbAccessToken = PlayerData.GetInstance().FbAccessToken;

		// feature  flags
		canShowADOnRevive = PlayerData.GetInstance().CanShowADOnRevive;
		canShowAllLevels = PlayerData.GetInstance().CanShowAllLevels;
		levelNumberPlayed = PlayerData.GetInstance().LevelNumberPlayed;
		hasRatedGame = PlayerData.GetInstance().HasRatedGame;
		showPlayed = PlayerData.GetInstance().ShowPlayed;

		brainCellsVersion = PlayerData.GetInstance().BrainCellsVersion;
		hasPlayedInviteTutorial = PlayerData.GetInstance().HasPlayedInviteTutorial;
		hasPlayedBasicTutorials = PlayerData.GetInstance().HasPlayedBasicTutorials;
		canShowAds = PlayerData.GetInstance().CanShowAds;
	}

	/// <summary>
	/// Pushes the deserialized or default fields back into PlayerData; this is how a loaded file,
	/// or a fresh object for a new user, takes effect.
	/// </summary>
	public void SetGameDataValues() {

		//playerdata
		PlayerData.GetInstance().LastLevelPage = lastLevelPage;
		PlayerData.GetInstance().LastLevelSubPage = lastLevelSubPage;
		PlayerData.GetInstance().LastLevelName = lastLevelName;
		PlayerData.GetInstance().LastLevelCreator = lastLevelCreator;
		PlayerData.GetInstance().LastLevelDisplayName = lastLevelDisplayName;
		PlayerData.GetInstance().LastRefreshDate = lastRefreshDate;
		PlayerData.GetInstance().LastRefreshDate1Day = lastRefreshDate1Day;
		PlayerData.GetInstance().LastRefreshDate7Days = lastRefreshDate7Days;
		PlayerData.GetInstance().LastUserLevelNumber = lastUserLevelNumber;

		PlayerData.GetInstance().EditorTutorialPlayed = editorTutorialPlayed;
		PlayerData.GetInstance().TutorialPlayed = tutorialPlayed;
		PlayerData.GetInstance().RemoveLineTip = removeLineTip;
		PlayerData.GetInstance().GameCount = gameCount;

		PlayerData.GetInstance().SessionCountForAppRating = sessionCountForAppRating;

		//settings
		PlayerData.GetInstance().IsSoundOn = isSoundOn;
		PlayerData.GetInstance().IsMusicOn = isMusicOn;

		//Login
		PlayerData.GetInstance().LoggedInUser = loggedInUser;
		PlayerData.GetInstance().FbID = fbID;
		PlayerData.GetInstance().FbAccessToken = fbAccessToken;

		// feature  flags
		PlayerData.GetInstance().CanShowADOnRevive = canShowADOnRevive;
		PlayerData.GetInstance().LevelNumberPlayed = levelNumberPlayed;

		PlayerData.GetInstance().CanShowAllLevels = canShowAllLevels;
		PlayerData.GetInstance().HasRatedGame = hasRatedGame;
		PlayerData.GetInstance().ShowPlayed = showPlayed;

		//new vars
		PlayerData.GetInstance().BrainCellsVersion = brainCellsVersion;
		PlayerData.GetInstance().HasPlayedBasicTutorials = hasPlayedBasicTutorials;
		PlayerData.GetInstance().HasPlayedInviteTutorial = hasPlayedInviteTutorial;
		PlayerData.GetInstance().CanShowAds = canShowAds;
	}

	/// <summary>
	/// Writes reset values straight into PlayerData, not into this object's fields. ShowPlayed
	/// becomes false here while its field initializer is true. Level selection, refresh dates, the
	/// editor and basic tutorial flags, and CanShowAllLevels keep their current values.
	/// </summary>
	public void ResetGameDataValues() {

		PlayerData.GetInstance().IsMusicOn = true;
		PlayerData.GetInstance().IsSoundOn = true;

		PlayerData.GetInstance().GameCount = 0;
		PlayerData.GetInstance().SessionCountForAppRating = 0;

		PlayerData.GetInstance().LoggedInUser = string.Empty;
		PlayerData.GetInstance().FbID = string.Empty;
		PlayerData.GetInstance().FbAccessToken = string.Empty;

		PlayerData.GetInstance().HasRatedGame = false;
		PlayerData.GetInstance().ShowPlayed = false;

		PlayerData.GetInstance().HasPlayedBasicTutorials = false;
		PlayerData.GetInstance().CanShowAds = true;
		PlayerData.GetInstance().CanShowADOnRevive = false;
		PlayerData.GetInstance().HasPlayedInviteTutorial = false;
		PlayerData.GetInstance().SessionCount = 0;

		PlayerData.GetInstance().BrainCellsVersion = 0;
	}
}

class GameProgressBinder : SerializationBinder
{
	/// <summary>
	/// Ignores the assembly name and accepts only a type whose full name equals GameProgress's; any
	/// other name throws, and LoadProgress catches that and clears progress.
	/// </summary>
	public override System.Type BindToType(string assemblyName, string typeName) {
		if (typeName == typeof(GameProgress).FullName) {
			return typeof(GameProgress);
		}
		throw new SerializationException("Unexpected type in progress file: " + typeName);
	}
}

public static class SaveData
{
	public static void SaveProgress(){

		BinaryFormatter bf = new BinaryFormatter();
		FileStream file;

		// The file is created on first save and opened in place on every later save.
		if(!File.Exists(Application.persistentDataPath + "/progress.dat"))
			file = File.Create(Application.persistentDataPath + "/progress.dat");
		else
			file = File.Open(Application.persistentDataPath + "/progress.dat", FileMode.Open);

		GameProgress gameProgress = new GameProgress ();

		// Must run before Serialize so the object carries current PlayerData rather than its
		// initializers.
		gameProgress.GetGameDataValues ();

		bf.Serialize (file, gameProgress);
		file.Close ();
	}

	public static void LoadProgress() {

		if (File.Exists (Application.persistentDataPath + "/progress.dat")) {

			BinaryFormatter bf = new BinaryFormatter();
			// Set before Deserialize so every type lookup in the stream goes through
			// GameProgressBinder.
			bf.Binder = new GameProgressBinder();
			FileStream file = File.Open(Application.persistentDataPath + "/progress.dat", FileMode.Open);

			try{

				GameProgress gameProgress = (GameProgress) bf.Deserialize(file);
				gameProgress.SetGameDataValues();

				file.Close ();
			}
			catch(System.Exception) {
				// Closed before ClearProgress, which opens the same path again; File.Open with
				// only a mode does not share the file.
				file.Close ();
				ClearProgress ();
			}


		} else // New User Code
        {
            // New user: applying an untouched GameProgress gives PlayerData the field initializer
            // defaults.
            GameProgress gameProgress = new GameProgress();
            gameProgress.SetGameDataValues();
        }
	}

	public static void ClearProgress()
	{
		BinaryFormatter bf = new BinaryFormatter();

		// With no file present, nothing is written and PlayerData is left unchanged.
		if (File.Exists (Application.persistentDataPath + "/progress.dat")) {

			FileStream file = File.Open(Application.persistentDataPath + "/progress.dat", FileMode.Open);
			GameProgress gameProgress = new GameProgress();

			// This changes PlayerData only; the object serialized next still holds its field
			// initializers, and that is what the file gets.
			gameProgress.ResetGameDataValues();

			bf.Serialize(file, gameProgress);
			file.Close ();
		}
	}
}
