/*
 * Outlines the object in color while the mouse is over it. When always is set, the outline stays
 * on for good and hover is ignored.
 */
using UnityEngine;

[RequireComponent(typeof(HighlightableObject))]
public class Highlighting : MonoBehaviour
{
  #region member
  public Color color = Color.yellow;
  public bool always;

  private HighlightableObject mHightlightObject;

  void Start()
  {
    mHightlightObject = GetComponent<HighlightableObject>();

    if (always)
    {
      mHightlightObject.ConstantOn(color);
    }
  }

  void OnMouseEnter()
  {
    if (always) return;
    mHightlightObject.ConstantOn(color);
  }

  void OnMouseExit()
  {
    if (always) return;
    mHightlightObject.ConstantOff();
  }
  #endregion
}
