// Stand-in for the Facebook Unity SDK: plain login as the local player, kept on the device (the data folder)
// as the SDK keeps its access token; Graph calls and app requests answered from FakeGraph.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public delegate void InitDelegate();
    public enum HttpMethod { GET, POST, DELETE }
    public enum OGActionType { SEND, ASKFOR, TURN }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult { }
    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    class FBResult : IGraphResult, ILoginResult, IAppRequestResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        static string TokenFile { get { return Path.Combine(UnityEngine.PlayerPrefs.DataFolder, "facebook_token"); } }

        /// <summary>
        /// Init here needs no app id and calls back at once. It counts as logged in exactly when
        /// the token file exists, with no real token check.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            AccessToken.CurrentAccessToken = File.Exists(TokenFile) ? new AccessToken() : null;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// Login here shows no dialog and ignores the permissions. It always succeeds as
        /// FakeGraph.PlayerId, unlike the SDK, where the login can fail or be cancelled.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var r = new FBResult();
            string token = "token_" + FakeGraph.PlayerId;
            AccessToken.CurrentAccessToken = new AccessToken();
            Directory.CreateDirectory(UnityEngine.PlayerPrefs.DataFolder);
            File.WriteAllText(TokenFile, token);
            r.RawResult = Json.Serialize(new Dictionary<string, object> { { "user_id", FakeGraph.PlayerId }, { "access_token", token } });
            if (callback != null) callback(r);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string error = "Not logged in";
            string raw = IsLoggedIn ? FakeGraph.Answer(query, method, formData, out error) : null;
            if (callback != null) callback(new FBResult { Error = error, RawResult = raw ?? "{\"error\":\"" + error + "\"}" });
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Send(message, null, null, to, filters, excludeIds, maxRecipients, data, callback);
        }

        /// <summary>
        /// The title argument is ignored in all three overloads. When no recipients are given,
        /// FakeGraph.Pick chooses them instead of a friend-picker dialog, and an empty pick is
        /// reported as cancelled.
        /// </summary>
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Send(message, actionType.ToString().ToLowerInvariant(), objectId, to, null, null, null, data, callback);
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Send(message, actionType.ToString().ToLowerInvariant(), objectId, null, filters, excludeIds, maxRecipients, data, callback);
        }

        static void Send(string message, string actionType, string objectId, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? max, string data, FacebookDelegate<IAppRequestResult> callback)
        {
            var r = new FBResult();
            if (!IsLoggedIn)
            {
                r.Error = "Not logged in";
                r.RawResult = "{\"error\":\"Not logged in\"}";
            }
            else
            {
                List<string> ids = to != null ? to.ToList() : FakeGraph.Pick(filters, excludeIds, max);
                if (ids.Count == 0)
                {
                    r.Cancelled = true;
                    r.RawResult = "{\"cancelled\":true}";
                }
                else
                {
                    r.RawResult = Json.Serialize(new Dictionary<string, object> { { "request", FakeGraph.Store(message, actionType, objectId, ids, data) }, { "to", string.Join(",", ids) } });
                }
            }
            if (callback != null) callback(r);
        }
    }
}
