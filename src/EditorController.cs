/*
 * Runs the level editor scene. Buttons spawn pieces at the origin, touch input moves, scales and
 * rotates the piece under the finger, and saving writes the level to the local SQLite database
 * before loading "EditPlay". Spawning leaves g null. handle() sets g from a raycast when the first
 * finger comes down and clears it when that finger lifts, so only a touched piece is changed.
 * Saving goes through GetLevelName, which either asks for a name (OnContinue rejects a name the
 * creator already used) or reuses PlayerData's last name; SaveLevel then replaces the LEVELS row
 * and the LEVEL_DETAILS rows for that name and creator. DataRow, DataTable and SqlText carry and
 * quote the query data.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using System;
using System.Globalization;

public class EditorController : MonoBehaviour
{
    public GameObject teleport1;
    public GameObject teleport2;
    public GameObject target;
    public GameObject brain;
    public GameObject birdLine;
    public GameObject birdCircle;
    public GameObject teleport;
    public GameObject arrow;
    public GameObject blackBox;
    public GameObject whiteBox;
    [SerializeField]
    private MessagePanel messagePanelManual;
    public GameObject getLevelNameScreen;
    /// <summary>
    /// Static, so loading a scene does not reset them. SaveLevel sets them to the saved level's
    /// creator and name, and Reset uses them to pick which LEVEL_DETAILS rows to delete.
    /// </summary>
    public static string creator;
    public static string level_Name;
    public Text givenLevelName;

    /// <summary>
    /// The piece being dragged or pinched. handle() sets it from a raycast hit and clears it when
    /// the first touch ends; the spawn buttons hold it only long enough to read the new piece's
    /// scale.
    /// </summary>
    private GameObject g = null;
    private GameObject selectedObject;
    /// <summary>
    /// Caps brain and target spawns at one each. Nothing here lowers them, so once a target is
    /// placed b1 does nothing, and as statics they keep their value across scene loads.
    /// </summary>
    public static int brainCount = 0;
    public static int targetCount = 0;

    /// <summary>
    /// Only colliders on these layers can be picked up by a touch.
    /// </summary>
    public LayerMask rayCastLayer;
    RaycastHit2D hit;

    /// <summary>
    /// None: nothing held. move: one finger drags g. scaleRotation: a second finger came down
    /// during a drag, and its movement now scales and turns g.
    /// </summary>
    private enum State { None, move, scaleRotation }
    private State state;

    Vector3 worldPointTouched;
    /// <summary>
    /// World point where the first finger touched; the pinch rotation is the angle from here to the
    /// second finger.
    /// </summary>
    Vector3 startPos;

    //scaling and rotating
    Vector3 firstFingerPos;
    Vector3 secondFingerPos;
    Vector3 initialScale;
    /// <summary>
    /// Finger positions from the previous pinch frame, ordered by height. Their distance is the
    /// "before" spread that the current spread is compared with.
    /// </summary>
    Vector3 topFinger;
    Vector3 bottomFinger;

    /// <summary>
    /// The scale last applied. scaleX is checked against the limits on the following frame, so the
    /// limits act one step late.
    /// </summary>
    float scaleX;
    float scaleY;
    float scaleZ;

    /// <summary>
    /// Numbers teleport pairs for their names. Static, so a reloaded editor keeps counting from the
    /// last value.
    /// </summary>
    static int numberOfTeleports;

    SqliteDatabase sqlDB;

    Scene scene;

    public Text DebugText;
    /// <summary>
    /// Pinch factor applied to initialScale. It is reset to 1 when a pinch starts and moves by 0.01
    /// per frame in which the second finger moves.
    /// </summary>
    float percentage = 1;
    static bool MakeLevel=true; 


    /// <summary>
    /// sqlDB must be opened here before Reset, OnContinue or SaveLevel run a query.
    /// </summary>
    void Start()
    {
        getLevelNameScreen.SetActive(false);
        messagePanelManual.gameObject.SetActive(false);
        sqlDB=new SqliteDatabase("config.db");
        scene = SceneManager.GetActiveScene();
        g = null;

    }

    // Update is called once per frame
    void Update()
    {
        // Only touches are read each frame; the mouse does not move pieces here.
        handle();
    }

    /// <summary>
    /// Spawns the single target at the origin; later calls do nothing once targetCount is 1.
    /// </summary>
    public void b1()
    {
        if (targetCount < 1)
        {
            g = (GameObject)Instantiate(target, Vector3.zero, Quaternion.identity);
            // A pinch takes the touched piece's own scale when it begins. g is cleared so the new
            // piece is not dragged until it is touched.
            initialScale = g.transform.localScale;
            g = null;
            targetCount++;
        }
    }

    /// <summary>
    /// Spawns the single brain at the origin, as b1 does for the target.
    /// </summary>
    public void b2()
    {
        if (brainCount < 1)
        {
            g = (GameObject)Instantiate(brain, Vector3.zero, Quaternion.identity);
            initialScale = g.transform.localScale;
            g = null;
            brainCount++;
        }
    }

    public void b3()
    {
        g = (GameObject)Instantiate(arrow, Vector3.zero, Quaternion.identity);
        initialScale = g.transform.localScale;
        g = null;
    }

    public void b4()
    {
        g = (GameObject)Instantiate(birdLine, Vector3.zero, Quaternion.identity);
        initialScale = g.transform.localScale;
        g = null;
    }

    /// <summary>
    /// Spawns a teleport and renames its two ends so each pair is distinct. The counter is raised
    /// first, so with no earlier teleports the ends are "Teleport_1_IN" and "Teleport_1_OUT", and
    /// the next pair gets 2.
    /// </summary>
    public void b5()
    {
        g = (GameObject)Instantiate(teleport, Vector3.zero, Quaternion.identity);
        initialScale = g.transform.localScale;
        Debug.Log(g.GetComponentInChildren<Target1Script>().name);
        Debug.Log(g.GetComponentInChildren<Target2Script>().name);
        numberOfTeleports++;
        GameObject obj1 = g.GetComponentInChildren<Target1Script>().gameObject;
        obj1.name = "Teleport_" + numberOfTeleports + "_IN";
        GameObject obj2 = g.GetComponentInChildren<Target2Script>().gameObject;
        obj2.name = "Teleport_" + numberOfTeleports + "_OUT";
        g = null;
    }

    public void b6()
    {
        g = (GameObject)Instantiate(blackBox, Vector3.zero, Quaternion.identity);
        initialScale = g.transform.localScale;
        g = null;
    }

    public void b7()
    {
        // Bird circles start turned 90 degrees about z.
        g = (GameObject)Instantiate(birdCircle, Vector3.zero, Quaternion.identity);
        g.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        initialScale = g.transform.localScale;
        g = null;
    }

    public void b8()
    {
        g = (GameObject)Instantiate(whiteBox, Vector3.zero, Quaternion.identity);
        initialScale = g.transform.localScale;
        g = null;
    }

    /// <summary>
    /// Puts g under the mouse pointer in the z = 0 plane; does nothing while g is null.
    /// </summary>
    void move()
    {
        if (g != null)
        {

            Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            g.transform.position = new Vector3(position.x, position.y, 0);
        }
    }

    void HandleMovementScaleAndRotation()
    {
        if (Input.touchCount == 0)
            return;

        if (Input.touchCount == 1)
        {
            DebugText.text = "Single Touch";
            Touch finger1 = Input.GetTouch(0);

            worldPointTouched = Camera.main.ScreenToWorldPoint(finger1.position);

            hit = Physics2D.Raycast(worldPointTouched, Vector3.forward, Mathf.Infinity, rayCastLayer);

            selectedObject = hit.collider.gameObject;
        }

        if (Input.touchCount == 2)
        {
            DebugText.text = "Double Touch";
        }
    }

    /// <summary>
    /// The checks are separate ifs, so one frame can pick, drag and release. Touch 0's phase picks
    /// (Began), drags (Moved) or releases (Ended); with two or more touches, touch 1's phase starts
    /// or drives the pinch.
    /// </summary>
    void handle()
    {
        if (Input.touchCount == 0)
            return;

        //Moving with single touch

        if (Input.GetTouch(0).phase == TouchPhase.Began)
        {
            Touch FirstFinger = Input.GetTouch(0);
            worldPointTouched = Camera.main.ScreenToWorldPoint(FirstFinger.position);
            // Casts from the touched world point along +z with no length limit, against
            // rayCastLayer only. A miss leaves g and state unchanged.
            hit = Physics2D.Raycast(worldPointTouched, Vector3.forward, Mathf.Infinity, rayCastLayer);

            if (hit.collider != null)
            {
                g = hit.collider.gameObject;
                state = State.move;
                startPos = worldPointTouched;
            }

        }

        // Drags only in the move state. Once a pinch starts, moving the first finger no longer
        // moves g.
        if (Input.GetTouch(0).phase == TouchPhase.Moved && state == State.move)
        {

            Touch FirstFinger = Input.GetTouch(0);
            worldPointTouched = Camera.main.ScreenToWorldPoint(FirstFinger.position);
            // z is forced to 0, so the piece stays in the 2D plane whatever the camera's depth.
            g.transform.position = new Vector3(worldPointTouched.x, worldPointTouched.y, 0);
        }

        // Lifting the first finger ends a drag and a pinch alike. Zeroing the stored finger
        // positions makes the next pinch's first "before" spread 0, so its first frame counts as
        // spreading.
        if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {

            g = null;
            state = State.None;
            topFinger = Vector3.zero;
            bottomFinger = Vector3.zero;
            firstFingerPos = Vector3.zero;
            secondFingerPos = Vector3.zero;

        }

        //Scale and Rotation with two touches

        if (Input.touchCount < 2)
            return;

        // A pinch starts only when the second finger lands during a drag. initialScale is taken
        // from g now, so the size limits are relative to its scale when the pinch started.
        if (Input.GetTouch(1).phase == TouchPhase.Began && state == State.move)
        {
            worldPointTouched = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            initialScale = g.transform.localScale;
            percentage = 1;
            state = State.scaleRotation;
        }

        if (Input.GetTouch(1).phase == TouchPhase.Moved && state == State.scaleRotation)
        {
            Touch FirstFinger = Input.GetTouch(0);
            firstFingerPos = Camera.main.ScreenToWorldPoint(FirstFinger.position);
            Touch SecondFinger = Input.GetTouch(1);
            worldPointTouched = Camera.main.ScreenToWorldPoint(SecondFinger.position);
            secondFingerPos = worldPointTouched;

            // Spreading grows percentage while scaleX is under twice the initial x; closing
            // shrinks it while scaleX is over half. With initial x 1 and percentage 1.99, scaleX
            // 1.99 passes, percentage becomes 2.00, and growth stops at about 2.
            if (Vector3.Distance(firstFingerPos, secondFingerPos) > Vector3.Distance(topFinger, bottomFinger))
            {
                if (scaleX < (initialScale.x * 2))
                {
                    percentage += 0.01f;
                }

            }
            else if (Vector3.Distance(firstFingerPos, secondFingerPos) < Vector3.Distance(topFinger, bottomFinger) && scaleX > (initialScale.x * 0.5f))
            {
                percentage -= 0.01f;
            }

            // With equal heights neither branch runs and the previous top and bottom stay.
            if (firstFingerPos.y < secondFingerPos.y)
            {
                topFinger = secondFingerPos;
                bottomFinger = firstFingerPos;
            }
            else if (firstFingerPos.y > secondFingerPos.y)
            {
                bottomFinger = secondFingerPos;
                topFinger = firstFingerPos;
            }

            // Angle in degrees of the line from the first touch point to the second finger. A
            // second finger straight above startPos gives Atan2(positive, 0) = 90. It replaces g's
            // rotation rather than adding to it.
            float rotationAngle = Mathf.Atan2((secondFingerPos.y - startPos.y), (secondFingerPos.x - startPos.x)) * Mathf.Rad2Deg;

            g.transform.rotation = Quaternion.Euler(0, 0, rotationAngle);

            // Scaling is uniform, from g's scale when the second finger came down.
            scaleX = initialScale.x * percentage;
            scaleY = initialScale.y * percentage;
            scaleZ = initialScale.z * percentage;

            g.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
        }
    }

    /// <summary>
    /// Deletes the LEVEL_DETAILS rows of the last saved level and reloads the editor; the LEVELS
    /// row stays. Nothing is done while creator is the empty string.
    /// </summary>
    public void Reset()
    {

        if(creator!=String.Empty)
        {
            string stm=" DELETE FROM LEVEL_DETAILS WHERE CREATOR = '"+SqlText.Escape(creator)+"' and NAME ='"+SqlText.Escape(level_Name)+"';";

            sqlDB.ExecuteNonQuery(stm);
            SceneManager.LoadScene("Editor");   
        }
    }


    ///<summary>
    /// This function gets level name from user
    /// This is so the same scene can be used if user
    /// Chooses to Play and Save Level she played
    /// This is essential function of level Editor. 
    ///</summary>
    public void GetLevelName()
    {
        // Empty LastLevelName shows the name prompt; otherwise SaveLevel overwrites the level
        // under PlayerData's name and creator.
        if(PlayerData.GetInstance().LastLevelName==string.Empty)
        {
            getLevelNameScreen.SetActive(true);   
        }   
        else
        {   
            SaveLevel();
        }
    }
    /// <summary>
    /// Saves under the typed name only if it is non-empty and this creator has no LEVELS row with
    /// that name. A SqliteException ends the method with no message shown.
    /// </summary>
    public void OnContinue()
    {
        if(givenLevelName.text==string.Empty)
        {
            messagePanelManual.gameObject.SetActive(true);
            messagePanelManual.Message.text="Please give your level a Name";
            messagePanelManual.flashMessage(false);
            return;
        }

        Debug.Log(givenLevelName.text);

        try
        {
            // The creator is FbID when set and LoggedInUser otherwise, the same choice written to
            // LastLevelCreator below. count(*) yields one row, so the loop body runs once.
            string stm = "SELECT count(*) Records FROM LEVELS WHERE NAME = '" + SqlText.Escape(givenLevelName.text) + "' and Creator = '"+SqlText.Escape(PlayerData.GetInstance().FbID==string.Empty || PlayerData.GetInstance().FbID==null ? PlayerData.GetInstance().LoggedInUser : PlayerData.GetInstance().FbID)+"'";
            DataTable dt = sqlDB.ExecuteQuery(stm);

            foreach (DataRow row in dt.Rows)
            {
                if (int.Parse(row["Records"].ToString()) != 0)
                {
                    messagePanelManual.gameObject.SetActive(true);
                    messagePanelManual.Message.text = "You already have a level named "+givenLevelName.text+"\n use a different name";
                    messagePanelManual.flashMessage(false);
                }
                else
                {
                    PlayerData.GetInstance().LastLevelPage="User";
                    PlayerData.GetInstance().LastLevelSubPage="MyLevels";

                    if(PlayerData.GetInstance().FbID==string.Empty || PlayerData.GetInstance().FbID==null)
                    {
                        PlayerData.GetInstance().LastLevelCreator=PlayerData.GetInstance().LoggedInUser;
                    }

                    else
                    {
                        PlayerData.GetInstance().LastLevelCreator=PlayerData.GetInstance().FbID;
                    }

                    
                    PlayerData.GetInstance().LastLevelName=givenLevelName.text;
                    // Raised before SaveLevel, so the new LEVELS row stores the new number in its
                    // last column.
                    PlayerData.GetInstance().LastUserLevelNumber++;
                    SaveData.SaveProgress();
                    SaveLevel();
                }
            }
        }
        catch(SqliteException e)
        {
        }
    }


    ///<summary>
    /// Saves Level to DB
    /// called thourgh Save and Continue button
    /// called thourgh Resume Level button
    ///</summary>
    public void SaveLevel()
    {
        // Builds the level from PlayerData and the scene's LevelObjects. Deleting both tables'
        // rows for the name and creator before inserting means saving the same level again
        // replaces it instead of adding copies. It then keeps the key in the statics and loads
        // "EditPlay".
        LevelObjectList levelObjectList=new LevelObjectList();

        levelObjectList.displayName=PlayerData.GetInstance().LoggedInUser;
        levelObjectList.creator=PlayerData.GetInstance().LastLevelCreator;
        levelObjectList.levelName=PlayerData.GetInstance().LastLevelName;
        //Format dattime is as folows !! NEVER mofidy format
        //YYYYMMDDHHMMSS

        DateTime utc0origin=  DateTime.Now;
        // Stored in UTC. Each part is zero-padded, so the string is always 14 digits; a month of 3
        // is written "03".
        DateTime value=utc0origin.ToUniversalTime();

        String DateTimeString = String.Empty+ value.Year.ToString("D4")+value.Month.ToString("D2")+value.Day.ToString("D2")+value.Hour.ToString("D2")+value.Minute.ToString("D2")+value.Second.ToString("D2");

        levelObjectList.creationDateTime=DateTimeString;

        // FindChildrenInScene saves each transform first, so levelObjectData holds the current
        // positions.
        LevelObject []levelObjects= FindChildrenInScene();

        for(int i=0;i<levelObjects.Length;i++)
        {
          levelObjectList.levelObjects.Add(levelObjects[i].levelObjectData);      
        }

        string stm="DELETE FROM LEVELS WHERE NAME='"+SqlText.Escape(levelObjectList.levelName)+"' AND CREATOR = '"+SqlText.Escape(levelObjectList.creator)+"';";
            string stm2="DELETE FROM LEVEL_DETAILS WHERE NAME='"+SqlText.Escape(levelObjectList.levelName)+"' AND CREATOR = '"+SqlText.Escape(levelObjectList.creator)+"';";

            sqlDB.ExecuteNonQuery(stm);
            sqlDB.ExecuteNonQuery(stm2);

            // One LEVEL_DETAILS insert per collected piece; with no pieces only the LEVELS row is
            // written.
            string[] commands=new string[levelObjectList.levelObjects.Count];

            // Values must follow LEVELS' column order. Every field after displayName comes from
            // LevelObjectList's own values, except the last: the creator's level number.
            string cmd="INSERT INTO LEVELS VALUES('"+SqlText.Escape(levelObjectList.levelName)+"','"+SqlText.Escape(levelObjectList.creator)+"','"+SqlText.Escape(levelObjectList.displayName)+"','"+
            levelObjectList.played+"',"+
            levelObjectList.difficulty+","+
            levelObjectList.likes+","+
            levelObjectList.numberOfPlays+","+
            levelObjectList.numberOfPlays7+","+
            levelObjectList.numberOfPlays1+","+
            levelObjectList.rating+","+
            levelObjectList.rating7+","+
            levelObjectList.rating1+",'"+
            levelObjectList.type+"','"+
            levelObjectList.status+"',"+
            levelObjectList.rank1+","+
            levelObjectList.rank7+","+
            levelObjectList.rankAll+",'"+
            levelObjectList.creationDateTime+"',"+
            PlayerData.GetInstance().LastUserLevelNumber+");";

            sqlDB.ExecuteNonQuery(cmd);

            for (int k=0;k<commands.Length;k++)
            {
                // One row per piece. Floats are written with the invariant culture, so a decimal
                // comma never splits one value into two.
                commands[k]="INSERT INTO LEVEL_DETAILS VALUES('"+SqlText.Escape(levelObjectList.levelName)+"','"+
                SqlText.Escape(levelObjectList.creator)+"','"+
                levelObjectList.levelObjects[k].ObjectName+"','"+
                levelObjectList.levelObjects[k].levelObjectType+"',"+
                levelObjectList.levelObjects[k].position.x.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].position.y.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].position.z.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].rotation.eulerAngles.x.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].rotation.eulerAngles.y.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].rotation.eulerAngles.z.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].rotation.w.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].scale.x.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].scale.y.ToString(CultureInfo.InvariantCulture)+","+
                levelObjectList.levelObjects[k].scale.z.ToString(CultureInfo.InvariantCulture)+");";

                sqlDB.ExecuteNonQuery(commands[k]);
                
            }
     
        creator= levelObjectList.creator;
        level_Name = levelObjectList.levelName;
        // The statics set above survive this scene load.
        Application.LoadLevel("EditPlay");

    }

    /// <summary>
    /// Returns every active LevelObject in the scene, in no set order, after calling saveTransform
    /// on each.
    /// </summary>
    private LevelObject[] FindChildrenInScene()
    {
        //Search the World
        LevelObject[] levelObjects = FindObjectsOfType<LevelObject>();

        for (int i = 0; i < levelObjects.Length; i++)
        {
            levelObjects[i].saveTransform();
        }

        Debug.Log(levelObjects.Length);
        return levelObjects;

    }


}

/// <summary>
/// Its indexer hides Dictionary's: reading a missing column returns null instead of throwing, and
/// writing adds or replaces.
/// </summary>
public class DataRow : Dictionary<string, object>
{
    public DataRow() { }

    public new object this[string column]
    {
        get
        {
            if (this.ContainsKey(column))
                return base[column];
            return null;
        }
        set
        {
            if (this.ContainsKey(column))
                base[column] = value;
            else
                this.Add(column, value);
        }

    }
}

/// <summary>
/// Column names plus rows keyed by them. AddRow maps values to Columns by position and throws
/// IndexOutOfRangeException when the counts differ; this[int] indexes Rows directly.
/// </summary>
public class DataTable
{
    public DataTable()
    {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }
    public List<string> Columns { get; set; }
    public List<DataRow> Rows { get; set; }
    public DataRow this[int row]
    {
        get { return this.Rows[row]; }
    }
    public void AddRow(object[] values)
    {
        if (values.Length != this.Columns.Count)
        {
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
        }
        DataRow dataRow = new DataRow();
        for (int i = 0; i < values.Length; i++)
        {
            dataRow[Columns[i]] = values[i];
        }

        this.Rows.Add(dataRow);
    }
}

/// <summary>
/// Doubles each single quote so the value can sit inside a '...' SQL literal: it's becomes it''s.
/// null comes back as null, which concatenation writes as nothing.
/// </summary>
public static class SqlText
{
    public static string Escape(string value)
    {
        if (value == null)
            return value;
        return value.Replace("'", "''");
    }
}
