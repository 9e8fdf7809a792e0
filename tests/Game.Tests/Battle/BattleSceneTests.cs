using UnityEngine;

/// <summary>
/// Base of the tests that start a battle in the battle scene: the screen fade that a scene holds, no battle cache left
/// by another battle (it would be resumed), and the battle and its cache gone afterwards.
/// </summary>
public abstract class BattleSceneTests : System.IDisposable
{
    readonly GameObject fade_;

    protected BattleSceneTests(AssetHostFixture host)
    {
        host.UseDataFolder();
        BattleCacheData.Delete(BattleGameData.Type.Quest);
        fade_ = BattleRunTests.FadeScene();
    }

    public void Dispose()
    {
        Object.Destroy(fade_);
        if (Battle.IsValid)
        {
            Object.Destroy(Battle.Instance.gameObject);
        }
        EngineLoop.Step();
        BattleCacheData.Delete(BattleGameData.Type.Quest);
    }
}
