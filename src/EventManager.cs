/// <summary>
/// Plain singleton that carries the game's events from the server callbacks and scripts to the
/// screens that listen. Each Dispatch method raises its own event; with no listener it does
/// nothing. Listeners add their handlers in OnEnable and remove them in OnDisable.
/// </summary>
public class EventManager
{
	#region Singleton
	/// <summary>
	/// Null until the first GetInstance call; after that every caller gets the same object, so a
	/// handler stays attached until its own listener removes it, even across scene loads.
	/// </summary>
	private static EventManager instance = null;

	public static EventManager GetInstance()
	{
		// Creation is lazy, so whichever subscriber or dispatcher runs first makes the instance;
		// there is no separate setup call that has to come first.
		if (instance == null)
		{
			instance = new EventManager();
		}
		return instance;
	}
	#endregion

	// Submitting a level to the store

	public delegate void SubmitLevelSuccess();
	/// <summary>
	/// Handlers run synchronously inside the Dispatch call, in the order they were added; if one
	/// throws, the handlers after it are not called.
	/// </summary>
	public event SubmitLevelSuccess OnSubmitLevelSuccess;

	public void DispatchOnSubmitLevelSuccess()
	{
		// An event with no handlers is null, so invoking it unchecked would throw a
		// NullReferenceException; every dispatcher below keeps the same check.
		if (OnSubmitLevelSuccess != null)
		{
			OnSubmitLevelSuccess();
		}
	}

	public delegate void SubmitLevelFailed();
	public event SubmitLevelFailed OnSubmitLevelFailed;

	public void DispatchOnSubmitLevelFailed()
	{
		if (OnSubmitLevelFailed != null)
		{
			OnSubmitLevelFailed();
		}
	}

	// Ranking refresh dates; reset is true when the store holds a newer ranking, so paging
	// starts again from the top

	public delegate void GetLastRefreshDateTimeRankAll(bool reset);
	/// <summary>
	/// The reset flag is passed through as given; deciding when to start paging from the top again
	/// is left to the listener.
	/// </summary>
	public event GetLastRefreshDateTimeRankAll OnGetLastRefreshDateTimeRankAll;

	public void DispatchOnRefrehLastDateTimeRankAll(bool reset)
	{
		if (OnGetLastRefreshDateTimeRankAll != null)
		{
			OnGetLastRefreshDateTimeRankAll(reset);
		}
	}

	/// <summary>
	/// This failure event carries no arguments, so a listener can tell that the refresh failed but
	/// not why.
	/// </summary>
	public delegate void GetLastRefreshDateTimeRankAllFailed();
	public event GetLastRefreshDateTimeRankAllFailed OnGetLastRefreshDateTimeRankAllFailed;

	public void DispatchOnRefrehLastDateTimeRankAllFailed()
	{
		if (OnGetLastRefreshDateTimeRankAllFailed != null)
		{
			OnGetLastRefreshDateTimeRankAllFailed();
		}
	}

	public delegate void GetLastRefreshDateTimeRank7DaysSucess(bool reset);
	public event GetLastRefreshDateTimeRank7DaysSucess OnGetLastRefreshDateTimeRank7DaysSuccess;

	public void DispatchGetLastRefreshDateTimeRank7DaysSucess(bool reset)
	{
		if (OnGetLastRefreshDateTimeRank7DaysSuccess != null)
		{
			OnGetLastRefreshDateTimeRank7DaysSuccess(reset);
		}
	}

	public delegate void GetLastRefreshDateTimeRank7DaysFailed();
	public event GetLastRefreshDateTimeRank7DaysFailed OnGetLastRefreshDateTimeRank7DaysFailed;

	public void DispatchGetLastRefreshDateTimeRank7DaysFailed()
	{
		if (OnGetLastRefreshDateTimeRank7DaysFailed != null)
		{
			OnGetLastRefreshDateTimeRank7DaysFailed();
		}
	}

	public delegate void GetLastRefreshDateTimeRank1DaySucess(bool reset);
	public event GetLastRefreshDateTimeRank1DaySucess OnGetLastRefreshDateTimeRank1DaySuccess;

	public void DispatchGetLastRefreshDateTimeRank1DaySucess(bool reset)
	{
		if (OnGetLastRefreshDateTimeRank1DaySuccess != null)
		{
			OnGetLastRefreshDateTimeRank1DaySuccess(reset);
		}
	}

	public delegate void GetLastRefreshDateTimeRank1DayFailed();
	public event GetLastRefreshDateTimeRank1DayFailed OnGetLastRefreshDateTimeRank1DayFailed;

	public void DispatchGetLastRefreshDateTimeRank1DayFailed()
	{
		if (OnGetLastRefreshDateTimeRank1DayFailed != null)
		{
			OnGetLastRefreshDateTimeRank1DayFailed();
		}
	}

	// Pages of ranked levels; lastRank is the paging offset reached

	public delegate void GetLevelsRankAllSuccess(int lastRank);
	/// <summary>
	/// Only the all-time page request has a failure event here (OnGetLevelsRankAllFailed); the
	/// 7-day and 1-day pages report success alone.
	/// </summary>
	public event GetLevelsRankAllSuccess OnGetLevelsRankAllSuccess;

	public void DispatchOnGetLevelsRankAllSuccess(int lastRank)
	{
		if (OnGetLevelsRankAllSuccess != null)
		{
			OnGetLevelsRankAllSuccess(lastRank);
		}
	}

	public delegate void GetLevelsRankAllFailed();
	public event GetLevelsRankAllFailed OnGetLevelsRankAllFailed;

	public void DispatchOnGetLevelsRankAllFailed()
	{
		if (OnGetLevelsRankAllFailed != null)
		{
			OnGetLevelsRankAllFailed();
		}
	}

	public delegate void GetLevelsRank7DaySuccess(int lastRank);
	public event GetLevelsRank7DaySuccess OnGetLevelsRank7DaySuccess;

	public void DispatchOnGetLevelsRank7DaysSuccess(int lastRank)
	{
		if (OnGetLevelsRank7DaySuccess != null)
		{
			OnGetLevelsRank7DaySuccess(lastRank);
		}
	}

	public delegate void GetLevelsRank1DaySuccess(int lastRank);
	public event GetLevelsRank1DaySuccess OnGetLevelsRank1DaySuccess;

	public void DispatchOnGetLevelsRank1DaySuccess(int lastRank)
	{
		if (OnGetLevelsRank1DaySuccess != null)
		{
			OnGetLevelsRank1DaySuccess(lastRank);
		}
	}

	// A creator's levels, profile and ratings

	public delegate void GetLevelsByUserSuccess(int lastUserLevel, string creator, string levelName);
	/// <summary>
	/// Raised with one level's creator and name plus the offset reached, so a listener collects the
	/// levels itself; OnGetLevelsByUserSuccessComplete carries only the creator.
	/// </summary>
	public event GetLevelsByUserSuccess OnGetLevelsByUserSuccess;

	public void DispatchOnGetLevelsByUserSuccess(int lastUserLevel, string creator, string levelName)
	{
		if (OnGetLevelsByUserSuccess != null)
		{
			OnGetLevelsByUserSuccess(lastUserLevel, creator, levelName);
		}
	}

	public delegate void GetLevelsByUserSuccessComplete(string creator);
	public event GetLevelsByUserSuccessComplete OnGetLevelsByUserSuccessComplete;

	public void DispatchOnGetLevelsByUserSuccessComplete(string creator)
	{
		if (OnGetLevelsByUserSuccessComplete != null)
		{
			OnGetLevelsByUserSuccessComplete(creator);
		}
	}

	public delegate void GetUserInfoSuccessful(string userCreatorId);
	/// <summary>
	/// Raised for any user's profile, not just the one on screen; UserStatusScript compares the id
	/// with PlayerData.LastLevelCreator and ignores the rest.
	/// </summary>
	public event GetUserInfoSuccessful OnGetUserInfoSuccessful;

	public void DispatchOnGetUserInfoSuccessful(string userCreatorId)
	{
		if (OnGetUserInfoSuccessful != null)
		{
			OnGetUserInfoSuccessful(userCreatorId);
		}
	}

	public delegate void GetRatingsCallFinished();
	/// <summary>
	/// One event with no arguments marks the end of the ratings call; it does not say whether the
	/// call succeeded.
	/// </summary>
	public event GetRatingsCallFinished OnGetRatingsCallFinished;

	public void DispatchOnGetRatingsCallFinished()
	{
		if (OnGetRatingsCallFinished != null)
		{
			OnGetRatingsCallFinished();
		}
	}

	// Submitting a rating

	public delegate void SubmitRatingSuccess();
	public event SubmitRatingSuccess OnSubmitRatingSuccess;

	public void DispatchOnSubmitRatingSuccess()
	{
		if (OnSubmitRatingSuccess != null)
		{
			OnSubmitRatingSuccess();
		}
	}

	public delegate void SubmitRatingFailed();
	public event SubmitRatingFailed OnSubmitRatingFailed;

	public void DispatchOnSubmitRatingFailed()
	{
		if (OnSubmitRatingFailed != null)
		{
			OnSubmitRatingFailed();
		}
	}

	// Facebook friends

	public delegate void GetFriendsSuccess(string message);
	/// <summary>
	/// The message string is passed on as received; this class does not parse it.
	/// </summary>
	public event GetFriendsSuccess OnGetFriendsSuccess;

	public void DispatchOnGetFriendsSuccess(string message)
	{
		if (OnGetFriendsSuccess != null)
		{
			OnGetFriendsSuccess(message);
		}
	}

	public delegate void GetFriendsFailed();
	public event GetFriendsFailed OnGetFriendsFailed;

	public void DispatchOnGetFriendsFailed()
	{
		if (OnGetFriendsFailed != null)
		{
			OnGetFriendsFailed();
		}
	}

	public delegate void FBPhoto(string fbID);
	public event FBPhoto OnFBPhoto;

	public void DispatchOnFBPhoto(string fbID)
	{
		if (OnFBPhoto != null)
		{
			OnFBPhoto(fbID);
		}
	}

	// Test play in EditPlay

	public delegate void ReadyToSubmit();
	/// <summary>
	/// Both test-play events take no arguments; the recorded solution itself goes to LEVEL_DETAILS
	/// through RecordSolution, not through these events.
	/// </summary>
	public event ReadyToSubmit OnReadyToSubmit;

	public void DispatchOnReadyToSubmit()
	{
		if (OnReadyToSubmit != null)
		{
			OnReadyToSubmit();
		}
	}

	public delegate void ZeroSolution();
	public event ZeroSolution OnZeroSolution;

	public void DispatchOnZeroSolution()
	{
		if (OnZeroSolution != null)
		{
			OnZeroSolution();
		}
	}

	// Sign up and sign in

	public delegate void SignedUp();
	/// <summary>
	/// Raised by ProfileManager.OnSignedIn, which runs both for a new account and for signing in to
	/// a taken name, after progress is saved and the session is started.
	/// </summary>
	public event SignedUp OnSignedUp;

	public void DispatchOnSignedUp()
	{
		if (OnSignedUp != null)
		{
			OnSignedUp();
		}
	}

	public delegate void LoginException(string exception);
	/// <summary>
	/// ProfileManager.OnSignInFailed sets SuggestedUsername before raising this, so a handler can
	/// already read the suggestion; the string is the exception's message.
	/// </summary>
	public event LoginException OnLoginException;

	public void DispatchOnLoginException(string exception)
	{
		if (OnLoginException != null)
		{
			OnLoginException(exception);
		}
	}

	// Sound setting

	public delegate void SoundToggle(bool isSoundOn);
	/// <summary>
	/// The flag is the new setting, true for sound on; no state is kept here, so a screen enabled
	/// later does not learn the current value from this class.
	/// </summary>
	public event SoundToggle OnSoundToggle;

	public void DispatchOnSoundToggle(bool isSoundOn)
	{
		if (OnSoundToggle != null)
		{
			OnSoundToggle(isSoundOn);
		}
	}
}
