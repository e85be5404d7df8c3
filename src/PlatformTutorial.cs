/*
 * Runs the scripted tutorial lessons in the platform level: each lesson dims the screen with the
 * black overlay, slides dayi up with a speech bubble, shows that lesson's object group and pauses
 * player control. Awake hides everything, and Start opens lesson 0 after one second. ActivateTut
 * opens or closes a lesson by index and records it in tutIndex. Update closes the lesson in
 * tutIndex when the OK object is tapped or clicked. Each close undoes the z offsets, panel moves
 * and drainAmount changes made on open, and restores control.
 */
using UnityEngine;
using System.Collections;

public class PlatformTutorial : MonoBehaviour {
    public GameObject[] arrowTutorial;
    public GameObject[] jumpTutorial;
    public GameObject[] doubleJumpTutorial;
    public GameObject[] jumpOnHeadTutorial;
    public GameObject[] stressTutorial;
    public GameObject[] barTutorial;
    public GameObject[] keyTutorial;
    public GameObject[] tripTutorial;

    public GameObject black;
    public GameObject dayi;
    public GameObject bubble;
    public GameObject OK;

    /// <summary>
    /// Index of the lesson most recently opened or closed; a tap on OK closes this one.
    /// </summary>
    private int tutIndex;

    private PlatformController controller;
    private PlatformCharacter character;
    private Camera cam;

    /// <summary>
    /// Opaque and fully transparent white, so the tweens on the overlay and OK change only their
    /// alpha.
    /// </summary>
    private Color blackVisible = new Color(1f, 1f, 1f, 1f);
    private Color blackHidden = new Color(1f, 1f, 1f, 0f);

    private bool useMouse;

    /// <summary>
    /// Taken in Awake from the position set in the editor; the hidden spot is 250 units lower, and
    /// the tweens move dayi between the two.
    /// </summary>
    private Vector3 dayiVisible;
    private Vector3 dayiHidden;

    public GameObject[] barOlayi;

    public PlatformUIController uiController;

    void Awake() {
        // Finds scene objects by exact name, so renaming Controller, Char(Clone) or Camera in the
        // scene breaks these lookups.
        controller = GameObject.Find("Controller").GetComponent<PlatformController>();
        character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
        cam = GameObject.Find("Camera").camera;

        dayiVisible = dayi.transform.localPosition;
        dayiHidden = dayiVisible + Vector3.down * 250;

        // Everything starts hidden: dayi below view, the bubble off, the overlay and OK
        // transparent with colliders off, and every lesson group inactive.
        dayi.transform.localPosition = dayiHidden;
        bubble.SetActive(false);

        OK.GetComponent<UISprite>().color = blackHidden;
        black.GetComponent<UIWidget>().color = blackHidden;

        black.collider.enabled = false;
        OK.collider.enabled = false;

        Activate(arrowTutorial, false);
        Activate(jumpTutorial, false);
        Activate(doubleJumpTutorial, false);
        Activate(jumpOnHeadTutorial, false);
        Activate(stressTutorial, false);
        Activate(barTutorial, false);
        Activate(keyTutorial, false);
        Activate(tripTutorial, false); 
    }

    /// <summary>
    /// Freezes player control for one second before lesson 0 opens.
    /// </summary>
    IEnumerator Start() {
        controller.enabled = false;

        yield return new WaitForSeconds (1);

        StartCoroutine(ActivateTut(0, true));
    }

    /// <summary>
    /// The ray keeps only the first collider it hits, so a collider in front of OK takes the tap
    /// instead and the lesson stays open.
    /// </summary>
    void Update() {
        if (useMouse) {
            if (Input.GetMouseButtonUp(0)) {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit)) {
                    if (hit.transform.name == "OK") {
                        StartCoroutine(ActivateTut(tutIndex, false));
                    }
                }
            } 
        } else {
            if (Input.touches.Length > 0) {
                Touch touch = Input.touches[0];
                if (touch.phase == TouchPhase.Began) {
                    Ray ray = cam.ScreenPointToRay(touch.position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit)) {
                        if (hit.transform.name == "OK") {
                            StartCoroutine(ActivateTut(tutIndex, false));
                        }
                    }
                } 
            }
        }
    }

    public IEnumerator ActivateTut(int index, bool active) {

        tutIndex = index;

        // Lesson 7 leaves the character's motion as it is; every other lesson stops the walk
        // audio, crossfades to idle and zeroes the velocity.
        if (active && index != 7) {
            character.PlayAudio("walk", false);
            character.anim.CrossFade("fukko_idle");
            character.rigidbody.velocity = Vector3.zero;
        }

        if (active) {
            // Turns off the collider of the object named tut_ plus the index, if one exists.
            GameObject go = GameObject.Find("tut_"+index);
            if(go!=null)
                go.collider.enabled = false;

            // active is true in this branch, so this disables the controller until the close path
            // turns it back on.
            controller.enabled = !active;

            TweenColor.Begin(black, 0.5f, blackVisible).method = UITweener.Method.EaseInOut;
            TweenPosition.Begin(dayi, 0.5f, dayiVisible).method = UITweener.Method.EaseInOut;

            // The overlay collider and the bubble come on only after the 0.5 s fade-in.
            yield return new WaitForSeconds(0.5f);
            black.collider.enabled = true;
            bubble.SetActive(true);
        } else {
            bubble.SetActive(false);
            // OK takes a tap only while it is shown, so a lesson closes once.
            OK.collider.enabled = false;

            TweenPosition.Begin(dayi, 0.5f, dayiHidden).method = UITweener.Method.EaseInOut;
            TweenColor.Begin(black, 0.5f, blackHidden).method = UITweener.Method.EaseInOut;
            TweenColor.Begin(OK, 0.5f, blackHidden).method = UITweener.Method.EaseInOut;
        }

        // Setup for each lesson. Every case undoes on close what it did on open, mostly by raising
        // a panel's z to -1 while shown and setting it back to 0.
        switch (index) {
            case 0:
                // Runs on both open and close, so drainAmount stays 0 after lesson 0 until a later
                // lesson changes it.
                character.drainAmount = 0;
                character.z = 2;
                Activate(arrowTutorial, active);
            if(!active){
                GameObject.Find("PanelBL").transform.localPosition = new Vector3(0,0,0);
            }else{
                GameObject.Find("PanelBL").transform.localPosition = new Vector3(0,0,-1);
            }
                break;
            case 1: 
                Activate(jumpTutorial, active);
            if(!active){
                GameObject.Find("PanelBR").transform.localPosition = new Vector3(0,0,0);
            }else{
                GameObject.Find("PanelBR").transform.localPosition = new Vector3(0,0,-1);
            }
                break;
            case 2:
                Activate(stressTutorial, active);
                if(active){
                    // ChangeZ is relative: -100 on open and +100 on close return barOlayi to their
                    // start only if each open is followed by one close.
                    ChangeZ(-100);
                }else{
                    ChangeZ(100);
                }
                break;
            case 3:
                Activate(barTutorial, active);
                // Set on both open and close.
                character.drainAmount = 0.015f;
                if(active){
                    ChangeZ(-200);
                    uiController.EnableCoffeeButton();
                }else{
                    ChangeZ(200);
                }
                break;
            case 4:
                Activate(doubleJumpTutorial, active);

                if(active){
                    character.drainAmount = 0;
            GameObject.Find("PanelBR").transform.localPosition = new Vector3(0,0,-1);
                }else{
            GameObject.Find("PanelBR").transform.localPosition = new Vector3(0,0,0);
                    character.drainAmount = 0.015f;
                }
                break;
            case 5:
                Activate(jumpOnHeadTutorial, active);
                if(active){
                    character.drainAmount = 0;
            GameObject.Find("PanelBR").transform.localPosition = new Vector3(0,0,-1);
                }else{
            GameObject.Find("PanelBR").transform.localPosition = new Vector3(0,0,0);
                    character.drainAmount = 0.015f;
                }
                break;
            case 6:
                // Called on open and close alike.
                uiController.EnableKeyButton();
                Activate(keyTutorial, active);
                if(active){
                // A relative offset: key-button moves 1 unit toward -z while shown and back by 1
                // on close.
                GameObject.Find("key-button").transform.localPosition += new Vector3(0,0,-1);
                    character.drainAmount = 0;
                }else{
                    character.drainAmount = 0.015f;
                    GameObject.Find("key-button").transform.localPosition += new Vector3(0,0,1);
                }
                break;
            case 7:
                Activate(tripTutorial, active);
                if(!active){
                    StartCoroutine(uiController.TutorialContinue());
                }else{
                    // Turns both bottom panels off for this lesson; on close,
                    // uiController.TutorialContinue runs next.
                    GameObject.Find("PanelBL").SetActive(false);
                    GameObject.Find("PanelBR").SetActive(false);
                }
                break;
        }

        // On close, control returns and taps pass the overlay again after the 0.5 s fade-out. On
        // open, OK fades in after another 0.5 s, so it takes a tap about one second after the
        // lesson opens.
        if (!active) {
            yield return new WaitForSeconds(0.5f);
            controller.enabled = !active;
            black.collider.enabled = false;
        } else {
            yield return new WaitForSeconds(0.5f);
            // activate OK
            TweenColor.Begin(OK, 0.5f, blackVisible).method = UITweener.Method.EaseInOut;
            OK.collider.enabled = true;
        }
            
    }

    /// <summary>
    /// Sets each object in the group active or inactive.
    /// </summary>
    void Activate(GameObject[] goes, bool active) {
        foreach (GameObject go in goes) {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// Shifts the local z of each barOlayi object by amount; callers pair opposite signs.
    /// </summary>
    void ChangeZ(int amount) {
        foreach (GameObject go in barOlayi) {
            go.transform.localPosition += new Vector3(0,0,amount);
        }
    }
}
