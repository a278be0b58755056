/*
 * Acts as the goal a ball must reach. Each collision with an object tagged Ball or Ball1 raises
 * the score, plays a sound for the first three hits and animates the rhombus, while Update eases
 * the fill image toward score over maxScore. In EditPlay, the third and later hits close the
 * curtain, stop recording and keep only the solution type with the most Line rows, then raise a
 * zero-solution event or start the game-over coroutine. In Play, reaching maxScore shows the fall
 * stick and starts that coroutine; the next level is unlocked through PlayerPrefs in any scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Targetyy : MonoBehaviour {
    
    int score;
    public GameObject rhombus;
    public GameObject TargetFill;
    float time;
    public string nameNextLevel;
    public int maxScore;
    SqliteDatabase sqlDB;
    GameObject curtain;
    public GameObject fallStick;
    float newFillAmt, fillamount;

    /// <summary>
    /// Static, so it is shared by all instances and kept across scene loads. Start sets it true,
    /// and in the shown code it turns false only when the Play scene's goal reaches maxScore.
    /// </summary>
    public static bool gameOver = true;

    int sol1, sol2, sol3;
    bool isAtleastOneSolutionLine;
    public GameObject ZeroSolutionPanel;

    string levelName = string.Empty;
    string creator = string.Empty;

    // Use this for initialization
    void Start()
    {
        sqlDB = new SqliteDatabase("config.db");
        gameOver = true;
        curtain = GameObject.FindGameObjectWithTag("UICurtain");
        fallStick.SetActive(false);
        TargetFill.GetComponent<Image>().fillAmount = 0;
        newFillAmt = 0;
        isAtleastOneSolutionLine = false;
    }

    void Update()
    {
        // The 0.1 factors cancel, leaving score over maxScore: 2 of 4 gives 0.5. maxScore has to
        // be above zero for the result to fall between 0 and 1.
        fillamount = (0.1f * score) / (0.1f * maxScore);
        // Moves by at most Time.deltaTime each frame, so the bar fills at one full unit per
        // second; going from 0 to 0.5 takes about half a second.
        newFillAmt = Mathf.MoveTowards(newFillAmt, fillamount, Time.deltaTime);
        TargetFill.GetComponent<Image>().fillAmount = newFillAmt;

    }

    void OnCollisionEnter2D(Collision2D collider)
    {
        // Read again on every collision, so the level identity is current when
        // CheckSolutionNoHardCoding builds its queries.
        levelName = EscapeSql(PlayerData.GetInstance().LastLevelName);
        creator = EscapeSql(PlayerData.GetInstance().LastLevelCreator);
        Scene scene = SceneManager.GetActiveScene();
        if ((collider.gameObject.tag == "Ball") || (collider.gameObject.tag == "Ball1"))
        {
            // Checked before the increment, so the sound plays only while score is 0, 1 or 2.
            if (score < 3)
                SoundManager1.GetInstance().PlaySingle("bubble");

            score++;
            rhombus.GetComponent<Animation>().Play();
            // True on the third hit and on every later one, since score counts up from 0 for each
            // instance.
            if (scene.name == "EditPlay" && score > 2)
            {
                curtain.GetComponent<Animator>().Play("UICurtainClose");
                RecordSolution.create = false;

                CheckSolutionNoHardCoding();

                if(!isAtleastOneSolutionLine)
                {
                    EventManager.GetInstance().DispatchOnZeroSolution();
                }
                else
                {
                    StartCoroutine(OnGameOver());
                    RecordSolution.pointer = 0;
                }
                    
                
            }


            // Exact equality: with maxScore 3, only the third hit enters here. EditPlay also
            // reaches this block, but only the Play scene shows the stick and starts the coroutine
            // from it.
            if (score == maxScore)
            {

                if (scene.name == "Play")
                {
                    fallStick.SetActive(true);
                    StartCoroutine(OnGameOver());
                    gameOver = false;

                }
                // Stores 1 under the key named by nameNextLevel.
                PlayerPrefs.SetInt(nameNextLevel, 1);
            }
        }
    }
    /// <summary>
    /// Resets ShowSolution.waitForHint, plays the closing curtain and, two seconds later, raises
    /// the ready-to-submit event.
    /// </summary>
    IEnumerator OnGameOver()
    {
        ShowSolution.waitForHint = 0;
        curtain.GetComponent<Animator>().Play("UICurtainClose");
        yield return new WaitForSeconds(2f);
        EventManager.GetInstance().DispatchOnReadyToSubmit();
    }

    /// <summary>
    /// Counts Line rows for the fixed types Solution0, Solution1 and Solution2 and deletes the
    /// other two, keeping the type with most rows. Ties go to the lower number: counts 4, 4, 2 keep
    /// Solution0.
    /// </summary>
    void CheckSolution()
    {
        string deleteQuery1 = string.Empty, deleteQuery2 = string.Empty;

        string sl1 = "select * from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='Solution0';";
        DataTable dt1 = sqlDB.ExecuteQuery(sl1);
        sol1 = dt1.Rows.Count;

        string sl2 = "select * from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='Solution1';";
        DataTable dt2 = sqlDB.ExecuteQuery(sl2);
        sol2 = dt2.Rows.Count;

        string sl3 = "select * from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name ='Line' AND object_type='Solution2';";
        DataTable dt3 = sqlDB.ExecuteQuery(sl3);
        sol3 = dt3.Rows.Count;

        if (sol1 >= sol2 && sol1 >= sol3)
        {
            deleteQuery1 = "Delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='Solution1';";
            deleteQuery2 = "Delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='Solution2';";

        }
            
        else if (sol2 >= sol1 && sol2 >= sol3)
        {
            deleteQuery1 = "Delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='Solution0';";
            deleteQuery2 = "Delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='Solution2';";
        }
            
        else if (sol3 >= sol1 && sol3 >= sol2)
        {
            deleteQuery1 = "Delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='Solution0';";
            deleteQuery2 = "Delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='Solution1';";
        }

        sqlDB.ExecuteNonQuery(deleteQuery1);
        sqlDB.ExecuteNonQuery(deleteQuery2);
    }

    /// <summary>
    /// Groups the level's Line rows by object_type and sorts the groups by row count, largest
    /// first. Row 0 is kept and every later group is deleted: counts A 5, B 3, C 3 leave only A.
    /// When the top counts are equal, the query does not fix which group comes first.
    /// </summary>
    void CheckSolutionNoHardCoding()
    {
        string deleteQuery = string.Empty;
        

        string checkForMoreLinesInSolution = "select  object_type  as object_type, count(*) as NumberOFLines from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' GROUP BY object_type ORDER BY  NumberOFLines  DESC;";
        DataTable dt = sqlDB.ExecuteQuery(checkForMoreLinesInSolution);

        if (dt.Rows.Count > 0)
        {
            // Any Line row sets the flag; nothing here clears it, only Start does.
            isAtleastOneSolutionLine = true;
        }
        for (int i = 1; i < dt.Rows.Count; i++)
        {
            DataRow dr = dt.Rows[i];
            // The type comes back from the database and is escaped again before it goes between
            // quotes in the delete.
            string type = EscapeSql(dr["object_type"].ToString());
            deleteQuery = "Delete from LEVEL_DETAILS WHERE creator='" + creator + "' AND name = '" + levelName + "' AND object_name = 'Line' AND object_type='" + type + "';";
            sqlDB.ExecuteNonQuery(deleteQuery);

        }

    }

    static string EscapeSql(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }
}
