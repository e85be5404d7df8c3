/*
 * Drives the heads-up display of the platform level. Start finds its widgets by name and starts
 * play in one of three ways: at once for the tutorial and day one, or on a tap or after three
 * seconds on later days. Update routes each tap on a named collider to pause, power-up, retry,
 * shop or home actions. Pause state lives in the pause icon's sprite name and is mirrored into
 * Time.timeScale, the touch controls and the missions panel. Other scripts call in to show mission
 * banners, the tunnel trip and the lose menu, and every exit restores time scale, hides the UI,
 * fades to white and loads a scene by index.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlatformUIController : UIController
{
	/// <summary>
	/// Set in the inspector for the tutorial scene. It skips the banner ad, the mission labels, the
	/// popup and the retry cost, and it changes which scene Retry loads and how GoToTrip ends.
	/// </summary>
	public bool isTut;

	/// <summary>
	/// Off-screen rest position of the lose panel; loseMenu tweens the panel from here to the
	/// origin.
	/// </summary>
	private Vector3 losePanelHidden = new Vector3(0, 768, 0);

	/// <summary>
	/// Rest and shown positions of the not-enough-mushrooms popup, used by HidePopUp and ShowPopUp.
	/// </summary>
	private Vector3 popupHidden = new Vector3(0, 550, -5);
	private Vector3 popupVisible = new Vector3(0, 50, -5);


	private Vector3 missionHidden = new Vector3(-1100, -120, 0);
	private Vector3 missionVisible = new Vector3(-1100, 364, 0);

	/// <summary>
	/// Positions of the mission-complete banner that ShowMissionComplete slides in and out.
	/// </summary>
	private Vector3 tempHidden = new Vector3(0, 250, 0);
	private Vector3 tempVisible = new Vector3(0, -125, 0);

	/// <summary>
	/// The day banner slides to centerPosition, then on to bottomPosition, in ShowDayAnimation.
	/// </summary>
	private Vector3 bottomPosition = new Vector3(0, -500, 0);
	private Vector3 centerPosition = new Vector3(0, -120, 0);


	/// <summary>
	/// True while the level waits for its first tap. Every start path clears it and records
	/// completeTime, so the start actions are not repeated.
	/// </summary>
	public bool onStartState = true;

	private GameObject loading;

	private Camera cam;
	private GameObject losePanel;

	private GameObject pauseButton;
	private UISprite pauseIcon;

	private GameObject retryButton;
	private UILabel retryCostLabel;
	/// <summary>
	/// Mushrooms needed to continue after losing, computed in Start as GameDay * 50 + 100; on day 3
	/// that is 250.
	/// </summary>
	private int retryCost;

	private GameObject popup;

	private GameObject homeButton;

	//Power ups
	private GameObject shopButton;
	private UILabel shopLabel;

	private GameObject coffeeButton;
	private GameObject pillButton;
	private GameObject keyButton;

	private PlatformCharacter character;

	private GameObject missions;
	private GameObject tempMission;
	private UILabel tempMissionText;
	/// <summary>
	/// Set while a mission-complete banner is on screen, so later ShowMissionComplete calls wait
	/// their turn.
	/// </summary>
	private bool tempPlaying = false;

	private GameManager gm;
	private UILabel dayText;
	private UILabel dayAnimation;

	private UILabel shroomText;
	private GameObject shroomIcon;
	private PlatformCameraControl mainCam;

	public GameObject tunnel;

	private WhiteScreen whiteScreen;

	private Music music;

	/// <summary>
	/// Time.time when play began; GoToTrip logs the time taken from it.
	/// </summary>
	private float completeTime;

	/// <summary>
	/// Shared by GoToTrip and TutorialContinue; Retry, RetryCost and LoadLevel use their own locals
	/// instead.
	/// </summary>
	private AsyncOperation asy;

	private string androidBannerKey = "YOUR_ANDROID_BANNER_UNIT_ID";
	private string iosBannerKey = "YOUR_IOS_BANNER_UNIT_ID";
	private static string pubId = "YOUR_ADMOB_PUBLISHER_ID";

	private GameObject ui;

	/// <summary>
	/// Makes receivedAdEvent shift the top panels only once, so repeated ad events do not push them
	/// further down.
	/// </summary>
	private bool adRecieved = false;
	
	private void Awake()
	{
		// Creates a GameManager when none exists, so the Find and GetComponent in Start have
		// something to return.
		if(GameObject.Find ("GameManager") == null){
			GameObject go = new GameObject();
			go.AddComponent<GameManager>();
			go.name = "GameManager";
		}
		// Cached for GoToTrip and TutorialContinue, which hide and restore the whole UI through
		// it.
		ui = GameObject.Find ("UI(Clone)");
		//admob
		if (WebSettings.admobBannerStatus == 1)
		{
			if (!isTut) {
				// The handlers are subscribed before init and createBanner, so the first ad event
				// is not missed.
				AdMob.receivedAdEvent += receivedAdEvent;
				AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;
				AdMob.init (pubId, pubId);
				AdMob.createBanner (iosBannerKey, androidBannerKey,
				                    AdMobBanner.SmartBanner, AdMobLocation.BottomCenter);
			}
		}

	}

	void receivedAdEvent()
	{
		if(!adRecieved){
			adRecieved = true;
			float height = AdMobAndroid.getAdViewHeight();
			// A reported height of 0 falls back to 50 units.
			if(height == 0){
				height = 50;
			}
			// Moves the three top panels down by the banner height so they are not drawn under the
			// ad.
			GameObject.Find("PanelTL").transform.localPosition += Vector3.down * height;
			GameObject.Find("PanelTR").transform.localPosition += Vector3.down * height;
			GameObject.Find("PanelTop").transform.localPosition += Vector3.down * height;
		}

	}
	
	void failedToReceiveAdEvent( string error )
	{
		Debug.Log( "failed : " + error );
	}
	
	
	/// <summary>
	/// The banner is destroyed, and its events left, whenever this UI is disabled, including on
	/// scene change, so no banner outlives the level.
	/// </summary>
	void OnDisable()
	{
		if (WebSettings.admobBannerStatus == 1){
			AdMob.destroyBanner();
			AdMob.receivedAdEvent -= receivedAdEvent;
			AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;
		}
	}

	
	/// <summary>
	/// Runs as a coroutine. It wires up the widgets and picks a start path, then waits three
	/// seconds and starts play if no tap has done so yet.
	/// </summary>
	IEnumerator Start() 
	{ 
		gm =  GameObject.Find("GameManager").GetComponent<GameManager>();
		missions = GameObject.Find ("missions");
		if (!isTut) {
			// Three mission holders, named from 1. A done mission gets the finished background. A
			// counted mission shows its progress and target, so temp 2 of number 5 reads "2" and
			// "OF 5". Any other mission hides both counts.
			for(int i = 0; i < 3; i++){
				missions.transform.Find ("mission-" + (i+1) + "-holder/text").GetComponent<UILabel>().text = gm.GetMissionText(i);
				if(gm.activeMissionsDone[i] == 1){
					missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().SetLocalText(11);
					missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
					missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "finished-bg";
				}
				else if(gm.activeMissions[i].hasTemp == 1){
					missions.transform.Find ("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[i].number;
					missions.transform.Find ("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = ""+gm.activeMissions[i].temp;
				}
				else{
					missions.transform.Find ("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
					missions.transform.Find ("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
				}
			}
		}

		tunnel = GameObject.Find ("Tunnel");
		// The tunnel stays hidden until ShowTunnel fades it in.
		tunnel.SetActive (false);
		whiteScreen = GameObject.Find ("WhiteScreen").GetComponent<WhiteScreen>();
		whiteScreen.DisableWhite(0.5f);

		// The character must be found before the ToggleController calls further down, which pass
		// input state to it.
		character = GameObject.Find ("Char(Clone)").GetComponent<PlatformCharacter>();

		tempMission = GameObject.Find ("temp-mission");
		tempMission.transform.localPosition = tempHidden;
		tempMissionText = GameObject.Find ("temp-mission-text").GetComponent<UILabel>();

		//texts
		dayText = GameObject.Find ("day-text").GetComponent<UILabel>();
		dayText.text = DayText(gm.GameDay);
		dayText.gameObject.SetActive(true);

		dayAnimation = GameObject.Find ("day-animation").GetComponent<UILabel>();
		dayAnimation.text = DayText(gm.GameDay);

		shroomIcon = GameObject.Find ("shroom-icon");
		shroomText = GameObject.Find ("shroom-text").GetComponent<UILabel>();
		shroomText.text = gm.TotalMushrooms + "";
		//power ups
		shopButton = GameObject.Find ("shop-button");
		shopLabel = GameObject.Find("shop-text").GetComponent<UILabel>();
		if(!isTut){
			popup = GameObject.Find ("PopUp");
		}

		loading = GameObject.Find ("Loading");
		loading.guiTexture.enabled = false;
		cam = GameObject.Find ("Camera").camera;

		losePanel = GameObject.Find ("PanelLost");
		losePanel.transform.localPosition = losePanelHidden;

		pauseButton = GameObject.Find ("pause-button");
		pauseIcon = GameObject.Find ("pause-icon").GetComponent<UISprite>();

		homeButton = GameObject.Find ("home-button");
		coffeeButton = GameObject.Find ("coffee-button");
		// Each power-up button is hidden when the GameManager reports none in stock.
		if(!gm.CheckCoffee())
		{
			DisableCoffeeButton();
		}
		pillButton = GameObject.Find ("pill-button");
		if(!gm.CheckPill())
		{
			DisablePillButton();
		}
		keyButton = GameObject.Find ("key-button");
		if(!gm.CheckKey())
		{
			DisableKeyButton();
		}


		if(!isTut){
			retryCostLabel = GameObject.Find ("continue-cost").GetComponent<UILabel>();
		}
		retryButton = GameObject.Find ("Retry");

		if(!isTut){
			retryCost = gm.GameDay * 50 + 100;
		}
		if (isTut) {
			// The icon is set to play-icon so the TogglePauseMenu call below takes its resume
			// branch: it sets time scale to 1 and shows the controls at once.
			pauseIcon.spriteName = "play-icon";
			ToggleController(true);
			TogglePauseMenu ();
			
			onStartState = false;
			completeTime = Time.time;
			
		}
		else if(gm.GameDay == 1){
			// Day one has no paid continue, so the Continue object is hidden and Retry is moved.
			// Play then starts at once, as in the tutorial, with the day banner added.
			retryButton.transform.localPosition = new Vector3(135, 0, 0);
			GameObject.Find("Continue").SetActive(false);
			pauseIcon.spriteName = "play-icon";
			ToggleController(true);
			TogglePauseMenu ();
			
			onStartState = false;
			StartCoroutine(ShowDayAnimation());
			completeTime = Time.time;
		}
		else{
			// On later days the controls stay off and onStartState stays true until a tap on empty
			// space or the three-second timeout below.
			pauseIcon.spriteName = "play-icon";
			ToggleController(false);
			
			onStartState = true;
		}

		mainCam = GameObject.Find("Main Camera").GetComponent<PlatformCameraControl>();
		//Music
		music = GameObject.Find ("Music").GetComponent<Music>();
		if (music != null) {
			music.PlayForPlatform();
		}
			
		yield return new WaitForSeconds(3);
		// True only if no tap has started play during the wait.
		if(onStartState){
			Debug.Log("onstartstate");
			TogglePauseMenu();
			ToggleController(true);
			StartCoroutine(ShowDayAnimation());
			onStartState = false;
			completeTime = Time.time;
		}
	}
	
	/// <summary>
	/// Takes language entry 12 as a template and puts the day number in place of "[X]"; day 4 puts
	/// "4" there.
	/// </summary>
	private string DayText(int dayCount)
	{
		string txt = gm.lang[12];
		txt = txt.Replace ("[X]" , "" + dayCount);
		
		return txt;
	}
	
	
	/// <summary>
	/// Shows one banner at a time. The banner takes 0.3 s to slide in and plays its particles at
	/// 0.4 s. After two more seconds it slides out, and 0.5 s later the mission's holder is marked
	/// finished.
	/// </summary>
	public override IEnumerator ShowMissionComplete(int index, ActiveMission am)
	{
		// While another banner is showing, this call waits 0.1 s, starts a fresh copy of itself
		// and ends, so queued banners keep polling until tempPlaying clears.
		if(tempPlaying){
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(ShowMissionComplete (index, am));
			yield break;
		}
		tempPlaying = true;
		tempMissionText.text = gm.GetMissionText (index);
		
		TweenPosition.Begin (tempMission, 0.3f, tempVisible).method = UITweener.Method.EaseInOut;
		tempMission.audio.Play ();
		
		yield return new WaitForSeconds(0.4f);
		tempMission.transform.Find ("temp-particle").particleSystem.Play ();
		
		yield return new WaitForSeconds(2);
		
		TweenPosition.Begin (tempMission, 0.3f, tempHidden).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(0.5f);
		
		if(!isTut){
			// Marks the holder finished in the same way Start does for missions that are already
			// done.
			missions.transform.Find ("mission-" + (index+1) + "-holder/tmp-count").GetComponent<UILabel>().SetLocalText(11);
			missions.transform.Find ("mission-" + (index+1) + "-holder/count").GetComponent<UILabel>().enabled = false;
			missions.transform.Find ("mission-" + (index+1) + "-holder/bg").GetComponent<UISprite>().spriteName = "finished-bg";
		}
		tempPlaying = false;
	}

	/// <summary>
	/// Refreshes one mission's count labels. It returns early in the tutorial and for done
	/// missions, so a finished holder is not overwritten.
	/// </summary>
	public override void SetTemp(int index)
	{
		if (isTut) {
			return;	
		}
		if (gm.activeMissions [index].hasDone == 1) {
			return;	
		}
		if(gm.activeMissions[index].hasTemp == 1){
			missions.transform.Find ("mission-"+(index+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[index].number;
			missions.transform.Find ("mission-"+(index+1)+"-holder/tmp-count").GetComponent<UILabel>().text = ""+gm.activeMissions[index].temp;
		}
		else{
			missions.transform.Find ("mission-"+(index+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
			missions.transform.Find ("mission-"+(index+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
		}
	}
	
	/// <summary>
	/// Takes about three seconds of scaled time: a 0.5 s delay, a slide to the centre, a 2 s hold
	/// and a slide to the bottom.
	/// </summary>
	public IEnumerator ShowDayAnimation()
	{
		// gameplay starts, showing day & dayAnimation
		yield return new WaitForSeconds(0.5f);
		TweenPosition.Begin(dayAnimation.gameObject, 0.5f, centerPosition).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(2);
		TweenPosition.Begin(dayAnimation.gameObject, 0.5f, bottomPosition).method = UITweener.Method.EaseInOut;
	}

	private void Update () 
	{
		// On release of the left mouse button, or a touch, a ray from the UI camera picks a
		// collider. The button is identified by the collider object's name.
		if(Input.GetMouseButtonUp(0)){
			
			Ray mouseRay = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(mouseRay, out hit))
			{
				string hitName = hit.transform.name;
				
				if(hitName == "pause-button"){
					TogglePauseMenu();
				}
				else if(hitName == "continue-button-center"){
					TogglePauseMenu();
				}
				else if(hitName == "retry-button"){
					StartCoroutine(Retry());
					
				}
				else if(hitName == "shop-button"){
					Time.timeScale = 1;
					StartCoroutine(LoadLevel(4));
				}
				else if(hitName == "coffee-button"){
					CoffeeButton();
				}
				else if(hitName == "pill-button"){
					PillButton();
				}
				else if(hitName == "key-button"){
					KeyButton();
				}
				else if(hitName == "home-button"){
					// Going home resets the day to 1 before loading scene 1.
					gm.GameDay = 1;
					StartCoroutine(LoadLevel(1));
				}
				else if(hitName == "continue-button"){
					// Continue either pays retryCost and reloads the level or shows the popup.
					StartCoroutine(RetryCost());
				}
				else if(hitName == "back-button"){
					HidePopUp();
				}
				else if(hitName == "buy-button"){
					Time.timeScale = 1;
					StartCoroutine(LoadLevel(4));
				}
			}
			else if(onStartState){
				
				// gameplay starts
				TogglePauseMenu();
				// A tap that hits no collider starts play while the level is still waiting.
				ToggleController(true);
				StartCoroutine(ShowDayAnimation());
				onStartState = false;
				completeTime = Time.time;
			}
		}
		// Escape toggles pause except once the character is dead; GoToTrip sets isDead, so Escape
		// is ignored during the trip too.
		if(Input.GetKeyDown(KeyCode.Escape) && !character.isDead){
			TogglePauseMenu();
		}

	}	
	
	private void HidePopUp()
	{
		TweenPosition.Begin(popup, 0.3f, popupHidden).method = UITweener.Method.EaseOut;
	}
	
	private void ShowPopUp()
	{
		TweenPosition.Begin(popup, 0.3f, popupVisible).method = UITweener.Method.EaseOut;
	}
	
	//Power ups
	private void CoffeeButton()
	{
		DisableCoffeeButton();
		StartCoroutine(character.Coffee());
	}

	public void EnableCoffeeButton()
	{
		coffeeButton.SetActive(true);
	}

	public void DisableCoffeeButton()
	{
		coffeeButton.SetActive(false);
	}

	private void PillButton()
	{
		DisablePillButton();
		StartCoroutine(character.Pill());
	}

	public void EnablePillButton()
	{
		pillButton.SetActive(true);
	}

	public void DisablePillButton()
	{
		pillButton.SetActive(false);
	}

	/// <summary>
	/// Unlike coffee and pill, this leaves the button enabled; PlatformVault.OpenVault disables it
	/// when a vault actually opens.
	/// </summary>
	private void KeyButton()
	{
		StartCoroutine(character.Key());
	}

	public void EnableKeyButton()
	{
		keyButton.SetActive(true);
	}

	public void DisableKeyButton()
	{
		keyButton.SetActive(false);
	}
	
	/// <summary>
	/// The icon sprite is the pause state. "pause-icon" means the game is running, so this call
	/// pauses: time scale goes to 0, the controls turn off, and the day, mushroom count, missions
	/// panel and home button are shown. Any other sprite resumes and reverses each of these.
	/// </summary>
	private void TogglePauseMenu()
	{
		bool pausing;
		if(pauseIcon.spriteName == "pause-icon"){
			pausing = true;
		}
		else{
			pausing = false;
		}
		// If the level is still waiting, the first call also starts play and hides the shop button
		// and label for the rest of the level.
		if(onStartState)
		{
			ToggleController(true);
			
			onStartState = false;
			shopButton.SetActive(false);
			shopLabel.gameObject.SetActive(false);
			
			if(!isTut){
				StartCoroutine(ShowDayAnimation());
			}
			completeTime = Time.time;
		}
		
		if(pausing)
		{
			pauseIcon.spriteName = "play-icon";
			shroomText.text = gm.TotalMushrooms + "";
			dayText.gameObject.SetActive(true);
			shroomText.gameObject.SetActive(true);
			shroomIcon.SetActive(true);
			ToggleController(false);
			Time.timeScale = 0;
			TweenPosition.Begin (missions, 0.3f, missionVisible).method = UITweener.Method.EaseOut;
			homeButton.SetActive(true);
			
		}
		else{
			pauseIcon.spriteName = "pause-icon";
			shroomText.text = gm.TotalMushrooms + "";
			dayText.gameObject.SetActive(false);
			shroomText.gameObject.SetActive(false);
			shroomIcon.SetActive(false);
			ToggleController(true);
			Time.timeScale = 1;
			TweenPosition.Begin (missions, 0.3f, missionHidden).method = UITweener.Method.EaseOut;
			homeButton.SetActive(false);
		}
		
	}

	/// <summary>
	/// Enables or disables the arrow and jump widgets and the character's input together, so they
	/// never disagree.
	/// </summary>
	private void ToggleController(bool show)
	{
		// toggle touch controller here
		GameObject.Find("left-arrow").GetComponent<UIWidget>().enabled = show;
		GameObject.Find("right-arrow").GetComponent<UIWidget>().enabled = show;
		GameObject.Find("jump-button").GetComponent<UIWidget>().enabled = show;
		character.SetController(show);
	}
	
	
	
	private IEnumerator Retry()
	{
		// Time scale is restored first because WaitForSeconds runs on scaled time and would not
		// elapse while paused.
		Time.timeScale = 1;
		GameObject.Find ("UI(Clone)").SetActive (false);

		// Retry always starts again from day one, unlike RetryCost, which keeps the current day.
		gm.GameDay = 1;
		whiteScreen.EnableWhite(0.1f);
		yield return new WaitForSeconds(0.1f);
		loading.guiTexture.enabled = true;
		
		AsyncOperation asy;
		// The tutorial reloads scene 5; every other level reloads scene 2.
		if(isTut){
			asy =  Application.LoadLevelAsync(5);
			asy.allowSceneActivation = false;
		}
		else{
			asy =  Application.LoadLevelAsync(2);
			asy.allowSceneActivation = false;
		}
		while(asy.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		asy.allowSceneActivation = true;
	}
	
	private IEnumerator RetryCost()
	{
		// Too few mushrooms shows the popup. Otherwise the same GameDay * 50 + 100 is charged (200
		// on day 2) and scene 2 is reloaded with the day unchanged.
		if(gm.TotalMushrooms < retryCost)
		{
			ShowPopUp();
			yield break;
		}
		
		else{
			Time.timeScale = 1;
			GameObject.Find ("UI(Clone)").SetActive (false);

			whiteScreen.EnableWhite(0.1f);
			yield return new WaitForSeconds(0.1f);
			loading.guiTexture.enabled = true;
			gm.TotalMushrooms -= gm.GameDay * 50 + 100;
			
			AsyncOperation asy = Application.LoadLevelAsync(2);
			asy.allowSceneActivation = false;
			
			while(asy.isDone)
			{
				yield return new WaitForEndOfFrame();
			}
			asy.allowSceneActivation = true;
		}
	}
	
	/// <summary>
	/// Raises time scale from 0.1 in steps of 1/time, one step every 0.01 s of scaled time. With
	/// time 100 the step is 0.01, so it reaches about 1 after roughly 90 steps.
	/// </summary>
	public IEnumerator SetTimeScale(float time)
	{
		float step = 1/time;
		float accel = 0.1f;
		while(accel < 1)
		{
			accel += step;
			Time.timeScale = accel;
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	public IEnumerator ShowTunnel()
	{
		// Alpha starts at 0.25 and rises by 0.05 every 0.03 s. The loop ends once alpha passes 1,
		// after about 16 steps.
		Color color = new Color (1, 1, 1, 0.25f);
		tunnel.renderer.material.SetColor("_Color", color);
		GameObject.Find("Background").guiTexture.enabled = false;
		tunnel.SetActive(true);
		while(color.a <= 1){
			color.a += 0.05f;
			tunnel.renderer.material.SetColor("_Color", color);
			yield return new WaitForSeconds(0.03f);
		}
	}
	
	/// <summary>
	/// Ends the platform level. It hides the UI, switches the music, freezes the character into a
	/// rightward trip run, pulls the camera to distance 10, fades the tunnel in and ramps time back
	/// up. Then it loads scene 3, or in the tutorial it hands over to tutorial step 7.
	/// </summary>
	public IEnumerator GoToTrip()
	{
		Debug.Log("Platform Day:" + gm.GameDay + ", Time to complete:" + (Time.time - completeTime));
		
		ui.SetActive (false);
		if (music != null) {
			music = GameObject.Find ("Music").GetComponent<Music>();
			music.PlayForTrip();
		}

		// isDead stops Escape from pausing during the trip.
		character.isDead = true;
		mainCam.camera.cullingMask = 4096;
		StartCoroutine(ShowTunnel());
		character.direction = Vector3.right;
		yield return new WaitForEndOfFrame();
		// Taken after one frame; the minimum run time below is counted from here.
		float runStart = Time.time;
		character.transform.FindChild("Goblin").rotation = Quaternion.LookRotation(Vector3.right);
		character.rigidbody.isKinematic = true;
		character.anim.Play ("trip_run");
		mainCam.z_distance = 10;
		StartCoroutine(SetTimeScale(100));
		// The tutorial brings the UI back and runs tutorial step 7 instead of loading a scene.
		if(isTut)
		{
			ui.SetActive (true);
			StartCoroutine(GameObject.Find("Tutorial").GetComponent<PlatformTutorial>().ActivateTut(7, true));
			yield break;
		}
		// Guarantees at least 2 seconds of the run animation before the fade, counted from runStart.
		if(Time.time - runStart < 2){
			yield return new WaitForSeconds(2 - (Time.time - runStart));
		}
		whiteScreen.EnableWhite(0.1f);
		yield return new WaitForSeconds(0.1f);
		asy =  Application.LoadLevelAsync(3);
		asy.allowSceneActivation = false;
		while(asy.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		asy.allowSceneActivation = true;

	}

	/// <summary>
	/// Records that the platform tutorial is done, then fades and loads scene 6.
	/// </summary>
	public IEnumerator TutorialContinue()
	{
		ui.SetActive (false);
		whiteScreen.EnableWhite(0.1f);
		yield return new WaitForSeconds(0.1f);
		gm.donePlatformTutorial();
		 asy =  Application.LoadLevelAsync(6);
		asy.allowSceneActivation = false;
		asy.allowSceneActivation = true;
	}
	/// <summary>
	/// Restores time scale so the scaled waits can run. It hides the UI, fades to white and starts
	/// loading the scene, then shows the loading texture 0.2 s later.
	/// </summary>
	private IEnumerator LoadLevel(int lvl)
	{
		Time.timeScale = 1;
		GameObject.Find ("UI(Clone)").SetActive (false);
		yield return new WaitForSeconds(0.1f);
		whiteScreen.EnableWhite(0.2f);
		
		AsyncOperation async = Application.LoadLevelAsync(lvl);
		async.allowSceneActivation = false;
		yield return new WaitForSeconds(0.2f);
		
		loading.guiTexture.enabled = true;
		while(async.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		async.allowSceneActivation = true;
	}
	
	/// <summary>
	/// On day one the Continue object is hidden, so the cost label is filled only on later days.
	/// The controls and pause button go away, and 0.3 s later the interstitial is shown and the
	/// lose panel slides in. After another 0.5 s the home button and the mushroom total appear.
	/// </summary>
	public IEnumerator loseMenu()
	{
		if(gm.GameDay != 1)
		{
			retryCostLabel.text = retryCost + ""; 
		}
		ToggleController(false);
		pauseIcon.gameObject.SetActive(false);
		pauseButton.SetActive(false);
		dayText.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.3f);
		Interstitials.showAd ();
		TweenPosition.Begin(losePanel, 0.5f, Vector3.zero).method = UITweener.Method.EaseOut;

		yield return new WaitForSeconds(0.5f);
		homeButton.SetActive(true);
		shroomText.text = gm.TotalMushrooms + "";
		shroomText.gameObject.SetActive (true);
		shroomIcon.SetActive (true);
	} 
	
}
