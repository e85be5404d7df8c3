/*
 * Drives a melee gnome enemy that patrols back and forth, stops to attack when the player
 * character is near, and falls into a ragdoll when it is killed. Start caches the GameManager, the
 * character and the body, then runs NiceUpdate every 0.2 seconds, and Update turns the body toward
 * the current direction. The gnome dies in one of two ways: an "ass"-tagged trigger calls die, or
 * a hard collision with the character calls dieFromChar. Both set isDead, which stops further
 * processing. Both also switch to the ragdoll and add to mission 4's counter.
 */
using UnityEngine;
using System.Collections;

public class PlatformGnomeMelee : MonoBehaviour {
	public bool isTut;
	public Vector3 direction = Vector3.right;
	public float walkSpeed;
	public bool attacking;
	bool charDead;
	bool isDead;
	GameObject gnomeBody;
	PlatformCharacter character;
	bool isWalking = true;
	int charLayer;
	int ignoreDirectionLayer;
	GameManager gm;
    public int mushroomCount;
    public GameObject mushroom;
	public AudioClip attackSound;
	public AudioClip dieSound;
	
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		gnomeBody = transform.FindChild("gnome_body").gameObject;
		
		gnomeBody.animation["gnome_melee_walk"].speed = 0.8f;
		gnomeBody.animation["gnome_melee_attack"].speed = 2f;
		
		
		// Layer mask containing only layer 12, used by the capsule check that detects the
		// character.
		charLayer = 1 << 12;
		// Mask of every layer except 2, 12, 13 and 15, so the turn-around raycasts ignore the
		// character and those layers.
		ignoreDirectionLayer = ~((1 << 2) | (1 << 12) | (1 << 13) | (1 << 15));
		
		SetRagdoll(false, Vector3.zero);
		// The AI ticks five times a second instead of every frame, so velocity and animation
		// changes happen in 0.2 second steps.
		InvokeRepeating("NiceUpdate", 0f, 0.2f);
	}
	
	void NiceUpdate () {
		if(!isDead && !charDead) {
			// Velocity is driven only while patrolling outside a tutorial and while neither the
			// attack nor the jump animation plays; otherwise the rigidbody keeps its last
			// velocity.
			if(!isTut && isWalking && !gnomeBody.animation.IsPlaying("gnome_melee_attack") &&
				!gnomeBody.animation.IsPlaying("gnome_mele_jump")) {
				if(!gnomeBody.animation.IsPlaying("gnome_melee_walk"))
					gnomeBody.animation.CrossFadeQueued("gnome_melee_walk", Time.deltaTime);
				rigidbody.velocity = direction * walkSpeed;
			}
			
			obstacleCast();	
			
			// Gravity is on only while the 0.7-unit ray below the pivot hits nothing, so a
			// grounded gnome keeps exactly the velocity set above.
			if(isGrounded()) {
				rigidbody.useGravity = false;	
			} else {
				rigidbody.useGravity = true;
			}
		}
	}
	
	void Update () {
		// The body turns gradually: each frame it moves 5 × deltaTime of the way toward the facing
		// direction, about 8% at 60 fps.
		if(!isDead && !charDead) 
			gnomeBody.transform.rotation = Quaternion.Lerp(gnomeBody.transform.rotation, Quaternion.LookRotation(direction), 5f * Time.deltaTime);
	}
	
	void obstacleCast () {
		// The capsule is 5.5 units tall with radius 1, so it detects the character only when it is
		// about a unit away sideways, even if it is well above.
		if(Physics.CheckCapsule(transform.position, transform.position + Vector3.up * 5.5f, 1f, charLayer) && !charDead) {
			charNear();	
		} else if(!charDead) {
			charDisappeared();	
		}
		
		Debug.DrawLine(transform.position + Vector3.up * 0.5f, transform.position + Vector3.up * 0.5f + (Vector3.down + direction) * 0.75f, Color.red);
		Debug.DrawLine(transform.position + Vector3.up * 0.5f, transform.position + Vector3.up * 0.5f + direction * 1f, Color.green);
		
		// Direction flips when there is no ground within 2.5 units diagonally down-forward (a
		// ledge), or when something lies within 1 unit straight ahead or diagonally ahead-down.
		if(!Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down + direction, 2.5f, ignoreDirectionLayer) ||
		   Physics.Raycast(transform.position + Vector3.up * 0.5f, direction, 1f, ignoreDirectionLayer) ||
			Physics.Raycast(transform.position + Vector3.up * 0.5f, direction + Vector3.down, 1f, ignoreDirectionLayer))
			direction *= -1;
	}
	
	void charNear () {
		if(!character.isDead) {
			rigidbody.velocity = Vector3.zero;
			// Only x is changed, so the gnome faces the character, for example -1 when the
			// character stands at a smaller x.
			direction.x = Mathf.Sign(character.transform.position.x - transform.position.x);
			isWalking = false;
			attacking = true;
			gnomeBody.animation.CrossFade("gnome_melee_attack");
			if(!audio.isPlaying)
				StartCoroutine(PlayAttackSound());
		} else {
			CharDied();
		}
	}
	
	IEnumerator PlayAttackSound () {
		// The attack clip is re-queued every 2 seconds while the attack lasts and the source is
		// silent; charDisappeared's Stop and attacking=false end the loop.
		while(attacking && !audio.isPlaying) {
			audio.loop = false;
			audio.clip = attackSound;
			audio.PlayDelayed(0.3f);
			yield return new WaitForSeconds(2f);
		}
	}
	
	/// <summary>
	/// Once charDead is set, NiceUpdate and Update do nothing for the rest of this gnome's life.
	/// </summary>
	public void CharDied () {
		charDead = true;
		attacking = false;
		gnomeBody.animation.CrossFadeQueued("gnome_mele_jump", Time.deltaTime);	
	}
	
	void charDisappeared () {
		if(!isTut)
			gnomeBody.animation.CrossFadeQueued("gnome_melee_walk", Time.deltaTime);
		attacking = false;
		isWalking = true;
		audio.Stop();
	}
	
	public bool isGrounded () {
		return Physics.Raycast(transform.position, -Vector3.up, 0.7f);	
	}
	
	public void SetRagdoll (bool active, Vector3 force) {
		gnomeBody.animation.enabled = !active;
		rigidbody.isKinematic = active;
		transform.FindChild("Capsule").collider.enabled = !active;
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		foreach(Collider c in cols) {
			// Colliders tagged platformGnome belong to the living pose and the rest belong to the
			// ragdoll, so each set is switched opposite to the other.
			if(c.gameObject.tag == "platformGnome") {
				c.enabled = !active;	
			} else {
				c.enabled = active;	
			}
		}
		
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in rigids) {
			r.isKinematic = !active;		
			// Locks every limb's z position, even outside ragdoll mode.
			r.constraints = RigidbodyConstraints.FreezePositionZ;
		}
		
		// The impulse goes to the root bone only, and the limbs follow through their joints.
		if(active)
			transform.FindChild("gnome_body/Root_Gizmo/Circle04/Circle01/gnome_root").rigidbody.AddForce(force, ForceMode.Impulse);
		
		int index = gm.FindMissionIndex(21);
		
		// If mission 21 is active, the body is left in the scene instead of being faded out and
		// destroyed.
		if(active && index == -1)
			StartCoroutine(RemoveRagdoll());
	}
	
	/// <summary>
	/// Cleanup timeline: after 3 s the high drag settles the limbs, after 0.2 s more the colliders
	/// are switched off, after 1 s the mesh fades to transparent over 1 s, and after 1.5 s the
	/// object is destroyed, about 5.7 s in all.
	/// </summary>
	IEnumerator RemoveRagdoll () {
		yield return new WaitForSeconds(3f);
		
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in rigids)
			r.drag = 35;
		yield return new WaitForSeconds(0.2f);
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		
		foreach(Collider c in cols) {
			c.enabled = false;	
		}
		yield return new WaitForSeconds(1f);
		TweenColor.Begin(transform.Find("gnome_body/Plane05").gameObject, 1f, new Color(1f, 1f, 1f, 0f));
		yield return new WaitForSeconds(1.5f);
		Destroy(gameObject);
	}
	
	void OnTriggerEnter (Collider col) {
		string tag = col.gameObject.tag;
		if(tag == "ass") {
			die(col.transform.root.gameObject);
		}  
	}
	
	void OnCollisionEnter (Collision collision) {
		foreach (ContactPoint contact in collision.contacts) {
			if(contact.otherCollider.gameObject.tag == "char") {
				// Only collisions with a relative vertical velocity below -5 count: -6 kills the
				// gnome, -4 does not.
				if(collision.relativeVelocity.y < -5) {
					dieFromChar(contact.otherCollider.gameObject);					
				}
			}
		}		
	}
	
	void dieFromChar (GameObject go) {
		// Several contacts can report the same collision; the isDead guard makes the death logic
		// run only once.
		if(!isDead) {
			StopCoroutine("PlayAttackSound");
			audio.loop = false;
			audio.clip = dieSound;
			audio.Play();
			isDead = true;
			attacking = false;
			character.JumpFromEnemy();
			StartCoroutine(InstantiateMushroom());
            SetRagdoll(true, Vector3.zero);
			
			int missionIndex = gm.FindMissionIndex(4);
			
			PlayBlood();
			
			if (missionIndex != -1) {
				ActiveMission mission = gm.GetActiveMission(missionIndex);
				int tempValue = gm.ChangeTemp(missionIndex, 1);
				if(tempValue >= mission.number) {
					gm.CompleteMission(4);
				}
			}
		}
	}
	
	IEnumerator InstantiateMushroom () {
        if(isDead) {
            GameObject[] coins = new GameObject[mushroomCount];
            // Each mushroom is spawned 0.1 s after the previous one, with a sideways force from
            // the integer range -4 to 3 and an upward force of 5.
            for (int i = 0; i < mushroomCount; i++) {
                coins[i] = Instantiate(mushroom, transform.position, Quaternion.identity) as GameObject;
                coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4, 4), 5, 0));
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
	
	void PlayBlood () {
	}
	
	void die (GameObject go) {
		if(!isDead) {
			go.GetComponent<PlatformAss>().EnemyDown(gameObject);
			isDead = true;
			
			// The impulse points from go back toward the gnome: if go sits at +x, the force is
			// (-50, 0, 0).
			Vector3 forceDir = (go.transform.position - transform.position).normalized;
			SetRagdoll(true, forceDir * -50);
			int missionIndex = gm.FindMissionIndex(4);
			if(missionIndex != -1) {
				ActiveMission mission = gm.GetActiveMission(missionIndex);
				int tempValue = gm.ChangeTemp(missionIndex, 1);
				if(tempValue >= mission.number) {
					gm.CompleteMission(4);
				}
			}
		}
	}
}
