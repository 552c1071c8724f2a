/*
 * Carries gears, armor, jump distance, the welcome gift and per-character unlock flags as bytes.
 * ToByteArray reads prefs through GetData and serializes with BinaryFormatter. FromByteArray
 * deserializes through a type-restricting binder, then writes the values back through SetData,
 * which also updates Upgrades.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class SaveDataBundle
{
	public int gears;
	public int armor;
	public int jumpdistance;
	public List<bool> charactersUnlocked;
	
	public int welcomeGift;

	public SaveDataBundle()
	{
		gears = 0;
		armor = 0;
		jumpdistance = 0;
		welcomeGift = 0;
		charactersUnlocked = new List<bool>();
	}

	public void GetData()
	{
		gears = SecurePlayerPrefs.GetInt("Gears");
		armor = SecurePlayerPrefs.GetInt("Armor");
		jumpdistance = SecurePlayerPrefs.GetInt("Jumpdistance");

		// WelcomeGift lives in plain PlayerPrefs, unlike the other values.
		welcomeGift = PlayerPrefs.GetInt("WelcomeGift");
		
		// Flag i pairs with key suffix i and with PrefabPool.characters[i].
		for (int i = 0; i < PrefabPool.characters.Length; i++) {
			charactersUnlocked.Add(SecurePlayerPrefs.GetBool("CharacterUnlocked" + i));
		}
	}
	
	public void SetData()
	{
		SecurePlayerPrefs.SetInt("Gears", gears);
		Upgrades.instance.gears = gears;
		
		SecurePlayerPrefs.SetInt("Armor", armor);
		SecurePlayerPrefs.SetInt("Jumpdistance", jumpdistance);

		PlayerPrefs.SetInt("WelcomeGift", welcomeGift);

		// One entry per character, as far as the saved list goes: a save made before newer
		// characters were added leaves theirs as they are.
		for (int i = 0; i < Mathf.Min(PrefabPool.characters.Length, charactersUnlocked.Count); i++) {
			SecurePlayerPrefs.SetBool("CharacterUnlocked" + i, charactersUnlocked[i]);
		}
		
		// Flushes prefs before Upgrades reloads its values.
		PlayerPrefs.Save();
		Upgrades.instance.LoadUpgradesFromFile();
	}

	public static SaveDataBundle FromByteArray(byte[] array)
	{
		// Null or empty input returns null; a failed read is logged and also returns null, so
		// callers must check.
		if(array == null || array.Length == 0) {
			Debug.LogWarning("Serialization of zero sized array!");
			return null;
		}

		using(MemoryStream stream = new MemoryStream(array)) {
			try {
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new SaveDataBinder();
				SaveDataBundle deserialized = (SaveDataBundle) bf.Deserialize(stream);
				// SetData runs inside the try, so its exceptions are caught too and yield null.
				deserialized.SetData();
				return deserialized;
			} catch (System.Exception e) {
				Debug.LogError("Error when reading stream: " + e.Message);
			}
		}
		
		return null;
	}
	
	public static byte[] ToByteArray(SaveDataBundle bundle)
	{
		bundle.GetData();
		
		BinaryFormatter bf = new BinaryFormatter();
		using (MemoryStream stream = new MemoryStream()) {
			bf.Serialize(stream, bundle);
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Only three types resolve: SaveDataBundle, List&lt;bool&gt; and the bool[] that stores the
	/// list's items. List&lt;bool&gt; is matched by name prefix, so any assembly-qualified form is
	/// accepted. Any other type throws, and FromByteArray catches it.
	/// </summary>
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(SaveDataBundle).FullName)
				return typeof(SaveDataBundle);
			if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.Boolean,"))
				return typeof(List<bool>);
			if (typeName == typeof(bool[]).FullName)
				return typeof(bool[]);
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}
}
