/*
 * Forwards trigger enter or exit events, chosen by type, to a named method on the target. The
 * colliding collider is passed as the argument, and objects that lack the method are ignored.
 */
using UnityEngine;

public class FunctionTrigger : MonoBehaviour
{
  public enum TriggerType { Enter, Exit }
  public GameObject target;
  public TriggerType type;
  public new string name;

  void OnTriggerEnter(Collider col)
  {
    if (type != TriggerType.Enter) return;
    // 진입 처리
    target.SendMessage(name, col, SendMessageOptions.DontRequireReceiver);
  }

  void OnTriggerExit(Collider col)
  {
    if (type != TriggerType.Exit) return;
    // 진출 처리
    target.SendMessage(name, col, SendMessageOptions.DontRequireReceiver);
  }
}
