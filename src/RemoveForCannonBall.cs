using UnityEngine;

public class RemoveForCannonBall : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter (Collider col) {
		// Exact name matches only; objects under any other name still destroy this.
		if(col.gameObject.name == "CANON_MISSLE(Clone)" || col.gameObject.name == "cannon" || col.gameObject.name == "grass_canonbase" || col.gameObject.name == "coin") return;
		Destroy(gameObject);
	}
}
