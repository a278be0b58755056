/*
 * Checks whether the server has published a newer seven-day ranking. When LastUpdatedRanking7Day
 * from the first document sorts after PlayerData's LastRefreshDate7Days, it stores the new value,
 * clears the remembered last level, saves progress and resets local Rank7 values. The result flag
 * goes out in one event.
 */
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using System.Collections.Generic;
using System.Net.Mail;
using SimpleJSON;
using UnityEngine;

// Callback for the Last Refresh Date Time
public class lastRefreshDateTime7Days : App42CallBack
{
    public void OnSuccess(object response)
    {
        bool newRank = false;
        Storage storageObj = (Storage)response;

        IList<Storage.JSONDocument> jsonDocList = storageObj.GetJsonDocList();

        for (int i = 0; i < jsonDocList.Count; i++)
        {
            App42Log.Console("objectId is " + jsonDocList[i].GetDocId());
            App42Log.Console("jsonDoc is " + jsonDocList[i].GetJsonDoc());
        }
        // Only the first document is read, so the list must hold at least one; the loop above only
        // logs.
        SimpleJSON.JObject jsonResult = SimpleJSON.JSON.Parse(jsonDocList[0].GetJsonDoc());

        string lastUpdatedRanking = jsonResult["LastUpdatedRanking7Day"].Value;
        int result = lastUpdatedRanking.CompareTo(PlayerData.GetInstance().LastRefreshDate7Days);
        if (result > 0)
        {
            PlayerData.GetInstance().LastRefreshDate7Days = lastUpdatedRanking;
            PlayerData.GetInstance().LastLevelCreator = string.Empty;
            PlayerData.GetInstance().LastLevelDisplayName = string.Empty;
            PlayerData.GetInstance().LastLevelName = string.Empty;
            SaveData.SaveProgress();
            newRank = true;

            SqliteDatabase sqlDB = new SqliteDatabase("config.db");
            // Sets Rank7 to 10000 in every User row. Rows that GetLevelsCallBack7Days later
            // matches get real ranks written back.
            string sql = "UPDATE LEVELS SET RANK7 = '10000' WHERE Type = 'User' ";
            sqlDB.ExecuteNonQuery(sql); // Update the table LEVELS

        }
        else
        {
            newRank = false;
        }

        EventManager.GetInstance().DispatchGetLastRefreshDateTimeRank7DaysSucess(newRank);
    }

    public void OnException(Exception e)
    {
        EventManager.GetInstance().DispatchGetLastRefreshDateTimeRank7DaysFailed();
    }
}
