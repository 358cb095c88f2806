// Stand-in for the ad service: an ad is ready unless a test says there is none; showing an
// interstitial draws nothing and is counted; a rewarded video runs to its end at once and calls
// the registered completion.
using System;

public static class AdManager
{
	public static bool duringGamePlayAd;
	public static bool adsReady = true;
	public static int interstitialsShown;
	private static Action completion;

	public static void Init()
	{
	}

	public static bool IsInterstitialAvailable()
	{
		return adsReady;
	}

	public static void ShowInterstial(bool moreGames)
	{
		interstitialsShown++;
	}

	public static bool IsRewardedVideoAvailable()
	{
		return adsReady;
	}

	public static void RegisterRewardVideoCompletion(Action callback)
	{
		completion = callback;
	}

	public static void UnRegisterRewardVideoCompletion()
	{
		completion = null;
	}

	public static void ShowRewardedVideo()
	{
		completion?.Invoke();
	}
}
