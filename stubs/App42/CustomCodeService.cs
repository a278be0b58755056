// Stand-in for the App42 cloud SDK's custom code service and for the game's server functions that
// it runs. They work on the local document store, in the db named by CustomCodeService.DbName:
// "SaveLevel", "SubmitRating", "AddRemoveFollower" and "SendPushMessage". Answers come on the next frame.
using System;
using System.Text.Json.Nodes;
using SimpleJSON;

namespace com.shephertz.app42.paas.sdk.csharp.customcode
{
	public class CustomCodeService
	{
		/// <summary>The db the functions write to: the one the game's storage queries read.</summary>
		public static string DbName = "YOUR_APP42_DB_NAME";

		public void RunJavaCode(string name, JSONClass body, App42CallBack cb)
		{
			if (Reply.Offline(cb))
				return;
			JsonObject doc = body == null ? new JsonObject() : (JsonObject)JsonNode.Parse(body.ToString());
			JSONClass answer;
			switch (name)
			{
				case "SaveLevel": answer = SaveLevel(doc); break;
				case "SubmitRating": answer = SubmitRating(doc); break;
				case "AddRemoveFollower": answer = AddRemoveFollower(doc); break;
				case "SendPushMessage": answer = new JSONClass(); answer.Add("Sent", true); break;
				default:
					Reply.Failure(cb, new App42Exception("Not Found: no custom code named '" + name + "'", 404, 1800));
					return;
			}
			if (answer == null)
				Reply.Failure(cb, new App42Exception("Bad Request: '" + name + "' is missing fields it needs", 400, 1400));
			else
				Reply.Success(cb, answer);
		}

		/// <summary>
		/// Stores the level in LEVELS, replacing the one with the same Creator and Name; a new level
		/// adds one to NumberOfLevels of the creator's USERS document.
		/// </summary>
		static JSONClass SaveLevel(JsonObject doc)
		{
			string creator = Field(doc, "Creator");
			string levelName = Field(doc, "Name");
			if (creator == null || levelName == null)
				return null;
			bool isNew = !Replace("LEVELS", doc, "Creator", "Name");
			if (isNew)
				AddToCounter(creator, "NumberOfLevels", 1);
			JSONClass answer = new JSONClass();
			answer.Add("LevelName", levelName);
			answer.Add("Creator", creator);
			return answer;
		}

		/// <summary>Stores the rating in RATINGS, replacing the player's earlier rating of the level.</summary>
		static JSONClass SubmitRating(JsonObject doc)
		{
			string tableKey = Field(doc, "TableKey");
			string player = Field(doc, "Player");
			if (tableKey == null || player == null)
				return null;
			Replace("RATINGS", doc, "TableKey", "Player");
			JSONClass answer = new JSONClass();
			answer.Add("TableKey", tableKey);
			answer.Add("Player", player);
			return answer;
		}

		/// <summary>
		/// "Add" keeps {Follower, Leader} in FOLLOWERS once and adds one to the leader's
		/// NumberOfFollowers in USERS; "Remove" deletes it and takes one off, if it was there.
		/// </summary>
		static JSONClass AddRemoveFollower(JsonObject doc)
		{
			string follower = Field(doc, "Follower");
			string leader = Field(doc, "Leader");
			string option = Field(doc, "Option");
			if (follower == null || leader == null || (option != "Add" && option != "Remove"))
				return null;
			StoredDoc existing = null;
			foreach (StoredDoc d in DocumentStore.All(DbName, "FOLLOWERS"))
				if (Field(d.Json, "Follower") == follower && Field(d.Json, "Leader") == leader)
					existing = d;
			if (option == "Add" && existing == null)
			{
				DocumentStore.Insert(DbName, "FOLLOWERS", new JsonObject { ["Follower"] = follower, ["Leader"] = leader });
				AddToCounter(leader, "NumberOfFollowers", 1);
			}
			else if (option == "Remove" && existing != null)
			{
				DocumentStore.Delete(DbName, "FOLLOWERS", existing);
				AddToCounter(leader, "NumberOfFollowers", -1);
			}
			JSONClass answer = new JSONClass();
			answer.Add("Follower", follower);
			answer.Add("Leader", leader);
			answer.Add("Option", option);
			return answer;
		}

		/// <summary>Overwrites the document that has the same two key fields; false when there was none.</summary>
		static bool Replace(string collection, JsonObject doc, string key1, string key2)
		{
			foreach (StoredDoc d in DocumentStore.All(DbName, collection))
			{
				if (Field(d.Json, key1) == Field(doc, key1) && Field(d.Json, key2) == Field(doc, key2))
				{
					d.Json = doc;
					DocumentStore.Save(DbName, collection, d);
					return true;
				}
			}
			DocumentStore.Insert(DbName, collection, doc);
			return false;
		}

		static void AddToCounter(string userCreatorId, string counter, int step)
		{
			StoredDoc user = DocumentStore.FindFirst(DbName, "USERS", "UserCreatorID", userCreatorId);
			if (user == null)
				return;
			user.Json[counter] = Math.Max(0, DocumentStore.Counter(user.Json[counter]) + step);
			DocumentStore.Save(DbName, "USERS", user);
		}

		static string Field(JsonObject doc, string key)
		{
			return DocumentStore.Text(doc[key]);
		}
	}
}
