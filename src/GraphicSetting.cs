/*
 * Sets the fullscreen resolution or the quality level; on click, the quality index is parsed from
 * this GameObject's name, which must be an integer.
 */
using UnityEngine;

public class GraphicSetting : MonoBehaviour
{
  public void setResolution(int w, int h)
  {
    Screen.SetResolution(w, h, true);
  }

  public void setQuality(int level)
  {
    QualitySettings.SetQualityLevel(level);
  }

  void OnClick()
  {
    setQuality(int.Parse(name));
  }
}
