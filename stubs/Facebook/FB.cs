// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB). There is no Facebook here: the device is signed out
// and nobody signs in (the log-in dialog answers Cancelled); there are no friends and no app requests from others, and
// graph queries are answered from those as JSON. Every callback runs on the main thread in a later frame
// (Engine.AfterUpdate). Engine.Reset clears it all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        internal class User
        {
            public string Id, Name, PictureUrl;
            public bool UsesGame;
        }

        internal class Request
        {
            public string Id, FromId, FromName, Data, Message;
        }

        class Pending
        {
            public int frame;
            public Action deliver;
        }

        static readonly object _lock = new object();
        static List<Pending> _pending = new List<Pending>();
        static User _nextSignIn;
        static string _nextToken;
        static int _nextId;

        internal static User Me;
        internal static List<User> Friends = new List<User>();
        internal static List<Request> Requests = new List<Request>();
        internal static Dictionary<string, long> Scores = new Dictionary<string, long>();

        static FB()
        {
            Engine.AfterUpdate += Deliver;
            Engine.Resetting += Clear;
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Later(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            RequireInit("ActivateApp");
            Debug.Log("facebook: app activated");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit("LogInWithReadPermissions");
            User user = _nextSignIn;
            string token = _nextToken;
            _nextSignIn = null;
            _nextToken = null;
            string granted = permissions == null ? "" : string.Join(",", permissions);
            Later(() =>
            {
                Result result;
                if (user == null)
                {
                    result = Result.Cancel();
                }
                else
                {
                    Me = user;
                    AccessToken.CurrentAccessToken = new AccessToken(user.Id, token);
                    result = Result.Json(new Dictionary<string, object>
                    {
                        { "user_id", user.Id }, { "access_token", token }, { "granted_permissions", granted }
                    });
                }
                callback?.Invoke(result);
            });
        }

        public static void LogOut()
        {
            RequireInit("LogOut");
            Me = null;
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            RequireInit("API");
            Dictionary<string, string> form = formData == null ? null : new Dictionary<string, string>(formData);
            Later(() =>
            {
                Result result = Graph.Answer(query, method, form);
                callback?.Invoke(result);
            });
        }

        /// <summary>
        /// Sends an app request to the friends named in 'to' (those among the given friends, less excludeIds, of the kind
        /// a filter "app_users" or "app_non_users" names, at most maxRecipients). Without 'to' the friend picker would
        /// open, and nobody picks in it here: the answer is Cancelled.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            RequireInit("AppRequest");
            List<string> wanted = to == null ? null : new List<string>(to);
            HashSet<string> excluded = excludeIds == null ? new HashSet<string>() : new HashSet<string>(excludeIds);
            string filter = null;
            if (filters != null) foreach (object f in filters) if (f is string s) { filter = s; break; }
            Later(() =>
            {
                Result result;
                if (!IsLoggedIn)
                {
                    result = Result.Failure(2500, "An active access token must be used to send app requests.");
                }
                else if (wanted == null)
                {
                    result = Result.Cancel();
                }
                else
                {
                    List<string> recipients = new List<string>();
                    foreach (string id in wanted)
                    {
                        User friend = Friends.Find(u => u.Id == id);
                        if (friend == null || excluded.Contains(id) || recipients.Contains(id)) continue;
                        if (filter == "app_users" && !friend.UsesGame || filter == "app_non_users" && friend.UsesGame) continue;
                        if (maxRecipients.HasValue && recipients.Count >= maxRecipients.Value) break;
                        recipients.Add(id);
                    }
                    if (recipients.Count == 0)
                    {
                        result = Result.Failure(100, "(#100) None of the recipients is a friend this request can go to.");
                    }
                    else
                    {
                        result = Result.Json(new Dictionary<string, object>
                        {
                            { "request", NewId() }, { "to", new List<object>(recipients) }
                        });
                    }
                }
                callback?.Invoke(result);
            });
        }

        // ---------- inside ----------

        static string NewId()
        {
            return (++_nextId + 1000).ToString();
        }

        static void RequireInit(string call)
        {
            if (!IsInitialized) throw new InvalidOperationException("FB." + call + ": FB.Init() has not completed.");
        }

        static void Later(Action deliver)
        {
            lock (_lock) _pending.Add(new Pending { frame = Time.frameCount, deliver = deliver });
        }

        static void Deliver()
        {
            List<Pending> due = new List<Pending>();
            lock (_lock)
            {
                foreach (Pending p in _pending) if (p.frame < Time.frameCount) due.Add(p);
                foreach (Pending p in due) _pending.Remove(p);
            }
            foreach (Pending p in due)
            {
                try { p.deliver(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Clear()
        {
            lock (_lock) _pending = new List<Pending>();
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            Me = null;
            _nextSignIn = null;
            _nextToken = null;
            _nextId = 0;
            Friends = new List<User>();
            Requests = new List<Request>();
            Scores = new Dictionary<string, long>();
        }
    }
}
