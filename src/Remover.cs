/*
 * Destroys every object that enters the trigger. When that object is the player, it reloads the
 * current level first.
 */
using UnityEngine;

public class Remover : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if(col.CompareTag("Player"))
        {
            Application.LoadLevel(Application.loadedLevel);
        }
        Destroy(col.gameObject);
    }
}
