// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB) on a device that is signed out where nobody signs in: the
// log-in dialog answers Cancelled, graph queries and app requests answer an error, LogOut leaves it signed out. Every
// callback runs on the main thread in a later frame (Engine.Later). Engine.Reset clears it all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        static FB()
        {
            Engine.Resetting += () => IsInitialized = false;
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Engine.Later(() =>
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

        /// <summary>Opens the log-in dialog; nobody signs in in it, so the answer is Cancelled.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit("LogInWithReadPermissions");
            Engine.Later(() => callback?.Invoke(Result.Cancel()));
        }

        /// <summary>Nobody is signed in, so the device stays signed out.</summary>
        public static void LogOut()
        {
            RequireInit("LogOut");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            RequireInit("API");
            Engine.Later(() => callback?.Invoke(Result.Failure("An active access token must be used to query information about the current user.")));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            RequireInit("AppRequest");
            Engine.Later(() => callback?.Invoke(Result.Failure("An active access token must be used to send app requests.")));
        }

        // ---------- inside ----------

        static void RequireInit(string call)
        {
            if (!IsInitialized) throw new InvalidOperationException("FB." + call + ": FB.Init() has not completed.");
        }
    }
}
