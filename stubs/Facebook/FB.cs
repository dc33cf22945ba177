// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): signed out until a player signs in. The log-in dialog
// signs in the user that the setting FACEBOOK_USER names ("ID NAME"; the host's facebook-user command and tests set
// DialogUser); with none it answers Cancelled. The session lasts across starts in DATA/facebook/session.json until
// LogOut. Graph queries answer from what is given: the user's name and (blank) pictures, the friends listed in
// DATA/facebook/friends.json ([{"id", "name", "picture", "plays"}], the picture an address; those with "plays": "true"
// play the game and are listed by me/friends, the others by me/invitable_friends), the scores posted
// (DATA/facebook/scores.json); app requests sent are recorded in DATA/facebook/requests-sent.json. Every callback runs
// on the main thread in a later frame (Engine.Later).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>The user who signs in in the log-in dialog ("ID NAME"), null when nobody does.</summary>
        public static string DialogUser = Environment.GetEnvironmentVariable("FACEBOOK_USER");

        static FB()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = false;
                AccessToken.CurrentAccessToken = null;
                DialogUser = Environment.GetEnvironmentVariable("FACEBOOK_USER");
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>Completes in a later frame, with the session kept from an earlier start signed in.</summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            Engine.Later(() =>
            {
                Dictionary<string, string> session = Read<Dictionary<string, string>>("session");
                if (session.TryGetValue("id", out string id))
                    AccessToken.CurrentAccessToken = new AccessToken(id, session["name"]);
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            RequireInit("ActivateApp");
            Debug.Log("facebook: app activated");
        }

        /// <summary>Opens the log-in dialog: the dialog's user signs in, or the dialog is cancelled.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit("LogInWithReadPermissions");
            string[] user = string.IsNullOrWhiteSpace(DialogUser) ? null : DialogUser.Trim().Split(' ', 2);
            Engine.Later(() =>
            {
                if (user == null)
                {
                    callback?.Invoke(Result.Cancel());
                    return;
                }
                AccessToken.CurrentAccessToken = new AccessToken(user[0], user.Length > 1 ? user[1] : user[0]);
                Write("session", new Dictionary<string, string> { { "id", user[0] }, { "name", AccessToken.CurrentAccessToken.Name } });
                callback?.Invoke(Result.Success(new Dictionary<string, object> { { "user_id", user[0] }, { "access_token", AccessToken.CurrentAccessToken.TokenString } }));
            });
        }

        public static void LogOut()
        {
            RequireInit("LogOut");
            AccessToken.CurrentAccessToken = null;
            File.Delete(PathOf("session"));
        }

        /// <summary>"me?fields=name", "ID/picture...", the friends and "me/scores" (GET, or POST with a score); anything else is an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            RequireInit("API");
            AccessToken token = AccessToken.CurrentAccessToken;
            Result result;
            if (token == null)
                result = Result.Failure("An active access token must be used to query information about the current user.");
            else if (query.StartsWith("me?fields=name"))
                result = Result.Success(new Dictionary<string, object> { { "id", token.UserId }, { "name", token.Name } });
            else if (query.Contains("/picture"))
                result = Result.Success(new Dictionary<string, object>(), new Texture2D(200, 200) { name = query.StartsWith("me/") ? token.UserId : query.Substring(0, query.IndexOf('/')) });
            else if (query.StartsWith("me/friends") || query.StartsWith("me/invitable_friends"))
            {
                bool playing = query.StartsWith("me/friends");
                List<object> friends = Read<List<Dictionary<string, string>>>("friends").Where(f => (f.GetValueOrDefault("plays") == "true") == playing)
                    .Select(f => (object)new Dictionary<string, object> { { "id", f["id"] }, { "name", f["name"] }, { "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", f.GetValueOrDefault("picture", "") } } } } } }).ToList();
                result = Result.Success(new Dictionary<string, object> { { "data", friends } });
            }
            else if (query == "me/scores" && method == HttpMethod.POST)
            {
                Dictionary<string, long> scores = Read<Dictionary<string, long>>("scores");
                scores[token.UserId] = long.Parse(formData["score"]);
                Write("scores", scores);
                result = Result.Success(new Dictionary<string, object> { { "success", true } });
            }
            else if (query == "me/scores")
            {
                List<object> data = Read<Dictionary<string, long>>("scores").Where(s => s.Key == token.UserId)
                    .Select(s => (object)new Dictionary<string, object> { { "score", s.Value }, { "user", new Dictionary<string, object> { { "id", token.UserId }, { "name", token.Name } } } }).ToList();
                result = Result.Success(new Dictionary<string, object> { { "data", data } });
            }
            else
                result = Result.Failure("Unsupported get request: " + query);
            Engine.Later(() => callback?.Invoke(result));
        }

        /// <summary>Sends the request to the ids given: it is recorded as sent, and its id and recipients come back.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            RequireInit("AppRequest");
            Result result;
            if (!IsLoggedIn)
                result = Result.Failure("An active access token must be used to send app requests.");
            else
            {
                List<Dictionary<string, object>> sent = Read<List<Dictionary<string, object>>>("requests-sent");
                string id = (sent.Count + 1).ToString();
                List<string> recipients = (to ?? Enumerable.Empty<string>()).ToList();
                sent.Add(new Dictionary<string, object> { { "request", id }, { "from", AccessToken.CurrentAccessToken.UserId }, { "to", recipients }, { "message", message }, { "data", data }, { "title", title } });
                Write("requests-sent", sent);
                result = Result.Success(new Dictionary<string, object> { { "request", id }, { "to", string.Join(",", recipients) } });
            }
            Engine.Later(() => callback?.Invoke(result));
        }

        // ---------- inside ----------

        static void RequireInit(string call)
        {
            if (!IsInitialized) throw new InvalidOperationException("FB." + call + ": FB.Init() has not completed.");
        }

        static string PathOf(string name)
        {
            return Path.Combine(Application.persistentDataPath, "facebook", name + ".json");
        }

        static T Read<T>(string name) where T : new()
        {
            string path = PathOf(name);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : new T();
        }

        static void Write<T>(string name, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
            File.WriteAllText(PathOf(name), JsonSerializer.Serialize(value));
        }
    }
}
