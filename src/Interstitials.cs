/*
 * Shows full-screen ads from up to two ad networks and caps how many are shown per UTC day. The
 * networks are chosen by the primary and secondary names copied from WebSettings at Start. Start
 * stores the instance, initialises the networks and sets the ready flag; after that, cacheAd
 * requests ads and network events set the per-network cached flags. showAd tries the primary
 * network and falls back to the secondary only when the primary had nothing to show. It then
 * counts a shown ad in PlayerPrefs and schedules a new cache request three seconds later.
 */
using UnityEngine;
using System;

public class Interstitials : MonoBehaviour {

	private static string primary="";
	private static string secondary="";

	private static bool ready = false;
	private static bool chartboostCached = false;
	private static bool admobCached = false;

	/// <summary>
	/// With a limit of 0 or less, cacheAd and showAd return at their limit check.
	/// </summary>
	private static int dailyLimit = 0;

	private static Interstitials instance;
	
	void OnEnable(){
		Debug.Log("InterstitialsEnable");
		// These handlers are removed in OnDisable, so the cached flags only change while this
		// component is enabled.
		Chartboost.didCacheInterstitialEvent += chartBoostReceived;
		
		AdMob.interstitialReceivedAdEvent += admobReceived;
		AdMob.interstitialFailedToReceiveAdEvent += admobDidNotReceived;
	}
	
	void OnDisable(){
		Chartboost.didCacheInterstitialEvent -= chartBoostReceived;
		AdMob.interstitialReceivedAdEvent -= admobReceived;
		AdMob.interstitialFailedToReceiveAdEvent -= admobDidNotReceived;
	}
	
	void Start(){
		Debug.Log("InterstitialsStart");
		
		DontDestroyOnLoad(this);
		
		gameObject.name="Interstitials";
		
		// This must be set before InitNetworks sets ready, because showAd calls Invoke on instance
		// and is only reached once ready is true.
		instance=this;

		primary=WebSettings.interstitialPrimary;
		secondary=WebSettings.interstitialSecondary;
		dailyLimit=WebSettings.interstitialDailyLimit;
		
		InitNetworks();
	}

	public static void cacheAd(){
		
		if(!ready){
			Debug.Log("cacheReadyDegil");
			return;
		}
		
		// The counter key is today's UTC date as a culture-formatted short date string, so each
		// new date starts a new key that defaults to 0.
		if(PlayerPrefs.GetInt(DateTime.UtcNow.ToShortDateString(),0)>=dailyLimit){
			return;
		}
		// Each named network is requested on its own, and a network already marked cached is not
		// asked again.
		if(primary.Equals("chartboost")|| secondary.Equals("chartboost")){
			if(!chartboostCached){
				Debug.Log("cacheChartboost");
				Chartboost.cacheInterstitial("gameover");
			}
		}
		
		 if(primary.Equals("admob")|| secondary.Equals("admob")){
			if(!admobCached){
				Debug.Log("cacheAdmob");
				AdMob.requestInterstital(WebSettings.admobInterAd,WebSettings.admobInterAd);
			}
		}
	}
	/// <summary>
	/// Invoke in showAd needs an instance method name, so this wrapper forwards to the static
	/// cacheAd.
	/// </summary>
	void cacheAdInstance(){
		cacheAd();
	}
	
	public static void showAd(){
		
		if(!ready){
			Debug.Log("readyDegil");
			return;
		}
		
		if(PlayerPrefs.GetInt(DateTime.UtcNow.ToShortDateString(),0)>=dailyLimit){
			return;
		}
		
		bool tryAgain=false;
		bool shown=false;
		
		// Example: primary "admob" and secondary "chartboost", with only Chartboost cached. The
		// admob branch sets tryAgain, and the secondary branch then shows Chartboost. If primary
		// names neither network, tryAgain stays false and nothing is shown.
		if(primary.Equals("chartboost")){

			Debug.Log("showChartboost");
			if(chartboostCached){
				Chartboost.showInterstitial("gameover");
				chartboostCached=false;
				shown=true;
			}else{
				tryAgain=true;
			}
		}
		
		if(primary.Equals("admob")){
			Debug.Log("showAdmob");
			// Both the event-driven flag and the plugin's readiness check must be true.
			if(admobCached&&AdMob.isInterstitalReady()){
				AdMob.displayInterstital();
				admobCached = false;
				shown=true;
			}else{
				tryAgain=true;
			}
		}
		if(tryAgain){
			if(secondary.Equals("chartboost")){

				Debug.Log("showChartboost");
				if(chartboostCached){
					Chartboost.showInterstitial("gameover");
					chartboostCached=false;
					shown=true;
				}
			}

			if(secondary.Equals("admob")){
				Debug.Log("showAdmob");
				if(admobCached&&AdMob.isInterstitalReady()){
					AdMob.displayInterstital();
					admobCached = false;
					shown=true;
				}
			}
		}
		// Counted only when an ad was shown.
		if(shown)
			PlayerPrefs.SetInt(DateTime.UtcNow.ToShortDateString(),PlayerPrefs.GetInt(DateTime.UtcNow.ToShortDateString(),0)+1);
		// This runs whether or not an ad was shown and refills after three seconds.
		instance.Invoke("cacheAdInstance",3);
	}
	
	static void InitNetworks(){
		
		Debug.Log("initNetworks");
		
		
		if(primary.Equals("chartboost")|| secondary.Equals("chartboost")){
			Debug.Log("chartboostInit");
			Chartboost.init(WebSettings.chartboostAppid,WebSettings.chartboostSecret,WebSettings.chartboostAppid,WebSettings.chartboostSecret,true);
		}
		
		ready = true;
		cacheAd();
	}
	
	public void chartBoostReceived(string name){
		Debug.Log("chartBoostReceived");
		chartboostCached = true;
	}
	
	public void admobReceived(){
		Debug.Log("admobReceived");
		admobCached = true;
	}
	
	/// <summary>
	/// A failed request clears the flag, so the next cacheAd asks AdMob again.
	/// </summary>
	public void admobDidNotReceived(string error){
		Debug.Log("admobReceived");
		admobCached = false;
	}
}
