/*
 * Shows a level's stored solution lines from the local SQLite config database and animates a hint
 * finger on the "Nu Bee" level. Past five played levels, when a rewarded video is ready, the
 * solution costs an ad. Start reads the current level name and creator from PlayerData, and
 * CalculateLinePos draws each stored 'Line' row for that pair as a translucent LineRenderer tagged
 * "solution". WatchAdConfirmation hides those lines if any are active, otherwise offers the ad or
 * draws them. ShiftScene deletes the level's Line rows and opens the Editor scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Collections;
using System.Data;
using System.Collections.Generic;

public class ShowSolution : MonoBehaviour
{
	private SqliteDatabase sqlDB ;
	private LineRenderer line;
	private GameObject Line;
	public Material lineMatertial;
	private float posX;
	private float posY;
	private float x;
	private float y;
	public GameObject Finger;
	private Vector3 initPos;
	private Vector3 finalPos;
	public float waitseconds;
	/// <summary>
	/// Static, so the elapsed wait carries across instances; Update adds to it while the hint
	/// button is hidden and shows the button once it passes 15 seconds.
	/// </summary>
	public static float waitForHint;
	string levelName = string.Empty;
	string creator = string.Empty;
	[SerializeField]
	GameObject WatchAdConfirmationPanel;
	
	public GameObject HintButton;
	
	void Start ()
	{
		sqlDB = new SqliteDatabase("config.db");
		levelName = PlayerData.GetInstance().LastLevelName;
		creator = PlayerData.GetInstance().LastLevelCreator;
		if (PlayerData.GetInstance().LastLevelName == "Nu Bee")
		{
			Finger.SetActive(true);
			CalculateLinePos();
			// The finger swipes between the two ends of the last Line row read, which Update then
			// animates.
			initPos = new Vector3(posX - x,posY - y,-1);
			finalPos = new Vector3(posX + x,posY + y,-1);
			Finger.transform.position = initPos;
		}	
		else 
		{
			Finger.SetActive(false);
		}
		
		WatchAdConfirmationPanel.SetActive(false);
	}
	
	IEnumerator ShowEditButton()
	{
		yield return new WaitForSeconds(waitseconds);
		HintButton.SetActive(true);
	}
	
	public void WatchAdConfirmation()
	{
		SoundManager1.GetInstance().PlaySingle("BtnSound");
		// FindGameObjectWithTag finds only active objects, so after the lines are hidden the next
		// press takes the else branch again.
		GameObject solution = GameObject.FindGameObjectWithTag("solution");
		if(solution != null)
		{
			GameObject[] solutions = GameObject.FindGameObjectsWithTag("solution");
			for(int i=0;i<solutions.Length;i++)
			{
				solutions[i].SetActive(false);
			}
		}
		else
		{
			// Without a ready rewarded video, or within the first five levels, the solution is
			// drawn directly.
			if(Advertisement.IsReady("rewardedVideo") && PlayerData.GetInstance().LevelNumberPlayed > 5)
			{
				WatchAdConfirmationPanel.SetActive(true);
			}
			else
			{
				CalculateLinePos();
			}
		}
	}
	
	public void WatchAdConfirmedYes()
	{
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions {resultCallback = HandleShowResult};
			Advertisement.Show("rewardedVideo", options);
		}
	}
	
	public void WatchAdConfirmedNo()
	{
		WatchAdConfirmationPanel.SetActive(false);
	}
	
	/// <summary>
	/// Only a finished ad reveals the solution; a skipped or failed ad just closes the panel.
	/// </summary>
	private void HandleShowResult (ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			WatchAdConfirmationPanel.SetActive(false);
			CalculateLinePos();
			break;
		case ShowResult.Skipped:
			WatchAdConfirmationPanel.SetActive(false);
			break;
		case ShowResult.Failed:
			WatchAdConfirmationPanel.SetActive(false);
			break;
		}
	}

	void Update()
	{
		if(!HintButton.gameObject.activeSelf) 
		{
			waitForHint +=  Time.deltaTime;
			if(waitForHint > 15) 
			{
				HintButton.SetActive(true);
			}
		}
		
		if(Finger != null)
		{
			// Moves at 2 units per second toward finalPos, and on reaching it exactly snaps back
			// to initPos so the swipe loops.
			Finger.transform.position = Vector3.MoveTowards(Finger.transform.position,finalPos,Time.deltaTime * 2);
			if(Finger.transform.position == finalPos)
			{
				Finger.transform.position = initPos;
			}
		}
	}
	
	/// <summary>
	/// Doubling single quotes keeps names containing an apostrophe inside the SQL string literal;
	/// null becomes an empty string.
	/// </summary>
	private static string EscapeSql(string value)
	{
		return value == null ? string.Empty : value.Replace("'", "''");
	}
	
	public void ShiftScene()
	{
		SoundManager1.GetInstance().PlaySingle("BtnSound");
		// Clears this level's saved Line rows and resets RecordSolution.pointer to 0 before
		// loading the Editor scene.
		string sql = "delete from LEVEL_DETAILS WHERE creator='"+ EscapeSql(creator) +"' AND name = '" + EscapeSql(levelName) + "' AND object_name = 'Line'";
		sqlDB.ExecuteNonQuery(sql);
		RecordSolution.pointer = 0;
		SceneManager.LoadScene("Editor");
	}
	public void show()
	{
	
	}
	private void CalculateLinePos()
	{
		string sql = "select * from Level_details WHERE creator='"+ EscapeSql(creator) +"' AND name = '" + EscapeSql(levelName) + "' AND object_name = 'Line';";
		DataTable dbTbl = sqlDB.ExecuteQuery(sql);
		foreach (DataRow row in dbTbl.Rows) 
		{
			line = new GameObject ("Line").AddComponent<LineRenderer> ();
			posX = System.Convert.ToSingle (row ["PositionX"]);
			posY = System.Convert.ToSingle (row ["PositionY"]);
			float rotationZ = System.Convert.ToSingle (row ["RotationZ"]) * Mathf.Deg2Rad;
			float scaleX = System.Convert.ToSingle (row ["ScaleX"]);
			float scaleY = System.Convert.ToSingle (row ["ScaleY"]);
			// x and y are half the line's length projected on its rotation. For example, RotationZ
			// 90 and ScaleX 4 give x≈0 and y=2, so the line runs from (posX, posY-2) to (posX,
			// posY+2).
			x = Mathf.Cos(rotationZ) * (scaleX/2);
			y = Mathf.Sin (rotationZ) * (scaleX/2);
			
			line.material = lineMatertial;
			line.tag = "solution";
			line.SetVertexCount(2);
			line.SetWidth(0.15f,0.15f);
			line.useWorldSpace = true;
			// An alpha of 120 out of 255 draws the solution semi-transparent over the level.
			line.SetColors(new Color32 (255,255,255,120),new Color32 (255,255,255,120));
			line.SetPosition (0, new Vector3(posX - x, posY - y, -1));
			line.SetPosition (1, new Vector3(posX + x, posY + y, -1));
		}
	}
}
