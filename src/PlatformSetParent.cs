/*
 * Makes players ride a moving platform: on contact the player's collider transform is parented to
 * the platform, and on leaving it is moved back to the scene root.
 */
using UnityEngine;

public class PlatformSetParent : MonoBehaviour
{
    [SerializeField] private LayerMask playerLayer;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if ((playerLayer.value & (1 << collision.gameObject.layer)) > 0)
        {
            collision.collider.transform.SetParent(transform);
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if ((playerLayer.value & (1 << collision.gameObject.layer)) > 0)
        {
            collision.collider.transform.SetParent(null);
        }
    }
}
