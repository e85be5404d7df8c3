/*
 * Populates the level piece referenced by prevNode. It hides the piece's start and end markers,
 * then looks for each optional marker child. For each marker found, it spawns the matching prefab
 * there and hides that marker's renderer and collider. The enemy pool for the generic spawn marker
 * is chosen from isSnow in Start before InstantiateNewLand runs, since spawning reads that pool.
 */
using UnityEngine;

public class PlatformEnabler : MonoBehaviour {

	public Transform prevNode;
	public GameObject gnomeMelee;
	public GameObject gnomeRanged;
	public GameObject gnomeFlying;
	public GameObject yeti;
	public bool isSnow;
	public GameObject giant;
	public GameObject ass;
	public GameObject vault;
	public GameObject bridge_plank;
	public GameObject building_1;
	public GameObject building_2;
	public GameObject module_1;
	public GameObject module_2;
	public GameObject module_3;
	public GameObject module_4;
	public GameObject module_5;
	public GameObject wood_bridge_1;
	public GameObject wood_bridge_2;
	public GameObject wood_start;
	public GameObject sm2;
	public GameObject sm3;
	public GameObject sm4;
	public GameObject sm5;
	public GameObject sm6;
	public GameObject sm7;
	public GameObject sm8;
	public GameObject sm9;
	public GameObject breakice;
	/// <summary>
	/// Pool for the "_enemy_spawn" marker: only the yeti in snow pieces, otherwise the three gnome
	/// types.
	/// </summary>
	private GameObject[] gnomes;

	// Use this for initialization
	void Start () {
		if (isSnow)
			gnomes = new GameObject[]{yeti};
		else
			gnomes = new GameObject[]{gnomeFlying, gnomeRanged, gnomeMelee};
		InstantiateNewLand();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void InstantiateNewLand(){
		// These two markers are looked up without a null check, while every marker below is
		// skipped when absent.
		prevNode.transform.FindChild("_start").collider.enabled = false;
		prevNode.transform.FindChild("_start").renderer.enabled = false;

		prevNode.transform.FindChild("_end").collider.enabled = false;
		prevNode.transform.FindChild("_end").renderer.enabled = false;

		
		Transform spawnPoint = prevNode.transform.FindChild("_enemy_spawn");
		if (spawnPoint != null){
			// Random.Range with ints excludes the upper bound, so every pool entry can be picked
			// with equal chance.
			Instantiate(gnomes[Random.Range(0, gnomes.Length)], spawnPoint.position, Quaternion.identity);
			spawnPoint.gameObject.renderer.enabled = false;
			spawnPoint.gameObject.collider.enabled = false;
		}

		// The fixed-type markers below always spawn their own prefab, whatever isSnow is.
		spawnPoint = prevNode.transform.FindChild("_Enemy_Meelee");
		if (spawnPoint != null){
			Instantiate(gnomeMelee, spawnPoint.position, Quaternion.identity);
			spawnPoint.gameObject.renderer.enabled = false;
			spawnPoint.gameObject.collider.enabled = false;
		}

		spawnPoint = prevNode.transform.FindChild("_Enemy_Ranged");
		if (spawnPoint != null){
			Instantiate(gnomeRanged, spawnPoint.position, Quaternion.identity);
			spawnPoint.gameObject.renderer.enabled = false;
			spawnPoint.gameObject.collider.enabled = false;
		}

		spawnPoint = prevNode.transform.FindChild("_Enemy_Flying");
		if (spawnPoint != null){
			Instantiate(gnomeFlying, spawnPoint.position, Quaternion.identity);
			spawnPoint.gameObject.renderer.enabled = false;
			spawnPoint.gameObject.collider.enabled = false;
		}

		spawnPoint = prevNode.transform.FindChild("_ass_point");
		if (spawnPoint != null){
			Instantiate(ass, spawnPoint.position, Quaternion.identity);
			spawnPoint.gameObject.renderer.enabled = false;
			spawnPoint.gameObject.collider.enabled = false;
		}

		spawnPoint = prevNode.transform.FindChild("_giant_point");
		if (spawnPoint != null){
			// The giant is placed one unit below its marker and rotated by Euler (270, 180, 0),
			// the same rotation the vault uses.
			Instantiate(giant, spawnPoint.position+Vector3.down, Quaternion.Euler(270, 180, 0));
			spawnPoint.gameObject.renderer.enabled = false;
			spawnPoint.gameObject.collider.enabled = false;
		}

		spawnPoint = prevNode.transform.FindChild("_vault_point");
		if (spawnPoint != null){
			// The vault is offset 0.7 down and one unit along z from its marker.
			Instantiate(vault, spawnPoint.position+new Vector3(0, -0.7f, 1), Quaternion.Euler(270, 180, 0));
			spawnPoint.gameObject.renderer.enabled = false;
			spawnPoint.gameObject.collider.enabled = false;
		}
	}
}
