/*
 * Asset holding a beer's logo, numeric id and display name; CreateAssetMenu lets instances be
 * created from the Assets menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class BeerSO : ScriptableObject
{
    [SerializeField] private Sprite beerLogo;
    [SerializeField] private int id;
    [SerializeField] private string beerName;

    public Sprite BeerLogo
    {
        get { return beerLogo; }
        set { beerLogo = value; }
    }

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public string BeerName
    {
        get { return beerName; }
        set { beerName = value; }
    }
}
