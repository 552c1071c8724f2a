using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the player does, through the host: a fresh process state, then the
/// scene, then typed commands.
/// </summary>
public static class Play
{
    /// <summary>The folder that answers the game's web requests (UNITY_WWW_LOCAL maps its hosts here).</summary>
    public static readonly string Web = Path.Combine(Path.GetTempPath(), "game-tests-web-" + Environment.ProcessId);

    static Play()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        Environment.SetEnvironmentVariable("UNITY_WWW_LOCAL", "graph.facebook.com=" + Web + ";games.example=" + Web + ";studio.example=" + Web);
        Scenes.Register();
    }

    public static string Start(string scene, Action prefs = null)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        ResetContainer.hasReset = false;
        ResetContainer.continueCount = 0;
        ResetContainer.car = null;
        ResetContainer.roadID = BiomeType.CITY;
        AICarPolice.chasing = false;
        PowerupTimer.canSpawn = false;
        ResetObjectPositions.isEnabled = true;
        // The spawn throttle's timers die with the engine: it starts unthrottled, as on a fresh start.
        typeof(CarSpawner).GetField("carSpawnMultiplier", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 1f);
        // The tutorial's recorded path is dropped when its scene ends, which a reset skips.
        typeof(ResetTrigger).GetField("positions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // The services' side outlives the engine, as on a phone: each test starts signed out, with fresh stores.
        GooglePlayGames.PlayGamesPlatform.Reset();
        Facebook.Unity.FB.Reset();
        AndroidInAppPurchaseManager.ResetStore();
        UnityEngine.Purchasing.UnityPurchasing.Reset();
        Scenes.StoreProducts();
        AndroidNotificationManager.Reset();
        OneSignal.Reset();
        Everyplay.Reset();
        UberPlugin.instance.Reset();
        if (Directory.Exists(Web)) Directory.Delete(Web, true);
        Directory.CreateDirectory(Web);
        File.WriteAllText(Path.Combine(Web, "newgamead.xml"), "<ad><enabled>false</enabled></ad>"); // the ad server: no ad unless a test serves one
        InitNotifications.usedNotification = InitNotifications.getFreeCharacter = NewGameAd.shown = false;
        typeof(PurchaseManagerAndroid).GetField("_isInited", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        typeof(UnityIAPManager).GetField("initialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        if (prefs != null) prefs();
        return Do("load " + scene);
    }

    public static string Do(string command)
    {
        string status = Commands.Run(command);
        Assert.DoesNotContain("error:", status);
        Assert.Empty(Engine.exceptions);
        return status;
    }

    public static T Find<T>(string name) where T : Component
    {
        return Commands.Find(name).GetComponent<T>();
    }

    public static object Get(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
