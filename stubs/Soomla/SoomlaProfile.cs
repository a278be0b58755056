// Stand-in for the Soomla profile plug-in (a sign-in and social service). Only Facebook works:
// Login signs in the Facebook stand-in's account and reports it through ProfileEvents.OnLoginFinished
// on the next frame; Invite and Like report finished the same way. Each prints one line.
using System;
using System.Collections.Generic;
using Facebook;

namespace Soomla.Profile
{
	public enum Provider { FACEBOOK, GOOGLE, TWITTER }

	public enum SocialActionType { UPDATE_STATUS, UPDATE_STORY, UPLOAD_IMAGE, GET_CONTACTS, GET_FEED, INVITE, LIKE }

	public class UserProfile
	{
		public Provider Provider;
		public string ProfileId;
		public string Username;
	}

	public static class ProfileEvents
	{
#pragma warning disable 0067 // the stand-in never cancels and never fails a social action
		public static event Action<UserProfile, bool, string> OnLoginFinished;
		public static event Action<Provider, string, bool, string> OnLoginFailed;
		public static event Action<Provider, bool, string> OnLoginCancelled;
		public static event Action<Provider, string, List<string>, string> OnInviteFinished;
		public static event Action<Provider, string, string> OnInviteFailed;
		public static event Action<Provider, string> OnInviteCancelled;
		public static event Action<Provider, SocialActionType, string> OnSocialActionFinished;
		public static event Action<Provider, SocialActionType, string, string> OnSocialActionFailed;
		public static event Action<Provider, SocialActionType, string> OnSocialActionCancelled;
#pragma warning restore 0067

		internal static void LoginFinished(UserProfile profile)
		{
			UnityEngine.Engine.Post(() => { if (OnLoginFinished != null) OnLoginFinished(profile, false, ""); });
		}

		internal static void LoginFailed(Provider provider, string message)
		{
			UnityEngine.Engine.Post(() => { if (OnLoginFailed != null) OnLoginFailed(provider, message, false, ""); });
		}

		internal static void InviteFinished(Provider provider, string requestId, List<string> invitedIds)
		{
			UnityEngine.Engine.Post(() => { if (OnInviteFinished != null) OnInviteFinished(provider, requestId, invitedIds, ""); });
		}

		internal static void InviteFailed(Provider provider, string message)
		{
			UnityEngine.Engine.Post(() => { if (OnInviteFailed != null) OnInviteFailed(provider, message, ""); });
		}

		internal static void SocialActionFinished(Provider provider, SocialActionType action)
		{
			UnityEngine.Engine.Post(() => { if (OnSocialActionFinished != null) OnSocialActionFinished(provider, action, ""); });
		}
	}

	public static class SoomlaProfile
	{
		public static void Initialize()
		{
		}

		public static bool IsLoggedIn(Provider provider)
		{
			return provider == Provider.FACEBOOK && FacebookAccounts.Current != null;
		}

		public static void Login(Provider provider)
		{
			if (provider != Provider.FACEBOOK)
			{
				ProfileEvents.LoginFailed(provider, provider + " sign-in is not available");
				return;
			}
			FacebookAccounts.SignIn();
			UnityEngine.Engine.Out.WriteLine("Soomla: signed in to Facebook as " + FacebookAccounts.Current.Name);
			ProfileEvents.LoginFinished(GetStoredUserProfile(provider));
		}

		public static void Invite(Provider provider, string inviteMessage)
		{
			if (!IsLoggedIn(provider))
			{
				ProfileEvents.InviteFailed(provider, "Not signed in");
				return;
			}
			UnityEngine.Engine.Out.WriteLine("Soomla: invite sent to Facebook friends: " + inviteMessage);
			ProfileEvents.InviteFinished(provider, Guid.NewGuid().ToString("N"), new List<string>());
		}

		public static void Like(Provider provider, string pageId, object reward)
		{
			UnityEngine.Engine.Out.WriteLine("Soomla: liked Facebook page " + pageId);
			ProfileEvents.SocialActionFinished(provider, SocialActionType.LIKE);
		}

		/// <summary>The access token of the signed-in account, or null.</summary>
		public static string GetAccessToken(Provider provider)
		{
			return IsLoggedIn(provider) ? FacebookAccounts.Current.AccessToken : null;
		}

		/// <summary>The signed-in account as a profile, or null.</summary>
		public static UserProfile GetStoredUserProfile(Provider provider)
		{
			if (!IsLoggedIn(provider))
				return null;
			FacebookProfile account = FacebookAccounts.Current;
			return new UserProfile
			{
				Provider = Provider.FACEBOOK,
				ProfileId = account.Id,
				Username = account.Name
			};
		}
	}
}
