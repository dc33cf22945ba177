// Stand-in for Firebase Cloud Messaging (namespace Firebase.Messaging). There is no push service here. The device's
// registration token comes from the setting FIREBASE_TOKEN (an environment variable; "local-device-token" when it is
// unset or empty) and is handed to each TokenReceived handler in the frame after it subscribes, on the main thread
// (Engine.AfterUpdate). No push message arrives, so MessageReceived is never raised. Engine.Reset clears the handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; private set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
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
                    _tokens.Add(new TokenDue { handler = value, frame = Time.frameCount });
                }
            }
            remove
            {
                lock (_lock)
                {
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
                _messageHandlers = null;
                _tokens = new List<TokenDue>();
            }
        }
    }
}
