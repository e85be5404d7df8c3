using UnityEngine;
using System.Collections;

public class ShockPot : MonoBehaviour {

	private GameObject thunder;
	
	// Use this for initialization
	void Start () {
		// Expects a direct child named Thunder, which starts hidden.
		thunder = transform.FindChild("Thunder").gameObject;
		thunder.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		string tag = other.gameObject.tag;
		// Only objects tagged char start the coroutine.
		if(tag == "char")
		{
			StartCoroutine(ThunderAparkat());
		}
	}
	
	IEnumerator ThunderAparkat()
	{
		yield return new WaitForSeconds(0);
	}
}
