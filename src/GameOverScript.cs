/*
 * Reacts to the ready-to-submit event at the end of a level. In basic mode, while fewer than six
 * levels are marked played, it maps the finished level's name to a progress number and saves
 * progress. It then shows either the unlock message or the completed panel and may show an ad.
 * With six or more levels played it shows only the completed panel, and outside basic mode it
 * shows the rating screen. Update accumulates playTime so the event can record the solve time.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class GameOverScript : MonoBehaviour {


	public GameObject RatingScreen;
	public GameObject LevelCompletedPanel;
	public GameObject MessagePanelUnlocked;
	public GameObject SaveLevelData;
	public float playTime;
	public float timeTakenToSolve;
	void Start () {
		playTime = 0;
        timeTakenToSolve = 0;
		RatingScreen.SetActive (false);
		LevelCompletedPanel.SetActive (false);
		MessagePanelUnlocked.SetActive (false);
	}
	void OnEnable()
	{
		EventManager.GetInstance().OnReadyToSubmit += showPanel;

	}
	void OnDisable()
	{
		EventManager.GetInstance().OnReadyToSubmit -= showPanel;

	}

	private void showPanel() {
		if (LevelsDisplayController.basic == 1) {
			// With six or more levels played, no name mapping or save happens.
			if (PlayerData.GetInstance().LevelNumberPlayed < 6) {
				if (PlayerData.GetInstance ().LastLevelName == 
				    "Nu Bee") {
					PlayerData.GetInstance ().LevelNumberPlayed = 1;
				}            
				if (PlayerData.GetInstance ().LastLevelName == 
				    "Easy Peasey") { 
					PlayerData.GetInstance ().LevelNumberPlayed = 2;
				}            
				if (PlayerData.GetInstance ().LastLevelName == 
				    "Piece Of Cake") {
					PlayerData.GetInstance ().LevelNumberPlayed = 3;
				}            
				if (PlayerData.GetInstance ().LastLevelName == 
				    "Windy") {
					PlayerData.GetInstance ().LevelNumberPlayed = 4;
				}            
				if (PlayerData.GetInstance ().LastLevelName == 
				    "Tele - Pot") {
					PlayerData.GetInstance ().LevelNumberPlayed = 5;
				}            
				// The else belongs to this test alone, so every name but Fence and Top Down shows
				// the completed panel; for example, Windy sets 4 and then shows it.
				if (PlayerData.GetInstance ().LastLevelName == 
				    "Fence" ||
					PlayerData.GetInstance ().LastLevelName == 
					"Top Down") {

					PlayerData.GetInstance().LevelNumberPlayed = 6;
					PlayerData.GetInstance().ShowPlayed = false;
					SaveData.SaveProgress();
					MessagePanelUnlocked.SetActive(true);
				}
				else {                                
					LevelCompletedPanel.SetActive(true);

				}
				SaveData.SaveProgress();
    
				// The count rises only on this path: basic mode with fewer than six levels played.
				UnityAds.gameCount++;
				// Every numberOfGamesToPlayToShowAd-th completion shows an ad, and only once the
				// sixth level is played.
				if (UnityAds.gameCount % UnityAds.numberOfGamesToPlayToShowAd == 0 &&
				    PlayerData.GetInstance().LevelNumberPlayed >= 
				    6) {
						ShowAd();
				}
		} else  {
            LevelCompletedPanel.SetActive(true);

		}

		}
		else {
			RatingScreen.SetActive(true);
		}
        // Records seconds of scaled time since Start, as summed in Update.
        timeTakenToSolve = playTime;
	}
	
	// Update is called once per frame
	void Update () {
		playTime += Time.deltaTime;
	}

	public void ShowAd() {
		if (Advertisement.IsReady()) {
			Advertisement.Show();
		}
	}

	public void OnUnlockedOKClicked(){
		SceneManager.LoadScene ("MainMenu");
	}
}
