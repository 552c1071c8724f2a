using UnityEngine;

public class ShopCallbacker : MonoBehaviour {

    void OnDestroy()
    {
        if (Currency.instance.livesOnDeath != null)
        {
            Currency.instance.livesOnDeath.OnShopClose();
        }
    }
}
