// Stand-in for Facebook's servers: a small in-memory social graph (players, friends, app requests) that the host or a test fills.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public static class FakeGraph
    {
        public class User
        {
            public string Id, Name;
            public bool Installed;
            public HashSet<string> Friends = new HashSet<string>();
        }

        public class Request
        {
            public string Id, RequestId, FromId, ToId, Message, ActionType, ObjectId, Data;
        }

        public static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public static readonly List<Request> Requests = new List<Request>();
        public static readonly List<Request> Sent = new List<Request>();
        public static List<string> DialogPicks;
        public static string PlayerId { get; private set; }
        static int nextId;

        static FakeGraph() { Fill(); }

        public static void Clear()
        {
            Users.Clear(); Requests.Clear(); Sent.Clear();
            AccessToken.CurrentAccessToken = null;
            Fill();
        }

        static void Fill()
        {
            DialogPicks = null; nextId = 1000;
            PlayerId = Add("100", "Player", true).Id;
        }

        public static void AddFriend(string id, string name, bool installed)
        {
            Add(id, name, installed).Friends.Add(PlayerId);
            Users[PlayerId].Friends.Add(id);
        }

        static User Add(string id, string name, bool installed)
        {
            User u;
            if (!Users.TryGetValue(id, out u)) Users[id] = u = new User { Id = id };
            u.Name = name;
            u.Installed = installed;
            return u;
        }

        static string NameOf(string id) { User u; return Users.TryGetValue(id, out u) ? u.Name : id; }

        static Dictionary<string, object> Who(string id) { return new Dictionary<string, object> { { "id", id }, { "name", NameOf(id) } }; }

        /// <summary>
        /// The picture edge also answers with this JSON, where the Graph API redirects to the image
        /// itself unless redirect=false is asked.
        /// </summary>
        static Dictionary<string, object> Picture(string id)
        {
            return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "http://graph.facebook.example/avatars/" + id + ".png" }, { "is_silhouette", false } } } };
        }

        static IEnumerable<User> FriendsOf(string id) { return Users[id].Friends.Select(f => Users[f]); }

        /// <summary>
        /// The real request dialog lets the player choose; here every friend passing the filters is
        /// taken, narrowed to DialogPicks when set.
        /// </summary>
        internal static List<string> Pick(IEnumerable<object> filters, IEnumerable<string> excludeIds, int? max)
        {
            var f = filters == null ? new List<string>() : filters.Select(x => Convert.ToString(x)).ToList();
            var ids = FriendsOf(PlayerId)
                .Where(u => f.Contains("app_users") ? u.Installed : !f.Contains("app_non_users") || !u.Installed)
                .Select(u => u.Id)
                .Where(id => (DialogPicks == null || DialogPicks.Contains(id)) && (excludeIds == null || !excludeIds.Contains(id)));
            return (max.HasValue ? ids.Take(max.Value) : ids).ToList();
        }

        internal static string Store(string message, string actionType, string objectId, List<string> to, string data)
        {
            string rid = (nextId++).ToString();
            foreach (string id in to)
            {
                var r = new Request { Id = rid + "_" + id, RequestId = rid, FromId = PlayerId, ToId = id, Message = message, ActionType = actionType, ObjectId = objectId, Data = data };
                Requests.Add(r);
                Sent.Add(r);
            }
            return rid;
        }

        static Dictionary<string, object> ToJson(Request r)
        {
            // Every request gets the same fixed created_time, where the Graph API gives the time
            // it was sent.
            var d = new Dictionary<string, object> { { "id", r.Id }, { "from", Who(r.FromId) }, { "to", Who(r.ToId) }, { "message", r.Message }, { "created_time", "2020-01-01T00:00:00+0000" } };
            if (r.ActionType != null) d["action_type"] = r.ActionType;
            if (!string.IsNullOrEmpty(r.ObjectId)) d["object"] = new Dictionary<string, object> { { "id", r.ObjectId } };
            if (!string.IsNullOrEmpty(r.Data)) d["data"] = r.Data;
            return d;
        }

        /// <summary>
        /// Lists come back whole with no paging block, unlike the Graph API, which pages them with
        /// cursors.
        /// </summary>
        static Dictionary<string, object> Page(IEnumerable<object> items) { return new Dictionary<string, object> { { "data", items.ToList() } }; }

        internal static string Answer(string query, HttpMethod method, IDictionary<string, string> form, out string error)
        {
            error = null;
            string[] seg = query.Split('?')[0].Trim('/').Split('/');
            string who = seg[0] == "me" ? PlayerId : seg[0];
            string edge = seg.Length > 1 ? seg[1] : null;
            object answer = null;
            if (method == HttpMethod.DELETE && edge == null)
            {
                int n = Requests.RemoveAll(r => r.Id == who || r.RequestId == who && r.ToId == PlayerId);
                if (n > 0) answer = new Dictionary<string, object> { { "success", true } };
            }
            else if (method == HttpMethod.POST)
            {
                // Any POST succeeds with a fresh id, whatever its path, and stores nothing.
                answer = new Dictionary<string, object> { { "id", "post_" + nextId++ } };
            }
            else if (Users.ContainsKey(who))
            {
                if (edge == null) answer = Who(who);
                else if (edge == "friends") answer = Page(FriendsOf(who).Where(u => u.Installed).Select(u => (object)Who(u.Id)));
                else if (edge == "invitable_friends")
                    answer = Page(FriendsOf(who).Where(u => !u.Installed).Select(u => { var d = Who(u.Id); d["picture"] = Picture(u.Id); return (object)d; }));
                else if (edge == "apprequests") answer = Page(Requests.Where(r => r.ToId == who).Select(r => (object)ToJson(r)));
                else if (edge == "picture") answer = Picture(who);
            }
            else
            {
                var r = Requests.FirstOrDefault(x => x.Id == who);
                if (r != null && edge == null) answer = ToJson(r);
            }
            if (answer == null)
            {
                error = "Unsupported " + method + " request: " + query;
                return null;
            }
            return Json.Serialize(answer);
        }
    }
}
