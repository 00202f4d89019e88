/*
 * Loads a scene after fading the screen to black over one second, through a singleton that is
 * created on demand on a GameObject named "SceneManager".
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour
{
  private static LevelManager gInstance;
  public static LevelManager instance
  {
    get
    {
      if (gInstance == null)
      {
        gInstance = FindObjectOfType<LevelManager>();
        if (gInstance == null)
        {
          gInstance = new GameObject("SceneManager").AddComponent<LevelManager>();
        }
      }
      return gInstance;
    }
  }

  public Coroutine loadLevel(string levelName)
  {
    return StartCoroutine(loading(levelName));
  }

  IEnumerator loading(string levelName)
  {
    // Waiting on the fade means the scene changes only once the screen is fully black.
    yield return CameraFade.instance.fade(Color.clear, Color.black, 1.0f);
    Application.LoadLevel(levelName);
  }
}
