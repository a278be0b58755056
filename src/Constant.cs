/// <summary>
/// The backend's keys and the name of its document store. These are placeholders; the real
/// values go here before a release.
/// </summary>
public class Constant
{
	public string apiKey = "YOUR_APP42_API_KEY";
	public string secretKey = "YOUR_APP42_SECRET_KEY";
	public string dbName = "YOUR_APP42_DB_NAME";
}
