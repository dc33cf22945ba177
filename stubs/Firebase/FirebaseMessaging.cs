// Stand-in for Firebase Cloud Messaging (namespace Firebase.Messaging). There is no push service here. The device's
// registration token comes from the setting FIREBASE_TOKEN (an environment variable; "local-device-token" when it is
// unset or empty) and is handed to each TokenReceived handler in the frame after it subscribes, on the main thread
// (Engine.AfterUpdate). No push message arrives unless the host or a test hands one in (Arrive), as the push service
// would deliver it. The handlers stay across Engine.Reset, as the game's own statics do (the game subscribes once a
// process), and each start hands the token to the token handlers again.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        internal TokenReceivedEventArgs(string token) { Token = token; }
    }

    public static class FirebaseMessaging
    {
        const string DefaultToken = "local-device-token";

        class TokenDue
        {
            public EventHandler<TokenReceivedEventArgs> handler;
            public int frame;
        }

        static readonly object _lock = new object();
        static EventHandler<MessageReceivedEventArgs> _messageHandlers;
        static List<TokenDue> _tokens = new List<TokenDue>();
        static EventHandler<TokenReceivedEventArgs> _tokenHandlers;

        static FirebaseMessaging()
        {
            Engine.AfterUpdate += Deliver;
            Engine.Resetting += Clear;
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add { lock (_lock) _messageHandlers += value; }
            remove { lock (_lock) _messageHandlers -= value; }
        }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                if (value == null) return;
                lock (_lock)
                {
                    _tokenHandlers += value;
                    _tokens.Add(new TokenDue { handler = value, frame = Time.frameCount });
                }
            }
            remove
            {
                lock (_lock)
                {
                    _tokenHandlers -= value;
                    int i = _tokens.FindIndex(t => t.handler == value);
                    if (i >= 0) _tokens.RemoveAt(i);
                }
            }
        }

        public static void Subscribe(string topic)
        {
            if (string.IsNullOrEmpty(topic)) throw new ArgumentException("A topic name is needed.", nameof(topic));
            foreach (char c in topic)
                if (!char.IsAsciiLetterOrDigit(c) && "-_.~%".IndexOf(c) < 0)
                    throw new ArgumentException("Topic names take letters, digits and -_.~% only: " + topic, nameof(topic));
        }

        /// <summary>A push message with that data arrives: each MessageReceived handler gets it now.</summary>
        public static void Arrive(IDictionary<string, string> data)
        {
            EventHandler<MessageReceivedEventArgs> handlers;
            lock (_lock) handlers = _messageHandlers;
            handlers?.Invoke(null, new MessageReceivedEventArgs { Message = new FirebaseMessage { Data = data } });
        }

        static string DeviceToken()
        {
            string token = Environment.GetEnvironmentVariable("FIREBASE_TOKEN");
            return string.IsNullOrEmpty(token) ? DefaultToken : token;
        }

        static void Deliver()
        {
            List<TokenDue> tokens = new List<TokenDue>();
            lock (_lock)
            {
                foreach (TokenDue t in _tokens) if (t.frame < Time.frameCount) tokens.Add(t);
                foreach (TokenDue t in tokens) _tokens.Remove(t);
            }
            foreach (TokenDue t in tokens)
            {
                try { t.handler(null, new TokenReceivedEventArgs(DeviceToken())); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Clear()
        {
            lock (_lock)
            {
                _tokens = new List<TokenDue>();
                if (_tokenHandlers != null)
                    foreach (EventHandler<TokenReceivedEventArgs> handler in _tokenHandlers.GetInvocationList())
                        _tokens.Add(new TokenDue { handler = handler, frame = -1 });
            }
        }
    }
}
