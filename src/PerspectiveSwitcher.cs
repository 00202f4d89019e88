/*
 * Draws two full-width on-screen buttons. One switches the camera to the orthographic view at
 * rotation (0,0,0), the other to the perspective view at (45,45,0).
 */
using UnityEngine;

public class PerspectiveSwitcher : MonoBehaviour
{
    private PerspectiveManager mPerspectiveManager;

	void Start ()
	{
        mPerspectiveManager = FindObjectOfType<PerspectiveManager>();
    }

    void switchView()
    {
        mPerspectiveManager.switchView(transform.rotation.eulerAngles, true); 
    }
    void OnGUI()
    {
        int count = 0;
        if(Button("To 2D(0,0,0)", count++))
        {
            mPerspectiveManager.switchView(Vector3.zero, true);
        }
        if(Button("To 3D(45,45,0)", count++))
        {
            mPerspectiveManager.switchView(new Vector3(45, 45, 0), false);
        }
    }

    public bool Button(string text, int count)
    {
        // Each button is a tenth of the screen high and stacked by count, so button 0 sits at the
        // top and button 1 just below it.
        return GUI.Button(new Rect(0, Screen.height * 0.1f * count, Screen.width, Screen.height * 0.1f), text);
    }
}
