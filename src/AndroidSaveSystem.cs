using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Reads and writes the cloud save (one Play Games saved game) as a SaveDataBundle. Each callback
/// is always answered: with null or false when not signed in, saved games are off, or a step
/// fails.
/// </summary>
public class AndroidSaveSystem
{
    private const string fileName = "progress";

    /// <summary>
    /// A bundle read this way has already been applied to the saved progress.
    /// </summary>
    public void LoadSavedGame(ILocalUser user, Action<SaveDataBundle> callback)
    {
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        if (!user.authenticated || client == null)
        {
            callback(null);
            return;
        }
        client.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                callback(null);
                return;
            }
            client.ReadBinaryData(game, (readStatus, data) =>
                callback(readStatus == SavedGameRequestStatus.Success ? SaveDataBundle.FromByteArray(data) : null));
        });
    }

    public void SaveGame(SaveDataBundle bundle, Action<bool> callback)
    {
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        if (!Social.localUser.authenticated || client == null)
        {
            callback(false);
            return;
        }
        byte[] data = SaveDataBundle.ToByteArray(bundle);
        client.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                callback(false);
                return;
            }
            SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription("Saved at " + DateTime.Now).Build();
            client.CommitUpdate(game, update, data, (commitStatus, saved) => callback(commitStatus == SavedGameRequestStatus.Success));
        });
    }
}
