using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parent of the coins and gears on the road. Recycled ones are hidden and handed out again by
/// Spawn.
/// </summary>
public class CoinController : MonoBehaviour {

    public CurrencyUpdater currencyUpdater;

    private List<Coin> recycled = new List<Coin>();

    void Start()
    {
        if (currencyUpdater == null)
        {
            currencyUpdater = CurrencyUpdater.instance;
        }
    }

    public void Recycle(GameObject coin)
    {
        coin.SetActive(false);
        Coin c = coin.GetComponent<Coin>();
        if (!recycled.Contains(c))
        {
            recycled.Add(c);
        }
    }

    /// <summary>
    /// Places a coin or gear like prefab at position, reusing a recycled one of the same kind.
    /// </summary>
    public GameObject Spawn(GameObject prefab, Vector3 position)
    {
        bool isGear = prefab.GetComponent<Coin>().isGear;
        Coin coin = recycled.Find(c => c != null && c.isGear == isGear);
        GameObject obj;
        if (coin != null)
        {
            recycled.Remove(coin);
            obj = coin.gameObject;
        }
        else
        {
            obj = (GameObject)Instantiate(prefab);
        }
        obj.transform.parent = transform;
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }
}
