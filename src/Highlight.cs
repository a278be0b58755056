/*
 * Shows or hides the assigned border object on request, by toggling only its active state.
 */
using UnityEngine;

public class Highlight : MonoBehaviour {

	[SerializeField]
	private GameObject BorderLine;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void ActivateBorder() {
		BorderLine.SetActive (true);
	}

	public void InActivateBorder() {
		BorderLine.SetActive (false);
	}

}
