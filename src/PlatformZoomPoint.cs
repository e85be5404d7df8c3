/*
 * Sets the camera's z_distance to 15 while this invisible marker is near screen centre and to 10
 * otherwise. Each frame tests its viewport position against a 0.3–0.7 box, and isTriggered limits
 * writes to one per transition.
 */
using UnityEngine;

public class PlatformZoomPoint : MonoBehaviour {

	private PlatformCameraControl cam;
	private Vector3 currentPos;
	private bool isTriggered;
	private PlatformCharacter character;
	// Use this for initialization
	void Start () {
		renderer.enabled = false;
		collider.enabled = false;
		cam = GameObject.Find("Main Camera").GetComponent<PlatformCameraControl>();
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
	}
	
	// Update is called once per frame
	void Update () {
		if(character.isDead) return;

		currentPos = cam.camera.WorldToViewportPoint(transform.position);

		if(currentPos.x < 0.7f && currentPos.x > 0.3f && currentPos.y < 0.7f && currentPos.y > 0.3f) {
			if(!isTriggered) {
				cam.z_distance = 15;
				isTriggered = true;
			}
		} else {
			if(isTriggered) {
				cam.z_distance = 10;
				isTriggered = false;
			}
		}
	}
}
