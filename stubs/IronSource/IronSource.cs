// Stand-in for the ironSource ads SDK (global namespace, as in the plug-in): there is never a rewarded
// video, and showing one raises onRewardedVideoAdShowFailedEvent.
using System;

public class IronSource
{
	private static readonly IronSource agent = new IronSource();

	public static IronSource Agent
	{
		get { return agent; }
	}

	/// <summary>
	/// Does nothing here; the real SDK initializes with the app key and ad units and starts loading
	/// ads.
	/// </summary>
	public void init(string appKey, params string[] adUnits)
	{
	}

	public void setUserId(string userId)
	{
	}

	public void shouldTrackNetworkState(bool track)
	{
	}

	/// <summary>
	/// Ignored here, while the real SDK needs this call to track the app's pause and resume.
	/// </summary>
	public void onApplicationPause(bool pause)
	{
	}

	/// <summary>Always false.</summary>
	public bool isRewardedVideoAvailable()
	{
		return false;
	}

	/// <summary>Plays nothing: raises onRewardedVideoAdShowFailedEvent at once.</summary>
	public void showRewardedVideo()
	{
		IronSourceEvents.RaiseRewardedVideoAdShowFailed(new IronSourceError(509, "No ads to show"));
	}
}

public static class IronSourceAdUnits
{
	public static string REWARDED_VIDEO
	{
		get { return "rewardedvideo"; }
	}
}

public class IronSourceEvents
{
#pragma warning disable 0067 // nothing but showRewardedVideo's failure is ever raised
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
#pragma warning restore 0067
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

	internal static void RaiseRewardedVideoAdShowFailed(IronSourceError error)
	{
		Action<IronSourceError> handlers = onRewardedVideoAdShowFailedEvent;
		if (handlers != null)
			handlers(error);
	}
}

public class IronSourceError
{
	private readonly int code;
	private readonly string description;

	public IronSourceError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public int getCode()
	{
		return code;
	}

	public string getDescription()
	{
		return description;
	}
}

public class IronSourcePlacement
{
	private readonly string placementName;
	private readonly string rewardName;
	private readonly int rewardAmount;

	public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
	{
		this.placementName = placementName;
		this.rewardName = rewardName;
		this.rewardAmount = rewardAmount;
	}

	public string getPlacementName()
	{
		return placementName;
	}

	public string getRewardName()
	{
		return rewardName;
	}

	public int getRewardAmount()
	{
		return rewardAmount;
	}
}
