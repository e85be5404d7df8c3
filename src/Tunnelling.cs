using UnityEngine;

public class Tunnelling : MonoBehaviour {

	public float rotationSpeed;
	public float offsetSpeed;

	float offset;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Scrolls the main texture horizontally by offsetSpeed per second.
		offset += offsetSpeed * Time.deltaTime;
		renderer.material.SetTextureOffset("_MainTex", new Vector2(offset,0f));
	}
}
