using UnityEngine;

/// <summary>
/// A preview of the random character roll: its index in the list, display name and object.
/// </summary>
public struct RandomCharacter
{
    public int index;
    public string name;
    public GameObject gameObject;
}
