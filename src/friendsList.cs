/*
 * Replaces the local FRIENDS table in config.db with the friend list App42 returns. OnSuccess
 * empties the table, inserts a name, id and picture row per friend, records the count in
 * SaveLevelController.DebugMessage and raises the success event. A failure raises the failed event
 * and logs the exception, leaving FRIENDS as it was.
 */
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.social;

public class friendsList : App42CallBack
{
    public friendsList()
    {
    }

    public void OnSuccess(object response)
    {
        SqliteDatabase sqlDB = new SqliteDatabase("config.db");

        Social social = (Social)response;
        App42Log.Console("userName is" + social.GetUserName());

        // Deleting before inserting makes the table a copy of the latest list rather than a
        // growing collection; an empty list leaves it empty.
        string sql = "DELETE FROM FRIENDS";
        sqlDB.ExecuteNonQuery(sql); // Delete data

        SaveLevelController.DebugMessage = "App42 Success:" + social.GetFriendList().Count + "Friends";
        for (int i = 0; i < social.GetFriendList().Count; i++)
        {
            App42Log.Console("Installed is : " + social.GetFriendList()[i].GetInstalled());
            App42Log.Console("Id is : " + social.GetFriendList()[i].GetId());
            App42Log.Console("Name is : " + social.GetFriendList()[i].GetName());
            App42Log.Console("Pic is : " + social.GetFriendList()[i].GetPicture());
            sql = "INSERT INTO FRIENDS VALUES('" + EscapeSql(social.GetFriendList()[i].GetName()) + "','" + EscapeSql(social.GetFriendList()[i].GetId()) + "','" + EscapeSql(social.GetFriendList()[i].GetPicture()) + "')";
            sqlDB.ExecuteNonQuery(sql); // Insert into table FRIENDS   
        }
        // The payload joins text and count, so three friends give Friends3.
        EventManager.GetInstance().DispatchOnGetFriendsSuccess("Friends" + social.GetFriendList().Count);
    }

    public void OnException(Exception e)
    {
        EventManager.GetInstance().DispatchOnGetFriendsFailed();
        App42Log.Console("Exception : " + e);
        SaveLevelController.DebugMessage = "Exception:" + e;
    }

    private static string EscapeSql(string value)
    {
        return value == null ? string.Empty : value.Replace("'", "''");
    }
}
