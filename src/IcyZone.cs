/*
 * When a player collides with this object, hands the configured icy speed to the player's
 * PlayerIzyZone, which then takes over its movement.
 */
using UnityEngine;

public class IcyZone : MonoBehaviour
{
    [SerializeField] private float playerSpeedOnIcy = 4;
    [SerializeField] private LayerMask playerLayer;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if ((playerLayer.value & (1 << collision.gameObject.layer)) > 0)
        {
            collision.gameObject.GetComponent<PlayerIzyZone>().OnIzyZone(playerSpeedOnIcy);
        }
    }
}
