using UnityEngine;

public class offsettAnimation : MonoBehaviour {
	
	public float offsetSpeed = 1;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Grows with elapsed time; offsetSpeed 0.5 gives 1.5 after 3 s.
		float Offset = Time.time * offsetSpeed;
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(Offset , 0));
	}
}
