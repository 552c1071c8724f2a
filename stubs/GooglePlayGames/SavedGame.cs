// Stand-in for Google Play Games' saved-games API (GooglePlayGames.BasicApi.SavedGame): snapshots kept in memory by file name.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved
    }

    public enum SavedGameRequestStatus
    {
        Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }
        public byte[] UpdatedPngCoverImage { get; private set; }

        public class Builder
        {
            string description;
            TimeSpan? played;
            byte[] cover;
            public Builder WithUpdatedDescription(string description) { this.description = description; return this; }
            public Builder WithUpdatedPlayedTime(TimeSpan played) { this.played = played; return this; }
            public Builder WithUpdatedPngCoverImage(byte[] cover) { this.cover = cover; return this; }
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { UpdatedDescription = description, UpdatedPlayedTime = played, UpdatedPngCoverImage = cover };
            }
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

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
        public string Description { get; set; }
        public TimeSpan TotalTimePlayed { get; set; }
        public DateTime LastModifiedTimestamp { get; set; }
    }

    // Answers at once; every call fails with AuthenticationError while nobody is signed in.
    internal class SavedGameClient : ISavedGameClient
    {
        static readonly Dictionary<string, SavedGameMetadata> metadata = new Dictionary<string, SavedGameMetadata>();
        readonly PlayGamesPlatform platform;

        public SavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

        internal static void Clear() { metadata.Clear(); }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!platform.localUser.authenticated) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
            if (string.IsNullOrEmpty(filename)) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            SavedGameMetadata kept;
            if (!metadata.TryGetValue(filename, out kept))
            {
                metadata[filename] = kept = new SavedGameMetadata { Filename = filename, Description = "", LastModifiedTimestamp = DateTime.UtcNow };
                PlayGamesPlatform.SavedGameData[filename] = new byte[0];
            }
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata {
                IsOpen = true, Filename = filename, Description = kept.Description,
                TotalTimePlayed = kept.TotalTimePlayed, LastModifiedTimestamp = kept.LastModifiedTimestamp });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            byte[] data;
            if (!platform.localUser.authenticated) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
            else if (metadata == null || !metadata.IsOpen) completedCallback(SavedGameRequestStatus.BadInputError, null);
            else if (!PlayGamesPlatform.SavedGameData.TryGetValue(metadata.Filename, out data)) completedCallback(SavedGameRequestStatus.InternalError, null);
            else completedCallback(SavedGameRequestStatus.Success, (byte[])data.Clone());
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!platform.localUser.authenticated) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
            var open = metadata as SavedGameMetadata;
            if (open == null || !open.IsOpen || updatedBinaryData == null) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            open.IsOpen = false; // a committed snapshot handle is spent
            var kept = new SavedGameMetadata {
                Filename = open.Filename,
                Description = updateForMetadata.UpdatedDescription ?? open.Description,
                TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? open.TotalTimePlayed,
                LastModifiedTimestamp = DateTime.UtcNow };
            SavedGameClient.metadata[open.Filename] = kept;
            PlayGamesPlatform.SavedGameData[open.Filename] = (byte[])updatedBinaryData.Clone();
            callback(SavedGameRequestStatus.Success, kept);
        }
    }
}
