/*
 * Drives a flying enemy that patrols, turns back once it is more than 10 units from its starting
 * x, and steers over or under obstacles. It dives at the player character when the character
 * enters a sphere check. Update sets rotation and velocity from the sum of horDirection,
 * verDirection and charDirection, and obstacleCast then recomputes those vectors for the next
 * frame. Being landed on from above or touched by an object tagged "ass" kills it once. Death
 * switches it to a ragdoll and updates mission counters 4 and 6 through GameManager. Unless
 * mission 21 is active, the body then fades and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class PlatformGnomeFlying : MonoBehaviour {
	public float flySpeed;
	public float attackSpeed;
	public Vector3 horDirection = Vector3.right;
	public Vector3 verDirection = Vector3.zero;
	public Vector3 charDirection = Vector3.zero;
	public bool isAttacking = true;
	private bool isFlying = true;
	/// <summary>
	/// Set by CharDied. From then on obstacleCast no longer switches between chasing and
	/// patrolling.
	/// </summary>
	private bool charDead;
	
	private bool dirSide;
	private bool upSide;
	private bool downSide;

	private GameObject gnomeBody;
	private PlatformCharacter character;
	private bool isDead;

	/// <summary>
	/// charLayer is a mask of layer 12 alone, and ignoreDirectionLayer covers every layer except 2,
	/// 12, 13 and 15.
	/// </summary>
	private int charLayer;
	private int ignoreDirectionLayer;
	
	private float startX;
	
	private GameManager gm;

	public int mushroomCount;
	public GameObject mushroom;

	public AudioClip attackSound;
	public AudioClip deathSound;
	private bool attackSoundPlayed;
	// Use this for initialization
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		startX = transform.position.x;
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		gnomeBody = transform.FindChild("gnome_body").gameObject;
		charLayer = 1 << 12;
		ignoreDirectionLayer = ~( 1 << 2
		                         | 1 << 12
		                         | 1 << 13
		                         | 1 << 15);
		// Starts animated: bone colliders off, bone bodies kinematic, root body dynamic.
		SetRagdoll(false, Vector3.zero);
	}

	// Update is called once per frame
	void Update () {
		if (!isDead){
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation( horDirection + charDirection + verDirection ), 5*Time.deltaTime);
			if (isFlying){
				if (!gnomeBody.animation.IsPlaying("gnome_flying_idle")){
					gnomeBody.animation.CrossFade("gnome_flying_idle");
				}
				// While patrolling the sum is not normalized, so adding a vertical dodge makes the
				// diagonal faster. In attack it is normalized, so speed equals attackSpeed.
				rigidbody.velocity = ((horDirection + verDirection + charDirection) )*flySpeed;
			}
			else if (isAttacking){
				if (!gnomeBody.animation.IsPlaying("gnome_flying_fly")){
					gnomeBody.animation.CrossFade("gnome_flying_fly");
				}
				rigidbody.velocity = ((horDirection + verDirection + charDirection).normalized )*attackSpeed;
			}
			obstacleCast();
		}
	}

	void obstacleCast(){
		// Raycast distance is 1 whatever the direction's length, so the diagonal probes also reach
		// one unit.
		dirSide = Physics.Raycast(transform.position, horDirection, 1, ignoreDirectionLayer);
		upSide = Physics.Raycast(transform.position, horDirection+Vector3.up, 1, ignoreDirectionLayer);
		downSide = Physics.Raycast(transform.position, horDirection+Vector3.down, 1, ignoreDirectionLayer);
		Debug.DrawLine(transform.position, transform.position+horDirection* 1, Color.red);
		Debug.DrawLine(transform.position, transform.position+(horDirection+Vector3.up)* 1, Color.red);
		Debug.DrawLine(transform.position, transform.position + (horDirection + Vector3.down) * 1, Color.red);
		// The sphere has radius 5 and is centered one unit below the gnome. It is checked every
		// frame, so once the character leaves it the gnome returns to patrol.
		if(Physics.CheckSphere(transform.position+Vector3.down*1, 5, charLayer) && !charDead){
			charNear();
		}
		else if(!charDead){
			charDisappeared();
		}
		// If the wall and both diagonal probes hit, the gnome turns around. If only the straight
		// probe hits, it climbs when the lower probe is also blocked and descends otherwise.
		if (dirSide && upSide && downSide){
			horDirection *= -1;
			verDirection = Vector3.zero;
		}
		else if (dirSide){
			verDirection.y = downSide ? 1 : -1;
		}
		else
			verDirection = Vector3.zero;

		// Leash: once past 10 units from startX the heading points back. For example, startX 0 and
		// x 12 give horDirection.x of -1.
		if (Mathf.Abs(startX-transform.position.x) > 10)
			horDirection.x = Mathf.Sign(startX-transform.position.x);
	}
	
	void charNear(){
		if (!attackSoundPlayed){
			audio.clip = attackSound;
			audio.Play();
			attackSoundPlayed = true;
		}
		// Patrol vectors are cleared so that only charDirection steers. Update normalizes it, so
		// the distance to the character does not change speed.
		horDirection = Vector3.zero;
		verDirection = Vector3.zero;
		charDirection = character.transform.position - transform.position;
		isFlying = false;
		isAttacking = true;
	}

	public void CharDied(){
		charDead = true;
		isAttacking = false;
		isFlying = true;
		verDirection = Vector3.zero;
		charDirection = Vector3.zero;
	}
	void charDisappeared(){
		attackSoundPlayed = false;
		isAttacking = true;
		isFlying = true;
		charDirection = Vector3.zero;
		// charNear zeroed the heading, so on losing the target the gnome picks left or right at
		// random, since Random.Range(0, 2) returns 0 or 1.
		if (horDirection.x == 0)
			horDirection.x = 1*(Random.Range(0, 2) == 1 ? 1 : -1);
	}

	/// <summary>
	/// With active true, physics takes over the body: animation off, root body kinematic, capsule
	/// off, bone colliders on, bone bodies dynamic with Z frozen, and force applied as an impulse
	/// to the root bone.
	/// </summary>
	public void SetRagdoll(bool active, Vector3 force){
		gnomeBody.animation.enabled = !active;
		rigidbody.isKinematic = active;
		transform.FindChild("Capsule").collider.enabled = !active;
		Collider[] colliders = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		foreach (Collider col in colliders)
			col.enabled = active;
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigid in rigids){
			rigid.isKinematic = !active;
			rigid.constraints = RigidbodyConstraints.FreezePositionZ;
		}
		if (active)
			transform.FindChild("gnome_body/FGnome_Controller_ROOT/FGnome_Controller_Belly/FGnome_RootBone").rigidbody.AddForce(force, ForceMode.Impulse);
		int index = gm.FindMissionIndex(21);
		// With mission 21 active the ragdoll stays in the scene; otherwise RemoveRagdoll clears
		// it.
		if (active && index == -1)
			StartCoroutine(RemoveRagdoll());
	}

	/// <summary>
	/// 3 s after death the bones get heavy drag and lose their colliders. 1.5 s later the mesh
	/// fades to transparent over 1 s, and 1.5 s after that the object is destroyed, 6 s in all.
	/// </summary>
	IEnumerator RemoveRagdoll(){
		yield return new WaitForSeconds(3);
		Rigidbody[] rigids = transform.FindChild("gnome_body").GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigid in rigids)
			rigid.drag = 35;
		Collider[] cols = transform.FindChild("gnome_body").GetComponentsInChildren<Collider>();
		foreach (Collider col in cols)
				col.enabled = false;
		yield return new WaitForSeconds(1.5f);
		TweenColor.Begin(transform.Find("gnome_body/Plane05").gameObject, 1f, new Color(1, 1, 1, 0));
		yield return new WaitForSeconds(1.5f);
		Destroy(gameObject);
	}
	void OnTriggerEnter(Collider col){
		string colTag = col.gameObject.tag;
		if (colTag == "ass"){
			dieFromAss(col.transform.root.gameObject);
		}
		else if (colTag == "char"){
			// Only a character falling faster than 5 units per second, landing from above, kills
			// the gnome.
			if (col.gameObject.transform.root.rigidbody.velocity.y < -5)
				dieFromChar();
		}
	}

	public void dieFromChar(){
		// isDead makes later hits do nothing. It is set before InstantiateMushroom, which spawns
		// only while isDead is true.
		if (!isDead){
			isDead = true;
			character.JumpFromEnemy();
			SetRagdoll(true, Vector3.down);
			StartCoroutine(InstantiateMushroom());
			audio.clip = deathSound;
			audio.Play();
			int index = gm.FindMissionIndex(4);
			if (index != -1){
				ActiveMission mis = gm.GetActiveMission(index);
				// The amount ChangeTemp returns for a step of 1 is compared with the mission's
				// target number. Mission 6 is counted the same way.
				int amount = gm.ChangeTemp(index, 1);
				if (amount >= mis.number)
					gm.CompleteMission(4);
			}
			index = gm.FindMissionIndex(6);
			if (index != -1){
				ActiveMission mis = gm.GetActiveMission(index);
				int amount = gm.ChangeTemp(index, 1);
				if (amount >= mis.number)
					gm.CompleteMission(6);
			}
		}
	}
	IEnumerator InstantiateMushroom(){
		if (isDead){
			GameObject[] coins = new GameObject[mushroomCount];
			for (int i = 0; i < mushroomCount ; i++)
			{
				coins[i] = Instantiate(mushroom, transform.position, Quaternion.identity) as GameObject;
				coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4, 4), 5, 0));
			}
			yield return new WaitForSeconds(0.3f);
		}
	}
	void dieFromAss(GameObject go){
		if (!isDead){
			go.GetComponent<PlatformAss>().EnemyDown(gameObject);
			isDead = true;
			Vector3 dir = (go.transform.position-transform.position).normalized;
			// Pushes the ragdoll away from the hitting object with force of magnitude 50. Unlike
			// dieFromChar, this path spawns no mushrooms and plays no death sound.
			SetRagdoll(true, -50*dir);
			int index = gm.FindMissionIndex(4);
			if (index != -1){
				ActiveMission mis = gm.GetActiveMission(index);
				int amount = gm.ChangeTemp(index, 1);
				if (amount >= mis.number)
					gm.CompleteMission(4);
			}
			index = gm.FindMissionIndex(6);
			if (index != -1){
				ActiveMission mis = gm.GetActiveMission(index);
				int amount = gm.ChangeTemp(index, 1);
				if (amount >= mis.number)
					gm.CompleteMission(6);
			}
		}
	}
}
