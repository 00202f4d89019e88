/*
 * Keeps its own game clock, advanced each frame by unscaled real time multiplied by its own
 * timeScale. It can therefore be slowed or paused apart from Time.timeScale. WaitForSeconds yields
 * until this clock has moved on by the given amount.
 */
using UnityEngine;
using System.Collections;

// 사용자 정의 Time
public class GameTime : MonoBehaviour
{
  #region static
  private static GameTime gInstance;
  public static GameTime instance
  {
    get
    {
      if (gInstance == null)
      {
        gInstance = FindObjectOfType<GameTime>();
        if (gInstance == null)
        {
          gInstance = new GameObject("GameTime").AddComponent<GameTime>();
        }
      }
      return gInstance;
    }
  }

  public static float timeScale
  {
    get { return instance.mGameScale; }
    set
    {
      instance.mGameScale = value;
    }
  }

  public static float deltaTime
  {
    get { return instance.mGameDelta; }
  }

  public static float time
  {
    get { return instance.mGameTime; }
  }

  public static float fixedDeltaTime
  {
    // Physics step length scaled by the game clock's timeScale.
    get { return Time.fixedDeltaTime * timeScale; }
  }
  #endregion

  #region member
  private float mGameDelta;
  private float mGameTime;
  private float mGameScale = 1.0f;

  void Update()
  {
    var time = mGameTime + Time.unscaledDeltaTime * timeScale;
    // The per-frame delta is clamped to 0..1, so a 2-second hitch reports 1, while mGameTime still
    // advances by the full amount.
    mGameDelta = Mathf.Clamp01(time - mGameTime);
    mGameTime = time;
  }
  #endregion

  public static Coroutine WaitForSeconds(float time)
  {
    return instance.StartCoroutine(coWaitForSeconds(time));
  }

  static IEnumerator coWaitForSeconds(float time)
  {
    // Adds up game deltas frame by frame; with timeScale at 0, the wait never ends.
    for (var t = deltaTime; t < time; t += deltaTime)
    {
      yield return null;
    }
  }
}
