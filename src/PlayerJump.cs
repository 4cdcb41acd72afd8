/*
 * Handles a variable-height jump driven by a held key. Every frame the key is held, a press is
 * queued and a RemoveAction is scheduled 0.15 s later, so input stays buffered for that long.
 * Update uses grounding, coyote time and the hold window to decide whether to take a queued press,
 * and sets canJump or canApplyForceDown. FixedUpdate turns those flags into an upward impulse and
 * a downward push. While grounded it resets the hold window and PlayerMovement's speed, and once
 * falling after a jump it switches PlayerMovement to its jump speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerJump : MonoBehaviour
{
    [SerializeField] private float jumpForce = 7f;
    [SerializeField] private float jumpForceDown = 5f;
    [SerializeField] private float coyoteTime = 0.25f;
    [SerializeField] private float maxTimeJump = 0.2f;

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
    private float coyoteTimeCounter;
    /// <summary>
    /// Seconds of jump input taken so far. Each taken press adds one frame's deltaTime, so with 0.2
    /// s at 60 fps about 12 frames of impulse fit before the window closes.
    /// </summary>
    private float maxTimeJumpCounter;
    private bool isJumping;
    private bool canApplyForceDown;

    private bool canJump;
    private bool startJumping;
    private void Awake()
    {
        _playerMovement = GetComponent<PlayerMovement>();
        _rb = GetComponent<Rigidbody2D>();
        inputBuffer = new Queue<KeyCode>();
    }

    private void Update()
    {
        if (IsGrounded())
        {
            if (startJumping) {
                coyoteTimeCounter = coyoteTime;
            }
            else
                coyoteTimeCounter = 0;
                
            maxTimeJumpCounter = 0;
            isJumping = false;
            _playerMovement.ResetSpeed();
        }
        else
        {
            coyoteTimeCounter += Time.deltaTime;

            // Once the player has been airborne past coyote time without holding the key, the hold
            // window is closed, so a later press cannot start an air jump.
            if (coyoteTimeCounter > coyoteTime && !Input.GetKey(jumpKey))
            {
                maxTimeJumpCounter = maxTimeJump;
            }
        }

        if (Input.GetKey(jumpKey))
        {
            startJumping = true;
            inputBuffer.Enqueue(jumpKey);
            Invoke("RemoveAction",0.15f);
        }

        if (Input.GetKeyUp(jumpKey)) 
        {
            // Releasing the key ends the hold window at once, which cuts the jump short.
            maxTimeJumpCounter = maxTimeJump;
        }

        if (IsGrounded() || coyoteTimeCounter < coyoteTime || maxTimeJumpCounter < maxTimeJump)
        {
            if (inputBuffer.Count > 0)
            {
                if (inputBuffer.Peek() == jumpKey)
                {
                    maxTimeJumpCounter += Time.deltaTime;
                    // 1 is larger than the default coyote time of 0.25, so further impulses come
                    // only from the hold window.
                    coyoteTimeCounter = 1;
                    isJumping = true;
                    canJump = true;
                    inputBuffer.Dequeue();
                    takenPresses++;
                }
                else
                    canJump = false;
            }
            else
                canJump = false;
        }
        else
            canJump = false;

        // Down-force starts only while falling after a jump, and only once more than 0.1 s of hold
        // time has been taken.
        if (isJumping && _rb.velocity.y < -0.01f && maxTimeJumpCounter > rayDistance)
        {
            _playerMovement.SetSpeedOnJump();
            canApplyForceDown = true;
            startJumping = false;
        }
        else
            canApplyForceDown = false;
    }

    private void FixedUpdate()
    {
        if (canJump)
            _rb.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);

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
