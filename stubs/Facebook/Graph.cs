// Stand-in for the Facebook SDK for Unity: the Graph API that FB.API asks, answered from the signed-in user and what
// tests gave (friends, app requests) and from the scores this user posted. Paths: "me" and any known id (fields
// id, name, picture, and on "me" friends, invitable_friends, apprequests, with {sub,fields} and .limit(n)),
// "me/friends", "me/invitable_friends", "me/apprequests", "ID/picture" (a texture, or JSON with redirect=false),
// "me/scores" (GET, POST score=N), a request id (GET, DELETE).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Facebook.Unity
{
    static class Graph
    {
        class GraphException : Exception
        {
            public readonly int Code;
            public GraphException(int code, string message) : base(message) { Code = code; }
        }

        class Field
        {
            public string Name;
            public Dictionary<string, string> Mods = new Dictionary<string, string>();
            public List<Field> Sub;
        }

        internal static Result Answer(string query, HttpMethod method, Dictionary<string, string> form)
        {
            try
            {
                if (!FB.IsLoggedIn)
                    throw new GraphException(2500, "An active access token must be used to query information about the current user.");
                string path = query ?? "";
                Dictionary<string, string> args = new Dictionary<string, string>();
                int q = path.IndexOf('?');
                if (q >= 0)
                {
                    foreach (string pair in path.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
                    {
                        int eq = pair.IndexOf('=');
                        string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                        args[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                    }
                    path = path.Substring(0, q);
                }
                if (form != null) foreach (KeyValuePair<string, string> pair in form) args[pair.Key] = pair.Value;
                List<string> parts = new List<string>(path.Split('/', StringSplitOptions.RemoveEmptyEntries));
                if (parts.Count > 0 && parts[0].Length > 1 && parts[0][0] == 'v' && char.IsDigit(parts[0][1])) parts.RemoveAt(0);
                if (parts.Count == 0 || parts.Count > 2) throw new GraphException(100, "(#100) Unknown path: /" + path.Trim('/'));
                Dictionary<string, object> body = Route(parts[0], parts.Count == 2 ? parts[1] : null, method, args, out Texture2D texture);
                Result result = Result.Json(body);
                result.Texture = texture;
                return result;
            }
            catch (GraphException e)
            {
                return Result.Failure(e.Code, e.Message);
            }
        }

        static Dictionary<string, object> Route(string node, string edge, HttpMethod method, Dictionary<string, string> args, out Texture2D texture)
        {
            texture = null;
            List<Field> fields = args.TryGetValue("fields", out string text) ? ParseFields(text) : null;
            FB.User user = node == "me" ? FB.Me : FB.Friends.Find(u => u.Id == node);
            FB.Request request = user == null ? FB.Requests.Find(r => r.Id == node) : null;
            if (user == null && request == null)
                throw new GraphException(803, "(#803) Some of the aliases you requested do not exist: " + node);
            bool isMe = user == FB.Me;
            int limit = args.TryGetValue("limit", out string l) ? ToInt(l) : int.MaxValue;

            if (request != null)
            {
                if (edge != null) throw new GraphException(100, "(#100) Unknown path components: /" + edge);
                if (method == HttpMethod.DELETE)
                {
                    FB.Requests.Remove(request);
                    return new Dictionary<string, object> { { "success", true } };
                }
                if (method != HttpMethod.GET) throw new GraphException(100, "(#100) An app request can only be read or deleted.");
                return RequestObject(request, fields);
            }
            if (edge == null)
            {
                if (method != HttpMethod.GET) throw new GraphException(100, "(#100) A user can only be read.");
                return UserObject(user, fields, isMe);
            }
            if (edge == "picture")
            {
                if (method != HttpMethod.GET) throw new GraphException(100, "(#100) A picture can only be read.");
                Dictionary<string, object> picture = Picture(user, args);
                if (!args.TryGetValue("redirect", out string redirect) || (redirect != "false" && redirect != "0"))
                {
                    Dictionary<string, object> data = (Dictionary<string, object>)picture["data"];
                    texture = new Texture2D((int)data["width"], (int)data["height"]) { name = user.Id + "/picture" };
                }
                return picture;
            }
            if (edge == "scores")
            {
                if (method == HttpMethod.POST && isMe)
                {
                    if (!args.TryGetValue("score", out string score)) throw new GraphException(100, "(#100) The parameter score is required.");
                    FB.Scores[user.Id] = ToInt(score);
                    return new Dictionary<string, object> { { "success", true } };
                }
                if (method != HttpMethod.GET) throw new GraphException(200, "(#200) Scores can be posted only for the signed-in user.");
                List<object> list = new List<object>();
                if (FB.Scores.TryGetValue(user.Id, out long value))
                {
                    list.Add(new Dictionary<string, object>
                    {
                        { "score", value }, { "user", new Dictionary<string, object> { { "id", user.Id }, { "name", user.Name } } }
                    });
                }
                return new Dictionary<string, object> { { "data", list } };
            }
            if (!isMe || method != HttpMethod.GET) throw new GraphException(100, "(#100) Unknown path components: /" + edge);
            return Edge(edge, fields, limit);
        }

        static Dictionary<string, object> UserObject(FB.User user, List<Field> fields, bool isMe)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            foreach (Field f in fields ?? ParseFields("id,name"))
            {
                if (f.Name == "id") obj["id"] = user.Id;
                else if (f.Name == "name") obj["name"] = user.Name;
                else if (f.Name == "picture") obj["picture"] = Picture(user, f.Mods);
                else if (isMe && (f.Name == "friends" || f.Name == "invitable_friends" || f.Name == "apprequests"))
                    obj[f.Name] = Edge(f.Name, f.Sub, f.Mods.TryGetValue("limit", out string l) ? ToInt(l) : int.MaxValue);
                else throw new GraphException(100, "(#100) Tried accessing nonexisting field (" + f.Name + ") on node type (User)");
            }
            return obj;
        }

        static Dictionary<string, object> RequestObject(FB.Request request, List<Field> fields)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            foreach (Field f in fields ?? ParseFields("id,message,data,from"))
            {
                if (f.Name == "id") obj["id"] = request.Id;
                else if (f.Name == "message") obj["message"] = request.Message;
                else if (f.Name == "data") obj["data"] = request.Data;
                else if (f.Name == "from")
                {
                    Dictionary<string, object> from = new Dictionary<string, object>();
                    foreach (Field s in f.Sub ?? ParseFields("name,id"))
                    {
                        if (s.Name == "id") from["id"] = request.FromId;
                        else if (s.Name == "name") from["name"] = request.FromName;
                        else throw new GraphException(100, "(#100) Tried accessing nonexisting field (" + s.Name + ") on node type (User)");
                    }
                    obj["from"] = from;
                }
                else throw new GraphException(100, "(#100) Tried accessing nonexisting field (" + f.Name + ") on node type (AppRequest)");
            }
            return obj;
        }

        static Dictionary<string, object> Edge(string edge, List<Field> sub, int limit)
        {
            List<object> data = new List<object>();
            int total = 0;
            if (edge == "apprequests")
            {
                foreach (FB.Request r in FB.Requests)
                {
                    total++;
                    if (data.Count < limit) data.Add(RequestObject(r, sub));
                }
            }
            else if (edge == "friends" || edge == "invitable_friends")
            {
                bool usesGame = edge == "friends";
                List<Field> fields = sub ?? ParseFields(usesGame ? "id,name" : "id,name,picture");
                foreach (FB.User u in FB.Friends)
                {
                    if (u.UsesGame != usesGame) continue;
                    total++;
                    if (data.Count < limit) data.Add(UserObject(u, fields, false));
                }
            }
            else throw new GraphException(100, "(#100) Unknown path components: /" + edge);
            Dictionary<string, object> result = new Dictionary<string, object> { { "data", data } };
            if (edge == "friends") result["summary"] = new Dictionary<string, object> { { "total_count", total } };
            return result;
        }

        /// <summary>Picture data: size from type (square/small 50, normal 100, large 200) or width/height.</summary>
        static Dictionary<string, object> Picture(FB.User user, Dictionary<string, string> args)
        {
            int size = 50;
            if (args.TryGetValue("type", out string type))
            {
                if (type == "normal") size = 100;
                else if (type == "large" || type == "album") size = 200;
            }
            int width = args.TryGetValue("width", out string w) ? ToInt(w) : -1;
            int height = args.TryGetValue("height", out string h) ? ToInt(h) : -1;
            if (width < 0) width = height < 0 ? size : height;
            if (height < 0) height = width;
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "width", width }, { "height", height },
                { "is_silhouette", user.PictureUrl == null }, { "url", user.PictureUrl ?? "" }
            };
            return new Dictionary<string, object> { { "data", data } };
        }

        static int ToInt(string text)
        {
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) || value < 0)
                throw new GraphException(100, "(#100) Not a whole number: " + text);
            return value;
        }

        /// <summary>Reads "id,name,friends.limit(10){id,name,picture.width(16).height(16)}".</summary>
        static List<Field> ParseFields(string text)
        {
            int i = 0;
            List<Field> fields = ParseList(text, ref i);
            if (i < text.Length) throw new GraphException(100, "(#100) Syntax error in fields at " + i + ": " + text);
            return fields;
        }

        static List<Field> ParseList(string s, ref int i)
        {
            List<Field> list = new List<Field>();
            while (i < s.Length && s[i] != '}')
            {
                if (s[i] == ',' || s[i] == ' ') { i++; continue; }
                int start = i;
                while (i < s.Length && ",.{}()".IndexOf(s[i]) < 0) i++;
                Field f = new Field { Name = s.Substring(start, i - start).Trim() };
                if (f.Name.Length == 0) throw new GraphException(100, "(#100) Syntax error in fields at " + i + ": " + s);
                while (i < s.Length && s[i] == '.')
                {
                    int open = s.IndexOf('(', i);
                    int close = open < 0 ? -1 : s.IndexOf(')', open);
                    if (close < 0) throw new GraphException(100, "(#100) Syntax error in fields at " + i + ": " + s);
                    f.Mods[s.Substring(i + 1, open - i - 1)] = s.Substring(open + 1, close - open - 1);
                    i = close + 1;
                }
                if (i < s.Length && s[i] == '{')
                {
                    i++;
                    f.Sub = ParseList(s, ref i);
                    if (i >= s.Length) throw new GraphException(100, "(#100) Syntax error in fields, '}' missing: " + s);
                    i++;
                }
                list.Add(f);
            }
            return list;
        }
    }
}
