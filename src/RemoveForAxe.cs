/*
 * Destroys this object when a layer 14 or 16 object enters its trigger, ignoring contacts during
 * its first 0.7 seconds.
 */
using UnityEngine;
using System.Collections;

public class RemoveForAxe : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		collider.enabled = false;

		yield return new WaitForSeconds(0.7f);

		collider.enabled = true;
	}

	void OnTriggerEnter (Collider col) {
		if(col.gameObject.layer == 14 || col.gameObject.layer == 16) Destroy(gameObject);
	}
}
