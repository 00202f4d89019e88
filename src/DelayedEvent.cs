/*
 * Runs one configured action once, after the object starts: activating, deactivating or animating
 * a target, loading a level through the fading LevelManager, or sending a message.
 */
using UnityEngine;
using System.Collections;

public class DelayedEvent : MonoBehaviour
{
  public enum EventType
  {
    Animation,
    Active,
    Deactive,
    LoadLevel,
    Function
  }
  public EventType eventType;
  public float delay;
  public Transform target;
  public new string name;

  IEnumerator Start()
  {
    // Waits one physics step first, so even a zero delay acts only after the first fixed update.
    yield return new WaitForFixedUpdate();

    if (delay > 0)
    {
      yield return new WaitForSeconds(delay);
    }
    excuting();
  }

  void excuting()
  {
    switch (eventType)
    {
      // Active, Deactive and Animation quietly do nothing when target is unset.
      case EventType.Active:
        if (target == null) break;
        target.gameObject.SetActive(true);
        break;
      case EventType.Deactive:
        if (target == null) break;
        target.gameObject.SetActive(false);
        break;
      case EventType.Animation:
        if (target == null) break;
        target.GetComponent<Animator>().SetTrigger(name);
        break;
      case EventType.LoadLevel:
        var targetName = name;
        // An empty name reloads the current level.
        if (string.IsNullOrEmpty(targetName))
        {
          targetName = Application.loadedLevelName;
        }
        LevelManager.instance.loadLevel(targetName);
        break;
      case EventType.Function:
        target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
        break;
    }
  }
}
