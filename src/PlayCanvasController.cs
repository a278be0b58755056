using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayCanvasController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	public void OnHomeButtonPressed(){

		// Cleared before the scene changes because this static value outlives the level.
		ShowSolution.waitForHint = 0;

		SoundManager1.GetInstance ().PlaySingle ("BtnSound");

		SceneManager.LoadScene("MainMenu");
	}
}
