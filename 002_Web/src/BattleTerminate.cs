/// <summary>
/// Calls the battle ruler's Terminate as its whole effect; the inherited flow still sends the hit
/// callbacks.
/// </summary>
public class BattleTerminate<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
    protected override bool Excecute(BattleHitInfo<T> info)
    {
        return Battle.GetRuler().N(r => r.Terminate());
    }
}
