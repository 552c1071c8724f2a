/*
 * Keeps one persistent instance that loads and uploads saves through AndroidSaveSystem. After a
 * load it leaves SocialAuth for MainMenu and refreshes upgrades and currency text. Every scene
 * load other than MainScene triggers an upload.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Timers;
using System.Security;  
using System.Security.Cryptography;  

public class SaveGameUploader : MonoBehaviour 
{

	public static SaveGameUploader instance;

	private AndroidSaveSystem saveSystem;

	void Awake () 
	{
		// Later copies destroy their GameObject and return before DontDestroyOnLoad, so the first
		// instance stays.
		if (instance == null)
			instance = this;
		else
		{
			Destroy(this.gameObject);
			return;
		}
			
		DontDestroyOnLoad(this.gameObject);
	}

	public void Load()
	{
		// Created lazily by whichever of Load or UploadSavedGame runs first.
		if (saveSystem == null) saveSystem = new AndroidSaveSystem(); 
		saveSystem.LoadSavedGame(Social.localUser, OnSaveLoaded);
	}
	
	void OnSaveLoaded(SaveDataBundle bundle)
	{
		if(Application.loadedLevelName == "SocialAuth")
		{
			Application.LoadLevel("MainMenu");
		}

		Upgrades.instance.LoadUpgradesFromFile();

		// CurrencyUpdater may be absent in the current scene.
		if (CurrencyUpdater.instance != null) 
		{
			CurrencyUpdater.instance.UpdateTextFields();
		}

	}

	public void UploadSavedGame()
	{
		if (saveSystem == null) saveSystem = new AndroidSaveSystem(); 
		saveSystem.SaveGame(new SaveDataBundle(), OnSaveWasUploaded);
	}

	void OnLevelWasLoaded(int level)
	{
		// Loading MainMenu, for example, triggers an upload.
		if(Application.loadedLevelName != "MainScene")
		{
			UploadSavedGame();
		}
	}
	
	void OnSaveWasUploaded(bool success)
	{
		if(success)
		{
			Debug.Log("Savegame was successfully uploaded!");
		} else {
			Debug.Log("Savegame upload failed");
		}
	}
}
