using UnityEngine;
using System.Collections;

public class Auto {

	/// <summary>
	/// Scales the transform's localScale to the target over the seconds, frame by frame on
	/// Time.deltaTime, as the Invoke that follows it in NetworkPopup_Controller runs on scaled time.
	/// </summary>
	public static IEnumerator ScaleTo(Transform t, Vector3 scale, float seconds)
	{
		Vector3 start = t.localScale;
		float elapsed = 0f;
		while(elapsed < seconds)
		{
			yield return null;
			elapsed += Time.deltaTime;
			t.localScale = start + (scale - start) * Mathf.Min(elapsed / seconds, 1f);
		}
		t.localScale = scale;
	}
}
