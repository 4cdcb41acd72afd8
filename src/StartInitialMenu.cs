/*
 * Resets time scale on wake and fires the Animator's Start trigger on request.
 */
using UnityEngine;

public class StartInitialMenu : MonoBehaviour
{
    private Animator _animator;

    private void Awake()
    {
        // Time scale persists across scene loads, so this undoes an earlier pause.
        Time.timeScale = 1;
    }

    private void Start(){
        _animator = GetComponent<Animator>();
    }

    public void StartMovement(){
        _animator.SetTrigger("Start");
    }
}
