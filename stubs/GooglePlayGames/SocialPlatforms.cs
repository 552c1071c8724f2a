// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: routes to the active platform; none signs in until one is activated.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; set; }
        long value { get; set; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        void LoadScores(Action<bool> callback);
        bool loading { get; }
        IScore[] scores { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        ILeaderboard CreateLeaderboard();
    }

    // The platform in place before any other is activated: nobody is signed in and every call fails.
    internal class NoSocialPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
        public ILeaderboard CreateLeaderboard() { return new Board(null); }

        internal class Board : ILeaderboard
        {
            readonly Func<string, IScore[]> load;
            public Board(Func<string, IScore[]> load) { this.load = load; scores = new IScore[0]; }
            public string id { get; set; }
            public bool loading { get { return false; } }
            public IScore[] scores { get; private set; }
            public void LoadScores(Action<bool> callback)
            {
                var found = load == null ? null : load(id);
                if (found != null) scores = found;
                if (callback != null) callback(found != null);
            }
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new NoSocialPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
    }
}
