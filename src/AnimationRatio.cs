/*
 * Sets the default clip's playback speed once, at startup.
 */
using UnityEngine;

public class AnimationRatio : MonoBehaviour {
	
	public float animationSpeed = 1.0f;

	void Start () {
		animation[animation.clip.name].speed = animationSpeed;
	}
	
	void Update () {
	
	}
}
