using UnityEngine;

public class PlatformAss : MonoBehaviour {

	public float flySpeed;
	Vector3 charDirection = Vector3.zero;
	bool activated;
	GameObject ass;
	PlatformCharacter character;

	//list of enemies passed over before, so don't choose them as the enemy
	int[] enemyList = new int[500];
	int enemyCount;
	GameObject enemy;

	void Start () {
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		ass = transform.FindChild("Flyng_ass").gameObject;

	}

	void Update () {
		if(enemy != null) {
			//fly towards guard
			charDirection = enemy.transform.position - transform.position;
			if(!ass.animation.IsPlaying("fly")) {
				ass.animation.CrossFade("fly");
			}
			// Toward an enemy, speed is a constant 10 × flySpeed, whatever the distance.
			rigidbody.velocity = charDirection.normalized * flySpeed * 10f;

		} else if(activated) {
			//fly towards char
			charDirection = character.transform.position - transform.position - character.direction * 1 - Vector3.down;
			// LookRotation cannot take a zero vector, so nothing turns or moves on a frame when
			// the companion is exactly on the target.
			if(charDirection != Vector3.zero) {
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(charDirection), 5f * Time.deltaTime);	
				if(!ass.animation.IsPlaying("fly")) {
					ass.animation.CrossFade("fly");
				}
				// Not normalised, so speed scales with distance: 2 units away gives 2 × flySpeed,
				// easing off near the target.
				rigidbody.velocity = charDirection * flySpeed;
			}
		} else {
			if(!ass.animation.IsPlaying("idle")) {
				ass.animation.CrossFade("idle");
			}
		}
	}

	//called by the char collider attached to it when char collides
	void Activate () {
		activated = true;
		//resize collider
		GetComponent<CapsuleCollider>().height = 12f;
		GetComponent<CapsuleCollider>().center = new Vector3(0, 0, 4.5f);

		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		int missionIndex = gm.FindMissionIndex(8);
		// -1 means mission 8 is not in the list, so nothing is completed.
		if(missionIndex != -1) {
			gm.CompleteMission(8);
		}

	}

	void EnemySeen (GameObject go) {
		//search it in the list
		//search array
		if(enemy == null && !SearchArray(enemyList, go.GetInstanceID())) {
			//not found, add this id and make it enemy
			enemyList[enemyCount] = go.GetInstanceID();
			enemyCount++;
			enemy = go;
		}
	}

	public void EnemyDown (GameObject go) {
		// With enemy cleared, the next Update goes back to following the character.
		enemy = null;
		Transform blood = go.transform.FindChild("Blood");
		if(blood != null) {
			ParticleSystem[] particles = blood.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem particle in particles) {
				particle.Play();
			}
		}
	}

	void OnTriggerEnter(Collider col) {
		string tag = col.gameObject.tag;
		if(tag == "char" && !activated) {
			Activate();
		} else if(tag == "platformEnemy" || tag == "platformGiant") {
			//found awakePlayer collider on guard, so it has seen player
			EnemySeen(col.transform.root.gameObject);
		}
	}
	//seacrh used array for an int
	bool SearchArray (int[] array, int a) {
		bool found = false;
		for(int i = 0; i < array.Length; i++) {
			if(array[i] == a) {
				found = true;
				break;
			}
		}
		return found;

	}
}
