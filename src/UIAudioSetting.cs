/*
 * Shows AudioManager's sound and music volumes on two sliders, and writes each slider's value back
 * whenever it changes.
 */
using UnityEngine;

public class UIAudioSetting : MonoBehaviour
{
    public UISlider soundBar;
    public UISlider musicBar;

	// Use this for initialization
	void Start ()
    {
        soundBar.value = AudioManager.sound;
        // Each slider is filled before its handler is added, so that first assignment cannot reach
        // OnChangeSound or OnChangeMusic.
        EventDelegate.Add(soundBar.onChange, OnChangeSound);

        musicBar.value = AudioManager.music;
        EventDelegate.Add(musicBar.onChange, OnChangeMusic);
    }
    void OnChangeSound()
    {
        AudioManager.sound = soundBar.value;
    }
    void OnChangeMusic()
    {
        AudioManager.music = musicBar.value;
    }
}
