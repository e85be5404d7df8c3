using UnityEngine;

public class Spikes : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "char") {
			// Uses the root so a hit on any child collider of the character reaches its
			// PlatformCharacter.
			other.transform.root.GetComponent<PlatformCharacter>().dieSpike();

			// The sound is optional.
			if(audio!=null)
				audio.Play();
		}
	}
}
