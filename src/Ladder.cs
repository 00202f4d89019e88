/*
 * Lets the player climb a ladder. Top and bottom trigger callbacks highlight the ladder, arm it,
 * and set the direction: down from the top, up from the bottom. Clicking while armed starts a
 * coroutine that takes over the player's movement and, when going down, first walks them onto
 * DownPoint. It then moves them along the ladder until the opposite trigger ends the climb; an
 * upward climb finishes with a short step before control returns.
 */
using UnityEngine;
using System.Collections;

public class Ladder : MonoBehaviour
{
  #region member
  public float speed = 0.5f;
  public Color highLightColor = Color.cyan;
  private int mDirection = 1;

  private Transform mDownPoint;
  private HighlightableObject mHightlightObject;

  private Transform mTriggedObject;
  private bool mPrepare;
  private bool mTaking;

  void Start()
  {
    mHightlightObject = GetComponent<HighlightableObject>();
    mDownPoint = transform.Find("DownPoint");
  }

  void prepare()
  {
    mPrepare = true;
    mHightlightObject.ConstantOn(highLightColor);
  }

  /// <summary>
  /// When not climbing, this arms a downward climb; during an upward climb, reaching the top ends
  /// it.
  /// </summary>
  void OnTopTriggerEnter(Collider col)
  {
    if (!col.CompareTag("Player")) return;
    if (!mTaking)
    {
      prepare();
      mTriggedObject = col.transform;
      mDirection = -1;
    }
    if (mDirection == 1 && mTaking)
    {
      mTaking = false;
    }
  }

  /// <summary>
  /// The mirror of the top case: arms an upward climb, or ends a downward climb on arrival.
  /// </summary>
  void OnBottomTriggerEnter(Collider col)
  {
    if (!col.CompareTag("Player")) return;
    if (!mTaking)
    {
      prepare();
      mTriggedObject = col.transform;
      mDirection = 1;
    }
    if (mDirection == -1 && mTaking)
    {
      mTaking = false;
    }
  }

  void OnTopTriggerExit(Collider col)
  {
    if (!col.CompareTag("Player")) return;
    mPrepare = false;
    mHightlightObject.ConstantOff();
  }

  void OnBottomTriggerExit(Collider col)
  {
    if (!col.CompareTag("Player")) return;
    mPrepare = false;
    mHightlightObject.ConstantOff();
  }

  void OnMouseUp()
  {
    if (!mPrepare) return;

    mHightlightObject.ConstantOff();
    mPrepare = false;

    takeLadder();
  }

  void takeLadder()
  {
    mTaking = true;
    // Ends any climb coroutine still running before the new one starts.
    StopAllCoroutines();
    StartCoroutine(takingLadder());
  }

  IEnumerator takingLadder()
  {
    var controller = mTriggedObject.GetComponent<PlayerController>();
    var anim = mTriggedObject.GetComponent<Animator>();

    var dir = transform.forward * mDirection;

    // manualMove hands the player's movement to this coroutine until it is cleared at the end.
    controller.manualMove = true;

    // 사다리 바닥에 붙힙니다.
    if (mDirection == -1)
    {
      var diff = mDownPoint.position - mTriggedObject.position;
      // Steers the player until they are within 0.1 units of the down point (squared distance
      // 0.01), then stops them.
      while (diff.sqrMagnitude >= 0.01f)
      {
        diff = mDownPoint.position - mTriggedObject.position;
        controller.forceMove(diff.normalized);
        yield return null;
      }
      controller.forceMove(Vector3.zero);
    }

    mTriggedObject.forward = transform.up;

    yield return new WaitForSeconds(0.4f);
    anim.SetInteger("Take", mDirection);

    // Moves speed units per second along the ladder's forward axis, signed by direction, until the
    // opposite trigger clears mTaking; at 0.5, that is half a unit per second.
    while (mTaking)
    {
      mTriggedObject.Translate(dir * speed * Time.deltaTime, Space.World);
      yield return null;
    }

    anim.SetInteger("Take", 0);

    if (mDirection == 1)
    {
      // After climbing up, moves about 0.7 units along forward and then 0.3 units along up, each
      // at one unit per second.
      for (var theta = Time.deltaTime; theta <= 0.7f; theta += Time.deltaTime)
      {
        mTriggedObject.Translate(dir * Time.deltaTime, Space.World);
        yield return null;
      }

      dir = transform.up;
      for (var theta = Time.deltaTime; theta <= 0.3f; theta += Time.deltaTime)
      {
        mTriggedObject.Translate(dir * Time.deltaTime, Space.World);
        yield return null;
      }
    }

    controller.manualMove = false;
  }
  #endregion
}
