/*
 * Copies level ratings from an App42 storage response into the local RATINGS table. For each JSON
 * document it reads creator, level name, player, rating, like and comment. It then updates the row
 * matching the first three, or inserts one if none exists. A failure on one document is caught and
 * the loop goes on. Success and exception both end by dispatching the ratings-finished event, so
 * listeners hear once per call.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;



public class GetRatingsCallBack : App42CallBack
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

            var creator=jsonObj1["LevelCreator"].Value;
            var player=jsonObj1["Player"].Value;
            var levelName= jsonObj1["LevelName"].Value;
            var comment=jsonObj1["Comment"].Value;
            var like=jsonObj1["Like"].Value;
            // AsInt makes the rating numeric, so it is written without quotes.
            var rating=jsonObj1["Rating"].AsInt;
            
            try
            {
                string stm = "SELECT * FROM RATINGS WHERE LEVELCREATOR = '" + SqlText.Escape(creator) + "' and LevelName = '" + SqlText.Escape(levelName) + "' and Player = '" + SqlText.Escape(player) + "'";
                
                DataTable dt=sqlDB.ExecuteQuery(stm);
                // Any matching row means update; none means insert.
                if (dt.Rows.Count != 0)
                {
                
                    string stm1 = "UPDATE RATINGS SET Rating = " + rating + ",  Like = '" + SqlText.Escape(like) + "',  Comment = '" + SqlText.Escape(comment) + "' WHERE LEVELCREATOR = '" + SqlText.Escape(creator) + "' and LevelName = '" + SqlText.Escape(levelName) + "' and Player = '" + SqlText.Escape(player) + "'";
                    sqlDB.ExecuteNonQuery(stm1);
                
                }
                else
                {

                    string stm1 = "INSERT INTO RATINGS VALUES('" + SqlText.Escape(creator) + "','" + SqlText.Escape(levelName) + "','" + SqlText.Escape(player) + "'," + rating + ",'" + SqlText.Escape(like) + "','" + SqlText.Escape(comment) + "');";
                    sqlDB.ExecuteNonQuery(stm1);
                
                }

                    
            }
            catch (Exception)
            {
            }
        }   

        EventManager.GetInstance().DispatchOnGetRatingsCallFinished();
	}

	public void OnException(Exception exception)
	{

		App42Exception e=(App42Exception)exception;
		int AppErrorCode = e.GetAppErrorCode();
		int HTTPErrorCode =  e.GetHttpErrorCode();

        // Failure raises the same finished event as success, carrying no error detail.
        EventManager.GetInstance().DispatchOnGetRatingsCallFinished();
    }
	

}
