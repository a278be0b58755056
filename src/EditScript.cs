/*
 * Keeps the submit button and its pop-up hidden until EventManager raises OnReadyToSubmit, then
 * shows both; the handler is attached only while this component is enabled.
 */
using UnityEngine;





public class EditScript : MonoBehaviour {
	
	public GameObject  SubmitButton, PopUp;

	void OnEnable()
	{
		EventManager.GetInstance().OnReadyToSubmit += ShowSubmitButton;
	}
	
	void OnDisable()
	{
		EventManager.GetInstance().OnReadyToSubmit -= ShowSubmitButton;
	}
	// Use this for initialization
	void Start () {
		
		PopUp.SetActive (false);
		SubmitButton.SetActive(false);
	}
	
	
	private void ShowSubmitButton()
	{
		
		PopUp.SetActive (true);
		SubmitButton.SetActive(true  );
	}	
	
	// Update is called once per frame
	void Update () {
		
	}
}
