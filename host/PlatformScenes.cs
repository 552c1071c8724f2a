// The sign-in scene (SocialAuth) and the platform services' objects in the menus and the run.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Signs in, loads the cloud save and opens the menu; what it makes here lives on across scenes.</summary>
    static void SocialAuth()
    {
        Progress();
        Add<PrefabPool>(Obj("PrefabPool"), "Characters", System.Array.ConvertAll(CharacterNames, n => Prefab(n)), "Rewards", new RewardInfo[0]);
        Add<SaveGameUploader>(Obj("SaveGameUploader"));
        Add<InitPurchaseManager>(Obj("InitPurchaseManager"));
        Add<SocialAuthentication>(Obj("SocialAuthentication"));
        Wake();
    }

    static partial void MainMenuPlatform(Transform canvas)
    {
        // Facebook: the friends' scores menu (with the invite) opens from the button once logged in.
        GameObject friendScores = Hidden("FriendScores", canvas);
        RectTransform content = Obj("Content", friendScores).AddComponent<RectTransform>();
        content.sizeDelta = new Vector2(600, 400);
        GameObject panel = Hidden("FriendScorePanel", content);
        panel.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 100);
        Add<FriendScorePanel>(panel, "img", Add<RawImage>(Obj("Picture", panel)), "nameText", Label("Name", panel.transform), "scoreText", Label("Score", panel.transform));
        Add<FriendScores>(friendScores, "panel", panel, "content", content);
        Add<InviteAFriend>(ButtonObj("InviteAFriend", friendScores.transform).gameObject,
            "onSuccess", Shows(Hidden("InviteSent", canvas)), "onFail", Shows(Hidden("InviteFailed", canvas)));
        Add<FacebookClass>(Obj("Facebook"), "permissionsFailedDialogue", Hidden("PermissionsDialog", canvas),
            "publishPermissionsFailedDialogue", Hidden("PublishFailedDialog", canvas), "publishDialogue", Hidden("PublishDialog", canvas));
        Add<FacebookButton>(ButtonObj("FacebookButton", canvas).gameObject, "friendScoresMenu", friendScores);
        Add<ShareWithFriendsButton>(ButtonObj("ShareWithFriends", canvas).gameObject);

        // Play Games; the menu opens after sign-in, so a signed-in player's progress is uploaded here.
        Add<LeaderBoards>(Obj("LeaderBoards"));
        Add<PeriodicallyUploadProgress>(Obj("ProgressUploader"));
        Add<AchievementButton>(ButtonObj("AchievementButton", canvas).gameObject);
        Add<HiScoresButton>(ButtonObj("HiScoresButton", canvas).gameObject);

        // The shop: gear packs through the Android store, and the same packs and remove-ads through Unity IAP.
        GameObject shop = Obj("Shop", canvas);
        GearPacks(shop.transform);
        Text[] iapPrices = new Text[3];
        for (int i = 0; i < 3; i++) iapPrices[i] = Label("IAPPrice" + i, shop.transform, "Loading");
        Add<UnityIAPManager>(Obj("UnityIAP", shop), "buttonsText", iapPrices, "removeAdsPriceTag", Label("RemoveAdsPrice", shop.transform, "Loading"));

        // Ads, sharing and notifications
        GameObject ad = Obj("NewGameAd", canvas);
        Add<NewGameAd>(ad, "img", Add<RawImage>(Obj("AdImage", ad)), "images", new[] { Add<Image>(Obj("AdFrame", ad)), Add<Image>(Obj("AdClose", ad)) });
        Add<ShareButton>(ButtonObj("ShareButton", canvas).gameObject, "image", new Texture2D(4, 4), "objectToEnable", Hidden("ShareReward", canvas));
        Add<InitNotifications>(Obj("Notifications"));
    }

    static partial void MainScenePlatform(Transform canvas)
    {
        GameObject ads = Obj("Ads");
        Add<BannerAd>(ads);
        Add<Interstitial>(ads);
        Transform scoreScreen = canvas.Find("ScoreScreen");
        Add<ShowInterstitial>(Obj("ShowInterstitial", scoreScreen));
        Add<ShareScore>(ButtonObj("ShareScore", scoreScreen).gameObject);
        Add<EveryplayButton>(ButtonObj("EveryplayButton", scoreScreen).gameObject);
        // The recorder hears the character's GameEnd broadcast.
        Add<EveryplayRecorder>(roots.Find(r => r.name == "PlayerCharacter"));
        // Flags by the road for friends' scores.
        GameObject flags = Obj("FriendFlags");
        for (int i = 3; i <= 5; i++)
        {
            GameObject flag = Obj("FriendFlag" + i, flags);
            flag.transform.localPosition = new Vector3(8, 0, 10 * i);
            Add<FriendFlag>(flag, "index", i, "meshRenderer", Add<MeshRenderer>(flag), "material", new Material((Shader)null) { name = "Flag" });
        }
    }

    /// <summary>The Android store's gear packs: a button with its price label each, and the InApp that sells them.</summary>
    static void GearPacks(Transform shop)
    {
        GameObject packs = Obj("GearPacks", shop);
        Button[] buttons = new Button[3];
        Text[] prices = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            buttons[i] = ButtonObj("Pack" + i, packs.transform);
            buttons[i].interactable = false;
            prices[i] = Label("PackPrice" + i, buttons[i].transform, "Loading");
        }
        Add<InApp>(Obj("InApp", packs), "purchaseButtons", buttons, "buttonsText", prices);
    }

    /// <summary>
    /// The products and prices the stores' consoles hold for the game: the Android store's SKUs and
    /// Unity IAP's products, as their code names them. Purchases still answer unpaid.
    /// </summary>
    public static void StoreProducts()
    {
        var prices = new Dictionary<string, string>
        {
            { "small_gear_pack", "$0.99" }, { "medium_gear_pack", "$2.99" }, { "large_gear_pack", "$7.99" },
            { "pimp_golden_white", "$1.99" }, { "removeads", "$1.99" },
        };
        foreach (string sku in InApp.PURCHASE_TYPES.Concat(InApp.CHARACTER_TYPES))
            AndroidInAppPurchaseManager.SetProductPrice(sku, prices[sku]);
        foreach (string id in UnityIAPManager.PURCHASE_TYPES.Concat(UnityIAPManager.NONCONSUMABLES))
            UnityEngine.Purchasing.UnityPurchasing.SetProductPrice(id, prices[id]);
    }

    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>An inspector event that shows an object.</summary>
    static EventTrigger.TriggerEvent Shows(GameObject target)
    {
        var e = new EventTrigger.TriggerEvent();
        e.AddListener(data => target.SetActive(true));
        return e;
    }
}
