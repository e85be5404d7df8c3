/*
 * Forces the rigidbody to sleep every frame until sleepTime seconds have passed.
 */
using UnityEngine;

public class GoodNight : MonoBehaviour
{
    private float t;
    public float sleepTime = 1f;

    void Start ()
    {
        rigidbody.Sleep();
    }

    void Update ()
    {
        t += Time.deltaTime;

        if (t < sleepTime)
        {
            rigidbody.Sleep();
        }
    }
}
