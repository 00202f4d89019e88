/*
 * Drives a patrolling enemy. In play mode, aiRoutine alternates between resting for restTime and
 * walking to the next entry of destinations, and each entry is an offset from the position saved
 * in Start. moveToPosition steers toward that point every frame through updateMovement, then
 * advances mDestinationIndex on arrival. When the player touches the trigger, bellow replaces the
 * patrol: the two turn to face each other, and the patrol restarts once the player's stun has
 * finished. In 2D view, FixedUpdate moves the monster's depth onto the surface behind its check
 * points.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class MonsterController : MonoBehaviour
{
    #region Enum

    public enum MonsterState
    {
        Rest,
        Roam,
    }

    #endregion

    public Vector3[] destinations;
    public float speed;
    public float restTime;

    private int mDestinationIndex;

    private Transform mTransform;
    private Animator mAnimator;
    private Transform mFrontCheck;
    private Transform mGroundCheck;

    private Vector3 mOrigin;
    private CharacterController mController;

    void Start()
    {
        mTransform = transform;
        mFrontCheck = mTransform.Find("frontCheck");
        mGroundCheck = mTransform.Find("groundCheck");
        mAnimator = GetComponent<Animator>();
        mController = GetComponent<CharacterController>();

        mOrigin = mTransform.position;

        // The component also runs in the editor, so this guard keeps the patrol from starting
        // outside play mode.
        if(!Application.isPlaying)
        {
            return;
        }
        StartCoroutine(aiRoutine());
    }

    void OnTriggerEnter(Collider col)
    {
        if(!col.CompareTag("Player"))
        {
            return;
        }
        
        // Stops aiRoutine and any moveToPosition it started. mDestinationIndex is kept, so the
        // restarted patrol rests and then heads for the same point.
        StopAllCoroutines();
        StartCoroutine(bellow());
    }

    IEnumerator bellow()
    {
        mAnimator.SetFloat("Speed", 0);
        mAnimator.SetTrigger("Bellow");
        
        var player = PlayerController.instance.transform.position;
        var my = mTransform.position;

        PlayerController.instance.lookRotation(my - player);
        lookRotation(player - my);

        yield return PlayerController.instance.stun();

        StartCoroutine(aiRoutine());
    }

    void FixedUpdate()
    {
        if(PerspectiveManager.is3D)
        {
            return;
        }

        verifyBlock(mFrontCheck);
        verifyBlock(mGroundCheck);
    }

    IEnumerator aiRoutine()
    {
        MonsterState state = MonsterState.Rest;

        while(true)
        {
            switch(state)
            {
                case MonsterState.Rest:
                    mAnimator.SetFloat("Speed", 0);
                    yield return GameTime.WaitForSeconds(restTime);
                    state = MonsterState.Roam;
                    break;
                case MonsterState.Roam:
                    yield return StartCoroutine(moveToPosition(mOrigin + destinations[mDestinationIndex]));
                    state = MonsterState.Rest;
                    break;
            }
            yield return null;
        }
    }

    IEnumerator moveToPosition(Vector3 position)
    {
        float distance = float.MaxValue;
        // Compares squared distance, so the monster stops within 0.1 units. In 2D, only the axis
        // kept by PerspectiveManager.right counts: right (1,0,0) turns diff (3,0,4) into (3,0,0).
        while(distance > 0.01f)
        {
            Vector3 diff = position - mTransform.position;
            diff.y = 0;
            if(!PerspectiveManager.is3D)
            {
                diff.Scale(PerspectiveManager.right);
            }
            distance = diff.sqrMagnitude;
            updateMovement(diff.normalized);
            yield return null;
        }

        nextDestination();
    }

    void updateMovement(Vector3 move)
    {
        // move is normalized, so v has length speed times GameTime.timeScale, or zero once the
        // target is reached.
        Vector3 v = move * speed * GameTime.timeScale;
        mAnimator.SetFloat("Speed", v.sqrMagnitude);
        mController.SimpleMove(v);

        // Skips turning on a zero vector, so the monster keeps its last heading.
        if(Mathf.Abs(move.sqrMagnitude) <= 0)
        {
            return;
        }
        lookRotation(move);
    }

    void verifyBlock(Transform check)
    {
        // Depth is corrected only when nothing lies between the monster and the check point. A ray
        // from z = -100 along +z at the check point's x and y finds the first surface, and the
        // monster is placed 0.25 beyond it along z.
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

    void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        // In the editor the origin follows the object, so the drawn route moves with it. In play
        // mode the origin saved in Start is kept.
        if(!Application.isPlaying)
        {
            mOrigin = transform.position;
        }
        for(int i = 0, max = destinations.Length - 1; i < max; i++)
        {
            if(i == max - 1)
            {
                Gizmos.DrawIcon(mOrigin + destinations[i + 1], "ico_monster.psd", false);
            }
            Gizmos.DrawIcon(mOrigin + destinations[i], "ico_monster.psd", false);
            Gizmos.DrawLine(mOrigin + destinations[i], mOrigin + destinations[i + 1]);
        }
    }

    public void lookRotation(Vector3 v)
    {
        // Keeps only the yaw angle, so the monster turns about the vertical axis and never tilts.
        Vector3 euler = Quaternion.LookRotation(v).eulerAngles;
        euler.Scale(Vector3.up);
        mTransform.rotation = Quaternion.Euler(euler);
    }

    void nextDestination()
    {
        // Wraps to the first point, so three destinations are visited in the order 0, 1, 2, 0.
        if(++mDestinationIndex >= destinations.Length)
        {
            mDestinationIndex = 0;
        }
    }
}
