// Stand-in for the Facebook SDK for Unity (Facebook.Unity): one local user, a Graph API that keeps what is posted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST }
    public enum PermissionStatus { Granted }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppInviteResult : IResult { }

    internal class FacebookResult : ILoginResult, IGraphResult, IAppInviteResult
    {
        public FacebookResult(Dictionary<string, object> body, string error = null)
        {
            RawResult = body != null ? JsonSerializer.Serialize(body) : "";
            ResultDictionary = body;
            Error = error;
        }
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        /// <summary>
        /// Never reports cancellation, so a login, Graph call or invite here never comes back as
        /// cancelled by the player, as it can with the SDK.
        /// </summary>
        public bool Cancelled { get { return false; } }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        // The one local user, and the friends and scores the Graph API answers with.
        const string LocalUserId = "100001", LocalUserName = "Player";
        static readonly List<string> granted = new List<string>();
        public static readonly List<string> Declined = new List<string>(); // test control: what the player declines at login
        public static string Failure; // test control: every GET answers with this error and an empty body, as with no network
        static readonly List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
        static long? myScore;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
        public static string AppId { get; private set; }

        public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests,
            string authResponse, Action<bool> hideUnityDelegate, Action onInitComplete)
        {
            AppId = appId;
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// Does nothing here, while the SDK logs an app-activation event with Facebook.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) { LogIn(permissions, callback); }
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) { LogIn(permissions, callback); }

        static void LogIn(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            // No login dialog is shown. Every requested permission not listed in Declined is
            // granted at once, and the result never carries an error.
            foreach (var p in permissions)
                if (!granted.Contains(p) && !Declined.Contains(p)) granted.Add(p);
            AccessToken.CurrentAccessToken = new AccessToken { UserId = LocalUserId };
            callback(new FacebookResult(new Dictionary<string, object> { { "permissions", string.Join(",", granted) } }));
        }

        // The Graph API: GET me/permissions lists the granted ones; POST me/scores keeps "score" when publish_actions
        // is granted (the game posts without a callback); GET me/scores, or {AppId}/scores with the friends when
        // user_friends is granted.
        public static void API(string query, HttpMethod method, Action<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            if (method == HttpMethod.POST)
            {
                // The SDK always answers a Graph call, but a POST here never calls back and
                // Failure does not touch it. Without publish_actions the score is dropped
                // silently, where the Graph API answers with a permissions error.
                if (granted.Contains("publish_actions")) myScore = long.Parse(formData["score"]);
                return;
            }
            if (Failure != null)
            {
                callback(new FacebookResult(null, Failure));
                return;
            }
            if (query.Trim('/') == "me/permissions")
            {
                callback(new FacebookResult(new Dictionary<string, object> { { "data", granted.Select(p =>
                    (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList() } }));
                return;
            }
            var rows = new List<Dictionary<string, object>>();
            if (myScore.HasValue) rows.Add(ScoreRow(LocalUserId, LocalUserName, myScore.Value));
            if (query.Trim('/').StartsWith(AppId + "/") && granted.Contains("user_friends")) rows.AddRange(friends);
            callback(new FacebookResult(new Dictionary<string, object> {
                { "data", rows.OrderByDescending(r => (long)r["score"]).ToList<object>() } }));
        }

        static Dictionary<string, object> ScoreRow(string id, string name, long score)
        {
            return new Dictionary<string, object> {
                { "score", score }, { "user", new Dictionary<string, object> { { "id", id }, { "name", name } } } };
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, Action<IAppInviteResult> callback)
            {
                // No invite dialog is shown. Every invite reports completion at once, unlike the
                // SDK, where the player can back out.
                callback(new FacebookResult(new Dictionary<string, object> { { "didComplete", true } }));
            }
        }

        // Test controls.
        public static void AddFriend(string id, string name, long score)
        {
            friends.Add(ScoreRow(id, name, score));
        }

        // keepLogin: the app starts again with the player still logged in.
        public static void Reset(bool keepLogin = false)
        {
            IsInitialized = false;
            AppId = null;
            if (keepLogin) return;
            Failure = null;
            AccessToken.CurrentAccessToken = null;
            granted.Clear();
            Declined.Clear();
            friends.Clear();
            myScore = null;
        }
    }
}
