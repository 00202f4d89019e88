/*
 * Acts as a pressure plate: anything entering plays the click sound and the press animation. The
 * first Player or Monster to enter moves or rotates the target over about one second, while the
 * camera focuses and zooms on it.
 */
using UnityEngine;
using System.Collections;

public class Button : MonoBehaviour
{
  #region member
  public AudioClip audioClip;
  public Transform target;
  public bool isRotate;
  public Vector3 rotation;
  public bool isTranslate;
  public Vector3 position;

  private Animator mAnim;
  private bool mIsUse;

  void Start()
  {
    mAnim = GetComponent<Animator>();
  }

  IEnumerator OnTriggerEnter(Collider col)
  {
    if (audioClip)
    {
      AudioManager.instance.playFx(audioClip, target.position);
    }
    mAnim.SetBool("isPress", true);

    yield return new WaitForSeconds(0.5f);

    // mIsUse is set once and never cleared, so the target moves only once; later entries only
    // animate the plate.
    if (!mIsUse && (col.CompareTag("Player") || col.CompareTag("Monster")))
    {
      mIsUse = true;

      PerspectiveManager.instance.focusOn(target.position);
      PerspectiveManager.instance.zoomOn(2.0f);
      yield return new WaitForSeconds(1.0f);

      var fromRot = target.rotation;
      var fromPos = target.position;
      // theta grows by frame time, so the blend lasts about one second. The loop stops short of 1,
      // so the lines after it snap the target exactly onto its goal.
      for (var theta = Time.deltaTime; theta < 1.0f; theta += Time.deltaTime)
      {
        if (isTranslate)
        {
          target.position = Vector3.Lerp(fromPos, position, theta);
        }
        if (isRotate)
        {
          target.rotation = Quaternion.Slerp(fromRot, Quaternion.Euler(rotation), theta);
        }

        yield return null;
      }
      if (isTranslate)
      {
        target.position = position;
      }
      if (isRotate)
      {
        target.rotation = Quaternion.Euler(rotation);
      }

      PerspectiveManager.instance.zoomOff();
      PerspectiveManager.instance.focusOff();
    }

    yield return new WaitForSeconds(0.5f);

    mAnim.SetBool("isPress", false);
  }

  void OnDrawGizmos()
  {
    if (target == null) return;
    Gizmos.color = new Color(1.0f, 0.5f, 0.0f);
    var pos = target.position;
    Gizmos.DrawIcon(pos, "ico_button.psd", false);

    if (!isTranslate) return;
    Gizmos.DrawLine(pos, position);
    Gizmos.DrawIcon(position, "ico_button.psd", false);
  }
  #endregion
}
