// Stand-in for the App42 cloud SDK's entry points: the callback interface, the service builders,
// its exception type and its console log. The services answer from a local document store, and fail
// while the device is offline (GAME_NETWORK=none).
using System;
using com.shephertz.app42.paas.sdk.csharp.customcode;
using com.shephertz.app42.paas.sdk.csharp.social;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.upload;
using com.shephertz.app42.paas.sdk.csharp.user;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);
		void OnException(Exception e);
	}

	public static class App42API
	{
		/// <summary>The keys are not checked: the local store needs none.</summary>
		public static void Initialize(string apiKey, string secretKey)
		{
		}

		public static StorageService BuildStorageService() { return new StorageService(); }
		public static CustomCodeService BuildCustomCodeService() { return new CustomCodeService(); }
		public static UploadService BuildUploadService() { return new UploadService(); }
		public static UserService BuildUserService() { return new UserService(); }
	}

	public class ServiceAPI
	{
		public ServiceAPI(string apiKey, string secretKey)
		{
		}

		public SocialService BuildSocialService() { return new SocialService(); }
		public StorageService BuildStorageService() { return new StorageService(); }
	}

	public class App42Exception : Exception
	{
		readonly int httpErrorCode;
		readonly int appErrorCode;

		public App42Exception(string message, int httpErrorCode, int appErrorCode) : base(message)
		{
			this.httpErrorCode = httpErrorCode;
			this.appErrorCode = appErrorCode;
		}

		public int GetAppErrorCode() { return appErrorCode; }
		public int GetHttpErrorCode() { return httpErrorCode; }

		public override string ToString()
		{
			return "App42Exception(" + httpErrorCode + "/" + appErrorCode + "): " + Message;
		}
	}

	public static class App42Log
	{
		public static void Console(string message)
		{
			UnityEngine.Engine.Out.WriteLine("App42: " + message);
		}
	}

	/// <summary>Answers reach the game's callbacks on the next frame, as a network answer would.</summary>
	internal static class Reply
	{
		public static void Success(App42CallBack cb, object response) { UnityEngine.Engine.Post(() => cb.OnSuccess(response)); }
		public static void Failure(App42CallBack cb, Exception e) { UnityEngine.Engine.Post(() => cb.OnException(e)); }

		/// <summary>While the device is offline a request fails as an unreachable server would (no HTTP or app code): true then.</summary>
		public static bool Offline(App42CallBack cb)
		{
			if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable)
				return false;
			Failure(cb, new App42Exception("Unreachable: the device is offline", 0, 0));
			return true;
		}
	}
}
