/*
 * Makes a kabak bob vertically and sway side to side with ping-pong tweens of random duration, and
 * blink by swapping its texture.
 */
using UnityEngine;
using System.Collections;

public class D3TripKabak : MonoBehaviour
{

    private float speed;
    private float distance;

    public Texture eyeClosed;
    public Texture eyeOpen;

    public bool isMoving = true;
    // Use this for initialization
    void Start()
    {
        // Bob lasts 3.0 to 5.9 s over 3.0 to 7.9 units; sway runs three times faster.
        speed = Random.Range(30, 60) / 10f;
        distance = Random.Range(30, 80) / 10f;
        if (isMoving)
        {
            TweenPosition tp1 = TweenPosition.Begin(gameObject, speed, transform.localPosition + Vector3.up * distance);
            tp1.method = UITweener.Method.EaseInOut;
            tp1.style = UITweener.Style.PingPong;
        }
        Vector3 r1 = transform.rotation.eulerAngles;
        Vector3 r2 = r1;

        float up = 50;
        float forward = 0;

        // Yaw starts 50 degrees one way and swings 50 the other way; forward is 0, so roll stays
        // unchanged.
        r1 += Vector3.up * up;
        r2 += Vector3.down * up;

        r1 += Vector3.forward * forward;
        r2 += Vector3.back * forward;

        transform.rotation = Quaternion.Euler(r1);

        TweenRotation tr1 = TweenRotation.Begin(gameObject, speed / 3, Quaternion.Euler(r2));
        tr1.method = UITweener.Method.EaseInOut;
        tr1.style = UITweener.Style.PingPong;

        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        renderer.material.mainTexture = eyeClosed;

        yield return new WaitForSeconds(.1f);

        renderer.material.mainTexture = eyeOpen;

        // Eyes stay open 0.5 to 2.4 s, then a fresh Blink coroutine repeats the cycle.
        yield return new WaitForSeconds(.1f * Random.Range(5, 25));

        StartCoroutine(Blink());
    }
    // Update is called once per frame
    void Update()
    {

    }
}
