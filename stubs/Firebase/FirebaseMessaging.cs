// Stand-in for Firebase Cloud Messaging (namespace Firebase.Messaging). There is no push service here. The device's
// registration token comes from the setting FIREBASE_TOKEN (an environment variable; "local-device-token" when it is
// unset or empty) and is handed to each TokenReceived handler in the frame after it subscribes. A push message arrives
// only when a test or the host calls FirebaseMessaging.InjectMessage(data): MessageReceived is raised with it in the
// next frame (held until a handler has subscribed). Topics subscribed to are kept in SubscribedTopics. Events are
// raised on the main thread (Engine.AfterUpdate); Engine.Reset clears handlers, queued messages and topics.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; private set; }

        internal FirebaseMessage(IDictionary<string, string> data) { Data = data; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }

        internal MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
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

        class MessageDue
        {
            public FirebaseMessage message;
            public int frame;
        }

        static readonly object _lock = new object();
        static EventHandler<MessageReceivedEventArgs> _messageHandlers;
        static List<TokenDue> _tokens = new List<TokenDue>();
        static List<MessageDue> _messages = new List<MessageDue>();
        static List<string> _topics = new List<string>();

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

        /// <summary>The topics this device has subscribed to, in order.</summary>
        public static IReadOnlyList<string> SubscribedTopics
        {
            get { lock (_lock) return _topics.ToArray(); }
        }

        public static void Subscribe(string topic)
        {
            if (string.IsNullOrEmpty(topic)) throw new ArgumentException("A topic name is needed.", nameof(topic));
            foreach (char c in topic)
                if (!char.IsAsciiLetterOrDigit(c) && "-_.~%".IndexOf(c) < 0)
                    throw new ArgumentException("Topic names take letters, digits and -_.~% only: " + topic, nameof(topic));
            lock (_lock) if (!_topics.Contains(topic)) _topics.Add(topic);
        }

        /// <summary>A push message as the service would deliver it: raised on MessageReceived in the next frame.</summary>
        public static void InjectMessage(IDictionary<string, string> data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            FirebaseMessage message = new FirebaseMessage(new Dictionary<string, string>(data));
            lock (_lock) _messages.Add(new MessageDue { message = message, frame = Time.frameCount });
        }

        static string DeviceToken()
        {
            string token = Environment.GetEnvironmentVariable("FIREBASE_TOKEN");
            return string.IsNullOrEmpty(token) ? DefaultToken : token;
        }

        static void Deliver()
        {
            List<TokenDue> tokens = new List<TokenDue>();
            List<FirebaseMessage> messages = new List<FirebaseMessage>();
            EventHandler<MessageReceivedEventArgs> handlers;
            lock (_lock)
            {
                foreach (TokenDue t in _tokens) if (t.frame < Time.frameCount) tokens.Add(t);
                foreach (TokenDue t in tokens) _tokens.Remove(t);
                handlers = _messageHandlers;
                if (handlers != null)
                {
                    foreach (MessageDue m in _messages.ToArray())
                    {
                        if (m.frame >= Time.frameCount) continue;
                        messages.Add(m.message);
                        _messages.Remove(m);
                    }
                }
            }
            foreach (TokenDue t in tokens)
            {
                try { t.handler(null, new TokenReceivedEventArgs(DeviceToken())); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (FirebaseMessage m in messages)
            {
                foreach (EventHandler<MessageReceivedEventArgs> handler in handlers.GetInvocationList())
                {
                    try { handler(null, new MessageReceivedEventArgs(m)); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        static void Clear()
        {
            lock (_lock)
            {
                _messageHandlers = null;
                _tokens = new List<TokenDue>();
                _messages = new List<MessageDue>();
                _topics = new List<string>();
            }
        }
    }
}
