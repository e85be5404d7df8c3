/*
 * Shakes the camera and flashes a vignette as one repeating effect. StartShake launches DoEffect,
 * which saves the rotation, starts the shake and vignette coroutines, plays the audio and restarts
 * itself every 1.5 seconds while willShake stays true. StopShake clears the flag and stops
 * DoEffect, but shake or vignette passes already running finish on their own.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {

	float ShakeDecay;
	float ShakeIntensity;
	Quaternion OriginalRot;

	private UIWidget vignette;
		
	bool willShake=false;
	
	// Use this for initialization
	void Start () {
		vignette = GameObject.Find("vignette").GetComponent<UIWidget>();
		vignette.color = new Color(1 , 1 , 1 , 0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	#region shakeycam
	public void StartShake()
	{
		// The flag keeps a second cycle from starting while one is active.
		if(!willShake)
			StartCoroutine("DoEffect");
	}
	
	public void StopShake() // SHAKE STOP
	{
		willShake=false;
		StopCoroutine("DoEffect");
	}
	
	IEnumerator DoEffect()
	{	
		if(!willShake){
			willShake=true;
			OriginalRot = transform.rotation;
			ShakeIntensity = .04f;
			ShakeDecay = 0.005f;
			StartCoroutine(Shake());
			StartCoroutine(ShowVignette());
			audio.Play();
			yield return new WaitForSeconds(1.5f);
			if(willShake){
				willShake=false;
				StartCoroutine("DoEffect");
			}
		}
	}
	
	IEnumerator ShowVignette()
	{
		float amount = 0.1f;
		int f = 5;
		Color c = new Color(1 , 1 , 1 , 0);
		// Alpha climbs by 0.1 five times to 0.5 over 0.125 seconds, holds for 0.05 seconds, then
		// falls back to zero.
		for(int i=0;i<f;i++){
			c.a += amount;
			vignette.color = c;
			yield return new WaitForSeconds(0.025f);
		}
		yield return new WaitForSeconds(0.05f);
		for(int i=0;i<f;i++){
			c.a -= amount;
			vignette.color = c;
			yield return new WaitForSeconds(0.025f);
		}
	}
	
	IEnumerator Shake()//The shake is done my applying the values to the rotation and slowly reduce it by the decay value. 
	{
		while (ShakeIntensity > 0){
			transform.rotation = new Quaternion(OriginalRot.x + Random.Range(-ShakeIntensity,ShakeIntensity)*.2f,
			                                    OriginalRot.y + Random.Range(-ShakeIntensity,ShakeIntensity)*.2f,
			                                    OriginalRot.z + Random.Range(-ShakeIntensity,ShakeIntensity)*.2f, 
			                                    OriginalRot.w + Random.Range(-ShakeIntensity,ShakeIntensity)*.2f);
		
			// Starting at 0.04 with a 0.005 decay, the loop runs about eight steps, roughly 0.4
			// seconds.
			ShakeIntensity -= ShakeDecay;
			yield return new WaitForSeconds(0.05f);
		}
	}
	#endregion
}
