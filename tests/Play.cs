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
    static Play()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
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
