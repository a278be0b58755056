/*
 * Stores suggested users from an App42 storage response in the local USERINFO table. An existing
 * UserCreatorID row gets new follower count, level count and picture; otherwise a row is inserted.
 * After each stored user, the user-info-successful event is dispatched with that ID. On exception,
 * App42 error codes 2600 to 2611 dispatch the rank-all success event with
 * SaveLevelController.rank, and any other code dispatches rank-all failed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;



public class GetSuggestedUserInfoCallBack : App42CallBack
{

	SqliteDatabase sqlDB;

	public void OnSuccess(object response)
	{
        
        // A new database handle on each response.
        sqlDB=new SqliteDatabase("config.db");

        Storage obj = (Storage)response;  
        IList<Storage.JSONDocument> jsonDocList = obj.GetJsonDocList();
        for(int i=0;i<jsonDocList.Count;i++)
        {
            SimpleJSON.JObject jsonObj1 = SimpleJSON.JSON.Parse(jsonDocList[i].GetJsonDoc());

            var displayName=jsonObj1["UserDisplayName"].Value;
            var userName=jsonObj1["UserCreatorID"].Value;
            var imageSrc= jsonObj1["UserProfilePic"].Value;
            var followers=jsonObj1["NumberOfFollowers"].AsInt;
            var levelCount=jsonObj1["NumberOfLevels"].AsInt;

            try
            {
                string stm = "SELECT * FROM USERINFO WHERE UserCreatorID = '" + SqlText.Escape(userName) + "'";
                
                DataTable dt=sqlDB.ExecuteQuery(stm);
                if (dt.Rows.Count != 0)
                {
                
                    // An existing row keeps its display name and its last column; only these three
                    // fields change.
                    string stm1 = "UPDATE USERINFO SET NumberOfFollowers = " + followers + ", NumberOfLevels = "+levelCount+", UserProfilePic = '"+SqlText.Escape(imageSrc)+"' WHERE UserCreatorID = '" + SqlText.Escape(userName) + "'";
                    sqlDB.ExecuteNonQuery(stm1);
                
                }
                else
                {

                    // Inserted rows get 'Y' in the last column.
                    string stm1 = "INSERT INTO USERINFO VALUES('" + SqlText.Escape(displayName) + "','" + SqlText.Escape(userName) + "','" + SqlText.Escape(imageSrc) + "'," + followers + "," + levelCount + ",'Y');";
                    sqlDB.ExecuteNonQuery(stm1);
                
                }

                    // Inside the try after the write, so a user whose query or write throws is not
                    // announced.
                    EventManager.GetInstance().DispatchOnGetUserInfoSuccessful(userName);
            }
            catch (Exception)
            {
            }
        }
    }

	public void OnException(Exception exception)
	{
		
		App42Exception e=(App42Exception)exception;
		int AppErrorCode = e.GetAppErrorCode();
		int HTTPErrorCode =  e.GetHttpErrorCode();

        // Codes in this range are reported as a rank-all success rather than a failure.
        if (AppErrorCode >= 2600 && AppErrorCode <= 2611 )
        {
            
            EventManager.GetInstance().DispatchOnGetLevelsRankAllSuccess(SaveLevelController.rank);
        }
        else
        {
            EventManager.GetInstance().DispatchOnGetLevelsRankAllFailed();
        }

    }
	

}
