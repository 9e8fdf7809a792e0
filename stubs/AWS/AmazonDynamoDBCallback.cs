// Stand-in for the AWS SDK's callback of an asynchronous DynamoDB call.
namespace Amazon.DynamoDBv2.DataModel
{
    public delegate void AmazonDynamoDBCallback<T>(AmazonDynamoDBResult<T> result);
}
