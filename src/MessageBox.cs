/*
 * Shows a speech bubble that follows its owner on screen, above its rendered bounds, and types the
 * owner's messages one character every 0.1 seconds. Next shows the next message, or closes once
 * none remain. The box also closes after hideTime seconds idle, and hovering restarts that
 * countdown. Closing plays the pop effect with isShow off, tells the owner, and destroys the box.
 */
using UnityEngine;
using System.Collections;

public class MessageBox : MonoBehaviour
{
  [HideInInspector]
  public Messenger owner;
  public float hideTime = 3.0f;
  private Vector3 mOffset = Vector3.zero;
  private int mIndex;

  private Camera mUICamera;
  private Camera mMainCamera;
  private Transform mTarget;
  private Transform mTransform;

  private float mTimer;

  IEnumerator Start()
  {
    mUICamera = UICamera.mainCamera;
    mMainCamera = GameObject.FindWithTag("MainCamera").camera;
    mTransform = transform;
    mTarget = owner.transform;
    // Starts from the first renderer's bounds and grows them to cover every child renderer; half
    // their height lifts the bubble.
    var bounds = mTarget.GetComponentInChildren<Renderer>().bounds;
    foreach (var r in mTarget.GetComponentsInChildren<Renderer>())
    {
      bounds.Encapsulate(r.bounds);
    }
    mOffset.y = bounds.extents.y;
    mIndex = 0;
    mTimer = hideTime;

    yield return GetComponent<PopEffect>().Play();
    Next();
  }

  void Update()
  {
    if ((mTimer -= Time.deltaTime) <= 0)
    {
      StartCoroutine(close());
      // MaxValue keeps the countdown from starting close again.
      mTimer = float.MaxValue;
    }

    // 타겟 위 바운드 만큼 올림
    Vector2 pos = mMainCamera.WorldToScreenPoint(
      mTarget.position + mOffset
    );

    // A main-camera screen point is turned into UI-camera world space, so the bubble stays drawn
    // over the target.
    mTransform.position = mUICamera.ScreenToWorldPoint(pos);
  }

  public void Next()
  {
    // Stops the previous message's typing, so two messages never type over each other.
    StopAllCoroutines();
    StartCoroutine(next());
  }

  void OnHover()
  {
    mTimer = hideTime;
  }

  public IEnumerator next()
  {
    mTimer = hideTime;

    // Once every message has been shown, Next closes the box instead of typing.
    if (mIndex >= owner.messages.Length)
    {
      StartCoroutine(close());
      yield break;
    }

    var nextStr = owner.messages[mIndex++];
    var displayedStr = string.Empty;
    for (var i = 0; i < nextStr.Length; ++i)
    {
      displayedStr += nextStr[i];
      GetComponentInChildren<UILabel>().text = displayedStr;
      // Restarts the auto-hide countdown per character, so it ends only after the whole message.
      mTimer = hideTime;
      yield return new WaitForSeconds(0.1f);
    }
  }

  public IEnumerator close()
  {
    PopEffect effect = GetComponent<PopEffect>();
    effect.isShow = false;

    yield return effect.Play();

    owner.OnEnd();

    Destroy(gameObject);
  }
}
