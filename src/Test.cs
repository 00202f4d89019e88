/*
 * Draws six buttons labelled 0 to 5, each setting the quality level of the same index. Start and
 * Update have empty bodies.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
    
	}

    void OnGUI()
    {
        // The buttons sit in one row 100 pixels from the top. Each is a tenth of the screen wide
        // and high, and each x position steps by a tenth of the width.
        if(GUI.Button(new Rect(Screen.width * 0, 100, Screen.width * 0.1f, Screen.height * 0.1f), "0"))
        {
            QualitySettings.SetQualityLevel(0);
        }

        if(GUI.Button(new Rect(Screen.width * 0.1f, 100, Screen.width * 0.1f, Screen.height * 0.1f), "1"))
        {
            QualitySettings.SetQualityLevel(1);
        }

        if(GUI.Button(new Rect(Screen.width * 0.2f, 100, Screen.width * 0.1f, Screen.height * 0.1f), "2"))
        {
            QualitySettings.SetQualityLevel(2);
        }

        if(GUI.Button(new Rect(Screen.width * 0.3f, 100, Screen.width * 0.1f, Screen.height * 0.1f), "3"))
        {
            QualitySettings.SetQualityLevel(3);
        }

        if(GUI.Button(new Rect(Screen.width * 0.4f, 100, Screen.width * 0.1f, Screen.height * 0.1f), "4"))
        {
            QualitySettings.SetQualityLevel(4);
        }

        if(GUI.Button(new Rect(Screen.width * 0.5f, 100, Screen.width * 0.1f, Screen.height * 0.1f), "5"))
        {
            QualitySettings.SetQualityLevel(5);
        }
    }
}
