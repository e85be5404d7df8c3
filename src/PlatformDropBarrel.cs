/*
 * Spawns the barrel prefab repeatedly from a fixed point near this object and launches it along
 * dropDirection.
 */
using UnityEngine;

public class PlatformDropBarrel : MonoBehaviour {

	public GameObject barrel;
	public float dropFrequency = 3;
	private Vector3 instantiatePosition;
	public Vector3 dropDirection;
	
	void Start () {
		instantiatePosition = transform.position;
		// The spawn point sits one unit further in z and 0.8 higher than the object, and is fixed
		// at Start.
		instantiatePosition.z ++;
		instantiatePosition.y += 0.8f;
		// The first drop is immediate, then one follows every dropFrequency seconds. Changing
		// dropFrequency later has no effect.
		InvokeRepeating("DropBarrel", 0, dropFrequency);
	}
	
	void DropBarrel () {
		GameObject newBarrel = Instantiate(barrel, instantiatePosition, Quaternion.Euler(0,0,0)) as GameObject;
		// VelocityChange ignores mass, so every barrel leaves at 15 times dropDirection.
		newBarrel.rigidbody.AddForce(dropDirection*15, ForceMode.VelocityChange);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
