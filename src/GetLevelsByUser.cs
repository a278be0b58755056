/*
 * Copies a user's levels from App42 storage into the local SQLite config.db. OnSuccess parses each
 * JSON document and raises SaveLevelController.lastUserLevel to the highest UserLevelNumber seen.
 * It then refreshes the statistics of a matching User row in LEVELS, or inserts a new LEVELS row
 * plus one LEVEL_DETAILS row per placed object. A per-document event follows each write that
 * succeeds, and after the loop a completion event carries the last document's creator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;


public class GetLevelsByUser : App42CallBack
{
    /// <summary>
    /// A new connection object is assigned on every OnSuccess call, and only that method uses it.
    /// </summary>
    SqliteDatabase sqlDB;
    public GetLevelsByUser()
    {
    }

    public void OnSuccess(object response)
    {
        sqlDB = new SqliteDatabase("config.db");
        Storage storageObj = (Storage)response;

        IList<Storage.JSONDocument> jsonDocList = storageObj.GetJsonDocList();
        // Holds the Creator of the document processed most recently. It stays empty when the list
        // has no documents, which suppresses the completion event at the end.
        string creatorLastLevel = string.Empty;

        for (int i = 0; i < jsonDocList.Count; i++)
        {
            App42Log.Console("objectId is " + jsonDocList[i].GetDocId());
            App42Log.Console("jsonDoc is " + jsonDocList[i].GetJsonDoc());
            SimpleJSON.JObject jsonResult = SimpleJSON.JSON.Parse(jsonDocList[i].GetJsonDoc());

            string name = jsonResult["Name"].Value;
            creatorLastLevel = jsonResult["Creator"].Value;
            string displayName = jsonResult["DisplayName"].Value;
            string played = jsonResult["Played"].Value;
            float difficulty = jsonResult["Difficulty"].AsFloat;
            int likes = jsonResult["Likes"].AsInt;
            int numberOfPlays = jsonResult["NumberOfPlays"].AsInt;
            int numberOfPlays7 = jsonResult["NumberOfPlays7"].AsInt;
            int numberOfPlays1 = jsonResult["NumberOfPlays1"].AsInt;
            float ratings = jsonResult["Ratings"].AsFloat;
            float ratings7 = jsonResult["Ratings7"].AsFloat;
            float ratings1 = jsonResult["Ratings1"].AsFloat;
            string type = jsonResult["Type"].Value;
            string status = jsonResult["Status"].Value;
            int rank1 = jsonResult["Rank1"].AsInt;
            int rank7 = jsonResult["Rank7"].AsInt;
            int rankAll = jsonResult["RankAll"].AsInt;
            int userLevelNumber = jsonResult["UserLevelNumber"].AsInt;
            // This is a running maximum kept across calls and never lowered: a stored 3 and
            // documents numbered 2, 5 and 4 give 5. It is updated before the try, so a document
            // whose SQL fails still counts.
            if (SaveLevelController.lastUserLevel < userLevelNumber)
            {
                SaveLevelController.lastUserLevel = userLevelNumber;
            }
            string dateTime = jsonResult["DateTime"].Value;

            // Any exception from the SQL steps is caught and dropped. The failing document then
            // raises no event, and the loop moves on to the next one.
            try
            {

                // The existence test is scoped to User rows with this creator and name. Any match
                // takes the update path; otherwise the level is inserted.
                string sql = "SELECT * FROM LEVELS WHERE TYPE = 'User' and CREATOR = '" + EscapeSql(creatorLastLevel) + "' and  NAME = '" + EscapeSql(name) + "'";
                DataTable tblLEVELS = sqlDB.ExecuteQuery(sql);
                if (tblLEVELS.Rows.Count != 0)
                {
                    // Only the statistics and the three ranks are refreshed. Name, display name,
                    // played, type, status, date and user level number keep their stored values.
                    // Floats use the invariant culture so that a decimal comma never reaches the
                    // SQL.
                    sql = "UPDATE LEVELS SET Difficulty = " + difficulty.ToString(CultureInfo.InvariantCulture) + ", Likes = " + likes + ", NumberOfPlays = " + numberOfPlays + ", NumberOfPlays7 = " + numberOfPlays7 + ", NumberOfPlays1 = " + numberOfPlays1 + ", Ratings = " + ratings.ToString(CultureInfo.InvariantCulture) + ", Ratings7 = " + ratings7.ToString(CultureInfo.InvariantCulture) + ", Ratings1 = " + ratings1.ToString(CultureInfo.InvariantCulture) + ", RankAll = " + rankAll + ",Rank7 = " + rank7 + ",Rank1 = " + rank1 + " WHERE TYPE = 'User' and CREATOR = '" + EscapeSql(creatorLastLevel) + "' and  NAME = '" + EscapeSql(name) + "'";
                    sqlDB.ExecuteNonQuery(sql); // Update the table LEVELS                    
                }
                else
                {
                    // This insert has no column list, so the value order (name, creator, display
                    // name, played, difficulty, likes, three play counts, three ratings, type,
                    // status, Rank1, Rank7, RankAll, date, user level number) must match the
                    // LEVELS column order.
                    sql = "INSERT INTO LEVELS VALUES('" + EscapeSql(name) + "','" + EscapeSql(creatorLastLevel) + "','" + EscapeSql(displayName) + "','" + EscapeSql(played) + "'," + difficulty.ToString(CultureInfo.InvariantCulture) + "," + likes + "," + numberOfPlays + "," + numberOfPlays7 + "," + numberOfPlays1 + "," + ratings.ToString(CultureInfo.InvariantCulture) + "," + ratings7.ToString(CultureInfo.InvariantCulture) + "," + ratings1.ToString(CultureInfo.InvariantCulture) + ",'" + EscapeSql(type) + "','" + EscapeSql(status) + "'," + rank1 + "," + rank7 + "," + rankAll + ",'" + EscapeSql(dateTime) + "'," + userLevelNumber + ");";
                    sqlDB.ExecuteNonQuery(sql); // Insert into table LEVELS

                    // Object rows are written only on the insert path, so a level already stored
                    // keeps its existing LEVEL_DETAILS rows. Each object adds a position, a
                    // four-part rotation and a scale.
                    for (int j = 0; j < jsonResult["Objects"].Count; j++)
                    {
                        string objectName = jsonResult["Objects"][j]["ObjectName"].Value;
                        string objectType = jsonResult["Objects"][j]["ObjectType"].Value;
                        float positionX = jsonResult["Objects"][j]["PositionX"].AsFloat;
                        float positionY = jsonResult["Objects"][j]["PositionY"].AsFloat;
                        float positionZ = jsonResult["Objects"][j]["PositionZ"].AsFloat;
                        float rotationX = jsonResult["Objects"][j]["RotationX"].AsFloat;
                        float rotationY = jsonResult["Objects"][j]["RotationY"].AsFloat;
                        float rotationZ = jsonResult["Objects"][j]["RotationZ"].AsFloat;
                        float rotationW = jsonResult["Objects"][j]["RotationW"].AsFloat;
                        float scaleX = jsonResult["Objects"][j]["ScaleX"].AsFloat;
                        float scaleY = jsonResult["Objects"][j]["ScaleY"].AsFloat;
                        float scaleZ = jsonResult["Objects"][j]["ScaleZ"].AsFloat;

                        sql = "INSERT INTO LEVEL_DETAILS VALUES('" + EscapeSql(name) + "','" + EscapeSql(creatorLastLevel) + "','" + EscapeSql(objectName) + "','" + EscapeSql(objectType) + "'," + positionX.ToString(CultureInfo.InvariantCulture) + "," + positionY.ToString(CultureInfo.InvariantCulture) + "," + positionZ.ToString(CultureInfo.InvariantCulture) + "," + rotationX.ToString(CultureInfo.InvariantCulture) + "," + rotationY.ToString(CultureInfo.InvariantCulture) + "," + rotationZ.ToString(CultureInfo.InvariantCulture) + "," + rotationW.ToString(CultureInfo.InvariantCulture) + "," + scaleX.ToString(CultureInfo.InvariantCulture) + "," + scaleY.ToString(CultureInfo.InvariantCulture) + "," + scaleZ.ToString(CultureInfo.InvariantCulture) + ");";
                        sqlDB.ExecuteNonQuery(sql); // Insert into table LEVEL_DETAILS                     
                    }
                }
                // Raised once for each document whose writes succeeded. It passes the running
                // maximum, not this document's own level number.
                EventManager.GetInstance().DispatchOnGetLevelsByUserSuccess(SaveLevelController.lastUserLevel, creatorLastLevel, name);
            }
            catch (Exception)
            {
            }
        }

        // The test looks only at the last document's Creator, so a final document with an empty
        // Creator also suppresses the completion event.
        if(creatorLastLevel != string.Empty)
        {
            EventManager.GetInstance().DispatchOnGetLevelsByUserSuccessComplete(creatorLastLevel);
        }
    }

    public void OnException(Exception e)
    {
        // The cast requires an App42Exception; any other exception type throws
        // InvalidCastException here.
        App42Exception exception = (App42Exception)e;
        int appErrorCode = exception.GetAppErrorCode();
        int httpErrorCode = exception.GetHttpErrorCode();
    }

    /// <summary>
    /// Prepares text for a single-quoted SQL literal by doubling each quote, so it's becomes it''s.
    /// Null becomes an empty string.
    /// </summary>
    private static string EscapeSql(string value)
    {
        return value == null ? string.Empty : value.Replace("'", "''");
    }
}
