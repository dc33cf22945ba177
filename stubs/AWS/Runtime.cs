// Stand-in for the AWS SDK for Unity, Amazon.Runtime: the result handed to a callback, the base of the responses, the
// SDK's exception family, and (internal) the files in the data folder that stand for the device's and the cloud's data.
using System;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Amazon.Runtime
{
    /// <summary>What a callback gets: the response, or the exception that took its place.</summary>
    public class AmazonServiceResult<TRequest, TResponse>
    {
        internal AmazonServiceResult(TResponse response, Exception exception)
        {
            Response = response;
            Exception = exception;
        }

        public TResponse Response { get; }
        public Exception Exception { get; }
    }

    public class AmazonWebServiceResponse
    {
        public HttpStatusCode HttpStatusCode { get; internal set; } = HttpStatusCode.OK;
    }

    /// <summary>An error on this side: no answer was had.</summary>
    public class AmazonClientException : Exception
    {
    }

    /// <summary>An error the service answered with.</summary>
    public class AmazonServiceException : Exception
    {
        public AmazonServiceException(string message) : base(message) { }
    }

    public class AmazonUnmarshallingException : AmazonServiceException
    {
        public AmazonUnmarshallingException(string message) : base(message) { }
    }

    public class AmazonDateTimeUnmarshallingException : AmazonUnmarshallingException
    {
        public AmazonDateTimeUnmarshallingException(string message) : base(message) { }
    }

    /// <summary>
    /// The files under DATA/aws/: cognito-identity.json (the identity this device has cached), local/ (datasets on the
    /// device), cloud/ (datasets on the server), dynamodb/ (tables). Every read and write holds one lock, as the game
    /// writes datasets from worker threads too.
    /// </summary>
    internal static class AwsFiles
    {
        internal static readonly object Lock = new object();

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };

        internal static string PathOf(string folder, string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            name = name.Replace(':', '_');
            return Path.Combine(Application.persistentDataPath, "aws", folder, name + ".json");
        }

        internal static T Read<T>(string path) where T : new()
        {
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options) : new T();
        }

        internal static void Write<T>(string path, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(value, Options));
        }

        internal static void Delete(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }
    }
}
