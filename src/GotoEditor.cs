/*
 * Before opening the Editor scene, deletes the stored Line rows of the level named in PlayerData,
 * so it reopens without recorded solution lines, and resets RecordSolution.pointer to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class GotoEditor : MonoBehaviour {

    SqliteDatabase sqlDB;
    string levelName = string.Empty;
    string creator = string.Empty;

    // Use this for initialization
    void Start()
    {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShiftScene()
    {
        sqlDB = new SqliteDatabase("config.db");
        levelName = EscapeSql(PlayerData.GetInstance().LastLevelName);
        creator = EscapeSql(PlayerData.GetInstance().LastLevelCreator);
        SoundManager1.GetInstance().PlaySingle("BtnSound");

        // EscapeSql has already doubled any quote in both values, so the name it's reaches the
        // query as it''s.
        string deleteOldLevel = "delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line'";
        sqlDB.ExecuteNonQuery(deleteOldLevel);
        RecordSolution.pointer = 0;

        SceneManager.LoadScene("Editor");
    }

    static string EscapeSql(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }
}
