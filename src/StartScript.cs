/*
 * Allows every orientation except upside-down portrait, plays the intro movie full screen until
 * input cancels it, then loads scene 1.
 */
using UnityEngine;
using System.Collections;

public class StartScript : MonoBehaviour {

	private void Awake()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
		
		Screen.autorotateToPortraitUpsideDown = false;
	}
	
	IEnumerator Start () {
		Handheld.PlayFullScreenMovie ("1_v2.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);

		yield return new WaitForEndOfFrame();

		Application.LoadLevel(1);
	}
	
	void Update () {
		
	}
}
