/// <summary>
/// A leaderboard entry: the player's name and, once StorageFBIDResponse finds it, the Facebook id.
/// </summary>
public class LeaderBoardPlayer
{
	public string Name;
	public string FbID;
}
