/*
 * Deletes every saved PlayerPrefs key, including the saved audio volumes.
 */
using UnityEngine;

public class DataRemover : MonoBehaviour
{
  public void removeData()
  {
    PlayerPrefs.DeleteAll();
  }
}
