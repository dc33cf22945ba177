// Stand-in for the AWS SDK for Unity, Amazon.Lambda: the functions are the game's server side and do not run here.
// A call is recorded in DATA/aws/lambda/calls.json (function and payload) and answered on the main thread in a later
// frame with no payload.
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
        readonly CognitoAWSCredentials _credentials;
        bool _disposed;

        public AmazonLambdaClient(CognitoAWSCredentials credentials, RegionEndpoint region)
        {
            _credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            if (region == null) throw new ArgumentNullException(nameof(region));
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
            string functionName = request.FunctionName;
            UnityInitializer.Post(() =>
            {
                InvokeResponse response = null;
                Exception error = null;
                if (identityId == null) error = new AmazonCognitoIdentityException(why);
                else if (string.IsNullOrEmpty(functionName)) error = new AmazonLambdaException("ValidationException: FunctionName is required");
                else
                {
                    string path = AwsFiles.PathOf("lambda", "calls");
                    lock (AwsFiles.Lock)
                    {
                        List<Dictionary<string, string>> calls = AwsFiles.Read<List<Dictionary<string, string>>>(path);
                        calls.Add(new Dictionary<string, string> { { "function", functionName }, { "payload", request.Payload } });
                        AwsFiles.Write(path, calls);
                    }
                    response = new InvokeResponse();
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
    }
}
