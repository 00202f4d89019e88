/*
 * Holds Inspector settings for a message box and its messages, and the mouse handlers have empty
 * bodies.
 */
using UnityEngine;

public class NPC : MonoBehaviour
{
    public MessageBox messageBoxPrefab;
    public Vector2 offset;
    public string[] messages;

    private MessageBox mMessageBox;

    void OnMouseEnter()
    {

    }

    void OnMouseUp()
    {

    }

    void OnMouseExit()
    {
    
    }
}
