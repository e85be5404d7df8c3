/*
 * Ping-pongs a platform between its sibling Start and End markers and parents the character to it
 * on contact so the character rides along.
 */
using UnityEngine;

public class SlidingPlatform : MonoBehaviour {

	private Vector3 startPos;
	private Vector3 endPos;

	public float speed = 1f;
	
	void Start () {
		startPos = transform.parent.FindChild("Start").localPosition;
		endPos = transform.parent.FindChild("End").localPosition;
		
		transform.localPosition = startPos;
		Vector3[] points = new Vector3[2];
		points[0] = startPos;
		points[1] = endPos;
		
		// The speed value is the tween duration in seconds, so a larger value moves slower.
		TweenPosition tween = TweenPosition.Begin(gameObject, speed, endPos);
		tween.style = UITweener.Style.PingPong;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "char"){
			// On collision exit, the character is unparented back to the scene root.
			col.transform.parent = this.transform;
		}
	}
	
	void OnCollisionExit(Collision col)
	{
		if(col.gameObject.tag == "char"){
			col.transform.parent = null;
		}
	}
}
