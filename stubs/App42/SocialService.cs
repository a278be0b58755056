// Stand-in for the App42 cloud SDK's social service: links a user to the Facebook account that
// the Facebook stand-in signed in, and reads Facebook friends from the local document store
// (db "facebook", collection "friends", documents {"Id","Name","Picture","Installed"}).
using System.Collections.Generic;
using System.Text.Json.Nodes;
using FacebookProfile = global::Facebook.FacebookProfile;
using FacebookAccounts = global::Facebook.FacebookAccounts;

namespace com.shephertz.app42.paas.sdk.csharp.social
{
	public class Social
	{
		public class Facebook
		{
			readonly string id, name, picture;

			public Facebook(string id, string name, string picture)
			{
				this.id = id;
				this.name = name;
				this.picture = picture;
			}

			public string GetId() { return id; }
			public string GetName() { return name; }
			public string GetPicture() { return picture; }
		}

		public class Friends
		{
			readonly string id, name, picture;
			readonly bool installed;

			public Friends(string id, string name, string picture, bool installed)
			{
				this.id = id;
				this.name = name;
				this.picture = picture;
				this.installed = installed;
			}

			public string GetId() { return id; }
			public string GetName() { return name; }
			public string GetPicture() { return picture; }
			public bool GetInstalled() { return installed; }
		}

		readonly string userName;
		readonly string accessToken;
		readonly Facebook profile;
		readonly IList<Friends> friends;

		public Social(string userName, string accessToken, Facebook profile, IList<Friends> friends)
		{
			this.userName = userName;
			this.accessToken = accessToken;
			this.profile = profile;
			this.friends = friends ?? new List<Friends>();
		}

		public string GetUserName() { return userName; }
		public string GetFacebookAccessToken() { return accessToken; }
		public Facebook GetFacebookProfile() { return profile; }
		public IList<Friends> GetFriendList() { return friends; }
	}

	public class SocialService
	{
		public void LinkUserFacebookAccount(string userName, string accessToken, App42CallBack cb)
		{
			if (Reply.Offline(cb))
				return;
			FacebookProfile account = FacebookAccounts.FindByToken(accessToken);
			if (account == null)
			{
				Reply.Failure(cb, new App42Exception("Unauthorized: the Facebook access token is not valid", 401, 1401));
				return;
			}
			Reply.Success(cb, new Social(userName, accessToken, Profile(account), null));
		}

		/// <summary>
		/// Any non-empty token is taken (a token saved by an earlier run stays usable); the profile
		/// and user name are filled in when it is the signed-in account's token.
		/// </summary>
		public void GetFacebookFriendsFromAccessToken(string accessToken, App42CallBack cb)
		{
			if (Reply.Offline(cb))
				return;
			if (string.IsNullOrEmpty(accessToken))
			{
				Reply.Failure(cb, new App42Exception("Unauthorized: no Facebook access token", 401, 1401));
				return;
			}
			List<Social.Friends> friends = new List<Social.Friends>();
			// The friends are read from the local store whatever the token, where the App42
			// service asks Facebook for the friends of the token's own account.
			foreach (StoredDoc doc in DocumentStore.All("facebook", "friends"))
			{
				JsonNode installed = doc.Json["Installed"];
				friends.Add(new Social.Friends(DocumentStore.Text(doc.Json["Id"]), DocumentStore.Text(doc.Json["Name"]),
					DocumentStore.Text(doc.Json["Picture"]), string.Equals(DocumentStore.Text(installed), "true", System.StringComparison.OrdinalIgnoreCase)));
			}
			FacebookProfile account = FacebookAccounts.FindByToken(accessToken);
			Reply.Success(cb, new Social(account == null ? null : account.Name, accessToken,
				account == null ? null : Profile(account), friends));
		}

		static Social.Facebook Profile(FacebookProfile account)
		{
			return new Social.Facebook(account.Id, account.Name, account.Picture);
		}
	}
}
