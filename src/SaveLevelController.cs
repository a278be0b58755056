/*
 * Drives the online side of user-made levels: it uploads a locally built level, records ratings
 * and follows both in the local SQLite config.db and through App42 custom code, and pages through
 * ranked level lists from App42 storage. Remote calls are sent with callback objects, and results
 * come back as EventManager events that this component subscribes to in OnEnable and drops in
 * OnDisable. Ranking lists run in two steps: a Step1 method queries a refresh marker in
 * GLOBALVARIABLES, then the refresh-date handlers zero the static page offset when told to reset
 * and call the matching Step2, which fetches ten levels from that offset. A bool flag stops a
 * second Step1 from starting while one is pending, and two message panels show waiting and error
 * text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.social;
using com.shephertz.app42.paas.sdk.csharp;
using System.IO;
using com.shephertz.app42.paas.sdk.csharp.customcode;
using System.Data;
using System;
using System.Globalization;
using com.shephertz.app42.paas.sdk.csharp.upload;
using AssemblyCSharp;

/// <summary>
/// Must sit on a scene object with both message panels assigned; Start opens config.db and, once
/// per app run, asks for friends and suggested followers.
/// </summary>
public class SaveLevelController : MonoBehaviour {

	public static String DebugMessage;
	/// <summary>
	/// Shared connection to config.db opened in Start; it stays null if opening throws
	/// SqliteException. CreateFollower, RemoveFollower and SubmitRating open their own connection
	/// instead of using this one.
	/// </summary>
	SqliteDatabase sqlDB;
	StorageService storageService;
	UploadService uploadService;
	CustomCodeService customCodeService;
	ServiceAPI sp;
	/// <summary>
	/// Camera with a target RenderTexture, enabled only while CaptureScreenShot renders a level
	/// image.
	/// </summary>
	public GameObject deathCam;
	private Constant cons = new Constant ();
	private StorageResponse storageCallBack = new StorageResponse ();
	/// <summary>
	/// Wait panel, shown flashing while a remote call is pending and hidden by the result handlers.
	/// </summary>
	[SerializeField]
	MessagePanel MessagePanelAuto;
	/// <summary>
	/// Panel for connection and failure messages shown to the player.
	/// </summary>
	[SerializeField]
	MessagePanel MessagePanelManual;
	/// <summary>
	/// Paging offsets for the all-time, 7-day and 1-day rankings. Step2 methods pass them as the
	/// skip count, success handlers replace them with a nonzero last rank, and reset handlers set
	/// them to 0. Being static, they survive scene reloads.
	/// </summary>
	public static int rank;
	public static int rank7Days;
	public static int rank1Day;
	/// <summary>
	/// Skip count for GetLevelsByUserProfile; this class only reads it.
	/// </summary>
	public static int lastUserLevel;
	/// <summary>
	/// Set by each Step1 before its server call and cleared by the level-list and refresh-date
	/// handlers, so repeated taps do not start overlapping ranking requests.
	/// </summary>
	private bool isGetLevelsCallInProgress;
	/// <summary>
	/// Static so OneTimeProcess runs once per app run rather than on every scene load.
	/// </summary>
	static bool firstTimeOnly = true;

	/// <summary>
	/// Panels start hidden. sp is built before OneTimeProcess because getFriendsList uses it.
	/// </summary>
	void Start () {
		MessagePanelAuto.gameObject.SetActive (false);
		MessagePanelManual.gameObject.SetActive (false);
		sp = new ServiceAPI (cons.apiKey, cons.secretKey);
		try{
			sqlDB = new SqliteDatabase ("config.db");
		}catch(SqliteException){
			
		}

		if(firstTimeOnly){
			OneTimeProcess();
			firstTimeOnly=false;
		}

		// These services are built after OneTimeProcess, which only uses sp and App42API storage
		// services, not these fields.
		customCodeService = App42API.BuildCustomCodeService();
		uploadService = App42API.BuildUploadService();

	}

	/// <summary>
	/// Doubles each single quote so values can sit inside '...' SQL literals, e.g. it's becomes
	/// it''s; null is returned unchanged.
	/// </summary>
	string SqlEscape(string value){
		return value == null ? value : value.Replace("'", "''");
	}

	/// <summary>
	/// Friends are fetched only for Facebook logins with a non-empty FbID; suggestions are
	/// requested for every login.
	/// </summary>
	void OneTimeProcess(){
		//if its a facebook profile - then get the current list of friends
		if(PlayerData.GetInstance().FbID!=null && 
			PlayerData.GetInstance().FbID!=string.Empty){
			getFriendsList();
		}
		getSuggestedFollowers();
	}

	/// <summary>
	/// Finds creators of user levels whom the player does not follow, grouped so each creator
	/// appears once, and requests the profiles of two neighbouring rows.
	/// </summary>
	void getSuggestedFollowers(){   //suggest two followers each time
		try{
			String Query = "SELECT Creator FROM LEVELS WHERE NOT EXISTS ( SELECT * FROM FOLLOWING where Following.FollowingId = Levels.Creator) and Levels.Type = 'User' Group By Creator";
			DataTable ResultTable = sqlDB.ExecuteQuery(Query);

			// At least four candidate creators are needed; with three or fewer, nothing is
			// suggested.
			if(ResultTable.Rows.Count>3){

				// Random.Range with ints excludes the upper bound, so n is 0..Count-2 and n+1
				// stays in range; with 5 rows n is 0..3 and the second pick is at most row 4.
				int n = UnityEngine.Random.Range(0,ResultTable.Rows.Count-1); // select one follower between 0 and number of rows
				DataRow ResultRow = ResultTable.Rows[n]; // randomly select a row
				getSuggestedUserProfileInfo(ResultRow["Creator"].ToString());
				n++;
				ResultRow = ResultTable.Rows[n];
				getSuggestedUserProfileInfo(ResultRow["Creator"].ToString());
			}

		}catch(Exception e){
			
		}
	}



	/// <summary>
	/// Each handler added in OnEnable is removed here; a new delegate with the same target and
	/// method compares equal, so -= finds it. Without this, the EventManager singleton would keep
	/// calling a disabled or destroyed component.
	/// </summary>
	void OnDisable(){
		// Remove this class from listening to events going forward
		EventManager.GetInstance ().OnSubmitLevelFailed -= new EventManager.SubmitLevelFailed (OnSubmitLevelFailed);
		EventManager.GetInstance ().OnSubmitLevelSuccess -= new EventManager.SubmitLevelSuccess (OnSubmitLevelSuccess);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRankAll -= new EventManager.GetLastRefreshDateTimeRankAll (OnGetLastRefreshDate);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRankAllFailed-= new EventManager.GetLastRefreshDateTimeRankAllFailed(OnGetLastRefreshDateFailed);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRank7DaysFailed-= new EventManager.GetLastRefreshDateTimeRank7DaysFailed(OnGetLastRefreshDateFailed);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRank1DayFailed-= new EventManager.GetLastRefreshDateTimeRank1DayFailed(OnGetLastRefreshDateFailed);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRank7DaysSuccess -= new EventManager.GetLastRefreshDateTimeRank7DaysSucess (OnGetLastRefreshDate7Days);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRank1DaySuccess-= new EventManager.GetLastRefreshDateTimeRank1DaySucess(OnGetLastRefreshDate1Day);
		EventManager.GetInstance ().OnGetLevelsRank7DaySuccess -= new EventManager.GetLevelsRank7DaySuccess(OnGetLevelsRank7DaySuccess);
		EventManager.GetInstance ().OnGetLevelsRank1DaySuccess -= new EventManager.GetLevelsRank1DaySuccess(OnGetLevelsRank1DaySuccess);
		EventManager.GetInstance ().OnGetLevelsRankAllFailed -= new EventManager.GetLevelsRankAllFailed(OnGetLevelsRankAllFailed);
		EventManager.GetInstance ().OnGetLevelsRankAllSuccess -= new EventManager.GetLevelsRankAllSuccess(OnGetLevelsRankAllSuccess);
		EventManager.GetInstance ().OnGetFriendsFailed -= new EventManager.GetFriendsFailed(OnGetFriendsFailed);
		EventManager.GetInstance ().OnGetFriendsSuccess-= new EventManager.GetFriendsSuccess(OnGetFriendsSuccess);
		EventManager.GetInstance ().OnGetLevelsByUserSuccess-= new EventManager.GetLevelsByUserSuccess (OnGetLevelsByUserSuccess);

	}
	/// <summary>
	/// Unity calls OnEnable before Start, so the handlers are in place before any request this
	/// component sends.
	/// </summary>
	void OnEnable(){
		// Now this class can listen to level, ranking and friends events fired from server callbacks
		EventManager.GetInstance ().OnSubmitLevelFailed += new EventManager.SubmitLevelFailed (OnSubmitLevelFailed);
		EventManager.GetInstance ().OnSubmitLevelSuccess += new EventManager.SubmitLevelSuccess (OnSubmitLevelSuccess);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRankAll += new EventManager.GetLastRefreshDateTimeRankAll (OnGetLastRefreshDate);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRankAllFailed+= new EventManager.GetLastRefreshDateTimeRankAllFailed(OnGetLastRefreshDateFailed);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRank7DaysFailed+= new EventManager.GetLastRefreshDateTimeRank7DaysFailed(OnGetLastRefreshDateFailed);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRank1DayFailed+= new EventManager.GetLastRefreshDateTimeRank1DayFailed(OnGetLastRefreshDateFailed);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRank7DaysSuccess += new EventManager.GetLastRefreshDateTimeRank7DaysSucess (OnGetLastRefreshDate7Days);
		EventManager.GetInstance ().OnGetLastRefreshDateTimeRank1DaySuccess += new EventManager.GetLastRefreshDateTimeRank1DaySucess(OnGetLastRefreshDate1Day);
		EventManager.GetInstance ().OnGetLevelsRank7DaySuccess += new EventManager.GetLevelsRank7DaySuccess(OnGetLevelsRank7DaySuccess);
		EventManager.GetInstance ().OnGetLevelsRank1DaySuccess += new EventManager.GetLevelsRank1DaySuccess(OnGetLevelsRank1DaySuccess);
		EventManager.GetInstance ().OnGetLevelsRankAllFailed += new EventManager.GetLevelsRankAllFailed(OnGetLevelsRankAllFailed);
		EventManager.GetInstance ().OnGetLevelsRankAllSuccess += new EventManager.GetLevelsRankAllSuccess(OnGetLevelsRankAllSuccess);
		EventManager.GetInstance ().OnGetFriendsFailed += new EventManager.GetFriendsFailed(OnGetFriendsFailed);
		EventManager.GetInstance ().OnGetFriendsSuccess+= new EventManager.GetFriendsSuccess(OnGetFriendsSuccess);
		EventManager.GetInstance ().OnGetLevelsByUserSuccess+= new EventManager.GetLevelsByUserSuccess (OnGetLevelsByUserSuccess);
	}


	/// <summary>
	/// After a creator's level arrives, fetch its newest ratings; Rank is not used here.
	/// </summary>
	void OnGetLevelsByUserSuccess(int Rank, string creator, string levelName){
		GetRatings (creator, levelName);
	}


	void OnGetFriendsFailed(){}

	void OnGetFriendsSuccess(string message){
	}

	/// <summary>
	/// Hides the wait panel, shows a connection error and clears the in-progress flag so the list
	/// can be requested again.
	/// </summary>
	void OnGetLevelsRankAllFailed(){
		MessagePanelAuto.gameObject.SetActive (false);
		MessagePanelManual.Message.text = "Check Connection for getting latest info..";
		MessagePanelManual.gameObject.SetActive (true);
		MessagePanelManual.flashMessage (false);
		isGetLevelsCallInProgress = false;
	}

	/// <summary>
	/// A lastRank of 0 keeps the old offset, so the next Step2 asks for the same page again.
	/// </summary>
	void OnGetLevelsRankAllSuccess(int lastRank){
		MessagePanelAuto.gameObject.SetActive (false);
		isGetLevelsCallInProgress = false;
		if (lastRank != 0) {
			rank = lastRank;
		}
	}
	/// <summary>
	/// Same as the all-time handler, for the 7-day offset.
	/// </summary>
	void OnGetLevelsRank7DaySuccess(int lastRank){
		MessagePanelAuto.gameObject.SetActive (false);
		isGetLevelsCallInProgress = false;
		if (lastRank != 0) {
			rank7Days = lastRank;
		}
	}

	/// <summary>
	/// Same as the all-time handler, for the 1-day offset.
	/// </summary>
	void OnGetLevelsRank1DaySuccess(int lastRank){
		MessagePanelAuto.gameObject.SetActive (false);
		isGetLevelsCallInProgress = false;
		if (lastRank != 0) {
			rank1Day = lastRank;
		}
	}

	/// <summary>
	/// Shared by the all-time, 7-day and 1-day refresh-date failure events.
	/// </summary>
	void OnGetLastRefreshDateFailed(){
		MessagePanelAuto.gameObject.SetActive (false);
		MessagePanelManual.Message.text = "Check Connection for getting latest info..";
		MessagePanelManual.gameObject.SetActive (true);
		MessagePanelManual.flashMessage (false);
		isGetLevelsCallInProgress = false;
	}

	/// <summary>
	/// reset restarts paging: with rank at 20, reset sets it to 0, so Step2 fetches the first ten
	/// levels instead of levels 21 to 30.
	/// </summary>
	void OnGetLastRefreshDate(bool reset){
		if (reset) {
			rank = 0;
		}
		GetTrendingLevelsStep2 ();
	}

	/// <summary>
	/// 7-day counterpart of OnGetLastRefreshDate.
	/// </summary>
	void OnGetLastRefreshDate7Days(bool reset){
		if (reset) {
			rank7Days = 0;
		}

		GetTrendingLevels7DaysStep2 ();
	}

	/// <summary>
	/// 1-day counterpart of OnGetLastRefreshDate.
	/// </summary>
	void OnGetLastRefreshDate1Day(bool reset){
		if (reset) {
			rank1Day = 0;
		}

		GetTrendingLevels1DayStep2 ();
	}

	/// <summary>
	/// Leaves isGetLevelsCallInProgress alone; level submission is not guarded by that flag.
	/// </summary>
	void OnSubmitLevelFailed(){
		MessagePanelAuto.gameObject.SetActive (false);
		MessagePanelManual.Message.text = "Oops Something went wrong. Check Connection!";
		MessagePanelManual.gameObject.SetActive (true);
		MessagePanelManual.flashMessage (false);
	}


	/// <summary>
	/// Loading MainMenu unloads this scene, which triggers OnDisable and unsubscribes the handlers.
	/// </summary>
	void OnSubmitLevelSuccess(){
		MessagePanelAuto.gameObject.SetActive (false);
		SceneManager.LoadScene ("MainMenu");
	}

	// Update is called once per frame
	void Update () {
	}


	/// <summary>
	/// Builds one JSON payload from local tables and sends it to the SaveLevel custom code. The
	/// level name and creator come from PlayerData, so they must be set before this is called.
	/// </summary>
	public void SubmitLevel(){

		SoundManager1.GetInstance ().PlaySingle ("BtnSound");
		RecordSolution.pointer = 0; 
		string LevelName = PlayerData.GetInstance().LastLevelName; //get this at point of submit
		string LevelCreator = PlayerData.GetInstance().LastLevelCreator;


		SimpleJSON.JSONClass payLoad = new SimpleJSON.JSONClass ();

		try{
			// Only an in-progress user level by this creator and name is sent; if no row matches,
			// the payload carries only Objects.
			String Query = "SELECT * FROM LEVELS WHERE "+
				" Status = 'In progress' and Type = 'User' and CREATOR = '"+SqlEscape(LevelCreator)+"' and Name = '"+SqlEscape(LevelName)+"'";
			DataTable ResultTable = sqlDB.ExecuteQuery (Query);
			foreach (DataRow ResultRow in ResultTable.Rows) {
				payLoad.Add("Name",ResultRow["Name"].ToString());
				// TableKey joins the creator and name with the literal LevelName, the same key
				// that SubmitRating and GetRatings build.
				payLoad.Add("TableKey",ResultRow["Creator"].ToString()+"LevelName"+ResultRow["Name"].ToString());
				payLoad.Add("Creator",ResultRow["Creator"].ToString());
				payLoad.Add("DisplayName",ResultRow["DisplayName"].ToString());
				// New levels start with zero plays and likes, a rating of 1 in each window, and
				// rank 100000, which the ascending Rank orderings place after any lower rank.
				payLoad.Add("Played","No");
				payLoad.Add("Difficulty",0);
				payLoad.Add("Likes",0);
				payLoad.Add("NumberOfPlays",0);
				payLoad.Add("NumberOfPlays7",0);
				payLoad.Add("NumberOfPlays1",0);
				payLoad.Add("Ratings",1);
				payLoad.Add("Ratings7",1);
				payLoad.Add("Ratings1",1);
				payLoad.Add("Type","User");
				payLoad.Add("Status","Complete");
				payLoad.Add("Rank1",100000);
				payLoad.Add("Rank7",100000);
				payLoad.Add("RankAll",100000);
				// Int32.Parse throws on a non-numeric UserLevelNumber, which lands in the catch
				// and shows the failure panel.
				payLoad.Add("UserLevelNumber",Int32.Parse(ResultRow["UserLevelNumber"].ToString()));

				// UTC timestamp as fourteen digits: the year, then two-digit month, day, hour,
				// minute and second, so the strings sort in time order.
				DateTime dt = System.DateTime.Now;
				DateTime dtUTC = dt.ToUniversalTime();
				String DateTimeString = String.Empty + dtUTC.Year.ToString("D4")
					+ dtUTC.Month.ToString("D2") + dtUTC.Day.ToString("D2") +
					dtUTC.Hour.ToString("D2") + dtUTC.Minute.ToString("D2") + dtUTC.Second.ToString("D2");
				payLoad.Add("DateTime",DateTimeString);
			}

			Query = "SELECT * FROM LEVEL_DETAILS WHERE "+
				" CREATOR = '"+SqlEscape(LevelCreator)+"' and Name = '"+SqlEscape(LevelName)+"'";
			ResultTable = sqlDB.ExecuteQuery (Query);
			// One object per LEVEL_DETAILS row, with position, rotation quaternion and scale as
			// doubles.
			SimpleJSON.JArray leveldetail = new SimpleJSON.JArray();
			foreach (DataRow ResultRow in ResultTable.Rows) {
				SimpleJSON.JSONClass leveldetInner = new SimpleJSON.JSONClass ();
				leveldetInner.Add("ObjectName",ResultRow["Object_Name"].ToString());
				leveldetInner.Add("ObjectType",ResultRow["Object_Type"].ToString());
				leveldetInner.Add("PositionX",double.Parse(ResultRow["PositionX"].ToString()));
				leveldetInner.Add("PositionY",double.Parse(ResultRow["PositionY"].ToString()));
				leveldetInner.Add("PositionZ",double.Parse(ResultRow["PositionZ"].ToString()));
				leveldetInner.Add("RotationX",double.Parse(ResultRow["RotationX"].ToString()));
				leveldetInner.Add("RotationY",double.Parse(ResultRow["RotationY"].ToString()));
				leveldetInner.Add("RotationZ",double.Parse(ResultRow["RotationZ"].ToString()));
				leveldetInner.Add("RotationW",double.Parse(ResultRow["RotationW"].ToString()));
				leveldetInner.Add("ScaleX",double.Parse(ResultRow["ScaleX"].ToString()));
				leveldetInner.Add("ScaleY",double.Parse(ResultRow["ScaleY"].ToString()));
				leveldetInner.Add("ScaleZ",double.Parse(ResultRow["ScaleZ"].ToString()));
                leveldetail.Add(leveldetInner);


			}
			payLoad.Add("Objects",leveldetail);
				
	
            // The wait panel is shown after the request is queued; the SubmitLevel success or
            // failure handler hides it.
            customCodeService.RunJavaCode("SaveLevel", payLoad, new SaveDataCallBack());

            MessagePanelAuto.Message.text = "Please Wait!";
			MessagePanelAuto.flashMessage (true);
			MessagePanelAuto.gameObject.SetActive (true);


		}catch(Exception e){
			// Any query or parse error reuses the failure handler's panel.
			OnSubmitLevelFailed ();
		}

	}

	/// <summary>
	/// The follower ID is the Facebook ID when there is one, else the logged-in user; the display
	/// name is always the logged-in user. The server request and the local FOLLOWING update are
	/// independent, so the local row is written whatever the server answers.
	/// </summary>
	public void CreateFollower(string leader, string leaderDisplayName, string profilePicURL){
      
		string follower = string.Empty;
		if(PlayerData.GetInstance().FbID==null || 
			PlayerData.GetInstance().FbID==string.Empty){
			follower = PlayerData.GetInstance().LoggedInUser;
		}else{
			follower = PlayerData.GetInstance().FbID;
		}

		string followerDisplayName = PlayerData.GetInstance().LoggedInUser;

		SimpleJSON.JSONClass payLoad = new SimpleJSON.JSONClass ();
		payLoad.Add("Follower",follower);
		payLoad.Add("FollowerDisplayName",followerDisplayName);
		payLoad.Add("Leader",leader);
		payLoad.Add("LeaderDisplayName",leaderDisplayName);
		payLoad.Add("Option","Add");
        storageService = sp.BuildStorageService ();

        customCodeService.RunJavaCode("AddRemoveFollower", payLoad, new AddRemoveFollowerCallBack());

        SqliteDatabase sqlDB = new SqliteDatabase("config.db");
		string Query1 = "SELECT * FROM FOLLOWING WHERE FollowingID = '"+SqlEscape(leader)+"'";
		DataTable Result = sqlDB.ExecuteQuery (Query1);

		// Skipping the insert when a row exists keeps one FOLLOWING row per leader.
		if(Result.Rows.Count!=0){
			//already a follower
		}else{
					
			string Query2 = "INSERT INTO FOLLOWING VALUES("+
				"'"+SqlEscape(leaderDisplayName)+"','"+SqlEscape(leader)+"','"+SqlEscape(profilePicURL)+"' "+ ")";
			sqlDB.ExecuteNonQuery(Query2);
			
			string Query3 = "UPDATE USERINFO SET " +
				"SuggestedFollower = '' "+
					"WHERE UserCreatorID = '"+SqlEscape(leader)+"'";
			sqlDB.ExecuteNonQuery(Query3);
			
		}

	}

	/// <summary>
	/// Mirrors CreateFollower with Option Remove; the local row is deleted at once, whatever the
	/// server answers.
	/// </summary>
	public void RemoveFollower(string leader, string leaderDisplayName){
		string follower = String.Empty;
		if(PlayerData.GetInstance().FbID==null || 
			PlayerData.GetInstance().FbID==string.Empty){
			follower = PlayerData.GetInstance().LoggedInUser;
		}else{
			follower = PlayerData.GetInstance().FbID;
		}

		string followerDisplayName = PlayerData.GetInstance().LoggedInUser;

		SimpleJSON.JSONClass payLoad = new SimpleJSON.JSONClass ();
		payLoad.Add("Follower",follower);
		payLoad.Add("FollowerDisplayName",followerDisplayName);
		payLoad.Add("Leader",leader);
		payLoad.Add("LeaderDisplayName",leaderDisplayName);
		payLoad.Add("Option","Remove");
        customCodeService.RunJavaCode ("AddRemoveFollower", payLoad, new AddRemoveFollowerCallBack ());



        SqliteDatabase sqlDB = new SqliteDatabase("config.db");
		string Query1 = "SELECT * FROM FOLLOWING WHERE FollowingID = '"+SqlEscape(leader)+"'";
		DataTable Result = sqlDB.ExecuteQuery (Query1);
		if(Result.Rows.Count>0){
			string Query2 = "DELETE FROM FOLLOWING WHERE FollowingID = '"+SqlEscape(leader)+"'";
			sqlDB.ExecuteNonQuery(Query2);
		}

	}

	/// <summary>
	/// Keeps the local RATINGS table and the level's aggregate stats in LEVELS current, then posts
	/// the rating to the SubmitRating custom code.
	/// </summary>
	public void SubmitRating(int rating, string Like, string Comment, int NumberOfLines, int MaxLines, double TimeTaken){
		//looks for existing rating
		//if exists, then update it
		//otherwise add the new rating

		bool alreadyRated = false;
		string LevelName = PlayerData.GetInstance().LastLevelName; //get this at point of submit
		string LevelCreator = PlayerData.GetInstance().LastLevelCreator;
		string LoggedInUser = PlayerData.GetInstance().LoggedInUser;
		string LevelDisplayName = PlayerData.GetInstance().LastLevelDisplayName;
		int prevRating = 0;
		string prevLike = string.Empty;

		SqliteDatabase sqlDB = new SqliteDatabase("config.db");
		string Query1 = "SELECT * FROM RATINGS WHERE "+
			"LEVELCREATOR = '"+SqlEscape(LevelCreator)+"' and  LEVELNAME = '"+SqlEscape(LevelName)+"' and Player = '"+SqlEscape(LoggedInUser)+"'";
			DataTable Result = sqlDB.ExecuteQuery (Query1);
		// An existing row means this player is re-rating; the old rating and like are kept so they
		// can be backed out of the aggregates.
		if(Result.Rows.Count!=0){
			foreach (DataRow RowSelected in Result.Rows){
				prevLike = RowSelected["LIKE"].ToString();
				prevRating = Int32.Parse(RowSelected["Rating"].ToString());
				string Query2 = "UPDATE RATINGS SET" +
						" Rating = "+rating+", Like = '"+SqlEscape(Like)+"', Comment = '"+SqlEscape(Comment)+"' "+
						"WHERE LEVELCREATOR = '"+SqlEscape(LevelCreator)+"' and  LEVELNAME = '"+SqlEscape(LevelName)+"' and Player = '"+SqlEscape(LoggedInUser)+"'";
				sqlDB.ExecuteNonQuery(Query2);
				alreadyRated = true;
			}
		}else{
			
			string Query2 = "INSERT INTO RATINGS VALUES "+
				"('"+SqlEscape(LevelCreator)+"', '"+SqlEscape(LevelName)+"', '"+SqlEscape(LoggedInUser)+"', "+rating+",'"+SqlEscape(Like)+"','"+SqlEscape(Comment)+"')";
			sqlDB.ExecuteNonQuery(Query2);
			
		}
		
		string Query3 = "SELECT * FROM LEVELS WHERE "+
				"CREATOR = '"+SqlEscape(LevelCreator)+"' and  NAME = '"+SqlEscape(LevelName)+"' ";
		DataTable Result2 = sqlDB.ExecuteQuery (Query3);
		if(Result2.Rows.Count!=0){
			foreach (DataRow RowSelected in Result2.Rows){
			int numOfPlays = Int32.Parse(RowSelected["NumberOfPlays"].ToString());
			int likes = Int32.Parse(RowSelected["Likes"].ToString());
			float ratings = float.Parse(RowSelected["Ratings"].ToString());
			float newRating = 0;
				if(!alreadyRated){
					// First rating from this player updates the running mean: 4 plays averaging
					// 3.5 plus a 5 gives (14 + 5) / 5 = 3.8 and 5 plays.
					newRating = ((float)(numOfPlays*ratings) + rating)/(numOfPlays + 1);
					numOfPlays ++;
					if(Like.Equals("Yes")){
						likes ++;
					}
				}else{
					// A re-rating swaps the old score out of the total without adding a play: 5
					// plays at 3.8, old 5, new 2 gives (19 - 5 + 2) / 5 = 3.2. With 0 plays, the
					// new score stands alone and plays becomes 1.
					if(numOfPlays != 0){
                        newRating = ((float)(numOfPlays * ratings) - prevRating + rating) / (numOfPlays);
                    }else{
						newRating = rating;
						numOfPlays = 1;
					}
					// Likes change only when the answer changes: a change to Yes adds one, and a
					// change to any other value removes one.
					if(!Like.Equals(prevLike)){
						if(Like.Equals("Yes")){
							likes ++;
						}else{
							likes --;
						}
					}
				}
				
				// InvariantCulture keeps a dot as the decimal separator, so the SQL literal parses
				// in any locale.
				string Query4 = "UPDATE LEVELS SET" +
						" Ratings = "+newRating.ToString(CultureInfo.InvariantCulture)+", NumberOfPlays = "+numOfPlays+", Likes = "+likes+", Played = 'Yes' "+
						" WHERE  CREATOR = '"+SqlEscape(LevelCreator)+"' and  NAME = '"+SqlEscape(LevelName)+"'";
				sqlDB.ExecuteNonQuery(Query4);
			
			}
		}

		string MessageSent = "N"; // the cloud function uses this query param to ignore user profiles where we already found this in the user profile
		//post the rating to cloud
		DateTime dt = System.DateTime.Now;
		DateTime dtUTC = dt.ToUniversalTime();
		// Same fourteen-digit UTC format as in SubmitLevel.
		String DateTimeString = String.Empty + dtUTC.Year.ToString("D4")
			+ dtUTC.Month.ToString("D2") + dtUTC.Day.ToString("D2") +
			dtUTC.Hour.ToString("D2") + dtUTC.Minute.ToString("D2") + dtUTC.Second.ToString("D2");

		SimpleJSON.JSONClass payLoad = new SimpleJSON.JSONClass ();
		payLoad.Add("LevelName",LevelName);
		payLoad.Add("LevelCreator",LevelCreator);
		payLoad.Add("DisplayName",LevelDisplayName);
		// Same TableKey format as in SubmitLevel, which GetRatings queries by.
		payLoad.Add("TableKey",LevelCreator+"LevelName"+LevelName);
		payLoad.Add("DateTime",DateTimeString);
		payLoad.Add("MessageSent",MessageSent);
		payLoad.Add("Rating",rating);
		payLoad.Add("Like",Like);
		payLoad.Add("Comment",Comment);
		payLoad.Add("Player",LoggedInUser);
        payLoad.Add("NumberOfLinesUsed", NumberOfLines);
        payLoad.Add("MaxLines", MaxLines);
        payLoad.Add("TimeTaken", TimeTaken);
        customCodeService.RunJavaCode("SubmitRating", payLoad, new SubmitRatingCallBack());

    }

	/// <summary>
	/// Step 1 of the all-time list: it queries GLOBALVARIABLES for a LastUpdatedRankingALL value
	/// greater than a space; the refresh-date events then lead to OnGetLastRefreshDate and Step2.
	/// The call is ignored while another list call is pending.
	/// </summary>
	public void GetTrendingLevelsStep1(){
		if (!isGetLevelsCallInProgress) {
			MessagePanelAuto.Message.text = "Please wait...";
			MessagePanelAuto.flashMessage (true);
			MessagePanelAuto.gameObject.SetActive (true);
			isGetLevelsCallInProgress = true;

			String tableName1 = "GLOBALVARIABLES";
			String columnName1 = "LastUpdatedRankingALL";
			String columnValue1 = " ";
			Query q1 = QueryBuilder.Build (columnName1, columnValue1, Operator.GREATER_THAN);
			StorageService storageService1 = App42API.BuildStorageService ();
			storageService1.FindDocumentsByQuery (cons.dbName, tableName1, q1, new lastRefreshDateTime ());
		}

	}

	/// <summary>
	/// Fetches ten user levels ordered by RankAll ascending, skipping rank documents; rank 10 gives
	/// the 11th to 20th.
	/// </summary>
	public void GetTrendingLevelsStep2(){
		String tableName2 = "LEVELS";
		String column2Name2 = "RankAll";
		String columnName2 = "Type";
		String columnValue2 = "User";
		Query q3 = QueryBuilder.Build (columnName2, columnValue2, Operator.EQUALS);
		StorageService storageService2 = App42API.BuildStorageService ();
		storageService2.FindDocsWithQueryPagingOrderBy (cons.dbName, tableName2, q3, 10, rank,column2Name2,
			OrderByType.ASCENDING, new GetLevelsCallBack ());

	}

	/// <summary>
	/// Counts the ratings already stored locally for this level and uses that count as the skip, so
	/// the server returns the next three ratings by DateTime ascending; with 5 local ratings, it
	/// returns the 6th to 8th. If the count fails, the skip stays 0.
	/// </summary>
	public void GetRatings(string Creator, string LevelName){
		String tableName = "RATINGS";
		String column2Name = "DateTime";
		String columnName = "TableKey";
		String columnValue = Creator+"LevelName"+LevelName;
		Query q = QueryBuilder.Build (columnName, columnValue, Operator.EQUALS);
		StorageService storageService = App42API.BuildStorageService ();


		
		int numOfRevs = 0;
		
		String sqlQuery = "SELECT count(*) as MaxNumber FROM RATINGS WHERE "+
			"LEVELCREATOR = '"+SqlEscape(Creator)+"' and  LevelNAME = '"+SqlEscape(LevelName)+"' ";
		
		try{
			DataTable ResultTable = sqlDB.ExecuteQuery (sqlQuery);
			if(ResultTable.Rows.Count>0){
				DataRow ResultRow = ResultTable.Rows[0];
				numOfRevs = Int32.Parse(ResultRow["MaxNumber"].ToString());
			}
			
		}catch(SqliteException){}
		
		
		storageService.FindDocsWithQueryPagingOrderBy (cons.dbName, tableName, q, 3, numOfRevs, column2Name, 
			OrderByType.ASCENDING, new GetRatingsCallBack ());


	}

	/// <summary>
	/// 7-day variant of GetTrendingLevelsStep1, using LastUpdatedRanking7Day.
	/// </summary>
	public void GetTrendingLevels7DaysStep1(){
		if (!isGetLevelsCallInProgress) {
			MessagePanelAuto.Message.text = "Please wait...";
			MessagePanelAuto.flashMessage (true);
			MessagePanelAuto.gameObject.SetActive (true);
			isGetLevelsCallInProgress = true;

			String tableName1 = "GLOBALVARIABLES";
			String columnName1 = "LastUpdatedRanking7Day";
			String columnValue1 = " ";
			Query q1 = QueryBuilder.Build (columnName1, columnValue1, Operator.GREATER_THAN);
			StorageService storageService1 = App42API.BuildStorageService ();
			storageService1.FindDocumentsByQuery (cons.dbName, tableName1, q1, new lastRefreshDateTime7Days ());
		}

	}


	/// <summary>
	/// Pages ten user levels by Rank7, skipping rank7Days documents.
	/// </summary>
	public void GetTrendingLevels7DaysStep2(){
		String tableName2 = "LEVELS";
		String column2Name2 = "Rank7";
		String columnName = "Type";
		String columnValue2 = "User";
		Query q3 = QueryBuilder.Build (columnName, columnValue2, Operator.EQUALS);
		StorageService storageService2 = App42API.BuildStorageService ();
		storageService2.FindDocsWithQueryPagingOrderBy (cons.dbName, tableName2, q3, 10, rank7Days, column2Name2,
			OrderByType.ASCENDING, new GetLevelsCallBack7Days ());

	}


	/// <summary>
	/// Fetches ten levels where Type is User and Creator matches, ordered by UserLevelNumber,
	/// skipping lastUserLevel documents.
	/// </summary>
	public void GetLevelsByUserProfile(string Creator){
		string columnName1 = "Creator";
		string tableName2 = "LEVELS";
		string columnName3 = "UserLevelNumber";
		var columnName4 = "Type";
		var columnValue4 = "User";
		Query q2 = QueryBuilder.Build (columnName4, columnValue4, Operator.EQUALS);
		Query q1 = QueryBuilder.Build (columnName1, Creator, Operator.EQUALS);
		Query q3 = QueryBuilder.CompoundOperator (q2, Operator.AND, q1);
		StorageService storageService2 = App42API.BuildStorageService ();
		storageService2.FindDocsWithQueryPagingOrderBy(cons.dbName, tableName2, q3, 10, lastUserLevel, 
			columnName3, OrderByType.ASCENDING, new GetLevelsByUser());

	}

	/// <summary>
	/// 1-day variant of GetTrendingLevelsStep1, using LastUpdatedRanking1Day.
	/// </summary>
	public void GetTrendingLevels1DayStep1(){
		if (!isGetLevelsCallInProgress) {
			MessagePanelAuto.Message.text = "Please wait...";
			MessagePanelAuto.flashMessage (true);
			MessagePanelAuto.gameObject.SetActive (true);
			isGetLevelsCallInProgress = true;

			String tableName1 = "GLOBALVARIABLES";
			String columnName1 = "LastUpdatedRanking1Day";
			String columnValue1 = " ";
			Query q1 = QueryBuilder.Build (columnName1, columnValue1, Operator.GREATER_THAN);
			StorageService storageService1 = App42API.BuildStorageService ();
			storageService1.FindDocumentsByQuery (cons.dbName, tableName1, q1, new lastRefreshDateTime1Day ());
		}

	}

	/// <summary>
	/// Pages ten user levels by Rank1, skipping rank1Day documents.
	/// </summary>
	public void GetTrendingLevels1DayStep2(){
		String tableName2 = "LEVELS";
		String column2Name2 = "Rank1";
		string columnName = "Type";
		String columnValue2 = "User";
		Query q3 = QueryBuilder.Build (columnName, columnValue2, Operator.EQUALS);
		StorageService storageService2 = App42API.BuildStorageService ();
		storageService2.FindDocsWithQueryPagingOrderBy (cons.dbName, tableName2, q3, 10, rank1Day, column2Name2,
			OrderByType.ASCENDING, new GetLevelsCall1DayBack ());
		
	}


		/// <summary>
		/// Waits one frame, renders deathCam into its target texture and saves it as a PNG under
		/// persistentDataPath, named with the creator + LevelName + name key. deathCam's Camera
		/// must have a targetTexture, or renderTexture is null.
		/// </summary>
		IEnumerator CaptureScreenShot(string creator, string levelName){
			yield return null;
			
			string fileName = creator + "LevelName" + levelName + ".png";
			deathCam.SetActive(true);
			deathCam.GetComponent<Camera>().Render();
			RenderTexture renderTexture = deathCam.GetComponent<Camera>().targetTexture;
			// ReadPixels reads from the active RenderTexture, so it is set first and cleared
			// afterwards.
			RenderTexture.active = renderTexture;
			Texture2D screenShotTex = new Texture2D(renderTexture.width, renderTexture.height);
			screenShotTex.ReadPixels(new Rect(0,0,renderTexture.width,renderTexture.height), 0,0);
			screenShotTex.Apply();
		
			byte[] dataToSave = screenShotTex.EncodeToPNG();
			string filePath = Application.persistentDataPath +"/"+ fileName;
			File.WriteAllBytes(filePath, dataToSave);
			
			RenderTexture.active = null;
			
			deathCam.SetActive(false);
	}



	/// <summary>
	/// Uses sp, built in Start, and the stored Facebook token; the friends list arrives in the
	/// friendsList callback.
	/// </summary>
	public void getFriendsList(){
		SocialService socialServiceObject = sp.BuildSocialService();
		socialServiceObject.GetFacebookFriendsFromAccessToken(PlayerData.GetInstance().FbAccessToken, new friendsList());
	}

	/// <summary>
	/// Each row overwrites the text, so the panel ends on the last friend's name followed directly
	/// by their ID, or on No Friends if the table is empty.
	/// </summary>
	public void OnDisplayFriends(){

		String Query = "SELECT * FROM Friends";
		DataTable ResultTable = sqlDB.ExecuteQuery(Query);
		MessagePanelManual.Message.text = "No Friends";
		foreach(DataRow ResultRow in ResultTable.Rows){

			string str1 = ResultRow["FriendName"].ToString();
			string str2 = ResultRow["FriendID"].ToString();
			MessagePanelManual.Message.text  = str1+str2;
		}

		MessagePanelManual.gameObject.SetActive (true);

	}


	/// <summary>
	/// Looks up a USERS document by UserCreatorID; getSuggestedUserProfileInfo differs only in its
	/// callback.
	/// </summary>
	public void getUserProfileInfo(string creator){
		string tableName1 = "USERS";
		string columnName1 = "UserCreatorID";
		Query q1 = QueryBuilder.Build (columnName1, creator, Operator.EQUALS);
		StorageService storageService1 = App42API.BuildStorageService ();
		storageService1.FindDocumentsByQuery (cons.dbName, tableName1, q1, new GetUserInfoCallBack ());
	}

	public void getSuggestedUserProfileInfo(string creator){
		string tableName1 = "USERS";
		string columnName1 = "UserCreatorID";
		Query q1 = QueryBuilder.Build (columnName1, creator, Operator.EQUALS);
		StorageService storageService1 = App42API.BuildStorageService ();
		storageService1.FindDocumentsByQuery (cons.dbName, tableName1, q1, new GetSuggestedUserInfoCallBack ());
	}

	}
