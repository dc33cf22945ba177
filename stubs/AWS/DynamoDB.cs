// Stand-in for the AWS SDK for Unity, Amazon.DynamoDBv2: the server's tables, one file each (DATA/aws/dynamodb/TABLE.json,
// a list of items). The tables and their keys are the server's, set up outside the game: "leaderboard" (key uid; index
// "gametitle-kills-index" on gametitle and kills), "statistics" (uid, round), "fcm" (uid, token); any other table
// answers ResourceNotFoundException. PutItem replaces the item with the same key values, DeleteItem removes it, Query
// evaluates "hash = :v" with an optional "and range OP :w" (OP one of = < > <= >=) on the table or the index named.
// Every call is answered on the main thread in a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2
{
    public enum Select
    {
        ALL_ATTRIBUTES,
        COUNT,
    }

    public class AmazonDynamoDBException : AmazonServiceException
    {
        public AmazonDynamoDBException(string message) : base(message) { }
    }

    public class AmazonDynamoDBClient
    {
        /// <summary>A key: the hash attribute and the range attribute (null when there is none).</summary>
        class KeySchema
        {
            public string Hash;
            public string Range;
            public KeySchema(string hash, string range) { Hash = hash; Range = range; }
        }

        class Table
        {
            public KeySchema Key;
            public Dictionary<string, KeySchema> Indexes = new Dictionary<string, KeySchema>();
        }

        /// <summary>The server's tables, as they were created on it.</summary>
        static readonly Dictionary<string, Table> Tables = new Dictionary<string, Table>
        {
            { "leaderboard", new Table
                {
                    Key = new KeySchema("uid", null),
                    Indexes = { { "gametitle-kills-index", new KeySchema("gametitle", "kills") } },
                }
            },
            { "statistics", new Table { Key = new KeySchema("uid", "round") } },
            { "fcm", new Table { Key = new KeySchema("uid", "token") } },
        };

        /// <summary>
        /// Only the form name OP :value is accepted, so BETWEEN, begins_with and #name placeholders
        /// all fail here as invalid. DynamoDB allows all three in key conditions.
        /// </summary>
        static readonly Regex Condition = new Regex(@"^\s*([A-Za-z_][A-Za-z0-9_.\-]*)\s*(<=|>=|=|<|>)\s*(:[A-Za-z0-9_]+)\s*$");

        readonly CognitoAWSCredentials _credentials;
        bool _disposed;

        public AmazonDynamoDBClient(CognitoAWSCredentials credentials, RegionEndpoint region)
        {
            _credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            if (region == null) throw new ArgumentNullException(nameof(region));
        }

        public void Dispose()
        {
            _disposed = true;
        }

        public void QueryAsync(QueryRequest request, Action<AmazonServiceResult<QueryRequest, QueryResponse>> callback)
        {
            Send(request, callback, () => Query(request));
        }

        public void PutItemAsync(PutItemRequest request, Action<AmazonServiceResult<PutItemRequest, PutItemResponse>> callback)
        {
            Send(request, callback, () => PutItem(request));
        }

        public void DeleteItemAsync(DeleteItemRequest request, Action<AmazonServiceResult<DeleteItemRequest, DeleteItemResponse>> callback)
        {
            Send(request, callback, () => DeleteItem(request));
        }

        /// <summary>The call is signed now (it needs an identity) and served and answered in a later frame.</summary>
        void Send<TRequest, TResponse>(TRequest request, Action<AmazonServiceResult<TRequest, TResponse>> callback, Func<TResponse> serve)
            where TResponse : class
        {
            if (_disposed) throw new ObjectDisposedException(nameof(AmazonDynamoDBClient));
            if (request == null) throw new ArgumentNullException(nameof(request));
            string identityId = _credentials.TryGetIdentityId(out string why);
            UnityInitializer.Post(() =>
            {
                TResponse response = null;
                Exception error = null;
                if (identityId == null) error = new AmazonCognitoIdentityException(why);
                else
                {
                    try
                    {
                        lock (AwsFiles.Lock) response = serve();
                    }
                    catch (AmazonDynamoDBException e) { error = e; }
                }
                callback?.Invoke(new AmazonServiceResult<TRequest, TResponse>(response, error));
            });
        }

        // ---------- the server ----------

        static Table TableOf(string name)
        {
            if (name == null || !Tables.TryGetValue(name, out Table table))
                throw new AmazonDynamoDBException("ResourceNotFoundException: Requested resource not found: Table: " + name + " not found");
            return table;
        }

        static string PathOf(string table) { return AwsFiles.PathOf("dynamodb", table); }

        static List<Dictionary<string, AttributeValue>> Load(string table)
        {
            return AwsFiles.Read<List<Dictionary<string, AttributeValue>>>(PathOf(table));
        }

        static PutItemResponse PutItem(PutItemRequest request)
        {
            Table table = TableOf(request.TableName);
            // Only the presence of the key attributes is checked here. A key attribute of the
            // wrong type, such as N where the table uses S, is stored as is, while DynamoDB
            // rejects it.
            if (request.Item == null || !HasKey(request.Item, table.Key))
                throw new AmazonDynamoDBException("ValidationException: One or more parameter values were invalid: Missing the key " + Describe(table.Key) + " in the item");
            foreach (AttributeValue value in request.Item.Values) if (value.N != null) Number(value.N);
            List<Dictionary<string, AttributeValue>> items = Load(request.TableName);
            Dictionary<string, AttributeValue> item = Copy(request.Item);
            int at = items.FindIndex(i => SameKey(i, item, table.Key));
            if (at >= 0) items[at] = item;
            else items.Add(item);
            AwsFiles.Write(PathOf(request.TableName), items);
            return new PutItemResponse();
        }

        static DeleteItemResponse DeleteItem(DeleteItemRequest request)
        {
            Table table = TableOf(request.TableName);
            int expected = table.Key.Range == null ? 1 : 2;
            if (request.Key == null || request.Key.Count != expected || !HasKey(request.Key, table.Key))
                throw new AmazonDynamoDBException("ValidationException: The provided key element does not match the schema " + Describe(table.Key));
            List<Dictionary<string, AttributeValue>> items = Load(request.TableName);
            if (items.RemoveAll(i => SameKey(i, request.Key, table.Key)) > 0) AwsFiles.Write(PathOf(request.TableName), items);
            return new DeleteItemResponse();
        }

        static QueryResponse Query(QueryRequest request)
        {
            Table table = TableOf(request.TableName);
            KeySchema key = table.Key;
            if (request.IndexName != null && !table.Indexes.TryGetValue(request.IndexName, out key))
                throw new AmazonDynamoDBException("ValidationException: The table does not have the specified index: " + request.IndexName);

            string[] parts = Regex.Split(request.KeyConditionExpression ?? "", @"\s+and\s+", RegexOptions.IgnoreCase);
            if (parts.Length > 2) throw new AmazonDynamoDBException("ValidationException: Conditions can be of length 1 or 2 only");
            List<Func<Dictionary<string, AttributeValue>, bool>> tests = new List<Func<Dictionary<string, AttributeValue>, bool>>();
            bool hashGiven = false;
            foreach (string part in parts)
            {
                Match m = Condition.Match(part);
                if (!m.Success) throw new AmazonDynamoDBException("ValidationException: Invalid KeyConditionExpression: " + request.KeyConditionExpression);
                string name = m.Groups[1].Value, op = m.Groups[2].Value, placeholder = m.Groups[3].Value;
                if (name == key.Hash)
                {
                    if (op != "=") throw new AmazonDynamoDBException("ValidationException: Query key condition not supported");
                    hashGiven = true;
                }
                else if (name != key.Range)
                    throw new AmazonDynamoDBException("ValidationException: Query condition missed key schema element: " + name);
                if (request.ExpressionAttributeValues == null || !request.ExpressionAttributeValues.TryGetValue(placeholder, out AttributeValue wanted))
                    throw new AmazonDynamoDBException("ValidationException: An expression attribute value used in expression is not defined: " + placeholder);
                tests.Add(item => item.TryGetValue(name, out AttributeValue have) && Holds(Compare(have, wanted), op));
            }
            if (!hashGiven) throw new AmazonDynamoDBException("ValidationException: Query condition missed key schema element: " + key.Hash);

            List<Dictionary<string, AttributeValue>> found = new List<Dictionary<string, AttributeValue>>();
            foreach (Dictionary<string, AttributeValue> item in Load(request.TableName))
            {
                if (!HasKey(item, key)) continue;
                if (tests.TrueForAll(t => t(item))) found.Add(item);
            }
            if (key.Range != null)
            {
                Comparison<Dictionary<string, AttributeValue>> byRange = (a, b) => Compare(a[key.Range], b[key.Range]) ?? 0;
                found.Sort(byRange);
                if (!request.ScanIndexForward) found.Reverse();
            }
            // Limit only cuts the sorted matches here, and nothing ever pages. The service also
            // stops each page at 1 MB and returns LastEvaluatedKey to continue.
            if (request.Limit > 0 && found.Count > request.Limit) found.RemoveRange(request.Limit, found.Count - request.Limit);

            QueryResponse response = new QueryResponse { Count = found.Count, Items = new List<Dictionary<string, AttributeValue>>() };
            if (request.Select != Select.COUNT)
                foreach (Dictionary<string, AttributeValue> item in found) response.Items.Add(Copy(item));
            return response;
        }

        static string Describe(KeySchema key) { return key.Range == null ? key.Hash : key.Hash + ", " + key.Range; }

        static bool HasKey(Dictionary<string, AttributeValue> item, KeySchema key)
        {
            return item.ContainsKey(key.Hash) && (key.Range == null || item.ContainsKey(key.Range));
        }

        static bool SameKey(Dictionary<string, AttributeValue> a, Dictionary<string, AttributeValue> b, KeySchema key)
        {
            if (Compare(a[key.Hash], b[key.Hash]) != 0) return false;
            return key.Range == null || Compare(a[key.Range], b[key.Range]) == 0;
        }

        /// <summary>Numbers as numbers, strings by code points; null when the types differ (no match).</summary>
        static int? Compare(AttributeValue a, AttributeValue b)
        {
            if (a.N != null && b.N != null) return Number(a.N).CompareTo(Number(b.N));
            // This is ordinal UTF-16 order. It differs from the service's UTF-8 byte order only
            // when characters beyond U+FFFF are compared with U+E000 to U+FFFF.
            if (a.S != null && b.S != null) return string.CompareOrdinal(a.S, b.S);
            return null;
        }

        static decimal Number(string n)
        {
            // decimal keeps about 28 significant digits and magnitudes under about 7.9E28. Some
            // numbers DynamoDB accepts, with up to 38 digits and up to about 1E126, fail here as
            // not numeric or are rounded.
            if (!decimal.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value))
                throw new AmazonDynamoDBException("ValidationException: The parameter cannot be converted to a numeric value: " + n);
            return value;
        }

        static bool Holds(int? order, string op)
        {
            if (order == null) return false;
            int c = order.Value;
            switch (op)
            {
                case "=": return c == 0;
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                default: return c >= 0;
            }
        }

        static Dictionary<string, AttributeValue> Copy(Dictionary<string, AttributeValue> item)
        {
            Dictionary<string, AttributeValue> copy = new Dictionary<string, AttributeValue>();
            foreach (KeyValuePair<string, AttributeValue> pair in item)
                copy[pair.Key] = new AttributeValue { S = pair.Value.S, N = pair.Value.N };
            return copy;
        }
    }
}

namespace Amazon.DynamoDBv2.Model
{
    /// <summary>An attribute's value: a string (S) or a number written as a string (N).</summary>
    public class AttributeValue
    {
        /// <summary>
        /// Only S and N exist here. The SDK's AttributeValue also carries binary, boolean, null,
        /// list, map and set values, which this stub cannot store.
        /// </summary>
        public string S { get; set; }
        public string N { get; set; }
    }

    public class QueryRequest
    {
        public string TableName { get; set; }
        public string IndexName { get; set; }
        public Select Select { get; set; }
        public string KeyConditionExpression { get; set; }
        public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; }
        public bool ScanIndexForward { get; set; } = true;
        public int Limit { get; set; }
    }

    public class QueryResponse : AmazonWebServiceResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; internal set; }
        public int Count { get; internal set; }
    }

    public class PutItemRequest
    {
        public string TableName { get; set; }
        public Dictionary<string, AttributeValue> Item { get; set; }
    }

    public class PutItemResponse : AmazonWebServiceResponse
    {
    }

    public class DeleteItemRequest
    {
        public string TableName { get; set; }
        public Dictionary<string, AttributeValue> Key { get; set; }
    }

    public class DeleteItemResponse : AmazonWebServiceResponse
    {
    }
}
