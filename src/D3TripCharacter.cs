/*
 * Drives the runner character: each frame it forces a fixed rightward speed, chooses run or
 * airborne animations, and picks a gravity and vertical damping pair from input and vertical
 * velocity, which FixedUpdate then applies. A timer every 0.2 s raises the speed with level time
 * and checks distance missions on the GameManager. Trigger contacts lead to a coin pickup or to
 * one of several deaths, and an active aura absorbs one deadly hit instead. Each death sets
 * isDead, which stops movement, and ends in Die showing the level end; the kabak, acne and boss
 * deaths first swap the animated body for a physics ragdoll.
 */
using UnityEngine;
using System.Collections;

public class D3TripCharacter : MonoBehaviour
{
    public float horizontalSpeed;
    public float horizontalSpeedBase;
    public float jumpForce;
    public float density;

    /// <summary>
    /// Downward force per fixed step; Update replaces it with 30, 60 or 120 depending on input and
    /// vertical direction.
    /// </summary>
    private float customGravity = 65f;

    /// <summary>
    /// Half the world height of the physical collider; isGrounded casts rays this far plus 0.2.
    /// </summary>
    private float distToGround;
    public bool canJump;
    /// <summary>
    /// Fraction of vertical velocity removed each fixed step; a negative value amplifies it
    /// instead.
    /// </summary>
    private float customDrag = 0;


    private D3TripUIController uiController;
    private Animation anim;

    public Vector3 hiz;
    private UILabel saniye;



    public bool isDead;
    /// <summary>
    /// Mask for layer 11 only, the layer D3TripLandCreator puts every land set on.
    /// </summary>
    private int layerMask;
    public int meters;

    private GameManager gm;

    /// <summary>
    /// Set by any coin pickup; mission 18 can only complete while it is still false.
    /// </summary>
    private bool hasCollected;
    private GameObject aura;
    GameObject jumpSound;
    GameObject falldownSound;
    GameObject dieSound;
    bool auraActive = true;

    private float difficulty=1;

    public PhysicMaterial bounceMat;

    private WhiteScreen whiteScreen;
    void Awake()
    {
        whiteScreen = GameObject.Find("WhiteScreen").GetComponent<WhiteScreen>();
    }
    // Use this for initialization
    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        aura = transform.Find("aura").gameObject;

        if (!gm.CheckAura())
        {
            aura.SetActive(false);
            auraActive = false;
        }

        // With a magnet the child trigger sphere grows to radius 2, reaching coins from farther
        // away.
        if (gm.CheckMagnet())
            transform.FindChild("trig").gameObject.GetComponent<SphereCollider>().radius = 2f;

        rigidbody.SetDensity(density);



        // anim must be assigned before the SetRagdoll(false) call below, which enables or disables
        // it.
        anim = transform.FindChild("Goblin").GetComponent<Animation>();
        uiController = GameObject.Find("UI Controller").GetComponent<D3TripUIController>();
        anim["trip_run"].speed = 2f;

        Transform a = GameObject.Find("Fukko_Spine1").transform;

        // The landing clip plays once on layer 1 and only from the spine bone down, so it blends
        // over the run cycle rather than replacing it.
        anim["trip_land2"].AddMixingTransform(a);
        anim["trip_land2"].layer = 1;
        anim["trip_land2"].wrapMode = WrapMode.Once;

        distToGround = transform.FindChild("Physical Collider").collider.bounds.extents.y;
        canJump = true;
        layerMask = (1 << 11);

        saniye = GameObject.Find("saniye").GetComponent<UILabel>();

        // Starts in animated mode: main body dynamic, bone colliders off, bone rigidbodies
        // kinematic.
        SetRagdoll(false, Vector3.zero);

        hasCollected = false;
        InvokeRepeating("NiceUpdate", 0f, .2f);

        jumpSound = transform.Find("jumpSound").gameObject;
        falldownSound = transform.Find("falldownSound").gameObject;
        dieSound = transform.Find("dieSound").gameObject;
    }


    private void NiceUpdate()
    {
        if (isDead)
            return;
        
        // Mission 2 completes once meters reaches the mission's number; mission 18 uses the same
        // test but also needs no coin collected.
        int index = gm.FindMissionIndex(2);
        if (index != -1)
        {
            ActiveMission am = gm.GetActiveMission(index);
            if (meters >= am.number)
                gm.CompleteMission(2);
        }

        index = gm.FindMissionIndex(18);
        if (index != -1 && !hasCollected)
        {
            ActiveMission am = gm.GetActiveMission(index);
            if (meters >= am.number)
                gm.CompleteMission(18);
        }

        // Speed grows linearly with time since load: at 50 s difficulty is 1.5, so horizontalSpeed
        // is 1.5 times the base; at 200 s it triples.
        difficulty = 1 + Time.timeSinceLevelLoad / 100;
        horizontalSpeed = horizontalSpeedBase * difficulty;

    }
    void Update()
    {
        if (isDead || rigidbody.isKinematic)
            return;
        
        // At x = 41 this gives (41 - 1) * 0.75 = 30 meters, truncated to a whole number.
        meters = (int)((transform.position.x - 1) * .75f);
        saniye.text = meters + " M.";

        if (isGrounded())
        {
            anim.CrossFade("trip_run", 0.1f);
        }
        else
        {

            // On leaving the ground while running, the jump clip starts at once and the float clip
            // fades in after the other clips complete.
            if (anim.IsPlaying("trip_run"))
            {
                anim.PlayQueued("trip_jump", QueueMode.PlayNow);

            }

            anim.CrossFadeQueued("trip_float", 0.3f, QueueMode.CompleteOthers);
        }

        // Recomputed every frame, so canJump becomes true again on landing after Jump cleared it.
        canJump = (isGrounded() &&
            !(Input.GetMouseButtonDown(0) && Input.GetButton("Jump")));

        // Holding input while rising gives gravity 60 with no damping, and while falling gravity
        // 30 with light damping for a slow descent; within 0.1 of zero vertical speed the previous
        // values stay.
        if (Input.GetMouseButton(0) || Input.GetButton("Jump"))
        {
            if (rigidbody.velocity.y > .1f)
            {
                customDrag = 0;
                customGravity = 60;
            }
            else if (rigidbody.velocity.y < -.1f)
            {
                customDrag = .01f;
                customGravity = 30;
            }
        }
        else if (rigidbody.velocity.y < -.1f)
        {
            // Released while falling: each fixed step multiplies downward speed by 1.1 under
            // gravity 120.
            customDrag = -.1f;
            customGravity = 120;
        }
        else
        {
            customDrag = .05f;
            customGravity = 120;
        }

        // pos is (1, vy / horizontalSpeed, 0), so the result is (horizontalSpeed, vy, 0): with
        // speed 10 and vy -4, velocity becomes (10, -4, 0). horizontalSpeed must be nonzero.
        Vector3 pos = Vector3.right;
        pos.y = rigidbody.velocity.y / horizontalSpeed;
        rigidbody.velocity = pos * horizontalSpeed;

    }

    void FixedUpdate()
    {
        if (isDead | rigidbody.isKinematic)
            return;

        Vector3 vel = rigidbody.velocity;

        vel.y *= 1 - customDrag;
        rigidbody.velocity = vel;

        // customGravity scaled by the fixed timestep is pushed downward each step.
        rigidbody.AddForce(-Vector3.up * customGravity * Time.fixedDeltaTime);

        hiz = rigidbody.velocity;
    }


    void OnTriggerEnter(Collider other)
    {
        // Any other tag is ignored.
        string otherTag = other.gameObject.tag;
        if (otherTag == "hell")
            dieFromHell();
        else if (otherTag == "tripAcne")
            StartCoroutine(dieFromAcne(other.gameObject));
        else if (otherTag == "tripKabak")
            StartCoroutine(dieFromKabak(other.gameObject));
        else if (otherTag == "coin")
            coin(other.gameObject);
        else if (otherTag == "tripBoss")
            dieFromBoss(other.gameObject);
    }

    public void dieFromHell()
    {
        if (!isDead)
        {
            falldownSound.audio.Play();
            isDead = true;
            Die();
        }
    }

    public void Die()
    {
        isDead = true;
        StartCoroutine(uiController.ShowLevelEnd());
    }

    /// <summary>
    /// Unless the aura absorbs the hit, the body freezes, the kabak turns over 0.2 s to face the
    /// character, the screen flashes white for 0.1 s and the ragdoll is thrown away from the kabak
    /// with impulse 40. The kabak's own tweener is paused meanwhile and restored after 1.5 s, just
    /// before Die.
    /// </summary>
    IEnumerator dieFromKabak(GameObject o)
    {
        if (!isDead)
        {
            if (auraActive)
            {
                StartCoroutine(DisableAura());
                yield break;
            }

            isDead = true;
            Vector3 dieDirection = transform.position - o.transform.position;
            dieSound.audio.Play();
            UITweener firstAction = o.GetComponent<UITweener>();
            firstAction.enabled = false;

            rigidbody.isKinematic = true;
            TweenRotation.Begin(o, .2f, Quaternion.LookRotation(dieDirection));
            yield return new WaitForSeconds(.2f);
            whiteScreen.EnableWhite(0f);

            yield return new WaitForSeconds(.1f);
            whiteScreen.DisableWhite(0f);

            SetRagdoll(true, dieDirection.normalized * 40);
            // Mission 15 counts these deaths through ChangeTemp and completes once the returned
            // count reaches its number.
            int ind = gm.FindMissionIndex(15);

            if (ind != -1)
            {
                ActiveMission am = gm.GetActiveMission(ind);
                int temp = gm.ChangeTemp(ind, 1);
                if (temp >= am.number)
                {
                    gm.CompleteMission(15);
                }
            }
            yield return new WaitForSeconds(1.5f);
            TweenRotation.Begin(o, .5f, Quaternion.Euler(0, 180, 0));
            firstAction.enabled = true;
            Die();
        }
    }

    /// <summary>
    /// auraActive clears at once, so the next deadly hit kills even while the aura is still
    /// shrinking over 0.5 s.
    /// </summary>
    IEnumerator DisableAura()
    {
        gm.AuraUsed();
        auraActive = false;
        TweenScale.Begin(aura, 0.5f, Vector3.zero);
        yield return new WaitForSeconds(.5f);
        aura.SetActive(false);
    }

    IEnumerator dieFromAcne(GameObject gnome)
    {
        if (!isDead)
        {
            if (auraActive)
            {
                StartCoroutine(DisableAura());
                yield break;
            }

            isDead = true;
            dieSound.audio.Play();

            anim.enabled = false;

            rigidbody.isKinematic = true;

            whiteScreen.EnableWhite(0f);

            yield return new WaitForSeconds(.1f);
            whiteScreen.DisableWhite(0f);

            yield return new WaitForSeconds(.2f);

            // The acne death throws the ragdoll with a fixed impulse (25, 50, 0) regardless of
            // where the hit came from; mission 14 counts these deaths.
            SetRagdoll(true, new Vector3(25, 50, 0));


            int ind = gm.FindMissionIndex(14);

            if (ind != -1)
            {
                ActiveMission am = gm.GetActiveMission(ind);
                int temp = gm.ChangeTemp(ind, 1);

                if (temp >= am.number)
                {
                    gm.CompleteMission(14);
                }
            }

            yield return new WaitForSeconds(1.5f);

            Die();
        }
    }

    void dieFromBoss(GameObject boss)
    {
        if (!isDead)
        {
            if (auraActive)
            {
                StartCoroutine(DisableAura());
                return;
            }

            // The boss death has no delay or impulse: ragdoll, mission 20 counter and Die happen
            // in one call.
            SetRagdoll(true, Vector3.zero);
            dieSound.audio.Play();

            int ind = gm.FindMissionIndex(20);

            isDead = true;
            if (ind != -1)
            {
                ActiveMission am = gm.GetActiveMission(ind);
                int temp = gm.ChangeTemp(ind, 1);
                if (temp >= am.number)
                {
                    gm.CompleteMission(20);
                }
            }
            Die();
        }
    }

    void coin(GameObject coin)
    {
        hasCollected = true;
        uiController.mantarEaten();
        // Disabling the collider first keeps the coin from triggering again while it flies to the
        // character and shrinks to nothing over 0.2 s.
        coin.GetComponent<Collider>().enabled = false;
        coin.GetComponent<AudioSource>().Play();

        TweenPosition.Begin(coin, .2f, transform.position);
        TweenScale.Begin(coin, .2f, Vector3.zero);
    }

    public void Jump()
    {
        Vector3 vel = rigidbody.velocity;
        // Replaces vertical speed with jumpForce whatever the current fall speed.
        vel.y = jumpForce;
        rigidbody.velocity = vel;
        canJump = false;
        jumpSound.audio.Play();
    }

    public void SetRagdoll(bool active, Vector3 force)
    {

        // Active hands motion to the bone rigidbodies and colliders and freezes the main body;
        // inactive does the reverse. Both modes give bone colliders bounceMat and freeze bone
        // movement along z.
        anim.enabled = !active;
        gameObject.rigidbody.isKinematic = active;
        GameObject.Find("Physical Collider").collider.enabled = !active;

        Collider[] cols = GameObject.Find("Fukko_Hip_Control").GetComponentsInChildren<Collider>();

        foreach (Collider c in cols)
        {
            c.enabled = active;
            c.material = bounceMat;
        }

        Rigidbody[] rs = GameObject.Find("Fukko_Hip_Control").GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody r in rs)
        {
            r.isKinematic = !active;
            r.constraints = RigidbodyConstraints.FreezePositionZ;
        }

        if (active)
            transform.Find("Goblin/Fukko_Root_Control/Fukko_Up_Body_Control/Fukko_Hip_Control/Fukko_RootBone").rigidbody.AddForce(force, ForceMode.Impulse);
    }

    public bool isGrounded()
    {
        // Rays half a unit left and right of centre, so the character stays grounded while either
        // edge is over land, such as at the lip of a gap.
        return Physics.Raycast(transform.position + Vector3.right * .5f, -Vector3.up, distToGround + 0.2f, layerMask) ||
            Physics.Raycast(transform.position + Vector3.left * .5f, -Vector3.up, distToGround + 0.2f, layerMask);
    }
}
