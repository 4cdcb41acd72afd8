/*
 * Shows a correct or wrong beer indicator for one second of scaled time, then hides it. Calling
 * either start method while an indicator is up hides the other one and restarts the timer.
 */
using UnityEngine;

public class BeerTap : MonoBehaviour
{
    [SerializeField] private GameObject correctBeer;
    [SerializeField] private GameObject wrongBeer;
    /// <summary>
    /// One second; counted with Time.deltaTime, so it freezes while Time.timeScale is 0.
    /// </summary>
    private float timeActive = 1;

    private bool startVisible;
    private float timeActiveCounter;

    public void StartCorrectCounter()
    {
        if (startVisible)
        {
            wrongBeer.SetActive(false);
            startVisible = false;
        }

        correctBeer.SetActive(true);

        timeActiveCounter = timeActive;
        startVisible = true;
    }

    public void StartWrongCounter()
    {
        if (startVisible)
        {
            correctBeer.SetActive(false);
            startVisible = false;
        }

        wrongBeer.SetActive(true);

        timeActiveCounter = timeActive;
        startVisible = true;
    }

    private void Update()
    {
        if (!startVisible)
            return;

        // On expiry both indicators are hidden, whichever one is active.
        if ((timeActiveCounter -= Time.deltaTime) <= 0)
        {
            if (correctBeer.activeSelf)
            {
                correctBeer.SetActive(false);
            }
            if (wrongBeer.activeSelf)
            {
                wrongBeer.SetActive(false);
            }
            startVisible = false;
        }
    }
}
