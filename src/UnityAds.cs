/// <summary>
/// Counts finished games so an ad is shown every numberOfGamesToPlayToShowAd games.
/// </summary>
public static class UnityAds
{
	/// <summary>
	/// Static, so the count runs on across scene loads; it is not saved.
	/// </summary>
	public static int gameCount;
	public static int numberOfGamesToPlayToShowAd = 3;
}
