/*
 * Completes a level submission. OnSuccess marks the matching LEVELS row in config.db as Complete
 * and then raises the success event. It then asks App42 custom code SendPushMessage to run with
 * the level's creator and name, using the logged-in user as the display name; SendMessageCallBack
 * ignores that call's outcome. A failure only raises the failed event and leaves the local row
 * unchanged.
 */
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using System.Net.Mail;
using SimpleJSON;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp.customcode;

//Callback class for Saving Level Data
public class SaveDataCallBack : App42CallBack
{
	public void OnSuccess(object response)
	{
        JSONClass jsonResult = (JSONClass)response;
        string levelName = jsonResult["LevelName"].Value;
        string creator = jsonResult["Creator"].Value;
        SqliteDatabase sqlDB = new SqliteDatabase("config.db");
        string sql = "UPDATE LEVELS SET STATUS = 'Complete' WHERE CREATOR = '" + EscapeSql(creator) + "' and  NAME = '" + EscapeSql(levelName) + "'";
        sqlDB.ExecuteNonQuery(sql); // Update the table LEVELS 

        EventManager.GetInstance().DispatchOnSubmitLevelSuccess();

        CustomCodeService customCodeService = App42API.BuildCustomCodeService();
        JSONClass dataCustomCode = new JSONClass();
        dataCustomCode.Add("Creator", (JObject)creator);
        dataCustomCode.Add("Name", (JObject)levelName);
        dataCustomCode.Add("DisplayName", (JObject)PlayerData.GetInstance().LoggedInUser);
        customCodeService.RunJavaCode("SendPushMessage", dataCustomCode, new SendMessageCallBack());
    }

    public void OnException(Exception e)
    {
        EventManager.GetInstance().DispatchOnSubmitLevelFailed();
    }

    /// <summary>
    /// Doubles each single quote so the value fits inside a quoted SQL literal; null becomes an
    /// empty string.
    /// </summary>
    private static string EscapeSql(string value)
    {
        return value == null ? string.Empty : value.Replace("'", "''");
    }
}
