/*
 * Fades the screen between two colours by drawing a full-screen quad after each frame renders,
 * moving the colour over the given duration. fade returns the coroutine, so callers can yield
 * until the fade ends. The singleton falls back to adding itself to the MainCamera-tagged object.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class CameraFade : MonoBehaviour
{
  #region static
  private static CameraFade gInstance;
  public static CameraFade instance
  {
    get
    {
      if (gInstance == null)
      {
        gInstance = FindObjectOfType<CameraFade>();
        if (gInstance == null)
        {
          gInstance = GameObject.FindGameObjectWithTag("MainCamera").AddComponent<CameraFade>();
        }
      }
      return gInstance;
    }
  }
  #endregion

  #region member
  public bool awakeWithFade;
  public Material material;

  void Start()
  {
    // Claims the singleton; OnDestroy clears it only while this instance still holds it.
    gInstance = this;

    if (awakeWithFade)
    {
      fade(Color.black, Color.clear, 1.0f);
    }
  }

  void OnDestroy()
  {
    if (gInstance == this)
    {
      gInstance = null;
    }
  }

  IEnumerator fading(Color from, Color to, float duration)
  {
    var color = from;
    // time starts at one frame's delta and stays at or below duration, so the last colour may stop
    // just short of to. After the loop ends, no quad is drawn.
    for (var time = Time.deltaTime; time <= duration; time += Time.deltaTime)
    {
      // Waiting for the end of the frame makes the quad draw over the image that has already been
      // rendered.
      yield return new WaitForEndOfFrame();

      color = Color.Lerp(from, to, time / duration);

      GL.PushMatrix();
      GL.LoadOrtho();
      material.SetPass(0);

      GL.Begin(GL.TRIANGLE_STRIP);
      GL.Color(color);

      // LoadOrtho maps 0..1 to the screen, so these four corners, in strip order, cover the whole
      // screen.
      GL.Vertex3(1, 0, 0);
      GL.Vertex3(0, 0, 0);
      GL.Vertex3(1, 1, 0);
      GL.Vertex3(0, 1, 0);

      GL.End();

      GL.PopMatrix();
    }
  }

  public Coroutine fade(Color from, Color to, float duration = 2)
  {
    return StartCoroutine(fading(from, to, duration));
  }
  #endregion
}
