using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the creator status panel. Shows the creator in PlayerData.LastLevelCreator from USERINFO:
/// display name, follower count and number of levels, refreshed when that creator's profile
/// arrives from the store.
/// </summary>
public class UserStatusScript : MonoBehaviour {

	/// <summary>
	/// Static, so it outlives scene loads: set while the panel is shown, so LevelsDisplayController
	/// reopens the status page on return; OnLevelSelectedToPlay clears it.
	/// </summary>
	public static bool status;

	public Text UserDisplayName;
	public Text NumberOfFollowers;
	public Text NumberOfLevels;

	void OnEnable()
	{
		status = true;
		EventManager.GetInstance().OnGetUserInfoSuccessful += OnGetUserInfoSuccessful;
		ShowCreator();
	}

	void OnDisable()
	{
		EventManager.GetInstance().OnGetUserInfoSuccessful -= OnGetUserInfoSuccessful;
	}

	/// <summary>
	/// Profiles of other users, such as followed creators, are ignored.
	/// </summary>
	void OnGetUserInfoSuccessful(string userCreatorId)
	{
		if(userCreatorId == PlayerData.GetInstance().LastLevelCreator)
		{
			ShowCreator();
		}
	}

	/// <summary>
	/// Until the creator has a USERINFO row the name comes from PlayerData and the counts are
	/// left blank.
	/// </summary>
	void ShowCreator()
	{
		SqliteDatabase sqlDB = new SqliteDatabase("config.db");
		string query = "SELECT * FROM USERINFO WHERE UserCreatorID = @p0";
		DataTable dt = sqlDB.ExecuteQuery(query, PlayerData.GetInstance().LastLevelCreator);
		if(dt.Rows.Count > 0)
		{
			DataRow dr = dt.Rows[0];
			UserDisplayName.text = dr["UserDisplayName"].ToString();
			NumberOfFollowers.text = dr["NumberOfFollowers"].ToString();
			NumberOfLevels.text = dr["NumberOfLevels"].ToString();
		}
		else
		{
			UserDisplayName.text = PlayerData.GetInstance().LastLevelDisplayName;
			NumberOfFollowers.text = string.Empty;
			NumberOfLevels.text = string.Empty;
		}
	}
}
