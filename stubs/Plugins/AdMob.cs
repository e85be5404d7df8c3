// Stands in for the AdMob ad plugin (AdMob, AdMobAndroid and its enums). No ads are shown: each
// call is recorded in AdMob.Calls for tests to read; a banner or an interstitial asked for
// arrives at once through the plugin's own events.
using System;
using System.Collections.Generic;

public enum AdMobBanner
{
	SmartBanner
}

public enum AdMobLocation
{
	TopCenter,
	BottomCenter
}

public static class AdMob
{
	public static event Action receivedAdEvent;
	public static event Action interstitialReceivedAdEvent;
	// Never raised: every ad asked for arrives.
#pragma warning disable 0414
	public static event Action<string> failedToReceiveAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;
#pragma warning restore 0414

	/// <summary>Test-facing: the calls made, in order, as "name(arg, arg)".</summary>
	public static readonly List<string> Calls = new List<string>();

	static bool interstitialReady;

	/// <summary>Test-facing: no calls, no handlers, no interstitial loaded.</summary>
	public static void Reset()
	{
		Calls.Clear();
		receivedAdEvent = null;
		failedToReceiveAdEvent = null;
		interstitialReceivedAdEvent = null;
		interstitialFailedToReceiveAdEvent = null;
		interstitialReady = false;
	}

	public static void init(string iosPublisherId, string androidPublisherId)
	{
		Calls.Add("init(" + iosPublisherId + ", " + androidPublisherId + ")");
	}

	public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation location)
	{
		Calls.Add("createBanner(" + iosAdUnitId + ", " + androidAdUnitId + ", " + type + ", " + location + ")");
		if (receivedAdEvent != null) receivedAdEvent();
	}

	public static void destroyBanner()
	{
		Calls.Add("destroyBanner()");
	}

	public static void requestInterstital(string iosAdUnitId, string androidAdUnitId)
	{
		Calls.Add("requestInterstital(" + iosAdUnitId + ", " + androidAdUnitId + ")");
		interstitialReady = true;
		if (interstitialReceivedAdEvent != null) interstitialReceivedAdEvent();
	}

	public static bool isInterstitalReady()
	{
		return interstitialReady;
	}

	public static void displayInterstital()
	{
		Calls.Add("displayInterstital()");
		interstitialReady = false;
	}
}

public static class AdMobAndroid
{
	/// <summary>The banner's height on screen: 0, as no device draws one.</summary>
	public static float getAdViewHeight()
	{
		return 0f;
	}
}
