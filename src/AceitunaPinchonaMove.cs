/*
 * Patrols an enemy between minX and maxX at its starting height and mirrors its scale at each end
 * so it faces the way it walks. Every frame it also kills any living player within radioAttack of
 * the attack point. reachMinPos picks the current leg; it starts false, so the first leg heads to
 * minX.
 */
using UnityEngine;

public class AceitunaPinchonaMove : MonoBehaviour
{
    [SerializeField] private Transform pinchoAttackPoint;
    [SerializeField] private float minX;
    [SerializeField] private float maxX;
    [SerializeField] private float speed;
    [SerializeField] private float radioAttack;
    [SerializeField] private LayerMask playerLayer;

    private Vector3 minPos;
    private Vector3 maxPos;
    private SpriteRenderer sp;
    private bool reachMinPos;

    private void Awake()
    {
        sp = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        // The two-argument constructor leaves z at 0, so both patrol ends lie on z 0.
        minPos = new Vector3(minX, transform.position.y);
        maxPos = new Vector3(maxX, transform.position.y);
    }

    private void Update()
    {
        HandleDamage();

        if(reachMinPos)
        {
            MoveToMaxPos();
            return;
        }
        MoveToMinPos();  
    }

    private void HandleDamage()
    {
        Collider2D[] players = Physics2D.OverlapCircleAll(pinchoAttackPoint.position, radioAttack, playerLayer);

        foreach(Collider2D player in players)
        {
            // Only living players are killed, so OnDead runs once per death.
            if (!player.GetComponent<PlayerDead>().IsDead)
            {
                player.GetComponent<PlayerDead>().OnDead();
            }
        }
    }

    private void MoveToMaxPos()
    {
        transform.position = Vector3.MoveTowards(transform.position, maxPos, speed * Time.deltaTime);

        // Turns when within 0.01 units; multiplying scale.x by -1 turns 1 into -1 and back.
        if (Vector3.Distance(transform.position, maxPos) <= 0.01f)
        {
            reachMinPos = false;
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
    }

    private void MoveToMinPos()
    {
        transform.position = Vector3.MoveTowards(transform.position, minPos, speed * Time.deltaTime);

        if (Vector3.Distance(transform.position, minPos) <= 0.01f)
        {
            reachMinPos = true;
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
    }
}
