/*
 * Drives a ranged gnome enemy that patrols and throws axes at the player character when it comes
 * into a sphere in front of it. Start caches the GameManager, the character and the body, then
 * runs NiceUpdate every 0.2 seconds. NiceUpdate sets the walking velocity, runs obstacleCast and
 * switches gravity. obstacleCast detects the character and starts the charSeen throw coroutine,
 * and it also turns the gnome around at ledges and walls. Deaths come from an "ass"-tagged trigger
 * or from a hard collision with the character. Either one turns on the ragdoll and adds to the
 * counters of missions 4 and 5.
 */
using UnityEngine;
using System.Collections;

public class PlatformGnomeRanged : MonoBehaviour {
	public Vector3 direction = Vector3.right;
	public float walkSpeed;
	public GameObject axe;
	public bool attacking;
	GameObject gnomeBody;
	PlatformCharacter character;
	bool isDead;
	bool isWalking = true;
	int charLayer;
	int ignoreDirectionLayer;
	GameManager gm;
    public int mushroomCount;
    public GameObject mushroom;
	public AudioClip throwSound;
	public AudioClip deathSound;
	
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		gnomeBody = transform.FindChild("gnome_body").gameObject;
		
		charLayer = 1 << 12;
		ignoreDirectionLayer = ~((1 << 2) | (1 << 12) | (1 << 13) | (1 << 15));
		
		SetRagdoll(false, Vector3.zero);
		// Movement and sensing run five times a second instead of every frame.
		InvokeRepeating("NiceUpdate", 0f, 0.2f);
	}
	
	void NiceUpdate () {
		if(!isDead) {
			// While the throw animation plays, walking velocity is not applied, so the zero
			// velocity set in charSeen holds.
			if(isWalking && !gnomeBody.animation.IsPlaying("gnome_ranged_attack")) {
				if(!gnomeBody.animation.IsPlaying("gnome_ranged_walk"))
					gnomeBody.animation.CrossFadeQueued("gnome_ranged_walk", 0f);
				rigidbody.velocity = direction * walkSpeed;
			}
			
			obstacleCast();	
			
			if(isGrounded()) {
				rigidbody.useGravity = false;	
			} else {
				rigidbody.useGravity = true;
			}
		}
	}
	
	void Update () {
  		// This runs even after death: the body keeps turning toward the facing direction.
  		gnomeBody.transform.rotation = Quaternion.Lerp(gnomeBody.transform.rotation, Quaternion.LookRotation(direction), 5f * Time.deltaTime);   
	}
	
	void obstacleCast () {
		// The sphere is centred 5 units ahead with radius 5, so a gnome at x=0 facing right
		// detects the character anywhere from x=0 to x=10.
		if(Physics.CheckSphere(transform.position + direction * 5, 5, charLayer) && !character.isDead) {
			StartCoroutine(charSeen());
		} else {
			charDisappeared();	
		}
		
		// Direction flips at a ledge (no ground within 2.5 units diagonally down-forward), or when
		// something is within 1 unit straight ahead or diagonally ahead-down.
		if(!Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down + direction, 2.5f, ignoreDirectionLayer) ||
		   Physics.Raycast(transform.position + Vector3.up * 0.5f, direction, 1f, ignoreDirectionLayer) ||
			Physics.Raycast(transform.position + Vector3.up * 0.5f, direction + Vector3.down, 1f, ignoreDirectionLayer))
			direction *= -1;
	}
	
	IEnumerator charSeen () {
		// obstacleCast starts this coroutine on every tick while the character is in range; the
		// attacking flag makes the extra starts return at once.
		if(!attacking) {
			attacking = true;
			direction.x = Mathf.Sign(character.transform.position.x - transform.position.x);
			isWalking = false;
			rigidbody.velocity = Vector3.zero;
			gnomeBody.animation.CrossFade("gnome_ranged_attack");
			
			
			// Physical throw
			Transform rightHand = transform.FindChild("gnome_body/Root_Gizmo/Circle04/Circle01/gnome_root/gnome_Spine_1/gnome_spine_2/gnome_upper_arm_R/gnome_lower_arm_R/gnome_hand_R");
			// The axe is made kinematic and attached to the hand, so it follows the throw
			// animation for half a second before it is released.
			GameObject ax = Instantiate(axe, rightHand.position, Quaternion.Euler(0, 90, -90)) as GameObject;
			ax.rigidbody.isKinematic = true;
			ax.transform.parent = rightHand;
			yield return new WaitForSeconds(0.5f);
            audio.clip = throwSound;
            audio.Play();
			// The axe may already have been destroyed during the wait, so it is released only if
			// it still exists.
			if(ax != null) {
				ax.rigidbody.isKinematic = false;
				ax.transform.parent = null;
				ax.transform.rotation = Quaternion.Euler(0, 90, -90);
				// The angular velocity limit is raised so the 500 torque below can spin the axe
				// without being clamped.
				ax.rigidbody.maxAngularVelocity = 5000; // Fast spinning
				ax.rigidbody.AddForce(direction * 10, ForceMode.Impulse); // Fly forward
				ax.rigidbody.AddTorque(new Vector3(0, 0, 1) * 500);
			}
			yield return new WaitForSeconds(1f);
			// Each throw takes 1.5 s in all, so a character who stays in range is attacked at most
			// once per cycle.
			attacking = false;
		}
	}
	
	void charDisappeared () {
		gnomeBody.animation.CrossFadeQueued("gnome_ranged_walk", 0f);
		isWalking = true;
	}
	
	public bool isGrounded () {
		return Physics.Raycast(transform.position, -Vector3.up, 0.85f);	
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
				if(collision.relativeVelocity.y < -5) {
					dieFromChar(contact.otherCollider.gameObject);						
				}
			}
		}		
	}
	
	/// <summary>
	/// The isDead guard keeps several contacts of one collision from running the death logic twice.
	/// </summary>
	void dieFromChar (GameObject go) {
		if(!isDead) {
			isDead = true;
			character.JumpFromEnemy();
			SetRagdoll(true, Vector3.zero);
			
			int missionIndex = gm.FindMissionIndex(4);
			
			audio.clip = deathSound;
            audio.Play();
			PlayBlood();
			StartCoroutine(InstantiateMushroom());
			
			if (missionIndex != -1) {
				ActiveMission mission = gm.GetActiveMission(missionIndex);
				int tempValue = gm.ChangeTemp(missionIndex, 1);
				if(tempValue >= mission.number) {
					gm.CompleteMission(4);
				}
			}
			
			// The same kill also counts toward mission 5, which is checked separately from mission
			// 4.
			missionIndex = gm.FindMissionIndex(5);
			if (missionIndex != -1) {
				ActiveMission mission = gm.GetActiveMission(missionIndex);
				int tempValue = gm.ChangeTemp(missionIndex, 1);
				if(tempValue >= mission.number) {
					gm.CompleteMission(5);
				}
			}
		}
	}
	
	IEnumerator InstantiateMushroom () {
        if(isDead) {
            GameObject[] coins = new GameObject[mushroomCount];
            // All mushrooms spawn in the same frame, each with a sideways force from the integer
            // range -4 to 3 and an upward force of 5.
            for (int i = 0; i < mushroomCount; i++) {
                coins[i] = Instantiate(mushroom, transform.position, Quaternion.identity) as GameObject;
                coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4, 4), 5, 0));
            }
            yield return new WaitForSeconds(0.3f);
        }
    }
	
	void PlayBlood () {
	}
	
	void die (GameObject go) {
		if(!isDead) {
			go.GetComponent<PlatformAss>().EnemyDown(gameObject);
			isDead = true;
			
			// The impulse points away from go: if go sits at +x, the force is (-50, 0, 0).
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
			missionIndex = gm.FindMissionIndex(5);
			if(missionIndex != -1) {
				ActiveMission mission = gm.GetActiveMission(missionIndex);
				int tempValue = gm.ChangeTemp(missionIndex, 1);
				if(tempValue >= mission.number) {
					gm.CompleteMission(5);
				}
			}
		}
	}
	
	public void SetRagdoll (bool active, Vector3 force) {
		gnomeBody.animation.enabled = !active;
		rigidbody.isKinematic = active;
		transform.FindChild("Capsule").collider.enabled = !active;
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		// Unlike the melee gnome, every collider under the body switches together, on in ragdoll
		// and off otherwise.
		foreach(Collider c in cols) {
			c.enabled = active;	
		}
		
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in rigids) {
			r.isKinematic = !active;
			r.constraints = RigidbodyConstraints.FreezePositionZ;
		}
		
		if(active)
			transform.FindChild("gnome_body/Root_Gizmo/Circle04/Circle01/gnome_root").rigidbody.AddForce(force, ForceMode.Impulse);
		
		// If mission 21 is active, the ragdoll is not removed.
		int index = gm.FindMissionIndex(21);
		
		if(active && index == -1)
			StartCoroutine(RemoveRagdoll());
	}
	
	/// <summary>
	/// Cleanup: after 2 s the limbs get high drag and lose their colliders, after 1 s more the mesh
	/// fades out over 1 s, and after 1.5 s the object is destroyed, about 4.5 s in all.
	/// </summary>
	IEnumerator RemoveRagdoll () {
		yield return new WaitForSeconds(2f);
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in rigids)
			r.drag = 35;
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		
		foreach(Collider c in cols) {
			c.enabled = false;	
		}
		yield return new WaitForSeconds(1f);
		TweenColor.Begin(transform.Find("gnome_body/Plane05").gameObject, 1f, new Color(1f, 1f, 1f, 0f));
		yield return new WaitForSeconds(1.5f);
		Destroy(gameObject);
	}
}
