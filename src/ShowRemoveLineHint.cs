/*
 * Tutorial hint shown for the first two enables that find "DrawLine"-tagged objects. It moves its
 * object over each such line in turn, one per second, and counts each showing in saved player
 * data. After that it destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ShowRemoveLineHint : MonoBehaviour 
{
	private GameObject[] hintLine;
	private int i;
	
	void OnEnable() 
	{
		if(PlayerData.GetInstance().RemoveLineTip < 2) 
		{
			hintLine = GameObject.FindGameObjectsWithTag("DrawLine");
			i = 0;
			if(hintLine.Length > 0) 
			{
				StartCoroutine(ChangeFingerPos());
				PlayerData.GetInstance().RemoveLineTip++;
				SaveData.SaveProgress();					
			}	
		}
		else 
		{
			Destroy(this.gameObject);
		}		
	}
	
	IEnumerator ChangeFingerPos() 
	{
		while(gameObject != null && gameObject.activeSelf) 
		{
			gameObject.transform.position = hintLine[i].transform.position;
			yield return new WaitForSeconds(1);
			i++;
			// Wrapping back to 0 after the last line makes the cycle repeat while the object stays
			// active.
			if(i > hintLine.Length - 1) 
			{
				i = 0;
			}
		}
	}
}
