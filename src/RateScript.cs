/*
 * Runs the screen shown after a level is played, where the player rates it. Start copies the line
 * count, line limit and solve time from other components. It then reads the level's creator from
 * the local SQLite database, fills the labels and sets the like count and the follow label. Star
 * buttons set Rating and reveal the like screen, and like or dislike writes the choice to Ratings
 * and reveals the review screen. OnSubmitRating hands everything to SaveLevelController, counts
 * the game toward the ad interval and loads MainMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class RateScript : MonoBehaviour {
	
	 /// <summary>
	 /// Stays empty until LikeYes or dislike sets "Yes" or "No"; OnSubmitRating passes whatever it
	 /// holds, so submitting without choosing sends the empty string.
	 /// </summary>
	 private string Liked = string.Empty;
	 List<Button> RateButtons;
	 /// <summary>
	 /// Holds 0 until a star button is pressed, then the last value pressed.
	 /// </summary>
	 int Rating;
	 public Text creator;
	 public Text LevelName;
	 public Text Review;

	public GameObject RatingScreen;
	public GameObject LikeScreen;
	public GameObject ReviewScreen;
	public GameObject SaveLevelData;

	public Text Follow;
	public Button Like;
	public Button Dislike;

	public Transform Container;
	public List<Color> Colors;
	private SqliteDatabase SqlDb;
	public Text LikeText;
	DataTable dt;

	public MessagePanel messagePanel; 

	private string profilePicURL;

	public GameObject Camera1;
	public GameObject Canvas1;

	/// <summary>
	/// These three are read once in Start, so they reflect the moment the rating screen starts and
	/// not any later change.
	/// </summary>
	int numberOflinesUsed;
	int maxLines;
	float timeTakenToSolve;

	// Use this for initialization
	void Start () {
		
		numberOflinesUsed = Camera1.GetComponent<DrawingMouseLine> ().numLines;
		maxLines = PlayerPrefs.GetInt ("MaxLines");
		timeTakenToSolve = Canvas1.GetComponent<GameOverScript> ().timeTakenToSolve;

		SqlDb = new SqliteDatabase ("config.db");

		string Sql = "select * from Levels where creator='" + SqlEscape (PlayerData.GetInstance ().LastLevelCreator)+"'";
		dt = SqlDb.ExecuteQuery (Sql);

		// Only the first row returned for the creator is read; it supplies both the display name
		// and the creator label.
		DataRow dr = dt.Rows [0];
		creator.text = dr ["DisplayName"].ToString();
		LevelName.text = PlayerData.GetInstance ().LastLevelName;

		// The level preview is filled only when the rating screen is already active at Start.
		if (RatingScreen.activeSelf) {
			
			LevelSample ls = RatingScreen.GetComponent<LevelSample> ();
			ls.Creator.text = dr ["Creator"].ToString();
			ls.LevelName.text = PlayerData.GetInstance ().LastLevelName;
			ls.LevelImage.GetComponent<Image> ().color = PlayerData.GetInstance ().LastBGColor;
			ls.CreateImage ();
		}

		showLikes ();

		GetButtons ();

		string SqlFR = "select * from FOLLOWING where FollowingID ='"+SqlEscape (PlayerData.GetInstance().LastLevelCreator)+"'";
		DataTable FollowerTable = SqlDb.ExecuteQuery (SqlFR);

		if (FollowerTable.Rows.Count > 0) {
			Follow.text = "UnFollow";
		} else {
			Follow.text = "Follow";
		}
	}

	/// <summary>
	/// Doubling each single quote keeps a value inside its SQL string literal, e.g. O'Neil becomes
	/// O''Neil; null is returned as is, and concatenating null yields an empty string.
	/// </summary>
	private static string SqlEscape(string value) {
		return value == null ? value : value.Replace ("'", "''");
	}

	private void GetButtons() {

		RateButtons = new List<Button> ();
		for (int i = 0; i < Container.childCount; i++) {
			RateButtons.Add (Container.GetChild (i).GetComponent<Button> ());
		}
	}

	public void OnButtonClicked(int Rate) {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		Rating = Rate;
		// Fills stars up to the chosen value: Rate 3 with five children colors buttons 0 to 2 with
		// Colors[1] and 3 to 4 with Colors[0], so Colors needs two entries and child order sets
		// star order.
		for (int i = 0; i < RateButtons.Count; i++) {
			if (i < Rate) {
				RateButtons [i].GetComponent<Image> ().color = Colors [1];
			} else {
				RateButtons [i].GetComponent<Image> ().color = Colors [0];
			}
		}
		if (!LikeScreen.activeSelf) {
			LikeScreen.SetActive (true);
		}
	}

	public void LikeYes() {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		Dislike.image.color = Color.white;
		Like.image.color = new Color32((byte)151,(byte)178,(byte)255,(byte)255);
		Liked = "Yes";
		if (!ReviewScreen.activeSelf) {
			ReviewScreen.SetActive (true);
		}
		// Updates the Ratings row keyed by both creator and level name, with creator and name
		// escaped; Liked is a fixed literal here.
		string SqlLike = "update Ratings set Like ='"+Liked+"' WHERE LEVELCREATOR='"+SqlEscape (PlayerData.GetInstance().LastLevelCreator)+"' AND  LEVELNAME = '"+SqlEscape (PlayerData.GetInstance().LastLevelName)+"'";
		SqlDb.ExecuteNonQuery (SqlLike);
	}

	public void dislike() {
		Liked = "No";
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		Dislike.image.color = new Color32((byte)151,(byte)178,(byte)255,(byte)255);
		Like.image.color = Color.white;
		string SqlLike = "update Ratings set Like ='"+Liked+"' WHERE LEVELCREATOR='"+SqlEscape (PlayerData.GetInstance().LastLevelCreator)+"' AND  LEVELNAME = '"+SqlEscape (PlayerData.GetInstance().LastLevelName)+"'";
		SqlDb.ExecuteNonQuery (SqlLike);
		if (!ReviewScreen.activeSelf) {
			ReviewScreen.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void OnSubmitRating() {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		SaveLevelData.GetComponent<SaveLevelController>().SubmitRating(Rating, Liked, Review.text, numberOflinesUsed, maxLines, timeTakenToSolve);
		UnityAds.gameCount++;
		// With numberOfGamesToPlayToShowAd at 3, the ad is requested when gameCount reaches 3, 6,
		// 9 and so on; the scene load follows in the same call.
		if (UnityAds.gameCount % UnityAds.numberOfGamesToPlayToShowAd == 0) {
			ShowAd ();
		}
		SceneManager.LoadScene("MainMenu");
	}

	private void showLikes() {
		// Counts liked rows matched by level name alone, across all creators.
		string SqlInfo = "SELECT * FROM RATINGS WHERE  LEVELNAME = '" + SqlEscape (PlayerData.GetInstance ().LastLevelName)+"' AND LIKE = 'Yes'";
		DataTable ratinginfo = SqlDb.ExecuteQuery (SqlInfo);
		if (ratinginfo.Rows.Count > 0) {
			LikeText.text = ratinginfo.Rows.Count.ToString ();
		} else {
			// Concatenating the empty string with 0 yields the label "0".
			LikeText.text = string.Empty + 0;
		}
	}

	public void ShowAd() {
		if (UnityEngine.Advertisements.Advertisement.IsReady ()) {
			UnityEngine.Advertisements.Advertisement.Show ();
		}

	}

	public void AddFollower() {
		// The button's own label is the follow state; Start set it from the FOLLOWING table, and
		// each press flips it before saving.
		if (Follow.text == "Follow") {
			Follow.text = "UnFollow";
            SqlDb = new SqliteDatabase("config.db");
            string SqlProProfilePicURL = "select * from USERINFO where UserCreatorID ='" + SqlEscape(PlayerData.GetInstance().LastLevelCreator) + "'";
            DataTable FollowerTable = SqlDb.ExecuteQuery(SqlProProfilePicURL);

            // Without a USERINFO row for the creator, an empty picture URL is passed to
            // CreateFollower.
            if (FollowerTable.Rows.Count > 0)
            {
                DataRow ds = FollowerTable.Rows[0];
                profilePicURL = ds["UserProfilePic"].ToString();
            }
            else
            {
                profilePicURL = string.Empty;
            }

            SaveLevelData.GetComponent<SaveLevelController>().CreateFollower(PlayerData.GetInstance().LastLevelCreator, PlayerData.GetInstance().LastLevelDisplayName,profilePicURL);
		} else {
			Follow.text = "Follow";
			SaveLevelData.GetComponent<SaveLevelController>().RemoveFollower(PlayerData.GetInstance().LastLevelCreator, PlayerData.GetInstance().LastLevelDisplayName);
		}
	}
}
