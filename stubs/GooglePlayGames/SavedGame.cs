// Stand-in for Google Play Games' saved-games API (GooglePlayGames.BasicApi.SavedGame): snapshots kept in memory by file name.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum DataSource { ReadCacheOrNetwork }
    public enum ConflictResolutionStrategy { UseLongestPlaytime }
    public enum SavedGameRequestStatus { Success }

    public interface ISavedGameMetadata { string Filename { get; } }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            /// <summary>
            /// The description is dropped, so Build always yields an empty update, unlike the
            /// plugin's builder, which keeps it.
            /// </summary>
            public Builder WithUpdatedDescription(string description) { return this; }
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    // Answers at once, into PlayGamesPlatform.SavedGameData; the game only calls it while signed in. A new file reads as no bytes.
    internal class SavedGameClient : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata { public string Filename { get; set; } }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The data source and the conflict strategy are ignored. Opening never fails and never
            // meets a conflict.
            PlayGamesPlatform.SavedGameData.TryAdd(filename, new byte[0]);
            callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.Success, PlayGamesPlatform.SavedGameData[metadata.Filename]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            PlayGamesPlatform.SavedGameData[metadata.Filename] = updatedBinaryData;
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }
}
