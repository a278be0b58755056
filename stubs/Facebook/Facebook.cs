// Stand-in for the Facebook SDK: only the account that the sign-in stand-in (Soomla) signs in as.
// The player is named by GAME_FACEBOOK_USER (default "FacebookPlayer"); the id is derived from the
// name, so it is the same on every run; each sign-in gets a new random access token.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Facebook
{
	public class FacebookProfile
	{
		public string Id;
		public string Name;
		public string Picture;
		public string AccessToken;
	}

	public static class FacebookAccounts
	{
		/// <summary>The signed-in profile, or null before a sign-in.</summary>
		public static FacebookProfile Current { get; private set; }

		public static FacebookProfile SignIn()
		{
			string name = Environment.GetEnvironmentVariable("GAME_FACEBOOK_USER");
			if (string.IsNullOrEmpty(name))
				name = "FacebookPlayer";
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(name));
			string id = "10" + (BitConverter.ToUInt64(hash, 0) % 10000000000000UL).ToString("D13");
			Current = new FacebookProfile
			{
				Id = id,
				Name = name,
				Picture = "https://picture.invalid/" + id + ".png",
				AccessToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant()
			};
			return Current;
		}

		/// <summary>The signed-in profile when the token is its token, else null.</summary>
		public static FacebookProfile FindByToken(string accessToken)
		{
			if (Current != null && !string.IsNullOrEmpty(accessToken) && Current.AccessToken == accessToken)
				return Current;
			return null;
		}
	}
}

namespace Facebook.MiniJSON
{
	// The game only imports this namespace. A namespace exists for another assembly only when it
	// holds a type, hence this empty one.
	internal static class NamespaceMarker
	{
	}
}
