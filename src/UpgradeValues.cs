/*
 * Scene singleton holding one list of per-level values for each UpgradeType; the first instance to
 * wake is kept and later ones destroy their GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

class UpgradeValues : MonoBehaviour
{
	[SerializeField]
	private List<UpgradeValue> values;
	public static UpgradeValues instance;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}

		else
		{
			Destroy(gameObject);
			return;
		}
	}

	public int GetMaxLevel(UpgradeType type)
	{
		foreach (UpgradeValue val in values)
		{
			// Levels index the list from 0, so four values give a max level of 3.
			if (val.type == type)
				return val.values.Count - 1;
		}

		Debug.LogError("This is not supposed to happen");

		return 0;
	}

	public float GetValue(UpgradeType type, int level)
	{
		foreach (UpgradeValue val in values)
		{
			// The first entry with a matching type is used.
			if (val.type == type)
				return val.values[level];
		}

		Debug.LogError("This is not supposed to happen");

		return 0;
	}

	/// <summary>
	/// Clearing instance lets the next object to wake become the singleton.
	/// </summary>
	public void Destroy()
	{
		instance = null;
	}
}

[System.Serializable]
class UpgradeValue
{
	public UpgradeType type;
	public List<float> values;
}
