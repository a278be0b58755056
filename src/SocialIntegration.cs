using UnityEngine;
using System.Collections;
using Soomla.Profile;
using com.shephertz.app42.paas.sdk.csharp;
using AssemblyCSharp;

/// <summary>
/// Facebook sign-in and invites. The first instance is kept across scene loads and later copies
/// destroy themselves; GetInstance() gives the kept one.
/// </summary>
public class SocialIntegration : MonoBehaviour {

	private static SocialIntegration instance = null;

	private Constant cons = new Constant();

	public static SocialIntegration GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}
	}

	void OnEnable()
	{
		ProfileEvents.OnLoginFinished += OnLoginFinished;
	}

	void OnDisable()
	{
		ProfileEvents.OnLoginFinished -= OnLoginFinished;
	}

	public static bool CheckForInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Called by the sign-up screen's Facebook button; the rest happens in OnLoginFinished.
	/// </summary>
	public void FacebookLogin()
	{
		SoomlaProfile.Login(Provider.FACEBOOK);
	}

	/// <summary>
	/// Links the Facebook account to the backend user of the same name; SocialResponse then stores
	/// the user, Facebook id and token and reports the sign-up.
	/// </summary>
	void OnLoginFinished(UserProfile userProfile, bool autoLogin, string payload)
	{
		if(userProfile.Provider == Provider.FACEBOOK)
		{
			ServiceAPI serviceAPI = new ServiceAPI(cons.apiKey, cons.secretKey);
			serviceAPI.BuildSocialService().LinkUserFacebookAccount(userProfile.Username, SoomlaProfile.GetAccessToken(Provider.FACEBOOK), new SocialResponse());
		}
	}

	public IEnumerator InviteFriendsOnFacebook()
	{
		yield return null;
		SoomlaProfile.Invite(Provider.FACEBOOK, "Come and draw lines with me: can you solve my puzzles?");
	}
}
