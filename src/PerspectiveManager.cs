/*
 * Controls the main camera as a singleton. Each frame it publishes the camera's forward, up, right
 * and rotation in static fields that the movement scripts read. Outside a view switch, Update
 * eases the camera toward a point mCurrentDistance behind the player, or behind a focused point,
 * plus offset. switchView runs a timed transition between perspective and orthographic that blends
 * rotation, position and the projection matrix, along with a shader global, shadow strength and
 * SSAO attenuation. Starting a new switch stops the one in progress.
 */
using UnityEngine;
using System.Collections;

public class PerspectiveManager : MonoBehaviour
{
    #region Singleton

    private static PerspectiveManager gInstance;
    
    public static PerspectiveManager instance
    {
        get
        {
            if(gInstance == null)
            {
                Debug.LogError("PerspectiveManager::gInstance == null");
            }
            return gInstance;
        }
    }

    #endregion

    /// <summary>
    /// True for perspective. It becomes false only when a switch to orthographic has finished.
    /// </summary>
    public static bool is3D = true;

    public static Vector3 forward;
    public static Vector3 up;
    public static Vector3 right;
    public static Quaternion rotation;

    public float distance;
	public Vector3 offset;
    public float cameraSmooth;
    public float switchLeadTime;

	private Transform mTransform;
	private Transform mPlayer;
    private float mNear;
    private float mFar;
    private float mFov;
    private float mOrthoSize;
    private Matrix4x4 mOrtho;
    private Matrix4x4 mPerspective;
    private float mAspect;
    private Camera mCamera;
    private bool mSwiting;
    private Light mCommonLight;
    private bool mIsZoom;
    private bool mIsFocus;
    private Vector3 mCurrentPosition;
    private float mCurrentDistance;
    private SSAOEffect mSSAO;

	void Awake()
	{
        gInstance = this;
		mTransform = transform;
        mCamera = camera;
	    // Awake expects the scene to contain a PlayerController, an SSAOEffect on this object and
	    // an object tagged CommonLight with a light.
	    mPlayer = FindObjectOfType<PlayerController>().transform;
        mSSAO = GetComponent<SSAOEffect>();
        mCommonLight = GameObject.FindGameObjectWithTag("CommonLight").light;
	}

    void Start()
    {
        CameraFade.instance.fade(Color.black, Color.clear, 1);

        mCurrentPosition = mTransform.position;
        mCurrentDistance = distance;
        // Every scene starts with a transition into the 3D view at pitch 45 and yaw 45.
        switchView(new Vector3(45, 45, 0), false);
    }

	void Update ()
	{
        forward = mTransform.forward;
        up = mTransform.up;
        right = mTransform.right;
        rotation = mTransform.rotation;

		// While switchingView animates the camera, zoom input and following are paused so they
		// don't fight the transition.
		if(mSwiting)
		{
			return;
		}

		if(Input.GetKeyUp(KeyCode.Z))
		{
			switchZoom();
		}

        if(!mIsFocus && PlayerController.instance)
        {
            mCurrentPosition = mPlayer.position;
        }

		// The target is the followed point pulled back mCurrentDistance along the camera's view
		// direction, then shifted by offset.
		Vector3 move = mCurrentPosition + mTransform.rotation * new Vector3(0, 0, -mCurrentDistance) + offset;
        mTransform.position = Vector3.Lerp(mTransform.position, move, Time.deltaTime * cameraSmooth);
	}

    public void focusOn(Vector3 to)
    {
        mIsFocus = true;
        mCurrentPosition = to;
    }
    public void focusOff()
    {
        mIsFocus = false;
    }
    public void zoomOn(float to)
    {
        // The zoom distance is a multiple of the Inspector distance. switchZoom uses 5, so
        // distance 10 gives 50.
        mCurrentDistance = to * distance;
        mIsZoom = true;
    }
    public void zoomOff()
    {
        mCurrentDistance = distance;
        mIsZoom = false;
    }
    public void switchZoom()
    {
        if(!mIsZoom)
        {
            zoomOn(5);
        }
        else
        {
            zoomOff();
        }
    }

    public static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float time)
    {
        Matrix4x4 ret = new Matrix4x4();
        // Blends all 16 entries one by one. Mathf.Lerp clamps time to 0..1, so any time above 1
        // yields the end matrix.
        for(int i = 0; i < 16; i++)
        {
            ret[i] = Mathf.Lerp(from[i], to[i], time);
        }
        return ret;
    }
    IEnumerator switchingView(Vector3 angle, bool isOrtho)
    {
        // Entering perspective marks is3D true at once. Entering orthographic leaves it unchanged
        // until the transition ends.
        if(!isOrtho) is3D = !isOrtho;

        mSwiting = true;
        mAspect = (float)Screen.width / Screen.height;
        mNear = mCamera.nearClipPlane;
        mFar = mCamera.farClipPlane;
        mFov = mCamera.fieldOfView;
        mOrthoSize = mCamera.orthographicSize;
        mOrtho = Matrix4x4.Ortho(-mOrthoSize * mAspect, mOrthoSize * mAspect, -mOrthoSize, mOrthoSize, mNear, mFar);
        mPerspective = Matrix4x4.Perspective(mFov, mAspect, mNear, mFar);

        Quaternion startRotation = mTransform.rotation;
        Quaternion endRotation = Quaternion.Euler(angle);
        Vector3 startPosition = mTransform.position;
        // The end position leaves out offset, and Update eases the camera onto it after the
        // switch.
        Vector3 endPosition = mPlayer.position + endRotation * new Vector3(0, 0, -mCurrentDistance);
        Matrix4x4 startMatrix = mCamera.projectionMatrix;
        Matrix4x4 endMatrix = isOrtho ? mOrtho : mPerspective;
        float startSSAO = mSSAO.m_OcclusionAttenuation;
        float endSSAO = isOrtho ? 0 : 2;

        // With T = switchLeadTime, lerpTime = -0.5·i²/T² + 2i/T rises quickly and reaches 1 at i/T
        // = 2 - √2, about 0.59 T. After that, the clamped blends hold their end values. With T =
        // 1, i = 0.5 gives 0.875.
        float a = -0.5f / (switchLeadTime * switchLeadTime);
        float b = 2 / switchLeadTime;
        for(float i = 0; (i += Time.deltaTime) < switchLeadTime;)
        {
            float lerpTime = a * (i * i) + b * i;

            mTransform.rotation = Quaternion.Slerp(startRotation, endRotation, lerpTime);
            mTransform.position = Vector3.Lerp(startPosition, endPosition, lerpTime);
            mCamera.projectionMatrix = MatrixLerp(startMatrix, endMatrix, lerpTime);
            // Going to orthographic raises _Reality from 0 to 1 and fades shadow strength from
            // 0.25 to 0, and going to perspective does the reverse.
            Shader.SetGlobalFloat("_Reality", Mathf.Lerp(isOrtho ? 0 : 1, isOrtho ? 1 : 0, lerpTime));
            mCommonLight.shadowStrength = Mathf.Lerp(isOrtho ? 0.25f : 0, isOrtho ? 0 : 0.25f, lerpTime);
            mSSAO.m_OcclusionAttenuation = Mathf.Lerp(startSSAO, endSSAO, lerpTime);
            yield return null;
        }

        // Snaps rotation and projection to their exact end values, while position is left to
        // Update.
        transform.rotation = endRotation;
        mCamera.projectionMatrix = endMatrix;

        mSwiting = false;
        is3D = !isOrtho;
    }
    public Coroutine switchView(Vector3 angle, bool isOrtho)
    {
        StopAllCoroutines();
        return StartCoroutine(switchingView(angle, isOrtho));
    }
}
