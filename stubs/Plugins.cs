// Stand-ins for the outside packages the scripts use: NGUI's UICamera, UILabel, UISlider,
// EventDelegate, TweenScale and RealTime, the highlighting effect's HighlightableObject and the
// SSAO image effect's SSAOEffect. They keep state and run callbacks; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
  // The camera on the first UICamera in the scene.
  public static Camera mainCamera => FindObjectOfType<UICamera>()?.camera;
}

public class UILabel : MonoBehaviour
{
  public string text;
}

public class UISlider : MonoBehaviour
{
  float mValue;
  public List<EventDelegate> onChange = new List<EventDelegate>();

  // A changed value runs the onChange callbacks.
  public float value
  {
    get => mValue;
    set
    {
      if (mValue == value) return;
      mValue = value;
      foreach (var d in onChange.ToArray()) d.callback();
    }
  }
}

public class EventDelegate
{
  public delegate void Callback();
  internal Callback callback;

  public static EventDelegate Add(List<EventDelegate> list, Callback callback)
  {
    var d = new EventDelegate { callback = callback };
    list.Add(d);
    return d;
  }
}

// Its value is the scale of its object.
public class TweenScale : MonoBehaviour
{
  public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
}

public static class RealTime
{
  public static float deltaTime => Time.unscaledDeltaTime;
}

public class HighlightableObject : MonoBehaviour
{
  // Kept for the host: whether the constant highlight is on, and its colour.
  public bool on;
  public Color color;
  public void ConstantOn(Color c)
  {
    on = true;
    color = c;
  }
  public void ConstantOff() => on = false;
}

public class SSAOEffect : MonoBehaviour
{
  public float m_OcclusionAttenuation = 1;
}
