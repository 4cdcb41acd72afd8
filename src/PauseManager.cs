/*
 * Toggles a pause panel on the same object with Escape or OnPauseGameButton, unless the end panel
 * is showing. Pausing frees the cursor, sets timeScale to 0, shows the canvas group and fires
 * Open. Resuming confines the cursor and fires Close. Time, visibility and input blocking come
 * back only when ResumeGameAnim is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    private bool gameIsPaused;
    private GameObject panelPause;
    private CanvasGroup _canvasGroup;
    private Animator _animation;

    private void Awake()
    {
        panelPause = gameObject;
        _canvasGroup = panelPause.GetComponent<CanvasGroup>();
        _animation = panelPause.GetComponent<Animator>();
    }

    void Update()
    {
        if (!GameManager.instance.OnWinPanel)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnPauseGameButton();
            }
        }
    }

    public void OnPauseGameButton()
    {
        // Each call flips the state, so a button and Escape share one toggle.
        gameIsPaused = !gameIsPaused;

        if (gameIsPaused)
        {
            PauseGame();
        }
        else
        {
            ResumeGame();
        }
    }

    private void PauseGame()
    {
        Cursor.lockState = CursorLockMode.None;
        Time.timeScale = 0f;

        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.interactable = true;
        _canvasGroup.alpha = 1f;

        _animation.SetTrigger("Open");
    }

    private void ResumeGame()
    {
        Cursor.lockState = CursorLockMode.Confined;
        _animation.SetTrigger("Close");
    }

    public void ResumeGameAnim()
    {
        Time.timeScale = 1f;
        _canvasGroup.blocksRaycasts = false;
        _canvasGroup.interactable = false;
        _canvasGroup.alpha = 0f;
    }

    public void ChangeScene(int scene)
    {
        SceneManager.LoadScene(scene);
    }
}
