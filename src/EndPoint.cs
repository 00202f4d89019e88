/*
 * Acts as a spinning level goal. When the Player arrives, it moves to a spot in front of the
 * perspective rig and switches to a 3D view if needed. It then zooms and waits for the player's
 * celebration. Finally it fades to black, records the stage as cleared with its star count, and
 * loads "scMain".
 */
using UnityEngine;
using System.Collections;

public class EndPoint : MonoBehaviour
{
  #region member
  public int currentLevel;
  public int findStarCount;
  public float rotateSpeed = 2.0f;

  private Transform mTransform;

  void Start()
  {
    mTransform = transform;
  }

  // 플레이어가 도착하면
  IEnumerator OnTriggerEnter(Collider col)
  {
    if (!col.CompareTag("Player")) yield break;

    // Each yield waits for the coroutine returned by its call, so these steps run in order;
    // moveCenter runs alongside them.
    PerspectiveManager.instance.offset = new Vector3(0, 0.67f, 0);
    StartCoroutine(moveCenter());
    if (!PerspectiveManager.is3D)
    {
      yield return PerspectiveManager.instance.switchView(new Vector3(45, 45, 0), false);
    }
    PerspectiveManager.instance.zoomOn(0.5f);
    yield return new WaitForSeconds(0.5f);
    yield return col.GetComponent<PlayerController>().exult();

    yield return CameraFade.instance.fade(Color.clear, Color.black, 1.0f);

    var data = new StageData();
    data.stageNumber = currentLevel;
    data.state = StageData.State.Clear;
    data.starCount = findStarCount;
    StageManager.instance.setStageData(data);

    Application.LoadLevel("scMain");
  }

  IEnumerator moveCenter()
  {
    // Reparenting makes the goal position, 4 units forward and 0.2 up, relative to the perspective
    // manager.
    transform.parent = PerspectiveManager.instance.transform;
    var from = mTransform.localPosition;
    var to = Vector3.forward * 4 + Vector3.up * 0.2f;
    for (var theta = Time.deltaTime; theta <= 1.0f; theta += Time.deltaTime)
    {
      mTransform.localPosition = Vector3.Lerp(from, to, theta);
      yield return null;
    }
    transform.localPosition = to;
  }

  void Update()
  {
    // The angles swing with the cosine and sine of time times rotateSpeed; at speed 2, one full
    // cycle takes about 3.14 seconds.
    var rot = Time.time * rotateSpeed;
    mTransform.rotation = Quaternion.Euler(
      Mathf.Cos(rot) * 360.0f,
      Mathf.Sin(rot) * 180.0f,
      0.0f);
  }
  #endregion
}
