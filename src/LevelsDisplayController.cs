/*
 * Drives the level browser and main menu: it builds scrollable lists of level cards and user cards
 * from the local SQLite file "config.db", and sends players to the Play, Editor or status screens.
 * Tab handlers (showStandard, showTrending, showCircle) and sub-tab handlers (the Populate*
 * methods) store the chosen page in PlayerData.LastLevelPage and LastLevelSubPage. Reopening the
 * scene through showLastLevelPage therefore restores the last view. Trending lists grow in pages:
 * dragging past the last card asks SaveLevelController for more rows. EventManager success or
 * failure events then call the matching Populate method again with a higher rank limit. Every list
 * rebuild clears the content transform, refills Items and snaps to the card matching
 * PlayerData.LastLevelName and LastLevelCreator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LevelsDisplayController: MonoBehaviour {

	public GameObject MainMenuPanel;
	public GameObject LevelsPanel;
	public GameObject StatusPanel;
	public GameObject SettingPanel;
	public Sprite soundOn;
	public Sprite soundOff;
	public Button SoundBtn;
	public Text DebugText;
	public Text ExceptionText;

	/// <summary>
	/// Which list is on screen. Update uses it to show the slide-to-load hint, OnEndDrag uses it to
	/// pick the paging request, and populateLevelContent uses it to decide how a card is decorated.
	/// </summary>
	enum State
	{
		BASIC, TRENDING_NEW, TRENDING_7, TRENDING_ALLTIME, FRIENDS, FOLLOWERS, MYLEVELS
	}



	/// <summary>
	/// Card background colours, handed out in the repeating order color1, color2, color3 as rows
	/// are added, so five rows get colours 1, 2, 3, 1, 2.
	/// </summary>
	private Color32 color1 = new Color32 (255, 176, 106, 255);
	private Color32 color2 = new Color32 (255, 155, 113, 255);
	private Color32 color3 = new Color32 (253, 119, 83, 255);

	[SerializeField]
	private GameObject TrendingPanel;
	[SerializeField]
	private GameObject CirclePanel;
	[SerializeField]
	private GameObject LevelTemplate;
	[SerializeField]
	private GameObject UserTemplate;
	[SerializeField]
	private GameObject FBInviteFriends;
	[SerializeField]
	private RectTransform centerPiece;
	[SerializeField]
	private RectTransform content;
	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private GameObject CreateNewLevel;

	/// <summary>
	/// Cards currently under content, in display order. It is replaced with a new list on every
	/// rebuild, and SnapTo and OnEndDrag index into it.
	/// </summary>
	private List<RectTransform> Items;

	private List<Vector2> scrollRectItemPositions = new List<Vector2>();
	private bool canSnap = false;
	/// <summary>
	/// Set by each Populate method before it builds cards, because populateLevelContent reads it to
	/// choose the card layout.
	/// </summary>
	private State state;  

	/// <summary>
	/// Shared database handle that most Populate methods reassign. CountMyLevels, CountFriends,
	/// CountFollowing and OnGetUserInfoSuccessful use it without opening their own, so they depend
	/// on an earlier assignment.
	/// </summary>
	private SqliteDatabase sqlDB;
	/// <summary>
	/// Static, so it keeps its value when the scene reloads after returning from Play or Editor;
	/// only the first Start of the run takes the one-time path.
	/// </summary>
	private static bool firstTimeOnly = true;
	/// <summary>
	/// Each trending list starts one server fetch the first time it is shown in the run; later
	/// calls only raise the display limit.
	/// </summary>
	private static bool firstTimeOnlyTrendingAll = true;
	private static bool firstTimeOnlyTrending7Days = true;
	private static bool firstTimeOnlyTrending1Day = true;

	/// <summary>
	/// How many ranked rows each trending list shows, used as the SQL LIMIT. Each only ever grows:
	/// a smaller lastRank is ignored.
	/// </summary>
	private static int lastRank1DayCurrentDisplay = 0;
	private static int lastRank7DaysCurrentDisplay = 0;
	private static int lastRankAllTimeCurrentDisplay = 0;

	/// <summary>
	/// Static flag written by populateLevelContent: 1 when the last card built was a Basic card, 0
	/// otherwise.
	/// </summary>
	public static int basic;
	[SerializeField]
	public Transform initialpoint;
	public Transform finalpoint;
	public Transform inpoint;
	public Transform flpoint;
	public GameObject Refresh;
	/// <summary>
	/// Slide-to-load hint, switched on every frame by Update while a trending list is showing.
	/// </summary>
	public GameObject SlideToLoad;
	public AudioSource audioSource;
	public AudioClip buttonSound;
	public Button TrendingNew;
	public Button Trending7Days;
	public Button TrendingAllTime;
	public Button CircleFriends;
	public Button CircleFollowing;
	public Button CircleMy;
	public Button BasicButton;
	public Button TrendingButton;
	public Button CircleButton;
	public Text FriendsCount;
	public Text MyLevelsCount;
	public Text FollowingCount;
	public AudioClip btnSound;
	[SerializeField]
	private Text FollowerCount;

	public Sprite SelectedButtonSprite;
	public Sprite DeSelectedButtonSprite;

	[SerializeField]
	private GameObject ServerCalls;

	[SerializeField]
	private GameObject SocialUIGameObject;
	[SerializeField]
	private MessagePanel MessagePanelAuto;
	[SerializeField]
	private MessagePanel MessagePanelManual;
	[SerializeField]
	private Toggle showPlayed;

	private float timer;
	private string sound = "On";
	[SerializeField]
	private GameObject ReviewUsPanel;

	/// <summary>
	/// Setup order on scene load: hide the review prompt, sync the show-played toggle, restore the
	/// music state, then choose the first screen.
	/// </summary>
	void Start () {

		ReviewUsPanel.SetActive (false);
		showPlayed.isOn = PlayerData.GetInstance ().ShowPlayed;
		// The show-played toggle appears only after 6 or more levels have been played; with 5 the
		// toggle stays hidden.
		if (PlayerData.GetInstance ().LevelNumberPlayed >= 6) {
			showPlayed.gameObject.SetActive (true);
		} else {
			showPlayed.gameObject.SetActive (false);
		}


		// When sound is off only the button sprite changes; the soundOn sprite is assumed to be
		// the button's default.
		if (PlayerData.GetInstance () .IsSoundOn == false) {
			SoundBtn.image.sprite = soundOff;
		} else {
			SoundManager1.GetInstance ().musicSource.Play ();
		}

		// First entry in the run loads friends and followed users and opens the main menu. Later
		// entries go straight to the level status screen if UserStatusScript.status is true,
		// otherwise back to the last level list.
		if (firstTimeOnly == true) {
			OneTimeProcess ();
			OnShowMainMenu ();
			firstTimeOnly = false;
		} else {
			if (UserStatusScript.status == true) {
				OnLevelSelectedToInfo (PlayerData.GetInstance ().LastLevelCreator, 
					PlayerData.GetInstance ().LastLevelName, 
					PlayerData.GetInstance ().LastLevelDisplayName, color1);
			} else {
				OnShowLevels ();
			}
		}


	}

	/// <summary>
	/// Runs once per run from Start. It asks the server for the friends list only when a Facebook
	/// id is set, then for each followed user id in the local FOLLOWING table requests the profile
	/// and that user's levels.
	/// </summary>
	void OneTimeProcess () {

		if (PlayerData.GetInstance ().FbID != null && PlayerData.GetInstance ().FbID != string.Empty) {
			ServerCalls.GetComponent<SaveLevelController> ().getFriendsList ();
		}

		// Also assigns the shared sqlDB, which later handlers such as OnGetUserInfoSuccessful
		// query without opening a connection themselves.
		sqlDB = new SqliteDatabase ("config.db");
		string query = "SELECT * FROM FOLLOWING";
		DataTable dt = sqlDB.ExecuteQuery (query);
		foreach (DataRow dr in dt.Rows) {
			string FollowedID = string.Empty + dr ["FollowingID"].ToString ();
			ServerCalls.GetComponent<SaveLevelController> ().getUserProfileInfo (FollowedID);
			// The static paging counter is reset to 0 before each per-user level request, the same
			// as in OnLevelSelectedToInfo.
			SaveLevelController.lastUserLevel = 0;
			ServerCalls.GetComponent<SaveLevelController> ().GetLevelsByUserProfile (FollowedID);
		}
	}

	/// <summary>
	/// Saves the toggle to PlayerData, persists it, then rebuilds the current list, because the
	/// Populate queries read ShowPlayed to decide whether to filter on Played = 'No'.
	/// </summary>
	public void OnShowPlayedToggleChange () {
		PlayerData.GetInstance ().ShowPlayed = showPlayed.isOn;
		SaveData.SaveProgress ();
		OnShowLevels ();
	}

	/// <summary>
	/// Shows the main menu with the player's follower count. The server request runs first, but the
	/// label is filled right away from whatever USERINFO row is cached locally; if there is no row,
	/// the label keeps its old text.
	/// </summary>
	public void OnShowMainMenu () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		// Player identity rule used throughout: the Facebook id when it is non-empty, otherwise
		// LoggedInUser.
		string uuid = string.Empty;
		if (PlayerData.GetInstance ().FbID == string.Empty || 
			PlayerData.GetInstance ().FbID == null) {
			uuid = PlayerData.GetInstance ().LoggedInUser;
		} else {
			uuid = PlayerData.GetInstance ().FbID;
		}
		ServerCalls.GetComponent<SaveLevelController> ().getUserProfileInfo (uuid);
		sqlDB = new SqliteDatabase ("config.db");
		string query = "SELECT * FROM USERINFO WHERE USERCREATORID = '" + EscapeSql (uuid) + "'";
		DataTable dt = sqlDB.ExecuteQuery (query);
		foreach (DataRow dr in dt.Rows) {
			FollowerCount.text = string.Empty + dr ["NumberOfFollowers"].ToString ();
		}
		MainMenuPanel.SetActive (true);
		LevelsPanel.SetActive (false);
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable; both handler sets must stay in step, or a singleton
	/// event would keep calling into this component after it is disabled or its scene is unloaded.
	/// </summary>
	void OnEnable()
	{
		if (SoundManager1.GetInstance () != null && PlayerData.GetInstance ().IsSoundOn) {
			SoundManager1.GetInstance ().musicSource.Play ();
		} 
		EventManager.GetInstance().OnGetLevelsRank7DaySuccess += OnGetLevelsRank7DaySuccess;
		EventManager.GetInstance().OnGetLevelsRank1DaySuccess += OnGetLevelsRank1DaySuccess;
		EventManager.GetInstance().OnGetLevelsRankAllSuccess += OnGetLevelsRankAllSuccess;
		EventManager.GetInstance().OnGetLastRefreshDateTimeRank7DaysFailed += OnGetLastRefreshDateTimeRank7DaysFailed;
		EventManager.GetInstance().OnGetLastRefreshDateTimeRank1DayFailed += OnGetLastRefreshDateTimeRank1DayFailed;
		EventManager.GetInstance().OnGetLastRefreshDateTimeRankAllFailed += OnGetLastRefreshDateTimeRankAllTimeFailed;
		EventManager.GetInstance ().OnGetUserInfoSuccessful += OnGetUserInfoSuccessful;
	}

	void OnDisable()
	{
		EventManager.GetInstance().OnGetLevelsRank7DaySuccess -= OnGetLevelsRank7DaySuccess;
		EventManager.GetInstance().OnGetLevelsRank1DaySuccess -= OnGetLevelsRank1DaySuccess;
		EventManager.GetInstance().OnGetLevelsRankAllSuccess -= OnGetLevelsRankAllSuccess;
		EventManager.GetInstance().OnGetLastRefreshDateTimeRank7DaysFailed -= OnGetLastRefreshDateTimeRank7DaysFailed;
		EventManager.GetInstance().OnGetLastRefreshDateTimeRank1DayFailed -= OnGetLastRefreshDateTimeRank1DayFailed;
		EventManager.GetInstance().OnGetLastRefreshDateTimeRankAllFailed -= OnGetLastRefreshDateTimeRankAllTimeFailed;
		EventManager.GetInstance().OnGetUserInfoSuccessful -= OnGetUserInfoSuccessful;
	}

	/// <summary>
	/// Refreshes the follower label when fresh profile data for the current player arrives, but
	/// only while the Circle tab is the last page; other users' profiles and other tabs are
	/// ignored.
	/// </summary>
	private void OnGetUserInfoSuccessful (string UserCreatorId) {
		if (PlayerData.GetInstance ().LastLevelPage == "Circle") {
			string uuid = string.Empty;
			if (PlayerData.GetInstance ().FbID == string.Empty || 
				PlayerData.GetInstance ().FbID == null) {
				uuid = PlayerData.GetInstance ().LoggedInUser;
			} else {
				uuid = PlayerData.GetInstance ().FbID;
			}
			if (uuid == UserCreatorId) {
				string query = "SELECT * FROM USERINFO WHERE USERCREATORID = '" + EscapeSql (uuid) + "'";
				DataTable dt = sqlDB.ExecuteQuery (query);
				foreach (DataRow dr in dt.Rows) {
					FollowerCount.text = string.Empty + dr ["NumberOfFollowers"].ToString ();
				}
			}
		}
	}

	/// <summary>
	/// On a failed 7-day refresh the list still grows locally: the limit becomes the current
	/// display plus 10, so 20 shown becomes 30 from rows already in the database. It acts only
	/// while Last7Days is the active sub-page.
	/// </summary>
	private void OnGetLastRefreshDateTimeRank7DaysFailed () {
		if ((PlayerData.GetInstance().LastLevelPage == "User") && 
			(PlayerData.GetInstance ().LastLevelSubPage == "Last7Days")) {
			PopulateTrending7Day (lastRank7DaysCurrentDisplay+10);
		}
	}

	/// <summary>
	/// Same as the 7-day failure path, for the New sub-page: the limit grows by 10 over what is
	/// already shown.
	/// </summary>
	private void OnGetLastRefreshDateTimeRank1DayFailed () {
		if ((PlayerData.GetInstance().LastLevelPage == "User") && 
			(PlayerData.GetInstance ().LastLevelSubPage == "New")) {
			PopulateNewLevels (lastRank1DayCurrentDisplay+10);
		}
	}

	/// <summary>
	/// Same as the 7-day failure path, for the AllTime sub-page.
	/// </summary>
	private void OnGetLastRefreshDateTimeRankAllTimeFailed () {
		if ((PlayerData.GetInstance().LastLevelPage == "User") && 
			(PlayerData.GetInstance ().LastLevelSubPage == "AllTime")) {
			PopulateTrendingAllTime (lastRankAllTimeCurrentDisplay+10);
		}
	}

	/// <summary>
	/// Server paging success: lastRank becomes the new LIMIT if it is larger than the one already
	/// shown. It is ignored unless AllTime is still the active sub-page, so a late reply cannot
	/// replace another list.
	/// </summary>
	private void OnGetLevelsRankAllSuccess (int lastRank) {
		if ((PlayerData.GetInstance().LastLevelPage == "User") && 
			(PlayerData.GetInstance ().LastLevelSubPage == "AllTime")) {
			PopulateTrendingAllTime (lastRank);
		}
	}

	/// <summary>
	/// Same pattern for the 7-day ranking: rebuild only while Last7Days is on screen.
	/// </summary>
	private void OnGetLevelsRank7DaySuccess (int lastRank) {
		if ((PlayerData.GetInstance().LastLevelPage == "User") && 
			(PlayerData.GetInstance ().LastLevelSubPage == "Last7Days")) {
			PopulateTrending7Day (lastRank);
		}
	}

	/// <summary>
	/// Same pattern for the New ranking: rebuild only while the New sub-page is on screen.
	/// </summary>
	private void OnGetLevelsRank1DaySuccess (int lastRank) {
		if ((PlayerData.GetInstance().LastLevelPage == "User") && 
			(PlayerData.GetInstance ().LastLevelSubPage == "New")) {
			PopulateNewLevels (lastRank);
		}
	}

	/// <summary>
	/// Switches from the main menu to the level browser and reopens the tab and sub-tab last stored
	/// in PlayerData.
	/// </summary>
	public void OnShowLevels () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");


		MainMenuPanel.SetActive (false);

		LevelsPanel.SetActive (true);
		showLastLevelPage ();
	}

	/// <summary>
	/// Resets all six sub-tab buttons; each Populate method calls this and then highlights only its
	/// own button.
	/// </summary>
	private void DeselectButtons () {
		TrendingNew.GetComponent<Image>().sprite = DeSelectedButtonSprite;
		Trending7Days.GetComponent<Image>().sprite = DeSelectedButtonSprite;
		TrendingAllTime.GetComponent<Image>().sprite = DeSelectedButtonSprite;
		CircleMy.GetComponent<Image>().sprite = DeSelectedButtonSprite;
		CircleFriends.GetComponent<Image>().sprite = DeSelectedButtonSprite;
		CircleFollowing.GetComponent<Image>().sprite = DeSelectedButtonSprite;
	}

	/// <summary>
	/// Any unknown or empty LastLevelPage value, such as on a first run, falls back to the Standard
	/// tab.
	/// </summary>
	private void showLastLevelPage () {
		string levelPage = PlayerData.GetInstance().LastLevelPage;
		DeselectButtons ();
		if (levelPage == "Standard") {
			showStandard ();
		} else if (levelPage == "User") {
			showTrending ();
		} else if (levelPage == "Circle") {
			showCircle ();
		} else {
			showStandard ();
		}
	}

	/// <summary>
	/// Checked every frame instead of on state change, so the hint follows whatever Populate method
	/// last set state.
	/// </summary>
	void Update () {
		if (state == State.TRENDING_NEW || 
			state == State.TRENDING_ALLTIME || 
			state == State.TRENDING_7) {
			SlideToLoad.SetActive (true);
		} else {
			SlideToLoad.SetActive (false);
		}
	}

	/// <summary>
	/// Shared lock message, used both by locked level cards and by OnCreateNewLevel.
	/// </summary>
	public void OnLockedLevelPressed () {
		MessagePanelManual.Message.text = "Play 5 Basic Levels to Unlock";
		MessagePanelManual.gameObject.SetActive (true);
		MessagePanelManual.flashMessage (false);
	}

	/// <summary>
	/// Standard tab: clears the sub-page so that returning later does not reopen a community
	/// sub-tab, then slides both sub-tab panels out.
	/// </summary>
	public void showStandard ()	{
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		TrendingButton.GetComponent<Image> ().sprite = DeSelectedButtonSprite;
		CircleButton.GetComponent<Image> ().sprite = DeSelectedButtonSprite;
		BasicButton.GetComponent<Image> ().sprite = SelectedButtonSprite;
		PlayerData.GetInstance().LastLevelPage = "Standard";
		PlayerData.GetInstance ().LastLevelSubPage = string.Empty;
		PopulateStandard ();
		CircleTabAnimation (false);
		TrendingTabAnimation (false);
	} 

	/// <summary>
	/// Trending tab: reopens the stored sub-page with a starting limit of 10. Any value other than
	/// Last7Days or AllTime, including Standard's empty sub-page, opens New.
	/// </summary>
	public void showTrending () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		TrendingButton.GetComponent<Image> ().sprite = SelectedButtonSprite;
		CircleButton.GetComponent<Image> ().sprite = DeSelectedButtonSprite;
		BasicButton.GetComponent<Image> ().sprite = DeSelectedButtonSprite;
		PlayerData.GetInstance().LastLevelPage = "User";
		if (PlayerData.GetInstance ().LastLevelSubPage == "Last7Days") {
			PopulateTrending7Day (10);
		} else if (PlayerData.GetInstance ().LastLevelSubPage == "AllTime") {
			PopulateTrendingAllTime (10);
		} else if (PlayerData.GetInstance ().LastLevelSubPage == "New") {
			PopulateNewLevels (10);
		} else {
			PopulateNewLevels (10);
		}
		CircleTabAnimation (false);
		TrendingTabAnimation (true);
	}


	/// <summary>
	/// Circle tab: opens the stored sub-page, defaulting to MyLevels. The three counters are
	/// refreshed after the list, because the Populate call assigns the sqlDB they query.
	/// </summary>
	public void showCircle () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		TrendingButton.GetComponent<Image> ().sprite = DeSelectedButtonSprite;
		CircleButton.GetComponent<Image> ().sprite = SelectedButtonSprite;
		BasicButton.GetComponent<Image> ().sprite = DeSelectedButtonSprite;
		PlayerData.GetInstance().LastLevelPage = "Circle";
		if (PlayerData.GetInstance ().LastLevelSubPage == "MyLevels") {
			PopulateMyLevels ();
		} else if (PlayerData.GetInstance ().LastLevelSubPage == "Friends") {
			PopulateFriends ();
		} else if (PlayerData.GetInstance ().LastLevelSubPage == "Following") {
			PopulateFollowingV1 ();
		} else {
			PopulateMyLevels ();
		}
		CountFollowing ();
		CountFriends ();
		CountMyLevels ();
		CircleTabAnimation (true);
		TrendingTabAnimation (false);
	}

	/// <summary>
	/// Counts levels whose creator is the current player, using the same
	/// Facebook-id-or-LoggedInUser rule. A database error is swallowed and leaves the label's
	/// previous text.
	/// </summary>
	private void CountMyLevels () {
		// EscapeSql doubles single quotes, so an id containing O'Neil is written into the literal
		// as O''Neil and the quoted string stays intact.
		string query = "select Count(*) as MyLevels from Levels where creator='" + EscapeSql (PlayerData.GetInstance ().FbID != string.Empty && PlayerData.GetInstance ().FbID != null ? PlayerData.GetInstance ().FbID : PlayerData.GetInstance ().LoggedInUser) + "'";
		try {
			DataTable dt = sqlDB.ExecuteQuery (query);
			if (dt.Rows.Count > 0) {
				DataRow dr = dt.Rows [0];
				MyLevelsCount.text = "Mine\n" + dr ["MyLevels"].ToString ();
			} else {
				// COUNT(*) normally returns a row, so this branch sets a bare "0" without the
				// "Mine" prefix only when no row comes back.
				MyLevelsCount.text = string.Empty + 0;
			}
		} catch (SqliteException) {
		}
	}

	/// <summary>
	/// Counts every row in the local Friends table, with the same zero-row and error handling as
	/// CountMyLevels.
	/// </summary>
	private void CountFriends () {
		string query = "select Count(*) as NumOfFriends from Friends";
		try {
			DataTable dt = sqlDB.ExecuteQuery (query);
			if (dt.Rows.Count > 0) {
				DataRow dr = dt.Rows [0];
				FriendsCount.text = "Friends \n" + dr ["NumOfFriends"].ToString ();
			} else {
				FriendsCount.text = string.Empty + 0;
			}
		} catch (SqliteException) {
		}
	}

	/// <summary>
	/// Counts every row in the local Following table, with the same zero-row and error handling as
	/// CountMyLevels.
	/// </summary>
	private void CountFollowing () {
		string query = "select Count(*) as numOfFollowing from Following";
		try {
			DataTable dt = sqlDB.ExecuteQuery (query);
			if (dt.Rows.Count > 0) {
				DataRow dr = dt.Rows [0];
				FollowingCount.text = "Following \n" + dr ["numOfFollowing"].ToString ();
			} else {
				FollowingCount.text = string.Empty + 0;
			}
		} catch (SqliteException) {
		}
	}

	/// <summary>
	/// Builds a plain card for every LEVELS row with only name and display name and no buttons,
	/// then snaps to the eleventh card. Any exception is shown in ExceptionText.
	/// </summary>
	private void PopulateContent () {
		Items = new List<RectTransform>();
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT * FROM LEVELS";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			foreach (DataRow dr in dt.Rows) {
				DebugText.text += dr ["Name"] + "," + 
					dr ["Creator"];
				GameObject sampleItem = Instantiate (LevelTemplate);
				LevelSample LevelSample = sampleItem.GetComponent<LevelSample> ();
				LevelSample.LevelName.text = dr ["Name"].ToString ();
				LevelSample.Creator.text = dr ["DisplayName"].ToString ();
				sampleItem.transform.SetParent(content);
				sampleItem.transform.localScale = new Vector3 (1, 1, 1);
				Items.Add(sampleItem.GetComponent<RectTransform>());
			}
			SnapTo(Items[10]);
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		} 
	}
		
	/// <summary>
	/// Paging trigger for trending lists. When the last card has been dragged above 1.2 times the
	/// centre marker's y, the list is treated as scrolled to its end. The last card is stored as
	/// the last level, so the rebuild after the server reply snaps back to it. The request matching
	/// the current list is then sent.
	/// </summary>
	public void OnEndDrag() {
		if (Items.Count > 0) {
			if (Items [Items.Count-1].position.y > centerPiece.position.y*1.2) {
				if (state == State.TRENDING_ALLTIME) {
					PlayerData.GetInstance ().LastLevelCreator = Items [Items.Count-1].GetComponent<LevelSample> ().Creator.text;
					PlayerData.GetInstance ().LastLevelName = Items [Items.Count-1].GetComponent<LevelSample> ().LevelName.text;
					PlayerData.GetInstance ().LastLevelDisplayName = Items [Items.Count-1].GetComponent<LevelSample> ().DisplayName.text;
					ServerCalls.GetComponent<SaveLevelController>().GetTrendingLevelsStep1 ();
				}
				if (state == State.TRENDING_7) {
					PlayerData.GetInstance ().LastLevelCreator = Items [Items.Count-1].GetComponent<LevelSample> ().Creator.text;
					PlayerData.GetInstance ().LastLevelName = Items [Items.Count-1].GetComponent<LevelSample> ().LevelName.text;
					PlayerData.GetInstance ().LastLevelDisplayName = Items [Items.Count-1].GetComponent<LevelSample> ().DisplayName.text;
					ServerCalls.GetComponent<SaveLevelController>().GetTrendingLevels7DaysStep1 ();
				}
				if (state == State.TRENDING_NEW) {
					PlayerData.GetInstance ().LastLevelCreator = Items [Items.Count-1].GetComponent<LevelSample> ().Creator.text;
					PlayerData.GetInstance ().LastLevelName = Items [Items.Count-1].GetComponent<LevelSample> ().LevelName.text;
					PlayerData.GetInstance ().LastLevelDisplayName = Items [Items.Count-1].GetComponent<LevelSample> ().DisplayName.text;
					ServerCalls.GetComponent<SaveLevelController>().GetTrendingLevels1DayStep1 ();
				}
			}
		}
	}

	/// <summary>
	/// Coroutine: waits until scroll speed drops to 200 or less, then picks the card whose x is
	/// closest to the centre marker. Cards 5000 or more units away are never chosen, and with no
	/// closer card index 0 is used. It resets that card's scale and stops the scroll.
	/// </summary>
	IEnumerator LockNearestItem() {
		while (scrollRect.velocity.magnitude > 200){
			yield return null;
		}

		float minDistance = 5000f;
		int scrollID = 0;
		if (scrollRect.velocity.magnitude < 200) {
			for (int i=0; i< Items.Count; i++) {
				float distance = Mathf.Abs (Items [i].position.x - centerPiece.position.x);
				if (distance < minDistance) {
					minDistance = distance;
					scrollID = i;
				}
			}
		}

		Items[scrollID].localScale = new Vector3 (1, 1, 1);
		scrollRect.velocity = Vector2.zero;
		DebugText.text = string.Empty + scrollID;
	}

	/// <summary>
	/// ForceUpdateCanvases first, because freshly created cards have no layout positions until the
	/// canvas updates. The content's vertical anchored position is then set from the content's and
	/// target's y in the scroll rect's local space, and x is reset to 0.
	/// </summary>
	public void SnapTo (RectTransform target)
	{
		Canvas.ForceUpdateCanvases ();
		content.anchoredPosition = new Vector2 (0f,
			scrollRect.transform.InverseTransformPoint (content.position).y
		- scrollRect.transform.InverseTransformPoint (target.position).y);
	}

	/// <summary>
	/// Basic (Standard) list, ordered by RankALL, optionally hiding played levels. The toggle is
	/// only ever shown here, above 6 played levels, and never hidden.
	/// </summary>
	public void PopulateStandard () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		state = State.BASIC;
		if (PlayerData.GetInstance ().LevelNumberPlayed > 6) {
			showPlayed.gameObject.SetActive (true);
		}
		// Destroy is deferred to the end of the frame, so DetachChildren is needed to empty
		// content at once; otherwise old cards would still be counted and laid out next to the new
		// ones.
		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = string.Empty;
			if (PlayerData.GetInstance().ShowPlayed) {
				query = "SELECT * FROM LEVELS WHERE TYPE = 'Standard' Order by RankALL";
			} else {
				query = "SELECT * FROM LEVELS WHERE TYPE = 'Standard' and Played = 'No' Order by RankALL";
			}
	
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			int siblingIndex = 0;
			bool lastLevelExists = false;
			int i = 0;
			int count = 1;

			foreach (DataRow dr in dt.Rows) {
				bool locked = false;
	
				// Progressive unlock while under 6 levels have been played: rows 0 through
				// LevelNumberPlayed stay open. With 2 played, rows 0, 1 and 2 are open and row 3
				// on is locked. From 6 on nothing is locked.
				if (PlayerData.GetInstance ().LevelNumberPlayed < 6) {
					if (i <= PlayerData.GetInstance ().LevelNumberPlayed) {
						locked = false;
					} else {
						locked = true;
					}
				}
				Color32 bgColor = color1;
				if (count == 1) {
					bgColor = color1;
				}
				if (count == 2) {
					bgColor = color2;
				}
				if (count == 3) {
					bgColor = color3;
				}
				count++;
				if (count > 3) {
					count = 1;
				}
				populateLevelContent (dr, locked, bgColor);
				lastLevelExists = true;
				// Remembers the index of the card matching the last level, so the list reopens on
				// it. With no match it snaps to the first card.
				if (PlayerData.GetInstance().LastLevelName == dr ["Name"].ToString () && 
					PlayerData.GetInstance().LastLevelCreator == dr ["Creator"].ToString ()) {
					siblingIndex = i;
				}
				i++;
			}
			if (lastLevelExists) {
				SnapTo(Items[siblingIndex]);
			}

		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}
	}

	/// <summary>
	/// Builds one level card from a LEVELS row: text, colour, lock, played marker, rating and like
	/// count. It then adds the card to content and Items and wires its buttons. The buttons call
	/// back into this class, reading the card's text when clicked.
	/// </summary>
	private void populateLevelContent (DataRow row, bool locked, Color32 bgColor) {
		DebugText.text += row ["Name"] + "," + 
			row ["Creator"];
		GameObject sampleItem = Instantiate (LevelTemplate);
		LevelSample LevelSample = sampleItem.GetComponent<LevelSample> ();
		LevelSample.LevelName.text = row ["Name"].ToString ();
		LevelSample.Creator.text = row["Creator"].ToString();
		LevelSample.DisplayName.text = row["DisplayName"].ToString();
		LevelSample.LevelImage.color = bgColor;
		LevelSample.LockLevel (locked);
		LevelSample.CreateImage ();
		// Played is compared as the string "Yes"; any other value, including "No", shows the
		// unplayed marker and the other background tint.
		if (row ["Played"].ToString () == "Yes") {
			LevelSample.Played.gameObject.SetActive (true);
			LevelSample.LevelBG.color = new Vector4 (83 / 255f, 114 / 255f, 77 / 255f, 255 / 255f);
		} else {
			LevelSample.Played.gameObject.SetActive (false);
			LevelSample.LevelBG.color = new Vector4 (77/255f, 92/255f, 114/255f, 255/255f);
		}
		// A rating above 5 is shown as 4.2. The shown value is rounded to two decimals: 3.456
		// becomes 345.6, then 346, then 3.46.
		float ratings = System.Convert.ToSingle (row ["Ratings"]);
		if (ratings > 5) {
			ratings = 4.2f;
		}
		LevelSample.Ratings.text = ((Mathf.Round(ratings * 100f)) / 100f).ToString();
		// Likes are the number of RATINGS rows with this level name, not a stored total.
		string query = "SELECT * FROM RATINGS WHERE  LEVELNAME = '" + EscapeSql (row ["Name"].ToString ()) + "'";
		DataTable dt = sqlDB.ExecuteQuery (query);
		if (dt.Rows.Count > 0) {
			LevelSample.Likes.text = dt.Rows.Count.ToString ();
		} else {
			LevelSample.Likes.text = "0";
		}
		// Basic cards hide ratings, likes, info, profile picture and display name and use a larger
		// title. On My Levels, finished levels lose the play/edit button.
		if (state == State.BASIC) {
			LevelSample.Likes.text = string.Empty;
			LevelSample.Ratings.text = string.Empty;
			LevelSample.InfoButton.gameObject.SetActive (false);
			LevelSample.RatingImage.gameObject.SetActive (false);
			LevelSample.LikesImage.gameObject.SetActive (false);
			LevelSample.ProfilePic.gameObject.SetActive (false);
			LevelSample.DisplayName.text = string.Empty;
			LevelSample.LevelName.fontSize = 40;
			basic = 1;
		} else {
			basic = 0;
			if (state == State.MYLEVELS && row ["Status"].ToString () == "Complete") {
				LevelSample.LevelButton.gameObject.SetActive (false);
			}
		}
		sampleItem.transform.SetParent(content);
		sampleItem.transform.localScale = new Vector3 (1, 1, 1);
		Items.Add(sampleItem.GetComponent<RectTransform>());
		Button editOrPlayButton = sampleItem.GetComponent<LevelSample>().LevelButton;
		// Levels not marked Complete open in the editor; finished ones open the Play flow with the
		// card's colour.
		if (row ["Status"].ToString () != "Complete") {
			editOrPlayButton.GetComponentInChildren<Text> ().text = "Edit";
			// RemoveAllListeners before AddListener keeps one handler per button even if the
			// template prefab carries its own.
			editOrPlayButton.onClick.RemoveAllListeners ();
			editOrPlayButton.onClick.AddListener (() => {
				OnLevelSelectedToEdit (LevelSample.Creator.text, LevelSample.LevelName.text);
			});
		} else {
			// includeInactive is needed here because on My Levels a Complete card's button was
			// just deactivated, and a default search would not find its label.
			editOrPlayButton.GetComponentInChildren<Text> (true).text = "Play";
			editOrPlayButton.onClick.RemoveAllListeners ();
			editOrPlayButton.onClick.AddListener (() => {
				OnLevelSelectedToPlay (LevelSample.Creator.text, LevelSample.LevelName.text, LevelSample.DisplayName.text, LevelSample.LevelImage.color);
			});
		}
		Button infoButton = sampleItem.GetComponent<LevelSample>().InfoButton;
		infoButton.onClick.RemoveAllListeners ();
		infoButton.onClick.AddListener (() => {
			OnLevelSelectedToInfo (LevelSample.Creator.text, LevelSample.LevelName.text, LevelSample.DisplayName.text, LevelSample.LevelImage.color);
		});
		Button lockButton = sampleItem.GetComponent<LevelSample>().Lock;
		lockButton.onClick.RemoveAllListeners ();
		lockButton.onClick.AddListener (() => {
			OnLockedLevelPressed ();
		});
	}

	/// <summary>
	/// Trending list ordered by 7-day rank, showing at most lastRank7DaysCurrentDisplay rows. On
	/// the first call of the run the counter is still 0, so the query's LIMIT 0 shows nothing. The
	/// list fills when the server fetch started here succeeds and OnGetLevelsRank7DaySuccess calls
	/// back with a rank.
	/// </summary>
	public void PopulateTrending7Day (int lastRank) {

		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		state = State.TRENDING_7;
		if (PlayerData.GetInstance ().LevelNumberPlayed >= 6) {
			showPlayed.gameObject.SetActive (true);
		}
		PlayerData.GetInstance().LastLevelSubPage = "Last7Days";
		DeselectButtons ();
		Trending7Days.GetComponent<Image>().sprite = SelectedButtonSprite;

		if (firstTimeOnlyTrending7Days == true) {
			ServerCalls.GetComponent<SaveLevelController>().GetTrendingLevels7DaysStep1 ();
			firstTimeOnlyTrending7Days = false;
		} else {
			if (lastRank7DaysCurrentDisplay < lastRank) {
				lastRank7DaysCurrentDisplay = lastRank;
			}
		}
		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = string.Empty;
			if (PlayerData.GetInstance().ShowPlayed) {
				query = "SELECT * FROM LEVELS WHERE TYPE != 'Standard' Order by Rank7 LIMIT " + lastRank7DaysCurrentDisplay;
			} else {
				query = "SELECT * FROM LEVELS WHERE TYPE != 'Standard' and Played = 'No' Order by Rank7 LIMIT " + lastRank7DaysCurrentDisplay;
			}

			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			int siblingIndex = 0;
			bool lastLevelExists = false;
			int i = 0;
			int count = 1;

			foreach (DataRow dr in dt.Rows) {
				bool locked = false;

				// On every non-Basic list all cards are locked until 6 levels have been played.
				if (PlayerData.GetInstance ().LevelNumberPlayed < 6) {
						locked = true;
				}
				Color32 bgColor = color1;
				if (count == 1) {
					bgColor = color1;
				}
				if (count == 2) {
					bgColor = color2;
				}
				if (count == 3) {
					bgColor = color3;
				}
				count++;
				if (count > 3) {
					count = 1;
				}
				populateLevelContent (dr, locked, bgColor);
				lastLevelExists = true;
				if (PlayerData.GetInstance().LastLevelName == dr ["Name"].ToString () && 
					PlayerData.GetInstance().LastLevelCreator == dr ["Creator"].ToString ()) {
					siblingIndex = i;
				}
				i++;
			}
			if (lastLevelExists) {
				SnapTo(Items[siblingIndex]);
			}
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}
	}

	/// <summary>
	/// All-time trending list, same flow as PopulateTrending7Day but ordered by RankAll and using
	/// its own first-time flag and limit counter.
	/// </summary>
	public void PopulateTrendingAllTime (int lastRank) {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		state = State.TRENDING_ALLTIME;
		if (PlayerData.GetInstance ().LevelNumberPlayed >= 6) {
			showPlayed.gameObject.SetActive (true);
		}
		PlayerData.GetInstance().LastLevelSubPage = "AllTime";
		DeselectButtons ();
		TrendingAllTime.GetComponent<Image>().sprite = SelectedButtonSprite;
		if (firstTimeOnlyTrendingAll == true) {
			ServerCalls.GetComponent<SaveLevelController>().GetTrendingLevelsStep1 ();
			firstTimeOnlyTrendingAll = false;
		} else {
			if (lastRankAllTimeCurrentDisplay < lastRank) {
				lastRankAllTimeCurrentDisplay = lastRank;
			}
		}
		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();

		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = string.Empty;
			if (PlayerData.GetInstance().ShowPlayed) {
				query = "SELECT * FROM LEVELS WHERE TYPE != 'Standard' Order by RankAll  LIMIT " + lastRankAllTimeCurrentDisplay;
			} else {
				query = "SELECT * FROM LEVELS WHERE TYPE != 'Standard' and Played = 'No' Order by RankAll  LIMIT " + lastRankAllTimeCurrentDisplay;
			}
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			int siblingIndex = 0;
			bool lastLevelExists = false;
			int i = 0;
			int count = 1;

			foreach (DataRow dr in dt.Rows) {
				bool locked = false;

				if (PlayerData.GetInstance ().LevelNumberPlayed < 6) {
						locked = true;
				}
				Color32 bgColor = color1;
				if (count == 1) {
					bgColor = color1;
				}
				if (count == 2) {
					bgColor = color2;
				}
				if (count == 3) {
					bgColor = color3;
				}
				count++;
				if (count > 3) {
					count = 1;
				}
				populateLevelContent (dr, locked, bgColor);
				lastLevelExists = true;
				if (PlayerData.GetInstance().LastLevelName == dr ["Name"].ToString () && 
					PlayerData.GetInstance().LastLevelCreator == dr ["Creator"].ToString ()) {
					siblingIndex = i;
				}
				i++;
			}
			if (lastLevelExists) {
				SnapTo(Items[siblingIndex]);
			}
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}
	}

	/// <summary>
	/// New list, same flow as PopulateTrending7Day but ordered by Rank1 with the 1-day first-time
	/// flag and limit counter.
	/// </summary>
	public void PopulateNewLevels (int lastRank) {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		state = State.TRENDING_NEW;
		if (PlayerData.GetInstance ().LevelNumberPlayed >= 6) {
			showPlayed.gameObject.SetActive (true);
		}
		PlayerData.GetInstance().LastLevelSubPage = "New";
		DeselectButtons ();
		TrendingNew.GetComponent<Image>().sprite = SelectedButtonSprite;

		if (firstTimeOnlyTrending1Day == true) {
			ServerCalls.GetComponent<SaveLevelController>().GetTrendingLevels1DayStep1 ();
			firstTimeOnlyTrending1Day = false;
		} else {
			if (lastRank1DayCurrentDisplay < lastRank) {
				lastRank1DayCurrentDisplay = lastRank;
			}
		}
		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = string.Empty;
			if (PlayerData.GetInstance().ShowPlayed) {
				query = "SELECT * FROM LEVELS WHERE TYPE != 'Standard' Order by Rank1  LIMIT " + lastRank1DayCurrentDisplay;
			} else {
				query = "SELECT * FROM LEVELS WHERE TYPE != 'Standard' and Played = 'No' Order by Rank1  LIMIT " + lastRank1DayCurrentDisplay;
			}
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			int siblingIndex = 0;
			bool lastLevelExists = false;
			int i = 0;
			int count = 1;

			foreach (DataRow dr in dt.Rows) {
				bool locked = false;

				if (PlayerData.GetInstance ().LevelNumberPlayed < 6) {
						locked = true;
				}
				Color32 bgColor = color1;
				if (count == 1) {
					bgColor = color1;
				}
				if (count == 2) {
					bgColor = color2;
				}
				if (count == 3) {
					bgColor = color3;
				}
				count++;
				if (count > 3) {
					count = 1;
				}
				populateLevelContent (dr, locked, bgColor);
				lastLevelExists = true;
				if (PlayerData.GetInstance().LastLevelName == dr ["Name"].ToString () && 
					PlayerData.GetInstance().LastLevelCreator == dr ["Creator"].ToString ()) {
					siblingIndex = i;
				}
				i++;
			}
			if (lastLevelExists) {
				SnapTo(Items[siblingIndex]);
			}
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}
	}

	/// <summary>
	/// Lists the player's own User levels by RankAll, with no played filter. Unfinished ones get an
	/// Edit button through populateLevelContent.
	/// </summary>
	public void PopulateMyLevels () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		state = State.MYLEVELS;
		showPlayed.gameObject.SetActive (false);
		PlayerData.GetInstance().LastLevelSubPage = "MyLevels";
		DeselectButtons ();
		CircleMy.GetComponent<Image>().sprite = SelectedButtonSprite;
		string uuid = PlayerData.GetInstance().LoggedInUser;
		// A null or empty FbID falls back to LoggedInUser.
		if (PlayerData.GetInstance ().FbID != string.Empty && PlayerData.GetInstance ().FbID != null) {
			uuid = PlayerData.GetInstance ().FbID;
		}
		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT * FROM LEVELS WHERE TYPE = 'User' and Creator = '"+ EscapeSql (uuid) + "' Order by RankAll";
			DataTable dt = sqlDB.ExecuteQuery (query);
			int siblingIndex = 0;
			bool lastLevelExists = false;
			int i = 0;
			int count = 1;
			foreach (DataRow dr in dt.Rows) {
				bool locked = false;

				if (PlayerData.GetInstance ().LevelNumberPlayed < 6) {
						locked = true;
				}
				Color32 bgColor = color1;
				if (count == 1) {
					bgColor = color1;
				}
				if (count == 2) {
					bgColor = color2;
				}
				if (count == 3) {
					bgColor = color3;
				}
				count++;
				if (count > 3) {
					count = 1;
				}
				populateLevelContent (dr, locked, bgColor);
				lastLevelExists = true;
				if (PlayerData.GetInstance().LastLevelName == dr ["Name"].ToString () && 
					PlayerData.GetInstance().LastLevelCreator == dr ["Creator"].ToString ()) {
					siblingIndex = i;
				}
				i++;
			}
			if (lastLevelExists) {
				SnapTo(Items[siblingIndex]);
			}
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}
	}

	/// <summary>
	/// Friends sub-tab: an invite card always comes first in Items, followed by one user card per
	/// local FRIENDS row. There is no snap step.
	/// </summary>
	public void PopulateFriends () {

		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		state = State.FRIENDS;
		showPlayed.gameObject.SetActive (false);
		PlayerData.GetInstance().LastLevelSubPage = "Friends";
		DeselectButtons ();
		CircleFriends.GetComponent<Image>().sprite = SelectedButtonSprite;

		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();

		GameObject sampleItem1 = Instantiate (FBInviteFriends);
		sampleItem1.transform.SetParent(content);
		sampleItem1.transform.localScale = new Vector3 (1, 1, 1);
		Items.Add (sampleItem1.GetComponent<RectTransform> ());
		Button friendInviteButton = sampleItem1.GetComponent<FBInviteFriendsSample> ().InviteButton;
		friendInviteButton.onClick.RemoveAllListeners ();
		friendInviteButton.onClick.AddListener (() => {
			InviteFriends ();
		});

		try {
			sqlDB = new SqliteDatabase ("config.db");


			string query = "SELECT * FROM FRIENDS";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			bool lastLevelExists = false;
			int siblingIndex = 0;
			foreach (DataRow dr in dt.Rows) {
				populateFriendsContent (dr);
				lastLevelExists = true;
			}
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}
	}

	/// <summary>
	/// Hands the invite to the SocialUI component on the assigned social object.
	/// </summary>
	public void InviteFriends () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		SocialUIGameObject.GetComponent<SocialUI> ().OnInviteFriends ();
	}

	/// <summary>
	/// Builds a user card for a friend. Its "Played : x of y Levels" line uses the cached USERINFO
	/// level total and the count of that friend's levels marked Played = 'Yes'.
	/// </summary>
	private void populateFriendsContent (DataRow row) {
		DebugText.text += row ["Name"] + "," + row ["Creator"];
		GameObject sampleItem = Instantiate (UserTemplate);
		UserProfileSample userProfileSample = sampleItem.GetComponent<UserProfileSample> ();
		userProfileSample.UserCreatorName.text = row ["FriendID"].ToString ();
		userProfileSample.UserDisplayName.text = row ["FriendName"].ToString ();
		userProfileSample.Suggested.text = string.Empty;

		string url = row ["FriendPic"].ToString ();

		userProfileSample.GetProfileImage (url);

		sampleItem.transform.SetParent(content);
		sampleItem.transform.localScale = new Vector3 (1, 1, 1);
		Items.Add (sampleItem.GetComponent<RectTransform> ());

		int count = 0;

		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT * FROM USERINFO WHERE UserCreatorID = '" + EscapeSql (userProfileSample.UserCreatorName.text) + "'";
			DataTable dt = sqlDB.ExecuteQuery (query);
			// Rows[0] throws when the friend has no USERINFO row; the catch leaves count at 0,
			// which blanks the progress line below.
			DataRow dr = dt.Rows [0];
			count = int.Parse(dr ["NumberOfLevels"].ToString ());
		} catch (System.Exception) {
		}
		int playedCount = 0;
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT COUNT(*) as NumberOfPlayedLevels FROM LEVELS WHERE Creator = '"+ EscapeSql (userProfileSample.UserCreatorName.text) + "' and Played = 'Yes'";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DataRow dr = dt.Rows [0];
			playedCount = int.Parse(dr ["NumberOfPlayedLevels"].ToString ());
		} catch (System.Exception) {
		}
		if (count > 0) {
			userProfileSample.NumberOfLevels.text = "Played : " + playedCount + " of " + count + " Levels";
		} else {
			userProfileSample.NumberOfLevels.text = string.Empty;
		}
		Button infoButton = sampleItem.GetComponent<UserProfileSample> ().InfoButton;
		infoButton.onClick.RemoveAllListeners ();
		infoButton.onClick.AddListener (() => {
			OnLevelSelectedToInfo (userProfileSample.UserCreatorName.text, string.Empty, userProfileSample.UserDisplayName.text, color1);
		});
	}

	/// <summary>
	/// Level list of friends' User levels, not counting the player's own, ordered by Rank1.
	/// Selecting it stores the same Friends sub-page as PopulateFriends.
	/// </summary>
	public void PopulateMyFriends () {

		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		state = State.FRIENDS;
		showPlayed.gameObject.SetActive (false);
		PlayerData.GetInstance().LastLevelSubPage = "Friends";
		DeselectButtons ();
		CircleFriends.GetComponent<Image>().sprite = SelectedButtonSprite;

		string uuid = PlayerData.GetInstance().LoggedInUser;
		if (PlayerData.GetInstance ().FbID != string.Empty && PlayerData.GetInstance ().FbID != null) {
			uuid = PlayerData.GetInstance ().FbID;
		}
		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT * FROM LEVELS WHERE TYPE = 'User'  and Creator != '" + EscapeSql (uuid) + "' and Friend = 'Y' Order by Rank1";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			int siblingIndex = 0;
			bool lastLevelExists = false;
			int i = 0;
			int count = 1;

			foreach (DataRow dr in dt.Rows) {
				bool locked = false;

				if (PlayerData.GetInstance ().LevelNumberPlayed < 6) {
						locked = true;
				}
				Color32 bgColor = color1;
				if (count == 1) {
					bgColor = color1;
				}
				if (count == 2) {
					bgColor = color2;
				}
				if (count == 3) {
					bgColor = color3;
				}
				count++;
				if (count > 3) {
					count = 1;
				}
				populateLevelContent (dr, locked, bgColor);
				lastLevelExists = true;
				if (PlayerData.GetInstance().LastLevelName == dr ["Name"].ToString () && 
					PlayerData.GetInstance().LastLevelCreator == dr ["Creator"].ToString ()) {
					siblingIndex = i;
				}
				i++;
			}
			if (lastLevelExists) {
				SnapTo(Items[siblingIndex]);
			}
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}
	}

	/// <summary>
	/// Following sub-tab: at most two suggested users first, then every followed user. The break
	/// runs once i reaches 2, so a third suggestion is never added.
	/// </summary>
	public void PopulateFollowingV1 () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		state = State.FOLLOWERS;
		showPlayed.gameObject.SetActive (false);
		PlayerData.GetInstance().LastLevelSubPage = "Following";
		DeselectButtons ();
		CircleFollowing.GetComponent<Image>().sprite = SelectedButtonSprite;

		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();

		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = query = "SELECT * FROM USERINFO WHERE SuggestedFollower = 'Y'";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			bool lastLevelExists = false;
			int i = 0;
			foreach (DataRow dr in dt.Rows) {

				populateSuggestedFollowingContent (dr);
				lastLevelExists = true;

				i++;
				if (i > 1) {
					break;
				}

			}
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}

		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = query = "SELECT * FROM FOLLOWING";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			bool lastLevelExists = false;
			int i = 0;
			foreach (DataRow dr in dt.Rows) {
				populateFollowingContent (dr);
				lastLevelExists = true;
			}
		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}

	}

	/// <summary>
	/// User card for a followed user, built the same way as a friend card, but it is attached to
	/// content after the counts are read.
	/// </summary>
	private void populateFollowingContent (DataRow row) {
		DebugText.text += row ["Name"] + "," + row ["Creator"];
		GameObject sampleItem = Instantiate (UserTemplate);
		UserProfileSample userProfileSample = sampleItem.GetComponent<UserProfileSample> ();
		userProfileSample.UserCreatorName.text = row ["FollowingID"].ToString ();
		userProfileSample.UserDisplayName.text = row ["FollowingName"].ToString ();
		userProfileSample.Suggested.text = string.Empty;
		string url = row ["FollowingPic"].ToString ();
		userProfileSample.GetProfileImage (url);


		int count = 0;

		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT * FROM USERINFO WHERE UserCreatorID = '" + EscapeSql (userProfileSample.UserCreatorName.text) + "'";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DataRow dr = dt.Rows [0];
			count = int.Parse(dr ["NumberOfLevels"].ToString ());
		} catch (System.Exception) {
		}
		int playedCount = 0;
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT COUNT(*) as NumberOfPlayedLevels FROM LEVELS WHERE Creator = '"+ EscapeSql (userProfileSample.UserCreatorName.text) + "' and Played = 'Yes'";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DataRow dr = dt.Rows [0];
			playedCount = int.Parse(dr ["NumberOfPlayedLevels"].ToString ());
		} catch (System.Exception) {
		}
		if (count > 0) {
			userProfileSample.NumberOfLevels.text = "Played : " + playedCount + " of " + count + " Levels";
		} else {
			userProfileSample.NumberOfLevels.text = string.Empty;
		}
		sampleItem.transform.SetParent(content);
		sampleItem.transform.localScale = new Vector3 (1, 1, 1);
		Items.Add (sampleItem.GetComponent<RectTransform> ());
		Button infoButton = sampleItem.GetComponent<UserProfileSample> ().InfoButton;
		infoButton.onClick.RemoveAllListeners ();
		infoButton.onClick.AddListener (() => {
			OnLevelSelectedToInfo (userProfileSample.UserCreatorName.text, string.Empty, userProfileSample.UserDisplayName.text, color1);
		});
	}

	/// <summary>
	/// User card for a suggested account. The level total comes from the row itself and is parsed
	/// without a catch, so a non-numeric value throws up to PopulateFollowingV1's handler.
	/// </summary>
	private void populateSuggestedFollowingContent (DataRow row) {
		DebugText.text += row ["Name"] + "," + row ["Creator"];
		GameObject sampleItem = Instantiate (UserTemplate);
		UserProfileSample userProfileSample = sampleItem.GetComponent<UserProfileSample> ();
		userProfileSample.UserCreatorName.text = row ["UserCreatorID"].ToString ();
		userProfileSample.UserDisplayName.text = row ["UserDisplayName"].ToString ();
		userProfileSample.Suggested.text = "Suggested";
		string url = row["UserProfilePic"].ToString();
		userProfileSample.GetProfileImage (url);
		int count = int.Parse(row ["NumberOfLevels"].ToString ());
		int playedCount = 0;
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT COUNT(*) as NumberOfPlayedLevels FROM LEVELS WHERE Creator = '"+ EscapeSql (userProfileSample.UserCreatorName.text) + "' and Played = 'Yes'";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DataRow dr = dt.Rows [0];
			playedCount = int.Parse(dr ["NumberOfPlayedLevels"].ToString ());
		} catch (System.Exception) {
		}
		if (count > 0) {
			userProfileSample.NumberOfLevels.text = "Played : " + playedCount + " of " + count + " Levels";
		} else {
			userProfileSample.NumberOfLevels.text = string.Empty;
		}
		sampleItem.transform.SetParent(content);
		sampleItem.transform.localScale = new Vector3 (1, 1, 1);
		Items.Add (sampleItem.GetComponent<RectTransform> ());
		Button infoButton = sampleItem.GetComponent<UserProfileSample> ().InfoButton;
		infoButton.onClick.RemoveAllListeners ();
		infoButton.onClick.AddListener (() => {
			OnLevelSelectedToInfo (userProfileSample.UserCreatorName.text, string.Empty, userProfileSample.UserDisplayName.text, color1);
		});
	}

	/// <summary>
	/// Level list of every level whose creator appears in FOLLOWING, in database order, with the
	/// usual lock and colour rules.
	/// </summary>
	public void PopulateFollowing () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		state = State.FOLLOWERS;
		showPlayed.gameObject.SetActive (false);
		PlayerData.GetInstance().LastLevelSubPage = "Following";
		DeselectButtons ();
		CircleFollowing.GetComponent<Image>().sprite = SelectedButtonSprite;

		for (int i = content.transform.childCount - 1; i >= 0; i--) {
			Destroy (content.transform.GetChild (i).gameObject);
		}
		content.transform.DetachChildren();
		Items = new List<RectTransform>();
		try {
			sqlDB = new SqliteDatabase ("config.db");
			string query = "SELECT * FROM LEVELS WHERE EXISTS (SELECT * FROM FOLLOWING WHERE LEVELS.Creator = FOLLOWING.FollowingID)";
			DataTable dt = sqlDB.ExecuteQuery (query);
			DebugText.text = string.Empty;
			int siblingIndex = 0;
			bool lastLevelExists = false;
			int i = 0;
			int count = 1;
			foreach (DataRow dr in dt.Rows) {
				bool locked = false;
				if (PlayerData.GetInstance ().LevelNumberPlayed < 6) {
						locked = true;
				}
				Color32 bgColor = color1;
				if (count == 1) {
					bgColor = color1;
				}
				if (count == 2) {
					bgColor = color2;
				}
				if (count == 3) {
					bgColor = color3;
				}
				count++;
				if (count > 3) {
					count = 1;
				}
				populateLevelContent (dr, locked, bgColor);
				lastLevelExists = true;
				if (PlayerData.GetInstance().LastLevelName == dr ["Name"].ToString () && 
					PlayerData.GetInstance().LastLevelCreator == dr ["Creator"].ToString ()) {
					siblingIndex = i;
				}
				i++;
			}
			if (lastLevelExists) {
				SnapTo(Items[siblingIndex]);
			}

		} catch (System.Exception e) {
			ExceptionText.text = e.Message;
		}
	}


	/// <summary>
	/// Stores the chosen level and increments GameCount, persisting both before the check. Every
	/// fifth play (5, 10, 15...) the review prompt shows instead of loading Play, until the player
	/// has rated; OnRateYes or OnRateLater then loads Play.
	/// </summary>
	public void OnLevelSelectedToPlay (string creator, string levelName, string displayName, Color bgColor) {
		// Clearing this flag makes the next Start reopen the level list, not the status screen.
		UserStatusScript.status = false;
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		PlayerData.GetInstance().LastLevelCreator = creator;
		PlayerData.GetInstance().LastLevelName = levelName;
		PlayerData.GetInstance().LastLevelDisplayName = displayName;
		PlayerData.GetInstance().LastBGColor = bgColor;
		PlayerData.GetInstance ().GameCount++;
		SaveData.SaveProgress ();
		if (PlayerData.GetInstance ().HasRatedGame == false && PlayerData.GetInstance().GameCount % 5 == 0) {
			ReviewUsPanel.SetActive (true);
		} else {
			SceneManager.LoadScene ("Play");
		}
	}

	/// <summary>
	/// Opens the rating page, records that the game was rated so the prompt never returns, saves,
	/// and continues to Play.
	/// </summary>
	public void OnRateYes () {
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.braincells");
		ReviewUsPanel.SetActive (false);
		PlayerData.GetInstance ().HasRatedGame = true;
		SaveData.SaveProgress ();
		SceneManager.LoadScene("Play");
	}

	public void OnRateLater () {
		ReviewUsPanel.SetActive (false);
		SceneManager.LoadScene("Play");
	}

	/// <summary>
	/// Stores the selected creator and level and saves them, so a reload via Start can return here.
	/// It then swaps to the status panel and requests the creator's profile and levels. Friend and
	/// following cards pass an empty level name.
	/// </summary>
	public void OnLevelSelectedToInfo (string creator, string levelName, string levelDisplayName, Color32 bgColor) {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		PlayerData.GetInstance().LastLevelCreator = creator;
		PlayerData.GetInstance().LastLevelName = levelName;
		PlayerData.GetInstance().LastLevelDisplayName = levelDisplayName;
		PlayerData.GetInstance().LastBGColor = bgColor;
		SaveData.SaveProgress ();
		LevelsPanel.SetActive(false);
		StatusPanel.SetActive(true);
		ServerCalls.GetComponent<SaveLevelController>().getUserProfileInfo (creator);
		SaveLevelController.lastUserLevel = 0;
		ServerCalls.GetComponent<SaveLevelController> ().GetLevelsByUserProfile (creator);
	}

	public void OnSettingButton () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		MainMenuPanel.SetActive (false);
		SettingPanel.SetActive (true);
	}

	public void OnSettingBackButton () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		SettingPanel.SetActive (false);
		MainMenuPanel.SetActive (true);
	}

	/// <summary>
	/// Flips the stored sound flag and the music, swaps the icon, tells listeners through
	/// EventManager, and saves. The click sound is requested before the change in both branches.
	/// </summary>
	public void OnSoundButton () {
		if (PlayerData.GetInstance ().IsSoundOn == true) {
			SoundManager1.GetInstance ().PlaySingle ("BtnSound");
			SoundManager1.GetInstance ().musicSource.Stop ();
			SoundBtn.image.sprite = soundOff;
			PlayerData.GetInstance ().IsSoundOn = false;
			EventManager.GetInstance ().DispatchOnSoundToggle (false);
			SaveData.SaveProgress ();
		} else if (PlayerData.GetInstance ().IsSoundOn == false) {
			SoundManager1.GetInstance ().PlaySingle ("BtnSound");
			SoundManager1.GetInstance ().musicSource.Play ();
			SoundBtn.image.sprite = soundOn;
			PlayerData.GetInstance ().IsSoundOn = true;
			EventManager.GetInstance ().DispatchOnSoundToggle (true);
			SaveData.SaveProgress ();
		}
	}

	/// <summary>
	/// The Editor scene reads the stored creator and level name to open this level.
	/// </summary>
	public void OnLevelSelectedToEdit (string creator, string levelName) {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		PlayerData.GetInstance().LastLevelCreator = creator;
		PlayerData.GetInstance().LastLevelName = levelName;
		SceneManager.LoadScene ("Editor");
	}

	public void OnCreateNewLevel () {
		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		// Creating levels needs 6 played levels, the same threshold as unlocking community levels.
		// Music is stopped only when the editor opens.
		if (PlayerData.GetInstance ().LevelNumberPlayed < 6) {
			OnLockedLevelPressed ();
			return;
		}
		SoundManager1.GetInstance ().musicSource.Stop ();
		// Empty creator and name tell the Editor to start a new level, not load one.
		PlayerData.GetInstance().LastLevelCreator = string.Empty;
		PlayerData.GetInstance().LastLevelName = string.Empty;
		SceneManager.LoadScene ("Editor");
	}

	/// <summary>
	/// Showing the circle sub-tabs snaps the panel to initialpoint and eases it to finalpoint over
	/// 2 seconds. Hiding eases it back to initialpoint with an overshoot.
	/// </summary>
	private void CircleTabAnimation (bool toggle) {
		Vector3 position = finalpoint.position;
		var easetype = LeanTweenType.easeOutExpo;
		if (toggle == true) {
			CirclePanel.transform.position = initialpoint.position;
		} else {
			position = initialpoint.position;
			easetype = LeanTweenType.easeOutBack;
		}
		LTDescr t = LeanTween.move (CirclePanel, position, 2.0f);
		t.setEase (easetype);
	}

	/// <summary>
	/// Same slide as CircleTabAnimation for the trending sub-tab panel, between inpoint and
	/// flpoint.
	/// </summary>
	private void TrendingTabAnimation (bool swap) {
		Vector3 position = flpoint.position;
		var easetype = LeanTweenType.easeOutExpo;
		if (swap == true) {
			TrendingPanel.transform.position = inpoint.position;
		} else {
			position = inpoint.position;
			easetype = LeanTweenType.easeOutBack;
		}
		LTDescr t = LeanTween.move (TrendingPanel, position, 2.0f);
		t.setEase (easetype);
	}

	/// <summary>
	/// Doubles every single quote, so a value can sit inside a '...' SQL literal. Null is returned
	/// as null, which string concatenation turns into an empty literal.
	/// </summary>
	private static string EscapeSql (string value) {
		return value == null ? null : value.Replace ("'", "''");
	}
}
