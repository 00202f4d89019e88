/*
 * Spawns one message box on click, and ignores further clicks until the box calls OnEnd.
 */
using UnityEngine;

public class Messenger : MonoBehaviour
{
  public MessageBox prefab;
  public string[] messages;

  private MessageBox mMessageBox;

  void OnMouseUp()
  {
    if (mMessageBox != null) return;

    mMessageBox = Instantiate(prefab) as MessageBox;
    mMessageBox.owner = this;
  }

  public void OnEnd()
  {
    mMessageBox = null;
  }
}
