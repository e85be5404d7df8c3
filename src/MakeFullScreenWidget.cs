using UnityEngine;

/// <summary>
/// Sizes the object to the screen in pixels, for widgets under a pixel-scaled root.
/// </summary>
public class MakeFullScreenWidget : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        transform.localScale = new Vector3(Screen.width, Screen.height, 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
