// Engine stand-in for UnityEngine.WWW and WWWForm: a real HTTP POST of the form (or a GET without one) to the address the
// game gives (runs point it at a loopback listener), sent in the background; a picture that came is a blank texture. The answer is handed over on the main thread after the next
// Update, so a coroutine that yields the WWW goes on in the frame after the answer came.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Client = new HttpClient();
        static readonly object Gate = new object();
        static List<WWW> _inFlight = new List<WWW>();

        static WWW()
        {
            Engine.AfterUpdate += HandOver;
            Engine.Resetting += () => { lock (Gate) _inFlight = new List<WWW>(); };
        }

        // Written by the background request, read on the main thread once _arrived is set.
        volatile bool _arrived;
        string _arrivedText, _arrivedError;

        bool _done;
        string _text = "", _error;

        public WWW(string url, WWWForm form)
        {
            lock (Gate) _inFlight.Add(this);
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>(form.fields);
            Task.Run(() => Post(url, fields));
        }

        public WWW(string url)
        {
            lock (Gate) _inFlight.Add(this);
            Task.Run(() => Post(url, null));
        }

        /// <summary>The picture that came, as a blank texture (there is no art here); null until it came or when it failed.</summary>
        public Texture2D texture { get { return _done && _error == null ? new Texture2D(1, 1) : null; } }

        /// <summary>The body of the answer; empty until it came.</summary>
        public string text { get { return _text; } }

        /// <summary>Null when the answer came with a success status; else the status ("404 Not Found") or why it failed.</summary>
        public string error { get { return _error; } }

        public override bool keepWaiting { get { return !_done; } }

        async Task Post(string url, List<KeyValuePair<string, string>> fields)
        {
            string body = "", error = null;
            try
            {
                using (HttpResponseMessage response = await (fields == null ? Client.GetAsync(url) : Client.PostAsync(url, new FormUrlEncodedContent(fields))))
                {
                    body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
            }
            _arrivedText = body;
            _arrivedError = error;
            _arrived = true;
        }

        static void HandOver()
        {
            List<WWW> ready = new List<WWW>();
            lock (Gate)
            {
                foreach (WWW w in _inFlight) if (w._arrived) ready.Add(w);
                foreach (WWW w in ready) _inFlight.Remove(w);
            }
            foreach (WWW w in ready)
            {
                w._text = w._arrivedText;
                w._error = w._arrivedError;
                w._done = true;
            }
        }
    }
}
