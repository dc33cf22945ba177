// Stand-in for the game's web server, which cannot be had here: the host starts it when GAME_SERVER_URL is not set;
// it listens on the loopback address the game uses then, keeps each call (its path and form) in
// DATA/webserver/calls.json and answers "success", the answer the game reads as done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace GameServer
{
    public static class WebServer
    {
        const string Address = "http://127.0.0.1:8080/";
        static HttpListener _listener;
        static readonly object Gate = new object();

        public static void StartUnlessSet()
        {
            if (_listener != null || Environment.GetEnvironmentVariable("GAME_SERVER_URL") != null) return;
            _listener = new HttpListener();
            _listener.Prefixes.Add(Address);
            try
            {
                _listener.Start();
            }
            catch (HttpListenerException e)
            {
                Console.Error.WriteLine("web server: cannot listen on " + Address + ": " + e.Message);
                return;
            }
            _listener.BeginGetContext(Answer, null);
        }

        static void Answer(IAsyncResult pending)
        {
            HttpListenerContext context = _listener.EndGetContext(pending);
            _listener.BeginGetContext(Answer, null);
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            Dictionary<string, string> call = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            call["path"] = context.Request.Url.AbsolutePath;
            lock (Gate)
            {
                string file = Path.Combine(Application.persistentDataPath, "webserver", "calls.json");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                List<Dictionary<string, string>> calls = File.Exists(file) ? JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(file)) : new List<Dictionary<string, string>>();
                calls.Add(call);
                File.WriteAllText(file, JsonSerializer.Serialize(calls));
            }
            byte[] answer = Encoding.UTF8.GetBytes("success");
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
