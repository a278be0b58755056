/*
 * Runs the splash screen with two coroutines started together. One plays the logo sound and
 * animation. The other loads saved progress and then either builds the local SQLite database from
 * the bundled JSON level file or, when the database file already exists, adds any missing standard
 * levels once per data version. The two coroutines share only canLoadNextScene: the logo coroutine
 * waits out the clip, then polls that flag before LoadNextScene picks the join or main menu scene.
 * Failures are written to DebugText or ExceptionText, and the version saved through PlayerData
 * decides whether the update pass runs on a later launch.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SplashAndLoading : MonoBehaviour
{
    /// <summary>
    /// Opened in PopulateStandardLevels before either JSON reader runs; both readers use it without
    /// checking for null.
    /// </summary>
    SqliteDatabase sqlDB;
    /// <summary>
    /// DebugText reports build or update failures that stop loading; ExceptionText reports single
    /// insert failures, which let loading go on.
    /// </summary>
    public Text DebugText, ExceptionText;
    /// <summary>
    /// JSON source for the standard levels: a LEVELS array whose entries hold the level fields and
    /// an Objects array of placed objects with position, X/Y/Z/W rotation and scale.
    /// </summary>
    [SerializeField]
    TextAsset textFile; //Set from Editor!
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private Slider loadingProgressBar; //Set from Editor!
    [SerializeField]
    private SoundManager soundManager;
    [SerializeField]
    private Animator animator;
    /// <summary>
    /// Set only by PopulateStandardLevels after a successful build or version check; LoadCutScene
    /// polls it.
    /// </summary>
    private bool canLoadNextScene = false;
    /// <summary>
    /// Set when any level's insert throws during a fresh build, which keeps version 1 from being
    /// recorded.
    /// </summary>
    private bool levelInsertFailed = false;

    /// <summary>
    /// PopulateStandardLevels runs up to its first yield, loading saved progress, before
    /// LoadCutScene starts; the bar and its text stay hidden unless a fresh database is built.
    /// </summary>
    void Start()
    {
        loadingProgressBar.gameObject.SetActive(false);
        loadingText.gameObject.SetActive(false);
        StartCoroutine(PopulateStandardLevels());
        StartCoroutine(LoadCutScene());
        loadingProgressBar.value = 0;
    }
    /// <summary>
    /// Plays the logo sound and animation, waits the clip's length, then checks every 0.3 seconds
    /// until the database work has succeeded.
    /// </summary>
    IEnumerator LoadCutScene()
    {
        yield return null;
        AudioClip clip = soundManager.GetAudioClipByName("Company");
        soundManager.PlaySound(clip, 1);
        animator.Play("CompanyLogo");
        // The scene cannot change before the logo sound ends, even if the database is ready
        // sooner; when it is ready first, the loop below exits on its first check.
        yield return new WaitForSeconds(clip.length);
        // If database creation or update fails, canLoadNextScene is never set and this loop keeps
        // polling, so the splash screen stays up and shows the error text.
        while (!canLoadNextScene)
        {
            yield return new WaitForSeconds(.3f);
        }
        LoadNextScene();
    }
    IEnumerator PopulateStandardLevels()
    {
        // Loads saved progress before the version check reads BrainCellsVersion and before
        // LoadNextScene reads LoggedInUser.
        SaveData.LoadProgress();
        // After this yield the coroutine never yields again, so all table creation and level
        // inserts finish within one frame.
        yield return null;
        string pathDB = Path.Combine(Application.persistentDataPath, "config.db");
        // A missing file means a first run: create every table and insert all levels. Otherwise
        // only the version check runs.
        if (!File.Exists(pathDB))
        {
            loadingProgressBar.gameObject.SetActive(true);
            loadingText.gameObject.SetActive(true);
            // Three nested try blocks report how far the build got; any of their catches leaves
            // canLoadNextScene false, so the splash screen never advances.
            try
            {
                sqlDB = new SqliteDatabase("config.db");
                
                try
                {
                    // Name and Creator together form the primary key, so if two JSON levels share
                    // that pair, the second insert throws and is caught per level.
                    string query = "CREATE TABLE LEVELS (Name TEXT ,Creator TEXT NOT NULL, DisplayName TEXT, Played TEXT, Difficulty REAL, Likes INT, NumberOfPlays INT,  NumberOfPlays7 INT,  NumberOfPlays1 INT,  Ratings REAL,  Ratings7 REAL, Ratings1 REAL, Type TEXT, Status TEXT , Rank1 INT , Rank7 INT ,RankAll INT , DateTime TEXT , UserLevelNumber INT, PRIMARY KEY (Name, Creator));";
                    // The bar shows 10 while the tables are created and is reset to 0 before each
                    // inserted level adds 4.
                    loadingProgressBar.value = 10;
                    sqlDB.ExecuteNonQuery(query);
                    try
                    {
                        query = "CREATE TABLE LEVEL_DETAILS(Name TEXT NOT NULL,Creator TEXT NOT NULL, Object_Name TEXT NOT NULL , Object_Type TEXT, PositionX REAL, PositionY REAL,PositionZ REAL, RotationX REAL, RotationY REAL, RotationZ REAL , RotationW REAL ,  ScaleX REAL, ScaleY REAL, ScaleZ REAL );";

                        sqlDB.ExecuteNonQuery(query);
                        query = "CREATE TABLE FRIENDS (FriendName TEXT , FriendID TEXT, FriendPic TEXT)";
                        sqlDB.ExecuteNonQuery(query);
                        query = "CREATE TABLE FOLLOWING (FollowingName TEXT , FollowingID TEXT, FollowingPic TEXT)";
                        sqlDB.ExecuteNonQuery(query);
                        query = "CREATE TABLE RATINGS (LevelCreator TEXT , LevelName TEXT, Player TEXT, Rating INT, LIKE TEXT, Comment TEXT)";
                        sqlDB.ExecuteNonQuery(query);
                        query = "CREATE TABLE USERINFO (UserDisplayName TEXT , UserCreatorID TEXT, UserProfilePic TEXT, NumberOfFollowers INT , NumberOfLevels INT , SuggestedFollower TEXT)";
                        sqlDB.ExecuteNonQuery(query);

                        loadingProgressBar.value = 0;
                        // A parse failure in a level's own fields is not caught per level; it
                        // lands in the catch below and ends the build with the DETAILS message.
                        ReadJSONAndPopulateStandardLevels();
                        // Recording version 1 after a fresh build stops
                        // checkCurrentVersionIsUpToDate from rerunning the update on the next
                        // launch; after a failed level insert the update runs again to add it.
                        if (!levelInsertFailed)
                        {
                            PlayerData.GetInstance().BrainCellsVersion = 1;
                        }
                        SaveData.SaveProgress();
                        // Only this assignment and the one after the version check let
                        // LoadCutScene move on.
                        canLoadNextScene = true;
                    }
                    catch (Exception e)
                    {
                        DebugText.text = "Cant Create DETAILS Table.. Loading Cancelled" + e.Message;
                    }

                }
                catch (Exception e)
                {
                    // Reached when the LEVELS table itself cannot be created; only the raw message
                    // is shown.
                    DebugText.text = e.Message;
                }
            }
            catch (Exception e)
            {
                DebugText.text = "Cant Create DB.. Loading Cancelled" + e.Message;
            }
        }
        else
        {
            // An existing database is reused as it is; any exception from the version check,
            // including a JSON parse failure, leaves the version unsaved and the splash screen
            // waiting.
            try
            {
                sqlDB = new SqliteDatabase("config.db");
                checkCurrentVersionIsUpToDate();
                canLoadNextScene = true;
            }
            catch (Exception e)
            {
                DebugText.text = "Cant Update DB.. Loading Cancelled" + e.Message;
            }
        }
    }
    /// <summary>
    /// Any stored version other than 1 triggers ReadJSONAndUpdateStandardLevels, then records 1 and
    /// saves. Insert failures inside the update only reach ExceptionText, so 1 is recorded even
    /// when some levels were not added.
    /// </summary>
    private void checkCurrentVersionIsUpToDate()
    {
        //for Updating DBVersion 1
        if (PlayerData.GetInstance().BrainCellsVersion != 1)
        {
            ReadJSONAndUpdateStandardLevels();
            // Reached only if the update returned without throwing.
            PlayerData.GetInstance().BrainCellsVersion = 1;
            SaveData.SaveProgress();
        }
    }
    /// <summary>
    /// Doubles single quotes so the text stays inside its SQL literal, e.g. it's becomes it''s.
    /// Null stays null, which string concatenation turns into an empty literal ''.
    /// </summary>
    private static string SqlEscape(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }
    /// <summary>
    /// Inserts every level from textFile into LEVELS and its objects into LEVEL_DETAILS. Each level
    /// has its own try, so a failed level sets levelInsertFailed and the loop goes on to the next.
    /// </summary>
    void ReadJSONAndPopulateStandardLevels()
    {
        JsonData myObject = JsonMapper.ToObject(textFile.text);
        for (int i = 0; i < myObject["LEVELS"].Count; i++)
        {
            // With 25 levels the bar climbs from the 0 set by the caller to 100.
            loadingProgressBar.value += 4;
            string Name = myObject["LEVELS"][i]["Name"].ToString();
            string Creator = myObject["LEVELS"][i]["Creator"].ToString();
            string DisplayName = myObject["LEVELS"][i]["DisplayName"].ToString();
            string Played = myObject["LEVELS"][i]["Played"].ToString();
            // Parsing uses the current culture, the one LitJson's ToString writes numbers in.
            // Floats concatenated into SQL below use the invariant culture, so a comma decimal
            // separator cannot split one value into two SQL values.
            Single Difficulty = Single.Parse(myObject["LEVELS"][i]["Difficulty"].ToString());
            int Likes = int.Parse(myObject["LEVELS"][i]["Likes"].ToString());
            int NumberOfPlays = int.Parse(myObject["LEVELS"][i]["NumberOfPlays"].ToString());
            int NumberOfPlays7 = int.Parse(myObject["LEVELS"][i]["NumberOfPlays7"].ToString());
            int NumberOfPlays1 = int.Parse(myObject["LEVELS"][i]["NumberOfPlays1"].ToString());
            Single Ratings = Single.Parse(myObject["LEVELS"][i]["Ratings"].ToString());
            Single Ratings7 = Single.Parse(myObject["LEVELS"][i]["Ratings7"].ToString());
            Single Ratings1 = Single.Parse(myObject["LEVELS"][i]["Ratings1"].ToString());
            string Type = myObject["LEVELS"][i]["Type"].ToString();
            string Status = myObject["LEVELS"][i]["Status"].ToString();
            int Rank1 = int.Parse(myObject["LEVELS"][i]["Rank1"].ToString());
            int Rank7 = int.Parse(myObject["LEVELS"][i]["Rank7"].ToString());
            int RankAll = int.Parse(myObject["LEVELS"][i]["RankAll"].ToString());

            System.DateTime myDateTime = System.DateTime.Now;
            System.DateTime universalNow = myDateTime.ToUniversalTime();
            // UTC timestamp as 14 digits: a four-digit year, then month, day, hour, minute and
            // second at two digits each, so 9:05:03 ends in 090503. It is recomputed per level, so
            // levels inserted across a second boundary get different values.
            string DateTime = "" + universalNow.Year.ToString("D4")
            + universalNow.Month.ToString("D2")
            + universalNow.Day.ToString("D2")
            + universalNow.Hour.ToString("D2")
            + universalNow.Minute.ToString("D2")
            + universalNow.Second.ToString("D2");
            try
            {
                string query;
                // Values follow the LEVELS column order, and the trailing 0 fills UserLevelNumber.
                // Text is quoted and escaped; numbers are written bare.
                query = "INSERT INTO LEVELS VALUES('" + SqlEscape(Name) + "','" + SqlEscape(Creator) + "','" + SqlEscape(DisplayName) + "','" + SqlEscape(Played) + "'," + Difficulty.ToString(CultureInfo.InvariantCulture) + "," + Likes
                    + "," + NumberOfPlays + "," + NumberOfPlays7 + "," + NumberOfPlays1 + "," + Ratings.ToString(CultureInfo.InvariantCulture) + "," + Ratings7.ToString(CultureInfo.InvariantCulture) + "," + Ratings1.ToString(CultureInfo.InvariantCulture) + ",'" + SqlEscape(Type) + "','" + SqlEscape(Status) + "',"
                    + Rank1 + "," + Rank7 + "," + RankAll + ",'" + DateTime + "', 0);";

                sqlDB.ExecuteNonQuery(query);

                // Each object becomes one LEVEL_DETAILS row tied to its level by the same Name and
                // Creator.
                for (int j = 0; j < myObject["LEVELS"][i]["Objects"].Count; j++)
                {
                    string ObjectName = myObject["LEVELS"][i]["Objects"][j]["ObjectName"].ToString();
                    string ObjectType = myObject["LEVELS"][i]["Objects"][j]["ObjectType"].ToString();
                    Single PositionX = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["PositionX"].ToString());
                    Single PositionY = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["PositionY"].ToString());
                    Single PositionZ = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["PositionZ"].ToString());
                    Single RotationX = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["RotationX"].ToString());
                    Single RotationY = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["RotationY"].ToString());
                    Single RotationZ = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["RotationZ"].ToString());
                    Single RotationW = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["RotationW"].ToString());
                    Single ScaleX = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["ScaleX"].ToString());
                    Single ScaleY = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["ScaleY"].ToString());
                    Single ScaleZ = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["ScaleZ"].ToString());
                    query = "INSERT INTO LEVEL_DETAILS VALUES('" + SqlEscape(Name) + "','" + SqlEscape(Creator) + "','" + SqlEscape(ObjectName) + "','" + SqlEscape(ObjectType) + "'," + PositionX.ToString(CultureInfo.InvariantCulture) + "," + PositionY.ToString(CultureInfo.InvariantCulture) + "," + PositionZ.ToString(CultureInfo.InvariantCulture) + "," + RotationX.ToString(CultureInfo.InvariantCulture) + "," + RotationY.ToString(CultureInfo.InvariantCulture) + "," + RotationZ.ToString(CultureInfo.InvariantCulture) + "," + RotationW.ToString(CultureInfo.InvariantCulture) + "," + ScaleX.ToString(CultureInfo.InvariantCulture) + "," + ScaleY.ToString(CultureInfo.InvariantCulture) + "," + ScaleZ.ToString(CultureInfo.InvariantCulture) + ");";
                    sqlDB.ExecuteNonQuery(query);
                }
            }
            catch (Exception exc)
            {
                // Each failure overwrites ExceptionText, so only the last message stays visible.
                ExceptionText.text = exc.Message;
                levelInsertFailed = true;
            }
            
        }
    }
    /// <summary>
    /// Adds standard levels from textFile that the existing database lacks; called from
    /// checkCurrentVersionIsUpToDate.
    /// </summary>
    void ReadJSONAndUpdateStandardLevels()
    {
        JsonData myObject = JsonMapper.ToObject(textFile.text);
        for (int i = 0; i < myObject["LEVELS"].Count; i++)
        {
            loadingProgressBar.value += 4;
            string Name = myObject["LEVELS"][i]["Name"].ToString();
            string Creator = myObject["LEVELS"][i]["Creator"].ToString();
            string DisplayName = myObject["LEVELS"][i]["DisplayName"].ToString();
            string query;
            // The check matches Name and Type 'Standard' only. A level whose Name is stored under
            // another Type is inserted again, and that insert fails on the primary key only if its
            // Creator matches too.
            query = "SELECT Name FROM LEVELS WHERE Name = '" + SqlEscape(Name) + "' and Type = 'Standard';";
            DataTable dataTable = sqlDB.ExecuteQuery(query);
            // Levels already present are skipped entirely, and their stored fields and objects are
            // left unchanged.
            if (dataTable.Rows.Count != 0)
            {
                //Level already Exists do nothing
            }
            else
            {
                string Played = myObject["LEVELS"][i]["Played"].ToString();
                // These parses sit outside the try, so a failure leaves this method and reaches
                // the catch in PopulateStandardLevels before the version is saved.
                Single Difficulty = Single.Parse(myObject["LEVELS"][i]["Difficulty"].ToString());
                int Likes = int.Parse(myObject["LEVELS"][i]["Likes"].ToString());
                int NumberOfPlays = int.Parse(myObject["LEVELS"][i]["NumberOfPlays"].ToString());
                int NumberOfPlays7 = int.Parse(myObject["LEVELS"][i]["NumberOfPlays7"].ToString());
                int NumberOfPlays1 = int.Parse(myObject["LEVELS"][i]["NumberOfPlays1"].ToString());
                Single Ratings = Single.Parse(myObject["LEVELS"][i]["Ratings"].ToString());
                Single Ratings7 = Single.Parse(myObject["LEVELS"][i]["Ratings7"].ToString());
                Single Ratings1 = Single.Parse(myObject["LEVELS"][i]["Ratings1"].ToString());
                string Type = myObject["LEVELS"][i]["Type"].ToString();
                string Status = myObject["LEVELS"][i]["Status"].ToString();
                int Rank1 = int.Parse(myObject["LEVELS"][i]["Rank1"].ToString());
                int Rank7 = int.Parse(myObject["LEVELS"][i]["Rank7"].ToString());
                int RankAll = int.Parse(myObject["LEVELS"][i]["RankAll"].ToString());

                System.DateTime myDateTime = System.DateTime.Now;
                System.DateTime universalNow = myDateTime.ToUniversalTime();
                string DateTime = "" + universalNow.Year.ToString("D4")
                + universalNow.Month.ToString("D2")
                + universalNow.Day.ToString("D2")
                + universalNow.Hour.ToString("D2")
                + universalNow.Minute.ToString("D2")
                + universalNow.Second.ToString("D2");
                try
                {
                    query = "INSERT INTO LEVELS VALUES('" + SqlEscape(Name) + "','" + SqlEscape(Creator) + "','" + SqlEscape(DisplayName) + "','" + SqlEscape(Played) + "'," + Difficulty.ToString(CultureInfo.InvariantCulture) + "," + Likes
                        + "," + NumberOfPlays + "," + NumberOfPlays7 + "," + NumberOfPlays1 + "," + Ratings.ToString(CultureInfo.InvariantCulture) + "," + Ratings7.ToString(CultureInfo.InvariantCulture) + "," + Ratings1.ToString(CultureInfo.InvariantCulture) + ",'" + SqlEscape(Type) + "','" + SqlEscape(Status) + "',"
                        + Rank1 + "," + Rank7 + "," + RankAll + ",'" + DateTime + "', 0);";

                    sqlDB.ExecuteNonQuery(query);

                    for (int j = 0; j < myObject["LEVELS"][i]["Objects"].Count; j++)
                    {
                        string ObjectName = myObject["LEVELS"][i]["Objects"][j]["ObjectName"].ToString();
                        string ObjectType = myObject["LEVELS"][i]["Objects"][j]["ObjectType"].ToString();
                        Single PositionX = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["PositionX"].ToString());
                        Single PositionY = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["PositionY"].ToString());
                        Single PositionZ = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["PositionZ"].ToString());
                        Single RotationX = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["RotationX"].ToString());
                        Single RotationY = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["RotationY"].ToString());
                        Single RotationZ = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["RotationZ"].ToString());
                        Single RotationW = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["RotationW"].ToString());
                        Single ScaleX = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["ScaleX"].ToString());
                        Single ScaleY = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["ScaleY"].ToString());
                        Single ScaleZ = Single.Parse(myObject["LEVELS"][i]["Objects"][j]["ScaleZ"].ToString());
                        query = "INSERT INTO LEVEL_DETAILS VALUES('" + SqlEscape(Name) + "','" + SqlEscape(Creator) + "','" + SqlEscape(ObjectName) + "','" + SqlEscape(ObjectType) + "'," + PositionX.ToString(CultureInfo.InvariantCulture) + "," + PositionY.ToString(CultureInfo.InvariantCulture) + "," + PositionZ.ToString(CultureInfo.InvariantCulture) + "," + RotationX.ToString(CultureInfo.InvariantCulture) + "," + RotationY.ToString(CultureInfo.InvariantCulture) + "," + RotationZ.ToString(CultureInfo.InvariantCulture) + "," + RotationW.ToString(CultureInfo.InvariantCulture) + "," + ScaleX.ToString(CultureInfo.InvariantCulture) + "," + ScaleY.ToString(CultureInfo.InvariantCulture) + "," + ScaleZ.ToString(CultureInfo.InvariantCulture) + ");";
                        sqlDB.ExecuteNonQuery(query);
                    }
                }
                catch (Exception exc)
                {
                    // Unlike the build path, failures here do not set levelInsertFailed.
                    ExceptionText.text = exc.Message;
                }
            }
        }
    }
    void InsertData()
    {
        try
        {
            string query = "SELECT max(ID) as MaxID FROM LEVELS;";
            DataTable dataTable = sqlDB.ExecuteQuery(query);
            DataRow dataTableRow = dataTable.Rows[0];
            string Id = "0";
            if (dataTableRow["MaxID"] != null)
            {
                Id = dataTableRow["MaxID"].ToString();
            }
            int IdInt = 0;
            int.TryParse(Id, out IdInt);
            IdInt++;
            try
            {
                query = "INSERT INTO LEVELS VALUES(" + IdInt + ", 'LEVEL" + IdInt + "');";
                sqlDB.ExecuteNonQuery(query);
            }
            catch (Exception e)
            {
                ExceptionText.text = e.Message;
            }
        }
        catch (Exception e)
        {
            ExceptionText.text = e.Message;
        }
    }
    public void ShowData()
    {
        try
        {
            string query = "SELECT * FROM LEVELS";
            DataTable dataTable = sqlDB.ExecuteQuery(query);
            DebugText.text = string.Empty;
            foreach (DataRow dataTableRow in dataTable.Rows)
            {
            }
        }
        catch (Exception e)
        {
            ExceptionText.text = e.Message;
        }
    }
    private void LoadNextScene()
    {
        // Set to 100 however far the per-level counting reached.
        loadingProgressBar.value = 100.0f;
        // A null or empty logged-in user goes to JoinScene; any other value goes to MainMenu.
        if (PlayerData.GetInstance().LoggedInUser == null || PlayerData.GetInstance().LoggedInUser == string.Empty)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("JoinScene");
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        }
    }
}
