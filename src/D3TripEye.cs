using UnityEngine;

public class D3TripEye : MonoBehaviour {
    GameObject character;
	// Use this for initialization
	void Start () {
        character = GameObject.Find("Char");
	}
	
	// Update is called once per frame
	void Update () {
        if (character != null)
        {
            // Keeps this object turned toward the runner while it exists.
            transform.LookAt(character.transform);
        }


	}
}
