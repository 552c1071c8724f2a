// Stand-in for Google Play Games for Unity (PlayGamesPlatform, PlayGamesClientConfiguration): one local user, scores and saves kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames() { savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = savedGames }; }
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
        readonly PlayGamesClientConfiguration configuration;
        readonly LocalUser user = new LocalUser();
        readonly ISavedGameClient savedGame;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            savedGame = new SavedGameClient(this);
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration)); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null || !instance.user.authenticated) instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        // Null when saved games were not enabled in the configuration, as with the real client.
        public ISavedGameClient SavedGame { get { return configuration.EnableSavedGames ? savedGame : null; } }

        public void Authenticate(Action<bool> callback) { user.Authenticate(callback); }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                List<long> list;
                if (!ReportedScores.TryGetValue(board, out list)) ReportedScores[board] = list = new List<long>();
                list.Add(score);
            }
            if (callback != null) callback(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double before;
                AchievementProgress.TryGetValue(achievementID, out before);
                AchievementProgress[achievementID] = Math.Max(before, progress);
            }
            if (callback != null) callback(ok);
        }

        public void ShowAchievementsUI() { if (user.authenticated) AchievementsUIShown++; }
        public void ShowLeaderboardUI() { ShowLeaderboardUI(""); }
        public void ShowLeaderboardUI(string leaderboardId) { if (user.authenticated) LeaderboardUIShown = leaderboardId ?? ""; }

        // LoadScores answers the local user's best score on the board (empty when none), or fails when signed out.
        public ILeaderboard CreateLeaderboard()
        {
            return new NoSocialPlatform.Board(id =>
            {
                if (!user.authenticated) return null;
                List<long> list;
                if (id == null || !ReportedScores.TryGetValue(id, out list) || list.Count == 0) return new IScore[0];
                return new IScore[] { new Score { leaderboardID = id, value = list.Max(), userID = user.id, rank = 1 } };
            });
        }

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
            SavedGameClient.Clear();
        }

        class LocalUser : ILocalUser
        {
            public string userName { get { return "Player"; } }
            public string id { get { return "g100001"; } }
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = !SignInRefused;
                if (callback != null) callback(authenticated);
            }
        }

        class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; set; }
            public int rank { get; set; }
        }
    }
}
