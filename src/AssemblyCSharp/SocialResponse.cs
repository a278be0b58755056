/*
 * Handles the result of an App42 social call for Facebook sign-in. On success with a Facebook
 * access token, it copies the user name, Facebook id and token into PlayerData, saves progress,
 * starts the profile manager and dispatches the signed-up event. Failures are only kept as text
 * for getResult.
 */
using UnityEngine;
using System;
using LitJson;

using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.social;

namespace AssemblyCSharp
{
	public class SocialResponse : App42CallBack 
	{
		private string result = string.Empty;
		public SocialResponse()
		{
		}
		
		public void OnSuccess(object social)
		{
			result = social.ToString();
			if(social is Social)
			{
				Social socials = (Social)social;
				// A Social result without a Facebook token leaves player data untouched.
				if(socials.GetFacebookAccessToken() != null)
				{
					PlayerData.GetInstance().LoggedInUser = socials.GetUserName();
					PlayerData.GetInstance().FbID = socials.GetFacebookProfile().GetId();
					PlayerData.GetInstance().FbAccessToken = socials.GetFacebookAccessToken();
					SaveData.SaveProgress();
					ProfileManager.GetInstance.StartUp();
					EventManager.GetInstance().DispatchOnSignedUp();
				}
			}
		}
		
		public void OnException(Exception e)
		{
			result =  e.ToString();
		}
		
		public string getResult()
		{
			return result;
		}
	}
}
