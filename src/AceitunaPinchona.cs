/*
 * Drives a spike hazard that waits timeBetweenAttack seconds, slides its spike out to a local
 * target position and back at speedPincho, then waits again. Separately from that cycle, every
 * frame kills each player collider inside a circle of radioAttack around the attack point that is
 * not already dead. canAttack and reachTarget together hold the phase: cooling down, extending, or
 * retracting.
 */
using UnityEngine;

public class AceitunaPinchona : MonoBehaviour
{
    [SerializeField] private Transform pincho;
    [SerializeField] private Transform pinchoAttackPoint;
    [SerializeField] private LayerMask playerLayer;
    [SerializeField] private float speedPincho = 0.1f;
    [SerializeField] private float radioAttack = 0.5f;

    /// <summary>
    /// Compared against pincho.localPosition, so this is in the spike's parent space, not world
    /// space.
    /// </summary>
    [SerializeField] private Vector3 pinchoTargetPosition;

    [SerializeField] private float timeBetweenAttack;
    private float timeBetweenAttackCounter;

    private bool canAttack;
    private bool reachTarget;

    private Vector3 pinchoStartPosition;

    private void Start()
    {
        pinchoStartPosition = pincho.localPosition;
        // Starting the counter full makes the first thrust wait a whole interval.
        timeBetweenAttackCounter = timeBetweenAttack;
    }

    private void Update()
    {
        HandleDamage();

        MoverPincho();
    }

    private void MoverPincho()
    {
        if (!canAttack)
        {
            StartCounterAttack();
            return;
        }

        StartAttack();
    }

    private void HandleDamage()
    {
        Collider2D[] players = Physics2D.OverlapCircleAll(pinchoAttackPoint.position, radioAttack, playerLayer);

        foreach(Collider2D player in players)
        {
            // The IsDead guard keeps OnDead from firing again for a player who is already dead.
            if (!player.GetComponent<PlayerDead>().IsDead)
            {
                player.GetComponent<PlayerDead>().OnDead();
            }
        }
    }

    private void StartCounterAttack()
    {
        // Decrement and test in one step; at zero the counter is refilled for the next cooldown.
        if((timeBetweenAttackCounter -= Time.deltaTime) <= 0)
        {
            timeBetweenAttackCounter = timeBetweenAttack;
            canAttack = true;
        }
    }

    private void StartAttack()
    {
        if (reachTarget)
        {
            pincho.localPosition = Vector3.MoveTowards(pincho.localPosition, pinchoStartPosition, speedPincho * Time.deltaTime);

            // The spike stops within 0.1 of the start, not exactly on it, so the next thrust
            // begins from that nearby point.
            if (Vector3.Distance(pincho.localPosition, pinchoStartPosition) < 0.1f)
            {
                reachTarget = false;
                canAttack = false;
            }
        }
        else
        {
            pincho.localPosition = Vector3.MoveTowards(pincho.localPosition, pinchoTargetPosition, speedPincho * Time.deltaTime);

            if (Vector3.Distance(pincho.localPosition, pinchoTargetPosition) < 0.1f)
            {
                reachTarget = true;
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(pinchoAttackPoint.position, radioAttack);
    }
}
