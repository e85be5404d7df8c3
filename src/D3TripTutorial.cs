/*
 * Shows tutorial steps as overlays: a fading panel, a sliding character with a speech bubble, the
 * step's objects and an OK button. While a step is open the game is nearly frozen through
 * Time.timeScale; hitting OK hides the step and restores normal time. Step 0 opens one second
 * after start and, once closed, opens step 1 two seconds later.
 */
using UnityEngine;
using System.Collections;

public class D3TripTutorial : MonoBehaviour {

    /// <summary>
    /// These colours differ only in alpha and serve as fade targets for the panel and the OK
    /// button.
    /// </summary>
    Color blackVisible=new Color(1, 1, 1, 1);
    Color blackHidden=new Color(1, 1, 1, 0);

    public GameObject[] tut1;
    public GameObject[] tut2;
    public GameObject[] tut3;

    public GameObject black;
    public GameObject dayi;
    public GameObject bubble;
    public GameObject OK;
    private int tutIndex;

    private Camera cam;

    private Vector3 dayiVisible;
    private Vector3 dayiHidden;

    private bool useMouse = false;
	// Use this for initialization
	void Awake () {
	     // Everything is hidden first so nothing shows during the one-second delay in Start.
	     cam = GameObject.Find("Camera").camera;
	    dayiVisible = dayi.transform.localPosition;
        // The hidden position is 300 units below the visible one.
        dayiHidden = dayiVisible + Vector3.down * 300;

        dayi.transform.localPosition = dayiHidden;
        bubble.SetActive(false);
        OK.GetComponent<UIWidget>().color = blackHidden;
        black.GetComponent<UIWidget>().color = blackHidden;
        black.collider.enabled = false;
        OK.collider.enabled = false;
        bubble.SetActive(false);
        Activate(tut1, false);
        Activate(tut2, false);
        Activate(tut3, false);

	}

    IEnumerator Start()
    {
        
        yield return new WaitForSeconds(1);

        StartCoroutine(ActivateTut(0, true));
    }

    // Update is called once per frame
    void Update()
    {

        // Input comes from the first touch unless useMouse is set; either way a camera ray must
        // hit an object named OK to close the current step.
        if (useMouse)
        {
            if (Input.GetMouseButtonUp(0))
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.name == "OK")
                    {
                        StartCoroutine(ActivateTut(tutIndex, false));
                    }
                }
            }
        }
        else
        { 
            if(Input.touches.Length>0)
            {
                Touch t=Input.touches[0];

                if (t.phase == TouchPhase.Began)
                {
                    Ray ray = cam.ScreenPointToRay(t.position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.transform.name == "OK")
                        {
                            StartCoroutine(ActivateTut(tutIndex, false));
                        }
                    }
                }
            }
        }
	}

    public IEnumerator ActivateTut(int index, bool active)
    {
        // Stored so the OK handler closes the step that is showing.
        tutIndex = index;

        if (active)
        {
            // Scale 0.0001 nearly stops the game; WaitForSeconds uses scaled time, so the 0.00005
            // s waits below last about half a real second.
            Time.timeScale = 0.0001f;
            StartCoroutine(AnimationExtensions.Play(dayi.animation, "idle"));
        }

        if (active)
        {
            TweenColor tc = TweenColor.Begin(black, .5f, blackVisible);
            tc.method = UITweener.Method.EaseInOut;

            TweenPosition tp = TweenPosition.Begin(dayi, .5f, dayiVisible);
            tp.method = UITweener.Method.EaseInOut;

            yield return new WaitForSeconds(0.00005f);

            black.collider.enabled = true;
            bubble.SetActive(true);
        }

        else
        {
            bubble.SetActive(false);
            // OK takes a tap only while it is shown, so a step closes once.
            OK.collider.enabled = false;
            TweenPosition tp = TweenPosition.Begin(dayi, .5f, dayiHidden);
            tp.method = UITweener.Method.EaseInOut;

            TweenColor tc = TweenColor.Begin(black, .5f, blackHidden);
            tc.method = UITweener.Method.EaseInOut;

            TweenColor tc2 = TweenColor.Begin(OK, .5f, blackHidden);
            tc2.method = UITweener.Method.EaseInOut;
        }
        // An index outside 0 to 2 toggles no step objects, yet the panel, character and time
        // changes still happen.
        switch (index)
        {
            case 0:
                Activate(tut1, active);
                break;
            case 1:
                Activate(tut2, active);
                break;
            case 2:
                Activate(tut3, active);
                break;
        }

        if (!active)
        {
            yield return new WaitForSeconds(.00005f);

            // The panel stops blocking input only after the fade-out wait, and then normal time
            // resumes.
            black.collider.enabled = false;
            Time.timeScale = 1;

            // Only closing step 0 chains to another step.
            if (tutIndex == 0)
            {
                yield return new WaitForSeconds(2f);
                StartCoroutine(ActivateTut(1, true));
            }
        }
        else
        {
            yield return new WaitForSeconds(.00005f);
            TweenColor tc2 = TweenColor.Begin(OK, .5f, blackVisible);
            tc2.method = UITweener.Method.EaseInOut;
            // OK takes taps only once its fade-in has begun.
            OK.collider.enabled = true;
        }

    }


    void Activate(GameObject[] goes,bool active)
    {
        foreach (GameObject g in goes)
            g.SetActive(active);
    }


}
