// The sign-in scene (SocialAuth) and the platform services' objects in the menus and the run.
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
        GameObject uploader = Obj("SaveGameUploader");
        Add<SaveGameUploader>(uploader);
        Add<PeriodicallyUploadProgress>(uploader);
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

        // Play Games
        Add<LeaderBoards>(Obj("LeaderBoards"));
        Add<AchievementButton>(ButtonObj("AchievementButton", canvas).gameObject);
        Add<HiScoresButton>(ButtonObj("HiScoresButton", canvas).gameObject);

        // The shop: gear packs through the Android store, and the same packs and remove-ads through Unity IAP.
        GameObject shop = Obj("Shop", canvas);
        GameObject packs = Obj("GearPacks", shop);
        Button[] buttons = new Button[3];
        Text[] prices = new Text[3], iapPrices = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            buttons[i] = ButtonObj("Pack" + i, packs.transform);
            buttons[i].interactable = false;
            prices[i] = Label("PackPrice" + i, buttons[i].transform, "Loading");
            iapPrices[i] = Label("IAPPrice" + i, shop.transform, "Loading");
        }
        Add<InApp>(Obj("InApp", packs), "purchaseButtons", buttons, "buttonsText", prices);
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
