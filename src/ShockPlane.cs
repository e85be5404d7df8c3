using UnityEngine;
using System.Collections;

public class ShockPlane : MonoBehaviour {

	public Texture[] textures;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(CycleTextures());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator CycleTextures()
	{
		int i = 0;
		while(true)
		{
			renderer.material.mainTexture = textures[i];
			yield return new WaitForSeconds(0.05f);
			// Only indices 0, 1 and 2 are used, so textures needs at least three entries and any
			// extra ones are never shown.
			i = i == 2 ? 0 : i + 1;
		}
	}
}
