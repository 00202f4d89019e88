/*
 * Eases the camera each frame toward the Player-tagged object, plus an offset turned by the
 * camera's own rotation.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
  #region member
  public float smooth;
  public Vector3 offset;

  private Transform mTransform;
  private Transform mPlayer;

  void Awake()
  {
    mTransform = transform;
    mPlayer = GameObject.FindGameObjectWithTag("Player").transform;
  }

  void Update()
  {
    TrackPlayer();
  }

  void TrackPlayer()
  {
    var view =
      mPlayer.position +
      mTransform.rotation * offset;

    // Each frame moves a fraction of the remaining gap. With smooth 5 at 60 fps, that is about 8%
    // per frame; any factor above 1 acts as an instant snap.
    mTransform.position = Vector3.Lerp(
      mTransform.position,
      view,
      Time.deltaTime * smooth
    );
  }
  #endregion
}
