/*
 * pause sets GameTime.timeScale to float.Epsilon, the smallest positive float, and resume restores
 * it to 1.
 */
using UnityEngine;

public class Pauser : MonoBehaviour
{
    // for button event
    public void pause()
    {
        GameTime.timeScale = float.Epsilon;
    }
    public void resume()
    {
        GameTime.timeScale = 1;
    }
}
