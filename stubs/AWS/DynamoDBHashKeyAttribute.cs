// Stand-in for Amazon.DynamoDBv2.DataModel.DynamoDBHashKeyAttribute (AWS SDK): the property that is the hash key.
namespace Amazon.DynamoDBv2.DataModel
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class DynamoDBHashKeyAttribute : DynamoDBPropertyAttribute
    {
        public DynamoDBHashKeyAttribute(string attributeName) : base(attributeName)
        {
        }
    }
}
