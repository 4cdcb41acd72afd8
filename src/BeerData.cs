/*
 * Links a scene object to the BeerSO asset describing its beer.
 */
using UnityEngine;

public class BeerData : MonoBehaviour
{
    [SerializeField] private BeerSO beerSO;

    public BeerSO BeerSO
    {
        get { return beerSO; }
        set { beerSO = value; }
    }
}
