// The scenes, built as the engine would load them from the editor's files: objects with their
// components and serialized fields, blank placeholder prefabs and the Resources paths they load.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Holds the roots made since the last Wake. It is shared by every scene builder, so a builder
    /// that does not end with Wake leaves its roots for the next Wake to turn on.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Register()
    {
        // Each scene name maps to the builder that fills it.
        Engine.RegisterScene("SocialAuth", SocialAuth);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("CharacterSelectionScreen", CharacterSelectionScreen);
        Engine.RegisterScene("MainScene", MainScene);
        Engine.RegisterScene("Tutorial", TutorialScene);
    }

    // ---- building blocks ----

    /// <summary>A scene object; roots stay inactive until Wake, as a scene wakes all at once.</summary>
    static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            // Roots start inactive and are collected for Wake.
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            // worldPositionStays false keeps the new child's local position, rotation and scale at
            // their defaults relative to the parent.
            go.transform.SetParent(parent, false);
        }
        if (tag != null) go.tag = tag;
        return go;
    }

    static GameObject Obj(string name, GameObject parent, string tag = null)
    {
        return Obj(name, parent.transform, tag);
    }

    /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // An existing component of type T is reused, so a second Add on the same object sets
        // fields on the same component.
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        // Fields are read in name, value pairs. An odd count throws IndexOutOfRangeException on
        // the last name, and a name that is not a string throws InvalidCastException.
        for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through its bases with DeclaredOnly, so private fields
        // declared on base classes are found too. At each level a field is tried before a
        // property, and a property must be public and writable.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, Convert(value, f.FieldType));
                return;
            }
            PropertyInfo p = t.GetProperty(field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (p != null && p.CanWrite)
            {
                p.SetValue(target, Convert(value, p.PropertyType));
                return;
            }
        }
        // No type in the chain has a matching field or writable property.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Arrays given for a List field become lists, as the inspector stores them.</summary>
    static object Convert(object value, Type type)
    {
        // For example, a GameObject[] given for a List<GameObject> field is copied item by item
        // into a new list.
        if (value is Array a && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (object o in a) list.Add(o);
            return list;
        }
        // An array whose runtime type is not the field's array type is copied into a new array of
        // the field's element type. An array that already matches is stored as it is.
        if (value is Array b && type.IsArray && !type.IsInstanceOfType(value))
        {
            Array typed = Array.CreateInstance(type.GetElementType(), b.Length);
            Array.Copy(b, typed, b.Length);
            return typed;
        }
        // Other values pass through unchanged, and SetValue throws ArgumentException for one of
        // the wrong type.
        return value;
    }

    /// <summary>
    /// The progress object: upgrades with their values, achievements with their goals. The first
    /// one woken lives on across scenes, so every scene's copy is the same.
    /// </summary>
    static void Progress()
    {
        GameObject upgrades = Obj("Upgrades");
        // The three upgrade types have 3, 4 and 3 values.
        Add<UpgradeValues>(upgrades, "values", new[]
        {
            new UpgradeValue { type = UpgradeType.Armor, values = new List<float> { 1, 2, 3 } },
            new UpgradeValue { type = UpgradeType.Jumpdistance, values = new List<float> { 15, 18, 21, 24 } },
            new UpgradeValue { type = UpgradeType.Nitro, values = new List<float> { 4, 5, 6 } },
        });
        Add<AchievementValues>(upgrades, "values", new[]
        {
            new AchievementValue { type = AchievementType.HitNRun, maxValue = 1 },
            new AchievementValue { type = AchievementType.ManiacDriver, maxValue = 10 },
            new AchievementValue { type = AchievementType.Genocide, maxValue = 100 },
            new AchievementValue { type = AchievementType.Lucky, maxValue = 10000 },
            new AchievementValue { type = AchievementType.PIMP, maxValue = 5 },
            new AchievementValue { type = AchievementType.GearsOfCar, maxValue = 50 },
        });
        Add<Upgrades>(upgrades, "animatedGear", AnimatedGear());
        Add<Achievements>(upgrades);
    }

    static void Wake()
    {
        // Activates the roots in creation order, then empties the list for the next scene.
        foreach (GameObject go in roots) go.SetActive(true);
        roots.Clear();
    }

    static GameObject Prefab(string name, string tag = null)
    {
        // A prefab comes from Engine.CreatePrefab rather than Obj, so it never enters roots and
        // Wake leaves its active state as created.
        GameObject go = Engine.CreatePrefab(name);
        if (tag != null) go.tag = tag;
        return go;
    }

    static T[] Many<T>(params T[] items)
    {
        // Returns the params array itself, with the element type inferred from the arguments.
        return items;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        GameObject go = Obj(name, parent);
        // The RectTransform goes on before the Text. The text defaults to empty.
        go.AddComponent<RectTransform>();
        return Add<Text>(go, "text", text);
    }

    static Button ButtonObj(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<RectTransform>();
        Add<Image>(go);
        return Add<Button>(go);
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
    {
        return Add<BoxCollider>(go, "center", center, "size", size, "isTrigger", trigger);
    }

    static AudioClip Clip(string name)
    {
        // An empty clip that carries only its name.
        return new AudioClip { name = name };
    }

    static AudioClip[] Clips(string name)
    {
        return new[] { Clip(name) };
    }

    static Sprite Blank(string name)
    {
        // Each call makes a new sprite over a 4x4 texture, covering its full rect with the pivot
        // at (0, 0).
        return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
    }
}
