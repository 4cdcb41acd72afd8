/*
 * Kills any collider on the player layer that enters this trigger; the mask test checks that
 * layer's bit, so layer 8 is bit 256.
 */
using UnityEngine;

public class MapLimits : MonoBehaviour
{
    [SerializeField] private LayerMask playerLayer;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if ((playerLayer.value & (1 << collision.gameObject.layer)) > 0)
        {
            collision.gameObject.GetComponent<PlayerDead>().OnDead();
        }
    }
}
