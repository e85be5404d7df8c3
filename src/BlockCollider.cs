/*
 * Sets the spawned character's isBlocked flag: true while a layer 16 collider enters this trigger,
 * false for any other entry and on any exit.
 */
using UnityEngine;

public class BlockCollider : MonoBehaviour {
	
	private PlatformCharacter character;

	void Start () {
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
	}
	
	void Update () {
	}
	
	void OnTriggerEnter (Collider col)
	{
		if(col.gameObject.layer==16){
			character.isBlocked = true;
		}
		else{
			character.isBlocked = false;
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		character.isBlocked = false;
	}
}
