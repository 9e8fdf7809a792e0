// Stand-in for Amazon.Runtime.AWSCredentials (AWS SDK): credentials for a client.
namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }
}
