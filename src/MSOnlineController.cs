/*
 * Moves the locally owned plane by relative mouse drag. Each frame, Update turns the drag into a
 * target point through GetRelativeTouchPosition, eases the rigidbody toward it and records the
 * direction of travel as a move track, which raises moveTrackChangeEvent. It then clamps the plane
 * inside the ScreenHelper bounds. A hit taken through AddHitForce switches Update to pushing the
 * plane by the hit force for a short timer, after which drag control resumes from the plane's new
 * spot. A zero vector stands for no input throughout.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Control game playing planes by touching screen.
/// </summary>
public class MSOnlineController : MonoBehaviour
{
    public event UnityEngine.Events.UnityAction moveTrackChangeEvent;

    [SerializeField]
    MovementSensor.MoveTrack _myMoveTrack = MovementSensor.MoveTrack.Other;
	public MovementSensor.MoveTrack myMoveTrack
    {
		get
        {
			return _myMoveTrack;
		}
        private set
        {
			_myMoveTrack = value;
            // Fires on every assignment, even when the track does not change.
            if (moveTrackChangeEvent != null)
            {
				moveTrackChangeEvent();
            }
        }
    }

    const float JOYSTICK_SPEED = 2f;
    public Vector2 startPos;

    Vector2 touchStartPos;
    Vector2 touchPlayerStart;

    public bool isHittedShip = false;

    public bool legacyControl = false;

    Transform _myTF;
    Collider2D _myCollider;
    Rigidbody2D _myRB;

    public Vector2 hitForce;

    public ParticleObject hitEffect;

    NetworkView _myNV;

    public bool isControllable = false;

    Vector2 calHitForce = Vector2.zero;

    Coroutine _hitCoroutine;

    public float smooth = 30f;

    public float speed = 30f;

    public Vector2 lastTouchPos = Vector2.zero;

    void Awake()
    {
        _myTF = transform;
        _myRB = GetComponent<Rigidbody2D>();
        _myCollider = GetComponent<Collider2D>();
        _myNV = GetComponent<NetworkView>();

        // Only the copy whose NetworkView is owned here reads input; remote copies skip Update
        // entirely.
        isControllable = _myNV.isMine;
    }

    void Update()
    {
        if (!isControllable)
        {
            return;
        }

        Vector2 deltaPos = Vector2.zero;

        //convert position from screen to world
        Vector2 relativeTouchPos = GetRelativeTouchPosition();
        if (!isHittedShip)
        {
            SetTrack(lastTouchPos, relativeTouchPos);
            lastTouchPos = relativeTouchPos;
            if (relativeTouchPos != Vector2.zero)
            {
                // Eases toward the target: with a deltaTime of 0.016 and smooth at 30 the factor
                // is 0.48, so about half the gap closes each frame.
                _myRB.position = Vector3.Lerp(transform.position, relativeTouchPos, Time.deltaTime * smooth);
                _myRB.WakeUp();
            }
        }
        else
        {
            if (relativeTouchPos != Vector2.zero)
            {
                // While hit, the plane follows the drag point, offset by a push that grows by
                // hitForce each frame; for example, a hitForce of (0.1, 0) gives an offset of
                // (0.3, 0) on the third frame.
                _myRB.position = relativeTouchPos;

                calHitForce += hitForce;
                _myRB.position += calHitForce;

                _myRB.WakeUp();
            }
            else
            {
                // Without a drag, the plane drifts by hitForce each frame instead.
                _myRB.position += hitForce;

                _myRB.WakeUp();
            }
        }

        // deltaPos is not changed above, so this zeroes the velocity and leaves motion to the
        // position writes.
        _myRB.velocity = deltaPos * JOYSTICK_SPEED;

        _myRB.position = new Vector2(Mathf.Clamp(_myRB.position.x, ScreenHelper.minX, ScreenHelper.maxX),
            Mathf.Clamp(_myRB.position.y, ScreenHelper.minY, ScreenHelper.maxY));

    }

    Vector2 GetRelativeTouchPosition()
    {
        Vector2 poxMousePos = Vector2.zero;
        bool isMouseDown = false;
        if (Input.GetMouseButton(0))
        {
            Vector3 mousePos = Input.mousePosition;
            poxMousePos = new Vector2(mousePos.x, mousePos.y);
            isMouseDown = true;
        }
        else if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            isMouseDown = false;
        }


        if (isMouseDown)
        {
            Vector3 newWP = Camera.main.ScreenToWorldPoint(poxMousePos);
            Vector2 relativeMousePos = new Vector2(newWP.x, newWP.y);

            // The first frame of a press stores the start points and returns zero. Later frames
            // return the plane's start plus the drag scaled by 1 + 2 × sensitivity; for example, a
            // sensitivity of 0.5 and a drag of (1, 0) give start + (2, 0).
            if (touchStartPos == Vector2.zero)
            {
                touchStartPos = relativeMousePos;
                touchPlayerStart = _myRB.position;
            }
            else
            {
                Vector2 deltaMouseMovePos = relativeMousePos - touchStartPos;
                float adjSensitivity = 1f + SettingsManager.sensitivity * 2f;
                deltaMouseMovePos.Scale(new Vector2(adjSensitivity, adjSensitivity));
                return touchPlayerStart + deltaMouseMovePos;
            }
        }
        else
        {
            // Release clears the anchor so the next press begins a new relative drag.
            touchStartPos = Vector2.zero;
            touchPlayerStart = Vector2.zero;

        }

        return Vector2.zero;
    }

    void ResetTouchStart()
    {
        touchStartPos = Vector2.zero;

    }

    [RPC]
    void RPCAddHitForce(Vector3 force)
    {
        AddHitForce(force);
    }

    public void AddHitForce(Vector3 force)
    {
        Vector2 force2d = new Vector2(force.x, force.y);
        // The z component is dropped in this assignment. Only the owner enters the hit state, and
        // only for a non-zero force; remote copies just store the value.
        hitForce = force;

        if (_myNV.isMine && hitForce != Vector2.zero)
        {
            isHittedShip = true;
            calHitForce = Vector2.zero;
            // A new hit restarts the timer, so an earlier hit's timer cannot cut it short.
            if (_hitCoroutine != null)
            {
                StopCoroutine(_hitCoroutine);
            }
            _hitCoroutine = StartCoroutine(OneSecHit());

            if (hitEffect != null)
            {
                hitEffect.PlayEffect();
            }
            else
            {
                Debug.LogError("MSOnlinePlane:AddHitForce()->hitEffect is NULL. Check reference in scene.");
            }
        }

    }

    IEnumerator OneSecHit()
    {
        // After 0.06 s the push is cleared and the drag anchor is reset, so the next drag is
        // measured from where the hit left the plane.
        yield return new WaitForSeconds(0.06f);
        calHitForce = Vector2.zero;
        hitForce = Vector2.zero;
        ResetTouchStart();
        isHittedShip = false;
    }

    public void SetTrack(Vector2 prePos, Vector2 curPos)
    {
        // A zero point means no drag and gives Other. If x or y is unchanged, the previous track
        // is kept. Example: moving from (1, 1) to (2, 0.5) gives RightDown.
        if (prePos == Vector2.zero || curPos == Vector2.zero)
        {
            myMoveTrack = MovementSensor.MoveTrack.Other;
        }
        else
        {
            if (curPos.x > prePos.x)
            {
                if (curPos.y > prePos.y)
                {
                    myMoveTrack = MovementSensor.MoveTrack.RightUp;
                }
                else if (curPos.y < prePos.y)
                {
                    myMoveTrack = MovementSensor.MoveTrack.RightDown;
                }
            }
            else if (curPos.x < prePos.x)
            {
                if (curPos.y > prePos.y)
                {
                    myMoveTrack = MovementSensor.MoveTrack.LeftUp;
                }
                else if (curPos.y < prePos.y)
                {
                    myMoveTrack = MovementSensor.MoveTrack.LeftDown;
                }
            }
        }

    }
}
