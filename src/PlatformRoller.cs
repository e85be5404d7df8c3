/*
 * Shuttles an object along x between its child markers A and B. Start snaps it to A's x and sets
 * its direction toward B. Update moves it each frame; once it passes the target, SwitchPosition
 * stops it, swaps targets, turns carBody over 0.5 seconds and reverses.
 */
using UnityEngine;
using System.Collections;

public class PlatformRoller : MonoBehaviour {
	
	Vector3 A;
	Vector3 B;

	Vector3 targetPosition;

	public float speed;
	/// <summary>
	/// Set in Start to +1 or -1 on x, and zero during a turn.
	/// </summary>
	public Vector3 direction;	//1 r	-1 l

	GameObject carBody;

	bool switching = false;

	void Start () {
		A = transform.FindChild("A").position;
		B = transform.FindChild("B").position;

		transform.position = new Vector3(A.x,transform.position.y,transform.position.z);
		direction = new Vector3(Mathf.Sign(B.x-A.x),0,0);
		targetPosition = B;

		carBody = transform.FindChild("carBody").gameObject;
	}

	void Update () {
		if(direction.x == 1){
			if(transform.position.x > targetPosition.x){
				StartCoroutine(SwitchPosition());
			}
		}else if(direction.x == -1){
			if(transform.position.x < targetPosition.x){
				StartCoroutine(SwitchPosition());
			}
		}
		transform.Translate(direction*speed*Time.deltaTime);
	}

	IEnumerator SwitchPosition () {
		if(!switching){
			switching = true;
			Vector3 tempDir = direction;
			direction = Vector3.zero;
			if(targetPosition == B){
				targetPosition = A;
			}else if(targetPosition == A){
				targetPosition = B;
			}

			// Turns the body to -180 degrees about y after moving right, and back to 0 after
			// moving left.
			TweenRotation.Begin(carBody,0.5f,Quaternion.AngleAxis(-180 * (tempDir.x==1?1:0),Vector3.up));

			yield return new WaitForSeconds(0.5f);
			direction = -1*tempDir;
			switching = false;
		}
	}
}
