/*
 * Animates a uniform scale along a quadratic curve lasting time seconds. It either pops in from 0
 * to 1 (isShow) or out from 1 to 0, then sends functionName to target with this component as the
 * argument.
 */
using UnityEngine;
using System.Collections;

public class PopEffect : MonoBehaviour
{
    public bool isShow = true;
    public bool autoPlay;
    public float maxScale;
    public float time;
    public GameObject target;
    public string functionName;

    private Transform mTransform;

    void Start()
    {
        if(autoPlay)
        {
            Play();
        }
    }

    public Coroutine Play()
    {
        return StartCoroutine(effect());
    }

    IEnumerator effect()
    {
        mTransform = transform;
        float startTime = Time.time;
        // The curve v(t) = 1 + a·t² + b·t gives 1 at t = 0, maxScale at t = time/2 and 0 at t =
        // time. For example, maxScale 1.2 and time 1 give a = -2.8, b = 1.8 and v(0.5) = 1.2.
        float a = 2 * (1 - 2 * maxScale) / (time * time);
        float b = (4 * maxScale - 3) / time;
        
        while(true)
        {
            float lerpTime = Time.time - startTime;
            float v = 1f;
            if(isShow)
            {
                // Showing runs the curve backward, from 0 through maxScale to 1. When the curve
                // ends, the scale is snapped to exactly one or zero.
                lerpTime = time - lerpTime;
            }

            v += (a * (lerpTime * lerpTime) + b * lerpTime);
            mTransform.localScale = new Vector3(v, v, v);

            if(isShow && lerpTime < 0)
            {
                mTransform.localScale = Vector3.one;
                break;
            }

            if(!isShow && lerpTime > time)
            {
                mTransform.localScale = Vector3.zero;
                break;
            }

            yield return null;
        }

        if(target)
        {
            target.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
