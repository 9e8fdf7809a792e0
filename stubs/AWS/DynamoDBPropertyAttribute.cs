// Stand-in for Amazon.DynamoDBv2.DataModel.DynamoDBPropertyAttribute (AWS SDK): the attribute name of a property.
namespace Amazon.DynamoDBv2.DataModel
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class DynamoDBPropertyAttribute : System.Attribute
    {
        public DynamoDBPropertyAttribute(string attributeName)
        {
            AttributeName = attributeName;
        }

        public string AttributeName { get; private set; }
    }
}
