/*
 * Drives the in-run HUD and the end-of-day screens for the trip scene, reading and writing
 * progress through GameManager. Awake fills the three mission rows and the level circle, and may
 * create a top banner ad. Start caches the HUD widgets and hides the elements that only appear
 * while paused. During play, Update turns mouse releases over named colliders into pause, scene
 * loads or the next-day transition, and turns presses over empty space into character jumps. When
 * the run ends, ShowLevelEnd records the day, plays record and mission animations, fills the level
 * circle, replaces finished missions and finally slides in the next-day panel.
 */
using System.Collections;
using UnityEngine;

public class D3TripUIController : UIController {

    /// <summary>
    /// When true, ShowLevelEnd does not advance the day and starts tutorial step 2, and Awake
    /// creates no banner.
    /// </summary>
    public bool isTut;

    private GameObject loading;
    private Camera cam;
    private D3TripCharacter character;
    private UISprite pauseIcon;
    private GameObject homeButton;
    private GameObject totalMushroomCount;
    private UILabel totalMantar;
    private UILabel mantarCount;
    private UILabel dayText;
    /// <summary>
    /// Mushrooms gathered in this run. Start resets it to 0 and mantarEaten raises it by
    /// mushIncrease. ShowLevelEnd compares it with the mushroom record.
    /// </summary>
    public int collectedMantar;
    private GameObject tempMission;
    private UILabel tempMissionText;

    
    /// <summary>
    /// Off-screen and on-screen local positions of the mission-complete popup; ShowMissionComplete
    /// tweens between them.
    /// </summary>
    private Vector3 tempHidden = new Vector3(0, 250, -5);
    private Vector3 tempVisible = new Vector3(0, -20, -5);
    /// <summary>
    /// Set while a popup is on screen, so a second ShowMissionComplete waits its turn instead of
    /// overlapping the first.
    /// </summary>
    private bool tempPlaying = false;
    /// <summary>
    /// Mushrooms credited per pickup, to both the run count and the total; Start raises it to 2
    /// when gm.CheckHolyTrip() is true.
    /// </summary>
    private int mushIncrease = 1;
    
    private GameManager gm;

    // Level ends
    public GameObject levelBar;
    public GameObject levelInfo;
    public GameObject levelUp;
    public GameObject missions;
    public GameObject nextDay;
    /// <summary>
    /// Material of the level circle. Its _Cutoff float is lowered as progress toward the next level
    /// grows, and the level-up path drives it down to 0 before the gift is awarded.
    /// </summary>
    private Material circleBarMaterial;
    private WhiteScreen whiteScreen;
    private GameObject levelSound, liquidSound, positiveSound, recordSound;
    private GameObject collectedRecord, metersRecord;

    // admob
    private bool adRecieved;
    private string androidBannerKey = "ANDROID_BANNER_AD_UNIT_ID";
    private string  iosBannerKey = "IOS_BANNER_AD_UNIT_ID";
    static string pubId = "ADMOB_PUBLISHER_ID";

    void Awake()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Rows are children named "mission-N-holder", with N running from 1 to 3. A finished
        // mission shows the localized gm.lang[11] in its bubble, hides its target and uses the
        // finished background, then skips the progress setup below.
        for (var i = 0; i < 3; i++) {
            missions.transform.Find("mission-"+(i+1)+"-holder/text").GetComponent<UILabel>().text = gm.GetMissionText(i);
            if (gm.activeMissionsDone[i] == 1) {
                missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = gm.lang[11];
                missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
                 missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "finished-bg";
                 continue;

            }
            // A mission with a running count shows its current value and its target, so temp 4
            // with number 10 shows "4" and "OF 10". Missions without a count hide both labels.
            if (gm.activeMissions[i].hasTemp == 1) {
                missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[i].number;
                missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = "" + gm.activeMissions[i].temp;
                
            } else {
                 missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
                 missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
            }

            
        }

        // Three completed missions make one level, so the shown level is Level/3+1. For example,
        // Level 7 shows 3 and sets the cutoff to 1 - 1*0.33 = 0.67.
        levelBar.transform.Find("level-count").GetComponent<UILabel>().text = "" + (gm.Level/3 + 1);
        circleBarMaterial = levelBar.transform.Find("circle-bar").GetComponent<UIWidget>().material;
        
        circleBarMaterial.SetFloat("_Cutoff", 1f - ( gm.Level % 3 ) * 0.33f );
        
        loading = GameObject.Find("Loading");
        // The loading overlay stays hidden until LoadLevel or GoToPlatform starts a scene load.
        loading.guiTexture.enabled = false;

        levelSound          = transform.Find("levelSound").gameObject;
        liquidSound         = transform.Find("liquidSound").gameObject;
        positiveSound       = transform.Find("positiveSound").gameObject;
        recordSound         = transform.Find("recordSound").gameObject;
        collectedRecord     = GameObject.Find("collected-record");
        // The record badges start hidden; ShowLevelEnd reveals one only when its record is beaten.
        collectedRecord.SetActive(false);
        metersRecord        = GameObject.Find("meters-record");
        metersRecord.SetActive(false);
        // A banner is requested only when the web setting enables it and this is not the tutorial.
        // The handlers are attached before init and createBanner so that the first received ad is
        // caught.
        if (WebSettings.admobBannerStatus == 1 && !isTut) {
            
            AdMob.receivedAdEvent += receivedAdEvent;
            AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;
            AdMob.init(pubId, pubId);
            AdMob.createBanner(iosBannerKey, androidBannerKey, AdMobBanner.SmartBanner, AdMobLocation.TopCenter);    
        }

        
        
    }

    /// <summary>
    /// On the first received ad only, moves the four top panels down by the banner height so the
    /// banner does not cover them. A reported height of 0 falls back to 50 units.
    /// </summary>
    private void receivedAdEvent()
    {
        if (!adRecieved) {
            adRecieved = true;
            float height = AdMobAndroid.getAdViewHeight();
            
            if (height == 0)
                height = 50;

            GameObject.Find("PanelTL").transform.localPosition += Vector3.down * height;
            GameObject.Find("PanelTR").transform.localPosition += Vector3.down * height;
            GameObject.Find("PanelTR2").transform.localPosition += Vector3.down * height;
            GameObject.Find("PanelTop").transform.localPosition += Vector3.down * height;
        }
    }

    private void failedToReceiveAdEvent( string error )
    {
        Debug.Log( "failed : " + error );
    }

    /// <summary>
    /// When the banner setting is on, destroys the banner and detaches both handlers, so the ad
    /// events no longer call into this disabled object.
    /// </summary>
    void OnDisable()
    {
        if (WebSettings.admobBannerStatus == 1) {
            AdMob.destroyBanner();
            AdMob.receivedAdEvent -= receivedAdEvent;
            AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;
        }
        
    }

    /// <summary>
    /// Replaces "[X]" in the localized template gm.lang[12] with the day number. A template without
    /// "[X]" comes back unchanged.
    /// </summary>
    private string DayText( int dayCount ) {
        string textHelper = gm.lang[12];
        textHelper = textHelper.Replace("[X]", "" + dayCount);
        return textHelper;
    }

    // Use this for initialization
    void Start()
    {
        character = GameObject.Find("Char").GetComponent<D3TripCharacter>();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        
        collectedMantar = 0;
        tempMission = GameObject.Find("temp-mission");
        // The popup starts off screen at tempHidden.
        tempMission.transform.localPosition = tempHidden;
        tempMissionText = GameObject.Find("temp-mission-text").GetComponent<UILabel>();        

        mantarCount = GameObject.Find("mantar-count").GetComponent<UILabel>();
        mantarCount.text = collectedMantar + "";

        dayText = GameObject.Find("day-text").GetComponent<UILabel>();
        dayText.text = DayText( gm.GameDay );
        // The day text, the total-mushroom display and the home button are shown only while
        // paused; TogglePauseMenu switches them on and off together.
        dayText.gameObject.SetActive(false);

        cam = GameObject.Find("Camera").camera;

        whiteScreen = GameObject.Find("WhiteScreen").GetComponent<WhiteScreen>();

        pauseIcon = GameObject.Find("pause-icon").GetComponent<UISprite>();
        pauseIcon.spriteName = "pause-icon";
        

        totalMushroomCount = GameObject.Find("total-mushrooms-bg");        
        totalMantar = GameObject.Find("total-mushrooms").GetComponent<UILabel>();
        totalMantar.text = gm.TotalMushrooms + "";
        totalMantar.gameObject.SetActive(false);

        totalMushroomCount.SetActive(false);

        homeButton = GameObject.Find("home-button");
        homeButton.SetActive(false);

        if (gm.CheckHolyTrip())
            mushIncrease = 2;

    }

    /// <summary>
    /// If a popup is already showing, this waits 0.1 s and starts a fresh copy of itself, so popups
    /// queue one at a time. Otherwise it slides the popup in over 0.3 s and plays its sound, bursts
    /// particles after 0.4 s, holds for 2 s and slides out. After a further 0.5 s it marks the row
    /// finished and clears tempPlaying.
    /// </summary>
    public override IEnumerator ShowMissionComplete( int index, ActiveMission am)
    {
        if (tempPlaying) {

            yield return new WaitForSeconds(0.1f);
            StartCoroutine(ShowMissionComplete(index, am));
            yield break;
        }
        
        tempPlaying = true;
        tempMissionText.text = gm.GetMissionText(index);
        TweenPosition.Begin(tempMission, 0.3f, tempVisible).method = UITweener.Method.EaseInOut;
        tempMission.audio.Play();

        yield return new WaitForSeconds(0.4f);

        tempMission.transform.Find("temp-particle").particleSystem.Play();
        

        yield return new WaitForSeconds(2f);

        TweenPosition.Begin(tempMission, 0.3f, tempHidden).method = UITweener.Method.EaseInOut;

        yield return new WaitForSeconds(0.5f);

        missions.transform.Find("mission-"+(index+1)+"-holder/tmp-count").GetComponent<UILabel>().SetLocalText(11);
        missions.transform.Find("mission-"+(index+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
        missions.transform.Find("mission-"+(index+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "finished-bg";
        tempPlaying = false;

    }

    /// <summary>
    /// Refreshes one row's progress labels with the same rules as Awake. Missions with hasDone set
    /// are left alone, so the finished look set by ShowMissionComplete stays.
    /// </summary>
    public override void SetTemp(int index) {
        

        if (gm.activeMissions[index].hasDone == 1) {
            return;
        }
        
        if (gm.activeMissions[index].hasTemp == 1) {
            missions.transform.Find("mission-"+(index+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[index].number;
            missions.transform.Find("mission-"+(index+1)+"-holder/tmp-count").GetComponent<UILabel>().text = "" + gm.activeMissions[index].temp;
        } else {
            missions.transform.Find("mission-"+(index+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
            missions.transform.Find("mission-"+(index+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
        }
        
    }
    void Update()
    {
        // On a frame with a left-button release, the method returns after the button checks, so
        // neither a jump nor Escape is handled that frame. The home and shop buttons load scenes 1
        // and 4 through LoadLevel.
        if (Input.GetMouseButtonUp(0))
        {
            Ray rayTMP = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitTMP;
            if (Physics.Raycast(rayTMP, out hitTMP))
            {
                string hitTMPstring = hitTMP.transform.name;
                if (hitTMPstring == "pause-button") 
                {
                    TogglePauseMenu();
                } else if (hitTMPstring == "home-button") {

                    StartCoroutine(LoadLevel(1));

                }  else if (hitTMPstring == "next-button") {

                    StartCoroutine(GoToPlatform());

                } else if (hitTMPstring == "shop-button") {
                    StartCoroutine(LoadLevel(4));
                }
            }
        return;
        }
        
        // The character jumps only when the ray under the pointer hits no collider, so a press on
        // a UI button does not also jump. The Jump button also tests the current pointer position.
        if (Input.GetMouseButtonDown(0) || Input.GetButton("Jump"))
        {
            if (character.canJump)
            {
                Ray ray =
                cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (!Physics.Raycast(ray, out hit))
                {
                    character.Jump();
                }
            }
        }     
         
        // Escape toggles pause the same way the pause button does.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            TogglePauseMenu();
        }
    }

    /// <summary>
    /// Hides the corner HUD panels before the level-end panels slide in.
    /// </summary>
    private void HideOtherUI() {
        GameObject.Find("PanelTR").SetActive(false);
        GameObject.Find("PanelTL").SetActive(false);
        GameObject.Find("PanelBL").SetActive(false);
    }

    /// <summary>
    /// Runs as one timed sequence. First it updates the day and records. It then resets and shows
    /// the mission rows, info and level bar, and pops any new records. For each done mission it
    /// plays the completion effects and fills the level circle. Finally it swaps in new missions
    /// and shows the next-day panel.
    /// </summary>
    public IEnumerator ShowLevelEnd()
    {
        // Level info
        if (!isTut) {
            // The day advances only outside the tutorial, and the day record follows the new day.
            gm.GameDay++;
        }

        if (gm.GameDay > gm.DayRecord) {
            gm.DayRecord = gm.GameDay;
        }
        circleBarMaterial.color = Color.white;

        yield return new WaitForSeconds(0.1f);

        HideOtherUI();

        // Every row is reset to the active background with its current progress, so the done ones
        // can be turned finished one by one below.
        for (var i = 0; i < 3; i++) {
            if (gm.activeMissions[i].hasTemp == 1) {
                missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[i].number;
                missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = "" + gm.activeMissions[i].temp;
                
            } else {
                 missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
                 missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
            }
                 missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "active-bg";
        }
        
        levelInfo.transform.Find("collected-count").GetComponent<UILabel>().text =  collectedMantar + "    ";
        levelInfo.transform.Find("trip-meter-count").GetComponent<UILabel>().text = character.meters + " M";

        yield return new WaitForSeconds(1f);

        // The three level-end panels slide to the origin together.
        TweenPosition.Begin(missions, 0.3f, Vector3.zero).method = UITweener.Method.EaseOut;
        TweenPosition.Begin(levelInfo, 0.3f, Vector3.zero).method = UITweener.Method.EaseOut;
        TweenPosition.Begin(levelBar, 0.3f, Vector3.zero).method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(1f);

        // Each beaten record is saved to gm. Its badge then pops from double scale down to normal
        // with a sound, followed by a 0.8 s pause.
        if (character.meters > gm.MetersRecord) {
            gm.MetersRecord = character.meters;
            metersRecord.transform.localScale = new Vector3(2f,2f,2f);
            metersRecord.SetActive(true);
            TweenScale.Begin(metersRecord, 0.3f, Vector3.one).method = UITweener.Method.EaseOut;
            recordSound.audio.Play();
            yield return new WaitForSeconds(0.8f);
        }

        if (collectedMantar > gm.MushroomRecord) {
            gm.MushroomRecord = collectedMantar;
            collectedRecord.transform.localScale = new Vector3(2f,2f,2f);
            collectedRecord.SetActive(true);
            TweenScale.Begin(collectedRecord, 0.3f, Vector3.one).method = UITweener.Method.EaseOut;
            recordSound.audio.Play();
            yield return new WaitForSeconds(0.8f);
        }
        if (isTut) {
            StartCoroutine(GameObject.Find("Tutorial").GetComponent<D3TripTutorial>().ActivateTut(2, true));
        }

        // For each done mission, the bubble shows the completed text and the row gets stars and a
        // sound. The bubble pulses to 1.5x and then by 0.66x, which ends near its original size
        // (1.5*0.66 = 0.99). Then Level goes up by one.
        for (var i = 0; i < 3; i++) {
            if (gm.activeMissionsDone[i] == 1) {
                yield return new WaitForSeconds(0.2f);
                // Complete missions

                // Tmp bubble

                missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = true;
                missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().SetLocalText(11);
                missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;

                GameObject bubble = missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").gameObject;

                

                // Star particle, completed text

                missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "finished-bg";
                missions.transform.Find("mission-"+(i+1)+"-holder/level-end-star-particle").particleSystem.Play();
                
                positiveSound.audio.Play();

                TweenScale.Begin(bubble, 0.3f, bubble.transform.localScale * 1.5f);
                yield return new WaitForSeconds(0.3f);
                TweenScale.Begin(bubble, 0.3f, bubble.transform.localScale * 0.66f);
                // Bar liquid

                yield return new WaitForSeconds(0.8f);

                gm.Level++;

                // Between levels, the cutoff drains in steps of 0.01 every 0.015 s from the old
                // fill to the new one. For example, Level 4 to 5 runs from 1-0.33*1 = 0.67 down to
                // just under 1-0.33*2 = 0.34.
                if (gm.Level % 3 != 0) {
                    circleBarMaterial.color = Color.white;
                    float emptiness = 1f - 0.33f * (gm.Level % 3);
                    float cutValue = 1f - 0.33f * ((gm.Level - 1) % 3);
                    liquidSound.audio.Play();

                    while (cutValue >= emptiness) {
                        cutValue -= 0.01f;
                        circleBarMaterial.SetFloat("_Cutoff", cutValue);
                        yield return new WaitForSeconds(0.015f);
                    }
                } else {
                    // Reaching a multiple of 3 drains the circle fully to 0 and then awards the
                    // level-up gift.
                    float emptiness = 0f;
                    float cutValue = 1f - 0.33f * ((gm.Level - 1) % 3);
                    
                    liquidSound.audio.Play();

                    while (cutValue >= emptiness) {
                        cutValue -= 0.01f;
                        circleBarMaterial.SetFloat("_Cutoff", cutValue);
                        yield return new WaitForSeconds(0.015f);
                    }

                    // The gift is 200 + (Level/3)^2*35, rounded down to a multiple of 50. Level 3
                    // gives 235, shown as 200; Level 6 gives 340, shown as 300.
                    int gift = (200 + ( gm.Level / 3 ) * ( gm.Level / 3 ) * 35);
                    gift = gift - gift % 50;
                    levelUp.transform.Find("gift-count").GetComponent<UILabel>().text = "" + gift;
                    TweenColor.Begin(levelBar.transform.Find("circle-bar").gameObject, 1f, Color.green);

                    yield return new WaitForSeconds(1.5f);

                    
                    // The level label changes only after the circle has filled and turned green.
                    levelBar.transform.Find("level-count").GetComponent<UILabel>().text = "" + (gm.Level/3 + 1);
                    TweenPosition.Begin(levelUp, 0.3f, Vector3.zero).method = UITweener.Method.EaseOut;
                    

                    yield return new WaitForSeconds(0.5f);

                    levelUp.transform.Find("level-end-mushroom-particle").particleSystem.Play();
                    levelSound.audio.Play();

                    // The gift is added to the saved mushroom total.
                    gm.TotalMushrooms += gift;

                }
                
            }
        }

        // A second pass replaces each done mission with the one from gm.GetNewForCompleted(i). The
        // row collapses vertically, its labels are refilled from the new mission, and it expands
        // again.
        for (var i = 0; i < 3; i++) {
            if (gm.activeMissionsDone[i] == 1) {   
         
                ActiveMission newOne = gm.GetNewForCompleted(i);
                TweenScale.Begin(missions.transform.Find("mission-"+(i+1)+"-holder").gameObject, 0.3f, new Vector3(1,0,1)).method = UITweener.Method.EaseInOut;

                yield return new WaitForSeconds(0.3f);

                missions.transform.Find("mission-"+(i+1)+"-holder/text").GetComponent<UILabel>().text = gm.GetMissionText(i);
                missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "active-bg";

                if (newOne.hasTemp == 1) {
                    missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = true;
                    missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = true;
                    missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + newOne.number;
                    missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = "" + newOne.temp;
                } else {
                    missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
                    missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
                }

                TweenScale.Begin(missions.transform.Find("mission-"+(i+1)+"-holder").gameObject, 0.3f, new Vector3(1,1,1)).method = UITweener.Method.EaseInOut;

                yield return new WaitForSeconds(0.3f);
            }
        }

        yield return new WaitForSeconds(0.5f);


        // The next-day panel comes last; its next button reaches GoToPlatform through Update.
        TweenPosition.Begin(nextDay, 0.5f, Vector3.zero).method = UITweener.Method.EaseOut;



    }

    /// <summary>
    /// Slides every level-end panel off screen, each to its own side, over 0.5 s.
    /// </summary>
    public void HideLevelEnd() {
        TweenPosition.Begin(missions, 0.5f, new Vector3(0,-500,0)).method = UITweener.Method.EaseOut;
        TweenPosition.Begin(levelInfo, 0.5f, new Vector3(0,200,0)).method = UITweener.Method.EaseOut;
        TweenPosition.Begin(levelBar, 0.5f, new Vector3(0,500,0)).method = UITweener.Method.EaseOut;
        TweenPosition.Begin(levelUp, 0.5f, new Vector3(0,-500,0)).method = UITweener.Method.EaseOut;
        TweenPosition.Begin(nextDay, 0.5f, new Vector3(0,500,0)).method = UITweener.Method.EaseOut;
    }

    /// <summary>
    /// The pause state is read from the icon's sprite name, so the icon and Time.timeScale must
    /// always change together. Pausing sets the time scale to 0, shows the missions, home button
    /// and day text, and refreshes the mushroom total from gm.
    /// </summary>
    private void TogglePauseMenu()
    {

        if (pauseIcon.spriteName == "pause-icon")
        {

            pauseIcon.spriteName = "play-icon";
            Time.timeScale = 0;
            TweenPosition.Begin(missions, 0.3f, Vector3.zero).method = UITweener.Method.EaseOut;
            homeButton.SetActive(true);
            dayText.gameObject.SetActive(true);

            totalMushroomCount.SetActive(true);
            totalMantar.text = gm.TotalMushrooms + "";
            totalMantar.gameObject.SetActive(true);

        } else {
            
            pauseIcon.spriteName = "pause-icon";
            Time.timeScale = 1;
            TweenPosition.Begin(missions, 0.3f, Vector3.up * -500).method = UITweener.Method.EaseIn;
            homeButton.SetActive(false);
            dayText.gameObject.SetActive(false);

            totalMushroomCount.SetActive(false);

            totalMantar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the time scale to 1 first, because the WaitForSeconds delays below use scaled time
    /// and would never end while paused. It then hides the UI root, fades to white, shows the
    /// loading overlay and loads scene lvl asynchronously.
    /// </summary>
    private IEnumerator LoadLevel(int lvl)
    {
        Time.timeScale = 1;
        GameObject.Find("UI Root (2D)").SetActive(false);
        yield return new WaitForSeconds(0.1f);
        whiteScreen.EnableWhite(0.2f);
        yield return new WaitForSeconds(0.2f);
        loading.guiTexture.enabled = true;

        AsyncOperation async = Application.LoadLevelAsync (lvl);
        async.allowSceneActivation = false;

        while (async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        async.allowSceneActivation = true;

    }

    /// <summary>
    /// Hides the level-end panels and waits 0.75 s so their 0.5 s tweens finish. It then fades to
    /// white, shows the loading overlay and loads scene 2 asynchronously.
    /// </summary>
    public IEnumerator GoToPlatform() {

        yield return new WaitForEndOfFrame();
        

        HideLevelEnd();

        yield return new WaitForSeconds(0.75f);
        
        whiteScreen.EnableWhite(0.3f);

        yield return new WaitForSeconds(0.3f);
        loading.guiTexture.enabled = true;

        AsyncOperation asy = Application.LoadLevelAsync (2);
        asy.allowSceneActivation = false;

        while (asy.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        asy.allowSceneActivation = true;

    }

     /// <summary>
     /// Credits a pickup to both the run and the total. Mission type 1 is looked up with
     /// FindMissionIndex, where -1 means none is active, and is completed once the run count
     /// reaches its target. For example, with mushIncrease 2 and a target of 15, the eighth pickup
     /// gives 16 and completes it.
     /// </summary>
     public void mantarEaten()
    {
        collectedMantar += mushIncrease;
        gm.TotalMushrooms += mushIncrease;
        int index = gm.FindMissionIndex(1);
        if (index != -1) {
            ActiveMission am = gm.GetActiveMission(index);
            if  (collectedMantar >= am.number) {
                gm.CompleteMission(1);
            }
        }

        

        mantarCount.text = collectedMantar + "";
    }

   
}
