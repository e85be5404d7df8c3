/*
 * Places this widget at the screen point of a viewport position and makes it half transparent.
 */
using UnityEngine;

public class PlatformArrows : MonoBehaviour {

	Camera cam;
	public Vector3 screenPos;

	void Start () {
		cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		Vector3 viewPos = cam.ViewportToScreenPoint(screenPos);
		// Both axes use the height ratio, so a 1456-pixel-high screen halves each.
		viewPos.x *= 728f / Screen.height;
		viewPos.y *= 728f / Screen.height;
		transform.localPosition = viewPos;
		GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.5f);
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
