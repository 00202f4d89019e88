/*
 * Pressing F4 saves a screenshot named SwitchLand plus the current day, hour, minute and second,
 * written without padding or separators, then .png.
 */
using UnityEngine;
using System;

public class ScreenShot : MonoBehaviour
{
    void Update()
    {
        if(Input.GetKeyUp(KeyCode.F4))
        {
            captureWithSave();
        }
    }
    void captureWithSave()
    {
        DateTime current = DateTime.Now;
        string path = "SwitchLand" + current.Day.ToString()
            + current.Hour.ToString() + current.Minute.ToString() + current.Second;

        path += ".png";
        Application.CaptureScreenshot(path);
    }
}
