/*
 * Moves an obstacle back and forth along local x between minX and maxX. Update decides the
 * direction and rebuilds the current target from the live local y and z, so only x is driven.
 * FixedUpdate performs the steps.
 */
using UnityEngine;

public class ObstaclesHor : MonoBehaviour
{
    [SerializeField] private float minX;
    [SerializeField] private float maxX;
    [SerializeField] private float speed;
    [Tooltip("Indica si va a empezar a moverse hacia min pos o max pos")]
    [SerializeField] private bool moveToMinPos = true;

    private Vector3 minPos;
    private Vector3 maxPos;

    void Start()
    {
        minPos = new Vector3(minX, transform.localPosition.y, transform.localPosition.z);
        maxPos = new Vector3(maxX, transform.localPosition.y, transform.localPosition.z);
    }

    void Update()
    {
        if (moveToMinPos)
        {
            minPos.Set(minX, transform.localPosition.y, transform.localPosition.z);
            // Turns around within 0.001 units of the end.
            if (Vector3.Distance(transform.localPosition, minPos) <= 0.001f)
            {
                moveToMinPos = false;
            }
        }
        else
        {
            maxPos.Set(maxX, transform.localPosition.y, transform.localPosition.z);
            if (Vector3.Distance(transform.localPosition, maxPos) <= 0.001f)
            {
                moveToMinPos = true;
            }
        }
    }

    private void FixedUpdate()
    {
        if (moveToMinPos)
        {
            // Time.deltaTime inside FixedUpdate gives the fixed step, so speed 2 at a 0.02 s step
            // moves 0.04 units per physics tick.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, minPos , speed * Time.deltaTime);
        }
        else
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, maxPos, speed * Time.deltaTime);
        }
    }
}
