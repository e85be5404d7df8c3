/*
 * Builds an endless level by chaining random preset prefabs left to right. Each preset is shifted
 * so its "_start" marker sits at startVector, and startVector then moves to the preset's "_end"
 * marker. Update spawns the next preset when that point comes within 15 units of the character.
 * Presets are picked from harder groups as play time grows.
 */
using UnityEngine;
using System.Linq;

public class D3LevelArranger : MonoBehaviour {
	
	public MultiGameObject[] prefabs;
	public GameObject[] coinPrefabs;
	
	public Vector3 startVector;
	
	private D3TripCharacter character;
	private int difficulty;	
	
	private bool isHoly;
	public Material holyMushroom;
	
	void Awake()
	{
		character = GameObject.Find("Char").GetComponent<D3TripCharacter>();
	}
	
	void Start () 
	{
		isHoly = GameObject.Find("GameManager").GetComponent<GameManager>().CheckHolyTrip();
		CreatePreset();
	}
	
	void Update () {
		
		if(character.isDead || character == null) return;

		// The time is truncated before dividing, so 25.7 seconds gives 25 / 10 = 2, one step every
		// ten seconds.
		difficulty = (int)Time.timeSinceLevelLoad / 10;
		
		if((startVector.x - character.transform.position.x) <= 15)
		{
			CreatePreset();
		}
	}
	
	private void CreatePreset()
	{
		// The index is clamped to the last group, so with five groups, difficulty 7 uses index 4.
		int i = difficulty < prefabs.Length ? difficulty : prefabs.Length - 1;
		GameObject preset = Instantiate(prefabs[i][Random.Range(0,prefabs[i].Length)] , startVector , Quaternion.identity) as GameObject;
		
		foreach(Transform child in preset.transform)
		{
			if(child.gameObject.isStatic)
			{
				StaticBatchingUtility.Combine(child.gameObject);
			}
		}
		
		Transform _start = preset.transform.Find ("_start");
		_start.collider.enabled = false;
		_start.renderer.enabled = false;
		// Moving left by _start's local x puts the marker on startVector; the new startVector
		// keeps the old y and takes _end's world x.
		preset.transform.Translate(Vector3.left * _start.localPosition.x);
		
		Transform _end = preset.transform.Find ("_end");
		startVector = Vector3.right * _end.position.x + Vector3.up * startVector.y;
		_end.collider.enabled = false;
		_end.renderer.enabled = false;
		
		// Over a copy of the children: a coin unparented below would shift the next child past the loop.
		foreach(Transform child in preset.transform.Cast<Transform>().ToArray())
		{
			if(child.name=="_coin")
			{
				Vector3 tPos = child.position;
				// Integer Range excludes its max, so the height is one of -2.5 to 1.4 in 0.1
				// steps.
				tPos.y = Random.Range(-25,15) / 10f;
				tPos.z = 0;
				GameObject hazelnut = Instantiate(coinPrefabs[Random.Range(0, coinPrefabs.Length)] , tPos , Quaternion.identity) as GameObject;
				
				// Mask bit 11: coin children overlapping anything on layer 11 are destroyed, and
				// the survivors are detached before their container is destroyed.
				int mask = 2048;
				foreach(Transform child2 in hazelnut.transform)
				{
					Vector3 pos1 = child2.position;
				    pos1.y -= 0.01f;
					Vector3 pos2 = child2.position;
				    pos2.y += 0.01f;
					if(isHoly)
						child2.GetComponent<MeshRenderer>().material = holyMushroom;
					if(Physics.CheckCapsule(pos1, pos2, 0.1f, mask))
					{
						Destroy(child2.gameObject);
					}
				}
				hazelnut.transform.DetachChildren();
				Destroy(hazelnut);
				Destroy(child.gameObject);
			}
			if(child.name=="coin")
			{
				child.transform.parent = null;
				
				if(isHoly)
					child.GetComponent<MeshRenderer>().material = holyMushroom;
			}
		}
		// Leaves every remaining child at the scene root, and the preset object stays behind
		// empty.
		preset.transform.DetachChildren();
	}
}
