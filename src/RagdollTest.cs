using UnityEngine;

public class RagdollTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	

	
	}
	
	// Update is called once per frame
	void Update () {

		// Each click pushes every rigidbody in the hierarchy, this object's own included, upward
		// with a force of 150.
		if(Input.GetMouseButtonDown(0)){
			Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
			foreach(Rigidbody bod in bodies){
				bod.AddForce(Vector3.up * 150);
			}
		}
	
	}
	
}
