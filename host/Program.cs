// The start: it does what the engine's player does for the game (loads a scene, runs the frames,
// passes on the player's clicks, touches, tilts and keys) from commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The game's web hosts answer from the web folder beside the host, so no run reaches them.
        if (Environment.GetEnvironmentVariable("UNITY_WWW_LOCAL") == null)
        {
            string web = System.IO.Path.Combine(AppContext.BaseDirectory, "web");
            Environment.SetEnvironmentVariable("UNITY_WWW_LOCAL", string.Join(";",
                new[] { "games.example", "studio.example", "graph.facebook.com" }.Select(h => h + "=" + web)));
        }
        Scenes.Register();
        Scenes.StoreProducts();
        Console.WriteLine(Commands.Run("load " + (args.Length > 0 ? args[0] : "SocialAuth")));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine(Commands.Run(line));
        }
    }
}

/// <summary>
/// The typed commands: load, wait, click, touch, release, tilt, key, look. Each one answers with a
/// status line read back from the game's objects.
/// </summary>
public static class Commands
{
    const float Frame = 1f / 60f;

    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "load":
                    // The scene is loaded at the end of this frame and starts in the next.
                    Application.LoadLevel(words[1]);
                    Engine.Step(Frame);
                    Engine.Step(Frame);
                    break;
                case "wait":
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : null, words.Length > 3 ? words[3] : null);
                    Engine.Step(Frame);
                    break;
                case "touch":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    Input.SetMouseButton(0, true);
                    Engine.Step(Frame);
                    break;
                case "release":
                    Input.SetMouseButton(0, false);
                    Engine.Step(Frame);
                    break;
                case "tilt":
                    Input.acceleration = new Vector3(Number(words[1]), 0, 0);
                    Engine.Step(Frame);
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    Engine.Step(Frame);
                    break;
                case "look":
                    return Look() + Status();
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (Exception e) when (!(e is OutOfMemoryException))
        {
            return "error: " + (e.InnerException ?? e).Message;
        }
        return Status();
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Does what a button's onClick does: calls the named public method on the first component of
    /// the named active object that has it, with the argument converted to its parameter type.
    /// Without a method, the object's button is pressed: its onClick calls what it was wired to.
    /// </summary>
    public static void Click(string objectName, string method, string arg)
    {
        GameObject target = Find(objectName);
        if (target == null) throw new ArgumentException("no active object named " + objectName);
        if (method == null)
        {
            Button button = target.GetComponent<Button>();
            if (button == null) throw new ArgumentException(objectName + " is no button");
            button.onClick.Invoke();
            return;
        }
        foreach (Component c in target.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] values = arg == null ? new object[0]
                : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            m.Invoke(c, values);
            return;
        }
        throw new ArgumentException(objectName + " has no method " + method);
    }

    /// <summary>What is on the screen: each active text as "object: text", each active button as "[object]".</summary>
    static string Look()
    {
        var lines = new System.Text.StringBuilder();
        foreach (GameObject go in Active())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled) lines.AppendLine(go.name + ": " + text.text);
            if (go.GetComponent<Button>() != null) lines.AppendLine("[" + go.name + "]");
        }
        return lines.ToString();
    }

    public static GameObject Find(string name)
    {
        return Active().FirstOrDefault(g => g.name == name);
    }

    /// <summary>The objects of the scene that are active in the hierarchy.</summary>
    static System.Collections.Generic.IEnumerable<GameObject> Active()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy);
    }

    public static string Status()
    {
        Character c = Character.instance;
        string car = c != null && c.currentCarMovement != null ? c.currentCarMovement.name : "-";
        return string.Format(CultureInfo.InvariantCulture,
            "[{0}] t={1:0.00} distance={2:0.0} gears={3} coins={4} car={5} dead={6} chasing={7}",
            Application.loadedLevelName, Time.realtimeSinceStartup, ScoreSystemDistance(),
            Upgrades.instance != null ? Upgrades.instance.gears : 0,
            Upgrades.instance != null ? Upgrades.instance.coins : 0,
            car, c != null && c.isDead, AICarPolice.chasing);
    }

    static double ScoreSystemDistance()
    {
        try { return ScoreSystem.GetDistanceScore(); }
        catch (ArgumentNullException) { return 0; }
    }
}
