// Stand-in for Amazon.DynamoDBv2.DataModel.DynamoDBContext (AWS SDK): saves objects as records of their
// [DynamoDBTable], with the [DynamoDBProperty]/[DynamoDBHashKey] properties as attributes, through the client; the
// callback runs later on the main thread (UnityInitializer), as the SDK's does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace Amazon.DynamoDBv2.DataModel
{
    public class DynamoDBContext
    {
        readonly AmazonDynamoDBClient client_;

        public DynamoDBContext(AmazonDynamoDBClient client)
        {
            client_ = client;
        }

        public void SaveAsync<T>(T value, AmazonDynamoDBCallback<T> callback)
        {
            Exception exception = null;
            try
            {
                var table = typeof(T).GetCustomAttribute<DynamoDBTableAttribute>();
                if (table == null)
                {
                    throw new InvalidOperationException(typeof(T) + " has no DynamoDBTable attribute");
                }
                var item = new Dictionary<string, object>();
                // This stub saves only public properties marked with DynamoDBProperty or
                // DynamoDBHashKey, under the attribute's name; the AWS SDK also saves unmarked
                // public properties.
                foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var attribute = property.GetCustomAttribute<DynamoDBPropertyAttribute>();
                    if (attribute != null)
                    {
                        item[attribute.AttributeName] = property.GetValue(value);
                    }
                }
                client_.PutItem(table.TableName, JsonSerializer.Serialize(item));
            }
            catch (Exception e)
            {
                exception = e;
            }
            if (callback != null)
            {
                UnityInitializer.Post(() => callback(new AmazonDynamoDBResult<T>(value, exception)));
            }
        }
    }
}
