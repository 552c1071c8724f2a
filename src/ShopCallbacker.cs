/*
 * On destruction, tells Upgrades' livesOnDeath, when set, that the shop closed.
 */
using UnityEngine;

public class ShopCallbacker : MonoBehaviour {

    void OnDestroy()
    {
        if (Upgrades.instance.livesOnDeath != null)
        {
            Upgrades.instance.livesOnDeath.OnShopClose();
        }
    }
}
