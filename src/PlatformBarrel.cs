/*
 * Keeps a barrel as one physics body until the character or an object named trig hits it, then
 * frees its child pieces, plays a sound and destroys it after half a second.
 */
using UnityEngine;
using System.Collections;

public class PlatformBarrel : MonoBehaviour {
	

	void Awake () {
		Rigidbody[] rigids = transform.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rigid in rigids) {
			rigid.isKinematic = true;
			rigid.gameObject.collider.enabled = false;
		}
		// The loop above also caught the root's own rigidbody and collider, so they are switched
		// back on here.
		rigidbody.isKinematic = false;
		collider.enabled = true;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnCollisionEnter (Collision collision) {
		if(collision.collider.gameObject.tag == "char" || collision.collider.gameObject.name == "trig") {
			StartCoroutine(Break());
		}
	}
	IEnumerator Break () {
		Rigidbody[] rigids = transform.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rigid in rigids) {
			rigid.isKinematic = false;
			rigid.gameObject.collider.enabled = true;
		}
		audio.Play();
		collider.isTrigger = true;
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
}
