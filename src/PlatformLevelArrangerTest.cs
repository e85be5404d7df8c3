/*
 * Builds a test level fixed to snow on day 2, spreading each segment's setup over several physics
 * steps. Start finds the game manager, runs the mission 9 hour check, and calls ArrangeLevel,
 * which sets the theme, pools and mushroom target and places one start segment. It then polls
 * NiceUpdate every 0.25 seconds. InstantiateNewLand is a coroutine guarded by isInstantiating, so
 * only one segment is built at a time; a call that arrives during a build does nothing, and the
 * next tick asks again. Segments are placed with their root at prevEnd, and once built their
 * children are detached from that root.
 */
using UnityEngine;
using System.Collections;

public class PlatformLevelArrangerTest : MonoBehaviour {

	public int easyTargetMushroom;
	public int mediumTargetMushroom;
	public int hardTargetMushroom;
	
	//Object prefabs
	public GameObject[] fEasy;
	public GameObject[] fEasyStart;
	public GameObject[] fMedium;
	public GameObject[] fMediumStart;
	public GameObject[] fHard;
	public GameObject[] fHardStart;
	public GameObject gnomeMelee;
	public GameObject gnomeRanged;
	public GameObject gnomeFlying;
	public GameObject forrestAmbiance;
	
	public GameObject[] cEasy;
	public GameObject[] cEasyStart;
	public GameObject[] cMedium;
	public GameObject[] cMediumStart;
	public GameObject cityAmbiance;
	
	public GameObject[] sEasy;
	public GameObject[] sEasyStart;
	public GameObject[] sMedium;
	public GameObject[] sMediumStart;
	public GameObject[] sHard;
	public GameObject[] sHardStart;
	public GameObject yeti;
	public GameObject snowAmbiance;
	
	public bool snow = true;
	public bool city = true;
	
	GameObject[] gnomes;
	public GameObject hell;
	public PlatformCameraControl cam;
	public GameObject TheAss;
	public GameObject giant;
	public GameObject vault;
	
	GameManager gm;
	
	/// <summary>
	/// Limit the vault and the assault prefab to one each for the lifetime of this arranger.
	/// </summary>
	bool isVaultCreated = false;
	bool isAssCreated = false;
	
	GameObject prevNode;
	Vector3 prevEnd;
	
	GameObject[] prefabs;
	GameObject[] prefabsStart;
	
	GameObject character;
	
	public Material holyMushroom;
	
	/// <summary>
	/// True while an InstantiateNewLand coroutine is building a segment.
	/// </summary>
	bool isInstantiating = false;
	
	int[] notRepeatTheese = new int[]{-1,-1,-1};
	
	void Awake () {
		prevEnd = Vector3.zero;

		character = GameObject.Find("Char(Clone)");
	}

	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		//Mission check
		int index = gm.FindMissionIndex(9);
		if(index != -1)
		{
			ActiveMission am = gm.GetActiveMission(index);
			int hour = System.DateTime.Now.Hour;
			if(hour == am.number){
				gm.CompleteMission(9);
			}
		}
		ArrangeLevel();
		InvokeRepeating("NiceUpdate",0,0.25f);
	}

	void NiceUpdate () {
		if((prevEnd.x - character.transform.position.x) <= 30){
			StartCoroutine(InstantiateNewLand(false));
		}
	}
	
	void ArrangeLevel () {
		// Writes day 2 into the shared game manager and forces snow, so this method always takes
		// the easy snow pool and the easy mushroom target.
		gm.GameDay = 2;
		
		city = false;
		snow = true;
		if(city) {
			GameObject.Find("Snowing").SetActive(false);
			gnomes = new GameObject[]{gnomeFlying,gnomeRanged,gnomeMelee};
			// Day 3 or less is easy and days 4 to 7 are medium; the city branch has no case above
			// day 7, so those days leave the pools and target unchanged.
			if(gm.GameDay <= 3) {
				prefabs = cEasy;
				prefabsStart = cEasyStart;
				character.GetComponent<PlatformCharacter>().fullMantarCount = easyTargetMushroom;
			} else if(gm.GameDay > 3 && gm.GameDay <= 7) {
				prefabs = cMedium;
				prefabsStart = cMediumStart;
				character.GetComponent<PlatformCharacter>().fullMantarCount = mediumTargetMushroom;
			}
			GameObject go = (GameObject)Instantiate(cityAmbiance,new Vector3(0,0,0),Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			cam.min_y = 8;
		} else if(snow) {
			gnomes = new GameObject[]{yeti};
			if(gm.GameDay <= 3) {
				prefabs = sEasy;
				prefabsStart = sEasyStart;
				character.GetComponent<PlatformCharacter>().fullMantarCount = easyTargetMushroom;
			} else if(gm.GameDay > 3 && gm.GameDay <= 7) {
				prefabs = sMedium;
				prefabsStart = sMediumStart;
				character.GetComponent<PlatformCharacter>().fullMantarCount = mediumTargetMushroom;
			} else if(gm.GameDay > 7) {
				prefabs = sHard;
				prefabsStart = sHardStart;
				character.GetComponent<PlatformCharacter>().fullMantarCount = hardTargetMushroom;
			}
			Instantiate(snowAmbiance,new Vector3(110,-15,50),Quaternion.identity);
			cam.min_y = -15;
		} else {
			GameObject.Find("Snowing").SetActive(false);
			gnomes = new GameObject[]{gnomeFlying,gnomeRanged,gnomeMelee};
			if(gm.GameDay <= 3) {
				prefabs = fEasy;
				prefabsStart = fEasyStart;
				character.GetComponent<PlatformCharacter>().fullMantarCount = easyTargetMushroom;
			} else if(gm.GameDay > 3 && gm.GameDay <= 7) {
				prefabs = fMedium;
				prefabsStart = fMediumStart;
				character.GetComponent<PlatformCharacter>().fullMantarCount = mediumTargetMushroom;
			} else if(gm.GameDay > 7) {
				prefabs = fHard;
				prefabsStart = fHardStart;
				character.GetComponent<PlatformCharacter>().fullMantarCount = hardTargetMushroom;
			}
			GameObject go = (GameObject)Instantiate(forrestAmbiance,new Vector3(-30,-15,90),Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			cam.min_y = -15;
		}

		// Only the start segment is placed here; every later segment comes from NiceUpdate.
		StartCoroutine(InstantiateNewLand(true));
	}
	
	bool CheckIndex (int index) {
		return (index == notRepeatTheese[0] || index == notRepeatTheese[1] || index == notRepeatTheese[2]);
	}
	
	void InsertIndex (int index) {
		notRepeatTheese = new int[]{index,notRepeatTheese[0],notRepeatTheese[1]};
	}
	
	IEnumerator InstantiateNewLand (bool start) {
		// A call made while a build is running ends at once without placing anything.
		if(!isInstantiating) {
			isInstantiating = true;
			if(start) {
				int index = Random.Range(0, prefabsStart.Length);
				InsertIndex(index);

				
				prevNode = Instantiate(prefabsStart[index], prevEnd, Quaternion.identity) as GameObject;

				// Only direct children flagged static are batched.
				foreach(Transform t in prevNode.transform){
					if(t.gameObject.isStatic) {
						StaticBatchingUtility.Combine(t.gameObject);
					}
				}
			} else {
				
				int index = Random.Range(0, prefabs.Length);
				InsertIndex(index);
				
				// The root goes straight onto prevEnd with no "_start" offset, so each prefab's
				// root must sit at its own join point.
				prevNode = Instantiate(prefabs[index], prevEnd, Quaternion.identity) as GameObject;
				foreach(Transform t in prevNode.transform){
					if(t.gameObject.isStatic) {
						StaticBatchingUtility.Combine(t.gameObject);
					}
				}
			}
			
			prevNode.transform.FindChild("_start").collider.enabled = false;
			prevNode.transform.FindChild("_start").renderer.enabled = false;
			prevNode.transform.FindChild("_end").collider.enabled = false;
			prevNode.transform.FindChild("_end").renderer.enabled = false;
			if(start) {
				GameObject.Find("Char(Clone)").transform.position = prevNode.transform.FindChild("_start").position;
				cam.transform.position = prevNode.transform.FindChild("_start").position + Vector3.back*5;
			}
			// Each WaitForFixedUpdate resumes after the next physics step; the six waits spread
			// one segment over six fixed steps.
			yield return new WaitForFixedUpdate();
			Transform enemy_spawn = prevNode.transform.FindChild("_enemy_spawn");
			if(enemy_spawn != null) {
				Instantiate(gnomes[Random.Range(0, gnomes.Length)], enemy_spawn.position, Quaternion.identity);
				enemy_spawn.gameObject.renderer.enabled = false;
				enemy_spawn.gameObject.collider.enabled = false;
			}
			enemy_spawn = prevNode.transform.FindChild("_Enemy_Meelee");
			if(enemy_spawn != null) {
				Instantiate(gnomeMelee, enemy_spawn.position, Quaternion.identity);
				enemy_spawn.gameObject.renderer.enabled = false;
				enemy_spawn.gameObject.collider.enabled = false;
			}
			enemy_spawn = prevNode.transform.FindChild("_Enemy_Ranged");
			if(enemy_spawn != null) {
				Instantiate(gnomeRanged, enemy_spawn.position, Quaternion.identity);
				enemy_spawn.gameObject.renderer.enabled = false;
				enemy_spawn.gameObject.collider.enabled = false;
			}
			enemy_spawn = prevNode.transform.FindChild("_Enemy_Flying");
			if(enemy_spawn != null) {
				Instantiate(gnomeFlying, enemy_spawn.position, Quaternion.identity);
				enemy_spawn.gameObject.renderer.enabled = false;
				enemy_spawn.gameObject.collider.enabled = false;
			}
			yield return new WaitForFixedUpdate();
			enemy_spawn = prevNode.transform.FindChild("_ass_point");
			if(enemy_spawn != null) {
				if(!isAssCreated) {
					// Spawned once, 5 units to the right of the first assault point found.
					Instantiate(TheAss, enemy_spawn.position + new Vector3(5, 0, 0), Quaternion.identity);
					isAssCreated = true;
				}
				enemy_spawn.gameObject.renderer.enabled = false;
				enemy_spawn.gameObject.collider.enabled = false;
			}
			yield return new WaitForFixedUpdate();
			enemy_spawn = prevNode.transform.FindChild("_vault_point");
			if(enemy_spawn != null) {
				if(!isVaultCreated) {
					// A 1 in 10 chance at each vault point until one vault exists.
					if(Random.Range(0, 10) == 7) {
						Instantiate(vault, enemy_spawn.position + new Vector3(0f, -0.7f, 1f), Quaternion.Euler(270f, 180f, 0f));
						isVaultCreated = true;
					}
				}
				enemy_spawn.gameObject.renderer.enabled = false;
				enemy_spawn.gameObject.collider.enabled = false;
			}
			yield return new WaitForFixedUpdate();
			enemy_spawn = prevNode.transform.FindChild("_giant_point");
			if(enemy_spawn != null) {
				// A giant is spawned at every giant point, 1 unit lower, with the same rotation as
				// the vault.
				Instantiate(giant, enemy_spawn.position + Vector3.down, Quaternion.Euler(270f, 180f, 0f));
				enemy_spawn.gameObject.renderer.enabled = false;
				enemy_spawn.gameObject.collider.enabled = false;
			}
			yield return new WaitForFixedUpdate();
			// Updated before the guard is released, so the next tick measures from the new end.
			prevEnd = prevNode.transform.FindChild("_end").position;
			
			if(gm.CheckHolyPlatform()){
				foreach(Transform t in prevNode.transform){
					if(t.gameObject.name=="coin"){
						t.GetComponent<MeshRenderer>().material = holyMushroom;
					}
				}
			}

			yield return new WaitForFixedUpdate();
			isInstantiating = false;
			// Detaching moves the children to the scene root and leaves prevNode empty, so every
			// FindChild and coin lookup on this segment must happen before this line.
			prevNode.transform.DetachChildren();
		}
	}
}
