/*
 * Stops the player on death and returns it to where it started: OnDead acts only while the
 * animator is not in the Dead state, and RestartPosition undoes each of its steps.
 */
using UnityEngine;

public class PlayerDead : MonoBehaviour
{
    [SerializeField] private AudioClip deadClip;

    private PlayerBeerManager _pbm;
    private PlayerIzyZone iziZone;
    private PlayerAnimation _pa;
    private PlayerMovement _pm;
    private PlayerSingleJump _psj;
    private Vector3 startPosition;

    private bool isDead;

    public bool IsDead { get => isDead; set => isDead = value; }

    private void Start()
    {
        _pa = GetComponent<PlayerAnimation>();
        _pm = GetComponent<PlayerMovement>();
        _psj = GetComponent<PlayerSingleJump>();
        // Captured once here, and RestartPosition teleports back to it.
        startPosition = transform.position;
        _pbm = GetComponent<PlayerBeerManager>();
        iziZone = GetComponent<PlayerIzyZone>();
    }

    public void OnDead() {

        if (!_pa.GetCurrentState("Dead"))
        {
            iziZone.ExitIzyZone();

            // StartJumping is cleared before the jump component is disabled, and disabling
            // PlayerMovement zeroes the Rigidbody2D velocity in its OnDisable.
            _psj.StartJumping = false;
            _pm.enabled = false;
            _psj.enabled = false;
            _pa.OnDead(true);
            IsDead = true;
            AudioManger.instance.PlayClip(deadClip);
            _pbm.OnDead();
        }
    }

    private void RestartPosition() {
        _pa.OnDead(false);
        _pa.SetAnimatorEmpty();
        IsDead = false;
        transform.position = startPosition;
        _pm.enabled = true;
        _psj.enabled = true;
    }
}
