/*
 * Keeps a breakable object's pieces frozen until a "char"-tagged collider enters, then releases
 * them as physics bodies and scatters a set number of mushrooms once.
 */
using UnityEngine;
using System.Collections;

public class Vazo : MonoBehaviour {
	
	private bool isBroken = false;
	public GameObject mushroom;
	public int mushroomCount;

	void Awake()
	{
		Rigidbody[] rs = transform.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in rs)
		{
			r.isKinematic = true;
			r.gameObject.collider.enabled = false;
		}
	}
	
	void Start () {
		
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "char")
		{
			Rigidbody[] rs = transform.GetComponentsInChildren<Rigidbody>();
			foreach(Rigidbody r in rs)
			{
				r.isKinematic = false;
				r.gameObject.collider.enabled = true;
			}

			StartCoroutine(InstantiateMushroom());
		}
	}

	IEnumerator InstantiateMushroom()
	{
		// The flag keeps repeated trigger entries from spawning mushrooms again.
		if(!isBroken)
		{
			audio.Play();
			isBroken = true;
			GameObject[] coins = new GameObject[mushroomCount];
			
			for(int i = 0; i < mushroomCount ; i++)
			{
				coins[i] = Instantiate(mushroom, transform.position, Quaternion.identity) as GameObject;
				// The integer Range overload gives a sideways push from -4 to 3.
				coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4,4),5,0));
				// They stay untagged for 0.3 s while launched and are tagged "coin" only
				// afterwards.
				coins[i].tag = "Untagged";
			}
			
			yield return new WaitForSeconds(0.3f);
			
			for(int i = 0; i < mushroomCount ; i++)
			{
				coins[i].tag = "coin";
			}
			
			yield return new WaitForSeconds(0.5f);
			
			foreach(Transform child in transform)
			{
				Destroy(child.gameObject);
			}
		}
	}
}
