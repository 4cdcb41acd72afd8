/*
 * Detects slopes under the player and moves it along them. Each FixedUpdate first casts rays from
 * half the capsule height below the transform position: sideways for wall-like hits, and down for
 * the ground normal. These set IsOnSlope, CanWalkOnSlope and the friction material. ApplyMovement
 * then sets velocity along the slope when grounded, on a walkable slope and not jumping.
 * PlayerMovement and PlayerSingleJump read the two flags.
 */
using UnityEngine;

public class PlayerSlopes : MonoBehaviour
{
    [SerializeField] private float slopeCheckDistanceVertical = 0.5f;
    [SerializeField] private float slopeCheckDistanceHorizontal = 0.5f;
    [SerializeField] private float maxSlopAngle;
    [SerializeField] private LayerMask layerGround;
    [SerializeField] private Transform groundCheckSlope;

    [SerializeField] private PhysicsMaterial2D noFriction;

    [SerializeField] private PhysicsMaterial2D fullFriction;

    private Rigidbody2D _rb;
    private CapsuleCollider2D _bc;
    private PlayerMovement _pm;
    private PlayerSingleJump _psj;

    private float slopeDownAngle;
    private float slopeDownAngleOld;
    private float slopeSideAngle;

    private bool isOnSlope;
    private bool canWalkOnSlope;

    private Vector2 colliderSize;
    private Vector2 slopeNormalPerp;
    public bool IsOnSlope { get => isOnSlope; set => isOnSlope = value; }
    public bool CanWalkOnSlope { get => canWalkOnSlope; set => canWalkOnSlope = value; }

    private void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
        _pm = GetComponent<PlayerMovement>();
        _bc = GetComponent<CapsuleCollider2D>();
        _psj = GetComponent<PlayerSingleJump>();

        colliderSize = _bc.size;
    }

    private void FixedUpdate()
    {
        SlopeCheck();
        ApplyMovement();
    }

    private void ApplyMovement() {

        if (IsOnSlope && CheckGround() && !_psj.IsJumping && CanWalkOnSlope)
        {
            // slopeNormalPerp is the normal rotated a quarter turn counterclockwise, hence the
            // negated HorDir. Flat ground gives (-1,0), so HorDir 1 yields velocity (Speed,0). A
            // 45° slope rising to the right gives about (-0.71,-0.71), which moves the player up
            // and right at Speed.
            _rb.velocity = new Vector2(_pm.Speed * slopeNormalPerp.x * -_pm.HorDir,
                                            _pm.Speed * slopeNormalPerp.y * -_pm.HorDir );
        }
    }

    private bool CheckGround() {
        return Physics2D.OverlapCircle(groundCheckSlope.position, slopeCheckDistanceVertical, layerGround);
    }

    private void SlopeCheck() {
        Vector2 checkPos = transform.position - new Vector3(0.0f, colliderSize.y / 2f);
        SlopeCheckHorizontal(checkPos);
        SlopeCheckVertical(checkPos);
    }

    private void SlopeCheckHorizontal(Vector2 checkPos) {
        RaycastHit2D slopeHitFront = Physics2D.Raycast(checkPos, transform.right, slopeCheckDistanceHorizontal, layerGround);
        RaycastHit2D slopeHitBack = Physics2D.Raycast(checkPos, -transform.right, slopeCheckDistanceHorizontal, layerGround);

        if (slopeHitFront)
        {
            isOnSlope = true;
            // A hit on either side counts as a slope, and a vertical wall gives 90°.
            slopeSideAngle = Vector2.Angle(slopeHitFront.normal, Vector2.up);
        }
        else if (slopeHitBack)
        {
            isOnSlope = true;
            slopeSideAngle = Vector2.Angle(slopeHitBack.normal, Vector2.up);
        }
        else
        {
            slopeSideAngle = 0.0f;
            IsOnSlope = false;
        }
    }

    private void SlopeCheckVertical(Vector2 checkPos) {
        RaycastHit2D hit = Physics2D.Raycast(checkPos, Vector2.down, slopeCheckDistanceVertical, layerGround);

        if (hit)
        {
            slopeNormalPerp = Vector2.Perpendicular(hit.normal).normalized;

            slopeDownAngle = Vector2.Angle(hit.normal, Vector2.up);

            // Only a change in ground angle since the last tick marks a slope here; an unchanged
            // angle leaves the horizontal result standing.
            if (slopeDownAngle != slopeDownAngleOld)
            {
                isOnSlope = true;
            }

            slopeDownAngleOld = slopeDownAngle;


            Debug.DrawRay(hit.point, slopeNormalPerp, Color.red);
            Debug.DrawRay(hit.point, hit.normal, Color.green);
        }

        // slopeDownAngle keeps its last value when the down ray misses.
        if (slopeDownAngle > maxSlopAngle || slopeSideAngle > maxSlopAngle) {
            CanWalkOnSlope = false;
        }
        else {
            CanWalkOnSlope = true;
        }

        // Full friction holds the player still on a walkable slope with no input; otherwise the
        // no-friction material is used.
        if (IsOnSlope && _pm.HorDir == 0f && CanWalkOnSlope) {
            _rb.sharedMaterial = fullFriction;
        }
        else
            _rb.sharedMaterial = noFriction;
    }
}
