using UnityEngine;

public class Ragdoll : MonoBehaviour {

	// Use this for initialization
	void Start () {
	

	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnCollisionEnter(Collision col){
	}
}
