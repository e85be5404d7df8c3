/*
 * Makes a platform give way: the first contact from a "char"-tagged object plays a slowed
 * "Fragile" animation and then drops the rigidbody under gravity. Contact with layer 14 makes the
 * collider a trigger.
 */
using UnityEngine;
using System.Collections;

public class FragilePlatform : MonoBehaviour {

    private ParticleSystem platformdestroy;
    private bool isTriggered;
    // Use this for initialization
    void Start () {
        // Plays the shake at half speed.
        animation["Fragile"].speed = 0.5f;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "char" && !isTriggered)
        {
            StartCoroutine(Fragile());
            // Ensures the collapse starts only once.
            isTriggered = true;
        }
        if (col.gameObject.layer == 14)
        {
            patla();
        }
    }
    private void patla()
    {
        gameObject.collider.isTrigger = true;
    }

    private IEnumerator Fragile() {
        yield return new WaitForSeconds(0.1f);
        animation.Play("Fragile");
        yield return new WaitForSeconds(0.5f);
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
    }
}
