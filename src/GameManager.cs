/*
 * Scene-wide singleton that runs a match of numRounds rounds between two players. Each player's
 * PlayerBeerManager registers itself here and draws its ordered beer from here. When a player
 * reports a finished round, OnCompleteRound scores it and marks both players' check icons. It then
 * either ends the match or freezes time, shows the round panel for timePopUp real seconds and
 * restarts both players. OnWinPanel tells other scripts that the final panel is up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [Header("Data")]
    [SerializeField] private int numRounds = 3;
    [SerializeField] private BeerData[] beers;
    [SerializeField] private float timePopUp = 2;

    [Header("Panel Winner")]
    [SerializeField] private GameObject panelWin;
    [Tooltip("Las imagenes del canvas")]
    [SerializeField] private Image winnerImage;
    [SerializeField] private Image loserImage;

    [Header("Panel Round")]
    [SerializeField] private GameObject panelRound;
    [SerializeField] private TextMeshProUGUI titleText;
    [Tooltip("Las imagenes del canvas")]
    [SerializeField] private Image winnerRoundImage;
    [SerializeField] private Image loserRoundImage;

    [Header("Sprites jugador 1")]
    [SerializeField] private Sprite player1Winner;
    [SerializeField] private Sprite player1Lose;

    [Header("Sprites jugador 2")]
    [SerializeField] private Sprite player2Winner;
    [SerializeField] private Sprite player2Lose;

    private int currentRound;

    private int player1RoundWin;
    private int player2RoundWin;

    private bool onWinPanel;

    private PlayerBeerManager beerPlayer1;
    private PlayerBeerManager beerPlayer2;
    private bool startCounter;

    public int NumRounds
    {
        set { numRounds = value; }
        get { return numRounds; }
    }

    public bool OnWinPanel
    {
        get { return onWinPanel; }
        set { onWinPanel = value; }
    }

    private void Awake()
    {
        // The first instance wins; a later one leaves the static field alone but is not destroyed.
        if (instance == null)
        {
            instance = this;
        }

        Cursor.lockState = CursorLockMode.Confined;
        // Resetting timeScale here undoes a freeze left over from a pause or the end panel when
        // the scene is reloaded.
        Time.timeScale = 1f;
    }


    public void SetPlayerBeerManager(PlayerBeerManager pbm, int player)
    {
        if (player == 1)
        {
            beerPlayer1 = pbm;
            return;
        }

        beerPlayer2 = pbm;
    }

    public BeerData GenerateBeerPlayer(int numPlayer)
    {
        // Players 1 and 2 each get an independent uniform pick from beers, so both can draw the
        // same one; any other number gets null.
        if (numPlayer == 1)
            return beers[Random.Range(0, beers.Length)];
        if(numPlayer == 2)
            return beers[Random.Range(0, beers.Length)];

        return null;
    }

    public void OnCompleteRound(int player)
    {
        currentRound++;
        titleText.text = string.Format("END ORDER {0}", currentRound);

        if(player == 1)
        {
            player1RoundWin++;
            winnerRoundImage.sprite = player1Winner;
            loserRoundImage.sprite = player2Lose;

            // SetCheck runs before OnRestartRound because each player indexes its check icons by
            // its own round counter, which OnRestartRound advances.
            beerPlayer1.SetCheck(true);
            beerPlayer2.SetCheck(false);
        }
        else
        {
            player2RoundWin++;
            winnerRoundImage.sprite = player2Winner;
            loserRoundImage.sprite = player1Lose;

            beerPlayer1.SetCheck(false);
            beerPlayer2.SetCheck(true);
        }

        // Player 1 needs a strict majority, so a tie goes to player 2; with 3 rounds, a 2-1 score
        // gives player 1.
        if(currentRound == NumRounds)
        {
            if (player1RoundWin > player2RoundWin)
                OnEndGame(1);
            else
                OnEndGame(2);
        }
        else
        {
            Time.timeScale = 0f;

            startCounter = true;
            panelRound.GetComponent<PopUpPanel>().PopUpOpen();
            // ClosePopUp waits in real time, so it still finishes while timeScale is 0.
            StartCoroutine(ClosePopUp());

            beerPlayer1.OnRestartRound();
            beerPlayer2.OnRestartRound();
        }
    }

    public IEnumerator ClosePopUp()
    {
        yield return new WaitForSecondsRealtime(timePopUp);
        panelRound.GetComponent<PopUpPanel>().PopUpClose();
        Time.timeScale = 1f;
    }

    private void OnEndGame(int player)
    {
        Time.timeScale = 0f;
        Cursor.lockState = CursorLockMode.None;

        if(player == 1)
        {
            winnerImage.sprite = player1Winner;
            loserImage.sprite = player2Lose;
        }
        else
        {
            winnerImage.sprite = player2Winner;
            loserImage.sprite = player1Lose;
        }

        // PauseManager reads this to stop Escape from pausing over the end panel.
        onWinPanel = true;
        panelWin.GetComponent<PopUpPanel>().PopUpOpen();
    }
}
