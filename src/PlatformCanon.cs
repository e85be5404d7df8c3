/*
 * Fires a pair of missiles, one left and one right, at a fixed interval while the character stays
 * inside this trigger, and stops when it leaves.
 */
using UnityEngine;
using System.Collections;

public class PlatformCanon : MonoBehaviour {

	public GameObject missile;
	public float missileFrequency = 5f;
	public float missileSpeed = 3f;
	public float startDelay = 1f;

	bool charSeen;
	float lastBombTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter (Collider col) {
		if(col.gameObject.tag == "char") {
			StartCoroutine(CharSeen());
		}
	}
	void OnTriggerExit (Collider col) {
		if(col.gameObject.tag == "char") {
			charSeen = false;
			StopAllCoroutines();
		}
	}
	IEnumerator CharSeen () {
		// The flag stops repeated trigger entries from starting a second firing loop;
		// OnTriggerExit clears it and stops the coroutine.
		if(!charSeen) {
			charSeen = true;
			yield return new WaitForSeconds(startDelay);
			// Waits out the rest of the interval since the last volley; with a frequency of 5 and
			// a last shot 2 seconds ago, it waits 3 more.
			if(Time.time - lastBombTime < missileFrequency) {
				yield return new WaitForSeconds(missileFrequency - (Time.time - lastBombTime));
			}
			while(charSeen) {
				GameObject g = (GameObject) Instantiate(missile, transform.position + Vector3.up, Quaternion.Euler(0, 90, 0));
				g.rigidbody.velocity = new Vector3(missileSpeed, 0, 0);
				g = (GameObject) Instantiate(missile, transform.position + Vector3.up, Quaternion.Euler(0, -90, 0));
				g.rigidbody.velocity = new Vector3(missileSpeed * -1f, 0, 0);
				lastBombTime = Time.time;
				audio.Play();
				yield return new WaitForSeconds(missileFrequency);
			}

		}

	}
}
