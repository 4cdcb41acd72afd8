/*
 * Handles a single fixed-height jump with an input buffer, coyote time and slope checks. Update
 * runs its steps in order: the landing reset, the animator speeds, CheckInput, which queues a
 * press and schedules RemoveAction 0.25 s later, CheckJump, which takes a queued press when
 * grounded or in coyote time on a walkable slope, and then the falling checks. FixedUpdate applies
 * the impulse once, then the downward push while falling. It shares state with PlayerMovement
 * through the speed swap, with PlayerSlopes through IsOnSlope and CanWalkOnSlope, and with
 * PlayerDead, which clears StartJumping.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSingleJump : MonoBehaviour
{
    [SerializeField] private float jumpForce = 7f;
    [SerializeField] private float jumpForceDown = 5f;
    [SerializeField] private float coyoteTime = 0.25f;

    [SerializeField] private AudioClip clipStartJump;
    [SerializeField] private AudioClip clipFallJump;

    private const float rayDistance = 0.1f;

    [SerializeField] private Vector3 offsetRayCenter;
    [SerializeField] private Vector3 offsetRayLeft;
    [SerializeField] private Vector3 offsetRayRight;

    [SerializeField] private LayerMask layerGround;

    [SerializeField] private KeyCode jumpKey;

    private Queue<KeyCode> inputBuffer;
    // Presses already taken by a jump whose scheduled RemoveAction is still to come.
    private int takenPresses;

    private Rigidbody2D _rb;
    private PlayerMovement _playerMovement;

    private PlayerSlopes _ps;

    private PlayerAnimation _pa;

    private float coyoteTimeCounter;
    private bool isJumping;
    private bool canApplyForceDown;

    private bool canJump;
    private bool startJumping;
    private bool isFalling;

    public bool IsJumping { get => isJumping; set => isJumping = value; }
    public bool StartJumping { get => startJumping; set => startJumping = value; }

    private void Awake()
    {
        _playerMovement = GetComponent<PlayerMovement>();
        _ps = GetComponent<PlayerSlopes>();
        _pa = GetComponent<PlayerAnimation>();
        _rb = GetComponent<Rigidbody2D>();
        inputBuffer = new Queue<KeyCode>();
    }

    private void Update()
    {
        // Landing is handled only while no press is pending: a press sets StartJumping, and only
        // the two falling checks clear it.
        if (IsGrounded() && !StartJumping)
        {
            if (StartJumping)
            {
                coyoteTimeCounter = coyoteTime;
            }
            else
                coyoteTimeCounter = 0;

            // Landing after a jump or after walking off an edge plays the fall clip once and
            // clears both flags.
            if (IsJumping || isFalling) {
                AudioManger.instance.PlayClip(clipFallJump);
                IsJumping = false;
                isFalling = false;
            }

            _playerMovement.ResetSpeed();
        }
        else
        {
            coyoteTimeCounter += Time.deltaTime;
        }

        _pa.SetJumpSpeed(_rb.velocity.y);

        // On a slope the animator gets zero fall speed instead of the body's vertical velocity.
        if (_ps.IsOnSlope)
            _pa.SetFallSpeed(0);
        else
            _pa.SetFallSpeed(_rb.velocity.y);

        // CheckInput runs before CheckJump so a press can jump on its own frame.
        // StartFallingOnJump runs after CheckJump, sees canJump still set, and skips the
        // down-force until the impulse has been applied.
        CheckInput();
        CheckJump();
        StartFallingOnJump();
        CheckFallingNotJump();
        
    }

    private void CheckFallingNotJump() {
        // After walking off an edge, once coyote time has passed while moving down, isFalling
        // blocks buffered jumps in CheckJump until landing clears it.
        if (!IsJumping && _rb.velocity.y < -0.1f && coyoteTimeCounter > coyoteTime)
        {
            isFalling = true;
            StartJumping = false;
        }
    }

    private void CheckInput() {
        if (Input.GetKeyDown(jumpKey))
        {
            StartJumping = true;
            inputBuffer.Enqueue(jumpKey);
            Invoke("RemoveAction", 0.25f);
        }
    }

    private void CheckJump() {
        if ((IsGrounded() || coyoteTimeCounter < coyoteTime))
        {
            if (_ps.CanWalkOnSlope) {
                if (!isFalling && inputBuffer.Count > 0 && inputBuffer.Peek() == jumpKey)
                {
                    _pa.StartJump();
                    AudioManger.instance.PlayClip(clipStartJump);
                    // 1 exceeds the default coyote time of 0.25, closing the window so the same
                    // airborne jump cannot repeat.
                    coyoteTimeCounter = 1;
                    IsJumping = true;
                    canJump = true;
                    // Vertical velocity is zeroed first, so a coyote jump made while already
                    // falling reaches the same height as one from rest.
                    _rb.velocity = new Vector2(_rb.velocity.x, 0);
                    inputBuffer.Dequeue();
                    takenPresses++;
                }
            }
        }
    }

    private void StartFallingOnJump() {
        if (IsJumping && _rb.velocity.y < -0.01f && !canJump)
        {
            _playerMovement.SetSpeedOnJump();
            canApplyForceDown = true;
            StartJumping = false;
        }
        else
            canApplyForceDown = false;
    }

    private void FixedUpdate()
    {
        if (canJump) {
            _rb.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            // Cleared after one impulse, so each taken press pushes only once.
            canJump = false;
        }

        if (canApplyForceDown)
            _rb.AddForce(Vector2.down * jumpForceDown, ForceMode2D.Force);
    }

    public void RemoveAction()
    {
        // A press taken by a jump is gone already, so its removal must not drop a newer press.
        if (takenPresses > 0)
            takenPresses--;
        else if (inputBuffer.Count > 0)
            inputBuffer.Dequeue();
    }

    public bool IsGrounded()
    {
        RaycastHit2D hitCenterRay = Physics2D.Raycast(transform.position + offsetRayCenter, Vector2.down, rayDistance, layerGround);
        RaycastHit2D hitLeftRay = Physics2D.Raycast(transform.position + offsetRayLeft , Vector2.down, rayDistance, layerGround);
        RaycastHit2D hitRightRay = Physics2D.Raycast(transform.position + offsetRayRight, Vector2.down, rayDistance, layerGround);

        return hitCenterRay || hitLeftRay || hitRightRay ;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawRay(transform.position + offsetRayCenter, Vector2.down * rayDistance);
        Gizmos.DrawRay(transform.position + offsetRayLeft, Vector2.down * rayDistance);
        Gizmos.DrawRay(transform.position + offsetRayRight, Vector2.down * rayDistance);
    }
}
