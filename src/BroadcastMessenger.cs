/*
 * On click, calls the named method on the target and all its children, ignoring objects that lack
 * it.
 */
using UnityEngine;

public class BroadcastMessenger : MonoBehaviour
{
  #region member
  public GameObject target;
  public string function;

  void OnClick()
  {
    target.BroadcastMessage(function, SendMessageOptions.DontRequireReceiver);
  }
  #endregion
}
