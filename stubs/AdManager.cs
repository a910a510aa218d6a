// Stand-in for the game's ad, analytics and notification manager (AdManager): every call is
// printed; a rewarded video is available once checked and reports finished when shown.
using UnityEngine;

public static class AdManager
{
	public static bool isVideoAvailable;
	public static bool didFinishWatchingVideo;

	public static void CheckIfVideoAvailable ()
	{
		isVideoAvailable = true;
		Engine.Print ("ads: rewarded video ready");
	}

	public static void ShowRewardVideo ()
	{
		Engine.Print ("ads: rewarded video shown");
		didFinishWatchingVideo = true;
	}

	public static void ShowInterstitial () => Engine.Print ("ads: interstitial shown");

	public static void ShowBanner () => Engine.Print ("ads: banner shown");

	public static void HideBanner () => Engine.Print ("ads: banner hidden");

	public static void FlurryStackedEvent (string eventName, string value) => Engine.Print ("analytics: " + eventName + " " + value);

	public static void SetDailyRewardNotification () => Engine.Print ("notification: daily reward scheduled");
}
