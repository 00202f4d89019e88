/*
 * When the mouse is released over this collider, fires an Animator trigger or sends the message
 * named by name to the target. The target defaults to this object.
 */
using UnityEngine;

public class ClickTrigger : MonoBehaviour
{
  #region member
  public enum TriggerType
  {
    Function,
    Animator,
    Move
  }
  public TriggerType type;
  public GameObject target;
  public new string name;

  void Start()
  {
    if (target == null)
    {
      target = gameObject;
    }
  }

  void OnMouseUp()
  {
    switch (type)
    {
      case TriggerType.Animator:
        // Needs an Animator on the target.
        target.GetComponent<Animator>().SetTrigger(name);
        break;
      case TriggerType.Move:
        break;
      case TriggerType.Function:
        target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
        break;
    }
  }
  #endregion
}
