using UnityEngine;

/// <summary>
/// Pulses the object's scale between its start size and start size times factor, one second each
/// way.
/// </summary>
public class MainMenuTextAnimation : MonoBehaviour 
{
    public float factor;

	// Use this for initialization
	void Start () 
    {
        Vector3 originalScale = transform.localScale;

        // For example factor 1.1 on scale (1,1,1) pulses to (1.1,1.1,1.1).
        Vector3 destionationScale = originalScale * factor;

        TweenScale ts = TweenScale.Begin(gameObject, 1, destionationScale);
        ts.method = UITweener.Method.EaseIn;
        ts.style = UITweener.Style.PingPong;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
