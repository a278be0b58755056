using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 10 to 16: playing and finishing levels, rating, hints, the level editor, test-play and
/// submitting, each run through the host as a player would.
/// </summary>
public class Jobs10To16Tests
{
	const string Hit3 = "hit Ball(Clone) Target(Clone); hit Ball(Clone) Target(Clone); hit Ball(Clone) Target(Clone)";
	// From world (-0.4, 0.73) to (0.6, -0.27): midpoint (0.1, 0.23), -45 degrees, length 1.41.
	const string DrawLine = "mouse down 200 500; mouse drag 250 450; mouse up 300 400";
	const string PlayBob = "call LevelsDisplayController.OnLevelSelectedToPlay bob \"Bob Level\" Bob #FF9B71FF; wait 1.2; " + Hit3 + "; wait 2.2";

	/// <summary>Plays the n-th listed basic level to the end and back to the menu.</summary>
	static string Basic(int n)
	{
		return "call LevelsDisplayController.OnShowLevels; click LevelButton " + n + "; wait 1.2; " + Hit3 + "; wait 3.5; ";
	}

	/// <summary>
	/// Signs up carol (or signs in with Facebook) and plays the six tutorial levels in order, 1-4 in a
	/// first launch (then the extra commands; the first level's complete panel is shown) and 5 (after
	/// the review prompt) and Fence (ending on the unlocked message) in a second.
	/// </summary>
	static string[] SixPlayed(Host h, string afterFour = "", bool facebook = false)
	{
		if (facebook) Assert.Contains("[scene] MainMenu", h.Run("click FacebookButton; wait 1"));
		else h.SignUp("carol", "pw");
		string first = h.Run("call LevelsDisplayController.OnShowLevels; click LevelButton 1; wait 1.2; " + Hit3 + "; wait 2.3; show; wait 1.2; "
			+ Basic(2) + Basic(3) + Basic(4) + afterFour);
		string second = h.Run("call LevelsDisplayController.OnShowLevels; click LevelButton 5; show; call LevelsDisplayController.OnRateLater; wait 1.2; "
			+ Hit3 + "; wait 3.5; call LevelsDisplayController.OnShowLevels; click LevelButton 6; wait 1.2; " + Hit3 + "; wait 2.5; show; click OK");
		return new[] { first, second };
	}

	/// <summary>
	/// The target dragged to (0.6, -1.27), the brain to (-0.4, 2.73), and an arrow left at (0, 0)
	/// turned 90 degrees by a second finger straight above it.
	/// </summary>
	const string Pieces = "call EditorController.b1; touch began 240 427; touch moved 300 300; touch ended 300 300; "
		+ "call EditorController.b2; touch began 240 427; touch moved 200 700; touch ended 200 700; "
		+ "call EditorController.b3; touch began 240 427; touch moved 240 427 began 240 627; touch moved 240 427 moved 240 637; touch ended 240 427 ended 240 637; ";

	/// <summary>Names a new level and saves it, which opens EditPlay.</summary>
	static string Save(string name)
	{
		return "call EditorController.GetLevelName; type EditorController.givenLevelName " + name + "; call EditorController.OnContinue; ";
	}

	static string NewLevel(string name)
	{
		return "call LevelsDisplayController.OnCreateNewLevel; " + Pieces + Save(name);
	}

	/// <summary>Opens the player's first own level in the editor from Circle / My levels.</summary>
	const string EditMine = "call LevelsDisplayController.OnShowLevels; call LevelsDisplayController.showCircle; click LevelButton 1; ";

	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	static object One(Host h, string sql)
	{
		List<Dictionary<string, object>> rows = h.Rows(sql);
		Assert.True(rows.Count == 1, rows.Count + " rows for " + sql);
		return rows[0].Values.First();
	}

	static double D(object value) { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }

	/// <summary>Bob's complete user level (4 plays averaging 3, 2 likes) and his store profile with 2 followers.</summary>
	static void AddBobLevel(Host h)
	{
		h.Sql("INSERT INTO LEVELS VALUES('Bob Level','bob','Bob','No',0,2,4,0,0,3,0,0,'User','Complete',1,1,1,'20240101000000',1)");
		h.Sql("INSERT INTO LEVEL_DETAILS VALUES('Bob Level','bob','Brain','brain',-1,3,0,0,0,0,1,1,1,1),('Bob Level','bob','Target','target',1,-3,0,0,0,0,1,1,1,1),"
			+ "('Bob Level','bob','Line','Solution0',0,0.5,0,0,0,-30,1,2.5,1,1)");
		h.Put("USERS", "{\"UserCreatorID\":\"bob\",\"UserDisplayName\":\"Bob\",\"UserProfilePic\":\"\",\"NumberOfFollowers\":2,\"NumberOfLevels\":1}");
	}

	static JsonNode Doc(Host h, string collection, string key, string value)
	{
		return h.Docs(collection).Select(d => JsonNode.Parse(d)).Single(d => (string)d[key] == value);
	}

	// ---- job 10: play a level ----

	[Fact]
	public void PlayingALevelBuildsItDrawsLinesAndHitsFillTheTargetToTheEnd()
	{
		using (Host h = new Host())
		{
			h.SignUp("carol", "pw");
			string output = h.Run("call LevelsDisplayController.OnShowLevels; click LevelButton 1; wait 1.2; show; " + DrawLine
				+ "; hit Ball(Clone) Target(Clone); wait 1; show; hit Ball(Clone) Target(Clone); hit Ball(Clone) Target(Clone); wait 3.5; call LevelsDisplayController.OnShowLevels; show");
			List<string> shows = Host.Shows(output);
			Assert.Contains("BackGround sprite=BackGround color=#FFB06AFF", shows[0]);
			Assert.Contains("Brain(Clone) sprite=Brain at (-1.00, 3.00, 0.00)", shows[0]);
			Assert.Contains("Target(Clone) sprite=Target at (1.00, -3.00, 0.00)", shows[0]);
			Assert.Contains("Ball(Clone) sprite=Ball at (-1.00, 3.00, 0.00)", shows[0]);
			Assert.Contains("Line line (-0.40, 0.73, 0.00) to (0.60, -0.27, 0.00) at (0.10, 0.23, 0.00) turned 315", shows[1]);
			Assert.Contains("TargetFill fill=0.33", shows[1]);
			Assert.Contains("[scene] MainMenu", Host.After(output, "> hit "));
			// The next level, Easy Peasey, is open now: only the five after it are locked.
			Assert.Equal(5, Count(shows[2], "Lock [button]"));
		}
	}

	[Fact]
	public void ABallThroughTheTeleportStillCountsOnTelePot()
	{
		using (Host h = new Host())
		{
			h.SignUp("carol", "pw");
			// Tile 5 is pressed straight away (the host has no lock overlay) to reach Tele - Pot.
			string output = h.Run("call LevelsDisplayController.OnShowLevels; click LevelButton 5; wait 1.2; enter Teleport_1_IN Ball(Clone); show; "
				+ Hit3 + "; wait 3.5; call LevelsDisplayController.OnShowLevels; show");
			List<string> shows = Host.Shows(output);
			Assert.Equal(1, Count(shows[0], "Ball(Clone)"));
			Assert.Contains("Ball(Clone) sprite=Ball at (1.50, 0.50, 0.00)", shows[0]);
			Assert.Contains("[scene] MainMenu", Host.After(output, "> hit "));
			Assert.Equal("Yes", One(h, "SELECT Played FROM LEVELS WHERE Name = 'Tele - Pot'"));
			// Tele - Pot is level 5, so only Top Down stays locked.
			Assert.Equal(1, Count(shows[1], "Lock [button]"));
		}
	}

	// ---- job 11: finish a basic level ----

	[Fact]
	public void FinishingTheTutorialLevelsMovesTheCounterOnAsksForAReviewAndUnlocksTheEditor()
	{
		using (Host h = new Host())
		{
			string[] outputs = SixPlayed(h, "call LevelsDisplayController.OnCreateNewLevel; show");
			List<string> first = Host.Shows(outputs[0]), second = Host.Shows(outputs[1]);
			Assert.Equal(4, Count(outputs[0], "[scene] Play"));
			// A finished level shows the complete panel, which sends the default rating and goes home.
			Assert.Contains("LevelCompletedPanel", first[0]);
			Assert.Contains("RetryButton [button]", first[0]);
			string home = outputs[0].Substring(outputs[0].IndexOf("> show"));
			Assert.StartsWith("> wait 1.2\n[scene] MainMenu", home.Substring(home.IndexOf("> wait 1.2")));
			// Under six played levels the editor is refused.
			Assert.DoesNotContain("[scene] Editor", outputs[0]);
			Assert.Contains("Message text=\"Play 5 Basic Levels to Unlock\"", first[1]);
			// The fifth game started (after a restart) asks for a review before Play.
			Assert.Contains("RateLater [button]", second[0]);
			Assert.DoesNotContain("[scene] Play", outputs[1].Substring(0, outputs[1].IndexOf("> show")));
			// Fence ends on the unlocked message instead.
			Assert.Contains("Message text=\"You unlocked the level editor and the community levels!\"", second[1]);
			Assert.DoesNotContain("LevelCompletedPanel", second[1]);
			Assert.Contains("[scene] MainMenu", Host.After(outputs[1], "> click OK"));
			List<Dictionary<string, object>> ratings = h.Rows("SELECT * FROM RATINGS ORDER BY LevelName");
			Assert.Equal(new[] { "Easy Peasey", "Nu Bee", "Piece Of Cake", "Tele - Pot", "Windy" }, ratings.Select(r => (string)r["LevelName"]));
			Assert.All(ratings, r => Assert.Equal(1L, r["Rating"]));
			Assert.Equal(5, h.Docs("RATINGS").Count);
			string later = h.Run("call LevelsDisplayController.OnShowLevels; show; call LevelsDisplayController.OnCreateNewLevel");
			// Played levels are now hidden and nothing is locked; the editor opens.
			Assert.DoesNotContain("Lock [button]", Host.Shows(later)[0]);
			Assert.Contains("LevelName text=\"Top Down\"", Host.Shows(later)[0]);
			Assert.DoesNotContain("LevelName text=\"Windy\"", Host.Shows(later)[0]);
			Assert.Contains("[scene] Editor", later);
		}
	}

	[Fact]
	public void TheTutorialCounterFollowsTheLevelNameAndTopDownAlsoUnlocks()
	{
		using (Host h = new Host())
		{
			h.SignUp("carol", "pw");
			string windy = h.Run(Basic(4) + "call LevelsDisplayController.OnShowLevels; show");
			// Windy is level 4, so levels up to Tele - Pot open, Fence and Top Down stay locked.
			Assert.Equal(2, Count(Host.Shows(windy)[0], "Lock [button]"));
			string topDown = h.Run("call LevelsDisplayController.OnShowLevels; click LevelButton 7; wait 1.2; " + Hit3 + "; wait 2.5; show; click OK; "
				+ "call LevelsDisplayController.OnShowLevels; click LevelButton 1; wait 1.2; " + Hit3 + "; wait 2.3; show; wait 1.2; call LevelsDisplayController.OnCreateNewLevel");
			List<string> shows = Host.Shows(topDown);
			Assert.Contains("You unlocked the level editor", shows[0]);
			// Past six, a finished level shows the complete panel and the counter stays unlocked.
			Assert.Contains("LevelCompletedPanel", shows[1]);
			Assert.DoesNotContain("You unlocked", shows[1]);
			Assert.Contains("[scene] Editor", topDown);
		}
	}

	[Fact]
	public void TheThirdGameOfALaunchEndingTheTutorialShowsAnAd()
	{
		using (Host h = new Host())
		{
			h.SignUp("carol", "pw");
			string output = h.Run(Basic(1) + Basic(2) + "call LevelsDisplayController.OnShowLevels; click LevelButton 7; wait 1.2; " + Hit3 + "; wait 2.5");
			Assert.Equal(1, Count(output, "[ad] video shown"));
			Assert.True(output.IndexOf("[ad]") > output.LastIndexOf("> hit "), "the ad comes with Top Down");
		}
	}

	// ---- job 12: rate a level ----

	[Fact]
	public void RatingAUserLevelStoresTheRatingAndFollowingTheCreatorCounts()
	{
		using (Host h = new Host())
		{
			h.SignUp("carol", "pw");
			AddBobLevel(h);
			string output = h.Run("call LevelsDisplayController.OnLevelSelectedToPlay bob \"Bob Level\" Bob #FF9B71FF; wait 1.2; " + DrawLine + "; " + Hit3
				+ "; wait 2.2; show; click Star4; click Like; type RateScript.Review Nice one; click FollowButton; show; click SubmitRating");
			List<string> shows = Host.Shows(output);
			Assert.Contains("CreatorName text=\"Bob\"", shows[0]);
			Assert.Contains("RatedLevelName text=\"Bob Level\"", shows[0]);
			Assert.Contains("LikeCount text=\"0\"", shows[0]);
			Assert.Contains("Text text=\"Follow\"", shows[0]);
			Assert.Equal(4, Count(shows[1], "color=#FFD600FF [button]"));
			Assert.Contains("Text text=\"UnFollow\"", shows[1]);
			Assert.Contains("Review text=\"Nice one\"", shows[1]);
			Assert.Contains("[scene] MainMenu", Host.After(output, "> click SubmitRating"));
			Assert.DoesNotContain("[ad]", output);
			Dictionary<string, object> rating = h.Rows("SELECT * FROM RATINGS WHERE LevelCreator = 'bob'").Single();
			Assert.Equal(new object[] { "Bob Level", "carol", 4L, "Yes", "Nice one" }, new[] { rating["LevelName"], rating["Player"], rating["Rating"], rating["LIKE"], rating["Comment"] });
			Dictionary<string, object> level = h.Rows("SELECT * FROM LEVELS WHERE Creator = 'bob'").Single();
			Assert.Equal(3.2, D(level["Ratings"]), 3);
			Assert.Equal(new object[] { 5L, 3L, "Yes" }, new[] { level["NumberOfPlays"], level["Likes"], level["Played"] });
			JsonNode sent = Doc(h, "RATINGS", "TableKey", "bobLevelNameBob Level");
			Assert.Equal(new object[] { 4, "Yes", "Nice one", "carol", 1, 1 }, new object[] { (int)sent["Rating"], (string)sent["Like"], (string)sent["Comment"], (string)sent["Player"], (int)sent["NumberOfLinesUsed"], (int)sent["MaxLines"] });
			Assert.Equal("Bob", One(h, "SELECT FollowingName FROM FOLLOWING WHERE FollowingID = 'bob'"));
			Assert.Equal("carol", (string)Doc(h, "FOLLOWERS", "Leader", "bob")["Follower"]);
			Assert.Equal(3, (int)Doc(h, "USERS", "UserCreatorID", "bob")["NumberOfFollowers"]);

			string again = h.Run(PlayBob + "; show; click FollowButton; show");
			Assert.Contains("Text text=\"UnFollow\"", Host.Shows(again)[0]);
			Assert.Contains("LikeCount text=\"1\"", Host.Shows(again)[0]);
			Assert.Contains("Text text=\"Follow\"", Host.Shows(again)[1]);
			Assert.Empty(h.Rows("SELECT * FROM FOLLOWING"));
			Assert.Empty(h.Docs("FOLLOWERS"));
			Assert.Equal(2, (int)Doc(h, "USERS", "UserCreatorID", "bob")["NumberOfFollowers"]);
		}
	}

	[Fact]
	public void ARepeatedRatingReplacesTheOldOneLikesMoveOnlyOnAFlipAndEveryThirdSubmitShowsAnAd()
	{
		using (Host h = new Host())
		{
			h.SignUp("carol", "pw");
			AddBobLevel(h);
			// carol already rated it 5 with a like: 5 plays averaging 3.4, 3 likes.
			h.Sql("UPDATE LEVELS SET NumberOfPlays = 5, Ratings = 3.4, Likes = 3 WHERE Creator = 'bob'");
			h.Sql("INSERT INTO RATINGS VALUES('bob','Bob Level','carol',5,'Yes','')");
			// The menu comes back on Circle / My levels (carol has none), so no basic tile is listed between plays.
			string output = h.Run("call LevelsDisplayController.showCircle; " + PlayBob + "; click Star2; click Like; click SubmitRating; " + PlayBob + "; click Star4; click Like; click SubmitRating; "
				+ PlayBob + "; click Star4; click Like; click SubmitRating; " + PlayBob + "; call SaveLevelController.SubmitRating 4 No \"\" 0 0 0");
			// (17 - 5 + 2) / 5 = 2.8, then (14 - 2 + 4) / 5 = 3.2, twice; likes 3 until the like flips to No, then 2.
			// (The rating screen's Like and Dislike already write the like into RATINGS, so only a
			// rating sent without them flips it.)
			Dictionary<string, object> level = h.Rows("SELECT * FROM LEVELS WHERE Creator = 'bob'").Single();
			Assert.Equal(3.2, D(level["Ratings"]), 3);
			Assert.Equal(5L, level["NumberOfPlays"]);
			Dictionary<string, object> rating = h.Rows("SELECT * FROM RATINGS WHERE LevelCreator = 'bob'").Single();
			Assert.Equal(new object[] { 4L, "No" }, new[] { rating["Rating"], rating["LIKE"] });
			Assert.Equal("No", (string)Doc(h, "RATINGS", "TableKey", "bobLevelNameBob Level")["Like"]);
			Assert.Equal(1, Count(output, "[ad] video shown"));
			Assert.True(output.IndexOf("[ad] video shown") > output.LastIndexOf("> click SubmitRating"), "the ad comes with the third submission");
			Assert.Equal(2L, level["Likes"]);
		}
	}

	// ---- job 13: hint ----

	[Fact]
	public void TheHintButtonComesAfter15SecondsAndDrawsTheSolutionUntilPressedAgain()
	{
		using (Host h = new Host())
		{
			h.SignUp("carol", "pw");
			string nuBee = h.Run("call LevelsDisplayController.OnShowLevels; click LevelButton 1; wait 1.6; show; " + Hit3 + "; wait 3.5");
			// The finger demo slides along Nu Bee's solution, through (0, 0.5) at -30 degrees.
			Match finger = Regex.Match(Host.Shows(nuBee)[0], @"Finger sprite=Finger at \((-?[\d.]+), (-?[\d.]+), -1\.00\)");
			Assert.True(finger.Success, Host.Shows(nuBee)[0]);
			double x = double.Parse(finger.Groups[1].Value, CultureInfo.InvariantCulture), y = double.Parse(finger.Groups[2].Value, CultureInfo.InvariantCulture);
			Assert.InRange(x, -1.09, 1.09);
			Assert.Equal(0.5 - x * Math.Tan(Math.PI / 6), y, 1);

			string easy = h.Run("call LevelsDisplayController.OnShowLevels; click LevelButton 2; wait 14; show; wait 1.5; show; click HintButton; show; click HintButton; show");
			List<string> shows = Host.Shows(easy);
			Assert.DoesNotContain("HintButton", shows[0]);
			Assert.DoesNotContain("Finger", shows[0]);
			Assert.Contains("HintButton [button]", shows[1]);
			// Easy Peasey's solution: (0, 0.8), 30 degrees, 2.6 long; no ad under six played levels.
			Assert.Contains("Line line (-1.13, 0.15, -1.00) to (1.13, 1.45, -1.00)", shows[2]);
			Assert.DoesNotContain("WatchAdConfirmationPanel", shows[2]);
			Assert.DoesNotContain("[ad]", easy);
			Assert.DoesNotContain("Line line", shows[3]);
		}
	}

	// ---- job 14: level editor ----

	[Fact]
	public void TheEditorPlacesOneTargetOneBrainMovesTurnsAndBinsPiecesAndSavesTheLevel()
	{
		using (Host h = new Host())
		{
			SixPlayed(h);
			string output = h.Run("call LevelsDisplayController.OnCreateNewLevel; call EditorController.b1; call EditorController.b3; call EditorController.Reset; show; " + Pieces
				+ "call EditorController.b1; call EditorController.b2; call EditorController.b4; call EditorController.b5; call EditorController.b6; call EditorController.b7; "
				+ "call EditorController.b8; enter Bin WhiteBox(Clone); show; call EditorController.b8; " + Save("My Level"));
			List<string> shows = Host.Shows(output);
			// Reset reloads the editor empty.
			Assert.Equal(2, Count(output, "[scene] Editor"));
			Assert.DoesNotContain("(Clone)", shows[0]);
			Assert.Equal(1, Count(shows[1], "Target(Clone)"));
			Assert.Equal(1, Count(shows[1], "Brain(Clone)"));
			Assert.Contains("Target(Clone) sprite=Target at (0.60, -1.27, 0.00)", shows[1]);
			Assert.Contains("Brain(Clone) sprite=Brain at (-0.40, 2.73, 0.00)", shows[1]);
			Assert.Contains("Arrow(Clone) sprite=Arrow at (0.00, 0.00, 0.00) turned 90", shows[1]);
			Assert.Contains("BirdCircle(Clone) sprite=BirdCircle at (0.00, 0.00, 0.00) turned 90", shows[1]);
			foreach (string piece in new[] { "BirdLine(Clone)", "Teleport_1_IN", "Teleport_1_OUT", "BlackBox(Clone)" })
				Assert.Contains(piece, shows[1]);
			Assert.DoesNotContain("WhiteBox(Clone)", shows[1]);
			Assert.Contains("[scene] EditPlay", output);
			Dictionary<string, object> level = h.Rows("SELECT * FROM LEVELS WHERE Creator = 'carol'").Single();
			Assert.Equal(new object[] { "My Level", "carol", "User", "In progress", 1L }, new[] { level["Name"], level["DisplayName"], level["Type"], level["Status"], level["UserLevelNumber"] });
			Dictionary<string, Dictionary<string, object>> pieces = h.Rows("SELECT * FROM LEVEL_DETAILS WHERE Creator = 'carol' AND Name = 'My Level'").ToDictionary(r => (string)r["Object_Name"]);
			Assert.Equal(new[] { "Arrow", "BirdCircle", "BirdLine", "BlackBox", "Brain", "Target", "Teleport_1_IN", "Teleport_1_OUT", "WhiteBox" }, pieces.Keys.OrderBy(k => k, StringComparer.Ordinal));
			Assert.Equal("whitebox", pieces["WhiteBox"]["Object_Type"]);
			Assert.Equal(new[] { 0.6, -1.27 }, new[] { D(pieces["Target"]["PositionX"]), D(pieces["Target"]["PositionY"]) });
			Assert.Equal(90, D(pieces["Arrow"]["RotationZ"]), 2);
			Assert.Equal(90, D(pieces["BirdCircle"]["RotationZ"]), 2);
		}
	}

	[Fact]
	public void TheLevelNameMustBeGivenAndNewForThisCreator()
	{
		using (Host h = new Host())
		{
			SixPlayed(h);
			h.Run(NewLevel("My Level"));
			string output = h.Run("call LevelsDisplayController.OnCreateNewLevel; call EditorController.b1; call EditorController.b2; call EditorController.GetLevelName; show; "
				+ "call EditorController.OnContinue; show; type EditorController.givenLevelName My Level; call EditorController.OnContinue; show; "
				+ "type EditorController.givenLevelName Nu Bee; call EditorController.OnContinue");
			List<string> shows = Host.Shows(output);
			Assert.Contains("GetLevelNameScreen", shows[0]);
			Assert.Contains("Message text=\"Please give your level a Name\"", shows[1]);
			Assert.Contains("Message text=\"You already have a level named My Level\\n use a different name\"", shows[2]);
			Assert.Equal(3L, One(h, "SELECT count(*) FROM LEVEL_DETAILS WHERE Creator = 'carol' AND Name = 'My Level'"));
			// A name another creator (the studio) uses is fine.
			Assert.Equal(1, Count(output, "[scene] EditPlay"));
			Assert.Equal(2L, One(h, "SELECT count(*) FROM LEVEL_DETAILS WHERE Creator = 'carol' AND Name = 'Nu Bee'"));
		}
	}

	[Fact]
	public void AFacebookPlayersLevelsAreCountedAndTheirNamesCheckedUnderTheFacebookId()
	{
		using (Host h = new Host())
		{
			SixPlayed(h, facebook: true);
			h.Run(NewLevel("My Level"));
			string output = h.Run("call LevelsDisplayController.OnCreateNewLevel; call EditorController.b1; " + Save("My Level") + "show");
			Assert.Contains("Message text=\"You already have a level named My Level\\n use a different name\"", output);
			Assert.DoesNotContain("[scene] EditPlay", output);
			Assert.Contains("MyLevelsCount text=\"Mine\\n1\"", h.Run("call LevelsDisplayController.OnShowLevels; call LevelsDisplayController.showCircle; show"));
		}
	}

	[Fact]
	public void ANullFacebookIdSavesTheLevelUnderTheLoginName()
	{
		using (Host h = new Host())
		{
			SixPlayed(h);
			// A progress file whose Facebook id is null, as one saved before that field was kept.
			string file = Path.Combine(h.Data, "progress.dat");
			object progress;
			using (FileStream f = File.OpenRead(file)) progress = new BinaryFormatter().Deserialize(f);
			progress.GetType().GetField("fbID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(progress, null);
			using (FileStream f = File.Create(file)) new BinaryFormatter().Serialize(f, progress);
			h.Run(NewLevel("My Level"));
			Assert.Equal(3L, One(h, "SELECT count(*) FROM LEVEL_DETAILS WHERE Creator = 'carol' AND Name = 'My Level'"));
		}
	}

	[Fact]
	public void PinchingTwoFingersApartGrowsThePiece()
	{
		using (Host h = new Host())
		{
			SixPlayed(h);
			string output = h.Run("call LevelsDisplayController.OnCreateNewLevel; call EditorController.b1; touch began 240 427; touch moved 300 300; touch ended 300 300; "
				+ "call EditorController.b3; touch began 240 427; touch moved 240 427 began 240 527; "
				+ "touch moved 240 427 moved 240 577; touch moved 240 427 moved 240 627; touch moved 240 427 moved 240 677; touch ended 240 427 ended 240 677; "
				+ "touch began 300 300; touch moved 300 300 began 300 400; touch moved 300 300 moved 300 450; touch ended 300 300 ended 300 450; show");
			Match scale = Regex.Match(Host.Shows(output)[0], @"Arrow\(Clone\) .* turned 90 scale \(([\d.]+),");
			Assert.True(scale.Success, Host.Shows(output)[0]);
			Assert.True(double.Parse(scale.Groups[1].Value, CultureInfo.InvariantCulture) > 1, "spreading the fingers shrank the arrow to scale " + scale.Groups[1].Value);
			// A later pinch starts from the touched piece's own scale, not from the arrow's.
			Assert.Contains("Target(Clone) sprite=Target at (0.60, -1.27, 0.00) turned 90 scale (1.01, 1.01, 1.01)", Host.Shows(output)[0]);
		}
	}

	[Fact]
	public void ResettingTheSavedLevelBackInTheEditorClearsItsPieces()
	{
		using (Host h = new Host())
		{
			SixPlayed(h);
			string output = h.Run(NewLevel("My Level") + "click EditButton; show; call EditorController.Reset; show");
			Assert.Contains("Arrow(Clone)", Host.Shows(output)[0]);
			Assert.Empty(h.Rows("SELECT * FROM LEVEL_DETAILS WHERE Creator = 'carol'"));
			Assert.DoesNotContain("(Clone)", Host.Shows(output)[1]);
		}
	}

	// ---- job 15: test-play and record ----

	[Fact]
	public void TestPlayRecordsTheLinesUntilClearedShowsSubmitAndTheEditButtonDeletesThem()
	{
		using (Host h = new Host())
		{
			SixPlayed(h);
			// Two lines before the third hit are recorded; one drawn after it is not.
			string output = h.Run(NewLevel("My Level") + "wait 1.2; show; " + DrawLine + "; mouse down 100 100; mouse up 100 300; " + Hit3 + "; show; wait 2.5; mouse down 400 100; mouse up 400 300; show");
			List<string> shows = Host.Shows(output);
			Assert.Contains("Ball(Clone) sprite=Ball at (-0.40, 2.73, 0.00)", shows[0]);
			Assert.DoesNotContain("SubmitButton", shows[0]);
			// The submit button comes once, when the curtain's two seconds are over.
			Assert.DoesNotContain("SubmitButton", shows[1]);
			Assert.Contains("SubmitButton [button]", shows[2]);
			Assert.Contains("LevelName text=\"My Level\"", shows[2]);
			Assert.Contains("Target sprite=Target size=(50.00, 50.00) pos=(30.00, -63.50)", shows[2]);
			Assert.Contains("Arrow sprite=Arrow size=(50.00, 50.00) pos=(0.00, 0.00) turned 90", shows[2]);
			List<Dictionary<string, object>> lines = h.Rows("SELECT * FROM LEVEL_DETAILS WHERE Creator = 'carol' AND Object_Name = 'Line' ORDER BY RotationZ");
			Assert.Equal(2, lines.Count);
			Assert.All(lines, l => Assert.Equal("Solution0", l["Object_Type"]));
			Assert.Equal(new[] { 0.1, 0.23, -45, 1.414 }, new[] { "PositionX", "PositionY", "RotationZ", "ScaleX" }.Select(c => Math.Round(D(lines[0][c]), 3)));
			Assert.Equal(new[] { -1.4, -2.27, 90, 2 }, new[] { "PositionX", "PositionY", "RotationZ", "ScaleX" }.Select(c => Math.Round(D(lines[1][c]), 3)));

			string back = h.Run(EditMine + "call EditorController.GetLevelName; wait 1.2; " + DrawLine + "; click EditButton; show");
			Assert.Contains("[scene] Editor", Host.After(back, "> click EditButton"));
			Assert.Contains("Arrow(Clone) sprite=Arrow at (0.00, 0.00, 0.00) turned 90", Host.Shows(back)[0]);
			Assert.Empty(h.Rows("SELECT * FROM LEVEL_DETAILS WHERE Creator = 'carol' AND Object_Name = 'Line'"));
		}
	}

	[Fact]
	public void ClearingATestPlayWithoutLinesShowsTheZeroSolutionPanel()
	{
		using (Host h = new Host())
		{
			SixPlayed(h);
			string output = h.Run(NewLevel("My Level") + "wait 1.2; " + Hit3 + "; wait 2.5; show");
			Assert.Contains("ZeroSolutionPanel", Host.Shows(output)[0]);
			Assert.DoesNotContain("SubmitButton", Host.Shows(output)[0]);
		}
	}

	// ---- job 16: submit ----

	/// <summary>
	/// Saves carol's new level, then in a later launch (with the given environment) resumes it, solves
	/// it with one line and submits it.
	/// </summary>
	static string SubmitMyLevel(Host h, params string[] env)
	{
		SixPlayed(h);
		h.Run(NewLevel("My Level"));
		return h.Run(EditMine + "show; call EditorController.GetLevelName; wait 1.2; show; " + DrawLine + "; " + Hit3 + "; wait 2.5; click SubmitButton; show", env);
	}

	[Fact]
	public void SubmittingALevelSendsItToTheStoreMarksItCompleteAndAFailureShowsItsMessage()
	{
		using (Host h = new Host())
		{
			string output = SubmitMyLevel(h);
			Assert.Contains("[scene] MainMenu", Host.After(output, "> click SubmitButton"));
			Assert.Equal("Complete", One(h, "SELECT Status FROM LEVELS WHERE Creator = 'carol'"));
			JsonNode doc = Doc(h, "LEVELS", "Creator", "carol");
			Assert.Equal(new[] { "My Level", "carolLevelNameMy Level", "Complete", "User" }, new[] { (string)doc["Name"], (string)doc["TableKey"], (string)doc["Status"], (string)doc["Type"] });
			Assert.Equal(new[] { "Arrow", "Brain", "Line", "Target" }, doc["Objects"].AsArray().Select(o => (string)o["ObjectName"]).OrderBy(n => n));
			Assert.Equal(1, (int)Doc(h, "USERS", "UserCreatorID", "carol")["NumberOfLevels"]);
			// Sending it again is refused by the store, as the level is no longer in progress.
			string again = h.Run("call SaveLevelController.SubmitLevel; show");
			Assert.Contains("Message text=\"Oops Something went wrong. Check Connection!\"", Host.Shows(again)[0]);
			Assert.Single(h.Docs("LEVELS"));
		}
	}

	[Fact]
	public void SubmittingOfflineShowsTheFailureAndKeepsTheLevelInProgressAndOutOfTheStore()
	{
		using (Host h = new Host())
		{
			string submitted = Host.After(SubmitMyLevel(h, "GAME_NETWORK", "none"), "> click SubmitButton");
			Assert.Contains("Message text=\"Oops Something went wrong. Check Connection!\"", submitted);
			Assert.DoesNotContain("[scene] MainMenu", submitted);
			Assert.Equal("In progress", One(h, "SELECT Status FROM LEVELS WHERE Creator = 'carol'"));
			Assert.Empty(h.Docs("LEVELS"));
		}
	}

	[Fact]
	public void ALevelKeepsItsLevelNumberWhenSavedAgainInALaterLaunch()
	{
		using (Host h = new Host())
		{
			SixPlayed(h);
			h.Run(NewLevel("My Level"));
			h.Run(EditMine + "call EditorController.GetLevelName");
			h.Run(NewLevel("Second"));
			Assert.Equal(1L, One(h, "SELECT UserLevelNumber FROM LEVELS WHERE Name = 'My Level'"));
			Assert.Equal(2L, One(h, "SELECT UserLevelNumber FROM LEVELS WHERE Name = 'Second'"));
		}
	}

	[Fact]
	public void ATurnedPieceAndTheRecordedLineComeBackWhenTheSubmittedLevelIsPlayed()
	{
		using (Host h = new Host())
		{
			string output = SubmitMyLevel(h);
			const string turned = "Arrow(Clone) sprite=Arrow at (0.00, 0.00, 0.00) turned 90";
			Assert.Contains(turned, Host.Shows(output)[0]);
			Assert.Contains(turned, Host.Shows(output)[1]);
			Assert.Equal(90, (double)Doc(h, "LEVELS", "Creator", "carol")["Objects"].AsArray().Single(o => (string)o["ObjectName"] == "Arrow")["RotationZ"], 2);
			string play = h.Run("call LevelsDisplayController.OnLevelSelectedToPlay carol \"My Level\" carol #FFB06AFF; wait 15.5; show; click HintButton; show; click Yes; show; click EditButton; show");
			List<string> shows = Host.Shows(play);
			Assert.Contains(turned, shows[0]);
			// Over five levels played, the hint asks for a rewarded ad first; then the recorded line is drawn where it was drawn.
			Assert.Contains("WatchAdConfirmationPanel", shows[1]);
			Assert.DoesNotContain("Line line", shows[1]);
			Assert.Contains("[ad] rewardedVideo shown", play);
			Assert.Contains("Line line (-0.40, 0.73, -1.00) to (0.60, -0.27, -1.00)", shows[2]);
			// Edit from play deletes the level's lines and opens it in the editor.
			Assert.Contains("scene Editor", shows[3]);
			Assert.Contains(turned, shows[3]);
			Assert.Empty(h.Rows("SELECT * FROM LEVEL_DETAILS WHERE Creator = 'carol' AND Object_Name = 'Line'"));
		}
	}
}
