using UnityEngine;

/// <summary>
/// Records the solution drawn while a level is test-played in EditPlay. Each finished line
/// becomes a LEVEL_DETAILS row of the level in PlayerData (Object_Name 'Line', Object_Type
/// 'Solution0'), in the form that ShowSolution draws back and PlayObjects counts.
/// </summary>
public static class RecordSolution
{
	/// <summary>
	/// True while lines are being recorded: PlayObjects sets it when EditPlay starts, Targetyy
	/// clears it once the level is cleared.
	/// </summary>
	public static bool create;

	/// <summary>
	/// The number of lines recorded in this test run; 0 means none.
	/// </summary>
	public static int pointer;

	/// <summary>
	/// Stores the line from start to end: the midpoint as its position, its angle in degrees as
	/// RotationZ and its length as ScaleX. For example, (0,0) to (0,4) is stored at (0,2), 90
	/// degrees, length 4.
	/// </summary>
	public static void Record(Vector3 start, Vector3 end)
	{
		float positionX = (start.x + end.x) / 2;
		float positionY = (start.y + end.y) / 2;
		float rotationZ = Mathf.Atan2(end.y - start.y, end.x - start.x) * Mathf.Rad2Deg;
		float scaleX = Vector3.Distance(start, end);

		SqliteDatabase sqlDB = new SqliteDatabase("config.db");
		string sql = "INSERT INTO LEVEL_DETAILS VALUES(@p0, @p1, 'Line', 'Solution0', @p2, @p3, 0, 0, 0, @p4, 0, @p5, 1, 1);";
		sqlDB.ExecuteNonQuery(sql, PlayerData.GetInstance().LastLevelName, PlayerData.GetInstance().LastLevelCreator,
			positionX, positionY, rotationZ, scaleX);
		pointer++;
	}
}
