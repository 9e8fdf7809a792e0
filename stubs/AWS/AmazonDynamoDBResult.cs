// Stand-in for the AWS SDK's result of an asynchronous DynamoDB call: the saved value, or the exception.
namespace Amazon.DynamoDBv2.DataModel
{
    public class AmazonDynamoDBResult<T>
    {
        public AmazonDynamoDBResult(T value, System.Exception exception)
        {
            Value = value;
            Exception = exception;
        }

        public T Value { get; private set; }
        public System.Exception Exception { get; private set; }
    }
}
