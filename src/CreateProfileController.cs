/*
 * Drives the sign-up screen. OnCreateUser checks connectivity and both fields, then hands the name
 * and password to ProfileManager while a wait panel shows. Results come back through EventManager
 * events, which are attached only while the screen is enabled, and through the static
 * isLoginFailed flag that Update polls. A successful sign-up waits half a second, saves and
 * submits the profile, and loads the main menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class CreateProfileController : MonoBehaviour {
	[SerializeField]
	private InputField nameField;
	[SerializeField]
	private InputField passwordField;
	/// <summary>
	/// The flag is static so code without a reference to this screen can report a failed login;
	/// Update clears it after acting.
	/// </summary>
	public static bool isLoginFailed = false;
	[SerializeField]
	private MessagePanel messagePanelManual ;
	[SerializeField]
	private MessagePanel messagePanelAuto ;
	[SerializeField]
	private MessagePanel messagePanelLoginFailed ;
	[SerializeField]
	private Text userNameError;
	[SerializeField]
	private Button signUpButton;
	[SerializeField]
	private Button facebookButton;
	[SerializeField]
	private GameObject namePlaceholder;

	void OnEnable()
	{
		// Subscribed in OnEnable and removed in OnDisable so a disabled screen never receives
		// login errors or sign-ups.
		EventManager.GetInstance().OnLoginException += OnLoginException;
		EventManager.GetInstance().OnSignedUp += OnSignedUp;
		// Both panels are hidden on each enable, so none left open from an earlier visit stays
		// visible.
		messagePanelAuto.gameObject.SetActive (false);
		messagePanelManual.gameObject.SetActive (false);

		Initialize ();
	}


    //Other initialization routines
	void Start () {
		userNameError.text = string.Empty;
	}

	void OnDisable()
	{
		EventManager.GetInstance().OnLoginException -= OnLoginException;
		EventManager.GetInstance().OnSignedUp -= OnSignedUp;
	}

	void Update () {
		// The flag is handled at most once per frame: the failure panel replaces the wait panel,
		// and the reset makes it act once per failure.
		if (isLoginFailed) {
			messagePanelLoginFailed.gameObject.SetActive (true);
			messagePanelAuto.gameObject.SetActive (false);
			isLoginFailed = false;
		}
	}

	

	void OnLoginException(string exception)
	{
		LoginError();
		
	}

	void UsernameDoesNotExist(string exception) {
		string responseMessage = exception;
		string stringContains = "does not exist";
		string newName = ProfileManager.GetInstance.SuggestedUsername;
	
		if(responseMessage.Contains(stringContains)) {
			userNameError.text = "Username already exists!\n"+"Use "+newName+"?";
			nameField.text=newName;
			messagePanelAuto.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// One message covers both a taken username and a wrong password, because the exception text is
	/// not inspected.
	/// </summary>
	void LoginError(){
		userNameError.text = "Username already Taken!\n Or Password incorrect.";
		messagePanelAuto.gameObject.SetActive(false);
	}
	
	void OnSignedUp()
	{
		StartCoroutine(LoadGameScene());
	}

	IEnumerator LoadGameScene() {
		yield return new WaitForSeconds(0.5f);
        // The profile is saved and submitted before the scene changes to MainMenu.
        ProfileManager.GetInstance.SaveAndSubmitUserProfileInfo();
		Application.LoadLevel("MainMenu");
	}

	public void OnCreateUser()
	{

		signUpButton.transform.localScale = new Vector3 (1.4f,1.4f,1.4f); //Let's make the button Bigger!

		if(!SocialIntegration.CheckForInternetConnection())
		{
            OnOfflineClick();
			return;
		}
		else
		{
			var name = nameField.text;
			var password = passwordField.text;

			if(name!=string.Empty && password!=string.Empty)
			{
				// ProfileManager is called only when both fields are filled.
				messagePanelAuto.GetComponent<MessagePanel>().Message.text = "Signing In \n Please wait...";
				messagePanelAuto.gameObject.SetActive(true);
				messagePanelAuto.flashMessage(true);
				ProfileManager.GetInstance.OnCreateUser (name, password);


			}

			if (password == string.Empty){

				messagePanelManual.gameObject.SetActive(true);
				messagePanelManual.Message.text = "Enter Password";
				messagePanelManual.flashMessage(false);	//Nolonger requires to close the popup automatically.
			
			}
			// This is checked after the password, so when both fields are empty, Enter name
			// overwrites Enter Password on the same panel.
			if (name == string.Empty) {
				
				messagePanelManual.gameObject.SetActive(true);
				messagePanelManual.Message.text = "Enter name";
				messagePanelManual.flashMessage(false);	//Nolonger requires to close the popup automatically.
			}

		}
	}

    /// <summary>
    /// OnCreateUser returns right after this, so no field checks run while offline.
    /// </summary>
    void OnOfflineClick() {
        messagePanelAuto.gameObject.SetActive(false);
        messagePanelManual.gameObject.SetActive(true);
        messagePanelManual.Message.text = "Check internet connection \n and try again";
        messagePanelManual.flashMessage(false);
    }

    void Initialize() {

	}

}
