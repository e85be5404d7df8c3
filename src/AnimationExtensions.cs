/*
 * Plays a clip by driving its normalized time from real elapsed time, so it advances even when
 * Time.timeScale is zero, and stops once a non-looping clip reaches its length.
 */
using UnityEngine;
using System.Collections;

public static class AnimationExtensions
{
	public static IEnumerator Play(Animation animation, string clipName)
	{
		AnimationState _currState = animation[clipName];
		bool isPlaying = true;
		float _progressTime = 0.0f;
		float _timeAtLastFrame = 0.0f;
		float _timeAtCurrentFrame = 0.0f;
		float deltaTime = 0.0f;

		animation.Play (clipName);

		_timeAtLastFrame = Time.realtimeSinceStartup;
		while (isPlaying)
		{
			_timeAtCurrentFrame = Time.realtimeSinceStartup;
			deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
			_timeAtLastFrame = _timeAtCurrentFrame;
			
			_progressTime += deltaTime;
			// Elapsed time over clip length, e.g. 0.5 seconds into a 2 second clip gives 0.25; a
			// looping clip resets elapsed time instead of stopping.
			_currState.normalizedTime = _progressTime / _currState.length;
			animation.Sample ();
			
			if (_progressTime >= _currState.length)
			{
				if (_currState.wrapMode != WrapMode.Loop)
				{
					isPlaying = false;
				}
				else
				{
					_progressTime = 0.0f;
				}
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		yield return null;
	}
}
