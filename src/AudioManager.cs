/*
 * Holds the sound-effect and music volumes in a singleton that is created on demand, and saves
 * them in PlayerPrefs under "sound" and "music". The static getters run Start on first use, so
 * saved values load before Unity calls Start. The setters save each change at once.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
  #region static
  private static AudioManager gInstance;
  public static AudioManager instance
  {
    get
    {
      // Reuses an instance already in the scene; if there is none, creates a new GameObject to
      // host one.
      if (gInstance == null)
      {
        gInstance = FindObjectOfType<AudioManager>();
        if (gInstance == null)
        {
          gInstance = new GameObject("AudioManager").AddComponent<AudioManager>();
        }
      }
      return gInstance;
    }
  }

  public static float sound
  {
    get
    {
      // Start checks mStarted, so the later call from Unity does nothing.
      if (!instance.mStarted)
      {
        instance.Start();
      }
      return instance.mSound;
    }
    set
    {
      instance.mSound = value;
      PlayerPrefs.SetFloat("sound", value);
    }
  }

  public static float music
  {
    get
    {
      if (!instance.mStarted)
      {
        instance.Start();
      }
      return instance.mMusic;
    }
    set
    {
      instance.mMusic = value;
      PlayerPrefs.SetFloat("music", value);
    }
  }
  #endregion

  #region member
  private bool mStarted;
  private float mSound;
  private float mMusic;

  void Start()
  {
    if (mStarted) return;

    // Assigning through the static setters writes each loaded value back to PlayerPrefs; a missing
    // key gives 1.0, which is full volume.
    music = PlayerPrefs.GetFloat("music", 1.0f);
    sound = PlayerPrefs.GetFloat("sound", 1.0f);

    mStarted = true;
  }

  // 현재 위치에서 소리 재생
  public void playFx(AudioClip clip, Vector3 pos)
  {
    AudioSource.PlayClipAtPoint(clip, pos, sound);
  }

  /// <summary>
  /// Plays at the music volume, not the sound volume.
  /// </summary>
  public void play(AudioClip clip, Vector3 pos)
  {
    AudioSource.PlayClipAtPoint(clip, pos, music);
  }
  #endregion
}
