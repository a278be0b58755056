using UnityEngine;
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.user;

/// <summary>
/// Signs the player up, or in when the name is taken, through the backend's user service, and
/// keeps the player's profile document in the store's USERS collection.
/// </summary>
public class ProfileManager
{
	#region Singleton
	private static ProfileManager instance = null;

	/// <summary>
	/// Created on first use and then reused for the life of the process.
	/// </summary>
	public static ProfileManager GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = new ProfileManager();
			}
			return instance;
		}
	}
	#endregion

	private Constant cons = new Constant();

	private string suggestedUsername = string.Empty;

	/// <summary>
	/// A variant of the last name that could not be used, offered to the player instead.
	/// </summary>
	public string SuggestedUsername
	{
		get { return suggestedUsername; }
	}

	/// <summary>
	/// Creates the account; when the name is taken (app error 2001) the same name and password
	/// sign in instead. Either way the answer ends in OnSignedIn or OnSignInFailed.
	/// </summary>
	public void OnCreateUser(string name, string password)
	{
		// The backend wants an email address; players give none, so a plain one is made from the
		// name.
		string email = name + "@players.invalid";
		UserService userService = App42API.BuildUserService();
		userService.CreateUser(name, password, email, new CreateUserCallBack(name, password));
	}

	/// <summary>
	/// Starts the player's session with the backend.
	/// </summary>
	public void StartUp()
	{
		App42API.Initialize(cons.apiKey, cons.secretKey);
	}

	/// <summary>
	/// Stores the player's profile in USERS when the store has none yet. The id is the Facebook id
	/// when there is one, otherwise the login name.
	/// </summary>
	public void SaveAndSubmitUserProfileInfo()
	{
		string userCreatorID = PlayerData.GetInstance().FbID;
		if(userCreatorID == null || userCreatorID == string.Empty)
		{
			userCreatorID = PlayerData.GetInstance().LoggedInUser;
		}

		Query q1 = QueryBuilder.Build("UserCreatorID", userCreatorID, Operator.EQUALS);
		StorageService storageService = App42API.BuildStorageService();
		storageService.FindDocumentsByQuery(cons.dbName, "USERS", q1, new FindUserProfileCallBack(userCreatorID));
	}

	/// <summary>
	/// Inserts the profile document that SaveLevelController.getUserProfileInfo and
	/// GetUserInfoCallBack read back.
	/// </summary>
	internal void InsertUserProfile(string userCreatorID)
	{
		SimpleJSON.JSONClass userProfile = new SimpleJSON.JSONClass();
		userProfile.Add("UserCreatorID", userCreatorID);
		userProfile.Add("UserDisplayName", PlayerData.GetInstance().LoggedInUser);
		userProfile.Add("UserProfilePic", PlayerData.GetInstance().UserProfilePicURL);
		userProfile.Add("NumberOfFollowers", 0);
		userProfile.Add("NumberOfLevels", 0);

		StorageService storageService = App42API.BuildStorageService();
		storageService.InsertJSONDocument(cons.dbName, "USERS", userProfile.ToString(), new InsertUserProfileCallBack());
	}

	/// <summary>
	/// Progress is saved before the session starts and sign-up fires, as SocialResponse does.
	/// </summary>
	internal void OnSignedIn(string name)
	{
		PlayerData.GetInstance().LoggedInUser = name;
		SaveData.SaveProgress();
		StartUp();
		EventManager.GetInstance().DispatchOnSignedUp();
	}

	/// <summary>
	/// The suggestion is the name with a number added; it is not checked with the backend, so it
	/// is only likely to be free.
	/// </summary>
	internal void OnSignInFailed(string name, string message)
	{
		suggestedUsername = name + UnityEngine.Random.Range(1, 1000);
		EventManager.GetInstance().DispatchOnLoginException(message);
	}
}

/// <summary>
/// Answer to the sign-up; a taken name goes on to sign in with the same password.
/// </summary>
class CreateUserCallBack : App42CallBack
{
	private string name;
	private string password;

	public CreateUserCallBack(string name, string password)
	{
		this.name = name;
		this.password = password;
	}

	public void OnSuccess(object response)
	{
		ProfileManager.GetInstance.OnSignedIn(name);
	}

	public void OnException(Exception e)
	{
		App42Exception exception = (App42Exception)e;
		// 2001: the user name already exists.
		if(exception.GetAppErrorCode() == 2001)
		{
			UserService userService = App42API.BuildUserService();
			userService.Authenticate(name, password, new AuthenticateCallBack(name));
		}
		else
		{
			ProfileManager.GetInstance.OnSignInFailed(name, e.Message);
		}
	}
}

/// <summary>
/// Answer to signing in to a taken name; a wrong password ends here as a failure.
/// </summary>
class AuthenticateCallBack : App42CallBack
{
	private string name;

	public AuthenticateCallBack(string name)
	{
		this.name = name;
	}

	public void OnSuccess(object response)
	{
		ProfileManager.GetInstance.OnSignedIn(name);
	}

	public void OnException(Exception e)
	{
		ProfileManager.GetInstance.OnSignInFailed(name, e.Message);
	}
}

/// <summary>
/// Looks for the player's profile in USERS; app errors 2600 to 2611 mean there is none, so it is
/// inserted. Any other error leaves the profile unstored.
/// </summary>
class FindUserProfileCallBack : App42CallBack
{
	private string userCreatorID;

	public FindUserProfileCallBack(string userCreatorID)
	{
		this.userCreatorID = userCreatorID;
	}

	public void OnSuccess(object response)
	{
	}

	public void OnException(Exception e)
	{
		App42Exception exception = (App42Exception)e;
		int appErrorCode = exception.GetAppErrorCode();
		if(appErrorCode >= 2600 && appErrorCode <= 2611)
		{
			ProfileManager.GetInstance.InsertUserProfile(userCreatorID);
		}
	}
}

/// <summary>
/// The insert's answer is only logged.
/// </summary>
class InsertUserProfileCallBack : App42CallBack
{
	public void OnSuccess(object response)
	{
		App42Log.Console("User profile stored");
	}

	public void OnException(Exception e)
	{
		App42Log.Console("Exception : " + e);
	}
}
