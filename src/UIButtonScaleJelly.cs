/*
 * Keeps a target's local scale wobbling around its resting value by writing a TweenScale's value
 * every frame from a coroutine. Enabling captures the resting scale once, finds or adds the
 * TweenScale, then starts the loop. Disabling stops the loop and puts the resting scale back. A
 * press raises a flag that the loop turns into a short, fading burst of faster, larger wobble.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("NGUI/Interaction/Button Scale Jelly")]
public class UIButtonScaleJelly : MonoBehaviour
{
	public Transform tweenTarget;
    private TweenScale mTweenScale;
	private Vector3 mScale;
    private bool mStarted = false;
    private bool mFlicking = false;

    public float jellySpeed = 7.0f;
    public float addtiveScale = 0.07f;
    public float flickDelay = 0.5f;

	void Start ()
	{
        if (!mStarted)
        {
            mStarted = true;
            if (tweenTarget == null) tweenTarget = transform;
            // This is captured only once, so every later enable wobbles around and restores this
            // first scale.
            mScale = tweenTarget.localScale;
        }
	}
	
	void OnEnable()
	{
        if (!mStarted) Start();

        if (mTweenScale == null)
        {
            mTweenScale = tweenTarget.GetComponent<TweenScale>();
            if (mTweenScale == null) mTweenScale = tweenTarget.gameObject.AddComponent<TweenScale>();
        }

        StartCoroutine(jellying());
	}

	void OnDisable()
    {
        StopAllCoroutines();

		if (mStarted && tweenTarget != null)
		{
			TweenScale ts = tweenTarget.GetComponent<TweenScale>();
			
			if (ts != null)
			{
				ts.value = mScale;
				ts.enabled = false;
			}
		}
	}

	void OnPress (bool isPressed)
	{
        if (!enabled) return;

        if (!mStarted) Start();

        mFlicking = true;
	}

    IEnumerator jellying()
    {
        // A random starting phase keeps several buttons from wobbling in step.
        float t = Random.Range(0f, 1f);
        float flickTimer = 0;
        float flickRate = 0;

        while (true)
        {
            // flicking flow
            if (mFlicking)
            {
                flickTimer = flickDelay;
                mFlicking = false;
            }
            flickTimer -= RealTime.deltaTime;
            flickTimer = Mathf.Max(flickTimer, 0);
            // This falls linearly from 1 at a press to 0 after flickDelay seconds; with a delay of
            // 0.5, 0.25s after a press it gives 0.5.
            flickRate = flickTimer / flickDelay;

            t += RealTime.deltaTime * (flickRate * 25 + jellySpeed); 
            // Cosine on x and sine on y put the axes out of phase. The amplitude is addtiveScale
            // plus up to 0.1 during a flick.
            mTweenScale.value = new Vector3(Mathf.Cos(t), Mathf.Sin(t), 1) * (flickRate * 0.1f + addtiveScale) + mScale;

            yield return null;
        }
    }

}
