// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the result types its callbacks receive, the signed-in
// user's access token and the graph request methods.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST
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

    /// <summary>The signed-in user's token; null while signed out. The same user always gets the same token here.</summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; }
        public string TokenString { get; }
        internal string Name { get; }

        internal AccessToken(string userId, string name)
        {
            UserId = userId;
            Name = name;
            TokenString = "token-" + userId;
        }
    }

    /// <summary>One answer: a cancelled dialog, an error, or what was asked for (a picture as a blank texture).</summary>
    class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public Texture2D Texture { get; private set; }

        internal static Result Success(IDictionary<string, object> values, Texture2D texture = null)
        {
            return new Result { ResultDictionary = values, Texture = texture };
        }

        internal static Result Cancel()
        {
            return new Result { ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } };
        }

        internal static Result Failure(string message)
        {
            Dictionary<string, object> error = new Dictionary<string, object>
            {
                { "message", message }, { "type", "OAuthException" }, { "code", 2500L }
            };
            return new Result { Error = message, ResultDictionary = new Dictionary<string, object> { { "error", error } } };
        }
    }
}
