/*
 * Builds an endless side-scrolling level by placing platform prefabs end to end along the x axis.
 * Awake finds the game manager, checks mission 9 against the current hour, finds the character and
 * starts ArrangeLevel. ArrangeLevel picks a city, snow or forest theme from the game day, then
 * sets fog, enemy prefabs, prefab pools and the camera floor, and lays eight segments, one per
 * frame. Start then polls NiceUpdate every 0.25 seconds, which adds a segment whenever the last
 * segment's end is within 30 units ahead of the character. Each segment joins the previous one
 * through its "_start" and "_end" marker children, and prevEnd carries the join point between
 * InstantiateNewLand calls.
 */
using UnityEngine;
using System.Collections;

public class PlatformLevelArranger : MonoBehaviour {

	/// <summary>
	/// When set, ArrangeLevel only applies the forest look and InstantiateNewLand only batches the
	/// scene's existing "_statics" object instead of placing prefabs.
	/// </summary>
	public bool isTut;

	public int easyTargetMushroom;
	public int mediumTargetMushroom;
	public int hardTargetMushroom;
	
	//Object prefabs
	public GameObject[] forrestprefabs;
	public GameObject[] forrestStartprefabs;
	public GameObject gnomeMelee;
	public GameObject gnomeRanged;
	public GameObject gnomeFlying;
	public GameObject gnomeWorker;
	public GameObject forrestAmbiance;

	public GameObject[] cEasy;
	public GameObject[] cEasyStart;
	public GameObject[] cMedium;
	public GameObject[] cMediumStart;
	public GameObject cityAmbiance;
	public GameObject cityStartPrefab;

	public GameObject[] snowprefabs;
	public GameObject[] snowStartprefabs;
	public GameObject yeti;
	public GameObject snowAmbiance;
	
	GameObject[] gnomes;
	public GameObject hell;
	public PlatformCameraControl cam;
	public GameObject vault;
	
	GameManager gm;
	
	/// <summary>
	/// prevNode is the segment placed last, and prevEnd is the world position of its "_end" marker,
	/// starting at the origin.
	/// </summary>
	GameObject prevNode;
	Vector3 prevEnd;
	
	/// <summary>
	/// Pools chosen by ArrangeLevel; the start pool is used only for the first segment.
	/// </summary>
	GameObject[] prefabs;
	GameObject[] prefabsStart;
	
	GameObject character;
	
	public Material holyMushroom;

	public bool city=true;
	public bool snow=true;

	public Color cityFogColor = new Color(0.61568627f, 0.52549019f, 0.65490197f);
	public Color forrestFogColor = new Color(0.80784315f, 0.8862745f, 1);
	public Color snowFogColor = new Color(0.80784315f, 1, 0.89411765f);

	void Awake () {
		prevEnd = Vector3.zero;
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

		// Found by its clone name; NiceUpdate reads its position, so the character must already
		// exist when this level loads.
		character = GameObject.Find("Char(Clone)");
		StartCoroutine(ArrangeLevel());
	}

	void Start () {
		// ArrangeLevel places its first segment inside Awake, before its first yield, so prevEnd
		// is already set when NiceUpdate first runs; later ticks can add segments while that loop
		// is still running.
		InvokeRepeating("NiceUpdate",0,0.25f);
	}

	void NiceUpdate () {
		// Example: with prevEnd.x = 100 and the character at x = 75, the gap is 25, so one segment
		// is added on this tick; at most one segment is added per tick.
		if((prevEnd.x - character.transform.position.x) <= 30){
			InstantiateNewLand(false);
		}
	}
	
	IEnumerator ArrangeLevel () {
		if(isTut)
		{
			RenderSettings.fogColor = forrestFogColor;
			GameObject.Find("Snowing").SetActive(false);
			GameObject go = (GameObject)Instantiate(forrestAmbiance,new Vector3(-30,-15,90),Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			
			character.GetComponent<PlatformCharacter>().fullMantarCount = 10;
			cam.min_y = -15;
			yield break;
		}else{
		// Days 1 and 2 are city. Snow applies from day 7, and after day 10 it has a 3 in 4 chance,
		// because Random.Range(0,4) returns 0 to 3. City is checked first, so days 3 to 6 are
		// forest.
		city = gm.GameDay<3?true:false;

		snow = gm.GameDay<7?false:true;
		if(gm.GameDay>10){
			snow = Random.Range(0,4)==3?false:true;
		}
		
		if(city){

			RenderSettings.fogColor = cityFogColor;
			GameObject.Find("Snowing").SetActive(false);
			gnomes = new GameObject[]{gnomeFlying,gnomeRanged,gnomeWorker};
			// Day 1 uses the easy city pool; day 2 uses the medium pool.
			if(gm.GameDay == 1) {
				prefabs = cEasy;
				prefabsStart = cEasyStart;
			} else {
				prefabs = cMedium;
				prefabsStart = cMediumStart;
			}
			GameObject go = (GameObject)Instantiate(cityAmbiance,new Vector3(0,0,0),Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			cam.min_y = 8;
		}else if(snow){

			RenderSettings.fogColor = snowFogColor;

			gnomes = new GameObject[]{yeti};
			prefabs = snowprefabs;
			prefabsStart = snowStartprefabs;
			
			GameObject go = (GameObject)Instantiate(snowAmbiance,new Vector3(110,-15,50),Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			cam.min_y = -15;
		}else{

			RenderSettings.fogColor = forrestFogColor;
			GameObject.Find("Snowing").SetActive(false);
			gnomes = new GameObject[]{gnomeFlying,gnomeRanged,gnomeMelee};
			prefabs = forrestprefabs;
			prefabsStart = forrestStartprefabs;

			GameObject go = (GameObject)Instantiate(forrestAmbiance,new Vector3(-30,-15,90),Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			cam.min_y = -15;
		}
		// The target grows 1.5 per day from 12.5: day 1 gives 12.5 and day 5 gives 18.5.
		character.GetComponent<PlatformCharacter>().fullMantarCount = (gm.GameDay-1)*1.5f +12.5f;
		}

		int i;
		// Only the first segment is a start segment; each later one waits for the end of a frame.
		for(i=0;i<8;i++){
			InstantiateNewLand(i==0?true:false);
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Holds the last three chosen indices, newest first; -1 matches no real index.
	/// </summary>
	int[] notRepeatTheese = new int[]{-1,-1,-1};
	
	/// <summary>
	/// The retry loops below depend on this check, so each pool needs more than three prefabs
	/// before they can find an allowed index.
	/// </summary>
	bool CheckIndex (int index) {
		return (index == notRepeatTheese[0] || index == notRepeatTheese[1] || index == notRepeatTheese[2]);
	}
	
	void InsertIndex (int index) {
		// Shifts the history right and drops the oldest entry.
		notRepeatTheese = new int[]{index,notRepeatTheese[0],notRepeatTheese[1]};
	}

	void InstantiateNewLand (bool start) {

		if(isTut){
			StaticBatchingUtility.Combine(GameObject.Find("_statics"));
		}else{
		if(start) {
			// The index is drawn and recorded even when the day-1 city start prefab replaces it.
			int index = Random.Range(0, prefabsStart.Length);
			while(CheckIndex(index)) {
				index = Random.Range(0, prefabsStart.Length);
			}
			
			InsertIndex(index);

			GameObject prefab;
			
			if(city && gm.GameDay==1){
				prefab = cityStartPrefab;
			}else{
				prefab = prefabsStart[index];
			}

			// The start segment's origin is put at prevEnd, which is the origin on the first call.
			prevNode = Instantiate(prefab, prevEnd, Quaternion.identity) as GameObject;
			
			// Every prefab needs a "_statics" child, because FindChild returns null without one.
			StaticBatchingUtility.Combine(prevNode.transform.FindChild("_statics").gameObject);
		} else {
			
			int index = Random.Range(0, prefabs.Length);
			while(CheckIndex(index)) {
				index = Random.Range(0, prefabs.Length);
			}
			
			InsertIndex(index);

			GameObject prefab = prefabs[index];

			// Moves the origin so the new "_start" lands on the old end. For example, prevEnd
			// (50,2,0) and a "_start" local position of (-4,1,0) give the origin (54,1,0), which
			// puts "_start" at (50,2,0).
			prevEnd += prefab.transform.FindChild("_start").localPosition * -1;
			
			prevNode = Instantiate(prefab, prevEnd, Quaternion.identity) as GameObject;
			StaticBatchingUtility.Combine(prevNode.transform.FindChild("_statics").gameObject);
		}
		
		// Join markers stay in the segment for lookups but are hidden and do not collide.
		prevNode.transform.FindChild("_start").collider.enabled = false;
		prevNode.transform.FindChild("_start").renderer.enabled = false;
		prevNode.transform.FindChild("_end").collider.enabled = false;
		prevNode.transform.FindChild("_end").renderer.enabled = false;

		if(start) {
			// Puts the character on the start marker and the camera 5 units behind it.
			GameObject.Find("Char(Clone)").transform.position = prevNode.transform.FindChild("_start").position;
			cam.transform.position = prevNode.transform.FindChild("_start").position + Vector3.back*5;

			if(gm.GameDay == 1){
				// On day 1 the character is given a rightward speed of 8 units per second at once.
				GameObject.Find("Char(Clone)").rigidbody.AddForce(8*Vector3.right,ForceMode.VelocityChange);
			}

		}
		
		Transform spawn;
		
		// Each spawn marker is optional; this generic one picks a random enemy from the theme's
		// list.
		spawn = prevNode.transform.FindChild("_enemy_spawn");
		if(spawn != null) {
			Instantiate(gnomes[Random.Range(0, gnomes.Length)], spawn.position, Quaternion.identity);
			spawn.gameObject.renderer.enabled = false;
			spawn.gameObject.collider.enabled = false;
		}
		
		// In the city, melee markers spawn the worker gnome instead.
		spawn = prevNode.transform.FindChild("_Enemy_Meelee");
		if(spawn != null) {
			if(city){
				Instantiate(gnomeWorker, spawn.position, Quaternion.identity);
			}else{
				Instantiate(gnomeMelee, spawn.position, Quaternion.identity);
			}
			spawn.gameObject.renderer.enabled = false;
			spawn.gameObject.collider.enabled = false;
		}
		
		spawn = prevNode.transform.FindChild("_Enemy_Ranged");
		if(spawn != null) {
			Instantiate(gnomeRanged, spawn.position, Quaternion.identity);
			spawn.gameObject.renderer.enabled = false;
			spawn.gameObject.collider.enabled = false;
		}
		
		spawn = prevNode.transform.FindChild("_Enemy_Flying");
		if(spawn != null) {
			Instantiate(gnomeFlying, spawn.position, Quaternion.identity);
			spawn.gameObject.renderer.enabled = false;
			spawn.gameObject.collider.enabled = false;
		}
		
		// Assault and giant points are only hidden here; nothing is spawned at them.
		spawn = prevNode.transform.FindChild("_ass_point");
		if(spawn != null) {
			
			spawn.gameObject.renderer.enabled = false;
			spawn.gameObject.collider.enabled = false;
		}
		
		spawn = prevNode.transform.FindChild("_vault_point");
		if(spawn != null) {
			// Random.Range(0,10) > 6 is true for 7, 8 or 9, which gives a 30% chance per vault
			// point.
			if(Random.Range(0, 10) > 6) {
				Instantiate(vault, spawn.position + new Vector3(0f, -0.7f, 1f), Quaternion.Euler(270f, 180f, 0f));
			}
			spawn.gameObject.renderer.enabled = false;
			spawn.gameObject.collider.enabled = false;
		}
		
		spawn = prevNode.transform.FindChild("_giant_point");
		if(spawn != null) {

			spawn.gameObject.renderer.enabled = false;
			spawn.gameObject.collider.enabled = false;
		}
		
		// The new end drives both the distance check in NiceUpdate and where the next segment
		// goes.
		prevEnd = prevNode.transform.FindChild("_end").position;
		
		// Only direct children named "coin" get the holy material.
		if(gm.CheckHolyPlatform()){
			foreach(Transform t in prevNode.transform){
				if(t.gameObject.name=="coin"){
					t.GetComponent<MeshRenderer>().material = holyMushroom;
				}
			}
		}

		}
	}
}
