/*
 * Keeps the player's state in memory as one lazily created object that every caller of GetInstance
 * shares. Each field is reached through a plain get/set property with no checks and no saving of
 * its own, so values last only until the process ends. Screens use it to carry state across scene
 * loads; for example, MenuController checks LastLevelPage to decide which panel to open.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerData
{


    #region Singleton
    private static PlayerData instance = null;
    /// <summary>
    /// Creates the object on the first call. Later calls return that same object, so every value
    /// below is global to the process.
    /// </summary>
    public static PlayerData GetInstance()
    {
        if (instance == null)
        {
            instance = new PlayerData();
        }
        return instance;
    }
    #endregion


    /// <summary>
    /// Like every int field here, this starts at 0 until something assigns it.
    /// </summary>
    private int brainCellsVersion;
    private string lastLevelPage;
    private string lastLevelSubPage;
    private string lastLevelName;
    private string lastLevelCreator;
    private string lastLevelDisplayName;
    /// <summary>
    /// The refresh dates are plain strings with no format or parsing applied here, so whoever
    /// writes them and whoever reads them must agree on the format.
    /// </summary>
    private string lastRefreshDate;
    private string lastRefreshDate7Days;
    private string lastRefreshDate1Day;
    private int lastUserLevelNumber;
    /// <summary>
    /// Until set, the Color32 default has every component at zero, which is transparent black.
    /// </summary>
    private Color32 lastBGColor;
    /// <summary>
    /// Starts true, so ads are allowed until a caller clears the flag.
    /// </summary>
    private bool canShowAds=true;
    private bool hasRatedGame;
    private bool hasPlayedBasicTutorials;
    private bool hasPlayedInviteTutorial;
    /// <summary>
    /// The session, game and ad counters restart at zero in each process, because nothing here
    /// loads saved values.
    /// </summary>
    private int sessionCount;
    private int sessionCountForAppRating;
    private int gameCount;
    private int sessionCountForAD;
    private int showAdCount;
    private bool canShowADOnRevive;
    private bool canShowAllLevels;
    private int levelNumberPlayed;
    private bool editorTutorialPlayed;
    private bool tutorialPlayed;
    /// <summary>
    /// Starts true, unlike the other bool flags before it, which start false.
    /// </summary>
    private bool showPlayed = true;
    private int removeLineTip;
    /// <summary>
    /// Stays null until a caller assigns a list, so readers must check before iterating.
    /// </summary>
    private List<LeaderBoardPlayer> leaderBoardPlayers;

    /// <summary>
    /// These strings start empty rather than null, while the lastLevel and refresh strings above
    /// start null.
    /// </summary>
    private string loggedInUser = string.Empty;
    private string fbID = string.Empty;
    private string fbAccessToken = string.Empty;
    private string userProfilePicURL = string.Empty;
    private string userFirstName = string.Empty;
    /// <summary>
    /// Sound and music both start switched on.
    /// </summary>
    private bool isSoundOn = true;
    private bool isMusicOn = true;



    // READ, WRITE Properties
    public int BrainCellsVersion{
        get { return brainCellsVersion;}
        set {brainCellsVersion=value;}
    }

    // READ, WRITE Properties
    public Color32 LastBGColor
    {
        get { return lastBGColor;}
        set { lastBGColor=value;}
    }

    public int LevelNumberPlayed{
        get { return levelNumberPlayed; }
        set { levelNumberPlayed = value; }
    }

    public bool ShowPlayed
    {
        get { return showPlayed; }
        set { showPlayed = value; }
    }

    public bool CanShowAllLevels{
        get { return canShowAllLevels; }
        set { canShowAllLevels = value; }
    }

    public bool EditorTutorialPlayed{
        get{ return editorTutorialPlayed; }
        set{ editorTutorialPlayed = value; }
    }

    public bool TutorialPlayed{
        get { return tutorialPlayed; }
        set { tutorialPlayed = value; }
    }

    public int LastUserLevelNumber{
        get{ return lastUserLevelNumber; }
        set{ lastUserLevelNumber = value; }
    }

    public int RemoveLineTip{
        get{ return removeLineTip; }
        set{ removeLineTip = value; }
    }

    // READ, WRITE Properties
    public string LastRefreshDate1Day{
        get{ return lastRefreshDate1Day; }
        set{ lastRefreshDate1Day = value; }
    }

    //Read, Write Propeties
    public string LastRefreshDate7Days{
        get{ return lastRefreshDate7Days; }
        set{ lastRefreshDate7Days = value; }
    }

    // READ, WRITE Properties
    public string LastLevelPage{
        // When this is null or empty, MenuController opens the main menu instead of the levels
        // panel on later scene starts.
        get{ return lastLevelPage; }
        set{ lastLevelPage = value; }
    }

    // READ, WRITE Properties
    public string LastLevelSubPage
    {
        get { return lastLevelSubPage; }
        set { lastLevelSubPage = value; }
    }

    // READ, WRITE Properties
    public string LastLevelName
    {
        get { return lastLevelName; }
        set { lastLevelName = value; }
    }

    // READ, WRITE Properties
    public string LastLevelCreator
    {
        get { return lastLevelCreator; }
        set { lastLevelCreator = value; }
    }

    // READ, WRITE Properties
    public string LastLevelDisplayName
    {
        get { return lastLevelDisplayName; }
        set { lastLevelDisplayName = value; }
    }

    //READ, WRITE Properties
    public string LastRefreshDate
    {
        get { return lastRefreshDate; }
        set { lastRefreshDate = value; }
    }

    // READ, WRITE Properties
    public bool HasRatedGame
    {
        get { return hasRatedGame; }
        set { hasRatedGame = value; }
    }

    // READ, WRITE Properties
    public bool HasPlayedBasicTutorials
    {
        get { return hasPlayedBasicTutorials; }
        set { hasPlayedBasicTutorials = value; }
    }

    // READ, WRITE Properties
    public bool HasPlayedInviteTutorial
    {
        get { return hasPlayedInviteTutorial; }
        set { hasPlayedInviteTutorial = value; }
    }

    public bool CanShowAds
    {
        get { return canShowAds; }
        set { canShowAds = value; }
    }

    // READ, WRITE Properties
    public string UserProfilePicURL
    {
        get { return userProfilePicURL; }
        set { userProfilePicURL = value; }
    }

    // READ, WRITE Properties
    public string UserFirstName
    {
        get { return userFirstName; }
        set { userFirstName = value; }
    }

    // READ, WRITE Properties
    public int SessionCount
    {
        get { return sessionCount; }
        set { sessionCount = value; }
    }

    // READ, WRITE Properties
    public int SessionCountForAppRating
    {
        get { return sessionCountForAppRating; }
        set { sessionCountForAppRating = value; }
    }

    // READ, WRITE Properties
    public bool CanShowADOnRevive
    {
        get { return canShowADOnRevive; }
        set { canShowADOnRevive = value; }
    }

    // READ, WRITE Properties
    public string LoggedInUser
    {
        get { return loggedInUser; }
        set { loggedInUser = value; }
    }

    // READ, WRITE Properties
    public string FbID
    {
        get { return fbID; }
        set { fbID = value; }
    }

    // READ, WRITE Properties
    public string FbAccessToken
    {
        get { return fbAccessToken; }
        set { fbAccessToken = value; }
    }

    // READ, WRITE Properties
    public bool IsSoundOn
    {
        get { return isSoundOn; }
        set { isSoundOn = value; }
    }

    // READ, WRITE Properties
    public bool IsMusicOn
    {
        get { return isMusicOn; }
        set { isMusicOn = value; }
    }

    // READ, WRITE Properties
    public int GameCount
    {
        get { return gameCount; }
        set { gameCount = value; }
    }

    // READ, WRITE Properties
    public int SessionCountForAD
    {
        get { return sessionCountForAD; }
        set { sessionCountForAD = value; }
    }

    // READ, WRITE Properties
    public int ShowAdCount
    {
        get { return showAdCount; }
        set { showAdCount = value; }
    }

    public List<LeaderBoardPlayer> LeaderBoardPlayers{
        // Stores the caller's list reference, not a copy, so later changes the caller makes to
        // that list are visible here.
        get{ return leaderBoardPlayers; }
        set{ leaderBoardPlayers = value; }
    }
}
