/*
 * Fades its renderer's white colour in or out over a given time, enabling it before showing and
 * disabling it after hiding.
 */
using UnityEngine;
using System.Collections;

public class WhiteScreen : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void EnableWhite(float time)
	{
		StartCoroutine(Animate(time, true));
	}

	IEnumerator Animate(float time, bool show)
	{
		Color tmp = Color.white;
		
		float iter = 1f;
		if(show)
		{
			tmp.a = 0f;
		}
		else
		{
			tmp.a = 1f;
			iter = -1f;
		}
		
		// Splits the fade over frames at the current frame time: 0.5 s at 0.02 s per frame gives
		// 25 steps of 0.04 alpha.
		float frames = time / Time.deltaTime;

		if(frames == 0f)
		{
			if(show)
			{
				renderer.enabled = true;
				tmp.a = 1f;
			}
			else
			{
				renderer.enabled = false;
				tmp.a = 0f;
			}

			renderer.material.color = tmp;
		}
		else
		{
			if(show)
			{
				renderer.enabled = true;
			}

			float amount = 1f * iter / frames;

			for(int i = 0; i < frames; i++)
			{
				tmp.a += amount;
				renderer.material.color = tmp;

				yield return new WaitForEndOfFrame();
			}

			if(!show)
			{
				renderer.enabled = false;
			}
		}
	}

	public void DisableWhite(float time)
	{
		StartCoroutine(Animate(time, false));
	}
}
