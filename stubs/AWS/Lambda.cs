// Stand-in for the AWS SDK for Unity, Amazon.Lambda: the functions are the game's server side and do not run here.
// A call is recorded in AmazonLambdaClient.RecordedInvocations (for the host and tests to read; cleared on
// Engine.Reset) and answered on the main thread in a later frame with status 200 and no payload.
using System;
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using Amazon.Lambda.Model;
using Amazon.Runtime;

namespace Amazon.Lambda
{
    public enum InvocationType
    {
        RequestResponse,
    }

    public class AmazonLambdaException : AmazonServiceException
    {
        public AmazonLambdaException(string message) : base(message) { }
    }

    public class AmazonLambdaClient
    {
        static readonly object _lock = new object();
        static List<InvokeRequest> _recorded = new List<InvokeRequest>();

        readonly CognitoAWSCredentials _credentials;
        bool _disposed;

        static AmazonLambdaClient()
        {
            UnityEngine.Engine.Resetting += () => { lock (_lock) _recorded = new List<InvokeRequest>(); };
        }

        public AmazonLambdaClient(CognitoAWSCredentials credentials, RegionEndpoint region)
        {
            _credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            if (region == null) throw new ArgumentNullException(nameof(region));
        }

        /// <summary>The calls that reached the server, oldest first (copies of the requests as they were sent).</summary>
        public static IReadOnlyList<InvokeRequest> RecordedInvocations
        {
            get { lock (_lock) return _recorded.ToArray(); }
        }

        public void Dispose()
        {
            _disposed = true;
        }

        /// <summary>The call is signed now (it needs an identity); it is recorded and answered in a later frame.</summary>
        public void InvokeAsync(InvokeRequest request, Action<AmazonServiceResult<InvokeRequest, InvokeResponse>> callback)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(AmazonLambdaClient));
            if (request == null) throw new ArgumentNullException(nameof(request));
            string identityId = _credentials.TryGetIdentityId(out string why);
            InvokeRequest sent = new InvokeRequest { FunctionName = request.FunctionName, Payload = request.Payload, InvocationType = request.InvocationType };
            UnityInitializer.Post(() =>
            {
                InvokeResponse response = null;
                Exception error = null;
                if (identityId == null) error = new AmazonCognitoIdentityException(why);
                else if (string.IsNullOrEmpty(sent.FunctionName)) error = new AmazonLambdaException("ValidationException: FunctionName is required");
                else
                {
                    lock (_lock) _recorded.Add(sent);
                    response = new InvokeResponse { StatusCode = 200 };
                }
                callback?.Invoke(new AmazonServiceResult<InvokeRequest, InvokeResponse>(response, error));
            });
        }
    }
}

namespace Amazon.Lambda.Model
{
    public class InvokeRequest
    {
        public string FunctionName { get; set; }
        public string Payload { get; set; }
        public InvocationType InvocationType { get; set; }
    }

    public class InvokeResponse : AmazonWebServiceResponse
    {
        public int StatusCode { get; internal set; }
    }
}
