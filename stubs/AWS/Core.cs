// Stand-in for the AWS SDK for Unity, core (Amazon): region, the SDK settings the game sets, and UnityInitializer, the
// object the SDK answers through: every answer (a DynamoDB or Lambda callback, a dataset's sync events) is delivered on
// the main thread in a later frame (Engine.Later), never on the caller's thread, and only while that object lives.
// Amazon.Util.Internal.PlatformServices: INetworkReachability, which the game only names as a field type.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Amazon
{
    public sealed class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast2 = new RegionEndpoint("us-east-2");

        RegionEndpoint(string systemName) { SystemName = systemName; }

        /// <summary>The region's name, the prefix of its identity ids ("us-east-2:...").</summary>
        internal string SystemName { get; }
    }

    public enum LoggingOptions
    {
        None,
    }

    public class LoggingConfig
    {
        public LoggingOptions LogTo { get; set; }
    }

    /// <summary>SDK settings: holders of the values the game sets (there is no HTTP and no log here).</summary>
    public static class AWSConfigs
    {
        public enum HttpClientOption
        {
            UnityWebRequest,
        }

        static AWSConfigs()
        {
            Engine.Resetting += () =>
            {
                HttpClient = HttpClientOption.UnityWebRequest;
                LoggingConfig = new LoggingConfig();
            };
        }

        public static HttpClientOption HttpClient { get; set; }

        public static LoggingConfig LoggingConfig { get; private set; } = new LoggingConfig();
    }

    /// <summary>
    /// The SDK needs a scene object to answer through: the clients and datasets refuse to start a call before
    /// AttachToGameObject, and answers stop once that object is destroyed. Answers wait for the frame after the call.
    /// </summary>
    public static class UnityInitializer
    {
        static readonly object _lock = new object();
        static GameObject _host;

        static UnityInitializer()
        {
            Engine.Resetting += () =>
            {
                lock (_lock) _host = null;
            };
        }

        public static void AttachToGameObject(GameObject gameObject)
        {
            if (gameObject == null) throw new ArgumentNullException(nameof(gameObject));
            lock (_lock) _host = gameObject;
        }

        /// <summary>Queues an answer (from any thread); it runs on the main thread in a later frame.</summary>
        internal static void Post(Action action)
        {
            lock (_lock)
            {
                if (_host == null)
                    throw new InvalidOperationException("UnityInitializer.AttachToGameObject must be called before using the AWS SDK.");
            }
            Engine.Later(() =>
            {
                if (_host != null) action();
            });
        }
    }
}

namespace Amazon.Util.Internal.PlatformServices
{
    /// <summary>Only named as a field type by the game; it asks nothing of it.</summary>
    public interface INetworkReachability
    {
    }
}
