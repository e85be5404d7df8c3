/*
 * Holds ad and analytics settings as static fields that other classes read. The fields are filled
 * in order: compiled defaults, then PlayerPrefs at Awake, then a web request started at Start. The
 * request runs as a coroutine. A reply that decodes to an object overwrites the fields and writes
 * them back to PlayerPrefs with the fetch time, so the next launch loads them in Awake. A static
 * flag stops a second request from starting while one is running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WebSettings : MonoBehaviour {

	public static string admobPubId="YOUR_ADMOB_PUBLISHER_ID";
	public static string admobInterAd="";
	public static string admobBannerAd="";
	public static int admobBannerStatus = 0;

	public static string chartboostAppid="YOUR_CHARTBOOST_APP_ID";
	public static string chartboostSecret="YOUR_CHARTBOOST_APP_SIGNATURE";

	public static string flurryKey="YOUR_FLURRY_API_KEY";

	public static string interstitialPrimary="";
	public static string interstitialSecondary="";

	public static int interstitialDailyLimit=10;

	/// <summary>
	/// Set true when a request starts and cleared when the coroutine ends, whatever the outcome.
	/// </summary>
	private static bool _isUpdating=false;
	private static WebSettings _instance;
	
	
	/// <summary>
	/// This is added to the stored timestamp before comparing it with now. Because it is negative,
	/// the check passes whenever the stored time is below now plus 86400 seconds. Example: stored
	/// 1000 and now 500 still gives 1000 - 86400 &lt; 500.
	/// </summary>
	private static int _maxInterval = -86400;
	
	private static string WebSettingsUrl = "https://gamecenter.example/mushboom/settings.php"; 

	/// <summary>
	/// Runs at Awake, before any Start, so readers see stored values, or the defaults above when
	/// nothing is stored.
	/// </summary>
	void Awake(){
		_loadPrefValues();
	}
	
	void Start(){
		gameObject.name="WebSettings";
		DontDestroyOnLoad(this);
		_instance=this;
		_updateVars();
	}

	/// <summary>
	/// Each key falls back to the field's current value, so a key that was never stored keeps the
	/// compiled default.
	/// </summary>
	private static void _loadPrefValues(){

		admobPubId = PlayerPrefs.GetString("admobPubId",admobPubId);
		admobInterAd = PlayerPrefs.GetString("admobInterAd",admobInterAd);
		admobBannerAd = PlayerPrefs.GetString("admobBannerAd",admobBannerAd);
		chartboostAppid = PlayerPrefs.GetString("chartboostAppid",chartboostAppid);
		chartboostSecret = PlayerPrefs.GetString("chartboostSecret",chartboostSecret);
		flurryKey = PlayerPrefs.GetString("flurryKey",flurryKey);
		interstitialPrimary = PlayerPrefs.GetString("interstitialPrimary",interstitialPrimary);
		interstitialSecondary = PlayerPrefs.GetString("interstitialSecondary",interstitialSecondary);
		interstitialDailyLimit = PlayerPrefs.GetInt("interstitialDailyLimit",interstitialDailyLimit);
		admobBannerStatus = PlayerPrefs.GetInt("admobBannerStatus",admobBannerStatus);
		
	}
	
	private void _updateVars(){
		// Seconds since 1970 from local time, truncated to int. On first run, lastSettingsUpdate
		// defaults to 0.
		int unixTimestamp = (int)(DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
		int localUnixTimestamp = PlayerPrefs.GetInt("lastSettingsUpdate",0);
		
		if(!_isUpdating && localUnixTimestamp+_maxInterval< unixTimestamp){
			_isUpdating = true;
			// WWW starts downloading when it is created; the coroutine only waits for it.
			WWW www = new WWW(WebSettingsUrl);
			StartCoroutine(WaitForSettingsRequest(www));
		}
	}
	
	private IEnumerator WaitForSettingsRequest(WWW www)  
	{  
	    // Yielding the WWW resumes the coroutine once the download finishes or fails.
	    yield return www;  
	    if (www.error == null)  
	    {  
	    	try{

	    		DateTime dtm = System.DateTime.Now;
				System.TimeSpan difTime = dtm.Subtract(new DateTime(1970, 1, 1));
				int unixTimestamp = (int)(difTime.TotalSeconds);
				
				// A reply that is not a Hashtable is ignored and leaves both the fields and the
				// prefs unchanged.
				object ro = NGUIJson.jsonDecode(www.text);

					if (ro is System.Collections.Hashtable)
					{
						// A missing string key casts to null. A missing or non-double
						// interstitialDailyLimit throws on unboxing and lands in the catch, where
						// fields already assigned keep their new values but nothing is saved.
						admobPubId = (string)((System.Collections.Hashtable)ro)["admobPubId"];
						admobInterAd = (string)((System.Collections.Hashtable)ro)["admobInterAd"];
						admobBannerAd = (string)((System.Collections.Hashtable)ro)["admobBannerAd"];
						chartboostAppid = (string)((System.Collections.Hashtable)ro)["chartboostAppid"];
						chartboostSecret = (string)((System.Collections.Hashtable)ro)["chartboostSecret"];
						flurryKey = (string)((System.Collections.Hashtable)ro)["flurryKey"];
						interstitialPrimary = (string)((System.Collections.Hashtable)ro)["interstitialPrimary"];
						interstitialSecondary = (string)((System.Collections.Hashtable)ro)["interstitialSecondary"];
						interstitialDailyLimit = (int)((double)((System.Collections.Hashtable)ro)["interstitialDailyLimit"]);
						// The value must be a string that int.Parse accepts, such as "1"; anything
						// else throws into the catch.
						admobBannerStatus = int.Parse((string)((System.Collections.Hashtable)ro)["admobBannerStatus"]);
						
						PlayerPrefs.SetInt("admobBannerStatus",admobBannerStatus);
						// The timestamp is saved only on this path, so an error or a non-object
						// reply keeps the old time.
						PlayerPrefs.SetInt("lastSettingsUpdate",unixTimestamp);
						
						PlayerPrefs.SetString("admobPubId",admobPubId);
						PlayerPrefs.SetString("admobInterAd",admobInterAd);
						PlayerPrefs.SetString("admobBannerAd",admobBannerAd);
						PlayerPrefs.SetString("chartboostAppid",chartboostAppid);
						PlayerPrefs.SetString("chartboostSecret",chartboostSecret);
						PlayerPrefs.SetString("flurryKey",flurryKey);
						PlayerPrefs.SetString("interstitialPrimary",interstitialPrimary);
						PlayerPrefs.SetString("interstitialSecondary",interstitialSecondary);
						PlayerPrefs.SetInt("interstitialDailyLimit",interstitialDailyLimit);
					}
			}catch(Exception e){
				Debug.Log("WebSettingsWWWError: " + e.ToString());
				_isUpdating = false;
			}
	    }else{
	    	Debug.Log("WebSettingsWWWError: " + www.error); 
		}
		// This runs after success, a download error and a caught exception alike, so a later
		// _updateVars call can fetch again.
		_isUpdating = false;
	} 
}
