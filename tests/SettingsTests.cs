/*
 * Tests settings and timing. Volumes are kept in PlayerPrefs under "sound" and "music" and default
 * to 1. UI sliders read and write those volumes. GraphicSetting sets resolution and quality, the
 * quality level also coming from its object's name. The GameTime clock scales, caps and pauses
 * time, and coroutine waits follow it.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class SettingsTests : Scene
{
  [Fact]
  public void VolumesDefaultToOneAreSavedAndUsedForOneShots()
  {
    Assert.Equal(1.0f, AudioManager.sound);
    Assert.Equal(1.0f, AudioManager.music);
    AudioManager.sound = 0.3f;
    Assert.Equal(0.3f, PlayerPrefs.GetFloat("sound", -1));

    Host.NewScene("scMain");
    // Assigning the same file reloads it, so the saved 0.3 has to come back from disk.
    PlayerPrefs.file = PlayerPrefs.file; // a restart reads the same file again
    Assert.Equal(0.3f, AudioManager.sound);

    var clip = new AudioClip();
    AudioManager.instance.playFx(clip, new Vector3(1, 2, 3));
    Assert.Same(clip, AudioSource.lastClip);
    Assert.Equal(new Vector3(1, 2, 3), AudioSource.lastPosition);
    // playFx uses the sound volume, while play here plays at 1.0.
    Assert.Equal(0.3f, AudioSource.lastVolume);
    AudioManager.instance.play(clip, Vector3.zero);
    Assert.Equal(1.0f, AudioSource.lastVolume);
  }

  [Fact]
  public void SlidersShowAndSetTheVolumes()
  {
    PlayerPrefs.SetFloat("sound", 0.3f);
    PlayerPrefs.SetFloat("music", 0.6f);
    var setting = Scenes.Make("Audio").AddComponent<UIAudioSetting>();
    setting.soundBar = Scenes.Make("Sound").AddComponent<UISlider>();
    setting.musicBar = Scenes.Make("Music").AddComponent<UISlider>();
    Host.Step();
    Assert.Equal(0.3f, setting.soundBar.value);
    Assert.Equal(0.6f, setting.musicBar.value);

    // Setting a slider value writes straight through to the AudioManager and to PlayerPrefs.
    setting.soundBar.value = 0.4f;
    setting.musicBar.value = 0.5f;
    Assert.Equal(0.4f, AudioManager.sound);
    Assert.Equal(0.4f, PlayerPrefs.GetFloat("sound", -1));
    Assert.Equal(0.5f, AudioManager.music);
    Assert.Equal(0.5f, PlayerPrefs.GetFloat("music", -1));
  }

  [Fact]
  public void ResolutionAndQualityAreSet()
  {
    var setting = Scenes.Make("3").AddComponent<GraphicSetting>();
    setting.setResolution(800, 600);
    // setResolution also turns full screen on.
    Assert.Equal((800, 600, true), (Screen.width, Screen.height, Screen.fullScreen));
    setting.setQuality(2);
    Assert.Equal(2, QualitySettings.GetQualityLevel());

    // On click the object's name is parsed as the quality level: "3" gives 3. A non-number like
    // "High" throws FormatException and leaves the level unchanged.
    setting.SendMessage("OnClick");
    Assert.Equal(3, QualitySettings.GetQualityLevel());
    setting.name = "High";
    Assert.Throws<FormatException>(() => setting.SendMessage("OnClick"));
    Assert.Equal(3, QualitySettings.GetQualityLevel());

    Scenes.Make("Test").AddComponent<Test>();
    // With a Test component present, pressing key "4" selects quality level 4.
    Host.Press("4");
    Host.Step();
    Assert.Equal(4, QualitySettings.GetQualityLevel());
  }

  class Waiter : MonoBehaviour
  {
    public bool done;
    public IEnumerator Wait(float seconds)
    {
      yield return GameTime.WaitForSeconds(seconds);
      done = true;
    }
  }

  [Fact]
  public void GameTimeScalesClampsWaitsAndPauses()
  {
    GameTime.timeScale = 0.5f;
    Host.Step(0.1f, 10);
    // Ten steps of 0.1 s at scale 0.5 advance GameTime by 0.5 s.
    Close(0.5f, GameTime.time);
    Host.Step(3);
    // A 3 s frame at scale 0.5 gives deltaTime 1, not 1.5.
    Assert.Equal(1, GameTime.deltaTime);

    GameTime.timeScale = 1;
    var waiter = Scenes.Make("Waiter").AddComponent<Waiter>();
    Host.Step(0.125f);
    waiter.StartCoroutine(waiter.Wait(1.2f));
    // The 1.2 s wait is not done after 8 steps of 0.125 s (1.0 s), but it is done after 4 more
    // (1.5 s).
    Host.Step(0.125f, 8);
    Assert.False(waiter.done);
    Host.Step(0.125f, 4);
    Assert.True(waiter.done);

    var pauser = Scenes.Make("Pauser").AddComponent<Pauser>();
    waiter.done = false;
    waiter.StartCoroutine(waiter.Wait(1.2f));
    pauser.pause();
    // 100 paused steps (12.5 s) do not count toward the wait. Only the 1.5 s after resume
    // completes it.
    Host.Step(0.125f, 100);
    Assert.False(waiter.done);
    pauser.resume();
    Host.Step(0.125f, 12);
    Assert.True(waiter.done);
  }
}
