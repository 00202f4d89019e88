/*
 * Runs a configured action on a target when any collider enters or exits this trigger, with an
 * optional delay. The action toggles the target's active state, spawns a prefab at its pose,
 * destroys it, sends a message, or fires an Animator trigger. excute is public, so it can also be
 * called directly.
 */
using UnityEngine;
using System.Collections;

public class EventTrigger : MonoBehaviour
{
  #region member
  public enum CollisionType { Enter, Exit }
  public enum EventType { Active, Instantiate, Destroy, Function, Animation }

  public CollisionType collisionType;
  public EventType eventType;
  public float delay;
  public Transform target;
  public Transform prefab;
  public new string name;

  void OnTriggerEnter()
  {
    if (collisionType == CollisionType.Enter)
    {
      excute();
    }
  }

  void OnTriggerExit()
  {
    if (collisionType == CollisionType.Exit)
    {
      excute();
    }
  }

  public void excute()
  {
    // A Destroy event clears target, so after one run every later call stops here.
    if (target == null) return;
    StartCoroutine(excuting());
  }

  IEnumerator excuting()
  {
    if (delay > 0)
    {
      yield return new WaitForSeconds(delay);
    }

    switch (eventType)
    {
      case EventType.Active:
        // Toggles rather than sets, so repeated triggers switch the target on and off in turn.
        target.gameObject.SetActive(!target.gameObject.activeSelf);
        break;
      case EventType.Instantiate:
        Instantiate(prefab, target.position, target.rotation);
        break;
      case EventType.Destroy:
        Destroy(target.gameObject);
        target = null;
        break;
      case EventType.Function:
        target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
        break;
      case EventType.Animation:
        target.GetComponent<Animator>().SetTrigger(name);
        break;
    }
  }
  #endregion
}
