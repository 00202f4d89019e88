/*
 * Each time the player enters this trigger, the first EndPoint found counts one more collected
 * star.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if(!col.CompareTag("Player"))
        {
            return;
        }
        FindObjectOfType<EndPoint>().findStarCount++;
    }
}
