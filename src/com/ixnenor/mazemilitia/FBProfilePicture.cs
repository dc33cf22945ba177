/*
 * Gets a profile picture either through a Facebook Graph API query or by downloading a web
 * address; both answer through onLoaded, not by returning a value.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MovementEffects;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>Profile pictures downloaded from their address or asked of Facebook; the callback gets null when there is none.</summary>
    public static class FBProfilePicture
    {
        public static void GetProfilePictureByGraphUrl(string query, Action<Texture2D> onLoaded)
        {
            FB.API(query, HttpMethod.GET, result => onLoaded(result.Error == null ? result.Texture : null));
        }

        public static void GetProfilePictureByWebUrl(string url, Action<Texture2D> onLoaded)
        {
            // An empty or null address answers null at once.
            if (string.IsNullOrEmpty(url))
            {
                onLoaded(null);
                return;
            }
            Timing.RunCoroutine(Download(new WWW(url), onLoaded));
        }

        static IEnumerator<float> Download(WWW www, Action<Texture2D> onLoaded)
        {
            // Polls each frame on the MovementEffects loop, which a static class can use without a
            // MonoBehaviour, then passes the texture on.
            while (www.keepWaiting)
            {
                yield return 0f;
            }
            onLoaded(www.texture);
        }
    }
}
