/*
 * Reads horizontal input and the crouch key, flips the sprite toward the last nonzero direction,
 * and drives horizontal velocity in FixedUpdate using currentSpeed. The jump components swap
 * currentSpeed between speed and speedOnJump through SetSpeedOnJump and ResetSpeed. PlayerSlopes
 * reads Speed and HorDir so it can move the body itself on slopes.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private string axisHorizontal = "Horizontal";
    [SerializeField] private KeyCode keyCodeDown = KeyCode.S;
    [SerializeField] private AudioClip clipAgacharse;

    public float Speed { get => speed; set => speed = value; }
    [SerializeField] private float speed;
    [SerializeField] private float speedOnJump;
    public float currentSpeed;

    public float HorDir { get => horDir; set => horDir = value; }
    private float horDir;

    public float LastHorDir { get => lastHorDir; set => lastHorDir = value; }
    private float lastHorDir;

    private float lastHorDirJump;

    private Rigidbody2D _rb;
    private PlayerSlopes _ps;
    private PlayerSingleJump _psj;
    private PlayerAnimation _pa;
    private SpriteRenderer _sr;

    private bool isJumping;
    private bool isOnObs;

    public KeyCode KeyCodeDown { get => keyCodeDown; set => keyCodeDown = value; }

    public AudioClip ClipAgacharse { get => clipAgacharse; set => clipAgacharse = value; }

    private void Awake()
    {
        _pa = GetComponent<PlayerAnimation>();
        _rb = GetComponent<Rigidbody2D>();
        _sr = GetComponent<SpriteRenderer>();
        _ps = GetComponent<PlayerSlopes>();
        _psj = GetComponent<PlayerSingleJump>();
        currentSpeed = speed;
    }

    private void OnDisable()
    {
        _rb.velocity = Vector2.zero;
    }

    private void Update()
    {
        HorDir = Input.GetAxisRaw(axisHorizontal);

        // The cast truncates, so an analog value of 0.7 reaches the animator as 0.
        _pa.SetIntSpeed((int)HorDir);

        if (HorDir != 0)
        {
            LastHorDir = HorDir;
        }

        // LastHorDir starts at 0, so the sprite begins unflipped and keeps its facing when input
        // is released.
        if (LastHorDir >= 0)
            _sr.flipX = false;
        else if (LastHorDir < 0)
            _sr.flipX = true;

        Agacharse();
    }

    private void Agacharse() {

        if (Input.GetKeyDown(KeyCodeDown)) {
            AudioManger.instance.PlayClip(ClipAgacharse);
            _pa.SetCrouch(true);
        }
            
        
        // GetKeyDown plays the clip once per press, while GetKey reasserts the crouch on every
        // frame the key is held.
        if (Input.GetKey(KeyCodeDown))
            _pa.SetCrouch(true);

        if (Input.GetKeyUp(KeyCodeDown)) {
            _pa.SetCrouch(false);
        }
    }

    private void FixedUpdate()
    {
        // On a slope while not jumping, velocity is left to PlayerSlopes; in every other case x
        // comes from input and y is kept.
        if (!_ps.IsOnSlope && !_psj.IsJumping)
            _rb.velocity = new Vector3(HorDir * currentSpeed, _rb.velocity.y);
        else if (_psj.IsJumping)
            _rb.velocity = new Vector3(HorDir * currentSpeed, _rb.velocity.y);
    }

    public void SetSpeedOnJump() {
        currentSpeed = speedOnJump;
    }

    public void ResetSpeed()
    {
        currentSpeed = speed;
    }

}
