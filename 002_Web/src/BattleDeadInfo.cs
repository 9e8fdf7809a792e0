/// <summary>
/// 戦闘不能になったキャラの情報
/// </summary>
public class BattleDeadInfo<T> where T : IBattleAvatarModel<T>
{
    /// <summary> 死亡したキャラ  </summary>
    public BattleAvatar<T> deadman_;
    /// <summary> 殺したキャラ </summary>
    public BattleAvatar<T> killer_;
}
