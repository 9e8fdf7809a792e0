using Xunit;

/// <summary>
/// Tests that use the engine stand-in's static state run one at a time, with the shipped data served by one asset
/// host and downloaded once for the whole collection.
/// </summary>
[CollectionDefinition("Engine")]
public class EngineCollection : ICollectionFixture<AssetHostFixture>
{
}
