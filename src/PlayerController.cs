/*
 * Moves the player character as a singleton that other scripts reach through instance. FixedUpdate
 * first corrects depth in 2D view, then, unless manualMove is set, turns input into movement along
 * the camera axes published by PerspectiveManager. stun and exult block input for 1.2 seconds of
 * game time while an animation plays, and they return the coroutine so callers can wait on it.
 * forceMove translates the player directly in world space.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour
{
    #region Singleton
    
    private static PlayerController gInstance;
    public static PlayerController instance
    {
        get
        {
            if(gInstance == null)
            {
                Debug.LogWarning("PlayerController::gInstance == null");
            }
            return gInstance;
        }
    }

    #endregion

    public bool manualMove;
    public float speed;

    private Transform mTransform;
    private Animator mAnimator;
    private Transform mFrontCheck;
    private Transform mGroundCheck;
    private CharacterController mController;

    void Awake()
    {
        // Set in Awake so that other scripts' Start can use instance. It is cleared in OnDestroy,
        // so a destroyed player reads as null.
        gInstance = this;
    }

	void Start ()
    {
        mTransform = transform;
        mFrontCheck = mTransform.Find("frontCheck");
        mGroundCheck = mTransform.Find("groundCheck");
        mAnimator = GetComponent<Animator>();
        mController = GetComponent<CharacterController>();
	}

    void OnDestroy()
    {
        gInstance = null;
    }
	
    void FixedUpdate()
    {
        if(!PerspectiveManager.is3D)
        {
            verifyBlock(mFrontCheck);
            verifyBlock(mGroundCheck);
        }

        if(manualMove)
        {
            return;
        }

        updateMovement();
	}
    
    void updateMovement()
    {
        Vector3 move = PerspectiveManager.right * Input.GetAxis("Horizontal");
        // Vertical input moves along the camera's forward axis only in 3D. In 2D, the player can
        // move only along the screen's right axis.
        if(PerspectiveManager.is3D)
        {
            move += PerspectiveManager.forward * Input.GetAxis("Vertical");
        }
        Vector3 v = move * speed * GameTime.fixedDeltaTime;
        mAnimator.SetFloat("Speed", v.sqrMagnitude);
        mController.SimpleMove(v);

        if(Mathf.Abs(v.sqrMagnitude) <= 0)
        {
            return;
        }
        lookRotation(v);
    }
    /// <summary>
    /// The same depth correction as the monster's. If the line to the check point is clear, the
    /// player is placed 0.25 beyond the first surface that a ray along +z hits at that point's x
    /// and y.
    /// </summary>
    void verifyBlock(Transform check)
    {
        bool isHit = Physics.Linecast(mTransform.position, check.position);
        if(isHit)
        {
            return;
        }

        RaycastHit hit;
        Vector3 v = check.position;
        v.z = -100;
        if(Physics.Raycast(v, Vector3.forward, out hit))
        {
            Vector3 pos = mTransform.position;
            float margen = 0.25f;
            pos.z = hit.point.z + margen;
            mTransform.position = pos;
        }
    }

    public void forceMove(Vector3 v)
    {
	    mTransform.Translate(v * Time.deltaTime, Space.World);
        mAnimator.SetFloat("Speed", v.magnitude);
        lookRotation(v);
    }

    public void lookRotation(Vector3 v)
    {
        Vector3 euler = Quaternion.LookRotation(v).eulerAngles;
        // Zeroes pitch and roll, keeping only yaw.
        euler.Scale(Vector3.up);
        mTransform.rotation = Quaternion.Euler(euler);
    }

    public Coroutine stun()
    {
        return StartCoroutine(stuning());
    }
    IEnumerator stuning()
    {
        manualMove = true;
        mAnimator.SetTrigger("Fright");
        yield return GameTime.WaitForSeconds(1.2f);
        manualMove = false;
    }

    public Coroutine exult()
    {
        return StartCoroutine(exultation());
    }
    IEnumerator exultation()
    {
        manualMove = true;
        // Turns to face the camera by looking opposite its forward direction.
        lookRotation(PerspectiveManager.forward * -1);
        mAnimator.SetTrigger("Exult");
        yield return GameTime.WaitForSeconds(1.2f);
        manualMove = false;
    }
}
