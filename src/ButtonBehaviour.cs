/*
 * UI button handlers: ResumeGame toggles the given PauseManager, PlayAgain reloads the active
 * scene by name, StartGame starts the menu movement, and ChangeScene loads by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonBehaviour : MonoBehaviour
{
    public void ResumeGame(PauseManager pauseManager)
    {
        pauseManager.OnPauseGameButton();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void PlayAgain()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void StartGame(StartInitialMenu startInitialMenu)
    {
        startInitialMenu.StartMovement();
    }

    public void ChangeScene(int scene)
    {
        SceneManager.LoadScene(scene);
    }
}
