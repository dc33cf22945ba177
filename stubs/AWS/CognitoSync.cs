// Stand-in for the AWS SDK for Unity, Amazon.CognitoSync and Amazon.CognitoSync.SyncManager: datasets of string
// records. The device's copy is DATA/aws/local/IDENTITY.DATASET.json, the server's copy DATA/aws/cloud/IDENTITY.DATASET.json
// (each record has a sync count; the server's dataset counts its writes). SynchronizeOnConnectivity runs in a later
// frame on the main thread: records changed on both sides since they were last synced raise OnSyncConflict; otherwise
// the server's newer records are pulled, the device's changed records pushed, then OnSyncSuccess. With no identity (no
// pool id, or credentials cleared with no login since) or a disposed dataset it raises OnSyncFailure instead.
using System;
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using Amazon.Runtime;

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig
    {
        public RegionEndpoint RegionEndpoint { get; set; }
    }

    public class AmazonCognitoSyncException : AmazonServiceException
    {
        public AmazonCognitoSyncException(string message) : base(message) { }
    }
}

namespace Amazon.CognitoSync.SyncManager
{
    /// <summary>A record as kept in a file: on the device Dirty marks a change not yet pushed; SyncCount is the
    /// server's count of the write the value came from (0 for a value never synced).</summary>
    internal class StoredRecord
    {
        public string Value { get; set; }
        public long SyncCount { get; set; }
        public bool Dirty { get; set; }
    }

    internal class StoredDataset
    {
        public long SyncCount { get; set; }
        public Dictionary<string, StoredRecord> Records { get; set; } = new Dictionary<string, StoredRecord>();

        internal static string LocalPath(string identityId, string name) { return AwsFiles.PathOf("local", identityId + "." + name); }
        internal static string CloudPath(string identityId, string name) { return AwsFiles.PathOf("cloud", identityId + "." + name); }
    }

    public class Record
    {
        internal Record(string key, string value, long syncCount, bool dirty)
        {
            Key = key;
            Value = value;
            SyncCount = syncCount;
            Dirty = dirty;
        }

        internal string Key { get; }
        internal string Value { get; }
        internal long SyncCount { get; }
        internal bool Dirty { get; }
    }

    /// <summary>A record changed on the device and on the server since it was last synced.</summary>
    public class SyncConflict
    {
        readonly Record _remote;

        internal SyncConflict(Record remote) { _remote = remote; }

        /// <summary>The server's value, taken as synced: handed to Dataset.Resolve it replaces the device's change.</summary>
        public Record ResolveWithRemoteRecord()
        {
            return new Record(_remote.Key, _remote.Value, _remote.SyncCount, false);
        }
    }

    public class SyncSuccessEventArgs : EventArgs
    {
    }

    public class SyncFailureEventArgs : EventArgs
    {
        internal SyncFailureEventArgs(Exception exception) { Exception = exception; }

        public Exception Exception { get; }
    }

    public delegate bool SyncConflictDelegate(Dataset dataset, List<SyncConflict> conflicts);

    public class CognitoSyncManager
    {
        readonly CognitoAWSCredentials _credentials;
        readonly List<Dataset> _opened = new List<Dataset>();
        bool _disposed;

        public CognitoSyncManager(CognitoAWSCredentials credentials, AmazonCognitoSyncConfig config)
        {
            _credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            if (config == null) throw new ArgumentNullException(nameof(config));
        }

        public Dataset OpenOrCreateDataset(string datasetName)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(CognitoSyncManager));
            if (string.IsNullOrEmpty(datasetName)) throw new ArgumentNullException(nameof(datasetName));
            Dataset dataset = new Dataset(datasetName, _credentials);
            _opened.Add(dataset);
            return dataset;
        }

        /// <summary>Closes the manager and every dataset it opened.</summary>
        public void Dispose()
        {
            _disposed = true;
            foreach (Dataset dataset in _opened) dataset.Dispose();
            _opened.Clear();
        }
    }

    public class Dataset
    {
        const int MaxConflictRounds = 3;

        readonly string _name;
        readonly CognitoAWSCredentials _credentials;
        string _identityId;
        bool _disposed;

        public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
        public event EventHandler<SyncFailureEventArgs> OnSyncFailure;
        public event SyncConflictDelegate OnSyncConflict;

        internal Dataset(string name, CognitoAWSCredentials credentials)
        {
            _name = name;
            _credentials = credentials;
            _identityId = credentials.TryGetIdentityId(out _) ?? "unknown";
        }

        /// <summary>The identity the device's copy is kept under: the credentials' current one, or the last one seen
        /// (credentials cleared since still find their user's copy, e.g. to Delete it).</summary>
        string LocalPath()
        {
            string id = _credentials.TryGetIdentityId(out _);
            if (id != null) _identityId = id;
            return StoredDataset.LocalPath(_identityId, _name);
        }

        public string Get(string key)
        {
            lock (AwsFiles.Lock)
            {
                StoredDataset local = AwsFiles.Read<StoredDataset>(LocalPath());
                return local.Records.TryGetValue(key, out StoredRecord r) ? r.Value : null;
            }
        }

        /// <summary>Every record of the device's copy that has a value, by key.</summary>
        public IDictionary<string, string> GetAll()
        {
            lock (AwsFiles.Lock)
            {
                Dictionary<string, string> all = new Dictionary<string, string>();
                foreach (KeyValuePair<string, StoredRecord> r in AwsFiles.Read<StoredDataset>(LocalPath()).Records)
                    if (r.Value.Value != null) all[r.Key] = r.Value.Value;
                return all;
            }
        }

        public void Put(string key, string value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (AwsFiles.Lock)
            {
                string path = LocalPath();
                StoredDataset local = AwsFiles.Read<StoredDataset>(path);
                if (local.Records.TryGetValue(key, out StoredRecord r))
                {
                    if (r.Value == value) return;
                    r.Value = value;
                    r.Dirty = true;
                }
                else local.Records[key] = new StoredRecord { Value = value, Dirty = true };
                AwsFiles.Write(path, local);
            }
        }

        /// <summary>Writes the chosen records into the device's copy (a remote record comes in as synced).</summary>
        public void Resolve(List<Record> remoteRecords)
        {
            lock (AwsFiles.Lock)
            {
                string path = LocalPath();
                StoredDataset local = AwsFiles.Read<StoredDataset>(path);
                foreach (Record r in remoteRecords)
                    local.Records[r.Key] = new StoredRecord { Value = r.Value, SyncCount = r.SyncCount, Dirty = r.Dirty };
                AwsFiles.Write(path, local);
            }
        }

        /// <summary>Asks for a sync (from any thread); it runs on the main thread in a later frame.</summary>
        public void SynchronizeOnConnectivity()
        {
            UnityInitializer.Post(Synchronize);
        }

        /// <summary>Stops the dataset: a sync asked of it (before or after) ends in OnSyncFailure.</summary>
        public void Dispose()
        {
            _disposed = true;
        }

        /// <summary>Removes the device's copy of the dataset; the server's copy stays.</summary>
        public void Delete()
        {
            lock (AwsFiles.Lock) AwsFiles.Delete(LocalPath());
        }

        void Synchronize()
        {
            if (_disposed)
            {
                Fail(new ObjectDisposedException("Dataset " + _name));
                return;
            }
            string identityId = _credentials.TryGetIdentityId(out string why);
            if (identityId == null)
            {
                Fail(new AmazonCognitoIdentityException(why));
                return;
            }
            _identityId = identityId;
            for (int round = 0; round < MaxConflictRounds; round++)
            {
                List<SyncConflict> conflicts = TryMerge(identityId);
                if (conflicts == null)
                {
                    OnSyncSuccess?.Invoke(this, new SyncSuccessEventArgs());
                    return;
                }
                SyncConflictDelegate handler = OnSyncConflict;
                if (handler == null || !handler(this, conflicts))
                {
                    Fail(new OperationCanceledException("Sync conflicts were not resolved."));
                    return;
                }
            }
            Fail(new AmazonCognitoSyncException("Sync conflicts remained after " + MaxConflictRounds + " tries."));
        }

        void Fail(Exception exception)
        {
            OnSyncFailure?.Invoke(this, new SyncFailureEventArgs(exception));
        }

        /// <summary>Merges the device's and the server's copies; returns the conflicts instead if there are any.</summary>
        List<SyncConflict> TryMerge(string identityId)
        {
            lock (AwsFiles.Lock)
            {
                string localPath = StoredDataset.LocalPath(identityId, _name);
                string cloudPath = StoredDataset.CloudPath(identityId, _name);
                StoredDataset local = AwsFiles.Read<StoredDataset>(localPath);
                StoredDataset cloud = AwsFiles.Read<StoredDataset>(cloudPath);

                List<SyncConflict> conflicts = new List<SyncConflict>();
                foreach (KeyValuePair<string, StoredRecord> pair in cloud.Records)
                {
                    StoredRecord mine;
                    local.Records.TryGetValue(pair.Key, out mine);
                    bool newer = mine == null || pair.Value.SyncCount > mine.SyncCount;
                    if (newer && mine != null && mine.Dirty && mine.Value != pair.Value.Value)
                        conflicts.Add(new SyncConflict(new Record(pair.Key, pair.Value.Value, pair.Value.SyncCount, false)));
                }
                if (conflicts.Count > 0) return conflicts;

                foreach (KeyValuePair<string, StoredRecord> pair in cloud.Records)
                {
                    local.Records.TryGetValue(pair.Key, out StoredRecord mine);
                    if (mine == null || pair.Value.SyncCount > mine.SyncCount)
                        local.Records[pair.Key] = new StoredRecord { Value = pair.Value.Value, SyncCount = pair.Value.SyncCount };
                }
                foreach (KeyValuePair<string, StoredRecord> pair in local.Records)
                {
                    if (!pair.Value.Dirty) continue;
                    cloud.SyncCount++;
                    cloud.Records[pair.Key] = new StoredRecord { Value = pair.Value.Value, SyncCount = cloud.SyncCount };
                    pair.Value.SyncCount = cloud.SyncCount;
                    pair.Value.Dirty = false;
                }
                local.SyncCount = cloud.SyncCount;
                AwsFiles.Write(cloudPath, cloud);
                AwsFiles.Write(localPath, local);
                return null;
            }
        }
    }
}
