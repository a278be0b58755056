/*
 * Tests that drive the game through a scripted Host, one job per test and then the rules those
 * jobs rest on. Each test creates a Host and seeds it in one of three ways: store documents
 * through Put, local SQLite rows through Sql, or a planted progress.dat. It then runs a command
 * script through Run and asserts on the echoed output, the screens that Host.Shows splits out, the
 * database rows and the store documents. The data directory and store persist between Run calls on
 * one Host, so each further Run acts as a relaunch. The string helpers build script fragments, and
 * Names and Tiles read level lists back out of a screen dump. One test skips the Host, calls a
 * callback directly and listens on the singleton EventManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using System.Text.RegularExpressions;
using com.shephertz.app42.paas.sdk.csharp;
using Xunit;

/// <summary>
/// Jobs 1-9 of shared/JOBS.md played through the host (launch, sign-in, main menu, level lists,
/// creator page), then the rules they rest on.
/// </summary>
public class Jobs1To9Tests
{
	/// <summary>
	/// Opens the level list by calling the controller method directly. Most scripts start with it
	/// so that later clicks land on the level screen.
	/// </summary>
	const string Levels = "call LevelsDisplayController.OnShowLevels; ";
	/// <summary>
	/// Ends a drag, which fetches the next page, then prints the screen. The trending tests use it
	/// twice: the first drag grows the list from 10 to 12 names, and the second goes past the last
	/// page and leaves the list unchanged.
	/// </summary>
	const string Drag = "call LevelsDisplayController.OnEndDrag; show; ";
	/// <summary>
	/// Waits, then hits the target with the ball three times and waits for the result. It follows a
	/// level choice to finish that level, so that the level then lists as played.
	/// </summary>
	const string Play = "wait 1.2; hit Ball(Clone) Target(Clone); hit Ball(Clone) Target(Clone); hit Ball(Clone) Target(Clone); wait 3.5; ";

	static string SignIn(string name, string password)
	{
		// The same script serves sign-up and sign-in. A taken name with the wrong password gets
		// the error text instead of the main menu, and the closing wait lets the answer arrive
		// before the next command.
		return "type CreateProfileController.nameField " + name + "; type CreateProfileController.passwordField " + password + "; call CreateProfileController.OnCreateUser; wait 1; ";
	}

	static List<string> Names(string show)
	{
		// Takes the quoted text of each LevelName line in screen order, so 'LevelName text="U12"'
		// yields "U12".
		return Regex.Matches(show, "LevelName text=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
	}

	/// <summary>Level tiles as "name", then " label" of the LevelButton when it shows, then " locked" when the lock shows.</summary>
	static List<string> Tiles(string show)
	{
		// A tile string is built up over several lines, because the name, the button label and the
		// lock each appear on separate lines of the screen dump.
		List<string> tiles = new List<string>();
		// Set by a LevelButton line, so that only the next Text line is read as that button's
		// label and other Text lines are ignored.
		bool label = false;
		foreach (string line in show.Split('\n').Select(l => l.Trim()))
		{
			// Each LevelTemplate(Clone) line starts a new tile, and any line before the first tile
			// is skipped. The name is prepended so that it leads even when it appears after the
			// label. For example, the lines LevelTemplate(Clone), LevelName text="Windy",
			// LevelButton, Text text="Play" and Lock [button] give "Windy Play locked".
			if (line.StartsWith("LevelTemplate(Clone)")) tiles.Add(string.Empty);
			else if (tiles.Count == 0) continue;
			else if (line.StartsWith("LevelName text=")) tiles[^1] = line.Split('"')[1] + tiles[^1];
			else if (line.StartsWith("LevelButton")) label = true;
			else if (label && line.StartsWith("Text text=")) { tiles[^1] += " " + line.Split('"')[1]; label = false; }
			else if (line.StartsWith("Lock [button]")) tiles[^1] += " locked";
		}
		return tiles;
	}

	static string[] U(params int[] ranks)
	{
		// U(12, 11) gives { "U12", "U11" }. The D2 format pads to two digits to match the names
		// that SeedTrending stores.
		return ranks.Select(i => "U" + i.ToString("D2")).ToArray();
	}

	static void WriteProgress(Host h, object payload)
	{
		// File.Create truncates any existing save, so the payload fully replaces the progress file
		// that the next Run loads.
		using (FileStream f = File.Create(Path.Combine(h.Data, "progress.dat")))
			new BinaryFormatter().Serialize(f, payload);
	}

	/// <summary>A progress file from before the version field (version 0), signed in as user, with that Facebook id.</summary>
	static void WriteOldProgress(Host h, string user, string fbId = "")
	{
		// GameProgress is found by name in the assembly that holds SaveData. Passing true to
		// Activator lets it use a non-public constructor.
		Type type = typeof(SaveData).Assembly.GetType("GameProgress");
		object old = Activator.CreateInstance(type, true);
		// Only the user and id fields are set through reflection, and every other field keeps its
		// default.
		type.GetField("loggedInUser", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(old, user);
		type.GetField("fbID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(old, fbId);
		WriteProgress(h, old);
	}

	/// <summary>
	/// The store's ranking dates and twelve user levels U01..U12: RankAll i, Rank1 13-i, Rank7
	/// (i+5)%12+1 (U07 first), each with one Brain at (0.5, 1.5).
	/// </summary>
	static void SeedTrending(Host h)
	{
		// Gives all three tabs a ranking date, so each tab pages from the store. Without any
		// ranking date the tabs fall back to local rows, as
		// TrendingTabsGrowFromLocalRowsWhenTheStoreHasNoRankingDate shows.
		h.Put("GLOBALVARIABLES", "{\"LastUpdatedRankingALL\":\"20991231000000\",\"LastUpdatedRanking7Day\":\"20991231000000\",\"LastUpdatedRanking1Day\":\"20991231000000\"}");
		// Worked ranks: i=1 gives RankAll 1, Rank1 12 and Rank7 (1+5)%12+1 = 7. i=7 gives Rank7
		// 12%12+1 = 1. i=12 gives Rank1 1, so U12 leads the daily order.
		for (int i = 1; i <= 12; i++)
			h.Put("LEVELS", "{\"Name\":\"" + U(i)[0] + "\",\"Creator\":\"zed\",\"DisplayName\":\"Zed\",\"Played\":\"No\",\"Type\":\"User\",\"Status\":\"Complete\",\"Ratings\":3,\"Rank1\":" + (13 - i)
				+ ",\"Rank7\":" + ((i + 5) % 12 + 1) + ",\"RankAll\":" + i + ",\"UserLevelNumber\":" + i
				+ ",\"Objects\":[{\"ObjectName\":\"Brain\",\"ObjectType\":\"Brain\",\"PositionX\":0.5,\"PositionY\":1.5,\"RotationW\":1,\"ScaleX\":1,\"ScaleY\":1,\"ScaleZ\":1}]}");
	}

	// ---- one test per job ----

	[Fact]
	public void FirstLaunchBuildsTheDatabaseFromTheStandardLevelsAndSavesVersionOne()
	{
		using (Host h = new Host())
		{
			// An empty script is just a launch, and a first launch with no save lands on the
			// sign-in scene.
			Assert.Contains("[scene] JoinScene", h.Run(""));
			// Checks the exact set and creation order of the tables in sqlite_master.
			Assert.Equal(new[] { "LEVELS", "LEVEL_DETAILS", "FRIENDS", "FOLLOWING", "RATINGS", "USERINFO" },
				h.Rows("SELECT name FROM sqlite_master WHERE type = 'table'").Select(r => (string)r["name"]));
			Assert.Equal(7, h.Rows("SELECT * FROM LEVELS WHERE Type = 'Standard'").Count);
			// The Object_Name rows of one standard level are checked in stored order.
			Assert.Equal(new[] { "Brain", "Teleport_1_IN", "Teleport_1_OUT", "Target", "Line" },
				h.Rows("SELECT Object_Name FROM LEVEL_DETAILS WHERE Name = 'Tele - Pot'").Select(r => (string)r["Object_Name"]));
			// Version 1 is saved, so the next launch does not top the standard levels up.
			h.Sql("DELETE FROM LEVELS WHERE Name = 'Top Down'");
			// Relaunch. The row deleted just before this stays gone, which proves the top-up did
			// not run again.
			Assert.Contains("[scene] JoinScene", h.Run(""));
			Assert.Empty(h.Rows("SELECT * FROM LEVELS WHERE Name = 'Top Down'"));
		}
	}

	[Fact]
	public void LaterLaunchOfAnOlderSaveAddsTheMissingStandardLevelsOnceAndOpensMainMenu()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			// Removes one standard level with its details and marks another as played, to check
			// that the update restores the missing level without overwriting existing rows.
			h.Sql("DELETE FROM LEVELS WHERE Name = 'Top Down'; DELETE FROM LEVEL_DETAILS WHERE Name = 'Top Down'; UPDATE LEVELS SET Played = 'Yes' WHERE Name = 'Nu Bee'");
			// Replaces the new save with an old-format one for the same user, which makes this
			// launch run the database update.
			WriteOldProgress(h, "alice");
			Assert.Contains("[scene] MainMenu", h.Run(""));
			Assert.Equal(7, h.Rows("SELECT * FROM LEVELS WHERE Type = 'Standard'").Count);
			// Restores Top Down's three object rows along with its LEVELS row.
			Assert.Equal(3, h.Rows("SELECT * FROM LEVEL_DETAILS WHERE Name = 'Top Down'").Count);
			Assert.Equal("Yes", h.Rows("SELECT Played FROM LEVELS WHERE Name = 'Nu Bee'")[0]["Played"]);
			// The update saved version 1: it does not run again.
			h.Sql("DELETE FROM LEVELS WHERE Name = 'Top Down'");
			Assert.Contains("[scene] MainMenu", h.Run(""));
			Assert.Empty(h.Rows("SELECT * FROM LEVELS WHERE Name = 'Top Down'"));
		}
	}

	[Fact]
	public void ALaterLaunchWhoseUpdateFailsStaysOnTheSplashWithTheError()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			// With LEVELS dropped, the update on the old-format save cannot succeed.
			h.Sql("DROP TABLE LEVELS");
			WriteOldProgress(h, "alice");
			// The one-second wait lets the update attempt finish before the screen is printed.
			string output = h.Run("wait 1; show");
			Assert.Contains("DebugText text=\"Cant Update DB.. Loading Cancelled", output);
			Assert.DoesNotContain("[scene] MainMenu", output);
		}
	}

	[Fact]
	public void SignUpThenSignInToTheTakenNameNeedsItsPassword()
	{
		using (Host h = new Host())
		{
			h.SignUp("bob", "pw");
			Assert.Contains("\"userName\":\"bob\"", Assert.Single(h.Docs("users", "app42")));
			Assert.Contains("\"UserCreatorID\":\"bob\"", Assert.Single(h.Docs("USERS")));
			// Without a save, the next Run starts at the sign-in scene.
			File.Delete(Path.Combine(h.Data, "progress.dat"));
			// The output echoes each command after "> ", so splitting at "> show" separates the
			// failed attempt from the screen printed after it and the second sign-in.
			string[] parts = h.Run(SignIn("bob", "wrong") + "show; " + SignIn("bob", "pw")).Split("> show");
			Assert.DoesNotContain("[scene] MainMenu", parts[0]);
			Assert.Contains("UserNameError text=\"Username already Taken!\\n Or Password incorrect.\"", parts[1]);
			Assert.Contains("[scene] MainMenu", parts[1]);
			// The failed attempt created no second account.
			Assert.Single(h.Docs("users", "app42"));
		}
	}

	[Fact]
	public void FacebookSignInKeepsTheUserIdAndTokenAndOpensMainMenu()
	{
		using (Host h = new Host())
		{
			// One friend is seeded in the store the sign-in button reads friends from.
			h.Put("friends", "{\"Id\":\"555\",\"Name\":\"Fran\",\"Picture\":\"\",\"Installed\":true}", "facebook");
			Assert.Contains("[scene] MainMenu", h.Run("click FacebookButton; wait 1"));
			JsonElement profile = JsonDocument.Parse(Assert.Single(h.Docs("USERS"))).RootElement;
			Assert.Equal("FacebookPlayer", profile.GetProperty("UserDisplayName").GetString());
			string fbId = profile.GetProperty("UserCreatorID").GetString();
			// The saved id is numeric.
			Assert.Matches("^[0-9]+$", fbId);
			// After a restart the saved user opens MainMenu, the saved id keys the profile and the
			// saved token fetches the friends again.
			h.Sql("DELETE FROM FRIENDS; DELETE FROM USERINFO");
			Assert.Contains("[scene] MainMenu", h.Run(""));
			Assert.Single(h.Rows("SELECT * FROM USERINFO WHERE UserCreatorID = '" + fbId + "'"));
			Assert.Equal("Fran", Assert.Single(h.Rows("SELECT FriendName FROM FRIENDS"))["FriendName"]);
		}
	}

	[Fact]
	public void MainMenuShowsFollowersAndTheSoundSettingIsKept()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			string doc = Directory.GetFiles(Path.Combine(h.Store, "YOUR_APP42_DB_NAME", "USERS"))[0];
			// Raises the store profile's follower count from 0 to 7.
			File.WriteAllText(doc, File.ReadAllText(doc).Replace("\"NumberOfFollowers\":0", "\"NumberOfFollowers\":7"));
			// The menu shows the count kept in USERINFO; the store's answer is kept for the next opening.
			h.Run("wait 0.2");
			// Four screens in order: main menu, settings, settings after the toggle, and the menu
			// after going back.
			List<string> shows = Host.Shows(h.Run("show; click SettingButton; show; click SoundButton; show; click BackButton; show"));
			Assert.Contains("FollowerCount text=\"7\"", shows[0]);
			Assert.Contains("SoundButton sprite=SoundOn", shows[1]);
			Assert.DoesNotContain("MainMenuPanel", shows[1]);
			Assert.Contains("SoundButton sprite=SoundOff", shows[2]);
			Assert.Contains("SoundManager1 audio=stopped", shows[2]);
			Assert.Contains("MainMenuPanel", shows[3]);
			// Kept: after a restart music and button sounds stay off until the button turns them on.
			string output = h.Run("click SettingButton; show; click SoundButton; show");
			shows = Host.Shows(output);
			Assert.Contains("SoundButton sprite=SoundOff", shows[0]);
			Assert.Contains("SoundManager1 audio=stopped", shows[0]);
			// No button sound plays before the SoundButton click in the relaunched run, so the
			// saved off setting held.
			Assert.DoesNotContain("[sound] BtnSound", output.Substring(0, output.IndexOf("> click SoundButton")));
			Assert.Contains("SoundButton sprite=SoundOn", shows[1]);
			Assert.Contains("SoundManager1 audio=playing", shows[1]);
		}
	}

	[Fact]
	public void BasicLevelsComeInRankOrderLockedBeyondTheFirstWithTheLockMessage()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			// Moving Nu Bee's RankAll to 9 puts it last, because basic levels list in RankAll
			// order.
			h.Sql("UPDATE LEVELS SET RankAll = 9 WHERE Name = 'Nu Bee'");
			// "Lock 1" is the lock on the first locked tile.
			List<string> shows = Host.Shows(h.Run(Levels + "show; click Lock 1; show"));
			Assert.Equal(new[] { "Easy Peasey Play", "Piece Of Cake Play locked", "Windy Play locked", "Tele - Pot Play locked", "Fence Play locked", "Top Down Play locked", "Nu Bee Play locked" }, Tiles(shows[0]));
			Assert.Contains("Message text=\"Play 5 Basic Levels to Unlock\"", shows[1]);
		}
	}

	[Fact]
	public void TrendingCopiesARankedPageAndDraggingPastTheEndFetchesTheNext()
	{
		using (Host h = new Host())
		{
			SeedTrending(h);
			h.SignUp("alice", "pw");
			// No tab is chosen, so the default list follows Rank1: U12 first, because seeding gave
			// it Rank1 1.
			string output = h.Run(Levels + "click TrendingButton; show; " + Drag + Drag);
			List<string> shows = Host.Shows(output);
			Assert.Equal(U(12, 11, 10, 9, 8, 7, 6, 5, 4, 3), Names(shows[0]));
			Assert.Equal(U(12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1), Names(shows[1]));
			// Past the last page the store has no data (2608): the list stays, without the connection message.
			Assert.Equal(Names(shows[1]), Names(shows[2]));
			Assert.DoesNotContain("Check Connection", output);
			// Paging copies each level's objects into LEVEL_DETAILS as well, keyed by name and
			// creator.
			Dictionary<string, object> brain = Assert.Single(h.Rows("SELECT * FROM LEVEL_DETAILS WHERE Name = 'U12' AND Creator = 'zed'"));
			Assert.Equal("Brain", brain["Object_Name"]);
			Assert.Equal(0.5, brain["PositionX"]);
		}
	}

	[Fact]
	public void CircleListsMyLevelsFriendsAndFollowing()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			// Seeds two levels for alice (one complete, one in progress), one friend, one followed
			// creator and three USERINFO rows flagged 'Y'.
			h.Sql("INSERT INTO LEVELS (Name, Creator, DisplayName, Played, Ratings, Type, Status, RankAll) VALUES ('Done', 'alice', 'alice', 'No', 0, 'User', 'Complete', 1), ('Draft', 'alice', 'alice', 'No', 0, 'User', 'In progress', 2); "
				+ "INSERT INTO FRIENDS VALUES ('Fran', 'f1', ''); INSERT INTO FOLLOWING VALUES ('Zed Z', 'zed', ''); "
				+ "INSERT INTO USERINFO VALUES ('S1', 's1', '', 0, 0, 'Y'), ('S2', 's2', '', 0, 0, 'Y'), ('S3', 's3', '', 0, 0, 'Y')");
			// On the My tab the first level button belongs to the in-progress level, and clicking
			// it opens the Editor.
			string output = h.Run(Levels + "click CircleButton; show; click CircleFriends; show; click CircleFollowing; show; click CircleMy; click LevelButton 1; wait 0.5");
			List<string> shows = Host.Shows(output);
			// Locked as community levels are under six levels played; a submitted level has no button.
			Assert.Equal(new[] { "Done locked", "Draft Edit locked" }, Tiles(shows[0]));
			Assert.Contains("InviteButton [button]", shows[1]);
			Assert.Contains("UserDisplayName text=\"Fran\"", shows[1]);
			// The Following screen shows exactly two Suggested labels.
			Assert.Equal(2, Regex.Matches(shows[2], "Suggested text=\"Suggested\"").Count);
			Assert.Contains("UserDisplayName text=\"Zed Z\"", shows[2]);
			Assert.Contains("[scene] Editor", output);
		}
	}

	[Fact]
	public void MyLevelsListsThePlayersLevelsWhenTheSavedFacebookIdIsNull()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			h.Sql("INSERT INTO LEVELS (Name, Creator, DisplayName, Played, Ratings, Type, Status, RankAll) VALUES ('Done', 'alice', 'alice', 'No', 0, 'User', 'Complete', 1)");
			// Sets the saved id field to null rather than empty.
			WriteOldProgress(h, "alice", null);
			string show = Host.Shows(h.Run(Levels + "click CircleButton; show"))[0];
			Assert.Equal(new[] { "Done locked" }, Tiles(show));
			// The count label reads "Mine", then a newline, then the number of levels the player
			// owns.
			Assert.Contains("MyLevelsCount text=\"Mine\\n1\"", show);
		}
	}

	[Fact]
	public void CreatorPageFetchesTheProfileLevelsAndRatingsAndShowsTheCreator()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			// Seeds a creator profile, two of that creator's levels and one rating in the store.
			h.Put("USERS", "{\"UserCreatorID\":\"zed\",\"UserDisplayName\":\"Zed Z\",\"UserProfilePic\":\"\",\"NumberOfFollowers\":5,\"NumberOfLevels\":2}");
			for (int i = 1; i <= 2; i++)
				h.Put("LEVELS", "{\"Name\":\"Z" + i + "\",\"Creator\":\"zed\",\"DisplayName\":\"Zed Z\",\"Played\":\"No\",\"Type\":\"User\",\"Status\":\"Complete\",\"UserLevelNumber\":" + i + ",\"Objects\":[{\"ObjectName\":\"Target\",\"ObjectType\":\"Target\",\"PositionX\":1}]}");
			h.Put("RATINGS", "{\"TableKey\":\"zedLevelNameZ1\",\"LevelCreator\":\"zed\",\"LevelName\":\"Z1\",\"Player\":\"pat\",\"Rating\":4,\"Like\":\"Yes\",\"Comment\":\"nice\",\"DateTime\":\"20240101000000\"}");
			// The creator is listed as a friend, so the Friends tab shows an info button for that
			// creator.
			h.Sql("INSERT INTO FRIENDS VALUES ('Zed', 'zed', '')");
			string show = Host.Shows(h.Run(Levels + "click CircleButton; click CircleFriends; click InfoButton; show"))[0];
			// Assertions look only at the part of the screen from StatusPanel onward.
			string page = show.Substring(show.IndexOf("StatusPanel"));
			Assert.Contains("UserDisplayName text=\"Zed Z\"", page);
			Assert.Contains("NumberOfFollowers text=\"5\"", page);
			Assert.Contains("NumberOfLevels text=\"2\"", page);
			Assert.Equal(new[] { "Z1", "Z2" }, h.Rows("SELECT Name FROM LEVELS WHERE Creator = 'zed' ORDER BY Name").Select(r => (string)r["Name"]));
			Assert.Equal(2, h.Rows("SELECT * FROM LEVEL_DETAILS WHERE Creator = 'zed'").Count);
			Dictionary<string, object> rating = Assert.Single(h.Rows("SELECT * FROM RATINGS"));
			// SQLite hands the rating back as a 64-bit integer, hence 4L.
			Assert.Equal(new object[] { "Z1", "pat", 4L, "nice" }, new[] { rating["LevelName"], rating["Player"], rating["Rating"], rating["Comment"] });
		}
	}

	// ---- rules the jobs rest on ----

	[Fact]
	public void SignUpTellsAnEmptyNameAnEmptyPasswordAndNoConnection()
	{
		using (Host h = new Host())
		{
			List<string> shows = Host.Shows(h.Run(SignIn("", "pw") + "show; " + SignIn("carol", "") + "show"));
			Assert.Contains("Message text=\"Enter name\"", shows[0]);
			Assert.Contains("Message text=\"Enter Password\"", shows[1]);
			// The extra pair runs this launch with GAME_NETWORK set to none.
			string offline = h.Run(SignIn("carol", "pw") + "show", "GAME_NETWORK", "none");
			Assert.Contains("Message text=\"Check internet connection \\n and try again\"", offline);
			Assert.DoesNotContain("[scene] MainMenu", offline);
			// None of the three attempts created an account.
			Assert.Empty(h.Docs("users", "app42"));
		}
	}

	[Fact]
	public void BasicLevelsOpenUpToTheLevelsPlayedAndUnlockingHidesPlayedOnesForGood()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			// The script plays the first tile (Nu Bee), prints the list, then plays the sixth tile
			// and confirms the result with OK.
			List<string> shows = Host.Shows(h.Run(Levels + "click LevelButton 1; " + Play + "show; click LevelButton 6; " + Play + "click OK; show"));
			// After one level is played, the next basic level opens and the rest stay locked.
			Assert.Equal(new[] { "Nu Bee Play", "Easy Peasey Play", "Piece Of Cake Play locked", "Windy Play locked", "Tele - Pot Play locked", "Fence Play locked", "Top Down Play locked" }, Tiles(shows[0]));
			// Fence makes six played: all open, and show-played turns off, hiding the played Nu Bee.
			string[] open = { "Easy Peasey Play", "Piece Of Cake Play", "Windy Play", "Tele - Pot Play", "Fence Play", "Top Down Play" };
			Assert.Contains("ShowPlayed toggle=off", shows[1]);
			Assert.Equal(open, Tiles(shows[1]));
			// Relaunch. The show-played toggle stays off.
			shows = Host.Shows(h.Run(Levels + "show"));
			Assert.Contains("ShowPlayed toggle=off", shows[0]);
			Assert.Equal(open, Tiles(shows[0]));
		}
	}

	/// <summary>
	/// Each tab's ranking-date success leads to its page fetch and that page's success to the list;
	/// a page the store has no data for (2608) keeps the list without the connection message.
	/// </summary>
	[Fact]
	public void TrendingTabsListEachFetchedPageAndNoDataKeepsTheList()
	{
		using (Host h = new Host())
		{
			SeedTrending(h);
			h.SignUp("alice", "pw");
			// The tab clicks before TrendingButton leave All Time chosen, so the first list
			// follows RankAll: U01 first.
			string output = h.Run(Levels + "click Trending7Days; click TrendingAllTime; click TrendingButton; show; " + Drag + Drag + "click Trending7Days; show; " + Drag + Drag);
			List<string> shows = Host.Shows(output);
			Assert.Equal(U(1, 2, 3, 4, 5, 6, 7, 8, 9, 10), Names(shows[0]));
			Assert.Equal(U(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12), Names(shows[1]));
			Assert.Equal(Names(shows[1]), Names(shows[2]));
			// In the weekly order, Rank7 1 is U07, then U08 to U12, then U01 at Rank7 7.
			Assert.Equal(U(7, 8, 9, 10, 11, 12, 1, 2, 3, 4), Names(shows[3]));
			Assert.Equal(U(7, 8, 9, 10, 11, 12, 1, 2, 3, 4, 5, 6), Names(shows[4]));
			Assert.Equal(Names(shows[4]), Names(shows[5]));
			Assert.DoesNotContain("Check Connection", output);
		}
	}

	/// <summary>
	/// A weekly page the store fails to send (not a 2600-2611 no-data code) is a weekly failure, which
	/// grows that list from local rows.
	/// </summary>
	[Fact]
	public void AWeeklyPageTheStoreFailsToSendIsAWeeklyFailure()
	{
		// Counters record which failure events fire.
		int weekly = 0, overall = 0;
		EventManager.GetLastRefreshDateTimeRank7DaysFailed onWeekly = () => weekly++;
		EventManager.GetLevelsRankAllFailed onOverall = () => overall++;
		EventManager.GetInstance().OnGetLastRefreshDateTimeRank7DaysFailed += onWeekly;
		EventManager.GetInstance().OnGetLevelsRankAllFailed += onOverall;
		// The callback is called directly with a server error whose code lies outside the no-data
		// range.
		new GetLevelsCallBack7Days().OnException(new App42Exception("Internal Server Error", 500, 1500));
		// Unsubscribes from the singleton, so that other tests do not increment these counters.
		EventManager.GetInstance().OnGetLastRefreshDateTimeRank7DaysFailed -= onWeekly;
		EventManager.GetInstance().OnGetLevelsRankAllFailed -= onOverall;
		Assert.Equal(new[] { 1, 0 }, new[] { weekly, overall });
	}

	[Fact]
	public void TrendingTabsGrowFromLocalRowsWhenTheStoreHasNoRankingDate()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			// Adds 25 local levels ranked 1 to 25 on every ranking. No ranking date is stored, so
			// each tab builds its list from these rows.
			h.Sql("INSERT INTO LEVELS (Name, Creator, DisplayName, Played, Ratings, Type, Status, Rank1, Rank7, RankAll) VALUES "
				+ string.Join(", ", Enumerable.Range(1, 25).Select(i => "('L" + i + "', 'zed', 'Zed', 'No', 3, 'User', 'Complete', " + i + ", " + i + ", " + i + ")")));
			List<string> shows = Host.Shows(h.Run(Levels + "click TrendingNew; click Trending7Days; click TrendingAllTime; click TrendingButton; show; " + Drag
				+ "click Trending7Days; show; " + Drag + "click TrendingNew; show; " + Drag));
			for (int tab = 0; tab < 3; tab++)
			{
				// Each tab shows 10 rows at first and 20 after one drag.
				Assert.Equal(10, Names(shows[2 * tab]).Count);
				Assert.Equal(20, Names(shows[2 * tab + 1]).Count);
			}
			// Only the final screen is checked for the connection message.
			Assert.Contains("Message text=\"Check Connection for getting latest info..\"", shows[5]);
		}
	}

	[Fact]
	public void ACorruptOrForeignProgressFileResetsToANewPlayer()
	{
		using (Host h = new Host())
		{
			h.SignUp("alice", "pw");
			// Turns the sound off, which is saved with the progress.
			h.Run("click SettingButton; click SoundButton");
			// 3000 'x' characters are not a serialized object, so loading the save fails.
			File.WriteAllText(Path.Combine(h.Data, "progress.dat"), new string('x', 3000));
			List<string> shows = Host.Shows(h.Run("show; " + SignIn("bob", "pw") + "show"));
			Assert.StartsWith("scene JoinScene", shows[0]);
			// The sound is back on, so none of the old settings survived the reset.
			Assert.Contains("SoundManager1 audio=playing", shows[1]);
			// Signing in as bob wrote a fresh save, so the relaunch opens the main menu.
			Assert.Contains("[scene] MainMenu", h.Run(""));
			// A dictionary of the right field name but the wrong type also counts as a foreign
			// save.
			WriteProgress(h, new Dictionary<string, string> { { "loggedInUser", "bob" } });
			Assert.Contains("[scene] JoinScene", h.Run(""));
		}
	}
}
