/*
 * Switches the view when the player uses this trigger. Pressing Up while inside switches to
 * perspective at angle. Leaving in 3D without having pressed it switches to orthographic at
 * rotation zero.
 */
using UnityEngine;

public class Potal : MonoBehaviour
{
    private bool mReady;
    public Vector3 angle = new Vector3(45, 45, 0);

    void OnTriggerEnter(Collider c)
    {
        if(!c.CompareTag("Player"))
        {
            return;
        }

        mReady = true;
    }
    void OnTriggerExit(Collider c)
    {
        if(!c.CompareTag("Player"))
        {
            return;
        }
        if(PerspectiveManager.is3D && mReady)
        {
            FindObjectOfType<PerspectiveManager>().switchView(Vector3.zero, true);
        }
        mReady = false;
    }

	// Update is called once per frame
	void Update ()
	{
		if(mReady && Input.GetKeyUp(KeyCode.UpArrow))
        {
            FindObjectOfType<PerspectiveManager>().switchView(angle, false);
            // Clearing mReady keeps the following exit from switching straight back to 2D.
            mReady = false;
        }
	}
}
