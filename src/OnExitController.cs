using UnityEngine;

public class OnExitController : MonoBehaviour {


	[SerializeField] private GameObject ExitConfirmationPanel;
	// Use this for initialization
	void Start () {
		ExitConfirmationPanel.SetActive (false);	
	}
	
	// Update is called once per frame
	void Update () {
	
		// On Android the back key arrives as Escape. It only opens the panel; quitting waits for
		// the Yes button.
		if(Input.GetKeyDown(KeyCode.Escape)){
			ExitConfirmationPanel.SetActive(true);
		}
	}

	public void OnExitConfirmationYes(){
		// Application.Quit has no effect in the editor.
		Application.Quit ();
	}

	public void OnExitConfirmationNo(){
		ExitConfirmationPanel.SetActive (false);
	}
}
