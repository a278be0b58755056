/*
 * Builds a level's scene from its LEVEL_DETAILS rows when the scene starts. It first zeroes the
 * shared brain and target counters. In the Play scene it stores the count of saved Line rows as
 * MaxLines; in EditPlay it deletes those rows and sets RecordSolution.create. It then reads every
 * row for the current creator and level name, instantiates the public prefab that matches each
 * row's Object_Name, copies the stored position, rotation and scale, and links and groups teleport
 * ends.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public class PlayObjects : MonoBehaviour
{

    /// <summary>
    /// Prefab for rows named Target; each copy also adds one to EditorController.targetCount.
    /// </summary>
    public GameObject target;
    /// <summary>
    /// Prefab for rows whose Object_Name contains both Teleport and IN.
    /// </summary>
    public GameObject teleport1;
    /// <summary>
    /// Prefab for rows whose Object_Name contains both Teleport and OUT; creating one also links it
    /// to the latest IN end.
    /// </summary>
    public GameObject teleport2;
    public GameObject brain;
    public GameObject birdLine;
    public GameObject birdCircle;
    public GameObject teleport;
    public GameObject arrow;
    public GameObject fence;
    public GameObject blackBox;
    public GameObject whiteBox;
    public GameObject wheel;
    public GameObject WhiteRect;
    public GameObject BlackRect;
    public GameObject Triangle;
    public GameObject Ball;
    /// <summary>
    /// Scene object rather than a prefab: only its SpriteRenderer color is changed, and only in the
    /// Play scene.
    /// </summary>
    public GameObject BackGround;

    float timer;
    /// <summary>
    /// Kept as a field, so it starts null and holds the last created piece from one row to the
    /// next; the Highlight step at the end of the loop is skipped until it is set.
    /// </summary>
    GameObject levelObj;
    string name;
    bool tel;
    SqliteDatabase sqlDB;
    Scene scene;
    
    /// <summary>
    /// Both hold the PlayerData values after EscapeSql, ready to place between single quotes in the
    /// queries below.
    /// </summary>
    string levelName = string.Empty;
    string creator = string.Empty;

    void Start()
    {
        SoundManager1.GetInstance().musicSource.Stop();
        // The counters are static and shared with EditorController. They are zeroed before the
        // loop so each Target or Brain row adds exactly one: a level with two Target rows leaves
        // targetCount at 2 instead of adding to counts left by an earlier scene.
        EditorController.brainCount = 0;
        EditorController.targetCount = 0;
        sqlDB = new SqliteDatabase("config.db");
        // The active scene's name picks the branch below; a scene named neither Play nor EditPlay
        // goes straight to loading pieces.
        scene = SceneManager.GetActiveScene();
        levelName = EscapeSql(PlayerData.GetInstance().LastLevelName);
        creator = EscapeSql(PlayerData.GetInstance().LastLevelCreator);
        
        if (scene.name == "Play")
        {
            BackGround.GetComponent<SpriteRenderer>().color = PlayerData.GetInstance().LastBGColor;

            // SQLite matches column names without regard to case, so Creator here and creator
            // elsewhere name the same column. With 5 saved Line rows for this creator and name,
            // MaxLines becomes 5.
            string query = "select * from LEVEL_DETAILS where Creator = '" + creator + "' and Name = '" + levelName + "' and object_name ='Line'";
            DataTable dt1 = sqlDB.ExecuteQuery(query);
            PlayerPrefs.SetInt("MaxLines", dt1.Rows.Count);
        }
        else if (scene.name == "EditPlay" && PlayerData.GetInstance().LastLevelName != string.Empty)
        {
            try
            {
                // Clears earlier recorded Line rows so the test run starts with none stored for
                // this level.
                string deleteOldLevel = "delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line';";
                sqlDB.ExecuteNonQuery(deleteOldLevel);
                // Runs only if the delete did not throw, so create becomes true only after the old
                // rows are gone.
                RecordSolution.create = true;
            }
            catch (SqliteException)
            {
            }
        }

        // Declared outside the loop so an OUT row can reach the IN end made on an earlier row; the
        // OUT branch needs teleportIn to be set already.
        GameObject teleportIn = null;
        GameObject teleportOut = null;
        try
        {

            // Sorting by OBJECT_NAME groups rows of one kind together and decides which IN row is
            // the latest when an OUT row is read.
            string select = "select * from LEVEL_DETAILS where Creator = '" + creator + "' and Name = '" + levelName + "' ORDER BY OBJECT_NAME";
            DataTable dt = sqlDB.ExecuteQuery(select);

            // Line rows match no branch below, so levelObj keeps the previous piece (or none yet)
            // and only that piece is handled again at the end of the loop.
            foreach (DataRow dr in dt.Rows)
            {
                // Each branch follows the same steps: instantiate the prefab, then copy the stored
                // values. Convert.ToSingle turns each column into a float, and any value it cannot
                // convert throws, which ends the loop through the outer catch.
                if (dr["Object_Name"].ToString() == "BlackBox")
                {
                    levelObj = (GameObject) Instantiate (blackBox);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    // Rotation columns hold Euler angles in degrees; Quaternion.Euler turns them
                    // into the rotation Unity stores.
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "Target")
                {
                    levelObj = (GameObject) Instantiate (target);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                    
                    // Only Target rows add to targetCount, one per row.
                    EditorController.targetCount++;
                }

                if (dr["Object_Name"].ToString() == "BirdLine")
                {
                    levelObj = (GameObject) Instantiate (birdLine);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "BirdCircle")
                {
                    levelObj = (GameObject) Instantiate (birdCircle);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "Brain")
                {
                    levelObj = (GameObject) Instantiate (brain);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                    // Only Brain rows add to brainCount, one per row.
                    EditorController.brainCount++;
                }

                if (dr["Object_Name"].ToString() == "Arrow")
                {
                    levelObj = (GameObject) Instantiate (arrow);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "Fence")
                {
                    levelObj = (GameObject) Instantiate (fence);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                // Teleport rows are matched by substring rather than equality, so any name that
                // contains both Teleport and IN takes this branch.
                if (dr["Object_Name"].ToString().Contains("Teleport") && dr["Object_Name"].ToString().Contains("IN"))
                {
                    levelObj = (GameObject) Instantiate (teleport1);
                    // The stored name is kept as the instance name, so each end shows its row's
                    // name in the hierarchy.
                    levelObj.name = dr["Object_Name"].ToString();
                    // Overwritten by each IN row, so the next OUT row pairs with the IN end read
                    // most recently.
                    teleportIn = levelObj;
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString().Contains("Teleport") && dr["Object_Name"].ToString().Contains("OUT"))
                {
                    levelObj = (GameObject) Instantiate (teleport2);
                    levelObj.name = dr["Object_Name"].ToString();
                    teleportOut = levelObj;

                    // Each end's otherTeleport points to its partner, which lets a ball entering
                    // either end move to the other.
                    teleportIn.GetComponent<Teleport>().otherTeleport = teleportOut;
                    teleportOut.GetComponent<Teleport>().otherTeleport = teleportIn;

                    // A new empty GameObject named Teleport is created for every OUT row and
                    // becomes the parent of that pair.
                    GameObject parent = new GameObject();
                    parent.name = "Teleport";

                    // Assigning transform.parent keeps world position, so the IN end stays where
                    // it was placed. The new parent has unit scale and sits at the origin, so the
                    // OUT end's values set below mean the same in world and local terms.
                    teleportIn.transform.parent = parent.transform;
                    teleportOut.transform.parent = parent.transform;

                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                // The remaining branches use the same steps for their own prefab and update no
                // counters.
                if (dr["Object_Name"].ToString() == "WhiteBox")
                {
                    levelObj = (GameObject) Instantiate (whiteBox);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "WhiteRect")
                {
                    levelObj = (GameObject) Instantiate (WhiteRect);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "BlackRect")
                {
                    levelObj = (GameObject) Instantiate (BlackRect);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "Wheel")
                {
                    levelObj = (GameObject) Instantiate (wheel);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "Triangle")
                {
                    levelObj = (GameObject) Instantiate (Triangle);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                if (dr["Object_Name"].ToString() == "Ball")
                {
                    levelObj = (GameObject) Instantiate (Ball);
                    float posX = Convert.ToSingle(dr["PositionX"]);
                    float posY = Convert.ToSingle(dr["PositionY"]);
                    float posZ = Convert.ToSingle(dr["PositionZ"]);

                    levelObj.transform.position = new Vector3 (posX, posY, posZ);
                    levelObj.transform.rotation = Quaternion.Euler (new Vector3 (Convert.ToSingle (dr["RotationX"]), Convert.ToSingle (dr["RotationY"]), Convert.ToSingle (dr["RotationZ"])));
                    levelObj.transform.localScale = new Vector3 (Convert.ToSingle (dr["ScaleX"]), Convert.ToSingle (dr["ScaleY"]), Convert.ToSingle (dr["ScaleZ"]));
                }

                // Runs after every row, including rows that matched no branch, and calls
                // InActivateBorder on the current piece when it has a Highlight component.
                if (levelObj != null && levelObj.GetComponent<Highlight>() != null)
                {
                    levelObj.GetComponent<Highlight>().InActivateBorder();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Doubles every single quote, the SQL way to write a quote inside a quoted literal: it's
    /// becomes it''s. Null is returned as null, and concatenating null into a C# string adds
    /// nothing, so the query then compares with an empty value.
    /// </summary>
    static string EscapeSql(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }
}
