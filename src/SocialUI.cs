/*
 * Facebook social buttons built on Soomla Profile: invite friends, like the page, and a share
 * entry point. Each first checks the internet connection and shows the manual message panel when
 * offline. Profile event handlers are subscribed in OnEnable and removed in OnDisable, and only
 * the login-finished handler acts. When an invite needs a login first, faceBookLoginPurpose is set
 * to "Invite" so the finished Facebook login continues with the invite.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Profile;

public class SocialUI : MonoBehaviour 
{
	[SerializeField]
	MessagePanel messagePanelAuto;
	
	[SerializeField]
	MessagePanel messagePanelManual;
	
	private GameObject shareScreen;
	/// <summary>
	/// Records why a Facebook login was started. OnInviteFriends clears it on each press and sets
	/// "Invite" only when it has to trigger a login.
	/// </summary>
	private string faceBookLoginPurpose = string.Empty;
	
	void Start () 
	{
	
	}
	
	protected void OnDisable() 
	{
		// Mirrors OnEnable so a disabled object stops receiving the static profile events and
		// handlers don't pile up on re-enable.
		ProfileEvents.OnInviteFinished -= OnInviteFinished ;
		ProfileEvents.OnInviteFailed -= OnInviteFailed ;
		ProfileEvents.OnInviteCancelled -= OnInviteCancelled ;
		ProfileEvents.OnLoginFinished -= OnLoginFinished ;
		ProfileEvents.OnLoginFailed -= OnLoginFailed ;
		ProfileEvents.OnLoginCancelled -= OnLoginCancelled ;
		ProfileEvents.OnSocialActionFinished -= OnSocialActionFinished ;
		ProfileEvents.OnSocialActionFailed -= OnSocialActionFailed ;
		ProfileEvents.OnSocialActionCancelled -= OnSocialActionCancelled ;
	}
	
	protected void OnEnable()
	{
		ProfileEvents.OnInviteFinished += OnInviteFinished ;
		ProfileEvents.OnInviteFailed += OnInviteFailed ;
		ProfileEvents.OnInviteCancelled += OnInviteCancelled ;
		ProfileEvents.OnLoginFinished += OnLoginFinished;
		ProfileEvents.OnLoginFailed += OnLoginFailed;
		ProfileEvents.OnLoginCancelled += OnLoginCancelled;
		ProfileEvents.OnSocialActionFinished += OnSocialActionFinished;
		ProfileEvents.OnSocialActionFailed += OnSocialActionFailed;
		ProfileEvents.OnSocialActionCancelled += OnSocialActionCancelled;
		
		// Both message panels start hidden on every enable.
		messagePanelAuto.gameObject.SetActive(false);
		messagePanelManual.gameObject.SetActive(false);
		
	}
	
	void OnFacebookLogin()
	{
		// Continues into the invite coroutine only when OnInviteFriends set the purpose to
		// "Invite".
		if(faceBookLoginPurpose == "Invite")
		{
			StartCoroutine( SocialIntegration.GetInstance().InviteFriendsOnFacebook());
		}
	}
	
	public void OnInviteFriends()
	{
		
		faceBookLoginPurpose = string.Empty;
		
		if(!SocialIntegration.CheckForInternetConnection())
		{
			OnOfflineClick();
			return;
		}
		
		// Already logged in: invite straight away; otherwise log in and let OnLoginFinished resume
		// the invite.
		if(SoomlaProfile.IsLoggedIn (Provider.FACEBOOK)) 
		{
			StartCoroutine(SocialIntegration.GetInstance().InviteFriendsOnFacebook());
		}
		else 
		{
			SocialIntegration.GetInstance().FacebookLogin();
			faceBookLoginPurpose = "Invite";
		}
	}	
	
	public void OnMultiShare()
	{
		if(!SocialIntegration.CheckForInternetConnection())
		{
			OnOfflineClick();
			return;
		}
	}
	
	void OnOfflineClick()
	{
		// Shows the manual panel with a fixed offline message.
		messagePanelManual.gameObject.SetActive(true);
		messagePanelManual.flashMessage(false);
		messagePanelManual.Message.text = "Check internet connection \n and try again";
	}
	
	void OnInviteFailed (Provider provider, string message, string payload) 
	{
	}
	
	void OnSocialActionFinished (Provider provider, SocialActionType actionType, string payload) 
	{
	}
	
	void OnSocialActionFailed (Provider provider, SocialActionType actionType, string message, string payload) 
	{
	}
	
	void OnSocialActionCancelled (Provider arg1, SocialActionType arg2, string arg3)
	{
	}
	
	void OnInviteFinished (Provider arg1, string arg2, List<string> arg3, string arg4) 
	{
        
    }

    void OnInviteCancelled (Provider arg1, string arg2)
    {
       
    }
	
	void OnLoginFinished (UserProfile userProfileJson, bool autologin, string payload) 
	{
        // Logins through other providers are ignored.
        if(userProfileJson.Provider == Provider.FACEBOOK)
		{
			OnFacebookLogin();
		}
    }

    void OnLoginFailed (Provider arg1, string arg2, bool autologin, string arg3) 
	{
        
    }

    void OnLoginCancelled (Provider arg1, bool autologin, string arg2)
    {
        
    }
	
	public void OnLikeUsButtonPressed()
	{
		if(!SocialIntegration.CheckForInternetConnection())
		{
			OnOfflineClick();
			return;
		}
		
		SoomlaProfile.Like(Provider.FACEBOOK,"YOUR_FACEBOOK_PAGE_ID", null);
	}
	
}
