// Stand-in for Amazon.RegionEndpoint (AWS SDK): the AWS regions the game names, as public static fields.
namespace Amazon
{
    public class RegionEndpoint
    {
        /// <summary>
        /// This stub defines only this region; the SDK defines a field for every region it
        /// supports.
        /// </summary>
        public static readonly RegionEndpoint APNortheast1 = new RegionEndpoint("ap-northeast-1");

        RegionEndpoint(string systemName)
        {
            SystemName = systemName;
        }

        public string SystemName { get; private set; }

        public static RegionEndpoint GetBySystemName(string systemName)
        {
            foreach (var field in typeof(RegionEndpoint).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                var region = (RegionEndpoint)field.GetValue(null);
                if (region.SystemName == systemName)
                {
                    return region;
                }
            }
            return new RegionEndpoint(systemName);
        }
    }
}
