/*
 * Shows and hides a UI panel: PopUpOpen makes the canvas group visible and interactive and fires
 * Open, PopUpClose only fires Close, and PopUpCloseAnim hides the panel and stops blocking input.
 */
using UnityEngine;

public class PopUpPanel : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    private Animator _animation;

    private void Start()
    {
        // Fetched in Start, so the open and close calls need this object to have started first.
        _canvasGroup = GetComponent<CanvasGroup>();
        _animation = GetComponent<Animator>();
    }

    public void PopUpOpen()
    {
        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.interactable = true;
        _canvasGroup.alpha = 1f;

        _animation.SetTrigger("Open");
    }

    public void PopUpClose()
    {
        _animation.SetTrigger("Close");
    }

    public void PopUpCloseAnim()
    {
        _canvasGroup.blocksRaycasts = false;
        _canvasGroup.interactable = false;
        _canvasGroup.alpha = 0f;
    }
}
