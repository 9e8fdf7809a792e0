// Stand-in for Amazon.DynamoDBv2.AmazonDynamoDBClient (AWS SDK): the DynamoDB client; the stand-in keeps its tables
// as local files, one JSON line a record, in <persistentDataPath>/DynamoDB/<table>.jsonl.
using System.IO;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2
{
    public class AmazonDynamoDBClient
    {
        public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region)
        {
            Credentials = credentials;
            Region = region;
        }

        public AWSCredentials Credentials { get; private set; }
        public RegionEndpoint Region { get; private set; }

        public static string TablePath(string tableName)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, "DynamoDB", tableName + ".jsonl");
        }

        /// <summary>Appends one record (a JSON object) to the table's file.</summary>
        public void PutItem(string tableName, string itemJson)
        {
            var path = TablePath(tableName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            lock (this)
            {
                File.AppendAllText(path, itemJson + "\n");
            }
        }
    }
}
