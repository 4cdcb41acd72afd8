/*
 * Lets the player take a beer from a tap zone: trigger callbacks on the chosen layers remember
 * that zone's BeerData, and Update hands it to PlayerBeerManager when the key is pressed inside
 * the zone while CurrentBeer tests false.
 */
using UnityEngine;

public class PlayerBeerTap : MonoBehaviour
{
    [SerializeField] private KeyCode keyCodeDown = KeyCode.S;
    [SerializeField] private AudioClip clipLlenarseCerveza;
    [SerializeField] private LayerMask layerMask;

    private PlayerBeerManager _pbm;

    private BeerData bd;

    private bool isOnZone;
    void Start()
    {
        _pbm = GetComponent<PlayerBeerManager>();
    }

    void Update()
    {
        if (Input.GetKeyDown(keyCodeDown) && isOnZone && !_pbm.CurrentBeer) {
            _pbm.SetCurrentBeer(bd);
            AudioManger.instance.PlayClip(clipLlenarseCerveza);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Layer test by bit, e.g. a collider on layer 8 passes when bit 256 is set in the mask.
        if ((layerMask.value & (1 << collision.gameObject.layer)) > 0)
        {
            bd = collision.GetComponent<BeerData>();
            isOnZone = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if ((layerMask.value & (1 << collision.gameObject.layer)) > 0)
        {
            bd = null;
            isOnZone = false;
        }
    }
}
