/*
 * Tracks one player's beer order across rounds. In Start it registers with GameManager under its
 * player number and draws an order. SetCurrentBeer compares a tapped beer's id with the order and
 * lights the tap's correct or wrong indicator; on a match it also holds the beer and switches to
 * the with-beer animation. GameManager drives scoring through OnReachGoal, SetCheck and
 * OnRestartRound.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class PlayerBeerManager : MonoBehaviour
{
    [Range(1, 2)]
    [SerializeField] private int player = 1;
    [SerializeField] private TextMeshProUGUI beerText;
    [SerializeField] private Image[] checkImages;
    [SerializeField] private Sprite okSprite;
    [SerializeField] private Sprite wrongSprite;

    private int currentRound;
    private int numMaxRounds;

    private Vector3 startPosition;
    private SpriteRenderer sr;

    private PlayerAnimation _pa;
    private BeerData beerOrdered;

    private BeerData currentBeer;
    public BeerData CurrentBeer
    {
        get { return currentBeer; }
        set { currentBeer = value; }
    }

    private Color startColor;

    private void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        _pa = GetComponent<PlayerAnimation>();

        startColor = sr.color;

        startPosition = transform.position;

        // GameManager.instance is assigned in Awake, which for objects in the loaded scene runs
        // before this Start.
        numMaxRounds = GameManager.instance.NumRounds;

        GameManager.instance.SetPlayerBeerManager(this, player);
        StartRound();
    }

    private void StartRound()
    {
        beerOrdered = GameManager.instance.GenerateBeerPlayer(player);
        beerText.text = "ORDERED BEER: \n" + beerOrdered.BeerSO.BeerName;
    }

    public void SetCurrentBeer(BeerData curBeer)
    {
        if (beerOrdered.BeerSO.Id == curBeer.BeerSO.Id)
        {
            curBeer.transform.GetComponent<BeerTap>().StartCorrectCounter();
            _pa.SetAnimatorWithBeer();
            CurrentBeer = curBeer;
        }
        else
        {
            curBeer.transform.GetComponent<BeerTap>().StartWrongCounter();
        }
    }

    public bool CorrectBeer()
    {
        // Compares ids, so two BeerSO assets with the same id count as the same beer.
        return (beerOrdered.BeerSO.Id == currentBeer.BeerSO.Id);
    }

    public void OnReachGoal()
    {
        GameManager.instance.OnCompleteRound(player);
    }

    public void OnRestartRound()
    {
        currentRound++;

        // Past the last round nothing is reset; otherwise the held beer is dropped, the player
        // returns to its world start position and a new order is drawn.
        if (currentRound >= numMaxRounds)
            return;

        currentBeer = null;
        transform.position = startPosition;

        _pa.SetAnimatorEmpty();
        StartRound();
    }

    public void SetCheck(bool correct)
    {
        if (correct)
        {
            // checkImages is indexed by the number of rounds already finished, so it needs at
            // least NumRounds entries.
            checkImages[currentRound].sprite = okSprite;

            checkImages[currentRound].gameObject.SetActive(true);
        }
        else
        {
            checkImages[currentRound].sprite = wrongSprite;

            checkImages[currentRound].gameObject.SetActive(true);
        }
    }

    public void OnDead()
    {
        currentBeer = null;
        sr.color = startColor;
    }
}
