using System.Linq;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void FirstLaunchBuildsTheDatabaseAndSendsANewPlayerToJoin()
	{
		using (Host h = new Host())
		{
			string output = h.Run("show");
			Assert.Contains("[scene] JoinScene", output);
			Assert.Equal(7, h.Rows("SELECT * FROM LEVELS WHERE Type = 'Standard'").Count);
			string[] tables = h.Rows("SELECT name FROM sqlite_master WHERE type = 'table'").Select(r => (string)r["name"]).ToArray();
			Assert.Equal(new[] { "LEVELS", "LEVEL_DETAILS", "FRIENDS", "FOLLOWING", "RATINGS", "USERINFO" }, tables);
		}
	}
}
