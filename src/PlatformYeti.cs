/*
 * Drives a patrolling enemy that walks back and forth, runs toward the character when it enters a
 * sphere ahead, and attacks when the character is directly in front. Start caches scene objects
 * and schedules NiceUpdate every 0.2 seconds. NiceUpdate applies velocity from the walking,
 * running and attacking flags, then calls obstacleCast, which resets those flags and reverses
 * direction at edges or walls. Update only turns the body model toward direction. Being stomped or
 * hit sets isDead, which stops movement, switches to ragdoll through SetRagdoll and counts toward
 * mission 7.
 */
using UnityEngine;
using System.Collections;

public class PlatformYeti : MonoBehaviour {

	/// <summary>
	/// charNear, charSeen and charDisappeared each set these flags so that at most one of walking,
	/// running and attacking is true.
	/// </summary>
	private bool isWalking = true;
	private bool alarmed;
	private bool isRunning;
	public bool attacking;
	private bool charDead;
	/// <summary>
	/// Only x is ever changed, to +1 or -1, either by multiplying by -1 or by setting its sign, so
	/// y and z stay 0.
	/// </summary>
	public Vector3 direction = Vector3.right;
	public float walkSpeed;
	public float runSpeed;
	private GameObject yetiBody;
	private PlatformCharacter character;
	private bool isDead;
	private int charLayer;
	private int ignoreDirectionLayer;
	private GameManager gm;
	public int mushroomCount;
	public GameObject mushroom;

	private GameObject deathSound;
	private GameObject seeSound;
	private GameObject attackSound;

	// Use this for initialization
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		yetiBody=transform.FindChild("Yeti_body").gameObject;
		yetiBody.animation["yeti_walk"].speed = 0.7f;
		yetiBody.animation["yeti_tokat"].speed = 1.5f;
		// Mask selecting only layer 12, used by the character detection casts.
		charLayer = 1 << 12;
		// Mask of every layer except 2, 12, 13 and 15, so the edge and wall probes ignore those
		// layers, including the one in charLayer.
		ignoreDirectionLayer = ~(1 << 2 | 1 << 12 | 1 << 13 | 1 << 15);
		// Must run after gm is found, because SetRagdoll calls gm.FindMissionIndex. With false it
		// leaves animation on, makes limb rigidbodies kinematic and disables limb colliders.
		SetRagdoll(false, Vector3.zero);
		// AI logic runs five times a second rather than every frame, and the first call is
		// immediate.
		InvokeRepeating("NiceUpdate", 0f, .2f);

		attackSound = transform.Find("attackSound").gameObject;
		deathSound = transform.Find("deathSound").gameObject;
		seeSound = transform.Find("seeSound").gameObject;
	}
	
	void NiceUpdate () {
		if(isDead) return;
		
		// Velocity is reapplied only while neither the attack nor the alarm clip plays, so those
		// clips aren't cut off. Running takes priority over walking.
		if(isRunning && !yetiBody.animation.IsPlaying("yeti_attack") && !yetiBody.animation.IsPlaying("yeti_alarm")) {
			if(!yetiBody.animation.IsPlaying("yeti_run")) yetiBody.animation.CrossFade("yeti_run");
			rigidbody.velocity = direction * runSpeed;
		} else if(isWalking && !yetiBody.animation.IsPlaying("yeti_attack") && !yetiBody.animation.IsPlaying("yeti_alarm")) {
			// CompleteOthers makes the walk loop start only after any other playing clip finishes.
			if(!yetiBody.animation.IsPlaying("yeti_walk")) yetiBody.animation.CrossFadeQueued("yeti_walk", 0f, QueueMode.CompleteOthers);
			rigidbody.velocity = direction * walkSpeed;
		}

		obstacleCast();


		// Gravity acts only while the downward ray finds nothing within 1.25 units.
		if (isGrounded ()) {
			rigidbody.useGravity = false;
		} else {
			rigidbody.useGravity = true;
		}
	}

	// Update is called once per frame
	void Update () {
		// Each frame the rotation moves 5×deltaTime of the remaining angle, about 8% at 60 fps, so
		// a direction flip turns smoothly.
		yetiBody.transform.rotation = Quaternion.Lerp(yetiBody.transform.rotation, Quaternion.LookRotation(direction), 5 * Time.deltaTime);


	}

	void obstacleCast() {
		// Checks run in priority order: a character within 1.5 units straight ahead triggers the
		// attack, otherwise one inside a 5-unit sphere centred 3 units ahead triggers the chase,
		// otherwise walking resumes. After CharDied every tick falls through to charDisappeared.
		if(Physics.Raycast(transform.position, direction, 1.5f, charLayer) && !charDead) {
			charNear();
		} else if(Physics.CheckSphere(transform.position + direction * 3f, 5.0f, charLayer) && !charDead) {
			charSeen();
		} else {
			charDisappeared();
		}

		Debug.DrawLine(transform.position + Vector3.up * .5f, transform.position + Vector3.up * .5f + (Vector3.down + direction) * 1.4f, Color.red);
		Debug.DrawLine(transform.position + Vector3.up * .5f, transform.position + Vector3.up * .5f + direction * 1f, Color.green);

		// Direction reverses when any probe from half a unit up fires: no ground within 3 units
		// along the down-forward diagonal, something within 1 unit ahead, or something within 1.75
		// units on that diagonal. For direction (1,0,0) the diagonal is (1,-1,0).
		if(!Physics.Raycast(transform.position + Vector3.up * .5f, Vector3.down + direction, 3f, ignoreDirectionLayer)
						|| Physics.Raycast(transform.position + Vector3.up * .5f, direction, 1f, ignoreDirectionLayer) 
						|| Physics.Raycast(transform.position + Vector3.up * .5f, direction + Vector3.down, 1f + .75f, ignoreDirectionLayer)) direction *= -1;

	}

	void OnDrawGizmosSelected () {
	}

	void charNear() {
		if(!character.isDead) {
			alarmed = false;
			isRunning = false;
			isWalking = false;
			attacking = true;
			rigidbody.velocity = Vector3.zero;
			
			// This runs on every tick the character stays in range. The sound starts only on a
			// tick where the clip is enabled with its time still 0.
			yetiBody.animation.CrossFade("yeti_tokat");
			if(yetiBody.animation["yeti_tokat"].enabled && yetiBody.animation["yeti_tokat"].time == 0f) attackSound.audio.PlayDelayed(0.1f);
		}
	}

	void charSeen() {
		if(!alarmed) {
			// With the character at x=3 and the enemy at x=7, direction.x becomes -1. Since
			// alarmed stays true, turning and the see sound happen once until charNear or
			// charDisappeared clears it.
			direction.x = Mathf.Sign(character.transform.position.x-transform.position.x);
			alarmed = true;
			isWalking = false;
			attacking = false;
			isRunning = true;
			seeSound.audio.Play();
		}
	}

	/// <summary>
	/// Once set, obstacleCast stops detecting the character. Nothing in this class clears it.
	/// </summary>
	public void CharDied() {
		charDead = true;
	}
	
	void charDisappeared() {
		yetiBody.animation.CrossFade("yeti_walk");
		alarmed = false;
		isRunning = false;
		attacking = false;
		isWalking = true;
	}
	
	public bool isGrounded() {
		Debug.DrawRay(transform.position, Vector3.up * 1.15f, Color.red);
		return Physics.Raycast (transform.position, -Vector3.up, 1.25f);
	}

	public void SetRagdoll(bool active, Vector3 force) {

		// With active true, animation and the main rigidbody's simulation stop, the Yeti_Physic
		// collider turns off, and limb colliders (except those tagged platformYeti) and limb
		// rigidbodies take over.
		yetiBody.animation.enabled = !active;
		rigidbody.isKinematic = active;
		transform.FindChild("Yeti_Physic").collider.enabled = !active;

		Collider[] cols = transform.FindChild("Yeti_body").GetComponentsInChildren<Collider>();

		foreach(Collider col in cols) {


			if(col.gameObject.tag != "platformYeti") col.enabled = active;
		}
		Rigidbody[] rigids = transform.FindChild("Yeti_body").GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in rigids) {

			r.isKinematic = !active;
			r.constraints = RigidbodyConstraints.FreezePositionZ;
		}

		if(active) {
			// die passes 50 units of impulse directed away from the hitting object, and
			// dieFromChar passes zero.
			transform.FindChild("Yeti_body/Bip02").rigidbody.AddForce(force, ForceMode.Impulse);

		}


		// The limbs are settled and faded only when no active mission with id 21 is found, since
		// FindMissionIndex then returns -1.
		int missionIndex = gm.FindMissionIndex(21);
		if(active && missionIndex == -1) StartCoroutine(RemoveRagdoll());

	}

	/// <summary>
	/// Three seconds after ragdolling, high drag slows the limbs and all body colliders are
	/// disabled. After one more second, Plane10 fades to transparent white over one second.
	/// </summary>
	IEnumerator RemoveRagdoll() {
		yield return new WaitForSeconds(3f);

		Rigidbody[] rigids = transform.FindChild("Yeti_body").GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in rigids) {
			r.drag = 35;
		}

		Collider[] cols = transform.FindChild("Yeti_body").GetComponentsInChildren<Collider>();
		foreach(Collider c in cols) {

			c.enabled = false;
		}

		yield return new WaitForSeconds(1f);

		TweenColor.Begin(transform.Find("Yeti_body/Plane10").gameObject, 1.0f, new Color(1, 1, 1, 0));

		yield return new WaitForSeconds(1.5f);
	}

	void die(GameObject go) {
		if(!isDead) {
			go.GetComponent<PlatformAss>().EnemyDown(this.gameObject);
			isDead = true;
			// forceDir points toward go, so the multiplier of -50 pushes the body away from it.
			Vector3 forceDir = (go.transform.position - transform.position).normalized;
			SetRagdoll(true, forceDir * -50);
			
			int missionIndex = gm.FindMissionIndex(7);
			if(missionIndex != -1) {
				ActiveMission mission = gm.GetActiveMission(missionIndex);
				// The kill is counted through ChangeTemp, and the mission completes once the
				// returned value reaches mission.number.
				int tempValue = gm.ChangeTemp(missionIndex, 1);
				if(tempValue >= mission.number) gm.CompleteMission(7);
			}
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			// Only a collision with relative vertical velocity below -5 kills. The isDead guard in
			// dieFromChar keeps repeated contacts from counting twice.
			if(contact.otherCollider.gameObject.tag == "char") {
				if(collision.relativeVelocity.y < -5f) dieFromChar(contact.otherCollider.gameObject);
			}
		}
	}

	void dieFromChar(GameObject go) {
		if(!isDead) {
			deathSound.audio.Play();
			isDead = true;
			attacking = false;
			character.JumpFromEnemy();
			// InstantiateMushroom checks isDead, which was set just above, so the spawn always
			// happens.
			StartCoroutine(InstantiateMushroom());
			SetRagdoll(true, Vector3.zero);
			
			int missionIndex = gm.FindMissionIndex(7);
			if(missionIndex != -1) {
				ActiveMission mission = gm.GetActiveMission(missionIndex);
				int tempValue = gm.ChangeTemp(missionIndex, 1);
				if(tempValue >= mission.number) gm.CompleteMission(7);
			}
		}
	}

	IEnumerator InstantiateMushroom() {
		if(isDead) {
			GameObject[] coins = new GameObject[mushroomCount];
			for(int i = 0; i < mushroomCount; i++) {
				// Int arguments to Random.Range exclude the maximum, so the sideways force is -4
				// to 3. A mushroomCount of 0 spawns nothing.
				coins[i] = Instantiate(mushroom, transform.position, Quaternion.identity) as GameObject;
				coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4, 4), 5f, 0f));
			}
			
			yield return new WaitForSeconds(.3f);
		}
	}
}
