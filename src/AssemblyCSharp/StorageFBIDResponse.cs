/*
 * Handles an App42 storage query by reading UserName and FBID from the returned JSON documents. It
 * writes that Facebook id onto the matching leaderboard player and dispatches a photo event with
 * it. Exceptions are kept as text for getResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace AssemblyCSharp
{
	public class StorageFBIDResponse : App42CallBack 
	{
		private string result = string.Empty;
		
		public StorageFBIDResponse()
		{
		}
		
		public void OnSuccess(object response)
		{
			Storage storageObj = (Storage) response;
			IList<Storage.JSONDocument> jsonDocList =  storageObj.GetJsonDocList();
			string userName = string.Empty;
			string fbID = string.Empty;
			// Each document overwrites the previous values, so when several come back only the
			// last document's UserName and FBID are used.
			for (int i = 0; i < jsonDocList.Count; i++)
			{
				App42Log.Console("objectId is "+jsonDocList[i].GetDocId());
				App42Log.Console("jsonDoc is "+jsonDocList[i].GetJsonDoc());
				JsonData json = LitJson.JsonMapper.ToObject(jsonDocList[i].GetJsonDoc());
				userName = json["UserName"].ToString();
				fbID = json["FBID"].ToString();
			}
			
			// An empty document list leaves fbID empty, so nothing is updated or dispatched.
			if(fbID == string.Empty)
			{
				return;	
			}
			
			List<LeaderBoardPlayer> players = PlayerData.GetInstance().LeaderBoardPlayers;
			
			for(int i=0;i<players.Count;i++)
			{
				// Only the first player whose Name equals the user name gets the id. The photo
				// event fires even when no player matches.
				if(players[i].Name == userName)
				{
					players[i].FbID = fbID;
					break;
				}
			}
			
			EventManager.GetInstance().DispatchOnFBPhoto(fbID);
		}
		
		public void OnException(Exception e)
		{
			result =  e.ToString();
		}
		
		public string getResult()
		{
			return result;
		}
	}
}
