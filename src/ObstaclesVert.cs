/*
 * Moves an obstacle up and down along local y between minY and maxY, turning within 0.001 units of
 * an end. Unlike the horizontal version, both targets are fixed in Start from the starting local x
 * and z. FixedUpdate therefore pulls the obstacle back onto that column on each step.
 */
using UnityEngine;

public class ObstaclesVert : MonoBehaviour
{
    [SerializeField] private float minY;
    [SerializeField] private float maxY;
    [SerializeField] private float speed;
    [Tooltip("Indica si va a empezar a moverse hacia min pos o max pos")]
    [SerializeField] private bool moveToMinPos = true;

    private Vector3 minPos;
    private Vector3 maxPos;

    void Start()
    {
        minPos = new Vector3(transform.localPosition.x, minY, transform.localPosition.z);
        maxPos = new Vector3(transform.localPosition.x, maxY, transform.localPosition.z);
    }

    void Update()
    {
        if (moveToMinPos)
        {
            if (Vector3.Distance(transform.localPosition, minPos) <= 0.001f)
            {
                moveToMinPos = false;
            }
        }
        else
        {
            if (Vector3.Distance(transform.localPosition, maxPos) <= 0.001f)
            {
                moveToMinPos = true;
            }
        }
    }

    /// <summary>
    /// speed is in units per second; MoveTowards never overshoots the target, which is what lets
    /// the 0.001 test succeed.
    /// </summary>
    private void FixedUpdate()
    {
        if (moveToMinPos)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, minPos, speed * Time.deltaTime);
        }
        else
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, maxPos, speed * Time.deltaTime);
        }
    }
}
