// Stand-in for Amazon.DynamoDBv2.DataModel.DynamoDBTableAttribute (AWS SDK): the table a class is stored in.
namespace Amazon.DynamoDBv2.DataModel
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class DynamoDBTableAttribute : System.Attribute
    {
        public DynamoDBTableAttribute(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }
    }
}
