using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    /// <summary>
    /// Animator parameter names that the methods below write to; each must match a parameter in
    /// whichever controller is assigned at the time, including both override controllers.
    /// </summary>
    [SerializeField] string speedName = "speed";
    [SerializeField] string startJump = "jump";
    [SerializeField] string jumpSpeed = "jumpSpeed";
    [SerializeField] string onDead = "onDead";
    [SerializeField] string onCrouch = "crouch";
    [SerializeField] string fallSpeed = "fallSpeed";
    [SerializeField] string onIzyZone = "izyZone";

    /// <summary>
    /// Stays null until Start assigns it from the same GameObject, so every method below relies on
    /// Start having run first.
    /// </summary>
    private Animator _animator;

    [SerializeField] AnimatorOverrideController animatorWithBeer;
    [SerializeField] AnimatorOverrideController animatorEmpty;


    // Start is called before the first frame update
    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public bool GetCurrentState(string tag)
    {
        // Only layer 0 is checked, so a tag on a state in any other layer never matches.
        return _animator.GetCurrentAnimatorStateInfo(0).IsTag(tag);
    }

    public void SetIntSpeed(int speed)
    {
        _animator.SetInteger(speedName, speed);
    }

    public void SetIzyZone(bool onIzy)
    {
        _animator.SetBool(onIzyZone, onIzy);
    }

    public void StartJump()
    {
        _animator.SetTrigger(startJump);
    }

    public void SetCrouch(bool crouch)
    {
        _animator.SetBool(onCrouch, crouch);
    }

    public void SetJumpSpeed(float jumpSpeed)
    {
        // The parameter shadows the field, so this.jumpSpeed picks the field holding the parameter
        // name.
        _animator.SetFloat(this.jumpSpeed, jumpSpeed);
    }

    public void SetFallSpeed(float fallSpeed)
    {
        _animator.SetFloat(this.fallSpeed, fallSpeed);
    }

    public void OnDead(bool dead)
    {
        // Speed is forced to 1 whether dead is true or false.
        SetIntSpeed(1);
        _animator.SetBool(onDead, dead);
    }

    public void SetAnimatorWithBeer()
    {
        // The whole runtime controller is replaced, and later calls use the same parameter names
        // against the new one.
        _animator.runtimeAnimatorController = animatorWithBeer;
    }

    public void SetAnimatorEmpty()
    {
        _animator.runtimeAnimatorController = animatorEmpty;
    }
}
