using UnityEngine;

public class ObstacleCollider : MonoBehaviour {
	
	PlatformCharacter character;
	// Use this for initialization
	void Start () {
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only objects on layer 14 start the character's obstacle reaction; other layers are ignored.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		if(col.gameObject.layer == 14) {
			StartCoroutine(character.Obstacle());
		}
	}
}
