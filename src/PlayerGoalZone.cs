/*
 * Handles delivering a beer at a goal zone on the chosen layers. A key press inside the zone
 * completes the goal through PlayerBeerManager when the held beer passes CorrectBeer. With no beer
 * held, it plays the wrong clip and tints the sprite red for one second instead. With a beer held
 * that does not pass CorrectBeer, nothing happens here.
 */
using UnityEngine;

public class PlayerGoalZone : MonoBehaviour
{
    [SerializeField] private KeyCode keyCodeDown = KeyCode.S;

    [SerializeField] private AudioClip clipCorrectBeer;
    [SerializeField] private AudioClip clipWrongBeer;
    /// <summary>
    /// Counts down from time (1 s) while the red tint shows, then restores startColor and is reset
    /// to time.
    /// </summary>
    private float timeCounter;
    private float time = 1f;
    [SerializeField] private LayerMask layerMask;

    [SerializeField] private SpriteRenderer sr;

    private PlayerBeerManager _pbm;

    private Color startColor;

    private bool isOnZone;
    private bool startCounterColor;

    void Start()
    {
        _pbm = GetComponent<PlayerBeerManager>();
        // Tint to restore after the red flash.
        startColor = sr.color;

        timeCounter = time;
    }

    private void Update()
    {
        if (Input.GetKeyDown(keyCodeDown) && isOnZone) {
            if (_pbm.CurrentBeer)
            {
                if (_pbm.CorrectBeer())
                {
                    AudioManger.instance.PlayClip(clipCorrectBeer);
                    _pbm.OnReachGoal();
                }
            }
            else { 
                AudioManger.instance.PlayClip(clipWrongBeer);
                sr.color = Color.red;
                startCounterColor = true;
            }
        }

        if (startCounterColor) { 
            timeCounter -= Time.deltaTime;

            if (timeCounter <= 0) {
                timeCounter = time;
                startCounterColor = false;
                sr.color = startColor;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if ((layerMask.value & (1 << collision.gameObject.layer)) > 0)
        {
            isOnZone = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if ((layerMask.value & (1 << collision.gameObject.layer)) > 0)
        {
            isOnZone = false;
        }
    }
}
