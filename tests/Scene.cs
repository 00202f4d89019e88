using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts in an empty scene with PlayerPrefs in a file of its own.
public abstract class Scene
{
  protected Scene()
  {
    PlayerPrefs.file = Path.GetTempFileName();
    PerspectiveManager.is3D = true;
    Screen.SetResolution(1920, 1080, false);
    Host.NewScene("scTest");
  }

  // Builds scMain and shows each card after its first frame.
  protected static string[] Shown()
  {
    var cards = Scenes.MainMenu();
    Host.Step();
    return cards.Select(Scenes.Shown).ToArray();
  }

  protected static void Close(float expected, float actual) => Assert.Equal(expected, actual, 0.01f);
  protected static void Close(Vector3 expected, Vector3 actual)
  {
    Close(expected.x, actual.x);
    Close(expected.y, actual.y);
    Close(expected.z, actual.z);
  }
  protected static void Close(Quaternion expected, Quaternion actual)
  {
    Close(expected * Vector3.forward, actual * Vector3.forward);
    Close(expected * Vector3.up, actual * Vector3.up);
  }
}

// Receives the test's messages: how many came and the last value.
public class Probe : MonoBehaviour
{
  public int calls;
  public object last;
  void Hit(object value)
  {
    calls++;
    last = value;
  }
}
