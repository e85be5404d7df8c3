/*
 * Keeps a crate whole until something strikes it hard enough vertically. It then frees its child
 * pieces as physics bodies, plays its sound, scatters mushroomCount mushroom copies and destroys
 * itself half a second later.
 */
using UnityEngine;
using System.Collections;

public class PlatformCrate : MonoBehaviour {

	bool isBroken;
	public GameObject mushroom;
	public int mushroomCount;

	void Awake () {
		// GetComponentsInChildren also returns the crate's own Rigidbody, so Start must turn the
		// crate's own body and collider back on.
		Rigidbody[] children = transform.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody child in children){
			child.isKinematic = true;
			child.gameObject.collider.enabled = false;
		}
	}

	// Use this for initialization
	void Start () {
		rigidbody.isKinematic = false;
		collider.enabled = true;

	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnCollisionEnter(Collision collision){
		// Only the vertical part of the impact counts, so a side hit at any speed leaves the crate
		// whole.
		if (Mathf.Abs(collision.relativeVelocity.y) > 10 )
			Break();
	}

	void Break(){
		Rigidbody[] children = transform.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody child in children){
			child.isKinematic = false;
			child.gameObject.collider.enabled = true;
		}
		// After the loop, which also finds the crate's own body.
		collider.enabled = false;
		StartCoroutine(InstantiateMushroom());

    }

    IEnumerator InstantiateMushroom()
    {
        // isBroken makes any later call spawn nothing and play no sound.
        if (!isBroken)
        {
			audio.Play();
            isBroken = true;
            GameObject[] coins = new GameObject[mushroomCount];
            for (int i = 0; i < mushroomCount ; i++)
            {
                coins[i] = Instantiate(mushroom, transform.position, Quaternion.identity) as GameObject;
                // Random.Range with ints excludes the upper bound, so the sideways push is from -4
                // to 3.
                coins[i].rigidbody.AddForce(new Vector3(Random.Range(-4, 4), 5, 0));
            }
            yield return new WaitForSeconds(0.5f);
            Destroy(gameObject);
        }
    }
}
