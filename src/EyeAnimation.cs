/*
 * Makes an eye blink by toggling the alpha of an overlay sprite on a timer driven by
 * RealTime.deltaTime. The overlay is hidden for a random whole number of seconds, then shown for
 * closeTime, twice as long on the very first blink.
 */
using UnityEngine;

public class EyeAnimation : MonoBehaviour
{

    public UISprite eyeSprite;
    public float closeTime = 0.15f;
    public float firstEyeAnimationTime = 2f;

    public int nextMinAnimationTime = 2;
    public int nextMaxAnimationTime = 6;

    bool isFirstClose = true;

    float timer = 0;
    float nextAnimationTime;
    bool isClosed = false;
	// Use this for initialization
	void Start () {
        nextAnimationTime = firstEyeAnimationTime;
        // The eye starts open (overlay hidden) and the first blink comes after
        // firstEyeAnimationTime.
        eyeSprite.alpha = 0;
    }
	
	// Update is called once per frame
	void Update () {
        timer += RealTime.deltaTime;
        if (timer > nextAnimationTime)
        {
            if (isClosed)
            {
                // The integer Random.Range excludes its upper bound, so with 2 and 6 the open gap
                // is 2, 3, 4 or 5 seconds.
                nextAnimationTime = System.Convert.ToSingle(Random.Range(nextMinAnimationTime, nextMaxAnimationTime));
                isClosed = false;
                eyeSprite.alpha = 0;
            }
            else
            {
                // With the default closeTime of 0.15, the first blink lasts 0.3 s and later ones
                // 0.15 s.
                if (isFirstClose)
                    nextAnimationTime = closeTime * 2;
                else
                    nextAnimationTime = closeTime;
                isFirstClose = false;
                isClosed = true;
                eyeSprite.alpha = 1;
            }
            timer = 0;
        }
	}
}
