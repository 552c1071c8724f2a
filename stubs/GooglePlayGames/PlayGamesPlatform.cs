// Stand-in for Google Play Games for Unity (PlayGamesPlatform, PlayGamesClientConfiguration): one local user, scores and saves kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        internal bool savedGames;

        public class Builder
        {
            PlayGamesClientConfiguration configuration;
            public Builder EnableSavedGames() { configuration.savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return configuration; }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // Stand-in only: the game service's side, readable by tests.
        public static readonly Dictionary<string, List<long>> ReportedScores = new Dictionary<string, List<long>>();
        public static readonly Dictionary<string, double> AchievementProgress = new Dictionary<string, double>();
        public static readonly Dictionary<string, byte[]> SavedGameData = new Dictionary<string, byte[]>();
        public static int AchievementsUIShown;
        public static string LeaderboardUIShown; // board id, "" for all boards, null when never shown

        static PlayGamesPlatform instance;
        readonly LocalUser user = new LocalUser();

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            // Null when saved games were not enabled in the configuration, as with the real client.
            if (configuration.savedGames) SavedGame = new SavedGameClient();
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform(default)); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration); // the game configures only while signed out
        }

        public static void Activate() { Social.Active = Instance; }

        public ILocalUser localUser { get { return user; } }

        public ISavedGameClient SavedGame { get; private set; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                List<long> list;
                if (!ReportedScores.TryGetValue(board, out list)) ReportedScores[board] = list = new List<long>();
                list.Add(score);
            }
            callback(user.authenticated);
        }

        // Keeps the highest progress reported.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
                AchievementProgress[achievementID] = Math.Max(progress, AchievementProgress.GetValueOrDefault(achievementID));
            callback(user.authenticated);
        }

        public void ShowAchievementsUI() { if (user.authenticated) AchievementsUIShown++; }
        public void ShowLeaderboardUI() { ShowLeaderboardUI(""); }
        public void ShowLeaderboardUI(string leaderboardId) { if (user.authenticated) LeaderboardUIShown = leaderboardId; }

        // Loading a board's scores succeeds while signed in.
        public ILeaderboard CreateLeaderboard() { return new Leaderboard { user = user }; }

        // Test control: the player turns the sign-in down.
        public static bool SignInRefused;

        // Test control: signs out and forgets the activation; the service's scores, progress and saves too unless kept.
        public static void Reset(bool keepServiceData = false)
        {
            instance = null;
            SignInRefused = false;
            Social.Active = null;
            AchievementsUIShown = 0;
            LeaderboardUIShown = null;
            if (keepServiceData) return;
            ReportedScores.Clear();
            AchievementProgress.Clear();
            SavedGameData.Clear();
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = !SignInRefused;
                callback(authenticated);
            }
        }

        class Leaderboard : ILeaderboard
        {
            internal LocalUser user;
            public string id { get; set; }
            public void LoadScores(Action<bool> callback) { callback(user.authenticated); }
        }
    }
}
