using UnityEngine;

public class Tunnelling : MonoBehaviour {

	public float rotationSpeed;
	public float offsetSpeed;

	float k;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		k += offsetSpeed * Time.deltaTime;
		renderer.material.SetTextureOffset("_MainTex", new Vector2(k,0f));
	}
}
