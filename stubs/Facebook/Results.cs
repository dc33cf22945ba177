// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the result types its callbacks receive, the access token
// and the graph request methods.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult
    {
    }

    /// <summary>The signed-in user's token; null while signed out.</summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
        public string TokenString { get; private set; }

        internal AccessToken(string userId, string tokenString)
        {
            UserId = userId;
            TokenString = tokenString;
        }
    }

    /// <summary>One answer: its JSON parsed into dictionaries and lists, and the texture of a picture.</summary>
    class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public Texture2D Texture { get; internal set; }

        internal static Result Json(Dictionary<string, object> body)
        {
            Result result = new Result();
            using (JsonDocument doc = JsonDocument.Parse(JsonSerializer.Serialize(body)))
                result.ResultDictionary = (IDictionary<string, object>)Read(doc.RootElement);
            return result;
        }

        internal static Result Cancel()
        {
            return Json(new Dictionary<string, object> { { "cancelled", true } });
        }

        internal static Result Failure(int code, string message)
        {
            Dictionary<string, object> error = new Dictionary<string, object>
            {
                { "message", message }, { "type", "OAuthException" }, { "code", code }
            };
            Result result = Json(new Dictionary<string, object> { { "error", error } });
            result.Error = message;
            return result;
        }

        /// <summary>JSON as dictionaries (string keys), lists, strings, longs, doubles, bools and nulls.</summary>
        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Read(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long whole) ? (object)whole : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
