// Stand-in for the Facebook SDK for Unity (Facebook.Unity): one local user, a Graph API that keeps what is posted.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }
    public enum PermissionStatus { Granted, Declined }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppInviteResult : IResult { }

    internal class FacebookResult : ILoginResult, IGraphResult, IAppInviteResult
    {
        public FacebookResult(object body, string error = null, bool cancelled = false)
        {
            RawResult = Json.Serialize(body);
            ResultDictionary = Json.Deserialize(RawResult) as IDictionary<string, object> ?? new Dictionary<string, object>();
            Error = error;
            Cancelled = cancelled;
            AccessToken = AccessToken.CurrentAccessToken;
        }
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken { get; private set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        // Stand-in only: the one local user, and the friends and scores the Graph API answers with.
        public static string LocalUserId = "100001";
        public static string LocalUserName = "Player";
        static readonly List<string> granted = new List<string>();
        public static readonly List<string> Declined = new List<string>(); // test control: what the player declines at login
        static readonly List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
        static long? myScore;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
        public static string AppId { get; private set; }

        public static void Init(string appId, bool cookie = true, bool logging = true, bool status = true, bool xfbml = false,
            bool frictionlessRequests = true, string authResponse = null, HideUnityDelegate hideUnityDelegate = null,
            InitDelegate onInitComplete = null)
        {
            AppId = appId;
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            FacebookResult result;
            if (!IsInitialized)
                result = Failure("FB.Init() has not been called", 1);
            else
            {
                foreach (var p in permissions ?? Enumerable.Empty<string>())
                    if (!granted.Contains(p) && !Declined.Contains(p)) granted.Add(p);
                AccessToken.CurrentAccessToken = new AccessToken
                {
                    TokenString = "token-" + LocalUserId, UserId = LocalUserId, Permissions = granted.ToArray()
                };
                result = new FacebookResult(new Dictionary<string, object> {
                    { "user_id", LocalUserId }, { "access_token", AccessToken.CurrentAccessToken.TokenString },
                    { "permissions", string.Join(",", granted) }, { "granted_permissions", string.Join(",", granted) } });
            }
            if (callback != null) callback(result);
        }

        // Graph paths answered: me/permissions, me/scores (GET, POST with "score"), {AppId}/scores.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = Graph(query, method, formData);
            if (callback != null) callback(result);
        }

        static FacebookResult Graph(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            if (!IsLoggedIn)
                return Failure("An active access token must be used to query information about the current user.", 2500);
            var path = query.Split('?')[0].Trim('/').Split('/');
            string node = path[0], edge = path.Length > 1 ? path[1] : "";
            if (node == "me" && edge == "permissions" && method == HttpMethod.GET)
                return Data(granted.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }));
            if (node == "me" && edge == "scores" && method == HttpMethod.POST)
            {
                if (!granted.Contains("publish_actions"))
                    return Failure("(#200) Requires extended permission: publish_actions", 200);
                string s;
                long score;
                if (formData == null || !formData.TryGetValue("score", out s) || !long.TryParse(s, out score))
                    return Failure("(#100) Param score must be an integer", 100);
                myScore = score;
                return new FacebookResult(new Dictionary<string, object> { { "success", true } });
            }
            if (edge == "scores" && method == HttpMethod.GET && (node == "me" || node == AppId))
            {
                var rows = new List<Dictionary<string, object>>();
                if (myScore.HasValue) rows.Add(ScoreRow(LocalUserId, LocalUserName, myScore.Value));
                if (node == AppId && granted.Contains("user_friends")) rows.AddRange(friends);
                return Data(rows.OrderByDescending(r => (long)r["score"]).Cast<object>());
            }
            return Failure("Unsupported request: " + method + " " + query, 100);
        }

        static Dictionary<string, object> ScoreRow(string id, string name, long score)
        {
            return new Dictionary<string, object> {
                { "score", score }, { "user", new Dictionary<string, object> { { "id", id }, { "name", name } } } };
        }

        static FacebookResult Data(IEnumerable<object> rows)
        {
            return new FacebookResult(new Dictionary<string, object> { { "data", rows.ToList() } });
        }

        static FacebookResult Failure(string message, int code)
        {
            var body = new Dictionary<string, object> {
                { "error", new Dictionary<string, object> { { "message", message }, { "code", code } } } };
            return new FacebookResult(body, message);
        }

        public static class Mobile
        {
            public static Uri LastInviteLink; // stand-in only

            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                LastInviteLink = appLinkUrl;
                if (callback != null) callback(new FacebookResult(new Dictionary<string, object> { { "didComplete", true } }));
            }
        }

        // Test controls.
        public static void AddFriend(string id, string name, long score)
        {
            friends.Add(ScoreRow(id, name, score));
        }

        public static void Reset()
        {
            IsInitialized = false;
            AppId = null;
            AccessToken.CurrentAccessToken = null;
            granted.Clear();
            Declined.Clear();
            friends.Clear();
            myScore = null;
            Mobile.LastInviteLink = null;
        }
    }
}
