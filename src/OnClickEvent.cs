/*
 * Performs one configurable action when OnClick is received. excute waits for the next fixed
 * update, then for delay seconds if delay is positive, and excuting carries out the chosen
 * eventType. Depending on the type, the name field serves as the animator trigger, the level to
 * load or the message to send.
 */
using UnityEngine;
using System.Collections;

public class OnClickEvent : MonoBehaviour
{
    public enum EventType
    {
        Animation,
        Active,
        Deactive,
        LoadLevel,
        Function,
    }

    public EventType eventType;
    public float delay;
    public Transform target;
    public string name;

    void OnClick()
    {
        StartCoroutine(excute());
    }

    public IEnumerator excute()
    {
        yield return new WaitForFixedUpdate();
        if(delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        excuting();
    }

    void excuting()
    {
        switch(eventType)
        {
            case EventType.Active:
                {
                    // A break inside the case block also leaves the switch, so with no target,
                    // Active, Deactive and Animation do nothing.
                    if(!target)
                    {
                        break;
                    }
                    target.gameObject.SetActive(true);
                }
                break;
            case EventType.Deactive:
                {
                    if(!target)
                    {
                        break;
                    }
                    target.gameObject.SetActive(false);
                }
                break;
            case EventType.Animation:
                {
                    if(!target)
                    {
                        break;
                    }
                    target.GetComponent<Animator>().SetTrigger(name);
                }
                break;
            case EventType.LoadLevel:
                {
                    string levelName = name;
                    // An empty or null name reloads the scene that is currently loaded.
                    if(string.IsNullOrEmpty(levelName))
                    {
                        levelName = Application.loadedLevelName;
                    }
                    LevelManager.instance.loadLevel(levelName);
                }
                break;
            case EventType.Function:
                {
                    target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
                }
                break;
        }
    }
}
