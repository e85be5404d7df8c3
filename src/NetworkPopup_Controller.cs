/*
 * Fetches up to five ads from a server, downloads a large and a small image for each, and shows
 * them in a popup drawn by its own camera. displayPopup starts checkFromServer, which parses the
 * JSON reply and checks a minimum interval stored in PlayerPrefs unless forced. It then starts two
 * download coroutines per ad. Each finished download fills a slot, and once slot 0 has both
 * textures the popup opens. While open, the popup turns off mouse and touch input on UI cameras,
 * restores it on close, and a repeating invoke cycles the large picture.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class NetworkPopup_Controller : MonoBehaviour {
	static string httpURL = "http://ads.example/ad_gate.php";

	public bool autoDisplay = true;
	public GameObject popupGO;
	public GameObject popupBg;
	public GameObject close;
	public GameObject installButton;
	public GameObject outline;
	public GameObject selected;
	public GameObject big;
	public Transform popupContainer;
	public Camera popupCamera;
	public Collider closeCollider;
	public GameObject[] icons;
	/// <summary>
	/// One Hashtable per accepted ad with keys image, big_image, click and link; big_texture and
	/// icon_texture are added as downloads finish.
	/// </summary>
	List<Hashtable> adsList = new List<Hashtable>();
	public string bundle;
	/// <summary>
	/// Keyed by UI camera, these hold each camera's input flags from before disableNGUIClicks so
	/// enableNGUIClicks can restore them.
	/// </summary>
	public Hashtable oldUseMouse = new Hashtable();
	public Hashtable oldUseTouch = new Hashtable();
	static int waitingDownloads;
	static int selectedIndex;
	/// <summary>
	/// Seconds taken from camp_seq, compared against Unix-second timestamps.
	/// </summary>
	static int minInterval;
	/// <summary>
	/// Set in Awake; displayPopup dereferences it, so Awake must have run before any call.
	/// </summary>
	static NetworkPopup_Controller instance;
	static float oldAspect;
	/// <summary>
	/// Stays true from the start of reply processing until a failure path or closePopup, so
	/// repeated displayPopup calls are rejected meanwhile.
	/// </summary>
	public static bool isOpen;
	bool forceOpen;

	void Awake() {
		instance = this;
	}

	void disableNGUIClicks() {
		Debug.Log("disabled clicks");
		Camera[]cams = Camera.allCameras;
		foreach (Camera cam in cams) {
			UICamera uiCam = cam.GetComponent<UICamera>();
			if (uiCam != null) {
				//save old state
				if (oldUseMouse.Contains(uiCam)) {
					oldUseMouse.Remove(uiCam);
				}
				oldUseMouse.Add(uiCam, uiCam.useMouse);
				uiCam.useMouse = false;
				if (oldUseTouch.Contains(uiCam)) {
					oldUseTouch.Remove(uiCam);
				}
				oldUseTouch.Add(uiCam, uiCam.useTouch);
				uiCam.useTouch = false;
			}
		}
	}

	void enableNGUIClicks() {
		Camera[]cams = Camera.allCameras;
		foreach (Camera cam in cams) {
			UICamera uiCam = cam.GetComponent<UICamera>();
			if (uiCam != null) {
				if (oldUseMouse.Contains(uiCam)) {
					uiCam.useMouse = (bool)oldUseMouse[uiCam];
				} else {
					uiCam.useMouse = true;
				}
				if (oldUseTouch.Contains(uiCam)) {
					uiCam.useTouch = (bool)oldUseTouch[uiCam];
				} else {
					uiCam.useTouch = true;
				}
			}
		}
	}

	void Start() {
		if (autoDisplay && !NetworkPopup_Variables.didDisplayAd && !isOpen) {
			displayPopup(false);
		}
		popupCamera.depth = 200;
		// Resetting to 0 makes the first resizeCamera call recompute the size.
		oldAspect = 0;
	}

	public static bool isIconReady() {
		// The file is the small image of ad 0, written by saveIconTexture.
		return File.Exists(Application.persistentDataPath+"/networkIcon.png");
	}
	public static Texture2D getIconTexture() {
		Texture2D texture = null;
		try {
			byte[] myData = System.IO.File.ReadAllBytes(Application.persistentDataPath+"/networkIcon.png");
			texture = new Texture2D(128,128,TextureFormat.RGBA32,false);
			texture.LoadImage(myData);
		} catch (Exception e) {
			Debug.Log("NetworkPopupException: "+e.ToString());
			System.IO.File.Delete(Application.persistentDataPath+"/networkIcon.png");
			return null;
		}
		return texture;
	}

	void resizeCamera() {
		if (oldAspect == popupCamera.aspect) {
			return;
		}
		oldAspect = popupCamera.aspect;
		// Width is 2*size*aspect, so aspect 0.5 gives size 12 and a width of 12 units; landscape
		// keeps a height of 12 instead.
		if (popupCamera.aspect <= 1.0f) {
			//Vertical 
			popupCamera.orthographicSize = 6.0f/popupCamera.aspect;
		} else {
			//Horizontal
			popupCamera.orthographicSize = 6.0f;
		}
	}

	void saveIconTexture(Texture2D texture) {
		byte[] bytes = texture.EncodeToPNG();
		// FileMode.Create overwrites any earlier icon.
		var file = File.Open(Application.persistentDataPath+"/networkIcon.png", FileMode.Create);
		var binary = new BinaryWriter(file);
		binary.Write(bytes);
		file.Close();
	}

	public static void displayPopup(bool shouldForce) {
		if (isOpen) {
			Debug.Log("NetworkPopupAlreadyOpen");
			return;
		}
		instance.forceOpen = shouldForce;
		// Started by name, so the coroutine method name must match this string.
		instance.StartCoroutine("checkFromServer");
	}

	void iconClicked(int index) {
		changeBigPicture(index);
		CancelInvoke("changeSelected");
		// Clicking restarts the auto-cycle: first advance after 5, then every 2, both scaled by
		// Time.timeScale.
		InvokeRepeating("changeSelected", 5*Time.timeScale, 2*Time.timeScale);
	}

	void changeBigPicture(int index) {
		selectedIndex = index;
		big.GetComponent<MeshRenderer>().material.mainTexture = getBigTexture(index);
		// The marker sits on the chosen icon, offset 0.5 along z.
		selected.transform.localPosition = icons[index].transform.localPosition+new Vector3(0,0,0.5f);
	}

	void closeClicked() {
		StartCoroutine(Auto.ScaleTo(popupContainer, new Vector3(0.1f, 0.1f, 0.1f), 0.3f*Time.timeScale));
		// The delay matches the 0.3 shrink animation, so objects hide after it ends.
		Invoke("closePopup", 0.3f*Time.timeScale);
	}

	void closePopup() {
		setActive(false);
		isOpen = false;
		CancelInvoke("changeSelected");
		enableNGUIClicks();
	}

	void changeSelected() {
		// Wraps by the number of ready slots: with 3 ready and index 2, the next index is 0.
		changeBigPicture((selectedIndex+1)%totalReadyAds());
	}

	int totalReadyAds() {
		int totalAds = 0;
		for (int i = 0; i < 5; i++) {
			if (slotReady(i)) {
				totalAds++;
			}
		}
		return totalAds;
	}

	void showPopup() {
		NetworkPopup_Icon.setSpinning(false);
		Debug.Log("disable clicks");
		disableNGUIClicks();
		// Records the show time as seconds since 1970, which checkFromServer later compares with
		// camp_seq.
		TimeSpan t = DateTime.Now - new DateTime(1970, 1, 1);
		int unixTimestamp = (int)t.TotalSeconds;
		PlayerPrefs.SetInt("lastNetPop",unixTimestamp);
		NetworkPopup_Variables.didDisplayAd = true;
		popupContainer.localScale = Vector3.one*0.1f;
		setActive(true);
		changeBigPicture(0);
		StartCoroutine(Auto.ScaleTo(popupContainer, Vector3.one, 0.3f*Time.timeScale));
		InvokeRepeating("changeSelected", 5*Time.timeScale, 2*Time.timeScale);
	}

	void setActive(bool isActive) {
		popupContainer.gameObject.active = isActive;
		popupBg.active = isActive;
		big.active = isActive;
		close.active = isActive;
		installButton.active = isActive;
		outline.active = isActive;
		selected.gameObject.active = isActive;
		popupCamera.gameObject.active = isActive;
	}

	/// <summary>
	/// Requests the click URL and discards the response, then opens the link of the ad currently
	/// shown large.
	/// </summary>
	void bannerClicked() {
		new WWW((string)adsList[selectedIndex]["click"]);
		Application.OpenURL((string)adsList[selectedIndex]["link"]);
	}

	void Update() {
		resizeCamera();
		if (Input.GetMouseButtonDown(0))
		{
			// Converts the click to a world point through the popup camera and casts along +z to
			// find which collider was hit.
			Vector3 touchPosition = popupCamera.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit hit; 
			if (Physics.Raycast(touchPosition, new Vector3(0f,0,1), out hit)) {
				if (hit.collider == closeCollider) {
					closeClicked();
				} else if (hit.collider == big.collider || hit.collider == installButton.collider) {
					bannerClicked();
				} else {
					// Expects at least five entries in icons.
					for (int i = 0; i < 5; i ++) {
						if (hit.collider == icons[i].collider) {
							iconClicked(i);
						}
					}
				}
			}
		}
	}

	IEnumerator checkFromServer() {
		string platform = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
		WWW www = new WWW(httpURL+"?bundle="+bundle+"&os="+platform);
		yield return www;
		try {
			// Set before parsing so a second displayPopup is refused while downloads are pending.
			isOpen = true;
			var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			bool status = (bool)dict["status"];
			if (!status) {
				isOpen = false;
				Debug.Log("NetworkPopupStatusFalse");
				yield break;
			}
			// The JSON parser yields integers as long, so it is unboxed as long and then narrowed
			// to int.
			minInterval = (int)(long)dict["camp_seq"];
			System.DateTime today = System.DateTime.Now;
			System.TimeSpan t = today.Subtract(new System.DateTime(1970,1,1));
			int unixTimestamp = (int)t.TotalSeconds;
			int lastAdTimestamp = PlayerPrefs.GetInt("lastNetPop",0);
			// Example: last shown at 1000, camp_seq 3600, now 4000; 4600 > 4000, so it waits
			// unless forced.
			if (!forceOpen && lastAdTimestamp+minInterval > unixTimestamp) {
				isOpen = false;
				Debug.Log("NetworkPopupShouldWait");
				yield break;
			}
			forceOpen = false;
			var ads = (List<object>)dict["data"];
			adsList = new List<Hashtable>();
			// Only the first five entries are read; an entry lacking any of the four keys is
			// skipped, so later ads move to lower indices.
			for (int i = 0; i < Mathf.Min(ads.Count, 5); i++) {
				object image;
				object big_image;
				object click;
				object link;
				if (((Dictionary<string, object>)ads[i]).TryGetValue("image", out image) && ((Dictionary<string, object>)ads[i]).TryGetValue("big_image", out big_image) && ((Dictionary<string, object>)ads[i]).TryGetValue("click", out click) && ((Dictionary<string, object>)ads[i]).TryGetValue("link", out link)) {
					Hashtable ad = new Hashtable();
					ad.Add("image", image);
					ad.Add("big_image", big_image);
					ad.Add("click", click);
					ad.Add("link", link);
					adsList.Add(ad);
					// Both downloads use the index of the ad just added.
					StartCoroutine(downloadImage(adsList.Count-1, true, (string)big_image));
					StartCoroutine(downloadImage(adsList.Count-1, false, (string)image));
					waitingDownloads+=2;
				}
			}
			// With no usable ad the popup never opens; otherwise isOpen stays true until
			// closePopup.
			if (adsList.Count == 0) {
				isOpen = false;
			}
		} catch (Exception e) {
			isOpen = false;
			Debug.Log("NetworkPopupException: "+e.ToString());
		}
	}

	IEnumerator downloadImage(int id, bool isBig, string url) {
		WWW www = new WWW(url);
		yield return www;
		waitingDownloads--;
		// The small image of ad 0 is saved to disk for the icon component.
		if (id == 0 && !isBig) {
			saveIconTexture(www.texture);
		}
		if (isBig) {
			adsList[id].Add("big_texture", www.texture);
		} else {
			adsList[id].Add("icon_texture", www.texture);
		}
		// Downloads finish in any order; the popup opens as soon as slot 0 has both textures, and
		// later slots show their icons as they complete.
		if (slotReady(0)) {
			big.GetComponent<MeshRenderer>().material.mainTexture = getBigTexture(0);
			// An inactive container is the check that the popup has not yet been shown for this
			// fetch.
			if (!popupContainer.gameObject.active) {
				showPopup();
				NetworkPopup_Icon.setActive(true);
			}
		}
		if (slotReady(id)) {
			icons[id].active = true;
			icons[id].GetComponent<MeshRenderer>().material.mainTexture = getIconTexture(id);
		}
	}

	Texture getBigTexture(int index) {
		return (Texture)adsList[index]["big_texture"];
	}

	Texture getIconTexture(int index) {
		return (Texture)adsList[index]["icon_texture"];
	}

	bool slotReady(int index) {
		// A slot counts only when it exists and both of its textures have arrived.
		if (adsList.Count > index && adsList[index].Contains("big_texture") && adsList[index].Contains("icon_texture")) {
			return true;
		}
		return false;
	}
}
