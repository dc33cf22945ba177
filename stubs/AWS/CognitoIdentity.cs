// Stand-in for the AWS SDK for Unity, Amazon.CognitoIdentity: the credentials of an identity pool. With a login added,
// the identity id is derived from the pool, the provider and the token (the same token always gives the same id);
// without one, the device's cached identity (DATA/aws/cognito-identity.json) is used, a new guest id if there is none.
// The identity last used is cached per pool, as the SDK does, so after a restart a Facebook user's data is still found.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class AmazonCognitoIdentityException : AmazonServiceException
    {
        public AmazonCognitoIdentityException(string message) : base(message) { }
    }

    public class CognitoAWSCredentials
    {
        /// <summary>The device's cache: the current identity of each pool and how many guest ids it has been given.</summary>
        class Cache
        {
            public Dictionary<string, string> Current { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> GuestsMade { get; set; } = new Dictionary<string, int>();
        }

        readonly string _poolId;
        readonly RegionEndpoint _region;
        readonly SortedDictionary<string, string> _logins = new SortedDictionary<string, string>(StringComparer.Ordinal);
        bool _cleared;

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            _poolId = identityPoolId;
            _region = region ?? throw new ArgumentNullException(nameof(region));
        }

        static string CachePath { get { return AwsFiles.PathOf("", "cognito-identity"); } }

        public void AddLogin(string providerName, string token)
        {
            if (string.IsNullOrEmpty(providerName)) throw new ArgumentNullException(nameof(providerName));
            if (string.IsNullOrEmpty(token)) throw new ArgumentNullException(nameof(token));
            lock (AwsFiles.Lock) _logins[providerName] = token;
        }

        public void RemoveLogin(string providerName)
        {
            lock (AwsFiles.Lock) _logins.Remove(providerName);
        }

        /// <summary>Forgets the logins and the device's cached identity; these credentials have no identity again
        /// until a login is added (a new credentials object starts with a new guest id).</summary>
        public void Clear()
        {
            lock (AwsFiles.Lock)
            {
                _logins.Clear();
                _cleared = true;
                Cache cache = AwsFiles.Read<Cache>(CachePath);
                if (_poolId != null && cache.Current.Remove(_poolId)) AwsFiles.Write(CachePath, cache);
            }
        }

        public string GetIdentityId()
        {
            string id = TryGetIdentityId(out string why);
            if (id == null) throw new AmazonCognitoIdentityException(why);
            return id;
        }

        /// <summary>The identity id, or null with the reason there is none.</summary>
        internal string TryGetIdentityId(out string why)
        {
            why = null;
            if (string.IsNullOrEmpty(_poolId))
            {
                why = "The identity pool id is not set.";
                return null;
            }
            lock (AwsFiles.Lock)
            {
                Cache cache = AwsFiles.Read<Cache>(CachePath);
                string id;
                if (_logins.Count > 0)
                {
                    StringBuilder logins = new StringBuilder(_poolId);
                    foreach (KeyValuePair<string, string> login in _logins) logins.Append('|').Append(login.Key).Append('=').Append(login.Value);
                    id = MakeId(logins.ToString());
                }
                else if (_cleared)
                {
                    why = "The credentials were cleared and no login has been added since.";
                    return null;
                }
                else if (!cache.Current.TryGetValue(_poolId, out id))
                {
                    cache.GuestsMade.TryGetValue(_poolId, out int made);
                    cache.GuestsMade[_poolId] = made + 1;
                    id = MakeId(_poolId + "|guest|" + made);
                }
                if (!cache.Current.TryGetValue(_poolId, out string cached) || cached != id)
                {
                    cache.Current[_poolId] = id;
                    AwsFiles.Write(CachePath, cache);
                }
                return id;
            }
        }

        string MakeId(string seed)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(seed));
            return _region.SystemName + ":" + new Guid(hash.AsSpan(0, 16)).ToString();
        }
    }
}
