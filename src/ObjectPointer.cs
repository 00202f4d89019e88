/*
 * Each frame casts a ray of length 10 from this object along the main camera's view direction. On
 * a hit, it moves the child named testing to the hit point, and it draws the ray for debugging.
 */
using UnityEngine;

public class ObjectPointer : MonoBehaviour
{
    private Transform mTransfom;
    private Transform mCameraTransform;
    private Transform mTest;

	void Start()
    {
        mTest = transform.Find("testing");
        mTransfom = transform;
        mCameraTransform = Camera.main.transform;

	}

    void Update()
    {
        Ray ray = new Ray(mTransfom.position, mCameraTransform.forward);
        RaycastHit hit;
        bool isHit = Physics.Raycast(ray, out hit, 10);
        if(isHit)
        {
            mTest.position = hit.point;
        }
        Debug.DrawRay(ray.origin, ray.direction * 10);
    }
}
