/*
 * Takes over a player's horizontal motion on icy ground. OnIzyZone disables the normal movement,
 * jump and slope components and keeps the last direction at a fixed speed until ExitIzyZone
 * restores them. Triggers on the posavasosIzy layer offer an escape: pressing the down key while
 * inside one crouches and exits at once. Leaving one that was entered while sliding, without
 * pressing, starts a timer that exits after timeRecoverControl seconds, easing speed toward 1 if
 * reduceSpeed is set.
 */
using UnityEngine;

public class PlayerIzyZone : MonoBehaviour
{
    [SerializeField] private LayerMask posavasosIzy;
    [SerializeField] private bool reduceSpeed;
    [SerializeField] private float timeRecoverControl = 1;
    private float timeRecoverControlCounter;
    private float timeLerp;

    private Rigidbody2D _rb;
    private PlayerMovement _pm;
    private PlayerSingleJump _psj;
    private PlayerSlopes _ps;
    private PlayerAnimation _pa;

    private KeyCode verDir;
    private AudioClip clipAgacharse;

    private float horDir;
    private float speed;
    private float speedC;
    private bool onIzyZone;
    private bool onPosavasos;
    private bool startRecoverAfterFail;
    private bool buttonPressed;
    private bool isOnIziZoneAtEnterStopZone;

    void Start()
    {
        _pa = GetComponent<PlayerAnimation>();
        _rb = GetComponent<Rigidbody2D>();
        _pm = GetComponent<PlayerMovement>();
        _psj = GetComponent<PlayerSingleJump>();
        _ps = GetComponent<PlayerSlopes>();

        verDir = _pm.KeyCodeDown;
        clipAgacharse = _pm.ClipAgacharse;

        timeRecoverControlCounter = timeRecoverControl;
    }

    void Update()
    {
        // SI SE PULSA EL BOTON DE ABAJO PARA POSAVASOS PASA A AGACHARSE Y A CONTROLARSE ON LAND
        if (Input.GetKeyDown(verDir) && onPosavasos)
        {
            Agacharse();
            ExitIzyZone();
            buttonPressed = true;
        }

        // buttonPressed stops the recovery timer after a crouch, because that path has already
        // exited.
        if (startRecoverAfterFail && !buttonPressed)
        {
            StartRecoverControlCounter();

            if (reduceSpeed)
            {
                // Mathf.Lerp clamps t at 1, so speed reaches 1 after one second; from a speedC of
                // 4, half a second gives 2.5.
                timeLerp += Time.deltaTime;
                ReduceSpeed();
            }
        }
    }

    private void Agacharse()
    {
        // Called only on the frame the key goes down, so the first two branches fire and the
        // key-up branch does not.
        if (Input.GetKeyDown(verDir))
        {
            AudioManger.instance.PlayClip(clipAgacharse);
            _pa.SetCrouch(true);
        }

        if (Input.GetKey(verDir))
        {
            _pa.SetCrouch(true);
        }

        if (Input.GetKeyUp(verDir))
        {
            _pa.SetCrouch(false);
        }
    }

    private void StartRecoverControlCounter()
    {
        if((timeRecoverControlCounter -= Time.deltaTime) < 0)
        {
            timeRecoverControlCounter = timeRecoverControl;
            startRecoverAfterFail = false;
            ExitIzyZone();
        }
    }

    private void ReduceSpeed()
    {
        speed = Mathf.Lerp(speedC, 1, timeLerp);
    }

    private void LateUpdate()
    {
        if (onIzyZone)
        {
            // horDir is truncated to an int for the animator.
            _pa.SetIntSpeed((int)horDir);
        }
    }

    private void FixedUpdate()
    {
        if (onIzyZone)
        {
            // Only x is overridden, so gravity still acts on y.
            _rb.velocity = new Vector2(horDir * speed, _rb.velocity.y);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if ((posavasosIzy.value & (1 << collision.gameObject.layer)) > 0)
        {
            // SE CAE EN VITEZYZONE
            if (onIzyZone)
            {
                // Remembered so that leaving this trigger knows the player was sliding when it
                // arrived.
                isOnIziZoneAtEnterStopZone = true;
            }

            buttonPressed = false;
            onPosavasos = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if ((posavasosIzy.value & (1 << collision.gameObject.layer)) > 0)
        {
            onPosavasos = false;

            // SE CAE DE POSAVASOS EN VITEZYZONE
            if (isOnIziZoneAtEnterStopZone)
            {
                startRecoverAfterFail = true;
                isOnIziZoneAtEnterStopZone = false; // porque el OnTriggerEnter2D luego se vuelve a llamar a enter y no debe haber ningun problema

                timeLerp = 0;
            }
        }
    }

    public void OnIzyZone(float speedI)
    {
        // The direction is frozen at entry; input is ignored until ExitIzyZone.
        horDir = _pm.LastHorDir;

        _pm.enabled = false;
        _psj.enabled = false;
        _ps.enabled = false;

        speed = speedI;
        speedC = speedI;

        onIzyZone = true;
        // Re-entering ice cancels any pending recovery and refills its timer.
        timeRecoverControlCounter = timeRecoverControl;
        startRecoverAfterFail = false;
        _pa.SetIzyZone(true);

        _pa.SetJumpSpeed(0f);
        _pa.SetFallSpeed(0f);
    }

    public void ExitIzyZone()
    {
        _pa.SetIzyZone(false);

        _pm.enabled = true;
        _psj.enabled = true;
        _ps.enabled = true;

        onIzyZone = false;
    }
}
