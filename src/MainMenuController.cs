/*
 * Drives the main menu scene: it reads saved records and missions from the GameManager into
 * labels, then turns each mouse release into an action by raycasting from the menu camera and
 * matching the name of the object hit. Panels such as statistics, language and rate all follow one
 * pattern: they start at scale zero and scale up behind the shared "black" overlay, which is
 * removed only after the panel has shrunk again. Play and the shop run timed coroutines that fade
 * to white and load another scene in the background. RateUs and OnApplicationPause share a start
 * time and a flag to reward a rating visit that lasts long enough.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Set on the first run of Play, so later taps on the play button start no second jump
    /// sequence.
    /// </summary>
    bool playPlayed = false;    

    GameManager gm;

    GameObject missions;
    /// <summary>
    /// Local positions of the missions panel. Start snaps the panel to the hidden one, and
    /// TogglePanel tweens it between the two along x (77 hidden, -425 visible).
    /// </summary>
    Vector3 missionHidden = new Vector3(77,684,0);
    Vector3 missionVisible = new Vector3(-425,684,0);

    /// <summary>
    /// Records which of the two mission positions TogglePanel last tweened toward.
    /// </summary>
    bool isPanelVisible = false;

    Camera cam;

    WhiteScreen whiteScreen;

    Music music;

    GameObject loading;

    int resetCount = 0;

    GameObject brokenWindow;
    GameObject unBrokenWindow;
    GameObject brokenParticule;

    GameObject fukko;

    GameObject panelStats;

    GameObject panelLang;

    GameObject panelRate;

    GameObject black;

    GameObject buttonSound;

    /// <summary>
    /// RateUs stores a start time here, and OnApplicationPause replaces it with the elapsed
    /// seconds.
    /// </summary>
    float actionTime;

    /// <summary>
    /// Set only by RateUs, so a resume rewards the player only after the rate link was opened from
    /// this menu.
    /// </summary>
    bool onAction = false;

    /// <summary>
    /// Creates a GameManager object when none exists, so the lookup below always finds one and
    /// every later gm call has a target.
    /// </summary>
    void Awake()
    {
        if (GameObject.Find("GameManager") == null)
        {
            GameObject go = new GameObject();
            go.AddComponent<GameManager>();
            go.name = "GameManager";
        }

        gm = GameObject.Find("GameManager").GetComponent<GameManager>(); 
        
        buttonSound = transform.Find("buttonSound").gameObject;
    }

	void Start () 
	{
        // Fields are filled with GameObject.Find, which finds only active objects, so each object
        // must be looked up before any line that deactivates it.
        cam = GameObject.Find("Camera").camera;

        loading = GameObject.Find("Loading");
        loading.guiTexture.enabled = false;

        GameObject.Find("total-Mushrooms").GetComponent<UILabel>().text = gm.TotalMushrooms + string.Empty;
        
        missions = GameObject.Find("missions");
        missions.transform.localPosition = missionHidden;

        for (int i = 0; i < 3; i++)
        {
            // Mission holders are named mission-1 to mission-3, and i + 1 maps the zero-based
            // mission index onto them.
            missions.transform.Find("mission-" + (i + 1) + "-holder/text").GetComponent<UILabel>().text = gm.GetMissionText(i);
            
            // Missions with hasTemp == 1 show progress as two labels (for example "OF 10" next to
            // "3"); for other missions both labels are turned off.
            if (gm.activeMissions[i].hasTemp == 1)
            {
                missions.transform.Find("mission-" + (i + 1) + "-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[i].number;
                missions.transform.Find("mission-" + (i + 1) + "-holder/tmp-count").GetComponent<UILabel>().text = string.Empty + gm.activeMissions[i].temp;
            }
            else
            {
                missions.transform.Find("mission-" + (i + 1) + "-holder/count").GetComponent<UILabel>().enabled = false;
                missions.transform.Find("mission-" + (i + 1) + "-holder/tmp-count").GetComponent<UILabel>().enabled= false;
            }
        }

        whiteScreen = GameObject.Find("WhiteScreen").GetComponent<WhiteScreen>();
        whiteScreen.DisableWhite(0);

        brokenWindow = GameObject.Find("broken_window");
        // Deactivated only after it has been found. A later Find could not return it, and Play
        // needs this reference to show it.
        brokenWindow.SetActive(false);
        unBrokenWindow = GameObject.Find("window");

        brokenParticule = GameObject.Find("particule");

        fukko = GameObject.Find("char_sitting");

        panelStats = GameObject.Find("PanelStatistics");
        
        black = GameObject.Find("black");
        black.SetActive(false);

        // Every panel starts at scale zero, invisible, and the Show/Hide coroutines tween it
        // between zero and one.
        panelStats.transform.localScale = Vector3.zero;

        panelLang = GameObject.Find("PanelLang");
        panelLang.transform.localScale = Vector3.zero;

        panelRate = GameObject.Find("PanelRate");
        panelRate.transform.localScale = Vector3.zero;

        GameObject.Find("max-day").GetComponent<UILabel>().text = gm.DayRecord + string.Empty;
        GameObject.Find("max-meter").GetComponent<UILabel>().text = gm.MetersRecord + string.Empty;
        GameObject.Find("max-mushroom").GetComponent<UILabel>().text = gm.MushroomRecord + string.Empty;

        if(!gm.GetSound())
        {
            GameObject.Find("sound-button").GetComponent<UISprite>().spriteName = "sound-off"; 
        }

        // Runs as a coroutine so the rate prompt can wait half a second before it opens.
        StartCoroutine(CheckForRated());

        music = GameObject.Find("Music").GetComponent<Music>();
        music.PlayForMenu();
    }

    IEnumerator CheckForRated()
    {
        // Nothing is shown once the game counts as rated, or once ShowRate has been cleared.
        if(gm.IsRated() || !gm.ShowRate)
        {
            yield break;
        }

        // Prompts on every fifth game count, including 0: a count of 10 opens the panel, 11 does
        // not. ShowRate is cleared first, so the prompt appears at most once until something sets
        // it again.
        if(gm.GameCount % 5 == 0)
        {
            yield return new WaitForSeconds(0.5f);
            gm.ShowRate = false;
            Debug.Log("gostericek");
            StartCoroutine(ShowRate(true));
        }
    }

	void Update () 
	{
        // While the network popup is open, the method returns first, so neither taps nor Escape
        // are handled.
        if(NetworkPopup_Controller.isOpen)
        {
            return;
        }

        // Acts on mouse release, so one tap triggers one action. Only objects with a collider
        // under the pointer can be hit.
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if(Physics.Raycast(ray,out hit))
            {
                string objName = hit.transform.name;

                if(objName == "mission-title")
                {
                    TogglePanel();
                }
                else if(objName == "play-button")
                {
                    StartCoroutine(Play());
                }
                else if (objName == "shop-button")
                {
                    StartCoroutine(LoadLevel(4));
                }
                else if (objName == "reset")
                {

                }
                else if(objName == "twitter-button")
                {
                    Application.OpenURL("https://www.twitter.com/examplegame");
                }
                else if(objName == "facebook-button")
                {
                    Application.OpenURL("https://www.facebook.com/examplegame");
                }
                else if(objName == "sound-button")
                {
                    ToggleSound();
                }
                else if (objName == "credits-button")
                {
                    ShowCredits();
                }
                else if (objName == "credits-image")
                {
                    HideCredits();
                }
                else if (objName == "statistics-button")
                {
                    StartCoroutine(ShowStatistics());
                }
                else if (objName == "close-button")
                {
                    StartCoroutine(HideStatistics());
                }
                else if (objName == "lang-button")
                {
                    StartCoroutine(ShowLang(true));
                }
                else if (objName == "close-button-lang")
                {
                    StartCoroutine(ShowLang(false));
                }
                else if (objName == "rate-button")
                {
                    RateUs();
                }
                else if(objName == "EN")
                {
                    ChangeLang("EN");
                }
                else if (objName == "TR")
                {
                    ChangeLang("TR");
                }
                else if (objName == "IT")
                {
                    ChangeLang("IT");
                }
                else if (objName == "PO")
                {
                    ChangeLang("PO");
                }
                else if (objName == "FR")
                {
                    ChangeLang("FR");
                }
                else if (objName == "DE")
                {
                    ChangeLang("DE");
                }
                else if (objName == "ES")
                {
                    ChangeLang("ES");
                }
                else if(objName == "close-button-rate")
                {
                    StartCoroutine(ShowRate(false));
                }

                // Plays for any object the ray hits, whether or not it matched a name above.
                buttonSound.audio.Play();
            }
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

	}

    /// <summary>
    /// The start time is taken before the store link opens, so OnApplicationPause can measure how
    /// long the app was left.
    /// </summary>
    private void RateUs()
    {
        onAction = true;
        actionTime = Time.realtimeSinceStartup;

        string url = "market://details?id=net.solnozo.mushboom";
        Application.OpenURL(url);
        StartCoroutine(ShowRate(false));
    }

    public void OnApplicationPause(bool paused)
    {
        // Runs when the app resumes. If RateUs started the action, elapsed time is start
        // subtracted from now: leaving at 100 s and returning at 110 s gives 10, which is over 7,
        // so 1000 mushrooms are added, "rate-owned" is set to 1 and the label is refreshed. The
        // flag is cleared either way, so one visit pays at most once.
        if(!paused)
        {
            if(onAction)
            {
                actionTime = Time.realtimeSinceStartup - actionTime;
                onAction = false;

                if(actionTime > 7)
                {
                    gm.TotalMushrooms += 1000;
                    PlayerPrefs.SetInt("rate-owned", 1);

                    GameObject.Find("total-Mushrooms").GetComponent<UILabel>().text = gm.TotalMushrooms + string.Empty;
                }
            }
            
        }
    }

    private void IncreaseMushroom()
    {
        gm.TotalMushrooms += 1000;
        GameObject.Find("total-Mushrooms").GetComponent<UILabel>().text = gm.TotalMushrooms + string.Empty;
    }

    /// <summary>
    /// Showing turns the overlay on before the panel grows. Hiding waits the 0.3 s tween before
    /// turning it off, so the overlay stays until the panel has shrunk.
    /// </summary>
    IEnumerator ShowLang(bool show)
    {
        if(show)
        {
            black.SetActive(true);
            TweenScale.Begin(panelLang, 0.3f, Vector3.one).method = UITweener.Method.EaseInOut;
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            TweenScale.Begin(panelLang, 0.3f, Vector3.zero).method = UITweener.Method.EaseInOut;
            yield return new WaitForSeconds(0.3f);
            black.SetActive(false);
        }
    }

    /// <summary>
    /// Same show/hide pattern as ShowLang, applied to the rate panel.
    /// </summary>
    IEnumerator ShowRate(bool show)
    {
        if(show)
        {
            black.SetActive(true);
            TweenScale.Begin(panelRate, 0.3f, Vector3.one).method = UITweener.Method.EaseInOut;
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            TweenScale.Begin(panelRate, 0.3f, Vector3.zero).method = UITweener.Method.EaseInOut;
            yield return new WaitForSeconds(0.3f);
            black.SetActive(false);
        }
    }

    /// <summary>
    /// The language is stored first and scene index 1 is then loaded at once.
    /// </summary>
    private void ChangeLang(string lang)
    {
        gm.ChangeLanguage(lang);
        Application.LoadLevel(1);
    }

    private void ResetGame()
    {
        PlayerPrefs.DeleteAll();
        gm.LoadPlayerPreferences();

        Application.LoadLevel(1);

    }

    /// <summary>
    /// Turns the overlay on, then grows the statistics panel; HideStatistics reverses this in the
    /// opposite order.
    /// </summary>
    private IEnumerator ShowStatistics()
    {
        black.SetActive(true);

        TweenScale.Begin(panelStats, 0.3f, Vector3.one).method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.3f);
    }

    private IEnumerator HideStatistics()
    {
        TweenScale.Begin(panelStats, 0.3f, Vector3.zero).method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.3f);
        black.SetActive(false);
    }

    /// <summary>
    /// Slides the credits image to the origin over 0.5 s. HideCredits moves it back to y = 1500,
    /// and a tap on the image itself calls that.
    /// </summary>
    private void ShowCredits()
    {
        TweenPosition.Begin(GameObject.Find("credits-image"), 0.5f, new Vector3(0, 0, -5)).method = UITweener.Method.EaseInOut;
    }

    private void HideCredits()
    {
        TweenPosition.Begin(GameObject.Find("credits-image"), 0.5f, new Vector3(0, 1500, -5)).method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Switches on the stored setting. Muting stops the music and then pauses the global listener
    /// at volume 0. Unmuting restores the listener before calling music.Play, so the restarted
    /// track can be heard.
    /// </summary>
    private void ToggleSound()
    {
        if(gm.GetSound())
        {
            GameObject.Find("sound-button").GetComponent<UISprite>().spriteName = "sound-off";
            gm.SetSound(false);
            music.Mute();

            AudioListener.pause = true;
            AudioListener.volume = 0;
        }
        else
        {
            GameObject.Find("sound-button").GetComponent<UISprite>().spriteName = "sound-on";
            AudioListener.pause = false;
            AudioListener.volume = 1;
            gm.SetSound(true);
            music.Play();
        }
    }

    private void TogglePanel()
    {
        if (isPanelVisible)
        {
            TweenPosition.Begin(missions, 0.3f, missionHidden).method = UITweener.Method.EaseInOut;
            isPanelVisible = false;
        }
        else
        {
            TweenPosition.Begin(missions, 0.3f, missionVisible).method = UITweener.Method.EaseInOut;
            isPanelVisible = true;
        }
    }

    /// <summary>
    /// Timed sequence: the character jump animation runs for 1.7 s, then the window swaps to its
    /// broken version with particles and a sound, 3 s pass, and a 0.3 s white fade covers the
    /// screen before loading starts.
    /// </summary>
    private IEnumerator Play()
    {
        if (playPlayed) { yield break; }
        playPlayed = true;

        // Turns off rendering through the menu camera for the rest of the sequence.
        cam.enabled = false;

        fukko.animation.Play("office_jump");

        yield return new WaitForSeconds(1.7f);

        brokenParticule.particleSystem.Play();
        brokenWindow.SetActive(true);
        unBrokenWindow.SetActive(false);
        audio.Play();

        yield return new WaitForSeconds(3);
        whiteScreen.EnableWhite(0.3f);

        yield return new WaitForSeconds(0.3f);

        AsyncOperation asy;

        // Loads scene 2 once the platform tutorial is done and scene 5 otherwise. Activation is
        // held back while the loading texture is turned on, then allowed.
        if (gm.IsPlatformTutorialDone())
        {
            asy = Application.LoadLevelAsync(2);
        }
        else
        {
            asy = Application.LoadLevelAsync(5);
        }

        asy.allowSceneActivation = false;

        loading.guiTexture.enabled = true;

        while (asy.isDone)
        {
            yield return new WaitForFixedUpdate();
        }

        asy.allowSceneActivation = true;
    }

    /// <summary>
    /// Same fade-and-load steps as the end of Play, but without the jump; the shop button uses it
    /// with level 4.
    /// </summary>
    private IEnumerator LoadLevel(int level)
    {
        cam.enabled = false;

        whiteScreen.EnableWhite(0.3f);

        yield return new WaitForSeconds(0.3f);

        loading.guiTexture.enabled = true;
        AsyncOperation asy = Application.LoadLevelAsync(level);
        asy.allowSceneActivation = false;

        while (asy.isDone)
        {
            yield return new WaitForFixedUpdate();
        }

        asy.allowSceneActivation = true;
    }
}
