/*
 * Stores the seven-day ranking list fetched from App42 storage in the local SQLite config.db. For
 * each JSON document, OnSuccess raises SaveLevelController.rank7Days to the largest Rank7 seen. It
 * then updates a stored level's statistics, or inserts the level with its placed objects. After
 * the loop one success event carries rank7Days. OnException fires that same event for App42 error
 * codes 2600 through 2611 and the seven-day failed event for any other code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;


public class GetLevelsCallBack7Days : App42CallBack
{
    SqliteDatabase sqlDB;
    public GetLevelsCallBack7Days()
    {
    }

    public void OnSuccess(object response)
    {
        // A new connection object is assigned on every response, replacing the field's previous
        // value.
        sqlDB = new SqliteDatabase("config.db");
        Storage storageObj = (Storage)response;

        IList<Storage.JSONDocument> jsonDocList = storageObj.GetJsonDocList();

        for (int i = 0; i < jsonDocList.Count; i++)
        {
            App42Log.Console("objectId is " + jsonDocList[i].GetDocId());
            App42Log.Console("jsonDoc is " + jsonDocList[i].GetJsonDoc());
            SimpleJSON.JObject jsonResult = SimpleJSON.JSON.Parse(jsonDocList[i].GetJsonDoc());

            string name = jsonResult["Name"].Value;
            string creator = jsonResult["Creator"].Value;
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
            // This is a running maximum of Rank7 that is never lowered: a stored 6 and documents
            // ranked 1, 9 and 4 give 9. It is updated before the try, so a document whose SQL
            // fails still counts.
            if (SaveLevelController.rank7Days < rank7)
            {
                SaveLevelController.rank7Days = rank7;
            }
            string dateTime = jsonResult["DateTime"].Value;

            // Exceptions from the SQL steps are swallowed per document, so one failing document
            // does not stop the remaining documents from being stored.
            try
            {
                // The lookup matches on creator and name with no TYPE condition. Any row found
                // sends the document down the update path.
                string sql = "SELECT * FROM LEVELS WHERE CREATOR = '" + EscapeSql(creator) + "' and  NAME = '" + EscapeSql(name) + "'";
                DataTable tblLEVELS = sqlDB.ExecuteQuery(sql);
                if (tblLEVELS.Rows.Count != 0)
                {
                    // Restricted to User rows; floats are written in the invariant culture.
                    sql = "UPDATE LEVELS SET Difficulty = " + difficulty.ToString(CultureInfo.InvariantCulture) + ", Likes = " + likes + ", NumberOfPlays = " + numberOfPlays + ", NumberOfPlays7 = " + numberOfPlays7 + ", NumberOfPlays1 = " + numberOfPlays1 + ", Ratings = " + ratings.ToString(CultureInfo.InvariantCulture) + ", Ratings7 = " + ratings7.ToString(CultureInfo.InvariantCulture) + ", Ratings1 = " + ratings1.ToString(CultureInfo.InvariantCulture) + ", RankAll = " + rankAll + ",Rank7 = " + rank7 + ",Rank1 = " + rank1 + " WHERE TYPE = 'User' and  CREATOR = '" + EscapeSql(creator) + "' and  NAME = '" + EscapeSql(name) + "'";
                    sqlDB.ExecuteNonQuery(sql); // Update the table LEVELS                   
                }
                else
                {
                    // This insert has no column list, so the nineteen values must stay in the
                    // LEVELS column order, ending with date and user level number.
                    sql = "INSERT INTO LEVELS VALUES('" + EscapeSql(name) + "','" + EscapeSql(creator) + "','" + EscapeSql(displayName) + "','" + EscapeSql(played) + "'," + difficulty.ToString(CultureInfo.InvariantCulture) + "," + likes + "," + numberOfPlays + "," + numberOfPlays7 + "," + numberOfPlays1 + "," + ratings.ToString(CultureInfo.InvariantCulture) + "," + ratings7.ToString(CultureInfo.InvariantCulture) + "," + ratings1.ToString(CultureInfo.InvariantCulture) + ",'" + EscapeSql(type) + "','" + EscapeSql(status) + "'," + rank1 + "," + rank7 + "," + rankAll + ",'" + EscapeSql(dateTime) + "'," + userLevelNumber + ");";
                    sqlDB.ExecuteNonQuery(sql); // Insert into table LEVELS

                    // Objects are written only when the level is new. An already-stored level
                    // keeps its existing LEVEL_DETAILS rows.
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

                        sql = "INSERT INTO LEVEL_DETAILS VALUES('" + EscapeSql(name) + "','" + EscapeSql(creator) + "','" + EscapeSql(objectName) + "','" + EscapeSql(objectType) + "'," + positionX.ToString(CultureInfo.InvariantCulture) + "," + positionY.ToString(CultureInfo.InvariantCulture) + "," + positionZ.ToString(CultureInfo.InvariantCulture) + "," + rotationX.ToString(CultureInfo.InvariantCulture) + "," + rotationY.ToString(CultureInfo.InvariantCulture) + "," + rotationZ.ToString(CultureInfo.InvariantCulture) + "," + rotationW.ToString(CultureInfo.InvariantCulture) + "," + scaleX.ToString(CultureInfo.InvariantCulture) + "," + scaleY.ToString(CultureInfo.InvariantCulture) + "," + scaleZ.ToString(CultureInfo.InvariantCulture) + ");";
                        sqlDB.ExecuteNonQuery(sql); // Insert into table LEVEL_DETAILS                     
                    }
                }
            }
            catch (Exception)
            { }
        }

        // Raised exactly once per response, whatever the number of documents. An empty list passes
        // rank7Days unchanged.
        EventManager.GetInstance().DispatchOnGetLevelsRank7DaysSuccess(SaveLevelController.rank7Days);
    }

    public void OnException(Exception exception)
    {
        // The cast requires an App42Exception; any other type throws InvalidCastException before
        // an event is raised.
        App42Exception e = (App42Exception)exception;
        int appErrorCode = e.GetAppErrorCode();
        int httpErrorCode = e.GetHttpErrorCode();

        // Codes 2600 through 2611 are treated like an empty successful fetch and fire the success
        // event. For example, 2605 takes this branch and 2620 does not.
        if ((appErrorCode >= 2600) && (appErrorCode <= 2611))
        {
            EventManager.GetInstance().DispatchOnGetLevelsRank7DaysSuccess(SaveLevelController.rank7Days);
        }
        else
        {
            // Other failures raise the weekly failed event, so the weekly list grows from local rows.
            EventManager.GetInstance().DispatchGetLastRefreshDateTimeRank7DaysFailed();
        }
    }

    /// <summary>
    /// Doubles each single quote so the value fits inside a quoted SQL literal, so it's becomes
    /// it''s. Null becomes an empty string.
    /// </summary>
    private static string EscapeSql(string value)
    {
        return value == null ? string.Empty : value.Replace("'", "''");
    }
}
