// Stands in for the Chartboost ad plugin. No ads are shown: each call is recorded in
// Chartboost.Calls for tests to read; an interstitial asked to be cached is cached at once and
// announced through didCacheInterstitialEvent.
using System;
using System.Collections.Generic;

public static class Chartboost
{
	public static event Action<string> didCacheInterstitialEvent;

	/// <summary>Test-facing: the calls made, in order, as "name(arg, arg)".</summary>
	public static readonly List<string> Calls = new List<string>();

	/// <summary>Test-facing: no calls, no handlers.</summary>
	public static void Reset()
	{
		Calls.Clear();
		didCacheInterstitialEvent = null;
	}

	public static void init(string iosAppId, string iosAppSignature, string androidAppId, string androidAppSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Calls.Add("init(" + iosAppId + ", " + iosAppSignature + ", " + androidAppId + ", " + androidAppSignature + ", " + shouldRequestInterstitialsInFirstSession + ")");
	}

	public static void cacheInterstitial(string location)
	{
		Calls.Add("cacheInterstitial(" + location + ")");
		if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(location);
	}

	public static void showInterstitial(string location)
	{
		Calls.Add("showInterstitial(" + location + ")");
	}
}
